// Stand-in for the platform SDK (namespaces Hevo.Sdk, Hevo.Sdk.WebIntegration and CefSharp): the
// watch list's data side, the futures-trade side's state and windows as the quote side sees
// them, and what the bridge to an external stock-trade client uses (its window handles and
// queued requests, the quote field tree, the web pages' callbacks). Not the platform's code:
// only the members the module calls. The futures-trade module, its arbitrage and smart-trade
// windows and the activity server are not rebuilt: what is asked of them is kept or dropped.
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Flight.API;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;

namespace Hevo.Sdk
{
    public enum FieldDataType
    {
        int64,
        PRICE,
        String,
    }

    public enum CbasInputDevice
    {
        Default,
        CUSTOM,
    }

    public enum CPYDATA_HQ_DATA_XML_TYPE
    {
        request_HQ,
        registor_codes,
        unregistor_codes,
    }

    /// <summary>The watch list changed: what was added and what removed.</summary>
    public partial class SelfStockChangedEventArgs : EventArgs
    {
        public List<Security> Added { get; set; }
        public List<Security> Removed { get; set; }
    }

    public delegate void SelfStockChangedEventHandler(object sender, SelfStockChangedEventArgs e);

    public partial class SelfStockChangedEventArgsDto
    {
        public List<SecurityDto> Added { get; set; }
        public List<SecurityDto> Removed { get; set; }
    }

    /// <summary>The data process's side of the watch list.</summary>
    public partial interface ISelfStockRpcService
    {
        event Action<SelfStockChangedEventArgsDto> SelfStockChanged;
        event Action MarkChanged;
        Task<List<SecurityDto>> Query();
        void Add(SecurityDto security, bool addToBegin);
        void AddRange(List<SecurityDto> securities, bool addToBegin);
        void Remove(SecurityDto security);
        void RemoveRange(List<SecurityDto> securities);
        bool Contains(SecurityDto security);
        void MoveSecuritiesBefore(SecurityDto target, List<SecurityDto> securities);
        void MoveSecuritiesAfter(SecurityDto target, List<SecurityDto> securities);
        void MoveSecuritiesToEnd(List<SecurityDto> securities);
        void MoveSecuritiesToBegin(List<SecurityDto> securities);
        void NotifyMarkChanged();
        bool GetIsSelfStockChanged();
    }

    /// <summary>The marks of the watch list's securities, read from the user's files; the stand-in reads none.</summary>
    public partial class SelfStockManager
    {
        public static SelfStockManager instance { get; } = new SelfStockManager();

        public void reload() { }
    }

    /// <summary>The futures-trade side, as the quote side reaches it.</summary>
    public partial interface IFutureOrderHelperService
    {
        void ShowFuturewMainWindow(StartType startType, string companyName);
        void ShowMultiAccoutWindow();
        void ExcuteExitCurrentAccount();
        void StockOptionExcuteExitCurrentAccount();
        void ExcuteOnTradeToolBarVisibleChanged();
        void SendHevoMsgAsync(MsgType msgType, string msg);
        void LoginFuture(StartType startType, string otherMsg);
        void LoginStockOption(StartType startType, string otherMsg);
    }

    /// <summary>Whether the futures and the stock-option accounts are signed in to trading: not until the trade side says so.</summary>
    public static partial class FlightCacheHelper
    {
        public static FlightState FuturesLoginState { get; set; } = FlightState.None;
        public static FlightState StockOptionLoginState { get; set; } = FlightState.None;
    }

    /// <summary>The smart-trade strategies of the accounts; the stand-in runs none.</summary>
    public partial class SmartTradeManager
    {
        private static readonly SmartTradeManager _instance = new SmartTradeManager();

        public static SmartTradeManager GetInstance() => _instance;

        public bool IsHaveRunningSmartTradeStrategy(BrokerAccount account) => false;

        public void StopRunningSmartTradeStrategy(BrokerAccount account) { }
    }

    /// <summary>Reports the progress of promotional activities to the activity server; nothing is sent here.</summary>
    public static partial class ActivityManager
    {
        public static void UploadActivitiesProgress(BrokerAccount account, bool isExit) { }
    }

    /// <summary>The arbitrage module's windows; the module is not rebuilt, so none is shown.</summary>
    public static partial class DiyArbitrageWindowManager
    {
        public static void ShowArbitrageOrderWindow(Security security) { }

        public static void ShowDiySettingWindow(bool gotoStrategySetting) { }

        public static void ShowStrategyManagementWindow(TabPage page) { }
    }

    /// <summary>The main widget of a layout window: it shows the product's pages by name.</summary>
    public partial class ProductWidget
    {
        public string CurrentPageName { get; private set; }
    }

    public partial class LayoutWindow
    {
    }

    /// <summary>A console command: a routed command executed on a target element.</summary>
    public partial class ConsoleCommand
    {

        public void ExecuteCommand(object parameter, IInputElement target) => Command.Execute(parameter, target);
    }

    public partial class ConsoleCommands
    {
    }

