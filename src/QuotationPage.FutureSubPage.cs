/*
 * Builds and drives a futures quotation sub-page: a chart, a bottom tab strip, and a right column
 * with a security header above a tab control. Assigning security is the main path: it picks which
 * right tabs show, restores the tab last used for that kind of security, rebuilds row heights,
 * navigates the web tabs and reloads the bottom lists. Tab contents are created on first
 * selection, and the order-book, position and trade-history widgets move between the tab grids
 * that share them. Row heights are kept as ratios of the right column's height in the owner
 * window's layout store and are saved after splitter drags.
 */
#region using

using Flight.Base;
using Hevo.BusinessModule;
using Hevo.CompositeControl;
using Hevo.CompositeControl.WebIntegration;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Threading.Tasks;
using Hevo.Cbas;
using Ths.Sdk;
using System.Text.Json.Nodes;

#endregion

namespace Product.FuturePro
{
    public partial class FutureSubPage : QuotationSubPage, ISubPageHandlers
    {
        /// <summary>
        /// Item positions in the right tab control, matching the order GetIndexRightTopBoard adds
        /// the tabs: index 0 (_contractGridIndex keeps the int default 0), introduction 1, detail
        /// 2, big trade 3, price/volume 4, basis 5, community 6. HandleTabVisibility and the
        /// selection handler index Items with these values, so adding or reordering tabs means
        /// changing them here too.
        /// </summary>
        private int _introductionIndex = 1;
        private int _detailIndex = 2;
        private int _bigTransactionIndex = 3;
        private int _volumeStatisticIndex = 4;
        private int _basisIndex = 5;
        private int _communityIndex = 6;
        private int _contractGridIndex;

        /// <summary>
        /// Lowest right tab a normal future may keep (the detail tab). SetContractBox also compares
        /// it with the bottom strip's index, where position 2 is the related-contract tab.
        /// </summary>
        private const int TabNormalFutureLow = 2;
        /// <summary>
        /// Highest right tab a commodity index may keep; a higher choice is stored as
        /// _contractGridIndex.
        /// </summary>
        private const int TabCommodityIndexMax = 1;
        /// <summary>
        /// A futures DIY index is always stored as tab 0, because its tab header is hidden.
        /// </summary>
        private const int TabFuturesDiyIndexMax = 0;
        /// <summary>
        /// Suffix that SetContractSecurities appends when it pairs index-future kinds with their LX
        /// contracts.
        /// </summary>
        private const string LX = "LX";
        /// <summary>
        /// Last right tab chosen for each kind of security, written by SetTabDisplayTypeLastIndex
        /// and read by GetTabDisplayTypeDicLastIndex. Each kind starts at its lowest allowed tab,
        /// so a first visit lands on the index tab or the detail tab.
        /// </summary>
        private Dictionary<TabDisplayType, int> _tabDisplayTypeLastIndexDic = new Dictionary<TabDisplayType, int>()
        {
            { TabDisplayType.CommodityIndex,0},
            { TabDisplayType.FuturesDiyIndex,TabFuturesDiyIndexMax},
            { TabDisplayType.ForeignFutures,TabNormalFutureLow},
            { TabDisplayType.OptionOrTreasuryFuture,TabNormalFutureLow},
            { TabDisplayType.NormalFutures,TabNormalFutureLow},
        };
        /// <summary>
        /// Two cells: ChildCell_0 holds _rightTopPanel and ChildCell_1 holds the tab container.
        /// GetTotalHeight measures ChildCell_1 to turn pixel heights into ratios.
        /// </summary>
        private FuturesLayout _rightChildGrid = new FuturesLayout();
        private Grid _detailGrid = new Grid();
        private Grid _bigGrid = new Grid();
        private Grid _contractIndexGrid = new Grid();
        private DockPanel _rightTopPanel = new DockPanel() { LastChildFill = false };
        /// <summary>
        /// Holds both order-book boards in one cell with no row definitions; the whole grid is what
        /// Place moves into the detail or big-trade tab.
        /// </summary>
        private Grid _bidAskGrid = new Grid();

        private Widget _optionTargetFuture;
        private Widget _bidAskOne;
        private Widget _bidAsk;
        private GridSplitter _bidAskSplitter;
        private Widget _positionWidget;
        private GridSplitter _positionSplitter;
        private Widget _bigTransactionWidget;
        private GridSplitter _bigTransactionSplitter;
        private Widget _transactionPie;
        /// <summary>
        /// Save-on-next-resize flag for each resizable widget. A splitter's mouse-up sets the flags
        /// of the widgets its drag affects; the widget's next SizeChanged writes its height ratio
        /// and clears the flag. A widget must be added here before any handler indexes it, or the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Widget, bool> needSaveSizeDic = new Dictionary<Widget, bool>();

        /// <summary>
        /// Minimum pixel heights for the rows of the detail, big-trade and index tab grids.
        /// </summary>
        const double ASKBIDMINHEIGHT = 44;
        const double POSITIONMINHEIGHT = 40;
        const double TRADEHISTORYMINHEIGHT = 80;
        const double TRADEHISTORYPIEMINHEIGHT = 80;

        /// <summary>
        /// Preview style for the row splitters. It is built in GetIndexRightTopBoard during
        /// construction, before any splitter is created, so every splitter gets a non-null style.
        /// </summary>
        private Style _splitterStyle;
        private Widget _indexSecuritiesWidget;
        private BasisCefBrowser _basisWebBrowser;
        private WebBrowserBorderCommunity _webBrowserBorderCommunity;
        private Border _webBrowserBorderBasis = new Border();
        private Border _webBrowserBorderIntroduction = new Border();
        private TabItem _chainBoxTag; // 关联品种
        private TabItem _infoTag;
        private TabItem _contractBoxTag; // 相关合约
        private TabItem _foreignSecuritiesTag; // 外盘合约
        private Widget _foreignContractGrid;
        private Widget _contractGrid;
        private TabItem _optionChainTag; // 期权链
        private Widget _optionChainGrid;
        private CefWPFBrowser _introductionWebBrowser;

        /// <summary>
        /// Cache of securities grouped by upper-cased kind code. InitKindSecurityDictionary fills
        /// it once, and later commodity-index loads read from it.
        /// </summary>
        private Dictionary<string, List<Security>> _dicKindSecurities = new Dictionary<string, List<Security>>();
        private const string THSCOMMODITYTYINDEX = "850001";

        /// <summary>
        /// Remembers whether a community request asked for the draw-line view while the community
        /// panel did not exist yet. The panel reads it when it is created.
        /// </summary>
        private bool _isOpenDrawlineTab;
        private HevoTabControl _currentHevoTabControl;
        /// <summary>
        /// Security for which the detail or big-trade rows were last built. It starts as
        /// BadSecurity, so the first call to isNeedChangeRowDefinition returns true.
        /// </summary>
        private Security lastSecurity = Security.BadSecurity;
        /// <summary>
        /// Lets SetDisplayIndex apply the saved right-tab choice only on the first security change.
        /// </summary>
        private bool isFirstCastSecurity = true;
        private PositionAnalysisWindow _positionAnalysisWindow;
        private WindowButton _btnPositionAnalysis;
        private Grid _noRelevantContractGrid = new Grid();
        private TextBlock _noRelevantContractTxt = new TextBlock()
        {
            Text = "暂无相关合约",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        /// <summary>
        /// Key for this page's replay subscription; kept so Dispose can unsubscribe with the same
        /// id.
        /// </summary>
        private string _windowId = string.Empty;

        /// <summary>
        /// The build order matters: the right tab control and _splitterStyle are created here, and
        /// the security setter, HandleTabVisibility and the splitter factories all dereference them
        /// later.
        /// </summary>
        public FutureSubPage(string Key, LayoutWindow ownerWindow)
        {
            this.OwnerWindow = ownerWindow;
            this.PageName = Key;
            this._windowId = ownerWindow.ID;
            this.MiddleTopLayout.Child = this.MakeChartgroup();
            this.BottomContainer = this.MakeBottomContainer();
            this.BottomLayout.Child = this.BottomContainer;
            // Cell 0 gets auto height for the header panel and cell 1 takes all remaining height.
            this._rightChildGrid.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100.0, GridUnitType.Star));
            this.RightLayout.IsVisibleChanged += HandleRightLayoutVisiblity;
            // 右上标题放入
            this.RightLayout.Child = this._rightChildGrid;
            FuturesLayout gridChildOne = this._rightChildGrid.ChildCell_0;
            FuturesLayout gridChildTwo = this._rightChildGrid.ChildCell_1;
            UserControl securityInfoHeader = this.GetSecurityInfoHeader(Key);
            _rightTopPanel.AddChild(securityInfoHeader, Dock.Top);
            gridChildOne.SetContent(_rightTopPanel);
            // Also sets _currentHevoTabControl, which the rest of the page uses for the right
            // tabs.
            gridChildTwo.SetContent(this.GetIndexRightTopBoard(Key));

            this.ShowBottomContainer = true;

            // 设置底部可调整高度
            this.SetBottomHeightResizable();
            // 设置右侧可调整宽度
            this.SetRightWidthResizable();
            // Runs before layout, so ChildCell_1 has no ActualHeight yet and any default ratios
            // here are computed against GetTotalHeight's 905 fallback.
            this.InitFutureIndexRowDefinitionHeight();
            this.IsVisibleChanged += IndexFutureSubPage_IsVisibleChanged;
            this.PreviewKeyDownAction += SubPage_PreviewKeyDownAction;

            // Lets another part of the app ask this page to open its community tab for a given
            // market and code; see OpenCommunityTab.
            AppService.GetService<IConsoleEventService>().OpenCommunityTabEvent += OpenCommunityTab;
            // 行情回放
            QuoteReplayManager.SubscribeEnterReplayEvent(_windowId, HandleQuoteReplayBehaviorEvent);

        }

