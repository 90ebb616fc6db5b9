/*
 * Gives a TabItem rounded template borders, margins and a themed background once it has loaded,
 * and applies this a single time per item.
 */
using Hevo.Sdk.ModuleModel;
using System.Windows.Controls;
using System.Reflection;
using System.Windows;
using System;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    public static class Extensions
    {
        public static void add_corner(this TabItem item)
        {
            item.Loaded += loadedChaned;
        }

        /// <summary>
        /// Fetches the template parts by invoking the non-public GetTemplateChild through
        /// reflection. Setting Tag to true marks the item as styled. The handler detaches only
        /// after both borders are found, so an item whose template lacks them stays subscribed and
        /// tries again on each later Loaded.
        /// </summary>
        public static void loadedChaned(Object sender, RoutedEventArgs e)
        {
            TabItem item = sender as TabItem;
            if (item.Tag == null)
            {
                MethodInfo mi = typeof(WidgetContainer).GetMethod("GetTemplateChild", BindingFlags.NonPublic | BindingFlags.Instance);
                var main_border = mi.Invoke(sender, new object[] { "mainBorder" }) as Border;
                var inner_border = mi.Invoke(sender, new object[] { "innerBorder" }) as Border;
                if (main_border != null && inner_border != null)
                {
                    main_border.CornerRadius = new CornerRadius(5);
                    main_border.Margin = new Thickness(12, 3, 12, 3);
                    main_border.SetBackgroundKey("LiveShowTabItem.Static.Background");

                    inner_border.CornerRadius = new CornerRadius(5);

                    item.Tag = true;
                    item.Loaded -= loadedChaned;
                }
            }
        }
    }
}
