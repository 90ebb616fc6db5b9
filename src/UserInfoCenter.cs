/*
 * Builds a title-bar account button: the user's round avatar, account name, a level icon and a
 * dropdown triangle in a four-column grid, hosted in a transparent button whose click syncs the
 * watch list if it changed, logs an action and toggles a dropdown popup. During construction it
 * either schedules a delayed bubble tip prompting a password change, or queues a server check for
 * a weak password. For Level2 users, the first time the control becomes visible it fetches
 * remaining service days into the static leftDays and EndTime. It also starts a one-minute timer
 * that opens a renewal tip when leftDays is at most 7 and the window is active, then reuses the
 * timer to close that tip.
 */
namespace Product.FuturePro
{
    using Hevo.Core;
    using Hevo.Core.DataModel;
    using Hevo.Core.Defines;
    using Hevo.Sdk;
    using Hevo.Sdk.Controls;
    using Hevo.Sdk.WebIntegration;
    using Hevo.UI;
    using Hevo.UI.Controls;
    using Newtonsoft.Json.Linq;
    using Product.FuturePro.BaseControl;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Xml.Linq;

    public partial class UserInfoCenter : UserControl
    {
        /// <summary>
        /// Set to true by CheckSecurity when the server reply reports a simple password.
        /// </summary>
        private bool needShowModifyPassWordTip;
        private Label name_label;
        /// <summary>
        /// Serves two roles in turn: first a one-minute tick to OnCheckLeftdays, then, after
        /// OnCheckLeftdays switches it, a ten-second tick to CloseTipPopup.
        /// </summary>
        private DispatcherTimer tip_timer = new DispatcherTimer();
        /// <summary>
        /// NaN means not yet fetched. It is static, so every instance and
        /// UserLevel2DaysIsNotSupplyTip share it: OnVisibleChanged skips the request when it is
        /// already set, OnCheckLeftdays waits while it is NaN, and the tip shows "--".
        /// </summary>
        public static double leftDays = double.NaN;
        /// <summary>
        /// Filled from the reply's leftDate field in yyyy-MM-dd form; it keeps its default value
        /// until a reply parses.
        /// </summary>
        public static DateTime EndTime;
        private DispatcherTimer CheckSecurityTimer = new DispatcherTimer();
        /// <summary>
        /// Hosts the layout grid and is the placement target of the dropdown popup; 0x1f sets a
        /// height of 31 pixels.
        /// </summary>
        private TransparentButton BaseButton = new TransparentButton
        {
            Padding = new Thickness(9.0, 0.0, 0.0, 0.0),
            Height = 0x1f
        };
        /// <summary>
        /// Replaced in CreateLayout by the avatar image, so this initial instance is only a
        /// placeholder until layout runs.
        /// </summary>
        private Image UserIcon = new HevoIconConst();
        /// <summary>
        /// StaysOpen false lets a click outside the dropdown close it without another click on the
        /// button.
        /// </summary>
        private Popup popup = new Popup
        {
            StaysOpen = false
        };
        private Popup LeftDaysPopup = new Popup
        {
            StaysOpen = false
        };
        private HevoPopUp CheckSecurityPopup = new HevoPopUp
        {
            StaysOpen = true
        };

        /// <summary>
        /// CreateLayout must run first, because it assigns name_label, which the hover handlers
        /// below recolour.
        /// </summary>
        public UserInfoCenter()
        {
            Grid grid = new Grid();
            this.CreateLayout(grid);
            base.MouseEnter += delegate (object sender, MouseEventArgs e)
            {
                this.name_label.SetForegroundKey("PalleteBrush.Foreground.Pressed");
            };
            base.MouseLeave += delegate (object sender, MouseEventArgs e)
            {
                this.name_label.SetForegroundKey("PalleteBrush.Foreground.Static");
            };
            this.popup.Child = new UserInfoCenterPopuoControl
            {
                Width = 160.0
            };
            this.popup.PlacementTarget = this.BaseButton;
            this.popup.Placement = PlacementMode.Bottom;
            this.popup.VerticalOffset = 1.0;
            // Marks double-clicks handled so they stop at this control instead of reaching its
            // ancestors.
            base.PreviewMouseDoubleClick += delegate (object sender, MouseButtonEventArgs e)
            {
                e.Handled = true;
            };
            // Only Level2 accounts watch visibility, so the left-days request and renewal tip
            // never happen for other users.
            if (NewProtocol.CurrentToken.AuthPassport.IsLevel2)
            {
                this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.OnVisibleChanged);
            }
            this.ShowPasswordToChange();
            this.BaseButton.Content = grid;
            base.Content = this.BaseButton;
        }

