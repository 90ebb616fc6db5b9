// Stand-in for the platform SDK (namespace Hevo.Sdk): the widgets, grids, settings and helpers that
// the quote-detail sub-pages call. Not the platform's code: only the members the module calls.
// The platform's widgets (grids, boards, news, charts) are not rebuilt: ModuleHost.CreateWidget
// makes a plain widget that keeps what the page sets through the widget interfaces and draws
// nothing. The web panels are not rebuilt either: they keep the address they are given and load
// nothing. The quote server is not reached: a reply holds no data.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Drawing.Abstraction.Interface;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;

namespace Hevo.Sdk
{

    /// <summary>How one label of a brief board shows its field.</summary>
    public partial class LabelConfig
    {
        public LabelConfig(double width, bool visible, FieldValueColor valueColor, FieldValueFormat valueFormat)
            : this(width, visible, valueColor, valueFormat, FieldValueColor.Default, false) { }

        public LabelConfig(double width, bool visible, FieldValueColor valueColor, FieldValueFormat valueFormat, FieldValueColor labelColor, bool labelOnly)
        {
            Width = width;
            Visible = visible;
            ValueColor = valueColor;
            ValueFormat = valueFormat;
            LabelColor = labelColor;
            LabelOnly = labelOnly;
        }

        public double Width { get; set; }
        public bool Visible { get; set; }
        public FieldValueColor ValueColor { get; set; }
        public FieldValueFormat ValueFormat { get; set; }
        public FieldValueColor LabelColor { get; set; }
        public bool LabelOnly { get; set; }
        public Thickness field_left_padding { get; set; }
        public Thickness margin_th { get; set; }
    }

    /// <summary>The grid of labels of a brief board.</summary>
    public partial class LabelLayout
    {
        public int column_count { get; set; }
        public int row_count { get; set; }
        public List<LabelConfig> label_configs { get; set; } = new List<LabelConfig>();
    }

    /// <summary>The fields a brief board shows and how it lays them out.</summary>
    public partial class SecurityFieldAndLayouts
    {
        public List<Field> Fields { get; set; } = new List<Field>();
        public LabelLayout LabelLayout { get; set; } = new LabelLayout();
        public BriefBoardType isWhereFrom { get; set; }
    }

    /// <summary>The kinds of security grid the platform builds.</summary>
    public enum board_type
    {
        NONE,
        A,
        B,
        Board,
        CDR_ALL,
        COMMON_ONLY_IDX_COMPONENT,
        ETF,
        ForeignMarketContract,
        IndexContract,
        OptionRank,
        QUOTE_TYPE_SCHEME,
        QUOTE_TYPE_USTI_ALL,
        QUOTE_TYPE_USTI_BLOCK,
        REITS,
        RelatedContract,
        SHSZ_INDEX,
        TimeFreezeHotBlock,
        TimeFreezeHotStock,
        ZSSG,
        _国债板块,
        bk_persons,
        blocks_favourite,
        board_block,
        board_global,
        board_专业报价,
        bt142Grid_Index_future,
        deal_grid,
        forign_exchange,
        futures_index,
        global_index,
        highest_index,
        hk_atrread,
        industry,
        option_watch,
        sh_sz,
        sh_sz_a,
        top_industry,
        vix,
        特色,
    }

    /// <summary>How a security grid's row clicks link to other widgets.</summary>
    public enum WidgetGroupType
    {
        InLayout,
        BlockStoks,
        BottomLeft,
        Card,
        LargeWindow,
        Left,
        List,
        Synchronous,
        UpDown,
        favorite,
        sinleclick,
None    }

    /// <summary>The behaviours a grid can be given.</summary>
    public enum hevo_function
    {
        AutoChangeStockTitle,
        EnableMarketNotify,
        FuturePageChangeStockCode,
        QuotePageChangeCode,
        QuoteSecurityGridForOption1,
        QuoteSecurityGridForOption2,
        QuoteSecurityGridForOption3,
        QuoteSecurityGridForRowLinkOption,
        SwitchBoard,
        SwitchMember,
        direct_block,
        down,
        dragon_tiger_list,
        dragon_tiger_list_add,
        forward_block_mid_time,
        forward_security,
        multi_page_switch,
        new_up,
        search_select_action,
        security_search_combox,
        security_tip,
        up,
        个股沪深,
        看沪债,
        看深债,
none    }

