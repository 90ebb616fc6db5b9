using System;
using System.Windows.Input;
using Ths.Sdk;

namespace Product.FuturePro.TitleBar
{
    /// <summary>
    /// The user centre's drop-down: the account menu of <see cref="UserInfoCenterPopuoControl"/>.
    /// A click on the avatar and name opens the user's service centre and says so, so that the
    /// drop-down can close.
    /// </summary>
    public class UserInfoCenterControl : UserInfoCenterPopuoControl
    {
        public event Action ImageHeadPanelMouseDownEventHandler;

        public UserInfoCenterControl()
        {
            ImageAndNamePanel.MouseLeftButtonDown += ImageAndNamePanel_MouseLeftButtonDown;
        }

        private void ImageAndNamePanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImageHeadPanelMouseDownEventHandler?.Invoke();
            AppService.ConsoleEvent.InvokeOpenUserCenter();
        }
    }
}
