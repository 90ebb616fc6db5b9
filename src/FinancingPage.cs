/*
 * Shows a CefWinformBrowser inside a Border, created only the first time the page becomes visible.
 * No Url is assigned here.
 */
using Hevo.UI.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Product.FuturePro
{
    //融资页
    public partial class FinancingPage : UserControl
    {
        private CefWinformBrowser cefWinform;
        private Border boder = new Border();


        public FinancingPage()
            : base()
        {
            IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(WhenVisibleChanged);
            Content = boder;
        }

        private void WhenVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Creation happens once: after the first visible change, cefWinform is no longer null,
            // and later changes do nothing.
            if ((bool)e.NewValue && cefWinform == null)
            {
                cefWinform = new CefWinformBrowser() { Background = System.Windows.Media.Brushes.White };
                boder.Child = cefWinform;
            }
        }
    }
}
