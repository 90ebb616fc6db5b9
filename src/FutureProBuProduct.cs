/*
 * Brings up a window after sign-in. It rebuilds the auth token from the stored sign-in record,
 * runs the post-login setup, then creates, shows and tracks the layout window. StartAfterLogin
 * stores the startup info and starts InitContent. InitContent prepares the session, then on the UI
 * dispatcher awaits HandleLoginSuccess before MakeDefaultWindow builds the window chosen by
 * _startInfo. HandleLoginSuccess runs config, indicator and settings loads in parallel, waits for
 * them, then starts more background loads and hooks boss-key, exit and online events. State, size
 * and location changes go to the process manager through one debouncer keyed by window ID.
 */
using Flight.Base;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Sdk;
using Hevo.Sdk.MultiScreen;
using Hevo.UI.Controls;
using Hevo.Util;
using Hevo.Util.IPC;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Ths.Sdk;
using static Ths.Sdk.AppService;

namespace Product.FuturePro
{
    public class FutureProBuProduct
    {
        /// <summary>
        /// Window state of the primary window saved by BossComeHandle and restored by
        /// BossLeaveHandle. A leave without a prior come restores the default WindowState value.
        /// </summary>
        private static WindowState OldState;
        private static HevoWindow AtL_Z_Window = null;
        /// <summary>
        /// Set by StartAfterLogin and read later by MakeDefaultWindow, so it must be assigned
        /// before the window is built.
        /// </summary>
        private StartupInfoIPC _startInfo;
        /// <summary>
        /// Calls StartAfterLogin before app.Run. This order works because InitContent hands the
        /// window work to Dispatcher.InvokeAsync, which only runs once Run starts the dispatcher
        /// loop.
        /// </summary>
        public bool StartMainInstance(Application app, StartupInfoIPC info)
        {
            LogHelper.Quote.LogInfo("begin StartMainInstance");
            StartAfterLogin(info);
            app.Run();
            return true;
        }

