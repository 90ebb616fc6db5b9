using Flight.Base;
using Hevo.CompositeControl;
using Hevo.Cbas;
using Hevo.Sdk;
using Hevo.Sdk.QuoteReplay;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.StandardWindows;
using Hevo.Util;
using static Hevo.Sdk.QuoteReplay.QuoteReplayHelper;
using Product.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Panel = System.Windows.Controls.Panel;
using UserControl = System.Windows.Controls.UserControl;
using Product.FuturePro.KLineBar;
using Product.FuturePro.QuoteMinuteBar;

namespace Product.FuturePro.QuoteReplayBar
{
    /// <summary>
    /// 行情回放播放条
    /// </summary>
    public partial class QuoteReplayBarWidget : DockPanel, IDisposable
    {
        #region private method
        #region 获取播放条控件时间
        private DateTime? GetReplayControlTime(ReplayTimeType timeType)
        {
            switch (timeType)
            {
                case ReplayTimeType.BeginTime:
                    var begin = _beginDatePicker?.CenterDatePicker.SelectedDate;
                    var beginTimeSpanPickerTime = _beginTimeSpanPicker?.TimeSpan;
                    if (beginTimeSpanPickerTime != null)
                    {
                        if (begin == null)
                        {
                            return null;
                        }
                        return beginTimeSpanPickerTime == null ? (DateTime?)null : begin.Value.Add(beginTimeSpanPickerTime.Value);
                    }
                    return null;
                case ReplayTimeType.EndTime:
                    var end = _endDatePicker?.CenterDatePicker.SelectedDate;
                    var endTimeSpanPickerTime = _endTimeSpanPicker?.TimeSpan;
                    if (endTimeSpanPickerTime != null)
                    {
                        if (end == null)
                        {
                            return null;
                        }
                        return endTimeSpanPickerTime == null ? (DateTime?)null : end.Value.Add(endTimeSpanPickerTime.Value);
                    }
                    return null;
                case ReplayTimeType.ReplayingTime:
                    var replayigDate = _replayingDatePicker?.CenterDatePicker.SelectedDate;
                    var replayingTimeSpanPickerTime = _replayingTimeSpanPicker?.TimeSpan;
                    if (replayingTimeSpanPickerTime != null)
                    {
                        if (replayigDate == null)
                        {
                            return null;
                        }
                        return replayingTimeSpanPickerTime == null ? (DateTime?)null : replayigDate.Value.Add(replayingTimeSpanPickerTime.Value);
                    }
                    else
                    {
                        return null;
                    }
            }
            return null;
        }
        #endregion

        #region 获取播放速率
        private double GetCurrentReplayRate()
        {
            var replayRateString = (_cmbReplayRate.SelectedValue as ComboBoxItem)?.Content?.ToString()?.TrimEnd('x');
            if (double.TryParse(replayRateString, out var replayRate))
            {
                return replayRate;
            }
            return 1;
        }
        #endregion

        #region 获取当前页面
        private string GetCurrentReplayPage()
        {
            if (!string.IsNullOrEmpty(_currentPageName))
            {
                return _currentPageName;
            }
            var title = _ownerWindow?.WindowConfig.GetSelectedTitle();
            if (title != null)
            {
                if (int.TryParse(title, out var titleTag))
                {
                    _currentPageName = Ths.Sdk.PageNames.GetPageName(titleTag);
                    if (!string.IsNullOrEmpty(_currentPageName))
                    {
                        return _currentPageName;
                    }
                }
            }
            return Ths.Sdk.PageNames.GlobalPage;
        }
        #endregion

        #region 判断当前页面是否支持
        /// <summary>
        /// 判断不支持回放页面 并弹出提示
        /// </summary>
        /// <param name="isNeedTip"></param>
        /// <returns></returns>
        private bool CheckPageSupported(bool isNeedTip = true)
        {
            var pageName = GetCurrentReplayPage();
            if (!QuoteReplayManager.SupportedPageName.Contains(pageName))
            {
                if (isNeedTip)
                {
                    OpenUnsupportedPageTip();
                }
                return false;
            }
            return true;
        }
        #endregion

