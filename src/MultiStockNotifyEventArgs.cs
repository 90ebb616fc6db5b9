using System;

namespace Product.FuturePro
{
    /// <summary>
    /// 多图个股联动通知：工具栏、图形区与页面之间传递的事件
    /// </summary>
    public class MultiStockNotifyEventArgs : EventArgs
    {
        /// <summary>
        /// The event's value: a period, a state flag, a [row, col] pair, an indicator key or a
        /// MutiStockPeriodChangeArgs, as NotifyEventType says.
        /// </summary>
        public object EventMessage { get; set; }

        public MultiStockNotifyEventType NotifyEventType { get; set; }
    }

    /// <summary>
    /// 多图个股联动通知类型
    /// The bar (MultiStockPageBar) names a notification by what happened on it, the page
    /// (MultiStockPage) by what it does with it; the two names of one notification are one value.
    /// </summary>
    public enum MultiStockNotifyEventType
    {
        None,
        PeriodChanged,
        MultiStockRowColChanged,
        PageUp,
        PageDown,
        ZoomIn,
        ZoomOut,
        ChartReset,
        CandleTypeSelectIndicator,
        CandleTypeDeSelectIndicator,
        CandleTypeSelectDeputyIndicator,
        CandleTypeDeSelectDeputyIndicator,
        TrendTypeSelectIndicator,
        TrendTypeDeSelectIndicator,
        SetIndicatorKey,
        SetShowRightModuleState,
        SetShowRiseFallInfoState,
        SetShowMainIndicatorInforState,
        SetQuotationBarPeriod,
        SetPageUpIconEnable,
        SetPageDownIconEnable,
        DrawLineToolHaveStartDic,
        LayoutChanged = MultiStockRowColChanged,
        PrePage = PageUp,
        NextPage = PageDown,
        QuotationAmplificationClick = ZoomIn,
        QuotationReductionClick = ZoomOut,
        QuotationRecoverClick = ChartReset,
        MainIndicatorChanged = CandleTypeSelectIndicator,
        MainIndicatorRemoved = CandleTypeDeSelectIndicator,
        SubIndicatorAdded = CandleTypeSelectDeputyIndicator,
        SubIndicatorRemoved = CandleTypeDeSelectDeputyIndicator,
        TrendChartgroupIndicatorAdded = TrendTypeSelectIndicator,
        TrendChartgroupIndicatorRemoved = TrendTypeDeSelectIndicator,
        ShowIndicatorKeysChanged = SetIndicatorKey,
        RightModuleVisibleChanged = SetShowRightModuleState,
        RiseFallStatusChanged = SetShowRiseFallInfoState,
        MainIndicatorInforVisibleChanged = SetShowMainIndicatorInforState,
    }
}
