// Stand-in for the platform SDK (namespaces Hevo.Sdk, Ths.Sdk, Hevo.Interface, Hevo.Core.Auth.V1,
// Hevo.Core.Operations, Hevo.Util, Hevo.BusinessModule, Hevo.Sdk.MultiScreen, Flight.Base and
// Hevo.CompositeControl.WebIntegration): the sign-in (auth centre, login status, the users'
// history), the title bar's services, the window maker's declared widgets and the embedded
// browser. Not the platform's code: only the members the module calls.
// Sign-in signs nobody in: the auth centre reaches no server, so a try fails ("not signed in").
// The Level-2 payment service answers "not paid": no days left, nothing offered or activated.
// The advertising client, the performance monitor and the browser (the platform's CefSharp)
// are not rebuilt: no ad, nothing reported, no page loaded. No address is opened or called.
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Hevo.Core;
using Hevo.Core.Auth.V1;
using Hevo.Sdk;
using Hevo.CompositeControl.WebIntegration;
using Hevo.UI.Controls;
using Hevo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ths.Sdk;

namespace Hevo.Core.Auth.V1
{
    public partial class AuthPublicKeyV1
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsBad => ErrorCode != 0;
    }

    public partial class AuthSessionV1
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string UserAvatarUrl { get; set; }
        public bool IsBad => ErrorCode != 0;
    }

    public partial class AuthPassportV1
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsBad => ErrorCode != 0;
        public bool IsCMERealtime { get; set; }
        public bool IsCBOTRealtime { get; set; }
        public bool IsCOMEXRealtime { get; set; }
        public bool IsNYMEXRealtime { get; set; }
    }
}

namespace Hevo.Core.Operations
{
    /// <summary>The channel the client was installed from; none is known to the stand-in.</summary>
    public partial class Qsid
    {
        public static string Current { get; set; } = string.Empty;
    }
}

namespace Hevo.Sdk
{
    /// <summary>Called once a sign-in has succeeded, with the login's cancellation and the quote server's connect task.</summary>
    public delegate Task LoginOkHandler(CancellationToken token, Task<Task<bool>> hqStartTask, object arg);

    /// <summary>A login box: it says when a sign-in has succeeded.</summary>
    public partial interface ILoginable
    {
        event LoginOkHandler LoginSuccess;
    }

    /// <summary>
    /// The auth centre. It is the maker's server, which the stand-in does not reach: an
    /// authentication gives no token (the login box reports that the centre cannot be reached).
    /// </summary>
    public partial class AuthCenter
    {
        public static bool IsNeedSalt { get; set; }
        public static bool IsNeedConfirmAuthType { get; set; }

        public static Task<AuthTokenV1> AuthAsync(string userName, string password) => Task.FromResult<AuthTokenV1>(null);

        public static Task<AuthPassportV1> GetAuthPassportAsync(AuthSessionV1 session) => Task.FromResult<AuthPassportV1>(null);

        /// <summary>The signature headers of a request to the auth centre; the stand-in signs nothing.</summary>
        public static Dictionary<string, string> GetSignHeaderDic(string url, HttpMethod method, string body) => new Dictionary<string, string>();
    }

    /// <summary>The progress text of a sign-in: whoever shows it listens to <see cref="OutPut"/> (the sender is the text).</summary>
    public partial class LoginProcess
    {
        public event EventHandler OutPut;

        public void Write(string text) => OutPut?.Invoke(text, EventArgs.Empty);
    }

    /// <summary>The sign-in in progress: its progress text and the lock that allows one at a time.</summary>
    public partial class LoginStatus
    {
        public static LoginProcess Process { get; set; } = new LoginProcess();

        /// <summary>1 while a sign-in runs.</summary>
        public static int LoginingLocker;

        public static void ResetLocker() => Interlocked.Exchange(ref LoginingLocker, 0);
    }

