// Stand-in for the platform SDK, namespace Hevo.Sdk.FuturePro: the trade side's state cache,
// configuration keys, foreign futures, industry classes and the small windows' index settings (in
// memory). Not the platform's code: only the members the module calls, under the names it calls.
using Hevo.Core;

namespace Hevo.Sdk.FuturePro
{
    /// <summary>The trade side's state as the quote side last heard it.</summary>
    public static partial class FlightCache
    {
        /// <summary>The keyboard-sprite parameter that marks a choice made for the futures-option window.</summary>
        public const string Flight = "Flight";

        public static global::Flight.API.FlightState flightState { get; set; } = global::Flight.API.FlightState.Logined_Close;
        public static bool EnableStop { get; set; }
        public static bool EnableCondition { get; set; }
        public static bool IsOpenCongditionSet { get; set; }
        public static bool IsSimulatedAccount { get; set; }
    }

    /// <summary>The foreign futures contracts; the stand-in has no quote server, so it finds none.</summary>
    public partial class ForeignFutures
    {
        public static List<Security> ForeignSecuritiesList { get; set; } = new List<Security>();

        public static Task<List<Security>> GetForeignFutures() => Task.FromResult(new List<Security>());
    }

    /// <summary>The futures of each industry and the kinds each commodity index is made of; the stand-in holds none.</summary>
    public partial class IndustrySecurityClass
    {
        private static readonly IndustrySecurityClass _instance = new IndustrySecurityClass();

        public static IndustrySecurityClass Getinstance() => _instance;

        public Task<List<Security>> GetAllSecurities() => Task.FromResult(new List<Security>());

        public Task<Dictionary<string, List<string>>> GetDicCommodityIndex() => Task.FromResult(new Dictionary<string, List<string>>());
    }

    /// <summary>The keys of the settings of the futures small windows.</summary>
    public partial class ConfigureKeys
    {
        public const string WatchListPopup = "WatchListPopup";
    }

    /// <summary>
    /// The settings of the futures small windows, with those of their index bar. The stand-in keeps
    /// them in memory: none until set, so the index bar starts with no index.
    /// </summary>
    public partial class SmallWindowConfig : IIndexConfig
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private readonly Dictionary<int, SecurityInformation> _indices = new Dictionary<int, SecurityInformation>();
        private string _count;

        public static SmallWindowConfig Instance { get; } = new SmallWindowConfig();

        public string GetValue(string key)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? value : null;
        }

        public string GetAGoupCount() => _count ?? "0";

        public bool SetAGoupCount(string count)
        {
            _count = count;
            return true;
        }

        public SecurityInformation GetSecurityInformation(int position)
        {
            lock (_indices)
                return _indices.TryGetValue(position, out var index) ? index : null;
        }

        public void SetA_One_Group(string code, string market, string name, XMLPosition from, int position)
        {
            lock (_indices)
                _indices[position] = new SecurityInformation { security = new Security(market, code), sName = name };
        }

        public void Greate_Default_Doc()
        {
            lock (_indices)
                _indices.Clear();
            _count = null;
        }
    }
}
