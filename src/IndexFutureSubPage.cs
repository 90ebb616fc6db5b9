/*
 * Builds a futures quotation page: a chart group in the middle, a right panel with a security
 * header over a five-tab box, and a bottom box of lazily built tabs with a position-analysis
 * button. Setting the security property drives most of the page: it hides tabs that do not fit the
 * market, rebuilds the right panel's row heights, re-navigates the basis and community browsers,
 * refreshes the position-analysis window and reloads related contracts. The order books, position
 * and trade-history widgets are shared by the detail and big-trade tabs and move into whichever of
 * those two tabs is chosen. Row heights are stored as ratios of the panel height, keyed by market,
 * tab index, page name and widget key. A splitter release flags the widgets it resizes in
 * needSaveSizeDic, and the next SizeChanged of a flagged widget writes its new ratio and clears
 * the flag. The tab indices 0 to 4 are hard-coded across the class, so changing the tab order
 * means updating every method that tests SelectedIndex.
 */
using Hevo.Cbas;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using Hevo.Common;
using Ths.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static Ths.Sdk.QuerySupport;

namespace Product.FuturePro
{
    public partial class IndexFutureSubPage : QuotationSubPage, ISubPageHandlers
    {
        #region 字段区
        //第一次进入社区如果是画线时，显示引导提示框
        private static bool _firstEnterDrawlineCommunity = false;//第一次进入社区如果是画线时，显示引导提示框
        /// <summary>
        /// Suffix used by SetContractSecurities to pair index-future codes whose letter prefixes
        /// differ only by it: with a current prefix "AB", a contract with prefix "ABLX" is listed,
        /// and the reverse pairing also holds.
        /// </summary>
        private const string LX = "LX";
        private const string DrawlineTipTitle = "关闭画线社区";
        private const string DrawlineTipContent = "在【图表设置-画线】可关闭展示画线社区";
        private const string OkText = "我知道了";
        private const string SetText = "去设置";
        /// <summary>
        /// Split in the constructor into a header cell (ChildCell_0) and the tab box cell
        /// (ChildCell_1); GetTotalHeight measures ChildCell_1 to turn pixel heights into stored
        /// ratios.
        /// </summary>
        private Hevo.Sdk.FuturesLayout rightChildGrid = new Hevo.Sdk.FuturesLayout();
        /// <summary>
        /// Both order-book widgets sit together in bidAskGrid; the splitter release handler checks
        /// _bidAskOne's visibility first to decide whose height ratio gets saved.
        /// </summary>
        private Widget _bidAskOne, _bidAsk;
        /// <summary>
        /// Shares row 0 with bidAskGrid and is bottom-aligned, so dragging it resizes the row
        /// holding the order books against the row below.
        /// </summary>
        private GridSplitter bidAskSplitter = null;       
        /// <summary>
        /// Content of right tab 0; its three rows are rebuilt by SetRowDefinitionHeight, and its
        /// children are moved in by IndexRightTopBoard_SelectionChanged.
        /// </summary>
        private Grid _detailGrid = new Grid();
        /// <summary>
        /// Content of right tab 1; it receives the same order books and trade history as
        /// _detailGrid, plus the pie widget, whenever tab 1 is selected.
        /// </summary>
        private Grid _bigGrid = new Grid();
        private Grid bidAskGrid = new Grid();
        private Widget positionWidget;
        private GridSplitter positionSplitter;
        private Widget _bigTransactionWidget;
        private GridSplitter _bigTransactionSplitter;
        /// <summary>
        /// Created the first time right tab 1 is selected, together with _bigTransactionSplitter;
        /// stays null until then.
        /// </summary>
        private Widget transactionPie;
        /// <summary>
        /// Maps ResourcesManager.Current.ThemeName to the theme parameter of the basis page URL; a
        /// theme not listed here keeps the "grey" default in NavigateToBasisWeb.
        /// </summary>
        private static readonly Dictionary<string, string> PcThemeToBasisThemeName = new Dictionary<string, string>(){
            { "ThemeClassic", "classical" },
            { "ThemeLight", "white" },
            { "ThemeDark", "grey" }
            };
        /// <summary>
        /// Each widget must be added with false before any handler indexes it, as the indexer
        /// throws KeyNotFoundException for a missing key. A splitter release sets a flag to true;
        /// the widget's next SizeChanged saves its ratio and resets the flag, so resizes caused by
        /// window changes or tab switches do not overwrite stored ratios.
        /// </summary>
        private Dictionary<Widget, bool> needSaveSizeDic = new Dictionary<Widget, bool>();//需要保存高度比例的盘口
        private const double ASKBIDONEMINHEIGHT = 44;
        private const double ASKBIDMINHEIGHT = 44;
        private const double POSITIONMINHEIGHT = 40;
        private const double TRADEHISTORYMINHEIGHT = 80;
        private const double TRADEHISTORYPIEMINHEIGHT = 80;
        /// <summary>
        /// Preview style shared by every splitter on the right panel; built once in
        /// GetIndexRightTopBoard before any splitter is created.
        /// </summary>
        private Style _splitterStyle;
        private CefWinformBrowser _basisWebBrowser;//基差webbrowser
        private Border _webBrowserBorderBasis = new Border();
        private CefWinformBrowser _communityWebBrowser;//行情页面社区webbrowser
        /// <summary>
        /// Besides hosting the community browser, it holds the DrawLineIsSelected and
        /// CommunityIsSelected flags that NavigateToCommunityWeb reads to pick the drawline or the
        /// community URL.
        /// </summary>
        private WebBrowserBorderCommunity _webBrowserBorderCommunity = new WebBrowserBorderCommunity();
        private TabItem _chainBoxTag;
        private TabItem _infoTag;
        private TabItem _contractBoxTag;
        private Widget _contractGrid;
        /// <summary>
        /// Together with lastSecurity, this lets SetRowDefinitionHeight skip rebuilding rows when
        /// neither the tab nor the market has changed. ConsoleEvents_ActivateIndexL2Event resets it
        /// to -1 to force the next rebuild.
        /// </summary>
        private int _lastSelectedIndex = -1;//在此页面暂存右侧的选中标签序号
        /// <summary>
        /// Starts as BadSecurity, so the first SetRowDefinitionHeight call never takes the
        /// same-market shortcut; it is updated only after rows for tab 0 or 1 are rebuilt.
        /// </summary>
        private Hevo.Core.Security lastSecurity = Security.BadSecurity;//用来判断市场是否相同
        private Hevo.UI.Controls.HevoTabControl _currentHevoTabControl;
        #endregion

