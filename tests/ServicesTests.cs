/*
 * Tests the window process's Bp handler services against data-side services: each test builds a
 * Registry, serves a data-side object through IPCServiceHost with Serve or registers it in
 * AppService with Add, then registers the handler with Add and calls it through its interface.
 * Data-side subclasses hide members with new and re-list the interface, so those members take the
 * interface calls and count them, showing what each handler caches and when a write or push drops
 * it. Disposing the Registry undoes registrations in reverse, and any other static state a test
 * swaps is restored in its finally. Also covered are the data process's trade-entry routing,
 * ConfigCacheManager, StockTradeInterop.parse_text and CompetitorAnalyseHelper.CheckSoftWares.
 */
using System.Reflection;
using System.Text;
using Flight.API;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Util.IPC;
using Ths.Sdk;
using Xunit;

namespace Product.FuturePro.Tests
{
    /// <summary>
    /// The window process's service handlers, made and registered as the start does, reaching a
    /// data-side fake that each test registers in the IPC stand-in or in AppService; the data
    /// process's trade-entry routing and settings accessor; the trade bridge's text parser and the
    /// competitor survey's rule. The registries are static, so these run one at a time.
    /// </summary>
    [Collection("AppService")]
    public class ServicesTests
    {
        /// <summary>
        /// Registers window-side handlers in AppService and data-side fakes in the IPC stand-in,
        /// and puts back what was registered before when disposed.
        /// </summary>
        private sealed class Registry : IDisposable
        {
            /// <summary>
            /// Each Add or Serve pushes a closure that re-registers what was there before; Dispose
            /// runs them newest first, so after Add&lt;T&gt;(x) then Add&lt;T&gt;(y) the restores
            /// go x, then the original, ending on the original.
            /// </summary>
            private readonly List<Action> _undo = new List<Action>();

            public T Add<T>(T service) where T : class
            {
                var old = AppService.GetService<T>();
                _undo.Add(() => AppService.AddService(old));
                AppService.AddService(service);
                // Returns what AppService now resolves for T rather than the argument, so the test
                // calls exactly what other lookups of T get.
                return AppService.GetService<T>();
            }

            public T Serve<T>(T fake) where T : class
            {
                // The current IPC registration is looked up by T's assembly-qualified name before
                // being replaced.
                var old = IPCServiceHost.Find<T>(typeof(T).AssemblyQualifiedName);
                _undo.Add(() => IPCServiceHost.Register(old));
                IPCServiceHost.Register(fake);
                return fake;
            }

            public void Dispose()
            {
                for (var i = _undo.Count - 1; i >= 0; i--)
                    _undo[i]();
            }
        }

        /// <summary>
        /// CompanyID is fixed at 7, so accounts in these tests differ only by AccountID.
        /// </summary>
        private static BrokerAccount Account(string id) => new BrokerAccount { AccountID = id, CompanyID = 7 };

        /// <summary>
        /// Listing ITradeAccountService again maps the interface to the new GetAccounts, so
        /// interface calls reach this counting version instead of the base one.
        /// </summary>
        private class Accounts : TradeAccountDataService, ITradeAccountService
        {
            public int Calls;
            public new List<TradeAccount> GetAccounts(string groupID = "", bool? isChecked = default, bool sortDefault = true)
            {
                Calls++;
                // Returns null, yet the handler hands back an empty list, as the Assert.Empty
                // calls require.
                return null;
            }
        }

        [Fact]
        public void Account_lists_are_cached_per_key_with_null_and_empty_group_as_one_until_a_write()
        {
            using var registry = new Registry();
            var fake = registry.Serve<ITradeAccountService>(new Accounts()) as Accounts;
            var accounts = registry.Add<ITradeAccountService>(new BpTradeAccountManagerHandler());

            // A null TradeGroup gives an empty list without reaching the data side: Calls stays 0.
            Assert.Empty(accounts.GetAccounts((TradeGroup)null));
            Assert.Equal(0, fake.Calls);
            // A null group id and "" share one cache entry, so the two calls cost one fetch and
            // Calls is 1.
            Assert.Empty(accounts.GetAccounts((string)null));
            accounts.GetAccounts("");
            Assert.Equal(1, fake.Calls);
            // isChecked is part of the key, so true makes a second entry and a second fetch.
            accounts.GetAccounts("", isChecked: true);
            Assert.Equal(2, fake.Calls);

            // AddAccount is a write, so the cached "" entry is dropped and fetched again, making
            // 3.
            accounts.AddAccount(new TradeAccount { BrokerAccount = Account("1") });
            accounts.GetAccounts("");
            Assert.Equal(3, fake.Calls);
        }

