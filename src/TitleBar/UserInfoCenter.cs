/*
 * Builds the title-bar user button (a round avatar, the account name, a level-2 icon and a
 * drop-down arrow) and opens or closes a user-info popup when it is clicked. The constructor
 * subscribes to three console events, which Dispose later removes: open user centre, change
 * account and open level-2 purchase page. It also starts one of two password reminders: a timed
 * bubble tip with a change-password link, or a server check that may queue a weak-password popup.
 * For level-2 users, the first time the control becomes visible it fetches the remaining service
 * days into static fields, and once the window is active it may show an expiry tip. Changing
 * account restarts the app, and the purchase page opens in one reusable modal browser window.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Hevo.BusinessModule;
using Hevo.Cbas;
using Hevo.CompositeControl;
using Hevo.CompositeControl.WebIntegration;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.StandardWindows;
using Hevo.Util;
using Newtonsoft.Json.Linq;
using Ths.Sdk;

namespace Product.FuturePro.TitleBar
{
    public partial class UserInfoCenter : UserControl, IDisposable
    {
        /// <summary>
        /// Created lazily together with _userInfoPopup on the first click, so it is null until
        /// then; UserInfoPopup_Closed is only subscribed after both exist.
        /// </summary>
        UserInfoCenterControl _infoCenterControl;

        //flow:style normal 
        Label _nameLabel;

        //flow:style smaller 
        Popup _userInfoPopup;
        Border _logoImageRoundBorder;
        HevoPopUp _checkSecurityPopup;
        /// <summary>
        /// Root of the control. The constructor puts the layout grid inside it, and CreateLayout
        /// hooks its Click to PopControl.
        /// </summary>
        TransparentButton _baseButton = new()
        {
            Padding = new Thickness(9, 0, 0, 0),
            Height = 31
        };

        /// <summary>
        /// Created in CheckSecurity only when the server reports a simple password. It then polls
        /// every 30 seconds until OnCheckUserSecurity can show the tip.
        /// </summary>
        DispatcherTimer _checkSecurityTimer;
        /// <summary>
        /// Set by CheckSecurity and cleared as soon as the weak-password popup is shown.
        /// </summary>
        bool _needShowModifyPassWordTip;
        /// <summary>
        /// The purchase browser and its window. Both are non-null while the modal window is open
        /// and are reset to null when it closes, which is how ShowWebDialog tells a first open from
        /// a navigation.
        /// </summary>
        private CefWPFBrowser _cefWinform = null;
        HevoWindow _window;
        /// <summary>
        /// Static, so every instance shares one fetched value. NaN means the remaining days have
        /// not been fetched yet, and both OnVisibleChanged and OnCheckLeftdays test for it.
        /// </summary>
        public static double leftDays = double.NaN;
        public static DateTime EndTime;
        /// <summary>
        /// Reused for two phases: first it ticks every minute to check the days left, then every 10
        /// seconds to close _leftDaysPopup.
        /// </summary>
        DispatcherTimer _tipTimer = new DispatcherTimer();
        Popup _leftDaysPopup = new Popup { StaysOpen = false };
        public UserInfoCenter()
        {
            // The grid is filled before it is assigned as the button's content, and CreateLayout
            // also wires the button's Click.
            var grid = new Grid();
            CreateLayout(grid);
            //基本功能
            MouseEnter += OnMouseEnterName;
            MouseLeave += OnMouseLeaveName;
            //这里只是屏蔽MouseDoubleClick，防止按钮关闭用户信息界面
            PreviewMouseDoubleClick += static (object sender, MouseButtonEventArgs e) => { e.Handled = true; };

            // These static events keep a reference to this control until Dispose unsubscribes
            // them.
            AppService.ConsoleEvent.OpenUserCenter += ConsoleEvents_OpenUserCenter;

            // Only level-2 users get the days-left check. The handler detaches itself after the
            // first time the control becomes visible.
            if (NewProtocol.CurrentToken.AuthPassport.IsLevel2)
            {
                IsVisibleChanged += OnVisibleChanged;
            }
            // 显示变更密码弹窗
            ShowPasswordToChange();

            _baseButton.Content = grid;
            Content = _baseButton;


            AppService.ConsoleEvent.ChangeAccout += ConsoleEvents_ChangeAccout;

            AppService.ConsoleEvent.OpenLevel2Html += ConsoleEvents_OpenLevel2Html;
        }

        MyServiceWindow myServiceWindow;
        private void ConsoleEvents_OpenUserCenter()
        {
            // Queued on the application dispatcher so the window is created and shown on the UI
            // thread. The first call creates and shows it; later calls only make the existing
            // window visible again.
            _ = Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (myServiceWindow == null)
                {
                    myServiceWindow = new MyServiceWindow();
                    myServiceWindow.Show();
                }
                else
                {
                    myServiceWindow.Visibility = Visibility.Visible;
                }
            });
        }

        void UserInfoPopup_Closed(object sender, EventArgs e)
        {
            // Clears the background of zengZhiPanel each time the popup closes.
            _infoCenterControl.zengZhiPanel.SetResourceReference(BackgroundProperty, Brushes.Transparent);
        }

        async void PopControl(object obj, RoutedEventArgs e)
        {
            // The popup and its content are built on the first click only and reused afterwards.
            if (_userInfoPopup == null)
            {
                _userInfoPopup = new Popup { StaysOpen = false };
                _infoCenterControl = new UserInfoCenterControl()
                {
                    Width = 160
                };
                _userInfoPopup.Child = _infoCenterControl;
                _userInfoPopup.PlacementTarget = _baseButton;
                _userInfoPopup.Placement = PlacementMode.Bottom;
                _userInfoPopup.VerticalOffset = 1;
                _userInfoPopup.Closed += UserInfoPopup_Closed;
                _infoCenterControl.ImageHeadPanelMouseDownEventHandler += _infoCenterControl_ImageHeadPanelMouseDownEventHandler;

            }
            // For example, a button 150 pixels wide gives 150 - 170 = -20, which moves the popup
            // 20 pixels left. Widths of 170 or more leave the offset as it was.
            var hOffset = (int)_baseButton.ActualWidth - 170;
            if (hOffset < 0)
            {
                _userInfoPopup.HorizontalOffset = hOffset;
            }

            // Pending self-stock changes are synced and awaited before the popup is toggled, so it
            // opens only after the sync finishes.
            if (AppService.GetService<ISelfStockFun>().IsSelfStockChanged)
            {
                await AppService.GetService<ISelfStockFun>().SyncNow();
            }
            CbasControl.SendActionAnywhere(25068, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown,
               CbasBurying.Zero, null, new string[] { "切换账号", "账户设置" });

            // Toggles, so a second click on the button closes an open popup.
            _userInfoPopup.IsOpen = !_userInfoPopup.IsOpen;
            e.Handled = true;
        }

        private void _infoCenterControl_ImageHeadPanelMouseDownEventHandler()
        {
            // Closes the popup when the head-image panel inside it is clicked.
            _userInfoPopup.IsOpen = false;
        }
        /// <summary>
        /// Chooses a password reminder from the stored record of the current user. If the record
        /// asks for a prompt, a bubble tip with a change-password link is shown. Otherwise, unless
        /// the stored check date already equals today, a server check for a weak password is
        /// queued.
        /// </summary>
        void ShowPasswordToChange()
        {
            //有修改密码的提醒
            UserRecord currentUser = AppService.GetService<IUserRecordHistoryService>().FindUserhistoryRecord(NewProtocol.UserName);
            //修改密码被撤销
            if (!currentUser.NeetPromptChangePassword)
            {
                // Guests get neither reminder.
                if (currentUser.IsGuest()) return;

                // The stored value is compared with today formatted as yyyyMMdd. When they differ,
                // CheckSecurity is queued on the dispatcher rather than run inside the
                // constructor.
                var str = AppService.ConfigAccessor.GetProperty<Flight.Base.HevoFunctionManagerModel, string>(s => s.CheckLowSecurityUserTime.Value);
                var today = DateTime.Now.ToString("yyyyMMdd");
                if (str != today)
                {
                    Dispatcher.BeginInvoke(new Action(CheckSecurity));
                };return;
            }
            var textBlock = new TextBlock
            {
                Text = "为了您的账号安全，请及时"
            };
            var modify = new TextBlock
            {
                Text = "修改密码",
                TextDecorations = System.Windows.TextDecorations.Underline,
            };
            modify.MouseEnter += (object sender, MouseEventArgs e) => { modify.Cursor = Cursors.Hand; };
            modify.MouseLeave += (object sender, MouseEventArgs e) => { modify.Cursor = Cursors.Arrow; };
            // Opens the change-password page in a web window, if one is returned, then clears the
            // prompt flag and saves the user history so the record no longer asks for the tip.
            modify.MouseLeftButtonDown += (object sender, MouseButtonEventArgs e) =>
            {
                CefWPFBrowser cefBrowser = null;
                var window = CefWindowHelper.GetWebWindow("changePw");
                if (window != null)
                {
                    //遵循手机客户端界面尺寸
                    window.Width = 777;
                    window.Height = 610;
                    cefBrowser = window.Content as CefWPFBrowser;
                }
                if (cefBrowser != null)
                {
                    var app_flag = "YOUR_APP_FLAG";
                    var bfid = "pcsource6";
                    cefBrowser.nagevite($"https://account.example/bind/modifypasswd?app_flag={app_flag}&redir=&bfid={bfid}");
                    window.EnableDragging();
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    window.Show();
                }

                var newUser = currentUser;
                newUser.NeetPromptChangePassword = false;
                AppService.GetService<IUserRecordHistoryService>().UpdateUser(newUser);
                AppService.GetService<IUserRecordHistoryService>().Save(NewProtocol.UserHistoryMD5Path);
            };
            textBlock.Inlines.Add(modify);
            var tip = new BubbleTip(textBlock)
            {
                Focusable = true,
                PlacementTarget = this,
            };
            // timer opens the tip 2 seconds after load and timer2 closes it 15 seconds after load,
            // so it stays up about 13 seconds unless dismissed earlier.
            var timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(2000),
            };
            var timer2 = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(15000),
            };
            // Guards against reopening the tip if Loaded fires again and restarts the timers.
            var isShow = false;
            timer.Tick += (object sender, EventArgs e) =>
            {
                timer.Stop();
                if (!isShow)
                {
                    tip.IsOpen = true;
                    tip.Focus();
                    isShow = true;
                }
            };
            timer2.Tick += (object sender, EventArgs e) =>
            {
                timer2.Stop();
                if (tip.IsOpen)
                {
                    tip.IsOpen = false;
                }
            };
            Loaded += (object sender, RoutedEventArgs e) =>
            {
                timer.Start();
                timer2.Start();
            };
        }

        /// <summary>
        /// Asks the auth service, with signed headers and a 4000 timeout, whether the current
        /// user's password is simple. Only a reply whose ret code is 0 and whose item msg is yes
        /// arms the 30-second timer. Any exception, such as unparsable XML or a missing element, is
        /// logged and swallowed.
        /// </summary>
        async void CheckSecurity()
        {
            try
            {
                string url = $"https://auth.example/verify2?reqtype=verify_simple_passwd&userid={NewProtocol.CurrentToken.Info.UserID}&sessionid={NewProtocol.DataCenter.UserToken.Info.SessionID}&show=1";
                var dic = AuthCenter.GetSignHeaderDic(url, HttpMethod.Get, "");
                var response = await HttpHelper.HttpGetStringAsync(url, "application/x-www-form-urlencoded", 4000, null, null, dic);
                if (!string.IsNullOrEmpty(response))
                {
                    var xelement = XElement.Parse(response);
                    if (xelement.Element("ret").Attribute("code").Value == "0" && xelement.Element("item").Attribute("msg").Value == "yes")
                    {
                        _needShowModifyPassWordTip = true;
                        if (_checkSecurityTimer == null)
                        {
                            _checkSecurityTimer = new DispatcherTimer();
                        }
                        _checkSecurityTimer.Interval = new TimeSpan(0, 0, 30);
                        _checkSecurityTimer.Tick += OnCheckUserSecurity;
                        _checkSecurityTimer.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("Verify Password error:" + ex.ToString());
                APMLogger.AddQuoteExceptionAndLocal(ex, "CheckSecurity.UserInfoCenter");
            }

        }



        /// <summary>
        /// Shows the weak-password reminder under the user centre once the window is in front
        /// and not minimized; until then each tick tries again. It is shown once.
        /// </summary>
        void OnCheckUserSecurity(object sender, EventArgs e)
        {
            var window = Window.GetWindow(this);
            if (!_needShowModifyPassWordTip || window == null || !window.IsActive || window.WindowState == WindowState.Minimized)
            {
                return;
            }
            // The flag and the timer subscription are cleared before the popup is built, so later
            // ticks return early.
            _needShowModifyPassWordTip = false;
            _checkSecurityTimer.Stop();
            _checkSecurityTimer.Tick -= OnCheckUserSecurity;
            var tipBorder = new Border { Padding = new Thickness(12, 5, 12, 5), Child = new TextBlock { Text = "您的密码过于简单，为了您的账号安全，请及时修改密码" } };
            tipBorder.SetBackgroundKey(BrushKeys.F2);
            // Created on first use and reused; with StaysOpen false it closes on a click outside
            // it.
            _checkSecurityPopup ??= new HevoPopUp { StaysOpen = false, PlacementTarget = this, Placement = PlacementMode.Bottom, Child = tipBorder };
            _checkSecurityPopup.IsOpen = true;
        }

        /// <summary>
        /// Runs only for level-2 users and only on the first change to visible. It starts the
        /// minute timer, fetches the days left if no instance has filled the shared value yet, and
        /// then detaches.
        /// </summary>
        void OnVisibleChanged(object obj, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                _tipTimer.Interval = new TimeSpan(0, 1, 0);
                _tipTimer.Tick += OnCheckLeftdays;
                _tipTimer.Start();
                if (double.IsNaN(leftDays))
                {
                    doRequest();
                }
                IsVisibleChanged -= OnVisibleChanged;
            }
        }

        /// <summary>
        /// Fetches the remaining days and the end date with the official-site cookie, reading the
        /// cookie a second time if the first read is empty. The static leftDays,
        /// Level2SettinHome.LeftDays and EndTime are updated only when both fields are present
        /// under result. Any exception while parsing is ignored.
        /// </summary>
        async void doRequest()
        {
            string cookies = CookieManager.GetOfficialSiteCookie();
            if (string.IsNullOrEmpty(cookies))
            {
                cookies = CookieManager.GetOfficialSiteCookie();
            }
            string resp = await Globals.HttpGetStringAsync("https://service.vendor.example/ca/userpro/getleftdays/sid/36/", cookies);
            try
            {
                JToken token = JObject.Parse(resp)["result"];
                JToken leftdays = token["leftDays"];
                JToken endDate = token["leftDate"];
                if ((leftdays != null) && (endDate != null))
                {
                    double.TryParse(leftdays.Value<string>(), out leftDays);
                    Level2SettinHome.LeftDays = leftDays;
                    EndTime = DateTime.ParseExact(endDate.Value<string>(), "yyyy-MM-dd", CultureInfo.CurrentCulture);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Waits until the window is active and not minimized. While the days are still unknown it
        /// returns and leaves the minute timer running, so the check retries. Once they are known,
        /// the tip is shown at seven days or fewer (5 shows it, 30 does not), and in both cases the
        /// timer switches to the 10-second close tick.
        /// </summary>
        void OnCheckLeftdays(object sender, EventArgs e)
        {
            var window = HevoWindow.GetParentWindow(this);
            if ((window != null) && window.IsActive && (window.WindowState != WindowState.Minimized))
            {
                if (double.IsNaN(leftDays))
                {
                    return;
                }
                else if (leftDays <= 7.0)
                {
                    _leftDaysPopup.Child = new UserLevel2DaysIsNotSupplyTip();
                    _leftDaysPopup.PlacementTarget = this;
                    _leftDaysPopup.Placement = PlacementMode.Bottom;
                    _leftDaysPopup.HorizontalOffset = 2.0;
                    _leftDaysPopup.IsOpen = true;
                }
                _tipTimer.Stop();
                _tipTimer.Tick -= OnCheckLeftdays;
                _tipTimer.Interval = new TimeSpan(0, 0, 10);
                _tipTimer.Tick += CloseTipPopup;
                _tipTimer.Start();
            }
        }

        /// <summary>
        /// Ticks every 10 seconds after the switch. Setting IsOpen to false on a popup that is
        /// already closed changes nothing.
        /// </summary>
        void CloseTipPopup(object sender, EventArgs e)
        {
            _leftDaysPopup.IsOpen = false;
        }

        public static void GotoLevel2Page(object obj, MouseButtonEventArgs e)
        {
            ExplorerHelper.OpenHttp("http://www.vendor.example/l2/index.html");
        }

        /// <summary>
        /// Copies the shared days value into Level2SettinHome before opening the level-2 service
        /// dialog.
        /// </summary>
        public static void ShowLevel2ServiceDialog()
        {
            Level2SettinHome.LeftDays = leftDays;
            TitleBarWidget.ShowLevel2ServieceDialog(true);
        }

        async void CreateLayout(Grid grid)
        {
            // Four columns in one row: a 22-pixel avatar, an auto-sized account name, an 18-pixel
            // level-2 icon and a 16-pixel arrow.
            grid.set_grid_column_row(4, 1, true);
            grid.ColumnDefinitions[0].Width = new GridLength(22, GridUnitType.Pixel);
            grid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Auto);
            grid.ColumnDefinitions[2].Width = new GridLength(18, GridUnitType.Pixel);
            grid.ColumnDefinitions[3].Width = new GridLength(16, GridUnitType.Pixel);
            // A 20x20 border clipped to a circle of radius 10 centred at (10, 10) makes the avatar
            // round.
            _logoImageRoundBorder = new Border
            {
                Height = 20,
                Width = 20,
                Clip = new EllipseGeometry(new Point(10, 10), 10, 10),
                VerticalAlignment = VerticalAlignment.Center,
            };
            // Not awaited; LoadUserHeadImageAsync assigns the avatar image to this border.
            _ = LoadUserHeadImageAsync();

            //set mouse down event for UserInfoCenterControl
            _baseButton.Click += PopControl;
            set_grid_row_column_and_add_into_Grid(grid, _logoImageRoundBorder, 0, 0);

            _nameLabel = create_user_name_label();
            _nameLabel.MaxWidth = 108;
            _nameLabel.VerticalAlignment = VerticalAlignment.Center;
            set_grid_row_column_and_add_into_Grid(grid, _nameLabel, 0, 1);

            // The level-2 icon uses Purple7 when any of the four futures level-2 rights in
            // CheckLevel2 is held, otherwise C2.
            var l2 = CheckLevel2();
            var textLevel2 = CreateLevel2Image("GeometryGroup.TitleL2Icon", l2 ? BrushKeys.Purple7 : BrushKeys.C2);
            set_grid_row_column_and_add_into_Grid(grid, textLevel2, 0, 2);

            var image = new HevoIcon("GeometryGroup.TitleTrangle")
            {
                Margin = new Thickness(0, 3, 0, 0),
            };
            set_grid_row_column_and_add_into_Grid(grid, image, 0, 3);
        }

        async Task LoadUserHeadImageAsync()
        {
            var image = Level2SettinHome.MakeCurrentUserAvatarImage(22);
            _logoImageRoundBorder.Child = image;
        }


        bool CheckLevel2()
        {
            if (NewProtocol.CurrentToken.AuthPassport.IsDLFutureLevel2)
                return true;
            if (NewProtocol.CurrentToken.AuthPassport.IsZZFutureLevel2)
                return true;
            if (NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2)
                return true;
            if (NewProtocol.CurrentToken.AuthPassport.IsGZFutureLevel2)
                return true;
            return false;
        }

        /// <summary>
        /// Places a white 12x10 label behind the icon in a 16x16 grid, so white shows through
        /// wherever the icon leaves gaps.
        /// </summary>
        static Grid CreateLevel2Image(string Key, string BrushKey)
        {
            //flow:style attention 
            var encircle_label = new Label
            {
                Height = 10,
                Width = 12,
                Background = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };


            var encircle_grid = new Grid
            {
                Height = 16,
                Width = 16,
            };
            encircle_grid.Children.Add(encircle_label);
            var l2 = new HevoIcon(Key, BrushKey, BrushKey)
            {
                //flow:style attention 
                Margin = new Thickness(0, 1, 0, 1),
            };
            encircle_grid.Children.Add(l2);
            return encircle_grid;
        }



        /// <summary>
        /// Static. Sets the label content from the current token's account, with the normal font
        /// size key.
        /// </summary>
        public static Label create_user_name_label()
        {
            Label name_label = new Label();
            name_label.Content = NewProtocol.CurrentToken.Info.Account;
            name_label.Padding = new Thickness(4, 0, 2, 0);
            name_label.SetFontSizeKey(FontKeys.Normal);
            return name_label;
        }

        void set_grid_row_column_and_add_into_Grid(Grid parent_grid, UIElement child_control,
            int row_index,
            int column_index)
        {
            Grid.SetRow(child_control, row_index);
            Grid.SetColumn(child_control, column_index);
            parent_grid.Children.Add(child_control);
        }

        /// <summary>
        /// A guest is asked to switch accounts, and confirming raises the change-account event that
        /// reaches ConsoleEvents_ChangeAccout and restarts the app. A signed-in user gets the
        /// purchase URL, filled with the avatar URL and with white or grey depending on the theme.
        /// </summary>
        private void ConsoleEvents_OpenLevel2Html()
        {
            if (NewProtocol.CurrentToken.IsGuest)
            {
                if (DialogWindowShow.Show("当前为游客账号，是否切换登录后购买？", "提示", "确定", "取消", null, null, true, false)
                    == StandardDialogResult.Yes)
                {
                    AppService.ConsoleEvent.InvokeChangeAccout();
                    return;
                }
            }
            else
            {
                var userHeadUrl = string.Format(HttpManager.GetReplaceUrl(UrlType.L2BuyGuid), NewProtocol.CurrentToken.Info.UserAvatarUrl,
                    ResourcesManager.Current.ThemeName.Equals("ThemeLight") ? "white" : "grey");
                // Reads both Instance properties so their getters run before the page opens.
                _ = Level2OnlinePaymentService.Instance; _ = CMERealtimeService.Instance;
                ShowWebDialog(userHeadUrl);
            }
        }

        /// <summary>
        /// Only one purchase window exists. The first call builds it and opens it modally, and
        /// ShowDialog returns only after the window closes. A call while it is open navigates the
        /// existing browser instead.
        /// </summary>
        private void ShowWebDialog(string url, bool loadHtmlFirst = false)
        {
            try
            {
                if (_cefWinform == null)
                {
                    _window = new HevoWindow(true, false);
                    _window.LimitWindowSize();
                    _window.EnableEscapeQuit();

                    _cefWinform = new CefWPFBrowser(DispatchType.Proxy, DispatchType.OriginalString) { Url = url };
                    _cefWinform.Background = Brushes.White;
                    _window.Content = _cefWinform;
                    double width = 1300, height = 700;
                    _window.Height = height;
                    _window.Width = width;
                    _window.HideMInBtn();
                    _window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    _window.SetTitleContent("增值服务");
                    _window.Title = "增值服务";
                    _window.Owner = Application.Current.MainWindow;
                    if (loadHtmlFirst)
                    {
                        _cefWinform.loadHtml(url);
                    }
                    // Closing disposes the browser and clears both fields, so the next call builds
                    // a fresh window.
                    _window.Closed += (sender3, e3) =>
                    {
                        _cefWinform?.CefDisposed(); _cefWinform = null; _window = null;
                    };
                    _window.ShowDialog();
                }
                else
                {
                    _cefWinform.nagevite(url);
                }
            }
            catch (Exception ex)
            {
                // On failure the browser is disposed and cleared so the next call starts over, and
                // the exception is logged.
                _cefWinform?.CefDisposed(); _cefWinform = null; APMLogger.AddQuoteExceptionAndLocal(ex, "SmartTrade.ShowWebDialog");
            }
        }

        private void ConsoleEvents_ChangeAccout()
        {
            LogHelper.Quote.LogInfo($"[ChangeAccountRestart] ChangeAccout event received, pid:{Environment.ProcessId}, dataPid:{Hevo.Util.IPC.IPCMessageDispatcher.DataAppPID}, role:{Hevo.Util.IPC.IPCMessageDispatcher.CurrentProcessRole}, window:{Hevo.Util.IPC.IPCMessageDispatcher.CurrentWindowId}");
            // The restart is started without awaiting it.
            _ = ReStartFutureApp();
        }
        /// <summary>
        /// Reports the switch action, calls SetAutoValue(false) on the login manager and then
        /// awaits the multi-screen restart, logging each step with the process id.
        /// </summary>
        async Task ReStartFutureApp()
        {
            LogHelper.Quote.LogInfo($"[ChangeAccountRestart] ReStartFutureApp begin, pid:{Environment.ProcessId}");
            CbasControl.SendActionAnywhere(25071, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown,
                CbasBurying.Zero, null, new string[] { "切换账号" });
            LogHelper.Quote.LogInfo($"[ChangeAccountRestart] SetAutoValue(false), pid:{Environment.ProcessId}");
            LoginManager.instance.SetAutoValue(false);
            LogHelper.Quote.LogInfo($"[ChangeAccountRestart] call RestartAsync, pid:{Environment.ProcessId}");
            await MultiScreenWindowMaker.RestartAsync();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Removes the three static console event subscriptions made in the constructor; the
        /// disposing flag is not consulted.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            AppService.ConsoleEvent.ChangeAccout -= ConsoleEvents_ChangeAccout;
            AppService.ConsoleEvent.OpenUserCenter -= ConsoleEvents_OpenUserCenter;
            AppService.ConsoleEvent.OpenLevel2Html -= ConsoleEvents_OpenLevel2Html;
        }

        /// <summary>
        /// Hovering anywhere on the control turns the account name to C1; leaving restores C2.
        /// </summary>
        void OnMouseEnterName(object sender, MouseEventArgs e)
        {
            _nameLabel.SetForegroundKey(BrushKeys.C1);
        }

        void OnMouseLeaveName(object sender, MouseEventArgs e)
        {
            _nameLabel.SetForegroundKey(BrushKeys.C2);
        }
    }
}
