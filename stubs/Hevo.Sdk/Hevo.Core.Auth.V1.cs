// Stand-in for the platform SDK, namespace Hevo.Core.Auth.V1. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespace Hevo.Core.Auth.V1): the sign-in token. The auth
//   centre's three answers (public key, session, passport) are JSON objects whose fields are read
//   into these classes. Not the platform's code: only the members the module calls.
//   Stand-in for the platform SDK (namespaces Hevo.Core, Hevo.Core.Auth.V1, Hevo.Interface,
//   Hevo.Util, Ths.Sdk, Flight.API): what the window root, its replay bar and ranking window call of
//   blocks, markets, rights, results, text helpers, the event bus, the statistics client and the
//   trade side. Not the platform's code: only the members the module calls.
//   Stand-in for the platform SDK (namespaces Hevo.Sdk, Ths.Sdk, Hevo.Interface, Hevo.Core.Auth.V1,
//   Hevo.Core.Operations, Hevo.Util, Hevo.BusinessModule, Hevo.Sdk.MultiScreen, Flight.Base and
//   Hevo.CompositeControl.WebIntegration): the sign-in (auth centre, login status, the users'
//   history), the title bar's services, the window maker's declared widgets and the embedded
//   browser. Not the platform's code: only the members the module calls.
//   Sign-in signs nobody in: the auth centre reaches no server, so a try fails ("not signed in").
//   The Level-2 payment service answers "not paid": no days left, nothing offered or activated.
//   The advertising client, the performance monitor and the browser (the platform's CefSharp)
//   are not rebuilt: no ad, nothing reported, no page loaded. No address is opened or called.
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using Flight.API;
using Hevo.Core;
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
using Hevo.Sdk;
using Hevo.CompositeControl.WebIntegration;
using Hevo.UI.Controls;
using Hevo.Util;
using Newtonsoft.Json.Linq;
using Ths.Sdk;

namespace Hevo.Core.Auth.V1
{
    public abstract class AuthCenterPart<T> where T : AuthCenterPart<T>, new()
    {
        /// <summary>Reads an auth-centre answer; null or empty text gives an empty part.</summary>
        public static T LoadFromAuthCenterResponse(string response)
        {
            var part = new T();
            if (!string.IsNullOrEmpty(response))
                JsonConvert.PopulateObject(response, part);
            return part;
        }
    }

    public partial class AuthPublicKeyV1 : AuthCenterPart<AuthPublicKeyV1>
    {
        public string PublicKey { get; set; }
    }

    public partial class AuthSessionV1 : AuthCenterPart<AuthSessionV1>
    {
        public string UserID { get; set; }
        public string SessionID { get; set; }
        public string Account { get; set; }
        public string InputUserName { get; set; }
        public string InputPassword { get; set; }
    }

    /// <summary>What the user is entitled to. Every entitlement is off unless the auth centre says so.</summary>
    public partial class AuthPassportV1 : AuthCenterPart<AuthPassportV1>
    {
        public bool IsLevel2 { get; set; }
        public bool IsIndexFutureLevel2 { get; set; }
        public bool IsDLFutureLevel2 { get; set; }
        public bool IsZZFutureLevel2 { get; set; }
        public bool IsGZFutureLevel2 { get; set; }
    }

    public class AuthTokenV1
    {
        public AuthPublicKeyV1 AuthPublicKey { get; set; }
        public AuthSessionV1 Info { get; set; } = new AuthSessionV1();
        public AuthPassportV1 AuthPassport { get; set; } = new AuthPassportV1();
        public string UserId => Info?.UserID;
        public bool IsGuest { get; set; }
    }

    public partial class AuthPassportV1
    {
        /// <summary>Whether the user may see Hong Kong Level-2 quotes: not unless the sign-in says so.</summary>
        public bool IsHongkongLevel2 { get; set; }
    }

    public partial class AuthPublicKeyV1
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsBad => ErrorCode != 0;
    }

    public partial class AuthSessionV1
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string UserAvatarUrl { get; set; }
        public bool IsBad => ErrorCode != 0;
    }

    public partial class AuthPassportV1
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsBad => ErrorCode != 0;
        public bool IsCMERealtime { get; set; }
        public bool IsCBOTRealtime { get; set; }
        public bool IsCOMEXRealtime { get; set; }
        public bool IsNYMEXRealtime { get; set; }
    }
}
