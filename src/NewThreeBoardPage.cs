/*
 * Builds a tabbed quote page for new-third-board securities, with main_tab as the page content and
 * one tab per market segment. Most tabs come from make_layouter: a content area on the left, with
 * a trend chart stacked over a candle chart on the right. The first tab is a 2×2 grid holding a
 * constituent list, a favourites list, a news box and an index chart area, whose toggle buttons
 * switch the chart security and retarget the constituent list's block through navi_cz. Two tabs
 * carry a BlockThirdBar, and SecondBarRadioChanged pushes the chosen block into every
 * IBlockSettable inside that bar's tab.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using System.Windows;

namespace Product.FuturePro
{
    /// <summary>
    /// A UserControl whose whole visual tree is built in code by the constructor; nothing is
    /// created later except what the click handlers change.
    /// </summary>
    public class NewThreeBoardPage : UserControl
    {
        #region 左侧导航栏相关几个变量
        /// <summary>
        /// The security grid built for Blocks.new_three_board_cz, stored by
        /// create_multiple_by_block_id so the index toggle buttons can change its block later.
        /// </summary>
        Widget navi_cz;
        TabItem new_three_zh;
        private Label right_button = HevoIcon.MakeBoolStatusLabel("DrawingGroup.RightPanel", "DrawingGroup.LeftPanel");
        /// <summary>
        /// Starting width of the right chart column in every layout; it equals the 400-pixel
        /// MinWidth set in make_layouter, so the charts open at their narrowest allowed width.
        /// </summary>
        private GridLength right_column_length = new GridLength(400, GridUnitType.Pixel);
        private GridLength zero_column_length = new GridLength(0, GridUnitType.Pixel);
        #endregion

        /// <summary>
        /// Becomes the page's Content; each add_tag_and_item call appends one tab, so tab order
        /// follows call order in InitLayout.
        /// </summary>
        private WidgetContainer main_tab = new WidgetContainer();
        private WidgetContainer wc_rb = new WidgetContainer();

        private Dictionary<board_type, TabItem> boardTabItems = new Dictionary<board_type, TabItem>();
        Dictionary<Block, board_type> BlockConvertToBoardTypes = new Dictionary<Block, board_type>();

        /// <summary>
        /// InitLayout must run first so main_tab already holds every tab when it is assigned as
        /// Content.
        /// </summary>
        public NewThreeBoardPage()
        {
            InitLayout();
            this.Content = this.main_tab;
            
        }

        /// <summary>
        /// Every toggle button created in AddTrendtoGrid; each click handler walks this list so
        /// that exactly the clicked button stays checked.
        /// </summary>
        List<IconToggleButton> list_toggle_button = new List<IconToggleButton>();
        /// <summary>
        /// Creates all tabs in display order, each with its own grid and its own trend and candle
        /// charts, since every MakeTrendChart or MakeCandleChart call returns a new widget.
        /// </summary>
        private void InitLayout()
        {
            (create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_BLOCK, QuoteFields.full_code, SortOrder.Ascending) as IBlockSettable).block = Blocks.new_three_board_index;
            // The four-cell overview grid becomes the left content of the first tab.
            var multi_page = this.create_multiplepage();
            #region 股转小报价
            main_tab.add_tag_and_item("Product.NewThreeMainPage", new ModuleGroupContentControl(make_layouter(multi_page, this.MakeTrendChart(), this.MakeCandleChart())));


            #region 新三版协议转让
            // Each mapping ties a button tag to a SetBlock command carrying a block; choosing a
            // button raises RadioChanged, which SecondBarRadioChanged handles.
            var xy_second_bar = new BlockThirdBar();
            xy_second_bar.RadioChanged += SecondBarRadioChanged;
            xy_second_bar.AddButtonMapping("Product.BiddingAll", BlockBarCommand.SetBlock, Blocks.XieYiZhuangRang_three);
            xy_second_bar.AddButtonMapping("Product.BiddingBaseLayer", BlockBarCommand.SetBlock, Blocks.BiddingTransfer_three);
            xy_second_bar.AddButtonMapping("Product.BiddingNewLayer", BlockBarCommand.SetBlock, Blocks.BiddingTransfer_three_New);

            // This grid gets no block of its own here; its block comes from the bar above it
            // through SecondBarRadioChanged.
            Widget security_grid_xy = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            // MakePanle stacks the bar above the grid, so the bar and the grid share one tab and
            // the handler can find the grid through that tab.
            var layouter_xy = this.make_layouter(MakePanle(xy_second_bar, security_grid_xy), this.MakeTrendChart(), this.MakeCandleChart());
            TabItem tab_xz = main_tab.add_tag_and_item("Product.BiddingTransfer", new ModuleGroupContentControl(layouter_xy));
            // Links the bar to the tab it controls; SecondBarRadioChanged reads this property and
            // returns early if it is null.
            xy_second_bar.TargetTabItem = tab_xz;
            // Points the bar at the "all" tag, the first of its three mappings.
            xy_second_bar.SetTargetHevoThirdTag("Product.BiddingAll");
            #endregion

            #region 新三版做市转让
            // Same pattern as the protocol-transfer tab: three buttons map to the all, base and
            // new market-making blocks, and they drive the grid below them.
            var zs_second_bar = new BlockThirdBar();
            zs_second_bar.RadioChanged += SecondBarRadioChanged;
            zs_second_bar.AddButtonMapping("Product.MarketMakingLayerAll", BlockBarCommand.SetBlock, Blocks.ZhuoShiZhuanRang_three);
            zs_second_bar.AddButtonMapping("Product.MarketMakingLayerBase", BlockBarCommand.SetBlock, Blocks.ZhuoShiZhuanRang_three_Base);
            zs_second_bar.AddButtonMapping("Product.MarketMakingLayerNew", BlockBarCommand.SetBlock, Blocks.ZhuoShiZhuanRang_three_New);

            Widget security_grid_zs = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            var layouter_zs = this.make_layouter(MakePanle(zs_second_bar, security_grid_zs), this.MakeTrendChart(), this.MakeCandleChart());
            System.Windows.Controls.TabItem tab_zs = main_tab.add_tag_and_item("Product.MarketMakingLayer", new ModuleGroupContentControl(layouter_zs));
            zs_second_bar.TargetTabItem = tab_zs;
            zs_second_bar.SetTargetHevoThirdTag("Product.MarketMakingLayerAll");
            #endregion


            #region 创新层
            // Tabs without a bar fix their block once, directly on the grid, and keep it.
            Widget security_grid_cx = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            (security_grid_cx as IBlockSettable).block = Blocks.ChuangXin_three;
            main_tab.add_tag_and_item("Product.NewLayer", new ModuleGroupContentControl(make_layouter(security_grid_cx, this.MakeTrendChart(), this.MakeCandleChart())));
            #endregion
            
            #region 基础层
            Widget security_grid_jc = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            (security_grid_jc as IBlockSettable).block = Blocks.JiChu_three;
            main_tab.add_tag_and_item("Product.BaseLayer", new ModuleGroupContentControl(make_layouter(security_grid_jc, this.MakeTrendChart(), this.MakeCandleChart())));
            #endregion

            #region 优先股
            Widget security_grid_yxg = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            (security_grid_yxg as IBlockSettable).block = Blocks.YouXianGu_three;
            main_tab.add_tag_and_item("Product.PreferredStock", new ModuleGroupContentControl(make_layouter(security_grid_yxg, this.MakeTrendChart(), this.MakeCandleChart())));
            #endregion

            #region A股退市
            Widget security_grid_astk = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            (security_grid_astk as IBlockSettable).block = Blocks.AQuit_three;
            main_tab.add_tag_and_item("Product.AShareDelisting", new ModuleGroupContentControl(make_layouter(security_grid_astk, this.MakeTrendChart(), this.MakeCandleChart())));
            #endregion

            #region B股退市
            Widget security_grid_bstk = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            (security_grid_bstk as IBlockSettable).block = Blocks.BQuit_three;
            main_tab.add_tag_and_item("Product.BShareDelisting", new ModuleGroupContentControl(make_layouter(security_grid_bstk, this.MakeTrendChart(), this.MakeCandleChart())));
            #endregion

            #region 首个挂牌
            // This tab and the next one use the same block; they differ only in the function
            // assigned to the grid after it is placed in its tab.
            Widget security_grid_sgkp = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            (security_grid_sgkp as IBlockSettable).block = Blocks.SuoYouGuFenZhuanRang_three;
            main_tab.add_tag_and_item("Product.FirstHang", new ModuleGroupContentControl(make_layouter(security_grid_sgkp, this.MakeTrendChart(), this.MakeCandleChart())));
            (security_grid_sgkp as IFunctionSettable).hevo_func = hevo_function.dragon_tiger_list;
            #endregion

            #region 新增挂牌
            Widget security_grid_xzgp = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            (security_grid_xzgp as IBlockSettable).block = Blocks.SuoYouGuFenZhuanRang_three;
            main_tab.add_tag_and_item("Product.AddHang", new ModuleGroupContentControl(make_layouter(security_grid_xzgp, this.MakeTrendChart(), this.MakeCandleChart())));
            (security_grid_xzgp as IFunctionSettable).hevo_func = hevo_function.dragon_tiger_list_add;
            #endregion


            #region 新三板指数
            // Each fixed-block tab sorts by rise percentage in descending order, the same defaults
            // used by the other segment grids.
            Widget security_grid_sbzs = create_security_grid_by_collection_id(board_type.QUOTE_TYPE_USTI_ALL, QuoteFields.rise_percentage, SortOrder.Decending);
            (security_grid_sbzs as IBlockSettable).block = Blocks.new_three_board_index;
            main_tab.add_tag_and_item("Product.ThreNewBoardIndex", new ModuleGroupContentControl(make_layouter(security_grid_sbzs, MakeTrendChart(), MakeCandleChart())));
            #endregion


            #endregion
        }

        /// <summary>
        /// Turns a bar selection into a block change for the bar's tab. The block starts as
        /// Blocks.bad and is replaced only for SetBlock commands, so any other command type leaves
        /// every grid untouched. The new block goes to every logical child of the target tab that
        /// implements IBlockSettable.
        /// </summary>
        private void SecondBarRadioChanged(object sender, BarEventArgs e)
        {
            // The handler is only subscribed on BlockThirdBar instances, so the cast matches every
            // sender this page wires up.
            TabItem target_tab = (sender as BlockThirdBar).TargetTabItem;
            // A bar with no target tab has nothing to update.
            if (target_tab == null)
            {
                return;
            }
            IEnumerable<IBlockSettable> settables = target_tab.find_logic_children<IBlockSettable>();
            Block block = Blocks.bad;
            if (e.type == BlockBarCommand.SetBlock)
            {
                block = e.block;
            }
            foreach (IBlockSettable item in settables)
            {
                // Checked for each item, but the block does not change inside the loop, so either
                // all items are updated or none are.
                if (!block.IsBad)
                {
                    item.block = block;
                }
            }
        }

        /// <summary>
        /// Builds the standard tab body. The root splits into a star-sized left part and a right
        /// part sized by right_column_length, and the right part splits evenly into top and bottom.
        /// The element passed in fills the left part, and the two charts, each wrapped in a
        /// header-less container, fill the right halves.
        /// </summary>
        private FuturesLayout make_layouter(UIElement wid, Widget chart1, Widget chart2)
        {
            WidgetContainer chart_wig_1 = new WidgetContainer();
            chart_wig_1.HideHeader();
            chart_wig_1.SetSingleWidget(chart1);
            WidgetContainer chart_wig_2 = new WidgetContainer();
            chart_wig_2.HideHeader();
            chart_wig_2.SetSingleWidget(chart2);
            var layouter = new FuturesLayout();
            List<FuturesLayout> o
                = layouter.DivideToChilds(Dock.Left, new GridLength(100, GridUnitType.Star), right_column_length);
            // DivideToChilds returns the two parts in docking order, so index 0 is the left
            // content and index 1 is the chart column.
            FuturesLayout left = o[0]; FuturesLayout right = o[1];
            List<FuturesLayout> p = right.DivideToChildsAverage(Dock.Top);
            FuturesLayout right_t = p[0]; FuturesLayout right_b = p[1];

            // Clamps the third column of the root layout between 400 and 800 pixels, so a drag of
            // the splitter cannot shrink or widen the charts past these bounds.
            layouter.ColumnDefinitions[2].MinWidth = 400;
            layouter.ColumnDefinitions[2].MaxWidth = 800;

            #region 右侧隐藏相关
            // While the splitter is being dragged, both charts stop handling size-change requests,
            // so they are not redrawn at every intermediate width.
            right.Splitter.PreviewMouseLeftButtonDown += delegate(object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                (chart1 as IChartGroupConfigurable).is_sizechanged_request = false;
                (chart2 as IChartGroupConfigurable).is_sizechanged_request = false;
            };
            // On release, size handling is restored and the column width is saved as a
            // whole-number string, for example 523.6 becomes "524" under "F0"; a zero width is not
            // saved, so a collapsed column never overwrites the stored value.
            right.Splitter.PreviewMouseLeftButtonUp += delegate(object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                (chart1 as IChartGroupConfigurable).is_sizechanged_request = true;
                (chart2 as IChartGroupConfigurable).is_sizechanged_request = true;
                if (right.ColumnDefinitions[2].ActualWidth != 0)
                {
                    HevoFunctionManager.instance.SetValue("ChinaMarketWidth", right.ColumnDefinitions[2].ActualWidth.ToString("F0"), true);
                }
            };
            #endregion

            // Content is placed after the splitter handlers are attached; the handlers capture
            // chart1, chart2 and right, not the content.
            left.SetContent(wid);
            right_t.SetContent(chart_wig_1);
            right_b.SetContent(chart_wig_2);
            return layouter;

        }

        /// <summary>
        /// Returns a fresh intraday trend chart with the trend/MA and volume indicator packs, cross
        /// line and double-click enabled, and the tag and info bar hidden. It joins the InLayout
        /// group, the same group as the layout's security grids.
        /// </summary>
        Widget MakeTrendChart()
        {
            Widget security_trend_chart = ModuleHost.CreateWidget((WidgetKeys.ChartGroup));
            (security_trend_chart as IChartFamilySettable).family = chart_family.trend_family;
            (security_trend_chart as i_indictorKeys_settable).indicatorKeys = (new HashSet<string> { indictorskeys.TrendAndMaPack, indictorskeys.VolumePack });
            (security_trend_chart as IChartGroupConfigurable).set_grid_or_axes_cout = 0x04;
            (security_trend_chart as IChartGroupConfigurable).show_tag = false;
            (security_trend_chart as IChartGroupConfigurable).menu_is_show_info_mine_bar = false;
            (security_trend_chart as IChartGroupConfigurable).is_have_cross_line = true;
            (security_trend_chart as IChartGroupConfigurable).IsEnableDoubleClick = true;
            security_trend_chart.CastGroup = WidgetGroups.InLayout;
            return security_trend_chart;
        }

        /// <summary>
        /// Returns a fresh candle chart with the candle, candle volume and candle MA packs; unlike
        /// the trend chart it also hides the deputy bar and sets no grid count. Like the trend
        /// chart it joins the InLayout group.
        /// </summary>
        Widget MakeCandleChart()
        {
            Widget candle_chart = ModuleHost.CreateWidget(WidgetKeys.ChartGroup);
            (candle_chart as IChartFamilySettable).family = chart_family.candle_family;
            (candle_chart as i_indictorKeys_settable).indicatorKeys =
                (new HashSet<string> { indictorskeys.CandlePack, indictorskeys.candle_volume_pack, indictorskeys.CandleMaPack });
            (candle_chart as IChartGroupConfigurable).show_tag = false;
            (candle_chart as IChartGroupConfigurable).menu_is_show_info_mine_bar = false;
            (candle_chart as IChartGroupConfigurable).is_have_cross_line = true;
            (candle_chart as IChartGroupConfigurable).is_show_deputy_bar = false;
            (candle_chart as IChartGroupConfigurable).IsEnableDoubleClick = true;
            candle_chart.CastGroup = WidgetGroups.InLayout;
            return candle_chart;
        }

        #region 小报价布局相关


        /// <summary>
        /// Both children are docked to the top, but with LastChildFill set the element added last
        /// (the grid) takes all the height left below the bar.
        /// </summary>
        private DockPanel MakePanle(BlockThirdBar bar, UIElement ment)
        {
            DockPanel DockPanel = new DockPanel
            {
                LastChildFill = true,
                Margin = new Thickness(0,0,0,0)
            };

            DockPanel.AddChild(bar, Dock.Top);
            DockPanel.AddChild(ment, Dock.Top);

            return DockPanel;
        }
        #endregion


        #region 新布局
        /// <summary>
        /// Builds the first tab's overview: two equal star columns and two equal star rows. The
        /// constituent list goes to the top right, favourites to the bottom right, news to the
        /// bottom left and the index charts to the top left. The right-hand cells omit the right
        /// border margin, while the left-hand cells keep a one-pixel right margin.
        /// </summary>
        private Grid create_multiplepage()
        {
            Grid multi_page = new Grid();

            GridExtension.SetBackgroundKey(multi_page, "PalleteBrush.Background.B1");

            // Both calls request 50* sizes, so the columns split the width in halves and the rows
            // split the height in halves whatever the window size.
            Helpers.LoopAction(2, () => { multi_page.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Star) }); });
            Helpers.LoopAction(2, () => { multi_page.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(50, GridUnitType.Star) }); });
            // Building this grid is what assigns navi_cz, so the index toggle buttons created
            // later have a grid to retarget.
            this.AddSecurityNavitoGrid(board_type.QUOTE_TYPE_USTI_ALL, Blocks.new_three_board_cz, "Product.NewThreeZSCFG", "指数成分股", multi_page, 0, 1, new Thickness(1, 1, 0, 0));
            this.AddSecurityNavitoGrid(board_type.QUOTE_TYPE_USTI_ALL, Blocks.my_favourite, "Product.NewThreeSelfCode", "股转自选", multi_page, 1, 1, new Thickness(1, 1, 0, 0));
            // The news box is built from a list holding one info type, as the region header above
            // requires.
            this.AddNewsBoxtoGrid(new List<InfoType>() { (InfoType)14366 }, multi_page, 1, 0, new Thickness(1, 1, 1, 0));
            this.AddTrendtoGrid(multi_page, 0, 0, new Thickness(1, 1, 1, 0));
            return multi_page;

        }

        /// <summary>
        /// Wraps a security list in a bordered panel with a centred title and places it in the
        /// given grid cell. The title uses the localized text for title_key, and falls back to the
        /// plain name when set_ui_text reports failure.
        /// </summary>
        private void AddSecurityNavitoGrid(board_type header, Block id, string title_key, string name, Grid grid, int row, int col, Thickness thiness)
        {
            DockPanel DockPanel = new DockPanel();
            Label tabTitle = new Label() { VerticalAlignment = VerticalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            if (!tabTitle.set_ui_text(title_key))
            {
                tabTitle.Content = name;
            }
            DockPanel.Children.Add(tabTitle);
            var navi = create_multiple_by_block_id(header, id, name);
            // Only a top border is drawn on the list, which separates it from the title above.
            navi.BorderThickness = new Thickness(0, 1, 0, 0);
            navi.SetBorderBrushKey("PalleteBrush.Background.F2");

            DockPanel title = this.add_title(DockPanel, navi);
            Border border = new Border() { BorderThickness = new Thickness(1, 1, 1, 1) };
            border.Margin = thiness;
            border.SetBorderBrushKey("PalleteBrush.Border.Widget");
            border.Child = title;
            grid.Children.Add(border);
            Grid.SetColumn(border, col); Grid.SetRow(border, row);
        }

        /// <summary>
        /// Creates a security list bound to a board type and block and sets its function values in
        /// order. It also records the list in navi_cz for the constituent block, and gives the
        /// favourites block its favourite board type and the search-select function.
        /// </summary>
        private Widget create_multiple_by_block_id(board_type header, Block id, string name)
        {
            var navi = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid);
            navi.CastGroup = WidgetGroups.InLayout;
            navi.Name = name;
            (navi as IFunctionSettable).hevo_func = hevo_function.security_tip;
            (navi as IFunctionSettable).hevo_func = hevo_function.multi_page_switch;
            if (header == board_type.QUOTE_TYPE_SCHEME)
            {
                (navi as IFunctionSettable).hevo_func = hevo_function.security_search_combox;
            }
            (navi as IBoardTypeSettable).SetBoardType(header);
            (navi as IBlockSettable).block = id;

            // Any later call with this block replaces navi_cz, so the toggle buttons always act on
            // the most recently built constituent list.
            if (Blocks.new_three_board_cz == id)
            {
                navi_cz = navi;
            }

            if (Blocks.my_favourite == id)
            {
                (navi as IFavoriteSchemeSettable).SetFavoriteBoardType(header);
                (navi as IFunctionSettable).hevo_func = hevo_function.search_select_action;
            }
            return navi;
        }

        /// <summary>
        /// Both children dock to the top; because a DockPanel fills its last child by default, navi
        /// takes the height left under the title.
        /// </summary>
        DockPanel add_title(FrameworkElement title, Widget navi)
        {
            DockPanel dock = new DockPanel();
            dock.Children.Add(title);
            dock.Children.Add(navi);
            DockPanel.SetDock(title, Dock.Top);
            DockPanel.SetDock(navi, Dock.Top);
            return dock;
        }

        #region 布局相关！！！！List<InfoType>参数必须list且数量为1
        /// <summary>
        /// Same bordered, titled cell layout as AddSecurityNavitoGrid, but the title is fixed text
        /// with no localized lookup, and the content is a news box.
        /// </summary>
        private void AddNewsBoxtoGrid(List<InfoType> list_info_type, Grid grid, int row, int col, Thickness thiness)
        {
            DockPanel DockPanel = new DockPanel();
            Label tabTitle = new Label() { VerticalAlignment = VerticalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            tabTitle.Content = "股转资讯";
            DockPanel.Children.Add(tabTitle);
            var newBox = create_news_box(list_info_type);
            DockPanel title = this.add_title(DockPanel, newBox);

            Border border = new Border() { BorderThickness = new Thickness(1) };
            border.Margin = thiness;
            border.SetBorderBrushKey("PalleteBrush.Border.Widget");
            border.Child = title;
            grid.Children.Add(border);
            Grid.SetColumn(border, col); Grid.SetRow(border, row);
        }

        /// <summary>
        /// The info type list is passed straight to the widget; the page sets nothing else on it.
        /// </summary>
        private Widget create_news_box(List<InfoType> list_info_type)
        {
            Widget navi = ModuleHost.CreateWidget(WidgetKeys.NewsBox);
            (navi as IInfoTypeSettable).SetInfoTypes(list_info_type);
            return navi;
        }
        #endregion 
        
        #region 走势相关
        /// <summary>
        /// Builds the index chart cell: a row of toggle buttons above a grid in which a trend chart
        /// and a candle chart overlap, with only one of them visible at a time. The trend chart
        /// starts on USTI 899002 and the candle chart starts collapsed. Each button is built from a
        /// stock-link entry and, when clicked, shows one chart for its security and retargets
        /// navi_cz to that entry's block.
        /// </summary>
        private void AddTrendtoGrid(Grid grid, int row, int col, Thickness thiness)
        {
            DockPanel dock_layout = new DockPanel();
            grid.Children.Add(dock_layout);
            StackPanel StackPanel = new StackPanel();
            StackPanel.Orientation = Orientation.Horizontal;
            dock_layout.Children.Add(StackPanel);
            DockPanel.SetDock(StackPanel, Dock.Top);
            Grid grid_trend_candle_chart = new Grid();
            dock_layout.Children.Add(grid_trend_candle_chart);

            #region 走势
            Widget security_trend_chart = ModuleHost.CreateWidget((WidgetKeys.ChartGroup));
            // The overview charts use group Number01 rather than InLayout, so they stay apart from
            // the grids and charts in the tab layouts.
            security_trend_chart.CastGroup = WidgetGroups.Number01;
            (security_trend_chart as IChartGroupConfigurable).show_tag = false;
            (security_trend_chart as IChartFamilySettable).family = chart_family.trend_family;
            (security_trend_chart as i_indictorKeys_settable).indicatorKeys = (new HashSet<string> { indictorskeys.TrendAndMaPack, indictorskeys.VolumePack });
            (security_trend_chart as IChartGroupConfigurable).set_grid_or_axes_cout = 0x04;
            (security_trend_chart as IChartGroupConfigurable).menu_is_show_info_mine_bar = false;
            (security_trend_chart as IChartGroupConfigurable).is_have_cross_line = true;
            (security_trend_chart as IChartGroupConfigurable).IsEnableDoubleClick = true;
            grid_trend_candle_chart.Children.Add(security_trend_chart);
            
            (security_trend_chart as ISecuritySettable).security = new Security("USTI", "899002");

            #endregion
            DockPanel.SetDock(security_trend_chart, Dock.Bottom);

            #region K线

            Widget candle_chart = ModuleHost.CreateWidget(WidgetKeys.ChartGroup);
            (candle_chart as IChartFamilySettable).family = chart_family.candle_family;
            (candle_chart as i_indictorKeys_settable).indicatorKeys =
                (new HashSet<string> { indictorskeys.CandlePack, indictorskeys.candle_volume_pack, indictorskeys.CandleMaPack });
            (candle_chart as IChartGroupConfigurable).show_tag = false;
            (candle_chart as IChartGroupConfigurable).menu_is_show_info_mine_bar = false;
            (candle_chart as IChartGroupConfigurable).is_have_cross_line = true;
            (candle_chart as IChartGroupConfigurable).is_show_deputy_bar = false;
            (candle_chart as IChartGroupConfigurable).IsEnableDoubleClick = true;
            candle_chart.CastGroup = WidgetGroups.Number01;
            // Hidden until a button whose block name is not "三板做市" is clicked.
            candle_chart.Visibility = System.Windows.Visibility.Collapsed;
            grid_trend_candle_chart.Children.Add(candle_chart);
            DockPanel.SetDock(candle_chart, Dock.Bottom);

            #endregion


            Grid.SetColumn(dock_layout, col);
            Grid.SetRow(dock_layout, row);


            // The 899002 entry is forced to the front with a fixed value, and any 899002 entry in
            // the looked-up list is skipped, so that index appears exactly once and always first.
            List<KeyValuePair<string, string>> enumer = StockLinkClass.instance.GetStockLink("stock_144_I_K");
            List<KeyValuePair<string, string>> new_enumer = new List<KeyValuePair<string, string>>();
            new_enumer.Add(new KeyValuePair<string, string>("899002", "248:CC59"));
            foreach (KeyValuePair<string, string> temp in enumer)
            {
                if (temp.Key != "899002")
                {
                    new_enumer.Add(temp);
                }
            }
            bool isFirstButton = true;
            // Each entry becomes at most one button; entries that fail the parsing or naming
            // checks below are skipped without a button.
            foreach (KeyValuePair<string, string> temp in new_enumer)
            {
                Security sec = new Security("USTI", temp.Key);
                //解析blcokid
                string[] ss = temp.Value.Split(',');
                // String.Split always returns at least one element, so this check always holds;
                // only the part before the first comma is read.
                if (ss.Length > 0)
                {
                    string[] ssss = ss[0].Split(':');
                    // The first part must split on ':' into exactly two pieces. The second piece
                    // is read as hex, so "7:1A" yields block id 26, and a non-hex piece makes
                    // Int32.Parse throw.
                    if (ssss.Length == 2)
                    {
                        string str_block = ssss[1];
                        int int_block = Int32.Parse(str_block, System.Globalization.NumberStyles.HexNumber);
                        // A block id with no name, null or empty, produces no button.
                        string chn_name = InitTransXml.GetBlockNameByBlockId(int_block);
                        if (!string.IsNullOrEmpty(chn_name))
                        {
                            var toggle_button = new IconToggleButton { Text = chn_name };
                            list_toggle_button.Add(toggle_button);
                            StackPanel.Children.Add(toggle_button);
                            // sec, int_block and chn_name are declared inside the loop, so each
                            // handler captures its own entry's values. The block named "三板做市"
                            // shows the trend chart and every other name shows the candle chart.
                            // Each click also replaces navi_cz's block with the clicked entry's
                            // block.
                            toggle_button.Click += delegate(object sender, RoutedEventArgs e)
                            {
                                if (chn_name == "三板做市")
                                {
                                    candle_chart.Visibility = System.Windows.Visibility.Collapsed;
                                    security_trend_chart.Visibility = System.Windows.Visibility.Visible;
                                    (security_trend_chart as ISecuritySettable).security = sec;
                                }
                                else
                                {
                                    candle_chart.Visibility = System.Windows.Visibility.Visible;
                                    security_trend_chart.Visibility = System.Windows.Visibility.Collapsed;
                                    (candle_chart as ISecuritySettable).security = sec;
                                }
                                (navi_cz as IBlockSettable).block = new Block(int_block, chn_name);

                                // Enforces single selection by hand: the clicked button is checked
                                // and every other button in list_toggle_button is cleared.
                                foreach (var item in list_toggle_button)
                                {
                                    if (item == (sender as IconToggleButton))
                                    {
                                        item.IsChecked = true;
                                    }
                                    else
                                    {
                                        item.IsChecked = false;
                                    }
                                }
                            };
                            // Setting IsChecked here does not raise Click, so the first button
                            // only looks selected; the charts keep their initial state and navi_cz
                            // keeps its original block until a button is clicked.
                            if (isFirstButton)
                            {
                                toggle_button.IsChecked = true;
                            }
                            isFirstButton = false;
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region 生成证券列表
        /// <summary>
        /// Creates a security list for the given board type with a default sort field and order and
        /// the security-tip function. It is static and touches no page state; callers set the block
        /// afterwards when a tab needs one.
        /// </summary>
        private static Widget create_security_grid_by_collection_id(board_type type, QuoteField field, SortOrder order)
        {
            Widget grid = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid);
            grid.CastGroup = WidgetGroups.InLayout;
            (grid as IBoardTypeSettable).SetBoardType(type);
            (grid as IBoardTypeSettable).SetDefaultFields(field, order);
            (grid as IFunctionSettable).hevo_func = hevo_function.security_tip;
            return grid;
        }
        #endregion
    }
}
