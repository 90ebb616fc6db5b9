/*
 * Connects the quote client with the futures trading side through one shared instance.
 * InitLocalDllCallback attaches all handlers. Commands from the client on
 * ConsoleEvents.FutureHelper either attach or detach caller callbacks on FutureOrderHelper
 * notification events, or go on as trade messages. Flight messages from the trade side go through
 * OnReceiveFlightMsg, which handles a few at once on the UI dispatcher and queues the rest to
 * HandleFlightMsg. Hotkeys, pressed in the client or relayed as messages, open windows through the
 * FuturesTradeOpened event and log a usage action, and HandleFlightMsg keeps trade state and
 * account flags in FlightCache.
 */
using Ths.Sdk;
using System.Security.Cryptography;
using System;
using Flight.API;
using System.Windows;
using Hevo.Sdk;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Hevo.Common;
using System.Linq;
using Hevo.Interface;
using Hevo.Core;
using Hevo.Cbas;


namespace Product.FuturePro
{
    /// <summary>
    /// 行情与交易的消息对接
    /// </summary>
    public class QuoteTradeMessageCenter : IDisposable
    {
        /// <summary>
        /// Guards only the first creation of _instance; nothing else in the class locks on it.
        /// </summary>
        private static object lockObj = new object();

        /// <summary>
        /// Created lazily by Instance and never reset, so Dispose does not clear it and later reads
        /// of Instance return the same object.
        /// </summary>
        private static QuoteTradeMessageCenter _instance = null;

