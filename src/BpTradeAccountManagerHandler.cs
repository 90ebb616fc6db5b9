/*
 * Caches the trade account service's reads on the client side of a named-pipe proxy, using a
 * generation counter so that a result fetched across an invalidation is returned but not stored.
 * Account name, full name, single account and account-list lookups each have their own dictionary.
 * All four are cleared together, and the generation is bumped, after any successful write and
 * after every pushed account or group change. TradeAccount and BrokerAccount values are copied
 * both when stored and when returned, and lists are rebuilt entry by entry. Login status is not
 * cached here; it is answered by the trade caller manager services.
 */
using Flight.Base;
using Hevo.Interface;
using Hevo.Util.IPC;
using System;
using System.Collections.Generic;
using System.Linq;
using Ths.Sdk;

namespace Product.FuturePro
{
    public class BpTradeAccountManagerHandler : ITradeAccountService
    {
        /// <summary>
        /// The proxy that each cache miss and every write goes through; it is created once and
        /// never replaced.
        /// </summary>
        private readonly ITradeAccountService _rpc;
        private readonly object _sync = new object();
        /// <summary>
        /// Incremented on each invalidation; a read compares it before storing its proxy result.
        /// </summary>
        private int _generation;
        /// <summary>
        /// Keyed by query parameters rather than by account, so one account change can affect many
        /// entries, which is why invalidation clears them all.
        /// </summary>
        private readonly Dictionary<AccountsCacheKey, List<TradeAccount>> _accountsCache = new Dictionary<AccountsCacheKey, List<TradeAccount>>();
        private readonly Dictionary<string, TradeAccount> _accountCache = new Dictionary<string, TradeAccount>();
        /// <summary>
        /// Stores whatever the proxy returns, including null, because TryGetValue still finds a key
        /// whose value is null.
        /// </summary>
        private readonly Dictionary<string, string> _accountNameCache = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _fullAccountNameCache = new Dictionary<string, string>();

        public BpTradeAccountManagerHandler()
        {
            _rpc = ServiceProxy<ITradeAccountService>.Create(
                typeof(ITradeAccountService).AssemblyQualifiedName,
                IPCDataType.NamedPipes,
                3000);
            // The handlers invalidate before forwarding, so subscribers that read back see fresh
            // data.
            _rpc.AccountChanged += Rpc_AccountChanged;
            _rpc.AccountGroupChanged += Rpc_AccountGroupChanged;
        }

        public event Action<TradeAccount, MutliTradeAccountOperate> AccountChanged;
        public event Action<BrokerAccount, string, string> AccountGroupChanged;

        /// <summary>
        /// A null name is cached too: the next call finds the key, returns null and makes no proxy
        /// call. A null account maps to the empty-string key.
        /// </summary>
        public string GetAccountName(BrokerAccount brokerAccount)
        {
            string accountKey = GetAccountKey(brokerAccount);
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_accountNameCache.TryGetValue(accountKey, out string cached))
                {
                    return cached;
                }
            }

            // Called outside the lock so that a slow pipe call does not block other readers.
            string value = _rpc.GetAccountName(brokerAccount);
            lock (_sync)
            {
                // Example: a read saves generation 7, an account change bumps it to 8 mid-call,
                // and the name is returned but not cached.
                if (generation == _generation)
                {
                    _accountNameCache[accountKey] = value;
                }
            }

