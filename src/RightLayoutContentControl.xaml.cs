/*
 * Code-behind that only loads this user control's XAML-defined content.
 */
using System.Windows.Controls;
using Hevo.Sdk;

namespace Product.FuturePro
{
    public partial class RightLayoutContentControl : UserControl
    {
        public RightLayoutContentControl()
        {
            InitializeComponent();
        }
    }
}