    /// <summary>What the login box remembers of the account being signed in.</summary>
    public partial class LoginData
    {
        /// <summary>When the saved password expires, in Unix seconds; empty for none.</summary>
        public static string ExpireTimestamp { get; set; } = string.Empty;
        public static bool ModifyPasswordCue { get; set; }
        public static bool IsNewLogin { get; set; }

        /// <summary>Whether a password saved until <paramref name="expireTimestamp"/> (Unix seconds) is still good.</summary>
        public static bool IsSavedPassword(string expireTimestamp) =>
            long.TryParse(expireTimestamp, out var seconds) && DateTimeOffset.FromUnixTimeSeconds(seconds) > DateTimeOffset.Now;
    }

    /// <summary>One account that signed in on this computer, as the history keeps it.</summary>
    public partial class UserRecord
    {
        public UserRecord() { }

        public UserRecord(string inputedUserName, string savedPassword, bool isPasswordSaved, bool isThirdLogin,
            bool neetPromptChangePassword, string expireTimestamp, bool isSaltAuth)
        {
            InputedUserName = inputedUserName;
            SavedPassword = savedPassword;
            IsPasswordSaved = isPasswordSaved;
            IsThirdLogin = isThirdLogin;
            NeetPromptChangePassword = neetPromptChangePassword;
            ExpireTimestamp = expireTimestamp;
            IsSaltAuth = isSaltAuth;
        }

        public string InputedUserName { get; set; } = string.Empty;
        public string SavedPassword { get; set; } = string.Empty;
        public bool IsPasswordSaved { get; set; }
        public bool IsThirdLogin { get; set; }
        public bool NeetPromptChangePassword { get; set; }
        public string ExpireTimestamp { get; set; } = string.Empty;
        public bool IsSaltAuth { get; set; }
        public bool IsNeedConfirmAuthType { get; set; }
        public bool Guest { get; set; }

        [JsonIgnore]
        public AuthTokenV1 Token { get; set; }

        public bool IsGuest() => Guest;
    }

    /// <summary>
    /// The accounts that signed in on this computer, the active (last) one first. It is kept in an
    /// XML file as one JSON text per account; the stand-in keeps the file as plain text.
    /// </summary>
    public partial class UserRecordCollection : List<UserRecord>
    {
        private UserRecord _active;

        /// <summary>A guest account is registered with the maker's server, which the stand-in does not reach: none.</summary>
        public Task<UserRecord> GetGuestUser() => Task.FromResult<UserRecord>(null);

        public UserRecord GetActiveUser() => _active;

        public void SetActiveUser(UserRecord record)
        {
            RemoveAll(r => r.InputedUserName == record.InputedUserName);
            Insert(0, record);
            _active = record;
        }

        public UserRecord FindUserhistoryRecord(string userName) => Find(r => r.InputedUserName == userName);

        public void UpdateUser(UserRecord record)
        {
            var index = FindIndex(r => r.InputedUserName == record.InputedUserName);
            if (index >= 0)
                this[index] = record;
        }

        public void DeleteUser(string userName)
        {
            RemoveAll(r => r.InputedUserName == userName);
            if (_active?.InputedUserName == userName)
                _active = null;
        }

        public XElement ExportConfig() =>
            new XElement("Users", this.Select(r => new XElement("User", new XAttribute("Active", r == _active), JsonConvert.SerializeObject(r))));

        public void ImportConfig(XElement xml)
        {
            Clear();
            _active = null;
            foreach (var e in xml.Elements("User"))
            {
                var record = JsonConvert.DeserializeObject<UserRecord>(e.Value);
                Add(record);
                if ((bool?)e.Attribute("Active") == true)
                    _active = record;
            }
        }

        public void Save(string path) => File.WriteAllText(path, ExportConfig().ToString());
    }