        private void SetReplayingTimeBorder(bool isError)
        {
            if (isError)
            {
                _replayingTimeSpanPicker?.SetBorderBrushKey(BrushKeys.Red6);
            }
            else
            {
                _replayingTimeSpanPicker?.SetBorderBrushKey(BrushKeys.L2);
            }
        }
        #endregion
        #region public method

        public void ProcessHotKeyHandle(HotkeyEnum e)
        {
            if (!IsVisible)
            {
                return;
            }
            var selectedType = ((ComboBoxItem)_cmbReplayShowType.SelectedItem)?.Tag?.ToString();
            var replayShowType = StringHelperClass.ToEnum<QuoteReplayShowType>(selectedType);
            if (e.Equals(HotkeyEnum.PLAY))
            {
                if (QuoteReplayStatus != QuoteReplayStatus_Play)
                {
                    PlayIcon_PreviewMouseLeftButtonUp(null, null);
                    Task.Run(async () =>
                        {
                            CbasControl.SendReplayCbasLogAnywhere((int)PointCode.行情回放, GetCurrentReplayPage(), CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.None, null,
                            replayShowType.GetDescription(), "快捷键", PLAYTEXT);
                        });
                }
                else
                {
                    PauseIcon_PreviewMouseLeftButtonUp(null, null);
                    Task.Run(async () =>
                       {
                           CbasControl.SendReplayCbasLogAnywhere((int)PointCode.行情回放, GetCurrentReplayPage(), CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.None, null,
                           replayShowType.GetDescription(), "快捷键", PAUSETEXT);
                       });
                }
            }
            else if (e.Equals(HotkeyEnum.FORWARD))
            {
                if (_forwardKeyUpTimer?.IsEnabled == true)
                {
                    _forwardKeyUpTimer.Stop();
                }
                ForwardIcon_PreviewMouseLeftButtonDown(null, null);
                _forwardKeyUpTimer?.Start();
            }
            else if (e.Equals(HotkeyEnum.BACK))
            {
                if (_backKeyUpTimer?.IsEnabled == true)
                {
                    _backKeyUpTimer.Stop();
                }
                BackIcon_PreviewMouseLeftButtonDown(null, null);
                _backKeyUpTimer?.Start();
            }
            else if (e.Equals(HotkeyEnum.REALTIME) && QuoteReplayStatus != QuoteReplayStatus_Realtime)
            {
                RealtimeIcon_PreviewMouseLeftButtonUp(null, null);
                Task.Run(async () =>
                {
                    CbasControl.SendReplayCbasLogAnywhere((int)PointCode.行情回放, GetCurrentReplayPage(), CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.None, null,
                    replayShowType.GetDescription(), "快捷键", "回到实时");
                });
            }
        }
        /// <summary>
        /// 退出回放时的关闭逻辑
        /// </summary>
        /// <returns></returns>
        public bool CloseQuoteReplay()
        {
            if (QuoteReplayStatus == QuoteReplayStatus_Realtime && _statusBlock.Text != "数据加载中")
            {
                return true;
            }
            else
            {
                var vm = new DialogWindowViewModel
                {
                    Title = "退出行情回放",
                    ContentText = "确认收起播放条并退出行情回放？",
                    LeftButtonText = "收起并退出",
                };
                var window = new DialogWindow(DialogWindowType.Regular, vm);

                var result = window.ShowDialog();
                if (result != StandardDialogResult.LeftMinButton)
                {
                    return false;
                }
            }
            StopQuoteReplay(exitReplay: true);
            return true;
        }

        #endregion
        #region event method
        private void ConsoleEvents_ChangeHotKeyExplain(HotkeyEnum obj)
        {
            //如果快捷键不可用或者不展示时，直接退出，无需后续展示Tooltip(Tooltip添加了背景，不能被UIElementIsVisibleChanged事件检测到)
            var functionEntitys = OperationManager.Getinstance().GetOperationConfigSync(FutureOperationType.Quote_Replay);
            if ((functionEntitys != null && functionEntitys.IsAvailable == 0) || !IsVisible)
            {
                return;
            }
            switch (obj)
            {
                case HotkeyEnum.PLAY:
                case HotkeyEnum.FORWARD:
                case HotkeyEnum.BACK:
                case HotkeyEnum.REALTIME:
                    ResetToolTip();
                    break;
            }
        }

