// Stand-in for the platform SDK (namespaces Hevo.Interface, Ths.Sdk, Hevo.Util): what the market
// pages take from them - the security-list interface, where a chosen security came from, the
// quote requests (which the stand-in answers with empty replies: it has no quote server), the
// configured addresses (none: the stand-in names no URL) and the JSON helper. Not the
// platform's code: only the members the module calls.
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;

namespace Hevo.Interface
{
    /// <summary>A security list that the page fills or points at a block.</summary>
    public partial interface ISecurityGrid
    {
        string DisplayName { get; set; }
        HashSet<Field> ForbidSortFields { get; set; }
        void RequestBlockSecurities(Block block);
        void OutSetLocalSecurities(List<Security> securities);
    }

    /// <summary>A widget of the multi-contract page, which shows itself smaller there.</summary>
    public partial interface IMultiStockPage
    {
        bool IsMultiStockPage { get; set; }
    }

    /// <summary>A widget whose shown fields are chosen by a name.</summary>
    public partial interface ISetFields
    {
        void SetFields(string fields);
    }

    public partial class KeyboardElfResultCastArgs
    {
        public Block BlockID { get; set; } = Blocks.bad;
        public WhereFromType FromType { get; set; }
        public int Index { get; set; } = -1;
        public Dictionary<string, object> ExtraParams { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>Where a chosen security came from.</summary>
    public enum WhereFromType
    {
        None,
        AllPages,
        BlockList,
        BrifeHK,
        CROSS_ELFIN,
        Click,
        FromBottomBComponent,
        FromBottomBStock,
        FromBottomGrid,
        FromFigureStock,
        FromFilter,
        FromFilterDefault,
        FromFilterReadConfig,
        HYPER_LINK,
        KEYBROAD,
        KeyBoardElfSearchBox,
        KeyboardEx,
        LocationFromPageInfomationAndCenter,
        LocationFromStockased,
        MarketPage,
        OutBarCodeSearchBox,
        OutGuiObject,
        PAN,
        PositionClearing,
        RadarProvider,
        Reinit,
        SecurityBar_Touch_PhantomPanel,
        SecurityBoard,
        Sub_Specified,
        etf,
        future,
        futureshall,
        quote,
        scrollform,
    }

    /// <summary>A security as it crosses between the processes.</summary>
    public partial class SecurityDto
    {
        public string Market { get; set; }
        public string Code { get; set; }
    }
}

namespace Ths.Sdk
{
    public static partial class SecurityDtoExtension
    {
        public static SecurityDto ToDto(this Security security) =>
            security == null ? null : new SecurityDto { Market = security.Market?.ToString(), Code = security.Code };
    }

    public partial class PageNames
    {
        private static readonly List<string> _pages = new List<string>
        {
            QuotationPage, FavouritesPage, ChineseMarketPage, GlobalMarketPage, FuturesPage, OuterDisePage, ForeignExchangePage,
            OptionPage, InfoPage, PriceVolumeDistribution, TradeDetailPage, MultiStockPage, ShangHaiGoldPage, FuturesDiyPage,
            ArbitragePage, BondsPage, NewThreeBoardPage, GlobalPage, test_page,
        };

        /// <summary>The number a page's settings are kept under; -1 for a name that is no page.</summary>
        public static int GetPageIndex(string pageName) => _pages.IndexOf(pageName);

        /// <summary>The page of the number; null for a number that is no page.</summary>
        public static string GetPageName(int index) => index >= 0 && index < _pages.Count ? _pages[index] : null;
    }

    public partial class ProtocolDataCenter
    {
        public Task<DataResponseV2> RequestFuzzySecurityV2(IEnumerable<string> codes) => DataCenterWrap.EmptyReply();

        public Task<DataResponseV2> RequestInfoServerFileBase64V2(string base64Path) => DataCenterWrap.EmptyReply();
    }

    /// <summary>The quote requests of the pages. The stand-in has no quote server: each reply is empty.</summary>
    public static partial class DataCenterWrap
    {
        internal static Task<DataResponseV2> EmptyReply() => Task.FromResult(new DataResponseV2 { Json = string.Empty });

        public static Task<DataResponseV2> RequestRealtimeV2(Security security, List<QuoteField> fields) => EmptyReply();

        public static Task<DataResponseV2> RequestRealtimeV2(List<Security> securities, List<QuoteField> fields) => EmptyReply();

        public static Task<DataResponseV2> RequestInfoServerFileV2(string path) => EmptyReply();
    }
}

namespace Hevo.Core.Protocols
{
    public partial class DataResponseV2
    {
        /// <summary>What the request was for, as the caller names it.</summary>
        public string requestInfo { get; set; }

        /// <summary>Lets go of the reply's data once it has been read.</summary>
        public void Reset() => Json = string.Empty;
    }
}

namespace Hevo.Util
{
    /// <summary>Writes and reads JSON text.</summary>
    public partial class JsonParser
    {
        public static JsonParser Instanse { get; } = new JsonParser();

        public string Serialize(object value) => Newtonsoft.Json.JsonConvert.SerializeObject(value);

        public T DeserializeToStr<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }

    public static partial class APMLogger
    {
        public static void AddQuoteExceptionAndLocal(Exception ex, string where, string extra) =>
            AddQuoteExceptionAndLocal(ex, string.IsNullOrEmpty(extra) ? where : where + " " + extra);
    }
}

namespace Hevo.Interface
{
    /// <summary>Opens the trade windows; a message that needs a sign-in asks for one first.</summary>
    public partial interface ITradeEntryService
    {
        void SendMessageWithLogin(Flight.API.StartType startType, Flight.API.MsgType msgType, string msg);
    }
}

namespace Hevo.Sdk
{
    /// <summary>The futures trade's cached state, as a service of the data process.</summary>
    public partial interface IFlightCacheService
    {
        bool GetIsOpenCongditionSet();
    }

    /// <summary>Sends a chosen contract on to the futures order helper.</summary>
    public partial interface IFutureOrderHelperService
    {
        void SendFutureProcessStrMessage(SecurityDto security);
    }

    /// <summary>The sign-in states of the trade accounts: none is signed in until a sign-in says so.</summary>
    public static partial class FlightCacheHelper
    {
        public static Flight.API.FlightState FuturesLoginState { get; set; } = Flight.API.FlightState.NotLoggedIn;
    }
}

namespace Flight.Base
{
    public partial class ChartShowConfig
    {
        public bool IsShowCandleTimeBelt { get; set; }
        public bool TimeAverageStatus { get; set; }
    }
}

namespace Ths.Sdk
{
    public static partial class AppService
    {
        /// <summary>The events of the console that the window process raises and listens to.</summary>
        public static AppConsoleEvent ConsoleEvent { get; } = new AppConsoleEvent();
    }

    /// <summary>Events between the parts of the product: each Invoke raises its event in this process.</summary>
    public partial class AppConsoleEvent
    {
        public event Action<bool> NotifyTradeLine;
        public event Action<Flight.Base.HotkeyEnum> ChangeHotKeyExplain;
        public event Action ShowCandleTimeDeltHandler;
        public event Action NotifyDrawWarnLine;

        public void InvokeNotifyTradeLine(bool isOpen) => NotifyTradeLine?.Invoke(isOpen);

        public void InvokeShowCandleTimeDelt() => ShowCandleTimeDeltHandler?.Invoke();

        public void InvokeNotifyDrawWarnLine() => NotifyDrawWarnLine?.Invoke();
    }
}
