/*
 * Lets the user pick one block from the list that BlockStockManager returns. It shows the choice
 * as the title of a combo box and raises RadioChanged when the choice changes. Clicking the title
 * either opens the context menu, when no valid block is selected, or re-announces the current
 * block, while the drop-down button toggles the menu. Each time the menu opens, HandleMenuOpened
 * rebuilds its items, hides blocks listed in the "blocks/watches" setting and brings current into
 * line with what is shown. It falls back to Blocks.bad and the default title when needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Ths.Sdk;

using Hevo.Sdk;
using Hevo.Core;
using Product.Base;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    class BlockSelectedControl : UserControl
    {
        
        /// <summary>
        /// Points at the combo's own TitleBlock, so setting title.Text changes the visible label
        /// directly.
        /// </summary>
        protected TextBlock title { get { return block_button.TitleBlock; } }

        public HevoCustomComboBox block_button = new HevoCustomComboBox() { Text = "其他", MinWidth = 16 };
        Separator separa = new Separator() { Height = 1.0 };
        /// <summary>
        /// Menu items are reused across openings; the list only grows, and shown blocks take items
        /// from index 0 upward.
        /// </summary>
        public List<MenuItem> subitems = new List<MenuItem>();
        public ToggleButton button = new ToggleButton() { MinWidth = 16 };

        /// <summary>
        /// An id of zero or less counts as no valid selection for the title click and for the
        /// visibility handler.
        /// </summary>
        public Block current = new Block();
        public bool isFirst;

        bool _isHasOuterBlock;
        
        /// <summary>
        /// When true, becoming visible does not auto-select a block, and opening the menu keeps a
        /// bad selection unless isCheck is passed.
        /// </summary>
        public bool isHasOuterBlock
        {
            get { return _isHasOuterBlock; }
            set { _isHasOuterBlock = value; }
        }

        public void reset()
        {
            title.Text = "其他";
            this.current = Blocks.bad;
        }


        public BlockSelectedControl()
        {
            SetResourceReference(BackgroundProperty, Brushes.Transparent);

            title.MouseDown += OnTitleMouseDown;


            block_button.DropDownButton.Click+=OnDropDownClick;

            menu.Opened += new RoutedEventHandler(HandleMenuOpened);
            menu.Placement = PlacementMode.Bottom;
            menu.PlacementTarget = this;
            this.IsVisibleChanged += OnIsVisibleChanged;
            this.Content = block_button;
        }

        private void OnTitleMouseDown(object sender, MouseButtonEventArgs e)
        {
            // With no valid block, a title click opens the menu instead of raising RadioChanged;
            // Handled keeps the click from going further.
            if (current.id <= 0)
            {
                menu.IsOpen = true;
                e.Handled = true;
                return;
            }
            CbasControl.SendActionInPage(25053, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, "隐藏板块", "自定义板块");
            // Raises BlockChanged again with the unchanged current block, so listeners can refresh
            // it.
            RadioChanged?.Invoke(this, new FavoriteEventArgs() { type = FavoriteCommand.BlockChanged, block = this.current });
            return;
        }

        private void OnDropDownClick(object sender, RoutedEventArgs e)
        {
            menu.IsOpen = !menu.IsOpen;
            e.Handled = true;
            return;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Picks the first listed block without raising RadioChanged, so listeners learn of it
            // only through later calls.
            if (!isHasOuterBlock && current.id <= 0)
            {
                var items = BlockStockManager.current.GetBlockList();
                if (items.Count > 0)
                {
                    var item = items[0];
                    title.Text = item.name;
                    current = new Block(item.id, item.name);
                }
            }
        }

        public ContextMenu menu = new ContextMenu();


        public void HandleMenuOpened(bool isCheck)
        {
            menu.Items.Clear();
            var items = BlockStockManager.current.GetBlockList();
            if (items.Count <= 0)
            {
                title.Text = "其他";
                return;
            }
            // Creates only the missing items: with 3 cached and 5 blocks, items 3 and 4 are added.
            // Each handler reads the item's Tag when it is clicked, so a reused item acts on
            // whatever block it was last bound to.
            for (int i = subitems.Count; i < items.Count; i++)
            {
                var item = new MenuItem();
                item.Click += (sender, e2) =>
                {
                    var subitem = (sender as MenuItem).Tag as BlockStockSubItem;
                    // Clicking the already-selected block does nothing.
                    if (subitem.id != current.id)
                    {
                        current = new Block(subitem.id, subitem.name);
                        title.Text = subitem.name;
                        RadioChanged?.Invoke(this, new FavoriteEventArgs() { type = FavoriteCommand.BlockChanged, block = this.current });
                        CbasControl.SendActionInPage(25053, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, "隐藏板块", "自定义板块");
                    }
                };

                subitems.Add(item);
            }
            // Blocks whose id appears in this comma-separated setting are left out of the menu.
            List<string> watches = personal_center.instance.GetValue("blocks/watches").Split(',').ToList();
            int k = 0;
            bool isCurrentShown = false;
            foreach (var item in items)
            {
                // k counts only shown blocks, so hidden ones do not use up a cached item.
                MenuItem sub = subitems[k];
                List<Security> sts = BlockStockManager.current.GetBlockSecurities(item.id);
                string watch = watches.Find(w => w == item.id.ToString());
                if (string.IsNullOrEmpty(watch))
                {
                    // If the securities list is null, count is null and the label reads "()".
                    int? count = sts?.Count;
                    TextBlock block = new TextBlock() { Text = item.name, MinWidth = 40 };
                    TextBlock block2 = new TextBlock()
                    {
                        Text = string.Format("({0})", count),
                        Padding = new Thickness(1),
                    };
                    StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal };
                    panel.Children.Add(block);
                    panel.Children.Add(block2);
                    sub.Header = panel;
                    sub.Tag = item;
                    sub.IsChecked = false;

                    menu.Items.Add(sub);
                    if (item.id == current.id)
                    {
                        sub.IsChecked = true;
                        isCurrentShown = true;

                        title.Text = item.name;
                    }
                    // While current is bad, the first shown block becomes current, unless an outer
                    // block is set and isCheck is false. No event is raised here.
                    if (current.IsBad)
                    {
                        if(!isHasOuterBlock || isCheck)
                        {
                            if (k == 0)
                            {
                                sub.IsChecked = true;
                                isCurrentShown = true;
                                current = new Block(item.id, item.name);
                                title.Text = item.name;
                            }
                        }
                    }
                    k++;
                }
            }
            // A selection that is hidden or no longer listed is dropped back to the fallback.
            if (!isCurrentShown)
            {
                title.Text = "其他";
                this.current = Blocks.bad;
            }
        }

        /// <summary>
        /// Unlike Invoke, this updates the selection without raising RadioChanged.
        /// </summary>
        internal void NotifyChangeToBlock(Block block)
        {
            this.current = block;
            title.Text = block.name;
        }

        public void HandleMenuOpened(object obj, EventArgs e)
        {
            // Menu openings pass false, so an outer block's bad selection is kept.
            HandleMenuOpened(false);
        }

        public void Invoke(Block block)
        {
            // Stores a copy, but the event carries the caller's own block instance.
            current = new Block(block.id, block.name);
            title.Text = block.name;
            RadioChanged?.Invoke(this, new FavoriteEventArgs() { type = FavoriteCommand.BlockChanged, block =block });
        }
        public string Title
        {
            set { title.Text = value; }
        }

        public delegate void BarEventHandler(object sender, FavoriteEventArgs e);
        public BarEventHandler RadioChanged;

    }
}
