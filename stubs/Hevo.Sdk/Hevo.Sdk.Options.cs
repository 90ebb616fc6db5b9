// Stand-in for the platform SDK (namespaces Hevo.Sdk, Hevo.Sdk.ModuleModel): what the option
// screens call of the platform's widgets and windows: the option grids' settings on the
// platform widget (it keeps them and draws nothing), the option chain control and its parts
// (controls that keep the rows they are given and draw no grid), the option watch's and the
// option ranking's data managers (they hold no data: the quote server is not rebuilt), the option
// page helper, the settings and message windows, the browser and the small settings stores. Not
// the platform's code: only the members the module calls.
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Ths.Sdk;

namespace Hevo.Sdk
{
    public enum OptionDataBoardType
    {
        BIG_DIFF,
        TemporaryOptionDataBoard,
    }

    public enum PaintGridMenuType
    {
        INSERT,
        SCREENSHOT,
        SYNCHRONIZE,
        SEND_TO_PAGE,
        GO_TO_QUATATION_PAGE,
    }

    public enum PaintGridComponentType
    {
        GO_TO_QUATATION_PAGE,
        GoToQuatationPage = GO_TO_QUATATION_PAGE,
    }

    public enum PaintGridType
    {
        Option,
    }

    public enum WatchRange
    {
        Option,
    }

    public enum BottomBarType
    {
        OkOrCancel,
        QuoteSet,
    }

    public enum FKeyInput
    {
        NoneKey,
    }

    public enum FMouseInput
    {
        LeftButtonDown,
    }

    public enum MessageTipWindowType
    {
        OnlyTitle,
        WithConfigTipAndTime,
        WithoutIconTipAndTime,
    }

    /// <summary>The width keys of the platform's pop-up windows.</summary>
    public partial class PopWindowWidthKeys
    {
        public const string Small = "PopWindowWidth.Small";
        public const string Normal = "PopWindowWidth.Normal";
    }

    public partial interface ILocalDataSettable
    {
        Dictionary<Security, Dictionary<Field, object>> LocalData { get; set; }
    }

    public partial interface IScollToSpecifyIndex
    {
        event Action<double> VScrollValueChanged;
        event Action<double> OptionHScrollMoved;
        void SetScrollToSpecifyIndex(double value);
        void OptionMoveHScroll(double value);
        void MoveHScrollToEnd(bool toLeft);
    }

    public partial interface ISecuritySortedAble
    {
        /// <summary>Raised with true for ascending when the user sorts the grid.</summary>
        event Action<bool> SecurityGridSortingEventhandler;
        void SetSortOrderType(SortOrder sortOrder);
    }

    public partial interface IGridConf
    {
        void SetBackgroundColor(Dictionary<Security, Color> colors, bool refreshNow);
    }

    public partial interface IDiyWidget
    {
        bool IsDiyWidget { get; set; }
    }

    public partial interface ISecurityGridViewInterface
    {
        int FrozenColumnCount { get; set; }
        bool ColumnWidthChangeable { get; set; }
        bool ColumnDraggable { get; set; }
    }

    public partial interface ISecurityGridScrollBar
    {
        bool IsFloatHorizontalScrollbar { get; set; }
    }

    public partial interface ISecurityGridSelectionInterface
    {
    }

    public partial interface IOptionWatchGridInterface
    {
        bool IsCanUpdate { get; set; }
        double RowHeight { get; set; }
        int GridDataOrderBegin { get; }
        List<long> AllDateTimeList { get; }
        ConcurrentDictionary<long, OptionWatchAssistItemModel> AllWatchDataCacheDic { get; set; }
        ConcurrentDictionary<Security, Dictionary<Field, object>> AllSecurityCacheDic { get; set; }
        Func<bool, Task> FilterDataHandler { get; set; }
        Func<Field, SortOrder, Task> ColumnFieldSortedHandler { get; set; }
        Func<int, bool, Task<bool>> RequestForwardHandler { get; set; }
        Func<OptionWatchAssistItemModel, bool> IsFeedFilterFunc { get; set; }
    }

