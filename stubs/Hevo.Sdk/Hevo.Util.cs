// Stand-in for the platform SDK (namespace Hevo.Util): logging, exception hooks, process
// watching and a debouncer. Not the platform's code: only the members the module calls.
using System.Diagnostics;
using System.Windows.Threading;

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
    public static class APMLogger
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
}

namespace Hevo.Util.Logs
{
    public class LoggerModel
    {
        public string LogFilePath { get; set; }
        public string LogFileName { get; set; } = "Log.txt";
    }

    public static class LogManager
    {
        public static LoggerModel CurrentLoggerModel { get; } = new LoggerModel();
    }

    public static class Logger
    {
        public static string ProcessPrefix { get; set; } = string.Empty;
    }
}

namespace Hevo.Util
{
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
}

namespace Hevo.Util
{
    /// <summary>The application performance monitor.</summary>
    public static partial class APMImport
    {
        public static bool Running { get; private set; } = true;

        public static void ApmStop() => Running = false;
    }
}
