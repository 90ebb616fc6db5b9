/*
 * Builds a bond quotation sub-page. The chart group goes in the middle-top area, and a right
 * column 252 wide stacks the page header, a bid/ask board, a security brief board and a
 * trading-history list, with the history taking the leftover height. Each board is created through
 * ModuleHost, put in the InLayout cast group and wrapped in a WidgetContainer.
 * handled_keyboard_event handles security changes: it records the new security, passes it to the
 * warning service and may switch to the trend page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ths.Sdk;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Core;
using Hevo.Interface;
using Hevo.BusinessModule;


namespace Product.FuturePro
{
    public class BondsSubPage : QuotationSubPage, ISubPageHandlers
    {
        private Widget brief_board;
        private WidgetContainer bid_ask_container = new WidgetContainer(false);
        /// <summary>
        /// Starts as an empty args object, so it is never null before the first accepted keyboard
        /// event.
        /// </summary>
        private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();

        public BondsSubPage(String Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            PageName = Key;

            this.RightLayout.Width = 252;
            this.MiddleTopLayout.Child = MakeChargroup();
            this.BottomLayout.Child = this.BottomContainer;

            // The upper cell sizes to its content and the lower cell takes all remaining height
            // (100 star), so only the trading history stretches while the header, bid/ask and
            // brief boards keep their natural heights.
            FuturesLayout new_layout = new FuturesLayout();
            new_layout.DivideToChilds(
                Dock.Top,
                GridLength.Auto,
                new GridLength(100, GridUnitType.Star)
                );
            this.RightLayout.Child = new_layout;
            FuturesLayout cell0 = new_layout.ChildCell_0;
            FuturesLayout cell1 = new_layout.ChildCell_1;
            cell0.DivideToChilds(
              Dock.Top,
              GridLength.Auto,
              GridLength.Auto
              );
            cell1.DivideToChilds(
                Dock.Top,
                GridLength.Auto,
                new GridLength(100, GridUnitType.Star)
                );
            cell0.ChildCell_0.SetContent(MakeHeader(Key));
            cell0.ChildCell_1.SetContent(MakeBidAskBoard(Key));
            cell1.ChildCell_0.SetContent(MakeStatusBoard());
            cell1.ChildCell_1.SetContent(MakeRightBottomWidget());
        }

        private Widget MakeChargroup()
        {
            // Indicators are looked up by PageName, so the constructor must set PageName before
            // calling this. They are assigned before MakeChartContainer runs.
            this.TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(this.PageName);
            this.CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(this.PageName);
            Widget result = MakeChartContainer();
            return result;
        }
        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }

        private Hevo.Sdk.ModuleModel.WidgetContainer MakeBidAskBoard(String Key)
        {
            Widget bid_ask_board = ModuleHost.CreateWidget(WidgetKeys.BidAskBoard);
            (bid_ask_board as ISetFields).SetFields(Key);
            // Fills the field bid_ask_container, which was created with the object, and returns
            // that same instance. The board's fields are keyed by the page key.
            bid_ask_container.SetSingleWidget(bid_ask_board, "Common.Func.BidAskBoard", "买卖盘口", Visibility.Visible);
            bid_ask_board.CastGroup = WidgetGroups.InLayout;
            bid_ask_container.Margin = new Thickness(0, 0, 0, 1.0);
            return bid_ask_container;
        }

        private Hevo.Sdk.ModuleModel.WidgetContainer MakeStatusBoard()
        {
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);
            brief_board.CastGroup = WidgetGroups.InLayout;

            WidgetContainer wc_brief_board = new WidgetContainer(false);
            wc_brief_board.SetSingleWidget(brief_board, "Common.Func.QuotationBoard", "行情盘口", Visibility.Visible);
            wc_brief_board.SetBorderBrushKey(BrushKeys.L2);
            wc_brief_board.BorderThickness = new Thickness(0, 1.0, 0, 1.0);
            return wc_brief_board;
        }

        private WidgetContainer MakeRightBottomWidget()
        {
            WidgetContainer right = new WidgetContainer(false);
            Widget tradinghistory = ModuleHost.CreateWidget(WidgetKeys.TradingHistory);
            tradinghistory.CastGroup = WidgetGroups.InLayout;
            right.SetSingleWidget(tradinghistory, "Common.Brief", "明细", Visibility.Visible);// {明细}

            return right;
        }

        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            // Events with a null BottomContainer or a null or bad security are dropped, and
            // pre_args and security keep their previous values.
            if (BottomContainer == null) return;
            if (Security.IsNullOrBad(e.NewSecurity)) return;

            this.pre_args = e;
            this.security = e.NewSecurity;
            Ths.Sdk.AppService.GetService<Hevo.Interface.Rpc.IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());

            // Only these four origins force a switch to "TREND", and only while this page is
            // hidden. Other origins just update the security.
            if (this.pre_args.FromType == WhereFromType.KeyboardEx || this.pre_args.FromType == WhereFromType.RadarProvider
                || this.pre_args.FromType == WhereFromType.BrifeHK || this.pre_args.FromType == WhereFromType.OutGuiObject)
            {
                if (!IsVisible) change_page("TREND");
            }
        }
    }
}
