// Stand-in for the platform SDK, namespace Hevo.Util: logging (to Trace), exception hooks, process
// watching, a debouncer, the window maker (which makes the widgets src/Product.xml declares for
// each window), the operations server's switches (none) and web helpers (no address is known or
// called). Not the platform's code: only the members the module calls, under the names it calls.
using System.Diagnostics;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using Hevo.Core;
using Hevo.Sdk;
using Ths.Sdk;

namespace Hevo.Util
{
    /// <summary>A named log that writes its lines through <see cref="Trace"/>.</summary>
    public class LogChannel
    {
        private readonly string _name;

        public LogChannel(string name) => _name = name;

        public bool EnableDebugLog { get; set; }

        public void LogInfo(string msg) => Write("INFO", msg);
        public void LogWarn(string msg) => Write("WARN", msg);
        public void LogError(string msg) => Write("ERROR", msg);

        public void LogDebug(string msg)
        {
            if (EnableDebugLog)
                Write("DEBUG", msg);
        }

        public void PerformanceLog(string msg) => Write("PERF", msg);

        private void Write(string level, string msg) =>
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {Logs.Logger.ProcessPrefix}[{_name}] {level} {msg}");
    }

    public static class LogHelper
    {
        public static LogChannel Quote { get; } = new LogChannel("Quote");
        public static LogChannel Trade { get; } = new LogChannel("Trade");
    }

    /// <summary>Reports exceptions to the performance monitor; here they go to the quote log.</summary>
    public static partial class APMLogger
    {
        public static void AddQuoteExceptionAndLocal(Exception ex, string where, string detail = null) =>
            LogHelper.Quote.LogError($"{where}: {detail ?? ex.ToString()}");
    }

    /// <summary>The process-wide exception hooks: each one logs what reached it.</summary>
    public static class ExceptionHelper
    {
        public static void FinalHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            APMLogger.AddQuoteExceptionAndLocal(e.Exception, "Dispatcher");
            e.Handled = true;
        }