    public static partial class PasswordExtension
    {
        /// <summary>
        /// The password as the auth centre takes it: the MD5 of what was typed, in hex; a password
        /// that is the one saved for <paramref name="userName"/> is already so and stays.
        /// </summary>
        public static string ConvertInPutPasswordToMd5Encry(this string input, string userName, UserRecordCollection history)
        {
            var saved = history?.FindUserhistoryRecord(userName)?.SavedPassword;
            if (!string.IsNullOrEmpty(saved) && saved == input)
                return input;
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty))).ToLowerInvariant();
        }

        /// <summary>A password saved by an older client, as the history keeps it now: its MD5 (hex) in Base64.</summary>
        public static string ConvertSavePasswordToBase64Md5Encry(this string savedPassword) =>
            Convert.ToBase64String(Encoding.ASCII.GetBytes(Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(savedPassword))).ToLowerInvariant()));
    }

    /// <summary>Whether the login box signs in by itself next time.</summary>
    public partial class LoginManager
    {
        public static LoginManager instance { get; } = new LoginManager();

        private bool _auto;

        public bool GetAutoValue() => _auto;

        public void SetAutoValue(bool value) => _auto = value;
    }

    /// <summary>After a sign-in: the platform's data services start. The stand-in only notes it.</summary>
    public partial class DataService
    {
        public static bool LoggedIn { get; private set; }

        public static void OnLoginOK(CancellationToken token) => LoggedIn = !token.IsCancellationRequested;
    }

    /// <summary>A lowered right of the account, told by the server at sign-in.</summary>
    public partial class RightDown
    {
        public bool isAutoLogin { get; set; }
    }

    /// <summary>The rights lowered at the last sign-in; the stand-in hears of none.</summary>
    public partial class RightDownManager
    {
        public static RightDownManager Instance { get; } = new RightDownManager();

        public RightDown GetReduceLevel() => null;

        public void DeleteReduceLevel() { }
    }

    /// <summary>The request trace; the stand-in sends no request, so there is no server address.</summary>
    public partial class TraceIDControl
    {
        public static TraceIDControl instance { get; } = new TraceIDControl();

        public string GetV2Ip() => string.Empty;
    }

    /// <summary>The partner's (OEM's) switches; the account-opening offer is not enabled.</summary>
    public partial class OemManager
    {
        public static OemManager Instance { get; } = new OemManager();

        public bool GetOpenAccountAvalible() => false;
    }

    /// <summary>The network settings (the proxy); the stand-in has none to set.</summary>
    public partial class NetworkManager
    {
        public static NetworkManager Current { get; } = new NetworkManager();

        private XElement _config = new XElement("Network");

        public XElement ExportConfig() => new XElement(_config);

        public void ImportConfig(XElement config) => _config = new XElement(config);

        public void CreateProxyProvider() { }
    }

    public partial class ProxyProvider
    {
        public static ProxyProvider Current { get; } = new ProxyProvider();

        /// <summary>Applies the proxy to the process's web requests; with no proxy set, nothing changes.</summary>
        public void HttpGlobalProxy() { }
    }

    /// <summary>Opens addresses in the user's browser. The stand-in opens none; it keeps the last one asked for.</summary>
    public partial class ExplorerHelper
    {
        public static string LastUrl { get; private set; }

        public static void OpenHttp(string url) => LastUrl = url;
    }

    public enum AdOperationType
    {
        登录页底部横幅A_A,
    }

    public enum AdOpenType
    {
        外部浏览器,
    }

    public enum AdFatigueType
    {
        曝光疲劳,
    }

    /// <summary>One advertisement: where it leads and how it opens.</summary>
    public partial class AdOperationInfo
    {
        public int Id { get; set; }
        public AdOpenType OpenType { get; set; }
        public string LinkUrl { get; set; }
    }

    public partial class AdOperationClass
    {
        /// <summary>The advertisement of a place; the stand-in holds none.</summary>
        public AdOperationInfo GetAdOperation(AdOperationType type) => null;

        public string GetLoginBoxImageUrl() => null;
    }

    /// <summary>How often each advertisement was shown.</summary>
    public partial class AdOperationConfig
    {
        public static AdOperationConfig Instance { get; } = new AdOperationConfig();

        private readonly Dictionary<(int, AdOperationType, AdFatigueType), int> _counts = new Dictionary<(int, AdOperationType, AdFatigueType), int>();

        public void IncrementCountFatigue(int id, AdOperationType type, AdFatigueType fatigueType)
        {
            _counts.TryGetValue((id, type, fatigueType), out var count);
            _counts[(id, type, fatigueType)] = count + 1;
        }
    }

    /// <summary>An advertisement's page in a window; the browser is not rebuilt, so the window holds the address only.</summary>
    public partial class AdOperationCefWindow : Window
    {
        public AdOperationCefWindow(Window owner, string url, string cbasPage, string adType, string adId)
        {
            if (owner != null && owner.IsLoaded)
                Owner = owner;
            Content = new CefWPFBrowser { Url = url };
        }
    }

    /// <summary>A command that runs an action, when its condition (if any) allows.</summary>
    public partial class RelayCommand : ICommand
    {
        private readonly Predicate<object> _canExecute;
        private readonly Action<object> _execute;

        public RelayCommand(Predicate<object> canExecute, Action<object> execute)
        {
            _canExecute = canExecute;
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _execute?.Invoke(parameter);
    }

    /// <summary>A message of the login box: an image, the text, and a row for buttons.</summary>
    public partial class LoginMessageWindow : HevoWindow
    {
        public LoginMessageWindow(string message, string picKey, string detail) : base(false, false)
        {
            text_dock_panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 320 });
            if (!string.IsNullOrEmpty(detail))
                text_dock_panel.Children.Add(new TextBlock { Text = detail, TextWrapping = TextWrapping.Wrap, MaxWidth = 320 });
            var body = new DockPanel { Margin = new Thickness(16) };
            body.AddChild(button_dock, Dock.Bottom);
            body.AddChild(new HevoIcon(picKey) { Width = 40, Height = 40, Margin = new Thickness(0, 0, 12, 0) }, Dock.Left);
            body.Children.Add(text_dock_panel);
            Content = body;
        }

        public StackPanel text_dock_panel { get; } = new StackPanel();
        public DockPanel button_dock { get; } = new DockPanel { Margin = new Thickness(0, 12, 0, 0) };
    }

    /// <summary>The risk check of a sign-in (a page of the auth centre); not rebuilt, so it is never passed.</summary>
    public partial class LoginRiskCefWindow : Window
    {
        public LoginRiskCefWindow(HevoWindow owner)
        {
            if (owner != null && owner.IsLoaded)
                Owner = owner;
            Content = new CefWPFBrowser();
        }
    }

    /// <summary>A busy indicator (dots, size, thickness, speed); the stand-in shows an endless progress bar.</summary>
    public partial class Loading : ContentControl
    {
        public Loading(int count, int size, int thickness, int speed)
        {
            Content = new ProgressBar { IsIndeterminate = true, Width = size, Height = thickness };
        }
    }

    /// <summary>An image drawn from the theme's resource of the given key.</summary>
    public partial class HevoIconConst : Image
    {
        public HevoIconConst() { }

        public HevoIconConst(string key) => SetResourceReference(SourceProperty, key);
    }

    /// <summary>An animated image from its bytes; the stand-in shows the first frame.</summary>
    public partial class GifImage : Image
    {
        public GifImage(byte[] bytes, bool autoStart)
        {
            Source = BitmapFrame.Create(new MemoryStream(bytes), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
    }

    /// <summary>A caption bar drawn inside a window: a logo and the system buttons.</summary>
    public partial class WindowCaptionBar : DockPanel
    {
        public WindowCaptionBar()
        {
            LastChildFill = false;
            this.AddChild(logo_image, Dock.Left);
            this.AddChild(SystemButtons, Dock.Right);
        }

        public Image logo_image { get; } = new Image();
        public CaptionButtons SystemButtons { get; } = new CaptionButtons();
    }

    /// <summary>A text box of the theme whose hover look can be set.</summary>
    public partial class HoverTextBox : TextBox
    {
        public Brush TextBoxHoverBackground { get; set; }
        public Brush TextBoxHoverBorderBrush { get; set; }
    }

    /// <summary>A text box with a hint behind it while it is empty.</summary>
    public partial class WaterMarkTextBox : UserControl
    {
        private readonly Label _mark = new Label { IsHitTestVisible = false, VerticalContentAlignment = VerticalAlignment.Center };

        public WaterMarkTextBox(string waterMarkKey)
        {
            _mark.SetContentKey(waterMarkKey);
            TxtMain.Background = Brushes.Transparent;
            TxtMain.TextChanged += (s, e) => _mark.Visibility = TxtMain.Text.Length == 0 ? Visibility.Visible : Visibility.Hidden;
            var grid = new Grid();
            grid.Children.Add(_mark);
            grid.Children.Add(TxtMain);
            Content = grid;
        }

        public HoverTextBox TxtMain { get; } = new HoverTextBox();

        public string Text
        {
            get => TxtMain.Text;
            set => TxtMain.Text = value;
        }

        public int MaxLength
        {
            get => TxtMain.MaxLength;
            set => TxtMain.MaxLength = value;
        }

        public void SetMarkContent(string text) => _mark.Content = text;
    }

    /// <summary>The red button of a choice that is recommended.</summary>
    public partial class RedOkButton : Button
    {
    }

    public partial class NomalBtn : Button
    {
    }

    public enum QuoteLoginStep
    {
        login_click,
        auth_done,
        start_connect_hq_server_connect_hq_server_create,
    }

    public enum ProjectType
    {
        Local,
        ChangeAccount,
        FuturesPro,
    }

    /// <summary>The Level-2 home: the days left of the user's Level-2 right, and the user's avatar.</summary>
    public partial class Level2SettinHome
    {
        public static double LeftDays { get; set; } = double.NaN;

        /// <summary>The signed-in user's avatar at the size; the stand-in has no avatar, so the image is empty.</summary>
        public static Image MakeCurrentUserAvatarImage(double size) => new Image { Width = size, Height = size };
    }

    /// <summary>The real-time quotes of the American exchanges, a paid service: the stand-in answers "not paid".</summary>
    public partial class CMERealtimeService
    {
        public static CMERealtimeService Instance { get; } = new CMERealtimeService();

        /// <summary>Opens the purchase; the stand-in sells nothing.</summary>
        public void ActiveCMERealTime(bool isOrder, string source, string extra) { }

        public Task<bool> GetWasUsedRealtime() => Task.FromResult(false);
    }

    /// <summary>The web windows of the product: one per key, holding a browser.</summary>
    public partial class CefWindowHelper
    {
        private static readonly Dictionary<string, HevoWindow> _windows = new Dictionary<string, HevoWindow>();

        public static HevoWindow GetWebWindow(string key)
        {
            if (_windows.TryGetValue(key, out var window) && window.IsLoaded)
                return window;
            window = new HevoWindow(true, false) { Content = new CefWPFBrowser() };
            window.Closed += (s, e) => _windows.Remove(key);
            _windows[key] = window;
            return window;
        }
    }

    /// <summary>Web requests with the user's cookies; the stand-in reaches no server, so there is no answer.</summary>
    public partial class Globals
    {
        public static Task<string> HttpGetStringAsync(string url, string cookies = null) => Task.FromResult<string>(null);
    }

    public static partial class Helpers
    {
        /// <summary>Whether the browser's developer console may open.</summary>
        public static bool IsOpenCefConsole { get; set; }

        /// <summary>The image of a file beside the program (the path is relative to it); an empty image when there is no such file.</summary>
        public static Image GetResImage(string path) => GetExitResImage(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));

        /// <summary>The image of a file; an empty image when there is no such file.</summary>
        public static Image GetExitResImage(string path)
        {
            var image = new Image();
            if (File.Exists(path))
                image.Source = new BitmapImage(new Uri(Path.GetFullPath(path)));
            return image;
        }

        /// <summary>The nearest logical parent of the type; null when there is none.</summary>
        public static T get_nearest_logical_parent_with_type<T>(DependencyObject element) where T : DependencyObject
        {
            for (var parent = element == null ? null : LogicalTreeHelper.GetParent(element); parent != null; parent = LogicalTreeHelper.GetParent(parent))
            {
                if (parent is T found)
                    return found;
            }
            return null;
        }

        /// <summary>Registration of a guest through a messenger's page; the stand-in opens no page.</summary>
        public static void WeChartReg() { }
    }

    public static partial class HevoHelper
    {
        /// <summary>The text of a file that the users' history keeps; the stand-in keeps it as plain text, so it is returned as it is.</summary>
        public static string D(string text) => text;

        public static DateTime UnixTimeStampToDateTime(long seconds) => DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;

        public static DateTime UnixMilliTimeStampToDateTime(long milliseconds) => DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).LocalDateTime;
    }

    public partial class DateTimeService
    {
        /// <summary>Raised with the server's time as it advances; the stand-in hears no server time.</summary>
        public static event Action<DateTime> DataTimeChange;
    }

    public static partial class ChartConfigManager
    {
        /// <summary>Writes the chart settings to the user's file; the stand-in keeps them in memory only.</summary>
        public static void SaveChartConfigFile() { }
    }
}