        /// <summary>
        /// The after-sign-in path of the window for <paramref name="info"/>, on a dispatcher that
        /// already runs or is about to: the data process calls it for the window it runs itself.
        /// </summary>
        public void StartAfterLogin(StartupInfoIPC info)
        {
            _startInfo = info;
            // The returned task is not awaited, so StartAfterLogin returns at InitContent's first
            // await. Errors are handled inside InitContent's own catch.
            InitContent();
        }
        private async Task InitContent()
        {
            try
            {
                // Both the token and the account tuple are required. If either is null, the
                // process logs and shuts down without building a window.
                var token = AppService.GetService<Hevo.Interface.IUserRecordHistoryService>().GetAuthToken();
                var acount = AppService.GetService<Hevo.Interface.IUserRecordHistoryService>().GetAccountInfo();
                if (token == null || acount == null)
                {
                    LogHelper.Quote.LogError("GetAuthToken is null");
                    Application.Current.Shutdown();
                    return;
                }
                // The three auth-center responses in the stored token are each parsed into a V1
                // object and combined into the session token below.
                var newAuthPublicKey = Hevo.Core.Auth.V1.AuthPublicKeyV1.LoadFromAuthCenterResponse(token.AuthPublicKey);
                var newAuthSession = Hevo.Core.Auth.V1.AuthSessionV1.LoadFromAuthCenterResponse(token.AuthSessionInfo);
                var newAuthPassport = Hevo.Core.Auth.V1.AuthPassportV1.LoadFromAuthCenterResponse(token.AuthPassport);
                NewProtocol.CurrentToken = new Hevo.Core.Auth.V1.AuthTokenV1()
                {
                    AuthPublicKey = newAuthPublicKey,
                    Info = newAuthSession,
                    AuthPassport = newAuthPassport,
                };

                NewProtocol.UserName = token.InputedUserName;
                NewProtocol.Password = token.Password;

                // DataCenter.UserToken and NewProtocol.CurrentToken are the same object. The input
                // name and password set on its Info here are therefore what InnerUser.Init reads
                // back through CurrentToken. For example, an account tuple ("u1", "p1") makes
                // InputUserName "u1" on both.
                NewProtocol.DataCenter.UserToken = NewProtocol.CurrentToken;
                NewProtocol.DataCenter.UserToken.Info.InputUserName = acount.Item1;
                NewProtocol.DataCenter.UserToken.Info.InputPassword = acount.Item2;

                InnerUser.Init(NewProtocol.CurrentToken.Info.UserID, NewProtocol.CurrentToken.Info.InputUserName, NewProtocol.CurrentToken.Info.Account);

                LogHelper.Quote.LogInfo("begin loginsuccess");

                // Marshals to the UI thread because the window must be created there. The result
                // is awaited, so an exception in the window setup reaches the catch below.
                await Application.Current.Dispatcher.InvokeAsync(ShowMainWindowAfterLoginAsync).Task.Unwrap();
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError(ex.ToString());
                // The shutdown is queued on the dispatcher because this catch may run off the UI
                // thread after the awaited window setup fails.
                Application.Current.Dispatcher.InvokeAsync(() => Application.Current.Shutdown());
            }

        }
        private async Task ShowMainWindowAfterLoginAsync()
        {
            // All login initialization finishes before any window exists, so the window's controls
            // can rely on the config, indicators and hotkeys loaded there.
            await HandleLoginSuccess();
            LogHelper.Quote.LogInfo("begin makedefaultwindow");
            LayoutWindow window = MakeDefaultWindow();
            window.Show();
            // MainWindow is assigned after Show on the UI thread that created the window.
            Application.Current.MainWindow = window;
        }
        private void InitSystemSetting()
        {
            // The stored config value is an int and is cast straight to the enum. The subscription
            // below re-reads it, so later config changes update RiseType.ShowRiseType without a
            // restart.
            RiseType.ShowRiseType = (RiseType.RiseFallModeType)ConfigAccessor.GetProperty<ChartShowConfig, int>(s => s.RiseAndFallMode);
            ConfigAccessor.Subscribe<ChartShowConfig, int>(s => s.RiseAndFallMode, RiseAndFallModeConfigChanged);
        }
        private void RiseAndFallModeConfigChanged()
        {
            RiseType.ShowRiseType = (RiseType.RiseFallModeType)ConfigAccessor.GetProperty<ChartShowConfig, int>(s => s.RiseAndFallMode);
        }
        private LayoutWindow MakeDefaultWindow()
        {
            try
            {
                var project = AppService.GetService<Hevo.Interface.IMultiScreenProjectConfigService>().GetCurrentProject();
                // The saved project is searched for a window with the startup ID. A null project,
                // a null window list or no match all lead to building a fresh window.
                MultiScreenWindowModel data = project?.WindowsData?.Find((r) => r.ID == _startInfo.WindowId);
                LayoutWindow result;
                if (data is not null)
                {
                    result = MultiScreenWindowMaker.GetWindowByData(data);
                }
                else
                {
                    // A fresh window is a primary window only when the startup info marks this as
                    // the main instance. Otherwise it is a vice window with the same ID.
                    if (_startInfo.IsMainBu)
                    {
                        result = MultiScreenWindowMaker.MakePrimaryWindow(_startInfo.WindowId);
                    }
                    else
                    {
                        result = MultiScreenWindowMaker.MakeViceWindow(_startInfo.WindowId);
                    }
                }
                // These handlers keep the process manager's record of the window current as it
                // moves, resizes, changes state or closes.
                result.StateChanged += Window_StateChanged;
                result.SizeChanged += Window_SizeChanged;
                result.LocationChanged += Window_LocationChanged;
                result.Closed += Window_Closed;
                result.ContentRendered += Window_ContentRendered;
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError(ex.ToString());
                // The fallback vice window gets none of the handlers above, so its layout changes
                // and close are not reported to the process manager.
                return MultiScreenWindowMaker.MakeViceWindow(null);
            }
        }