    /// <summary>The external stock-trade clients ("Xiadan") that announced their windows.</summary>
    public partial class XiaDanHelper
    {
        public static List<HwndLoginClass> ListhWndLogin { get; } = new List<HwndLoginClass>();

        public class HwndLoginClass
        {
            public string ExeName { get; set; }
            public int handle { get; set; }
            public bool is_login { get; set; }
        }
    }

    /// <summary>A request to the stock-trade client, kept until it is signed in.</summary>
    public partial class XiadanQueueNode
    {
        public string str_StockCode { get; set; }
        public string str_XMLData { get; set; }
        public string str_cmd { get; set; }
    }

    /// <summary>The stock-trade client's session: its window, account, queued requests and positions.</summary>
    public partial class trader_instance
    {
        public static trader_instance instance { get; } = new trader_instance();

        public string account_trade_code { get; set; }
        public IntPtr handle_xiadan { get; set; }
        public bool is_loging { get; set; }
        public List<XiadanQueueNode> m_list_xiadan_queue { get; } = new List<XiadanQueueNode>();
        public Dictionary<string, KeyValuePair<double, double>> m_dic_position { get; } = new Dictionary<string, KeyValuePair<double, double>>();

        /// <summary>Hands an event of the stock-trade client to the platform's listeners; the stand-in has none.</summary>
        public void do_invoke(int eventId, string data) { }
    }

    /// <summary>Sends commands to the stock-trade client; the stand-in keeps the commands sent.</summary>
    public partial class trade_commands
    {
        public static trade_commands instance { get; } = new trade_commands();

        public List<(string Cmd, string Code, string Xml, int Handle)> Sent { get; } = new List<(string, string, string, int)>();

        public void FastCallXiadanSingle(string cmd, string code, string xml, bool a, bool b, bool c, bool d, int hWnd)
        {
            lock (Sent)
                Sent.Add((cmd, code, xml, hWnd));
        }
    }

    /// <summary>The quote fields by name and their type bits; the stand-in holds none until added.</summary>
    public partial class FieldTree
    {
        public static Dictionary<string, Field> fields_map { get; } = new Dictionary<string, Field>();
        public static Dictionary<Field, uint> ids_map { get; } = new Dictionary<Field, uint>();
    }

    /// <summary>What a request from the stock-trade client asks for and how the reply is built.</summary>
    public partial class SomeData3
    {
        public List<QuoteField> fields { get; set; }
        public List<QuoteField> ex_fields { get; set; }
        public XmlDocument xml_doc { get; set; }
        public string period_str { get; set; }
    }

    public partial class ConvertTimeArg
    {
    }

    /// <summary>One point of a trend: its time and values.</summary>
    public partial class TrendPoint
    {
        public DateTime date_time { get; set; }
        public Dictionary<QuoteField, FieldValue> field_values { get; } = new Dictionary<QuoteField, FieldValue>();
    }

    /// <summary>A trend read from a response. The stand-in's responses carry no points.</summary>
    public partial class TrendReplyData
    {
        public TrendReplyData(DataResponse response, ConvertTimeArg convert) { }

        public List<TrendPoint> data { get; } = new List<TrendPoint>();
        public List<TrendPoint> data_ex { get; } = new List<TrendPoint>();
    }

    /// <summary>The rows of a subscription's push. The stand-in's pushes carry none.</summary>
    public partial class GenericSubscribePushData
    {
        public GenericSubscribePushData(DataResponseV2 response) { }

        public List<Dictionary<QuoteField, FieldValue>> data { get; } = new List<Dictionary<QuoteField, FieldValue>>();
    }

    /// <summary>The platform's digests. Not rebuilt: the stand-in computes none and answers empty.</summary>
    public partial class Codecs
    {
        public static string DigestString(string text, bool upper) => string.Empty;
    }

    public partial class Helpers
    {
        /// <summary>The name of the signed-in Windows user.</summary>
        public static string GetCurUserName() => Environment.UserName;

        /// <summary>Sends XML text to another window with WM_COPYDATA.</summary>
        public static void SendCopyXmlData(IntPtr from, IntPtr to, string xml, int length, bool sync) =>
            Hevo.UI.Theming.WinApi.SendCopyData(from, to, xml);
    }

    /// <summary>The users for whom diagnostics are written to files; none by default.</summary>
    public partial class RuntimeMonitor
    {
        public static List<string> ListUsers { get; } = new List<string>();
    }
}

namespace Hevo.Sdk.WebIntegration
{
    /// <summary>The callbacks that the product's web pages registered with the host.</summary>
    public partial class cefWebCenter
    {
        public static cefWebCenter instance { get; } = new cefWebCenter();

        public CefSharp.IJavascriptCallback event_callback { get; set; }
        public int type { get; set; }
        public Dictionary<string, CefSharp.IJavascriptCallback> callbacktype_dic { get; } = new Dictionary<string, CefSharp.IJavascriptCallback>();
    }
}

namespace CefSharp
{
    /// <summary>A function of a web page that the host may call.</summary>
    public partial interface IJavascriptCallback
    {
        bool CanExecute { get; }
        Task ExecuteAsync(params object[] parms);
    }
}

