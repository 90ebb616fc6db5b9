// Stand-in for the platform SDK (namespaces Hevo.Interface and Hevo.Interface.Rpc): the services
// that the data process serves to the window processes (trade accounts and callers, trade data,
// trade entry, price alerts, positions, market settings) with the records they carry, and the
// request of the quote channel. Not the platform's code: only the members the module calls.
using Flight.API;
using Flight.Base;
using Hevo.Core;
using Hevo.Util.IPC;

namespace Hevo.Interface
{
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
}

namespace Hevo.Interface.Rpc
{
    /// <summary>The securities held by the main account changed.</summary>
    public partial interface IPositionStockRpcService
    {
        event Action PositionChanged;
        void SetAsynctoSelf(bool value);
    }

    public partial interface IWarnManagerService
    {
        event Action<AlertEventArgsDto> ResultTriggered;
        event Action<AlertEventArgsDto> AlertFlashingTriggered;
        event Action<WarnType> ResultReaded;
        event Action<WarnDataDto> LocalWarnAdd;
        event Action<WarnDataDto> LocalWarnUpdate;
        event Action<WarnDataDto> LocalWarnDelete;
        event Action<bool, WarnType> WarnDataListChanged;
        event Action<WarnDataDto, string> LocalWarnTriggered;
        event Action<CloudTriggerArgDto> CloudTriggered;
        event Action WarnResultDataChanged;
        List<ResultDataDto> GetWarnResultDataList(WarnType warnType = WarnType.Security);
        Task<List<WarnDataDto>> GetWarnDataListAsync(WarnType warnType = WarnType.Security);
        Task<List<SecurityDto>> GetWarnSecurityList();
        Task<ImageType> GetBellStatus(bool fromTitleBar = true, SecurityDto security = null);
        SecurityDto GetWarnSecurity(WarnType warnType);
        int GetAvaliableCount();
        SecurityDto GetLastSetGlobalSecurity();
        Dictionary<WarnMode, bool> GetLastWarnModelMap();
        Task<ResultInfo> AddNewWarn(WarnDataDto warnData, ImageType type = ImageType.None);
        Task<ResultInfo<List<AddWarnResultDto>>> AddNewWarnList(List<WarnDataDto> warnDataList);
        Task<ResultInfo> DeleteWarnData(WarnDataDto warnData, bool needPersistSave = true);
        Task<ResultInfo> DeleteWarnDataList(List<WarnDataDto> warnDataList);
        Task<ResultInfo> UpdateWarnData(WarnDataDto warnData);
        void SetWarnSecurity(SecurityDto security);
        void HandleCloudWarnDataTriggered(CloudTriggerArgDto arg);
        void SaveResultDataListToJson();
        bool IsOverCountLimit(int addCount = 1);
        ImageType GetBellStatusSync(bool fromTitleBar = true, SecurityDto security = null);
        void ShowWarnWindow(OpenWarnWindowArg arg);
    }

    /// <summary>A block (a user's list of securities) as it travels between the processes.</summary>
    public partial class BlockDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public partial class BlockStockSubItemDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>Turns models into the records that travel between the processes, and back.</summary>
    public static partial class DtoExtension
    {
        /// <summary>Called as a plain static by some files; the extension is Ths.Sdk.SecurityDtoExtension.ToDto.</summary>
        public static SecurityDto ToDto(Security security) => Ths.Sdk.SecurityDtoExtension.ToDto(security);

        public static Security ToModel(this SecurityDto dto) => dto == null ? null : new Security(dto.Market, dto.Code);

        public static BlockDto ToDto(this Block block) => block == null ? null : new BlockDto { Id = block.id, Name = block.name };

        public static Block ToModel(this BlockDto dto) => dto == null ? null : new Block(dto.Id, dto.Name);

        public static BlockStockSubItem ToModel(this BlockStockSubItemDto dto) =>
            dto == null ? null : new BlockStockSubItem { id = dto.Id, name = dto.Name };
    }
}
