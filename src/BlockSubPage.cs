/*
 * Builds a quotation sub-page with a chart group in the middle, a news tab strip at the bottom,
 * and a right column holding a header, a quote board, a capital-flow widget and a grid of
 * component securities with a jump button. The constructor assembles the whole layout once. The
 * security setter stores each non-null security, asks the right grid for its block, and recolours
 * the bell brush. handled_keyboard_event is the entry for keyboard-elf results: it applies the
 * security, registers it with the warn service and keeps a bottom tab selected. The jump button
 * and the header's name callback share the args field: one fills BlockID and the other sends it.
 */
using Hevo.BusinessModule;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Ths.Sdk;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.FuturePro
{
    /// <summary>
    /// 自定义分栏，前往看板，行业板块，概念板块
    /// </summary>
    public class BlockSubPage : QuotationSubPage, ISubPageHandlers
    {
        /// <summary>
        /// Created in MakeRightBottomWidget during construction; set_special_grid_block_id casts it
        /// to ISecurityGrid, so that method relies on the constructor having run.
        /// </summary>
        private Widget _rightSecurityGrid;
        /// <summary>
        /// Quote board from MakeStatusBoard; the jump button reads the current security code from
        /// it through ISecuritySettable.
        /// </summary>
        private Widget brief_board;
        /// <summary>
        /// Shared between the header's GetSecurityName handler, which sets BlockID, and the jump
        /// button, which sets NewSecurity and casts it, so a click sends whatever block the header
        /// last reported.
        /// </summary>
        KeyboardElfResultCastArgs args = new KeyboardElfResultCastArgs();
        private WidgetContainer sub_security_grid_container = new WidgetContainer(false);
        public BlockSubPage(string Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            PageName = Key;
            RightLayout.Width = 264;
            // PageName must be assigned before this call, because MakeChargroup looks up the
            // indicator sets by page name.
            MiddleTopLayout.Child = MakeChargroup();
            BottomContainer = MakeBottomContainer();
            BottomLayout.Child = BottomContainer;

            FuturesLayout blocksubpageRightLayout = new FuturesLayout();
            RightLayout.Child = blocksubpageRightLayout;
            // The right column gets an auto-height upper part and a star-sized lower part that
            // takes all remaining height.
            blocksubpageRightLayout.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100, GridUnitType.Star));

            FuturesLayout right_top_cell = blocksubpageRightLayout.ChildCell_0;
            FuturesLayout right_bottom_cell = blocksubpageRightLayout.ChildCell_1;

            // Header and quote board both size to their content; in the lower part the grid gets
            // the star row, so it absorbs any change in height.
            right_top_cell.DivideToChilds(Dock.Top, GridLength.Auto, GridLength.Auto);
            right_bottom_cell.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100, GridUnitType.Star));

            right_top_cell.ChildCell_0.SetContent(MakeHeader(Key));
            right_top_cell.ChildCell_1.SetContent(MakeStatusBoard());
            right_bottom_cell.ChildCell_0.SetContent(MakeZijin());
            right_bottom_cell.ChildCell_1.SetContent(MakeRightBottomWidget());

            ShowBottomContainer = true;
            SetBottomHeightResizable();
            this.IsVisibleChanged += SubPage_IsVisibleChanged;
        }

        private Widget MakeChargroup()
        {
            // Indicators are keyed by PageName, so pages built with the same Key get the same
            // trend and candle configuration.
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);
            return MakeChartContainer();
        }

        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }
        /// <summary>
        /// The security only passes a validity check here; the grid request always uses
        /// Blocks.industry_type, whichever security is passed.
        /// </summary>
        private void set_special_grid_block_id(Hevo.Core.Security se)
        {
            if (Security.IsNullOrBad(se))
            {
                return;
            }
            (_rightSecurityGrid as Hevo.Interface.ISecurityGrid).RequestBlockSecurities(Blocks.industry_type);
        }

        /// <summary>
        /// A null assignment is ignored, so the getter keeps returning the previous security. A
        /// non-null value is stored first, then the grid request and the bell update run, and the
        /// brush turns Gold7 when the bell shows its alarm image and F1 otherwise.
        /// </summary>
        public override Security security
        {
            get
            {
                return base._security;
            }
            set
            {
                if (value != null)
                {
                    _security = value;
                    set_special_grid_block_id(value);
                    Bell.security = value;
                    if (Bell.BellImageType == ImageType.Alarm)
                    {
                        SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.Gold7].Color;
                    }
                    else
                    {
                        SolidBrush.Color = Theme.SolidColorBrushes[BrushKeys.F1].Color;
                    }
                }
            }
        }

        private WidgetContainer MakeBottomContainer()
        {
            WidgetContainer appendix_tab = new WidgetContainer(false)
            {
                HeaderDefualtVisibility = Visibility.Visible
            };
            // The -1 top margin pulls the strip up one pixel so it overlaps the border of the
            // element above.
            appendix_tab.Margin = new Thickness(0, -1, 0, 0);
            // Stored in the base property, which drives folding and expanding of the bottom area.
            FoldOrExpandBtn = appendix_tab.MakeCollapseBottomBehavor();

            #region 资讯
            Widget info_box = ModuleHost.CreateWidget(WidgetKeys.NewsBox);
            info_box.CastGroup = WidgetGroups.InLayout;
            var tabItem_news = TabItemHelp.MakeTemp(id: "Product.Info", header_content: null, tc1: appendix_tab);
            tabItem_news.Content = info_box;
            tabItem_news.Name = "资讯";
            appendix_tab.Items.Add(tabItem_news);
            // Recomputes the tab height on mouse down, before the tab control handles the click as
            // a selection change.
            tabItem_news.PreviewMouseDown += (sender, e) =>
            {
                SetTagHeight(appendix_tab);
            };


            // SelectionChanged is a bubbling routed event. The e.Source check drops events coming
            // from selectors inside the tab content. IsMouseOver drops selections made in code,
            // such as those in handled_keyboard_event. Only user clicks on this strip's headers
            // are reported.
            appendix_tab.SelectionChanged += (sender, e) =>
            {

                if (appendix_tab.SelectedItem is TabItem item && item?.Header != null && item.IsMouseOver
                    && item.Header is Border border && e.Source is TabControl)
                {
                    // The header text is the first TextBlock found under the header border; it is
                    // passed as the only parameter of action 25063.
                    TextBlock headerText = Helpers.FindVisualChildren<TextBlock>(border).FirstOrDefault();
                    if (headerText != null)
                    {
                        CbasControl.SendActionInPage(id: 25063, key: Hevo.Cbas.CbasKeyInput.NoneKey, mouse: Hevo.Cbas.CbasMouseInput.LeftButtonDown, new string[] { headerText.Text });
                    }
                }

            };
            // Each time the news tab becomes visible, the news box is forced visible and the base
            // re-evaluates whether tag content is shown.
            tabItem_news.IsVisibleChanged += (sender, e) =>
            {
                if (((bool)e.NewValue))
                {
                    info_box.Visibility = Visibility.Visible;
                    SetTagContentVisibility();
                }
            };
            #endregion
            return appendix_tab;
        }

        private WidgetContainer MakeStatusBoard()
        {
            // The widget is also kept in brief_board so the jump button can read its security
            // later.
            Widget statusBoardWidget = brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);
            brief_board.CastGroup = WidgetGroups.InLayout;
            //为了显示名称，增加一个WidgetContainer作为头部
            WidgetContainer widgetContainerStatus = new WidgetContainer(false);

            widgetContainerStatus.SetSingleWidget(statusBoardWidget, "Common.Func.QuotationBoard", "行情盘口");
            return widgetContainerStatus;
        }

        private WidgetContainer MakeZijin()
        {
            WidgetContainer capitalFlowWidget = new WidgetContainer(false);
            Widget capitalFlowWid = ModuleHost.CreateWidget(WidgetKeys.CapitalFlow);
            capitalFlowWid.CastGroup = WidgetGroups.InLayout;
            capitalFlowWidget.SetBorderBrushKey(BrushKeys.L2);
            capitalFlowWidget.BorderThickness = new Thickness(0, 1, 0, 0);//添加边框
            capitalFlowWidget.SetSingleWidget(capitalFlowWid, "Common.Fund", "资金");
            return capitalFlowWidget;
        }

        /// <summary>
        /// Builds the component panel: a header row reading "共有 N 只成分股" with a full-list button on
        /// the right, above the security grid.
        /// </summary>
        private WidgetContainer MakeRightBottomWidget()
        {
            DockPanel dockPanel = new DockPanel();
            DockPanel dockHeadPanel = new DockPanel { LastChildFill = false };
            dockHeadPanel.SetBackgroundKey(BrushKeys.F3);

            TextBlock leftTextBlock = new TextBlock()
            {
                Text = "共有",
                VerticalAlignment = VerticalAlignment.Center
            };
            leftTextBlock.SetForegroundKey(BrushKeys.C2);

            HotCountText rightIndexText = new HotCountText
            {
                Text = "",
                VerticalAlignment = VerticalAlignment.Center
            };
            rightIndexText.SetForegroundKey(BrushKeys.C2);

            TextBlock lastTextBlock = new TextBlock()
            {
                Text = "只成分股",
                VerticalAlignment = VerticalAlignment.Center
            };
            lastTextBlock.SetForegroundKey(BrushKeys.C2);

            Button transBtn = new Button
            {
                Padding = new Thickness(4, 0, 4, 0)
            };
            transBtn.SetUIText("Product.ShowFullList");
            dockHeadPanel.AddChild(leftTextBlock, Dock.Left);
            dockHeadPanel.AddChild(rightIndexText, Dock.Left);
            dockHeadPanel.AddChild(lastTextBlock, Dock.Left);
            dockHeadPanel.AddChild(transBtn, Dock.Right);

            // Rows are sorted by rise_percentage in descending order, so the biggest gainers come
            // first.
            var model = new SecurityGridModel
            {
                ReqBlock = Blocks.industry_type,
                BoardType = board_type.COMMON_ONLY_IDX_COMPONENT,
                SortField = QuoteFields.rise_percentage,
                SortOrder = SortOrder.DESC,
                GridDisplayName = Blocks.important_index.name,
                WidgetGroupType = WidgetGroupType.BlockStoks
            };
            _rightSecurityGrid = SecurityGridHelper.CreateSecurityGridByType(model);
            _rightSecurityGrid.BorderThickness = new Thickness(0, 1, 0, 0);
            transBtn.Click += (sender, e) => {
                // The code comes from the quote board's current security; if the board has none,
                // the code is null.
                args.NewSecurity = new Security("SPECIAL", (brief_board as ISecuritySettable)?.security?.Code);
                LayoutWindow layoutWindow = this.GetOwnerWindow();
                // Navigates to the Chinese market page first, then casts the same args to the
                // window through keyboard_elf_result_cast.
                layoutWindow.MainWidget.GotoPage(PageNames.ChineseMarketPage, args);
                ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(args, layoutWindow);
            };
            (SecurityHeader as IGetSecurityNameStock).GetSecurityName += (securityName) =>
            {
                // Exact name match against index_stocks_list. With no match, BlockID stays null
                // and the button is hidden, so a click can't send an empty block.
                args.BlockID = Blocks.index_stocks_list.FirstOrDefault(it => it.name.Equals(securityName));
                if (args.BlockID == null)
                {
                    transBtn.Visibility = Visibility.Collapsed;
                    return;
                }
                transBtn.Visibility = Visibility.Visible;
            };
            dockPanel.AddChild(dockHeadPanel, Dock.Top);
            dockPanel.AddChild(_rightSecurityGrid, Dock.Top);
            sub_security_grid_container.AddWidgetTextHeader(dockPanel, "Common.ConstitutStock", "详情");
            sub_security_grid_container.BorderThickness = new Thickness(0, 1, 0, 0);
            sub_security_grid_container.SetBorderBrushKey(BrushKeys.L2);
            return sub_security_grid_container;
        }

        /// <summary>
        /// Holds the last accepted keyboard-elf args; it is replaced only when the incoming
        /// security is valid.
        /// </summary>
        KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();

        /// <summary>
        /// Null or bad securities are dropped before any state changes. Every valid one goes
        /// through the setter, even if it is unchanged, so the grid request and the warn-service
        /// call repeat.
        /// </summary>
        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            if (Security.IsNullOrBad(e.NewSecurity))
            {
                return;
            }
            pre_args = e;
            this.security = e.NewSecurity;
            Ths.Sdk.AppService.GetService<Hevo.Interface.Rpc.IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());
            // With nothing selected, the first visible tab is selected. If no tab is visible,
            // index 0 is forced. For example, with tabs [hidden, visible], index 1 becomes
            // selected.
            if (BottomContainer.SelectedIndex < 0)
            {
                var item = System.Linq.Enumerable.Cast<TabItem>(BottomContainer.Items).Where(nextitem => nextitem.IsVisible);
                foreach (var tabItem in item)
                {
                    tabItem.IsSelected = true;
                    break;
                }

                if (BottomContainer.SelectedIndex < 0)
                {
                    BottomContainer.SelectedIndex = 0;
                }
            }
            // When tag content is hidden and Height is exactly 26, the selection made above is
            // cleared again, leaving no tab selected.
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26f)
            {
                BottomContainer.SelectedIndex = -1;
            }
        }
    }
}
