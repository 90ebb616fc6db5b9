using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;

namespace Product.FuturePro.TitleBar
{
    /// <summary>
    /// The title of a layout window's caption bar: the quote-replay icon and the user centre. The
    /// window maker makes one for each window, as the product's settings file (Product.xml)
    /// declares, and sets it as the caption bar's title.
    /// </summary>
    public class TitleBarWidget : DockPanel
    {
        static MyServiceWindow _serviceWindow;
        readonly Border _replayIcon;
        readonly UserInfoCenter _userInfoCenter;

        public TitleBarWidget(LayoutWindow window)
        {
            LastChildFill = false;
            _userInfoCenter = new UserInfoCenter();
            _replayIcon = new Border
            {
                Width = 24,
                Height = 24,
                Margin = new Thickness(0, 0, 6, 0),
                Cursor = Cursors.Hand,
                ToolTip = "行情回放",
                Child = new HevoIcon("DrawingGroup.QuoteReplay"),
            };
            _replayIcon.MouseLeftButtonDown += (sender, e) => ReplayIconClick?.Invoke();
            this.AddChild(_userInfoCenter, Dock.Right);
            this.AddChild(_replayIcon, Dock.Right);
            // The user centre listens to the console's events until its window closes.
            window.Closed += (sender, e) => _userInfoCenter.Dispose();
        }

        /// <summary>Raised when the replay icon is clicked: the window's root shows or hides its replay bar.</summary>
        public event Action ReplayIconClick;

        /// <summary>Marks the replay icon while the window's replay bar is showing.</summary>
        public void ChangeReplayIconBackgroud(bool isReplayVisible)
        {
            _replayIcon.SetBackgroundKey(isReplayVisible ? BrushKeys.T2 : BrushKeys.Transparent);
        }

        /// <summary>Shows (true) or hides (false) the window of the user's Level-2 services; there is one for the process.</summary>
        public static void ShowLevel2ServieceDialog(bool isShow)
        {
            if (!isShow)
            {
                _serviceWindow?.Hide();
                return;
            }
            _serviceWindow ??= new MyServiceWindow();
            _serviceWindow.Show();
            _serviceWindow.Activate();
        }
    }
}