    public enum LimitUpperType
    {
        YES,
        TODAY,
        TWODAYS,
    }

    /// <summary>The layouts of the futures page's right column, by the name they are saved under.</summary>
    public enum FuPageRightLayoutType
    {
        [System.ComponentModel.Description("Big")] Big,
        [System.ComponentModel.Description("Detail")] Detail,
        [System.ComponentModel.Description("Position")] Position,
    }

    /// <summary>What a security grid shows.</summary>
    public partial class SecurityGridModel
    {
        public Block ReqBlock { get; set; }
        public board_type BoardType { get; set; }
        public QuoteField SortField { get; set; }
        public SortOrder SortOrder { get; set; }
        public string GridDisplayName { get; set; }
        public WidgetGroupType WidgetGroupType { get; set; }
        public int DefaultFrozenColumnCount { get; set; }
        public bool IsFloatHorizontalScrollbar { get; set; }
        public bool IsSupportOrderMenuItem { get; set; }
    }

    public partial class SecurityGridHelper
    {
        /// <summary>A security grid for the model: the stand-in's widget, holding the model's block and sort.</summary>
        public static Widget CreateSecurityGridByType(SecurityGridModel model)
        {
            var grid = new PlatformWidget(WidgetKeys.SecurityGrid)
            {
                CurrentSecurityGridConfig = model,
                GridBlock = model.ReqBlock,
                DisplayName = model.GridDisplayName,
                SortField = model.SortField,
            };
            grid.SetBoardType(model.BoardType);
            return grid;
        }
    }

    /// <summary>
    /// The stand-in for the platform's widgets: it keeps what a page sets through the widget
    /// interfaces (security, block, fields, settings) and draws nothing.
    /// </summary>
    public partial class PlatformWidget : Widget, ISecuritySettable, ISecurityGrid, ISetFields, IFieldLayoutsSettable,
        ISetBigTradeDetails, i_mode_settable, IBlockSettable, IBoardTypeSettable, ILocalSecuritiesSettable, IFunctionSettable,
        IInfoTypeSettable, IFrozenColumnCountSettable, ISetGridType, ISecurityGridSelectionInterface, IFriendWidget, IHeaderSet,
        IShowArtCanvas, IProgressBarEnable, IConstituentStock, IGetSecurityNameStock, ISpecialTemp, IBidAskStyleSettable, ISetLastPrice
    {
        public PlatformWidget(string key) => Key = key;

        /// <summary>The key the widget was made for.</summary>
        public string Key { get; }

        public Security security { get; set; } = Security.BadSecurity;

        public Block GridBlock { get; set; } = new Block(0, string.Empty);
        public string DisplayName { get; set; }
        public QuoteField SortField { get; set; }
        public List<Security> DisplayedSecurities { get; } = new List<Security>();
        public RealtimeReplyData ExtraRealtimeData { get; set; }
        public bool IsSecurityRepeatable { get; set; }
        public HashSet<Field> ForbidSortFields { get; set; } = new HashSet<Field>();

        public void RequestBlockSecurities(Block block) => GridBlock = block;

        public void OutSetLocalSecurities(List<Security> securities)
        {
            DisplayedSecurities.Clear();
            if (securities != null)
                DisplayedSecurities.AddRange(securities);
        }

        public string FieldsKey { get; private set; }
        public void SetFields(string key) => FieldsKey = key;

        public SecurityFieldAndLayouts fields_and_layouts { get; set; }
        public bool IsBigTradeMode { get; set; }
        public BriefBoardType mode { get; set; }
        public Block block { get; set; }

        public board_type board { get; private set; }
        public QuoteField DefaultSortField { get; private set; }
        public SortOrder DefaultSortOrder { get; private set; }
        public Dictionary<QuoteField, Visibility> ColumnVisibility { get; } = new Dictionary<QuoteField, Visibility>();
        public void SetBoardType(board_type boardType) => board = boardType;
        public void SetDefaultFields(QuoteField field, SortOrder order)
        {
            DefaultSortField = field;
            DefaultSortOrder = order;
        }
        public void SetColumnVisibility(QuoteField field, Visibility visibility) => ColumnVisibility[field] = visibility;

        public List<Security> local_securities { get; set; }
        public hevo_function hevo_func { get; set; }
        public bool is_industry_news_box { get; set; }
        public int FrozenColumnCount { get; private set; }
        public void SetFrozenColumnCount(int count) => FrozenColumnCount = count;
        public LimitUpperType limitUpperType { get; set; }
        public bool AutoSelectedFirstSecurity { get; set; } = true;
        public Widget FriendWidget { get; set; }
        public bool IsHeaderShown { get; private set; }
        public void ShowHeader() => IsHeaderShown = true;
        public bool isShowArtCanvas { get; set; } = true;
        public double ArtCanvasHeight { get; private set; }
        public void SetArtCanvasHeight(double height) => ArtCanvasHeight = height;
        public bool Enabled { get; set; }
        public bool is_special_grid { get; set; }
        public bool IsClassicStyle { get; set; }
        public double LastPrice { get; set; }

        public event Action<double> UpdateAvgHandle;
        public event Action<string> GetSecurityName;
    }

