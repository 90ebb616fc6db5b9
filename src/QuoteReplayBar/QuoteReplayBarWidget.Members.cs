using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Flight.Base;
using Hevo.Sdk;
using Hevo.Sdk.QuoteReplay;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.StandardWindows;
using Hevo.Util;
using Product.FuturePro.QuoteMinuteBar;
using Ths.Sdk;
using static Hevo.Sdk.QuoteReplay.QuoteReplayHelper;

namespace Product.FuturePro.QuoteReplayBar
{
    /// <summary>
    /// The replay bar's constructor, its Dispose and the members the other pieces call: the
    /// bar's controls, the rate lists and settings, the time checks and updates, and the starts,
    /// jumps and stops of the replay.
    /// </summary>
    public partial class QuoteReplayBarWidget : DockPanel, IDisposable
    {
        /// <summary>The add-rate dialog and its input, kept while the dialog is open (TextValidation and RateConfig read them).</summary>
        private DialogWindow window;

        private FlightDoubleOnlyTextBoxSpin inputRateTextBox;

        /// <summary>The rate the add-rate dialog accepted; -1 when none.</summary>
        private double addRate = -1;

        /// <summary>Whether the add-rate dialog was opened from the settings window (for the usage log).</summary>
        private bool isFromSettingWindow;

        /// <summary>The minute quote page shown in the window, if the window's root holds one.</summary>
        private QuoteMinutePageWidget QuoteMinutePage => _ownerWindow?.MainWidget?.Child as QuoteMinutePageWidget;

