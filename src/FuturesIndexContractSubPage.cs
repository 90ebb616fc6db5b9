/*
 * Builds a futures index quotation subpage. It has a chart group in the middle, a bottom tab
 * container with news and industry chain tabs, and a right panel with a security header above a
 * tab container holding a detail tab and an introduction browser tab. Setting the security
 * property drives most updates: it shows or hides the chain tab, renames the security grid,
 * rebuilds the detail tab's rows and, when needed, refills the right panel's contract list. The
 * detail tab splits a key data widget from the security grid by a height ratio that is read from
 * and saved to the owner window's layout manager. The constructor must run before security is set,
 * because the setter uses the tab items and the grid widget that the constructor creates.
 */
using Flight.API;
using Hevo.Cbas;
using Hevo.Common;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Ths.Sdk;
using Brushes = System.Windows.Media.Brushes;
using IndustrySecurityClass = Hevo.Sdk.FuturePro.IndustrySecurityClass;
using Style = System.Windows.Style;
using TabControl = Hevo.UI.Controls.HevoTabControl;
using UserControl = System.Windows.Controls.UserControl;

namespace Product.FuturePro
{
    public partial class FuturesIndexContractSubPage : QuotationSubPage, ISubPageHandlers
    {
        /// <summary>
        /// Minimum height of the key data row in mainGrid, so the splitter cannot shrink that row
        /// to nothing.
        /// </summary>
        private const double POSITIONMINHEIGHT = 40;

        /// <summary>
        /// Minimum height of the security grid row below the splitter.
        /// </summary>
        private const double SECURITYGRIDMINHEIGHT = 65;

        /// <summary>
        /// Commodity index code for which SetSecurityList gathers every cached kind's 8888
        /// contracts instead of looking up the fetched index mapping.
        /// </summary>
        private const string THSCOMMODITYTYINDEX = "850001";

        /// <summary>
        /// Bottom tab for the product chain widget; the security setter hides it for commodity
        /// index securities.
        /// </summary>
        private System.Windows.Controls.TabItem chainBoxTag;

        /// <summary>
        /// Bottom news tab; it becomes the selected tab when the chain tab is hidden while
        /// selected.
        /// </summary>
        private System.Windows.Controls.TabItem info_tag;

        /// <summary>
        /// Tab control inside the right top container; index 0 is the detail tab and index 1 the
        /// introduction tab, in the order GetIndexRightTopBoard adds them.
        /// </summary>
        private HevoTabControl _currentHevoTabControl;

        /// <summary>
        /// Introduction browser, created by RefreshSelectedTabControl on first use;
        /// NavigateToIntroductionWeb does nothing while it is null.
        /// </summary>
        private CefWinformBrowser _introductionWebBrowser;

        /// <summary>
        /// Grid in the lower row of mainGrid; SetSecurityList and SetSecurities replace its
        /// local_securities list.
        /// </summary>
        private Widget security_grid_widget;

        /// <summary>
        /// Detail tab content, a two-row grid whose rows and children are set up by
        /// SetRowDefinitionHeight.
        /// </summary>
        private System.Windows.Controls.Grid mainGrid = new System.Windows.Controls.Grid();

        /// <summary>
        /// Per-widget flag that is set when a splitter drag ends, so only the resize caused by that
        /// drag saves a new height ratio.
        /// </summary>
        private Dictionary<Widget, bool> needSaveSizeDic = new Dictionary<Widget, bool>();

        /// <summary>
        /// Right panel layout, divided into an auto-height header cell and a star cell for the tab
        /// container.
        /// </summary>
        private FuturesLayout rightChildGrid = new FuturesLayout();

        /// <summary>
        /// Introduction tab content; it is added to the tab before the browser exists and receives
        /// the browser as its child later.
        /// </summary>
        private System.Windows.Controls.Border _webBrowserBorderIntroduction = new System.Windows.Controls.Border();

        /// <summary>
        /// Last keyboard result accepted by handled_keyboard_event.
        /// </summary>
        private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();