            return value;
        }

        public string GetFullAccountName(BrokerAccount brokerAccount)
        {
            string accountKey = GetAccountKey(brokerAccount);
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_fullAccountNameCache.TryGetValue(accountKey, out string cached))
                {
                    return cached;
                }
            }

            string value = _rpc.GetFullAccountName(brokerAccount);
            lock (_sync)
            {
                if (generation == _generation)
                {
                    _fullAccountNameCache[accountKey] = value;
                }
            }

            return value;
        }

        /// <summary>
        /// Both the stored entry and the returned value are independent copies, so edits by a
        /// caller do not leak into the cache.
        /// </summary>
        public TradeAccount GetAccount(BrokerAccount brokerAccount)
        {
            string accountKey = GetAccountKey(brokerAccount);
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_accountCache.TryGetValue(accountKey, out TradeAccount cached))
                {
                    return Copy(cached);
                }
            }

            TradeAccount value = _rpc.GetAccount(brokerAccount);
            lock (_sync)
            {
                if (generation == _generation)
                {
                    _accountCache[accountKey] = Copy(value);
                }
            }

            return Copy(value);
        }

        public List<TradeAccount> GetAccounts(TradeGroup group, bool? isChecked = default, bool sortDefault = true)
        {
            // A null group gives a new empty list, with no proxy call and nothing cached.
            if (group == null)
            {
                return new List<TradeAccount>();
            }

            return GetAccounts(group.GroupID, isChecked, sortDefault);
        }

        public List<TradeAccount> GetAccounts(string groupID = "", bool? isChecked = default, bool sortDefault = true)
        {
            // A null and an empty groupID produce the same key, while null, true and false for
            // isChecked produce three distinct keys.
            var key = new AccountsCacheKey(groupID, isChecked, sortDefault);
            int generation;
            lock (_sync)
            {
                generation = _generation;
                if (_accountsCache.TryGetValue(key, out List<TradeAccount> cachedValue))
                {
                    return Copy(cachedValue);
                }
            }

            // A null list from the proxy becomes an empty list, so an empty result is cached and
            // not fetched again.
            List<TradeAccount> value = _rpc.GetAccounts(groupID, isChecked, sortDefault) ?? new List<TradeAccount>();
            lock (_sync)
            {
                if (generation == _generation)
                {
                    _accountsCache[key] = Copy(value);
                }
            }

            return Copy(value);
        }

        /// <summary>
        /// Each setter below invalidates all four caches when the result is not an error, and a
        /// null result also counts as success.
        /// </summary>
        public ResultInfo AddAccount(TradeAccount account)
        {
            ResultInfo value = _rpc.AddAccount(account);
            InvalidateIfSuccess(value);
            return value;
        }

        public ResultInfo SetAccountIsAvailable(List<BrokerAccount> account, bool isAvailable)
        {
            ResultInfo value = _rpc.SetAccountIsAvailable(account, isAvailable);
            InvalidateIfSuccess(value);
            return value;
        }

        public ResultInfo SetAccountUserOrderShare(BrokerAccount account, int orderShare)
        {
            ResultInfo value = _rpc.SetAccountUserOrderShare(account, orderShare);
            InvalidateIfSuccess(value);
            return value;
        }

        public ResultInfo SetAccountUserOrderMultiple(BrokerAccount account, decimal orderMultiple)
        {
            ResultInfo value = _rpc.SetAccountUserOrderMultiple(account, orderMultiple);
            InvalidateIfSuccess(value);
            return value;
        }

        public ResultInfo SetAccountUserName(BrokerAccount account, string UserName)
        {
            ResultInfo value = _rpc.SetAccountUserName(account, UserName);
            InvalidateIfSuccess(value);
            return value;
        }

        public ResultInfo SetAccountApi(BrokerAccount account, int apiID)
        {
            ResultInfo value = _rpc.SetAccountApi(account, apiID);
            InvalidateIfSuccess(value);
            return value;
        }

        public ResultInfo SetAccountCounter(BrokerAccount account, int counterID, int apiID)
        {
            ResultInfo value = _rpc.SetAccountCounter(account, counterID, apiID);
            InvalidateIfSuccess(value);
            return value;
        }

        public ResultInfo SetAccounPassword(BrokerAccount account, string password)
        {
            ResultInfo value = _rpc.SetAccounPassword(account, password);
            InvalidateIfSuccess(value);
            return value;
        }

        public ResultInfo Remove(TradeAccount account)
        {
            ResultInfo value = _rpc.Remove(account);
            InvalidateIfSuccess(value);
            return value;
        }

        public ResultInfo SetAccountGroup(BrokerAccount account, string groupID)
        {
            ResultInfo value = _rpc.SetAccountGroup(account, groupID);
            InvalidateIfSuccess(value);
            return value;
        }

        public bool UpTop(BrokerAccount account)
        {
            bool value = _rpc.UpTop(account);
            // Caches are cleared only when the proxy returns true.
            if (value)
            {
                Invalidate();
            }

            return value;
        }

        public void RemoveAccountsGroup(string groupID)
        {
            _rpc.RemoveAccountsGroup(groupID);
            // Caches are always cleared here, since no result is reported back.
            Invalidate();
        }

        /// <summary>
        /// Nothing is cached here. Accounts that CompanyCollection marks as stock-option go to the
        /// stock-option caller manager, and all others go to the general one; each is asked whether
        /// trade callers exist for the member.
        /// </summary>
        public bool GetLoginStatus(BrokerAccount brokerAccount, UseTraderMember useTraderMember = UseTraderMember.All)
        {
            if (CompanyCollection.IsStockOptionAccount(brokerAccount))
            {
                return AppService.GetService<IStockOptionTradeCallerManagerService>().ExistTradeCallers(brokerAccount, useTraderMember);
            }

            return AppService.GetService<ITradeCallerManagerService>().ExistTradeCallers(brokerAccount, useTraderMember);
        }

        private void Rpc_AccountChanged(TradeAccount account, MutliTradeAccountOperate operate)
        {
            Invalidate();
            AccountChanged?.Invoke(account, operate);
        }

        /// <summary>
        /// A group move clears everything, since list entries for both the old and new group may be
        /// stale.
        /// </summary>
        private void Rpc_AccountGroupChanged(BrokerAccount account, string newGroupID, string oldGroupID)
        {
            Invalidate();
            AccountGroupChanged?.Invoke(account, newGroupID, oldGroupID);
        }

        private void InvalidateIfSuccess(ResultInfo result)
        {
            // A null result counts as success, so the caches are cleared.
            if (result == null || !result.IsError)
            {
                Invalidate();
            }
        }

        private void Invalidate()
        {
            lock (_sync)
            {
                _generation++;
                _accountsCache.Clear();
                _accountCache.Clear();
                _accountNameCache.Clear();
                _fullAccountNameCache.Clear();
            }
        }

        private static string GetAccountKey(BrokerAccount brokerAccount)
        {
            return brokerAccount?.GetUniqueAccountID() ?? string.Empty;
        }

        /// <summary>
        /// The result of DeepCopy has its BrokerAccount replaced by a fresh six-field copy; a null
        /// input gives null.
        /// </summary>
        private static TradeAccount Copy(TradeAccount account)
        {
            TradeAccount copied = account?.DeepCopy();
            if (copied?.BrokerAccount != null)
            {
                copied.BrokerAccount = Copy(copied.BrokerAccount);
            }

            return copied;
        }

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
        /// A null list gives an empty list, and null entries are dropped, so a list [a, null, b]
        /// comes back with two entries.
        /// </summary>
        private static List<TradeAccount> Copy(List<TradeAccount> accounts)
        {
            if (accounts == null)
            {
                return new List<TradeAccount>();
            }

            return accounts.Select(Copy).Where(x => x != null).ToList();
        }

        private readonly struct AccountsCacheKey : IEquatable<AccountsCacheKey>
        {
            private readonly string _groupID;
            private readonly bool? _isChecked;
            private readonly bool _sortDefault;

            public AccountsCacheKey(string groupID, bool? isChecked, bool sortDefault)
            {
                // Normalizing null here keeps Equals and GetHashCode consistent for the null and
                // empty group cases.
                _groupID = groupID ?? string.Empty;
                _isChecked = isChecked;
                _sortDefault = sortDefault;
            }

            public bool Equals(AccountsCacheKey other)
            {
                return _groupID == other._groupID &&
                       _isChecked == other._isChecked &&
                       _sortDefault == other._sortDefault;
            }

            public override bool Equals(object obj)
            {
                return obj is AccountsCacheKey other && Equals(other);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(_groupID, _isChecked, _sortDefault);
            }
        }
    }
}
