/*
 * Shows a grid of linked quote charts for one list of securities, with a toolbar above the grid,
 * and keeps its settings in a configuration folder tied to the owner window. The list comes from
 * one source at a time: a list saved in the config, favorites, a local block, a system block, a
 * market category, foreign futures or custom arbitrage contracts. The owner window's
 * LastSecuritiesChanged event chooses the source, and DoSubscribe listens only to that source so
 * the charts stay current. The page sits between its two children: toolbar notifications become
 * chart-group calls, and chart-group notifications update toolbar state. Settings are read in the
 * constructor and written back when the source changes and in Dispose.
 */
using Flight.Base;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.CompositeControl;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.Internals;
using Hevo.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ths.Sdk;
using Product.FuturePro.ExpandChartGroup;
using PeriodHelper = Hevo.Sdk.Helpers;
using Hevo.Sdk.ModuleModel;
using Hevo.Util;

namespace Product.FuturePro
{
    /// <summary>
    /// 自选股窗口
    /// </summary>
    public class MultiStockPage : Border,IPreviewloaded, IMultipleContractLoaded,IHotKeyboardGlobal, IDisposable
    {
        #region private field

        #region 新方法Hotkeymanager

        /// <summary>
        /// Stays true until the first IsVisibleChanged has been handled. While it is true, a
        /// visibility change loads securities from the saved source config, SetSecurities only
        /// replaces the full list when the current security is not in it, and period notifications
        /// from the chart group are ignored.
        /// </summary>
        public bool IsFirstInitLayout { get; set; } = true;

        #endregion

        /// <summary>
        /// Selects where the chart list comes from; None means the list stored in the config under
        /// "Securities". Most Update* methods check this value and do nothing for any other source
        /// type.
        /// </summary>
        private MultiStockSourceType _sourceType = MultiStockSourceType.None;
        /// <summary>
        /// Meaning depends on the source type: an int block id for local and system blocks, a
        /// Market string for futures categories, and for favorites a key compared with
        /// LastSecuritiesArgs.FuturesSelf to choose futures favorites or the other favorites.
        /// </summary>
        private string _sourceKey = string.Empty;
        /// <summary>
        /// Sort field and order are passed to every server-side sorted request. Each
        /// LastSecuritiesChanged event replaces both.
        /// </summary>
        private Field _sortField = QuoteFields.full_code;
        /// <summary>
        /// Holds the default enum value until the first LastSecuritiesChanged event sets it.
        /// </summary>
        private SortOrder _sortOrder;
        /// <summary>
        /// The owner window supplies the config directory id, the keyboard command binding, the
        /// trend-average migration marker, and the layout and source events.
        /// </summary>
        private readonly LayoutWindow _ownerWindow;
        /// <summary>
        /// 未订阅排序前的品种列表
        /// </summary>
        private List<Security> _securities = new List<Security>();
        /// <summary>
        /// 多图个股联动配置类
        /// </summary>
        private MultiStockConfig _configManage = new MultiStockConfig();
        /// <summary>
        /// The page's only child. The toolbar and the chart group are both docked Top in that
        /// order, so the toolbar sits above the charts.
        /// </summary>
        private DockPanel _dpMain = new DockPanel();
        /// <summary>
        /// Toolbar. It raises NotifyEventHandler for user actions and is told about period, paging
        /// and display-state changes.
        /// </summary>
        private MultiStockPageBar _multiStockPageBar;
        /// <summary>
        /// Declared as Widget but built as MultiStockContentCtl. Each use casts it to
        /// IMultiStockChartGroup, MultiStockContentCtl or IChangeCodeNotify.
        /// </summary>
        private Widget _multiStockChartGroup;
        #endregion

        #region public Property
        /// <summary>
        /// The constructor adds PreviewKeyDownHandler here. That handler reacts only to the up and
        /// down arrow hotkeys.
        /// </summary>
        public Action<HotkeyEnum, object, KeyEventArgs> PreviewKeyDownAction { get; set; }
        /// <summary>
        /// The constructor adds KeyDownHandler here. That handler reacts to the A key and to the W,
        /// X, Y and Z layout keys.
        /// </summary>
        public Action<HotkeyEnum, object, KeyEventArgs> KeyDownAction { get; set; }
        /// <summary>
        /// Set by the first Loaded event whether or not the page is visible. After that,
        /// PreviewLoaded and MultipleContractLoaded no longer call BindEventHandler.
        /// </summary>
        public bool IsLoadedHandled { get; set; }
        #endregion

        #region 构造事件
        /// <summary>
        /// The order of steps matters. The config is wired and migrated before the children are
        /// built with it, handlers are attached next, and LoadConfig runs last so that both
        /// children exist to receive stored state.
        /// </summary>
        public MultiStockPage(LayoutWindow ownerWindow)
        {
            // Both dictionaries are merged into application-wide resources before any child
            // control is created. Every new page adds them again.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://Application:,,,/Product.FuturePro;component/FuturesDiyPage/Resource/FuturesDiyResourceDictionary.xaml") });
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://Application:,,,/Hevo.CompositeControl;component/FuturesDiy/Resource/FuturesDiyResourceDictionary.xaml") });

            _ownerWindow = ownerWindow;
            // Attached before any config value is read, so the defaults written by
            // InitSomeNodesValue are available whenever the config raises this handler.
            _configManage.InitSomeNodesValueHandle += InitSomeNodesValue;
            // Combining the project type with the window ID gives each window's page its own
            // stored settings.
            _configManage.ConfigDirectoryName = $"{ProjectType.FuturesPro}/{ownerWindow.ID}";
            // The owner window holds the same config object, so changes made through either side
            // are shared.
            _ownerWindow.MultiStockConfigInstance = _configManage;

            // Runs before the chart group and toolbar are constructed with the same config, so
            // they see the migrated indicator keys.
            ComptibleTrendAverage();

            Child = _dpMain;
            // Both children receive the same window and config instances.
            _multiStockChartGroup = new MultiStockContentCtl(_ownerWindow, _configManage);
            _multiStockPageBar = new MultiStockPageBar(_ownerWindow, _configManage);
            _dpMain.AddChild(_multiStockPageBar, Dock.Top);
            _dpMain.AddChild(_multiStockChartGroup, Dock.Top);

            // The command binding belongs to the owner window. OnChangeSelectedCode therefore
            // checks visibility before acting.
            ConsoleCommands.keyboard_elf_result_cast.GetCommandBinding(_ownerWindow).Executed += OnChangeSelectedCode;
            // The first visibility change loads securities from the saved source. Later changes
            // subscribe or unsubscribe.
            IsVisibleChanged += HandleIsVisibleChanged;
            Loaded += MultiStockPage_Loaded;

            // Hotkey routing: arrows change the period; letter keys toggle trend or set the grid
            // size.
            PreviewKeyDownAction += PreviewKeyDownHandler;
            KeyDownAction += KeyDownHandler;

            // Toolbar actions reach the chart group only through OnMultiPageBarNotifyEventHandler.
            _multiStockPageBar.NotifyEventHandler += OnMultiPageBarNotifyEventHandler;
            (_multiStockChartGroup as IMultiStockChartGroup).SelectorPopManage = _multiStockPageBar.IndicatorSelectorPopup;
            (_multiStockChartGroup as MultiStockContentCtl).NotifyHostEventHandler += OnMultiStockChartGroupNotifyEventHandler;
            // Pushes stored page name, layout, source, period and display flags into the toolbar
            // and chart group.
            LoadConfig();
        }
        #endregion

