/*
 * Builds a futures arbitrage page: a tabbed header above a two-column layout whose left side holds
 * one lazily built quote panel per tab and whose right side stacks two chart groups. Selecting a
 * header tab runs Main_tab_SelectionChanged, which refreshes that tab's third-level bar, creates
 * the tab's panel on first use, registers it in _contentDic and shows only that panel. Bar radio
 * changes come back through RadioThirdChanged, which finds the panel through the bar's
 * TargetTabItem and reloads its grids. The right panel's collapsed state and width, and the
 * selected tab, are saved through the owner window's layout manager and window config, and are
 * applied again whenever the page becomes visible. MarketChanged clears arbitrage data and
 * rebuilds the current tab, but skips calls that come less than an hour after the last accepted
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Hevo.Core;
using Hevo.Interface;
using Hevo.UI;
using Hevo.Sdk;
using Hevo.Util;
using Hevo.BusinessModule;
using Ths.Sdk;
using Hevo.UI.Controls;
using Hevo.Sdk.ModuleModel;
using Hevo.CompositeControl;
using Flight.Base;

namespace Product.FuturePro
{
    /// <summary>
    /// Page control that also receives market change notices through IMarketChanged; every handler
    /// here runs against fields shared across tabs, so the tab, bar and content fields must stay in
    /// step.
    /// </summary>
    public class ArbitragePage : UserControl, IMarketChanged
    {
        /// <summary>
        /// Toggle icon in the header's right setting area; clicking it collapses or restores the
        /// right chart column.
        /// </summary>
        private HevoSwitchIcon _rightCollapsedButton;
        /// <summary>
        /// Width given to the right column when it is shown; 400 pixels unless a stored width or a
        /// later live resize replaces it.
        /// </summary>
        private GridLength _rightDefaultLength = new GridLength(400);
        /// <summary>
        /// Width used for the right column while it is collapsed.
        /// </summary>
        private GridLength _zeroLength = new GridLength(0);
        // 期货主布局器
        private FuturesLayout _futureLayouter;
        // 右侧图表
        private Grid _rightChartGrid = new Grid();
        /// <summary>
        /// Upper chart in the right panel, created with the SmallChart1 settings.
        /// </summary>
        private MainChartGroup _trendChart;
        /// <summary>
        /// Lower chart in the right panel, created with the SmallChart2 settings.
        /// </summary>
        private MainChartGroup _candleChart;
        /// <summary>
        /// Every third-level bar that has been wrapped into a content panel, added in the order
        /// tabs are first opened.
        /// </summary>
        private List<BlockThirdBar> _barList = new List<BlockThirdBar>();
        /// <summary>
        /// Minimum width the right column keeps while it is shown; it is lowered to 0 when the
        /// column is collapsed so the column can reach zero width.
        /// </summary>
        double _defaultMinWidth = 300;

        // 界面元素
        private Grid _mainGrid = new Grid();
        // main_header
        private WidgetContainer _headerMain = new WidgetContainer(false)
                                              {
                                                  HeaderDefualtVisibility = Visibility.Visible,
                                              };

        // 合约、多空价差、做价滑盘
        private Grid _containerMain = new Grid();
        /// <summary>
        /// Tab handled by the last selection pass; Main_tab_SelectionChanged compares against it to
        /// skip repeat work, and MarketChanged sets it to null to force a rebuild.
        /// </summary>
        private TabItem _lastSelectItem;
        
        // 最顶级菜单元素
        private TabItem _zstlItem;
        /// <summary>
        /// Header tabs, filled by InitTabItems; _diytlItem stays null when DiyArbitrageHelper
        /// reports the custom quote feature as disabled.
        /// </summary>
        private TabItem _dstlItem;
        private TabItem _gqtlItem;
        private TabItem _diytlItem;
        
        // 菜单只包含了行情
        private FrameworkElement _ZSTLContent;
        /// <summary>
        /// Per-tab panels stay null until their tab is first selected, then are kept for reuse.
        /// </summary>
        private FrameworkElement _DSTLContent;
        private FrameworkElement _GQTLContent;
        
        // 行情+ 自定义公式区域
        private FrameworkElement _DiyTLContent;
        
        // 菜单栏二级
        private BlockThirdBar _zstlBar;
        /// <summary>
        /// Per-tab third-level bars, each linked back to its tab through TargetTabItem.
        /// </summary>
        private BlockThirdBar _dstlBar;
        private BlockThirdBar _gqtlBar;
        private BlockThirdBar _diyTlBar;
        
        
        /// <summary>
        /// Geometry keys passed to HevoSwitchIcon; the icon shows _leftDrawing while the right
        /// column is collapsed and _rightDrawing while it is shown.
        /// </summary>
        private readonly string _leftDrawing = "GeometryGroup.LeftPanel";
        private readonly string _rightDrawing = "GeometryGroup.RightPanel";
        
        // 菜单和内容关系
        private Dictionary<TabItem, FrameworkElement> _contentDic = new Dictionary<TabItem, FrameworkElement>();
        
        /// <summary>
        /// Owner window that supplies the layout manager, window config and chart ownership.
        /// </summary>
        private LayoutWindow _ownerParentWindow;

        /// <summary>
        /// Builds the whole page at construction; nothing is deferred except the per-tab panels.
        /// </summary>
        public ArbitragePage(LayoutWindow ownerWindow)
        {
            _ownerParentWindow = ownerWindow;
            // Tabs must exist before the layout and the selection restore run, which InitContent
            // orders itself.
            InitContent();
        }

        /// <summary>
        /// 初始化内容
        /// </summary>
        void InitContent()
        {
            // Tabs are created first because InitTabItems may replace _rightDefaultLength, which
            // MakeLayouter then reads.
            InitTabItems();
            MakeChartGroup();

            // The layout puts the main grid container on the left and the chart grid on the right.
            _futureLayouter = MakeLayouter(_containerMain, _rightChartGrid);
            // Header takes its natural height in row 0 and the layout fills the rest in row 1.
            _mainGrid.AddRows(GridLength.Auto, new GridLength(1, GridUnitType.Star));
            _mainGrid.AddChild(_headerMain, 0, 0);
            _mainGrid.AddChild(new ModuleGroupContentControl(_futureLayouter), 0, 1);
            this.Content = _mainGrid;

            // The handler is attached before SelectedIndex is set below, so setting the index
            // builds the first visible panel.
            _headerMain.SelectionChanged += Main_tab_SelectionChanged;
            IsVisibleChanged += ArbitragePage_IsVisibleChanged;
            // The saved tab index is read as text; a value that does not parse leaves the index at
            // 0.
            int selectTagIndex = 0;
            int.TryParse(_ownerParentWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.ArbitragePage)), out selectTagIndex);
            // The tip flag counts as shown only when the stored text equals "True", ignoring case.
            bool hasDisplayedAddDiyArbitrageTip = TitleBarUserConfigManagement.instance.GetValue(TitleBarUserConfigManagement.ShowedAddDiyArbitrageTip).Equals("True", StringComparison.OrdinalIgnoreCase);
            if (!hasDisplayedAddDiyArbitrageTip)
            {
                // Until the tip has been shown, the last tab is selected instead of the saved one;
                // that is the custom tab when it was added, otherwise the third tab.
                selectTagIndex = _headerMain.Items.Count - 1;
            }           
            // Out-of-range indexes fall back to the first tab; for example, a saved index of 5
            // with 4 tabs selects index 0.
            _headerMain.SelectedIndex = selectTagIndex < _headerMain.Items.Count ? selectTagIndex : 0;
        }

        void InitTabItems()
        {
            // A stored "true" means the right column was left collapsed, so the icon starts with
            // the left geometry.
            if (_ownerParentWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") == "true")
            {
               
                _rightCollapsedButton = new HevoSwitchIcon(_leftDrawing, _rightDrawing, null, true);

            }
            else
            {
                _rightCollapsedButton = new HevoSwitchIcon(_rightDrawing, _leftDrawing, null, true);
            }
            // The toggle sits in the header's right setting area, next to the tabs.
            _headerMain.InnerTab.RightSettingContent = _rightCollapsedButton;
            _rightCollapsedButton.MouseLeftButtonDown += RightButton_MouseLeftButtonDown;
            // Restores the last saved right-column width; for example, "450" gives a 450-pixel
            // column.
            string strRightWidth = _ownerParentWindow.FuturePageLayoutManagerInstance.GetValue("FutureMarketWidth");
            if (strRightWidth != string.Empty)
            {
                int width = 0;
                // Failed parsing leaves width at 0.
                int.TryParse(strRightWidth, out width);
                _rightDefaultLength = new GridLength(width, GridUnitType.Pixel);
            }
            // Three tabs are always added in this order; the fourth is added only when the custom
            // arbitrage quote feature is enabled, so tab count is 3 or 4.
            _zstlItem = _headerMain.add_tag_and_item("Product.ZsArbitrage", null, null);
            _dstlItem = _headerMain.add_tag_and_item("Product.DsArbitrage", null, null);
            _gqtlItem = _headerMain.add_tag_and_item("Product.GqArbitrage", null, null);
            if (DiyArbitrageHelper.IsArbitrageQuoteEnable())
            {
                _diytlItem = _headerMain.add_tag_and_item("Product.DiyArbitrage", null, null);
            }
        }

        void MakeChartGroup()
        {
            // Two equal star rows, so the two charts split the right panel's height evenly.
            _rightChartGrid.AddRow(new GridLength(10, GridUnitType.Star));
            _rightChartGrid.AddRow(new GridLength(10, GridUnitType.Star));

            _trendChart = MainChartGroup.CreateMainChartGroup(_ownerParentWindow, Hevo.Interface.WidgetGroups.InLayout, Hevo.Interface.CustomChartDisplaySettings.SmallChart1, "", ChartGroupBusType.TLZHT);
            _candleChart = MainChartGroup.CreateMainChartGroup(_ownerParentWindow, Hevo.Interface.WidgetGroups.InLayout, Hevo.Interface.CustomChartDisplaySettings.SmallChart2, "", ChartGroupBusType.TLZHT);
            
            // Same column/row argument order as the main grid, so the trend chart goes above the
            // candle chart.
            _rightChartGrid.AddChild(_trendChart, 0, 0);
            _rightChartGrid.AddChild(_candleChart, 0, 1);
        }

        FuturesLayout MakeLayouter(Grid wid, Grid chartGrid)
        {
            FuturesLayout layout = new FuturesLayout();
            // Left child takes all remaining width; the right child starts at _rightDefaultLength.
            List<FuturesLayout> childrens = layout.DivideToChilds(Dock.Left, new GridLength(100, GridUnitType.Star), _rightDefaultLength);
            FuturesLayout leftPanel = childrens[0];
            FuturesLayout rightPanel = childrens[1];

            // Applies the stored collapsed state before first display;
            // ArbitragePage_IsVisibleChanged and the toggle repeat the same three column settings.
            if (_ownerParentWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") == "true")
            {
                _rightChartGrid.Visibility = Visibility.Collapsed;
                // MinWidth must drop to 0 first, otherwise the 300 minimum would keep the column
                // from shrinking to zero.
                layout.ColumnDefinitions[2].MinWidth = 0;
                layout.ColumnDefinitions[2].Width = _zeroLength;
                // Dragging is turned off so the collapsed column cannot be dragged open without
                // the toggle.
                layout.IsDragEnabled = false;

            }
            else
            {
                _rightChartGrid.Visibility = Visibility.Visible;
                layout.ColumnDefinitions[2].MinWidth = _defaultMinWidth;
                layout.ColumnDefinitions[2].Width = _rightDefaultLength;
                layout.IsDragEnabled = true;
            }
            
            

            // Caps the right column at half the layout width; for example, a 1200-pixel layout
            // limits it to 600 pixels.
            this.SizeChanged += (sender, e) =>
            {
                layout.ColumnDefinitions[2].MaxWidth = layout.ActualWidth / 2;
            };

            // Records the live right-column width whenever the left cell resizes, so drags are
            // saved and later restores reuse them.
            layout.ChildCell_1.SizeChanged += (sender, e) =>
            {
                double width = layout.ColumnDefinitions[2].ActualWidth;
                // Zero widths are skipped so collapsing never overwrites the saved width; 412.6
                // would be stored as "413".
                if (width > 0)
                {
                    _ownerParentWindow.FuturePageLayoutManagerInstance.SetValue("FutureMarketWidth", width.ToString("F0"));
                    _rightDefaultLength = new GridLength(width, GridUnitType.Pixel);
                }
            };
            
            leftPanel.SetContent(wid);
            rightPanel.SetContent(chartGrid);
            return layout;
        }

        /// <summary>
        /// 创建一个第三层菜单bar
        /// </summary>
        /// <returns></returns>
        BlockThirdBar CreateBlockThirdBar()
        {
            // Every bar raises RadioThirdChanged, which finds the tab through the bar's
            // TargetTabItem.
            BlockThirdBar bar = new BlockThirdBar();
            bar.RadioChanged += RadioThirdChanged;
            return bar;
        }

        /// <summary>
        /// 包装一个第三层菜单+具体行情
        /// </summary>
        /// <param name="bar"></param>
        /// <param name="ment"></param>
        /// <returns></returns>
        DockPanel MakePanel(BlockThirdBar bar, UIElement ment)
        {
            // LastChildFill makes the quote control, added last, fill the height below the bar.
            DockPanel panel = new DockPanel()
            {
                LastChildFill = true
            };
            panel.Margin = new Thickness(0, 0, 0, 0);
            panel.AddChild(bar, Dock.Top);
            panel.AddChild(ment, Dock.Top);
            return panel;
        }

        /// <summary>
        /// Shows the given panel and collapses every other registered panel; all panels share
        /// _containerMain, so this is how tabs switch.
        /// </summary>
        void SetContentVisible(FrameworkElement frameworkElement)
        {
            foreach (var item in _contentDic)
            {
                item.Value.Visibility = (frameworkElement == item.Value) ? Visibility.Visible : Visibility.Collapsed;
            }
            
        }
        /// <summary>
        /// Handles header tab changes and rebuild requests from MarketChanged, where sender and
        /// args are null and are not read.
        /// </summary>
        async void Main_tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reselecting the same tab does nothing. Any call made while the current tab is still
            // recorded as the last selection returns here.
            if (_lastSelectItem == _headerMain.SelectedItem)
            {
                return;
            }
            // Recorded before any await, so a repeat event for the same tab returns early while
            // the update is still running.
            _lastSelectItem = _headerMain.SelectedItem as TabItem;
            // Navigation and the saved tab index are updated only while the page is visible, so
            // selections made during construction or while hidden are not recorded.
            if (this.IsVisible)
            {
                Ths.Sdk.CbasControl.CBASSendNavigation(_headerMain.SelectedItem, true);
                _ownerParentWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.ArbitragePage), _headerMain.SelectedIndex);
            }

            // Each branch refreshes its bar from the market block on every selection, builds the
            // panel only once, then shows it.
            if (_zstlItem.IsSelected)
            {
                // The bar is created before the panel so the awaited update below can fill it on
                // first selection.
                if (_zstlBar == null)
                {
                    _zstlBar = CreateBlockThirdBar();
                }

                // Awaited before the panel is built, so the grid is created after the bar's items
                // are in place.
                await PageThridTagHelper.UpdateFutureGridByMarketBlock(_zstlBar, Blocks.ZSTL, _ownerParentWindow, _headerMain, true);

                if (_ZSTLContent == null)
                {
                    // The three exchange tabs use the same grid settings and differ only in
                    // display name and block kind.
                    SecurityGridModel zjgmodel = new SecurityGridModel()
                    {
                        ReqBlock = Blocks.local_securities,
                        IsSupportOrderMenuItem = true,
                        BoardType = Hevo.Sdk.board_type.ZSSG,
                        SortField = QuoteFields.original_code,
                        SortOrder = SortOrder.Asc,
                        GridDisplayName = "郑商套利",
                        IsSupportColumnSet = true
                    };

                    // Grid changes feed both the shared code-change handler and
                    // OnArbitrageGridSelectionChanged, which acts only when a kind query armed it.
                    var zsswg = SecurityGridHelper.CreateSecurityGridByType(zjgmodel);
                    (zsswg as IChangeCodeNotify).SendProcessMessage += FutureHelper.HandleSecurityGridSelectionChanged;
                    
                    (zsswg as ISecurityGridSelectionInterface).SecuritySelectionChanged += OnArbitrageGridSelectionChanged;
 
                    // Links the bar back to its tab so RadioThirdChanged can find this panel in
                    // _contentDic.
                    _zstlBar.TargetTabItem = _zstlItem;
                    _ZSTLContent = MakePanel(_zstlBar, zsswg);
                    _containerMain.Children.Add(_ZSTLContent);
                    // Registration makes the panel visible to SetContentVisible and
                    // RadioThirdChanged; a second Add for the same tab would throw, which the null
                    // check above prevents.
                    _contentDic.Add(_zstlItem, _ZSTLContent);
                    _barList.Add(_zstlBar);
                    (zsswg as ISecurityGrid).OutSetLocalSecurities(PageThridTagHelper.GetArbitrageByKind(Blocks.ZSTL, ""));
                    // Runs after the grid has its initial securities, with kind "" passed to
                    // GetArbitrageByKind.
                    PageThridTagHelper.InitCheckStatu(_zstlBar, _ownerParentWindow, _headerMain, PageNames.ArbitragePage);
                }

                // Shows this tab's panel and collapses all others.
                SetContentVisible(_ZSTLContent);
            }
            else if (_dstlItem.IsSelected)
            {
                if (_dstlBar == null)
                {
                    _dstlBar = CreateBlockThirdBar();
                }

                await PageThridTagHelper.UpdateFutureGridByMarketBlock(_dstlBar, Blocks.DSTL, _ownerParentWindow, _headerMain, true);

                if (_DSTLContent == null)
                {
                    SecurityGridModel securityGridMol = new SecurityGridModel()
                    {
                        ReqBlock = Blocks.local_securities,
                        IsSupportOrderMenuItem = true,
                        BoardType = Hevo.Sdk.board_type.ZSSG,
                        SortField = QuoteFields.original_code,
                        SortOrder = SortOrder.Asc,
                        GridDisplayName = "大商套利",
                        IsSupportColumnSet = true
                    };

                    var grid = SecurityGridHelper.CreateSecurityGridByType(securityGridMol);
                    (grid as IChangeCodeNotify).SendProcessMessage += FutureHelper.HandleSecurityGridSelectionChanged;

                    (grid as ISecurityGridSelectionInterface).SecuritySelectionChanged += OnArbitrageGridSelectionChanged;
                    
                    _dstlBar.TargetTabItem = _dstlItem;
                    _DSTLContent = MakePanel(_dstlBar, grid);
                    _containerMain.Children.Add(_DSTLContent);
                    _contentDic.Add(_dstlItem, _DSTLContent);
                    _barList.Add(_dstlBar);

                    (grid as ISecurityGrid).OutSetLocalSecurities(PageThridTagHelper.GetArbitrageByKind(Blocks.DSTL, ""));
                    PageThridTagHelper.InitCheckStatu(_dstlBar, _ownerParentWindow, _headerMain, PageNames.ArbitragePage);
                }

                SetContentVisible(_DSTLContent);
            }
            else if (_gqtlItem.IsSelected)
            {
                if (_gqtlBar == null)
                {
                    _gqtlBar = CreateBlockThirdBar();
                }

                await PageThridTagHelper.UpdateFutureGridByMarketBlock(_gqtlBar, Blocks.GQTL, _ownerParentWindow, _headerMain, true);

                if (_GQTLContent == null)
                {
                    SecurityGridModel securityGridMol = new SecurityGridModel()
                    {
                        ReqBlock = Blocks.local_securities,
                        IsSupportOrderMenuItem = true,
                        BoardType = Hevo.Sdk.board_type.ZSSG,
                        SortField = QuoteFields.original_code,
                        SortOrder = SortOrder.Asc,
                        GridDisplayName = "广期套利",
                        IsSupportColumnSet = true
                    };

                    var grid = SecurityGridHelper.CreateSecurityGridByType(securityGridMol);
                    (grid as IChangeCodeNotify).SendProcessMessage += FutureHelper.HandleSecurityGridSelectionChanged;

                    (grid as ISecurityGridSelectionInterface).SecuritySelectionChanged += OnArbitrageGridSelectionChanged;
                    
                    _gqtlBar.TargetTabItem = _gqtlItem;
                    _GQTLContent = MakePanel(_gqtlBar, grid);
                    _containerMain.Children.Add(_GQTLContent);
                    _contentDic.Add(_gqtlItem, _GQTLContent);
                    _barList.Add(_gqtlBar);
                    (grid as ISecurityGrid).OutSetLocalSecurities(PageThridTagHelper.GetArbitrageByKind(Blocks.GQTL, ""));
                    PageThridTagHelper.InitCheckStatu(_gqtlBar, _ownerParentWindow, _headerMain, PageNames.ArbitragePage);
                }

                SetContentVisible(_GQTLContent);
            }
            else if (_diytlItem.IsSelected)
            {
                // The custom tab skips the market block update and builds its bar together with
                // the panel on first selection.
                if (_DiyTLContent == null)
                {
                    _diyTlBar = CreateBlockThirdBar();
                    // The custom grid control is created with true and gets no initial security
                    // list from this page.
                    var diyArbitrageGridNagtive = new DiyArbitrageGridControl(true);
                    _diyTlBar.TargetTabItem = _diytlItem;
                    _DiyTLContent = MakePanel(_diyTlBar, diyArbitrageGridNagtive);
                    _containerMain.Children.Add(_DiyTLContent);
                    _contentDic.Add(_diytlItem, _DiyTLContent);
                    _barList.Add(_diyTlBar);
                }
                SetContentVisible(_DiyTLContent);
            }

        }
        /// <summary>
        /// Set by a kind query and consumed by the next grid selection change.
        /// </summary>
        bool _needLinkSelectedArbitrageAfterTagChanged;
        /// <summary>
        /// Handles third-level bar commands for the panel tied to the sending bar; the finally
        /// block saves the selected tab and bar location for every command, including early returns
        /// inside try.
        /// </summary>
        async void RadioThirdChanged(object sender, BarEventArgs e)
        {            
            BarEventArgs bea = e;
            TabItem tab = (sender as BlockThirdBar).TargetTabItem;
            // Bars whose tab has no registered panel are ignored, and nothing is saved for them.
            if (tab == null || !_contentDic.ContainsKey(tab))
                return;
            FrameworkElement frameElement = _contentDic[tab];

            try
            {
                // Stays bad unless a command supplies a block to load; a bad block ends the method
                // after the switch.
                Block resBlock = Blocks.bad;
                switch (bea.type)
                {
                    // A plain block query falls through to the reload loop below.
                    case BlockBarCommand.query:
                        {
                            resBlock = bea.block;
                            break;
                        }
                    // Passes the new security from extra_data to every IBelongsLocation child
                    // instead of reloading the block.
                    case BlockBarCommand.modify_code_shift:
                        {
                            resBlock = bea.block;
                            KeyboardElfResultCastArgs arg = new KeyboardElfResultCastArgs
                            {
                                BlockID = bea.block,
                                NewSecurity = (Security)bea.extra_data[ExtraDataType.DNQ],
                                FromType = WhereFromType.SecurityBar_Touch_PhantomPanel
                            };
                            foreach (var child in frameElement.FindLogicChildren<IBelongsLocation>())
                            {
                                child.DealLocation(arg);
                            }

                            // Returns so the shared reload below is skipped.
                            return;
                        }
                    // Gather commands are ignored here.
                    case BlockBarCommand.stock_gather:
                        {
                            return;
                        }
                    case BlockBarCommand.extra_customized_arbitrage_query:
                    {
                        Block block = bea.block;
                        // The kind arrives as a string in extra_data under the same key used for
                        // the security above.
                        string kind = (string)bea.extra_data[ExtraDataType.DNQ];
                        List<Security> arbitrages = PageThridTagHelper.GetArbitrageByKind(block, kind);
                        // Arms the selection hook only when the kind has arbitrages, so an empty
                        // result leaves the next selection unlinked.
                        _needLinkSelectedArbitrageAfterTagChanged = arbitrages.Any();
                        foreach (ISecurityGrid child in frameElement.FindLogicChildren<ISecurityGrid>())
                        {
                            (child as ISecurityGridSelectionInterface).NeedAutoSelectWhenDataLoaded();
                            // Each grid is first told to auto-select once data loads, then given
                            // the list; resBlock stays bad, so no block request follows.
                            child.OutSetLocalSecurities(arbitrages);
                        }

                        break;
                    }
                }
                if (resBlock.IsBad)
                    return;

                // Every grid in the panel is renamed to the block name and reloaded from that
                // block.
                foreach (var grid in frameElement.FindLogicChildren<ISecurityGrid>())
                {
                    if (grid == null)
                        continue;
                    grid.DisplayName = resBlock.name;                   
                    grid.RequestBlockSecurities(resBlock);
                }
            }
            finally
            {
                // The index is taken from Items, which matches SelectedIndex when the selected
                // item is a tab.
                int index = _headerMain.Items.IndexOf(_headerMain.SelectedItem);
                _ownerParentWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.ArbitragePage), index, e.LocationIndex);
            }
        }
        /// <summary>
        /// 套利表格上选中的行发生变化时会触发这个方法
        /// </summary>
        private void OnArbitrageGridSelectionChanged(object sender, EventArgs e)
        {
            // Runs only after a kind query armed it; the flag clears before the checks, so one
            // armed query links at most one selection.
            if (!_needLinkSelectedArbitrageAfterTagChanged)
            {
                return;
            }
            _needLinkSelectedArbitrageAfterTagChanged = false;

            var iSecurityGridSelectionInterface = sender as ISecurityGridSelectionInterface;
            if(iSecurityGridSelectionInterface != null && iSecurityGridSelectionInterface.SelectedSecurities != null && iSecurityGridSelectionInterface.SelectedSecurities.Count > 0)
            {
                // Only the first selected security is forwarded.
                var selectedSecurity = iSecurityGridSelectionInterface.SelectedSecurities[0];
                if (!Security.IsNullOrBad(selectedSecurity))
                {
                    // Forwarded with a null second argument, through the same handler the grid's
                    // SendProcessMessage already uses.
                    FutureHelper.HandleSecurityGridSelectionChanged(selectedSecurity, null);
                }
            }
            
        }
        /// <summary>
        /// Applies the stored collapsed state each time the page is shown, so the layout matches
        /// the value saved in the window's layout manager.
        /// </summary>
        async private void ArbitragePage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                // The merged-positions guide is offered when the arbitrage page is shown; it shows once.
                _ = Dispatcher.BeginInvoke(() => TipWindow.TradeMergeModeTipManager.Instance.TryShowMergePositionGuide(ProductClass.Arbitrage));
                if (_ownerParentWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") == "true")
                {
                    // Icon, column widths, dragging and visibility are all set together so they
                    // never disagree.
                    _rightCollapsedButton.SwitchToGeometry(_leftDrawing);

                    _futureLayouter.ColumnDefinitions[2].MinWidth = 0;
                    _futureLayouter.ColumnDefinitions[2].Width = _zeroLength;
                    _futureLayouter.IsDragEnabled = false;
                    _rightChartGrid.Visibility = Visibility.Collapsed;

                }
                else
                {
                    _rightCollapsedButton.SwitchToGeometry(_rightDrawing);

                    _futureLayouter.ColumnDefinitions[2].MinWidth = _defaultMinWidth;
                    // Restores the last recorded nonzero width, not the initial 400.
                    _futureLayouter.ColumnDefinitions[2].Width = _rightDefaultLength;
                    _futureLayouter.IsDragEnabled = true;
                    _rightChartGrid.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Toggles the right column and saves the new state; the saved text is "true" when the
        /// click collapses the column.
        /// </summary>
        void RightButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsVisible is read before the change and decides the direction of the toggle.
            bool isVisible = _rightChartGrid.IsVisible;
            _rightChartGrid.Visibility = isVisible ? Visibility.Collapsed : Visibility.Visible;
            // The bool becomes lowercase "true" or "false", matching the "true" comparisons
            // elsewhere.
            _ownerParentWindow.FuturePageLayoutManagerInstance.SetValue("ControlVisibityStatus", isVisible.ToString().ToLower());

            if (isVisible)
            {
                _futureLayouter.ColumnDefinitions[2].MinWidth = 0;
                _futureLayouter.ColumnDefinitions[2].Width = _zeroLength;
                _futureLayouter.IsDragEnabled = false;
            }
            else
            {

                _futureLayouter.ColumnDefinitions[2].MinWidth = _defaultMinWidth;
                _futureLayouter.ColumnDefinitions[2].Width = _rightDefaultLength;
                _futureLayouter.IsDragEnabled = true;
            }
        }
        /// <summary>
        /// Time of the last accepted market change; it starts at DateTime.MinValue, so the first
        /// qualifying call always passes.
        /// </summary>
        DateTime _PreviewMarketChangedTime;
        /// <summary>
        /// Accepts only two-character market codes found at index 1 of the ShangHaiFutures market's
        /// string form, then rate-limits the rebuild.
        /// </summary>
        public void MarketChanged(string market)
        {
            if (market.Length != 2)
                return;
            if (Markets.ShangHaiFutures.ToString().IndexOf(market) != 1)
                return;
            DateTime now = DateTime.Now;
            var ts = now.Subtract(_PreviewMarketChangedTime);
            int days = ts.Days;
            // Whole hours elapsed; for example, 0 days 0 hours 45 minutes gives 0 and returns,
            // while 1 hour 5 minutes proceeds.
            if (days * 24 + ts.Hours < 1)
                return;
            _PreviewMarketChangedTime = now;
            // Cached arbitrage data is cleared before the rebuild so the update fetches it again.
            PageThridTagHelper.ClearArbitrageData();

            // Runs synchronously on the UI thread because the rebuild touches controls.
            Application.Current.Dispatcher.Invoke((() =>
            {
                // Clearing the last selection defeats the same-tab check, so the current tab's bar
                // refreshes again.
                _lastSelectItem = null;
                Main_tab_SelectionChanged(null, null);
            }));
        }
    }
}
