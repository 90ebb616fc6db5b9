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
        /// <summary>Shows the text resource of the key; an element keeps its content when the resources lack the key.</summary>
        public static void SetContentKey(this ContentControl element, string key)
        {
            if (element.TryFindResource(key) != null)
                element.SetResourceReference(ContentControl.ContentProperty, key);
        }

        /// <summary>Uses the font-size resource of the key; an element keeps its size when the resources lack the key.</summary>
        public static void SetFontSizeKey(this FrameworkElement element, string key)
        {
            if (element.TryFindResource(key) != null)
                element.SetResourceReference(TextElement.FontSizeProperty, key);
        }

        /// <summary>Shows the text resource of the key.</summary>
        public static void SetUIText(this FrameworkElement element, string key)
        {
            if (element is TextBlock)
                element.SetResourceReference(TextBlock.TextProperty, key);
            else
                element.SetResourceReference(ContentControl.ContentProperty, key);
        }

        /// <summary>Adds the child to the panel, docked to the given side.</summary>
        public static void AddChild(this Panel panel, UIElement child, Dock dock)
        {
            DockPanel.SetDock(child, dock);
            panel.Children.Add(child);
        }

        /// <summary>Adds the child in the given column and row of the grid.</summary>
        public static void AddChild(this Grid grid, UIElement child, int column, int row) => grid.AddChild(child, column, 1, row, 1);

        /// <summary>Adds the child in the given column and row of the grid, spanning the given numbers of them.</summary>
        public static void AddChild(this Grid grid, UIElement child, int column, int columnSpan, int row, int rowSpan)
        {
            Grid.SetColumn(child, column);
            Grid.SetColumnSpan(child, columnSpan);
            Grid.SetRow(child, row);
            Grid.SetRowSpan(child, rowSpan);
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
        /// <summary>The window that holds the element.</summary>
        public static Window GetParentWindow(DependencyObject element) => element == null ? null : GetWindow(element);

        /// <summary>Escape closes the window.</summary>
        public void EnableEscapeQuit()
        {
            PreviewKeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape)
                    Close();
            };
        }

        /// <summary>A left-button press on the window drags it.</summary>
        public void EnableDragging()
        {
            MouseLeftButtonDown += (sender, e) =>
            {
                if (e.ButtonState == MouseButtonState.Pressed)
                    DragMove();
            };
        }

        public void HideMaxAndMinBtn()
        {
            MaximizeButton.Visibility = Visibility.Collapsed;
            MinimizeButton.Visibility = Visibility.Collapsed;
        }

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
