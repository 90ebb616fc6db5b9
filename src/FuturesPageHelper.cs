/*
 * Builds the widgets and layout for a futures page: one static method arranges a content element
 * beside two stacked charts, and two builders make small trend and candle chart groups. Static
 * menu lists name the context menu entries for each kind of chart; the two mini builders pass
 * theirs to a component agent. Each builder creates a chart group, sets its flags, gathers chart
 * functions into one list and registers that list on the chart. A double-click handler on the mini
 * trend chart sends its security to the quotation page and opens that page's trend tab.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drawing.Abstraction.Interface;
using Hevo.Core.TypeExtensions;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;

namespace Product.FuturePro
{
    public class FuturesPageHelper
    {
        /// <summary>
        /// Splits a new layout into a star-sized left child holding wid and a right child of width
        /// right_column_length. The right child is split evenly from the top, so chart1 sits above
        /// chart2. Each chart goes in its own header-less WidgetContainer first. The caller gets
        /// back the outer layout.
        /// </summary>
        public static FuturesLayout MakeLayouter(UIElement wid, Widget chart1, Widget chart2,GridLength right_column_length)
        {
            var container = new WidgetContainer();
            container.HideHeader();
            container.SetSingleWidget(chart1, "", "", Visibility.Visible);

            var container2 = new WidgetContainer();
            container2.HideHeader();
            container2.SetSingleWidget(chart2, "", "", Visibility.Visible);

            FuturesLayout layout = new FuturesLayout();
            // childs[0] is filled with wid and childs[1] is split again, so the indexing below
            // expects at least two children here and two in right_child.
            var childs = layout.DivideToChilds(Dock.Left,new GridLength(100,GridUnitType.Star), right_column_length);
            FuturesLayout child_one = childs[0];
            FuturesLayout child_two = childs[1];

            var right_child = child_two.DivideToChildsAverage(Dock.Top);
            FuturesLayout child_one2 = right_child[0];
            FuturesLayout child_two2 = right_child[1];
            // Names the third column definition of the outer layout, so the split above must have
            // produced at least three columns or this indexer throws.
            layout.ColumnDefinitions[2].Name = "RightColumn";
            layout.Splitter.PreviewMouseLeftButtonDown += (sender, e) =>
            {
            };
            layout.Splitter.PreviewMouseLeftButtonUp += (sender, e) =>
            {
            };

            child_two.Splitter.PreviewMouseLeftButtonDown += (sender, e) =>
            {
            };
            child_two.Splitter.PreviewMouseLeftButtonUp += (sender, e) =>
            {
            };

            child_one.SetContent(wid);
            child_one2.SetContent(container);
            child_two2.SetContent(container2);

            return layout;
        }


        /// <summary>
        /// These lists are static and shared: a change to one shows up in every chart later built
        /// from it, and only MultiPeriodMenuList is readonly, which stops reassignment of the field
        /// but not changes to the list's items.
        /// </summary>
        public static List<MenuItemType> BaseMenuList = new List<MenuItemType> 
        {
         MenuItemType.ShowCrossLine,
         MenuItemType.Separator,
         MenuItemType.IndicatorMenuItem,
         MenuItemType.MyIndicatorMenu,
         MenuItemType.IndicatorSetting,
         MenuItemType.Separator,
         MenuItemType.FastForward,
         MenuItemType.FastBackward,
         MenuItemType.Separator,
         MenuItemType.ClearDrawings

        };

       public static readonly List<MenuItemType> MultiPeriodMenuList = new List<MenuItemType> 
        { 
         MenuItemType.ShowCrossLine,
         MenuItemType.Separator,
         MenuItemType.ChartStyleList,
         MenuItemType.Separator,
         MenuItemType.IndicatorMenuItem,
         MenuItemType.MyIndicatorMenu,
         MenuItemType.IndicatorSetting,
         MenuItemType.Separator,
         MenuItemType.FastForward,
         MenuItemType.FastBackward,
         MenuItemType.Separator,
         MenuItemType.ClearDrawings
        };

        public static List<MenuItemType> TrendMenuList = new List<MenuItemType> 
        {  
         MenuItemType.ShowCrossLine,
         MenuItemType.ShowMaxMin,
         MenuItemType.Separator,
         MenuItemType.IndicatorMenuItem,
         MenuItemType.MyIndicatorMenu,
         MenuItemType.IndicatorSetting,
         MenuItemType.ClearIndicator,
         MenuItemType.Separator,
         MenuItemType.AverageMenuItems,
         MenuItemType.Separator,
         MenuItemType.ShowAverageLine,
         MenuItemType.ShowPreCloseLine,
         MenuItemType.YGridValueLight,
         MenuItemType.VisibleClockSetting,
         MenuItemType.Separator,
         MenuItemType.ForeCastMenu,
         MenuItemType.Separator,
         MenuItemType.FastForward,
         MenuItemType.FastBackward,
         MenuItemType.Separator,
         MenuItemType.ClearDrawings,
         MenuItemType.DrawerSetting,
         MenuItemType.Separator,
         MenuItemType.ChartSetting
        };

        public static List<MenuItemType> TrendMiniMenuList = new List<MenuItemType> 
        {  
         MenuItemType.ShowCrossLine,
         MenuItemType.Separator,
         MenuItemType.IndicatorMenuItem,
         MenuItemType.MyIndicatorMenu,
         MenuItemType.IndicatorSetting,
         MenuItemType.Separator,
         MenuItemType.ShowAverageLine,
         MenuItemType.VisibleClockSetting,
         MenuItemType.Separator,
         MenuItemType.FastForward,
         MenuItemType.FastBackward,
         MenuItemType.Separator,
         MenuItemType.ClearDrawings
        };

        public static List<MenuItemType> CandleMenuList = new List<MenuItemType>
        {
            MenuItemType.ShowCrossLine,
            MenuItemType.ShowMaxMin,
            MenuItemType.Separator,
         MenuItemType.IndicatorMenuItem,
         MenuItemType.MyIndicatorMenu,
         MenuItemType.IndicatorSetting,
         MenuItemType.Separator,
         MenuItemType.ChartStyleList,
         MenuItemType.Separator,
         MenuItemType.RehabilitationIndicatorMenu,
         MenuItemType.RehabilitationSetting,
         MenuItemType.Separator,
         MenuItemType.ShowGapMenu,
         MenuItemType.ShowTradeMarks,
         MenuItemType.ShowLastPriceLine,
         MenuItemType.YGridValueLight,
         MenuItemType.ShowCostLine,
         MenuItemType.VisibleClockSetting,
         MenuItemType.Separator,
         MenuItemType.CandleForeCastMenu,
         MenuItemType.Separator,
         MenuItemType.FastForward,
         MenuItemType.FastBackward,
         MenuItemType.Separator,
         MenuItemType.ClearDrawings,
         MenuItemType.DrawerSetting,
         MenuItemType.Separator,
         MenuItemType.PeriodSetting,
         MenuItemType.ChartSetting
        };

        public static List<MenuItemType> CandleMiniMenuList = new List<MenuItemType>
        {
            MenuItemType.ShowCrossLine,
         MenuItemType.Separator,
         MenuItemType.IndicatorMenuItem,
         MenuItemType.MyIndicatorMenu,
         MenuItemType.IndicatorSetting,
         MenuItemType.Separator,
         MenuItemType.RehabilitationIndicatorMenu,
         MenuItemType.Separator,
         MenuItemType.ShowLastPriceLine,
         MenuItemType.VisibleClockSetting,
         MenuItemType.Separator,
         MenuItemType.FastForward,
         MenuItemType.FastBackward,
         MenuItemType.Separator,
         MenuItemType.ClearDrawings,
         MenuItemType.Separator,
         MenuItemType.PeriodSetting
        };

        public static List<MenuItemType> TickMenuList = new List<MenuItemType>
        {
            MenuItemType.ShowCrossLine,
         MenuItemType.Separator,
         MenuItemType.IndicatorMenuItem,
         MenuItemType.MyIndicatorMenu,
         MenuItemType.IndicatorSetting,
         MenuItemType.Separator,
         MenuItemType.FastForward,
         MenuItemType.FastBackward,
         MenuItemType.ClearDrawings,
         MenuItemType.Separator,
         MenuItemType.ChartSetting
        };

        /// <summary>
        /// Builds a trend chart group for small views, with its main-chart button and indicator
        /// panel hidden and only the volume pack indicator. The function list receives the
        /// context-menu functions for TrendMiniMenuList first, then those for listType, and all of
        /// them are registered on the chart in one call.
        /// </summary>
        public static Widget MakeMiniTrendChart(List<ComponentType> listType,LayoutWindow window)
        {
            // The `as Widget` cast gives null if the group is not a Widget, and the next line
            // would then throw.
            var chart = ModuleHost.CreateObject(WidgetKeys.RefactoryChartGroup, window).To<IChartGroupAgent>().MakeChartGroup(ChartFamily.Trend) as Widget;
            chart.CastGroup = WidgetGroups.InLayout;
            // The cross-line flag is set before InitializeLayout and the display flags after it;
            // the candle builder uses the same order.
            chart.To<IRefactoryChartGroup>().is_have_cross_line = true;
            chart.To<IRefactoryChartGroup>().InitializeLayout();
            chart.To<IRefactoryChartGroup>().IsShowMainChartBtn = false;
            chart.To<IRefactoryChartGroup>().IsShowIndicatorPanel = false;
            // Both key sets hold the same single key but are separate HashSet instances, so
            // editing one later leaves the other unchanged.
            chart.To<IRefactoryChartGroup>().AllIndicatorKeys = new HashSet<string> { indictorskeys.VolumePack };
            chart.To<IRefactoryChartGroup>().ShowIndicatorKeys = new HashSet<string> { indictorskeys.VolumePack };
            // If the created object is not an IComponentAgent, maker is null and the calls below
            // throw.
            var maker = ModuleHost.CreateObject(WidgetKeys.RefactoryComponent) as IComponentAgent;
            List<IChartFunction> list_func = new List<IChartFunction>();
            // list_func is passed by ref so each call can add to or replace the same list before
            // it is registered.
            maker.BindChartGroupContextMenu(chart.To<IRefactoryChartGroup>(), TrendMiniMenuList, ref list_func);
            maker.InitFunctionByComponentType(ChartFamily.Trend, listType, ref list_func);
            maker.RegisterFunctionByComponentType(chart.To<IChartRegisterable>(), list_func);
            // Only the trend builder attaches this handler; the candle builder sets
            // IsDoubleClickToMainChartGroup instead.
            chart.MouseLeftButtonDown += MiniTrendChartGroup_MouseLeftButtonDown;
            return chart;
        }

        /// <summary>
        /// Builds a candle chart group for small views with the candle volume and MA packs as its
        /// only indicators. Title indicator settings and indicator close icons are turned off.
        /// Functions for CandleMiniMenuList and for listType go into one list and are registered in
        /// the same order as in the trend builder.
        /// </summary>
        public static Widget MakeMiniCandleChart(List<ComponentType> listType, LayoutWindow window)
        {
            var chart = ModuleHost.CreateObject(WidgetKeys.RefactoryChartGroup, window).To<IChartGroupAgent>().MakeChartGroup(ChartFamily.Candle ) as Widget;
            chart.To<IRefactoryChartGroup>().is_have_cross_line = true;
            chart.To<IRefactoryChartGroup>().InitializeLayout();

            // Here CastGroup is assigned after InitializeLayout, while the trend builder assigns
            // it before.
            chart.CastGroup = WidgetGroups.InLayout;
            chart.To<IRefactoryChartGroup>().IsDoubleClickToMainChartGroup = true;
            chart.To<IRefactoryChartGroup>().IsShowMainChartBtn = false;
            chart.To<IRefactoryChartGroup>().IsShowIndicatorPanel = false;
            chart.To<IRefactoryChartGroup>().IsTitleIndicatorSettingEnable = false;
            chart.To<IRefactoryChartGroup>().IsIndicatorCloseIconEnable = false;
            chart.To<IRefactoryChartGroup>().AllIndicatorKeys = new HashSet<string> { indictorskeys.candle_volume_pack, indictorskeys.CandleMaPack };
            chart.To<IRefactoryChartGroup>().ShowIndicatorKeys = new HashSet<string> { indictorskeys.candle_volume_pack, indictorskeys.CandleMaPack };
            var maker = ModuleHost.CreateObject(WidgetKeys.RefactoryComponent) as IComponentAgent;
            List<IChartFunction> list_func = new List<IChartFunction>();
            maker.BindChartGroupContextMenu(chart.To<IRefactoryChartGroup>(), CandleMiniMenuList, ref list_func);
            maker.InitFunctionByComponentType(ChartFamily.Candle, listType, ref list_func);
            maker.RegisterFunctionByComponentType(chart.To<IChartRegisterable>(), list_func);
            return chart;
        }

        /// <summary>
        /// Runs on a left button press on a mini trend chart and acts only on a double-click: a
        /// ClickCount of 1 returns at once, and 2 or more carries on.
        /// </summary>
        public static void MiniTrendChartGroup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount < 2) { return; }

            // If the sender does not expose a security, the click is ignored.
            var exchange = sender as  ISecuritySettable;
            if (exchange != null)
            {
                KeyboardElfResultCastArgs exchanged_args = new KeyboardElfResultCastArgs();
                exchanged_args.new_security = exchange.security;
                exchanged_args.from_type = where_from_type.from_realtime_mini;
                // This assumes the sender is also a Widget; a sender that is an ISecuritySettable
                // but not a Widget makes this line throw.
                var currentWindow = (sender as Widget).GetOwnerWindow();
                // The window switches to the quotation page first, so the security command and the
                // tab command that follow run with that page showing.
                currentWindow.MainWidget.GotoPage(PageNames.QuotationPage);
                ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(exchanged_args, currentWindow);
                // Opens the trend sub-page tab, keyed by the trend period key, with both other
                // path parts empty.
                ConsoleCommands.quotation_active_sub_page_tabitem.ExecuteCommand(new sub_page_path_args(Hevo.Core.Periods.trend.Key, "", ""), currentWindow);
            }
        }
    }
}
