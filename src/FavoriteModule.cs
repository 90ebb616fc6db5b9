/*
 * Builds the favourites page: a FavouriteBar of tabs on top and a shared grid cell below holding
 * up to three views, each created on first use. The two favourite views are
 * FavoriteBlockStockGridCtrl instances on my_favourite, one for futures and one for the sh_sz
 * board; the third is a custom arbitrage view. Each tab handler creates its view if needed, shows
 * it and hides the others, and saves its index ("0", "1" or "2") in the window config. InitContent
 * reads that index back to reopen the last tab.
 */
using Hevo.Cbas;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.UI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using Ths.Sdk;
using Hevo.BusinessModule;

namespace Product.FuturePro
{
    public class FavoriteModule : ContentControl, System.IDisposable
    {
        private FavoriteBlockStockGridCtrl _favoriteGrid;
        private FavoriteBlockStockGridCtrl _stockFavoriteGrid;
        private DiyArbitrageGridControl _arbitrageGridControl;
        private FavouriteBar _favouriteBar;
        private Hevo.Sdk.LayoutWindow _ownerWindow;
        private DockPanel favorite_panel = new DockPanel() { LastChildFill = true };
        private Grid _gridTab = new Grid();

        public FavoriteModule(Hevo.Sdk.LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            // The block-stock service is started before any grid that reads block data is built.
            AppService.GetService<IBlockStockFun>().Start();
            InitContent();
        }

        private void InitContent()
        {
            // A missing or unparsable saved index leaves selectedIndex at 0. A saved 2 with
            // arbitrage disabled falls back to 0 below.
            int.TryParse(_ownerWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.FavouritesPage), "0"), out var selectedIndex);
            bool diyArbitrageEnable = DiyArbitrageHelper.IsArbitrageQuoteEnable();
            if (!diyArbitrageEnable && 2 == selectedIndex)
            {
                selectedIndex = 0;
            }
            _favouriteBar = new FavouriteBar(selectedIndex, diyArbitrageEnable);
            favorite_panel.Children.Add(_favouriteBar.GetFavouriteBar());
            DockPanel.SetDock(_favouriteBar.GetFavouriteBar(), Dock.Top);

            favorite_panel.AddChild(_gridTab, Dock.Top);
            // Tabs are matched by their Content text; a button with any other text gets no
            // handler.
            foreach (var tag in _favouriteBar.LayoutButton)
            {
                if ("平台自选".Equals(tag.Content))
                {
                    tag.Click += StockHevoTagSelected;
                }
                else if ("期货通自选".Equals(tag.Content))
                {
                    tag.Click += FuturesHevoTagSelected;
                }
                else if ("自定义套利".Equals(tag.Content))
                {
                    tag.Click += DiyArbitrageTagSelected;
                }
            }
            // 0 opens futures favourites, 1 platform favourites, and any other value the arbitrage
            // view; the handlers are called directly with null sender and arguments.
            if (0 == selectedIndex)
            {
                FuturesHevoTagSelected(null, null);
            }
            else if (1 == selectedIndex)
            {
                StockHevoTagSelected(null, null);
            }
            else
            {
                DiyArbitrageTagSelected(null, null);
            }
            Content = favorite_panel;
        }

        /// <summary>
        /// Acts only for a BlockID whose id is -1, and matches tabs by name. The arbitrage tab only
        /// gets checked here; no view switch follows.
        /// </summary>
        public void ChangePageShowTab(KeyboardElfResultCastArgs args)
        {
            if (args.BlockID.id != -1)
            {
                return;
            }
            foreach (var tag in _favouriteBar.LayoutButton)
            {
                if (args.BlockID.name.Equals(tag.Content))
                {
                    tag.IsChecked = true;
                    if (args.BlockID.name.Equals("平台自选"))
                    {
                        StockHevoTagSelected(null, null);
                    }
                    else if (args.BlockID.name.Equals("期货通自选"))
                    {
                        FuturesHevoTagSelected(null, null);
                    }
                }
            }
        }


        /// <summary>
        /// Assigning BlockStockId on every selection, not only on creation, reloads the grid and
        /// re-evaluates its empty-state overlay.
        /// </summary>
        private void FuturesHevoTagSelected(object sender, RoutedEventArgs e)
        {
            if (_favoriteGrid == null)
            {
                _favoriteGrid = new FavoriteBlockStockGridCtrl(board_type.futures_index, WatchListType.futurepro);
                _gridTab.Children.Add(_favoriteGrid);
            }
            SetGridVisible(_favoriteGrid);
            _favoriteGrid.BlockStockId = Blocks.my_favourite;
            _ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.FavouritesPage), "0", "0");
            CbasControl.SendActionInPage(25051, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "期货通自选");
        }

        private void StockHevoTagSelected(object sender, RoutedEventArgs e)
        {
            if (_stockFavoriteGrid == null)
            {
                _stockFavoriteGrid = new FavoriteBlockStockGridCtrl(board_type.sh_sz, WatchListType.wenlu);
                _gridTab.Children.Add(_stockFavoriteGrid);
            }
            SetGridVisible(_stockFavoriteGrid);
            _stockFavoriteGrid.BlockStockId = Blocks.my_favourite;
            _ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.FavouritesPage), "0", "1");
            CbasControl.SendActionInPage(25050, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "平台自选");
        }

        private void DiyArbitrageTagSelected(object sender, RoutedEventArgs e)
        {
            if (_arbitrageGridControl == null)
            {
                _arbitrageGridControl = new DiyArbitrageGridControl(true);
                _gridTab.Children.Add(_arbitrageGridControl);
            }
            SetGridVisible(_arbitrageGridControl);
#pragma warning disable 0618
            _ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.FavouritesPage), "0", "2");
#pragma warning restore 0618
            CbasControl.SendActionInPage(25050, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "自定义套利");
        }

        /// <summary>
        /// Shows only the given view and collapses every other child of the tab grid.
        /// </summary>
        private void SetGridVisible(UIElement element)
        {
            foreach (UIElement ele in _gridTab.Children)
            {
                ele.Visibility = (ele == element) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Releases the subscriptions held by the favourite grids that were created; a grid never
        /// opened is null and is skipped.
        /// </summary>
        public void Dispose()
        {
            _favoriteGrid?.Dispose();
            _stockFavoriteGrid?.Dispose();
        }
    }
}