        private class Callers : TradeCallerDataService, ITradeCallerManagerService
        {
            public int Calls;
            /// <summary>
            /// Counts each data-side lookup, then answers from the base TradeCallerDataService.
            /// </summary>
            public new ITradeCaller Get(BrokerAccount account)
            {
                Calls++;
                return base.Get(account);
            }
        }

        private class Caller : ITradeCaller
        {
            public BrokerAccount BrokerAccount { get; set; }
        }

        [Fact]
        public void A_missing_caller_is_remembered_per_account_id_until_a_trader_changes()
        {
            using var registry = new Registry();
            var fake = registry.Serve<ITradeCallerManagerService>(new Callers()) as Callers;
            var callers = registry.Add<ITradeCallerManagerService>(new BpTradeCallerManagerHandler());

            // Across both lookups of the unknown account 9 the data side is asked once; the
            // remembered miss answers the other.
            Assert.Null(callers.GetMainBrokerAccount(Account("9")));
            Assert.Null(callers.Get(Account("9")));
            Assert.Equal(1, fake.Calls);

            // Adding a trader on the data side drops the remembered miss, so the next lookup asks
            // again, Calls becomes 2, and account 9 is found.
            fake.AddTradeCaller(new Caller { BrokerAccount = Account("9") });
            Assert.Equal("9", callers.GetMainBrokerAccount(Account("9")).AccountID);
            Assert.Equal(2, fake.Calls);
        }

        private class OptionCallers : TradeCallerDataService, IStockOptionTradeCallerManagerService
        {
            public int Calls;
            /// <summary>
            /// Runs inside each fetch, so a test can change the data side while an answer is in
            /// flight.
            /// </summary>
            public Action Fetching;
            public new BrokerAccount GetStockBrokerAccount(BrokerAccount account)
            {
                Calls++;
                Fetching?.Invoke();
                // Each answer is a new account whose id is the asked id prefixed with S, or null
                // for a null account.
                return account == null ? null : Account("S" + account.AccountID);
            }
        }

        [Fact]
        public void Stock_accounts_are_cached_as_copies_and_a_null_answer_is_cached_too()
        {
            using var registry = new Registry();
            var fake = registry.Serve<IStockOptionTradeCallerManagerService>(new OptionCallers()) as OptionCallers;
            var callers = registry.Add<IStockOptionTradeCallerManagerService>(new BpStockOptionTradeCallerManagerHandler());

            Assert.Null(callers.GetStockBrokerAccount(null));
            // Null is asked once and the null result is cached, so this second call adds no fetch.
            Assert.Null(callers.GetStockBrokerAccount(null));
            callers.GetStockBrokerAccount(Account("1")).AccountID = "changed";
            // The first call for account 1 fetched (call 2) and its result was renamed; this call
            // still reads S1 from the cache without fetching, so the cache hands out copies.
            Assert.Equal("S1", callers.GetStockBrokerAccount(Account("1")).AccountID);
            Assert.Equal(2, fake.Calls);

            // A trader added while the host answers clears the caches; that answer is not kept.
            fake.Fetching = () => { fake.Fetching = null; fake.AddTradeCaller(new Caller { BrokerAccount = Account("2") }); };
            // The first call's fetch adds a trader, which clears the caches and discards that
            // answer, so the next call fetches again: calls 3 and 4.
            callers.GetStockBrokerAccount(Account("2"));
            callers.GetStockBrokerAccount(Account("2"));
            Assert.Equal(4, fake.Calls);
        }

