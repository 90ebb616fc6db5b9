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
    }

    /// <summary>The theme's brushes; a key the resources lack gives null.</summary>
    public partial class ThemeBrushes
    {
    }

    public partial class ThemeSolidColorBrushes
    {
    }

    /// <summary>The theme's font sizes; a key the resources lack gives the system's message font size.</summary>
    public partial class ThemeFonts
    {
    }

    /// <summary>The texts of the current language. The stand-in has one language, the module's own texts.</summary>
    public partial class ThemeLanguages
    {
    }
}
