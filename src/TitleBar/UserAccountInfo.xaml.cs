/*
 * Code-behind for the account info control: it sets the control's own cursor to a hand when the
 * pointer enters a wired text block and back to an arrow when it leaves.
 */
using Hevo.UI.Controls;
using Hevo.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.Cbas;

namespace Product.FuturePro.TitleBar
{
    /// <summary>
    /// UserAccountInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UserAccountInfoControl : UserControl
    {
        public UserAccountInfoControl()
        {
            InitializeComponent();
        }
    
        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }
    }
}
