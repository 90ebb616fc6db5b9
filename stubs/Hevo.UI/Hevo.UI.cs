// Stand-in for the platform SDK (namespace Hevo.UI): theme resource keys and the resource
// manager. Not the platform's code: only the members the module calls.
using System.Windows;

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
        public string FontSize { get; private set; }
        public string FontWeight { get; private set; }
        public bool Inited { get; private set; }

        public void Init() => Inited = true;

        /// <summary>Records the theme and language for the resources of <paramref name="resources"/>.</summary>
        public void Apply(ResourceDictionary resources, string theme, string languageId, string fontSize, string fontWeight)
        {
            ThemeName = theme ?? DefaultThemeName;
            LanguageId = languageId;
            FontSize = fontSize;
            FontWeight = fontWeight;
        }
    }
}
