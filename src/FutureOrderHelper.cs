/*
 * Connects the host window to a separate trading side through ApiController messages.
 * FlightCache.flightState decides the action in each case: prompt for login, start the trading
 * main widget through LoginFuture and StartTradeMain, or send a show-window message. Security
 * changes and data requests go out as typed messages carrying a futures order code. Replies enter
 * through ReciveFlightMsg, and the Recive* methods turn comma-separated, pipe-delimited records
 * into lists that they pass to static events. _currentFutureSecutity and PositonLineSecurityList
 * are shared state that LoginFuture reads to build the startup arguments. ReciveFlightMsg only
 * gets traffic after LoginFuture has passed it to StartTradeMain, which registers it as the
 * receive callback.
 */
using Hevo;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.Interface;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Hevo.Sdk.ModuleModel;
using Ths.Sdk;
using Flight.API;
using System.Diagnostics;
using System.Windows.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// Every member is static, so all callers and subscribers in the process share one set of
    /// events, one current security and one position list.
    /// </summary>
    public class FutureOrderHelper
    {
        
        /// <summary>
        /// OpenFutureFuncMenu raises this instead of sending a show-window message when trading is
        /// connected and the start type is StartLoginInKeyboard.
        /// </summary>
        public static event Action OnTradeToolBarVisibleChanged;

        /// <summary>
        /// ReciveFlightMsg invokes this directly with each converted message, so it has to hold a
        /// handler by the time the trading side starts replying.
        /// </summary>
        public static Action<MsgType, string> ReciveFlightMsgAction;

        /// <summary>
        /// Public face of the private _positionNotify event; RecivePosition raises it with the
        /// parsed list, which can be empty.
        /// </summary>
        public static event Action<List<FuturePosition>> PositionNotify
        {
            add
            {
                _positionNotify += value;
            }
            remove
            {
                _positionNotify -= value;
            }
        }

        /// <summary>
        /// Raised by ReciveOpenOrder with the parsed resting orders, including an empty list for
        /// blank input.
        /// </summary>
        public static event Action<List<FutureRestingOrder>> RestingNotify
        {
            add
            {
                _restingNotify += value;
            }
            remove
            {
                _restingNotify -= value;
            }
        }

        /// <summary>
        /// Raised by ReciveStopOrder, but only when FlightCache.EnableStop is on or the caller
        /// forces it.
        /// </summary>
        public static event Action<List<FutureStopOrder>> StopNotify
        {
            add
            {
                _stopNotify += value;
            }
            remove
            {
                _stopNotify -= value;
            }
        }

        /// <summary>
        /// Raised by FutureEmbedChanged with the flag it is given.
        /// </summary>
        public static event Action<bool> EmbedNotify
        {
            add
            {
                _embedNotify += value;
            }
            remove
            {
                _embedNotify -= value;
            }
        }

        /// <summary>
        /// Raised by ReciveConditionOrder with every record that has exactly 12 pipe fields.
        /// </summary>
        public static event Action<List<FuturesConditionOrder>> ConditionLoadNotify
        {
            add
            {
                _conditionLoadNotify += value;
            }
            remove
            {
                _conditionLoadNotify -= value;
            }
        }

        /// <summary>
        /// Raised by ClearAllConditionLines with a null argument; the object parameter carries no
        /// data.
        /// </summary>
        public static event Action<object> ConditionClearAllNotify
        {
            add
            {
                _conditionClearAllNotify += value;
            }
            remove
            {
                _conditionClearAllNotify -= value;
            }
        }

        /// <summary>
        /// Raised by ReciveConditionSet with one order, after all of that method's guards pass.
        /// </summary>
        public static event Action<FuturesConditionOrder> ConditionSetNotify
        {
            add
            {
                _conditionSetNotify += value;
            }
            remove
            {
                _conditionSetNotify -= value;
            }
        }

        /// <summary>
        /// Raised by ReciveConditionEraser with null, only while EnableCondition is on.
        /// </summary>
        public static event Action<object> ConditionEraserNotify
        {
            add
            {
                _conditionEraserNotify += value;
            }
            remove
            {
                _conditionEraserNotify -= value;
            }
        }

        /// <summary>
        /// Raised by CancelConditionLineStatus with null, only while EnableCondition is on.
        /// </summary>
        public static event Action<object> ConditionStatusCancelNotify
        {
            add
            {
                _conditionStatusCancelNotify += value;
            }
            remove
            {
                _conditionStatusCancelNotify -= value;
            }
        }

        /// <summary>
        /// 接收Flight消息
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="msg"></param>
        private static void ReciveFlightMsg(int msgType, string msg)
        {
            // Writes the raw number and text to an attached debugger before any conversion, so
            // malformed messages still show up there.
            Debugger.Log(0, "", "接收消息:" + msgType.ToString() + "@@@" + msg + "\r\n");
            // The int is cast to MsgType without checking that it names a defined member, so an
            // unknown number passes through as a raw enum value.
            MsgType msgType1 = (MsgType)msgType;
            ReciveFlightMsgAction.Invoke(msgType1, msg);
        }

        /// <summary>
        /// 向Flight.sdk发送消息
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="msg"></param>
        public static void SendHevoMsgAsync(MsgType msgType, string msg)
        {
            // The enum goes out as its integer value. That is the same form ReciveFlightMsg
            // receives in the other direction.
            ApiController.Instance.NotifyReciveDllMsgAsync((int)msgType, msg);
        }

        /// <summary>
        /// 启动期货交易主界面
        /// </summary>
        public static void ShowFuturewMainWindow(StartType startType = StartType.FlightStartNormal)
        {
            //未登录
            if (FlightCache.flightState == FlightState.Logined_Close)
            {
                // Logged out: LoginFuture builds startup arguments and starts the trading widget,
                // and the return skips the message branches. Logined_OPen asks for the login
                // window, and Trade_Connect asks for the trade main window. Any other state does
                // nothing.
                LoginFuture(startType);
                return;
            }
            //已登录,但交易服务未启动
            else if (FlightCache.flightState == FlightState.Logined_OPen)
                SendHevoMsgAsync(MsgType.ParentMsg_ShowWindow, ((int)WindowType.FutureLogin).ToString());
            //交易服务已经启动
            else if (FlightCache.flightState == FlightState.Trade_Connect)
                SendHevoMsgAsync(MsgType.ParentMsg_ShowWindow, ((int)WindowType.FutureTradeMain).ToString());
        }

        /// <summary>
        /// 切换账户
        /// </summary>
        public static void ShowMultiAccoutWindow()
        {
            if (FlightCache.flightState == FlightState.Logined_Close)
            {
                // This is the same logged-out path as ShowFuturewMainWindow, but with
                // FlightStartHodrsTab.
                LoginFuture(StartType.FlightStartHodrsTab);
                return;
            }
            // In every other state, including Logined_OPen, the text is a StartType value
            // (StartLoginInTrade) rather than a WindowType.
            SendHevoMsgAsync(MsgType.ParentMsg_ShowWindow, ((int)StartType.StartLoginInTrade).ToString());
        }

        /// <summary>
        /// 预警弹启动界面（无登陆提示）
        /// </summary>
        public static void WarnShowFutureWin(Security security)
        {
            // _currentFutureSecutity is recorded first, before LoginFuture reads it. This call is
            // async void and not awaited, so its messages may leave after the window message
            // below.
            SendFutureProcessStrMessage(security);
            //未登录
            if (FlightCache.flightState == FlightState.Logined_Close)
            {
                // Unlike ShowFuturewMainWindow, the connected case sends
                // ParentMsg_WarningShowWindow rather than ParentMsg_ShowWindow, and there is no
                // return because the else-if chain already ends here.
                LoginFuture(StartType.FlightStartNormal);
            }
            //已登录,但交易服务未启动
            else if (FlightCache.flightState == FlightState.Logined_OPen)
                SendHevoMsgAsync(MsgType.ParentMsg_ShowWindow, ((int)WindowType.FutureLogin).ToString());
            //交易服务已经启动
            else if (FlightCache.flightState == FlightState.Trade_Connect)
                SendHevoMsgAsync(MsgType.ParentMsg_WarningShowWindow, ((int)WindowType.FutureTradeMain).ToString());
        }

        /// <summary>
        /// 启动功能菜单
        /// </summary>
        /// <param name="startType"></param>
        /// <param name="windowType"></param>
        /// <param name="isNeedConfirmWindow"></param>
        public static void OpenFutureFuncMenu(StartType startType, WindowType windowType = WindowType.None, bool isNeedConfirmWindow = true)
        {
            //未登录
            if (FlightCache.flightState == FlightState.Logined_Close || FlightCache.flightState == FlightState.Logined_OPen)
            {
                // Both logged-out states go through OpenLogin, which may ask for confirmation
                // first; windowType plays no part on this path.
                OpenLogin(startType, "", isNeedConfirmWindow);
            }
            //已经启动
            else
            {
                if (startType == StartType.StartLoginInKeyboard)
                {
                    // StartLoginInKeyboard only raises the toolbar event. Any other start type
                    // sends windowType as text, and the default None is sent as its integer value
                    // too.
                    OnTradeToolBarVisibleChanged?.Invoke();
                }
                else
                {
                    SendHevoMsgAsync(MsgType.ParentMsg_ShowWindow, ((int)windowType).ToString());
                }

            }
        }

        /// <summary>
        /// 发送消息(会提示登录)
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="msg"></param>
        public static void SendMessageWithLogin(StartType startType, MsgType msgType, string msg)
        {
            //未登录
            if (FlightCache.flightState == FlightState.Logined_Close || FlightCache.flightState == FlightState.Logined_OPen)
            {
                // msg becomes the OtherMsg startup argument instead of being sent, and msgType is
                // dropped on this path.
                OpenLogin(startType, msg);
            }
            else
            {
                SendHevoMsgAsync(msgType, msg);
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        public static void ExitAccount(StartType startType = StartType.StartLogoutFromTrade)
        {
            // This is a modal Yes/No prompt. The choice is read from the window's Tag after
            // ShowDialog returns, not from the dialog result.
            MessageBoxControl messageBox = new MessageBoxControl("您确定要退出当前账号，更换其他账号登录吗？", message_box_button_type.Yes_No);
            HevoWindow _messageBoxWindow = new HevoWindow(false, false)
            {
                Content = messageBox,
                Width = 310,
                Height = 170,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            _messageBoxWindow.Focus();
            // TipWindow_Loaded has to be attached before ShowDialog, because ShowDialog blocks
            // until the prompt closes.
            _messageBoxWindow.Loaded += TipWindow_Loaded;
            _messageBoxWindow.Title = "提示";
            _messageBoxWindow.ShowDialog();
            var tag = _messageBoxWindow.Tag;
            // A null Tag ends the method with no action. Tag text matching neither name below also
            // falls through with no action.
            if (tag == null)
            {
                return;
            }
            // The comparison ignores case. The change-account choice restarts the trading side
            // through LoginFuture with the given start type, while the exit choice only sends
            // OnlyExit.
            if (tag.ToString().Equals("FuturesSimulatedTradeChangeAccount", StringComparison.OrdinalIgnoreCase))
            {
                LoginFuture(startType);
            }
            else if (tag.ToString().Equals("FuturesSimulatedTradeExit", StringComparison.OrdinalIgnoreCase))
            {
                SendHevoMsgAsync(MsgType.ParentMsg_SimulatedAccountChanged, ((int)TradeExitType.OnlyExit).ToString());
            }
        }

        /// <summary>
        /// 模拟交易账户登录(登录提示)
        /// </summary>
        /// <param name="startType"></param>
        public static void SimulatedTradeOpenLogin(StartType startType, string otherMessage)
        {
            // ShowDialog returning true means the OK choice; false or null skips both steps below.
            MessageBoxControl messageBox = new MessageBoxControl("您当前未登录同花顺账号，无法使用模拟交易\n是否去登录同花顺账号？", message_box_button_type.OK_Cancel);
            HevoWindow _messageBoxWindow = new HevoWindow(false, false)
            {
                Content = messageBox,
                Width = 310,
                Height = 170,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            _messageBoxWindow.Focus();
            _messageBoxWindow.Loaded += TipWindow_Loaded;
            _messageBoxWindow.Title = "提示";
            if (_messageBoxWindow.ShowDialog() == true)
            {
                // The trading side is told to enter the future login only when it is open but not
                // connected. Helpers.NotifyRestart(false) then runs in every state once the user
                // confirms.
                if (FlightCache.flightState == FlightState.Logined_OPen)
                {
                    SendHevoMsgAsync(MsgType.ParentMsg_SimulatedAccountChanged, ((int)TradeSimulatedAccountChangedType.IntoFutureLogin).ToString());
                }
                Helpers.NotifyRestart(false);
            }
            
        }

        /// <summary>
        /// This is the login gate used by OpenFutureFuncMenu and SendMessageWithLogin. res starts
        /// false, so with confirmation on, only an explicit true from ShowDialog proceeds. With
        /// isNeedConfirmWindow false, no dialog is built and the login goes ahead directly.
        /// </summary>
        public static void OpenLogin(StartType startType, string otherMsg, bool isNeedConfirmWindow = true)
        {
            bool? res = false;
            if (isNeedConfirmWindow)
            {
                string promote = "期货账户尚未登录,是否现在登录交易？";
                MessageBoxControl messageBox = new MessageBoxControl(promote, message_box_button_type.OK_Cancel);
                HevoWindow _messageBoxWindow = new HevoWindow(false, false)
                {
                    Content = messageBox,
                    Width = 310,
                    Height = 170,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                _messageBoxWindow.Focus();
                _messageBoxWindow.Loaded += TipWindow_Loaded;
                _messageBoxWindow.Title = "提示";
                res = _messageBoxWindow.ShowDialog();
            }

            if (res == true || !isNeedConfirmWindow)
            {
                // In Logined_OPen the trading side is first told to switch to the future login,
                // and LoginFuture then runs. In Logined_Close only LoginFuture runs, carrying
                // otherMsg into the startup arguments.
                if (FlightCache.flightState == FlightState.Logined_OPen)
                {
                    SendHevoMsgAsync(MsgType.ParentMsg_SimulatedAccountChanged, ((int)TradeSimulatedAccountChangedType.IntoFutureLogin).ToString());
                }
                LoginFuture(startType, otherMsg);
            }
        }

        public static void ClosePriceOrder()
        {
            // A TradeClosePriceOrderType value travels under the ParentMsg_SimulatedAccountChanged
            // message type. HandleSecurityChanged sends it ahead of each security change unless
            // the state is Logined_Close.
            SendHevoMsgAsync(MsgType.ParentMsg_SimulatedAccountChanged, ((int)TradeClosePriceOrderType.Default).ToString());
        }

        /// <summary>
        /// Hides maximize and minimize buttons on prompt windows. The cast assumes the sender is a
        /// HevoWindow.
        /// </summary>
        private static void TipWindow_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as HevoWindow).SetTitleContent("提示信息");
            var privotecWindow = sender as HevoWindow;
            // The title is shifted 5 units from the left edge. The buttons are Collapsed rather
            // than Hidden, so they also give up their space in the caption bar.
            privotecWindow.CaptionBar.Title.Margin = new Thickness(5, 0, 0, 0);
            privotecWindow.MaximizeButton.Visibility = Visibility.Collapsed;
            privotecWindow.MinimizeButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// RequestPosition adds securities here and StopPositionAndResting removes them, both
        /// relying on Security equality, so a security is held once. LoginFuture turns the list
        /// into the MainTrendCode startup argument.
        /// </summary>
        private static List<Security> PositonLineSecurityList = new List<Security>();

        /// <summary>
        /// This method is async void, so callers continue before the trading side starts. Each
        /// order-code lookup is awaited before StartTradeMain runs, so slow lookups delay startup.
        /// </summary>
        private async static void LoginFuture(StartType loginType, string msg = "")
        {
            double width = LayoutWindowManager.PrimaryWindow.Width;
            double height = LayoutWindowManager.PrimaryWindow.Height;
            // For example, a primary window of width 1280 and height 720 gives "1280,720".
            string size = width.ToString() + "," + height.ToString();
            int currentProcessId = Process.GetCurrentProcess().Id;
            string currentProcessCode = string.Empty;
            Security futSecurity = default(Security);
            // Code stays empty when the current security is barred from futures ordering.
            // Otherwise the futSecurity returned through ref is used for the lookup.
            if (!SecurityHelper.IsForbidFutOrder(_currentFutureSecutity, ref futSecurity))
            {
                currentProcessCode = await FutureHelper.GetFutOrderCode(futSecurity);
            }
            string mainTrendCode = "";
            Security itemFutSecurity = default(Security);
            // ToList iterates a snapshot, so RequestPosition or StopPositionAndResting changing
            // the list during an await does not break the loop. Barred securities are skipped.
            // Each code gets a trailing comma that is trimmed later, so codes A and B give "A,B".
            foreach (Security item in PositonLineSecurityList.ToList())
            {
                if (SecurityHelper.IsForbidFutOrder(item, ref itemFutSecurity))
                {
                    continue;
                }
                mainTrendCode += await FutureHelper.GetFutOrderCode(itemFutSecurity) + ",";
            }
            //启动交易界面
            string lastTheme = ResourcesManager.Current.ThemeName;
            // These are eleven key=value arguments that StartTradeMain joins with "|".
            // ReciveFlightMsg is passed as the callback for replies from the trading side.
            StartTradeMain(new string[]{
                "Command=Normal",
                "Code=" + currentProcessCode,
                "LoginType=" + ((int)loginType).ToString(),
                "ParentSize=" + size,
                "MainTrendCode=" + mainTrendCode.TrimEnd(','),
                "OtherMsg=" + msg,
                "ParentProcessId=" + currentProcessId.ToString(),
                "UserID=" + NewProtocol.CurrentToken.UserId,
                "UserName=" + NewProtocol.UserName,
                "LastTheme=" + lastTheme,
                "UserAccount=" + NewProtocol.CurrentToken.Info.Account
            }, ReciveFlightMsg);
        }

        /// <summary>
        /// Order matters: Init with the arguments first, then register the callback that receives
        /// messages from the trading side, then create the main widget, and only then send
        /// StartParentMsg, so replies produced during startup reach SendPrivotecMsg.
        /// </summary>
        public static void StartTradeMain(string[] args, Action<int, string> SendPrivotecMsg)
        {
            ApiController.Instance.Init(args, ProductType.Future);
            ApiController.Instance.ReceiveDllMsgAction = SendPrivotecMsg;
            // For example, args {"Command=Normal","Code=X"} give the start message
            // "Command=Normal|Code=X".
            string startMsg = string.Join("|", args);
            // The created widget is not kept here; GetFlightTradeWidget asks the same factory for
            // the same key.
            ModuleHost.CreatTradeWidget(TradeWidgetKeys.TradeMainWidget);
            ApiController.Instance.NotifyReciveDllMsgAsync((int)MsgType.StartParentMsg, startMsg);
        }

        // 请求持仓
        public static async void RequestPosition(Security security)
        {
            // The security is registered even when no request is sent below, so a later
            // LoginFuture still includes it in MainTrendCode.
            if (!PositonLineSecurityList.Contains(security))
            {
                PositonLineSecurityList.Add(security);
            }
            // A request goes out only when trading is connected, the security is valid and it is
            // allowed for futures orders.
            if (Security.IsNullOrBad(security) || FlightCache.flightState != FlightState.Trade_Connect)
            {
                return;
            }
            Security futSecurity = default(Security);
            if (SecurityHelper.IsForbidFutOrder(security, ref futSecurity))
            {
                return;
            }
            string futOrCode = await FutureHelper.GetFutOrderCode(futSecurity);
            FutureOrderHelper.SendHevoMsgAsync(MsgType.ParentEmbedMsg_RequestPositionS, futOrCode);
        }

        public static async void StopPositionAndResting(Security security)
        {
            // Removal happens before the guards, so LoginFuture stops including this security even
            // while disconnected.
            if (PositonLineSecurityList.Contains(security))
            {
                PositonLineSecurityList.Remove(security);
            }
            if (Security.IsNullOrBad(security) || FlightCache.flightState != FlightState.Trade_Connect)
            {
                return;
            }
            Security futSecurity = default(Security);
            if (SecurityHelper.IsForbidFutOrder(security, ref futSecurity))
            {
                return;
            }
            string futOrCode = await FutureHelper.GetFutOrderCode(futSecurity);
            // Removal reuses the position request type with a "remove_" prefix, so code X is sent
            // as "remove_X".
            SendHevoMsgAsync(MsgType.ParentEmbedMsg_RequestPositionS, "remove_" + futOrCode);
        }

        public async static void SendFutureProcessStrMessage(Security security, KeyboardElfResultCastArgs _args = null)
        {
            // The security is recorded before the login check, so a later LoginFuture uses it even
            // when nothing is sent now.
            _currentFutureSecutity = security;
            if (FlightCache.flightState == FlightState.Logined_Close)
            {
                return;
            }
            // HandleSecurityChanged is async void and not awaited. It sends its own close-price
            // and security-changed messages separately from the SetSecurityCode message below,
            // even when the checks below return early.
            HandleSecurityChanged(security);
            // 转逐笔直接跳出
            Security futSecurity = default(Security);
            if (SecurityHelper.IsForbidFutOrder(security, ref futSecurity))
            {
                return;
            }
            // 判断是否是期权，转期货期权弹
            if (_args != null && _args.extra_params != null && _args.extra_params.ContainsKey(FlightCache.Flight))
            {
                // This return happens when the keyboard result's extra_params contains the
                // FlightCache.Flight key. A null _args or null extra_params goes on to send the
                // code.
                return;
            }
            string futOrCode = await FutureHelper.GetFutOrderCode(futSecurity);
            SendHevoMsgAsync(MsgType.ParentMsg_SetSecurityCode, futOrCode);
        }

        public static void RecivePosition(string positions)
        {
            // Each comma-separated record has seven pipe fields: code|volume|side|cost|floating
            // profit|simulated flag|settlement flag. For example, "X|2|L|3500.5|120|True|False"
            // gives Volumn 2, Cost 3500.5, ProfitFloat 120, IsMoNi true and UseSettlementPrice
            // false.
            List<FuturePosition> futurePositions = new List<FuturePosition>();
            if (!string.IsNullOrWhiteSpace(positions))
            {
                string[] ppstrs = positions.Split(',');
                foreach (string str in ppstrs)
                {
                    if (string.IsNullOrWhiteSpace(str))
                    {
                        continue;
                    }
                    string[] strings = str.Split('|');
                    // A record with any other field count is dropped without notice. An unparsable
                    // number ends up as 0, because TryParse sets its out value to 0 on failure.
                    if (strings.Length == 7)
                    {
                        FuturePosition position = new FuturePosition();
                        position.Code = strings[0];
                        double volumn = 0;
                        double.TryParse(strings[1], out volumn);
                        position.Volumn = volumn;
                        position.PosSide = strings[2];
                        double cost = 0;
                        double.TryParse(strings[3], out cost);
                        position.Cost = cost;
                        double profitfloat = 0;
                        double.TryParse(strings[4], out profitfloat);
                        position.ProfitFloat = profitfloat;
                        // The flags match only the exact text "True", so "true" or "1" give false.
                        position.IsMoNi = strings[5].Equals("True");
                        position.UseSettlementPrice = strings[6].Equals("True");
                        futurePositions.Add(position);
                    }
                }
            }
            // The event is raised even for null, blank or fully malformed input, in which case the
            // list is empty.
            _positionNotify?.Invoke(futurePositions);
        }

        // 请求挂单
        public static async void RequestOpenOrder(Security security)
        {
            if (Security.IsNullOrBad(security) || FlightCache.flightState != FlightState.Trade_Connect)
            {
                return;
            }
            Security futSecurity = default(Security);
            if (SecurityHelper.IsForbidFutOrder(security, ref futSecurity))
            {
                return;
            }
            string futOrCode = await FutureHelper.GetFutOrderCode(futSecurity);
            SendHevoMsgAsync(MsgType.ParentEmbedMsg_OpenOrderS, futOrCode);
        }

        public static void ReciveOpenOrder(string openOrder)
        {
            // Each record has six pipe fields: code|volume|direction|side|price|simulated flag.
            // Volume stays as text and only price is parsed. Whitespace-only input passes
            // IsNullOrEmpty, but every piece is then skipped, so the list is still empty.
            List<FutureRestingOrder> restingOrders = new List<FutureRestingOrder>();
            if (!string.IsNullOrEmpty(openOrder))
            {
                string[] ppstrs = openOrder.Split(',');
                foreach (string str in ppstrs)
                {
                    if (string.IsNullOrWhiteSpace(str))
                    {
                        continue;
                    }
                    string[] strings = str.Split('|');
                    if (strings.Length == 6)
                    {
                        FutureRestingOrder futureRestingOrder = new FutureRestingOrder();
                        futureRestingOrder.Code = strings[0];
                        futureRestingOrder.Volumn = strings[1];
                        futureRestingOrder.Direction = strings[2];
                        futureRestingOrder.PosSide = strings[3];
                        double price = 0;
                        double.TryParse(strings[4], out price);
                        futureRestingOrder.Price = price;
                        futureRestingOrder.IsMoNi = strings[5].Equals("True");
                        restingOrders.Add(futureRestingOrder);
                    }
                }
            }
            _restingNotify?.Invoke(restingOrders);
        }

        // 请求止损单
        public static async void RequestStopOrder(Security security)
        {
            // The EnableStop switch is checked before anything else, so with stops off nothing is
            // sent whatever the connection state.
            if (!FlightCache.EnableStop)
            {
                return;
            }
            if (Security.IsNullOrBad(security) || FlightCache.flightState != FlightState.Trade_Connect)
            {
                return;
            }
            Security futSecurity = default(Security);
            if (SecurityHelper.IsForbidFutOrder(security, ref futSecurity))
            {
                return;
            }
            string futOrCode = await FutureHelper.GetFutOrderCode(futSecurity);
            SendHevoMsgAsync(MsgType.ParentEmbedMsg_StopLossConditionOrderS, futOrCode);
        }

        public static void ReciveStopOrder(string stopOrder, bool foreceExe = false)
        {
            // foreceExe bypasses the EnableStop switch. With neither set, no event is raised at
            // all, unlike RecivePosition.
            if (FlightCache.EnableStop || foreceExe)
            {
                List<FutureStopOrder> stopOrders = new List<FutureStopOrder>();
                if (!string.IsNullOrEmpty(stopOrder))
                {
                    string[] ppstrs = stopOrder.Split(',');
                    foreach (string str in ppstrs)
                    {
                        if (string.IsNullOrWhiteSpace(str))
                        {
                            continue;
                        }
                        FutureStopOrder futureStopOrder = new FutureStopOrder();
                        // Each non-blank record is handed whole to FutureStopOrder.Init; this
                        // method makes no field-count check.
                        futureStopOrder.Init(str);
                        stopOrders.Add(futureStopOrder);
                    }
                }
                _stopNotify?.Invoke(stopOrders);
            }            
        }

        // 请求条件单
        public static async void RequestConditionOrder(Security security)
        {
            if (!FlightCache.EnableCondition)
            {
                return;
            }
            if (Security.IsNullOrBad(security) || FlightCache.flightState != FlightState.Trade_Connect)
            {
                return;
            }
            Security futSecurity = default(Security);
            if (SecurityHelper.IsForbidFutOrder(security, ref futSecurity))
            {
                return;
            }
            string futOrCode = await FutureHelper.GetFutOrderCode(futSecurity);
            // Condition orders use a ParentMsg_ type, where positions, resting orders and stop
            // orders use ParentEmbedMsg_ types.
            SendHevoMsgAsync(MsgType.ParentMsg_FuturesTradeConditionOrder, futOrCode);
        }

        /// <summary>
        /// 条件单设置
        /// </summary>
        public static void ReciveConditionSet(string conditionOrders)
        {
            // The guards run in order: feature switch, blank text or not connected, the literal
            // "CLEAR", then the field count. Any failed guard returns without raising the event.
            if (!FlightCache.EnableCondition) return;
            if (string.IsNullOrWhiteSpace(conditionOrders) || FlightCache.flightState != FlightState.Trade_Connect)
                return;
            if (conditionOrders.Equals("CLEAR"))
                return;
            // A record with eleven "|" separators splits into 12 parts and passes; any other count
            // is rejected.
            if (conditionOrders.Split('|').Count() != 12)
            {
                return;
            }
            FuturesConditionOrder order = new FuturesConditionOrder();
            order.Init(conditionOrders);
            _conditionSetNotify?.Invoke(order);
        }

        public static void ReciveConditionOrder(string conditionOrders, bool foreceClear = false)
        {
            if (!FlightCache.EnableCondition) return;
            if (FlightCache.flightState != FlightState.Trade_Connect)
                return;
            List<FuturesConditionOrder> conditionOrdersList = new List<FuturesConditionOrder>();
            if (!string.IsNullOrWhiteSpace(conditionOrders))
            {
                // RemoveEmptyEntries drops the pieces left by doubled or trailing commas, so
                // "r1,,r2," gives two records. Pieces without exactly 12 pipe fields are skipped.
                string[] ppstrs = conditionOrders.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string str in ppstrs)
                {
                    if (str.Split('|').Count() != 12)
                    {
                        continue;
                    }
                    FuturesConditionOrder order = new FuturesConditionOrder();
                    order.Init(str);
                    conditionOrdersList.Add(order);
                }
            }
            // While the feature is on and trading is connected, the event fires even for blank
            // input, carrying an empty list.
            _conditionLoadNotify?.Invoke(conditionOrdersList);
        }

        #region trade部分

        public static void ReciveConditionEraser()
        {
            if (!FlightCache.EnableCondition) return;
            // null is passed because subscribers take object and the event carries no data.
            _conditionEraserNotify?.Invoke(null);
        }

        public static void ClearAllConditionLines()
        {
            // Unlike the eraser and status-cancel calls, this one ignores EnableCondition, so
            // lines are cleared even with conditions switched off.
            _conditionClearAllNotify?.Invoke(null);
        }

        public static void CancelConditionLineStatus()
        {
            if (!FlightCache.EnableCondition) return;
            _conditionStatusCancelNotify?.Invoke(null);
        }

        #endregion

        public static UserControl GetFlightTradeWidget()
        {
            // The as cast gives null when the factory returns something that is not a UserControl.
            var flight = ModuleHost.CreatTradeWidget(TradeWidgetKeys.TradeMainWidget) as UserControl;
            return flight;
        }

        /// <summary>
        /// Holds the last security given to SendFutureProcessStrMessage or HandleSecurityChanged,
        /// starting as Security.BadSecurity. LoginFuture reads it for the Code startup argument.
        /// </summary>
        private static Security _currentFutureSecutity = Security.BadSecurity;

        /// <summary>
        /// These are backing delegates for the public events. Every raise uses ?., so raising one
        /// with no subscribers does nothing.
        /// </summary>
        private static event Action<List<FuturePosition>> _positionNotify;
        private static event Action<List<FutureRestingOrder>> _restingNotify;
        private static event Action<List<FutureStopOrder>> _stopNotify;
        private static event Action<List<FuturesConditionOrder>> _conditionLoadNotify;
        private static event Action<object> _conditionClearAllNotify;
        private static event Action<bool> _embedNotify;
        private static event Action<FuturesConditionOrder> _conditionSetNotify;
        private static event Action<object> _conditionEraserNotify;
        private static event Action<object> _conditionStatusCancelNotify;

        public static void FutureEmbedChanged(bool embed)
        {
            _embedNotify?.Invoke(embed);
        }

        public static async void HandleSecurityChanged(Security security)
        {
            _currentFutureSecutity = security;
            if (FlightCache.flightState == FlightState.Logined_Close) return;

            // ClosePriceOrder is sent synchronously before the await, so it leaves ahead of the
            // security-changed message.
            ClosePriceOrder();
            Security futSecurity = default(Security);
            // The return value is ignored, so unlike the request methods, a barred security still
            // has the futSecurity it returns looked up and sent.
            SecurityHelper.IsForbidFutOrder(security, ref futSecurity);
            string futOrCode = await FutureHelper.GetFutOrderCode(futSecurity);
            SendHevoMsgAsync(MsgType.ParentEmbedMsg_SecurityChanged, futOrCode);
        }

        public static void HandleTradeLockChanged(string isOpen)
        {
            // isOpen is forwarded as the text it is given, without conversion or checking.
            SendHevoMsgAsync(MsgType.ParentEmbedMsg_TradeLock, isOpen);
        }

        public static UserControl GetTradeToolBar()
        {
            var flight = ModuleHost.CreatTradeWidget(TradeWidgetKeys.TradeToolBar) as UserControl;
            return flight;
        }

        public static UserControl GetTradeKeyboardOrder()
        {
            // Like the toolbar and main widget getters, this asks ModuleHost for a widget by key
            // and returns null if the result is not a UserControl.
            var keyboardOrder = ModuleHost.CreatTradeWidget(TradeWidgetKeys.KeyboardOrder) as UserControl;
            return keyboardOrder;
        }

        public static void ProcessTradeConnected()
        {
            // Both reconnect handlers forward to ReConnect.Process: the first argument is true
            // here and false in ProcessTradeDisConnected, and the second is false in both.
            ReConnect.Process(true, false);
        }

        public static void ProcessTradeDisConnected()
        {
            ReConnect.Process(false, false);
        }

    }
}