        /// <summary>
        /// Any pending watch-list changes are synced and awaited before the popup toggles, so the
        /// dropdown opens only after SyncNow completes.
        /// </summary>
        private async void PopControl(object obj, RoutedEventArgs e)
        {
            if (NewProtocol.SelfStock.IsSelfStockChanged)
            {
                await NewProtocol.SelfStock.SyncNow();
            }
            HevoCbas.Current.SendActionAnywhere(0x61ec, PageNames.GlobalPage, CbasInputDevice.Default, CbasUserInput.Default, CbasBurying.Default, new string[] { "切换账号", "账户设置" });
            this.popup.IsOpen = !this.popup.IsOpen;
            e.Handled = true;
        }

        private void ShowPasswordToChange()
        {
            UserRecord currentUser = NewProtocol.UserRecordHistory.FindUserhistoryRecord(NewProtocol.UserName);
            if (!currentUser.NeetPromptChangePassword)
            {
                if (!currentUser.IsGuest())
                {
                    // The stored date is compared as a yyyyMMdd string with today's, so the server
                    // check runs only when the stored value is not today's date.
                    string strDate = HevoFunctionManager.instance.GetValue("CheckLowSecurityUserTime");
                    string time = DateTime.Now.ToString("yyyyMMdd");
                    if (strDate != time)
                    {
                        // BeginInvoke queues CheckSecurity on the dispatcher, so it runs after the
                        // constructor has returned.
                        base.Dispatcher.BeginInvoke(new Action(this.CheckSecurity), new object[0]);
                    }
                }
            }
            else
            {
                TextBlock message = new TextBlock {
                    Text = "为了您的账号安全，请及时"
                };
                TextBlock modify = new TextBlock {
                    Text = "修改密码",
                    TextDecorations = TextDecorations.Underline
                };
                modify.MouseEnter += delegate (object sender, MouseEventArgs e) {
                    modify.Cursor = Cursors.Hand;
                };
                modify.MouseLeave += delegate (object sender, MouseEventArgs e) {
                    modify.Cursor = Cursors.Arrow;
                };
                // Opens the password page in a sized, centred web window when the main window can
                // supply one. The prompt flag is then cleared and the history saved even if no
                // window opened, so this tip is not offered again for this user.
                modify.MouseLeftButtonDown += delegate (object sender, MouseButtonEventArgs e) {
                    HevoWindow w = null;
                    CefWinformBrowser helpBase = null;
                    if (Application.Current.MainWindow is InstanceWindow)
                    {
                        w = ((InstanceWindow) Application.Current.MainWindow).GetWebWindow("changePw", new DispatchType[0]);
                    }
                    if (w != null)
                    {
                        w.Width = 777.0;
                        w.Height = 610.0;
                        helpBase = w.Content as CefWinformBrowser;
                    }
                    if (helpBase != null)
                    {
                        string site = "YOUR_APP_FLAG";
                        string appId = "YOUR_SOURCE_ID";
                        helpBase.Url = "https://passport.vendor.example/bind/modifypasswd?app_flag=" + site + "&redir=&bfid=" + appId;
                        w.EnableDragging();
                        w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        w.Show();
                    }
                    UserRecord record = currentUser;
                    record.NeetPromptChangePassword = false;
                    NewProtocol.UserRecordHistory.UpdateUser(record);
                    NewProtocol.UserRecordHistory.Save(NewProtocol.UserHistoryPath);
                };
                message.Inlines.Add(modify);
                BubbleTip tip = new BubbleTip(message) {
                    Focusable = true
                };
                tip.PlacementTarget = this;
                // Both timers start on Loaded: the tip opens after 2 seconds and is closed after
                // 15 seconds, so it stays up about 13 seconds unless the user dismisses it.
                DispatcherTimer timer = new DispatcherTimer {
                    Interval = TimeSpan.FromMilliseconds(2000.0)
                };
                DispatcherTimer timer2 = new DispatcherTimer {
                    Interval = TimeSpan.FromMilliseconds(15000.0)
                };
                // Stops the tip from reopening if Loaded fires again and restarts the timers.
                bool isShow = false;
                timer.Tick += delegate (object sender, EventArgs e) {
                    timer.Stop();
                    if (!isShow)
                    {
                        tip.IsOpen = true;
                        tip.Focus();
                        isShow = true;
                    }
                };
                timer2.Tick += delegate (object sender, EventArgs e) {
                    timer2.Stop();
                    if (tip.IsOpen)
                    {
                        tip.IsOpen = false;
                    }
                };
                base.Loaded += delegate (object sender, RoutedEventArgs e) {
                    timer.Start();
                    timer2.Start();
                };
            }
        }