    public partial interface IOptionRankSecurityInterface
    {
        HashSet<Market> FilterMarketList { get; set; }
        List<string> OptionKindType { get; set; }
        bool IsInNightTradeTime { get; set; }
        Func<Security, bool> IsFeedFilterFunc { get; set; }
        void SetSortBegin(int index);
        void OnFilterChanged();
    }

    public partial interface IMarketChanged
    {
    }

    /// <summary>The option screens' part of the platform's widget: the grid settings and hooks they set; it draws nothing.</summary>
    public partial class PlatformWidget : ILocalDataSettable, IScollToSpecifyIndex, ISecuritySortedAble, IGridConf, IDiyWidget,
        ISecurityGridViewInterface, ISecurityGridScrollBar, IOptionWatchGridInterface, IOptionRankSecurityInterface
    {
        public Dictionary<Security, Dictionary<Field, object>> LocalData { get; set; } = new Dictionary<Security, Dictionary<Field, object>>();
        public Dictionary<Security, Color> BackgroundColors { get; private set; } = new Dictionary<Security, Color>();
        public bool IsDiyWidget { get; set; }
        public List<Market> LocalMarkets { get; set; } = new List<Market>();
        public bool ColumnWidthChangeable { get; set; }
        public bool ColumnDraggable { get; set; }
        public bool IsFloatHorizontalScrollbar { get; set; }
        public event Action<double> VScrollValueChanged;
        public event Action<double> OptionHScrollMoved;
        public event Action<bool> SecurityGridSortingEventhandler;
        public bool IsCanUpdate { get; set; }
        public double RowHeight { get; set; }
        public int GridDataOrderBegin { get; private set; }
        public List<long> AllDateTimeList { get; } = new List<long>();
        public ConcurrentDictionary<long, OptionWatchAssistItemModel> AllWatchDataCacheDic { get; set; }
        public ConcurrentDictionary<Security, Dictionary<Field, object>> AllSecurityCacheDic { get; set; }
        public Func<bool, Task> FilterDataHandler { get; set; }
        public Func<Field, SortOrder, Task> ColumnFieldSortedHandler { get; set; }
        public Func<int, bool, Task<bool>> RequestForwardHandler { get; set; }
        Func<OptionWatchAssistItemModel, bool> IOptionWatchGridInterface.IsFeedFilterFunc { get; set; }
        Func<Security, bool> IOptionRankSecurityInterface.IsFeedFilterFunc { get; set; }
        int ISecurityGridViewInterface.FrozenColumnCount { get => FrozenColumnCount; set => SetFrozenColumnCount(value); }
        public HashSet<Market> FilterMarketList { get; set; } = new HashSet<Market>();
        public List<string> OptionKindType { get; set; } = new List<string>();
        public bool IsInNightTradeTime { get; set; }

        public void SetSortOrderType(SortOrder sortOrder) => SortOrder = sortOrder;

        public void SetBackgroundColor(Dictionary<Security, Color> colors, bool refreshNow) => BackgroundColors = colors;

        public void SetScrollToSpecifyIndex(double value) { }

        public void OptionMoveHScroll(double value) { }

        public void MoveHScrollToEnd(bool toLeft) { }

        public void SetSortBegin(int index) => GridDataOrderBegin = index;

        public void OnFilterChanged() { }
    }

    public partial class SecurityGridModel
    {
        public bool IsSupportInquiryMenuItem { get; set; }
        public Dictionary<PaintGridComponentType, GridComponentBaseParams> CustomComponentParams { get; set; }
        public PaintGridType CurrentPaintGridType { get; set; }
    }

    public partial class GridComponentBaseParams
    {
    }

    public partial class GoToQuatationPageParam : GridComponentBaseParams
    {
        public bool IsReplaceList { get; set; }
    }

    public partial interface IPaintGridFunction
    {
    }

