#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using Drawing.Abstraction.Interface;

using Flight.API;

using Hevo.Cbas;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using Ths.Sdk;
using Hevo.Common;

#endregion

namespace Product.FuturePro
{
    /// <summary>
    /// 该控件提供顶层K线容器和K线切换按钮.
    /// </summary>
    public class MainChartGroup : Widget, ISecuritySettable, IMainChartGroupParamter, IMainChartGroupPageInteractive,
        IChartGroupMouseOver, IDiyConfig,IDiyMenuItemSettable
        , IHotKeyboardGlobal
        , INewThemeColorChangedInterface
    {
        #region variable definition

        /// <summary>
        /// 分钟周期ID为Unkonwn，分时的movepowerIndex为 Unknown
        /// </summary>
        private const int TRENDPERIODID = 8192;

        // 埋点ID
        private const int CbasIdPeriodSwitch = 25030;
        private const int CbasIdDrawLineTool = 25043;
        private const int CbasIdLineAction = 25044;
        private const int CbasIdHotKey = 25045;
        private const int CbasIdViceIndicator = 25046;
        private const int CbasIdMainIndicator = 25047;
        private const int CbasIdTradeLine = 25108;
        private const int CbasIdMultiPeriodTitle = 24921;
        private const int CbasIdDrawLineShown = 28689;
        private const int CbasIdScreenShot = 28705;

        //radio按钮组内部相互排斥
        private string _radioBtnGroupName = "ChartTabBtn";

        // 根容器
        private DockPanel _chartTabBar = new DockPanel
        {
            LastChildFill = true
        };

        /// <summary>
        /// Outer panel that InitView fills from the top with the tab bar, the draw-line border and
        /// ControlGrid, and then sets as this control's Child. MakeChartGroup returns it while it
        /// is still empty.
        /// </summary>
        private DockPanel _chartMainPanel = new DockPanel();

        // 可导航容器, 包含多个K线组
        private HevoTag _currentSelectTabItem;

        /// <summary>
        /// Tab that was selected before the current one, starting as the time-sharing tab.
        /// ChangeBtnVisibilityStatus compares it with _currentSelectTabItem to decide which check
        /// marks to clear when the user moves between the period combo tab and the ordinary tabs.
        /// </summary>
        private HevoTag _lastSelectTabItem;

        //左右展开收缩
        protected bool _isFullScreen = false;

        //选中主图指标是否允许切换，用于阻止正在切换周期时切换主图指标
        private bool _isChangingPeriod = false;

        /// <summary>
        /// Selectable tabs, rebuilt by ReSetChartTabBar in this order: time-sharing, daily, the
        /// middle-panel tabs that carry a QuotationBarCommandInfo (multi-period and profile), then
        /// the period tabs. Lookups by command or text take the first match in this order, so the
        /// daily tab wins over a period tab with the same command.
        /// </summary>
        private List<HevoTag> _btnList = new List<HevoTag>();

        //放入ControlGrid中的图表控件
        private List<UIElement> _groupControlList = new List<UIElement>();

        /// <summary>
        /// Page name set by InitView. The indicator configuration getters look up settings under it
        /// and it becomes each chart group's IndicatorGroupName, so it must be set before
        /// MakeChartGroup runs.
        /// </summary>
        private string _pageName = string.Empty;

        /// <summary>
        /// Selected command on user-defined pages. It is kept per instance here, while other page
        /// types store their selection in the QuotationInstance store under SelectionKey.
        /// </summary>
        private QuotationBarCommandInfo _diySelectCommand;

        /// <summary>
        /// Trend chart functions, filled by the component engine in MakeChartGroup and then bound
        /// to the trend group's context menu and registered on it. The candle and tick lists below
        /// work the same way, and AddCandleFunction can append to the candle list later.
        /// </summary>
        private List<IChartFunction> trendFunctionList = new List<IChartFunction>();

        private List<IChartFunction> candleFunctionList = new List<IChartFunction>();

        private List<IChartFunction> tickFunctionList = new List<IChartFunction>();

        /// <summary>
        /// Cleared briefly by ResetPeriodChecked while it sets the combo's selected item.
        /// CmbPeriod_SelectionChanged then returns early, so the combo shows a period without
        /// switching the chart.
        /// </summary>
        private bool _isAllowChangePeriod = true;

        /// <summary>
        /// Period of the trend, candle or tick view that is shown. GetDrawLinePeriodID and
        /// GetConfig read it. Selecting the multi-period or profile page leaves it unchanged.
        /// </summary>
        private Period _currentPeriod = Periods.trend;

        /// <summary>
        /// Lets the security setter apply _period only once, on the first security that arrives
        /// while _period is usable. After that, switching securities keeps whatever tab is current.
        /// </summary>
        private bool isFirstChangeSecurity = true;

        /// <summary>
        /// Period parsed by SetConfig from a user-defined configuration. The security setter
        /// switches to it on the first security unless IsBad reports it unusable.
        /// </summary>
        private Period _period = new Period(0, "");

        /// <summary>
        /// True from the start of a capture in StartScreenShotShare until its share dialog closes.
        /// A second click or hotkey during the awaits or while the dialog is open then does
        /// nothing.
        /// </summary>
        private bool _screenShotWindowOpened;

        /// <summary>
        /// Stored by MakeChartGroup. When false, MakeTickChartGroup returns without creating
        /// anything, so _tickChartGroup stays null and every use of it checks for null first.
        /// </summary>
        private bool _tickEnable;

        /// <summary>
        /// Window given to the constructor. It supplies the per-window command bindings, the ID
        /// that starts SelectionKey, the page configuration and the deputy indicator configuration.
        /// </summary>
        private LayoutWindow _ownerWindow;

        /// <summary>
        /// 是否能将设置焦点在K线
        /// </summary>
        public bool IsCheckSetFocus = false;

        /// <summary>
        /// Quote or UserDefine. UserDefine pages read indicator settings from the SetConfig fields,
        /// keep the selection in _diySelectCommand, get no collapse, full-screen or multi-period
        /// controls, and always hide the screenshot icon.
        /// </summary>
        ChartGroupBusType _chartGroupType = ChartGroupBusType.Quote;
        #endregion

        #region Constructor

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="window">所属窗口</param>
        public MainChartGroup(LayoutWindow window)
        {
            this.Focusable = true;
            _ownerWindow = window;
            // Each instance gets its own radio group name from its hash code. WPF radio buttons
            // that share a GroupName uncheck each other, so without this the tabs of two chart
            // groups in the same window would clear each other's selection.
            _radioBtnGroupName = this.GetHashCode().ToString();
            // ConsoleEvents members are static events, so these subscriptions keep the instance
            // reachable and notified until Dispose removes them.
            ConsoleEvents.ApplyPeriod += ConsoleEvents_ApplyPeriod;

            ConsoleCommands.quotation_active_sub_page_tabitem.GetCommandBinding(_ownerWindow).Executed += Command_binding_Executed;
            // OnOnceLoaded detaches itself, so the draw-line shown report is sent on the first
            // load only.
            this.Loaded += OnOnceLoaded;
            // PreviewKeyDownHandler is only placed in the public PreviewKeyDownAction delegate.
            // Nothing in this class attaches it to a WPF key event, so hotkeys arrive only when
            // something invokes that delegate.
            PreviewKeyDownAction += PreviewKeyDownHandler;
            ConsoleCommands.SetChartGroupFocus.GetCommandBinding(_ownerWindow).Executed += SetChartFocusExcuted;
            ConsoleEvents.NotifyTradeLine += ConsoleEvents_NotifyTradeLine;
            ConsoleEvents.OpenCommunityTabEvent += ConsoleEvents_OpenCommunityTabEvent;
        }

        /// <summary>
        /// 市场页面的小图：settings 决定其无记录时打开的标签，为 null 时与单参数构造相同
        /// </summary>
        public MainChartGroup(LayoutWindow window, CustomChartDisplaySettings settings) : this(window)
        {
            _displaySettings = settings;
        }

        /// <summary>
        /// 为窗口创建一个已初始化的图表组，加入给定的联动组
        /// </summary>
        public static MainChartGroup CreateMainChartGroup(LayoutWindow window, WidgetGroup castGroup, CustomChartDisplaySettings settings, string pageName, ChartGroupBusType busType)
        {
            // ChartGroupType is set in the initializer because InitView branches on it. The two
            // empty function lists give the component engine no extra trend or candle functions to
            // initialise.
            var chartGroup = new MainChartGroup(window, settings) { ChartGroupType = busType };
            chartGroup.TrendFuncList = new List<ComponentType>();
            chartGroup.CandleFuncList = new List<ComponentType>();
            // InitView creates the trend and candle chart groups and sets their cast group to
            // InLayout, so AdjustCastGroup has to come after it to move them into castGroup.
            // Called before InitView, it would find both fields null and skip them.
            chartGroup.InitView(pageName);
            chartGroup.AdjustCastGroup(castGroup);
            return chartGroup;
        }

        #endregion

        #region Period key and cast group

        private CustomChartDisplaySettings _displaySettings;

        private string _periodKeyNow;

        private bool _candleDefaultBlocked;

        /// <summary>
        /// 记录所选标签的键：窗口ID，加上周期键，无周期键时加上小图名
        /// </summary>
        private string SelectionKey => _ownerWindow.ID + (_periodKeyNow != null ? "/" + _periodKeyNow : _displaySettings != null ? "/" + _displaySettings.Name : "");

        /// <summary>
        /// 无记录时是否打开日线：小图设置为日线且未被阻止
        /// </summary>
        private bool IsCandleDefault => _displaySettings?.DefaultCommand == QuotationBarCommand.Candle && !_candleDefaultBlocked;

        /// <summary>
        /// 将本图表组及其分时、K线、分笔图移入给定的联动组
        /// </summary>
        public void AdjustCastGroup(WidgetGroup castGroup)
        {
            // Sets the group on this control first, then on each child chart group that already
            // exists. Null entries are skipped; the tick group is one of them until it is first
            // shown.
            CastGroup = castGroup;
            foreach (var chartGroup in new[] { _trendChartGroup, _candleChartGroup, _tickChartGroup })
            {
                if (chartGroup != null)
                {
                    chartGroup.CastGroup = castGroup;
                }
            }
        }

        /// <summary>
        /// 之后所选标签记在给定的周期键下；显示或切换证券时恢复该键下的标签
        /// </summary>
        public void SetPeriodKeyNow(string periodKey)
        {
            // For example, with window ID W and key K, later selections are stored and restored
            // under "W/K". ClearPeriodKeyNow falls back to "W/" plus the small-chart settings
            // name, or to plain W when there are no settings.
            _periodKeyNow = periodKey;
        }

        /// <summary>
        /// 清除周期键，之后恢复默认键下的标签
        /// </summary>
        public void ClearPeriodKeyNow()
        {
            _periodKeyNow = null;
        }

        /// <summary>
        /// 无记录时不再打开日线，改为分时
        /// </summary>
        public void BlockCandleDefault()
        {
            // Read through IsCandleDefault, which ResetPeriodChecked uses only when nothing is
            // recorded under SelectionKey.
            _candleDefaultBlocked = true;
        }

        /// <summary>
        /// 无记录时恢复按小图设置打开日线
        /// </summary>
        public void AllowCandleDefault()
        {
            _candleDefaultBlocked = false;
        }

        #endregion

        #region property
        public ChartGroupBusType ChartGroupType
        {
            get
            {
                return _chartGroupType;
            }

            set
            {
                _chartGroupType = value;
            }
        }
        #endregion
        #region property

        /// <summary>
        /// Hotkey callback slot. The constructor places PreviewKeyDownHandler in it, and the
        /// handler decides from the HotkeyEnum which action to run.
        /// </summary>
        public Action<HotkeyEnum, object,KeyEventArgs> PreviewKeyDownAction { get; set; }
        public Action<HotkeyEnum, object,KeyEventArgs> KeyDownAction { get; set; }
        #endregion
        #region Helper

        private HevoTag _candleTag { get; set; }
        private HevoTag _trendTag { get; set; }
        private HevoTag _multiPeriodModeTag { get; set; }
        private HevoTag _f10Tag { get; set; }
        private HevoTag _morePeriodTag { get; set; }
        /// <summary>
        /// Tab that hosts _cmbPeriod. OnPeriodSizeChanged shows it only when some period tabs don't
        /// fit in the middle panel, and the combo then lists just those overflow periods.
        /// </summary>
        private HevoTag _cmbPeriodTag { get; set; } = new HevoTag()
        {
            TagType = TagType.ButtonTag,
            VerticalAlignment = VerticalAlignment.Center,
            Padding = new Thickness(0),
            BorderThickness = new Thickness(0),
            Name = "PeriodSelector"
        };
        private ComboBox _cmbPeriod { get; } = new ComboBox()
        {
            Padding = new Thickness(7, 1, 2, 0),
            FontSize = 12
        };
        /// <summary>
        /// Popup holding the multi-period layout selector. InitChartTabBar anchors it below the
        /// split button's drop-down arrow.
        /// </summary>
        private Popup _multiPeriodPop = new Popup();
        /// <summary>
        /// After the layout popup opens with StaysOpen true, this 250 ms timer switches StaysOpen
        /// off. For that first quarter second a click elsewhere does not close the popup; after it,
        /// one does.
        /// </summary>
        private System.Timers.Timer _multiTimer = new System.Timers.Timer { Interval = 250 };
        /// <summary>
        /// Popup that lists every period as a check box. ResetMoreperiodListBox rebuilds its
        /// content each time the more-periods tab is clicked.
        /// </summary>
        private Popup _morePeriodDropDownPopup { get; } = new Popup()
        {
            Width = 80,
        };

        private StackPanel _morePeriodSelector { get; } = new StackPanel()
        {
            Width = 80,
        };

        /// <summary>
        /// Placed under the period check boxes in the more-periods list. Btn_diy_Click opens the
        /// custom period dialog, and _btnOk below saves the ticked periods.
        /// </summary>
        private Button _btnDiy = new Button()
        {
            Content = "自定义",
            Margin = new Thickness(0, 2, 0, 2),
            HorizontalAlignment = HorizontalAlignment.Center,
        };

        private Button _btnOk = new Button()
        {
            Content = "应 用",
            Width = 62,
            Margin = new Thickness(0, 4, 0, 4),
            HorizontalContentAlignment = HorizontalAlignment.Center,
        };

        /// <summary>
        /// Collapse arrow images. HandleIsVisibleChanged picks one of each pair for the left and
        /// right collapse buttons according to the saved layout string.
        /// </summary>
        private HevoIcon _leftImageLeft = new HevoIcon("DrawingGroup.LeftPanel")
        {
            Height = 12,
            Width = 9,
            Name = "LeftPanel",
        };

        private HevoIcon _rightImageLeft = new HevoIcon("DrawingGroup.LeftPanel")
        {
            Height = 12,
            Width = 9,
            Name = "LeftPanel",
        };

        private HevoIcon _leftImageRight = new HevoIcon("DrawingGroup.RightPanel")
        {
            Height = 12,
            Width = 9,
            Name = "RightPanel",
        };

        private HevoIcon _rightImageRight = new HevoIcon("DrawingGroup.RightPanel")
        {
            Height = 12,
            Width = 9,
            Name = "RightPanel",
        };

        /// <summary>
        /// 画线图标
        /// </summary>
        private HevoIcon _drawlineIcon = new HevoIcon("DrawingGroup.Drawline")
        {
            ToolTip = "画线",
            Width = 12,
            Height = 12,
            Margin = new Thickness(5, 0, 5, 0),
            VerticalContentAlignment = VerticalAlignment.Center,
        };
        /// <summary>
        /// 预警图标
        /// </summary>
        private HevoIcon _warnLineIcon = new HevoIcon("DrawingGroup.WarningLine")
        {
            ToolTip = "画线预警",
            Width = 12,
            Height = 12,
            Margin = new Thickness(5, 0, 5, 0),
            VerticalContentAlignment = VerticalAlignment.Center,
        };
        /// <summary>
        /// 下单图标
        /// </summary>
        private HevoIcon _tradeLineIcon = new HevoIcon("DrawingGroup.TradeDrawline")
        {
            ToolTip = "画线下单",
            Width = 14,
            Height = 12,
            Margin = new Thickness(5, 0, 5, 0),
            VerticalContentAlignment = VerticalAlignment.Center,
        };

        /// <summary>
        /// SetIconVisibility hides this icon when ControlGrid is narrower than 580 or the page is
        /// user-defined. StartScreenShotShare checks that same visibility before it captures.
        /// </summary>
        private HevoIcon _screenShotIcon = new HevoIcon("DrawingGroup.ScreenShot")
        {
            ToolTip = "截图",
            Width = 12,
            Height = 12,
            Margin = new Thickness(5, 0, 5, 0),
            VerticalContentAlignment = VerticalAlignment.Center,
        };

        //全屏展开按钮
        private Label _fullscreenButton = new Label()
        {
            BorderThickness = ThickNessHelper.zero,
            Background = Brushes.Transparent,
            Content = null,
            Padding = new Thickness(5, 1, 5, 0),
            VerticalContentAlignment = VerticalAlignment.Center,
        };

        /// <summary>
        /// FullScreen and UnFullScreen swap these two images in and out of _fullscreenButton.
        /// </summary>
        private HevoIcon _imgFullscreenOpen = new HevoIcon("DrawingGroup.FullScreenOpen")
        {
            Width = 12,
            Height = 11,
            VerticalAlignment = VerticalAlignment.Center,
        };

        private HevoIcon _imgFullscreenClose = new HevoIcon("DrawingGroup.FullScreenClose")
        {
            Width = 12,
            Height = 12,
            VerticalAlignment = VerticalAlignment.Center,
        };

        //最底层的容器
        private Grid ControlGrid = new Grid();
        //左折叠按钮
        private Label _leftButton;
        //分割panel
        private DockPanel _periodPanel = new DockPanel()
        {
            LastChildFill = false
        };

        /// <summary>
        /// Right side of the tab bar. Its children are docked Right in the order added, so the
        /// right collapse button ends up outermost, followed leftward by full screen, screenshot,
        /// trade line, warning line and draw line.
        /// </summary>
        private DockPanel _rightPanel = new DockPanel();

        /// <summary>
        /// Middle of the tab bar, holding _periodPanel, the combo tab, the more-periods tab, the
        /// multi-period tab and the profile tab. It fills the remaining width, and its SizeChanged
        /// drives OnPeriodSizeChanged.
        /// </summary>
        private DockPanel _midPanel = new DockPanel()
        {
            LastChildFill = false
        };
        //右折叠按钮
        private Label _rightButton;

        /// <summary>
        /// Trend and candle chart groups are created by MakeChartGroup and kept for the control's
        /// lifetime. The tick group is built the first time the tick tab is selected, and only when
        /// tick was enabled.
        /// </summary>
        private Widget _trendChartGroup;

        private Widget _candleChartGroup;

        private Widget _tickChartGroup;

        //多周期模式
        private MultiPeriodChartGroup _mutilPeriodPage;
        //个股资料F10
        private F10WebPage _f10Page;

        //多周期模式下拉框
        public Split_Button MultiPeriodSplitButton;
        /// <summary>
        /// Layout picker inside _multiPeriodPop. It exists only on pages other than user-defined
        /// ones, together with the multi-period tab.
        /// </summary>
        private layoutSelector _multiPeriodLayout;

        //周期切换行
        private Border _drawlineControlBorder = new Border()
        {
            Height = 20,
            BorderThickness = new Thickness(0, 1, 0, 0)
        };

        #endregion

        #region Implementation interface ISecuritySettable
        private Security _security = Security.BadSecurity;

        /// <summary>
        /// 当前显示的证券
        /// </summary>
        public Security security
        {
            get { return _security; }
            set
            {
                // Only the assignment is guarded. Everything below runs even when the same
                // security is set again, so reassigning it refreshes the tabs, the profile and the
                // draw-line state.
                if (_security != value)
                {
                    _security = value;
                }
                // Pages created on first use receive the security only if they already exist.
                // InitMultiPeriodPage and the F10 branch of ChartTabBarSelectionChanged copy the
                // current value when they create them.
                if (_f10Page != null) { _f10Page.security = value; }
                if (_mutilPeriodPage != null) { _mutilPeriodPage.security = value; }
                SetF10Tag();
                // Periods are reloaded for each security because ReSetChartTabBar leaves out tick
                // and second periods depending on the market. ResetPeriodChecked then checks the
                // tab recorded under SelectionKey.
                ApplyPeriods();
                //初始显示品种时，切换到配置的周期图，后续切换品种周期图不发生变化
                if (isFirstChangeSecurity && !_period.IsBad)
                {
                    ChangePeriodAndButton(_period);
                    isFirstChangeSecurity = false;
                }
                // Only user-defined pages push the security into the chart groups here. The tick
                // group may not exist yet, and MakeTickChartGroup gives it the current security
                // when it is built.
                if(_chartGroupType==ChartGroupBusType.UserDefine)
                {
                    (_trendChartGroup as ISecuritySettable).security = value;
                    (_candleChartGroup as ISecuritySettable).security = value;
                    if (_tickChartGroup != null)
                    {
                        (_tickChartGroup as ISecuritySettable).security = value;
                    }
                }
                // Shareable and the draw-line control's security are refreshed last, after
                // restoring the tab may have changed _currentPeriod, so GetDrawLinePeriodID sees
                // the final period.
                SetSecurityShareable();
                SetDrawlineControlNewSecurity();
            }
        }

        #endregion

        #region ListMaker

        /// <summary>
        /// Indicator key sets and function lists set by the creator before InitView. TrendFuncList
        /// and CandleFuncList go to the component engine in MakeChartGroup; TickFuncList is used
        /// only when the tick group is built.
        /// </summary>
        public HashSet<string> TrendIndicator { get; set; }
        public HashSet<string> TickIndicator { get; set; }
        public List<ComponentType> TrendFuncList { get; set; }
        public List<ComponentType> CandleFuncList { get; set; }
        public List<ComponentType> TickFuncList { get; set; }

        #endregion

        #region IChartGroupMouseOver

        public bool IsChartGroupMouseOver()
        {
            // Every chart and page sits in ControlGrid, so this is true while the mouse is over
            // whichever one is shown.
            return ControlGrid.IsMouseOver;
        }
        #endregion

        #region private method
        public Dictionary<string, double> GetIndicatorProportionConfig(string configname)
        {
            // These configuration getters all read from the owner window's deputy configuration
            // under _pageName, so they give the right values only after InitView has set the page
            // name.
            return _ownerWindow.ChartDeputyConfigInstance.GetDeputyProportionConfig(_pageName, configname);
        }

        public List<string> GetMainIndicatorConfig(string configName)
        {
            return _ownerWindow.ChartDeputyConfigInstance.GetCandleMainIndicatorOrderConfig(_pageName,configName);
        }

        public Dictionary<string,string> GetMainIndicatorConfigDic(string configName)
        {
            return _ownerWindow.ChartDeputyConfigInstance.GetCandleMainIndicatorOrderConfigDic(_pageName, configName);
        }

        public HashSet<string> GetIndicatorKeys(string configname)
        {
            // The stored comma-separated value becomes a set. Empty entries are dropped and
            // repeats collapse, so "MA,,VOL,MA" gives {MA, VOL}.
            string deputyOrder = _ownerWindow.ChartDeputyConfigInstance.GetDeputyConfig(_pageName, configname);
            HashSet<string> deputyList = new HashSet<string>();
            foreach (string key in deputyOrder.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                deputyList.Add(key);
            }
            return deputyList;
        }

        public Dictionary<string, double> GetDiyIndicatorProportionConfig(string configValue)
        {
            return _ownerWindow.ChartDeputyConfigInstance.GetDicConfig(configValue);
        }

        public HashSet<string> GetDiyIndicatorKeys(string configValue)
        {
            // Same splitting as GetIndicatorKeys, but applied to one segment of a SetConfig string
            // instead of stored configuration. An empty segment gives an empty set.
            HashSet<string> keyset = new HashSet<string>();
            foreach (string key in configValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                keyset.Add(key);
            }
            return keyset;
        }

        private Dictionary<string, string> GetDiyIndicatorOrderDic(string config)
        {
            // Each comma-separated entry is "key" or "key:order", and a bare key gets order "1".
            // For example, "MA:2,VOL,MA:3,a:b:c" gives MA→2 and VOL→1: the second MA is ignored as
            // a duplicate and "a:b:c" has too many parts. Because empty parts are dropped, ":x"
            // becomes the bare key x.
            Dictionary<string, string> orderDic = new Dictionary<string, string>();
            foreach(string keyOrder in config.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] temp = keyOrder.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (temp.Length >= 1 && temp.Length <= 2 && !orderDic.ContainsKey(temp[0]))
                {
                    if (temp.Length == 1)
                    {
                        orderDic.Add(temp[0], "1");
                    }
                    else
                    {
                        orderDic.Add(temp[0], temp[1]);
                    }
                }
            }
            return orderDic;
        }
        #endregion

