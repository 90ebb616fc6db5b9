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
        public static void AddRow(this Grid grid, GridLength height) => grid.RowDefinitions.Add(new RowDefinition { Height = height });
    }

    public static partial class ControlExtension
    {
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
        public static void SetBackgroundKey(Border border, string key) => border.SetResourceReference(Border.BackgroundProperty, key);
    }

    public static partial class KeyExtension
    {
        public static bool IsArrow(this Key key) => key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down;
    }

    /// <summary>A label that shows a text.</summary>
    public partial class TextLabel : Label
    {
    }

    /// <summary>The embedded browser. Not rebuilt: it keeps its address and shows nothing.</summary>
    public partial class CefWinformBrowser : Border
    {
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
