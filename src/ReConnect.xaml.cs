/*
 * Shows a small borderless, topmost notice in the lower-right corner of the work area that reports
 * the connection state of futures quotes, futures trading and stock quotes. Callers pass nullable
 * states to SetConnect, or to SetConnectAsync from other threads; each row's text, colour and busy
 * spinner is updated, then CheckAllState sets the title and icon. When both futures states are
 * acceptable, a one-shot timer fades the window out and closes it. Once the all-connected case is
 * reached, the latch _beginClose stops any further title, icon or timer changes.
 */
using Hevo.UI;
using Hevo.UI.Controls;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Product.FuturePro
{
    public class ReConnectWindow : HotKeyWindow
    {
        /// <summary>
        /// Window size in pixels. WINDOWWIDTH is also the starting X offset of the slide-in
        /// animation, so the border begins one full window width to the right.
        /// </summary>
        private const double WINDOWHEIGHT = 130;

        private const double WINDOWWIDTH = 360;

        private TextBlock _txtTitle;

        private Border _borderMain;

        private System.Timers.Timer _timer;

        /// <summary>
        /// Latch set the first time all three states count as connected. After that, CheckAllState
        /// returns at once, so a later disconnect no longer changes the title or icon and starts no
        /// new timer.
        /// </summary>
        private bool _beginClose = false;

        /// <summary>
        /// Cached states that CheckAllState reads. For the two quote states a null argument is
        /// ignored and the old value kept, but FutureTradeConnected takes null as well, which means
        /// not logged in.
        /// </summary>
        public bool? FutureQuoteConnected { get; set; }
        public bool? FutureTradeConnected { get; set; }

        public bool? StockQuoteConnected { get; set; }

        /// <summary>
        /// Status texts show "--" until the constructor's SetConnect call replaces them.
        /// </summary>
        private TextBlock _txtFutureQuote = new TextBlock { Text = "--", FontSize = 12, VerticalAlignment = System.Windows.VerticalAlignment.Center };
        private TextBlock _txtFutureTrade = new TextBlock { Text = "--", FontSize = 12, VerticalAlignment = System.Windows.VerticalAlignment.Center };
        private TextBlock _txtStockQuote = new TextBlock { Text = "--", FontSize = 12, VerticalAlignment = System.Windows.VerticalAlignment.Center };

        /// <summary>
        /// Busy spinners, one per row, shown only while that row's state is false.
        /// </summary>
        private BusyBox _wait1 = new BusyBox { Margin = new Thickness(10, 0, 10, 0), Width = 20, Height = 24, Content = new HevoIcon("Wait"), HorizontalAlignment = System.Windows.HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Center, Visibility = Visibility.Collapsed };
        private BusyBox _wait2 = new BusyBox { Margin = new Thickness(10, 0, 10, 0), Width = 20, Height = 24, Content = new HevoIcon("Wait"), HorizontalAlignment = System.Windows.HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Center, Visibility = Visibility.Collapsed };
        private BusyBox _wait3 = new BusyBox { Margin = new Thickness(10, 0, 10, 0), Width = 20, Height = 24, Content = new HevoIcon("Wait"), HorizontalAlignment = System.Windows.HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Center, Visibility = Visibility.Collapsed };

        private Border _borderIconTip = new Border();

        private Storyboard _storyboardIn = new Storyboard();
        private Storyboard _storyboardOut = new Storyboard();

        private const string CONNECTSTR = "正常";
        private const string DISCONNECTSTR = "已断开，正在重连";
        private const string NOTLOGINSTR = "未登录";


        /// <summary>
        /// The quote parameters are non-nullable here, so both quote rows always get a real state,
        /// while trading defaults to null (not logged in).
        /// </summary>
        public ReConnectWindow(bool futQuoteConnected = true, bool? futureTradeConnected = null, bool stockHQConnected = true)
        {
            this.SetResourceReference(Control.FontFamilyProperty, FontKeys.Family);
            this.SetForegroundKey(BrushKeys.C2);

            // AllowsTransparency requires WindowStyle.None in WPF, and the transparent background
            // leaves only the rounded, semi-opaque _borderMain visible.
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.AllowsTransparency = true;
            this.WindowStyle = WindowStyle.None;
            this.Visibility = Visibility.Visible;
            this.Topmost = true;
            this.ShowInTaskbar = false;
            this.Width = WINDOWWIDTH;
            this.Height = WINDOWHEIGHT;
            this.BorderThickness = new Thickness(0);
            // Docks the window 5 px from the right and bottom of the work area; with a 1920x1040
            // work area, Left = 1920 - 360 - 5 = 1555 and Top = 1040 - 130 - 5 = 905.
            Left = SystemParameters.WorkArea.Width - Width - 5;
            Top = SystemParameters.WorkArea.Height - Height - 5;
            _borderMain = new Border
            {
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Opacity = 0.95
            };
            _borderMain.SetBorderBrushKey(BrushKeys.L2);
            _borderMain.SetBackgroundKey(BrushKeys.F1);
            HevoIcon closeIcon = new HevoIcon("DrawingGroup.CloseBtn")
            {
                Width = 16,
                Height = 16,
                Padding = new Thickness(2),
                Margin = new Thickness(10),
                IconFill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#979797"))
            };
            // Holds the success or failure icon that CheckAllState swaps in. It starts empty.
            _borderIconTip = new Border
            {
                Width = 24,
                Height = 24,
                BorderThickness = new Thickness(0),
                Margin = new Thickness(24, 20, 0, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
            };

            Grid gridMain = new Grid();
            gridMain.Children.Add(_borderIconTip);
            gridMain.Children.Add(closeIcon);

            closeIcon.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            closeIcon.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            closeIcon.MouseDown += IconClose_MouseDown;

            // The left margin of 64 keeps the text column clear of the 24 px icon placed at left
            // 24.
            StackPanel stack = new StackPanel
            {
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new Thickness(64, 20, 16, 0)
            };
            gridMain.Children.Add(stack);

            _txtTitle = new TextBlock
            {
                Text = "网络中断，请检查网络状况",
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                FontSize = 16,
                FontWeight = FontWeights.Heavy,
                Height = 25,
            };
            _txtTitle.SetForegroundKey(BrushKeys.C1);
            StackPanel stackFutureQuote = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Height = 26,
            };
            stackFutureQuote.Children.Add(new TextBlock
            {
                Text = "期货、期权行情",
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 12, 0),
                FontSize = 14,
            });
            stackFutureQuote.Children.Add(this._txtFutureQuote);
            stackFutureQuote.Children.Add(_wait1);
            StackPanel stackFutureTrade = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Height = 26,
            };
            stackFutureTrade.Children.Add(new TextBlock
            {
                Text = "期货、期权交易",
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 12, 0),
                FontSize = 14,
            });
            stackFutureTrade.Children.Add(this._txtFutureTrade);
            stackFutureTrade.Children.Add(_wait2);
            StackPanel stackStockQuote = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Height = 26,
            };
            stackStockQuote.Children.Add(new TextBlock
            {
                Text = "股票行情",
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 12, 0),
                FontSize = 14,
            });
            stackStockQuote.Children.Add(this._txtStockQuote);
            stackStockQuote.Children.Add(_wait3);

            stack.Children.Add(_txtTitle);
            stack.Children.Add(stackFutureQuote);
            stack.Children.Add(stackFutureTrade);
            stack.Children.Add(stackStockQuote);

            _borderMain.Child = gridMain;
            this.Content = _borderMain;

            // Fills the rows from the constructor arguments; if they already count as connected,
            // the fade timer starts right away.
            SetConnect(futQuoteConnected, futureTradeConnected, stockHQConnected);
        }

        /// <summary>
        /// The timer is disposed only while still enabled. A one-shot timer that has already fired
        /// is disabled and has disposed itself in Timer_Elapsed.
        /// </summary>
        private void IconClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_timer != null && _timer.Enabled)
            {
                _timer.Enabled = false;
                _timer.Dispose();
            }
            Close();
            // Sets the static flag on ReConnect only after the window has closed.
            ReConnect.isManualyClose = true;
        }

        /// <summary>
        /// Queues the update on the window's dispatcher without waiting, so threads other than the
        /// UI thread can report state changes.
        /// </summary>
        public void SetConnectAsync(bool? futQuoteConnected, bool? futureTradeConnected, bool? stockHQConnected)
        {
            this.Dispatcher.InvokeAsync(() => { SetConnect(futQuoteConnected, futureTradeConnected, stockHQConnected); });
        }

        /// <summary>
        /// The three rows are updated before CheckAllState, because it reads the properties those
        /// setters write.
        /// </summary>
        public void SetConnect(bool? futQuoteConnected, bool? futureTradeConnected, bool? stockHQConnected)
        {
            SetFutureQuote(futQuoteConnected);
            SetFutureTrade(futureTradeConnected);
            SetStockQuote(stockHQConnected);
            CheckAllState();
        }

        private void SetFutureQuote(bool? isNormal)
        {
            // A null quote state means no change: the previous text, spinner and property stay.
            if (isNormal == null) return;
            FutureQuoteConnected = isNormal;
            SetConnectTxt(_txtFutureQuote, isNormal);
            _wait1.Visibility = isNormal == false ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetFutureTrade(bool? isNormal)
        {
            // Unlike the quote rows, null is applied here and shows NOTLOGINSTR.
            FutureTradeConnected = isNormal;
            SetConnectTxt(_txtFutureTrade, isNormal);
            _wait2.Visibility = isNormal == false ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetStockQuote(bool? isNormal)
        {
            if (isNormal == null) return;
            StockQuoteConnected = isNormal;
            SetConnectTxt(_txtStockQuote, isNormal);
            _wait3.Visibility = isNormal == false ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// true gives CONNECTSTR in the DataFall brush, false gives DISCONNECTSTR in the DataRise
        /// brush, and null gives NOTLOGINSTR in the neutral C2 brush.
        /// </summary>
        private void SetConnectTxt(TextBlock text, bool? isNormal)
        {
            if (isNormal == true)
            {
                text.Text = CONNECTSTR;
                text.SetForegroundKey(BrushKeys.DataFall);
            }
            else if (isNormal == false)
            {
                text.Text = DISCONNECTSTR;
                text.SetForegroundKey(BrushKeys.DataRise);
            }
            else
            {
                text.Text = NOTLOGINSTR;
                text.SetForegroundKey(BrushKeys.C2);
            }
        }

        private void CheckAllState()
        {
            if (_beginClose)
                return;
            //判断全部恢复/断开
            if (FutureQuoteConnected == true && FutureTradeConnected != false && StockQuoteConnected == true)
            {
                _beginClose = true;
                _borderIconTip.Child = new HevoIcon("DrawingGroup.TradeSuccess", BrushKeys.DataFall, BrushKeys.DataFall) { Width = 24, Height = 24 };
                _txtTitle.Text = "网络已重新连接";
            }
            else
            {
                _borderIconTip.Child = new HevoIcon("DrawingGroup.TradeFail", BrushKeys.DataRise, BrushKeys.DataRise) { Width = 24, Height = 24 };
                _txtTitle.Text = "网络中断，请检查网络状况";
            }

            // The fade timer depends only on the two futures states, so it can start while stock
            // quotes are false and the failure title is shown. Each qualifying call creates a new
            // timer and stores it in _timer.
            if (FutureQuoteConnected == true && FutureTradeConnected != false)
            {
                // After 2000 ms, fires once because AutoReset is false.
                _timer = new System.Timers.Timer(2000);
                _timer.AutoReset = false;
                _timer.Elapsed += Timer_Elapsed;
                _timer.Start();
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so the fade is marshalled to the
        /// dispatcher. The total time from trigger to close is about 2 s wait plus a 2 s fade.
        /// </summary>
        private void Timer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            _timer.Stop();
            _timer.Dispose();
            this.Dispatcher.InvokeAsync(() => { Disappear(2000); });
        }

        /// <summary>
        /// Slides _borderMain from X = 360 to 0 over 500 ms through a fresh TranslateTransform.
        /// Each call adds another animation to the shared _storyboardIn.
        /// </summary>
        public void MoveFromRightToLeft()
        {
            DoubleAnimation animation = new DoubleAnimation(WINDOWWIDTH, 0, new Duration(new TimeSpan(0, 0, 0, 0, 500)));
            _borderMain.RenderTransform = new TranslateTransform();
            _storyboardIn.Children.Add(animation);
            Storyboard.SetTarget(animation, _borderMain);
            Storyboard.SetTargetProperty(animation, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            _storyboardIn.Completed += StoryboardLeft_Completed;
            _storyboardIn.Begin();
        }

        /// <summary>
        /// Only removes itself, so a repeated MoveFromRightToLeft does not stack handlers.
        /// </summary>
        private void StoryboardLeft_Completed(object sender, EventArgs e)
        {
            _storyboardIn.Completed -= StoryboardLeft_Completed;
        }

        /// <summary>
        /// Fades the window's opacity from 0.95, matching the border's opacity, to 0 over interval
        /// milliseconds. The default is 1000, and the timer path passes 2000.
        /// </summary>
        public void Disappear(int interval = 1000)
        {
            DoubleAnimation animation = new DoubleAnimation(0.95, 0, new Duration(new TimeSpan(0, 0, 0, 0, interval)));
            _storyboardOut.Children.Add(animation);
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));
            _storyboardOut.Completed += StoryboardDown_Completed;
            _storyboardOut.Begin();
        }

        /// <summary>
        /// The window is closed only after the fade finishes, and the handler is removed first.
        /// </summary>
        private void StoryboardDown_Completed(object sender, EventArgs e)
        {
            _storyboardOut.Completed -= StoryboardDown_Completed;
            Close();
        }
    }
}
