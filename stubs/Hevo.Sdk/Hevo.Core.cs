// Stand-in for the platform SDK (namespace Hevo.Core): securities, the product's identity,
// language, the data centre's connection flags and the user's inner/outer status. Not the
// platform's code: only the members the module calls.
namespace Hevo.Core
{
    /// <summary>A security: a market and a code. Two securities are equal when both are.</summary>
    public partial class Security : IEquatable<Security>
    {
        /// <summary>The security that stands for "none".</summary>
        public static Security BadSecurity { get; } = new Security(string.Empty, string.Empty);

        public Security() : this(string.Empty, string.Empty) { }

        public Security(string market, string code)
        {
            Market = new Market(market);
            Code = new Code(code);
        }

        public Market Market { get; set; }
        public Code Code { get; set; }

        public bool IsBad() => string.IsNullOrEmpty(Market?.ToString()) || string.IsNullOrEmpty(Code);
        public static bool IsGood(Security security) => security != null && !security.IsBad();

        public static bool IsNullOrBad(Security security) => security == null || security.IsBad();

        public bool Equals(Security other) => other is not null && Market == other.Market && Code == other.Code;
        public override bool Equals(object obj) => Equals(obj as Security);
        public override int GetHashCode() => HashCode.Combine(Market, Code);
        public override string ToString() => $"{Market}|{Code}";
    }

    /// <summary>Which product this process runs and its settings file.</summary>
    public partial class ProductInfo
    {
        public static ProductInfo Current { get; } = new ProductInfo();

        public string ProductId { get; set; }
        public string ConfigPath { get; private set; }

        /// <summary>Reads the product settings file at <paramref name="configPath"/> when it exists.</summary>
        public void Init(string configPath)
        {
            ConfigPath = configPath;
            if (File.Exists(configPath))
                Settings = System.Xml.Linq.XDocument.Load(configPath);
        }

        public System.Xml.Linq.XDocument Settings { get; private set; }
    }

    public enum LanguageKey
    {
        Chinese,
        English,
        Taiwan,
        SChinese = Chinese,
        EnglishUSA = English,
        TChinese = Taiwan,
    }

    public static class HevoCoreLanguage
    {
        public static LanguageKey Current { get; set; }
    }

    /// <summary>Whether the main and the backup quote servers are online.</summary>
    public partial class DataCenter
    {
        public static DataCenter Current { get; } = new DataCenter();

        public bool IsM_hqMainOnlined { get; set; }
        public bool IsM_hqViceOnlined { get; set; }
    }

    /// <summary>The signed-in user, and whether it is one of the maker's own staff accounts.</summary>
    public static partial class InnerUser
    {
        public static string UserId { get; private set; }
        public static string UserName { get; private set; }
        public static string Account { get; private set; }

        /// <summary>The ids of staff accounts; none is known to the stand-in.</summary>
        public static HashSet<string> InnerUserIds { get; } = new HashSet<string>();

        public static void Init(string userId, string userName, string account)
        {
            UserId = userId;
            UserName = userName;
            Account = account;
        }

        public static bool IsInner() => UserId != null && InnerUserIds.Contains(UserId);
    }

    public enum HostOverrideEnabledState
    {
        Disabled,
        Enabled,
    }

    /// <summary>Looks up the SDK's server hosts. The stand-in has no host list, so a lookup finds none.</summary>
    public partial class DnsManager
    {
        public static DnsManager Instance { get; } = new DnsManager();
        public static HostOverrideEnabledState HostOverrideState { get; private set; }

        public static void SetHostOverrideEnabledState(HostOverrideEnabledState state) => HostOverrideState = state;

        public Dictionary<string, string> Hosts { get; } = new Dictionary<string, string>();

        public void RequsetSDKHost(string userId) { }
    }

    public static class ApplicationHelper
    {
        public static string GetExeVersion() =>
            (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(ApplicationHelper).Assembly).GetName().Version?.ToString() ?? "0.0.0.0";
    }
}

namespace Hevo.Core
{
    /// <summary>How rises and falls are coloured.</summary>
    public static class RiseType
    {
        public enum RiseFallModeType
        {
            RedRiseGreenFall,
            GreenRiseRedFall,
        }

        public static RiseFallModeType ShowRiseType { get; set; }
    }

    /// <summary>Sent when the quote connection is online again.</summary>
    public class OnlinedArg
    {
        public bool IsOnline { get; set; }
    }

    /// <summary>Price decimals that differ from the default: per market, and per code within a market.</summary>
    public static class defaults_special_decimal
    {
        public static Dictionary<string, uint> price_decimal { get; } = new Dictionary<string, uint>();
        public static Dictionary<string, Dictionary<string, uint>> code_decimal { get; } = new Dictionary<string, Dictionary<string, uint>>();
    }
}
