/*
 * Builds a stock quotation sub-page: a chart group in the middle, a bottom tab strip of news,
 * research, industry news and related quotes, and a right panel with a header above detail, chips,
 * money, finance and gene tabs. Most tab contents are created only when their tab is first
 * selected and receive the security current at that moment. A keyboard-elf result switches the
 * security, relabels the industry tab with an industry name and shows or hides bottom tabs by
 * market. The chart's trend and candle visibility events drive the chips tab, using fields that
 * the constructor creates after the chart group.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.BusinessModule;
using Hevo.Cbas;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Hevo.Util;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// Sub-page combining chart, bottom and right tab containers; tab contents are built on demand
    /// in the selection handlers.
    /// </summary>
    public class ChinaMarketStockSubPage : QuotationSubPage, ISubPageHandlers
    {
        /// <summary>
        /// Brief board for the detail tab, assigned only when that tab is first filled.
        /// </summary>
        Widget brief_board;
        /// <summary>
        /// Stays empty until right tab 0 is selected; its child count is what marks the detail
        /// widgets as built.
        /// </summary>
        DockPanel _detailDock = new DockPanel();
        /// <summary>
        /// Host for the chips chart; its child is set once, in the index 1 branch of
        /// Right_container_SelectionChanged.
        /// </summary>
        Border _chipsDistribution = new Border();
        /// <summary>
        /// Each of these borders gets a child on the first selection of its tab, and a non-null
        /// child stops it from being built again.
        /// </summary>
        Border _moneyBorder = new Border();
        Border _financeBorder = new Border();
        Border _limitupGeneBorder = new Border();
        /// <summary>
        /// Null until the chips tab is first selected; being non-null is what stops a second
        /// creation and a second registration with the chart group.
        /// </summary>
        UserControl ChipsDistribution_Widget;
        /// <summary>
        /// Created with the related-quotation tab's content; once it exists, both its grids
        /// re-request industry blocks on tab selection and on security switches.
        /// </summary>
        RelatedPage _stockRelatePriceGrid;

        private TabItem info_industry_tag;
        private TabItem info_YanBao;
        private TabItem relative_quotation_tag;
        private TabItem info_tag;
        Widget info_box;
        Widget _mainchartGroup;

        /// <summary>
        /// Right-side chips tab, shown while the candle chart is visible and hidden while the trend
        /// chart is visible.
        /// </summary>
        TabItem ChipsItem;
        WidgetContainer right_container;


        public ChinaMarketStockSubPage(string Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow; //一定放在最前,有些控件的构造需要依赖OwnerWindow
            PageName = Key;

            RightLayout.MinWidth = 252;//配成盘口明细的字段宽度
            // The chart group's visibility handlers use right_container and ChipsItem, which are
            // only assigned when MakeRightBottomWidget runs below.
            MiddleTopLayout.Child = MakeChatgroup();

            BottomContainer = MakeBottomContainer();
            BottomLayout.Child = BottomContainer;

            FuturesLayout head = new FuturesLayout();
            RightLayout.Child = head;
            // Top cell sizes to the header and the bottom cell takes all the remaining height.
            head.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100, GridUnitType.Star));
            FuturesLayout tempLayout_0 = head.ChildCell_0;
            FuturesLayout tempLayout_1 = head.ChildCell_1;
            tempLayout_0.SetContent(
                MakeHeader(Key));
            // This also restores the saved right tab index, which can build that tab's content
            // during construction.
            tempLayout_1.SetContent(MakeRightBottomWidget(Key));
            this.ShowBottomContainer = true;
            SetBottomHeightResizable();
            this.IsVisibleChanged += SubPage_IsVisibleChanged;
        }


        /// <summary>
        /// Keeps the chart group so the chips chart can later be added as a candle function, and
        /// hooks the trend and candle visibility events that drive the chips tab.
        /// </summary>
        public override Widget MakeChartContainer()
        {
            _mainchartGroup = base.MakeChartContainer();
            (_mainchartGroup as IMainChartGroupPageInteractive).TrendIsVisibleChanged += TrendChartGroup_IsVisibleChanged;
            (_mainchartGroup as IMainChartGroupPageInteractive).CandleIsVisibleChanged += CandleChartGroup_IsVisibleChanged;
            return _mainchartGroup;
        }

        /// <summary>
        /// Reacts only when the trend chart becomes visible. If the chips tab is selected,
        /// selection moves to the detail tab first, so a collapsed tab is never left selected.
        /// </summary>
        private void TrendChartGroup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if((bool)e.NewValue)
            {
                if (right_container.SelectedItem == ChipsItem)
                    right_container.SelectedIndex = 0;
                ChipsItem.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Shows the chips tab again when the candle chart appears, but leaves the current
        /// selection as it is.
        /// </summary>
        private void CandleChartGroup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {

                ChipsItem.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Loads the page's trend and candle indicator sets before the chart container is built
        /// from them.
        /// </summary>
        Widget MakeChatgroup()
        {
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);
            IndicatorConfig.Instance.PageNameToCandleIndicatorIdsDic[PageName] = CandleIndicator; //同步m_aFullClassCndl，不显示公式图-start

            return MakeChartContainer();
        }


        /// <summary>
        /// Tabs are added in the order info, research, industry news, related quotation (indices 0
        /// to 3). Only the info tab gets content here; the others are filled in
        /// OnAppendixTtabSSelectionChanged.
        /// </summary>
        WidgetContainer MakeBottomContainer()
        {
            var container = new WidgetContainer(false)
            {
                HeaderDefualtVisibility = Visibility.Visible
            };
            // A top margin of -1 moves the container up by one pixel.
            container.Margin = new Thickness(0, -1, 0, 0);

            var hc = container;

            FoldOrExpandBtn = hc.MakeCollapseBottomBehavor();

            info_box = ModuleHost.CreateWidget(WidgetKeys.NewsBox, null);     // 资讯热点
            info_box.CastGroup = WidgetGroups.InLayout;
            info_tag = MakeTabItem("Product.Info", null, hc);
            info_tag.Content = info_box;
            info_tag.Name = "资讯";
            hc.Items.Add(info_tag);
            info_YanBao = MakeTabItem("Product.YanBao", null, hc);
            info_YanBao.Name = "研报";
            hc.Items.Add(info_YanBao);

            info_industry_tag = MakeTabItem("Product.InfoIndustry", null, hc);
            info_industry_tag.Name = "行业资讯";

            hc.Items.Add(info_industry_tag);
            relative_quotation_tag = MakeTabItem("Product.RelativeQuotation", null, hc);
            relative_quotation_tag.Name = "关联报价";
            // Keyboard Tab navigation skips this tab item.
            relative_quotation_tag.IsTabStop = false;
            hc.Items.Add(relative_quotation_tag);

            info_tag.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    SetTagContentVisibility();
                }
            };
            hc.SelectionChanged += OnAppendixTtabSSelectionChanged;
            // When the market has collapsed all three other tabs, a click on the container forces
            // the info tab and its content visible and focused, so the strip is never empty.
            hc.MouseLeftButtonDown += (s, e) =>
            {
                if (info_YanBao.Visibility == Visibility.Collapsed &&
                    info_industry_tag.Visibility == Visibility.Collapsed &&
                    relative_quotation_tag.Visibility == Visibility.Collapsed)
                {
                    info_tag.Focus();
                    info_tag.Visibility = Visibility.Visible;
                    (info_tag.Content as Widget).Visibility = Visibility.Visible;
                }
            };
            // Applies the per-market tab visibility once the container loads;
            // handled_keyboard_event applies the same rule after a security switch.
            hc.Loaded += (sender, e) =>
            {
                if (info_box != null)
                {
                    info_box.Visibility = Visibility.Visible;
                }
                if (security.Market.IsHideBottomPartialTag())
                {
                    info_YanBao.Visibility = Visibility.Collapsed;
                    info_industry_tag.Visibility = Visibility.Collapsed;
                    relative_quotation_tag.Visibility = Visibility.Collapsed;
                }
                else
                {
                    info_YanBao.Visibility = Visibility.Visible;
                    info_industry_tag.Visibility = Visibility.Visible;
                    relative_quotation_tag.Visibility = Visibility.Visible;
                }
            };
            // When a resize leaves the container under 30 px high, the news box is collapsed.
            hc.SizeChanged += delegate (object sender, SizeChangedEventArgs e2)
            {
                if (BottomContainer.Height < 30 && e2.HeightChanged)
                {
                    info_box.Visibility = Visibility.Collapsed;
                }
            };
            return hc;
        }
        /// <summary>
        /// A null assignment is ignored, so the page keeps its previous security; reads go straight
        /// to _security.
        /// </summary>
        public override Security security
        {
            get { return _security; }
            set
            {
                if (value != null)
                    base.security = value;
            }
        }

        /// <summary>
        /// The news box is shown only while the info tab is selected. The related-quotation,
        /// research and industry tabs build their content on first selection with the current
        /// security, and each selection of the related tab re-requests industry blocks.
        /// </summary>
        private void OnAppendixTtabSSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            //资讯热点是使用WidgetKeys配置的，因此要在隐藏时进行与配置无关的隐藏，代码仅仅这一处使用
            if (info_box != null && info_tag != null && info_tag.IsSelected)
            {
                info_box.Visibility = Visibility.Visible;
            }
            else
            {
                info_box.Visibility = Visibility.Collapsed;
            }

            if (relative_quotation_tag != null && relative_quotation_tag.IsSelected)
            {
                if (relative_quotation_tag.Content == null)
                {
                    _stockRelatePriceGrid = new RelatedPage();
                    _stockRelatePriceGrid.security = security;
                    relative_quotation_tag.Content = _stockRelatePriceGrid;
                }

                // Runs on every selection of the tab, not just the first, so the grids reload
                // industry blocks each time.
                if (_stockRelatePriceGrid != null)
                {
                    (_stockRelatePriceGrid.BlockSecurityGrid as ISecurityGrid).RequestBlockSecurities(Blocks.industry_type);
                    (_stockRelatePriceGrid.StockSecurityGrid as ISecurityGrid).RequestBlockSecurities(Blocks.industry_type);
                }

            }
            if (info_YanBao.IsSelected)
            {
                if (info_YanBao.Content == null)
                {
                    Widget hub = ModuleHost.CreateWidget(WidgetKeys.ResearchReport, null);
                    hub.CastGroup = WidgetGroups.InLayout;
                    (hub as ISecuritySettable).security = security;
                    info_YanBao.Content = hub;
                }
            }
            else if (info_industry_tag.IsSelected)
            {
                if (info_industry_tag.Content == null)
                {
                    Widget itf = ModuleHost.CreateWidget(WidgetKeys.NewsBox, null);     // 资讯热点
                    (itf as IInfoTypeSettable).is_industry_news_box = true;           // 仅显示行业信息
                    itf.CastGroup = WidgetGroups.InLayout;
                    (itf as ISecuritySettable).security = security;
                    info_industry_tag.Content = itf;
                }
            }
            //////埋点//////
            try
            {
                TabItem tempItem = (sender as TabControl).SelectedItem as TabItem;
                // Checking e.Source keeps SelectionChanged events bubbled up from selectors inside
                // tab content from being counted.
                if (tempItem?.Header != null && tempItem.IsMouseOver && tempItem.Header is Border && e.Source is TabControl)
                {
                    TextBlock tempBlock = (tempItem.Header as Border)?.FindVisualChildren<TextBlock>()?.FirstOrDefault();
                    if (tempBlock != null)
                    {
                        CbasControl.SendActionInPage(25063, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, tempBlock.Text);
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Quote.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Tabs are added as detail 0, chips 1, money 2, finance 3 and gene 4, the order the
        /// SelectedIndex branches in Right_container_SelectionChanged depend on.
        /// </summary>
        WidgetContainer MakeRightBottomWidget(string Key)
        {
            right_container = new WidgetContainer(false)
            {
                TabStripPlacement = Dock.Bottom,
                TabItemMinWidth = 50,
                HeaderDefualtVisibility = Visibility.Visible
            };
            right_container.AddWidget_Animation(_detailDock, "Common.Brief", "明细", null);//盘口明细1
            ChipsItem = right_container.AddWidget_Animation(_chipsDistribution, "Product.Jeton", "筹码", null);//盘口明细2更名：筹码
            // Chips starts hidden until the candle chart reports that it is visible.
            ChipsItem.Visibility = Visibility.Collapsed;
            right_container.AddWidget_Animation(_moneyBorder, "Product.Buttom.Money", "资金", null);//盘口明细3：资金

            right_container.AddWidget_Animation(_financeBorder, "Product.Buttom.Finance", "财务", null);//盘口明细4：财务

            right_container.AddWidget_Animation(_limitupGeneBorder, "Product.Buttom.Gene", "股性", null);//盘口明细5：股性
            right_container.SelectionChanged += Right_container_SelectionChanged;

            // Reads the key "QuotationRightSelectedIndex_" plus PageName. A missing or non-numeric
            // value parses to 0, the detail tab. The handler is subscribed first, so the restored
            // selection builds its content.
            int rightSelectedIndex;
            int.TryParse(OwnerWindow.QuotationPageConfig.GetValue(String.Format("{0}_{1}", "QuotationRightSelectedIndex", PageName), ""), out rightSelectedIndex);
            SetRightSelectedIndex(rightSelectedIndex);

            return right_container;
        }

        /// <summary>
        /// Each branch builds its tab's widgets once and checks a container's children to skip
        /// rebuilding.
        /// </summary>
        private void Right_container_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (right_container.SelectedIndex == 0)
            {
                if (_detailDock.Children.Count == 0)
                {
                    // Bid/ask board with fields set from the page name; it is docked above the
                    // brief board and the trading history, in that order.
                    Widget hubbass = ModuleHost.CreateWidget(WidgetKeys.BidAskBoard, null);
                    (hubbass as ISetFields).SetFields(PageName);
                    hubbass.CastGroup = WidgetGroups.InLayout;

                    brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard, null); //复用major_board为行情二：盘口明细
                    brief_board.CastGroup = WidgetGroups.InLayout;
                    brief_board.BorderThickness = new Thickness(0, 1, 0, 0);

                    Widget tradingHistory = ModuleHost.CreateWidget(WidgetKeys.TradingHistory, null); //行情摘要三：委托记录
                    tradingHistory.CastGroup = WidgetGroups.InLayout;
                    tradingHistory.BorderThickness = new Thickness(0, 1, 0, 0);
                    (hubbass as ISecuritySettable).security = security;
                    (brief_board as ISecuritySettable).security = security;
                    (tradingHistory as ISecuritySettable).security = security;

                    _detailDock.AddChild(hubbass, Dock.Top);
                    _detailDock.AddChild(brief_board, Dock.Top);
                    _detailDock.AddChild(tradingHistory, Dock.Top);
                }
            }
            else if (right_container.SelectedIndex == 1)
            {
                // The chips chart is added to the chart group's candle functions before it is
                // placed in its border.
                if (ChipsDistribution_Widget == null)
                {

                    create_chipstribution();
                    (_mainchartGroup as IMainChartGroupPageInteractive).AddCandleFunction(ChipsDistribution_Widget as IChartFunction);
                    _chipsDistribution.Child = ChipsDistribution_Widget;
                }
            }
            else if (right_container.SelectedIndex == 2)
            {
                if (_moneyBorder.Child == null)
                {
                    Widget hubcashflow = ModuleHost.CreateWidget(WidgetKeys.CapitalFlow, null);
                    hubcashflow.CastGroup = WidgetGroups.InLayout;
                    _moneyBorder.Child = hubcashflow;
                    (hubcashflow as ISecuritySettable).security = security;
                }
            }
            else if (right_container.SelectedIndex == 3)
            {
                if (_financeBorder.Child == null)
                {
                    // The same brief-board widget as the detail tab, switched to finance mode.
                    Widget finance_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard, null);
                    finance_board.CastGroup = WidgetGroups.InLayout;
                    (finance_board as i_mode_settable).mode = BriefBoardType.Finance;
                    (finance_board as ISecuritySettable).security = security;

                    _financeBorder.Child = finance_board;
                }
            }
            else if (right_container.SelectedIndex == 4)
            {
                if (_limitupGeneBorder.Child == null)
                {
                    Widget LimitupGeneBrief = ModuleHost.CreateWidget(WidgetKeys.LimitupGene, null);
                    LimitupGeneBrief.CastGroup = WidgetGroups.InLayout;
                    (LimitupGeneBrief as ISecuritySettable).security = security;

                    _limitupGeneBorder.Child = LimitupGeneBrief;
                }
            }
        }

        /// <summary>
        /// Asks the component agent for the main-family chip chart. An empty list yields a blank
        /// UserControl, so the tab is not rebuilt. If the first entry is not a UserControl the
        /// field stays null, and the next selection tries again.
        /// </summary>
        void create_chipstribution()
        {
            IComponentAgent agent = ModuleHost.CreateObject(WidgetKeys.RefactoryComponent, null) as IComponentAgent;
            var list = new System.Collections.Generic.List<IChartFunction>();
            agent.InitFunctionByComponentType(ChartFamily.Main, new System.Collections.Generic.List<ComponentType>() { ComponentType.Chip }, ref list); //初始化撑建筹码图
            if (list.Count == 0)
            {
                ChipsDistribution_Widget = new UserControl();
            }
            else
            {
                ChipsDistribution_Widget = list[0] as UserControl;
            }
        }

        /// <summary>
        /// Ignores null or bad securities. Tab relabelling, tab visibility and the warning-service
        /// update run only when market or code changed, while the bottom-selection repair and the
        /// industry-grid refresh below run on every call.
        /// </summary>
        public async void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            if (Security.IsNullOrBad(e.NewSecurity))
            {
                return;
            }

            // Copies market and code before the property is overwritten, so the old and new
            // securities can be compared.
            var oldSecurity = new Security(security.Market, security.Code);
            security = e.NewSecurity;
            if (!oldSecurity.Equals(e.NewSecurity))
            {
                AppService.GetService<IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());
                //QUOTE-21918 判断是不是沪深A股设置行业资讯tag标签文案
                foreach (var item in BottomContainer.Items)
                {
                    TabItem tabItem = item as TabItem;
                    // Matched by text because the header may already carry a bracketed industry
                    // suffix from an earlier switch.
                    if (tabItem.Header.ToString().Contains("行业资讯"))
                    {
                        // Only these A-share markets get an industry suffix; any other market
                        // resets the header and deselects the tab.
                        var isABlockCategory = e.NewSecurity.Market.IsOneOf(Markets.ShanghaiStockA, Markets.ShenzhenStockA, Markets.ShanghaiRisk);
                        if (!isABlockCategory)
                        {
                            tabItem.IsSelected = false;
                            tabItem.Header = "行业资讯";
                        }
                        if (isABlockCategory)
                        {
                            // Awaits the industry name. An empty result leaves the loop, skipping
                            // the visibility step below for this and any later items.
                            string industryName = (await DataCenterWrap.RequestIndustryNameV2(new Security[] { e.NewSecurity })).AsString();
                            if (string.IsNullOrEmpty(industryName))
                                break;

                            var industry = industryName.Split(',');
                            // With three or more comma-separated parts the second is used: "a,b,c"
                            // gives "b". Fewer parts keep the whole string.
                            if (industry.Length >= 3)
                            {
                                industryName = industry[1];
                            }
                            if (!string.IsNullOrEmpty(industryName))
                            {
                                // Longer names are cut to six characters: an eight-character name
                                // keeps its first six.
                                if (industryName.Length > 6)
                                {
                                    industryName = industryName.Substring(0, 6);
                                }
                                tabItem.Header = $"行业资讯[{industryName}]";
                                tabItem.ToolTip = tabItem.Header;
                            }
                            else
                            {
                                tabItem.Header = "行业资讯";
                            }
                        }

                    }
                    // Sits inside the loop, so the same visibility rule is applied again for each
                    // tab item.
                    if (e.NewSecurity.Market.IsHideBottomPartialTag())
                    {
                        info_YanBao.Visibility = Visibility.Collapsed;
                        info_industry_tag.Visibility = Visibility.Collapsed;
                        relative_quotation_tag.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        info_YanBao.Visibility = Visibility.Visible;
                        info_industry_tag.Visibility = Visibility.Visible;
                        relative_quotation_tag.Visibility = Visibility.Visible;
                    }
                }

            }


            // If nothing is selected or the selected tab is hidden, the first visible tab is
            // selected, falling back to index 0.
            if (BottomContainer.SelectedIndex < 0 || (BottomContainer.SelectedItem as TabItem).Visibility != Visibility.Visible) //解决因SecurityGrid导致底部上下切换不显示底部tab的bug end_
            {
                foreach (var nextitem in BottomContainer.Items.Cast<TabItem>().Where(nextitem => nextitem.IsVisible))
                {
                    if (nextitem != null)
                    {
                        nextitem.IsSelected = true;
                        break;
                    }
                }

                if (BottomContainer.SelectedIndex < 0)
                {
                    BottomContainer.SelectedIndex = 0;
                }
            }

            /////底部展开时，点击侧边栏必须保证底部是显示的状态
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26)
            {
                BottomContainer.SelectedIndex = -1;
            }
            //////切换Quotation后，刷新行业分类 quote-19255
            if (_stockRelatePriceGrid != null)
            {
                (_stockRelatePriceGrid.BlockSecurityGrid as ISecurityGrid).RequestBlockSecurities(Blocks.industry_type);
                (_stockRelatePriceGrid.StockSecurityGrid as ISecurityGrid).RequestBlockSecurities(Blocks.industry_type);
            }
        }

        /// <summary>
        /// The base always records the index; the container changes only when the index is within
        /// its item range.
        /// </summary>
        public override void SetRightSelectedIndex(int index)
        {
            base.SetRightSelectedIndex(index);
            if (right_container != null && index >= 0 && index < right_container.Items.Count)
            {
                right_container.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Reports the live container selection once it exists and otherwise defers to the base.
        /// </summary>
        public override int GetRightSelectedIndex()
        {
            if (right_container != null)
            {
                return right_container.SelectedIndex;
            }

            return base.GetRightSelectedIndex();
        }

        /// <summary>
        /// Same range rule as SetRightSelectedIndex, applied to the bottom container.
        /// </summary>
        public override void SetBottomSelectedIndex(int index)
        {
            base.SetBottomSelectedIndex(index);
            if (BottomContainer != null && index >= 0 && index < BottomContainer.Items.Count)
            {
                BottomContainer.SelectedIndex = index;
            }
        }

        public override int GetBottomSelectedIndex()
        {
            if (BottomContainer != null)
            {
                return BottomContainer.SelectedIndex;
            }

            return base.GetBottomSelectedIndex();
        }

        /// <summary>
        /// Every bottom tab is created here, so each one gets the preview mouse handler.
        /// </summary>
        public TabItem MakeTabItem(string header_name_key, object content, WidgetContainer container)
        {
            var tab_item = TabItemHelp.MakeTemp(header_name_key, content, container);
            tab_item.PreviewMouseDown += OnBottomItemPreviewMouseDown;
            return tab_item;
        }

        /// <summary>
        /// Preview mouse-down fires before the tab takes the click, so the bottom height is set
        /// before selection changes.
        /// </summary>
        void OnBottomItemPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            SetTagHeight(BottomContainer);
        }
    }
}
