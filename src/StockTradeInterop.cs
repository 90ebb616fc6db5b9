/*
 * Receives copy-data messages from external windows that register under an executable name,
 * chiefly the one registered as "Xiadan", and turns them into quote replies, login bookkeeping,
 * web callbacks and file writes. HandleCopydataMessage is the single public entry point. It picks
 * a message type from dwData and routes it to handlers that share the static
 * XiaDanHelper.ListhWndLogin handle list and the trader_instance singleton. Quote requests arrive
 * as GB2312-declared XML: codes are resolved with RequestFuzzySecurityV2, realtime or per-security
 * trend data is fetched, and a reply built from reply_hq_xml_head goes back to the first
 * registered Xiadan handle. Registration requests grow or shrink trade_registor_securities and
 * restart a realtime subscription, whose pushes are marshalled to the UI dispatcher and answered
 * with a code-change notification.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Interop;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using System.Data;
using System.Diagnostics;
using System.Threading.Tasks;

using Hevo;
using Hevo.Sdk;
using Hevo.Sdk.WebIntegration;
using Hevo.UI.Controls.CopyData;
using Hevo.UI.Theming;
using Hevo.UI;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Core.Protocols;
using Ths.Sdk;
using Hevo.Util;


namespace Product.FuturePro
{
    /// <summary>
    /// Per-instance state is the push subscription, the registered securities and the trend cache;
    /// the handle list and trader state it reads and writes are reached through static members and
    /// a singleton, so they are shared with the rest of the application.
    /// </summary>
    public class StockTradeInterop
    {
        #region 常量字段
        // COPYDATA

        private const int CPYDATA_TYPE_MASK = 0xff;
        /// <summary>
        /// Type codes compared in HandleCopydataMessage with the low byte of dwData, or with the
        /// whole value when it exceeds 0xbff.
        /// </summary>
        private const int CPYDATA_HQ_DATA = 0;
        private const int CPYDATA_WND_HANDLE = 2;
        private const int CPYDATA_LOGIN_PASS = 7;
        private const int CPYDATA_TRANSFER_JSON_DATA = 20;
        private const int CPYDATA_XD_CHANGE_USER = 22;
        private const int CPYDATA_HQ_DATA_XML = 12;
        private const int CPYDATA_EXTERN_DATA_XML = 13;
        private const int CPYDATA_ASK_PASSPORT = 14;
        private const int CPYDATA_SHOW_MINIXD = 16;
        private const int CPYDATA_REMOVE_HANDLE = 3;

        private const int CPYDATA_READDES = 117;
        private const int CPYDATA_WRITEDES = 118;

        private const int CPYDARA_NOTIFY_SYNC_STATE = 119;
        private const int CPYDATA_CBAS_WEITUO = 129;


        //Event
        private const int EVT_XIADAN_LOGIN = 0x100;

        // non-UI

        private const string EXTN_REQUEST_UID = "UID";
        /// <summary>
        /// Keys looked up in the dictionary that parse_text builds from text such as
        /// "UID=Xiadan,Command=ChangeCode,CodeList=ABC".
        /// </summary>
        private const string EXTN_REQUEST_CMD = "Command";
        private const string EXTN_REQUEST_CODE = "CodeList";
        /// <summary>
        /// Queued requests whose str_cmd equals one of these names, compared case-insensitively,
        /// are removed from m_list_xiadan_queue when a sync_state=2 notification arrives.
        /// </summary>
        private const string XD_ZYY_TONGBU = "zyy_tongbu";
        private const string XD_ZYY_MAIRU = "zyy_mairu";
        private const string XD_ZYY_MAICHU = "zyy_maichu";
        private const string XD_ZYY_BTNCLICKED = "zyy_btnclicked";

        // CPYDATA KEYS
        private const string COPYDATA_KEY = " ";

        // account trade code request
        private const string ACCOUNT_TRADE_CODE = "TradeCode";
        // account login in request
        private const string ACCOUNT_LOGIN_IN = "xd_login";
        // account login exit request
        private const string ACCOUNT_LOGIN_EXIT = "xd_exit";

        // account changed request
        private const string ACCOUNT_USER_CHANGE = "xd_change";


        #endregion

        /// <summary>
        /// Holds whatever text precedes the XML declaration in the most recent HQ XML message; each
        /// such message overwrites it.
        /// </summary>
        private string header;
        public System.Windows.Controls.UserControl trade_parent = null;

        public delegate void TradeWindowStateHandler(IntPtr pre_lpData);
        /// <summary>
        /// Raised for CPYDATA_SHOW_MINIXD with the raw pre_lpData pointer from the message, not the
        /// parsed lpData string.
        /// </summary>
        public event Action<IntPtr> TradeWindowStateChanged;

        /// <summary>
        /// Serves both as the source window whose handle is passed to SendCopyXmlData and as the
        /// host for page navigation in go_to_quotation_page.
        /// </summary>
        private LayoutWindow _ownerWindow;
        /// <summary>
        /// Only its IsVisible flag is read: do_subscript starts push jobs only while this control
        /// is visible.
        /// </summary>
        private FrameworkElement _parentControl;

        // for push
        private Action<DataResponse> DoPushAction = null;
        /// <summary>
        /// Jobs returned by the latest SubscribeRealtimeV2 call; every resubscribe stops and clears
        /// them first, so only one set of jobs feeds do_push at a time.
        /// </summary>
        private List<DataPushJob> push_jobs = new List<DataPushJob>();
        /// <summary>
        /// Securities registered through add_stockcode requests; membership uses IndexOf, so it
        /// depends on Security equality, and duplicates are never added.
        /// </summary>
        private List<Security> trade_registor_securities = new List<Security>();
        /// <summary>
        /// Fixed field set for every push subscription: latest, open, transaction amount and
        /// volume, plus bid and ask prices and counts for levels 1 to 10, 44 fields in all.
        /// </summary>
        private List<QuoteField> trade_registor_fields = new List<QuoteField>
        {
            Hevo.Core.QuoteFields.latest,
            Hevo.Core.QuoteFields.open,
            Hevo.Core.QuoteFields.transaction_amount,
            Hevo.Core.QuoteFields.transaction_volume,

            Hevo.Core.QuoteFields.bid_price_1,
            Hevo.Core.QuoteFields.ask_price_1,
            Hevo.Core.QuoteFields.bid_price_2,
            Hevo.Core.QuoteFields.ask_price_2,
            Hevo.Core.QuoteFields.bid_price_3,
            Hevo.Core.QuoteFields.ask_price_3,
            Hevo.Core.QuoteFields.bid_price_4,
            Hevo.Core.QuoteFields.ask_price_4,
            Hevo.Core.QuoteFields.bid_price_5,
            Hevo.Core.QuoteFields.ask_price_5,
            Hevo.Core.QuoteFields.bid_price_6,
            Hevo.Core.QuoteFields.ask_price_6,
            Hevo.Core.QuoteFields.bid_price_7,
            Hevo.Core.QuoteFields.ask_price_7,
            Hevo.Core.QuoteFields.bid_price_8,
            Hevo.Core.QuoteFields.ask_price_8,
            Hevo.Core.QuoteFields.bid_price_9,
            Hevo.Core.QuoteFields.ask_price_9,
            Hevo.Core.QuoteFields.bid_price_10,
            Hevo.Core.QuoteFields.ask_price_10,
            Hevo.Core.QuoteFields.bid_count_1,
            Hevo.Core.QuoteFields.ask_count_1,
            Hevo.Core.QuoteFields.bid_count_2,
            Hevo.Core.QuoteFields.ask_count_2,
            Hevo.Core.QuoteFields.bid_count_3,
            Hevo.Core.QuoteFields.ask_count_3,
            Hevo.Core.QuoteFields.bid_count_4,
            Hevo.Core.QuoteFields.ask_count_4,
            Hevo.Core.QuoteFields.bid_count_5,
            Hevo.Core.QuoteFields.ask_count_5,
            Hevo.Core.QuoteFields.bid_count_6,
            Hevo.Core.QuoteFields.ask_count_6,
            Hevo.Core.QuoteFields.bid_count_7,
            Hevo.Core.QuoteFields.ask_count_7,
            Hevo.Core.QuoteFields.bid_count_8,
            Hevo.Core.QuoteFields.ask_count_8,
            Hevo.Core.QuoteFields.bid_count_9,
            Hevo.Core.QuoteFields.ask_count_9,
            Hevo.Core.QuoteFields.bid_count_10,
            Hevo.Core.QuoteFields.ask_count_10
        };

        /// <summary>
        /// Reply template loaded into a new XmlDocument for each request, so replies never share
        /// nodes; stockcode, datatype, extra translatetable items and dataresult are filled in
        /// later, and the template already carries translatetable entries for snew, zhangdiefu and
        /// DATETIME.
        /// </summary>
        private readonly string reply_hq_xml_head = "<?xml version=\"1.0\" encoding=\"GB2312\"?> <reply period=\"0\" uid=\"0\"><request><stockcode></stockcode><datatime begian=\"-1\" end=\"0\"/><datatype></datatype></request><translatetable><item id=\"3837076\" name=\"snew\"/><item id=\"3837076\" name=\"snew.SNEW\"/><item id=\"199112\" name=\"zhangdiefu\"/><item id=\"199112\" name=\"zhangdiefu.ZHANGDIEFU\"/><item id=\"1\" name=\"DATETIME\"/></translatetable><dataresult></dataresult></reply>";
        /// <summary>
        /// Template for the push notification; notify_trade_code_changed appends one item per
        /// changed code under notify_stockcode.
        /// </summary>
        private readonly string reply_hq_notify_code_change = "<?xml version=\"1.0\" encoding=\"GB2312\"?><reply><notify_stockcode></notify_stockcode></reply>";

        /// <summary>
        /// Trend replies keyed by security for the period "8192" path; request_data_next clears it
        /// at index 0 and stores only replies with non-empty data_ex, and
        /// handle_request_HQ_securities_realtime reads it for fields 1 and 0xA.
        /// </summary>
        private Dictionary<Security, TrendReplyData> dic_sec_to_data = new Dictionary<Security, TrendReplyData>();

        #region 顶层接口

        /// <summary>
        /// Keeps both references for the instance's lifetime; no message handling happens until
        /// HandleCopydataMessage is called.
        /// </summary>
        public StockTradeInterop(Hevo.Sdk.LayoutWindow layoutWindow, FrameworkElement parent)
        {
            _ownerWindow = layoutWindow;
            _parentControl = parent;
        }

        /// <summary>
        /// hWnd identifies the sending window; most state-changing cases act only when hWnd is
        /// registered under "Xiadan" and IsWindow still reports it as a live window.
        /// </summary>
        public void HandleCopydataMessage(int hWnd, int type, Hevo.UI.Controls.CopyData.COPYDATASTRUCT_C_SHARP_EX pStruct)
        {
            // Example: dwData 0x10C masks to 0x0C, which is CPYDATA_HQ_DATA_XML; dwData 0xC00
            // exceeds 0xbff, so the full 3072 is used and matches no case.
            int lpData_type = (int)(pStruct.dwData) & CPYDATA_TYPE_MASK;
            if ((int)(pStruct.dwData) > 0xbff)
                lpData_type = (int)(pStruct.dwData);

            // Any type with no case below, including constants such as CPYDATA_READDES or
            // CPYDATA_CBAS_WEITUO, falls through and is ignored.
            switch (lpData_type)
            {
                // HQ data for flash
                case CPYDATA_HQ_DATA:
                    // Handles a plain key=value request; only Command=ChangeCode does anything
                    // there.
                    handle_copy_hq_data(pStruct);
                    break;

                case CPYDATA_WND_HANDLE:
                    {
                        // The UID value is the executable name the sender registers under, for
                        // example "Xiadan", which is the name GetDataByHandle and GetFirstHandle
                        // look up later.
                        Dictionary<string, string> match_res = parse_text(pStruct.lpData);
                        string str_symbol;
                        if (match_res.TryGetValue(EXTN_REQUEST_UID, out str_symbol))
                        {
                            Hevo.Sdk.XiaDanHelper.HwndLoginClass _class = new Hevo.Sdk.XiaDanHelper.HwndLoginClass();
                            _class.ExeName = str_symbol;
                            _class.handle = hWnd;
                            _class.is_login = false;
                            // Works as an upsert by name: an existing entry only has its handle
                            // replaced and keeps its is_login flag, while a new entry starts
                            // logged out.
                            var found = Hevo.Sdk.XiaDanHelper.ListhWndLogin.Find(item => item.ExeName.Equals(str_symbol));
                            if (found != null)
                            {
                                found.handle = hWnd;
                            }
                            else
                            {
                                Hevo.Sdk.XiaDanHelper.ListhWndLogin.Add(_class);
                            }
                        }
                    }
                    break;
                case CPYDATA_REMOVE_HANDLE:
                    {
                        Dictionary<string, string> match_res = parse_text(pStruct.lpData);
                        string str_symbol;
                        if (match_res.TryGetValue(EXTN_REQUEST_UID, out str_symbol))
                        {
                            // The name and the handle must both match, so a removal carrying an
                            // older handle leaves a newer registration under the same name in
                            // place.
                            var found = Hevo.Sdk.XiaDanHelper.ListhWndLogin.Find(x =>(x.ExeName == str_symbol && x.handle == hWnd));
                            if (found != null)
                                Hevo.Sdk.XiaDanHelper.ListhWndLogin.Remove(found);
                        }
                    }
                    break;

                case CPYDATA_LOGIN_PASS:
                    {
                        // Login is accepted only from a window already registered as "Xiadan" with
                        // this exact handle.
                        var class_hander = GetDataByHandle("Xiadan", hWnd);
                        if (class_hander != null)
                        {
                            // A handle that is no longer a window is ignored, so trader state is
                            // never pointed at a dead window.
                            if (!Hevo.UI.Theming.WinApi.IsWindow(new IntPtr(hWnd)))
                                break;

                            class_hander.is_login = true;
                            string keystr = string.Empty;
                            string result = pStruct.lpData;
                            Dictionary<string, string> t_dict = parse_text(result);

                            // TradeCode is optional; without it the previously stored
                            // account_trade_code stays and is reused in the web callback below.
                            if (t_dict.TryGetValue(ACCOUNT_TRADE_CODE, out keystr))
                            {
                                Hevo.Sdk.trader_instance.instance.account_trade_code = keystr;
                            }

                            // Queued requests below and later sends through trader_instance target
                            // this handle.
                            Hevo.Sdk.trader_instance.instance.handle_xiadan = (IntPtr)hWnd;

                            //发送之前登录成功之前抛弃的请求
                            for (int index = 0; index < Hevo.Sdk.trader_instance.instance.m_list_xiadan_queue.Count; index++)
                            {
                                // Requests queued while not logged in are replayed in queue order
                                // to the window that just logged in.
                                var node = Hevo.Sdk.trader_instance.instance.m_list_xiadan_queue[index];
                                var code = node.str_StockCode;
                                var xml = node.str_XMLData;
                                var cmd = node.str_cmd;

                                Hevo.Sdk.trade_commands.instance.FastCallXiadanSingle(cmd, code, xml, false, true, true, false, hWnd);
                            }

                            // The queue is cleared only after the replay, so each queued request
                            // is sent once and none are lost if the queue is read during the loop.
                            Hevo.Sdk.trader_instance.instance.m_list_xiadan_queue.Clear();
                            Hevo.Sdk.trader_instance.instance.is_loging = true;

                            // The web layer is told about login only when a callback is registered
                            // and can execute; otherwise login state is still updated but nothing
                            // is reported.
                            if (Hevo.Sdk.WebIntegration.cefWebCenter.instance.event_callback != null && Hevo.Sdk.WebIntegration.cefWebCenter.instance.event_callback.CanExecute)
                            {
                                // Produces a two-element JSON array such as ["<trade
                                // code>|cmd=xd_login",<type>], where type comes from
                                // cefWebCenter.instance.type.
                                var args_result = $"[\"{Hevo.Sdk.trader_instance.instance.account_trade_code}|cmd={ACCOUNT_LOGIN_IN}\",{cefWebCenter.instance.type}]";
                                Hevo.Sdk.WebIntegration.cefWebCenter.instance.event_callback.ExecuteAsync(new object[] { args_result });
                            }
                        }
                    }
                    break;
                /* 行情子窗口相关*/

                case CPYDATA_HQ_DATA_XML:
                    {
                        // Both HQ quote requests and trading-window commands such as xd_exit or
                        // update_stockholding arrive under this type.
                        handle_copy_hq_data_xml(pStruct.lpData, hWnd);
                    }
                    break;

                case CPYDATA_TRANSFER_JSON_DATA:
                    {
                        // Only a registered, live Xiadan window may forward data to the web
                        // callbacks.
                        if (GetDataByHandle("Xiadan", hWnd) == null)
                            break;

                        if (!Hevo.UI.Theming.WinApi.IsWindow(new IntPtr(hWnd)))
                            break;

                        // Expects lpData shaped like "callbacktype=3&payload"; the text before the
                        // first '&' selects the callback and everything after it is the payload.
                        int nSub_pos = pStruct.lpData.IndexOf("&");
                        string str_callback_type = pStruct.lpData.Substring(0, nSub_pos);
                        string str_callback_val = string.Empty;
                        if (str_callback_type.Contains("callbacktype"))
                        {
                            // The callback key is the text after the first '='; if the prefix
                            // lacks "callbacktype", the key stays empty and no callback will match
                            // it.
                            str_callback_val = str_callback_type.Split('=')[1].ToString();
                        }
                        string str_data = pStruct.lpData.Substring(nSub_pos + 1, pStruct.lpData.Length - nSub_pos - 1);
                        // Newline and tab characters are removed, then the two-character sequence
                        // backslash-t, so the payload fits on one line inside a JSON string.
                        str_data = System.Text.RegularExpressions.Regex.Replace(str_data, @"\n", "");
                        str_data = System.Text.RegularExpressions.Regex.Replace(str_data, @"\t", "");
                        str_data = str_data.Replace('\t'.ToString(), "");
                        str_data = str_data.Replace("\\t", "");
                        // Double quotes are escaped because the payload is embedded in a JSON
                        // string literal below.
                        str_data = str_data.Replace("\"", "\\\"");
                        // Example: "callbacktype=3&{"a":1}" becomes the argument string
                        // ["{\"a\":1}",3].
                        var args_res = $"[\"{str_data}\",{str_callback_val}]";
                        // The payload is delivered only to the callback registered under that key,
                        // and only if it can execute; unknown keys are dropped.
                        if (Hevo.Sdk.WebIntegration.cefWebCenter.instance.callbacktype_dic.Count > 0 && Hevo.Sdk.WebIntegration.cefWebCenter.instance.callbacktype_dic.ContainsKey(str_callback_val) && Hevo.Sdk.WebIntegration.cefWebCenter.instance.callbacktype_dic[str_callback_val].CanExecute)
                        {
                            Hevo.Sdk.WebIntegration.cefWebCenter.instance.callbacktype_dic[str_callback_val].ExecuteAsync(new object[] { args_res });
                        }
                    }
                    break;
                case CPYDARA_NOTIFY_SYNC_STATE:
                    {
                        // Empty notifications are skipped, so do_invoke is never called with an
                        // empty string.
                        if (string.IsNullOrEmpty(pStruct.lpData))
                            break;
                        handle_cpydata_notify_sync_state(pStruct.lpData);
                    }
                    break;

                case CPYDATA_WRITEDES:
                    {
                        // Writes a file under the application's users folder; see
                        // handle_cpydata_writedes for the message format.
                        handle_cpydata_writedes(hWnd, pStruct.lpData);
                    }
                    break;

                case CPYDATA_XD_CHANGE_USER:
                    {
                        // Same gating as login: only a registered, live Xiadan window can report a
                        // user change.
                        var class_hander = GetDataByHandle("Xiadan", hWnd);
                        if (class_hander == null)
                            break;

                        if (!Hevo.UI.Theming.WinApi.IsWindow(new IntPtr(hWnd)))
                            break;

                        if (Hevo.Sdk.WebIntegration.cefWebCenter.instance.event_callback != null && Hevo.Sdk.WebIntegration.cefWebCenter.instance.event_callback.CanExecute)
                        {
                            // Same array shape as the login notice, with cmd=xd_change and the
                            // stored trade code.
                            var args_result = $"[\"{Hevo.Sdk.trader_instance.instance.account_trade_code}|cmd={ACCOUNT_USER_CHANGE}\",{cefWebCenter.instance.type}]";
                            Hevo.Sdk.WebIntegration.cefWebCenter.instance.event_callback.ExecuteAsync(new object[] { args_result });
                        }
                    }
                    break;

                case CPYDATA_SHOW_MINIXD:
                    {
                        // Subscribers receive the pointer unchanged; nothing here reads or frees
                        // the memory behind it.
                        if (TradeWindowStateChanged != null)
                            TradeWindowStateChanged(pStruct.pre_lpData);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only Command=ChangeCode with a CodeList value acts: the whole CodeList value is sent as
        /// one search string, and the first resolved security is opened in the quotation page.
        /// </summary>
        private async void handle_copy_hq_data(COPYDATASTRUCT_C_SHARP_EX pStruct)
        {
            if (string.IsNullOrEmpty(pStruct.lpData))
                return;

            Dictionary<string, string> match_res = parse_text(pStruct.lpData);

            string str_cmd, str_code;

            if (match_res.TryGetValue(EXTN_REQUEST_CMD, out str_cmd)
                && str_cmd == "ChangeCode"
                && match_res.TryGetValue(EXTN_REQUEST_CODE, out str_code))
            {
                // The fuzzy search runs asynchronously; because this method is async void,
                // HandleCopydataMessage returns before the page switch happens.
                var rspv2 = await NewProtocol.DataCenter.RequestFuzzySecurityV2(new string[]
                {
                str_code
                });

                var reply_data = new SearchLikeSecurityReplyData(rspv2);

                go_to_quotation_page(reply_data);
            }
        }

        /// <summary>
        /// Accepts a message whose XML part starts with the exact GB2312 declaration; messages
        /// without it are ignored. A root named request becomes a quote, register or unregister
        /// request; otherwise /message/cmd carries a trading-window command.
        /// </summary>
        private void handle_copy_hq_data_xml(string lpData, int hWnd)
        {
            XmlDocument xml_doc = new XmlDocument();
            if (string.IsNullOrEmpty(lpData))
                return;


            int nSub_Pos = -1;
            try
            { 
            // The match is exact and case-sensitive, so a declaration with other quoting or
            // another encoding name means the message is ignored.
            nSub_Pos = lpData.IndexOf("<?xml version=\"1.0\" encoding=\"GB2312\"?>"); 
            }
            catch (Exception eError)
            {
                throw eError;
            }

            if (nSub_Pos >= 0)
            {
                // Everything before the declaration is kept apart, and only the declaration onward
                // is parsed as XML.
                header = lpData.Substring(0, nSub_Pos);
                var xml_data = lpData.Substring(nSub_Pos);

                try
                {
                    xml_doc.LoadXml(xml_data);
                }
                catch (Exception eError)
                {
                    throw eError;
                }

                // The path is absolute, so only a document whose root element is request takes
                // this branch.
                var request_node = xml_doc.SelectSingleNode("/request");

                if (request_node != null)
                {
                    var registor_node = request_node.SelectSingleNode("push_data_root/add_stockcode");
                    var unregistor_node = request_node.SelectSingleNode("push_data_root/del_stockcode");

                    // The checks run in order: kind="xdreq" wins over an add request, and an add
                    // request wins over a delete request, even when one message carries several of
                    // these markers.
                    if (request_node.Attributes["kind"] != null && request_node.Attributes["kind"].Value == "xdreq")
                    {
                        OnHandleXMLData(request_node, CPYDATA_HQ_DATA_XML_TYPE.request_HQ);
                        return;
                    }
                    else if ((request_node.Attributes["eventkey"] != null && request_node.Attributes["eventkey"].Value == "AskHqAddCodeLook") || registor_node != null)
                    {
                        OnHandleXMLData(request_node, CPYDATA_HQ_DATA_XML_TYPE.registor_codes);
                        return;
                    }
                    else if ((request_node.Attributes["eventkey"] != null && request_node.Attributes["eventkey"].Value == "AskHqDelCodeLook") || unregistor_node != null)
                    {
                        OnHandleXMLData(request_node, CPYDATA_HQ_DATA_XML_TYPE.unregistor_codes);
                        return;
                    }
                }
                else
                {
                    // Documents with another root are read as trading-window commands under
                    // /message/cmd.
                    request_node = xml_doc.SelectSingleNode("/message/cmd");
                    if (request_node != null)
                    {
                        // On xd_exit the matching Xiadan entry is marked logged out, and the web
                        // layer is told even if no registered entry matched.
                        if (request_node.InnerText == ACCOUNT_LOGIN_EXIT)
                        {
                            var class_hander = GetDataByHandle("Xiadan", hWnd);
                            if (class_hander != null)
                            {
                                if (class_hander.is_login)
                                    class_hander.is_login = false;
                            }

                            if (Hevo.Sdk.WebIntegration.cefWebCenter.instance.event_callback != null && Hevo.Sdk.WebIntegration.cefWebCenter.instance.event_callback.CanExecute)
                            {
                                // Same array shape as the login notice but with cmd=xd_exit; the
                                // stored trade code is not cleared.
                                var args_result = $"[\"{Hevo.Sdk.trader_instance.instance.account_trade_code}|cmd={ACCOUNT_LOGIN_EXIT}\",{cefWebCenter.instance.type}]";

                                Hevo.Sdk.WebIntegration.cefWebCenter.instance.event_callback.ExecuteAsync(new object[] { args_result });
                                System.Diagnostics.Debugger.Log(0, "", args_result);
                            }
                        }
                        else if (request_node.InnerText == "update_stockholding")
                        {
                            // Positions are cleared before the data is read, so an
                            // update_stockholding message without a usable data/list leaves the
                            // position map empty.
                            Hevo.Sdk.trader_instance.instance.m_dic_position.Clear();
                            // The data element must be the next sibling of cmd; a data element
                            // anywhere else is ignored.
                            var data_node = request_node.NextSibling;
                            if (data_node != null && data_node.Name == "data")
                            {
                                var list_node = data_node.SelectSingleNode("list");
                                if (list_node != null)
                                {
                                    foreach (var item in list_node.ChildNodes)
                                    {
                                        try
                                        {
                                            // Each list child supplies its key from xd_2102 and
                                            // its quantity from xd_2122; if either node is missing
                                            // or the quantity will not convert, the exception
                                            // leaves the loop, and entries added so far remain.
                                            var key = (item as XmlNode).SelectSingleNode("xd_2102").InnerText;
                                            var num = (item as XmlNode).SelectSingleNode("xd_2122").InnerText;
                                            double pirce = 0.0;
                                            try
                                            {
                                                // A missing or non-numeric xd_2164 gives a price of
                                                // 0.0 instead of stopping the update.
                                                pirce = Convert.ToDouble((item as XmlNode).SelectSingleNode("xd_2164").InnerText);
                                            }
                                            catch (Exception)
                                            {
                                                pirce = 0.0;
                                            }

                                            // The indexer overwrites, so when a key repeats in the
                                            // list the last entry wins; the pair holds quantity
                                            // first and price second.
                                            Hevo.Sdk.trader_instance.instance.m_dic_position[key] = new KeyValuePair<double, double>(Convert.ToDouble(num), pirce);
                                        }
                                        catch (Exception eErro)
                                        {
                                            throw eErro;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one of three request kinds. The quote request builds a reply document and field
        /// lists, resolves the codes, and hands off to handle_hq_xml_from_xiadan. Register and
        /// unregister requests resolve their codes and adjust the push subscription.
        /// </summary>
        private async void OnHandleXMLData(XmlNode root_node, CPYDATA_HQ_DATA_XML_TYPE type)
        {
            var curtype = type;

            switch (curtype)
            {
                case CPYDATA_HQ_DATA_XML_TYPE.request_HQ:

                    // If the period attribute is missing, the exception is logged and the default
                    // "0;" remains, which selects the plain realtime path later.
                    string period = "0;";
                    try
                    {
                        period = root_node.Attributes["period"].Value;
                    }
                    catch (Exception eError)
                    {
                        Hevo.Util.LogHelper.Quote.LogError(eError.ToString());
                    }

                    {
                        // Requested codes come from stockcode/item and requested fields from
                        // datatype/item; both are relative to the request element.
                        var node_list_codes = root_node.SelectNodes("stockcode/item");
                        var node_list_fields = root_node.SelectNodes("datatype/item");
                        List<string> code_list = new List<string>();
                        var copy_xm = new XmlDocument();
                        // A new copy of the template per request, so nodes added here never leak
                        // into another reply.
                        copy_xm.LoadXml(reply_hq_xml_head);
                        var reply_node = copy_xm.SelectSingleNode("reply/request/stockcode");
                        // Each requested code is echoed into reply/request/stockcode in request
                        // order and also collected for the fuzzy security lookup.
                        foreach (XmlNode node in node_list_codes)
                        {
                            XmlElement stockcode = copy_xm.CreateElement("item");
                            stockcode.InnerText = node.InnerText;
                            /// 请求里所有的证券 转换一下
                            reply_node.AppendChild(stockcode);
                            code_list.Add(node.InnerText);
                        }
                        XmlNode request_user_node = copy_xm.SelectSingleNode("reply/request");
                        // Every attribute of the incoming request, period included, is copied onto
                        // the reply's request element so the receiver can match reply to request.
                        foreach (XmlAttribute item in root_node.Attributes)
                        {
                            XmlAttribute attr_new = copy_xm.CreateAttribute(item.Name);
                            attr_new.Value = item.Value;
                            request_user_node.Attributes.Append(attr_new);
                        }
                        var request_node_fields = copy_xm.SelectSingleNode("reply/request/datatype");

                        var code_trans_table_node = copy_xm.SelectSingleNode("reply/translatetable");

                        List<QuoteField> field_list = new List<QuoteField>();
                        List<QuoteField> ex_field_list = new List<QuoteField>();

                        // Fields go into two lists: field_list feeds the realtime request, and
                        // ex_field_list feeds the per-security trend requests used when period is
                        // "8192".
                        foreach (var item in node_list_fields)
                        {
                            var att_name = (item as XmlNode).Attributes["name"].Value;

                            Field tmp_field;
                            // Names missing from FieldTree.fields_map are dropped without trace:
                            // they appear in neither list nor the reply's datatype.
                            if (Hevo.Sdk.FieldTree.fields_map.TryGetValue(att_name, out tmp_field))
                            {
                                XmlElement stockcode1 = copy_xm.CreateElement("item");
                                XmlAttribute name1 = copy_xm.CreateAttribute("name");
                                name1.Value = att_name;
                                stockcode1.Attributes.Append(name1);
                                request_node_fields.AppendChild(stockcode1);

                                XmlElement code_trans_stockcode = copy_xm.CreateElement("item");
                                XmlAttribute code_trans_name = copy_xm.CreateAttribute("name");
                                code_trans_name.Value = att_name;
                                code_trans_stockcode.Attributes.Append(code_trans_name);
                                XmlAttribute code_trans_id = copy_xm.CreateAttribute("id");
                                code_trans_id.Value = tmp_field.FieldID.ToString();
                                code_trans_stockcode.Attributes.Append(code_trans_id);

                                // snew gets special handling: the trend list gets field 10, the
                                // realtime list gets the masked id, and translatetable gets fixed
                                // "new" and "DATETIME" entries instead of an snew entry, since the
                                // template already has snew items.
                                if (att_name == "snew")
                                {
                                    ex_field_list.Add(new QuoteField(10, "", FieldDataType.int64, 1));
                                    // The mask 0xFFFF8FFF clears bits 12 to 14 of the id; for
                                    // example 0x500A & 0xFFFF8FFF gives 0x000A.
                                    field_list.Add(new QuoteField(tmp_field.FieldID & 0xFFFF8FFF, "", FieldDataType.int64, 1));

                                    XmlElement last_new = copy_xm.CreateElement("item");
                                    XmlAttribute last_new_name = copy_xm.CreateAttribute("name");
                                    last_new_name.Value = "new";
                                    last_new.Attributes.Append(last_new_name);
                                    XmlAttribute last_new_id = copy_xm.CreateAttribute("id");
                                    last_new_id.Value = "20490";
                                    last_new.Attributes.Append(last_new_id);
                                    code_trans_table_node.AppendChild(last_new);

                                    XmlElement xml_ele_date = copy_xm.CreateElement("item");
                                    XmlAttribute xml_date_name = copy_xm.CreateAttribute("name");
                                    xml_date_name.Value = "DATETIME";
                                    xml_ele_date.Attributes.Append(xml_date_name);
                                    XmlAttribute xml_date_id = copy_xm.CreateAttribute("id");
                                    xml_date_id.Value = "12289";
                                    xml_ele_date.Attributes.Append(xml_date_id);
                                    code_trans_table_node.AppendChild(xml_ele_date);
                                }
                                else
                                {
                                    // zhangdiefu is left out of translatetable because the
                                    // template already lists it; its masked id is still requested
                                    // below.
                                    if (att_name != "zhangdiefu")
                                    {
                                        code_trans_table_node.AppendChild(code_trans_stockcode);
                                    }
                                    {
                                        uint field_id = 0;

                                        // Both lists get the same masked id, so in the trend path
                                        // these fields are requested per security as well as in
                                        // the final realtime request.
                                        field_id = (tmp_field.FieldID & 0xFFFF8FFF);
                                        field_list.Add(new QuoteField(field_id, "", FieldDataType.int64, 1));
                                        ex_field_list.Add(new QuoteField(field_id, "", FieldDataType.int64, 1));
                                    }
                                }
                            }
                        }

                        // date_time is always part of the realtime request; for period "8192" it
                        // is also added to the trend fields so each trend point has a time.
                        field_list.Add(Hevo.Core.QuoteFields.date_time);

                        if (period == "8192")
                        {
                            ex_field_list.Add(Hevo.Core.QuoteFields.date_time);
                        }

                        /*保留所有的数据请求*/
                        field_list.Add(Hevo.Core.QuoteFields.security_name);

                        // Bundles the field lists, reply document and period so the later async
                        // stages build the reply without going back to the request XML.
                        SomeData3 user_data = new SomeData3
                        {
                            fields = field_list,
                            xml_doc = copy_xm,
                            period_str = period,
                            ex_fields = ex_field_list
                        };
                        {
                            // Codes are resolved in one fuzzy lookup; securities that fail to
                            // resolve are absent from reply_data and get no codeindex in the
                            // reply.
                            var rspv2 = await NewProtocol.DataCenter.RequestFuzzySecurityV2(code_list);
                            var reply_data = new SearchLikeSecurityReplyData(rspv2);

                            handle_hq_xml_from_xiadan(user_data, reply_data);
                        }
                    }
                    break;
                case CPYDATA_HQ_DATA_XML_TYPE.registor_codes:
                    {
                        // Only items under push_data_root/add_stockcode count, even when the
                        // request was chosen through the AskHqAddCodeLook eventkey.
                        var node_list_codes = root_node.SelectNodes("push_data_root/add_stockcode/item");
                        List<string> code_list = new List<string>();
                        foreach (XmlNode node in node_list_codes)
                        {
                            code_list.Add(node.InnerText);
                        }
                        // Resolution is asynchronous, so the registration list changes after
                        // HandleCopydataMessage has already returned.
                        var rspv2 = await NewProtocol.DataCenter.RequestFuzzySecurityV2(code_list);
                        var reply_data = new SearchLikeSecurityReplyData(rspv2);
                        handle_registor_code(reply_data);
                    }
                    break;
                case CPYDATA_HQ_DATA_XML_TYPE.unregistor_codes:
                    {
                        var node_list_codes = root_node.SelectNodes("push_data_root/del_stockcode/item");
                        List<string> code_list = new List<string>();
                        foreach (XmlNode node in node_list_codes)
                        {
                            code_list.Add(node.InnerText);
                        }
                        // Resolved securities are removed from the registered set, which may stop
                        // or restart the subscription.
                        var rspv2 = await NewProtocol.DataCenter.RequestFuzzySecurityV2(code_list);
                        var reply_data = new SearchLikeSecurityReplyData(rspv2);
                        handle_unregistor_code(reply_data);
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds only securities not already registered, and resubscribes only when at least one was
        /// new, so repeating a request is harmless.
        /// </summary>
        private void handle_registor_code(SearchLikeSecurityReplyData reply_data)
        {
            var regis_list = reply_data.securities;

            if (regis_list == null || regis_list.Count <= 0)
                return;

            bool need_reset_register = false;

            foreach (var item in regis_list)
            {
                // IndexOf uses Security equality, so a security already registered under another
                // resolved instance is still counted as present.
                if (trade_registor_securities.IndexOf(item) == -1)
                {
                    trade_registor_securities.Add(item);
                    need_reset_register = true;
                }
            }

            // The full set is resubscribed instead of just the new codes, because
            // SubscribeRealtimeV2 receives the whole trade_registor_securities list.
            if (need_reset_register == true)
            {
                push_jobs?.Stop();
                push_jobs?.Clear();
                do_subscript();
            }
        }

        /// <summary>
        /// For each resolved security that was registered, the security is removed and the running
        /// jobs are stopped; the subscription is rebuilt for the remaining set, or left stopped
        /// when none remain.
        /// </summary>
        private void handle_unregistor_code(SearchLikeSecurityReplyData reply_data)
        {
            var unregis_list = reply_data.securities;
            if (unregis_list == null || unregis_list.Count <= 0)
                return;

            foreach (var item in unregis_list)
            {
                bool remove_flag = false;
                // Securities that were not registered are skipped and do not touch the
                // subscription.
                if (trade_registor_securities.IndexOf(item) >= 0)
                {
                    trade_registor_securities.Remove(item);
                    remove_flag = true;
                }
                if (remove_flag == true)
                {
                    push_jobs?.Stop();
                    push_jobs?.Clear();

                    // With no securities left, the method leaves the subscription stopped instead
                    // of subscribing to an empty list.
                    if (trade_registor_securities.Count <= 0)
                        return;

                    do_subscript();
                }
            }
        }

        /// <summary>
        /// Chooses the data path by period: "8192" fetches trend data one security at a time before
        /// the final realtime request, and any other value makes one realtime request and replies
        /// at once.
        /// </summary>
        private async void handle_hq_xml_from_xiadan(SomeData3 user_data, SearchLikeSecurityReplyData reply_data)
        {
            var req_list = reply_data.securities;

            // A fixed extra security is appended to every quote request's list, so the reply
            // always contains its codeindex as well as the requested ones.
            req_list?.Add(new Security("USHI", "1A0001"));

            if (req_list != null && req_list.Count > 0)
            {
                // In the trend path, user_data is passed as both data arguments, so the final
                // realtime request uses its fields and xml_doc.
                if (user_data.period_str == "8192")
                {
                    request_data_next(req_list, 0, user_data.ex_fields, user_data, user_data, user_data.period_str, false);
                }
                else
                {
                    // The realtime reply is read with the same field list, and the reply XML gets
                    // one datacol item per returned field.
                    var rspv2 = await NewProtocol.DataCenter.RequestRealtimeV2(req_list, user_data.fields);
                    var data = new RealtimeReplyData(rspv2, user_data.fields);
                    handl_realtime_data_from_xml(user_data.xml_doc, data, user_data.period_str);
                }
            }
        }

        /// <summary>
        /// Rebuilds the push subscription from trade_registor_securities and trade_registor_fields;
        /// the UI callback is created on first use, and old jobs are stopped first so pushes are
        /// never doubled.
        /// </summary>
        private void do_subscript()
        {
            if (DoPushAction == null)
                DoPushAction = new Action<DataResponse>(DoPushUI);
            push_jobs?.Stop();
            push_jobs?.Clear();

            // When the parent control is hidden, no jobs are created and push_jobs stays empty
            // until a later register or unregister request calls this again.
            if (_parentControl.IsVisible)
            {
                foreach (DataPushJob pushJob in NewProtocol.DataCenter.SubscribeRealtimeV2(trade_registor_securities, trade_registor_fields))
                {
                    push_jobs.Add(pushJob);
                    // Every new job routes its pushes through do_push.
                    pushJob.Pushed += do_push;
                }
            }
        }

        /// <summary>
        /// Pushes may arrive off the UI thread, so each response is queued to the application
        /// dispatcher without blocking the pushing thread.
        /// </summary>
        private void do_push(DataPushJob pushJob, DataResponse rsp_v2)
        {
            Application.Current.Dispatcher.BeginInvoke(DoPushAction, rsp_v2);
        }

        /// <summary>
        /// Runs on the dispatcher thread; the response is read as DataResponseV2 for
        /// GenericSubscribePushData before codes are checked.
        /// </summary>
        void DoPushUI(DataResponse rsp_v2)
        {
            GenericSubscribePushData reply = new GenericSubscribePushData(rsp_v2 as DataResponseV2);
            notify_trade_code_changed(reply);
        }

        private void handl_realtime_data_from_xml(XmlDocument xm, RealtimeReplyData data1, string period)
        {
            handle_request_HQ_securities_realtime(xm, data1, period, false);
        }

        /// <summary>
        /// Collects the pushed rows whose full_code parses to a registered security and, if any
        /// match, sends a notify_stockcode XML listing their codes to the first Xiadan window.
        /// </summary>
        private void notify_trade_code_changed(GenericSubscribePushData reply)
        {
            var code_list = new List<Security>();
            foreach (var item in reply.data)
            {
                try
                {
                    // Rows for securities unregistered since the push started are dropped here, so
                    // the window is told only about codes it still watches.
                    Security current_sec = Security.FromString(item[QuoteFields.full_code].ValueAsString());
                    if (trade_registor_securities.IndexOf(current_sec) >= 0)
                    {
                        code_list.Add(current_sec);
                    }
                }
                catch (Exception eError)
                {
                    throw eError;
                }
            }

            // A push with no registered codes sends nothing.
            if (code_list.Count <= 0)
                return;
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(reply_hq_notify_code_change);

            XmlNode notify_node = xml.SelectSingleNode("reply/notify_stockcode");

            foreach (var item in code_list)
            {
                XmlElement codeindex = xml.CreateElement("item");
                // Only the code is written, without its market, so the same code in two markets
                // appears as two identical items.
                codeindex.InnerText = item.Code.ToString();
                notify_node.AppendChild(codeindex);
            }

            var xml_content = xml.InnerXml;
            // GetFirstHandle returns -1 when no Xiadan window is registered, and IsWindow then
            // reports false.
            var xiadan = GetFirstHandle("Xiadan");
            // A vanished Xiadan window clears the registered securities and stops the push jobs,
            // so no further pushes arrive for it.
            if (!Hevo.UI.Theming.WinApi.IsWindow(new IntPtr(xiadan)))
            {
                trade_registor_securities.Clear();
                push_jobs?.Stop();
                push_jobs?.Clear();
            }
            // The owner must be a WPF Window, because its native handle is used as the sending
            // window.
            var window = _ownerWindow as Window;
            if (window == null)
                return;
            // The length passed is the string's character count, not a byte count.
            Helpers.SendCopyXmlData(new WindowInteropHelper(window).Handle, new IntPtr(xiadan), xml_content, xml_content.Length, true);
        }

        /// <summary>
        /// Splits on commas, CR, LF and semicolons, then each piece on '='; a piece needs a
        /// non-empty key and value to be kept, and a later duplicate key overwrites an earlier one.
        /// Null or empty input gives an empty dictionary.
        /// </summary>
        public Dictionary<string, string> parse_text(string pszBuffer)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            try
            {
                if (string.IsNullOrEmpty(pszBuffer))
                    return result;
                string[] arrytemp = pszBuffer.Split(',', '\r', '\n', ';');

                foreach (var t in arrytemp)
                {
                    // Only the text before the second '=' is kept: "a=b=c" yields key "a" with
                    // value "b", and a piece without '=' is skipped.
                    string[] kvp = t.Split('=');
                    if (kvp.Length >= 2)
                    {
                        string strkey = kvp[0];
                        string strvalue = kvp[1];
                        if (!(string.IsNullOrEmpty(strkey)) && !(string.IsNullOrEmpty(strvalue)))
                        {
                            result[strkey] = strvalue;
                        }
                    }
                }


            }
            catch (Exception eError)
            {
                throw eError;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Opens the quotation page and then applies the first resolved security through the
        /// keyboard_elf_result_cast command; an empty or null result changes nothing.
        /// </summary>
        private void go_to_quotation_page(SearchLikeSecurityReplyData reply_data)
        {
            var list_securities = reply_data.securities;

            if (list_securities != null && list_securities.Count > 0)
            {
                // from_type marks the selection as coming from the trade page, so the command
                // handler can tell it apart from keyboard search.
                var args_cast = new KeyboardElfResultCastArgs { new_security = list_securities[0], from_type = where_from_type.trade_page };

                // The page switch comes first, so the command acts on the page that is now
                // showing.
                _ownerWindow.MainWidget.GotoPage(PageNames.QuotationPage, null);
                ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(args_cast, _ownerWindow as FrameworkElement);
            }
        }

        #region Private Func

        /// <summary>
        /// Returns the handle of the first entry registered under name, in list order, or -1 when
        /// none exists.
        /// </summary>
        private int GetFirstHandle(string name)
        {
            foreach (var item in Hevo.Sdk.XiaDanHelper.ListhWndLogin)
            {
                if (item.ExeName.Equals(name))
                {
                    return item.handle;
                }
            }

            return -1;
        }


        /// <summary>
        /// Finds the entry matching both name and handle, so a window that registered under another
        /// name, or a stale handle, gives null.
        /// </summary>
        private Hevo.Sdk.XiaDanHelper.HwndLoginClass GetDataByHandle(string name, int _handle)
        {
            foreach (var item in Hevo.Sdk.XiaDanHelper.ListhWndLogin)
            {
                if (item.ExeName.Equals(name) && item.handle == _handle)
                {
                    return item;
                }
            }

            return null;
        }

        private void handle_cpydata_writedes(int hWnd, string lpData)
        {
            if (string.IsNullOrEmpty(lpData))
                return;
            // The sender is stored as the trading handle before the message is parsed, even if no
            // file ends up written.
            Hevo.Sdk.trader_instance.instance.handle_xiadan = (IntPtr)hWnd;

            int nSub_pos_source, nSub_pos_data, sub_pos_slash, nfile_Length, nstr_value;
            byte[] byte_des;
            String str_source, str_data;

            string str_key = lpData;

            nSub_pos_source = str_key.IndexOf("source=");
            nSub_pos_data = str_key.IndexOf("data=");

            // The last backslash in the whole message marks where the directory part of the target
            // path ends.
            sub_pos_slash = str_key.LastIndexOf(@"\");

            // The path part needs at least three characters between "source=" and "data=" because
            // the two characters before "data=" are dropped; example: source at 0 and data at 15
            // gives the path lpData[7..12].
            if (-1 != nSub_pos_source && nSub_pos_data > nSub_pos_source + 9)
            {
                str_source = System.AppDomain.CurrentDomain.BaseDirectory + "users\\" + str_key.Substring(nSub_pos_source + 7, nSub_pos_data - nSub_pos_source - 9);

                // The directory runs from after "source=" up to and including the last backslash,
                // so its parents can be created before the file is opened.
                string str_dir = System.AppDomain.CurrentDomain.BaseDirectory + "users\\" +
                    str_key.Substring(nSub_pos_source + 7, sub_pos_slash - nSub_pos_source - 7 + 1);

                str_data = str_key.Substring(nSub_pos_data + 5);

                string str_users_root = System.AppDomain.CurrentDomain.BaseDirectory + "users\\";
                // Both the file and its directory must resolve inside the users folder, so paths
                // using ".." or rooted paths that leave it are rejected.
                if (!is_path_under_folder(str_source, str_users_root) || !is_path_under_folder(str_dir, str_users_root))
                    return;

                string passwd = Codecs.DigestString(" ", false);

                try
                {
                    // Missing parent folders are created; an existing file is truncated by
                    // FileMode.Create.
                    Directory.CreateDirectory(str_dir);
                    FileStream Pbfile = System.IO.File.Open(str_source, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);

                    // The length is counted in bytes of the system default ANSI encoding, not in
                    // characters.
                    nfile_Length = System.Text.Encoding.Default.GetBytes(str_data).Length;
                    // Rounds up to a multiple of 8: 13 bytes give ((12)/8+1)*8 = 16, 16 bytes stay
                    // 16, and 0 bytes give 8 since -1/8 is 0 in C#.
                    nstr_value = ((nfile_Length - 1) / 8 + 1) * 8;
                    var DesTarget = new Hevo.Util.Packet_Des();
                    byte_des = new byte[nstr_value];
                    DesTarget.do_des(str_data, ref byte_des, nfile_Length, passwd);
                    // The whole padded buffer is written, so the file length is always a multiple
                    // of 8.
                    Pbfile.Write(byte_des, 0, nstr_value);
                    Pbfile.Close();
                }
                catch (Exception eError)
                {
                    throw eError;
                }
            }
        }

        /// <summary>
        /// Both paths are made absolute, which resolves "." and "..", and trailing separators are
        /// trimmed before the case-insensitive comparison.
        /// </summary>
        private static bool is_path_under_folder(string path, string folder)
        {
            string root = Path.GetFullPath(folder).TrimEnd('\\', '/');
            string full = Path.GetFullPath(path).TrimEnd('\\', '/');
            // The separator after root stops a sibling such as "users2" from passing as inside
            // "users"; the folder itself counts as inside.
            return full.Equals(root, StringComparison.OrdinalIgnoreCase)
                || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// On a sync_state=2 notice, the queued button and sync commands are purged; the notice
        /// text is then always forwarded to trader_instance as a login event.
        /// </summary>
        private void handle_cpydata_notify_sync_state(string str_ret)
        {
            string tmp = string.Format("{0}", str_ret);

            // The substring may appear anywhere in the text, so "sync_state=2" inside a longer
            // value also matches.
            int nFind = str_ret.IndexOf("sync_state=2");
            if (-1 != nFind)
            {
                for (int i = 0; i < Hevo.Sdk.trader_instance.instance.m_list_xiadan_queue.Count; i++)
                {
                    string str_cmd = Hevo.Sdk.trader_instance.instance.m_list_xiadan_queue[i].str_cmd;
                    if ((0 == string.Compare(str_cmd, XD_ZYY_MAIRU, true))
                        || (0 == string.Compare(str_cmd, XD_ZYY_MAICHU, true))
                        || (0 == string.Compare(str_cmd, XD_ZYY_TONGBU, true))
                        || (0 == string.Compare(str_cmd, XD_ZYY_BTNCLICKED, true)))
                    {
                        // After RemoveAt the next item shifts into index i, so the decrement makes
                        // the loop re-check that slot instead of skipping it.
                        Hevo.Sdk.trader_instance.instance.m_list_xiadan_queue.RemoveAt(i);
                        i--;
                    }
                }
            }

            // Forwarded whether or not anything was purged, with EVT_XIADAN_LOGIN as the event id.
            Hevo.Sdk.trader_instance.instance.do_invoke(EVT_XIADAN_LOGIN, tmp);
        }

        #endregion
        /// <summary>
        /// Appends one codeindex per returned security to reply/dataresult and sends the finished
        /// document to the first Xiadan window. For period "8192", fields 1 and 0xA are filled from
        /// the cached trend series instead of the realtime value.
        /// </summary>
        private void handle_request_HQ_securities_realtime(XmlDocument user_data, RealtimeReplyData data2, string period, bool is_push)
        {

            var xml_d = user_data;

            // The document passed in is modified in place, so calling twice with one document
            // would append the securities twice.
            XmlNode reply_node_ = xml_d.SelectSingleNode("reply/dataresult");

            foreach (var item in data2.data)
            {
                XmlElement codeindex = xml_d.CreateElement("codeindex");

                var security = item.Key;
                // market holds the old numeric market id, hand holds shares per trading unit, and
                // dec holds decimal digits, all taken from the security's market info.
                XmlAttribute xml_attr = xml_d.CreateAttribute("market");
                xml_attr.Value = security.Market.Info.OldID.ToString();
                codeindex.Attributes.Append(xml_attr);
                xml_attr = xml_d.CreateAttribute("code");
                xml_attr.Value = security.Code.ToString();
                codeindex.Attributes.Append(xml_attr);
                xml_attr = xml_d.CreateAttribute("hand");
                xml_attr.Value = security.Market.Info.ShareCountPerUnit.ToString();
                codeindex.Attributes.Append(xml_attr);
                xml_attr = xml_d.CreateAttribute("dec");
                xml_attr.Value = security.Market.Info.DecimalDigits.ToString();
                codeindex.Attributes.Append(xml_attr);

                XmlElement datacol = xml_d.CreateElement("datacol");

                codeindex.AppendChild(datacol);

                foreach (var item_fil in item.Value)
                {
                    // Field 5 is left out of datacol, and field 55 becomes a name attribute on
                    // codeindex instead of an item.
                    if (item_fil.Key.FieldID == 5)
                    {
                        continue;
                    }
                    else if (item_fil.Key.FieldID == 55)
                    {

                        xml_attr = xml_d.CreateAttribute("name");
                        xml_attr.Value = item_fil.Value.ValueAsString();
                        codeindex.Attributes.Append(xml_attr);
                    }
                    else
                    {
                        uint hext_field = 0;

                        uint field_type;
                        // The output id ORs the type bits from FieldTree.ids_map back onto the
                        // plain field id, with 0x5000 when the field is missing from the map;
                        // example: field 10 unmapped gives 10 | 0x5000 = 0x500A.
                        if (FieldTree.ids_map.TryGetValue(item_fil.Key, out field_type))
                        {
                            hext_field = item_fil.Key.FieldID | field_type;
                        }
                        else
                        {
                            field_type = 0x5000;
                            hext_field = item_fil.Key.FieldID | field_type;
                        }

                        XmlElement ref_code_node = xml_d.CreateElement("item");
                        xml_attr = xml_d.CreateAttribute("id");
                        xml_attr.Value = hext_field.ToString();
                        ref_code_node.Attributes.Append(xml_attr);
                        xml_attr = xml_d.CreateAttribute("value");

                        // Each value ends with a tab; a bad or non-numeric value is a lone tab,
                        // and a number uses four decimals, so 12.5 becomes "12.5000\t".
                        string result = "\t";
                        double val;

                        if (!item_fil.Value.IsBad() && item_fil.Value.TryValueAsDouble(out val))
                        {
                            result = val.ToString("F4");
                            result += "\t";
                        }
                        // Field 1 is always written as "0\t" outside period "8192"; in that period
                        // it becomes the tab-joined times of the cached trend points, converted
                        // with to_hexin_time.
                        if (item_fil.Key.FieldID == 1)
                        {
                            if (period != "8192")
                                result = "0\t";
                            else
                            {
                                TrendReplyData true_data = null;
                                result = "";
                                if (dic_sec_to_data.TryGetValue(security, out true_data))
                                {
                                    foreach (var value_date in true_data.data)
                                    {
                                        var val_date = Ths.Sdk.ThsSdkHelper.to_hexin_time(value_date.date_time);
                                        result += val_date.ToString() + '\t';
                                    }
                                }
                                else
                                {
                                    result = "0\t";
                                }
                            }
                        }
                        else if (item_fil.Key.FieldID == 0xA && period == "8192")
                        {
                            // In period "8192", field 0xA becomes the tab-joined latest values of
                            // the cached trend points, with "--" written as an empty slot so
                            // positions stay aligned with the times.
                            TrendReplyData true_data = null;
                            if (dic_sec_to_data.TryGetValue(security, out true_data))
                            {
                                result = "";
                                foreach (var value_data in true_data.data)
                                {
                                    var field_value = value_data.field_values[QuoteFields.latest];
                                    string val_result = field_value.ValueAsString();
                                    if (val_result == "--")
                                        result += '\t';
                                    else
                                        result += val_result + '\t';
                                }
                            }
                            else
                                result = "0\t";
                        }
                        // Securities without cached trend data fall back to "0\t" for fields 1 and
                        // 0xA.
                        xml_attr.Value = result;
                        ref_code_node.Attributes.Append(xml_attr);

                        datacol.AppendChild(ref_code_node);
                    }
                }
                reply_node_.AppendChild(codeindex);
            }

            var xml_content = xml_d.InnerXml;
            // If no Xiadan window is registered, the target handle is -1.
            var xiadan = GetFirstHandle("Xiadan");
            var window_p = new WindowInteropHelper(_ownerWindow).Handle;

            // A first request in period "8192" is sent twice, 500 ms apart, and the thread is
            // blocked during the wait.
            if (period == "8192" && is_push == false)
            {
                Helpers.SendCopyXmlData(window_p, new IntPtr(xiadan),
                    xml_content, xml_content.Length, true);

                System.Threading.Thread.Sleep(500);
            }

            // The final send happens for every call, pushed or requested.
            Helpers.SendCopyXmlData(window_p, new IntPtr(xiadan),
                    xml_content, xml_content.Length, true);
        }

        /// <summary>
        /// Fetches trend data for each security in turn by calling itself with the next index after
        /// each await, then makes one realtime request for the whole list and builds the reply. For
        /// two securities it fetches A at index 0, B at index 1, and replies at index 2.
        /// </summary>
        private async void request_data_next(List<Security> list_security, int cur_index, IEnumerable<QuoteField> extra_fields, SomeData3 user_data, SomeData3 request_params, string period, bool is_push)
        {
            // Once every security has been fetched, the realtime request uses
            // request_params.fields, not extra_fields, so the reply combines realtime values with
            // the cached trend series.
            if (cur_index >= list_security.Count)
            {
                var rspv2 = await NewProtocol.DataCenter.RequestRealtimeV2(list_security, request_params.fields);
                var reply_data = new RealtimeReplyData(rspv2, request_params.fields);
                handle_request_HQ_securities_realtime(request_params.xml_doc, reply_data, period, is_push);
                return;
            }
            // The cache is reset only when a chain starts, so every security fetched in this chain
            // is kept until the reply is built.
            if (cur_index == 0)
            {
                dic_sec_to_data.Clear();            
            }

            // Each trend request asks only for extra_fields, which for snew includes field 10 and,
            // in this period, date_time.
            var data_v2 = await NewProtocol.DataCenter.RequestTrendV2(list_security[cur_index], "0", extra_fields);
            ConvertTimeArg convert = null;

            // Building TrendReplyData runs on the thread pool, and execution continues after the
            // await once it is done.
            var reply_data_single = await Task.Run(() => new TrendReplyData(data_v2, convert));

            // Replies with no extended data are not cached, so those securities later fall back to
            // "0\t" for fields 1 and 0xA.
            if (reply_data_single != null && reply_data_single.data_ex != null && reply_data_single.data_ex.Count > 0)
            {
                dic_sec_to_data[list_security[cur_index]] = reply_data_single;
            }

            cur_index++;

            // The recursive call is not awaited, but each step awaits its own requests before
            // calling the next one, so the requests still run one after another.
            request_data_next(list_security, cur_index, extra_fields, user_data, request_params, period, is_push);
        }
    }
}
