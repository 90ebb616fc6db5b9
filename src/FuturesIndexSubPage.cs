/*
 * Builds a futures quotation sub-page. The chart group fills the upper middle, the bottom
 * container is shown, and a right column 252 wide is split into a header, a quotation board and a
 * trade-detail list. PageName must be set before the chart group is made, because the indicator
 * sets are looked up by it. handled_keyboard_event takes a security chosen elsewhere, applies it
 * to the page and to StockWarn, and for some sources opens the trend view when the page is hidden.
 */
using Flight.API;
using Hevo.Common;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    public class FuturesIndexSubPage : QuotationSubPage, ISubPageHandlers
    {
        private Widget brief_board;

        /// <summary>
        /// Holds the last accepted cast arguments; a null or bad security leaves it unchanged.
        /// </summary>
        Hevo.Interface.KeyboardElfResultCastArgs pre_args = new Hevo.Interface.KeyboardElfResultCastArgs();
        public FuturesIndexSubPage(string Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            PageName = Key;
            //图表组
            RightLayout.Width = 252;
            MiddleTopLayout.Child = MakeChargroup();

            BottomLayout.Child = BottomContainer;
            FuturesLayout newRightLayout = new FuturesLayout();
            RightLayout.Child = newRightLayout;

            // The top cell is auto-sized and the bottom is star-sized to take the rest. The bottom
            // is then split the same way into the status board and the detail list.
            newRightLayout.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100f, GridUnitType.Star));
            FuturesLayout rightLayoutTop = newRightLayout.ChildCell_0;
            FuturesLayout rightLayoutBottom = newRightLayout.ChildCell_1;
            rightLayoutBottom.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100f, GridUnitType.Star));

            rightLayoutTop.SetContent(MakeHeader(Key));
            rightLayoutBottom.ChildCell_0.SetContent(MakeStatusBoard());
            rightLayoutBottom.ChildCell_1.SetContent(MakeRightBottomWidget());

            ShowBottomContainer = true;
        }

        private Widget MakeChargroup()
        {
            // Looked up by PageName, which the constructor assigns before calling this method.
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);

            Widget widget_chargroup = MakeChartContainer();
            return widget_chargroup;
        }


        private WidgetContainer MakeStatusBoard()
        {
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);

            brief_board.CastGroup = WidgetGroups.InLayout;
            WidgetContainer container = new WidgetContainer();

            container.SetSingleWidget(brief_board, "Common.Func.QuotationBoard", "行情盘口");
            return container;
        }

        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }

        private WidgetContainer MakeRightBottomWidget()
        {
            WidgetContainer container = new WidgetContainer();
            Widget chart_detail_board = ModuleHost.CreateWidget(WidgetKeys.TradingHistory);

            chart_detail_board.CastGroup = WidgetGroups.InLayout;
            container.SetSingleWidget(chart_detail_board, "Common.Brief", "明细");
            container.BorderThickness = new Thickness(0, 1, 0, 0);
            container.SetBorderBrushKey(BrushKeys.L2);

            return container;

        }

        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            Security security = e.new_security;
            if (Security.IsNullOrBad(security))
            {
                return;
            }
            pre_args = e;

            this.security = security;

            StockWarn.GetInstance.security = security;

            // Only these four sources switch a hidden page to the TREND view; other sources just
            // update the security.
            if (pre_args.from_type == where_from_type.from_quick_index || pre_args.from_type == where_from_type.from_self_select ||
                 pre_args.from_type == where_from_type.from_widget_id || pre_args.from_type == where_from_type.from_quailtity_plate)
            {
                if (!this.IsVisible)
                {
                    change_page("TREND");
                }
            }

        }

    }
}
