// Stand-in for the platform SDK (namespaces Hevo.UI, Hevo.UI.Controls, Hevo.UI.Theming): the
// theme's brushes, pens, font sizes and texts as the chart pages read them, the resource-key
// helpers of controls, the window helpers and the ini-file call. Not the platform's code: plain
// WPF lookups of the application's resources; only the members the module calls.
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Hevo.UI
{
    /// <summary>The current theme: its resources looked up by key in the application's resources.</summary>
    public partial class Theme
    {
        public static ThemeBrushes Brushes { get; } = new ThemeBrushes();
        public static ThemeSolidColorBrushes SolidColorBrushes { get; } = new ThemeSolidColorBrushes();
        public static ThemePens Pens { get; } = new ThemePens();
        public static ThemeFonts Fonts { get; } = new ThemeFonts();
        public static ThemeLanguages Languages { get; } = new ThemeLanguages();

        internal static object Find(string key) => key == null ? null : Application.Current?.TryFindResource(key);
    }

    /// <summary>The theme's brushes; a key the resources lack gives the system's window-text brush.</summary>
    public partial class ThemeBrushes
    {
        public Brush this[string key] => Theme.Find(key) as Brush ?? SystemColors.WindowTextBrush;
    }

    public partial class ThemeSolidColorBrushes
    {
        public SolidColorBrush this[string key] => Theme.Find(key) as SolidColorBrush ?? SystemColors.WindowTextBrush;

        /// <summary>A copy of the key's brush at the given opacity.</summary>
        public Brush MakeOpacityBrush(string key, double opacity)
        {
            var brush = Theme.Brushes[key]?.Clone();
            if (brush != null)
                brush.Opacity = opacity;
            return brush;
        }
    }

    public partial class ThemePens
    {
        /// <summary>A one-pixel pen of the key's brush.</summary>
        public Pen MakePen(string key)
        {
            var brush = Theme.Brushes[key];
            return brush == null ? null : new Pen(brush, 1);
        }
    }

    /// <summary>The theme's font sizes; a key the resources lack gives the system's message font size.</summary>
    public partial class ThemeFonts
    {
        public double this[string key] => Theme.Find(key) is double size ? size : SystemFonts.MessageFontSize;
    }

    /// <summary>The texts of the current language. The stand-in has one language, the module's own texts.</summary>
    public partial class ThemeLanguages
    {
        public string GetCurrentLanguageText(string text, bool isKey) => text;
    }
}

namespace Hevo.UI.Controls
{
    /// <summary>Binds properties of controls to resources of the theme by key.</summary>
    public static partial class ControlExtension
    {
        /// <summary>Shows the text resource of the key; an element keeps its content when the resources lack the key.</summary>
        public static T SetContentKey<T>(this T element, string key) where T : ContentControl
        {
            if (element.TryFindResource(key) != null)
                element.SetResourceReference(ContentControl.ContentProperty, key);
            return element;
        }

        /// <summary>Uses the font-size resource of the key; an element keeps its size when the resources lack the key.</summary>
        public static void SetFontSizeKey(this FrameworkElement element, string key)
        {
            if (element.TryFindResource(key) != null)
                element.SetResourceReference(TextElement.FontSizeProperty, key);
        }

        /// <summary>Adds the child to the panel, docked to the given side; no child adds nothing.</summary>
        public static void AddChild(this Panel panel, UIElement child, Dock dock)
        {
            if (child == null)
                return;
            DockPanel.SetDock(child, dock);
            panel.Children.Add(child);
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
    }

    public partial class HevoIcon
    {
        /// <summary>A label showing the icon of the first key; the second key is the icon of its other state.</summary>
        public static Label MakeBoolStatusLabel(string key, string otherKey) =>
            new Label { Content = new HevoIcon(key), Tag = otherKey };
    }
}

namespace Hevo.UI.Theming
{
    public static partial class WinApi
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);
    }
}
