// Stand-in for the platform SDK, namespace Flight.Base. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespace Flight.Base): the chart settings model. Not the
//   platform's code: only the members the module calls.
//   Stand-in for the platform SDK (namespaces Flight.Base, Hevo.Cbas and Hevo.Interface.Rpc): the
//   product classes of contracts, the block-change event, the statistics action the competitor
//   survey sends, and the console's warning-line event. Not the platform's code: only the members
//   the module calls.
//   Stand-in for the platform SDK (namespaces Hevo.Interface, Ths.Sdk, Hevo.Util): what the market
//   pages take from them - the security-list interface, where a chosen security came from, the
//   quote requests (which the stand-in answers with empty replies: it has no quote server), the
//   configured addresses (none: the stand-in names no URL) and the JSON helper. Not the
//   platform's code: only the members the module calls.
//   Stand-in for the platform SDK (namespaces Hevo.Sdk, Ths.Sdk, Hevo.Interface, Hevo.Core.Auth.V1,
//   Hevo.Core.Operations, Hevo.Util, Hevo.BusinessModule, Hevo.Sdk.MultiScreen, Flight.Base and
//   Hevo.CompositeControl.WebIntegration): the sign-in (auth centre, login status, the users'
//   history), the title bar's services, the window maker's declared widgets and the embedded
//   browser. Not the platform's code: only the members the module calls.
//   Sign-in signs nobody in: the auth centre reaches no server, so a try fails ("not signed in").
//   The Level-2 payment service answers "not paid": no days left, nothing offered or activated.
//   The advertising client, the performance monitor and the browser (the platform's CefSharp)
//   are not rebuilt: no ad, nothing reported, no page loaded. No address is opened or called.
//   Stand-in for the platform SDK (namespaces Ths.Sdk, Ths.Sdk.StockNameQuery, Flight.Base,
//   Drawing.Abstraction.Interface, Hevo.Common, Hevo.Util, Hevo.Sdk.Internals, Hevo.Core.Protocols):
//   page names, link kinds, the console's chart events, the user's layout settings, contract
//   names, trading hours and the realtime request as the chart pages call them. Not the
//   platform's code: only the members the module calls. Nothing reaches a server: a request is
//   answered with an empty response, and no URL is known.
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Hevo.Core.Auth.V1;
using Hevo.Sdk;
using Hevo.CompositeControl.WebIntegration;
using Hevo.UI.Controls;
using Hevo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ths.Sdk;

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
