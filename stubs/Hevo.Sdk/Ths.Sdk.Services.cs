// Stand-in for the platform SDK (namespace Ths.Sdk): the service proxies of a window process and
// the data process's services they reach, quote subscriptions, the watch list, codes, positions,
// and the settings service with its JSON and expression helpers. Not the platform's code: only
// the members the module calls.
using System.Collections.Concurrent;
using System.Linq.Expressions;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Util.IPC;
using Newtonsoft.Json;

namespace Ths.Sdk
{
    /// <summary>
    /// The services that the data process serves to the window processes, by the interface's
    /// assembly-qualified name. The platform serves them across processes; here both sides share
    /// one process, and the stand-in's own data side (<see cref="DataSideServices"/>) is
    /// registered until something else is registered under the same name.
    /// </summary>
    public partial class IPCServiceHost
    {
        private static readonly ConcurrentDictionary<string, object> _services = DataSideServices.ServedOverIPC();

        public static void Register<T>(T service) where T : class => _services[typeof(T).AssemblyQualifiedName] = service;

        public static T Find<T>(string name) where T : class => _services.TryGetValue(name, out var service) ? service as T : null;
    }

    /// <summary>A window process's proxy to a service of the data process.</summary>
    public partial class ServiceProxy<T> where T : class
    {
        /// <summary>The service registered under <paramref name="name"/> on the data side; calls reach it directly.</summary>
        public static T Create(string name, IPCDataType dataType, int timeout) => IPCServiceHost.Find<T>(name);
    }

    public partial class AppService
    {
        public static ITradeDataCenterService TradeDataCenter => GetService<ITradeDataCenterService>();

        public static IConsoleEventService ConsoleEvent => GetService<IConsoleEventService>();
    }

    /// <summary>A quote subscription: its pushes are raised through <see cref="Pushed"/> until it stops.</summary>
    public partial class DataPushJob
    {
        public string ID { get; set; }
        public bool IsBad { get; set; }

        public event Action<DataPushJob, DataResponse> Pushed;

        public void RaisePushedEvent(DataResponse response) => Pushed?.Invoke(this, response);

        public void Stop() => Pushed = null;
    }

    public static partial class DataPushJobExtension
    {
        public static void Stop(this IEnumerable<DataPushJob> jobs)
        {
            foreach (var job in jobs)
                job.Stop();
        }
    }

    public partial class ProtocolDataCenter
    {
        public Task<DataResponseV2> RequestFuzzySecurityV2(IEnumerable<string> codes) => Task.FromResult(new DataResponseV2());

        public Task<DataResponseV2> RequestRealtimeV2(List<Security> securities, IEnumerable<QuoteField> fields) => Task.FromResult(new DataResponseV2());

        public Task<DataResponseV2> RequestTrendV2(Security security, string date, IEnumerable<QuoteField> fields) => Task.FromResult(new DataResponseV2());

        /// <summary>No quote server is reached, so no subscription is made.</summary>
        public List<DataPushJob> SubscribeRealtimeV2(List<Security> securities, List<QuoteField> fields) => new List<DataPushJob>();
    }

    public static partial class ThsSdkHelper
    {
        /// <summary>A time as the number yyyyMMddHHmm.</summary>
        public static long to_hexin_time(DateTime time) => long.Parse(time.ToString("yyyyMMddHHmm"));
    }

    /// <summary>The names of the product's pages; each is its member's name.</summary>
    public partial class PageNames
    {
    }

    public partial class StockLinkSnapshot
    {
    }

    /// <summary>The links between stocks and their futures.</summary>
    public partial interface IStockLinkService
    {
        Task<StockLinkSnapshot> GetStockLinkSnapshot(bool refresh);
    }

    public partial class CodeModel
    {
    }

    /// <summary>The code table of the trade side.</summary>
    public partial interface ICodeDBAccessorService
    {
        CodeModel GetCodeModel(string code);
        Task<List<CodeModel>> GetCodeModelByKeyAsync(string key);
        List<CodeModel> GetCodeModelsByProductClass(Flight.Base.ProductClass productClass);
    }

    public partial interface ICodeDBManagerService
    {
        CodeModel GetCodeModel(string code);
        Task<List<CodeModel>> GetCodeModelByKeyAsync(string key);
        List<CodeModel> GetCodeModelsByProductClass(Flight.Base.ProductClass productClass);
    }

