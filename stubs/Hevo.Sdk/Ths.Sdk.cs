// Stand-in for the platform SDK (namespace Ths.Sdk): the service locator, the signed-in
// session, and the quote and contract helpers the start calls. Not the platform's code: only
// the members the module calls.
using System.Collections.Concurrent;
using Hevo.Core;
using Hevo.Core.Auth.V1;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Cbas;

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
        public static void InitTradeContractInfos(bool isMerge, bool isOnlyShowPrimaryContract, bool askOnLineDate) { }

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

namespace Ths.Sdk
{
    /// <summary>The console's events between the product's parts.</summary>
    public static partial class ConsoleEvents
    {
        public static event Action<FutureHelperCommandArg> FutureHelper;
        public static event Action<object> FuturesTradeOpened;
        public static event Action<Flight.API.StartType> ShowFuturesMainWindow;
        public static event Action<string> SmallWindowPosition;
        public static event Action FutureConditionEnable;
        public static event Action NotifyTradeLine;
        public static event Action ChangeAccout;

        public static void InvokeFutureHelper(FutureHelperCommandArg arg) => FutureHelper?.Invoke(arg);
        public static void InvokeFuturesTradeOpened(object startType) => FuturesTradeOpened?.Invoke(startType);
        public static void InvokeShowFuturesMainWindow(Flight.API.StartType startType) => ShowFuturesMainWindow?.Invoke(startType);
        public static void InvokeSmallWindowPosition(string msg) => SmallWindowPosition?.Invoke(msg);
        public static void InvokeFutureConditionEnable() => FutureConditionEnable?.Invoke();
        public static void InvokeNotifyTradeLine() => NotifyTradeLine?.Invoke();
        public static void InvokeChangeAccout() => ChangeAccout?.Invoke();
    }

    /// <summary>Sends usage actions. Here they are dropped; only the page path is kept.</summary>
    public partial class CbasControl
    {
        private static readonly Dictionary<int, string> _path = new Dictionary<int, string>();

        public static void SendActionAnywhere(int id, string page, CbasKeyInput key, CbasMouseInput mouse, CbasBurying burying, object extra = null, params string[] argues) { }

        public static void SendActionInPage(int id, CbasKeyInput key, CbasMouseInput mouse, params string[] labels) { }

        public static void SendActionInPage(int id, CbasBurying burying, params string[] labels) { }

        public static void SendActionOnce(int id, string page, string name, CbasKeyInput key, CbasMouseInput mouse, CbasBurying burying, params string[] labels) { }

        public static void SendReplayCbasLogAnywhere(int id, string page, CbasKeyInput key, CbasMouseInput mouse, CbasBurying burying, object extra, params string[] labels) { }

        public static void SendQuoteExceptionLog(long id, object extra, string page, QuoteExceptionBurying burying, params string[] labels) { }

        public static void CBASSendNavigation(object selectedItem, bool isClick = false) { }

        public static void SetCurPath(int level, string name, bool send = true)
        {
            lock (_path)
                _path[level] = name;
        }

        public static string GetCurPath(int level)
        {
            lock (_path)
                return _path.TryGetValue(level, out var name) ? name : string.Empty;
        }
    }

    /// <summary>Events between the product's parts, by the argument's type.</summary>
    public partial class DistributedEventBus
    {
        public static DistributedEventBus Instance { get; } = new DistributedEventBus();

        private readonly Dictionary<Type, Delegate> _handlers = new Dictionary<Type, Delegate>();

        public void Subscribe<T>(Action<T> handler)
        {
            lock (_handlers)
            {
                _handlers.TryGetValue(typeof(T), out var current);
                _handlers[typeof(T)] = Delegate.Combine(current, handler);
            }
        }

        public void Publish<T>(T arg)
        {
            Delegate handler;
            lock (_handlers)
                _handlers.TryGetValue(typeof(T), out handler);
            (handler as Action<T>)?.Invoke(arg);
        }
    }
}
