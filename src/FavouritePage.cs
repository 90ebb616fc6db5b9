using System;
using System.Windows;
using System.Windows.Controls;
using Hevo.Sdk;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// The favourites page: one tab each for the watchlists (FavoriteModule), the user's blocks
    /// (FavouriteBlockModule) and the sector columns (BlockSameModule). A module is built the
    /// first time its tab is chosen.
    /// </summary>
    public class FavouritePage : UserControl, IDisposable
    {
        private readonly LayoutWindow _ownerWindow;
        private readonly HevoTabControl _mainTab = new HevoTabControl();

        public FavouritePage(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            AddTab("自选", () => new FavoriteModule(_ownerWindow));
            AddTab("自选股", () => new FavouriteBlockModule(_ownerWindow));
            AddTab("板块同列", () => new BlockSameModule());
            _mainTab.SelectionChanged += OnTabSelectionChanged;
            _mainTab.SelectedIndex = 0;
            Content = _mainTab;
        }

        /// <summary>
        /// True while the sector columns show: they hold their own securities, so a security sent
        /// to the window does not replace them.
        /// </summary>
        public bool IsInMultipleScreenPage => (_mainTab.SelectedItem as TabItem)?.Content is BlockSameModule;

        private void AddTab(string header, Func<FrameworkElement> make)
        {
            _mainTab.Items.Add(new TabItem { Header = header, Tag = make });
        }

        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source != _mainTab || !(_mainTab.SelectedItem is TabItem tab) || tab.Content != null)
                return;
            tab.Content = (tab.Tag as Func<FrameworkElement>)();
        }

        public void Dispose()
        {
            foreach (TabItem tab in _mainTab.Items)
                (tab.Content as IDisposable)?.Dispose();
        }
    }
}