        #region Config设置
        /// <summary>
        /// Writes the default settings: a 2 x 2 grid with two column widths and two row heights of
        /// 1.0 each (one per column and row, so equal sizes), main indicator and rise/fall info
        /// shown, the page's candle indicators, MA and volume on candles, volume and average on
        /// trend charts, and futures favorites as the source.
        /// </summary>
        private void InitSomeNodesValue()
        {
            // Candle indicator keys come from IndicatorConfigManager for this page name and are
            // stored as JSON under CandleIndicatorKeys.
            var candleIndicatorKeys = IndicatorConfigManager.Instance.GetCandleIndicators(PageNames.MultiStockPage);
            _configManage.SetValue("PageName", "自选股");
            _configManage.SetValue("Layout", JsonParser.Instanse.Serialize(new[] { 2, 2 }));
            _configManage.SetValue("ShowMainIndicatorInfo", true.ToString());
            _configManage.SetValue("ShowRiseFallInfo", true.ToString());
            _configManage.SetValue("ColumnsWidth", JsonParser.Instanse.Serialize(new List<double>() { 1.0, 1.0 }));
            _configManage.SetValue("RowsHeight", JsonParser.Instanse.Serialize(new List<double>() { 1.0, 1.0 }));
            _configManage.SetValue("CandleIndicatorKeys", JsonParser.Instanse.Serialize(candleIndicatorKeys));
            _configManage.SetValue("CandleShowIndicatorKeys", JsonParser.Instanse.Serialize(new HashSet<string> { IndicatorIds.CandleMaIndicatorId, IndicatorIds.CandleVolumeIndicatorId }));
            _configManage.SetValue("TrendShowIndicatorKeys", JsonParser.Instanse.Serialize(new HashSet<string> { IndicatorIds.TrendVolumeIndicatorId, IndicatorIds.TrendAverageIndicatorId }));
            _configManage.SetValue("SecuritySourceType", JsonParser.Instanse.Serialize(MultiStockSourceType.EsSelfStock));
            _configManage.SetValue("SourceKey", LastSecuritiesArgs.FuturesSelf);
        }
        /// <summary>
        /// 多图个股联动-设置行情品种
        /// </summary>
        private void SetSecurities(List<Security> securities, Security currentSecurity)
        {
            // RemoveAll changes the caller's list in place. Callers that do not want their list
            // changed pass a copy.
            securities.RemoveAll(security => Security.IsNullOrBad(security));
            // Example: on first layout with current = Security.BadSecurity, the bad entry was just
            // removed, so Contains is false and only AllSecurities is set. After the first layout,
            // every call goes to SetLastSecurities.
            if (IsFirstInitLayout && !securities.Contains(currentSecurity))
            {
                (_multiStockChartGroup as IMultiStockChartGroup).AllSecurities = securities;
                return;
            }
            (_multiStockChartGroup as IMultiStockChartGroup).SetLastSecurities(securities, currentSecurity);

        }
        /// <summary>
        /// 多图个股联动-切换下一个周期
        /// </summary>
        private void ChangeToNextPeriod()
        {
            // Uses the toolbar's period as the guard, so the down arrow does nothing while the
            // trend chart is shown.
            if (_multiStockPageBar.GetPeriod() == Periods.trend)
                return;
            // findLastPeriod is set once the current period has been passed in the loop.
            // nextPeriod stays day if the current period is missing or no later entry is taken.
            var findLastPeriod = false;
            var nextPeriod = Periods.day;
            var showPeriods = PeriodHelper.GetShowPeriods();
            showPeriods = PeriodHelper.SortListPeriod(showPeriods);
            // Trend is always placed first and tick is removed, so the order starts with trend.
            if (showPeriods.IndexOf(Periods.trend) < 0)
            {
                showPeriods.Insert(0, Periods.trend);
            }

            if (showPeriods.Contains(Periods.tick))
            {
                showPeriods.Remove(Periods.tick);
            }

            //获取下个周期
            foreach (var item in showPeriods)
            {
                if (item != Periods.tick)
                {
                    // candle_financial is never taken as the next period; the flag stays set and
                    // the entry after it is used.
                    if (findLastPeriod && item != Periods.candle_financial)
                    {
                        nextPeriod = item;
                        findLastPeriod = false;
                        break;
                    }
                    else
                    {
                        if ((_multiStockChartGroup as IMultiStockChartGroup).GlobalPeriod == item)
                        {
                            findLastPeriod = true;
                        }
                    }
                }
            }
            // Example: with [trend, min1, min5, day, week] and current min5, the result is day.
            // With current week, the loop ends with the flag still set and the default day is
            // used. The toolbar and the chart group are set to the same value.
            _multiStockPageBar.SetPeriod(nextPeriod);
            (_multiStockChartGroup as IMultiStockChartGroup).GlobalPeriod = nextPeriod;
        }

