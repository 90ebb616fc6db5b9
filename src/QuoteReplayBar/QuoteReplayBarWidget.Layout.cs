/*
 * Builds the replay bar's whole visual tree: a 26-pixel grid with three columns for a
 * range-selection area, a centered transport strip and a right-docked row of settings controls.
 * The range-selection area (begin/end date and time pickers) and the replaying area (status,
 * current date/time, interval) sit in the same first cell. CreateReplayControl wires the pickers,
 * icons and labels to handlers of this class and creates the four dispatcher timers after the
 * layout is attached. Mouse presses on the pickers first pass through CheckPageSupported, which
 * swallows the event when it returns false. Small builders supply the rate popup footer, the
 * custom-rate tile, the "~" separator and thin vertical dividers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using Product.Base;

namespace Product.FuturePro.QuoteReplayBar
{
    public partial class QuoteReplayBarWidget : DockPanel, IDisposable
    {
        private void CreateReplayControl()
        {
            #region 创建UI
            // The border has only a 1-pixel top edge and spans all three columns, so it draws one
            // separator line across the top of the bar.
            Grid grid = new Grid() { Height = 26 };
            Border border = new Border() { BorderThickness = new Thickness(0, 1, 0, 0) };
            // Server time is read once; its year sets the last displayable day (the last day of
            // that year) for all three date pickers.
            DateTime serverTime = DateTimeService.ServerTime;
            BorderExtension.SetBorderBrushKey(border, BrushKeys.L2);
            Grid.SetColumnSpan(border, 3);
            // Column 0's minimum of 365 matches _timeControlPanel's MinWidth, and column 1's
            // minimum of 149 matches linePanel. The two star columns split the leftover width
            // equally unless the 365 minimum forces column 0 wider, which keeps the auto-sized
            // transport strip near the middle.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = 365, Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = 149, Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

            _timeControlPanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Left, MinWidth = 365 };
            var begin_end_wave = MakeWaveLineBlock();
            _replayingControlPanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Left, MinWidth = 310 };

            var linePanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, MinWidth = 149 };
            var lastDockPanel = new DockPanel() { HorizontalAlignment = HorizontalAlignment.Right, MinWidth = 30 };

            grid.Children.Add(border);
            // _timeControlPanel and _replayingControlPanel get identical cell arguments, so they
            // overlap in one cell; the later-added replaying panel is drawn above the range panel.
            grid.AddChild(_timeControlPanel, 0, 0);
            grid.AddChild(_replayingControlPanel, 0, 0);
            grid.AddChild(linePanel, 1, 0);
            grid.AddChild(lastDockPanel, 2, 0);

            _beginDatePicker = new LeftButtonDatePicker() { Margin = new Thickness(11, 1, 0, 1), VerticalContentAlignment = VerticalAlignment.Center, Height = 20 };
            _beginTimeSpanPicker = new MillisecondTimeSpanPicker() { VerticalContentAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 1, 0, 1), Height = 20, Width = 60 };
            _endDatePicker = new LeftButtonDatePicker() { Margin = new Thickness(0, 1, 0, 1), VerticalContentAlignment = VerticalAlignment.Center, Height = 20 };
            _endTimeSpanPicker = new MillisecondTimeSpanPicker() { VerticalContentAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 1, 0, 1), Height = 20, Width = 60 };

            ControlExtension.SetFontSizeKey(_beginTimeSpanPicker, FontKeys.Smaller);
            ControlExtension.SetBorderBrushKey(_beginTimeSpanPicker, BrushKeys.L2);
            ControlExtension.SetBackgroundKey(_beginTimeSpanPicker, BrushKeys.Transparent);
            // The style is fetched with "as", so a missing resource yields null and leaves the
            // picker on its default style instead of throwing.
            _beginTimeSpanPicker.Style = Application.Current.Resources["RadiusTransparentTimeSpanPicker"] as Style;
            _beginTimeSpanPicker.LostFocus += BeginTimePicker_LostFocus;
            // PreviewMouseDown tunnels to this handler before the picker sees the press, so
            // CheckPageSupported can cancel the interaction.
            _beginTimeSpanPicker.PreviewMouseDown += CheckPageSupported_PreviewMouseDown;

            ControlExtension.SetFontSizeKey(_endTimeSpanPicker, FontKeys.Smaller);
            ControlExtension.SetBorderBrushKey(_endTimeSpanPicker, BrushKeys.L2);
            ControlExtension.SetBackgroundKey(_endTimeSpanPicker, BrushKeys.Transparent);
            _endTimeSpanPicker.Style = Application.Current.Resources["RadiusTransparentTimeSpanPicker"] as Style;
            _endTimeSpanPicker.LostFocus += EndTimeSpanPicker_LostFocus;
            _endTimeSpanPicker.PreviewMouseDown += CheckPageSupported_PreviewMouseDown;

            // The first blackout covers everything up to the second displayed day, so the first
            // selectable day is the third of the first displayed month. The second blackout starts
            // at the local clock's current moment, while the display end uses server time.
            _beginDatePicker.CenterDatePicker.BlackoutDates.Add(new CalendarDateRange(DateTime.MinValue, new DateTime(2023, 1, 2)));
            _beginDatePicker.CenterDatePicker.BlackoutDates.Add(new CalendarDateRange(DateTime.Now, DateTime.MaxValue));
            _beginDatePicker.CenterDatePicker.DisplayDateStart = new DateTime(2023, 1, 1);
            _beginDatePicker.CenterDatePicker.DisplayDateEnd = new DateTime(serverTime.Year, 12, 31);
            // Date changes are observed on the inner CenterDatePicker, while the mouse guards are
            // attached to the outer LeftButtonDatePicker.
            _beginDatePicker.CenterDatePicker.SelectedDateChanged += BeginDatePicker_SelectedDateChanged;
            _beginDatePicker.PreviewMouseDown += CheckPageSupported_PreviewMouseDown;
            _beginDatePicker.PreviewMouseUp += CheckPageSupported_PreviewMouseUp;

            _endDatePicker.CenterDatePicker.BlackoutDates.Add(new CalendarDateRange(DateTime.MinValue, new DateTime(2023, 1, 2)));
            _endDatePicker.CenterDatePicker.BlackoutDates.Add(new CalendarDateRange(DateTime.Now, DateTime.MaxValue));
            _endDatePicker.CenterDatePicker.DisplayDateStart = new DateTime(2023, 1, 1);
            _endDatePicker.CenterDatePicker.DisplayDateEnd = new DateTime(serverTime.Year, 12, 31);
            _endDatePicker.CenterDatePicker.SelectedDateChanged += EndDatePicker_SelectedDateChanged;
            _endDatePicker.PreviewMouseDown += CheckPageSupported_PreviewMouseDown;
            _endDatePicker.PreviewMouseUp += CheckPageSupported_PreviewMouseUp;

            // Insertion order gives the left-to-right layout: begin date, begin time, "~", end
            // date, end time.
            _timeControlPanel.Children.Add(_beginDatePicker);
            _timeControlPanel.Children.Add(_beginTimeSpanPicker);
            _timeControlPanel.Children.Add(begin_end_wave);
            _timeControlPanel.Children.Add(_endDatePicker);
            _timeControlPanel.Children.Add(_endTimeSpanPicker);

            // The right margin of 10 leaves space before the divider that follows this picker in
            // _replayingControlPanel.
            _replayingTimeSpanPicker = new MillisecondTimeSpanPicker() { VerticalContentAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 1, 10, 1), Height = 20, Width = 60 };
            ControlExtension.SetFontSizeKey(_replayingTimeSpanPicker, FontKeys.Smaller);
            ControlExtension.SetBorderBrushKey(_replayingTimeSpanPicker, BrushKeys.L2);
            ControlExtension.SetBackgroundKey(_replayingTimeSpanPicker, BrushKeys.Transparent);
            _replayingTimeSpanPicker.Style = Application.Current.Resources["RadiusTransparentTimeSpanPicker"] as Style;
            // Unlike the range pickers, this picker also reacts to key release and focus gain. It
            // has no date part of its own; the date comes from _replayingDatePicker.
            _replayingTimeSpanPicker.PreviewKeyUp += ReplayingTimePicker_PreviewKeyUp;
            _replayingTimeSpanPicker.GotFocus += ReplayingTimeSpanPicker_GotFocus;
            _replayingTimeSpanPicker.LostFocus += ReplayingTimeSpanPicker_LostFocus;
            _replayingTimeSpanPicker.PreviewMouseDown += CheckPageSupported_PreviewMouseDown;

            // No blackout dates are added here, so any day in the display range can be picked,
            // unlike the begin and end pickers. It also listens for the calendar opening and
            // closing.
            _replayingDatePicker = new LeftButtonDatePicker() { Margin = new Thickness(11, 1, 0, 1), VerticalContentAlignment = VerticalAlignment.Center, Height = 20 };
            _replayingDatePicker.CenterDatePicker.DisplayDateStart = new DateTime(2023, 1, 1);
            _replayingDatePicker.CenterDatePicker.DisplayDateEnd = new DateTime(serverTime.Year, 12, 31);
            _replayingDatePicker.CenterDatePicker.CalendarOpened += ReplayingCenterDatePicker_CalendarOpened;
            _replayingDatePicker.CenterDatePicker.CalendarClosed += ReplayingCenterDatePicker_CalendarClosed;
            _replayingDatePicker.CenterDatePicker.SelectedDateChanged += ReplayingCenterDatePicker_SelectedDateChanged;
            _replayingDatePicker.PreviewMouseDown += CheckPageSupported_PreviewMouseDown;
            _replayingDatePicker.PreviewMouseUp += CheckPageSupported_PreviewMouseUp;

            Border intervalBorder = new Border();

            StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Left };
            TextBlockExtension.SetFontSizeKey(_intervalBlock, FontKeys.Smaller);
            panel.Children.Add(_intervalIcon);
            panel.Children.Add(_intervalBlock);

            intervalBorder.Child = panel;
            intervalBorder.Margin = new Thickness(8,0,0,0);
            // Hover and press handlers sit on the wrapping border, not on the icon or text, so the
            // whole interval area responds.
            intervalBorder.MouseEnter += IntervalBlock_MouseEnter;
            intervalBorder.MouseLeave += IntervalBlock_MouseLeave;
            intervalBorder.PreviewMouseDown += IntervalBorder_PreviewMouseDown;
            // A background is set so that the border's empty space is hit-testable; WPF does not
            // route mouse events to a border's empty area when it has no background.
            BorderExtension.SetBackgroundKey(intervalBorder, BrushKeys.Transparent);

            _replayingControlPanel.Children.Add(_statusBlock);
            _replayingControlPanel.Children.Add(_replayingDatePicker);
            _replayingControlPanel.Children.Add(_replayingTimeSpanPicker);
            _replayingControlPanel.Children.Add(MakeVerticalLineBorder());
            _replayingControlPanel.Children.Add(intervalBorder);
            _replayingControlPanel.Children.Add(_emptyFocusElement);
            // Configures _cmbReplayRate before it is placed into linePanel below.
            MakeReplayRateCombox();

            // Back and forward handle both press and release, while play, pause and realtime
            // handle only release.
            _backIcon.PreviewMouseLeftButtonDown += BackIcon_PreviewMouseLeftButtonDown;
            _backIcon.PreviewMouseLeftButtonUp += BackIcon_PreviewMouseLeftButtonUp;

            _playIcon.PreviewMouseLeftButtonUp += PlayIcon_PreviewMouseLeftButtonUp;
            _pauseIcon.PreviewMouseLeftButtonUp += PauseIcon_PreviewMouseLeftButtonUp;
            _forwardIcon.PreviewMouseLeftButtonDown += ForwardIcon_PreviewMouseLeftButtonDown;
            _forwardIcon.PreviewMouseLeftButtonUp += ForwardIcon_PreviewMouseLeftButtonUp;
            _realtimeIcon.PreviewMouseLeftButtonUp += RealtimeIcon_PreviewMouseLeftButtonUp;

            linePanel.Children.Add(_cmbReplayRate);
            linePanel.Children.Add(MakeVerticalLineBorder());
            linePanel.Children.Add(_backIcon);
            linePanel.Children.Add(_playIcon);
            linePanel.Children.Add(_pauseIcon);
            linePanel.Children.Add(_forwardIcon);
            linePanel.Children.Add(MakeVerticalLineBorder());
            linePanel.Children.Add(_realtimeIcon);

            MakeReplayShowTypeCombox();
            _settingLabel.MouseLeftButtonDown += SettingLabel_MouseLeftButtonDown;
            _closeLabel.MouseLeftButtonUp += CloseLabel_MouseLeftButtonUp;
            _descriptionIcon.MouseLeftButtonDown += DescriptionIcon_MouseLeftButtonDown;

            // This divider gets its own 20-pixel right margin to separate the close label from the
            // controls to its left.
            Border border1 = MakeVerticalLineBorder();
            border1.Margin = new Thickness(0, 0, 20, 0);

            // All five children dock Right, and earlier-added children take the outermost
            // positions. The add order below therefore produces, from the far right: close label,
            // divider, description icon, setting label, show-type combo. As the last child, the
            // combo also takes any leftover width under DockPanel's default fill behavior.
            DockPanel.SetDock(_cmbReplayShowType, Dock.Right);
            DockPanel.SetDock(_settingLabel, Dock.Right);
            DockPanel.SetDock(border1, Dock.Right);
            DockPanel.SetDock(_closeLabel, Dock.Right);
            DockPanel.SetDock(_descriptionIcon, Dock.Right);

            lastDockPanel.Children.Add(_closeLabel);
            lastDockPanel.Children.Add(border1);
            lastDockPanel.Children.Add(_descriptionIcon);
            lastDockPanel.Children.Add(_settingLabel);
            lastDockPanel.Children.Add(_cmbReplayShowType);
            // The grid becomes the child of the widget itself, which is a DockPanel.
            Children.Add(grid);
            #endregion

            // The timers are only created and given Tick handlers here; none is started. They tick
            // on the UI dispatcher, so their handlers may touch these controls directly.
            _forwardTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500D) };
            _backTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500D) };
            _forwardKeyUpTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300D) };
            _backKeyUpTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300D) };

            _forwardKeyUpTimer.Tick += ForwardKeyUpTimer_Tick;
            _backKeyUpTimer.Tick += BackKeyUpTimer_Tick;
            _forwardTimer.Tick += ForwardTimer_Tick;
            _backTimer.Tick += BackTimer_Tick;

            // Both setting checkboxes share one Click handler, which has to tell them apart by
            // sender.
            _cbWaterMark.Click += SettingCheckBox_Click;
            _cbJumpClosedTime.Click += SettingCheckBox_Click;
        }

        /// <summary>
        /// Marking the tunneling event handled stops the press before it reaches the picker, so the
        /// calendar or text box does not react. The press handler passes true and the release
        /// handler passes false.
        /// </summary>
        private void CheckPageSupported_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!CheckPageSupported(true))
                e.Handled = true;
        }

        private void CheckPageSupported_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!CheckPageSupported(false))
                e.Handled = true;
        }

        /// <summary>
        /// Returns nothing; the results stay in _uniGrid, a six-column grid, and _addBorder, the
        /// dashed "add custom rate" tile with hover and click handlers. This method does not place
        /// _addBorder inside _uniGrid.
        /// </summary>
        private void MakeRateUniGrid()
        {
            _uniGrid = new UniformGrid() { Columns = 6, Margin = new Thickness(8, 0, 4, 0), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Top };
            // Sizes fit the tile: the border is 84×25 with a 1-pixel edge on every side, leaving
            // 82×23 inside, which is exactly the rectangle's size.
            Rectangle rectangle = new Rectangle { StrokeDashArray = new DoubleCollection { 2, 2 }, StrokeThickness = 1, SnapsToDevicePixels = true, Width = 82, Height = 23 };
            // A resource reference rather than a fixed brush makes the dashed stroke follow
            // changes to the L2 brush resource.
            rectangle.SetResourceReference(Shape.StrokeProperty, BrushKeys.L2);

            Grid panel = new Grid { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch };
            panel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            panel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            TextBlockExtension.SetForegroundKey(_addTextBlock, BrushKeys.C2);
            _addImage.SizePattern = IconSizePattern.S3S3;

            // The rectangle spans both auto columns as a dashed backdrop, while the icon and text
            // sit side by side in columns 0 and 1 on top of it.
            Grid.SetColumnSpan(rectangle, 2);
            Grid.SetColumn(_addTextBlock, 1);
            Grid.SetColumn(_addImage, 0);

            _addBorder = new Border() { BorderThickness = new Thickness(1), HorizontalAlignment = HorizontalAlignment.Left, Width = 84, Height = 25, Margin = new Thickness(6, 6, 6, 6) };
            BorderExtension.SetBackgroundKey(_addBorder, BrushKeys.Transparent);
            _addBorder.MouseEnter += AddCustomRateBorder_MouseEnter;
            _addBorder.MouseLeave += AddCustomRateBorder_MouseLeave;
            _addBorder.PreviewMouseUp += AddCustomRateBorder_PreviewMouseUp;

            panel.Children.Add(rectangle);
            panel.Children.Add(_addImage);
            panel.Children.Add(_addTextBlock);
            _addBorder.Child = panel;
        }

        /// <summary>
        /// Builds the footer shown under the rate list, with a plus icon and the "添加倍速" label, and
        /// hooks the combo's selection and mouse-up handling.
        /// </summary>
        private void MakeReplayRateCombox()
        {
            StackPanel stackPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            HevoIcon hevoIcon = new HevoIcon("GeometryGroup.WhiteCircleAdd") { SizePattern = IconSizePattern.S10S10, Margin = new Thickness(6, 0, 2, 0) };
            TextBlock textBlock = new TextBlock() { Text = "添加倍速", Margin = new Thickness(2, 0, 6, 0) };
            // No top edge, so the footer joins the bottom of the drop-down list with a continuous
            // side and bottom outline.
            var border = new Border() { BorderThickness = new Thickness(1, 0, 1, 1) };
            BorderExtension.SetBorderBrushKey(border, BrushKeys.L2);
            BorderExtension.SetBackgroundKey(border, BrushKeys.F2);
            TextBlockExtension.SetFontSizeKey(textBlock, FontKeys.Smallest);
            TextBlockExtension.SetForegroundKey(textBlock, BrushKeys.C1);
            stackPanel.Children.Add(hevoIcon);
            stackPanel.Children.Add(textBlock);
            // The handler is on the inner stack panel, so only clicks on the icon and text trigger
            // it, not clicks on the rest of the footer border.
            stackPanel.PreviewMouseUp += AddPopupPanel_PreviewMouseUp;
            border.Child = stackPanel;

            _cmbReplayRate.PopupBottomContent = border;
            // The selection is set before SelectionChanged is subscribed, so this initial choice
            // of index 1 does not run ComboxReplayRate_SelectionChanged.
            _cmbReplayRate.SelectedIndex = 1;
            _cmbReplayRate.PreviewMouseUp += CmbReplayRate_PreviewMouseUp;
            _cmbReplayRate.SelectionChanged += ComboxReplayRate_SelectionChanged;
        }

        private TextBlock MakeWaveLineBlock()
        {
            // The "~" glyph sits between the begin and end pickers; its height of 20 matches the
            // pickers.
            return new TextBlock()
            {
                Height = 20,
                Text = "~",
                Margin = new Thickness(10, 0, 10, 0)
            };
        }

        /// <summary>
        /// A new border is built on each call because a WPF element can have only one parent, and
        /// this divider is placed in several panels. With a width of 1, a height of 10 and a
        /// 1-pixel edge, it renders as a short vertical line.
        /// </summary>
        static private Border MakeVerticalLineBorder()
        {
            var border = new Border() { Width = 1, Height = 10, BorderThickness = new Thickness(1), Margin = new Thickness(3, 0, 3, 0) };
            BorderExtension.SetBorderBrushKey(border, BrushKeys.F4);
            return border;
        }
    }
}
