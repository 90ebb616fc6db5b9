/*
 * Shows a tabbed page with quote grids for the Shanghai and London gold exchange blocks on the
 * left and two stacked small charts on the right. A header button collapses or restores the chart
 * pane. Each tab's grid is created the first time its tab is selected; after that it is only shown
 * or hidden. The pane's collapsed flag ("ControlVisibityStatus", where "true" means collapsed) and
 * its width ("GoldWidth") live in the owner window's layout manager. The selected tab index lives
 * in the window config. These values are read during construction and written back whenever the
 * user changes them.
 */
namespace Product.FuturePro
{
    using Hevo.Core;
    using Hevo.Interface;
    using Hevo.Sdk;
    using Hevo.Sdk.ModuleModel;
    using Hevo.UI;
    using Hevo.UI.Controls;
    using Hevo.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Ths.Sdk;

    public class ShangHaiGoldPage : UserControl
    {
        /// <summary>
        /// Geometry keys for the header button: _leftImage is shown while the chart pane is
        /// collapsed, _rightImage while it is open.
        /// </summary>
        readonly string _leftImage = "GeometryGroup.LeftPanel";
        readonly string _rightImage = "GeometryGroup.RightPanel";
        Grid _mainGrid = new Grid();
        WidgetContainer _headerMain = new WidgetContainer(false) { HeaderDefualtVisibility = Visibility.Visible };
        HevoSwitchIcon _rightCollapsedButton;
        Grid _containerMain = new Grid();
        private double _defaultMinWidth = 300d;
        /// <summary>
        /// Right column width used when the pane is open; replaced by the stored "GoldWidth" and by
        /// every nonzero width the column takes later.
        /// </summary>
        private GridLength _rightDefaultLength = new GridLength(400, GridUnitType.Pixel);
        private GridLength _zeroLength = new GridLength(0, GridUnitType.Pixel);
        /// <summary>
        /// Tab last handled while the page was visible, so a navigation event is sent only when the
        /// selection really changes.
        /// </summary>
        TabItem _lastSelectItem = null;
        Grid _rightChartGrid = new Grid();
        FuturesLayout _layouter = new FuturesLayout();
        /// <summary>
        /// Grids created so far, one per visited tab; SetContentVisible walks it to show exactly
        /// one.
        /// </summary>
        List<FrameworkElement> _contentList = new List<FrameworkElement>();
        private LayoutWindow _ownerWindow;
        TabItem _shanghaiGoldItem;
        TabItem _londonGoldItem;
        FrameworkElement _shanghaiGoldContent;
        FrameworkElement _londonGoldContent;
        /// <summary>
        /// Maps each tab's resource key to the ShowDelayTab value that the operation config must
        /// list for that tab to get a delay marker.
        /// </summary>
        Dictionary<string, ShowDelayTab> _showDelayDic = new Dictionary<string, ShowDelayTab>()
        {
            { "Product.ShanghaiGold",ShowDelayTab.ShangHaiGold },
            { "Product.LondonGold",ShowDelayTab.LonDonGold }
        };

        /// <summary>
        /// Without an explicit owner, the page binds to the primary layout window.
        /// </summary>
        public ShangHaiGoldPage()
            : this(LayoutWindowManager.PrimaryWindow)
        {
        }

        public ShangHaiGoldPage(LayoutWindow ownerWindow)
        {
            this._ownerWindow = ownerWindow;
            // Subscribed first: the tab that InitTabItems selects builds its grid.
            this._headerMain.SelectionChanged += this.Main_tab_SelectionChanged;
            // InitTabItems is async void, so the constructor resumes at its first await that does
            // not complete at once. The button and stored width set before that await are ready
            // for MakeLayouter, while the tabs and the initial selection may arrive later.
            this.InitTabItems();
            this.MakeChartGroup();
            this.MakeLayouter(this._containerMain, this._rightChartGrid);
            // Row 0 sizes to the tab header; row 1 takes all remaining height for the layouter.
            this._mainGrid.AddRows(GridLength.Auto, new GridLength(1, GridUnitType.Star));
            this._mainGrid.AddChild(this._headerMain, 0, 0);
            this._mainGrid.AddChild(new Hevo.CompositeControl.ModuleGroupContentControl(this._layouter), 0, 1);
            this.Content = this._mainGrid;
            this.IsVisibleChanged += this.ShangHaiGoldPage_IsVisibleChanged;
        }

