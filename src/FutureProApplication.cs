/*
 * Starts the desktop client: it sets product identity and log location, starts ad and DNS setup on
 * background tasks, hooks global exception handlers, then loads configuration, language, theme and
 * hotkeys in order. Control ends in FutureProProduct.StartMainInstance, which receives the
 * application, the pending ad task and the command-line arguments. Once that call returns, the
 * process is ended directly.
 */
using Flight.API;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.Sdk.Internals;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.Theming;
using Hevo.Util;
using Hevo.Util.Logs;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Product.FuturePro
{
    public class FutureProApplication : Application
    {
        public const string ProductName = "同花顺期货通";
        public const string ProductTypeName = "Product.FuturePro.FutureProProduct";
        public const string ProductId = "HevoFuturePro";
        public static void RunInstance(string[] args)
        {
            ProductInfo.Current.ProductId = ProductId;
            // Logs go under the temp folder, e.g. %TEMP%\Hevo\HevoFuturePro\<exe version>, so each
            // installed version keeps its own logs.
            LogManager.CurrentLoggerModel.LogFilePath = $"{Path.GetTempPath()}Hevo\\{ProductId}\\{ApplicationHelper.GetExeVersion()}";
            // Registers code-page encodings, which .NET Core and later do not include by default.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            // The ad setup runs without being awaited here; the task is handed to
            // StartMainInstance later.
            Task E_Task = Task.Run(async () =>
            {
                await AdOperationClass.Instance.InitOperation();
            });
            // Constructing the application sets Application.Current, so the dispatcher hook on the
            // next lines must come after this.
            var app = new FutureProApplication();
            // 全局异常钩子
            Current.DispatcherUnhandledException += ExceptionHelper.FinalHandler;
            // 无UI线程异常钩子
            AppDomain.CurrentDomain.UnhandledException += ExceptionHelper.FinalHandlerFromUnUIThread;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += ExceptionHelper.TaskExceptionHandler;

            // DNS setup runs in the background. Failures are only logged, so they cannot stop
            // startup.
            Task.Run(() =>
            {
                try
                {
                    DnsManager.SetHostOverrideEnabledState(HostOverrideEnabledState.Enabled);
                    DnsManager.Instance.RequsetSDKHost(string.Empty);
                }
                catch (Exception ex)
                {
                    LogHelper.Quote.LogError(ex.ToString());
                }
            });
            //删除
            string webDir = AppDomain.CurrentDomain.BaseDirectory + "users\\softLink.txt";
            if (File.Exists(webDir))
            {
                File.Delete(webDir);
            }
            // If softLinkNew.txt exists, rendering falls back to software-only for the whole
            // process.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "users\\softLinkNew.txt") || File.Exists(webDir))   //软连接
            {
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                LogHelper.Quote.LogInfo("使用软连接模式");
            }

            //产品类型
            ApiController.Instance.ProductType = Flight.API.ProductType.Future;
            //初始化基础配置
            var config = AppDomain.CurrentDomain.BaseDirectory + @"Product.xml";
            // Product.xml must be loaded before the language and theme values below are read.
            ProductInfo.Current.Init(config);
            //语言
            var languageId = LanguageManager.Current.GetValue(LanguageConfigKeys.LanguageId);
            var fontSize = LanguageManager.Current.GetValue(LanguageConfigKeys.BaseFontSize);
            var fontWeight = LanguageManager.Current.GetValue(LanguageConfigKeys.FontWeight);
            // Any language id other than "en_us" or "zh_tw", including null, falls back to
            // Chinese.
            if (languageId == "en_us")
            {
                HevoCoreLanguage.Current = LanguageKey.English;
            }
            else if (languageId == "zh_tw")
            {
                HevoCoreLanguage.Current = LanguageKey.Taiwan;
            }
            else
            {
                HevoCoreLanguage.Current = LanguageKey.Chinese;
            }
            //模块启动
            ModuleHost.Start();
            //主题初始化
            ResourcesManager.Current.Init();
            var theme = ThemeManager.Current.GetValue(ThemeConfigKeys.ThemeName);
            // The language id, font size and font weight read earlier are applied together with
            // the theme to the application's resources.
            ResourcesManager.Current.Apply(app.Resources, theme, languageId, fontSize, fontWeight);
            //注册热键事件
            HotKeyWindow.HevoWindowPreviewKeyDownEvent += HotKeyRegister.HevoWindowPreviewKeyDownEvent;
            HotKeyWindow.HevoWindowKeyDownEvent += HotKeyRegister.HevoWindowKeyDownEvent;

            HevoWindow.PrintLogEvent += HevoWindow_PrintLogEvent;
            HevoPopUp.HevoPopUpPreviewKeyDownEvent += HotKeyRegister.HevoPopUpPreviewKeyDownEvent;
            HevoPopUp.HevoPopUpKeyDownEvent += HotKeyRegister.HevoPopupKeyDownEvent;

            AppContext.SetSwitch("TestSwitch.LocalAppContext.DisableCaching", true);

            //主模块启动
            var product = new FutureProProduct();
            // This call returns only when the main instance finishes. The APM shutdown and process
            // termination run after it.
            product.StartMainInstance(app, E_Task, args);
            APMImport.ApmStop();

            // Ends the process with exit code 0 and skips any normal shutdown that would otherwise
            // follow.
            WinApi.TerminateProcess(WinApi.GetCurrentProcess(), 0);
        }

        private static void HevoWindow_PrintLogEvent(string msg)
        {
            LogHelper.Quote.LogInfo(msg);
        }
    }
}
