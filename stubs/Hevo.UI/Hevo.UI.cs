// Stand-in for the platform SDK, namespace Hevo.UI: theme resource keys and the theme's lookups (a
// key the resources lack gives the system's brush or font size). Not the platform's code: only the
// members the module calls, under the names it calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;

namespace Hevo.UI
{
    /// <summary>Resource keys of the theme's brushes.</summary>
    public static partial class BrushKeys
    {
        public const string Blue4 = "Brush.Blue4";
        public const string Blue5 = "Brush.Blue5";
        public const string Border = "Brush.Border";
        public const string C1 = "Brush.C1";
        public const string C2 = "Brush.C2";
        public const string C3 = "Brush.C3";
        public const string C4 = "Brush.C4";
        public const string C5 = "Brush.C5";
        public const string ContainerBorder = "Brush.ContainerBorder";
        public const string Cyan8 = "Brush.Cyan8";
        public const string DataFall = "Brush.DataFall";
        public const string DataFieldValue = "Brush.DataFieldValue";
        public const string DataRise = "Brush.DataRise";
        public const string DataUnchanged = "Brush.DataUnchanged";
        public const string F0 = "Brush.F0";
        public const string F1 = "Brush.F1";
        public const string F2 = "Brush.F2";
        public const string F3 = "Brush.F3";
        public const string F4 = "Brush.F4";
        public const string Gold6 = "Brush.Gold6";
        public const string Gold7 = "Brush.Gold7";
        public const string Gray1 = "Brush.Gray1";
        public const string Gray4 = "Brush.Gray4";
        public const string Gray7 = "Brush.Gray7";
        public const string Gray9 = "Brush.Gray9";
        public const string Green2 = "Brush.Green2";
        public const string L1 = "Brush.L1";
        public const string L2 = "Brush.L2";
        public const string L3 = "Brush.L3";
        public const string Orange5 = "Brush.Orange5";
        public const string Purple2 = "Brush.Purple2";
        public const string Purple7 = "Brush.Purple7";
        public const string Red2 = "Brush.Red2";
        public const string Red6 = "Brush.Red6";
        public const string SecurityName = "Brush.SecurityName";
        public const string T1 = "Brush.T1";
        public const string T2 = "Brush.T2";
        public const string T3 = "Brush.T3";
        public const string Transparent = "Brush.Transparent";
    }

    /// <summary>Resource keys of the theme's fonts and font sizes.</summary>
    public static partial class FontKeys
    {
        public const string Big = "Font.Big";
        public const string Bigger = "Font.Bigger";
        public const string Biggest = "Font.Biggest";
        public const string Family = "Font.Family";
        public const string Normal = "Font.Normal";
        public const string Small = "Font.Small";
        public const string Smaller = "Font.Smaller";
        public const string Smallest = "Font.Smallest";
    }

    /// <summary>Holds the theme, language and font settings that were applied to the application.</summary>
    public partial class ResourcesManager
    {
        public static ResourcesManager Current { get; } = new ResourcesManager();

        /// <summary>The theme applied when the settings name none.</summary>
        public const string DefaultThemeName = "ThemeLight";

        public string ThemeName { get; private set; }
        public string LanguageId { get; private set; }

        public void Init() { }

        /// <summary>
        /// Records the theme and language for the resources of <paramref name="resources"/>, and puts
        /// in them the icon the module finds by key with FindResource (a plain circle).
        /// </summary>
        public void Apply(ResourceDictionary resources, string theme, string languageId, string fontSize, string fontWeight)
        {
            ThemeName = theme ?? DefaultThemeName;
            LanguageId = languageId;
            resources["GeometryGroup.Question"] = new EllipseGeometry(new Point(8, 8), 8, 8);
        }
    }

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

    public partial class ThemeSolidColorBrushes
    {
        /// <summary>A frozen brush of the colour.</summary>
        public SolidColorBrush CreateFrozenSolidColorBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// The key of the key's brush at the opacity: the brush is added to the application's
        /// resources under that key the first time (when the resources hold the key's brush).
        /// </summary>
        public string MakeOpacityBrushKey(string key, double opacity)
        {
            var opacityKey = $"{key}@{opacity}";
            var resources = Application.Current?.Resources;
            if (resources != null && !resources.Contains(opacityKey) && MakeOpacityBrush(key, opacity) is Brush brush)
                resources[opacityKey] = brush;
            return opacityKey;
        }
    }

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

    public partial class ThemeFonts
    {
        public double Small => this[FontKeys.Small];
        public double Smaller => this[FontKeys.Smaller];

        /// <summary>The text laid out in the given brush and size, to measure it.</summary>
        public FormattedText MakeFormattedText(string text, Brush brush, double size) =>
            new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(SystemFonts.MessageFontFamily.Source), size, brush, 1.0);
    }

    /// <summary>The opacities that the theme makes brushes at (see MakeOpacityBrushKey).</summary>
    public partial class OpacityKeys
    {
        public const double Opacity7 = 0.7;
    }
}