    public partial interface IBlockSettable
    {
        Block block { get; set; }
    }

    public partial interface IBoardTypeSettable
    {
        void SetBoardType(board_type boardType);
        void SetDefaultFields(QuoteField field, SortOrder order);
        void SetColumnVisibility(QuoteField field, Visibility visibility);
    }

    public partial interface ILocalSecuritiesSettable
    {
        List<Security> local_securities { get; set; }
    }

    public partial interface IFunctionSettable
    {
        hevo_function hevo_func { get; set; }
    }

    public partial interface IInfoTypeSettable
    {
        bool is_industry_news_box { get; set; }
    }

    public partial interface IFrozenColumnCountSettable
    {
        void SetFrozenColumnCount(int count);
    }

    public partial interface ISetGridType
    {
        LimitUpperType limitUpperType { get; set; }
    }

    public partial interface ISecurityGridSelectionInterface
    {
        bool AutoSelectedFirstSecurity { get; set; }
    }

    /// <summary>A widget that shows the details of the trades another widget lists.</summary>
    public partial interface IFriendWidget
    {
        Widget FriendWidget { get; set; }
    }

    public partial interface IHeaderSet
    {
        void ShowHeader();
    }

    public partial interface IShowArtCanvas
    {
        bool isShowArtCanvas { get; set; }
        void SetArtCanvasHeight(double height);
    }

    public partial interface IProgressBarEnable
    {
        bool Enabled { get; set; }
    }

    /// <summary>A header that reports the average price of a block's constituents.</summary>
    public partial interface IConstituentStock
    {
        event Action<double> UpdateAvgHandle;
    }

    /// <summary>A header that reports the name of the security it shows.</summary>
    public partial interface IGetSecurityNameStock
    {
        event Action<string> GetSecurityName;
    }

    public partial interface ISpecialTemp
    {
        bool is_special_grid { get; set; }
    }

    /// <summary>A part of the product that is made of several widgets.</summary>
    public partial interface IModuleGroup
    {
    }

    /// <summary>Something that casts a chosen security to its cast group.</summary>
    public partial interface ISecurityCastable
    {
    }

    public static partial class WidgetQuoteDetailExtension
    {
        /// <summary>The widget as the interface, or null.</summary>
        public static T As<T>(this Widget widget) where T : class => widget as T;
    }

    /// <summary>The technical indicators shown by default on each page's charts.</summary>
    public partial class IndicatorConfigManager
    {
        public static IndicatorConfigManager Instance { get; } = new IndicatorConfigManager();

        private readonly Dictionary<string, HashSet<string>> _trend = new Dictionary<string, HashSet<string>>();
        private readonly Dictionary<string, HashSet<string>> _candle = new Dictionary<string, HashSet<string>>();
        private readonly Dictionary<string, HashSet<string>> _tick = new Dictionary<string, HashSet<string>>();

        public HashSet<string> GetTrendIndicators(string pageName) => Get(_trend, pageName);
        public HashSet<string> GetCandleIndicators(string pageName) => Get(_candle, pageName);
        public HashSet<string> GetTickIndicators(string pageName) => Get(_tick, pageName);

        private static HashSet<string> Get(Dictionary<string, HashSet<string>> sets, string pageName)
        {
            lock (sets)
            {
                if (!sets.TryGetValue(pageName ?? string.Empty, out var set))
                    sets[pageName ?? string.Empty] = set = new HashSet<string>();
                return set;
            }
        }
    }

