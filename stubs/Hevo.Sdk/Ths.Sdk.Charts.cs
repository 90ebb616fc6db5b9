// Stand-in for the platform SDK (namespaces Ths.Sdk, Ths.Sdk.StockNameQuery, Flight.Base,
// Drawing.Abstraction.Interface, Hevo.Common, Hevo.Util, Hevo.Sdk.Internals, Hevo.Core.Protocols):
// page names, link kinds, the console's chart events, the user's layout settings, contract
// names, trading hours and the realtime request as the chart pages call them. Not the
// platform's code: only the members the module calls. Nothing reaches a server: a request is
// answered with an empty response, and no URL is known.
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Sdk;

namespace Ths.Sdk
{
    /// <summary>The names of the product's pages; each is its member's name.</summary>
    public partial class PageNames
    {
        public const string ArbitragePage = nameof(ArbitragePage);
        public const string BondsPage = nameof(BondsPage);
        public const string ChineseMarketPage = nameof(ChineseMarketPage);
        public const string FavouritesPage = nameof(FavouritesPage);
        public const string ForeignExchangePage = nameof(ForeignExchangePage);
        public const string FuturesDiyPage = nameof(FuturesDiyPage);
        public const string FuturesPage = nameof(FuturesPage);
        public const string GlobalMarketPage = nameof(GlobalMarketPage);
        public const string GlobalPage = nameof(GlobalPage);
        public const string InfoPage = nameof(InfoPage);
        public const string MultiStockPage = nameof(MultiStockPage);
        public const string NewThreeBoardPage = nameof(NewThreeBoardPage);
        public const string OptionPage = nameof(OptionPage);
        public const string OuterDisePage = nameof(OuterDisePage);
        public const string PriceVolumeDistribution = nameof(PriceVolumeDistribution);
        public const string QuotationPage = nameof(QuotationPage);
        public const string ShangHaiGoldPage = nameof(ShangHaiGoldPage);
        public const string TradeDetailPage = nameof(TradeDetailPage);
        public const string test_page = nameof(test_page);
    }

    /// <summary>The kinds of the platform's links.</summary>
    public enum UrlType
    {
        BasisSet,
        CenterBankExpress,
        CircleLogin,
        CommunityShare,
        CommunityUploadImg,
        DescriptionIconUrl,
        DrawLine,
        EtfHoldSharesStockUrl,
        EtfTopTenStockUrl,
        FedWatch,
        FinancialCalendar,
        FinancialHeadlines,
        FoigenMarketRelated,
        FreeRegister,
        FutureCommunity,
        FutureDiyIndexIntroduction,
        FuturesPageTestUrl,
        HourScroll24,
        L2BuyGuid,
        MacroeconomicNews,
        MarketInforHome,
        OptionProfitAnalysis,
        VersionUrl,
        client_contact,
        client_solution,
    }

    public static partial class ConsoleEvents
    {
        /// <summary>Raised after the user changes the periods the chart bars show.</summary>
        public static event Action ApplyPeriod;

        /// <summary>Raised when the text of a hot key changes.</summary>
        public static event Action<Flight.Base.HotkeyEnum> ChangeHotKeyExplain;

        /// <summary>Raised to start drawing a warning line.</summary>
        public static event Action NotifyDrawWarnLine;

        /// <summary>Raised to open (true) or show the community tab, for a security or, with null, for any.</summary>
        public static event Action<bool, Security> OpenCommunityTabEvent;

        public static void InvokeApplyPeriod() => ApplyPeriod?.Invoke();
        public static void InvokeNotifyDrawWarnLine() => NotifyDrawWarnLine?.Invoke();
        public static void InvokeOpenCommunityTabEvent(bool open, Security security) => OpenCommunityTabEvent?.Invoke(open, security);
    }

    public partial class personal_center
    {
        private const string LayoutButtonState = "layout_set/layout_btn_state/";

        public void SetValue(string path, string value, bool save) => SetValue(path, value);

        /// <summary>Sets one named state of a layout setting, under the setting's path.</summary>
        public void SetLayoutValue(string path, string name, string value) => SetValue(path + "/" + name, value);

        /// <summary>The names of the layout setting's states that are "true", comma-separated.</summary>
        public string GetLayoutValue(string layoutKey, string settingName)
        {
            var prefix = LayoutButtonState + layoutKey + "/" + settingName + "/";
            lock (_values)
                return string.Join(",", _values.Where(p => p.Key.StartsWith(prefix) && p.Value == "true").Select(p => p.Key.Substring(prefix.Length)));
        }
    }

