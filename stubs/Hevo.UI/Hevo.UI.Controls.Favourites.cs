// Stand-in for the platform SDK (namespace Hevo.UI.Controls): the tab control, icon sizes,
// buttons, text label, the window helpers and the layout and resource-key helpers that the
// favourites pages and the DIY layout page call. Not the platform's code: plain WPF; only the
// members the module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Hevo.UI.Controls
{
    /// <summary>The platform's tab control: a plain WPF tab control.</summary>
    public partial class HevoTabControl : TabControl
    {
        public Visibility HeaderBorderVisibility { get; set; }

        /// <summary>Hides the tabs' headers; the selected tab's content still shows.</summary>
        public void HideHeader()
        {
            foreach (var item in Items.OfType<TabItem>())
                item.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>The sizes an icon is drawn at.</summary>
    public enum IconSizePattern
    {
        Normal,
        Large,
        Medium18,
        Pattern_16,
        S10S10,
        S3S3,
        Small,
        Strict,
        Tiny2,
        WidthToMax,
        _10x10,
    }

    public partial class HevoIcon
    {
        public IconSizePattern SizePattern { get; set; }
    }

    /// <summary>A button with no background of its own.</summary>
    public partial class TransparentButton : Button
    {
        public TransparentButton()
        {
            Background = System.Windows.Media.Brushes.Transparent;
            BorderThickness = new Thickness(0);
        }
    }

    /// <summary>A label that shows a text.</summary>
    public partial class TextLabel : Label
    {
        public string Text
        {
            get => Content as string;
            set => Content = value;
        }
    }

    public static partial class ControlExtension
    {

        /// <summary>Shows the text resource of the key.</summary>
        public static void SetUIText(this FrameworkElement element, string key)
        {
            if (element is TextBlock)
                element.SetResourceReference(TextBlock.TextProperty, key);
            else
                element.SetResourceReference(ContentControl.ContentProperty, key);
        }

        /// <summary>Adds the child in the given column and row of the grid, spanning the given numbers of them (at least one).</summary>
        public static void AddChild(this Grid grid, UIElement child, int columnIndex, int columnSpan, int rowIndex, int rowSpan)
        {
            Grid.SetColumn(child, columnIndex);
            Grid.SetColumnSpan(child, Math.Max(1, columnSpan));
            Grid.SetRow(child, rowIndex);
            Grid.SetRowSpan(child, Math.Max(1, rowSpan));
            grid.Children.Add(child);
        }

        public static void AddColumns(this Grid grid, params GridLength[] widths)
        {
            foreach (var width in widths)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
        }
    }

    public partial class HevoWindow
    {

        /// <summary>Shows the text resource of the key as the title.</summary>
        public void SetTitleContentByKey(string key) => SetTitleContent(TryFindResource(key) as string ?? key);

        /// <summary>Disposes the element and every element under it that can be disposed.</summary>
        public static void DisposeAllInWidget(DependencyObject element)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>().ToList())
                DisposeAllInWidget(child);
            (element as IDisposable)?.Dispose();
        }
    }
}