    public partial class IndicatorConfig
    {
        /// <summary>The candle-chart indicators of each page.</summary>
        public Dictionary<string, HashSet<string>> PageNameToCandleIndicatorIdsDic { get; } = new Dictionary<string, HashSet<string>>();
    }

    /// <summary>The quote server's list of a market's securities, read from a reply. The stand-in's replies carry none.</summary>
    public partial class MarketListReplyData
    {
        public MarketListReplyData(DataResponse response) { }

        public List<Security> securities { get; } = new List<Security>();
    }

    /// <summary>One security found by a code search.</summary>
    public partial class CodeListItem
    {
        public string name { get; set; }
        public string code { get; set; }
        public string code_display { get; set; }
        public string market_str { get; set; }
    }

    /// <summary>The securities found by a code search, read from a reply. The stand-in's replies carry none.</summary>
    public partial class CodeListReplyData
    {
        public CodeListReplyData(DataResponse response) { }

        public List<CodeListItem> data { get; } = new List<CodeListItem>();
    }

    /// <summary>The futures kinds: a futures code is its kind's letters followed by the contract month.</summary>
    public partial class FuturesKindTypeClass
    {
        private static string Letters(string code) => new string((code ?? string.Empty).TakeWhile(char.IsLetter).ToArray());

        public static string GetHomeSecurityTypeStr(string code) => Letters(code);

        public static string GetMainContractTypeStr(string code) => Letters(code);

        /// <summary>The kind of the code, without the "LX" that marks a continuous contract.</summary>
        public static string GetHomeSecurityTypeStrWithoutLX(string code)
        {
            var kind = Letters(code);
            return kind.EndsWith("LX") ? kind.Substring(0, kind.Length - 2) : kind;
        }

        public static Task<string> GetSecurityTypeStrAsync(Security security) => Task.FromResult(Letters(security?.Code));
    }

    /// <summary>The replay of past quotes: whether a window replays, and who listens for it. Nothing replays here.</summary>
    public partial class QuoteReplayManager
    {
        private static readonly Dictionary<string, Action<int>> _listeners = new Dictionary<string, Action<int>>();

        public static void SubscribeEnterReplayEvent(string windowId, Action<int> handler)
        {
            lock (_listeners)
                _listeners[windowId ?? string.Empty] = (_listeners.TryGetValue(windowId ?? string.Empty, out var h) ? h : null) + handler;
        }

        public static void UnsubscribeEnterReplayEvent(string windowId, Action<int> handler)
        {
            lock (_listeners)
                if (_listeners.TryGetValue(windowId ?? string.Empty, out var h))
                    _listeners[windowId ?? string.Empty] = h - handler;
        }

        public static bool GetCurrentWindowReplayStatus(string windowId) => false;
    }

    /// <summary>The names of the layout buttons whose state the quote page keeps.</summary>
    public partial class SetLayoutStateBtnKeys
    {
        public const string RightBtnKey = "quotation_page_right_button";
        public const string BottomBtnKey = "quotation_page_bottom_button";
        public const string FullscreenKey = "quotation_page_full_screen";
    }

    /// <summary>The alert bell of a security: its icon and the flashing that an alert starts.</summary>
    public partial class AnimatableBell : Control
    {
        /// <summary>Raised with the security and bell icon of an alert that was added.</summary>
        public static event Action<Security, ImageType> AlertAddTriggered;

        public Security security { get; set; }
        public ImageType BellImageType { get; set; } = ImageType.None;
        public bool IsRegistered { get; private set; }

        /// <summary>Raised when the bell starts (true) or stops (false) flashing.</summary>
        public event EventHandler<bool> FlashingEvent;

        public void RegisteredResultTriggered() => IsRegistered = true;
        public void UnRegisteredResultTriggered() => IsRegistered = false;
    }

    /// <summary>The icon button that folds and unfolds a panel.</summary>
    public partial class HevoSwitchIcon
    {
        public HevoSwitchIcon() { }

    }

    /// <summary>The text that shows a count.</summary>
    public partial class HotCountText : TextBlock
    {
    }

    /// <summary>A button of the platform's windows.</summary>
    public partial class WindowButton : Button
    {
        public WindowButton() { }

        public WindowButton(string text) => Content = text;
    }

    /// <summary>The window that analyses the positions of a futures contract; a plain window that keeps its security.</summary>
    public partial class PositionAnalysisWindow : Window, ISecuritySettable
    {
        public PositionAnalysisWindow(Security security) => this.security = security;