        private async void InitTabItems()
        {
            // A missing or non-numeric saved title leaves selectIndex at 0, the first tab.
            byte.TryParse(this._ownerWindow.WindowConfig.GetSelectedTitle(Ths.Sdk.PageNames.GetPageIndex(Ths.Sdk.PageNames.ShangHaiGoldPage)), out byte selectIndex);
            // 上海黄金按钮
            this._rightCollapsedButton = new HevoSwitchIcon(this._rightImage, this._leftImage);
            // "true" is what RightButton_MouseLeftButtonDown stores after collapsing the pane, so
            // the button starts on the collapsed icon.
            if (this._ownerWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") == "true")
            {
                this._rightCollapsedButton.SwitchToGeometry(this._leftImage);
            }

            this._headerMain.InnerTab.RightSettingContent = this._rightCollapsedButton;
            this._rightCollapsedButton.MouseLeftButtonDown += this.RightButton_MouseLeftButtonDown;
            var rightWidth = this._ownerWindow.FuturePageLayoutManagerInstance.GetValue("GoldWidth");
            // A non-empty stored width such as "520" replaces the 400 pixel default before
            // MakeLayouter reads it.
            if (rightWidth != string.Empty)
            {
                int.TryParse(rightWidth, out int width);
                this._rightDefaultLength = new GridLength(width, GridUnitType.Pixel);
            }
            // 上海黄金
            var tagNameStr = "Product.ShanghaiGold";
            // The delayed header, when present, replaces the tab header.
            var ShanghaiGoldDelayedTabHeader = await this.GetShangHaiGoldDelayedTabHeaderAsync(tagNameStr);
            this._shanghaiGoldItem = this._headerMain.add_tag_and_item(tagNameStr);
            if (ShanghaiGoldDelayedTabHeader != null)
            {
                this._shanghaiGoldItem.Header = ShanghaiGoldDelayedTabHeader;
            }
            // 伦敦金
            tagNameStr = "Product.LondonGold";
            var LDDelayedTabHeader = await this.GetShangHaiGoldDelayedTabHeaderAsync(tagNameStr);
            this._londonGoldItem = this._headerMain.add_tag_and_item(tagNameStr);
            if (LDDelayedTabHeader != null)
            {
                this._londonGoldItem.Header = LDDelayedTabHeader;
            }
            // The saved index is clamped, so with two tabs a saved 5 falls back to 0; a change
            // here raises SelectionChanged, which builds the chosen grid.
            this._headerMain.SelectedIndex = selectIndex >= this._headerMain.Items.Count ? 0 : selectIndex;
        }

        private void MakeChartGroup()
        {
            // Two equal star rows stack the charts, the second below the first.
            this._rightChartGrid.AddRow(new GridLength(10, GridUnitType.Star));
            this._rightChartGrid.AddRow(new GridLength(10, GridUnitType.Star));
            var firstChart = MainChartGroup.CreateMainChartGroup(this._ownerWindow, WidgetGroups.InLayout, CustomChartDisplaySettings.SmallChart1, string.Empty, Flight.Base.ChartGroupBusType.Global);

            var secondChart = MainChartGroup.CreateMainChartGroup(this._ownerWindow, WidgetGroups.InLayout, CustomChartDisplaySettings.SmallChart2, string.Empty, Flight.Base.ChartGroupBusType.Global);

            this._rightChartGrid.AddChild(firstChart, 0, 0);
            this._rightChartGrid.AddChild(secondChart, 0, 1);
        }

        private void MakeLayouter(Grid wid, Grid chartGrid)
        {
            // The left cell takes all remaining width and the right cell starts at
            // _rightDefaultLength; the code below sizes the right cell through
            // ColumnDefinitions[2].
            var devide = this._layouter.DivideToChilds(Dock.Left, new GridLength(100, GridUnitType.Star), this._rightDefaultLength);
            var first = devide[0];
            var second = devide[1];
            if (this._ownerWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") == "true")
            {
                this._rightChartGrid.Visibility = Visibility.Collapsed;
                this._layouter.ColumnDefinitions[2].MinWidth = 0;
                this._layouter.ColumnDefinitions[2].Width = this._zeroLength;
                this._layouter.IsDragEnabled = false;
            }
            else
            {
                this._rightChartGrid.Visibility = Visibility.Visible;
                this._layouter.ColumnDefinitions[2].MinWidth = this._defaultMinWidth;
                this._layouter.ColumnDefinitions[2].Width = this._rightDefaultLength;
                this._layouter.IsDragEnabled = true;
            }
            // Keeps the right column at most half the layouter's width, for example 600 pixels on
            // a 1200 pixel layout.
            this.SizeChanged += (sender, e) =>
            {
                this._layouter.ColumnDefinitions[2].MaxWidth = this._layouter.ActualWidth / 2;
            };
            this._layouter.ChildCell_1.SizeChanged += (sender, e) =>
            {
                // Zero widths are skipped so collapsing keeps the last open width, which is both
                // persisted and reused when the pane is restored.
                var currentRightWidth = this._layouter.ColumnDefinitions[2].ActualWidth;
                if (currentRightWidth != 0)
                {
                    this._ownerWindow.FuturePageLayoutManagerInstance.SetValue("GoldWidth", currentRightWidth.ToString("F0"));
                    this._rightDefaultLength = new GridLength(currentRightWidth, GridUnitType.Pixel);
                }
            };
            first.SetContent(wid);
            second.SetContent(chartGrid);
        }

        private void Main_tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While the page is hidden, for example during the initial selection, the navigation
            // event and saved index are skipped; the grid below is still built.
            if (this.IsVisible)
            {
                // Navigation is reported only when the selected tab differs from the last one
                // handled.
                if (this._lastSelectItem == null || this._lastSelectItem != this._headerMain.SelectedItem)
                {
                    CbasControl.CBASSendNavigation(this._headerMain.SelectedItem, true);
                }
                this._lastSelectItem = this._headerMain.SelectedItem as TabItem;
                this._ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.ShangHaiGoldPage), this._headerMain.Items.IndexOf(this._headerMain.SelectedItem));
            }
            if (this._shanghaiGoldItem.IsSelected)
            {
                // Each grid is built on the first visit to its tab, added to the same container as
                // the other, and recorded in _contentList so SetContentVisible can switch between
                // them.
                if (this._shanghaiGoldContent == null)
                {
                    var goldCtl = new SecurityGridModel
                    {
                        ReqBlock = Hevo.Core.Blocks.shanghai_gold_exchange,
                        BoardType = board_type.board_专业报价,
                        SortField = Hevo.Core.QuoteFields.full_code,
                        SortOrder = Hevo.Core.SortOrder.ascend,
                        GridDisplayName = Hevo.Core.Blocks.shanghai_gold_exchange.name,
                        IsFloatHorizontalScrollbar = true,
                        IsSupportColumnSet = true
                    };
                    this._shanghaiGoldContent = SecurityGridHelper.CreateSecurityGridByType(goldCtl);

                    this._containerMain.Children.Add(this._shanghaiGoldContent);
                    this._contentList.Add(this._shanghaiGoldContent);
                }
                this.SetContentVisible(this._shanghaiGoldContent);
            }
            else if (this._londonGoldItem.IsSelected)
            {
                // Same lazy creation for the London block, sorted by full code ascending like the
                // Shanghai grid.
                if (this._londonGoldContent == null)
                {
                    var goldCtl = new SecurityGridModel
                    {
                        ReqBlock = Hevo.Core.Blocks.london_gold_exchange,
                        BoardType = board_type.board_专业报价,
                        SortField = Hevo.Core.QuoteFields.full_code,
                        SortOrder = Hevo.Core.SortOrder.ascend,
                        GridDisplayName = Hevo.Core.Blocks.london_gold_exchange.name,
                        IsFloatHorizontalScrollbar = true,
                        IsSupportColumnSet = true
                    };
                    this._londonGoldContent = SecurityGridHelper.CreateSecurityGridByType(goldCtl);

                    this._containerMain.Children.Add(this._londonGoldContent);
                    this._contentList.Add(this._londonGoldContent);
                }
                this.SetContentVisible(this._londonGoldContent);
            }
        }

