/*
 * Shows big-trade history for the window's security through two widgets stacked in one grid cell,
 * an ordinary one and a Level-2 one. Both stay collapsed until the page becomes visible. A
 * keyboard cast with a valid security records it in Helpers.DicSecurity under the window ID, which
 * the price-volume page also reads, and passes it to both widgets unless it is an index future.
 * Each time the page becomes visible, it reapplies the recorded security and shows exactly one
 * widget, chosen by the account's Level-2 right and the security's market.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Ths.Sdk;


namespace Product.FuturePro
{
    class transaction_history_page : WidgetLayout
    {
        public Widget Level2big_transaction_history;
        public Widget big_transaction_history;
        private LayoutWindow _ownerWindow;

        public transaction_history_page(LayoutWindow ownerWindow)
        {
            // Any exception while building the page is caught and ignored, so construction still
            // returns.
            try
            {
                _ownerWindow = ownerWindow;

                Level2big_transaction_history = ModuleHost.CreateWidget(WidgetKeys.Level2BigTradeHistory);
                big_transaction_history = ModuleHost.CreateWidget(WidgetKeys.BigTradeHistory);

                var gd = new Grid();
                Child = gd;

                // Only the ordinary widget is put in the InLayout cast group; the Level-2 widget
                // is not.
                big_transaction_history.CastGroup = WidgetGroups.InLayout;

                big_transaction_history.Visibility = Visibility.Collapsed;

                Level2big_transaction_history.Visibility = Visibility.Collapsed;

                gd.Children.Add(Level2big_transaction_history);
                gd.Children.Add(big_transaction_history);

                var sec = new Security(Markets.ShenzhenStockA, new Code("300033"));
                (big_transaction_history as ISecuritySettable).security = sec;
                ConsoleCommands.keyboard_elf_result_cast.GetCommandBinding(_ownerWindow)
                    .Executed += (sender, e) =>
                    {
                        var security = (e.Parameter as KeyboardElfResultCastArgs)?.NewSecurity;

                        if (!Security.IsNullOrBad(security))
                        {
                            Helpers.DicSecurity[_ownerWindow.ID] = security;
                            // Index futures update LayoutSecurity only. Both widgets keep their
                            // previous security until the page is next shown, when the recorded
                            // security is pushed to them.
                            if (security!.Market.IsOneOf(Markets.IndexFuture))
                            {
                                LayoutSecurity = security;
                                return;
                            }

                            (big_transaction_history as ISecuritySettable).security = security;
                            (Level2big_transaction_history as ISecuritySettable).security = security;
                            LayoutSecurity = security;
                        }
                    };

                IsVisibleChanged += (sender, e) =>
                {
                    if (!(bool)e.NewValue) return;

                    // Without a recorded security for this window the ordinary widget is shown on
                    // its current security.
                    if (Helpers.DicSecurity.TryGetValue(_ownerWindow.ID, out var security))
                    {
                        if (!Security.IsNullOrBad(security))
                        {
                            (big_transaction_history as ISecuritySettable).security = security;
                            (Level2big_transaction_history as ISecuritySettable).security = security;
                            LayoutSecurity = security;
                        }

                        // Reached when the recorded security was bad and no valid one had been
                        // laid out before. LayoutSecurity then takes the recorded value as it is.
                        if (Security.IsNullOrBad(LayoutSecurity))
                        {
                            LayoutSecurity = security;
                            (big_transaction_history as ISecuritySettable).security = LayoutSecurity!;
                            (Level2big_transaction_history as ISecuritySettable).security = LayoutSecurity!;
                        }

                        var isLv2 = NewProtocol.CurrentToken.AuthPassport.IsLevel2;
                        // Every branch needs a Level-2 account. Such an account on a Shanghai or
                        // Shenzhen A share, a B share, a fund or a bond gets the Level-2 widget.
                        // Any other market, or any non-Level-2 account, gets the ordinary one.
                        if ((isLv2 && LayoutSecurity.Market.IsOneOfShanghaiShenzhenStockA()) ||
                            (isLv2 && LayoutSecurity.Market.IsOneOfStockB()) ||
                            (isLv2 && LayoutSecurity.Market.IsOneOfFund()) ||
                            (isLv2 && LayoutSecurity.Market.IsOneofBonds()))
                        {
                            big_transaction_history.Visibility = Visibility.Collapsed;
                            Level2big_transaction_history.Visibility = Visibility.Visible;

                        }
                        else
                        {
                            big_transaction_history.Visibility = Visibility.Visible;
                            Level2big_transaction_history.Visibility = Visibility.Collapsed;
                        }


                    }
                    else
                    {
                        big_transaction_history.Visibility = Visibility.Visible;
                        Level2big_transaction_history.Visibility = Visibility.Collapsed;
                    }
                };

            }
            catch (Exception)
            {
               
            }
            
        }
    }
}
