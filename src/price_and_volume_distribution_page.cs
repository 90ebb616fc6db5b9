/*
 * Shows one price-volume distribution widget, first set to a fixed Shenzhen A-share code. It
 * listens to the owner window's keyboard_elf_result_cast command only to move the widget's
 * selected row. When the page becomes visible, it takes the security that Helpers.DicSecurity
 * holds for the window.
 */
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using System;
using System.Windows.Controls;

namespace Product.FuturePro;

class price_and_volume_distribution_page : WidgetLayout
{
    public Widget price_and_volume_distributio = ModuleHost.CreateWidget(WidgetKeys.PriceVolumeDistribution);
    private LayoutWindow _ownerWindow;

    public price_and_volume_distribution_page(LayoutWindow ownerWindow)
    {
        _ownerWindow = ownerWindow;

        var gd = new Grid();
        Child = gd;

        price_and_volume_distributio.CastGroup = WidgetGroups.InLayout;
        gd.Children.Add(price_and_volume_distributio);

        var sec = new Security(Markets.ShenzhenStockA, new Code("300033"));
        (price_and_volume_distributio as ISecuritySettable).security = sec;

        Action<object> action = (args) =>
        {
            var kbe_result = args as KeyboardElfResultCastArgs;
            if (kbe_result is null) return;

            // Only casts from PositionClearing with a non-negative Index change the selection. A
            // cast from anywhere else leaves the widget untouched, including its security.
            if ((kbe_result.FromType == WhereFromType.PositionClearing) &&
                kbe_result.Index >= 0)
            {
                (price_and_volume_distributio as IDataTableSelectIndexSettable).Index = kbe_result.Index;
            }
        };

        ConsoleCommands.keyboard_elf_result_cast.GetCommandBinding(_ownerWindow)
            .Executed += (sender, e) => { action(e.Parameter); };

        IsVisibleChanged += (sender, e) =>
        {
            if (!(bool)e.NewValue) return;

            // A missing, null or bad recorded security keeps whatever the widget already shows.
            if (Helpers.DicSecurity.TryGetValue(_ownerWindow.ID, out var existSec) && !Security.IsNullOrBad(existSec))
            {
                LayoutSecurity = existSec;
                (price_and_volume_distributio as ISecuritySettable).security = LayoutSecurity!;
            }
        };
    }

}
