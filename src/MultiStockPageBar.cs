/*
 * Builds the toolbar of a multi-security chart page in code: a return label, the current page
 * title, layout and indicator buttons, a period panel, K-line, draw-line and chart tool icons, and
 * a collapsible draw-line strip beneath them. Most user actions become a MultiStockNotifyEventArgs
 * raised through NotifyEventHandler, so the hosting page does the chart work while the bar
 * persists chosen states in the MultiStockConfig it was given. Period selections flow from the
 * period panel into OnPeriodChanged, which notifies the host, stores the choice and passes it to
 * LinkageManager unless SetPeriodLink is applying a period from another chart. The constructor
 * subscribes to application-wide console and config events, and Dispose detaches them again.
 */
using Flight.API;
using Flight.Base;
using Hevo.BusinessModule;
using Hevo.Cbas;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using Ths.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WPF = System.Windows;

namespace Product.FuturePro
{
    /// <summary>
    /// Takes part in period linkage, registering with LinkageManager on its first load, and
    /// subscribes to application-wide events until disposed. The host listens to NotifyEventHandler
    /// and pushes state back through the public Set* methods.
    /// </summary>
    public class MultiStockPageBar : UserControl, IDisposable, IChartPeriodLinkage
    {
        /// <summary>
        /// Fixed prefix placed before the page name in _tbkCurrentPage; assigned once in the
        /// constructor.
        /// </summary>
        private readonly string _headName;
        /// <summary>
        /// Per-page settings store; the bar writes keys such as CurrentPeriod, PageName,
        /// ShowRightModule and the indicator key lists into it as the user changes them.
        /// </summary>
        private readonly MultiStockConfig _configManage;
        /// <summary>
        /// Current grid dimensions; the host may set them and Layout_layoutchanged updates them.
        /// BtnLayoutChange_Click seeds the layout selector from these values each time it opens.
        /// </summary>
        public int RowCount { get; set; }
        public int ColCount { get; set; }

        /// <summary>
        /// Single outlet to the host page. NotifyEventType names the action, and the runtime type
        /// of EventMessage depends on it: a Period, a bool, a List&lt;int&gt;, a string, a
        /// MutiStockPeriodChangeArgs, or nothing for paging and zoom.
        /// </summary>
        public event Action<EventArgs> NotifyEventHandler;

        private LayoutWindow _ownerWindow;
        /// <summary>
        /// True only while SetPeriodLink applies a period received through linkage; OnPeriodChanged
        /// checks it so that period is not passed back to LinkageManager.
        /// </summary>
        private bool _isSetPeriodLink;
        private bool _isChangingPeriod;
        /// <summary>
        /// Set in the constructor and cleared by the first Loaded event, so the bar registers with
        /// period linkage once even if it is loaded again later.
        /// </summary>
        private bool _isFirstLoaded;
        public List<string> PeriodLists;

        private Border _borderMain;
        private DockPanel _dpMain;
        private DockPanel _dpTools;
        private HevoIcon _iconReturn;
        private Label _lblReturn;
        private ShowTipTextBlock _tbkCurrentPage;
        private Button _btnLayoutChange;
        private HevoIcon _iconLayout;
        private layoutSelector layout;
        private Popup _popLayout;
        private Button _btnIndexManager;
        private HevoIcon _iconIndex;
        private PeriodPanel _plPeriod;
        private StackPanel _spnTools;
        private StackPanel _spnKLineTools;
        private HevoIcon _iconReSet;
        private HevoIcon _iconZoomOut;
        private HevoIcon _iconZoomIn;
        private HevoIcon _iconPageUp;
        private HevoIcon _iconPageDown;
        private StackPanel _spnDrawLineTools;
        private HevoIcon _iconDrawLine;
        private HevoIcon _iconDrawLineWarn;
        private HevoIcon _iconDrawLineOrder;
        private StackPanel _spnChartTools;
        private HevoIcon _iconChartLink;
        private HevoIcon _iconChartShow;
        private HevoIcon _iconChartSetting;
        private ChartLinkagePopup _chartLinkPopup;
        private IndicatorSelectorPopup _indicatorSelectorPopup;
        private ContextMenu _optionContextMenu;
        private MultipleSelectMenuItem _riseFallInfoMenuItem;
        private MultipleSelectMenuItem _rightModuleMenuItem;
        private MultipleSelectMenuItem _mainIndicatorInforMenuItem;
        private MultipleSelectMenuItem _crossFloatMenuItem;
        private MultipleSelectMenuItem _candleTimeBeltMenuItem;
        private Border _borderDrawLine;
        private DockPanel _dpDrawLine;
        private UIElement _drawlineControl;

        public IndicatorSelectorPopup IndicatorSelectorPopup
        {
            get
            {
                // Created lazily on first access, so the three handlers are attached exactly once;
                // every use in this class goes through the property rather than the field.
                if (_indicatorSelectorPopup is null)
                {
                    _indicatorSelectorPopup = new IndicatorSelectorPopup(_configManage);
                    _indicatorSelectorPopup.PlacementTarget = _btnIndexManager;
                    _indicatorSelectorPopup.IndicatorSelectedChanged += OnIndicatorSelectedChanged;
                    _indicatorSelectorPopup.CandleIndicatorKeysChanged += OnCandleIndicatorKeysChanged;
                    // Closing the popup is what persists the shown indicator key lists; see
                    // IndicatorSelectorPopup_Closed.
                    _indicatorSelectorPopup.Closed += IndicatorSelectorPopup_Closed;
                }
                return _indicatorSelectorPopup;
            }
        }

