/*
 * Arranges a security header, a main chart group, an optional bottom tab container and a
 * right-hand panel in a grid, and keeps their visibility and sizes in step with saved layout
 * flags. A static factory builds the page subclass for a layout key, caches one instance per
 * window and key, and drops a window's pages when that window closes. MakeHeader and
 * MakeChartContainer build the header and chart group that most other members rely on. The chart
 * group raises full-screen, collapse and F10 events, which this class turns into row and column
 * changes. Flags are persisted through personal_center and splitter sizes through the window's
 * layout manager, while a bell in the header drives a looping border colour animation that is
 * rebuilt when the theme changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Hevo.UI;
using Hevo.Cbas;
using Hevo.BusinessModule;
using System.Windows.Threading;
using Flight.Base;
using Hevo.Util;
using Ths.Sdk;
using System.Windows.Documents;


namespace Product.FuturePro
{
    public partial class QuotationSubPage : Border, INewThemeColorChangedInterface, IDisposable, IHotKeyboardGlobal
    {
        public Action<HotkeyEnum, object, KeyEventArgs> PreviewKeyDownAction { get; set; }
        public Action<HotkeyEnum, object, KeyEventArgs> KeyDownAction { get; set; }
        /// <summary>
        /// Dock grid for floating windows, kept so that a chart group created later by
        /// MakeChartContainer also receives it.
        /// </summary>
        private Grid _parentGrid;
        /// <summary>
        /// Cleared after the first Loaded so the handlers attached there are added once, since WPF
        /// raises Loaded each time the element re-enters the visual tree.
        /// </summary>
        private bool _isFirstLoad = true;
        public readonly double HalfCaptureLength = 2;
        /// <summary>
        /// The chart group built by MakeChartContainer; the pass-through members cast it to
        /// IMainChartGroupPageInteractive, so they need that method to have run first.
        /// </summary>
        private Widget _mainChartGroup;
        /// <summary>
        /// Theme F1 brush whose colour seeds the header border and the animation's start colour.
        /// </summary>
        private SolidColorBrush _moduleSoCoBru;
        /// <summary>
        /// Border around the header dock panel; its brush is SolidBrush, the target of the bell
        /// animation.
        /// </summary>
        private Border _widgetContainerHeaderBorder;
        /// <summary>
        /// Looping colour animation built in MakeHeader; its From colour is refreshed on theme
        /// change.
        /// </summary>
        private ColorAnimation colorAnm;
        public MainChartGroup MainChartGroup;
        protected const double TopChartMinHeight = 120;
        public WidgetContainer BottomContainer;
        public HevoSwitchIcon FoldOrExpandBtn { get; set; }
        public DockPanel HeaderDoc;
        public Widget SecurityHeader;
        /// <summary>
        /// Holds colorAnm and is begun and stopped with this page as the containing object, so the
        /// animation's target name resolves in this page's name scope.
        /// </summary>
        public Storyboard Bellstoryboard;
        public AnimatableBell Bell;
        public SolidColorBrush SolidBrush;
        /// <summary>
        /// Set by derived pages and read when sizing row 2 (BottomMinHeight, BottomDefaultHeight)
        /// and column 2 (RightDefaultWidth).
        /// </summary>
        protected double BottomMinHeight { get; set; }
        protected double BottomDefaultHeight { get; set; }
        protected double RightDefaultWidth { get; set; }
        /// <summary>
        /// Starts as Security.BadSecurity rather than null; the setter below ignores null values.
        /// </summary>
        protected Security _security = Security.BadSecurity;
        /// <summary>
        /// True while the chart group reports its F10 page as visible; while set, the bottom row
        /// and right column stay collapsed.
        /// </summary>
        private bool _f10PageVisible;
        /// <summary>
        /// Set only by SetRightWidthResizable; tells later visibility and layout changes whether
        /// the right splitter may be enabled again.
        /// </summary>
        private bool _rightSplitterEnable;
        public event EventMessageNotify EventMessageNotifyed;
        public string PageName
        {
            get;
            set;
        }
        public HashSet<string> TrendIndicator { get; set; }
        public HashSet<string> CandleIndicator { get; set; }
        public HashSet<string> TickIndicator { get; set; }
        public string ColorProfileName { get; set; }
        /// <summary>
        /// Also pushes the security to the bell and picks the header border colour: Gold6 when the
        /// bell shows a warning, F1 otherwise. Relies on Bell and SolidBrush, which the constructor
        /// creates.
        /// </summary>
        public virtual Security security
        {
            get { return _security; }
            set
            {
                if (value != null)
                {
                    this._security = value;
                    this.Bell.security = value;
                    if (this.Bell.BellImageType == ImageType.Warning)
                    {
                        this.SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.Gold6].Color;
                    }
                    else
                    {
                        this.SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.F1].Color;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a layout key to the subclass CreateSubPage instantiates; the three NewThreeBoard
        /// keys share one type but still get separate cached instances.
        /// </summary>
        static private Dictionary<string, Type> SubPageTypes;
        /// <summary>
        /// Per-window cache of created pages; entries are removed only by OnWindowClosed.
        /// </summary>
        static private Dictionary<string, QuotationSubPage> SubPages;

        protected LayoutWindow OwnerWindow { get; set; }

        /// <summary>
        /// Creates the header brush, storyboard and bell before any subclass code runs, because the
        /// security setter and MakeHeader use them.
        /// </summary>
        public QuotationSubPage()
        {
            InitializeComponent();
            HeaderDoc = new DockPanel();
            SolidBrush = new SolidColorBrush();
            Bellstoryboard = new Storyboard();
            Bell = new AnimatableBell();
            Loaded += QuotationSubPage_Loaded;
            SizeChanged += QuotationSubPage_SizeChanged;
            RightLayout.IsVisibleChanged += RightLayout_IsVisibleChanged;
        }

        /// <summary>
        /// Builds the type map and the cache once, and subscribes for the application's lifetime to
        /// window-closed notifications so the cached pages of a closed window are released.
        /// </summary>
        static QuotationSubPage()
        {
            SubPageTypes = new Dictionary<string, Type>
            {
                [QuotationLayoutKeys.SHSZ] = typeof(ChinaMarketStockSubPage),
                [QuotationLayoutKeys.INDEX] = typeof(ChinaIndexSubPage),
                [QuotationLayoutKeys.Fund] = typeof(FundSubPage),
                [QuotationLayoutKeys.IndexFuture] = typeof(FutureSubPage),
                [QuotationLayoutKeys.hongkong] = typeof(HongkongSubPage),
                [QuotationLayoutKeys.global] = typeof(GlobalIndexSubPage),
                [QuotationLayoutKeys.USA] = typeof(UsaStockSubPage),
                [QuotationLayoutKeys.Block] = typeof(BlockSubPage),
                [QuotationLayoutKeys.UK] = typeof(UKStockSubPage),
                [QuotationLayoutKeys.YesterdayUpperBlock] = typeof(YesterdayUpperPage),
                [QuotationLayoutKeys.Exchange] = typeof(ExchangeSubPage),
                [QuotationLayoutKeys.GoldSpot] = typeof(GoldFutureSubPage),
                [QuotationLayoutKeys.Bonds] = typeof(BondsSubPage),
                [QuotationLayoutKeys.NewThreeBoard] = typeof(NewThreeBoardSubPage),
                [QuotationLayoutKeys.NewThreeBoardIndex] = typeof(NewThreeBoardSubPage),
                [QuotationLayoutKeys.NewThreeBoardT] = typeof(NewThreeBoardSubPage),
                [QuotationLayoutKeys.LondonGold] = typeof(LondonGoldSubPage),
                [QuotationLayoutKeys.FuturesIndex] = typeof(FuturesIndexSubPage),
            };

            // 这里有一个潜规则： SubPages Key的形式为： window id + key
            SubPages = new Dictionary<string, QuotationSubPage>();

            Ths.Sdk.AppService.ConsoleEvent.LayoutWindowClosed += OnWindowClosed;
        }

        /// <summary>
        /// Returns the cached page for this window and key, or creates one. Example: windowId "w1"
        /// and key "K" give cache key "w1-K", and a second call with the same pair returns the same
        /// instance. A new page is cached before its saved chart period is applied, and a key
        /// absent from SubPageTypes throws.
        /// </summary>
        public static QuotationSubPage CreateSubPage(string key, string windowId, LayoutWindow ownerWindow)
        {
            string dictionaryKey = string.Join("-", windowId, key);

            if (SubPages.TryGetValue(dictionaryKey, out QuotationSubPage subPage))
                return subPage;

            if (SubPageTypes.TryGetValue(key, out Type type))
            {
                // Activator needs the subclass to have a public constructor taking the key and the
                // owner window.
                QuotationSubPage quotationSubPage = Activator.CreateInstance(type, key, ownerWindow) as QuotationSubPage;
                SubPages.Add(dictionaryKey, quotationSubPage);
                // The saved period is stored as JSON in the window config and is reapplied only
                // when the subclass constructor has already built MainChartGroup; otherwise it is
                // skipped.
                string selectQuotationChartGroup = ownerWindow.QuotationPageConfig.GetValue("QuotationChartGroupPeriod", "");

                if (!string.IsNullOrEmpty(selectQuotationChartGroup))
                {
                    if (quotationSubPage.MainChartGroup != null)
                    {
                        QuotationChartGroupPeriodModel m_data = JsonParser.Instanse.DeserializeToStr<QuotationChartGroupPeriodModel>(selectQuotationChartGroup);
                        QuotationBarCommandInfo quotationBarCommandInfo = new QuotationBarCommandInfo(m_data.CommandName, m_data.CommandInfo, new Period(m_data.CommandPeriod, m_data.PeriodName));
                        quotationSubPage.MainChartGroup.SetCheckedTagByCommandInfo(quotationBarCommandInfo);
                    }
                   
                }
                return quotationSubPage;
            }

            throw new Exception(key + " SubPage Not Found");
        }
        /// <summary>
        /// Stores the grid and forwards it at once if the chart group exists; otherwise
        /// MakeChartContainer forwards it later, so the two calls work in either order.
        /// </summary>
        public void SetFloatwindowDockgrid(Grid grid)
        {
            this._parentGrid = grid;
            if (this._mainChartGroup != null) {
                (this._mainChartGroup as IMainChartGroupPageInteractive).SetFloatwindowDockgrid(_parentGrid);
            }     
        }

        /// <summary>
        /// The getter reports the container's current visibility. The setter shows the container
        /// only when asked to, when the window's selected quotation command is not Index or none is
        /// selected, and when it has at least one tab; every other case collapses it. OwnerWindow
        /// must be set because its ID is used.
        /// </summary>
        public bool ShowBottomContainer
        {
            get
            {
                return BottomContainer.Visibility == Visibility.Visible;
            }
            set
            {
                var currentCmd = BusinessModule.QuotationInstance.instance.GetSelectCommand(OwnerWindow.ID);
                var shouldShow = currentCmd == null || currentCmd.command != QuotationBarCommand.Index;
                if (this.BottomContainer != null)
                {
                    if (value && shouldShow && BottomContainer.Items.Count > 0)
                    {
                        BottomContainer.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        BottomContainer.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Theme colours are refreshed on every load, while the fold button handler, the bottom
        /// visibility handler and the initial bottom height are applied only on the first.
        /// </summary>
        private void QuotationSubPage_Loaded(object sender, RoutedEventArgs e)
        {
            OnThemeColorLoaded(sender, e);
            if (_isFirstLoad)
            {
                this.RegisterBottomBtnMouseDown();
                if (this.BottomContainer != null)
                {
                    this.BottomContainer.IsVisibleChanged += BottomContainer_IsVisibleChanged;
                }
                _isFirstLoad = false;
                // Runs after the visibility handler is attached, so the saved height is applied
                // now and again each time the container's visibility changes.
                SetBottomLayoutHeigth();
            }
        }

        /// <summary>
        /// The right splitter is enabled only while the right panel is visible and
        /// SetRightWidthResizable has been called.
        /// </summary>
        private void RightLayout_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RightSplitter.IsEnabled = (bool)e.NewValue ? _rightSplitterEnable : false;
        }

        /// <summary>
        /// Each show or hide of the bottom container recomputes row 2 from the saved flags, which
        /// is how full-screen and F10 changes end up resizing that row.
        /// </summary>
        private void BottomContainer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetBottomLayoutHeigth();
        }

        /// <summary>
        /// Attached by MakeChartContainer. On becoming visible it fetches the bell status for the
        /// current security, colours the border Gold7 on a warning and F1 otherwise, and subscribes
        /// to the static alert event. On hiding it unsubscribes, so only visible pages react to
        /// alerts. Exceptions, including those from the await, are logged and not rethrown.
        /// </summary>
        private async void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (Convert.ToBoolean(e.NewValue))
                {
                    var result = await Ths.Sdk.AppService.GetService<IWarnManagerService>().GetBellStatus(true, security.ToDto());
                    this.SolidBrush.Color = (result == ImageType.Warning) ? Theme.SolidColorBrushes[BrushKeys.Gold7].Color : Theme.SolidColorBrushes[BrushKeys.F1].Color;
                    AnimatableBell.AlertAddTriggered += AlerAddTriggered;
                }
                else
                {
                    AnimatableBell.AlertAddTriggered -= AlerAddTriggered;
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "QuotationSubPage.HandleIsVisibleChanged");
            }
        }

        /// <summary>
        /// An alert may concern any security, so only one matching this page's current security
        /// changes the colour; the change is queued on the application dispatcher because
        /// SolidBrush is a UI object.
        /// </summary>
        private void AlerAddTriggered(Security sec, ImageType _type)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (sec == this.security)
                {
                    if (_type == ImageType.Warning)
                    {
                        this.SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.Gold7].Color;
                    }
                    else
                    {
                        this.SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.F1].Color;
                    }
                }
            });
        }

        /// <summary>
        /// Drops every cached page whose key starts with the closed window's id, so reopening that
        /// window creates fresh pages; a null or empty id removes nothing.
        /// </summary>
        static private void OnWindowClosed(string windowID)
        {
            if (string.IsNullOrEmpty(windowID))
            {
                return;
            }

            // Matches are copied to a list first because removing from a dictionary while
            // enumerating it would throw.
            var removes = SubPages
                .Where(r => r.Key.StartsWith(windowID))
                .ToList();
            if (removes == null || !removes.Any())
            {
                return;
            }

            foreach (var pair in removes)
            {
                SubPages.Remove(pair.Key);
            }
        }

        /// <summary>
        /// Called from the Loaded handler and usable as a theme-loaded callback; it does nothing
        /// while the page is not loaded.
        /// </summary>
        public void OnThemeColorLoaded(object obj, EventArgs e)
        {
            if (this.IsLoaded)
            {
                this.HandleThemeColorChanged();
            }
        }

        /// <summary>
        /// Forwards the chart group's left-collapse request to EventMessageNotifyed listeners as
        /// LeftLayoutButtonClick; no layout in this class changes.
        /// </summary>
        private void QuotationSubPage_LeftCollassed()
        {
            EventMessageNotifyed?.Invoke(MessageType.LeftLayoutButtonClick);
        }

        /// <summary>
        /// Only a FutureSubPage or HongkongSubPage sender that becomes visible re-applies the right
        /// column width; other senders and hiding do nothing.
        /// </summary>
        public void SubPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Boolean)e.NewValue)
            {
                if (sender is FutureSubPage || sender is HongkongSubPage)
                {
                    SetRightLayoutWidth();
                }
            }
        }

        /// <summary>
        /// Toggles the right panel and saves the flag as the new collapsed state: hiding stores
        /// "true" and showing stores "false". The flags sit under the SHSZ layout path for every
        /// page type, so all quotation pages share them.
        /// </summary>
        private void QuotationSubPage_RightCollassed()
        {
            var visibility = RightLayout.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            bool isOpen = visibility == Visibility.Visible ? false : true;

            personal_center.instance.SetLayoutValue("layout_set/layout_btn_state/" + QuotationLayoutKeys.SHSZ + "/collapsed_button", "quotation_page_right_button", isOpen.ToString().ToLower());
            RightLayout.Visibility = visibility;
        }

        /// <summary>
        /// Entering full screen collapses the left panel by message, collapses the right panel and
        /// the bottom container, zeroes row 2, disables its splitter and then saves the flag.
        /// Leaving saves the flag first and then restores each area from the other saved flags:
        /// left and right stay collapsed if their flags are set, and right and bottom also stay
        /// hidden while the F10 page is visible.
        /// </summary>
        private void QuotationSubPage_HandleFullScreenEvent(bool fullScreen)
        {
            if (fullScreen)
            {
                EventMessageNotifyed?.Invoke(MessageType.CollapsedLeftLayout);

                RightLayout.Visibility = Visibility.Collapsed;
                if (BottomContainer != null)
                {
                    BottomContainer.Visibility = Visibility.Collapsed;
                    this.SubPageRootGrid.RowDefinitions[2].MinHeight = 0;
                    this.BottomSplitter.IsEnabled = false;
                    this.SubPageRootGrid.RowDefinitions[2].Height = new GridLength(0);
                }
                personal_center.instance.SetLayoutValue("layout_set/layout_btn_state/" + QuotationLayoutKeys.SHSZ + "/collapsed_button", "quotation_page_full_screen", "true");
            }
            else
            {
                personal_center.instance.SetLayoutValue("layout_set/layout_btn_state/" + QuotationLayoutKeys.SHSZ + "/collapsed_button", "quotation_page_full_screen", "false");
                // The flag string is searched by substring for each button name.
                var all = personal_center.instance.GetLayoutValue(QuotationLayoutKeys.SHSZ, "collapsed_button");
                if (all.Contains("quotation_page_left_button"))
                {
                    EventMessageNotifyed?.Invoke(MessageType.CollapsedLeftLayout);
                }
                else
                {
                    EventMessageNotifyed?.Invoke(MessageType.OpenLeftLayout);
                }
                if (all.Contains("quotation_page_right_button") || this._f10PageVisible)
                {
                    RightLayout.Visibility = Visibility.Collapsed;
                }
                else
                {
                    RightLayout.Visibility = Visibility.Visible;
                }
                // Only visibility is restored here; the row height follows through
                // BottomContainer_IsVisibleChanged, which calls SetBottomLayoutHeigth when the
                // visibility actually changes.
                if (this.BottomContainer != null && !this._f10PageVisible)
                {
                    this.BottomContainer.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Showing F10 hides bottom and right and sets the flag that keeps SetRightLayoutWidth and
        /// SetBottomLayoutHeigth collapsed. Hiding F10 restores the bottom unless full screen is
        /// saved, and the right panel unless right-collapsed or full screen is saved.
        /// </summary>
        private void QuotationSubPage_F10PageVisibleChanged(Visibility visibility)
        {
            if (visibility == Visibility.Visible)
            {
                this._f10PageVisible = true;
                if (this.BottomContainer != null)
                {
                    this.BottomContainer.Visibility = Visibility.Collapsed;
                }
                if (this.RightLayout != null)
                {
                    this.RightLayout.Visibility = Visibility.Collapsed;
                    return;
                }
            }
            else
            {
                this._f10PageVisible = false;
                var userLastLayoutBtnState = personal_center.instance.GetLayoutValue(QuotationLayoutKeys.SHSZ, "collapsed_button");
                if (!userLastLayoutBtnState.Contains("quotation_page_full_screen") && this.BottomContainer != null)
                {
                    this.BottomContainer.Visibility = Visibility.Visible;
                }
                if (!userLastLayoutBtnState.Contains("quotation_page_right_button") && !userLastLayoutBtnState.Contains("quotation_page_full_screen") && this.RightLayout != null)
                {
                    this.RightLayout.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Flashing begins the storyboard as controllable, which Stop requires. Stopping also
        /// clears any animation on the header border brush so it returns to its base colour.
        /// </summary>
        private void BellFlashingEventHandle(object sender, bool flashing)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (flashing)
                {
                    this.Bellstoryboard.Begin(this, true);
                }
                else
                {
                    this.Bellstoryboard.Stop(this);
                    this._widgetContainerHeaderBorder.BorderBrush.BeginAnimation(SolidColorBrush.ColorProperty, null);
                }
            });
        }

        /// <summary>
        /// Needs MakeChartContainer to have run; the same holds for the other members that cast
        /// _mainChartGroup.
        /// </summary>
        public Period GetCurrentPeriod()
        {
            return (_mainChartGroup as IMainChartGroupPageInteractive).GetCurrentPeriod();
        }

        /// <summary>
        /// Builds a single-tab container whose tab holds a bordered dock panel with the security
        /// header widget docked on top. The border brush is SolidBrush, starting at the theme F1
        /// colour; colorAnm swings it to DataRise and back, 0.5 s each way, forever.
        /// </summary>
        public WidgetContainer MakeHeader(String Key)
        {
            HeaderDoc.SetBackgroundKey(BrushKeys.F1);
            SecurityHeader = ModuleHost.CreateWidget(WidgetKeys.SecurityHeader);
            SecurityHeader.CastGroup = WidgetGroups.InLayout;
            WidgetContainer widgetContainer = new WidgetContainer(false);

            DockPanel.SetDock(SecurityHeader, Dock.Top);

            _widgetContainerHeaderBorder = new Border { Name = "border111", BorderThickness = new Thickness(1) };
            _widgetContainerHeaderBorder.Child = HeaderDoc;
            HeaderDoc.Children.Add(SecurityHeader);
            widgetContainer.AddTag(new TabItem { Header = "信息", Content = _widgetContainerHeaderBorder });

            _moduleSoCoBru = Theme.SolidColorBrushes[BrushKeys.F1];
            SolidBrush.Color = _moduleSoCoBru.Color;
            _widgetContainerHeaderBorder.BorderBrush = SolidBrush;

            this.colorAnm = new ColorAnimation
            {
                From = _moduleSoCoBru.Color,
                To = Theme.SolidColorBrushes[BrushKeys.DataRise].Color,
                Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                RepeatBehavior = RepeatBehavior.Forever,
                AutoReverse = true,

            };

            // A new name scope on the page lets the storyboard resolve BorderSolidBrush when begun
            // with this page; HandleThemeColorChanged unregisters and re-registers this same name.
            NameScope.SetNameScope(this, new NameScope());
            this.RegisterName("BorderSolidBrush", this.SolidBrush);
            Bellstoryboard.Children.Add(this.colorAnm);
            Storyboard.SetTargetName(this.colorAnm, "BorderSolidBrush");
            Storyboard.SetTargetProperty(this.colorAnm, new PropertyPath(SolidColorBrush.ColorProperty));

            // From here on, bell flashing drives the storyboard; Dispose calls the matching
            // UnRegisteredResultTriggered.
            Bell.FlashingEvent += BellFlashingEventHandle;
            Bell.RegisteredResultTriggered();
            return widgetContainer;
        }

        public FuturesLayout MakeRootLayouter()
        {
            return new FuturesLayout()
            {
            };
        }

        /// <summary>
        /// Runs only when the theme name differs from ColorProfileName, the last theme applied. It
        /// swaps SolidBrush for a new brush in the new F1 colour, re-registers it under the same
        /// name so colorAnm now targets it, updates the animation's start colour, and restarts the
        /// storyboard if the bell is flashing.
        /// </summary>
        public virtual void HandleThemeColorChanged()
        {
            if (ColorProfileName != ResourcesManager.Current.ThemeName)
            {
                try
                {
                    this.Bellstoryboard.Stop(this);
                    this.UnregisterName("BorderSolidBrush");
                    _moduleSoCoBru = Theme.SolidColorBrushes[BrushKeys.F1];
                    // Replacing the field means later colour changes from the security setter and
                    // the alert handlers reach the new brush rather than the old one.
                    this.SolidBrush = new SolidColorBrush() { Color = _moduleSoCoBru.Color };
                    this._widgetContainerHeaderBorder.BorderBrush = this.SolidBrush;
                    this.colorAnm.From = _moduleSoCoBru.Color;
                    this.RegisterName("BorderSolidBrush", SolidBrush);

                    if (this.Bell.BellImageType == ImageType.Flashing)
                    {
                        this.Bellstoryboard.Begin(this, true);
                    }
                }
                catch (Exception)
                {
                }

                // Recorded even if a step above threw, so the rebuild is not tried again until the
                // theme name changes.
                ColorProfileName = ResourcesManager.Current.ThemeName;
            }
        }

        /// <summary>
        /// If the bottom tabs' content is hidden, raises a left click on the container's left
        /// settings control to reveal it, saves the bottom button flag as "false" and returns true;
        /// otherwise it returns false.
        /// </summary>
        public bool SetTagHeight(WidgetContainer tabcontrol)
        {
            if (BottomContainer != null)
            {
                if (BottomContainer.IsTagContentVisible() == false)
                {
                    // A synthetic MouseLeftButtonDown with timestamp 0 is raised directly on the
                    // control instead of coming from real input.
                    var eventArg = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                    {
                        RoutedEvent = Control.MouseLeftButtonDownEvent
                    };
                    if (BottomContainer.InnerTab.LeftSettingCtrlContent != null)
                    {
                        BottomContainer.InnerTab.LeftSettingCtrlContent.RaiseEvent(eventArg);
                    }

                    personal_center.instance.SetLayoutValue("layout_set/layout_btn_state/" + QuotationLayoutKeys.SHSZ + "/collapsed_button", "quotation_page_bottom_button", "false");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps row 2 between its minimum and the space left below row 0. Example: ActualHeight
        /// 600 and row 0 MinHeight 120 give a limit of 479; with a bottom minimum of 500 the limit
        /// is raised to 500, so it never falls below the minimum. A negative result leaves
        /// MaxHeight unchanged. The right column is capped at the grid width divided by 3.5, so
        /// 1050 gives 300.
        /// </summary>
        private void QuotationSubPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The minimum is reapplied only while resizing is enabled, since the collapsed states
            // set it to 0.
            if (this.BottomSplitter.IsEnabled)
            {
                this.SubPageRootGrid.RowDefinitions[2].MinHeight = this.BottomMinHeight;

            }
            var maxChatHeight = this.ActualHeight - this.SubPageRootGrid.RowDefinitions[0].MinHeight - 1;

            if (maxChatHeight >= 0)
            {
                this.SubPageRootGrid.RowDefinitions[2].MaxHeight = maxChatHeight < this.SubPageRootGrid.RowDefinitions[2].MinHeight ? this.SubPageRootGrid.RowDefinitions[2].MinHeight : maxChatHeight;
            }
            if (this.RightSplitter.IsEnabled)
            {
                this.SubPageRootGrid.ColumnDefinitions[2].MaxWidth = this.SubPageRootGrid.ActualWidth / 3.5;
            }
        }

        /// <summary>
        /// Collapses column 2 to zero when F10 is showing or the right or full-screen flag is
        /// saved. Otherwise it restores the splitter state, caps the width at the grid width
        /// divided by 3.5, floors it at RightDefaultWidth, and applies the saved width rounded to
        /// three decimals, so "180.12345" becomes 180.123. An empty or unparsable value falls back
        /// to RightDefaultWidth.
        /// </summary>
        public void SetRightLayoutWidth()
        {
            // Split on commas, so each flag must match a SetLayoutStateBtnKeys name exactly,
            // unlike the substring checks elsewhere.
            var userLastLayoutBtnState = personal_center.instance.GetLayoutValue(QuotationLayoutKeys.SHSZ, "collapsed_button").Split(',').ToList();
            if (this._f10PageVisible || userLastLayoutBtnState.Contains(SetLayoutStateBtnKeys.RightBtnKey) || userLastLayoutBtnState.Contains(SetLayoutStateBtnKeys.FullscreenKey))
            {
                this.RightSplitter.IsEnabled = false;
                this.SubPageRootGrid.ColumnDefinitions[2].MaxWidth = 0;
                this.SubPageRootGrid.ColumnDefinitions[2].MinWidth = 0;
                this.SubPageRootGrid.ColumnDefinitions[2].Width = new GridLength(0);
                return;
            }
            this.RightSplitter.IsEnabled = this._rightSplitterEnable;
            this.SubPageRootGrid.ColumnDefinitions[2].MaxWidth = this.SubPageRootGrid.ActualWidth / 3.5;
            this.SubPageRootGrid.ColumnDefinitions[2].MinWidth = RightDefaultWidth;

            // Saved under the IndexFuture key whatever the subclass, so all page types share one
            // right width; RightLayout_SizeChanged writes it.
            var preWidth = this.OwnerWindow.FuturePageLayoutManagerInstance.GetValue("w_rightlayouter_" + QuotationLayoutKeys.IndexFuture);
            if (!string.IsNullOrEmpty(preWidth))
            {
                var width = 0.0;
                if (double.TryParse(preWidth, out width))
                {
                    width = Math.Round(width, 3);
                    this.SubPageRootGrid.ColumnDefinitions[2].Width = new GridLength(width);

                    // When the grid's ActualWidth is still 0, as before its first layout, the cap
                    // would be 0, so it is set 50 above the saved width instead; a saved width of
                    // 180 gives a MaxWidth of 230.
                    if (this.SubPageRootGrid.ColumnDefinitions[2].MaxWidth == 0)
                    {
                        this.SubPageRootGrid.ColumnDefinitions[2].MaxWidth = width + 50;
                    }
                    return;
                }
                else
                {
                    this.SubPageRootGrid.ColumnDefinitions[2].Width = new GridLength(RightDefaultWidth);
                    return;
                }
            }
            this.SubPageRootGrid.ColumnDefinitions[2].Width = new GridLength(RightDefaultWidth);
        }

        /// <summary>
        /// Chooses among three states for row 2. It is hidden at zero height when F10 is showing or
        /// full screen is saved, and uses Auto height with the splitter off when only the bottom
        /// button flag is saved. Otherwise it is resizable with BottomMinHeight as its floor and
        /// takes the saved height rounded to three decimals, or BottomDefaultHeight when nothing is
        /// saved.
        /// </summary>
        public void SetBottomLayoutHeigth()
        {
            // Pages without a bottom container keep the grid's own row settings.
            if (this.BottomContainer == null)
            {
                return;
            }
            var userLastLayoutBtnState = personal_center.instance.GetLayoutValue(QuotationLayoutKeys.SHSZ, "collapsed_button").Split(',').ToList();
            if (this._f10PageVisible || userLastLayoutBtnState.Contains(SetLayoutStateBtnKeys.FullscreenKey))
            {
                this.BottomSplitter.IsEnabled = false;
                this.SubPageRootGrid.RowDefinitions[2].MinHeight = 0;
                this.SubPageRootGrid.RowDefinitions[2].Height = new GridLength(0);
                return;
            }
            else if (userLastLayoutBtnState.Contains(SetLayoutStateBtnKeys.BottomBtnKey))
            {
                this.BottomSplitter.IsEnabled = false;
                this.SubPageRootGrid.RowDefinitions[2].MinHeight = 0;
                this.SubPageRootGrid.RowDefinitions[2].Height = GridLength.Auto;
                return;
            }

            this.BottomSplitter.IsEnabled = true;
            this.SubPageRootGrid.RowDefinitions[2].MinHeight = BottomMinHeight;

            // Uses the same shared IndexFuture key as the right width; BottomLayout_SizeChanged
            // writes it.
            var preHeight = this.OwnerWindow.FuturePageLayoutManagerInstance.GetValue("w_bottomlayouter_" + QuotationLayoutKeys.IndexFuture);
            if (!string.IsNullOrEmpty(preHeight))
            {
                var height = 0.0;
                if (double.TryParse(preHeight, out height))
                {
                    height = Math.Round(height, 3);
                    this.SubPageRootGrid.RowDefinitions[2].Height = new GridLength(height);
                    return;
                }
            }
            else
            {
                this.SubPageRootGrid.RowDefinitions[2].Height = new GridLength(BottomDefaultHeight);
            }
        }

        /// <summary>
        /// Enables the bottom splitter with a drag preview and saves BottomLayout height changes
        /// from then on.
        /// </summary>
        public void SetBottomHeightResizable()
        {
            this.BottomSplitter.IsEnabled = true;
            this.BottomSplitter.ShowsPreview = true;
            this.BottomLayout.SizeChanged += BottomLayout_SizeChanged;
        }

        /// <summary>
        /// Saves a height only when it changed while resizing is enabled and the page is loaded, so
        /// collapses to zero or Auto and layout passes before loading are not stored as the user's
        /// height. The adjustment is also reported through CbasControl.
        /// </summary>
        private void BottomLayout_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && this.BottomSplitter.IsEnabled && this.IsLoaded)
            {
                CbasControl.SendActionInPage(25146, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "底部栏目调整高度" });
                // Stored as the Border's ActualHeight string and read back by
                // SetBottomLayoutHeigth with double.TryParse.
                OwnerWindow.FuturePageLayoutManagerInstance.SetValue("w_bottomlayouter_" + QuotationLayoutKeys.IndexFuture, (sender as Border).ActualHeight.ToString());
            }
        }

        /// <summary>
        /// Re-reads the saved flags and resizes row 2 after the fold or expand button is pressed.
        /// </summary>
        private void FoldOrExpandBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SetBottomLayoutHeigth();
        }

        /// <summary>
        /// Enables the right splitter with an 8-unit capture length, a drag preview and
        /// IsLeftOrBottomAreaEnable off. It also records that resizing is allowed, so visibility
        /// and layout changes can re-enable the splitter, and saves width changes from then on.
        /// </summary>
        public void SetRightWidthResizable()
        {
            this.RightSplitter.IsEnabled = true;
            this.RightSplitter.IsLeftOrBottomAreaEnable = false;
            this.RightSplitter.HalfCaptureLength = 8;
            this.RightSplitter.ShowsPreview = true;
            this._rightSplitterEnable = true;
            this.RightLayout.SizeChanged += RightLayout_SizeChanged;
        }

        /// <summary>
        /// Saves each width change of the right panel under the shared IndexFuture key, which
        /// SetRightLayoutWidth reads back, and reports the change through CbasControl.
        /// </summary>
        private void RightLayout_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                CbasControl.SendActionInPage(25146, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "右侧盘口调整宽度" });
                OwnerWindow.FuturePageLayoutManagerInstance.SetValue("w_rightlayouter_" + QuotationLayoutKeys.IndexFuture, (sender as Border).ActualWidth.ToString());
            }
        }

        /// <summary>
        /// Called from the first Loaded; FoldOrExpandBtn must be assigned before then, or no click
        /// handler is attached.
        /// </summary>
        public void RegisterBottomBtnMouseDown()
        {
            if (FoldOrExpandBtn != null)
            {
                FoldOrExpandBtn.MouseLeftButtonDown += FoldOrExpandBtn_MouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Hides the bottom tab content when the bottom button flag is saved and shows it
        /// otherwise; BottomContainer must not be null here.
        /// </summary>
        public void SetTagContentVisibility()
        {
            var userLastLayoutBtnState = personal_center.instance.GetLayoutValue(QuotationLayoutKeys.SHSZ, "collapsed_button");
            if (userLastLayoutBtnState.Contains("quotation_page_bottom_button"))
            {
                this.BottomContainer.HideTagContent();
            }
            else
            {
                this.BottomContainer.ShowTagContent();
            }
        }

        /// <summary>
        /// Base defaults are index 0, setters that do nothing, and an AI status of "1"; derived
        /// pages may override them.
        /// </summary>
        public virtual int GetRightSelectedIndex()
        {
            return 0;
        }

        public virtual void SetRightSelectedIndex(int index)
        {

        }

        public virtual int GetBottomSelectedIndex()
        {
            return 0;
        }
        /// <summary>
        /// Filled by MakeChartContainer from FuncComponentConfigManager for PageName.
        /// </summary>
        protected List<ComponentType> _trendFuncList { get; set; }
        protected List<ComponentType> _candleFuncList { get; set; }
        protected List<ComponentType> _tickFuncList { get; set; }
        /// <summary>
        /// Reads PageName and the indicator sets, so they must be assigned before the call. Candle
        /// indicators are published to IndicatorConfig under PageName instead of being set on the
        /// group, and InitView turns tick support on when TickIndicator is not null. The group's
        /// full-screen, collapse and F10 events are wired to this page's layout handlers, and
        /// visibility tracking for the bell starts here.
        /// </summary>
        public virtual Hevo.Sdk.ModuleModel.Widget MakeChartContainer()
        {
            IndicatorConfig.Instance.PageNameToCandleIndicatorIdsDic[PageName] = CandleIndicator;
            _trendFuncList = FuncComponentConfigManager.Instance.GetTrendComponents(PageName);
            _candleFuncList = FuncComponentConfigManager.Instance.GetCandleComponents(PageName);
            _tickFuncList = FuncComponentConfigManager.Instance.GetTickComponents(PageName);
            // The local variable hides the MainChartGroup field until the assignment below.
            MainChartGroup MainChartGroup = new MainChartGroup(OwnerWindow, null);

            MainChartGroup.CastGroup = WidgetGroups.InLayout;
            (MainChartGroup as IMainChartGroupParamter).TrendIndicator = TrendIndicator;
            (MainChartGroup as IMainChartGroupParamter).TickIndicator = TickIndicator;
            (MainChartGroup as IMainChartGroupParamter).TrendFuncList = _trendFuncList;
            (MainChartGroup as IMainChartGroupParamter).CandleFuncList = _candleFuncList;
            (MainChartGroup as IMainChartGroupParamter).TickFuncList = _tickFuncList;

            (MainChartGroup as IMainChartGroupPageInteractive).InitView(PageName, TickIndicator != null);
            if (this._parentGrid != null) {
                (MainChartGroup as IMainChartGroupPageInteractive).SetFloatwindowDockgrid(_parentGrid);
            }
            (MainChartGroup as IMainChartGroupPageInteractive).HandleFullScreenEvent += QuotationSubPage_HandleFullScreenEvent;
            (MainChartGroup as IMainChartGroupPageInteractive).LeftCollassed += QuotationSubPage_LeftCollassed;
            (MainChartGroup as IMainChartGroupPageInteractive).RightCollassed += QuotationSubPage_RightCollassed;
            (MainChartGroup as IMainChartGroupPageInteractive).F10PageVisibleChanged += QuotationSubPage_F10PageVisibleChanged;
            // Both fields point at the same group: the private one serves the pass-through
            // members, and the public one serves the factory and other callers.
            _mainChartGroup = MainChartGroup;
            this.MainChartGroup = MainChartGroup;
            this.IsVisibleChanged += HandleIsVisibleChanged;
            return MainChartGroup;
        }
        public string GetSelectedMainDicator()
        {
            return (_mainChartGroup as IMainChartGroupPageInteractive).GetSelectedMainDicator();
        }
        public bool IsTrendVisible
        {
            get { return (_mainChartGroup as IMainChartGroupPageInteractive).IsTrendVisible; }
        }
        public bool IsCandleVisible
        {
            get { return (_mainChartGroup as IMainChartGroupPageInteractive).IsCandleVisible; }
        }
        public bool IsTickVisible
        {
            get { return (_mainChartGroup as IMainChartGroupPageInteractive).IsTickVisible; }
        }
        public bool change_page(string code)
        {
            return (_mainChartGroup as IMainChartGroupPageInteractive).ChangePage(code);
        }
        public void change_period_and_button(Period period, string pack_name)
        {
            (_mainChartGroup as IMainChartGroupPageInteractive).ChangePeriodAndButton(period);
        }


        public virtual void SetBottomSelectedIndex(int index)
        {
        }

        /// <summary>
        /// Returns false rather than throwing when no chart group exists or the group does not
        /// implement IChartGroupMouseOver.
        /// </summary>
        public bool IsMouseOverChartGroup()
        {
            if (_mainChartGroup == null)
            {
                return false;
            }
            IChartGroupMouseOver mouseOver = _mainChartGroup as IChartGroupMouseOver;
            if (mouseOver == null)
            {
                return false;
            }
            return mouseOver.IsChartGroupMouseOver();
        }

        /// <summary>
        /// Releases only the bell registration made in MakeHeader; derived pages can override
        /// Dispose(bool) to release more.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            this.Bell.UnRegisteredResultTriggered();
        }

        public virtual void SetBottomAiEventStatus(string statusCode)
        {
        }

        public virtual string GetBottomAiEventStatus()
        {
            return "1";
        }

    }
}
