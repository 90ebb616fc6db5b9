/*
 * Lays out a pool of 16 block widgets, held in the shared BlockSameBar, on a grid of the requested
 * columns and rows, and hides the widgets beyond col × row. The constructor and SetRowAndCol both
 * go through InitPage, which builds the widgets and grid once and on later calls only re-places
 * them. When the bar already holds a position map, each widget's cell, block and colour come from
 * it. Otherwise a default map is built from Blocks.my_favourite plus the block list. Both maps are
 * then written out through PositionBlockManager, and a mouse press moves the single InLayout
 * highlight.
 */
using Ths.Sdk;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Util;

using Hevo.Interface;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using System.Linq;

namespace Product.FuturePro
{
    class BlockSameColPage : System.Windows.Controls.UserControl, ISetRowCol
    {
        /// <summary>
        /// Holds the shared state: the widget pool, position map and colour map all live on it, so
        /// they outlive this page's grid.
        /// </summary>
        BlockSameBar bar;
        /// <summary>
        /// Built on the first InitPage call and reused afterwards; its row and column definition
        /// counts decide whether a later call can return early.
        /// </summary>
        System.Windows.Controls.Grid grid;
        SingleBlockColWidget selected_grid;
        public BlockSameColPage(int col, int row, BlockSameBar _bar) 
        {
            bar = _bar;
            SetRowAndCol(col, row);            
            // The grid exists only after SetRowAndCol has run InitPage, so Content is set after
            // it.
            Content = grid;
        }
        public void SetRowAndCol(int Col, int Row)
        {
            InitPage(Col, Row, bar);
        }

        private void HandleGridPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            SingleBlockColWidget mw = sender as SingleBlockColWidget;
            if (mw != null)
            {
                // Pressing the widget that is already selected changes nothing; otherwise the old
                // highlight is cleared before the new one is set, so only one widget stays
                // InLayout.
                if (selected_grid == null || selected_grid != mw)
                {
                    selected_grid?.SetGroupType(WidgetGroups.NoGroup);
                    mw.SetGroupType(WidgetGroups.InLayout);
                    selected_grid = mw;
                }
            }
        }
       
        #region private function

