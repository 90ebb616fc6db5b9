using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// 期货页（国内期货）：交易所栏在合约列表之上，右侧上下两个走势图
    /// </summary>
    public class FuturesPage : UserControl
    {
        /// <summary>
        /// The bar's buttons in order: an exchange's text resource key and its market. The bar's
        /// position of a button is its index here.
        /// </summary>
        private static readonly List<KeyValuePair<string, Market>> _exchanges = new List<KeyValuePair<string, Market>>
        {
            new KeyValuePair<string, Market>("Product.ShangHaiFutures", Markets.ShangHaiFutures),
            new KeyValuePair<string, Market>("Product.DaShangFutures", Markets.DaLianFutures),
            new KeyValuePair<string, Market>("Product.ZhengShangFutures", Markets.ZhengZhouFutures),
            new KeyValuePair<string, Market>("Product.ZhongJinFutures", Markets.IndexFuture),
            new KeyValuePair<string, Market>("Product.GuangFutures", Markets.GuangZhouFutures),
        };

        private readonly LayoutWindow _ownerWindow;
        private readonly BlockThirdBar _exchangeBar = new BlockThirdBar();
        private readonly Widget _contractGrid;
        private int _currentIndex = -1;

        public FuturesPage()
            : this(LayoutWindowManager.PrimaryWindow)
        {
        }

        public FuturesPage(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            _contractGrid = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel
            {
                ReqBlock = Blocks.local_securities,
                BoardType = board_type.RelatedContract,
                SortField = QuoteFields.full_code,
                SortOrder = SortOrder.Ascending,
                GridDisplayName = "国内期货",
                IsFloatHorizontalScrollbar = true,
                IsSupportColumnSet = true
            });
            (_contractGrid as IChangeCodeNotify).SendProcessMessage += FutureHelper.HandleSecurityGridSelectionChanged;

            foreach (var exchange in _exchanges)
            {
                _exchangeBar.AddButtonMapping(exchange.Key, BlockBarCommand.query, Blocks.local_securities);
            }
            _exchangeBar.RadioChanged += ExchangeBar_RadioChanged;

            var panel = new DockPanel { LastChildFill = true };
            panel.AddChild(_exchangeBar, Dock.Top);
            panel.AddChild(_contractGrid, Dock.Top);

            Content = MakeListWithCharts(_ownerWindow, panel, "FutureMarketWidth");

            // The saved exchange is chosen again; a missing or out-of-range value chooses the first.
            int.TryParse(_ownerWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.FuturesPage)), out int index);
            _exchangeBar.SetTargetHevoThirdTag(index >= 0 && index < _exchanges.Count ? index : 0);
        }

        /// <summary>
        /// Lists the contracts of the chosen exchange and saves the choice. A reply that arrives
        /// after another exchange was chosen is dropped.
        /// </summary>
        private async void ExchangeBar_RadioChanged(object sender, BarEventArgs e)
        {
            if (e.LocationIndex < 0 || e.LocationIndex >= _exchanges.Count)
                return;
            _currentIndex = e.LocationIndex;
            _ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.FuturesPage), e.LocationIndex);
            try
            {
                var market = _exchanges[e.LocationIndex].Value;
                var reply = new MarketListReplyData(await DataCenterWrap.RequestMarketSecurityListV2(market, 0, 0, QuoteFields.full_code, SortOrder.Ascending));
                if (_currentIndex != e.LocationIndex)
                    return;
                (_contractGrid as ISecurityGrid).OutSetLocalSecurities(new List<Security>(reply.securities ?? new List<Security>()));
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "FuturesPage.ExchangeBar_RadioChanged");
            }
        }

        /// <summary>
        /// The list beside two small charts, the chart column at the width saved under widthKey
        /// (else 400 px). The width is saved when the splitter is released; a zero width is not
        /// saved. OuterDisePage is laid out the same way.
        /// </summary>
        internal static UIElement MakeListWithCharts(LayoutWindow window, UIElement list, string widthKey)
        {
            int.TryParse(window.FuturePageLayoutManagerInstance.GetValue(widthKey), out int savedWidth);
            var layouter = FuturesPageHelper.MakeLayouter(list,
                MainChartGroup.CreateMainChartGroup(window, WidgetGroups.InLayout, CustomChartDisplaySettings.SmallChart1, "", ChartGroupBusType.Quote),
                MainChartGroup.CreateMainChartGroup(window, WidgetGroups.InLayout, CustomChartDisplaySettings.SmallChart2, "", ChartGroupBusType.Quote),
                new GridLength(savedWidth > 0 ? savedWidth : 400, GridUnitType.Pixel));
            layouter.ColumnDefinitions[2].MinWidth = 300;
            layouter.Splitter.PreviewMouseLeftButtonUp += (sender, e) =>
            {
                var width = layouter.ColumnDefinitions[2].ActualWidth;
                if (width != 0)
                {
                    window.FuturePageLayoutManagerInstance.SetValue(widthKey, width.ToString("F0"));
                }
            };
            return new ModuleGroupContentControl(layouter);
        }
    }
}
