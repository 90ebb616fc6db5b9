/*
 * Serves block and block-membership requests by forwarding them to a remote block-stock service,
 * while caching two results locally: the block list and each block's securities. A read checks the
 * cache under a lock, makes the remote call outside it, and stores the reply only if no
 * invalidation ran in between, which a shared generation counter detects. Each mutating call goes
 * to the remote service first and invalidates the affected cache afterwards. Change notifications
 * from the remote service and from the distributed event bus also invalidate, and the remote ones
 * are re-raised to this object's subscribers.
 */
using System.Collections.Concurrent;
using Flight.Base;
using Ths.Sdk;
using System;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Hevo.Util;


namespace Product.FuturePro
{
    class BpBlockStockFunHandler : IBlockStockFun
    {
        /// <summary>
        /// Raised only after the block-list cache has been invalidated, so a handler that calls
        /// Getblocklist triggers a fresh fetch.
        /// </summary>
        public event Action BlockListChanged;
        /// <summary>
        /// Carries the block id, and is raised after that block's cached securities were dropped.
        /// </summary>
        public event Action<int> BlockSecuritiesChanged;

        private IBlockStockRpcService _rpcService;
        /// <summary>
        /// Maps a block id to its last fetched securities. Entries are handed out only as copies,
        /// so callers can't change what is cached.
        /// </summary>
        private Dictionary<int, List<Security>> _cachedSecurities = new Dictionary<int, List<Security>>();
        private List<BlockStockSubItem> _cachedBlockList;
        /// <summary>
        /// The list is served from cache only when this flag is true and _cachedBlockList is
        /// non-null.
        /// </summary>
        private bool _isBlockListCacheValid = false;
        private readonly object _lock = new object();
        /// <summary>
        /// Bumped by every invalidation of either cache. A read records it before its remote call
        /// and caches the reply only if it is still equal. For example, a read sees 5, an
        /// invalidation makes it 6 during the call, and the reply is returned but not stored.
        /// Because both caches share this one counter, any invalidation drops every in-flight
        /// reply.
        /// </summary>
        private int _generation;

        public BpBlockStockFunHandler()
        {
            _rpcService = AppService.GetService<IBlockStockRpcService>();
            _rpcService.BlockListChanged += _rpcService_BlockListChanged;
            _rpcService.BlockSecuritiesChanged += _rpcService_BlockSecuritiesChanged;
            // The subscriptions are made at construction, so notifications are handled from then
            // on without Start being called.
            Ths.Sdk.DistributedEventBus.Instance.Subscribe<Flight.Base.BlockStockSubItemChangedArg>(BloclStockChangeds);
        }
        /// <summary>
        /// A bus notification for a changed block drops that block's securities and the block list,
        /// but raises neither public event.
        /// </summary>
        private void BloclStockChangeds(Flight.Base.BlockStockSubItemChangedArg arg)
        {
            InvalidateSecuritiesCache(arg.BlockId);
            InvalidateBlockListCache();
        }
        private void _rpcService_BlockListChanged()
        {
            // Invalidating before raising makes subscribers that re-read at once miss the stale
            // cache.
            InvalidateBlockListCache();
            BlockListChanged?.Invoke();
        }

        private void _rpcService_BlockSecuritiesChanged(int id)
        {
            InvalidateSecuritiesCache(id);
            BlockSecuritiesChanged?.Invoke(id);
        }

        private void InvalidateBlockListCache()
        {
            lock (_lock)
            {
                _generation++;
                _isBlockListCacheValid = false;
            }
        }
        private void InvalidateSecuritiesCache(int id)
        {
            lock (_lock)
            {
                _generation++;
                _cachedSecurities?.Remove(id);
            }
        }

        /// <summary>
        /// The securities list must not be null, because Select throws on null. Invalidation comes
        /// after the remote call. If it came first, a read starting in between could fetch the old
        /// order and cache it under the new generation.
        /// </summary>
        public void ChangeSecuritiesToTop(int id, List<Security> securities)
        {
            var dtos = securities.Select(s => s.ToDto()).ToList();
            _rpcService.ChangeSecuritiesToTop(id, dtos);
            InvalidateSecuritiesCache(id);
        }

        public void ChangeSecuritiesToDown(int id, List<Security> securities)
        {
            var dtos = securities.Select(s => s.ToDto()).ToList();
            _rpcService.ChangeSecuritiesToDown(id, dtos);
            InvalidateSecuritiesCache(id);
        }

        public void MoveSecurityAfter(int id, Security target, Security moveSecurity)
        {
            _rpcService.MoveSecurityAfter(id, target.ToDto(), moveSecurity.ToDto());
            InvalidateSecuritiesCache(id);
        }

        public void MoveSecurityBefore(int id, Security target, Security moveSecurity)
        {
            _rpcService.MoveSecurityBefore(id, target.ToDto(), moveSecurity.ToDto());
            InvalidateSecuritiesCache(id);
        }

        public void DelSecuritiesToBlock(int id, List<Security> securities)
        {
            var dtos = securities.Select(s => s.ToDto()).ToList();
            _rpcService.DelSecuritiesToBlock(id, dtos);
            InvalidateSecuritiesCache(id);
        }

