// Stand-in for the platform SDK (namespaces Hevo.Sdk, Hevo.Sdk.QuoteReplay, Hevo.Sdk.FuturePro,
// Hevo.Sdk.ModuleModel): what the window root, its quote-replay bar, ranking window, status bar and
// bottom index strip call. Not the platform's code: only the members the module calls.
// Not rebuilt: the quote replay (the server's historical playback) - the replay manager keeps each
// replay's range, time, rate and trade day as the bar sets them and plays nothing, so no replay
// time or status is ever pushed; the trend popup, the suggestion list of the index editor and the
// platform's status bar show nothing.
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Flight.API;
using Flight.Base;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Hevo.Sdk.QuoteReplay;
using Hevo.UI.Controls;

namespace Hevo.Sdk
{
    public partial class LayoutWindow
    {
        private QuoteReplayConfig _quoteReplayConfig;

        /// <summary>The window's id (the same as <see cref="ID"/>).</summary>
        public string Id => ID;

        public QuoteReplayConfig QuoteReplayConfigInstance => _quoteReplayConfig ??= new QuoteReplayConfig();

        /// <summary>Raised with the hot key that a key pressed in the window stands for (None when it stands for none).</summary>
        public event Action<HotkeyEnum, object, KeyEventArgs> PreviewKeyDownAction;

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            PreviewKeyDownAction?.Invoke(HotKeyManager.FindHotkey(e), this, e);
            base.OnPreviewKeyDown(e);
        }