    /// <summary>The menus and functions of a security grid.</summary>
    public partial interface IPaintGridComponentAgent
    {
        List<PaintGridComponentType> DefaultComponentList { get; }
        void InitFunctionByComponentType(List<PaintGridComponentType> components, Dictionary<PaintGridComponentType, GridComponentBaseParams> parameters, ref List<IPaintGridFunction> functions);
        void BindChartGroupContextMenu(ISecurityGrid grid, List<PaintGridMenuType> menus, ref List<IPaintGridFunction> functions);
        void RegisterFunctionByComponentType(ISecurityGrid grid, List<IPaintGridFunction> functions);
    }

    /// <summary>The grid's menu maker. Not rebuilt: it makes no function and binds no menu.</summary>
    public partial class PaintGridComponentAgent : IPaintGridComponentAgent
    {
        public List<PaintGridComponentType> DefaultComponentList { get; } = new List<PaintGridComponentType>();

        public void InitFunctionByComponentType(List<PaintGridComponentType> components, Dictionary<PaintGridComponentType, GridComponentBaseParams> parameters, ref List<IPaintGridFunction> functions) =>
            functions ??= new List<IPaintGridFunction>();

        public void BindChartGroupContextMenu(ISecurityGrid grid, List<PaintGridMenuType> menus, ref List<IPaintGridFunction> functions) =>
            functions ??= new List<IPaintGridFunction>();

        public void RegisterFunctionByComponentType(ISecurityGrid grid, List<IPaintGridFunction> functions) { }
    }

    /// <summary>A button of an option board: a month, a kind or a number.</summary>
    public partial class OptionButtonModel : NotifyPropertyChanged
    {
        private bool _isSelected;

        public string DisplayText { get; set; }
        public string ExtraText { get; set; }
        public string ComboboxText { get; set; }
        public Security Security { get; set; } = Security.BadSecurity;
        public bool IsSerial { get; set; }
        public string ExpireDateStr { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => OnPropertyChanged(value, ref _isSelected);
        }

        public override string ToString() => ComboboxText ?? DisplayText;
    }

    /// <summary>A button of the near-expiry board: one option kind of one underlying.</summary>
    public partial class TemporaryButtonModel : OptionButtonModel
    {
        public string Key { get; set; }
        public OptionKind OptionKind { get; set; }
    }

    /// <summary>A futures contract with the month of its options.</summary>
    public partial class SecurityMonthModel
    {
        public Security TarSecurity { get; set; }
    }

