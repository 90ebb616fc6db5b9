/*
 * Runs the quote replay bar's playback. It checks and adds custom replay rates from the rate
 * dialog. It starts playback when the play icon is clicked, first leaving trading after the user
 * confirms and creating a replay SDK handle if none exists yet. It turns SDK callback codes into
 * status changes, tips, stops and trade-day jumps on the UI thread. It does one-time setup when
 * the bar first becomes visible. The methods share CurrentHandle, QuoteReplayStatus, the addRate
 * field and the custom rate lists, and CurrentHandle must be positive before StartPlay runs and
 * before callbacks use it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Flight.Base;
using Flight.BusinessModule;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Cbas;
using Hevo.Sdk.QuoteReplay;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.StandardWindows;
using Hevo.Util;
using Ths.Sdk;
using Flight.API;
using Flight;

namespace Product.FuturePro.QuoteReplayBar
{
    /// <summary>
    /// 行情回放
    /// </summary>
    public partial class QuoteReplayBarWidget : DockPanel, IDisposable
    {
        /// <summary>
        /// 行情回放埋点编号
        /// </summary>
        private const int ReplayBuryingPointId = 24959;

        /// <summary>
        /// 添加倍速行情回调
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private ResultInfo TextValidation(string arg)
        {
            // Input that does not parse as a number passes this check and returns code 0. Only
            // numeric text is range-checked: "0" or "-3" fails with code -1, and "250" fails but
            // also rewrites the box to "200".
            double value;
            if (double.TryParse(arg, out value))
            {
                if (value <= 0)
                {
                    return new ResultInfo(-1, "请输入正值");
                }
                else if (value > 200)
                {
                    // Puts the value back at the 200 limit in the box while still reporting
                    // failure, so the user sees the largest allowed rate.
                    inputRateTextBox.Text = "200";
                    return new ResultInfo(-1, "倍速不可超过200");

                }
                else
                {
                    return new ResultInfo(0, "ok");
                }
            }
            return new ResultInfo(0, "ok");
        }

        private void RateConfig()
        {
            // Parses straight into the addRate field. On a failed parse TryParse leaves addRate at
            // 0, and only the empty-text warning in the else branch runs.
            if (double.TryParse(inputRateTextBox.Text, out addRate))
            {
                // The rate goes into the time list or the tick list depending on the current show
                // type. Any other show type changes nothing and leaves the dialog open.
                if (ReplayShowType == (int)(QuoteReplayHelper.QuoteReplayShowType.Time))
                {
                    // Duplicates are checked against the custom and system rates together. For
                    // example, if the system list holds 2 and the user enters 2, the rate is
                    // rejected with a warning and addRate becomes -1.
                    var replayRateLists = _customTimeReplayRateList.Union(_systemTimeReplayRateList).ToList();
                    if (replayRateLists.Contains(addRate))
                    {
                        addRate = -1;
                        inputRateTextBox.IsWarning = true;
                        inputRateTextBox.WarningText = "当前倍速已存在";
                        return;
                    }
                    // A parsed value of 0 adds nothing, keeps the dialog open and logs nothing.
                    if (addRate != 0)
                    {
                        _customTimeReplayRateList.Add(addRate);
                        // The dialog closes with Yes only after the rate is in the custom list, so
                        // whatever reads the result after the dialog can see the new rate.
                        window.DialogResult = StandardDialogResult.Yes;
                        window.Close();
                        var quoteReplayShowType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>((this._cmbReplayShowType.SelectedItem as ComboBoxItem)?.Tag.ToString());
                        // The log's source text depends on isFromSettingWindow: "设置" when the
                        // dialog came from the settings window, otherwise "选择倍速". The added rate
                        // is included as text.
                        CbasControl.SendReplayCbasLogAnywhere(ReplayBuryingPointId, GetCurrentReplayPage(), CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, default(CbasBurying), null,
                            "行情回放", quoteReplayShowType.GetDescription(), isFromSettingWindow ? "设置" : "选择倍速", "添加倍速", addRate.ToString(), "确认添加");
                    }
                }
                else if (ReplayShowType == (int)(QuoteReplayHelper.QuoteReplayShowType.Tick))
                {
                    var replayRateLists = _customTickReplayRateList.Union(_systemTickReplayRateList).ToList();
                    if (replayRateLists.Contains(addRate))
                    {
                        addRate = -1;
                        inputRateTextBox.IsWarning = true;
                        inputRateTextBox.WarningText = "当前倍速已存在";
                        return;
                    }
                    // Unlike the time branch, the tick branch has no zero check and writes no log
                    // entry.
                    _customTickReplayRateList.Add(addRate);
                    window.DialogResult = StandardDialogResult.Yes;
                    window.Close();
                }
            }
            else
            {
                // Non-empty text that fails to parse gets no warning here. Only blank input is
                // flagged.
                if (string.IsNullOrEmpty(inputRateTextBox.Text))
                {
                    inputRateTextBox.IsWarning = true;
                    inputRateTextBox.WarningText = "请输入倍速";
                }
            }
        }

        /// <summary>
        /// This is an async void event handler, so the try/catch is the only place its exceptions
        /// are logged. It is also called with a null sender, which skips the click log.
        /// </summary>
        private async void PlayIcon_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Moves keyboard focus onto the empty placeholder element before the page-support
                // check and any dialog.
                _emptyFocusElement.Focus();
                //确定页面是否支持行情回放 不支持直接返回
                if (!CheckPageSupported(true))
                    return;

                // Any open trade caller makes the user confirm first, because starting replay
                // exits trading. A dialog result other than Yes returns before any replay state
                // changes.
                if (AppService.GetService<ITradeCallerManagerService>().GetTradeCallersCount() > 0)
                {
                    var viewModel = new DialogWindowViewModel()
                    {
                        ContentText = "开启行情回放将退出交易，是否开启回放？"
                    };
                    var dialog = new DialogWindow(DialogWindowType.OnlyOneButton, viewModel)
                    {
                        LeftButtonText = "开启回放",
                    };
                    if (dialog.ShowDialog() != StandardDialogResult.Yes)
                        return;
#pragma warning disable CS4014 // 由于此调用不会等待，因此在调用完成前将继续执行当前方法
                    AppService.GetService<IFutureOrderHelperService>()
                        .SendHevoMsgAsync(MsgType.MT_TabNotify, ((int)EnumOpenPanel.OPEN_QUOTE_REPLAY).ToString());
#pragma warning restore CS4014
                }
                // The status is set to InitManager before the handle is checked. The failure
                // branch below sets it back to Stoped.
                QuoteReplayStatus = (int)QuoteReplayStateConstant.InitManager;
                // An existing positive handle is reused. The SDK is initialized only when there is
                // no handle yet.
                if (CurrentHandle <= 0)
                {
                    var handle = QuoteReplayManager.InitReplaySdk(_ownerWindow?.ID, CurrentHandle);
                    // A non-positive handle means initialization failed. A 3-second tip is shown
                    // and the method returns without calling StartPlay.
                    if (handle > 0)
                    {
                        CurrentHandle = handle;
                    }
                    else
                    {
                        var tipDialog = new MessageTipWindow(MessageTipWindowType.WithoutIconTipAndTime, new MessageTipWindowViewModel()
                        {
                            Title = "回放初始化异常，请稍后再试！",
                            DurationTime = 3,
                            IsAutoClose = true
                        })
                        {
                            Owner = _ownerWindow
                        };
                        tipDialog.Show();
                        QuoteReplayStatus = (int)QuoteReplayStateConstant.Stoped;
                        return;
                    }
                }
                // StartPlay is awaited so that the click log and the close call below run only
                // after it finishes.
                await StartPlay();
                // A null sender marks a call made from code rather than a real click. Such calls
                // write no log entry.
                if (sender != null)
                {
                    var quoteReplayShowType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>((this._cmbReplayShowType.SelectedItem as ComboBoxItem)?.Tag.ToString());
                    CbasControl.SendReplayCbasLogAnywhere(
                        ReplayBuryingPointId, GetCurrentReplayPage(),
                        CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, default(CbasBurying), null,
                        "行情回放", quoteReplayShowType.GetDescription(), "按钮", PLAYTEXT);
                }
                // Called with null arguments after playback starts, so its handler must tolerate a
                // null sender and null event args.
                CloseIcon_PreviewMouseDown(null, null);
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "QuoteReplayBarWidget.PlayIcon_PreviewMouseLeftButtonUp");
            }
        }

        /// <summary>
        /// 计算交易日到时报后回调展示提示信息 处理自动开始下个交易日
        /// </summary>
        /// <param name="status"></param>
        /// <param name="msg"></param>
        private void MSGArrived(int status, string msg)
        {
            // The SDK can call this on any thread. Task.Run returns the caller right away, and
            // Dispatcher.BeginInvoke queues the switch onto the UI thread, where controls and
            // replay state may be touched.
            Task.Run(async () =>
            {
                await Dispatcher.BeginInvoke(new Action(() =>
                {
                    switch (status)
                    {
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_loading_begin:
                            _statusBlock.Text = "数据加载中";
                            break;
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_ReadDataSuccess:
                            // The Playing state is set by this callback, not by StartPlay, and the
                            // time it is entered is written to the performance log.
                            QuoteReplayStatus = (int)QuoteReplayStateConstant.Playing;
                            var current = DateTime.Now;
                            LogHelper.Quote.PerformanceLog($"{current.ToString("HH:mm:ss.fff")} 回调进入 播放状态");
                            break;
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_read_data_completed:
                            QuoteReplayStatus = (int)QuoteReplayStateConstant.SeekData;
                            break;
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_end:
                            // on_end, site change, relay close and the abnormal or exception codes
                            // all stop replay through StopQuoteReplay(false).
                            StopQuoteReplay(false);
                            break;
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_pause:
                            // An SDK-side pause reuses the pause click handler with null
                            // arguments, then tells the user the pause was automatic.
                            PauseIcon_PreviewMouseLeftButtonUp(null, null);
                            ShowAutoPauseTip();
                            break;
                        #region 品种行情网络回调
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_security_trading_status:
                            #region 交易时间变化回调
                            int tradeDate = 0;
                            long newTradeBeginStamp = 0;
                            int state = 0;
                            // SetMarketInfo reads the callback text into the new trade date, that
                            // day's begin timestamp and a state flag.
                            QuoteReplayManager.SetMarketInfo(CurrentHandle, msg, out tradeDate, out newTradeBeginStamp, out state);
                            LogHelper.Quote.PerformanceLog($" Trade Changed Event: {tradeDate}");
                            // A non-positive trade date means nothing usable was read, and the
                            // callback is ignored.
                            if (tradeDate <= 0)
                                break;
                            int CurrentDay = QuoteReplayManager.GetReplayTradeDay(CurrentHandle);
                            // Only a change of trading day is handled, and only when both days
                            // report the same number of replay securities.
                            if (CurrentDay != tradeDate)
                            {
                                int CurrentDaySecurityCount = SecurityTradeTimeManager.GetReplaySecurityCount(CurrentDay);
                                int tardideDaySecurityCount = SecurityTradeTimeManager.GetReplaySecurityCount(tradeDate);
                                if (CurrentDaySecurityCount == tardideDaySecurityCount)
                                {
                                    // The start of the first merged trade-time span for the new
                                    // day is used as a lower bound on the jump target.
                                    DateTime? minDate = (SecurityTradeTimeManager.GetAllReplaySecurityMergedTradeTime(tradeDate)).FirstOrDefault()?.start;
                                    //比较回调会传的时间戳
                                    if (minDate.HasValue)
                                    {
                                        long minDateTimeStamp = minDate.Value.DateTimeToUnixTimeStamp();
                                        // The earlier of the two timestamps wins. For example, a
                                        // callback stamp of 1000 and a merged start of 900 give
                                        // 900, while a merged start of 1100 keeps 1000.
                                        if (minDateTimeStamp != newTradeBeginStamp && minDateTimeStamp < newTradeBeginStamp)
                                        {
                                            newTradeBeginStamp = minDateTimeStamp;
                                        }
                                    }

                                    // 超过交易日回放结束时间，不做处理
                                    if (minDate > _replayEndTime)
                                    {
                                        // This return only leaves the queued lambda. When minDate
                                        // is null, the comparison above is false and handling goes
                                        // on.
                                        return;
                                    }
                                    //回放 跳转到闭市时间 时段回放停止
                                    if (_ownerWindow?.QuoteReplayConfigInstance.IsJumpClosedTime ?? false)
                                    {
                                        // With IsJumpClosedTime on, the SDK trade day is set first
                                        // and then replay jumps at once to the new day's begin
                                        // stamp.
                                        QuoteReplayManager.SetReplayTradeDay(CurrentHandle, tradeDate);
                                        JumpToStamp(newTradeBeginStamp, QuoteReplayHelper.QuoteReplayCMD.DirectToTradeDay);
                                        break;
                                    }
                                    else
                                    {
                                        // Without auto-jump, a state of 1 shows a 5-second tip.
                                        // The jump happens only if the user clicks its link before
                                        // it closes.
                                        if (state == 1)
                                        {
                                            // 闭市跳转到下一个交易日
                                            var viewModel = new MessageTipWindowViewModel
                                            {
                                                Title = "当前交易日合约回放结束",
                                                ContentPart1 = "切换交易日",
                                                IconGeometryKey = TipIconKeys.About,
                                                HyperlinkLocation = HyperlinkLocation.BeforeTitle,
                                                DurationTime = 5,
                                                IsAutoClose = true,
                                            };
                                            var tipDialog = new MessageTipWindow(MessageTipWindowType.WithConfigTipAndTime, viewModel);
                                            // The lambda captures this callback's tradeDate and
                                            // newTradeBeginStamp, but it reads CurrentHandle when
                                            // the link is clicked.
                                            tipDialog.LinkTextClickAction += () =>
                                            {
                                                QuoteReplayManager.SetReplayTradeDay(CurrentHandle, tradeDate);
                                                JumpToStamp(newTradeBeginStamp, QuoteReplayHelper.QuoteReplayCMD.DirectToTradeDay);
                                            };
                                            tipDialog.Show();
                                        }
                                    }
                                }
                            }
                            break;
                        #endregion 品种行情网络回调
                        #endregion
                        // A node switch is treated as a connection failure: replay stops and the
                        // status line reads "连接失败".
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_change_site:// 切换节点
                            StopQuoteReplay(false);
                            _statusBlock.Text = "连接失败";
                            break;
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_relay_layer_close:
                            StopQuoteReplay(false);
                            _statusBlock.Text = "连接已断开";
                            break;
                        // Opening the relay layer only updates the status text. It does not change
                        // the replay state.
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_relay_layer_open:
                            _statusBlock.Text = "连接成功";
                            break;
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_abnormal:
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_exception:
                            var viewModel1 = new MessageTipWindowViewModel
                            {
                                Title = "回放异常，请稍后再试！",
                                DurationTime = 3,
                                IsAutoClose = true,
                            };
                            var tipDialog1 = new MessageTipWindow(MessageTipWindowType.WithoutIconTipAndTime, viewModel1)
                            {
                                Owner = _ownerWindow
                            };
                            tipDialog1.Show();
                            // The tip is shown before replay stops, and it belongs to the owner
                            // window.
                            StopQuoteReplay(false);
                            break;
                        case (int)QuoteReplayManager.QuoteReplayCallBackCode.on_err:
                            var content = string.Empty;
                            // An empty msg skips parsing, so the tip below is shown with no
                            // contract text.
                            if (!string.IsNullOrEmpty(msg))
                            {
                                int numIndex = msg.IndexOf("code=");
                                if (numIndex != -1)
                                {
                                    // Skips past the five characters of "code=". For example, in
                                    // "a code=XYZ,b" the code is read up to the next comma as
                                    // "XYZ"; with no comma the rest of the string is used.
                                    numIndex = numIndex + 5;
                                    int numIndexLast = msg.IndexOf(",", numIndex);
                                    var code = string.Empty;
                                    if (numIndexLast != -1)
                                    {
                                        code = msg.Substring(numIndex, (numIndexLast - numIndex));
                                    }
                                    else
                                    {
                                        code = msg.Substring(numIndex);
                                    }
                                    // A code found in CodeDB is shown by its name, otherwise the
                                    // raw code text is shown.
                                    var codeModel = CodeDB.GetCodeModel(code);
                                    if (codeModel != null)
                                    {
                                        content = codeModel.Name;
                                    }
                                    else
                                    {
                                        content = code;
                                    }
                                }
                                else
                                {
                                    // A non-empty message without "code=" ends handling with no
                                    // tip.
                                    return;
                                }
                            }


                            var viewModel2 = new MessageTipWindowViewModel
                            {
                                Title = $"当前日期下{content}暂无数据",
                                DurationTime = 3,
                                IsAutoClose = true,
                            };
                            var tipDialog2 = new MessageTipWindow(MessageTipWindowType.WithoutIconTipAndTime, viewModel2)
                            {
                                Owner = _ownerWindow
                            };
                            tipDialog2.Show();
                            break;
                    }
                }));
            });
        }

        /// <summary>
        /// 按时间回放
        /// </summary>
        /// <param name="replayStamp"></param>
        private void StartReplayByTime(long replayStamp)
        {
            // The SDK start runs on a thread-pool task that is not awaited, so this method returns
            // before replay actually begins.
            Task.Factory.StartNew(() =>
            {
                QuoteReplayHelper.Start(CurrentHandle, replayStamp);
            });
        }

        private async void QuoteReplayBarWidget_IsVisibleChangedInit(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The one-time setup runs only on the first time the bar becomes visible.
                // _isFirstInit is cleared only after every step, including the awaited time
                // lookup, has finished.
                if (IsVisible && _isFirstInit)
                {
                    //设置行情回放背景
                    this.SetBackgroundKey(BrushKeys.F3);
                    this.LastChildFill = true;
                    // The replay controls are created before InitFirstReplayTime and the config
                    // and combo-box steps that follow.
                    CreateReplayControl();

                    //首次初始化行情回放，取最小交易开始时间的开始日期
                    await InitFirstReplayTime();

                    SetCustomConfig();
                    ResetReplayCombox(false);
                    _isFirstInit = false;
                    // Once setup finishes the bar rests in Stoped, ready for the first play click.
                    QuoteReplayStatus = (int)QuoteReplayStateConstant.Stoped;

                    // The size handler is attached inside the first-init block, so it is added
                    // only once.
                    SizeChanged += QuoteReplayBarWidget_SizeChanged;
                }
                // This runs on every visibility change, shown or hidden, so the title bar replay
                // icon follows whether the bar is visible.
                var titleBarWidget = _ownerWindow?.CaptionBar.Title.Content as TitleBar.TitleBarWidget;
                titleBarWidget?.ChangeReplayIconBackgroud(IsVisible);

            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "QuoteReplayBarWidget_IsVisibleChanged.QuoteReplayBarWidget");
            }
        }
    }
}
