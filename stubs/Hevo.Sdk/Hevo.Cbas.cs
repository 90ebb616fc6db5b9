// Stand-in for the platform SDK (namespace Hevo.Cbas): the usage-statistics client. The
// platform sends each user action to its statistics server; this stand-in keeps the current
// page path and drops the actions. Not the platform's code: only the members the module calls.
namespace Hevo.Cbas
{
    public enum CbasBurying
    {
        Default, None, CbasBuryingNone, NoBurying, No, Yes, Zero, Common, Normal, NormalDown, UserAction,
        ClickButton, Attributed, Exposure, HandPick, KLineChartCommon, Reset, Show, clickCbas, viewCbas, favourite,
    }

    public enum CbasUserInput
    {
        Default, INPUT, LeftButtonDown, DoubleClick, Hover, Roll, RollUp, RollDown,
    }

    public enum QuoteExceptionBurying
    {
        None,
    }

    /// <summary>The keys held down with an action.</summary>
    public class CbasKeyInput
    {
        public static CbasKeyInput NoneKey => new CbasKeyInput();

        public bool Ctrl_press { get; set; }
        public bool Shift_press { get; set; }
        public bool Alt_press { get; set; }
        public int Key_value { get; set; }
    }

    /// <summary>The mouse input of an action.</summary>
    public class CbasMouseInput
    {
        public static CbasMouseInput NoneMouse => new CbasMouseInput();
        public static CbasMouseInput LeftButtonDown => new CbasMouseInput { Left_value = CbasUserInput.LeftButtonDown };

        public CbasUserInput Left_value { get; set; }
    }

    /// <summary>Sends usage actions. Here they are dropped; only the page path is kept.</summary>
    public static partial class CbasControl
    {
        private static readonly Dictionary<int, string> _path = new Dictionary<int, string>();

        public static void SendActionAnywhere(int id, string page, CbasKeyInput key, CbasMouseInput mouse, CbasBurying burying, object extra, params string[] labels) { }

        public static void SendActionInPage(int id, CbasKeyInput key, CbasMouseInput mouse, params string[] labels) { }

        public static void SendActionInPage(int id, CbasBurying burying, params string[] labels) { }

        public static void SendActionOnce(int id, string page, string name, CbasKeyInput key, CbasMouseInput mouse, CbasBurying burying, params string[] labels) { }

        public static void SendReplayCbasLogAnywhere(int id, string page, CbasKeyInput key, CbasMouseInput mouse, CbasBurying burying, object extra, params string[] labels) { }

        public static void SendQuoteExceptionLog(long id, object extra, string page, QuoteExceptionBurying burying, params string[] labels) { }

        public static void CBASSendNavigation(object selectedItem, bool isClick = false) { }

        public static void SetCurPath(int level, string name, bool send = true)
        {
            lock (_path)
                _path[level] = name;
        }

        public static string GetCurPath(int level)
        {
            lock (_path)
                return _path.TryGetValue(level, out var name) ? name : string.Empty;
        }
    }
}

namespace Hevo.Cbas
{
    /// <summary>The statistics client's cache of unsent actions; the stand-in keeps none.</summary>
    public partial class HevoCbas
    {
        public static HevoCbas Current { get; } = new HevoCbas();

        public void PushCacheData() { }

        public void PushAll() { }
    }
}