        /// <summary>
        /// 播放条初始化：播放条未Load时创建提示
        /// </summary>
        private void QuoteReplayBarWidget_Loaded(object sender, RoutedEventArgs e)
        {
            if (_ownerWindow?.MainWidget?.Child is Grid parent)
            {
                if (_autoPauseTip == null)
                {
                    if (parent != null)
                    {
                        var sp = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };

                        var tipTextBlock = new TextBlock { Text = "长时间未操作，已暂停行情回放" };
                        tipTextBlock.SetFontSizeKey(FontKeys.Small);

                        var closeIcon = new HevoIcon(HevoIcon.ResourceKeys.CloseBtn)
                        {
                            SizePattern = IconSizePattern._10x10,
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Right,
                            Cursor = Cursors.Hand,
                            Margin = new Thickness(5, 0, 0, 0),
                        };
                        closeIcon.PreviewMouseDown += CloseIcon_PreviewMouseDown;

                        sp.Children.Add(tipTextBlock);
                        sp.Children.Add(closeIcon);

                        _autoPauseTip = new HornTipContainer(sp, 230, new Thickness(106, 32, 0, 0));

                        var rowCount = parent.RowDefinitions.Count;
                        var rowIndex = parent.RowDefinitions.Count;
                        var colCount = parent.ColumnDefinitions.Count; ;
                        parent.AddChild(_autoPauseTip, columnIndex: 0, rowIndex: rowIndex, columnSpan: colCount, rowSpan: rowCount);
                        parent.SizeChanged += Parent_SizeChanged;

                        Panel.SetZIndex(_autoPauseTip, int.MaxValue);
                        _autoPauseTip.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// 主窗口大小发生改变时，重新定位提示所在的位置
        /// </summary>
        private void Parent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_autoPauseTip != null && _autoPauseTip.Visibility == Visibility.Visible)
            {
                ShowAutoPauseTip();
            }
        }

        /// <summary>
        /// 回放状态发生改变时的处理逻辑
        /// </summary>
        private void OnStatusCallback(long replayHandle, int status, IntPtr statusMsg, int length)
        {
            string msg = string.Empty;
            if (length > 0)
            {
                msg = statusMsg.IntptrToStr();
            }

            _ = Task.Run(async () =>
            {
                QuoteMinutePageWidget quoteMinutePageWidget = _ownerWindow.MainWidget.Child as QuoteMinutePageWidget;
                KLineBarWidget barWidget = _ownerWindow.MainWidget.Child as KLineBarWidget;

                switch (status)
                {
                    // 回放状态：开始
                    case QuoteRepaly_Status_StartRequest:
                        if (null == quoteMinutePageWidget && null == barWidget)
                        {
                            return;
                        }

                        //发送重置回放数据的命令，用于重置行情的分钟页面
                        _pageChangedContinuePlay = true;
                        QuoteReplayManager.SendCommand(CurrentHandle, QuoteReplayCMD.RESET);
                        break;
                    // 回放状态：等待通知选择时间
                    case QuoteRepaly_Status_RequestTime:
                        // This runs off the UI thread: the bar's state and the pickers and rate it
                        // reads are reached on the UI thread.
                        Execute.OnUIThread(() => QuoteReplayStatus = QuoteReplayStatus_RequestTime);
                        Task.Run(async () => //在播放速率改变时，应该先禁用播放速率的下拉框，并等待速率改变指令结束后再重新开启，否则界面会卡顿
                        {
                            bool changeSealsRateResult = await QuoteReplayManager.SetSpeedRateAsync(CurrentHandle, Dispatcher.Invoke(GetCurrentReplayRate));
                        });

                        QuoteReplayManager.SendCommand(CurrentHandle, QuoteReplayCMD.CHANGE_TIME, Dispatcher.Invoke(() => GetReplayControlTime(ReplayTimeType.BeginTime)), Dispatcher.Invoke(() => GetReplayControlTime(ReplayTimeType.EndTime)));
                        async Task WaitPageReadyAndSendCommand()
                        {
                            const int WaitReadyTimes = 10;
                            int i = 0;
                            while (!_ownerWindow.MainWidget.Child.IsReady() && i < WaitReadyTimes)
                            {
                                await Task.Delay(50);
                                i++;
                            }
                        }

                        if (QuoteReplayManager.RestoreRate != 1)
                        {
                            await WaitPageReadyAndSendCommand();
                        }
                        break;
                    // 回放状态：正在回放
                    case QuoteRepaly_Status_Item:
                        Execute.OnUIThread(() => QuoteReplayStatus = QuoteReplayStatus_Play);
                        var time = QuoteReplayManager.GetReplayingTime(CurrentHandle);
                        if (quoteMinutePageWidget != null)
                        {
                            quoteMinutePageWidget.CheckServerOfflineTime(time);
                        }
                        else if (barWidget != null)
                        {
                            barWidget.CheckServerOfflineTime(time);
                        }
                        break;
                    // 回放状态：完成
                    case QuoteRepaly_Status_RequestCompleted:
                        Execute.OnUIThread(() =>
                        {
                            QuoteReplayStatus = QuoteReplayStatus_Realtime;
                            StatusBlockHide();
                        });
                        QuoteReplayManager.Instance.IsReplayMessage = false;
                        bool isRefreshSuccess = false;
                        for (var i = 0; i < 5; i++)
                        {
                            isRefreshSuccess = await Task.Run(() =>
                            {
                                return QuoteReplayManager.SetQuoteReplayStatus(false);
                            });
                            if (isRefreshSuccess)
                            {
                                break;
                            }
                            else
                            {
                                await Task.Delay(500);
                            }
                        }
                        if (quoteMinutePageWidget != null)
                        {
                            quoteMinutePageWidget.IsRequestWaiting = true;
                        }
                        else if (barWidget != null)
                        {
                            barWidget.IsRequestWaiting = true;
                        }
                        if (!isRefreshSuccess)
                        {
                            Execute.OnUIThread(() =>
                            {
                                ShowRefreshTip();
                                ToastControl.ShowToast("退出回放主推请求失败，请退出当前标签重试。");
                            });
                            return;
                        }
                        Execute.OnUIThread(() =>
                        {
                            QuoteReplayManager.Instance.LastRequstTime = null;
                            if (quoteMinutePageWidget != null)
                            {
                                quoteMinutePageWidget.IsRequestWaiting = false;
                            }
                            else if (barWidget != null)
                            {
                                barWidget.IsRequestWaiting = false;
                            }
                        });
                        break;
                    // 回放状态：错误消息
                    case QuoteRepaly_Status_ErrorMsg:
                        var error = string.IsNullOrEmpty(msg) ? "行情回放错误" : msg;
                        CbasControl.SendQuoteExceptionLog((long)QuoteExceptionPointCode.回放请求错误日志, null, GetCurrentReplayPage(), QuoteExceptionBurying.None, $"标签Id={_ownerWindow.Id}", $"CurrentCode={QuoteRequestStatus.CurrentCode}", $"CurrentCodeExponent={QuoteRequestStatus.CurrentCodeExponent}", $"周期={QuoteRequestStatus.KLineMasterType}", $"叠加={QuoteRequestStatus.KLineSlaveType}", $"Language={LanguageCulture.Instance.GetCurrentLanguageString()}", error);
#if DEBUG
                        ToastControl.ShowToast(error);
#endif
                        break;
                    case QuoteRepaly_Status_InvalidTime:
                        CbasControl.SendQuoteExceptionLog((long)QuoteExceptionPointCode.回放请求错误日志, null, GetCurrentReplayPage(), QuoteExceptionBurying.None, $"标签Id={_ownerWindow.Id}", $"CurrentCode={QuoteRequestStatus.CurrentCode}", $"CurrentCodeExponent={QuoteRequestStatus.CurrentCodeExponent}", $"周期={QuoteRequestStatus.KLineMasterType}", $"叠加={QuoteRequestStatus.KLineSlaveType}", $"Language={LanguageCulture.Instance.GetCurrentLanguageString()}", $"回放时间无效:{msg}");
                        break;
                    case QuoteRepaly_Status_OtherLogin:
                        ToastControl.ShowToast(LanguageCulture.Instance.GetTranslation($"账户于其他端登录。\n交易品种或价格数据可能未适配回放时间，行情回放已暂停。"));
                        break;
                    // 回放状态：开始下载数据，并显示。
                    case QuoteRepaly_Status_DownloadStart:
                        long downloadTradeDate = StringHelperClass.ToLongDef(msg, 0);
                        if (downloadTradeDate < 10069999)
                        {
                            downloadTradeDate = DateHelperClass.DateToInt(DateHelperClass.TimestampToDateTime(downloadTradeDate + 2000023));
                        }
                        Execute.OnUIThread(() =>
                        {
                            _statusBlock.Text = $"下载历史数据: {downloadTradeDate}";
                            StatusBlockShow();
                        });
                        break;
                    // 回放状态：开始解析数据，并显示
                    case QuoteRepaly_Status_AnalysisStart:
                        long analysisTradeDate = StringHelperClass.ToLongDef(msg, 0);
                        if (analysisTradeDate < 10069999)
                        {
                            analysisTradeDate = DateHelperClass.DateToInt(DateHelperClass.TimestampToDateTime(analysisTradeDate + 2000023));
                        }
                        Execute.OnUIThread(() =>
                        {
                            _statusBlock.Text = $"解压当日数据: {analysisTradeDate}";
                            StatusBlockShow();
                        });
                        break;
                    // 回放状态：数据初始化，并隐藏提示
                    case QuoteRepaly_Status_InitComplete:
                        Execute.OnUIThread(() =>
                        {
                            _statusBlock.Text = "数据加载中";
                            StatusBlockShow();
                        });
                        break;
                    // 回放状态：手动暂停
                    case QuoteRepaly_Status_Pause:
                        Execute.OnUIThread(() => QuoteReplayStatus = QuoteReplayStatus_Pause);
                        await WaitQuoteMinutePageReady();
                        if (quoteMinutePageWidget is { IsReady: true })
                        {
                            quoteMinutePageWidget.SendCrossScreenPushRequest();
                        }
                        else if (barWidget is { IsReady: true })
                        {
                            barWidget.SendCrossScreenPushRequest();
                        }
                        break;
                    // 回放状态：恢复正常
                    case QuoteRepaly_Status_Resume:
                        Execute.OnUIThread(() => QuoteReplayStatus = QuoteReplayStatus_Play);
                        break;
                    // 回放状态：跳时间
                    case QuoteRepaly_Status_JumpTime:
                        Execute.OnUIThread(() =>
                        {
                            StatusBlockHide();
                        });

                        Task.Run(XYDataHelper.LoadAllCodesBasic);

                        await WaitQuoteMinutePageReady();
                        if (QuoteMinutePage != null)
                        {
                            if (!string.IsNullOrEmpty(QuoteMinutePage.MinuteQuotePageConfiguration.BenifitAfterCode))
                            {
                                QuoteMinutePage.InitCodeBenifitQueryId();
                                QuoteMinutePage.StartCodeBenifitTimer();
                            }
                        }
                        break;
                    case QuoteRepaly_Status_AutoPause:
                        AutoPause();
                        break;

                    case QuoteRepaly_Status_ChangeTradeDayInfo:
                        int newTradeDay = QuoteReplayManager.GetReplayTradeDay(CurrentHandle);
                        if (newTradeDay > 0 && quoteMinutePageWidget?.QuoteRequestStatus.TradeDay != newTradeDay)
                        {
                            quoteMinutePageWidget.OnTradeDayChanged(newTradeDay);
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// 播放条显示状态发生改变时的处理逻辑
        /// </summary>
        private async void QuoteReplayBarWidget_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
            {
                if (QuoteReplayStatus == QuoteReplayStatus_Play)
                {
                    QuoteReplayStatus = QuoteReplayStatus_Pause;
                    _autoPauseTip.Visibility = Visibility.Collapsed;
                    ResetPlayIconInnetType();
                    _statusBlock.Visibility = Visibility.Collapsed;
                    _pageChangedContinuePlay = true;
                }
            }
            else
            {
                var pageName = GetCurrentReplayPage();
                if (string.IsNullOrEmpty(pageName))
                {
                    return;
                }
                bool isStart = await QuoteReplayManager.IsStartQuoteReplayRequest(_beginDatePicker.CenterDatePicker.SelectedDate.GetValueOrDefault(), hsCode: null, CurrentHandle);
                if (!isStart && QuoteReplayManager.Instance.IsOpenReplayModeing)
                {
                    if (_beginDatePicker.CenterDatePicker.SelectedDate.GetValueOrDefault() > DateTime.Now)
                    {
                        PauseIcon_PreviewMouseLeftButtonUp(null, null);
                    }
                    else
                    {
                        PlayIcon_PreviewMouseLeftButtonUp(null, null);
                    }
                }
                else if (QuoteReplayStatus == QuoteReplayStatus_Pause)
                {
                    if (_pageChangedContinuePlay && QuoteReplayManager.SupportedPageName.Contains(pageName))
                    {
                        _pageChangedContinuePlay = false;
                        PlayIcon_PreviewMouseLeftButtonUp(null, null);
                    }
                    else
                    {
                        var hold = QuoteMinutePage?.RequestHolder($"行情回放：{QuoteReplayStatus}");
                        var replayStatus = QuoteReplayStatus;
                        PauseIcon_PreviewMouseLeftButtonUp(null, null);
                        _= Task.Run(() =>
                        {
                            // 还原行情链接状态为回放前状态
                            QuoteReplayManager.SetQuoteReplayStatus(false);
                            if (replayStatus == QuoteReplayStatus_Play)
                            {
                                while (QuoteMinutePage != null && !QuoteMinutePage.IsReady)
                                {
                                    Thread.Sleep(300);
                                }
                                Execute.OnUIThread(() => QuoteMinutePage?.RequestComplete(hold));
                            }
                        });
                    }
                }
            }
        }
        /// <summary>
        /// 行情回放播放条大小变化处理逻辑
        /// </summary>
        private void QuoteReplayBarWidget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is QuoteReplayBarWidget widget)
            {
                if (widget.ActualWidth >= 800)
                {
                    _cmbReplayShowType.Visibility = Visibility.Visible;
                    _settingLabel.Visibility = Visibility.Visible;
                    _cmbReplayRate.Visibility = Visibility.Visible;
                }
                else if (widget.ActualWidth < 800 && widget.ActualWidth >= 700)
                {
                    _cmbReplayShowType.Visibility = Visibility.Collapsed;
                    _settingLabel.Visibility = Visibility.Visible;
                    _cmbReplayRate.Visibility = Visibility.Visible;
                }
                else if (widget.ActualWidth < 700 && widget.ActualWidth >= 650)
                {
                    _cmbReplayShowType.Visibility = Visibility.Collapsed;
                    _settingLabel.Visibility = Visibility.Collapsed;
                    _cmbReplayRate.Visibility = Visibility.Visible;
                }
                else if (widget.ActualWidth < 650 && widget.ActualWidth >= 610)
                {
                    _cmbReplayShowType.Visibility = Visibility.Collapsed;
                    _settingLabel.Visibility = Visibility.Collapsed;
                    _cmbReplayRate.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// 回放包括需要烂血时间的相关页面： 如果标签页发生改变：如果从不准烂血时间的页面切换到需要拉血时间的页面，则继续回放，如果从需要切换到不需要拉血时间的页面，则暂停回放
        /// </summary>
        private void QuoteReplayBarWidget_OnPageChanged(object sender, ExecutedRoutedEventArgs e)
        {
            string pageName = e.Parameter as string;
            _currentPageName = pageName;
            if (!IsVisible)
            {
                return;
            }

            bool isEmpty = string.IsNullOrEmpty(pageName);

            if (isEmpty || !QuoteReplayManager.SupportedPageName.Contains(pageName))
            {
                if (IsVisible && (QuoteReplayStatus == QuoteReplayStatus_RequestTime || QuoteReplayStatus == QuoteReplayStatus_Pause || QuoteReplayStatus == QuoteReplayStatus_Play))
                {
                    CheckPageSupported();
                }

                if (IsVisible && QuoteReplayStatus == QuoteReplayStatus_Play)
                {
                    _pageChangedContinuePlay = true;
                    PauseIcon_PreviewMouseLeftButtonUp(null, null);
                }
            }

            else if (QuoteReplayManager.SupportedPageName.Contains(pageName) && QuoteReplayStatus == QuoteReplayStatus_Pause && _pageChangedContinuePlay)
            {
                _pageChangedContinuePlay = false;
                PlayIcon_PreviewMouseLeftButtonUp(null, null);
            }
        }

        /// <summary>
        /// Horntip中关闭按钮处理逻辑
        /// </summary>
        private void CloseIcon_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_autoPauseTip != null)
            {
                _autoPauseTip.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 回放推送回来的回放时间
        /// </summary>
        private async void QuoteReplayHandlePushedReplayingTimeEvent(DateTime replayingTime, Security security)
        {
            if (IsVisible && !replayingTime.Equals(DateTime.MinValue))
            {
                if (!_isUserChangingTime) //如果没有用户没触发时间改变，才进行更新控件显示时间
                {
                    if (!await CheckReplayEndTime(replayingTime))
                    {
                        return;
                    }
                    if (security != null)
                    {
                        int pushedTradeDay = QuoteReplayManager.GetReplayTradeDay(CurrentHandle);
                        var timeRangeResult = SecurityTradeTimeManager.CheckReplayInTradeTime(pushedTradeDay, replayingTime);
                        if (timeRangeResult != null)
                        {
                            if (timeRangeResult.Item1)
                            {
                                if (!timeRangeResult.Item2)
                                {
                                    if (_ownerWindow?.QuoteReplayConfigInstance.IsJumpClosedTime == true)
                                    {
                                        JumpToDateTime(timeRangeResult.Item3, QuoteReplayCMD.CHANGE_TIME);
                                    }
                                }
                            }
                            else
                            {
                                int newTradeDay = SecurityTradeTimeManager.GetReplayTradeDate(replayingTime);
                                if (newTradeDay == 0)
                                {
                                    if (_ownerWindow?.QuoteReplayConfigInstance.IsJumpClosedTime == true)
                                    {
                                        QuoteReplayManager.ResetReplaySecurityTradeDayInfo(CurrentHandle, replayingTime);
                                        if (replayingTime < timeRangeResult.Item3)
                                        {
                                            JumpToDateTime(timeRangeResult.Item3, QuoteReplayCMD.CHANGE_TIME);
                                        }
                                    }
                                }
                                else if (newTradeDay != pushedTradeDay)
                                {
                                    QuoteReplayManager.ResetReplaySecurityTradeDayInfo(CurrentHandle, replayingTime);
                                }
                            }
                        }
                    }

                    UpdateTime(ReplayTimeType.ReplayingTime, replayingTime);
                }

                //记录最新推送过来的时间，用于判断是否超时
                _replayPushedTime = replayingTime;
            }
        }

        /// <summary>
        /// 接收设置推送消息处理逻辑
        /// </summary>
        private void QuoteReplayHandleIntervalReplayTimeEvent(DateTime beginTime, DateTime endTime)
        {
            //设置时间后，如果播放条处于隐藏状态，则显示播放条
            if (!IsVisible)
            {
                this.Visibility = Visibility.Visible;
            }
            //设置时间后，如果播放条处于显示状态，则把时间更新到播放条显示上
            if (IsVisible)
            {
                UpdateTime(ReplayTimeType.BeginTime, beginTime);
                UpdateTime(ReplayTimeType.EndTime, endTime);
                if (QuoteReplayStatus != QuoteReplayStatus_Realtime)
                {
                    RealtimeIcon_PreviewMouseLeftButtonUp(null, null);
                }
            }
        }

        /// <summary>
        /// 回放时间输入框获取焦点时处理逻辑
        /// </summary>
        private void ReplayingTimeSpanPicker_GotFocus(object sender, RoutedEventArgs e)
        {
            _isUserChangingTime = true;
            if (QuoteReplayStatus == QuoteReplayStatus_Play)
            {
                PauseIcon_PreviewMouseLeftButtonUp(null, null);
            }
        }

        /// <summary>
        /// 回放时间输入框失去焦点处理逻辑
        /// </summary>
        private void ReplayingTimeSpanPicker_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateControlTimeOrCacheTime(ReplayTimeType.ReplayingTime, true, false);
            _isUserChangingTime = false;
        }

        /// <summary>
        /// 回放时间日期下拉框打开日历
        /// </summary>
        private void ReplayingCenterDatePicker_CalendarOpened(object sender, RoutedEventArgs e)
        {
            if (sender is DatePicker)
            {
                ResetPlayingBlackoutDates();
                _isUserChangingTime = true;
            }
        }

        private void ResetPlayingBlackoutDates()
        {
            try
            {
                _replayingDatePicker?.CenterDatePicker.BlackoutDates.Clear();

                if (_beginDatePicker?.CenterDatePicker.SelectedDate != null)
                {
                    _replayingDatePicker?.CenterDatePicker.BlackoutDates.Add(new CalendarDateRange(DateTime.MinValue, _beginDatePicker.CenterDatePicker.SelectedDate.Value.AddDays(-1)));
                }

                if (_endDatePicker?.CenterDatePicker.SelectedDate != null)
                {
                    _replayingDatePicker?.CenterDatePicker.BlackoutDates.Add(new CalendarDateRange(_endDatePicker.CenterDatePicker.SelectedDate.Value.AddDays(1), DateTime.MaxValue));
                }
            }
            catch (Exception exception)
            {
                APMLogger.AddQuoteExceptionAndLocal(exception, "ResetPlayingBlackoutDates.QuoteReplayBarWidget");
            }
        }

        /// <summary>
        /// 回放时间输入框日期处理逻辑
        /// </summary>
        private void ReplayingCenterDatePicker_CalendarClosed(object sender, RoutedEventArgs e)
        {
            if (_isUserChangingTime)
            {
                _isUserChangingTime = false;
            }
        }

        /// <summary>
        /// 回放时间的播放条日期选择发生改变时的处理逻辑
        /// </summary>
        private void ReplayingCenterDatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isUserChangingTime)
            {
                if (e.RemovedItems.Count > 0 && e.AddedItems.Count < 1)
                {
                    return;
                }
                UpdateControlTimeOrCacheTime(ReplayTimeType.ReplayingTime, true);
                if(QuoteReplayStatus == QuoteReplayStatus_Play)
                {
                    PauseIcon_PreviewMouseLeftButtonUp(null, null);
                }
            }
        }

        private void BeginDatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!CheckTimeValid(true))
            {
                return;
            }

            if (!_isChangingReplayInterval)
            {
                UpdateControlTimeOrCacheTime(ReplayTimeType.BeginTime, true);
            }
        }

        private void EndDatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!CheckTimeValid(false))
            {
                return;
            }

