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
    }

    /// <summary>A widget of the multi-contract page, which shows itself smaller there.</summary>
    public partial interface IMultiStockPage
    {
        bool IsMultiStockPage { get; set; }
    }

    /// <summary>A widget whose shown fields are chosen by a name.</summary>
    public partial interface ISetFields
    {
    }

    public partial class KeyboardElfResultCastArgs
    {
        public int Index { get; set; } = -1;
        public Dictionary<string, object> ExtraParams { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>A security as it crosses between the processes.</summary>
    public partial class SecurityDto
    {
    }
}

namespace Ths.Sdk
{
    public static partial class SecurityDtoExtension
    {
    }

    public partial class PageNames
    {
        private static readonly List<string> _pages = new List<string>
        {
            QuotationPage, FavouritesPage, ChineseMarketPage, GlobalMarketPage, FuturesPage, OuterDisePage, ForeignExchangePage,
            OptionPage, InfoPage, PriceVolumeDistribution, TradeDetailPage, MultiStockPage, ShangHaiGoldPage, FuturesDiyPage,
            ArbitragePage, BondsPage, NewThreeBoardPage, GlobalPage, test_page,
        };

        /// <summary>The page of the number; null for a number that is no page.</summary>
        public static string GetPageName(int index) => index >= 0 && index < _pages.Count ? _pages[index] : null;
    }

    public partial class ProtocolDataCenter
    {

        public Task<DataResponseV2> RequestInfoServerFileBase64V2(string base64Path) => DataCenterWrap.EmptyReply();
    }

    /// <summary>The quote requests of the pages. The stand-in has no quote server: each reply is empty.</summary>
    public static partial class DataCenterWrap
    {
        internal static Task<DataResponseV2> EmptyReply() => Task.FromResult(new DataResponseV2 { Json = string.Empty });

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
    }
}

namespace Hevo.Util
{
    /// <summary>Writes and reads JSON text.</summary>
    public partial class JsonParser
    {

        public string Serialize(object value) => Newtonsoft.Json.JsonConvert.SerializeObject(value);
    }

    public static partial class APMLogger
    {
    }
}

namespace Hevo.Interface
{
    /// <summary>Opens the trade windows; a message that needs a sign-in asks for one first.</summary>
    public partial interface ITradeEntryService
    {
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
    }

    /// <summary>The sign-in states of the trade accounts: none is signed in until a sign-in says so.</summary>
    public static partial class FlightCacheHelper
    {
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

namespace Hevo.Interface.Rpc
{
    public partial interface IConsoleEventService
    {
        event Action<bool> NotifyTradeLine;
        event Action<Flight.Base.HotkeyEnum> ChangeHotKeyExplain;
        event Action ShowCandleTimeDeltHandler;
        event Action NotifyDrawWarnLine;

        void InvokeNotifyTradeLine(bool isOpen);
        void InvokeShowCandleTimeDelt();
        void InvokeNotifyDrawWarnLine();
    }
}

namespace Ths.Sdk
{
    /// <summary>Events between the parts of the product: each Invoke raises its event in this process.</summary>
    public partial class ConsoleEventService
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