namespace Hevo.CompositeControl.WebIntegration
{
    /// <summary>
    /// The embedded browser (the platform's CefSharp), not rebuilt: a plain control that holds the
    /// address it is given and loads nothing, so no page calls back.
    /// </summary>
    public partial class CefWPFBrowser : ContentControl
    {
        public CefWPFBrowser(params DispatchType[] dispatchTypes) => DispatchTypes = dispatchTypes;

        public DispatchType[] DispatchTypes { get; }
        public string Url { get; set; }
        public bool Disposed { get; private set; }

        /// <summary>Raised with what a page asks of the program (a kind and two values).</summary>
        public event Action<string, object, object> WebControlCallEvent;

        public void nagevite(string url) => Url = url;

        /// <summary>Shows the HTML text instead of an address.</summary>
        public void loadHtml(string html) => Url = html;

        public void CefDisposed() => Disposed = true;
    }
}

namespace Ths.Sdk
{
    public static partial class NewProtocol
    {
        /// <summary>The accounts that signed in on this computer.</summary>
        public static UserRecordCollection UserRecordHistory { get; } = new UserRecordCollection();

        public static bool IsInternalLan { get; set; }

        /// <summary>The product's folder of the user's application data.</summary>
        public static string AppdataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Hevo", ProductInfo.Current.ProductId ?? string.Empty);
        public static string UserHistoryPath => Path.Combine(AppdataPath, "UserHistory.xml");
        public static string UserHistoryMD5Path => Path.Combine(AppdataPath, "UserHistoryMD5.xml");
        public static string UserConfigFilePath => Hevo.Sdk.Internals.UsersDirectoryManager.instance.UsersDirectory;
        public static string NetWorkSettingFilePath => Path.Combine(UserConfigFilePath, "NetworkSetting.xml");
    }

