// Stand-in for the platform SDK, namespace Hevo.Interface.ChartEx: chart capability flags. Not the
// platform's code: only the members the module calls, under the names it calls.

namespace Hevo.Interface.ChartEx
{
    /// <summary>The candle chart's settings: which price a rise is counted from ("pre_settle" for the settlement price).</summary>
    public partial class candle_cap
    {
        public static string show_rise_type { get; set; } = string.Empty;
    }
}
