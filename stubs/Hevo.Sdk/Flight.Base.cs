// Stand-in for the platform SDK (namespace Flight.Base): the chart settings model. Not the
// platform's code: only the members the module calls.
namespace Flight.Base
{
    public class ChartLinkageConfig
    {
        public bool IsCrossLineLink { get; set; }
        public bool IsSecurityLink { get; set; }
        public bool IsPeriodLink { get; set; }
        public bool IsTimeLink { get; set; }
        public bool IsTimeRangeLink { get; set; }
    }

    public class CrossFloatConfig
    {
        public bool CrossFloatStatus { get; set; }
    }

    /// <summary>The chart display settings.</summary>
    public partial class ChartShowConfig
    {
        public int RiseAndFallMode { get; set; }
        public int TrendAxisType { get; set; }
        public bool KLineAxisOverTurn { get; set; }
        public ChartLinkageConfig ChartLinkage { get; set; } = new ChartLinkageConfig();
        public CrossFloatConfig CrossFloat { get; set; } = new CrossFloatConfig();
    }
}
