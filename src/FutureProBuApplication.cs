/*
 * Starts a window process that works alongside a separate data process. It parses the startup
 * arguments, sets up logging, runs a shared-memory and named-event handshake with the data
 * process, registers the window-side services, applies language and theme, and hands control to
 * the product's main instance. It watches the data process and, when that process exits or sends a
 * shutdown notice, shuts down through WPF with a forced terminate as a backstop. Messages from the
 * data process are routed by header data type. Interlocked flags make exit handling and each
 * shutdown request run at most once.
 */
using Flight.API;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Sdk;
using Hevo.Sdk.Internals;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.Theming;
using Hevo.Util;
using Hevo.Util.IPC;
using Hevo.Util.Logs;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Ths.Sdk;
using Hevo.Interface.Rpc;
using Hevo.Interface;

namespace Product.FuturePro
{
    public class FutureProBuApplication : Application
    {
        public const string ProductName = "同花顺期货通";
        public const string ProductTypeName = "Product.FuturePro.FutureProProduct";
        public const string ProductId = "HevoFuturePro";

        /// <summary>
        /// Set in RunInstance before InitConnection and the process monitor, both of which read it.
        /// </summary>
        static StartupInfoIPC _startupInfo;

        /// <summary>
        /// The first RequestApplicationShutdown sets this to 1; later requests see 1 and return.
        /// </summary>
        static int _shutdownRequested; // 0 = not requested
        /// <summary>
        /// How long the backstop waits, in milliseconds, before terminating the process if shutdown
        /// has not finished.
        /// </summary>
        const int OnDataProcessExitForceKillMs = 5000;
        /// <summary>
        /// Length of the id text at the start of every push body; the binary payload follows it.
        /// </summary>
        const int PushIdLength = 36; // "f3518892-edfd-415c-b631-e779d16aad79".Length

        [STAThread]
        public static void RunInstance(string[] args)
        {
            // Set first because the log path on the next lines includes the product id.
            ProductInfo.Current.ProductId = ProductId;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            LogManager.CurrentLoggerModel.LogFilePath = $"{Path.GetTempPath()}Hevo\\{ProductId}\\{ApplicationHelper.GetExeVersion()}";
            // Prefixes "Bu" to the default log file name, keeping this process's logs apart.
            LogManager.CurrentLoggerModel.LogFileName = $"Bu" +LogManager.CurrentLoggerModel.LogFileName;
            Logger.ProcessPrefix = $"[PID:{Environment.ProcessId}]";

            var start = ProcessStartInfo(args);
            // A null result comes only from empty arguments, and the process then returns without
            // starting anything.
            if (start == null)
            {
                LogHelper.Quote.LogError($"[BU RunInstance] ProcessStartInfo returned null, args={string.Join(" ", args)}");
                return;
            }
            LogHelper.Quote.LogInfo($"[BU RunInstance] ProcessStartInfo ok, DataAppPId={start.DataAppPId}, ParentEvent={start.ParentEventName}, ChildEvent={start.ChildEventName}, IsMainBu={start.IsMainBu}, WindowId={start.WindowId}");
            _startupInfo = start;
            LogHelper.Quote.LogInfo($"[BU RunInstance] begin RunInstance");
            // The dispatcher's role and ids are set before InitConnection opens the channels.
            IPCMessageDispatcher.DataAppPID = _startupInfo.DataAppPId;
            IPCMessageDispatcher.CurrentProcessRole = "hbu";
            IPCMessageDispatcher.CurrentWindowId = _startupInfo.WindowId;
            LogHelper.Quote.LogInfo($"[BU RunInstance] begin initconnection");
            // Blocks until the data process answers the handshake.
            InitConnection();
            LogHelper.Quote.LogInfo($"[BU RunInstance] end initconnection");
            // OnDataProcessExit runs when the data process ends; its once-only flag covers
            // repeated calls.
            ProcessHelper.MonitorProcess(_startupInfo.DataAppPId, OnDataProcessExit);
            // Registered before modules start or any window asks AppService for these services.
            RegisterWindowServices();
            var app = new FutureProBuApplication();
            app.ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;
            // Application.Current is the instance just created on the line above.
            Application.Current.DispatcherUnhandledException += ExceptionHelper.FinalHandler;
            AppDomain.CurrentDomain.UnhandledException += ExceptionHelper.FinalHandlerFromUnUIThread;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += ExceptionHelper.TaskExceptionHandler;
            // Runs on the thread pool without being awaited, so startup continues while the host
            // lookup runs.
            System.Threading.Tasks.Task.Run(() =>
            {
                DnsManager.SetHostOverrideEnabledState(HostOverrideEnabledState.Enabled);
                DnsManager.Instance.RequsetSDKHost("");

            });
            //defined soft link for debug
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "users\\softLinkNew.txt"))
            {
                System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                LogHelper.Quote.LogInfo("使用软连接模式");
            }
            ApiController.Instance.ProductType = ProductType.FuturePro;
            var xmlPath = AppDomain.CurrentDomain.BaseDirectory + "Product.xml";
            ProductInfo.Current.Init(xmlPath);
            var language = LanguageManager.Current.GetValue(LanguageConfigKeys.LanguageId);
            var fontSize = LanguageManager.Current.GetValue(LanguageConfigKeys.BaseFontSize);
            var fontWeight = LanguageManager.Current.GetValue(LanguageConfigKeys.FontWeight);
            // "en_us" and "zh_tw" map to their languages; anything else, including an empty value,
            // uses simplified Chinese.
            if (language == "en_us")
            {
                HevoCoreLanguage.Current = LanguageKey.EnglishUSA;
            }
            else if (language == "zh_tw")
            {
                HevoCoreLanguage.Current = LanguageKey.TChinese;
            }
            else
            {
                HevoCoreLanguage.Current = LanguageKey.SChinese;
            }
            //load module
            ModuleHost.Start();
            ResourcesManager.Current.Init();