        public QuoteReplayBarWidget(LayoutWindow window)
        {
            _ownerWindow = window;
            _isFirstInit = true;
            _systemTimeReplayRateList = new List<double> { 0.5, 1, 2, 5, 10, 20 };
            _systemTickReplayRateList = new List<double> { 0.5, 1, 2, 5, 10, 20 };
            _customTimeReplayRateList = new HashSet<double>();
            _customTickReplayRateList = new HashSet<double>();

            _playIcon = new HevoIcon("GeometryGroup.QuoteReplay.Play") { ToolTip = PLAYTEXT, Cursor = Cursors.Hand };
            _pauseIcon = new HevoIcon("GeometryGroup.QuoteReplay.Pause") { ToolTip = PAUSETEXT, Cursor = Cursors.Hand, Visibility = Visibility.Collapsed };
            _backIcon = new HevoIcon("GeometryGroup.QuoteReplay.Backward") { ToolTip = BACKWARDTEXT, Cursor = Cursors.Hand };
            _forwardIcon = new HevoIcon("GeometryGroup.QuoteReplay.Forward") { ToolTip = FORAWRDTEXT, Cursor = Cursors.Hand };
            _realtimeIcon = new HevoIcon("GeometryGroup.QuoteReplay.Realtime") { ToolTip = REALTIMETEXT, Cursor = Cursors.Hand };
            _settingLabel = new HevoIcon("GeometryGroup.QuoteReplay.Setting") { ToolTip = "设置", Cursor = Cursors.Hand, Margin = new Thickness(6, 0, 6, 0) };
            _closeLabel = new HevoIcon(HevoIcon.ResourceKeys.CloseBtn) { ToolTip = "关闭", Cursor = Cursors.Hand };
            _descriptionIcon = new HevoIcon("GeometryGroup.SysSetting.About") { ToolTip = "说明", Cursor = Cursors.Hand, Margin = new Thickness(6, 0, 6, 0) };
            _intervalIcon = new HevoIcon("GeometryGroup.QuoteReplay.Interval");
            _intervalBlock = new TextBlock { Text = "回放区间", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 0, 0) };
            _statusBlock = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(11, 0, 0, 0) };
            _addTextBlock = new TextBlock { Text = "添加倍速", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2, 0, 6, 0) };
            _addImage = new HevoIcon("GeometryGroup.WhiteCircleAdd") { Margin = new Thickness(6, 0, 2, 0) };
            _emptyFocusElement = new Border { Width = 0, Focusable = true };
            _windowClass = new NewsWindowClass();
            _cmbReplayRate = new PopupBottomContentComboBox { Width = 64, Margin = new Thickness(0, 2, 3, 2) };
            _cmbReplayShowType = new PopupBottomContentComboBox { Width = 80, Margin = new Thickness(0, 2, 6, 2) };
            _cbWaterMark = new CheckBox { Content = "显示回放水印", Margin = new Thickness(0, 4, 0, 4) };
            _cbJumpClosedTime = new CheckBox { Content = "跳过闭市时间", Margin = new Thickness(0, 4, 0, 4) };
            _inputForwardRateTextBox = new FlightDoubleOnlyTextBoxSpin { Width = 80, Value = 60 };
            _inputBackwardRateTextBox = new FlightDoubleOnlyTextBoxSpin { Width = 80, Value = 60 };
            _statusCallback = OnStatusCallback;

            Loaded += QuoteReplayBarWidget_Loaded;
            IsVisibleChanged += QuoteReplayBarWidget_IsVisibleChangedInit;
            IsVisibleChanged += QuoteReplayBarWidget_IsVisibleChanged;
            ConsoleEvents.ChangeHotKeyExplain += ConsoleEvents_ChangeHotKeyExplain;
            ConsoleCommands.create_page_command.GetCommandBinding(_ownerWindow).Executed += QuoteReplayBarWidget_OnPageChanged;
            QuoteReplayManager.Instance.PushedReplayingTimeEvent += QuoteReplayHandlePushedReplayingTimeEvent;
            QuoteReplayManager.Instance.IntervalReplayTimeEvent += QuoteReplayHandleIntervalReplayTimeEvent;
            QuoteReplayManager.Instance.MSGArrived += MSGArrived;
        }

        public void Dispose()
        {
            Loaded -= QuoteReplayBarWidget_Loaded;
            IsVisibleChanged -= QuoteReplayBarWidget_IsVisibleChangedInit;
            IsVisibleChanged -= QuoteReplayBarWidget_IsVisibleChanged;
            ConsoleEvents.ChangeHotKeyExplain -= ConsoleEvents_ChangeHotKeyExplain;
            ConsoleCommands.create_page_command.GetCommandBinding(_ownerWindow).Executed -= QuoteReplayBarWidget_OnPageChanged;
            QuoteReplayManager.Instance.PushedReplayingTimeEvent -= QuoteReplayHandlePushedReplayingTimeEvent;
            QuoteReplayManager.Instance.IntervalReplayTimeEvent -= QuoteReplayHandleIntervalReplayTimeEvent;
            QuoteReplayManager.Instance.MSGArrived -= MSGArrived;
            _forwardTimer?.Stop();
            _backTimer?.Stop();
            _forwardKeyUpTimer?.Stop();
            _backKeyUpTimer?.Stop();
            if (CurrentHandle > 0)
            {
                QuoteReplayManager.ReleaseReplaySdk(CurrentHandle);
                CurrentHandle = 0;
            }
            _replaySettingWindow?.Close();
        }

        #region 播放方式与倍速
        private void MakeReplayShowTypeCombox()
        {
            _cmbReplayShowType.Items.Clear();
            foreach (QuoteReplayShowType showType in Enum.GetValues(typeof(QuoteReplayShowType)))
            {
                _cmbReplayShowType.Items.Add(new ComboBoxItem { Content = showType.GetDescription(), Tag = (int)showType });
            }
            _cmbReplayShowType.SelectedIndex = _cmbReplayShowType.Items.Cast<ComboBoxItem>().ToList().FindIndex(item => (int)item.Tag == ReplayShowType);
            _cmbReplayShowType.SelectionChanged += (sender, e) =>
            {
                ReplayShowType = Convert.ToInt32((_cmbReplayShowType.SelectedItem as ComboBoxItem)?.Tag as int?);
                ResetReplayCombox(false);
                SaveCustomConfig();
            };
        }

        /// <summary>
        /// Fills the rate list with the preset and custom rates of the current show type, in
        /// ascending order. With keepSelectedRate the rate chosen before stays chosen if it is
        /// still listed; otherwise 1x is chosen.
        /// </summary>
        private void ResetReplayCombox(bool keepSelectedRate)
        {
            var selectedRate = GetCurrentReplayRate();
            var rates = ReplayShowType == (int)QuoteReplayShowType.Tick
                ? _systemTickReplayRateList.Union(_customTickReplayRateList)
                : _systemTimeReplayRateList.Union(_customTimeReplayRateList);
            _cmbReplayRate.SelectionChanged -= ComboxReplayRate_SelectionChanged;
            _cmbReplayRate.Items.Clear();
            foreach (var rate in rates.OrderBy(r => r))
            {
                _cmbReplayRate.Items.Add(new ComboBoxItem { Content = $"{rate}{EndFixs}" });
            }
            SelectReplayRate(keepSelectedRate ? selectedRate : 1);
            _cmbReplayRate.SelectionChanged += ComboxReplayRate_SelectionChanged;
            ResetToolTip();
        }

        private void SelectReplayRate(double rate)
        {
            var index = _cmbReplayRate.Items.Cast<ComboBoxItem>().ToList().FindIndex(item => item.Content?.ToString() == $"{rate}{EndFixs}");
            _cmbReplayRate.SelectedIndex = index >= 0 ? index : Math.Min(1, _cmbReplayRate.Items.Count - 1);
        }

        /// <summary>Lists the rate just added and chooses it; the rate is sent to replay by the selection handler.</summary>
        private void AddReplayRateToComboBox(double rate)
        {
            ResetReplayCombox(true);
            SelectReplayRate(rate);
        }

        /// <summary>
        /// Shows the dialog to add a rate; RateConfig checks the value and closes it. Returns the
        /// rate added, or -1 when the dialog was cancelled.
        /// </summary>
        private double ShowAddSpeedRateWindow()
        {
            addRate = -1;
            inputRateTextBox = new FlightDoubleOnlyTextBoxSpin { Width = 160, ValidationFunc = TextValidation };
            window = new DialogWindow(DialogWindowType.MessageBox, new DialogWindowViewModel { Title = "添加倍速", LeftButtonText = "确认添加", RightButtonText = "取消" });
            window.DiyContentControl.Content = inputRateTextBox;
            window.OnLeftButtonClick += RateConfig;
            var result = window.ShowDialog();
            window = null;
            return result == StandardDialogResult.Yes ? addRate : -1;
        }

        private void ResetToolTip()
        {
            _playIcon.ToolTip = PLAYTEXT + HotKeyText(HotkeyEnum.PLAY);
            _pauseIcon.ToolTip = PAUSETEXT + HotKeyText(HotkeyEnum.PLAY);
            _forwardIcon.ToolTip = FORAWRDTEXT + HotKeyText(HotkeyEnum.FORWARD);
            _backIcon.ToolTip = BACKWARDTEXT + HotKeyText(HotkeyEnum.BACK);
            _realtimeIcon.ToolTip = REALTIMETEXT + HotKeyText(HotkeyEnum.REALTIME);
            _cmbReplayRate.ToolTip = $"倍速 {GetCurrentReplayRate()}{EndFixs}";
        }

        private static string HotKeyText(HotkeyEnum hotkey)
        {
            var value = HotKeyManager.HotKeyGlobalValueList.FirstOrDefault(h => h.GlobalHotkeyEnum == hotkey && h.GlobalEnable);
            return value == null ? string.Empty : $"({value.GlobalHotKeyValue})";
        }
        #endregion

        #region 设置窗口
        /// <summary>Puts the window's saved replay settings on the controls and the custom rate lists.</summary>
        private void SetCustomConfig()
        {
            var config = _ownerWindow?.QuoteReplayConfigInstance;
            if (config == null)
            {
                return;
            }
            _cbWaterMark.IsChecked = config.IsShowWaterMark;
            _cbJumpClosedTime.IsChecked = config.IsJumpClosedTime;
            _inputForwardRateTextBox.Value = config.ForwardSeconds;
            _inputBackwardRateTextBox.Value = config.BackwardSeconds;
            _customTimeReplayRateList = new HashSet<double>(config.CustomTimeReplayRates);
            _customTickReplayRateList = new HashSet<double>(config.CustomTickReplayRates);
            _isSettingModified = false;
        }

        /// <summary>Keeps the controls' settings and the custom rate lists in the window's replay settings.</summary>
        private void SaveCustomConfig()
        {
            var config = _ownerWindow?.QuoteReplayConfigInstance;
            if (config == null)
            {
                return;
            }
            config.IsShowWaterMark = _cbWaterMark.IsChecked == true;
            config.IsJumpClosedTime = _cbJumpClosedTime.IsChecked == true;
            config.ForwardSeconds = _inputForwardRateTextBox.Value;
            config.BackwardSeconds = _inputBackwardRateTextBox.Value;
            config.CustomTimeReplayRates = _customTimeReplayRateList.ToList();
            config.CustomTickReplayRates = _customTickReplayRateList.ToList();
            _isSettingModified = false;
        }

        private void SettingCheckBox_Click(object sender, RoutedEventArgs e)
        {
            _isSettingModified = true;
        }

        private void SettingLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_replaySettingWindow == null)
            {
                MakeRateUniGrid();
                var steps = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 4) };
                steps.Children.Add(new TextBlock { Text = "快进(秒)：", VerticalAlignment = VerticalAlignment.Center });
                steps.Children.Add(_inputForwardRateTextBox);
                steps.Children.Add(new TextBlock { Text = "快退(秒)：", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(12, 0, 0, 0) });
                steps.Children.Add(_inputBackwardRateTextBox);
                var content = new StackPanel { Margin = new Thickness(16, 8, 16, 8) };
                content.Children.Add(_cbWaterMark);
                content.Children.Add(_cbJumpClosedTime);
                content.Children.Add(steps);
                content.Children.Add(new TextBlock { Text = "自定义倍速", Margin = new Thickness(0, 4, 0, 4) });
                content.Children.Add(_uniGrid);
                _replaySettingWindow = new BusinessWindow(content, BottomBarType.OkOrCancel) { Title = "行情回放设置", Owner = _ownerWindow, IsHiddenOnClosing = true };
                _replaySettingWindow.OnLeftButtonClick += () =>
                {
                    SaveCustomConfig();
                    ResetReplayCombox(true);
                    _replaySettingWindow.Hide();
                };
                _replaySettingWindow.OnRightButtonClick += () => _replaySettingWindow.Hide();
                // Closing without saving puts the saved settings back on the controls.
                _replaySettingWindow.IsVisibleChanged += (s, args) =>
                {
                    if (!_replaySettingWindow.IsVisible && _isSettingModified)
                    {
                        SetCustomConfig();
                    }
                };
            }
            ResetRateUniGrid();
            _replaySettingWindow.Show();
            _replaySettingWindow.Activate();
        }

        /// <summary>Shows the current show type's rates in the settings window, then the add-rate entry.</summary>
        private void ResetRateUniGrid()
        {
            _uniGrid.Children.Clear();
            var rates = ReplayShowType == (int)QuoteReplayShowType.Tick
                ? _systemTickReplayRateList.Union(_customTickReplayRateList)
                : _systemTimeReplayRateList.Union(_customTimeReplayRateList);
            foreach (var rate in rates.OrderBy(r => r))
            {
                _uniGrid.Children.Add(new TextBlock { Text = $"{rate}{EndFixs}", Margin = new Thickness(6), VerticalAlignment = VerticalAlignment.Center });
            }
            _uniGrid.Children.Add(_addBorder);
        }

        private void AddCustomRateBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            _addImage.IsForceHover = true;
            _addTextBlock.SetForegroundKey(BrushKeys.C4);
        }

        private void AddCustomRateBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            _addImage.IsForceHover = false;
            _addTextBlock.SetForegroundKey(BrushKeys.C2);
        }

        private void AddCustomRateBorder_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            isFromSettingWindow = true;
            var speedRate = ShowAddSpeedRateWindow();
            isFromSettingWindow = false;
            if (speedRate > 0)
            {
                _isSettingModified = true;
                AddReplayRateToComboBox(speedRate);
                ResetRateUniGrid();
            }
        }

        private void CloseLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The window's root asks CloseQuoteReplay before it hides the bar.
            (_ownerWindow?.MainWidget as FutureProBuMainWidget)?.ChangeQuoteReplayBarVisiable();
        }
        #endregion

        #region 提示
        private void OpenUnsupportedPageTip()
        {
            new MessageTipWindow(MessageTipWindowType.WithoutIconTipAndTime, new MessageTipWindowViewModel
            {
                Title = "当前页面暂不支持行情回放",
                DurationTime = 3,
                IsAutoClose = true,
            })
            { Owner = _ownerWindow }.Show();
        }

        private void ShowAutoPauseTip()
        {
            if (_autoPauseTip != null)
            {
                _autoPauseTip.Visibility = Visibility.Visible;
            }
        }

        private void StatusBlockShow()
        {
            _statusBlock.Visibility = Visibility.Visible;
        }

        private void StatusBlockHide()
        {
            _statusBlock.Visibility = Visibility.Collapsed;
        }

        private void ShowRefreshTip()
        {
            _statusBlock.Text = "退出回放失败";
            StatusBlockShow();
        }

        private void ResetPlayIconInnetType()
        {
            _pauseIcon.Visibility = Visibility.Collapsed;
            _playIcon.Visibility = Visibility.Visible;
        }

        /// <summary>The replay paused itself after a long time without input.</summary>
        private void AutoPause()
        {
            Execute.OnUIThread(() =>
            {
                PauseIcon_PreviewMouseLeftButtonUp(null, null);
                ShowAutoPauseTip();
            });
        }
        #endregion

        #region 回放时间
        /// <summary>The time the controls show (fromControl), else the time the bar holds.</summary>
        private DateTime GetReplayTime(ReplayTimeType timeType, bool fromControl)
        {
            if (fromControl)
            {
                return GetReplayControlTime(timeType) ?? DateTime.MinValue;
            }
            switch (timeType)
            {
                case ReplayTimeType.BeginTime:
                    return _replayBeginTime;
                case ReplayTimeType.EndTime:
                    return _replayEndTime;
                default:
                    return _replayPlayingTime;
            }
        }

        /// <summary>Holds the time and shows it on the date and time pickers of its kind.</summary>
        private void UpdateTime(ReplayTimeType timeType, DateTime time)
        {
            Execute.OnUIThread(() =>
            {
                switch (timeType)
                {
                    case ReplayTimeType.BeginTime:
                        _replayBeginTime = time;
                        SetPickers(_beginDatePicker, _beginTimeSpanPicker, time);
                        break;
                    case ReplayTimeType.EndTime:
                        _replayEndTime = time;
                        SetPickers(_endDatePicker, _endTimeSpanPicker, time);
                        break;
                    case ReplayTimeType.ReplayingTime:
                        _replayPlayingTime = time;
                        SetPickers(_replayingDatePicker, _replayingTimeSpanPicker, time);
                        break;
                }
            });
        }

        private static void SetPickers(LeftButtonDatePicker datePicker, MillisecondTimeSpanPicker timeSpanPicker, DateTime time)
        {
            if (timeSpanPicker != null)
            {
                timeSpanPicker.TimeSpan = time.TimeOfDay;
            }
            if (datePicker != null && datePicker.CenterDatePicker.SelectedDate != time.Date)
            {
                datePicker.CenterDatePicker.SelectedDate = time.Date;
            }
        }

        /// <summary>
        /// Takes the time the controls show into the bar (fromControl) or puts the bar's time back
        /// on the controls. A picked date keeps the held time of day when the time box is empty. A
        /// replay time outside the replay range is refused (with a tip when showTip); an accepted
        /// one is jumped to while a replay runs.
        /// </summary>
        private void UpdateControlTimeOrCacheTime(ReplayTimeType timeType, bool fromControl, bool isDateChanged = true, bool showTip = true)
        {
            var held = GetReplayTime(timeType, false);
            var shown = GetReplayControlTime(timeType);
            if (shown == null && isDateChanged)
            {
                var date = timeType == ReplayTimeType.BeginTime ? _beginDatePicker?.CenterDatePicker.SelectedDate
                    : timeType == ReplayTimeType.EndTime ? _endDatePicker?.CenterDatePicker.SelectedDate
                    : _replayingDatePicker?.CenterDatePicker.SelectedDate;
                shown = date?.Add(held.TimeOfDay);
            }
            if (!fromControl || shown == null)
            {
                UpdateTime(timeType, held);
                return;
            }
            if (timeType == ReplayTimeType.ReplayingTime)
            {
                if (shown < _replayBeginTime || shown > _replayEndTime)
                {
                    SetReplayingTimeBorder(true);
                    if (showTip)
                    {
                        ToastControl.ShowToast("回放时间需在回放区间内");
                    }
                    UpdateTime(timeType, held);
                    return;
                }
                SetReplayingTimeBorder(false);
                UpdateTime(timeType, shown.Value);
                if (shown != held && QuoteReplayStatus != QuoteReplayStatus_Realtime)
                {
                    JumpToDateTime(shown.Value, QuoteReplayCMD.CHANGE_TIME);
                }
                return;
            }
            UpdateTime(timeType, shown.Value);
        }

        /// <summary>
        /// Checks the begin (isBegin) or end time the controls show against the other one: the
        /// begin must come before the end. A refused time is put back and a tip shown.
        /// </summary>
        private bool CheckTimeValid(bool isBegin)
        {
            var begin = GetReplayControlTime(ReplayTimeType.BeginTime);
            var end = GetReplayControlTime(ReplayTimeType.EndTime);
            if (begin == null || end == null || begin < end)
            {
                return true;
            }
            ToastControl.ShowToast(isBegin ? "起始时间需早于结束时间" : "结束时间需晚于起始时间");
            var timeType = isBegin ? ReplayTimeType.BeginTime : ReplayTimeType.EndTime;
            UpdateTime(timeType, GetReplayTime(timeType, false));
            return false;
        }

        /// <summary>
        /// A pushed replay time past the end of the range ends the replay: the bar shows that the
        /// replay is finished. Returns whether the time is within the range.
        /// </summary>
        private Task<bool> CheckReplayEndTime(DateTime replayingTime)
        {
            if (_replayEndTime == DateTime.MinValue || replayingTime <= _replayEndTime)
            {
                return Task.FromResult(true);
            }
            Execute.OnUIThread(() =>
            {
                QuoteReplayHelper.PauseAll(CurrentHandle);
                UpdateTime(ReplayTimeType.ReplayingTime, _replayEndTime);
                QuoteReplayStatus = 4;
            });
            return Task.FromResult(false);
        }

        /// <summary>Puts the replay time the bar holds back on its pickers (Esc in the time box).</summary>
        private void ResetReplayingTime()
        {
            SetReplayingTimeBorder(false);
            UpdateTime(ReplayTimeType.ReplayingTime, _replayPlayingTime);
        }

        /// <summary>Moves the shown replay time one step forward or back; the jump follows when the button is let go.</summary>
        private void UpdateDisplayTime(bool isForward = true)
        {
            var time = _replayPlayingTime == DateTime.MinValue ? _replayBeginTime : _replayPlayingTime;
            time = time.AddSeconds(isForward ? _inputForwardRateTextBox.Value : -_inputBackwardRateTextBox.Value);
            if (time < _replayBeginTime)
            {
                time = _replayBeginTime;
            }
            if (_replayEndTime != DateTime.MinValue && time > _replayEndTime)
            {
                time = _replayEndTime;
            }
            UpdateTime(ReplayTimeType.ReplayingTime, time);
        }

        /// <summary>
        /// The first range offered: the last day before today, from the earliest trading start of
        /// the replayed securities to the end of the day.
        /// </summary>
        private Task InitFirstReplayTime()
        {
            var day = DateTimeService.ServerTime.Date.AddDays(-1);
            var tradeTimes = SecurityTradeTimeManager.GetAllReplaySecurityMergedTradeTime(DateHelperClass.DateToInt(day));
            var begin = tradeTimes.FirstOrDefault()?.start ?? day;
            UpdateTime(ReplayTimeType.BeginTime, begin);
            UpdateTime(ReplayTimeType.EndTime, day.AddDays(1).AddSeconds(-1));
            UpdateTime(ReplayTimeType.ReplayingTime, begin);
            return Task.CompletedTask;
        }

        /// <summary>Waits up to half a second for the minute page to be ready for requests.</summary>
        private async Task WaitQuoteMinutePageReady()
        {
            for (int i = 0; i < 10 && QuoteMinutePage != null && !QuoteMinutePage.IsReady; i++)
            {
                await Task.Delay(50);
            }
        }
        #endregion

        #region 回放控制
        /// <summary>
        /// Plays on from a pause; otherwise hands the range and the rate to the replay and starts
        /// it from the replay time shown (the begin time when none is).
        /// </summary>
        private async Task StartPlay()
        {
            if (QuoteReplayStatus == QuoteReplayStatus_Pause)
            {
                QuoteReplayHelper.ResumeAll(CurrentHandle);
                return;
            }
            QuoteReplayManager.SetStatusCallBack(CurrentHandle, _statusCallback);
            QuoteReplayManager.SetQuoteReplayStatus(true);
            QuoteReplayManager.SendCommand(CurrentHandle, QuoteReplayCMD.CHANGE_TIME, _replayBeginTime, _replayEndTime);
            await QuoteReplayManager.SetSpeedRateAsync(CurrentHandle, GetCurrentReplayRate());
            var from = _replayPlayingTime == DateTime.MinValue ? _replayBeginTime : _replayPlayingTime;
            UpdateTime(ReplayTimeType.ReplayingTime, from);
            StartReplayByTime(from.DateTimeToUnixTimeStamp());
        }

        private void JumpToDateTime(DateTime time, QuoteReplayCMD cmd = QuoteReplayCMD.forward)
        {
            JumpToStamp(time.DateTimeToUnixTimeStamp(), cmd);
        }

        /// <summary>Sends the replay to the time of the stamp; the bar shows it is seeking until the replay reports.</summary>
        private void JumpToStamp(long stamp, QuoteReplayCMD cmd)
        {
            if (CurrentHandle <= 0)
            {
                return;
            }
            var time = DateHelperClass.TimestampToDateTime(stamp);
            QuoteReplayStatus = (int)QuoteReplayStateConstant.SeekData;
            UpdateTime(ReplayTimeType.ReplayingTime, time);
            QuoteReplayManager.SendCommand(CurrentHandle, cmd, time);
        }

        /// <summary>
        /// Stops the replay and goes back to live quotes; exitReplay also gives up the replay's
        /// handle (the bar is closed).
        /// </summary>
        private void StopQuoteReplay(bool exitReplay = false)
        {
            _forwardTimer?.Stop();
            _backTimer?.Stop();
            if (CurrentHandle > 0)
            {
                QuoteReplayHelper.Stop(CurrentHandle);
                QuoteReplayManager.SetQuoteReplayStatus(false);
                if (exitReplay)
                {
                    QuoteReplayManager.ReleaseReplaySdk(CurrentHandle);
                    CurrentHandle = 0;
                }
            }
            _pageChangedContinuePlay = false;
            _replayPlayingTime = DateTime.MinValue;
            if (_autoPauseTip != null)
            {
                _autoPauseTip.Visibility = Visibility.Collapsed;
            }
            StatusBlockHide();
            QuoteReplayStatus = QuoteReplayStatus_Realtime;
        }
        #endregion
    }
}