        /// <summary>Opens the keyboard sprite (the security search); the sprite is not rebuilt, so nothing opens.</summary>
        public void PopupKeyboardElf(bool isFromHotkey) { }
    }

    public static partial class HotKeyManager
    {
        /// <summary>The enabled hot key of the key pressed, or None.</summary>
        internal static HotkeyEnum FindHotkey(KeyEventArgs e)
        {
            var text = (Keyboard.Modifiers == ModifierKeys.None ? "" : Keyboard.Modifiers.ToString().Replace(", ", "+") + "+") + e.Key;
            lock (HotKeyGlobalValueList)
                return HotKeyGlobalValueList.FirstOrDefault(h => h.GlobalEnable && h.GlobalHotKeyValue == text)?.GlobalHotkeyEnum ?? HotkeyEnum.None;
        }
    }

    /// <summary>A window's settings of the quote replay.</summary>
    public partial class QuoteReplayConfig
    {
        public bool IsJumpClosedTime { get; set; }
        public bool IsShowWaterMark { get; set; }
        public double ForwardSeconds { get; set; } = 60;
        public double BackwardSeconds { get; set; } = 60;
        public List<double> CustomTimeReplayRates { get; set; } = new List<double>();
        public List<double> CustomTickReplayRates { get; set; } = new List<double>();
    }

    public partial class ProductWidget
    {
        private TabControl _layoutTab;

        /// <summary>The pages of the widget, one tab each; the tabs' headers are not shown, only the chosen page.</summary>
        public TabControl LayoutTab => _layoutTab ??= MakeLayoutTab();

        private static TabControl MakeLayoutTab()
        {
            var style = new Style(typeof(TabItem));
            style.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
            return new TabControl { ItemContainerStyle = style, Padding = new Thickness(0), BorderThickness = new Thickness(0) };
        }

        /// <summary>Adds the page of the name without showing it; the base knows no page.</summary>
        public virtual void AddWidgetLayoutByName(string name) { }

        /// <summary>Dims the pages while a dialog is open; the base dims nothing.</summary>
        public virtual void ShowGridLayer() { }

        public virtual void HideGridLayer() { }
    }

    public partial class LabelConfig
    {
        public LabelConfig(double width, bool visible, FieldValueColor valueColor, FieldValueFormat valueFormat, FieldValueColor labelColor)
            : this(width, visible, valueColor, valueFormat, labelColor, false) { }

        public TextAlignment TextAlignment { get; set; }
    }

    /// <summary>The platform's status bar at the bottom of a window; not rebuilt: an empty bar.</summary>
    public partial class StatusBarWidget : Widget
    {
        public StatusBarWidget(LayoutWindow window)
        {
            Height = 26;
        }
    }

    /// <summary>Raised on the event bus when the market whose colours the pages show changes.</summary>
    public partial class MarketChangedArg
    {
        public string MarketString { get; set; }
    }

    public partial class DiyArbitrageContractManager
    {
        /// <summary>Raised when the data of a user's arbitrage contract is ready; the stand-in holds none.</summary>
        public static event Action<Security> DiyArbitrageDataReady;
    }

    public partial class QuotationPageConfigManager
    {
        /// <summary>The arguments of the quote page's list saved under the key; the stand-in keeps none.</summary>
        public KeyboardElfResultCastArgs GetQuotationPageArgs(string key) => null;
    }

    public partial interface IFlightCacheService
    {
        /// <summary>Raised when the trade side's state changes.</summary>
        event Action<FlightState> FlightStateChanged;
    }

    /// <summary>The trade side's cache as the quote side reaches it; the trade side is not rebuilt, so its state never changes.</summary>
    public partial class FlightCacheService : IFlightCacheService
    {
        public event Action<FlightState> FlightStateChanged;

        public bool GetIsOpenCongditionSet() => false;
    }

    public partial interface IFutureOrderHelperService
    {
        /// <summary>Raised when the trade toolbar is to be shown or hidden.</summary>
        event Action OnTradeToolBarVisibleChanged;

        /// <summary>Raised with whether the trade panel is embedded in the window.</summary>
        event Action<bool> EmbedNotify;

        /// <summary>Raised with each message from the futures-trade module.</summary>
        event Action<MsgType, string> ReciveFlightMsgAction;

        void FutureEmbedChanged(bool embed);
    }

    /// <summary>The web browser's helpers; no browser is rebuilt, so none is ever active.</summary>
    public partial class CefBrowserHelper
    {
        public static bool IsWebBrowserActivate(IInputElement element) => false;
    }

    public partial interface IChartGroupShortCut
    {
    }

    /// <summary>The keys of the statistics of actions.</summary>
    public enum CbasKey
    {
        SetCenterLayoutShortcut = 25027,
        Switch = 1,
    }

    /// <summary>The statistics points of the quote replay.</summary>
    public enum PointCode
    {
        行情回放 = 24959,
    }

    public enum QuoteExceptionPointCode
    {
        回放请求错误日志,
    }

    /// <summary>The panels that the quote side asks the trade side to open.</summary>
    public enum EnumOpenPanel
    {
        OPEN_QUOTE_REPLAY,
    }

    public partial class TipIconKeys
    {
        public const string About = "GeometryGroup.SysSetting.About";
    }

    /// <summary>Where a tip window shows its link.</summary>
    public enum HyperlinkLocation
    {
        BeforeTitle,
    }

    public partial class MessageTipWindowViewModel
    {
        /// <summary>The text of the tip's link.</summary>
        public string ContentPart1 { get; set; }
        public string IconGeometryKey { get; set; }
        public HyperlinkLocation HyperlinkLocation { get; set; }
    }

    public partial class MessageTipWindow
    {
        /// <summary>Raised when the tip's link (shown before its title) is clicked.</summary>
        public event Action LinkTextClickAction;

        private TextBlock MakeLinkText(MessageTipWindowViewModel viewModel)
        {
            var link = new Hyperlink(new Run(viewModel.ContentPart1));
            link.Click += (sender, e) => LinkTextClickAction?.Invoke();
            var text = new TextBlock { Margin = new Thickness(16) };
            text.Inlines.Add(link);
            text.Inlines.Add(new Run(" " + viewModel.Title));
            return text;
        }
    }

    /// <summary>Runs work on the UI thread.</summary>
    public partial class Execute
    {
        /// <summary>Runs the action on the UI thread: at once when called there, else waits for it.</summary>
        public static void OnUIThread(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }

    /// <summary>A short message that closes by itself.</summary>
    public partial class ToastControl
    {
        public static void ShowToast(string message) => Execute.OnUIThread(() => MessageTipWindowShow.GlobalTipShow(message, null));
    }

    /// <summary>The language the texts are shown in; the stand-in has no translations, so a text shows as written.</summary>
    public partial class LanguageCulture
    {
        public static LanguageCulture Instance { get; } = new LanguageCulture();

        public string GetTranslation(string text) => text;

        public string GetCurrentLanguageString() => Hevo.UI.ResourcesManager.Current.LanguageId ?? string.Empty;
    }

    /// <summary>Dates as numbers.</summary>
    public partial class DateHelperClass
    {
        /// <summary>The date as yyyyMMdd, e.g. 20240105.</summary>
        public static int DateToInt(DateTime date) => date.Year * 10000 + date.Month * 100 + date.Day;

        /// <summary>The local time of a Unix time stamp in seconds.</summary>
        public static DateTime TimestampToDateTime(long stamp) => DateTimeOffset.FromUnixTimeSeconds(stamp).LocalDateTime;
    }

    public static partial class UIElementReadyExtension
    {
        /// <summary>Whether the element is shown (loaded).</summary>
        public static bool IsReady(this UIElement element) => element is FrameworkElement frameworkElement ? frameworkElement.IsLoaded : element != null;
    }

    /// <summary>The code table; the stand-in has none, so no code is found.</summary>
    public partial class CodeDB
    {
        public static Ths.Sdk.CodeModel GetCodeModel(string code) => null;
    }

    /// <summary>Loads the basic data of all codes; the stand-in has no code table to load.</summary>
    public partial class XYDataHelper
    {
        public static Task LoadAllCodesBasic() => Task.CompletedTask;
    }

    /// <summary>One trading span of a day.</summary>
    public partial class ReplayTradeTime
    {
        public DateTime start { get; set; }
        public DateTime end { get; set; }
    }

    /// <summary>The trading hours of the securities a replay plays; the stand-in knows no trading hours.</summary>
    public partial class SecurityTradeTimeManager
    {
        /// <summary>Whether the time is a trade day's (Item1), within its trading hours (Item2), and the next trading start (Item3); null when unknown.</summary>
        public static Tuple<bool, bool, DateTime> CheckReplayInTradeTime(int tradeDay, DateTime time) => null;

        /// <summary>The trade day (yyyyMMdd) of the time, 0 when unknown.</summary>
        public static int GetReplayTradeDate(DateTime time) => 0;

        public static int GetReplaySecurityCount(int tradeDay) => 0;

        public static List<ReplayTradeTime> GetAllReplaySecurityMergedTradeTime(int tradeDay) => new List<ReplayTradeTime>();
    }

    /// <summary>The statuses the replay bar shows (see its QuoteReplayStatus).</summary>
    public enum QuoteReplayStateConstant
    {
        Playing = 1,
        Stoped = 3,
        InitManager = 6,
        SeekData = 999,
    }

    /// <summary>What a window's quotes do about the replay.</summary>
    public enum ReplayBehavior
    {
        Normal,
        ReplayPreview,
        ReplayOverWaittingRequStop,
    }

    /// <summary>The quote request last made in this process; the stand-in makes none.</summary>
    public partial class QuoteRequestStatus
    {
        public static string CurrentCode { get; set; }
        public static string CurrentCodeExponent { get; set; }
        public static string KLineMasterType { get; set; }
        public static string KLineSlaveType { get; set; }

        /// <summary>The trade day (yyyyMMdd) a page's requests are for.</summary>
        public int TradeDay { get; set; }
    }

    public partial class QuoteReplayManager
    {
        /// <summary>A replay's report of its status (with a message of length bytes at statusMsg).</summary>
        public delegate void StatusCallBackEvent(long replayHandle, int status, IntPtr statusMsg, int length);

        /// <summary>The codes of the messages the replay sends (see <see cref="MSGArrived"/>).</summary>
        public enum QuoteReplayCallBackCode
        {
            on_loading_begin,
            on_ReadDataSuccess,
            on_read_data_completed,
            on_end,
            on_pause,
            on_security_trading_status,
            on_change_site,
            on_relay_layer_close,
            on_relay_layer_open,
            on_abnormal,
            on_exception,
            on_err,
        }

        /// <summary>What the stand-in keeps of one replay.</summary>
        private class Replay
        {
            public DateTime Begin, End, Time;
            public double Rate = 1;
            public int TradeDay;
            public StatusCallBackEvent StatusCallBack;
        }

        private static readonly Dictionary<long, Replay> _replays = new Dictionary<long, Replay>();
        private static long _lastHandle;

        public static QuoteReplayManager Instance { get; } = new QuoteReplayManager();

        /// <summary>The pages that can be replayed; the platform names them, the stand-in none.</summary>
        public static List<string> SupportedPageName { get; } = new List<string>();

        /// <summary>The rate a replay goes back to; 1 (real speed).</summary>
        public static double RestoreRate { get; set; } = 1;

        /// <summary>Whether the quotes shown are a replay's.</summary>
        public bool IsOpenReplayModeing { get; private set; }

        public bool IsReplayMessage { get; set; }

        public DateTime? LastRequstTime { get; set; }

        /// <summary>Raised with a replay's time (and security) as it plays; the stand-in plays nothing.</summary>
        public event Action<DateTime, Security> PushedReplayingTimeEvent;

        /// <summary>Raised when a range to replay is chosen elsewhere (begin, end).</summary>
        public event Action<DateTime, DateTime> IntervalReplayTimeEvent;

        /// <summary>Raised with the replay's messages (a <see cref="QuoteReplayCallBackCode"/> and its text).</summary>
        public event Action<int, string> MSGArrived;

        private static Replay Get(long handle)
        {
            lock (_replays)
                return _replays.TryGetValue(handle, out var replay) ? replay : new Replay();
        }

        /// <summary>A replay for the window: a new handle, or the one given when it is still held.</summary>
        public static long InitReplaySdk(string windowId, long handle)
        {
            lock (_replays)
            {
                if (_replays.ContainsKey(handle))
                    return handle;
                _replays[++_lastHandle] = new Replay();
                return _lastHandle;
            }
        }

        public static void ReleaseReplaySdk(long handle)
        {
            lock (_replays)
                _replays.Remove(handle);
        }

        public static void SetStatusCallBack(long handle, StatusCallBackEvent callBack) => Get(handle).StatusCallBack = callBack;

        /// <summary>A command to the replay: CHANGE_TIME with two times sets its range, any command with one time moves it there.</summary>
        public static void SendCommand(long handle, QuoteReplayHelper.QuoteReplayCMD cmd, DateTime? time = null, DateTime? end = null)
        {
            var replay = Get(handle);
            if (end != null)
            {
                replay.Begin = time ?? replay.Begin;
                replay.End = end.Value;
            }
            else if (time != null)
            {
                replay.Time = time.Value;
            }
        }

        public static Task<bool> SetSpeedRateAsync(long handle, double rate)
        {
            Get(handle).Rate = rate;
            return Task.FromResult(true);
        }

        public static DateTime GetReplayingTime(long handle) => Get(handle).Time;

        /// <summary>Switches this process's quotes to the replay's (true) or back to live ones; the stand-in's quotes are neither, so it always succeeds.</summary>
        public static bool SetQuoteReplayStatus(bool isReplay)
        {
            Instance.IsOpenReplayModeing = isReplay;
            return true;
        }

        public static int GetReplayTradeDay(long handle) => Get(handle).TradeDay;

        public static void SetReplayTradeDay(long handle, int tradeDay) => Get(handle).TradeDay = tradeDay;

        public static void ResetReplaySecurityTradeDayInfo(long handle, DateTime time) => Get(handle).TradeDay = DateHelperClass.DateToInt(time);

        /// <summary>Whether the replay has asked for the day's data; the stand-in's replays ask for none.</summary>
        public static Task<bool> IsStartQuoteReplayRequest(DateTime date, string hsCode, long handle) => Task.FromResult(false);

        /// <summary>Reads a trading-status message: its trade day, the day's first stamp and the market's state; the stand-in's messages carry none.</summary>
        public static void SetMarketInfo(long handle, string msg, out int tradeDate, out long tradeBeginStamp, out int state)
        {
            tradeDate = 0;
            tradeBeginStamp = 0;
            state = 0;
        }

        internal static void SetTime(long handle, long stamp) => Get(handle).Time = DateHelperClass.TimestampToDateTime(stamp);

        internal static void SetRate(long handle, double rate) => Get(handle).Rate = rate;
    }

    /// <summary>A date picker with a button on its left; the picker itself is <see cref="CenterDatePicker"/>.</summary>
    public partial class LeftButtonDatePicker : UserControl
    {
        public LeftButtonDatePicker()
        {
            Content = CenterDatePicker;
        }

        public DatePicker CenterDatePicker { get; } = new DatePicker();
    }

    /// <summary>A box for a time of day to the millisecond, written hh:mm:ss.fff; empty or unreadable text is no time.</summary>
    public partial class MillisecondTimeSpanPicker : TextBox
    {
        private const string Format = @"hh\:mm\:ss\.fff";

        public System.TimeSpan? TimeSpan
        {
            get => System.TimeSpan.TryParseExact(Text, Format, null, out var value) || System.TimeSpan.TryParse(Text, out value) ? value : null;
            set => Text = value?.ToString(Format) ?? string.Empty;
        }
    }

    /// <summary>A combo box with content of the caller's at the bottom of its drop-down; the stand-in holds that content and draws a plain drop-down.</summary>
    public partial class PopupBottomContentComboBox : ComboBox
    {
        public object PopupBottomContent { get; set; }
    }

    /// <summary>
    /// A box for a number: <see cref="Value"/> reads and writes its text; after each change the
    /// text is checked with <see cref="ValidationFunc"/> and a refused text shows its warning.
    /// </summary>
    public partial class FlightDoubleOnlyTextBoxSpin : TextBox
    {
        private bool _isWarning;

        public FlightDoubleOnlyTextBoxSpin()
        {
            TextChanged += (sender, e) =>
            {
                var result = ValidationFunc?.Invoke(Text);
                if (result != null)
                {
                    IsWarning = result.IsError;
                    WarningText = result.IsError ? result.Message : null;
                }
            };
        }

        public double Value
        {
            get => double.TryParse(Text, out var value) ? value : 0;
            set => Text = value.ToString();
        }

        public Func<string, ResultInfo> ValidationFunc { get; set; }

        public string WarningText
        {
            get => ToolTip as string;
            set => ToolTip = value;
        }

        public bool IsWarning
        {
            get => _isWarning;
            set
            {
                _isWarning = value;
                BorderBrush = value ? System.Windows.Media.Brushes.Red : null;
            }
        }
    }

    /// <summary>A tip with a horn, laid over its container at the margin given.</summary>
    public partial class HornTipContainer : Border
    {
        public HornTipContainer(UIElement content, double width, Thickness margin)
        {
            Child = content;
            Width = width;
            Margin = margin;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Padding = new Thickness(8, 4, 8, 4);
            SetResourceReference(BackgroundProperty, Hevo.UI.BrushKeys.F3);
        }
    }

    /// <summary>The platform's web dialogs; no browser is rebuilt and no address is opened.</summary>
    public partial class NewsWindowClass
    {
        public void ShowWebDialogue(string url, HevoWindow owner, bool isResizeable) { }
    }

    /// <summary>The popup of a security's small trend chart; the chart engine is not rebuilt, so nothing is shown.</summary>
    public partial class MiniTrendWindowPopupManager
    {
        public enum PopupStyle
        {
            Minute,
            FiveDay,
        }

        public static MiniTrendWindowPopupManager Instance { get; } = new MiniTrendWindowPopupManager();

        public void ShowPopUpWindow(Security security, FrameworkElement placementTarget, PopupStyle style) { }

        public void ClosePopup() { }
    }

    /// <summary>Where an index of the index bar's settings was chosen.</summary>
    public enum XMLPosition
    {
        IsFromUserControl,
    }

    /// <summary>One index of the index bar's settings: its security and the name shown.</summary>
    public partial class SecurityInformation
    {
        public Security security;
        public string sName;
    }

    /// <summary>The settings of an index bar: how many indices it shows and which, by position from 1.</summary>
    public partial interface IIndexConfig
    {
        string GetAGoupCount();
        bool SetAGoupCount(string count);
        SecurityInformation GetSecurityInformation(int position);
        void SetA_One_Group(string code, string market, string name, XMLPosition from, int position);

        /// <summary>Starts the settings anew (no index).</summary>
        void Greate_Default_Doc();
    }

    /// <summary>The suggestion list of a typed security name; the stand-in has no code table, so it suggests nothing.</summary>
    public partial class ThickingListBoard : UserControl
    {
        private string _query;

        /// <summary>Whether a click may go on to the grid below the list.</summary>
        public bool IsCanGoOnEvent { get; set; } = true;

        /// <summary>Set when a suggestion was chosen and may be written in the box.</summary>
        public bool IsCanWriteInBox { get; set; }

        /// <summary>The run of the box the query was typed in.</summary>
        public Run ReleatedRun { get; set; }

        public string GetIwencaiQuery() => _query;

        public void SetIwencaiQuery(string query) => _query = query;

        /// <summary>Moves through or chooses a suggestion; there are none to choose.</summary>
        public void HandledKeyDown(object sender, KeyEventArgs e) { }
    }

    /// <summary>A rich text box that hands each key pressed in it to <see cref="PreviewKeyDownAction"/> with the hot key it stands for.</summary>
    public partial class RichTextBoxHotKeyControl : RichTextBox
    {
        public Action<HotkeyEnum, object, KeyEventArgs> PreviewKeyDownAction { get; set; }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            PreviewKeyDownAction?.Invoke(HotKeyManager.FindHotkey(e), this, e);
            if (!e.Handled)
                base.OnPreviewKeyDown(e);
        }
    }

    /// <summary>A grid that hands each key pressed in it to <see cref="PreviewKeyDownAction"/> with the hot key it stands for.</summary>
    public partial class GridHotKeyControl : Grid
    {
        public Action<HotkeyEnum, object, KeyEventArgs> PreviewKeyDownAction { get; set; }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            PreviewKeyDownAction?.Invoke(HotKeyManager.FindHotkey(e), this, e);
            if (!e.Handled)
                base.OnPreviewKeyDown(e);
        }
    }

    public partial class DialogButton
    {
        public DialogButton() { }

        /// <summary>A button showing the text resource of the key (the key itself when the resources lack it).</summary>
        public DialogButton(string contentKey)
        {
            Content = contentKey;
            this.SetContentKey(contentKey);
        }
    }

    public partial interface IQuoteFieldsSettable
    {
        QuoteField[] Fields { get; set; }
    }

    public partial interface ISummaryRankAndWatchAssistConfigurable
    {
        bool IsDescending { get; set; }
    }

    /// <summary>A widget with a small and a full layout, and the border around it.</summary>
    public partial interface ISmallOrMax
    {
        bool IsSmall { get; set; }
        Border outer_border { get; }
    }

    /// <summary>The ranking's part of the platform's widget: the ranked fields, the order and the size it keeps.</summary>
    public partial class PlatformWidget : IQuoteFieldsSettable, ISummaryRankAndWatchAssistConfigurable, ISmallOrMax
    {
        private QuoteField[] _quoteFields;

        QuoteField[] IQuoteFieldsSettable.Fields
        {
            get => _quoteFields;
            set => _quoteFields = value;
        }

        public bool IsDescending { get; set; } = true;
        public bool IsSmall { get; set; }
        Border ISmallOrMax.outer_border => this;
    }
}

