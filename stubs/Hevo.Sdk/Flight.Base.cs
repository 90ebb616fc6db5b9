// Stand-in for the platform SDK, namespace Flight.Base: the chart settings model, hot keys,
// product classes and function settings. Not the platform's code: only the members the module
// calls, under the names it calls.
namespace Flight.Base
{
    public class ChartLinkageConfig
    {
        public bool IsCrossLineLink { get; set; }
        public bool IsSecurityLink { get; set; }
        public bool IsPeriodLink { get; set; }
        public bool IsTimeLink { get; set; }
        public bool IsTimeRangeLink { get; set; }
    }

    public class CrossFloat
    {
        public bool CrossFloatStatus { get; set; }
    }

    /// <summary>The chart display settings.</summary>
    public partial class ChartShowConfig
    {
        public int RiseAndFallMode { get; set; }
        public int TrendAxisType { get; set; }
        public bool KLineAxisOverTurn { get; set; }
        public ChartLinkageConfig ChartLinkage { get; set; } = new ChartLinkageConfig();
        public CrossFloat CrossFloat { get; set; } = new CrossFloat();
    }

    public enum HotkeyEnum
    {
        None,
        A_KEY,
        AlternativeCandleChildTarget,
        AlternativeCandleTarget,
        AlternativeReCandleTarget,
        AlternativereCandleChildTarget,
        AutoOrderArbitrage,
        BACK,
        Back,
        ChangeMAShow,
        ChangePassword,
        CloseTradeMainWindow,
        DOWN_ARROW,
        DeleteFavoritePage,
        DrawLineWarning,
        DrawTradeLine,
        Draw_Line,
        Draw_Line_Forewarning,
        Draw_Line_Order,
        Esc,
        EscAndBack,
        FORWARD,
        FloatWindowShow,
        FullScreenHinge,
        Fuquan1,
        Fuquan2,
        GroupReturnBackward,
        HK_TRADE_TAB_ClOSE_MERGE,
        HideCandleChildTarget,
        HideCandleTarget,
        InsertFavoritePage,
        KLineOverTurn,
        KeyboardOrder,
        MultiStock2,
        MultiStock3,
        MultiStock4,
        OpenDrawLineTool,
        OpenFutureAccountSetting,
        OpenFutureBankTransfer,
        OpenFutureMarginCenter,
        OpenFutureToolbarOff,
        OpenFutureTradeWindow,
        PLAY,
        PkPositionVisible,
        PositionAnalysis,
        PriceDistribution,
        QuotationReplaySpeed,
        QuotationViewCrossLineLinkage,
        QuotationViewCycLink,
        QuotationViewSecLink,
        QuotationViewTimLink,
        QuotationViewTimeaxisLink,
        REALTIME,
        Recover,
        ReturnBackToFavouritePage,
        ReturnToList,
        ScreenShot,
        SecurityInfoF10,
        ShangZhengIndex,
        ShenZhengIndex,
        SignIn,
        StockOptionAccountAndPassword,
        StockOptionBankTransfer,
        StockOptionCloseTradeMainWindow,
        StockOptionMaiginMonitoring,
        StockOptionTradeMainWindowVisible,
        StrategyManagement,
        SuperpositionSecurities,
        SwitchCycle,
        TradeCondition,
        TradeEmbedded,
        TradeLayout,
        TradeLockTextBox,
        TradeRecover,
        TradeRefresh,
        TradeSetting,
        TradeStopLoss,
        TradeSwitch,
        TransactionDetails,
        Trend,
        TrendAxisType,
        UP_ARROW,
        W_KEY,
        X_KEY,
        Y_KEY,
        Z_KEY,
        Zoom_Big,
        // The window root's version names the replay keys QuotationReplay*, the replay bar's
        // version PLAY, FORWARD and BACK: one key under two spellings.
        QuotationReplayNext = FORWARD,
        QuotationReplayPlay = PLAY,
        QuotationReplayPrev = BACK,
        // The window root names five trade keys TradeMainWindowVisible, TradeToolBarVisible ...,
        // the quote-trade message centre OpenFuture* after the windows they open: one key under
        // two spellings.
        AccountAndPassword = OpenFutureAccountSetting,
        BankTransfer = OpenFutureBankTransfer,
        MaiginMonitoring = OpenFutureMarginCenter,
        TradeMainWindowVisible = OpenFutureTradeWindow,
        TradeToolBarVisible = OpenFutureToolbarOff,
        // The window root hands Esc and Backspace to the main chart group as EscAndBack, which
        // the chart group's return branch names GroupReturnList: one key under two spellings.
        GroupReturnList = EscAndBack,
    }

    public enum ProductClass
    {
        Future,
        Option,
        Combination,
        Spread,
        Arbitrage,
        期权,
    }

    /// <summary>A block of the user changed (its securities or its entry in the list).</summary>
    public partial class BlockStockSubItemChangedArg
    {
        public int BlockId { get; set; }
    }

    public partial class ChartShowConfig
    {
        public bool IsShowCandleTimeBelt { get; set; }
        public bool TimeAverageStatus { get; set; }
    }

    /// <summary>One setting of the function manager.</summary>
    public partial class HevoFunctionSetting
    {
        public string Value { get; set; }
    }

    /// <summary>The function manager's settings.</summary>
    public partial class HevoFunctionManagerModel
    {
        /// <summary>The day (yyyyMMdd) the weak-password check last ran.</summary>
        public HevoFunctionSetting CheckLowSecurityUserTime { get; set; } = new HevoFunctionSetting();
    }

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
