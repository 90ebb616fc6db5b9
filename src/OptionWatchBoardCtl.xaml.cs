/*
 * Shows a grid of unusual option-activity records and lets the user filter them by exchange, by
 * underlying contract or by favorites list, and then by option kinds, unusual kinds and numeric
 * ranges. Filter settings live in an OptionWatchViewModel that is loaded from a per-account JSON
 * file at construction and saved back on most setting changes and on Dispose. Records come from
 * the shared WatchAssistDataManage singleton: RequestAllData pulls history in batches through
 * OnRequestForward, and pushed records arrive through UpdateOptionWatchData. The grid widget calls
 * back into OnIsFeedFilter to decide which records pass, and into OnRequestForward and
 * OnColumnFieldSortedAsync. While the grid may not refresh, matching new data is signalled by a
 * banner that the user clicks to refresh.
 */
using Flight.API;
using Flight.Base;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.PaintGridInterface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using static Hevo.UI.Theme;
using Hevo.Util;
using Product.FuturePro.Option;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// OptionWatchBoardCtl.xaml 的交互逻辑
    /// </summary>
    public partial class OptionWatchBoardCtl : UserControl, IDisposable, INewThemeColorChangedInterface
    {
        /// <summary>
        /// Fetches the singleton on every access, so request state and caches are shared with any
        /// other user of WatchAssistDataManage.
        /// </summary>
        WatchAssistDataManage _dataManage => WatchAssistDataManage.GetInstance();

        /// <summary>
        /// When true, SaveOptionWatchConfig only refreshes ConfigJson and skips the file write;
        /// InitWithConfig runs in the constructor before the IsDiy setter can change it, so the
        /// file read there always happens.
        /// </summary>
        bool _isDiy = false;

        /// <summary>
        /// Guard for RequestAllData: while true, a second call skips the batch loop.
        /// </summary>
        bool _isRequestHistoryData = false;

        LayoutWindow _ownerWindow;

        Widget _optionWatchDataGrid;

        Border _newDataBorder;

        /// <summary>
        /// Set once on the first Loaded event; until then RequestAllData returns at once and
        /// Rbtn_Checked neither saves nor requests, so the radio check made during construction
        /// sends no request.
        /// </summary>
        bool _isLoaded = false;

        /// <summary>
        /// Row height handed to the option watch grid in CreateOptionWatchGrid.
        /// </summary>
        private readonly double RowHeight = 28d;

        /// <summary>
        /// Upper bound on batches in one RequestAllData; with 5000 records per batch that is at
        /// most 500,000 records per call.
        /// </summary>
        private readonly int MaxRequestCount = 100;

        private OptionWatchViewModel _dataViewModel;

        /// <summary>
        /// Re-evaluated on each access; GetConfigFilePath creates the directory as a side effect
        /// and needs _ownerWindow to be set.
        /// </summary>
        private string _configFilePath => GetConfigFilePath();

        /// <summary>
        /// "No underlying" is represented by BadSecurity rather than null.
        /// </summary>
        private Hevo.Core.Security _targetSecurity = Hevo.Core.Security.BadSecurity;

        /// <summary>
        /// Get-only; the constructor attaches UpdateOptionWatchData, so invoking this delegate
        /// pushes new records into the board.
        /// </summary>
        public Action<IDictionary<long, OptionWatchAssistItemModel>> DataSubscriber { get; }

        public Hevo.Core.Security TargetSecurity
        {
            get
            {
                return _targetSecurity;
            }
            set
            {
                // Acts only on a real change: reloads when the contract filter is active, stores
                // market plus code as SecurityCode for restoring later, then saves the config.
                if (_targetSecurity != value)
                {
                    _targetSecurity = value;

                    if (_dataViewModel.FilterKey == "ContractFilter")
                    {
                        // Not awaited, so the setter returns before the reload finishes.
                        _ = RequestAllData();
                    }

                    if (!Security.IsNullOrBad(_targetSecurity))
                    {
                        // The concatenated market and code is later parsed back by new
                        // Security(string) in InitSecuritiesAsync.
                        _dataViewModel.SecurityCode = value.Market.SafeToString() + value.Code.SafeToString();
                    }
                    else
                    {
                        _dataViewModel.SecurityCode = string.Empty;
                    }

                    SaveOptionWatchConfig();
                }
            }
        }

        /// <summary>
        /// Set from the grid's first selected row in OptionRadarCtl_SecuritySelectionChanged.
        /// </summary>
        public Security SelectedOptionSecurity { get; set; }

        /// <summary>
        /// Holds the last loaded or serialized view model JSON; InitWithConfig deserializes it and
        /// SaveOptionWatchConfig overwrites it.
        /// </summary>
        public string ConfigJson { get; private set; }

        public bool IsDiy
        {
            get => _isDiy;
            set => _isDiy = value;
        }

        public OptionWatchBoardCtl(LayoutWindow ownerWindow)
        {
            InitializeComponent();
            var settingInstance = WatchAssistSettingWindow.Instance;

            // Must be set before InitWithConfig, because the config path is built from the owner
            // window's config directory name.
            _ownerWindow = ownerWindow;

            SearchTextBox.CodeChanged += SearchTextBox_CodeChanged;
            Loaded += OptionWatchBoardCtl_Loaded;
            DataSubscriber += UpdateOptionWatchData;
            IsVisibleChanged += OptionWatchBoardCtl_IsVisibleChanged;


            // Grid and banner are created first; InitWithConfig then sets _dataViewModel and
            // _initSecuritiesTask before it checks a radio button, so Rbtn_Checked already finds
            // both in place.
            InitWatchBoardCtl();
            InitWithConfig();
        }

        /// <summary>
        /// Hiding the control stops grid refreshes, so later matching data shows the banner
        /// instead; becoming visible again does not re-enable them, only UpdateOptionWatchGrid
        /// does.
        /// </summary>
        private void OptionWatchBoardCtl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                (_optionWatchDataGrid as IOptionWatchGridInterface).IsCanUpdate = false;
            }
        }

        private void OptionWatchBoardCtl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so the flag is set only on the first load.
            Loaded -= OptionWatchBoardCtl_Loaded;
            _isLoaded = true;
        }

        /// <summary>
        /// Opens the shared settings window on its option section, or focuses it if it is already
        /// visible.
        /// </summary>
        private void SettingIcon_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var settingWindow = WatchAssistSettingWindow.Instance;
            settingWindow.GotoMenuContent(WatchRange.Option);

            if (settingWindow.Visibility == Visibility.Visible)
            {
                settingWindow.Focus();
            }
            else
            {
                settingWindow.Show();
            }

            settingWindow.NeedShowWindow = true;
        }

        /// <summary>
        /// Runs on the dispatcher: resolves the typed code to an underlying, loads its options into
        /// the search box and sets TargetSecurity, which triggers reload and save.
        /// </summary>
        private void SearchTextBox_CodeChanged(Code_F obj)
        {
            Dispatcher.InvokeAsync(async () =>
            {
                var selectedSecurity = QuerySupport.ConvertSymbolToSecurity(obj.DisplayCode);

                // When symbol conversion fails but the code is a known index option underlying, it
                // is treated as a Shanghai index security.
                if (selectedSecurity == null && OptionCommon.IndexOptionSecurityCodeDic.ContainsKey(obj.DisplayCode))
                {
                    selectedSecurity = new Hevo.Core.Security(Hevo.Core.Markets.ShanghaiIndex, obj.DisplayCode);
                }

                var securities = new List<Security>();

                if (Security.IsGood(selectedSecurity))
                {
                    securities = await OptionCommon.GetOptionSecuritiesAsync(selectedSecurity);
                }

                // SearchTextBox.Securities doubles as the option set that the contract filter
                // matches against in FilterWithMarkets and OnIsFeedFilter.
                SearchTextBox.Securities = securities ?? new List<Security>();

                // A null or empty option list resets TargetSecurity to BadSecurity, which also
                // clears SecurityCode in the saved config.
                if (securities == null || securities.Count <= 0)
                {
                    TargetSecurity = Hevo.Core.Security.BadSecurity;
                }

                else
                {
                    TargetSecurity = selectedSecurity;
                }
            });
        }

        private void OptionRadarCtl_SecuritySelectionChanged(object sender, EventArgs e)
        {
            // Only the first selected security is used; an empty or missing selection does
            // nothing.
            if ((_optionWatchDataGrid as ISecurityGridSelectionInterface) is ISecurityGridSelectionInterface securityGridSelectionInterface
                && securityGridSelectionInterface.SelectedSecurities != null
                && securityGridSelectionInterface.SelectedSecurities.Count > 0)
            {
                SelectedOptionSecurity = securityGridSelectionInterface.SelectedSecurities[0];

                if (!Security.IsNullOrBad(SelectedOptionSecurity))
                {
                    FutureOrderHelper.SendFutureProcessStrMessage(SelectedOptionSecurity);
                }
            }
        }

        /// <summary>
        /// Reloads without the can-request shortcut on any sort except TimeStamp with a real order,
        /// which is the grid's default sort; e.g. TimeStamp ascending does nothing, TimeStamp None
        /// or any other field reloads.
        /// </summary>
        private async Task OnColumnFieldSortedAsync(Hevo.Core.Field field, SortOrder sortOrder)
        {
            if (!(QuoteFields.TimeStamp).Equals(field) || sortOrder == SortOrder.None)
            {
                await RequestAllData(false);
            }
        }

        /// <summary>
        /// With isNeedFilter true and nothing left to request, it only refreshes the grid from
        /// cached data; otherwise it loads batches until the data manager stops allowing forward
        /// requests or MaxRequestCount is reached.
        /// </summary>
        public async Task RequestAllData(bool isNeedFilter = true)
        {
            if (!_isLoaded)
            {
                return;
            }

            if (isNeedFilter && !_dataManage.IsCanRequestForward)
            {
                UpdateOptionWatchGrid();
                return;
            }

            // The flag stops a second call from starting another batch loop while one is still
            // awaiting; a second call skips the loop.
            if (!_isRequestHistoryData)
            {
                _isRequestHistoryData = true;
                (_optionWatchDataGrid as IOptionWatchGridInterface).IsCanUpdate = false;

                var maxRequestTime = MaxRequestCount;

                var times = 0;
                while (times < maxRequestTime)
                {
                    if (!_dataManage.IsCanRequestForward)
                    {
                        break;
                    }

                    // Only when GridDataOrderBegin is 0 does each batch refilter the grid;
                    // otherwise the batch only records timestamps and the banner is shown.
                    bool isUpdateDataTable = (_optionWatchDataGrid as IOptionWatchGridInterface).GridDataOrderBegin == 0;
                    await OnRequestForward(5000, isUpdateDataTable);

                    if (!isUpdateDataTable)
                    {
                        // Invoke runs the visibility change on the UI thread whichever thread the
                        // continuation resumes on.
                        Dispatcher.Invoke(() =>
                        {
                            _newDataBorder.Visibility = Visibility.Visible;
                        });
                    }

                    times++;
                }

                _isRequestHistoryData = false;
            }
        }

        /// <summary>
        /// Requests up to count records, adds each new timestamp to the grid's AllDateTimeList
        /// once, and refilters with FilterDataHandler(false) only when records arrived and
        /// isUpdateDataGrid is set. The returned flag tells the grid, which also calls this through
        /// RequestForwardHandler, whether more records can be fetched.
        /// </summary>
        private async Task<bool> OnRequestForward(int count, bool isUpdateDataGrid)
        {
            if (_dataManage.IsCanRequestForward)
            {
                var models = await _dataManage.RequestDataForward(count);

                if ((_optionWatchDataGrid as IOptionWatchGridInterface) is IOptionWatchGridInterface optionWatchGrid)
                {
                    if (models.Any())
                    {
                        foreach (var item in models)
                        {
                            if (!optionWatchGrid.AllDateTimeList.Contains(item.Timestamp))
                            {
                                optionWatchGrid.AllDateTimeList.Add(item.Timestamp);
                            }
                        }

                        if (isUpdateDataGrid)
                        {
                            if (optionWatchGrid.FilterDataHandler is not null)
                            {
                                await optionWatchGrid.FilterDataHandler(false);
                            }
                        }
                    }
                }
            }

            return _dataManage.IsCanRequestForward;
        }

        /// <summary>
        /// Stores the radio button's Tag as FilterKey and sends the matching CbasControl action;
        /// any tag other than the two named keys is treated as the favorites list.
        /// </summary>
        private async void Rbtn_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton radioButton)
            {
                if (radioButton.Tag is string key)
                {
                    _dataViewModel.FilterKey = key;
                    if (key == "ExchangeFilter")
                    {
                        CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "按交易所"});
                    }
                    else if(key == "ContractFilter")
                    {
                        // Waits for the saved underlying's options to be loaded, so the request
                        // below filters against a populated SearchTextBox.Securities.
                        await _initSecuritiesTask;
                        CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "按合约标的" });
                    }
                    else
                    {
                        CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "按自选列表"});
                    }
                }
            }

            if (_isLoaded)
            {
                SaveOptionWatchConfig();
                _ = RequestAllData();
            }
        }

        /// <summary>
        /// Saves first, then sends a CbasControl action whose path ends with the checkbox's Content
        /// text.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            SaveOptionWatchConfig();

            if (sender is CheckBox checkBox)
            {
                if (checkBox.Tag is string key)
                {
                    // The six keys 实值Call through 平值Put reload only while the exchange filter is
                    // active; all other keys always reload.
                    if (key == WatchAssistKey.实值Call.ToString() || key == WatchAssistKey.实值Put.ToString() || key == WatchAssistKey.虚值Call.ToString() || key == WatchAssistKey.虚值Put.ToString() || key == WatchAssistKey.平值Call.ToString() || key == WatchAssistKey.平值Put.ToString())
                    {
                        CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "按交易所", checkBox.Content.ToString() });

                        if (_dataViewModel.FilterKey != "ExchangeFilter")
                        {
                            return;
                        }
                        _ = RequestAllData();
                    }
                    else if(key == WatchAssistKey.认购放量.ToString() || key == WatchAssistKey.认沽放量.ToString() || key == WatchAssistKey.认购缩量.ToString() || key == WatchAssistKey.认沽缩量.ToString())
                    {
                        CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "异动类型", checkBox.Content.ToString() });

                        _ = RequestAllData();
                    }
                    else
                    {
                        CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "期权筛选", checkBox.Content.ToString() });
                        _ = RequestAllData();
                    }
                }
            }
        }

        /// <summary>
        /// Saves, shows and clears any ErrorMessage held by the view model, and sends a range
        /// action only when the text differs from LastText captured in TextBox_GotFocus. No data
        /// request is made here.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            SaveOptionWatchConfig();

            if (sender is FlightTextBoxWithUpDown flightTextBoxWithUpDown)
            {
                if (flightTextBoxWithUpDown.Tag is string key)
                {
                    var lastValue = flightTextBoxWithUpDown.LastText;

                    if (!string.IsNullOrEmpty(_dataViewModel.ErrorMessage))
                    {
                        MessageTipWindowShow.GlobalTipShow(_dataViewModel.ErrorMessage, "DrawingGroup.Warning");
                        _dataViewModel.ErrorMessage = string.Empty;
                    }

                    if (!lastValue.Equals(flightTextBoxWithUpDown.Text))
                    {
                        // Keys outside the three named pairs fall through to the trade volume
                        // range action.
                        if(key == "MinLeftDays" || key == "MaxLeftDays")
                        {
                            CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "剩余天数范围", "设置" });
                        }
                        else if(key == "MinPositionVolume" || key == "MaxPositionVolume")
                        {
                            CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "日持仓量范围", "设置" });
                        }
                        else if(key == "MinTradeAmount" || key == "MaxTradeAmount")
                        {
                            CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "日成交额范围", "设置" });
                        }
                        else
                        {
                            CbasControl.SendActionInPage(1, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new[] { "期权异动", "日成交量范围", "设置" });
                        }
                    }
                }
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is FlightTextBoxWithUpDown flightTextBoxWithUpDown)
            {
                flightTextBoxWithUpDown.LastText = flightTextBoxWithUpDown.Text;
            }
        }

        /// <summary>
        /// Enter moves focus to WatchAssistGrid, which makes the text box lose focus and so runs
        /// TextBox_LostFocus; Focusable is turned on only for this move.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Enter) && sender is System.Windows.Controls.TextBox)
            {
                WatchAssistGrid.Focusable = true;
                WatchAssistGrid.Focus();
                WatchAssistGrid.Focusable = false;
            }
        }

        /// <summary>
        /// Taking focus first makes any edited text box lose focus and save before filtering.
        /// Removing the handler and disabling the button blocks a second press until the request
        /// and a 500 ms pause have finished, after which everything is restored.
        /// </summary>
        private async void FilterBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FilterBtn.Focusable = true;
            FilterBtn.Focus();
            FilterBtn.PreviewMouseDown -= FilterBtn_PreviewMouseDown;
            FilterBtn.IsEnabled = false;
            FilterBtn.Content = "筛选中...";

            await _dataManage.UpdateRealQuoteFieldsAsync();

            if (_optionWatchDataGrid is IOptionWatchGridInterface)
            {
                await RequestAllData();
            }

            await Task.Delay(500);
            FilterBtn.Content = "筛选";
            FilterBtn.IsEnabled = true;
            FilterBtn.Focusable = false;
            FilterBtn.PreviewMouseDown += FilterBtn_PreviewMouseDown;
        }

        /// <summary>
        /// Fetches up to 200 more records without per-batch refiltering, then UpdateOptionWatchGrid
        /// re-enables updates, hides the banner and refilters; Handled stops the click from
        /// reaching the grid beneath.
        /// </summary>
        private async void NewDataBorder_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            await OnRequestForward(200, false);
            UpdateOptionWatchGrid();
            e.Handled = true;
        }

        /// <summary>
        /// The collapse buttons only swap their own visibility here.
        /// </summary>
        private void UpCollapseBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UpCollapseBtn.Visibility = Visibility.Collapsed;
            DownCollapseBtn.Visibility = Visibility.Visible;
        }

        private void DownCollapseBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UpCollapseBtn.Visibility = Visibility.Visible;
            DownCollapseBtn.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Started in InitWithConfig before any radio button is checked, so Rbtn_Checked can always
        /// await it.
        /// </summary>
        private Task _initSecuritiesTask;

        /// <summary>
        /// Reads the config file into ConfigJson, deserializes it and falls back to a default view
        /// model when deserialization yields null, then binds the view model and selects the saved
        /// filter's radio button.
        /// </summary>
        private void InitWithConfig()
        {
            if (!_isDiy)
            {
                if (File.Exists(_configFilePath))
                {
                    var json = File.ReadAllText(_configFilePath);
                    SetConfigJson(json);
                }
            }

            var viewModel = JsonHelper.DeserializeObjectByString<OptionWatchViewModel>(ConfigJson);
            if (viewModel == null)
            {
                _dataViewModel = new OptionWatchViewModel();
            }
            else
            {
                _dataViewModel = viewModel;
            }

            DataContext = _dataViewModel;

            // Runs the underlying lookup on the thread pool; the search box text is set through
            // Dispatcher.Invoke inside.
            _initSecuritiesTask = Task.Run(async () =>
            {
                await InitSecuritiesAsync();
            });

            // Any FilterKey other than ExchangeFilter or ContractFilter selects the favorites list
            // button.
            if (_dataViewModel.FilterKey == "ExchangeFilter")
            {
                RbtnExchange.IsChecked = true;
            }
            else if (_dataViewModel.FilterKey == "ContractFilter")
            {
                RbtnContract.IsChecked = true;
            }
            else
            {
                RbtnFavorList.IsChecked = true;
            }
        }

        /// <summary>
        /// Rebuilds the underlying from SecurityCode, loads its options into the search box and
        /// shows its code; nothing happens when SecurityCode is empty or does not parse.
        /// </summary>
        private async Task InitSecuritiesAsync()
        {
            if (!string.IsNullOrEmpty(_dataViewModel.SecurityCode))
            {
                var senderSecurity = new Security(_dataViewModel.SecurityCode);

                if (!Security.IsNullOrBad(senderSecurity))
                {
                    var securities = await OptionCommon.GetOptionSecuritiesAsync(senderSecurity);

                    if (securities != null)
                    {
                        SearchTextBox.Securities = securities;
                    }

                    Dispatcher.Invoke(() =>
                    {
                        SearchTextBox.SetText(new Code_F(senderSecurity.Code.SafeToString()), true);
                    });
                }
            }
        }

        /// <summary>
        /// Builds BaseDirectory/users/{account}/MultiScreen/{config
        /// directory}/OptionPage/OptionWatchBoardConfig.json and creates the directory when absent,
        /// so every read of _configFilePath can touch the disk.
        /// </summary>
        private string GetConfigFilePath()
        {
            string account = Ths.Sdk.NewProtocol.CurrentToken.Info.Account;
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("users/{0}/MultiScreen/{1}/OptionPage/", account, _ownerWindow.OptionPageConfigInstance.ConfigDirectoryName));
            string file = dir + "OptionWatchBoardConfig.json";

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return file;
        }

        /// <summary>
        /// Always refreshes ConfigJson, but writes the file only outside Diy mode; any
        /// serialization or file exception is logged and not rethrown.
        /// </summary>
        private void SaveOptionWatchConfig()
        {
            try
            {
                ConfigJson = JsonHelper.SerializeObjectByModel(_dataViewModel);

                if (!_isDiy)
                {
                    File.WriteAllText(_configFilePath, ConfigJson);
                }
            }
            catch(Exception e)
            {
                APMLogger.AddQuoteExceptionAndLocal(e, "SaveOptionWatchBoardConfig", $"Save Option Config to File Error:{e}");
            }
        }

        /// <summary>
        /// The banner starts collapsed and sits bottom-aligned over the grid in row 3; its 70%
        /// opacity background is rebuilt in HandleThemeColorChanged.
        /// </summary>
        public Border CreateNewDataBorder()
        {
            var background = SolidColorBrushes.MakeOpacityBrush(BrushKeys.T2, 0.7);

            var border = new Border
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                Height = 25,
                CornerRadius = new CornerRadius(3),
                Visibility = Visibility.Collapsed,
                Margin = new Thickness(0, 0, 13, 13),
                Background = background
            };

            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            var textBlock = new TextBlock
            {
                Text = "有新的异动记录待查看",
                Margin = new Thickness(0, 0, 5, 0)
            };
            textBlock.SetForegroundKey(BrushKeys.C2);
            stackPanel.Children.Add(textBlock);
            Hevo.UI.Controls.HevoIcon icon = new("DrawingGroup.Refresh")
            {
                Width = 16
            };
            stackPanel.Children.Add(icon);
            border.Child = stackPanel;
            return border;
        }

        /// <summary>
        /// Builds the paint grid function list with a go-to-quote-page parameter that does not
        /// replace the list, creates the option watch widget, configures its display, and hooks its
        /// selection, sort, forward-request and feed-filter callbacks before binding the five
        /// context menu entries.
        /// </summary>
        private Widget CreateOptionWatchGrid()
        {
            var paintGrid = ModuleHost.CreateObject(WidgetKeys.PaintGridComponent) as IPaintGridComponentAgent;
            var compontentList = paintGrid.DefaultComponentList;

            var defaultMenuList = new List<PaintGridMenuType>()
            {
                PaintGridMenuType.INSERT,
                PaintGridMenuType.SCREENSHOT,
                PaintGridMenuType.SYNCHRONIZE,
                PaintGridMenuType.SEND_TO_PAGE,
                PaintGridMenuType.GO_TO_QUATATION_PAGE
            };

            var goToQuatationPageParam = new GoToQuatationPageParam()
            {
                IsReplaceList = false
            };

            var functionList = new List<IPaintGridFunction>();
            var functionDic = new Dictionary<PaintGridComponentType, GridComponentBaseParams>() {
                { PaintGridComponentType.GO_TO_QUATATION_PAGE, goToQuatationPageParam}
            };

            paintGrid.InitFunctionByComponentType(compontentList, functionDic, ref functionList);

            var optionWatchGrid = ModuleHost.CreateWidget(WidgetKeys.OptionWatchSecurityGrid);
            optionWatchGrid.CastGroup = WidgetGroups.InLayout;
            optionWatchGrid.CastGroupType = WidgetGroupType.UpDown;

            (optionWatchGrid as ISecurityGrid).DisplayName = Hevo.CompositeControl.Helper.LangHelper.GetText("UIWordsOptionUnusual", "期权异动");
            (optionWatchGrid as ISecurityGrid).GridBlock = Blocks.OptionWatchAssist;
            (optionWatchGrid as ISecurityGrid).IsSecurityRepeatable = true;
            (optionWatchGrid as ISecurityGridViewInterface).FrozenColumnCount = 0;
            (optionWatchGrid as ISecurityGridViewInterface).ColumnWidthChangeable = false;
            (optionWatchGrid as ISecurityGridViewInterface).ColumnDraggable = false;
            (optionWatchGrid as IOptionWatchGridInterface).RowHeight = RowHeight;
            (optionWatchGrid as IBoardTypeSettable).SetBoardType(board_type.option_watch);
            (optionWatchGrid as ISecurityGridScrollBar).IsFloatHorizontalScrollbar = false;
            (optionWatchGrid as IBoardTypeSettable).SetDefaultFields(QuoteFields.TimeStamp, SortOrder.Decending);

            (optionWatchGrid as ISecurityGridSelectionInterface).SecuritySelectionChanged += OptionRadarCtl_SecuritySelectionChanged;
            (optionWatchGrid as IOptionWatchGridInterface).ColumnFieldSortedHandler += OnColumnFieldSortedAsync;
            (optionWatchGrid as IOptionWatchGridInterface).RequestForwardHandler += OnRequestForward;
            (optionWatchGrid as IOptionWatchGridInterface).IsFeedFilterFunc += OnIsFeedFilter;

            paintGrid.BindChartGroupContextMenu(optionWatchGrid as ISecurityGrid, defaultMenuList, ref functionList);
            paintGrid.RegisterFunctionByComponentType(optionWatchGrid as ISecurityGrid, functionList);
            return optionWatchGrid;
        }

        /// <summary>
        /// Creates each element only when still null, so repeated calls add nothing; the banner is
        /// added after the grid in the same row, so it draws on top.
        /// </summary>
        private void InitWatchBoardCtl()
        {
            if (_optionWatchDataGrid == null)
            {
                _optionWatchDataGrid = CreateOptionWatchGrid();
                WatchAssistGrid.Children.Add(_optionWatchDataGrid);
                Grid.SetRow(_optionWatchDataGrid, 3);
            }

            if (_newDataBorder == null)
            {
                _newDataBorder = CreateNewDataBorder();
                _newDataBorder.PreviewMouseUp += NewDataBorder_PreviewMouseUp;
                WatchAssistGrid.Children.Add(_newDataBorder);
                Grid.SetRow(_newDataBorder, 3);
            }
        }

        /// <summary>
        /// Rejects every record when the active source set is empty or no option kinds or unusual
        /// kinds are selected. Otherwise a record needs valid fields, a source match, a kind match
        /// and every value inside its inclusive range; amount bounds are scaled by 10000, so
        /// MinTradeAmount 5 and MaxTradeAmount 20 accept DayTransactionAmount from 50,000 to
        /// 200,000.
        /// </summary>
        private bool OnIsFeedFilter(OptionWatchAssistItemModel model)
        {
            if ((_dataViewModel.FilterKey == "ExchangeFilter" && _dataViewModel.GetSelectedMarkets().Count() == 0)
                || (_dataViewModel.FilterKey == "ContractFilter" && SearchTextBox.Securities.Count == 0)
                || (_dataViewModel.FilterKey == "FavorListFilter" && _dataManage.SelfStock.Count == 0)
                || (_dataViewModel.GetSelectedOptionKinds().Count == 0 || _dataViewModel.GetSeletedAbnormalKinds().Count() == 0))
            {
                return false;
            }

            if (!model.IsFieldsInValid && FilterWithMarkets(model) && FilterWithAbnormalKinds(model) && FilterWithOptionKinds(model)
                && model.DaysLeft >= _dataViewModel.MinLeftDays && model.DaysLeft <= _dataViewModel.MaxLeftDays && model.DayTransactionCount >= _dataViewModel.MinTradeVolume && model.DayTransactionCount <= _dataViewModel.MaxTradeVolume
                && model.Position >= _dataViewModel.MinPositionVolume && model.Position <= _dataViewModel.MaxPositionVolume && model.DayTransactionAmount >= _dataViewModel.MinTradeAmount * 10000 && model.DayTransactionAmount <= _dataViewModel.MaxTradeAmount * 10000)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exchange mode matches the record's market, with IsUCFSOption records counted under
        /// OptionCommon.ShangNengYuan; contract mode needs the security in
        /// SearchTextBox.Securities; any other key checks the favorites SelfStock list.
        /// </summary>
        private bool FilterWithMarkets(OptionWatchAssistItemModel itemDataModel)
        {
            bool marketFlage = false;
            if (_dataViewModel.FilterKey == "ExchangeFilter")
            {
                var market = (itemDataModel as WatchAssistItemDataModel).Security.Market;

                if (itemDataModel.IsUCFSOption) market = OptionCommon.ShangNengYuan;

                if (market.IsOneOf(_dataViewModel.GetSelectedMarkets())) marketFlage = true;
            }
            else if (_dataViewModel.FilterKey == "ContractFilter")
            {
                if (SearchTextBox.Securities.Contains((itemDataModel as WatchAssistItemDataModel).Security)) marketFlage = true;
            }
            else
            {
                if (_dataManage.SelfStock.Contains((itemDataModel as WatchAssistItemDataModel).Security)) marketFlage = true;
            }

            return marketFlage;
        }

        /// <summary>
        /// A record passes only when its UnusualName string is among the selected unusual kinds; a
        /// null selection rejects it.
        /// </summary>
        private bool FilterWithAbnormalKinds(OptionWatchAssistItemModel itemModel)
        {
            var abnormalKinds = _dataViewModel.GetSeletedAbnormalKinds();
            if (abnormalKinds != null)
            {
                if (abnormalKinds.Contains((itemModel as WatchAssistItemDataModel).UnusualName.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Kind and moneyness share one selection list, and a record passes only when the names of
        /// both its OptionKindType and its OptionMoneyType appear in it.
        /// </summary>
        private bool FilterWithOptionKinds(OptionWatchAssistItemModel itemModel)
        {
            var optionKinds = _dataViewModel.GetSelectedOptionKinds();
            if (optionKinds != null)
            {
                if (optionKinds.Contains(itemModel.OptionKindType.ToString()))
                {
                    if (optionKinds.Contains(itemModel.OptionMoneyType.ToString()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the banner brush so it follows the new theme's T2 color.
        /// </summary>
        public void HandleThemeColorChanged()
        {
            var background = SolidColorBrushes.MakeOpacityBrush(BrushKeys.T2, 0.7);
            _newDataBorder.Background = background;
        }

        /// <summary>
        /// Only stores the JSON; it takes effect when InitWithConfig deserializes ConfigJson.
        /// </summary>
        public void SetConfigJson(string json)
        {
            ConfigJson = json;
        }

        /// <summary>
        /// With no records it seeds the grid's empty caches from the data manager and refreshes.
        /// Otherwise it checks whether any pushed record passes OnIsFeedFilter, calling it only
        /// until the first match; a match shows the banner while refreshes are off, or else
        /// refilters. It does not add the records itself.
        /// </summary>
        public void UpdateOptionWatchData(IDictionary<long, OptionWatchAssistItemModel> addDatas)
        {
            if (_optionWatchDataGrid is IOptionWatchGridInterface optionWatchGrid)
            {
                if (addDatas == null || addDatas.Count == 0)
                {
                    if (optionWatchGrid.AllWatchDataCacheDic == null || optionWatchGrid.AllWatchDataCacheDic.IsEmpty)
                    {
                        optionWatchGrid.AllWatchDataCacheDic = _dataManage.FilterOptionWatchDataCacheDic;
                        optionWatchGrid.AllSecurityCacheDic = _dataManage.AllSecurityCacheDic;
                    }
                    UpdateOptionWatchGrid();
                    return;
                }

                bool hasFilterData = false;
                foreach (var kv in addDatas)
                {
                    if (!hasFilterData && OnIsFeedFilter(kv.Value))
                    {
                        hasFilterData = true;
                    }
                }

                if (hasFilterData)
                {
                    if (!optionWatchGrid.IsCanUpdate)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            _newDataBorder.Visibility = Visibility.Visible;
                        });
                    }
                    else
                    {
                        if (optionWatchGrid.FilterDataHandler is not null)
                        {
                            // The handler's result is not awaited here.
                            optionWatchGrid.FilterDataHandler(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-enables grid refreshes, hides the banner and refilters; Dispatcher.Invoke lets
        /// callers on any thread use it.
        /// </summary>
        public void UpdateOptionWatchGrid()
        {
            if (_optionWatchDataGrid is IOptionWatchGridInterface optionWatchGrid)
            {
                optionWatchGrid.IsCanUpdate = true;

                Dispatcher.Invoke(() =>
                {
                    _newDataBorder.Visibility = Visibility.Collapsed;
                });

                if (optionWatchGrid.FilterDataHandler is not null)
                {
                    optionWatchGrid.FilterDataHandler(true);
                }
            }
        }

        /// <summary>
        /// Saves the current settings one last time.
        /// </summary>
        public void Dispose()
        {
            SaveOptionWatchConfig();
        }
    }
}