            var theme = ThemeManager.Current.GetValue(ThemeConfigKeys.ThemeName);
            // Theme, language and font settings are merged into this application's resources after
            // modules have started and resources are initialised.
            ResourcesManager.Current.Apply(app.Resources, theme, language, fontSize, fontWeight);
            HotKeyWindow.HevoWindowPreviewKeyDownEvent += HotKeyRegister.HevoWindowPreviewKeyDownEvent; ;
            HotKeyWindow.HevoWindowKeyDownEvent += HotKeyRegister.HevoWindowKeyDownEvent;
            HevoWindow.PrintLogEvent += HevoWindow_PrintLogEvent;
            HevoPopUp.HevoPopUpPreviewKeyDownEvent += HotKeyRegister.HevoPopUpPreviewKeyDownEvent;
            HevoPopUp.HevoPopUpKeyDownEvent += HotKeyRegister.HevoPopupKeyDownEvent;
            // A shutdown notice from the data process goes through the same once-only shutdown
            // path.
            AppService.GetService<IConsoleEventService>().NotifyBuAppShutDown += FutureProBuApplication_OnNotifyBuAppShutDown;
            // 兼容.Net6 CefSharp版本更新导致的问题
            AppContext.SetSwitch("TestSwitch.LocalAppContext.DisableCaching", true);