        public MultiStockPageBar(LayoutWindow ownerWindow, MultiStockConfig configManage)
        {
            _ownerWindow = ownerWindow;
            _configManage = configManage;
            _headName = "多品种同列 | ";
            _isFirstLoaded = true;

            _borderMain = new Border { BorderThickness = new Thickness(0, 1, 0, 1) };
            _borderMain.SetBorderBrushKey(BrushKeys.L2);
            _dpMain = new DockPanel();
            _dpTools = new DockPanel { VerticalAlignment = VerticalAlignment.Center };
            _dpTools.SetBackgroundKey(BrushKeys.F3);
            _iconReturn = new HevoIcon("DrawingGroup.Quit");
            _lblReturn = new Label { Margin = new Thickness(6, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center, Padding = new Thickness(5, 0, 5, 0) };
            _tbkCurrentPage = new ShowTipTextBlock { Width = 140, VerticalAlignment = VerticalAlignment.Center, Padding = new Thickness(6, 0, 6, 0) };
            _btnLayoutChange = new Button { Margin = new Thickness(6, 2, 6, 2) };
            _iconLayout = new HevoIcon("DrawingGroup.MuiltiStock") { SizePattern = IconSizePattern.Large };
            // With StaysOpen false the layout popup closes when a click lands outside it, so
            // Layout_layoutchanged only has to close it after a selection.
            _popLayout = new Popup { StaysOpen = false };
            _btnIndexManager = new Button { Margin = new Thickness(6, 2, 6, 2) };
            _iconIndex = new HevoIcon("DrawingGroup.TitleTrangle");
            _spnTools = new StackPanel { Orientation = Orientation.Horizontal };
            _spnKLineTools = new StackPanel { Orientation = Orientation.Horizontal };
            // Tool icons share one 14x14 look from MakeToolIcon; the tooltip given here is the
            // base label, and UpdateToolTipText later appends hotkey text to the draw-line icons.
            _iconReSet = MakeToolIcon("DrawingGroup.Refresh", "复原");
            _iconZoomOut = MakeToolIcon("DrawingGroup.ZoomOut", "缩小");
            _iconZoomIn = MakeToolIcon("DrawingGroup.ZoomIn", "放大");
            _iconPageUp = MakeToolIcon("DrawingGroup.PageUp", "上一页");
            _iconPageDown = MakeToolIcon("DrawingGroup.PageDown", "下一页");
            _spnDrawLineTools = new StackPanel { Orientation = Orientation.Horizontal };
            _iconDrawLine = MakeToolIcon("DrawingGroup.Drawline", "画线");
            _iconDrawLineWarn = MakeToolIcon("DrawingGroup.WarningLine", "画线预警");
            _iconDrawLineOrder = MakeToolIcon("DrawingGroup.TradeDrawline", "画线下单");
            _spnChartTools = new StackPanel { Orientation = Orientation.Horizontal };
            _iconChartLink = MakeToolIcon("DrawingGroup.ChartLink", "图表联动");
            _iconChartShow = MakeToolIcon("DrawingGroup.ChartShow", "显示设置");
            _iconChartSetting = MakeToolIcon("GeometryGroup.SysSetting.Settings", "图表设置");
            _optionContextMenu = new ContextMenu();
            _borderDrawLine = new Border { Height = 22, BorderThickness = new Thickness(1, 2, 1, 0) };
            _dpDrawLine = new DockPanel { LastChildFill = false, VerticalAlignment = VerticalAlignment.Center };

            // InitView must run before the hookups below because it is what creates _plPeriod;
            // subscribing first would dereference a null field.
            InitView();

            _plPeriod.Period_SelectionChanged += OnPeriodChanged;
            _lblReturn.MouseDown += LblReturn_MouseDown;
            _btnLayoutChange.Click += BtnLayoutChange_Click;
            _btnIndexManager.Click += BtnIndexManager_Click;
            _iconReSet.MouseLeftButtonUp += IconRecover_MouseLeftButtonUp;
            _iconZoomOut.MouseLeftButtonUp += IconZoomOut_MouseLeftButtonUp;
            _iconZoomIn.MouseLeftButtonUp += IconZoomIn_MouseLeftButtonUp;
            _iconPageUp.MouseLeftButtonUp += IconPageUp_MouseLeftButtonUp;
            _iconPageDown.MouseLeftButtonUp += IconPageDown_MouseLeftButtonUp;
            _iconDrawLine.MouseLeftButtonUp += IconDrawLine_MouseLeftButtonUp;
            _iconDrawLineWarn.MouseLeftButtonUp += IconDrawLineWarn_MouseLeftButtonUp;
            _iconDrawLineOrder.MouseLeftButtonUp += IconDrawLineOrder_MouseLeftButtonUp;
            _iconChartLink.MouseLeftButtonUp += IconChartLink_MouseLeftButtonUp;
            _iconChartShow.MouseLeftButtonUp += IconChartShow_MouseLeftButtonUp;
            _iconChartSetting.MouseLeftButtonUp += IconChartSetting_MouseLeftButtonUp;
            // Visibility changes re-read the persisted draw-line strip state, and Loaded handles
            // the one-time linkage registration.
            IsVisibleChanged += MultiStockPageBar_IsVisibleChanged;
            Loaded += MultiStockPageBar_Loaded;

            // Removed again in Dispose(bool).
            AppService.ConsoleEvent.NotifyTradeLine += ConsoleEvents_NotifyTradeLine;
            AppService.ConsoleEvent.ChangeHotKeyExplain += UpdateToolTipWhenChange;
            // Subscribes with the method group SetCrossFloatState so Dispose(bool) can unsubscribe
            // with an equal delegate; this keeps the cross-float menu item in step when the
            // setting changes elsewhere.
            AppService.ConfigAccessor.Subscribe<ChartShowConfig, CrossFloat>(s => s.CrossFloat, SetCrossFloatState);
            AppService.ConsoleEvent.ShowCandleTimeDeltHandler += ShowCandleTimeDelt;
        }

        /// <summary>
        /// Builds a 14x14 icon with 5-unit side margins; the key selects the drawing resource and
        /// the tooltip is only the initial text.
        /// </summary>
        private static HevoIcon MakeToolIcon(string key, string toolTip)
        {
            return new HevoIcon(key)
            {
                ToolTip = toolTip,
                Width = 14,
                Height = 14,
                Margin = new Thickness(5, 0, 5, 0),
                VerticalContentAlignment = VerticalAlignment.Center
            };
        }

        #region InitView
        private void InitView()
        {
            // _borderMain wraps _dpMain, which stacks the tools row and then the draw-line strip
            // at the top. In the tools row, left-docked items appear in the order added, the
            // right-docked _spnTools holds the icon groups, and _plPeriod, added last, takes the
            // remaining width because a DockPanel fills its last child by default.
            this._borderMain.Child = this._dpMain;

            _lblReturn.Content = _iconReturn;

            _dpMain.AddChild(_dpTools, Dock.Top);
            _dpMain.AddChild(_borderDrawLine, Dock.Top);

            _dpTools.AddChild(_lblReturn, Dock.Left);
            _dpTools.AddChild(_tbkCurrentPage, Dock.Left);
            _dpTools.AddChild(_btnLayoutChange, Dock.Left);
            _dpTools.AddChild(_btnIndexManager, Dock.Left); ;

            // Each button's content is a small DockPanel holding a caption label and an icon,
            // sized with the smaller font resource.
            var spTemp = new DockPanel { Children = { new Label { Content = "图例", Padding = new Thickness(3, 0, 3, 0) }, _iconLayout } };
            _btnLayoutChange.Content = spTemp;

            spTemp.SetResourceReference(FontSizeProperty, FontKeys.Smaller);
            spTemp = new DockPanel { Children = { new Label { Content = "指标", Padding = new Thickness(0, 0, 3, 0) }, _iconIndex } };

            _btnIndexManager.Content = spTemp;
            spTemp.SetResourceReference(FontSizeProperty, FontKeys.Smaller);

            _dpTools.AddChild(_spnTools, Dock.Right);

            _spnTools.Children.Add(_spnKLineTools);
            _spnTools.Children.Add(_spnDrawLineTools);
            _spnTools.Children.Add(_spnChartTools);

            _spnChartTools.Children.Add(_iconChartLink);
            _spnChartTools.Children.Add(_iconChartShow);
            _spnChartTools.Children.Add(_iconChartSetting);

            // Separator labels bracket the draw-line icons so they read as one group between the
            // K-line and chart groups.
            _spnDrawLineTools.Children.Add(new Label { Content = "|", VerticalContentAlignment = VerticalAlignment.Center });
            _spnDrawLineTools.Children.Add(_iconDrawLine);
            _spnDrawLineTools.Children.Add(_iconDrawLineWarn);
            _spnDrawLineTools.Children.Add(_iconDrawLineOrder);
            _spnDrawLineTools.Children.Add(new Label { Content = "|", VerticalContentAlignment = VerticalAlignment.Center });

            _spnKLineTools.Children.Add(_iconReSet);
            _spnKLineTools.Children.Add(_iconZoomOut);
            _spnKLineTools.Children.Add(_iconZoomIn);
            _spnKLineTools.Children.Add(_iconPageUp);
            _spnKLineTools.Children.Add(_iconPageDown);

            // Created here, after the other children, so that it becomes the last child of
            // _dpTools and fills the leftover space.
            _plPeriod = new PeriodPanel(_ownerWindow) { Height = 23 };

            _dpTools.AddChild(_plPeriod, Dock.Left);

            // Tooltips are set once the icons exist; UpdateToolTipText overwrites the tooltips
            // assigned by MakeToolIcon for the draw-line icons.
            InitDrawlinePanel();
            InitOptionContextMenu();
            UpdateToolTipText();

            this.Content = _borderMain;
        }
        #endregion

        #region DrawLineTool

        private void InitDrawlinePanel()
        {
            // The draw-line widget is obtained from ModuleHost by key; the as-cast yields null if
            // the created object is not a UIElement.
            _drawlineControl = ModuleHost.CreateObject(WidgetKeys.DrawlineControl, null) as UIElement;
            _dpDrawLine.AddChild(_drawlineControl, Dock.Left);
            _borderDrawLine.Child = _dpDrawLine;

            _borderDrawLine.SetBorderBrushKey(BrushKeys.L2);
            _borderDrawLine.SetBackgroundKey(BrushKeys.F1);

            (_drawlineControl as IDrawLineControl)?.SetDrawLineControlOwnerType(DrawLineControlOwnerType.SerialChartPage);
        }

        #endregion

        #region InitOptionContextMenu
        /// <summary>
        /// Builds the display-options menu opened from the chart-show icon. The cross-float and
        /// time-belt items take their initial check state from the global ChartShowConfig, while
        /// the other three start unchecked until the host calls the matching Set*State method.
        /// </summary>
        private void InitOptionContextMenu()
        {
            _riseFallInfoMenuItem = new MultipleSelectMenuItem() { Header = "涨跌信息", StaysOpenOnClick = true };
            _rightModuleMenuItem = new MultipleSelectMenuItem() { Header = "盘口", StaysOpenOnClick = true };
            _mainIndicatorInforMenuItem = new MultipleSelectMenuItem() { Header = "主图指标参数", StaysOpenOnClick = true };
            // IsChecked is set in the initializer, before the Checked and Unchecked handlers are
            // attached below, so this initial value neither writes back to config nor raises host
            // events.
            _crossFloatMenuItem = new MultipleSelectMenuItem() { Header = "十字浮窗", StaysOpenOnClick = true, IsChecked = AppService.ConfigAccessor.Get<ChartShowConfig>().CrossFloat.CrossFloatStatus };
            _candleTimeBeltMenuItem = new MultipleSelectMenuItem() { Header = "区间定位", StaysOpenOnClick = true, IsChecked = AppService.ConfigAccessor.Get<ChartShowConfig>().IsShowCandleTimeBelt };

            // Styles are looked up in application resources by key; if a key is missing the
            // indexer yields null and the element keeps its default style.
            var contextMenuStyle = Application.Current.Resources["MultipleSelectContextMenu"] as Style;
            var menuItemStyle = Application.Current.Resources["MultipleSelectMenuItem"] as Style;

            _optionContextMenu.Style = contextMenuStyle;
            _riseFallInfoMenuItem.Style = menuItemStyle;
            _rightModuleMenuItem.Style = menuItemStyle;
            _mainIndicatorInforMenuItem.Style = menuItemStyle;
            _crossFloatMenuItem.Style = menuItemStyle;
            _candleTimeBeltMenuItem.Style = menuItemStyle;

            _optionContextMenu.Items.Add(_riseFallInfoMenuItem);
            _optionContextMenu.Items.Add(_rightModuleMenuItem);
            _optionContextMenu.Items.Add(_mainIndicatorInforMenuItem);
            _optionContextMenu.Items.Add(_crossFloatMenuItem);
            _optionContextMenu.Items.Add(_candleTimeBeltMenuItem);

            // For the first four items one handler serves both Checked and Unchecked and reads
            // IsChecked from the sender; the time-belt item uses separate handlers that set the
            // flag explicitly.
            _riseFallInfoMenuItem.Checked += RiseFallInfoMenuItem_CheckedChanged;
            _riseFallInfoMenuItem.Unchecked += RiseFallInfoMenuItem_CheckedChanged;
            _rightModuleMenuItem.Checked += RightModuleMenuItem_CheckedChanged;
            _rightModuleMenuItem.Unchecked += RightModuleMenuItem_CheckedChanged;
            _mainIndicatorInforMenuItem.Checked += MainIndicatorInforMenuItem_CheckedChanged;
            _mainIndicatorInforMenuItem.Unchecked += MainIndicatorInforMenuItem_CheckedChanged;
            _crossFloatMenuItem.Checked += CrossFloatMenuItem_CheckedChanged;
            _crossFloatMenuItem.Unchecked += CrossFloatMenuItem_CheckedChanged;
            _candleTimeBeltMenuItem.Checked += _candleTimeBeltMenuItem_Checked;
            _candleTimeBeltMenuItem.Unchecked += _candleTimeBeltMenuItem_Unchecked;

            // Attached as the icon's ContextMenu, so a right-click opens it through WPF, and
            // IconChartShow_MouseLeftButtonUp opens it on a left click.
            _iconChartShow.ContextMenu = _optionContextMenu;
        }
        #endregion
        #region Event
        /// <summary>
        /// Colors the draw-line-order icon from the flight cache service's condition-set state
        /// rather than from the isOpen argument: C4 when set, C2 otherwise, the same pair the
        /// draw-line icon uses for shown and hidden.
        /// </summary>
        private void ConsoleEvents_NotifyTradeLine(bool isOpen)
        {
            var flightCacheService = AppService.GetService<IFlightCacheService>();
            if (flightCacheService.GetIsOpenCongditionSet())
            {
                _iconDrawLineOrder.FillResouceKey = BrushKeys.C4;
            }
            else
            {
                _iconDrawLineOrder.FillResouceKey = BrushKeys.C2;
            }
        }

        /// <summary>
        /// Maps the model's flags to an event type: trend-group indicators give Added or Removed by
        /// IsSelected; otherwise main indicators give MainIndicatorChanged or MainIndicatorRemoved,
        /// and sub indicators give SubIndicatorAdded or SubIndicatorRemoved. For example
        /// IsTrendChartgroup false, IsMain false, IsSelected true yields SubIndicatorAdded. Every
        /// branch assigns eventType, so the initial value is always overwritten.
        /// </summary>
        private void OnIndicatorSelectedChanged(IndicatorConfigModel model)
        {
            // The period is read at the moment of the change from the period panel's current
            // command and travels in the payload together with the indicator's name, id and key.
            var period = _plPeriod.SelectCommand.period;
            var eventType = MultiStockNotifyEventType.MainIndicatorChanged;
            if (model.IsTrendChartgroup)
            {
                if (model.IsSelected)
                {
                    eventType = MultiStockNotifyEventType.TrendChartgroupIndicatorAdded;
                }
                else
                {
                    eventType = MultiStockNotifyEventType.TrendChartgroupIndicatorRemoved;
                }
            }
            else
            {
                if (model.IsMain)
                {
                    if (model.IsSelected)
                    {
                        eventType = MultiStockNotifyEventType.MainIndicatorChanged;
                    }
                    else
                    {
                        eventType = MultiStockNotifyEventType.MainIndicatorRemoved;
                    }
                }
                else
                {
                    if (model.IsSelected)
                    {
                        eventType = MultiStockNotifyEventType.SubIndicatorAdded;
                    }
                    else
                    {
                        eventType = MultiStockNotifyEventType.SubIndicatorRemoved;
                    }
                }
            }
            var eventArgs = new MultiStockNotifyEventArgs()
            {
                NotifyEventType = eventType,
                EventMessage = new MutiStockPeriodChangeArgs()
                {
                    Period = period,
                    IndicatorPackName = model.IndicatorName,
                    IndicatorPackId = model.IndicatorId,
                    IndicatorPackKey = model.IndicatorKey,
                }
            };
            this.NotifyEventHandler?.Invoke(eventArgs);
        }
        /// <summary>
        /// Forwards the indicator id from the popup unchanged; the host receives it as a string
        /// EventMessage.
        /// </summary>
        private void OnCandleIndicatorKeysChanged(string indicatorId)
        {
            this.NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs()
            {
                NotifyEventType = MultiStockNotifyEventType.ShowIndicatorKeysChanged,
                EventMessage = indicatorId,
            });
        }

