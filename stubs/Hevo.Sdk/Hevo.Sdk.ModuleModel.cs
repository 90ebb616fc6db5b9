// Stand-in for the platform SDK, namespace Hevo.Sdk.ModuleModel: the widget family (Widget,
// WidgetContainer, keys) and the module host that makes widgets. The platform's widgets are not
// rebuilt: a made widget keeps what a page sets on it and draws nothing; trade widgets are empty
// placeholders. Not the platform's code: only the members the module calls, under the names it
// calls.
using System.Windows;
using Hevo.Interface;
using Hevo.UI.Controls;
using System.Windows.Controls;

namespace Hevo.Sdk.ModuleModel
{
    /// <summary>Keys of the futures-trade module's widgets.</summary>
    public static class TradeWidgetKeys
    {
        public const string AssetControl = "AssetControl";
        public const string GridStrategyTrade = "GridStrategyTrade";
        public const string KeyboardOrder = "KeyboardOrder";
        public const string MouseOrder = "MouseOrder";
        public const string QryConditionOrder = "QryConditionOrder";
        public const string QryOrderInfo = "QryOrderInfo";
        public const string QryPositionInfo = "QryPositionInfo";
        public const string QryStopOrder = "QryStopOrder";
        public const string QryTradeInfo = "QryTradeInfo";
        public const string QryTradeLog = "QryTradeLog";
        public const string ThreeKeyBoard = "ThreeKeyBoard";
        public const string TradeMainWidget = "TradeMainWidget";
        public const string TradeToolBar = "TradeToolBar";
        public const string TraditionalBoard = "TraditionalBoard";
    }

    /// <summary>
    /// Loads the product's modules. The futures-trade module is a DLL of the platform that the
    /// stand-in does not have: a trade widget it is asked for is an empty placeholder control.
    /// </summary>
    public static partial class ModuleHost
    {
        public static void Start() { }

        public static object CreatTradeWidget(string key) => new System.Windows.Controls.UserControl { Tag = key };
    }

    public static partial class ModuleHost
    {
        /// <summary>
        /// The platform's object of the key: the chart engine's chart-group maker and component
        /// maker are the stand-ins above; any other object (the draw-line bar ...) is one the
        /// stand-in does not have, and gives null.
        /// </summary>
        public static object CreateObject(string key, LayoutWindow window = null) => key switch
        {
            WidgetKeys.RefactoryChartGroup => new RefactoryChartGroupAgent(window),
            WidgetKeys.RefactoryComponent => new RefactoryComponentAgent(),
            WidgetKeys.PaintGridComponent => new PaintGridComponentAgent(),
            _ => null,
        };
    }

    /// <summary>Makes the platform's widgets by key.</summary>
    public partial class Widget
    {
    }

    public partial class WidgetContainer
    {

        /// <summary>Adds a tab headed by the text resource of the key (the key itself when there is none), holding the content.</summary>
        public TabItem add_tag_and_item(string key, object content = null, object toolTip = null)
        {
            var item = new TabItem { Header = key, Tag = key, Content = content, ToolTip = toolTip };
            if (key != null && TryFindResource(key) != null)
                item.SetResourceReference(HeaderedContentControl.HeaderProperty, key);
            if (_headerHidden)
                item.Visibility = Visibility.Collapsed;
            InnerTab.Items.Add(item);
            return item;
        }

        /// <summary>Selects the tab of the key and gives it back; null when no tab has the key.</summary>
        public TabItem SetTargetTabItem(string key)
        {
            var item = InnerTab.Items.OfType<TabItem>().FirstOrDefault(t => Equals(t.Tag, key));
            if (item != null)
                InnerTab.SelectedItem = item;
            return item;
        }
    }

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

    /// <summary>The base of the platform's widgets: a Border, with the cast groups that link it to other widgets.</summary>
    public partial class Widget : Border
    {
    }

    /// <summary>The keys under which the platform makes its widgets.</summary>
    public partial class WidgetKeys
    {
    }

