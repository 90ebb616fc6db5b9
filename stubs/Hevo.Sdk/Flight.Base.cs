// Stand-in for the platform SDK (namespace Flight.Base): the chart settings model. Not the
// platform's code: only the members the module calls.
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
}

namespace Flight.Base
{
    public enum HotkeyEnum
    {
        None,
        A_KEY,
        AccountAndPassword,
        AlternativeCandleChildTarget,
        AlternativeCandleTarget,
        AlternativeReCandleTarget,
        AlternativereCandleChildTarget,
        AutoOrderArbitrage,
        BACK,
        Back,
        BankTransfer,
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
        GroupReturnList,
        HK_TRADE_TAB_ClOSE_MERGE,
        HideCandleChildTarget,
        HideCandleTarget,
        InsertFavoritePage,
        KLineOverTurn,
        KeyboardOrder,
        MaiginMonitoring,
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
        QuotationReplayNext,
        QuotationReplayPlay,
        QuotationReplayPrev,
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
        TradeMainWindowVisible,
        TradeRecover,
        TradeRefresh,
        TradeSetting,
        TradeStopLoss,
        TradeSwitch,
        TradeToolBarVisible,
        TransactionDetails,
        Trend,
        TrendAxisType,
        UP_ARROW,
        W_KEY,
        X_KEY,
        Y_KEY,
        Z_KEY,
        Zoom_Big,
    }
}