        /// <summary>
        /// 多图个股联动-切换自上一个周期
        /// </summary>
        private void ChangeToPreviousPeriod()
        {
            // Unlike ChangeToNextPeriod, this guard reads the chart group's GlobalPeriod rather
            // than the toolbar's period.
            if ((_multiStockChartGroup as IMultiStockChartGroup).GlobalPeriod == Periods.trend)
                return;
            var findLastPeriod = false;
            var nextPeriod = Periods.day;
            var showPeriods = PeriodHelper.GetShowPeriods();
            showPeriods = PeriodHelper.SortListPeriod(showPeriods);
            if (showPeriods.IndexOf(Periods.trend) < 0)
            {
                showPeriods.Insert(0, Periods.trend);
            }
            if (showPeriods.Contains(Periods.tick))
            {
                showPeriods.Remove(Periods.tick);
            }

            // Starts as the last listed period, so stepping back from the first non-trend period
            // wraps around to the end.
            var lastPeriod = showPeriods.Last();
            //获取上一个周期
            foreach (var item in showPeriods)
            {
                if (item != Periods.tick)
                {
                    if (findLastPeriod && item != Periods.candle_financial)
                    {
                        nextPeriod = lastPeriod;
                        findLastPeriod = false;
                        break;
                    }
                    else
                    {
                        if ((_multiStockChartGroup as IMultiStockChartGroup).GlobalPeriod == item)
                        {
                            findLastPeriod = true;
                        }
                        else if (item != Periods.trend)
                        {
                            // Records the most recent non-trend entry seen before the current one;
                            // that entry becomes the result when the flag is later taken.
                            lastPeriod = item;
                        }
                    }
                }
            }

            // Reached when the current period is the final entry. lastPeriod then holds the entry
            // just before it.
            if (findLastPeriod)
            {
                nextPeriod = lastPeriod;
            }

            // Example: with [trend, min1, min5, day, week], current day gives min5, current min1
            // gives week (wrap), and current week gives day through the post-loop branch. If the
            // current period is not in the list, the result is day.
            _multiStockPageBar.SetPeriod(nextPeriod);
            (_multiStockChartGroup as IMultiStockChartGroup).GlobalPeriod = nextPeriod;
        }
        /// <summary>
        /// 多图个股联动-切换K线图指标选择
        /// </summary>
        private void SetCandleIndicator(EventArgs e, bool isMain, bool isSelected)
        {
            // Other event types are ignored. Trend periods and args without an indicator pack name
            // make no change.
            if (e is MutiStockPeriodChangeArgs args)
            {
                if (args.Period == Periods.trend || string.IsNullOrEmpty(args.IndicatorPackName))
                {
                    return;
                }

                // isMain selects main versus deputy indicator; isSelected adds or removes it by
                // IndicatorPackId.
                if (isMain)
                {
                    (_multiStockChartGroup as IMultiStockChartGroup).SetCandleMainIndicator(args.IndicatorPackId,
                        isSelected);
                }
                else
                {
                    (_multiStockChartGroup as IMultiStockChartGroup).SetCandleDeputyIndicator(args.IndicatorPackId,
                        isSelected);
                }
            }
        }
        /// <summary>
        /// 多图个股联动-切换分时图指标选择
        /// </summary>
        private void SetTrendIndicator(EventArgs e, bool isSelected)
        {
            if (e is MutiStockPeriodChangeArgs args)
            {
                // The mirror of SetCandleIndicator: acts only when the period is trend and a pack
                // name is present.
                if (args.Period != Periods.trend || string.IsNullOrEmpty(args.IndicatorPackName))
                {
                    return;
                }

                (_multiStockChartGroup as IMultiStockChartGroup).SetTrendIndicator(args.IndicatorPackId, isSelected);
            }
        }
        /// <summary>
        /// 多图个股联动-复原图形的展现
        /// </summary>
        private void SetChartReset()
        {
            (_multiStockChartGroup as IMultiStockChartGroup).SetChartReset();
        }
        /// <summary>
        /// 多图个股联动-放大k线图
        /// </summary>
        private void ZoomInChart()
        {
            (_multiStockChartGroup as IMultiStockChartGroup).ZoomInChart();
        }
        /// <summary>
        /// 多图个股联动-缩小k线图
        /// </summary>
        private void ZoomOutChart()
        {
            (_multiStockChartGroup as IMultiStockChartGroup).ZoomOutChart();
        }
        /// <summary>
        /// 多图个股联动-上一页
        /// </summary>
        private void GoToPreviousPage()
        {
            (_multiStockChartGroup as IMultiStockChartGroup).GoToPreviousPage();
        }
        /// <summary>
        /// 多图个股联动-下一页
        /// </summary>
        private void GoToNextPage()
        {
            (_multiStockChartGroup as IMultiStockChartGroup).GoToNextPage();
        }
        /// <summary>
        /// 多图个股联动-改变个股联动布局
        /// </summary>
        private async Task ChangeMultiStockLayout(int row, int col)
        {
            // The callers in this class start this task without awaiting it.
            await (_multiStockChartGroup as IMultiStockChartGroup).SetColumnRowAsync(row, col);
        }
        #endregion

        #region Event Subscription
        /// <summary>
        /// 绑定事件处理函数
        /// </summary>
        private void BindEventHandler()
        {
            // The pattern match only tests that _ownerWindow is not null, since the field is
            // already declared as LayoutWindow.
            if (_ownerWindow is LayoutWindow window)
            {
                // Source changes and grid-size changes made elsewhere in the window arrive through
                // these two events.
                window.LastSecuritiesChanged += Window_LastSecuritiesChanged;
                window.MultiStockCountChanged += Window_MultiStockCountChanged;
                // Gives the charts keyboard focus each time the chart group becomes visible.
                _multiStockChartGroup.IsVisibleChanged += MultiStockChartGroup_IsVisibleChanged;
            }
        }

        private void DoSubscribe()
        {
            // Clears every source subscription first, so repeated calls never add a handler twice
            // and only the current source stays hooked.
            StopSubscribe();
            if (_sourceType == MultiStockSourceType.EsSelfStock)
            {
                // Favorites: any change re-queries the whole favorites list.
                AppService.GetService<ISelfStockFun>().SelfStockChanged += SelfStock_SelfStockChanged;
            }
            else if (_sourceType == MultiStockSourceType.EsBlockStock)
            {
                // The same handler is registered for both block content changes and block list
                // changes. It reloads only when the block id matches _sourceKey.
                BlockStockManager.current.RegistorBlockSecurities(BlockStock_BlockSecuiritiesChanged);
                BlockStockManager.current.RegistorBlockList(BlockStock_BlockSecuiritiesChanged);
            }
            else if (_sourceType == MultiStockSourceType.EsDiyArbitrage)
            {
                // Arbitrage list changes trigger a full re-query.
                DiyArbitrageContractManager.DiyArbitrageListChanged += DiyArbitrageContractManager_DiyArbitrageListChanged;
            }
        }


        private void StopSubscribe()
        {
            // Removes all three kinds of subscription, whatever the current source type.
            AppService.GetService<ISelfStockFun>().SelfStockChanged -= SelfStock_SelfStockChanged;
            BlockStockManager.current.UnRegistorBlockSecurities(BlockStock_BlockSecuiritiesChanged);
            BlockStockManager.current.UnRegistorBlockList(BlockStock_BlockSecuiritiesChanged);
            DiyArbitrageContractManager.DiyArbitrageListChanged -= DiyArbitrageContractManager_DiyArbitrageListChanged;
        }