            if (!_isChangingReplayInterval)
            {
                UpdateControlTimeOrCacheTime(ReplayTimeType.EndTime, true);
            }
        }

        private void EndTimeSpanPicker_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!CheckTimeValid(false))
            {
                e.Handled = true;
                return;
            }

            if (!_isChangingReplayInterval)
            {
                UpdateControlTimeOrCacheTime(ReplayTimeType.EndTime, true, false);
            }
        }

        private void BeginTimePicker_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!CheckTimeValid(true))
            {
                e.Handled = true;
                return;
            }

            if (!_isChangingReplayInterval)
            {
                UpdateControlTimeOrCacheTime(ReplayTimeType.BeginTime, true, false);
            }
        }

        /// <summary>
        /// 回放时间的播放条按键处理逻辑
        /// </summary>
        private void ReplayingTimePicker_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                _emptyFocusElement?.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                if (_replayingTimeSpanPicker == null) return;

                ResetReplayingTime();
                _replayingTimeSpanPicker.LostFocus -= ReplayingTimeSpanPicker_LostFocus;
                _emptyFocusElement?.Focus();
                _replayingTimeSpanPicker.LostFocus += ReplayingTimeSpanPicker_LostFocus;
                _isUserChangingTime = false;

                e.Handled = true;
            }
        }
        #endregion

    }
}