        #region Level2->Private method
        /// <summary>
        /// 首次加载时记录画线工具显示状态
        /// </summary>
        private void OnOnceLoaded(object sender, RoutedEventArgs e)
        {
            // Detaches itself so the report below is sent once per instance.
            this.Loaded -= OnOnceLoaded;
            // A missing setting counts as "true", and the comparison ignores case, which matches
            // the "True"/"False" text that SetDrawLineContorlVisible saves.
            string config = _ownerWindow.QuotationPageConfig.GetValue("DrawlineControlVisible", "true");
            if (!string.IsNullOrEmpty(config) && config.ToLower() == "true")
            {
                CbasControl.SendActionInPage(CbasIdDrawLineShown, CbasBurying.ClickButton, new string[] { "画线", "展示" });
            }
        }

        /// <summary>
        /// F5周期切换
        /// </summary>
        private void _trendChartGroup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Forwards the trend group's visibility change to subscribers of
            // TrendIsVisibleChanged; the candle handler below does the same through
            // CandleIsVisibleChanged.
            TrendIsVisibleChanged?.Invoke(sender, e);
        }

        private void _candleChartGroup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CandleIsVisibleChanged?.Invoke(sender, e);
        }

        //图表组双击切换到日K线界面
        private void _trendChartGroup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click inside the main chart area switches view; a point the chart
            // group reports as out of range is ignored. ChangePage("CANDLE") selects the first
            // visible Candle tab in _btnList, which is the daily tab.
            if (e.ClickCount == 2 && _trendChartGroup != null)
            {
                if ((_trendChartGroup as IRefactoryChartGroup).IsOutOfMainChartRange(Mouse.GetPosition(_trendChartGroup)))
                { return; }
                ChangePage("CANDLE");
            }
        }
        //指定通过快捷键切换周期图逻辑
        private void Command_binding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // e.Parameter is expected to be sub_page_path_args. Time-sharing and tick keys map to
            // their commands; any other key goes to ChangePeriodTagByKey, which also handles
            // periods that have no tab.
            sub_page_path_args p = (e.Parameter as sub_page_path_args);
            if (p.primary_key.Equals(Periods.trend.Key))
            {
                SetSelItemByCommand(QuotationBarCommand.Trend);
            }
            else if (p.primary_key.Equals(Periods.tick.Key))
            {
                SetSelItemByCommand(QuotationBarCommand.Tick);
            }
            else
            {
                ChangePeriodTagByKey(p.primary_key);
            }
        }

        private void SetChartFocusExcuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Focuses the first visible chart group in the order candle, trend, tick. While the
            // multi-period or profile page is shown none of them is visible, so focus doesn't
            // change.
            if (_candleChartGroup != null && (_candleChartGroup as Widget).IsVisible)
            {
                (_candleChartGroup as Widget).Focus();
            }
            else if (_trendChartGroup != null && (_trendChartGroup as Widget).IsVisible)
            {
                (_trendChartGroup as Widget).Focus();
            }
            else if (_tickChartGroup != null && (_tickChartGroup as Widget).IsVisible)
            {
                (_tickChartGroup as Widget).Focus();
            }
        }

        /// <summary>
        /// 个股资料F10页面链接变更
        /// </summary>
        private void OnF10UrlChange(object sender, ExecutedRoutedEventArgs e)
        {
            // Runs later at Background priority, then checks the profile tab. If the tab wasn't
            // already checked, its Checked handler runs the F10 branch of
            // ChartTabBarSelectionChanged, which creates _f10Page on first use, so the page exists
            // by the time the URL below is applied.
            base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(() =>
                {
                    _f10Tag.IsChecked = true;

                    string url = e.Parameter as string;   // 不为null表示修改后的链接，为null表示修改了证券，要负责刷新
                    if (string.IsNullOrEmpty(url))
                    {
                        return;
                    }
                    // A URL containing ".html" is navigated directly. Anything else reloads the
                    // profile by assigning the current security again.
                    if (url.Contains(".html"))
                    {
                        _f10Page.NavigateUrl = url; // 刷新新闻
                    }
                    else
                    {
                        _f10Page.security = security; // 刷新F10
                    }
                }));
        }
        #endregion

        #region MultiPeriodPage
        /// <summary>
        /// 多周期页面加载完的回调
        /// </summary>
        private void OnMultiPeriodPageLoaded(object sender, RoutedEventArgs e)
        {
            // Detaches itself so the layout picker opens once, right after the newly created page
            // first loads.
            _mutilPeriodPage.Loaded -= OnMultiPeriodPageLoaded;

            OpenMultiPeriodLaySelector();
        }

        /// <summary>
        /// 创建多周期页面
        /// </summary>
        private void InitMultiPeriodPage()
        {
            // The page gets the current security and the trend indicator keys, then goes into
            // ControlGrid collapsed like the other pages. ChartTabBarSelectionChanged shows it
            // when the multi-period tab is selected.
            _mutilPeriodPage = new MultiPeriodChartGroup(this, _ownerWindow);
            _mutilPeriodPage.security = security;
            _mutilPeriodPage.TrendIndicatorKeys = TrendIndicator;
            AddControlToGrid(_mutilPeriodPage);
            DockPanel.SetDock(_mutilPeriodPage, Dock.Top);
        }

        /// <summary>
        /// 打开多周期布局选择框
        /// </summary>
        private void OpenMultiPeriodLaySelector()
        {
            // The selector is given the first two entries of the page's Layout, each plus one. For
            // example, Layout {1, 2} opens the picker at 2 and 3.
            _multiPeriodLayout.layout = new layoutInfo(_mutilPeriodPage.Layout[0] + 1, _mutilPeriodPage.Layout[1] + 1);
            _multiPeriodPop.StaysOpen = true;
            _multiPeriodPop.IsOpen = true;
            // Restarting the timer makes every opening get the full 250 ms before StaysOpen goes
            // back to false, even if a previous countdown was still running.
            _multiTimer.Stop();
            _multiTimer.Start();
        }

        private void MultiPeriodTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The title click is reported for tracking only when the split button isn't already
            // selected, so repeated clicks on the active multi-period view send nothing.
            Split_Button splitButton = (sender as TextBlock).Parent as Split_Button;
            if (splitButton != null && !splitButton.is_selected)
            {
                CbasControl.SendActionInPage(CbasIdMultiPeriodTitle, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "多周期图" });
            }
        }

        private void MultiPeriodDropBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The first press creates the page and waits for its Loaded event to open the picker;
            // later presses open it at once. Marking the preview event handled keeps the press
            // from reaching the tab itself.
            if (_mutilPeriodPage == null)
            {
                InitMultiPeriodPage();
                _mutilPeriodPage.Loaded += OnMultiPeriodPageLoaded;
            }
            else
            {
                OpenMultiPeriodLaySelector();
            }
            e.Handled = true;
        }

        private void _multiPeriodLayout_layoutchanged(object sender, EventArgs e)
        {
            // Applies the picked row and column to the page, checks the multi-period tab, which
            // shows the page through HandleTabBarCommand if it wasn't selected yet, and closes the
            // picker.
            _mutilPeriodPage.SetColumnRow(_multiPeriodLayout.layout.row, _multiPeriodLayout.layout.col);
            _multiPeriodModeTag.IsChecked = true;
            _multiPeriodPop.IsOpen = false;
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the popup is changed
            // through the Dispatcher. The timer is then stopped so it fires only once per opening.
            this.Dispatcher.Invoke(new Action(() =>
            {
                _multiPeriodPop.StaysOpen = false;
            }));
            _multiTimer.Stop();
        }
        #endregion

        #region implement Widget.general

        public DockPanel MakeChartGroup(bool tickEnable = false)
        {
            _tickEnable = tickEnable;
            // User-defined pages take indicator proportions, shown indicators and shortcut lists
            // from the fields SetConfig fills. Other pages read them from the window's deputy
            // configuration under _pageName.
            var isDiyPage = ChartGroupType == ChartGroupBusType.UserDefine;

            var objComponentEngine = ModuleHost.CreateObject(WidgetKeys.RefactoryComponent) as IComponentAgent;
            objComponentEngine.InitFunctionByComponentType(ChartFamily.Trend, TrendFuncList, ref trendFunctionList, !isDiyPage);//初始化后复合组件K线不返回注册，需手动注册
            objComponentEngine.InitFunctionByComponentType(ChartFamily.Candle, CandleFuncList, ref candleFunctionList, !isDiyPage);//初始化后复合组件K线不返回注册，需手动注册

            var objGroupEngine = ModuleHost.CreateObject(WidgetKeys.RefactoryChartGroup, _ownerWindow) as IChartGroupAgent;
            _trendChartGroup = objGroupEngine.MakeChartGroup(ChartFamily.Trend, true) as Widget;
            // InLayout is only the starting cast group; AdjustCastGroup can replace it afterwards.
            _trendChartGroup.CastGroup = WidgetGroups.InLayout;
            (_trendChartGroup as IRefactoryChartGroup).ChartGroupType = _chartGroupType;
            if (isDiyPage)
            {
                (_trendChartGroup as IRefactoryChartGroup).DicProportionRecord = _diyTrendIndicatorProportionConfig;
                (_trendChartGroup as IRefactoryChartGroup).TrendMainShortCutKeyIndicatorList = _trendDiyMainIndicatorVisibleList;
                (_trendChartGroup as IRefactoryChartGroup).TrendViceShortCutKeyIndicatorList = _trendDiyViceIndicatorVisibleList;
            }
            else
            {
                (_trendChartGroup as IRefactoryChartGroup).DicProportionRecord = GetIndicatorProportionConfig("trend_deputy");
                (_trendChartGroup as IRefactoryChartGroup).TrendMainShortCutKeyIndicatorList = GetMainIndicatorConfig("trend_main_indicator_last_visible");
                (_trendChartGroup as IRefactoryChartGroup).TrendViceShortCutKeyIndicatorList = GetMainIndicatorConfig("trend_vice_indicator_last_visible");
            }
            (_trendChartGroup as IRefactoryChartGroup).AllIndicatorKeys = TrendIndicator;
            (_trendChartGroup as IRefactoryChartGroup).is_have_cross_line = true;
            (_trendChartGroup as IRefactoryChartGroup).InitializeLayout();
            (_trendChartGroup as IRefactoryChartGroup).IndicatorGroupName = _pageName;
            if (isDiyPage)
            {
                (_trendChartGroup as IRefactoryChartGroup).ShowIndicatorKeys = _diyTrendShowIndicatorKeys;
            }
            else
            {
                (_trendChartGroup as IRefactoryChartGroup).ShowIndicatorKeys = GetIndicatorKeys("trend_index");
            }
            if (_chartGroupType == ChartGroupBusType.UserDefine)
            {
                (_trendChartGroup as IRefactoryChartGroup).IsLoadIndicatorsBySecurity = true;
            }
            // The context menu is bound and the functions registered after layout and indicators
            // are set. DrawlineControlVisibleChanged starts false, and only
            // SetDrawLineContorlVisible sets it true when the draw-line bar actually toggles.
            objComponentEngine.BindChartGroupContextMenu(_trendChartGroup as IRefactoryChartGroup, FuturesPageHelper.TrendMenuList, ref trendFunctionList);
            objComponentEngine.RegisterFunctionByComponentType(_trendChartGroup as IChartRegisterable, trendFunctionList);

            (_trendChartGroup as IRefactoryChartGroup).DrawlineControlVisibleChanged = false;

            (_trendChartGroup as IChartChangePeriodEvent).ChartChangePeriodEventHandler +=
                MainChartGroup_ChartChangePeriodEventHandler;
            // Visibility changes are forwarded through TrendIsVisibleChanged, and a double click
            // on the trend chart can open the daily chart.
            _trendChartGroup.IsVisibleChanged += _trendChartGroup_IsVisibleChanged;
            _trendChartGroup.MouseLeftButtonDown += _trendChartGroup_MouseLeftButtonDown;
            var candleGroupObj = ModuleHost.CreateObject(WidgetKeys.RefactoryChartGroup, _ownerWindow) as IChartGroupAgent;
            _candleChartGroup = candleGroupObj.MakeChartGroup(ChartFamily.Candle, true) as Widget;

            (_candleChartGroup as IRefactoryChartGroup).ChartGroupType = _chartGroupType;
            (_candleChartGroup as IRefactoryChartGroup).is_have_cross_line = true;
            (_candleChartGroup as IRefactoryChartGroup).InitializeLayout();
            _candleChartGroup.CastGroup = WidgetGroups.InLayout;

            (_candleChartGroup as IRefactoryChartGroup).IndicatorGroupName = _pageName;
            if (isDiyPage)
            {
                (_candleChartGroup as IRefactoryChartGroup).DicProportionRecord = _diyCondleIndicatorProportionConfig;
                (_candleChartGroup as IRefactoryChartGroup).CandleMainIndicatorVisibleDic = _diyMainIndicatorOrderConfig;
                (_candleChartGroup as IRefactoryChartGroup).CandleMainShortCutKeyIndicatorList = _candleDiyMainIndicatorVisibleList;
                (_candleChartGroup as IRefactoryChartGroup).CandleViceShortCutKeyIndicatorList = _candleDiyViceIndicatorVisibleList;
            }
            else
            {
                (_candleChartGroup as IRefactoryChartGroup).DicProportionRecord = GetIndicatorProportionConfig("candle_deputy");
                (_candleChartGroup as IRefactoryChartGroup).CandleMainIndicatorVisibleDic = GetMainIndicatorConfigDic("candle_main_indicator_order");
                (_candleChartGroup as IRefactoryChartGroup).CanShowWaterMark = true;
                (_candleChartGroup as IRefactoryChartGroup).CandleMainShortCutKeyIndicatorList = GetMainIndicatorConfig("candle_main_indicator_last_visible");
                (_candleChartGroup as IRefactoryChartGroup).CandleViceShortCutKeyIndicatorList = GetMainIndicatorConfig("candle_vice_indicator_last_visible");
            }
            // The watermark is switched off when a multi-period page already exists. On the call
            // from InitView it doesn't exist yet, so the setting above stands.
            if (_mutilPeriodPage != null)
            {
                (_candleChartGroup as IRefactoryChartGroup).CanShowWaterMark = false;
            }

            // Candle indicators come from this page's entry in the system-wide map from page names
            // to indicator sets. A page without an entry gets only the candle pack key.
            HashSet<string> keys = null;
            if(Hevo.Sdk.system_variable_instance.instance.PageNameToCandleIndicatorsDic.TryGetValue(_pageName,out keys))
            {
                (_candleChartGroup as IRefactoryChartGroup).AllIndicatorKeys = keys;
            }
            else
            {
                (_candleChartGroup as IRefactoryChartGroup).AllIndicatorKeys = new HashSet<string>{indictorskeys.CandlePack};
            }

            if (isDiyPage)
            {
                (_candleChartGroup as IRefactoryChartGroup).ShowIndicatorKeys = _diyCondleShowIndicatorKeys;
            }
            else
            {
                (_candleChartGroup as IRefactoryChartGroup).ShowIndicatorKeys = GetIndicatorKeys("candle_index");
            }
            if (_chartGroupType == ChartGroupBusType.UserDefine)
            {
                (_candleChartGroup as IRefactoryChartGroup).IsLoadIndicatorsBySecurity = true;
            }
            //导图菜单
            objComponentEngine.BindChartGroupContextMenu(_candleChartGroup as IRefactoryChartGroup, FuturesPageHelper.CandleMenuList, ref candleFunctionList);
            objComponentEngine.RegisterFunctionByComponentType(_candleChartGroup as IChartRegisterable, candleFunctionList);
            (_candleChartGroup as IRefactoryChartGroup).DrawlineControlVisibleChanged = false;
            (_candleChartGroup as IChartChangePeriodEvent).ChartChangePeriodEventHandler += MainChartGroup_ChartChangePeriodEventHandler;
            _candleChartGroup.IsVisibleChanged += _candleChartGroup_IsVisibleChanged;

            // The returned panel gets its children only later, in InitView.
            return _chartMainPanel;
        }

        private void MainChartGroup_ChartChangePeriodEventHandler(object sender, string name, int periodID)
        {
            // Chart groups report a period change by tab text. Every tab whose Content text equals
            // name is checked, which runs its Checked handler if it wasn't checked yet. Tabs whose
            // Content is a control compare the control's ToString text.
            foreach (var btn in _btnList)
            {
                if (btn != null)
                {
                    HevoTag tag = btn as HevoTag;

                    if (tag.Content.ToString() == name)
                    {
                        tag.IsChecked = true;
                    }
                }

            }
        }

        private void MakeTickChartGroup()
        {
            // Returns without touching anything when tick is disabled. ChartTabBarSelectionChanged
            // then passes null to UpdateChartGroupVisiable, which leaves the current view as it
            // is.
            if (!_tickEnable)
            {
                return;
            }

            var objComponentEngine = ModuleHost.CreateObject(WidgetKeys.RefactoryComponent) as IComponentAgent;
            var isDiyPage = ChartGroupType == ChartGroupBusType.UserDefine;
            objComponentEngine.InitFunctionByComponentType(ChartFamily.Tick, TickFuncList, ref tickFunctionList, !isDiyPage);//初始化后复合组件K线不返回注册，需手动注册

            var objGroupEngine = ModuleHost.CreateObject(WidgetKeys.RefactoryChartGroup, _ownerWindow) as IChartGroupAgent;
            // Built like the trend group, but the second MakeChartGroup argument is false and the
            // shown indicators always come from "tick_index", even on user-defined pages.
            _tickChartGroup = objGroupEngine.MakeChartGroup(ChartFamily.Tick, false) as Widget;
            (_tickChartGroup as IRefactoryChartGroup).ChartGroupType = _chartGroupType;
            _tickChartGroup.CastGroup = WidgetGroups.InLayout;
            (_tickChartGroup as IRefactoryChartGroup).IndicatorGroupName = _pageName;
            (_tickChartGroup as IRefactoryChartGroup).is_have_cross_line = true;
            (_tickChartGroup as IRefactoryChartGroup).InitializeLayout();
            (_tickChartGroup as IRefactoryChartGroup).AllIndicatorKeys = TickIndicator;
            (_tickChartGroup as IRefactoryChartGroup).ShowIndicatorKeys = GetIndicatorKeys("tick_index");
            if (_chartGroupType == ChartGroupBusType.UserDefine)
            {
                (_tickChartGroup as IRefactoryChartGroup).IsLoadIndicatorsBySecurity = true;
            }
            //导图菜单
            objComponentEngine.BindChartGroupContextMenu(_tickChartGroup as IRefactoryChartGroup, FuturesPageHelper.TickMenuList, ref tickFunctionList);
            objComponentEngine.RegisterFunctionByComponentType(_tickChartGroup as IChartRegisterable, tickFunctionList);
            (_tickChartGroup as IRefactoryChartGroup).DrawlineControlVisibleChanged = false;

            (_tickChartGroup as IRefactoryChartGroup).ParentGrid = (_trendChartGroup as IRefactoryChartGroup).ParentGrid; // 此处必须设置，否则imgTrendChart 与 imgTickChart无法显示

            // 紧跟动态创建的策略逻辑，设置当前的证券，否则创建之后渲染时拿不到证券
            if (!Security.IsNullOrBad(security))
            {
                (_tickChartGroup as ISecuritySettable).security = security;
            }
        }
        public void PreviewKeyDownHandler(HotkeyEnum hotkeyEnum,object obj, KeyEventArgs e)
        {
            // Keys typed into a TextBox or RichTextBox are left alone, so text editing isn't
            // turned into chart actions.
            if ((Keyboard.FocusedElement != null && Keyboard.FocusedElement is TextBox) || (Keyboard.FocusedElement != null && Keyboard.FocusedElement is RichTextBox))
            {
                return;
            }
            //全屏快捷键
            if(hotkeyEnum == HotkeyEnum.FullScreenHinge)
            {
                // Each branch runs its handler, reports the hotkey through
                // HotKeyManager.SendAction and returns, so at most one action runs per key. The
                // handlers set e.Handled themselves where they take the key.
                FullScreenDisplayHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //返回列表
            if(hotkeyEnum == HotkeyEnum.GroupReturnList)
            {
                GroupReturnBackListHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //盘口伸缩
            if (hotkeyEnum == HotkeyEnum.PkPositionVisible)
            {
                PkPositionVisibleHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //画线下单
            if (hotkeyEnum == HotkeyEnum.DrawTradeLine)
            {
                TradeDrawLineHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //预警画线
            if (hotkeyEnum == HotkeyEnum.DrawLineWarning)
            {
                DrawLineWarningHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //画线工具
            if (hotkeyEnum == HotkeyEnum.OpenDrawLineTool)
            {
                OpenDrawLineToolHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //叠加品种
            if (hotkeyEnum == HotkeyEnum.SuperpositionSecurities)
            {
                SecuritiesOfSuperpositionHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //切换主图标的指标
            if (hotkeyEnum == HotkeyEnum.AlternativeCandleTarget)
            {
                SwitchKLineMainTargetHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //切换主图指标反向
            if (hotkeyEnum == HotkeyEnum.AlternativeReCandleTarget)
            {
                ReverseSwitchKLineMainTargetHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //切换副图指标
            if (hotkeyEnum == HotkeyEnum.AlternativeCandleChildTarget)
            {
                SwitchKLineAssistantTargetHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //切换副图指标反向
            if (hotkeyEnum == HotkeyEnum.AlternativereCandleChildTarget)
            {
                ReverseSwitchKLineAssistantTargetHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //隐藏K线上的指标
            if (hotkeyEnum == HotkeyEnum.HideCandleTarget)
            {
                HideMainTargetHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //隐藏副图上的指标
            if (hotkeyEnum == HotkeyEnum.HideCandleChildTarget)
            {
                HideAssistantTargetHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //ma设置开关
            if (hotkeyEnum == HotkeyEnum.ChangeMAShow)
            {
                ChangeMAShowHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //删除收藏
            if (hotkeyEnum == HotkeyEnum.DeleteFavoritePage)
            {
                DeleteFavouritePageHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //收藏
            if (hotkeyEnum == HotkeyEnum.InsertFavoritePage)
            {
                InsertFavouritePageHotKey(obj, e);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //复权
            if(hotkeyEnum == HotkeyEnum.Fuquan1 || hotkeyEnum == HotkeyEnum.Fuquan2)
            {
                // Both price adjustment keys share one handler, which passes the pressed enum on
                // as the chart group's parameter.
                FuquanHotKey(e, hotkeyEnum);
                HotKeyManager.SendAction(hotkeyEnum);
                return;
            }

            //截图分享
            if(hotkeyEnum == HotkeyEnum.ScreenShot)
            {
                // The screenshot key is the only one that is marked handled here and not reported
                // to HotKeyManager.
                StartScreenShotShare();
                e.Handled = true;
            }
        }
        #endregion


        #region implement INMainChartGroup

        // 初始化显示
        public void InitView(string pageName,bool tickEnable=false)
        {
            // _pageName has to be set first because MakeChartGroup reads indicator configuration
            // by page name.
            _pageName = pageName;
            // MakeChartGroup must run before InitChartTabBar, which adds the trend and candle
            // groups to ControlGrid; the grid's child collection would reject a null element.
            MakeChartGroup(tickEnable);
            _midPanel.SizeChanged += OnPeriodSizeChanged;
            // Docked top in this order: tab bar, draw-line border, then ControlGrid, which is the
            // last child and so fills the remaining height.
            _chartMainPanel.AddChild(_chartTabBar, Dock.Top);
            _chartMainPanel.AddChild(_drawlineControlBorder, Dock.Top);
            _chartMainPanel.AddChild(ControlGrid, Dock.Top);

            InitChartTabBar();

            InitDrawlinePanel();

            this.IsVisibleChanged += HandleIsVisibleChanged;

            // AddControlToGrid collapsed the trend group, so making it visible here gives
            // time-sharing as the first view until a recorded selection is restored.
            _trendChartGroup.Visibility = Visibility.Visible;

            this.Child = _chartMainPanel;
        }

        private void InitDrawlinePanel()
        {
            DockPanel panel = new DockPanel()
            {
                LastChildFill = false,
                VerticalAlignment = VerticalAlignment.Center,
                Margin=new Thickness(0,0,0,1)
            };
            // The draw-line control comes from ModuleHost. When it is unavailable the border is
            // collapsed with zero height and _drawlineControl stays null, which every later use
            // checks.
            _drawlineControl = ModuleHost.CreateObject(WidgetKeys.DrawlineControl) as UIElement;

            if (_drawlineControl == null)
            {
                _drawlineControlBorder.Height = 0;
                _drawlineControlBorder.Visibility = Visibility.Collapsed;
                return;
            }
            panel.AddChild(_drawlineControl, Dock.Left);
            _drawlineControlBorder.Child = panel;
            _drawlineControlBorder.SetResourceReference(Border.BorderBrushProperty, BrushKeys.F2);
            _drawlineControlBorder.SetResourceReference(Border.BackgroundProperty, BrushKeys.F1);
            // The bar starts collapsed. SetDrawlineEnable shows it according to the saved
            // preference once a tab is selected.
            _drawlineControlBorder.Visibility = Visibility.Collapsed;
            IDrawLineControl drawLine = _drawlineControl as IDrawLineControl;
            if (drawLine != null)
            {
                // The owner type is set only for UserDefine and Quote pages.
                if(ChartGroupType == ChartGroupBusType.UserDefine)
                {
                    drawLine.SetDrawLineControlOwnerType(DrawLineControlOwnerType.Diy);
                }
                else if(ChartGroupType == ChartGroupBusType.Quote)
                {
                    drawLine.SetDrawLineControlOwnerType(DrawLineControlOwnerType.Quote);
                }
            }
        }
        private void InitChartTabBar()
        {
            _chartTabBar.SetResourceReference(Border.BackgroundProperty, BrushKeys.F1); ;

            // User-defined pages get no collapse or full-screen buttons, so _leftButton and
            // _rightButton stay null there and the code that uses them checks first.
            if (ChartGroupType != ChartGroupBusType.UserDefine)
            {
                MakeLeftCollassedButton();
                MakeRightCollapsedButton();
                MakeFullScreenButton();
            }

            // Icon order in _rightPanel matters because each is docked Right after the collapse
            // and full-screen buttons.
            _rightPanel.AddChild(_screenShotIcon, Dock.Right);
            //screenShot
            _screenShotIcon.MouseLeftButtonUp += ScreenShot_MouseLeftButtonUp;
            _rightPanel.AddChild(_tradeLineIcon, Dock.Right);
            //tradeLine
            _tradeLineIcon.MouseLeftButtonUp += TradeLineIcon_MouseLeftButtonUp;
            _rightPanel.AddChild(_warnLineIcon, Dock.Right);
            _warnLineIcon.MouseLeftButtonUp += WarnLineIcon_MouseLeftButtonUp;
            _rightPanel.AddChild(_drawlineIcon, Dock.Right);
            _drawlineIcon.MouseLeftButtonUp += DrawlineIcon_MouseLeftButtonUp;

            // Time-sharing and daily tabs go straight into _chartTabBar before _rightPanel and
            // _midPanel, so they sit at the left. ReSetChartTabBar never rebuilds them.
            _trendTag = AddButton("Common.TimeSharing", "分时", QuotationBarCommand.Trend, Periods.trend);
            AddControlToGrid(_trendChartGroup);
            _lastSelectTabItem = _trendTag;
            _candleTag = AddButton("Common.DailyCandle", "日线", QuotationBarCommand.Candle, Periods.day);
            AddControlToGrid(_candleChartGroup);

            // _midPanel is added last and, because _chartTabBar keeps LastChildFill, it takes the
            // width left between the fixed tabs and the right icons.
            _chartTabBar.AddChild(_rightPanel, Dock.Right);
            _chartTabBar.AddChild(_midPanel, Dock.Left);

            _midPanel.Children.Add(_periodPanel);

            //ComboBox周期
            _cmbPeriodTag.Visibility = Visibility.Collapsed;
            // The combo tab stays collapsed until OnPeriodSizeChanged finds period tabs that don't
            // fit.
            _cmbPeriodTag.Content = _cmbPeriod;
            _cmbPeriodTag.PreviewMouseDown += CmbPeriodTag_PreviewMouseDown;
            _midPanel.Children.Add(_cmbPeriodTag);

            //更多周期

            _morePeriodSelector.SetBackgroundKey(BrushKeys.F1);
            Border db = new Border() { BorderThickness = new Thickness(1) };
            db.SetResourceReference(Border.BorderBrushProperty, BrushKeys.T1);
            db.Child = _morePeriodSelector;
            _morePeriodDropDownPopup.Child = db;
            _morePeriodDropDownPopup.Placement = PlacementMode.Bottom;

            // Created with the shared group name, then taken out of the group by clearing
            // GroupName, so checking it doesn't uncheck the selected period. MorePeriodTag_Click
            // also unchecks it again at the end of each click.
            _morePeriodTag = new HevoTag()
            {
                Margin = new Thickness(2, 2, 2, 2),
                Padding = new Thickness(7, 0, 7, 0),
                Content = "▪▪▪",
                GroupName = this._radioBtnGroupName,
            };
            _morePeriodTag.SetContentKey("Common.MorePeriod");

            _morePeriodDropDownPopup.PlacementTarget = _morePeriodTag;
            _morePeriodTag.GroupName = "";
            _morePeriodTag.Click += MorePeriodTag_Click;
            _midPanel.Children.Add(_morePeriodTag);//周期面板
            //多周期模式

            if (ChartGroupType != ChartGroupBusType.UserDefine)
            {
                // Only on pages that aren't user-defined. This tab gets no GroupName, so
                // ChangeBtnVisibilityStatus unchecks the other tabs itself when multi-period is
                // chosen.
                _multiPeriodModeTag = new HevoTag()
                {
                    Margin = new Thickness(2, 2, 2, 2),
                    Padding = new Thickness(7, 0, 2, 0),
                };
                MultiPeriodSplitButton = new Split_Button("多周期图", "Charting.MutilPeirod");
                MultiPeriodSplitButton.title.MouseLeftButtonDown += MultiPeriodTitle_MouseLeftButtonDown;
                MultiPeriodSplitButton.DropDownButton.PreviewMouseLeftButtonDown += MultiPeriodDropBtn_PreviewMouseLeftButtonDown;
                _multiPeriodModeTag.Content = MultiPeriodSplitButton;
                _multiPeriodLayout = new layoutSelector(false, 4);
                _multiPeriodLayout.layoutchanged += _multiPeriodLayout_layoutchanged;
                _multiPeriodPop.Child = _multiPeriodLayout;
                // The picker opens 2 below and 55 left of the bottom edge of the drop-down arrow.
                _multiPeriodPop.VerticalOffset += 2;
                _multiPeriodPop.HorizontalOffset += -55;
                _multiPeriodPop.PlacementTarget = MultiPeriodSplitButton.DropDownButton;
                _multiPeriodPop.Placement = PlacementMode.Bottom;
                _multiTimer.Elapsed += Timer_Elapsed;
                // The period in this command info is day; ChartTabBarSelectionChanged acts only on
                // the MultipItem command.
                _multiPeriodModeTag.Tag = new QuotationBarCommandInfo("", QuotationBarCommand.MultipItem, Periods.day);
                _multiPeriodModeTag.Name = "多周期图";
                _multiPeriodModeTag.IsChecked = false;
                _multiPeriodModeTag.Checked += HandleTabBarCommand;
                _midPanel.Children.Add(_multiPeriodModeTag);
            }


            //个股资料
            _f10Tag = new HevoTag()
            {
                Margin = new Thickness(2, 2, 2, 2),
                Padding = new Thickness(7, 0, 7, 0),
                Content = "个股资料",
                GroupName = this._radioBtnGroupName,
            };
            // The text set here is only the starting label; SetF10Tag renames or hides the tab for
            // each security.
            _f10Tag.SetContentKey("Common.StockProfile");
            _f10Tag.Tag = new QuotationBarCommandInfo("", QuotationBarCommand.F10, Periods.day);
            _f10Tag.Checked += HandleTabBarCommand;
            _midPanel.Children.Add(_f10Tag);

            _btnDiy.Click += Btn_diy_Click;
            _btnOk.Click += Btn_ok_Click;
            // These two subscriptions are made here rather than in the constructor; Dispose
            // removes both.
            ConsoleCommands.F10_url_change_cast.GetCommandBinding(_ownerWindow).Executed += OnF10UrlChange;
            ConsoleEvents.ChangeHotKeyExplain += UpdateToolTipWhenChange;
        }

        /// <summary>
        /// 快捷键说明变更时刷新提示
        /// </summary>
        private void UpdateToolTipWhenChange(HotkeyEnum hotkeyEnum)
        {
            // Only the five hotkeys that appear in this bar's tool tips cause a refresh.
            if (hotkeyEnum == HotkeyEnum.FullScreenHinge ||
                hotkeyEnum == HotkeyEnum.OpenDrawLineTool ||
                hotkeyEnum == HotkeyEnum.DrawTradeLine ||
                hotkeyEnum == HotkeyEnum.ScreenShot ||
                hotkeyEnum == HotkeyEnum.DrawLineWarning)
            {
                UpdateToolTipText();
                HotKeyManager.SendAction(hotkeyEnum);
            }
        }

        /// <summary>
        /// 获取已启用的全局快捷键文字
        /// </summary>
        private static string GetHotKeyText(HotkeyEnum hotkeyEnum)
        {
            // SingleOrDefault allows at most one enabled entry per hotkey and throws if there are
            // more. No entry gives null, and the placeholder "无" becomes empty, so in both cases
            // the caller's label shows without a key.
            string hotKeyText = HotKeyManager.HotKeyGlobalValueList
                .Where(model => model.GlobalEnable)
                .SingleOrDefault(model => model.GlobalHotkeyEnum == hotkeyEnum)?.GlobalHotKeyValue;
            return hotKeyText == "无" ? string.Empty : hotKeyText;
        }

        /// <summary>
        /// 刷新图标提示中的快捷键
        /// </summary>
        private void UpdateToolTipText()
        {
            string hotKeyText = GetHotKeyText(HotkeyEnum.FullScreenHinge);
            // The full-screen tool tip stays null until MakeFullScreenButton sets it. On
            // user-defined pages the method therefore returns here and the icon tool tips keep
            // their initial text.
            if (_fullscreenButton.ToolTip == null)
            {
                return;
            }
            // Whether the button is in its expand or exit state is read back from its tool tip
            // text. FullScreen and UnFullScreen set the plain prefix before calling this method.
            if (_fullscreenButton.ToolTip.ToString().Contains("全屏展开"))
            {
                _fullscreenButton.ToolTip = "全屏展开" + hotKeyText;
            }
            else
            {
                _fullscreenButton.ToolTip = "退出全屏" + hotKeyText;
            }

            _drawlineIcon.ToolTip = "画线" + GetHotKeyText(HotkeyEnum.OpenDrawLineTool);
            _warnLineIcon.ToolTip = "画线预警" + GetHotKeyText(HotkeyEnum.DrawLineWarning);

            // While FlightCache reports Offline or Connecting, the trade-line tool tip leaves out
            // the hotkey.
            if (FlightCache.flightState == FlightState.Offline || FlightCache.flightState == FlightState.Connecting)
            {
                _tradeLineIcon.ToolTip = "画线下单";
            }
            else
            {
                _tradeLineIcon.ToolTip = "画线下单" + GetHotKeyText(HotkeyEnum.DrawTradeLine);
            }

            _screenShotIcon.ToolTip = "截图分享" + GetHotKeyText(HotkeyEnum.ScreenShot);
        }

        private HevoTag AddPeriodButton(string name, QuotationBarCommand command, Period period)
        {
            // Period tabs go into _periodPanel as button tags in the shared radio group and carry
            // their command info in Tag, which HandleTabBarCommand reads.
            HevoTag tag = new HevoTag
            {
                TagType = TagType.ButtonTag,
                Content = name,
                Margin = new Thickness(2, 2, 2, 2),
                Padding = new Thickness(7, 0, 7, 0),
                GroupName = this._radioBtnGroupName,
                Tag = new QuotationBarCommandInfo(name, command, period),
            };

            tag.Checked += HandleTabBarCommand;
            _periodPanel.Children.Add(tag);

            return tag;
        }
        private void ResetMoreperiodListBox(StackPanel panel, Popup pop)
        {
            // The check boxes in the shared MultiPageSettingInstance list are rebuilt on every
            // call, one per period from GetAllPeiods, each tagged with its Period. Btn_ok_Click
            // later reads the same list.
            MultiPageSettingInstance.instance.list_check_box.Clear();
            var lists = Helpers.GetAllPeiods(false, true);
            foreach (var item in lists)
            {
                CheckBox item_ckb_open = new CheckBox()
                {
                    Padding = new Thickness(2, 2, 0, 0),
                    Content = item.name.ToString(),
                    Tag = item,
                };
                MultiPageSettingInstance.instance.list_check_box.Add(item_ckb_open);
                item_ckb_open.Margin = new Thickness(10, 0, 0, 0);
            }
            // A box is ticked when its text equals the name of a period in the current show list.
            var list_show_periods = Helpers.GetShowPeriods(false);
            foreach (CheckBox item_ckb_open in MultiPageSettingInstance.instance.list_check_box)
            {
                foreach (var checked_item in list_show_periods)
                {
                    if (checked_item.name == item_ckb_open.Content.ToString())
                    {
                        item_ckb_open.IsChecked = true;
                    }
                }
            }
            sort_list_check_box();
            // With no usable security both flags are false and nothing is hidden. Otherwise tick
            // is hidden outside home futures markets, and second periods are hidden outside
            // markets that have them.
            bool isNotHomeFut = !Security.IsNullOrBad(_security) && !MarketTypeExtension.IsChinaFutures(_security.Market);
            bool isNotSecondFut = !Security.IsNullOrBad(_security) && !MarketTypeExtension.IsHasSecondPeriodChinaFutures(_security.Market);
            panel.Children.Clear();
            foreach (CheckBox item_ckb_open in MultiPageSettingInstance.instance.list_check_box)
            {
                var lb_color = new Label()
                {
                    Content = item_ckb_open,
                    Margin = new Thickness(4, 3, 4, 3),
                };
                lb_color.MouseEnter += (sender, e) => lb_color.SetBackgroundKey(BrushKeys.F1);
                lb_color.MouseLeave += (sender, e) => lb_color.SetBackgroundKey(BrushKeys.Transparent);

                panel.Children.Add(lb_color);

                if (isNotHomeFut && (Period)item_ckb_open.Tag == Periods.tick)
                {
                    lb_color.Visibility = Visibility.Collapsed;
                }
                else if (isNotSecondFut && ((Period)item_ckb_open.Tag).IsSecond)
                {
                    lb_color.Visibility = Visibility.Collapsed;
                }
                // Second periods keep this tool tip even when they are shown.
                if (((Period)item_ckb_open.Tag).IsSecond)
                {
                    item_ckb_open.ToolTip = "秒周期仅支持国内商品期货";
                }
            }
            // Custom, separator and apply go after the boxes. The same _btnDiy and _btnOk
            // instances can be added again each time because Children.Clear above detached them.
            panel.Children.Add(_btnDiy);
            var separator = new Separator();
            panel.Children.Add(separator);
            panel.Children.Add(_btnOk);
            panel.Width = 80;
        }

        public void sort_list_check_box() //根据周期ID排序
        {
            // Sorts by real period ID into two groups, high IDs first. For example, IDs 16385,
            // 100, 12600, 16384 come out as 16384, 16385, then 100 (key 100) and 12600 (key 12600
            // - 5000 = 7600).
            SortedDictionary<int, CheckBox> sortedCheckboxes = new SortedDictionary<int, CheckBox>();
            SortedDictionary<int, CheckBox> sortedCheckboxesSencond = new SortedDictionary<int, CheckBox>();
            foreach (CheckBox item_ckb_open in MultiPageSettingInstance.instance.list_check_box)
            {
                var p = item_ckb_open.Tag as Period;
                if (p.GetRealId() >= 16384)
                {
                    sortedCheckboxes[p.GetRealId()] = item_ckb_open;

                }
                else if(p.GetRealId() >= 12544)
                {
                    sortedCheckboxesSencond[p.GetRealId() - 5000] = item_ckb_open;

                }
                else
                {
                    sortedCheckboxesSencond[p.GetRealId()] = item_ckb_open;
                }
            }
            MultiPageSettingInstance.instance.list_check_box.Clear();
            foreach (var item in sortedCheckboxes)
            {
                MultiPageSettingInstance.instance.list_check_box.Add(item.Value);
            }

            foreach (var item in sortedCheckboxesSencond)
            {
                MultiPageSettingInstance.instance.list_check_box.Add(item.Value);
            }
        }

        /// <summary>
        /// 添加周期CmbItem
        /// </summary>
        private void AddPeriodCmbItem(QuotationBarCommand command, Period period)
        {
            // Each combo item repeats a period tab's command info, so picking it behaves like
            // checking that tab.
            ComboBoxItem cmbItem = new ComboBoxItem()
            {
                Padding = new Thickness(7, 0, 7, 0),
            };
            cmbItem.Tag = new QuotationBarCommandInfo(period.name, command, period);
            cmbItem.Content = period.name;
            _cmbPeriod.Items.Add(cmbItem);
        }

        /// <summary>
        /// 添加顶部按钮
        /// </summary>
        public HevoTag AddButton(string content_key, string content, QuotationBarCommand command, Period period)
        {
            // Tabs made here join the radio group and go directly into _chartTabBar, to the left
            // of everything docked after them.
            HevoTag tag = new HevoTag
            {
                Margin = new Thickness(2, 2, 2, 2),
                Padding = new Thickness(7, 0, 7, 0),
                Content = content,
                GroupName = this._radioBtnGroupName,
            };
            tag.SetContentKey(content_key);
            tag.Tag = new QuotationBarCommandInfo(content, command, period);
            tag.Checked += HandleTabBarCommand;
            _chartTabBar.Children.Add(tag);
            return tag;
        }

        //选择变化
        private void ChartTabBarSelectionChanged(QuotationBarCommandInfo commandInfo)
        {
            //分时
            if (commandInfo.command == QuotationBarCommand.Trend)
            {
                // Time-sharing shares the draw-line period logic with candle periods;
                // GetDrawLinePeriodID maps it to TRENDPERIODID.
                _currentPeriod = Periods.trend;
                UpdateChartGroupVisiable(_trendChartGroup);
                SetDrawlineControlPeriod();
                CbasControl.SendActionInPage(CbasIdPeriodSwitch, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "分时" });
            }
            //多周期模式页面
            else if (commandInfo.command == QuotationBarCommand.MultipItem)
            {
                // Pages are created on first use. ChartTabBarSelectionChanged is the only place
                // that creates the profile page, and it sets the security before the page is added
                // to the grid.
                if (_mutilPeriodPage == null)
                {
                    InitMultiPeriodPage();   //尚未创建则进行创建
                }
                UpdateChartGroupVisiable(_mutilPeriodPage);
                CbasControl.SendActionInPage(CbasIdPeriodSwitch, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "多周期图" });
            }
            //个股资料
            else if (commandInfo.command == QuotationBarCommand.F10)
            {
                if (_f10Page == null)
                {
                    _f10Page = new F10WebPage();
                    _f10Page.security = security; //一定要在加载前初始化security
                    AddControlToGrid(_f10Page);
                }
                UpdateChartGroupVisiable(_f10Page);

                CbasControl.SendActionInPage(CbasIdPeriodSwitch, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "合约资料" });
            }
            //更多周期
            //日K线
            else if (commandInfo.command == QuotationBarCommand.Candle)
            {
                var kLine = _candleChartGroup as IRefactoryChartGroup;
                if (kLine == null)
                { return; }
                // Every candle period shares one candle group; only its module_period changes, and
                // only when it differs.
                if (kLine.module_period != commandInfo.period)
                {
                    kLine.module_period = commandInfo.period;
                }
                _currentPeriod = commandInfo.period;
                UpdateChartGroupVisiable(_candleChartGroup);
                SetDrawlineControlPeriod();
                CbasControl.SendActionInPage(CbasIdPeriodSwitch, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "周期切换", commandInfo.period.name });
            }
            //分笔/tick
            else if (commandInfo.command == QuotationBarCommand.Tick)
            {
                _currentPeriod = Periods.tick; ;

                // The tick group is created on first use. When tick is disabled it stays null and
                // the visibility update below changes nothing.
                if (_tickChartGroup == null)
                {
                    MakeTickChartGroup();
                    if (_tickChartGroup != null)
                    {
                        AddControlToGrid(_tickChartGroup);
                    }
                }
                UpdateChartGroupVisiable(_tickChartGroup);
                CbasControl.SendActionInPage(CbasIdPeriodSwitch, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "Tick" });
            }
            ChangeBtnVisibilityStatus(commandInfo);

            //画线处理
            //Tick和个股资料不可画线
            if (commandInfo.command == QuotationBarCommand.Tick || commandInfo.command == QuotationBarCommand.F10)
            {
                // Tick and profile views turn drawing off and hide the bar; every other view
                // restores the saved bar state.
                SetDrawlineEnable(false);
            }
            else
            {
                SetDrawlineEnable(true);
            }
        }

        private void SetDrawlineControlPeriod()
        {
            // The draw-line control gets the current security, the period ID from
            // GetDrawLinePeriodID and ControlGrid.
            IDrawLineControl drawLineControl = _drawlineControl as IDrawLineControl;
            if (drawLineControl != null)
            {
                drawLineControl.SetPeriod(security, GetDrawLinePeriodID(), ControlGrid);
            }
        }

        private void SetDrawlineEnable(bool enable)
        {
            // needSave is false in both branches, so tab changes show or hide the bar according to
            // the saved preference without overwriting it. _f12KeyEnable set here gates
            // OpenDrawLineToolHotKey.
            if (enable)
            {
                _f12KeyEnable = true;
                bool visible;
                if (_chartGroupType == ChartGroupBusType.UserDefine)
                {
                    visible = _diyPageDrawlineBorderVisible;
                }
                else
                {
                    string config = _ownerWindow.QuotationPageConfig.GetValue("DrawlineControlVisible", "true");

                    if (!string.IsNullOrEmpty(config) && config.ToLower() == "true")
                    {
                        visible = true;
                    }
                    else
                    {
                        visible = false;
                    }
                }
                _drawlineIcon.Visibility = Visibility.Visible;
                if (visible)
                {
                    // The icon fill uses BrushKeys.C4 when the bar is to be shown and C2
                    // otherwise, the same pair SetDrawLineContorlVisible uses.
                    _drawlineIcon.SetResourceReference(HevoIcon.IconFillProperty, BrushKeys.C4);
                }
                else
                {
                    _drawlineIcon.SetResourceReference(HevoIcon.IconFillProperty, BrushKeys.C2);
                }
                SetDrawLineContorlVisible(visible, false);
            }
            else
            {
                _f12KeyEnable = false;
                _drawlineIcon.Visibility = Visibility.Collapsed;
                SetDrawLineContorlVisible(false, false);
            }
        }
        /// <summary>
        /// 通过CommandInfo选择默认项
        /// </summary>
        public void SetCheckedTagByCommandInfo(QuotationBarCommandInfo commandInfo)
        {
            // Null is ignored. The chart switches first, then the command is stored under
            // SelectionKey so ResetPeriodChecked finds it and checks the matching tab, whose
            // Checked handler may process the same command again.
            if (commandInfo == null)
            {
                return;
            }
            ChartTabBarSelectionChanged(commandInfo);
            QuotationInstance.instance.SetSelectedCommand(SelectionKey, commandInfo);

            ResetPeriodChecked();
        }

        /// <summary>
        /// 将图表控件加入底层容器，默认隐藏
        /// </summary>
        private void AddControlToGrid(UIElement obj)
        {
            // Every chart and page sits in cell 0,0 and they overlap. _groupControlList is what
            // UpdateChartGroupVisiable walks to keep only one of them visible.
            _groupControlList.Add(obj);
            ControlGrid.Children.Add(obj);
            obj.Visibility = Visibility.Collapsed;
            Grid.SetRow(obj, 0);
            Grid.SetColumn(obj, 0);
        }

        /// <summary>
        /// 只显示指定的图表控件
        /// </summary>
        private void UpdateChartGroupVisiable(UIElement obj)
        {
            // A null target leaves every visibility unchanged.
            if (obj != null)
            {
                foreach (UIElement control in _groupControlList)
                {
                    if (control == obj)
                    {
                        control.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        control.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// 根据tag控制控件
        /// </summary>
        private void ChangeBtnVisibilityStatus(QuotationBarCommandInfo commandInfo)
        {
            // The right collapse button is hidden while the profile is shown, and shown otherwise
            // unless the view is full screen. F10PageVisibleChanged tells listeners whether the
            // profile is visible.
            if (commandInfo.command == QuotationBarCommand.MultipItem)//多周期模式时
            {
                if (!_isFullScreen && _rightButton != null)
                {
                    _rightButton.Visibility = Visibility.Visible;
                }
                
                F10PageVisibleChanged?.Invoke(Visibility.Collapsed);
            }
            else if (commandInfo.command == QuotationBarCommand.F10)
            {
                if (_rightButton != null)
                {
                    _rightButton.Visibility = Visibility.Collapsed;
                }
                F10PageVisibleChanged?.Invoke(Visibility.Visible);
            }
            else
            {
                if (!_isFullScreen && _rightButton != null)
                {
                    _rightButton.Visibility = Visibility.Visible;
                }
                
                F10PageVisibleChanged?.Invoke(Visibility.Collapsed);
            }

            //取消除当前选中周期的checked状态
            if (commandInfo.command == QuotationBarCommand.MultipItem)
            {
                // The multi-period tab is outside the radio group, so every other tab is unchecked
                // by hand, and the combo tab too when it is showing.
                foreach (var item in _btnList)
                {
                    if (item != _multiPeriodModeTag)
                    {
                        item.IsChecked = false;
                    }
                }

                if (_cmbPeriodTag.Visibility == Visibility.Visible)
                {
                    _cmbPeriodTag.IsChecked = false; //不会触发selchanged
                }
            }
            else
            {              
                // Going from an ordinary tab to the combo unchecks every tab in _btnList. Going
                // from the combo to a tab unchecks the combo tab. Moving between ordinary tabs
                // clears the multi-period and combo tabs. Combo to combo changes nothing.
                if (_currentSelectTabItem == _cmbPeriodTag && _lastSelectTabItem != _cmbPeriodTag)
                {
                    //先点击更多周期或在更多周期中选择一个周期，模拟多周期模式选择方式
                    foreach (var item in _btnList)
                    {
                        item.IsChecked = false;
                    }
                }
                else if (_currentSelectTabItem != _cmbPeriodTag && _lastSelectTabItem == _cmbPeriodTag)
                {
                    //从其它周期切换至普通周期
                    _cmbPeriodTag.IsChecked = false;
                }
                else if (_currentSelectTabItem != _cmbPeriodTag && _lastSelectTabItem != _cmbPeriodTag)
                {
                    //切换为CmbBox中的周期
                    if (_multiPeriodModeTag != null)
                    {
                        _multiPeriodModeTag.IsChecked = false;
                    }

                    if (_cmbPeriodTag.Visibility == Visibility.Visible)
                    {
                        _cmbPeriodTag.IsChecked = false;  //不会触发selchanged
                    }
                }
            }
        }

        /// <summary>
        /// 设置个股资料按钮的值
        /// </summary>
        private void SetF10Tag()
        {
            // With no usable security, or before InitChartTabBar has created the tab, the tab is
            // hidden and nothing else runs.
            if (Security.IsNullOrBad(security) || _f10Tag == null)
            {
                if (_f10Tag != null) { _f10Tag.Visibility = Visibility.Collapsed; }
                return;
            }
            // Markets on this list or matching any of the market tests hide the profile tab.
            if (security.Market.IsOneOf(Markets.UsaIndex, Markets.ThsIndex, Markets.ThsTreeIndustry, Markets.ShangHaiGold, Markets.HongkongIndex, Markets.USKI, 
                    Markets.UZKI, Markets.SpecialFutures, Markets.PreciousMetal) || security.Market.IsOneOfForeign()
                || security.Market.IsNeedReveal() || security.Market.IsForeignExchange() || security.Market.IsArbitrageMarket())
            {
                _f10Tag.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                if (security.Market.IsProOrderFuture())
                {
                    // For these futures, codes ending in LX0 to LX3 also hide the tab.
                    if (security.Code.ToString().EndsWith("LX0") || security.Code.ToString().EndsWith("LX1") || security.Code.ToString().EndsWith("LX2") || security.Code.ToString().EndsWith("LX3"))
                    {
                        _f10Tag.Visibility = Visibility.Collapsed;
                        return;
                    }
                    _f10Tag.Visibility = Visibility.Visible;
                }
                else
                    _f10Tag.Visibility = Visibility.Visible;
            }

            // The label depends on the security: REITs first, then funds, then the listed futures
            // markets, and the stock profile label for everything else.
            if (SecurityToBlock.instance.IsREITs(security))
            {
                _f10Tag.Content = "REITs资料";
            }
            else if (security.Market.IsOneOf(Markets.ShenzhenFund, Markets.ShanghaiFund) || SecurityExtension.IsOtcFund(security))
            {
                _f10Tag.Content = "基金资料";
            }
            else if (security.Market.IsOneOf(Markets.ShangHaiFutures, Markets.DaLianFutures, Markets.ZhengZhouFutures, Markets.IndexFuture, Markets.GuangZhouFutures))
            {
                _f10Tag.Content = "合约资料";
            }
            else
            {
                _f10Tag.Content = "个股资料";
            }
        }

        private void LoadPeriodBtn()
        {
            // The configured show periods are sorted with Helpers.SortListPeriod before the period
            // tabs are rebuilt from them.
            List<Period> src = Helpers.GetShowPeriods(false);
            src = Helpers.SortListPeriod(src);
            ReSetChartTabBar(src);
        }

        /// <summary>
        /// 重新加载周期按钮并恢复选中状态
        /// </summary>
        private void ApplyPeriods()
        {
            // Rebuilding the tabs comes before restoring the checked tab, because
            // ResetPeriodChecked searches the new _btnList and combo items.
            LoadPeriodBtn();
            ResetPeriodChecked();
        }

        public void ReSetChartTabBar(List<Period> listPeriod)
        {
            // With no usable security both flags are false, so tick and second periods are left
            // out of both the tabs and the combo.
            bool isHomeFut = !Security.IsNullOrBad(_security) && _security.Market.IsChinaFutures();
            bool isOverFut = !Security.IsNullOrBad(_security) && _security.Market.IsHasSecondPeriodChinaFutures();

            // The handler is detached while the combo is cleared and refilled and its first item
            // selected, so none of those changes switches the chart.
            _cmbPeriod.SelectionChanged -= CmbPeriod_SelectionChanged;

            _cmbPeriod.Items.Clear();
            _periodPanel.Children.Clear();
            foreach (Period period in listPeriod)
            {
                if (!isHomeFut && period == Periods.tick)
                {
                    //非国内期货品种不显示分笔
                    continue;
                }
                if (!isOverFut && period.IsSecond)
                {
                    continue;
                }
                // Tick gets the Tick command so that selecting it builds the tick group. Every
                // other period uses the shared candle group.
                if (period == Periods.tick)
                {
                    AddPeriodButton(period.name, QuotationBarCommand.Tick, period);
                    AddPeriodCmbItem(QuotationBarCommand.Tick, period);
                }
                else
                {
                    AddPeriodButton(period.name, QuotationBarCommand.Candle, period);
                    AddPeriodCmbItem(QuotationBarCommand.Candle, period);
                }
            }
            // Rebuilt after the period tabs, so _btnList is always time-sharing, daily, the
            // middle-panel tabs, then the period tabs.
            _btnList.Clear();
            _btnList.Add(_trendTag);
            _btnList.Add(_candleTag);

            foreach (object obj in _midPanel.Children)
            {
                HevoTag tag = obj as HevoTag;
                if (tag != null && tag.Tag is QuotationBarCommandInfo)
                {
                    _btnList.Add(tag);
                }
            }

            foreach (object obj in _periodPanel.Children)
            {
                HevoTag tag = obj as HevoTag;
                if (tag != null && tag.Tag is QuotationBarCommandInfo)
                {
                    _btnList.Add(tag);
                }
            }
            // Overflow is recomputed right away. Passing a null sender stops OnPeriodSizeChanged
            // from calling ResetPeriodChecked, which ApplyPeriods runs next anyway.
            OnPeriodSizeChanged(null, null);

            //设置CMBPeriod选中第一个，等下次用户选择时执行有效
            if (_cmbPeriod.SelectedItem == null)
            {
                _cmbPeriod.SelectedIndex = 0;
            }
            _cmbPeriod.SelectionChanged += CmbPeriod_SelectionChanged;
        }
        #endregion

        #region Level3->Private method
        //multiPeriod处理
        #region multiPeriod

        private void HandleTabBarCommand(object sender, RoutedEventArgs e)
        {
            // sender has to be a HevoTag whose Tag holds a QuotationBarCommandInfo, as every tab
            // wired to this handler does.
            var tab = sender as HevoTag;
            QuotationBarCommandInfo commandInfo = tab.Tag as QuotationBarCommandInfo;

            if (ChartGroupType == ChartGroupBusType.UserDefine)
            {
                _diySelectCommand = commandInfo;
            }
            else
            {
                QuotationInstance.instance.SetSelectedCommand(SelectionKey, commandInfo);
            }

            // The current tab is set before ChartTabBarSelectionChanged and the last tab after it,
            // because ChangeBtnVisibilityStatus compares the pair to see where the selection came
            // from.
            _currentSelectTabItem = tab;

            ChartTabBarSelectionChanged(commandInfo);
            _lastSelectTabItem = tab;
            // The combo tab is unchecked after every tab choice; CmbPeriod_SelectionChanged and
            // ClickPeriodTag check it again when the combo is used.
            _cmbPeriodTag.IsChecked = false;

            //设置焦点
            if (IsCheckSetFocus)
            {
                // Focus moves only while IsCheckSetFocus is true. ResetPeriodChecked turns it off
                // while it checks tabs, so restoring a selection doesn't steal keyboard focus.
                if (commandInfo.command == QuotationBarCommand.Candle)
                {
                    _candleChartGroup.Focus();
                }
                if (commandInfo.command == QuotationBarCommand.Trend)
                {
                    _trendChartGroup.Focus();
                }
                if (commandInfo.command == QuotationBarCommand.Tick)
                {
                    _tickChartGroup?.Focus();
                }
            }

        }

        //自定义周期界面处理
        private void Btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Collects the ticked periods from the shared check-box list and closes the popup
            // before saving.
            List<Period> listPeriods = new List<Period>();
            Hevo.Core.Period temp_period;
            foreach (CheckBox ckb in MultiPageSettingInstance.instance.list_check_box)
            {
                if (ckb.IsChecked == true)
                {
                    temp_period = ckb.Tag as Hevo.Core.Period;
                    listPeriods.Add(temp_period);
                }
            }
            _morePeriodDropDownPopup.IsOpen = false;
            string periods = string.Empty;
            foreach (Period period in listPeriods)
            {
                // Each period is saved as "id|name," so two ticked periods give "a|x,b|y," with
                // their own IDs and names.
                periods += String.Format("{0}|{1},", period.Id(), period.name);
            }

            // With nothing ticked, day alone is saved, so the tab bar still has at least one
            // period.
            if (listPeriods.Count == 0)
            {
                temp_period = Periods.day;
                periods += String.Format("{0}|{1},", temp_period.Id(), temp_period.name);
            }

            personal_center.instance.SetValue("periods/show_period", periods, true);
            // ApplyPeriod is static, so every chart group's ConsoleEvents_ApplyPeriod runs and the
            // visible ones reload their tabs from the saved list.
            ConsoleEvents.InvokeApplyPeriod();
            if (_mutilPeriodPage != null)
            {
                _mutilPeriodPage.ReloadPeriodCmb();
            }
        }
        /// <summary>
        /// Unhooks both window handlers once the dialog closes, so the dialog keeps no reference to
        /// this control.
        /// </summary>
        private void CustomPeriodWindow_Closed(object sender, EventArgs e)
        {
            (sender as HevoWindow).Closed -= CustomPeriodWindow_Closed;
            (sender as HevoWindow).Loaded -= CustomPeriodWindow_Loaded;
        }
        private void CustomPeriodWindow_Loaded(object sender, RoutedEventArgs e)
        {
            HevoWindow customPeriodWindow = sender as HevoWindow;
            // Styles the dialog after it loads: no caption border, no resizing, and no minimize or
            // maximize buttons.
            customPeriodWindow.CaptionBar.BorderThickness = ThickNessHelper.zero;
            customPeriodWindow.ResizeMode = ResizeMode.NoResize;
            customPeriodWindow.SetTitleContent("自定义周期");
            customPeriodWindow.MinimizeButton.Visibility = Visibility.Collapsed;
            customPeriodWindow.MaximizeButton.Visibility = Visibility.Collapsed;
        }

        private void Btn_diy_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the dialog closes, so the apply event and the multi-period
            // combo reload run once, after the custom periods may have changed.
            HevoWindow custom_period_window = new HevoWindow(true, false)
            {
                Title = "自定义周期",
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize
            };
            CustomPeriodSetCtrol periodSetting = new CustomPeriodSetCtrol();
            custom_period_window.Content = periodSetting;
            custom_period_window.Owner = HevoWindow.GetParentWindow(this);
            custom_period_window.SizeToContent = SizeToContent.WidthAndHeight;
            custom_period_window.EnableEscapeQuit();
            custom_period_window.EnableDragging();
            custom_period_window.Loaded += CustomPeriodWindow_Loaded;
            custom_period_window.Closed += CustomPeriodWindow_Closed;
            custom_period_window.ShowDialog();
            ConsoleEvents.InvokeApplyPeriod();
            if (_mutilPeriodPage != null)
            {
                _mutilPeriodPage.ReloadPeriodCmb();
            }
        }

        //更多周期按钮
        private void MorePeriodTag_Click(object sender, RoutedEventArgs e)
        {
            // The combo tab is unchecked and the list rebuilt before the popup opens. Handled and
            // the final uncheck keep the more-periods tab from staying selected.
            _cmbPeriodTag.IsChecked = false;
            ResetMoreperiodListBox(_morePeriodSelector, _morePeriodDropDownPopup);
            _morePeriodDropDownPopup.StaysOpen = false;
            _morePeriodDropDownPopup.IsOpen = true;
            e.Handled = true;
            _morePeriodTag.IsChecked = false;
        }

        //控件可见性变化时恢复周期和折叠状态
        private void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming visible reloads the periods and restores the collapse and full-screen state
            // from the saved layout value. Hiding only closes the more-periods popup.
            if ((bool)e.NewValue)
            {
                ApplyPeriods();
                string collapseConfig = personal_center.instance.GetLayoutValue(QuotationLayoutKeys.SHSZ, "collapsed_button");
                if (_rightButton != null)
                {
                    // A layout string containing the right button's key shows the left-pointing
                    // image on that button; the left button works the same way with its own key.
                    if (collapseConfig.Contains("quotation_page_right_button"))
                    {
                        _rightButton.Content = _rightImageLeft;
                    }
                    else
                    {
                        _rightButton.Content = _rightImageRight;
                    }
                }
                if (_leftButton != null)
                {
                    if (collapseConfig.Contains("quotation_page_left_button"))
                    {
                        _leftButton.Content = _leftImageRight;
                    }
                    else
                    {
                        _leftButton.Content = _leftImageLeft;
                    }
                }
                // Full screen is restored only where both collapse buttons exist, so never on
                // user-defined pages.
                if (_leftButton != null && _rightButton != null)
                {
                    if (collapseConfig.Contains("quotation_page_full_screen"))
                    {
                        FullScreen();
                    }
                    else
                    {
                        UnFullScreen();
                    }
                }
            }
            else
            {
                _morePeriodDropDownPopup.IsOpen = false;
            }
        }
        #endregion
        //其它周期CmbPeriod处理
        #region OtherPeriod
        private void CmbPeriod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns at once while ResetPeriodChecked is only syncing the combo's displayed item.
            if (!_isAllowChangePeriod)
            {
                return;
            }

            if (_cmbPeriod.SelectedItem == null)
            {
                return;
            }
            // The combo tab is checked even if it turns out to be hidden; the period is applied
            // only when the tab is visible.
            _cmbPeriodTag.IsChecked = true;
            if (_cmbPeriodTag.Visibility != Visibility.Visible) return;

            if (_cmbPeriod.SelectedItem != null)
            {
                // Stores and applies the choice like HandleTabBarCommand, with the combo tab as
                // both the current and then the last selected item.
                var commandInfo = (_cmbPeriod.SelectedItem as ComboBoxItem).Tag as QuotationBarCommandInfo;

                if (ChartGroupType == ChartGroupBusType.UserDefine)
                {
                    _diySelectCommand = commandInfo;
                }
                else
                {
                    QuotationInstance.instance.SetSelectedCommand(SelectionKey, commandInfo);
                }

                _currentSelectTabItem = _cmbPeriodTag;
                ChartTabBarSelectionChanged(commandInfo);
                _lastSelectTabItem = _cmbPeriodTag;

                // Only selection through the combo itself is reported for tracking here;
                // ClickPeriodTag sends nothing.
                CbasControl.SendActionInPage(CbasIdPeriodSwitch, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "周期切换", commandInfo.period.name });
            }
        }
        //_cmbPeriodTag
        private void CmbPeriodTag_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //已选中时再次点击不会触发selctedchanged，直接处理；
            if (_cmbPeriodTag.IsChecked.Value == false)
            {
                // Clicking the unchecked combo tab applies the period already shown in the combo.
                // Marking the press handled keeps it from also reaching the combo on that click.
                ClickPeriodTag();
                e.Handled = true;
            }
        }
        private void TipPopup_Closed()
        {
            _ownerWindow.QuotationPageConfig.SetValue("MeasureToolTipVisible", "1");
        }

        private void ClickPeriodTag()
        {
            // Same steps as the combo handler, minus its enabled, visibility and tracking checks.
            // It applies the combo's current item without waiting for a selection change.
            _cmbPeriodTag.IsChecked = true;

            if (_cmbPeriod.SelectedItem != null)
            {
                var commandInfo = (_cmbPeriod.SelectedItem as ComboBoxItem).Tag as QuotationBarCommandInfo;
                if (ChartGroupType == ChartGroupBusType.UserDefine)
                {
                    _diySelectCommand = commandInfo;
                }
                else
                {
                    QuotationInstance.instance.SetSelectedCommand(SelectionKey, commandInfo);
                }

                _currentSelectTabItem = _cmbPeriodTag;
                ChartTabBarSelectionChanged(commandInfo);
                _lastSelectTabItem = _cmbPeriodTag;
            }
        }
        #endregion

        /// <summary>
        /// 计算多周期的栏宽度，超过栏宽度放入“更多周期”cmb中
        /// </summary>
        private void OnPeriodSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Adds up the width the middle panel's other visible children take, then fits period
            // tabs into what is left and moves the rest into the combo.
            double panelWidth = 0;
            foreach (var childItem in _midPanel.Children)
            {
                FrameworkElement child = childItem as FrameworkElement;
                if (child != null && child.Visibility == Visibility.Visible && child != _periodPanel && child != _cmbPeriodTag)
                {
                    if (childItem == _multiPeriodModeTag)
                    {
                        // The multi-period tab always counts as 77.
                        panelWidth += 7 + 63 + 7;
                    }
                    else
                    {
                        ContentControl tag = child as ContentControl;
                        //字体7，内边距为7
                        if (tag != null && tag.Content != null)
                        {
                            // Other visible children are measured by their text at the smaller
                            // theme font, plus 18 for padding, border and margin.
                            double periodWidth = Helpers.MakeFormattedText(tag.Content.ToString(),
                                Brushes.White,
                                Hevo.UI.Theme.Fonts[FontKeys.Smaller]).Width + 7 + 7 + 1 + 1 + 2;
                            panelWidth += periodWidth;
                        }

                    }
                }
            }

            bool lastPeriod = false;
            List<Period> ltMorePeriod = new List<Period>();
            foreach (var child in _periodPanel.Children)
            {
                HevoTag tag = child as HevoTag;
                if (tag != null)
                {
                    // A tab is hidden once panelWidth + 106 reaches the panel width, and every
                    // later tab goes with it; each shown tab adds 53. For example, with a 400 wide
                    // panel and 150 for the other children, the checks see 256, 309, 362 and then
                    // 415, so three tabs fit.
                    if (!lastPeriod && panelWidth + 7 + 63 + 36 >= _midPanel.ActualWidth)
                    {
                        lastPeriod = true;
                    }
                    if (lastPeriod)
                    {
                        tag.Visibility = Visibility.Collapsed;
                        Period curPeriod = (tag.Tag as QuotationBarCommandInfo).period;
                        ltMorePeriod.Add(curPeriod);
                    }
                    else
                    {
                        tag.Visibility = Visibility.Visible;
                        panelWidth += 7 + 39 + 7;
                    }
                }
            }
            // The combo tab appears only if something overflowed, and then its items show exactly
            // the overflowed periods.
            _cmbPeriodTag.Visibility = lastPeriod ? Visibility.Visible : Visibility.Collapsed;
            if (lastPeriod)
            {
                foreach (ComboBoxItem cbItem in _cmbPeriod.Items)
                {
                    Period period = (cbItem.Tag as QuotationBarCommandInfo).period;
                    cbItem.Visibility = ltMorePeriod.Contains(period) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            // Only real size changes restore the checked tab. ReSetChartTabBar passes null and
            // leaves that to ApplyPeriods.
            if (sender != null)
            {
                ResetPeriodChecked();
            }
        }

        /// <summary>
        /// 重置选择的周期按钮检查状态
        /// </summary>
        private void ResetPeriodChecked()
        {
            IsCheckSetFocus = false; //先使选中周期变化的图标不会自动获取焦点

            bool isShouldSelect = true; //cmbPeriodTag是否将选退其中一个cmb周期高亮
            bool find = false;

            // User-defined pages restore from _diySelectCommand; other pages read the record under
            // SelectionKey.
            object selectCommandObj = null;
            if (ChartGroupType == ChartGroupBusType.UserDefine)
            {
                selectCommandObj = _diySelectCommand;
            }
            else
            {
                selectCommandObj = QuotationInstance.instance.GetSelectCommand(SelectionKey);
            }

            QuotationBarCommandInfo selectCommand = selectCommandObj as QuotationBarCommandInfo;
            // With nothing recorded, the daily tab is checked when the small-chart settings ask
            // for it and it isn't blocked, otherwise time-sharing. Returning here also skips
            // SetIconVisibility.
            if (selectCommand == null)
            {
                _cmbPeriodTag.IsChecked = false;
                (IsCandleDefault ? _candleTag : _trendTag).IsChecked = true;
                return;
            }
            //多周期模式
            if (selectCommand.command == QuotationBarCommand.MultipItem && _multiPeriodModeTag != null)
            {
                // Needs the multi-period tab. On user-defined pages it doesn't exist, the recorded
                // MultipItem falls through every branch, and time-sharing is checked below.
                _cmbPeriodTag.IsChecked = false;
                _multiPeriodModeTag.IsChecked = true;
                find = true;
            }
            //个股资料
            else if (selectCommand.command == QuotationBarCommand.F10)
            {
                // A recorded profile view is restored only when the tab is visible for this
                // security. Otherwise time-sharing is checked and also written back as the record.
                if (_f10Tag.Visibility == Visibility.Visible)
                {
                    _cmbPeriodTag.IsChecked = false;
                    _f10Tag.IsChecked = true;
                    find = true;
                    F10PageVisibleChanged?.Invoke(Visibility.Visible);
                }
                else
                {
                    _cmbPeriodTag.IsChecked = false;
                    _trendTag.IsChecked = true;
                    QuotationInstance.instance.SetSelectedCommand(SelectionKey, (_trendTag.Tag as QuotationBarCommandInfo));
                    F10PageVisibleChanged?.Invoke(Visibility.Collapsed);
                    return;
                }
            }
            else if (selectCommand.command == QuotationBarCommand.Trend ||
                     selectCommand.command == QuotationBarCommand.Candle ||
                     selectCommand.command == QuotationBarCommand.Tick)
            {
                // Time-sharing and daily are checked directly. Other periods are looked for first
                // among visible tabs, then among visible combo items.
                if (selectCommand.command == QuotationBarCommand.Trend)
                {
                    _trendTag.IsChecked = true;
                    find = true;
                }
                else if (selectCommand.command == QuotationBarCommand.Candle && selectCommand.period == Periods.day)
                {
                    _candleTag.IsChecked = true;
                    find = true;
                }
                else
                {
                    //在主Tag按钮中选择
                    foreach (HevoTag item in _btnList)
                    {
                        QuotationBarCommandInfo tabCommandInfo = item.Tag as QuotationBarCommandInfo;
                        if (selectCommand.command == tabCommandInfo.command &&
                           selectCommand.period == tabCommandInfo.period &&
                           item.Visibility == Visibility.Visible)
                        {
                            item.IsChecked = true;
                            find = true;
                            break;
                        }
                    }
                    //在更多周期中选择
                    if (!find && _cmbPeriodTag.Visibility == Visibility.Visible)
                    {
                        foreach (ComboBoxItem cbItem in _cmbPeriod.Items)
                        {
                            QuotationBarCommandInfo tabCommandInfo = cbItem.Tag as QuotationBarCommandInfo;
                            if (cbItem.Visibility == Visibility.Visible &&
                                selectCommand.period == tabCommandInfo.period)
                            {
                                _cmbPeriodTag.IsChecked = true;
                                _cmbPeriod.SelectedItem = cbItem; //此命令会出发SelectionChanged，进行后续处理
                                find = true;
                                // isShouldSelect is cleared so the fallback below doesn't replace
                                // this combo choice.
                                isShouldSelect = false;
                                break;
                            }
                        }
                    }
                }
            }
            //没有选择更多周期中的项
            if (isShouldSelect && _cmbPeriodTag.Visibility == Visibility.Visible)
            {
                // When the combo is visible but the recorded period isn't in it, the first visible
                // item is shown without switching the chart, so the combo is never blank.
                foreach (ComboBoxItem cbItem in _cmbPeriod.Items)
                {
                    if (cbItem.Visibility == Visibility.Visible)
                    {
                        _isAllowChangePeriod = false; //不改变周期
                        _cmbPeriod.SelectedItem = cbItem; //此命令会出发SelectionChanged，进行后续处理
                        _isAllowChangePeriod = true;   //再改回允许改变周期
                        break;
                    }
                }
            }
            //切换个股时默认选中分时
            if (!find)
            {
                // Falls back to time-sharing. The value under SelectionKey is then read and
                // written back unchanged.
                _trendTag.IsChecked = true;
                var commandInfo = QuotationInstance.instance.GetSelectCommand(SelectionKey);
                QuotationInstance.instance.SetSelectedCommand(SelectionKey, commandInfo);
            }

            IsCheckSetFocus = true; //重新恢复允许将K线设置焦点

            SetIconVisibility(selectCommand.command);
        }

        /// <summary>
        /// 根据相应命令类型设置画线图标，截图，下单图标的可见性
        /// </summary>
        private void SetIconVisibility(QuotationBarCommand command)
        {
            //分笔和个股资料中不显示
            if (command == QuotationBarCommand.Tick || command == QuotationBarCommand.F10)
            {
                SetDrawlineEnable(false);
                _warnLineIcon.Visibility = Visibility.Collapsed;
                _tradeLineIcon.Visibility = Visibility.Collapsed;
                _screenShotIcon.Visibility = Visibility.Collapsed;
            }
            else
            {
                SetDrawlineEnable(true);
                _warnLineIcon.Visibility = Visibility.Visible;
                // The trade-line icon is shown only for securities that SecurityHelper doesn't
                // forbid for futures orders.
                if (!SecurityHelper.IsForbidFutOrder(security, false))
                {
                    _tradeLineIcon.Visibility = Visibility.Visible;
                }
                else
                {
                    _tradeLineIcon.Visibility = Visibility.Collapsed;
                }
                _screenShotIcon.Visibility = Visibility.Visible;
                // Narrow charts and user-defined pages hide the screenshot icon.
                // StartScreenShotShare reads this visibility and shows a size notice instead of
                // capturing.
                if (ControlGrid.ActualWidth < 580 || _chartGroupType == ChartGroupBusType.UserDefine)
                {
                    _screenShotIcon.Visibility = Visibility.Collapsed;
                }
                else
                {
                    _screenShotIcon.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 设置画线工具是否显示，与配置文件有关
        /// </summary>
        private void SetDrawLineContorlVisible(bool visible, bool needSave)
        {
            // Acts only on a real change: hiding a shown bar or showing a hidden one. The first
            // visible view among trend, tick, candle and the multi-period page is flagged with
            // DrawlineControlVisibleChanged. Calls that match the current state only reach the
            // save step.
            if (!visible && _drawlineControlBorder.Visibility == Visibility.Visible)
            {
                //刚刚隐藏时获取截图，保证切换的周期或品种的K线上没有画线工具
                if (_trendChartGroup != null && _trendChartGroup.IsVisible)
                {
                    (_trendChartGroup as IRefactoryChartGroup).DrawlineControlVisibleChanged = true;
                }
                else if (_tickChartGroup != null && _tickChartGroup.IsVisible)
                {
                    (_tickChartGroup as IRefactoryChartGroup).DrawlineControlVisibleChanged = true;
                }
                else if (_candleChartGroup != null && _candleChartGroup.IsVisible)
                {
                    (_candleChartGroup as IRefactoryChartGroup).DrawlineControlVisibleChanged = true;
                }
                else if (_mutilPeriodPage != null && _mutilPeriodPage.IsVisible)
                {
                    _mutilPeriodPage.SetChartGroupDrawlineVisibleChanged();
                }

                _drawlineControlBorder.Visibility = Visibility.Collapsed;
                _drawlineIcon.SetResourceReference(HevoIcon.IconFillProperty, BrushKeys.C2);
            }
            else if (visible && _drawlineControlBorder.Visibility != Visibility.Visible)
            {
                if (_trendChartGroup != null && _trendChartGroup.IsVisible)
                {
                    (_trendChartGroup as IRefactoryChartGroup).DrawlineControlVisibleChanged = true;
                }
                else if (_tickChartGroup != null && _tickChartGroup.IsVisible)
                {
                    (_tickChartGroup as IRefactoryChartGroup).DrawlineControlVisibleChanged = true;
                }
                else if (_candleChartGroup != null && _candleChartGroup.IsVisible)
                {
                    (_candleChartGroup as IRefactoryChartGroup).DrawlineControlVisibleChanged = true;
                }
                else if (_mutilPeriodPage != null && _mutilPeriodPage.IsVisible)
                {
                    _mutilPeriodPage.SetChartGroupDrawlineVisibleChanged();
                }

                _drawlineControlBorder.Visibility = Visibility.Visible;
                _drawlineIcon.SetResourceReference(HevoIcon.IconFillProperty, BrushKeys.C4);
                // Showing the bar refreshes Shareable and, when the chart config asks for it,
                // raises OpenCommunityTabEvent, which this class also handles in
                // ConsoleEvents_OpenCommunityTabEvent.
                SetSecurityShareable();
                if (ChartConfigManager.ChartShowConfig.OpenCommunityWhenEnterDrawline)
                {
                    ConsoleEvents.InvokeOpenCommunityTabEvent(true, security);
                }
            }
            if (needSave)
            {
                // Quote pages save bool.ToString text, "True" or "False", which the readers
                // compare lower-cased with "true". User-defined pages keep the flag in memory for
                // GetConfig.
                if (_chartGroupType != ChartGroupBusType.UserDefine)
                {
                    _ownerWindow.QuotationPageConfig.SetValue("DrawlineControlVisible", _drawlineControlBorder.IsVisible.ToString());
                }
                else
                {
                    _diyPageDrawlineBorderVisible = _drawlineControlBorder.IsVisible;
                }
            }

        }

        private void SetSecurityShareable()
        {
            // Lines can be shared only for home futures, foreign exchange and option markets.
            // Within those, codes containing "8888" and arbitrage markets are excluded.
            if (_drawlineControl != null)
            {
                if (security.Market.IsHomeFutures() || security.Market.IsForeignExchange() || security.Market.IsOption())
                {
                    if (security.Code.ToString().Contains("8888") || security.Market.IsArbitrageMarket())
                    {
                        (_drawlineControl as IDrawLineControl).Shareable = false;
                        return;
                    }
                    (_drawlineControl as IDrawLineControl).Shareable = true;
                    return;
                }
                (_drawlineControl as IDrawLineControl).Shareable = false;
            }
        }

        private void SetDrawlineControlNewSecurity()
        {
            IDrawLineControl drawLineControl = _drawlineControl as IDrawLineControl;
            if (drawLineControl != null)
            {
                drawLineControl.SetNewSecurity(security, GetDrawLinePeriodID(), ControlGrid);
            }
        }
        private int GetDrawLinePeriodID()
        {
            // Time-sharing maps to TRENDPERIODID. Every other period uses its real ID, and week,
            // month and year add one, so a real ID n gives n + 1 for them.
            if (_currentPeriod.Equals(Periods.trend))
            {
                return TRENDPERIODID;
            }
            //获取的周期ID转换为整数型，是正常值，否则理解为分时的moveid需要特殊处理
            var move_id = _currentPeriod.GetRealId();
            if (_currentPeriod.Equals(Periods.week) || _currentPeriod.Equals(Periods.month) || _currentPeriod.Equals(Periods.year))
            {
                move_id++;
            }
            return move_id;
        }

        /// <summary>
        /// 开启截图分享功能
        /// </summary>
        private async void StartScreenShotShare()
        {
            //分享窗体未打开
            if (!_screenShotWindowOpened)
            {
                // The attempt is reported for tracking before the size check, so it is counted
                // even when the capture is refused.
                CbasControl.SendActionInPage(CbasIdScreenShot, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "截图", "选择" });
                // A collapsed icon means no capture: a notice asks for a larger chart and the
                // method returns before the flag is set.
                if (_screenShotIcon.Visibility == Visibility.Collapsed)
                {
                    var notifyBox = new NotifyBox()
                    {
                        Mode = NotifyType.OnlyOkButton,
                    };
                    notifyBox.MessageContent.Text = "行情图表尺寸过小，请放大图表后截取。";
                    notifyBox.RightButton.Content = "确定";
                    notifyBox.LeftButton.Visibility = Visibility.Collapsed;
                    notifyBox.ImageLabel.Visibility = Visibility.Collapsed;
                    notifyBox.MessageContent.Width = 300;

                    var notifyWindow = notifyBox.MakeNotifyWindow(notifyBox, 320, 150, WindowStartupLocation.CenterScreen, null, "截图提示");
                    notifyWindow.ShowDialog();
                    return;
                }
                // The flag and highlighted icon are set before the first await, so a second
                // request during the capture finds the flag set and does nothing.
                _screenShotWindowOpened = true;
                _screenShotIcon.SetResourceReference(HevoIcon.IconFillProperty, BrushKeys.C4);
                //将十字线去除
                bool candleCLVisible = (_candleChartGroup as IRefactoryChartGroup).is_have_cross_line;
                (_candleChartGroup as IRefactoryChartGroup).is_have_cross_line = false;
                // Cross lines are switched off on both groups for the capture and restored to
                // their earlier values before the dialog opens.
                bool trendCLVisible = (_trendChartGroup as IRefactoryChartGroup).is_have_cross_line;
                (_trendChartGroup as IRefactoryChartGroup).is_have_cross_line = false;

                // If the candle watermark is on, it is switched off through ChartConfigManager and
                // given 100 ms before the capture, then switched back on.
                bool visible = ChartConfigManager.ChartShowConfig.KLineWaterMarkVisible;
                if (visible)
                {
                    ChartConfigManager.ChartShowConfig.KLineWaterMarkVisible = false;
                    ChartConfigManager.ExecuteEvent(ChartConfigEunm.KLineWaterMarkVisible);
                    await Task.Delay(100);
                }
                ScreenShotWindow screenShotWindow = new ScreenShotWindow();

                // The security info is loaded before ControlGrid is captured.
                await screenShotWindow.SetScreentShotInfoAsync(security);
                screenShotWindow.SetScreenShot(ControlGrid);

                if (visible)
                {
                    ChartConfigManager.ChartShowConfig.KLineWaterMarkVisible = true;
                    ChartConfigManager.ExecuteEvent(ChartConfigEunm.KLineWaterMarkVisible);
                }

                (_candleChartGroup as IRefactoryChartGroup).is_have_cross_line = candleCLVisible;
                (_trendChartGroup as IRefactoryChartGroup).is_have_cross_line = trendCLVisible;

                // ShowDialog blocks until the share window closes; the icon fill and flag are
                // reset after it.
                screenShotWindow.ShowDialog();
                _screenShotIcon.SetResourceReference(HevoIcon.IconFillProperty, BrushKeys.C2);
                _screenShotWindowOpened = false;
            }

        }

        private void ConsoleEvents_OpenCommunityTabEvent(bool obj, Security communitySecurity)
        {
            // Only Quote pages react. A null security applies to every page; a different security
            // is ignored.
            if (ChartGroupType == ChartGroupBusType.Quote)
            {
                if (communitySecurity != null && !security.Equals(communitySecurity))
                {
                    return;
                }
                // For futures, spot, option and arbitrage markets the view leaves full screen.
                if (security.Market.IsFutureOrSpot() || security.Market.IsOption() || security.Market.IsOptionOrArbitrageMarket())
                {
                    if (_isFullScreen)
                    {
                        UnFullScreen();
                    }
                    // If the saved layout lists the right button as collapsed, a synthetic
                    // left-button-up is raised on it, which runs the same RightCollassed path as a
                    // real click.
                    string collapseConfig = personal_center.instance.GetLayoutValue(QuotationLayoutKeys.SHSZ, "collapsed_button");
                    if (_rightButton != null && collapseConfig.Contains("quotation_page_right_button"))
                    {
                        MouseButtonEventArgs eventArg = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                        {
                            RoutedEvent = MouseLeftButtonUpEvent
                        };
                        _rightButton?.RaiseEvent(eventArg);
                    }
                }
            }
        }
        #endregion


        #region Level4->Private method
        //_drawPanel 事件处理
        #region Message and Event Handling
        private void DrawlineIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Toggles the bar and saves the new state, unlike tab changes, which never save.
            SetDrawLineContorlVisible(!_drawlineControlBorder.IsVisible, true);
            CbasControl.SendActionInPage(CbasIdDrawLineTool, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "画线", "打开" });
        }

        private void WarnLineIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The warning line is requested through a console event rather than sent to a chart
            // group directly.
            ConsoleEvents.InvokeNotifyDrawWarnLine();
            CbasControl.SendActionInPage(CbasIdLineAction, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "预警画线" });
        }

        private async void TradeLineIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Security orderSecurity = null;
            // IsForbidFutOrder also gives the security to order. When ordering is allowed, that
            // security's order code is looked up asynchronously and sent as the only argument to
            // open the buy/sell window.
            if (!SecurityHelper.IsForbidFutOrder(security, ref orderSecurity))
            {
                CbasControl.SendActionInPage(CbasIdTradeLine, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "画线下单" });
                FutureHelperCommandArg commandArg = new FutureHelperCommandArg();
                commandArg.CommandType = FutureCommandType.EntrustCode;
                commandArg.MessageType = CommandMessageType.ShowDialog;
                string code = await FutureHelper.GetFutOrderCode(orderSecurity);
                commandArg.MessageArg = new object[] { code };
                FutureOrderHelper.SendMessageWithLogin(StartType.StartTypeQuote, MsgType.WindowOpen_BuyOrSell, ((commandArg.MessageArg as object[])[0]).ToString());
            }
        }

        private void ScreenShot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StartScreenShotShare();
        }
        #endregion
        // 最左端的可折叠的按钮
        private void MakeLeftCollassedButton()
        {
            // The label switches between two icon keys. A click only raises LeftCollassed and
            // leaves the layout change to subscribers.
            _leftButton = HevoIcon.MakeBoolStatusLabel("DrawingGroup.LeftPanel", "DrawingGroup.RightPanel");
            _leftButton.MouseLeftButtonUp += _leftButton_MouseLeftButtonUp;
            _leftButton.Name = "Quotation_LeftLayoutButton";
            _leftButton.Height = 22;
            _chartTabBar.Children.Add(_leftButton);
        }

        // 最右端的可折叠按钮
        public virtual Label MakeRightCollapsedButton()
        {
            // Virtual so a subclass can build its own right button; the one created here raises
            // RightCollassed when clicked.
            _rightButton = HevoIcon.MakeBoolStatusLabel("DrawingGroup.RightPanel", "DrawingGroup.LeftPanel");
            _rightButton.MouseLeftButtonUp += _rightButton_MouseLeftButtonUp;
            _rightButton.Name = "Quotation_RightLayoutButton";
            _rightPanel.AddChild(_rightButton, Dock.Right);
            return _rightButton;
        }

        private void MakeFullScreenButton()
        {
            // The tool tip is set before UpdateToolTipText because that method reads it to tell
            // expand from exit and returns early while it is null.
            _fullscreenButton.Content = _imgFullscreenOpen;
            _fullscreenButton.Name = "全屏展开";
            _fullscreenButton.ToolTip = "全屏展开";
            UpdateToolTipText();
            _fullscreenButton.MouseLeftButtonUp += _fullscreenButton_MouseLeftButtonUp;
            _rightPanel.AddChild(_fullscreenButton, Dock.Right);
        }


        // 全幅判定
        private void OnFullScreenButtonDown()
        {
            // Same toggle as the full-screen button click, used by the hotkey.
            if (_isFullScreen)
            {
                UnFullScreen();
            }
            else
            {
                FullScreen();
            }
        }

        private void _fullscreenButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isFullScreen)
            {
                UnFullScreen();
            }
            else
            {
                FullScreen();
            }
        }

        /// <summary>
        /// Raised with true after FullScreen and with false after UnFullScreen.
        /// </summary>
        public event Action<bool> HandleFullScreenEvent;

        //左侧折叠
        private void _leftButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LeftCollassed?.Invoke();
        }
        public event Action LeftCollassed;

        //右侧折叠
        private void _rightButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RightCollassed?.Invoke();
        }
        public event Action RightCollassed;

        //全屏展开
        public void FullScreen()
        {
            // Does nothing without the collapse buttons, that is, on user-defined pages.
            if (_leftButton == null)
            {
                return;
            }
            _leftButton.Visibility = Visibility.Collapsed;
            _rightButton.Visibility = Visibility.Collapsed;
            _fullscreenButton.ToolTip = "退出全屏";
            UpdateToolTipText();
            _fullscreenButton.Content = _imgFullscreenClose;
            _isFullScreen = true;
            HandleFullScreenEvent?.Invoke(true);
        }
        public void UnFullScreen()
        {
            // Has no null guard. Its callers reach it only after FullScreen succeeded or where
            // both collapse buttons exist.
            _leftButton.Visibility = Visibility.Visible;

            // The right button stays hidden while the profile page is shown, matching
            // ChangeBtnVisibilityStatus.
            if (_f10Page != null && _f10Page.Visibility == Visibility.Visible)
            {
                _rightButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                _rightButton.Visibility = Visibility.Visible;
            }

            _fullscreenButton.ToolTip = "全屏展开";
            UpdateToolTipText();
            _fullscreenButton.Content = _imgFullscreenOpen;
            _isFullScreen = false;
            HandleFullScreenEvent?.Invoke(false);
        }

        /// <summary>
        /// 根据条件单设置状态刷新画线下单图标
        /// </summary>
        private void ConsoleEvents_NotifyTradeLine()
        {
            // The trade-line icon fill follows the condition-order setting in FlightCache: C4
            // while it is open, C2 otherwise.
            if (FlightCache.IsOpenCongditionSet)
            {
                _tradeLineIcon.SetResourceReference(HevoIcon.IconFillProperty, BrushKeys.C4);
            }
            else
            {
                _tradeLineIcon.SetResourceReference(HevoIcon.IconFillProperty, BrushKeys.C2);
            }
        }

        private void ConsoleEvents_ApplyPeriod()
        {
            // Hidden instances skip the reload; HandleIsVisibleChanged reloads them when they
            // become visible.
            if (this.IsVisible)
            {
                ApplyPeriods();
            }
        }

        /// <summary>
        /// 快捷键全屏展开切换
        /// </summary>
        private void FullScreenDisplayHotKey(object sender, KeyEventArgs e)
        {
            // The hotkey shares the click's toggle and is always marked handled.
            OnFullScreenButtonDown();
            e.Handled = true;
        }

        /// <summary>
        /// 快捷键盘口伸缩
        /// </summary>
        private void PkPositionVisibleHotKey(object sender, KeyEventArgs e)
        {
            // In full screen the right button is hidden, so the key does nothing and stays
            // unhandled.
            if (!_isFullScreen)
            {
                MouseButtonEventArgs eventArg = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                {
                    RoutedEvent = MouseLeftButtonUpEvent
                };
                _rightButton?.RaiseEvent(eventArg);
                CbasControl.SendActionInPage(CbasIdHotKey, new CbasKeyInput() { Ctrl_press = true, Key_value = 108 },
                CbasMouseInput.NoneMouse, new string[] { "盘口伸缩" });
                e.Handled = true;
            }

        }

        /// <summary>
        /// 画线下单快捷
        /// </summary>
        private void TradeDrawLineHotKey(object sender, KeyEventArgs e)
        {
            // These hotkey handlers forward the key to the visible chart group through
            // SendShortCutToChartGroup, log a tracking action and mark the key handled.
            SendShortCutToChartGroup(HotkeyEnum.DrawTradeLine);
            CbasControl.SendActionInPage(CbasIdLineAction, new CbasKeyInput() { Alt_press = true, Key_value = (int)System.Windows.Forms.Keys.F1 },
                CbasMouseInput.NoneMouse, new string[] { "画线下单" });
            e.Handled = true;
        }

        /// <summary>
        /// 预警画线快捷键
        /// </summary>
        private void DrawLineWarningHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.DrawLineWarning);
            CbasControl.SendActionInPage(CbasIdDrawLineTool, new CbasKeyInput() { Ctrl_press = true, Key_value = (int)System.Windows.Forms.Keys.F12 },
                CbasMouseInput.NoneMouse, new string[] { "预警画线" });
            e.Handled = true;
        }

        /// <summary>
        /// 打开画线工具
        /// </summary>
        private void OpenDrawLineToolHotKey(object sender, KeyEventArgs e)
        {
            // Ignored on tick and profile views, where SetDrawlineEnable cleared _f12KeyEnable,
            // but marked handled either way.
            if (_f12KeyEnable)
            {
                SetDrawLineContorlVisible(!_drawlineControlBorder.IsVisible, true);
                CbasControl.SendActionInPage(CbasIdHotKey, new CbasKeyInput() { Key_value = (int)System.Windows.Forms.Keys.F12 }, CbasMouseInput.NoneMouse, new string[] { "画线" });
            }
            e.Handled = true;
        }

        /// <summary>
        /// 叠加品种/取消
        /// </summary>
        private void SecuritiesOfSuperpositionHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.SuperpositionSecurities);
            CbasControl.SendActionInPage(CbasIdHotKey, new CbasKeyInput() { Alt_press = true, Key_value = (int)System.Windows.Forms.Keys.F1 },
                CbasMouseInput.NoneMouse, new string[] { "叠加品种" });
            e.Handled = true;
        }

        /// <summary>
        /// 切换K线图上的指标_正向
        /// </summary>
        private void SwitchKLineMainTargetHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.AlternativeCandleTarget);
            CbasControl.SendActionInPage(CbasIdMainIndicator, new CbasKeyInput() { Ctrl_press = true, Key_value = (int)System.Windows.Forms.Keys.Add },
                CbasMouseInput.NoneMouse, new string[] { "切换主图指标", "正向" });
            e.Handled = true;
        }

        /// <summary>
        /// 切换K线图上的指标_反向
        /// </summary>
        private void ReverseSwitchKLineMainTargetHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.AlternativeReCandleTarget);
            CbasControl.SendActionInPage(CbasIdMainIndicator, new CbasKeyInput() { Ctrl_press = true, Key_value = (int)System.Windows.Forms.Keys.Subtract },
                CbasMouseInput.NoneMouse, new string[] { "切换主图指标", "反向" });
            e.Handled = true;
        }

        /// <summary>
        /// 切换K线副图上的指标 _正向
        /// </summary>
        private void SwitchKLineAssistantTargetHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.AlternativeCandleChildTarget);
            CbasControl.SendActionInPage(CbasIdViceIndicator, new CbasKeyInput() { Key_value = (int)System.Windows.Forms.Keys.Home },
                CbasMouseInput.NoneMouse, new string[] { "切换副图指标", "正向" });
            e.Handled = true;
        }

        /// <summary>
        /// 切换K线副图上的指标 _逆向
        /// </summary>
        private void ReverseSwitchKLineAssistantTargetHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.AlternativereCandleChildTarget);
            CbasControl.SendActionInPage(CbasIdViceIndicator, new CbasKeyInput() { Key_value = (int)System.Windows.Forms.Keys.End },
                CbasMouseInput.NoneMouse, new string[] { "切换副图指标", "反向" });
            e.Handled = true;
        }

        /// <summary>
        /// 隐藏K线图上的指标
        /// </summary>
        private void HideMainTargetHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.HideCandleTarget);
            e.Handled = true;
        }

        /// <summary>
        /// 隐藏副图上的指标
        /// </summary>
        private void HideAssistantTargetHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.HideCandleChildTarget);
            e.Handled = true;
        }

        /// <summary>
        /// ma设置开关
        /// </summary>
        private void ChangeMAShowHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.ChangeMAShow);
            e.Handled = true;
        }

        /// <summary>
        /// 删除收藏
        /// </summary>
        private void DeleteFavouritePageHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.DeleteFavoritePage);
            e.Handled = true;
        }


        /// <summary>
        /// 收藏
        /// </summary>
        private void InsertFavouritePageHotKey(object sender, KeyEventArgs e)
        {
            SendShortCutToChartGroup(HotkeyEnum.InsertFavoritePage);
            e.Handled = true;
        }

        /// <summary>
        /// 返回历史列表
        /// </summary>
        private void GroupReturnBackListHotKey(object sender, KeyEventArgs e)
        {
            //快捷键触发时不传递界面对象
            if (sender == this)
            {
                // When the control itself is the sender, 0 is passed to the chart group instead of
                // the control.
                sender = 0;
            }
            //相应返回历史列表快捷键
            if (e.Key == Key.Escape)
            {
                SendShortCutToChartGroup(HotkeyEnum.ReturnToList, sender);

                // Escape is marked handled only when it came with a routed event; Backspace always
                // is.
                if (e.RoutedEvent != null)
                {
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Back)
            {
                SendShortCutToChartGroup(HotkeyEnum.GroupReturnBackward, sender);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 复权快捷键
        /// </summary>
        private void FuquanHotKey(KeyEventArgs e, HotkeyEnum hotkeyEnum)
        {
            // The chart group always receives Fuquan1 as the hotkey, with the pressed key passed
            // as the parameter.
            SendShortCutToChartGroup(HotkeyEnum.Fuquan1, hotkeyEnum);
            e.Handled = true;
        }

        private void SendShortCutToChartGroup(HotkeyEnum hotkeyEnum, object paramter = null)
        {
            // Sent to the first visible view in the order trend, candle, tick, multi-period. Trend
            // and candle are used without null checks, so InitView must have run. The profile page
            // gets nothing.
            if (_trendChartGroup.IsVisible)
            {
                (_trendChartGroup as IChartGroupShortCut).ShortCutNotify(hotkeyEnum, paramter);
            }
            else if (_candleChartGroup.IsVisible)
            {
                (_candleChartGroup as IChartGroupShortCut).ShortCutNotify(hotkeyEnum, paramter);
            }
            else if (_tickChartGroup != null && _tickChartGroup.IsVisible)
            {
                (_tickChartGroup as IChartGroupShortCut).ShortCutNotify(hotkeyEnum, paramter);
            }
            else if (_mutilPeriodPage != null && _mutilPeriodPage.IsVisible)
            {
                // On the multi-period page, only the focused chart receives the shortcut; with
                // none focused nothing happens.
                if (_mutilPeriodPage.FocusedWidget == null) { return; }
                (_mutilPeriodPage.FocusedWidget as IChartGroupShortCut).ShortCutNotify(hotkeyEnum, paramter);
            }
        }

        public void ChangePeriodAndButton(Period period)
        {
            // Blocks a nested call while a change is under way, for example one set off by tab
            // handlers during ChangePage.
            if (_isChangingPeriod)
            {
                return;
            }
            _isChangingPeriod = true;

            string name = period.name;
            // The period name is translated to the current language, so it matches the tab and
            // combo texts that ChangePeriodTagByName compares.
            name = Hevo.UI.Theme.Languages.GetCurrentLanguageText(name, false);
            ChangePage(name);
            _isChangingPeriod = false;
        }

        public bool IsTrendVisible
        {
            get
            {
                return _trendChartGroup != null && _trendChartGroup.IsVisible;
            }
        }

        public bool IsCandleVisible
        {
            get
            {
                return _candleChartGroup != null && _candleChartGroup.IsVisible;
            }
        }

        public bool IsTickVisible
        {
            get
            {
                return _tickChartGroup != null && _tickChartGroup.IsVisible;
            }
        }

        /// <summary>
        /// Maps a code to a tab. "05" toggles between time-sharing and daily; "10" and "F10" open
        /// the profile; period names are matched by text; CANDLE, TREND and MutilPeriod select by
        /// command; F5, Enter and DoubleClick toggle; any other code is treated as a period key.
        /// </summary>
        public bool ChangePage(string code)
        {
            //分时与日线互相切换
            if (code == "05")
            {
                // GetCurrentPeriod also reports trend while the multi-period or profile page is
                // shown, so "05" from there opens the daily chart.
                if (GetCurrentPeriod() == Periods.trend)
                {
                    SetSelItemByCommand(QuotationBarCommand.Candle);
                }
                else
                {
                    SetSelItemByCommand(QuotationBarCommand.Trend);
                }
            }
            //个股资料
            else if (code == "10")
            {
                SetSelItemByCommand(QuotationBarCommand.F10);
            }
            else if (Hevo.Common.CommonHelpers.is_contans_period(code))
            {
                ChangePeriodTagByName(code);
            }
            else if (code == "CANDLE")
            {
                SetSelItemByCommand(QuotationBarCommand.Candle);
            }
            else if (code == "TREND")
            {
                SetSelItemByCommand(QuotationBarCommand.Trend);
            }
            else if (code == "MutilPeriod")
            {
                SetSelItemByCommand(QuotationBarCommand.MultipItem);
            }
            //F10按钮
            else if (code == "F10")
            {
                // "F10" checks the tab's visibility first, while "10" goes straight to
                // SetSelItemByCommand, which for F10 doesn't check visibility.
                if (_f10Tag.Visibility == Visibility.Collapsed)
                {
                    return false;
                }
                SetSelItemByCommand(QuotationBarCommand.F10);
            }
            else if (code == "F5" || code == "Enter" || code == "DoubleClick")
            {
                // From time-sharing these open daily only when that tab is visible. From other
                // views they return to time-sharing, except for a double click while the candle
                // chart's cross-line menu flag is set, which returns false and leaves the view.
                if (GetCurrentPeriod() == Periods.trend)
                {
                    if (_candleTag.Visibility == Visibility.Visible)
                        SetSelItemByCommand(QuotationBarCommand.Candle);
                }
                else
                {
                    if (code == "DoubleClick" && _candleChartGroup != null)
                    {
                        if ((_candleChartGroup as IRefactoryChartGroup).menu_is_show_cross_line)
                            return false;
                    }

                    SetSelItemByCommand(QuotationBarCommand.Trend);
                }
            }

            else
            {
                return ChangePeriodTagByKey(code);
            }
            return false;
        }

        /// <summary>
        /// 根据命令选中对应的按钮
        /// </summary>
        private void SetSelItemByCommand(QuotationBarCommand command)
        {
            // Checks the first matching tab in _btnList that is visible, or any matching tab for
            // F10. Because the daily tab comes before the period tabs, Candle picks daily.
            foreach (var item in _btnList)
            {
                if (item != null)
                {
                    HevoTag tag = item as HevoTag;
                    if (tag.Visibility == Visibility.Visible || command == QuotationBarCommand.F10)
                    {
                        if (tag.Tag is QuotationBarCommandInfo && (tag.Tag as QuotationBarCommandInfo).command == command)
                        {
                            tag.IsChecked = true;
                            break;
                        }
                    }
                }
            }
        }
        private void ChangePeriodTagByName(string code)
        {
            // Visible tabs are compared by text first; a Label content is compared by its own
            // Content text.
            bool find = false;
            foreach (var tab in _btnList)
            {
                if (tab.IsVisible)
                {
                    HevoTag tag = tab as HevoTag;
                    string temp = "";
                    if (tag.Content is Label)
                    {
                        temp = (tag.Content as Label).Content.ToString();
                    }
                    else
                    {
                        temp = tag.Content.ToString();
                    }

                    if (code == temp)
                    {
                        find = true;
                        tag.IsChecked = true;
                        break;
                    }
                }
            }
            if (!find)
            {
                bool findString = false;
                foreach (ComboBoxItem cbItem in _cmbPeriod.Items)
                {
                    if (cbItem.Visibility == Visibility.Visible)
                    {
                        string cmbContentString = cbItem.Content.ToString();
                        if (code == cmbContentString)
                        {
                            // If the combo tab is unchecked, ClickPeriodTag first applies the
                            // combo's current item. The SelectedItem assignment then raises
                            // SelectionChanged for the new item, unless it is already selected.
                            var isChecked = _cmbPeriodTag.IsChecked;
                            if (isChecked == false)
                            {
                                ClickPeriodTag();
                            }
                            _cmbPeriod.SelectedItem = cbItem;
                            findString = true;
                            break;
                        }
                    }
                }
                //不在主标签按钮和更多周期中 对备选的几个周期图设置焦点为日线
                if (!findString)
                {
                    // A name found neither among the tabs nor in the combo falls back to the daily
                    // tab.
                    _candleTag.IsChecked = true;
                }
            }
        }
        public bool ChangePeriodTagByKey(string key)
        {
            //菜单周期设置界面默认传入的周期为08
            if (key == "08")
            {
                return false;
            }
            // Only Trend, Candle and Tick tabs are matched by period key, hidden ones included.
            bool find = false;
            foreach (var tab in _btnList)
            {
                if (tab.Tag is QuotationBarCommandInfo)
                {
                    QuotationBarCommandInfo commandInfo = tab.Tag as QuotationBarCommandInfo;
                    if (commandInfo.command == QuotationBarCommand.Trend ||
                            commandInfo.command == QuotationBarCommand.Candle ||
                                commandInfo.command == QuotationBarCommand.Tick)
                    {
                        if (commandInfo.period.Key == key)
                        {
                            find = true;
                            tab.IsChecked = true;
                            break;
                        }
                    }

                }
            }
            if (!find)
            {
                // With no tab for the key, every tab is unchecked and the period is looked up in
                // the full list and shown directly. That choice isn't stored under SelectionKey,
                // so the next ResetPeriodChecked restores the recorded tab. An unknown key leaves
                // the view as it was, with no tab checked.
                foreach (var item in _btnList)
                {
                    item.IsChecked = false;
                }
                var listPeriods = Helpers.GetAllPeiods(false, true);
                foreach (var period in listPeriods)
                {
                    if (period.Key == key)
                    {
                        ChartTabBarSelectionChanged(new QuotationBarCommandInfo("", QuotationBarCommand.Candle, period));
                        break;
                    }
                }
                return false;
            }
            return false;
        }
        #endregion

        #region Phase Common Widget
        /// <summary>
        /// Cleared by SetDrawlineEnable on tick and profile views, where OpenDrawLineToolHotKey
        /// then ignores the key.
        /// </summary>
        private bool _f12KeyEnable = true;
        UIElement _drawlineControl;
        /// <summary>
        /// Draw-line bar state for user-defined pages: loaded by SetConfig, changed by
        /// SetDrawLineContorlVisible when saving, and written out by GetConfig.
        /// </summary>
        bool _diyPageDrawlineBorderVisible;

        #endregion

        #region Implementation of IMainChartGroupParamter

        public Period GetCurrentPeriod()
        {
            // Candle reports its own module_period and tick reports tick. Everything else,
            // including the multi-period and profile pages, reports trend.
            if (_candleChartGroup.IsVisible)
            {
                return (_candleChartGroup as IRefactoryChartGroup).module_period;
            }
            else if (_tickChartGroup != null && _tickChartGroup.IsVisible)
            {
                return Periods.tick;
            }
            else
            {
                return Periods.trend;
            }
        }

        public string GetSelectedMainDicator()
        {
            // The main indicator comes from the visible candle or tick group, otherwise from the
            // trend group, so it matches the view GetCurrentPeriod describes.
            if (_candleChartGroup.IsVisible)
            {
                return (_candleChartGroup as IChartGroupForMultiChart).GetSelectedMainDicator();
            }
            else if (_tickChartGroup != null && _tickChartGroup.IsVisible)
            {
                return (_tickChartGroup as IChartGroupForMultiChart).GetSelectedMainDicator();
            }
            else
            {
                return (_trendChartGroup as IChartGroupForMultiChart).GetSelectedMainDicator();
            }
        }



        #endregion
        public event Action<Visibility> F10PageVisibleChanged;
        #region Implementation of IMainChartGroupPageInteractive
        /// <summary>
        /// Forwarded from the trend and candle groups' IsVisibleChanged by the handlers
        /// MakeChartGroup attaches.
        /// </summary>
        public event DependencyPropertyChangedEventHandler TrendIsVisibleChanged;
        public event DependencyPropertyChangedEventHandler CandleIsVisibleChanged;
        public void SetFloatwindowDockgrid(Grid grid)
        {
            (_trendChartGroup as IRefactoryChartGroup).ParentGrid = grid;
            (_candleChartGroup as IRefactoryChartGroup).ParentGrid = grid; // 此处必须设置，否则imgTrendChart 与 imgTickChart无法显示
            if (_tickChartGroup != null)
            {
                (_tickChartGroup as IRefactoryChartGroup).ParentGrid = grid; // 此处必须设置，否则imgTrendChart 与 imgTickChart无法显示
            }
        }

        public void AddCandleFunction(IChartFunction chartFunction)
        {
            // A function already in the list is ignored. A new one is both kept in
            // candleFunctionList and registered on the candle group right away.
            if (!candleFunctionList.Contains(chartFunction))
            {
                candleFunctionList.Add(chartFunction);
                (_candleChartGroup as IRefactoryChartGroup).RegisterFunction(chartFunction);
            }
        }

        #endregion

        #region implements Window

        public override void Dispose()
        {
            // Removes the per-window command handlers and static console subscriptions so this
            // instance no longer receives them, then disposes the chart groups; the tick group
            // only if it was created.
            base.Dispose();

            (ConsoleCommands.quotation_active_sub_page_tabitem.GetCommandBinding(_ownerWindow)).Executed -= Command_binding_Executed;
            (ConsoleCommands.F10_url_change_cast.GetCommandBinding(_ownerWindow)).Executed -= OnF10UrlChange;
            (ConsoleCommands.SetChartGroupFocus.GetCommandBinding(_ownerWindow)).Executed -= SetChartFocusExcuted;
            ConsoleEvents.ApplyPeriod -= ConsoleEvents_ApplyPeriod;
            ConsoleEvents.ChangeHotKeyExplain -= UpdateToolTipWhenChange;
            ConsoleEvents.NotifyTradeLine -= ConsoleEvents_NotifyTradeLine;
            ConsoleEvents.OpenCommunityTabEvent -= ConsoleEvents_OpenCommunityTabEvent;
            _trendChartGroup.Dispose();
            _candleChartGroup.Dispose();
            if(_tickChartGroup!=null)
            {
                _tickChartGroup.Dispose();
            }
        }
        #endregion

        #region ListenerModule Maker

        public override bool isLogicSealMember { get; set; }

        #endregion

        #region Widget

        /// <summary>
        /// The market-change and data-feed overrides do nothing here.
        /// </summary>
        public override void MarketChanged(string market)
        {
        }

        public override void StartDataFeed()
        {
        }

        public override void StopDataFeed()
        {
        }

        #endregion


        #region IDiyConfig
        public string GetConfig()
        {
            //周期名_副图指标_副图尺寸_主图指标_主图尺寸_画线显示
            Period period = this._currentPeriod;
            // Fields are joined with underscores in the order SetConfig reads them back: period
            // ID, period name, trend indicator, trend size, candle indicator, candle size, bar
            // flag, candle main and vice shortcuts, trend main and vice shortcuts, main indicator
            // order. The split is on every underscore, so the fields themselves must not contain
            // one.
            string periodStr = period.Id().ToString() + "_" + period.name;
            //当前指标
            string trendIndcator = (_trendChartGroup as IChartGroupForMultiChart).SelectIndicatorName;
            string trendSize = (_trendChartGroup as IChartGroupForMultiChart).SelectIndicatorSize;
            string candleIndicator = (_candleChartGroup as IChartGroupForMultiChart).SelectIndicatorName;
            string candlePeriodSize = (_candleChartGroup as IChartGroupForMultiChart).SelectIndicatorSize;
            string candleMainIndicatorKeys = (_candleChartGroup as IChartGroupForMultiChart).CandleMainShortCutKeyIndicators;
            string candleDeputyIndicatorKeys = (_candleChartGroup as IChartGroupForMultiChart).CandleViceShortCutKeyIndicators;
            string trendMainIndicatorKeys = (_trendChartGroup as IChartGroupForMultiChart).TrendMainShortCutKeyIndicators;
            string trendDeputyIndicatorKeys = (_trendChartGroup as IChartGroupForMultiChart).TrendViceShortCutKeyIndicators;
            string mainIndicatorOrder = (_candleChartGroup as IChartGroupForMultiChart).MainIndicatorOrder;
            //画线图标状态
            periodStr = periodStr + "_" + trendIndcator + "_" + trendSize + "_" + candleIndicator + "_" +
                        candlePeriodSize + "_" + _diyPageDrawlineBorderVisible.ToString() + "_" + candleMainIndicatorKeys + "_"
                        + candleDeputyIndicatorKeys + "_" + trendMainIndicatorKeys + "_" + trendDeputyIndicatorKeys
                        + "_" + mainIndicatorOrder;

            return periodStr;
        }

        /// <summary>
        /// Filled by SetConfig and handed to the chart groups in MakeChartGroup. SetConfig must
        /// therefore run before InitView for them to take effect.
        /// </summary>
        private Dictionary<string, double> _diyTrendIndicatorProportionConfig = new Dictionary<string, double>();
        private HashSet<string> _diyTrendShowIndicatorKeys = new HashSet<string>();
        private Dictionary<string, double> _diyCondleIndicatorProportionConfig = new Dictionary<string, double>();
        private HashSet<string> _diyCondleShowIndicatorKeys = new HashSet<string>();

        private List<string> _candleDiyMainIndicatorVisibleList;
        private List<string> _candleDiyViceIndicatorVisibleList;

        private List<string> _trendDiyMainIndicatorVisibleList;
        private List<string> _trendDiyViceIndicatorVisibleList;
        private Dictionary<string, string> _diyMainIndicatorOrderConfig = new Dictionary<string, string>();
        public void SetConfig(string config)
        {
            try
            {
                // Segment 2 gives the trend shown keys and 3 the trend proportions. Segment 4
                // gives the candle order map whose keys become the candle shown keys, and 5 the
                // candle proportions, matching the order GetConfig writes.
                string[] periodAndDepuy = config.Split(new char[] { '_' });
                // A non-numeric ID or fewer than six segments throws and is caught below. Fields
                // assigned before the failing step keep their new values; later ones keep their
                // old ones.
                int id = int.Parse(periodAndDepuy[0]);
                this._period = new Period(id, periodAndDepuy[1]);
                _diyTrendShowIndicatorKeys = GetDiyIndicatorKeys(periodAndDepuy[2]);
                _diyTrendIndicatorProportionConfig = GetDiyIndicatorProportionConfig(periodAndDepuy[3]);
                _diyCondleIndicatorProportionConfig = GetDiyIndicatorProportionConfig(periodAndDepuy[5]);
                var diyCondleIndicatorOrderDic = GetDiyIndicatorOrderDic(periodAndDepuy[4]);
                _diyCondleShowIndicatorKeys = new HashSet<string>(diyCondleIndicatorOrderDic.Keys);

                // The bar flag, the four shortcut lists and the main indicator order are optional,
                // so shorter strings leave those fields as they were.
                if (periodAndDepuy.Length >= 7)
                {
                    if (!string.IsNullOrEmpty(periodAndDepuy[6]) && periodAndDepuy[6].ToLower() == "true")
                    {
                        _diyPageDrawlineBorderVisible = true;
                        CbasControl.SendActionInPage(CbasIdDrawLineShown, CbasBurying.ClickButton, new string[] { "画线", "展示" });
                    }
                    else
                    {
                        _diyPageDrawlineBorderVisible = false;
                    }
                }
                if (periodAndDepuy.Length >= 11)
                {
                    _candleDiyMainIndicatorVisibleList = GetDiyIndicatorKeys(periodAndDepuy[7]).ToList();
                    _candleDiyViceIndicatorVisibleList = GetDiyIndicatorKeys(periodAndDepuy[8]).ToList();
                    _trendDiyMainIndicatorVisibleList = GetDiyIndicatorKeys(periodAndDepuy[9]).ToList();
                    _trendDiyViceIndicatorVisibleList = GetDiyIndicatorKeys(periodAndDepuy[10]).ToList();
                }
                if (periodAndDepuy.Length >= 12)
                {
                    _diyMainIndicatorOrderConfig = GetDiyIndicatorOrderDic(periodAndDepuy[11]);
                }
            }
            catch (Exception e)
            {
                // Any failure is logged, and the instance keeps whatever state it reached.
                LogHelper.Quote.LogError($"自定义SetConfig出错:{e}");
            }
        }
        #endregion

        List<DiyMenuItem> _menuItems = new List<DiyMenuItem>();
        public List<DiyMenuItem> MenuItems
        {
            get
            {
                // The getter rebuilds the list on every read, so callers always get a fresh single
                // settings entry.
                InitMenuItems();
                return _menuItems;
            }
            set
            {
                // The list can only be read; assigning it throws.
                throw new NotImplementedException("不允许set MenuItems");
            }
        }

        private void InitMenuItems()
        {
            _menuItems.Clear();

            // The single menu entry opens the chart settings window as a layered dialog, unless it
            // is already visible.
            DiyMenuItem item = new DiyMenuItem("", false, () =>
              {
                  if (ChartConfigWindow.GetInstance().Visible == false)
                  {
                      ChartConfigWindow.GetInstance().ShowDialogWithLayer();
                  }
              });
            item.Header = "图表设置";
            _menuItems.Add(item);
        }
        public void HandleThemeColorChanged()
        {
            // Theme changes are passed on to the draw-line helper's event when it has subscribers.
            DrawlineSDKHelper.NewThemeColorChangedEvent?.Invoke();
        }
    }

}
