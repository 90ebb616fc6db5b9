/*
 * Defines small Button and Label subclasses for a login screen, styled through resource keys.
 * LoginButton stacks two layers in one grid. The login layer has the text on the left, a thin
 * separator and a QR-code icon on the right. The cancel layer is a centred label. SwitchToCancel
 * and SwitchToNormal flip which layer is visible and set Tag to "Cancel" or "Login", so handlers
 * can read the current state. OkButton and CancelButton only apply font size and content keys, and
 * OkButton also sets a foreground key. TriggerLabel adds nothing to Label.
 */
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Hevo.UI.Controls;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.UI;

namespace Product.FuturePro.BaseControl
{
    public class LoginButton : Button
    {
        private const double height = 30;

        private DockPanel LoginArea;
        public Label CancelArea;
        public TriggerLabel login;
        public TriggerLabel qrCode;

        /// <summary>
        /// Write-only. It enables or disables only the text part; the QR-code label keeps its own
        /// state.
        /// </summary>
        public bool LoginEnable
        {
            set { login.IsEnabled = value; }
        }

        /// <summary>
        /// Besides swapping layers, this also replaces the button's own background and foreground
        /// keys. SwitchToNormal changes only visibility and Tag.
        /// </summary>
        public void SwitchToCancel()
        {
            this.SetBackgroundKey("BaseBrush.Transparent");
            this.SetForegroundKey("BaseBrush.Main");
            LoginArea.Visibility = Visibility.Collapsed;
            CancelArea.Visibility = Visibility.Visible;
            Tag = "Cancel";
        }

        public void SwitchToNormal()
        {
            CancelArea.Visibility = Visibility.Collapsed;
            LoginArea.Visibility = Visibility.Visible;
            Tag = "Login";
        }

        public LoginButton()
        {
            LoginArea = new DockPanel();

            CancelArea = new Label
            {
                Visibility = Visibility.Collapsed,
                Content = "取消登录",
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center
            };

            login = new TriggerLabel
            {
                Padding = ThickNessHelper.zero,
                Content = new TextBlock { Text = "登 录", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(18, 0, 0, 0) },
            }; ;
            qrCode = new TriggerLabel
            {
                Width = 37,
            };

            Grid grid = new Grid();
            grid.Children.Add(LoginArea);
            grid.Children.Add(CancelArea);
            CancelArea.SetForegroundKey("BaseBrush.Main");
            LoginArea.SetBackgroundKey("login_button.Static.Background");
            login.SetFontSizeKey("FontSize.Normal");

            // A height of 30 matches the separator, which runs from y 4 to 26 and so leaves 4
            // units above and below.
            this.Height = height;

            //二维码图标基本大小是16:16
            HevoIconConst qrIcon = new("DrawingGroup.Login.QRCode");
            Grid qrGrid = new()
            {
                Width = 16,
                Height = 18,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            qrGrid.Children.Add(qrIcon);
            qrCode.Content = qrGrid;
            // DockPanel docks children in the order they are added. The QR icon takes the right
            // edge first, then the separator sits to its left, and login, added last, fills what
            // remains.
            LoginArea.AddChild(qrCode, Dock.Right);

            Line move = new Line()
            {
                X1 = 0,
                X2 = 0,
                Y1 = 4,
                Y2 = 26,
            };
            move.SetResourceReference(Line.StrokeProperty, "BaseBrush.Background");
            LoginArea.AddChild(move, Dock.Right);
            LoginArea.AddChild(login, Dock.Left);
            this.Name = "login";

            this.Content = grid;
        }
    }

    /// <summary>
    /// Shows text from the given resource key in the normal font size, with its foreground taken
    /// from "BaseBrush.Background".
    /// </summary>
    public class OkButton : Button
    {
        public OkButton(string contentKey)
        {
            this.SetFontSizeKey("FontSize.Normal");
            this.SetContentKey(contentKey);
            this.SetForegroundKey("BaseBrush.Background");
        }
    }

    public class CancelButton : Button
    {
        public CancelButton(string contentKey)
        {
            this.SetFontSizeKey("FontSize.Normal");
            this.SetContentKey(contentKey);

        }
    }

    public class TriggerLabel : Label
    {
        public TriggerLabel()
        {
        }

    }
}
