/*
 * Shows a warning panel with an icon, a message naming the detected file path, and two buttons for
 * the user's choice. The buttons close the hosting window with DialogResult true or false, and the
 * left one first opens a download page in the default handler. MakeNotifyWindow builds a window
 * with no close button to host such content, so the user can only leave through one of the two
 * buttons. The box must sit in a window when a button is clicked, since each handler finds its
 * window with Window.GetWindow.
 */
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.Theming;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Product.FuturePro
{
    public class VerifyNotifyBox : Border
    {
        /// <summary>
        /// Both buttons use the same width and margin so they line up in the bottom bar.
        /// </summary>
        public Button LeftButton = new Button { Width = 100, Margin = new Thickness(10, 3, 0, 3) };
        public Button RightButton = new Button { Width = 100, Margin = new Thickness(10, 3, 0, 3) };
        public DockPanel MainPanel = new DockPanel { LastChildFill = false, Margin = new Thickness(20, 10, 20, 0) };
        public DockPanel BottomButtonPanel = new DockPanel { LastChildFill = false, Margin = new Thickness(5, 0, 5, 0) };
        public Label MessageTitle = new Label { Width = 550, FontSize = 15 };
        public Label ImageLabel = new Label { Width = 60, Height = 60, Margin = new Thickness(0, 0, 20, 0), Padding = ThickNessHelper.zero };

        public VerifyNotifyBox(string path)
        {
            LeftButton.Content = "前往下载";
            LeftButton.SetForegroundKey(BrushKeys.C1);
            LeftButton.SetBackgroundKey(BrushKeys.T3);
            RightButton.Content = "继续使用";
            RightButton.SetForegroundKey(BrushKeys.C1);
            RightButton.SetBackgroundKey(BrushKeys.F2);
            MessageTitle.SetForegroundKey(BrushKeys.C1);
            {
                var MessageGrid = new Grid { Margin = new Thickness(20, 10, 20, 0)};
                // Two auto-width columns hold the warning icon and the message text.
                Helpers.LoopAction(2, () =>
                {
                    MessageGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                });
                // The icon comes from a file on disk, so it must be present under the application
                // directory.
                var img = GetResImage("res/warning_normal.png");
                ImageLabel.Content = img;
                MessageGrid.AddElement(ImageLabel, 0, 0, 1, 1);
                MessageGrid.AddElement(MessageTitle, 1, 0, 1, 1);
                MessageTitle.Content = "检测到软件目录下存在非法文件: " + path + " \r\n请确保同花顺期货通是通过官方渠道下载, 若非官方渠道下载,\r\n请前往同花顺官网：http://download.futurepro.example 下载,\r\n保证您的系统和软件不被非法利用!";
                // Both buttons dock right; RightButton is added first and so takes the outer right
                // edge, and LeftButton sits to its left.
                DockPanel.SetDock(RightButton, Dock.Right);
                DockPanel.SetDock(LeftButton, Dock.Right);
                BottomButtonPanel.Children.Add(RightButton);
                BottomButtonPanel.Children.Add(LeftButton);
                // Docking both parts to Top stacks the message above the buttons, and
                // LastChildFill false keeps the button bar from stretching.
                DockPanel.SetDock(MessageGrid, Dock.Top);
                DockPanel.SetDock(BottomButtonPanel, Dock.Top);
                MainPanel.Children.Add(MessageGrid);
            }
            MainPanel.Children.Add(BottomButtonPanel);
            LeftButton.Click += on_leftbutton_click;
            RightButton.Click += RightButton_Click;
            Child = MainPanel;
        }

        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window when it was opened with ShowDialog; false
            // marks the choice to keep going.
            Window.GetWindow(this).DialogResult = false;
        }

        public Image GetResImage(string path) 
        {
            // The path is added straight onto the base directory string, so it must be relative
            // with no leading separator.
            var img = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + path));
            return new Image { Source = img };
        }

        void on_leftbutton_click(object sender, RoutedEventArgs e)
        {
            // Opens the page first and then closes the dialog with true.
            WinApi.ShellExecute(IntPtr.Zero, "open", "http://download.futurepro.example", null, null, (int)WinApi.ShowWindowCommands.Show);
            Window.GetWindow(this).DialogResult = true;
        }

        public HevoWindow MakeNotifyWindow(object Content,double width,double height,WindowStartupLocation lacation,string MessageStr)
        {
            var module_window = new HevoWindow(false, false)
            {
                Content = Content,
                Width = width,
                Height = height,
                WindowStartupLocation = lacation,
            };
            module_window.Focus();
            module_window.HideMaxAndMinBtn();
            // Title and caption changes wait for Loaded, so they are made once the window's
            // caption bar has been built.
            module_window.Loaded += (object sender, RoutedEventArgs e) =>
            {
                module_window.SetTitleContent(MessageStr);
                module_window.Title = MessageStr;
                module_window.CaptionBar.Title.Margin = new Thickness(5, 0, 0, 0);
                // Hiding the close button leaves the content's own buttons as the only way out.
                module_window.CaptionBar.SystemButtons.CloseButton.Visibility = Visibility.Hidden;
            };

            return module_window;
        }
    }
}
