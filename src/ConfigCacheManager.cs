/*
 * Keeps deserialized configuration objects in memory and fans out configuration change events to
 * local subscribers. Objects are keyed by type name, with an optional instance suffix, and are
 * read and written through the IConfigService obtained in the constructor. Reads check the cache
 * first and load the whole object on a miss. Writes drop the cached entry and send JSON to the
 * service, so the entry comes back either on the next read or by a change event patching it in
 * place. Change handling runs on the WPF dispatcher under one lock that also guards the
 * subscription dictionaries: it updates the cache first and then invokes object-level,
 * property-chain and multi-property callbacks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Flight.Base;
using Hevo.Interface.Rpc;
using Hevo.Util;
using Ths.Sdk;
using System.Text.Json;
using System.Linq.Expressions;

namespace Product.FuturePro
{
    /// <summary>
    /// 配置缓存管理器
    /// </summary>
    public class ConfigCacheManager : Hevo.Interface.Rpc.IConfigAccessor
    {
        /// <summary>
        /// Resolved once in the constructor; every load, write and change notification in this
        /// class goes through this one service instance.
        /// </summary>
        private readonly IConfigService _configService;
        
        // 配置对象缓存: key -> config object
        private readonly ConcurrentDictionary<string, object> _cache = new ConcurrentDictionary<string, object>();
        
        // 本地订阅映射: key (TypeName或TypeName.PropertyName) -> List<Subscription>
        private readonly Dictionary<string, List<Subscription>> _localSubscribers = new Dictionary<string, List<Subscription>>();
        
        // RPC订阅引用计数: key -> count
        private readonly Dictionary<string, int> _rpcSubscriptionRefCount = new Dictionary<string, int>();
        
        /// <summary>
        /// One multi-property registration. The stored paths already carry the "TypeName." prefix,
        /// so they compare directly with the "TypeName.Path" strings that OnConfigChanged builds
        /// from an event.
        /// </summary>
        private class MultiPropertySubscription
        {
            /// <summary>
            /// Matched against the event's ConfigType by simple Name only, not by full type
            /// identity.
            /// </summary>
            public Type ConfigType { get; set; }
            public Action<IList<string>> Callback { get; set; }
            public List<string> PropertyPaths { get; set; }
        }

        /// <summary>
        /// Guards _localSubscribers, _rpcSubscriptionRefCount and _multiSubscriptions, which are
        /// plain dictionaries. _cache is a ConcurrentDictionary and is also read and written
        /// outside this lock by Get, Set and the property accessors.
        /// </summary>
        private readonly object _lockObj = new object();

        // 多属性订阅管理：key = Callback对象, value = 订阅信息
        private readonly Dictionary<object, MultiPropertySubscription> _multiSubscriptions
            = new Dictionary<object, MultiPropertySubscription>();

        /// <summary>
        /// One single-key subscription. Callback is the wrapper that is actually invoked with the
        /// event's NewValueJson. OriginalCallback keeps the delegate the caller passed, so the
        /// Unsubscribe methods can find the entry by delegate equality.
        /// </summary>
        private class Subscription
        {
            public Guid Id { get; set; }
            public Action<string> Callback { get; set; }
            public Delegate OriginalCallback { get; set; }
        }
        
        /// <summary>
        /// The handler is attached immediately, so change events can arrive before Initialize runs.
        /// Until a key is cached, UpdateLocalCache ignores events for it.
        /// </summary>
        public ConfigCacheManager()
        {
            _configService = AppService.GetService<IConfigService>();
            _configService.ConfigChanged += OnConfigChanged;
        }
        
        /// <summary>
        /// 应用启动时初始化缓存，批量加载配置
        /// </summary>
        public void Initialize(params Type[] configTypes)
        {
            // Null or empty input does nothing.
            if (configTypes == null || configTypes.Length == 0)
                return;
                
            foreach (var type in configTypes)
            {
                // Each type loads independently: a failed fetch or deserialization is logged and
                // skipped, and the remaining types still load.
                try
                {
                    // The bare type name is the same key Get uses when instanceName is null or
                    // empty, so preloaded objects satisfy those reads without a service call.
                    var key = type.Name;
                    var json = _configService.GetConfigJson(key);
                    // Deserializing with the runtime Type stores an object of exactly that type,
                    // so the later (T) cast in Get succeeds for the same T.
                    var obj = System.Text.Json.JsonSerializer.Deserialize(json, type, JsonParser.Instanse.DeserializerOptions);
                    _cache[key] = obj;
                }
                catch (Exception ex)
                {
                    APMLogger.AddQuoteExceptionAndLocal(ex, "ConfigCacheManager.Initialize");
                }
            }
        }
        
        /// <summary>
        /// 获取整个配置对象（优先从本地缓存，避免重复RPC）
        /// </summary>
        public T Get<T>(string instanceName = null) where T : class
        {
            // A hit returns the same cached instance to every caller, so in-place updates made by
            // UpdateLocalCache are visible through objects already handed out.
            string key = GetConfigKey<T>(instanceName);
            if (_cache.TryGetValue(key, out var cachedObj))
            {
                // The cast throws InvalidCastException if the entry under this key holds a
                // different type.
                return (T)cachedObj;
            }

            // On a miss the JSON is fetched and parsed. A null result is logged but still stored,
            // so later calls return null from the cache until Set or SetProperty removes the
            // entry.
            var json = _configService.GetConfigJson(key);
            var config = JsonHelper.DeserializeObjectByString<T>(json);
            if (config == null)
            {
                LogHelper.Quote.LogError($"ConfigCacheManager Get {key} config is null");
            }
            _cache[key] = config;

            return config;
        }
        
        /// <summary>
        /// 设置整个配置对象
        /// </summary>
        public void Set<T>(T config, string instanceName = null) where T : class
        {
            // Null config is rejected before anything is serialized or removed.
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            
            string key = GetConfigKey<T>(instanceName);
            // Serialization happens before the cache entry is removed, so a serializer exception
            // leaves the cached object untouched.
            var json = JsonHelper.SerializeObjectByModel(config);
            
            // 先清除旧缓存
            _cache.TryRemove(key, out _);
            
            // The entry is dropped rather than replaced, so the next Get reloads from the service.
            // If a change event for this key arrives before that, UpdateLocalCache finds no entry
            // and leaves the cache empty.
            _configService.SetConfigJson(key, json);
        }
        
        /// <summary>
        /// 读取配置属性（优先从本地缓存）
        /// </summary>
        public TValue GetProperty<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression) where TConfig : class
        {
            // A null instanceName selects the bare type-name key.
            return GetProperty(propertyExpression, null);
        }

        public TValue GetProperty<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, string instanceName) where TConfig : class
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));
                
            // TryGetFromCache splits this path on '.' and reads one public property per segment.
            string propertyPath = ExpressionHelper.GetPropertyPath(propertyExpression);
            string configKey = GetConfigKey<TConfig>(instanceName);
            
            // 优先从本地缓存读取
            if (TryGetFromCache<TConfig, TValue>(configKey, propertyPath, out TValue cachedValue))
            {
                // A hit requires every segment, including the last, to resolve to a non-null value
                // of type TValue. A null leaf counts as a miss and falls through to the reload
                // below.
                return cachedValue;
            }
            
            // 加载整个配置到缓存
            this.Get<TConfig>(instanceName);
            // 再次尝试从缓存读取
            if (TryGetFromCache<TConfig, TValue>(configKey, propertyPath, out TValue value))
            {
                return value;
            }
            // Reached when even the freshly loaded object can't resolve the path, for example when
            // a segment is missing, a value on the path is null, or the cast to TValue fails. The
            // service is then asked for that single property's JSON.
            var json = _configService.GetPropertyJson(configKey, propertyPath);

            // 回退到RPC调用（兼容场景）
            return JsonHelper.DeserializeObjectByString<TValue>(json);
        }

        /// <summary>
        /// 设置配置属性
        /// </summary>
        public void SetProperty<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, TValue value) where TConfig : class
        {
            // A null instanceName selects the bare type-name key.
            SetProperty(propertyExpression, value, null);
        }

        public void SetProperty<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, TValue value, string instanceName) where TConfig : class
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));
                
            string propertyPath = ExpressionHelper.GetPropertyPath(propertyExpression);
            string configKey = GetConfigKey<TConfig>(instanceName);
            // The value is serialized before the cache is touched, so a serializer exception
            // leaves the cached object in place.
            string valueJson = JsonHelper.SerializeObjectByModel(value);

            // 清除旧缓存，确保下次读取获取最新值
            _cache.TryRemove(configKey, out _);
            
            // Only the service receives the new value. Because the local object was dropped rather
            // than patched, the next GetProperty misses and reloads the whole object through Get.
            _configService.SetPropertyJson(configKey, propertyPath, valueJson);
        }
        
         /// <summary>
        /// 监听配置属性变更（基于表达式，防止属性名写错）
        /// </summary>
        public void Subscribe<TConfig, TValue>(
            Expression<Func<TConfig, TValue>> propertyExpression, 
            Action callback) where TConfig : class
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression)); 
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
                
            // The key is "TypeName.Path", or the bare "TypeName" when the path is null, and
            // carries no instance name. OnConfigChanged looks up exactly these strings: a change
            // to path "A.B" of type Cfg notifies the keys "Cfg", "Cfg.A" and "Cfg.A.B".
            string propertyPath = ExpressionHelper.GetPropertyPath(propertyExpression);
            // 构造请求键：支持对象级订阅和属性级订阅
            string requestKey = propertyPath != null 
                ? $"{typeof(TConfig).Name}.{propertyPath}" 
                : typeof(TConfig).Name;  // 对象级订阅

            // 统一适配：将无参Action包装为带参数的回调（忽略参数）
            var subscription = new Subscription
            {
                Id = Guid.NewGuid(),
                OriginalCallback = callback,
                Callback = _ => callback()
            };

            // The list append and the count increment share one lock, so the count equals the
            // number of Subscription entries under the key. Subscribing the same callback twice
            // adds two entries and raises the count to 2.
            lock (_lockObj)
            {
                // 本地订阅
                if (!_localSubscribers.ContainsKey(requestKey))
                {
                    _localSubscribers[requestKey] = new List<Subscription>();
                }
                _localSubscribers[requestKey].Add(subscription);
                
                // 引用计数
                if (!_rpcSubscriptionRefCount.ContainsKey(requestKey))
                {
                    _rpcSubscriptionRefCount[requestKey] = 0;
                }
                _rpcSubscriptionRefCount[requestKey]++;
            }
        }
        
        /// <summary>
        /// 取消订阅属性变更
        /// </summary>
        public void Unsubscribe<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, Action<TValue> callback) where TConfig : class
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
                
            // This key must be built exactly as Subscribe built it, or the lookup below finds
            // nothing.
            string propertyPath = ExpressionHelper.GetPropertyPath(propertyExpression);
            // 构造请求键：支持对象级订阅和属性级订阅
            string requestKey = propertyPath != null 
                ? $"{typeof(TConfig).Name}.{propertyPath}" 
                : typeof(TConfig).Name;  // 对象级订阅
            
            lock (_lockObj)
            {
                // An unknown key means nothing is subscribed there; the call returns quietly.
                if (!_localSubscribers.TryGetValue(requestKey, out var list))
                    return;
                
                // 根据 OriginalCallback 匹配
                var toRemove = list.Where(s => Equals(s.OriginalCallback, callback)).ToList();
                // No entry for this delegate: the call is logged at debug level and nothing
                // changes.
                if (toRemove.Count == 0)
                {
                    LogHelper.Quote.LogDebug($"[ConfigCache] 未找到匹配的订阅: {requestKey}");
                    return;
                }
                
                // Every matching entry is removed and decrements the count once. When the count
                // reaches zero, both dictionary entries go, so OnConfigChanged stops finding the
                // key. Example: two subscriptions of one callback give count 2; one call removes
                // both, taking the count 2 to 1 to 0, and the key disappears.
                foreach (var item in toRemove)
                {
                    list.Remove(item);
                    
                    // 减少引用计数
                    if (_rpcSubscriptionRefCount.ContainsKey(requestKey))
                    {
                        _rpcSubscriptionRefCount[requestKey]--;
                        if (_rpcSubscriptionRefCount[requestKey] == 0)
                        {
                            _localSubscribers.Remove(requestKey);
                            _rpcSubscriptionRefCount.Remove(requestKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 取消无参数订阅
        /// </summary>
        public void Unsubscribe<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, Action callback) where TConfig : class
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            string propertyPath = ExpressionHelper.GetPropertyPath(propertyExpression);
            // IsNullOrEmpty maps both a null and an empty path to the object-level key.
            string requestKey = string.IsNullOrEmpty(propertyPath)
                ? typeof(TConfig).Name  // 对象级订阅
                : $"{typeof(TConfig).Name}.{propertyPath}";

            lock (_lockObj)
            {
                if (!_localSubscribers.TryGetValue(requestKey, out var list))
                    return;

                // Delegate equality compares target and method, so the same method group or the
                // same lambda instance that was subscribed matches. A separately written lambda
                // with the same body does not.
                var toRemove = list.Where(s => Equals(s.OriginalCallback, callback)).ToList();
                if (toRemove.Count == 0)
                {
                    LogHelper.Quote.LogDebug($"[ConfigCache] 未找到匹配的订阅: {requestKey}");
                    return;
                }

                // Same removal rule as above: one decrement per matching entry, and the key is
                // dropped from both dictionaries at zero.
                foreach (var item in toRemove)
                {
                    list.Remove(item);

                    if (_rpcSubscriptionRefCount.ContainsKey(requestKey))
                    {
                        _rpcSubscriptionRefCount[requestKey]--;
                        if (_rpcSubscriptionRefCount[requestKey] == 0)
                        {
                            _localSubscribers.Remove(requestKey);
                            _rpcSubscriptionRefCount.Remove(requestKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 订阅多个属性变更（回调接收发生变更的属性路径列表）
        /// </summary>
        /// <typeparam name="TConfig">配置类型</typeparam>
        /// <param name="callback">回调函数，参数为变更的属性路径列表</param>
        /// <param name="propertyExpressions">属性表达式列表</param>
        public void SubscribeMany<TConfig>(
            Action<IList<string>> callback,
            params Expression<Func<TConfig, object>>[] propertyExpressions) where TConfig : class
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            // An empty expression list is rejected, since the registration could never match a
            // property-level change.
            if (propertyExpressions == null || propertyExpressions.Length == 0)
                throw new ArgumentException("至少需要一个属性表达式");

            // Each path is prefixed with the simple type name, so a path P on type Cfg is stored
            // as "Cfg.P".
            string typeName = typeof(TConfig).Name;
            var propertyPaths = propertyExpressions
                .Select(expr => typeName + "." + ExpressionHelper.GetPropertyPath(expr))
                .ToList();

            // The dictionary is keyed by the callback delegate, so registering the same callback
            // again replaces the earlier path list instead of adding a second registration.
            lock (_lockObj)
            {
                // 保存订阅信息
                _multiSubscriptions[callback] = new MultiPropertySubscription
                {
                    ConfigType = typeof(TConfig),
                    Callback = callback,
                    PropertyPaths = propertyPaths
                };
            }
        }

        /// <summary>
        /// 取消订阅多个属性变更
        /// </summary>
        public void UnsubscribeMany(Action<IList<string>> callback)
        {
            // Removal uses delegate equality; an unknown callback does nothing.
            lock (_lockObj)
            {
                _multiSubscriptions.Remove(callback);
            }
        }

        /// <summary>
        /// Work is queued with InvokeAsync, so the event source returns immediately. The cache
        /// update and all callbacks then run later on the UI thread, in dispatcher order.
        /// Application.Current must be non-null when an event arrives.
        /// </summary>
        private void OnConfigChanged(ConfigChangedEventArgs e)
        {
            // 切换到UI线程执行回调
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // ConfigType is used as a plain string key. It matches subscription keys and cache
                // keys built from bare type names; entries stored as "TypeName:instance" never
                // match it.
                var typeName = e.ConfigType;
                // The cache is updated inside the lock before any callback runs, so handlers that
                // read through Get or GetProperty already see the new values. The lock is
                // reentrant on the UI thread, and subscriber lists are copied with ToList before
                // iterating.
                lock (_lockObj)
                {
                    // 先更新本地缓存
                    UpdateLocalCache(e);

                    // A "*" event notifies object-level subscribers, every multi-property
                    // subscriber of the type with its full path list, and all property-level keys
                    // under "TypeName.". It then returns without running the property-level branch
                    // below.
                    if (e.PropertyPath == "*")
                    {
                        // *** 整个配置对象变更 ***

                        // 1. 订阅了该配置类型（对象级）的订阅者收到回调
                        if (_localSubscribers.TryGetValue(typeName, out var typeSubscribers))
                        {
                            foreach (var subscriber in typeSubscribers.ToList())
                            {
                                try
                                {
                                    // The object-level wrappers built by Subscribe discard this
                                    // JSON argument.
                                    subscriber.Callback(e.NewValueJson);
                                }
                                catch (Exception ex)
                                {
                                    APMLogger.AddQuoteExceptionAndLocal(ex, "ConfigCacheManager.OnConfigChanged");
                                }
                            }
                        }

                        // 2. 同配置类型的多属性订阅者收到回调，propertyPaths 全部传入（"*" 语义 = 整个配置对象变更）
                        foreach (var sub in _multiSubscriptions.Values)
                        {
                            // Any of the subscribed paths may have changed, so each matching
                            // callback receives its own complete path list.
                            if (sub.ConfigType.Name == typeName)
                            {
                                try
                                {
                                    sub.Callback(sub.PropertyPaths);
                                }
                                catch (Exception ex)
                                {
                                    APMLogger.AddQuoteExceptionAndLocal(ex, "ConfigCacheManager.OnConfigChanged");
                                }
                            }
                        }

                        // 3. 该配置类型下的属性级订阅者收到回调
                        var crossTypeKeys = _localSubscribers.Keys
                            .Where(key => key.StartsWith(typeName + "."))
                            .ToList();
                        // Keys are snapshotted first. The trailing "." in the prefix keeps type
                        // Cfg from matching keys that belong to a type such as CfgExtra.
                        foreach (var key in crossTypeKeys)
                        {
                            if (_localSubscribers.TryGetValue(key, out var subscribers))
                            {
                                foreach (var subscriber in subscribers.ToList())
                                {
                                    try
                                    {
                                        // A property-level subscriber is passed the whole object's
                                        // JSON here, not its own property's value.
                                        subscriber.Callback(e.NewValueJson);
                                    }
                                    catch (Exception ex)
                                    {
                                        APMLogger.AddQuoteExceptionAndLocal(ex, "ConfigCacheManager.OnConfigChanged");
                                    }
                                }
                                LogHelper.Quote.LogDebug($"[ConfigCache] 已通知 {subscribers.Count} 个订阅: {key}");
                            }
                        }
                        // Ends the "*" case so the property-chain logic below does not run for it.
                        return;
                    }

                    // *** 属性级变更 ***

                    // 1. 构造需要通知的订阅键（配置类型及各级属性路径）
                    var propertyPath = e.PropertyPath;
                    // Every prefix of the path becomes a key. For type Cfg and path "A.B.C",
                    // keysToNotify is Cfg, Cfg.A, Cfg.A.B and Cfg.A.B.C. Object-level and ancestor
                    // subscribers are notified, but a deeper key such as Cfg.A.B.C.D is not.
                    var parts = propertyPath.Split('.');
                    var keysToNotify = new List<string> { typeName };
                    string currentPath = "";
                    foreach (var part in parts)
                    {
                        currentPath = string.IsNullOrEmpty(currentPath) ? part : currentPath + "." + part;
                        keysToNotify.Add(typeName + "." + currentPath);
                    }

                    // 2. 同配置类型的多属性订阅者收到回调（检查变更路径是否在订阅列表中）
                    var exactPath = typeName + "." + propertyPath;
                    foreach (var sub in _multiSubscriptions.Values)
                    {
                        // A multi-property subscriber fires only on an exact path match, so a
                        // change to "Cfg.A.B" does not reach a registration that lists only
                        // "Cfg.A". The callback receives a one-element list holding that path.
                        if (sub.ConfigType.Name == typeName && sub.PropertyPaths.Contains(exactPath))
                        {
                            try
                            {
                                sub.Callback(new List<string> { exactPath });
                            }
                            catch (Exception ex)
                            {
                                APMLogger.AddQuoteExceptionAndLocal(ex, "ConfigCacheManager.OnConfigChanged");
                            }
                        }
                    }

                    // 3. 通知单属性订阅者（parent → child 路径链都可能命中）
                    foreach (var key in keysToNotify)
                    {
                        if (_localSubscribers.TryGetValue(key, out var subscribers))
                        {
                            foreach (var subscriber in subscribers.ToList())
                            {
                                try
                                {
                                    // Every key on the chain is passed the changed property's
                                    // JSON, so an ancestor subscriber receives the leaf's value,
                                    // not its own. A throwing callback is logged, and the
                                    // remaining callbacks still run.
                                    subscriber.Callback(e.NewValueJson);
                                }
                                catch (Exception ex)
                                {
                                    APMLogger.AddQuoteExceptionAndLocal(ex, "ConfigCacheManager.OnConfigChanged");
                                }
                            }
                        }
                    }
                }
            });
        }
        
        /// <summary>
        /// 更新本地缓存
        /// </summary>
        private void UpdateLocalCache(ConfigChangedEventArgs e)
        {
            // Any failure is caught and logged, such as a mismatched JSON shape or a throwing
            // setter. The cached object then keeps the value it had before this event.
            try
            {
                var key = e.ConfigType;
                var propertyPath = e.PropertyPath;
                
                // 特殊情况：整个配置对象变更 (PropertyPath == "*")
                if (propertyPath == "*")
                {
                    LogHelper.Quote.LogDebug($"[ConfigCache] 整个配置对象变更: {key}");
                    // 整个对象被重新加载，重新反序列化到配置对象
                    if (_cache.TryGetValue(key, out var obj))
                    {
                        var freshObj = JsonSerializer.Deserialize(e.NewValueJson, obj.GetType(), JsonParser.Instanse.DeserializerOptions);
                        _cache[key] = freshObj;
                    }
                    return;
                }
                
                // 正常情况：只更新具体属性
                if (!_cache.TryGetValue(key, out var cachedObj))
                    return;
                
                // 更新配置对象的属性
                var parts = propertyPath.Split('.');
                // All segments but the last are read to reach the owner of the final property. For
                // "A.B.C" it reads cached.A, then .B, and sets C on that object. A missing or null
                // segment along the way stops the update with a debug log.
                object current = cachedObj;

                for (int i = 0; i < parts.Length - 1; i++)
                {
                    var prop = current.GetType().GetProperty(parts[i]);
                    if (prop == null)
                    {
                        LogHelper.Quote.LogDebug($"[ConfigCache] 属性路径无效: {key}.{propertyPath}");
                        return;
                    }
                    current = prop.GetValue(current);
                    if (current == null)
                    {
                        LogHelper.Quote.LogDebug($"[ConfigCache] 中间属性为null: {key}.{parts[i]}");
                        return;
                    }
                }

                var finalPropName = parts[parts.Length - 1];
                // The name must match a public property exactly. A missing or read-only leaf is
                // skipped without a log entry.
                var finalProp = current.GetType().GetProperty(finalPropName);
                if (finalProp != null && finalProp.CanWrite)
                {
                    // The JSON is parsed into the property's declared type before it is assigned.
                    var newValue = JsonSerializer.Deserialize(e.NewValueJson, finalProp.PropertyType, JsonParser.Instanse.DeserializerOptions);
                    finalProp.SetValue(current, newValue);
                    LogHelper.Quote.LogDebug($"[ConfigCache] 缓存已更新: {key}.{propertyPath}");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogDebug($"[ConfigCache] 更新缓存失败: {e.ConfigType}.{e.PropertyPath}, 错误: {ex.Message}");
                APMLogger.AddQuoteExceptionAndLocal(ex, "ConfigCacheManager.UpdateLocalCache");
            }
        }
        
        /// <summary>
        /// 尝试从缓存读取属性值
        /// </summary>
        private bool TryGetFromCache<TConfig, TValue>(string configKey, string propertyPath, out TValue value)
        {
            // Without a cached object there is nothing to walk, so this returns false and the
            // caller reloads.
            if (_cache.TryGetValue(configKey, out var cachedObj))
            {
                try
                {
                    // 沿属性路径获取值
                    var parts = propertyPath.Split('.');
                    object current = cachedObj;
                    
                    // Each segment, the last one included, must name an existing property with a
                    // non-null value. For "A.B", a null cached.A returns false, and so does a
                    // property that really holds null.
                    foreach (var part in parts)
                    {
                        var prop = current.GetType().GetProperty(part);
                        if (prop == null)
                        {
                            value = default;
                            return false;
                        }
                        current = prop.GetValue(current);
                        if (current == null)
                        {
                            value = default;
                            return false;
                        }
                    }
                    
                    // For value types this unboxing needs the exact type: an int property read as
                    // long throws InvalidCastException, which the catch below reports as a miss.
                    value = (TValue)current;
                    return true;
                }
                catch
                {
                    value = default;
                    return false;
                }
            }
            
            value = default;
            return false;
        }
        
        /// <summary>
        /// 获取配置Key (配置类型名称)
        /// </summary>
        private string GetConfigKey<T>(string instanceName)
        {
            // With T = Cfg, instanceName "x" gives "Cfg:x"; a null or empty instanceName gives
            // "Cfg".
            var typeName = typeof(T).Name;
            return string.IsNullOrEmpty(instanceName)
                ? typeName
                : $"{typeName}:{instanceName}";
        }

        // ========== 交易业务设置 ==========

        public TValue GetTradeSettingProperty<TValue>(Expression<Func<ProductTradeSettings, TValue>> propertyExpression, ProductClass productClass)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));

            // Reads the cached TradeSettings, loading it on first use. The Option branch is used
            // for the option class and Futures for every other value.
            var tradeSettings = Get<TradeSettings>();
            var productSettings = productClass == ProductClass.期权 ? tradeSettings.Option : tradeSettings.Futures;
            // The getter is compiled and applied to the chosen branch, so no path string is walked
            // here.
            var compiled = ExpressionHelper.CompileGetter(propertyExpression);
            return compiled(productSettings);
        }

        public void SetTradeSettingProperty<TValue>(Expression<Func<ProductTradeSettings, TValue>> propertyExpression, TValue value, ProductClass productClass)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));

            string propertyPath = ExpressionHelper.GetPropertyPath(propertyExpression);
            string productSubPath = productClass == ProductClass.期权 ? "Option" : "Futures";
            // The path is nested under the chosen branch: a property path "Qty" for futures
            // becomes "Futures.Qty" under the fixed "TradeSettings" key.
            string fullPropertyPath = $"{productSubPath}.{propertyPath}";
            string valueJson = JsonHelper.SerializeObjectByModel(value);

            // Unlike SetProperty, the cached TradeSettings is not removed here. It changes only
            // when the resulting change event is patched in by UpdateLocalCache.
            _configService.SetPropertyJson("TradeSettings", fullPropertyPath, valueJson);
        }

        public void SubscribeTradeSettingProperty<TValue>(Expression<Func<ProductTradeSettings, TValue>> propertyExpression, ProductClass productClass, Action callback)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            string propertyPath = ExpressionHelper.GetPropertyPath(propertyExpression);
            string productSubPath = productClass == ProductClass.期权 ? "Option" : "Futures";
            // The key "TradeSettings.Futures.P" or "TradeSettings.Option.P" matches the chain
            // OnConfigChanged builds for a TradeSettings event with path "Futures.P" or
            // "Option.P".
            string fullRequestKey = $"TradeSettings.{productSubPath}.{propertyPath}";

            // 统一适配：将无参Action包装为带参数的回调（忽略参数）
            var subscription = new Subscription
            {
                Id = Guid.NewGuid(),
                OriginalCallback = callback,
                Callback = _ => callback()
            };

            lock (_lockObj)
            {
                // 本地订阅
                if (!_localSubscribers.ContainsKey(fullRequestKey))
                {
                    _localSubscribers[fullRequestKey] = new List<Subscription>();
                }
                _localSubscribers[fullRequestKey].Add(subscription);

                // 引用计数
                if (!_rpcSubscriptionRefCount.ContainsKey(fullRequestKey))
                {
                    _rpcSubscriptionRefCount[fullRequestKey] = 0;
                }
                _rpcSubscriptionRefCount[fullRequestKey]++;

                // A count of 1 marks the first subscription under this key. Only the log text
                // differs; registration is the same as in Subscribe.
                if (_rpcSubscriptionRefCount[fullRequestKey] == 1)
                {
                    LogHelper.Quote.LogDebug($"[ConfigCache] 首次订阅RPC事件: {fullRequestKey}");
                }
                else
                {
                    LogHelper.Quote.LogDebug($"[ConfigCache] 本地订阅 (引用计数: {_rpcSubscriptionRefCount[fullRequestKey]}): {fullRequestKey}");
                }
            }
        }

        public void UnsubscribeTradeSettingProperty<TValue>(Expression<Func<ProductTradeSettings, TValue>> propertyExpression, ProductClass productClass, Action callback)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            string propertyPath = ExpressionHelper.GetPropertyPath(propertyExpression);
            string productSubPath = productClass == ProductClass.期权 ? "Option" : "Futures";
            // This key must be built exactly as SubscribeTradeSettingProperty built it, or the
            // lookup below finds nothing.
            string fullRequestKey = $"TradeSettings.{productSubPath}.{propertyPath}";

            lock (_lockObj)
            {
                if (!_localSubscribers.TryGetValue(fullRequestKey, out var list))
                    return;

                // 根据 OriginalCallback 匹配
                var toRemove = list.Where(s => Equals(s.OriginalCallback, callback)).ToList();
                if (toRemove.Count == 0)
                {
                    LogHelper.Quote.LogDebug($"[ConfigCache] 未找到匹配的订阅: {fullRequestKey}");
                    return;
                }

                // Each matching entry is removed with one decrement. At zero, both dictionary
                // entries are dropped; otherwise the remaining count is logged.
                foreach (var item in toRemove)
                {
                    list.Remove(item);

                    if (_rpcSubscriptionRefCount.ContainsKey(fullRequestKey))
                    {
                        _rpcSubscriptionRefCount[fullRequestKey]--;
                        if (_rpcSubscriptionRefCount[fullRequestKey] == 0)
                        {
                            _localSubscribers.Remove(fullRequestKey);
                            _rpcSubscriptionRefCount.Remove(fullRequestKey);
                            LogHelper.Quote.LogDebug($"[ConfigCache] 取消RPC事件订阅: {fullRequestKey}");
                        }
                        else
                        {
                            LogHelper.Quote.LogDebug($"[ConfigCache] 本地取消订阅 (剩余引用: {_rpcSubscriptionRefCount[fullRequestKey]}): {fullRequestKey}");
                        }
                    }
                }
            }
        }
    }
}
