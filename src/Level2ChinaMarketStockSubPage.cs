/*
 * Builds a level-2 quotation page for one security out of module widgets. The chart group sits in
 * the middle top, a tabbed bottom container holds bid/ask queues, news, research reports, industry
 * news and related quotes, and the right side is split into two cells, each with a fixed board
 * above a tab container. Several widgets are created lazily on first click and stored in fields,
 * so every handler that touches info_box, _stockRelatePriceGrid or ChipsDistribution_Widget checks
 * for null first. Keyboard-elf results go through handled_keyboard_event, which switches the
 * security, fills the industry tab header asynchronously and shows or hides the optional bottom
 * tabs by market. Chart visibility events show the chips tab only while the candle chart is
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Core;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.UI;
using Hevo.Cbas;
using Hevo.BusinessModule;
using Ths.Sdk;

namespace Product.FuturePro
{
    public class Level2ChinaMarketStockSubPage : QuotationSubPage, ISubPageHandlers
    {
        /// <summary>
        /// Level-2 bid/ask board; shares the first right-hand tab with transaction_history_nav.
        /// </summary>
        private Widget bid_ask_board;
        private readonly FuturesLayout RightLayouterChild0;
        private readonly FuturesLayout RightLayouterChild1;
        /// <summary>
        /// Created in MakeRightBottomWidget and later given the trading-details widget as its
        /// FriendWidget, so it must exist before MakeGrid2RightBottomWidget runs.
        /// </summary>
        private Widget transaction_history_nav;
        /// <summary>
        /// Second tab of right_container, holding _chipsDistribution; collapsed while the trend
        /// chart is visible.
        /// </summary>
        private TabItem ChipsItem;
        private WidgetContainer right_container = new WidgetContainer(false)
        {
            TabStripPlacement = Dock.Bottom,
            TabItemMinWidth = 50,
            HeaderDefualtVisibility = Visibility.Visible,
        };

        /// <summary>
        /// Empty host for the chips-distribution control, which is filled in only on the first
        /// switch to the chips tab.
        /// </summary>
        private Border _chipsDistribution = new Border();
        private RelatedPage _stockRelatePriceGrid;
        private static double label_height = 20;

        private Widget info_box;
        private TabItem info_YanBao;
        private TabItem info_industry_tag;
        private TabItem relative_quotation_tag;
        private TabItem bid_ask_rank_tag;
        private TabItem info_tag;
        private Widget _mainchartGroup;
        private Widget brief_board;
        /// <summary>
        /// Last accepted keyboard-elf result. It starts as a default object, so its NewSecurity may
        /// be unset until the first valid result arrives.
        /// </summary>
        private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();

        public Level2ChinaMarketStockSubPage(string Key, LayoutWindow ownerWindow)
        {
            this.OwnerWindow = ownerWindow;
            this.PageName = Key;

            // The chart group must be built here because MakeChartContainer stores
            // _mainchartGroup, which the chips tab handler needs later.
            this.MiddleTopLayout.Child = MakeChargroup();


            this.BottomContainer = MakeBottomContainer();
            this.BottomLayout.Child = BottomContainer;

            FuturesLayout rightchild = new FuturesLayout();
            this.RightLayout.Child = rightchild;
            // Splits the right area into two equal star-sized cells, then pins their widths to 253
            // and 252.
            rightchild.DivideToChilds(Dock.Top, new GridLength(50, GridUnitType.Star), new GridLength(50, GridUnitType.Star));
            RightLayouterChild0 = rightchild.ChildCell_0;
            RightLayouterChild0.Width = 253;
            RightLayouterChild1 = rightchild.ChildCell_1;
            RightLayouterChild1.Width = 252;
            // Each right cell gets an auto-sized part (ChildCell_0) for a fixed board and a
            // 100-star part (ChildCell_1) for a tab container.
            RightLayouterChild0.DivideToChilds(Dock.Bottom, GridLength.Auto, new GridLength(100, GridUnitType.Star));
            FuturesLayout rightchild_top = RightLayouterChild0.ChildCell_0;
            FuturesLayout rightchild_bottom = RightLayouterChild0.ChildCell_1;
            rightchild_top.SetContent(MakeHeader(Key));
            rightchild_bottom.SetContent(MakeRightBottomWidget());
            RightLayouterChild1.DivideToChilds(Dock.Bottom, GridLength.Auto, new GridLength(100, GridUnitType.Star));
            RightLayouterChild1.ChildCell_0.SetContent(MakeStatusBoard());
            RightLayouterChild1.ChildCell_1.SetContent(MakeGrid2RightBottomWidget());
            this.ShowBottomContainer = true;
            this.SetBottomHeightResizable();


            this.IsVisibleChanged += SubPage_IsVisibleChanged;

        }

        /// <summary>
        /// Keeps the base chart container in _mainchartGroup and subscribes to its trend and candle
        /// visibility events. Those events drive whether the chips tab is offered.
        /// </summary>
        public override Widget MakeChartContainer()
        {
            _mainchartGroup = base.MakeChartContainer();

            (_mainchartGroup as IMainChartGroupPageInteractive).TrendIsVisibleChanged += TrendChartGroup_IsVisibleChanged;
            (_mainchartGroup as IMainChartGroupPageInteractive).CandleIsVisibleChanged += CandleChartGroup_IsVisibleChanged;

            return _mainchartGroup;
        }

        /// <summary>
        /// Loads the trend and candle indicator lists for this page name and registers the candle
        /// list in IndicatorConfig under the same key before the chart container is built.
        /// </summary>
        private Widget MakeChargroup()
        {
           
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(this.PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(this.PageName);

            //指标显示
            IndicatorConfig.Instance.PageNameToCandleIndicatorIdsDic[PageName] = CandleIndicator;

            return MakeChartContainer();
        }



        private UserControl ChipsDistribution_Widget;

        /// <summary>
        /// Builds the first right-hand tab container. Tab 0 stacks the level-2 bid/ask board above
        /// the trading history. Tab 1 is the chips tab, which starts collapsed and empty. Index 0
        /// is selected before the selection handler is attached, so this first selection does not
        /// trigger chips creation.
        /// </summary>
        private WidgetContainer MakeRightBottomWidget()
        {
            var widgetFelston = new DockPanel();
            this.bid_ask_board = ModuleHost.CreateWidget(WidgetKeys.BidAskBoard) ;//行情-旧-level2单独保留此分支了
            (this.bid_ask_board as ISetFields).SetFields("level2");

            this.bid_ask_board.CastGroup = WidgetGroups.InLayout;
            this.transaction_history_nav = ModuleHost.CreateWidget(WidgetKeys.TradingHistory);
            this.transaction_history_nav.CastGroup = WidgetGroups.InLayout;

            DockPanelExtension.AddChild(widgetFelston, bid_ask_board, Dock.Top);
            DockPanelExtension.AddChild(widgetFelston, transaction_history_nav, Dock.Top);
            right_container.AddWidget_Animation(widgetFelston, "Common.Brief", "明细");

            ChipsItem = right_container.AddWidget_Animation(_chipsDistribution, "Product.Jeton", "筹码");
            ChipsItem.Visibility = Visibility.Collapsed;
            right_container.SelectedIndex = 0;
            right_container.SelectionChanged += Right_container_SelectionChanged;
            return right_container;
        }



        /// <summary>
        /// Creates the chips-distribution control the first time tab 1 is selected and registers it
        /// as a candle function on the chart group. After that the field is non-null, so later
        /// selections reuse the same control.
        /// </summary>
        private void Right_container_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (right_container.SelectedIndex == 1 && ChipsDistribution_Widget == null)
            {
                create_chipstribution();
                ((_mainchartGroup as IMainChartGroupPageInteractive))?.AddCandleFunction(ChipsDistribution_Widget as IChartFunction);
                _chipsDistribution.Child = ChipsDistribution_Widget;
            }
        }

        /// <summary>
        /// Keeps lazily created tab content in step with the selection. The news box is visible
        /// only while the info tab is selected. The related-quotes grids re-request industry block
        /// data when their tab is selected and are collapsed otherwise.
        /// </summary>
        private void OnAppendixTtabSSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((info_tag != null ) && info_tag.IsSelected)
            {
                if (info_box != null)
                {
                    info_box.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (info_box != null)
                {
                    info_box.Visibility = Visibility.Collapsed;
                }
            }

            if ((relative_quotation_tag != null) && relative_quotation_tag.IsSelected)
            {
                if (_stockRelatePriceGrid != null)
                {
                    (_stockRelatePriceGrid.BlockSecurityGrid as ISecurityGrid)
                        .RequestBlockSecurities(Blocks.industry_type);
                    (_stockRelatePriceGrid.StockSecurityGrid as ISecurityGrid)
                        .RequestBlockSecurities(Blocks.industry_type);
                }
            }
            else
            {
                if (_stockRelatePriceGrid != null)
                {
                    _stockRelatePriceGrid.BlockSecurityGrid.Visibility = Visibility.Collapsed;
                    _stockRelatePriceGrid.StockSecurityGrid.Visibility = Visibility.Collapsed;
                }
            }

       
                try{
                    // The action is sent only when the new tab is under the mouse and has a Border
                    // header, so selections made from code send nothing. The e.Source test skips
                    // SelectionChanged events that bubble up from selectors that are not
                    // TabControls inside the tab content.
                    TabItem selectedTab = (sender as TabControl).SelectedItem as TabItem;

                    if (selectedTab?.Header != null
                                    && selectedTab.IsMouseOver && selectedTab.Header is Border
                                    && e.Source is TabControl)
                    {

                        // The label text comes from the first TextBlock inside the Border header
                        // and is passed as the action argument.
                        var tb = ((selectedTab.Header as System.Windows.Controls.Border)?.FindVisualChildren<System.Windows.Controls.TextBlock>()).FirstOrDefault();
                        if (tb != null)
                        Ths.Sdk.CbasControl.SendActionInPage(25063, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, tb.Text);

                    }

                }catch (Exception ex){

                }
               
           
            
        }


        /// <summary>
        /// Builds the bottom tab container in this order: queue, info, research report, industry
        /// news, related quotes. Every tab except the queue starts with null content. Each lazy tab
        /// creates its widget on the first PreviewMouseDown, using the page security at that
        /// moment.
        /// </summary>
        private WidgetContainer MakeBottomContainer()
        {

            var appendix_tab = new WidgetContainer(false)
            {
                
                HeaderDefualtVisibility = Visibility.Visible,
            };
            // The negative top margin pulls the container up by one pixel.
            appendix_tab.Margin = new Thickness(0, -1, 0, 0);
         
            this.FoldOrExpandBtn = appendix_tab.MakeCollapseBottomBehavor();


            Grid bidAskRankPanel = new Grid();

            var B1 = ModuleHost.CreateWidget(WidgetKeys.BidAskRankBoard);
            B1.CastGroup = WidgetGroups.InLayout;
            (B1 as ISetFields).SetFields("sell");
            B1.BorderThickness = new Thickness(0, 0, 1, 0);
            B1.SetBorderBrushKey(BrushKeys.L2);


            // A grid with one star row and two equal 50-star columns: B1 in column 0 shows the
            // sell side with a right divider, and B2 in column 1 keeps default fields.
            Helpers.LoopAction(1, () => { bidAskRankPanel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Star), }); });
            Helpers.LoopAction(2, () => { bidAskRankPanel.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Star), }); });

            bidAskRankPanel.Children.Add(B1);

            var B2 = ModuleHost.CreateWidget(WidgetKeys.BidAskRankBoard);
            B2.CastGroup = WidgetGroups.InLayout;
            bidAskRankPanel.Children.Add(B2);
            Grid.SetColumn(B2, 1);

           


            
            bid_ask_rank_tag = TabItemHelp.MakeTemp("Product.Queue", bidAskRankPanel, appendix_tab);
            appendix_tab.Items.Add(bid_ask_rank_tag);


            info_tag = TabItemHelp.MakeTemp("Product.Info", null, appendix_tab);
            appendix_tab.Items.Add(info_tag);

            info_YanBao = TabItemHelp.MakeTemp("Product.YanBao", null, appendix_tab);
            // The Name values set on three tabs are the labels the code uses for them. Note that
            // DoReplyIndustryTab finds the industry tab by its header text, not by this Name.
            info_YanBao.Name = "研报";
            appendix_tab.Items.Add(info_YanBao);

            info_industry_tag = TabItemHelp.MakeTemp("Product.InfoIndustry", null, appendix_tab);
            info_industry_tag.Name = "行业资讯";
            appendix_tab.Items.Add(info_industry_tag);

            relative_quotation_tag = TabItemHelp.MakeTemp("Product.RelativeQuotation", null, appendix_tab);
            relative_quotation_tag.Name = "关联报价";
            relative_quotation_tag.IsTabStop = false;
            appendix_tab.Items.Add(relative_quotation_tag);

           
            bid_ask_rank_tag.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
            {
                SetTagHeight(appendix_tab);
            };

            // Creates the news box on first press and keeps it in info_box, so the selection, load
            // and size handlers can show or hide it.
            info_tag.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
            {
                if (info_tag.Content == null)
                {
                    info_box = ModuleHost.CreateWidget(WidgetKeys.NewsBox);
                    info_box.CastGroup = WidgetGroups.InLayout;
                    (info_box as ISecuritySettable).security = this.security;
                    info_tag.Content = info_box;
                }

                SetTagHeight(appendix_tab);
            };


            // Runs SetTagContentVisibility only when the info tab becomes visible, not when it is
            // hidden.
            info_tag.IsVisibleChanged += (object sender, DependencyPropertyChangedEventArgs e) =>
            {
                if ((bool)e.NewValue == true)
                {
                    SetTagContentVisibility();
                }
            };
            
            info_YanBao.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
            {
                if (info_YanBao.Content == null)
                {
                    Widget child = ModuleHost.CreateWidget(WidgetKeys.ResearchReport);
                    child.CastGroup = WidgetGroups.InLayout;
                    (child as ISecuritySettable).security = this.security;
                    info_YanBao.Content = child;
                }

                SetTagHeight(appendix_tab);
            };

            // Same NewsBox widget type as the info tab, switched to industry news through
            // is_industry_news_box.
            info_industry_tag.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
            {
                if (info_industry_tag.Content == null)
                {
                    Widget child = ModuleHost.CreateWidget(WidgetKeys.NewsBox);
                    (child as IInfoTypeSettable).is_industry_news_box = true;
                    child.CastGroup = WidgetGroups.InLayout;
                    (child as ISecuritySettable).security = this.security;
                    info_industry_tag.Content = child;
                }

                SetTagHeight(appendix_tab);
            };


            // Unlike the other lazy tabs, this one does work on every press, not only the first.
            // It makes both related grids visible again and re-requests their industry blocks,
            // undoing any collapse from the size or selection handlers.
            relative_quotation_tag.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
            {
                if (relative_quotation_tag.Content == null)
                {
                    _stockRelatePriceGrid = new RelatedPage();
                    _stockRelatePriceGrid.security = this.security;
                    relative_quotation_tag.Content = _stockRelatePriceGrid;
                }

                if (_stockRelatePriceGrid != null)
                {
                    _stockRelatePriceGrid.BlockSecurityGrid.Visibility = Visibility.Visible;
                    _stockRelatePriceGrid.StockSecurityGrid.Visibility = Visibility.Visible;
                    (_stockRelatePriceGrid.BlockSecurityGrid as ISecurityGrid).RequestBlockSecurities(Blocks.industry_type);
                    (_stockRelatePriceGrid.StockSecurityGrid as ISecurityGrid).RequestBlockSecurities(Blocks.industry_type);
                }


                SetTagHeight(appendix_tab);
            };

   

            // SetTagHeight also runs on MouseDown for the research-report and queue tabs, in
            // addition to their PreviewMouseDown handlers.
            info_YanBao.MouseDown += (s, e) =>
            {
                SetTagHeight(appendix_tab);
            };

          

            bid_ask_rank_tag.MouseDown += (s, e) =>
            {
                SetTagHeight(appendix_tab);
            };

            appendix_tab.SelectionChanged += OnAppendixTtabSSelectionChanged;

            // When the three optional tabs are all hidden and the last selected security is a bond
            // or fund, a click brings the info tab back into view. pre_args starts as a fresh
            // default object, so until NewSecurity is set the page security is used instead.
            appendix_tab.MouseLeftButtonDown += (s, e) =>
            {
                if (info_YanBao.Visibility == Visibility.Collapsed && info_industry_tag.Visibility == Visibility.Collapsed && relative_quotation_tag.Visibility == Visibility.Collapsed)
                {
                    var lastSecurity = pre_args.NewSecurity ?? this.security;
                    if (lastSecurity.Market.IsOneofBonds()||lastSecurity.Market.IsOneOfFund())
                    {
                        info_tag.Focus();
                        info_tag.Visibility = Visibility.Visible;
                        if (info_tag.Content is Widget infoWidget)
                            infoWidget.Visibility = Visibility.Visible;
                    }
                }
            };


            // On load, the three optional tabs are shown or hidden based on the security's market
            // at that time. Later security changes apply the same rule in handled_keyboard_event.
            appendix_tab.Loaded += (sender, e) =>
            {
                if (info_box != null)
                {
                    info_box.Visibility = Visibility.Visible;
                }

                if (MarketSubPageExtention.IsHideBottomPartialTag(this.security.Market) == true)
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
            // A BottomContainer shorter than 30 counts as folded; for example, the 26 height
            // tested in handled_keyboard_event qualifies. While folded, a height change collapses
            // the news box and both related grids.
            appendix_tab.SizeChanged += (sender2, e2) =>
            {
                if (BottomContainer.Height < 30)
                {
                    if (e2.HeightChanged)
                    {
                        if (info_box != null)
                        {
                            info_box.Visibility = Visibility.Collapsed;
                        }

                        if (_stockRelatePriceGrid != null)
                        {
                            _stockRelatePriceGrid.BlockSecurityGrid.Visibility =
                                Visibility.Collapsed;
                            _stockRelatePriceGrid.StockSecurityGrid.Visibility =
                                Visibility.Collapsed;
                        }
                    }
                }
            };

            // Brings the RelatedPage back when its tab becomes visible again, after
            // handled_keyboard_event collapsed it for markets that hide the tab.
            relative_quotation_tag.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue == true)
                {
                    if (_stockRelatePriceGrid != null)
                    {
                        _stockRelatePriceGrid.Visibility = Visibility.Visible;
                    }
                }
            };

            return appendix_tab;
        }
        /// <summary>
        /// Builds the second right-hand tab container with four tabs: trading details (big-trade
        /// mode off), capital flow, fundamental brief board and the LimitupGene widget.
        /// </summary>
        private WidgetContainer MakeGrid2RightBottomWidget()
        {
            var bottomContainer = new WidgetContainer(false)
            {
                TabStripPlacement = Dock.Bottom,
                TabItemMinWidth = 50,
                HeaderDefualtVisibility = Visibility.Visible,
            };

            var detailsPanel = ModuleHost.CreateWidget(WidgetKeys.TradingDetails);
            (detailsPanel as ISetBigTradeDetails).IsBigTradeMode = false;
            detailsPanel.CastGroup = WidgetGroups.InLayout;
            (this.transaction_history_nav as IFriendWidget).FriendWidget = detailsPanel;

            var moneyflow = ModuleHost.CreateWidget(WidgetKeys.CapitalFlow);
            moneyflow.CastGroup = WidgetGroups.InLayout;

            var stockFundenmtal = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);
            stockFundenmtal.CastGroup = WidgetGroups.InLayout;
            (stockFundenmtal as i_mode_settable).mode = BriefBoardType.Fundamental;


            var stockFundenmtal2 = ModuleHost.CreateWidget(WidgetKeys.LimitupGene);
            stockFundenmtal2.CastGroup = WidgetGroups.InLayout;
            

            bottomContainer.AddWidget_Animation(detailsPanel, "Product.Buttom.TradingDetails", "逐细");
            bottomContainer.AddWidget_Animation(moneyflow, "Product.Buttom.Money", "资金");
            bottomContainer.AddWidget_Animation(stockFundenmtal, "Product.Buttom.Finance", "财务");
            bottomContainer.AddWidget_Animation(stockFundenmtal2, "Product.Buttom.Gene", "股性");

            return bottomContainer;
        }




        /// <summary>
        /// Asks the component agent to fill list b with chart functions for the chips-distribution
        /// component. If none come back, an empty UserControl is stored instead, so the field is
        /// set either way.
        /// </summary>
        private void create_chipstribution()
        {
            var obj = ModuleHost.CreateObject(WidgetKeys.RefactoryComponent) as IComponentAgent;
            List<IChartFunction> b = new List<IChartFunction>();
            obj.InitFunctionByComponentType(ChartFamily.Custom, new List<ComponentType>() { ComponentType.ChipsDistibution }, ref b, true, false);
            if (b.Count == 0)
            {
                ChipsDistribution_Widget = new UserControl();
            }
            else
            {
                // Only the first returned function is used; the as-cast gives null if it is not a
                // UserControl.
                this.ChipsDistribution_Widget = b[0] as UserControl;
            }
        }

        


        /// <summary>
        /// When the trend chart becomes visible, any selection on the chips tab is moved to tab 0
        /// before the tab is collapsed, so a hidden tab is never left selected. Events where
        /// visibility turns false are ignored.
        /// </summary>
        private void TrendChartGroup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {

                if (this.right_container.SelectedItem == ChipsItem)
                {
                    this.right_container.SelectedIndex = 0;
                }
                ChipsItem.Visibility = Visibility.Collapsed;

            }
        }

        /// <summary>
        /// Only reacts when the candle chart becomes visible, showing the chips tab again; hiding
        /// is left to the trend handler.
        /// </summary>
        private void CandleChartGroup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ChipsItem.Visibility = Visibility.Visible;
            }
        }

     

        /// <summary>
        /// Wraps the security brief board, with 4-pixel side padding, as the single widget of the
        /// upper board in the second right cell.
        /// </summary>
        private WidgetContainer MakeStatusBoard()
        {
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);
            brief_board.CastGroup = WidgetGroups.InLayout;
            brief_board.Padding = new Thickness(4, 0, 4, 0);

            var statusBoard = new WidgetContainer(false);
            statusBoard.SetSingleWidget(brief_board, "Common.Func.QuotationBoard", "行情盘口", Visibility.Visible);
            return statusBoard;
        }

        /// <summary>
        /// Null assignments are ignored, so the previous security stays in place. A non-null value
        /// is also passed to Bell, and SolidBrush takes the Gold7 or F1 theme color depending on
        /// Bell's image type.
        /// </summary>
        public override Security security
        {
             get => _security;
             set
             {
                 if (value != null)
                 {
                     this._security = value;
                     Bell.security = value;
                     if (Bell.BellImageType == ImageType.bluered)
                         SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.Gold7].Color;
                     else
                         SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.F1].Color;
                 }
             }
        }

        /// <summary>
        /// Takes a comma-separated reply. When it has three or more parts, only the second part is
        /// used; otherwise the whole string is. The name is cut to six characters and shown as
        /// 行业资讯[name] on the first bottom tab whose header contains 行业资讯. For example,
        /// "x,ABCDEFGH,y" becomes "ABCDEFGH", which is cut to "ABCDEF". An empty name restores the
        /// plain header.
        /// </summary>
        public void DoReplyIndustryTab(string industy)
        {
            string[] industries =
                industy.Split(',');
            if (industries.Length >= 3)
            {
                industy = industries[1];
            }
            foreach (TabItem item in this.BottomContainer.Items)
            {
                string header = "";
                if (item.Header is Border)
                {
                    header = item.Header.ToString();
                }
                else
                {
                    header = item.Header.ToString();
                }

                if (header.Contains("行业资讯"))
                {
                    if (!string.IsNullOrEmpty(industy))
                    {

                        if (industy.Length > 6)
                        {
                            industy = industy.Substring(0, 6);
                        }

                        item.Header = $"行业资讯[{industy}]";
                        // The tooltip shows the same truncated header text.
                        item.ToolTip = item.Header;

                    }
                    else
                    {
                        item.Header = "行业资讯";
                    }

                    // Only the first matching tab is updated.
                    break;
                }
            }
        }

        /// <summary>
        /// Entry point for keyboard-elf results. Null or bad securities are dropped before pre_args
        /// is stored. The tab work inside the if block runs only when the security actually
        /// changes, while the selection repair and related-grid refresh below run on every valid
        /// result.
        /// </summary>
        public async void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            
            if (Security.IsNullOrBad(e.NewSecurity))
            {
                return;
            }
            pre_args = e;
            if (!this.security.Equals(e.NewSecurity))
            {
                this.security = e.NewSecurity;
                AppService.GetService<IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());
                // Looks for the industry news tab by its header text. For markets outside the four
                // A-share-type markets, the header is reset to plain text and the tab is
                // deselected, except for the two CDR markets.
                foreach (TabItem item in this.BottomContainer.Items)
                {
                    string header = "";
                    if (item.Header is Border)
                    {
                        header = item.Header.ToString();
                    }
                    else
                    {
                        header = item.Header.ToString();
                    }

                    if (header.Contains("行业资讯"))
                    {
                        var ss = e.NewSecurity.Market.IsOneOf(Markets.ShanghaiStockA, Markets.ShenzhenStockA, Markets.ShanghaiRisk, Markets.QuitArrange);
                        if (!ss)
                        {
                            if (!e.NewSecurity.Market.IsOneOf(Markets.ShanghaiCDR, Markets.ShenzhenCDR))
                            {
                                item.IsSelected = false;
                            }

                            item.Header = "行业资讯";
                        }
                        if (ss)
                        {
                            // Only A-share-type securities get an industry name lookup; the header
                            // is updated in DoReplyIndustryTab once the asynchronous reply
                            // arrives.
                            var r = await DataCenterWrap.RequestIndustryNameV2(new List<Security>() { e.NewSecurity });
                            var result = r.AsString();
                            // An empty reply leaves the loop and keeps the current header.
                            if (string.IsNullOrEmpty(result))
                                break;

                            DoReplyIndustryTab(result);
                           
                        }
                    }
                }
                // For markets that hide the optional tabs, the RelatedPage is collapsed too. If a
                // tab that is now hidden was selected, selection moves to the queue tab.
                if (MarketSubPageExtention.IsHideBottomPartialTag(e.NewSecurity.Market) == true)
                {
                    info_YanBao.Visibility = Visibility.Collapsed;
                    info_industry_tag.Visibility = Visibility.Collapsed;
                    relative_quotation_tag.Visibility = Visibility.Collapsed;
                    if (_stockRelatePriceGrid != null)
                    {
                        _stockRelatePriceGrid.Visibility = Visibility.Collapsed;
                    }
                    info_tag.Visibility = Visibility.Visible;
                    bid_ask_rank_tag.Visibility = Visibility.Visible;
                    if (info_YanBao.IsSelected 
                            || info_industry_tag.IsSelected 
                            || relative_quotation_tag.IsSelected)
                    {
                        bid_ask_rank_tag.IsSelected = true;
                        bid_ask_rank_tag.Focus();
                    }
                }
                else
                {
                    info_YanBao.Visibility = Visibility.Visible;
                    info_industry_tag.Visibility = Visibility.Visible;
                    relative_quotation_tag.Visibility = Visibility.Visible;
                    info_tag.Visibility = Visibility.Visible;
                }
               

            }

            // Repairs the selection when nothing is selected or the selected tab is not visible.
            // It picks the first visible tab, or index 0 if none is visible.
            if (BottomContainer.SelectedIndex < 0 || (BottomContainer.SelectedItem as TabItem).Visibility != Visibility.Visible)
            {
                foreach (TabItem nextitem in BottomContainer.Items.Cast<TabItem>().Where((TabItem nextitem) => nextitem.IsVisible))
                {
                    nextitem.IsSelected = true;
                    break;
                }

                if (BottomContainer.SelectedIndex < 0)
                    BottomContainer.SelectedIndex = 0;
            }



            // A bottom container folded to height 26 with its content hidden gets no selected tab.
            if (BottomContainer.IsTagContentVisible() == false && BottomContainer.Height == 26)
            {
                BottomContainer.SelectedIndex = -1;

            }
            // Refreshes the related grids' industry data for the current security once the
            // RelatedPage exists.
            if (_stockRelatePriceGrid != null)
            {
                (_stockRelatePriceGrid.BlockSecurityGrid as ISecurityGrid).RequestBlockSecurities(Blocks.industry_type);
                (_stockRelatePriceGrid.StockSecurityGrid as ISecurityGrid).RequestBlockSecurities(Blocks.industry_type);
            }

        }

    }
}