        private void ShangHaiGoldPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On each show the stored flag is read again, and the button icon, column width, drag
            // state and chart visibility are all set to match it.
            if ((bool)e.NewValue)
            {
                if (this._ownerWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") == "true")
                {
                    this._rightCollapsedButton.SwitchToGeometry(this._leftImage);
                    this._layouter.ColumnDefinitions[2].MinWidth = 0;
                    this._layouter.ColumnDefinitions[2].Width = this._zeroLength;
                    this._layouter.IsDragEnabled = false;
                    this._rightChartGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this._rightCollapsedButton.SwitchToGeometry(this._rightImage);
                    this._layouter.ColumnDefinitions[2].MinWidth = this._defaultMinWidth;
                    this._layouter.ColumnDefinitions[2].Width = this._rightDefaultLength;
                    this._layouter.IsDragEnabled = true;
                    this._rightChartGrid.Visibility = Visibility.Visible;
                }
            }
        }

        private void RightButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // IsVisible reflects what is on screen, and the old visibility is what gets stored:
            // collapsing writes "true" and reopening writes "false", the lower-case strings
            // compared elsewhere.
            var isVisible = this._rightChartGrid.IsVisible;
            this._rightChartGrid.Visibility = isVisible ? Visibility.Collapsed : Visibility.Visible;
            this._ownerWindow.FuturePageLayoutManagerInstance.SetValue("ControlVisibityStatus", isVisible.ToString().ToLower());
            if (isVisible)
            {
                this._layouter.ColumnDefinitions[2].MinWidth = 0;
                this._layouter.ColumnDefinitions[2].Width = this._zeroLength;
                this._layouter.IsDragEnabled = false;
            }
            else
            {
                // Reopening restores the last nonzero width kept by the ChildCell_1 handler and
                // the 300 pixel minimum.
                this._layouter.ColumnDefinitions[2].MinWidth = this._defaultMinWidth;
                this._layouter.ColumnDefinitions[2].Width = this._rightDefaultLength;
                this._layouter.IsDragEnabled = true;
            }
        }

        private void SetContentVisible(FrameworkElement frameworkElement)
        {
            foreach (var item in this._contentList)
            {
                // Exactly the passed element is visible; every other created grid is collapsed.
                item.Visibility = item == frameworkElement ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 上海黄金加延时设置
        /// </summary>
        private async Task<DockPanel> GetShangHaiGoldDelayedTabHeaderAsync(string tagNameKey)
        {
            var res = await OperationManager.Getinstance().GetOperationConfig(FutureOperationType.ShanghaiGoldDelayedTabHeader);
            // A missing config, or an IsAvailable other than 1, means no tab gets a delay marker.
            if (res?.IsAvailable != 1)
            {
                return null;
            }
            // A tag that is not in _showDelayDic throws KeyNotFoundException here; both callers
            // pass one of its two keys.
            var showDelay = this._showDelayDic[tagNameKey];
            // Value is a comma-separated list matched as exact strings against the enum's integer
            // value: for "1,2", a tab whose ShowDelayTab is 1 or 2 gets the marker, while an entry
            // " 2" with a space would not match.
            if (!res.Value.Split(',').ToList().Contains(((int)showDelay).ToString()))
            {
                return null;
            }
            // LastChildFill is off so the marker label keeps its own width next to the tab name
            // instead of stretching.
            var panel = new DockPanel()
            {
                LastChildFill = false
            };
            var label = new Label
            {
                Content = "延时",
                FontSize = 10,
                Height = 14,
                Padding = new Thickness(3, 0, 3, 0),
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Top,
                Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF7777"))
            };

            var tabNamelabel = new Label().SetContentKey(tagNameKey);

            // Both dock left in order, putting the tab name first and the marker after it.
            panel.AddChild(tabNamelabel, Dock.Left);
            panel.AddChild(label, Dock.Left);
            return panel;
        }
    }
}
