using System.ComponentModel;
using System.Windows;
using Hevo.UI.Controls;

namespace Product.FuturePro.TitleBar
{
    /// <summary>
    /// A window of the member's value-added services: the Level-2 subscriptions with their days
    /// left (<see cref="UserAccountInfoControl"/>). Closing it hides it, so it can be shown again.
    /// </summary>
    public class MemberWindow : HevoWindow
    {
        public MemberWindow() : base(false, true)
        {
            Width = 420;
            Height = 320;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Owned by the main window, so it closes for good with it.
            Owner = Application.Current?.MainWindow;
            Content = new UserAccountInfoControl();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }

    /// <summary>The user's service centre ("我的服务"), opened from the user centre.</summary>
    public class MyServiceWindow : MemberWindow
    {
        public MyServiceWindow()
        {
            Title = "我的服务";
            SetTitleContent(Title);
        }
    }
}