    public partial class ProtocolDataCenter
    {
        /// <summary>The quote connection's settings; its debug switches are off.</summary>
        public XElement ConfigXml { get; set; } = new XElement("Config",
            new XElement("Debug",
                new XElement("Cef", new XElement("Console", new XAttribute("enable", "false"))),
                new XElement("InternalLan", new XAttribute("enable", "false"))));

        public bool SessionMonitorStarted { get; private set; }

        /// <summary>Connects to the quote servers; the stand-in reaches none, so it fails.</summary>
        public Task<bool> TryStartAsync() => Task.FromResult(false);

        public void StartSessionMonitor() => SessionMonitorStarted = true;
    }

    public partial class NotifyPropertyChanged
    {
        /// <summary>Sets the field and, when the value differs, says that the property of the name changed.</summary>
        protected void OnPropertyChanged<T>(T value, ref T field, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public partial class ConsoleEventService
    {
        public event Action OpenUserCenter;
        public event Action OpenLevel2Html;

        /// <summary>The account change of <see cref="ConsoleEvents.ChangeAccout"/>, under this service's name.</summary>
        public event Action ChangeAccout
        {
            add => ConsoleEvents.ChangeAccout += value;
            remove => ConsoleEvents.ChangeAccout -= value;
        }

        public void InvokeChangeAccout() => ConsoleEvents.InvokeChangeAccout();
        public void InvokeOpenUserCenter() => OpenUserCenter?.Invoke();
        public void InvokeOpenLevel2Html() => OpenLevel2Html?.Invoke();
    }

    public partial class UserRecordHistoryService
    {
        public UserRecord FindUserhistoryRecord(string userName) => NewProtocol.UserRecordHistory.FindUserhistoryRecord(userName);
        public void UpdateUser(UserRecord record) => NewProtocol.UserRecordHistory.UpdateUser(record);
        public void Save(string path) => NewProtocol.UserRecordHistory.Save(path);
    }
}

namespace Hevo.Interface.Rpc
{
    public partial interface IConsoleEventService
    {
        /// <summary>Opens the user's service centre.</summary>
        event Action OpenUserCenter;
        /// <summary>Opens the Level-2 purchase page.</summary>
        event Action OpenLevel2Html;
        /// <summary>The user changes account: the client restarts to the login box.</summary>
        event Action ChangeAccout;
        void InvokeChangeAccout();
        void InvokeOpenUserCenter();
    }
}

namespace Hevo.Interface
{
    public partial interface IUserRecordHistoryService
    {
        UserRecord FindUserhistoryRecord(string userName);
        void UpdateUser(UserRecord record);
        void Save(string path);
    }
}

namespace Hevo.Util
{
    /// <summary>The steps of a sign-in, for the performance monitor; here they go to the quote log.</summary>
    public partial class APMQuoteLogin
    {
        public static void MarkLoginStep(QuoteLoginStep step, string a, string b, string c) => LogHelper.Quote.LogInfo("login step " + step);

