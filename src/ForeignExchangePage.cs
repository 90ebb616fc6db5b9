/*
 * Builds a foreign-exchange quote page. A row of three tabs sits on top, with a list area on the
 * left and two stacked charts on the right that the user can hide, resize and restore. The
 * constructor builds the tabs, then the chart column, then the two-column split, because the split
 * reads the chart width that tab setup loads from the window's layout store. Each tab's security
 * grid is created on its first selection and shown by collapsing the others. The chart column's
 * hidden flag and pixel width are stored under "ControlVisibityStatus" and "ForeignExchangedWidth"
 * and re-applied when the page becomes visible.
 */
using Flight.Base;
using Hevo.BusinessModule;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Hevo.UI.Theming;
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

namespace Product.FuturePro
{
    internal class ForeignExchangePage : UserControl
    {

        #region define

        /// <summary>
        /// Two rows: the tab header sized to its content, and the split layout filling the rest.
        /// </summary>
        Grid _mainGrid = new Grid();
        /// <summary>
        /// Holds the three rate tabs and, on its right, the button that hides or shows the charts.
        /// </summary>
        private WidgetContainer _headerMain = new WidgetContainer() { HeaderDefualtVisibility = Visibility.Visible };
        /// <summary>
        /// Shows the left-panel geometry while the charts are hidden and the right-panel geometry
        /// while they are shown.
        /// </summary>
        HevoSwitchIcon _rightCollapsedButton;
        TabItem _baseExchangeRate;
        TabItem _crossRate;
        TabItem _reverseRate;    //反向汇率
        /// <summary>
        /// Every lazily created security grid is added to this one grid, stacked in the same cell,
        /// and only the selected tab's grid is left visible.
        /// </summary>
        Grid _containerMain = new Grid();
        FrameworkElement _baseExchangeRateContent;
        FrameworkElement _crossRateContent; //交叉汇率
        FrameworkElement _reverseRateContent;
        /// <summary>
        /// Every grid created so far, in creation order; SetContentVisible walks this list to show
        /// one grid and collapse the rest.
        /// </summary>
        List<FrameworkElement> _contentList = new List<FrameworkElement>();
        LayoutWindow _ownerWindow;
        /// <summary>
        /// Applied to the chart column only while the charts are shown; a hidden column gets a zero
        /// minimum so it can collapse fully.
        /// </summary>
        private double _defaultMinWidth = 300;
        /// <summary>
        /// Width of the chart column, starting as a star weight against the list's 100. It is
        /// overwritten by the stored pixel width and then by the live width whenever the column resizes.
        /// </summary>
        private GridLength _rightDefaultLength = new GridLength(400, GridUnitType.Star);
        /// <summary>
        /// Used as the chart column width while the charts are hidden.
        /// </summary>
        private GridLength _zeroLength = new GridLength(0, GridUnitType.Star);
        Widget _trendChart;
        Widget _candleChart;
        Grid _rightChartGrid = new Grid();
        /// <summary>
        /// The tab last reported to navigation, so reselecting the same tab sends nothing.
        /// </summary>
        TabItem _lastSelectItem;
        /// <summary>
        /// Column index 2 of this layouter is the column the page treats as the chart column
        /// throughout.
        /// </summary>
        FuturesLayout _layouter = new FuturesLayout();

        const string _leftImage = "GeometryGroup.LeftPanel";
        const string _rightImage = "GeometryGroup.RightPanel";

        #endregion

        public ForeignExchangePage()
            : this(LayoutWindowManager.PrimaryWindow)
        {
        }

