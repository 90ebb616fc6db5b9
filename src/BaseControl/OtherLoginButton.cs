/*
 * A round icon button for alternative sign-in options. It is a 26×26 circle with themed outline
 * and fill, with a HevoIcon drawn over it in the same grid cell and a tooltip label. Entering the
 * control sets the circle's fill and outline to the hover key given at construction and forces the
 * icon into its hover look. Leaving restores the default keys. The mouse handlers and the Unloaded
 * handler are detached when the control unloads.
 */
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Controls;
using Hevo.UI.Controls;

namespace Product.FuturePro.BaseControl
{
    internal class OtherLoginButton : UserControl
    {
        private HevoIcon icon;
        /// <summary>
        /// The resource key used for both fill and outline of the circle while the pointer is over
        /// the control.
        /// </summary>
        private string hoverBackKey { get; set; } = string.Empty;
        private Grid grid = new Grid();
        private Ellipse circle = new();
        private Label text_label = new Label();
        internal OtherLoginButton(string geometry_key, string fill_resouce_key, string hover_fill_resource_key, string hoverBackKey, string toolTip)
        {
            this.hoverBackKey = hoverBackKey;
            // The icon's own hover change is off, so its hover look is driven only by IsForceHover
            // from this control's mouse events. Those events cover the whole circle, not just the
            // icon shape.
            icon = new(geometry_key, fill_resouce_key, hover_fill_resource_key)
            {
                SizePattern = IconSizePattern.WidthToMax,
                IsEnableHoverChange = false
            };

            circle.SetResourceReference(Ellipse.StrokeProperty, "BaseBrush.OtherLoginButton");
            circle.SetResourceReference(Ellipse.FillProperty, "BaseBrush.Background");
            Label tooltip = new Label()
            {
                Content = toolTip,
                Padding = new Thickness(4, 2, 4, 2)
            };
            tooltip.SetForegroundKey("BaseBrush.Main");
            ToolTip = tooltip;
            MouseEnter += OtherLoginButton_MouseEnter;
            MouseLeave += OtherLoginButton_MouseLeave;
            Unloaded += OtherLoginButton_Unloaded;
            // One auto-height row, with the circle and the icon both in row 0, so the icon is
            // drawn on top of the circle.
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            circle.Width = 26;
            circle.Height = 26;
            Grid.SetRow(circle, 0);
            grid.Children.Add(circle);
            Grid.SetRow(icon, 0);
            grid.Children.Add(icon);
            Content = grid;
        }

        private void OtherLoginButton_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= OtherLoginButton_Unloaded;
            MouseEnter -= OtherLoginButton_MouseEnter;
            MouseLeave -= OtherLoginButton_MouseLeave;
        }

        private void OtherLoginButton_MouseLeave(object sender, MouseEventArgs e)
        {
            circle.SetResourceReference(Ellipse.FillProperty, "BaseBrush.Background");
            circle.SetResourceReference(Ellipse.StrokeProperty, "BaseBrush.OtherLoginButton");
            icon.IsForceHover = false;
        }

        /// <summary>
        /// Both fill and stroke use the same key, so the outline blends into the fill while
        /// hovered.
        /// </summary>
        private void OtherLoginButton_MouseEnter(object sender, MouseEventArgs e)
        {
            circle.SetResourceReference(Ellipse.FillProperty, hoverBackKey);
            circle.SetResourceReference(Ellipse.StrokeProperty, hoverBackKey);
            icon.IsForceHover = true;
        }
    }
}
