/*
 * Opens a resizable window whose whole content is the live-view widget. It is centred on its
 * owner, shown in the taskbar, and titled from the Product.LiveShow resource.
 */
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using System.Windows;

namespace Product.FuturePro
{
    public class LiveViewWindow : HevoWindow
    {
        public LiveViewWindow(LayoutWindow ownerWindow) : base(false, false)
        {
            SetResourceReference(StyleProperty, typeof(HevoWindow));

            Width = 655;
            Height = 800;
            MinWidth = 480;
            MinHeight = 450;
            SetShowInTaskbar(true);
            SetResourceReference(Window.TitleProperty, "Product.LiveShow");
            SetTitleContent(Application.Current.Resources["Product.LiveShow"]);
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Owner = ownerWindow;
            Widget live = ModuleHost.CreateWidget(WidgetKeys.LiveView, null);
            Content = live;
            // This runs after the width, height and minimums are set, so it sees the final size
            // values.
            this.LimitWindowSize();
        }
    }
}
