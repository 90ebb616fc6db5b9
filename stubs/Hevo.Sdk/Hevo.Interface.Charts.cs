// Stand-in for the platform SDK (namespaces Hevo.Interface, Hevo.Interface.ChartEx): the cast
// groups that link widgets (a security chosen in one widget goes to the widgets of its group),
// the interfaces of widgets that show a security or keep DIY settings, the small-chart display
// settings and the candle settings. Not the platform's code: only the members the module calls.
namespace Hevo.Interface
{
    /// <summary>A cast group, known by its number.</summary>
    public partial class WidgetGroup
    {
        public WidgetGroup(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }

    /// <summary>The platform's fixed cast groups.</summary>
    public partial class WidgetGroups
    {
        public static readonly WidgetGroup NoGroup = new WidgetGroup(-1);
        public static readonly WidgetGroup Standalone = new WidgetGroup(0);
        public static readonly WidgetGroup InLayout = new WidgetGroup(1);
        public static readonly WidgetGroup Number01 = new WidgetGroup(2);
    }
}

namespace Hevo.Interface
{
    /// <summary>A widget that shows one security.</summary>
    public partial interface ISecuritySettable
    {
        Hevo.Core.Security security { get; set; }
    }

    /// <summary>A widget of a DIY page that saves its settings as one text.</summary>
    public partial interface IDiyConfig
    {
        string GetConfig();
        void SetConfig(string config);
    }

    /// <summary>How a small chart group of a market page shows: its name and the tab it opens on.</summary>
    public partial class CustomChartDisplaySettings
    {
        /// <summary>The upper small chart, on the trend tab.</summary>
        public static readonly CustomChartDisplaySettings SmallChart1 = new CustomChartDisplaySettings(nameof(SmallChart1), Hevo.Sdk.QuotationBarCommand.Trend);

        /// <summary>The lower small chart, on the daily candle tab.</summary>
        public static readonly CustomChartDisplaySettings SmallChart2 = new CustomChartDisplaySettings(nameof(SmallChart2), Hevo.Sdk.QuotationBarCommand.Candle);

        public CustomChartDisplaySettings(string name, Hevo.Sdk.QuotationBarCommand defaultCommand)
        {
            Name = name;
            DefaultCommand = defaultCommand;
        }

        public string Name { get; }
        public Hevo.Sdk.QuotationBarCommand DefaultCommand { get; }
    }

    public partial class KeyboardElfResultCastArgs
    {
        /// <summary>The same as <see cref="NewSecurity"/>, under the name other files use.</summary>
        public Hevo.Core.Security new_security
        {
            get => NewSecurity;
            set => NewSecurity = value;
        }

        public Hevo.Sdk.where_from_type from_type { get; set; }
    }
}

namespace Hevo.Interface.ChartEx
{
    /// <summary>The candle chart's settings: which price a rise is counted from ("pre_settle" for the settlement price).</summary>
    public partial class candle_cap
    {
        public static string show_rise_type { get; set; } = string.Empty;
    }
}