        #region 构造方法
        /// <summary>
        /// The middle chart and the bottom box are built before the right panel, and the right tab
        /// box is created inside GetIndexRightTopBoard, which also subscribes to
        /// ActivateIndexL2Event. Handlers on static ConsoleEvents are removed in Dispose.
        /// </summary>
        public IndexFutureSubPage(string Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            this.PageName = Key;

            this.RightSplitter.IsEnabled = true;
            this.RightSplitter.ShowsPreview = true;
            this.SubPageRootGrid.SizeChanged += delegate
            {
                // Caps the right column to the root width divided by 3.5 on every resize; a root
                // 1400 wide allows at most 400 for the right panel.
                this.SubPageRootGrid.ColumnDefinitions[2].MaxWidth = this.SubPageRootGrid.ActualWidth / 3.5;
            };

            MiddleTopLayout.Child = MakeChartgroup();
            BottomContainer = MakeBottomContainer();
            BottomLayout.Child = BottomContainer;

            RightLayout.SizeChanged += delegate (object sender, SizeChangedEventArgs e)
            {
                // The non-short-circuit & still means "width changed and height did not", so the
                // width is persisted only for pure horizontal resizes of the right panel. A window
                // resize that changes both dimensions writes nothing.
                if (!e.HeightChanged & e.WidthChanged)
                {
                    // Reports action 25146 through CbasControl before the new width is stored
                    // under the w_rightlayouter_ key for the index-future layout.
                    CbasControl.SendActionInPage(25146, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "右侧盘口调整宽度" });
                    OwnerWindow.FuturePageLayoutManagerInstance.SetValue("w_rightlayouter_" + QuotationLayoutKeys.IndexFuture, (sender as Border).ActualWidth.ToString(), false);
                }
            };
            // Asks for an Auto-sized first cell for the header and a star-sized second cell, so
            // the tab box takes whatever height the header leaves.
            rightChildGrid.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100, GridUnitType.Star));
            // Subscribed before the child is set, so column width handling follows every later
            // visibility change of the right panel.
            RightLayout.IsVisibleChanged += HandleRightLayoutVisiblity;
            RightLayout.Child = rightChildGrid;

            var top = rightChildGrid.ChildCell_0;
            var bottom = rightChildGrid.ChildCell_1;

            top.SetContent(GetSecurityInfoHeader(Key));
            bottom.SetContent(GetIndexRightTopBoard(Key));

            this.ShowBottomContainer = true;

            this.IsVisibleChanged += delegate (object sender, DependencyPropertyChangedEventArgs e)
            {
                // NewValue is checked for null before the unboxing cast; becoming visible restores
                // the right width, and becoming hidden sends a SubscribeBrokerQueues command with
                // the FuturePageSubscribeChange message type.
                if (e.NewValue != null && (bool)e.NewValue)
                {
                    SetRightLayoutWidth();
                }
                else
                {
                    Ths.Sdk.ConsoleEvents.InvokeFutureHelper(new FutureHelperCommandArg
                    {
                        CommandType = FutureCommandType.SubscribeBrokerQueues,
                        MessageType = CommandMessageType.FuturePageSubscribeChange
                    });
                }
            };
            this.PreviewKeyDownAction += SubPage_PreviewKeyDownAction;
            // Static event: every page instance receives it, and OpenCommunityTab filters by
            // security; Dispose unsubscribes so the static event stops referencing a disposed
            // page.
            Ths.Sdk.ConsoleEvents.OpenCommunityTabEvent += OpenCommunityTab;
        }
        #endregion

        //快捷键-持仓分析
        private void SubPage_PreviewKeyDownAction(HotkeyEnum hotkeyEnum, object o, KeyEventArgs e)
        {
            // Opens the same window as OnPositionAnalysisClick; a window that is still visible is
            // kept, and a closed or hidden one is replaced. The hotkey is passed to HotKeyManager
            // only when a new window was opened.
            if (hotkeyEnum == HotkeyEnum.PositionAnalysis)
            {
                if (_positionAnalysisWindow != null && _positionAnalysisWindow.IsVisible)
                {
                    return;
                }
                _positionAnalysisWindow = new PositionAnalysisWindow(security);
                _positionAnalysisWindow.Owner = OwnerWindow;
                _positionAnalysisWindow.Show();
                HotKeyManager.SendAction(hotkeyEnum);
            }
        }

        #region 更改主题颜色
        /// <summary>
        /// The basis URL carries a theme name, so the page is re-navigated before the base
        /// handling; NavigateToBasisWeb does nothing unless the basis tab is selected and its
        /// browser exists.
        /// </summary>
        public override void HandleThemeColorChanged()
        {
            NavigateToBasisWeb(security);
            base.HandleThemeColorChanged();
        }
        #endregion

        #region 右侧看盘助手控制可见性
        /// <summary>
        /// Hides right tabs that do not fit the market: tab 1 for foreign exchange and the
        /// commodity index, tab 2 for the commodity index, and tab 3 for options, treasury futures,
        /// foreign exchange and the commodity index. Tab 4 is never touched here. When the tab
        /// being hidden is selected, selection moves to tab 0 first. For the commodity index with
        /// tab 3 selected, the selection becomes 0 and tabs 1 to 3 collapse.
        /// </summary>
        private void HandleTabVisibility()
        {
            // Requires at least four items in the tab control; the rest of the method runs only
            // when item 1 is a TabItem.
            if (_currentHevoTabControl.Items[1] is TabItem tabViewItem)
            {
                if (security.Market.IsForeignExchange() || security.Market.Equals(Markets.CommodityIndex))
                {
                    if (this._currentHevoTabControl.SelectedIndex == 1)
                    {
                        this._currentHevoTabControl.SelectedIndex = 0;
                    }
                    (this._currentHevoTabControl.Items[1] as TabItem).Visibility = Visibility.Collapsed;
                }
                else
                {
                    (this._currentHevoTabControl.Items[1] as TabItem).Visibility = Visibility.Visible;
                }
                if (security.Market.Equals(Markets.CommodityIndex))
                {
                    if (this._currentHevoTabControl.SelectedIndex == 2)
                    {

                        this._currentHevoTabControl.SelectedIndex = 0;

                    }
                    (this._currentHevoTabControl.Items[2] as TabItem).Visibility = Visibility.Collapsed;

                }
                else
                {
                    (this._currentHevoTabControl.Items[2] as TabItem).Visibility = Visibility.Visible;
                }
                if (security.Market.IsOption() || security.IsTreasuryFuture() || security.Market.IsForeignExchange() || security.Market.Equals(Markets.CommodityIndex))
                {
                    if (this._currentHevoTabControl.SelectedIndex == 3)
                    {

                        this._currentHevoTabControl.SelectedIndex = 0;

                    }
                    (this._currentHevoTabControl.Items[3] as TabItem).Visibility = Visibility.Collapsed;

                }
                else
                {
                    (this._currentHevoTabControl.Items[3] as TabItem).Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        #region 右侧报价控制可见性
        /// <summary>
        /// Hiding clears MaxWidth, MinWidth and Width of column 2 so the collapsed panel leaves no
        /// gap; showing defers to SetRightLayoutWidth to restore the width.
        /// </summary>
        private void HandleRightLayoutVisiblity(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (RightLayout.Visibility == Visibility.Visible)
            {
                SetRightLayoutWidth();
            }
            else
            {
                SubPageRootGrid.ColumnDefinitions[2].MaxWidth = 0;
                SubPageRootGrid.ColumnDefinitions[2].MinWidth = 0;
                SubPageRootGrid.ColumnDefinitions[2].Width = new GridLength(0);
            }
        }
        #endregion

        #region 获取右侧区域定制窗口
        /// <summary>
        /// Wraps the header from MakeHeader in a DockPanel docked to the top, with its border
        /// removed.
        /// </summary>
        private DockPanel GetSecurityInfoHeader(string key)
        {
            var securityHeader = new DockPanel();
            var securityControlHeader = MakeHeader(key);
            securityControlHeader.BorderThickness = new Thickness(0);
            securityHeader.AddChild(securityControlHeader, Dock.Top);

            return securityHeader;
        }

        /// <summary>
        /// Builds the right tab box in this order: 0 detail, 1 big trades, 2 price-volume, 3 basis
        /// and 4 community. Other methods address these tabs by index. Widgets and splitters are
        /// created and wired for height saving here, but they are placed into grids only by the
        /// SelectionChanged handler. The handler is hooked before SelectedIndex is set to 0, so a
        /// change to tab 0 reaches it.
        /// </summary>
        private WidgetContainer GetIndexRightTopBoard(string key)
        {
            WidgetContainer box = new WidgetContainer
            {
                TabStripPlacement = Dock.Bottom,
                TabItemMinWidth = 50,
                HeaderDefualtVisibility = Visibility.Visible
            };

            // A control template whose visual tree is one Rectangle; SetResourceReference makes
            // its fill a dynamic reference to BrushKeys.Blue4, so the preview follows theme
            // changes.
            _splitterStyle = new Style(typeof(Control));
            ControlTemplate ct = new ControlTemplate(typeof(Control));
            FrameworkElementFactory fef = new FrameworkElementFactory(typeof(System.Windows.Shapes.Rectangle));
            fef.SetResourceReference(System.Windows.Shapes.Rectangle.FillProperty, BrushKeys.Blue4);
            ct.VisualTree = fef;
            _splitterStyle.Setters.Add(new Setter(Control.TemplateProperty, ct));

            _bidAskOne = MakeOneBidAskBoard();
            // Registered with false so the splitter and SizeChanged handlers can index it without
            // a missing-key exception.
            needSaveSizeDic.Add(_bidAskOne, false);

            _bidAsk = MakeBidAskBoard(key);
            needSaveSizeDic.Add(_bidAsk, false);

            // ShowsPreview makes the drag draw the styled preview and apply the resize only on
            // release; ZIndex 100 keeps the 1-pixel splitter above the widget sharing its row.
            bidAskSplitter = new GridSplitter()
            {
                Height = 1,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                ShowsPreview = true
            };

            bidAskSplitter.PreviewStyle = _splitterStyle;
            Panel.SetZIndex(bidAskSplitter, 100);

            bidAskGrid.Children.Add(_bidAskOne);
            bidAskGrid.Children.Add(_bidAsk);

            // The flag is keyed by the book widget, but the height read is bidAskGrid's. The
            // grid's new height, as a share of GetTotalHeight, is stored under the key of
            // whichever book was flagged: a height of 181 with a total of 905 stores 0.2.
            bidAskGrid.SizeChanged += delegate (object sender, SizeChangedEventArgs e)
            {
                if (needSaveSizeDic[_bidAskOne])
                {
                    needSaveSizeDic[_bidAskOne] = false;
                    CbasControl.SendActionInPage(25147, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "右侧盘口调整宽度", "一档" });
                    SetDefaultHeight(WidgetKeys.FuturesOneBidAsk, e.NewSize.Height / GetTotalHeight());
                }
                if (needSaveSizeDic[_bidAsk])
                {
                    needSaveSizeDic[_bidAsk] = false;
                    CbasControl.SendActionInPage(25147, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "右侧盘口调整宽度", "五档" });
                    SetDefaultHeight(WidgetKeys.FuturesBidAskBoard, e.NewSize.Height / GetTotalHeight());
                }
            };
            // Releasing the splitter flags the visible book (the one-level book wins when both are
            // visible) and positionWidget, so their next SizeChanged events save the new ratios.
            bidAskSplitter.PreviewMouseLeftButtonUp += delegate (object sender1, MouseButtonEventArgs e1)
            {
                if (_bidAskOne.IsVisible)
                {
                    needSaveSizeDic[_bidAskOne] = true;
                }
                else if (_bidAsk.IsVisible)
                {
                    needSaveSizeDic[_bidAsk] = true;
                }
                needSaveSizeDic[positionWidget] = true;
            };

            //关键数据
            positionWidget = ModuleHost.CreateWidget(WidgetKeys.FuturePosition);
            positionWidget.CastGroup = WidgetGroups.InLayout;
            needSaveSizeDic.Add(positionWidget, false);

            // Saves the position widget's ratio only once after a flagged splitter release,
            // reporting action 25147 with the key-data label first.
            positionWidget.SizeChanged += delegate (object sender, SizeChangedEventArgs e)
            {
                if (needSaveSizeDic[positionWidget])
                {
                    needSaveSizeDic[positionWidget] = false;
                    CbasControl.SendActionInPage(25147, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "右侧盘口调整宽度", "关键数据" });
                    SetDefaultHeight(WidgetKeys.FuturePosition, e.NewSize.Height / GetTotalHeight());
                }
            };
            positionSplitter = new GridSplitter()
            {
                Height = 1,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                ShowsPreview = true
            };
            positionSplitter.PreviewStyle = _splitterStyle;
            Panel.SetZIndex(positionSplitter, 100);

            // In tab 0 this splitter lies between the position row and the trade-history row, so
            // both widgets are flagged for saving.
            positionSplitter.PreviewMouseLeftButtonUp += delegate (object sender1, MouseButtonEventArgs e1)
            {
                needSaveSizeDic[positionWidget] = true;
                needSaveSizeDic[_bigTransactionWidget] = true;
            };

            //成交明细
            _bigTransactionWidget = ModuleHost.CreateWidget(WidgetKeys.FuturesTradeHistory);
            _bigTransactionWidget.CastGroup = WidgetGroups.InLayout;
            needSaveSizeDic.Add(_bigTransactionWidget, false);
            // Same save-once pattern for the trade history; the ratio is stored under the
            // currently selected tab's index, so tabs 0 and 1 keep separate ratios.
            _bigTransactionWidget.SizeChanged += delegate (object sender, SizeChangedEventArgs e)
            {
                if (needSaveSizeDic[_bigTransactionWidget])
                {
                    needSaveSizeDic[_bigTransactionWidget] = false;
                    CbasControl.SendActionInPage(25147, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "右侧盘口调整宽度", "成交明细" });
                    SetDefaultHeight(WidgetKeys.FuturesTradeHistory, e.NewSize.Height / GetTotalHeight());
                }
            };
            box.AddWidget_Animation(_detailGrid, "Common.Brief", "明细");
            box.AddWidget_Animation(_bigGrid, "Product.Bottom.BigTransaction", "大单");
            // The price-volume tab is added with null content, and
            // IndexRightTopBoard_SelectionChanged has no case for index 2, so nothing is placed
            // into it from this page.
            box.AddWidget_Animation(null, "Product.Bottom.VolumeStatistic", "价量");
            box.AddWidget_Animation(_webBrowserBorderBasis, "Product.Bottom.Basis", "基差");
            box.AddWidget_Animation(_webBrowserBorderCommunity, "Product.Bottom.Community", "社区");
            box.SelectionChanged += IndexRightTopBoard_SelectionChanged;

            // Expects the container's content to be a HevoTabControl, as every later index check
            // goes through this field.
            _currentHevoTabControl = box.Content as Hevo.UI.Controls.HevoTabControl;
            _currentHevoTabControl.SelectedIndex = 0;

            // Subscribed here rather than in the constructor; Dispose removes it.
            Ths.Sdk.ConsoleEvents.ActivateIndexL2Event += ConsoleEvents_ActivateIndexL2Event;

            return box;
        }
        #endregion

        /// <summary>
        /// Fills the right tab that was chosen: the order books, the position and the trade
        /// history are shared by the detail (0) and big-trade (1) tabs, so they move into the
        /// chosen tab's grid, whose rows are then rebuilt; the basis (3) and community (4) tabs
        /// make their browser on first use. SelectionChanged also bubbles up from the lists inside
        /// the tabs: only the tab control's own change counts. Until a security is set, only the
        /// widgets are placed.
        /// </summary>
        private void IndexRightTopBoard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != _currentHevoTabControl)
            {
                return;
            }
            // A WPF element can have only one parent panel, so it is removed from its current one
            // before being added to the target grid; without the removal, moving a widget between
            // _detailGrid and _bigGrid would throw.
            void Place(Grid grid, UIElement element, int row)
            {
                ((element as FrameworkElement)?.Parent as Panel)?.Children.Remove(element);
                Grid.SetRow(element, row);
                grid.Children.Add(element);
            }

            bool hasSecurity = !Security.IsNullOrBad(security);
            switch (_currentHevoTabControl.SelectedIndex)
            {
                case 0:
                    // Each splitter is placed in the same row as the widget above it,
                    // bottom-aligned, so it drags the border between that row and the next.
                    Place(_detailGrid, bidAskGrid, 0);
                    Place(_detailGrid, bidAskSplitter, 0);
                    Place(_detailGrid, positionWidget, 1);
                    Place(_detailGrid, positionSplitter, 1);
                    Place(_detailGrid, _bigTransactionWidget, 2);
                    break;
                case 1:
                    // The pie, its splitter and their save-size handlers are made once; later
                    // selections of tab 1 only move the shared widgets back.
                    if (transactionPie == null)
                    {
                        transactionPie = ModuleHost.CreateWidget(WidgetKeys.FuturesTradeHistoryPie);
                        transactionPie.CastGroup = WidgetGroups.InLayout;
                        needSaveSizeDic.Add(transactionPie, false);
                        transactionPie.SizeChanged += TransactionPie_SizeChanged;
                        _bigTransactionSplitter = new GridSplitter() { Height = 1, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Bottom, ShowsPreview = true, PreviewStyle = _splitterStyle };
                        Panel.SetZIndex(_bigTransactionSplitter, 100);
                        _bigTransactionSplitter.PreviewMouseLeftButtonUp += TransactionPieSplitter_PreviewMouseLeftButtonUp;
                    }
                    // Tab 1 reuses bidAskGrid and bidAskSplitter in row 0, places the trade
                    // history in row 1 instead of the position widget, and places the pie in row
                    // 2.
                    Place(_bigGrid, bidAskGrid, 0);
                    Place(_bigGrid, bidAskSplitter, 0);
                    Place(_bigGrid, _bigTransactionWidget, 1);
                    Place(_bigGrid, _bigTransactionSplitter, 1);
                    Place(_bigGrid, transactionPie, 2);
                    break;
                case 3:
                    // Browsers are created lazily, so the basis and community pages load nothing
                    // until their tab is first opened.
                    if (_basisWebBrowser == null)
                    {
                        _basisWebBrowser = new CefWinformBrowser();
                        _webBrowserBorderBasis.Child = _basisWebBrowser;
                    }
                    break;
                case 4:
                    if (_communityWebBrowser == null)
                    {
                        _communityWebBrowser = new CefWinformBrowser();
                        _webBrowserBorderCommunity.Child = _communityWebBrowser;
                    }
                    break;
            }
            // Without a security the widgets are still placed, but no rows are built and
            // _lastSelectedIndex stays unchanged, so the next call with a security rebuilds.
            if (!hasSecurity)
            {
                return;
            }
            // Must run before _lastSelectedIndex is updated, because SetRowDefinitionHeight
            // compares the selected index with the previous one to decide whether to rebuild.
            SetRowDefinitionHeight();
            _lastSelectedIndex = _currentHevoTabControl.SelectedIndex;
            // Both navigations check the selected index themselves, so at most one of them loads a
            // page here.
            NavigateToBasisWeb(security);
            NavigateToCommunityWeb();
        }

        #region 打开社区入口
        /// <summary>
        /// 打开社区入口
        /// </summary>
        /// <param name="isOpenDrawlineTab">true表示：点击工具条上的画线图标；false: 点击工具条上的社区图标</param>
        /// <param name="communitySecurity"></param>
        private void OpenCommunityTab(bool isOpenDrawlineTab, Security communitySecurity)
        {
            // A null security means "the current one"; otherwise only the page showing that
            // security reacts to the shared static event.
            if (communitySecurity == null || security.Equals(communitySecurity))
            {
                if (isOpenDrawlineTab)
                {
                    // An empty or "bad_value" setting means first use, so "true" is stored and the
                    // flag is set. A stored "true" also sets the flag, and any other value clears
                    // it.
                    string firstOpenCommunity = personal_center.instance.GetValue("drawline_set/first_open_community");
                    if (string.IsNullOrEmpty(firstOpenCommunity) || firstOpenCommunity == "bad_value")
                    {
                        personal_center.instance.SetValue("drawline_set/first_open_community", "true", true);
                        _firstEnterDrawlineCommunity = true;
                    }
                    else if (firstOpenCommunity == "true")
                    {
                        _firstEnterDrawlineCommunity = true;
                    }
                    else
                    {
                        _firstEnterDrawlineCommunity = false;
                    }
                    // These flags on the border are read by NavigateToCommunityWeb, so they take
                    // effect on the next navigation even when the tab cannot be shown now.
                    _webBrowserBorderCommunity.DrawLineIsSelected = true;
                }
                else
                {
                    _webBrowserBorderCommunity.CommunityIsSelected = true;
                    _firstEnterDrawlineCommunity = false;
                }

                // The tab is switched only when the tab control is visible; otherwise only the
                // border flags change.
                if (_currentHevoTabControl.IsVisible)
                {
                    _currentHevoTabControl.SelectedIndex = 4;
                    NavigateToCommunityWeb();
                }
            }
        }

        /// <summary>
        /// 打开行情webbrowser的社区
        /// </summary>
        private async void NavigateToCommunityWeb()
        {
            // Nothing is loaded unless the community browser exists and tab 4 is selected, so
            // background security changes cost no requests.
            if (_communityWebBrowser == null || this._currentHevoTabControl.SelectedIndex != 4)
            {
                return;
            }
            // The drawline URL template takes the market as {0} and the code as {1}, and this
            // branch returns straight after navigating.
            if (this._webBrowserBorderCommunity.DrawLineIsSelected)
            {
                //请求画线社区
                string drawLineUrl = HttpManager.GetReplaceUrl(UrlType.DrawLine);
                string market = security.Market.ToString();
                string code = security.Code.ToString();
                string drawLineCommunityUrl = string.Format(drawLineUrl, market, code);

                _communityWebBrowser.nagevite(drawLineCommunityUrl);
                return;
            }
            else
            {
                string tempCommunityUrl = string.Empty;
                string requestUrl = HttpManager.GetReplaceUrl(UrlType.FutureCommunity);
                //股指期货;商品期货
                if (security.Market.IsHomeFutures() && !security.Market.Equals(Markets.CommodityIndex))
                {
                    string code = security.Code.ToString();
                    var futureCode = new Code_F(code);
                    var regex = new Regex("[a-zA-Z]+");
                    var matchs = regex.Matches(code);
                    if (matchs.Count > 0)
                    {
                        code = matchs[0].Value;
                    }
                    else
                    {
                        code = Regex.Replace(code, "[0-9]", "", RegexOptions.IgnoreCase);
                    }
                    //获取品种数据
                    if (!DataInited.TryGetValue(InitDataType.Variety, out DateTime _))
                    {
                        await Ths.Sdk.QuerySupport.InitVariety();
                    }
                    var vname = futureCode.GetVarietyChineseName();
                    tempCommunityUrl = string.Format(requestUrl, code, vname);
                }
                else if (security.Market.IsForeignExchange())//外汇请求不区分合约
                {
                    // Foreign exchange is not split by contract: both placeholders are empty and a
                    // foreign=1 parameter is appended.
                    tempCommunityUrl = string.Format(requestUrl, "", "") + "&foreign=1";
                }
                else if (security.Market.IsOneOf(Markets.DLOption, Markets.SHOption, Markets.ZZOption, Markets.GZOption))
                {
                    // The option code and name are each cut at their first digit. Despite the
                    // names, nameIndex comes from optionCode and codeIndex from optionName.
                    var optionCode = await StockNameQuery.StockNameCache.Instance.AsyncGetOptionCodeByKey(security);
                    var optionName = Ths.Sdk.StockNameQuery.StockNameCache.Instance.GetSecurityName(security.Code.ToString());
                    var regex = new Regex(@"\d");
                    var nameIndex = regex.Match(optionCode).Index;
                    var codeIndex = regex.Match(optionName).Index;
                    var specifyCode = "all";
                    var specifyName = string.Empty;
                    // A failed Regex match has Index 0, so a name without digits gives codeIndex 0
                    // and an empty specifyName. An option code starting with a digit or equal to
                    // the security's own code falls back to "all".
                    if (nameIndex > 0 && codeIndex >= 0 && optionCode != security.Code.ToString())
                    {
                        specifyCode = new string(optionCode.Take(nameIndex).ToArray());
                        specifyName = new string(optionName.Take(codeIndex).ToArray());
                    }
                    else
                    {
                        specifyCode = "all";
                    }
                    tempCommunityUrl = string.Format(requestUrl, specifyCode, specifyName);
                }
                else
                {
                    // Every other market asks for the unfiltered community page with "all" and an
                    // empty name.
                    tempCommunityUrl = string.Format(requestUrl, "all", "");
                }
                _communityWebBrowser.nagevite(tempCommunityUrl);
            }
        }
        /// <summary>
        /// 打开行情webbrowser的基差
        /// </summary>
        /// <param name="security"></param>
        private void NavigateToBasisWeb(Security security)
        {
            // Navigates only while tab 3 is selected and its browser exists; the parameter shadows
            // the security property and is what the URL uses.
            if (_basisWebBrowser == null || this._currentHevoTabControl.SelectedIndex != 3)
            {
                return;
            }
            if (!security.IsBad())
            {
                string basisSecuCode = security.Code.ToString();
                string urlTheme = "grey";
                try
                {
                    // An unknown theme keeps "grey", and any exception while reading the theme is
                    // logged and also falls back to "grey".
                    var themeName = ResourcesManager.Current.ThemeName;
                    if (PcThemeToBasisThemeName.ContainsKey(themeName))
                        urlTheme = PcThemeToBasisThemeName[themeName];
                }
                catch (Exception ex)
                {
                    APMLogger.AddQuoteExceptionAndLocal(ex, "IndexFutureSubPage.NavigateToWeb", ex.ToString());
                    urlTheme = "grey";
                }

                // The basis URL template takes the security code as {0} and the theme as {1}.
                string requestUrl = String.Format(HttpManager.GetReplaceUrl(UrlType.BasisSet), basisSecuCode, urlTheme);

                // An empty template gives an empty URL, which is replaced by a fixed fallback
                // page. A non-empty URL that is not absolute cancels navigation, leaving the
                // current page shown.
                if (String.IsNullOrEmpty(requestUrl))
                {
                    requestUrl = "http://www.quotes-vendor.example/hevo/404";
                }
                else
                {
                    if (!Uri.IsWellFormedUriString(requestUrl, UriKind.Absolute))
                        return;
                }
                _basisWebBrowser.nagevite(requestUrl);
            }
        }
        #endregion

        #region 刷新行情社区
        private void WebBrowserBorderCommunity_RefreshWebEventHandler()
        {
           // Runs the page's ClientRefreshPageCallback script in the community browser, which must
           // already exist.
           _communityWebBrowser.webBrowser.ExecuteScriptAsync("ClientRefreshPageCallback()");
        }
        #endregion

        #region 选择行情webbrowser社区处理
        private void _webBrowserBorderCommunity_TabSelectedEventHandler()
        {
            // NavigateToCommunityWeb applies its own checks for the browser and tab 4.
            NavigateToCommunityWeb();
        }
        #endregion

        #region 弹出提示框，引导用户操作


        /// <summary>
        /// 进入画线社区会弹出提示账户
        /// </summary>
        private void ShowDrawlineConfigTipWindow()
        {
            // Left button opens the chart settings' drawline page; right button only closes the
            // box.
            NotifyBox msgBox = new NotifyBox()
            {
                Mode = NotifyType.Normal
            };
            msgBox.MessageContent.Text = DrawlineTipContent;
            msgBox.MessageContent.Width = 290;
            msgBox.MessageContent.HorizontalAlignment = HorizontalAlignment.Center;
            msgBox.LeftButton.Content = SetText;
            msgBox.RightButton.Content = OkText;
            msgBox.ImageLabel.Visibility = Visibility.Collapsed;
            HevoWindow windowHost = msgBox.MakeNotifyWindow(
                msgBox,
                320,//宽度调整
                150,//高度调整
                   System.Windows.WindowStartupLocation.CenterScreen,
                this.GetOwnerWindow(),
                DrawlineTipTitle);
            windowHost.Topmost = true;
            // Only a dialog result with a value and a left-button choice leads to
            // ShowDrawlineConfig; every other outcome just returns.
            if (windowHost.ShowDialog().HasValue)
            {
                if (msgBox.NotifyBoxResult == NotifyBox.NotifyBoxResultType.Left)
                {
                    ShowDrawlineConfig();
                    return;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        private void ShowDrawlineTip()
        {
            // Thin wrapper so callers need not know how the tip window is built.
            ShowDrawlineConfigTipWindow();
        }


        #endregion

        #region 唤起【图表设置】画线

        /// <summary>
        /// 唤起【图表设置】画线
        /// </summary>
        private void ShowDrawlineConfig()
        {
            // Index 3 selects the drawline page in the chart settings window. It is chosen before
            // the modal window opens, as the show returns only when it has closed.
            ChartConfigWindow.GetInstance().SetSelectIndex(3);
            ChartConfigWindow.GetInstance().ShowDialogWithLayer();
        }
        #endregion

        #region 请求webBrowser

        /// <summary>
        ///  右侧盘口切换回L2需要要求右侧盘口rowDefinition的高度,
        /// </summary>
        private void ConsoleEvents_ActivateIndexL2Event()
        {
            // With -1, the same-tab check in SetRowDefinitionHeight cannot match. The rows are
            // rebuilt even when the tab and market are unchanged, since the L2 activation state
            // affects which order book the layout uses.
            _lastSelectedIndex = -1;
            SetRowDefinitionHeight();
        }
        #endregion

        #region 右侧窗口的定义方式

        private Widget MakeOneBidAskBoard()
        {
            // The widget is created from the one-level order book key; unlike MakeBidAskBoard it
            // needs no extra setup.
            Widget boxOneBidAsk = ModuleHost.CreateWidget(WidgetKeys.FuturesOneBidAsk);
            boxOneBidAsk.CastGroup = WidgetGroups.InLayout;
            return boxOneBidAsk;
        }

        private Widget MakeBidAskBoard(string key)
        {
            // Expects the widget to implement IProgressBarEnable and ISetFields; its fields are
            // set from the page key passed to the constructor.
            Widget boxBidAsk = ModuleHost.CreateWidget(WidgetKeys.FuturesBidAskBoard);
            (boxBidAsk as IProgressBarEnable).Enabled = true;
            (boxBidAsk as ISetFields).SetFields(key);
            boxBidAsk.CastGroup = WidgetGroups.InLayout;
            return boxBidAsk;
        }

        private void TransactionPie_SizeChanged(object sender1, SizeChangedEventArgs e1)
        {
            // Same save-once pattern as the other widgets, under the pie's widget key.
            if (needSaveSizeDic[transactionPie])
            {
                needSaveSizeDic[transactionPie] = false;
                CbasControl.SendActionInPage(25147, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "右侧盘口调整宽度", "大单饼图" });
                SetDefaultHeight(WidgetKeys.FuturesTradeHistoryPie, e1.NewSize.Height / GetTotalHeight());
            }
        }

        private void TransactionPieSplitter_PreviewMouseLeftButtonUp(object sender1, MouseButtonEventArgs e1)
        {
            // The pie splitter sits between the trade history in row 1 and the pie in row 2, so
            // both widgets are flagged.
            needSaveSizeDic[_bigTransactionWidget] = true;
            needSaveSizeDic[transactionPie] = true;
        }
        #endregion

        #region 延后处理的行情信息及关联

        public override Security security
        {
            get
            {
                return base.security;
            }
            // Only a changed security is stored and sent to the community page. Everything after
            // that runs on every assignment, even when the value is equal, so re-setting the same
            // security still refreshes tabs, rows, the basis page, position analysis and the
            // contract tab.
            set
            {
                //先处理行情Web再给security赋值 不相等则更换 
                if (base.security != value)
                {
                    base.security = value;
                    NavigateToCommunityWeb();
                }
                HandleTabVisibility();
                SetRowDefinitionHeight();
                NavigateToBasisWeb(value);
                RefreshPositionAnalysis();
                // Options, arbitrage markets and the commodity index have no related-contracts
                // tab; when that bottom tab (index 2) is selected, the selection moves to 0 before
                // the tab collapses.
                if (value.Market.IsOptionOrArbitrageMarket() || value.Market.Equals(Markets.CommodityIndex))
                {
                    if (GetBottomSelectedIndex() == 2)
                    {
                        SetBottomSelectedIndex(0);
                    }
                    _contractBoxTag.Visibility = Visibility.Collapsed;
                }
                else
                {
                    _contractBoxTag.Visibility = Visibility.Visible;
                    SetContractSecurities();
                }
            }
        }

        #endregion

        #region 延后处理的底部窗口及事件
        /// <summary>
        /// 刷新相关合约
        /// </summary>
        private async void SetContractSecurities()
        {
            // Loads only while the related-contracts grid exists and its tab is visible and
            // selected, so hidden tabs make no requests.
            if (_contractGrid != null && _contractBoxTag.IsVisible && _contractBoxTag.IsSelected)
            {
                // Requests the whole market's list with full codes; a reply without the current
                // security is ignored and the grid keeps its previous list.
                MarketListReplyData data = new MarketListReplyData(await NewProtocol.DataCenter.RequestMarketSecurityListV2(security.Market, 0, 0, QuoteFields.full_code));
                if (data == null || data.securities == null || !data.securities.Contains(security))
                {
                    //当前调用的接口出现数据缺失时
                    return;
                }
                ((IBlockSettable)_contractGrid).block = Blocks.local_securities;
                List<Security> tempList = new List<Security>();
                #region 正常情况下
                // The current contract is left out, and contracts with the same letter prefix are
                // kept. For the current security "AB2409", the contract "AB2412" is listed.
                foreach (var code in data.securities)
                {
                    if (code.Code.ToString() == security.Code.ToString())
                    {
                        continue;
                    }

                    string tempMain = GetTypestr(security);
                    string tempHigher = GetTypestr(code);

                    if (tempMain == tempHigher)//相同类型
                    {
                        tempList.Add(code);
                    }
                    // For index futures, a contract whose prefix is the current prefix plus "LX",
                    // or the reverse, is also listed.
                    if (security.Market.IsOneOf(Markets.IndexFuture))//指数期货特殊处理
                    {
                        if ((tempMain + LX) == tempHigher)
                        {
                            tempList.Add(code);
                        }
                        else if (tempMain == (tempHigher + LX))
                        {
                            tempList.Add(code);
                        }
                    }
                }
                #endregion
                ((ILocalSecuritiesSettable)_contractGrid).local_securities = tempList;
                // Index futures show the price-difference and volume-ratio columns; every other
                // market hides them.
                if (security.Market.IsIndexFuture())
                {
                    ((IBoardTypeSettable)_contractGrid).SetColumnVisibility(QuoteFields.futures_price_diff, Visibility.Visible);
                    ((IBoardTypeSettable)_contractGrid).SetColumnVisibility(QuoteFields.volume_ratio, Visibility.Visible);
                }
                else
                {
                    ((IBoardTypeSettable)_contractGrid).SetColumnVisibility(QuoteFields.futures_price_diff, Visibility.Collapsed);
                    ((IBoardTypeSettable)_contractGrid).SetColumnVisibility(QuoteFields.volume_ratio, Visibility.Collapsed);
                }
            }
        }

        /// <summary>
        /// 截取字符串中的英文部分,例MA001则返回MA
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private string GetTypestr(Security code)
        {
            // A code that starts with a digit gives index 0 and is returned whole. A code without
            // digits also gives index 0, since a failed Match has Index 0, and is returned whole.
            string str = code.Code.ToString();
            Regex reg = new Regex(@"\d");
            int index = reg.Match(str).Index;
            if (index > 0)
                return new string(str.Take(index).ToArray());
            else
                return str;
        }
        #endregion

        #region 设置右侧行情比例
        /// <summary>
        /// Rebuilds the rows of the selected right tab (0 or 1 only) from stored ratios. When a
        /// needed ratio is missing, defaults are derived from pixel heights and stored. Every
        /// default set sums to 905 pixels, for example 60+276+569 or 240+250+415, so with the
        /// fallback total the ratios add up to 1.
        /// </summary>
        private void SetRowDefinitionHeight()
        {
            if (this._currentHevoTabControl.SelectedIndex >= 0)
            {
                //判断用户是否切换到【全部】并且当前所选中的右侧序号未发生变化。
                if (lastSecurity.Market.Equals(security.Market))
                {
                    if (_currentHevoTabControl.SelectedIndex == _lastSelectedIndex)
                    {
                        return;
                    }
                }
                #region 判断是否切换市场
                // Ratios are read for the current market and tab; 0 means "not stored" and
                // triggers the defaults below.
                double bidAskOneList = GetDefaultHeightRatio(WidgetKeys.FuturesOneBidAsk);
                double bidAskTenList = GetDefaultHeightRatio(WidgetKeys.FuturesBidAskBoard);
                double positionHeight = GetDefaultHeightRatio(WidgetKeys.FuturePosition);
                double tradeHistoryHeight = GetDefaultHeightRatio(WidgetKeys.FuturesTradeHistory);
                double tradeHistoryPieHeight = GetDefaultHeightRatio(WidgetKeys.FuturesTradeHistoryPie);

                #region 【全部】
                if (this._currentHevoTabControl.SelectedIndex == 0)
                {
                    // The one-level book layout is used when the market hides the five-level quote
                    // and is not L2, or for index futures with an L2 passport whose L2 has not
                    // been activated; otherwise the full book layout is used.
                    if ((_security.Market.ShouldHiddenFiveQuotation() && !FutureHelper.IsFurtureLevel2(_security.Market))
                        || (_security.Market.IsIndexFuture() && NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2 && !Level2OnlinePaymentService.HadActivated))
                    {
                        // If any of the three ratios is missing, all three are rewritten. With a
                        // total of 905, 60 px gives about 0.066, 276 px about 0.305 and 569 px
                        // about 0.629.
                        if (bidAskOneList == 0 || positionHeight == 0 || tradeHistoryHeight == 0)
                        {
                            bidAskOneList = GetRealSaveHeight(60);
                            SetDefaultHeight(WidgetKeys.FuturesOneBidAsk, bidAskOneList);
                            if (_security.Market.IsOption() ||
                                (_security.Market == Markets.IndexFuture && _security.is_security_belong_future(Blocks.country_futures)))
                            {
                                positionHeight = GetRealSaveHeight(250);
                                tradeHistoryHeight = GetRealSaveHeight(595);
                            }
                            else
                            {
                                positionHeight = GetRealSaveHeight(276);
                                tradeHistoryHeight = GetRealSaveHeight(569);
                            }
                            SetDefaultHeight(WidgetKeys.FuturePosition, positionHeight);
                            SetDefaultHeight(WidgetKeys.FuturesTradeHistory, tradeHistoryHeight);
                        }
                        _detailGrid.RowDefinitions.Clear();
                        // Star heights share the grid in proportion to the ratios, so only their
                        // relative sizes matter; MinHeight keeps each row usable when the panel is
                        // short.
                        _detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(bidAskOneList, GridUnitType.Star), MinHeight = 44 });
                        _detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(positionHeight, GridUnitType.Star), MinHeight = POSITIONMINHEIGHT });
                        _detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(tradeHistoryHeight, GridUnitType.Star), MinHeight = 80 });
                    }
                    else
                    {
                        if (bidAskTenList == 0 || positionHeight == 0 || tradeHistoryHeight == 0)
                        {
                            bidAskTenList = GetRealSaveHeight(240);
                            SetDefaultHeight(WidgetKeys.FuturesBidAskBoard, bidAskTenList);
                            if (_security.Market.IsOption() ||
                                (_security.Market == Markets.IndexFuture && _security.is_security_belong_future(Blocks.country_futures)))
                            {
                                positionHeight = GetRealSaveHeight(250);
                                tradeHistoryHeight = GetRealSaveHeight(415);
                            }
                            else
                            {
                                positionHeight = GetRealSaveHeight(276);
                                tradeHistoryHeight = GetRealSaveHeight(389);
                            }
                            SetDefaultHeight(WidgetKeys.FuturePosition, positionHeight);
                            SetDefaultHeight(WidgetKeys.FuturesTradeHistory, tradeHistoryHeight);
                        }
                        _detailGrid.RowDefinitions.Clear();
                        _detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(bidAskTenList, GridUnitType.Star), MinHeight = 44 });
                        _detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(positionHeight, GridUnitType.Star), MinHeight = POSITIONMINHEIGHT });
                        _detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(tradeHistoryHeight, GridUnitType.Star), MinHeight = 80 });
                    }
                    // Recorded only after a rebuild, so the next call with the same market and tab
                    // can skip.
                    this.lastSecurity = security;
                }
                #endregion
                #region 【大单】
                else if (this._currentHevoTabControl.SelectedIndex == 1)
                {
                    if ((_security.Market.ShouldHiddenFiveQuotation() && !FutureHelper.IsFurtureLevel2(_security.Market))
                        || (_security.Market.IsIndexFuture() && NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2 && !Level2OnlinePaymentService.HadActivated))
                    {
                        // The big-trade tab stores its own defaults, for example 60, 685 and 160
                        // px for the one-level book, trade history and pie.
                        if (bidAskOneList == 0 || tradeHistoryHeight == 0 || tradeHistoryPieHeight == 0)
                        {
                            bidAskOneList = GetRealSaveHeight(60);
                            SetDefaultHeight(WidgetKeys.FuturesOneBidAsk, bidAskOneList);
                            tradeHistoryHeight = GetRealSaveHeight(685);
                            SetDefaultHeight(WidgetKeys.FuturesTradeHistory, tradeHistoryHeight);
                            tradeHistoryPieHeight = GetRealSaveHeight(160);
                            SetDefaultHeight(WidgetKeys.FuturesTradeHistoryPie, tradeHistoryPieHeight);
                        }
                        _bigGrid.RowDefinitions.Clear();
                        _bigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(bidAskOneList, GridUnitType.Star), MinHeight = 44 });
                        _bigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(tradeHistoryHeight, GridUnitType.Star), MinHeight = 80 });
                        _bigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(tradeHistoryPieHeight, GridUnitType.Star), MinHeight = 80 });
                    }
                    else
                    {
                        if (bidAskTenList == 0 || tradeHistoryHeight == 0 || tradeHistoryPieHeight == 0)
                        {
                            bidAskTenList = GetRealSaveHeight(240);
                            SetDefaultHeight(WidgetKeys.FuturesBidAskBoard, bidAskTenList);
                            tradeHistoryHeight = GetRealSaveHeight(505);
                            SetDefaultHeight(WidgetKeys.FuturesTradeHistory, tradeHistoryHeight);
                            tradeHistoryPieHeight = GetRealSaveHeight(160);
                            SetDefaultHeight(WidgetKeys.FuturesTradeHistoryPie, tradeHistoryPieHeight);
                        }
                        _bigGrid.RowDefinitions.Clear();
                        _bigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(bidAskTenList, GridUnitType.Star), MinHeight = 44 });
                        _bigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(tradeHistoryHeight, GridUnitType.Star), MinHeight = 80 });
                        _bigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(tradeHistoryPieHeight, GridUnitType.Star), MinHeight = 80 });
                    }
                    this.lastSecurity = security;
                }
                #endregion
                #endregion
            }
        }
        private double GetTotalHeight()
        {
            // Subtracts 22 from the tab cell height. An unmeasured cell (0), or one whose height
            // minus 22 is zero or less, falls back to 905. A cell height of 927 gives 905, and a
            // height of 15 also gives 905.
            double actualHeight = (rightChildGrid.ChildCell_1.ActualHeight == 0 ? 905 : rightChildGrid.ChildCell_1.ActualHeight - 22);
            if (actualHeight <= 0)
            {
                actualHeight = 905;
            }
            return actualHeight;
        }
        private double GetRealSaveHeight(double height)
        {
            // Converts pixels into a share of the panel: 240 px with a total of 905 gives about
            // 0.265.
            double totalHeight = GetTotalHeight();
            return (height / totalHeight);
        }
        private double GetDefaultHeightRatio(string widgetKey)
        {
            // The key is "H_" plus the market, the selected tab index, the page name and the
            // widget key, all joined by underscores. An empty, null or unparsable value gives 0,
            // and a negative one is clamped to 0.
            string ratio = OwnerWindow.FuturePageLayoutManagerInstance.GetValue("H_" + _security.Market.ToString() + "_" + this._currentHevoTabControl.SelectedIndex.ToString() + "_" + PageName + "_" + widgetKey);
            if (ratio != string.Empty)
            {
                double height = 0.00;
                Double.TryParse(ratio, out height);
                if (height < 0)
                {
                    height = 0;
                }

                return height;
            }

            return 0;
        }
        private void SetDefaultHeight(string widgetKey, double heightRatio)
        {
            // Nothing is written without a valid security, because the key includes its market.
            if (!(Security.IsNullOrBad(_security)))
            {
                OwnerWindow.FuturePageLayoutManagerInstance.SetValue("H_" + _security.Market.ToString() + "_" + this._currentHevoTabControl.SelectedIndex.ToString() + "_" + PageName + "_" + widgetKey, heightRatio.ToString(), false);
            }
        }
        #endregion

        #region 设置K线组合区的内容

        private Widget MakeChartgroup()
        {
            // Indicator sets are loaded per page name, and the candle set is registered in a
            // dictionary keyed by page name before the chart container is made.
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);
            TickIndicator = IndicatorConfigManager.Instance.GetTickIndicators(PageName);
            system_variable_instance.instance.PageNameToCandleIndicatorsDic[PageName] = CandleIndicator;
            return MakeChartContainer();
        }
        #endregion

        #region 设置底部容器
        /// <summary>
        /// 在底部添加的widget包含资讯带盘口的项目
        /// </summary>
        /// <returns></returns>
        private WidgetContainer MakeBottomContainer()
        {
            // The tabs are added in the order info (0), industry chain (1) and related contracts
            // (2); the security setter relies on index 2. Tab content is created on first
            // selection in OnBottomSelectionChanged.
            WidgetContainer container = new WidgetContainer
            {
                MaxHeight = 179,
                HeaderDefualtVisibility = Visibility.Visible,
                Margin = new Thickness(0, -1, 0, 0)
            };
            container.AddCollapseBottomBehavor();
            _infoTag = TabItemHelp.MakeTemp("Product.Info", null, container);
            _infoTag.Name = "资讯";
            _chainBoxTag = TabItemHelp.MakeTemp("Product.FuturesProductChains", null, container);
            _chainBoxTag.Name = "产业链";
            _contractBoxTag = TabItemHelp.MakeTemp("Product.RelatedContracts", null, container);
            _contractBoxTag.Name = "相关合约";
            // Hooked before the tabs are added, so any selection caused by adding them also
            // reaches the handler.
            container.SelectionChanged += OnBottomSelectionChanged;
            container.Items.Add(_infoTag);
            container.Items.Add(_chainBoxTag);
            container.Items.Add(_contractBoxTag);
            container.AddRightControl(GetPositionAnalysisButton());
            _infoTag.PreviewMouseDown += InfoTag_PreviewMouseDown;
            _infoTag.IsVisibleChanged += InfoTag_IsVisibleChanged;
            _chainBoxTag.PreviewMouseDown += ChainBoxTag_PreviewMouseDown;
            _contractBoxTag.PreviewMouseDown += ContractBoxTag_PreviewMouseDown;
            _contractBoxTag.IsVisibleChanged += ContractBoxTag_IsVisibleChanged;

            return container;
        }
        /// <summary>
        /// 点击【资讯】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InfoTag_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //调整高度
            SetTagHeight(BottomContainer);
        }
        /// <summary>
        /// 点击【产业链】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChainBoxTag_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Reports action 25032 through CbasControl with the tab's label before adjusting the
            // container height.
            CbasControl.SendActionInPage(25032, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "关联品种" });
            SetTagHeight(BottomContainer);
        }
        /// <summary>
        /// 点击【相关合约】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContractBoxTag_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CbasControl.SendActionInPage(25032, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "相关合约" });
            //调整高度
            SetTagHeight(BottomContainer);
        }
        /// <summary>
        /// 资讯处理页面卡顿效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InfoTag_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The info content's visibility is adjusted only when the tab becomes visible.
            if (((bool)e.NewValue) == true)
            {
                SetTagContentVisibility();
            }
        }
        /// <summary>
        /// 相关合约调取接口设置页面卡顿效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContractBoxTag_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (((bool)e.NewValue) == true)
            {
                // SetContractSecurities also requires the tab to be selected, so becoming visible
                // alone loads nothing.
                SetContractSecurities();
            }
        }

        #endregion

        #region 代码精灵改变代码
        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            Security new_security = e.new_security;
            // Null or bad results are ignored, leaving both the page and StockWarn on the old
            // security.
            if (Security.IsNullOrBad(new_security))
            {
                return;
            }
            // Assigning the property runs the whole setter: tab visibility, rows, web pages,
            // position analysis and related contracts.
            security = new_security;
            CompositeControl.StockWarn.GetInstance.security = new_security;
            //底部tag选中变化
            if (BottomContainer.SelectedIndex < 0)
            {
                // With no bottom tab selected, the first visible tab is chosen, with index 0 as
                // the fallback.
                var visibleTab = BottomContainer.Items.Cast<TabItem>().Where(nextitem => nextitem.IsVisible);
                foreach (var tab in visibleTab)
                {
                    tab.IsSelected = true;
                    break;
                }
                if (BottomContainer.SelectedIndex < 0)
                {
                    BottomContainer.SelectedIndex = 0;
                }
            }
            // When the container is at height 26 with its content hidden, selection is cleared
            // again, so the choice above stays only when the content is shown.
            if (BottomContainer.IsTagContentVisible() == false && BottomContainer.Height == 26)
            {
                BottomContainer.SelectedIndex = -1;
            }
        }

        private void OnBottomSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the tab control's own changes count; SelectionChanged events bubbling up from
            // lists inside the tabs are ignored.
            if (e.OriginalSource is TabControl)
            {
                if (_infoTag.IsSelected)//为【资讯】tag
                {
                    // The news widget is made once and receives the security only at creation.
                    if (_infoTag.Content == null)
                    {
                        Widget news = ModuleHost.CreateWidget(WidgetKeys.FuturesNews);
                        news.CastGroup = WidgetGroups.InLayout;
                        (news as ISecuritySettable).security = security;
                        _infoTag.Content = news;
                    }
                }
                else if (_chainBoxTag.IsSelected)//产业链
                {
                    if (_chainBoxTag.Content == null)
                    {
                        Widget chainBox = ModuleHost.CreateWidget(WidgetKeys.FuturesProductChains);
                        chainBox.CastGroup = WidgetGroups.InLayout;
                        (chainBox as ISecuritySettable).security = security;
                        _chainBoxTag.Content = chainBox;
                    }
                }
                else if (_contractBoxTag.IsSelected)//相关合约
                {
                    if (_contractBoxTag.Content == null)
                    {
                        // The contract grid is built and configured once, with five frozen columns
                        // and full-code descending sort; the list itself is reloaded by
                        // SetContractSecurities on every selection of this tab.
                        _contractGrid = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid);
                        _contractGrid.Name = "相关合约";
                        _contractGrid.CastGroup = WidgetGroups.NoGroup;
                        _contractGrid.Height = 155;
                        (_contractGrid as IFunctionSettable).hevo_func = hevo_function.AutoChangeStockTitle;
                        (_contractGrid as IFunctionSettable).hevo_func = hevo_function.EnableMarketNotify;
                        (_contractGrid as IFrozenColumnCountSettable).SetFrozenColumnCount(5);
                        (_contractGrid as IBoardTypeSettable).SetDefaultFields(QuoteFields.full_code, SortOrder.descend);
                        (_contractGrid as IBoardTypeSettable).SetBoardType(board_type.bt142Grid_Index_future);
                        _contractBoxTag.Content = _contractGrid;
                    }
                    SetContractSecurities();
                }
            }
        }
        #endregion

        #region ISubPageHandlers
        public override void SetRightSelectedIndex(int index)
        {
            base.SetRightSelectedIndex(index);
            // The base call always runs, but an index outside the tab control's items is not
            // applied.
            if (_currentHevoTabControl != null && index >= 0 && index < _currentHevoTabControl.Items.Count)
            {
                _currentHevoTabControl.SelectedIndex = index;
            }
        }

        public override int GetRightSelectedIndex()
        {
            // Reads the live tab control once it exists; before that, the base value is returned.
            if (_currentHevoTabControl != null)
            {
                return _currentHevoTabControl.SelectedIndex;
            }
            return base.GetRightSelectedIndex();
        }

        public override void SetBottomSelectedIndex(int index)
        {
            base.SetBottomSelectedIndex(index);
            // The base call always runs, but an out-of-range index leaves the bottom selection
            // unchanged.
            if (BottomContainer != null && index >= 0 && index < BottomContainer.Items.Count)
            {
                BottomContainer.SelectedIndex = index;
            }
        }

        public override int GetBottomSelectedIndex()
        {
            if (BottomContainer != null)
            {
                return BottomContainer.SelectedIndex;
            }
            return base.GetBottomSelectedIndex();
        }
        #endregion

        #region 持仓分析按钮（沪深一级期货）
        private PositionAnalysisWindow _positionAnalysisWindow;
        private WindowButton _btnPositionAnalysis;

        private WindowButton GetPositionAnalysisButton()
        {
            // Starts visible; RefreshPositionButtonVisibility changes it only once a valid
            // security exists.
            _btnPositionAnalysis = new WindowButton("")
            {
                VerticalContentAlignment = VerticalAlignment.Center,
                Visibility = Visibility.Visible,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 0, 8, 0)
            };
            _btnPositionAnalysis.SetContentKey("Product.PositionAnalysis");
            _btnPositionAnalysis.Click += OnPositionAnalysisClick;
            RefreshPositionButtonVisibility();
            return _btnPositionAnalysis;
        }

        private void OnPositionAnalysisClick(object sender, RoutedEventArgs e)
        {
            // A window that is still visible is reused, so repeated clicks do not open a second
            // one.
            if (_positionAnalysisWindow != null && _positionAnalysisWindow.IsVisible)
            {
                return;
            }
            _positionAnalysisWindow = new PositionAnalysisWindow(security);
            _positionAnalysisWindow.Owner = OwnerWindow;
            _positionAnalysisWindow.Show();
            CbasControl.SendActionAnywhere(25040, PageNames.QuotationPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Normal, null, "持仓分析");
        }

        private void RefreshPositionAnalysis()
        {
            // An open window follows security changes through ISecuritySettable; a closed one is
            // left alone and replaced on the next open.
            if (_positionAnalysisWindow != null && _positionAnalysisWindow.IsVisible)
            {
                ((ISecuritySettable)_positionAnalysisWindow).security = security;
            }
            RefreshPositionButtonVisibility();
        }

        private void RefreshPositionButtonVisibility()
        {
            if (_btnPositionAnalysis == null)
            {
                return;
            }
            // A missing, bad or code-less security leaves the button's visibility as it was.
            if (security == null || security.IsBad() || security.Code == null)
            {
                return;
            }
            // Only domestic futures other than the index show the button; every other market
            // collapses it.
            if (security.IsHomeFuturesWithoutIndex())
            {
                _btnPositionAnalysis.Visibility = Visibility.Visible;
            }
            else
            {
                _btnPositionAnalysis.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // These static events would otherwise keep referencing the page after disposal; both
            // are removed after the base disposal runs.
            Ths.Sdk.ConsoleEvents.OpenCommunityTabEvent -= OpenCommunityTab;
            Ths.Sdk.ConsoleEvents.ActivateIndexL2Event -= ConsoleEvents_ActivateIndexL2Event;
        }
    }
}
