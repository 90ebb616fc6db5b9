// Stand-in for the platform SDK (namespace Hevo.CompositeControl): the alert window's security as
// the quote-detail sub-pages use it. Not the platform's code: only the members the module calls.
// (The embedded browser, which platform types of Hevo.Sdk hold, is in the Hevo.Sdk project.)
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
