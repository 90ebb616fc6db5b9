// Stand-in for the platform SDK, namespace Hevo.BusinessModule: the Level-2 payment service
// (billing, not rebuilt: it answers "not paid"; only a test may set otherwise), the statistics
// helpers and the quote-page instance settings. Not the platform's code: only the members the
// module calls, under the names it calls.
using System.Windows.Controls;
using Hevo.Sdk.ModuleModel;
using System.Windows;

namespace Hevo.BusinessModule
{
    public partial class Level2OnlinePaymentService
    {
        public static Level2OnlinePaymentService Instance { get; } = new Level2OnlinePaymentService();

        /// <summary>Whether the user has activated a paid Level-2 subscription: never, here.</summary>
        public static bool HadActivated { get; internal set; }

        /// <summary>Checks the Level-2 data source; the stand-in has none to check.</summary>
        public static Task EnsureLevel2SourceAsync() => Task.CompletedTask;
    }

    public static partial class CbsHelpers
    {
        /// <summary>Sends the kept status statistics; the stand-in keeps none.</summary>
        public static void PushStatusData() { }
    }

    public partial class TabItemHelp
    {
        /// <summary>A tab headed by the text of the key, holding the content; the caller adds it to the container.</summary>
        public static TabItem MakeTemp(string id, object header_content, WidgetContainer tc1)
        {
            var text = new TextBlock { Text = id };
            text.SetResourceReference(TextBlock.TextProperty, id);
            return new TabItem { Header = new Border { Child = text }, Tag = id, Content = header_content, MinWidth = tc1?.TabItemMinWidth ?? 0 };
        }
    }

    /// <summary>The chart tab last chosen in each window: the same memory as <see cref="Hevo.Sdk.QuotationInstance"/>.</summary>
    public partial class QuotationInstance
    {
        public static Hevo.Sdk.QuotationInstance instance => Hevo.Sdk.QuotationInstance.instance;
    }

    /// <summary>The days left of each product of an account, as the payment service answers.</summary>
    public partial class Level2LeftDaysResponse
    {
        public Level2LeftDaysData data { get; set; }
    }

    public partial class Level2LeftDaysData
    {
        public long currentTimestamp { get; set; }
        public List<Level2ProductLeftDays> products { get; set; }
    }

    public partial class Level2ProductLeftDays
    {
        public string sid { get; set; }
        public long deadTimestamp { get; set; }
    }

    public partial class Level2OnlinePaymentService
    {
        /// <summary>Raised when the days left may have changed.</summary>
        public static event Action UpdateDayLeftsEventHandler;

        public static void ForceUpdateDaylefts() => UpdateDayLeftsEventHandler?.Invoke();

        /// <summary>Whether each exchange's Level-2 is offered for sale; the stand-in offers none.</summary>
        public bool DLL2Enable { get; private set; }
        public bool ZZL2Enable { get; private set; }
        public bool GZL2Enable { get; private set; }
        public bool GoldL2Enable { get; private set; }

        public Task GetL2EnableConfigAsync() => Task.CompletedTask;

        /// <summary>Opens the purchase of a product; the stand-in sells nothing.</summary>
        public void ActiveLevel2(string productId, bool isRenew, bool isLevel2, Window owner) { }

        /// <summary>The days left of the products: none, as nothing is paid.</summary>
        public Task<Level2LeftDaysResponse> DoFurtureLeftDaysInfo(string productIds) => Task.FromResult<Level2LeftDaysResponse>(null);
    }

    /// <summary>The runtime monitor window of the debug build; not rebuilt, so it never opens.</summary>
    public partial class RuntimeMonitor
    {
        public static RuntimeMonitor Current { get; } = new RuntimeMonitor();

        public void OpenMonitorWindow() { }
    }
}
