/*
 * Builds a user menu in code and wires its behaviour. The menu has an avatar and name header, a
 * value-added services row that opens a side popup, a forum row that opens a URL, and an account
 * bar whose buttons depend on whether the current token is a guest. The fields
 * popupValueAddService and zengZhiPanel are shared by several mouse handlers, which open and close
 * the popup and set or clear the row highlight between them. Switching accounts, either through
 * the confirm dialog or through the static ChangeAccout event, ends in ReStartFutureApp, which
 * saves state, sends a notice and restarts the process. Dispose removes the static event
 * subscription made in the constructor.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Hevo.UI.Controls;
using Ths.Sdk;
using Hevo.UI;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Hevo.Sdk.ModuleModel;
using Hevo.Sdk.MultiScreen;
using Hevo.CompositeControl;
using Hevo.UI.Theming;
using Hevo.Util;
using Hevo.Sdk;
using Hevo.Cbas;
using Flight.API;

namespace Product.FuturePro.TitleBar
{
    public class UserInfoCenterPopuoControl : UserControl, IDisposable
    {
        /// <summary>
        /// Public so code outside can reach the header. Its only handlers here are the hover
        /// highlight ones.
        /// </summary>
        public StackPanel ImageAndNamePanel;
        /// <summary>
        /// Holds the registration window from the latest RegisterNewCustomer call. OnWebControlCall
        /// and WebWindow_Closed read it.
        /// </summary>
        Window _webWindow;
        /// <summary>
        /// StaysOpen = true means clicks outside do not close the popup. It is closed only by
        /// Border_MouseDown and QuanZiPanel_MouseEnter.
        /// </summary>
        public Popup popupValueAddService = new Popup() { StaysOpen = true };
        /// <summary>
        /// Created at field initialization and filled by MakeUserZengZhi, which adds children to
        /// this same instance. That method must therefore run only once per control.
        /// </summary>
        public DockPanel zengZhiPanel = new DockPanel() { VerticalAlignment = VerticalAlignment.Center, LastChildFill = true, Width = 142, Height = 23 };

        public UserInfoCenterPopuoControl()
        {
            var outerBorder = new Border()
            {
                BorderThickness = new Thickness(1)
            };
            var rootStackPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical,
            };
            rootStackPanel.SetResourceReference(Control.BackgroundProperty, BrushKeys.F2);
            // The avatar is 50×50 and is clipped by an ellipse centered at (25, 25) with radius
            // 25, so it shows as a circle filling the square.
            var image = Level2SettinHome.MakeCurrentUserAvatarImage(50);
            image.Height = 50;
            image.Width = 50;
            var ellipseBorder = new Border() { Height = 50, Width = 50, Clip = new EllipseGeometry(new Point(25, 25), 25, 25), Child = image };
            ellipseBorder.Margin = new Thickness(0, 16, 0, 5);
            ellipseBorder.HorizontalAlignment = HorizontalAlignment.Center;
            ImageAndNamePanel = new StackPanel()
            {
                Orientation = Orientation.Vertical,
            };
            ImageAndNamePanel.Children.Add(ellipseBorder);
            // The static event holds a reference to this control until Dispose removes the
            // handler.
            ConsoleEvents.ChangeAccout += ConsoleEvents_ChangeAccout;
            var label = UserInfoCenter.create_user_name_label();
            label.HorizontalAlignment = HorizontalAlignment.Center;
            label.Padding = new Thickness(0, 0, 0, 2);
            label.SetForegroundKey(BrushKeys.C2);
            ImageAndNamePanel.Children.Add(label);
            // The order of the Children.Add calls sets the vertical order: header, separator,
            // value-added row, separator, forum row, separator, account bar.
            rootStackPanel.Children.Add(ImageAndNamePanel);
            outerBorder.Child = rootStackPanel;
            outerBorder.SetBorderBrushKey(BrushKeys.L1);
            rootStackPanel.Children.Add(CreateSeperator());
            rootStackPanel.Children.Add(MakeUserZengZhi("增值服务"));

            rootStackPanel.Children.Add(CreateSeperator());
            rootStackPanel.Children.Add(MakeUserQuanziItem("圈子论坛"));
            rootStackPanel.Children.Add(CreateSeperator());
            // IsGuest is read once here, so the account bar does not change if the token changes
            // later.
            if (NewProtocol.CurrentToken.IsGuest)
            {
                rootStackPanel.Children.Add(MakeNewCustomerBar());
            }
            else
            {
                rootStackPanel.Children.Add(MakeNormalCustomerbar());
            }

            // MouseDown bubbles up from any child to this border and closes the popup. The
            // exception is the value-added row, whose handler marks the event handled.
            outerBorder.MouseDown += Border_MouseDown;
            base.Content = outerBorder;

            ImageAndNamePanel.Cursor = Cursors.Hand;
            ImageAndNamePanel.MouseEnter += ImageAndNamePanel_MouseEnter;
            ImageAndNamePanel.MouseLeave += ImageAndNamePanel_MouseLeave;
        }

        /// <summary>
        /// Restarts without a confirmation dialog. The returned task is not awaited, so the handler
        /// returns when ReStartFutureApp reaches its first await.
        /// </summary>
        private void ConsoleEvents_ChangeAccout()
        {
            ReStartFutureApp();
        }

        private void ImageAndNamePanel_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as StackPanel).SetResourceReference(Control.BackgroundProperty, BrushKeys.Transparent);
        }

        private void ImageAndNamePanel_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as StackPanel).SetResourceReference(Control.BackgroundProperty, BrushKeys.T2);
        }

        /// <summary>
        /// There is no MouseLeave handler for this row, so the highlight and the open popup remain
        /// until Border_MouseDown or QuanZiPanel_MouseEnter resets them.
        /// </summary>
        private void ZengZhiPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as DockPanel).SetResourceReference(Control.BackgroundProperty, BrushKeys.T2);
            popupValueAddService.IsOpen = true;
        }

        /// <summary>
        /// Marking the event handled stops it from bubbling to outerBorder. Otherwise
        /// Border_MouseDown would close the popup that hovering just opened.
        /// </summary>
        private void ZengZhiPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            return;
        }

        /// <summary>
        /// Closes the popup and clears the value-added row highlight that ZengZhiPanel_MouseEnter
        /// and PopupValueAddService_Opened set.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            popupValueAddService.IsOpen = false;
            zengZhiPanel.SetResourceReference(Control.BackgroundProperty, Brushes.Transparent);
        }

        /// <summary>
        /// Asks for confirmation before switching account. The method catches and logs exceptions
        /// instead of rethrowing them, including any from the synchronous start of
        /// ReStartFutureApp.
        /// </summary>
        private void ChangeLogginCustomer(object obj, RoutedEventArgs e)
        {
            try
            {
                var tip2Close = new NotifyBox()
                {
                    Mode = NotifyType.OkCancel,
                    MessageContent = { Text = "您确定要退出，更换其他账号登录吗?" },
                    MessageTitle = { Visibility = Visibility.Collapsed }
                };
                tip2Close.RightButton.SetContentKey("Common.DialogCancel");
                var img = GetResImage("res/warning_normal.png");
                tip2Close.ImageLabel.Content = img;
                var tip2CloseWindow = tip2Close.MakeNotifyWindow(tip2Close, 310, 140, WindowStartupLocation.CenterOwner, this.GetOwnerWindow(), "提示");
                tip2CloseWindow.Title = "提示";
                var result = tip2CloseWindow.ShowDialog();
                // ShowDialog returns true only on confirmation. Cancel or closing the window gives
                // false or null, and nothing happens.
                if (result.HasValue && result.Value)
                {
                    ReStartFutureApp();
                }
            }
            catch (Exception ex)
            {
                Hevo.Util.LogHelper.Quote.LogError(ex.ToString());
            }
        }


        /// <summary>
        /// Steps run in this order: send action 25071, save the chart configuration, set the login
        /// manager's auto value to false, and save the current screen layout as a ChangeAccount
        /// project.
        /// </summary>
        private async Task ReStartFutureApp()
        {
            CbasControl.SendActionAnywhere(25071, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Yes, null, new string[] { "切换账号" });
            ChartConfigManager.SaveChartConfigFile();
            //save screen project info
            LoginManager.instance.SetAutoValue(false);
            MultiScreenProjectHelper.SaveCurrentToProject(ProjectType.Local.ToString(),
                ProjectType.ChangeAccount, null, false);
            // The message send is not awaited. The 20 ms delay is the only gap between starting it
            // and the shutdown steps below.
            FutureOrderHelper.SendHevoMsgAsync(MsgType.ChangeAccount, "1");
            await Task.Delay(20);
            MultiScreenWindowMaker.IsExitManually = true;
            // This process closes its handle to the start mutex before Restart launches the new
            // instance. Restart starts that instance, and Shutdown then ends this WPF application.
            FutureProProduct.exeStartMutex.Close();
            System.Windows.Forms.Application.Restart();
            Application.Current.Shutdown();
        }

        private void QuanZiPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as DockPanel).SetResourceReference(Control.BackgroundProperty, Brushes.Transparent);
        }

        /// <summary>
        /// Entering the forum row closes the value-added popup and clears its highlight, because
        /// that row has no leave handler of its own.
        /// </summary>
        private void QuanZiPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as DockPanel).SetResourceReference(Control.BackgroundProperty, BrushKeys.T2);
            popupValueAddService.IsOpen = false;
            zengZhiPanel.SetResourceReference(Control.BackgroundProperty, Brushes.Transparent);
        }

        private void QuanZiPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WinApi.ShellExecute(IntPtr.Zero, "open", HttpManager.GetReplaceUrl(UrlType.CircleLogin), null, null, 5);
        }

        private void PopupValueAddService_Opened(object sender, EventArgs e)
        {
            zengZhiPanel.SetResourceReference(Control.BackgroundProperty, BrushKeys.T2);
        }

        /// <summary>
        /// Guests are sent to Helpers.WeChartReg and the method returns. Otherwise a new modal
        /// window hosts a browser at the free-register URL, formatted with the user name as {0} and
        /// the user ID as {1}.
        /// </summary>
        void RegisterNewCustomer(object obj, RoutedEventArgs e)
        {
            if (NewProtocol.CurrentToken.IsGuest)
            {
                Helpers.WeChartReg();
                return;
            }
            _webWindow = null;
            _webWindow = new Window();
            // _webWindow was just created, so it is never visible yet and this branch always runs.
            if (!_webWindow.IsVisible)
            {
                _webWindow.Owner = Window.GetWindow(this);
                _webWindow.Width = 635;
                _webWindow.Height = 470;
                _webWindow.Title = "新用户注册";
                string username = NewProtocol.CurrentToken.Info.InputUserName;
                string userId = NewProtocol.CurrentToken.Info.UserID;
                string uri = HttpManager.GetReplaceUrl(UrlType.FreeRegister);
                uri = string.Format(uri, username, userId);
                var cbm = new CefWinformBrowser(new DispatchType[] { DispatchType.UserRegister })
                {
                    Url = uri
                };
                _webWindow.Content = cbm;
                cbm.web_control_call_event += OnWebControlCall;
                _webWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // ShowDialog blocks until the window is closed, either by the user or by
                // OnWebControlCall.
                _webWindow.ShowDialog();
                _webWindow.Closed += WebWindow_Closed;
                _webWindow.Close();
            }
        }

        /// <summary>
        /// Unsubscribes itself and then disposes the hosted browser through CefDisposed.
        /// </summary>
        private void WebWindow_Closed(object sender, EventArgs e)
        {
            _webWindow.Closed -= WebWindow_Closed;
            (_webWindow.Content as CefWinformBrowser).CefDisposed();
        }

        /// <summary>
        /// Closes the registration window only when the page reports the
        /// "free_reg_success_and_login" call type. All other call types are ignored.
        /// </summary>
        private void OnWebControlCall(string type, object params1, object params2)
        {
            if (type == "free_reg_success_and_login")
            {
                if (_webWindow != null)
                {
                    _webWindow.Close();
                }
            }
        }

        /// <summary>
        /// LastChildFill is false, so the switch button, added last and docked right, keeps its own
        /// size. The register button docks left by default, which puts the two 69-wide buttons at
        /// opposite ends of the 142-wide bar.
        /// </summary>
        DockPanel MakeNewCustomerBar()
        {
            DockPanel dockpanel = new DockPanel() { Width = 142, LastChildFill = false };

            var normalBtn = new OkButton()
            {
                Content = "快速注册",
                Padding = new Thickness(0, 0, 0, 0),
                MinWidth = 69,
                Height = 24,
            };
            normalBtn.Click += RegisterNewCustomer;
            dockpanel.Children.Add(normalBtn);

            var changeaccountBtn = new OkButton()
            {
                Content = "切换账号",
                Padding = new Thickness(0, 0, 0, 0),
                MinWidth = 69,
                Height = 24,
            };
            DockPanel.SetDock(changeaccountBtn, Dock.Right);
            changeaccountBtn.Click += ChangeLogginCustomer;
            dockpanel.Margin = new Thickness(0, 4, 0, 12);
            dockpanel.Children.Add(changeaccountBtn);
            return dockpanel;
        }

        /// <summary>
        /// Shows a switch button only. A left margin of 40 plus MinWidth 69 leaves 142 - 40 - 69 =
        /// 33 to its right.
        /// </summary>
        DockPanel MakeNormalCustomerbar()
        {
            DockPanel dockpanel = new DockPanel() { Width = 142, LastChildFill = false };

            var changeaccountBtn = new DialogButton()
            {
                Content = "切换账号",
                Padding = new Thickness(0, 0, 0, 0),
                MinWidth = 69,
                Height = 24,
                Margin = new Thickness(40, 0, 0, 0)
            };
            changeaccountBtn.Click += ChangeLogginCustomer;
            dockpanel.Children.Add(changeaccountBtn);
            dockpanel.Margin = new Thickness(0, 4, 0, 12);
            return dockpanel;
        }

        /// <summary>
        /// Builds the file URI by string concatenation with the app base directory, so path must be
        /// relative and use no leading separator.
        /// </summary>
        Image GetResImage(string path)
        {
            BitmapImage bitmap = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + path));
            var image = new Image()
            {
                Source = bitmap
            };

            return image;
        }

        #region 增值服务
        /// <summary>
        /// Fills the shared zengZhiPanel and attaches the popup, which holds a
        /// UserAccountInfoControl and appears to the right of the row, offset by 8.
        /// </summary>
        DockPanel MakeUserZengZhi(string header)
        {
            var headerIcon = new HevoIcon("DrawingGroup.ZengZhi")
            {
                IsEnableHoverChange = false,
            };
            var textP = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center
            };
            var headerIconBorder = new Border()
            {
                Height = 16,
                Width = 16,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5, 0, 15, 0),
                CornerRadius = new CornerRadius(5),
                Child = headerIcon,
            };

            var headerDock = new Label()
            {
                Content = new TextBlock() { Text = header },
                Padding = ThickNessHelper.zero,
                VerticalContentAlignment = VerticalAlignment.Center,
            };

            textP.Children.Add(headerIconBorder);
            textP.Children.Add(headerDock);
            // The headerIcon variable is reused for the arrow; the first icon already sits inside
            // headerIconBorder.
            headerIcon = new HevoIcon("DrawingGroup.RightArrow")
            {
                SizePattern = IconSizePattern.Tiny2,
                IsEnableHoverChange = false,
                VerticalAlignment = VerticalAlignment.Center
            };
            DockPanel.SetDock(headerIcon, Dock.Right);

            // The arrow is docked right and added first, so textP, the last child, fills the
            // remaining width because LastChildFill is true.
            zengZhiPanel.Children.Add(headerIcon);
            zengZhiPanel.Children.Add(textP);
            UserAccountInfoControl userAccountInfo = new UserAccountInfoControl();
            popupValueAddService.Child = userAccountInfo;
            popupValueAddService.Placement = PlacementMode.Right;
            popupValueAddService.PlacementTarget = zengZhiPanel;
            popupValueAddService.HorizontalOffset = 8;
            popupValueAddService.Opened += PopupValueAddService_Opened;
            zengZhiPanel.MouseDown += ZengZhiPanel_MouseDown;
            zengZhiPanel.MouseEnter += ZengZhiPanel_MouseEnter;
            return zengZhiPanel;
        }

        /// <summary>
        /// Mirrors the value-added row layout but uses a new local panel, with no arrow and no
        /// popup. Clicking it opens the circle login URL through ShellExecute.
        /// </summary>
        DockPanel MakeUserQuanziItem(string header)
        {
            var headerIcon = new HevoIcon("DrawingGroup.Quanzi")
            {
                IsEnableHoverChange = false,
            };
            var quanZiPanel = new DockPanel() { VerticalAlignment = VerticalAlignment.Center, LastChildFill = true, Width = 142, Height = 23 };
            var textP = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center
            };
            var headerIconBorder = new Border()
            {
                Height = 16,
                Width = 16,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5, 0, 15, 0),
                CornerRadius = new CornerRadius(5),
                Child = headerIcon,
            };

            var headerDock = new Label()
            {
                Content = new TextBlock() { Text = header },
                Padding = ThickNessHelper.zero,
                VerticalContentAlignment = VerticalAlignment.Center,
            };
            textP.Children.Add(headerIconBorder);
            textP.Children.Add(headerDock);

            quanZiPanel.Children.Add(textP);
            quanZiPanel.MouseDown += QuanZiPanel_MouseDown;
            quanZiPanel.MouseEnter += QuanZiPanel_MouseEnter;
            quanZiPanel.MouseLeave += QuanZiPanel_MouseLeave;
            return quanZiPanel;
        }

        /// <summary>
        /// The 142 width matches the rows and bars, so separators line up with them.
        /// </summary>
        Separator CreateSeperator()
        {
            var item = new Separator()
            {
                Height = 1,
                Width = 142,
                Margin = new Thickness(0, 5, 0, 5),
            };
            item.SetBackgroundKey(BrushKeys.F1);
            item.HorizontalAlignment = HorizontalAlignment.Center;
            return item;
        }
        #endregion


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Ignores the disposing flag and only removes the ChangeAccout handler. The UI elements
        /// are left as they are.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ConsoleEvents.ChangeAccout -= ConsoleEvents_ChangeAccout;
        }
    }
}
