using System.Windows.Controls;
using System.Windows.Input;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// The quote-detail page of a window. It shows the sub-page of the market of the security the
    /// window casts, made by <see cref="QuotationSubPage.CreateSubPage"/> with the market's layout
    /// key, and hands each cast security to that sub-page. A market the key map does not name (the
    /// Shanghai and Shenzhen stocks) takes the SHSZ layout; the block of yesterday's limit-up
    /// stocks ("昨日涨停", the block YesterdayUpperPage's tabs show) takes its own. The page is the
    /// grid the sub-page's chart docks its float images in. It records each good security it is
    /// cast in Helpers.DicSecurity, where the window root's F1/F2 and the trade-detail page read it.
    /// </summary>
    public class QuotationPage : Grid
    {
        private readonly LayoutWindow _ownerWindow;

        /// <param name="isPreload">
        /// Whether the page is made ahead of its first visit; either way it shows the next
        /// security the window casts.
        /// </param>
        public QuotationPage(LayoutWindow ownerWindow, bool isPreload)
        {
            _ownerWindow = ownerWindow;
            ConsoleCommands.keyboard_elf_result_cast.GetCommandBinding(ownerWindow).Executed += OnKeyboardElfResultCast;
        }

        /// <summary>The sub-page shown; null until the window casts a security.</summary>
        public QuotationSubPage SubPage { get; private set; }

        private void OnKeyboardElfResultCast(object sender, ExecutedRoutedEventArgs e)
        {
            var args = e.Parameter as KeyboardElfResultCastArgs;
            if (args == null || Security.IsNullOrBad(args.NewSecurity))
            {
                return;
            }
            Helpers.DicSecurity[_ownerWindow.ID] = args.NewSecurity;
            if (!FuturesProDataHelper.MarketToQuotationLayoutKey.TryGetValue(args.NewSecurity.Market, out string key))
            {
                key = QuotationLayoutKeys.SHSZ;
            }
            if (key == QuotationLayoutKeys.Block && StockNameQuery.StockNameCache.Instance.GetSecurityName(args.NewSecurity.Code.ToString()) == "昨日涨停")
            {
                key = QuotationLayoutKeys.YesterdayUpperBlock;
            }
            var subPage = QuotationSubPage.CreateSubPage(key, _ownerWindow.ID, _ownerWindow);
            if (SubPage != subPage)
            {
                if (SubPage != null)
                {
                    Children.Remove(SubPage);
                }
                SubPage = subPage;
                Children.Add(subPage);
                subPage.SetFloatwindowDockgrid(this);
            }
            (subPage as ISubPageHandlers)?.handled_keyboard_event(this, args);
        }
    }
}
