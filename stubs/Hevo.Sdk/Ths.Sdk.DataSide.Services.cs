// Stand-in for the platform SDK: the data process's side of the services that a window process
// reaches (through ServiceProxy, AppService or the quote channel). The platform's data process is
// its server; these stand-ins hold what they are given, raise the change events of the writes
// made through them and answer empty otherwise. No quote, trade or alert server is reached: the
// futures-trade module (accounts, callers, trade data, trade windows) is not rebuilt, so it holds
// only what the module hands it. Tests register their own fakes in their place.
using System.Collections.Concurrent;
using System.Text;
using Flight.API;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Util.IPC;
using Newtonsoft.Json.Linq;

namespace Ths.Sdk
{
    public partial class DataSideServices
    {
        /// <summary>The data side's services that window processes reach through <see cref="ServiceProxy{T}"/>.</summary>
        public static ConcurrentDictionary<string, object> ServedOverIPC()
        {
            var services = new ConcurrentDictionary<string, object>();
            void Serve<T>(T service) => services[typeof(T).AssemblyQualifiedName] = service;
            Serve<IMarketIniService>(new MarketIniDataService());
            Serve<IStockLinkService>(new StockLinkDataService());
            Serve<ITradeCallerManagerService>(new TradeCallerDataService());
            Serve<IStockOptionTradeCallerManagerService>(new TradeCallerDataService());
            Serve<ITradeAccountService>(new TradeAccountDataService());
            Serve<ITradeDataCenterService>(new TradeDataCenterDataService());
            Serve<ITradeEntryService>(new TradeEntryDataService());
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
        public static Task<IPCDataResponse> AnswerQuoteRequest(IPCDataRequest request)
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

    /// <summary>The futures-trade module's windows and menus; the module is not rebuilt, so nothing opens.</summary>
    public partial class TradeEntryDataService : ITradeEntryService
    {
        public void ShowFuturewMainWindow(StartType startType = StartType.Operator, string companyName = null) { }
        public void SendMessageWithLogin(StartType startType, MsgType msgType, string msg) { }
        public void ShowStrategyManagementWindow(TabPage page = TabPage.SP5001) { }
        public void ShowMultiAccoutWindow() { }
        public void ShowMultiAddAccoutWindow() { }
        public void ExitAccount(StartType startType = StartType.FuturePro) { }
        public void OpenFutureFuncMenu(StartType startType, WindowType windowType = WindowType.FUTURE_TRADE_ENTRY_ID, bool isNeedConfirmWindow = false) { }
        public void ShowArbitrageOrderWindow(string security = null) { }
        public void ShowDiySettingWindow(bool gotoStrategySetting = false) { }
        public void StockOptionExitAccount(StartType startType = StartType.FuturePro) { }
        public void OpenStockOptionFuncMenu(StartType startType, WindowType windowType = WindowType.FUTURE_TRADE_ENTRY_ID, bool isNeedConfirmWindow = false) { }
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

        private void Deliver(SelfStockChangedEventArgsDto change) => Task.Run(() => SelfStockChanged?.Invoke(change));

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

        public bool AsyncToSelf { get; private set; }

        public void SetAsynctoSelf(bool value) => AsyncToSelf = value;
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
                return _configs.TryGetValue(key, out var config) ? config.ToString() : null;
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
        public void ExcuteOnTradeToolBarVisibleChanged() => OnTradeToolBarVisibleChanged?.Invoke();
        public void LoginFuture(StartType startType, string otherMsg) { }
        public void LoginStockOption(StartType startType, string otherMsg) { }
        public void SendFutureProcessStrMessage(SecurityDto security) => SendHevoMsgAsync(MsgType.ParentMsg_SetSecurityCode, security?.Code);
        public void ClosePriceOrder() => SendHevoMsgAsync(MsgType.ParentMsg_SimulatedAccountChanged, ((int)TradeClosePriceOrderType.Default).ToString());
    }
}
