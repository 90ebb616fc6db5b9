using CefSharp;
using CefSharp.WinForms;
using Hevo.Sdk.Controls;
using Hevo.Sdk.Views;
using Hevo.Sdk.WebIntegration;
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
    }
}
