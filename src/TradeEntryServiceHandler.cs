/*
 * Carries out trade entry service requests by queuing each one on the WPF application dispatcher,
 * so dialogs and windows are created on the UI thread and the public methods return before the
 * work runs. The futures and stock option paths mirror each other. Each reads its cached login
 * state from FlightCacheHelper and sends None or ForSwitch to a login routine. Otherwise it either
 * toggles the trade toolbar or sends a message through IFutureOrderHelperService. The exit flows
 * ask the user in a two-button dialog and then either exit the current account or send an exit
 * message with "101". The window-showing calls hand off to DiyArbitrageWindowManager or to the
 * order helper service.
 */
using Flight.API;
using Flight.Base;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.UI.StandardWindows;
using Ths.Sdk;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.CompositeControl;
using Hevo.Util;
using System.Windows;
using System.Xml.XPath;
using Hevo.Core;
using System.Windows.Interop;

namespace Product.FuturePro
{
    class TradeEntryServiceHandler : ITradeEntryService
    {
        #region Public Methods
        /// <summary>
        /// InvokeAsync only queues the exit flow, so the caller gets no result, and any dialog
        /// opens later on the UI thread.
        /// </summary>
        public void ExitAccount(StartType startType = StartType.FromOutSideCall)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                ExitTradeAccount(startType);
            });
         
        }
        public void OpenFutureFuncMenu(StartType startType, WindowType windowType = WindowType.Unknown, bool isNeedConfirmWindow = false)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                OpenFutureFuncMenu1(startType, windowType, isNeedConfirmWindow);
            });
           
        }
        public void SendMessageWithLogin(StartType startType, MsgType msgType, string msg)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                SendMessageWithLogin1(startType, msgType, msg);
            });
         
        }
        public void ShowArbitrageOrderWindow(string security = null)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // A null or empty security string passes null, so no Security is built from blank
                // text.
                DiyArbitrageWindowManager.ShowArbitrageOrderWindow(string.IsNullOrEmpty(security) ? null : new Security(security));

            });
        }
        public void ShowDiySettingWindow(bool gotoStrategySetting = false)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                DiyArbitrageWindowManager.ShowDiySettingWindow(gotoStrategySetting);
            });
        }
        public void ShowFuturewMainWindow(StartType startType, string companyName)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                AppService.GetService<IFutureOrderHelperService>().ShowFuturewMainWindow(startType, companyName);
            });
        }
        public void ShowMultiAccoutWindow()
        {
           
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                AppService.GetService<IFutureOrderHelperService>().ShowMultiAccoutWindow();
            });
        }
        public void ShowMultiAddAccoutWindow()
        {
        }
        public void ShowStrategyManagementWindow(TabPage page = TabPage.MyStrategy)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                DiyArbitrageWindowManager.ShowStrategyManagementWindow(page);
            });
        }
        public void StockOptionExitAccount(StartType startType = StartType.FromOutSideCall)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // A None result ends with no action. OK exits only the current stock option
                // account. Any other result sends StockOptionTradeAccountSelect with "101".
                var result = DialogWindowShow.Show("您确定要退出当前账号，切换至其他已登录账号吗？", "提示信息", "退出当前账号", "退出交易");
                if (result == StandardDialogResult.None)
                    return;

                if (result == StandardDialogResult.OK)
                {
                    AppService.GetService<IFutureOrderHelperService>().StockOptionExcuteExitCurrentAccount();

                }
                else
                {
                    AppService.GetService<IFutureOrderHelperService>().SendHevoMsgAsync(MsgType.StockOptionTradeAccountSelect, "101");
                }
            });
        }
        public void OpenStockOptionFuncMenu(StartType startType, WindowType windowType = WindowType.Unknown, bool isNeedConfirmWindow = false)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // ForSwitch is treated like having no account, so a switch in progress also leads
                // to the login routine.
                if (FlightCacheHelper.StockOptionLoginState == FlightState.None || FlightCacheHelper.StockOptionLoginState == FlightState.ForSwitch)//无账号   
                {
                   
                    OpenStockOptionLogin(startType, "", isNeedConfirmWindow);

                }
                else if (startType == StartType.TopToolBar)
                {
                    AppService.GetService<IFutureOrderHelperService>().ExcuteOnTradeToolBarVisibleChanged();
                }
                else
                {
                    // The window type goes as the enum's integer value in text, so a value of 3 is
                    // sent as "3".
                    AppService.GetService<IFutureOrderHelperService>().SendHevoMsgAsync(MsgType.StockOptionOpenTradeFunctionWindow, ((int)windowType).ToString());
                }
            });
           
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// First uploads activity progress for the main broker account. It then asks for
        /// confirmation, and the wording depends on whether smart trade strategies are running for
        /// that account.
        /// </summary>
        private static void ExitTradeAccount(StartType startType = StartType.FromOutSideCall)
        {
            ActivityManager.UploadActivitiesProgress(AppService.GetService<ITradeCallerManagerService>().GetMainBrokerAccount(), true);

            bool isHaveRunningSmartTradeStrategy = SmartTradeManager.GetInstance().IsHaveRunningSmartTradeStrategy(AppService.GetService<ITradeCallerManagerService>().GetMainBrokerAccount());
            if (isHaveRunningSmartTradeStrategy)
            {
                var smartTradeResult = DialogWindowShow.Show("智能交易正在运行,继续关闭后将结束智能交易", "提示", "继续关闭", "取消");
                // Only OK goes on. None and Cancel return, and any other result also falls through
                // with nothing done.
                if (smartTradeResult == StandardDialogResult.None || smartTradeResult == StandardDialogResult.Cancel)
                    return;

                if (smartTradeResult == StandardDialogResult.OK)
                {
                    // The running strategies are stopped before the ExitTrade message is sent, so
                    // that exit never happens while a strategy is still running.
                    SmartTradeManager.GetInstance().StopRunningSmartTradeStrategy(AppService.GetService<ITradeCallerManagerService>().GetMainBrokerAccount());
                    AppService.GetService<IFutureOrderHelperService>().SendHevoMsgAsync(MsgType.ExitTrade, "101");
                }
            }
            else
            {
                // This is the same choice as in the stock option exit. OK calls
                // ExcuteExitCurrentAccount, and the other button sends ExitTrade with "101".
                var result = DialogWindowShow.Show("您确定要退出当前账号，切换至其他已登录账号吗？", "提示信息", "退出当前账号", "退出交易");
                if (result == StandardDialogResult.None)
                    return;

                if (result == StandardDialogResult.OK)
                {
                    AppService.GetService<IFutureOrderHelperService>().ExcuteExitCurrentAccount();

                }
                else
                {
                    AppService.GetService<IFutureOrderHelperService>().SendHevoMsgAsync(MsgType.ExitTrade, "101");
                }
            }
        }
        /// <summary>
        /// This is public static and does no dispatching of its own. OpenFutureFuncMenu queues it
        /// on the UI thread, but a direct call runs on the caller's thread.
        /// </summary>
        public static void OpenFutureFuncMenu1(StartType startType, WindowType windowType = WindowType.Unknown, bool isNeedConfirmWindow = false)
        {
            if (FlightCacheHelper.FuturesLoginState == FlightState.None || FlightCacheHelper.FuturesLoginState == FlightState.ForSwitch)//无账号
            {
                OpenLogin(startType, "", isNeedConfirmWindow);
            }
            else if (startType == StartType.TopToolBar)
            {
                AppService.GetService<IFutureOrderHelperService>().ExcuteOnTradeToolBarVisibleChanged();
            }
            else
            {
                AppService.GetService<IFutureOrderHelperService>().SendHevoMsgAsync(MsgType.TradeToolsTradingWindowOpen, ((int)windowType).ToString());
            }
        }
        /// <summary>
        /// This routes to login without a confirmation dialog and passes msg on as the login's
        /// extra message. The msgType is not used on that branch.
        /// </summary>
        public static void SendMessageWithLogin1(StartType startType, MsgType msgType, string msg)
        {
            if (FlightCacheHelper.FuturesLoginState == FlightState.None || FlightCacheHelper.FuturesLoginState == FlightState.ForSwitch)//无账号
            {
                OpenLogin(startType, msg);
            }
            else
            {
                AppService.GetService<IFutureOrderHelperService>().SendHevoMsgAsync(msgType, msg);
            }
        }
        private static void OpenLogin(StartType startType, string otherMsg, bool isNeedConfirmWindow = false)
        {
            // Starting at Cancel means that with a confirmation window only OK proceeds, while
            // without one the !isNeedConfirmWindow test lets login go ahead directly.
            StandardDialogResult result = StandardDialogResult.Cancel;
            if (isNeedConfirmWindow)
            {
                result = DialogWindowShow.Show("期货账户未登录，请登录交易账户。", "交易账户未登录", "登录", "取消");
            }
            if (result == StandardDialogResult.OK || !isNeedConfirmWindow)
            {//需要二次确认打开或已经点击确认登录
                if (FlightCacheHelper.FuturesLoginState == FlightState.ForSwitch)
                {//主账号正在切换期间，智能设置登录账号则切换成功后会清除主账号信息
                    // During an account switch, ExitTrade with "100" is sent before LoginFuture,
                    // so the exit request comes before the new login.
                    AppService.GetService<IFutureOrderHelperService>().SendHevoMsgAsync(MsgType.ExitTrade, "100");
                }
                AppService.GetService<IFutureOrderHelperService>().LoginFuture(startType, otherMsg);
            }
        }
        private static void OpenStockOptionLogin(StartType startType, string otherMsg, bool isNeedConfirmWindow = false)
        {
            StandardDialogResult result = StandardDialogResult.Cancel;
            if (isNeedConfirmWindow)
            {
                result = DialogWindowShow.Show("股票期权账户未登录，请登录交易账户。", "交易账户未登录", "登录", "取消");
            }
            if (result == StandardDialogResult.OK || !isNeedConfirmWindow)
            {//需要二次确认打开或已经点击确认登录
                if (FlightCacheHelper.StockOptionLoginState == FlightState.ForSwitch)
                {//主账号正在切换期间，智能设置登录账号则切换成功后会清除主账号信息
                    // This is the stock option counterpart of the switch handling. It sends
                    // StockOptionTradeAccountSelect with "100" before LoginStockOption.
                    AppService.GetService<IFutureOrderHelperService>().SendHevoMsgAsync(MsgType.StockOptionTradeAccountSelect, "100");
                }
                AppService.GetService<IFutureOrderHelperService>().LoginStockOption(startType, otherMsg);
            }
        }
        #endregion
    }
}