        private FuturesIndexContractSubPage()
        {
        }

        /// <summary>
        /// Order matters here: the bottom container and the right board are built in this
        /// constructor, and that creates the tab items and security grid the security setter relies
        /// on.
        /// </summary>
        public FuturesIndexContractSubPage(string Key, LayoutWindow ownerWindow) : this()
        {
            this.OwnerWindow = ownerWindow;
            this.PageName = Key;
            this.RightSplitter.IsEnabled = true;
            this.RightSplitter.ShowsPreview = true;
            this.SubPageRootGrid.SizeChanged += delegate (object sender, SizeChangedEventArgs e)
            {
                // Caps the right column at the root width divided by 3.5; for example, a root 1400
                // wide limits the right column to 400.
                this.SubPageRootGrid.ColumnDefinitions[2].MaxWidth = this.SubPageRootGrid.ActualWidth / 3.5;
            };
            this.MiddleTopLayout.Child = MakeChartGroup();
            this.BottomContainer = MakeBottomContainer();
            this.BottomLayout.Child = this.BottomContainer;
            this.RightLayout.SizeChanged += delegate (object sender, SizeChangedEventArgs e)
            {
                // Only pure width changes are recorded: the action is sent and the new right width
                // is saved under a key built from QuotationLayoutKeys.IndexFuture.
                if (!e.HeightChanged && e.WidthChanged)
                {
                    CbasControl.SendActionInPage(25146, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "右侧盘口调整宽度");
                    OwnerWindow.FuturePageLayoutManagerInstance.SetValue("w_rightlayouter_" + QuotationLayoutKeys.IndexFuture, (sender as System.Windows.Controls.Border).ActualWidth.ToString());
                }
            };
            // The header cell sizes to its content, and the tab container takes the remaining
            // height.
            this.rightChildGrid.DivideToChilds(System.Windows.Controls.Dock.Top, GridLength.Auto, new GridLength(100.0, GridUnitType.Star));
            // Hiding the right panel collapses its column; showing it restores the width and
            // refreshes the contract list.
            this.RightLayout.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.HandleRightLayoutVisiblity);
            this.RightLayout.Child = this.rightChildGrid;
            FuturesLayout childCell_ = this.rightChildGrid.ChildCell_0;
            FuturesLayout childCell_2 = this.rightChildGrid.ChildCell_1;
            childCell_.SetContent(GetSecurityInfoHeader(Key));
            childCell_2.SetContent(GetIndexRightTopBoard(Key));
            this.ShowBottomContainer = true;
            IsVisibleChanged += FuturesIndexContractSubPage_IsVisibleChanged;
        }