        private async Task HandleLoginSuccess()
        {
            // The Level-2 source check and the DNS host request below are started without waiting
            // for them. The log line records the four exchange Level-2 flags from the passport.
            Hevo.BusinessModule.Level2OnlinePaymentService.EnsureLevel2SourceAsync();
            LogHelper.Quote.LogInfo($"isfuturelevel2:(zhongjin：{NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2}," +
                $"dashang：{NewProtocol.CurrentToken.AuthPassport.IsDLFutureLevel2}," +
                $"zhengshang：{NewProtocol.CurrentToken.AuthPassport.IsZZFutureLevel2}," +
                $"guangzhou:{NewProtocol.CurrentToken.AuthPassport.IsGZFutureLevel2})");

            Task.Run(() =>
            {
                DnsManager.Instance.RequsetSDKHost(NewProtocol.CurrentToken.Info.UserID);
            });
            var task1 = Task.Run(async () =>
            {
                // InitSystemSetting runs on a thread-pool thread here, as part of the first of
                // three parallel branches.
                InitSystemSetting();
                QuoteTradeMessageCenter.Instance.InitLocalDllCallback();
                await OperationManager.Getinstance().InitOperationUrl();
                // InitOperationUrl is awaited first so that the operation config lookup has its
                // URLs. When that config is missing or its IsAvailable is not 1, the Grid
                // star-sizing compatibility switch is turned on.
                var exc = OperationManager.Getinstance().GetOperationConfigSync(FutureOperationType.网格交易);
                if (exc == null || exc.IsAvailable != 1)
                {
                    AppContext.SetSwitch("Switch.System.Windows.Controls.Grid.StarDefinitionsCanExceedAvailableSpace", true);
                }
                await GridHeaderSchemeManager.Instance.InitConfigAsync();
                await AppService.GetService<Ths.Sdk.ISelfStockFun>().Query();
                await MainContractClass.Getinstance().InitMainContractDetail();
            });
            var task2 = Task.Run(async () =>
            {
                // 指标初始化 
                var indicatorInit = IndicatorParameterManager.Instance;
                // The preceding line only touches IndicatorParameterManager.Instance so that the
                // instance exists before the local and cloud indicators load. The cloud parameter
                // cache is loaded last.
                await IndicatorConfig.Instance.InitLocalIndicatorsAsync();
                await IndicatorConfig.Instance.InitCloudIndicatorsAsync();
                await IndicatorParameterManager.Instance.InitCloudParamCacheAsync();
            });
            // InitPreviousSetting's task completes when hotkeys are loaded. The market ini parsing
            // it starts is not part of that task, so WhenAll does not wait for it.
            var task3 = InitPreviousSetting();
            await Task.WhenAll(task1, task2, task3);

            // The contract, arbitrage and old-data loads each start a background task and return
            // at once. Nothing after them waits for their results.
            InitMainContract();
            InitArbitrageContract();

            // 初始化数据
            StartLoadOldData();

            // The trade contract infos are queried in a ContinuationWith callback, so that query
            // runs once InitVariety's task has ended, whether or not it completed successfully.
            VarietyManager.InitVariety().ContinueWith((e) =>
            {
                QuerySupport.InitTradeContractInfos(isMerge: true, isOnlyShowPrimaryContract: true, askOnLineDate: true);
            });
            // 加载公司数据
            QuerySupport.InitCompany();

            // The boss-key, exit and online handlers are attached only after initialization has
            // been awaited, so they never fire before the window setup.
            BossKey.Current.BossCome += BossComeHandle;
            BossKey.Current.BossLeave += BossLeaveHandle;
            Application.Current.Exit += OnApplicationExit;
            DistributedEventBus.Instance.Subscribe<OnlinedArg>(ClearDateTimeInfo);
        }
        private static async Task InitPreviousSetting()
        {
            var serviceI = CMERealtimeSecurity.Instance;
            // The market ini snapshot is parsed in a discarded task. Callers of this method do not
            // wait for the decimal tables to fill.
            _ = Task.Run(async () =>
            {
                var ini = await AppService.GetService<Hevo.Interface.Rpc.IMarketIniService>().GetMarketIniSnapshot();
                #region xml转化为dic
                if (!String.IsNullOrEmpty(ini.MarketIniContent))
                {
                    XmlManager.MarketIniManager.MarketIniDictionary = HevoHelper.ParseIniStringWithoutStream(ini.MarketIniContent);
                }
                // Each price-decimal entry overwrites the default for its key. Code-decimal
                // entries only replace a key when at least one valid pair is parsed.
                foreach(var x in ini.PriceDecimal)
                {
                    defaults_special_decimal.price_decimal[x.Key] = uint.Parse(x.Value);
                }
                foreach (var x in ini.CodeDecimal)
                {
                    // Each value is a ';'-separated list of code.decimal pairs. For example,
                    // "A1.2;;B" yields {A1: 2]: the empty item is skipped, and "B" is dropped
                    // because it lacks exactly two '.' parts. A value with more than one '.' is
                    // also dropped.
                    Dictionary<string, uint> dic = new Dictionary<string, uint>();
                    foreach(var xx in x.Value.Split(';'))
                    {
                        if (!String.IsNullOrEmpty(xx))
                        {
                            var strlist = xx.Split('.');
                            uint dec;
                            if (strlist.Length == 2 && uint.TryParse(strlist[1], out dec))
                            {
                                dic[strlist[0]] = dec;
                            }
                        }
                    }
                    if(dic.Count > 0)
                    {
                        defaults_special_decimal.code_decimal[x.Key] = dic;
                    }
                }
                #endregion
            });
            // Creating the users directory instance comes before the hotkey XML is loaded, in the
            // same awaited task.
            await Task.Run(async () =>
            {
                var users = Hevo.Sdk.Internals.UsersDirectoryManager.instance;

                #region 热键
                HotKeyManager.LoadHotKeyXml();
                #endregion
            });
            
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            LogHelper.Quote.LogInfo("window content rendered");
        }
        /// <summary>
        /// One debouncer is shared by the state, size and location handlers.
        /// </summary>
        private readonly Debouncer _locationDebouncer = new Debouncer();
        private void Window_StateChanged(object sender, EventArgs e)
        {
            var window = sender as LayoutWindow;
            // The window data is captured when the event fires. The local function writes that
            // snapshot when the debouncer runs it.
            var windowModel = MultiScreenProjectHelper.ConvertToWindowData(window);
            Task WindowWriteTask()
            {
                AppService
                    .GetService<Hevo.Interface.IProcessManageService>()
                    .AddWindowData(windowModel);
                return Task.CompletedTask;
            }

            // The state, size and location handlers all use the key "WindowDataChanged_" plus the
            // window ID. Bursts of any mix of those events for one window share a 300 ms debounce
            // slot.
            _locationDebouncer.Debounce("WindowDataChanged_" + window.ID, WindowWriteTask, TimeSpan.FromMilliseconds(300));
        }
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var window = sender as LayoutWindow;
            var windowModel = MultiScreenProjectHelper.ConvertToWindowData(window);
            Task WindowWriteTask()
            {
                AppService
                    .GetService<Hevo.Interface.IProcessManageService>()
                    .AddWindowData(windowModel);
                return Task.CompletedTask;
            }