        /// <summary>
        /// Only behaviour codes 1 and 3 do anything, and both re-run HandleTabVisibility.
        /// BeginInvoke queues that on the application dispatcher, so the tab items are changed on
        /// the UI thread whatever thread raised the event.
        /// </summary>
        private void HandleQuoteReplayBehaviorEvent(int replayBehavior)
        {
            if (replayBehavior == 1)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    HandleTabVisibility();
                });
            }
            else if (replayBehavior == 3)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    HandleTabVisibility();
                });
            }
        }

        // 创建左下角成分合约
        private void MakeIndexBottomSecurityGrid()
        {
            SecurityGridModel model = new SecurityGridModel()
            {
                ReqBlock = Blocks.local_securities,
                BoardType = board_type.IndexContract,
                SortField = QuoteFields.security_name,
                SortOrder = SortOrder.Ascending,
                GridDisplayName = "加权合约",
                DefaultFrozenColumnCount = 1,
                IsFloatHorizontalScrollbar = true,
            };
            _indexSecuritiesWidget = SecurityGridHelper.CreateSecurityGridByType(model);
            _indexSecuritiesWidget.CastGroup = WidgetGroups.NoGroup;
            needSaveSizeDic.Add(_indexSecuritiesWidget, false);
            _indexSecuritiesWidget.SizeChanged += IndexSecuritiesWidget_SizeChanged;
            _indexSecuritiesWidget.IsVisibleChanged += IndexSecuritiesWidget_IsVisibleChanged;
        }

        /// <summary>
        /// Fires when the grid is shown and when it is hidden; the hidden case returns at
        /// SetIndexGridSecurities' guard. The returned task is not awaited.
        /// </summary>
        private void IndexSecuritiesWidget_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetIndexGridSecurities();
        }

        /// <summary>
        /// Saves only after a splitter drag set the flag. The height is stored as a fraction of the
        /// tab area: 300 px over a 905 px total stores 0.3314…, which GetDefaultHeightRatio reads
        /// back rounded to 0.331.
        /// </summary>
        private void IndexSecuritiesWidget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (needSaveSizeDic[_indexSecuritiesWidget])
            {
                needSaveSizeDic[_indexSecuritiesWidget] = false;
                SetDefaultHeight(FuPageRightLayoutType.Position, WidgetKeys.SecurityGrid, e.NewSize.Height / GetTotalHeight());
            }
        }

        // 创建相关合约界面
        private void MakeContractGrid()
        {
            var model = new SecurityGridModel()
            {
                ReqBlock = Blocks.local_securities,
                BoardType = board_type.RelatedContract,
                SortField = QuoteFields.full_code,
                SortOrder = SortOrder.Ascending,
                GridDisplayName = "相关合约",
                IsFloatHorizontalScrollbar = true,
            };
            _contractGrid = SecurityGridHelper.CreateSecurityGridByType(model);
            _contractGrid.Name = "相关合约";
            _contractGrid.CastGroup = WidgetGroups.NoGroup;
            _contractBoxTag.Content = _contractGrid;
        }

        // 创建外盘合约界面
        private void MakeForeignGrid()
        {
            var model = new SecurityGridModel()
            {
                ReqBlock = Blocks.local_securities,
                BoardType = board_type.ForeignMarketContract,
                SortField = QuoteFields.security_name,
                SortOrder = SortOrder.Ascending,
                GridDisplayName = "外盘",
                IsFloatHorizontalScrollbar = true,
                DefaultFrozenColumnCount = 2,
            };
            _foreignContractGrid = SecurityGridHelper.CreateSecurityGridByType(model);
            _foreignContractGrid.CastGroup = WidgetGroups.NoGroup;
            _foreignSecuritiesTag.Content = _foreignContractGrid;
        }

        /// <summary>
        /// Does something only for a futures DIY index or a commodity-index security; an unknown
        /// code leaves the grid untouched. The display name is updated on every call, but the block
        /// is replaced only while the current one is bad, so a block set earlier keeps the name it
        /// was created with.
        /// </summary>
        private void SetSecurityGridBlock(string codeStr)
        {
            if (SecurityHelper.IsFuturesDIYIndex(security) || security.Market.Equals(Markets.CommodityIndex))
            {
                CodeModel model = AppService.GetService<ICodeDBAccessorService>().GetCodeModel(codeStr);
                if (model == null)
                {
                    return;
                }
                (_indexSecuritiesWidget as ISecurityGrid).DisplayName = model.Name;
                if ((_indexSecuritiesWidget as ISecurityGrid).GridBlock.IsBad)
                {
                    (_indexSecuritiesWidget as ISecurityGrid).GridBlock = new Block(Blocks.local_securities.id, (_indexSecuritiesWidget as ISecurityGrid).DisplayName);
                }
            }
        }

        /// <summary> 设置指数成分合约 </summary>
        private async Task SetIndexGridSecurities()
        {
            if (_indexSecuritiesWidget == null || _currentHevoTabControl.SelectedIndex != _contractGridIndex || !_indexSecuritiesWidget.IsVisible)
            {
                return;
            }
            SetSecurityGridBlock(security.Code.ToString());
            if (SecurityHelper.IsFuturesDIYIndex(security))
            {
                // Requests every contract of the index's own market, sorted by full code. If the
                // index itself is missing from the reply, the grid keeps whatever it showed
                // before.
                MarketListReplyData dataRec = new MarketListReplyData(await DataCenterWrap.RequestMarketSecurityListV2(security.Market, 0, 0, QuoteFields.full_code));
                if (dataRec == null || dataRec.securities == null || !dataRec.securities.Contains(security))
                {
                    return;
                }

                // Keeps contracts whose home-type string equals the index's, then drops any code
                // containing 7777, 8888 or 9999.
                var marketSecurities = dataRec.securities.Where(dr => FuturesKindTypeClass.GetHomeSecurityTypeStr(dr.Code.ToString()) == FuturesKindTypeClass.GetHomeSecurityTypeStr(security.Code.ToString()) &&
                                        !dr.Code.ToString().Contains("7777") &&
                                        !dr.Code.ToString().Contains("8888") &&
                                        !dr.Code.ToString().Contains("9999")).ToList();

                (_indexSecuritiesWidget as ISecurityGrid).OutSetLocalSecurities(marketSecurities);
            }
            else if (security.Market.Equals(Markets.CommodityIndex))//大宗商品指数
            {
                // Awaited so the kind cache is filled before the filters below read it; the first
                // call fetches and later calls reuse it.
                await InitKindSecurityDictionary();
                List<Security> listSecurity = new List<Security>();
                if (security.Code.ToString().Equals(THSCOMMODITYTYINDEX))//大宗指数,包含所有主力合约
                {
                    foreach (string kind in _dicKindSecurities.Keys)
                    {
                        foreach (Security item in _dicKindSecurities[kind])
                        {
                            if (item.Code.ToString().Contains("8888"))
                            {
                                listSecurity.Add(item);
                            }
                        }
                    }
                }
                else
                {
                    // Other commodity indexes map to a list of kind keys. These must match the
                    // upper-cased keys built by InitKindSecurityDictionary. An index code absent
                    // from that map gives an empty list, and the grid is still handed that empty
                    // list.
                    if ((await IndustrySecurityClass.Getinstance().GetDicCommodityIndex()).TryGetValue(security.Code.ToString(), out List<string> listCommodityIndex))
                    {
                        foreach (string key in listCommodityIndex)
                        {
                            if (_dicKindSecurities.TryGetValue(key, out List<Security> dicSecurity) && dicSecurity.Count > 0)
                            {
                                // Only contracts whose code contains 8888 are taken from each
                                // kind; Distinct removes repeated entries within one kind.
                                List<Security> dicSecurityClone = dicSecurity.Where(p => p.Code.ToString().Contains("8888")).Distinct().ToList();
                                if (dicSecurityClone.Count > 0)
                                {
                                    listSecurity.AddRange(dicSecurityClone);
                                }
                            }
                        }
                    }
                }
                (_indexSecuritiesWidget as ISecurityGrid)?.OutSetLocalSecurities(listSecurity);
            }
        }

        /// <summary>
        /// Fills the cache only while it is empty. A null or empty fetch leaves it empty, so the
        /// next call tries again. Securities whose kind string is null or empty are skipped, and
        /// kind strings are upper-cased so lookups ignore case. Example: two contracts whose kind
        /// string is the same two letters land in one list under that key in capitals.
        /// </summary>
        private async Task InitKindSecurityDictionary()
        {
            if (!_dicKindSecurities.Any())
            {
                List<Security> homeFuturesSecurity = new List<Security>();
                List<Security> allList = await IndustrySecurityClass.Getinstance().GetAllSecurities();
                if (allList != null)
                {
                    homeFuturesSecurity.AddRange(allList);
                }

                foreach (Security sec in homeFuturesSecurity)
                {
                    string kindCode = FuturesKindTypeClass.GetMainContractTypeStr(sec.Code.ToString());
                    if (!string.IsNullOrEmpty(kindCode))
                    {
                        string keyUpperStr = kindCode.ToUpper();

                        if (_dicKindSecurities.TryGetValue(keyUpperStr, out List<Security> dicSecurity))
                        {
                            dicSecurity.Add(sec);
                        }
                        else
                        {
                            _dicKindSecurities[keyUpperStr] = new List<Security>() { sec };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the position-analysis window for the current security, owned by the layout window.
        /// While one is already visible the hotkey does nothing, not even the forward through
        /// HotKeyManager.
        /// </summary>
        private void SubPage_PreviewKeyDownAction(HotkeyEnum hotkeyEnum, object sender, KeyEventArgs e)
        {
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

        /// <summary>
        /// When hidden, the single-click order price is reset through ClosePriceOrder and nothing
        /// else runs. When shown, the right width and bottom height are applied again.
        /// </summary>
        private void IndexFutureSubPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)//当不显示时，设置单点下单的价格为单子价格
            {
                AppService.GetService<IFutureOrderHelperService>().ClosePriceOrder();
                return;
            }
            SetRightLayoutWidth();
            SetBottomLayoutHeigth();
        }

        /// <summary>
        /// Re-navigates the web tabs so their pages pick up the new theme; the introduction URL
        /// carries "light" or "dark". Each navigation returns early if its browser has not been
        /// created yet.
        /// </summary>
        public override void HandleThemeColorChanged()
        {
            NavigateToBasisWeb(security);
            NavigateToIntroductionWeb(security.Code.ToString());
            base.HandleThemeColorChanged();
        }

        /// <summary>
        /// 右侧tab页面的显示隐藏
        /// </summary>
        private void HandleTabVisibility()
        {
            if (QuoteReplayManager.GetCurrentWindowReplayStatus(_windowId))
            {
                _currentHevoTabControl.ShowHeader();
                (_currentHevoTabControl.Items[_contractGridIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_introductionIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_detailIndex] as TabItem).Visibility = Visibility.Visible;
                (_currentHevoTabControl.Items[_bigTransactionIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_volumeStatisticIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_basisIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_communityIndex] as TabItem).Visibility = Visibility.Collapsed;
            }
            else if (security.Market.Equals(Markets.CommodityIndex))//现货指数
            {
                _currentHevoTabControl.ShowHeader();
                (_currentHevoTabControl.Items[_detailIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_bigTransactionIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_volumeStatisticIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_basisIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_communityIndex] as TabItem).Visibility = Visibility.Collapsed;
            }
            else if (SecurityHelper.IsFuturesDIYIndex(security))//期货DIY指数
            {
                // With the header hidden, only the selected tab's content is visible.
                // GetTabDisplayTypeDicLastIndex returns 0 for a DIY index, so that content is the
                // index tab.
                _currentHevoTabControl.HideHeader();
            }
            else if (security.Market.IsForeignExchange())//外汇期货
            {
                _currentHevoTabControl.ShowHeader();
                (_currentHevoTabControl.Items[_contractGridIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_introductionIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_basisIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_bigTransactionIndex] as TabItem).Visibility = Visibility.Collapsed;
            }
            else if (security.Market.IsOption() || SecurityHelper.IsTreasuryFuture(security))//期权或国债期货界面
            {
                _currentHevoTabControl.ShowHeader();
                (_currentHevoTabControl.Items[_contractGridIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_introductionIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_basisIndex] as TabItem).Visibility = Visibility.Collapsed;
            }
            else if (security.Market.IsDiyArbitrageMarket())
            {
                _currentHevoTabControl.ShowHeader();
                (_currentHevoTabControl.Items[_contractGridIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_introductionIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_bigTransactionIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_volumeStatisticIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_basisIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_communityIndex] as TabItem).Visibility = Visibility.Collapsed;
            }
            else //普通主力期货界面
            {
                _currentHevoTabControl.ShowHeader();
                (_currentHevoTabControl.Items[_contractGridIndex] as TabItem).Visibility = Visibility.Collapsed;
                (_currentHevoTabControl.Items[_introductionIndex] as TabItem).Visibility = Visibility.Collapsed;
            }
            // SetDisplayIndex applies the saved choice once; the next line then selects the
            // remembered tab for this kind. A changed SelectedIndex raises SelectionChanged, which
            // builds the tab's content on demand.
            SetDisplayIndex();
            _currentHevoTabControl.SelectedIndex = GetTabDisplayTypeDicLastIndex();
        }

        /// <summary>
        /// Runs once per page. The saved text comes from the page config under
        /// "QuotationRightSelectedIndex_" plus the page name. A non-number parses to 0, and
        /// SetTabDisplayTypeLastIndex clamps it for the kind: a saved "1" on a normal future
        /// becomes 2, the detail tab.
        /// </summary>
        private void SetDisplayIndex()
        {
            if (this.isFirstCastSecurity)
            {
                var selectedTabIndexStr = OwnerWindow.QuotationPageConfig.GetValue("QuotationRightSelectedIndex_" + this.PageName, "");
                if (selectedTabIndexStr.Length == 0)
                {
                    _currentHevoTabControl.SelectedIndex = GetTabDisplayTypeDicLastIndex();
                }
                else
                {
                    int.TryParse(selectedTabIndexStr, out int index);
                    SetTabDisplayTypeLastIndex(index);
                    _currentHevoTabControl.SelectedIndex = GetTabDisplayTypeDicLastIndex();
                }
                this.isFirstCastSecurity = false;
                return;
            }
        }

        /// <summary>
        /// While the right layout is hidden, the third column of SubPageRootGrid is pinned to zero.
        /// Zeroing MinWidth and MaxWidth as well as Width keeps any constraint from widening it
        /// again.
        /// </summary>
        private void HandleRightLayoutVisiblity(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.RightLayout.Visibility == Visibility.Visible)
            {
                SetRightLayoutWidth();
                return;
            }

            this.SubPageRootGrid.ColumnDefinitions[2].MaxWidth = 0;
            this.SubPageRootGrid.ColumnDefinitions[2].MinWidth = 0;
            this.SubPageRootGrid.ColumnDefinitions[2].Width = new GridLength(0.0);
        }

        /// <summary> 处理指数右上标题 </summary>
        private UserControl GetSecurityInfoHeader(string key)
        {
            WidgetContainer container = MakeHeader(key);
            container.BorderThickness = new Thickness(0);

            return container;
        }

        /// <summary> 处理指数右上板块 </summary>
        private WidgetContainer GetIndexRightTopBoard(string key)
        {
            WidgetContainer widgetContainer = new WidgetContainer(false) { TabStripPlacement = Dock.Bottom, TabItemMinWidth = 50, HeaderDefualtVisibility = Visibility.Visible };
            _splitterStyle = new Style(typeof(Control));
            var template = new ControlTemplate(typeof(Control));
            var visual = new FrameworkElementFactory(typeof(Rectangle));
            visual.SetResourceReference(Shape.FillProperty, BrushKeys.Blue4);
            template.VisualTree = visual;
            _splitterStyle.Setters.Add(new Setter(Control.TemplateProperty, template));
            widgetContainer.AddWidget_Animation(_contractIndexGrid, "Common.Brief", "指数");
            widgetContainer.AddWidget_Animation(_webBrowserBorderIntroduction, "Product.Bottom.BriefIntroduction", "简介");
            widgetContainer.AddWidget_Animation(_detailGrid, "Common.Brief", "明细");
            widgetContainer.AddWidget_Animation(_bigGrid, "Product.Bottom.BigTransaction", "大单");
            widgetContainer.AddWidget_Animation(null, "Product.Bottom.VolumeStatistic", "价量");
            widgetContainer.AddWidget_Animation(_webBrowserBorderBasis, "Product.Bottom.Basis", "基差");
            widgetContainer.AddWidget_Animation(_webBrowserBorderCommunity, "Product.Bottom.Community", "社区");

            widgetContainer.SelectionChanged += RightBottomTabControl_SelectionChanged;

            _currentHevoTabControl = widgetContainer.Content as HevoTabControl;

            // Activating the index level-2 service can change which order book is shown, so the
            // handler forces the detail or big-trade rows to be rebuilt.
            AppService.ConsoleEvent.ActivateIndexL2Event += ConsoleEvents_ActivateIndexL2Event;
            return widgetContainer;
        }

        /// <summary>
        /// Fills the right tab that was chosen and keeps the choice for the security's kind. The
        /// order books, the position and the trade history are shared by the index, detail and
        /// big-trade tabs, so they move into the chosen tab's grid; the web tabs make their
        /// browser on first use. SelectionChanged also bubbles up from the lists inside the tabs:
        /// only the tab control's own change counts. Until a security is set, only the widgets
        /// are placed.
        /// </summary>
        private void RightBottomTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != _currentHevoTabControl)
            {
                return;
            }
            // Removes the element from its current panel before adding it, because a WPF element
            // can have only one parent and adding it to a second grid would throw. This lets one
            // widget serve several tabs.
            void Place(Grid grid, UIElement element, int row)
            {
                ((element as FrameworkElement)?.Parent as Panel)?.Children.Remove(element);
                Grid.SetRow(element, row);
                grid.Children.Add(element);
            }

            int index = _currentHevoTabControl.SelectedIndex;
            // Until a security is set, the widgets are only placed: no tab choice is recorded, no
            // rows are rebuilt and no page is loaded.
            bool hasSecurity = !Security.IsNullOrBad(security);
            if (hasSecurity)
            {
                SetTabDisplayTypeLastIndex(index);
            }
            if (index == _contractGridIndex)
            {
                CreatePositionWidget();
                if (_indexSecuritiesWidget == null)
                {
                    MakeIndexBottomSecurityGrid();
                }
                // The index tab's position widget sits in row 0 with its splitter, which is
                // aligned to the bottom of the same row so that it lies on the border with row 1.
                // The weighted-contract grid takes row 1. Those rows come from
                // InitFutureIndexRowDefinitionHeight.
                Place(_contractIndexGrid, _positionWidget, 0);
                Place(_contractIndexGrid, _positionSplitter, 0);
                Place(_contractIndexGrid, _indexSecuritiesWidget, 1);
                if (hasSecurity)
                {
                    SetIndexGridSecurities();
                }
            }
            else if (index == _detailIndex || index == _bigTransactionIndex)
            {
                // The detail and big-trade tabs share one code path. Both put the order-book grid
                // and its splitter in row 0; the detail tab then stacks position and trade
                // history, while the big-trade tab stacks trade history and the pie.
                Grid grid = index == _detailIndex ? _detailGrid : _bigGrid;
                CreateBidAskWidget();
                CreateTransactionHistory();
                Place(grid, _bidAskGrid, 0);
                Place(grid, _bidAskSplitter, 0);
                if (index == _detailIndex)
                {
                    CreatePositionWidget();
                    Place(grid, _positionWidget, 1);
                    Place(grid, _positionSplitter, 1);
                    Place(grid, _bigTransactionWidget, 2);
                }
                else
                {
                    if (_transactionPie == null)
                    {
                        // The pie is created on the first visit to the big-trade tab and
                        // registered in needSaveSizeDic before any splitter can flag it; the
                        // trade-history splitter checks it for null before flagging.
                        _transactionPie = ModuleHost.CreateWidget(WidgetKeys.FuturesTradeHistoryPie);
                        _transactionPie.CastGroup = WidgetGroups.InLayout;
                        needSaveSizeDic.Add(_transactionPie, false);
                        _transactionPie.SizeChanged += TransactionPie_SizeChanged;
                        (_transactionPie as ISecuritySettable).security = _security;
                    }
                    Place(grid, _bigTransactionWidget, 1);
                    Place(grid, _bigTransactionSplitter, 1);
                    Place(grid, _transactionPie, 2);
                }
                if (hasSecurity)
                {
                    // Forced, because the grid now holds a different set of widgets than the rows
                    // were built for. The rebuild uses the tab that is now selected.
                    ResetRightRowDefinitionHeight(true);
                }
            }
            else if (index == _introductionIndex)
            {
                // Both web tabs create their browser on first selection. Until then
                // NavigateToIntroductionWeb and NavigateToBasisWeb return without doing anything.
                if (_introductionWebBrowser == null)
                {
                    _introductionWebBrowser = new CefWPFBrowser();
                    _webBrowserBorderIntroduction.Child = _introductionWebBrowser;
                }
                if (hasSecurity)
                {
                    NavigateToIntroductionWeb(security.Code.ToString());
                }
            }
            else if (index == _basisIndex)
            {
                if (_basisWebBrowser == null)
                {
                    _basisWebBrowser = new BasisCefBrowser();
                    _webBrowserBorderBasis.Child = _basisWebBrowser;
                }
                if (hasSecurity)
                {
                    NavigateToBasisWeb(security);
                }
            }
            else if (index == _communityIndex)
            {
                if (_webBrowserBorderCommunity == null)
                {
                    // A community tab asked for before the panel existed opens on the tab it asked for.
                    _webBrowserBorderCommunity = new WebBrowserBorderCommunity { DrawLineIsSelected = _isOpenDrawlineTab, CommunityIsSelected = !_isOpenDrawlineTab };
                    ((TabItem)_currentHevoTabControl.Items[_communityIndex]).Content = _webBrowserBorderCommunity;
                }
                if (hasSecurity)
                {
                    NavigateToCommunityWeb();
                }
            }
        }

        /// <summary>
        /// Acts only when the requested market and code equal the page's security and both the
        /// right tab control and its community tab are visible. The local security variable hides
        /// the property, hence base.security. If the panel does not exist yet, the requested view
        /// is stored and the tab is selected; the selection handler then builds the panel with that
        /// view and navigates.
        /// </summary>
        private void OpenCommunityTab(bool isOpenDrawlineTab, string market, string code)
        {
            var security = new Security(market, code);
            if (security == null || base.security.Equals(security))
            {
                if (this._currentHevoTabControl.IsVisible && 
                    ((TabItem)_currentHevoTabControl.Items[_communityIndex]).Visibility == Visibility.Visible)
                {
                    if (_webBrowserBorderCommunity == null)
                    {
                        _isOpenDrawlineTab = isOpenDrawlineTab;
                        _currentHevoTabControl.SelectedIndex = _communityIndex;
                        return;
                    }

                    if (isOpenDrawlineTab)
                    {
                        _webBrowserBorderCommunity.DrawLineIsSelected = true;
                    }
                    else
                    {
                        _webBrowserBorderCommunity.CommunityIsSelected = true;
                    }
                    // If the community tab is already selected, setting SelectedIndex raises no
                    // selection change, so the page is navigated explicitly on the next line.
                    _currentHevoTabControl.SelectedIndex = _communityIndex;
                    NavigateToCommunityWeb();
                }
            }
        }

        /// <summary>
        /// Does nothing until the community panel has been created on the tab's first selection.
        /// </summary>
        private async void NavigateToCommunityWeb()
        {
            if (_webBrowserBorderCommunity == null)
            {
                return;
            }

            _webBrowserBorderCommunity.NavigateToCommunityWeb(security);
        }

        /// <summary>
        /// Takes the security as a parameter because the setter passes its new value. Returns early
        /// until the basis tab has been opened once.
        /// </summary>
        private void NavigateToBasisWeb(Security security)
        {
            if (_basisWebBrowser == null)
            {
                return;
            }
            _basisWebBrowser.NavigateToBasisWeb(security);
        }

        /// <summary>
        /// Stores the chosen right tab for the current kind after clamping it to a tab that kind
        /// shows. Examples: a commodity index choosing 3 stores 0; any DIY-index choice stores 0; a
        /// foreign-exchange future keeps detail, price/volume or community and otherwise stores
        /// detail; a normal future choosing 0 stores 2. DIY arbitrage has no branch here and
        /// updates the NormalFutures entry. The kind tests must stay in the same order as in
        /// GetTabDisplayTypeDicLastIndex.
        /// </summary>
        private void SetTabDisplayTypeLastIndex(int selectedIndex)
        {
            if (security.Code.IsBad)
            {
                return;
            }

            // 现货指数,期货DIY指数,其余期货
            if (security.Market.Equals(Markets.CommodityIndex))
            {
                _tabDisplayTypeLastIndexDic[TabDisplayType.CommodityIndex] = selectedIndex > TabCommodityIndexMax ? _contractGridIndex : selectedIndex;
            }
            else if (SecurityHelper.IsFuturesDIYIndex(security))
            {
                _tabDisplayTypeLastIndexDic[TabDisplayType.FuturesDiyIndex] = selectedIndex > TabFuturesDiyIndexMax ? TabFuturesDiyIndexMax : selectedIndex;
            }
            else if (security.Market.IsForeignExchange())
            {
                // 外汇的量能统计和大单没有展示
                if (selectedIndex != _detailIndex
                    && selectedIndex != _volumeStatisticIndex
                    && selectedIndex != _communityIndex)
                {
                    _tabDisplayTypeLastIndexDic[TabDisplayType.ForeignFutures] = _detailIndex;
                }
                else
                {
                    _tabDisplayTypeLastIndexDic[TabDisplayType.ForeignFutures] = selectedIndex;
                }
            }
            else if (security.Market.IsOption() || SecurityHelper.IsTreasuryFuture(security))
            {
                if (selectedIndex != _detailIndex
                    && selectedIndex != _bigTransactionIndex
                    && selectedIndex != _volumeStatisticIndex
                    && selectedIndex != _communityIndex)
                {
                    _tabDisplayTypeLastIndexDic[TabDisplayType.OptionOrTreasuryFuture] = _detailIndex;
                }
                else
                {
                    _tabDisplayTypeLastIndexDic[TabDisplayType.OptionOrTreasuryFuture] = selectedIndex;
                }
            }
            else
            {
                _tabDisplayTypeLastIndexDic[TabDisplayType.NormalFutures] = selectedIndex < TabNormalFutureLow ? TabNormalFutureLow : selectedIndex;
            }
        }

        /// <summary>
        /// Reads the remembered tab for the current kind, testing kinds in the same order as the
        /// setter. DIY arbitrage skips the dictionary and always gets the detail tab.
        /// </summary>
        private int GetTabDisplayTypeDicLastIndex()
        {
            if (security.Market.Equals(Markets.CommodityIndex))
            {
                return _tabDisplayTypeLastIndexDic[TabDisplayType.CommodityIndex];
            }
            else if (SecurityHelper.IsFuturesDIYIndex(security))
            {
                return _tabDisplayTypeLastIndexDic[TabDisplayType.FuturesDiyIndex];
            }
            else if (security.Market.IsForeignExchange())
            {
                return _tabDisplayTypeLastIndexDic[TabDisplayType.ForeignFutures];
            }
            else if (security.Market.IsOption() || SecurityHelper.IsTreasuryFuture(security))
            {
                return _tabDisplayTypeLastIndexDic[TabDisplayType.OptionOrTreasuryFuture];
            }
            else if (security.Market.IsDiyArbitrageMarket())
            {
                return _detailIndex;
            }
            else
            {
                return _tabDisplayTypeLastIndexDic[TabDisplayType.NormalFutures];
            }
        }

        /// <summary>
        /// Creates the trade-history widget and its splitter once. The widget is shared by the
        /// detail and big-trade tabs, so its SizeChanged saves under the layout type of whichever
        /// tab is selected at the time. The splitter's mouse-up flags both the trade history and,
        /// if it exists, the pie, because a drag resizes both rows.
        /// </summary>
        private void CreateTransactionHistory()
        {
            if (_bigTransactionWidget == null)
            {
                _bigTransactionWidget = ModuleHost.CreateWidget(WidgetKeys.FuturesTradeHistory);
                _bigTransactionWidget.CastGroup = WidgetGroups.InLayout;
                needSaveSizeDic.Add(_bigTransactionWidget, false);

                _bigTransactionWidget.SizeChanged += (sender5, e5) =>
                {
                    if (needSaveSizeDic[_bigTransactionWidget])
                    {
                        needSaveSizeDic[_bigTransactionWidget] = false;
                        SetDefaultHeight(_currentHevoTabControl.SelectedIndex == _detailIndex ? FuPageRightLayoutType.Detail : FuPageRightLayoutType.Big, WidgetKeys.FuturesTradeHistory, e5.NewSize.Height / GetTotalHeight());//右侧明细界面，保存高度；右边大单界面右侧大单历史报错高度，重新开始设置高度
                    }
                };

                (_bigTransactionWidget as ISecuritySettable).security = _security;

                _bigTransactionSplitter = new GridSplitter() { Height = 1, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Bottom, ShowsPreview = true };
                _bigTransactionSplitter.PreviewStyle = _splitterStyle;
                Panel.SetZIndex(_bigTransactionSplitter, 100);
                _bigTransactionSplitter.PreviewMouseLeftButtonUp += (sender1, e1) =>
                {
                    needSaveSizeDic[_bigTransactionWidget] = true;
                    if (_transactionPie != null)
                    {
                        needSaveSizeDic[_transactionPie] = true;
                    }
                };
            }
        }

        /// <summary>
        /// Created only for options that have a target future. It is docked below the header in the
        /// right top panel and stays there, being shown or collapsed on later security changes.
        /// </summary>
        private void CreateTargetSecurityWdiget()
        {
            if (_optionTargetFuture == null)
            {
                _optionTargetFuture = ModuleHost.CreateWidget(WidgetKeys.OptionTargetSecurity);
                _optionTargetFuture.Name = "标的合约";
                _optionTargetFuture.CastGroup = WidgetGroups.NoGroup;
                _rightTopPanel.AddChild(_optionTargetFuture, Dock.Bottom);
            }
        }

        /// <summary>
        /// Creates both order-book boards once and overlays them in one cell of _bidAskGrid. The
        /// grid's SizeChanged saves its height under the key of whichever board was flagged. The
        /// splitter flags the one-level board if it is visible, otherwise the full board, plus the
        /// position widget when it exists, since a drag also resizes the row below.
        /// </summary>
        private void CreateBidAskWidget()
        {
            if (_bidAskOne == null)
            {
                _bidAskOne = MakeOneBidAskBoard();
                needSaveSizeDic.Add(_bidAskOne, false);
                _bidAsk = MakeBidAskBoard(this.PageName);
                needSaveSizeDic.Add(_bidAsk, false);
                _bidAskSplitter = new GridSplitter() { Height = 1, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Bottom, ShowsPreview = true };
                _bidAskSplitter.PreviewStyle = _splitterStyle;
                Panel.SetZIndex(_bidAskSplitter, 100);
                _bidAskGrid.SetBackgroundKey(BrushKeys.F1);
                _bidAskGrid.Children.Add(_bidAskOne);
                _bidAskGrid.Children.Add(_bidAsk);
                _bidAskGrid.SizeChanged += (sender1, e1) =>
                {
                    if (needSaveSizeDic[_bidAskOne])//相对高度设置
                    {
                        needSaveSizeDic[_bidAskOne] = false;
                        SetDefaultHeight(_currentHevoTabControl.SelectedIndex == _detailIndex ? FuPageRightLayoutType.Detail : FuPageRightLayoutType.Big, WidgetKeys.FuturesOneBidAsk, e1.NewSize.Height / GetTotalHeight());
                    }
                    if (needSaveSizeDic[_bidAsk])
                    {
                        needSaveSizeDic[_bidAsk] = false;
                        SetDefaultHeight(_currentHevoTabControl.SelectedIndex == _detailIndex ? FuPageRightLayoutType.Detail : FuPageRightLayoutType.Big, WidgetKeys.FuturesBidAskBoard, e1.NewSize.Height / GetTotalHeight());
                    }
                };

                _bidAskSplitter.PreviewMouseLeftButtonUp += (sender2, e2) =>
                {
                    if (_bidAskOne.IsVisible)
                    {
                        needSaveSizeDic[_bidAskOne] = true;
                    }
                    else if (_bidAsk.IsVisible)
                    {
                        needSaveSizeDic[_bidAsk] = true;
                    }
                    if (_positionWidget != null)
                    {
                        needSaveSizeDic[_positionWidget] = true;
                    }
                };
                (_bidAskOne as ISecuritySettable).security = security;
                (_bidAsk as ISecuritySettable).security = security;
            }
        }

        /// <summary> 持仓面板 </summary>
        private void CreatePositionWidget()
        {
            if (_positionWidget == null)
            {
                _positionWidget = ModuleHost.CreateWidget(WidgetKeys.FuturePosition);
                _positionWidget.CastGroup = WidgetGroups.InLayout;
                needSaveSizeDic.Add(_positionWidget, false);
                _positionWidget.SizeChanged += (sender, e) =>
                {
                    if (needSaveSizeDic[_positionWidget])
                    {
                        needSaveSizeDic[_positionWidget] = false;
                        SetDefaultHeight(_currentHevoTabControl.SelectedIndex == _detailIndex ? FuPageRightLayoutType.Detail : FuPageRightLayoutType.Position, WidgetKeys.FuturePosition, e.NewSize.Height / GetTotalHeight());//右侧明细界面，保存高度；右侧持仓界面保存高度
                    }
                };

                _positionSplitter = new GridSplitter() { Height = 1, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Bottom, ShowsPreview = true };
                _positionSplitter.PreviewStyle = _splitterStyle;
                Panel.SetZIndex(_positionSplitter, 100);
                _positionSplitter.PreviewMouseLeftButtonUp += (sender, e) =>
                {
                    needSaveSizeDic[_positionWidget] = true;
                    if (_bigTransactionWidget != null)
                    {
                        needSaveSizeDic[_bigTransactionWidget] = true;
                    }
                    if (_indexSecuritiesWidget != null)
                    {
                        needSaveSizeDic[_indexSecuritiesWidget] = true;
                    }
                };

                (_positionWidget as ISecuritySettable).security = _security;
            }
        }

        /// <summary> 简介页面地址 </summary>
        private void NavigateToIntroductionWeb(string code)
        {
            if (_introductionWebBrowser == null
                || _currentHevoTabControl.SelectedIndex != _introductionIndex
                || code.Length == 0)
            {
                return;
            }
            string url = string.Format(HttpManager.GetReplaceUrl(UrlType.FutureDiyIndexIntroduction), code, ResourcesManager.Current.ThemeName.Equals("ThemeLight") ? "light" : "dark");
            _introductionWebBrowser.nagevite(url);
        }

        /// <summary> 一五档和五档盘口的处理 </summary>
        private void ConsoleEvents_ActivateIndexL2Event()
        {
            ResetRightRowDefinitionHeight(true);
        }

        private Widget MakeOneBidAskBoard()
        {
            Widget widget = ModuleHost.CreateWidget(WidgetKeys.FuturesOneBidAsk);
            widget.CastGroup = WidgetGroups.InLayout;
            return widget;
        }

        /// <summary>
        /// The full board is configured with the page key and set to the classic style before being
        /// cast into the layout group.
        /// </summary>
        private Widget MakeBidAskBoard(string key)
        {
            Widget widget = ModuleHost.CreateWidget(WidgetKeys.FuturesBidAskBoard);
            (widget as ISetFields).SetFields(key);
            (widget as IBidAskStyleSettable).IsClassicStyle = true;
            widget.CastGroup = WidgetGroups.InLayout;
            return widget;
        }

        /// <summary>
        /// Setting the same security again does nothing. HandleTabVisibility runs first so that the
        /// selected tab, and any widgets its selection creates, match the new kind before the rows
        /// are reset and the pages reload. The async loaders below are started without being
        /// awaited and may finish in any order.
        /// </summary>
        public override Security security
        {
            get
            {
                return base.security;
            }
            set
            {
                if (base.security == value)
                    return;

                base.security = value;

                HandleTabVisibility();
                ResetRightRowDefinitionHeight(false);
                NavigateToBasisWeb(value);
                NavigateToCommunityWeb();
                NavigateToIntroductionWeb(value.Code.ToString());
                RefreshPositionAnalysis();
                SetIndexGridSecurities();
                SetContractBox(value);
                SetOptionChainSecurities();
                SetTargetFutureSecurity();
                SetChainBoxVisibility(value);
                SetInfoTabVisibility(value);
            }
        }

        /// <summary>
        /// Options, arbitrage markets and commodity indexes hide the foreign and related-contract
        /// tabs; if the related-contract tab (bottom index 2) was selected, the strip moves to the
        /// first tab. Other securities show the related-contract tab and reload both lists, and
        /// SetForeignSecurities decides the foreign tab's visibility from its own reply.
        /// </summary>
        private void SetContractBox(Security security)
        {
            if (security.Market.IsOptionOrArbitrageMarket() || security.Market.Equals(Markets.CommodityIndex))
            {
                if (GetBottomSelectedIndex() == TabNormalFutureLow)
                {
                    SetBottomSelectedIndex(0);
                }
                _foreignSecuritiesTag.Visibility = Visibility.Collapsed;
                _contractBoxTag.Visibility = Visibility.Collapsed;
            }
            else
            {
                SetForeignSecurities();
                _contractBoxTag.Visibility = Visibility.Visible;
                SetContractSecurities();
            }

            if (security.Market.IsDiyArbitrageMarket())
            {
                SetBottomSelectedIndex(TabNormalFutureLow);
            }
        }

        /// <summary>
        /// Async void, so the try/catch is what keeps an exception from reaching the dispatcher.
        /// The reply must have code "0" and a data array whose items carry related_contract arrays
        /// of market and contract pairs. An empty result collapses the tab and moves a selected
        /// strip to tab 0. Otherwise the grid is refilled only while it exists and its tab is shown
        /// and selected.
        /// </summary>
        private async void SetForeignSecurities()
        {
            try
            {
                List<Security> localSecurities = new List<Security>();
                var homeSecurityTypeStr = FuturesKindTypeClass.GetHomeSecurityTypeStrWithoutLX(security.Code.ToString());
                Ths.Sdk.VarietyManager.VarietyInfos.TryGetValue(homeSecurityTypeStr, out VarietyInfo value);

                var url = string.Format(HttpManager.GetReplaceUrl(UrlType.FoigenMarketRelated), security.Market.OldIdOrNewMarket, homeSecurityTypeStr);
                var json = JsonHelper.GetJObjectByString(await HttpHelper.HttpGetStringAsync(url, "application/x-www-form-urlencoded"));
                if (json != null)
                {
                    var code = json["code"]?.ToString();
                    if (!string.IsNullOrEmpty(code) && code == "0")
                    {
                        var dataArray = json["data"] as JsonArray;
                        if (dataArray != null)
                        {
                            foreach (var dataNode in dataArray)
                            {
                                var dataArray2 = dataNode["related_contract"] as JsonArray;
                                if (dataArray2 != null)
                                {
                                    foreach (var itemNode in dataArray2)
                                    {
                                        Security security1 = new Security(itemNode["market"].ValueAsString(), itemNode["contract"].ValueAsString());
                                        localSecurities.Add(security1);
                                    }
                                }
                            }
                        }
                    }
                }

                if (localSecurities.Count<1)
                {
                    _foreignSecuritiesTag.Visibility = Visibility.Collapsed;
                    if (_foreignSecuritiesTag.IsSelected)
                    {
                        SetBottomSelectedIndex(0);
                    }
                }
                else
                {
                    // Showing the tab can raise IsVisibleChanged, which starts one more fetch;
                    // that fetch finds the tab already visible and raises no further event.
                    _foreignSecuritiesTag.Visibility = Visibility.Visible;
                    if (_foreignContractGrid != null
                      && _foreignSecuritiesTag.IsVisible //界面显示加载数据
                      && _foreignSecuritiesTag.IsSelected)
                    {
                        (_foreignContractGrid as ISecurityGrid).DisplayedSecurities.Clear();
                        (_foreignContractGrid as ISecurityGrid).OutSetLocalSecurities(localSecurities);
                    }
                }
            }
            catch (Exception e)
            {
                APMLogger.AddQuoteExceptionAndLocal(e, "SetForeignSecurities.FutureSubPage");
            }
        }
        /// <summary>
        /// Loads only while the related-contract grid exists and its tab is visible and selected.
        /// For DIY arbitrage, the list is the distinct leg securities of the arbitrage detail.
        /// Otherwise it is the market's contracts with the same kind string, excluding the current
        /// code, and a current security missing from the market reply leaves the tab unchanged.
        /// </summary>
        private async void SetContractSecurities()
        {
            if (_contractGrid != null && _contractBoxTag.IsVisible
                && _contractBoxTag.IsSelected)
            {
                List<Security> localSecurities = new List<Security>();
                if (security.Market.IsDiyArbitrageMarket())
                {
                    var detail = (await DiyArbitrageContractManager.GetDiyArbitrageContract(security)).Detail;
                    var parseInfo = new DiyArbitrageParseInfo(detail);
                    localSecurities.AddRange(parseInfo.GetDistinctSecurities());
                }
                else
                {
                    var list = new MarketListReplyData(await DataCenterWrap.RequestMarketSecurityListV2(security.Market, 0, 0, QuoteFields.full_code));
                    if (list == null || list.securities == null || !list.securities.Contains(security))
                    {
                        return;
                    }

                    foreach (Security sec in list.securities)
                    {
                        if (sec.Code.ToString() == security.Code.ToString())//排除当前合约
                        {
                            continue;
                        }

                        // Both kind strings are looked up again for every contract in the market
                        // list.
                        string sourceCode = await FuturesKindTypeClass.GetSecurityTypeStrAsync(security);
                        string destCode = await FuturesKindTypeClass.GetSecurityTypeStrAsync(sec);

                        if (sourceCode == destCode && !string.IsNullOrEmpty(sourceCode) && !string.IsNullOrEmpty(destCode))
                        {
                            localSecurities.Add(sec);
                        }
                        // 股指期货品种的相关合约要加上LX结尾的合约（加仓品种）
                        if (security.Market.IsOneOf(Markets.IndexFuture))
                        {
                            // Pairs a kind with its LX variant in either direction: with kinds
                            // "AB" and "ABLX", viewing either adds the contracts of the other.
                            if (sourceCode + LX == destCode)
                            {
                                localSecurities.Add(sec);
                            }
                            else if (sourceCode == destCode + LX)
                            {
                                localSecurities.Add(sec);
                            }
                        }
                    }
                }
                // An empty result swaps the tab to the "暂无相关合约" placeholder; a later non-empty
                // load puts the grid back.
                if (localSecurities.Count < 1)
                {
                    _contractBoxTag.Content = _noRelevantContractGrid;
                }
                else
                {
                    // 设置行情表头显示
                    Dictionary<Field, Visibility> customHeaderDictionary = new Dictionary<Field, Visibility>();
                    // 指数期货才显示这两个字段
                    if (security.Market.IsIndexFuture())
                    {
                        customHeaderDictionary.Add(QuoteFields.futures_price_diff, Visibility.Visible);
                        customHeaderDictionary.Add(QuoteFields.volume_ratio, Visibility.Visible);
                    }
                    else
                    {
                        customHeaderDictionary.Add(QuoteFields.futures_price_diff, Visibility.Collapsed);
                        customHeaderDictionary.Add(QuoteFields.volume_ratio, Visibility.Collapsed);
                    }

                    (_contractGrid as ISecurityGrid).DisplayedSecurities.Clear();

                    // The grid is cleared now and refilled at Background priority, after pending
                    // layout and input work has run.
                    Dispatcher.InvokeAsync(() =>
                    {
                        (_contractGrid as ISecurityGrid).OutSetLocalSecurities(localSecurities);
                    }, DispatcherPriority.Background);
                    _contractBoxTag.Content = _contractGrid;
                }
            }
        }

        /// <summary>
        /// Only options look up a target future. When one is found, the widget is created if
        /// needed, shown and given the target. For any other market, an existing widget is
        /// collapsed.
        /// </summary>
        private async Task SetTargetFutureSecurity()
        {
            if (security.Market.IsOption())
            {
                Security targetFuture = await FutureHelper.GetOptionTargetCode(security);
                if (targetFuture != null)
                {
                    CreateTargetSecurityWdiget();
                    _optionTargetFuture.Visibility = Visibility.Visible;
                    (_optionTargetFuture as ISecuritySettable).security = targetFuture;
                }
            }
            else
            {
                if (_optionTargetFuture != null)
                {
                    _optionTargetFuture.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Option contracts are looked up only for the four home futures exchanges listed, and only
        /// after the option kinds have loaded at least one entry and the security is not the bad
        /// one.
        /// </summary>
        private async Task<bool> IshadOptionSecuritiesAsync()
        {
            if (security.Market.IsOneOf(Markets.ShangHaiFutures, Markets.DaLianFutures, Markets.ZhengZhouFutures, Markets.GuangZhouFutures))
            {
                await OptionCommon.GetAllOptionKindsAsync();
                if (OptionCommon.AllOptionKinds.Count > 0 && security != Security.BadSecurity)
                {
                    return await OptionCommon.ContainedOptionSecutrityAsync(security);
                }
            }
            return false;
        }
        /// <summary>
        /// Shows the option-chain tab when the security has options; the grid receives the security
        /// only while it exists and its tab is selected. Otherwise the tab is collapsed and a
        /// selected strip moves to tab 0. Async void, so errors are logged here.
        /// </summary>
        private async void SetOptionChainSecurities()
        {
            try
            {
                if (await IshadOptionSecuritiesAsync())
                {
                    _optionChainTag.Visibility = Visibility.Visible;
                    if (_optionChainGrid != null && _optionChainTag.IsSelected)//界面显示加载数据
                    {
                        (_optionChainGrid as ISecuritySettable).security = security;
                    }
                }
                else
                {
                    _optionChainTag.Visibility = Visibility.Collapsed;
                    if (_optionChainTag.IsSelected)
                    {
                        SetBottomSelectedIndex(0);
                    }
                }
            }
            catch (Exception e)
            {
                APMLogger.AddQuoteExceptionAndLocal(e, "IndexFutureSubPage.SetOptionChainSecurities");
            }
        }

        /// <summary>
        /// The chain tab is shown only for home futures or options that are not DIY arbitrage.
        /// Before it is collapsed, a selected strip moves to the first tab so the selection does
        /// not rest on a hidden tab.
        /// </summary>
        private void SetChainBoxVisibility(Security security)
        {
            if (security.Market.IsDiyArbitrageMarket()
                || (!security.Market.IsHomeFutures() && !security.Market.IsOption()))
            {
                if (_chainBoxTag.IsSelected)
                {
                    SetBottomSelectedIndex(0);
                }
                _chainBoxTag.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                _chainBoxTag.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Only DIY arbitrage hides the info tab; every other security shows it.
        /// </summary>
        private void SetInfoTabVisibility(Security security)
        {
            if (security.Market.IsDiyArbitrageMarket())
            {
                _infoTag.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                _infoTag.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 指数期货界面设置行间距：默认的比例
        /// </summary>
        private void InitFutureIndexRowDefinitionHeight()
        {

            double positionDefaultHeight = GetDefaultHeightRatio(FuPageRightLayoutType.Position, WidgetKeys.FuturePosition);
            double securitiesDefaultHeight = GetDefaultHeightRatio(FuPageRightLayoutType.Position, WidgetKeys.SecurityGrid);
            if (securitiesDefaultHeight == 0 || positionDefaultHeight == 0)
            {
                positionDefaultHeight = GetRealSaveHeight(200);
                securitiesDefaultHeight = GetRealSaveHeight(500);
                SetDefaultHeight(FuPageRightLayoutType.Position, WidgetKeys.FuturePosition, positionDefaultHeight);
                SetDefaultHeight(FuPageRightLayoutType.Position, WidgetKeys.SecurityGrid, securitiesDefaultHeight);
            }

            RowDefinition row3 = new RowDefinition()
            {
                Height = new GridLength(positionDefaultHeight, GridUnitType.Star),
                MinHeight = TRADEHISTORYMINHEIGHT
            };
            RowDefinition row4 = new RowDefinition()
            {
                Height = new GridLength(securitiesDefaultHeight, GridUnitType.Star),
                MinHeight = TRADEHISTORYMINHEIGHT
            };

            _contractIndexGrid.RowDefinitions.Add(row3);
            _contractIndexGrid.RowDefinitions.Add(row4);
        }

        /// <summary>
        /// A bad code on either side forces a rebuild. Otherwise a rebuild is needed only when the
        /// two securities fall on different sides of the order-book test; two securities that both
        /// use the one-level board keep the current rows.
        /// </summary>
        private bool isNeedChangeRowDefinition(Security security, Security lastSecurity)
        {

            if (security.Code.IsBad || lastSecurity.Code.IsBad)
            {
                return true;
            }

            bool isNeedShowFiveGrade = (security.Market.ShouldHiddenFiveQuotation() && !security.Market.IsFurtureLevel2()) ||//非一五指数
                (security.Market.IsIndexFuture() && NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2 && !Level2OnlinePaymentService.HadActivated); // 指数授权指数二级但没开通

            bool isLastNeedShowFiveGrade = (lastSecurity.Market.ShouldHiddenFiveQuotation() && !lastSecurity.Market.IsFurtureLevel2()) ||//非一五指数
                  (lastSecurity.Market.IsIndexFuture() && NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2 && !Level2OnlinePaymentService.HadActivated);// 指数授权指数二级但没开通

            return !(isNeedShowFiveGrade == isLastNeedShowFiveGrade);
        }
        /// <summary>
        /// 右侧切换合约的时候（原先是一五指数，现在切换到非一五指数等，这样盘口显示不同，所有需要重置右侧位置上的数据显示）
        /// </summary>
        private void ResetRightRowDefinitionHeight(bool forceReset)
        {
            if (!isNeedChangeRowDefinition(_security, lastSecurity) && !forceReset)
            {
                return;//如果没有必要切换
            }

            if (_currentHevoTabControl.SelectedIndex == _detailIndex)
            {
                bool isNeedShowFiveGrade = (security.Market.ShouldHiddenFiveQuotation() && !security.Market.IsFurtureLevel2()) ||//非一五指数
                  (security.Market.IsIndexFuture() && NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2 && !Level2OnlinePaymentService.HadActivated); // 指数授权指数二级但没开通
                string key = isNeedShowFiveGrade ? WidgetKeys.FuturesOneBidAsk : WidgetKeys.FuturesBidAskBoard;
                double widgetMinHeight = isNeedShowFiveGrade ? 60 : 240;//盘口的默认高度设置
                // Defaults for each set add up to 920 pixels: 60+280+580 or 240+280+400.
                double tradeHistoryMinHeight = isNeedShowFiveGrade ? 580 : 400;

                //明细界面
                double askBidBoardDefaultHeight = GetDefaultHeightRatio(FuPageRightLayoutType.Detail, key);
                double positionDefaultHeight = GetDefaultHeightRatio(FuPageRightLayoutType.Detail, WidgetKeys.FuturePosition);
                double tradeHistoryDefaultHeight = GetDefaultHeightRatio(FuPageRightLayoutType.Detail, WidgetKeys.FuturesTradeHistory);
                // A zero ratio counts as unset. If any of the three is zero, all three are
                // replaced with defaults, so the rows keep consistent proportions. Example:
                // 240/905 ≈ 0.265 for the full board.
                if (askBidBoardDefaultHeight == 0 || positionDefaultHeight == 0 || tradeHistoryDefaultHeight == 0)
                {
                    askBidBoardDefaultHeight = GetRealSaveHeight(widgetMinHeight);
                    positionDefaultHeight = GetRealSaveHeight(280);
                    tradeHistoryDefaultHeight = GetRealSaveHeight(tradeHistoryMinHeight);
                    SetDefaultHeight(FuPageRightLayoutType.Detail, key, askBidBoardDefaultHeight);
                    SetDefaultHeight(FuPageRightLayoutType.Detail, WidgetKeys.FuturePosition, positionDefaultHeight);
                    SetDefaultHeight(FuPageRightLayoutType.Detail, WidgetKeys.FuturesTradeHistory, tradeHistoryDefaultHeight);
                }
                // Rows are recreated rather than resized so the order board (min 44), position
                // (min 40) and trade history (min 80) take rows 0, 1 and 2, matching where Place
                // puts them.
                _detailGrid.RowDefinitions.Clear();
                RowDefinition row1 = new RowDefinition()
                {
                    Height = new GridLength(askBidBoardDefaultHeight, GridUnitType.Star),
                    MinHeight = ASKBIDMINHEIGHT
                };
                RowDefinition row2 = new RowDefinition()
                {
                    Height = new GridLength(positionDefaultHeight, GridUnitType.Star),
                    MinHeight = POSITIONMINHEIGHT
                };
                RowDefinition row3 = new RowDefinition()
                {
                    Height = new GridLength(tradeHistoryDefaultHeight, GridUnitType.Star),
                    MinHeight = TRADEHISTORYMINHEIGHT
                };
                _detailGrid.RowDefinitions.Add(row1);
                _detailGrid.RowDefinitions.Add(row2);
                _detailGrid.RowDefinitions.Add(row3);


                lastSecurity = security;
            }
            else if (_currentHevoTabControl.SelectedIndex == _bigTransactionIndex)
            {
                bool isNeedShowFiveGrade = (security.Market.ShouldHiddenFiveQuotation() && !security.Market.IsFurtureLevel2()) ||//非一五指数
                 (security.Market.IsIndexFuture() && NewProtocol.CurrentToken.AuthPassport.IsIndexFutureLevel2 && !Level2OnlinePaymentService.HadActivated); // 指数授权指数二级但没开通
                string key = isNeedShowFiveGrade ? WidgetKeys.FuturesOneBidAsk : WidgetKeys.FuturesBidAskBoard;
                double widgetMinHeight = isNeedShowFiveGrade ? 60 : 240;//盘口的默认高度设置
                // Big-trade defaults also add up to 920 pixels: 60+680+180 or 240+500+180. Here
                // row 1 holds the trade history and row 2 the pie.
                double tradeHistoryMinHeight = isNeedShowFiveGrade ? 680 : 500;//设置大单的默认高度

                //大单界面
                double bigAskBidBigDefaultHeight = GetDefaultHeightRatio(FuPageRightLayoutType.Big, key);
                double bigTradeHistoryDefaultHeight = GetDefaultHeightRatio(FuPageRightLayoutType.Big, WidgetKeys.FuturesTradeHistory);
                double bigTradeHistoryPieDefaultHeight = GetDefaultHeightRatio(FuPageRightLayoutType.Big, WidgetKeys.FuturesTradeHistoryPie);
                if (bigAskBidBigDefaultHeight == 0 || bigTradeHistoryDefaultHeight == 0 || bigTradeHistoryPieDefaultHeight == 0)
                {
                    bigAskBidBigDefaultHeight = GetRealSaveHeight(widgetMinHeight);
                    bigTradeHistoryDefaultHeight = GetRealSaveHeight(tradeHistoryMinHeight);
                    bigTradeHistoryPieDefaultHeight = GetRealSaveHeight(180);
                    SetDefaultHeight(FuPageRightLayoutType.Big, key, bigAskBidBigDefaultHeight);
                    SetDefaultHeight(FuPageRightLayoutType.Big, WidgetKeys.FuturesTradeHistory, bigTradeHistoryDefaultHeight);
                    SetDefaultHeight(FuPageRightLayoutType.Big, WidgetKeys.FuturesTradeHistoryPie, bigTradeHistoryPieDefaultHeight);
                }

                _bigGrid.RowDefinitions.Clear();
                RowDefinition row1Big = new RowDefinition()
                {
                    Height = new GridLength(bigAskBidBigDefaultHeight, GridUnitType.Star),
                    MinHeight = ASKBIDMINHEIGHT
                };
                RowDefinition row2Big = new RowDefinition()
                {
                    Height = new GridLength(bigTradeHistoryDefaultHeight, GridUnitType.Star),
                    MinHeight = TRADEHISTORYMINHEIGHT,
                };
                RowDefinition row3Big = new RowDefinition()
                {
                    Height = new GridLength(bigTradeHistoryPieDefaultHeight, GridUnitType.Star),
                    MinHeight = TRADEHISTORYPIEMINHEIGHT
                };
                _bigGrid.RowDefinitions.Add(row1Big);
                _bigGrid.RowDefinitions.Add(row2Big);
                _bigGrid.RowDefinitions.Add(row3Big);

                lastSecurity = security;
            }
        }

        /// <summary>
        /// Uses cell 1's height minus 22, with 905 when the cell has no height yet or the result is
        /// not positive. For example, 500 gives 478, and 20 gives -2, which becomes 905.
        /// </summary>
        private double GetTotalHeight()
        {
            double totalHeight = _rightChildGrid.ChildCell_1.ActualHeight == 0 ? 905 : _rightChildGrid.ChildCell_1.ActualHeight - 22;
            if (totalHeight <= 0)
            {
                totalHeight = 905;
            }

            return totalHeight;
        }

        /// <summary>
        /// 动态布局设置的时候，需要保存相对的高度
        /// (该高度/总高度)
        /// </summary>
        private double GetRealSaveHeight(double height)
        {
            double totalHeight = GetTotalHeight();
            return height / totalHeight;
        }
        /// <summary>
        /// 获取右侧的布局的配置高度
        /// </summary>
        private double GetDefaultHeightRatio(FuPageRightLayoutType rightLayout, string widgetKey)
        {
            string storeHeight = OwnerWindow.FuturePageLayoutManagerInstance.GetValue("H_" + this.PageName + "_" + rightLayout.GetDescription().ToString() + "_" + widgetKey);
            if (storeHeight != string.Empty)
            {
                double dHeight = 0;
                double.TryParse(storeHeight, out dHeight);

                if (dHeight < 0)
                {
                    dHeight = 0;
                }
                else
                {
                    dHeight = Math.Round(dHeight, 3);
                }

                return dHeight;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Writes nothing while the page's security is null or bad, so splitter drags and default
        /// ratios are stored only once a security is set.
        /// </summary>
        private void SetDefaultHeight(FuPageRightLayoutType rightLayout, string widgetKey, double heightRatio)
        {
            if (!Security.IsNullOrBad(_security))
            {
                OwnerWindow.FuturePageLayoutManagerInstance.SetValue("H_" + this.PageName + "_" + rightLayout.GetDescription().ToString() + "_" + widgetKey, heightRatio.ToString());
            }
        }

        /// <summary>
        /// Loads the page's trend, candle and tick indicators and records the candle set in the
        /// global dictionary under this page name before MakeChartContainer is called.
        /// </summary>
        private Widget MakeChartgroup()
        {
            this.TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(this.PageName);
            this.CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(this.PageName);
            this.TickIndicator = IndicatorConfigManager.Instance.GetTickIndicators(this.PageName);
            IndicatorConfig.Instance.PageNameToCandleIndicatorIdsDic[this.PageName] = this.CandleIndicator;
            return this.MakeChartContainer();
        }
        /// <summary>
        /// 在这里增加 页面配置，拖拽到某一个tab部分其他的不需要关闭
        /// </summary>
        private WidgetContainer MakeBottomContainer()
        {
            WidgetContainer bottomBox = new WidgetContainer(false) { HeaderDefualtVisibility = Visibility.Visible, Margin = new Thickness(0, -1, 0, 0) };

            this.FoldOrExpandBtn = bottomBox.MakeCollapseBottomBehavor();
            this._infoTag = TabItemHelp.MakeTemp("Product.Info", null, bottomBox);
            this._infoTag.Name = "资讯";
            this._chainBoxTag = TabItemHelp.MakeTemp("Product.FuturesProductChains", null, bottomBox);
            this._chainBoxTag.Name = "产业链";
            this._contractBoxTag = TabItemHelp.MakeTemp("Product.RelatedContracts", null, bottomBox);
            this._contractBoxTag.Name = "相关合约";
            this._foreignSecuritiesTag = TabItemHelp.MakeTemp("Product.ForeignSecurities", null, bottomBox);
            this._foreignSecuritiesTag.Name = "外盘合约";
            this._noRelevantContractGrid.Children.Add(_noRelevantContractTxt);
            this._noRelevantContractGrid.SetBackgroundKey(BrushKeys.F1);
            this._optionChainTag = TabItemHelp.MakeTemp("Product.OptionChain", null, bottomBox);
            this._optionChainTag.Name = "期权链";
            this._optionChainTag.Visibility = Visibility.Collapsed;
            bottomBox.SelectionChanged += this.OnBottomSelectionChanged;
            bottomBox.Items.Add(this._infoTag);
            bottomBox.Items.Add(this._chainBoxTag);
            bottomBox.Items.Add(this._contractBoxTag);
            bottomBox.Items.Add(this._foreignSecuritiesTag);
            bottomBox.Items.Add(this._optionChainTag);

            var wrapPanel = new WrapPanel();
            wrapPanel.Children.Add(GetPositionAnalysisButton());
            bottomBox.AddRightControl(wrapPanel);
            this._infoTag.PreviewMouseDown += InfoTag_PreviewMouseDown;
            this._infoTag.IsVisibleChanged += InfoTag_IsVisibleChanged;
            this._chainBoxTag.PreviewMouseDown += ChainBoxTag_PreviewMouseDown;
            this._contractBoxTag.PreviewMouseDown += ContractBoxTag_PreviewMouseDown;
            this._contractBoxTag.IsVisibleChanged += ContractBoxTag_IsVisibleChanged;
            this._foreignSecuritiesTag.PreviewMouseDown += ForeignSecuritiesTag_PreviewMouseDown;
            this._foreignSecuritiesTag.IsVisibleChanged += ForeignSecuritiesTag_IsVisibleChanged;
            this._optionChainTag.PreviewMouseDown += OptionChainTag_PreviewMouseDown;
            this._optionChainTag.IsVisibleChanged += OptionChainTag_IsVisibleChanged;
            return bottomBox;
        }

        /// <summary>
        /// A tab that becomes visible, for example after a security change, refetches the foreign
        /// list.
        /// </summary>
        private void ForeignSecuritiesTag_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                SetForeignSecurities();
            }
        }

        private void ForeignSecuritiesTag_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            SetTagHeight(this.BottomContainer);
        }

        private void InfoTag_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            SetTagHeight(this.BottomContainer);
        }

        /// <summary>
        /// Records the click under the label "关联品种" with CbasControl, then lets SetTagHeight adjust
        /// the bottom container for the tab.
        /// </summary>
        private void ChainBoxTag_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CbasControl.SendActionInPage(25032, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "关联品种");
            SetTagHeight(this.BottomContainer);
        }

        private void ContractBoxTag_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CbasControl.SendActionInPage(25032, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "相关合约");
            SetTagHeight(this.BottomContainer);
        }

        private void InfoTag_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                SetTagContentVisibility();
            }
        }

        /// <summary>
        /// Reloads the related contracts each time the tab becomes visible; SetContractSecurities
        /// itself also requires the tab to be selected.
        /// </summary>
        private void ContractBoxTag_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                SetTagContentVisibility();
                SetContractSecurities();
            }
        }

        private void OptionChainTag_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CbasControl.SendActionInPage(25032, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "期权链");
            SetTagHeight(this.BottomContainer);
        }

        /// <summary>
        /// Reloads only after the option-chain grid has been created by a selection.
        /// </summary>
        private void OptionChainTag_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && _optionChainGrid != null)
            {
                SetOptionChainSecurities();
            }
        }

        /// <summary>
        /// Ignores null or bad results. Otherwise the security setter's whole chain runs and the
        /// warning service is given the same security. If the bottom strip has no selection, the
        /// first visible tab is chosen, or index 0 if none is visible. When tab content is not
        /// visible and the container height is exactly 26, the selection is cleared again.
        /// </summary>
        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            if (Security.IsNullOrBad(e.NewSecurity))
            {
                return;
            }

            this.security = e.NewSecurity;
            AppService.GetService<IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());
            if (this.BottomContainer.SelectedIndex < 0)
            {
                foreach (TabItem tabItem in this.BottomContainer.Items.Cast<TabItem>().Where(nextitem => nextitem.IsVisible))
                {
                    tabItem.IsSelected = true;
                    break;
                }
                if (this.BottomContainer.SelectedIndex < 0)
                {
                    this.BottomContainer.SelectedIndex = 0;
                }
            }
            if (this.BottomContainer.IsTagContentVisible() || (double)this.BottomContainer.Height != 26.0)
                return;
            this.BottomContainer.SelectedIndex = -1;
        }

        /// <summary>
        /// Reacts only to the tab control's own change, since SelectionChanged also bubbles up from
        /// lists inside the tabs. The info and chain widgets receive the security only when they
        /// are created here. The related, foreign and option-chain tabs are reloaded on every
        /// selection. Exceptions are logged, not rethrown.
        /// </summary>
        private void OnBottomSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.OriginalSource is TabControl)
                {
                    if (_infoTag.IsSelected)
                    {
                        if (_infoTag.Content == null)
                        {
                            Widget widgetNews = ModuleHost.CreateWidget(WidgetKeys.FuturesNews);
                            widgetNews.CastGroup = WidgetGroups.InLayout;
                            (widgetNews as ISecuritySettable).security = security;
                            _infoTag.Content = widgetNews;
                        }
                    }
                    else if (_chainBoxTag.IsSelected)
                    {
                        if (_chainBoxTag.Content == null)
                        {
                            Widget widgetNews = ModuleHost.CreateWidget(WidgetKeys.FuturesProductChains);
                            widgetNews.CastGroup = WidgetGroups.InLayout;
                            (widgetNews as ISecuritySettable).security = security;
                            _chainBoxTag.Content = widgetNews;
                        }
                    }
                    else if (_contractBoxTag.IsSelected)
                    {
                        if (_contractBoxTag.Content == null)
                        {
                            MakeContractGrid();
                        }

                        SetContractSecurities();
                    }
                    else if (this._foreignSecuritiesTag.IsSelected)
                    {
                        if (this._foreignSecuritiesTag.Content == null)
                        {
                            this.MakeForeignGrid();
                        }

                        this.SetForeignSecurities();
                    }
                    else if (_optionChainTag.IsSelected)
                    {
                        if (_optionChainTag.Content == null)
                        {
                            _optionChainGrid = ModuleHost.CreateWidget(WidgetKeys.OptionChain, null);
                            _optionChainGrid.Name = "期权链";
                            _optionChainGrid.CastGroup = WidgetGroups.NoGroup;
                            _optionChainTag.Content = _optionChainGrid;
                        }
                        SetOptionChainSecurities();
                    }

                }
            }
            catch (Exception error)
            {
                APMLogger.AddQuoteExceptionAndLocal(error, "IndexFutureSubPage.OnBottomSelectionChanged");
            }
        }

        /// <summary>
        /// Out-of-range indexes and calls made before the right tab control exists are ignored.
        /// </summary>
        public override void SetRightSelectedIndex(int index)
        {
            if (_currentHevoTabControl != null && index >= 0 && index < _currentHevoTabControl.Items.Count)
            {
                _currentHevoTabControl.SelectedIndex = index;
            }
        }

        public override int GetRightSelectedIndex()
        {
            if (_currentHevoTabControl != null)
            {
                return _currentHevoTabControl.SelectedIndex;
            }
            return base.GetRightSelectedIndex();
        }

        /// <summary>
        /// The base call runs for every index; only an in-range index also changes the strip's
        /// selection.
        /// </summary>
        public override void SetBottomSelectedIndex(int index)
        {
            base.SetBottomSelectedIndex(index);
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

        /// <summary>
        /// The status is passed to the info tab's content if it implements IDiyConfig; that content
        /// exists only after the info tab has been opened.
        /// </summary>
        public override void SetBottomAiEventStatus(string statusCode)
        {
            base.SetBottomAiEventStatus(statusCode);
            if (_infoTag != null && _infoTag.Content != null)
            {
                var aiEvent = _infoTag.Content as IDiyConfig;
                if (aiEvent != null)
                {
                    aiEvent.SetConfig(statusCode);
                }
            }
        }

        public override string GetBottomAiEventStatus()
        {
            if (_infoTag != null && _infoTag.Content != null)
            {
                var aiEvent = _infoTag.Content as IDiyConfig;
                if (aiEvent != null)
                {
                    return aiEvent.GetConfig();
                }
            }
            return base.GetBottomAiEventStatus();
        }

        /// <summary>
        /// At construction no valid security is set, so RefreshPositionButtonVisibility returns
        /// early and the button starts visible.
        /// </summary>
        private WindowButton GetPositionAnalysisButton()
        {
            var button = new WindowButton
            {
                VerticalContentAlignment = VerticalAlignment.Center,
                Visibility = Visibility.Visible,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 0, 8, 0)
            };
            _btnPositionAnalysis = button;
            _btnPositionAnalysis.SetContentKey("Product.PositionAnalysis");
            _btnPositionAnalysis.Click += OnPositionAnalysisClick;
            RefreshPositionButtonVisibility();
            return _btnPositionAnalysis;
        }

        /// <summary>
        /// Same window rules as the position-analysis hotkey, except that the click is recorded
        /// through CbasControl instead of being forwarded as a hotkey.
        /// </summary>
        private void OnPositionAnalysisClick(object sender, RoutedEventArgs e)
        {
            if (_positionAnalysisWindow != null && _positionAnalysisWindow.IsVisible)
            {
                return;
            }

            _positionAnalysisWindow = new PositionAnalysisWindow(security);
            _positionAnalysisWindow.Owner = OwnerWindow;
            _positionAnalysisWindow.Show();
            CbasControl.SendActionAnywhere(25040, PageNames.QuotationPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.None, argues: "持仓分析");
        }

        /// <summary>
        /// An open position-analysis window follows the page's security; a closed one is left alone
        /// until it is opened again.
        /// </summary>
        private void RefreshPositionAnalysis()
        {
            if (_positionAnalysisWindow != null && _positionAnalysisWindow.IsVisible)
            {
                ((ISecuritySettable)_positionAnalysisWindow).security = security;
            }
            RefreshPositionButtonVisibility();
        }

        /// <summary>
        /// The button is shown only for home futures that are not indexes. A null or bad security
        /// leaves its visibility as it was.
        /// </summary>
        void RefreshPositionButtonVisibility()
        {
            if (_btnPositionAnalysis == null)
            {
                return;
            }

            if (security == null || security.IsBad() || security.Code == null)
            {
                return;
            }
            if (security.IsHomeFuturesWithoutIndex())
            {
                _btnPositionAnalysis.Visibility = Visibility.Visible;
            }
            else
            {
                _btnPositionAnalysis.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Runs the base cleanup first, then disposes the related-contract grid, detaches the
        /// console and replay handlers and releases the basis browser if it was created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_contractGrid != null)
            {
                _contractGrid.Dispose();
            }
            AppService.GetService<IConsoleEventService>().OpenCommunityTabEvent -= OpenCommunityTab;
            AppService.GetService<IConsoleEventService>().ActivateIndexL2Event -= ConsoleEvents_ActivateIndexL2Event;
            QuoteReplayManager.UnsubscribeEnterReplayEvent(_windowId, HandleQuoteReplayBehaviorEvent);
            _basisWebBrowser?.CefDisposed();
        }

        /// <summary>
        /// Saves the pie's height ratio under the big-trade layout only after a splitter drag
        /// flagged it, and records the resize through CbasControl.
        /// </summary>
        private void TransactionPie_SizeChanged(object sender1, SizeChangedEventArgs e1)
        {
            if (this.needSaveSizeDic[_transactionPie])
            {
                this.needSaveSizeDic[_transactionPie] = false;
                CbasControl.SendActionInPage(25147, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "右侧盘口调整宽度", "大单饼图");
                SetDefaultHeight(FuPageRightLayoutType.Big, WidgetKeys.FuturesTradeHistoryPie, e1.NewSize.Height / GetTotalHeight());
            }
        }

        /// <summary>
        /// Keys of _tabDisplayTypeLastIndexDic, one for each kind whose right-tab choice is
        /// remembered; DIY arbitrage has no entry.
        /// </summary>
        public enum TabDisplayType
        {
            CommodityIndex,//商品指数界面
            FuturesDiyIndex,//期货DIY指数界面
            ForeignFutures,//外汇期货界面
            OptionOrTreasuryFuture,//国债期货或者期权界面
            NormalFutures,//正常期货界面
        }
    }
}
