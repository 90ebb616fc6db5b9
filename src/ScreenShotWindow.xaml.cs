/*
 * Builds a shareable screenshot of a chart control. SetScreenShot renders the given Grid to a
 * bitmap, and SetScreenShotImage places it on a larger canvas with a header (code, name, market
 * status, time, price and rise/fall), a QR code, download text, a centred watermark and an account
 * tip; the result is kept in _bitmapSource. SetScreentShotInfoAsync fills the bound properties
 * that header is drawn from, using realtime quote fields and trade status, so it must finish
 * before SetScreenShot for those values to appear. The download, copy and share buttons all read
 * _bitmapSource. Share saves it locally, uploads it, builds a community post URL from the security
 * and opens a post window, with _shareCompleted blocking a second share while one runs.
 */
using Hevo.Cbas;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Interface.ChartEx;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ths.Sdk;
using Ths.Sdk.StockNameQuery;
using static Ths.Sdk.TradeTimeServer;
using Product.FuturePro.ScreenShotSharing;

namespace Product.FuturePro
{
    /// <summary>
    /// ScreenShotWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenShotWindow : HevoWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by every setter of the plain string properties below, so XAML bindings on this
        /// window, which is its own DataContext, refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Watermark bitmaps loaded once in the constructor; SetScreenShotImage picks the white one
        /// for the light theme and the black one otherwise.
        /// </summary>
        private BitmapImage _blackWaterMark = null;
        private BitmapImage _whiteWaterMark = null;

        /// <summary>
        /// Set by GetLatestContent from the price comparison and read only when SetScreenShotImage
        /// draws the up or down arrow; both false means no arrow.
        /// </summary>
        private bool _riseArrowVisible = false;
        private bool _fallArrowVisible = false;

        /// <summary>
        /// Fields asked for in the single realtime request of SetScreentShotInfoAsync; UpdateInfo
        /// and GetLatestContent read their values from the returned dictionary.
        /// </summary>
        private List<QuoteField> StaticListFields = new List<QuoteField> { QuoteFields.security_name, QuoteFields.full_code, QuoteFields.latest, QuoteFields.prev_close, QuoteFields.sign, QuoteFields.futures_rise_amount, QuoteFields.futures_rise_percentage, QuoteFields.rise_amount, QuoteFields.rise_percentage };
        public string TipInfo
        {
            get
            {
                // Rebuilt on every read, so the account and the short date string reflect the
                // moment the image is composed.
                _tipInfo = "@" + NewProtocol.CurrentToken.Info.Account + "  截取于" + DateTime.Now.Date.ToShortDateString();
                return _tipInfo;
            }
        }

