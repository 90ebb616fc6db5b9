// Stand-in for the platform SDK, namespace Hevo.Core.Operations. Not the platform's code: only the members the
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
using Hevo.CompositeControl.WebIntegration;
using Hevo.UI.Controls;
using Hevo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ths.Sdk;

namespace Hevo.Core.Operations
{
    /// <summary>The channel the client was installed from; none is known to the stand-in.</summary>
    public partial class Qsid
    {
        public static string Current { get; set; } = string.Empty;
    }
}
