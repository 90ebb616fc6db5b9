/*
 * Builds a futures hot-topic page as a three-row grid: a top security grid bound to the given
 * block, a fixed-height middle strip of text, and a bottom security grid bound to
 * Blocks.industry_type in board mode. The constructor creates both grids through a shared factory,
 * then assembles the middle strip with MakeCenterPanel. The top grid's CastGroups and the bottom
 * grid's CastGroup are both WidgetGroups.Number01, which pairs the two grids.
 */
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Hevo.UI;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Product.FuturePro
{
    //期货热门题材页 (组合控件)
    internal class hot_block_page : UserControl
    {
        /// <summary>
        /// Set only by the constructor; the same widget sits in row 0.
        /// </summary>
        public Widget block_list;
        public Widget stock_list;
        public HotNameTextBlock center_name_text;

        /// <summary>
        /// Creates an in-layout security grid whose function depends only on focuse_index: 0 gives
        /// SwitchBoard, any other value gives SwitchMember. The block is applied by the caller
        /// afterwards.
        /// </summary>
        static Widget create_security_grid_by_collection_id(Block id,int focuse_index)
        {
            Widget r = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid, null);
            r.CastGroup = WidgetGroups.InLayout;
            (r as IFunctionSettable).hevo_func = (focuse_index == 0) ? hevo_function.SwitchBoard : hevo_function.SwitchMember;
            return r;
        }

        public hot_block_page(Block bk_id)
        {
            // Rows are 50*, 25 px, 50*, so the two grids split whatever height remains equally; at
            // 525 px each gets 250.
            var maingrid = new Grid();
            maingrid.ColumnDefinitions.Add(new ColumnDefinition());
            maingrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(50, GridUnitType.Star) });
            maingrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            maingrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(50, GridUnitType.Star) });

            // Index 0 makes this the board-switching grid.
            block_list = create_security_grid_by_collection_id(bk_id,0);
            block_list.CastGroupType = WidgetGroupType.List;
            (block_list as IBlockSettable).block = bk_id;
            Grid.SetRow(block_list, 0);
            block_list.CastGroups = new List<WidgetGroup>() { WidgetGroups.Number01 };
            stock_list = create_security_grid_by_collection_id(Blocks.industry_type, 1);
            (stock_list as IBoardTypeSettable).SetBoardType(board_type.Board);
            (stock_list as IBlockSettable).block = Blocks.industry_type;
            Grid.SetRow(stock_list, 2);
            stock_list.CastGroup = WidgetGroups.Number01;
            // A 1-pixel top border only, drawn with BrushKeys.L1, separates the bottom grid from
            // the middle strip.
            stock_list.SetBorderBrushKey(BrushKeys.L1);
            stock_list.BorderThickness = new Thickness(0, 1, 0, 0);

            DockPanel center_panel = MakeCenterPanel("Product.HotBlockCountTip");
            Grid.SetRow(center_panel, 1);

            maingrid.Children.Add(block_list);
            maingrid.Children.Add(center_panel);
            maingrid.Children.Add(stock_list);
            Content = maingrid;
            (block_list as ISecuritySearchConfig).registe_hotpage_parent_mousedown();
        }

        /// <summary>
        /// The str argument is a resource key, not literal text. The name and count start empty and
        /// are filled elsewhere; only the name control is kept in a field.
        /// </summary>
        private DockPanel MakeCenterPanel(string str)
        {
            center_name_text = new HotNameTextBlock()
            {
                Margin = new Thickness(4, 0, 0, 0),
                Text = "",
                VerticalAlignment = VerticalAlignment.Center
            };
            center_name_text.SetForegroundKey(BrushKeys.C2);
            var tipLable = new TextBlock()
            {
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new Thickness(3, 0, 3, 0)
            };
            tipLable.SetForegroundKey(BrushKeys.C2);
            // A resource reference makes the tip text follow changes to the resource dictionary.
            tipLable.SetResourceReference(TextBlock.TextProperty, str);
            var center_count_text = new HotCountText() { Text = "", VerticalAlignment = VerticalAlignment.Center };
            center_count_text.SetForegroundKey(BrushKeys.C2);
            var center_end_text = new TextBlock() { Text = " 只", VerticalAlignment = VerticalAlignment.Center };
            center_end_text.SetForegroundKey(BrushKeys.C2);

            var center_panel = new DockPanel();
            // Font size set on the panel is inherited by all four child texts.
            center_panel.SetResourceReference(Control.FontSizeProperty, FontKeys.Smaller);
            center_panel.Children.Add(center_name_text);
            center_panel.Children.Add(tipLable);
            center_panel.Children.Add(center_count_text);
            center_panel.Children.Add(center_end_text);
            // Other children keep DockPanel's default left dock, and the last child fills the
            // remaining width.
            DockPanel.SetDock(center_name_text, Dock.Left);
            center_panel.SetBackgroundKey(BrushKeys.F3);
            return center_panel;
        }

    }
}
