/*
 * Shows market names as 28-pixel rows that the user can reorder, and reports each move through
 * MarketSortedChangedEvent as (old index, new index). Clicking a row's icon moves that row to the
 * top. Dragging works in steps: a row mouse-down records the start index and captures the mouse on
 * MainGrid. Each MainGrid mouse-move keeps a floating label under the pointer and moves the held
 * item inside MarketList at once. Mouse-up releases the capture and raises the event once, using
 * the start index and the last target index. Each item's Index is renumbered by UpdateListIndex
 * after a move.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Hevo.UI.Controls;
using Ths.Sdk;

namespace Product.FuturePro.Option
{
    /// <summary>
    /// MartketSortCtl.xaml 的交互逻辑
    /// </summary>
    public partial class MartketSortCtl : Grid
    {
        public event Action<int, int> MarketSortedChangedEvent;
        public ObservableCollection<NameSelectedModel> MarketList { get; set; } = new();
        /// <summary>
        /// DataContext is set to this control so the XAML binds to MarketList. Height allows 28
        /// pixels per row plus 1; for example, 6 markets give 169.
        /// </summary>
        public MartketSortCtl(List<string> markets) 
        {
            var index = 0;
            foreach (var market in markets)
            {
                MarketList.Add(new NameSelectedModel()
                {
                    Name = market,
                    Index = index,
                });
                index++;
            }
            this.Height = 28 * markets.Count + 1;
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// Replaces the contents with fresh unselected items numbered from 0. Height keeps the
        /// value set in the constructor.
        /// </summary>
        public void SetDefaultMarketList(List<string> markets)
        {
            MarketList.Clear();
            var index = 0;
            foreach (var market in markets)
            {
                MarketList.Add(new NameSelectedModel()
                {
                    Name = market,
                    Index = index,
                });
                index++;
            }
        }

        /// <summary>
        /// Does not raise MarketSortedChangedEvent, so an outside caller can mirror a reorder
        /// without the change being echoed back.
        /// </summary>
        public void UpdateMarketSortList(int oldIndex, int newIndex)
        {
            MarketList.Move(oldIndex, newIndex);
            UpdateListIndex();
        }

        private void HevoIcon_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is HevoIcon icon)
            {
                if (icon.DataContext is NameSelectedModel data)
                {
                    var oldIndex = MarketList.IndexOf(data);
                    // A row already at the top (index 0), or one not found (-1), is left where it
                    // is.
                    if (oldIndex > 0)
                    {
                        UpdateMarketSortList(oldIndex, 0);
                        MarketSortedChangedEvent?.Invoke(oldIndex, 0);
                    }
                }
            }
            // Set even when nothing moved.
            e.Handled = true;
        }

        #region 鼠标拖拽排序
        /// <summary>
        /// Fetched once on first hover, then reused for every row.
        /// </summary>
        private Cursor _grabCursor = null;

        private void RowBorder_MouseMove(object sender, MouseEventArgs e)
        {
            if (this._grabCursor == null)
                this._grabCursor = CursorManager.HandGrab;
            if (this.Cursor != this._grabCursor)
                this.Cursor = this._grabCursor;
        }

        /// <summary>
        /// The row held by the current press; null means no drag is in progress.
        /// </summary>
        public NameSelectedModel _selectedRow { get; set; }

        /// <summary>
        /// Both stay at -1 until set. On mouse-up, a value of -1 or two equal values mean no event
        /// is raised.
        /// </summary>
        private int _oldIndex;
        private int _newIndex;

        private void RowBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Reset on every press, so a press that lands outside a row leaves both at -1.
            _oldIndex = -1;
            _newIndex = -1;
            if (sender is Border border)
            {

                if (border.DataContext is NameSelectedModel data)
                {
                    _oldIndex = MarketList.IndexOf(data);
                    data.IsSelected = true;
                    _selectedRow = data;
                    MarketPopupNameTb.Text = data.Name;
                    // Capturing on MainGrid sends later move and up events here even after the
                    // pointer leaves the rows.
                    MainGrid.CaptureMouse();
                }
            }
        }

        private bool _isRowMouseDown = false;

        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _selectedRow != null)
            {
                if (_isRowMouseDown)
                {
                    _isRowMouseDown = false;
                    return;
                }
                if (!MarketRowPopup.IsOpen)
                {
                    MarketRowPopup.IsOpen = true;
                }
                var mainGridPosition = Mouse.GetPosition(MainGrid);
                // The label is anchored 11 pixels above the pointer, at the left edge of MainGrid;
                // a pointer at Y=50 gives a rectangle top of 39.
                MarketRowPopup.PlacementRectangle = new System.Windows.Rect(0, mainGridPosition.Y - 11, 0, 0);
                DealMoveIcon();
            }
        }

        private void MainGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            // A press with no movement never opened the drag label; it still releases the capture
            // and clears the row it selected.
            if (MarketRowPopup.IsOpen || _selectedRow != null)
            {
                MarketRowPopup.IsOpen = false;
                MainGrid.ReleaseMouseCapture();
                MainGrid.Focus();
                
                if ( _selectedRow != null)
                {
                    _selectedRow.IsSelected = false;
                    _selectedRow = null;
                    // MarketList was already reordered during the drag, so only the Index values
                    // are renumbered here. Example: drag a row from 3 to row 1, then back to row
                    // 3. The first step sets _newIndex to 1, the second sets it to 3, so no event
                    // fires and the order ends where it began.
                    if (_oldIndex != _newIndex && _oldIndex >= 0 && _oldIndex < MarketList.Count
                        && _newIndex >= 0 && _newIndex < MarketList.Count)
                    {
                        UpdateListIndex();
                        MarketSortedChangedEvent?.Invoke(_oldIndex, _newIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Writes each item's position into Index, so Index matches the list order after a move.
        /// </summary>
        private void UpdateListIndex()
        {
            var index = 0;
            foreach (var item in MarketList)
            {
                item.Index = index;
                index++;
            }
        }

        /// <summary>
        /// Finds the row under the pointer and moves the held item there. It also records that row
        /// as _newIndex, so the held item follows the pointer one row at a time.
        /// </summary>
        private void DealMoveIcon()
        {
            var rowPosition = Mouse.GetPosition(MarketRowList);
            if (IsStayItemsControl(rowPosition))
            {
                var container = GetMouseOverItem(rowPosition);
                if (container != null)
                {
                    if (_selectedRow != null)
                    {
                        if (_selectedRow != null)
                        {
                            // The held item's current position, which changes as earlier moves
                            // shift it.
                            var fromIndex = MarketList.IndexOf(_selectedRow);
                            var toIndex = MarketList.IndexOf(container);
                            if (fromIndex != toIndex)
                            {
                                _newIndex = toIndex;
                                if (toIndex >= 0 && toIndex < MarketList.Count
                                    && fromIndex >= 0 && fromIndex < MarketList.Count)
                                {
                                    MarketList.Move(fromIndex, toIndex);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The horizontal test allows 5 pixels to the left of the list edge. A point outside either
        /// bound stops any move.
        /// </summary>
        private bool IsStayItemsControl(Point point)
        {
            if (point.X < -5 || point.X > MarketRowList.ActualWidth)
            {
                return false;
            }
            if (point.Y < 0 || point.Y > MarketRowList.ActualHeight)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a Y position to a row as floor(Y / 28), clamped to the list; Y=70 gives row 2, and
        /// Y=84 with three rows clamps to row 2. It assumes the list holds at least one row.
        /// </summary>
        private NameSelectedModel GetMouseOverItem(Point point)
        {
            var index = ((int)point.Y) / 28;
            if (index < 0)
            {
                index = 0;
            }
            else if (index >= MarketList.Count)
            {
                index = MarketList.Count - 1;
            }
            return MarketList[index];
        }
        #endregion
    }
}