        public ForeignExchangePage(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;

            // Must run before MakeLayouter, because it replaces _rightDefaultLength with the
            // stored pixel width that MakeLayouter puts on the chart column.
            InitTabItems();

            MakeChartGroup();

            MakeLayouter(_containerMain, _rightChartGrid);
            _mainGrid.AddRows(GridLength.Auto, new GridLength(1, GridUnitType.Star));

            _mainGrid.AddChild(_headerMain, 0, 0);
            _mainGrid.AddChild(new ModuleGroupContentControl(_layouter), 0, 1);

            Content = _mainGrid;

            // Attached before SelectedIndex is set below, so that a restored selection that
            // changes the tab goes through the handler and creates that tab's grid.
            _headerMain.SelectionChanged += Main_tab_SelectionChanged;

            this.IsVisibleChanged += ForeignExchangePage_IsVisibleChanged;


            byte firstTabIndex;
            // A missing value, a non-numeric one, or one outside the byte range fails to parse and
            // leaves 0, which selects the first tab.
            byte.TryParse(_ownerWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.ForeignExchangePage)), out firstTabIndex);
            // An index past the three tabs falls back to 0; for example a stored "5" selects the
            // base-rate tab and a stored "2" selects the reverse-rate tab.
            _headerMain.SelectedIndex = firstTabIndex >= _headerMain.Items.Count ? 0 : firstTabIndex;
        }

        private void InitTabItems()
        {
            // "true" means the charts were hidden, so the icon starts on the left-panel geometry,
            // matching what the visibility handler shows for that state.
            if (_ownerWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") ==
                "true")
                _rightCollapsedButton = new HevoSwitchIcon(_leftImage,
                _rightImage, useHandCursor: true);
            else
                _rightCollapsedButton = new HevoSwitchIcon(_rightImage,
                    _leftImage, useHandCursor: true);
            _headerMain.InnerTab.RightSettingContent = _rightCollapsedButton;
            _rightCollapsedButton.MouseLeftButtonDown += RightButton_MouseLeftButtonDown;
            var width = _ownerWindow.FuturePageLayoutManagerInstance.GetValue("ForeignExchangedWidth");
            // A non-numeric stored width parses to 0 and gives a zero-width column. A stored
            // value is always written from a non-zero width with "F0", so it is normally a whole
            // number.
            if (width != string.Empty)
            {
                int widthInt = 0;
                int.TryParse(width, out widthInt);
                _rightDefaultLength = new GridLength(widthInt, GridUnitType.Pixel);
            }
            // The stored selected-tab index relies on this order: base, cross, then reverse.
            _baseExchangeRate = _headerMain.add_tag_and_item("Product.BaseExchangeRate");//基础汇率
            _crossRate = _headerMain.add_tag_and_item("Product.CrossRate");//交叉汇率
            _reverseRate = _headerMain.add_tag_and_item("Product.ReverseRate");//反向汇率
        }

        /// <summary>
        /// Two equal star rows, with the trend chart on top and the candle chart below; both charts
        /// use the same chart bus type and differ only in display settings.
        /// </summary>
        private void MakeChartGroup()
        {
            _rightChartGrid.AddRow(new GridLength(10, GridUnitType.Star));
            _rightChartGrid.AddRow(new GridLength(10, GridUnitType.Star));
            _trendChart = MainChartGroup.CreateMainChartGroup(_ownerWindow, WidgetGroups.InLayout,
            CustomChartDisplaySettings.SmallChart1, "", ChartGroupBusType.ForeignExchangeChart );
            _candleChart = MainChartGroup.CreateMainChartGroup(_ownerWindow, WidgetGroups.InLayout,
            CustomChartDisplaySettings.SmallChart2, "", ChartGroupBusType.ForeignExchangeChart);

            _rightChartGrid.AddChild(_trendChart, 0, 0);
            _rightChartGrid.AddChild(_candleChart, 0, 1);
        }

        private void MakeLayouter(Grid wid, Grid chartGrid)
        {
            // The list gets a weight of 100 stars and the chart column gets _rightDefaultLength,
            // which is either the star default or the stored pixel width.
            var childs = _layouter.DivideToChilds(Dock.Left, new GridLength(100, GridUnitType.Star),
                _rightDefaultLength);
            var _leftLayouter = childs[0];
            var _rightLayouter = childs[1];

            // Applies the stored hidden flag at build time, with the same settings the toggle
            // button and the visibility handler use.
            if (_ownerWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") ==
                "true")
            {
                _rightChartGrid.Visibility = Visibility.Collapsed;
                _layouter.ColumnDefinitions[2].MinWidth = 0;
                _layouter.ColumnDefinitions[2].Width = _zeroLength;
                _layouter.IsDragEnabled = false;
            }
            else
            {
                _rightChartGrid.Visibility = Visibility.Visible;
                _layouter.ColumnDefinitions[2].MinWidth = _defaultMinWidth;
                _layouter.ColumnDefinitions[2].Width = _rightDefaultLength;
                _layouter.IsDragEnabled = true;
            }
            this.SizeChanged += (sender, e) =>
            {
                // 不知道为什么每次打开窗口设置的最大宽度都维持在第一次打开时的宽度，所以需要动态设置宽度
                _layouter.ColumnDefinitions[2].MaxWidth = _layouter.ActualWidth / 2;
            };
            _layouter.ChildCell_1.SizeChanged += (sender, e) =>
            {
                var width = _layouter.ColumnDefinitions[2].ActualWidth;
                // Zero is skipped, so collapsing the column does not overwrite the saved width; a
                // width of 437.6 is stored as "438".
                if (width != 0)
                {
                    _ownerWindow.FuturePageLayoutManagerInstance.SetValue("ForeignExchangedWidth", width.ToString("F0"));
                    // The pixel width is kept as a pixel length so the column is restored at the
                    // same size.
                    _rightDefaultLength = new GridLength(width, GridUnitType.Pixel);
                }
            };
            // The list container goes to the left child and the chart grid to the right child.
            _leftLayouter.SetContent(wid);
            _rightLayouter.SetContent(chartGrid);

        }
        private void Main_tab_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Navigation reporting and persistence of the selected index happen only while the
            // page is visible, but grid creation below runs either way.
            if (IsVisible)
            {
                if (_lastSelectItem == null || _lastSelectItem != _headerMain.SelectedItem)
                {
                    CbasControl.CBASSendNavigation(_headerMain.SelectedItem);
                }

                _lastSelectItem = _headerMain.SelectedItem as TabItem;

                // Saves the selected tab's index under this page's index; the constructor reads it
                // back.
                _ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.ForeignExchangePage),
                    _headerMain.Items.IndexOf(_headerMain.SelectedItem));
            }
            if (_baseExchangeRate.IsSelected)
            {
                if (_baseExchangeRateContent == null)
                {
                    // The three tab models differ only in quote block and display name; all sort
                    // by full code, ascending.
                    var model = new SecurityGridModel()
                    {
                        ReqBlock = Blocks.basic_foregin_exchange,
                        BoardType = board_type.forign_exchange,
                        SortField = QuoteFields.full_code,
                        SortOrder = Hevo.Core.SortOrder.Ascending,
                        GridDisplayName = Blocks.basic_foregin_exchange.name,
                        IsSupportLocateSecurity = true,
                        WidgetGroupType = WidgetGroupType.Card,
                        IsSupportColumnSet = true
                    };
                    // The new grid joins both the container and the shared list before
                    // SetContentVisible, or it would not be made visible.
                    _baseExchangeRateContent = SecurityGridHelper.CreateSecurityGridByType(model);
                    _containerMain.Children.Add(_baseExchangeRateContent);
                    _contentList.Add(_baseExchangeRateContent);
                }
                SetContentVisible(_baseExchangeRateContent);
            }
            else if (_crossRate.IsSelected)
            {
                if (_crossRateContent == null)
                {
                    var model = new SecurityGridModel()
                    {
                        ReqBlock = Blocks.cross_foregin_exchange,
                        BoardType = board_type.forign_exchange,
                        SortField = QuoteFields.full_code,
                        SortOrder = Hevo.Core.SortOrder.Ascending,
                        GridDisplayName = Blocks.cross_foregin_exchange.name,
                        IsSupportLocateSecurity = true,
                        WidgetGroupType = WidgetGroupType.Card,
                        IsSupportColumnSet = true
                    };
                    _crossRateContent = SecurityGridHelper.CreateSecurityGridByType(model);
                    _containerMain.Children.Add(_crossRateContent);
                    _contentList.Add(_crossRateContent);
                }
                SetContentVisible(_crossRateContent);
            }
            else if (_reverseRate.IsSelected)
            {
                if (_reverseRateContent == null)
                {
                    var model = new SecurityGridModel()
                    {
                        ReqBlock = Blocks.reverse_foregin_exchange,
                        BoardType = board_type.forign_exchange,
                        SortField = QuoteFields.full_code,
                        SortOrder = Hevo.Core.SortOrder.Ascending,
                        GridDisplayName = Blocks.reverse_foregin_exchange.name,
                        IsSupportLocateSecurity = true,
                        WidgetGroupType = WidgetGroupType.Card,
                        IsSupportColumnSet = true
                    };
                    _reverseRateContent = SecurityGridHelper.CreateSecurityGridByType(model);
                    _containerMain.Children.Add(_reverseRateContent);
                    _contentList.Add(_reverseRateContent);
                }
                SetContentVisible(_reverseRateContent);
            }
        }


        private void ForeignExchangePage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only becoming visible acts here; hiding the page changes nothing.
            if (((bool)e.NewValue) == true)
            {
                if (_ownerWindow.FuturePageLayoutManagerInstance.GetValue("ControlVisibityStatus") ==
                "true")
                {
                    _rightCollapsedButton.SwitchToGeometry(_leftImage);
                    _layouter.ColumnDefinitions[2].MinWidth = 0;
                    _layouter.ColumnDefinitions[2].Width = _zeroLength;
                    _layouter.IsDragEnabled = false;
                    _rightChartGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    _rightCollapsedButton.SwitchToGeometry(_rightImage);
                    _layouter.ColumnDefinitions[2].MinWidth = _defaultMinWidth;
                    _layouter.ColumnDefinitions[2].Width = _rightDefaultLength;
                    _layouter.IsDragEnabled = true;
                    _rightChartGrid.Visibility = Visibility.Visible;
                }
            }
        }

        private void RightButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The stored flag is the old visibility, so "true" is saved when the charts are being
            // hidden, which matches the meaning of "true" everywhere else here.
            var isVisiable = _rightChartGrid.IsVisible;
            _rightChartGrid.Visibility = isVisiable ? Visibility.Collapsed : Visibility.Visible;
            _ownerWindow.FuturePageLayoutManagerInstance.SetValue("ControlVisibityStatus", isVisiable.ToString().ToLower());
            if (isVisiable)
            {
                _layouter.ColumnDefinitions[2].MinWidth = 0;
                _layouter.ColumnDefinitions[2].Width = _zeroLength;
                _layouter.IsDragEnabled = false;
            }
            else
            {
                // Reshowing uses the last width the column had while visible, as saved by the
                // child cell's size handler.
                _layouter.ColumnDefinitions[2].MinWidth = _defaultMinWidth;
                _layouter.ColumnDefinitions[2].Width = _rightDefaultLength;
                _layouter.IsDragEnabled = true;
            }
        }
        /// <summary>
        /// Shows the given element and collapses every other created grid; an element not in the
        /// list leaves all of them collapsed.
        /// </summary>
        private void SetContentVisible(FrameworkElement frameworkElement)
        {
            foreach (var bUIElement in _contentList)
            {
                bUIElement.Visibility = frameworkElement == bUIElement ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
