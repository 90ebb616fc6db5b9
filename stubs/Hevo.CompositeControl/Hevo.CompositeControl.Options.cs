// Stand-in for the platform SDK (namespaces Hevo.CompositeControl, Hevo.CompositeControl.Helper):
// what the option screens call of the code search box, the number box, the module group and the
// language texts. Plain WPF; not the platform's code: only the members the module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.UI.Controls;
using Ths.Sdk;

namespace Hevo.CompositeControl
{
    /// <summary>The text box of a search box, with the brushes it shows under the mouse.</summary>
    public partial class HoverTextBox : TextBox
    {
        public Brush TextBoxHoverBackground { get; set; }
        public Brush TextBoxHoverBorderBrush { get; set; }
    }

    /// <summary>A box where the user types a code; Enter hands the code on. It lists the securities it is given.</summary>
    public partial class SecuritySearchTextBox : UserControl
    {
        public SecuritySearchTextBox()
        {
            TxtMain.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter && !string.IsNullOrWhiteSpace(TxtMain.Text))
                    CodeChanged?.Invoke(new Code_F(TxtMain.Text.Trim()));
            };
            Content = TxtMain;
        }

        public event Action<Code_F> CodeChanged;

        public HoverTextBox TxtMain { get; } = new HoverTextBox();
        public List<Security> Securities { get; set; } = new List<Security>();
        public string BorderBrushKey { get; set; }
        public string HoverBorderBrushKey { get; set; }

        /// <summary>Shows the code; with notify false no CodeChanged is raised (the box raises it only on Enter).</summary>
        public void SetText(Code_F code, bool notify) => TxtMain.Text = code?.Code ?? string.Empty;
    }

    /// <summary>A number box with up and down buttons; it remembers the text it had when it took focus.</summary>
    public partial class FlightTextBoxWithUpDown : TextBox
    {
        public string LastText { get; set; } = string.Empty;
    }

    /// <summary>Holds the content of a module group of a page.</summary>
    public partial class ModuleGroupContentControl : ContentControl
    {
    }
}

namespace Hevo.CompositeControl.Helper
{
    /// <summary>The texts of the current language. The stand-in has one language: each text is its default.</summary>
    public partial class LangHelper
    {
        public static string GetText(string key, string defaultText) => defaultText;
    }
}
