/*
 * Shows a one-time guide dialog that invites the user to turn on merged position display and
 * ordering. Two triggers lead to it: the create-page command running on the primary window with
 * the option or arbitrage page name, and a user-made change of the active product class to future,
 * option or arbitrage. Both paths check the "IsShowMergeTradeWindow" flag and the MergeOrder trade
 * setting before calling ShowGuideWindow. That method builds the content, acts on the chosen
 * button, and then writes "false" to the flag, which the guards treat as a reason to return. The
 * constructor attaches both event handlers, and Dispose detaches them.
 */
using Flight.Base;
using Flight.BusinessModule;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.StandardWindows;
using Hevo.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Hevo.Sdk;
using Ths.Sdk;
using Hevo.Interface;

namespace Product.FuturePro.TipWindow
{

    public class TradeMergeModeTipManager : IDisposable
    {
        /// <summary>
        /// Built lazily by Instance. The lock object lets concurrent first reads through that
        /// property create only one manager.
        /// </summary>
        private static TradeMergeModeTipManager? _instance;
        private static readonly object _lock = new object();

        public static TradeMergeModeTipManager Instance
        {
            get
            {
                // The outer check skips locking once the instance exists. The inner check stops a
                // thread that waited on the lock from building a second one.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new TradeMergeModeTipManager();
                        }
                    }
                }
                return _instance;
            }
        }
        public TradeMergeModeTipManager()
        {
            // Both LayoutWindowManager.PrimaryWindow and TradeViewContext.Current are dereferenced
            // here, so they must exist before the manager is constructed. The handlers stay
            // attached until Dispose.
            ConsoleCommands.create_page_command.GetCommandBinding(LayoutWindowManager.PrimaryWindow).Executed += TradeMergeModeTipManager_Executed;
            TradeViewContext.Current.ActiveProductClassChanged += OnTradeViewContextActiveProductClassChanged;
        }
        private void OnTradeViewContextActiveProductClassChanged(ActiveProductClassChangedEventArgs args)
        {
            // Only changes whose source is User lead to the guide; a change from any other
            // ProductClassChangeSource is ignored.
            if (IsUserProductClassChange(args.Source))
            {
                TryShowMergePositionGuide(args.ProductClass);
            }
        }

        private static bool IsUserProductClassChange(Flight.BusinessModule.ProductClassChangeSource source)
        {
            return source == Flight.BusinessModule.ProductClassChangeSource.User;
        }
        private void TradeMergeModeTipManager_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter carries the page name. A missing or non-string parameter
            // becomes null and nothing is shown.
            var pageName = e.Parameter as string;
            var isOpencontract = FuncGuideConfigManager.instance.GetValue("IsShowMergeTradeWindow");
            if (!string.IsNullOrEmpty(pageName))
            { 
                if (pageName.Equals(PageNames.ArbitragePage)||pageName.Equals(PageNames.OptionPage))
                { 
                    // A null or empty flag counts as "show". Only a non-empty value other than
                    // "true" returns early: "true" and "" continue, while "false" (written after
                    // the dialog) stops here.
                    if (!string.IsNullOrEmpty(isOpencontract) && isOpencontract != "true")
                        return;
                    // A user who already has MergeOrder enabled gets no invitation.
                    if (AppService.ConfigAccessor.GetProperty<TradeSettings, bool>(s => s.Common.MergeOrder))
                        return;
                    ShowGuideWindow();
                }
            }
        } 
       /// <summary>
       /// Same flag and MergeOrder guards as the command path, but keyed on product class; any
       /// class other than Future, Option or Arbitrage does nothing.
       /// </summary>
       public void TryShowMergePositionGuide(ProductClass productClass)
       {
            var isOpencontract = FuncGuideConfigManager.instance.GetValue("IsShowMergeTradeWindow");
            if (productClass == ProductClass.Future || productClass == ProductClass.Option || productClass == ProductClass.Arbitrage)
            { 
                if (!string.IsNullOrEmpty(isOpencontract) && isOpencontract != "true")
                    return;
                if (AppService.ConfigAccessor.GetProperty<TradeSettings, bool>(s => s.Common.MergeOrder))
                    return;
                ShowGuideWindow();
             }
       }
        private void ShowGuideWindow()
        {
            var vm = new DialogWindowViewModel
            {
                Title = "交易持仓支持合并啦",
                WindowWidthKey = PopWindowWidthKeys.Normal,
                LeftButtonText = "一键开启",
                RightButtonText= "我知道了"
            };
            var window = new DialogWindow(DialogWindowType.Regular, vm);
            window.DiyContentControl.Content = MakeContentPanel();
            // Manual placement lets the SizeChanged handler below set the position instead of the
            // window's startup logic.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            //ContentControl内容可动态变化，Window大小也随着变化，因此addHandle监听，使窗体显示居中
            SizeChangedEventHandler handle = (s, e) =>
            {
                // Re-centres on the primary screen each time the size changes, skipping
                // notifications with zero height. For example, a 1920×1080 screen and a 480×360
                // window give Left 720 and Top 360.
                if (e.NewSize.Height > 0)
                {
                    double screenwidth = System.Windows.SystemParameters.PrimaryScreenWidth;
                    double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;

                    window.Left = (screenwidth - window.ActualWidth) / 2;
                    window.Top = (screenHeight - window.ActualHeight) / 2;
                }
            };
            window.SizeChanged += handle;
            // Blocks until the dialog closes, so everything after this runs once the user has
            // answered.
            var result = window.ShowDialog();
            // The left button, whose text is "enable", gives LeftMinButton; the right one only
            // acknowledges.
            if (result == StandardDialogResult.LeftMinButton)
            {
                // Persisting MergeOrder=true also makes both trigger paths return early at their
                // MergeOrder check from now on.
                AppService.ConfigAccessor.SetProperty<TradeSettings, bool>(settings => settings.Common.MergeOrder, true);
                var _vm = new MessageTipWindowViewModel()
                {
                    Title = "期货、期权、套利下单合并已开启！",
                    DurationTime = 3,
                    IsAutoClose = true
                };
                var messageTipWindow = new MessageTipWindow(MessageTipWindowType.OnlyTitle, _vm);
                messageTipWindow.Owner = LayoutWindowManager.PrimaryWindow;
                // Non-modal, owned by the primary window, and closed automatically after
                // DurationTime (3).
                messageTipWindow.Show();

                TradeViewContext.Current.SetMergedMode();
                // When the trade caller service reports zero callers, a merge-close tab hotkey is
                // routed through the quote message center.
                if (AppService.GetService<ITradeCallerManagerService>().GetTradeCallersCount() == 0)
                {
                    QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(Flight.Base.HotkeyEnum.HK_TRADE_TAB_ClOSE_MERGE);
                }

                // The tracking call uses the same id and first label for both outcomes; only the
                // second label tells enable from cancel.
                CbasCenter.SendCbas(24, FKeyInput.NoneKey, FMouseInput.LeftButtonDown,new string[] {"持仓合并显示","一键开启" });
            }
            else
            {
                CbasCenter.SendCbas(24, FKeyInput.NoneKey, FMouseInput.LeftButtonDown, new string[] {"持仓合并显示","取消"  });
            }
            // Runs whatever the dialog result. If MakeContentPanel throws earlier (for example,
            // when the GIF file is missing), this line is never reached and the flag keeps its old
            // value.
            FuncGuideConfigManager.instance.SetValue("IsShowMergeTradeWindow", "false");
        }
        /// <summary>
        /// Stacks the wrapped tip text (at most 80 px high, with a 10 px gap below) above an
        /// animated GIF read from the application's folder.
        /// </summary>
        private static StackPanel MakeContentPanel()
        {
            var panel = new StackPanel 
            { 
                Orientation=Orientation.Vertical,
            };
            var tipTxt = new TextBlock()
            {
                MaxHeight = 80,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness()
                {
                    Left = 0,
                    Top = 0,
                    Right = 0,
                    Bottom = 10
                }
            };
            tipTxt.Text = "无需频繁切换交易tab，即可同时查看期货期权持仓，相同品种的期货期权自动聚合显示，交易效率轻松翻倍~只需要打开交易设置-通用-勾选持仓合并，即可开启合并模式，快来体验吧~";
            TextBlockExtension.SetForegroundKey(tipTxt, BrushKeys.C2);

            byte[] bytes = null;
            string FilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "res\\PositionMerge\\PositionMerge.gif");
            // File.Open with FileMode.Open throws if the file is absent; the exception leaves this
            // method and ShowGuideWindow before any dialog appears.
            using (System.IO.BinaryReader BinaryReader = new System.IO.BinaryReader(System.IO.File.Open(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)))
            {
                System.IO.FileInfo oFileInfo = new System.IO.FileInfo(FilePath);
                // Reads the whole file at once, using the length reported by FileInfo for the same
                // path.
                bytes = BinaryReader.ReadBytes((Int32)oFileInfo.Length);
            }
            var gifImage = new GifImage(bytes, false);
            // Fill stretches the animation to the space the panel gives it, without keeping its
            // aspect ratio.
            gifImage.Stretch = Stretch.Fill;
            panel.Children.Add(tipTxt);
            panel.Children.Add(gifImage);
            
            return panel;
        }
        protected virtual void Dispose(bool disposing)
        {
            // Removes exactly the two handlers the constructor attached, so the instance no longer
            // reacts to page creation or product class changes.
            ConsoleCommands.create_page_command.GetCommandBinding(LayoutWindowManager.PrimaryWindow).Executed -= TradeMergeModeTipManager_Executed;
            TradeViewContext.Current.ActiveProductClassChanged -= OnTradeViewContextActiveProductClassChanged;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