        /// <summary>
        /// 矩陣行列共用 做排版
        /// </summary>
        private void InitPage(int col, int row, BlockSameBar bar)
        {
            // Any exception escaping the steps below is swallowed, so a failed layout stays as far
            // as it got and saves nothing further.
            try
            {
                // The pool is created only when the bar has none, so a bar that already holds
                // widgets keeps them with whatever handlers they have.
                if (bar.memeoryDataGrid == null ||bar.memeoryDataGrid.Count == 0)
                {
                    bar.memeoryDataGrid = new Dictionary<int, FrameworkElement>();
                    for (int i = 0;i<16;i++)
                    {
                        SingleBlockColWidget mw = new SingleBlockColWidget(bar, Blocks.bad, i);
                        if(i == 0)
                        {
                            selected_grid = mw;
                            selected_grid.SetGroupType(WidgetGroups.InLayout);
                        }
                        mw.PreviewMouseDown += new MouseButtonEventHandler(HandleGridPreviewMouseDown);
                        bar.memeoryDataGrid[i] = mw;
                    }
                }

                if (grid == null)
                {
                    grid = new Grid();
                    for(int i = 0; i < 16; i ++)
                    {
                       
                        grid.Children.Add(bar.memeoryDataGrid[i]);
                      
                    }
                    grid.SetBackgroundKey(BrushKeys.F1);
                }
                else
                {
                    if (row == grid.RowDefinitions.Count && col == grid.ColumnDefinitions.Count)
                    {
                        return;
                    }
                }
                controls_helper.set_grid_column_row(grid, col, row, true);

                Dictionary<int, Block> PositionSameCol = bar.PositionSameCol;
                // Number of visible cells; e.g. 3 columns by 2 rows shows widgets 0 to 5 and hides
                // 6 to 15.
                int count = col * row;
                if (PositionSameCol != null && PositionSameCol.Count > 0)
                {
                    // A saved position map without colours gets 16 default F1 colours, which are
                    // saved at once.
                    if (bar.PositionSameColColor == null ||
                        bar.PositionSameColColor.Count == 0)
                    {
                        bar.PositionSameColColor = bar.PositionSameColColor ?? new Dictionary<int, string>();
                        for (int k = 0; k < 16; k++)
                        {
                            bar.PositionSameColColor[k] = BrushKeys.F1;
                        }
                        PositionBlockManager.CreatePositionColorXml(
                                bar.RowCount, bar.ColCount, bar.PositionSameColColor);
                    }
                    for (int index = 0; index < bar.memeoryDataGrid.Count; index++)
                    {
                        try
                        {
                            if ((index + 1) > count)
                            {
                                bar.memeoryDataGrid[index].Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                // The cell comes from the key of the index-th entry in dictionary
                                // order: with 4 columns, key 6 lands in row 1, column 2.
                                int i = PositionSameCol.ElementAt(index).Key / col;
                                int j = PositionSameCol.ElementAt(index).Key % col;
                                FrameworkElement fw = bar.memeoryDataGrid[index];
                                Grid.SetColumn(fw, j);
                                Grid.SetRow(fw, i);
                                (fw as IIndexSettable).CurrentIndex = index;
                                (fw as IBlockSettable).block = new Block(PositionSameCol[index].id, PositionSameCol[index].name); ;
                                // The colour is also taken by enumeration position; a missing
                                // brush resets that slot to F1.
                                Brush brush = Theme.Brushes[bar.PositionSameColColor.ElementAt(index).Value];
                                if (bar.PositionSameColColor == null ||
                                        bar.PositionSameColColor.Count == 0 || brush == null)
                                {
                                    bar.PositionSameColColor[index] = BrushKeys.F1;
                                    (fw as IColorSettable).BrusheKey = BrushKeys.F1;
                                }
                                else
                                {
                                    (fw as IColorSettable).BrusheKey = bar.PositionSameColColor.ElementAt(index).Value;
                                }
                                fw.Visibility = Visibility.Visible;
                            }
                        }
                        catch
                        {
                            // A failure on one widget, such as a missing key, skips only that
                            // widget.
                            continue;
                        }
                    }
                }
                else
                {
                    // With no saved layout, defaults are built, with Blocks.my_favourite in slot 0
                    // at the top-left cell.
                    bar.PositionSameCol = new Dictionary<int, Block>();
                    bar.PositionSameColColor = new Dictionary<int, string>();
                    for (int i = 0; i < 16; i++)
                    {
                        bar.PositionSameColColor[i] = BrushKeys.F1;
                    }
                    bar.PositionSameCol[0] = Blocks.my_favourite;
                    FrameworkElement fw = bar.memeoryDataGrid[0];
                    (fw as IBlockSettable).block = Blocks.my_favourite;
                    (fw as IIndexSettable).CurrentIndex = 0;
                    Grid.SetColumn(fw, 0);
                    Grid.SetRow(fw, 0);
                    List<BlockStockSubItem> list =
                                BlockStockManager.current.GetBlockList();
                    for (int i = 0; i < bar.memeoryDataGrid.Count - 1; i ++)
                    {
                        // Slot i + 1 goes in row-major order; with 3 columns, slot 4 lands in row
                        // 1, column 1.
                        int row2 = (i + 1) / col;
                        int col2 = (i + 1) % col;
                        Block block = Blocks.bad;
                        try
                        {
                            // Slot i + 1 takes list entry i, and slots past the end of the list
                            // get Blocks.bad.
                            if (i + 1 > list.Count)
                            {
                                block = Blocks.bad;
                            }
                            else
                            {
                                block = new Block(list[i].id, list[i].name);
                            }

                            fw = bar.memeoryDataGrid[i + 1];

                            Grid.SetColumn(fw, col2);
                            Grid.SetRow(fw, row2);
                            // Widgets at or beyond col × row are hidden and keep their previous
                            // block and index.
                            if (i + 1 >= count)
                            {
                                fw.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                fw.Visibility = Visibility.Visible;
                                (fw as IBlockSettable).block = block;
                                (fw as IIndexSettable).CurrentIndex = i + 1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // Recorded even when placing the widget threw, so the map gets an entry
                        // for each slot the loop visits.
                        bar.PositionSameCol[i + 1] = block;
                    }

                    // Slots outside the visible cells are then reset to Blocks.bad in the map;
                    // when col × row is 16 or more, nothing changes.
                    for (int i = col * row; i < 16; i++)
                    {
                        bar.PositionSameCol[i] = Blocks.bad;
                    }
                }
                // Both maps are saved with the bar's own RowCount and ColCount, not the col and
                // row passed in.
                PositionBlockManager.CreatePositionXml(bar.RowCount, bar.ColCount,
                        bar.PositionSameCol);
                PositionBlockManager.CreatePositionColorXml(bar.RowCount, bar.ColCount,
                        bar.PositionSameColColor);
            }
            catch(Exception)
            {

            }
        }

        #endregion
    }
}
