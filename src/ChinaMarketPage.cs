/*
 * Builds a market page with nine header tabs. Each tab's content is created on first selection and
 * shown in a header-less tab control, beside a collapsible right column that holds two chart
 * groups or an info widget. The selected tab, sub-bar button and block are saved in the owner
 * window's WindowConfig; the right column's width and collapsed flag go to
 * FuturePageLayoutManagerInstance. On the A-share tab, four drop-downs open popups grouped by
 * letter and driven by arrow keys; a pick stores a block or security in a radio's BarCommandInfo
 * and checks that radio, so ThirdBarBarRadioChanged re-requests the grids. ChangePageShowTab
 * routes navigation from elsewhere to a tab and selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Util;
using Hevo.CompositeControl;


using Ths.Sdk;
using Flight.Base;

namespace Product.FuturePro
{
    /// <summary>
    /// Page control that hosts the market tabs, takes navigation requests through ChangePageShowTab
    /// and disposes its info widget.
    /// </summary>
    public class ChinaMarketPage : WidgetLayout, SetSomeInfos, IChangePageShowTab, IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every instance and every popup. It holds the item row that
        /// has keyboard focus: the letter label is Children[0] and the name label is Children[1].
        /// SetFocus sets it when a popup opens, and so do MoveIndexFocus and mouse hover; the Enter
        /// handlers read the chosen name from it.
        /// </summary>
        public static DockPanel current_dock { get; set; }

        /// <summary>
        /// Concept, industry and region blocks keyed by their name text. GetIdeaSecuritys,
        /// GetIndustrySecuritys and GetRegionSecuritys fill them once. They stay empty until a
        /// request returns rows, and the menus and name lookups depend on them.
        /// </summary>
        private Dictionary<string, Security> _dicIdeaSecuritys = new Dictionary<string, Security>();
        private Dictionary<string, Security> _dicIndustrySecuritys = new Dictionary<string, Security>();
        private Dictionary<string, Security> _dicRegionSecuritys = new Dictionary<string, Security>();
        /// <summary>
        /// Starts at DiyChartGroup, which matches the layout MakeChartGroup sets up, so a first
        /// assignment of DiyChartGroup does nothing.
        /// </summary>
        private string _InfosName = InfosNames.DiyChartGroup;
        public string InfosName
        {
            get
            {
                return _InfosName;
            }
            set
            {
                // The right column is switched only when the requested view differs from the
                // current one. Any value other than the two known names is ignored and leaves
                // _InfosName unchanged.
                if (value.Equals(InfosNames.DiyChartGroup))
                {
                    if (!_InfosName.Equals(InfosNames.DiyChartGroup))
                    {
                        this.ShowChatGroup();
                        _InfosName = value;
                    }
                }
                else if (value.Equals(InfosNames.UnlistedInfos))
                {
                    if (!_InfosName.Equals(InfosNames.UnlistedInfos))
                    {
                        this.ShowInfoWidget();
                        _InfosName = value;
                    }                    
                }
            }
        }
        #region Fileds
        
        /// <summary>
        /// Header tabs created in InitTabItems; their creation order fixes the header index saved
        /// in WindowConfig.
        /// </summary>
        private TabItem _itemCSIs;
        private TabItem _itemAShares;
        private TabItem _itemCSISI;
        private TabItem _itemASIPOs;
        private TabItem _itemSSHSCs;
        private TabItem _itemCDRs;
        private TabItem _itemBShares;
        private TabItem _itemETFs;
        private TabItem _itemREITs;

        /// <summary>
        /// Checked in Main_tab_SelectionChanged before a navigation report is sent; while the page
        /// is visible it is refreshed from _containerMain's selection.
        /// </summary>
        private TabItem _lastSelectItem = null;

        /// <summary>
        /// Maps each header tab to its content tab inside _containerMain. A key exists only after
        /// the matching Make*Content method has run, which is how each tab's content is built
        /// lazily and only once. The capacity of 9 covers the nine header tabs.
        /// </summary>
        private Dictionary<TabItem, TabItem> _contentDic = new Dictionary<TabItem, TabItem>(9);

        /// <summary>
        /// Right column: rows 0 and 1 hold the trend and candle chart groups, and row 2 holds the
        /// info widget while it is attached.
        /// </summary>
        private Grid _rightChartGrid = new Grid();
        
        private FuturesLayout _futureLayouter;
        private Widget _trendChart;
        private Widget _candleChart;

        /// <summary>
        /// Row 0 (auto height) holds the header strip; row 1 (remaining height) holds the split
        /// layout.
        /// </summary>
        private Grid _mainGrid = new Grid();
        /// <summary>
        /// Header tabs and content tabs are separate controls. Main_tab_SelectionChanged keeps
        /// _containerMain on the content tab that _contentDic pairs with the selected header tab.
        /// </summary>
        private WidgetContainer _headerMain = new WidgetContainer(false) { HeaderDefualtVisibility = Visibility.Visible };
        private NoHeaderTabControl _containerMain = new NoHeaderTabControl();
        
        /// <summary>
        /// Minimum width of the expanded right column. It is dropped to zero when collapsing so
        /// that the column can actually close.
        /// </summary>
        private double defaultMinWidth = 300;
        private const double ZERO_WIDTH = 0;
        /// <summary>
        /// Zero star length: a row or column given this length takes no space. It is used to hide
        /// the chart rows, the info row and the right column.
        /// </summary>
        private GridLength _zeroLength = new GridLength(ZERO_WIDTH, GridUnitType.Star);

        // 展开折叠的按钮
        private HevoSwitchIcon _rightButton;
        /// <summary>
        /// Geometry keys for the expand/collapse icon: the left image is shown while the column is
        /// collapsed, the right image while it is expanded.
        /// </summary>
        private readonly string _leftImage = "GeometryGroup.LeftPanel";
        private readonly string _rightImage = "GeometryGroup.RightPanel";

        /// <summary>
        /// 右边栏显示的宽度（分两行占右边栏的高度）
        /// </summary>
        private GridLength _rightVisibleLength = new GridLength(10, GridUnitType.Star);

        private LayoutWindow _ownerWindow;

        #endregion

        /// <summary>
        /// Popup radios added to the A-share bar by MakeASharesContent; they stay null until that
        /// tab's content exists. Each Tag holds the BarCommandInfo whose block or extra_data the
        /// menu handlers fill in before checking the radio.
        /// </summary>
        private HevoTag _indexRadio;
        private HevoTag _regionRadio;
        private HevoTag _industryRadio;
        private HevoTag _ideaRadio;

        /// <summary>
        /// Created in MakeChartGroup, but placed in _rightChartGrid only while the IPO tab is
        /// selected (see AdjustRightGrid).
        /// </summary>
        private Widget _InfosWidget;

        public List<UserControl> HotblockReleatedList = new List<UserControl>();
        /// <summary>
        /// Right column width: 400 pixels unless it is replaced by the stored ChinaStockWidth
        /// value, or by the column's live width once the user drags it.
        /// </summary>
        private GridLength _rightDefaultLength = new GridLength(400, GridUnitType.Pixel);

        /// <summary>
        /// Index-stock blocks keyed by name and filled from Blocks.index_stocks_list. The index
        /// menu and its click and Enter handlers resolve names here.
        /// </summary>
        private Dictionary<string, Block> _dicIndexStocksGird = new Dictionary<string, Block>();
        /// <summary>
        /// Name-to-group-letter tables for the four menus. The letters come from GetFristPinyinList
        /// and are adjusted by _rightPinYin; the menus sort and group their entries by these
        /// values.
        /// </summary>
        private Dictionary<string, string> _dicIndexStocksPinyin = new Dictionary<string, string>();
        private Dictionary<string, string> _dicRegionStocksPinyin = new Dictionary<string, string>();
        private Dictionary<string, string> _dicIdeaStocksPinyin = new Dictionary<string, string>();
        private Dictionary<string, string> _dicIndustryStocksPinyin = new Dictionary<string, string>();
        /// <summary>
        /// Concept menu pages keyed 1, 2, 3 and so on, each a WrapPanel of up to
        /// WRAP_PANEL_CHILDREN_COUNT items; MakeIdeaMenu rebuilds them.
        /// </summary>
        private Dictionary<int, WrapPanel> _dicIndexWrapPanel = new Dictionary<int, WrapPanel>();
        /// <summary>
        /// Bottom bar of the concept menu, holding the page buttons and the hot-concept strip; each
        /// MakeIdeaMenu call replaces it.
        /// </summary>
        private DockPanel _numPanel = new DockPanel();
        /// <summary>
        /// Hot-concept slots keyed 1 to _requestNum. Each slot is a DockPanel with a name TextBlock
        /// and a data TextBlock, filled by UpdateDataPanel.
        /// </summary>
        private Dictionary<int, DockPanel> _dockPanelList = new Dictionary<int, DockPanel>();
        /// <summary>
        /// Number of top concept blocks that StartRequest asks for and that InitDataPanel makes
        /// slots for.
        /// </summary>
        private int _requestNum = 3;
        /// <summary>
        /// Group-letter overrides keyed by a name's first character. Any name starting with one of
        /// these characters is filed under the mapped letter instead of the one GetFristPinyinList
        /// gave; for example, a name starting with 广 is grouped under G.
        /// </summary>
        private Dictionary<string, string> _rightPinYin = new Dictionary<string, string>
        {
            { "3", "S" }, { "4", "S" }, { "广", "G" }, { "期", "Q" }, { "万", "W" }, { "无", "W" },
            { "页", "Y" }, { "石", "S" }, { "种", "Z" }, { "家", "J" }, { "其", "Q" }, { "区", "Q" }
        };
        private int POP_HEIGHT = 425;
        private int POP_WIDTH = 600;
        /// <summary>
        /// Items per concept-menu page: 150 concepts give pages of 68, 68 and 14.
        /// </summary>
        private int WRAP_PANEL_CHILDREN_COUNT = 68;

        /// <summary>
        /// Selector popups. The index popup is built in Get_index_stock_menu; the other three are
        /// built only after their block lists have loaded.
        /// </summary>
        private Popup _indexMenu;
        private Popup _regionMenu;
        private Popup _ideaMenu;
        private Popup _industryMenu;

        /// <summary>
        /// Drop-down selectors placed on the A-share bar. While a TitleBlock still shows its
        /// default text (概念, 行业, 地域 or 指标股), the handlers treat it as nothing chosen and open the
        /// popup; otherwise a title click re-applies the chosen entry.
        /// </summary>
        public HevoCustomComboBox IdeaBtn = new HevoCustomComboBox { NameKey = "Product.ConceptStock", Padding = new Thickness(7, 0, 0, 0) };
        public HevoCustomComboBox IndustryBtn = new HevoCustomComboBox { NameKey = "Product.IndustryStock", Padding = new Thickness(7, 0, 0, 0) };
        public HevoCustomComboBox RegionBtn = new HevoCustomComboBox { NameKey = "Product.RegionStock", Padding = new Thickness(7, 0, 0, 0) };
        public HevoCustomComboBox IndexBtn = new HevoCustomComboBox { NameKey = "Product.IndexStock", Padding = new Thickness(7, 0, 0, 0) };

        #region Constructor
        /// <summary>
        /// InitialContent reads the owner's stored settings, so _ownerWindow is assigned before it
        /// runs.
        /// </summary>
        public ChinaMarketPage(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            InitialContent();
        }
        #endregion

        /// <summary>
        /// 创建右边大盘4分AB图区域，并初始化为展开的状态
        /// </summary>
        private void MakeChartGroup()
        {
            // Two equal star rows for the charts and a zero-height row for the info widget, the
            // same chart view that ShowChatGroup produces.
            _rightChartGrid.RowDefinitions.Add(new RowDefinition() { Height = _rightVisibleLength });
            _rightChartGrid.RowDefinitions.Add(new RowDefinition() { Height = _rightVisibleLength });
            _rightChartGrid.RowDefinitions.Add(new RowDefinition() { Height = _zeroLength });

            // Both chart groups use the CSI bus type and differ only in their display setting;
            // AdjustWidgetGroupsAndPeriod later retunes them for each tab.
            this._trendChart = MainChartGroup.CreateMainChartGroup(this._ownerWindow, WidgetGroups.InLayout, CustomChartDisplaySettings.SmallChart1, "", ChartGroupBusType.CSI);
            this._candleChart = MainChartGroup.CreateMainChartGroup(this._ownerWindow, WidgetGroups.InLayout, CustomChartDisplaySettings.SmallChart2, "", ChartGroupBusType.CSI);
            // The info widget is created now but not added as a child. Its row and visibility are
            // prepared here, so AdjustRightGrid only has to attach it.
            this._InfosWidget = ModuleHost.CreateWidget(WidgetKeys.SomeInfos, null);
            this._InfosWidget.CastGroup = WidgetGroups.InLayout;
            Grid.SetRow(this._trendChart, 0);
            Grid.SetRow(this._candleChart, 1);
            Grid.SetRow(this._InfosWidget, 2);

            _rightChartGrid.Children.Add(this._trendChart);
            _rightChartGrid.Children.Add(this._candleChart);
        }

        /// <summary>
        /// Chart view: both charts are visible in two equal 10* rows, and the info row is collapsed
        /// to zero.
        /// </summary>
        private void ShowChatGroup()
        {
            this._trendChart.Visibility = Visibility.Visible;
            this._candleChart.Visibility = Visibility.Visible;
            this._InfosWidget.Visibility = Visibility.Collapsed;

            this._rightChartGrid.RowDefinitions[0].Height = _rightVisibleLength;
            this._rightChartGrid.RowDefinitions[1].Height = _rightVisibleLength;
            this._rightChartGrid.RowDefinitions[2].Height = _zeroLength;
        }

        /// <summary>
        /// Info view: the chart rows shrink to zero and the info widget takes the 10* row.
        /// </summary>
        private void ShowInfoWidget()
        {
            this._trendChart.Visibility = Visibility.Collapsed;
            this._candleChart.Visibility = Visibility.Collapsed;
            this._InfosWidget.Visibility = Visibility.Visible;

            this._rightChartGrid.RowDefinitions[0].Height = _zeroLength;
            this._rightChartGrid.RowDefinitions[1].Height = _zeroLength;
            this._rightChartGrid.RowDefinitions[2].Height = _rightVisibleLength;
        }

        /// <summary>
        /// Order matters here. InitTabItems loads _rightDefaultLength and creates the header tabs,
        /// and MakeChartGroup fills _rightChartGrid. Only after both can MakeLayouter size the
        /// right column and place the grid.
        /// </summary>
        private void InitialContent()
        {
            InitTabItems();
            MakeChartGroup();
            _futureLayouter = MakeLayouter(_containerMain, _rightChartGrid);

            this._mainGrid.AddRows(GridLength.Auto, new GridLength(1, GridUnitType.Star));
            this._mainGrid.AddChild(this._headerMain, 0, 0);
            this._mainGrid.AddChild(new ModuleGroupContentControl(_futureLayouter), 0, 1);
            this.Child = this._mainGrid;
            IsVisibleChanged += ChinaMarketPage_IsVisibleChanged;

            ConsoleCommands.active_sub_page_tabitem.GetCommandBinding(_ownerWindow).Executed += ActiveSubPageTabitemEventHandler;
            // Hooked before the saved tab is restored below, so a selection change made there
            // reaches the handler.
            this._headerMain.SelectionChanged += Main_tab_SelectionChanged;

            // Restores the saved header index. A missing or non-numeric value, a value outside
            // 0..255, or one not below the tab count falls back to the hot-block tab. With nine
            // tabs, a stored "3" selects the IPO tab and a stored "12" goes to the hot-block tab.
            byte curMarketIndex;
            if (byte.TryParse(_ownerWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.ChineseMarketPage)), out curMarketIndex) && curMarketIndex < _headerMain.Items.Count)
                _headerMain.SelectedIndex = curMarketIndex;
            else
                _headerMain.SetTargetTabItem("Product.HotBlock");
        }

        /// <summary>
        /// Re-applies the stored ControlVisibityStatus each time the page becomes visible. "true"
        /// means collapsed, because RightButton_MouseLeftButtonDown saves the visibility the column
        /// had before its toggle.
        /// </summary>
        private void ChinaMarketPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (_ownerWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") == "true")
                {
                    _rightButton.SwitchToGeometry(_leftImage);

                    this.HideRightWidget();

                    // Column 2 is the column sized with the right-column width. Its MinWidth must
                    // drop to zero as well, or the 300 minimum would hold it open. Dragging is
                    // turned off so the splitter cannot reopen it.
                    _futureLayouter.ColumnDefinitions[2].MinWidth = 0;
                    _futureLayouter.ColumnDefinitions[2].Width = _zeroLength;
                    _futureLayouter.IsDragEnabled = false;
                }
                else
                {
                    _rightButton.SwitchToGeometry(_rightImage);

                    _futureLayouter.ColumnDefinitions[2].MinWidth = defaultMinWidth;
                    _futureLayouter.ColumnDefinitions[2].Width = this._rightDefaultLength;

                    this.ShowRightWidget();
                    _futureLayouter.IsDragEnabled = true;
                }
            }
        }

        #region Methods
        private void ActiveSubPageTabitemEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            var pargs = e.Parameter as sub_page_path_args;
            if (PageNames.ChineseMarketPage != pargs.target_type)
                return;
        }
        
        /// <summary>
        /// On the hot-block tab, the candle chart moves into cast group Number01 and both charts
        /// are pinned to fixed period keys. Every other tab returns the candle chart to InLayout
        /// and clears the keys. This runs on each header change, so leaving the hot-block tab
        /// undoes the setting. The casts rely on MakeChartGroup having created MainChartGroup
        /// instances.
        /// </summary>
        private void AdjustWidgetGroupsAndPeriod()
        {
            var candleChart = this._candleChart as MainChartGroup;
            var trendChart = this._trendChart as MainChartGroup;

            if (this._itemCSISI.IsSelected)
            {
                candleChart.AdjustCastGroup(WidgetGroups.Number01);

                candleChart.SetPeriodKeyNow("CSISI_DOWN");
                candleChart.BlockCandleDefault();

                trendChart.SetPeriodKeyNow("CSISI_UP");
            }
            else
            {
                candleChart.AdjustCastGroup(WidgetGroups.InLayout);

                candleChart.ClearPeriodKeyNow();
                candleChart.AllowCandleDefault();

                trendChart.ClearPeriodKeyNow();
            }
        }

        /// <summary>
        /// Only the IPO tab shows the info widget: it is attached and the info view is shown. On
        /// any other tab, if the widget was attached, the chart view is restored and the widget is
        /// detached.
        /// </summary>
        private void AdjustRightGrid()
        {
            if (this._itemASIPOs.IsSelected)
            {
                this._rightChartGrid.Children.Add(this._InfosWidget);
                this.ShowInfoWidget();
            }
            else if (this._rightChartGrid.Children.Contains(this._InfosWidget))
            {
                this.ShowChatGroup();
                this._rightChartGrid.Children.Remove(this._InfosWidget);
            }
        }

        /// <summary>
        /// Keeps the content control, the charts and the saved index in step with the header tab,
        /// building a tab's content the first time it is chosen.
        /// </summary>
        private void Main_tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles, so selection changes from list or combo boxes inside the
            // content also arrive here; only events raised by a TabControl are handled.
            if (!(e.Source is TabControl))
                return;

            var _lastItem = this._headerMain.SelectedItem as TabItem; 

            // A navigation report is sent only while the page is visible and the selection differs
            // from _lastSelectItem.
            if (this.IsVisible)
            {
                if (_lastSelectItem == null || _lastSelectItem != this._headerMain.SelectedItem)
                    CbasControl.CBASSendNavigation(this._headerMain.SelectedItem);

                _lastSelectItem = this._containerMain.SelectedItem as TabItem;
            }

            AdjustWidgetGroupsAndPeriod();
            AdjustRightGrid();

            // Each branch builds the content only if _contentDic lacks that tab. The Make*Content
            // methods add the _contentDic entry and add the content tab to _containerMain.
            if (_itemCSIs.IsSelected)
            {
                if (!this._contentDic.ContainsKey(_itemCSIs))
                    MakeCSIContent();
            }
            else if (_itemAShares.IsSelected)
            {
                if (!this._contentDic.ContainsKey(_itemAShares))
                    MakeASharesContent();
            }
            else if (_itemCSISI.IsSelected)
            {
                if (!this._contentDic.ContainsKey(_itemCSISI))
                    MakeCSISectorContent();
            }
            else if (_itemASIPOs.IsSelected)
            {
                if (!this._contentDic.ContainsKey(_itemASIPOs))
                    MakeAShareIPOsContent();
            }
            else if (_itemSSHSCs.IsSelected)
            {
                if (!this._contentDic.ContainsKey(_itemSSHSCs))
                    MakeStockConnectContent();
            }
            else if (_itemCDRs.IsSelected)
            {
                if (!this._contentDic.ContainsKey(_itemCDRs))
                    MakeCDRContent();
            }
            else if (_itemBShares.IsSelected)
            {
                if (!this._contentDic.ContainsKey(_itemBShares))
                    MakeBSharesContent();
            }
            else if (_itemETFs.IsSelected)
            {
                if (!this._contentDic.ContainsKey(_itemETFs))
                    MakeETFsContent();
            }
            else if (_itemREITs.IsSelected)
            {
                if (!this._contentDic.ContainsKey(_itemREITs))
                    MakeREITsFundContent();
            }
            // Requires the selected header to be one of the nine tabs. Any other item has no
            // _contentDic entry, and the indexer throws.
            this._containerMain.SelectedItem = this._contentDic[_lastItem];
            // InitialContent reads this saved header index back on the next build of the page.
            this._ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.ChineseMarketPage), _headerMain.SelectedIndex);
        }

        /// <summary>
        /// The bar is docked on top; with LastChildFill on, the content element, added last, fills
        /// the remaining space.
        /// </summary>
        DockPanel MakePanle(BlockThirdBar bar, UIElement ment)
        {
            DockPanel thirdbardockpanel = new DockPanel { LastChildFill = true, Margin = new Thickness(0, 0, 0, 0) };
            thirdbardockpanel.AddChild(bar, Dock.Top);
            thirdbardockpanel.AddChild(ment, Dock.Top);
            return thirdbardockpanel;
        }
        
        /// <summary>
        /// Reads a stored pixel width. An empty or missing value gives 400 px; an unparsable value
        /// leaves width at 0, which gives 0 px. MakeLayouter writes the value with format F0, so a
        /// live width of 412.6 is stored as "413" and read back as 413 px.
        /// </summary>
        private GridLength GetDefaultValue(string key)
        {
            var storeValue = _ownerWindow.FuturePageLayoutManagerInstance.GetValue(key);
            if (string.IsNullOrEmpty(storeValue))
                return new GridLength(400, GridUnitType.Pixel);

            int width;
            int.TryParse(storeValue, out width);
            return new GridLength(width, GridUnitType.Pixel);
        }

        /// <summary>
        /// Toggles the right column. isVisible is the state before the toggle and is also the value
        /// saved: collapsing a visible column stores "true" and expanding stores "false".
        /// ChinaMarketPage_IsVisibleChanged and MakeLayouter read the flag the same way.
        /// </summary>
        private void RightButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var isVisible = this._rightChartGrid.IsVisible;

            this._rightChartGrid.Visibility = isVisible ? Visibility.Collapsed : Visibility.Visible;
            if (isVisible)
            {
                this.HideRightWidget();

                // MinWidth must be cleared as well, otherwise the 300 minimum keeps the column
                // open. Dragging stays disabled while the column is collapsed.
                _futureLayouter.ColumnDefinitions[2].MinWidth = ZERO_WIDTH;
                _futureLayouter.ColumnDefinitions[2].Width = _zeroLength;
                _futureLayouter.IsDragEnabled = false;
            }
            else
            {
                // Expanding restores the last width recorded by MakeLayouter's size handler, so
                // the column returns to the width the user left it at.
                _futureLayouter.ColumnDefinitions[2].MinWidth = defaultMinWidth;
                _futureLayouter.ColumnDefinitions[2].Width = this._rightDefaultLength;

                this.ShowRightWidget();
                _futureLayouter.IsDragEnabled = true;
            }
            _ownerWindow.FuturePageLayoutManagerInstance.SetValue("ControlVisibityStatus", isVisible.ToString().ToLower());
        }

        /// <summary>
        /// Loads the right-column width and creates the expand/collapse icon, choosing its geometry
        /// order from the stored flag (left image first while collapsed). Then adds the nine header
        /// tabs.
        /// </summary>
        private void InitTabItems()
        {
            this._rightDefaultLength = GetDefaultValue("ChinaStockWidth");

            this._rightDefaultLength = GetDefaultValue("ChinaStockWidth");

            if (_ownerWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") == "true")
            {
                this._rightButton = new HevoSwitchIcon(_leftImage, _rightImage, null, true);
            }
            else
            {
                this._rightButton = new HevoSwitchIcon(_rightImage, _leftImage, null, true);
            }
            this._rightButton.MouseLeftButtonDown += RightButton_MouseLeftButtonDown;
            this._headerMain.InnerTab.RightSettingContent = this._rightButton;

            // The order here defines the header indices stored in WindowConfig: 0 _itemCSIs, 1
            // _itemAShares, 2 _itemCSISI, 3 _itemASIPOs, 4 _itemSSHSCs, 5 _itemCDRs, 6
            // _itemBShares, 7 _itemETFs, 8 _itemREITs.
            _itemCSIs = _headerMain.add_tag_and_item("Product.HsIndex");
            _itemAShares = _headerMain.add_tag_and_item("Product.HsA");
            _itemCSISI = _headerMain.add_tag_and_item("Product.HotBlock");
            _itemASIPOs = _headerMain.add_tag_and_item("Product.NewShare");
            _itemSSHSCs = _headerMain.add_tag_and_item("Product.SsHk");
            _itemCDRs = _headerMain.add_tag_and_item("Product.CDR");
            _itemBShares = _headerMain.add_tag_and_item("Product.HsB");
            _itemETFs = _headerMain.add_tag_and_item("Product.ThsFund");
            _itemREITs = _headerMain.add_tag_and_item("Product.REITs");
        }

        /// <summary>
        /// Index tab: a bar of four index blocks above a grid. The _contentDic entry is added and
        /// TargetTabItem is set before SetBarDefaultSelected, because both the saved-index lookup
        /// and ThirdBarBarRadioChanged go through TargetTabItem and _contentDic.
        /// </summary>
        private void MakeCSIContent()
        {
            var thirdbar = new BlockThirdBar();
            thirdbar.RadioChanged += ThirdBarBarRadioChanged;
            thirdbar.AddButtonMapping("Product.HsIndex", BlockBarCommand.index, Blocks.sh_sz_index);
            thirdbar.AddButtonMapping("Product.shxlIndex", BlockBarCommand.index, Blocks.shxl_index);
            thirdbar.AddButtonMapping("Product.zzxlIndex", BlockBarCommand.index, Blocks.zzxl_index);
            thirdbar.AddButtonMapping("Product.szxlIndex", BlockBarCommand.index, Blocks.szxl_index);


            // Only the grid's first request and sort are set here; later requests come from bar
            // buttons through ThirdBarBarRadioChanged.
            var csiGrid = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel
            {
                ReqBlock = Blocks.sh_sz_index,
                BoardType = board_type.SHSZ_INDEX,
                SortField = QuoteFields.full_code,
                SortOrder = SortOrder.ASC,
                GridDisplayName = "沪深指数"
            });

            this._contentDic[this._itemCSIs] = new TabItem()
            {
                Content = MakePanle(thirdbar, csiGrid)
            };
            this._containerMain.Items.Add(_contentDic[this._itemCSIs]);
            thirdbar.TargetTabItem = this._itemCSIs;

            SetBarDefaultSelected(thirdbar);
        }

        /// <summary>
        /// A-share tab: six block buttons plus the four popup selectors, whose radios are kept in
        /// fields for the menu handlers. Get_idea_stock_menu, Get_region_stock_menu and
        /// Get_industry_stock_menu only wire events, while Get_index_stock_menu also builds the
        /// index popup.
        /// </summary>
        private void MakeASharesContent()
        {
            var thirdbar = new BlockThirdBar();
            thirdbar.RadioChanged += ThirdBarBarRadioChanged;
            thirdbar.AddButtonMapping("Product.HsA", BlockBarCommand.index, Blocks.sh_sz_a);
            thirdbar.AddButtonMapping("Product.HA", BlockBarCommand.index, Blocks.sh_a);
            thirdbar.AddButtonMapping("Product.SA", BlockBarCommand.index, Blocks.sz_a);
            thirdbar.AddButtonMapping("Product.StartUp", BlockBarCommand.index, Blocks.cyb);
            thirdbar.AddButtonMapping("Product.Risk", BlockBarCommand.index, Blocks.sh_t);
            thirdbar.AddButtonMapping("Product.Delisting", BlockBarCommand.index, Blocks.sz_t);

            _ideaRadio = thirdbar.AddPopupButton(BlockBarCommand.idea_stock, "概念", Get_idea_stock_menu());
            _regionRadio = thirdbar.AddPopupButton(BlockBarCommand.region_stock, "地域", Get_region_stock_menu());
            _industryRadio = thirdbar.AddPopupButton(BlockBarCommand.industry_stock, "行业", Get_industry_stock_menu());
            _indexRadio = thirdbar.AddPopupButton(BlockBarCommand.index_stock, "指标股", Get_index_stock_menu());


            var csiGrid = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel
            {
                ReqBlock = Blocks.sh_sz_a,
                BoardType = board_type.A,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.DESC,
                GridDisplayName = "沪深A股",
                IsSupportColumnSet = true
            });

            this._contentDic[this._itemAShares] = new TabItem
            {
                Content = MakePanle(thirdbar, csiGrid)
            };
            this._containerMain.Items.Add(_contentDic[this._itemAShares]);
            thirdbar.TargetTabItem = this._itemAShares;

            // Saved sub-bar index for this header tab; a missing or unparsable value gives 0, the
            // first button.
            byte curThirdIndex;
            byte.TryParse(
                _ownerWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.ChineseMarketPage), _headerMain.Items.IndexOf(thirdbar.TargetTabItem)),
                out curThirdIndex);
            
            // Example: a stored 8 is replaced by 1, which selects the second mapping (Product.HA).
            // Stored values 0 to 5 select the six block buttons directly.
            if (curThirdIndex >= 6)//没有左3板块，但上次如果关闭过该页面，上次STtring记录的可能是左3；  
                curThirdIndex = 1;//处理临时异常的
            thirdbar.SetTargetHevoThirdTag(curThirdIndex);
        }

        /// <summary>
        /// Hot-block tab: five block lists feed a HotBlockPage instead of a security grid.
        /// Selecting this tab also retunes the charts in AdjustWidgetGroupsAndPeriod.
        /// </summary>
        private void MakeCSISectorContent()
        {
            var thirdbar = new BlockThirdBar();
            thirdbar.RadioChanged += ThirdBarBarRadioChanged;
            thirdbar.AddButtonMapping("Product.ThsIndex", BlockBarCommand.index, Blocks.jalsavan_hs_bk);
            thirdbar.AddButtonMapping("Product.IndustryIndex", BlockBarCommand.index, Blocks.hy_index_bk);
            thirdbar.AddButtonMapping("Product.Concept", BlockBarCommand.index, Blocks.gn_index_bk);
            thirdbar.AddButtonMapping("Product.WindDirection", BlockBarCommand.index, Blocks.dp_fx_bk);
            thirdbar.AddButtonMapping("Product.Region", BlockBarCommand.index, Blocks.dy_index_bk);

            var hotBlockGrid = new HotBlockPage(Blocks.jalsavan_hs_bk, 5, 5);

            this._contentDic[this._itemCSISI] = new TabItem()
            {
                Content = MakePanle(thirdbar, hotBlockGrid)
            };
            this._containerMain.Items.Add(_contentDic[this._itemCSISI]);
            thirdbar.TargetTabItem = this._itemCSISI;
            SetBarDefaultSelected(thirdbar);
        }

        /// <summary>
        /// IPO tab: a single widget with no bar, so no sub-selection is restored or saved.
        /// AdjustRightGrid shows the info widget beside it.
        /// </summary>
        private void MakeAShareIPOsContent()
        {
            var grid = ModuleHost.CreateWidget(WidgetKeys.HkNewSharePage);
            grid.CastGroup = WidgetGroups.InLayout;

            this._contentDic[this._itemASIPOs] = new TabItem()
            {
                Content = grid
            };
            this._containerMain.Items.Add(_contentDic[this._itemASIPOs]);
        }

        /// <summary>
        /// Stock Connect tab: the saved sub-index (0 when missing) is passed straight to
        /// china_hk_connect, and OnChinaHkConnectRadioChanged saves its radio changes.
        /// </summary>
        private void MakeStockConnectContent()
        {
            byte curSubIndex;
            byte.TryParse(_ownerWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.ChineseMarketPage), _headerMain.Items.IndexOf(_itemSSHSCs)), out curSubIndex);
            var hkGrid = new china_hk_connect(curSubIndex);
            hkGrid.RadioChanged += OnChinaHkConnectRadioChanged;

            var dock = new DockPanel { LastChildFill = true, Margin = new Thickness(0, 0, 0, 0) };
            dock.AddChild(hkGrid, Dock.Top);

            this._contentDic[this._itemSSHSCs] = new TabItem()
            {
                Content = dock
            };
            this._containerMain.Items.Add(_contentDic[this._itemSSHSCs]);
        }

        private void MakeCDRContent()
        {
            var thirdbar = new BlockThirdBar();
            thirdbar.RadioChanged += ThirdBarBarRadioChanged;
            thirdbar.AddButtonMapping("Product.CDR.HS", BlockBarCommand.index, Blocks.cdr_all);
            thirdbar.AddButtonMapping("Product.CDR.HLT", BlockBarCommand.index, Blocks.cdr_sh_ld);
            var csiGrid = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel
            {
                ReqBlock = Blocks.cdr_all,
                BoardType = board_type.CDR_ALL,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.DESC,
                GridDisplayName = "CDR"
            });

            this._contentDic[this._itemCDRs] = new TabItem
            {
                Content = MakePanle(thirdbar, csiGrid)
            };
            this._containerMain.Items.Add(_contentDic[this._itemCDRs]);
            thirdbar.TargetTabItem = this._itemCDRs;

            SetBarDefaultSelected(thirdbar);
        }

        private void MakeBSharesContent()
        {
            var thirdbar = new BlockThirdBar();
            thirdbar.RadioChanged += ThirdBarBarRadioChanged;
            thirdbar.AddButtonMapping("Product.HsB", BlockBarCommand.index, Blocks.sh_sz_b);
            thirdbar.AddButtonMapping("Product.HB", BlockBarCommand.index, Blocks.sh_b);
            thirdbar.AddButtonMapping("Product.SB", BlockBarCommand.index, Blocks.sz_b);

            var csiGrid = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel
            {
                ReqBlock = Blocks.sh_sz_b,
                BoardType = board_type.B,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.DESC,
                GridDisplayName = "沪深B股"
            });

            this._contentDic[this._itemBShares] = new TabItem()
            {
                Content = MakePanle(thirdbar, csiGrid)
            };
            this._containerMain.Items.Add(_contentDic[this._itemBShares]);
            thirdbar.TargetTabItem = this._itemBShares;

            SetBarDefaultSelected(thirdbar);
        }

        private void MakeETFsContent()
        {
            var thirdbar = new BlockThirdBar();
            thirdbar.RadioChanged += ThirdBarBarRadioChanged;
            thirdbar.AddButtonMapping("Product.ETFFund", BlockBarCommand.index, Blocks.etf_fund);
            thirdbar.AddButtonMapping("Product.HSClosedEndFund", BlockBarCommand.index, Blocks.sh_sz_close_fund);
            thirdbar.AddButtonMapping("Product.ShanghaiClosedEndFund", BlockBarCommand.index, Blocks.sh_close_fund);
            thirdbar.AddButtonMapping("Product.SClosedEndFund", BlockBarCommand.index, Blocks.sz_close_fund);
            thirdbar.AddButtonMapping("Product.LofsBlock", BlockBarCommand.index, Blocks.lofs_fund);
            thirdbar.AddButtonMapping("Product.T0Fund", BlockBarCommand.index, Blocks.t_zero_fund);

            var csiGrid = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel
            {
                ReqBlock = Blocks.etf_fund,
                BoardType = board_type.ETF,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.DESC,
                GridDisplayName = "场内基金"
            });

            this._contentDic[this._itemETFs] = new TabItem()
            {
                Content = MakePanle(thirdbar, csiGrid)
            };
            this._containerMain.Items.Add(_contentDic[this._itemETFs]);
            thirdbar.TargetTabItem = this._itemETFs;

            // Selects by name key rather than from the saved index, so this tab always opens on
            // the ETF button. MakeREITsFundContent does the same with its first button.
            thirdbar.SetTargetHevoThirdTag("Product.ETFFund");
        }

        private void MakeREITsFundContent()
        {
            var thirdbar = new BlockThirdBar();
            thirdbar.RadioChanged += ThirdBarBarRadioChanged;
            thirdbar.AddButtonMapping("Product.REITsHS", BlockBarCommand.index, Blocks.reits_hs);
            thirdbar.AddButtonMapping("Product.REITsH", BlockBarCommand.index, Blocks.reits_h);
            thirdbar.AddButtonMapping("Product.REITsS", BlockBarCommand.index, Blocks.reits_s);
            var csiGrid = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel
            {
                ReqBlock = Blocks.reits_hs,
                BoardType = board_type.REITS,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.DESC,
                GridDisplayName = "REITs"
            });

            this._contentDic[this._itemREITs] = new TabItem()
            {
                Content = MakePanle(thirdbar, csiGrid) 
            };
            this._containerMain.Items.Add(_contentDic[this._itemREITs]);
            thirdbar.TargetTabItem = this._itemREITs;

            thirdbar.SetTargetHevoThirdTag("Product.REITsHS");
        }

        private void HideRightWidget()
        {
            this._rightChartGrid.Visibility = Visibility.Collapsed;
        }

        private void ShowRightWidget()
        {
            this._rightChartGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Selects the bar button at the index saved for the bar's header tab; a missing or
        /// unparsable value selects button 0. bar.TargetTabItem must already be set, because the
        /// header position is taken from it.
        /// </summary>
        private void SetBarDefaultSelected(BlockThirdBar bar)
        {
            byte curThirdIndex;
            byte.TryParse(
                _ownerWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.ChineseMarketPage), _headerMain.Items.IndexOf(bar.TargetTabItem)),
                out curThirdIndex);
            bar.SetTargetHevoThirdTag(curThirdIndex);
        }

        /// <summary>
        /// Turns a bar button change into a grid request. Popup commands (concept, industry,
        /// region) target Blocks.industry_type, with the picked Security taken from extra_data;
        /// index and index_stock use the event's block. Example: pressing Product.HA gives command
        /// index with block sh_a, so every grid in the tab requests sh_a, and "id|name" of sh_a is
        /// saved with the button's LocationIndex.
        /// </summary>
        private void ThirdBarBarRadioChanged(object sender, BarEventArgs e)
        {
            var evt = e;
            var command = evt.type;
            if (command == BlockBarCommand.none)
                return;

            var block = evt.block;
            var barTargetTabItem = (sender as BlockThirdBar).TargetTabItem;
            // Bars with no target tab, or whose tab has no content entry, are ignored.
            if (barTargetTabItem == null || !this._contentDic.ContainsKey(barTargetTabItem))
                return;

            // Stays Blocks.bad for any other command, which ends the handler before any grid is
            // touched.
            var targetBlock = Blocks.bad;

            var targetTabItemContent = this._contentDic[barTargetTabItem];

            try
            {
                if (command == BlockBarCommand.idea_stock
                    || command == BlockBarCommand.industry_stock
                    || command == BlockBarCommand.region_stock)
                {
                    targetBlock = Blocks.industry_type;
                }
                else if (command == BlockBarCommand.index_stock)
                {
                    targetBlock = block;
                }
                else if (command == BlockBarCommand.index)
                {
                    targetBlock = block;
                }
                var targetsGrids = targetTabItemContent.FindLogicChildren<ISecurityGrid>();
                if (targetBlock.IsBad)
                {
                    return;
                }
                foreach (var item in targetsGrids)
                {
                    if (item != null)
                    {
                        var grid = item;
                        grid.DisplayName = targetBlock.name;
                        // With no extra_data, the grid's security is reset to BadSecurity, so a
                        // security picked earlier through a popup does not carry over to a plain
                        // block button.
                        if (evt.extra_data != null)
                            (grid as ISecuritySettable).security = evt.extra_data.First().Value as Security;
                        else
                            (grid as ISecuritySettable).security = Security.BadSecurity;
                        grid.RequestBlockSecurities(targetBlock);
                    }
                }
            }
            finally
            {
                string storeSelectedString = null;
                if (!targetBlock.IsBad)
                {
                    storeSelectedString = targetBlock.id.ToString() + "|" + targetBlock.name;
                }
                _ownerWindow.WindowConfig.SetSelectedTitleWithData(storeSelectedString, PageNames.GetPageIndex(PageNames.ChineseMarketPage),
                    _headerMain.Items.IndexOf(_headerMain.SelectedItem), e.LocationIndex);
            }
        }

        /// <summary>
        /// Only the button position is saved; MakeStockConnectContent reads it back.
        /// </summary>
        private void OnChinaHkConnectRadioChanged(object arg1, BarEventArgs e)
        {
            _ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.ChineseMarketPage),
                _headerMain.Items.IndexOf(_headerMain.SelectedItem), e.LocationIndex);
        }

        #region MakeLayouter
        /// <summary>
        /// Splits the layout into a left part for the tab content and a right part for the chart
        /// grid, then applies the stored collapsed flag the same way
        /// RightButton_MouseLeftButtonDown does.
        /// </summary>
        FuturesLayout MakeLayouter(NoHeaderTabControl wid, Grid chartGrid)
        {
            FuturesLayout layout = new FuturesLayout();
            // The left cell gets star width 100; the right cell starts at _rightDefaultLength,
            // which InitTabItems has already loaded.
            var childs = layout.DivideToChilds(Dock.Left, new GridLength(100, GridUnitType.Star), _rightDefaultLength);
            var left = childs[0];
            var right = childs[1];

            if (_ownerWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") == "true")
            {
                _rightChartGrid.Visibility = Visibility.Collapsed;
                layout.ColumnDefinitions[2].MinWidth = ZERO_WIDTH;
                layout.ColumnDefinitions[2].Width = _zeroLength;
                layout.IsDragEnabled = false;

            }
            else
            {
                layout.ColumnDefinitions[2].MinWidth = defaultMinWidth;
                layout.ColumnDefinitions[2].Width = _rightDefaultLength;
                layout.IsDragEnabled = true;
            }

            // Caps the right column at half the layout width each time the page resizes: a 1600 px
            // wide layout allows at most 800 px.
            this.SizeChanged += delegate { layout.ColumnDefinitions[2].MaxWidth = layout.ActualWidth / 2; };

            // 计算右侧栏的宽度，并保存记录
            layout.ChildCell_1.SizeChanged += delegate
            {
                // A width of 0 means the column is collapsed. Skipping that case keeps the last
                // expanded width in storage and in _rightDefaultLength, so expanding restores it.
                double colActualWidth = layout.ColumnDefinitions[2].ActualWidth;
                if (colActualWidth != 0)
                {
                    this._ownerWindow.FuturePageLayoutManagerInstance.SetValue("ChinaStockWidth", colActualWidth.ToString("F0"));

                    _rightDefaultLength = new GridLength(colActualWidth, GridUnitType.Pixel);
                }
            };

            left.SetContent(wid);
            right.SetContent(chartGrid);
            return layout;
        }
        #endregion

        #region 指标初始化 
        /// <summary>
        /// Rebuilds the index name tables on every call; unlike the other Init methods there is no
        /// empty check. A repeated block name keeps the last block.
        /// </summary>
        private void init_index_stocks_grid()
        {
            foreach (var item in Blocks.index_stocks_list)
            {
                _dicIndexStocksGird[item.name] = item;
            }
            _dicIndexStocksPinyin = _dicIndexStocksGird.GetFristPinyinList();
            // The matching keys are copied with ToList before the loop writes values back into the
            // same dictionary.
            foreach (var item in _dicIndexStocksPinyin.Keys.Where(q => _rightPinYin.ContainsKey(q.Substring(0, 1))).ToList())
            {
                _dicIndexStocksPinyin[item] = _rightPinYin[item.Substring(0, 1)];
            }
        }

        /// <summary>
        /// Computed once: after the first non-empty result, the Count check skips the work. If the
        /// region list has not loaded yet, the table stays empty and is computed on a later call.
        /// </summary>
        private void InitRegionStocksGrid()
        {
            if (_dicRegionStocksPinyin.Count == 0)
            {
                _dicRegionStocksPinyin = _dicRegionSecuritys.GetFristPinyinList();
                foreach (var item in _dicRegionStocksPinyin.Keys.Where(q => _rightPinYin.ContainsKey(q.Substring(0, 1))).ToList())
                {
                    _dicRegionStocksPinyin[item] = _rightPinYin[item.Substring(0, 1)];
                }
            }
        }

        private void InitIndustryStocksGrid()
        {
            if (_dicIndustryStocksPinyin.Count == 0)
            {
                _dicIndustryStocksPinyin = _dicIndustrySecuritys.GetFristPinyinList();
                foreach (var item in _dicIndustryStocksPinyin.Keys.Where(q => _rightPinYin.ContainsKey(q.Substring(0, 1))).ToList())
                {
                    _dicIndustryStocksPinyin[item] = _rightPinYin[item.Substring(0, 1)];
                }
            }
        }

        private void InitIdeaStocksGrid()
        {
            if (_dicIdeaStocksPinyin.Count == 0)
            {
                _dicIdeaStocksPinyin = _dicIdeaSecuritys.GetFristPinyinList();
                foreach (var item in _dicIdeaStocksPinyin.Keys.Where(q => _rightPinYin.ContainsKey(q.Substring(0, 1))).ToList())
                {
                    _dicIdeaStocksPinyin[item] = _rightPinYin[item.Substring(0, 1)];
                }
            }
        }
        #endregion

        #region 右边栏
        /// <summary>
        /// Builds the hot-concept strip: a caption followed by _requestNum slots, each with a name
        /// block tagged "name" and a data block tagged "data". Slot i is stored under key i + 1,
        /// replacing any slot from an earlier build.
        /// </summary>
        StackPanel InitDataPanel()
        {
            StackPanel totalPanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(10, 0, 0, 0) };
            var hotIdeaBlock = new TextBlock();
            hotIdeaBlock.SetUIText("Product.HotIdea");
            totalPanel.Children.Add(hotIdeaBlock);
            for (int i = 0; i < _requestNum; i++)
            {
                var dock = new DockPanel { Margin = new Thickness(5, 0, 5, 0) };
                var hotNameBlock = new TextBlock
                {
                    Tag = "name",
                    Margin = new Thickness(5, 0, 5, 0)
                };
                var hotDataBlock = new TextBlock
                {
                    Tag = "data",
                    Margin = new Thickness(5, 0, 5, 0)
                };
                DockPanel.SetDock(hotNameBlock, Dock.Left);
                DockPanel.SetDock(hotDataBlock, Dock.Left);
                DockPanel.SetDock(dock, Dock.Left);
                dock.Children.Add(hotNameBlock);
                dock.Children.Add(hotDataBlock);
                totalPanel.Children.Add(dock);
                _dockPanelList[i + 1] = dock;
            }
            return totalPanel;
        }

        /// <summary>
        /// Fills slots 1, 2 and 3 in the order the reply lists its securities. If the reply has
        /// more entries than slots, the extra entry finds no slot; that exception, like any other
        /// here, is swallowed and the remaining text stays as it was.
        /// </summary>
        void UpdateDataPanel(RealtimeReplyData data)
        {
            try
            {
                var pairNum = 1;
                foreach (var pair in data.data)
                {
                    // Each slot's children are the two TextBlocks added in InitDataPanel; the
                    // casts rely on that.
                    foreach (var dock in _dockPanelList[pairNum].Children)
                    {
                        // Reference comparison of the tag. It matches because the tag was set from
                        // the same string literal in InitDataPanel, and string literals are
                        // interned.
                        if ((object)((TextBlock)dock).Tag == (object)"name")
                        {
                            if (pair.Value.ContainsKey(QuoteFields.security_name))
                                ((TextBlock)dock).Text = FieldTextConverter.Convert(FieldDataType.String, pair.Value[QuoteFields.security_name], null);

                            ((TextBlock)dock).SetForegroundKey(BrushKeys.SecurityName);
                        }
                        else
                        {
                            // The data block shows the rise percentage as a two-decimal percent
                            // and takes its colour from comparing that value with 0.
                            if (pair.Value.ContainsKey(QuoteFields.security_name))
                                ((TextBlock)dock).Text = FieldTextConverter.Convert(pair.Key, QuoteFields.security_name, pair.Value[QuoteFields.rise_percentage].ToString(), FieldValueFormat.Decimal2Percent);

                            if (pair.Value.ContainsKey(QuoteFields.rise_percentage))
                                ((TextBlock)dock).SetForegroundKey(FieldColorKeyCoverter.get_compare_base_brush(pair.Value[QuoteFields.rise_percentage].ValueAsDouble(), 0));
                        }
                    }
                    pairNum += 1;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks for the first _requestNum concept blocks by rise percentage, highest first, then
        /// requests their names and rises and writes them into the hot-concept strip. Stops if the
        /// sorted request returns no securities.
        /// </summary>
        private async void StartRequest()
        {
            SortArgs grid_sort_args = new SortArgs(0, _requestNum, SortOrder.DESC, QuoteFields.rise_percentage);
            var _istRaw = await DataCenterWrap.RequestSortedCollectionV2(Blocks.gn_index_bk.id, grid_sort_args);
            SortedCollectionReplyData _istData = new SortedCollectionReplyData(_istRaw,grid_sort_args, false);

            if (_istData.securities.Count == 0)
                return;

            var fields = new List<QuoteField> { QuoteFields.rise_percentage, QuoteFields.security_name };
            var _rpyRaw = await DataCenterWrap.RequestRealtimeV2(_istData.securities, fields);
            RealtimeReplyData _rpyData = new RealtimeReplyData(_rpyRaw, fields);
            UpdateDataPanel(_rpyData);
        }
        #endregion
        #region 指标菜单
        /// <summary>
        /// Index menu: one vertical WrapPanel of fixed height, so items fill a column top to bottom
        /// and then start a new column. Entries are sorted by group letter, and the letter label is
        /// visible only on the first entry of each group. Hidden rather than Collapsed keeps the
        /// space, so names line up. Letters A, A, B give Visible, Hidden, Visible.
        /// </summary>
        HevoPopupHotKeyControl make_index_menu()
        {
            var hotKeyPopup = new HevoPopupHotKeyControl();
            hotKeyPopup.PreviewKeyDownAction += IndexMenuHotKeyHandler;

            var totalPanel = new StackPanel();

            WrapPanel PanelW = new WrapPanel { Orientation = System.Windows.Controls.Orientation.Vertical, Height = POP_HEIGHT, Margin = new Thickness(10, 10, 0, 5) };

            var menuBorder = new Border()
            {
                BorderThickness = new Thickness(1),
                Child = totalPanel
            };
            menuBorder.SetBorderBrushKey(BrushKeys.L2);

            totalPanel.SetBackgroundKey(BrushKeys.F1);

            // Starts as "-" so the first entry always shows its letter.
            string firstIndex = "-";

            init_index_stocks_grid();

            // Sorted by group letter only; since OrderBy is stable, entries with the same letter
            // keep their enumeration order.
            foreach (var item in _dicIndexStocksPinyin.OrderBy(it => it.Value).ToList())
            {
                Visibility tagShow = Visibility.Hidden;
                if (firstIndex != item.Value)
                {
                    tagShow = Visibility.Visible;
                }
                PanelW.Children.Add(MakeItem(item.Value, item.Key, tagShow));
                firstIndex = item.Value;
            }

            totalPanel.Children.Add(PanelW);

            hotKeyPopup.Child = menuBorder;

            return hotKeyPopup;
        }

        /// <summary>
        /// Arrow keys move focus across the single-page layout; Enter applies the focused name.
        /// Items per column is the panel height divided by one item's height plus its 5 px bottom
        /// margin from MakeItem: 415 / (20 + 5) = 16.6. Left and Right jump by the whole-number
        /// part, 16, so from index 20 Left lands on 4. Up and Down move by one.
        /// </summary>
        void IndexMenuHotKeyHandler(HotkeyEnum hotkeyEnum, object sender, KeyEventArgs e)
        {
            var popup = sender as Popup;
            if (e.Key.IsArrow())
            {
                var wp = popup.FindLogicChildren<WrapPanel>().FirstOrDefault();
                var chrildCount = wp.Children.Count;
                var wpCanvasHeight = wp.ActualHeight;
                var eachDockHeight = ((wp.Children[0] as DockPanel).ActualHeight + 5);
                var dockCountInWpCanvas = wpCanvasHeight / eachDockHeight;

                // IndexOf gives -1 when current_dock belongs to another popup. Then Down lands on
                // item 0, Right on item 15 for a column size of 16.6, and Left and Up do nothing.
                var currentIndex = wp.Children.IndexOf(current_dock);

                switch (e.Key)
                {
                    case Key.Left:
                        if (currentIndex - dockCountInWpCanvas >= 0)
                        {
                            var leftDockPanel = wp.Children[currentIndex - ((int)dockCountInWpCanvas)] as DockPanel;
                            MoveIndexFocus(leftDockPanel);
                        }
                        break;

                    case Key.Up:
                        if (currentIndex - 1 >= 0)
                        {
                            var leftDockPanel = wp.Children[currentIndex - 1] as DockPanel;
                            MoveIndexFocus(leftDockPanel);
                        }
                        break;

                    case Key.Right:
                        if (currentIndex + dockCountInWpCanvas < chrildCount)
                        {
                            var rightDockPanel = wp.Children[currentIndex + (int)dockCountInWpCanvas] as DockPanel;
                            MoveIndexFocus(rightDockPanel);
                        }
                        break;

                    case Key.Down:
                        if (currentIndex + 1 < chrildCount)
                        {
                            var rightDockPanel = wp.Children[currentIndex + 1] as DockPanel;
                            MoveIndexFocus(rightDockPanel);
                        }
                        break;

                    default:
                        break;
                }
            }
            // Enter takes the name label (Children[1]) of the focused row, stores its block in the
            // index radio and checks the radio. The popup closes whether or not the name was
            // found.
            if (e.Key == Key.Enter)
            {
                var label_name = ((current_dock.Children[1] as Label).Content).ToString();
                if (_dicIndexStocksGird.TryGetValue(label_name, out var block))
                {
                    IndexBtn.TitleBlock.Text = label_name;
                    SetBlock(_indexRadio, block);
                    SetDropTagChecked(_indexRadio);

                    CbasControl.SetCurPath(2, "指标股");
                }
                _indexMenu.IsOpen = false;
            }
        }

        /// <summary>
        /// Checked is raised only when IsChecked changes, so for a radio that is already checked
        /// the event is raised by hand. This way a new pick on a checked radio still raises
        /// Checked.
        /// </summary>
        public void SetDropTagChecked(HevoTag radio)
        {
            if (radio.IsChecked == false)
            {
                radio.IsChecked = true;
            }
            else
            {
                radio.RaiseEvent(new RoutedEventArgs(ToggleButton.CheckedEvent));
            }
        }
        #endregion
        #region 地域菜单

        /// <summary>
        /// Region menu, laid out like the index menu but from the region name table.
        /// </summary>
        HevoPopupHotKeyControl make_region_menu()
        {
            var hotKeyPopup = new HevoPopupHotKeyControl();
            hotKeyPopup.PreviewKeyDownAction += RegionMenuHotKeyHandler;

            var totalPanel = new StackPanel();

            WrapPanel PanelW = new WrapPanel { Orientation = System.Windows.Controls.Orientation.Vertical, Height = POP_HEIGHT, Margin = new Thickness(10, 10, 0, 5) };


            var menuBorder = new Border()
            {
                BorderThickness = new Thickness(1),
                Child = totalPanel
            };
            menuBorder.SetBorderBrushKey(BrushKeys.L2);

            totalPanel.SetBackgroundKey(BrushKeys.F1);

            string firstIndex = "-";

            InitRegionStocksGrid();

            foreach (var item in _dicRegionStocksPinyin.OrderBy(it => it.Value).ToList())
            {
                Visibility tagShow = Visibility.Hidden;
                if (firstIndex != item.Value)
                {
                    tagShow = Visibility.Visible;
                }
                PanelW.Children.Add(MakeItem(item.Value, item.Key, tagShow));
                firstIndex = item.Value;
            }

            totalPanel.Children.Add(PanelW);

            hotKeyPopup.Child = menuBorder;

            return hotKeyPopup;
        }

        /// <summary>
        /// Same arrow-key movement as the index menu. Enter stores the picked Security in the
        /// region radio's extra_data rather than storing a block, and ThirdBarBarRadioChanged
        /// passes it on to the grids.
        /// </summary>
        void RegionMenuHotKeyHandler(HotkeyEnum hotkeyEnum, object sender, KeyEventArgs e)
        {
            var popup = sender as Popup;
            if (e.Key.IsArrow())
            {
                var wp = popup.FindLogicChildren<WrapPanel>().FirstOrDefault();
                var chrildCount = wp.Children.Count;
                var wpCanvasHeight = wp.ActualHeight;
                var eachDockHeight = ((wp.Children[0] as DockPanel).ActualHeight + 5);
                var dockCountInWpCanvas = wpCanvasHeight / eachDockHeight;

                var currentIndex = wp.Children.IndexOf(current_dock);

                switch (e.Key)
                {
                    case Key.Left:
                        if (currentIndex - dockCountInWpCanvas >= 0)
                        {
                            var leftDockPanel = wp.Children[currentIndex - ((int)dockCountInWpCanvas)] as DockPanel;
                            MoveIndexFocus(leftDockPanel);
                        }
                        break;

                    case Key.Up:
                        if (currentIndex - 1 >= 0)
                        {
                            var leftDockPanel = wp.Children[currentIndex - 1] as DockPanel;
                            MoveIndexFocus(leftDockPanel);
                        }
                        break;

                    case Key.Right:
                        if (currentIndex + dockCountInWpCanvas < chrildCount)
                        {
                            var rightDockPanel = wp.Children[currentIndex + (int)dockCountInWpCanvas] as DockPanel;
                            MoveIndexFocus(rightDockPanel);
                        }
                        break;

                    case Key.Down:
                        if (currentIndex + 1 < chrildCount)
                        {
                            var rightDockPanel = wp.Children[currentIndex + 1] as DockPanel;
                            MoveIndexFocus(rightDockPanel);
                        }
                        break;

                    default:
                        break;
                }
            }
            if (e.Key == Key.Enter)
            {
                var label_name = ((current_dock.Children[1] as Label).Content).ToString();
                if (_dicRegionSecuritys.TryGetValue(label_name, out var security))
                {
                    RegionBtn.TitleBlock.Text = label_name;

                    (_regionRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, security } };
                    SetDropTagChecked(_regionRadio);
                    CbasControl.SetCurPath(2, "地域");

                }
                _regionMenu.IsOpen = false;
            }

        }
        #endregion
        #region 概念菜单

        /// <summary>
        /// Page buttons carry their page number as content; a click shows that page and highlights
        /// the button.
        /// </summary>
        private void IdeaButtonClick(object sender, RoutedEventArgs e)
        {
            this.GoToIndexPage(_dicIndexWrapPanel, Convert.ToInt32((sender as Button).Content));
            this.SetButtonBackground(_numPanel, (sender as Button).Content.ToString());
        }

        /// <summary>
        /// Concept menu, split into pages because the list is long. _numPanel and
        /// _dicIndexWrapPanel are replaced on each build, so page buttons and pages from an earlier
        /// build are dropped.
        /// </summary>
        HevoPopupHotKeyControl MakeIdeaMenu()
        {
            var hotKeyPopup = new HevoPopupHotKeyControl();
            _numPanel = new DockPanel();
            _dicIndexWrapPanel = new Dictionary<int, WrapPanel>();
            hotKeyPopup.PreviewKeyDownAction += MenuHotKeyHandle;

            var totalPanel = new DockPanel();
            StackPanel PanelW = new StackPanel();

            _numPanel.LastChildFill = false;

            var menuBorder = new Border()
            {
                BorderThickness = new Thickness(1),
                Child = totalPanel
            };
            menuBorder.SetBorderBrushKey(BrushKeys.L2);
            totalPanel.SetBackgroundKey(BrushKeys.F1);
            string firstIndex = "-";

            InitIdeaStocksGrid();
            var sortedStocks = _dicIdeaStocksPinyin.OrderBy(it => it.Value).ToList();

            // The page count rounds up: 150 entries give 150 / 68 = 2, plus 1 for the remainder,
            // so 3 pages; 136 entries give exactly 2.
            var wpCount = sortedStocks.Count % WRAP_PANEL_CHILDREN_COUNT == 0 ? 0 : 1;
            for (int i = 0; i < sortedStocks.Count / WRAP_PANEL_CHILDREN_COUNT + wpCount; i++)
            {

                var wp = new WrapPanel { Orientation = System.Windows.Controls.Orientation.Vertical, Height = POP_HEIGHT, MinWidth = POP_WIDTH, Margin = new Thickness(10, 10, 0, 5) };
                _dicIndexWrapPanel[i + 1] = wp;
                PanelW.Children.Add(wp);

                // Numbers run backwards as buttons are added: with 150 entries, (150 - 1) / 68 =
                // 2, so the loop gives 3, 2, 1. Each button is docked right, so the first one
                // added sits furthest right and the bar reads 1, 2, 3 from left to right.
                var numBtn = new NomalBtn
                {
                    Content = (sortedStocks.Count - 1) / WRAP_PANEL_CHILDREN_COUNT - i + 1,
                    Foreground = Brushes.White,
                    Margin = new Thickness(5, 0, 0, 3)
                };
                numBtn.SetBackgroundKey(BrushKeys.F3);
                DockPanel.SetDock(numBtn, Dock.Right);
                numBtn.Click += IdeaButtonClick;

                if (numBtn.Content.Equals("1"))
                {
                    numBtn.SetBackgroundKey(BrushKeys.T3);
                }
                _numPanel.Children.Add(numBtn);
            }

            // The hot-concept strip is docked left in the same bar; LastChildFill is off, so
            // nothing stretches.
            var dataPanel = InitDataPanel();
            DockPanel.SetDock(dataPanel, Dock.Left);
            _numPanel.Children.Add(dataPanel);

            foreach (var item in sortedStocks)
            {
                Visibility tagShow = Visibility.Hidden;
                if (firstIndex != item.Value)
                {
                    tagShow = Visibility.Visible;
                }

                // An entry's page follows from its position: position 70 goes to page 70 / 68 + 1
                // = 2.
                _dicIndexWrapPanel[sortedStocks.IndexOf(item) / WRAP_PANEL_CHILDREN_COUNT + 1].Children.Add(MakeItem(item.Value, item.Key, tagShow));
                firstIndex = item.Value;
            }

            DockPanel.SetDock(PanelW, Dock.Top);
            DockPanel.SetDock(_numPanel, Dock.Bottom); ;
            totalPanel.Children.Add(PanelW);
            totalPanel.Children.Add(_numPanel);

            hotKeyPopup.Child = menuBorder;

            return hotKeyPopup;
        }

        /// <summary>
        /// Arrow handling for the paged concept menu, working on whichever page is visible. Inside
        /// a page it moves like the index menu. At an edge it changes page through GoToIndexPage
        /// and SetButtonBackground and places focus on the new page, but never before page 1 or
        /// past the last page.
        /// </summary>
        void MenuHotKeyHandle(HotkeyEnum hotkeyEnum, object sender, KeyEventArgs e)
        {
            if (e.Key.IsArrow())
            {
                // Only the visible page counts; wrapKey is its page number, found by matching the
                // panel in _dicIndexWrapPanel.
                var wrap = (sender as Popup).FindLogicChildren<WrapPanel>().Where(q => q.Visibility == Visibility.Visible).FirstOrDefault();
                var wrapKey = _dicIndexWrapPanel.Where(q => q.Value == wrap).FirstOrDefault().Key;
                var chrildCount = wrap.Children.Count;
                var wpCanvasHeight = wrap.ActualHeight;
                var eachDockHeight = ((wrap.Children[0] as DockPanel).ActualHeight + 5);
                var dockCountInWpCanvas = wpCanvasHeight / eachDockHeight;

                var currentIndex = wrap.Children.IndexOf(current_dock);
                switch (e.Key)
                {
                    case Key.Left:
                        {
                            if (currentIndex - dockCountInWpCanvas >= 0)
                            {
                                if (currentIndex - ((int)dockCountInWpCanvas) >= chrildCount)
                                {
                                    return;
                                }
                                var leftDockPanel = wrap.Children[currentIndex - ((int)dockCountInWpCanvas)] as DockPanel;
                                MoveIndexFocus(leftDockPanel);
                            }
                            else
                            {
                                if (wrapKey > 1)
                                {
                                    GoToIndexPage(_dicIndexWrapPanel, wrapKey - 1);
                                    SetButtonBackground(_numPanel, (wrapKey - 1).ToString());

                                    wrap = (sender as Popup).FindLogicChildren<WrapPanel>().Where(q => q.Visibility == Visibility.Visible).FirstOrDefault();
                                    // Left from the first column lands at the new page's count
                                    // minus the whole-number column size plus the old index: 68
                                    // items, column size 16 and index 3 give 55.
                                    if (wrap.Children.Count >= 0 && wrap.Children.Count - ((int)dockCountInWpCanvas) + currentIndex < wrap.Children.Count && wrap.Children.Count - ((int)dockCountInWpCanvas) + currentIndex >= 0)
                                    {
                                        var leftDockPanel = wrap.Children[wrap.Children.Count - ((int)dockCountInWpCanvas) + currentIndex] as DockPanel;
                                        MoveIndexFocus(leftDockPanel);
                                    }
                                }
                            }

                        }
                        break;

                    case Key.Up:
                        {
                            if (currentIndex - 1 >= 0)
                            {
                                if (currentIndex - 1 >= chrildCount)
                                {
                                    return;
                                }
                                var leftDockPanel = wrap.Children[currentIndex - 1] as DockPanel;
                                MoveIndexFocus(leftDockPanel);

                            }
                            else
                            {
                                // Up from the first item moves to the last item of the previous
                                // page.
                                if (wrapKey > 1)
                                {
                                    GoToIndexPage(_dicIndexWrapPanel, wrapKey - 1);
                                    SetButtonBackground(_numPanel, (wrapKey - 1).ToString());

                                    wrap = (sender as Popup).FindLogicChildren<WrapPanel>().Where(q => q.Visibility == Visibility.Visible).FirstOrDefault();
                                    if (wrap.Children.Count > 0)
                                    {
                                        var leftDockPanel = wrap.Children[wrap.Children.Count - 1] as DockPanel;
                                        MoveIndexFocus(leftDockPanel);
                                    }
                                }
                            }
                        }
                        break;

                    case Key.Right:
                        {
                            if (currentIndex + dockCountInWpCanvas < chrildCount)
                            {
                                if (currentIndex + ((int)dockCountInWpCanvas) < 0)
                                {
                                    return;
                                }
                                var rightDockPanel = wrap.Children[currentIndex + (int)dockCountInWpCanvas] as DockPanel;
                                MoveIndexFocus(rightDockPanel);
                            }
                            else
                            {
                                if (wrapKey < _dicIndexWrapPanel.Count)
                                {
                                    GoToIndexPage(_dicIndexWrapPanel, wrapKey + 1);
                                    SetButtonBackground(_numPanel, (wrapKey + 1).ToString());
                                    // Taken before wrap is reassigned, so this is the old page's
                                    // item count.
                                    var wrapChildCount = wrap.Children.Count;
                                    wrap = (sender as Popup).FindLogicChildren<WrapPanel>().Where(q => q.Visibility == Visibility.Visible).FirstOrDefault();
                                    // Right from the last column lands at the column size minus
                                    // the old page's count plus the old index: column size 16, 68
                                    // items and index 60 give 8.
                                    if ((wrap.Children.Count > 0) && ((int)dockCountInWpCanvas) - wrapChildCount + currentIndex >= 0 && ((int)dockCountInWpCanvas) - wrapChildCount + currentIndex < wrap.Children.Count)
                                    {
                                        var rightDockPanel = wrap.Children[((int)dockCountInWpCanvas) - wrapChildCount + currentIndex] as DockPanel;
                                        MoveIndexFocus(rightDockPanel);
                                    }
                                }
                            }
                        }
                        break;

                    case Key.Down:
                        {
                            if (currentIndex + 1 < chrildCount)
                            {
                                if (currentIndex + 1 < 0)
                                {
                                    return;
                                }
                                var rightDockPanel = wrap.Children[currentIndex + 1] as DockPanel;
                                MoveIndexFocus(rightDockPanel);
                            }
                            else
                            {
                                // Down from the last item moves to the first item of the next
                                // page.
                                if (wrapKey < _dicIndexWrapPanel.Count)
                                {
                                    GoToIndexPage(_dicIndexWrapPanel, wrapKey + 1);
                                    SetButtonBackground(_numPanel, (wrapKey + 1).ToString());
                                    wrap = (sender as Popup).FindLogicChildren<WrapPanel>().Where(q => q.Visibility == Visibility.Visible).FirstOrDefault();
                                    if (wrap.Children.Count > 0)
                                    {
                                        var rightDockPanel = wrap.Children[0] as DockPanel;
                                        MoveIndexFocus(rightDockPanel);
                                    }
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            // Enter stores the focused concept's Security in the concept radio and checks it; the
            // popup closes in every case.
            if (e.Key == Key.Enter)
            {
                var label_name = ((current_dock.Children[1] as Label).Content).ToString();
                if (_dicIdeaSecuritys.TryGetValue(label_name, out var security))
                {
                    IdeaBtn.TitleBlock.Text = label_name;

                    (_ideaRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, security } };
                    SetDropTagChecked(_ideaRadio);
                }
                _ideaMenu.IsOpen = false;
            }
        }

        #endregion
        #region 行业股菜单

        /// <summary>
        /// Same single-page arrow handling as the index menu; Enter applies an industry pick
        /// through extra_data.
        /// </summary>
        void IndustryMenuHotKeyHandle(HotkeyEnum hotkeyEnum, object sender, KeyEventArgs e)
        {
            var popup = sender as Popup;
            if (e.Key.IsArrow())
            {
                var wp = popup.FindLogicChildren<WrapPanel>().FirstOrDefault();
                var chrildCount = wp.Children.Count;
                var wpCanvasHeight = wp.ActualHeight;
                var eachDockHeight = ((wp.Children[0] as DockPanel).ActualHeight + 5);
                var dockCountInWpCanvas = wpCanvasHeight / eachDockHeight;

                var currentIndex = wp.Children.IndexOf(current_dock);

                switch (e.Key)
                {
                    case Key.Left:
                        if (currentIndex - dockCountInWpCanvas >= 0)
                        {
                            var leftDockPanel = wp.Children[currentIndex - ((int)dockCountInWpCanvas)] as DockPanel;
                            MoveIndexFocus(leftDockPanel);
                        }
                        break;

                    case Key.Up:
                        if (currentIndex - 1 >= 0)
                        {
                            var leftDockPanel = wp.Children[currentIndex - 1] as DockPanel;
                            MoveIndexFocus(leftDockPanel);
                        }
                        break;

                    case Key.Right:
                        if (currentIndex + dockCountInWpCanvas < chrildCount)
                        {
                            var rightDockPanel = wp.Children[currentIndex + (int)dockCountInWpCanvas] as DockPanel;
                            MoveIndexFocus(rightDockPanel);
                        }
                        break;

                    case Key.Down:
                        if (currentIndex + 1 < chrildCount)
                        {
                            var rightDockPanel = wp.Children[currentIndex + 1] as DockPanel;
                            MoveIndexFocus(rightDockPanel);
                        }
                        break;

                    default:
                        break;
                }
            }
            if (e.Key == Key.Enter)
            {
                var label_name = ((current_dock.Children[1] as Label).Content).ToString();
                if (_dicIndustrySecuritys.TryGetValue(label_name, out var security))
                {
                    IndustryBtn.TitleBlock.Text = label_name;

                    (_industryRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, security } };
                    SetDropTagChecked(_industryRadio);
                }
                _industryMenu.IsOpen = false;
            }
        }

        /// <summary>
        /// Industry menu, laid out like the index menu but from the industry name table.
        /// </summary>
        HevoPopupHotKeyControl make_industry_menu()
        {
            var hotKeyPopup = new HevoPopupHotKeyControl();
            hotKeyPopup.PreviewKeyDownAction += IndustryMenuHotKeyHandle;

            var totalPanel = new StackPanel();

            WrapPanel PanelW = new WrapPanel { Orientation = System.Windows.Controls.Orientation.Vertical, Height = POP_HEIGHT, Margin = new Thickness(10, 10, 0, 5) };


            var menuBorder = new Border()
            {
                BorderThickness = new Thickness(1),
                Child = totalPanel
            };
            menuBorder.SetBorderBrushKey(BrushKeys.L2);

            totalPanel.SetBackgroundKey(BrushKeys.F1);

            string firstIndex = "-";

            InitIndustryStocksGrid();

            foreach (var item in _dicIndustryStocksPinyin.OrderBy(it => it.Value).ToList())
            {
                Visibility tagShow = Visibility.Hidden;
                if (firstIndex != item.Value)
                {
                    tagShow = Visibility.Visible;
                }
                PanelW.Children.Add(MakeItem(item.Value, item.Key, tagShow));
                firstIndex = item.Value;
            }

            totalPanel.Children.Add(PanelW);

            hotKeyPopup.Child = menuBorder;

            return hotKeyPopup;
        }
        #endregion
        #region 指标选择器
        /// <summary>
        /// The index popup is built here straight away, because its list comes from
        /// Blocks.index_stocks_list without a request. A title click opens the popup while nothing
        /// is chosen and otherwise re-applies the chosen block; the drop-down button toggles the
        /// popup.
        /// </summary>
        HevoCustomComboBox Get_index_stock_menu()
        {
            IndexBtn.MouseLeftButtonDown += IndexStockMenuMouseLeftDown;

            if (_indexMenu == null)
            {
                _indexMenu = this.make_index_menu();
            }

            _indexMenu.StaysOpen = false;
            _indexMenu.Focusable = true;
            IndexBtn.TitleBlock.MouseDown += IndexStockMenuWithIndexTitleMouseDown;
            IndexBtn.TitleBlock.MouseUp += IndexStockMenuWithIndexTitleMouseUp;
            _indexMenu.Placement = PlacementMode.Bottom;
            IndexBtn.DropDownButton.Click += IndexStockMenuWithButtonCheck;
            return IndexBtn;
        }

        /// <summary>
        /// With the default title there is nothing to apply, and the event is marked handled.
        /// Otherwise the chosen block is stored again and the radio is checked; the path is
        /// reported only when the radio was not already checked.
        /// </summary>
        private void IndexStockMenuMouseLeftDown(object sender, MouseEventArgs e)
        {
            if (IndexBtn.TitleBlock.Text.Equals("指标股"))
            {
                e.Handled = true;
            }
            else
            {
                if (_dicIndexStocksGird.TryGetValue(IndexBtn.TitleBlock.Text, out var block))
                {
                    if (_indexRadio.IsChecked.HasValue)
                    {
                        if (_indexRadio.IsChecked.Value == false)
                        {
                            CbasControl.SetCurPath(2, "指标股");
                        }
                    }

                    SetBlock(_indexRadio, block);
                    SetDropTagChecked(_indexRadio);
                }
            }
        }

        /// <summary>
        /// Applies only while nothing is chosen. Mouse down closes the popup and prepares focus,
        /// and the matching mouse up opens it, so a click on the title ends with the popup open.
        /// </summary>
        private void IndexStockMenuWithIndexTitleMouseDown(object sender, MouseEventArgs e)
        {
            _indexMenu.StaysOpen = false;
            _indexMenu.Focusable = true;
            if (IndexBtn.TitleBlock.Text.Equals("指标股"))
            {
                _indexMenu.PlacementTarget = IndexBtn;
                _indexMenu.IsOpen = false;
                SetFocus(_indexMenu, IndexBtn.TitleBlock);
            }
        }
        private void IndexStockMenuWithIndexTitleMouseUp(object sender, MouseEventArgs e)
        {
            if (IndexBtn.TitleBlock.Text.Equals("指标股"))
            {
                _indexMenu.PlacementTarget = IndexBtn;
                _indexMenu.IsOpen = true;
                SetFocus(_indexMenu, IndexBtn.TitleBlock);
            }
        }

        /// <summary>
        /// Toggles the popup from the arrow button and marks the click handled so it stops
        /// bubbling.
        /// </summary>
        private void IndexStockMenuWithButtonCheck(object sender, RoutedEventArgs e)
        {
            _indexMenu.StaysOpen = false;
            _indexMenu.Focusable = true;
            _indexMenu.PlacementTarget = IndexBtn;
            _indexMenu.HorizontalOffset = -1;
            _indexMenu.IsOpen = !_indexMenu.IsOpen;
            SetFocus(_indexMenu, IndexBtn.TitleBlock);

            e.Handled = true;
        }
        #endregion
        #region 地域股选择器
        /// <summary>
        /// Only wires events; initRegionMenuAsync builds the region popup later, once the list has
        /// loaded.
        /// </summary>
        HevoCustomComboBox Get_region_stock_menu()
        {
            RegionBtn.MouseLeftButtonDown += RegionStockMouseLeftButtonDown;
            RegionBtn.TitleBlock.MouseDown += RegionStockWithTitleMouseDown;
            RegionBtn.TitleBlock.MouseUp += RegionStockWithTitleMouseUp;
            RegionBtn.DropDownButton.Click += RegionStockWithButtonChecked;
            return RegionBtn;
        }

        /// <summary>
        /// Loads the region list, then builds the popup once if the list is non-empty. When a load
        /// is already in flight, GetRegionSecuritys returns without waiting, so the popup can still
        /// be null afterwards.
        /// </summary>
        public async Task initRegionMenuAsync()
        {
            await this.GetRegionSecuritys();

            if (_regionMenu == null && _dicRegionSecuritys.Count != 0)
            {
                _regionMenu = this.make_region_menu();
                _regionMenu.StaysOpen = false;
                _regionMenu.Focusable = true;
                _regionMenu.Placement = PlacementMode.Bottom;
            }
        }

        /// <summary>
        /// Same behaviour as IndexStockMenuMouseLeftDown, except that the list is loaded first and
        /// the pick is a Security placed in extra_data. Exceptions here are logged through
        /// APMLogger.
        /// </summary>
        private async void RegionStockMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await this.initRegionMenuAsync();

                if (RegionBtn.TitleBlock.Text.Equals("地域"))
                {
                    e.Handled = true;
                }
                else
                {
                    if (_dicRegionSecuritys.TryGetValue(RegionBtn.TitleBlock.Text, out var security))
                    {
                        if (_regionRadio.IsChecked.HasValue)
                        {
                            if (_regionRadio.IsChecked.Value == false)
                            {
                                CbasControl.SetCurPath(2, "地域");
                            }
                        }
                        (_regionRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, security } };
                        SetDropTagChecked(_regionRadio);
                    }
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.RegionStockMouseLeftButtonDown", "");
            }
        }

        private async void RegionStockWithTitleMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await this.initRegionMenuAsync();

                _regionMenu.StaysOpen = false;
                _regionMenu.Focusable = true;

                if (RegionBtn.TitleBlock.Text.Equals("地域"))
                {
                    _regionMenu.PlacementTarget = RegionBtn;
                    _regionMenu.IsOpen = false;
                    SetFocus(_regionMenu, RegionBtn.TitleBlock);
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.RegionStockWithTitleMouseDown", "");
            }
        }

        private async void RegionStockWithTitleMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await this.initRegionMenuAsync();

                // Checks for a popup that is still null, for example while the list is still
                // loading.
                if (_regionMenu != null && RegionBtn.TitleBlock.Text.Equals("地域"))
                {
                    _regionMenu.PlacementTarget = RegionBtn;
                    _regionMenu.IsOpen = true;
                    SetFocus(_regionMenu, RegionBtn.TitleBlock);
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.RegionStockWithTitleMouseUp", "");
            }
        }

        private async void RegionStockWithButtonChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                await this.initRegionMenuAsync();

                _regionMenu.StaysOpen = false;
                _regionMenu.Focusable = true;
                _regionMenu.PlacementTarget = RegionBtn;
                _regionMenu.HorizontalOffset = -1;
                _regionMenu.IsOpen = !_regionMenu.IsOpen;
                SetFocus(_regionMenu, RegionBtn.TitleBlock);

                e.Handled = true;
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.RegionStockWithButtonChecked", "");
            }
        }
        #endregion
        #region 概念股选择器

        /// <summary>
        /// Loads the concept list, then builds the paged popup once if the list is non-empty.
        /// </summary>
        public async Task initIdeaMenuAsync()
        {
            await this.GetIdeaSecuritys();

            if (_ideaMenu == null && _dicIdeaSecuritys.Count != 0)
            {
                _ideaMenu = MakeIdeaMenu();
                _ideaMenu.StaysOpen = false;
                _ideaMenu.Focusable = true;
                _ideaMenu.Placement = PlacementMode.Bottom;
            }
        }

        /// <summary>
        /// Only wires events; initIdeaMenuAsync builds the concept popup later.
        /// </summary>
        HevoCustomComboBox Get_idea_stock_menu()
        {
            IdeaBtn.MouseLeftButtonDown += IdeaStockMenuButtonDown;
            IdeaBtn.TitleBlock.MouseDown += IdeaStockMenuWithTitleMouseDown;
            IdeaBtn.TitleBlock.MouseUp += IdeaStockMenuWithTitleMouseUp;
            IdeaBtn.DropDownButton.Click += IdeaStockMenuWithButtonCheck;
            return IdeaBtn;
        }

        private async void IdeaStockMenuButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await this.initIdeaMenuAsync();

                if (IdeaBtn.TitleBlock.Text.Equals("概念"))
                {
                    e.Handled = true;
                }
                else
                {
                    if (_dicIdeaSecuritys.TryGetValue(IdeaBtn.TitleBlock.Text, out var security))
                    {
                        if (_ideaRadio.IsChecked.HasValue)
                        {
                            if (_ideaRadio.IsChecked.Value == false)
                            {
                                CbasControl.SetCurPath(2, "概念");
                            }
                        }
                        (_ideaRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, security } };
                        SetDropTagChecked(_ideaRadio);
                    }
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.IdeaStockMenuButtonDown", "");
            }
        }

        private async void IdeaStockMenuWithTitleMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await this.initIdeaMenuAsync();

                _ideaMenu.StaysOpen = false;
                _ideaMenu.Focusable = true;

                if (IdeaBtn.TitleBlock.Text.Equals("概念"))
                {
                    _ideaMenu.PlacementTarget = IdeaBtn;
                    _ideaMenu.IsOpen = false;
                    if (_ideaMenu.IsOpen)
                    {
                        StartRequest();
                    }
                    // Passing the page table and the number bar makes SetFocus show the page that
                    // holds the chosen concept and highlight that page's button.
                    SetFocus(_ideaMenu, IdeaBtn.TitleBlock, _dicIndexWrapPanel, _numPanel);
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.IdeaStockMenuWithTitleMouseDown", "");
            }
        }

        /// <summary>
        /// Not awaited. It opens only a popup that already exists, which a preceding mouse down may
        /// have built; opening also refreshes the hot-concept strip.
        /// </summary>
        private void IdeaStockMenuWithTitleMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_ideaMenu != null && IdeaBtn.TitleBlock.Text.Equals("概念"))
            {
                _ideaMenu.PlacementTarget = IdeaBtn;
                _ideaMenu.IsOpen = true;
                if (_ideaMenu.IsOpen)
                {
                    StartRequest();
                }
                SetFocus(_ideaMenu, IdeaBtn.TitleBlock, _dicIndexWrapPanel, _numPanel);
            }
        }

        /// <summary>
        /// Always opens rather than toggling, and refreshes the hot-concept strip each time.
        /// </summary>
        private async void IdeaStockMenuWithButtonCheck(object sender, RoutedEventArgs e)
        {
            try
            {
                await this.initIdeaMenuAsync();

                _ideaMenu.StaysOpen = false;
                _ideaMenu.Focusable = true;
                _ideaMenu.PlacementTarget = IdeaBtn;
                _ideaMenu.HorizontalOffset = -1;
                _ideaMenu.IsOpen = true;
                if (_ideaMenu.IsOpen)
                {
                    StartRequest();
                }
                SetFocus(_ideaMenu, IdeaBtn.TitleBlock, _dicIndexWrapPanel, _numPanel);

                e.Handled = true;
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.IdeaStockMenuWithButtonCheck", "");
            }
        }
        #endregion
        #region 行业股选择器
        /// <summary>
        /// Loads the industry list, then builds its popup once if the list is non-empty.
        /// </summary>
        public async Task initIndustryMenu()
        {
            await this.GetIndustrySecuritys();

            if (_industryMenu == null && _dicIndustrySecuritys.Count != 0)
            {
                _industryMenu = make_industry_menu();
                _industryMenu.StaysOpen = false;
                _industryMenu.Focusable = true;
                _industryMenu.Placement = PlacementMode.Bottom;
            }
        }

        /// <summary>
        /// Only wires events; initIndustryMenu builds the industry popup later.
        /// </summary>
        HevoCustomComboBox Get_industry_stock_menu()
        {
            IndustryBtn.MouseLeftButtonDown += IndustryStockMenuLeftButtonDown;
            IndustryBtn.TitleBlock.MouseDown += IndustryStockMenuWithTitleMouseDown;
            IndustryBtn.TitleBlock.MouseUp += IndustryStockMenuWithTitleMouseUp;
            IndustryBtn.DropDownButton.Click += IndustryStockMenuWithButtonCheck;
            return IndustryBtn;
        }

        private async void IndustryStockMenuLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await this.initIndustryMenu();

                if (IndustryBtn.TitleBlock.Text.Equals("行业"))
                {
                    e.Handled = true;
                }
                else
                {
                    if (_dicIndustrySecuritys.TryGetValue(IndustryBtn.TitleBlock.Text, out var security))
                    {
                        if (_industryRadio.IsChecked.HasValue)
                        {
                            if (_industryRadio.IsChecked.Value == false)
                            {
                                CbasControl.SetCurPath(2, "行业");
                            }
                        }
                        (_industryRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, security } };
                        SetDropTagChecked(_industryRadio);
                    }
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.IndustryStockMenuLeftButtonDown", "");
            }
        }

        private async void IndustryStockMenuWithTitleMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await this.initIndustryMenu();

                _industryMenu.StaysOpen = false;
                _industryMenu.Focusable = true;
                if (IndustryBtn.TitleBlock.Text.Equals("行业"))
                {
                    _industryMenu.PlacementTarget = IndustryBtn;
                    _industryMenu.IsOpen = false;
                    SetFocus(_industryMenu, IndustryBtn.TitleBlock);
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.IndustryStockMenuWithTitleMouseDown", "");
            }
        }

        private void IndustryStockMenuWithTitleMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_industryMenu != null && IndustryBtn.TitleBlock.Text.Equals("行业"))
            {
                _industryMenu.PlacementTarget = IndustryBtn;
                _industryMenu.IsOpen = true;
                SetFocus(_industryMenu, IndustryBtn.TitleBlock);
            }
        }

        /// <summary>
        /// Toggles the industry popup after making sure the list and popup exist.
        /// </summary>
        public async void IndustryStockMenuWithButtonCheck(object sender, RoutedEventArgs e)
        {
            try
            {
                await this.initIndustryMenu();

                _industryMenu.StaysOpen = false;
                _industryMenu.Focusable = true;

                _industryMenu.PlacementTarget = IndustryBtn;
                _industryMenu.HorizontalOffset = -1;
                _industryMenu.IsOpen = !_industryMenu.IsOpen;
                SetFocus(_industryMenu, IndustryBtn.TitleBlock);

                e.Handled = true;
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.IndustryStockMenuWithButtonCheck", "");
            }
        }

        #endregion

        /// <summary>
        /// Highlights and focuses the entry whose name equals the title text, or the first entry if
        /// none matches, and records its row in current_dock. Each item contributes two labels,
        /// letter then name, so odd positions are name labels; they are reset to the plain
        /// background first. For a paged menu, label position / (2 × 68) + 1 gives the page:
        /// position 150 is item 75, on page 2. Exceptions, such as one from an empty menu, are
        /// swallowed.
        /// </summary>
        public void SetFocus(Popup menu, TextBlock title, Dictionary<int, WrapPanel> dicIndexWrapPanel = null, DockPanel numPanel = null)
        {
            try
            {
                var support_stocks_dock = menu.FindLogicChildren<Label>().ToList();
                var titile_item = support_stocks_dock.Where(it => (it.Content).ToString().Equals(title.Text)).FirstOrDefault();
                support_stocks_dock.ForEach(o =>
                {
                    if (support_stocks_dock.IndexOf(o) % 2 != 0)
                        o.SetBackgroundKey(BrushKeys.F1);
                });
                if (dicIndexWrapPanel == null)
                {
                    if (titile_item == null)
                    {
                        titile_item = support_stocks_dock[1];
                        titile_item.Focusable = true;
                        titile_item.Focus();
                        current_dock = titile_item.Parent as DockPanel;
                    }
                    else
                    {
                        titile_item.Focusable = true;
                        titile_item.Focus();
                        titile_item.SetBackgroundKey(BrushKeys.T3);
                        current_dock = titile_item.Parent as DockPanel;
                    }
                }
                else
                {
                    if (titile_item == null)
                    {
                        titile_item = support_stocks_dock[1];
                        var wrap_index = support_stocks_dock.IndexOf(titile_item) / (2 * WRAP_PANEL_CHILDREN_COUNT) + 1;
                        GoToIndexPage(dicIndexWrapPanel, wrap_index);
                        if (numPanel != null)
                        {
                            SetButtonBackground(numPanel, (wrap_index).ToString());
                        }

                        titile_item.Focusable = true;
                        titile_item.Focus();
                        current_dock = titile_item.Parent as DockPanel;
                    }
                    else
                    {
                        var wrap_index = support_stocks_dock.IndexOf(titile_item) / (2 * WRAP_PANEL_CHILDREN_COUNT) + 1;
                        GoToIndexPage(dicIndexWrapPanel, wrap_index);
                        if (numPanel != null)
                        {
                            SetButtonBackground(numPanel, (wrap_index).ToString());
                        }

                        titile_item.Focusable = true;
                        titile_item.Focus();
                        titile_item.SetBackgroundKey(BrushKeys.T3);
                        current_dock = titile_item.Parent as DockPanel;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows only the page whose key equals index; an index with no page collapses all of them.
        /// </summary>
        public void GoToIndexPage(Dictionary<int, WrapPanel> dicIndexWrapPanel, int index)
        {
            foreach (var item in dicIndexWrapPanel)
            {
                if (item.Key != index)
                {
                    item.Value.Visibility = Visibility.Collapsed;
                }
                else
                {
                    item.Value.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Highlights the button whose content text equals index and resets all the others.
        /// </summary>
        public void SetButtonBackground(DockPanel buttonList, string index)
        {
            foreach (var item in buttonList.FindLogicChildren<Button>().ToList())
            {
                if (item.Content.ToString() != index)
                {
                    item.SetBackgroundKey(BrushKeys.F3);
                    item.SetForegroundKey(BrushKeys.C2);
                }
                else
                {
                    item.SetBackgroundKey(BrushKeys.T3);
                    item.SetForegroundKey(BrushKeys.C1);
                }
            }
        }

        /// <summary>
        /// Highlights and focuses the target row's name label. The previously focused label loses
        /// focus, and its LostFocus handler from MakeItem clears its highlight.
        /// </summary>
        public void MoveIndexFocus(DockPanel to_dock)
        {
            var new_dockpanel = (to_dock.Children[1] as Label);
            new_dockpanel.SetBackgroundKey(BrushKeys.T3);
            new_dockpanel.Focusable = true;
            new_dockpanel.Focus();
            current_dock = to_dock;
        }

        /// <summary>
        /// One menu row: a letter label docked left and a name label docked right, added in that
        /// order so every handler can read the name from Children[1]. The letter label is made
        /// square on Loaded by setting its width to its height.
        /// </summary>
        DockPanel MakeItem(string Tag, string Index, Visibility tagshow)
        {
            var label = new Label
            {
                Content = Tag,
                Foreground = Brushes.White,
                Visibility = tagshow,
                Padding = ThickNessHelper.zero,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 0, 10, 0)
            };
            label.Loaded += (sender, e) => { (sender as FrameworkElement).Width = (sender as FrameworkElement).ActualHeight; };
            label.SetForegroundKey(BrushKeys.C2);
            label.SetBackgroundKey(BrushKeys.T3);

            // The name label, which the keyboard and mouse handlers focus, highlight and read.
            var indexLabel = new Label { Content = Index, Name = "name", Background = Brushes.Transparent, Padding = new Thickness(4, 0, 4, 0), Margin = new Thickness(0, 0, 21, 0) };
            indexLabel.Focus();
            indexLabel.SetResourceReference(FrameworkElement.FocusVisualStyleProperty, "FocusVisual");
            // Hover leaving and focus loss both clear the highlight; MoveIndexFocus and
            // Index_label_MouseEnter set it.
            indexLabel.MouseLeave += ((sender, e) => (sender as Label)?.SetBackgroundKey(BrushKeys.Transparent));
            indexLabel.LostFocus += (sender, e) => (sender as Label)?.SetBackgroundKey(BrushKeys.Transparent);
            indexLabel.SetForegroundKey(BrushKeys.C2);
            indexLabel.MouseLeftButtonDown += Index_label_MouseLeftButtonDown;
            DockPanel.SetDock(label, Dock.Left);
            DockPanel.SetDock(indexLabel, Dock.Right);

            var dock = new DockPanel
            {
                LastChildFill = true,
            };
            dock.Children.Add(label);
            dock.Children.Add(indexLabel);
            dock.Margin = new Thickness(0, 0, 0, 5);
            indexLabel.MouseEnter += Index_label_MouseEnter;

            return dock;

        }

        private void Index_label_MouseEnter(object sender, MouseEventArgs e)
        {
            // Requires current_dock to be set, which SetFocus does when a popup opens. The old
            // row's highlight is cleared before the hovered row takes focus.
            var old_dockpanel = ((current_dock.Children[1] as Label));
            old_dockpanel.Background = Brushes.Transparent;
            (sender as Label).SetBackgroundKey(BrushKeys.T3);
            (sender as Label).Focusable = true;
            (sender as Label).Focus();
            current_dock = (sender as Label).Parent as DockPanel;
        }

        /// <summary>
        /// Shared click handler for all four menus. The name is looked up in the index, region,
        /// industry and concept tables in that order, so a name found in more than one table is
        /// treated as the first match. The matching selector takes the name as its title, its radio
        /// gets the block or Security and is checked, and its popup closes.
        /// </summary>
        private void Index_label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var name = ((sender as Label).Content).ToString();

            if (_dicIndexStocksGird.TryGetValue(name, out var block))
            {
                IndexBtn.TitleBlock.Text = name;
                SetBlock(_indexRadio, block);
                SetDropTagChecked(_indexRadio);
                _indexMenu.IsOpen = false;
                CbasControl.SetCurPath(2, "指标股");
            }
            else if (_dicRegionSecuritys.TryGetValue(name, out var security))
            {
                RegionBtn.TitleBlock.Text = name;
                (_regionRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, security } };
                SetDropTagChecked(_regionRadio);
                _regionMenu.IsOpen = false;
                CbasControl.SetCurPath(2, "地域");
            }
            else if (_dicIndustrySecuritys.TryGetValue(name, out security))
            {
                IndustryBtn.TitleBlock.Text = name;
                (_industryRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, security } };
                SetDropTagChecked(_industryRadio);
                _industryMenu.IsOpen = false;
                CbasControl.SetCurPath(2, "行业");
            }
            else if (_dicIdeaSecuritys.TryGetValue(name, out security))
            {
                IdeaBtn.TitleBlock.Text = name;

                (_ideaRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, security } };
                SetDropTagChecked(_ideaRadio);
                _ideaMenu.IsOpen = false;
                CbasControl.SetCurPath(2, "概念");
            }
        }

        /// <summary>
        /// Loads the concept list once. While an earlier request is still running, it returns at
        /// once without waiting, so the caller sees whatever the table holds, possibly nothing.
        /// Each row maps its security_name value to its Security; ToDictionary throws if two rows
        /// share a name. A null or empty reply leaves the table empty, so the next call requests
        /// again.
        /// </summary>
        private async Task GetIdeaSecuritys()
        {
            if (_ideaTask != null && !_ideaTask.IsCompleted)
            {
                return;
            }
            if (_dicIdeaSecuritys.Count == 0)
            {
                var sortArgs = new SortArgs(0, 0, SortOrder.DESC, QuoteFields.security_name);
                _ideaTask = DataCenterWrap.RequestSortedCollectionV2(Blocks.gn_index_bk.id, sortArgs);
                var data = new SortedCollectionReplyData(await _ideaTask, sortArgs, true);

                if (data.SortSecurityAndFieldValue != null && data.SortSecurityAndFieldValue.Count != 0)
                {
                    _dicIdeaSecuritys = data.SortSecurityAndFieldValue.ToDictionary(it => it.Value.ValueAsString(), it => it.Key);
                }
            }
        }

        /// <summary>
        /// Same as GetIdeaSecuritys, for the industry list.
        /// </summary>
        private async Task GetIndustrySecuritys()
        {
            if (_industryTask != null && !_industryTask.IsCompleted)
            {
                return;
            }
            if (_dicIndustrySecuritys.Count == 0)
            {
                var sortArgs = new SortArgs(0, 0, SortOrder.DESC, QuoteFields.security_name);
                _industryTask = DataCenterWrap.RequestSortedCollectionV2(Blocks.hy_index_bk.id, sortArgs);
                var data = new SortedCollectionReplyData(await _industryTask, sortArgs, true);
                if (data.SortSecurityAndFieldValue != null && data.SortSecurityAndFieldValue.Count != 0)
                {
                    _dicIndustrySecuritys = data.SortSecurityAndFieldValue.ToDictionary(it => it.Value.ValueAsString(), it => it.Key);
                }
            }
        }

        /// <summary>
        /// Same as GetIdeaSecuritys, for the region list.
        /// </summary>
        private async Task GetRegionSecuritys()
        {
            if (_regionTask != null && !_regionTask.IsCompleted)
            {
                return;
            }
            if (_dicRegionSecuritys.Count == 0)
            {
                var sortArgs = new SortArgs(0, 0, SortOrder.DESC, QuoteFields.security_name);
                _regionTask = DataCenterWrap.RequestSortedCollectionV2(Blocks.dy_index_bk.id, sortArgs);
                var data = new SortedCollectionReplyData(await _regionTask, sortArgs, true);

                if (data.SortSecurityAndFieldValue != null && data.SortSecurityAndFieldValue.Count != 0)
                {
                    _dicRegionSecuritys = data.SortSecurityAndFieldValue.ToDictionary(it => it.Value.ValueAsString(), it => it.Key);
                }
            }

        }

        /// <summary>
        /// Requests in flight; the Get*Securitys methods check them so that a second request is not
        /// started while one is running.
        /// </summary>
        private Task<DataResponseV2> _industryTask;
        private Task<DataResponseV2> _regionTask;
        private Task<DataResponseV2> _ideaTask;

        /// <summary>
        /// Entry point for navigation from elsewhere. The A-share content is built first, because
        /// the selector radios and buttons exist only there. From a block list, the target is
        /// matched by security code; from a market page, by block name and the category in the
        /// first extra parameter; otherwise the code picks a sub-selection. Exceptions are logged.
        /// </summary>
        public async void ChangePageShowTab(KeyboardElfResultCastArgs args)
        {
            try
            {
                if (args != null)
                {
                    if (!this._contentDic.ContainsKey(_itemAShares))
                        MakeASharesContent();

                    var code = args.NewSecurity.Code.ToString();

                    KeyValuePair<string, Security> defalue = new KeyValuePair<string, Security>();
                    KeyValuePair<string, Security> ideaSecurity = new KeyValuePair<string, Security>();
                    KeyValuePair<string, Security> industrySecurity = new KeyValuePair<string, Security>();

                    if (args.FromType == WhereFromType.BlockList)
                    {
                        // All three lists are awaited together, but a list whose request is
                        // already running is not waited for.
                        await Task.WhenAll(GetIdeaSecuritys(), GetRegionSecuritys(), GetIndustrySecuritys());

                        defalue = _dicRegionSecuritys.FirstOrDefault(item => item.Value.Code == args.NewSecurity.Code);
                        ideaSecurity = _dicIdeaSecuritys.FirstOrDefault(item => item.Value.Code == args.NewSecurity.Code);
                        industrySecurity = _dicIndustrySecuritys.FirstOrDefault(item => item.Value.Code == args.NewSecurity.Code);

                        // A region match takes precedence over a concept match, and a concept
                        // match over an industry match.
                        if (defalue.Key != null)
                        {
                            _headerMain.SetTargetTabItem("Product.HsA");

                            InitRegionStocksGrid();
                            (_regionRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, defalue.Value } };
                            SetDropTagChecked(_regionRadio);
                            RegionBtn.TitleBlock.Text = defalue.Key;
                        }
                        else if (ideaSecurity.Key != null)
                        {
                            _headerMain.SetTargetTabItem("Product.HsA");
                            InitIdeaStocksGrid();
                            (_ideaRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, ideaSecurity.Value } };
                            SetDropTagChecked(_ideaRadio);
                            IdeaBtn.TitleBlock.Text = ideaSecurity.Key;
                        }
                        else if (industrySecurity.Key != null)
                        {
                            _headerMain.SetTargetTabItem("Product.HsA");
                            InitIndustryStocksGrid();
                            (_industryRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, industrySecurity.Value } };
                            SetDropTagChecked(_industryRadio);
                            IndustryBtn.TitleBlock.Text = industrySecurity.Key;
                        }
                    }
                    else if (args.FromType == WhereFromType.MarketPage)
                    {
                        await Task.WhenAll(GetIdeaSecuritys(), GetRegionSecuritys(), GetIndustrySecuritys());

                        defalue = _dicRegionSecuritys.FirstOrDefault(item => item.Key == args.BlockID.name);
                        ideaSecurity = _dicIdeaSecuritys.FirstOrDefault(item => item.Key == args.BlockID.name);
                        industrySecurity = _dicIndustrySecuritys.FirstOrDefault(item => item.Key == args.BlockID.name);
                        // An empty ExtraParams gives a null value, whose cast to Category throws;
                        // the exception is logged by the catch below.
                        var item = args.ExtraParams.FirstOrDefault();
                        var type = (Category)item.Value;
                        if (type == Category.Idea)
                        {
                            var hsa_tab = this._headerMain.SetTargetTabItem("Product.HsA");

                            if (ideaSecurity.Key != null)
                            {
                                InitRegionStocksGrid();
                                (_ideaRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, ideaSecurity.Value } };
                            }
                            SetDropTagChecked(_ideaRadio);
                            // Hands the navigation arguments to every IBelongsLocation inside the
                            // A-share content.
                            var items = _contentDic[hsa_tab].FindLogicChildren<IBelongsLocation>();
                            foreach (var result in items)
                            {
                                result.DealLocation(args);
                            }
                            IdeaBtn.TitleBlock.Text = args.BlockID.name;
                        }
                        else if (type == Category.Industry)
                        {
                            var hsa_tab = this._headerMain.SetTargetTabItem("Product.HsA");
                            if (industrySecurity.Key != null)
                            {
                                InitRegionStocksGrid();
                                (_industryRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, industrySecurity.Value } };
                            }
                            _industryRadio.IsChecked = true;
                            var items = _contentDic[hsa_tab].FindLogicChildren<IBelongsLocation>();
                            foreach (var result in items)
                            {
                                result.DealLocation(args);
                            }
                            IndustryBtn.TitleBlock.Text = args.BlockID.name;
                        }
                        else if (type == Category.Region)
                        {
                            var hsa_tab = this._headerMain.SetTargetTabItem("Product.HsA");
                            if (defalue.Key != null)
                            {
                                InitRegionStocksGrid();
                                (_regionRadio.Tag as BarCommandInfo).extra_data = new Dictionary<ExtraDataType, object> { { ExtraDataType.security, defalue.Value } };
                            }
                            _regionRadio.IsChecked = true;
                            var items = _contentDic[hsa_tab].FindLogicChildren<IBelongsLocation>();
                            foreach (var result in items)
                            {
                                result.DealLocation(args);
                            }
                            RegionBtn.TitleBlock.Text = args.BlockID.name;
                        }
                    }
                    else
                    {
                        // Codes 1 and 3 select Product.HA and Product.SA on the A-share tab. Codes
                        // 60, 61 and 63 select Product.HsA, Product.HA and Product.SA and reset
                        // sorting to rise percentage descending. Code 94 opens the hot-block tab;
                        // any other code does nothing.
                        switch (code)
                        {
                            case "1":
                                this.SetPageBlock("Product.HsA", "Product.HA");
                                break;
                            case "3":
                                this.SetPageBlock("Product.HsA", "Product.SA");
                                break;
                            case "60":
                                this.SetPageBlock("Product.HsA", "Product.HsA");
                                this.ReSort("Product.HsA");
                                break;
                            case "61":
                                this.SetPageBlock("Product.HsA", "Product.HA");
                                this.ReSort("Product.HsA");
                                break;
                            case "63":
                                this.SetPageBlock("Product.HsA", "Product.SA");
                                this.ReSort("Product.HsA");
                                break;
                            case "94":
                                _headerMain.SetTargetTabItem("Product.HotBlock");
                                break;
                            default: break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "ChinaMarketPage.ChangePageShowTab", "");
            }
        }

        /// <summary>
        /// Switches to the tab and resets every IBoardTypeSettable to rise percentage descending.
        /// Then it assigns each IBlockSettable's block back to itself, so the setter runs again
        /// with the current block.
        /// </summary>
        private void ReSort(string tabitemNamekey)
        {
            var with_a_share = this._headerMain.SetTargetTabItem(tabitemNamekey);
            if (with_a_share != null && this._contentDic.ContainsKey(with_a_share))
            {
                foreach (var item in _contentDic[with_a_share].FindLogicChildren<IBoardTypeSettable>())
                {
                    item.SetDefaultFields(QuoteFields.rise_percentage, SortOrder.DESC);
                }
                foreach (var item in _contentDic[with_a_share].FindLogicChildren<IBlockSettable>())
                {
                    var block = item.block;
                    item.block = block;
                }
            }
        }

        /// <summary>
        /// Writes the block into the radio's BarCommandInfo; a radio without a Tag is left alone.
        /// </summary>
        public void SetBlock(HevoTag button, Block block)
        {
            if (button.Tag == null)
                return;
            (button.Tag as BarCommandInfo).block = block;
        }

        /// <summary>
        /// Switches to the tab and selects the named button on each bar inside it; nothing is
        /// selected if the tab has no content entry.
        /// </summary>
        public void SetPageBlock(string tabitemNamekey, string thirdBarNamekey)
        {
            var with_a_share = this._headerMain.SetTargetTabItem(tabitemNamekey);
            if (with_a_share != null && this._contentDic.ContainsKey(with_a_share))
            {
                foreach (var item in _contentDic[with_a_share].FindLogicChildren<BlockThirdBar>())
                {
                    item?.SetTargetHevoThirdTag(thirdBarNamekey);
                }
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The explicit cast requires the info widget to implement IDisposable; ?. skips the call
        /// only when the field is null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ((IDisposable)_InfosWidget)?.Dispose();
        }

        /// <summary>
        /// Disposes through the shared overload and tells the runtime that no finalizer call is
        /// needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private delegate Popup getmenu();
    }
}