            Current.ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;
            var iFuturePro = new FutureProBuProduct();
            iFuturePro.StartMainInstance(app, _startupInfo);
            // Once StartMainInstance returns, the process is terminated with exit code 0 instead
            // of returning from RunInstance.
            WinApi.TerminateProcess(WinApi.GetCurrentProcess(), 0);
        }

        /// <summary>
        /// The window side of the data process's services, registered before anything asks
        /// AppService for them. Trade callers and trade data come before the positions, which
        /// read them when made. The data process calls it too, for the window it runs itself.
        /// </summary>
        internal static void RegisterWindowServices()
        {
            AppService.AddService<IQuoteRequestHandler>(new BpQuoteHandler());
            AppService.AddService<ICodeDBAccessorService>(new BpCodeDBAccessorHandler());
            AppService.AddService<IMarketIniService>(new BpMarketIniHandler());
            AppService.AddService<IStockLinkService>(new BpStockLinkHandler());
            AppService.AddService<ITradeCallerManagerService>(new BpTradeCallerManagerHandler());
            AppService.AddService<IStockOptionTradeCallerManagerService>(new BpStockOptionTradeCallerManagerHandler());
            AppService.AddService<ITradeAccountService>(new BpTradeAccountManagerHandler());
            AppService.AddService<ITradeDataCenterService>(new BpTradeDataCenterHandler());
            AppService.AddService<IPositionStock>(new BpPositionStockHandler());
            AppService.AddService<ISelfStockFun>(new BpSelfStockFunHandler());
            AppService.AddService<IBlockStockFun>(new BpBlockStockFunHandler());
            AppService.AddService<ITradeEntryService>(new BpTradeEntryServiceHandler());
            AppService.AddService<IWarnManagerService>(new BpWarnManagerServiceHandler());
            AppService.ConfigAccessor = new ConfigCacheManager();
        }

        /// <summary>
        /// Set to 1 on the first OnDataProcessExit call so cleanup and shutdown run once.
        /// </summary>
        static int _onDataProcessExitInvoked;

        static void OnDataProcessExit()
        {
            // Exchange returns the old value, so only the call that moves the flag from 0 to 1
            // goes on.
            if (Interlocked.Exchange(ref _onDataProcessExitInvoked, 1) != 0)
                return;

            var sid = Environment.ProcessId;
            try
            {
                // Releases both channel directions, this process to the data process and back; a
                // failure is logged and shutdown still proceeds.
                SharedMemoryIPCChannel.ReleaseConnection(sid, _startupInfo.DataAppPId);
                SharedMemoryIPCChannel.ReleaseConnection(_startupInfo.DataAppPId, sid);
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("OnDataProcessExit ReleaseConnection 出错: " + ex.Message);
            }

            // 兜底：Shutdown 仍然挂起时强制自杀，不依赖 APM 后台线程。
            Task.Run(() =>
            {
                // If WPF shutdown hangs, this terminates the process after 5000 ms whatever state
                // it is in.
                System.Threading.Thread.Sleep(OnDataProcessExitForceKillMs);
                LogHelper.Quote.LogError("OnDataProcessExit: force TerminateProcess");
                WinApi.TerminateProcess(WinApi.GetCurrentProcess(), 0);
            });

            // 走 WPF Shutdown 路径，让所有窗口的 Closing 事件有机会触发，
            // PublicScreenWindow 的加速窗口因此会被正常销毁，避免散户线 ACW 无法被自动移除。
            RequestApplicationShutdown(nameof(OnDataProcessExit));
        }

        /// <summary>
        /// Shutdown is posted to the UI dispatcher because the callers are event callbacks rather
        /// than UI code; the reason only labels the log line.
        /// </summary>
        static void RequestApplicationShutdown(string reason)
        {
            if (Interlocked.Exchange(ref _shutdownRequested, 1) != 0)
                return;

            try
            {
                Current.Dispatcher.InvokeAsync(() =>
                {
                    LogHelper.Quote.LogInfo($"{reason}: begin Application.Shutdown");
                    Current.Shutdown();
                });
            }
            catch (Exception ex)
            {
                // A failure to post is logged, and the flag stays at 1, so later requests do
                // nothing.
                APMLogger.AddQuoteExceptionAndLocal(ex, nameof(FutureProBuApplication) + "." + nameof(RequestApplicationShutdown));
            }
        }

        /// <summary>
        /// Reads key=value arguments into startup info; arguments without '=' and unknown keys are
        /// skipped, and a value that fails to parse leaves that field at its default.
        /// </summary>
        private static StartupInfoIPC ProcessStartInfo(string[] args)
        {
            if (args == null || args.Length < 1)
            {
                return null;
            }
            // DataAppProcessId=12567
            // ParentEventName=BottomPartDataApp_HiHevo-Main_Bu_Sync_12567_200000_
            // ChildEventName=BottomPartDataApp_HiHevo-Main_SyncChild_Event_9792_200000_
            // IsMainBu=False
            // WindowId=1
            var start = new StartupInfoIPC();
            foreach (var arg in args)
            {
                var index = arg.IndexOf('=');
                if (index < 0)
                {
                    continue;
                }
                if (index >= arg.Length)
                {
                    continue;
                }
                var key = arg.Substring(0, index);
                // The value is everything after the first '='; for "WindowId=1", the index is 8
                // and the length is 10, giving a 1-character value "1", and "a=b=c" gives key "a"
                // and value "b=c".
                var val = arg.Substring(index + 1, arg.Length - 1 - index);
                switch (key)
                {
                    case $"DataAppProcessId":
                        if (!int.TryParse(val, out var dataAppPId))
                        {
                            // Skips to the next argument, leaving DataAppPId unset.
                            continue;
                        }
                        start.DataAppPId = dataAppPId;
                        break;
                    case $"ParentEventName":
                        start.ParentEventName = val;
                        break;
                    case $"ChildEventName":
                        start.ChildEventName = val;
                        break;
                    case $"IsMainBu":
                        if (!bool.TryParse(val, out var isMainBu))
                        {
                            continue;
                        }
                        start.IsMainBu = isMainBu;
                        break;
                    case $"WindowId":
                        start.WindowId = val;
                        break;
                }
            }
            return start;
        }
        private static void InitConnection()
        {
            var tid = Environment.ProcessId;
            LogHelper.Quote.LogInfo($"[BU InitConnection] creating sender to DataApp PID={_startupInfo.DataAppPId}");
            // The sender toward the data process exists before the data process is signalled, so
            // it can reply as soon as it wakes.
            SharedMemoryIPCChannel.CreateSender(tid, _startupInfo.DataAppPId);
            LogHelper.Quote.LogInfo($"[BU InitConnection] sender created, opening ParentEvent={_startupInfo.ParentEventName}");
            // The data process must already have created this event; OpenExisting throws if it has
            // not.
            using var change = EventWaitHandle.OpenExisting(_startupInfo.ParentEventName);
            LogHelper.Quote.LogInfo($"[BU InitConnection] ParentEvent opened, creating ChildEvent={_startupInfo.ChildEventName}");
            // Created unsignalled before the parent is set, so the data process can open it when
            // it wakes.
            using var childWait = new EventWaitHandle(false, EventResetMode.ManualReset, _startupInfo.ChildEventName);
            LogHelper.Quote.LogInfo($"[BU InitConnection] ChildEvent created, signaling ParentEvent...");
            change.Set();
            LogHelper.Quote.LogInfo($"[BU InitConnection] ParentEvent signaled, waiting for ChildEvent signal...");
            // Waits with no timeout until the data process sets the child event; only then is the
            // receiver created.
            childWait.WaitOne();
            LogHelper.Quote.LogInfo($"[BU InitConnection] ChildEvent signaled, creating receiver from DataApp PID={_startupInfo.DataAppPId}");
            SharedMemoryIPCChannel.CreateReceiver(_startupInfo.DataAppPId, tid, OnReceiverHandle);
            LogHelper.Quote.LogInfo($"[BU InitConnection] InitConnection done");
        }

        /// <summary>
        /// Routes by header data type: 5 and 6 are quote pushes decoded into the V2 and V3
        /// responses, 9 is an event notification, and other types are ignored.
        /// </summary>
        private static Task OnReceiverHandle(MsgContent msg)
        {
            var sw = System.Diagnostics.Stopwatch.GetTimestamp();
            if (msg.Header.DataType == 5)
            {
                var bytes = msg.Body.AsSpan();
                // The push id is read even when the body is too short to hold a payload.
                var pushId = Encoding.UTF8.GetString(bytes[..PushIdLength]);
                var result = new DataResponseV2();
                var pack = new BinaryPack();
                // The payload is decoded and raised only when the body is longer than the pack's
                // body start index.
                if (msg.Body.Count > pack.BodyStartIndex)
                {
                    // The slice starts after the body start index plus the id and runs to the end;
                    // with a 100-byte body and start index b, it takes 64 minus b bytes from
                    // position b plus 36.
                    pack.FillBody(bytes.Slice(pack.BodyStartIndex + PushIdLength, msg.Body.Count - PushIdLength - pack.BodyStartIndex).ToArray());
                    result.FromBinaryPack(pack);
                    DataCenterWrap.RaisePushJob(pushId, result);
                }
                // Stopwatch ticks are turned into milliseconds as ticks × 1000 / Frequency;
                // anything over 1000 ms is logged with the request string.
                var elapsed2 = (System.Diagnostics.Stopwatch.GetTimestamp() - sw) * 1000 / System.Diagnostics.Stopwatch.Frequency;
                if (elapsed2 > 1000)
                {
                    LogHelper.Quote.LogError($"QuotePushV2 process slow:{result.Request?.RequestString} elapsed:{elapsed2}ms");
                }
            }
            else if (msg.Header.DataType == 6)
            {
                var bytes = msg.Body.AsSpan();
                var pushId = Encoding.UTF8.GetString(bytes[..PushIdLength]);
                var result = new DataResponseV3();
                var pack = new BinaryPack();
                if (msg.Body.Count > pack.BodyStartIndex)
                {
                    pack.FillBody(bytes.Slice(pack.BodyStartIndex + PushIdLength, msg.Body.Count - PushIdLength - pack.BodyStartIndex).ToArray());
                    result.FromBinaryPack(pack);
                    DataCenterWrap.RaisePushJob(pushId, result);
                }
            }
            else if (msg.Header.DataType == 9)
            {
                // The whole body is deserialized as the notification and dispatched to the RPC
                // event listeners.
                var eventObj = ModelConverters.ConvertBytesToModel<EventNotification>(msg.Body.ToArray());
                RpcClientEventManager.Dispatch(eventObj);
                var elapsed = (System.Diagnostics.Stopwatch.GetTimestamp() - sw) * 1000 / System.Diagnostics.Stopwatch.Frequency;
                if (elapsed > 1000)
                {
                    LogHelper.Quote.LogError($"DynamicEventTriggered process slow:{eventObj.InterfaceName}.{eventObj.EventName} elapsed:{elapsed}ms");
                }
            }
            // Covers every type, so a slow type 5 or type 9 message is logged twice, once here and
            // once in its own branch.
            var elapsedAll = (System.Diagnostics.Stopwatch.GetTimestamp() - sw) * 1000 / System.Diagnostics.Stopwatch.Frequency;
            if (elapsedAll > 1000)
            {
                LogHelper.Quote.LogError($"OnReceiverHandle process slow: elapsed:{elapsedAll}ms");
            }
            // All work runs synchronously on the calling thread, so a completed task is returned.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Forwards window log messages to the quote log.
        /// </summary>
        private static void HevoWindow_PrintLogEvent(string msg)
        {
            LogHelper.Quote.LogInfo(msg);
        }

        private static void FutureProBuApplication_OnNotifyBuAppShutDown()
        {
            RequestApplicationShutdown("NotifyBuAppShutDown");
        }
    }
}