        /// <summary>
        /// 更新自选股
        /// </summary>
        private async Task UpdateFavoriteSecurities()
        {
            // Exceptions are logged and swallowed, leaving the charts unchanged.
            try
            {
                if (_sourceType == MultiStockSourceType.EsSelfStock)
                {

                    // Query returns every favorite. The market filter below keeps one group.
                    var securities = await AppService.GetService<ISelfStockFun>().Query();

                    // With key FuturesSelf, only futures-favorite markets are kept; with any other
                    // key, all other markets are kept.
                    if (_sourceKey != LastSecuritiesArgs.FuturesSelf)
                    {
                        securities = securities.Where(f => !f.Market.IsFuturesSelf()).ToList();
                    }
                    else
                    {
                        securities = securities.Where(f => f.Market.IsFuturesSelf()).ToList();
                    }
                    // Skips the chart update when the filtered list equals the last one applied,
                    // in the same order.
                    if (CheckIsUpdateSecurities(securities))
                    {
                        // Passing BadSecurity means no security is named as current.
                        SetSecurities(securities, Security.BadSecurity);
                        // Stores the same list object, already cleaned by SetSecurities, for the
                        // next comparison.
                        _securities = securities;
                    }
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "MultiStockPage.UpdateFavoriteSecurities");
            }
        }

        /// <summary>
        /// 更新本地板块的品种
        /// </summary>
        private void UpdateSelfBlockSecurities(int blockId)
        {
            // The block id is compared as text with _sourceKey, so updates for other blocks are
            // ignored.
            if (_sourceType == MultiStockSourceType.EsBlockStock && blockId.ToString() == _sourceKey)
            {
                var securities = BlockStockManager.current.GetBlockSecurities(blockId);
                if (CheckIsUpdateSecurities(securities))
                {
                    // A copy is passed so RemoveAll in SetSecurities does not change the block
                    // manager's list. The uncopied list is what gets stored for comparison.
                    this.SetSecurities(new List<Security>(securities), Security.BadSecurity);
                    _securities = securities;
                }
            }
        }
        /// <summary>
        /// 更新外盘期货品种
        /// </summary>
        private async Task UpdateForeignFuturesSecuritiesAsync()
        {
            try
            {
                // The foreign futures list is fetched once and kept in a static list, which later
                // calls reuse.
                if (Hevo.Sdk.FuturePro.ForeignFutures.ForeignSecuritiesList.Count == 0)
                {
                    Hevo.Sdk.FuturePro.ForeignFutures.ForeignSecuritiesList = await Hevo.Sdk.FuturePro.ForeignFutures.GetForeignFutures().ConfigureAwait(true);
                }

                var securities = Hevo.Sdk.FuturePro.ForeignFutures.ForeignSecuritiesList;

                // Sorted by the current field and order taken from the last LastSecuritiesChanged
                // event.
                var sortArgs = new SortArgs(0, 0, _sortOrder, _sortField);
                // ConfigureAwait(true) resumes on the captured context, which the UI updates below
                // rely on.
                var results = await DataCenterWrap.RequestSortedSecuritiesV2(securities, sortArgs).ConfigureAwait(true);

                // On timeout the charts keep their previous list.
                if (results.IsTimeOutResponse)
                {
                    return;
                }

                var replyData = new SortedCollectionReplyData(results, sortArgs, false);

                // Applied without the change check, and _securities is not updated for this
                // source.
                SetSecurities(replyData.securities, Security.BadSecurity);
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "MultiStockPage.UpdateForeignFuturesSecuritiesAsync");
            }
        }
        /// <summary>
        /// 更新期货系统板块
        /// </summary>
        /// <returns></returns>
        public async Task UpdateSystemBlockSecuritiesAsync(int blockID)
        {
            try
            {
                if (_sourceType == MultiStockSourceType.EsSystemBlockStock)
                {
                    var securities = new List<Security>();
                    // The recent-securities block is read from the local user config, not
                    // requested from the server.
                    if (blockID == Blocks.my_recent.id)
                    {
                        // This list is passed as is, so SetSecurities removes bad entries from it
                        // in place.
                        securities = UserConfig.Current.securities;
                    }
                    else
                    {
                        var sortArgs = new SortArgs(0, 0, _sortOrder, _sortField);
                        // Other system blocks are requested by id, sorted with the current sort
                        // settings.
                        var results = await DataCenterWrap.RequestSortedCollectionV2(blockID, sortArgs).ConfigureAwait(true);

                        var replyData = new SortedCollectionReplyData(results, sortArgs, false);
                        securities = replyData.securities;
                    }
                    // This path neither checks for changes nor updates _securities.
                    SetSecurities(securities, Security.BadSecurity);
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "MultiStockPage.UpdateSystemBlockSecuritiesAsync");
            }
        }

        /// <summary>
        /// 更新期货分类市场品种
        /// </summary>
        /// <returns></returns>
        private async Task UpdateMarketBlockSecuritiesAsync(Market market)
        {
            try
            {
                if (_sourceType == MultiStockSourceType.EsFuturesClassify)
                {
                    // Requests the market's security list with the current sort field and order.
                    var results = await DataCenterWrap.RequestMarketSecurityListV2(market, 0, 0, _sortField, _sortOrder).ConfigureAwait(true);

                    var replyData = new MarketListReplyData(results);

                    // An empty or missing result leaves the charts as they are. A non-empty result
                    // is copied before cleaning.
                    if (replyData.total_count > 0 && replyData.securities != null)
                    {
                        SetSecurities(new List<Security>(replyData.securities), Security.BadSecurity);
                    }
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "MultiStockPage.UpdateMarketBlockSecuritiesAsync");
            }
        }

        /// <summary>
        /// 更新自定义套利品种
        /// </summary>
        /// <returns></returns>
        private async Task UpdateDiyArbitrageSecuritiesAsync()
        {
            if (_sourceType == MultiStockSourceType.EsDiyArbitrage)
            {
                // Re-queried on every call; the list passed by the change event is not used.
                var securities = await DiyArbitrageContractManager.GetDiyArbitrageSecurityList();
                // Applied and stored only when it differs from the last applied list.
                if (CheckIsUpdateSecurities(securities))
                {
                    SetSecurities(securities, Security.BadSecurity);
                    _securities = securities;
                }
            }
        }
        #endregion