        public Security security { get; set; }
    }

    /// <summary>The basis web panel of a future. It keeps the address it is given and loads nothing.</summary>
    public partial class BasisCefBrowser : ContentControl
    {
        public string Address { get; private set; }
        public Security Security { get; private set; }

        public void NavigateToBasisWeb(Security security) => Security = security;
        public void nagevite(string url) => Address = url;
        public void CefDisposed() => Address = null;
    }

    /// <summary>The community web panel of a security. It keeps what it is asked for and loads nothing.</summary>
    public partial class WebBrowserBorderCommunity : Border
    {
        public bool DrawLineIsSelected { get; set; }
        public bool CommunityIsSelected { get; set; }
        public Security Security { get; private set; }

        public void NavigateToCommunityWeb(Security security) => Security = security;
    }

    public partial class ChartConfigWindow
    {
        /// <summary>The page of the settings the window opens on.</summary>
        public int SelectedIndex { get; private set; }

        public void SetSelectIndex(int index) => SelectedIndex = index;
    }

    /// <summary>The JSON of the ETF holdings reply.</summary>
    public partial class ETFHoldSharesStockResponse
    {
        public string Status_Code { get; set; }
        public ETFHoldSharesStockResponseData Data { get; set; }
    }

    public partial class ETFHoldSharesStockResponseData
    {
        public string Update_Time { get; set; }
        public List<EtfHoldSharesStockMessage> List { get; set; }
    }

    public partial class EtfHoldSharesStockMessage
    {
        public string Market { get; set; }
        public string Code { get; set; }
        public string Rate { get; set; }
    }

    /// <summary>One holding as the holdings grid shows it.</summary>
    public partial class ETFHoldSharesStockData
    {
        public Security security { get; set; }
        public string NumRate { get; set; }
        public DateTime date { get; set; }
    }

    /// <summary>The JSON of the top-ten holdings reply.</summary>
    public partial class EtfTopTenStockResponse
    {
        public string Code { get; set; }
        public List<EtfTopTenStockData> Data { get; set; }
    }

    public partial class EtfTopTenStockData
    {
        public string HoldCodeMarket { get; set; }
        public string HoldCode { get; set; }
        public string HoldNumRate { get; set; }
        public string ReportDate { get; set; }
    }

