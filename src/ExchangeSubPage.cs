/*
 * Builds a fund quotation sub-page from host widgets and switches it to the security chosen
 * through the keyboard handler. The constructor sets PageName first, then builds three areas. The
 * first is the chart, from indicator settings keyed by that name. The second is a collapsible
 * bottom tab container holding a single news tab. The third is a right column split into a header
 * cell and a cell that is split again for the brief board and the trading-history widget.
 * handled_keyboard_event relies on BottomContainer from the constructor: it changes the security,
 * updates the warning service and then makes sure a bottom tab is selected.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Hevo.BusinessModule;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Ths.Sdk;

namespace Product.FuturePro
{
    public class ExchangeSubPage : QuotationSubPage, ISubPageHandlers
    {
        private Widget brief_board;
        private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();
        #region Init
        /// <summary>
        /// PageName is assigned before MakeChargroup because the indicator lookups inside it are
        /// keyed by that name, and BottomContainer is stored in the field before hosting so
        /// handled_keyboard_event can read it later.
        /// </summary>
        public ExchangeSubPage(string Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            PageName = Key;

            //根布局
            RightLayout.Width = 252;
            MiddleTopLayout.Child = MakeChargroup();
            BottomContainer = MakeBottomContainer();
            BottomLayout.Child = BottomContainer;

            //右侧布局
            var RightRootLayout = new FuturesLayout();
            RightLayout.Child = RightRootLayout;
            // The root right layout is split with an Auto and a star length; cell 0 receives the
            // header and cell 1 is split the same way, its cell 0 getting the brief board and its
            // cell 1 the trading history.
            RightRootLayout.DivideToChilds(Dock.Bottom, GridLength.Auto, new GridLength(100, GridUnitType.Star));
            FuturesLayout title_and_statusBoardCell = RightRootLayout.ChildCell_0;
            FuturesLayout pagesCell = RightRootLayout.ChildCell_1;
            pagesCell.DivideToChilds(Dock.Bottom, GridLength.Auto, new GridLength(100, GridUnitType.Star));

            //填充右侧布局——标题
            title_and_statusBoardCell.SetContent(MakeHeader(Key));
            pagesCell.ChildCell_0.SetContent(MakeStatusBoard());
            pagesCell.ChildCell_1.SetContent(MakeRightBottomWidget());

            //开启底部折叠
            ShowBottomContainer = true;
            base.SetBottomHeightResizable();
            IsVisibleChanged += SubPage_IsVisibleChanged;
        }
        #endregion

        #region Widgets To Host
        #region MiddleTopLayout's Child
        private Widget MakeChargroup()
        {
            // Trend and candle indicator lists are looked up per page name, so pages with
            // different keys can carry different indicators, and both are assigned before
            // MakeChartContainer is called.
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);
            return MakeChartContainer();
        }
        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }
        #endregion

        #region BottomContainer
        private WidgetContainer MakeBottomContainer()
        {
            // Bottom tab container with headers shown; the -1 top margin pulls it up by one pixel,
            // and FoldOrExpandBtn receives the collapse control built from this container.
            var appendix_tab = new WidgetContainer(false) { HeaderDefualtVisibility = Visibility.Visible };
            appendix_tab.Margin = new Thickness(0, -1, 0, 0);
            FoldOrExpandBtn = appendix_tab.MakeCollapseBottomBehavor();
            // News widget from the host, placed as the only tab of the bottom container.
            var info_box = ModuleHost.CreateWidget(WidgetKeys.FuturesNews, null);
            info_box.CastGroup = WidgetGroups.InLayout;
            var info_box_tab = TabItemHelp.MakeTemp("Product.Info", null, appendix_tab);
            info_box_tab.Content = info_box;
            info_box_tab.Name = "资讯";
            appendix_tab.Items.Add(info_box_tab);

            // SetTagHeight runs only when the event's reported source is a TabControl, so presses
            // reported from inside the news content do not change the tab height.
            info_box_tab.PreviewMouseDown += delegate (object sender, System.Windows.Input.MouseButtonEventArgs e)
             {
                 if (e.Source is TabControl)
                 {
                     SetTagHeight(appendix_tab);
                 }
             };
            // When the news tab becomes visible the widget is shown again and
            // SetTagContentVisibility is re-applied; becoming hidden triggers nothing here.
            info_box_tab.IsVisibleChanged += delegate (object sender, DependencyPropertyChangedEventArgs e)
            {
                if ((bool)e.NewValue)
                {
                    info_box.Visibility = Visibility.Visible;
                    SetTagContentVisibility();
                }
            };

            return appendix_tab;
        }
        #endregion

        #region Right->TopForm->PageCell0
        private WidgetContainer MakeStatusBoard()
        {
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard, null);
            brief_board.CastGroup = WidgetGroups.InLayout;
            // One-pixel border on the bottom edge only, drawn with the L2 brush key.
            var StatusBoardWithPadding = new WidgetContainer(false) { BorderThickness = new Thickness(0, 0, 0, 1) };
            StatusBoardWithPadding.SetBorderBrushKey(BrushKeys.L2);

            StatusBoardWithPadding.SetSingleWidget(brief_board, "Common.Func.QuotationBoard", "行情盘口", Visibility.Visible);
            return StatusBoardWithPadding;
        }
        #endregion

        #region Middle Right AppendixTab
        private WidgetContainer MakeRightBottomWidget()
        {
            var logContainer = new WidgetContainer(false);
            var preSubLog = ModuleHost.CreateWidget(WidgetKeys.TradingHistory, null);
            preSubLog.CastGroup = WidgetGroups.InLayout;
            logContainer.SetSingleWidget(preSubLog, "Common.Brief", "明细", Visibility.Visible);
            return logContainer;
        }
        #endregion

        #endregion

        #region set quotation
        /// <summary>
        /// A null or bad security returns at once, leaving the current security and tab selection
        /// untouched. Otherwise the args and security are stored, and the warning service is
        /// pointed at a DTO built from the new security.
        /// </summary>
        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            if (Hevo.Core.Security.IsNullOrBad(e.NewSecurity))
            {
                return;
            }
            pre_args = e;
            security = e.NewSecurity;
            AppService.GetService<IWarnManagerService>().SetWarnSecurity(DtoExtension.ToDto(e.NewSecurity));
            // Only when no bottom tab is selected: the first visible tab is chosen, so with the
            // news tab visible and SelectedIndex -1 the news tab becomes selected at index 0. If
            // no tab is visible, index 0 is forced.
            if (BottomContainer.SelectedIndex < 0)
            {
                foreach (TabItem nextitem in from TabItem nextitem in BottomContainer.Items
                                             where nextitem.IsVisible
                                             select nextitem)
                {
                    nextitem.IsSelected = true;
                    break;
                }
                if (BottomContainer.SelectedIndex < 0)
                {
                    BottomContainer.SelectedIndex = 0;
                }
            }
            // If the tab content is not visible and the container height is exactly 26, the
            // selection is cleared again. A container in that state therefore ends with
            // SelectedIndex -1, even after the selection step above.
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26)
            {
                BottomContainer.SelectedIndex = -1;
            }
        }

        #endregion
    }
}