        private class Codes : CodeDBDataService, ICodeDBManagerService
        {
            public List<string> Asked = new List<string>();
            public new CodeModel GetCodeModel(string code)
            {
                Asked.Add(code);
                // Only "IF" is known; every other code gets null.
                return code == "IF" ? new CodeModel() : null;
            }
        }

        [Fact]
        public void Code_models_are_cached_but_unknown_codes_are_asked_again()
        {
            using var registry = new Registry();
            // The code database is registered with Add, in AppService, not served over IPC; the
            // handler still reaches it, as the Asked list shows.
            var fake = registry.Add<ICodeDBManagerService>(new Codes()) as Codes;
            var codes = registry.Add<ICodeDBAccessorService>(new BpCodeDBAccessorHandler());

            // An empty code gives null without asking, which is why "" is absent from Asked.
            Assert.Null(codes.GetCodeModel(""));
            // IF is asked once and the same model instance is returned both times.
            Assert.Same(codes.GetCodeModel("IF"), codes.GetCodeModel("IF"));
            codes.GetCodeModel("XX");
            // Null answers are not cached, so XX is asked on each call.
            codes.GetCodeModel("XX");
            Assert.Equal(new[] { "IF", "XX", "XX" }, fake.Asked);
        }

        private class WatchList : SelfStockDataService, ISelfStockRpcService
        {
            public int Queries;
            /// <summary>
            /// When set, Query waits on this source, letting the test choose when the data side
            /// answers.
            /// </summary>
            public TaskCompletionSource<List<SecurityDto>> Answer;
            public new Task<List<SecurityDto>> Query()
            {
                Queries++;
                return Answer?.Task ?? base.Query();
            }
            /// <summary>
            /// Add does nothing here, so a security the handler adds exists only in the handler's
            /// cache.
            /// </summary>
            public new void Add(SecurityDto security, bool addToBegin) { }
        }

