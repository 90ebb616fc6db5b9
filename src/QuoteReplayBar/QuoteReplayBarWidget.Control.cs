/*
 * Handles user input on the quote replay bar: editing the replay interval in a modal dialog, hover
 * styling of the interval block, choosing or adding replay speeds, press-and-hold stepping
 * backward and forward, and the pause, back-to-live and help actions. The begin and end pickers
 * are moved from the bar's time panel into the dialog, so the interval editor must hand them back
 * once the dialog closes. Stepping shares _isUserChangingTime, the repeat timers and mouse
 * capture, and the button-up handler performs the final jump. In handlers that check it, a null
 * sender skips the usage log entry.
 */
using Hevo.CompositeControl;
using Hevo.Sdk.QuoteReplay;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.StandardWindows;
using Hevo.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.Core.Protocols;
using Ths.Sdk;

namespace Product.FuturePro.QuoteReplayBar;

public partial class QuoteReplayBarWidget : DockPanel, IDisposable
{
    /// <summary>
    /// Builds the interval editor from the shared pickers, but returns before any of this when
    /// CheckPageSupported fails.
    /// </summary>
    private void IntervalBorder_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        _emptyFocusElement.Focus();
        if(!CheckPageSupported())
        {
            return;
        }

        // Stays true for the whole modal session, because ShowDialog below blocks until the dialog
        // closes and the flag is cleared right after.
        _isChangingReplayInterval = true;
        // A WPF element can have only one parent, so the pickers are taken out of the bar's panel
        // before they are added to the dialog rows.
        _timeControlPanel?.Children.Clear();
        var vm = new DialogWindowViewModel { Title = "修改回放区间" };
        var dialogWindow = new DialogWindow(DialogWindowType.MessageBox, vm);
        var spRoot = new StackPanel
        {
            Orientation = Orientation.Vertical,
            Height = 70
        };
        var spBeginTime = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Height = 28,
        };
        var spEndTime = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Height = 28,
        };
        var beginTimeTip = new TextBlock
        {
            Text = "起始时间：",
            Margin = new Thickness(0, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        var endTimeTip = new TextBlock
        {
            Text = "结束时间：",
            Margin = new Thickness(0, 0, 11, 0),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        beginTimeTip.SetForegroundKey(BrushKeys.C1);
        endTimeTip.SetForegroundKey(BrushKeys.C1);

        spRoot.Children.Add(spBeginTime);
        spRoot.Children.Add(spEndTime);
        spBeginTime.Children.Add(beginTimeTip);
        spBeginTime.Children.Add(_beginDatePicker);
        spBeginTime.Children.Add(_beginTimeSpanPicker);
        spEndTime.Children.Add(endTimeTip);
        spEndTime.Children.Add(_endDatePicker);
        spEndTime.Children.Add(_endTimeSpanPicker);
        dialogWindow.DiyContentControl.Content = spRoot;
        // Only the left button sets Yes, so closing the dialog any other way leaves the result not
        // Yes and the edits are passed on as unconfirmed.
        dialogWindow.OnLeftButtonClick += () =>
        {
            dialogWindow.DialogResult = StandardDialogResult.Yes;
            dialogWindow.Close();
        };
        var result = dialogWindow.ShowDialog();
        _isChangingReplayInterval = false;
        // Computed before the update calls, which may change _replayBeginTime, so the begin time
        // read from the pickers is compared with the value held before this edit.
        var isBeginTimeChanged = !(GetReplayTime(ReplayTimeType.BeginTime, true).Equals(_replayBeginTime));
        // Begin and end are each passed to UpdateControlTimeOrCacheTime, begin first, with a flag
        // saying whether the dialog was confirmed.
        UpdateControlTimeOrCacheTime(ReplayTimeType.BeginTime, result == StandardDialogResult.Yes, false, false);
        UpdateControlTimeOrCacheTime(ReplayTimeType.EndTime, result == StandardDialogResult.Yes, false, false);
        if(result == StandardDialogResult.Yes)
        {
            // Only a confirmed change of the begin time resets the blackout dates and jumps
            // playback to the new start, sent as a Unix timestamp.
            if (isBeginTimeChanged)
            {
                ResetPlayingBlackoutDates();
                JumpToStamp(_replayBeginTime.DateTimeToUnixTimeStamp(), QuoteReplayHelper.QuoteReplayCMD.forward);
            }
        }
        // The pickers are detached from the dialog rows first, since adding them to the bar while
        // still parented would throw; the wave line block between them is requested again because
        // the earlier panel Clear removed it.
        spBeginTime.Children.Clear();
        spEndTime.Children.Clear();
        _timeControlPanel?.Children.Add(_beginDatePicker);
        _timeControlPanel?.Children.Add(_beginTimeSpanPicker);
        _timeControlPanel?.Children.Add(MakeWaveLineBlock());
        _timeControlPanel?.Children.Add(_endDatePicker);
        _timeControlPanel?.Children.Add(_endTimeSpanPicker);
    }

    /// <summary>
    /// Hovering forces the icon into its hover look and switches the block foreground to C4, and
    /// leaving restores C2; senders that are not a Border are ignored.
    /// </summary>
    private void IntervalBlock_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Border)
        {
            _intervalIcon.IsForceHover = true;
            _intervalBlock.SetForegroundKey(BrushKeys.C4);
        }
    }
    
    private void IntervalBlock_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Border)
        {
            _intervalIcon.IsForceHover = false;
            _intervalBlock.SetForegroundKey(BrushKeys.C2);
        }
    }

    /// <summary>
    /// Only logs the selected show type on mouse-up over the speed box; no replay state changes
    /// here.
    /// </summary>
    private void CmbReplayRate_PreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
        var item = _cmbReplayShowType.SelectedItem as ComboBoxItem;
        QuoteReplayHelper.QuoteReplayShowType showType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>(item?.Tag.ToString());
        CbasControl.SendReplayCbasLogAnywhere(24959, GetCurrentReplayPage(), Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.NoneMouse, 0, null, "行情回放", showType.GetDescription(), "选择倍速");
    }
    
    /// <summary>
    /// Logs when raised with a sender, then pushes the rate to the replay session only when
    /// CurrentHandle is positive.
    /// </summary>
    private void ComboxReplayRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender != null)
        {
            var item = _cmbReplayShowType.SelectedItem as ComboBoxItem;
            QuoteReplayHelper.QuoteReplayShowType showType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>(item?.Tag.ToString());
            CbasControl.SendReplayCbasLogAnywhere(24959, GetCurrentReplayPage(), Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.NoneMouse, 0, null, "行情回放", showType.GetDescription(), "按钮", "选择倍速", GetCurrentReplayRate().ToString());
        }

        if (CurrentHandle <= 0)
        {
            return;
        }
        var itemSelect = _cmbReplayShowType.SelectedValue as ComboBoxItem;
        // Tag is read as a boxed int, so if no item is selected or Tag is not an int,
        // Convert.ToInt32 receives null and yields 0.
        int showValue = Convert.ToInt32(itemSelect?.Tag as int?);
        var parameter = GetCurrentReplayRate();
        QuoteReplayHelper.SetReplayRate(CurrentHandle, showValue, parameter);
        ResetToolTip();
    }

    /// <summary>
    /// Logs, asks for a new speed, and adds it only when it is positive; the custom config is saved
    /// whether or not a speed was added.
    /// </summary>
    private void AddPopupPanel_PreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
        var item = _cmbReplayShowType.SelectedItem as ComboBoxItem;
        QuoteReplayHelper.QuoteReplayShowType showType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>(item?.Tag.ToString());
        CbasControl.SendReplayCbasLogAnywhere(24959, GetCurrentReplayPage(), Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.NoneMouse, 0, null, "行情回放", showType.GetDescription(), "选择倍速", "添加倍速");
        var speedRate = ShowAddSpeedRateWindow();
        if (speedRate > 0)
        {
            AddReplayRateToComboBox(speedRate);
        }
        SaveCustomConfig();
    }

    #region 前进与后退

    /// <summary>
    /// Fires repeatedly while the back icon is held; each tick calls UpdateDisplayTime with false,
    /// where the forward timer uses the default argument.
    /// </summary>
    private void BackTimer_Tick(object sender, EventArgs e)
    {
        UpdateDisplayTime(false);
        var item = _cmbReplayShowType.SelectedItem as ComboBoxItem;
        QuoteReplayHelper.QuoteReplayShowType showType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>(item?.Tag.ToString());
        CbasControl.SendReplayCbasLogAnywhere(24959, GetCurrentReplayPage(), Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.NoneMouse, 0, null, "行情回放", showType.GetDescription(), "按钮", BACKWARDTEXT);
    }

    private void ForwardTimer_Tick(object sender, EventArgs e)
    {
        UpdateDisplayTime();
        var item = _cmbReplayShowType.SelectedItem as ComboBoxItem;
        QuoteReplayHelper.QuoteReplayShowType showType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>(item?.Tag.ToString());
        CbasControl.SendReplayCbasLogAnywhere(24959, GetCurrentReplayPage(), Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.NoneMouse, 0, null, "行情回放", showType.GetDescription(), "按钮", FORAWRDTEXT);
    }
    
    /// <summary>
    /// Ends a keyboard-driven step by stopping both back timers and running the button-up handler
    /// with a null sender, which does the jump but sends no click log.
    /// </summary>
    private void BackKeyUpTimer_Tick(object sender, EventArgs e)
    {
        _backTimer?.Stop();
        _backKeyUpTimer?.Stop();
        BackIcon_PreviewMouseLeftButtonUp(null, null);
    }
    
    private void ForwardKeyUpTimer_Tick(object sender, EventArgs e)
    {
        _forwardTimer?.Stop();
        _forwardKeyUpTimer?.Stop();
        ForwardIcon_PreviewMouseLeftButtonUp(null, null);
    }
    
    /// <summary>
    /// Marks a user time change, takes one step at once, captures the mouse so the button-up
    /// arrives even if the pointer leaves the icon, then lets the timer repeat steps.
    /// </summary>
    private void BackIcon_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (!CheckPageSupported())
        {
            return;
        }
        _isUserChangingTime = true;
        UpdateDisplayTime(false);
        Mouse.Capture(sender as HevoIcon);
        _backTimer?.Start();
    }

    private void BackIcon_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        Mouse.Capture(null);
        _backTimer?.Stop();
        // The jump happens only when a playing time has been set and QuoteReplayStatus equals 1;
        // the backward jump still passes the forward command.
        if (_replayPlayingTime != DateTime.MinValue && QuoteReplayStatus == 1)
        {
            JumpToDateTime(_replayPlayingTime, QuoteReplayHelper.QuoteReplayCMD.forward);
        }

        _isUserChangingTime = false;
        if (sender != null)
        {
            var item = _cmbReplayShowType.SelectedItem as ComboBoxItem;
            QuoteReplayHelper.QuoteReplayShowType showType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>(item?.Tag.ToString());
            CbasControl.SendReplayCbasLogAnywhere(24959, GetCurrentReplayPage(), Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.NoneMouse, 0, null, "行情回放", showType.GetDescription(), "按钮", "后退");
        }
    }
    
    private void ForwardIcon_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (!CheckPageSupported())
        {
            return;
        }
        _isUserChangingTime = true;
        UpdateDisplayTime();
        Mouse.Capture(sender as HevoIcon);
        _forwardTimer?.Start();
    }
    
    private void ForwardIcon_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        Mouse.Capture(null);
        _forwardTimer?.Stop();
        if (_replayPlayingTime != DateTime.MinValue && QuoteReplayStatus == 1)
        {
            // Uses the default command of JumpToDateTime, unlike the back handler, which passes
            // forward explicitly.
            JumpToDateTime(_replayPlayingTime);
        }

        _isUserChangingTime = false;
        if (sender != null)
        {
            var item = _cmbReplayShowType.SelectedItem as ComboBoxItem;
            QuoteReplayHelper.QuoteReplayShowType showType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>(item?.Tag.ToString());
            CbasControl.SendReplayCbasLogAnywhere(24959, GetCurrentReplayPage(), Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.NoneMouse, 0, null, "行情回放", showType.GetDescription(), "按钮", "前进");
        }
    }
    #endregion

    #region 控制回放
    /// <summary>
    /// QuoteReplayStatus is set to 6 before StopQuoteReplay runs, and any exception is recorded
    /// under this method's name rather than propagating.
    /// </summary>
    private void RealtimeIcon_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        try
        {
            _emptyFocusElement.Focus();
            QuoteReplayStatus = 6;
            StopQuoteReplay();
            if (sender != null)
            {
                var item = _cmbReplayShowType.SelectedItem as ComboBoxItem;
                QuoteReplayHelper.QuoteReplayShowType showType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>(item?.Tag.ToString());
                CbasControl.SendReplayCbasLogAnywhere(24959, GetCurrentReplayPage(), Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.NoneMouse, 0, null, "行情回放", showType.GetDescription(), "按钮", "回到实时");
            }
        }
        catch (Exception exception)
        {
            exception.AddQuoteExceptionAndLocal("QuoteReplayBarWidget.RealtimeIcon_PreviewMouseLeftButtonUp");
        }
    }
    
    private void PauseIcon_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        QuoteReplayStatus = 6;
        // PauseAll runs on a thread-pool task so the UI thread does not wait; its completion is
        // not awaited, and the status is already 6 when it starts.
        System.Threading.Tasks.Task.Run(() => { QuoteReplayHelper.PauseAll(CurrentHandle); });
        if (sender != null)
        {
            var item = _cmbReplayShowType.SelectedItem as ComboBoxItem;
            QuoteReplayHelper.QuoteReplayShowType showType = StringHelperClass.ToEnum<QuoteReplayHelper.QuoteReplayShowType>(item?.Tag.ToString());
            CbasControl.SendReplayCbasLogAnywhere(24959, GetCurrentReplayPage(), Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.NoneMouse, 0, null, "行情回放", showType.GetDescription(), "按钮", PAUSETEXT);
        }
    }

    /// <summary>
    /// Opens the page from HttpManager in a non-resizable web dialog; the owner is the enclosing
    /// window cast to HevoWindow, so it is null if that window is another type.
    /// </summary>
    private void DescriptionIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var tmpUrl = HttpManager.GetReplaceUrl(UrlType.DescriptionIconUrl);
        _windowClass.ShowWebDialogue(tmpUrl, Window.GetWindow(this) as HevoWindow, isResizeable: false);
    }

    #endregion
}
