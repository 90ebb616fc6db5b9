/*
 * Exposes the warning service to this process by wrapping an IPC proxy to the trade-entry data
 * process. It re-raises the proxy's events and caches the warning and result lists for each
 * WarnType. Most events are re-raised asynchronously on the WPF dispatcher, so subscribers run on
 * the UI thread. The caches are cleared when remote events or the console warning-line event
 * report that data changed. List reads are filled on demand from the proxy, GetBellStatus computes
 * the bell icon from those cached lists, and the remaining calls go straight to the proxy.
 */
using Flight.API;
using Flight.Base;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Util.IPC;
using Ths.Sdk;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Product.FuturePro
{
    public class BpWarnManagerServiceHandler : IWarnManagerService
    {
        /// <summary>
        /// Public events repeat the proxy's events, so UI code subscribes here rather than to the
        /// IPC proxy.
        /// </summary>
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

        private IWarnManagerService _rpcService;
        public BpWarnManagerServiceHandler()
        {
            // Subscriptions are made once in the constructor and never removed, so this handler
            // stays attached to the proxy for as long as the proxy raises events.
            _rpcService = ServiceProxy<IWarnManagerService>.Create(typeof(IWarnManagerService).AssemblyQualifiedName, IPCDataType.TradeEntry, 3000);
            _rpcService.ResultTriggered += OnResultTriggered;
            _rpcService.ResultReaded += OnResultReaded;
            _rpcService.AlertFlashingTriggered += OnAlertFlashingTriggered;
            _rpcService.WarnDataListChanged += OnWarnDataListChanged;
            _rpcService.LocalWarnAdd += OnLocalWarnAdd;
            _rpcService.LocalWarnUpdate += OnLocalWarnUpdate;
            _rpcService.LocalWarnDelete += OnLocalWarnDelete;
            _rpcService.LocalWarnTriggered += OnLocalWarnTriggered;
            _rpcService.CloudTriggered += OnCloudTriggered;
            _rpcService.WarnResultDataChanged += _rpcService_WarnResultDataChanged;
            AppService.ConsoleEvent.WarningLineChanged += OnWarningLineChanged;
        }

        private void OnResultTriggered(AlertEventArgsDto args)
        {
            // InvokeAsync queues the work on the UI thread and returns at once, so the cache is
            // cleared only when the queued work runs, just before subscribers are notified.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                //清理接口中缓存的预警列表
                _cachedWarnList.Clear();
                ResultTriggered?.Invoke(args);
            });
        }

        private void OnResultReaded(WarnType warnType)
        {
            var warnTYpeCopy = warnType;
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _cachedResultList.Clear();
                ResultReaded?.Invoke(warnTYpeCopy);
            });
        }

        private void OnAlertFlashingTriggered(AlertEventArgsDto args)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                AlertFlashingTriggered?.Invoke(args);
            });
        }

        private void OnWarnDataListChanged(bool isLocalOperation, WarnType warnType)
        {
            // Unlike the other handlers, this one clears the cache and raises the event on the
            // calling thread without the dispatcher, so subscribers reloading the list will query
            // the proxy again.
            _cachedWarnList.Clear();
            //缓存失效，调用外部订阅事件
            WarnDataListChanged?.Invoke(isLocalOperation, warnType);
        }
        /// <summary>
        /// A change of warning line only invalidates the warning cache and raises no event of its
        /// own.
        /// </summary>
        private void OnWarningLineChanged()
        {
            _cachedWarnList.Clear();
        }

        private void OnLocalWarnAdd(WarnDataDto warnData)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                LocalWarnAdd?.Invoke(warnData);
            });
        }
        private void OnLocalWarnUpdate(WarnDataDto warnData)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                LocalWarnUpdate?.Invoke(warnData);
            });
        }
        private void OnLocalWarnDelete(WarnDataDto warnData)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                LocalWarnDelete?.Invoke(warnData);
            });
        }

        private void OnLocalWarnTriggered(WarnDataDto warnData, string message)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                LocalWarnTriggered?.Invoke(warnData, message);
            });
        }

        private void OnCloudTriggered(CloudTriggerArgDto arg)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                CloudTriggered?.Invoke(arg);
            });
        }

        private void _rpcService_WarnResultDataChanged()
        {
            // Result data changes clear the result cache but notify nobody; the next
            // GetWarnResultDataList call fetches fresh data.
            _cachedResultList.Clear();
        }
        /// <summary>
        /// Caches keyed by WarnType; the stored lists are handed to callers by reference, so a
        /// caller that changes a returned list also changes the cached copy until the next clear.
        /// </summary>
        ConcurrentDictionary<WarnType, List<ResultDataDto>> _cachedResultList = new ConcurrentDictionary<WarnType, List<ResultDataDto>>();
        ConcurrentDictionary<WarnType, List<WarnDataDto>> _cachedWarnList = new ConcurrentDictionary<WarnType, List<WarnDataDto>>();
        public List<ResultDataDto> GetWarnResultDataList(WarnType warnType = WarnType.Security)
        {
            // A missing entry or a stored null both count as a cache miss; a null reply from the
            // proxy is stored as an empty list, so later calls for that type hit the cache.
            if (!_cachedResultList.TryGetValue(warnType, out var cachedValueList) || cachedValueList is null)
            {
                var ret = _rpcService.GetWarnResultDataList(warnType);
                _cachedResultList[warnType] = ret ?? new List<ResultDataDto>();
                return _cachedResultList[warnType];
            }
            else
            {
                return cachedValueList;
            }
        }

        /// <summary>
        /// Same caching rule as GetWarnResultDataList, awaiting the proxy on a miss; two concurrent
        /// misses may both call the proxy, and the later store wins.
        /// </summary>
        public async Task<List<WarnDataDto>> GetWarnDataListAsync(WarnType warnType = WarnType.Security)
        {
            if (!_cachedWarnList.TryGetValue(warnType, out var cacheValueList) || cacheValueList is null)
            {
                var ret = await _rpcService.GetWarnDataListAsync(warnType);
                _cachedWarnList[warnType] = ret ?? new List<WarnDataDto>();
                return _cachedWarnList[warnType];
            }
            return cacheValueList;
        }

        public async Task<List<SecurityDto>> GetWarnSecurityList()
        {
            // Builds the list from the Security warning list, one entry per warning in list order.
            List<SecurityDto> securityList = new List<SecurityDto>();
            (await GetWarnDataListAsync()).ForEach(r => securityList.Add(r.Security));
            return securityList;
        }

        public async Task<ImageType> GetBellStatus(bool fromTitleBar = true, SecurityDto? security = null)
        {
            // First pass over the results: when a security is given, results whose warning or
            // security is null, or that do not match, are skipped; any remaining red bell returns
            // Red at once.
            var results = GetWarnResultDataList();
            foreach (var r in results)
            {
                if (security is not null && !IsSameSecurity(r.warndata?.Security, security))
                {
                    continue;
                }
                if (r.BellType == ImageType.Red)
                {
                    return ImageType.Red;
                }
            }

            bool isExistedSecurity = false;
            // Second pass: a stopped warning for the given security, or any stopped warning when
            // no security is given, returns None; a match is also recorded for the final choice.
            var warnList = await GetWarnDataListAsync();
            foreach (var r in warnList)
            {
                if (security is not null && IsSameSecurity(r.Security, security))
                {
                    isExistedSecurity = true;
                }
                if (security is null || IsSameSecurity(r.Security, security))
                {
                    if (r.WarnStatus == WarnStatus.Stoped)
                    {
                        return ImageType.None;
                    }
                }
            }
            // With no red result and no stopped warning, a title bar always shows Blue. Otherwise,
            // for example with a security that has an active warning, the result is Blue, and with
            // a security that has no warning, White.
            return (fromTitleBar || isExistedSecurity) ? ImageType.Blue : ImageType.White;
        }

        private static bool IsSameSecurity(SecurityDto? left, SecurityDto? right)
        {
            if (left is null || right is null)
            {
                return false;
            }

            // Two securities match only when both are present and their ToModel results compare
            // equal.
            return left.ToModel() == right.ToModel();
        }

        public SecurityDto GetWarnSecurity(WarnType warnType)
        {
            throw new NotImplementedException();
        }

        public int GetAvaliableCount()
        {
            return _rpcService.GetAvaliableCount();
        }

        public SecurityDto GetLastSetGlobalSecurity()
        {
            throw new NotImplementedException();
        }

        public Dictionary<WarnMode, bool> GetLastWarnModelMap()
        {
            return _rpcService.GetLastWarnModelMap();
        }

        /// <summary>
        /// Writes go straight to the proxy and do not touch the caches; cached lists stay stale
        /// until the data process raises a change event that clears them.
        /// </summary>
        public async Task<ResultInfo> AddNewWarn(WarnDataDto warnData, ImageType type = ImageType.None)
        {
            return await _rpcService.AddNewWarn(warnData, type);
        }

        public async Task<ResultInfo<List<AddWarnResultDto>>> AddNewWarnList(List<WarnDataDto> warnDataList)
        {
            return await _rpcService.AddNewWarnList(warnDataList);
        }

        public async Task<ResultInfo> DeleteWarnData(WarnDataDto warnData, bool needPersistSave = true)
        {
            return await _rpcService.DeleteWarnData(warnData, needPersistSave);
        }

        public async Task<ResultInfo> DeleteWarnDataList(List<WarnDataDto> warnDataList)
        {
            return await _rpcService.DeleteWarnDataList(warnDataList);
        }

        public async Task<ResultInfo> UpdateWarnData(WarnDataDto warnData)
        {
            return await _rpcService.UpdateWarnData(warnData);
        }

        public void SetWarnSecurity(SecurityDto security)
        {
            _rpcService.SetWarnSecurity(security);
        }

        public void HandleCloudWarnDataTriggered(CloudTriggerArgDto arg)
        {
            throw new NotImplementedException();
        }

        public void SaveResultDataListToJson()
        {
            _rpcService.SaveResultDataListToJson();
        }

        public bool IsOverCountLimit(int addCount = 1)
        {
            return _rpcService.IsOverCountLimit(addCount);
        }

        /// <summary>
        /// Unlike GetBellStatus, this is computed entirely by the data process and does not use the
        /// local caches.
        /// </summary>
        public ImageType GetBellStatusSync(bool fromTitleBar = true, SecurityDto security = null)
        {
            return _rpcService.GetBellStatusSync(fromTitleBar, security);
        }

        public void ShowWarnWindow(OpenWarnWindowArg arg)
        {
            _rpcService.ShowWarnWindow(arg);
        }
    }
}
