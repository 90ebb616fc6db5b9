/*
 * Keeps one reconnect window that shows the two quote line states and the trade connection state.
 * Trade state changes reset the stored trade flag and update the window only if it is open. Quote
 * changes show or update the window unless isManualyClose is set and the user is not an inner
 * user. The window is created on first need, slides in from the right, and is forgotten when it
 * closes, so the next event creates a new one.
 */
using Hevo.Core;
using Hevo.Sdk;
using Hevo.Util;
using System;
using Flight.API;

using System.Windows;

using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Media;
using System.Xml.Serialization;
using Hevo.Sdk.FuturePro;
using Hevo.Common;

namespace Product.FuturePro
{
    public class ReConnect
    {

        //第一个状态是,行情（主行情，备用行情）状态
        //第二个状态是,交易连接状态

        //当前的成功的状态
        // 如果为null，则状态超时
        static ReConnectWindow connectWindow = null;
        static readonly object objLock = new object();
        /// <summary>
        /// True only after a successful login, null otherwise; the static constructor seeds it from
        /// the cached flight state.
        /// </summary>
        static bool? currentTradeConnected = null;


        public static bool isManualyClose = false;

        static ReConnect()
        {
            Reset(FlightCache.flightState);
        }

        static void Reset(FlightState state)
        {
            //已登录的成功状态下
            if (state == FlightState.LoginSucceeded)
            {
                currentTradeConnected = true;
            }
            else
            {
                currentTradeConnected = null;
            }

        }

        /// <summary>
        /// 交易发生状态改变
        /// </summary>
        /// <param name="state"></param>
        public static void ChangeTradeState(FlightState state)
        {
            Reset(state);
            // Without an open window, a trade change only updates the stored flag.
            if (connectWindow != null)
            {
                Process(currentTradeConnected);
            }
        }

        /// <summary>
        /// 行情发生状态改变即触发
        /// </summary>
        public static void QuoteProcess()
        {
            // Quote events pass the stored trade flag so the window reflects the latest trade
            // state.
            Process(currentTradeConnected, true);
        }

        /// <summary>
        /// 发生时，进行判断交易、行情的连接状态
        /// </summary>
        public static void Process(bool? tradeConnected, bool isQuote = false)
        {
            //只处理改变的
            currentTradeConnected = tradeConnected == currentTradeConnected ? currentTradeConnected : tradeConnected;

            if (isManualyClose && isQuote && !InnerUser.IsInner())
            {
                return;
            }
            if (connectWindow == null)
            {
                connectWindow = new ReConnectWindow(DataCenter.Current.IsM_hqViceOnlined, tradeConnected, DataCenter.Current.IsM_hqMainOnlined);
                connectWindow.Closed += ConnectWindow_Closed;

                //从右往左滑动显示
                connectWindow.MoveFromRightToLeft();
            }
            else
            {
                connectWindow.SetConnect(DataCenter.Current.IsM_hqViceOnlined, tradeConnected, DataCenter.Current.IsM_hqMainOnlined);
            }
        }

        private static void ConnectWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the reference makes the next Process call create a fresh window.
            connectWindow = null;
        }
    }
}