    /// <summary>The layout sizes a window keeps for its pages, by key; an unknown key reads as empty.</summary>
    public partial class FuturePageLayoutManager
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string GetValue(string key)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? value : string.Empty;
        }

        public void SetValue(string key, string value)
        {
            lock (_values)
                _values[key] = value;
        }

        /// <param name="save">Whether to write the settings file now; the stand-in keeps them in memory only.</param>
        public void SetValue(string key, string value, bool save) => SetValue(key, value);
    }

    public partial class LayoutWindow
    {
        public FuturePageLayoutManager FuturePageLayoutManagerInstance { get; } = new FuturePageLayoutManager();
    }

    /// <summary>The chart tab of the quote page as it is saved: the tab's name, its command and its period.</summary>
    public partial class QuotationChartGroupPeriodModel
    {
        public string CommandName { get; set; }
        public QuotationBarCommand CommandInfo { get; set; }
        public int CommandPeriod { get; set; }
        public string PeriodName { get; set; }
    }

    /// <summary>The chart components whose functions each page's charts show; the stand-in holds none until set.</summary>
    public partial class FuncComponentConfigManager
    {
        public static FuncComponentConfigManager Instance { get; } = new FuncComponentConfigManager();

        public List<ComponentType> GetTrendComponents(string pageName) => new List<ComponentType>();
        public List<ComponentType> GetCandleComponents(string pageName) => new List<ComponentType>();
        public List<ComponentType> GetTickComponents(string pageName) => new List<ComponentType>();
    }

    /// <summary>A futures variety of the variety table.</summary>
    public partial class VarietyInfo
    {
    }

    /// <summary>The user's arbitrage combinations; the stand-in holds none.</summary>
    public partial class DiyArbitrageContractManager
    {
        /// <summary>The combination of the security; the stand-in holds none, so an empty one.</summary>
        public static Task<DiyArbitrageContract> GetDiyArbitrageContract(Security security) => Task.FromResult(new DiyArbitrageContract());
    }

    /// <summary>An arbitrage combination: the text of its legs.</summary>
    public partial class DiyArbitrageContract
    {
        public string Detail { get; set; } = string.Empty;
    }

    /// <summary>The legs of an arbitrage combination, read from its text: "market|code" entries separated by ',', ';' or spaces.</summary>
    public partial class DiyArbitrageParseInfo
    {
        private readonly string _detail;

        public DiyArbitrageParseInfo(string detail) => _detail = detail ?? string.Empty;

        public List<Security> GetDistinctSecurities() =>
            _detail.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(leg => leg.Split('|'))
                .Where(parts => parts.Length == 2)
                .Select(parts => new Security(parts[0], parts[1]))
                .Distinct()
                .ToList();
    }

    /// <summary>A widget that is told the latest price.</summary>
    public partial interface ISetLastPrice
    {
        double LastPrice { get; set; }
    }

    public partial class NotifyBox
    {
        /// <summary>Which button of the box closed it.</summary>
        public enum NotifyBoxResultType
        {
            None,
            Left,
            Right,
        }

        static NotifyBox()
        {
            EventManager.RegisterClassHandler(typeof(NotifyBox), ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) =>
            {
                var box = (NotifyBox)sender;
                if (e.OriginalSource == box.LeftButton)
                    box.NotifyBoxResult = NotifyBoxResultType.Left;
                else if (e.OriginalSource == box.RightButton)
                    box.NotifyBoxResult = NotifyBoxResultType.Right;
            }));
        }

        public NotifyBoxResultType NotifyBoxResult { get; private set; }
    }

    public static partial class Helpers
    {
        /// <summary>Whether the Hong Kong level-2 quote is switched on: never, as nothing is paid for.</summary>
        public static bool IsSetHKLevel2Flag { get; set; }

        public static void LoopAction(int count, Action action)
        {
            for (int i = 0; i < count; i++)
                action();
        }

        /// <summary>The nearest visual ancestor of the type, or null.</summary>
        public static T GetNearestParentWithType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var parent = element == null ? null : VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T found)
                    return found;
            }
            return null;
        }

        public static IEnumerable<T> find_visual_children<T>(DependencyObject element) where T : DependencyObject => FindVisualChildren<T>(element);

        /// <summary>The visual descendants of the type.</summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject element) where T : class
        {
            if (element == null)
                yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T found)
                    yield return found;
                foreach (var inner in FindVisualChildren<T>(child))
                    yield return inner;
            }
        }
    }

    public static partial class FutureHelper
    {
        /// <summary>The future an option is written on; the stand-in holds no option table, so none.</summary>
        public static Task<Security> GetOptionTargetCode(Security option) => Task.FromResult(Security.BadSecurity);

        public static bool IsFurtureLevel2(Market market) => market != null && market.IsFurtureLevel2();
    }

    /// <summary>The futures-order side, as the quote pages reach it.</summary>
    public partial interface IFutureOrderHelperService
    {
        void ClosePriceOrder();
    }
}

namespace Hevo.Sdk.ModuleModel
{
    public static partial class ModuleHost
    {
        /// <summary>A widget of the platform, made for the key: the stand-in's widget.</summary>
        public static Widget CreateWidget(string key, object parameter = null) => new PlatformWidget(key);
    }
}

namespace Hevo.Sdk.FuturePro
{
    /// <summary>The futures of each industry and the kinds each commodity index is made of; the stand-in holds none.</summary>
    public partial class IndustrySecurityClass
    {
        private static readonly IndustrySecurityClass _instance = new IndustrySecurityClass();

        public static IndustrySecurityClass Getinstance() => _instance;

        public Task<List<Security>> GetAllSecurities() => Task.FromResult(new List<Security>());

        public Task<Dictionary<string, List<string>>> GetDicCommodityIndex() => Task.FromResult(new Dictionary<string, List<string>>());
    }
}

namespace Hevo.Core.Extension
{
    public static partial class EnumDescriptionExtension
    {
        /// <summary>The text of the value's Description attribute, or its name when it has none.</summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute)) as System.ComponentModel.DescriptionAttribute;
            return attribute?.Description ?? value.ToString();
        }
    }
}

namespace Hevo.Core.Protocols
{
    public partial class DataResponse
    {
        /// <summary>The text of the response's data; empty when it holds none.</summary>
        public string AsString() => Json ?? string.Empty;
    }
}