        public static void FinalHandlerFromUnUIThread(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception ex)
                APMLogger.AddQuoteExceptionAndLocal(ex, "AppDomain");
        }

        public static void TaskExceptionHandler(object sender, UnobservedTaskExceptionEventArgs e)
        {
            APMLogger.AddQuoteExceptionAndLocal(e.Exception, "Task");
            e.SetObserved();
        }
    }

    public static class ProcessHelper
    {
        /// <summary>Calls <paramref name="onExit"/> once the process ends, or at once if there is no such process.</summary>
        public static void MonitorProcess(int processId, Action onExit)
        {
            Process process;
            try
            {
                process = Process.GetProcessById(processId);
                process.EnableRaisingEvents = true;
            }
            catch (ArgumentException)
            {
                onExit();
                return;
            }
            process.Exited += (s, e) => onExit();
            if (process.HasExited)
                onExit();
        }
    }

    /// <summary>Runs the last action given for a key once no other came for the delay.</summary>
    public class Debouncer
    {
        private readonly Dictionary<string, CancellationTokenSource> _pending = new Dictionary<string, CancellationTokenSource>();

        public void Debounce(string key, Func<Task> action, TimeSpan delay)
        {
            var cts = new CancellationTokenSource();
            lock (_pending)
            {
                if (_pending.TryGetValue(key, out var old))
                    old.Cancel();
                _pending[key] = cts;
            }
            Task.Delay(delay, cts.Token).ContinueWith(async t =>
            {
                if (t.IsCanceled)
                    return;
                lock (_pending)
                {
                    if (_pending.TryGetValue(key, out var current) && current == cts)
                        _pending.Remove(key);
                }
                await action();
            }, TaskScheduler.Default);
        }
    }

    public enum FutureOperationType
    {
        网格交易,
        CME,
        Quote_Replay,
        ShanghaiGoldDelayedTabHeader,
    }

    /// <summary>One operation (a feature switched on by the operations server).</summary>
    public partial class OperationConfig
    {
        public int IsAvailable { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// The operations server's switches. The stand-in reaches no such server: it holds no switch,
    /// so every operation reads as not configured (null).
    /// </summary>
    public partial class OperationManager
    {
        private static readonly OperationManager _instance = new OperationManager();
        private readonly Dictionary<FutureOperationType, OperationConfig> _configs = new Dictionary<FutureOperationType, OperationConfig>();

        public static OperationManager Getinstance() => _instance;

        public Task InitOperationUrl() => Task.CompletedTask;

        public OperationConfig GetOperationConfigSync(FutureOperationType type)
        {
            lock (_configs)
                return _configs.TryGetValue(type, out var config) ? config : null;
        }
    }

    /// <summary>Makes the product's layout windows and registers them with <see cref="Hevo.Sdk.LayoutWindowManager"/>.</summary>
    public static partial class MultiScreenWindowMaker
    {
        public static Hevo.Sdk.LayoutWindow MakePrimaryWindow(string id) => Make(id, true);

        public static Hevo.Sdk.LayoutWindow MakeViceWindow(string id) => Make(id, false);

        public static Hevo.Sdk.LayoutWindow GetWindowByData(Hevo.Sdk.MultiScreen.MultiScreenWindowModel data)
        {
            var window = Make(data.ID, data.IsPrimary);
            window.Left = data.Left;
            window.Top = data.Top;
            if (data.Width > 0)
                window.Width = data.Width;
            if (data.Height > 0)
                window.Height = data.Height;
            window.WindowState = data.State;
            return window;
        }

        private static Hevo.Sdk.LayoutWindow Make(string id, bool primary)
        {
            var window = new Hevo.Sdk.LayoutWindow { ID = id, IsPrimary = primary };
            Hevo.Sdk.LayoutWindowManager.Add(window);
            LoadDeclaredWidgets(window);
            return window;
        }
    }

    /// <summary>The application performance monitor.</summary>
    public static partial class APMImport
    {
        public static void ApmStop() { }
    }

    public partial class StringHelperClass
    {
        /// <summary>The enum value of the text (a name or a number), or the enum's default.</summary>
        public static T ToEnum<T>(string text) where T : struct, Enum => Enum.TryParse(text, out T value) ? value : default;

        public static long ToLongDef(string text, long defaultValue) => long.TryParse(text, out var value) ? value : defaultValue;
    }

    public static partial class DateTimeStampExtension
    {
        /// <summary>The Unix time stamp (seconds) of the local time.</summary>
        public static long DateTimeToUnixTimeStamp(this DateTime time) => new DateTimeOffset(time).ToUnixTimeSeconds();
    }

    public static partial class IntPtrTextExtension
    {
        /// <summary>The text at the pointer (a null-terminated ANSI string).</summary>
        public static string IntptrToStr(this IntPtr pointer) => pointer == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAnsi(pointer);
    }

    public static partial class QuoteExceptionExtension
    {
        public static void AddQuoteExceptionAndLocal(this Exception ex, string where) => APMLogger.AddQuoteExceptionAndLocal(ex, where);
    }

    /// <summary>Writes and reads JSON text.</summary>
    public partial class JsonParser
    {

        public string Serialize(object value) => Newtonsoft.Json.JsonConvert.SerializeObject(value);
    }

    public static partial class APMLogger
    {
    }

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

    public partial class OperationConfig
    {
    }

    public partial class OperationManager
    {
    }

    public static partial class MultiScreenWindowMaker
    {
        /// <summary>A new window for the layout tab of the name; not yet shown.</summary>
        public static LayoutWindow CloneWindow(LayoutWindow owner, string layoutName)
        {
            // The owner's DIY tabs are saved first, so that the copy gets the tab as it is now.
            ConsoleCommands.MSSaveInSingleWindow.Command.Execute(null, owner);
            string json = owner.LayoutConfigInstance.GetLayoutJson(layoutName);
            var window = MakeViceWindow(Guid.NewGuid().ToString("N"));
            window.LayoutConfigInstance.SaveDiyLayoutInfo(new List<DiyLayoutModel> { new DiyLayoutModel { Name = layoutName, IsTemplate = string.IsNullOrEmpty(json) } });
            window.LayoutConfigInstance.SaveLayoutJson(layoutName, json);
            window.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.FuturesDiyPage));
            window.Title = layoutName;
            window.Left = owner.Left;
            window.Top = owner.Top;
            window.Width = owner.ActualWidth > 0 ? owner.ActualWidth : owner.Width;
            window.Height = owner.ActualHeight > 0 ? owner.ActualHeight : owner.Height;
            window.MainWidget?.GotoPage(PageNames.FuturesDiyPage);
            return window;
        }
    }

    /// <summary>The options of the settings' JSON.</summary>
    public partial class JsonParser
    {
        public static JsonParser Instanse { get; } = new JsonParser();

        public System.Text.Json.JsonSerializerOptions DeserializerOptions { get; } = new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true };
    }

    /// <summary>The screen's settings.</summary>
    public partial class OS
    {
        /// <summary>The display scale; 1 until the platform measures it.</summary>
        public static double dpi_scale { get; set; } = 1;
    }

    /// <summary>
    /// The platform's cipher for the files that the trade client asks to be written. Not rebuilt:
    /// the stand-in leaves the output as it is given (zeros).
    /// </summary>
    public partial class Packet_Des
    {
        public void do_des(string text, ref byte[] output, int length, string password) { }
    }

    public partial class HttpHelper
    {
        /// <summary>The text at the address; no server is reached, so there is none.</summary>
        public static Task<string> HttpGetStringAsync(string url, string contentType, int timeout = 0) => Task.FromResult<string>(null);
    }

    public partial class JsonParser
    {

        /// <summary>The object that the JSON text holds.</summary>
        public T DeserializeToStr<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }

    public partial class StringHelperClass
    {
        /// <summary>The kind of a futures code: its letters before the contract month.</summary>
        public static string GetTypeStr(string code) => new string((code ?? string.Empty).TakeWhile(char.IsLetter).ToArray());
    }

    /// <summary>The platform's links by kind. The stand-in knows no link, so each is empty.</summary>
    public partial class HttpManager
    {
        public static string GetReplaceUrl(Ths.Sdk.UrlType type) => string.Empty;
    }

    
}
