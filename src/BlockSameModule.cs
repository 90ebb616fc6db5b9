/*
 * Stacks the BlockSameBar above a BlockSameColPage in a DockPanel whose last child, the page,
 * fills the remaining space, and starts the page at the bar's current columns and rows.
 */
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Util;
using System.Windows;
using System.Windows.Controls;

namespace Product.FuturePro
{
    class BlockSameModule : ContentControl
    {
        BlockSameColPage _commonBlockSameColPage;
        DockPanel _blockSameContainer = new DockPanel() { LastChildFill = true };
        BlockSameBar _blockSameBar = new BlockSameBar();

        public BlockSameModule()
        {
            _blockSameContainer.Children.Add(_blockSameBar);
            // The page shares this bar, so both read and write its widget pool and maps.
            _commonBlockSameColPage = new BlockSameColPage(_blockSameBar.ColCount, _blockSameBar.RowCount, _blockSameBar);
            _blockSameContainer.Children.Add(_commonBlockSameColPage);

            DockPanel.SetDock(_blockSameBar, Dock.Top);
            DockPanel.SetDock(_commonBlockSameColPage, Dock.Top);

            // Whenever the bar raises RadioChanged, the page is resized to the bar's updated
            // ColCount and RowCount.
            _blockSameBar.RadioChanged += OnBarEventHander;
            Content = _blockSameContainer;
        }

        /// <summary>
        /// 列表改變後聯動改變矩陣的row,col
        /// </summary>
        public void OnBarEventHander(object sender, FavoriteEventArgs e)
        {
            ((ISetRowCol)_commonBlockSameColPage).
                                        SetRowAndCol(_blockSameBar.ColCount, _blockSameBar.RowCount);
        }
    }
}