        /// <summary>
        /// Absolute paths under the application base directory; the constructor turns them into
        /// URIs, so a missing file surfaces there when the bitmaps load.
        /// </summary>
        private string _imgBlackPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "res\\WaterMark\\ScreenShotWaterMark_Black.png");
        private string _imgWhitePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "res\\WaterMark\\ScreenShotWaterMark_White.png");
        /// <summary>
        /// 避免不同证券同时频繁进行请求导致的后台卡死
        /// </summary>
        private bool _shareCompleted = true;

        /// <summary>
        /// 可截图窗口构造函数，初始化数据绑定
        /// </summary>
        public ScreenShotWindow() : base(false, false)
        {
            // Bindings in the XAML resolve against this instance, so DataContext is set right
            // after the controls are created.
            InitializeComponent();
            base.HideMaxAndMinBtn();
            DataContext = this;
            SetTitleContent("截图分享");
            // Base directory plus a relative resource path; SetScreenShotImage passes this string
            // to new Uri, which needs it to be absolute.
            ImageUrl = AppDomain.CurrentDomain.BaseDirectory + "res/ProductRes/AppDownLoadQRSmall.png";
            _blackWaterMark = new BitmapImage(new Uri(_imgBlackPath));
            _whiteWaterMark = new BitmapImage(new Uri(_imgWhitePath));
        }

        /// <summary>
        /// Colour used for both the price and the rise/fall text in the composed image; the default
        /// is the theme's rise brush until UpdateInfo or GetLatestContent assigns another.
        /// </summary>
        public static readonly DependencyProperty PriceBrushProperty = DependencyProperty.Register(nameof(PriceBrush),
             typeof(Brush), typeof(ScreenShotWindow), new PropertyMetadata(Theme.Brushes[BrushKeys.DataRise]));

        public Brush PriceBrush
        {
            get => (Brush)GetValue(PriceBrushProperty);
            set => SetValue(PriceBrushProperty, value);
        }

        /// <summary>
        /// 下载截屏图片 按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadImageBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The file name is a fixed prefix plus a 14-digit local timestamp. The chosen
                // filter only sets the extension; SaveSharedImageToFile always encodes PNG.
                SaveFileDialog fileDialog = new SaveFileDialog
                {
                    Filter = "图片(*.png)|*.png|图片(*.BMP)|*.bmp|图片(*.JPG)|*.jpg",
                    FileName = "期货通截图_" + DateTime.Now.ToString("yyyyMMddHHmmss")
                };
                var result = fileDialog.ShowDialog();
                // ShowDialog returns null or false on cancel, so nothing is saved and the window
                // stays open.
                if (result.HasValue && result.Value)
                {
                    SaveSharedImageToFile(fileDialog.FileName);
                    CbasControl.SendActionInPage(28707, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "截图", "下载" });
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("下载截图出错，错误：" + ex.ToString());
            }
        }

        /// <summary>
        /// Runs on the UI thread; the awaits resume there, so Cursor, Close and the post window can
        /// be touched after them.
        /// </summary>
        private async void ShareImageBtn_Click(object o, RoutedEventArgs re)
        {
            // Guests cannot post. The window closes and a confirm box offers to restart the client
            // to log in with another account; confirming calls NotifyRestart.
            if (NewProtocol.CurrentToken.IsGuest)
            {
                Close();
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                {
                    try
                    {
                        var dialog = new NotifyBox { Mode = NotifyType.Ok, MessageContent = { Text = "是否重启客户端，并更换其他账号登录？" }, MessageTitle = { Visibility = Visibility.Collapsed } };
                        dialog.RightButton.SetContentKey("Common.DialogCancel");
                        dialog.ImageLabel.Visibility = Visibility.Collapsed;
                        var result = dialog.MakeNotifyWindow(dialog, 270, 140, WindowStartupLocation.CenterOwner, Application.Current.MainWindow, "提示").ShowDialog();

                        if (result.HasValue && result.Value)
                        {
                            Helpers.NotifyRestart(false);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Quote.LogError("截图分享登录，错误：" + ex.ToString());
                    }
                }));

                return;
            }

            // Re-entry guard: a second click while an upload or URL lookup is pending is ignored
            // rather than starting a parallel request.
            if (!_shareCompleted)
            {
                return;
            }
            _shareCompleted = false;
            Cursor = Cursors.Wait;
            // Fired before the upload starts and outside the try, so it happens even if the upload
            // later fails.
            ConsoleEvents.InvokeOpenCommunityTabEvent(false, CurSecurity);
            try
            {
                // Fixed file in the base directory, overwritten on each share because
                // SaveSharedImageToFile opens it with FileMode.Create.
                string filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "screenshot.png");
                // 保存截屏数据至文件
                SaveSharedImageToFile(filepath);
                // 向服务器传送图片并返回一个含图片链接的帖子模板
                string imgUrl = await GetImgUrlAsync(filepath);
                LogHelper.Quote.LogInfo($"图片上传地址 = {imgUrl}");
                var title = "发表帖子";
                // The returned template is later filled by string.Format with variety code, name
                // and image URL in positions 0, 1 and 2.
                var communityUrl = HttpManager.GetReplaceUrl(UrlType.CommunityShare);
                string postUrl = await GetPostUrlAsync(CurSecurity, communityUrl, imgUrl);
                LogHelper.Quote.LogInfo($"社区地址 = {postUrl}");
                // The flag and cursor are restored before Close so the window state is consistent
                // when the post window opens.
                _shareCompleted = true;
                Cursor = Cursors.Arrow;
                this.Close();
                DrawLineShareHelper.ShowDrawLineShareCommunityPostWindow(true, title, postUrl);
                // 分享成功的数据埋点
                CbasControl.SendActionInPage(28706, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "截图", "分享" });
            }
            catch (Exception ex)
            {
                // Any failure in saving, uploading, deserialising or URL building lands here; the
                // guard and cursor are reset so the user can retry, and the window stays open.
                Cursor = Cursors.Arrow;
                _shareCompleted = true;
                LogHelper.Quote.LogError("ShowCommunityWindow Error,Msg=" + ex.ToString());
            }
        }

        /// <summary>
        /// 截图复制事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyImageBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the System.Drawing copy from GetShareImage, since the Windows Forms
                // clipboard takes a System.Drawing.Image.
                System.Windows.Forms.Clipboard.SetImage(GetShareImage());
                CbasControl.SendActionInPage(28707, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "截图", "复制" });
                this.Close();
                var curLayoutWindow = LayoutWindowManager.GetWindowWithInCursor();
                // The confirmation tip is placed on the layout window under the mouse cursor,
                // offset by one eighth of that window's height.
                TippBox.Show("", "截图已复制至粘贴板", curLayoutWindow, PlacementMode.Center, curLayoutWindow.ActualHeight / 8, 0, 2);
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("复制截图出错，错误：" + ex.ToString());
            }
        }

        /// <summary>
        /// 上传截图，获取网络图片地址
        /// </summary>
        /// <param name="filePath">本地绝对路径</param>
        /// <returns>网络图片地址</returns>
        private async Task<string> GetImgUrlAsync(string filePath)
        {
            try
            {
                // Falls back to a forced cookie fetch when the cached one is null or empty; the
                // cookie is then sent as a raw header.
                var cookie = CookieManager.GetOfficialSiteCookie();
                if (string.IsNullOrEmpty(cookie))
                    cookie = await CookieManager.ForceGetCookie();

                string getimgurl = HttpManager.GetReplaceUrl(UrlType.CommunityUploadImg);
                // Boundary is a prefix plus the current tick count in hex, so it differs between
                // uploads.
                var boundary = $"---Boundary{DateTime.Now.Ticks.ToString("x")}";
                // UseCookies is off so the handler does not manage cookies, and the manually added
                // Cookie header is what reaches the server.
                var handler = new HttpClientHandler { UseCookies = false };
                using (var client = new HttpClient(handler))
                using (var content = new MultipartFormDataContent(boundary))
                {
                    // The default multipart Content-Type is removed and rewritten without
                    // validation so the header is sent in exactly this boundary form.
                    content.Headers.Remove("Content-Type");
                    content.Headers.TryAddWithoutValidation("Content-Type", $"multipart/form-data;boundary={boundary}");
                    content.Headers.TryAddWithoutValidation("Cookie", cookie);

                    FileStream fStream = File.Open(filePath, FileMode.Open, FileAccess.Read);
                    // Part name is sent quoted as "upload" and the file name is always screen.png
                    // whatever local path was read; the stream length is passed as the buffer
                    // size.
                    content.Add(new StreamContent(fStream, (int)fStream.Length), "\"upload\"", "screen.png");

                    var response = await client.PostAsync(getimgurl, content);
                    var responseContent = await response.Content.ReadAsStringAsync();
                    // The file stream is closed only after the response body is read, because the
                    // request content streams from it during PostAsync.
                    fStream.Close();
                    if (responseContent != null)
                    {
                        // Expects JSON shaped as data.data.url; a different shape fails here and
                        // the exception reaches the caller's catch.
                        var data = JsonConvert.DeserializeObject<UploadImgResponseModel>(responseContent);
                        return data.data.url;
                    }
                    return null;
                }
            }
            catch
            {
                // Rethrows unchanged so ShareImageBtn_Click's handler resets the share guard and
                // logs the error.
                throw;
            }
        }
        
        /// <summary>
        /// 向服务器发请求生成后台url
        /// </summary>
        private async Task<string> GetPostUrlAsync(Security security, string communityUrl, string imgUrl)
        {
            // code and name fill positions 0 and 1 of the community URL template; "all" is the
            // value used when no variety can be derived.
            string code, name, postUrl;
            //由code得到期货通中用来区分期货的点击代码，比如IC, IH, IF,与communityUrl一起发送出去
            if (security.Market.IsHomeFutures() && !security.Market.Equals(Markets.CommodityIndex))
            {
                // Home futures other than the commodity index use the first run of letters as the
                // variety, e.g. "IF2406" gives "IF"; a code with no letters keeps only its
                // non-digit characters.
                code = security.Code.ToString();
                Code_F futureCode = new Code_F(code);
                var matches = Regex.Matches(code, "[a-zA-Z]+");
                if (matches.Count > 0)
                {
                    code = matches[0].Value;
                }
                else
                {
                    code = Regex.Replace(code, "[0-9]", "", RegexOptions.IgnoreCase);
                }
                // The variety table is loaded on demand when it has not been initialised, because
                // GetVarietyChineseName below reads it.
                if (!QuerySupport.DataInited.TryGetValue(QuerySupport.InitDataType.Variety, out DateTime _))
                    await QuerySupport.InitVariety(false, false);

                
                name = futureCode.GetVarietyChineseName();
                // Codes whose letter run ends in LX map to their base variety, e.g. "ICLX" becomes
                // "IC". "TFLX" and "TSLX" do not contain "TLX", so the branch order still gives
                // "TF" and "TS".
                if (code.Contains("ICLX"))
                    code = "IC";
                else if(code.Contains("IFLX"))
                    code = "IF";
                else if(code.Contains("IHLX"))
                    code = "IH";
                else if (code.Contains("TLX"))
                    code = "T";
                else if (code.Contains("TFLX"))
                    code = "TF";
                else if (code.Contains("TSLX"))
                    code = "TS";
            }
            else if (security.Market.IsOneOf(Markets.DLOption, Markets.SHOption, Markets.ZZOption))
            {
                // For exchange options the prefix before the first digit is used: an option code
                // like "m2405-C-3000" gives code "m", and the name likewise gives its leading
                // text.
                var optionCode = await StockNameCache.Instance.AsyncGetOptionCodeByKey(security);
                var optionName = StockNameCache.Instance.GetSecurityName(security.Code.ToString());
                var r = new Regex(@"\d");
                // A Regex match with no digit has Index 0, so a code with no digit, or one
                // starting with a digit, fails index1 > 0 and falls back to "all".
                var index1 = r.Match(optionCode).Index;
                var index2 = r.Match(optionName).Index;
                var characterInCode = string.Empty;
                var characterInName = string.Empty;

                // index2 >= 0 always holds; a name with no digit gives index2 0 and so an empty
                // name prefix.
                if (index1 > 0 && index2 >= 0 && optionCode != security.Code.ToString())
                {
                    characterInCode = new string(optionCode.Take(index1).ToArray());
                    characterInName = new string(optionName.Take(index2).ToArray());
                }
                else
                {
                    characterInCode = "all";
                }
                code = characterInCode;
                name = characterInName;
            }
            else
            {
                code = "all";
                name = "";
            }
            // Without an uploaded image only code and name are formatted in, so the template's
            // third slot is never filled.
            if (string.IsNullOrEmpty(imgUrl))
            {
                postUrl = string.Format(communityUrl, code, name);
            }
            else
            {
                postUrl = string.Format(communityUrl, code, name, imgUrl);
            }
            return postUrl;
        }

        /// <summary>
        /// Fills every bound header property the composed image draws. It returns early, leaving
        /// price and rise/fall unset, when the realtime reply has no entry for this security.
        /// </summary>
        public async Task SetScreentShotInfoAsync(Security security)
        {
            CurSecurity = security;
            SecurityCode = security.Code.ToString();
            // Exchange options display the option code from the name cache instead of the raw
            // code, when that lookup returns a non-empty value.
            if (security.Market.IsOneOf(Markets.DLOption, Markets.SHOption, Markets.ZZOption))
            {
                var optionCode = await StockNameCache.Instance.AsyncGetOptionCodeByKey(security);
                if (!string.IsNullOrEmpty(optionCode))
                {
                    SecurityCode = optionCode;
                }
            }
            var response = await NewProtocol.DataCenter.RequestRealtimeV2(security, StaticListFields);
            var reply = new RealtimeReplyData(response, StaticListFields);
            // The reply object is built before Reset is called on the raw response, so its data
            // does not depend on the response afterwards.
            response.Reset();

            if (reply.data.Count == 0 || !reply.data.ContainsKey(security))
            {
                LogHelper.Quote.LogDebug("截图 DoRequest reply.data.Count == 0" + security.Code.ToString());
                return;
            }
            var dic = reply.data[security];
            SecurityName = FieldTextConverter.Convert(security, QuoteFields.security_name, dic);
            // UpdateInfo runs after the name is set and assigns Price, the arrow flags, PriceBrush
            // and the rise/fall texts.
            UpdateInfo(dic, security);

            // Sharing is offered only for home futures, options, foreign exchange and the
            // commodity index, and never for codes containing "8888".
            if ((security.Market.IsHomeFutures() || security.Market.IsOption() || security.Market.IsForeignExchange() || security.Market.IsOneOf(Markets.CommodityIndex)) && !security.Code.ToString().Contains("8888"))
            {
                ShareImageBtn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                ShareImageBtn.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Uses server time, not local time, both for the displayed timestamp and for the
            // trade-status check.
            var nowTime = DateTimeService.ServerTime;
            CurrentTime = nowTime.ToString("yyyy/MM/dd HH:mm:ss") + " 北京时间";

            // Status values other than the three listed leave MarketOpenCloseStatus at its
            // previous value.
            switch (await TradeTimeServer.IsTradeTime(security, nowTime))
            {
                case MarketStatus.Open:
                    MarketOpenCloseStatus = "开市";
                    break;
                case MarketStatus.Halt:
                    MarketOpenCloseStatus = "休市";
                    break;
                case MarketStatus.Closed:
                    MarketOpenCloseStatus = "闭市";
                    break;
                default:
                    break;
            }
        }

        //更新最新价与涨跌信息
        private void UpdateInfo(Dictionary<Field, object> dic, Security security)
        {
            // Placeholders shown if no converter value is assigned; a null dictionary returns
            // before Price or PriceBrush are touched.
            string riseAmount = "--", risePercentage = "--";
            if (dic == null)
            {
                return;
            }

            // GetLatestContent runs first and sets PriceBrush and the arrow flags; both branches
            // below then overwrite PriceBrush from the converter's colour key, so the arrows come
            // from GetLatestContent and the text colour from here.
            GetLatestContent(QuoteFields.latest, dic, security);
            // Uses the futures rise fields for non-home-futures markets, or when rise is shown
            // against pre-settlement; otherwise the plain rise fields. GetLatestContent tests the
            // negation of this same condition.
            if (security.Market.IsNotHomeFutures()
                || ((security.Market.IsHomeFutures() || security.Market.IsOption()) && candle_cap.show_rise_type == "pre_settle"))
            {
                riseAmount = FieldTextConverter.Convert(security, QuoteFields.futures_rise_amount, dic,
                    FieldValueFormat.Full);
                risePercentage = FieldTextConverter.Convert(security, QuoteFields.futures_rise_percentage,
                    dic, FieldValueFormat.RiseFallAmountPercentagePostfix);
                this.PriceBrush = Theme.Brushes[FieldColorKeyCoverter.Convert(security,
                    QuoteFields.futures_rise_amount, dic, FieldValueColor.Default)];
            }
            else
            {
                riseAmount = FieldTextConverter.Convert(security, QuoteFields.rise_amount, dic, FieldValueFormat.Full);
                risePercentage = FieldTextConverter.Convert(security, QuoteFields.rise_percentage, dic,
                    FieldValueFormat.RisePercentageFutures);
                this.PriceBrush = Theme.Brushes[FieldColorKeyCoverter.Convert(security,
                    QuoteFields.rise_amount, dic, FieldValueColor.Default)];
            }

            RiseFallValue = riseAmount;
            RiseFallPercent = risePercentage;
        }
        /// <summary>
        /// Formats the latest price and decides the arrow direction by comparing the price with a
        /// reference: previous close in the plain-rise case, pre-settlement in the pre_settle case.
        /// </summary>
        private void GetLatestContent(Field id, Dictionary<Field, object> FieldData, Security security)
        {
            object property;
            string latest = "--";
            // When the field is missing, Price ends as "--" and the arrow flags are left as they
            // were.
            if (FieldData.TryGetValue(id, out property))
            {
                // Bad, "--" or empty values are handed to the converter for display and the method
                // returns without changing brush or arrows.
                if (property.IsBad() || property.ValueAsString() == "--" || property.ToString() == "")
                {
                    Price = FieldTextConverter.Convert(security, QuoteFields.latest, FieldData, FieldValueFormat.Full_2);
                    return;
                }

                var value = property.ValueAsDouble();
                // Decimal places come from the security, or 2 when it is null or bad, e.g. 3512.4
                // with 1 decimal gives "3512.4".
                uint decimals = Security.IsNullOrBad(security) ? 2 : security.GetCodeDecimal();
                latest = value.ToString("F" + decimals);

                double amountFormat = Double.NaN;
                if (!(security.Market.IsNotHomeFutures()
                    || ((security.Market.IsHomeFutures() || security.Market.IsOption()) && candle_cap.show_rise_type == "pre_settle")))
                {
                    object prev_close;
                    // Example: latest 3512.4 against previous close 3500 is higher, so the rise
                    // brush and rise arrow are chosen; equal values pick neutral brush C5 and no
                    // arrow.
                    if (FieldData.TryGetValue(QuoteFields.prev_close, out prev_close))
                    {
                        amountFormat = prev_close.ValueAsDouble();
                        if (value < amountFormat)
                        {
                            this.PriceBrush = Theme.Brushes[BrushKeys.DataFall];
                            _riseArrowVisible = false;
                            _fallArrowVisible = true;
                        }
                        else if (value > amountFormat)
                        {
                            this.PriceBrush = Theme.Brushes[BrushKeys.DataRise];
                            _riseArrowVisible = true;
                            _fallArrowVisible = false;
                        }
                        else
                        {
                            this.PriceBrush = Theme.Brushes[BrushKeys.C5];
                            _riseArrowVisible = false;
                            _fallArrowVisible = false;
                        }
                    }
                }
                else
                {
                    object preSettling;
                    // Same three-way comparison as above, but against pre-settlement; when that
                    // field is absent the brush and arrows stay unchanged.
                    if (FieldData.TryGetValue(QuoteFields.pre_settlement, out preSettling))
                    {
                        amountFormat = preSettling.ValueAsDouble();
                        if (value < amountFormat)
                        {
                            this.PriceBrush = Theme.Brushes[BrushKeys.DataFall];
                            _riseArrowVisible = false;
                            _fallArrowVisible = true;
                        }
                        else if (value > amountFormat)
                        {
                            this.PriceBrush = Theme.Brushes[BrushKeys.DataRise];
                            _riseArrowVisible = true;
                            _fallArrowVisible = false;
                        }
                        else
                        {
                            this.PriceBrush = Theme.Brushes[BrushKeys.C5];
                            _riseArrowVisible = false;
                            _fallArrowVisible = false;
                        }
                    }
                }
            }
            this.Price = latest;
        }

        private string _tipInfo;

        public Security CurSecurity { get; set; }

        /// <summary>
        /// Each of these string properties stores the value and raises PropertyChanged on every
        /// set, even when the value is unchanged.
        /// </summary>
        public string SecurityCode
        {
            get
            {
                return _securityCode;
            }

            set
            {
                _securityCode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SecurityCode)));
            }
        }
        public string SecurityName
        {
            get
            {
                return _securityName;
            }

            set
            {
                _securityName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SecurityName)));
            }
        }
        public string MarketOpenCloseStatus
        {
            get
            {
                return _marketOpenCloseStatus;
            }

            set
            {
                _marketOpenCloseStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MarketOpenCloseStatus)));
            }
        }
        public string CurrentTime
        {
            get
            {
                return _currentTime;
            }

            set
            {
                _currentTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentTime)));
            }
        }
        public string Price
        {
            get
            {
                return _price;
            }

            set
            {
                _price = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Price)));
            }
        }
        public string RiseFallValue
        {
            get
            {
                return _riseFallValue;
            }

            set
            {
                _riseFallValue = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RiseFallValue)));
            }
        }
        public string RiseFallPercent
        {
            get
            {
                return _riseFallPercent;
            }

            set
            {
                _riseFallPercent = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RiseFallPercent)));
            }
        }
        /// <summary>
        /// 应用下载二维码图片地址
        /// </summary>
        public string ImageUrl { get; set; }
        /// <summary>
        /// 截图图片数据源
        /// </summary>
        private BitmapSource _bitmapSource = null;

        private string _securityCode;
        private string _securityName;
        private string _marketOpenCloseStatus;
        private string _currentTime;
        private string _price;
        private string _riseFallValue;
        private string _riseFallPercent;

        /// <summary>
        /// 设置截图图片
        /// </summary>
        /// <param name="bitmapImage">来源图片</param>
        private void SetScreenShotImage(BitmapImage bitmapImage)
        {
            // The canvas adds 12 px of side margin on each side, a header of config.InfoAreaHeight
            // and a 12 px bottom margin, e.g. an 800x500 capture gives 824 by 512 plus the header
            // height.
            SizeConfig config = new SizeConfig(bitmapImage.Width);
            //留出边框大小
            double width = bitmapImage.Width + 24;   //左右各预留12像素宽
            double height = bitmapImage.Height + config.InfoAreaHeight + 12;
            //放置截图图片和信息的容器
            var renderTargetBitmap = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Default);
            //存放图片和信息的可视化对象
            var drawingVisual = new DrawingVisual();

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                //绘制截图背景
                dc.DrawRectangle(Theme.Brushes[BrushKeys.F1], null, new Rect(0, 0, width, height));
                //添加截图上方的证券信息到可视化对象
                FormattedText formattedText = ChartHelpers.GetFormattedText(SecurityCode + " " + SecurityName, Theme.Brushes[BrushKeys.C1], config.NameFontSize);
                formattedText.SetFontWeight(FontWeights.Bold);
                //证券代码
                Point pt = new Point(12, 16);
                //增加截图上方的证券代码
                dc.DrawText(formattedText, pt);

                //现在的状态
                FormattedText timeText = ChartHelpers.GetFormattedText(MarketOpenCloseStatus + "  " + CurrentTime,
                    Theme.Brushes[BrushKeys.Gray7], config.TimeFontSize);
                pt = new Point(12, config.TimePointY);
                //添加截图上方的时间信息
                dc.DrawText(timeText, pt);

                //添加截图上方的价格信息
                FormattedText formattedTextPrice = ChartHelpers.GetFormattedText(Price, PriceBrush, config.PriceFontSize);
                formattedTextPrice.SetFontWeight(FontWeights.Bold);
                pt = new Point(12, config.PricePointY);
                dc.DrawText(formattedTextPrice, pt);

                FormattedText formattedTextRiseFall = ChartHelpers.GetFormattedText(RiseFallValue + " " + RiseFallPercent, PriceBrush, config.RiseFallFontSize);
                // The rise/fall text starts 36 px after the price text; the arrow sits in that gap
                // at 22 px, spanning 6 px either side.
                pt = new Point(formattedTextPrice.Width + 36, config.RiseFallPointY);
                dc.DrawText(formattedTextRiseFall, pt);
                if (_riseArrowVisible)
                {
                    // The rise arrow tip starts 7 px above the text's vertical middle and extends
                    // 13 px down, which roughly centres it on the text.
                    pt = new Point(formattedTextPrice.Width + 22, config.RiseFallPointY + formattedTextRiseFall.Height / 2 - 7);
                    var geometry = GetRisePathGeometry(pt, 1);
                    dc.DrawGeometry(Theme.Brushes[BrushKeys.DataRise], Theme.Pens.MakePen(BrushKeys.DataRise), geometry);
                }
                if (_fallArrowVisible)
                {
                    // The fall arrow tip is 7 px below the middle and its shaft extends 13 px up,
                    // mirroring the rise arrow.
                    pt = new Point(formattedTextPrice.Width + 22, config.RiseFallPointY + formattedTextRiseFall.Height / 2 + 7);
                    var geometry = GetDownPathGeometry(pt, 1);
                    dc.DrawGeometry(Theme.Brushes[BrushKeys.DataFall], Theme.Pens.MakePen(BrushKeys.DataFall),
                        geometry);
                }

                // The QR code and the two text blocks are positioned from the capture's right
                // edge, so very narrow captures push them toward or past the left margin.
                dc.DrawImage(new BitmapImage(new Uri(ImageUrl)), new Rect(bitmapImage.Width - 210, config.QRCodePointY - 10, 72, 72));

                FormattedText formattedTxtApp = ChartHelpers.GetFormattedText("期货通APP扫码下载", Theme.Brushes[BrushKeys.Gray7], 12);
                pt = new Point(bitmapImage.Width - 130, config.QRCodePointY);
                dc.DrawText(formattedTxtApp, pt);

                FormattedText formattedTxtPc = ChartHelpers.GetFormattedText("期货通PC下载\r\ndownload.example/pc", Theme.Brushes[BrushKeys.Gray7], 12);
                pt = new Point(bitmapImage.Width - 130, config.QRCodePointY + 19);
                dc.DrawText(formattedTxtPc, pt);

                //添加用户刚刚截取的图片区域，所截取的图片
                dc.DrawImage(bitmapImage, new Rect(12, config.InfoAreaHeight, bitmapImage.Width, bitmapImage.Height));

                // The white watermark is used for the light theme and the black one for any other
                // theme name; both are centred on the whole canvas, not just the capture.
                if (Hevo.UI.ResourcesManager.Current.ThemeName.Equals("ThemeLight"))
                {
                    dc.DrawImage(_whiteWaterMark, new Rect(width / 2 - (config.WaterMarkWidth / 2), height / 2 - (config.WaterMarkHeight / 2), config.WaterMarkWidth, config.WaterMarkHeight));
                }
                else
                {
                    dc.DrawImage(_blackWaterMark, new Rect(width / 2 - (config.WaterMarkWidth / 2), height / 2 - (config.WaterMarkHeight / 2), config.WaterMarkWidth, config.WaterMarkHeight));
                }
                FormattedText tipInfoText = ChartHelpers.GetFormattedText(TipInfo, Theme.Brushes[BrushKeys.Gray9], 12);
                // A rounded, 35% opaque background with 5 px padding sits behind the account tip
                // at the capture's bottom-right corner, 30 px above its bottom edge.
                dc.DrawRoundedRectangle(Theme.SolidColorBrushes.MakeOpacityBrush(BrushKeys.F1, 0.35), null, new Rect(bitmapImage.Width - tipInfoText.Width - 15, config.InfoAreaHeight + bitmapImage.Height - 35, tipInfoText.Width + 10, tipInfoText.Height + 10), 5, 5);
                pt = new Point(bitmapImage.Width - tipInfoText.Width - 10, config.InfoAreaHeight + bitmapImage.Height - 30);
                dc.DrawText(tipInfoText, pt);

                // 添加截图的边框
                dc.DrawRectangle(null, Theme.Pens.MakePen(BrushKeys.L2), new Rect(12, config.InfoAreaHeight, bitmapImage.Width, bitmapImage.Height));

            }

            // Rendering after the DrawingContext is disposed is required; the visual's content is
            // only committed when the using block closes.
            renderTargetBitmap.Render(drawingVisual);

            System.Drawing.Rectangle maxSize = ScreenHelper.GetDpiAdaptiveWorkingAreaFromPoint(ScreenHelper.GetDpiAdaptiveMousePoint());

            // Only the on-screen preview is shrunk to 70% of the working-area height minus 30,
            // keeping the aspect ratio, e.g. area 1000 and canvas height 800 gives height 670 and
            // width scaled by 670/800. _bitmapSource keeps full size.
            if (maxSize.Height * 0.7 < height + 30)
            {
                height = maxSize.Height * 0.7 - 30;
                width = width * (maxSize.Height * 0.7 - 30) / (bitmapImage.Height + config.InfoAreaHeight + 12);
            }

            ScreenShotImg.Width = width;
            ScreenShotImg.Height = height;

            // 设置数据源
            ScreenShotImg.Source = renderTargetBitmap;

            _bitmapSource = renderTargetBitmap;
        }

        /// <summary>
        /// Closed up-arrow outline with its tip at pt: a 12 px wide head 6 px deep and a 5 px wide
        /// shaft ending 13 px below the tip, all multiplied by scale.
        /// </summary>
        private PathGeometry GetRisePathGeometry(Point pt, double scale)
        {
            PathFigure figure = new PathFigure();
            figure.StartPoint = pt;
            figure.Segments.Add(new LineSegment(new Point(pt.X + 6 * scale, pt.Y + 6 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X + 2.5 * scale, pt.Y + 6 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X + 2.5 * scale, pt.Y + 13 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X - 2.5 * scale, pt.Y + 13 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X - 2.5 * scale, pt.Y + 6 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X - 6 * scale, pt.Y + 6 * scale), true));
            figure.Segments.Add(new LineSegment(pt, true));

            PathGeometry geo = new PathGeometry();
            geo.Figures.Add(figure);
            return geo;
        }

        /// <summary>
        /// Mirror of GetRisePathGeometry: the tip is at pt and the head and shaft extend upward by
        /// the same 6 and 13 px.
        /// </summary>
        private PathGeometry GetDownPathGeometry(Point pt, double scale)
        {
            PathFigure figure = new PathFigure();
            figure.StartPoint = pt;
            figure.Segments.Add(new LineSegment(new Point(pt.X - 6 * scale, pt.Y - 6 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X - 2.5 * scale, pt.Y - 6 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X - 2.5 * scale, pt.Y - 13 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X + 2.5 * scale, pt.Y - 13 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X + 2.5 * scale, pt.Y - 6 * scale), true));
            figure.Segments.Add(new LineSegment(new Point(pt.X + 6 * scale, pt.Y - 6 * scale), true));
            figure.Segments.Add(new LineSegment(pt, true));

            PathGeometry geo = new PathGeometry();
            geo.Figures.Add(figure);

            return geo;
        }

        /// <summary>
        /// 保存分享的截图图片
        /// </summary>
        /// <param name="filePath"></param>
        private void SaveSharedImageToFile(string filePath)
        {
            // 保存截屏数据至文件
            BitmapSource bitmap = _bitmapSource;
            // FileMode.Create replaces any existing file at the path; the stream is closed by the
            // using block after encoding.
            using (FileStream sourceStream = new FileStream(filePath, FileMode.Create))
            {
                CreateImage(bitmap, ImageFormat.PNG, sourceStream);
            }
        }

        private System.Drawing.Image GetShareImage()
        {
            // 将截屏数据转为图片
            BitmapSource bitmap = _bitmapSource;
            using (var ms = new MemoryStream())
            {
                CreateImage(bitmap, ImageFormat.PNG, ms);
                ms.Position = 0;
                // GDI+ needs the source stream kept open for the image's lifetime, so a detached
                // Bitmap copy is returned before the memory stream is disposed.
                using (var image = System.Drawing.Image.FromStream(ms))
                {
                    return new System.Drawing.Bitmap(image);
                }
            }
        }

        /// <summary>
        /// 创建可截图的图片
        /// </summary>
        /// <param name="bitmapSource"></param>
        /// <param name="imageFormat"></param>
        /// <param name="strem"></param>
        private void CreateImage(BitmapSource bitmapSource, ImageFormat imageFormat, Stream strem)
        {
            BitmapEncoder encoder;
            // Unknown enum values fall back to JPEG.
            switch (imageFormat)
            {
                case ImageFormat.JPG:
                    encoder = new JpegBitmapEncoder();
                    break;
                case ImageFormat.BMP:
                    encoder = new BmpBitmapEncoder();
                    break;
                case ImageFormat.PNG:
                    encoder = new PngBitmapEncoder();
                    break;
                default:
                    encoder = new JpegBitmapEncoder();
                    break;
            }
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            encoder.Save(strem);
        }

        /// <summary>
        /// 根据控件来截图
        /// </summary>
        /// <param name="controlGrid"></param>
        public void SetScreenShot(Grid controlGrid)
        {
            // Descendant bounds can start at a non-zero offset; the brush rectangle is placed at
            // that offset inside a bitmap sized by the grid's ActualWidth and ActualHeight at 96
            // DPI.
            Rect rect = VisualTreeHelper.GetDescendantBounds(controlGrid);

            double controlPosX = rect.Width + rect.X;
            double controlPosY = rect.Height + rect.Y;

            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)controlGrid.ActualWidth, (int)controlGrid.ActualHeight, 96, 96, PixelFormats.Default);
            DrawingVisual drawingVisual = new DrawingVisual();
            BitmapImage img;
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                // A VisualBrush paints the live grid into the drawing, so the capture reflects its
                // current rendered state.
                VisualBrush brush = new VisualBrush(controlGrid);
                dc.DrawRectangle(brush, null, new Rect(new System.Windows.Point(rect.X, rect.Y), new System.Windows.Size(controlPosX, controlPosY)));
            }
            renderTargetBitmap.Render(drawingVisual);

            img = new BitmapImage();

            using (MemoryStream sourceStream = new MemoryStream())
            {
                CreateImage(renderTargetBitmap, ImageFormat.PNG, sourceStream);

                // OnLoad reads the whole stream during EndInit, which lets the memory stream be
                // disposed afterwards; Freeze makes the image read-only.
                img.BeginInit();
                img.StreamSource = sourceStream;
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                img.Freeze();
            }
            // Composition reads the header properties now, so SetScreentShotInfoAsync must have
            // completed before this call for them to appear.
            SetScreenShotImage(img);
        }

        /// <summary>
        /// Encoder choice for CreateImage; every call shown passes PNG.
        /// </summary>
        private enum ImageFormat
        {
            JPG = 0,
            BMP = 1,
            PNG = 2
        }
    }
}