        public static void QuoteLoginFailed(string userName, string stage, string code, string message, string ip) =>
            LogHelper.Quote.LogWarn($"login failed at {stage}: {code} {message}");

        public static void QuoteLoginSuccess(string userId, string userName, string account) => LogHelper.Quote.LogInfo("login succeeded");
    }

    public static partial class APMImport
    {
        /// <summary>Who the performance monitor reports for; the stand-in reports nothing.</summary>
        public static void APMInit(string userId, string userName, string account) { }
    }

    /// <summary>Web requests. The stand-in reaches no server (the module's addresses are the maker's): no answer.</summary>
    public partial class HttpHelper
    {
        public static Task<string> HttpGetStringAsync(string url, string contentType, int timeout, object cookies = null, object proxy = null, Dictionary<string, string> headers = null) =>
            Task.FromResult<string>(null);

        public static Task<byte[]> HttpByteArrayAsync(string url, int timeout) => Task.FromResult<byte[]>(null);
    }

    public partial class OperationConfig
    {
        public string Value { get; set; }
    }

    public partial class OperationManager
    {
        public Task<OperationConfig> GetOperationConfig(FutureOperationType type) => Task.FromResult(GetOperationConfigSync(type));
    }

    public static partial class MultiScreenWindowMaker
    {
        /// <summary>Set when the user ends the client on purpose (not a crash).</summary>
        public static bool IsExitManually { get; set; }

