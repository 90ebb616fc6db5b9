/*
 * Builds a limit-up quotation sub-page. It shows a chart group in the middle and a news tab at the
 * bottom. The right column holds a header above a quote board with a money-making-effect widget, a
 * capital-flow widget, and three limit-up grids in tabs. The constructor wires everything once,
 * including a header callback that passes the last price into the effect widget.
 * handled_keyboard_event applies a new security only when it differs from the current one, and
 * selects a bottom tab only while the page is visible. For casts from the listed bottom or figure
 * sources, it switches to the TREND page when this page is hidden.
 */
using Hevo.BusinessModule;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Ths.Sdk;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Product.FuturePro
{
    public class YesterdayUpperPage : QuotationSubPage, ISubPageHandlers
    {

        private Widget brief_board;
        KeyboardElfResultCastArgs args = new KeyboardElfResultCastArgs();
        DispatcherTimer update_ui_timer = new DispatcherTimer();
        public YesterdayUpperPage(string Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            PageName = Key;
            RightLayout.Width = 485;
            // PageName must already be set, because MakeChargroup looks up the indicator sets by
            // page name.
            MiddleTopLayout.Child = MakeChargroup();
            BottomContainer = MakeBottomContainer();
            BottomLayout.Child = BottomContainer;

            FuturesLayout blocksubpageRightLayout = new FuturesLayout();
            RightLayout.Child = blocksubpageRightLayout;
            blocksubpageRightLayout.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100, GridUnitType.Star));

            FuturesLayout right_top_cell = blocksubpageRightLayout.ChildCell_0;
            FuturesLayout right_bottom_cell = blocksubpageRightLayout.ChildCell_1;

            // The upper cell holds only the header and is not split further.
            right_top_cell.SetContent(MakeHeader(Key));
            right_bottom_cell.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100, GridUnitType.Star));

            // Despite the names, ChildCell_0 is the auto-height upper row and ChildCell_1 the star
            // row below it, because the split above uses Dock.Top.
            FuturesLayout topLeft = right_bottom_cell.ChildCell_0;
            FuturesLayout topRight = right_bottom_cell.ChildCell_1;

            // Side-by-side star columns in a 55:46 ratio. If the cell spans the full 485 width,
            // that gives about 485×55/101 ≈ 264 and 485×46/101 ≈ 221 pixels.
            topLeft.DivideToChilds(Dock.Left, new GridLength(55, GridUnitType.Star), new GridLength(46, GridUnitType.Star));

            topLeft.ChildCell_0.SetContent(MakeCenterWidget());
            topLeft.ChildCell_1.SetContent(MakeCapitalFlow());
            topRight.SetContent(MakeRightBottomWidget());

            ShowBottomContainer = true;
            SetBottomHeightResizable();
            this.IsVisibleChanged += SubPage_IsVisibleChanged;
        }

        private Widget MakeChargroup()
        {
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);
            return MakeChartContainer();
        }

        /// <summary>
        /// Null assignments are ignored and the previous security is kept. Unlike the block page, a
        /// new security triggers no grid request, only the bell update and brush colour: Gold7 for
        /// the alarm image, F1 otherwise.
        /// </summary>
        public override Security security
        {
            get
            {
                return base._security;
            }
            set
            {
                if (value != null)
                {
                    _security = value;
                    Bell.security = value;
                    if (Bell.BellImageType == ImageType.Alarm)
                    {
                        SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.Gold7].Color;
                    }
                    else
                    {
                        SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.F1].Color;
                    }
                }
            }
        }

        private WidgetContainer MakeBottomContainer()
        {
            // The tab strip is overlapped one pixel upward. This page adds no SelectionChanged
            // reporting and sets no header visibility.
            WidgetContainer appendix_tab = new WidgetContainer(false);
            appendix_tab.Margin = new Thickness(0, -1, 0, 0);
            FoldOrExpandBtn = appendix_tab.MakeCollapseBottomBehavor();

            #region 资讯
            Widget info_box = ModuleHost.CreateWidget(WidgetKeys.NewsBox);
            info_box.CastGroup = WidgetGroups.InLayout;
            var tabItem_news = TabItemHelp.MakeTemp(id: "Product.Info", header_content: null, tc1: appendix_tab);
            tabItem_news.Content = info_box;
            tabItem_news.Name = "资讯";
            appendix_tab.Items.Add(tabItem_news);

            // Recomputes the tab height on mouse down, before the click becomes a selection
            // change.
            tabItem_news.PreviewMouseDown += (sender, e) =>
            {
                SetTagHeight(appendix_tab);
            };
            // Each time the news tab becomes visible, the news box is forced visible and tag
            // content visibility is re-evaluated.
            tabItem_news.IsVisibleChanged += (sender, e) =>
            {
                if (((bool)e.NewValue))
                {
                    info_box.Visibility = Visibility.Visible;
                    SetTagContentVisibility();
                }
            };
            #endregion
            return appendix_tab;
        }

        private DockPanel MakeCenterWidget()
        {
            DockPanel dockPanel = new DockPanel();
            // Kept in brief_board as well as stacked above the effect widget in this panel.
            Widget statusBoardWidget = brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);
            brief_board.CastGroup = WidgetGroups.InLayout;
            Widget EffectWid = ModuleHost.CreateWidget(WidgetKeys.MoneyMakingEffect);
            EffectWid.CastGroup = WidgetGroups.InLayout;
            EffectWid.BorderThickness = new Thickness(0, 1, 0, 0);//添加边框
            (SecurityHeader as IConstituentStock).UpdateAvgHandle += (double lastPrice) =>
            {
                (EffectWid as ISetLastPrice).LastPrice = lastPrice;
            };
            dockPanel.AddChild(statusBoardWidget, Dock.Top);
            dockPanel.AddChild(EffectWid, Dock.Top);
            return dockPanel;
        }

        private Widget MakeCapitalFlow()
        {
            Widget capitalFlowWid = ModuleHost.CreateWidget(WidgetKeys.CapitalFlow);
            capitalFlowWid.CastGroup = WidgetGroups.InLayout;
            (capitalFlowWid as IShowArtCanvas).isShowArtCanvas = false;
            (capitalFlowWid as IShowArtCanvas).SetArtCanvasHeight(height: 230);
            return capitalFlowWid;
        }

        /// <summary>
        /// The three grids differ only in limitUpperType: YES, TODAY and TWODAYS. The order of
        /// Items.Add sets the tab order.
        /// </summary>
        private HevoTabControl MakeRightBottomWidget()
        {
            HevoTabControl rightBottomTabControl = new HevoTabControl();
            TabItem yesterdayTabItem = new TabItem
            {
                Header = new TextBlock { Text = "昨日涨停个股", ToolTip = "昨日涨停，一字板个股除外" },
            };
            Widget yesterdayWid = ModuleHost.CreateWidget(WidgetKeys.LimitUpperGrid);
            yesterdayWid.CastGroup = WidgetGroups.InLayout;
            (yesterdayWid as ISetGridType).limitUpperType = LimitUpperType.YES;
            yesterdayTabItem.Content = yesterdayWid;
            TabItem todayTabItem = new TabItem
            {
                Header = new TextBlock { Text = "今日涨停个股", ToolTip = "今日所有涨停个股" },
            };
            Widget todayWid = ModuleHost.CreateWidget(WidgetKeys.LimitUpperGrid);
            todayWid.CastGroup = WidgetGroups.InLayout;
            (todayWid as ISetGridType).limitUpperType = LimitUpperType.TODAY;
            todayTabItem.Content = todayWid;
            TabItem twoDaysTabItem = new TabItem
            {
                Header = new TextBlock { Text = "连续两天涨停", ToolTip = "连续涨停2天（包含今天）及以上的个股" },
            };
            Widget twoDaysWid = ModuleHost.CreateWidget(WidgetKeys.LimitUpperGrid);
            twoDaysWid.CastGroup = WidgetGroups.InLayout;
            (twoDaysWid as ISetGridType).limitUpperType = LimitUpperType.TWODAYS;
            twoDaysTabItem.Content = twoDaysWid;
            rightBottomTabControl.Items.Add(yesterdayTabItem);
            rightBottomTabControl.Items.Add(todayTabItem);
            rightBottomTabControl.Items.Add(twoDaysTabItem);
            return rightBottomTabControl;
        }

        KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();
        /// <summary>
        /// Null or bad securities are dropped before any state changes. The args are kept in
        /// pre_args, and the FromType check at the end reads them from there.
        /// </summary>
        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            if (Security.IsNullOrBad(e.NewSecurity))
            {
                return;
            }
            pre_args = e;
            // An unchanged security skips the setter and the warn-service registration, so
            // repeated casts of the same security cause no extra work.
            if (!this.security.Equals(e.NewSecurity))
            {
                this.security = e.NewSecurity;
                Ths.Sdk.AppService.GetService<Hevo.Interface.Rpc.IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());
            }
            // Tabs are auto-selected only while the page is visible: the first visible tab, or
            // index 0 if none is visible.
            if (BottomContainer.SelectedIndex < 0 && this.IsVisible)
            {
                var item = System.Linq.Enumerable.Cast<TabItem>(BottomContainer.Items).Where(nextitem => nextitem.IsVisible);
                foreach (var tabItemx in item)
                {
                    tabItemx.IsSelected = true;
                    break;
                }

                if (BottomContainer.SelectedIndex < 0)
                {
                    BottomContainer.SelectedIndex = 0;
                }
            }
            // When tag content is hidden and Height is exactly 26, the selection is cleared again,
            // leaving no tab selected.
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26f)
            {
                BottomContainer.SelectedIndex = -1;
            }
            // Only casts from the bottom grid, figure stock, bottom B component or bottom B stock
            // sources trigger the switch. Even then, it happens only while this page is hidden, so
            // a visible page keeps its view.
            if (pre_args.FromType == WhereFromType.FromBottomGrid || pre_args.FromType == WhereFromType.FromFigureStock || pre_args.FromType == WhereFromType.FromBottomBComponent || pre_args.FromType == WhereFromType.FromBottomBStock)
            {
                if (!this.IsVisible)
                {
                    change_page("TREND");
                }
            }

        }
    }
}
