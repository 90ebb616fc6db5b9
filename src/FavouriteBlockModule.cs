/*
 * Shows a favourites view as a block bar docked above a stock grid, both held in a DockPanel that
 * becomes this control's content. Block choices from the bar's RadioChanged event, from
 * SelectItem, or from a sub-page activation command on the owner window all go through
 * ChangeBlock, which sets the grid's block. The constructor subscribes to that window command and
 * Dispose removes the handler.
 */
using Hevo.Cbas;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.UI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Ths.Sdk;
using static Product.FuturePro.BlockStockBar;

namespace Product.FuturePro
{
    /// <summary>
    /// 自选股
    /// </summary>
	public class FavouriteBlockModule : ContentControl, IDisposable
    {
        private BlockStockBar _blockStockBar;
        private LayoutWindow _ownerWindow;
        private DockPanel _favouriteDockPanel = new DockPanel
        {
            LastChildFill = true
        };
        /// <summary>
        /// The grid is switched to my_favourite in the constructor, and then to the bar's block if
        /// the bar has a valid one.
        /// </summary>
        private FavoriteBlockStockGridCtrl _favoriteGrid = new FavoriteBlockStockGridCtrl(board_type.blocks_favourite, default(WatchListType));

        /// <summary>
        /// 自选股
        /// </summary>
        /// <param name="ownerWindow"></param>
        public FavouriteBlockModule(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            _blockStockBar = new BlockStockBar(_ownerWindow);
            this._favouriteDockPanel.Children.Add(_blockStockBar);
            this._favouriteDockPanel.Children.Add(_favoriteGrid);
            DockPanel.SetDock(this._blockStockBar, Dock.Top);
            DockPanel.SetDock(this._favoriteGrid, Dock.Top);
            this._favoriteGrid.BlockStockId = Blocks.my_favourite;

            _blockStockBar.RadioChanged += OnBarEventHander;
            _blockStockBar.Background = Theme.Brushes[BrushKeys.DataRise];
            // When the bar starts with a valid block, it overrides the my_favourite block set just
            // above.
            if (!_blockStockBar.BlockStockId.IsBad)
            {
                ChangeBlock(_blockStockBar.BlockStockId);
            }

            ConsoleCommands.active_sub_page_tabitem.GetCommandBinding(_ownerWindow).Executed += OnActiveSubPage;
            this.Content = this._favouriteDockPanel;
        }

        private void OnActiveSubPage(object sender, ExecutedRoutedEventArgs e)
        {
            sub_page_path_args args = e.Parameter as sub_page_path_args;
            if (PageNames.FavouritesPage != args.target_type)
                return;

            // Only activations coming from a quote page with a usable block id act here. The block
            // is changed before DealLocation so the location applies within the new block.
            if (args.from_type == WhereFromType.quote && args.extra_agrs != null && args.extra_agrs.BlockID != null && !args.extra_agrs.BlockID.IsBad)
            {
                this.ChangeBlock(args.extra_agrs.BlockID);
                _favoriteGrid.DealLocation(args.extra_agrs);
            }
        }

        internal void SelectItem(Block block)
        {
            _blockStockBar.SelectItem(block);
            ChangeBlock(block);
        }

        internal void ChangeBlock(Block changedBlock)
        {
            // The tracking action is sent only when the block actually differs, and only for
            // favourite or recent. The grid is assigned in every case.
            if (!this._favoriteGrid.BlockStockId.Equals(changedBlock))
            {
                if (changedBlock.Equals(Blocks.my_favourite))
                    CbasControl.SendActionInPage(25076, CbasBurying.favourite, "自选股");//自选股
                else if (changedBlock.Equals(Blocks.my_recent))
                    CbasControl.SendActionInPage(25072, CbasBurying.favourite, "最近浏览");//最近浏览
            }

            this._favoriteGrid.BlockStockId = changedBlock;
        }

        public void OnBarEventHander(object sender, FavoriteEventArgs e)
        {
            // Bar events other than BlockChanged are ignored.
            if (e.type == FavoriteCommand.BlockChanged)
            {
                this.ChangeBlock(e.block);
            }
        }

        public void Dispose()
        {
            // Removes the handler so the window's command no longer reaches this module after
            // disposal.
            ConsoleCommands.active_sub_page_tabitem.GetCommandBinding(_ownerWindow).Executed -= OnActiveSubPage;
        }
    }
}
