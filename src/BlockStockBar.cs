using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// Toolbar of the 自选股 module: tags for the watchlist and the recently viewed list, then the
    /// user's own blocks in a drop-down. A choice is reported through RadioChanged with
    /// FavoriteCommand.BlockChanged.
    /// </summary>
    public class BlockStockBar : UserControl
    {
        private readonly LayoutWindow _ownerWindow;
        private readonly DockPanel _panel = new DockPanel { LastChildFill = false };
        private readonly Dictionary<HevoTag, Block> _tags = new Dictionary<HevoTag, Block>();
        private readonly BlockSelectedControl _blockSelected = new BlockSelectedControl { isHasOuterBlock = true };

        public event EventHandler<FavoriteEventArgs> RadioChanged;

        /// <summary>
        /// The list now chosen; it starts on the watchlist.
        /// </summary>
        public Block BlockStockId { get; private set; } = Blocks.my_favourite;

        public BlockStockBar(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            AddTag("自选股", Blocks.my_favourite);
            AddTag("最近浏览", Blocks.my_recent);
            _blockSelected.RadioChanged += (sender, e) => Choose(e.block);
            _panel.AddChild(_blockSelected, Dock.Left);
            Content = _panel;
            SelectItem(BlockStockId);
        }

        private void AddTag(string text, Block block)
        {
            var tag = new HevoTag { Content = text, Margin = new Thickness(5, 3, 5, 3), Padding = new Thickness(7, 0, 7, 0) };
            tag.Click += (sender, e) => Choose(block);
            _tags[tag] = block;
            _panel.AddChild(tag, Dock.Left);
        }

        private void Choose(Block block)
        {
            SelectItem(block);
            RadioChanged?.Invoke(this, new FavoriteEventArgs { type = FavoriteCommand.BlockChanged, block = block });
        }

        /// <summary>
        /// Shows the block as chosen without raising RadioChanged; a block without a tag is shown
        /// in the drop-down of the user's blocks, which is cleared when a tag is chosen.
        /// </summary>
        public void SelectItem(Block block)
        {
            BlockStockId = block;
            bool hasTag = false;
            foreach (var pair in _tags)
            {
                pair.Key.IsChecked = pair.Value.Equals(block);
                hasTag |= pair.Value.Equals(block);
            }
            if (hasTag)
                _blockSelected.reset();
            else
                _blockSelected.NotifyChangeToBlock(block);
        }
    }
}
