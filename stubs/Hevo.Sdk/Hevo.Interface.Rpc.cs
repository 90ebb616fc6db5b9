// Stand-in for the platform SDK, namespace Hevo.Interface.Rpc: the interfaces of the services the
// data process serves the window processes, the records that travel between them, the config
// accessor and the RPC event plumbing. Not the platform's code: only the members the module calls,
// under the names it calls.
using Hevo.Core;
using System.Linq.Expressions;
using System.Text;
using Newtonsoft.Json;

namespace Hevo.Interface.Rpc
{
    public partial interface IConsoleEventService
    {
        /// <summary>The user's drawn warning lines changed.</summary>
        event Action WarningLineChanged;
    }

    public partial interface IConsoleEventService
    {
        event Action<bool> NotifyTradeLine;
        event Action<Flight.Base.HotkeyEnum> ChangeHotKeyExplain;
        event Action ShowCandleTimeDeltHandler;

        void InvokeShowCandleTimeDelt();
        void InvokeNotifyDrawWarnLine();
    }

    /// <summary>The alerts of the data process, as the quote pages reach them.</summary>
    public partial interface IWarnManagerService
    {
    }

    /// <summary>The console's events of a process, as the quote pages listen to them.</summary>
    public partial interface IConsoleEventService
    {
        /// <summary>Raised with the id of a layout window that closed.</summary>
        event Action<string> LayoutWindowClosed;

        /// <summary>Raised to open the community tab of a market and code: on its draw-line page (true) or its community page (false).</summary>
        event Action<bool, string, string> OpenCommunityTabEvent;

        /// <summary>Raised when the user activates the level-2 quote of index futures.</summary>
        event Action ActivateIndexL2Event;
    }

    /// <summary>Turns models into the records that travel between the processes.</summary>
    public static partial class DtoExtension
    {
    }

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
    }

    /// <summary>
    /// Hands each RPC event that arrives to the window side's proxies. In the stand-in the data
    /// side's services raise their events in this process themselves, so no proxy listens.
    /// </summary>
    public static class RpcClientEventManager
    {
        public static void Dispatch(EventNotification notification) { }
    }

    /// <summary>Turns RPC payloads (UTF-8 JSON) into models.</summary>
    public static class ModelConverters
    {
        public static T ConvertBytesToModel<T>(byte[] bytes) =>
            JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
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

    /// <summary>The securities held by the main account changed.</summary>
    public partial interface IPositionStockRpcService
    {
        event Action PositionChanged;
        void SetAsynctoSelf(bool value);
    }

    public partial interface IWarnManagerService
    {
        event Action<AlertEventArgsDto> ResultTriggered;
        event Action<AlertEventArgsDto> AlertFlashingTriggered;
        event Action<WarnType> ResultReaded;
        event Action<WarnDataDto> LocalWarnAdd;
        event Action<WarnDataDto> LocalWarnUpdate;
        event Action<WarnDataDto> LocalWarnDelete;
        event Action<bool, WarnType> WarnDataListChanged;
        event Action<WarnDataDto, string> LocalWarnTriggered;
        event Action<CloudTriggerArgDto> CloudTriggered;
        event Action WarnResultDataChanged;
        List<ResultDataDto> GetWarnResultDataList(WarnType warnType = WarnType.Security);
        Task<List<WarnDataDto>> GetWarnDataListAsync(WarnType warnType = WarnType.Security);
        Task<List<SecurityDto>> GetWarnSecurityList();
        Task<ImageType> GetBellStatus(bool fromTitleBar = true, SecurityDto security = null);
        SecurityDto GetWarnSecurity(WarnType warnType);
        int GetAvaliableCount();
        SecurityDto GetLastSetGlobalSecurity();
        Dictionary<WarnMode, bool> GetLastWarnModelMap();
        Task<ResultInfo> AddNewWarn(WarnDataDto warnData, ImageType type = ImageType.None);
        Task<ResultInfo<List<AddWarnResultDto>>> AddNewWarnList(List<WarnDataDto> warnDataList);
        Task<ResultInfo> DeleteWarnData(WarnDataDto warnData, bool needPersistSave = true);
        Task<ResultInfo> DeleteWarnDataList(List<WarnDataDto> warnDataList);
        Task<ResultInfo> UpdateWarnData(WarnDataDto warnData);
        void SetWarnSecurity(SecurityDto security);
        void HandleCloudWarnDataTriggered(CloudTriggerArgDto arg);
        void SaveResultDataListToJson();
        bool IsOverCountLimit(int addCount = 1);
        ImageType GetBellStatusSync(bool fromTitleBar = true, SecurityDto security = null);
        void ShowWarnWindow(OpenWarnWindowArg arg);
    }

    /// <summary>A block (a user's list of securities) as it travels between the processes.</summary>
    public partial class BlockDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public partial class BlockStockSubItemDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>Turns models into the records that travel between the processes, and back.</summary>
    public static partial class DtoExtension
    {
        /// <summary>Called as a plain static by some files; the extension is Ths.Sdk.SecurityDtoExtension.ToDto.</summary>
        public static SecurityDto ToDto(Security security) => Ths.Sdk.SecurityDtoExtension.ToDto(security);

        public static Security ToModel(this SecurityDto dto) => dto == null ? null : new Security(dto.Market, dto.Code);

        public static BlockDto ToDto(this Block block) => block == null ? null : new BlockDto { Id = block.id, Name = block.name };

        public static Block ToModel(this BlockDto dto) => dto == null ? null : new Block(dto.Id, dto.Name);

        public static BlockStockSubItem ToModel(this BlockStockSubItemDto dto) =>
            dto == null ? null : new BlockStockSubItem { id = dto.Id, name = dto.Name };
    }

    public partial interface IConsoleEventService
    {
        /// <summary>Opens the user's service centre.</summary>
        event Action OpenUserCenter;
        /// <summary>Opens the Level-2 purchase page.</summary>
        event Action OpenLevel2Html;
        /// <summary>The user changes account: the client restarts to the login box.</summary>
        event Action ChangeAccout;
        void InvokeChangeAccout();
        void InvokeOpenUserCenter();
    }
}