        /// <summary>Starts the product again and ends this one.</summary>
        public static Task RestartAsync()
        {
            IsExitManually = true;
            Hevo.Sdk.Helpers.NotifyRestart(false);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Makes the widgets that the product's settings declare for a window (role and type
        /// name; the type's constructor takes the window) and puts each in its place: Title is
        /// the caption bar's title, Main the window's main widget (its content). A widget that
        /// cannot be made is logged and left out.
        /// </summary>
        private static void LoadDeclaredWidgets(Hevo.Sdk.LayoutWindow window)
        {
            foreach (var (role, typeName) in ProductInfo.Current.GetDeclaredWidgets())
            {
                try
                {
                    var widget = Activator.CreateInstance(Type.GetType(typeName, true), window);
                    switch (role)
                    {
                        case "Title":
                            window.CaptionBar.Title.Content = widget;
                            break;
                        case "Main":
                            window.MainWidget = (Hevo.Sdk.ProductWidget)widget;
                            window.Content = widget;
                            break;
                        default:
                            LogHelper.Quote.LogWarn($"widget {typeName}: no place for role {role}");
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Quote.LogError($"widget {typeName} ({role}) not made: {ex}");
                }
            }
        }
    }
}

namespace Hevo.Core
{
    public partial class ProductInfo
    {
        /// <summary>The widgets the settings file declares: its Widgets/Widget elements (Role, Type).</summary>
        public IEnumerable<(string Role, string Type)> GetDeclaredWidgets() =>
            Settings?.Root?.Element("Widgets")?.Elements("Widget").Select(e => ((string)e.Attribute("Role"), (string)e.Attribute("Type")))
            ?? Enumerable.Empty<(string, string)>();
    }
}

namespace Hevo.Sdk.MultiScreen
{
    public static partial class MultiScreenProjectHelper
    {
        /// <summary>Saves the open windows (or <paramref name="windows"/>) into the current project, for the next start.</summary>
        public static void SaveCurrentToProject(string projectName, Hevo.Sdk.ProjectType type, List<MultiScreenWindowModel> windows, bool notify)
        {
            var service = AppService.GetService<Hevo.Interface.IProcessManageService>();
            foreach (var data in windows ?? Hevo.Sdk.LayoutWindowManager.AllWindows.Select(ConvertToWindowData).ToList())
                service?.AddWindowData(data);
        }
    }
}

namespace Hevo.BusinessModule
{
    /// <summary>The days left of each product of an account, as the payment service answers.</summary>
    public partial class Level2LeftDaysResponse
    {
        public Level2LeftDaysData data { get; set; }
    }

