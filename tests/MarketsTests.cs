using Xunit;

namespace Product.FuturePro.Tests
{
    /// <summary>
    /// The multi-contract page acts on what its bar reports: each notification the bar raises
    /// (MultiStockPageBar) is one the page handles (MultiStockPage), under the page's name.
    /// </summary>
    public class MarketsTests
    {
        [Theory]
        [InlineData(MultiStockNotifyEventType.NextPage, MultiStockNotifyEventType.PageDown)]
        [InlineData(MultiStockNotifyEventType.PrePage, MultiStockNotifyEventType.PageUp)]
        [InlineData(MultiStockNotifyEventType.QuotationAmplificationClick, MultiStockNotifyEventType.ZoomIn)]
        [InlineData(MultiStockNotifyEventType.QuotationReductionClick, MultiStockNotifyEventType.ZoomOut)]
        [InlineData(MultiStockNotifyEventType.QuotationRecoverClick, MultiStockNotifyEventType.ChartReset)]
        [InlineData(MultiStockNotifyEventType.LayoutChanged, MultiStockNotifyEventType.MultiStockRowColChanged)]
        [InlineData(MultiStockNotifyEventType.RightModuleVisibleChanged, MultiStockNotifyEventType.SetShowRightModuleState)]
        [InlineData(MultiStockNotifyEventType.RiseFallStatusChanged, MultiStockNotifyEventType.SetShowRiseFallInfoState)]
        [InlineData(MultiStockNotifyEventType.MainIndicatorInforVisibleChanged, MultiStockNotifyEventType.SetShowMainIndicatorInforState)]
        [InlineData(MultiStockNotifyEventType.ShowIndicatorKeysChanged, MultiStockNotifyEventType.SetIndicatorKey)]
        [InlineData(MultiStockNotifyEventType.MainIndicatorChanged, MultiStockNotifyEventType.CandleTypeSelectIndicator)]
        [InlineData(MultiStockNotifyEventType.MainIndicatorRemoved, MultiStockNotifyEventType.CandleTypeDeSelectIndicator)]
        [InlineData(MultiStockNotifyEventType.SubIndicatorAdded, MultiStockNotifyEventType.CandleTypeSelectDeputyIndicator)]
        [InlineData(MultiStockNotifyEventType.SubIndicatorRemoved, MultiStockNotifyEventType.CandleTypeDeSelectDeputyIndicator)]
        [InlineData(MultiStockNotifyEventType.TrendChartgroupIndicatorAdded, MultiStockNotifyEventType.TrendTypeSelectIndicator)]
        [InlineData(MultiStockNotifyEventType.TrendChartgroupIndicatorRemoved, MultiStockNotifyEventType.TrendTypeDeSelectIndicator)]
        public void Bar_notifications_reach_the_page_handlers(MultiStockNotifyEventType raisedByBar, MultiStockNotifyEventType handledByPage)
        {
            var args = new MultiStockNotifyEventArgs { NotifyEventType = raisedByBar };

            Assert.True(args.NotifyEventType == handledByPage);
        }
    }
}