        /// <summary>
        /// 检查是否需要更新
        /// </summary>
        private bool CheckIsUpdateSecurities(List<Security> securities)
        {
            // A missing list on either side counts as changed, so the charts are updated.
            if (_securities == null || securities == null)
            {
                return true;
            }

            // A different count means changed; for example, 3 stored versus 4 new returns true
            // without checking elements.
            if (_securities.Count != securities.Count)
            {
                return true;
            }

            // Compares element by element in order. [A, B] against [A, C] returns true at index 1,
            // while identical order returns false.
            for (int i = 0; i < _securities.Count; i++)
            {
                if (_securities[i] != securities[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 保存品种源
        /// </summary>
        private void SaveSecuritySourceConfig()
        {
            // Source type and key are saved for every source, so the next load can rebuild the
            // list from that source.
            _configManage.SetValue("SecuritySourceType", JsonParser.Instanse.Serialize(_sourceType));
            _configManage.SetValue("SourceKey", _sourceKey);
            // Only the manual source (None) saves its actual list, taken from the chart group.
            if (_sourceType == MultiStockSourceType.None)
            {
                var securities = (_multiStockChartGroup as IMultiStockChartGroup)?.AllSecurities;
                if (securities != null)
                {
                    _configManage.SaveSecurities("Securities", securities);
                }
            }
            else
            {
                // Other sources store an empty list, since SetSecuritiesWithConfigAsync reloads
                // them from the source.
                _configManage.SaveSecurities("Securities", new List<Security>());
            }
        }

        /// <summary>
        /// Called once, on the first visibility change. It subscribes to the saved source and then
        /// fills the charts from it.
        /// </summary>
        private async Task SetSecuritiesWithConfigAsync()
        {
            // Subscribes before loading, so changes made during the load still cause a refresh.
            DoSubscribe();
            if (_sourceType == MultiStockSourceType.None)
            {
                // The manual list is applied as AllSecurities directly, without SetSecurities
                // cleaning or the change check.
                var securities = _configManage.GetSecurities("Securities");
                (_multiStockChartGroup as IMultiStockChartGroup).AllSecurities = securities;
            }
            else if (_sourceType == MultiStockSourceType.EsSelfStock)
            {
                await UpdateFavoriteSecurities();
            }
            else if (_sourceType == MultiStockSourceType.EsBlockStock && int.TryParse(_sourceKey, out var blockId))
            {
                UpdateSelfBlockSecurities(blockId);
            }
            else if (_sourceType == MultiStockSourceType.EsSystemBlockStock && int.TryParse(_sourceKey, out int systemBlockId))
            {
                await UpdateSystemBlockSecuritiesAsync(systemBlockId);
            }
            else if (_sourceType == MultiStockSourceType.EsFuturesClassify && !Market.Parse(_sourceKey).IsBad)
            {
                await UpdateMarketBlockSecuritiesAsync(Market.Parse(_sourceKey));
            }
            else if (_sourceType == MultiStockSourceType.EsAbroadFutures)
            {
                await UpdateForeignFuturesSecuritiesAsync();
            }
            else if (_sourceType == MultiStockSourceType.EsDiyArbitrage)
            {
                await UpdateDiyArbitrageSecuritiesAsync();
            }
        }

        #region Public Method
        public void SetReturnButtonState(bool isHidden)
        {
            _multiStockPageBar.SetReturnButtonState(isHidden);
        }
        /// <summary>
        /// 分时均线配置兼容
        /// </summary>
        private void ComptibleTrendAverage()
        {
            // Migration marker for the trend average line. An empty stored value means the
            // migration has not yet run for this window.
            var mt = _ownerWindow?.TrendAverageComptibleInstance.MultiStock;
            var isUpdateMulti = _ownerWindow?.TrendAverageComptibleInstance.GetConfig(mt);
            if (string.IsNullOrEmpty(isUpdateMulti))
            {
                // If the time-average setting is off, the page is only marked as migrated and no
                // indicator keys change.
                var chartSysConfig = AppService.ConfigAccessor.Get<ChartShowConfig>();
                //仅当开启时才会  从开启改为关闭（即已将此参数置为true） 影响自选个股、多图个股参数
                if (!chartSysConfig.TimeAverageStatus)
                {
                    _ownerWindow?.TrendAverageComptibleInstance.SaveConfig(mt);
                    return;
                }

                //检索所有的份  把每一份里的headKey设置成true
                //一共两份数据  所有的自选个股和所有的多图个股
                var shows = _configManage.GetValue("TrendShowIndicatorKeys", "");
                // A null page value returns before the marker is saved, so the migration runs
                // again on the next construction.
                if (shows == null) return;
                var previousShows = JsonParser.Instanse.DeserializeToStr<HashSet<string>>(shows);
                // Adds the trend average indicator to the page-level trend keys only if it is
                // missing, so repeated runs add nothing.
                if (!previousShows.Contains(IndicatorIds.TrendAverageIndicatorId))
                {
                    previousShows.Add(IndicatorIds.TrendAverageIndicatorId);
                    _configManage.SetValue("TrendShowIndicatorKeys", JsonParser.Instanse.Serialize(previousShows));
                }

                //获取当前页的行列数
                var layout = _configManage.GetValue("Layout", "");
                // As above, a missing layout leaves the marker unset.
                if (layout == null) return;
                var layoutDatas = JsonParser.Instanse.DeserializeToStr<int[]>(layout);

                // Only a two-value [rows, columns] layout is processed. Any other length skips the
                // per-cell pass but still marks the migration done.
                if (layoutDatas.Length == 2)
                {
                    //循环所有配置  把它们里边的对应headKey设置成true
                    for (int i = 0; i < layoutDatas[0]; i++)
                    {
                        // Visits every cell; for example, a [2, 3] layout visits six cells, (0,0)
                        // through (1,2). Cells without stored trend keys are skipped.
                        for (int j = 0; j < layoutDatas[1]; j++)
                        {
                            var value = _configManage.GetLayoutConfigValue(i, j, "TrendShowIndicatorKeys");
                            if (value != null)
                            {
                                var previousLShows = JsonParser.Instanse.DeserializeToStr<HashSet<string>>(value);
                                if (!previousLShows.Contains(IndicatorIds.TrendAverageIndicatorId))
                                {
                                    previousLShows.Add(IndicatorIds.TrendAverageIndicatorId);
                                    _configManage.SetLayoutConfigValue(i, j, "TrendShowIndicatorKeys", JsonParser.Instanse.Serialize(previousLShows));
                                }
                            }
                        }
                    }
                }

                //设置成已更新
                _ownerWindow?.TrendAverageComptibleInstance.SaveConfig(mt);
            }
        }
        /// <summary>
        /// 加载配置文件
        /// </summary>
        public void LoadConfig()
        {
            // Each setting below is applied only if it is present and parses; otherwise the child
            // controls keep their own state.
            var pageName = _configManage.GetValue("PageName", "");
            _multiStockPageBar.SetCurrentPageName(pageName);

            // Row and column counts go only to the toolbar here. The chart group receives the same
            // config object in its constructor.
            _configManage.GetLayoutInfo(out int row, out int col);
            _multiStockPageBar.RowCount = row;
            _multiStockPageBar.ColCount = col;

            var sourceTypeStr = _configManage.GetValue("SecuritySourceType", "");
            // The source type is stored as serialized JSON, and Enum.TryParse must accept that
            // text; if it does not, _sourceType stays None.
            if (sourceTypeStr != null && Enum.TryParse<MultiStockSourceType>(sourceTypeStr, out var tempType))
            {
                _sourceType = tempType;
            }

            // A missing key defaults to the futures-favorites key.
            var sourceKeyStr = _configManage.GetValue("SourceKey", LastSecuritiesArgs.FuturesSelf);
            if (sourceKeyStr != null)
            {
                _sourceKey = sourceKeyStr;
            }

            var currentPeriodStr = _configManage.GetValue("CurrentPeriod", "");
            if (!string.IsNullOrEmpty(currentPeriodStr))
            {
                // The saved period model is replayed through the toolbar's OnPeriodChanged, as if
                // the user had chosen it there.
                var model = JsonParser.Instanse.DeserializeToStr<QuotationChartGroupPeriodModel>(currentPeriodStr);
                if (model != null)
                {
                    _multiStockPageBar.OnPeriodChanged(new QuotationBarCommandInfo(model.CommandName, model.CommandInfo,
                        new Period(model.CommandPeriod, model.PeriodName)));
                }
            }

            // Both the chart group and the toolbar button are set, so they match.
            var showRightModule = _configManage.GetValue("ShowRightModule", "");
            if (bool.TryParse(showRightModule, out var showRightState))
            {
                (_multiStockChartGroup as IMultiStockChartGroup).ShowRightModule = showRightState;
                _multiStockPageBar.SetRightModuleState(showRightState);
            }

            var showMainIndicatorInfo = _configManage.GetValue("ShowMainIndicatorInfo", "");
            if (bool.TryParse(showMainIndicatorInfo, out var showMainIndicatorInfoState))
            {
                (_multiStockChartGroup as IMultiStockChartGroup).ShowMainIndicatorInfor = showMainIndicatorInfoState;
                _multiStockPageBar.SetMainIndicatorState(showMainIndicatorInfoState);
            }

            var showRiseFallInfo = _configManage.GetValue("ShowRiseFallInfo", "");
            if (bool.TryParse(showRiseFallInfo, out var showRiseFallInfoState))
            {
                (_multiStockChartGroup as IMultiStockChartGroup).ShowRiseFallInfo = showRiseFallInfoState;
                _multiStockPageBar.SetRiseFallState(showRiseFallInfoState);
            }

            // Stored under the property's name. An unparsable value leaves the chart group's width
            // unchanged.
            var rightModuleWidth = _configManage.GetValue(nameof(IMultiStockChartGroup.RightModuleWidth), "");
            if (double.TryParse(rightModuleWidth, out var rightModuleValue))
            {
                (_multiStockChartGroup as IMultiStockChartGroup).RightModuleWidth = rightModuleValue;
            }
        }


        /// <summary>
        /// Keeps the toolbar and chart group on the same period, then gives focus back to the
        /// charts.
        /// </summary>
        public void ChangePeriod(Period period)
        {
            _multiStockPageBar.SetPeriod(period);
            (_multiStockChartGroup as IMultiStockChartGroup).GlobalPeriod = period;
            _multiStockChartGroup.Focus();
        }

        #endregion

        private void MultiStockChartGroup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is given only when the chart group becomes visible. Hiding it leaves focus
            // alone.
            if ((bool)e.NewValue)
            {
                _multiStockChartGroup.Focusable = true;
                _multiStockChartGroup.Focus();
            }
        }
        private void Window_MultiStockCountChanged(object sender, EventArgs e)
        {
            // Other event argument types are ignored.
            if (e is MutiStockCountChangeArgs)
            {
                var args = e as MutiStockCountChangeArgs;
                // Toolbar counts are set before the layout change starts, and that change is not
                // awaited.
                _multiStockPageBar.RowCount = args.row;
                _multiStockPageBar.ColCount = args.col;
                ChangeMultiStockLayout(args.row, args.col);
            }
        }

        private void Window_LastSecuritiesChanged(object sender, EventArgs e)
        {
            if (e is LastSecuritiesArgs)
            {
                var args = e as LastSecuritiesArgs;

                // The window's chosen source replaces the current one. For favorites the key is
                // worked out again below.
                _sourceType = args.SourceType;
                _sourceKey = args.SourceName;

                if (_sourceType == MultiStockSourceType.EsSelfStock)
                {
                    // With no valid current security the futures favorites are used; otherwise the
                    // key follows whether the current security's market is futures-favorite.
                    if (Security.IsNullOrBad(args.CurrentSecurity))
                    {
                        _sourceKey = LastSecuritiesArgs.FuturesSelf;
                    }
                    else
                    {
                        _sourceKey = args.CurrentSecurity.Market.IsFuturesSelf() ? LastSecuritiesArgs.FuturesSelf : LastSecuritiesArgs.StockSelf;
                    }
                }

                // Stored for later sorted requests by the system-block, market and foreign-futures
                // loaders.
                _sortOrder = args.SortOrder;
                _sortField = args.SortFiled;
                _multiStockPageBar.SetCurrentPageName(args.Block.name);

                //避免内容被修改
                _securities = new List<Security>(args.LastSecurities);
                SetSecurities(this._securities, args.CurrentSecurity);

                // Resubscribes for the new source and saves it, so a reload restores this choice.
                DoSubscribe();
                SaveSecuritySourceConfig();
            }
        }

        private void OnChangeSelectedCode(object sender, ExecutedRoutedEventArgs e)
        {
            // Ignores keyboard-wizard results while this page is hidden.
            if (!IsVisible)
            {
                return;
            }

            // Only KeyboardElfResultCastArgs carry a security; the charts get focus back in every
            // case.
            if (e.Parameter is KeyboardElfResultCastArgs args)
            {
                (_multiStockChartGroup as IMultiStockChartGroup)?.ChangeSelectedCode(args.NewSecurity);
            }

            _multiStockChartGroup.Focus();
        }
        /// <summary>
        /// 1.分时二层有自动延时的问题，UI未显示时不订阅，显示后等待0.5s在订阅。
        /// 2.分时二层切换，会刷新布局导致订阅丢失。
        /// 造成以上问题，导致分时二层自动刷新，解决方法为UI未显示时不订阅，显示后，再次订阅
        /// </summary>
        private async void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // After the first visibility change, showing the page resubscribes and refreshes
            // favorites or a local block, and hiding it unsubscribes from every source.
            if (!IsFirstInitLayout)
            {
                if ((bool)e.NewValue)
                {
                    _multiStockChartGroup.Focusable = true;
                    _multiStockChartGroup.Focus();
                    DoSubscribe();
                    if (_sourceType == MultiStockSourceType.EsSelfStock)
                    {
                        await UpdateFavoriteSecurities();
                    }

                    // Other source types are only resubscribed here, not reloaded.
                    if (_sourceType == MultiStockSourceType.EsBlockStock && int.TryParse(_sourceKey, out var blockId))
                    {
                        UpdateSelfBlockSecurities(blockId);
                    }
                }
                else
                {
                    StopSubscribe();
                }
            }
            else
            {
                // The first visibility change, whether to shown or hidden, loads securities from
                // the saved config.
                await SetSecuritiesWithConfigAsync();
            }
            // Cleared only after the awaited load, so period notifications that arrive during the
            // first load are still ignored.
            IsFirstInitLayout = false;
        }

        private void MultiStockPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The two code-change handlers are attached only when the page is visible, and Loaded
            // is then unhooked so they are added once. A hidden load keeps Loaded hooked to try
            // again next time.
            if (IsVisible)
            {
                (_multiStockChartGroup as IChangeCodeNotify).SendProcessMessage += MultiStockPage_SendProcessMessage;
                (_multiStockChartGroup as IChangeCodeNotify).SendProcessMessage += OnMultiSelectionChanged;
                Loaded -= MultiStockPage_Loaded;
            }
            // Set even when the page was hidden, so BindEventHandler runs only from PreviewLoaded
            // or MultipleContractLoaded calls made before the first Loaded.
            IsLoadedHandled = true;
        }

        private void MultiStockPage_SendProcessMessage(Security security, KeyboardElfResultCastArgs _args = null)
        {
            // Sends the newly selected chart security to the futures order helper as a DTO.
            AppService.GetService<IFutureOrderHelperService>().SendFutureProcessStrMessage(security.ToDto());
        }
        private void OnMultiSelectionChanged(Security security, KeyboardElfResultCastArgs _args = null)
        {
            // Keeps the toolbar's indicator manager on the security selected in the charts.
            _multiStockPageBar.SetIndicatorManageSecurity(security);
        }

        private void PreviewKeyDownHandler(HotkeyEnum hotkeyEnum, object obj, KeyEventArgs e)
        {
            // The down arrow steps to the next period and the up arrow to the previous one; focus
            // then returns to the chart.
            if (hotkeyEnum == HotkeyEnum.DOWN_ARROW)
            {
                ChangeToNextPeriod();
                (_multiStockChartGroup as MultiStockContentCtl).SetChartFocus();
            }
            else if (hotkeyEnum == HotkeyEnum.UP_ARROW)
            {
                this.ChangeToPreviousPeriod();
                (_multiStockChartGroup as MultiStockContentCtl).SetChartFocus();
            }
        }

        private void KeyDownHandler(HotkeyEnum hotkeyEnum, object obj, KeyEventArgs e)
        {
            if (hotkeyEnum == HotkeyEnum.A_KEY)
            {
                // The A key toggles between the trend chart and the day candle chart.
                var nextPeriod = Periods.trend;
                if ((_multiStockChartGroup as IMultiStockChartGroup).GlobalPeriod == Periods.trend)
                {
                    nextPeriod = Periods.day;
                }
                else
                {
                    nextPeriod = Periods.trend;
                }
                _multiStockPageBar.SetPeriod(nextPeriod);
                (_multiStockChartGroup as IMultiStockChartGroup).GlobalPeriod = nextPeriod;
                (_multiStockChartGroup as MultiStockContentCtl).SetChartFocus();
            }
            else if (hotkeyEnum == HotkeyEnum.W_KEY)
            {
                // W, X, Y and Z set square grids of 2, 3, 4 and 5. The toolbar counts are set
                // before the layout change starts, then the hotkey is passed on through
                // HotKeyManager.
                var row = 2;
                this._multiStockPageBar.RowCount = row;
                this._multiStockPageBar.ColCount = row;
                ChangeMultiStockLayout(row, row);
                HotKeyManager.SendAction(hotkeyEnum);
            }
            else if (hotkeyEnum == HotkeyEnum.X_KEY)
            {
                var row = 3;
                this._multiStockPageBar.RowCount = row;
                this._multiStockPageBar.ColCount = row;
                ChangeMultiStockLayout(row, row);
                HotKeyManager.SendAction(hotkeyEnum);
            }
            else if (hotkeyEnum == HotkeyEnum.Y_KEY)
            {
                var row = 4;
                this._multiStockPageBar.RowCount = row;
                this._multiStockPageBar.ColCount = row;
                ChangeMultiStockLayout(row, row);
                HotKeyManager.SendAction(hotkeyEnum);
            }
            else if (hotkeyEnum == HotkeyEnum.Z_KEY)
            {
                var row = 5;
                this._multiStockPageBar.RowCount = row;
                this._multiStockPageBar.ColCount = row;
                ChangeMultiStockLayout(row, row);
                HotKeyManager.SendAction(hotkeyEnum);
            }
        }

        private void OnMultiPageBarNotifyEventHandler(EventArgs e)
        {
            // Routes toolbar notifications to the chart group. A handled branch returns. A payload
            // of the wrong type falls through to the PeriodChanged check, which then does nothing.
            if (e is MultiStockNotifyEventArgs args)
            {
                if (args.NotifyEventType == MultiStockNotifyEventType.SetShowRightModuleState)
                {
                    // Display flags arrive as boxed bools. Any other payload is ignored.
                    var value = args.EventMessage;
                    if (value is bool)
                    {
                        var state = (bool)value;
                        (_multiStockChartGroup as IMultiStockChartGroup).ShowRightModule = state;
                        return;
                    }

                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.SetShowRiseFallInfoState)
                {
                    var value = args.EventMessage;
                    if (value is bool)
                    {
                        var state = (bool)value;
                        (_multiStockChartGroup as IMultiStockChartGroup).ShowRiseFallInfo = state;
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.SetShowMainIndicatorInforState)
                {
                    var value = args.EventMessage;
                    if (value is bool)
                    {
                        var state = (bool)value;
                        (_multiStockChartGroup as IMultiStockChartGroup).ShowMainIndicatorInfor = state;
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.SetIndicatorKey)
                {
                    var str = args.EventMessage as string;
                    if (str != null)
                    {
                        (_multiStockChartGroup as IMultiStockChartGroup)?.SetIndicatorKey(str);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.CandleTypeSelectIndicator)
                {
                    // The four candle branches map to SetCandleIndicator flags: select main (true,
                    // true), deselect main (true, false), select deputy (false, true), deselect
                    // deputy (false, false).
                    var cstPeriodChangeArgs = args.EventMessage as MutiStockPeriodChangeArgs;
                    if (cstPeriodChangeArgs != null)
                    {
                        SetCandleIndicator(cstPeriodChangeArgs, true, true);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.CandleTypeDeSelectIndicator)
                {
                    var cstPeriodChangeArgs = args.EventMessage as MutiStockPeriodChangeArgs;
                    if (cstPeriodChangeArgs != null)
                    {
                        SetCandleIndicator(cstPeriodChangeArgs, true, false);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.CandleTypeSelectDeputyIndicator)
                {
                    var cstPeriodChangeArgs = args.EventMessage as MutiStockPeriodChangeArgs;
                    if (cstPeriodChangeArgs != null)
                    {
                        SetCandleIndicator(cstPeriodChangeArgs, false, true);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.CandleTypeDeSelectDeputyIndicator)
                {
                    var cstPeriodChangeArgs = args.EventMessage as MutiStockPeriodChangeArgs;
                    if (cstPeriodChangeArgs != null)
                    {
                        SetCandleIndicator(cstPeriodChangeArgs, false, false);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.TrendTypeSelectIndicator)
                {
                    var cstPeriodChangeArgs = args.EventMessage as MutiStockPeriodChangeArgs;
                    if (cstPeriodChangeArgs != null)
                    {
                        SetTrendIndicator(cstPeriodChangeArgs, true);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.TrendTypeDeSelectIndicator)
                {
                    var cstPeriodChangeArgs = args.EventMessage as MutiStockPeriodChangeArgs;
                    if (cstPeriodChangeArgs != null)
                    {
                        SetTrendIndicator(cstPeriodChangeArgs, false);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.ChartReset)
                {
                    SetChartReset();
                    return;
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.ZoomIn)
                {
                    ZoomInChart();
                    return;
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.ZoomOut)
                {
                    ZoomOutChart();
                    return;
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.PageUp)
                {
                    GoToPreviousPage();
                    return;
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.PageDown)
                {
                    GoToNextPage();
                    return;
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.MultiStockRowColChanged)
                {
                    // The payload must be a [rows, columns] list of exactly two values. The layout
                    // change is started without awaiting it.
                    var arr = args.EventMessage as List<int>;
                    if (arr != null)
                    {
                        if (arr.Count == 2)
                        {
                            ChangeMultiStockLayout(arr[0], arr[1]);
                            return;
                        }
                    }
                }
                // Period changes from the toolbar go through ChangePeriod, which also refocuses
                // the charts.
                if (args.NotifyEventType == MultiStockNotifyEventType.PeriodChanged)
                {
                    var period = args.EventMessage as Period;
                    if (period != null)
                    {
                        ChangePeriod(period);
                    }
                }
            }
        }

        private void OnMultiStockChartGroupNotifyEventHandler(object sender, EventArgs e)
        {
            // Routes chart-group notifications back to the toolbar, the opposite direction from
            // OnMultiPageBarNotifyEventHandler.
            if (e is MultiStockNotifyEventArgs args)
            {
                if (args.NotifyEventType == MultiStockNotifyEventType.DrawLineToolHaveStartDic)
                {
                    _multiStockPageBar.SetDrawLineToolState();
                    return;
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.SetQuotationBarPeriod)
                {
                    // While the first layout is still loading, the chart group's initial period is
                    // not pushed to the toolbar.
                    if (IsFirstInitLayout)
                    {//默认第一次加载组件的时候，为初始周期初始化，不需要触发菜单点击的方法
                        return;
                    }
                    var period = args.EventMessage as Period;
                    if (period != null)
                    {
                        _multiStockPageBar.SetPeriod(period);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.SetPageUpIconEnable)
                {
                    // Page-up and page-down enable states arrive as boxed bools; the toolbar greys
                    // its buttons from them.
                    var value = args.EventMessage;
                    if (value is bool)
                    {
                        var state = (bool)value;
                        _multiStockPageBar.SetPageUpIconEnable(state);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.SetPageDownIconEnable)
                {
                    var value = args.EventMessage;
                    if (value is bool)
                    {
                        var state = (bool)value;
                        _multiStockPageBar.SetPageDownIconEnable(state);
                        return;
                    }
                }
                else if (args.NotifyEventType == MultiStockNotifyEventType.PeriodChanged)
                {
                    (_multiStockChartGroup as IMultiStockChartGroup).GlobalPeriod = _multiStockPageBar.GetPeriod();
                }
            }

        }
        #region DiyDataCenter
        /// <summary>
        /// 自选股刷新
        /// </summary>
        private async void SelfStock_SelfStockChanged(object sender, SelfStockChangedEventArgs args)
        {
            // Every favorites change re-queries the list. UpdateFavoriteSecurities skips the chart
            // update if nothing changed.
            await UpdateFavoriteSecurities();
        }

        /// <summary>
        /// 自选板块刷新
        /// </summary>
        private void BlockStock_BlockSecuiritiesChanged(ReplyData replyData)
        {
            // Only block-securities replies carry a block id. UpdateSelfBlockSecurities then
            // checks that id against the current source.
            if (replyData is BlockSecuritiesChangedReplyData)
            {
                var _replyData = replyData as BlockSecuritiesChangedReplyData;
                UpdateSelfBlockSecurities(_replyData.blockid);
            }
        }

        /// <summary>
        /// 自定义套利刷新
        /// </summary>
        private void DiyArbitrageContractManager_DiyArbitrageListChanged(List<Security> securities)
        {
            // The list passed by the event is ignored; the source is queried again, and the
            // returned task is not awaited.
            UpdateDiyArbitrageSecuritiesAsync();
        }

        #endregion

        #region 实现几个接口

        /// <summary>
        /// 所有内容加载完成-通常初始化时序最优
        /// </summary>
        public void MultipleContractLoaded()
        {
            // Skipped once Loaded has run, so event binding happens only when this call comes
            // first.
            if (IsLoadedHandled)
            {
                return;
            }
            BindEventHandler();

        }
        /// <summary>
        /// 加载视图
        /// </summary>
        public void PreviewLoaded()
        {
            // Same guard as MultipleContractLoaded. If both are called before Loaded,
            // BindEventHandler runs for each call.
            if (IsLoadedHandled)
            {
                return;
            }
            BindEventHandler();
        }
        #endregion

        /// <summary>
        /// 处置
        /// </summary>
        public void Dispose()
        {
            // Runs the shared disposal and then stops finalization for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #region IDispose
        protected virtual void Dispose(bool disposing)
        {
            // Saves the source config before the chart group is disposed, because a manual source
            // reads its list from the chart group.
            SaveSecuritySourceConfig();
            _multiStockChartGroup.Dispose();
            _multiStockPageBar.Dispose();
        }
        #endregion
    }
}
