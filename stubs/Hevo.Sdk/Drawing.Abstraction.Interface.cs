// Stand-in for the platform SDK, namespace Drawing.Abstraction.Interface: the kinds of chart
// components. Not the platform's code: only the members the module calls, under the names it
// calls.
namespace Drawing.Abstraction.Interface
{
    /// <summary>The chart components whose functions a chart registers.</summary>
    public enum ComponentType
    {
        TREND,
        DAY,
        WEEK,
        MONTH,
        SEASON,
        YEAR,
        ONE_MIN,
        THREE_MIN,
        FIVE_MIN,
        FIVETEEN_MIN,
        THIRDTY_MIN,
        SIXTY_MIN,
        MULCANDLE,
        CASHFLOW,
        CASHFLOW_SHIXIN_DADAN,
        Chip,
        ChipsDistibution,
        LATEST,
        CHANGE_DIFF,
        CHANGE_DIFF_PERCENT,
        HIGH,
        LOW,
        VOLUME,
        AMOUNT,
        OTHER_INFO,
    }
}
