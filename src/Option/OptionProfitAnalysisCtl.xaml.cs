/*
 * Shows a profit-analysis panel for options on a chosen underlying security: a native header with
 * live price and option expiry, and an embedded web page that does the analysis. Selecting a
 * security through CurSecurity (from the search box, saved config or fallback lookup) refreshes
 * the price snapshot, restarts the live push subscription, recomputes expiry text, and tells the
 * web page through changeUnderlyingAsset. Trade-type and normal/series choices are mirrored to the
 * page with further script calls. The view model is saved as JSON after each change.
 * OptionPageHelper events keyed by this instance's guid let another page set the trade type or
 * option security without echoing back to the web page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CefSharp;
using Flight.Base;
using Hevo.CompositeControl;
using Hevo.CompositeControl.WebIntegration;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Core.Protocols;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using Ths.Sdk;
using static Ths.Sdk.AppService;
namespace Product.FuturePro.Option
{
    public partial class OptionProfitAnalysisCtl : UserControl, IDisposable, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Underlying security driving the panel; stays BadSecurity until InitSecuritiesAsync or a
        /// search picks a security that has options.
        /// </summary>
        private Security _security = Security.BadSecurity;
        private Security _optionSecurity = Security.BadSecurity;
        /// <summary>
        /// The same field list is used for the one-off snapshot in RequestSecurityFieldsAsync, the
        /// live subscription and parsing each push.
        /// </summary>
        private List<QuoteField> _subScribeFields = new()
        {
            QuoteFields.security_name,
            QuoteFields.latest,
            QuoteFields.prev_close,
            QuoteFields.open,
            QuoteFields.pre_settlement,
            QuoteFields.futures_rise_amount,
            QuoteFields.futures_rise_percentage
        };
        /// <summary>
        /// Live push jobs for _security; Subscribe leaves exactly one after it finishes, PushStop
        /// empties it, and an empty list is what IsVisibleChanged treats as not subscribed.
        /// </summary>
        private List<DataPushJob> _pushJobs = new List<DataPushJob>();
        private string _configJson;
        /// <summary>
        /// Previous latest price handed to OptionCommon.GetSecurityPriceInfo on each push;
        /// RequestSecurityFieldsAsync resets it from the snapshot, using double.MinValue when the
        /// latest price is missing or NaN.
        /// </summary>
        private double _lastPrice = -1;
        private string _foregroundKey;
        /// <summary>
        /// Cached expiry date as "yyyy-MM-dd"; the CurSecurity setter clears it so
        /// GetOptionExpireDateTimeAsync fetches the exercise day again for the new underlying.
        /// </summary>
        private string _expireDateStr = string.Empty;
        /// <summary>
        /// _codeStr, _marketStr and _varietyCodeStr hold the underlying as last sent to the web
        /// page and are reused by the normal/series button handlers.
        /// </summary>
        private string _codeStr;
        private string _marketStr;
        private string _varietyCodeStr;
        /// <summary>
        /// Market of the option list in use; when empty the CurSecurity setter skips
        /// changeUnderlyingAsset.
        /// </summary>
        private string _optionMarketStr = string.Empty;
        private bool _isBuy = true;
        private bool _isCall = true;
        private bool _isDiy;
        /// <summary>
        /// Whether the series list was in use when the expiry was last read;
        /// GetOptionExpireDateTimeAsync refetches when the current button state differs from it.
        /// </summary>
        private bool _isSerial;
        /// <summary>
        /// Cleared around changes that came from the web page side so
        /// ComboxTradeType_SelectionChanged and CurSecurity do not send the same change back as
        /// script.
        /// </summary>
        private bool _isNeedNotifyWeb = true;
        private CefWPFBrowser _optionProfitWebBrowser;
        private ProfitAnalysisViewModel _dataViewModel;
        /// <summary>
        /// Per-instance key used to register with OptionPageHelper and passed as the last URL
        /// argument of the web page.
        /// </summary>
        private readonly string _guid = Guid.NewGuid().ToString("D");
        private LayoutWindow _ownerWindow;
        /// <summary>
        /// Supplier of a fallback underlying, asked by InitSecuritiesAsync when no security was
        /// saved in the config.
        /// </summary>
        public Func<Task<Security>> GetOptionDataBoardSecurity;
        public Security CurSecurity
        {
            get
            {
                return _security;
            }
            set
            {
                // Clearing the cached expiry forces GetOptionExpireDateTimeAsync to query the
                // exercise day of the new underlying's options.
                _security = value;
                _expireDateStr = string.Empty;
                // UpdateSerialBtnStateAsync is not awaited here, so _optionMarketStr
                // and the button visibility may still hold the previous contract's values when the
                // checks below run.
                UpdateSerialBtnStateAsync();
                // When both buttons are shown, a new underlying always starts on the normal option
                // list.
                if (NormalOptionBtn.Visibility == Visibility.Visible && SerialOptionBtn.Visibility == Visibility.Visible)
                {
                    NormalOptionBtnModel.IsSelected = true;
                    SerialOptionBtnModel.IsSelected = false;
                }
                if (Security.IsGood(_security))
                {
                    // For index futures, listeners are told about the related index security when
                    // OptionCommon can resolve one, otherwise about the future itself.
                    if (_security.Market == Markets.IndexFuture)
                    {
                        Security indexStockSecurity = OptionCommon.GetIndexStockSecurity(value, out string _);
                        if (Security.IsGood(indexStockSecurity))
                        {
                            Action<Security> futuresSecuritySelectionChangedEvent = this.FuturesSecuritySelectionChangedEvent;
                            if (futuresSecuritySelectionChangedEvent != null)
                                futuresSecuritySelectionChangedEvent(indexStockSecurity);
                        }
                        else
                        {
                            Action<Security> futuresSecuritySelectionChangedEvent = this.FuturesSecuritySelectionChangedEvent;
                            if (futuresSecuritySelectionChangedEvent != null)
                                futuresSecuritySelectionChangedEvent(value);
                        }
                    }
                    else
                    {
                        Action<Security> futuresSecuritySelectionChangedEvent = this.FuturesSecuritySelectionChangedEvent;
                        if (futuresSecuritySelectionChangedEvent != null)
                            futuresSecuritySelectionChangedEvent(value);
                    }
                    // Not awaited: the snapshot, push restart and header text update continue
                    // after the setter returns.
                    RefreshPageInfoAsync();
                    if (_isNeedNotifyWeb && !string.IsNullOrEmpty(_optionMarketStr))
                    {
                        _codeStr = _security.Code.ToString();
                        _marketStr = _security.Market.IsNewMarket() ? _security.Market.ToString() : _security.Market.Info.OldID.ToString();
                        // The variety code is the code with its last four characters dropped, e.g.
                        // a six-character code gives its first two characters.
                        _varietyCodeStr = _security.Code.ToString().Substring(0, _security.Code.ToString().Length - 4);
                        if (_security.Market == Markets.IndexFuture)
                        {
                            Security indexStockSecurity = OptionCommon.GetIndexStockSecurity(_security, out string code);
                            if (Security.IsGood(indexStockSecurity))
                            {
                                _codeStr = code;
                                _marketStr = indexStockSecurity.Market.IsNewMarket() ? indexStockSecurity.Market.ToString() : indexStockSecurity.Market.Info.OldID.ToString();
                                _varietyCodeStr = indexStockSecurity.Code.ToString();
                            }
                        }
                        // Arguments are the underlying code, its market (new market name or old
                        // numeric ID), variety code and the option market from
                        // UpdateSerialBtnStateAsync.
                        var funcText = $"changeUnderlyingAsset('{_codeStr}','{_marketStr}','{_varietyCodeStr}','{_optionMarketStr}')";
                        ExecuteWebJSFunction(funcText);
                    }
                    // Stored as market text followed by code; InitSecuritiesAsync rebuilds the
                    // security from this string on the next load.
                    _dataViewModel.SecurityCode = value.Market.SafeToString() + value.Code.SafeToString();
                }
                else
                {
                    _dataViewModel.SecurityCode = string.Empty;
                }
                // Saved on every assignment, including a bad security, which persists an empty
                // SecurityCode.
                SaveProfitAnalysisConfig();
            }
        }
        public Security OptionSecurity
        {
            get
            {
                return _optionSecurity;
            }
            set
            {
                // Same or bad values are ignored; listeners are notified before the field is
                // updated, so a handler reading OptionSecurity still sees the previous value.
                if (_optionSecurity != value && Security.IsGood(value))
                {
                    Action<Security> optionSecuritySelectionChangedEvent = this.OptionSecuritySelectionChangedEvent;
                    if (optionSecuritySelectionChangedEvent != null)
                        optionSecuritySelectionChangedEvent(value);
                    _optionSecurity = value;
                }
            }
        }
        public OptionButtonModel NormalOptionBtnModel = new OptionButtonModel()
        {
            DisplayText = "常规"
        };
        public OptionButtonModel SerialOptionBtnModel = new OptionButtonModel()
        {
            DisplayText = "系列"
        };
        public event Action<Security> FuturesSecuritySelectionChangedEvent;
        public event Action<Security> OptionSecuritySelectionChangedEvent;
        /// <summary>
        /// Per-account, per-layout path under the application folder; reading it creates the folder
        /// if missing, and it needs _ownerWindow's page config to be set.
        /// </summary>
        public string ConfigFilePath
        {
            get
            {
                string accountName = NewProtocol.CurrentToken.Info.Account;
                string folderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("users/{0}/MultiScreen/{1}/OptionPage/", accountName, _ownerWindow.OptionPageConfigInstance.ConfigDirectoryName));
                string fileName = folderPath + $"OptionProfitAnalysisConfig.json";
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);
                return fileName;
            }
        }
        public string ConfigJson
        {
            get
            {
                return _configJson;
            }
            set
            {
                _configJson = value;
            }
        }
        /// <summary>
        /// isDiy makes the panel keep its config only in ConfigJson, never reading or writing the
        /// file.
        /// </summary>
        public OptionProfitAnalysisCtl(LayoutWindow ownerWindow, bool isDiy)
        {
            InitializeComponent();
            _ownerWindow = ownerWindow;
            _isDiy = isDiy;
            NormalOptionBtn.DataContext = NormalOptionBtnModel;
            SerialOptionBtn.DataContext = SerialOptionBtnModel;
            SearchTextBox.TxtMain.TextBoxHoverBackground = Brushes.Transparent;
            SearchTextBox.TxtMain.TextBoxHoverBorderBrush = Brushes.Transparent;
            SearchTextBox.BorderThickness = new Thickness(1);
            SearchTextBox.BorderBrushKey = BrushKeys.L2;
            SearchTextBox.HoverBorderBrushKey = BrushKeys.L3;
            SearchTextBox.CodeChanged += new Action<Code_F>(SearchTextBox_CodeChanged);
            SearchTextBox.LostFocus += new System.Windows.RoutedEventHandler(SearchTextBox_LostFocus);
            ComboxTradeType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(ComboxTradeType_SelectionChanged);
            // Rise/fall display mode changes re-run the price refresh so the header colours and
            // text follow the new mode.
            ConfigAccessor.Subscribe<ChartShowConfig, int>((s) => s.RiseAndFallMode, RiseTypeChangedAsync);
            Loaded += new System.Windows.RoutedEventHandler(OptionProfitAnalysisCtl_Loaded);
            IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(OptionProfitAnalysisCtl_IsVisibleChanged);
            // The guid must be registered before the per-guid event entries below can be
            // subscribed; Dispose removes these handlers again.
            OptionPageHelper.GetInstance().RegisterEvent(_guid);
            OptionPageHelper.GetInstance().SetTradeTypeEventDic[_guid] += OptionMarketPage_SetTradeTypeEvent;
            OptionPageHelper.GetInstance().SetOptionSecurityEventDic[_guid] += OptionMarketPage_SetOptionSecurityEvent;
        }
        /// <summary>
        /// Order matters: index option codes are loaded first because the search and index lookups
        /// use them, then config and underlying, then prices, and the web page opens last so its
        /// URL includes the chosen underlying.
        /// </summary>
        private async void OptionProfitAnalysisCtl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            await OptionCommon.GetIndexOptionSecuritiesAsync();
            await InitWithConfigAsync();
            await RefreshPageInfoAsync();
            OpenProfitAnalysisWebPage();
            // Detaching makes the initialisation run only on the first Loaded, not when the
            // control is reloaded into the visual tree.
            Loaded -= new System.Windows.RoutedEventHandler(OptionProfitAnalysisCtl_Loaded);
        }
        private void OptionProfitAnalysisCtl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // When the panel becomes visible it re-announces the current selections so other views
            // follow it and subscribes again to a security whose push was stopped. When it is
            // hidden it stops the live push.
            if (IsVisible)
            {
                Action<Security> futuresSecuritySelectionChangedEvent = FuturesSecuritySelectionChangedEvent;
                futuresSecuritySelectionChangedEvent?.Invoke(_security);
                Action<Security> optionSecuritySelectionChangedEvent = OptionSecuritySelectionChangedEvent;
                optionSecuritySelectionChangedEvent?.Invoke(_optionSecurity);
                if (!Security.IsNullOrBad(_security) && _pushJobs.Count == 0)
                    Subscribe();
                return;
            }
            PushStop();
        }
        /// <summary>
        /// Index 0 is buy call, 1 is sell call, 2 is buy put, and any other index, including -1 for
        /// no selection, falls through to sell put.
        /// </summary>
        private void ComboxTradeType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ComboxTradeType.SelectedIndex == 0)
            {
                _isBuy = true;
                _isCall = true;
            }
            else if (ComboxTradeType.SelectedIndex == 1)
            {
                _isBuy = false;
                _isCall = true;
            }
            else if (ComboxTradeType.SelectedIndex == 2)
            {
                _isBuy = true;
                _isCall = false;
            }
            else
            {
                _isBuy = false;
                _isCall = false;
            }
            if (_isNeedNotifyWeb)
            {
                // The page receives "1"/"0" flags: first for buy, second for call.
                string tradeType = _isBuy ? "1" : "0";
                string callType = _isCall ? "1" : "0";
                var funcText = $"changeTradeType('{tradeType}','{callType}')";
                ExecuteWebJSFunction(funcText);
            }
            // Saved even when the change came from the web side and was not sent back.
            SaveProfitAnalysisConfig();
        }
        /// <summary>
        /// Runs on the dispatcher because the lookup awaits and then sets search box items and
        /// CurSecurity.
        /// </summary>
        private void SearchTextBox_CodeChanged(Code_F obj)
        {
            Dispatcher.InvokeAsync(async () =>
            {
                Security security = QuerySupport.ConvertSymbolToSecurity(obj.DisplayCode);
                // Codes the symbol lookup cannot resolve but that appear in the index option table
                // are treated as Shanghai index securities.
                if (security == null && OptionCommon.IndexOptionSecurityCodeDic.ContainsKey(obj.DisplayCode))
                    security = new Security(Markets.ShanghaiIndex, obj.DisplayCode);
                List<Security> optionSecurities = new List<Security>();
                if (Security.IsGood(security))
                    optionSecurities = await OptionCommon.GetOptionSecuritiesAsync(security, false);
                // The search list is replaced even when empty, but the underlying changes only if
                // it has at least one option, so an optionless code leaves CurSecurity as it was.
                SearchTextBox.Securities = optionSecurities;
                if (optionSecurities != null && optionSecurities.Count != 0)
                    CurSecurity = security;
            });
        }
        /// <summary>
        /// On leaving the box, its text is reset to the order code of the current underlying,
        /// discarding any unfinished input; a null code leaves the text as typed.
        /// </summary>
        private async void SearchTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string code = await FutureHelper.GetFutOrderCode(CurSecurity);
            if (code != null)
                SearchTextBox.SetText(new Code_F(code), true);
        }
        /// <summary>
        /// Handles each push for the subscribed underlying, ignoring pushes whose changed set does
        /// not contain _security.
        /// </summary>
        private async void DoSubScribeReply(DataPushJob pushJob, DataResponse rspV2)
        {
            string lastText;
            string amountttext;
            string percentagetext;
            string dateTimeStr;
            string PriceBrush;
            if (rspV2 is DataResponseV2)
            {
                Dictionary<Security, List<QuoteField>> dic = (rspV2 as DataResponseV2).AsPushChanged();
                if (dic == null || !dic.ContainsKey(_security))
                    return;
                GenericSubscribePushData reply = new GenericSubscribePushData(rspV2 as DataResponseV2, _subScribeFields);
                var datalist = reply.FindDataBySecurity(_security);
                double newlastPrice = double.NaN;
                lastText = string.Empty;
                amountttext = string.Empty;
                percentagetext = string.Empty;
                PriceBrush = string.Empty;
                dateTimeStr = String.Empty;
                // The push comes on the data thread; the lookup reads the option buttons, so it
                // runs on the UI thread.
                var dateString = await Dispatcher.InvokeAsync(GetOptionExpireDateTimeAsync).Task.Unwrap();
                dateTimeStr = dateString;
                // The header is only updated, and _lastPrice advanced, when GetSecurityPriceInfo
                // reports success for the pushed fields compared with the previous price.
                if (OptionCommon.GetSecurityPriceInfo(_security, datalist, _lastPrice, ref newlastPrice, ref lastText, ref amountttext, ref percentagetext, ref PriceBrush))
                {
                    _lastPrice = newlastPrice;
                    // Background priority keeps frequent quote updates behind input and layout
                    // work.
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        SetInfoText($"{lastText}，{amountttext}，{percentagetext}", dateTimeStr, PriceBrush);
                    }, System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }
        /// <summary>
        /// Suppresses the web notification only for the duration of the synchronous SetTradeType
        /// call, which can raise ComboxTradeType_SelectionChanged; saving still happens there.
        /// </summary>
        private void OptionMarketPage_SetTradeTypeEvent(bool isBuy, bool isCall)
        {
            _isNeedNotifyWeb = false;
            SetTradeType(isBuy, isCall);
            _isNeedNotifyWeb = true;
        }
        private void OptionMarketPage_SetOptionSecurityEvent(string market, string code)
        {
            // The other page may raise this from any thread, and the OptionSecurity setter
            // notifies listeners, so it runs on the UI thread.
            Dispatcher.InvokeAsync(() =>
            {
                OptionSecurity = new Security(market, code);
            });
        }
        /// <summary>
        /// Selection is set before awaiting so the expiry lookup inside UpdateSerialBtnStateAsync
        /// reads the new choice; _isSerial is set after, so that lookup sees a mismatch and
        /// refetches the expiry for the other option list.
        /// </summary>
        private async void NormalOptionBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NormalOptionBtnModel.IsSelected = true;
            SerialOptionBtnModel.IsSelected = false;
            await UpdateSerialBtnStateAsync();
            _isSerial = false;
            // Reuses the underlying values stored when the page was opened or the underlying last
            // changed; only the option market differs.
            var funcText = $"changeUnderlyingAsset('{_codeStr}','{_marketStr}','{_varietyCodeStr}','{_optionMarketStr}')";
            ExecuteWebJSFunction(funcText);
        }
        private async void SerialOptionBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NormalOptionBtnModel.IsSelected = false;
            SerialOptionBtnModel.IsSelected = true;
            // Passing true makes the series list's market become _optionMarketStr when both lists
            // exist.
            await UpdateSerialBtnStateAsync(true);
            _isSerial = true;
            var funcText = $"changeUnderlyingAsset('{_codeStr}','{_marketStr}','{_varietyCodeStr}','{_optionMarketStr}')";
            ExecuteWebJSFunction(funcText);
        }
        /// <summary>
        /// Asks for normal and series options of the underlying; both buttons are shown only when
        /// both lists are non-empty. With one list the buttons are hidden and that list's market is
        /// used; with none the option market becomes empty.
        /// </summary>
        private async Task UpdateSerialBtnStateAsync(bool isSerial = false)
        {
            List<Security> securities = await OptionCommon.GetOptionSecuritiesAsync(_security, false);
            List<Security> serialSecurities = await OptionCommon.GetOptionSecuritiesAsync(_security, true);
            if (securities != null && securities.Any() && serialSecurities != null && serialSecurities.Any())
            {
                NormalOptionBtn.Visibility = Visibility.Visible;
                SerialOptionBtn.Visibility = Visibility.Visible;
                _optionMarketStr = !isSerial ? securities[0].Market.OldIdOrNewMarket : serialSecurities[0].Market.OldIdOrNewMarket;
            }
            else if (securities != null && securities.Any())
            {
                NormalOptionBtn.Visibility = Visibility.Collapsed;
                SerialOptionBtn.Visibility = Visibility.Collapsed;
                _optionMarketStr = securities[0].Market.OldIdOrNewMarket;
            }
            else if (serialSecurities != null && serialSecurities.Any())
            {
                NormalOptionBtn.Visibility = Visibility.Collapsed;
                SerialOptionBtn.Visibility = Visibility.Collapsed;
                _optionMarketStr = serialSecurities[0].Market.OldIdOrNewMarket;
            }
            else
            {
                NormalOptionBtn.Visibility = Visibility.Collapsed;
                SerialOptionBtn.Visibility = Visibility.Collapsed;
                _optionMarketStr = string.Empty;
            }
            // Ends by refreshing only the expiry text, leaving the price text untouched.
            var dateString = await GetOptionExpireDateTimeAsync();
            TxtExpireDate.Text = dateString;
            TxtExpireDate.SetForegroundKey(BrushKeys.C1);
        }
        /// <summary>
        /// async void because it is a config callback; exceptions are caught and logged so they do
        /// not escape to the caller.
        /// </summary>
        private async void RiseTypeChangedAsync()
        {
            try
            {
                if (IsVisible)
                    await RefreshPageInfoAsync();
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "OptionProfitAnalysisCtl.RiseTypeChangedAsync", $"RsieType changed error：" + ex.ToString() + ".");
            }
        }
        /// <summary>
        /// For a DIY panel the JSON already placed in ConfigJson is used; missing or unparsable
        /// JSON gives a default view model.
        /// </summary>
        private async Task InitWithConfigAsync()
        {
            if (!_isDiy && File.Exists(ConfigFilePath))
                ConfigJson = File.ReadAllText(ConfigFilePath);
            ProfitAnalysisViewModel viewModel = JsonHelper.DeserializeObjectByString<ProfitAnalysisViewModel>(ConfigJson);
            if (viewModel == null)
                _dataViewModel = new ProfitAnalysisViewModel();
            else
                _dataViewModel = viewModel;
            DataContext = _dataViewModel;
            // The saved normal/series choice decides which option list fills the search box.
            await InitSecuritiesAsync(_dataViewModel.IsSerial);
        }
        /// <summary>
        /// Picks the starting underlying in order: saved SecurityCode, then
        /// GetOptionDataBoardSecurity, then the main contract, or else the first contract, among
        /// futures of the first market in OptionCommon.MarketKindDic.
        /// </summary>
        private async Task InitSecuritiesAsync(bool isSerial)
        {
            Security security = Security.BadSecurity;
            if (!string.IsNullOrEmpty(_dataViewModel.SecurityCode))
                security = new Security(_dataViewModel.SecurityCode);
            if (Security.IsNullOrBad(security))
                security = await GetOptionDataBoardSecurity?.Invoke();
            if (!Security.IsGood(security))
            {
                await OptionCommon.GetAllOptionKindsAsync();
                var defaultMarket = OptionCommon.MarketKindDic.FirstOrDefault().Value.FirstOrDefault();
                if (defaultMarket != null)
                {
                    // The option kind is the first in AllOptionKinds whose market_code matches the
                    // default market's text.
                    var securityMonthModels = await OptionCommon.GetFutureSecuritiesWithOptionKind(OptionCommon.AllOptionKinds.Where(kind => kind.market_code == defaultMarket?.ToString()).FirstOrDefault(), defaultMarket);
                    bool isMainContract = false;
                    foreach (var item in securityMonthModels)
                    {
                        if (MainContractClass.Getinstance().IsMainContract(item.TarSecurity))
                        {
                            security = item.TarSecurity;
                            isMainContract = true;
                            break;
                        }
                    }
                    if (!isMainContract)
                        security = securityMonthModels.FirstOrDefault()?.TarSecurity;
                }
            }
            if (Security.IsGood(security))
            {
                List<Security> optionSecurities = await OptionCommon.GetOptionSecuritiesAsync(security, isSerial);
                if (optionSecurities != null)
                    SearchTextBox.Securities = optionSecurities;
                // Search text and list are set before CurSecurity so the setter's chain runs with
                // the box already showing this code.
                SearchTextBox.SetText(new Code_F(security.Code.SafeToString()), true);
                CurSecurity = security;
            }
        }
        /// <summary>
        /// Stops the current push, takes a snapshot of the underlying, then resubscribes and draws
        /// the header; a bad underlying shows "--" placeholders and stays unsubscribed.
        /// </summary>
        private async Task RequestSecurityFieldsAsync()
        {
            PushStop();
            if (Security.IsNullOrBad(_security))
            {
                SetInfoText("--，--，--", string.Empty, BrushKeys.C2);
                return;
            }
            double lastPrice = double.MinValue;
            var securityReply = await DataCenterWrap.RequestRealtimeV2(_security, _subScribeFields);
            RealtimeReplyData securityData = new RealtimeReplyData(securityReply, _subScribeFields);
            // The reply is reset after RealtimeReplyData has read it.
            securityReply.Reset();
            // If the snapshot has no entry for the underlying, nothing is subscribed and the
            // header keeps its old text.
            if (securityData.data.ContainsKey(_security))
            {
                var dic = securityData.data[_security];
                if (dic.ContainsKey(QuoteFields.latest))
                {
                    lastPrice = dic[QuoteFields.latest].ValueAsDouble();
                    if (double.IsNaN(lastPrice))
                        lastPrice = double.MinValue;
                }
                _lastPrice = lastPrice;
                var dateString = await GetOptionExpireDateTimeAsync();
                string expireDateStr = dateString;
                // Subscribing after the snapshot lets pushes compare against the fresh _lastPrice.
                await Subscribe();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    double newlastPrice = double.NaN;
                    string lastText = string.Empty;
                    string amountttext = string.Empty;
                    string percentagetext = string.Empty;
                    string PriceBrush = string.Empty;
                    // double.MinValue as the previous price is passed for the initial draw, unlike
                    // pushes which pass _lastPrice.
                    OptionCommon.GetSecurityPriceInfo(_security, dic, double.MinValue, ref newlastPrice, ref lastText, ref amountttext, ref percentagetext, ref PriceBrush);
                    SetInfoText($"{lastText}，{amountttext}，{percentagetext}", expireDateStr, PriceBrush);
                });
            }
        }
        /// <summary>
        /// Stops any existing jobs first so only one push job feeds DoSubScribeReply.
        /// </summary>
        public async Task Subscribe()
        {
            PushStop();
            DataPushJob job = await DataCenterWrap.SubscribeRealtimeV2(_security, _subScribeFields);
            job.Pushed += DoSubScribeReply;
            _pushJobs.Add(job);
        }
        /// <summary>
        /// Handlers are detached before stopping, and the list is cleared so IsVisibleChanged and
        /// later calls see no active subscription.
        /// </summary>
        private void PushStop()
        {
            foreach (var item in _pushJobs)
                item.Pushed -= DoSubScribeReply;
            _pushJobs.Stop();
            _pushJobs.Clear();
        }
        /// <summary>
        /// Returns "yyyy-MM-dd，剩余N天" for the first option of the list in use, or empty when there
        /// are no options or the exercise day cannot be read. Example: an exercise day ten days
        /// after today gives N = 10.
        /// </summary>
        private async Task<string> GetOptionExpireDateTimeAsync()
        {
            // The series list counts only when its button is visible and selected.
            bool isSerial = SerialOptionBtn.Visibility == Visibility.Visible && SerialOptionBtnModel.IsSelected;
            string dateTimeStr = string.Empty;
            List<Security> securities = await OptionCommon.GetOptionSecuritiesAsync(_security, isSerial);
            if (securities != null && securities.Any())
            {
                DateTime expireDateTime;
                // Reuses the cache unless it is empty, unparsable, or was read for the other
                // option list; a successful TryParse here fills expireDateTime for the else
                // branch.
                if (string.IsNullOrEmpty(_expireDateStr) || !DateTime.TryParse(_expireDateStr, out expireDateTime) || _isSerial != isSerial)
                {
                    Security optionSecurity = securities.First();
                    var reply = await DataCenterWrap.RequestRealtimeV2(optionSecurity, new List<QuoteField>() { QuoteFields.option_exercise_day });
                    var exerciseData = new RealtimeReplyData(reply).data;
                    reply.Reset();
                    Dictionary<Field, object> securitydata;
                    object exerciseDay;
                    // The exercise day is expected as an eight-digit yyyyMMdd value; anything else
                    // leaves the cache unchanged and returns empty text.
                    if (exerciseData.TryGetValue(optionSecurity, out securitydata) && securitydata.TryGetValue(QuoteFields.option_exercise_day, out exerciseDay) && DateTime.TryParseExact(exerciseDay.ToString(), "yyyyMMdd", null, DateTimeStyles.None, out expireDateTime) && expireDateTime != DateTime.MinValue)
                    {
                        int remainDay = expireDateTime.Subtract(DateTime.Today).Days;
                        _expireDateStr = expireDateTime.ToString("yyyy-MM-dd");
                        dateTimeStr = $"{_expireDateStr}，剩余{remainDay}天";
                    }
                }
                else
                {
                    int remainDay = expireDateTime.Subtract(DateTime.Today).Days;
                    dateTimeStr = $"{_expireDateStr}，剩余{remainDay}天";
                }
            }
            return dateTimeStr;
        }
        /// <summary>
        /// Always refreshes ConfigJson so DIY hosts can read it; the file is written only for
        /// non-DIY panels, and failures are logged, not thrown.
        /// </summary>
        private void SaveProfitAnalysisConfig()
        {
            try
            {
                ConfigJson = JsonHelper.SerializeObjectByModel(_dataViewModel);
                if (!_isDiy)
                    File.WriteAllText(ConfigFilePath, ConfigJson);
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "SaveProfitAnalysisConfig", $"Save Config to File Error:" + ex.ToString());
            }
        }
        public async Task RefreshPageInfoAsync()
        {
            await RequestSecurityFieldsAsync();
        }
        /// <summary>
        /// riseAmountStr is shown as given; the brush is reapplied only when the key differs from
        /// the last one set.
        /// </summary>
        public void SetInfoText(string riseAmountStr, string expireDate, string brushKey)
        {
            TxtRiseAmount.Text = riseAmountStr;
            if (_foregroundKey != brushKey)
            {
                _foregroundKey = brushKey;
                TxtRiseAmount.SetForegroundKey(brushKey);
            }
            TxtExpireDate.Text = expireDate;
            TxtExpireDate.SetForegroundKey(BrushKeys.C1);
        }
        /// <summary>
        /// Sets the flags, then selects the matching combo index synchronously on the UI thread;
        /// the selection handler fires only if the index actually changes.
        /// </summary>
        public void SetTradeType(bool isBuy, bool isCall)
        {
            _isBuy = isBuy;
            _isCall = isCall;
            Dispatcher.Invoke(() =>
            {
                if (_isBuy && _isCall)
                    ComboxTradeType.SelectedIndex = 0;
                else if (!_isBuy && _isCall)
                    ComboxTradeType.SelectedIndex = 1;
                else if (_isBuy && !_isCall)
                    ComboxTradeType.SelectedIndex = 2;
                else
                    ComboxTradeType.SelectedIndex = 3;
            });
        }
        /// <summary>
        /// Script is only sent while the browser host is visible and the browser exists; calls made
        /// earlier are dropped.
        /// </summary>
        public void ExecuteWebJSFunction(string functionText)
        {
            if (WebOwnerBorder.IsVisible && _optionProfitWebBrowser != null)
            {
                // In HWND mode the script goes to the hosted Chromium browser, which may not be
                // created yet.
                if (CefWPFBrowser.UseHwnd)
                {
                    ChromiumWebBrowser optionProfitChromiumWebBrowser = _optionProfitWebBrowser.CefWebBrowserHwnd;
                    if (optionProfitChromiumWebBrowser == null) return;
                    optionProfitChromiumWebBrowser.ExecuteScriptAsync(functionText);
                    return;
                }
                _optionProfitWebBrowser.CefWebBrowser.ExecuteScriptAsync(functionText);
            }
        }
        /// <summary>
        /// Creates the browser once and navigates it; without a good underlying the URL template is
        /// navigated unformatted.
        /// </summary>
        public void OpenProfitAnalysisWebPage()
        {
            if (_optionProfitWebBrowser == null)
            {
                _optionProfitWebBrowser = new CefWPFBrowser(DispatchType.MainThreadFluentTheme, DispatchType.ProcessMainThreadUIAffinity)
                {
                    isNeedThemeColorChangedReload = true
                };
                WebOwnerBorder.Child = _optionProfitWebBrowser;
            }
            string url = HttpManager.GetReplaceUrl(UrlType.OptionProfitAnalysis);
            if (Security.IsGood(_security))
            {
                _codeStr = _security.Code.ToString();
                _marketStr = _security.Market.IsNewMarket() ? _security.Market.ToString() : _security.Market.Info.OldID.ToString();
                _varietyCodeStr = _security.Code.ToString().Substring(0, _security.Code.ToString().Length - 4);
                if (_security.Market == Markets.IndexFuture)
                {
                    Security indexStockSecurity = OptionCommon.GetIndexStockSecurity(_security, out string code);
                    if (Security.IsGood(indexStockSecurity))
                    {
                        _codeStr = code;
                        _marketStr = indexStockSecurity.Market.IsNewMarket() ? indexStockSecurity.Market.ToString() : indexStockSecurity.Market.Info.OldID.ToString();
                        _varietyCodeStr = indexStockSecurity.Code.ToString();
                    }
                }
                // The URL-encoded values stay in the fields, so later changeUnderlyingAsset calls
                // from the option buttons send these encoded forms.
                _codeStr = System.Web.HttpUtility.UrlEncode(_codeStr);
                _marketStr = System.Web.HttpUtility.UrlEncode(_marketStr);
                _varietyCodeStr = System.Web.HttpUtility.UrlEncode(_varietyCodeStr);
                _optionMarketStr = System.Web.HttpUtility.UrlEncode(_optionMarketStr);
                string tradeType = _isBuy ? "1" : "0";
                string callType = _isCall ? "1" : "0";
                // Template arguments 0 to 6 are code, market, variety code, option market, buy
                // flag, call flag and the instance guid.
                url = string.Format(url, _codeStr, _marketStr, _varietyCodeStr, _optionMarketStr, tradeType, callType, _guid);
            }
            _optionProfitWebBrowser.nagevite(url);
        }
        /// <summary>
        /// Stops the live push, detaches from OptionPageHelper and the rise/fall config, and saves
        /// the config a final time.
        /// </summary>
        public void Dispose()
        {
            PushStop();
            OptionPageHelper.GetInstance().SetTradeTypeEventDic[_guid] -= OptionMarketPage_SetTradeTypeEvent;
            OptionPageHelper.GetInstance().SetOptionSecurityEventDic[_guid] -= OptionMarketPage_SetOptionSecurityEvent;
            ConfigAccessor.Unsubscribe<ChartShowConfig, int>((s) => s.RiseAndFallMode, RiseTypeChangedAsync);
            SaveProfitAnalysisConfig();
        }
    }
}