        /// <summary>
        /// Returns a copy of the cached list on a hit. On a miss it fetches and converts the
        /// securities, and caches them if the generation is unchanged. A null reply becomes an
        /// empty list, and that empty list is cached like any other.
        /// </summary>
        public List<Security> GetBlockSecurities(int id)
        {
            int generation;
            lock (_lock)
            {
                generation = _generation;
                if (_cachedSecurities.TryGetValue(id, out var cached))
                {
                    return cached.ToList();
                }
            }

            // The remote call runs outside the lock, so other reads and invalidations aren't
            // blocked while it waits.
            var dtos = _rpcService.GetBlockSecurities(id);
            var securities = dtos?.Select(d => d.ToModel()).ToList() ?? new List<Security>();

            lock (_lock)
            {
                if (generation == _generation)
                {
                    _cachedSecurities[id] = securities;
                }
            }

            // A copy is returned even on a miss, because the list itself may now be the cached
            // one.
            return securities.ToList();
        }
        public bool IsBlockExsis(int id)
        {
            return _rpcService.IsBlockExists(id);
        }

        /// <summary>
        /// Uses the same generation check as GetBlockSecurities. A null reply is stored as null
        /// with the flag set. The hit test also needs a non-null list, so the next call fetches
        /// again. Callers still get an empty list.
        /// </summary>
        public List<BlockStockSubItem> Getblocklist()
        {
            int generation;
            lock (_lock)
            {
                generation = _generation;
                if (_isBlockListCacheValid && _cachedBlockList != null)
                {
                    return _cachedBlockList.ToList();
                }
            }

            var dtos = _rpcService.GetBlockList();

            lock (_lock)
            {
                // The lock is taken only for the write, not the remote call. A reply that an
                // invalidation overtook while the call was running is returned but not cached.
                var blocks = dtos?.Select(d => d.ToModel()).ToList();
                if (generation == _generation)
                {
                    _cachedBlockList = blocks;
                    _isBlockListCacheValid = true;
                }
                return blocks?.ToList() ?? new List<BlockStockSubItem>();
            }
        }
        public int GetUnSystemBlockCount()
        {
            return _rpcService.GetUnSystemBlockCount();
        }
        public void AddSecuritiesToBlock(int id, List<Security> securities)
        {
            var dtos = securities.Select(s => s.ToDto()).ToList();
            _rpcService.AddSecuritiesToBlock(id, dtos);
            InvalidateSecuritiesCache(id);
        }
        public Task Start()
        {
            return Task.CompletedTask;
        }

        public void Stop() { }

        public void AddBlock(string name, int id)
        {
            _rpcService.AddBlock(name, id);
            InvalidateBlockListCache();
        }

        public string GetBlockXn(int id)
        {
            return _rpcService.GetBlockXn(id);
        }

        public void AddIwencaiBlock(string name, int id, string Xn)
        {
            _rpcService.AddIwencaiBlock(name, id, Xn);
            InvalidateBlockListCache();
        }

        public bool CheckIsChanged()
        {
            return _rpcService.CheckIsChanged();
        }

        public Task UploadRequestCloud()
        {
            return _rpcService.UploadRequestCloud();
        }

        public Task DownloadRequest()
        {
            return _rpcService.DownloadRequest();
        }

        public Task NotifyUpdate(int notifyVersion)
        {
            return _rpcService.NotifyUpdate(notifyVersion);
        }

        public bool IsNetError()
        {
            return _rpcService.IsNetError();
        }

        /// <summary>
        /// Invalidating the list bumps the generation. A securities read already in flight for this
        /// id therefore can't re-store the entry removed next.
        /// </summary>
        public void RemoveBlock(int id)
        {
            _rpcService.RemoveBlock(id);
            InvalidateBlockListCache();
            lock (_lock)
            {
                _cachedSecurities?.Remove(id);
            }
        }

        public void SortBlockList(List<int> ids)
        {
            _rpcService.SortBlockList(ids);
        }

        public void UpdateSecuriesToBlock(int id, List<Security> securities)
        {
            var dtos = securities.Select(s => s.ToDto()).ToList();
            _rpcService.UpdateSecuritiesToBlock(id, dtos);
            InvalidateSecuritiesCache(id);
        }

        public void UpdateIwencaiBlockXn(int id, string Xn)
        {
            _rpcService.UpdateIwencaiBlockXn(id, Xn);
            InvalidateBlockListCache();
        }

        public void UpdateNameToBlock(int id, string name)
        {
            _rpcService.UpdateNameToBlock(id, name);
            InvalidateBlockListCache();
        }

        public void SaveDoc() { }

        /// <summary>
        /// Here and in GetDefaultBlock, a null reply is passed back as null.
        /// </summary>
        public Block GetNewBlock(int StartId)
        {
            var dto = _rpcService.GetNewBlock(StartId);
            return dto?.ToModel();
        }

        public bool isBlockStockId(Block block)
        {
            return _rpcService.IsBlockStockId(block.ToDto());
        }

        public Block GetDefaultBlock(int id)
        {
            var dto = _rpcService.GetDefaultBlock(id);
            return dto?.ToModel();
        }

    }
}
