/*
 * Builds the foreign futures page: a bar above a contract grid, which
 * FuturesPage.MakeListWithCharts places beside the charts. When the grid's selection changes,
 * FutureHelper.HandleSecurityGridSelectionChanged is called. When the bar's radio changes, the
 * shared static ForeignFutures.ForeignSecuritiesList is loaded and a copy is handed to the grid.
 * RadioChanged is subscribed before SetTargetHevoThirdTag(0) runs.
 */
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// 外盘页（外盘期货）：外盘栏在合约列表之上，右侧上下两个走势图
    /// </summary>
    public class OuterDisePage : UserControl
    {
        private readonly LayoutWindow _ownerWindow;
        private readonly BlockThirdBar _foreignBar = new BlockThirdBar();
        private readonly Widget _contractGrid;

        public OuterDisePage(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            // The grid is sorted by name in ascending order and freezes its first two columns; its
            // rows come only from OutSetLocalSecurities in the radio handler.
            _contractGrid = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel
            {
                ReqBlock = Blocks.local_securities,
                BoardType = board_type.ForeignMarketContract,
                SortField = QuoteFields.security_name,
                SortOrder = SortOrder.Ascending,
                GridDisplayName = "外盘",
                IsFloatHorizontalScrollbar = true,
                DefaultFrozenColumnCount = 2
            });
            (_contractGrid as IChangeCodeNotify).SendProcessMessage += FutureHelper.HandleSecurityGridSelectionChanged;

            _foreignBar.AddButtonMapping("Product.ForeignSecurities", BlockBarCommand.query, Blocks.local_securities);
            _foreignBar.RadioChanged += ForeignBar_RadioChanged;

            var panel = new DockPanel { LastChildFill = true };
            panel.AddChild(_foreignBar, Dock.Top);
            // Both children dock to the top, and LastChildFill lets the grid, the last child, take
            // the remaining height.
            panel.AddChild(_contractGrid, Dock.Top);

            Content = FuturesPage.MakeListWithCharts(_ownerWindow, panel, "OuterDiseWidth");

            _foreignBar.SetTargetHevoThirdTag(0);
        }

        /// <summary>
        /// Lists the foreign futures contracts. The list is fetched once and kept while it is not
        /// empty, as the multi-contract page keeps it.
        /// </summary>
        private async void ForeignBar_RadioChanged(object sender, BarEventArgs e)
        {
            try
            {
                // A fetch that returns an empty list leaves the count at zero, so the next radio
                // change fetches again.
                if (ForeignFutures.ForeignSecuritiesList.Count == 0)
                {
                    ForeignFutures.ForeignSecuritiesList = await ForeignFutures.GetForeignFutures();
                }
                (_contractGrid as ISecurityGrid).OutSetLocalSecurities(new List<Security>(ForeignFutures.ForeignSecuritiesList));
            }
            catch (Exception ex)
            {
                // If the fetch or the grid update fails, the error is logged and the grid keeps
                // its previous rows; the catch also stops the exception from leaving this async
                // void method.
                APMLogger.AddQuoteExceptionAndLocal(ex, "OuterDisePage.ForeignBar_RadioChanged");
            }
        }
    }
}