    /// <summary>Orders strike keys by their price; a key with the adjusted mark 'A' follows the plain key of the same price.</summary>
    public partial class ExerciseKeyComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            double a = OptionCommon.GetExercisePrice(x, out bool adjustedX);
            double b = OptionCommon.GetExercisePrice(y, out bool adjustedY);
            int byPrice = a.CompareTo(b);
            return byPrice != 0 ? byPrice : adjustedX.CompareTo(adjustedY);
        }
    }

    /// <summary>The option kinds of the exchanges. The stand-in loads none.</summary>
    public partial class OptionKindClass
    {
        private static readonly OptionKindClass _instance = new OptionKindClass();

        public static OptionKindClass Getinstance() => _instance;

        public Task<List<OptionKind>> GetOptionKindList() => Task.FromResult(new List<OptionKind>());

        public Task ReInitOptionKind() => Task.CompletedTask;
    }

    /// <summary>The chain of one underlying's options: the strike, call, put and underlying parts of each month.</summary>
    public partial class OptionChainCtl : UserControl
    {
        public static readonly double RowHeight = 24;
        public static readonly double TitleHeight = 30;

        private double _scrollPosition;

        public bool IsJumpEnable { get; set; }
        public bool IsDiy { get; set; }
        public bool GridHeaderIsHide { get; set; }
        public bool IsSelectedAll { get; set; }
        public bool SortOrderAscending { get; set; }
        public OptionDataBoardType BoardType { get; set; }
        public Hevo.Interface.PaintGridInterface.OptionKindType OptionKind { get; set; } = Hevo.Interface.PaintGridInterface.OptionKindType.Both;
        public List<Hevo.Sdk.ModuleModel.RelatedQuotationDefinition> GridColumnHeaders { get; private set; } = new List<Hevo.Sdk.ModuleModel.RelatedQuotationDefinition>();
        public double ScrollViewerHeight { get; private set; } = double.NaN;

        public List<CallOptionSecurityGridCtl> CallCtls { get; } = new List<CallOptionSecurityGridCtl>();
        public List<PutOptionSecurityGridCtl> PutCtls { get; } = new List<PutOptionSecurityGridCtl>();
        public List<ExercisePriceListCtl> ExerciseCtls { get; } = new List<ExercisePriceListCtl>();
        public List<FutureSecurityCtl> FutureSecurityCtls { get; } = new List<FutureSecurityCtl>();
        public List<string> VisibleMonths { get; } = new List<string>();
        public Dictionary<string, List<string>> ExercisePriceDic { get; } = new Dictionary<string, List<string>>();
        public Dictionary<Security, double> LastPriceDic { get; } = new Dictionary<Security, double>();
        public Dictionary<string, Security> MonthSelectedSecurityDic { get; } = new Dictionary<string, Security>();

        /// <summary>Raised with true for ascending when the user sorts the strikes.</summary>
        public event Action<bool> SortOrderTypeChanged;
        /// <summary>Raised with the underlying and the option the user picked.</summary>
        public event Action<Security, Security> SecuritySelectionChangedEvent;
        public event Action<double, Security, string, bool> LastPriceChangedEvent;
        public event Action<string, Security, bool> FixBoardCollapsedEvent;
        public event Action ScrollChangedEvent;

        public CallOptionSecurityGridCtl GetCallOptionCtl(Security security, string btnKey, bool isSerial, int expireDays, bool isTemporary = false) =>
            GetPart(CallCtls, security, btnKey, isSerial, expireDays);

        public PutOptionSecurityGridCtl GetPutOptionCtl(Security security, string btnKey, bool isSerial, int expireDays) =>
            GetPart(PutCtls, security, btnKey, isSerial, expireDays);

        public ExercisePriceListCtl GetExercisePriceCtl(Security security, string btnKey, bool isSerial, int expireDays) =>
            GetPart(ExerciseCtls, security, btnKey, isSerial, expireDays);

        public FutureSecurityCtl GetFutureSecurityBorder(Security security, string btnKey, bool isSerial, int expireDays) =>
            GetPart(FutureSecurityCtls, security, btnKey, isSerial, expireDays);

        /// <summary>The part of the month, made on first use.</summary>
        private static T GetPart<T>(List<T> parts, Security security, string btnKey, bool isSerial, int expireDays) where T : OptionChainPartCtl, new()
        {
            var part = parts.FirstOrDefault(p => p.FutureSecurity == security && p.BtnKey == btnKey && p.IsSerialOption == isSerial);
            if (part == null)
            {
                part = new T { FutureSecurity = security, BtnKey = btnKey, IsSerialOption = isSerial };
                parts.Add(part);
            }
            part.ExpireDays = expireDays;
            return part;
        }

        public void SetFutureInfo(Dictionary<Field, object> info, Security security, string btnKey, bool isSerial, int expireDays) =>
            GetFutureSecurityBorder(security, btnKey, isSerial, expireDays).Info = info;

        public void SetSecurityInfoBorderPosition(double top, List<string> exercisePrices, double lastPrice, FutureSecurityCtl item, bool ascending) => item.Top = top;

        public void SetGridColumnHeaders(List<Hevo.Sdk.ModuleModel.RelatedQuotationDefinition> headers) => GridColumnHeaders = headers;

        public void SetScrollViewerHeight(double height) => ScrollViewerHeight = height;

        public void SetVerScrollToSpecifyPosi(double position) => _scrollPosition = position;

        public double GetVerScrollEndPosi() => _scrollPosition + ActualHeight;

        public void ClearAllData()
        {
            CallCtls.Clear();
            PutCtls.Clear();
            ExerciseCtls.Clear();
            FutureSecurityCtls.Clear();
            ExercisePriceDic.Clear();
            LastPriceDic.Clear();
            MonthSelectedSecurityDic.Clear();
        }
    }

    /// <summary>One month's part of an option chain: which underlying and month it shows, and whether it is folded.</summary>
    public partial class OptionChainPartCtl : UserControl
    {
        public Security FutureSecurity { get; set; } = Security.BadSecurity;
        public string BtnKey { get; set; }
        public bool IsSerialOption { get; set; }
        public int ExpireDays { get; set; }
        public bool IsFold { get; set; } = true;

        public void VisibleSecurityGrid() => IsFold = false;

        public void CollapsedSecurityGrid() => IsFold = true;

        public void PushStop() { }
    }

    /// <summary>The call or put side of a month: the options by strike key that it was given.</summary>
    public partial class OptionSecurityGridCtl : OptionChainPartCtl
    {
        public bool CollapseEnable { get; set; }
        public double LastPrice { get; set; }
        public string ExpireText { get; private set; }
        public Dictionary<Security, string> Options { get; private set; } = new Dictionary<Security, string>();
        public Dictionary<Security, string> ShadedOptions { get; private set; } = new Dictionary<Security, string>();
        public Security SelectedSecurity { get; private set; } = Security.BadSecurity;

        public event Action<string, Security, bool> VisibleSecurityGridEvent;
        public event Action<string, Security, bool> CollapsedSecurityGridEvent;

        public void SetExpireText(string text) => ExpireText = text;

        public void SetBackgroundColor(Dictionary<Security, string> options) => ShadedOptions = options;

        public void FillOptionGridData(Dictionary<Security, string> options, int filterNum) => Options = options;

        public void ClearSelection() => SelectedSecurity = Security.BadSecurity;

        /// <summary>Selects the option whose strike is nearest the last price.</summary>
        public void SelectedLatestPriceSecurity() =>
            SelectedSecurity = Options.Where(o => !o.Key.isUnsurpport).OrderBy(o => Math.Abs(OptionCommon.GetExercisePrice(o.Value, out _) - LastPrice)).Select(o => o.Key).FirstOrDefault() ?? Security.BadSecurity;
    }

    public partial class CallOptionSecurityGridCtl : OptionSecurityGridCtl
    {
    }

    public partial class PutOptionSecurityGridCtl : OptionSecurityGridCtl
    {
    }

    /// <summary>The strikes of a month.</summary>
    public partial class ExercisePriceListCtl : OptionChainPartCtl
    {
        public List<string> ExercisePrices { get; private set; } = new List<string>();

        /// <summary>Keeps the strikes; the number of rows shown, all of them.</summary>
        public int SetExpirePriceList(List<string> exercisePrices, double lastPrice, bool ascending, string priceFormat)
        {
            ExercisePrices = exercisePrices;
            return exercisePrices.Count;
        }
    }

    /// <summary>The underlying's row of a month.</summary>
    public partial class FutureSecurityCtl : OptionChainPartCtl
    {
        public bool VisibleStatus { get; set; }
        public double Top { get; set; }
        public Dictionary<Field, object> Info { get; set; }

        /// <summary>No quote server is reached, so no subscription is made.</summary>
        public Task SubscribeAsync() => Task.CompletedTask;
    }

    /// <summary>What the option ranking knows of a contract for its filters.</summary>
    public partial class OptionRankSecurityFilterModel
    {
        public string OptionType { get; set; }
        public Market Market { get; set; }
        public bool IsNightTradeSecurity { get; set; }
    }

    /// <summary>The option ranking's data. The stand-in receives none, so its filter models are empty.</summary>
    public partial class OptionRankDataManager
    {
        public static OptionRankDataManager Instance { get; } = new OptionRankDataManager();

        public bool IsInNightTrade { get; set; }
        public ConcurrentDictionary<Security, OptionRankSecurityFilterModel> SecurityFilterModelDic { get; } = new ConcurrentDictionary<Security, OptionRankSecurityFilterModel>();
        public Action UpdateOptionRankPageAction { get; set; }
    }

    /// <summary>Routes the profit-analysis page's requests to the panel that opened it, by the panel's id.</summary>
    public partial class OptionPageHelper
    {
        private static readonly OptionPageHelper _instance = new OptionPageHelper();

        public static OptionPageHelper GetInstance() => _instance;

        public Dictionary<string, Action<bool, bool>> SetTradeTypeEventDic { get; } = new Dictionary<string, Action<bool, bool>>();
        public Dictionary<string, Action<string, string>> SetOptionSecurityEventDic { get; } = new Dictionary<string, Action<string, string>>();

        public void RegisterEvent(string guid)
        {
            SetTradeTypeEventDic.TryAdd(guid, null);
            SetOptionSecurityEventDic.TryAdd(guid, null);
        }
    }

    /// <summary>A record of the watch: an unusual move of a security.</summary>
    public partial class WatchAssistItemDataModel
    {
        public Security Security { get; set; } = Security.BadSecurity;
        public WatchAssistKey UnusualName { get; set; }
        public long Timestamp { get; set; }
    }

    /// <summary>A record of the option watch.</summary>
    public partial class OptionWatchAssistItemModel : WatchAssistItemDataModel
    {
        public bool IsFieldsInValid { get; set; }
        public bool IsUCFSOption { get; set; }
        public double DaysLeft { get; set; }
        public double DayTransactionCount { get; set; }
        public double Position { get; set; }
        public double DayTransactionAmount { get; set; }
        public WatchAssistKey OptionKindType { get; set; }
        public WatchAssistKey OptionMoneyType { get; set; }
    }

    /// <summary>The watch's records and the user's watch list. The stand-in receives no record.</summary>
    public partial class WatchAssistDataManage
    {
        private static readonly WatchAssistDataManage _instance = new WatchAssistDataManage();

        public static WatchAssistDataManage GetInstance() => _instance;

        /// <summary>Older records could still be fetched; the stand-in has none.</summary>
        public bool IsCanRequestForward => false;

        public List<Security> SelfStock { get; } = new List<Security>();
        public ConcurrentDictionary<long, OptionWatchAssistItemModel> FilterOptionWatchDataCacheDic { get; } = new ConcurrentDictionary<long, OptionWatchAssistItemModel>();
        public ConcurrentDictionary<Security, Dictionary<Field, object>> AllSecurityCacheDic { get; } = new ConcurrentDictionary<Security, Dictionary<Field, object>>();

        public Task<List<OptionWatchAssistItemModel>> RequestDataForward(int count) => Task.FromResult(new List<OptionWatchAssistItemModel>());

        public Task UpdateRealQuoteFieldsAsync() => Task.CompletedTask;
    }

    /// <summary>The watch's settings window; it shows the page of the range it was sent to.</summary>
    public partial class WatchAssistSettingWindow : HevoWindow
    {
        private static WatchAssistSettingWindow _instance;

        public static WatchAssistSettingWindow Instance => _instance ??= new WatchAssistSettingWindow();

        public WatchRange MenuContent { get; private set; }
        public bool NeedShowWindow { get; set; }

        private WatchAssistSettingWindow()
        {
            Title = "异动设置";
            Width = 480;
            Height = 360;
            Closing += (sender, e) =>
            {
                e.Cancel = true;
                Hide();
            };
        }

        public void GotoMenuContent(WatchRange range) => MenuContent = range;
    }

    /// <summary>
    /// A settings window of the platform: the content above, a bar of buttons below. The buttons
    /// raise the window's events; with <see cref="IsHiddenOnClosing"/> closing only hides it.
    /// </summary>
    public partial class BusinessWindow : HevoWindow
    {
        private readonly Button _leftButton = new Button { Content = "确定", MinWidth = 64, Margin = new Thickness(4) };
        private readonly Button _rightButton = new Button { Content = "取消", MinWidth = 64, Margin = new Thickness(4) };

        public BusinessWindow(UIElement content, BottomBarType barType)
        {
            var recoverButton = new Button { Content = "恢复默认", MinWidth = 64, Margin = new Thickness(4) };
            recoverButton.Click += (sender, e) => OnRecoverButtonClick?.Invoke();
            _leftButton.Click += (sender, e) => OnLeftButtonClick?.Invoke();
            _rightButton.Click += (sender, e) => OnRightButtonClick?.Invoke();
            var bar = new DockPanel { LastChildFill = false, Margin = new Thickness(8) };
            bar.AddChild(recoverButton, Dock.Left);
            bar.AddChild(_rightButton, Dock.Right);
            bar.AddChild(_leftButton, Dock.Right);
            var panel = new DockPanel();
            panel.AddChild(bar, Dock.Bottom);
            panel.Children.Add(content);
            Content = panel;
            SizeToContent = SizeToContent.WidthAndHeight;
            Closing += (sender, e) =>
            {
                OnIconCloseMouseDown?.Invoke();
                if (IsHiddenOnClosing)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
        }

        public event Action OnIconCloseMouseDown;
        public event Action OnLeftButtonClick;
        public event Action OnRightButtonClick;
        public event Action OnRecoverButtonClick;

        public bool IsHiddenOnClosing { get; set; }
        public string WindowWidthKey { get; set; }
        public HevoIcon IconHelper { get; } = new HevoIcon();

        public bool IsSizeToContentEnable
        {
            get => SizeToContent != SizeToContent.Manual;
            set => SizeToContent = value ? SizeToContent.WidthAndHeight : SizeToContent.Manual;
        }

        /// <summary>The left button's text; empty keeps the default text.</summary>
        public string LeftButtonText
        {
            get => _leftButton.Content as string;
            set => _leftButton.Content = string.IsNullOrEmpty(value) ? "确定" : value;
        }

        public string RightButtonText
        {
            get => _rightButton.Content as string;
            set => _rightButton.Content = string.IsNullOrEmpty(value) ? "取消" : value;
        }
    }

    /// <summary>A popup that stays above other windows while it is open.</summary>
    public partial class TopMostPopup : Popup
    {
        public TopMostPopup(bool isTopMost)
        {
            IsTopMost = isTopMost;
            AllowsTransparency = true;
            StaysOpen = false;
        }

        public bool IsTopMost { get; }
    }

    public partial class MessageTipWindowViewModel
    {
        public string Title { get; set; }
        public int DurationTime { get; set; }
        public bool IsAutoClose { get; set; }
    }

    /// <summary>A short message that closes by itself after its duration when it is set to.</summary>
    public partial class MessageTipWindow : Window
    {
        public MessageTipWindow(MessageTipWindowType type, MessageTipWindowViewModel viewModel)
        {
            Title = viewModel.Title;
            Content = new TextBlock { Text = viewModel.Title, Margin = new Thickness(16) };
            if (!string.IsNullOrEmpty(viewModel.ContentPart1))
                Content = MakeLinkText(viewModel);
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStyle = WindowStyle.ToolWindow;
            if (viewModel.IsAutoClose)
            {
                var timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(viewModel.DurationTime) };
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    Close();
                };
                Loaded += (sender, e) => timer.Start();
            }
        }
    }

    public partial class MessageTipWindowShow
    {
        /// <summary>Shows the message for a few seconds.</summary>
        public static void GlobalTipShow(string message, string iconKey) =>
            new MessageTipWindow(MessageTipWindowType.OnlyTitle, new MessageTipWindowViewModel { Title = message, DurationTime = 3, IsAutoClose = true }) { Owner = LayoutWindowManager.PrimaryWindow }.Show();
    }

    /// <summary>Whether the function guides were shown, by key, for this run of the program.</summary>
    public partial class FuncGuideConfigManager
    {
        public void SetValue(string key, string value) => _values[key] = value;
    }

    public partial class ActiveProductClassChangedEventArgs
    {
        public Flight.Base.ProductClass ProductClass { get; set; }
        public Flight.BusinessModule.ProductClassChangeSource Source { get; set; }
    }

    /// <summary>The trade side's view: the product class shown and whether positions are merged.</summary>
    public partial class TradeViewContext
    {
        public static TradeViewContext Current { get; } = new TradeViewContext();

        /// <summary>Raised when the trade side changes the product class it shows; the stand-in's trade side changes none.</summary>
        public event Action<ActiveProductClassChangedEventArgs> ActiveProductClassChanged;

        public bool IsMergedMode { get; private set; }

        public void SetMergedMode() => IsMergedMode = true;
    }

    /// <summary>Sends usage actions; the stand-in sends nothing.</summary>
    public partial class CbasCenter
    {
        public static void SendCbas(int id, FKeyInput key, FMouseInput mouse, string[] labels) { }
    }

    /// <summary>A page's option settings: where its files are kept, a folder named after the window.</summary>
    public partial class OptionPageConfig
    {
        private readonly LayoutWindow _window;

        public OptionPageConfig(LayoutWindow window) => _window = window;

        public string ConfigDirectoryName => _window.ID ?? string.Empty;
    }

    public partial class LayoutWindow
    {
        private OptionPageConfig _optionPageConfig;

        public OptionPageConfig OptionPageConfigInstance => _optionPageConfig ??= new OptionPageConfig(this);
    }

    /// <summary>The options' sensitivity values by security, read from a response. The stand-in's responses carry none.</summary>
    public partial class SensitiveParameterReplyData
    {
        public SensitiveParameterReplyData(DataResponse response, List<Security> securities, List<QuoteField> fields) { }

        public Dictionary<Security, Dictionary<Field, object>> data { get; } = new Dictionary<Security, Dictionary<Field, object>>();
    }

    public partial class GenericSubscribePushData
    {
        public GenericSubscribePushData(DataResponseV2 response, List<QuoteField> fields) : this(response) { }

        /// <summary>The pushed values of the security; null when the push carries none.</summary>
        public Dictionary<Field, object> FindDataBySecurity(Security security) => null;
    }

    public partial class StockLinkClass
    {

        public Task RequestStockLink() => Task.CompletedTask;
    }
}

