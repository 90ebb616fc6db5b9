/*
 * Forwards trade-entry requests from this process to the data process through an IPC proxy created
 * once per handler for the TradeEntry channel. Most members pass their arguments straight through.
 * The calls that can bring a trade or login window to the front first call
 * AllowDataProcessSetForeground, so that the data process may take the foreground when it handles
 * the call. Whether a call needs that permission is decided from its start type, window type or
 * message content.
 */
using System;
using Hevo.Interface;
using Hevo.Util.IPC;
using Ths.Sdk;
using Hevo.Util;
using Flight.Base;
using System.Runtime.InteropServices;
using Flight.API;

namespace Product.FuturePro
{
    internal class BpTradeEntryServiceHandler : ITradeEntryService
    {
        /// <summary>
        /// Win32 call that lets the process with the given id bring its own window to the
        /// foreground, which Windows otherwise refuses to a background process.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool AllowSetForegroundWindow(int dwProcessId);

        /// <summary>
        /// 交易数据类
        /// </summary>
        private readonly ITradeEntryService _dataTradeEntryService = ServiceProxy<ITradeEntryService>.Create(typeof(ITradeEntryService).AssemblyQualifiedName, IPCDataType.TradeEntry, 3000);

        public void ShowFuturewMainWindow(StartType startType = StartType.Operator, string companyName = null)
        {
            // Permission is granted before the call is forwarded, because the data process shows
            // the window while handling the call and would be refused the foreground after that.
            AllowDataProcessSetForeground();
            _dataTradeEntryService.ShowFuturewMainWindow(startType, companyName);
        }

        public void SendMessageWithLogin(StartType startType, MsgType msgType, string msg)
        {
            // Only show-window messages that target the login-account window get foreground
            // permission; other messages are forwarded unchanged.
            if (IsMainTradeWindowMessage(msgType, msg))
            {
                AllowDataProcessSetForeground();
            }

            _dataTradeEntryService.SendMessageWithLogin(startType, msgType, msg);
        }

        public void ShowStrategyManagementWindow(TabPage page = TabPage.SP5001)
        {
            _dataTradeEntryService.ShowStrategyManagementWindow(page);
        }

        public void ShowMultiAccoutWindow()
        {
            _dataTradeEntryService.ShowMultiAccoutWindow();
        }

        public void ShowMultiAddAccoutWindow()
        {
            _dataTradeEntryService.ShowMultiAddAccoutWindow();
        }

        public void ExitAccount(StartType startType = StartType.FuturePro)
        {
            _dataTradeEntryService.ExitAccount(startType);
        }

        public void OpenFutureFuncMenu(StartType startType, WindowType windowType = WindowType.FUTURE_TRADE_ENTRY_ID, bool isNeedConfirmWindow = false)
        {
            // Operator start or the login-account window needs the data process in front; the
            // default trade entry window from other start types does not.
            if (startType == StartType.Operator || windowType == WindowType.FUTURE_GET_LOGIN_ACCOUNT)
            {
                AllowDataProcessSetForeground();
            }

            _dataTradeEntryService.OpenFutureFuncMenu(startType, windowType, isNeedConfirmWindow);
        }

        public void ShowArbitrageOrderWindow(string security = null)
        {
            _dataTradeEntryService.ShowArbitrageOrderWindow(security);
        }

        public void ShowDiySettingWindow(bool gotoStrategySetting = false)
        {
            _dataTradeEntryService.ShowDiySettingWindow(gotoStrategySetting);
        }

        public void StockOptionExitAccount(StartType startType = StartType.FuturePro)
        {
            _dataTradeEntryService.StockOptionExitAccount(startType);
        }

        public void OpenStockOptionFuncMenu(StartType startType, WindowType windowType = WindowType.FUTURE_TRADE_ENTRY_ID, bool isNeedConfirmWindow = false)
        {
            // Mirrors OpenFutureFuncMenu, using the stock-option start type and stock-option
            // login-account window instead.
            if (startType == StartType.OptionOperator || windowType == WindowType.STOCK_OPTION_GET_LOGIN_ACCOUNT)
            {
                AllowDataProcessSetForeground();
            }

            _dataTradeEntryService.OpenStockOptionFuncMenu(startType, windowType, isNeedConfirmWindow);
        }

        private static bool IsMainTradeWindowMessage(MsgType msgType, string msg)
        {
            if (msgType != MsgType.ID_SHOW_WINDOW && msgType != MsgType.ID_SHOW_WARN_WINDOW)
                return false;
            // The message text must parse as an integer window id. For example, "abc" gives false,
            // while the numeric value of FUTURE_GET_LOGIN_ACCOUNT sent with ID_SHOW_WARN_WINDOW
            // gives true.
            return int.TryParse(msg, out var windowId) && windowId == (int)WindowType.FUTURE_GET_LOGIN_ACCOUNT;
        }

        private static void AllowDataProcessSetForeground()
        {
            var dataPid = IPCMessageDispatcher.DataAppPID;
            // A non-positive id means no data process id is available, and granting permission to
            // this same process is pointless, so both return early.
            if (dataPid <= 0 || dataPid == Environment.ProcessId) return;

            try
            {
                // A false result is only logged, and exceptions are caught and logged, so the
                // forwarded call still goes ahead even when permission could not be granted.
                if (!AllowSetForegroundWindow(dataPid))
                {
                    LogHelper.Quote.LogWarn($"AllowSetForegroundWindow failed, dataPID={dataPid}, currentPID={Environment.ProcessId}");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Quote.LogError("AllowDataProcessSetForeground error: " + ex);
            }
        }
    }
}
