// Stand-in for the platform SDK, namespace Ths.Sdk: the service locator, the signed-in session,
// the console events, the platform's own services, the data process's services (they hold what
// they are given and answer empty), the IPC service registry, and the quote and contract helpers.
// The quote server, the trade module and the statistics client are not rebuilt. Not the platform's
// code: only the members the module calls, under the names it calls.
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk.MultiScreen;
using System.Collections.Concurrent;
using Hevo.Core;
using Hevo.Core.Auth.V1;
using Hevo.Core.Protocols;
using Hevo.Cbas;
using Flight.API;
using Hevo.Sdk;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Hevo.Util.IPC;
using System.Linq.Expressions;
using System.Data;
using System.Text.Json.Nodes;

namespace Ths.Sdk
{
    /// <summary>Registers the platform's services with <see cref="AppService"/>.</summary>
    public static class PlatformServices
    {
        public static void Register()
        {
            AppService.AddService<IConsoleEventService>(new ConsoleEventService());
            AppService.AddService<IUserRecordHistoryService>(new UserRecordHistoryService());
            AppService.AddService<Hevo.Sdk.IFlightCacheService>(new Hevo.Sdk.FlightCacheService());
            var project = new MultiScreenProjectService();
            AppService.AddService<IMultiScreenProjectConfigService>(project);
            AppService.AddService<IProcessManageService>(project);
            DataSideServices.Register();
        }
    }

    /// <summary>The console's events; the console (the data process) raises them.</summary>
    public partial class ConsoleEventService : IConsoleEventService
    {
        public event Action NotifyBuAppShutDown;
    }

    /// <summary>Keeps the sign-in record of the session: none until a sign-in stores one.</summary>
    public partial class UserRecordHistoryService : IUserRecordHistoryService
    {
        private UserAuthTokenRecord _token;
        private Tuple<string, string> _account;

        public UserAuthTokenRecord GetAuthToken() => _token;
        public Tuple<string, string> GetAccountInfo() => _account;
        public void SetAuthToken(UserAuthTokenRecord token) => _token = token;
        public void SetAccountInfo(string userName, string password) => _account = Tuple.Create(userName, password);
    }

    /// <summary>The current multi-screen project: the saved data of its windows, by id.</summary>
    public class MultiScreenProjectService : IMultiScreenProjectConfigService, IProcessManageService
    {
        // Made on first use: a saved window holds a WPF type, which loads only where WPF runs.
        private readonly Lazy<MultiScreenProjectModel> _lazyProject = new Lazy<MultiScreenProjectModel>(() => new MultiScreenProjectModel());
        private MultiScreenProjectModel _project => _lazyProject.Value;

        public MultiScreenProjectModel GetCurrentProject() => _project;

        public void AddWindowData(MultiScreenWindowModel window)
        {
            lock (_project)
            {
                _project.WindowsData.RemoveAll(w => w.ID == window.ID);
                _project.WindowsData.Add(window);
            }
        }

