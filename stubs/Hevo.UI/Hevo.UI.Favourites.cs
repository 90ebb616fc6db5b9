// Stand-in for the platform SDK (namespace Hevo.UI): the theme's brushes, font sizes and texts as
// the favourites and DIY pages read them. Not the platform's code: plain lookups of the
// application's resources; only the members the module calls.
using System.Windows;
using System.Windows.Media;

namespace Hevo.UI
{
    /// <summary>The current theme: its resources looked up by key in the application's resources.</summary>
    public partial class Theme
    {
        public static ThemeBrushes Brushes { get; } = new ThemeBrushes();
        public static ThemeSolidColorBrushes SolidColorBrushes { get; } = new ThemeSolidColorBrushes();
        public static ThemeFonts Fonts { get; } = new ThemeFonts();
        public static ThemeLanguages Languages { get; } = new ThemeLanguages();

        internal static object Find(string key) => key == null ? null : Application.Current?.TryFindResource(key);
    }

    /// <summary>The theme's brushes; a key the resources lack gives null.</summary>
    public partial class ThemeBrushes
    {
        public Brush this[string key] => Theme.Find(key) as Brush;
    }

    public partial class ThemeSolidColorBrushes
    {
        public SolidColorBrush this[string key] => Theme.Find(key) as SolidColorBrush;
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