namespace Hevo.Sdk.ModuleModel
{
    /// <summary>A column of a quote grid.</summary>
    public partial class RelatedQuotationDefinition
    {
        public string Name { get; set; }
    }

    public partial class Widget
    {
        public Hevo.Sdk.WidgetGroupType CastGroupType { get; set; }
    }
}

namespace Hevo.Sdk
{
    /// <summary>
    /// A web browser of the platform. The browser engine is not rebuilt: it keeps the address it
    /// was sent to and the scripts it was asked to run, loads nothing and runs nothing.
    /// </summary>
    public partial class ChromiumWebBrowser : Border
    {
        public string Address { get; set; }

        public List<string> Scripts { get; } = new List<string>();

        public void ExecuteScriptAsync(string script) => Scripts.Add(script);
    }
}

namespace Hevo.CompositeControl.WebIntegration
{
    /// <summary>The option screens' part of the embedded browser: its inner browser, which loads nothing.</summary>
    public partial class CefWPFBrowser
    {
        public static bool UseHwnd { get; set; }

        public bool isNeedThemeColorChangedReload { get; set; }
        public Hevo.Sdk.ChromiumWebBrowser CefWebBrowser { get; } = new Hevo.Sdk.ChromiumWebBrowser();
        public Hevo.Sdk.ChromiumWebBrowser CefWebBrowserHwnd => UseHwnd ? CefWebBrowser : null;
    }
}
