// Stand-in for the platform SDK, namespace Hevo.Core.Auth.V1: the sign-in token, read from the
// auth centre's answers. Not the platform's code: only the members the module calls, under the
// names it calls.
using Newtonsoft.Json;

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
    }

    public partial class AuthSessionV1 : AuthCenterPart<AuthSessionV1>
    {
        public string UserID { get; set; }
        public string SessionID { get; set; }
        public string Account { get; set; }
        public string InputUserName { get; set; }
        public string InputPassword { get; set; }
        public bool IsGuest { get; set; }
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
        public bool IsGuest => Info?.IsGuest == true;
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
