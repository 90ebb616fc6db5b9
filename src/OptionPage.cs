/*
 * Shows an option chain for one underlying security. Picking an exchange kind fills the underlying
 * grid, and picking an underlying fetches its name and latest price and starts a realtime push.
 * The underlying's option codes come from the stock-link table, and one realtime request sorts
 * them into calls and puts with exercise prices. For non-futures kinds these are also grouped by
 * expiry label. Results are cached in per-underlying dictionaries and then shown in three
 * scroll-linked grids (calls, strikes, puts). Each row is tinted by where the latest price sits
 * against its strike. ClassifySecurity must run before InitcmdExpireData, which must run before
 * FillGridData.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ths.Sdk;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.CompositeControl;
using Hevo.Core.Extension;
using Hevo.Core.Protocols;
using Hevo.UI.Controls;
using System.Windows.Threading;
using Hevo.Cbas;
using Hevo.Interface;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using Hevo.Util;

namespace Product.FuturePro
{
    /// <summary>
    /// Hosts the whole page in a Border; it reacts to theme changes through the theme interface and
    /// to market updates through MarketChanged, which reloads the page's data.
    /// </summary>
    public class OptionPage : Border, INewThemeColorChangedInterface, IMarketChanged
    {
        /// <summary>
        /// Owning window; gives the mini trend chart its host and holds the page config where the
        /// strike sort direction is read and saved.
        /// </summary>
        private LayoutWindow _ownerWindow;
        /// <summary>
        /// Root layout with two star rows (3:5): kind selector, underlying list and trend chart on
        /// top, option chain below.
        /// </summary>
        private Grid Maingrid = new Grid();
        /// <summary>
        /// Shows the selected underlying's name; it is filled from the first realtime reply and
        /// blanked by ClearData.
        /// </summary>
        private Label securyNameLable = new Label { VerticalContentAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 4, 0) };
        /// <summary>
        /// Shows the days left to expiry of the first call in the current strike set; FillGridData
        /// hides it whenever no expiry is known.
        /// </summary>
        private Label _dueDayLabel = new Label { VerticalContentAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 4, 0) };
        private Hevo.CompositeControl.ModuleGroupContentControl mainGroup;
        /// <summary>
        /// Exchange/kind picker; its ItemSelectedEvent is where the whole selection chain starts.
        /// </summary>
        private Option.ExchangeTitleButton _exchangeTitle;
        /// <summary>
        /// Expiry picker, used only for non-futures kinds; its text items are the keys of the
        /// per-expiry dictionaries.
        /// </summary>
        private ComboBox cmbExpire;
        /// <summary>
        /// Underlying list; its local_securities are set by the kind handler, and its change
        /// notifications call SelectSecurityHandle.
        /// </summary>
        private Widget gridSecurity;
        private Widget gridCallOptions;
        private Widget gridPutOptions;
        /// <summary>
        /// Middle strike column; its rows are keyed by the call securities, so it lines up row by
        /// row with the call grid.
        /// </summary>
        private Widget gridExercisePrice;
        /// <summary>
        /// Starts at the current theme name, so the first Loaded call repaints nothing unless the
        /// theme has changed since construction.
        /// </summary>
        public string ColorProfileName { get; set; } = ResourcesManager.Current.ThemeName;
        //行权排序
        private bool _isSortAscending = true;

        //上能源市场
        static readonly Market ShangNengYuan = Market.Parse("ShangNengYuan_XuNi");

        //市场名称，市场对象
        Dictionary<string, List<Market>> _marketKindDic = new Dictionary<string, List<Market>>()
        {
            {"上海证券交易所",new List<Market>(){Markets.ShanghaiFund}},
            {"深圳证券交易所",new List<Market>(){Markets.ShenzhenFund}},
            {"中金所",new List<Market>(){Markets.ShanghaiIndex,Markets.ShenzhenIndex}},//一个入口
            {"上期所",new List<Market>(){Markets.ShangHaiFutures}},
            {"大商所",new List<Market>(){Markets.DaLianFutures}},
            {"郑商所",new List<Market>(){Markets.ZhengZhouFutures}},
            {"上能源",new List<Market>(){ShangNengYuan}},
            {"广期所",new List<Market>(){Markets.GuangZhouFutures}},
        };

        //标的市场与行权价市场映射
        Dictionary<Market,Market> _optionMarketDic=new Dictionary<Market,Market>()
        {
            {Markets.ShanghaiFund,Markets.SHANGFOption},
            {Markets.ShenzhenFund,Markets.SHENFOption},
            {Markets.ShanghaiIndex,Markets.IndexOption},
            {Markets.ShenzhenIndex,Markets.IndexOption},
            {Markets.ShangHaiFutures,Markets.SHOption},
            {Markets.DaLianFutures,Markets.DLOption},
            {Markets.ZhengZhouFutures,Markets.ZZOption},
            {Markets.GuangZhouFutures,Markets.GZOption},
            {ShangNengYuan,Markets.SHOption},
        };

        //证券类型与stockLink的映射关系
        Dictionary<Market,string> _stocklinkMarketDic=new Dictionary<Market,string>()
        {
            {Markets.ShanghaiFund,"Stock_16_F_SO"},
            {Markets.ShenzhenFund,"Stock_32_F_SO"},
            {Markets.ShanghaiIndex,"Stock_16_X_IO"},
            {Markets.ShenzhenIndex,"Stock_32_X_IO"},
            {Markets.ShangHaiFutures,"Stock_64_C_SO"},
            {Markets.DaLianFutures,"Stock_64_C_DO"},
            {Markets.ZhengZhouFutures,"Stock_64_C_ZO"},
            {Markets.GuangZhouFutures,"Stock_UGFF_F_O"},
            {ShangNengYuan,"Stock_64_C_SO"}
        };

        //所有可选品种
        List<OptionKind> _allOptionKinds = new List<OptionKind>();
        //选中期权品种
        OptionKind _selectOption;
        //选中标的品种
        Security _selectSecurity = Security.BadSecurity;
        //选择品种锁,通过交易直接切换标的，会导致重复触发标的选中执行逻辑，应加锁
        object _selectLock = new object();

        //切换品种标志
        bool _isChangeMarket;
        //标的行权日期对应的合约数据（ETF）【Exercise price】
        private ConcurrentDictionary<Security, Dictionary<string, Dictionary<Security, double>>> _etfPutExercisePriceDic = new ConcurrentDictionary<Security, Dictionary<string, Dictionary<Security, double>>>();
        //标的行权日期对应的合约数据（ETF）【Call】
        private ConcurrentDictionary<Security, Dictionary<string, Dictionary<Security, double>>> _etfCallExercisePriceDic = new ConcurrentDictionary<Security, Dictionary<string, Dictionary<Security, double>>>();
        //标的对应的行权日期
        Dictionary<Security, List<string>> _etfExpireDayDic=new Dictionary<Security, List<string>>();
        //相应的每个合约对应行权价（期权）【Exercise price】
        private ConcurrentDictionary<Security, Dictionary<Security, double>> _callExercisePriceDic = new ConcurrentDictionary<Security, Dictionary<Security, double>>();
        //相应的每个合约对应行权价（期权）【Put】
        private ConcurrentDictionary<Security, Dictionary<Security, double>> _putExercisePriceDic = new ConcurrentDictionary<Security, Dictionary<Security, double>>();
        //合约对应的到期日
        Dictionary<Security, string> _optionExpireDayDic = new Dictionary<Security, string>();

        //获取期权代码、行权价等数据的行情推送字段
        List<QuoteField> _optionFieldsList = new List<QuoteField>() { QuoteFields.full_code, QuoteFields.option_info, QuoteFields.option_exercise_day, QuoteFields.option_expire_day, QuoteFields.option_callput_flag, QuoteFields.option_exercise_price };
        //当前订阅数据job
        List<DataPushJob> _pushJobs = new List<DataPushJob>();
        //界面订阅最新价
        List<QuoteField> _subScribeFields = new List<QuoteField>() { QuoteFields.full_code, QuoteFields.security_name, QuoteFields.latest };
        //是否在初始化合约过期日
        private bool _isInitingcmdExpireData;
        //上一次行情价格
        private double _lastPrice = -1;

        //方向键改变标的
        DispatcherTimer timer;
        //上一次行权价格序列
        private List<double> _currentCodeExeList = new List<double>();

        /// <summary>
        /// Starts at DateTime.MinValue, so the first qualifying MarketChanged call always passes
        /// the one-hour throttle.
        /// </summary>
        DateTime _lastMarketChangedTime;

        //设置异步变色Action
        private Action<double, bool> SetBackgroundColorAction;

        /// <summary>
        /// The order matters: LoadConfig sets the sort flag before InitView reads it to choose the
        /// strike grid's default order, and mainGroup only exists after InitView.
        /// </summary>
        public OptionPage(LayoutWindow window)
        {
            _ownerWindow = window;
            // Reads the saved strike sort direction into _isSortAscending.
            LoadConfig();
            // Builds every control and wires grid events; it must come before Child is set because
            // it creates mainGroup.
            InitView();
            Child = mainGroup;

            // Keeps a delegate for SetBackgroundColor so the push handler can pass it to
            // Dispatcher.Invoke.
            SetBackgroundColorAction = SetBackgroundColor;

            //添加定时器，加载后调整期权列表横向滚动位置
            timer = new DispatcherTimer();
            // The TimeSpan constructor takes ticks, so 300 means 30 microseconds; in effect the
            // tick runs on the next dispatcher pass after Loaded.
            timer.Interval = new TimeSpan(300L);
            // Timer_Tick stops the timer, so the timer acts as a single deferred call after
            // layout.
            timer.Tick += new System.EventHandler(Timer_Tick);
            Loaded += new RoutedEventHandler(OptionPage_Loaded);
            // Showing the page loads or resumes data, and hiding it stops the realtime push.
            IsVisibleChanged += OptionPage_IsVisibleChanged;
        }

        #region 变色

        /// <summary>
        /// Runs once the control is loaded: it applies any theme change since construction, then
        /// defers the horizontal scroll adjustment until the grids have laid out.
        /// </summary>
        private void OptionPage_Loaded(object sender, EventArgs e)
        {
            OnThemeColorLoaded(sender, e);

            timer.Start();
        }

        /// <summary>
        /// Stops first so the scroll adjustment runs once per start. The call grid is moved with
        /// false and the put grid with true, which lets the two sides scroll toward opposite ends.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            (gridCallOptions as IScollToSpecifyIndex).MoveHScrollToEnd(false);
            (gridPutOptions as IScollToSpecifyIndex).MoveHScrollToEnd(true);
        }
        #endregion

        //页面显示时加载品种，隐藏时停止推送
        private async void OptionPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On the first show _allOptionKinds is empty, so RefreshPage fetches the kinds and
            // fills the exchange picker.
            if (IsVisible)
            {
                // Option kinds are loaded only on the first show. Later shows keep the cached
                // data and resume pushes for the selected underlying, and hiding only stops pushes.
                if (_allOptionKinds.Count > 0)
                {
                    // Subscribes again only when nothing is subscribed, so repeated show events do
                    // not stack duplicate push jobs on the same underlying.
                    if (!Security.IsNullOrBad(_selectSecurity) && _pushJobs.Count == 0)
                        Subscribe();
                    return;
                }

                // Async void: any exception thrown by RefreshPage surfaces on the dispatcher, not
                // here.
                await RefreshPage();
            }
            else
            {
                // Hiding drops the subscription but keeps every cache, so the next show resumes
                // without refetching.
                PushStop();
            }
        }

        #region 交易所选择可选可显示

        //选中交易退中品种
        private async void ExchangeTitle_ItemSelectedEventHandler(OptionKind optionKind)
        {
            // While the flag is set, kind selections are ignored and the current data is kept.
            if (_isChangeMarket) 
                return;

            // Clears before the null check, so choosing nothing still empties the chain and stops
            // the push.
            ClearData();

            if (optionKind == null)
                return;

            // Stored before the branches because ClassifySecurity, InitcmdExpireData and
            // FillGridData all branch on _selectOption.isfuture.
            _selectOption = optionKind;

            // "1" marks a futures-option kind. Its underlyings are futures contracts found by
            // product mark or by name prefix, and it uses flat call/put dictionaries with no
            // expiry picker.
            if (_selectOption.isfuture == "1")
            {
                //可选商品期权
                if (!string.IsNullOrWhiteSpace(_selectOption.itemmark) && !string.IsNullOrWhiteSpace(_selectOption.iteminfo))
                {
                    // The kind's market picks the stock-link table and must be a key of
                    // _stocklinkMarketDic, or the lookup throws.
                    var market = optionKind.Market;
                    //获取相应标的stocklink信息
                    var stockLinkList = StockLinkClass.instance.GetStockLink(_stocklinkMarketDic[market]);
                    List<Security> secList = new List<Security>();
                    foreach (var stock in stockLinkList)
                    {
                        // A key matches when it has at least five characters and removing every
                        // digit leaves exactly itemmark; for example "xy2409" becomes "xy" and
                        // matches itemmark "xy".
                        if (stock.Key.Length >= 5 && Regex.Replace(stock.Key, "[0-9]", "").Equals(_selectOption.itemmark))
                        {
                            // Contracts of the ShangNengYuan kind are created under the
                            // ShangHaiFutures market. The variable is reassigned inside the loop,
                            // so it stays ShangHaiFutures for every later match.
                            if(market.Equals(ShangNengYuan))
                            {
                                market = Markets.ShangHaiFutures;
                            }
                            Security sec = new Security(market, stock.Key);
                            secList.Add(sec);
                        }
                    }

                    (gridSecurity as ILocalSecuritiesSettable).local_securities = secList.OrderBy(x => x.ToString()).ToList();
                }
                //不可选商品期权
                else if (!string.IsNullOrWhiteSpace(_selectOption.linkname) && !string.IsNullOrWhiteSpace(_selectOption.iteminfo))
                {
                    // Casts iteminfo explicitly to Market and asks for that market's full security
                    // list.
                    var marketSecList = new MarketListReplyData(await NewProtocol.DataCenter.RequestMarketSecurityListV2(market: (Market)_selectOption.iteminfo));
                    if (marketSecList.securities != null)
                    {
                        // Fetches only security_name and keeps securities whose non-blank name
                        // starts with the two characters in linkname.
                        var sList = new RealtimeReplyData(await NewProtocol.DataCenter.RequestRealtimeV2(securities: marketSecList.securities, fields: new List<QuoteField>() { QuoteFields.security_name }))
                                    .data.Where(se => se.Value.ContainsKey(QuoteFields.security_name)
                                            && !string.IsNullOrWhiteSpace(se.Value[QuoteFields.security_name].ToString())
                                            && se.Value[QuoteFields.security_name].ToString().Substring(0, 2).Equals(_selectOption.linkname)).ToList();
                        // Drops names containing 主连, 连续 or 指数, so only individual contract months
                        // reach the underlying list.
                        var iList = sList.Where(q => !q.Value[QuoteFields.security_name].ToString().Contains("主连") && !q.Value[QuoteFields.security_name].ToString().Contains("连续") && !q.Value[QuoteFields.security_name].ToString().Contains("指数")).ToList();

                        (gridSecurity as ILocalSecuritiesSettable).local_securities = iList.Select(q=>q.Key).ToList();
                    }
                    else
                    {
                        (gridSecurity as ILocalSecuritiesSettable).local_securities = new List<Security>();
                    }
                }
                else
                {
                    (gridSecurity as ILocalSecuritiesSettable).local_securities = new List<Security>();
                }

                // Futures kinds show a single flat chain, so the expiry picker is hidden;
                // CmbExpire_SelectionChanged also ignores changes while it is hidden.
                cmbExpire.Visibility = Visibility.Hidden;
            }
            else
            {
                // A non-futures kind needs both a comma list of underlying codes and a market
                // string; without either, the underlying list keeps whatever it showed before.
                if (string.IsNullOrWhiteSpace(_selectOption.linkcode) || string.IsNullOrWhiteSpace(_selectOption.iteminfo))
                    return;
                
                // Empty entries are dropped, so "a,,b" yields two codes.
                var linkArry = _selectOption.linkcode.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                List<Security> secList = new List<Security>();
                foreach (var link in linkArry)
                {
                    // Each code is built in the market named by iteminfo; codes that produce a bad
                    // security are skipped.
                    Security sec = new Security(_selectOption.iteminfo, link);
                    if (!Security.IsNullOrBad(sec))
                    {
                        secList.Add(sec);
                    }
                }

                // If no code is valid, the underlying grid is not touched and still shows the
                // previous kind's list, because ClearData only empties the three option grids.
                if (secList.Count > 0)
                {
                    (gridSecurity as ILocalSecuritiesSettable).local_securities = secList;
                }

                // Non-futures kinds group options by expiry, so the picker is needed.
                cmbExpire.Visibility = Visibility.Visible;
            }

            CbasControl.SendActionInPage(25070, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, "切换品种", "期权");
        }

        //选中行权日期
        private void CmbExpire_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores changes while the picker is hidden, has no selection, or shows a blank item;
            // Items.Clear in ClearData raises this event with a null SelectedItem.
            if (cmbExpire.Visibility != Visibility.Visible || cmbExpire.SelectedItem == null || string.IsNullOrWhiteSpace(cmbExpire.SelectedItem.ToString()))
                return;

            //初始化合约日期时会触发选中事件，此处屏蔽
            if (!_isInitingcmdExpireData)
            {
                // Refills the grids from the cached per-expiry dictionaries; nothing is fetched
                // here.
                FillGridData(_selectSecurity);
            }
        }
        #endregion

        #region 选择标的事件
        //选择标的函数
        private async void SelectSecurityHandle(Security selectSecurity, KeyboardElfResultCastArgs _args = null)
        {
            // The lock makes the compare-and-assign of _selectSecurity atomic, so a repeated
            // notification for the same underlying (for example from arrow-key or trade-driven
            // changes) is dropped here.
            lock (_selectLock)
            {
                // Selecting the current underlying again does nothing, not even a refresh.
                if (_selectSecurity.Equals(selectSecurity))
                    return;

                // ClearData resets _selectSecurity to BadSecurity, so the assignment after it must
                // stay below this call.
                ClearData();

                _selectSecurity = selectSecurity;
            }

            // A null or bad selection leaves the page cleared with no subscription.
            if (Security.IsNullOrBad(selectSecurity))
                return;

            //订阅下标的变化
            PushStop();
            // -1 marks the price as unknown until the snapshot below arrives; the push handler
            // then treats the first real price as a change.
            _lastPrice = -1;

            var response = await NewProtocol.DataCenter.RequestRealtimeV2(securities: selectSecurity, fields: _subScribeFields);
            // After each await, a reply is dropped if the user has since picked another
            // underlying, so stale data never overwrites the newer selection.
            if (!Equals(selectSecurity, _selectSecurity))
                return;

            RealtimeReplyData reply = new RealtimeReplyData(response, _subScribeFields);
            // Reset runs only after RealtimeReplyData has read the response.
            response.Reset();

            if(reply.data.ContainsKey(selectSecurity))
            {
                securyNameLable.Content = reply.data[selectSecurity][QuoteFields.security_name].ValueAsString();
                // Seeds _lastPrice so the first FillGridData can tint rows without waiting for a
                // push.
                _lastPrice = reply.data[selectSecurity][QuoteFields.latest].ValueAsDouble();
            }

            // Subscribes before the option data is ready, but DoSubScribeReply ignores pushes
            // until FillGridData fills _currentCodeExeList.
            Subscribe();

            // Without a selected kind there is no way to tell ETF from futures handling, so the
            // page shows the underlying only.
            if (_selectOption == null)
                return;

            //ETF 已存在行权价ske
            if (_selectOption.isfuture != "1" && _etfCallExercisePriceDic.ContainsKey(selectSecurity) && _etfPutExercisePriceDic.ContainsKey(selectSecurity))
            {
                // Cached ETF path: rebuild the expiry list, then fill; both dictionaries must hold
                // the underlying, or everything is fetched again.
                InitcmdExpireData(selectSecurity);
                FillGridData(selectSecurity);
                return;
            }
            //期货 已存在行权价
            if (_selectOption.isfuture == "1" && _callExercisePriceDic.ContainsKey(selectSecurity) && _putExercisePriceDic.ContainsKey(selectSecurity))
            {
                // Cached futures path: no expiry list is needed, only the flat call/put
                // dictionaries.
                FillGridData(selectSecurity);
                return;
            }

            //获取标的相应期权stocklink信息
            var stockLinkList = StockLinkClass.instance.GetStockLink(_stocklinkMarketDic[selectSecurity.Market]);
            List<Security> secList = new List<Security>();
            foreach (var stock in stockLinkList)
            {
                //找到stocklink对应的标的信息
                if (stock.Key == selectSecurity.Code.ToString() && !string.IsNullOrWhiteSpace(stock.Value))
                {
                    // The value is a comma list of entries; each entry must split on ':' into
                    // exactly two parts. The second part is the option's code, and the first part
                    // is not used.
                    string[] linkArray = stock.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    //解析与标的相关联的期权市场和期权内码
                    foreach (var link in linkArray)
                    {
                        string[] codeArray = link.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        // Options are created in the option market mapped from the underlying's
                        // market. For example, a ShanghaiFund underlying yields SHANGFOption
                        // securities, and both index markets map to IndexOption.
                        if (codeArray.Length == 2 && _optionMarketDic.ContainsKey(selectSecurity.Market))
                        {
                            //添加相关联的期权信息
                            Security sec = new Security(_optionMarketDic[selectSecurity.Market], codeArray[1]);
                            secList.Add(sec);
                        }
                    }
                }
            }
            // Fills the caches for this underlying; if no options are found, nothing is stored and
            // the grids below stay empty.
            await ClassifySecurity(selectSecurity, secList);
            if (!Equals(selectSecurity, _selectSecurity))
                return;

            // The expiry list must be in place before FillGridData, because the ETF branch of
            // FillGridData reads cmbExpire.SelectedItem.
            InitcmdExpireData(selectSecurity);
            FillGridData(selectSecurity);
        }
        #endregion

        #region 行权价排序

        /// <summary>
        /// Raised when the user re-sorts the strike column. Every cached dictionary for the current
        /// underlying is rebuilt in the new order, the grids are refilled, and the choice is saved.
        /// </summary>
        void OptionPage_SecurityGridSortingEventhandler(bool isAscending)
        {
            // Must be set before SortExePriceData, which reads the flag to choose the order.
            _isSortAscending = isAscending;
            // A dictionary missing for an underlying becomes an empty one, and SortExePriceData
            // skips empty inputs, so missing entries are never created.
            Dictionary<string, Dictionary<Security, double>> currentEtfPutExePriceDic = new Dictionary<string, Dictionary<Security, double>>();
            if (_etfPutExercisePriceDic.ContainsKey(_selectSecurity))
            {
                currentEtfPutExePriceDic = _etfPutExercisePriceDic[_selectSecurity];
            }
            Dictionary<string, Dictionary<Security, double>> currentEtfCallExePriceDic = new Dictionary<string, Dictionary<Security, double>>();
            if (_etfCallExercisePriceDic.ContainsKey(_selectSecurity))
            {
                currentEtfCallExePriceDic = _etfCallExercisePriceDic[_selectSecurity];
            }
            Dictionary<Security, double> currentCallExePriceDic = new Dictionary<Security, double>();
            if (_callExercisePriceDic.ContainsKey(_selectSecurity))
            {
                currentCallExePriceDic = _callExercisePriceDic[_selectSecurity];
            }
            Dictionary<Security, double> currentPutExePriceDic = new Dictionary<Security, double>();
            if (_putExercisePriceDic.ContainsKey(_selectSecurity))
            {
                currentPutExePriceDic = _putExercisePriceDic[_selectSecurity];
            }

            // Only the current underlying is re-sorted; other cached underlyings keep their old
            // order until they are re-sorted.
            SortExePriceData(_selectSecurity, currentEtfPutExePriceDic, currentEtfCallExePriceDic, currentCallExePriceDic, currentPutExePriceDic);
            //展示期权
            FillGridData(_selectSecurity);

            // Saved as "1" or "0"; LoadConfig treats only "0" as descending.
            _ownerWindow.QuotationPageConfig.SetValue("OptionExePriceIsAscendant", _isSortAscending ? "1" : "0");
        }
        #endregion

        #region UI
        /// <summary>
        /// Any stored value other than "0", including an empty or missing one, means ascending.
        /// </summary>
        private void LoadConfig()
        {
            //默认升序            
            var sortType = _ownerWindow.QuotationPageConfig.GetValue("OptionExePriceIsAscendant", "");
            if (!string.IsNullOrEmpty(sortType) && sortType == "0")
            {
                _isSortAscending = false;
            }
            else
            {
                _isSortAscending = true;
            }
        }

        /// <summary>
        /// Builds both halves of the layout and wires grid events. The three option grids share
        /// vertical scrolling: each grid's vertical scroll drives the other two. Only the call and
        /// put grids share horizontal scrolling.
        /// </summary>
        private void InitView()
        {
            // BrushKeys.F1 is a theme key, so the background follows theme switches.
            Maingrid.SetBackgroundKey(BrushKeys.F1);

            Maingrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(3, GridUnitType.Star) });
            Maingrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(5, GridUnitType.Star) });

            #region 上边部分内容
            Grid frontGrid = new Grid();
            // AddElement takes a column and then a row here, so frontGrid goes in the top row and
            // otherGrid in the bottom row.
            Maingrid.AddElement(frontGrid, 0, 0);

            frontGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35, GridUnitType.Pixel) });
            frontGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30, GridUnitType.Star) });

            frontGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30, GridUnitType.Star) });
            // The right column is a fixed 500 pixels and holds the underlying list above the mini
            // trend chart.
            frontGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(500, GridUnitType.Pixel) });

            _exchangeTitle = new Option.ExchangeTitleButton() { Margin = new Thickness(4, 0, 0, 0), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
            // Kind selection is the entry point for filling the underlying list.
            _exchangeTitle.ItemSelectedEvent += ExchangeTitle_ItemSelectedEventHandler;
            frontGrid.AddElement(_exchangeTitle, 0, 0, 2,1);

            // Returns the bordered wrapper for layout and the inner widget through the out
            // parameter for configuration.
            var othermarketGrid = CreatFutSecurityGrid(out gridSecurity, BrushKeys.L1, new Thickness(0), WidgetGroupType.Left);
            (gridSecurity as IFunctionSettable).hevo_func = hevo_function.QuoteSecurityGridForRowLinkOption;//发送代码信息消息
            (gridSecurity as IBlockSettable).block = Blocks.local_securities;
            //方向键改变股票下标
            (gridSecurity as IChangeCodeNotify).SendProcessMessage += SelectSecurityHandle;

            // Underlying grid sits in the first row of the fixed right column.
            frontGrid.AddElement(othermarketGrid, 0, 1);

            var trendChart = MakeTrendChart();
            // Trend chart sits below the underlying grid in the right column.
            frontGrid.AddElement(trendChart, 1, 1);
            #endregion

            #region 下边部分内容
            Grid otherGrid = new Grid();
            Maingrid.AddElement(otherGrid, 0, 1);

            //标题高，行高，标的类型区域均拉伸，期权区域拉伸
            otherGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35, GridUnitType.Pixel) });
            // The bottom half has a 35-pixel header row, a 30-pixel row for the C/P labels, and a
            // star row for the three grids.
            otherGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30, GridUnitType.Pixel) });
            otherGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30, GridUnitType.Star) });

            otherGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30, GridUnitType.Star) });
            // Call grid on the left, a 70-pixel strike column in the middle, put grid on the
            // right.
            otherGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(70, GridUnitType.Pixel) });
            otherGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30, GridUnitType.Star) });

            #region 标题部分

            // Header strip: underlying name, expiry picker, the "对应期权" caption, then the days-left
            // label, in that order.
            DockPanel exerciseDockPanel = new DockPanel()
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                LastChildFill = false
            };
            // This local is a different label from the _dueDayLabel field; it only shows fixed
            // caption text.
            Label dueDayLabel = new Label() { Content = "对应期权", VerticalContentAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 4, 0) };
            exerciseDockPanel.AddChild(securyNameLable);

            // Expiry items are plain strings that act as dictionary keys in FillGridData.
            cmbExpire = new ComboBox() { Width = 140, Height = 26, VerticalContentAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 4, 0) };
            cmbExpire.SelectionChanged += CmbExpire_SelectionChanged;
            exerciseDockPanel.AddChild(cmbExpire);
            exerciseDockPanel.AddChild(dueDayLabel);

            exerciseDockPanel.AddChild(_dueDayLabel);

            otherGrid.AddElement(exerciseDockPanel, 0, 0, columnspan: 3);
            #endregion
            #region 1行
            Label callLabel = new Label() { Content = "认购 (C)", HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center };
            callLabel.SetForegroundKey(BrushKeys.C1);
            callLabel.SetBackgroundKey(BrushKeys.Red2);
            // Call header over the left column, in the red theme brush.
            otherGrid.AddElement(callLabel, 0, 1);

            // The grid type is set as a fixed-width strike column by the caller, not by
            // CreatOptionSecurityGrid.
            gridCallOptions = CreatOptionSecurityGrid(WidgetGroupType.BottomLeft);
            (gridCallOptions as IFunctionSettable).hevo_func = hevo_function.QuoteSecurityGridForOption1;//左侧
            (gridCallOptions as IBlockSettable).block = Blocks.local_securities;
            //左侧选项grid1，左右选项列表同时滚动
            (gridCallOptions as IScollToSpecifyIndex).VScrollValueChanged += value =>
            {
                (gridPutOptions as IScollToSpecifyIndex).SetScrollToSpecifyIndex(value);
            };
            (gridCallOptions as IScollToSpecifyIndex).VScrollValueChanged += value =>
            {
                (gridExercisePrice as IScollToSpecifyIndex).SetScrollToSpecifyIndex(value);
            };
            //左侧选项grid1，左右选项列表同时滚动
            (gridCallOptions as IScollToSpecifyIndex).OptionHScrollMoved += value =>
            {
                (gridPutOptions as IScollToSpecifyIndex).OptionMoveHScroll(value);
            };

            (gridCallOptions as IChangeCodeNotify).SendProcessMessage += FutureOrderHelper.SendFutureProcessStrMessage;

            // Call grid fills the left column of the star row.
            otherGrid.AddElement(gridCallOptions, 0, 2);

            Label middle = new Label();
            middle.SetBackgroundKey(BrushKeys.F3);
            middle.SetBorderBrushKey(BrushKeys.F3);
            // The label above the strike column is empty and only carries the F3 theme fill.
            otherGrid.AddElement(middle, 1, 1);

            gridExercisePrice = CreatOptionSecurityGrid(WidgetGroupType.BottomLeft);
            // The default order passed to the strike grid depends on the saved flag, using the
            // same mapping FillGridData applies to the call and put grids.
            if (_isSortAscending)
            {
                (gridExercisePrice as IBoardTypeSettable).SetDefaultFields(QuoteFields.exerciseprice, SortOrder.Descending);
            }
            else
            {
                (gridExercisePrice as IBoardTypeSettable).SetDefaultFields(QuoteFields.exerciseprice, SortOrder.ToggleDescending);
            }
            (gridExercisePrice as IFunctionSettable).hevo_func = hevo_function.QuoteSecurityGridForOption3;//中间
            (gridExercisePrice as IBlockSettable).block = Blocks.local_securities;
            (gridExercisePrice as IDiyWidget).IsDiyWidget = true;
            //中间选项grid3，左右选项列表同时滚动
            (gridExercisePrice as IScollToSpecifyIndex).VScrollValueChanged += value =>
            {
                (gridCallOptions as IScollToSpecifyIndex).SetScrollToSpecifyIndex(value);
            };
            (gridExercisePrice as IScollToSpecifyIndex).VScrollValueChanged += value =>
            {
                (gridPutOptions as IScollToSpecifyIndex).SetScrollToSpecifyIndex(value);
            };

            (gridExercisePrice as ISecuritySortedAble).SecurityGridSortingEventhandler += OptionPage_SecurityGridSortingEventhandler;
            // Strike column in the middle; it is sorted by the exerciseprice field from the local
            // data that FillGridData sets.
            otherGrid.AddElement(gridExercisePrice, 1, 2);
            #endregion
            #region 第二行
            DockPanel putDockPanel = new DockPanel();
            Label putLabel = new Label() { Content = "认沽 (P)", VerticalAlignment = VerticalAlignment.Center, HorizontalContentAlignment = HorizontalAlignment.Center };
            putLabel.SetForegroundKey(BrushKeys.C1);
            putDockPanel.SetBackgroundKey(BrushKeys.Green2);
            putDockPanel.AddChild(putLabel);
            // Put header over the right column, in the green theme brush.
            otherGrid.AddElement(putDockPanel, 2, 1);

            gridPutOptions = CreatOptionSecurityGrid(WidgetGroupType.BottomLeft);
            (gridPutOptions as IFunctionSettable).hevo_func = hevo_function.QuoteSecurityGridForOption2;//右侧
            (gridPutOptions as IBlockSettable).block = Blocks.local_securities;
            (gridPutOptions as IScollToSpecifyIndex).VScrollValueChanged += value =>
            {
                (gridCallOptions as IScollToSpecifyIndex).SetScrollToSpecifyIndex(value);
            };
            (gridPutOptions as IScollToSpecifyIndex).VScrollValueChanged += value =>
            {
                (gridExercisePrice as IScollToSpecifyIndex).SetScrollToSpecifyIndex(value);
            };
            //右侧选项grid2，左右选项列表同时滚动
            (gridPutOptions as IScollToSpecifyIndex).OptionHScrollMoved += value =>
            {
                (gridCallOptions as IScollToSpecifyIndex).OptionMoveHScroll(value);
            };

            (gridPutOptions as IChangeCodeNotify).SendProcessMessage += FutureOrderHelper.SendFutureProcessStrMessage;

            // Put grid fills the right column of the star row.
            otherGrid.AddElement(gridPutOptions, 2, 2);
            #endregion
            #endregion
            
            // Wraps the layout in the module group control that the constructor makes this
            // Border's child.
            mainGroup = new ModuleGroupContentControl(Maingrid);

            // After every resize, the call and put grids are pushed back to their end positions,
            // the same way Timer_Tick does after load.
            SizeChanged += (sender, e) =>
            {
                (gridCallOptions as IScollToSpecifyIndex).MoveHScrollToEnd(false);
                (gridPutOptions as IScollToSpecifyIndex).MoveHScrollToEnd(true);
            };
        }
        #endregion

        #region 刷新页面
        /// <summary>
        /// Full reload: clears the grids and every per-underlying strike cache, fetches the option
        /// kinds again, and rebuilds the exchange picker. Any later underlying selection then
        /// fetches fresh data.
        /// </summary>
        private async Task RefreshPage()
        {
            ClearData();

            _etfPutExercisePriceDic.Clear();
            _etfCallExercisePriceDic.Clear();
            _etfExpireDayDic.Clear();
            _callExercisePriceDic.Clear();
            _putExercisePriceDic.Clear();

            // Fills _allOptionKinds; once it is non-empty, later show events skip this reload.
            _allOptionKinds = await OptionKindClass.Getinstance().GetOptionKindList();
            InitExchange();
        }
        #endregion

        #region 交易退的市场刷新
        private void InitExchange()
        {            
            // Passes the exchange-to-market table and the kind list to the picker; the two null
            // arguments leave nothing preselected.
            _exchangeTitle.InitOptionInfo(_marketKindDic, _allOptionKinds, null, null);
        }
        #endregion

        #region 报价表创建
        /// <summary>
        /// Creates one option-list widget placed in the layout's cast group. The caller sets its
        /// final hevo_func afterwards, overwriting the one assigned here.
        /// </summary>
        private Widget CreatOptionSecurityGrid(WidgetGroupType groupType)
        {
            var option_security_grid = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid);
            (option_security_grid as IFunctionSettable).hevo_func = hevo_function.QuotePageChangeCode;
            option_security_grid.CastGroup = WidgetGroups.InLayout;
            option_security_grid.CastGroupType = groupType;
            (option_security_grid as IFunctionSettable).hevo_func = hevo_function.FuturePageChangeStockCode;
            (option_security_grid as FrameworkElement).Name = "期权";
            return option_security_grid;
        }

        /// <summary>
        /// Creates the underlying widget and wraps it in a themed border with a one-pixel edge.
        /// </summary>
        private Border CreatFutSecurityGrid(out Widget security_grid, String brushkey, Thickness thickness, WidgetGroupType groupType)
        {
            var other_market_grid = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid);
            other_market_grid.CastGroup = WidgetGroups.InLayout;
            other_market_grid.CastGroupType = groupType;
            (other_market_grid as IFunctionSettable).hevo_func = hevo_function.FuturePageChangeStockCode;

            (other_market_grid as FrameworkElement).Name = "期权标的";

            var border = new Border()
            {
                BorderThickness = thickness
            };
            border.SetBorderBrushKey(brushkey);
            border.BorderThickness = new Thickness(1);
            border.Child = other_market_grid;

            security_grid = other_market_grid;


            return border;
        }

        /// <summary>
        /// The border has no left edge, so it joins the underlying grid's border above without
        /// doubling the line.
        /// </summary>
        private Border MakeTrendChart()
        {
            var border = new Border()
            {
                BorderThickness = new Thickness(0, 1, 1, 1)
            };
            border.SetBorderBrushKey(BrushKeys.L1);
            // Builds the mini trend chart with latest, change, change percent, volume, high, low,
            // amount and other-info readouts.
            var trendChart = FuturesPageHelper.MakeMiniTrendChart(new List<Drawing.Abstraction.Interface.ComponentType>()
                {
                    Drawing.Abstraction.Interface.ComponentType.LATEST,
                    Drawing.Abstraction.Interface.ComponentType.OTHER_INFO,
                    Drawing.Abstraction.Interface.ComponentType.CHANGE_DIFF_PERCENT,
                    Drawing.Abstraction.Interface.ComponentType.CHANGE_DIFF,
                    Drawing.Abstraction.Interface.ComponentType.VOLUME,
                    Drawing.Abstraction.Interface.ComponentType.HIGH,
                    Drawing.Abstraction.Interface.ComponentType.AMOUNT,
                    Drawing.Abstraction.Interface.ComponentType.LOW
                }, _ownerWindow);
            border.Child = trendChart;
            return border;
        }
        #endregion

        #region 选择标的时初始化合约到期日
        //初始化期权下拉列表数据
        private void InitcmdExpireData(Security selectSecurity)
        {
            // Cleared even when returning early, so a futures kind never shows a stale expiry.
            cmbExpire.Items.Clear();
            if (_selectOption == null)
                return;

            //填充期权日期下拉列表,ETF期权包括N个行权日期，股指，期货期权包括当月，次月，当季，下季期权行权日（暂时按从近到远排列）
            if (_selectOption.isfuture != "1" && _etfExpireDayDic.ContainsKey(selectSecurity))
            {
                // The flag makes CmbExpire_SelectionChanged skip the FillGridData that
                // SelectedIndex = 0 would trigger; the callers call FillGridData themselves.
                _isInitingcmdExpireData = true;
                foreach (var day in _etfExpireDayDic[selectSecurity])
                {
                    cmbExpire.Items.Add(day);
                }
                // The list is sorted in ClassifySecurity, so index 0 is the first label in string
                // order.
                cmbExpire.SelectedIndex = 0;
                _isInitingcmdExpireData = false;
            }
        }
        #endregion

        #region 选择标的时数据清空
        //选择期权时数据清空
        void ClearData()
        {
            PushStop();
            _lastPrice = -1;
            // Callers that set a new underlying must do so after this call, since it resets
            // _selectSecurity.
            _selectSecurity = Security.BadSecurity;
            securyNameLable.Content = "";
            // An empty strike list makes DoSubScribeReply return at once until FillGridData fills
            // it again.
            _currentCodeExeList.Clear();            

            cmbExpire.Items.Clear();

            (gridExercisePrice as ILocalSecuritiesSettable).local_securities = new List<Security>();
            (gridCallOptions as ILocalSecuritiesSettable).local_securities = new List<Security>();
            (gridPutOptions as ILocalSecuritiesSettable).local_securities = new List<Security>();
        }
        #endregion

        #region 期权分组分类
        /// <summary>
        /// 期权分组分类
        /// </summary>
        /// <param name="selectSecurity">选择的标的</param>
        /// <param name="securies">相关联期权集合</param>
        /// <returns></returns>
        private async Task ClassifySecurity(Security selectSecurity,List<Security> securies)
        {
            // No linked options means nothing is cached, so every selection of this underlying
            // fetches again.
            if (securies == null || securies.Count == 0)
                return;

            Dictionary<string, Dictionary<Security, double>> etfCallExePriceDic = new Dictionary<string, Dictionary<Security, double>>();
            Dictionary<string, Dictionary<Security, double>> etfPutExePriceDic = new Dictionary<string, Dictionary<Security, double>>();
            List<string> expireDayList = new List<string>();
            Dictionary<Security, double> callExePriceDic = new Dictionary<Security, double>();
            Dictionary<Security, double> putExePriceDic = new Dictionary<Security, double>();
            
            // One realtime request covers all options, with the code, info, exercise and expire
            // days, call/put flag and strike fields.
            var response = await NewProtocol.DataCenter.RequestRealtimeV2(securities: securies, fields: _optionFieldsList);
            var reply = new RealtimeReplyData(response);
            response.Reset();
            foreach (var sec in securies)
            {
                if (reply.data.ContainsKey(sec))
                {
                    // Options missing from the reply are skipped silently.
                    var data = reply.data[sec];
                    //行权价为空，不添加到字典中
                    if (!data.Keys.Contains(QuoteFields.option_callput_flag) || !data.Keys.Contains(QuoteFields.option_exercise_price))
                        continue;

                    // If the kind is cleared during the await, the method returns and stores
                    // nothing, not even what was already classified.
                    if (_selectOption == null)
                        return;

                    //ETF
                    if (_selectOption.isfuture != "1")
                    {
                        // Index options need option_exercise_day and other ETF options need
                        // option_expire_day. A missing field ends the whole method (return, not
                        // continue), so nothing from this call is cached.
                        if (sec.Market.Equals(Markets.IndexOption) && !data.ContainsKey(QuoteFields.option_exercise_day)
                            || !sec.Market.Equals(Markets.IndexOption) && !data.ContainsKey(QuoteFields.option_expire_day))
                        {
                            return;
                        }

                        //上海证券交易、深圳证券交易、中证索引期权无行权月代码字段，且期权代码为上海/深圳标记加期权内码
                        if (sec.Market.IsOneOf(Markets.SHANGFOption, Markets.SHENFOption) && !data.ContainsKey(QuoteFields.option_info))
                        {
                            return;
                        }
                    }

                    //期权行权价为NaN跳过
                    double exderc = data[QuoteFields.option_exercise_price].ValueAsDouble();
                    // NaN strikes are skipped, so such an option appears in no grid.
                    if(double.IsNaN(exderc))
                    {
                        continue;
                    }

                    // Only "C" counts as a call; any other flag value, including empty, is filed
                    // as a put.
                    if (data[QuoteFields.option_callput_flag].ValueAsString().Equals("C"))
                    {
                        if (!callExePriceDic.ContainsKey(sec))
                            callExePriceDic.Add(sec, exderc);
                    }
                    else
                    {
                        if (!putExePriceDic.ContainsKey(sec))
                            putExePriceDic.Add(sec, exderc);
                    }

                    //记录期权对应的行权日
                    string exeday = string.Empty;
                    // ETF options take their date from the expire day, except index options, which
                    // use the exercise day; futures options always use the exercise day.
                    if(_selectOption.isfuture != "1")
                    {
                        exeday = sec.Market.Equals(Markets.IndexOption) ? data[QuoteFields.option_exercise_day].ValueAsString() : data[QuoteFields.option_expire_day].ValueAsString();
                    }
                    else
                    {
                        exeday = data[QuoteFields.option_exercise_day].ValueAsString();
                    }

                    // Shared across underlyings and not cleared by RefreshPage, so a code seen
                    // again simply gets its date overwritten.
                    if (_optionExpireDayDic.ContainsKey(sec))
                    {
                        _optionExpireDayDic[sec] = exeday;
                    }
                    else
                    {
                        _optionExpireDayDic.Add(sec, exeday);
                    }
                    
                    //ETF期权
                    if (_selectOption.isfuture != "1")
                    {
                        DateTime expireDay = DateTime.Today;
                        // Expects yyyyMMdd. On a parse failure TryParseExact sets expireDay to
                        // DateTime.MinValue, not Today, so the day count becomes a large negative
                        // number.
                        DateTime.TryParseExact(exeday, "yyyyMMdd", null, DateTimeStyles.None, out expireDay);
                        if (sec.Market.IsOneOf(Markets.SHANGFOption, Markets.SHENFOption))
                        {
                            //上证50、深证100还是简称->上50500购5月
                            string title = data[QuoteFields.option_info].ValueAsString();
                            // Long titles give their label from characters 7–10 and 11 of
                            // option_info. Otherwise the label is the yyMM part of the date plus "
                            // M"; for example "20240626" gives "2406 M (N天）", where N counts days
                            // from today.
                            if ((title.Length > 11) || (title.Length <= 11 && exeday.Length >= 6))
                            {
                                // The days-left suffix is part of the key, so all options sharing
                                // an expiry date share one label.
                                exeday = (title.Length > 11 ? title.Substring(7, 4) + " " + title.Substring(11, 1) : exeday.Substring(2, 4) + " M") + " (" + expireDay.Subtract(DateTime.Today).Days.ToString() + "天）";
                            }
                        }
                        else if (sec.Market.IsOneOf(Markets.IndexOption))
                        {
                            //中证1000还是简称 中证1000 1709月
                            if (exeday.Length >= 6)
                            {
                                // Index labels are the kind's link name followed by yyMM and the
                                // days left, e.g. linkname + "2406 (N天）".
                                exeday = _selectOption.linkname + exeday.Substring(2, 4) + " (" + expireDay.Subtract(DateTime.Today).Days.ToString() + "天）";
                            }
                        }

                        // Each distinct label is recorded once; these labels become the expiry
                        // picker's items.
                        if (!expireDayList.Contains(exeday))
                            expireDayList.Add(exeday);

                        //将符合时间段的期权代码和行权价放入字典集合里
                        if (data[QuoteFields.option_callput_flag].ValueAsString().Equals("C"))
                        {
                            //将到期日相同的认购期权放到一起
                            if (etfCallExePriceDic.ContainsKey(exeday))
                            {
                                //同一期权代码只添加一次
                                if (!etfCallExePriceDic[exeday].ContainsKey(sec))
                                    etfCallExePriceDic[exeday].Add(sec, exderc);
                            }
                            else
                            {
                                etfCallExePriceDic.Add(exeday, new Dictionary<Security, double>() { { sec, exderc } });
                            }
                        }
                        else
                        {
                            //将到期日相同的认沽期权放到一起
                            if (etfPutExePriceDic.ContainsKey(exeday))
                            {
                                //同一期权代码只添加一次
                                if (!etfPutExePriceDic[exeday].ContainsKey(sec))
                                    etfPutExePriceDic[exeday].Add(sec, exderc);
                            }
                            else
                            {
                                etfPutExePriceDic.Add(exeday, new Dictionary<Security, double>() { { sec, exderc } });
                            }
                        }
                    }
                }
            }

            if(expireDayList.Count > 0)
            {
                // Ordinary string ordering; because labels for one underlying share their prefix
                // form, the yyMM part largely decides the order.
                expireDayList = expireDayList.OrderBy(x => x).ToList();
                // Stored only when at least one label exists, so a futures underlying never gets
                // an entry.
                _etfExpireDayDic[selectSecurity] = expireDayList;
            }

            // Sorting and storing happen together; ClassifySecurity writes nothing to the strike
            // caches itself.
            SortExePriceData(selectSecurity, etfPutExePriceDic, etfCallExePriceDic, callExePriceDic, putExePriceDic);
        }
       
        /// <summary>
        /// 对获取到的行权价数据进行升序降序排序
        /// </summary>
        /// <param name="selectSecurity">选择的标的</param>
        private void SortExePriceData(Security selectSecurity ,Dictionary<string, Dictionary<Security, double>> etfPutExePriceDic, Dictionary<string, Dictionary<Security, double>> etfCallExePriceDic, 
                                      Dictionary<Security, double> callExePriceDic, Dictionary<Security, double> putExePriceDic)
        {
            // Nothing is stored under a null or bad key; this can happen when the sort handler
            // runs with no underlying selected.
            if (selectSecurity == null || selectSecurity == Security.BadSecurity)
                return;

            // Empty inputs are skipped, so an existing cache entry is kept, not overwritten with
            // nothing.
            if (etfPutExePriceDic!=null && etfPutExePriceDic.Count>0)
            {
                etfPutExePriceDic = SortEtfDic(etfPutExePriceDic); 
                _etfPutExercisePriceDic[selectSecurity] = etfPutExePriceDic;
            }

            if (etfCallExePriceDic!=null && etfCallExePriceDic.Count>0)
            {
                etfCallExePriceDic = SortEtfDic(etfCallExePriceDic);
                _etfCallExercisePriceDic[selectSecurity] = etfCallExePriceDic;
            }

            if (callExePriceDic != null && callExePriceDic.Count > 0)
            {
                //根据升序降序重新排序
                if (_isSortAscending)
                    callExePriceDic = callExePriceDic.OrderBy(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
                else
                    callExePriceDic = callExePriceDic.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);

                // For ETF kinds this flat map holds every expiry at once; SetBackgroundColor tints
                // from it.
                _callExercisePriceDic[selectSecurity] = callExePriceDic;
            }
            
            if (putExePriceDic != null && putExePriceDic.Count > 0)
            {
                //根据升序降序重新排序
                if (_isSortAscending)
                    putExePriceDic = putExePriceDic.OrderBy(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
                else
                    putExePriceDic = putExePriceDic.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);

                _putExercisePriceDic[selectSecurity] = putExePriceDic;
            }
        }


        #endregion

        #region 期权分组分类

        /// <summary>
        /// 排序ETF行权期期权列表
        /// </summary>
        /// <param name="etfDic"></param>
        /// <returns></returns>
        private Dictionary<string, Dictionary<Security, double>> SortEtfDic(Dictionary<string,Dictionary<Security, double>> etfDic)
        {
            Dictionary<string, Dictionary<Security, double>> exePriceDic = new Dictionary<string, Dictionary<Security, double>>();
            foreach (var item in etfDic)
            {
                Dictionary<Security, double> dataList = new Dictionary<Security, double>();
                if (_isSortAscending)
                    dataList = item.Value.OrderBy(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
                else
                    dataList = item.Value.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);

                // Indexer assignment, so keys are copied one to one and never duplicated.
                exePriceDic[item.Key] = dataList;
            }

            return exePriceDic;
        }

        /// <summary>
        /// 期权分组数据回填
        /// </summary>
        /// <param name="selectSecurity"></param>
        private void FillGridData(Security selectSecurity)
        {
            // Starts hidden and is shown only when the first call's expiry is known.
            _dueDayLabel.Visibility = Visibility.Hidden;
            Dictionary<Security, double> exerciseSecutiryDic = new Dictionary<Security, double>();
            // Tints with the last known price before rows change; a -1 price, meaning unknown,
            // makes every call row green and every put row purple.
            SetBackgroundColor(_lastPrice, false);
            if (_selectOption == null)
                return;

            //ETF
            if (_selectOption.isfuture != "1")
            {
                // ETF chains cannot be shown until an expiry is selected, for example while
                // InitcmdExpireData is still filling the picker.
                if (cmbExpire.SelectedItem == null)
                    return;

                //当行取购取值不为空时 取认购行权价相关集合（购和沽行权价一样）
                if (!string.IsNullOrWhiteSpace(cmbExpire.SelectedItem.ToString()))
                {
                    //判断行权价格
                    if (_etfCallExercisePriceDic.ContainsKey(selectSecurity) && _etfCallExercisePriceDic[selectSecurity].ContainsKey(cmbExpire.SelectedItem.ToString()))
                    {
                        // The strike column is built from the call side, so the strike rows line
                        // up with the call grid, which is given the same securities in the same
                        // order.
                        if (_etfCallExercisePriceDic.ContainsKey(selectSecurity) && _etfCallExercisePriceDic[selectSecurity].ContainsKey(cmbExpire.SelectedItem.ToString()))
                        {
                            var exerciseDic = _etfCallExercisePriceDic[selectSecurity][cmbExpire.SelectedItem.ToString()];
                            var exercseData = InitExerciseData(exerciseDic);
                            (gridExercisePrice as ILocalDataSettable).LocalData = exercseData;
                            //记录认购行权价集合
                            exerciseSecutiryDic = _etfCallExercisePriceDic[selectSecurity][cmbExpire.SelectedItem.ToString()];
                        }

                        (gridExercisePrice as ILocalSecuritiesSettable).local_securities = _etfCallExercisePriceDic[selectSecurity][cmbExpire.SelectedItem.ToString()].Keys.ToList();
                        (gridCallOptions as ILocalSecuritiesSettable).local_securities = _etfCallExercisePriceDic[selectSecurity][cmbExpire.SelectedItem.ToString()].Keys.ToList();
                    }

                    //填充认沽期权
                    if (_etfPutExercisePriceDic.ContainsKey(selectSecurity) && _etfPutExercisePriceDic[selectSecurity].ContainsKey(cmbExpire.SelectedItem.ToString()))
                    {
                        (gridPutOptions as ILocalSecuritiesSettable).local_securities = _etfPutExercisePriceDic[selectSecurity][cmbExpire.SelectedItem.ToString()].Keys.ToList();
                    }
                }
            }
            //期权&期货
            else
            {
                // Futures kinds show every call and put of the underlying with no expiry filter.
                if(_callExercisePriceDic.ContainsKey(selectSecurity))
                {
                    var exerciseDic = _callExercisePriceDic[selectSecurity];
                    var exercseData = InitExerciseData(exerciseDic);
                    (gridExercisePrice as ILocalDataSettable).LocalData = exercseData;
                    (gridExercisePrice as ILocalSecuritiesSettable).local_securities = _callExercisePriceDic[selectSecurity].Keys.ToList();
                    (gridCallOptions as ILocalSecuritiesSettable).local_securities = _callExercisePriceDic[selectSecurity].Keys.ToList();
                    //获取认购期权代码集合
                    exerciseSecutiryDic = _callExercisePriceDic[selectSecurity];
                }

                if (_putExercisePriceDic.ContainsKey(selectSecurity))
                {
                    (gridPutOptions as ILocalSecuritiesSettable).local_securities = _putExercisePriceDic[selectSecurity].Keys.ToList();
                }
            }

            (gridCallOptions as ISecuritySortedAble).SetSortOrderType(_isSortAscending ? SortOrder.Descending : SortOrder.ToggleDescending);
            (gridPutOptions as ISecuritySortedAble).SetSortOrderType(_isSortAscending ? SortOrder.Descending : SortOrder.ToggleDescending);

            // Only call strikes feed the price-band logic; a chain with puts but no calls leaves
            // _currentCodeExeList empty, so push tinting stays off.
            if (exerciseSecutiryDic.Count > 0)
            {
                //获取当前行权价对应期权显示
                _currentCodeExeList = exerciseSecutiryDic.Values.ToList().OrderBy(x => x).ToList();
                //根据首个期权显示到期剩余天数
                Security selSec = exerciseSecutiryDic.First().Key;
                if (_optionExpireDayDic.ContainsKey(selSec))
                {
                    string exeday = _optionExpireDayDic[selSec];
                    DateTime expireDay = DateTime.Today;
                    // A stored date that fails to parse becomes DateTime.MinValue, which shows as
                    // a large negative day count.
                    DateTime.TryParseExact(exeday, "yyyyMMdd", null, DateTimeStyles.None, out expireDay);
                    _dueDayLabel.Content = string.Format("（到期日剩余{0}天）", expireDay.Subtract(DateTime.Today).Days);
                    _dueDayLabel.Visibility = Visibility.Visible;
                }
                else
                {
                    _dueDayLabel.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 初始化显示区行权
        /// </summary>
        /// <param name="exerciseList"></param>
        /// <returns></returns>
        private Dictionary<Security, Dictionary<Field, object>> InitExerciseData(Dictionary<Security, double> exerciseList)
        {
            Dictionary<Security, Dictionary<Field, object>> contentData = new Dictionary<Security, Dictionary<Field, object>>();
            foreach (var exericise in exerciseList)
            {
                Dictionary<Field, object> row = new Dictionary<Field, object>();
                row.Add(QuoteFields.exerciseprice, exericise.Value);
                contentData.Add(exericise.Key, row);
            }
            return contentData;
        }
        #endregion

        #region 推送
        /// <summary>
        /// Subscribes to name and latest price for the current underlying and keeps the job so
        /// PushStop can end it.
        /// </summary>
        void Subscribe()
        {
            var push = NewProtocol.DataCenter.SubscribeRealtimeV2(securities: _selectSecurity, fields: _subScribeFields);
            push.Pushed += DoSubScribeReply;
            _pushJobs.Add(push);
        }

        /// <summary>
        /// Unhooks the handler before stopping, so late pushes from a stopped job are not
        /// processed; the list is then emptied, which lets the visibility handler see that nothing
        /// is subscribed.
        /// </summary>
        void PushStop()
        {
            foreach (var job in _pushJobs)
            {
                job.Pushed -= DoSubScribeReply;
            }
            _pushJobs.Stop();
            _pushJobs.Clear();
        }

        /// <summary>
        /// Recolors the chain only when the price moves into a different strike band, so most ticks
        /// cost a lookup and no UI work. Pushes for other securities, or ones without a latest
        /// price, are ignored.
        /// </summary>
        void DoSubScribeReply(DataPushJob push_job, DataResponse rsp_v2)
        {
            // No strikes means there are no bands to compare, for example before FillGridData or
            // after ClearData.
            if (_currentCodeExeList.Count == 0)
                return;

            if (!(rsp_v2 as DataResponseV2).AsPushChanged().ContainsKey(_selectSecurity))
                return;

            var reply = new GenericSubscribePushData(rsp_v2 as DataResponseV2, _subScribeFields);
            var data = reply.FindDataBySecurity(_selectSecurity);
            if (data == null || !data.ContainsKey(QuoteFields.latest))
                return;

            double currentPrice = data[QuoteFields.latest].ValueAsDouble();
            // Band check, for strikes [2.5, 2.6, 2.7]: a last price of 2.55 gives "2.5,2.6" and a
            // new price of 2.65 gives "2.6,2.7", so the rows recolor; a move from 2.55 to 2.58
            // keeps "2.5,2.6" and does not.
            if (_lastPrice != currentPrice)
            {
                string oldPrice = string.Empty;
                string curPrice = string.Empty;
                // Pairs adjacent strikes, so a single strike gives no pairs and never triggers a
                // recolor; prices below the lowest or above the highest strike give an empty band.
                for (int i = 0; i < _currentCodeExeList.Count - 1; i++)
                {
                    //之前上一次价格
                    if (_lastPrice == _currentCodeExeList[i])
                    {
                        oldPrice = _currentCodeExeList[i].ToString();
                    }
                    else if (_lastPrice == _currentCodeExeList[i + 1])
                    {
                        oldPrice = _currentCodeExeList[i + 1].ToString();
                    }
                    else if (_lastPrice > _currentCodeExeList[i] && _lastPrice < _currentCodeExeList[i + 1])
                    {
                        oldPrice = _currentCodeExeList[i].ToString() + "," + _currentCodeExeList[i + 1].ToString();
                    }
                    //当前行权价
                    if (currentPrice == _currentCodeExeList[i])
                    {
                        curPrice = _currentCodeExeList[i].ToString();
                    }
                    else if (currentPrice == _currentCodeExeList[i + 1])
                    {
                        curPrice = _currentCodeExeList[i + 1].ToString();
                    }
                    else if (currentPrice > _currentCodeExeList[i] && currentPrice < _currentCodeExeList[i + 1])
                    {
                        curPrice = _currentCodeExeList[i].ToString() + "," + _currentCodeExeList[i + 1].ToString();
                    }
                }
                //处于行权价区间变化
                _lastPrice = currentPrice;
                //价格所处行权价区间变化时，在UI线程更新背景色
                if (!curPrice.Equals(oldPrice))
                {
                    // Invoke blocks the pushing thread until the UI thread has applied the colors.
                    Application.Current.Dispatcher.Invoke(SetBackgroundColorAction, currentPrice, true);
                }
            }
        }
        #endregion

        /// <summary>
        /// Tints each call and put row by comparing the price with its strike. A call is Purple2
        /// when the price is above its strike, Green2 when below, and clear when equal; puts are
        /// tinted the other way round. For example, at a price of 2.65 a 2.6 call is Purple2 and a
        /// 2.6 put is Green2.
        /// </summary>
        private void SetBackgroundColor(double lastPrice, bool refreshNow)
        {
            //设置认购背景色
            Dictionary<Security, System.Windows.Media.Color> colorDic = new Dictionary<Security, System.Windows.Media.Color>();
            Dictionary<Security, System.Windows.Media.Color> colorDicPut = new Dictionary<Security, System.Windows.Media.Color>();
            // Uses the flat call map, which for ETF kinds covers every expiry; entries for codes
            // not shown in the grid are included too.
            if(_callExercisePriceDic.ContainsKey(_selectSecurity))
            {
                foreach (var callPrice in _callExercisePriceDic[_selectSecurity])
                {
                    if (lastPrice > callPrice.Value)
                    {
                        colorDic[callPrice.Key] = Hevo.UI.Theme.SolidColorBrushes[Hevo.UI.BrushKeys.Purple2].Color;
                    }
                    else if (lastPrice < callPrice.Value)
                    {
                        colorDic[callPrice.Key] = Hevo.UI.Theme.SolidColorBrushes[Hevo.UI.BrushKeys.Green2].Color;
                    }
                    else
                    {
                        colorDic[callPrice.Key] = Colors.Transparent;
                    }
                }

                (gridCallOptions as IGridConf).SetBackgroundColor(colorDic, refreshNow);
            }

            //设置认沽背景色
            if(_putExercisePriceDic.ContainsKey(_selectSecurity))
            {
                foreach (var putPrice in _putExercisePriceDic[_selectSecurity])
                {
                    if (lastPrice < putPrice.Value)
                    {
                        colorDicPut[putPrice.Key] = Hevo.UI.Theme.SolidColorBrushes[Hevo.UI.BrushKeys.Purple2].Color;
                    }
                    else if (lastPrice > putPrice.Value)
                    {
                        colorDicPut[putPrice.Key] = Hevo.UI.Theme.SolidColorBrushes[Hevo.UI.BrushKeys.Green2].Color;
                    }
                    else
                    {
                        colorDicPut[putPrice.Key] = Colors.Transparent;
                    }
                }

                (gridPutOptions as IGridConf).SetBackgroundColor(colorDicPut, refreshNow);
            }
        }

        #region 变色
        /// <summary>
        /// Repaints only once the control is loaded; on first load it does nothing unless the theme
        /// changed after construction.
        /// </summary>
        public void OnThemeColorLoaded(object obj, EventArgs e)
        {
            if (!this.IsLoaded)
                return;

            HandleThemeColorChanged();
        }

        public void HandleThemeColorChanged()
        {
            // Only a real theme change repaints, since the purple and green colors are read from
            // the current theme's brushes.
            if (ColorProfileName != ResourcesManager.Current.ThemeName)
            {
                try
                {
                    // Repaints immediately with the last known price so the tints use the new
                    // theme's colors.
                    SetBackgroundColor(_lastPrice, true);
                }
                catch(Exception ex)
                {
                    APMLogger.AddQuoteExceptionAndLocal(ex, "OptionPage.HandleThemeColorChanged", ex.ToString() ?? "");
                }

                // Updated even if repainting threw, so a failing repaint is not retried for the
                // same theme.
                ColorProfileName = ResourcesManager.Current.ThemeName;
            }
        }
        #endregion

        #region 市场时间改变
        /// <summary>
        /// Handles market update notices. If the notice names a market listed on this page and at
        /// least an hour has passed since the last reload, it downloads the stock-link table and
        /// option kinds again and then rebuilds the page.
        /// </summary>
        public async void MarketChanged(string market)
        {
            //判断是否收到的消息含市场信息
            if (market.Length != 2)
                return;

            //判断是否本界面可选市场，只判断断交易所发送的交易退市场，与基础市场无关
            bool isListedMarket = false;
             // A market matches when its string form contains the identifier starting at index 1,
             // and any one match in any exchange entry is enough.
             foreach (var item in _marketKindDic)
            {
                if (item.Value.Any(m => m.ToString().IndexOf(market) == 1))
                {
                    isListedMarket = true;
                    break;
                }
            }
            if (!isListedMarket)
                return;

            //判断两次变化是否相差1小时，避免重复下载
            var nowTime = DateTime.Now;
            var timeSpan = nowTime.Subtract(_lastMarketChangedTime);
            // Whole hours only: a gap of 59 minutes counts as 0 hours and is skipped, while 1 hour
            // 5 minutes passes.
            if (timeSpan.Days * 24 + timeSpan.Hours < 1)
            {
                return;
            }
            // The time is recorded before the downloads, so a second notice during a slow reload
            // is still throttled.
            _lastMarketChangedTime= nowTime;

            //重新下载
            if (isListedMarket)
            {
                //Stocklink
                await Hevo.Sdk.StockLinkClass.instance.RequestStockLink();

                //shEtfOption
                await OptionKindClass.Getinstance().ReInitOptionKind();

                //刷新界面
                await RefreshPage();
            }
        }
        #endregion
    }
}
