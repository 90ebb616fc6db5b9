/*
 * Shows two industry quote grids side by side: a top-industry grid on the left and a highest-index
 * grid on the right, linked through widget group Number01. A security assigned to the page goes to
 * both grids only when all three conditions hold: the page is visible, both grids accept a
 * security, and the security's market is one of the listed Shanghai or Shenzhen markets.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Hevo.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// 指数页
    /// </summary>
    public class RelatedPage : UserControl, IModuleGroup
    {
        public Widget BlockSecurityGrid;
        public Widget StockSecurityGrid;

        /// <summary>
        /// Only securities in these five markets are forwarded to the grids; any other security is
        /// stored but not passed on.
        /// </summary>
        private static readonly HashSet<Market> _supportedMarkets = new HashSet<Market>()
        {
            Markets.ShanghaiStockA,
            Markets.ShanghaiStockB,
            Markets.ShanghaiRisk,
            Markets.ShenzhenStockA,
            Markets.ShenzhenStockB,
        };

        #region ISecuritySettable
        private Security _security = Security.BadSecurity;
        /// <summary>
        /// Records whether the last assignment happened while visible, so a repeat of the same
        /// security is skipped only if the previous assignment also happened while visible.
        /// </summary>
        private bool _securitySetWhileVisible;
        public Security security
        {
            get { return _security; }
            set
            {
                if (_security == value && _securitySetWhileVisible)
                    return;
                _security = value;
                _securitySetWhileVisible = Visibility == Visibility.Visible;
                // While hidden the new value is only stored; the grids are not updated until a
                // later assignment arrives while visible, even of the same security.
                if (!_securitySetWhileVisible)
                    return;
                if (BlockSecurityGrid is not ISecuritySettable || StockSecurityGrid is not ISecuritySettable)
                    return;
                if(!_supportedMarkets.Contains(_security.Market))
                    return;
                (BlockSecurityGrid as ISecuritySettable).security = _security;
                (StockSecurityGrid as ISecuritySettable).security = _security;
            }
        }
        #endregion



        public RelatedPage()
        {
            Grid grid = new Grid();
            grid.MinHeight = 155;
            // The two columns split the width 40:60; a 1000-pixel page gives 400 to the block grid
            // and 600 to the stock grid.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(40, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(60, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition());

            // The block grid stays in column 0 by default and casts to Number01, the group the
            // stock grid listens on.
            BlockSecurityGrid = CreateSecurityGridByCollectionId(Blocks.industry_type, board_type.top_industry);
            List<WidgetGroup> list = new List<WidgetGroup>();
            list.Add(WidgetGroups.Number01);
            BlockSecurityGrid.CastGroups = list;
            StockSecurityGrid = CreateSecurityGridByCollectionId(Blocks.industry_type, board_type.highest_index);
            StockSecurityGrid.CastGroup = WidgetGroups.Number01;
            Grid.SetColumn(StockSecurityGrid, 1);
            grid.Children.Add(BlockSecurityGrid);
            grid.Children.Add(StockSecurityGrid);
            Content = grid;
        }


        /// <summary>
        /// Builds a grid for block id that sorts by rise percentage, highest first, is named after
        /// the block and has no frozen columns.
        /// </summary>
        private static Widget CreateSecurityGridByCollectionId(Block id, board_type boardType)
        {
            var sg = new SecurityGridModel()
            {
                ReqBlock = id,
                BoardType = boardType,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.Descending,
                GridDisplayName = id.name,
                DefaultFrozenColumnCount = 0
            };
            return SecurityGridHelper.CreateSecurityGridByType(sg);
        }
    }
}
