// Stand-in for the platform SDK, namespace Hevo.CompositeControl.WebIntegration. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Hevo.Sdk, Ths.Sdk, Hevo.Interface, Hevo.Core.Auth.V1,
//   Hevo.Core.Operations, Hevo.Util, Hevo.BusinessModule, Hevo.Sdk.MultiScreen, Flight.Base and
//   Hevo.CompositeControl.WebIntegration): the sign-in (auth centre, login status, the users'
//   history), the title bar's services, the window maker's declared widgets and the embedded
//   browser. Not the platform's code: only the members the module calls.
//   Sign-in signs nobody in: the auth centre reaches no server, so a try fails ("not signed in").
//   The Level-2 payment service answers "not paid": no days left, nothing offered or activated.
//   The advertising client, the performance monitor and the browser (the platform's CefSharp)
//   are not rebuilt: no ad, nothing reported, no page loaded. No address is opened or called.
//   Stand-in for the platform SDK (namespaces Hevo.Sdk, Hevo.Sdk.ModuleModel): what the option
//   screens call of the platform's widgets and windows: the option grids' settings on the
//   platform widget (it keeps them and draws nothing), the option chain control and its parts
//   (controls that keep the rows they are given and draw no grid), the option watch's and the
//   option ranking's data managers (they hold no data: the quote server is not rebuilt), the option
//   page helper, the settings and message windows, the browser and the small settings stores. Not
//   the platform's code: only the members the module calls.
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Hevo.Core;
using Hevo.Core.Auth.V1;
using Hevo.Sdk;
using Hevo.UI.Controls;
using Hevo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ths.Sdk;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;

namespace Hevo.CompositeControl.WebIntegration
{
    /// <summary>
    /// The embedded browser (the platform's CefSharp), not rebuilt: a plain control that holds the
    /// address it is given and loads nothing, so no page calls back.
    /// </summary>
    public partial class CefWPFBrowser : ContentControl
    {
        public CefWPFBrowser(params DispatchType[] dispatchTypes) => DispatchTypes = dispatchTypes;

        public DispatchType[] DispatchTypes { get; }
        public string Url { get; set; }
        public bool Disposed { get; private set; }

        /// <summary>Raised with what a page asks of the program (a kind and two values).</summary>
        public event Action<string, object, object> WebControlCallEvent;

        public void nagevite(string url) => Url = url;

        /// <summary>Shows the HTML text instead of an address.</summary>
        public void loadHtml(string html) => Url = html;

        public void CefDisposed() => Disposed = true;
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
