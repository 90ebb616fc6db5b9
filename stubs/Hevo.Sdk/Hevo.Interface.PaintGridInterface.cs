// Stand-in for the platform SDK, namespace Hevo.Interface.PaintGridInterface: the option kinds of
// the grids. Not the platform's code: only the members the module calls, under the names it calls.
namespace Hevo.Interface.PaintGridInterface
{
    /// <summary>Which options of a chain are shown.</summary>
    public enum OptionType
    {
        CallOptions,
        OutMoney,
        InMoney,
    }

    /// <summary>Which sides of an option chain are shown.</summary>
    public enum OptionKindType
    {
        Both,
        Call,
        Put,
    }
}