        /// <summary>
        /// 单例模式
        /// </summary>
        public static QuoteTradeMessageCenter Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check under
                // the lock keeps two threads that both saw null from each building an instance.
                if (_instance == null)
                {
                    lock (lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new QuoteTradeMessageCenter();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private QuoteTradeMessageCenter()
        {

        }

        /// <summary>
        /// 初始化消息对接
        /// </summary>
        public void InitLocalDllCallback()
        {
            // InitLocalDllCallback attaches handlers without detaching earlier ones, so calling it twice makes
            // every command and message run twice. Dispose only removes the FutureHelper handler.
            ConsoleEvents.FutureHelper += Future_Command_binding_Executed;
            // Messages pushed back from the trade side arrive with a type and a raw string
            // payload; OnReceiveFlightMsg decides which of them run through the UI dispatcher and
            // how.
            FutureOrderHelper.ReciveFlightMsgAction += OnReceiveFlightMsg;
            // The event argument is turned back into a StartType by its string name, so any value
            // whose ToString names a StartType member works; an unmatched name does nothing.
            ConsoleEvents.FuturesTradeOpened += ((e) =>
            {
                StartType type;
                if(Enum.TryParse(e.ToString(),out type))
                {
                    // Only the order window goes to the main window; margin center, bank transfer
                    // and account each map to their own window type, and every other parsed type,
                    // for example ToolBar from the toolbar hotkey, falls through to
                    // WindowType.FutureSelf with the type passed along.
                    if(type == StartType.FutureOrderWin)
                        FutureOrderHelper.ShowFuturewMainWindow(StartType.FutureOrderWin);
                    else if(type == StartType.MarginCenter)
                        FutureOrderHelper.OpenFutureFuncMenu(type, WindowType.FutureMarginCenter, true);
                    else if(type == StartType.Trasform)
                        FutureOrderHelper.OpenFutureFuncMenu(type, WindowType.FutureTransform, true);
                    else if(type == StartType.AccountWin)
                        FutureOrderHelper.OpenFutureFuncMenu(type, WindowType.FutureAccount, true);
                    else
                        FutureOrderHelper.OpenFutureFuncMenu(type, WindowType.FutureSelf, true);
                }
            });
            // Forwards the requested start type straight to the main window with no mapping,
            // unlike the FuturesTradeOpened handler above.
            ConsoleEvents.ShowFuturesMainWindow += ((startType) =>{
                FutureOrderHelper.ShowFuturewMainWindow(startType);
            });
        }

        /// <summary>
        /// 客户端-期货本地快捷键
        /// </summary>
        /// <param name="cutType">快捷键勾子enum类型</param>
        public void HandleFuturesTradeShortCutFromQuote(HotkeyEnum cutType)
        {
            // Each hotkey opens its window through the FuturesTradeOpened event handled in Init,
            // then records a usage event with its own action id and labels. Any other key goes to
            // the trade side as a hot-key action.
            if (cutType == HotkeyEnum.OpenFutureTradeWindow)
            {
                // Raising the event instead of calling FutureOrderHelper directly sends the
                // request through whatever handler is attached, such as the mapping in
                // InitLocalDllCallback, so the window opens only if a handler is attached.
                ConsoleEvents.InvokeFuturesTradeOpened(StartType.FutureOrderWin);
                // The trailing strings are labels for the logged action; the numeric action id
                // differs per hotkey, here 25097 for the main order window.
                CbasControl.SendActionAnywhere(25097, "Product.FutureTrade", CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Common, null, "期货交易主界面", "菜单", "行情标题栏");
            }
            else if (cutType == HotkeyEnum.OpenFutureToolbarOff)
            {
                ConsoleEvents.InvokeFuturesTradeOpened(StartType.ToolBar);
                CbasControl.SendActionAnywhere(25104, "Product.FutureTrade", CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Common, null, "下单工具条", "菜单", "行情标题栏");
            }
            else if (cutType == HotkeyEnum.OpenFutureAccountSetting)
            {
                ConsoleEvents.InvokeFuturesTradeOpened(StartType.AccountWin);
                CbasControl.SendActionAnywhere(25105, "Product.FutureTrade", CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Common, null, "账户查询与密码修改", "菜单", "行情标题栏");
            }
            else if (cutType == HotkeyEnum.OpenFutureMarginCenter)
            {
                ConsoleEvents.InvokeFuturesTradeOpened(StartType.MarginCenter);
                CbasControl.SendActionAnywhere(25106, "Product.FutureTrade", CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Common, null, "保证金监控中心", "菜单", "行情标题栏");
            }
            else if (cutType == HotkeyEnum.OpenFutureBankTransfer)
            {
                ConsoleEvents.InvokeFuturesTradeOpened(StartType.Trasform);
                CbasControl.SendActionAnywhere(25107, "Product.FutureTrade", CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Common, null, "银期转账", "菜单", "行情标题栏");
            }
            else
            {
                // Unlisted hotkeys are sent with their enum name as the payload, so the receiving
                // side must know HotkeyEnum member names.
                FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, cutType.ToString());
            };
        }

#region -----客户端 消息命令处理---------------------------------
        /// <summary>
        /// Subscribe and UnSubcribe commands attach or detach the caller's EventAction on the
        /// matching FutureOrderHelper event; Message commands check MessageArg and forward a
        /// request or message to the trade side. Being async void, the raiser does not wait for the
        /// awaited order-code lookups, and an exception after an await goes to the synchronization
        /// context rather than back to the raiser.
        /// </summary>
        private async void Future_Command_binding_Executed(FutureHelperCommandArg arg)
        {
            if (arg == null)
                return;
            if (arg.CommandType == FutureCommandType.Subcribe || arg.CommandType == FutureCommandType.UnSubcribe)
            {
                if (arg.EventAction == null)
                    return;
                // One Action<object> serves every event type; where an event wants a specific list
                // or order type the delegate is cast, which is accepted because Action<T> is
                // contravariant.
                Action<object> ac = arg.EventAction;
                // Removal with -= only takes off a delegate equal to one added, so an unsubscribe
                // must pass the same method on the same target it subscribed with.
                bool isSubcribe = arg.CommandType == FutureCommandType.Subcribe;
                switch (arg.EventType)
                {
                    case EventTypes.PositionNotify:
                        if (isSubcribe)
                            FutureOrderHelper.PositionNotify += ac;
                        else
                            FutureOrderHelper.PositionNotify -= ac;
                        break;

                    case EventTypes.RestingNotify:
                        if (isSubcribe)
                            FutureOrderHelper.RestingNotify += (Action<List<FutureRestingOrder>>)ac;
                        else
                            FutureOrderHelper.RestingNotify -= (Action<List<FutureRestingOrder>>)ac;
                        break;

                    case EventTypes.StopNotify:
                        if (isSubcribe)
                            FutureOrderHelper.StopNotify += (Action<List<FutureStopOrder>>)ac;
                        else
                            FutureOrderHelper.StopNotify -= (Action<List<FutureStopOrder>>)ac;
                        break;

                    case EventTypes.ConditionLoadMessage:
                        if (isSubcribe)
                            FutureOrderHelper.ConditionLoadNotify += (Action<List<FuturesConditionOrder>>)ac;
                        else
                            FutureOrderHelper.ConditionLoadNotify -= (Action<List<FuturesConditionOrder>>)ac;
                        break;

                    case EventTypes.ConditionClearAll:
                        if (isSubcribe)
                            FutureOrderHelper.ConditionClearAllNotify += ac;
                        else
                            FutureOrderHelper.ConditionClearAllNotify -= ac;
                        break;

                    case EventTypes.ConditionSetTriggered:
                        if (isSubcribe)
                            FutureOrderHelper.ConditionSetNotify += (Action<FuturesConditionOrder>)ac;
                        else
                            FutureOrderHelper.ConditionSetNotify -= (Action<FuturesConditionOrder>)ac;
                        break;

                    case EventTypes.ConditionLoadCanceled:
                        if (isSubcribe)
                            FutureOrderHelper.ConditionEraserNotify += ac;
                        else
                            FutureOrderHelper.ConditionEraserNotify -= ac;
                        break;

                    case EventTypes.ConditionStatusCancel:
                        if (isSubcribe)
                            FutureOrderHelper.ConditionStatusCancelNotify += ac;
                        else
                            FutureOrderHelper.ConditionStatusCancelNotify -= ac;
                        break;
                }
                // Subscription commands stop here whatever their event type; an EventTypes value
                // not listed above changes nothing.
                return;
            }

            // Anything that is neither a subscription nor a Message command is dropped.
            if (arg.CommandType != FutureCommandType.Message)
                return;
            switch (arg.MessageType)
            {
                case CommandMessageType.SetFutureEN:
                    // Arguments are checked for shape before use: these cases need exactly one
                    // string, and a null array, a wrong count or a non-string element makes the
                    // case break silently without sending anything.
                    if (arg.MessageArg == null || arg.MessageArg.Length != 1 || !(arg.MessageArg[0] is string))
                        break;
                    FutureOrderHelper.SendMessageWithLogin(StartType.QuoteToFuture, MsgType.SetFutEnum, arg.MessageArg[0].ToString());
                    break;

                case CommandMessageType.ClosePriceWindow:
                    FutureOrderHelper.ClosePriceOrder();
                    break;

                case CommandMessageType.RequestPosition:
                    // Two-string cases build a Security from the two elements in order; any other
                    // shape is ignored just like the one-string cases.
                    if (arg.MessageArg == null || arg.MessageArg.Length != 2 || (!(arg.MessageArg[0] is string) || !(arg.MessageArg[1] is string)))
                        break;
                    FutureOrderHelper.RequestPosition(new Security(arg.MessageArg[0].ToString(), arg.MessageArg[1].ToString()));
                    break;

                case CommandMessageType.RequestStopInfo:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 2 || (!(arg.MessageArg[0] is string) || !(arg.MessageArg[1] is string)))
                        break;
                    FutureOrderHelper.StopPositionAndResting(new Security(arg.MessageArg[0].ToString(), arg.MessageArg[1].ToString()));
                    break;

                case CommandMessageType.RequestReverseInfo:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 2 || (!(arg.MessageArg[0] is string) || !(arg.MessageArg[1] is string)))
                        break;
                    FutureOrderHelper.RequestOpenOrder(new Security(arg.MessageArg[0].ToString(), arg.MessageArg[1].ToString()));
                    break;

                case CommandMessageType.ShowFutureOrderWindow:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 2 || (!(arg.MessageArg[0] is string) || !(arg.MessageArg[1] is string)))
                        break;
                    FutureOrderHelper.WarnShowFutureWin(new Security(arg.MessageArg[0].ToString(), arg.MessageArg[1].ToString()));
                    break;

