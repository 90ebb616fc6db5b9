/*
 * Builds a fixed 292×119 tip with two rows. The top row shows a message with the remaining L2
 * days, read once from UserInfoCenter.leftDays when the tip is built, so the shown number does not
 * update afterwards. The bottom row holds a renew button and a close button. Renew sends action
 * 25030 and then calls UserInfoCenter.GotoLevel2Page. Close looks for the nearest logical Popup
 * ancestor and closes it, so the tip expects to be hosted inside a popup.
 */
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace Product.FuturePro.TitleBar
{
    public class UserLevel2DaysIsNotSupplyTip : UserControl
    {
        public UserLevel2DaysIsNotSupplyTip()
        {
            var border = new Border()
            {
                BorderThickness = new Thickness(1),
            };
            border.SetBorderBrushKey(BrushKeys.L2);
            this.SetResourceReference(Control.BackgroundProperty, BrushKeys.F2);
            var mainGrid = new Grid()
            {
                Height = 119,
                Width = 292,
            };

            // The row heights 66 + 53 add up to the grid height of 119. Bottom alignment keeps the
            // text at the foot of the first row.
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(66, GridUnitType.Pixel) });
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(53, GridUnitType.Pixel) });

            var tipText = new TextBlock()
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Center,
                Width = 252,
            };
            tipText.SetFontSizeKey(FontKeys.Smaller);

            var run = new Run("尊敬的L2用户:您的L2权限将于");
            run.SetForegroundKey(BrushKeys.C3);
            tipText.Inlines.Add(run);
            // A NaN day count is shown as "--". Any other value is shown with double.ToString, so
            // fractional days appear with decimals.
            run = new Run(double.IsNaN(UserInfoCenter.leftDays) ? "--" : UserInfoCenter.leftDays.ToString());
            run.SetForegroundKey(BrushKeys.DataRise);
            tipText.Inlines.Add(run);
            run = new Run("天后失效，期待在股海沉浮中继续为您护航");
            run.SetForegroundKey(BrushKeys.C3);
            tipText.Inlines.Add(run);
            tipText.TextWrapping = TextWrapping.Wrap;
            mainGrid.Children.Add(tipText);

            // Both buttons sit in row 1, the left one with a left margin of 56 and the right one
            // with a right margin of 56. At MinWidth 80 this leaves 292 - 56 - 80 - 80 - 56 = 20
            // between them.
            var continueBtn = new RedOkButton()
            {
                Content = "续费",
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(56, 0, 0, 0),
                MinWidth = 80,
                Height = 28,
            };
            continueBtn.Click += (sender, e) =>
            {
                CbasControl.SendActionAnywhere(25030, PageNames.GlobalPage, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, Hevo.Cbas.CbasBurying.Yes, null, new string[] { "L2续费", "账户设置" });
                UserInfoCenter.GotoLevel2Page(sender, null);
            };
            mainGrid.Children.Add(continueBtn);
            continueBtn.SetForegroundKey(BrushKeys.C1);
            continueBtn.HorizontalAlignment = HorizontalAlignment.Left;
            Grid.SetRow(continueBtn, 1);
            var closeBtn = new NomalBtn()
            {
                Content = "关闭",
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 56, 0),
                MinWidth = 80,
                Height = 28,
            };
            closeBtn.Click += (sender, e) =>
            {
                // If the tip is not inside a Popup, the click does nothing.
                var popup = Helpers.GetNearestLogicalParentWithType<Popup>(this);
                if (popup != null)
                    popup.IsOpen = false;
            };
            Grid.SetRow(closeBtn, 1);
            mainGrid.Children.Add(closeBtn);
            closeBtn.HorizontalAlignment = HorizontalAlignment.Right;

            border.Child = mainGrid;

            Content = border;
        }
    }
}
