/*
 * Builds and runs the login box: a fixed-size grid with a picture or ad panel on the left and, on
 * the right, account and password fields, check boxes, a login button and shortcut buttons for
 * other ways to sign in. Clicking login, pressing Enter, a guest login or a callback from an
 * embedded web page all end in DoLogin. DoLogin authenticates through AuthCenter, runs the risk
 * check when needed, saves the user history, starts the data-center connection and hands over
 * through the LoginSuccess event. HandleHqRequest finishes or rolls back the login when that
 * connection reports back. Web pages open in CEF-backed windows, and page callbacks come back
 * through OnWebCall. Marker files next to the program hold the compatibility settings, and the
 * loaded and unloaded handlers set up and tear down the history, network configuration and event
 * subscriptions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Windows.Markup;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Line = System.Windows.Shapes.Line;
using Hevo.UI;
using Hevo.Cbas;
using Hevo.Core;
using Hevo.Core.Operations;
using Hevo.Core.Protocols;
using Hevo.UI.Controls;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.CompositeControl;
using Hevo.CompositeControl.WebIntegration;
using Ths.Sdk;
using Hevo.Util;
using System.Windows;
using Product.FuturePro.BaseControl;
using OkButton = Product.FuturePro.BaseControl.OkButton;
using Flight.API;

namespace Product.FuturePro
{
    public partial class LoginBoxWidget : Grid, ILoginable, IHotKeyboardGlobal
    {
        private TextBlock loginStatusLabel;
        private DockPanel dock_input_area;
        private DockPanel dock_loading_area;
        private DockPanel tool_dock;
        private Grid other_login_ways_grid;
        private DockPanel error_dock;
        private TextBlock error_message;
        private OtherLoginButton sms_login_button;
        /// <summary>
        /// Progress bar placed in the bottom grid row. UnLoadedHandled sets it to null, so
        /// HandleHqRequest and LoginFailed check it for null before use.
        /// </summary>
        private LoadingProcess process;
        /// <summary>
        /// Compatibility settings window. It is built on the first click only and then kept hidden
        /// rather than closed, so later clicks reuse the same instance.
        /// </summary>
        private HevoWindow _settingWindow = null;
        public delegate void delegate_web_control_call(string type, object params1, object params2);
        private Label free_register_link;
        private Label forget_password_label;
        private OtherLoginButton _qqLoginButton = null;
        private OtherLoginButton _wechatLoginButton = null;
        private OtherLoginButton _weiboLoginButton = null;
        private OtherLoginButton _guestLoginButton = null;
        /// <summary>
        /// Key shared by the SMS, scan and third-party web windows in webWindows, so at most one of
        /// them is open at a time and a new request reuses it.
        /// </summary>
        private static readonly string login_key = "other_login_key";
        private readonly static string ScanLoginStr = "扫码登录";
        private readonly static string SmsLoginStr = "短信登录";
        private static SolidColorBrush text_brush = Theme.SolidColorBrushes.CreateFrozenSolidColorBrush(System.Windows.Media.Color.FromRgb(0xAE, 0xAF, 0xB4));
        private DockPanel title_bar_panel;

        public Action<HotkeyEnum, object, KeyEventArgs> PreviewKeyDownAction
        {
            get;
            set;
        }
        public Action<HotkeyEnum, object, KeyEventArgs> KeyDownAction
        {
            get; set;
        }
        public event LoginOkHandler LoginSuccess;
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Auto-login value read from LoginManager when the saved user was loaded. DoLogin compares
        /// it with the check box and writes the setting back only if the user changed it.
        /// </summary>
        private bool AutoLoginFlag;
        private SystemButtonGroup sbg;
        private UserNameTextBox user_name_box;
        private PasswordTextBox password_box;
        private CuteCheckBox save_password_checkbox;
        private CuteCheckBox auto_login_checkbox;
        private LoginButton login_button;
        /// <summary>
        /// One token source for the widget's lifetime. It is never replaced, because cancelling it
        /// is followed straight away by an application restart in OnHandleClickLoginButtonCancel.
        /// </summary>
        private CancellationTokenSource LogingCts = new CancellationTokenSource();

        /// <summary>
        /// Open web windows by key. GetWebWindow adds an entry when it creates a window and removes
        /// it when that window closes.
        /// </summary>
        public Dictionary<string, HevoWindow> webWindows = new Dictionary<string, HevoWindow>();

        /// <summary>
        /// Modal web window built by OpenWebWindow. The window's Closed handler reads this field to
        /// dispose its browser.
        /// </summary>
        private Window _newWebWindow;
        /// <summary>
        /// Same window as _newWebWindow, kept so OnWebCall can close it when a registration or
        /// third-party login page reports that it is done.
        /// </summary>
        public Window _webWindow;

        /// <summary>
        /// Makes the parts of the login box (input boxes, check boxes, buttons, the other ways
        /// to log in) and lays them out.
        /// </summary>
        public LoginBoxWidget()
        {
            loginStatusLabel = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
            dock_input_area = new DockPanel { LastChildFill = false };
            dock_loading_area = new DockPanel { LastChildFill = false, Visibility = Visibility.Collapsed };
            tool_dock = new DockPanel { LastChildFill = false, Margin = new Thickness(0, 12, 0, 0) };
            other_login_ways_grid = new Grid { Margin = new Thickness(0, 24, 0, 0) };
            error_dock = new DockPanel { Visibility = Visibility.Hidden };
            error_message = new TextBlock { TextWrapping = TextWrapping.Wrap };
            process = new LoadingProcess();
            free_register_link = new Label { Content = "免费注册", Padding = ThickNessHelper.zero };
            forget_password_label = new Label { Content = "忘记密码", Padding = ThickNessHelper.zero };
            _qqLoginButton = new OtherLoginButton("GeometryGroup.Login.LogoQQ", "BaseBrush.OtherLoginButton", "BaseBrush.Background", "BaseBrush.QQ", "QQ登录");
            _wechatLoginButton = new OtherLoginButton("GeometryGroup.Login.LogoWechat", "BaseBrush.OtherLoginButton", "BaseBrush.Background", "BaseBrush.Wechat", "微信登录");
            _weiboLoginButton = new OtherLoginButton("GeometryGroup.Login.LogoWeibo", "BaseBrush.OtherLoginButton", "BaseBrush.Background", "BaseBrush.Weibo", "微博登录");
            _guestLoginButton = new OtherLoginButton("GeometryGroup.Login.LogoGuest", "BaseBrush.OtherLoginButton", "BaseBrush.Background", "BaseBrush.Guest", "游客登录");
            title_bar_panel = new DockPanel { LastChildFill = false };
            sbg = new SystemButtonGroup();
            user_name_box = new UserNameTextBox();
            password_box = new PasswordTextBox();
            save_password_checkbox = new CuteCheckBox { Content = "记住密码" };
            auto_login_checkbox = new CuteCheckBox { Content = "自动登录" };
            login_button = new LoginButton { Margin = new Thickness(0, 16, 0, 0) };
            // Init uses every control created above to wire layout and events, so it has to stay
            // the last step of construction.
            Init();
        }

        /// <summary>
        /// Forwards page callbacks to OnWebCall. It is a single named method so show_web_window can
        /// remove it and add it again on a reused window without subscribing twice.
        /// </summary>
        private void pp(string type, object params1, object params2)
        {
            OnWebCall(type, params1, params2);
        }

        /// <summary>
        /// The whole layout is built between BeginInit and EndInit. The grid has two columns (star
        /// and 250) and three rows (32, auto, 4). With the fixed width of 654, the left column gets
        /// 654 - 250 = 404 pixels, which is the width of the default left panel.
        /// </summary>
        private void Init()
        {
            BeginInit();
            this.Width = 654;
            this.MaxWidth = 654;
            this.Height = 404;
            this.MaxHeight = 404;

            // Style resources for the login box. The settings and message windows reuse this same
            // dictionary by assigning Resources.
            Resources = new ResourceDictionary() { Source = new Uri("pack://Application:,,,/Product.FuturePro;component/LoginBox/LoginStyle.xaml") };

            loginStatusLabel.SetFontSizeKey(FontKeys.Big);
            loginStatusLabel.SetForegroundKey("BaseBrush.TextHighLight");

            // The CEF console flag is true only when the Debug/Cef/Console element's enable
            // attribute is exactly "true". Any other value turns it off.
            Helpers.IsOpenCefConsole = Ths.Sdk.NewProtocol.DataCenter.ConfigXml.Element("Debug").Element("Cef").Element("Console").Attribute("enable").Value == "true" ? true : false;

            this.AddColumns(new GridLength(1, GridUnitType.Star), new GridLength(250));
            this.AddRows(new GridLength(32), GridLength.Auto, new GridLength(4));
            // The left panel spans all three rows of column 0. The right-hand elements go in
            // column 1: the title bar in row 0, the form in row 1 and the progress bar in row 2.
            this.AddElement(GetLoginLeftPanel(), 0, 0, 1, 3);


            StackPanel right_login_area = new StackPanel()
            {
                Orientation = Orientation.Vertical,
                Margin = new Thickness(25)
            };


            this.AddElement(right_login_area, 1, 1, 1, 1);

            this.AddElement(title_bar_panel, 1, 0);

            TextBlock big_title = new TextBlock()
            {
                Text = "登录期货通",
                FontWeight = FontWeights.SemiBold,
            };
            big_title.SetFontSizeKey(FontKeys.Biggest);
            big_title.SetForegroundKey("BaseBrush.Text");

            DockPanel big_title_panel = new DockPanel()
            {
                LastChildFill = false,
                Margin = new Thickness(0, 12, 0, 0)
            };

            big_title_panel.AddChild(big_title, Dock.Top);
            HevoIcon error_icon = new HevoIcon("GeometryGroup.Login.Error.Small", "BaseBrush.Main", "BaseBrush.Main")
            {
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 2, 4, 0)
            };
            // error_dock sits under the title. It starts Hidden, not Collapsed, so showing an
            // error after a failed login does not shift the form below it.
            big_title_panel.AddChild(error_dock, Dock.Top);

            error_dock.AddChild(error_icon, Dock.Left);
            error_dock.AddChild(error_message, Dock.Left);

            right_login_area.Children.Add(big_title_panel);
            error_message.SetForegroundKey("BaseBrush.Main");
            error_message.SetFontSizeKey("FontSize.Small");

            Grid input_area = new Grid()
            {
                Height = 100
            };

            // The loading area and the input area are both placed in the 100-high input_area grid
            // on top of each other. BeforeLogin and LoginFailed switch which one is visible.
            dock_loading_area.AddChild(new Loading(6, 40, 2, 5), Dock.Top);
            dock_loading_area.AddChild(loginStatusLabel, Dock.Top);

            right_login_area.Children.Add(input_area);
            input_area.Children.Add(dock_input_area);
            input_area.Children.Add(dock_loading_area);
            dock_input_area.AddChild(user_name_box, Dock.Top);
            dock_input_area.AddChild(password_box, Dock.Top);

            DockPanel check_box_area = new DockPanel()
            {
                LastChildFill = false,
                Margin = new Thickness(0, 8, 0, 0)
            };
            check_box_area.AddChild(save_password_checkbox, Dock.Left);
            check_box_area.AddChild(auto_login_checkbox, Dock.Right);

            dock_input_area.AddChild(check_box_area, Dock.Top);

            // The SMS button is created here rather than in the constructor. It still takes one of
            // the five equal columns of the other-login-ways grid, in column 3.
            sms_login_button = new OtherLoginButton("GeometryGroup.Login.LogoSms", "BaseBrush.OtherLoginButton", "BaseBrush.Background", "BaseBrush.SMS", "短信登录");

            other_login_ways_grid.ColumnDefinitions.Add(new ColumnDefinition());
            other_login_ways_grid.ColumnDefinitions.Add(new ColumnDefinition());
            other_login_ways_grid.ColumnDefinitions.Add(new ColumnDefinition());
            other_login_ways_grid.ColumnDefinitions.Add(new ColumnDefinition());
            other_login_ways_grid.ColumnDefinitions.Add(new ColumnDefinition());

            other_login_ways_grid.AddElement(_qqLoginButton, 0, 0);
            other_login_ways_grid.AddElement(_wechatLoginButton, 1, 0);
            other_login_ways_grid.AddElement(_weiboLoginButton, 2, 0);
            other_login_ways_grid.AddElement(sms_login_button, 3, 0);
            other_login_ways_grid.AddElement(_guestLoginButton, 4, 0);

            // Hooks Enter to the login path through the hotkey action exposed by
            // IHotKeyboardGlobal.
            KeyDownAction += KeyDownHandler;

            // The system buttons in the title bar show only minimise and close, matching the fixed
            // size set above.
            sbg.MaximizeButton.Visibility = Visibility.Collapsed;
            DockPanel.SetDock(sbg, Dock.Right);
            tool_dock.AddChild(forget_password_label, Dock.Left);
            forget_password_label.Hover();
            free_register_link.SetForegroundKey("BaseBrush.Main");
            tool_dock.AddChild(free_register_link, Dock.Right);
            free_register_link.Hover();

            Line line = new Line()
            {
                X1 = 0,
                X2 = 0,
                Y1 = 0,
                Y2 = 11,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(13, 0, 13, 0)
            };
            line.SetResourceReference(Line.StrokeProperty, "Checkbox.Static.Border");
            tool_dock.AddChild(line, Dock.Left);

            // Gear icon at the top right that opens the compatibility settings window.
            HevoIcon privotecIcon = new HevoIcon("GeometryGroup.SysSetting.Settings", "BaseBrush.OtherLoginButton", "BaseBrush.Main")
            {
                Margin = new Thickness(0, 0, 5, 0),
                ToolTip = "兼容模式"
            };
            DockPanel.SetDock(privotecIcon, Dock.Right);
            title_bar_panel.Children.Add(sbg);
            title_bar_panel.Children.Add(privotecIcon);
            privotecIcon.MouseLeftButtonDown += SettingBtn_MouseLeftButtonDown;

            right_login_area.Children.Add(login_button);
            right_login_area.Children.Add(tool_dock);
            right_login_area.Children.Add(other_login_ways_grid);

            // The progress bar goes in the 4-pixel bottom row of the right column.
            this.AddElement(process, 1, 2);

            // Subscribes to the inner password and text controls of the custom boxes, so any
            // change, whether typed or set from code, updates the button state and the saved
            // password.
            password_box.PassWord.tb_main.PasswordChanged += HandlePasswordChanged;
            user_name_box.TextBox.TxtMain.TextChanged += HandleUserNameBoxTextChanged;
            save_password_checkbox.Unchecked += save_password_checkbox_Unchecked;
            // Checking auto-login calls save_password_checkbox_checked, which ticks save-password.
            // Together with the Unchecked handler above, auto-login can only be on while
            // save-password is on.
            auto_login_checkbox.Checked += save_password_checkbox_checked;
            login_button.login.MouseLeftButtonDown += OnHandleClickLoginButton;
            login_button.qrCode.MouseLeftButtonDown += OnHandleClickLoginButtonQtCode;
            sms_login_button.MouseLeftButtonDown += sms_login_button_handle_down;
            // PreviewMouseLeftButtonDown is used for the cancel area, so cancelling is handled
            // before the login button's own click handling.
            login_button.CancelArea.PreviewMouseLeftButtonDown += OnHandleClickLoginButtonCancel;
            free_register_link.MouseLeftButtonDown += free_register_link_handle_down;
            forget_password_label.MouseLeftButtonDown += forget_password_label_MouseLeftButtonDown;
            _qqLoginButton.MouseLeftButtonDown += Qq_login_button_MouseLeftButtonDown;
            _wechatLoginButton.MouseLeftButtonDown += Wechat_login_button_MouseLeftButtonDown;
            _weiboLoginButton.MouseLeftButtonDown += Weibo_login_button_MouseLeftButtonDown;
            _guestLoginButton.MouseLeftButtonDown += GuestLoginButtonMouseLeftButtonDown;

            Loaded += HandleLoaded;
            // Status text written by LoginStatus.Process during a login appears in
            // loginStatusLabel. UnLoadedHandled removes this subscription.
            LoginStatus.Process.OutPut += Process_OutPut;
            Unloaded += UnLoadedHandled;
            // Initial button state. The password box is normally empty here, so login starts
            // disabled until the user types or a saved password is filled in.
            login_button.LoginEnable = password_box.Text.Length != 0;
            EndInit();
        }

        /// <summary>
        /// Adds the rendering compatibility check box and its hint to the settings panel. Its state
        /// is the presence of users\softLinkNew.txt under the program directory.
        /// </summary>
        private void InitCompatileSetting(DockPanel mainDockPanel)
        {
            var compatileCheckBox = new CuteCheckBox()
            {
                Content = " 兼容模式",
                Margin = new Thickness(20, 20, 0, 0)
            };
            compatileCheckBox.SetForegroundKey("BaseBrush.TextHighLight");
            TextBlock compatileTip = new TextBlock()
            {
                Text = "注:勾选后,会导致性能下降! 若软件无异常情况,请勿勾选",
                Margin = new Thickness(23, 5, 0, 0),
                FontSize = 12,
            };
            compatileTip.SetForegroundKey("BaseBrush.TextHighLight");
            compatileTip.Opacity = 0.5;

            mainDockPanel.AddChild(compatileCheckBox, Dock.Top);
            mainDockPanel.AddChild(compatileTip, Dock.Top);

            // The check box starts from whether the marker file exists. The handlers are attached
            // only afterwards, so setting IsChecked here does not create or delete the file.
            var isExist = File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"users\softLinkNew.txt");
            compatileCheckBox.IsChecked = isExist;
            compatileCheckBox.Checked += CompatileCheckBox_Checked;
            compatileCheckBox.Unchecked += CompatileCheckBox_Unchecked;
        }

        /// <summary>
        /// Adds the web compatibility check box. Its state is the presence of users\cefhwnd.txt
        /// under the program directory, which the two CefHwnd handlers create and delete.
        /// </summary>
        private void InitCefHwndSetting(DockPanel mainDockPanel)
        {
            var compatileCheckBox = new CuteCheckBox()
            {
                Content = " 使用网页兼容模式",
                Margin = new Thickness(20, 25, 0, 0)
            };
            compatileCheckBox.SetForegroundKey("BaseBrush.TextHighLight");
            TextBlock compatileTip = new TextBlock()
            {
                Text = "注:勾选后,会导致部分网页异常。若软件无异常情况,请勿勾选",
                Margin = new Thickness(23, 5, 0, 0),
                FontSize = 12,
            };
            compatileTip.SetForegroundKey("BaseBrush.TextHighLight");
            compatileTip.Opacity = 0.5;

            mainDockPanel.AddChild(compatileCheckBox, Dock.Top);
            mainDockPanel.AddChild(compatileTip, Dock.Top);

            // The handlers are attached after the initial IsChecked is set, for the same reason as
            // in InitCompatileSetting.
            var file = AppDomain.CurrentDomain.BaseDirectory + @"users\cefhwnd.txt";
            var isExist = File.Exists(file);
            compatileCheckBox.IsChecked = isExist;

            compatileCheckBox.Checked += CefHwndCheckbox_Checked;
            compatileCheckBox.Unchecked += CefHwndCheckbox_Unchecked;
        }

        /// <summary>
        /// Turning the option off deletes the marker file. It logs only when a file was actually
        /// removed.
        /// </summary>
        private void CefHwndCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            var file = AppDomain.CurrentDomain.BaseDirectory + @"users\cefhwnd.txt";
            if (File.Exists(file))
            {
                File.Delete(file);
                LogHelper.Quote.LogInfo("关闭Cef兼容模式");
            }
        }

        /// <summary>
        /// Creates an empty marker file, and the using block closes the handle at once. If the file
        /// already exists, nothing happens.
        /// </summary>
        private void CefHwndCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            var file = AppDomain.CurrentDomain.BaseDirectory + @"users\cefhwnd.txt";
            if (!File.Exists(file))
            {
                using (File.Create(file))
                {
                    LogHelper.Quote.LogInfo("开启Cef兼容模式");
                }
            }
        }

        //点击设置
        private void SettingBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The window and its controls are built only on the first click. Closing is cancelled
            // in SettingWindow_Closing, so the same instance is shown again later.
            if (_settingWindow == null)
            {
                _settingWindow = MakeSettingWindow();
                // Closing is intercepted and the window is hidden, so the later ShowDialog calls
                // at the end of this method can reuse it.
                _settingWindow.Closing += SettingWindow_Closing;

                var mainDockPanel = new DockPanel();
                InitCompatileSetting(mainDockPanel);

                //增加设置web的选择
                InitCefHwndSetting(mainDockPanel);

                var dockPanel = new DockPanel { LastChildFill = false };
                var okBtn = new OkButton("LoginBox.DialogOK")
                {
                    Height = 28,
                    Width = 55,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(0, 0, 35, 0)
                };

                okBtn.Click += OkBtn_Click;
                dockPanel.AddChild(okBtn, Dock.Right);
                mainDockPanel.AddChild(dockPanel, Dock.Bottom);

                _settingWindow.Content = mainDockPanel;
            }
            // Modal, so the login box cannot be used until the settings window is hidden by OK or
            // by its close button.
            _settingWindow.ShowDialog();
        }

        //取消兼容模式
        private void CompatileCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Deleting the marker file also switches the process back to the default render mode
            // straight away.
            var file = AppDomain.CurrentDomain.BaseDirectory + @"users\softLinkNew.txt";
            if (File.Exists(file))
            {
                File.Delete(file);
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.Default;
            }
        }

        //兼容模式
        private void CompatileCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Creating the marker file switches the process to software-only rendering straight
            // away. Both steps are skipped if the file already exists.
            var file = AppDomain.CurrentDomain.BaseDirectory + @"users\softLinkNew.txt";
            if (!File.Exists(file))
            {
                using (File.Create(file))
                {
                    RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                }//创建软链文件,自动释放
            }
        }

        /// <summary>
        /// Hides rather than closes, so the window can be shown again.
        /// </summary>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            _settingWindow.Hide();
        }

        /// <summary>
        /// Window owned by the login box's window and centred on it, at 400 by 330 and not
        /// resizable. Its caption styling waits for Loaded, because the caption bar parts are set
        /// up only then.
        /// </summary>
        private HevoWindow MakeSettingWindow()
        {
            HevoWindow window = new HevoWindow(false, false)
            {
                Title = "兼容设置",
                Owner = Window.GetWindow(this),
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                Width = 400,
                Height = 330,
                Padding = ThickNessHelper.zero
            };
            window.EnableDragging();
            // Shares the login box's style dictionary, so the check boxes and the OK button pick
            // up the same resource keys.
            window.Resources = Resources;
            window.SetBorderBrushKey("BaseBrush.TextHighLight");
            window.Loaded += SettingWindow_Loaded;

            return window;
        }
        /// <summary>
        /// Caption colours and the title are applied on Loaded. The minimise and maximise buttons
        /// are collapsed, leaving only close.
        /// </summary>
        private void SettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            HevoWindow window = (HevoWindow)sender;
            window.SetTitleContent("兼容设置");
            window.CaptionBar.Title.SetForegroundKey("BaseBrush.TextHighLight");
            window.CaptionBar.SetForegroundKey("BaseBrush.TextHighLight");
            window.CaptionBar.SetBackgroundKey("BaseBrush.Background");
            window.CaptionBar.SetBorderBrushKey("BaseBrush.CaptionBar.Border");
            window.SetBackgroundKey("BaseBrush.Background");
            window.MinimizeButton.Visibility = Visibility.Collapsed;
            window.MaximizeButton.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Hides the window and cancels the close. The window and its controls are then kept and
        /// reused instead of being rebuilt on each click.
        /// </summary>
        private void SettingWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //避免每次打开比较费时
            _settingWindow.Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// Picks the left panel. The ad image is used only when the OEM allows account opening, an
        /// ad of the login-banner type exists and its image path is not empty. Every other case
        /// falls back to the default picture panel.
        /// </summary>
        private UIElement GetLoginLeftPanel()
        {
            if (OemManager.Instance.GetOpenAccountAvalible())
            {
                var adOperationInfo = AdOperationClass.Instance.GetAdOperation(AdOperationType.登录页底部横幅A_A);
                if (adOperationInfo != null)
                {
                    var imagePath = AdOperationClass.Instance.GetLoginBoxImageUrl();
                    if (!string.IsNullOrEmpty(imagePath))
                    {
                        var image = Helpers.GetExitResImage(imagePath);
                        image.Cursor = System.Windows.Input.Cursors.Hand;
                        image.PreviewMouseLeftButtonDown += OnLoginImagePreviewMouseLeftButtonDown;

                        // Each time the ad panel is built, the ad's exposure fatigue count is
                        // increased and an exposure event is sent once.
                        AdOperationConfig.Instance.IncrementCountFatigue(adOperationInfo.Id, AdOperationType.登录页底部横幅A_A, AdFatigueType.曝光疲劳);
                        CbasControl.SendActionOnce(24834, "AdOperationLoginBoxWidget", "MiddlePlatformAdvertisementExposure", CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.Exposure, new string[] { AdOperationType.登录页底部横幅A_A.ToString(), adOperationInfo.Id.ToString() });
                        return image;
                    }
                }
            }
            return GetDefaultLoginLeftPanel();
        }

        /// <summary>
        /// Fetches the ad again on click rather than keeping the one used to build the panel. If
        /// none is found now, the click does nothing.
        /// </summary>
        private void OnLoginImagePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var adOperationInfo = AdOperationClass.Instance.GetAdOperation(AdOperationType.登录页底部横幅A_A);
            if (adOperationInfo != null)
            {
                if (adOperationInfo.OpenType == AdOpenType.外部浏览器)
                {
                    ExplorerHelper.OpenHttp(adOperationInfo.LinkUrl);
                }
                else
                {
                    // Otherwise the link opens in an in-app CEF window owned by the main window,
                    // which Escape can close.
                    Window cefWindow = new AdOperationCefWindow(Application.Current.MainWindow, adOperationInfo.LinkUrl, "MiddlePlatformAdvertisementClickOrClose", AdOperationType.登录页底部横幅A_A.ToString(), adOperationInfo.Id.ToString());
                    cefWindow.EnableEscapeQuit();
                    cefWindow.Show();
                }

                // Records the click with clicktype 1, along with the ad type, the ad id and
                // "click".
                var adParams = new Dictionary<string, string> { { "clicktype", "1" } };
                CbasControl.SendActionAnywhere(24834, "MiddlePlatformAdvertisementClickOrClose", CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, default(CbasBurying), adParams, new string[] { AdOperationType.登录页底部横幅A_A.ToString(), adOperationInfo.Id.ToString(), "click" });
            }
        }

        /// <summary>
        /// Default left panel, 404 by 404: a 96-pixel product image under a 104-pixel frame
        /// drawing, pushed 111 pixels down, on the gradient background, with a white caption 45
        /// pixels above the bottom.
        /// </summary>
        private UIElement GetDefaultLoginLeftPanel()
        {
            var parent = new Grid();
            var imgParent = new Grid();
            HevoIconConst qifutong = new HevoIconConst("DrawingGroup.Login.LogoFrame");
            qifutong.Height = 104;
            qifutong.Width = 104;
            var img = Helpers.GetResImage("res/ProductRes/qht.png");
            img.VerticalAlignment = VerticalAlignment.Center;
            img.HorizontalAlignment = HorizontalAlignment.Center;
            img.Width = 96;
            img.Height = 96;
            imgParent.Width = 104;
            imgParent.Height = 104;
            imgParent.VerticalAlignment = VerticalAlignment.Center;
            imgParent.Margin = new Thickness(0, 111, 0, 0);
            imgParent.Children.Add(img);
            imgParent.Children.Add(qifutong);


            Label loginLeftImageLabel = new Label()
            {
                Width = 404,
                Height = 404,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                Content = imgParent
            };
            loginLeftImageLabel.SetBackgroundKey("Gradient.LeftLayerBack");
            var tb = new TextBlock()
            {
                FontSize = 17,
                Text = @"示例期货通客户端",
                Foreground = Brushes.White,
                FontWeight = FontWeights.Medium,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                Margin = new Thickness(0, 0, 0, 45)
            };
            parent.Children.Add(loginLeftImageLabel);
            parent.Children.Add(tb);
            return parent;
        }
        /// <summary>
        /// Guest login turns off salting and the confirm-auth-type check and disables the button
        /// while the guest account is fetched. It then runs the common DoLogin path.
        /// </summary>
        private async void GuestLoginButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AuthCenter.IsNeedSalt = false;
            AuthCenter.IsNeedConfirmAuthType = false;
            login_button.LoginEnable = false;
            UserRecord user_record = await Ths.Sdk.NewProtocol.UserRecordHistory.GetGuestUser();
            CbasControl.SendActionAnywhere(25058, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.UserAction, null, new string[] { "游客登录" });

            // If no usable guest account comes back, a message is shown and the button is enabled
            // again. DoLogin is not called, so the UI never enters the loading state.
            if (user_record.IsBad())
            {
                MessageBox.Show("注册游客账户失败！");
                login_button.LoginEnable = true;
            }
            else
            {
                // Passes true for isPasswordConvert. DoLogin then Base64-decodes the password only
                // if it equals the saved password of the same name in the history.
                await DoLogin(user_record, LogingCts.Token, true);
            }
        }

        /// <summary>
        /// Ticks save-password and then opens the third-party page in a modal OpenWebWindow. The
        /// page reports back through OnWebCall while the dialog is open.
        /// </summary>
        private void Weibo_login_button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            save_password_checkbox.IsChecked = true;

            string url = "https://upass.example/third?platform=pc&type=weibo";
            CbasControl.SendActionAnywhere(25045, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.UserAction, null, new string[] { "微博登陆" });
            OpenWebWindow(url, "微博登陆", 759, 471);
        }

        private void Wechat_login_button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            String url = "https://upass.example/wechatlogin/wxScanLogin?platform=qh_client";
            // Unlike the QQ and Weibo buttons, this goes through the shared non-modal window under
            // login_key, which is sized here and then shown.
            var window = show_web_window(login_key, "微信登录", url);
            window.Width = 620;
            window.Height = 570;
            CbasControl.SendActionAnywhere(25035, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.UserAction, null, new string[] { "微信登录" });
            window.Show();
        }

        /// <summary>
        /// Same flow as the Weibo button: ticks save-password, sends the click event, then opens
        /// the page modally at 783 by 423.
        /// </summary>
        private void Qq_login_button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            save_password_checkbox.IsChecked = true;

            String url = "https://upass.example/third?platform=pc&type=qq";
            CbasControl.SendActionAnywhere(25061, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.UserAction, null, new string[] { "QQ登录" });
            OpenWebWindow(url, "QQ登录", 783, 423);
        }

        /// <summary>
        /// Opens the password recovery page in a modal web window at 800 by 700.
        /// </summary>
        private void forget_password_label_MouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            String url = "https://upass.example/lostpass/index/";
            OpenWebWindow(url, "忘记密码", 800, 700);
        }

        /// <summary>
        /// Login is enabled only when both the password and the user name hold a character other
        /// than whitespace.
        /// </summary>
        private void HandlePasswordChanged(object obj, EventArgs e)
        {
            string password = password_box.Text;
            string user_name = user_name_box.Text;
            login_button.LoginEnable =
                !string.IsNullOrWhiteSpace(password) &&
                !string.IsNullOrWhiteSpace(user_name);
        }

        /// <summary>
        /// Turning off save-password also turns off auto-login, so auto-login never stays on
        /// without a saved password.
        /// </summary>
        private void save_password_checkbox_Unchecked(object obj, EventArgs e)
        {
            auto_login_checkbox.IsChecked = false;
        }

        /// <summary>
        /// Attached to the auto-login box's Checked event: turning on auto-login forces
        /// save-password on.
        /// </summary>
        private void save_password_checkbox_checked(object obj, EventArgs e)
        {
            save_password_checkbox.IsChecked = true;
        }

        /// <summary>
        /// Runs on every change to the user name. An empty or whitespace name clears the password
        /// and disables login. Otherwise the first history record whose typed name matches exactly
        /// fills in its saved password and ticks save-password. A name with no saved password
        /// clears the password box, and that in turn triggers HandlePasswordChanged.
        /// </summary>
        private void HandleUserNameBoxTextChanged(object obj, EventArgs e)
        {
            string user_name = user_name_box.Text;
            if (string.IsNullOrWhiteSpace(user_name))
            {
                password_box.Text = "";
                login_button.LoginEnable = false;
            }
            else
            {
                // Deferred LINQ query. It is evaluated by Any and again by First in the next step.
                var cur_entry = from record in Ths.Sdk.NewProtocol.UserRecordHistory
                                where record.InputedUserName == user_name
                                select record;
                if (cur_entry == null)
                    return;
                UserRecord saved_record = cur_entry.Any() ? cur_entry.First() : null;
                if (saved_record != null && !string.IsNullOrEmpty(saved_record.SavedPassword))
                {
                    save_password_checkbox.IsChecked = true;

                    password_box.Text = saved_record.SavedPassword;
                }
                else
                {
                    password_box.Text = "";
                }
            }
        }

        /// <summary>
        /// Enter starts a normal account and password login. Repeated presses while a login runs
        /// are dropped by the lock at the start of DoLogin.
        /// </summary>
        public void KeyDownHandler(HotkeyEnum hotkeyEnum, object obj, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // 回车自动登录
                on_click_login_button();
            }
        }

        /// <summary>
        /// Runs once: it removes itself first. It then hooks AutoLogin to the host window's
        /// ContentRendered, loads the user history and network configuration, fills in the last
        /// active user, starts the proxy and shows the SMS window if requested.
        /// </summary>
        private void HandleLoaded(object obj, EventArgs e)
        {
            if (LogHelper.Quote.EnableDebugLog)
            {
                Hevo.BusinessModule.RuntimeMonitor.Current.OpenMonitorWindow();
            }
            Loaded -= HandleLoaded;
            // Auto-login waits for the window's first render rather than Loaded, so the form is on
            // screen before the loading state takes over.
            Window.GetWindow(this).ContentRendered += AutoLogin;
            try
            {
                // Loaded before the active user is read below, so GetActiveUser sees the imported
                // and migrated records.
                InitUserRecordHistory();


                if (!Directory.Exists(Ths.Sdk.NewProtocol.UserConfigFilePath))
                {
                    Directory.CreateDirectory(Ths.Sdk.NewProtocol.UserConfigFilePath);
                }

                // On first run the current network configuration is exported to the settings file.
                // Later runs import it from that file instead.
                if (!File.Exists(Ths.Sdk.NewProtocol.NetWorkSettingFilePath))
                {
                    NetworkManager.Current.ExportConfig().Save(Ths.Sdk.NewProtocol.NetWorkSettingFilePath);
                }
                else
                {
                    NetworkManager.Current.ImportConfig(XElement.Load(Ths.Sdk.NewProtocol.NetWorkSettingFilePath));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("LoginBoxWidget HanldeLoaded Error " + ex.ToString() + " ");
            }

            //  显示历史用户
            UserRecord user_record = Ths.Sdk.NewProtocol.UserRecordHistory.GetActiveUser();
            // Setting the name first fires HandleUserNameBoxTextChanged, which may already fill in
            // a password from the history. The saved password of the active record is then written
            // explicitly and save-password is ticked.
            if (user_record != null)
            {
                user_name_box.Text = user_record.InputedUserName;
                if (user_record.IsPasswordSaved)
                {
                    password_box.Text = user_record.SavedPassword;
                    save_password_checkbox.IsChecked = true;
                }

                // The expiry and the change-password prompt of the active user are stored in
                // LoginData. CreateUserRecord reads them later.
                LoginData.ExpireTimestamp = user_record.ExpireTimestamp;
                LoginData.ModifyPasswordCue = user_record.NeetPromptChangePassword;
                // Both the check box and AutoLoginFlag take the stored auto-login value. DoLogin
                // compares the two to see whether the user changed it before logging in.
                auto_login_checkbox.IsChecked = LoginManager.instance.GetAutoValue();
                AutoLoginFlag = LoginManager.instance.GetAutoValue();
            }
            ProxyInit();

            CommunitySmsLogin();
        }
        /// <summary>
        /// A one-time request to open the SMS login window, signalled by a marker file in the
        /// program directory.
        /// </summary>
        private void CommunitySmsLogin()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReLoginAndShowSmsLogin.txt");
            if (File.Exists(path))
            {
                // The marker is deleted before the window is shown. If deletion fails, the method
                // returns without showing it, so one marker file leads to at most one window.
                try
                {
                    File.Delete(path);
                }
                catch
                {
                    return;
                }

                //弹出登录窗口
                var window = show_web_window(login_key, SmsLoginStr, "https://upass.example/smslogin");
                window.HideCaptionBar();
                window.Width = 602;
                window.Height = 432;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.Show();
            }
        }

        /// <summary>
        /// 初始化历史登录信息
        /// </summary>
        private void InitUserRecordHistory()
        {
            // Reads the history from the MD5 path if it exists. Otherwise it migrates the older
            // file: OriginalInitUserHistory imports it, every non-empty saved password is
            // converted with ConvertSavePasswordToBase64Md5Encry, and the result is saved to the
            // MD5 path. Any exception is logged and the history stays as far as it got.
            try
            {
                if (!Directory.Exists(Ths.Sdk.NewProtocol.AppdataPath))
                {
                    Directory.CreateDirectory(Ths.Sdk.NewProtocol.AppdataPath);
                }

                if (File.Exists(Ths.Sdk.NewProtocol.UserHistoryMD5Path))
                {
                    // The file text passes through HevoHelper.D before it is parsed as XML.
                    // UserRecordHistory.ImportConfig then loads the records.
                    var xml = XElement.Parse(HevoHelper.D(File.ReadAllText(Ths.Sdk.NewProtocol.UserHistoryMD5Path)));
                    Ths.Sdk.NewProtocol.UserRecordHistory.ImportConfig(xml);
                }
                else
                {
                    //加载原始的历史数据
                    OriginalInitUserHistory();
                    //转换保存的密码
                    Ths.Sdk.NewProtocol.UserRecordHistory.ForEach(userRecord =>
                    {
                        if (!string.IsNullOrEmpty(userRecord.SavedPassword))
                        {
                            userRecord.SavedPassword = userRecord.SavedPassword.ConvertSavePasswordToBase64Md5Encry();
                        }
                    });
                    //保存新的数据
                    Ths.Sdk.NewProtocol.UserRecordHistory.Save(Ths.Sdk.NewProtocol.UserHistoryMD5Path);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("LoginBoxWidget HandleLoaded Error " + ex.Message);
            }
        }

        /// <summary>
        /// Imports the old history file, saves it to the MD5 path and deletes the old file. Later
        /// calls then find the MD5 file and skip the migration.
        /// </summary>
        private void OriginalInitUserHistory()
        {
            if (File.Exists(Ths.Sdk.NewProtocol.UserHistoryPath))
            {
                var xml = XElement.Parse(HevoHelper.D(File.ReadAllText(Ths.Sdk.NewProtocol.UserHistoryPath)));
                Ths.Sdk.NewProtocol.UserRecordHistory.ImportConfig(xml);
                Ths.Sdk.NewProtocol.UserRecordHistory.Save(Ths.Sdk.NewProtocol.UserHistoryMD5Path);
                File.Delete(Ths.Sdk.NewProtocol.UserHistoryPath);
            }
        }

        /// <summary>
        /// Creates the proxy provider from the network manager and applies its global HTTP proxy.
        /// This runs after the network settings are imported in HandleLoaded.
        /// </summary>
        private void ProxyInit()
        {
            NetworkManager.Current.CreateProxyProvider();
            ProxyProvider.Current.HttpGlobalProxy();
        }

        /// <summary>
        /// One-shot handler on the host window's first ContentRendered. It logs in only when the
        /// auto-login box was ticked from the stored setting in HandleLoaded.
        /// </summary>
        private void AutoLogin(object obj, EventArgs e)
        {
            (obj as Window).ContentRendered -= AutoLogin;
            if (auto_login_checkbox.IsChecked.Value)
            {
                on_click_login_button();
            }
        }

        /// <summary>
        /// Tears the widget down on unload. It detaches from a HevoWindow parent, clears the
        /// children, drops the progress bar and the shared status process, and removes most of the
        /// handlers attached in Init.
        /// </summary>
        private void UnLoadedHandled(object obj, RoutedEventArgs e)
        {
            // Parent is checked as a HevoWindow. For any other parent, the content is left in
            // place.
            var window = Parent as HevoWindow;
            if (window != null)
            {
                window.Content = null;
            }

            Children.Clear();
            process = null;
            //清理引用
            LoginStatus.Process.OutPut -= Process_OutPut;
            // Sets the shared LoginStatus.Process to null. HandleHqRequest checks for this and
            // stops early if a connection result arrives after unload.
            LoginStatus.Process = null;
            login_button.login.MouseLeftButtonDown -= OnHandleClickLoginButton;
            login_button.qrCode.MouseLeftButtonDown -= OnHandleClickLoginButtonQtCode;
            login_button.CancelArea.PreviewMouseLeftButtonDown -= OnHandleClickLoginButtonCancel;
            password_box.PassWord.tb_main.PasswordChanged -= HandlePasswordChanged;
            user_name_box.TextBox.TxtMain.TextChanged -= HandleUserNameBoxTextChanged;
            save_password_checkbox.Unchecked -= save_password_checkbox_Unchecked;
            auto_login_checkbox.Checked -= save_password_checkbox_checked;
            sms_login_button.MouseLeftButtonDown -= sms_login_button_handle_down;
            free_register_link.MouseLeftButtonDown -= free_register_link_handle_down;
            forget_password_label.MouseLeftButtonDown -= forget_password_label_MouseLeftButtonDown;
            _qqLoginButton.MouseLeftButtonDown -= Qq_login_button_MouseLeftButtonDown;
            _wechatLoginButton.MouseLeftButtonDown -= Wechat_login_button_MouseLeftButtonDown;
            _weiboLoginButton.MouseLeftButtonDown -= Weibo_login_button_MouseLeftButtonDown;
            if (window != null)
            {
                window.Content = null;
            }
            // The other-login buttons are removed from their grid. sms_login_button and
            // free_register_link are then set to null below.
            other_login_ways_grid.Children.Clear();
            Unloaded -= UnLoadedHandled;
            sms_login_button = null;
            free_register_link = null;
        }

        /// <summary>
        /// Switches to the loading view. The login button shows cancel, the error, the tool links
        /// and the other-login buttons are hidden, the input area is collapsed and the loading area
        /// shown, and the cursor shows that work is in progress.
        /// </summary>
        private void BeforeLogin()
        {
            login_button.SwitchToCancel();
            error_dock.Visibility = Visibility.Hidden;
            other_login_ways_grid.Visibility = Visibility.Hidden;
            tool_dock.Visibility = Visibility.Hidden;
            dock_loading_area.Visibility = Visibility.Visible;
            dock_input_area.Visibility = Visibility.Collapsed;
            // Passes two pairs to LoadingProcess.Processing: Math.Floor(187.5) = 187 with 500, and
            // 250 with 60000.
            process.Processing(new Dictionary<double, double>
            {
                {Math.Floor(187.5),500},
                {Math.Floor(250d),1000 * 60},
            });
            Cursor = System.Windows.Input.Cursors.AppStarting;
        }

        /// <summary>
        /// Rolls back BeforeLogin: shows the error strip and the input form again, restores the
        /// button, hides loading and resets the progress bar if the widget is still loaded. Callers
        /// restore the cursor and release the login lock themselves.
        /// </summary>
        private void LoginFailed()
        {
            error_dock.Visibility = Visibility.Visible;
            login_button.SwitchToNormal();
            other_login_ways_grid.Visibility = Visibility.Visible;
            tool_dock.Visibility = Visibility.Visible;
            dock_loading_area.Visibility = Visibility.Collapsed;
            dock_input_area.Visibility = Visibility.Visible;
            if (process != null)
            {
                process.Reset();
            }
        }

        /// <summary>
        /// Entry point for password logins from the button, Enter, auto-login and web callbacks. It
        /// sets the AuthCenter salt flags, builds a record from the boxes and passes it to DoLogin.
        /// With isAccountPasswordLogin false, salting is turned off and DoLogin does not decode the
        /// password.
        /// </summary>
        public async void on_click_login_button(bool is_third_login = false, bool isAccountPasswordLogin = true)
        {
            AuthCenter.IsNeedSalt = true;
            AuthCenter.IsNeedConfirmAuthType = false;
            UserRecord user_record;
            // A password shorter than 32 characters is treated as typed and salted. A longer one
            // may be a value restored from the history, so its salt and confirm-auth flags are
            // taken from the matching record if that record has a saved password.
            if (isAccountPasswordLogin)
            {
                //SA加密密码初始长度为32
                if (password_box.Text.Length < 32)
                {
                    AuthCenter.IsNeedSalt = true;
                }
                else
                {
                    UserRecord savedRecord = Ths.Sdk.NewProtocol.UserRecordHistory.FindUserhistoryRecord(user_name_box.Text);
                    if (savedRecord != null && !string.IsNullOrEmpty(savedRecord.SavedPassword))
                    {
                        AuthCenter.IsNeedConfirmAuthType = savedRecord.IsNeedConfirmAuthType;
                        AuthCenter.IsNeedSalt = savedRecord.IsSaltAuth;
                    }
                }
            }
            else
            {
                AuthCenter.IsNeedSalt = false;
            }
            // LoginData supplies the change-password prompt flag and the expiry from HandleLoaded.
            // CreateUserRecord may blank the expiry.
            user_record = CreateUserRecord(LoginData.ModifyPasswordCue, LoginData.ExpireTimestamp, is_third_login);
            if (user_record == null) return;
            await DoLogin(user_record, LogingCts.Token, isAccountPasswordLogin);
        }

        /// <summary>
        /// Mouse click on the login button. It uses the default password login path.
        /// </summary>
        public void OnHandleClickLoginButton(object obj, MouseButtonEventArgs e)
        {
            on_click_login_button();
        }

        /// <summary>
        /// Opens the SMS login page in the shared login_key window, without a caption bar and at
        /// 602 by 432. It sends the click event and then shows the window.
        /// </summary>
        public void sms_login_button_handle_down(object obj, MouseButtonEventArgs e)
        {
            var window = show_web_window(login_key, SmsLoginStr, "https://upass.example/smslogin");
            window.HideCaptionBar();
            window.Width = 602;
            window.Height = 432;
            CbasControl.SendActionAnywhere(25069, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.UserAction, null, new string[] { "短信验证登录" });

            window.Show();
        }

        /// <summary>
        /// Opens the scan login page in the same shared window at the same size. Handled is set so
        /// the click does not also reach the login button that contains the QR area.
        /// </summary>
        public void OnHandleClickLoginButtonQtCode(object obj, MouseButtonEventArgs e)
        {
            var window = show_web_window(login_key, ScanLoginStr, "https://upass.example/scan");
            window.HideCaptionBar();
            window.Width = 602;
            window.Height = 432;
            CbasControl.SendActionAnywhere(25041, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.UserAction, null, new string[] { "二维码登录" });
            window.Show();
            e.Handled = true;
        }

        /// <summary>
        /// Fills the registration address with the current Qsid and new Version().ToString(). A
        /// default System.Version formats as "0.0", so that is the version value sent.
        /// </summary>
        public void free_register_link_handle_down(object obj, MouseButtonEventArgs e)
        {
            var url = @"https://upass.example/register?act=enter_client&guid=&qsid={0}&autoreg=0&version={1}&product=S01&ruserid=&source=";
            Version version = new Version();
            url = string.Format(url, Hevo.Core.Operations.Qsid.Current, version.ToString());
            OpenWebWindow(url, "新用户注册", 635, 470);
        }
        /// <summary>
        /// Cancelling a running login does not roll the UI back. It cancels the token, turns off
        /// stored auto-login so the next start does not log in again by itself, closes the start
        /// mutex and restarts the application, then shuts this instance down.
        /// </summary>
        public void OnHandleClickLoginButtonCancel(object obj, MouseButtonEventArgs e)
        {
            LogingCts.Cancel();
            LoginManager.instance.SetAutoValue(false);
            FutureProProduct.exeStartMutex.Close();
            System.Windows.Forms.Application.Restart();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Builds the record passed to DoLogin from the boxes and check boxes. The expiry is
        /// blanked unless this is a new login or the saved password is still valid for
        /// LoginData.ExpireTimestamp. The typed password is converted with
        /// ConvertInPutPasswordToMd5Encry against the history.
        /// </summary>
        private UserRecord CreateUserRecord(bool is_passwd_unchanged, string expire_timestamp, bool is_third_login = false)
        {
            if (!LoginData.IsNewLogin && !LoginData.IsSavedPassword(LoginData.ExpireTimestamp))
            {
                expire_timestamp = "";
            }

            string pwd = password_box.Text.ConvertInPutPasswordToMd5Encry(user_name_box.Text, Ths.Sdk.NewProtocol.UserRecordHistory);

            return new UserRecord(
                    user_name_box.Text,
                    pwd,
                    save_password_checkbox.IsChecked == true,
                    is_third_login,
                    is_passwd_unchanged,
                    expire_timestamp, AuthCenter.IsNeedSalt);
        }

        /// <summary>
        /// Main login sequence. It takes a process-wide lock, shows the loading view,
        /// authenticates, runs the risk check and validates the token. It then sets up the user,
        /// saves the history, starts the data-center connection in the background and raises
        /// LoginSuccess. Every failure path before the connection starts shows an error, calls
        /// LoginFailed, restores the cursor and releases the lock.
        /// </summary>
        private async Task DoLogin(UserRecord userRecord, CancellationToken globalToken, bool isPasswordConvert = true)
        {
            // Only one login can run at a time. If the lock is already 1, this call returns
            // without touching the UI. The lock is released through LoginStatus.ResetLocker on
            // each failure or cancel path, and in HandleHqRequest.
            if (Interlocked.Exchange(ref LoginStatus.LoginingLocker, 1) != 0)
            {
                return;
            }

            Hevo.Util.APMImport.APMInit("", userRecord.InputedUserName, "");
            Hevo.Util.APMQuoteLogin.MarkLoginStep(QuoteLoginStep.login_click, "", "", "");
            BeforeLogin();
            // The proxy provider is created again before authenticating, so the auth request sees
            // the current network settings.
            NetworkManager.Current.CreateProxyProvider();



            // The internal-LAN flag is true only when the Debug/InternalLan element's enable
            // attribute is exactly "true".
            Ths.Sdk.NewProtocol.IsInternalLan = Ths.Sdk.NewProtocol.DataCenter.ConfigXml.Element("Debug").Element("InternalLan").Attribute("enable").Value == "true" ? true : false;
            //处理最简单的快捷登陆
            string actual_password = userRecord.SavedPassword;
            UserRecord historyRecord = Ths.Sdk.NewProtocol.UserRecordHistory.FindUserhistoryRecord(userRecord.InputedUserName);

            // If the password equals the saved password stored under the same name, it is the
            // Base64 form kept by this method and is decoded back to ASCII. For example, a saved
            // "YWJj" becomes "abc". A typed password that differs from the stored value is used as
            // it is.
            if (isPasswordConvert && historyRecord != null && historyRecord.SavedPassword.Equals(actual_password))
            {
                byte[] data = Convert.FromBase64String(actual_password);
                actual_password = Encoding.ASCII.GetString(data);
            }

            // The widget properties and the shared NewProtocol fields both take the credentials.
            // AuthCenter.AuthAsync then reads them from NewProtocol.
            Password = actual_password;
            Ths.Sdk.NewProtocol.Password = actual_password;
            UserName = userRecord.InputedUserName;
            Ths.Sdk.NewProtocol.UserName = userRecord.InputedUserName;
            CbasControl.SendActionAnywhere(25079, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.UserAction, null, new string[] { "登录点击", "性能" });


            Ths.Sdk.NewProtocol.CurrentToken = await AuthCenter.AuthAsync(Ths.Sdk.NewProtocol.UserName, Ths.Sdk.NewProtocol.Password);

            // Error code -10510 opens the risk dialog. A refusal already resets the UI and the
            // lock there, so this method just returns. On success the passport is refreshed, and
            // if the refresh fails the token becomes null and is reported below.
            if (!await HandleRiskVerification())
            {
                return;
            }
            Hevo.Util.APMQuoteLogin.MarkLoginStep(QuoteLoginStep.auth_done, "", "", "");

            // No token means authentication did not complete. It is reported as code -100.
            if (Ths.Sdk.NewProtocol.CurrentToken == null)
            {
                ShowErrorMsgWindow(-100, "认证中心连接失败");
                login_button.LoginEnable = true;

                LoginFailed();
                Cursor = System.Windows.Input.Cursors.Arrow;
                LoginStatus.ResetLocker();
                Hevo.Util.APMQuoteLogin.QuoteLoginFailed(Ths.Sdk.NewProtocol.UserName, "authentication", "-100", "authentication center connect failed", TraceIDControl.instance.GetV2Ip());
                return;
            }

            // A token with any bad part is rejected. The first bad part in the order public key,
            // info, passport supplies the error code and message. If none of them carries one,
            // -100 and the default message are used.
            if (Ths.Sdk.NewProtocol.CurrentToken.AuthPublicKey.IsBad || Ths.Sdk.NewProtocol.CurrentToken.Info.IsBad || Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsBad)
            {
                int errorcode = -100;
                string errormessage = "未知错误";
                if (Ths.Sdk.NewProtocol.CurrentToken.AuthPublicKey.IsBad)
                {
                    errorcode = Ths.Sdk.NewProtocol.CurrentToken.AuthPublicKey.ErrorCode;
                    errormessage = Ths.Sdk.NewProtocol.CurrentToken.AuthPublicKey.ErrorMessage;
                }
                else if (Ths.Sdk.NewProtocol.CurrentToken.Info.IsBad)
                {
                    errorcode = Ths.Sdk.NewProtocol.CurrentToken.Info.ErrorCode;
                    errormessage = Ths.Sdk.NewProtocol.CurrentToken.Info.ErrorMessage;
                }
                else if (Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.IsBad)
                {
                    errorcode = Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.ErrorCode;
                    errormessage = Ths.Sdk.NewProtocol.CurrentToken.AuthPassport.ErrorMessage;
                }
                ShowErrorMsgWindow(errorcode, errormessage);

                login_button.LoginEnable = true;

                LoginFailed();
                Cursor = System.Windows.Input.Cursors.Arrow;
                LoginStatus.ResetLocker();
                Hevo.Util.APMQuoteLogin.QuoteLoginFailed(Ths.Sdk.NewProtocol.UserName, "NewProtocol.CurrentToken", errorcode.ToString(), errormessage, TraceIDControl.instance.GetV2Ip());
                return;
            }

            // From here the token is known to be good, so its user id, input name and account set
            // up the current user and the monitoring context.
            InnerUser.Init(Ths.Sdk.NewProtocol.CurrentToken.Info.UserID, Ths.Sdk.NewProtocol.CurrentToken.Info.InputUserName, Ths.Sdk.NewProtocol.CurrentToken.Info.Account);
            Hevo.Util.APMImport.APMInit(Ths.Sdk.NewProtocol.CurrentToken.Info.UserID, Ths.Sdk.NewProtocol.CurrentToken.Info.InputUserName, Ths.Sdk.NewProtocol.CurrentToken.Info.Account);

            // The stored auto-login setting is written only for non-guest users, and only when the
            // check box differs from the value loaded at start.
            if (!userRecord.IsGuest())
            {
                if (AutoLoginFlag != auto_login_checkbox.IsChecked.Value)
                {
                    LoginManager.instance.SetAutoValue((bool)auto_login_checkbox.IsChecked);
                }
            }
            //用户详情
            Ths.Sdk.NewProtocol.DataCenter.UserToken = Ths.Sdk.NewProtocol.CurrentToken;
            userRecord.Token = Ths.Sdk.NewProtocol.CurrentToken;
            //保存用户历史记录
            if (!userRecord.IsPasswordSaved)
            {
                // A record without save-password stores an empty password. Otherwise the actual
                // password is stored as ASCII bytes in Base64, for example "abc" as "YWJj", along
                // with the salt flag used. The decode step above reverses this on the next login.
                userRecord.SavedPassword = string.Empty;
            }
            else
            {
                byte[] data = Encoding.ASCII.GetBytes(actual_password);
                userRecord.SavedPassword = Convert.ToBase64String(data);
                userRecord.IsSaltAuth = AuthCenter.IsNeedSalt;
            }
            // The record becomes the active user and is saved to the MD5 history file before the
            // connection starts. A later cancel does not undo this.
            Ths.Sdk.NewProtocol.UserRecordHistory.SetActiveUser(userRecord);
            Ths.Sdk.NewProtocol.UserRecordHistory.Save(Ths.Sdk.NewProtocol.UserHistoryMD5Path);
            // If cancel was requested during authentication, the method stops here after releasing
            // the lock. The UI is not rolled back, because cancelling restarts the application.
            if (globalToken.IsCancellationRequested)
            {
                LoginStatus.ResetLocker();
                Hevo.Util.APMQuoteLogin.QuoteLoginFailed(Ths.Sdk.NewProtocol.UserName, "IsCancellationRequested", "", "global_token.IsCancellationRequested", TraceIDControl.instance.GetV2Ip());
                return;
            }

            LoginStatus.Process.Write("认证成功,正在连接服务器...");


            Hevo.Util.APMQuoteLogin.MarkLoginStep(QuoteLoginStep.start_connect_hq_server_connect_hq_server_create, "", "", "");
            // StartNew with an async lambda gives a task whose result is the inner TryStartAsync
            // task. The continuation and the LoginSuccess handler both work with this outer task.
            Task<Task<bool>> hq_start_task = Task.Factory.StartNew(async () =>
            {
                return await Ths.Sdk.NewProtocol.DataCenter.TryStartAsync();
            }, TaskCreationOptions.PreferFairness);
            bool is_ok = true;
            // When the start task finishes, control goes back to the UI thread. There the inner
            // task is awaited and its result passed to HandleHqRequest, so the success or failure
            // UI is applied on the dispatcher.
            hq_start_task.ContinueWith(t =>
            {
                Dispatcher.Invoke(new Action(async () =>
                {
                    is_ok = await t.Result;
                    HandleHqRequest(is_ok, globalToken);
                }));
            }, TaskContinuationOptions.RunContinuationsAsynchronously);

            // LoginSuccess receives the widget's cancel token and the connection task. Its handler
            // may wait on the connection task itself. Success is recorded for monitoring once the
            // handler's task completes.
            await LoginSuccess(LogingCts.Token, hq_start_task, null);
            Hevo.Util.APMQuoteLogin.QuoteLoginSuccess(Ths.Sdk.NewProtocol.CurrentToken.Info.UserID, Ths.Sdk.NewProtocol.CurrentToken.Info.InputUserName, Ths.Sdk.NewProtocol.CurrentToken.Info.Account);
        }

        /// <summary>
        /// Handles the data-center start result. A failure reports "server connect failed" as -100
        /// and rolls back like an auth failure. Success disables the button, updates the status,
        /// completes the progress bar, notifies DataService, applies any pending reduce-level
        /// auto-login value, starts session monitoring and releases the lock.
        /// </summary>
        private void HandleHqRequest(bool is_ok, CancellationToken globalToken)
        {
            if (!is_ok)
            {
                ShowErrorMsgWindow(-100, "服务连接失败");

                login_button.LoginEnable = true;

                LoginFailed();
                Cursor = System.Windows.Input.Cursors.Arrow;
                LoginStatus.ResetLocker();
                Hevo.Util.APMQuoteLogin.QuoteLoginFailed(Ths.Sdk.NewProtocol.UserName, "ServerConnectFailed", "-100", "server connect failed", TraceIDControl.instance.GetV2Ip());
                return;
            }
            // From here the login is treated as successful, so the button stays disabled.
            login_button.IsEnabled = false;

            // UnLoadedHandled sets the shared process and the progress bar to null. If the widget
            // has already been unloaded, the remaining steps are skipped.
            if (LoginStatus.Process == null)
            {
                return;
            }
            LoginStatus.Process.Write("连接成功,正在加载中...");

            if (process == null)
            {
                return;
            }
            process.Completed(0);
            DataService.OnLoginOK(globalToken);

            // If a reduce-level record exists, its auto-login value replaces the stored setting
            // and the record is deleted, so it is applied once.
            RightDown reduceLevel = RightDownManager.Instance.GetReduceLevel();
            if (reduceLevel != null)
            {
                LoginManager.instance.SetAutoValue(reduceLevel.isAutoLogin);

                RightDownManager.Instance.DeleteReduceLevel();
            }
            Ths.Sdk.NewProtocol.DataCenter.StartSessionMonitor();
            // The lock is released last, after session monitoring has started.
            LoginStatus.ResetLocker();
        }

        /// <summary>
        /// 登录错误码为 -10510 时执行登录风控流程。
        /// 
        /// 返回值：
        /// 如果返回 false 说明登录失败
        /// </summary>
        private async Task<bool> HandleRiskVerification()
        {
            // A null token is left for DoLogin to report as an auth connection failure. It returns
            // true so that check is reached.
            if (Ths.Sdk.NewProtocol.CurrentToken == null)
            {
                return true;
            }

            if (Ths.Sdk.NewProtocol.CurrentToken.Info.ErrorCode == -10510)
            {
                // The risk dialog is owned by the parent HevoWindow. If the parent is any other
                // type, the owner passed is null.
                var dialog = new LoginRiskCefWindow(Parent as HevoWindow);
                // Anything other than an explicit true result, including closing the dialog,
                // counts as a refused check. The UI is rolled back and the lock released here.
                if (dialog.ShowDialog() != true)
                {
                    login_button.LoginEnable = true;
                    LoginFailed();
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    LoginStatus.ResetLocker();
                    return false;
                }
                else
                {
                    // 获取最新的 AuthPassport 信息
                    await GetAuthPassportAsync();
                }
            }

            return true;
        }

        /// <summary>
        /// 风控验证通过后重新获取 AuthPassport 信息。
        /// </summary>
        private async Task GetAuthPassportAsync()
        {
            // Called only after the risk check passes. If the token became null in the meantime,
            // nothing is fetched.
            if (Ths.Sdk.NewProtocol.CurrentToken == null)
                return;

            var passport = await AuthCenter.GetAuthPassportAsync(Ths.Sdk.NewProtocol.CurrentToken.Info);

            // A failed refresh sets CurrentToken to null. DoLogin then reports it as an auth
            // connection failure instead of continuing with the old passport.
            if (passport == null)
            {
                LogHelper.Quote.LogError("GetAuthPassportAsync return Error");
                Ths.Sdk.NewProtocol.CurrentToken = null;
                return;
            }
            Ths.Sdk.NewProtocol.CurrentToken.AuthPassport = passport;
        }

        /// <summary>
        /// Status messages arrive as the event sender. Anything that is not a string is ignored.
        /// </summary>
        private void Process_OutPut(object sender, EventArgs e)
        {
            string text = sender as string;
            if (text != null)
            {
                loginStatusLabel.Text = text;
            }
        }

        /// <summary>
        /// Handles messages from embedded web pages. A successful registration fills in the name
        /// and password, and a new login also sets save-password from whether the saved password is
        /// still valid. A registration that asks to log in closes the modal window. The two login
        /// types start a login without password decoding, marking it as third-party in the last
        /// case.
        /// </summary>
        public void OnWebCall(string type, object params1, object params2)
        {
            if (type == "free_reg_success")
            {
                // 免费用户注册成功 - 自动显示 密码登录的界面
                user_name_box.Text = params1.ToString();
                password_box.Text = params2.ToString();
            }
            else if (type == "new_login_success")
            {
                user_name_box.Text = params1.ToString();
                password_box.Text = params2.ToString();
                if (LoginData.IsSavedPassword(LoginData.ExpireTimestamp))
                {
                    save_password_checkbox.IsChecked = true;
                }
                else
                {
                    save_password_checkbox.IsChecked = false;
                }
            }
            else if (type == "free_reg_success_and_login")
            {
                // Closes the window opened by OpenWebWindow. Its ShowDialog then returns and its
                // browser is released.
                if (_webWindow != null)
                    _webWindow.Close();
            }
            else if (type == "login_uesr_reg_success_and_login")
            {
                // Setting false for isAccountPasswordLogin turns off salting and password decoding
                // in DoLogin.
                on_click_login_button(false, false);
            }
            else if (type == "third_login_uesr_reg_success_and_login")
            {
                if (_webWindow != null)
                {
                    // Sets a true dialog result on the modal third-party window before closing it.
                    // The third-party login is then started with is_third_login true.
                    _webWindow.DialogResult = true;
                    _webWindow.Close();
                }
                on_click_login_button(true, false);
            }
        }

        //新建窗口打开URL
        public void OpenWebWindow(string url, string title, int width, int height)
        {
            // Each call builds a new window and browser. Both fields point at it, so OnWebCall and
            // the Closed handler act on the current window.
            _newWebWindow = null; _webWindow = null;
            _newWebWindow = new Window();
            if (!_newWebWindow.IsVisible)
                _newWebWindow.Owner = Window.GetWindow(this);
            _newWebWindow.Width = width;
            _newWebWindow.Height = height;
            _newWebWindow.Title = title;
            // The browser is created for the dispatch type used after registration succeeds on the
            // login screen. Its callbacks reach OnWebCall while the dialog is open.
            Hevo.CompositeControl.WebIntegration.CefWPFBrowser cefWPFBrowser = new Hevo.CompositeControl.WebIntegration.CefWPFBrowser(new DispatchType[] { DispatchType.登录界面注册用户成功后登录 });
            cefWPFBrowser.Url = url;
            _newWebWindow.Content = cefWPFBrowser;
            _webWindow = _newWebWindow;
            cefWPFBrowser.WebControlCallEvent += OnWebCall;
            _newWebWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Blocks until the page or the user closes the window. After that the callback is
            // detached, NewWebWindow_Closed is attached to dispose the browser, and Close is
            // called.
            _newWebWindow.ShowDialog();
            cefWPFBrowser.WebControlCallEvent -= OnWebCall;
            _newWebWindow.Closed += NewWebWindow_Closed;
            _newWebWindow.Close();
        }

        /// <summary>
        /// Removes itself and disposes the CEF browser held as the window's content.
        /// </summary>
        private void NewWebWindow_Closed(object sender, EventArgs e)
        {
            _newWebWindow.Closed -= NewWebWindow_Closed;
            ((CefWPFBrowser)_newWebWindow.Content).CefDisposed();
        }

        /// <summary>
        /// 显示登录错误的提示弹窗
        /// </summary>
        /// <param name="code">错误码</param>
        /// <param name="message">错误信息</param>
        private void ShowErrorMsgWindow(int code, string message)
        {
            LoginMessageWindow msgWindow = MakeLoginWindow(message, "DrawingGroup.Login.Error.Big", "登录错误提示", false, false);

            // error_code
            var errorCode = new TextBlock()
            {
                Text = string.Format("错误码: 0x{0:X8}", code),
                Margin = new Thickness(0, 2, 0, 0)
            };
            // The code is shown as eight hex digits of its 32-bit value. For example, -100 appears
            // as 0xFFFFFF9C.
            errorCode.SetFontSizeKey("FontSize.Small");
            msgWindow.text_dock_panel.Children.Add(errorCode);

            // tip
            var tip = new DockPanel()
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 12, 0, 0)
            };

            // click to see solution
            TextBlock ctSolution = new TextBlock
            {
                Text = "查看解决方法"
            };
            // Both links open pages in the external browser, using addresses from HttpManager for
            // the solution and contact types.
            ctSolution.MouseLeftButtonDown += (sender, e) =>
            {
                ExplorerHelper.OpenHttp(HttpManager.GetReplaceUrl(UrlType.client_solution));
            };
            ctSolution.Hover();
            // contact us
            TextBlock contactUs = new TextBlock
            {
                Text = "联系我们"
            };
            contactUs.MouseLeftButtonDown += (sender, e) =>
            {
                ExplorerHelper.OpenHttp(HttpManager.GetReplaceUrl(UrlType.client_contact));
            };
            contactUs.Hover();
            contactUs.SetForegroundKey("BaseBrush.Main");

            ctSolution.SetForegroundKey("Checkbox.Static.Fore");
            tip.AddChild(ctSolution, Dock.Left);
            tip.AddChild(contactUs, Dock.Right);
            Line line = new Line()
            {
                X1 = 0,
                X2 = 0,
                Y1 = 0,
                Y2 = 11,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(13, 0, 13, 0)
            };
            line.SetResourceReference(Line.StrokeProperty, "Checkbox.Static.Border");
            tip.AddChild(line, Dock.Left);
            msgWindow.text_dock_panel.Children.Add(tip);
            // Modal, so the caller's rollback runs only after the user closes the error window.
            msgWindow.ShowDialog();
        }

        /// <summary>
        /// Message window owned by the login box's window, sized to its content with a minimum of
        /// 320 by 155. It shares the login style resources. The caption is styled on Loaded, and an
        /// OK button that sets a true DialogResult is added only when showOk is set.
        /// </summary>
        public LoginMessageWindow MakeLoginWindow(string message, string picKey, string title, bool showOk = true, bool showCancel = false)
        {
            LoginMessageWindow window = new LoginMessageWindow(message, picKey, "")
            {
                Title = "提示",
                Owner = Window.GetWindow(this),
                MinWidth = 320,
                MinHeight = 155,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize
            };
            window.SetForegroundKey("BaseBrush.TextHighLight");
            window.Padding = ThickNessHelper.zero;
            window.EnableDragging();
            window.Resources = Resources;
            window.SetBorderBrushKey("BaseBrush.TextHighLight");
            // Caption bar parts are set up only once the window has loaded, so the styling and
            // title are applied then.
            window.Loaded += (sender, o) =>
            {
                window.CaptionBar.Title.SetForegroundKey("BaseBrush.TextHighLight");
                window.CaptionBar.SetForegroundKey("BaseBrush.TextHighLight");
                window.CaptionBar.SetBackgroundKey("BaseBrush.Background");
                window.CaptionBar.SetBorderBrushKey("BaseBrush.CaptionBar.Border");
                window.SetTitleContent(title);
                window.MinimizeButton.Visibility = Visibility.Collapsed;
                window.MaximizeButton.Visibility = Visibility.Collapsed;
            };
            if (showOk)
            {
                var ok = new OkButton("LoginBox.DialogOK");
                window.button_dock.LastChildFill = false;
                window.button_dock.AddChild(ok, Dock.Right);
                ok.Click += (sender, e) =>
                {
                    window.DialogResult = true;
                };
            }

            return window;
        }
        /// <summary>
        /// The web window of <paramref name="key"/> (one at a time) showing <paramref name="url"/>;
        /// what the page reports back reaches <see cref="OnWebCall"/>. The caller sizes and shows it.
        /// </summary>
        public HevoWindow show_web_window(string key, string title, string url)
        {
            // All callers in this widget use login_key, so SMS, scan and WeChat share one window.
            // A later request retargets the open window to the new URL and title.
            var window = GetWebWindow(Window.GetWindow(this) as HevoWindow, key, title, DispatchType.登录界面注册用户成功后登录);
            var browser = (CefWPFBrowser)window.Content;
            // The handler is removed before it is added, so a reused window does not call
            // OnWebCall twice per message.
            browser.WebControlCallEvent -= pp;
            browser.WebControlCallEvent += pp;
            browser.Url = url;
            return window;
        }

        /// <summary>
        /// Returns the loaded window under Key, with its caption set to the new title. Otherwise it
        /// creates a window holding a white CEF browser, owned by mainWindow and closable with
        /// Escape, and registers it under Key. The caller sets the size and shows it.
        /// </summary>
        public HevoWindow GetWebWindow(HevoWindow mainWindow, string Key, string title, params DispatchType[] dispatch_list)
        {
            HevoWindow new_hevowindow = null;
            // An entry whose window is not loaded yet or any more is replaced with a new window,
            // not reused.
            if (webWindows.TryGetValue(Key, out new_hevowindow) && new_hevowindow.IsLoaded)
            {
                new_hevowindow.CaptionBar.SetContent(title);
                return new_hevowindow;
            }

            // The window's Name is the key. The Closed handler uses it to remove the right entry
            // from webWindows.
            new_hevowindow = new HevoWindow(true, false) { Name = Key };

            new_hevowindow.Loaded += (sender, e) =>
            {
                new_hevowindow.CaptionBar.SetContent(title);
            };
            new_hevowindow.EnableEscapeQuit();

            var wentry = new CefWPFBrowser(dispatch_list);
            wentry.Background = Brushes.White;
            new_hevowindow.Content = wentry;
            new_hevowindow.EnableDragging();
            new_hevowindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            new_hevowindow.Owner = mainWindow;

            webWindows[Key] = new_hevowindow;
            // On close, the owner is brought back to the front, the browser is disposed and the
            // entry is removed. The next request for the key then builds a new window.
            new_hevowindow.Closed += (sender3, e3) =>
            {
                var window = sender3 as HevoWindow;
                var owner = window.Owner;
                if (owner != null)
                {
                    owner.Activate();
                }

                (window.Content as CefWPFBrowser)?.CefDisposed();

                webWindows.Remove(window.Name);
            };
            return new_hevowindow;
        }

        /// <summary>
        /// True once the login cancel area has been clicked, since that is the only place the token
        /// source is cancelled.
        /// </summary>
        public bool IsCancelling()
        {
            return LogingCts.IsCancellationRequested;
        }
    }
}
