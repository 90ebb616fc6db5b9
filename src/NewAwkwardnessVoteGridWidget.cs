/*
 * Shows the holdings of the current security in a grid. When the widget is visible and its
 * security changes, or when it becomes visible, it builds the grid once and fetches holdings over
 * HTTP from one of two endpoints, chosen by whether the security is an ETF. It then parses the
 * JSON into securities with a rate each and hands them to the grid. A header row above the grid
 * shows the update or report date, plus a tip that only ETFs show. An empty, failed or unparsable
 * reply swaps the whole content for an empty-data tip, and a request counter lets only the latest
 * request change the content.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Hevo.UI;
using Hevo.Util;

namespace Product.FuturePro
{
    public class NewAwkwardnessVoteGridWidget : UserControl, ISecuritySettable, IGroupable
    {
        private Security _security = Security.BadSecurity;
        private bool _isETFSecurity = false;
        /// <summary>
        /// Incremented by each DataReplyAndHandle call. A reply is applied only if its number still
        /// matches, so a slower older reply cannot overwrite a newer one.
        /// </summary>
        private int _requestVersion = 0;
        protected WidgetGroup _cast_group = WidgetGroups.Standalone;
        /// <summary>
        /// Built lazily by MakeDockPanel and stays null until the widget first refreshes while
        /// visible.
        /// </summary>
        private Widget _widgetETF;
        private DockPanel _dockpanelETF = new DockPanel();
        private TextBlock _emptyDataTip = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        /// <summary>
        /// This is the header row. LastChildFill is false so the three texts stack from the left
        /// without the last one stretching.
        /// </summary>
        private DockPanel panel = new DockPanel
        {
            LastChildFill = false,
            Height = 25
        };
        // 报告期
        private TextBlock _reportDate = new TextBlock
        {
            Margin = new Thickness(10, 4, 0, 3),
            HorizontalAlignment = HorizontalAlignment.Center
        };
        //更新时间
        private TextBlock _textUpdateTime = new TextBlock
        {
            Margin = new Thickness(0, 3, 0, 3),
        };
        private TextBlock _holdSharesStockTip = new TextBlock
        {
            Margin = new Thickness(0, 4, 0, 3),
        };
        public Security security
        {
            get { return this._security; }
            set
            {
                // Setting the same security again does nothing, so no request is sent.
                if (this._security == value)
                    return;
                this._security = value;
                // 刷新
                if (IsVisible) //组合产品 和 组合测试可见则跟随刷新数据
                {
                    // While hidden, the new security is only stored, and the IsVisibleChanged
                    // handler runs the same steps once it becomes visible. MakeDockPanel must run
                    // before the request because the reply handling writes into _widgetETF.
                    MakeDockPanel();
                    _isETFSecurity = Ths.Sdk.SecurityHelper.IsETFSecurity(_security);

                    _holdSharesStockTip.Visibility = _isETFSecurity ? Visibility.Visible : Visibility.Collapsed;
                    this.DataReplyAndHandle();
                }
            }
        }

        public WidgetGroup CastGroup
        {
            get
            {
                return this._cast_group;
            }
            set
            {
                this._cast_group = value;
            }
        }
        public NewAwkwardnessVoteGridWidget()
        {
            // The widget itself joins the layout group, while the inner grid is given NoGroup in
            // MakeDockPanel.
            CastGroup = WidgetGroups.InLayout; //证券组合交易界面的UserControl控件锁定设置
            this.SetBackgroundKey(BrushKeys.F1);
            _emptyDataTip.SetTextKey("Common.TipBox.EmptyDataTip");
            _reportDate.SetTextKey("Common.Updatetime");
            _reportDate.SetFontSizeKey(Hevo.UI.FontKeys.Smaller);
            _reportDate.SetForegroundKey(BrushKeys.C2);
            _holdSharesStockTip.SetTextKey("Common.TipBox.ETFHoldSharesStockUpdateTimeTip");
            _holdSharesStockTip.SetFontSizeKey(FontKeys.Smaller);
            _holdSharesStockTip.SetForegroundKey(BrushKeys.C2);

            this.IsVisibleChanged += NewAwkwardnessVoteGridWidget_IsVisibleChanged;
            
        }

        /// <summary>
        /// Mirrors the security setter. When the widget is hidden nothing happens, so the last
        /// shown content stays until it is visible again.
        /// </summary>
        private void NewAwkwardnessVoteGridWidget_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // 刷新
            if (IsVisible)
            {
                MakeDockPanel();
                _isETFSecurity = Ths.Sdk.SecurityHelper.IsETFSecurity(_security);

                _holdSharesStockTip.Visibility = _isETFSecurity ? Visibility.Visible : Visibility.Collapsed;
                this.DataReplyAndHandle();
            }
        }

        /// <summary>
        /// Replaces the entire content, header row included, with the empty-data tip.
        /// </summary>
        private void ChangeGridContent()
        {
            this.Content = this._emptyDataTip;
        }

        public DockPanel MakeDockPanel()
        {
            // The build runs only once, and later calls return the same panel, so the header texts
            // are never added twice.
            if (_widgetETF == null)
            {
                SecurityGridModel securityGridModel = new SecurityGridModel()
                {
                    ReqBlock = Hevo.Core.Blocks.local_securities,
                    BoardType = Hevo.Sdk.board_type.bk_persons,
                    SortField = QuoteFields.ETF_ZJZ,
                    SortOrder = SortOrder.parts_desc,
                    GridDisplayName = "持仓股",
                    DefaultFrozenColumnCount = 6
                };
                _widgetETF = Hevo.Sdk.SecurityGridHelper.CreateSecurityGridByType(securityGridModel);

                _widgetETF.CastGroup = WidgetGroups.NoGroup;
                // 添加到新构造的 DockPanel 中
                this.panel.SetBackgroundKey(Hevo.UI.BrushKeys.F3);
                panel.AddChild(_reportDate, Dock.Left);
                panel.AddChild(_textUpdateTime, Dock.Left);
                panel.AddChild(_holdSharesStockTip, Dock.Left); // 只有该区块才展示
                _dockpanelETF.AddChild(panel, Dock.Top); // 将区块添加到空的DockPanel
                // _dockpanelETF keeps DockPanel's default of filling with its last child, so the
                // grid takes all space under the header.
                _dockpanelETF.AddChild(_widgetETF, Dock.Top); // 将区块添加到空的DockPanel
            }

            return _dockpanelETF;

        }

        /// <summary>
        /// 请求数据并解析
        /// </summary>
        private async void DataReplyAndHandle()
        {
            // This runs before the bad-security check, so a null _security gives a null code here;
            // it starts as Security.BadSecurity.
            string strSecurCode = _security?.Code.ToString();
            // Each call takes a new number, so a reply for an older request can be dropped.
            int requestVersion = ++_requestVersion;
            // Copied before the await so the parser chosen after the reply matches the endpoint
            // this request called, even if the flag changes meanwhile.
            bool isETFSecurity = _isETFSecurity;

            // 确保在可见时才执行
            if (!IsVisible || Security.IsNullOrBad(this._security))
            {
                this.ChangeGridContent();
                return;
            }

            try
            {
                //满足以上要求请求网络数据，超时时间设定为4秒，使用异步
                // 根据持仓股还是成分ETF股，切换到不同的接口
                string strReply = await HttpHelper.HttpGetStringAsync(isETFSecurity ? string.Format(Hevo.Util.HttpManager.GetReplaceUrl(UrlType.EtfHoldSharesStockUrl), security.Market.OldIdOrNewMarket, strSecurCode) : string.Format(Hevo.Util.HttpManager.GetReplaceUrl(UrlType.EtfTopTenStockUrl), strSecurCode), "application/x-www-form-urlencoded", 4000);
                // For example, if request 3 is still waiting when the security changes and request
                // 4 starts, request 3 sees 3 != 4 here and returns without touching the content.
                if (requestVersion != _requestVersion)
                    return;
                

                // 获取数据异常
                if (string.IsNullOrEmpty(strReply))
                {
                    LogHelper.Quote.LogError("ETF HoldSharesStock reply have no data or overtime");
                    this.ChangeGridContent();
                    return;
                }

               

                //解析数据
                List<Security> securityList = new List<Security>();
                List<ETFHoldSharesStockData> ETFHoldSharesStockDataList = new List<ETFHoldSharesStockData>();
                //解析网络获取的ETF或者其他持仓数据,保存至securityList和ETFHoldSharesStockData
                if (!(isETFSecurity ? this.ETFResponseAnalysis(strReply, securityList, ETFHoldSharesStockDataList) : this.OtherResponseAnalysis(strReply, securityList, ETFHoldSharesStockDataList)))
                {
                    //数据解析异常，直接退出
                    this.ChangeGridContent();
                    return;
                }

               

                // Each holding's rate is keyed by its security under ETF_ZJZ, the same field the
                // grid model uses as its sort field. A security listed twice makes Add throw,
                // which the catch turns into the empty tip.
                Dictionary<Security, Dictionary<Field, object>> dataConstructor = new Dictionary<Hevo.Core.Security, Dictionary<Hevo.Core.Field, object>>();
                foreach (ETFHoldSharesStockData etfHoldSharesStockData in ETFHoldSharesStockDataList)
                {
                    Dictionary<Field, object> dict = new Dictionary<Field, object>();
                    dict.Add(QuoteFields.ETF_ZJZ, etfHoldSharesStockData.NumRate);
                    dataConstructor.Add(etfHoldSharesStockData.security, dict);
                }

                RealtimeReplyData data = new RealtimeReplyData(dataConstructor);
                (_widgetETF as ISecurityGrid).ExtraRealtimeData = data;
                (_widgetETF as ISecuritySettable).security = _security;
                (_widgetETF as ISecurityGrid).OutSetLocalSecurities(securityList);
                // The grid panel is shown only after the extra data, the security and the list
                // have all been pushed to the grid.
                this.Content = _dockpanelETF;
            }
            catch (Exception e)
            {
                LogHelper.Quote.LogError($"【{nameof(NewAwkwardnessVoteGridWidget)}.{nameof(DataReplyAndHandle)}】{e.Message}:{e.InnerException?.Message}");
                // The error is logged before the version check, so failures of outdated requests
                // are still recorded but cannot replace newer content.
                if (requestVersion != _requestVersion)
                    return;
                this.ChangeGridContent();
            }
        }

        /// <summary>
        /// Analysis etf Json
        /// </summary>
        /// <returns>解析ETF数据成功返回true</returns>
        private bool ETFResponseAnalysis(string strReply, List<Security> securityList, List<ETFHoldSharesStockData> ETFHoldSharesStockDataList)
        {
            if (string.IsNullOrEmpty(strReply))
                return false;
            try
            {
                ETFHoldSharesStockResponse ETFHoldSharesStockResponse = JsonParser.Instanse.DeserializeToStr<ETFHoldSharesStockResponse>(strReply);
                if (ETFHoldSharesStockResponse == null)
                    return false;
                // Only status code "0" is parsed; any other code falls through to return false.
                if (ETFHoldSharesStockResponse.Status_Code == "0")
                {
                    //刷新右上角更新时间
                    string strUpdateTime = ETFHoldSharesStockResponse.Data.Update_Time;
                    if (!string.IsNullOrEmpty(strUpdateTime))
                    {
                        // The colon prefix joins this text to the update-time label placed just
                        // before it in the header.
                        this._textUpdateTime.Text = "：" + strUpdateTime;
                    }

                    List<EtfHoldSharesStockMessage> etfHoldSharesStockMessage = ETFHoldSharesStockResponse.Data.List;
                    if (etfHoldSharesStockMessage == null)
                        return false;

                    foreach (EtfHoldSharesStockMessage m in etfHoldSharesStockMessage)
                    {
                        ETFHoldSharesStockData ETFHoldSharesStockData = new ETFHoldSharesStockData();
                        Security security = new Security(Market.ParseFromOldID(m.Market), m.Code);
                        
                        // 转换百分比格式
                        if (double.TryParse(m.Rate, out double rate))
                        {
                            // For example, "0.05" becomes 5 and is stored as "5". An unparsable
                            // rate leaves NumRate unset, but the holding is still added.
                            ETFHoldSharesStockData.NumRate = (rate * 100).ToString();
                        }

                        

                        ETFHoldSharesStockData.security = security;
                        // Every entry gets the response's single update time rather than a date of
                        // its own.
                        ETFHoldSharesStockData.date = DateTime.Parse(strUpdateTime); // 统一赋值日期
                        securityList.Add(security);
                        ETFHoldSharesStockDataList.Add(ETFHoldSharesStockData);
                    }

                    // An empty list returns false, so the caller shows the empty tip instead of an
                    // empty grid.
                    if (securityList.Count >= 1)
                        return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including date parsing errors, are logged and reported as false.
                // Entries already added to the lists are then discarded, because the caller
                // returns.
                LogHelper.Quote.LogError("ETF HoldSharesStock Analysis failed：" + ex.ToString());
            }
            return false;
        }

        // 解析其他组合持仓数据
        private bool OtherResponseAnalysis(string strReply, List<Security> securities, List<ETFHoldSharesStockData> JsonDatalist)
        {
            if (string.IsNullOrEmpty(strReply))
                return false;
            try
            {
                EtfTopTenStockResponse ETFHoldSharesStockResponse = JsonParser.Instanse.DeserializeToStr<EtfTopTenStockResponse>(strReply);
                if (ETFHoldSharesStockResponse == null)
                    return false;
                if (ETFHoldSharesStockResponse.Code == "0")
                {
                    // 刷新右上角更新时间
                    if (ETFHoldSharesStockResponse.Data == null || ETFHoldSharesStockResponse.Data.Count == 0) // 数据异常返回false
                    {
                        return false;
                    }
                    // The header shows the first entry's report date, without the colon prefix
                    // that the ETF branch adds.
                    this._textUpdateTime.Text = ETFHoldSharesStockResponse.Data[0].ReportDate;

                    foreach (EtfTopTenStockData m in ETFHoldSharesStockResponse.Data)
                    {
                        Security security = new Security(Market.ParseFromOldID(m.HoldCodeMarket), m.HoldCode);
                        ETFHoldSharesStockData etf = new ETFHoldSharesStockData();
                        etf.security = security;
                        // The rate is copied as text with no percentage conversion, unlike the ETF
                        // branch.
                        etf.NumRate = m.HoldNumRate;
                        // Each entry keeps its own report date, and an unparsable date throws into
                        // the catch below.
                        etf.date = DateTime.Parse(m.ReportDate);
                        
                        securities.Add(security);
                        JsonDatalist.Add(etf);
                    }

                    if (securities.Count >= 1)
                        return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("ETF top ten HoldSharesStock Analysis failed：" + ex.ToString());
            }
            return false;
        }
    }
}