namespace Hevo.Sdk.QuoteReplay
{
    /// <summary>The quote replay's commands, statuses and controls (see <see cref="QuoteReplayManager"/>).</summary>
    public partial class QuoteReplayHelper
    {
        /// <summary>The commands to a replay.</summary>
        public enum QuoteReplayCMD
        {
            forward,
            CHANGE_TIME,
            RESET,
            DirectToTradeDay,
        }

        /// <summary>How a replay plays: by time or by trade (tick).</summary>
        public enum QuoteReplayShowType
        {
            [Description("按时间")]
            Time,
            [Description("按逐笔")]
            Tick,
        }

        // The statuses a replay reports through its status callback.
        public const int QuoteRepaly_Status_StartRequest = 1;
        public const int QuoteRepaly_Status_RequestTime = 2;
        public const int QuoteRepaly_Status_Item = 3;
        public const int QuoteRepaly_Status_RequestCompleted = 4;
        public const int QuoteRepaly_Status_ErrorMsg = 5;
        public const int QuoteRepaly_Status_InvalidTime = 6;
        public const int QuoteRepaly_Status_OtherLogin = 7;
        public const int QuoteRepaly_Status_DownloadStart = 8;
        public const int QuoteRepaly_Status_AnalysisStart = 9;
        public const int QuoteRepaly_Status_InitComplete = 10;
        public const int QuoteRepaly_Status_Pause = 11;
        public const int QuoteRepaly_Status_Resume = 12;
        public const int QuoteRepaly_Status_JumpTime = 13;
        public const int QuoteRepaly_Status_AutoPause = 14;
        public const int QuoteRepaly_Status_ChangeTradeDayInfo = 15;

