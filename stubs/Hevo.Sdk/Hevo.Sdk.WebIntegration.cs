// Stand-in for the platform SDK, namespace Hevo.Sdk.WebIntegration. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Hevo.Sdk, Hevo.Sdk.WebIntegration and CefSharp): the
//   watch list's data side, the futures-trade side's state and windows as the quote side sees
//   them, and what the bridge to an external stock-trade client uses (its window handles and
//   queued requests, the quote field tree, the web pages' callbacks). Not the platform's code:
//   only the members the module calls. The futures-trade module, its arbitrage and smart-trade
//   windows and the activity server are not rebuilt: what is asked of them is kept or dropped.
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Flight.API;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;

namespace Hevo.Sdk.WebIntegration
{
    /// <summary>The callbacks that the product's web pages registered with the host.</summary>
    public partial class cefWebCenter
    {
        public static cefWebCenter instance { get; } = new cefWebCenter();

        public CefSharp.IJavascriptCallback event_callback { get; set; }
        public int type { get; set; }
        public Dictionary<string, CefSharp.IJavascriptCallback> callbacktype_dic { get; } = new Dictionary<string, CefSharp.IJavascriptCallback>();
    }
}