            _locationDebouncer.Debounce("WindowDataChanged_" + window.ID,WindowWriteTask, TimeSpan.FromMilliseconds(300));
        }
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            var window = sender as LayoutWindow;
            var windowModel = MultiScreenProjectHelper.ConvertToWindowData(window);
            Task WindowWriteTask()
            {
                AppService
                    .GetService<Hevo.Interface.IProcessManageService>()
                    .AddWindowData(windowModel);
                return Task.CompletedTask;
            }

            _locationDebouncer.Debounce("WindowDataChanged_" + window.ID, WindowWriteTask, TimeSpan.FromMilliseconds(300));
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            var window = sender as LayoutWindow;
            // Closing removes the window's record at once rather than through the debouncer.
            AppService
                .GetService<Hevo.Interface.IProcessManageService>()
                .RemoveWindowData(window.ID);
        }
        #region 事件处理
        private static void BossComeHandle(object sender, BossKeyComeArgs e)
        {
            // The current state is saved before any hiding, so BossLeaveHandle can bring the
            // window back to it.
            OldState = LayoutWindowManager.PrimaryWindow.WindowState;

            // When the stored preference is "true", the window is hidden at once without a prompt.
            // Otherwise a dialog asks first.
            string ismini = personal_center.instance.GetValue("basic_set/boss/atl_z_hide");
            if (ismini == "true")
            {
                LayoutWindowManager.PrimaryWindow.WindowState = WindowState.Minimized;
                LayoutWindowManager.PrimaryWindow.SetShowInTaskbar(false);
                if (SystemButtonGroup.notifyicon != null)
                {
                    SystemButtonGroup.notifyicon.Visible = false;
                }
            }
            else if (AtL_Z_Window == null)
            {
                bool bCheckHide = false;
                string confirmText = "确认要隐藏【示例交易终端】？重复操作将恢复显示。";
                if (DialogWindowShow.NoTipShow(confirmText, out bCheckHide, "隐藏客户端", "隐藏", "取消") ==
                    Hevo.UI.StandardWindows.StandardDialogResult.OK)
                {
                    LayoutWindowManager.PrimaryWindow.WindowState = WindowState.Minimized;
                    LayoutWindowManager.PrimaryWindow.SetShowInTaskbar(false);
                    if (SystemButtonGroup.notifyicon != null)
                    {
                        SystemButtonGroup.notifyicon.Visible = false;
                    }
                    // Ticking the dialog's no-more-prompts box stores "true", so later boss-key
                    // presses take the direct hiding branch above.
                    if (bCheckHide)
                    {
                        personal_center.instance.SetValue("basic_set/boss/atl_z_hide", "true");
                    }
                }
            }
        }

        private static void BossLeaveHandle(object sender, BossKeyLeaveArgs e)
        {
            // Restores the saved state, taskbar entry and tray icon, then brings the primary
            // window to the front.
            LayoutWindowManager.PrimaryWindow.WindowState = OldState;
            LayoutWindowManager.PrimaryWindow.SetShowInTaskbar(true);
            if (SystemButtonGroup.notifyicon != null)
            {
                SystemButtonGroup.notifyicon.Visible = true;
            }
            LayoutWindowManager.PrimaryWindow.Activate();
        }



        private static void InitMainContract()
        {
            Task.Run(() =>
            {
                MainContractClass.Getinstance().GetCacheMainContractSecutiry();
            });
        }
        private static void InitArbitrageContract()
        {
            Task.Run(() =>
            {
                ArbitrageContractManager.Instance.InitArbitrageCodeDic();
            });
        }
        private static void StartLoadOldData()
        {
            Task.Run(() =>
            {
                StockLinkClass.GetInstance();
            });
        }

        private static void OnApplicationExit(object sender, ExitEventArgs e)
        {
            // The tray icon is hidden before it is disposed and then set to null. The boss-key
            // handlers' null checks then skip it.
            if (SystemButtonGroup.notifyicon != null)
            {
                SystemButtonGroup.notifyicon.Visible = false;
                SystemButtonGroup.notifyicon.Dispose();
                SystemButtonGroup.notifyicon = null;
            }

            //persist cbas
            Hevo.BusinessModule.CbsHelpers.PushStatusData();
            // Cached status and analytics data are pushed while the application exits.
            Hevo.Cbas.HevoCbas.Current.PushCacheData();
            Hevo.Cbas.HevoCbas.Current.PushAll();
        }
        private static void ClearDateTimeInfo(OnlinedArg arg)
        {
            // Runs on every OnlinedArg event published on the distributed bus, clearing the cached
            // time-zone market info.
            TimeZoneMarketInfoService.instance.Clear();
        }
        #endregion
    }
}