        // The replay bar's statuses (see its QuoteReplayStatus): playing, paused, live, waiting for the time.
        public const int QuoteReplayStatus_Play = 1;
        public const int QuoteReplayStatus_Pause = 2;
        public const int QuoteReplayStatus_Realtime = 3;
        public const int QuoteReplayStatus_RequestTime = 5;

        /// <summary>Sets the replay's rate (for the show type given).</summary>
        public static void SetReplayRate(long handle, int showType, double rate) => QuoteReplayManager.SetRate(handle, rate);

        /// <summary>Starts the replay from the time of the stamp.</summary>
        public static void Start(long handle, long stamp) => QuoteReplayManager.SetTime(handle, stamp);

        // The stand-in plays nothing, so there is nothing to pause, resume or stop.
        public static void PauseAll(long handle) { }

        public static void ResumeAll(long handle) { }

        public static void Stop(long handle) { }
    }
}

namespace Hevo.Sdk.FuturePro
{
    /// <summary>The keys of the settings of the futures small windows.</summary>
    public partial class ConfigureKeys
    {
        public const string WatchListPopup = "WatchListPopup";
    }

    /// <summary>
    /// The settings of the futures small windows, with those of their index bar. The stand-in keeps
    /// them in memory: none until set, so the index bar starts with no index.
    /// </summary>
    public partial class SmallWindowConfig : IIndexConfig
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private readonly Dictionary<int, SecurityInformation> _indices = new Dictionary<int, SecurityInformation>();
        private string _count;

        public static SmallWindowConfig Instance { get; } = new SmallWindowConfig();

        public string GetValue(string key)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? value : null;
        }

        public string GetAGoupCount() => _count ?? "0";

        public bool SetAGoupCount(string count)
        {
            _count = count;
            return true;
        }

        public SecurityInformation GetSecurityInformation(int position)
        {
            lock (_indices)
                return _indices.TryGetValue(position, out var index) ? index : null;
        }

        public void SetA_One_Group(string code, string market, string name, XMLPosition from, int position)
        {
            lock (_indices)
                _indices[position] = new SecurityInformation { security = new Security(market, code), sName = name };
        }

        public void Greate_Default_Doc()
        {
            lock (_indices)
                _indices.Clear();
            _count = null;
        }
    }
}

namespace Hevo.Sdk.ModuleModel
{
    public partial class Widget
    {
        /// <summary>Stops and starts the widget's data feed again.</summary>
        public virtual void RestartDataFeed()
        {
            StopDataFeed();
            StartDataFeed();
        }
    }
}
