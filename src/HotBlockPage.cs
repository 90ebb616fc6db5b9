/*
 * Builds a page that stacks two quote grids with a text strip between them. The top grid shows a
 * block grid for the block passed in. The middle is a 25-pixel summary strip. The bottom is a
 * stock grid that starts from the industry block. Both grids sort by rise percentage, highest
 * first. They are tied through widget group Number01: the top grid casts to it and the bottom grid
 * listens on it. The strip's name text block is exposed so outside code can give it a security
 * later.
 */
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// 所有热点页（板块+个股），所有热点
    /// </summary>
    class HotBlockPage : UserControl
    {
        public Widget BlockSecurityGrid { get; private set; }
        public Widget StockSecurityGrid { get; private set; }
        public HotNameTextBlock CenterNameTextBlock { get; private set; }

        /// <summary>
        /// blockFrozonCount and stockFrozonCount set how many leading columns stay frozen in the
        /// top and bottom grid.
        /// </summary>
        public HotBlockPage(Block blockId, int blockFrozonCount, int stockFrozonCount)
        {
            Grid grid = new();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // Rows 0 and 2 split equally the height left after the fixed 25-pixel middle row; for
            // example, 525 pixels of height gives 250 to each grid.
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(50, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(50, GridUnitType.Star) });

            //顶端：板块
            var sgblock = new SecurityGridModel()
            {
                ReqBlock = blockId,
                BoardType = board_type.TimeFreezeHotBlock,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.Descending,
                GridDisplayName = "恒远指数",
                DefaultFrozenColumnCount = blockFrozonCount,
                WidgetGroupType = WidgetGroupType.Synchronous
            };

            BlockSecurityGrid = SecurityGridHelper.CreateSecurityGridByType(sgblock);
            Grid.SetRow(BlockSecurityGrid,0);
            List<WidgetGroup> list1 = new List<WidgetGroup>();
            list1.Add(WidgetGroups.Number01);
            // CastGroups takes a list, so the top grid could cast to several groups; here it holds
            // only Number01, the group the bottom grid listens on.
            BlockSecurityGrid.CastGroups = list1;


            //底部：个股
            var sgstock = new SecurityGridModel()
            {
                ReqBlock = Blocks.industry_type,
                BoardType = board_type.TimeFreezeHotStock,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.Descending,
                GridDisplayName = "恒远指数",
                DefaultFrozenColumnCount = stockFrozonCount,
                IsSupportColumnSet = true,
                IsSupportModifyBlock = false
            };
            StockSecurityGrid = SecurityGridHelper.CreateSecurityGridByType(sgstock);
            Grid.SetRow(StockSecurityGrid, 2);
            StockSecurityGrid.CastGroup = WidgetGroups.Number01;
            StockSecurityGrid.SetBorderBrushKey(BrushKeys.L1);
            StockSecurityGrid.BorderThickness = new Thickness(0, 1, 0, 0);

            //中间文字
            DockPanel tmp = MakeCenterPanel("Product.HotBlockCountTip");
            Grid.SetRow(tmp, 1);

            // Each child's row is set by Grid.SetRow, so the order of these Add calls affects only
            // drawing order, not position.
            grid.Children.Add(BlockSecurityGrid);
            grid.Children.Add(tmp);
            grid.Children.Add(StockSecurityGrid);

            Content = grid;
        }

        /// <summary>
        /// Lays out the strip from left to right: security name, the tip text from resource key
        /// str, a count, then the unit. CenterNameTextBlock is assigned here, so it stays null
        /// until the constructor has called this method. The name and count start empty and are
        /// filled in by their own controls. A DockPanel's last child fills the leftover width, so
        /// the unit text takes the remaining space.
        /// </summary>
        private DockPanel MakeCenterPanel(string str)
        {
            //“\”，只，为热点数量提示。
            CenterNameTextBlock = new HotNameTextBlock()
            {
                Margin = new Thickness(4, 0, 0, 0),
                Text = "",
                VerticalAlignment = VerticalAlignment.Center
            };
            CenterNameTextBlock.SetForegroundKey(BrushKeys.C2);

            var t2 = new TextBlock()
            {
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new Thickness(3, 0, 3, 0)
            };
            t2.SetForegroundKey(BrushKeys.C2);
            // The text is a resource reference, not a fixed string, so the tip follows changes to
            // the resource dictionary.
            t2.SetResourceReference(TextBlock.TextProperty, str);

            var t3 = new HotCountText()
            {
                Text = "",
                VerticalAlignment = VerticalAlignment.Center
            };
            t3.SetForegroundKey(BrushKeys.C2);

            var t4 = new TextBlock()
            {
                Text = " 只",
                VerticalAlignment = VerticalAlignment.Center
            };
            t4.SetForegroundKey(BrushKeys.C2);

            DockPanel panel = new DockPanel();
            panel.SetResourceReference(FontSizeProperty, FontKeys.Smaller);
            panel.Children.Add(CenterNameTextBlock);
            panel.Children.Add(t2);
            panel.Children.Add(t3);
            panel.Children.Add(t4);
            DockPanel.SetDock(CenterNameTextBlock, Dock.Left);
            panel.SetBackgroundKey(BrushKeys.F3);
            return panel;
        }
    }
}
