// Stand-in for the platform SDK (namespaces Hevo.UI.Controls, Hevo.UI): the splitter and
// tab-control members, the embedded browser, the panel and resource-key helpers and the theme's
// cell style and font size that the quote-detail sub-pages use. Not the platform's code: plain WPF
// controls with only the members the module calls. The browser is not rebuilt: it keeps the
// address it is given and loads nothing.
using System.Windows;
using System.Windows.Controls;

namespace Hevo.UI.Controls
{
    /// <summary>The platform's grid splitter: a WPF splitter with a wider grab zone.</summary>
    public partial class HevoGridSplitter : GridSplitter
    {
        /// <summary>Half the width of the zone around the splitter that the mouse can grab.</summary>
        public double HalfCaptureLength { get; set; }

        /// <summary>Whether the area left of (or below) the splitter may be resized by it.</summary>
        public bool IsLeftOrBottomAreaEnable { get; set; } = true;
    }

    public partial class HevoTabControl
    {
        /// <summary>The strip that holds the tab headers.</summary>
        public Border _headerBorder = new Border();

        /// <summary>The control shown at the left end of the tab strip (the fold button of a bottom panel).</summary>
        public FrameworkElement LeftSettingCtrlContent { get; set; }

        public void ShowHeader() => _headerBorder.Visibility = Visibility.Visible;

        public void HideHeader(bool withAnimation = true) => _headerBorder.Visibility = Visibility.Collapsed;
    }

    /// <summary>The embedded browser. Not rebuilt: it keeps its address and loads nothing.</summary>
    public partial class CefWinformBrowser : Border
    {
        public CefWinformBrowser() { }

        public string Url { get; set; }

        /// <summary>The browser inside; it runs no script.</summary>
        public CefWinformBrowserCore webBrowser { get; } = new CefWinformBrowserCore();

        public void nagevite(string url) => Url = url;
    }

    /// <summary>The browser inside a <see cref="CefWinformBrowser"/>; it runs no script.</summary>
    public partial class CefWinformBrowserCore
    {
        public Task ExecuteScriptAsync(string script) => Task.CompletedTask;
    }

    public static partial class ControlExtension
    {
        /// <summary>Adds the child to the grid, in the given column and row.</summary>
        public static void AddChild(this Grid grid, UIElement child, int column, int row)
        {
            Grid.SetColumn(child, column);
            Grid.SetRow(child, row);
            grid.Children.Add(child);
        }
    }

    public static partial class BorderExtension
    {
        public static void SetBorderBrushKey(Border border, string key) => ThemeKeyExtension.SetBorderBrushKey(border, key);
    }

    /// <summary>Sets texts by resource key, so they follow a change of language.</summary>
    public static partial class ResourceKeyQuoteDetailExtension
    {
        public static void SetTextKey(this TextBlock block, string key) => block.SetResourceReference(TextBlock.TextProperty, key);

        public static void SetUIText(this ContentControl control, string key) => control.SetResourceReference(ContentControl.ContentProperty, key);
    }
}

namespace Hevo.UI
{
    public partial class Theme
    {
        /// <summary>A new copy of the theme's style of a grid cell; the stand-in's theme has no such style, so a plain one.</summary>
        public static Style MakeCellStyleCopy() => new Style(typeof(DataGridCell));
    }

    public partial class ThemeFonts
    {
        /// <summary>The theme's normal font size.</summary>
        public double Normal => this[FontKeys.Normal];
    }
}
