/*
 * Builds a Hong Kong quotation page, with a chart group at the middle top and a collapsible bottom
 * strip holding a news tab. The right column has a header above a docked stack of bid/ask board,
 * brief board, delayed-quote notice and trade details. When the page's visibility changes and the
 * level-2 flag is set, the notice is collapsed, and the bottom layout height is reset every time.
 * handled_keyboard_event applies a valid security and repairs the bottom tab selection. For
 * certain search and location sources, it also switches to the TREND page while this page is
 * hidden.
 */
using Hevo.Core;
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
    public class HongkongSubPage : QuotationSubPage, ISubPageHandlers
    {
        /// <summary>
        /// Notice border built in MakeRightBottomWidget and collapsed later by the visibility
        /// handler.
        /// </summary>
        private Border yunyingborder;
        private Widget brief_board;
        private WidgetContainer bid_ask_container = new WidgetContainer(false);

        public HongkongSubPage(string Key, LayoutWindow ownerWindow)
        {
            this.OwnerWindow = ownerWindow;
            this.PageName = Key;
            RightLayout.Width = 252D;
            MiddleTopLayout.Child = MakeChargroup();
            // Assigned before BottomLayout takes it; handled_keyboard_event later reads its
            // selection and height.
            BottomContainer = MakeBottomContainer();  //新闻
            BottomLayout.Child = BottomContainer;
            FuturesLayout rightLayout = new FuturesLayout();
            RightLayout.Child = rightLayout;
            // The header row sizes to its content, and the Star row gives the docked stack all
            // remaining height.
            rightLayout.DivideToChilds(Dock.Top, new GridLength(1, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));
            var rightTop = rightLayout.ChildCell_0;
            var rightBottom = rightLayout.ChildCell_1;

            rightTop.SetContent(MakeHeader(Key));
            rightBottom.SetContent(MakeRightBottomWidget());
            this.ShowBottomContainer = true;
            this.SetBottomHeightResizable();

            // Subscribed after MakeRightBottomWidget has run, so yunyingborder already exists when
            // the handler first fires.
            this.IsVisibleChanged += HongkongSubPage_IsVisibleChanged;
        }

        private Widget MakeChargroup()
        {
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);

            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);

            return MakeChartContainer();
        }

        private DockPanel MakeRightBottomWidget()
        {
            var container = new DockPanel();
            container.SetBackgroundKey(BrushKeys.F1);
            // The board is set up with the fixed hongkong layout key rather than the page Key that
            // the header receives.
            var subAskBid = ModuleHost.CreateWidget(WidgetKeys.BidAskBoard, null);
            (subAskBid as ISetFields).SetFields(QuotationLayoutKeys.hongkong);
            subAskBid.CastGroup = WidgetGroups.InLayout;
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard, null);
            brief_board.CastGroup = WidgetGroups.InLayout;
            brief_board.BorderThickness = new Thickness(0, 1, 0, 0);
            yunyingborder = MakeYunYingBorder();
            yunyingborder.BorderThickness = new Thickness(0, 1, 0, 0);
            var transWidget = ModuleHost.CreateWidget(WidgetKeys.TradingHistory, null);
            transWidget.CastGroup = WidgetGroups.InLayout;
            transWidget.BorderThickness = new Thickness(0, 1, 0, 0);

            // Each child docks to the top in insertion order, so from top down the stack reads
            // bid/ask, brief board, notice, trade details.
            container.AddChild(subAskBid, Dock.Top);
            container.AddChild(brief_board, Dock.Top);
            container.AddChild(yunyingborder, Dock.Top);
            container.AddChild(transWidget, Dock.Top);
            return container;
        }

        private void HongkongSubPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This only ever collapses the notice; nothing in this class makes it visible again.
            if (Helpers.IsSetHKLevel2Flag)
            {
                if (yunyingborder != null && yunyingborder.Visibility != Visibility.Collapsed)
                {
                    yunyingborder.Visibility = Visibility.Collapsed;
                }
            }
            // Runs on every visibility change, whether or not the level-2 flag is set.
            SetBottomLayoutHeigth();
        }

        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }

        private Border MakeYunYingBorder()
        {
            Border br = new Border();
            br.SetBorderBrushKey(BrushKeys.L2);
            TextBlock tbk = new TextBlock();
            // The notice says Hong Kong quotes are delayed fifteen minutes and that real-time
            // quotes need level-2 permission.
            tbk.Text = "温馨提示：您所看到的港股行情延迟15min，实时行情需要港股level2权限。";
            tbk.TextWrapping = TextWrapping.Wrap;
            tbk.SetForegroundKey(BrushKeys.C2);
            br.Child = tbk;
            return br;
        }

        private WidgetContainer MakeBottomContainer()
        {
            // Unlike the gold futures strip, HeaderDefualtVisibility is not set here.
            var appendix_tab = new WidgetContainer(false)
            {
                Margin = new Thickness(0, -1, 0, 0),
            };
            FoldOrExpandBtn = appendix_tab.MakeCollapseBottomBehavor();
            // News comes from the NewsBox widget, not the FuturesNews widget.
            var info_box = ModuleHost.CreateWidget(WidgetKeys.NewsBox, null);
            info_box.CastGroup = WidgetGroups.InLayout;

            var tabInfo = Hevo.BusinessModule.TabItemHelp.MakeTemp("Product.Info", null, appendix_tab);
            tabInfo.Content = info_box;
            tabInfo.Name = "资讯";
            appendix_tab.Items.Add(tabInfo);

            tabInfo.PreviewMouseDown += (sender, e) =>
            {
                // Only clicks on the tab header resize the bottom area; clicks inside the news
                // content are ignored.
                if (!info_box.IsMouseOver)
                {
                    SetTagHeight(appendix_tab);
                }
            };
            tabInfo.IsVisibleChanged += (sender, e) =>
            {
                // Only becoming visible matters: the news widget is shown and the tag content
                // visibility is refreshed.
                if ((bool)e.NewValue)
                {
                    info_box.Visibility = Visibility.Visible;
                    SetTagContentVisibility();
                }
            };
            return appendix_tab;
        }

        /// <summary>
        /// Holds the last accepted keyboard result; the source check at the end of
        /// handled_keyboard_event reads FromType from it.
        /// </summary>
        private KeyboardElfResultCastArgs _resultArgs = new KeyboardElfResultCastArgs();

        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs keyArgs)
        {
            // Null or bad securities return at once, leaving _resultArgs, the page security and
            // the tab selection untouched.
            if (Hevo.Core.Security.IsNullOrBad(keyArgs.NewSecurity))
            {
                return;
            }

            _resultArgs = keyArgs;
            this.security = keyArgs.NewSecurity;

            AppService.GetService<IWarnManagerService>().SetWarnSecurity(keyArgs.NewSecurity.ToDto());

            // With no tab selected, the first visible tab is chosen; if none is visible, index 0
            // is forced. Example: a hidden single news tab ends with SelectedIndex 0.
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
            // If tag content is not visible and the height is exactly 26, the selection is cleared
            // back to -1.
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26)
            {
                BottomContainer.SelectedIndex = -1;
            }
            // Only four sources lead to a page switch: KeyBoardElfSearchBox, OutBarCodeSearchBox,
            // LocationFromPageInfomationAndCenter and LocationFromStockased; any other source only
            // updates the security.
            if (_resultArgs.FromType == WhereFromType.KeyBoardElfSearchBox || _resultArgs.FromType == WhereFromType.OutBarCodeSearchBox || _resultArgs.FromType == WhereFromType.LocationFromPageInfomationAndCenter || _resultArgs.FromType == WhereFromType.LocationFromStockased)
            {
                // The switch to TREND happens only while this page is hidden; a visible page keeps
                // its current view.
                if (!IsVisible)
                {
                    change_page("TREND");
                }
            }
        }
    }
}
