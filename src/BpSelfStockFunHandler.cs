/*
 * Wraps the self-stock RPC service with a lock-guarded local list of securities and a validity
 * flag. Reads use the list while it is valid; otherwise Query fetches from the service and fills
 * it, and SyncNow fills it explicitly. Add and remove calls go to the service first and then patch
 * the local list if it has been loaded. Move calls go only to the service. A change push patches
 * the list, marks it invalid, starts a background refetch and re-raises the change. A mark push
 * reloads the mark caches and re-raises MarkChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Hevo.Core;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Util;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// 专业版自选股 RPC 客户端实现
    ///
    /// - 内存缓存策略：
    ///   * 由应用层显式调用 SyncNow 填充
    ///   * 写操作后立即更新本地缓存
    ///   * 收到后台推送时重新拉取
    ///   * 拉取失败 → 保留旧缓存，打日志
    /// </summary>
    internal class BpSelfStockFunHandler : ISelfStockFun
    {
        private ISelfStockRpcService _rpcService;
        /// <summary>
        /// Null until the first fetch; write methods skip local patching while it is null.
        /// </summary>
        private List<Security> _cachedSecurities;
        /// <summary>
        /// Cleared on every change push and set after every fetch. Query and Contains trust the
        /// list only while it is true, but SelfSecuities ignores it.
        /// </summary>
        private bool _isCacheValid;

        public event SelfStockChangedEventHandler SelfStockChanged;
        public event Action MarkChanged;

        private readonly object _lock = new object();

        public BpSelfStockFunHandler()
        {
            _rpcService = AppService.GetService<ISelfStockRpcService>();
            _rpcService.SelfStockChanged += _rpcService_SelfStockChanged;
            _rpcService.MarkChanged += _rpcService_MarkChanged;
        }

        /// <summary>
        /// 收到 mark 变化推送时刷新本地 mark 缓存
        /// </summary>
        private void _rpcService_MarkChanged()
        {
            // 刷新 SelfStockManager 缓存
            Hevo.Sdk.SelfStockManager.instance.reload();
            // 刷新 StickyHelper 缓存（便签/mark显示）
            Hevo.CompositeControl.StickyHelper.ReloadNotesXml();
            // 通知外部订阅方
            MarkChanged?.Invoke();
        }

        private void _rpcService_SelfStockChanged(SelfStockChangedEventArgsDto dto)
        {
            // A missing dto or missing list gives an empty list, and converted entries that are
            // null or bad are dropped.
            var addedSecs = dto?.Added?.Select(d => d.ToModel()).Where(s => !Security.IsNullOrBad(s)).ToList()
                            ?? new List<Security>();
            var removedSecs = dto?.Removed?.Select(d => d.ToModel()).Where(s => !Security.IsNullOrBad(s)).ToList()
                              ?? new List<Security>();

            lock (_lock)
            {
                if (_cachedSecurities != null)
                {
                    // Removals are applied before additions, so a security in both lists ends up
                    // present. Each addition goes to the front unless already present, so added
                    // [A, B] yields [B, A, ...].
                    foreach (var security in removedSecs)
                        _cachedSecurities.Remove(security);
                    foreach (var security in addedSecs)
                    {
                        if (!_cachedSecurities.Contains(security))
                            _cachedSecurities.Insert(0, security);
                    }
                }
            }

            // Until the background fetch finishes, Query and Contains bypass the patched list and
            // ask the service.
            InvalidateCache();
            RefreshCache();

            // Subscribers may run before the refetched list replaces the patched one.
            SelfStockChanged?.Invoke(this, new SelfStockChangedEventArgs
            {
                Added = addedSecs,
                Removed = removedSecs
            });
        }

        private void InvalidateCache()
        {
            lock (_lock)
            {
                _isCacheValid = false;
            }
        }

        /// <summary>
        /// Fire-and-forget wrapper; RefreshCacheAsync catches and logs its own exceptions, so none
        /// escape from here.
        /// </summary>
        private async void RefreshCache()
        {
            await RefreshCacheAsync();
        }

        private async Task RefreshCacheAsync()
        {
            try
            {
                var list = await _rpcService.Query();
                lock (_lock)
                {
                    // The whole list is replaced by a new one, so copies already handed to callers
                    // are unaffected.
                    _cachedSecurities = list.Select(d => d.ToModel()).ToList();
                    _isCacheValid = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError($"BpSelfStockFunHandler.RefreshCache failed: {ex}");
            }
        }

        public Task SyncNow()
        {
            // The returned task completes when the refresh has finished; a failure is logged and
            // the previous cache is kept.
            return RefreshCacheAsync();
        }

        /// <summary>缓存有效时返回缓存副本，否则主动拉取一次</summary>
        public async Task<List<Security>> Query()
        {
            // A copy is returned so callers cannot change the cached list.
            lock (_lock)
            {
                if (_isCacheValid && _cachedSecurities != null)
                    return _cachedSecurities.ToList();
            }

            // On this path, exceptions from the service reach the caller instead of being logged.
            // A null result leaves the cache null, so the next call fetches again even though the
            // flag is set.
            var list = await _rpcService.Query();
            lock (_lock)
            {
                _cachedSecurities = list?.Select(d => d.ToModel()).ToList();
                _isCacheValid = true;
                return _cachedSecurities?.ToList() ?? new List<Security>();
            }
        }

        /// <summary>
        /// Read under the lock and returns a copy of the list.
        /// </summary>
        public List<Security> SelfSecuities
        {
            get
            {
                lock (_lock)
                {
                    return _cachedSecurities?.ToList() ?? new List<Security>();
                }
            }
        }

        // ---------- 写操作：缓存即时更新 ----------
        public void Add(Security security, bool add_to_begin = true)
        {
            // The service is called before the local list changes, so if it throws, the cache
            // stays as it was. The local insert does no duplicate check.
            _rpcService.Add(security.ToDto(), add_to_begin);
            lock (_lock)
            {
                if (_cachedSecurities != null)
                {
                    if (add_to_begin)
                        _cachedSecurities.Insert(0, security);
                    else
                        _cachedSecurities.Add(security);
                }
            }
        }

        public void AddRange(IEnumerable<Security> securities, bool AddRange = true)
        {
            var dtos = securities.Select(s => s.ToDto()).ToList();
            _rpcService.AddRange(dtos, AddRange);
            lock (_lock)
            {
                if (_cachedSecurities != null)
                {
                    // When the flag named AddRange is true, the batch is inserted at the front in
                    // its given order; when false, it is appended.
                    if (AddRange)
                        _cachedSecurities.InsertRange(0, securities);
                    else
                        _cachedSecurities.AddRange(securities);
                }
            }
        }

        public void Remove(Security security)
        {
            _rpcService.Remove(security.ToDto());
            lock (_lock)
            {
                _cachedSecurities?.Remove(security);
            }
        }

        public void RemoveRange(IEnumerable<Security> list)
        {
            var dtos = list.Select(s => s.ToDto()).ToList();
            _rpcService.RemoveRange(dtos);
            lock (_lock)
            {
                if (_cachedSecurities != null)
                    foreach (var s in list.ToList())
                        _cachedSecurities.Remove(s);
            }
        }

        public bool Contains(Security security)
        {
            lock (_lock)
            {
                // If the cache is invalid or not yet loaded, this falls back to a synchronous
                // service call.
                if (_isCacheValid && _cachedSecurities != null)
                    return _cachedSecurities.Contains(security);
            }

            return _rpcService.Contains(security.ToDto());
        }

        public void MoveSecuritiesBefore(Security new_position_security, IEnumerable<Security> to_be_moved_securities)
        {
            // Move operations leave the local list untouched, so its order can differ from the
            // service until the next fetch.
            var target = new_position_security.ToDto();
            var dtos = to_be_moved_securities.Select(s => s.ToDto()).ToList();
            _rpcService.MoveSecuritiesBefore(target, dtos);
        }

        public void MoveSecuritiesAfter(Security new_position_security, IEnumerable<Security> to_be_moved_securities)
        {
            var target = new_position_security.ToDto();
            var dtos = to_be_moved_securities.Select(s => s.ToDto()).ToList();
            _rpcService.MoveSecuritiesAfter(target, dtos);
        }

        public void MoveSecuritiesToEnd(IEnumerable<Security> to_be_moved_securities)
        {
            var dtos = to_be_moved_securities.Select(s => s.ToDto()).ToList();
            _rpcService.MoveSecuritiesToEnd(dtos);
        }

        public void MoveSecuritiesToBegin(IEnumerable<Security> to_be_moved_securities)
        {
            var dtos = to_be_moved_securities.Select(s => s.ToDto()).ToList();
            _rpcService.MoveSecuritiesToBegin(dtos);
        }

        /// <summary>
        /// 通知服务端 mark 已变化
        /// </summary>
        public void NotifyMarkChanged()
        {
            _rpcService.NotifyMarkChanged();
        }

        /// <summary>自选股是否发生过变化（由服务端判定）</summary>
        public bool IsSelfStockChanged
        {
            // Each read makes a service call; nothing is cached.
            get { return _rpcService.GetIsSelfStockChanged(); }
        }
    }
}
