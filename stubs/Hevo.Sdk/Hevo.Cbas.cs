// Stand-in for the platform SDK, namespace Hevo.Cbas: the usage-statistics client: it keeps the
// current page path and sends nothing. Not the platform's code: only the members the module calls,
// under the names it calls.
using Hevo.Sdk;

namespace Hevo.Cbas
{
    public enum CbasBurying
    {
        Default, None, CbasBuryingNone, NoBurying, No, Yes, Zero, Common, Normal, NormalDown, UserAction,
        ClickButton, Attributed, Exposure, HandPick, KLineChartCommon, Reset, Show, clickCbas, viewCbas, favourite,
        _SelfStockSummaryEntrance,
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

    /// <summary>The statistics client's cache of unsent actions; the stand-in keeps none.</summary>
    public partial class HevoCbas
    {
        public static HevoCbas Current { get; } = new HevoCbas();

        public void PushCacheData() { }

        public void PushAll() { }
    }

    public partial class HevoCbas
    {
        /// <summary>Sends a user action to the statistics server; the stand-in drops it.</summary>
        public void SendActionAnywhere(int id, string page, Hevo.Sdk.CbasInputDevice device, Hevo.Sdk.CbasUserInput input, CbasBurying burying, params string[] labels) { }
    }
}
