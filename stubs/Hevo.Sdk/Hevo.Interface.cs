// Stand-in for the platform SDK, namespace Hevo.Interface: the platform's service and widget
// interfaces, the trade records and accounts, the keyboard sprite's result and the commands of the
// futures helper. Not the platform's code: only the members the module calls, under the names it
// calls.
using Hevo.Core;
using Hevo.Sdk.MultiScreen;
using Hevo.Core.Protocols;
using Flight.API;
using Hevo.Sdk;
using Flight.Base;
using Hevo.Util.IPC;

namespace Hevo.Interface
{
    public enum FutureCommandType
    {
        ClearMessage,
        EntrustCode,
        Message,
        Subcribe,
        SubscribeBrokerQueues,
        UnSubcribe,
        _generic,
    }
    public enum EventTypes
    {
        ConditionClearAll,
        ConditionLoadCanceled,
        ConditionLoadMessage,
        ConditionSetTriggered,
        ConditionStatusCancel,
        PositionNotify,
        RestingNotify,
        StopNotify,
    }
    public enum CommandMessageType
    {
        BlockCondition,
        CheckTraderVersion,
        ClosePriceWindow,
        ConditionChangedLine,
        ConditionMoveLine,
        FuturePageSubscribeChange,
        FuturesPriceNotify,
        FuturesPriceNotifyLine,
        OpportunityMsg,
        RequestConditionInfo,
        RequestPosition,
        RequestReverseInfo,
        RequestStopInfo,
        RequestStopOrder,
        SetFutureEN,
        SetTradeLock,
        ShowDialog,
        ShowForceCloseWindow,
        ShowFutureOrderWindow,
        ShowShortengCloseWindow,
        UnBlockCondition,
        UpdateTraderSoftNow,
        _RenderFutOrder,
    }

    /// <summary>A command for the futures helper: a subscription to one of its events, or a message.</summary>
    public class FutureHelperCommandArg
    {
        public FutureCommandType CommandType { get; set; }
        public EventTypes EventType { get; set; }
        public Action<object> EventAction { get; set; }
        public CommandMessageType MessageType { get; set; }
        public object[] MessageArg { get; set; }
    }