    /// <summary>The securities that the main account holds.</summary>
    public partial interface IPositionStock
    {
        event Action PositionChanged;
        bool Contains(Security security);
        void SetAsynctoSelf(bool value);
    }

    /// <summary>A contract of the trade side, by its symbol.</summary>
    public partial class Code_F
    {
        public string InstrumentId => Code;
        public bool IsBad => string.IsNullOrEmpty(InstrumentId);
        public Flight.Base.ProductClass ProductClass { get; set; }
        public Code_F TargetContract { get; set; }
    }

    public partial class QuerySupport
    {
        /// <summary>The quote security of each trade symbol; the stand-in holds none until one is added.</summary>
        public static Dictionary<string, Security> THSMarketCodes { get; } = new Dictionary<string, Security>();

        public static bool GetTHSMarketCode(Code_F code, out string marketId, out string stockCode)
        {
            Security security = null;
            lock (THSMarketCodes)
                THSMarketCodes.TryGetValue(code.InstrumentId ?? string.Empty, out security);
            marketId = security?.Market?.ToString();
            stockCode = security?.Code;
            return security != null;
        }
    }

    public partial interface ISelfStockFun
    {
        event SelfStockChangedEventHandler SelfStockChanged;
        event Action MarkChanged;
        Task SyncNow();
        List<Security> SelfSecuities { get; }
        void Add(Security security, bool add_to_begin = true);
        void AddRange(IEnumerable<Security> securities, bool AddRange = true);
        void Remove(Security security);
        void RemoveRange(IEnumerable<Security> list);
        bool Contains(Security security);
        void MoveSecuritiesBefore(Security new_position_security, IEnumerable<Security> to_be_moved_securities);
        void MoveSecuritiesAfter(Security new_position_security, IEnumerable<Security> to_be_moved_securities);
        void MoveSecuritiesToEnd(IEnumerable<Security> to_be_moved_securities);
        void MoveSecuritiesToBegin(IEnumerable<Security> to_be_moved_securities);
        void NotifyMarkChanged();
        bool IsSelfStockChanged { get; }
    }

    /// <summary>A change of the settings: the key, the property path ("*" for the whole object) and the new JSON.</summary>
    public partial class ConfigChangedEventArgs
    {
        public string ConfigType { get; set; }
        public string PropertyPath { get; set; }
        public string NewValueJson { get; set; }
    }

    /// <summary>The settings, as JSON by key ("Type" or "Type:instance").</summary>
    public partial interface IConfigService
    {
        event Action<ConfigChangedEventArgs> ConfigChanged;
        string GetConfigJson(string key);
        void SetConfigJson(string key, string json);
        string GetPropertyJson(string key, string propertyPath);
        void SetPropertyJson(string key, string propertyPath, string valueJson);
    }

    public partial class ProductTradeSettings
    {
    }

    public partial class TradeSettings
    {
        public ProductTradeSettings Futures { get; set; } = new ProductTradeSettings();
        public ProductTradeSettings Option { get; set; } = new ProductTradeSettings();
    }

    public partial class JsonHelper
    {
        /// <summary>
        /// The object that <paramref name="json"/> holds; default for no text or text that is not JSON
        /// of <typeparamref name="T"/>. A collection read from the text replaces the one the object
        /// starts with, through the property's setter.
        /// </summary>
        public static T DeserializeObjectByString<T>(string json, bool logError = true)
        {
            if (string.IsNullOrEmpty(json))
                return default;
            try
            {
                return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            }
            catch (JsonException)
            {
                return default;
            }
        }

        public static string SerializeObjectByModel(object model) => JsonConvert.SerializeObject(model);
    }

    public partial class ExpressionHelper
    {
        /// <summary>The member path of <c>x => x.A.B</c> as "A.B"; null for <c>x => x</c>.</summary>
        public static string GetPropertyPath(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body;
            while (body is UnaryExpression unary && body.NodeType == ExpressionType.Convert)
                body = unary.Operand;
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            return names.Count == 0 ? null : string.Join(".", names);
        }

        public static Func<T, TValue> CompileGetter<T, TValue>(Expression<Func<T, TValue>> expression) => expression.Compile();
    }
}
