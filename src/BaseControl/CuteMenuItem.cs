/*
 * A menu item whose foreground comes from the "BaseBrush.TextHighLight" resource.
 */
using System.Windows.Controls;
using Hevo.UI.Controls;

namespace Product.FuturePro.BaseControl
{
    public class CuteMenuItem : MenuItem
    {
        public CuteMenuItem()
        {
            this.SetForegroundKey("BaseBrush.TextHighLight");
        }
    }
}
