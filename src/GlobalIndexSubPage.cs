/*
 * Builds a quotation page for global indexes, with a chart group at the middle top, a header and
 * security brief board on the right, and a lower right cell whose security list depends on the
 * current market. Setting security, directly or through handled_keyboard_event, swaps that lower
 * cell between a VIX list and an important-index list. Each list is built once, on first need, and
 * reused afterwards. The constructor must run first, because the setter writes into the
 * _rightBottom cell it creates.
 */
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using System.Windows;
using System.Windows.Controls;
using Ths.Sdk;

namespace Product.FuturePro
{
    public class GlobalIndexSubPage : QuotationSubPage, ISubPageHandlers
    {
        /// <summary>
        /// Both grids stay null until the security setter first needs them; after that the same
        /// instance is put back each time the market switches.
        /// </summary>
        private Widget _subVix;
        private Widget _subGlobal;
        /// <summary>
        /// Kept after construction because the security setter later fills its second cell.
        /// </summary>
        private FuturesLayout _rightBottom;
        private Widget brief_board;

        /// <summary>
        /// Holds the last accepted keyboard result; rejected results never replace it.
        /// </summary>
        private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();
        public GlobalIndexSubPage(string Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            this.PageName = Key;

            RightLayout.Width = 252D;
            MiddleTopLayout.Child = MakeChargroup();
            BottomLayout.Child = BottomContainer;
            FuturesLayout rightLayout = new FuturesLayout();
            RightLayout.Child = rightLayout;
            // The Auto row sizes to the header, and the Star row takes all remaining height, so
            // the lower area grows with the window.
            rightLayout.DivideToChilds(Dock.Top, new GridLength(1, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));
            var rightTop = rightLayout.ChildCell_0;
            _rightBottom = rightLayout.ChildCell_1;
            // Split again the same way: the brief board sizes to its content on top, and the
            // market-dependent grid fills the rest.
            _rightBottom.DivideToChilds(Dock.Top, new GridLength(1, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));

            rightTop.SetContent(MakeHeader(Key));
            _rightBottom.ChildCell_0.SetContent(MakeStatusBoard());
        }

        private Widget MakeChargroup()
        {
            // Indicator lists are looked up by PageName, so the constructor assigns PageName
            // before calling this.
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);

            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);

            return MakeChartContainer();
        }

        public override Security security
        {
            get
            {
                return base.security;
            }
            set
            {
                // Returning early on an unchanged security avoids setting the lower cell content
                // again.
                if (base.security == value) return;
                base.security = value;
                // Example: switching from a VIX security to a global index creates _subGlobal on
                // the first switch only, and switching back reuses the cached _subVix.
                if (security.Market == Markets.VIX)
                {
                    if (_subVix == null) MakeRightBottomVixWidget();
                    _rightBottom.ChildCell_1.SetContent(_subVix);
                }
                else
                {
                    if (_subGlobal == null) MakeRightBottomGlobalWidget();
                    _rightBottom.ChildCell_1.SetContent(_subGlobal);
                }
            }
        }

        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }

        private WidgetContainer MakeStatusBoard()
        {
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard, null);
            brief_board.CastGroup = WidgetGroups.InLayout;
            WidgetContainer briefContainer = new WidgetContainer(false);
            briefContainer.SetSingleWidget(brief_board, "Common.Func.QuotationBoard", "行情盘口");
            return briefContainer;
        }

        private void MakeRightBottomGlobalWidget()
        {
            // Global list: the important_index block sorted by rise percentage, highest first.
            SecurityGridModel model = new SecurityGridModel
            {
                ReqBlock = Blocks.important_index,
                BoardType = board_type.global_index,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.Descending,
                GridDisplayName = Blocks.important_index.name,
                WidgetGroupType = WidgetGroupType.LargeWindow,
            };
            _subGlobal = SecurityGridHelper.CreateSecurityGridByType(model);
            (_subGlobal as ISecurityGridSelectionInterface).AutoSelectedFirstSecurity = false;
        }
        private void MakeRightBottomVixWidget()
        {
            // VIX list: sorted by security name in ascending order, with one frozen column and
            // order menu items enabled, unlike the global list.
            SecurityGridModel model = new SecurityGridModel
            {
                ReqBlock = Blocks.VIX,
                IsSupportOrderMenuItem = true,
                BoardType = board_type.vix,
                SortField = QuoteFields.security_name,
                SortOrder = SortOrder.Ascending,
                GridDisplayName = Blocks.VIX.name,
                DefaultFrozenColumnCount = 1,
                WidgetGroupType = WidgetGroupType.LargeWindow,
            };
            _subVix = SecurityGridHelper.CreateSecurityGridByType(model);
            (_subVix as ISecurityGridSelectionInterface).AutoSelectedFirstSecurity = false;
        }

        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            // Null or bad securities are dropped before anything is stored, so pre_args and the
            // page security keep their previous values.
            if (Hevo.Core.Security.IsNullOrBad(e.NewSecurity))
            {
                return;
            }

            pre_args = e;
            // Goes through the overridden setter, which also swaps the lower right grid by market.
            this.security = e.NewSecurity;
            // The warning service is given the same security, converted to its DTO form.
            AppService.GetService<IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());
        }
    }
}
