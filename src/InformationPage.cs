/*
 * Hosts a tabbed web browser with seven news tabs, each pairing a localized title key with an
 * address from HttpManager. The selected tab is restored from the owner window's config at
 * construction and written back on every change. The active_sub_page command can switch tabs by
 * name when it targets this page.
 */
using Ths.Sdk;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.Util;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Product.FuturePro
{
    class InformationPage : WidgetLayout
    {
        LayoutWindow _ownerWindow;
        Widget web_tabber;

        public InformationPage(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            web_tabber = ModuleHost.CreateWidget(WidgetKeys.TabbedWebBrowser, null);
            web_tabber.CastGroup = WidgetGroups.InLayout;
            ((IUrlsSettable)web_tabber).urls = new List<System.Tuple<TextMapping, string>>()
            {
                new System.Tuple<TextMapping, string>(new TextMapping("资讯首页", "Product.InfoIndex"), HttpManager.GetReplaceUrl(UrlType.MarketInforHome)),
                new System.Tuple<TextMapping, string>(new TextMapping("美联储观察", "Product.FedWatch"), HttpManager.GetReplaceUrl(UrlType.FedWatch)),
                new System.Tuple<TextMapping, string>(new TextMapping("央行速递", "Product.CenterBankExpress"), HttpManager.GetReplaceUrl(UrlType.CenterBankExpress)),
                new System.Tuple<TextMapping, string>(new TextMapping("财经日历", "Product.FinancialCalendar"), HttpManager.GetReplaceUrl(UrlType.FinancialCalendar)),
                new System.Tuple<TextMapping, string>(new TextMapping("24小时滚动", "Product.24HourScroll"), HttpManager.GetReplaceUrl(UrlType.HourScroll24)),
                new System.Tuple<TextMapping, string>(new TextMapping("财经头条", "Product.FinancialHeadlines"), HttpManager.GetReplaceUrl(UrlType.FinancialHeadlines)),
                new System.Tuple<TextMapping, string>(new TextMapping("宏观经济", "Product.Macroeconomic"), HttpManager.GetReplaceUrl(UrlType.MacroeconomicNews))
            };

            Child = web_tabber;
            // Each time the page becomes visible, it makes itself focusable and takes keyboard
            // focus.
            this.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)(e.NewValue))
                {
                    Focusable = true;
                    Focus();
                }
            };
            (ConsoleCommands.active_sub_page_tabitem as ConsoleCommand).GetCommandBinding(_ownerWindow).Executed += OnActiveSubPage;
            // The saved title is parsed as a byte. If it is missing or outside 0–255, the widget's
            // default selection is kept; a saved "3", for example, selects the fourth tab.
            if (byte.TryParse(_ownerWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.InfoPage)), out byte value))
                (web_tabber as ISelectionChangable).SelectionIndex = value;
            (web_tabber as ISelectionChangable).SelectionChanged += OnWebSelectionChanged;
        }

        private void OnActiveSubPage(object sender, ExecutedRoutedEventArgs e)
        {
            sub_page_path_args argsParameter = e.Parameter as sub_page_path_args;
            // Commands aimed at other pages are ignored; primary_key names the tab to activate.
            if (PageNames.InfoPage != argsParameter.target_type)
                return;

            (web_tabber as i_active_tab).active_tabname = argsParameter.primary_key;
        }

        /// <summary>
        /// Stores the reported selection under this page's index, the same slot the constructor
        /// reads from.
        /// </summary>
        private void OnWebSelectionChanged(object obj)
        {
            _ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.InfoPage), obj);
        }
    }
}