    /// <summary>What the keyboard sprite (the code-search box) chose: a security and extra parameters.</summary>
    public partial class KeyboardElfResultCastArgs : EventArgs
    {
        public Security NewSecurity { get; set; }
        public Dictionary<string, string> extra_params { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>The sign-in record that the data process keeps for the window processes.</summary>
    public class UserAuthTokenRecord
    {
        public string AuthPublicKey { get; set; }
        public string AuthSessionInfo { get; set; }
        public string AuthPassport { get; set; }
        public string InputedUserName { get; set; }
        public string Password { get; set; }
    }

    public partial interface IUserRecordHistoryService
    {
        UserAuthTokenRecord GetAuthToken();
        Tuple<string, string> GetAccountInfo();
        void SetAuthToken(UserAuthTokenRecord token);
        void SetAccountInfo(string userName, string password);
    }

    public interface IMultiScreenProjectConfigService
    {
        MultiScreenProjectModel GetCurrentProject();
    }

    public interface IProcessManageService
    {
        void AddWindowData(MultiScreenWindowModel window);
        void RemoveWindowData(string windowId);
    }

    /// <summary>Sends quote requests and subscriptions, and takes the pushes that come back.</summary>
    public partial interface IQuoteRequestHandler
    {
        void RaisePushJob(string pushID, DataResponse dataResponse);
    }

    public partial class ResultInfo
    {
        public ResultInfo() { }

        /// <summary>A result with its code (0 for success, else an error) and message.</summary>
        public ResultInfo(int code, string message)
        {
            Code = code;
            Message = message;
            IsError = code != 0;
        }

        public int Code { get; set; }
        public string Message { get; set; }
    }

    public partial class KeyboardElfResultCastArgs
    {
        /// <summary>The list the security was chosen from, its length and the order it was sorted in.</summary>
        public List<Security> ListSecurity { get; set; }
        public int TotalCount { get; set; }
        public object Source { get; set; }
        public int SortId { get; set; }
        public int CurrentOrder { get; set; }
        public int fieldType { get; set; }
        public int sortType { get; set; }
        public int defaultSortField { get; set; }
        public int defaultSortOrder { get; set; }
        public int firstSortField { get; set; }
        public int firstSortOrder { get; set; }
        public List<Security> defaultLocalSecurities { get; set; }

        /// <summary>Set when the arguments were read back from the saved settings.</summary>
        public bool IsLoadConfig { get; set; }
    }

    /// <summary>A cast group, known by its number.</summary>
    public partial class WidgetGroup
    {
        public WidgetGroup(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }

    /// <summary>The platform's fixed cast groups.</summary>
    public partial class WidgetGroups
    {
        public static readonly WidgetGroup NoGroup = new WidgetGroup(-1);
        public static readonly WidgetGroup Standalone = new WidgetGroup(0);
        public static readonly WidgetGroup InLayout = new WidgetGroup(1);
        public static readonly WidgetGroup Number01 = new WidgetGroup(2);
    }

    /// <summary>A widget that shows one security.</summary>
    public partial interface ISecuritySettable
    {
        Hevo.Core.Security security { get; set; }
    }

    /// <summary>A widget of a DIY page that saves its settings as one text.</summary>
    public partial interface IDiyConfig
    {
        string GetConfig();
        void SetConfig(string config);
    }

    /// <summary>How a small chart group of a market page shows: its name and the tab it opens on.</summary>
    public partial class CustomChartDisplaySettings
    {
        /// <summary>The upper small chart, on the trend tab.</summary>
        public static readonly CustomChartDisplaySettings SmallChart1 = new CustomChartDisplaySettings(nameof(SmallChart1), Hevo.Sdk.QuotationBarCommand.Trend);

        /// <summary>The lower small chart, on the daily candle tab.</summary>
        public static readonly CustomChartDisplaySettings SmallChart2 = new CustomChartDisplaySettings(nameof(SmallChart2), Hevo.Sdk.QuotationBarCommand.Candle);

        public CustomChartDisplaySettings(string name, Hevo.Sdk.QuotationBarCommand defaultCommand)
        {
            Name = name;
            DefaultCommand = defaultCommand;
        }

        public string Name { get; }
        public Hevo.Sdk.QuotationBarCommand DefaultCommand { get; }
    }

    public partial class KeyboardElfResultCastArgs
    {
        /// <summary>The same as <see cref="NewSecurity"/>, under the name other files use.</summary>
        public Hevo.Core.Security new_security
        {
            get => NewSecurity;
            set => NewSecurity = value;
        }

        public Hevo.Sdk.where_from_type from_type { get; set; }
    }

    /// <summary>A cast group, known by its number.</summary>
    public partial class WidgetGroup
    {
    }

    /// <summary>The platform's fixed cast groups.</summary>
    public partial class WidgetGroups
    {
    }

    /// <summary>A widget that shows one security.</summary>
    public partial interface ISecuritySettable
    {
    }

    /// <summary>A widget of a DIY page that saves its settings as one text.</summary>
    public partial interface IDiyConfig
    {
    }

    /// <summary>A grid that lists the securities of a block.</summary>
    public partial interface ISecurityGrid
    {
        void DealLocation(KeyboardElfResultCastArgs args);
    }

    /// <summary>An element whose colour is set by a theme key.</summary>
    public partial interface IColorSettable
    {
        string BrusheKey { get; set; }
    }

    public partial class KeyboardElfResultCastArgs
    {
    }

    /// <summary>A security as it travels between the processes.</summary>
    public partial class SecurityDto
    {
    }

    /// <summary>A security list that the page fills or points at a block.</summary>
    public partial interface ISecurityGrid
    {
    }

    /// <summary>A widget of the multi-contract page, which shows itself smaller there.</summary>
    public partial interface IMultiStockPage
    {
        bool IsMultiStockPage { get; set; }
    }

    /// <summary>A widget whose shown fields are chosen by a name.</summary>
    public partial interface ISetFields
    {
    }

    public partial class KeyboardElfResultCastArgs
    {
        public int Index { get; set; } = -1;
        public Dictionary<string, object> ExtraParams { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>A security as it crosses between the processes.</summary>
    public partial class SecurityDto
    {
    }

    /// <summary>Opens the trade windows; a message that needs a sign-in asks for one first.</summary>
    public partial interface ITradeEntryService
    {
    }

    /// <summary>A security grid: the block it lists, or the securities it is given.</summary>
    public partial interface ISecurityGrid
    {
        Block GridBlock { get; set; }
        string DisplayName { get; set; }
        QuoteField SortField { get; set; }
        List<Security> DisplayedSecurities { get; }
        RealtimeReplyData ExtraRealtimeData { get; set; }
        bool IsSecurityRepeatable { get; set; }
        HashSet<Field> ForbidSortFields { get; set; }
        void RequestBlockSecurities(Block block);
        void OutSetLocalSecurities(List<Security> securities);
    }

    /// <summary>A widget whose fields are chosen by a key.</summary>
    public partial interface ISetFields
    {
        void SetFields(string key);
    }

    public partial interface IFieldLayoutsSettable
    {
        SecurityFieldAndLayouts fields_and_layouts { get; set; }
    }

    public partial interface ISetBigTradeDetails
    {
        bool IsBigTradeMode { get; set; }
    }

    public partial interface i_mode_settable
    {
        BriefBoardType mode { get; set; }
    }

    /// <summary>The layouts of a brief board.</summary>
    public enum BriefBoardType
    {
        Finance,
        FundStatus,
        Fundamental,
        Future,
        HK,
        NewLayout,
    }

    /// <summary>Where a chosen security came from.</summary>
    public enum WhereFromType
    {
        AllPages,
        BlockList,
        BrifeHK,
        CROSS_ELFIN,
        Click,
        FromBottomBComponent,
        FromBottomBStock,
        FromBottomGrid,
        FromFigureStock,
        FromFilter,
        FromFilterDefault,
        FromFilterReadConfig,
        HYPER_LINK,
        KEYBROAD,
        KeyBoardElfSearchBox,
        KeyboardEx,
        LocationFromPageInfomationAndCenter,
        LocationFromStockased,
        MarketPage,
        OutBarCodeSearchBox,
        OutGuiObject,
        PAN,
        PositionClearing,
        RadarProvider,
        Reinit,
        SecurityBar_Touch_PhantomPanel,
        SecurityBoard,
        Sub_Specified,
        etf,
        future,
        futureshall,
        quote,
        scrollform,
None    }

    public partial class KeyboardElfResultCastArgs
    {
        public WhereFromType FromType { get; set; }

        /// <summary>The block the security was chosen from.</summary>
        public Block BlockID { get; set; }
    }

    /// <summary>A security as it travels between the processes.</summary>
    public partial class SecurityDto
    {
    }

    /// <summary>A broker account. Two accounts are equal when their unique ids are.</summary>
    public partial class BrokerAccount : IEquatable<BrokerAccount>
    {
        public string AccountID { get; set; }
        public int CompanyID { get; set; }
        public int CounterID { get; set; }
        public string Password { get; set; }
        public string PIN { get; set; }
        public int ApiID { get; set; }

        /// <summary>The company and the account id, which together name one account.</summary>
        public string GetUniqueAccountID() => $"{CompanyID}_{AccountID}";

        public bool Equals(BrokerAccount other) => other is not null && GetUniqueAccountID() == other.GetUniqueAccountID();
        public override bool Equals(object obj) => Equals(obj as BrokerAccount);
        public override int GetHashCode() => GetUniqueAccountID().GetHashCode();
        public static bool operator ==(BrokerAccount a, BrokerAccount b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(BrokerAccount a, BrokerAccount b) => !(a == b);
    }

    public partial class TradeAccount
    {
        public BrokerAccount BrokerAccount { get; set; }

        /// <summary>A copy whose fields are the same objects (the caller replaces the account if it needs its own).</summary>
        public TradeAccount DeepCopy() => (TradeAccount)MemberwiseClone();
    }

    public partial class TradeGroup
    {
        public string GroupID { get; set; }
    }

    public enum MutliTradeAccountOperate
    {
        Add,
        Update,
        Remove,
    }

    public enum UseTraderMember
    {
        Undefine,
        All,
    }

    /// <summary>The answer of a write: whether it failed, and why.</summary>
    public partial class ResultInfo
    {
        public bool IsError { get; set; }
    }

    public partial class ResultInfo<T> : ResultInfo
    {
        public T Data { get; set; }
    }

    /// <summary>A signed-in connection to a broker for one account.</summary>
    public partial interface ITradeCaller
    {
        BrokerAccount BrokerAccount { get; }
    }

    /// <summary>The trade counter that a stock-option account is signed in to.</summary>
    public partial class Counter
    {
    }

    /// <summary>The brokers' companies, by kind. The stand-in knows no company, so every answer is false.</summary>
    public partial class CompanyCollection
    {
        public static HashSet<int> StockOptionCompanyIDs { get; } = new HashSet<int>();
        public static HashSet<int> StockCompanyIDs { get; } = new HashSet<int>();

        public static bool IsStockOptionAccount(BrokerAccount account) => account != null && StockOptionCompanyIDs.Contains(account.CompanyID);
        public static bool IsStockAccount(BrokerAccount account) => account != null && StockCompanyIDs.Contains(account.CompanyID);
    }

    public partial class AssetInfo
    {
    }

    public partial class OrderInfo
    {
        public string OrderID { get; set; }
        public string Symbol { get; set; }
        public bool IsFinished { get; set; }

        public bool IsOpen() => !IsFinished;
        public OrderInfo DeepCopy() => (OrderInfo)MemberwiseClone();
    }

    public partial class PositionInfo
    {
        public BrokerAccount BrokerAccount { get; set; }
        public string Symbol { get; set; }
        public string PosSide { get; set; }
        public ProductClass ProductClass { get; set; }

        public PositionInfo DeepCopy() => (PositionInfo)MemberwiseClone();
    }

    public partial class PositionDetail
    {
        public PositionDetail DeepCopy() => (PositionDetail)MemberwiseClone();
    }

    public partial class TransactionInfo
    {
        public string ExecutionID { get; set; }
        public string OrderSide { get; set; }

        public TransactionInfo DeepCopy() => (TransactionInfo)MemberwiseClone();
    }

    public partial interface ITradeCallerManagerService
    {
        event Action<BrokerAccount> MainTraderChanged;
        event Action<BrokerAccount, bool> TraderChanged;
        int GetTradeCallersCount();
        BrokerAccount GetMainBrokerAccount();
        /// <summary>The account of the caller signed in for <paramref name="account"/>.</summary>
        BrokerAccount GetMainBrokerAccount(BrokerAccount account);
        ITradeCaller Get(BrokerAccount account);
        void SetMainAccount(BrokerAccount account, bool isRefreshData = false);
        List<BrokerAccount> GetMainBrokerAccounts();
        bool ExistTradeCallers(BrokerAccount account, UseTraderMember useTraderMember = UseTraderMember.Undefine);
        void RemoveAllMainTradeCaller();
        bool RemoveTradeCaller(BrokerAccount account, UseTraderMember member, bool disposeImmediately = false);
        ResultInfo AddTradeCaller(ITradeCaller trade);
    }

    public partial interface IStockOptionTradeCallerManagerService
    {
        event Action<BrokerAccount> StockOptionMainTraderChanged;
        event Action<BrokerAccount, bool> StockOptionTraderChanged;
        BrokerAccount GetStockBrokerAccount(BrokerAccount brokerAccount);
        int GetTradeCallersCount();
        Counter GetCurrentCounter();
        void RemoveAllMainTradeCaller();
        void RemoveStockLink(BrokerAccount account);
        bool RemoveTradeCaller(BrokerAccount account, UseTraderMember member, bool disposeImmediately = false);
        BrokerAccount GetMainBrokerAccount();
        ITradeCaller Get(BrokerAccount account, UseTraderMember useTraderMember);
        ITradeCaller Get(BrokerAccount account);
        ResultInfo AddTradeCaller(ITradeCaller trade);
        void SetMainAccount(BrokerAccount account, bool isRefreshData = false);
        bool ExistTradeCallers(BrokerAccount account, UseTraderMember useTraderMember = UseTraderMember.All);
    }

    public partial interface ITradeAccountService
    {
        event Action<TradeAccount, MutliTradeAccountOperate> AccountChanged;
        event Action<BrokerAccount, string, string> AccountGroupChanged;
        string GetAccountName(BrokerAccount brokerAccount);
        string GetFullAccountName(BrokerAccount brokerAccount);
        TradeAccount GetAccount(BrokerAccount brokerAccount);
        List<TradeAccount> GetAccounts(TradeGroup group, bool? isChecked = default, bool sortDefault = true);
        List<TradeAccount> GetAccounts(string groupID = "", bool? isChecked = default, bool sortDefault = true);
        ResultInfo AddAccount(TradeAccount account);
        ResultInfo SetAccountIsAvailable(List<BrokerAccount> account, bool isAvailable);
        ResultInfo SetAccountUserOrderShare(BrokerAccount account, int orderShare);
        ResultInfo SetAccountUserOrderMultiple(BrokerAccount account, decimal orderMultiple);
        ResultInfo SetAccountUserName(BrokerAccount account, string UserName);
        ResultInfo SetAccountApi(BrokerAccount account, int apiID);
        ResultInfo SetAccountCounter(BrokerAccount account, int counterID, int apiID);
        ResultInfo SetAccounPassword(BrokerAccount account, string password);
        ResultInfo Remove(TradeAccount account);
        ResultInfo SetAccountGroup(BrokerAccount account, string groupID);
        bool UpTop(BrokerAccount account);
        void RemoveAccountsGroup(string groupID);
        bool GetLoginStatus(BrokerAccount brokerAccount, UseTraderMember useTraderMember = UseTraderMember.All);
    }

    public partial interface ITradeDataCenterService
    {
        event Action<BrokerAccount, AssetInfo> OnAssetInfoChanged;
        event Action<BrokerAccount, OrderInfo> OrderDataChanged;
        event Action<BrokerAccount, OrderInfo> OnEffectOrderChanged;
        event Action<BrokerAccount, OrderInfo, TransactionInfo> TransactionOrderDataChanged;
        event Action<BrokerAccount, List<PositionInfo>> PositionUpdatedNotify;
        event Action<string, List<PositionInfo>> PositionProfitUpdated;
        event Action<BrokerAccount, List<PositionDetail>> PositionDetailUpdatedNotify;
        event Action<List<PositionInfo>> PositionDollarGreekUpdated;
        event Action<BrokerAccount, TransactionInfo> TransactionDataChanged;
        /// <summary>Ends the connection to the service.</summary>
        void Close();
        AssetInfo GetAssetInfo(BrokerAccount account);
        List<AssetInfo> GetAssetInfos(List<BrokerAccount> accounts);
        List<OrderInfo> GetOrderInfos(BrokerAccount account);
        List<OrderInfo> GetOrderInfos(List<BrokerAccount> accounts);
        List<OrderInfo> GetOpenOrderInfos(BrokerAccount account);
        List<PositionInfo> GetPositionInfos(BrokerAccount account);
        List<PositionInfo> GetPositionInfos(List<BrokerAccount> accounts);
        List<PositionDetail> GetPositionDetail(BrokerAccount account);
        List<PositionDetail> GetPositionDetail(List<BrokerAccount> accounts);
        List<TransactionInfo> GetTransactionInfos(BrokerAccount account);
        List<TransactionInfo> GetTransactionInfos(List<BrokerAccount> accounts);
        bool AccountOrderDataCenterInited(BrokerAccount account);
        Task RequestAssetInfo(BrokerAccount account, string source, bool init = false);
        Task RequestOrderInfo(BrokerAccount account, string source, bool init = false);
        Task RequestPositionInfos(BrokerAccount account, string source, bool requestAsset, bool requestArbitrage, bool init = false);
        Task RequestPositionInfos(BrokerAccount account, string source, bool requestArbitrage = false);
        Task RequestTransactionInfos(BrokerAccount account, string source, bool init = false);
        Task<List<PositionInfo>> GetAndRequestPositionInfos(BrokerAccount account);
        void UpdateAssetInfo(BrokerAccount account, List<PositionInfo> positionInfos);
        Task UpdatePositionDetails(BrokerAccount account);
        void UpdateDetailProfitByQuote(string symbol);
    }

    /// <summary>The quote subscriptions that keep trade data priced, by request id.</summary>
    public partial class QuoteManager
    {
        public static QuoteManager Instance { get; } = new QuoteManager();

        private int _lastId;
        private readonly Dictionary<int, HashSet<string>> _subscriptions = new Dictionary<int, HashSet<string>>();

        /// <summary>A new request id at each read.</summary>
        public int InstanceID => Interlocked.Increment(ref _lastId);

        public void QuoteRequestSub(int requestId, List<Ths.Sdk.Code_F> codes)
        {
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(requestId, out var set))
                    _subscriptions[requestId] = set = new HashSet<string>();
                foreach (var code in codes)
                    set.Add(code.InstrumentId);
            }
        }

        public void QuoteRequestUnSub(int requestId)
        {
            lock (_subscriptions)
                _subscriptions.Remove(requestId);
        }

        public void QuoteRequestUnSub(int requestId, string symbol)
        {
            lock (_subscriptions)
                if (_subscriptions.TryGetValue(requestId, out var set))
                    set.Remove(symbol);
        }
    }

    public enum TabPage
    {
        SP5001,
        MyStrategy,
        Arbitrage,
    }

    /// <summary>Opens the trade windows and menus of the futures-trade side.</summary>
    public partial interface ITradeEntryService
    {
        void ShowFuturewMainWindow(StartType startType = StartType.Operator, string companyName = null);
        void SendMessageWithLogin(StartType startType, MsgType msgType, string msg);
        void ShowStrategyManagementWindow(TabPage page = TabPage.SP5001);
        void ShowMultiAccoutWindow();
        void ShowMultiAddAccoutWindow();
        void ExitAccount(StartType startType = StartType.FuturePro);
        void OpenFutureFuncMenu(StartType startType, WindowType windowType = WindowType.FUTURE_TRADE_ENTRY_ID, bool isNeedConfirmWindow = false);
        void ShowArbitrageOrderWindow(string security = null);
        void ShowDiySettingWindow(bool gotoStrategySetting = false);
        void StockOptionExitAccount(StartType startType = StartType.FuturePro);
        void OpenStockOptionFuncMenu(StartType startType, WindowType windowType = WindowType.FUTURE_TRADE_ENTRY_ID, bool isNeedConfirmWindow = false);
    }

    /// <summary>A security as it travels between the processes.</summary>
    public partial class SecurityDto
    {
        public string Market { get; set; }
        public string Code { get; set; }
    }

    public enum WarnType
    {
        Security,
    }

    public enum WarnStatus
    {
        Running,
        Stoped,
    }

    public enum WarnMode
    {
        Local,
        Cloud,
    }

    /// <summary>The bell icons of the alerts.</summary>
    public enum ImageType
    {
        None,
        Red,
        Blue,
        White,
        Alarm,
        Flashing,
        Warning,
        bluered,
    }

    /// <summary>One price alert of a security.</summary>
    public partial class WarnDataDto
    {
        public SecurityDto Security { get; set; }
        public WarnStatus WarnStatus { get; set; }
    }

    /// <summary>A triggered alert and the bell it rings.</summary>
    public partial class ResultDataDto
    {
        public WarnDataDto warndata { get; set; }
        public ImageType BellType { get; set; }
    }

    public partial class AlertEventArgsDto
    {
    }

    public partial class CloudTriggerArgDto
    {
    }

    public partial class AddWarnResultDto
    {
    }

    public partial class OpenWarnWindowArg
    {
    }

    /// <summary>A request on the quote channel from a window process to the data process.</summary>
    public partial class IPCDataRequest
    {
        public int DstID { get; set; }
        public IPCDataType DataType { get; set; }
        public long RequestID { get; set; }
        public byte[] Content { get; set; }
        public long CreatedQpc { get; set; }
    }

    /// <summary>The data process's answer to an <see cref="IPCDataRequest"/>.</summary>
    public partial class IPCDataResponse
    {
        public bool IsTimeOutResponse { get; set; }
        public ArraySegment<byte> Body { get; set; }
    }

    public partial interface IQuoteRequestHandler
    {
        Task<Hevo.Core.Protocols.DataResponseV2> RequestV2Async(string requestStr);
        Task<Hevo.Core.Protocols.DataResponseV3> RequestV3Async(string requestStr);
        Task<Ths.Sdk.DataPushJob> SubscribeV2Async(string subscibeString);
        Task<Ths.Sdk.DataPushJob> SubscribeV3Async(string subscibeString);
        Task UnSubscribeQuote(string ID);
    }

    /// <summary>A quote subscription made through the data process; its pushes arrive by its id.</summary>
    public partial class DataPushJobIPC : Ths.Sdk.DataPushJob
    {
    }

    public partial interface IUserRecordHistoryService
    {
        UserRecord FindUserhistoryRecord(string userName);
        void UpdateUser(UserRecord record);
        void Save(string path);
    }

    /// <summary>A security grid's list: its name, block and markets.</summary>
    public partial interface ISecurityGrid
    {
        List<Market> LocalMarkets { get; set; }
    }
}
