// Stand-in for the platform SDK (namespace Hevo.Interface.Rpc): the interfaces of the services
// that the data process serves to the window processes, and the RPC event plumbing. Not the
// platform's code: only the members the module calls.
using System.Linq.Expressions;
using System.Text;
using Newtonsoft.Json;

namespace Hevo.Interface.Rpc
{
    /// <summary>Typed access to the settings, with change subscriptions.</summary>
    public interface IConfigAccessor
    {
        T Get<T>(string instanceName = null) where T : class;
        TValue GetProperty<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression) where TConfig : class;
        TValue GetProperty<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, string instanceName) where TConfig : class;
        void SetProperty<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, TValue value) where TConfig : class;
        void SetProperty<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, TValue value, string instanceName) where TConfig : class;
        void Subscribe<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, Action callback) where TConfig : class;
        void Unsubscribe<TConfig, TValue>(Expression<Func<TConfig, TValue>> propertyExpression, Action callback) where TConfig : class;
    }

    /// <summary>Events of the console (the data process) that a window process listens to.</summary>
    public partial interface IConsoleEventService
    {
        event Action NotifyBuAppShutDown;
    }

    /// <summary>An event raised by a service in the data process, as sent to a window process.</summary>
    public class EventNotification
    {
        public string InterfaceName { get; set; }
        public string EventName { get; set; }
        public string ArgsJson { get; set; }
    }

    /// <summary>Hands each RPC event that arrives to the listeners of its interface and event.</summary>
    public static class RpcClientEventManager
    {
        private static readonly Dictionary<(string, string), Action<EventNotification>> _listeners = new Dictionary<(string, string), Action<EventNotification>>();

        public static void Listen(string interfaceName, string eventName, Action<EventNotification> listener)
        {
            lock (_listeners)
            {
                _listeners.TryGetValue((interfaceName, eventName), out var current);
                _listeners[(interfaceName, eventName)] = current + listener;
            }
        }

        public static void Dispatch(EventNotification notification)
        {
            if (notification == null)
                return;
            Action<EventNotification> listener;
            lock (_listeners)
                _listeners.TryGetValue((notification.InterfaceName, notification.EventName), out listener);
            listener?.Invoke(notification);
        }
    }

    /// <summary>Turns RPC payloads (UTF-8 JSON) into models.</summary>
    public static class ModelConverters
    {
        public static T ConvertBytesToModel<T>(byte[] bytes) =>
            JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));

        public static byte[] ConvertModelToBytes<T>(T model) =>
            Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(model));
    }

    /// <summary>The market settings file and the price decimals per market and per code.</summary>
    public class MarketIniSnapshot
    {
        public string MarketIniContent { get; set; }
        public Dictionary<string, string> PriceDecimal { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> CodeDecimal { get; set; } = new Dictionary<string, string>();
    }

    public interface IMarketIniService
    {
        Task<MarketIniSnapshot> GetMarketIniSnapshot();
    }
}
