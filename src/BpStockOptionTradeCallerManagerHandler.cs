/*
 * Wraps a named-pipe proxy to the stock-option trade caller manager and caches its read results
 * in-process behind one lock. Each cached read saves a generation number and answers from the
 * cache on a hit. On a miss it calls the proxy outside the lock and stores the answer only if the
 * generation has not changed meanwhile. Writes go to the proxy and then invalidate, and the
 * proxy's change events invalidate before being re-raised to this object's subscribers.
 * BrokerAccount values are copied when stored and when returned, so callers never hold a cached
 * instance.
 */
using Flight.Base;
using Hevo.Interface;
using Hevo.Util.IPC;
using System;
using System.Collections.Generic;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// 股期 Caller 管理客戶端快取。
    /// </summary>
    public class BpStockOptionTradeCallerManagerHandler : IStockOptionTradeCallerManagerService
    {
        /// <summary>
        /// The proxy that every call reaches on a cache miss; it is created once in the constructor
        /// and never replaced.
        /// </summary>
        private readonly IStockOptionTradeCallerManagerService _rpc;
        /// <summary>
        /// Guards the generation counter and every cache field below; no proxy call is made while
        /// it is held.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Incremented by every invalidation; a read that started under an older value returns its
        /// result without caching it.
        /// </summary>
        private int _generation;
        /// <summary>
        /// Keyed by account identity plus member, it holds negative as well as positive answers and
        /// is filled by both Get and ExistTradeCallers.
        /// </summary>
        private readonly Dictionary<CallerCacheKey, bool> _existCache = new Dictionary<CallerCacheKey, bool>();
        private readonly Dictionary<CallerCacheKey, ITradeCaller> _callerCache = new Dictionary<CallerCacheKey, ITradeCaller>();
        private readonly Dictionary<string, BrokerAccount> _stockBrokerAccountCache = new Dictionary<string, BrokerAccount>();
        /// <summary>
        /// A separate flag is needed because zero is a valid count, so the count alone cannot mark
        /// an empty cache.
        /// </summary>
        private bool _hasTradeCallersCount;
        private int _tradeCallersCount;
        /// <summary>
        /// The flag lets a null main account be cached as a real answer rather than refetched each
        /// time.
        /// </summary>
        private bool _hasMainBrokerAccount;
        private BrokerAccount _mainBrokerAccount;

        public BpStockOptionTradeCallerManagerHandler()
        {
            _rpc = ServiceProxy<IStockOptionTradeCallerManagerService>.Create(
                typeof(IStockOptionTradeCallerManagerService).AssemblyQualifiedName,
                IPCDataType.NamedPipes,
                3000);
            // Both handlers update or clear the local caches before re-raising the event, so
            // subscribers that read back see current data.
            _rpc.StockOptionMainTraderChanged += Rpc_StockOptionMainTraderChanged;//委托转发就行
            _rpc.StockOptionTraderChanged += Rpc_StockOptionTraderChanged;
        }

        public event Action<BrokerAccount> StockOptionMainTraderChanged;
        public event Action<BrokerAccount, bool> StockOptionTraderChanged;

        /// <summary>
        /// A null account maps to the empty-string key, so all null lookups share one entry.
        /// Example: a read saves generation 4, a trader-change event bumps it to 5 during the proxy
        /// call, and the fetched value is returned but not stored.
        /// </summary>
        public BrokerAccount GetStockBrokerAccount(BrokerAccount brokerAccount)
        {
            string accountKey = GetAccountKey(brokerAccount);
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_stockBrokerAccountCache.TryGetValue(accountKey, out BrokerAccount cached))
                {
                    // Returns a copy so that a caller editing the result cannot alter the cached
                    // entry.
                    return Copy(cached);
                }
            }

            BrokerAccount value = _rpc.GetStockBrokerAccount(brokerAccount);
            lock (_sync)
            {
                if (generation == _generation)
                {
                    // The cache keeps its own copy, separate from the one returned to the caller.
                    _stockBrokerAccountCache[accountKey] = Copy(value);
                }
            }

            return Copy(value);
        }

        public int GetTradeCallersCount()
        {
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_hasTradeCallersCount)
                {
                    return _tradeCallersCount;
                }
            }

            int value = _rpc.GetTradeCallersCount();
            lock (_sync)
            {
                if (generation == _generation)
                {
                    _tradeCallersCount = value;
                    _hasTradeCallersCount = true;
                }
            }

            return value;
        }

        // Counter 不快取，每次都走 Sky。
        public Counter GetCurrentCounter()
        {
            return _rpc.GetCurrentCounter();
        }

        /// <summary>
        /// Each remove always invalidates everything, whatever the proxy did.
        /// </summary>
        public void RemoveAllMainTradeCaller()
        {
            _rpc.RemoveAllMainTradeCaller();
            Invalidate();
        }

        public void RemoveStockLink(BrokerAccount account)
        {
            _rpc.RemoveStockLink(account);
            Invalidate();
        }

        public bool RemoveTradeCaller(BrokerAccount account, UseTraderMember member, bool disposeImmediately = false)
        {
            // Invalidation happens even when the proxy returns false.
            bool value = _rpc.RemoveTradeCaller(account, member, disposeImmediately);
            Invalidate();
            return value;
        }

        public BrokerAccount GetMainBrokerAccount()
        {
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_hasMainBrokerAccount)
                {
                    return Copy(_mainBrokerAccount);
                }
            }

            BrokerAccount value = _rpc.GetMainBrokerAccount();
            lock (_sync)
            {
                if (generation == _generation)
                {
                    _mainBrokerAccount = Copy(value);
                    _hasMainBrokerAccount = true;
                }
            }

            return Copy(value);
        }

        /// <summary>
        /// A cached false from the existence map returns null without a proxy call. A cached true
        /// with no cached caller, as ExistTradeCallers leaves it, falls through to the proxy.
        /// Cached callers are returned as the same instance, not copied.
        /// </summary>
        public ITradeCaller Get(BrokerAccount account, UseTraderMember useTraderMember)
        {
            var key = new CallerCacheKey(account, useTraderMember);
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_existCache.TryGetValue(key, out bool exist) && !exist)
                {
                    return null;
                }
                if (_callerCache.TryGetValue(key, out ITradeCaller cachedCaller))
                {
                    return cachedCaller;
                }
            }

            ITradeCaller value = _rpc.Get(account, useTraderMember);
            lock (_sync)
            {
                // An invalidation during the call means the result may already be outdated, so it
                // is returned without being written back.
                if (generation != _generation)
                {
                    return value;
                }
                // Records existence either way; a null result also removes any caller still stored
                // under this key.
                _existCache[key] = value != null;
                if (value != null)
                {
                    _callerCache[key] = value;
                }
                else
                {
                    _callerCache.Remove(key);
                }
            }

            return value;
        }

        public ITradeCaller Get(BrokerAccount account)
        {
            // Uses the key for UseTraderMember.All, so it shares cache entries with explicit All
            // lookups.
            return Get(account, UseTraderMember.All);
        }

        public ResultInfo AddTradeCaller(ITradeCaller trade)
        {
            ResultInfo value = _rpc.AddTradeCaller(trade);
            // A null result counts as success, so the caches are cleared in that case too.
            if (value == null || !value.IsError)
            {
                Invalidate();
            }

            return value;
        }

        public void SetMainAccount(BrokerAccount account, bool isRefreshData = false)
        {
            _rpc.SetMainAccount(account, isRefreshData);
            // Only the main-account entry is dropped, but the bumped generation still stops every
            // read that is in flight from storing its result.
            InvalidateMain();
        }

        public bool ExistTradeCallers(BrokerAccount account, UseTraderMember useTraderMember = UseTraderMember.All)
        {
            var key = new CallerCacheKey(account, useTraderMember);
            int generation;
            lock (_sync)
            {
                generation = _generation;
                // Entries written by Get are reused here, so after a successful Get this answers
                // true without a proxy call.
                if (_existCache.TryGetValue(key, out bool cachedValue))
                {
                    return cachedValue;
                }
            }

            bool value = _rpc.ExistTradeCallers(account, useTraderMember);
            lock (_sync)
            {
                if (generation == _generation)
                {
                    _existCache[key] = value;
                }
            }

            return value;
        }

        /// <summary>
        /// Bumps the generation so that reads in flight do not store, then seeds the main account
        /// from the pushed value instead of clearing it; the other caches are left as they are.
        /// Subscribers receive the original instance, and the event is raised outside the lock.
        /// </summary>
        private void Rpc_StockOptionMainTraderChanged(BrokerAccount account)
        {
            lock (_sync)
            {
                _generation++;
                _mainBrokerAccount = Copy(account);
                _hasMainBrokerAccount = true;
            }

            StockOptionMainTraderChanged?.Invoke(account);
        }

        /// <summary>
        /// Any trader add or remove clears all caches before the event is re-raised.
        /// </summary>
        private void Rpc_StockOptionTraderChanged(BrokerAccount account, bool isAdd)
        {
            Invalidate();
            StockOptionTraderChanged?.Invoke(account, isAdd);
        }

        private void InvalidateMain()
        {
            lock (_sync)
            {
                _generation++;
                _hasMainBrokerAccount = false;
                _mainBrokerAccount = null;
            }
        }

        private void Invalidate()
        {
            lock (_sync)
            {
                _generation++;
                _existCache.Clear();
                _callerCache.Clear();
                _stockBrokerAccountCache.Clear();
                _hasTradeCallersCount = false;
                _tradeCallersCount = 0;
                _hasMainBrokerAccount = false;
                _mainBrokerAccount = null;
            }
        }

        private static string GetAccountKey(BrokerAccount brokerAccount)
        {
            return brokerAccount?.GetUniqueAccountID() ?? string.Empty;
        }

        /// <summary>
        /// Only these six fields are set on the new instance; a null input gives null.
        /// </summary>
        private static BrokerAccount Copy(BrokerAccount account)
        {
            if (account == null)
            {
                return null;
            }

            return new BrokerAccount
            {
                AccountID = account.AccountID,
                CompanyID = account.CompanyID,
                CounterID = account.CounterID,
                Password = account.Password,
                PIN = account.PIN,
                ApiID = account.ApiID
            };
        }

        /// <summary>
        /// Builds a key from the GetUniqueAccountID result and the member, with value equality, so
        /// two distinct BrokerAccount objects with the same ID map to one entry.
        /// </summary>
        private readonly struct CallerCacheKey : IEquatable<CallerCacheKey>
        {
            private readonly string _accountKey;
            private readonly UseTraderMember _useTraderMember;

            public CallerCacheKey(BrokerAccount account, UseTraderMember useTraderMember)
            {
                _accountKey = account?.GetUniqueAccountID() ?? string.Empty;
                _useTraderMember = useTraderMember;
            }

            public bool Equals(CallerCacheKey other)
            {
                return _accountKey == other._accountKey && _useTraderMember == other._useTraderMember;
            }

            public override bool Equals(object obj)
            {
                return obj is CallerCacheKey other && Equals(other);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(_accountKey, _useTraderMember);
            }
        }
    }
}