        public void RemoveWindowData(string windowId)
        {
            lock (_project)
                _project.WindowsData.RemoveAll(w => w.ID == windowId);
        }
    }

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
        public Task<List<Security>> GetCacheMainContractSecutiry()
        {
            lock (_mainContracts)
                return Task.FromResult(_mainContracts.Values.ToList());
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

    /// <summary>The console's events between the product's parts.</summary>
    public static partial class ConsoleEvents
    {
        public static event Action<FutureHelperCommandArg> FutureHelper;
        public static event Action<object> FuturesTradeOpened;
        public static event Action<Flight.API.StartType> ShowFuturesMainWindow;
        public static event Action NotifyTradeLine;
        public static event Action ChangeAccout;

        public static void InvokeFutureHelper(FutureHelperCommandArg arg) => FutureHelper?.Invoke(arg);
        public static void InvokeFuturesTradeOpened(object startType) => FuturesTradeOpened?.Invoke(startType);
        /// <summary>For the trade module's small windows, which are not rebuilt.</summary>
        public static void InvokeSmallWindowPosition(string msg) { }
        /// <summary>For the trade module's condition orders, which are not rebuilt.</summary>
        public static void InvokeFutureConditionEnable() { }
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

    /// <summary>
    /// Events between the product's parts, by the argument's type. The platform's parts that
    /// publish them are not rebuilt, so nothing is published and a subscription is not kept.
    /// </summary>
    public partial class DistributedEventBus
    {
        public static DistributedEventBus Instance { get; } = new DistributedEventBus();

        public void Subscribe<T>(Action<T> handler) { }
    }

    public partial class ConsoleEventService
    {
        public event Action WarningLineChanged;
    }

    public partial class DistributedEventBus
    {
        public void Unsubscribe<T>(Action<T> handler) { }
    }

    public partial class TimeZoneMarketInfoService
    {
        public void MarketChanged(string market) { }
    }

    public partial class CbasControl
    {
        /// <summary>The security the statistics of actions are about.</summary>
        public static Security current_security { get; set; }
    }

    public static partial class SecurityDtoExtension
    {
    }

    public partial class PageNames
    {
        private static readonly List<string> _pages = new List<string>
        {
            QuotationPage, FavouritesPage, ChineseMarketPage, GlobalMarketPage, FuturesPage, OuterDisePage, ForeignExchangePage,
            OptionPage, InfoPage, PriceVolumeDistribution, TradeDetailPage, MultiStockPage, ShangHaiGoldPage, FuturesDiyPage,
            ArbitragePage, BondsPage, NewThreeBoardPage, GlobalPage, test_page,
        };

        /// <summary>The page of the number; null for a number that is no page.</summary>
        public static string GetPageName(int index) => index >= 0 && index < _pages.Count ? _pages[index] : null;
    }

    public partial class ProtocolDataCenter
    {

        public Task<DataResponseV2> RequestInfoServerFileBase64V2(string base64Path) => DataCenterWrap.EmptyReply();
    }

    /// <summary>The quote requests of the pages. The stand-in has no quote server: each reply is empty.</summary>
    public static partial class DataCenterWrap
    {
        internal static Task<DataResponseV2> EmptyReply() => Task.FromResult(new DataResponseV2 { Json = string.Empty });

        public static Task<DataResponseV2> RequestRealtimeV2(List<Security> securities, List<QuoteField> fields) => EmptyReply();

        public static Task<DataResponseV2> RequestInfoServerFileV2(string path) => EmptyReply();
    }

    /// <summary>Events between the parts of the product: each Invoke raises its event in this process.</summary>
    public partial class ConsoleEventService
    {
        public event Action<bool> NotifyTradeLine;
        public event Action<Flight.Base.HotkeyEnum> ChangeHotKeyExplain;
        public event Action ShowCandleTimeDeltHandler;

        public void InvokeShowCandleTimeDelt() => ShowCandleTimeDeltHandler?.Invoke();

        /// <summary>For the chart engine's warning lines, which are not rebuilt.</summary>
        public void InvokeNotifyDrawWarnLine() { }
    }

    public partial class ConsoleEventService
    {
        /// <summary>The window close of <see cref="ConsoleEvents.LayoutWindowClosed"/>, under this service's name.</summary>
        public event Action<string> LayoutWindowClosed
        {
            add => ConsoleEvents.LayoutWindowClosed += value;
            remove => ConsoleEvents.LayoutWindowClosed -= value;
        }
        public event Action<bool, string, string> OpenCommunityTabEvent;
        public event Action ActivateIndexL2Event;
    }

    public static partial class NewProtocol
    {
        /// <summary>The accounts that signed in on this computer.</summary>
        public static UserRecordCollection UserRecordHistory { get; } = new UserRecordCollection();

        public static bool IsInternalLan { get; set; }

        /// <summary>The product's folder of the user's application data.</summary>
        public static string AppdataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Hevo", ProductInfo.Current.ProductId ?? string.Empty);
        public static string UserHistoryPath => Path.Combine(AppdataPath, "UserHistory.xml");
        public static string UserHistoryMD5Path => Path.Combine(AppdataPath, "UserHistoryMD5.xml");
        public static string UserConfigFilePath => Hevo.Sdk.Internals.UsersDirectoryManager.instance.UsersDirectory;
        public static string NetWorkSettingFilePath => Path.Combine(UserConfigFilePath, "NetworkSetting.xml");
    }

    public partial class ProtocolDataCenter
    {
        /// <summary>The quote connection's settings; its debug switches are off.</summary>
        public XElement ConfigXml { get; set; } = new XElement("Config",
            new XElement("Debug",
                new XElement("Cef", new XElement("Console", new XAttribute("enable", "false"))),
                new XElement("InternalLan", new XAttribute("enable", "false"))));

        /// <summary>Connects to the quote servers; the stand-in has none to reach, so it connects to nothing.</summary>
        public Task<bool> TryStartAsync() => Task.FromResult(true);

        public void StartSessionMonitor() { }
    }

    public partial class NotifyPropertyChanged
    {
        /// <summary>Sets the field and, when the value differs, says that the property of the name changed.</summary>
        protected void OnPropertyChanged<T>(T value, ref T field, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public partial class ConsoleEventService
    {
        public event Action OpenUserCenter;
        public event Action OpenLevel2Html;

        /// <summary>The account change of <see cref="ConsoleEvents.ChangeAccout"/>, under this service's name.</summary>
        public event Action ChangeAccout
        {
            add => ConsoleEvents.ChangeAccout += value;
            remove => ConsoleEvents.ChangeAccout -= value;
        }

        public void InvokeChangeAccout() => ConsoleEvents.InvokeChangeAccout();
        public void InvokeOpenUserCenter() => OpenUserCenter?.Invoke();
    }

    public partial class UserRecordHistoryService
    {
        public UserRecord FindUserhistoryRecord(string userName) => NewProtocol.UserRecordHistory.FindUserhistoryRecord(userName);
        public void UpdateUser(UserRecord record) => NewProtocol.UserRecordHistory.UpdateUser(record);
        public void Save(string path) => NewProtocol.UserRecordHistory.Save(path);
    }

    public static partial class SecurityHelper
    {
        /// <summary>
        /// Whether the user is entitled to the Level-2 quotes of the futures market: read from the
        /// signed-in passport, so with no sign-in the answer is no.
        /// </summary>
        public static bool IsFurtureLevel2(Market market)
        {
            var passport = NewProtocol.CurrentToken?.AuthPassport;
            if (passport == null)
                return false;
            if (market == Markets.IndexFuture)
                return passport.IsIndexFutureLevel2;
            if (market == Markets.DaLianFutures)
                return passport.IsDLFutureLevel2;
            if (market == Markets.ZhengZhouFutures)
                return passport.IsZZFutureLevel2;
            if (market == Markets.GuangZhouFutures)
                return passport.IsGZFutureLevel2;
            return false;
        }
    }

    public partial interface ISelfStockFun
    {
    }

    public static partial class DataCenterWrap
    {
        public static Task<DataResponseV2> RequestSortedSecuritiesV2(List<Security> securities, Hevo.Sdk.SortArgs args) => EmptyReply();

        public static Task<DataResponseV2> RequestSortedCollectionV2(int blockId, Hevo.Sdk.SortArgs args) => EmptyReply();

        public static Task<DataResponseV2> RequestMarketSecurityListV2(Market market, int begin, int count, Field field, SortOrder order) => EmptyReply();
    }

    /// <summary>The names of the product's pages; each is its member's name.</summary>
    public partial class PageNames
    {
        public const string ArbitragePage = nameof(ArbitragePage);
        public const string BondsPage = nameof(BondsPage);
        public const string ChineseMarketPage = nameof(ChineseMarketPage);
        public const string FavouritesPage = nameof(FavouritesPage);
        public const string ForeignExchangePage = nameof(ForeignExchangePage);
        public const string FuturesDiyPage = nameof(FuturesDiyPage);
        public const string FuturesPage = nameof(FuturesPage);
        public const string GlobalMarketPage = nameof(GlobalMarketPage);
        public const string GlobalPage = nameof(GlobalPage);
        public const string InfoPage = nameof(InfoPage);
        public const string MultiStockPage = nameof(MultiStockPage);
        public const string NewThreeBoardPage = nameof(NewThreeBoardPage);
        public const string OptionPage = nameof(OptionPage);
        public const string OuterDisePage = nameof(OuterDisePage);
        public const string PriceVolumeDistribution = nameof(PriceVolumeDistribution);
        public const string QuotationPage = nameof(QuotationPage);
        public const string ShangHaiGoldPage = nameof(ShangHaiGoldPage);
        public const string TradeDetailPage = nameof(TradeDetailPage);
        public const string test_page = nameof(test_page);
    }

    /// <summary>The kinds of the platform's links.</summary>
    public enum UrlType
    {
        BasisSet,
        CenterBankExpress,
        CircleLogin,
        CommunityShare,
        CommunityUploadImg,
        DescriptionIconUrl,
        DrawLine,
        EtfHoldSharesStockUrl,
        EtfTopTenStockUrl,
        FedWatch,
        FinancialCalendar,
        FinancialHeadlines,
        FoigenMarketRelated,
        FreeRegister,
        FutureCommunity,
        FutureDiyIndexIntroduction,
        FuturesPageTestUrl,
        HourScroll24,
        L2BuyGuid,
        MacroeconomicNews,
        MarketInforHome,
        OptionProfitAnalysis,
        VersionUrl,
        client_contact,
        client_solution,
    }

    public static partial class ConsoleEvents
    {
        /// <summary>Raised after the user changes the periods the chart bars show.</summary>
        public static event Action ApplyPeriod;

        /// <summary>Raised when the text of a hot key changes.</summary>
        public static event Action<Flight.Base.HotkeyEnum> ChangeHotKeyExplain;

        /// <summary>Raised to open (true) or show the community tab, for a security or, with null, for any.</summary>
        public static event Action<bool, Security> OpenCommunityTabEvent;

        public static void InvokeApplyPeriod() => ApplyPeriod?.Invoke();
        /// <summary>For the chart engine's warning lines, which are not rebuilt.</summary>
        public static void InvokeNotifyDrawWarnLine() { }
        public static void InvokeOpenCommunityTabEvent(bool open, Security security) => OpenCommunityTabEvent?.Invoke(open, security);
    }

    public partial class personal_center
    {
        private const string LayoutButtonState = "layout_set/layout_btn_state/";

        public void SetValue(string path, string value, bool save) => SetValue(path, value);

        /// <summary>Sets one named state of a layout setting, under the setting's path.</summary>
        public void SetLayoutValue(string path, string name, string value) => SetValue(path + "/" + name, value);

        /// <summary>The names of the layout setting's states that are "true", comma-separated.</summary>
        public string GetLayoutValue(string layoutKey, string settingName)
        {
            var prefix = LayoutButtonState + layoutKey + "/" + settingName + "/";
            lock (_values)
                return string.Join(",", _values.Where(p => p.Key.StartsWith(prefix) && p.Value == "true").Select(p => p.Key.Substring(prefix.Length)));
        }
    }

    public static partial class SecurityHelper
    {
        public static bool IsForbidFutOrder(Security security, bool showTip)
        {
            Security futSecurity = null;
            return IsForbidFutOrder(security, ref futSecurity);
        }
    }

    public partial class ProtocolDataCenter
    {
        /// <summary>No quote server is reached: the answer is an empty response.</summary>
        public Task<DataResponseV2> RequestRealtimeV2(Security securities, IEnumerable<QuoteField> fields) => Task.FromResult(new DataResponseV2());
    }

    public static partial class QuerySupport
    {
        public enum InitDataType
        {
            Variety,
        }

        /// <summary>When each table was last loaded.</summary>
        public static Dictionary<InitDataType, DateTime> DataInited { get; } = new Dictionary<InitDataType, DateTime>();

        /// <summary>Loads the variety table; the stand-in has no varieties, so it only records the load.</summary>
        public static Task InitVariety(bool isMerge, bool askOnLine)
        {
            lock (DataInited)
                DataInited[InitDataType.Variety] = DateTime.Now;
            return Task.CompletedTask;
        }
    }

    /// <summary>A futures contract, by its code.</summary>
    public partial class Code_F
    {
        public Code_F(string code) => Code = code ?? string.Empty;

        public string Code { get; }

        /// <summary>The Chinese name of the contract's variety; the stand-in's variety table is empty.</summary>
        public string GetVarietyChineseName() => string.Empty;
    }

    /// <summary>The trading hours of the markets. The stand-in knows no trading session, so every market is closed.</summary>
    public partial class TradeTimeServer
    {
        public static Task<MarketStatus> IsTradeTime(Security security, DateTime time) => Task.FromResult(MarketStatus.Closed);
    }

    public partial class DataSideServices
    {
        /// <summary>The data side's services that window processes reach through <see cref="ServiceProxy{T}"/>.</summary>
        internal static ConcurrentDictionary<string, object> ServedOverIPC()
        {
            var services = new ConcurrentDictionary<string, object>();
            void Serve<T>(T service) => services[typeof(T).AssemblyQualifiedName] = service;
            Serve<IMarketIniService>(new MarketIniDataService());
            Serve<IStockLinkService>(new StockLinkDataService());
            Serve<ITradeCallerManagerService>(new TradeCallerDataService());
            Serve<IStockOptionTradeCallerManagerService>(new TradeCallerDataService());
            Serve<ITradeAccountService>(new TradeAccountDataService());
            Serve<ITradeDataCenterService>(new TradeDataCenterDataService());
            Serve<IWarnManagerService>(new WarnDataService());
            return services;
        }

        /// <summary>The platform's services that each process finds in <see cref="AppService"/>.</summary>
        public static void Register()
        {
            AppService.AddService<ICodeDBManagerService>(new CodeDBDataService());
            AppService.AddService<ISelfStockRpcService>(new SelfStockDataService());
            AppService.AddService<IBlockStockRpcService>(new BlockStockDataService());
            AppService.AddService<IPositionStockRpcService>(new PositionStockDataService());
            AppService.AddService<IConfigService>(new ConfigDataService());
            AppService.AddService<IFutureOrderHelperService>(new FutureOrderHelperService());
        }

        private static readonly ConcurrentDictionary<string, byte> _quoteSubscriptions = new ConcurrentDictionary<string, byte>();

        /// <summary>
        /// The data process's answer on the quote channel: a request gets an empty answer (no
        /// quote server), a subscription gets a new id, an unsubscription drops its id.
        /// </summary>
        internal static Task<IPCDataResponse> AnswerQuoteRequest(IPCDataRequest request)
        {
            var response = new IPCDataResponse();
            switch (request.DataType)
            {
                case IPCDataType.SubscribeQuoteV2:
                case IPCDataType.SubscribeQuoteV3:
                    var id = Guid.NewGuid().ToString();
                    _quoteSubscriptions[id] = 0;
                    response.Body = Encoding.UTF8.GetBytes(id);
                    break;
                case IPCDataType.UnSubscribeQuote:
                    _quoteSubscriptions.TryRemove(Encoding.UTF8.GetString(request.Content ?? Array.Empty<byte>()), out _);
                    break;
            }
            return Task.FromResult(response);
        }
    }

    public partial class MarketIniDataService : IMarketIniService
    {
        public Task<MarketIniSnapshot> GetMarketIniSnapshot() => Task.FromResult(new MarketIniSnapshot());
    }

    public partial class StockLinkDataService : IStockLinkService
    {
        public Task<StockLinkSnapshot> GetStockLinkSnapshot(bool refresh) => Task.FromResult(new StockLinkSnapshot());
    }

    /// <summary>The trade callers (signed-in accounts) handed to it, and the main account; one instance serves futures, another stock options.</summary>
    public partial class TradeCallerDataService : ITradeCallerManagerService, IStockOptionTradeCallerManagerService
    {
        private readonly List<ITradeCaller> _callers = new List<ITradeCaller>();
        private BrokerAccount _main;

        public event Action<BrokerAccount> MainTraderChanged;
        public event Action<BrokerAccount, bool> TraderChanged;
        public event Action<BrokerAccount> StockOptionMainTraderChanged;
        public event Action<BrokerAccount, bool> StockOptionTraderChanged;

        public int GetTradeCallersCount() { lock (_callers) return _callers.Count; }
        public BrokerAccount GetMainBrokerAccount() => _main;
        public BrokerAccount GetMainBrokerAccount(BrokerAccount account) => Get(account)?.BrokerAccount;
        public BrokerAccount GetStockBrokerAccount(BrokerAccount brokerAccount) => Get(brokerAccount)?.BrokerAccount;
        public ITradeCaller Get(BrokerAccount account) { lock (_callers) return _callers.Find(c => c.BrokerAccount == account); }
        public ITradeCaller Get(BrokerAccount account, UseTraderMember useTraderMember) => Get(account);
        public List<BrokerAccount> GetMainBrokerAccounts() => _main == null ? new List<BrokerAccount>() : new List<BrokerAccount> { _main };
        public bool ExistTradeCallers(BrokerAccount account, UseTraderMember useTraderMember) => Get(account) != null;
        public Counter GetCurrentCounter() => null;
        public void RemoveStockLink(BrokerAccount account) { }

        public void SetMainAccount(BrokerAccount account, bool isRefreshData = false)
        {
            _main = account;
            MainTraderChanged?.Invoke(account);
            StockOptionMainTraderChanged?.Invoke(account);
        }

        public ResultInfo AddTradeCaller(ITradeCaller trade)
        {
            lock (_callers)
                _callers.Add(trade);
            Changed(trade.BrokerAccount, true);
            return new ResultInfo();
        }

        public bool RemoveTradeCaller(BrokerAccount account, UseTraderMember member, bool disposeImmediately = false)
        {
            int removed;
            lock (_callers)
                removed = _callers.RemoveAll(c => c.BrokerAccount == account);
            if (removed > 0)
                Changed(account, false);
            return removed > 0;
        }

        public void RemoveAllMainTradeCaller()
        {
            if (_main != null)
                RemoveTradeCaller(_main, UseTraderMember.All);
        }

        private void Changed(BrokerAccount account, bool isAdd)
        {
            TraderChanged?.Invoke(account, isAdd);
            StockOptionTraderChanged?.Invoke(account, isAdd);
        }
    }

    /// <summary>The trade accounts handed to it, with their groups.</summary>
    public partial class TradeAccountDataService : ITradeAccountService
    {
        private readonly List<TradeAccount> _accounts = new List<TradeAccount>();
        private readonly Dictionary<BrokerAccount, string> _groups = new Dictionary<BrokerAccount, string>();

        public event Action<TradeAccount, MutliTradeAccountOperate> AccountChanged;
        public event Action<BrokerAccount, string, string> AccountGroupChanged;

        public string GetAccountName(BrokerAccount brokerAccount) => null;
        public string GetFullAccountName(BrokerAccount brokerAccount) => null;
        public TradeAccount GetAccount(BrokerAccount brokerAccount) { lock (_accounts) return _accounts.Find(a => a.BrokerAccount == brokerAccount); }
        public List<TradeAccount> GetAccounts(TradeGroup group, bool? isChecked = default, bool sortDefault = true) => GetAccounts(group?.GroupID, isChecked, sortDefault);

        public List<TradeAccount> GetAccounts(string groupID = "", bool? isChecked = default, bool sortDefault = true)
        {
            lock (_accounts)
                return _accounts.FindAll(a => string.IsNullOrEmpty(groupID) || (_groups.TryGetValue(a.BrokerAccount, out var g) && g == groupID));
        }

        public ResultInfo AddAccount(TradeAccount account)
        {
            lock (_accounts)
                _accounts.Add(account);
            AccountChanged?.Invoke(account, MutliTradeAccountOperate.Add);
            return new ResultInfo();
        }

        public ResultInfo Remove(TradeAccount account)
        {
            lock (_accounts)
                _accounts.RemoveAll(a => a.BrokerAccount == account?.BrokerAccount);
            AccountChanged?.Invoke(account, MutliTradeAccountOperate.Remove);
            return new ResultInfo();
        }

        public ResultInfo SetAccountIsAvailable(List<BrokerAccount> account, bool isAvailable)
        {
            account?.ForEach(a => Updated(a));
            return new ResultInfo();
        }

        public ResultInfo SetAccountUserOrderShare(BrokerAccount account, int orderShare) => Updated(account);
        public ResultInfo SetAccountUserOrderMultiple(BrokerAccount account, decimal orderMultiple) => Updated(account);
        public ResultInfo SetAccountUserName(BrokerAccount account, string UserName) => Updated(account);
        public ResultInfo SetAccountApi(BrokerAccount account, int apiID) => Updated(account);
        public ResultInfo SetAccountCounter(BrokerAccount account, int counterID, int apiID) => Updated(account);
        public ResultInfo SetAccounPassword(BrokerAccount account, string password) => Updated(account);

        public ResultInfo SetAccountGroup(BrokerAccount account, string groupID)
        {
            string old;
            lock (_accounts)
            {
                _groups.TryGetValue(account, out old);
                _groups[account] = groupID;
            }
            AccountGroupChanged?.Invoke(account, groupID, old);
            return new ResultInfo();
        }

        public bool UpTop(BrokerAccount account)
        {
            var found = GetAccount(account);
            if (found == null)
                return false;
            lock (_accounts)
            {
                _accounts.Remove(found);
                _accounts.Insert(0, found);
            }
            AccountChanged?.Invoke(found, MutliTradeAccountOperate.Update);
            return true;
        }

        public void RemoveAccountsGroup(string groupID)
        {
            lock (_accounts)
                foreach (var key in _groups.Where(g => g.Value == groupID).Select(g => g.Key).ToList())
                    _groups.Remove(key);
        }

        public bool GetLoginStatus(BrokerAccount brokerAccount, UseTraderMember useTraderMember = UseTraderMember.All) => false;

        private ResultInfo Updated(BrokerAccount account)
        {
            var found = GetAccount(account);
            if (found != null)
                AccountChanged?.Invoke(found, MutliTradeAccountOperate.Update);
            return new ResultInfo { IsError = found == null };
        }
    }

    /// <summary>The trade data (assets, orders, positions, fills); no trade server reports any, so every answer is empty.</summary>
    public partial class TradeDataCenterDataService : ITradeDataCenterService
    {
        public event Action<BrokerAccount, AssetInfo> OnAssetInfoChanged;
        public event Action<BrokerAccount, OrderInfo> OrderDataChanged;
        public event Action<BrokerAccount, OrderInfo> OnEffectOrderChanged;
        public event Action<BrokerAccount, OrderInfo, TransactionInfo> TransactionOrderDataChanged;
        public event Action<BrokerAccount, List<PositionInfo>> PositionUpdatedNotify;
        public event Action<string, List<PositionInfo>> PositionProfitUpdated;
        public event Action<BrokerAccount, List<PositionDetail>> PositionDetailUpdatedNotify;
        public event Action<List<PositionInfo>> PositionDollarGreekUpdated;
        public event Action<BrokerAccount, TransactionInfo> TransactionDataChanged;

        public void Close() { }
        public AssetInfo GetAssetInfo(BrokerAccount account) => new AssetInfo();
        public List<AssetInfo> GetAssetInfos(List<BrokerAccount> accounts) => new List<AssetInfo>();
        public List<OrderInfo> GetOrderInfos(BrokerAccount account) => new List<OrderInfo>();
        public List<OrderInfo> GetOrderInfos(List<BrokerAccount> accounts) => new List<OrderInfo>();
        public List<OrderInfo> GetOpenOrderInfos(BrokerAccount account) => new List<OrderInfo>();
        public List<PositionInfo> GetPositionInfos(BrokerAccount account) => new List<PositionInfo>();
        public List<PositionInfo> GetPositionInfos(List<BrokerAccount> accounts) => new List<PositionInfo>();
        public List<PositionDetail> GetPositionDetail(BrokerAccount account) => new List<PositionDetail>();
        public List<PositionDetail> GetPositionDetail(List<BrokerAccount> accounts) => new List<PositionDetail>();
        public List<TransactionInfo> GetTransactionInfos(BrokerAccount account) => new List<TransactionInfo>();
        public List<TransactionInfo> GetTransactionInfos(List<BrokerAccount> accounts) => new List<TransactionInfo>();
        public bool AccountOrderDataCenterInited(BrokerAccount account) => false;
        public Task RequestAssetInfo(BrokerAccount account, string source, bool init = false) => Task.CompletedTask;
        public Task RequestOrderInfo(BrokerAccount account, string source, bool init = false) => Task.CompletedTask;
        public Task RequestPositionInfos(BrokerAccount account, string source, bool requestAsset, bool requestArbitrage, bool init = false) => Task.CompletedTask;
        public Task RequestPositionInfos(BrokerAccount account, string source, bool requestArbitrage = false) => Task.CompletedTask;
        public Task RequestTransactionInfos(BrokerAccount account, string source, bool init = false) => Task.CompletedTask;
        public Task<List<PositionInfo>> GetAndRequestPositionInfos(BrokerAccount account) => Task.FromResult(new List<PositionInfo>());
        public void UpdateAssetInfo(BrokerAccount account, List<PositionInfo> positionInfos) { }
        public Task UpdatePositionDetails(BrokerAccount account) => Task.CompletedTask;
        public void UpdateDetailProfitByQuote(string symbol) { }
    }

    /// <summary>The price alerts handed to it; no alert server triggers any, so there are no results.</summary>
    public partial class WarnDataService : IWarnManagerService
    {
        private readonly List<WarnDataDto> _warns = new List<WarnDataDto>();
        private SecurityDto _security;

        public event Action<AlertEventArgsDto> ResultTriggered;
        public event Action<AlertEventArgsDto> AlertFlashingTriggered;
        public event Action<WarnType> ResultReaded;
        public event Action<WarnDataDto> LocalWarnAdd;
        public event Action<WarnDataDto> LocalWarnUpdate;
        public event Action<WarnDataDto> LocalWarnDelete;
        public event Action<bool, WarnType> WarnDataListChanged;
        public event Action<WarnDataDto, string> LocalWarnTriggered;
        public event Action<CloudTriggerArgDto> CloudTriggered;
        public event Action WarnResultDataChanged;

        public List<ResultDataDto> GetWarnResultDataList(WarnType warnType = WarnType.Security) => new List<ResultDataDto>();
        public Task<List<WarnDataDto>> GetWarnDataListAsync(WarnType warnType = WarnType.Security) { lock (_warns) return Task.FromResult(_warns.ToList()); }
        public async Task<List<SecurityDto>> GetWarnSecurityList() => (await GetWarnDataListAsync()).Select(w => w.Security).ToList();
        public Task<ImageType> GetBellStatus(bool fromTitleBar = true, SecurityDto security = null) => Task.FromResult(GetBellStatusSync(fromTitleBar, security));
        public ImageType GetBellStatusSync(bool fromTitleBar = true, SecurityDto security = null) => ImageType.None;
        public SecurityDto GetWarnSecurity(WarnType warnType) => _security;
        public SecurityDto GetLastSetGlobalSecurity() => _security;
        public void SetWarnSecurity(SecurityDto security) => _security = security;
        public int GetAvaliableCount() => int.MaxValue;
        public bool IsOverCountLimit(int addCount = 1) => false;
        public Dictionary<WarnMode, bool> GetLastWarnModelMap() => new Dictionary<WarnMode, bool>();
        public void HandleCloudWarnDataTriggered(CloudTriggerArgDto arg) { }
        public void SaveResultDataListToJson() { }
        public void ShowWarnWindow(OpenWarnWindowArg arg) { }

        public Task<ResultInfo> AddNewWarn(WarnDataDto warnData, ImageType type = ImageType.None)
        {
            lock (_warns)
                _warns.Add(warnData);
            LocalWarnAdd?.Invoke(warnData);
            WarnDataListChanged?.Invoke(true, WarnType.Security);
            return Task.FromResult(new ResultInfo());
        }

        public async Task<ResultInfo<List<AddWarnResultDto>>> AddNewWarnList(List<WarnDataDto> warnDataList)
        {
            foreach (var warn in warnDataList)
                await AddNewWarn(warn);
            return new ResultInfo<List<AddWarnResultDto>> { Data = new List<AddWarnResultDto>() };
        }

        public Task<ResultInfo> DeleteWarnData(WarnDataDto warnData, bool needPersistSave = true)
        {
            lock (_warns)
                _warns.Remove(warnData);
            LocalWarnDelete?.Invoke(warnData);
            WarnDataListChanged?.Invoke(true, WarnType.Security);
            return Task.FromResult(new ResultInfo());
        }

        public async Task<ResultInfo> DeleteWarnDataList(List<WarnDataDto> warnDataList)
        {
            foreach (var warn in warnDataList)
                await DeleteWarnData(warn);
            return new ResultInfo();
        }

        public Task<ResultInfo> UpdateWarnData(WarnDataDto warnData)
        {
            LocalWarnUpdate?.Invoke(warnData);
            WarnDataListChanged?.Invoke(true, WarnType.Security);
            return Task.FromResult(new ResultInfo());
        }
    }

    /// <summary>The trade side's code table; no trade module loads one, so no code is known.</summary>
    public partial class CodeDBDataService : ICodeDBManagerService
    {
        public CodeModel GetCodeModel(string code) => null;
        public Task<List<CodeModel>> GetCodeModelByKeyAsync(string key) => Task.FromResult(new List<CodeModel>());
        public List<CodeModel> GetCodeModelsByProductClass(Flight.Base.ProductClass productClass) => new List<CodeModel>();
    }

    /// <summary>
    /// The watch list: the securities handed to it, in order. Its change events arrive after the
    /// write has returned, as the channel delivers them to a window process.
    /// </summary>
    public partial class SelfStockDataService : ISelfStockRpcService
    {
        private readonly List<Security> _list = new List<Security>();
        private bool _changed;

        public event Action<SelfStockChangedEventArgsDto> SelfStockChanged;
        public event Action MarkChanged;

        public Task<List<SecurityDto>> Query() { lock (_list) return Task.FromResult(_list.Select(s => s.ToDto()).ToList()); }
        public bool Contains(SecurityDto security) { lock (_list) return _list.Contains(security.ToModel()); }
        public void Add(SecurityDto security, bool addToBegin) => AddRange(new List<SecurityDto> { security }, addToBegin);
        public void Remove(SecurityDto security) => RemoveRange(new List<SecurityDto> { security });
        public void NotifyMarkChanged() => MarkChanged?.Invoke();
        public bool GetIsSelfStockChanged() => _changed;
        public void MoveSecuritiesToEnd(List<SecurityDto> securities) => Move(securities, _ => _list.Count);
        public void MoveSecuritiesToBegin(List<SecurityDto> securities) => Move(securities, _ => 0);
        public void MoveSecuritiesBefore(SecurityDto target, List<SecurityDto> securities) => Move(securities, l => Math.Max(0, l.IndexOf(target.ToModel())));
        public void MoveSecuritiesAfter(SecurityDto target, List<SecurityDto> securities) => Move(securities, l => l.IndexOf(target.ToModel()) + 1);

        public void AddRange(List<SecurityDto> securities, bool addToBegin)
        {
            var added = securities.Select(d => d.ToModel()).ToList();
            lock (_list)
            {
                _list.RemoveAll(added.Contains);
                _list.InsertRange(addToBegin ? 0 : _list.Count, added);
                _changed = true;
            }
            Deliver(new SelfStockChangedEventArgsDto { Added = securities, Removed = new List<SecurityDto>() });
        }

        public void RemoveRange(List<SecurityDto> securities)
        {
            lock (_list)
            {
                _list.RemoveAll(securities.Select(d => d.ToModel()).ToList().Contains);
                _changed = true;
            }
            Deliver(new SelfStockChangedEventArgsDto { Added = new List<SecurityDto>(), Removed = securities });
        }

        /// <summary>
        /// Raised on the thread that made the change, after the write returns, as a push arrives
        /// after the write it reports; with no context to post to, at once.
        /// </summary>
        private void Deliver(SelfStockChangedEventArgsDto change)
        {
            var context = SynchronizationContext.Current;
            if (context == null)
                SelfStockChanged?.Invoke(change);
            else
                context.Post(_ => SelfStockChanged?.Invoke(change), null);
        }

        private void Move(List<SecurityDto> securities, Func<List<Security>, int> position)
        {
            var moved = securities.Select(d => d.ToModel()).ToList();
            lock (_list)
            {
                _list.RemoveAll(moved.Contains);
                _list.InsertRange(Math.Min(position(_list), _list.Count), moved);
                _changed = true;
            }
            Deliver(new SelfStockChangedEventArgsDto { Added = new List<SecurityDto>(), Removed = new List<SecurityDto>() });
        }
    }

    /// <summary>The user's blocks handed to it: id, name, query text and securities.</summary>
    public partial class BlockStockDataService : IBlockStockRpcService
    {
        private class Entry
        {
            public int Id;
            public string Name;
            public string Xn;
            public List<Security> Securities = new List<Security>();
        }

        private readonly List<Entry> _blocks = new List<Entry>();
        private bool _changed;

        public event Action BlockListChanged;
        public event Action<int> BlockSecuritiesChanged;

        public bool IsBlockExists(int id) => Find(id) != null;
        public List<SecurityDto> GetBlockSecurities(int id) { lock (_blocks) return Find(id)?.Securities.Select(s => s.ToDto()).ToList() ?? new List<SecurityDto>(); }
        public List<BlockStockSubItemDto> GetBlockList() { lock (_blocks) return _blocks.Select(b => new BlockStockSubItemDto { Id = b.Id, Name = b.Name }).ToList(); }
        public int GetUnSystemBlockCount() { lock (_blocks) return _blocks.Count; }
        public string GetBlockXn(int id) => Find(id)?.Xn;
        public bool CheckIsChanged() => _changed;
        public Task UploadRequestCloud() => Task.CompletedTask;
        public Task DownloadRequest() => Task.CompletedTask;
        public Task NotifyUpdate(int notifyVersion) => Task.CompletedTask;
        public bool IsNetError() => false;
        public BlockDto GetNewBlock(int startId) { lock (_blocks) return new BlockDto { Id = Math.Max(startId, _blocks.Count == 0 ? startId : _blocks.Max(b => b.Id) + 1) }; }
        public bool IsBlockStockId(BlockDto block) => block != null && IsBlockExists(block.Id);
        public BlockDto GetDefaultBlock(int id) => Find(id) is Entry e ? new BlockDto { Id = e.Id, Name = e.Name } : null;

        public void AddBlock(string name, int id) => AddIwencaiBlock(name, id, null);
        public void AddIwencaiBlock(string name, int id, string Xn) => ChangeList(() => _blocks.Add(new Entry { Id = id, Name = name, Xn = Xn }));
        public void RemoveBlock(int id) => ChangeList(() => _blocks.RemoveAll(b => b.Id == id));
        public void UpdateNameToBlock(int id, string name) => ChangeList(() => { if (Find(id) is Entry e) e.Name = name; });
        public void UpdateIwencaiBlockXn(int id, string Xn) => ChangeList(() => { if (Find(id) is Entry e) e.Xn = Xn; });
        public void SortBlockList(List<int> ids) => ChangeList(() => _blocks.Sort((a, b) => Rank(ids, a.Id).CompareTo(Rank(ids, b.Id))));

        public void AddSecuritiesToBlock(int id, List<SecurityDto> securities) => ChangeSecurities(id, (l, s) => { l.RemoveAll(s.Contains); l.AddRange(s); }, securities);
        public void DelSecuritiesToBlock(int id, List<SecurityDto> securities) => ChangeSecurities(id, (l, s) => l.RemoveAll(s.Contains), securities);
        public void UpdateSecuritiesToBlock(int id, List<SecurityDto> securities) => ChangeSecurities(id, (l, s) => { l.Clear(); l.AddRange(s); }, securities);
        public void ChangeSecuritiesToTop(int id, List<SecurityDto> securities) => ChangeSecurities(id, (l, s) => { l.RemoveAll(s.Contains); l.InsertRange(0, s); }, securities);
        public void ChangeSecuritiesToDown(int id, List<SecurityDto> securities) => ChangeSecurities(id, (l, s) => { l.RemoveAll(s.Contains); l.AddRange(s); }, securities);
        public void MoveSecurityAfter(int id, SecurityDto target, SecurityDto moveSecurity) => MoveSecurity(id, target, moveSecurity, 1);
        public void MoveSecurityBefore(int id, SecurityDto target, SecurityDto moveSecurity) => MoveSecurity(id, target, moveSecurity, 0);

        private Entry Find(int id) { lock (_blocks) return _blocks.Find(b => b.Id == id); }

        private static int Rank(List<int> ids, int id) => ids.IndexOf(id) is int i && i >= 0 ? i : int.MaxValue;

        private void ChangeList(Action change)
        {
            lock (_blocks)
            {
                change();
                _changed = true;
            }
            BlockListChanged?.Invoke();
        }

        private void ChangeSecurities(int id, Action<List<Security>, List<Security>> change, List<SecurityDto> securities)
        {
            lock (_blocks)
            {
                if (Find(id) is not Entry entry)
                    return;
                change(entry.Securities, securities.Select(d => d.ToModel()).ToList());
                _changed = true;
            }
            BlockSecuritiesChanged?.Invoke(id);
        }

        private void MoveSecurity(int id, SecurityDto target, SecurityDto moveSecurity, int offset) =>
            ChangeSecurities(id, (l, s) =>
            {
                l.Remove(s[1]);
                var index = l.IndexOf(s[0]);
                l.Insert(index < 0 ? l.Count : index + offset, s[1]);
            }, new List<SecurityDto> { target, moveSecurity });
    }

    /// <summary>The main account's positions; no trade server reports a change.</summary>
    public partial class PositionStockDataService : IPositionStockRpcService
    {
        public event Action PositionChanged;

        public void SetAsynctoSelf(bool value) { }
    }

    /// <summary>
    /// The settings: JSON text by key. A write through it raises <see cref="ConfigChanged"/> with
    /// the key, the path ("*" for the whole object) and the new JSON.
    /// </summary>
    public partial class ConfigDataService : IConfigService
    {
        private readonly Dictionary<string, JObject> _configs = new Dictionary<string, JObject>();

        public event Action<ConfigChangedEventArgs> ConfigChanged;

        public string GetConfigJson(string key)
        {
            lock (_configs)
                return _configs.TryGetValue(key, out var config) ? config.ToString() : "{}";
        }

        public string GetPropertyJson(string key, string propertyPath)
        {
            lock (_configs)
                return _configs.TryGetValue(key, out var config) ? config.SelectToken(propertyPath)?.ToString(Newtonsoft.Json.Formatting.None) : null;
        }

        public void SetConfigJson(string key, string json)
        {
            lock (_configs)
                _configs[key] = JObject.Parse(json);
            ConfigChanged?.Invoke(new ConfigChangedEventArgs { ConfigType = key, PropertyPath = "*", NewValueJson = json });
        }

        public void SetPropertyJson(string key, string propertyPath, string valueJson)
        {
            lock (_configs)
            {
                if (!_configs.TryGetValue(key, out var config))
                    _configs[key] = config = new JObject();
                var parts = propertyPath.Split('.');
                var owner = config;
                foreach (var part in parts.Take(parts.Length - 1))
                    owner = owner[part] as JObject ?? (JObject)(owner[part] = new JObject());
                owner[parts[^1]] = JToken.Parse(valueJson);
            }
            ConfigChanged?.Invoke(new ConfigChangedEventArgs { ConfigType = key, PropertyPath = propertyPath, NewValueJson = valueJson });
        }
    }

    /// <summary>The futures-trade side as the quote side reaches it: messages go to the trade module's entry (<see cref="ApiController"/>), which keeps them; sign-in and windows are not rebuilt.</summary>
    public partial class FutureOrderHelperService : IFutureOrderHelperService
    {
        public void SendHevoMsgAsync(MsgType msgType, string msg) => ApiController.Instance.NotifyReciveDllMsgAsync((int)msgType, msg);
        public void ShowFuturewMainWindow(StartType startType, string companyName) { }
        public void ShowMultiAccoutWindow() { }
        public void ExcuteExitCurrentAccount() { }
        public void StockOptionExcuteExitCurrentAccount() { }
        public void ExcuteOnTradeToolBarVisibleChanged() { }
        public void LoginFuture(StartType startType, string otherMsg) { }
        public void LoginStockOption(StartType startType, string otherMsg) { }
        public void SendFutureProcessStrMessage(SecurityDto security) => SendHevoMsgAsync(MsgType.ParentMsg_SetSecurityCode, security?.Code);
        public void ClosePriceOrder() => SendHevoMsgAsync(MsgType.ParentMsg_SimulatedAccountChanged, ((int)TradeClosePriceOrderType.Default).ToString());
    }

    /// <summary>The names of the product's pages; each is its member's name.</summary>
    public partial class PageNames
    {

        /// <summary>The page's number, as <see cref="GetPageName"/> reads it; a page not in the list is added to its end.</summary>
        public static int GetPageIndex(string pageName)
        {
            lock (_pages)
            {
                if (!_pages.Contains(pageName))
                    _pages.Add(pageName);
                return _pages.IndexOf(pageName);
            }
        }
    }

    public partial interface ISelfStockFun
    {
    }

    public static partial class ConsoleEvents
    {
        /// <summary>Raised with the id of a layout window that closed.</summary>
        public static event Action<string> LayoutWindowClosed;

        internal static void InvokeLayoutWindowClosed(string windowId) => LayoutWindowClosed?.Invoke(windowId);
    }

    /// <summary>The base of view models: a set that changes the value raises PropertyChanged with the property's name.</summary>
    public partial class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(T value, ref T field, Expression<Func<T>> property)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs((property.Body as MemberExpression)?.Member.Name));
        }
    }

    /// <summary>A menu item of a DIY page's layout tabs.</summary>
    public partial interface IDiyMenuItem
    {
    }

    public static partial class DataCenterWrap
    {
        /// <summary>The security's realtime values of the fields. The stand-in has no quote server: the reply is empty.</summary>
        public static Task<DataResponseV2> RequestRealtimeV2(Security security, List<QuoteField> fields) => Task.FromResult(new DataResponseV2 { Json = string.Empty });
    }

    /// <summary>
    /// An option kind of an exchange: its name, its market, whether its underlyings are futures,
    /// and the codes or name by which its underlyings are found. Older screens name the same
    /// values isfuture, iteminfo, itemmark, linkcode and linkname.
    /// </summary>
    public partial class OptionKind : NotifyPropertyChanged
    {
        private bool _isSelected;

        public string display_name { get; set; }
        public string is_futures { get; set; }
        public string market_code { get; set; }
        public string futures_code { get; set; }
        public string link_code { get; set; }
        public string link_name { get; set; }
        public string MarketName { get; set; }
        public Market Market { get; set; }
        public double ItemWidth { get; set; }
        public double ItemFontSize { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => OnPropertyChanged(value, ref _isSelected);
        }

        public string isfuture { get => is_futures; set => is_futures = value; }
        public string iteminfo { get => market_code; set => market_code = value; }
        public string itemmark { get => futures_code; set => futures_code = value; }
        public string linkcode { get => link_code; set => link_code = value; }
        public string linkname { get => link_name; set => link_name = value; }
    }

    /// <summary>A futures contract and the main-contract group it belongs to.</summary>
    public partial class maincontractInfo
    {
        public string maininfo { get; set; }
        public string maincontract { get; set; }
    }

    /// <summary>The main contracts, in their groups' order.</summary>
    public partial class MaincontractInfo
    {
        public List<maincontractInfo> listitem { get; set; } = new List<maincontractInfo>();
    }

    public partial class CursorManager
    {
        /// <summary>The cursor of a row being dragged.</summary>
        public static Cursor HandGrab => Cursors.Hand;
    }

    /// <summary>The trade settings that all product classes share.</summary>
    public partial class CommonTradeSettings
    {
        /// <summary>Futures, option and arbitrage positions shown merged; off by default.</summary>
        public bool MergeOrder { get; set; }
    }

    public partial class TradeSettings
    {
        public CommonTradeSettings Common { get; set; } = new CommonTradeSettings();
    }

    public partial class Code_F
    {
        public string DisplayCode => Code;
    }

    public partial class QuerySupport
    {
        /// <summary>The quote security of a trade symbol; null when the stand-in holds none for it.</summary>
        public static Security ConvertSymbolToSecurity(string symbol)
        {
            lock (THSMarketCodes)
                return THSMarketCodes.TryGetValue(symbol ?? string.Empty, out var security) ? security : null;
        }
    }

    public partial class MainContractClass
    {
        public bool IsMainContract(Security security)
        {
            lock (_mainContracts)
                return security != null && _mainContracts.ContainsValue(security);
        }
    }

    public static partial class ConsoleEvents
    {
        /// <summary>Raised when the user changes how rises and falls are coloured.</summary>
        public static event Action RiseTypeChanged;
    }

    public static partial class DataCenterWrap
    {
        public static Task<DataPushJob> SubscribeRealtimeV2(Security security, List<QuoteField> fields) => Task.FromResult(NewProtocol.DataCenter.SubscribeRealtimeV2(security, fields));
    }

    public partial class ProtocolDataCenter
    {
        /// <summary>A subscription of one security's fields; no quote server is reached, so it receives no push.</summary>
        public DataPushJob SubscribeRealtimeV2(Security securities, List<QuoteField> fields) => new DataPushJob();

        /// <summary>No quote server is reached: the answer is an empty response.</summary>
        public Task<DataResponseV2> RequestMarketSecurityListV2(Market market) => Task.FromResult(new DataResponseV2());

        public Task<DataResponseV2> RequestMarketsSecurityListV2Async(List<Market> markets, int begin, int count, QuoteField sortField, SortOrder sortOrder) => Task.FromResult(new DataResponseV2());

        public Task<DataResponseV2> RequestSortedSecuritiesV2(List<Security> securities, int begin, int count, QuoteField sortField) => Task.FromResult(new DataResponseV2());
    }

    public static partial class DataCenterWrap
    {
        /// <summary>The industry names of the securities; no quote server is reached, so the answer is empty.</summary>
        public static Task<DataResponseV2> RequestIndustryNameV2(IEnumerable<Security> securities) => Task.FromResult(new DataResponseV2());

        /// <summary>A market's securities; no quote server is reached, so the answer is empty.</summary>
        public static Task<DataResponseV2> RequestMarketSecurityListV2(Market market, int start, int count, QuoteField sortField) => Task.FromResult(new DataResponseV2());
    }

    public partial class ProtocolDataCenter
    {
        /// <summary>A market's securities; no quote server is reached, so the answer is empty.</summary>
        public Task<DataResponseV2> RequestMarketSecurityListV2(Market market, int start, int count, QuoteField sortField, SortOrder order = SortOrder.None) => Task.FromResult(new DataResponseV2());
    }

    public static partial class ConsoleEvents
    {
        /// <summary>Raised when the user activates the level-2 quote of index futures.</summary>
        public static event Action ActivateIndexL2Event;
    }

    public static partial class AppService
    {
    }

    public static partial class SecurityHelper
    {
        /// <summary>Whether the security is an ETF; the stand-in holds no list of ETFs.</summary>
        public static bool IsETFSecurity(Security security) => false;

        /// <summary>Whether the security is a user-made futures index; the stand-in holds none.</summary>
        public static bool IsFuturesDIYIndex(Security security) => false;

        /// <summary>Whether the security is a treasury-bond future; the stand-in holds no such list.</summary>
        public static bool IsTreasuryFuture(Security security) => false;
    }

    public static partial class SecurityDtoExtension
    {
        /// <summary>The record of a security that travels between the processes.</summary>
        public static SecurityDto ToDto(this Security security) =>
            security == null ? null : new SecurityDto { Market = security.Market?.ToString(), Code = security.Code };
    }

    public static partial class QuerySupport
    {
        public static Task InitVariety() => InitVariety(false, false);
    }

    public static partial class VarietyManager
    {
        /// <summary>The futures varieties by kind; the stand-in's table is empty.</summary>
        public static Dictionary<string, VarietyInfo> VarietyInfos { get; } = new Dictionary<string, VarietyInfo>();
    }

    /// <summary>An entry of the trade side's code table.</summary>
    public partial class CodeModel
    {
        public string Name { get; set; }
    }

    /// <summary>The code table of the trade side.</summary>
    public partial interface ICodeDBAccessorService
    {
    }

    public partial class JsonHelper
    {
        /// <summary>The JSON object of the text; null for no text or text that is not JSON.</summary>
        public static JsonNode GetJObjectByString(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                return JsonNode.Parse(json);
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The services that the data process serves to the window processes, by the interface's
    /// assembly-qualified name. The platform serves them across processes; here both sides share
    /// one process, and the stand-in's own data side (<see cref="DataSideServices"/>) is
    /// registered until something else is registered under the same name.
    /// </summary>
    public partial class IPCServiceHost
    {
        private static readonly ConcurrentDictionary<string, object> _services = DataSideServices.ServedOverIPC();

        public static void Register<T>(T service) where T : class => _services[typeof(T).AssemblyQualifiedName] = service;

        public static T Find<T>(string name) where T : class => _services.TryGetValue(name, out var service) ? service as T : null;
    }

    /// <summary>A window process's proxy to a service of the data process.</summary>
    public partial class ServiceProxy<T> where T : class
    {
        /// <summary>The service registered under <paramref name="name"/> on the data side; calls reach it directly.</summary>
        public static T Create(string name, IPCDataType dataType, int timeout) => IPCServiceHost.Find<T>(name);
    }

    public partial class AppService
    {
        public static ITradeDataCenterService TradeDataCenter => GetService<ITradeDataCenterService>();

        public static IConsoleEventService ConsoleEvent => GetService<IConsoleEventService>();
    }

    /// <summary>A quote subscription: its pushes are raised through <see cref="Pushed"/> until it stops.</summary>
    public partial class DataPushJob
    {
        public string ID { get; set; }
        public bool IsBad { get; set; }

        public event Action<DataPushJob, DataResponse> Pushed;

        public void RaisePushedEvent(DataResponse response) => Pushed?.Invoke(this, response);

        public void Stop() => Pushed = null;
    }

    public static partial class DataPushJobExtension
    {
        public static void Stop(this IEnumerable<DataPushJob> jobs)
        {
            foreach (var job in jobs)
                job.Stop();
        }
    }

    public partial class ProtocolDataCenter
    {
        public Task<DataResponseV2> RequestFuzzySecurityV2(IEnumerable<string> codes) => Task.FromResult(new DataResponseV2());

        public Task<DataResponseV2> RequestRealtimeV2(List<Security> securities, IEnumerable<QuoteField> fields) => Task.FromResult(new DataResponseV2());

        public Task<DataResponseV2> RequestTrendV2(Security security, string date, IEnumerable<QuoteField> fields) => Task.FromResult(new DataResponseV2());

        /// <summary>No quote server is reached, so no subscription is made.</summary>
        public List<DataPushJob> SubscribeRealtimeV2(List<Security> securities, List<QuoteField> fields) => new List<DataPushJob>();
    }

    public static partial class ThsSdkHelper
    {
        /// <summary>A time as the number yyyyMMddHHmm.</summary>
        public static long to_hexin_time(DateTime time) => long.Parse(time.ToString("yyyyMMddHHmm"));
    }

    /// <summary>The names of the product's pages; each is its member's name.</summary>
    public partial class PageNames
    {
    }

    public partial class StockLinkSnapshot
    {
    }

    /// <summary>The links between stocks and their futures.</summary>
    public partial interface IStockLinkService
    {
        Task<StockLinkSnapshot> GetStockLinkSnapshot(bool refresh);
    }

    public partial class CodeModel
    {
    }

    /// <summary>The code table of the trade side.</summary>
    public partial interface ICodeDBAccessorService
    {
        CodeModel GetCodeModel(string code);
        Task<List<CodeModel>> GetCodeModelByKeyAsync(string key);
        List<CodeModel> GetCodeModelsByProductClass(Flight.Base.ProductClass productClass);
    }

    public partial interface ICodeDBManagerService
    {
        CodeModel GetCodeModel(string code);
        Task<List<CodeModel>> GetCodeModelByKeyAsync(string key);
        List<CodeModel> GetCodeModelsByProductClass(Flight.Base.ProductClass productClass);
    }

    /// <summary>The securities that the main account holds.</summary>
    public partial interface IPositionStock
    {
        event Action PositionChanged;
        bool Contains(Security security);
        void SetAsynctoSelf(bool value);
    }

    /// <summary>A contract of the trade side, by its symbol.</summary>
    public partial class Code_F
    {
        public string InstrumentId => Code;
        public bool IsBad => string.IsNullOrEmpty(InstrumentId);
        public Flight.Base.ProductClass ProductClass { get; set; }
        public Code_F TargetContract { get; set; }
    }

    public partial class QuerySupport
    {
        /// <summary>The quote security of each trade symbol; the stand-in holds none until one is added.</summary>
        public static Dictionary<string, Security> THSMarketCodes { get; } = new Dictionary<string, Security>();

        public static bool GetTHSMarketCode(Code_F code, out string marketId, out string stockCode)
        {
            Security security = null;
            lock (THSMarketCodes)
                THSMarketCodes.TryGetValue(code.InstrumentId ?? string.Empty, out security);
            marketId = security?.Market?.ToString();
            stockCode = security?.Code;
            return security != null;
        }
    }

    public partial interface ISelfStockFun
    {
        event SelfStockChangedEventHandler SelfStockChanged;
        event Action MarkChanged;
        Task SyncNow();
        List<Security> SelfSecuities { get; }
        void Add(Security security, bool add_to_begin = true);
        void AddRange(IEnumerable<Security> securities, bool AddRange = true);
        void Remove(Security security);
        void RemoveRange(IEnumerable<Security> list);
        bool Contains(Security security);
        void MoveSecuritiesBefore(Security new_position_security, IEnumerable<Security> to_be_moved_securities);
        void MoveSecuritiesAfter(Security new_position_security, IEnumerable<Security> to_be_moved_securities);
        void MoveSecuritiesToEnd(IEnumerable<Security> to_be_moved_securities);
        void MoveSecuritiesToBegin(IEnumerable<Security> to_be_moved_securities);
        void NotifyMarkChanged();
        bool IsSelfStockChanged { get; }
    }

    /// <summary>A change of the settings: the key, the property path ("*" for the whole object) and the new JSON.</summary>
    public partial class ConfigChangedEventArgs
    {
        public string ConfigType { get; set; }
        public string PropertyPath { get; set; }
        public string NewValueJson { get; set; }
    }

    /// <summary>The settings, as JSON by key ("Type" or "Type:instance").</summary>
    public partial interface IConfigService
    {
        event Action<ConfigChangedEventArgs> ConfigChanged;
        string GetConfigJson(string key);
        void SetConfigJson(string key, string json);
        string GetPropertyJson(string key, string propertyPath);
        void SetPropertyJson(string key, string propertyPath, string valueJson);
    }

    public partial class ProductTradeSettings
    {
    }

    public partial class TradeSettings
    {
        public ProductTradeSettings Futures { get; set; } = new ProductTradeSettings();
        public ProductTradeSettings Option { get; set; } = new ProductTradeSettings();
    }

    public partial class JsonHelper
    {
        /// <summary>
        /// The object that <paramref name="json"/> holds; default for no text or text that is not JSON
        /// of <typeparamref name="T"/>. A collection read from the text replaces the one the object
        /// starts with, through the property's setter.
        /// </summary>
        public static T DeserializeObjectByString<T>(string json, bool logError = true)
        {
            if (string.IsNullOrEmpty(json))
                return default;
            try
            {
                return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            }
            catch (JsonException)
            {
                return default;
            }
        }

        public static string SerializeObjectByModel(object model) => JsonConvert.SerializeObject(model);
    }

    public partial class ExpressionHelper
    {
        /// <summary>The member path of <c>x => x.A.B</c> as "A.B"; null for <c>x => x</c>.</summary>
        public static string GetPropertyPath(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body;
            while (body is UnaryExpression unary && body.NodeType == ExpressionType.Convert)
                body = unary.Operand;
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            return names.Count == 0 ? null : string.Join(".", names);
        }

        public static Func<T, TValue> CompileGetter<T, TValue>(Expression<Func<T, TValue>> expression) => expression.Compile();
    }
}
