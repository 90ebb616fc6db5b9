// Stand-in for the platform SDK, namespace Hevo.CompositeControl.Helper. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Hevo.CompositeControl, Hevo.CompositeControl.Helper):
//   what the option screens call of the code search box, the number box, the module group and the
//   language texts. Plain WPF; not the platform's code: only the members the module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.UI.Controls;
using Ths.Sdk;

namespace Hevo.CompositeControl.Helper
{
    /// <summary>The texts of the current language. The stand-in has one language: each text is its default.</summary>
    public partial class LangHelper
    {
        public static string GetText(string key, string defaultText) => defaultText;
    }
}
