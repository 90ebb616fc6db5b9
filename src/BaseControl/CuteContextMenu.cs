/*
 * A context menu whose foreground comes from the "BaseBrush.TextHighLight" resource.
 */
using System.Windows.Controls;
using Hevo.UI.Controls;

namespace Product.FuturePro.BaseControl
{
    public class CuteContextMenu : System.Windows.Controls.ContextMenu
    {
        public CuteContextMenu()
        {
            this.SetForegroundKey("BaseBrush.TextHighLight");
        }
    }
}
