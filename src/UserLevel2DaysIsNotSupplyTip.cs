/*
 * Builds the renewal reminder that UserInfoCenter places in its left-days popup. A bordered
 * 292x119 two-row grid shows a message with UserInfoCenter.leftDays in the rise colour, a renew
 * button that logs an action and opens the Level2 page, and a close button that shuts the nearest
 * enclosing Popup.
 */
namespace Product.FuturePro
{
    using Hevo.Sdk;
    using Hevo.UI;
    using Hevo.UI.Controls;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using Product.FuturePro.TitleBar;

    public class UserLevel2DaysIsNotSupplyTip : UserControl
    {
        public UserLevel2DaysIsNotSupplyTip()
        {
            Border border = new Border();
            border.SetBorderBrushKey(BrushKeys.Border);
            border.BorderThickness = new Thickness(1.0);
            // SetResourceReference keeps the background tied to the resource key, so a theme
            // change updates it.
            base.SetResourceReference(BackgroundProperty, "PalleteBrush.Background.F1");
            Grid grid = new Grid
            {
                Height = 119.0,
                Width = 292.0
            };
            // The 66 px and 53 px rows add up to the grid's 119 px height: the text sits at the
            // bottom of the first row and the buttons in the second.
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(66.0, GridUnitType.Pixel)
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(53.0, GridUnitType.Pixel)
            });
            TextBlock block = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Center,
                Width = 252.0
            };
            block.SetFontSizeKey(FontKeys.Smaller);
            Run run = new Run("尊敬的L2用户:您的L2权限将于");
            run.SetForegroundKey("PalleteBrush.Foreground.Disabled");
            block.Inlines.Add(run);
            // Read once at construction: NaN shows "--", otherwise the value is shown with default
            // formatting, so 5.0 appears as "5".
            run = new Run(double.IsNaN(UserInfoCenter.leftDays) ? "--" : UserInfoCenter.leftDays.ToString());
            run.SetForegroundKey("PalleteBrush.Rise");
            block.Inlines.Add(run);
            run = new Run("天后失效，期待在股海沉浮中继续为您护航");
            run.SetForegroundKey("PalleteBrush.Foreground.Disabled");
            block.Inlines.Add(run);
            block.TextWrapping = TextWrapping.Wrap;
            grid.Children.Add(block);
            // The 56 px left margin here mirrors the close button's 56 px right margin, keeping
            // the two buttons symmetric in the bottom row.
            RedOkButton button = new RedOkButton
            {
                Content = "续费",
                Padding = new Thickness(0.0, 0.0, 0.0, 0.0),
                Margin = new Thickness(56.0, 0.0, 0.0, 0.0),
                MinWidth = 80.0,
                Height = 28.0
            };
            button.Click += delegate (object sender, RoutedEventArgs e) {
                HevoCbas.Current.SendActionAnywhere(0x61c6, PageNames.GlobalPage, CbasInputDevice.Default, CbasUserInput.Default, CbasBurying.Default, new string[] { "L2续费", "账户设置" });
                UserInfoCenter.GotoLevel2Page(sender, null);
            };
            grid.Children.Add(button);
            button.SetForegroundKey("PalleteBrush.Foreground.Pressed");
            button.HorizontalAlignment = HorizontalAlignment.Left;
            Grid.SetRow(button, 1);
            NomalBtn btn2 = new NomalBtn
            {
                Content = "关闭",
                Padding = new Thickness(0.0, 0.0, 0.0, 0.0),
                Margin = new Thickness(0.0, 0.0, 56.0, 0.0),
                MinWidth = 80.0,
                Height = 28.0
            };
            btn2.Click += new RoutedEventHandler(this.su);
            Grid.SetRow(btn2, 1);
            grid.Children.Add(btn2);
            btn2.HorizontalAlignment = HorizontalAlignment.Right;
            border.Child = grid;
            base.Content = border;
        }

        /// <summary>
        /// Walks up the logical tree to the nearest Popup and closes it; if the control is not
        /// hosted in a Popup, nothing happens.
        /// </summary>
        private void su(object sender, RoutedEventArgs e)
        {
            Popup householdMember = Helpers.get_nearest_logical_parent_with_type<Popup>(this);
            if (householdMember != null)
            {
                householdMember.IsOpen = false;
            }
        }
    }
}