    public static partial class SecurityHelper
    {
        public static bool IsForbidFutOrder(Security security, bool showTip)
        {
            Security futSecurity = null;
            return IsForbidFutOrder(security, ref futSecurity);
        }
    }

    public partial class ProtocolDataCenter
    {
        /// <summary>No quote server is reached: the answer is an empty response.</summary>
        public Task<DataResponseV2> RequestRealtimeV2(Security securities, IEnumerable<QuoteField> fields) => Task.FromResult(new DataResponseV2());
    }

    public static partial class QuerySupport
    {
        public enum InitDataType
        {
            Variety,
        }

        /// <summary>When each table was last loaded.</summary>
        public static Dictionary<InitDataType, DateTime> DataInited { get; } = new Dictionary<InitDataType, DateTime>();

        /// <summary>Loads the variety table; the stand-in has no varieties, so it only records the load.</summary>
        public static Task InitVariety(bool isMerge, bool askOnLine)
        {
            lock (DataInited)
                DataInited[InitDataType.Variety] = DateTime.Now;
            return Task.CompletedTask;
        }
    }

    /// <summary>A futures contract, by its code.</summary>
    public partial class Code_F
    {
        public Code_F(string code) => Code = code ?? string.Empty;

        public string Code { get; }

        /// <summary>The Chinese name of the contract's variety; the stand-in's variety table is empty.</summary>
        public string GetVarietyChineseName() => string.Empty;
    }

    /// <summary>The trading hours of the markets. The stand-in knows no trading session, so every market is closed.</summary>
    public partial class TradeTimeServer
    {
        public static Task<MarketStatus> IsTradeTime(Security security, DateTime time) => Task.FromResult(MarketStatus.Closed);
    }
}

namespace Ths.Sdk.StockNameQuery
{
    /// <summary>Names and option codes of securities; the stand-in's cache is empty.</summary>
    public partial class StockNameCache
    {
        public static StockNameCache Instance { get; } = new StockNameCache();

        /// <summary>The option code of the security; with no code mapped, its own code.</summary>
        public Task<string> AsyncGetOptionCodeByKey(Security security) => Task.FromResult((string)security?.Code ?? string.Empty);

        public string GetSecurityName(string code) => string.Empty;
    }
}

namespace Flight.Base
{
    /// <summary>The business a chart group serves.</summary>
    public enum ChartGroupBusType
    {
        Quote,
        UserDefine,
        CSI,
        ForeignExchangeChart,
        Global,
        MultiStockGroup,
        MutilSC,
        TLZHT,
    }

    public partial class ChartShowConfig
    {
        public bool KLineWaterMarkVisible { get; set; }
        public bool OpenCommunityWhenEnterDrawline { get; set; }
    }
}

namespace Drawing.Abstraction.Interface
{
    /// <summary>The chart components whose functions a chart registers.</summary>
    public enum ComponentType
    {
        TREND,
        DAY,
        WEEK,
        MONTH,
        SEASON,
        YEAR,
        ONE_MIN,
        THREE_MIN,
        FIVE_MIN,
        FIVETEEN_MIN,
        THIRDTY_MIN,
        SIXTY_MIN,
        MULCANDLE,
        CASHFLOW,
        CASHFLOW_SHIXIN_DADAN,
        Chip,
        ChipsDistibution,
        LATEST,
        CHANGE_DIFF,
        CHANGE_DIFF_PERCENT,
        HIGH,
        LOW,
        VOLUME,
        AMOUNT,
        OTHER_INFO,
    }
}

namespace Hevo.Common
{
    public partial class CommonHelpers
    {
        /// <summary>Whether the text is the name of a chart period.</summary>
        public static bool is_contans_period(string text) => Hevo.Sdk.Helpers.GetAllPeiods(true, true).Any(p => p.name == text);
    }
}

namespace Hevo.Util
{
    /// <summary>The platform's links by kind. The stand-in knows no link, so each is empty.</summary>
    public partial class HttpManager
    {
        public static string GetReplaceUrl(Ths.Sdk.UrlType type) => string.Empty;
    }
}

namespace Hevo.Sdk.Internals
{
    public partial class UsersDirectoryManager
    {
        /// <summary>The user files to upload for backup, as the module appends them.</summary>
        public string uploadfiles { get; set; } = string.Empty;
    }
}

namespace Hevo.Core.Protocols
{
    public partial class DataResponse
    {
        /// <summary>Drops the response's data once it has been read.</summary>
        public void Reset() => Json = null;
    }
}
