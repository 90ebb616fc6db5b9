// Stand-in for the platform SDK (namespace Hevo.BusinessModule): the Level-2 payment service and
// the statistics helpers. The payment service is the platform's billing: this stand-in answers
// "not paid, not activated" and reaches no server; only a test's own call may set otherwise.
// Not the platform's code: only the members the module calls.
namespace Hevo.BusinessModule
{
    public partial class Level2OnlinePaymentService
    {
        public static Level2OnlinePaymentService Instance { get; } = new Level2OnlinePaymentService();

        /// <summary>Whether the user has activated a paid Level-2 subscription: never, here.</summary>
        public static bool HadActivated { get; internal set; }

        /// <summary>Whether the Level-2 data source has been checked.</summary>
        public static bool Level2SourceChecked { get; private set; }

        public static Task EnsureLevel2SourceAsync()
        {
            Level2SourceChecked = true;
            return Task.CompletedTask;
        }
    }

    public static partial class CbsHelpers
    {
        /// <summary>Sends the kept status statistics; the stand-in keeps none.</summary>
        public static void PushStatusData() { }
    }
}
