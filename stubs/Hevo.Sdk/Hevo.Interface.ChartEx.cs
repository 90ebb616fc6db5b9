// Stand-in for the platform SDK, namespace Hevo.Interface.ChartEx. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Hevo.Interface, Hevo.Interface.ChartEx): the cast
//   groups that link widgets (a security chosen in one widget goes to the widgets of its group),
//   the interfaces of widgets that show a security or keep DIY settings, the small-chart display
//   settings and the candle settings. Not the platform's code: only the members the module calls.

namespace Hevo.Interface.ChartEx
{
    /// <summary>The candle chart's settings: which price a rise is counted from ("pre_settle" for the settlement price).</summary>
    public partial class candle_cap
    {
        public static string show_rise_type { get; set; } = string.Empty;
    }
}
