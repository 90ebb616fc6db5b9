/*
 * Builds a gold futures quotation page, with a chart group at the middle top and a collapsible
 * bottom tab strip holding a futures news tab. The right column holds a header, a bid/ask board, a
 * brief board and a bottom-tabbed container for trade details and price distribution.
 * handled_keyboard_event accepts a valid security, passes it to the page and to the warning
 * service, and then repairs the bottom tab selection. The tab events wired in MakeBottomContainer
 * call the base page's SetTagHeight and SetTagContentVisibility.
 */
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ths.Sdk;

namespace Product.FuturePro
{
    public class GoldFutureSubPage : QuotationSubPage, ISubPageHandlers
    {
        private WidgetContainer rightContainer;
        private Widget brief_board;
        private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();

        public GoldFutureSubPage(string Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            this.PageName = Key;

            RightLayout.Width = 252D;
            MiddleTopLayout.Child = MakeChargroup();
            // BottomContainer must be assigned before BottomLayout takes it and before any
            // keyboard event, because handled_keyboard_event reads its selection and height.
            BottomContainer = MakeBottomContainer();
            BottomLayout.Child = BottomContainer;
            FuturesLayout rightLayout = new FuturesLayout();
            RightLayout.Child = rightLayout;
            rightLayout.DivideToChilds(Dock.Top, new GridLength(1, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));
            var rightTop = rightLayout.ChildCell_0;
            var rightBottom = rightLayout.ChildCell_1;
            // Both top rows are Auto, so the header and the bid/ask board each take only their own
            // height.
            rightTop.DivideToChilds(Dock.Top, new GridLength(1, GridUnitType.Auto), new GridLength(1, GridUnitType.Auto));
            // The brief board sizes to its content, and the tabbed container gets all remaining
            // height.
            rightBottom.DivideToChilds(Dock.Top, new GridLength(1, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));

            rightTop.ChildCell_0.SetContent(MakeHeader(Key));
            rightTop.ChildCell_1.SetContent(MakeBidAskBoard(Key));
            rightBottom.ChildCell_0.SetContent(MakeStatusBoard());

            rightContainer = MakeRightBottomWidget();
            rightBottom.ChildCell_1.SetContent(rightContainer);
            this.ShowBottomContainer = true;
            this.SetBottomHeightResizable();

            this.IsVisibleChanged += SubPage_IsVisibleChanged;
        }

        private Widget MakeChargroup()
        {
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);

            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);

            TickIndicator = IndicatorConfigManager.Instance.GetTickIndicators(PageName);

            // Also records the candle indicators in the shared IndicatorConfig map under this
            // PageName, replacing any earlier entry for the same name.
            IndicatorConfig.Instance.PageNameToCandleIndicatorIdsDic[PageName] = CandleIndicator;

            return MakeChartContainer();
        }

        private WidgetContainer MakeBottomContainer()
        {
            var appendix_tab = new WidgetContainer(false)
            {
                HeaderDefualtVisibility = Visibility.Visible,
                Margin = new Thickness(0, -1, 0, 0),
            };
            // The collapse/expand behaviour is built from this container and kept in the base
            // FoldOrExpandBtn property.
            FoldOrExpandBtn = appendix_tab.MakeCollapseBottomBehavor();
            var info_box = ModuleHost.CreateWidget(WidgetKeys.FuturesNews, null);
            info_box.CastGroup = WidgetGroups.InLayout;

            var tabInfo = Hevo.BusinessModule.TabItemHelp.MakeTemp("Product.Info", null, appendix_tab);
            tabInfo.Content = info_box;
            tabInfo.Name = "资讯";
            appendix_tab.Items.Add(tabInfo);

            // Any mouse press on the tab, whether on its header or its content, recomputes the
            // bottom height through SetTagHeight.
            tabInfo.PreviewMouseDown += (sender, e) =>
            {
                SetTagHeight(appendix_tab);
            };
            // Only the change to visible does anything: the news widget is shown and the tag
            // content visibility is refreshed, while hiding the tab changes nothing.
            tabInfo.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    info_box.Visibility = Visibility.Visible;
                    SetTagContentVisibility();
                }
            };
            return appendix_tab;
        }

        /// <summary>
        /// SetFields receives the page Key, so the board's fields follow this page's layout key; a
        /// one-pixel bottom border in the L2 brush separates it from the brief board below.
        /// </summary>
        private Widget MakeBidAskBoard(string Key)
        {
            var board = ModuleHost.CreateWidget(WidgetKeys.BidAskBoard, null);
            (board as ISetFields).SetFields(Key);
            board.BorderThickness = new Thickness(0, 0, 0, 1);
            board.SetBorderBrushKey(BrushKeys.L2);
            board.CastGroup = WidgetGroups.InLayout;

            return board;
        }

        private Widget MakeStatusBoard()
        {
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard, null);
            brief_board.CastGroup = WidgetGroups.InLayout;

            return brief_board;
        }

        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }

        private WidgetContainer MakeRightBottomWidget()
        {
            // Tabs sit at the bottom of this container, and a one-pixel top border in the L2 brush
            // separates it from the brief board above.
            var container = new WidgetContainer(false)
            {
                TabStripPlacement = Dock.Bottom,
                HeaderDefualtVisibility = Visibility.Visible
            };
            var transWidget = ModuleHost.CreateWidget(WidgetKeys.TradingHistory, null);
            var subAskBid = ModuleHost.CreateWidget(WidgetKeys.PartPrice, null);
            (transWidget as IHeaderSet).ShowHeader();
            transWidget.CastGroup = WidgetGroups.InLayout;
            subAskBid.CastGroup = WidgetGroups.InLayout;
            container.BorderThickness = new(0, 1, 0, 0);
            container.SetBorderBrushKey(BrushKeys.L2);
            // Added in this order, so trade details is the first tab and price distribution the
            // second.
            container.AddWidget_Animation(transWidget, "Common.Brief", "明细");
            container.AddWidget_Animation(subAskBid, "Product.PriceDivision", "分价");

            return container;
        }

        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            if (Hevo.Core.Security.IsNullOrBad(e.NewSecurity))
            {
                return;
            }

            pre_args = e;
            this.security = e.NewSecurity;
            AppService.GetService<IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());

            // With no tab selected, the first visible tab gets selected; if none is visible, the
            // loop selects nothing and index 0 is forced. Example: a single hidden news tab ends
            // with SelectedIndex 0.
            if (BottomContainer.SelectedIndex < 0)
            {
                foreach (TabItem tab in BottomContainer.Items.Cast<TabItem>().Where(nextitem => nextitem.IsVisible))
                {
                    tab.IsSelected = true;
                    break;
                }
                if (BottomContainer.SelectedIndex < 0)
                {
                    BottomContainer.SelectedIndex = 0;
                }
            }
            // Then, if tag content is not visible and the container height is exactly 26, the
            // selection is cleared to -1, which undoes the step above in that state.
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26)
            {
                BottomContainer.SelectedIndex = -1;
            }
        }
    }
}
