// Stand-in for the platform SDK (namespaces Hevo.CompositeControl, Hevo.CompositeControl.WebIntegration):
// the alert window's security and the embedded browser as the quote-detail sub-pages use them. Not
// the platform's code: only the members the module calls. The browser is not rebuilt: it keeps the
// address it is given and loads nothing.
using System.Windows.Controls;
using Hevo.Core;

namespace Hevo.CompositeControl
{
    /// <summary>The price-alert settings, one for the process: it keeps the security an alert would be set for.</summary>
    public partial class StockWarn
    {
        public static StockWarn GetInstance { get; } = new StockWarn();

        public Security security { get; set; }
    }
}

namespace Hevo.CompositeControl.WebIntegration
{
    /// <summary>The embedded browser of a page. Not rebuilt: it keeps its address and loads nothing.</summary>
    public partial class CefWPFBrowser : ContentControl
    {
        public CefWPFBrowser() { }

        public string Address { get; private set; }

        public void nagevite(string url) => Address = url;

        public void CefDisposed() => Address = null;
    }
}