        /// <summary>
        /// Acts only on a change to visible and then unsubscribes itself, so the timer setup and
        /// request happen once per instance. Changes to hidden leave the handler attached.
        /// </summary>
        private void OnVisibleChanged(object obj, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.tip_timer.Interval = new TimeSpan(0, 1, 0);
                this.tip_timer.Tick += new EventHandler(this.OnCheckLeftdays);
                this.tip_timer.Start();
                if (double.IsNaN(leftDays))
                {
                    this.doRequest();
                }
                this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(this.OnVisibleChanged);
            }
        }

        private async void CheckSecurity()
        {
            try
            {
                // The query carries the current user ID and session ID, and the reply is expected
                // to be XML.
                string resp = await Globals.HttpGetStringAsync(string.Concat(new object[] { "https://auth.vendor.example/verify2?reqtype=verify_simple_passwd&userid=", NewProtocol.CurrentToken.Info.UserID, "&sessionid=", NewProtocol.DataCenter.UserToken.Info.SessionID, "&show=1" }));
                if (!string.IsNullOrEmpty(resp))
                {
                    XElement root = XElement.Parse(resp);
                    // Both conditions must hold: ret code "0" and item msg "yes". If either
                    // element is missing, the lookup throws, the empty catch swallows it, and the
                    // flag stays false.
                    if ((root.Element("ret").Attribute("code").Value == "0") && (root.Element("item").Attribute("msg").Value == "yes"))
                    {
                        this.needShowModifyPassWordTip = true;
                        this.CheckSecurityTimer.Interval = new TimeSpan(0, 0, 30);
                        this.CheckSecurityTimer.Tick += new EventHandler(this.OnCheckUserSecurity);
                        this.CheckSecurityTimer.Start();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private async void doRequest()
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
                JToken leftdays1 = token["leftDays1"];
                JToken endDate = token["leftDate"];
                // Both leftDays and leftDate must be present; otherwise the static values are left
                // as they were, including NaN.
                if ((leftdays != null) && (endDate != null))
                {
                    string leftDaysStr = leftdays.Value<string>();
                    string endTimeStr = endDate.Value<string>();
                    // double.TryParse writes 0 to leftDays when the text does not parse, and 0
                    // counts as at most 7 in OnCheckLeftdays. For example, "5" gives 5.0 and a
                    // renewal tip, while "30" gives no tip.
                    double.TryParse(leftDaysStr, out leftDays);
                    Level2SettinHome.LeftDays = leftDays;
                    // ParseExact throws on any other date format; the catch then leaves EndTime
                    // unchanged, although leftDays has already been updated.
                    EndTime = DateTime.ParseExact(endTimeStr, "yyyy-MM-dd", CultureInfo.CurrentCulture);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs every minute. Nothing happens until the parent window is active and not minimized,
        /// and it keeps waiting while leftDays is NaN. Once leftDays is known, the timer is
        /// switched to close mode whether or not the tip opened. For example, leftDays 5 opens the
        /// tip, which closes 10 seconds later, while leftDays 30 opens nothing.
        /// </summary>
        private void OnCheckLeftdays(object sender, EventArgs e)
        {
            HevoWindow window = HevoWindow.GetParentWindow(this);
            if (((window != null) && window.IsActive) && (window.WindowState != WindowState.Minimized))
            {
                if (double.IsNaN(leftDays))
                {
                    return;
                }
                else if (leftDays <= 7.0)
                {
                    // A new tip is built on each opening, so it reads leftDays at that moment.
                    LeftDaysPopup.Child = new UserLevel2DaysIsNotSupplyTip();
                    LeftDaysPopup.PlacementTarget = this;
                    LeftDaysPopup.Placement = PlacementMode.Bottom;
                    LeftDaysPopup.HorizontalOffset = 2.0;
                    LeftDaysPopup.IsOpen = true;
                }
                tip_timer.Stop();
                tip_timer.Tick -= new EventHandler(this.OnCheckLeftdays);
                // From here the timer keeps ticking every 10 seconds, and each tick calls
                // CloseTipPopup.
                tip_timer.Interval = new TimeSpan(0, 0, 10);
                tip_timer.Tick += new EventHandler(this.CloseTipPopup);
                tip_timer.Start();
            }
        }

        private void CloseTipPopup(object sender, EventArgs e)
        {
            LeftDaysPopup.IsOpen = false;
        }

        /// <summary>
        /// Columns hold the avatar (22 px), the name (auto width, capped at 108 px), the level icon
        /// (18 px) and the dropdown triangle (16 px).
        /// </summary>
        private void CreateLayout(Grid grid)
        {
            base.Padding = new Thickness(9.0, 0.0, 0.0, 0.0);
            grid.set_grid_column_row(4, 1);
            grid.ColumnDefinitions[0].Width = new GridLength(22.0, GridUnitType.Pixel);
            grid.ColumnDefinitions[1].Width = GridLength.Auto;
            grid.ColumnDefinitions[2].Width = new GridLength(18.0, GridUnitType.Pixel);
            grid.ColumnDefinitions[3].Width = new GridLength(16.0, GridUnitType.Pixel);
            this.UserIcon = Level2SettinHome.MakeCurrentUserAvatarImage(22.0);
            // The ellipse clip, with radius 11 centred at (11, 11), crops the 22x22 avatar to a
            // circle.
            Border userIconBoder = new Border
            {
                Height = 22.0,
                Width = 22.0,
                Clip = new EllipseGeometry(new Point(11.0, 11.0), 11.0, 11.0),
                Child = this.UserIcon
            };
            this.BaseButton.Click += new RoutedEventHandler(this.PopControl);
            this.set_grid_row_column_and_add_into_Grid(grid, userIconBoder, 0, 0);
            this.name_label = create_user_name_label();
            this.name_label.MaxWidth = 108.0;
            this.name_label.VerticalAlignment = VerticalAlignment.Center;
            this.name_label.SetForegroundKey("PalleteBrush.Foreground.Static");
            this.set_grid_row_column_and_add_into_Grid(grid, this.name_label, 0, 1);
            bool isLevel2 = NewProtocol.CurrentToken.AuthPassport.IsLevel2;
            // The same drawing is used for every account; only the brush differs, so non-Level2
            // accounts get the Level1 colouring.
            string brushKey = isLevel2 ? "Brush.TitleBarLevel2ICon" : "Brush.TitleBarLevel1ICon";
            this.set_grid_row_column_and_add_into_Grid(grid, CreateLevel2Image("DrawingGroup.TitleL2Icon", brushKey), 0, 2);
            HevoIcon icon = new HevoIcon("DrawingGroup.TitleTrangle")
            {
                Margin = new Thickness(0.0, 3.0, 0.0, 0.0)
            };
            this.set_grid_row_column_and_add_into_Grid(grid, icon, 0, 3);
        }

        /// <summary>
        /// Stacks the icon over a white 12x10 label centred in a 16x16 cell, so the area behind the
        /// glyph shows white.
        /// </summary>
        private static Grid CreateLevel2Image(string Key, string BrushKey)
        {
            Grid grid = new Grid
            {
                Height = 16.0,
                Width = 16.0
            };
            Label label = new Label
            {
                Height = 10.0,
                Width = 12.0,
                Background = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            grid.Children.Add(label);
            HevoIcon icon = new HevoIcon(Key, BrushKey, BrushKey)
            {
                Margin = new Thickness(0.0, 1.0, 0.0, 1.0)
            };
            grid.Children.Add(icon);
            return grid;
        }

        public static void GotoLevel2Page(object obj, MouseButtonEventArgs e)
        {
            ExplorerHelper.OpenHttp("http://www.vendor.example/l2/index.html");
        }

        /// <summary>
        /// Public and static so other views can build a matching label showing the current account
        /// name.
        /// </summary>
        public static Label create_user_name_label()
        {
            Label label = new Label
            {
                Content = NewProtocol.CurrentToken.Info.Account,
                Padding = new Thickness(4.0, 0.0, 2.0, 0.0)
            };
            label.SetFontSizeKey(FontKeys.Normal);
            return label;
        }

        private void set_grid_row_column_and_add_into_Grid(Grid parent_grid, UIElement child_control, int row_index, int column_index)
        {
            Grid.SetRow(child_control, row_index);
            Grid.SetColumn(child_control, column_index);
            parent_grid.Children.Add(child_control);
        }

        /// <summary>
        /// Copies the shared leftDays into Level2SettinHome before opening the dialog, so the
        /// dialog sees the latest fetched value.
        /// </summary>
        public static void ShowLevel2ServiceDialog()
        {
            Level2SettinHome.LeftDays = leftDays;
            TitleBarWidget.ShowLevel2ServieceDialog(true);
        }
    }
}
