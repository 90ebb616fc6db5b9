// Stand-in for the platform SDK (namespace Hevo.Sdk.ModuleModel): the widget base class, the
// widget container (a tab control that holds widgets), the widget keys and the owner-window
// lookup. Not the platform's code: plain WPF controls with only the members the module calls.
using System.Windows;
using System.Windows.Controls;
using Hevo.Interface;
using Hevo.UI.Controls;

namespace Hevo.Sdk.ModuleModel
{
    /// <summary>
    /// The base of the platform's widgets: a Border whose Child is the widget's content, with
    /// the cast group that links it to other widgets and the data-feed hooks a page calls.
    /// </summary>
    public partial class Widget : Border, IDisposable
    {
        public WidgetGroup CastGroup { get; set; } = WidgetGroups.NoGroup;

        public virtual bool isLogicSealMember { get; set; }

        public virtual void MarketChanged(string market) { }

        public virtual void StartDataFeed() { }

        public virtual void StopDataFeed() { }

        public virtual void Dispose() { }
    }

    /// <summary>
    /// The platform's widget container: a user control whose content is a tab control; each
    /// widget it holds is the content of one tab.
    /// </summary>
    public partial class WidgetContainer : UserControl
    {
        private bool _headerHidden;

        public WidgetContainer() : this(true) { }

        /// <param name="isCanDrag">The platform's drag-and-drop of tabs; the stand-in drags nothing.</param>
        public WidgetContainer(bool isCanDrag)
        {
            Content = InnerTab;
        }

        public HevoTabControl InnerTab { get; } = new HevoTabControl();

        /// <summary>Hides the tab headers; the selected widget still shows.</summary>
        public void HideHeader(bool withAnimation = true)
        {
            _headerHidden = true;
            foreach (var item in InnerTab.Items.OfType<TabItem>())
                item.Visibility = Visibility.Collapsed;
        }

        /// <summary>Makes the widget the container's only tab, headed by the given text.</summary>
        public void SetSingleWidget(UIElement widget, string headerKey = "", string header = "", Visibility headerVisibility = Visibility.Visible)
        {
            InnerTab.Items.Clear();
            InnerTab.Items.Add(new TabItem
            {
                Header = header,
                Tag = headerKey,
                Content = widget,
                Visibility = _headerHidden ? Visibility.Collapsed : headerVisibility,
            });
            InnerTab.SelectedIndex = 0;
        }
    }

    /// <summary>The keys under which the platform makes its widgets.</summary>
    public partial class WidgetKeys
    {
        public const string BidAskBoard = "BidAskBoard";
        public const string BidAskRankBoard = "BidAskRankBoard";
        public const string BigTradeHistory = "BigTradeHistory";
        public const string CapitalFlow = "CapitalFlow";
        public const string ChartGroup = "ChartGroup";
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
        public const string DrawlineControl = "DrawlineControl";
        public const string ExpressNews = "ExpressNews";
        public const string FuturePosition = "FuturePosition";
        public const string FuturesBidAskBoard = "FuturesBidAskBoard";
        public const string FuturesMainInvest = "FuturesMainInvest";
        public const string FuturesNews = "FuturesNews";
        public const string FuturesOneBidAsk = "FuturesOneBidAsk";
        public const string FuturesProductChains = "FuturesProductChains";
        public const string FuturesSecurityRank = "FuturesSecurityRank";
        public const string FuturesTradeHistory = "FuturesTradeHistory";
        public const string FuturesTradeHistoryPie = "FuturesTradeHistoryPie";
        public const string HeatRectangleMap = "HeatRectangleMap";
        public const string HkExtra = "HkExtra";
        public const string HkNewSharePage = "HkNewSharePage";
        public const string HkSeats = "HkSeats";
        public const string Level2BigTradeHistory = "Level2BigTradeHistory";
        public const string LimitUpperGrid = "LimitUpperGrid";
        public const string LimitupGene = "LimitupGene";
        public const string LiveView = "LiveView";
        public const string MainChartGroup = "MainChartGroup";
        public const string MoneyMakingEffect = "MoneyMakingEffect";
        public const string NewsBox = "NewsBox";
        public const string OptionChain = "OptionChain";
        public const string OptionTargetSecurity = "OptionTargetSecurity";
        public const string OptionWatchSecurityGrid = "OptionWatchSecurityGrid";
        public const string PaintGridComponent = "PaintGridComponent";
        public const string PartPrice = "PartPrice";
        public const string PriceVolumeDistribution = "PriceVolumeDistribution";
        public const string RefactoryChartGroup = "RefactoryChartGroup";
        public const string RefactoryComponent = "RefactoryComponent";
        public const string ResearchReport = "ResearchReport";
        public const string SecurityBrief = "SecurityBrief";
        public const string SecurityBriefBoard = "SecurityBriefBoard";
        public const string SecurityGrid = "SecurityGrid";
        public const string SecurityHeader = "SecurityHeader";
        public const string SecurityPaintGridAgent = "SecurityPaintGridAgent";
        public const string ShowImporWindows = "ShowImporWindows";
        public const string SomeInfos = "SomeInfos";
        public const string SummaryRank = "SummaryRank";
        public const string TabbedWebBrowser = "TabbedWebBrowser";
        public const string TapeAnalysis = "TapeAnalysis";
        public const string TradingDetails = "TradingDetails";
        public const string TradingHistory = "TradingHistory";
        public const string TurnoverStatistic = "TurnoverStatistic";
    }

    public static partial class WidgetExtension
    {
        /// <summary>The layout window that holds the element, or null when it is in none.</summary>
        public static LayoutWindow GetOwnerWindow(this DependencyObject element) => Window.GetWindow(element) as LayoutWindow;
    }
}
