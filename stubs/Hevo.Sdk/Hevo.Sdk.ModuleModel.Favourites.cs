// Stand-in for the platform SDK (namespace Hevo.Sdk.ModuleModel): the widget base class, the
// widget keys that the favourites pages and the DIY toolbox name, and the making of widgets by
// key. Not the platform's code: plain WPF controls with only the members the module calls. The
// platform's widgets are NOT rebuilt: a widget made by key is an empty placeholder, except the
// import window's, which takes the list it imports into.
using System.Windows.Controls;
using Hevo.Interface;

namespace Hevo.Sdk.ModuleModel
{
    /// <summary>The base of the platform's widgets: a Border, with the cast groups that link it to other widgets.</summary>
    public partial class Widget : Border
    {
        public WidgetGroup CastGroup { get; set; } = WidgetGroups.NoGroup;

        public List<WidgetGroup> CastGroups { get; set; } = new List<WidgetGroup>();
    }

    /// <summary>The keys under which the platform makes its widgets.</summary>
    public partial class WidgetKeys
    {
        public const string DiyBidAskBoard = "DiyBidAskBoard";
        public const string DiyCommodityCapitalTrend = "DiyCommodityCapitalTrend";
        public const string DiyCustomSecurityGridList = "DiyCustomSecurityGridList";
        public const string DiyFuturesNews = "DiyFuturesNews";
        public const string DiyPositionAnalysis = "DiyPositionAnalysis";
        public const string DiySecurityBriefBoard = "DiySecurityBriefBoard";
        public const string DiySecurityGridBlock = "DiySecurityGridBlock";
        public const string DiySecurityGridWatchList = "DiySecurityGridWatchList";
        public const string DiySecurityHeader = "DiySecurityHeader";
        public const string DiyTradeHistory = "DiyTradeHistory";
        public const string ExpressNews = "ExpressNews";
        public const string FuturesMainInvest = "FuturesMainInvest";
        public const string FuturesSecurityRank = "FuturesSecurityRank";
        public const string FuturesTradeHistoryPie = "FuturesTradeHistoryPie";
        public const string HeatRectangleMap = "HeatRectangleMap";
        public const string LiveView = "LiveView";
        public const string MainChartGroup = "MainChartGroup";
        public const string ShowImporWindows = "ShowImporWindows";
        public const string TurnoverStatistic = "TurnoverStatistic";
    }

    public static partial class ModuleHost
    {
        /// <summary>The widget of the key: the import window's takes a list to import into; any other is an empty placeholder.</summary>
        public static Widget CreateWidget(string key, object args = null) =>
            key == WidgetKeys.ShowImporWindows ? new ImportSecuritiesWidget { Tag = key } : new Widget { Tag = key };
    }

    /// <summary>The platform's import window, not rebuilt: it holds the list it imports into and where it was opened from.</summary>
    public partial class ImportSecuritiesWidget : Widget, IBlockStockSetable, IwhereFromImport
    {
        public IBlockStockChangeSetable BlockManager { get; set; }
        public bool IsFromToBlocklist { get; set; }
        public bool IsFromToFavorite { get; set; }
    }
}
