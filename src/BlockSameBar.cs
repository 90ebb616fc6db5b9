using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// Bar above the sector columns: one tag per grid size. It also holds what the columns share:
    /// the sixteen column widgets, the block and colour of each position, and the linked pairs.
    /// A new size is reported through RadioChanged with FavoriteCommand.BlockSameCol.
    /// </summary>
    public class BlockSameBar : UserControl
    {
        private readonly List<FavouriteBarButtonInfo> _layoutInfos = new List<FavouriteBarButtonInfo>
        {
            new FavouriteBarButtonInfo { Col = 2, Row = 1, Name = "2×1" },
            new FavouriteBarButtonInfo { Col = 2, Row = 2, Name = "2×2" },
            new FavouriteBarButtonInfo { Col = 3, Row = 2, Name = "3×2" },
            new FavouriteBarButtonInfo { Col = 4, Row = 4, Name = "4×4" },
        };

        public int ColCount { get; private set; }
        public int RowCount { get; private set; }
        /// <summary>The block and colour of each position, as the sector columns last saved them.</summary>
        public Dictionary<int, Block> PositionSameCol = PositionBlockManager.ReadPositionXml();
        public Dictionary<int, string> PositionSameColColor = PositionBlockManager.ReadPositionColorXml();
        public Dictionary<int, FrameworkElement> memeoryDataGrid;
        /// <summary>Pairs of column indexes that scroll together.</summary>
        public List<Tuple<int, int>> GroupList = new List<Tuple<int, int>>();

        public event EventHandler<FavoriteEventArgs> RadioChanged;

        public BlockSameBar()
        {
            var panel = new DockPanel { LastChildFill = false };
            panel.SetBackgroundKey(BrushKeys.F3);
            foreach (var info in _layoutInfos)
            {
                var tag = new HevoTag { Content = info.Name, Tag = info, Margin = new Thickness(5, 3, 5, 3), Padding = new Thickness(7, 0, 7, 0) };
                tag.Click += (sender, e) => SetLayout(info);
                panel.AddChild(tag, Dock.Left);
            }
            (panel.Children[1] as HevoTag).IsChecked = true;
            ColCount = _layoutInfos[1].Col;
            RowCount = _layoutInfos[1].Row;
            Content = panel;
        }

        private void SetLayout(FavouriteBarButtonInfo info)
        {
            ColCount = info.Col;
            RowCount = info.Row;
            RadioChanged?.Invoke(this, new FavoriteEventArgs { type = FavoriteCommand.BlockSameCol });
        }
    }
}
