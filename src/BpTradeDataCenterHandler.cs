/*
 * Keeps a per-account local cache of assets, orders, positions, position details and fills, fed by
 * events pushed from a remote ITradeDataCenterService proxy, and answers queries from that cache.
 * Each pushed event updates the cache under one lock and is then raised again to this class's own
 * subscribers. A null order or fill push is treated as a bulk-refresh signal: a full fetch is
 * queued to a single background pump, and pushes that arrive during the fetch are recorded and
 * applied again over the fetched result. After order and position changes, the quote symbols
 * needed by positions and open orders are recomputed and subscriptions are diffed against them.
 * Request and update calls are forwarded to the proxy, and Dispose unsubscribes quotes and stops
 * the pump.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Flight.Base;
using Hevo.Interface;
using Hevo.Util;
using ProductClass = Flight.Base.ProductClass;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// BP 订单数据中心客户端。
    /// 本地缓存 + BulkRefresh 异步队列。
    /// </summary>
    public class BpTradeDataCenterHandler : ITradeDataCenterService, IDisposable
    {
        #region 字段

        /// <summary>
        /// Proxy created in the constructor; it is the source of every cached push, the target of
        /// forwarded requests, and the data source for bulk fetches.
        /// </summary>
        private readonly ITradeDataCenterService _rpc;
        /// <summary>
        /// Runs BulkRefreshPump on its own thread; Dispose ends it through CompleteAdding on the
        /// queue and cancelling _cts.
        /// </summary>
        private readonly Task _bulkRefreshPump;
        /// <summary>
        /// 0 until the first Dispose; Interlocked.Exchange sets it to 1 so the body of Dispose runs
        /// only once, even on concurrent calls.
        /// </summary>
        private int _disposed;

        #endregion

        #region 事件

        /// <summary>
        /// Each event is raised after the matching cache update, with the proxy's arguments.
        /// Handlers run on the thread that delivered the proxy event, or on the pump thread for the
        /// null bulk signals.
        /// </summary>
        public event Action<BrokerAccount, AssetInfo> OnAssetInfoChanged;
        public event Action<BrokerAccount, OrderInfo> OrderDataChanged;
        public event Action<BrokerAccount, OrderInfo> OnEffectOrderChanged;
        public event Action<BrokerAccount, OrderInfo, TransactionInfo> TransactionOrderDataChanged;
        public event Action<BrokerAccount, List<PositionInfo>> PositionUpdatedNotify;
        public event Action<string, List<PositionInfo>> PositionProfitUpdated;
        public event Action<BrokerAccount, List<PositionDetail>> PositionDetailUpdatedNotify;
        public event Action<List<PositionInfo>> PositionDollarGreekUpdated;
        public event Action<BrokerAccount, TransactionInfo> TransactionDataChanged;

        #endregion

        #region 本地缓存

        /// <summary>
        /// Guards every cache dictionary and set below, including the pushed-during-fetch buffers;
        /// quote subscription state uses _quoteSubLock instead.
        /// </summary>
        private readonly object _sync = new();
        private readonly Dictionary<BrokerAccount, AssetInfo> _assets = new();
        /// <summary>
        /// Account, then OrderID, to order; a later push with the same OrderID replaces the earlier
        /// entry.
        /// </summary>
        private readonly Dictionary<BrokerAccount, Dictionary<string, OrderInfo>> _orders = new();
        /// <summary>
        /// Replaced as a whole by PositionUpdatedNotify, and patched entry by entry by profit and
        /// greek pushes, matched on Symbol, PosSide and ProductClass.
        /// </summary>
        private readonly Dictionary<BrokerAccount, List<PositionInfo>> _positions = new();
        private readonly Dictionary<BrokerAccount, List<PositionDetail>> _details = new();
        /// <summary>
        /// Newest first, because new fills are inserted at index 0.
        /// </summary>
        private readonly Dictionary<BrokerAccount, List<TransactionInfo>> _transactions = new();
        /// <summary>
        /// An account is added on its first push or completed bulk refresh of that kind;
        /// _orderInited is read by AccountOrderDataCenterInited and _positionInited by
        /// GetAndRequestPositionInfos.
        /// </summary>
        private readonly HashSet<BrokerAccount> _assetInited = new();
        private readonly HashSet<BrokerAccount> _orderInited = new();
        private readonly HashSet<BrokerAccount> _positionInited = new();
        private readonly HashSet<BrokerAccount> _detailInited = new();
        private readonly HashSet<BrokerAccount> _transactionInited = new();
        /// <summary>
        /// An entry exists only while a bulk fetch for that account is running. UpsertOrder and
        /// PrependTransaction copy each push into it, so the push survives being overwritten by a
        /// fetch result that may be older.
        /// </summary>
        private readonly Dictionary<BrokerAccount, Dictionary<string, OrderInfo>> _ordersPushedDuringFetch = new();
        private readonly Dictionary<BrokerAccount, List<TransactionInfo>> _transPushedDuringFetch = new();

        #endregion

        #region BulkRefresh 异步队列

        /// <summary>
        /// Unbounded FIFO of bulk refresh jobs; Add throws InvalidOperationException after
        /// CompleteAdding, and both enqueue methods swallow it.
        /// </summary>
        private readonly BlockingCollection<Action> _bulkRefreshQueue = new();
        /// <summary>
        /// Cancels the pump's GetConsumingEnumerable wait.
        /// </summary>
        private readonly CancellationTokenSource _cts = new();

        #endregion

        #region 行情订阅自动维持

        private readonly object _quoteSubLock = new();
        private readonly HashSet<string> _subscribedSymbols = new(StringComparer.Ordinal); // 当前已成功订阅的品种
        /// <summary>
        /// Every subscribe and unsubscribe from this instance uses this id, which Dispose also uses
        /// to drop them all at once.
        /// </summary>
        private readonly int _quoteSubRequestId = QuoteManager.Instance.InstanceID;

        #endregion

        #region 构造 / 订阅

        public BpTradeDataCenterHandler()
        {
            // Field initializers have already created the queue, so bulk signals raised as soon as
            // the handlers are attached are queued and run once the pump starts.
            _rpc = ServiceProxy<ITradeDataCenterService>.Create(
                typeof(ITradeDataCenterService).AssemblyQualifiedName,
                Hevo.Util.IPC.IPCDataType.Custom,
                3000);

            _rpc.OnAssetInfoChanged += Rpc_OnAssetInfoChanged;
            _rpc.OrderDataChanged += Rpc_OrderDataChanged;
            _rpc.OnEffectOrderChanged += Rpc_OnEffectOrderChanged;
            _rpc.TransactionOrderDataChanged += Rpc_TransactionOrderDataChanged;
            _rpc.PositionUpdatedNotify += Rpc_PositionUpdatedNotify;
            _rpc.PositionProfitUpdated += Rpc_PositionProfitUpdated;
            _rpc.PositionDetailUpdatedNotify += Rpc_PositionDetailUpdatedNotify;
            _rpc.PositionDollarGreekUpdated += Rpc_PositionDollarGreekUpdated;
            _rpc.TransactionDataChanged += Rpc_TransactionDataChanged;

            // LongRunning gives the pump a dedicated thread, because it blocks in
            // GetConsumingEnumerable for its whole life.
            _bulkRefreshPump = Task.Factory.StartNew(BulkRefreshPump, _cts.Token,
                TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        #endregion

        #region RPC 事件回调（更新本地缓存 + 转发）

        private void Rpc_OnAssetInfoChanged(BrokerAccount account, AssetInfo info)
        {
            // A null account is dropped with no event. A null info keeps the previous cached
            // asset, but still marks the account as inited and is forwarded.
            if (account == null) return;
            lock (_sync)
            {
                if (info != null) _assets[account] = info;
                _assetInited.Add(account);
            }
            OnAssetInfoChanged?.Invoke(account, info);
        }

        private void Rpc_OrderDataChanged(BrokerAccount account, OrderInfo info)
        {
            if (account == null) return;
            // A null info is the server's signal that the whole order set changed, not a single
            // order.
            bool isBulkRefreshLike = info == null;
            lock (_sync)
            {
                if (info != null) UpsertOrder(account, info);
                _orderInited.Add(account);
            }
            // The null signal is not forwarded here. The queued job raises
            // OrderDataChanged(account, null) only after the cache has been refreshed, so
            // subscribers see the bulk event once the data is in place.
            if (isBulkRefreshLike)
            {
                // 批量刷新信号：用正式的异步入队接口走统一队列
                EnqueueBulkOrderRefresh(account);
                return; // 终结：BulkRefresh 完成后会重新发事件
            }
            // 数据增量场景：订单可能从已完成变为未完成（撤单回退等），
            // 需重新同步行情订阅；Resync 内部自带本地缓存收集。
            ResyncQuoteSubscriptions();
            OrderDataChanged?.Invoke(account, info);
        }

        private void Rpc_OnEffectOrderChanged(BrokerAccount account, OrderInfo info)
        {
            if (account == null) return;
            lock (_sync)
            {
                // Unlike OrderDataChanged, this push neither marks the account as order-inited nor
                // resyncs quote subscriptions, and a null info is simply forwarded.
                if (info != null) UpsertOrder(account, info);
            }
            OnEffectOrderChanged?.Invoke(account, info);
        }

        private void Rpc_TransactionOrderDataChanged(BrokerAccount account, OrderInfo order, TransactionInfo trans)
        {
            if (account == null) return;
            lock (_sync)
            {
                // The order and its fill are applied under one lock, so a query never sees the
                // fill without the matching order update.
                if (order != null) UpsertOrder(account, order);
                if (trans != null) PrependTransaction(account, trans);
            }
            TransactionOrderDataChanged?.Invoke(account, order, trans);
        }

        private void Rpc_PositionUpdatedNotify(BrokerAccount account, List<PositionInfo> list)
        {
            if (account == null) { LogHelper.Trade.LogWarn("BpTradeDataCenterHandler.Rpc_PositionUpdatedNotify account is null"); return; }
            lock (_sync)
            {
                // A null list is cached as an empty list, but the event still forwards the
                // original null.
                _positions[account] = list ?? new List<PositionInfo>();
                _positionInited.Add(account);
            }
            LogHelper.Trade.LogInfo($"BpTradeDataCenterHandler.Rpc_PositionUpdatedNotify account={account.AccountID} count={list?.Count} inited={_positionInited.Count}");
            // 持仓更新可能引入新品种（新开仓/移仓）→ 自动同步行情订阅（本地缓存）
            ResyncQuoteSubscriptions();
            PositionUpdatedNotify?.Invoke(account, list);
        }

        private void Rpc_PositionProfitUpdated(string symbol, List<PositionInfo> list)
        {
            lock (_sync)
            {
                // The symbol argument is not used for caching. Each position is filed under its
                // own BrokerAccount and merged by UpsertPosition, with no inited flag and no quote
                // resync.
                if (list != null)
                    foreach (var pos in list) UpsertPosition(pos);
            }
            LogHelper.Trade.LogInfo($"BpTradeDataCenterHandler.Rpc_PositionProfitUpdated symbol={symbol} count={list?.Count}");
            PositionProfitUpdated?.Invoke(symbol, list);
        }

        private void Rpc_PositionDetailUpdatedNotify(BrokerAccount account, List<PositionDetail> list)
        {
            if (account == null) { LogHelper.Trade.LogWarn("BpTradeDataCenterHandler.Rpc_PositionDetailUpdatedNotify account is null"); return; }
            lock (_sync)
            {
                // Same replace-whole rule as positions: a null list becomes empty.
                _details[account] = list ?? new List<PositionDetail>();
                _detailInited.Add(account);
            }
            LogHelper.Trade.LogInfo($"BpTradeDataCenterHandler.Rpc_PositionDetailUpdatedNotify account={account.AccountID} count={list?.Count}");
            PositionDetailUpdatedNotify?.Invoke(account, list);
        }

        private void Rpc_PositionDollarGreekUpdated(List<PositionInfo> list)
        {
            lock (_sync)
            {
                // Greek updates merge per position the same way as profit updates.
                if (list != null)
                    foreach (var pos in list) UpsertPosition(pos);
            }
            PositionDollarGreekUpdated?.Invoke(list);
        }

        private void Rpc_TransactionDataChanged(BrokerAccount account, TransactionInfo trans)
        {
            if (account == null) return;
            // As with orders, a null fill means "refetch everything" and is forwarded only by the
            // queued job.
            bool isBulkRefreshLike = trans == null;
            lock (_sync)
            {
                if (trans != null) PrependTransaction(account, trans);
                _transactionInited.Add(account);
            }
            if (isBulkRefreshLike)
            {
                EnqueueBulkTransactionRefresh(account);
                return;
            }
            TransactionDataChanged?.Invoke(account, trans);
        }

        #endregion

        #region 本地缓存 Upsert 工具

        /// <summary>
        /// Caller must hold _sync. Orders with an empty OrderID are dropped. A running bulk fetch
        /// for the account also gets the order recorded, so it can be applied again over the
        /// fetched list.
        /// </summary>
        private void UpsertOrder(BrokerAccount account, OrderInfo info)
        {
            if (info == null || string.IsNullOrEmpty(info.OrderID)) return;
            if (!_orders.TryGetValue(account, out var dict)) { dict = new Dictionary<string, OrderInfo>(); _orders[account] = dict; }
            dict[info.OrderID] = info; // 直接对齐服务端推送
            if (_ordersPushedDuringFetch.TryGetValue(account, out var pending)) pending[info.OrderID] = info;
        }

        /// <summary>
        /// Caller must hold _sync. It replaces the first entry with the same Symbol, PosSide and
        /// ProductClass, and otherwise appends. Example: cache [X Long, X Short] plus update X
        /// Short gives [X Long, X Short'], while Y Long is appended at the end.
        /// </summary>
        private void UpsertPosition(PositionInfo updated)
        {
            if (updated == null || updated.BrokerAccount == null) return;
            if (!_positions.TryGetValue(updated.BrokerAccount, out var list)) { list = new List<PositionInfo>(); _positions[updated.BrokerAccount] = list; }
            for (int i = 0; i < list.Count; i++)
            {
                var p = list[i];
                if (p.Symbol == updated.Symbol && p.PosSide == updated.PosSide && p.ProductClass == updated.ProductClass)
                {
                    list[i] = updated; // 服务端推送的即终态
                    return;
                }
            }
            list.Add(updated);
        }

        /// <summary>
        /// Caller must hold _sync. The fill is recorded in a pending fetch buffer before the dedup,
        /// so the buffer may hold repeats, and these pass through the same dedup when replayed.
        /// Example: [E2/Buy, E1/Buy] plus E1/Buy replaces index 1, while E3/Sell goes to index 0.
        /// </summary>
        private void PrependTransaction(BrokerAccount account, TransactionInfo trans)
        {
            if (trans == null) return;
            if (_transPushedDuringFetch.TryGetValue(account, out var pendingTrans)) pendingTrans.Add(trans);
            if (!_transactions.TryGetValue(account, out var list)) { list = new List<TransactionInfo>(); _transactions[account] = list; }
            // 去重（相同 ExecutionID 与 OrderSide）：替换而非追加
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ExecutionID == trans.ExecutionID && list[i].OrderSide == trans.OrderSide)
                {
                    list[i] = trans;
                    return;
                }
            }
            list.Insert(0, trans);
        }

        #endregion

        #region BulkRefresh 入队（异步队列，消息线程不阻塞）

        /// <summary>
        /// Only queues the job. The job opens a pending buffer, fetches outside the lock, then
        /// merges the fetched orders with the pushes that arrived meanwhile.
        /// </summary>
        private void EnqueueBulkOrderRefresh(BrokerAccount account)
        {
            try
            {
                _bulkRefreshQueue.Add(() =>
                {
                    // The buffer is created before the fetch starts, so every push from this point
                    // goes to both the live cache and the buffer.
                    lock (_sync) _ordersPushedDuringFetch[account] = new Dictionary<string, OrderInfo>();
                    // The remote call runs outside _sync, so push handlers are not blocked while
                    // it is in progress.
                    var list = _rpc.GetOrderInfos(account);
                    lock (_sync)
                    {
                        var dict = new Dictionary<string, OrderInfo>();
                        if (list != null)
                            foreach (var o in list) if (o != null && !string.IsNullOrEmpty(o.OrderID)) dict[o.OrderID] = o;
                        // Pushed orders win over fetched ones with the same id. Example: fetched
                        // {A:v1, B} and pushed {A:v2} give {A:v2, B}.
                        if (_ordersPushedDuringFetch.TryGetValue(account, out var pushed))
                        {
                            foreach (var kv in pushed) dict[kv.Key] = kv.Value;
                            _ordersPushedDuringFetch.Remove(account);
                        }
                        // Replaces the whole dictionary; only orders pushed while the fetch ran are
                        // kept on top. Orders cached earlier but missing from the fetched list are
                        // dropped, and a null list leaves the account with only those pushed orders.
                        _orders[account] = dict;
                        _orderInited.Add(account);
                    }
                    // BulkRefresh 代表订单集合整体变化，需重同步行情订阅
                    ResyncQuoteSubscriptions();
                    // 无 info 的批量信号
                    OrderDataChanged?.Invoke(account, null);
                });
            }
            catch (InvalidOperationException) { /* 队列已关闭 */ }
        }

        private void EnqueueBulkTransactionRefresh(BrokerAccount account)
        {
            try
            {
                // Same pattern as the order refresh. The fetched list replaces the cached one,
                // fills pushed during the fetch are applied again on top, and a null list becomes empty.
                _bulkRefreshQueue.Add(() =>
                {
                    // Opens the buffer before the fetch, as in the order refresh.
                    lock (_sync) _transPushedDuringFetch[account] = new List<TransactionInfo>();
                    // Fetched outside _sync so fill pushes keep flowing into the buffer.
                    var list = _rpc.GetTransactionInfos(account);
                    lock (_sync)
                    {
                        // The returned list is stored as is and is changed in place by later
                        // pushes.
                        _transactions[account] = list ?? new List<TransactionInfo>();
                        if (_transPushedDuringFetch.TryGetValue(account, out var pushed))
                        {
                            // Removed before replaying. If it stayed, PrependTransaction would add
                            // each replayed fill to the same list being enumerated, and the
                            // foreach would throw.
                            _transPushedDuringFetch.Remove(account);
                            foreach (var t in pushed) PrependTransaction(account, t);
                        }
                        _transactionInited.Add(account);
                    }
                    // Raised on the pump thread. Fill refreshes do not resync quotes.
                    TransactionDataChanged?.Invoke(account, null);
                });
            }
            catch (InvalidOperationException) { /* 队列已关闭 */ }
        }

        /// <summary>
        /// Runs jobs one at a time in FIFO order on one thread, so refreshes never overlap. An
        /// exception from a job, including a failed fetch, is swallowed and the pump moves on to
        /// the next job.
        /// </summary>
        private void BulkRefreshPump()
        {
            try
            {
                // Ends when the queue is completed and drained, or when _cts is cancelled, which
                // throws OperationCanceledException. Dispose does both, so jobs still queued may
                // never run.
                foreach (var action in _bulkRefreshQueue.GetConsumingEnumerable(_cts.Token))
                {
                    try { action(); }
                    catch { /* 单项错误不影响队列 */ }
                }
            }
            catch (OperationCanceledException) { /* 正常退出 */ }
        }

        #endregion

        #region 行情订阅自动维持

        /// <summary>
        /// 释放连接：先关闭代理，再释放本对象。
        /// </summary>
        public void Close()
        {
            // Dispose runs even if closing the proxy throws.
            try { _rpc.Close(); }
            finally { Dispose(); }
        }

        public void Dispose()
        {
            if (Interlocked.Exchange(ref _disposed, 1) != 0) return;
            // Each step has its own try, so a failure in one does not skip the rest. This call
            // drops every quote subscription made under the request id.
            try { QuoteManager.Instance.QuoteRequestUnSub(_quoteSubRequestId); } catch { }
            try { _bulkRefreshQueue.CompleteAdding(); } catch { }
            try { _cts.Cancel(); } catch { }
        }

        /// <summary>
        /// 依据本地缓存的订单 + 持仓收集所有需要的行情品种，与已订阅集合求 diff 后下发订阅/退订。
        /// </summary>
        private void ResyncQuoteSubscriptions()
        {
            // Computed before taking _quoteSubLock. CollectNeededSymbols takes _sync, and every
            // caller calls this outside _sync, so the two locks are never held together.
            var needed = CollectNeededSymbols();
            List<Code_F> toSub = new();
            List<string> toUnSub = new();
            lock (_quoteSubLock)
            {
                // Example: subscribed {A,B} and needed {B,C} give toSub [C] and toUnSub [A], and
                // afterwards _subscribedSymbols is {B,C}.
                foreach (var s in needed)
                    if (!_subscribedSymbols.Contains(s)) toSub.Add(new Code_F(s));
                foreach (var s in _subscribedSymbols)
                    if (!needed.Contains(s)) toUnSub.Add(s);
                // An unchanged set makes no quote calls.
                if (toSub.Count == 0 && toUnSub.Count == 0) return;
                // 先更新内存状态再发订阅，避免并发时二次触发
                _subscribedSymbols.Clear();
                foreach (var s in needed) _subscribedSymbols.Add(s);
            }
            // The quote calls run outside the lock. Exceptions are logged and not rethrown, and by
            // this point _subscribedSymbols already holds the needed set.
            try
            {
                if (toSub.Count > 0)
                {
                    QuoteManager.Instance.QuoteRequestSub(_quoteSubRequestId, toSub);
                    LogHelper.Quote.LogInfo($"BpTradeDataCenterHandler resync quote sub +{toSub.Count} -{toUnSub.Count} total={needed.Count}");
                }
                foreach (var s in toUnSub)
                    QuoteManager.Instance.QuoteRequestUnSub(_quoteSubRequestId, s);
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("ResyncQuoteSubscriptions failed: " + ex);
            }
        }

        /// <summary>
        /// 从本地缓存收集持仓及未完成订单涉及的品种，组合/价差合约再加入其标的合约品种。
        /// </summary>
        private HashSet<string> CollectNeededSymbols()
        {
            // Symbols are copied under _sync, and contract parsing happens outside it.
            var raw = new List<string>();
            lock (_sync)
            {
                foreach (var kv in _positions.Values)
                {
                    if (kv == null) continue;
                    // Positions of every account count, whatever their state; orders count only
                    // while IsOpen() is true.
                    foreach (var p in new List<PositionInfo>(kv))
                        if (p != null && !string.IsNullOrEmpty(p.Symbol)) raw.Add(p.Symbol);
                }
                foreach (var kv in _orders.Values)
                {
                    if (kv == null) continue;
                    foreach (var o in new List<OrderInfo>(kv.Values))
                        if (o != null && o.IsOpen() && !string.IsNullOrEmpty(o.Symbol)) raw.Add(o.Symbol);
                }
            }

            // The ordinal set removes duplicates across accounts and between positions and orders.
            var symbols = new HashSet<string>(StringComparer.Ordinal);
            foreach (var s in raw) AddQuoteSymbols(symbols, s);
            return symbols;
        }

        /// <summary>
        /// 加入品种本身；组合/价差合约再加入 TargetContract.InstrumentId。
        /// </summary>
        private void AddQuoteSymbols(HashSet<string> symbols, string symbol)
        {
            if (string.IsNullOrEmpty(symbol)) return;
            symbols.Add(symbol);
            var contract = new Code_F(symbol);
            // For combination and spread contracts, the valid TargetContract's InstrumentId is
            // added too, so quotes for both the composite and its target are subscribed.
            if (contract.ProductClass == ProductClass.Combination || contract.ProductClass == ProductClass.Spread)
            {
                if (contract.TargetContract != null
                    && !contract.TargetContract.IsBad
                    && !string.IsNullOrEmpty(contract.TargetContract.InstrumentId))
                {
                    symbols.Add(contract.TargetContract.InstrumentId);
                }
            }
        }

        #endregion

        #region 查询（本地缓存）

        /// <summary>
        /// A null or unknown account gives a new AssetInfo rather than null. A cached asset is
        /// returned as is, not deep-copied like the other queries.
        /// </summary>
        public AssetInfo GetAssetInfo(BrokerAccount account)
        {
            if (account == null) return new AssetInfo();
            lock (_sync)
            {
                if (_assets.TryGetValue(account, out AssetInfo info))
                    return info;
            }
            return new AssetInfo();
        }

        /// <summary>
        /// Accounts without a cached asset are skipped, so the result can be shorter than the input
        /// and does not line up with it by index.
        /// </summary>
        public List<AssetInfo> GetAssetInfos(List<BrokerAccount> accounts)
        {
            var list = new List<AssetInfo>();
            if (accounts == null) return list;
            lock (_sync)
            {
                foreach (var a in accounts)
                    if (a != null && _assets.TryGetValue(a, out var info)) list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// Each order is DeepCopy'd under the lock, so callers can change the results without
        /// touching the cache.
        /// </summary>
        public List<OrderInfo> GetOrderInfos(BrokerAccount account)
        {
            var list = new List<OrderInfo>();
            if (account == null) return list;
            lock (_sync)
            {
                if (_orders.TryGetValue(account, out var dict))
                    foreach (var o in new List<OrderInfo>(dict.Values)) list.Add(o.DeepCopy());
            }
            return list;
        }

        /// <summary>
        /// Each account is read under its own lock, so the combined list is not one consistent
        /// snapshot across accounts.
        /// </summary>
        public List<OrderInfo> GetOrderInfos(List<BrokerAccount> accounts)
        {
            var list = new List<OrderInfo>();
            if (accounts == null) return list;
            foreach (var a in accounts) list.AddRange(GetOrderInfos(a));
            return list;
        }

        /// <summary>
        /// Filters the deep copies, so only open orders come back.
        /// </summary>
        public List<OrderInfo> GetOpenOrderInfos(BrokerAccount account)
            => GetOrderInfos(account).FindAll(x => x.IsOpen());

        public List<PositionInfo> GetPositionInfos(BrokerAccount account)
        {
            var list = new List<PositionInfo>();
            if (account == null) return list;
            lock (_sync)
            {
                // Logs whether the account has a cached position list. An account that has been
                // cached with an empty list counts as found.
                if (_positions.TryGetValue(account, out var pl))
                {
                    foreach (var p in new List<PositionInfo>(pl)) list.Add(p.DeepCopy());
                    LogHelper.Trade.LogInfo($"BpTradeDataCenterHandler.GetPositionInfos account={account.AccountID} found={list.Count}");
                }
                else
                {
                    LogHelper.Trade.LogWarn($"BpTradeDataCenterHandler.GetPositionInfos account={account.AccountID} NOT FOUND in cache");
                }
            }
            return list;
        }

        public List<PositionInfo> GetPositionInfos(List<BrokerAccount> accounts)
        {
            var list = new List<PositionInfo>();
            if (accounts == null) return list;
            foreach (var a in accounts) list.AddRange(GetPositionInfos(a));
            return list;
        }

        public List<PositionDetail> GetPositionDetail(BrokerAccount account)
        {
            var list = new List<PositionDetail>();
            if (account == null) return list;
            lock (_sync)
            {
                if (_details.TryGetValue(account, out var dl))
                    foreach (var d in new List<PositionDetail>(dl)) list.Add(d.DeepCopy());
            }
            return list;
        }

        public List<PositionDetail> GetPositionDetail(List<BrokerAccount> accounts)
        {
            var list = new List<PositionDetail>();
            if (accounts == null) return list;
            foreach (var a in accounts) list.AddRange(GetPositionDetail(a));
            return list;
        }

        /// <summary>
        /// Returned newest first, in cache order.
        /// </summary>
        public List<TransactionInfo> GetTransactionInfos(BrokerAccount account)
        {
            var list = new List<TransactionInfo>();
            if (account == null) return list;
            lock (_sync)
            {
                if (_transactions.TryGetValue(account, out var tl))
                    foreach (var t in new List<TransactionInfo>(tl)) list.Add(t.DeepCopy());
            }
            return list;
        }

        public List<TransactionInfo> GetTransactionInfos(List<BrokerAccount> accounts)
        {
            var list = new List<TransactionInfo>();
            if (accounts == null) return list;
            foreach (var a in accounts) list.AddRange(GetTransactionInfos(a));
            return list;
        }

        /// <summary>
        /// True once any order push, including a null bulk signal, or a completed bulk refresh has
        /// been seen for the account.
        /// </summary>
        public bool AccountOrderDataCenterInited(BrokerAccount account)
        {
            if (account == null) return false;
            lock (_sync)
                return _orderInited.Contains(account);
        }

        #endregion

        #region 请求（转发服务端）

        /// <summary>
        /// The request methods only forward; the data comes back later through pushed events, and a
        /// null account completes at once without a call.
        /// </summary>
        public Task RequestAssetInfo(BrokerAccount account, string source, bool init = false)
        {
            if (account == null) return Task.CompletedTask;
            return _rpc.RequestAssetInfo(account, source, init);
        }

        public Task RequestOrderInfo(BrokerAccount account, string source, bool init = false)
        {
            if (account == null) return Task.CompletedTask;
            return _rpc.RequestOrderInfo(account, source, init);
        }

        public Task RequestPositionInfos(BrokerAccount account, string source, bool requestAsset, bool requestArbitrage, bool init = false)
        {
            if (account == null) return Task.CompletedTask;
            return _rpc.RequestPositionInfos(account, source, requestAsset, requestArbitrage, init);
        }

        public Task RequestPositionInfos(BrokerAccount account, string source, bool requestArbitrage = false)
        {
            if (account == null) return Task.CompletedTask;
            return _rpc.RequestPositionInfos(account, source, requestArbitrage);
        }

        public Task RequestTransactionInfos(BrokerAccount account, string source, bool init = false)
        {
            if (account == null) return Task.CompletedTask;
            return _rpc.RequestTransactionInfos(account, source, init);
        }

        #endregion

        #region 辅助

        /// <summary>
        /// Requests positions only if no position push has been seen for the account, awaits that
        /// request, then reads the cache. If the push has not arrived by then, the result can be
        /// empty.
        /// </summary>
        public async Task<List<PositionInfo>> GetAndRequestPositionInfos(BrokerAccount account)
        {
            if (account == null) return new List<PositionInfo>();
            bool inited;
            lock (_sync) inited = _positionInited.Contains(account);
            if (!inited)
                await RequestPositionInfos(account, "BpTradeDataCenterHandler.GetAndRequest", false).ConfigureAwait(false);
            return GetPositionInfos(account);
        }

        /// <summary>
        /// Forwarded without the null-account check the request methods apply.
        /// </summary>
        public void UpdateAssetInfo(BrokerAccount account, List<PositionInfo> positionInfos)
        {
            // 转发服务端计算
            _rpc.UpdateAssetInfo(account, positionInfos);
        }

        public Task UpdatePositionDetails(BrokerAccount account)
        {
            // 由服务端聚合持仓明细并推送；本端监听 PositionDetailUpdatedNotify 更新缓存
            return _rpc.UpdatePositionDetails(account);
        }

        /// <summary>
        /// 客户端不做处理。
        /// </summary>
        public void UpdateDetailProfitByQuote(string symbol)
        {
        }

        #endregion
    }
}
