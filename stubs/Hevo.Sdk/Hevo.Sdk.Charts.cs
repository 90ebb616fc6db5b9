// Stand-in for the platform SDK (namespace Hevo.Sdk): the layouter that divides a page's space
// into cells with a splitter between them. Not the platform's code: a plain WPF Grid with a
// GridSplitter; only the members the module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Hevo.Sdk
{
    /// <summary>
    /// A cell of a page's layout. Divided, it holds two child cells (left and right for
    /// Dock.Left/Right, top and bottom for Dock.Top/Bottom) in the grid's first and third
    /// column or row, with a splitter between them in the second; else it holds one content.
    /// </summary>
    public partial class FuturesLayout : Grid
    {
        private bool _isDragEnabled = true;

        public FuturesLayout ChildCell_0 { get; private set; }

        public FuturesLayout ChildCell_1 { get; private set; }

        /// <summary>The splitter between the two child cells; null until the cell is divided.</summary>
        public GridSplitter Splitter { get; private set; }

        /// <summary>Whether the splitter can be dragged.</summary>
        public bool IsDragEnabled
        {
            get => _isDragEnabled;
            set
            {
                _isDragEnabled = value;
                if (Splitter != null)
                    Splitter.IsEnabled = value;
            }
        }

        /// <summary>Divides the cell in two: the first child gets length0, the second length1.</summary>
        public List<FuturesLayout> DivideToChilds(Dock dock, GridLength length0, GridLength length1)
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();
            ChildCell_0 = new FuturesLayout();
            ChildCell_1 = new FuturesLayout();
            Splitter = new GridSplitter
            {
                IsEnabled = _isDragEnabled,
                Background = Brushes.Transparent,
                ResizeBehavior = GridResizeBehavior.PreviousAndNext,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };
            bool columns = dock == Dock.Left || dock == Dock.Right;
            if (columns)
            {
                Splitter.Width = 1;
                ColumnDefinitions.Add(new ColumnDefinition { Width = length0 });
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                ColumnDefinitions.Add(new ColumnDefinition { Width = length1 });
            }
            else
            {
                Splitter.Height = 1;
                RowDefinitions.Add(new RowDefinition { Height = length0 });
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                RowDefinitions.Add(new RowDefinition { Height = length1 });
            }
            var cells = new List<UIElement> { ChildCell_0, Splitter, ChildCell_1 };
            for (int i = 0; i < cells.Count; i++)
            {
                if (columns)
                    SetColumn(cells[i], i);
                else
                    SetRow(cells[i], i);
                Children.Add(cells[i]);
            }
            return new List<FuturesLayout> { ChildCell_0, ChildCell_1 };
        }

        /// <summary>Divides the cell in two equal halves.</summary>
        public List<FuturesLayout> DivideToChildsAverage(Dock dock) =>
            DivideToChilds(dock, new GridLength(1, GridUnitType.Star), new GridLength(1, GridUnitType.Star));

        /// <summary>Makes the element the cell's only content.</summary>
        public void SetContent(UIElement content)
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();
            ChildCell_0 = ChildCell_1 = null;
            Splitter = null;
            if (content != null)
                Children.Add(content);
        }
    }
}
