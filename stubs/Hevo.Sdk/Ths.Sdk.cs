// Stand-in for the platform SDK (namespace Ths.Sdk): the service locator, the signed-in
// session, and the quote and contract helpers the start calls. Not the platform's code: only
// the members the module calls.
using System.Collections.Concurrent;
using Hevo.Core;
using Hevo.Core.Auth.V1;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Interface.Rpc;

namespace Ths.Sdk
{
    /// <summary>
    /// The services of this process, one implementation per interface. The platform's own services
    /// are registered by the stand-in itself (see <see cref="PlatformServices"/>); the module's
    /// start registers its own.
    /// </summary>
    public static partial class AppService
    {
        private static readonly ConcurrentDictionary<Type, object> _services = new ConcurrentDictionary<Type, object>();

        static AppService() => PlatformServices.Register();

        public static T GetService<T>() where T : class =>
            _services.TryGetValue(typeof(T), out var service) ? (T)service : null;

        public static void AddService<T>(T service) where T : class => _services[typeof(T)] = service;

        public static IConfigAccessor ConfigAccessor { get; set; }
    }

    /// <summary>The signed-in session, shared by the whole process.</summary>
    public static partial class NewProtocol
    {
        public static AuthTokenV1 CurrentToken { get; set; }
        public static string UserName { get; set; }
        public static string Password { get; set; }
        public static ProtocolDataCenter DataCenter { get; } = new ProtocolDataCenter();
    }

    /// <summary>The quote connection of the session.</summary>
    public partial class ProtocolDataCenter
    {
        public AuthTokenV1 UserToken { get; set; }
    }

    /// <summary>The watch list.</summary>
    public partial interface ISelfStockFun
    {
        Task<List<Security>> Query();
    }

    /// <summary>The main contract of each futures variety, as the quote server names them.</summary>
    public partial class MainContractClass
    {
        private static readonly MainContractClass _instance = new MainContractClass();
        private readonly Dictionary<string, Security> _mainContracts = new Dictionary<string, Security>();

        public static MainContractClass Getinstance() => _instance;

        /// <summary>The main contracts known so far, by variety.</summary>
        public Dictionary<string, Security> GetCacheMainContractSecutiry()
        {
            lock (_mainContracts)
                return new Dictionary<string, Security>(_mainContracts);
        }

        public Task InitMainContractDetail() => Task.CompletedTask;
    }

    /// <summary>Loads the tradable contracts and the futures companies.</summary>
    public static partial class QuerySupport
    {
        public static bool DataInited { get; private set; }

        public static void InitTradeContractInfos(bool isMerge, bool isOnlyShowPrimaryContract, bool askOnLineDate) => DataInited = true;

        public static void InitCompany() { }
    }

    public static partial class VarietyManager
    {
        public static Task InitVariety() => Task.CompletedTask;
    }

    public partial class CMERealtimeSecurity
    {
        public static CMERealtimeSecurity Instance { get; } = new CMERealtimeSecurity();
    }

    public partial class ArbitrageContractManager
    {
        public static ArbitrageContractManager Instance { get; } = new ArbitrageContractManager();

        public Dictionary<string, Security> ArbitrageCodeDic { get; } = new Dictionary<string, Security>();

        public void InitArbitrageCodeDic() { }
    }

    public partial class TimeZoneMarketInfoService
    {
        public static TimeZoneMarketInfoService instance { get; } = new TimeZoneMarketInfoService();

        private readonly Dictionary<string, object> _infos = new Dictionary<string, object>();

        public void Clear()
        {
            lock (_infos)
                _infos.Clear();
        }
    }

    /// <summary>The user's personal settings, by '/'-separated path.</summary>
    public partial class personal_center
    {
        public static personal_center instance { get; } = new personal_center();

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string GetValue(string path)
        {
            lock (_values)
                return _values.TryGetValue(path, out var value) ? value : string.Empty;
        }

        public void SetValue(string path, string value)
        {
            lock (_values)
                _values[path] = value;
        }
    }

    /// <summary>Whether a security may go to the futures-trade side.</summary>
    public static partial class SecurityHelper
    {
        /// <summary>
        /// True when <paramref name="security"/> cannot be ordered as a future (none given);
        /// otherwise <paramref name="futSecurity"/> is the security to order.
        /// </summary>
        public static bool IsForbidFutOrder(Security security, ref Security futSecurity)
        {
            if (Security.IsNullOrBad(security))
                return true;
            futSecurity = security;
            return false;
        }
    }

    /// <summary>The quote requests of this process, handed to the registered <see cref="IQuoteRequestHandler"/>.</summary>
    public static partial class DataCenterWrap
    {
        private static IQuoteRequestHandler Handler => AppService.GetService<IQuoteRequestHandler>();

        public static void RaisePushJob(string pushId, DataResponse response) => Handler?.RaisePushJob(pushId, response);
    }
}

namespace Hevo.Interface
{
    /// <summary>Sends quote requests and subscriptions, and takes the pushes that come back.</summary>
    public partial interface IQuoteRequestHandler
    {
        void RaisePushJob(string pushID, DataResponse dataResponse);
    }
}
