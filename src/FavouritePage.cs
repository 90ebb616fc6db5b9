using System;
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// The favourites page: one tab each for the watchlists (FavoriteModule), the user's blocks
    /// (FavouriteBlockModule) and the sector columns (BlockSameModule). A module is built the
    /// first time its tab is chosen.
    /// </summary>
    public class FavouritePage : UserControl, IChangePageShowTab, IDisposable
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

        /// <summary>
        /// Hands what the window sent with the page to the module it is meant for: a watchlist tab
        /// (a block of id -1) to FavoriteModule, any other block to FavouriteBlockModule to show.
        /// The module's tab is chosen first, which builds the module the first time.
        /// </summary>
        public void ChangePageShowTab(KeyboardElfResultCastArgs args)
        {
            Block block = args?.BlockID;
            if (block == null || block.IsBad)
                return;
            var tab = (TabItem)_mainTab.Items[block.id == -1 ? 0 : 1];
            _mainTab.SelectedItem = tab;
            if (tab.Content is FavoriteModule favorites)
                favorites.ChangePageShowTab(args);
            else
                (tab.Content as FavouriteBlockModule)?.SelectItem(block);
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