        /// <summary>
        /// When the page is hidden, asks the future helper to clear opportunity messages; when it
        /// is shown again, restores the right panel width.
        /// </summary>
        private void FuturesIndexContractSubPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                ConsoleEvents.InvokeFutureHelper(new FutureHelperCommandArg
                {
                    CommandType = FutureCommandType.ClearMessage,
                    MessageType = CommandMessageType.OpportunityMsg
                });
            }
            else
            {
                SetRightLayoutWidth();
            }
        }

        private void HandleRightLayoutVisiblity(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = (bool)e.NewValue;
            ChangeRightLayoutWidthDenpendOnVisibility(newValue);
        }

        /// <summary>
        /// 根据盘口的visibility, 改变右侧盘口的宽度
        /// </summary>
        /// <param name="isVisible"></param>
        private void ChangeRightLayoutWidthDenpendOnVisibility(bool isVisible)
        {
            if (isVisible)
            {
                SetRightLayoutWidth();
                SetRightSecurityList();
            }
            else
            {
                // Zeroing the maximum, minimum and width removes the right column entirely;
                // SetRightLayoutWidth sets it again when the panel becomes visible.
                this.SubPageRootGrid.ColumnDefinitions[2].MaxWidth = 0.0;
                this.SubPageRootGrid.ColumnDefinitions[2].MinWidth = 0.0;
                this.SubPageRootGrid.ColumnDefinitions[2].Width = new GridLength(0.0);
            }
        }

        public override ModuleModel.Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }

        private System.Windows.Controls.DockPanel GetSecurityInfoHeader(string key)
        {
            System.Windows.Controls.DockPanel dockPanel = new System.Windows.Controls.DockPanel();
            ModuleModel.WidgetContainer widget = base.MakeHeader(key);
            dockPanel.AddChild(widget, System.Windows.Controls.Dock.Top);
            return dockPanel;
        }

        private ModuleModel.WidgetContainer GetIndexRightTopBoard(string key)
        {
            // Tabs sit at the bottom of this container; the detail tab is added first and the
            // introduction tab second, which fixes the indexes 0 and 1 used elsewhere.
            ModuleModel.WidgetContainer container = new ModuleModel.WidgetContainer
            {
                TabStripPlacement = System.Windows.Controls.Dock.Bottom,
                TabItemMinWidth = 50.0,
                HeaderDefualtVisibility = Visibility.Visible
            };
            // Creates security_grid_widget, which SetRowDefinitionHeight later places in mainGrid.
            GetRightBottomItems();
            container.AddWidget_Animation(mainGrid, "Common.Brief", "明细");
            container.AddWidget_Animation(_webBrowserBorderIntroduction, "Product.Bottom.BriefIntroduction", "简介");
            _currentHevoTabControl = container.Content as HevoTabControl;
            // Selection changes refresh the list or the introduction page for the newly chosen
            // tab.
            container.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(RightContainer_SelectionChanged);
            return container;
        }

        /// <summary>
        /// Last handled tab index, so repeated selection events for the same tab are ignored.
        /// </summary>
        private int _lastSelectedIndex = -1;
        private void RightContainer_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_lastSelectedIndex == _currentHevoTabControl.SelectedIndex)
            {
                return;
            }
            _lastSelectedIndex = _currentHevoTabControl.SelectedIndex;
            //滚动 - 内盘 - 主连合约 会有tab页 - 成分股/行情介绍
            //当前为行情介绍，选中父品种，滚动
            if (_currentHevoTabControl.SelectedIndex == 1 
                || _currentHevoTabControl.SelectedIndex == 0)
            {
                SetRightSecurityList();
            }
        }

        private void SetRightSecurityList()
        {
            // For codes containing 8888, the tab header is collapsed and the detail tab is forced,
            // so only the contract list can be reached; commodity index securities get the header
            // back if it was hidden.
            if (security.Code.ToString().Contains("8888"))
            {
                //隐藏头部tab
                if (_currentHevoTabControl._headerBorder != null && _currentHevoTabControl._headerBorder.Visibility == Visibility.Visible)
                {
                    _currentHevoTabControl._headerBorder.Visibility = Visibility.Collapsed;
                }
                if (_currentHevoTabControl.SelectedIndex != 0)
                {
                    _currentHevoTabControl.SelectedIndex = 0;
                }
            }
            else if (security.Market.Equals(Markets.CommodityIndex)
                && _currentHevoTabControl._headerBorder != null && _currentHevoTabControl._headerBorder.Visibility != Visibility.Visible)
            {
                _currentHevoTabControl._headerBorder.Visibility = Visibility.Visible;
            }
            // Runs after the header and selection are settled, so it fills whichever tab ended up
            // selected.
            RefreshSelectedTabControl();
        }

        /// <summary>
        /// Fills the selected right tab for the current security: the detail tab lists the
        /// contracts (the kinds' main contracts for a commodity index, else the contracts of the
        /// security's kind); the introduction tab makes its browser on first use and loads the page.
        /// </summary>
        private async void RefreshSelectedTabControl()
        {
            if (Security.IsNullOrBad(security))
            {
                return;
            }
            // The detail tab's source depends on market: commodity indexes go through the fetched
            // index mapping, and other securities through the market list filtered to the same
            // kind.
            if (_currentHevoTabControl.SelectedIndex == 0)
            {
                if (security.Market.Equals(Markets.CommodityIndex))
                {
                    await SetSecurityList(security.Code.ToString());
                }
                else
                {
                    SetSecurities();
                }
            }
            else if (_currentHevoTabControl.SelectedIndex == 1)
            {
                // The browser is created only when the introduction tab is first shown.
                if (_introductionWebBrowser == null)
                {
                    _introductionWebBrowser = new CefWinformBrowser();
                    _webBrowserBorderIntroduction.Child = _introductionWebBrowser;
                }
                NavigateToIntroductionWeb(security.Code.ToString());
            }
        }

        private void NavigateToIntroductionWeb(string code)
        {
            // Skipped unless the browser exists and the introduction tab is selected, so a theme
            // change neither creates the browser nor loads a hidden page.
            if (_introductionWebBrowser == null || _currentHevoTabControl.SelectedIndex != 1) return;
            // The URL template receives the code and a theme word: light when the theme is
            // ThemeLight, dark otherwise.
            var urlStr = string.Format(HttpManager.GetReplaceUrl((Ths.Sdk.UrlType)69)
                  , code
                ,ResourcesManager.Current.ThemeName.Equals("ThemeLight") ? "light" : "dark");
            _introductionWebBrowser.nagevite(urlStr);
        }

        public override void HandleThemeColorChanged()
        {
            //通知cef自行去刷新
            NavigateToIntroductionWeb(security.Code.ToString());
            base.HandleThemeColorChanged();
        }

        /// <summary>
        /// Cache of securities keyed by the upper-case type string of their code;
        /// InitKindSecurityDictionary fills it only while it is empty.
        /// </summary>
        private Dictionary<string, List<Security>> _dicKindSecurities = new Dictionary<string, List<Security>>();

        /// <summary>
        /// Maps a commodity index code to its kind keys; it is fetched from the web service while
        /// empty and reused afterwards.
        /// </summary>
        private Dictionary<string, List<string>> _dicCommodityIndex = new Dictionary<string, List<string>>();

        private void GetRightBottomItems()
        {
            // Creates the security grid once, outside any cast group, with one frozen column and
            // the deal grid board type.
            security_grid_widget = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid, null);
            ((FrameworkElement)(object)security_grid_widget).Name = "成分股";
            security_grid_widget.CastGroup = WidgetGroups.NoGroup;
            ((IFunctionSettable)security_grid_widget).hevo_func = hevo_function.up;
            ((IFunctionSettable)(object)security_grid_widget).hevo_func = hevo_function.down;
            ((IFrozenColumnCountSettable)(object)security_grid_widget).SetFrozenColumnCount(1);
            ((ISpecialTemp)(object)security_grid_widget).is_special_grid = true;
            ((IBoardTypeSettable)(object)security_grid_widget).SetBoardType(board_type.deal_grid);
            ((IFunctionSettable)(object)security_grid_widget).hevo_func = hevo_function.new_up;
        }

        /// <summary>
        /// Reads the saved ratio for this market, page and widget. A negative value becomes 0, and
        /// an unparsable string also gives 0, which the caller treats as no saved value; for
        /// example, "0.3" returns 0.3.
        /// </summary>
        private async Task<double> GetDefaultHeightRatio(string widgetKey)
        {
            //从布局中获取上次记录的高度
            var height = OwnerWindow.FuturePageLayoutManagerInstance.GetValue($"H_{_security.Market}_0_{PageName}_{widgetKey}");
            if (height != string.Empty)
            {
                double res;
                double.TryParse(height, out res);
                if (res < 0)
                {
                    res = 0;
                }
                return res;
            }

            return 0;
        }

        /// <summary>
        /// Saves the ratio under the same key format GetDefaultHeightRatio reads; nothing is saved
        /// without a valid security.
        /// </summary>
        private async void SetDefaultHeight(string widgetKey, double heightRatio)
        {
            //保存布局
            if (!Security.IsNullOrBad(_security))
            {
                OwnerWindow.FuturePageLayoutManagerInstance.SetValue($"H_{_security.Market}_0_{PageName}_{widgetKey}", heightRatio.ToString());
            }
        }

        public override Security security
        {
            get
            {
                return base.security;
            }
            set
            {
                // eqFlag records whether the security is unchanged, so the right list is refreshed
                // only on a real change, unless the code contains 8888.
                var eqFlag = value.Equals(base.security);
                base.security = value;

                // The chain tab is visible by default and hidden for commodity indexes; if it was
                // selected, the selection moves to the news tab.
                chainBoxTag.Visibility = Visibility.Visible;
                if (security.Market.Equals(Markets.CommodityIndex))
                {
                    chainBoxTag.Visibility = Visibility.Collapsed;
                    if (BottomContainer.SelectedItem == chainBoxTag)
                    {
                        BottomContainer.SelectedItem = info_tag;
                    }
                }

                SetSecurityGrid(security.Code.ToString());
                // Rebuilds the detail rows so the saved ratio for the new security's market is
                // applied.
                SetRowDefinitionHeight();
                //IndexGroup 当share_info不是8888 需要在右侧盘口加载完成后再加载
                if (security.Code.ToString().Contains("8888") ||
                    (RightLayout.IsVisible && eqFlag == false))
                {
                    SetRightSecurityList();
                }
            }
        }

        /// <summary>
        /// 左侧是股指-金融期货
        /// code是商品指数的代码
        /// 根据code查询相应的细分品种
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private async Task SetSecurityList(string code)
        {
            await InitKindSecurityDictionary();

            var listSecurity = new List<Security>();
            // For the commodity index code, every cached kind contributes its 8888 contracts.
            if (code.Equals(THSCOMMODITYTYINDEX))
            {
                foreach (var key in _dicKindSecurities.Keys)
                {
                    foreach (var item in _dicKindSecurities[key])
                    {
                        if (item.Code.ToString().Contains("8888"))
                            listSecurity.Add(item);
                    }
                }
            }
            else
            {
                string jsonResult = string.Empty;
                // The mapping is requested only while empty; later calls skip the request and
                // reuse the stored mapping.
                if (_dicCommodityIndex.Count < 1)
                {
                    jsonResult = await HttpHelper.HttpGetStringAsync(
                                     HttpManager.GetReplaceUrl((Ths.Sdk.UrlType)57),
                                     "application/x-www-form-urlencoded", 4000);
                }

                if (!string.IsNullOrEmpty(jsonResult))
                {
                    var resultJobj = JsonHelper.GetJObjectByString(jsonResult);
                    var code_j = resultJobj["code"];
                    // A non-zero code in the reply logs the message and returns without changing
                    // the grid's list.
                    if (code_j.ToString() != "0")
                    {
                        LogHelper.Quote.LogError($@"Request CommodityIndex error,code：{code_j},msg：{resultJobj["msg"]}");
                        return;
                    }
                    _dicCommodityIndex = JsonHelper.DeserializeObjectByString<Dictionary<string, List<string>>>(resultJobj["data"].ValueAsString(), false);
                }
                List<string> kindList;
                // A code missing from the mapping leaves listSecurity empty, so the grid is given
                // an empty list.
                if (_dicCommodityIndex.TryGetValue(code, out kindList))
                {
                    foreach (var item in kindList)
                    {
                        List<Security> listKindSecurity;
                        if (_dicKindSecurities.TryGetValue(item, out listKindSecurity) && listKindSecurity.Count > 0)
                        {
                            // Only the 8888 contracts of each kind are kept, with duplicates
                            // removed.
                            var tempKindList = listKindSecurity.Where(p=>p.Code.ToString().Contains("8888")).Distinct().ToList();
                            if (tempKindList.Count > 0)
                            {
                                listSecurity.AddRange(tempKindList);
                            }
                        }
                    }
                }
            }
            ((ILocalSecuritiesSettable)security_grid_widget).local_securities = listSecurity;
        }

        private double GetTotalHeight()
        {
            // Uses the right tab cell's height once it has been laid out, otherwise the fallback
            // 927.
            if (rightChildGrid.ChildCell_1.ActualHeight > 0) { return rightChildGrid.ChildCell_1.ActualHeight; }
            return 927;//默认布局值
        }

        /// <summary>
        /// 获取真实高度(表格高度/总高度)
        /// </summary>
        /// <param name="height"></param>
        /// <returns></returns>
        private double GetRealSaveHeight(double height)
        {
            // For example, 250 over the fallback total 927 gives about 0.27.
            return height / GetTotalHeight();
        }

        /// <summary>
        ///     设置mainGrid的RowDefinition
        /// </summary>
        private async void SetRowDefinitionHeight()
        {
            // With no saved ratio, 250 units of the total height are used; for a cell 1000 high,
            // the top row gets 0.25 star and the grid 0.75 star.
            var height = await GetDefaultHeightRatio(WidgetKeys.FuturePosition);
            if (height == 0)
            {
                height = GetRealSaveHeight(250);
            }
            // The two star heights always add up to 1, so the ratio alone decides the split.
            mainGrid.RowDefinitions.Clear();
            mainGrid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition()
            {
                Height = new GridLength(height, GridUnitType.Star),
                MinHeight = POSITIONMINHEIGHT
            });
            mainGrid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition()
            {
                Height = new GridLength(1 - height, GridUnitType.Star),
                MinHeight = SECURITYGRIDMINHEIGHT
            });

            // Children are added only on the first call; later calls replace only the row
            // definitions.
            if (mainGrid.Children.Count == 0)
            {
                //关键数据部件
                var brief_board = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.FuturePosition);
                brief_board.CastGroup = WidgetGroups.InLayout;
                // Starts as false, so the size from the first layout does not overwrite the saved
                // ratio.
                needSaveSizeDic.Add(brief_board, false);
                ((FrameworkElement)brief_board).SizeChanged += new SizeChangedEventHandler((object sender, SizeChangedEventArgs e) =>
                {
                    // Saves only after a drag has ended and then clears the flag; the ratio is the
                    // widget's new height over the total, so 300 out of 1000 saves 0.3.
                    if (needSaveSizeDic[brief_board])
                    {
                        needSaveSizeDic[brief_board] = false;
                        CbasControl.SendActionInPage(25147, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[2]
                {
                    "右侧盘口调整宽度",
                    "关键数据"
                });
                        SetDefaultHeight(WidgetKeys.FuturePosition, e.NewSize.Height / GetTotalHeight());
                    }
                });
                // Draws the splitter's drag preview as a rectangle filled with the Blue4 brush
                // resource.
                Style style = new Style(typeof(System.Windows.Controls.Control));
                System.Windows.Controls.ControlTemplate controlTemplate = new System.Windows.Controls.ControlTemplate(typeof(System.Windows.Controls.Control));
                FrameworkElementFactory frameworkElementFactory = new FrameworkElementFactory(typeof(Rectangle));
                frameworkElementFactory.SetResourceReference(Shape.FillProperty, BrushKeys.Blue4);
                controlTemplate.VisualTree = frameworkElementFactory;
                style.Setters.Add(new Setter(System.Windows.Controls.Control.TemplateProperty, controlTemplate));
                // A splitter one unit high at the bottom of the key data area, kept above its
                // neighbours by the z-index.
                System.Windows.Controls.GridSplitter gridSplitter = new System.Windows.Controls.GridSplitter
                {
                    Height = 1.0,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    ShowsPreview = true
                };
                gridSplitter.PreviewStyle = style;
                System.Windows.Controls.Panel.SetZIndex(gridSplitter, 100);
                // Marks that the next size change of the key data widget comes from this drag and
                // should be saved.
                gridSplitter.PreviewMouseLeftButtonUp += new MouseButtonEventHandler((object sender, MouseButtonEventArgs e) =>
                {
                    needSaveSizeDic[brief_board] = true;
                });
                mainGrid.AddChild(brief_board, 0, 0);
                mainGrid.AddChild(gridSplitter, 0, 0);
                mainGrid.AddChild(security_grid_widget, 0, 1);
            }
        }

        private async void SetSecurities()
        {
            // Requests the market's security list sorted ascending by full code; the grid is left
            // unchanged if the reply is empty or lacks the current security.
            MarketListReplyData nm = new MarketListReplyData(await Ths.Sdk.NewProtocol.DataCenter.RequestMarketSecurityListV2(security.Market, 0, 0, QuoteFields.full_code, SortOrder.asc));
            if (nm == null || nm.securities == null || !nm.securities.Contains(security))
            {
                return;
            }
            ((ILocalSecuritiesSettable)security_grid_widget).local_securities = nm.securities.Where(dr => GetTypestr(dr).Equals(GetTypestr(security)) &&
                        !(dr.Code.ToString()).Contains("7777")
                && !(dr.Code.ToString()).Contains("8888")
                && !(dr.Code.ToString()).Contains("9999")).ToList();
        }

        /// <summary>
        /// Names the grid after the cached stock name, turning "20" into "二十". If no name is found,
        /// the earlier name is kept, and the block is rebuilt with whichever name remains.
        /// </summary>
        private void SetSecurityGrid(string codeStr)
        {
            DataTable stockName = Ths.Sdk.StockNameQuery.StockNameCache.Instance.GetStockByCode(codeStr);
            if (stockName != null && stockName.Rows.Count > 0)
            {
                string newSTRName = stockName.Rows[0]["NAME"].ToString();
                if (newSTRName.Contains("20"))
                {
                    newSTRName = newSTRName.Replace("20", "二十");
                }
                ((FrameworkElement)security_grid_widget).Name = newSTRName;
            }
            IBlockSettable securityAwareWidget = (IBlockSettable)security_grid_widget;
            securityAwareWidget.block = new Block(Blocks.local_securities.id, ((FrameworkElement)security_grid_widget).Name);
        }

        private string GetTypestr(Security code)
        {
            // Removes every digit from the code; for example, "ab2405" gives "ab".
            return Regex.Replace(code.Code.ToString(), "[0-9]", "", RegexOptions.IgnoreCase).Trim();
        }

        private ModuleModel.Widget MakeChartGroup()
        {
            // Loads the page's indicator sets and registers the candle set under the page name
            // before the chart container is built.
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);
            TickIndicator = IndicatorConfigManager.Instance.GetTickIndicators(PageName);
            system_variable_instance.instance.PageNameToCandleIndicatorsDic[PageName] = CandleIndicator;
            return MakeChartContainer();
        }

        #region MakeBottomContainer

        /// <summary>
        /// 构造BottomContainer( 资讯||产业链)
        /// </summary>
        /// <returns></returns>
        private ModuleModel.WidgetContainer MakeBottomContainer()
        {
            // Bottom tab container, at most 179 high, with the header visible and a top margin of
            // -1.
            ModuleModel.WidgetContainer resConatiner = new ModuleModel.WidgetContainer
            {
                MaxHeight = 179,
                HeaderDefualtVisibility = Visibility.Visible,
                Margin = new Thickness(0, -1, 0, 0),
            };
            resConatiner.AddCollapseBottomBehavor();
            info_tag = TabItemHelp.MakeTemp("Product.Info", null, resConatiner);
            info_tag.Name = "资讯";
            chainBoxTag = TabItemHelp.MakeTemp("Product.FuturesProductChains", null, resConatiner);
            chainBoxTag.Name = "产业链";

            // Each tab's widget is created lazily in OnBottomSelectionChanged.
            resConatiner.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnBottomSelectionChanged);
            resConatiner.Items.Add(info_tag);
            resConatiner.Items.Add(chainBoxTag);
            info_tag.PreviewMouseDown += (sender, e) =>
            {
                // Pressing a tab re-applies the container height through the base class.
                base.SetTagHeight(resConatiner);
            };
            info_tag.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    base.SetTagContentVisibility();
                }
            };
            chainBoxTag.PreviewMouseDown += (sender, e) =>
            {
                base.SetTagHeight(resConatiner);
            };
            return resConatiner;
        }



        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            // Invalid securities are ignored, and the previous arguments and security are kept.
            Security resSecu = e.new_security;
            if (Security.IsNullOrBad(resSecu))
            {
                return;
            }
            pre_args = e;
            security = resSecu;
            Hevo.CompositeControl.StockWarn.GetInstance.security = resSecu;
            // With no bottom tab selected, the first visible tab is chosen, falling back to index
            // 0 if none is visible.
            if (BottomContainer.SelectedIndex < 0)
            {
                foreach (System.Windows.Controls.TabItem item_ in from nextitem in BottomContainer.Items.Cast<System.Windows.Controls.TabItem>()
                                                                  where nextitem.IsVisible
                                                                  select nextitem)
                {
                    item_.IsSelected = true;
                    break;
                }

                if (BottomContainer.SelectedIndex < 0)
                {
                    BottomContainer.SelectedIndex = 0;
                }
            }
            // When the tab content is hidden and the container is 26 high, the selection is
            // cleared again.
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26)
            { BottomContainer.SelectedIndex = -1; }
        }

        private void OnBottomSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (info_tag.IsSelected)
            {
                // Each bottom widget is created once, on first selection, and receives the
                // security current at that moment.
                if (info_tag.Content == null)
                {
                    Widget widget = ModuleHost.CreateWidget(WidgetKeys.FuturesNews);
                    widget.CastGroup = WidgetGroups.InLayout;
                    ((ISecuritySettable)widget).security = security;
                    info_tag.Content = widget;
                }
            }
            else if (chainBoxTag.IsSelected)
            {
                if (chainBoxTag.Content == null)
                {
                    Widget widget = ModuleHost.CreateWidget(WidgetKeys.FuturesProductChains);
                    widget.CastGroup = WidgetGroups.InLayout;
                    ((ISecuritySettable)widget).security = security;
                    chainBoxTag.Content = widget;
                }
            }
        }

        private async Task InitKindSecurityDictionary()
        {
            // Builds the kind cache only while it is empty. Codes without a type string are
            // skipped, and if the securities list is null the cache stays empty and is built again
            // on the next call.
            if (!_dicKindSecurities.Any())
            {
                List<Security> homeFuturesSecurity = new List<Security>();
                List<Security> allSecurity = await IndustrySecurityClass.Getinstance().GetAllSecurities();
                if (allSecurity != null)
                {
                    homeFuturesSecurity.AddRange(allSecurity);
                }

                foreach (Security security in homeFuturesSecurity)
                {
                    string typeStr = StringHelperClass.GetTypeStr(security.Code.ToString());
                    if (string.IsNullOrEmpty(typeStr))
                    {
                        continue;
                    }
                    typeStr = typeStr.ToUpper();
                    List<Security> listKindSecurities;
                    if (_dicKindSecurities.TryGetValue(typeStr, out listKindSecurities))
                    {
                        listKindSecurities.Add(security);
                    }
                    else
                    {
                        _dicKindSecurities[typeStr] = new List<Security> { security };
                    }
                }
            }
        }


        public override int GetRightSelectedIndex()
        {
            // Falls back to the base index until the right tab control exists.
            if (_currentHevoTabControl != null)
            {
                return _currentHevoTabControl.SelectedIndex;
            }
            return base.GetRightSelectedIndex();
        }

        public override void SetRightSelectedIndex(int index)
        {
            base.SetRightSelectedIndex(index);
            // Out-of-range indexes reach only the base class.
            if (_currentHevoTabControl != null && index >= 0 && index < _currentHevoTabControl.Items.Count)
            {
                _currentHevoTabControl.SelectedIndex = index;
            }
        }
        #endregion
    }
}
