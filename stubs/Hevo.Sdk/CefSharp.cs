// Stand-in for the platform SDK, namespace CefSharp. Not the platform's code: only the members the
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

namespace CefSharp
{
    /// <summary>A function of a web page that the host may call.</summary>
    public partial interface IJavascriptCallback
    {
        bool CanExecute { get; }
        Task ExecuteAsync(params object[] parms);
    }
}