    public partial class Level2LeftDaysData
    {
        public long currentTimestamp { get; set; }
        public List<Level2ProductLeftDays> products { get; set; }
    }

    public partial class Level2ProductLeftDays
    {
        public string sid { get; set; }
        public long deadTimestamp { get; set; }
    }

    public partial class Level2OnlinePaymentService
    {
        /// <summary>Raised when the days left may have changed.</summary>
        public static event Action UpdateDayLeftsEventHandler;

        public static void ForceUpdateDaylefts() => UpdateDayLeftsEventHandler?.Invoke();

        /// <summary>Whether each exchange's Level-2 is offered for sale; the stand-in offers none.</summary>
        public bool DLL2Enable { get; private set; }
        public bool ZZL2Enable { get; private set; }
        public bool GZL2Enable { get; private set; }
        public bool GoldL2Enable { get; private set; }

        public Task GetL2EnableConfigAsync() => Task.CompletedTask;

        /// <summary>Opens the purchase of a product; the stand-in sells nothing.</summary>
        public void ActiveLevel2(string productId, bool isRenew, bool isLevel2, Window owner) { }

        /// <summary>The days left of the products: none, as nothing is paid.</summary>
        public Task<Level2LeftDaysResponse> DoFurtureLeftDaysInfo(string productIds) => Task.FromResult<Level2LeftDaysResponse>(null);
    }

    /// <summary>The runtime monitor window of the debug build; not rebuilt, so it never opens.</summary>
    public partial class RuntimeMonitor
    {
        public static RuntimeMonitor Current { get; } = new RuntimeMonitor();

        public void OpenMonitorWindow() { }
    }
}

namespace Flight.Base
{
    /// <summary>One setting of the function manager.</summary>
    public partial class HevoFunctionSetting
    {
        public string Value { get; set; }
    }

    /// <summary>The function manager's settings.</summary>
    public partial class HevoFunctionManagerModel
    {
        /// <summary>The day (yyyyMMdd) the weak-password check last ran.</summary>
        public HevoFunctionSetting CheckLowSecurityUserTime { get; set; } = new HevoFunctionSetting();
    }
}
