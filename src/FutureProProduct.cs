using Hevo.Interface;
using Hevo.UI.Controls;
using Hevo.Util;
using Hevo.Util.IPC;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// The data process's main module: one running client per user session, then the sign-in,
    /// then the windows. The sibling of FutureProBuProduct, which starts a window process.
    /// </summary>
    public class FutureProProduct
    {
        /// <summary>
        /// Held by the running client, so a second start finds it taken and returns. The login box
        /// and the user centre close it before they restart the program.
        /// </summary>
        public static Mutex exeStartMutex;

        /// <summary>
        /// Blocks until the application loop ends. Returns false at once when another client
        /// already holds the mutex.
        /// </summary>
        public bool StartMainInstance(Application app, Task adInitTask, string[] args)
        {
            exeStartMutex = new Mutex(true, FutureProApplication.ProductId, out var createdNew);
            if (!createdNew)
            {
                LogHelper.Quote.LogInfo("StartMainInstance: the client is already running");
                return false;
            }
            LogHelper.Quote.LogInfo("begin StartMainInstance");
            // What the data process itself uses: the in-process trade entry, which it also serves
            // to the windows (their BpTradeEntryServiceHandler reaches it), and the settings.
            var tradeEntry = new TradeEntryServiceHandler();
            AppService.AddService<ITradeEntryService>(tradeEntry);
            IPCServiceHost.Register<ITradeEntryService>(tradeEntry);
            AppService.ConfigAccessor = new ConfigCacheManager();
            app.Dispatcher.InvokeAsync(() => ShowLoginBoxAsync(app, adInitTask));
            app.Run();
            return true;
        }

        /// <summary>
        /// Shows the login box once the ad client has started (the box shows its banner); a
        /// sign-in goes on to the windows.
        /// </summary>
        private async Task ShowLoginBoxAsync(Application app, Task adInitTask)
        {
            try
            {
                await adInitTask;
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("ad init failed: " + ex);
            }
            var loginBox = new LoginBoxWidget();
            var loginWindow = new HotKeyWindow(false, true)
            {
                Title = FutureProApplication.ProductName,
                Content = loginBox,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            loginBox.LoginSuccess += (cancel, hqStartTask, arg) => OnLoginSuccessAsync(app, loginWindow, hqStartTask);
            app.MainWindow = loginWindow;
            loginWindow.Show();
        }

        /// <summary>
        /// Waits for the quote server (when it cannot be reached, the login box says so and stays),
        /// stores the session for the window processes, then runs the first window in this process
        /// as a window process would (the platform's channel has both ends here): the window
        /// side's services, then its after-sign-in path, which shows the primary window and makes
        /// it the main window. The login box closes; until that window is the main window, its
        /// close ends nothing.
        /// </summary>
        private async Task OnLoginSuccessAsync(Application app, Window loginWindow, Task<Task<bool>> hqStartTask)
        {
            if (!await await hqStartTask)
            {
                return;
            }
            StoreSignIn();
            FutureProBuApplication.RegisterWindowServices();
            app.ShutdownMode = ShutdownMode.OnMainWindowClose;
            app.MainWindow = null;
            new FutureProBuProduct().StartAfterLogin(new StartupInfoIPC { IsMainBu = true, WindowId = Guid.NewGuid().ToString("N") });
            // Closed after the login box has finished with the server's answer.
            loginWindow.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(loginWindow.Close));
        }

        /// <summary>
        /// Keeps the signed-in session where a window process reads it: the auth centre's three
        /// answers (as JSON), the account and its password.
        /// </summary>
        internal static void StoreSignIn()
        {
            var token = NewProtocol.CurrentToken;
            var history = AppService.GetService<IUserRecordHistoryService>();
            history.SetAuthToken(new UserAuthTokenRecord
            {
                AuthPublicKey = JsonConvert.SerializeObject(token.AuthPublicKey),
                AuthSessionInfo = JsonConvert.SerializeObject(token.Info),
                AuthPassport = JsonConvert.SerializeObject(token.AuthPassport),
                InputedUserName = NewProtocol.UserName,
                Password = NewProtocol.Password,
            });
            history.SetAccountInfo(NewProtocol.UserName, NewProtocol.Password);
        }
    }
}
