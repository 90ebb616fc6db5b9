/*
 * Caches answers from an IPC proxy of the trade-caller manager service so repeated reads do not
 * each cross the process boundary. Every read checks its cache under _sync, and on a miss calls
 * the proxy outside the lock. It stores the result only if _generation has not moved in the
 * meantime. Mutating calls and remote change events bump _generation and drop the cached state
 * they affect. BrokerAccount values are copied in and out so no caller holds a reference into the
 * cache.
 */
using Flight.Base;
using Hevo.Interface;
using Hevo.Util.IPC;
using System;
using System.Collections.Generic;
using Ths.Sdk;

namespace Product.FuturePro
{
    public partial class BpTradeCallerManagerHandler : ITradeCallerManagerService
    {
        /// <summary>
        /// Key for the caller and existence caches, built from the account's unique ID plus the
        /// member choice; a null account maps to string.Empty, so all null accounts share one key
        /// per member value.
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
                return _accountKey == other._accountKey
                    && _useTraderMember == other._useTraderMember;
            }

            public override bool Equals(object obj)
            {
                return obj is CallerCacheKey other && Equals(other);
            }

            public override int GetHashCode()
            {
                // Combines the same two fields Equals compares, so equal keys always hash alike.
                return HashCode.Combine(_accountKey, _useTraderMember);
            }
        }


        private readonly object _sync = new object();
        /// <summary>
        /// Bumped by every invalidation. Readers snapshot it before the remote call and store only
        /// if it is unchanged. Example: a reader snapshots 5, Invalidate runs during the call and
        /// sets 6, and the reader returns its answer but does not cache it.
        /// </summary>
        private int _generation;
        private readonly ITradeCallerManagerService _rpc;
        /// <summary>
        /// Shared by Get (keyed with UseTraderMember.All) and GetExists, so a Get result also
        /// answers ExistTradeCallers for All, and vice versa.
        /// </summary>
        private readonly Dictionary<CallerCacheKey, bool> _existCache = new Dictionary<CallerCacheKey, bool>();

        private readonly Dictionary<CallerCacheKey, ITradeCaller> _callerCache = new Dictionary<CallerCacheKey, ITradeCaller>();

        /// <summary>
        /// Separate flag because 0 is a valid cached count.
        /// </summary>
        private bool _hasTradeCallersCount;
        private int _tradeCallersCount;

        /// <summary>
        /// Separate flag because a null main account is a valid cached answer; _mainBrokerAccounts
        /// instead uses null to mean "not cached".
        /// </summary>
        private bool _hasMainBrokerAccount;
        private BrokerAccount _mainBrokerAccount;
        private List<BrokerAccount> _mainBrokerAccounts;

        public event Action<BrokerAccount> MainTraderChanged;
        public event Action<BrokerAccount, bool> TraderChanged;

        public BpTradeCallerManagerHandler()
        {
            _rpc = ServiceProxy<ITradeCallerManagerService>.Create(
                typeof(ITradeCallerManagerService).AssemblyQualifiedName,
                IPCDataType.Json,
                3000);

            // Remote change notifications drive cache invalidation here, besides being re-raised
            // to local subscribers.
            _rpc.MainTraderChanged += Rpc_MainTraderChanged;
            _rpc.TraderChanged += Rpc_TraderChanged;
        }

        public int GetTradeCallersCount()
        {
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_hasTradeCallersCount)
                    return _tradeCallersCount;
            }

            // Called outside the lock so a slow remote call does not block other readers; two
            // threads that both miss will both call the service.
            var count = _rpc.GetTradeCallersCount();

            lock (_sync)
            {
                if (generation == _generation)
                {
                    _tradeCallersCount = count;
                    _hasTradeCallersCount = true;
                }
            }

            return count;
        }

        public BrokerAccount GetMainBrokerAccount()
        {
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_hasMainBrokerAccount)
                    return Copy(_mainBrokerAccount);
            }

            var account = _rpc.GetMainBrokerAccount();

            lock (_sync)
            {
                if (generation == _generation)
                {
                    _mainBrokerAccount = Copy(account);
                    _hasMainBrokerAccount = true;
                }
            }

            // Returns a fresh copy even on a miss, so the returned object is never the cached
            // instance.
            return Copy(account);
        }

        /// <inheritdoc />
        public BrokerAccount GetMainBrokerAccount(BrokerAccount account)
        {
            // Derived from the cached caller's own BrokerAccount; null when no caller exists.
            return Get(account)?.BrokerAccount;
        }

        /// <summary>
        /// The caller signed in for <paramref name="account"/> (all members). A cached "does not
        /// exist" answer returns null without asking the service; a caller is cached and returned
        /// as the same instance.
        /// </summary>
        public ITradeCaller Get(BrokerAccount account)
        {
            var key = new CallerCacheKey(account, UseTraderMember.All);
            int generation;
            lock (_sync)
            {
                generation = _generation;
                // A cached "false" short-circuits to null. A cached "true" without a caller entry,
                // written by GetExists, still falls through to the remote call.
                if (_existCache.TryGetValue(key, out var exists) && !exists)
                    return null;
                if (_callerCache.TryGetValue(key, out var cached))
                    return cached;
            }

            var caller = _rpc.Get(account);
            lock (_sync)
            {
                if (generation == _generation)
                {
                    // Records existence alongside the caller, so a later null lookup is answered
                    // from _existCache without a remote call.
                    _existCache[key] = caller != null;
                    if (caller != null)
                        _callerCache[key] = caller;
                    else
                        _callerCache.Remove(key);
                }
            }

            return caller;
        }

        public void SetMainAccount(BrokerAccount account, bool isRefreshData = false)
        {
            _rpc.SetMainAccount(account, isRefreshData);
            // Only main-account state is dropped; caller and existence caches survive a
            // main-account change.
            InvalidateMain();
        }

        public List<BrokerAccount> GetMainBrokerAccounts()
        {
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_mainBrokerAccounts != null)
                    return Copy(_mainBrokerAccounts);
            }

            // A null remote answer becomes an empty list, so the cache holds a non-null value and
            // the next call hits it.
            var accounts = _rpc.GetMainBrokerAccounts() ?? new List<BrokerAccount>();

            lock (_sync)
            {
                if (generation == _generation)
                    _mainBrokerAccounts = Copy(accounts);
            }

            return Copy(accounts);
        }

        public bool ExistTradeCallers(
            BrokerAccount account,
            UseTraderMember useTraderMember = UseTraderMember.Undefine)
        {
            return GetExists(account, useTraderMember);
        }

        public void RemoveAllMainTradeCaller()
        {
            _rpc.RemoveAllMainTradeCaller();
            // Invalidation follows the remote call; if the call throws, the caches are left as
            // they were.
            Invalidate();
        }

        public bool RemoveTradeCaller(BrokerAccount account,
            UseTraderMember member,
            bool disposeImmediately = false)
        {
            var result = _rpc.RemoveTradeCaller(account, member, disposeImmediately);
            Invalidate();
            return result;
        }

        public ResultInfo AddTradeCaller(ITradeCaller trade)
        {
            var result = _rpc.AddTradeCaller(trade);

            // A null result counts as success and also invalidates.
            if (result == null || !result.IsError)
            {
                Invalidate();
            }

            return result;
        }

        private bool GetExists(BrokerAccount account,
            UseTraderMember useTraderMember)
        {
            //期权/股票类账户查 StockOption manager
            if (CompanyCollection.IsStockOptionAccount(account) ||
                CompanyCollection.IsStockAccount(account))
            {
                // Stock and stock-option accounts are answered by the other manager on every call,
                // never cached here.
                return AppService.GetService<IStockOptionTradeCallerManagerService>().ExistTradeCallers(account, useTraderMember);
            }

            var key = new CallerCacheKey(account, useTraderMember);

            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_existCache.TryGetValue(key, out var cached))
                    return cached;
            }

            var exists = _rpc.ExistTradeCallers(account, useTraderMember);

            lock (_sync)
            {
                if (generation == _generation)
                    _existCache[key] = exists;
            }

            return exists;
        }

        private void Rpc_MainTraderChanged(BrokerAccount account)
        {
            lock (_sync)
            {
                // The event carries the new main account, so it is stored directly rather than
                // cleared, while the account list is dropped. The bump stops in-flight reads from
                // overwriting this with older data.
                _generation++;
                _mainBrokerAccount = Copy(account);
                _hasMainBrokerAccount = true;
                _mainBrokerAccounts = null;
            }

            // Raised after _sync is released, so handlers run without holding the lock.
            MainTraderChanged?.Invoke(account);
        }

        private void Rpc_TraderChanged(BrokerAccount account, bool isAdd)
        {
            // Any trader add or remove clears every cache, including the main-account state.
            Invalidate();
            TraderChanged?.Invoke(account, isAdd);
        }

        private void InvalidateMain()
        {
            lock (_sync)
            {
                _generation++;
                _hasMainBrokerAccount = false;
                _mainBrokerAccount = null;
                _mainBrokerAccounts = null;
            }
        }

        private void Invalidate()
        {
            lock (_sync)
            {
                _generation++;
                _existCache.Clear();
                _callerCache.Clear();
                _hasTradeCallersCount = false;
                _tradeCallersCount = 0;
                _hasMainBrokerAccount = false;
                _mainBrokerAccount = null;
                _mainBrokerAccounts = null;
            }
        }

        /// <summary>
        /// Never returns null: a null input yields an empty list, and each element is copied one by
        /// one.
        /// </summary>
        private static List<BrokerAccount> Copy(List<BrokerAccount> accounts)
        {
            var result = new List<BrokerAccount>();

            if (accounts == null)
                return result;

            foreach (var account in accounts)
            {
                result.Add(Copy(account));
            }

            return result;
        }

        /// <summary>
        /// Only these six properties are carried over; any other BrokerAccount state is left at its
        /// default in the copy.
        /// </summary>
        private static BrokerAccount Copy(BrokerAccount account)
        {
            if (account == null)
                return null;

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
    }
}
