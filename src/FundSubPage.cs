/*
 * Builds a fund quotation sub-page and switches it to the security chosen through the keyboard
 * handler. It has a chart area, a bottom tab container and a right column, like the exchange page.
 * The bottom container carries a news tab plus a holdings-vote tab, and the right column adds a
 * bid-ask board under the header. The overridden security property ties the two together: a
 * non-null security shows the holdings tab, a null one collapses it after moving the selection off
 * it. handled_keyboard_event sets that property, so picking a security also restores the tab. Tab
 * selections made with the pointer over a bordered header send the header text through
 * CbasControl.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Hevo.BusinessModule;
using Hevo.Cbas;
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
    public class FundSubPage : QuotationSubPage, ISubPageHandlers
    {
        /// <summary>
        /// Bottom tab container, kept in a field because the security setter and the selection
        /// handler change its selection after construction.
        /// </summary>
        private WidgetContainer _appendixTab;
        /// <summary>
        /// Holdings-vote tab whose visibility follows the security; created in MakeBottomContainer,
        /// so the setter below needs the constructor to have run first.
        /// </summary>
        private TabItem _awkwardnessItem;
        private Widget brief_board;
        public override Hevo.Core.Security security
        {
            get => base.security;
            // A null security moves the selection to index 0 (the news tab) when the holdings tab
            // was selected, then collapses it, so a collapsed tab is never left selected; any
            // non-null value simply shows it again.
            set
            {
                base.security = value;
                if (value != null)
                {
                    _awkwardnessItem.Visibility = Visibility.Visible;
                    return;
                }
                if (_awkwardnessItem.IsSelected)
                {
                    _appendixTab.SelectedIndex = 0;
                }
                _awkwardnessItem.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Created at field initialisation and filled once by MakeBidAskBoard, which returns this
        /// same instance.
        /// </summary>
        private WidgetContainer _bidAskContainer = new WidgetContainer(false);
        private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();
        #region Init
        /// <summary>
        /// PageName is set before MakeChargroup, whose indicator lookups are keyed by it; the
        /// bottom container is built before anything else touches _appendixTab or _awkwardnessItem.
        /// </summary>
        public FundSubPage(string Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            PageName = Key;

            //根布局
            RightLayout.Width = 252;
            MiddleTopLayout.Child = MakeChargroup();
            BottomContainer = MakeBottomContainer();
            BottomLayout.Child = BottomContainer;
            FuturesLayout RightRootLayout = new FuturesLayout();
            RightLayout.Child = RightRootLayout;
            // Root right layout is split into a cell for header plus bid-ask board, both sized
            // Auto, and a cell split with an Auto and a star length for the brief board and the
            // trading history.
            RightRootLayout.DivideToChilds(Dock.Bottom, GridLength.Auto, new GridLength(100, GridUnitType.Star));
            FuturesLayout title_quotationBoardCell = RightRootLayout.ChildCell_0;
            FuturesLayout statusBoard_rightBottomWidgetCell = RightRootLayout.ChildCell_1;
            title_quotationBoardCell.DivideToChilds(Dock.Bottom, GridLength.Auto, GridLength.Auto);
            statusBoard_rightBottomWidgetCell.DivideToChilds(Dock.Bottom, GridLength.Auto, new GridLength(100, GridUnitType.Star));

            //填充右侧布局——标题
            title_quotationBoardCell.ChildCell_0.SetContent(MakeHeader(Key));
            title_quotationBoardCell.ChildCell_1.SetContent(MakeBidAskBoard(Key));
            statusBoard_rightBottomWidgetCell.ChildCell_0.SetContent(MakeStatusBoard());
            statusBoard_rightBottomWidgetCell.ChildCell_1.SetContent(MakeRightBottomWidget(Key));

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
            // Indicator lists are looked up per page name and assigned before MakeChartContainer
            // is called.
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);
            return MakeChartContainer();
        }
        #endregion

        #region BottomContainer
        private WidgetContainer MakeBottomContainer()
        {
            // Bottom tab container with headers shown; the -1 top margin pulls it up one pixel,
            // and FoldOrExpandBtn receives its collapse control.
            _appendixTab = new WidgetContainer(false) { HeaderDefualtVisibility = Visibility.Visible };
            _appendixTab.Margin = new Thickness(0, -1, 0, 0);
            FoldOrExpandBtn = _appendixTab.MakeCollapseBottomBehavor();

            var info_box = ModuleHost.CreateWidget(WidgetKeys.NewsBox, null);
            info_box.CastGroup = WidgetGroups.InLayout;
            var info_box_tab = TabItemHelp.MakeTemp("Product.Info", null, _appendixTab);
            info_box_tab.Content = info_box;
            info_box_tab.Name = "资讯";
            _appendixTab.Items.Add(info_box_tab);

            // Holdings-vote grid with a minimum height of 155, so it cannot shrink below that
            // inside its tab.
            var awkwardnessVote = new NewAwkwardnessVoteGridWidget();
            awkwardnessVote.MinHeight = 155;
            _awkwardnessItem = TabItemHelp.MakeTemp("Product.HoldSharesStock", awkwardnessVote, _appendixTab);
            _appendixTab.Items.Add(_awkwardnessItem);

            // Unlike the selection handler, these two handlers carry no source check: any preview
            // mouse press inside either tab recomputes the tab height.
            info_box_tab.PreviewMouseDown += delegate (object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                SetTagHeight(_appendixTab);
            };
            _awkwardnessItem.PreviewMouseDown += delegate (object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                SetTagHeight(_appendixTab);
            };

            // SelectionChanged bubbles from nested selectors, so the TabControl source check skips
            // those. IsMouseOver limits sending to tabs under the pointer, so selections made in
            // code while the pointer is elsewhere send nothing. The header must be a Border; the
            // text of its first TextBlock is sent with action 25063, and a header without a
            // TextBlock sends nothing.
            _appendixTab.SelectionChanged += delegate (object sender, SelectionChangedEventArgs e)
            {
                if (_appendixTab.SelectedItem is TabItem { Header: { } } item &&
                    item.IsMouseOver
                    && item.Header is Border
                    && e.Source is TabControl)
                {
                    var tb = (item.Header as Border)!.FindVisualChildren<TextBlock>().FirstOrDefault();
                    if (tb is not null)
                    {
                        CbasControl.SendActionInPage(25063, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, tb.Text);
                    }
                }
            };

            // When the news tab becomes visible the widget is shown again and
            // SetTagContentVisibility is re-applied; hiding triggers nothing.
            info_box_tab.IsVisibleChanged += delegate (object sender, DependencyPropertyChangedEventArgs e)
            {
                if ((bool)e.NewValue)
                {
                    info_box.Visibility = Visibility.Visible;
                    SetTagContentVisibility();
                }
            };
            return _appendixTab;
        }
        #endregion


        #region Middle Middle Chart
        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }

        #endregion

        #region Middle Right BidAskBoard
        private WidgetContainer MakeBidAskBoard(string Key)
        {
            // The created widget must implement ISetFields, because the result of the as-cast is
            // called directly; it receives the page key before being placed into the shared
            // bid-ask container.
            var bidask_board = ModuleHost.CreateWidget(WidgetKeys.BidAskBoard, null);
            (bidask_board as ISetFields).SetFields(Key);
            _bidAskContainer.SetSingleWidget(bidask_board, "Common.Func.BidAskBoard", "买卖盘口", Visibility.Visible);
            bidask_board.CastGroup = WidgetGroups.InLayout;
            return _bidAskContainer;
        }
        #endregion

        #region Right->TopForm->PageCell0
        private WidgetContainer MakeStatusBoard()
        {
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard, null);
            brief_board.CastGroup = WidgetGroups.InLayout;
            var StatusBoardWithPadding = new WidgetContainer(false);
            StatusBoardWithPadding.SetBorderBrushKey(BrushKeys.L2);
            // Border lines on the top and bottom edges, one pixel each, drawn with the L2 brush
            // key.
            StatusBoardWithPadding.BorderThickness = new Thickness(0, 1, 0, 1);
            StatusBoardWithPadding.SetSingleWidget(brief_board, "Common.Func.QuotationBoard", "行情盘口", Visibility.Visible);
            return StatusBoardWithPadding;
        }
        #endregion

        #region Middle Right AppendixTab
        private WidgetContainer MakeRightBottomWidget(string Key)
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
        /// untouched. Otherwise, assigning security runs the override above and so shows the
        /// holdings tab, and the warning service gets a DTO of the new security.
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
            // Only when nothing is selected: the first visible tab is chosen; for example, with
            // both tabs visible and SelectedIndex -1, the news tab at index 0 wins. If no tab is
            // visible, index 0 is forced.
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
            // Content not visible with a height of exactly 26 clears the selection again, so a
            // container in that state ends with SelectedIndex -1 despite the step above.
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26)
            {
                BottomContainer.SelectedIndex = -1;
            }
        }
        #endregion
    }
}
