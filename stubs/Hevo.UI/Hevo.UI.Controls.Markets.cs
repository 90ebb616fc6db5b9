// Stand-in for the platform SDK (namespace Hevo.UI.Controls): the layout and resource-key
// helpers the market pages call on WPF panels and controls, a label with a text, and the
// embedded browser. Not the platform's code: plain WPF; the browser is NOT rebuilt - it keeps
// its address and shows nothing, and nothing is loaded from it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Hevo.UI.Controls
{
    public static partial class PanelExtension
    {
        /// <summary>Adds the child in the given cell of the grid.</summary>
        public static void AddChild(this Grid grid, UIElement child, int row, int column)
        {
            Grid.SetRow(child, row);
            Grid.SetColumn(child, column);
            grid.Children.Add(child);
        }

        public static void AddRow(this Grid grid, GridLength height) => grid.RowDefinitions.Add(new RowDefinition { Height = height });

        public static void AddRows(this Grid grid, params GridLength[] heights)
        {
            foreach (var height in heights)
                grid.AddRow(height);
        }

        /// <summary>Gives the grid the number of equal columns and rows; with clear, the old ones go first.</summary>
        public static void set_grid_column_row(this Grid grid, int columns, int rows, bool clear = false)
        {
            if (clear)
            {
                grid.ColumnDefinitions.Clear();
                grid.RowDefinitions.Clear();
            }
            for (int i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            for (int i = 0; i < rows; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        }
    }

    public static partial class ControlExtension
    {
        /// <summary>Shows the text resource of the key; the key itself when there is no such resource.</summary>
        public static void SetUIText(this FrameworkElement element, string key)
        {
            var property = element is TextBlock ? TextBlock.TextProperty : ContentControl.ContentProperty;
            if (key != null && element.TryFindResource(key) != null)
                element.SetResourceReference(property, key);
            else
                element.SetValue(property, key);
        }

        /// <summary>Shows the text resource of the key when there is one; says whether there was.</summary>
        public static bool set_ui_text(this ContentControl element, string key)
        {
            if (key == null || element.TryFindResource(key) == null)
                return false;
            element.SetResourceReference(ContentControl.ContentProperty, key);
            return true;
        }

        /// <summary>Takes the theme's default font size.</summary>
        public static void SetDefaultFontConfig(this Control control) => control.SetResourceReference(Control.FontSizeProperty, FontKeys.Normal);
    }

    public static partial class BorderExtension
    {
        public static void SetBorderBrushKey(Border border, string key) => border.SetResourceReference(Border.BorderBrushProperty, key);

        public static void SetBackgroundKey(Border border, string key) => border.SetResourceReference(Border.BackgroundProperty, key);
    }

    public static partial class KeyExtension
    {
        public static bool IsArrow(this Key key) => key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down;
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

    /// <summary>What a page's browser lets its pages do.</summary>
    public enum DispatchType
    {
        Outlook,
        UserRegister,
        Proxy,
        OriginalString,
        MainThreadFluentTheme,
        ProcessMainThreadUIAffinity,
        登录界面注册用户成功后登录,
    }

    /// <summary>The embedded browser. Not rebuilt: it keeps its address and shows nothing.</summary>
    public partial class CefWinformBrowser : Border
    {
        public CefWinformBrowser(params DispatchType[] dispatchTypes)
        {
        }

        public string Url { get; set; }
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

    public partial class HevoWindow
    {
        public delegate void PageChangedEventHandler(object sender, EventArgs e);

        public void SetShowInTaskbar(bool show) => ShowInTaskbar = show;
    }

    public partial class HevoIcon
    {
        /// <summary>The resource key of the icon's fill; the fill follows the resource.</summary>
        public string FillResouceKey
        {
            get => FillKey;
            set
            {
                FillKey = value;
                if (value != null)
                    SetResourceReference(IconFillProperty, value);
            }
        }

        /// <summary>The drawing of the icon, when the icon has one of its own; the stand-in's icons have none.</summary>
        public HevoIcon Info => null;

        public IconSizePattern SizePattern { get; set; }
    }

    public static partial class WindowExtension
    {
        /// <summary>Keeps the window within the screen's work area: its size and its minimums no larger than it.</summary>
        public static void LimitWindowSize(this Window window)
        {
            var area = SystemParameters.WorkArea;
            window.MinWidth = Math.Min(window.MinWidth, area.Width);
            window.MinHeight = Math.Min(window.MinHeight, area.Height);
            if (!double.IsNaN(window.Width))
                window.Width = Math.Min(window.Width, area.Width);
            if (!double.IsNaN(window.Height))
                window.Height = Math.Min(window.Height, area.Height);
        }
    }

    public partial class HevoTabControl
    {
        /// <summary>What the tab control shows at the right of its tabs.</summary>
        public object RightSettingContent { get; set; }
    }
}
