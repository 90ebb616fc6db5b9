using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.UI;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// Tab strip of the favourites page: one tag per watchlist, in the order of the tab indexes
    /// that FavoriteModule saves (0 futures, 1 platform, 2 arbitrage). The arbitrage tag is added
    /// only when arbitrage quotes are on.
    /// </summary>
    public class FavouriteBar
    {
        private readonly DockPanel _dockPanel = new DockPanel { LastChildFill = false };

        /// <summary>
        ///     布局按钮
        /// </summary>
        public List<HevoTag> LayoutButton = new List<HevoTag>();

        public FavouriteBar(int selectedIndex, bool diyArbitrageEnable)
        {
            _dockPanel.SetBackgroundKey(BrushKeys.F3);
            var names = new List<string> { "期货通自选", "平台自选" };
            if (diyArbitrageEnable)
                names.Add("自定义套利");
            for (int i = 0; i < names.Count; i++)
            {
                var tag = new HevoTag
                {
                    Margin = new Thickness(5, 3, 5, 3),
                    Padding = new Thickness(7, 0, 7, 0),
                    BorderThickness = new Thickness(0),
                    Content = names[i],
                    IsChecked = i == selectedIndex
                };
                LayoutButton.Add(tag);
                _dockPanel.Children.Add(tag);
            }
        }

        /// <summary>
        ///     获取自选股切换栏
        /// </summary>
        public DockPanel GetFavouriteBar()
        {
            return _dockPanel;
        }
    }
}
