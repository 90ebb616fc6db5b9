using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Flight.Base;
using Hevo.Core;
using Hevo.Sdk;
using Product.FuturePro.Option;
using Product.FuturePro.TipWindow;

namespace Product.FuturePro
{
    /// <summary>
    /// 期权页：期权行情、期权异动、期权排名、临时通道、盈亏分析，一个页签一个界面
    /// </summary>
    public class OptionMarketPage : UserControl, IMarketChanged
    {
        public const string QQHQ = "期权行情";
        public const string QQYD = "期权异动";
        public const string QQPM = "期权排名";
        public const string LSTD = "临时通道";
        public const string YKFX = "盈亏分析";

        private readonly LayoutWindow _ownerWindow;
        private readonly TabControl _tabControl = new TabControl();
        private readonly OptionPageConfigModel _config;

        public OptionMarketPage(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            foreach (var tab in new[] { QQHQ, QQYD, QQPM, LSTD, YKFX })
            {
                _tabControl.Items.Add(new TabItem { Header = tab, Tag = tab });
            }
            _config = OptionPageConfigManager.Instance.GetPageConfig(_ownerWindow.OptionPageConfigInstance.ConfigDirectoryName);
            // A saved tab that the page does not have falls back to the option quotes.
            _tabControl.SelectedItem = _tabControl.Items.OfType<TabItem>().FirstOrDefault(t => (string)t.Tag == _config.SelectedTabPage) ?? _tabControl.Items[0];
            ShowSelectedTab();
            _tabControl.SelectionChanged += TabControl_SelectionChanged;
            Content = _tabControl;
            IsVisibleChanged += OptionMarketPage_IsVisibleChanged;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The screens' own lists and combo boxes raise this event too; only the page's tabs count.
            if (e.OriginalSource == _tabControl)
            {
                ShowSelectedTab();
            }
        }

        private void ShowSelectedTab()
        {
            if (_tabControl.SelectedItem is not TabItem tabItem)
                return;
            var tab = (string)tabItem.Tag;
            // Each screen is made the first time its tab is chosen and kept afterwards.
            if (tabItem.Content == null)
            {
                tabItem.Content = CreateScreen(tab);
            }
            if (_config.SelectedTabPage != tab)
            {
                _config.SelectedTabPage = tab;
                OptionPageConfigManager.Instance.SavePageConfig(_ownerWindow.OptionPageConfigInstance.ConfigDirectoryName, _config);
            }
        }

        private FrameworkElement CreateScreen(string tab)
        {
            switch (tab)
            {
                case QQYD:
                    return new OptionWatchBoardCtl(_ownerWindow);
                case QQPM:
                    return new OptionRankCtl(_ownerWindow);
                case LSTD:
                    return new TemporaryOptionCtl(_ownerWindow, false);
                case YKFX:
                    return new OptionProfitAnalysisCtl(_ownerWindow, false) { GetOptionDataBoardSecurity = GetOptionDataBoardSecurityAsync };
                default:
                    return new OptionPage(_ownerWindow);
            }
        }

        /// <summary>The underlying chosen on the near-expiry board, when that tab has been opened.</summary>
        private Task<Security> GetOptionDataBoardSecurityAsync()
        {
            var board = _tabControl.Items.OfType<TabItem>().First(t => (string)t.Tag == LSTD).Content as TemporaryOptionCtl;
            return Task.FromResult(board?.SelectedFutureSecurity ?? Security.BadSecurity);
        }

        /// <summary>Passes a market's change to the screens made so far that take one.</summary>
        public void MarketChanged(string market)
        {
            foreach (var tabItem in _tabControl.Items.OfType<TabItem>())
            {
                (tabItem.Content as IMarketChanged)?.MarketChanged(market);
            }
        }

        private void OptionMarketPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The merged-positions guide is offered when the option page is shown; it shows once.
            if ((bool)e.NewValue)
            {
                Dispatcher.BeginInvoke(() => TradeMergeModeTipManager.Instance.TryShowMergePositionGuide(ProductClass.Option));
            }
        }
    }
}
