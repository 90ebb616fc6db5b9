// Stand-in for the platform SDK, namespace Drawing.Abstraction.Interface. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Ths.Sdk, Ths.Sdk.StockNameQuery, Flight.Base,
//   Drawing.Abstraction.Interface, Hevo.Common, Hevo.Util, Hevo.Sdk.Internals, Hevo.Core.Protocols):
//   page names, link kinds, the console's chart events, the user's layout settings, contract
//   names, trading hours and the realtime request as the chart pages call them. Not the
//   platform's code: only the members the module calls. Nothing reaches a server: a request is
//   answered with an empty response, and no URL is known.
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Sdk;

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
