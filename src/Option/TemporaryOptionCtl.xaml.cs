/*
 * Shows option chains for option contracts whose exercise day passes
 * OptionCommon.IsTemporaryOption, grouped into one button and one grid block for each underlying
 * and month. The constructor starts a background load. That load fills _fieldDic with option rows,
 * then builds AllOptionBtnList, ordered by exercise day and then by the server's full-code order.
 * Selection, visibility, rise-type changes and page refresh all go through
 * SetSelectionVarietyAsync or UpdateDataAsync, and both wait for that load first. Grid blocks are
 * created lazily: on selection and on a debounced scroll, only blocks that start within the
 * viewport are filled and recorded in _loadedKeys, which SetGridVisibility then uses to skip
 * unfilled blocks. Button keys are split on '_' and must have exactly three parts, the middle one
 * being the month; any other key is ignored by every layout method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface.PaintGridInterface;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.Util;
using Ths.Sdk;

namespace Product.FuturePro.Option
{
    /// <summary>
    /// TemporaryOptionCtl.xaml 的交互逻辑
    /// </summary>
    public partial class TemporaryOptionCtl : OptionDataFilterBaseCtl, INewThemeColorChangedInterface
    {
        /// <summary>
        /// Subtracted together with the left margin of TemporaryOptionItems to get the width left
        /// for the option-kind buttons.
        /// </summary>
        private static readonly double LeftSpaceWidth = 47;
        /// <summary>
        /// Creates a default model on first read if none is set. If _config holds some other model
        /// type, the cast returns null.
        /// </summary>
        public TemporaryOptionConfigModel TemporaryOptionModel
        {
            get
            {
                if (_config == null)
                {
                    _config = new TemporaryOptionConfigModel();
                }
                return _config as TemporaryOptionConfigModel;
            }
        }
        /// <summary>
        /// Key of the selected button. Selecting the same key again does nothing, and
        /// SetGridVisibility uses it to highlight the selected block.
        /// </summary>
        private string _selectedKey = string.Empty;
        /// <summary>
        /// Stays true until the first IsVisibleChanged. While true, scroll events are ignored and
        /// GetTemporarySecuritiesAsync reuses a non-empty _fieldDic instead of requesting it again.
        /// </summary>
        private bool _isFirstLoaded = true;
        /// <summary>
        /// Every selection and update path awaits this task, so none of them read AllOptionBtnList
        /// before it is built. RefreshPageAsync replaces it with a new load.
        /// </summary>
        private Task _getTemporaryOptionKindsTask;
        private int _delayTime = 200; // 配置表格上下滚动延迟时间
        private List<Task> _initOptionGridListTask = new List<Task>();
        /// <summary>
        /// Replaced on every scroll event, so only the most recent delayed fill is allowed to run.
        /// </summary>
        private CancellationTokenSource _cancellationToken = new CancellationTokenSource();
        /// <summary>
        /// Filled by GetTemporarySecuritiesAsync, keyed by option security, with the quote fields
        /// of that row as values.
        /// </summary>
        private Dictionary<Security, Dictionary<Field, object>> _fieldDic = new Dictionary<Security, Dictionary<Field, object>>(); // 缓存代码以及到期日数据，切换期权种类时直接使用
        /// <summary>
        /// Also acts as the duplicate check when buttons are built: the first option row producing
        /// a given key decides the underlying for that key.
        /// </summary>
        private Dictionary<string, Security> _varityFutureSecurityDic = new Dictionary<string, Security>(); // key维度key，value代码
        /// <summary>
        /// SetGridVisibility skips a key missing from this list unless its underlying is a futures
        /// or spot market.
        /// </summary>
        private List<string> _loadedKeys = new List<string>(); // 记录加载过数据的key
        /// <summary>
        /// Bound from XAML. The command runs OptionKindSelectionChangedHandler with the clicked
        /// button model.
        /// </summary>
        public RelayCommand OptionKindSelectionChanged
        {
            get; set;
        }
        /// <summary>
        /// Reads the stored config, builds the chain grid and wires its events, starts the
        /// background kind load, and applies the theme image.
        /// </summary>
        public TemporaryOptionCtl(LayoutWindow ownerWindow, bool isDiy)
        {
            InitializeComponent();
            _ownerWindow = ownerWindow;
            _isDiy = isDiy;
            _configKey = "TemporaryOptionConfig";
            _boardType = OptionDataBoardType.TemporaryOptionDataBoard;
            // Quote fields requested for each option row. The exercise day, exercise price and
            // call/put flag drive the grouping and layout below.
            _optionFieldsList = new List<QuoteField> { QuoteFields.full_code, QuoteFields.security_name, QuoteFields.latest, QuoteFields.option_exercise_day, QuoteFields.option_expire_day, QuoteFields.option_callput_flag, QuoteFields.option_exercise_price, QuoteFields.transaction_volume};
            FoldModelComBox = TemporaryItemCombox;
            OptionKindSelectionChanged = new RelayCommand(null, o => OptionKindSelectionChangedHandler(o));
            this.DataContext = this;
            // The stored config is read only for a non-custom panel with an owner window. It must
            // be set before the sort order is read below.
            if (ownerWindow != null && !isDiy)
            {
                // 根据存储的配置文件设置config属性
                if (File.Exists(ConfigfilePath))
                {
                    string config = File.ReadAllText(ConfigfilePath);
                    this.SetConfigJson(config);
                }
                else
                {
                    _config = new TemporaryOptionConfigModel();
                }
            }
            // Created after the config is loaded, because its initial sort direction comes from
            // TemporaryOptionModel.
            _optionGridCtl = new OptionChainCtl();
            _optionGridCtl.IsJumpEnable = true;
            _optionGridCtl.IsDiy = isDiy;
            _optionGridCtl.GridHeaderIsHide = true;
            _optionGridCtl.BoardType = OptionDataBoardType.TemporaryOptionDataBoard;
            _optionGridCtl.SortOrderAscending = TemporaryOptionModel.OrderAscending;
            _optionGridCtl.SortOrderTypeChanged += OptionGridCtl_SortOrderTypeChanged;
            _optionGridCtl.SecuritySelectionChangedEvent += OptionGridCtl_SecuritySelectionChangedEvent;
            _optionGridCtl.LastPriceChangedEvent += OptionGridCtl_LastPriceChangedEvent;
            _optionGridCtl.FixBoardCollapsedEvent += OptionGridCtl_FixBoardCollapsedEvent;
            _optionGridCtl.ScrollChangedEvent += OptionGridCtl_ScrollChangedEvent;
            // Static event. Dispose removes this handler.
            OptionCommon.GridHeaderChangedEvent += OptionCommon_GridHeaderChangedEvent;
            CollapsedSecurityGridEvent += CollapsedCallOptionSecurityGrid;
            VisibleSecurityGridEvent += VisibleCallOptionSecurityGridEvent;
            ContentBorder.Child = _optionGridCtl;
            // Starts the load before the visibility handler is attached, so the first
            // UpdateDataAsync always has a task to await.
            GetTemporaryOptionKinds();
            this.IsVisibleChanged += TemporaryOptionCtl_IsVisibleChanged;
            // Static event. Dispose removes this handler.
            ConsoleEvents.RiseTypeChanged += RiseTypeChangedAsync;
            HandleThemeColorChanged();
        }

        /// <summary>
        /// Refreshes when the control becomes visible; UpdateDataAsync still applies its one-minute
        /// throttle. After the first change in either direction, scroll-driven filling is enabled
        /// and later loads fetch securities again.
        /// </summary>
        private async void TemporaryOptionCtl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                await UpdateDataAsync();
            }
            _isFirstLoaded = false;
        }

        /// <summary>
        /// Handles a pick in the fold combo box for buttons that do not fit the row. The MORE
        /// placeholder item is ignored.
        /// </summary>
        private void FoldMonthCbb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TemporaryItemCombox.SelectedItem == null)
            {
                return;
            }
            if (TemporaryItemCombox.SelectedItem is TemporaryButtonModel buttonModel)
            {
                if (buttonModel.ComboboxText == MORE)
                {
                    return;
                }
                SetFoldSelectedOptionKind(buttonModel);
            }
        }
        /// <summary>
        /// Rebuilds the list of visible and folded buttons for the new width, but only once the
        /// control has loaded.
        /// </summary>
        private void OptionDataFilterBaseCtl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged && this.IsLoaded)
            {
                SetFolderModelList(this.ActualWidth - TemporaryOptionItems.Margin.Left - LeftSpaceWidth);
            }
        }
        private void OptionGridCtl_FixBoardCollapsedEvent(string btnKey, Security security, bool isSerialOption)
        {
            CollapsedCallOptionSecurityGrid(btnKey, security, isSerialOption);
        }
        /// <summary>
        /// 按钮选择变化
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private async Task OptionKindSelectionChangedHandler(object o)
        {
            TemporaryButtonModel selectedModel = o as TemporaryButtonModel;
            if (selectedModel != null)
            {
                if (selectedModel.Key == _selectedKey)
                {
                    return;
                }
                await SetSelectionVarietyAsync(selectedModel.OptionKind, selectedModel.Key);
                if (_isDiy && _needlinkOtherCtl)
                {
                    MonthSelectionChangedEvent?.Invoke(_selectedOption.market_code, _selectedOption.display_name, selectedModel.DisplayText, selectedModel.ExtraText, selectedModel.Security);
                }
                _needlinkOtherCtl = true;
            }
        }
        /// <summary>
        /// Folds one block: its key leaves VisibleMonths, so later height sums count only its
        /// exercise rows. The block is then refilled and the whole layout recomputed.
        /// </summary>
        private async void CollapsedCallOptionSecurityGrid(string btnKey, Security security, bool isSerialOption)
        {
            string securityKey = OptionCommon.GetSecuirtyKey(security, btnKey, isSerialOption);
            if (_optionGridCtl.VisibleMonths.Contains(securityKey))
            {
                _optionGridCtl.VisibleMonths.Remove(securityKey);
            }
            await FillGridData(btnKey, security, isSerialOption, false, true);
            SetGridVisibility();
        }
        /// <summary>
        /// Expands one block: its key joins VisibleMonths, adding one row plus the info border to
        /// its height. The block is then refilled and the whole layout recomputed.
        /// </summary>
        private async void VisibleCallOptionSecurityGridEvent(string btnKey, Security security, bool isSerialOption)
        {
            string securityKey = OptionCommon.GetSecuirtyKey(security, btnKey, isSerialOption);
            if (!_optionGridCtl.VisibleMonths.Contains(securityKey))
            {
                _optionGridCtl.VisibleMonths.Add(securityKey);
            }
            await FillGridData(btnKey, security, isSerialOption, false, false);
            SetGridVisibility();
        }
        /// <summary>
        /// 表格滚动延迟处理
        /// </summary>
        private void OptionGridCtl_ScrollChangedEvent()
        {
            // Debounces scrolling by _delayTime ms. Example: three scroll events 50 ms apart each
            // cancel the previous source, so only the continuation of the third runs, 200 ms after
            // it.
            if (!_isFirstLoaded)
            {
                _cancellationToken.Cancel(); // cancel the previous task
                _cancellationToken = new CancellationTokenSource();
                Task.Delay(_delayTime).ContinueWith(async (task) =>
                {
                    if (!_cancellationToken.IsCancellationRequested)
                    {
                        await FillGridsDataAsync();
                        // The continuation runs on the UI thread, so the grid update runs there
                        // too. Passing false only lays out controls that are not
                        // yet visible.
                        this.Dispatcher.Invoke(() => SetGridVisibility(false));
                    }
                }, _cancellationToken.Token, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
        #region data
        /// <summary>
        /// Runs on the thread pool: the full list of option kinds must be loaded first, because
        /// GetTemporaryOptionKindsAsync matches rows against OptionCommon.AllOptionKinds.
        /// </summary>
        private void GetTemporaryOptionKinds()
        {
            _getTemporaryOptionKindsTask = Task.Run(async () =>
            {
                await OptionCommon.GetAllOptionKindsAsync();
                await GetTemporaryOptionKindsAsync();
            });
        }
        /// <summary>
        /// Async void handler, so any exception is logged here instead of escaping. A forced update
        /// runs only while the control is visible.
        /// </summary>
        private async void RiseTypeChangedAsync()
        {
            try
            {
                if (this.IsVisible)
                {
                    await UpdateDataAsync(true);
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "TemporaryOptionCtl.RiseTypeChangedAsync", "RsieType changed error：" + ex.ToString() + ".");
            }
        }
        /// <summary>
        /// Runs only if more than one minute has passed since the last request, or when forced. It
        /// stops pushes and reselects the first button without moving the scroll position. The time
        /// read before the selection is the one stored afterwards.
        /// </summary>
        private async Task UpdateDataAsync(bool isForceUpdate = false)
        {
            if ((DateTime.Now - _lastRequestFilteDataTime).TotalMinutes > 1 || isForceUpdate)
            {
                await _getTemporaryOptionKindsTask;
                var dtNow = DateTime.Now;
                if (AllOptionBtnList.Any())
                {
                    PushStop();
                    TemporaryButtonModel btn = AllOptionBtnList.First() as TemporaryButtonModel;
                    if (btn != null)
                    {
                        await SetSelectionVarietyAsync(btn.OptionKind, btn.Key, false);
                    }
                }
                _lastRequestFilteDataTime = dtNow;
            }
        }
        /// <summary>
        /// Refills every block in button order. Each block keeps its current fold state, taken from
        /// the existing call control with the same month and underlying. A block with no such
        /// control is treated as folded.
        /// </summary>
        protected override async Task ResetGridDataAsync()
        {
            PushStop();
            foreach (var item in AllOptionBtnList)
            {
                TemporaryButtonModel btnModel = item as TemporaryButtonModel;
                if (btnModel != null)
                {
                    bool isSerial = item.ExtraText == OptionCommon.SerialText;
                    bool isFold = true;
                    // Key format is underlying, month and serial part joined by '_'. Only the
                    // middle part is passed on as the month.
                    string[] temporaryKeyInfo = btnModel.Key.Split('_');
                    if (temporaryKeyInfo.Length == 3)
                    {
                        foreach (var t in _optionGridCtl.CallCtls)
                        {
                            if (t.BtnKey == temporaryKeyInfo[1] && t.FutureSecurity == item.Security)
                            {
                                isFold = t.IsFold;
                                break;
                            }
                        }
                        await FillGridData(temporaryKeyInfo[1], item.Security, isSerial, hideControl: false, isFold);
                    }
                }
            }
            SetGridVisibility();
        }
        /// <summary>
        /// 获取可见的期权品种对应的key
        /// </summary>
        /// <returns></returns>
        private async Task GetTemporaryOptionKindsAsync()
        {
            _varityFutureSecurityDic.Clear();
            AllOptionBtnList.Clear();
            List<Security> securitiesList = new List<Security>();
            await GetTemporarySecuritiesAsync();
            foreach (var item in _fieldDic)
            {
                var targetSecurity = await OptionCommon.GetTargetSecurityAsync(item.Key);
                if (Security.IsGood(targetSecurity))
                {
                    bool isfutures = targetSecurity.Market.IsFutureOrSpot();
                    string kindCode = targetSecurity.Code.ToString();
                    // For a futures underlying, the last four characters of a code longer than
                    // four are taken as the contract month. Example: "ab2410" gives the product
                    // code "ab" for matching against futures_code.
                    if (kindCode.Length > 4 & isfutures)
                    {
                        kindCode = targetSecurity.Code.ToString().Substring(0, targetSecurity.Code.ToString().Length - 4);
                    }
                    var kind = OptionCommon.AllOptionKinds.Find(f => f.link_code == targetSecurity.Code.ToString() || (isfutures && f.futures_code == kindCode));
                    bool isSerial = OptionCommon.IsSerialOption(item.Key);
                    string month = string.Empty;
                    if (isfutures)
                    {
                        month = OptionCommon.GetMonthFromCode(targetSecurity.Code.ToString());
                    }
                    else
                    {
                        month = await OptionCommon.GetMonthFromOptionCodeAsync(item.Key);
                    }
                    string securityKey = OptionCommon.GetSecuirtyKey(targetSecurity, month, isSerial);
                    // A button is made only if a kind matched, the row has an exercise day and the
                    // key is new. Rows that fail these checks are skipped without notice.
                    if (kind != null && item.Value.TryGetValue(QuoteFields.option_exercise_day, out object dateStr) && !_varityFutureSecurityDic.ContainsKey(securityKey))
                    {
                        _varityFutureSecurityDic[securityKey] = targetSecurity;
                        TemporaryButtonModel btnModel = new TemporaryButtonModel()
                        {
                            DisplayText = kind.display_name,
                            OptionKind = kind,
                            Security = targetSecurity,
                            IsSelected = _selectedKey == securityKey,
                            ExpireDateStr = dateStr.ToString(),
                            Key = securityKey
                        };
                        if (isSerial)
                        {
                            btnModel.ExtraText = OptionCommon.SerialText;
                            btnModel.IsSerial = isSerial;
                        }
                        AllOptionBtnList.Add(btnModel);
                        if (!securitiesList.Contains(targetSecurity))
                        {
                            securitiesList.Add(targetSecurity);
                        }
                    }
                }
            }
            // Asks the server to sort the underlyings by full code. Buttons are ordered by
            // exercise day text first, then by position in that reply. A security missing from the
            // reply gets index -1 and so sorts first among buttons with the same date.
            RealtimeReplyData replyData = new RealtimeReplyData(await NewProtocol.DataCenter.RequestSortedSecuritiesV2(securitiesList, 0, -1, QuoteFields.full_code));
            if (replyData.data != null && replyData.data.Any())
            {
                var filterData = replyData.data;
                var sortedBtns = filterData.Keys.ToList();
                AllOptionBtnList = AllOptionBtnList.OrderBy(btn => btn.ExpireDateStr).ThenBy(btn => sortedBtns.IndexOf(btn.Security)).ToList();
            }
            // Layout of the button row and the empty-data placeholder must run on the UI thread,
            // because this method runs on the thread-pool task.
            await this.Dispatcher.BeginInvoke(() =>
            {
                SetFolderModelList(this.ActualWidth - TemporaryOptionItems.Margin.Left - LeftSpaceWidth);
                EmptyDataBorder.Visibility = _varityFutureSecurityDic.Any() ? Visibility.Collapsed : Visibility.Visible;
            }
            );
        }
        /// <summary>
        /// Reloads the option rows of OptionCommon.TemporaryOptionMarkets, sorted by exercise day
        /// in descending order. The cached rows are kept only during the first load. With
        /// ConfigureAwait(false), the rest of the method runs off the UI thread and touches only
        /// dictionaries.
        /// </summary>
        private async Task GetTemporarySecuritiesAsync()
        {
            if (_isFirstLoaded && _fieldDic.Any())
            {
                return;
            }
            _fieldDic.Clear();
            RealtimeReplyData replyData = new RealtimeReplyData(await NewProtocol.DataCenter.RequestMarketsSecurityListV2Async(OptionCommon.TemporaryOptionMarkets, 0, -1, QuoteFields.option_exercise_day, sortOrder: SortOrder.descend).ConfigureAwait(false));
            if (replyData.data != null && replyData.data.Any())
            {
                var filterData = replyData.data;
                foreach (var item in filterData)
                {
                    var expireDate = item.Value[QuoteFields.option_exercise_day].ToString();
                    if (!OptionCommon.IsTemporaryOption(expireDate))
                    {
                        // Rows that are not near expiry are skipped, whatever their position in
                        // the returned order.
                        continue;
                    }
                    // An option security appearing twice in the reply keeps its first row.
                    if (!_fieldDic.ContainsKey(item.Key))
                    {
                        _fieldDic.Add(item.Key, item.Value);
                    }
                    // For these three markets, characters 2 to 5 of the exercise day are stored as
                    // the month. They are parsed as an integer and turned back into text, so
                    // leading zeros are dropped. Strings shorter than six characters, or not
                    // numeric there, are skipped.
                    if (item.Key.Market.IsOneOf(Markets.SHENFOption, Markets.SHANGFOption, Markets.IndexOption) && expireDate.Length >= 6 && int.TryParse(expireDate.Substring(2, 4), out int month))
                    {
                        OptionCommon.OptionSecuritesMonthDic[item.Key] = month.ToString();
                    }
                }
            }
        }
        #endregion

        #region UI
        /// <summary>
        /// 点击期权种类按钮显示对应期权数据
        /// </summary>
        /// <param name="optionKind"></param>
        /// <param name="key"></param>
        /// <param name="isResetPosi"></param>
        /// <returns></returns>
        private async Task SetSelectionVarietyAsync(OptionKind optionKind, string key, bool isResetPosi = true)
        {
            await _getTemporaryOptionKindsTask;
            _selectedKey = key;
            HideAllGridControls();
            IsBorderHighLight = false;
            // When the combo box is showing and the key belongs to a button on the row, every
            // folded entry is cleared and the combo box shows the MORE text.
            if (TemporaryItemCombox.Visibility == Visibility.Visible && !FoldOptionBtnList.Any(item =>
            {
                TemporaryButtonModel disItems = item as TemporaryButtonModel;
                return disItems != null && disItems.Key == key;
            }))
            {
                foreach (var item in FoldOptionBtnList)
                {
                    item.IsSelected = false;
                }
                TemporaryItemCombox.Text = MORE;
            }
            if (_optionGridCtl != null)
            {
                _optionGridCtl.IsSelectedAll = true;
            }
            Security selectedSecurity = Security.BadSecurity;
            foreach (var item in AllOptionBtnList)
            {
                TemporaryButtonModel disItems = item as TemporaryButtonModel;
                if (disItems != null)
                {
                    if (disItems.Key == key)
                    {
                        item.IsSelected = true;
                        selectedSecurity = item.Security;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }
            await InitOptionGridsAsync();
            SetGridVisibility();
            if (isResetPosi)
            {
                MoveToSpecifiedPosition(optionKind, key);
            }
            await this.Dispatcher.BeginInvoke(() => OnSelectedFuturesSecurityChanged(selectedSecurity));
        }
        /// <summary>
        /// 异步请求数据，计算各个表格的展示
        /// </summary>
        /// <returns></returns>
        private async Task InitOptionGridsAsync()
        {
            PushStop();
            if ((DateTime.Now - _lastRequestFilteDataTime).TotalMinutes > 1)
            {
                await UpdateAllData(false);
            }
            else
            {
                return;
            }
            await Task.WhenAll(_initOptionGridListTask);
            await FillGridsDataAsync();
        }
        /// <summary>
        /// 定位到选中的期权品种对应的表格
        /// </summary>
        /// <param name="optionKind"></param>
        /// <param name="key"></param>
        private void MoveToSpecifiedPosition(OptionKind optionKind, string key)
        {
            double currentHeightPosi = 0;
            foreach (var item in AllOptionBtnList)
            {
                TemporaryButtonModel btnModel = item as TemporaryButtonModel;
                if (btnModel == null || btnModel.Key == key)
                {
                    break;
                }
                string[] temporaryKeyInfo = btnModel.Key.Split('_');
                if (_varityFutureSecurityDic.ContainsKey(btnModel.Key) && temporaryKeyInfo.Length == 3)
                {
                    var security = _varityFutureSecurityDic[btnModel.Key];
                    currentHeightPosi = currentHeightPosi + GetSecurityGridHeight(security, temporaryKeyInfo[1], btnModel.IsSerial);
                }
            }
            _optionGridCtl.SetVerScrollToSpecifyPosi(currentHeightPosi);
        }
        /// <summary>
        /// Returns false when the grid does not exist or when any of the three price dictionaries
        /// lacks the key. When folded, it converts the string exercise prices to numbers and keeps
        /// the fixed rows (filter count 1) around the latest price. Unfolded blocks use the base
        /// filtering.
        /// </summary>
        protected override bool GetFilterData(string key, double lastPrice, ref List<string> exerciseList, ref Dictionary<Security, string> callExercisePriceDic, ref Dictionary<Security, string> putExercisePriceDic, bool isFold = true)
        {
            if (_optionGridCtl == null)
            {
                return false;
            }
            if (!_exercisePriceDic.ContainsKey(key) || !_callExercisePriceDic.ContainsKey(key) || !_putExercisePriceDic.ContainsKey(key))
            {
                return false;
            }
            if (isFold)
            {
                this.GetOptionTypeData(key, lastPrice, OptionType.CallOptions, out Dictionary<Security, string> exCallPrice, out Dictionary<Security, string> exPutPrice);
                Dictionary<Security, double> doubleCallPrice = new Dictionary<Security, double>();
                Dictionary<Security, double> doublePutPrice = new Dictionary<Security, double>();
                foreach (var item in exCallPrice)
                {
                    doubleCallPrice[item.Key] = OptionCommon.GetExercisePrice(item.Value, out var _);
                }
                foreach (var item in exPutPrice)
                {
                    doublePutPrice[item.Key] = OptionCommon.GetExercisePrice(item.Value, out var _);
                }
                // 显示固定行
                this.GetMatchedKeyValuePair(false, key: key, optionType: OptionType.CallOptions, filterNum: 1, lastPrice, doubleCallPrice, doublePutPrice, _callVolumeDic, _putVolumeDic, ref exerciseList, ref callExercisePriceDic, ref putExercisePriceDic);
                return true;
            }
            else
            {
                return base.GetFilterData(key, lastPrice, ref exerciseList, ref callExercisePriceDic, ref putExercisePriceDic, isFold);
            }
        }

        /// <summary>
        /// Adds to height one block's share of the layout. An expanded block adds its exercise rows
        /// plus one row for the visible info border, and subscribes that border. A folded block
        /// adds its exercise rows only and hides the border. Both add TitleHeight. A block without
        /// exercise prices or a latest price adds nothing.
        /// </summary>
        protected override void SetSecurityInfoBorder(FutureSecurityCtl item, ref double height, bool isSelectedNormalOption = true, bool isSelectedSerialOption = true)
        {
            string securityKey = OptionCommon.GetSecuirtyKey(item.FutureSecurity, item.BtnKey, item.IsSerialOption);
            if (_optionGridCtl.ExercisePriceDic.ContainsKey(securityKey) && _latestPriceDic.ContainsKey(securityKey))
            {
                if (_optionGridCtl.VisibleMonths.Contains(securityKey))
                {
                    item.Visibility = Visibility.Visible;
                    item.VisibleStatus = true;
                    item.IsFold = false;
                    _optionGridCtl.SetSecurityInfoBorderPosition(height, _optionGridCtl.ExercisePriceDic[securityKey], _latestPriceDic[securityKey], item, _config.OrderAscending);
                    item.SubscribeAsync();
                    height = height + (_optionGridCtl.ExercisePriceDic[securityKey].Count + 1) * OptionChainCtl.RowHeight;
                }
                else
                {
                    item.Visibility = Visibility.Collapsed;
                    item.VisibleStatus = true;
                    item.IsFold = true;
                    height = height + _optionGridCtl.ExercisePriceDic[securityKey].Count * OptionChainCtl.RowHeight;
                }
                height = height + OptionChainCtl.TitleHeight;
            }
        }
        /// <summary>
        /// Clears every cache, including _fieldDic, so the new load requests the securities again.
        /// It then forces an update past the one-minute throttle.
        /// </summary>
        public async override Task RefreshPageAsync()
        {
            AllOptionBtnList.Clear();
            _varityFutureSecurityDic.Clear();
            _fieldDic.Clear();
            _loadedKeys.Clear();
            GetTemporaryOptionKinds();
            await UpdateDataAsync(true);
        }
        /// <summary>
        /// Detaches the scroll handler while it works, so its own layout changes do not start
        /// another fill. Blocks are walked in button order and heights summed. A block that starts
        /// at or above the visible end position and has no call control yet is created, filled and
        /// recorded. Example: with an end position of 600 and blocks 250 high, the blocks starting
        /// at 0, 250 and 500 load, and the one at 750 does not.
        /// </summary>
        private async Task FillGridsDataAsync()
        {
            _optionGridCtl.ScrollChangedEvent -= OptionGridCtl_ScrollChangedEvent;
            double endHeight = _optionGridCtl.GetVerScrollEndPosi();
            double currentHeight = 0;
            int count = 0;
            foreach (var btn in AllOptionBtnList)
            {
                TemporaryButtonModel btnModel = btn as TemporaryButtonModel;
                if (btnModel != null)
                {
                    var kind = _varityFutureSecurityDic.FirstOrDefault(f => f.Key == btnModel.Key);
                    // Value of the default pair, that is null, when no entry has this button's
                    // key.
                    var security = kind.Value;
                    string[] temporaryKeyInfo = btnModel.Key.Split('_');
                    if (temporaryKeyInfo.Length == 3)
                    {
                        string month = temporaryKeyInfo[1];
                        if (currentHeight <= endHeight)
                        {
                            bool ishasSecurity = false;
                            foreach (var t in _optionGridCtl.CallCtls)
                            {
                                if (t.BtnKey == month && t.FutureSecurity == security && t.IsSerialOption == btn.IsSerial)
                                {
                                    ishasSecurity = true;
                                    break;
                                }
                            }
                            if (!ishasSecurity)
                            {
                                await InitOptionSecuritiesAsync(month, security, btn.IsSerial, true);
                                await FillGridData(month, security, btn.IsSerial, true, true);
                                _loadedKeys.Add(btnModel.Key);
                            }
                        }
                        currentHeight = currentHeight + GetSecurityGridHeight(security, month, btn.IsSerial);
                        count++;
                    }
                }
            }
            SetScrollViewerHeight(currentHeight);
            _optionGridCtl.ScrollChangedEvent += OptionGridCtl_ScrollChangedEvent;
        }
        /// <summary>
        /// When every button already has a call control, the height is set to NaN so the viewer
        /// sizes itself. Otherwise the summed height is set explicitly, so the scroll bar already
        /// covers blocks not yet created.
        /// </summary>
        private void SetScrollViewerHeight(double height)
        {
            if (_optionGridCtl.CallCtls.Count == AllOptionBtnList.Count)
            {
                _optionGridCtl.SetScrollViewerHeight(Double.NaN);
            }
            else
            {
                _optionGridCtl.SetScrollViewerHeight(height);
            }
        }
        /// <summary>
        /// Height of one block. It is TitleHeight alone until exercise prices and a latest price
        /// exist for the key. After that it adds the exercise rows, plus one extra row when the
        /// block is expanded.
        /// </summary>
        private double GetSecurityGridHeight(Security security, string btnKey, bool isSerial)
        {
            double height = OptionChainCtl.TitleHeight;
            string securityKey = OptionCommon.GetSecuirtyKey(security, btnKey, isSerial);
            if (_optionGridCtl.ExercisePriceDic.ContainsKey(securityKey) && _latestPriceDic.ContainsKey(securityKey))
            {
                if (_optionGridCtl.VisibleMonths.Contains(securityKey))
                {
                    height = height + (_optionGridCtl.ExercisePriceDic[securityKey].Count + 1) * OptionChainCtl.RowHeight;
                }
                else
                {
                    height = height + _optionGridCtl.ExercisePriceDic[securityKey].Count * OptionChainCtl.RowHeight;
                }
            }
            return height;
        }

        /// <summary>
        /// Positions every block in button order, starting one pixel above a title height. Running
        /// call and put indices are shared across blocks. A block is laid out only when it has an
        /// expiry date and all four of its controls exist. With isSetAllGrid false, only blocks
        /// whose call control is not yet visible are set. The selected block also selects its
        /// latest-price row.
        /// </summary>
        private void SetGridVisibility(bool isSetAllGrid = true)
        {
            if (_optionGridCtl == null)
            {
                return;
            }
            double securitiesHeight = OptionChainCtl.TitleHeight - 1;
            int currentCallIndex = 0;
            int currentPutIndex = 0;
            foreach (var item in AllOptionBtnList)
            {
                TemporaryButtonModel btnModel = item as TemporaryButtonModel;
                if (btnModel != null)
                {
                    var security= item.Security;
                    string securityKey = btnModel.Key;
                    // 过滤掉在载入中没有加载的合约
                    if (!_loadedKeys.Contains(btnModel.Key) && !security.Market.IsFutureOrSpot())                
                    {
                        continue;
                    }
                    string[] temporaryKeyInfo = securityKey.Split('_');
                    if (temporaryKeyInfo.Length == 3 && _expireDateDic.ContainsKey(securityKey))
                    {
                        CallOptionSecurityGridCtl callCtl = _optionGridCtl.GetCallOptionCtl(security, temporaryKeyInfo[1], btnModel.IsSerial, _expireDateDic[securityKey], true);
                        PutOptionSecurityGridCtl putCtl = _optionGridCtl.GetPutOptionCtl(security, temporaryKeyInfo[1], btnModel.IsSerial, _expireDateDic[securityKey]);
                        ExercisePriceListCtl exerciseCtl = _optionGridCtl.GetExercisePriceCtl(security, temporaryKeyInfo[1], btnModel.IsSerial, _expireDateDic[securityKey]);
                        FutureSecurityCtl futureCtl = _optionGridCtl.GetFutureSecurityBorder(security, temporaryKeyInfo[1], btnModel.IsSerial, _expireDateDic[securityKey]);
                        if (callCtl != null && putCtl != null && exerciseCtl != null && futureCtl != null)
                        {
                            if (isSetAllGrid || !callCtl.IsVisible)
                            {
                                SetExerciseCtl(exerciseCtl, isSelectedNormalOption: true, isSelectedSerialOption: true);
                                SetSecurityInfoBorder(futureCtl, ref securitiesHeight, isSelectedNormalOption: true, isSelectedSerialOption: true);
                                SetCallSecurityCtl(callCtl, ref currentCallIndex, true, true);
                                SetPutSecurityCtl(putCtl, ref currentPutIndex, true, true);
                                if (btnModel.Key == _selectedKey)
                                {
                                    callCtl.SelectedLatestPriceSecurity();
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles a pick from the fold combo box. Only the chosen button stays selected, the
        /// border is highlighted, and the config is saved once the selection finishes. On an
        /// exception it logs and leaves all grids hidden.
        /// </summary>
        private async void SetFoldSelectedOptionKind(TemporaryButtonModel buttonModel)
        {
            try
            {
                if (_optionGridCtl != null)
                {
                    _optionGridCtl.IsSelectedAll = false;
                }
                HideAllGridControls();
                // 设置折叠下拉框选项
                foreach (var item in AllOptionBtnList)
                {
                    item.IsSelected = false;
                }
                buttonModel.IsSelected = true;
                await SetSelectionVarietyAsync(buttonModel.OptionKind, buttonModel.Key);
                IsBorderHighLight = true;
                this.SaveOptionConfig(TemporaryOptionModel);
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "Temporary Option board SetFoldSelectedOptionKind error:" + ex.ToString(), "");
                HideAllGridControls();
            }
        }

        #endregion
        /// <summary>
        /// Replaces _config with the model parsed from json. TemporaryOptionModel then returns that
        /// model.
        /// </summary>
        public void SetConfigJson(string json)
        {
            _config = this.GetModelWithConfigJson<TemporaryOptionConfigModel>(json);
        }
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            PushStop();
            OptionCommon.GridHeaderChangedEvent -= OptionCommon_GridHeaderChangedEvent;
            ConsoleEvents.RiseTypeChanged -= RiseTypeChangedAsync;
        }
        /// <summary>
        /// Picks the empty-data image from the White folder for the "ThemeLight" theme and from the
        /// Dark folder otherwise. The constructor calls it once, and it runs again on each theme
        /// change.
        /// </summary>
        public void HandleThemeColorChanged()
        {
            string resourceDictPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"res\EmptyData\Dark\搜索为空.png");
            if(ResourcesManager.Current.ThemeName.Equals("ThemeLight"))
            {
                resourceDictPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"res\EmptyData\White\搜索为空.png");
            }
            EmptyDataImage.Source = new BitmapImage(new Uri(resourceDictPath));
        }
    }
}
