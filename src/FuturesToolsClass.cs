/*
 * Builds the floating widget toolbox: a static catalog of widget entries grouped by category, and
 * a WPF panel that shows them as tabs of wrapping tiles. The static constructor fills the category
 * collections once, with icon paths from the theme folder chosen at that moment. GetToolsWindow
 * assembles a fixed-size border that can be dragged and closed, around a TabControl whose pages
 * bind directly to the collections. TryGetWidgetMinSizeByKey lets other code look up a widget's
 * minimum size by key in the same catalog.
 */
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Product.FuturePro
{
    public class FuturesToolsClass
    {
        /// <summary>
        /// These static collections are shared by every toolbox window and every size lookup.
        /// </summary>
        private static ObservableCollection<DiyToolWidgetItem> _messageItemsCollection = new ObservableCollection<DiyToolWidgetItem>();
        private static ObservableCollection<DiyToolWidgetItem> _tradeItemsCollection = new ObservableCollection<DiyToolWidgetItem>();
        private static ObservableCollection<DiyToolWidgetItem> _toolItemsCollection = new ObservableCollection<DiyToolWidgetItem>();
        private static ObservableCollection<DiyToolWidgetItem> _marketItemsCollection = new ObservableCollection<DiyToolWidgetItem>();
        private static ObservableCollection<DiyToolWidgetItem> _strategyItemsCollection = new ObservableCollection<DiyToolWidgetItem>();

        /// <summary>
        /// Returns the light icon folder only when the theme name is exactly "ThemeLight", and the
        /// dark folder for any other name.
        /// </summary>
        private static string path
        {
            get
            {
                if (ResourcesManager.Current.ThemeName.Equals("ThemeLight"))
                {
                    return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"res\FutureDiy\White");
                }
                else
                {
                    return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"res\FutureDiy\Dark");
                }
            }
        }

        /// <summary>
        /// Runs once per application domain, before the type is first used. Icon paths built here
        /// keep the theme folder in effect at that time, and a later theme change does not rebuild
        /// them.
        /// </summary>
        static FuturesToolsClass()
        {
            MessageItemsCollection.Add(new DiyToolWidgetItem("走势图表", Path.Combine(path, "走势图表.png"), "", false, WidgetKeys.MainChartGroup, true, 270,390,365, 450, Visibility.Hidden));
            MessageItemsCollection.Add(new DiyToolWidgetItem("买卖盘", Path.Combine(path, "买卖盘.png"), "", false, WidgetKeys.DiyBidAskBoard, true, 55, 270, 305, 270, Visibility.Hidden));
            MessageItemsCollection.Add(new DiyToolWidgetItem("报价", Path.Combine(path, "报价.png"), "", false, WidgetKeys.DiySecurityHeader, true, 51, 200, 77, 270, Visibility.Hidden));
            MessageItemsCollection.Add(new DiyToolWidgetItem("行情列表", Path.Combine(path, "行情列表.png"), "", false, WidgetKeys.DiyCustomSecurityGridList, false, 120, 200, 305, 600, Visibility.Hidden));
            MessageItemsCollection.Add(new DiyToolWidgetItem("自选", Path.Combine(path, "自选列表.png"), "", false, WidgetKeys.DiySecurityGridWatchList, false, 120, 200, 305, 600, Visibility.Hidden));
            MessageItemsCollection.Add(new DiyToolWidgetItem("自选板块", Path.Combine(path, "自选板块.png"), "", false, WidgetKeys.DiySecurityGridBlock, false, 120, 200, 305, 600, Visibility.Hidden));
            MessageItemsCollection.Add(new DiyToolWidgetItem("关键数据", Path.Combine(path, "关键数据.png"), Path.Combine(path, "FuturePositionHover.png"), false, WidgetKeys.DiySecurityBriefBoard, true, 45, 155, 330, 255, Visibility.Hidden));
            MessageItemsCollection.Add(new DiyToolWidgetItem("成交明细", Path.Combine(path, "成交明细.png"), "", false, WidgetKeys.DiyTradeHistory, true, 110, 255, 382, 255, Visibility.Hidden));

            TradeItemsCollection.Add(new DiyToolWidgetItem("三键下单", Path.Combine(path, "三键下单.png"), "", true, TradeWidgetKeys.ThreeKeyBoard, true, 265, 266,528, 266, Visibility.Hidden));

            var orderTips = Hevo.Sdk.FuncGuideConfigManager.instance.GetValue("IsShowDiyMouseOrderTips");
            // This entry's last argument is Visible only when the guide setting
            // "IsShowDiyMouseOrderTips" is null or empty, and Hidden otherwise; every other entry
            // passes Hidden.
            TradeItemsCollection.Add(new DiyToolWidgetItem("旋风下单", Path.Combine(path, "旋风下单.png"), "", true, TradeWidgetKeys.MouseOrder, true, 400, 250, 648, 450, string.IsNullOrEmpty(orderTips) ? Visibility.Visible : Visibility.Hidden));

            TradeItemsCollection.Add(new DiyToolWidgetItem("传统下单", Path.Combine(path, "传统下单.png"), "", true, TradeWidgetKeys.TraditionalBoard, true, 265,266,528, 266, Visibility.Hidden));
            TradeItemsCollection.Add(new DiyToolWidgetItem("账户信息", Path.Combine(path, "账户信息.png"), "", true, TradeWidgetKeys.AssetControl, false, 150, 186, 230, 372, Visibility.Hidden));
            TradeItemsCollection.Add(new DiyToolWidgetItem("持仓", Path.Combine(path, "持仓.png"), "", true, TradeWidgetKeys.QryPositionInfo, false, 100, 440, 203, 720, Visibility.Hidden));
            TradeItemsCollection.Add(new DiyToolWidgetItem("委托", Path.Combine(path, "委托.png"), "", true, TradeWidgetKeys.QryOrderInfo, false, 100, 200, 203, 700, Visibility.Hidden));
            TradeItemsCollection.Add(new DiyToolWidgetItem("成交", Path.Combine(path, "成交.png"), "", true, TradeWidgetKeys.QryTradeInfo, false, 100, 200, 203, 610, Visibility.Hidden));
            TradeItemsCollection.Add(new DiyToolWidgetItem("条件单", Path.Combine(path, "条件单.png"), "", true, TradeWidgetKeys.QryConditionOrder, false, 100, 400, 203, 820, Visibility.Hidden));
            TradeItemsCollection.Add(new DiyToolWidgetItem("损盈单", Path.Combine(path, "损盈单.png"), "", true, TradeWidgetKeys.QryStopOrder, false, 100, 400, 203, 820, Visibility.Hidden));
            TradeItemsCollection.Add(new DiyToolWidgetItem("交易记录", Path.Combine(path, "交易记录.png"), "", true, TradeWidgetKeys.QryTradeLog, false, 95, 260, 162, 350, Visibility.Hidden));

            ToolItemsCollection.Add(new DiyToolWidgetItem("盯盘助手", Path.Combine(path, "盯盘助手.png"), "", false, WidgetKeys.FuturesSecurityRank, false, 90, 200, 305, 300, Visibility.Hidden));
            ToolItemsCollection.Add(new DiyToolWidgetItem("个股资讯", Path.Combine(path, "个股资讯.png"), "", false, WidgetKeys.DiyFuturesNews, true, 55, 300, 252, 480, Visibility.Hidden));
            ToolItemsCollection.Add(new DiyToolWidgetItem("快讯", Path.Combine(path, "快讯.png"), "", false, WidgetKeys.ExpressNews, false, 210, 200, 500, 250, Visibility.Hidden));
            ToolItemsCollection.Add(new DiyToolWidgetItem("大单统计", Path.Combine(path, "大单统计.png"), Path.Combine(path, "大单统计.png"), false, WidgetKeys.FuturesTradeHistoryPie, true, 155, 160, 210, 255, Visibility.Hidden));
            ToolItemsCollection.Add(new DiyToolWidgetItem("主力涨跌", Path.Combine(path, "主力涨跌.png"), "", false, WidgetKeys.FuturesMainInvest, false, 155, 350, 230, 350, Visibility.Hidden));
            ToolItemsCollection.Add(new DiyToolWidgetItem("板块热力图", Path.Combine(path, "热力图.png"), "", false, WidgetKeys.HeatRectangleMap, false, 300, 268, 300, 409, Visibility.Hidden));
            ToolItemsCollection.Add(new DiyToolWidgetItem("商品资金", Path.Combine(path, "商品资金.png"), "", false, WidgetKeys.DiyCommodityCapitalTrend, false, 155, 230, 230, 290, Visibility.Hidden));
            ToolItemsCollection.Add(new DiyToolWidgetItem("多空分布", Path.Combine(path, "多空分布.png"), "", false, WidgetKeys.TurnoverStatistic, true, 72, 138, 172, 255, Visibility.Hidden));

            ToolItemsCollection.Add(new DiyToolWidgetItem("持仓分析", Path.Combine(path, "持仓分析.png"), "", false, WidgetKeys.DiyPositionAnalysis, false, 425, 486, 720, 486, Visibility.Hidden));
            ToolItemsCollection.Add(new DiyToolWidgetItem("直播", Path.Combine(path, "直播.png"), "", false, WidgetKeys.LiveView, false, 425, 486, 720, 486, Visibility.Hidden));

            StrategyItemsCollection.Add(new DiyToolWidgetItem("网格策略", Path.Combine(path, "网格策略.png"), "", true, TradeWidgetKeys.GridStrategyTrade, true, 410, 266, 666, 266, Visibility.Hidden));
        }

        /// <summary>
        /// A setter replaces the whole collection. A tab already built stays bound to the old one,
        /// while TryGetWidgetMinSizeByKey reads the property on each call and sees the new one.
        /// </summary>
        public static ObservableCollection<DiyToolWidgetItem> MessageItemsCollection
        {
            get { return _messageItemsCollection; }
            set { _messageItemsCollection = value; }
        }

        public static ObservableCollection<DiyToolWidgetItem> TradeItemsCollection
        {
            get { return _tradeItemsCollection; }
            set { _tradeItemsCollection = value; }
        }

        public static ObservableCollection<DiyToolWidgetItem> ToolItemsCollection
        {
            get { return _toolItemsCollection; }
            set { _toolItemsCollection = value; }
        }

        public static ObservableCollection<DiyToolWidgetItem> MarketItemsCollection
        {
            get { return _marketItemsCollection; }
            set { _marketItemsCollection = value; }
        }

        public static ObservableCollection<DiyToolWidgetItem> StrategyItemsCollection
        {
            get { return _strategyItemsCollection; }
            set { _strategyItemsCollection = value; }
        }

        /// <summary>
        /// Each call builds a new, independent tree with nothing cached, so two calls give two
        /// windows that share the same item collections.
        /// </summary>
        public Border GetToolsWindow()
        {
            // Outer size is 302 by 336; the 1-pixel border leaves 300 by 334 inside, matching the
            // 300-wide item lists.
            Border border = new Border
            {
                Height = 336,
                Width = 302,
                BorderThickness = new Thickness(1),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };
            border.SetBorderBrushKey(BrushKeys.L1);
            border.SetBackgroundKey(BrushKeys.F2);

            Grid cc = new Grid();
            // The first row is fixed at 26 pixels for the title bar, leaving 334 - 26 = 308 pixels
            // for the tabs.
            cc.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(26, GridUnitType.Pixel) });
            cc.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            Grid pp = new Grid();
            // The star column takes the remaining width for the drag area and title, and the auto
            // column sizes to the close button.
            pp.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            pp.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

            DockPanel panel = new DockPanel();
            // The invisible thumb is the drag handle in the title bar; its DragDelta moves the
            // whole border by editing its margin.
            Thumb thumb = new Thumb() { Opacity = 0 };
            thumb.DragDelta += (sender, e) =>
            {
                var margin = border.Margin;
                // Top is clamped so the window cannot rise past its container's top. With Top 10
                // and a drag of -15, the sum is not above 0, so Top becomes 0 and Bottom is left
                // as it was; otherwise Top and Bottom change by opposite amounts.
                if ((margin.Top + e.VerticalChange) > 0)
                {
                    margin.Top += e.VerticalChange;
                    margin.Bottom -= e.VerticalChange;
                }
                else
                {
                    margin.Top = 0;
                }
                // Left and Right shift by opposite amounts with no clamp, so the window can be
                // dragged sideways past either edge.
                margin.Left += e.HorizontalChange;
                margin.Right -= e.HorizontalChange;

                border.Margin = margin;
            };
            panel.AddChild(thumb, Dock.Top);

            HevoIcon icon1 = new HevoIcon("DrawingGroup.Window.Close");
            TransparentButton tbn = new TransparentButton() { Width = 25, Height = 26, FontSize = 13 };
            tbn.Click += (sender, e) =>
            {
                // Hidden keeps the window in the tree and keeps its layout space, so it can be
                // shown again by setting Visibility.
                border.Visibility = Visibility.Hidden;
            };
            tbn.Content = icon1;

            TextBlock titleBlock = new TextBlock() { Text = "工具箱", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            titleBlock.SetForegroundKey(BrushKeys.C1);
            titleBlock.SetFontSizeKey(FontKeys.Small);

            pp.AddChild(titleBlock, 0, 2, 0, 1);
            pp.AddChild(panel, 0, 0);
            pp.AddChild(tbn, 1, 0);

            Border tabpanel = new Border() { BorderThickness = new Thickness(0, 1, 0, 0) };
            tabpanel.SetBorderBrushKey(BrushKeys.L1);
            tabpanel.SetBackgroundKey(BrushKeys.F3);
            tabpanel.Child = GetContent();

            cc.AddChild(pp, 0, 0);
            cc.AddChild(tabpanel, 0, 1);
            border.Child = cc;

            return border;
        }

        /// <summary>
        /// Searches the categories in a fixed order and takes MinWidth and MinHeight from the first
        /// entry whose WidgetKeys equals the key. Returns false with a zero Size when no entry
        /// matches.
        /// </summary>
        public static bool TryGetWidgetMinSizeByKey(string widgetKey, out Size size)
        {
            size = new Size();
            List<ObservableCollection<DiyToolWidgetItem>> lists = new List<ObservableCollection<DiyToolWidgetItem>>();
            lists.Add(MessageItemsCollection);
            lists.Add(TradeItemsCollection);
            lists.Add(ToolItemsCollection);
            lists.Add(MarketItemsCollection);
            lists.Add(StrategyItemsCollection);
            foreach (var list in lists)
            {
                var item = list.FirstOrDefault(r => r.WidgetKeys == widgetKey);
                if (item != null)
                {
                    size.Width = item.MinWidth;
                    size.Height = item.MinHeight;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds tabs for four categories. The market collection gets no tab here, though size
        /// lookups still search it.
        /// </summary>
        private TabControl GetContent()
        {
            TabControl tabControl = new TabControl { BorderThickness = new Thickness(0, 1, 0, 0) };
            tabControl.SetBackgroundKey(BrushKeys.F1);
            tabControl.SetBorderBrushKey(BrushKeys.L1);
            tabControl.SetValue(ItemsControl.ItemContainerStyleProperty, Application.Current.Resources["ToolWidgetTabItemStyle"]);

            var item = new TabItem() { Header = "行情", Content = GetMenuItemContent(MessageItemsCollection) };
            var item1 = new TabItem() { Header = "交易", Content = GetMenuItemContent(TradeItemsCollection) };
            var item2 = new TabItem() { Header = "工具", Content = GetMenuItemContent(ToolItemsCollection) };
            var item3 = new TabItem() { Header = "策略", Content = GetMenuItemContent(StrategyItemsCollection) };

            tabControl.Items.Add(item);
            tabControl.Items.Add(item1);
            tabControl.Items.Add(item2);
            tabControl.Items.Add(item3);

            return tabControl;
        }

        private UIElement GetMenuItemContent(ObservableCollection<DiyToolWidgetItem> items)
        {
            ScrollViewer scrollViewer = new ScrollViewer();

            // A width of 300 less 14 + 14 of horizontal padding leaves 272 pixels, within which
            // the WrapPanel wraps tiles onto new rows.
            ItemsControl itemsControl = new ItemsControl() { Width = 300, Padding = new Thickness(14, 8, 14, 8) };
            // Binding the ObservableCollection itself means entries added or removed later appear
            // in the open tab without rebuilding it.
            itemsControl.ItemsSource = items;
            ItemsPanelTemplate itemsPanelTemplate = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            itemsControl.ItemsPanel = itemsPanelTemplate;
            // Each tile's look comes from the application resource template DiyToolWidgetTemplate.
            itemsControl.SetValue(ItemsControl.ItemTemplateProperty, Application.Current.Resources["DiyToolWidgetTemplate"]);
            // Wrapping the list in the ScrollViewer lets rows beyond the visible height scroll.
            scrollViewer.Content = itemsControl;

            return scrollViewer;
        }
    }
}
