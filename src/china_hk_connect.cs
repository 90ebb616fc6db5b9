/*
 * Builds a page with a fixed 104-pixel summary title above a single tab that holds a block button
 * bar and a security grid. Clicking a bar button sends the chosen block to every security grid in
 * that tab, then re-raises RadioChanged for outside listeners.
 */
using System;
using Hevo.Interface;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Sdk.ModuleModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Hevo.UI;
using Hevo.Sdk;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    public class china_hk_connect : UserControl
    {
        private WidgetContainer main_tab = new WidgetContainer(false);

        /// <summary>
        /// Raised only after a quote block has been applied to the grids. Other bar commands and
        /// bad blocks return before it.
        /// </summary>
        public event Action<object, BarEventArgs> RadioChanged;

        /// <summary>
        /// selectedIndex picks the bar button selected at start. Out-of-range values fall back to
        /// the button keyed Product.ShanghaiStockExchange.
        /// </summary>
        public china_hk_connect(int selectedIndex = 0)
        {
            InitLayout(selectedIndex);

            Grid main_grid = new Grid();
            this.main_tab.SetBackgroundKey(Hevo.UI.BrushKeys.F1);
            main_grid.ColumnDefinitions.Add(new ColumnDefinition());
            main_grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(104, GridUnitType.Pixel) });
            main_grid.RowDefinitions.Add(new RowDefinition());

            main_grid.Children.Add(new china_hk_connect_title());

            Grid.SetRow(this.main_tab, 1);
            main_grid.Children.Add(this.main_tab);
            Content = main_grid;
        }

        private void InitLayout(int index)
        {
            BlockThirdBar block_third_bar = new BlockThirdBar();
            block_third_bar.RadioChanged += ThirdBarBarRadioChanged;
            block_third_bar.AddButtonMapping("Product.ShanghaiStockExchange", BlockBarCommand.Quote, Blocks.sh_through);
            block_third_bar.AddButtonMapping("Product.ShenStockExchange", BlockBarCommand.Quote, Blocks.sz_hk);

            // The grid starts on the same block as the first button, sorted by rise percentage
            // with the highest first.
            Widget grid = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel()
            {
                ReqBlock = Blocks.sh_through,
                BoardType = board_type.hk_atrread,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.Descending,
                GridDisplayName = Blocks.sh_through.name,
            });

            DockPanel tabItemContent = new DockPanel();
            tabItemContent.AddChild(block_third_bar, Dock.Top);
            tabItemContent.AddChild(grid, Dock.Top);

            // The bar keeps the tab item it belongs to, so the radio handler can search that tab
            // for grids.
            block_third_bar.TargetTabItem = main_tab.add_tag_and_item("Product.HKStock", tabItemContent);

            if (index >= 0 && index < block_third_bar.MainPanel.Children.Count)
            {
                block_third_bar.SetTargetHevoThirdTag(index);
            }
            else
            {
                block_third_bar.SetTargetHevoThirdTag("Product.ShanghaiStockExchange");
            }
        }

        /// <summary>
        /// Only a Quote command supplies a block. Anything else leaves the block as Blocks.bad, and
        /// the handler returns without touching the grids. Each non-null grid found gets the block
        /// name as its display name and then requests that block's securities.
        /// </summary>
        private void ThirdBarBarRadioChanged(object sender, BarEventArgs e)
        {
            BarEventArgs barEvent = e;
            TabItem targetTabItem = (sender as BlockThirdBar).TargetTabItem;
            if (targetTabItem == null)
            {
                return;
            }
            Block bkblock = Blocks.bad;
            if (barEvent.type == BlockBarCommand.Quote)
            {
                bkblock = barEvent.block;
            }
            IEnumerable<Hevo.Interface.ISecurityGrid> children = Hevo.Sdk.Helpers.FindLogicChildren<Hevo.Interface.ISecurityGrid>(targetTabItem);
            if (bkblock.IsBad)
            {
                return;
            }
            foreach (var child in children)
            {
                if (child != null)
                {
                    ISecurityGrid current = child;
                    current.DisplayName = bkblock.name;
                    current.RequestBlockSecurities(bkblock);
                }
            }
            RadioChanged?.Invoke(sender, e);
        }
    }
}
