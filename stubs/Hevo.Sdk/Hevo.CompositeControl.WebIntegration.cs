// Stand-in for the platform SDK, namespace Hevo.CompositeControl.WebIntegration: the embedded
// browser control (the platform's CefSharp, not rebuilt: it keeps its address and loads nothing).
// Not the platform's code: only the members the module calls, under the names it calls.
using System.Windows.Controls;
using Hevo.UI.Controls;

namespace Hevo.CompositeControl.WebIntegration
{
    /// <summary>
    /// The embedded browser (the platform's CefSharp), not rebuilt: a plain control that holds the
    /// address it is given and loads nothing, so no page calls back.
    /// </summary>
    public partial class CefWPFBrowser : ContentControl
    {
        public CefWPFBrowser(params DispatchType[] dispatchTypes) { }

        public string Url { get; set; }

        /// <summary>Raised with what a page asks of the program (a kind and two values).</summary>
        public event Action<string, object, object> WebControlCallEvent;

        public void nagevite(string url) => Url = url;

        /// <summary>Shows the HTML text instead of an address.</summary>
        public void loadHtml(string html) => Url = html;

        public void CefDisposed() { }
    }

    /// <summary>The option screens' part of the embedded browser: its inner browser, which loads nothing.</summary>
    public partial class CefWPFBrowser
    {
        public static bool UseHwnd { get; set; }

        public bool isNeedThemeColorChangedReload { get; set; }
        public Hevo.Sdk.ChromiumWebBrowser CefWebBrowser { get; } = new Hevo.Sdk.ChromiumWebBrowser();
        public Hevo.Sdk.ChromiumWebBrowser CefWebBrowserHwnd => UseHwnd ? CefWebBrowser : null;
    }
}
