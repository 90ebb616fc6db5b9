/*
 * CuteToggleButton adds nothing to ToggleButton. NormalBtn is a button with a 1-unit border brush
 * from "ToggleButton.Down", a themed background and small padding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Hevo.UI.Controls;
using Hevo.Core;

namespace Product.FuturePro.BaseControl
{
    public class CuteToggleButton : ToggleButton
    {
        public CuteToggleButton()
        {
        }
    }

    public class NormalBtn : Button
    {
        public NormalBtn()
        {
            this.BorderThickness = new Thickness(1);
            this.SetResourceReference(BorderBrushProperty, "ToggleButton.Down");
            this.SetBackgroundKey("BaseBrush.Background");
            this.Padding = new Thickness(2, 1, 2, 1);
        }
    }
}
