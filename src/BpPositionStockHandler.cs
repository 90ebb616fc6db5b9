/*
 * Keeps a cached list of the securities held in the main broker account's positions, each
 * converted to a market id and stock code, and answers membership checks from that list. The
 * constructor subscribes to four sources: the RPC position push, the trade data center's position
 * updates, main-trader changes and trader removals. Each handler either rebuilds the list from the
 * current main account or clears it. A rebuild raises PositionChanged only when asked to and when
 * the list differs. A clear raises it only when the list held entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Flight.Base;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Util;
using Ths.Sdk;

namespace Product.FuturePro
{
    internal class BpPositionStockHandler : Ths.Sdk.IPositionStock
    {
        public event Action PositionChanged;

        private Hevo.Interface.Rpc.IPositionStockRpcService _rpcService;

        public BpPositionStockHandler()
        {
            // The main account is read before the first fill so the list starts populated. The
            // fill at the end of the constructor passes false, so no event is raised during
            // construction.
            _mainAccount = AppService.GetService<ITradeCallerManagerService>().GetMainBrokerAccount();
            _rpcService = AppService.GetService<IPositionStockRpcService>();
            _rpcService.PositionChanged += OnPositionChanged;

            var positionStock = AppService.GetService<ITradeDataCenterService>();
            positionStock.PositionUpdatedNotify += PositionStock_PositionUpdatedNotify;

            var tradeCallerManagerService = AppService.GetService<ITradeCallerManagerService>();
            tradeCallerManagerService.MainTraderChanged += BpPositionStockHandler_MainTraderChanged;
            tradeCallerManagerService.TraderChanged += BpPositionStockHandler_TraderChanged;
            UpdateCachedSecurities(_mainAccount, false);
        }

        private List<Security> _cachedSecurities = new List<Security>();
        private BrokerAccount _mainAccount;
        private void BpPositionStockHandler_MainTraderChanged(BrokerAccount account)
        {
            _mainAccount = account;
            UpdateCachedSecurities(account, true);
        }

        private void BpPositionStockHandler_TraderChanged(BrokerAccount account, bool isAdd)
        {
            if (isAdd)
                return;
            // A removed trader clears the cache when it is the main account or when no main
            // account is set; added traders are ignored above.
            if (_mainAccount == null || account == _mainAccount)
            {
                _mainAccount = null;
                ClearCachedSecurities();
            }
        }

        private void OnPositionChanged()
        {
            if (_mainAccount == null)
            {
                ClearCachedSecurities();
                return;
            }
            // The rebuild itself does not notify, but the event is raised afterwards regardless,
            // so every RPC push reaches subscribers even when the list is unchanged.
            UpdateCachedSecurities(_mainAccount, false);
            PositionChanged?.Invoke();
        }

        public bool Contains(Security security)
        {
            // The check runs on a copy of whichever list is current at the time of the call; the
            // handlers replace the list rather than editing it.
            return new List<Security>(_cachedSecurities).Contains(security);
        }

        public void SetAsynctoSelf(bool value)
        {
            _rpcService.SetAsynctoSelf(value);
        }

        private void PositionStock_PositionUpdatedNotify(BrokerAccount account, List<PositionInfo> positionInfos)
        {
            // Position updates for accounts other than the main account are ignored.
            if (account != _mainAccount)
                return;
            UpdateCachedSecurities(account, true);
        }

        private void UpdateCachedSecurities(BrokerAccount account, bool notifyOnChange)
        {
            var securities = GetPositionSecurities(account);
            // SequenceEqual is order-sensitive, so [A, B] replaced by [B, A] counts as a change
            // and notifies.
            var changed = !_cachedSecurities.SequenceEqual(securities);
            _cachedSecurities = securities;
            if (notifyOnChange && changed)
                PositionChanged?.Invoke();
        }

        private List<Security> GetPositionSecurities(BrokerAccount account)
        {
            var securities = new List<Security>();
            if (account == null)
                return securities;

            // Distinct makes several positions in one symbol yield one Security; symbols that fail
            // parsing or have no THS market mapping are skipped.
            foreach (var symbol in AppService.TradeDataCenter.GetPositionInfos(account)
                         .Select(r => r.Symbol)
                         .Distinct())
            {
                var code = new Code_F(symbol);
                if (code.IsBad)
                    continue;
                if (!QuerySupport.GetTHSMarketCode(code, out var marketId, out var stockCode))
                    continue;
                securities.Add(new Security(marketId, stockCode));
            }
            return securities;
        }

        private void ClearCachedSecurities()
        {
            if (_cachedSecurities.Count == 0)
                return;
            _cachedSecurities = new List<Security>();
            PositionChanged?.Invoke();
        }
    }
}