                case CommandMessageType.ShowForceCloseWindow:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 2 || (!(arg.MessageArg[0] is string) || !(arg.MessageArg[1] is string)))
                        break;
                    // The order code is looked up first so the force-close message carries that
                    // code rather than the two raw strings; the method returns to its raiser at
                    // this await and sends later.
                    string orderCode2 = await FutureHelper.GetFutOrderCode(new Security(arg.MessageArg[0].ToString(), arg.MessageArg[1].ToString()));
                    FutureOrderHelper.SendMessageWithLogin(StartType.FutureForceClose, MsgType.ForceCloseWin, orderCode2);
                    break;

                case CommandMessageType.ShowShortengCloseWindow:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 2 || (!(arg.MessageArg[0] is string) || !(arg.MessageArg[1] is string)))
                        break;
                    // Same lookup-then-send path as force close, aimed at the shorteng window with
                    // its own StartType and MsgType.
                    string orderCode = await FutureHelper.GetFutOrderCode(new Security(arg.MessageArg[0].ToString(), arg.MessageArg[1].ToString()));
                    FutureOrderHelper.SendMessageWithLogin(StartType.FutureShortengWin, MsgType.ShortengWin, orderCode);
                    break;

                case CommandMessageType.RequestConditionInfo:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 2 || (!(arg.MessageArg[0] is string) || !(arg.MessageArg[1] is string)))
                        break;
                    FutureOrderHelper.RequestConditionOrder(new Security(arg.MessageArg[0].ToString(), arg.MessageArg[1].ToString()));
                    break;

                case CommandMessageType.ConditionChangedLine:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 1 || !(arg.MessageArg[0] is string))
                        break;
                    FutureOrderHelper.SendMessageWithLogin(StartType.FutureSetConditionWin, MsgType.UpdateConditionLine, arg.MessageArg[0].ToString());
                    break;

                case CommandMessageType.ConditionMoveLine:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 1 || !(arg.MessageArg[0] is string))
                        break;
                    // The payload is relayed unchanged; the trade side acts on the MsgType chosen
                    // here, so each CommandMessageType is paired with a MsgType whose name need
                    // not match it.
                    FutureOrderHelper.SendMessageWithLogin(StartType.FutureSetConditionWin, MsgType.FutConditionStatusCancel, arg.MessageArg[0].ToString());
                    break;

                case CommandMessageType.FuturesPriceNotify:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 1 || !(arg.MessageArg[0] is string))
                        break;
                    // Price notices and the block and unblock pair go through SendHevoMsgAsync
                    // with no StartType, unlike the SendMessageWithLogin cases above.
                    FutureOrderHelper.SendHevoMsgAsync(MsgType.FutPriceNotf, arg.MessageArg[0].ToString());
                    break;

                case CommandMessageType.FuturesPriceNotifyLine:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 1 || !(arg.MessageArg[0] is string))
                        break;
                    FutureOrderHelper.SendHevoMsgAsync(MsgType.ConditionStatusCancel, arg.MessageArg[0].ToString());
                    break;

                case CommandMessageType.BlockCondition:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 1 || !(arg.MessageArg[0] is string))
                        break;
                    FutureOrderHelper.SendHevoMsgAsync(MsgType.FutConditionPriceNotice, arg.MessageArg[0].ToString());
                    break;

                case CommandMessageType.UnBlockCondition:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 1 || !(arg.MessageArg[0] is string))
                        break;
                    FutureOrderHelper.SendHevoMsgAsync(MsgType.FutConditionPriceCancelNotice, arg.MessageArg[0].ToString());
                    break;

                case CommandMessageType.RequestStopOrder:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 2 || (!(arg.MessageArg[0] is string) || !(arg.MessageArg[1] is string)))
                        break;
                    FutureOrderHelper.RequestStopOrder(new Security(arg.MessageArg[0].ToString(), arg.MessageArg[1].ToString()));
                    break;

                case CommandMessageType.SetTradeLock:
                    if (arg.MessageArg == null || arg.MessageArg.Length != 1 || !(arg.MessageArg[0] is string))
                        break;
                    // The trade-lock value is passed on as the raw string; any parsing of it
                    // happens in FutureOrderHelper.
                    FutureOrderHelper.HandleTradeLockChanged(arg.MessageArg[0].ToString());
                    break;

                case CommandMessageType.CheckTraderVersion:
                    // Version check and update take no arguments, so MessageArg is not inspected
                    // and a null payload is sent.
                    FutureOrderHelper.SendMessageWithLogin(StartType.VersionCheck, MsgType.CheckFutVersion, null);
                    break;

                case CommandMessageType.UpdateTraderSoftNow:
                    FutureOrderHelper.SendMessageWithLogin(StartType.VersionUpdate, MsgType.UpdateFutVersion, null);
                    break;
            }
        }

        /// <summary>
        /// 消息接收
        /// </summary>
        /// <param name="msgType">消息类型</param>
        /// <param name="msg">消息内容</param>
        private void OnReceiveFlightMsg(MsgType msgType, string msg)
        {
            //显示推送的消息通知标签
            if (msgType == MsgType.ShowNotifyNotAutoHide)
            {
                // Invoke blocks the calling thread until the primary window is activated; the
                // message text is not used.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    LayoutWindowManager.PrimaryWindow.Activate();
                });
                return;
            }
            if(msgType.Equals(MsgType.SimulatedAccount))
            {
                int num;
                // A failed parse leaves num at 0, so only a payload of exactly 99 marks the
                // account simulated; other values leave the flag as it was, and HandleFlightMsg
                // clears it again on FlightReady.
                int.TryParse(msg, out num);
                if(num.Equals(99))
                {
                    Hevo.Sdk.FuturePro.FlightCache.IsSimulatedAccount = true;
                }
                return;
            }
            if(msgType.Equals(MsgType.CBASAction))
            {
                // The payload is '&'-separated: action id, key name, mouse name, burying value as
                // an integer, then label strings. For example 25097&Ctrl&click&0&a&b gives id
                // 25097, a Ctrl key input, LeftButtonDown, the CbasBurying with value 0, and
                // arr.sub called with 4 and 2 for the two labels.
                var arr = msg.Split('&');
                CbasControl.SendActionAnywhere(Convert.ToInt32(arr[0]),"Product.FutureTrade",getKeyInputObject(arr[1]),getMouseInputObject(arr[2]),(CbasBurying)Convert.ToInt32(arr[3]),null,arr.sub(4,arr.Length - 4));
                return;
            }
            if(msgType.Equals(MsgType.ShowNotice))
            {
                // Notices are parsed and raised synchronously on the dispatcher, so notification
                // handlers run on the UI thread before this callback returns.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    HandleCompanyReply(msg);
                });
                return;
            }
            // All other types are queued with BeginInvoke at Normal priority and this callback
            // returns at once; queued messages run later in posting order, while the Invoke calls
            // above use Send priority and can run ahead of messages still queued.
            Application.Current.Dispatcher.BeginInvoke(new Action<MsgType, string>(HandleFlightMsg),msgType,msg);
        }
        /// <summary>
        /// 处理CBAS快捷键
        /// </summary>
        /// <param name="keyInput"></param>
        /// <returns></returns>
        private CbasKeyInput getKeyInputObject(string keyInput)
        {
            // Matching is exact and case-sensitive and allows one modifier; a combined name such
            // as Ctrl+Shift or an empty field gives NoneKey.
            switch (keyInput)
            {
                case "Ctrl":
                    return new CbasKeyInput() { Ctrl_press = true};
                case "Shift":
                    return new CbasKeyInput()
                    {
                        Shift_press = true
                    };
                case "Alt":
                    return new CbasKeyInput()
                    {
                        Alt_press = true
                    };
                default:
                    return CbasKeyInput.NoneKey;
            }
        }
        /// <summary>
        /// 处理Cbas鼠标
        /// </summary>
        /// <param name="mouseInput"></param>
        /// <returns></returns>
        private CbasMouseInput getMouseInputObject(string mouseInput)
        {
            switch (mouseInput)
            {
                // Plain click reuses the shared LeftButtonDown value; the other gestures build a
                // new input with only Left_value set, and unknown names give NoneMouse.
                case "click":
                    return CbasMouseInput.LeftButtonDown;
                case "d_click":
                    return new CbasMouseInput()
                    {
                        Left_value = CbasUserInput.DoubleClick
                    };
                case "c_roll":
                    return new CbasMouseInput()
                    {
                        Left_value = CbasUserInput.Roll
                    };
                case "hover":
                    return new CbasMouseInput()
                    {
                        Left_value = CbasUserInput.Hover
                    };
                case "up_roll":
                    return new CbasMouseInput()
                    {
                        Left_value = CbasUserInput.RollUp
                    };
                case "down_roll":
                    return new CbasMouseInput()
                    {
                        Left_value = CbasUserInput.RollDown
                    };
                default:
                    return CbasMouseInput.NoneMouse;
            }
        }
        /// <summary>
        /// 公司通知信息处理
        /// </summary>
        /// <param name="str"></param>
        private void HandleCompanyReply(string str)
        {
            // A null or empty string does nothing; any other text must be a JSON array, since
            // JArray.Parse throws on an object or bad JSON and the exception comes out through the
            // dispatcher Invoke in OnReceiveFlightMsg.
            if (!String.IsNullOrEmpty(str))
            {
                JArray jarr = JArray.Parse(str);
                if (jarr != null && jarr.Count > 0)
                {
                    // Each item needs id, title and content fields; latestId is the largest id
                    // token, compared as a JSON value and then turned into a string.
                    string latestId = jarr.Select(dr => dr["id"]).Max().ToString();
                    foreach (var item in jarr)
                    {
                        NotifyData data = new NotifyData(NotificationTypes.FutureCompanyNotice, item["title"].ToString(), item["content"].ToString(),
                                "", "", "none", "", "", "", "", false);
                        bool autoPopu = false;
                        // Only items whose id string equals the largest id pop up on their own;
                        // for ids 3, 7 and 5 only the item with 7 pops, while all three are still
                        // raised as notifications in array order. Two items sharing the largest id
                        // both pop up.
                        if (item["id"].ToString().Equals(latestId))
                        {
                            autoPopu = true;
                        }
                        // When NotifyIncomeFirst has no subscribers the notice is dropped without
                        // error.
                        NotificationManager.NotifyIncomeFirst?.Invoke(this, new NotifyIncomeArgs() { data = data, IsPopu = autoPopu });
                    }
                }
            }
        }
        /// <summary>
        /// 客户端逻辑消息对接
        /// </summary>
        /// <param name="msgType">消息类型</param>
        /// <param name="msg">消息内容</param>
        public void HandleFlightMsg(MsgType msgType, string msg)
        {
            // Reached on the dispatcher thread when queued by OnReceiveFlightMsg; being public it
            // can also be called directly. Each MsgType goes to one branch, and types not listed
            // are ignored.
            if (msgType == MsgType.FlightState)
            {
                FlightState _state;
                // A payload that is not a FlightState name or number leaves all state untouched.
                if (Enum.TryParse(msg, out _state))
                {
                    // The cache is updated before StateChanged fires so chart listeners read the
                    // new state.
                    Hevo.Sdk.FuturePro.FlightCache.flightState = _state;
                    //业务状态变量改变通知
                    ChartConfigManager.ExecuteEvent(ChartConfigEunm.StateChanged);
                    // On FlightReady, positions, open orders and stop orders are refreshed with
                    // empty payloads and condition lines are cleared; the raw state text is then
                    // passed to the small-window event.
                    if (_state == FlightState.FlightReady)
                    {
                        LayoutWindowManager.PrimaryWindow?.Activate();
                        FutureOrderHelper.RecivePosition("");
                        FutureOrderHelper.ReciveOpenOrder("");
                        FutureOrderHelper.ReciveStopOrder("", true);
                        FutureOrderHelper.ClearAllConditionLines();
                        //退出账户 模拟账户影响功能为恢复
                        Hevo.Sdk.FuturePro.FlightCache.IsSimulatedAccount = false;
                        //重新连接系统刷新
                        ConsoleEvents.InvokeSmallWindowPosition(msg);
                    }
                    // Every state but TradeSync turns off the stop, condition and condition-line
                    // flags, so FlightReady runs both this block and the one above; the flags come
                    // back only through the RecEnableCondition, RecSetConditionLine and
                    // RecEnableStop messages below.
                    if (_state != FlightState.TradeSync)
                    {
                        Hevo.Sdk.FuturePro.FlightCache.EnableStop = false;
                        Hevo.Sdk.FuturePro.FlightCache.EnableCondition = false;
                        Hevo.Sdk.FuturePro.FlightCache.IsOpenCongditionSet = false;
                        ConsoleEvents.InvokeFutureConditionEnable();
                    }
                    //通知重连状态变更
                    Product.FuturePro.ReConnect.ChangeTradeState(_state);
                }
            }
            else if (msgType == MsgType.RecPosition)
            {
                FutureOrderHelper.RecivePosition(msg);
            }
            else if (msgType == MsgType.RecOpenOrder)
            {
                FutureOrderHelper.ReciveOpenOrder(msg);
            }
            else if (msgType == MsgType.ExitAccount)
            {
                // An unparseable payload exits with StartType.Hide; numeric text parses even when
                // no member has that value.
                StartType newType = StartType.Hide;
                StartType _type;
                if (Enum.TryParse(msg, out _type))
                {
                    newType = _type;
                }
                FutureOrderHelper.ExitAccount(newType);
            }
            else if (msgType == MsgType.FutTradeUnit)
            {
                FutureOrderHelper.ProcessTradeConnected();
            }
            else if (msgType == MsgType.FutTradeUnitClose)
            {
                FutureOrderHelper.ProcessTradeDisConnected();
            }
            else if (msgType == MsgType.RecFuturesCondition)
            {
                FutureOrderHelper.ReciveConditionOrder(msg, false);
            }
            else if (msgType == MsgType.UpdateConditionLine)
            {
                FutureOrderHelper.ReciveConditionSet(msg);
            }
            else if (msgType == MsgType.ConditionLoadCanceled)
            {
                FutureOrderHelper.ReciveConditionEraser();
            }
            else if (msgType == MsgType.ConditionStatusCancel)
            {
                FutureOrderHelper.CancelConditionLineStatus();
            }
            else if (msgType == MsgType.RecEnableCondition)
            {
                bool isOpen;
                // A failed parse gives false, so any text other than true or false in any case
                // disables the feature; both condition flags raise an event for listeners, but
                // EnableStop below raises none.
                bool.TryParse(msg, out isOpen);
                Hevo.Sdk.FuturePro.FlightCache.EnableCondition = isOpen;
                ConsoleEvents.InvokeFutureConditionEnable();
            }
            else if (msgType == MsgType.RecSetConditionLine)
            {
                bool isOpen;
                bool.TryParse(msg, out isOpen);
                Hevo.Sdk.FuturePro.FlightCache.IsOpenCongditionSet = isOpen;
                ConsoleEvents.InvokeNotifyTradeLine();
            }
            else if (msgType == MsgType.RecEnableStop)
            {
                bool isOpen;
                bool.TryParse(msg, out isOpen);
                Hevo.Sdk.FuturePro.FlightCache.EnableStop = isOpen;
            }
            else if (msgType == MsgType.RecStopOrder)
            {
                FutureOrderHelper.ReciveStopOrder(msg, false);
            }
            else if (msgType == MsgType.CloseAllCharts)
            {
                ConsoleEvents.InvokeSmallWindowPosition(msg);
            }
            else if (msgType == MsgType.FuturesTradeShotCutKey)
            {
                HotkeyEnum cutkey;
                // Relayed hotkeys take the same path as client hotkeys; a name that is not a
                // HotkeyEnum member is dropped here.
                if (!Enum.TryParse(msg, out cutkey))
                {
                    return;
                }
                HandleFuturesTradeShortCutFromQuote(cutkey);
            }
            else if (msgType == MsgType.ChangeAccount)
            {
                ConsoleEvents.InvokeChangeAccout();
            }
        }

#endregion------------------------------------------------------

        public void Dispose()
        {
            // Removes the command handler added by InitLocalDllCallback; the instance stays
            // reachable through Instance afterwards.
            ConsoleEvents.FutureHelper -= Future_Command_binding_Executed;
        }
    }
}
