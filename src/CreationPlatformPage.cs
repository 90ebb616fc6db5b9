/*
 * Shows a web page in a CefWinformBrowser that is created the first time the page becomes visible.
 * The browser is then kept inside an always-present Border and reused for later showings.
 */
using Hevo.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Product.FuturePro
{
    /// <summary>
    /// 创客定期页
    /// </summary>
    public class CreationPlatformPage : UserControl
    {
        private CefWinformBrowser cefWinform;
        private Border boder = new Border();
        private string url = "http://creation.example/newcircle/creation/index/";

        public CreationPlatformPage()
            : base()
        {
            IsVisibleChanged += ((sender, e) =>
            {
                // The null check makes creation happen only once; later visibility changes leave
                // the existing browser alone.
                if ((bool)e.NewValue && cefWinform == null)
                {
                    cefWinform = new CefWinformBrowser(DispatchType.Outlook) { Background = Brushes.White, Url = url };
                    boder.Child = cefWinform;
                }
            });
            Content = boder;
        }
    }
}
