/*
 * Builds a quotation page with a chart in the upper middle, a bottom tab strip holding a news tab,
 * and a right column. The right column is split into a header above a quote board and a
 * trade-detail list. The constructor assembles the layout, and its order matters because the
 * chart's indicators are looked up by PageName. handled_keyboard_event reacts to a newly chosen
 * security: it records the security, passes it to the warning manager and settles which bottom tab
 * is selected. For some sources it also switches to the TREND page while this page isn't visible.
 */
using Hevo.BusinessModule;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using System.Linq;
using System.Windows;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// 英股图表板面
    /// </summary>
    public class UKStockSubPage : QuotationSubPage, ISubPageHandlers
    {
        /// <summary>
        /// Set by MakeStatusBoard, this keeps the quote-board widget reachable after construction.
        /// </summary>
        Widget brief_board; //盯盘

        public UKStockSubPage(string Key, LayoutWindow ownerWindow)
        {
            this.OwnerWindow = ownerWindow;
            // PageName must be set before MakeChargroup, which loads the trend and candle
            // indicators by it.
            this.PageName = Key;
            this.MiddleTopLayout.Child = this.MakeChargroup();
            this.BottomContainer = this.MakeBottomContainer();
            this.BottomLayout.Child = this.BottomContainer;
            var container = new FuturesLayout();
            this.RightLayout.Child = container;
            // The first row is Auto and the second a star, so the header takes its natural height
            // and the rest fills what remains. The bottom cell is then split the same way for the
            // board and the detail list.
            container.DivideToChilds(System.Windows.Controls.Dock.Top, GridLength.Auto, new GridLength(100, GridUnitType.Star));
            var top = container.ChildCell_0;
            var bottom = container.ChildCell_1;
            bottom.DivideToChilds(System.Windows.Controls.Dock.Top, GridLength.Auto, new GridLength(100, GridUnitType.Star));
            top.SetContent(this.MakeHeader(Key));
            bottom.ChildCell_0.SetContent(this.MakeStatusBoard());
            bottom.ChildCell_1.SetContent(this.MakeTradeDetial());
            this.RightLayout.MinWidth = 352;

            this.ShowBottomContainer = true;
            this.SetBottomHeightResizable();
            this.IsVisibleChanged += SubPage_IsVisibleChanged;
        }
        private Widget MakeChargroup()
        {
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);
            return MakeChartContainer();
        }
        private WidgetContainer MakeBottomContainer()
        {
            var appendix_tab = new WidgetContainer(false){ HeaderDefualtVisibility = Visibility.Visible };
            appendix_tab.Margin = new Thickness(0, -1, 0, 0);
            var info_box = ModuleHost.CreateWidget(WidgetKeys.NewsBox, null);
            info_box.CastGroup = WidgetGroups.InLayout;

            var item_info = TabItemHelp.MakeTemp("Product.Info", null, appendix_tab);
            item_info.Content = info_box;
            item_info.Name = "资讯";
            appendix_tab.Items.Add(item_info);

            item_info.PreviewMouseDown += (sender, e) =>
            {
                // Only a click that lands on the tab header changes the tag height; clicks
                // inside the news content pass through.
                if (!info_box.IsMouseOver)
                {
                    this.SetTagHeight(appendix_tab);
                }
            };
            // Only a change to visible is handled. Hiding the tab leaves the news box as it was.
            item_info.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    info_box.Visibility = Visibility.Visible;
                    this.SetTagContentVisibility();
                }
            };

            return appendix_tab;
        }
        private WidgetContainer MakeStatusBoard()
        {
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard, null);
            brief_board.CastGroup = WidgetGroups.InLayout;

            var container = new WidgetContainer(false);
            container.SetSingleWidget(brief_board, "Common.Func.QuotationBoard", "行情盘口", Visibility.Visible);
            return container;
        }
        private WidgetContainer MakeTradeDetial()
        {
            var container = new WidgetContainer(false);
            var detial = ModuleHost.CreateWidget(WidgetKeys.TradingHistory, null);
            detial.CastGroup = WidgetGroups.InLayout;
            container.SetSingleWidget(detial, "Common.Brief", "明细", Visibility.Visible);
            return container;
        }
        public override Widget MakeChartContainer()
        {
           return base.MakeChartContainer();
        }
        private KeyboardElfResultCastArgs preArgs = new KeyboardElfResultCastArgs();
        /// <summary>
        /// Returns at once for a null or bad security, leaving the stored args and the current
        /// security untouched.
        /// </summary>
        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs args)
        {
            if (Hevo.Core.Security.IsNullOrBad(args.NewSecurity))
                return;
            preArgs = args;
            this.security = args.NewSecurity;
            AppService.GetService<Hevo.Interface.Rpc.IWarnManagerService>().SetWarnSecurity(args.NewSecurity.ToDto());

            // With no tab selected, the first visible tab is chosen. If none is visible, index 0
            // is forced.
            if (this.BottomContainer.SelectedIndex < 0)
            {
                foreach (System.Windows.Controls.TabItem item in this.BottomContainer.Items.Cast<System.Windows.Controls.TabItem>().Where((System.Windows.Controls.TabItem nextitem) => nextitem.IsVisible))
                {
                    item.IsSelected = true;
                    break;
                }
                if (this.BottomContainer.SelectedIndex < 0)
                {
                    this.BottomContainer.SelectedIndex = 0;
                }
            }
            // A bottom container exactly 26 high with hidden tag content is set back to no
            // selection, undoing the choice made above.
            if (!this.BottomContainer.IsTagContentVisible() && this.BottomContainer.Height == 26)
            {
                this.BottomContainer.SelectedIndex = -1;
            }
            // preArgs was just set to args, so this tests the current source. Only keyboard, pan,
            // hyperlink and cross-elfin sources switch to TREND, and only while this page is
            // hidden.
            if (preArgs.FromType == WhereFromType.KEYBROAD || preArgs.FromType == WhereFromType.PAN
                || preArgs.FromType == WhereFromType.HYPER_LINK  || preArgs.FromType == WhereFromType.CROSS_ELFIN)
            {
                if (base.IsVisible == false)
                {
                    change_page("TREND");
                }
            }
        }
    }
}
