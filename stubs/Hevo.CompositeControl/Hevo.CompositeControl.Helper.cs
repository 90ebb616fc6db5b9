// Stand-in for the platform SDK, namespace Hevo.CompositeControl.Helper: the language helper of
// the composite controls. Not the platform's code: only the members the module calls, under the
// names it calls.
namespace Hevo.CompositeControl.Helper
{
    /// <summary>The texts of the current language. The stand-in has one language: each text is its default.</summary>
    public partial class LangHelper
    {
        public static string GetText(string key, string defaultText) => defaultText;
    }
}
