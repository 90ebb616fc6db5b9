// Stand-in for the platform SDK (namespaces Flight.Base, Hevo.Cbas and Hevo.Interface.Rpc): the
// product classes of contracts, the block-change event, the statistics action the competitor
// survey sends, and the console's warning-line event. Not the platform's code: only the members
// the module calls.
namespace Flight.Base
{
    public enum ProductClass
    {
        Future,
        Option,
        Combination,
        Spread,
        Arbitrage,
        期权,
    }

    /// <summary>A block of the user changed (its securities or its entry in the list).</summary>
    public partial class BlockStockSubItemChangedArg
    {
        public int BlockId { get; set; }
    }
}

namespace Hevo.Cbas
{
    public partial class HevoCbas
    {
        /// <summary>Sends a user action to the statistics server; the stand-in drops it.</summary>
        public void SendActionAnywhere(int id, string page, Hevo.Sdk.CbasInputDevice device, Hevo.Sdk.CbasUserInput input, CbasBurying burying, params string[] labels) { }
    }
}

namespace Hevo.Interface.Rpc
{
    public partial interface IConsoleEventService
    {
        /// <summary>The user's drawn warning lines changed.</summary>
        event Action WarningLineChanged;
    }
}

namespace Ths.Sdk
{
    public partial class ConsoleEventService
    {
        public event Action WarningLineChanged;

        public void RaiseWarningLineChanged() => WarningLineChanged?.Invoke();
    }
}