    public static partial class ModuleHost
    {
    }

    public partial class Widget
    {
        /// <summary>The cast groups the widget sends a chosen security to.</summary>
        public List<WidgetGroup> CastGroups { get; set; } = new List<WidgetGroup>();
    }

    public partial class WidgetContainer
    {
        /// <summary>The height of the tab strip alone: a container folded to its headers has this height.</summary>
        private const double FoldedHeight = 26;

        private bool _tagContentVisible = true;

        public ItemCollection Items => InnerTab.Items;

        public int SelectedIndex
        {
            get => InnerTab.SelectedIndex;
            set => InnerTab.SelectedIndex = value;
        }

        public object SelectedItem
        {
            get => InnerTab.SelectedItem;
            set => InnerTab.SelectedItem = value;
        }

        public event SelectionChangedEventHandler SelectionChanged
        {
            add => InnerTab.SelectionChanged += value;
            remove => InnerTab.SelectionChanged -= value;
        }

        public Dock TabStripPlacement
        {
            get => InnerTab.TabStripPlacement;
            set => InnerTab.TabStripPlacement = value;
        }

        /// <summary>The least width of a tab header.</summary>
        public double TabItemMinWidth { get; set; }

        public Visibility HeaderDefualtVisibility { get; set; } = Visibility.Visible;

        /// <summary>The controls shown at the right end of the tab strip.</summary>
        public List<UIElement> RightControls { get; } = new List<UIElement>();

        public void AddTag(TabItem item)
        {
            item.MinWidth = TabItemMinWidth;
            InnerTab.Items.Add(item);
        }

        /// <summary>Adds the widget as a new tab headed by the text of the key (the given header when the key has no text).</summary>
        public TabItem AddWidget_Animation(UIElement widget, string headerKey, string header, object parameter = null)
        {
            var text = new TextBlock { Text = header };
            text.SetResourceReference(TextBlock.TextProperty, headerKey);
            if (text.Text == null)
                text.Text = header;
            var item = new TabItem { Header = new Border { Child = text }, Tag = headerKey, Content = widget, Visibility = HeaderDefualtVisibility };
            AddTag(item);
            return item;
        }

        public TabItem AddWidgetTextHeader(UIElement widget, string headerKey, string header) => AddWidget_Animation(widget, headerKey, header);

        public void AddRightControl(UIElement control) => RightControls.Add(control);

        /// <summary>Gives the container a fold button: a click on it folds the container to its tab strip, or unfolds it.</summary>
        public HevoSwitchIcon MakeCollapseBottomBehavor()
        {
            var button = new HevoSwitchIcon();
            button.MouseLeftButtonDown += (s, e) =>
            {
                if (IsTagContentVisible())
                    HideTagContent();
                else
                    ShowTagContent();
            };
            InnerTab.LeftSettingCtrlContent = button;
            return button;
        }

        public void AddCollapseBottomBehavor() => MakeCollapseBottomBehavor();

        public bool IsTagContentVisible() => _tagContentVisible;

        /// <summary>Folds the container to its tab strip.</summary>
        public void HideTagContent()
        {
            _tagContentVisible = false;
            Height = FoldedHeight;
        }

        public void ShowTagContent()
        {
            _tagContentVisible = true;
            Height = double.NaN;
        }
    }

    /// <summary>A column of a quote grid.</summary>
    public partial class RelatedQuotationDefinition
    {
        public string Name { get; set; }
    }

    public partial class Widget
    {
        public Hevo.Sdk.WidgetGroupType CastGroupType { get; set; }
    }

    public static partial class ModuleHost
    {
        /// <summary>A widget of the platform, made for the key: the stand-in's widget.</summary>
        public static Widget CreateWidget(string key, object parameter = null) => new PlatformWidget(key);
    }

    public partial class Widget
    {
        /// <summary>Stops and starts the widget's data feed again.</summary>
        public virtual void RestartDataFeed()
        {
            StopDataFeed();
            StartDataFeed();
        }
    }
}
