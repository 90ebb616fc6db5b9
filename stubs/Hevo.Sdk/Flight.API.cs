// Stand-in for the platform SDK, namespace Flight.API: the futures-trade module's API and the
// messages and trade records between the quote side and the trade side. The trade module is not
// rebuilt: messages sent to it are kept. Not the platform's code: only the members the module
// calls, under the names it calls.
namespace Flight.API
{
    public enum MsgType
    {
        CBASAction,
        ChangeAccount,
        ChangePassword2Flight_OpenAutoOrder,
        CheckFutVersion,
        CloseAllCharts,
        ConditionLoadCanceled,
        ConditionStatusCancel,
        ExitAccount,
        ExitTrade,
        FlightState,
        ForceCloseWin,
        FutConditionPriceCancelNotice,
        FutConditionPriceNotice,
        FutConditionStatusCancel,
        FutPriceNotf,
        FutTradeUnit,
        FutTradeUnitClose,
        Future_TradePrice,
        FuturesTradeShotCutKey,
        Hevo2Flight_OpenAutoOrder,
        HevoMsg_FutureEmbed,
        HevoMsg_HotkeyAction,
        HevoMsg_KeyboardOrderVisible,
        HevoMsg_TradeToolBarVisible,
        ID_SHOW_WARN_WINDOW,
        ID_SHOW_WINDOW,
        MT_TabNotify,
        ParentEmbedMsg_OpenOrderS,
        ParentEmbedMsg_RequestPositionS,
        ParentEmbedMsg_SecurityChanged,
        ParentEmbedMsg_StopLossConditionOrderS,
        ParentEmbedMsg_TradeLock,
        ParentMsg_FuturesTradeConditionOrder,
        ParentMsg_SetSecurityCode,
        ParentMsg_ShowWindow,
        ParentMsg_SimulatedAccountChanged,
        ParentMsg_WarningShowWindow,
        RecEnableCondition,
        RecEnableStop,
        RecFuturesCondition,
        RecOpenOrder,
        RecPosition,
        RecSetConditionLine,
        RecStopOrder,
        Sel_AutoTrade,
        SetFutEnum,
        ShortengWin,
        ShowNotice,
        ShowNotifyNotAutoHide,
        SimulatedAccount,
        StartParentMsg,
        StockOptionOpenTradeFunctionWindow,
        StockOptionTradeAccountSelect,
        TradeToolsTradingWindowOpen,
        UpdateConditionLine,
        UpdateFutVersion,
        WindowOpen_BuyOrSell,
    }

    public enum StartType
    {
        AccountWin,
        FlightStartHodrsTab,
        FlightStartNormal,
        FromOutSideCall,
        FutureForceClose,
        FutureOrderWin,
        FuturePro,
        FutureSetConditionWin,
        FutureShortengWin,
        FuturesLogin,
        Hide,
        MarginCenter,
        Operator,
        OptionOperator,
        QuoteToFuture,
        StartLoginInKeyboard,
        StartLoginInTrade,
        StartLogoutFromTrade,
        StartTypeQuote,
        StockOptionLogin,
        ToolBar,
        TopToolBar,
        TradeEntry_FuturePrice,
        Trasform,
        VersionCheck,
        VersionUpdate,
    }

    public enum WindowType
    {
        None,
        FUTURE_GET_LOGIN_ACCOUNT,
        FUTURE_TRADE_ENTRY_ID,
        FutureAccount,
        FutureLogin,
        FutureMarginCenter,
        FutureSelf,
        FutureTradeMain,
        FutureTransform,
        STOCK_OPTION_GET_LOGIN_ACCOUNT,
        Unknown,
    }

    /// <summary>The trade side's state; before any sign-in to trading it is Logined_Close.</summary>
    public enum FlightState
    {
        Logined_Close,
        Connecting,
        FlightReady,
        ForSwitch,
        LoginLate,
        LoginSucceeded,
        Logined_OPen,
        None,
        NotLoggedIn,
        Offline,
        Success,
        TradeSync,
        Trade_Connect,
    }

    public enum ProductType
    {
        Future,
        FuturePro,
    }

    public enum TradeExitType
    {
        OnlyExit,
    }

    public enum TradeSimulatedAccountChangedType
    {
        IntoFutureLogin,
    }

    public enum TradeClosePriceOrderType
    {
        Default,
    }

    /// <summary>
    /// The entry to the futures-trade module. The platform loads that module's DLL; the stand-in
    /// has none, so a message sent to it goes to <see cref="ReceiveDllMsgAction"/>'s other end
    /// only: <see cref="SentMessages"/> keeps what was sent.
    /// </summary>
    public partial class ApiController
    {
        public static ApiController Instance { get; } = new ApiController();

        public ProductType ProductType { get; set; }

        /// <summary>Called with each message that the trade module sends back.</summary>
        public Action<int, string> ReceiveDllMsgAction { get; set; }

        public List<(int Type, string Msg)> SentMessages { get; } = new List<(int, string)>();

        public void Init(string[] args, ProductType productType)
        {
            ProductType = productType;
        }

        public Task NotifyReciveDllMsgAsync(int msgType, string msg)
        {
            lock (SentMessages)
                SentMessages.Add((msgType, msg));
            return Task.CompletedTask;
        }
    }

    /// <summary>A held position, as the trade side reports it.</summary>
    public class FuturePosition
    {
        public string Code { get; set; }
        public double Volumn { get; set; }
        public string PosSide { get; set; }
        public double Cost { get; set; }
        public double ProfitFloat { get; set; }
        public bool IsMoNi { get; set; }
        public bool UseSettlementPrice { get; set; }
    }

    /// <summary>A resting (not yet filled) order.</summary>
    public class FutureRestingOrder
    {
        public string Code { get; set; }
        public string Volumn { get; set; }
        public string Direction { get; set; }
        public string PosSide { get; set; }
        public double Price { get; set; }
        public bool IsMoNi { get; set; }
    }

    /// <summary>A stop order, read from the trade side's '|'-separated record.</summary>
    public class FutureStopOrder
    {
        public string[] Fields { get; private set; } = Array.Empty<string>();

        public void Init(string record) => Fields = (record ?? string.Empty).Split('|');
    }

    /// <summary>A condition order, read from the trade side's '|'-separated record.</summary>
    public class FuturesConditionOrder
    {
        public string[] Fields { get; private set; } = Array.Empty<string>();

        public void Init(string record) => Fields = (record ?? string.Empty).Split('|');
    }

    public partial class ApiController
    {
        /// <summary>Sets up the channel to the trade module again (after a change of theme); the module is not rebuilt.</summary>
        public void Initcommunication() { }
    }
}