        [Fact]
        public async Task The_watch_list_is_served_from_cache_written_through_and_refetched_after_a_push()
        {
            using var registry = new Registry();
            var fake = registry.Add<ISelfStockRpcService>(new WatchList()) as WatchList;
            var list = registry.Add<ISelfStockFun>(new BpSelfStockFunHandler());
            var a = new Security("M", "A");
            var b = new Security("M", "B");

            (await list.Query()).Add(a);
            Assert.Empty(await list.Query());
            // Add writes through to the cache: the next Query shows a while Queries stays at 1.
            list.Add(a);
            Assert.Equal(new[] { a }, await list.Query());
            Assert.Equal(1, fake.Queries);

            var pushed = new TaskCompletionSource<List<Security>>();
            list.SelfStockChanged += (s, e) => pushed.TrySetResult(e.Added);
            // A data-side change with addToBegin raises the push; since a never reached the data
            // side, the refetch after it yields [b], not [a, b], and Queries becomes 2.
            fake.AddRange(new List<SecurityDto> { b.ToDto() }, true);
            // Bounded at five seconds so a missing push fails the test instead of hanging it.
            Assert.Equal(new[] { b }, await pushed.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.Equal(new[] { b }, await list.Query());
            Assert.Equal(2, fake.Queries);

            // A sync ends once the cache holds the answer, and what it hands out is a copy.
            fake.Answer = new TaskCompletionSource<List<SecurityDto>>();
            // SyncNow cannot finish while the pending Answer is unresolved.
            var sync = list.SyncNow();
            Assert.False(sync.IsCompleted);
            fake.Answer.SetResult(new List<SecurityDto> { a.ToDto() });
            await sync;
            // Clearing the returned list does not touch the cache, so the next read still gives
            // [a].
            list.SelfSecuities.Clear();
            Assert.Equal(new[] { a }, list.SelfSecuities);
        }

        private class Blocks : BlockStockDataService, IBlockStockRpcService
        {
            public int Reads;
            public new List<SecurityDto> GetBlockSecurities(int id)
            {
                Reads++;
                // Block 1 is read from the base service; any other id gets null.
                return id == 1 ? base.GetBlockSecurities(id) : null;
            }
        }

        [Fact]
        public void Block_securities_are_cached_per_block_and_dropped_when_that_block_changes()
        {
            using var registry = new Registry();
            var fake = registry.Add<IBlockStockRpcService>(new Blocks()) as Blocks;
            var blocks = registry.Add<IBlockStockFun>(new BpBlockStockFunHandler());
            // Block 1, named mine, exists on the data side; block 2 does not.
            fake.AddBlock("mine", 1);

            Assert.Empty(blocks.GetBlockSecurities(2));
            // The null answer for block 2 is cached as empty: one read serves both calls.
            Assert.Empty(blocks.GetBlockSecurities(2));
            blocks.GetBlockSecurities(1).Add(new Security("M", "X"));
            // Block 1 costs a second read; the item added to the returned list is not seen
            // afterwards, so Reads is 2.
            Assert.Empty(blocks.GetBlockSecurities(1));
            Assert.Equal(2, fake.Reads);

            // Changing block 1 drops only its cache entry: block 1 is read again (3) and now holds
            // A, while block 2 is still answered from cache.
            fake.AddSecuritiesToBlock(1, new List<SecurityDto> { new Security("M", "A").ToDto() });
            Assert.Single(blocks.GetBlockSecurities(1));
            Assert.Empty(blocks.GetBlockSecurities(2));
            Assert.Equal(3, fake.Reads);
        }

        private class TradeData : TradeDataCenterDataService, ITradeDataCenterService
        {
            public List<OrderInfo> Orders = new List<OrderInfo>();
            public Action Fetching;
            /// <summary>
            /// Hidden with new so the re-listed interface routes the handler's subscriptions to
            /// these events, which PushPositions and PushOrder raise.
            /// </summary>
            public new event Action<BrokerAccount, List<PositionInfo>> PositionUpdatedNotify;
            public new event Action<BrokerAccount, OrderInfo> OrderDataChanged;
            public new List<OrderInfo> GetOrderInfos(BrokerAccount account)
            {
                // Runs before the list is returned, so a push can be made while the handler is
                // fetching.
                Fetching?.Invoke();
                return Orders;
            }
            public void PushPositions(BrokerAccount account, params string[] symbols) =>
                PositionUpdatedNotify?.Invoke(account, symbols.Select(s => new PositionInfo { Symbol = s, BrokerAccount = account }).ToList());
            public void PushOrder(BrokerAccount account, OrderInfo order) => OrderDataChanged?.Invoke(account, order);
        }

        [Fact]
        public void A_bulk_order_signal_replaces_the_cached_orders_but_those_pushed_while_it_fetches_before_it_is_passed_on()
        {
            using var registry = new Registry();
            var fake = registry.Serve<ITradeDataCenterService>(new TradeData()) as TradeData;
            // Declared after registry, so the handler is disposed first, before the registrations
            // it used are put back.
            using var handler = new BpTradeDataCenterHandler();
            var data = registry.Add<ITradeDataCenterService>(handler);
            var done = new ManualResetEventSlim();
            // A null order is the bulk signal; done is set once the handler passes it on.
            data.OrderDataChanged += (a, o) => { if (o == null) done.Set(); };

            // old arrives by itself; then the data side holds new and one order with no OrderID,
            // and the null signal starts a fetch.
            fake.PushOrder(Account("1"), new OrderInfo { OrderID = "old", Symbol = "IF" });
            fake.Orders.Add(new OrderInfo { OrderID = "new", Symbol = "IC" });
            fake.Orders.Add(new OrderInfo { Symbol = "no id" });
            fake.PushOrder(Account("1"), null);

            Assert.True(done.Wait(5000));
            // The fetched list replaced old, and the order without an OrderID was left out.
            Assert.Equal(new[] { "new" }, data.GetOrderInfos(Account("1")).Select(o => o.OrderID));
            Assert.True(data.AccountOrderDataCenterInited(Account("1")));

            done.Reset();
            // During the second fetch a push for OrderID new with symbol IH arrives; the fetch
            // returns new with IC, and the pushed IH order ends up as the only one.
            fake.Fetching = () => fake.PushOrder(Account("1"), new OrderInfo { OrderID = "new", Symbol = "IH" });
            fake.PushOrder(Account("1"), null);
            Assert.True(done.Wait(5000));
            Assert.Equal("IH", data.GetOrderInfos(Account("1")).Single().Symbol);
        }

        [Fact]
        public void Held_securities_follow_the_main_account_positions_and_clear_when_it_is_removed()
        {
            using var registry = new Registry();
            var tradeData = registry.Serve<ITradeDataCenterService>(new TradeData()) as TradeData;
            // Trade data and the caller list are served over IPC, the position store sits in
            // AppService, and the caller and data-center handlers are registered before
            // BpPositionStockHandler is made.
            var callers = registry.Serve<ITradeCallerManagerService>(new TradeCallerDataService()) as TradeCallerDataService;
            registry.Add<IPositionStockRpcService>(new PositionStockDataService());
            registry.Add<ITradeCallerManagerService>(new BpTradeCallerManagerHandler());
            using var dataCenter = new BpTradeDataCenterHandler();
            registry.Add<ITradeDataCenterService>(dataCenter);
            var positions = registry.Add<IPositionStock>(new BpPositionStockHandler());
            var held = new Security("CFFEX", "IF2406");
            var main = Account("1");
            var changes = 0;
            positions.PositionChanged += () => changes++;
            // Maps IF2406 to held in the static code map; the finally removes it.
            QuerySupport.THSMarketCodes["IF2406"] = held;
            try
            {
                callers.AddTradeCaller(new Caller { BrokerAccount = main });
                callers.SetMainAccount(main);
                // Account 2 is not the main account, so its positions are ignored.
                tradeData.PushPositions(Account("2"), "IF2406");
                Assert.False(positions.Contains(held));
                // "unknown" has no map entry and is skipped, while IF2406 becomes held.
                tradeData.PushPositions(Account("1"), "IF2406", "unknown");
                Assert.True(positions.Contains(held));
                // A newly made handler also sees it, so the held set is not kept only in the
                // instance that got the push.
                Assert.True(new BpPositionStockHandler().Contains(held));

                callers.RemoveTradeCaller(main, UseTraderMember.All);
                Assert.False(positions.Contains(held));
                // Two changes: one when account 1's positions arrived and one when the trader was
                // removed; account 2's push raised none.
                Assert.Equal(2, changes);
            }
            finally
            {
                QuerySupport.THSMarketCodes.Remove("IF2406");
            }
        }

        [Fact]
        public async Task Subscriptions_get_the_data_side_id_and_only_registered_ids_receive_pushes()
        {
            using var registry = new Registry();
            var quotes = registry.Add<IQuoteRequestHandler>(new BpQuoteHandler());
            var job = await quotes.SubscribeV2Async("IF2406");
            DataResponse pushed = null;
            job.Pushed += (j, r) => pushed = r;

            // An id that no subscription registered reaches no job.
            DataCenterWrap.RaisePushJob(Guid.NewGuid().ToString(), new DataResponseV2());
            Assert.Null(pushed);
            var response = new DataResponseV2();
            DataCenterWrap.RaisePushJob(job.ID, response);
            Assert.Same(response, pushed);
            await quotes.UnSubscribeQuote(job.ID);
            // After unsubscribing, pushes to that id are dropped and pushed still holds the
            // earlier response.
            DataCenterWrap.RaisePushJob(job.ID, new DataResponseV2());
            Assert.Same(response, pushed);

            var old = SharedMemoryIPCChannel.RequestHandler;
            // Every request now comes back as a timed-out response with an empty body.
            SharedMemoryIPCChannel.RequestHandler = r => Task.FromResult(new IPCDataResponse { IsTimeOutResponse = true, Body = Array.Empty<byte>() });
            try
            {
                Assert.True((await quotes.SubscribeV3Async("IF2406")).IsBad);
                var timedOut = await quotes.RequestV2Async("IF2406");
                // The timed-out answer keeps the request string IF2406 and carries no JSON.
                Assert.Equal((true, "IF2406", null), (timedOut.IsTimeOutResponse, timedOut.Request.RequestString, timedOut.Json));
            }
            finally
            {
                SharedMemoryIPCChannel.RequestHandler = old;
            }
        }

        private class Links : StockLinkDataService, IStockLinkService
        {
            /// <summary>
            /// Answers a null snapshot, while the assert below needs the handler's answer to be
            /// non-null.
            /// </summary>
            public new Task<StockLinkSnapshot> GetStockLinkSnapshot(bool refresh) => Task.FromResult<StockLinkSnapshot>(null);
        }

        private class Ini : MarketIniDataService, IMarketIniService
        {
            public MarketIniSnapshot Snapshot = new MarketIniSnapshot();
            public new Task<MarketIniSnapshot> GetMarketIniSnapshot() => Task.FromResult(Snapshot);
        }

        [Fact]
        public async Task The_thin_proxies_pass_the_data_side_answer_and_a_missing_stock_link_becomes_empty()
        {
            using var registry = new Registry();
            registry.Serve<IStockLinkService>(new Links());
            var ini = registry.Serve<IMarketIniService>(new Ini()) as Ini;

            Assert.NotNull(await registry.Add<IStockLinkService>(new BpStockLinkHandler()).GetStockLinkSnapshot(true));
            // The market ini snapshot is passed on as the same instance.
            Assert.Same(ini.Snapshot, await registry.Add<IMarketIniService>(new BpMarketIniHandler()).GetMarketIniSnapshot());
        }

        private class Entry : ITradeEntryService
        {
            public List<string> Calls = new List<string>();
            /// <summary>
            /// Message calls record type and text, menu calls record only the window type, and the
            /// other members do nothing.
            /// </summary>
            public void SendMessageWithLogin(StartType startType, MsgType msgType, string msg) => Calls.Add($"{msgType}:{msg}");
            public void OpenFutureFuncMenu(StartType startType, WindowType windowType, bool isNeedConfirmWindow) => Calls.Add($"{windowType}");
            public void ShowFuturewMainWindow(StartType startType, string companyName) { }
            public void ShowStrategyManagementWindow(TabPage page) { }
            public void ShowMultiAccoutWindow() { }
            public void ShowMultiAddAccoutWindow() { }
            public void ExitAccount(StartType startType) { }
            public void ShowArbitrageOrderWindow(string security) { }
            public void ShowDiySettingWindow(bool gotoStrategySetting) { }
            public void StockOptionExitAccount(StartType startType) { }
            public void OpenStockOptionFuncMenu(StartType startType, WindowType windowType, bool isNeedConfirmWindow) { }
        }

        [Fact]
        public void Trade_entry_calls_of_a_window_reach_the_data_side()
        {
            using var registry = new Registry();
            var fake = registry.Serve<ITradeEntryService>(new Entry()) as Entry;
            var entry = registry.Add<ITradeEntryService>(new BpTradeEntryServiceHandler());

            // The text "not a number" arrives unchanged, so the window side does not parse it.
            entry.SendMessageWithLogin(StartType.Operator, MsgType.ID_SHOW_WINDOW, "not a number");
            entry.OpenFutureFuncMenu(StartType.ToolBar, WindowType.FutureAccount);
            Assert.Equal(new[] { "ID_SHOW_WINDOW:not a number", "FutureAccount" }, fake.Calls);
        }

        private class Trade : FutureOrderHelperService, IFutureOrderHelperService
        {
            public List<string> Calls = new List<string>();
            public new void SendHevoMsgAsync(MsgType msgType, string msg) => Calls.Add($"send {msgType} {msg}");
            public new void LoginFuture(StartType startType, string otherMsg) => Calls.Add($"login {otherMsg}");
            public new void ExcuteOnTradeToolBarVisibleChanged() => Calls.Add("toolbar");
        }

        [Fact]
        public void The_data_process_trade_entry_opens_login_until_a_futures_account_is_signed_in()
        {
            using var registry = new Registry();
            var fake = registry.Add<IFutureOrderHelperService>(new Trade()) as Trade;
            var state = FlightCacheHelper.FuturesLoginState;
            try
            {
                FlightCacheHelper.FuturesLoginState = FlightState.None;
                // The first two calls, made while FuturesLoginState is None and then ForSwitch,
                // give the first three entries: a login carrying m1, an ExitTrade send with text
                // 100, and a login with empty text; m1 itself is never sent as a message.
                TradeEntryServiceHandler.SendMessageWithLogin1(StartType.Operator, MsgType.ExitTrade, "m1");
                FlightCacheHelper.FuturesLoginState = FlightState.ForSwitch;
                TradeEntryServiceHandler.OpenFutureFuncMenu1(StartType.Operator, WindowType.FutureAccount);
                FlightCacheHelper.FuturesLoginState = FlightState.Success;
                // Once the state is Success, the message is sent with its own text m2.
                TradeEntryServiceHandler.SendMessageWithLogin1(StartType.Operator, MsgType.ExitTrade, "m2");
                // A TopToolBar start only triggers the toolbar-visibility call.
                TradeEntryServiceHandler.OpenFutureFuncMenu1(StartType.TopToolBar);
                // A window open is sent as TradeToolsTradingWindowOpen with the window type's
                // integer value as text.
                TradeEntryServiceHandler.OpenFutureFuncMenu1(StartType.Operator, WindowType.FutureAccount);
            }
            finally
            {
                FlightCacheHelper.FuturesLoginState = state;
            }

            Assert.Equal(new[]
            {
                "login m1", "send ExitTrade 100", "login ", "send ExitTrade m2", "toolbar",
                $"send TradeToolsTradingWindowOpen {(int)WindowType.FutureAccount}",
            }, fake.Calls);
        }

        private class Warns : WarnDataService, IWarnManagerService
        {
            public List<ResultDataDto> Results = new List<ResultDataDto>();
            /// <summary>
            /// Returns the same Results list for any warn type.
            /// </summary>
            public new List<ResultDataDto> GetWarnResultDataList(WarnType warnType) => Results;
        }

        private static async Task<ImageType> Bell(Warns fake, bool fromTitleBar, SecurityDto security)
        {
            // Each call builds and disposes its own registry and handler, so no bell state carries
            // over between calls.
            using var registry = new Registry();
            registry.Serve<IWarnManagerService>(fake);
            return await registry.Add<IWarnManagerService>(new BpWarnManagerServiceHandler()).GetBellStatus(fromTitleBar, security);
        }

        [Fact]
        public async Task The_bell_is_red_first_then_none_for_a_stopped_alert_then_blue_or_white()
        {
            var a = new SecurityDto { Market = "M", Code = "A" };
            var b = new SecurityDto { Market = "M", Code = "B" };
            var red = new Warns();
            red.Results.Add(new ResultDataDto { BellType = ImageType.Red, warndata = new WarnDataDto { Security = b } });
            await red.AddNewWarn(new WarnDataDto { Security = a, WarnStatus = WarnStatus.Stoped });
            // With no security, the red result for b makes the bell Red.
            Assert.Equal(ImageType.Red, await Bell(red, false, null));
            // For a, whose alert is stopped, the bell is None despite the red result.
            Assert.Equal(ImageType.None, await Bell(red, false, a));

            var blue = new Warns();
            blue.Results.Add(new ResultDataDto { BellType = ImageType.Red });
            await blue.AddNewWarn(new WarnDataDto { Security = a });
            // a has an active alert and gets Blue; b has none and gets White, but asked from the
            // title bar b also gets Blue.
            Assert.Equal(ImageType.Blue, await Bell(blue, false, a));
            Assert.Equal(ImageType.White, await Bell(blue, false, b));
            Assert.Equal(ImageType.Blue, await Bell(blue, true, b));
        }

        public class SampleConfig
        {
            public int Size { get; set; }
            public string Name { get; set; }
        }

        private class Settings : ConfigDataService, IConfigService
        {
            public List<string> Asked = new List<string>();
            public new string GetConfigJson(string key)
            {
                Asked.Add(key);
                // The whole config JSON sets only Size; a property request answers with the JSON
                // string "from service".
                return "{\"Size\":3}";
            }
            public new string GetPropertyJson(string key, string propertyPath)
            {
                Asked.Add(key + "." + propertyPath);
                return "\"from service\"";
            }
        }

        [Fact]
        public void Settings_are_read_from_the_cache_and_subscriptions_are_counted_per_path()
        {
            using var registry = new Registry();
            var fake = registry.Add<IConfigService>(new Settings()) as Settings;
            var oldAccessor = AppService.ConfigAccessor;
            try
            {
                // A new ConfigCacheManager starts with an empty cache, so every Asked entry comes
                // from this test.
                AppService.ConfigAccessor = new ConfigCacheManager();
                var config = AppService.ConfigAccessor;
                // Reads Size as 3 from the whole SampleConfig JSON, which is why SampleConfig is
                // the first key asked.
                Assert.Equal(3, config.GetProperty<SampleConfig, int>(c => c.Size));
                // Both Gets return the cached instance without asking again.
                Assert.Same(config.Get<SampleConfig>(), config.Get<SampleConfig>());
                // Name is answered by a property request under the path SampleConfig.Name.
                Assert.Equal("from service", config.GetProperty<SampleConfig, string>(c => c.Name));
                // A named config is asked under the key SampleConfig:second.
                config.Get<SampleConfig>("second");
                Assert.Equal(new[] { "SampleConfig", "SampleConfig.Name", "SampleConfig:second" }, fake.Asked);
                Assert.Throws<ArgumentNullException>(() => config.GetProperty<SampleConfig, int>(null));

                // The private reference counts, keyed by type name and property path, are read
                // through reflection.
                var counts = (Dictionary<string, int>)typeof(ConfigCacheManager)
                    .GetField("_rpcSubscriptionRefCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(config);
                Action first = () => { }, second = () => { };
                config.Subscribe<SampleConfig, int>(c => c.Size, first);
                config.Subscribe<SampleConfig, int>(c => c.Size, first);
                config.Subscribe<SampleConfig, int>(c => c.Size, second);
                // Three subscriptions to Size, first twice, count 3.
                Assert.Equal(3, counts["SampleConfig.Size"]);
                config.Unsubscribe<SampleConfig, int>(c => c.Size, first);
                // Unsubscribing first removes both of its registrations, leaving 1.
                Assert.Equal(1, counts["SampleConfig.Size"]);
                config.Unsubscribe<SampleConfig, int>(c => c.Size, second);
                // At zero the path's key is removed rather than kept at 0.
                Assert.False(counts.ContainsKey("SampleConfig.Size"));
            }
            finally
            {
                AppService.ConfigAccessor = oldAccessor;
            }
        }

        [Fact]
        public void Trade_client_text_is_read_as_key_value_pairs_and_incomplete_pairs_are_dropped()
        {
            // GetUninitializedObject makes the instance without running any constructor, so
            // parse_text runs on default field values.
            var interop = (StockTradeInterop)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(StockTradeInterop));
            // Pairs split on ',', ';' and line breaks: the later Command=ChangeCode replaces
            // Command=x, CodeList keeps only 600000 before the second '=', and "=1", "empty=" and
            // "none" are dropped for a missing key, value or '='.
            Assert.Equal(new Dictionary<string, string> { ["UID"] = "Xiadan", ["Command"] = "ChangeCode", ["CodeList"] = "600000" },
                interop.parse_text("UID=Xiadan,Command=x;Command=ChangeCode\r\nCodeList=600000=extra,=1,empty=,none"));
            // Null text gives an empty dictionary rather than an exception.
            Assert.Empty(interop.parse_text(null));
        }

        [Fact]
        public void A_futures_program_with_v2_or_v3_in_its_name_is_recognised_in_any_case()
        {
            // v3 in the name is recognised, V2 in upper case maps to the same type, version 3.0
            // with neither in the name gives None, and so do empty inputs.
            var v3 = CompetitorAnalyseHelper.CheckSoftWares("某期货终端 v3", "1.0", "某公司");
            Assert.NotEqual(CompetitorType.None, v3);
            Assert.Equal(v3, CompetitorAnalyseHelper.CheckSoftWares("某期货终端 V2", "1.0", "某公司"));
            Assert.Equal(CompetitorType.None, CompetitorAnalyseHelper.CheckSoftWares("某期货终端", "3.0", "某公司"));
            Assert.Equal(CompetitorType.None, CompetitorAnalyseHelper.CheckSoftWares("", "", ""));
        }
    }
}