        /// <summary>
        /// Registers with period linkage only when _isFirstLoaded is true, and the flag is cleared
        /// on every load. A reload after the control was unloaded therefore never adds this bar a
        /// second time. The constructor sets the flag, so the first load registers the bar.
        /// </summary>
        private void MultiStockPageBar_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isFirstLoaded)
            {
                LinkageManager.GetInstance().AddPeriodLinkChart(this);
            }
            _isFirstLoaded = false;
        }
        /// <summary>
        /// Persists the popup's shown-key list for its current chart family as a JSON string:
        /// KLineGroup writes CandleShowIndicatorKeys, TrendGroup writes TrendShowIndicatorKeys, and
        /// any other family saves nothing.
        /// </summary>
        private void IndicatorSelectorPopup_Closed(object sender, EventArgs e)
        {
            if (sender is IndicatorSelectorPopup tPopup)
            {
                if (tPopup.ChartType == ChartFamily.KLineGroup)
                {
                    _configManage.SetValue("CandleShowIndicatorKeys", JsonParser.Instanse.Serialize(tPopup.GetAllShowCandleKeys()));
                }
                else if (tPopup.ChartType == ChartFamily.TrendGroup)
                {
                    _configManage.SetValue("TrendShowIndicatorKeys", JsonParser.Instanse.Serialize(tPopup.GetAllShowTrendKeys()));
                }
            }
        }
        /// <summary>
        /// The selector and its popup wiring are built on the first click only, so the 2-unit
        /// offset and the layoutchanged handler are applied once.
        /// </summary>
        private void BtnLayoutChange_Click(object sender, RoutedEventArgs e)
        {
            if (layout is null)
            {
                layout = new layoutSelector(true, 5);
                layout.layoutchanged += Layout_layoutchanged;
                _popLayout.Child = layout;
                _popLayout.VerticalOffset += 2;
                _popLayout.PlacementTarget = _btnLayoutChange;
                _popLayout.Placement = PlacementMode.Bottom;
            }
            // Seeds the selector with the current grid on every open, so it shows RowCount by
            // ColCount as they are now.
            layout.layout = new layoutInfo(RowCount, ColCount);
            _popLayout.IsOpen = true;
        }
        /// <summary>
        /// Raises LayoutChanged before updating RowCount and ColCount, so host handlers still read
        /// the old grid from these properties and the new one from the payload list [row, col]. The
        /// action name sent to CbasControl is the cell count plus a suffix, e.g. row 2 and col 3
        /// give "6" followed by it.
        /// </summary>
        private void Layout_layoutchanged(object sender, EventArgs e)
        {
            this.NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs()
            {
                NotifyEventType = MultiStockNotifyEventType.LayoutChanged,
                EventMessage = new List<int> { layout.layout.row, layout.layout.col }
            });
            this.RowCount = layout.layout.row;
            this.ColCount = layout.layout.col;
            CbasControl.SendActionInPage(25074, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, (layout.layout.row * layout.layout.col).ToString() + "图", "多品种同列");

            _popLayout.IsOpen = false;
        }

        /// <summary>
        /// Only the transition to visible is handled. The persisted flag is compared after
        /// lowercasing, which matches the "True"/"False" text that IconDrawLine_MouseLeftButtonUp
        /// writes; a missing or empty value hides the strip.
        /// </summary>
        private void MultiStockPageBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var state = this.GetOwnerWindow().QuotationPageConfig.GetValue("DrawlineControlVisible", "");
                if (!string.IsNullOrEmpty(state) && state.ToLower() == "true")
                {
                    _borderDrawLine.Visibility = Visibility.Visible;
                    _iconDrawLine.FillResouceKey = BrushKeys.C4;
                }
                else
                {
                    _borderDrawLine.Visibility = Visibility.Collapsed;
                    _iconDrawLine.FillResouceKey = BrushKeys.C2;
                }
            }
        }

        /// <summary>
        /// Return only works when a ProductWidget ancestor exists; without one nothing happens and
        /// no action is sent.
        /// </summary>
        private void LblReturn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var owner = this.GetNearestParentWithType<ProductWidget>();
            if (owner != null)
            {
                owner.CallReturnBack();
                CbasControl.SendActionInPage(25052, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "返回单列表", "多品种同列");
            }
        }

        /// <summary>
        /// Toggles the strip, then saves its visibility as bool text under DrawlineControlVisible
        /// in the owner window's page config, which MultiStockPageBar_IsVisibleChanged reads back.
        /// </summary>
        private void IconDrawLine_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SetDrawLineToolState();
            this.GetOwnerWindow().QuotationPageConfig.SetValue("DrawlineControlVisible", _borderDrawLine.IsVisible.ToString());
        }
        private void IconDrawLineWarn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AppService.ConsoleEvent.InvokeNotifyDrawWarnLine();
        }
        /// <summary>
        /// Being async void, it returns to the dispatcher at the first await and finishes when the
        /// cached list arrives. With an empty main-contract list the order code is requested for
        /// Security.BadSecurity instead of indexing into the list.
        /// </summary>
        private async void IconDrawLineOrder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CbasControl.SendActionInPage(25108, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "画线下单");
            var mainSecurityList = await MainContractClass.Getinstance().GetCacheMainContractSecutiry();
            var strCode = await FutureHelper.GetFutOrderCode(mainSecurityList.Count == 0 ? Security.BadSecurity : mainSecurityList[0]);

            AppService.GetService<ITradeEntryService>().SendMessageWithLogin(StartType.TradeEntry_FuturePrice, MsgType.Future_TradePrice, strCode);
        }
        /// <summary>
        /// Paging, zoom and recover icons send no payload; they only tell the host which action was
        /// clicked. The host controls whether the page icons are enabled through
        /// SetPageUpIconEnable and SetPageDownIconEnable.
        /// </summary>
        private void IconPageDown_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs() { NotifyEventType = MultiStockNotifyEventType.NextPage });
        }
        private void IconPageUp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs() { NotifyEventType = MultiStockNotifyEventType.PrePage });
        }
        private void IconZoomIn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs() { NotifyEventType = MultiStockNotifyEventType.QuotationAmplificationClick });
        }
        private void IconZoomOut_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs() { NotifyEventType = MultiStockNotifyEventType.QuotationReductionClick });
        }
        private void IconRecover_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs() { NotifyEventType = MultiStockNotifyEventType.QuotationRecoverClick });
        }

        /// <summary>
        /// The popup is created once, anchored to the link icon, and reopened on later clicks.
        /// </summary>
        private void IconChartLink_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_chartLinkPopup is null)
            {
                _chartLinkPopup = new ChartLinkagePopup(ChartGroupBusType.MultiStockGroup) { PlacementTarget = _iconChartLink };
            }

            _chartLinkPopup.IsOpen = true;
        }
        /// <summary>
        /// Opens the shared chart configuration window only when it is not already visible, so a
        /// click while it is shown does nothing.
        /// </summary>
        private void IconChartSetting_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!ChartConfigWindow.GetInstance().Visible)
            {
                ChartConfigWindow.GetInstance().ShowDialogWithLayer();
            }
        }
        /// <summary>
        /// Goes through the lazy property, so the first click also creates and wires the popup
        /// before opening it.
        /// </summary>
        private void BtnIndexManager_Click(object sender, RoutedEventArgs e)
        {
            IndicatorSelectorPopup.IsOpen = true;
            IndicatorSelectorPopup.RestoreDefaultIndicators(new HashSet<string>());
        }

        /// <summary>
        /// Writes the check state into the global ChartShowConfig. If that write triggers the
        /// constructor's subscription, SetCrossFloatState assigns the same stored value back to
        /// IsChecked.
        /// </summary>
        private void CrossFloatMenuItem_CheckedChanged(object sender, RoutedEventArgs e)
        {
            var isChecked = (sender as MultipleSelectMenuItem).IsChecked;
            AppService.ConfigAccessor.SetProperty<ChartShowConfig, bool>(s => s.CrossFloat.CrossFloatStatus, isChecked);
        }

        /// <summary>
        /// These three handlers notify the host with the bool as EventMessage, then persist it as
        /// "True" or "False". They also run when the host changes IsChecked through
        /// SetRightModuleState and the like, so those calls persist the value as well.
        /// </summary>
        private void RightModuleMenuItem_CheckedChanged(object sender, RoutedEventArgs e)
        {
            bool isChecked = (sender as MultipleSelectMenuItem).IsChecked;
            NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs() { EventMessage = isChecked, NotifyEventType = MultiStockNotifyEventType.RightModuleVisibleChanged });
            _configManage.SetValue("ShowRightModule", isChecked.ToString());
            CbasControl.SendActionInPage(25065, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, isChecked ? "显示盘口" : "隐藏盘口", "多品种同列");
        }

        private void RiseFallInfoMenuItem_CheckedChanged(object sender, RoutedEventArgs e)
        {
            bool isChecked = (sender as MultipleSelectMenuItem).IsChecked;
            NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs() { EventMessage = isChecked, NotifyEventType = MultiStockNotifyEventType.RiseFallStatusChanged });
            _configManage.SetValue("ShowRiseFallInfo", isChecked.ToString());
        }

        private void MainIndicatorInforMenuItem_CheckedChanged(object sender, RoutedEventArgs e)
        {
            bool isChecked = (sender as MultipleSelectMenuItem).IsChecked;
            NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs() { EventMessage = isChecked, NotifyEventType = MultiStockNotifyEventType.MainIndicatorInforVisibleChanged });
            _configManage.SetValue("ShowMainIndicatorInfo", isChecked.ToString());
        }

        /// <summary>
        /// Opens the menu and then anchors it to the sender, which is the chart-show icon.
        /// </summary>
        private void IconChartShow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _optionContextMenu.IsOpen = true;
            _optionContextMenu.PlacementTarget = sender as UIElement;
        }

        /// <summary>
        /// Writes the global flag directly and raises the console event, which reaches
        /// ShowCandleTimeDelt in every subscribed bar, this one included. The tracking action is
        /// sent only while the mouse is over the item, which separates a user click from IsChecked
        /// being set by ShowCandleTimeDelt.
        /// </summary>
        private void _candleTimeBeltMenuItem_Checked(object sender, RoutedEventArgs e)
        {
            AppService.ConfigAccessor.Get<Flight.Base.ChartShowConfig>().IsShowCandleTimeBelt = true;
            AppService.ConsoleEvent.InvokeShowCandleTimeDelt();
            if (_candleTimeBeltMenuItem.IsMouseOver)
            {
                CbasControl.SendActionAnywhere(24888, "多品种同列", CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.KLineChartCommon, default, "区间定位", "打开");
            }
        }
        private void _candleTimeBeltMenuItem_Unchecked(object sender, RoutedEventArgs e)
        {
            AppService.ConfigAccessor.Get<Flight.Base.ChartShowConfig>().IsShowCandleTimeBelt = false;
            AppService.ConsoleEvent.InvokeShowCandleTimeDelt();
        }
        /// <summary>
        /// Mirrors the global time-belt flag into the menu item. If this changes IsChecked, the
        /// matching handler raises the console event again, and on that second pass the value
        /// already matches, so the chain stops.
        /// </summary>
        private void ShowCandleTimeDelt()
        {
            _candleTimeBeltMenuItem.IsChecked = AppService.ConfigAccessor.Get<Flight.Base.ChartShowConfig>().IsShowCandleTimeBelt;
        }
        #endregion
        #region Event #ChartGroup#
        /// <summary>
        /// Only these four hotkey kinds trigger a refresh; any other hotkey change is ignored.
        /// </summary>
        private void UpdateToolTipWhenChange(HotkeyEnum hotkeyEnum)
        {
            switch (hotkeyEnum)
            {
                case HotkeyEnum.Zoom_Big:
                case HotkeyEnum.Draw_Line:
                case HotkeyEnum.Draw_Line_Order:
                case HotkeyEnum.Draw_Line_Forewarning:
                    UpdateToolTipText();
                    break;
            }
        }
        /// <summary>
        /// Each lookup keeps globally enabled entries and picks the one for that enum; no match or
        /// a disabled hotkey gives null, and concatenating null leaves the label without a suffix.
        /// A value equal to the compared literal becomes an empty string to the same effect. For
        /// example an enabled Draw_Line value of F9 gives the label followed by F9. SingleOrDefault
        /// throws if two enabled entries share an enum.
        /// </summary>
        private void UpdateToolTipText()
        {
            var zoomBigStr = HotKeyManager.HotKeyGlobalValueList.Where(a => a.GlobalEnable).SingleOrDefault(a => a.GlobalHotkeyEnum == HotkeyEnum.Zoom_Big)?.GlobalHotKeyValue;
            zoomBigStr = zoomBigStr == "无" ? string.Empty : zoomBigStr;

            var DrawLineStr = HotKeyManager.HotKeyGlobalValueList.Where(a => a.GlobalEnable).SingleOrDefault(a => a.GlobalHotkeyEnum == HotkeyEnum.Draw_Line)?.GlobalHotKeyValue;
            DrawLineStr = DrawLineStr == "无" ? string.Empty : DrawLineStr;
            _iconDrawLine.ToolTip = "画线" + DrawLineStr;

            var DrawLineForewarningStr = HotKeyManager.HotKeyGlobalValueList.Where(a => a.GlobalEnable).SingleOrDefault(a => a.GlobalHotkeyEnum == HotkeyEnum.Draw_Line_Forewarning)?.GlobalHotKeyValue;
            DrawLineForewarningStr = DrawLineForewarningStr == "无" ? string.Empty : DrawLineForewarningStr;
            _iconDrawLineWarn.ToolTip = "画线预警" + DrawLineForewarningStr;

            // While futures login is NotLoggedIn or LoginLate the order icon shows only its label,
            // with no hotkey text.
            if (FlightCacheHelper.FuturesLoginState == FlightState.NotLoggedIn || FlightCacheHelper.FuturesLoginState == FlightState.LoginLate)
            {
                _iconDrawLineOrder.ToolTip = "画线下单";
            }
            else
            {
                var DrawLineOrderStr = HotKeyManager.HotKeyGlobalValueList.Where(a => a.GlobalEnable).SingleOrDefault(a => a.GlobalHotkeyEnum == HotkeyEnum.Draw_Line_Order)?.GlobalHotKeyValue;
                DrawLineOrderStr = DrawLineOrderStr == "无" ? string.Empty : DrawLineOrderStr;
                _iconDrawLineOrder.ToolTip = "画线下单" + DrawLineOrderStr;
            }

            var RecoverStr = HotKeyManager.HotKeyGlobalValueList.Where(a => a.GlobalEnable).SingleOrDefault(a => a.GlobalHotkeyEnum == HotkeyEnum.Recover)?.GlobalHotKeyValue;
            RecoverStr = RecoverStr == "无" ? string.Empty : RecoverStr;
        }

        /// <summary>
        /// Only time and day commands raise PeriodChanged and switch the indicator popup's chart
        /// family, TrendGroup for time and KLineGroup for day. Every command, others included, is
        /// stored as CurrentPeriod JSON and, unless SetPeriodLink is in progress, handed to
        /// LinkageManager with this bar's range.
        /// </summary>
        public void OnPeriodChanged(QuotationBarCommandInfo commandInfo)
        {
            if (commandInfo.command == QuotationBarCommand.TimeCommand)
            {
                NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs { NotifyEventType = MultiStockNotifyEventType.PeriodChanged, EventMessage = commandInfo.period });
                IndicatorSelectorPopup.ChartType = ChartFamily.TrendGroup;
                CbasControl.SendActionInPage(25081, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "分时", "多品种同列");
            }
            else if (commandInfo.command == QuotationBarCommand.DayCommand)
            {
                NotifyEventHandler?.Invoke(new MultiStockNotifyEventArgs { NotifyEventType = MultiStockNotifyEventType.PeriodChanged, EventMessage = commandInfo.period });
                IndicatorSelectorPopup.ChartType = ChartFamily.KLineGroup;
                CbasControl.SendActionInPage(25048, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, commandInfo.period.name, "多品种同列");
            }

            // The anonymous object serializes as name, command, Id and PeriodName; when period is
            // null, Id and PeriodName are null.
            var value = JsonParser.Instanse.Serialize(new { commandInfo.name, commandInfo.command, Id = commandInfo.period?.Id(), PeriodName = commandInfo.period?.name });
            _configManage.SetValue("CurrentPeriod", value);

            if (!_isSetPeriodLink)
            {
                var range = GetLinkageRangeParam();
                LinkageManager.GetInstance().NotifyPeriodLinkage(range, commandInfo.period);
            }
        }

        /// <summary>
        /// true collapses the return label, so it also stops taking space in the tools row.
        /// </summary>
        public void SetReturnButtonState(bool isHidden)
        {
            _lblReturn.Visibility = isHidden ? Visibility.Collapsed : Visibility.Visible;
        }
        public void SetPageUpIconEnable(bool isEnable)
        {
            _iconPageUp.IsEnabled = isEnable;
        }
        public void SetPageDownIconEnable(bool isEnable)
        {
            _iconPageDown.IsEnabled = isEnable;
        }
        /// <summary>
        /// Decides by IsVisible, which is also false while the bar or an ancestor is not shown, so
        /// in that state the call makes the strip Visible. Fill C4 marks the strip as shown and C2
        /// as hidden, matching MultiStockPageBar_IsVisibleChanged.
        /// </summary>
        public void SetDrawLineToolState()
        {
            if (_borderDrawLine.IsVisible)
            {
                _borderDrawLine.Visibility = Visibility.Collapsed;
                _iconDrawLine.FillResouceKey = BrushKeys.C2;
                CbasControl.SendActionInPage(25043, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "画线", "打开");
            }
            else
            {
                _borderDrawLine.Visibility = Visibility.Visible;
                _iconDrawLine.FillResouceKey = BrushKeys.C4;
                CbasControl.SendActionInPage(25044, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "画线", "隐藏");
            }
        }

        /// <summary>
        /// Shows the fixed prefix plus the name, and stores only the bare name under PageName.
        /// </summary>
        public void SetCurrentPageName(string name)
        {
            _tbkCurrentPage.Text = _headName + name;
            _configManage.SetValue("PageName", name);
        }

        /// <summary>
        /// Returns the panel's selected period, or Period(0, "") when the panel is null.
        /// </summary>
        public Period GetPeriod()
        {
            if (_plPeriod is not null)
            {
                return _plPeriod.SelectCommand.period;
            }
            return new Period(0, "");
        }
        public void SetPeriod(Period period)
        {
            _plPeriod?.SetPeriod(period);
        }

        /// <summary>
        /// These setters only change IsChecked; any notification or persistence comes from the menu
        /// items' Checked and Unchecked handlers.
        /// </summary>
        public void SetRightModuleState(bool isChecked)
        {
            _rightModuleMenuItem.IsChecked = isChecked;
        }
        public void SetMainIndicatorState(bool ischecked)
        {
            _mainIndicatorInforMenuItem.IsChecked = ischecked;
        }
        public void SetRiseFallState(bool isChecked)
        {
            _riseFallInfoMenuItem.IsChecked = isChecked;
        }

        /// <summary>
        /// Parameterless so it fits the config subscription callback; it re-reads the stored
        /// CrossFloatStatus instead of taking a value.
        /// </summary>
        public void SetCrossFloatState()
        {
            _crossFloatMenuItem.IsChecked = AppService.ConfigAccessor.Get<Flight.Base.ChartShowConfig>().CrossFloat.CrossFloatStatus;
        }
        /// <summary>
        /// A null or bad security is ignored and the popup keeps its previous one; a valid one also
        /// creates the popup if it does not exist yet.
        /// </summary>
        public void SetIndicatorManageSecurity(Security security)
        {
            if (!Security.IsNullOrBad(security))
            {
                ((ISecuritySettable)IndicatorSelectorPopup).security = security;
            }
        }
        /// <summary>
        /// Applies a period pushed through linkage. The flag stays set across _plPeriod.SetPeriod,
        /// so if that call raises Period_SelectionChanged synchronously, OnPeriodChanged still
        /// notifies and persists but skips NotifyPeriodLinkage, stopping the period from echoing
        /// back between linked charts. The early return drops a nested call made while one is
        /// running.
        /// </summary>
        public void SetPeriodLink(ChartLinkageRangeParam sourceRange, Period period)
        {
            if (_isSetPeriodLink)
                return;

            _isSetPeriodLink = true;
            _plPeriod.SetPeriod(period);
            _isSetPeriodLink = false;
        }
        /// <summary>
        /// Describes this bar as the main chart group of the multi-stock group in its owner window;
        /// a new object is built on each call.
        /// </summary>
        public ChartLinkageRangeParam GetLinkageRangeParam()
        {
            return new ChartLinkageRangeParam
            {
                MultiScreenWindowID = _ownerWindow.ID,
                ChartGroupType = ChartGroupBusType.MultiStockGroup,
                WidgetKey = WidgetKeys.MainChartGroup
            };
        }
        #endregion
        /// <summary>
        /// Calls Dispose(true); until then the application-wide events below hold references to
        /// this bar through its handlers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Detaches the four subscriptions made in the constructor, with the same handlers,
        /// whatever the value of disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            AppService.ConsoleEvent.NotifyTradeLine -= ConsoleEvents_NotifyTradeLine;
            AppService.ConsoleEvent.ChangeHotKeyExplain -= UpdateToolTipWhenChange;
            AppService.ConfigAccessor.Unsubscribe<ChartShowConfig, CrossFloat>(s => s.CrossFloat, SetCrossFloatState);
            AppService.ConsoleEvent.ShowCandleTimeDeltHandler -= ShowCandleTimeDelt;
        }
    }
}
