/*
 * Builds a bonds quotation page as a tabbed container with eight top-level tabs. Each tab pairs a
 * security grid on the left with a trend chart above a candle chart on the right. Every grid
 * starts from create_security_grid_by_collection_id with the same board type, sorted ascending by
 * full_code, and is then narrowed either by a fixed block or by a function setting. The ShangBonds
 * and ShenBonds tabs also put a BlockThirdBar above the grid. SecondBarRadioChanged pushes the
 * block chosen on that bar into the grids of that bar's tab.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.Core;
using System.Windows;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    public class BondsPage : UserControl
    {
        #region control
        Label right_button = HevoIcon.MakeBoolStatusLabel("DrawingGroup.RightPanel", "DrawingGroup.LeftPanel");
        /// <summary>
        /// Starting pixel width of the chart column in make_layouter; make_layouter also uses 400
        /// as that column's minimum width.
        /// </summary>
        GridLength right_column_length = new GridLength(400, GridUnitType.Pixel);
        GridLength zero_column_length = new GridLength(0, GridUnitType.Pixel);
        /// <summary>
        /// Holds every top-level tab built in InitLayout and becomes the page's whole Content.
        /// </summary>
        WidgetContainer main_tab = new WidgetContainer { HeaderDefualtVisibility = Visibility.Visible };
        WidgetContainer wc_rb = new WidgetContainer();
        #endregion
        public BondsPage()
            :base()
        {
            // The tabs are built before main_tab is set as Content, so the page first appears with
            // all of them in place.
            InitLayout();
            this.Content = main_tab;
        }
        /// <summary>
        /// Stacks a bar above a widget. Both are docked Top, but LastChildFill lets the widget,
        /// added last, take all remaining height below the bar.
        /// </summary>
        private DockPanel MakePanle(BlockThirdBar bar, UIElement ment)
        {
            DockPanel dp_l = new DockPanel
            {
                LastChildFill = true,
                Margin = new Thickness(0, 0, 0, 0)
            };

            dp_l.AddChild(bar, Dock.Top);
            dp_l.AddChild(ment, Dock.Top);
            return dp_l;
        }
        private void InitLayout()
        {
            #region 一级tab 国债模块
            // Tabs without a bar fix the grid's block once here and keep it; nothing else changes
            // it later.
            Widget wid = create_security_grid_by_collection_id(board_type._国债板块, QuoteFields.full_code, SortOrder.asc);
            (wid as IBlockSettable).block = Blocks.guo_bonds;
            main_tab.add_tag_and_item("Product.NationalBonds", new ModuleGroupContentControl(make_layouter(wid, MakeTrendChart(), MakeCandleChart())));
            #endregion

            #region 一级tab 沪市产品
            BlockThirdBar shang_TBar = new BlockThirdBar();
            // A button on this bar changes the block of the grids in the tab recorded as
            // TargetTabItem, through SecondBarRadioChanged.
            shang_TBar.RadioChanged += SecondBarRadioChanged;
            // Every mapping uses SetBlock, the only command SecondBarRadioChanged acts on; each
            // button carries the block it applies.
            shang_TBar.AddButtonMapping("Product.BigPublicOffering", BlockBarCommand.SetBlock, Blocks.shangzheng_bonds, false);
            shang_TBar.AddButtonMapping("Product.SmallPublicOffering", BlockBarCommand.SetBlock, Blocks.xiaogongmu_bonds, false);
            // For this tab the grid gets a function setting instead of a fixed block, replacing
            // the default function given in create_security_grid_by_collection_id.
            wid = create_security_grid_by_collection_id(board_type._国债板块, QuoteFields.full_code, SortOrder.asc);
            (wid as IFunctionSettable).hevo_func = hevo_function.看沪债;

            // TargetTabItem is assigned before SetTargetHevoThirdTag. SecondBarRadioChanged
            // returns with no effect while TargetTabItem is null, so any change raised by the
            // initial selection needs the tab to be known first.
            shang_TBar.TargetTabItem = main_tab.add_tag_and_item("Product.ShangBonds", new ModuleGroupContentControl(make_layouter(MakePanle(shang_TBar, wid), MakeTrendChart(), MakeCandleChart())));

            // Selects the first mapped button so the tab opens on that block.
            shang_TBar.SetTargetHevoThirdTag("Product.BigPublicOffering");
            #endregion

            #region 一级tab 深市产品
            BlockThirdBar shen_TBar = new BlockThirdBar();
            shen_TBar.RadioChanged += SecondBarRadioChanged;
            // Same pattern as the ShangBonds tab, but with three buttons; the first one is
            // selected below.
            shen_TBar.AddButtonMapping("Product.BigPublicOffering", BlockBarCommand.SetBlock, Blocks.shenzhen_bonds, false);
            shen_TBar.AddButtonMapping("Product.SmallPublicOffering", BlockBarCommand.SetBlock, Blocks.xiaogongmu_bonds, false);
            shen_TBar.AddButtonMapping("Product.JigouSmallPublicOffering", BlockBarCommand.SetBlock, Blocks.jigouxiaogongmu_bonds, false);
            wid = create_security_grid_by_collection_id(board_type._国债板块, QuoteFields.full_code, SortOrder.asc);
            (wid as IFunctionSettable).hevo_func = hevo_function.看深债;

            shen_TBar.TargetTabItem = main_tab.add_tag_and_item("Product.ShenBonds", new ModuleGroupContentControl(make_layouter(MakePanle(shen_TBar, wid), MakeTrendChart(), MakeCandleChart())));

            shen_TBar.SetTargetHevoThirdTag("Product.BigPublicOffering");
            #endregion

            #region 一级tab 回购产品
            // The remaining tabs repeat the fixed-block pattern, each with its own fresh grid and
            // its own pair of charts.
            wid = create_security_grid_by_collection_id(board_type._国债板块, QuoteFields.full_code, SortOrder.asc);
            (wid as IBlockSettable).block = Blocks.huigou_bonds;
            main_tab.add_tag_and_item("Product.BuyBack", new ModuleGroupContentControl(make_layouter(wid, MakeTrendChart(), MakeCandleChart())));
            #endregion

            #region 一级tab 公司债
            wid = create_security_grid_by_collection_id(board_type._国债板块, QuoteFields.full_code, SortOrder.asc);
            (wid as IBlockSettable).block = Blocks.tie_bonds;
            main_tab.add_tag_and_item("Product.DebtBonds", new ModuleGroupContentControl(make_layouter(wid, MakeTrendChart(), MakeCandleChart())));
            #endregion

            #region 一级tab 地方债
            wid = create_security_grid_by_collection_id(board_type._国债板块, QuoteFields.full_code, SortOrder.asc);
            (wid as IBlockSettable).block = Blocks.difang_bonds;
            main_tab.add_tag_and_item("Product.Municipals", new ModuleGroupContentControl(make_layouter(wid, MakeTrendChart(), MakeCandleChart())));
            #endregion

            #region 一级tab 企业债
            wid = create_security_grid_by_collection_id(board_type._国债板块, QuoteFields.full_code, SortOrder.asc);
            (wid as IBlockSettable).block = Blocks.qiye_bonds;
            main_tab.add_tag_and_item("Product.EnterpriseBond", new ModuleGroupContentControl(make_layouter(wid, MakeTrendChart(), MakeCandleChart())));
            #endregion

            #region 一级tab 可转债
            wid = create_security_grid_by_collection_id(board_type._国债板块, QuoteFields.full_code, SortOrder.asc);
            (wid as IBlockSettable).block = Blocks.kezhuan_bonds;
            main_tab.add_tag_and_item("Product.Convertible", new ModuleGroupContentControl(make_layouter(wid, MakeTrendChart(), MakeCandleChart())));
            #endregion
        }
        #region 基本面
        /// <summary>
        /// 生成左右面图的面板
        /// </summary>
        private Grid make_layouter(UIElement wid, Widget chart1, Widget chart2)
        {
            // Each chart gets its own container, so the two right-hand panes are independent.
            WidgetContainer wc_ld = new WidgetContainer();
            wc_ld.HideHeader(false);
            wc_ld.SetSingleWidget(chart1, "", "", Visibility.Visible);

            WidgetContainer wc_rd = new WidgetContainer();
            wc_rd.HideHeader(false);
            wc_rd.SetSingleWidget(chart2, "", "", Visibility.Visible);
            #region 布局
            FuturesLayout layout = new FuturesLayout();
            // Splits the layout into a star-sized left side and a right side that starts at
            // right_column_length (400 px).
            var divides = layout.DivideToChilds(Dock.Left, new GridLength(100, GridUnitType.Star), right_column_length);

            var left = divides[0];
            var right = divides[1];
            // Splits the right side into two equal halves: the top half holds chart1 and the
            // bottom half holds chart2.
            var rights = right.DivideToChildsAverage(Dock.Top);
            var r_t = rights[0];
            var r_d = rights[1];
            //主要功能区
            left.SetContent(wid);
            //图形区
            r_t.SetContent(wc_ld);

            r_d.SetContent(wc_rd);
            #endregion

            // Column definition 2 keeps at least 400 px, while the handler below caps it at half
            // the layout's current width; for example, a 1000 px wide layout allows at most 500
            // px.
            layout.ColumnDefinitions[2].MinWidth = 400;
            layout.SizeChanged += (sender, e) =>
            {
                layout.ColumnDefinitions[2].MaxWidth = layout.ActualWidth  / 2;
            };
            // Turns off size-change requests on both charts while the splitter is pressed.
            right.Splitter.PreviewMouseLeftButtonDown += (sender, e) =>
            {
                (chart1 as IChartGroupConfigurable).is_sizechanged_request = false;
                (chart2 as IChartGroupConfigurable).is_sizechanged_request = false;
            };
            // Turns them back on when the splitter is released, so the charts react to the final
            // size after a drag.
            right.Splitter.PreviewMouseLeftButtonUp += (sender, e) =>
            {
                (chart1 as IChartGroupConfigurable).is_sizechanged_request = true;
                (chart2 as IChartGroupConfigurable).is_sizechanged_request = true;
            };

            return layout;
        }

        /// <summary>
        /// Builds a trend chart group with the trend and moving-average pack plus the volume pack
        /// and four grid or axis lines. It hides the tag and the info bar and enables the cross
        /// line and double-click zoom.
        /// </summary>
        private Widget MakeTrendChart()
        {
            Widget chart = ModuleHost.CreateWidget(WidgetKeys.ChartGroup);

            (chart as IChartFamilySettable).family = chart_family._Trend;

            (chart as i_indictorKeys_settable).indicatorKeys = new HashSet<string>
            {
                indictorskeys.TrendAndMaPack,
                indictorskeys.VolumePack
            };

            (chart as IChartGroupConfigurable).set_grid_or_axes_cout = 4;

            (chart as IChartGroupConfigurable).show_tag = false;
            (chart as IChartGroupConfigurable).menu_is_show_info_mine_bar = false;
            (chart as IChartGroupConfigurable).is_have_cross_line = true;
            (chart as IChartGroupConfigurable).IsEnableDoubleClick = true;// 支持双击全屏放大缩小功能

            // 设置容器
            chart.CastGroup = WidgetGroups.InLayout;

            return chart;
        }
        /// <summary>
        /// Builds a candle chart group with three candle packs. It has the same display switches as
        /// the trend chart, also hides the deputy bar, and leaves the grid count unset.
        /// </summary>
        private Widget MakeCandleChart()
        {
            var chart = ModuleHost.CreateWidget(WidgetKeys.ChartGroup);

            (chart as IChartFamilySettable).family = chart_family._Candle;
            (chart as i_indictorKeys_settable).indicatorKeys = new HashSet<string>
            {
                indictorskeys.CandlePack,
                indictorskeys.candle_volume_pack,
                indictorskeys.CandleMaPack
            };

            (chart as IChartGroupConfigurable).show_tag = false;
            (chart as IChartGroupConfigurable).menu_is_show_info_mine_bar = false;
            (chart as IChartGroupConfigurable).is_have_cross_line = true;

            (chart as IChartGroupConfigurable).is_show_deputy_bar = false;
            (chart as IChartGroupConfigurable).IsEnableDoubleClick = true;// 支持双击全屏放大缩小功能

            // 设置容器
            chart.CastGroup = WidgetGroups.InLayout;

            return chart;
        }
        #endregion
        #region 二级条指令

        /// <summary>
        /// Reacts to a button change on a BlockThirdBar by assigning the chosen block to every
        /// IBlockSettable logical child of the bar's tab.
        /// </summary>
        private void SecondBarRadioChanged(object sender, BarEventArgs e)
        {
            var arg = e as BarEventArgs;

            var bar = sender as BlockThirdBar;
            TabItem tab = bar.TargetTabItem;

            // A bar whose tab has not been assigned yet is ignored.
            if (tab == null) { return; }

            var children = tab.find_logic_children<IBlockSettable>();
            // The block stays Blocks.bad unless the command is SetBlock. In that case the loop
            // below assigns nothing, so any other command leaves the grids unchanged.
            Block query_block = Blocks.bad;

            if (arg.type == BlockBarCommand.SetBlock)
                query_block = arg.block;

            foreach (var child in children)
            {
                if (!query_block.IsBad)
                {
                    child.block = query_block;
                }
            }
        }
        #endregion
        /// <summary>
        /// Builds the shared base grid: it sets the board type, the default sort field and order,
        /// and a default function that callers may overwrite. It sets only the parameters passed
        /// in; no collection id is used.
        /// </summary>
        private static Widget create_security_grid_by_collection_id(board_type type, QuoteField field, SortOrder order)
        {
            var security = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid);
            security.CastGroup = WidgetGroups.InLayout;
            (security as IBoardTypeSettable).SetBoardType(type);
            (security as IBoardTypeSettable).SetDefaultFields(field, order);
            (security as IFunctionSettable).hevo_func = hevo_function.个股沪深;
            return security;
        }
    }
}
