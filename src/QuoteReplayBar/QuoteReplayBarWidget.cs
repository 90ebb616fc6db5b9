/*
 * Drives the look of a quote replay toolbar panel from an integer status code. Setting
 * QuoteReplayStatus first re-enables every date and time picker. One branch for each recognised
 * code then chooses which of the play or pause icons shows, which of the forward, backward and
 * real-time icons are enabled, the panel background brush, the status text, and whether the
 * begin/end time panel or the replaying time panel is visible. The backing field is written last,
 * except for code 6, which updates the display and returns early. The remaining fields hold the
 * child controls, icons, timers, rate lists and replay times used by the rest of the partial
 * class.
 */
using Hevo.CompositeControl;
using Hevo.Sdk;
using Hevo.Sdk.QuoteReplay;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.StandardWindows;
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Product.FuturePro.QuoteReplayBar
{
    public partial class QuoteReplayBarWidget : DockPanel, IDisposable
    {
        private LayoutWindow _ownerWindow;

        /// <summary>
        /// These two panels are shown one at a time by QuoteReplayStatus: code 3 shows this one,
        /// and codes 1, 2, 4, 6 and 999 show the replaying panel instead.
        /// </summary>
        private StackPanel _timeControlPanel;

        private StackPanel _replayingControlPanel;

        /// <summary>
        /// Status codes 999 and 6 disable the begin and end pickers; the status setter never
        /// disables the replaying pickers declared further down.
        /// </summary>
        private LeftButtonDatePicker _beginDatePicker;

        private MillisecondTimeSpanPicker _beginTimeSpanPicker;

        private LeftButtonDatePicker _endDatePicker;

        private MillisecondTimeSpanPicker _endTimeSpanPicker;

        private MillisecondTimeSpanPicker _replayingTimeSpanPicker;

        private LeftButtonDatePicker _replayingDatePicker;

        private const string PLAYTEXT = "播放";

        private const string PAUSETEXT = "暂停";

        private const string FORAWRDTEXT = "快进";

        private const string BACKWARDTEXT = "快退";

        private const string REALTIMETEXT = "回到实时行情";

        /// <summary>
        /// Built-in rates are held in lists, which keep their order, while user-added rates go into
        /// hash sets, so adding the same rate twice stores it only once.
        /// </summary>
        private List<double> _systemTimeReplayRateList;

        private List<double> _systemTickReplayRateList;

        private HashSet<double> _customTimeReplayRateList;

        private HashSet<double> _customTickReplayRateList;

        private const char EndFixs = 'x';

        private HevoIcon _playIcon;

        private HevoIcon _pauseIcon;

        private HevoIcon _backIcon;

        private HevoIcon _forwardIcon;

        private HevoIcon _realtimeIcon;

        private HevoIcon _settingLabel;

        private HevoIcon _closeLabel;

        private HevoIcon _descriptionIcon;

        public NewsWindowClass _windowClass;

        private int _quoteReplayStatus;

        private DispatcherTimer _forwardTimer;

        private DispatcherTimer _backTimer;

        private DispatcherTimer _forwardKeyUpTimer;

        private DispatcherTimer _backKeyUpTimer;

        private BusinessWindow _replaySettingWindow;

        private UniformGrid _uniGrid;

        private Border _addBorder;

        private FlightDoubleOnlyTextBoxSpin _inputForwardRateTextBox;

        private FlightDoubleOnlyTextBoxSpin _inputBackwardRateTextBox;

        private CheckBox _cbWaterMark;

        private CheckBox _cbJumpClosedTime;

        private bool _isFirstInit;

        private bool _isUserChangingTime;

        private HornTipContainer _autoPauseTip;

        private DateTime _replayPlayingTime;

        private DateTime _replayEndTime;

        private DateTime _replayBeginTime;

        private DateTime _replayPushedTime;

        private FrameworkElement _emptyFocusElement;

        /// <summary>
        /// The setter writes this text for codes 1, 2, 4, 6 and 999, but code 3 leaves whatever
        /// text was there before.
        /// </summary>
        private TextBlock _statusBlock;

        private HevoIcon _intervalIcon;

        private TextBlock _intervalBlock;

        private TextBlock _addTextBlock;

        private HevoIcon _addImage;

        /// <summary>
        /// Keeping the status callback in a field keeps the delegate referenced for as long as the
        /// widget is alive.
        /// </summary>
        private QuoteReplayManager.StatusCallBackEvent _statusCallback;

        private bool _isSettingModified;

        private bool _pageChangedContinuePlay;

        private string _currentPageName;

        private bool _isChangingReplayInterval;

        /// <summary>
        /// These are get-only auto properties, so they can be assigned only in a constructor or an
        /// initializer of this class.
        /// </summary>
        private PopupBottomContentComboBox _cmbReplayRate { get; }

        private PopupBottomContentComboBox _cmbReplayShowType { get; }

        public int ReplayShowType { get; set; }

        private long CurrentHandle { get; set; }

        /// <summary>
        /// Reading returns the last stored code, which can differ from what the toolbar shows after
        /// code 6 is set; writing reconfigures the toolbar as traced below.
        /// </summary>
        public int QuoteReplayStatus
        {
            get
            {
                return _quoteReplayStatus;
            }
            set
            {
                // Each set begins by re-enabling all six pickers, so the disabling done by code
                // 999 or 6 is undone by the next set to any other value. The null checks let this
                // run before the pickers have been created.
                if (_beginDatePicker != null)
                {
                    _beginDatePicker.IsEnabled = true;
                }
                if (_beginTimeSpanPicker != null)
                {
                    _beginTimeSpanPicker.IsEnabled = true;
                }
                if (_endDatePicker != null)
                {
                    _endDatePicker.IsEnabled = true;
                }
                if (_endTimeSpanPicker != null)
                {
                    _endTimeSpanPicker.IsEnabled = true;
                }
                if (_replayingDatePicker != null)
                {
                    _replayingDatePicker.IsEnabled = true;
                }
                if (_replayingTimeSpanPicker != null)
                {
                    _replayingTimeSpanPicker.IsEnabled = true;
                }
                // Code 3 shows play, disables forward, backward and real-time, and shows the
                // begin/end time panel in place of the replaying panel.
                if (value == 3)
                {
                    // Unlike the pickers and panels, the icons and the status block are used
                    // without null checks, so they must exist before any recognised code is set.
                    _pauseIcon.Visibility = Visibility.Collapsed;
                    _playIcon.Visibility = Visibility.Visible;
                    _pauseIcon.IsEnabled = true;
                    _playIcon.IsEnabled = true;
                    _forwardIcon.IsEnabled = false;
                    _backIcon.IsEnabled = false;
                    _realtimeIcon.IsEnabled = false;
                    // Every branch uses the F3 background except code 1, which uses T2.
                    this.SetBackgroundKey(BrushKeys.F3);
                    if (_timeControlPanel != null)
                    {
                        _timeControlPanel.Visibility = Visibility.Visible;
                    }
                    if (_replayingControlPanel != null)
                    {
                        _replayingControlPanel.Visibility = Visibility.Collapsed;
                    }
                }
                else if (value == 1)
                {
                    // Code 1 is the only branch that shows pause instead of play, with every
                    // transport icon enabled.
                    _pauseIcon.Visibility = Visibility.Visible;
                    _playIcon.Visibility = Visibility.Collapsed;
                    _pauseIcon.IsEnabled = true;
                    _playIcon.IsEnabled = true;
                    _forwardIcon.IsEnabled = true;
                    _backIcon.IsEnabled = true;
                    _realtimeIcon.IsEnabled = true;
                    this.SetBackgroundKey(BrushKeys.T2);
                    _statusBlock.Text = "播放中";
                    if (_timeControlPanel != null)
                    {
                        _timeControlPanel.Visibility = Visibility.Collapsed;
                    }
                    if (_replayingControlPanel != null)
                    {
                        _replayingControlPanel.Visibility = Visibility.Visible;
                    }
                }
                else if (value == 2 || value == 4)
                {
                    // Codes 2 and 4 share one layout, with all transport icons enabled and play
                    // showing, and differ only in the status text.
                    _pauseIcon.Visibility = Visibility.Collapsed;
                    _playIcon.Visibility = Visibility.Visible;
                    _pauseIcon.IsEnabled = true;
                    _playIcon.IsEnabled = true;
                    _forwardIcon.IsEnabled = true;
                    _backIcon.IsEnabled = true;
                    _realtimeIcon.IsEnabled = true;
                    this.SetBackgroundKey(BrushKeys.F3);
                    if (value == 2)
                    {
                        _statusBlock.Text = "暂停中";
                    }
                    else
                    {
                        _statusBlock.Text = "回放结束";
                    }

                    if (_timeControlPanel != null)
                    {
                        _timeControlPanel.Visibility = Visibility.Collapsed;
                    }
                    if (_replayingControlPanel != null)
                    {
                        _replayingControlPanel.Visibility = Visibility.Visible;
                    }
                }
                else if (value == 999)
                {
                    //跳转中
                    if (_beginDatePicker != null)
                    {
                        // Only the begin and end pickers are disabled here; the replaying pickers
                        // stay enabled from the reset at the top of the setter.
                        _beginDatePicker.IsEnabled = false;
                    }
                    if (_beginTimeSpanPicker != null)
                    {
                        _beginTimeSpanPicker.IsEnabled = false;
                    }
                    if (_endDatePicker != null)
                    {
                        _endDatePicker.IsEnabled = false;
                    }
                    if (_endTimeSpanPicker != null)
                    {
                        _endTimeSpanPicker.IsEnabled = false;
                    }
                    _pauseIcon.Visibility = Visibility.Collapsed;
                    _playIcon.Visibility = Visibility.Visible;
                    // Play and pause are both disabled while real-time stays enabled, so during
                    // this state the user can only return to live quotes.
                    _pauseIcon.IsEnabled = false;
                    _playIcon.IsEnabled = false;
                    _forwardIcon.IsEnabled = false;
                    _backIcon.IsEnabled = false;
                    _realtimeIcon.IsEnabled = true;
                    this.SetBackgroundKey(BrushKeys.F3);
                    _statusBlock.Text = "跳转中";
                    if (_timeControlPanel != null)
                    {
                        _timeControlPanel.Visibility = Visibility.Collapsed;
                    }
                    if (_replayingControlPanel != null)
                    {
                        _replayingControlPanel.Visibility = Visibility.Visible;
                    }
                }
                else if (value == 6)
                {
                    // Code 6 disables the same pickers and icons as code 999 but never touches
                    // play or pause visibility, so whichever of the two was showing stays.
                    if (_beginDatePicker != null)
                    {
                        _beginDatePicker.IsEnabled = false;
                    }
                    if (_beginTimeSpanPicker != null)
                    {
                        _beginTimeSpanPicker.IsEnabled = false;
                    }
                    if (_endDatePicker != null)
                    {
                        _endDatePicker.IsEnabled = false;
                    }
                    if (_endTimeSpanPicker != null)
                    {
                        _endTimeSpanPicker.IsEnabled = false;
                    }
                    _pauseIcon.IsEnabled = false;
                    _playIcon.IsEnabled = false;
                    _forwardIcon.IsEnabled = false;
                    _backIcon.IsEnabled = false;
                    _realtimeIcon.IsEnabled = true;
                    _statusBlock.Text = "处理中";
                    this.SetBackgroundKey(BrushKeys.F3);
                    if (_timeControlPanel != null)
                    {
                        _timeControlPanel.Visibility = Visibility.Collapsed;
                    }
                    if (_replayingControlPanel != null)
                    {
                        _replayingControlPanel.Visibility = Visibility.Visible;
                    }
                    // Returning here skips the store, so after setting 1 and then 6 the getter
                    // still reads back 1.
                    return;
                }
                // Unrecognised codes such as 0 or 5 also reach this line; they only re-enable the
                // pickers and are then stored unchanged.
                _quoteReplayStatus = value;
            }
        }
    }
}
