// Stand-in for the platform SDK (namespace Hevo.Sdk): what the market pages take from it - the
// widget factory and the setting interfaces of its widgets, the security-list helper, the tab
// bar of blocks, the console commands, the page base and the enums they pass. Not the
// platform's code: the widgets are plain WPF borders that keep what is set on them (a security
// list lists nothing, a chart draws nothing, a browser loads nothing); only the members the
// module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.UI.Controls;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Flight.Base;
using Hevo.Core.Protocols;
using Ths.Sdk;
using ISecuritySettable = Hevo.Interface.ISecuritySettable;

namespace Hevo.Sdk.ModuleModel
{
    /// <summary>Makes the platform's widgets by key.</summary>
    public static partial class ModuleHost
    {

        public static object CreateObject(string key, object arg) => CreateWidget(key, arg);
    }

    public partial class Widget
    {
    }

}

namespace Hevo.Sdk
{
    /// <summary>A chart group widget: it keeps its settings and its security and draws nothing.</summary>
    public partial class PlatformWidget : ISecuritySettable, IChartFamilySettable, i_indictorKeys_settable, IChartGroupConfigurable
    {
        public chart_family family { get; set; }
        public HashSet<string> indicatorKeys { get; set; } = new HashSet<string>();
        public bool IsEnableDoubleClick { get; set; }
        public bool is_have_cross_line { get; set; }
        public bool is_show_deputy_bar { get; set; } = true;
        public bool is_sizechanged_request { get; set; } = true;
        public bool menu_is_show_info_mine_bar { get; set; } = true;
        public int set_grid_or_axes_cout { get; set; }
        public bool show_tag { get; set; } = true;
    }

    /// <summary>
    /// A security list widget: it keeps its block, board type, sort and settings, and the
    /// securities set on it from outside; it asks no server, so a block's list stays empty.
    /// </summary>
    public partial class PlatformWidget : IBlockSettable, IBoardTypeSettable, IFunctionSettable, IFavoriteSchemeSettable,
        ISecurityGrid, ISecurityGridSelectionInterface, IMarketSupportable, ILocalSecuritiesSettable, IGridConf, ISetStockPoolDataSettable,
        IBelongsLocation, IChangeCodeNotify, ISecuritySettable
    {
        private Block _block = Blocks.bad;
        private bool _autoSelectPending;

        public board_type BoardType { get; private set; }
        public SortOrder SortOrder { get; private set; }
        public board_type FavoriteBoardType { get; private set; }
        public List<Security> LocalSecurities { get; private set; } = new List<Security>();
        public List<Market> support_markets { get; set; } = new List<Market>();
        public RealtimeReplyData StockPoolData { get; set; }
        public bool AutoSelectedOnlyOnce { get; set; }
        public string FontKey { get; set; }

        public event Action<int> AiSimilartyCollapsedEvent;
        public List<Security> SelectedSecurities { get; } = new List<Security>();

        public event EventHandler SecuritySelectionChanged;

        public void SetFavoriteBoardType(board_type type) => FavoriteBoardType = type;

        public void NeedAutoSelectWhenDataLoaded() => _autoSelectPending = true;

        public void SetGrid(string fontKey) => FontKey = fontKey;

        public void Resize(double width, bool isFill, int column) => Width = double.NaN;

        private void Choose(Security security)
        {
            SelectedSecurities.Clear();
            SelectedSecurities.Add(security);
            SecuritySelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A browser of several tabs: it keeps its tabs and the chosen one and loads nothing.</summary>
    public partial class PlatformWidget : IUrlsSettable, ISelectionChangable, i_active_tab
    {
        private int _selectionIndex;

        public List<Tuple<TextMapping, string>> urls { get; set; } = new List<Tuple<TextMapping, string>>();

        public string active_tabname { get; set; }

        public int SelectionIndex
        {
            get => _selectionIndex;
            set
            {
                _selectionIndex = value;
                SelectionChanged?.Invoke(value);
            }
        }

        public event Action<object> SelectionChanged;
    }

    /// <summary>A news list: it keeps its info types and lists nothing.</summary>
    public partial class PlatformWidget : IInfoTypeSettable
    {
        public List<InfoType> InfoTypes { get; private set; } = new List<InfoType>();

        public void SetInfoTypes(List<InfoType> types) => InfoTypes = types ?? new List<InfoType>();
    }

    /// <summary>
    /// A quote board of one security (bid-ask board, trade history, price distribution ...): it
    /// keeps its security and settings and shows no quotes.
    /// </summary>
    public partial class PlatformWidget : ISecuritySettable, IMultiStockPage, ISetFields, IBidAskStyleSettable, IBidAskCountSettable,
        IWidgetModeSetable, IWidgetFontSizeSetable, IDataTableSelectIndexSettable
    {
        WidgetMode IWidgetModeSetable.mode { get; set; }


        public bool IsMultiStockPage { get; set; }
        public string Fields { get; private set; }
        public int BidAskCount { get; set; } = 5;
        public int Index { get; set; }
    }
}

namespace Hevo.Sdk
{
    public partial interface IBlockSettable
    {
    }

    public partial interface IBoardTypeSettable
    {
    }

    public partial interface IFunctionSettable
    {
    }

    public partial interface IFavoriteSchemeSettable
    {
        void SetFavoriteBoardType(board_type type);
    }

    public partial interface IChartFamilySettable
    {
        chart_family family { get; set; }
    }

    public partial interface i_indictorKeys_settable
    {
        HashSet<string> indicatorKeys { get; set; }
    }

    public partial interface IChartGroupConfigurable
    {
        bool IsEnableDoubleClick { get; set; }
        bool is_have_cross_line { get; set; }
        bool is_show_deputy_bar { get; set; }
        bool menu_is_show_info_mine_bar { get; set; }
        int set_grid_or_axes_cout { get; set; }
        bool show_tag { get; set; }
    }

    public partial interface ISecurityGridSelectionInterface
    {
        bool AutoSelectedOnlyOnce { get; set; }
        List<Security> SelectedSecurities { get; }
        void NeedAutoSelectWhenDataLoaded();

        /// <summary>Raised by the list (the sender) when the rows chosen in it change.</summary>
        event EventHandler SecuritySelectionChanged;
    }

    public partial interface IMarketSupportable
    {
        List<Market> support_markets { get; set; }
    }

    public partial interface ILocalSecuritiesSettable
    {
    }

    public partial interface IGridConf
    {
        void SetGrid(string fontKey);
        void Resize(double width, bool isFill, int column);
    }

    public partial interface ISetStockPoolDataSettable
    {
        RealtimeReplyData StockPoolData { get; set; }
        event Action<int> AiSimilartyCollapsedEvent;
    }

    /// <summary>A widget that moves its selection to a security located from elsewhere.</summary>
    public partial interface IBelongsLocation
    {
        void DealLocation(KeyboardElfResultCastArgs args);
    }

    /// <summary>A widget that reports the security the user chose in it.</summary>
    public partial interface IChangeCodeNotify
    {
    }

    public partial interface IUrlsSettable
    {
        List<Tuple<TextMapping, string>> urls { get; set; }
    }

    public partial interface ISelectionChangable
    {
        int SelectionIndex { get; set; }
        event Action<object> SelectionChanged;
    }

    public partial interface i_active_tab
    {
        string active_tabname { get; set; }
    }

    public partial interface IInfoTypeSettable
    {
        void SetInfoTypes(List<InfoType> types);
    }

    public partial interface IDataTableSelectIndexSettable
    {
        int Index { get; set; }
    }

    /// <summary>A page whose key handlers the window calls with the hot key a key press stands for.</summary>
    public partial interface IHotKeyboardGlobal
    {
        Action<HotkeyEnum, object, KeyEventArgs> PreviewKeyDownAction { get; set; }
        Action<HotkeyEnum, object, KeyEventArgs> KeyDownAction { get; set; }
    }

    /// <summary>A page that is told when the window's market changes.</summary>
    public partial interface IMarketChanged
    {
        void MarketChanged(string market);
    }

    /// <summary>A part that joins the cast groups of the page holding it.</summary>
    public partial interface IModuleGroup
    {
    }

    /// <summary>A text with its resource key: the text is shown when the key has no resource.</summary>
    public partial class TextMapping
    {
        public TextMapping(string text, string key)
        {
            Text = text;
            Key = key;
        }

        public string Text { get; }
        public string Key { get; }
    }

    /// <summary>What a security list is made from.</summary>
    public partial class SecurityGridModel
    {
        public bool IsSupportLocateSecurity { get; set; }
    }

    public static partial class SecurityGridHelper
    {
    }

    /// <summary>What a bar's button stands for: its command, its block and the data that goes with them.</summary>
    public partial class BarCommandInfo
    {
        public BlockBarCommand command { get; set; }
        public Block block { get; set; } = Blocks.bad;
        public Dictionary<ExtraDataType, object> extra_data { get; set; }
    }

    /// <summary>A change of a tab bar's button.</summary>
    public partial class BarEventArgs : EventArgs
    {
        public BlockBarCommand type { get; set; }
        public Block block { get; set; } = Blocks.bad;
        public Dictionary<ExtraDataType, object> extra_data { get; set; }

        /// <summary>The position of the button in the bar.</summary>
        public int LocationIndex { get; set; }
    }

    /// <summary>
    /// The bar of blocks above a page's security list: one radio tag a button, a popup tag for a
    /// menu of blocks. Choosing a tag raises <see cref="RadioChanged"/> with what the tag stands for.
    /// </summary>
    public partial class BlockThirdBar : UserControl
    {
        private readonly Dictionary<string, HevoTag> _tagsByKey = new Dictionary<string, HevoTag>();
        private readonly string _groupName = Guid.NewGuid().ToString();

        public BlockThirdBar()
        {
            Content = MainPanel;
        }

        public StackPanel MainPanel { get; } = new StackPanel { Orientation = Orientation.Horizontal };

        /// <summary>The tab item of the page whose content the bar drives.</summary>
        public TabItem TargetTabItem { get; set; }

        public event Action<object, BarEventArgs> RadioChanged;

        /// <summary>
        /// Adds a tag whose text is the resource of the key (the key itself when there is none).
        /// The last argument is the platform's separator after the tag; the stand-in draws none.
        /// </summary>
        public HevoTag AddButtonMapping(string resKey, BlockBarCommand command, Block block, bool withSeparator = true)
        {
            var tag = MakeTag(command, block);
            tag.Content = resKey;
            if (resKey != null && TryFindResource(resKey) != null)
                tag.SetResourceReference(ContentControl.ContentProperty, resKey);
            _tagsByKey[resKey] = tag;
            return tag;
        }

        /// <summary>Adds a tag that holds the menu box, titled with the text; the menu is the box's own business.</summary>
        public HevoTag AddPopupButton(BlockBarCommand command, string text, HevoCustomComboBox menu)
        {
            var tag = MakeTag(command, Blocks.bad);
            if (menu != null)
            {
                menu.Text = text;
                tag.Content = menu;
            }
            else
            {
                tag.Content = text;
            }
            return tag;
        }

        /// <summary>Chooses the tag at the position; a position outside the bar chooses nothing.</summary>
        public void SetTargetHevoThirdTag(int index)
        {
            if (index >= 0 && index < MainPanel.Children.Count && MainPanel.Children[index] is HevoTag tag)
                Choose(tag);
        }

        /// <summary>Chooses the tag of the resource key; an unknown key chooses nothing.</summary>
        public void SetTargetHevoThirdTag(string resKey)
        {
            if (resKey != null && _tagsByKey.TryGetValue(resKey, out var tag))
                Choose(tag);
        }

        private HevoTag MakeTag(BlockBarCommand command, Block block)
        {
            var tag = new HevoTag { GroupName = _groupName, Tag = new BarCommandInfo { command = command, block = block } };
            tag.Checked += (s, e) => Raise(tag);
            MainPanel.Children.Add(tag);
            return tag;
        }

        private void Choose(HevoTag tag)
        {
            if (tag.IsChecked == true)
                Raise(tag);
            else
                tag.IsChecked = true;
        }

        private void Raise(HevoTag tag)
        {
            var info = tag.Tag as BarCommandInfo;
            RadioChanged?.Invoke(this, new BarEventArgs
            {
                type = info?.command ?? BlockBarCommand.none,
                block = info?.block ?? Blocks.bad,
                extra_data = info?.extra_data,
                LocationIndex = MainPanel.Children.IndexOf(tag),
            });
        }
    }

    /// <summary>A combo box of a bar: a title the module sets and a button that opens its menu.</summary>
    public partial class HevoCustomComboBox : UserControl
    {

        /// <summary>The text resource key of the box's name.</summary>
        public string NameKey { get; set; }
    }

    public enum BlockBarCommand
    {
        none,
        index,
        index_stock,
        industry_stock,
        region_stock,
        idea_stock,
        query,
        modify_code_shift,
        stock_gather,
        extra_customized_arbitrage_query,
        SetBlock,
        Quote,
    }

    public enum ExtraDataType
    {
        security,
        DNQ,
    }

    /// <summary>The kind of a chart group: intraday or candles.</summary>
    public enum chart_family
    {
        trend_family,
        candle_family,
        _Trend = trend_family,
        _Candle = candle_family,
    }

    /// <summary>A kind of news.</summary>
    public enum InfoType
    {
        None,
    }

    /// <summary>The base of a page: a border holding the page's content, with the security the page shows.</summary>
    public partial class WidgetLayout : Border
    {
        public Security LayoutSecurity { get; set; }

        public virtual void start_data_service() { }

        public virtual void stop_data_service() { }
    }

    public static partial class Helpers
    {
        /// <summary>The last security chosen in each window, by window id.</summary>
        public static Dictionary<string, Security> DicSecurity { get; } = new Dictionary<string, Security>();
    }

    public static partial class Helpers
    {
        /// <summary>The logical descendants of the element that are of the type, the element's own content first.</summary>
        public static IEnumerable<T> FindLogicChildren<T>(this DependencyObject parent) where T : class
        {
            if (parent == null)
                yield break;
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                if (child is T match)
                    yield return match;
                foreach (var inner in FindLogicChildren<T>(child))
                    yield return inner;
            }
        }

        /// <summary>The other spelling of <see cref="FindLogicChildren{T}"/>.</summary>
        public static IEnumerable<T> find_logic_children<T>(this DependencyObject parent) where T : class => FindLogicChildren<T>(parent);

        /// <summary>The periods the user shows in the period bar, the trend period among them.</summary>
        public static List<Period> GetShowPeriods() => GetShowPeriods(true);
    }

    /// <summary>The user's function settings, kept in memory.</summary>
    public partial class HevoFunctionManager
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public static HevoFunctionManager instance { get; } = new HevoFunctionManager();

        public string GetValue(string key) => _values.TryGetValue(key, out var value) ? value : null;

        public void SetValue(string key, string value, bool save) => _values[key] = value;
    }

    public static partial class GridExtension
    {
        public static void SetBackgroundKey(Grid grid, string key) => grid.SetResourceReference(Panel.BackgroundProperty, key);
    }

    public partial class StockLinkClass
    {
        public static StockLinkClass instance => GetInstance();

        private readonly Dictionary<string, List<KeyValuePair<string, string>>> _links = new Dictionary<string, List<KeyValuePair<string, string>>>();

        /// <summary>The link list of the key (code and block pairs); the stand-in has no link file, so a list is empty.</summary>
        public List<KeyValuePair<string, string>> GetStockLink(string key) =>
            _links.TryGetValue(key, out var list) ? new List<KeyValuePair<string, string>>(list) : new List<KeyValuePair<string, string>>();
    }

    /// <summary>The names of blocks by id; the stand-in knows those of its own blocks.</summary>
    public partial class InitTransXml
    {
        public static string GetBlockNameByBlockId(int id) => Blocks.ById.TryGetValue(id, out var block) ? block.name : null;
    }

    /// <summary>A toggle button showing a text.</summary>
    public partial class IconToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        public string Text
        {
            get => Content as string;
            set => Content = value;
        }
    }

    /// <summary>A text of a count the module sets.</summary>
    public partial class HotCountText : TextBlock
    {
    }

    /// <summary>A section of a window's settings, kept in memory by key; a key never set reads as empty.</summary>
    public partial class ConfigSection
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string GetValue(string key, string defaultValue = "") => _values.TryGetValue(key, out var value) ? value : defaultValue;

        public void SetValue(string key, string value) => _values[key] = value;
    }

    /// <summary>The selected tab of each level of each page of a window, by the path of page and tab indices.</summary>
    public partial class WindowConfig
    {
        private readonly Dictionary<string, string> _data = new Dictionary<string, string>();

        /// <summary>Saves the selection as <see cref="SetSelectedTitle"/> does, with data that goes with it.</summary>
        public void SetSelectedTitleWithData(string data, params object[] pathAndValue)
        {
            SetSelectedTitle(pathAndValue);
            _data[PathOf(pathAndValue)] = data;
        }
    }

    /// <summary>Whether the move of the intraday average line setting has been done, per page kind.</summary>
    public partial class TrendAverageComptible
    {
        private readonly HashSet<string> _done = new HashSet<string>();

        public string MultiStock => nameof(MultiStock);

        public string GetConfig(string kind) => _done.Contains(kind) ? true.ToString() : string.Empty;

        public void SaveConfig(string kind) => _done.Add(kind);
    }

    public partial class LayoutWindow
    {
        public TrendAverageComptible TrendAverageComptibleInstance { get; } = new TrendAverageComptible();
    }

}

namespace Hevo.Sdk.ModuleModel
{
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
}

namespace Hevo.Sdk
{
    /// <summary>The overlays of other securities on the chart of a security; the stand-in keeps them in memory.</summary>
    public partial class OverlappedControl
    {
        private readonly HashSet<(Security, Security)> _added = new HashSet<(Security, Security)>();

        public OverlappedControl(bool isShared, Security security)
        {
        }

        public bool is_add_security(Security main, Security overlapped) => _added.Contains((main, overlapped));
    }

    /// <summary>The draw-line tools shared by the charts.</summary>
    public partial class DrawLineTools_instance
    {
        public static DrawLineTools_instance instance { get; } = new DrawLineTools_instance();

        public OverlappedControl m_overlap_control { get; set; }
    }

}

namespace Ths.Sdk
{
    public static partial class SecurityHelper
    {
        /// <summary>
        /// Whether the user is entitled to the Level-2 quotes of the futures market: read from the
        /// signed-in passport, so with no sign-in the answer is no.
        /// </summary>
        public static bool IsFurtureLevel2(Market market)
        {
            var passport = NewProtocol.CurrentToken?.AuthPassport;
            if (passport == null)
                return false;
            if (market == Markets.IndexFuture)
                return passport.IsIndexFutureLevel2;
            if (market == Markets.DaLianFutures)
                return passport.IsDLFutureLevel2;
            if (market == Markets.ZhengZhouFutures)
                return passport.IsZZFutureLevel2;
            if (market == Markets.GuangZhouFutures)
                return passport.IsGZFutureLevel2;
            return false;
        }
    }
}

namespace Hevo.Core.Data
{
    /// <summary>The quote fields known by number.</summary>
    public partial class DataModelConstants
    {
        private static readonly Dictionary<int, QuoteField> _fields = new Dictionary<int, QuoteField>();

        /// <summary>The field of the number; the same number gives the same field.</summary>
        public static QuoteField GetQuoteField(int id)
        {
            lock (_fields)
            {
                if (!_fields.TryGetValue(id, out var field))
                    _fields[id] = field = new QuoteField(id.ToString());
                return field;
            }
        }
    }
}

namespace Hevo.Sdk
{
    /// <summary>The charts of several contracts side by side, a page of rows and columns at a time.</summary>
    public partial interface IMultiStockChartGroup
    {
        List<Security> AllSecurities { get; set; }
        Period GlobalPeriod { get; set; }
        Period CurPeriod { get; set; }
        string CandleMainIndicator { get; set; }
        string CandleDeputyIndicator { get; set; }
        bool ShowRightModule { get; set; }
        bool ShowRiseFallInfo { get; set; }
        bool ShowMainIndicatorInfor { get; set; }
        double RightModuleWidth { get; set; }
        IndicatorSelectorPopup SelectorPopManage { get; set; }

        void GoToNextPage();
        void GoToPreviousPage();
        void SetColumnRow(int row, int col);
        Task SetColumnRowAsync(int row, int col);
        void SetLastSecurities(List<Security> securities, Security current);
        void SetCandleMainIndicator(string indicatorId, bool isSelected);
        void SetCandleDeputyIndicator(string indicatorId, bool isSelected);
        void SetTrendIndicator(string indicatorId, bool isSelected);
        void SetIndicatorKey(string indicatorKey);
        void SetChartReset();
        void ZoomInChart();
        void ZoomOutChart();
        void UpdateSecurities();
        void ChangeSelectedCode(Security security);
    }

    /// <summary>
    /// The platform's chart group of several contracts. Not rebuilt (it is part of the chart
    /// engine): the stand-in keeps its contracts, layout, period and settings and draws nothing.
    /// </summary>
    public partial class MultiStockChartGroup : Widget, IMultiStockChartGroup, IChangeCodeNotify
    {
        private int _row = 2;
        private int _col = 2;
        private int _page;

        public MultiStockChartGroup(LayoutWindow window)
        {
        }

        public List<Security> AllSecurities { get; set; } = new List<Security>();
        public Period GlobalPeriod { get => CurPeriod; set => CurPeriod = value; }
        public Period CurPeriod { get; set; } = Periods.day;
        public string CandleMainIndicator { get; set; } = string.Empty;
        public string CandleDeputyIndicator { get; set; } = string.Empty;
        public bool ShowRightModule { get; set; }
        public bool ShowRiseFallInfo { get; set; }
        public bool ShowMainIndicatorInfor { get; set; }
        public double RightModuleWidth { get; set; }
        public IndicatorSelectorPopup SelectorPopManage { get; set; }
        private readonly HashSet<string> _indicatorKeys = new HashSet<string>();

        /// <summary>The contracts on the page shown.</summary>
        public List<Security> ShownSecurities { get; private set; } = new List<Security>();

        /// <summary>Raised with the name and id of a period the user chose on a chart.</summary>
        public event Action<string, int> PeriodChangedEvent;
        public event Action<Security, KeyboardElfResultCastArgs> SendProcessMessage;

        public void SetChartFocus() => Focus();

        public void GoToNextPage()
        {
            if ((_page + 1) * _row * _col < AllSecurities.Count)
                _page++;
            UpdateSecurities();
        }

        public void GoToPreviousPage()
        {
            if (_page > 0)
                _page--;
            UpdateSecurities();
        }

        public void SetColumnRow(int row, int col)
        {
            _row = Math.Max(1, row);
            _col = Math.Max(1, col);
            _page = 0;
        }

        public Task SetColumnRowAsync(int row, int col)
        {
            SetColumnRow(row, col);
            UpdateSecurities();
            return Task.CompletedTask;
        }

        public void SetLastSecurities(List<Security> securities, Security current)
        {
            AllSecurities = securities ?? new List<Security>();
            var index = current == null ? -1 : AllSecurities.IndexOf(current);
            _page = index < 0 ? 0 : index / (_row * _col);
            UpdateSecurities();
        }

        public void SetCandleMainIndicator(string indicatorId, bool isSelected) => CandleMainIndicator = isSelected ? indicatorId : string.Empty;

        public void SetCandleDeputyIndicator(string indicatorId, bool isSelected) => CandleDeputyIndicator = isSelected ? indicatorId : string.Empty;

        public void SetTrendIndicator(string indicatorId, bool isSelected)
        {
            if (isSelected)
                _indicatorKeys.Add(indicatorId);
            else
                _indicatorKeys.Remove(indicatorId);
        }

        public void SetIndicatorKey(string indicatorKey) => _indicatorKeys.Add(indicatorKey);

        /// <summary>The stand-in draws no chart, so there is no zoom to reset, widen or narrow.</summary>
        public void SetChartReset() { }

        public void ZoomInChart() { }

        public void ZoomOutChart() { }

        public void UpdateSecurities() => ShownSecurities = AllSecurities.Skip(_page * _row * _col).Take(_row * _col).ToList();

        /// <summary>Shows the page of the contract when the group has it.</summary>
        public void ChangeSelectedCode(Security security)
        {
            var index = security == null ? -1 : AllSecurities.IndexOf(security);
            if (index < 0)
                return;
            _page = index / (_row * _col);
            UpdateSecurities();
            SendProcessMessage?.Invoke(security, null);
        }
    }

    /// <summary>
    /// The settings of a multi-contract page: values by key, per-cell values, and saved contract
    /// lists. The stand-in keeps them in memory for the process; <see cref="InitSomeNodesValueHandle"/>
    /// is raised when the settings are opened and hold nothing yet, so the page fills in defaults.
    /// </summary>
    public partial class MultiStockConfig
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private string _configDirectoryName;

        public event Action InitSomeNodesValueHandle;

        /// <summary>Where the settings are kept; setting it opens them.</summary>
        public string ConfigDirectoryName
        {
            get => _configDirectoryName;
            set
            {
                _configDirectoryName = value;
                if (_values.Count == 0)
                    InitSomeNodesValueHandle?.Invoke();
            }
        }

        public string GetValue(string key, string defaultValue) => _values.TryGetValue(key, out var value) ? value : defaultValue;

        public void SetValue(string key, string value) => _values[key] = value;

        public string GetLayoutConfigValue(int row, int col, string key) => GetValue($"{row}/{col}/{key}", null);

        public void SetLayoutConfigValue(int row, int col, string key, string value) => SetValue($"{row}/{col}/{key}", value);

        /// <summary>The rows and columns saved under "Layout"; 2 by 2 when none are.</summary>
        public void GetLayoutInfo(out int row, out int col)
        {
            row = col = 2;
            var layout = GetValue("Layout", null);
            if (string.IsNullOrEmpty(layout))
                return;
            var values = Newtonsoft.Json.JsonConvert.DeserializeObject<int[]>(layout);
            if (values != null && values.Length == 2)
            {
                row = values[0];
                col = values[1];
            }
        }

        public List<Security> GetSecurities(string key)
        {
            var text = GetValue(key, null);
            var pairs = string.IsNullOrEmpty(text) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<List<string[]>>(text);
            return pairs?.Where(p => p.Length == 2).Select(p => new Security(p[0], p[1])).ToList() ?? new List<Security>();
        }

        public void SaveSecurities(string key, List<Security> securities) =>
            SetValue(key, Newtonsoft.Json.JsonConvert.SerializeObject((securities ?? new List<Security>()).Select(s => new[] { s.Market?.ToString(), s.Code })));
    }

    /// <summary>Where the contracts of a multi-contract page come from.</summary>
    public enum MultiStockSourceType
    {
        None,
        EsSelfStock,
        EsBlockStock,
        EsSystemBlockStock,
        EsDiyArbitrage,
        EsFuturesClassify,
        EsAbroadFutures,
    }

    /// <summary>The contracts a list sends to the multi-contract page, with where they came from.</summary>
    public partial class LastSecuritiesArgs : EventArgs
    {
        public const string FuturesSelf = nameof(FuturesSelf);
        public const string StockSelf = nameof(StockSelf);

        public Security CurrentSecurity { get; set; } = Security.BadSecurity;
        public List<Security> LastSecurities { get; set; } = new List<Security>();
        public MultiStockSourceType SourceType { get; set; }
        public string SourceName { get; set; } = string.Empty;
        public SortOrder SortOrder { get; set; }
        public Field SortFiled { get; set; }
        public Block Block { get; set; } = Blocks.bad;

        /// <summary>The other spelling of <see cref="LastSecurities"/>.</summary>
        public List<Security> lastSecurities { get => LastSecurities; set => LastSecurities = value; }

        /// <summary>The other spelling of <see cref="Block"/>.</summary>
        public Block block_id { get => Block; set => Block = value; }
    }

    public partial class MutiStockPeriodChangeArgs : EventArgs
    {
        public Period Period { get; set; }
        public string IndicatorPackName { get; set; }
        public string IndicatorPackId { get; set; }
        public string IndicatorPackKey { get; set; }

        /// <summary>The other spelling of <see cref="Period"/>.</summary>
        public Period period { get => Period; set => Period = value; }

        /// <summary>The other spelling of <see cref="IndicatorPackName"/>.</summary>
        public string cur_show_pack_name { get => IndicatorPackName; set => IndicatorPackName = value; }
    }

    public partial class MutiStockCountChangeArgs : EventArgs
    {
        public int row { get; set; }
        public int col { get; set; }
    }

    public partial class MutipleContractPeriodChangedArgs : EventArgs
    {
        public Period Period { get; set; }
        public string CurrentShowPackName { get; set; }
    }

    /// <summary>A page that binds its window's events when the window has made it, before it is loaded.</summary>
    public partial interface IPreviewloaded
    {
        void PreviewLoaded();
    }

    /// <summary>A page that binds its window's events when the window's pages are loaded.</summary>
    public partial interface IMultipleContractLoaded
    {
        void MultipleContractLoaded();
    }

    /// <summary>A chart bar whose period follows the charts it is linked with.</summary>
    public partial interface IChartPeriodLinkage
    {
        void SetPeriodLink(ChartLinkageRangeParam sourceRange, Period period);
        ChartLinkageRangeParam GetLinkageRangeParam();
    }

    /// <summary>Who a chart linkage reaches: the window and the kind of chart group.</summary>
    public partial class ChartLinkageRangeParam
    {
        public string MultiScreenWindowID { get; set; }
        public ChartGroupBusType ChartGroupType { get; set; }
        public string WidgetKey { get; set; }
    }

    /// <summary>
    /// Links the periods of chart bars: a period chosen on one bar is set on the other bars of
    /// the same window while the period linkage of the chart settings is on.
    /// </summary>
    public partial class LinkageManager
    {
        private static readonly LinkageManager _instance = new LinkageManager();
        private readonly List<IChartPeriodLinkage> _periodCharts = new List<IChartPeriodLinkage>();

        public static LinkageManager GetInstance() => _instance;

        public void AddPeriodLinkChart(IChartPeriodLinkage chart)
        {
            if (chart != null && !_periodCharts.Contains(chart))
                _periodCharts.Add(chart);
        }

        public void NotifyPeriodLinkage(ChartLinkageRangeParam source, Period period)
        {
            if (source == null || AppService.ConfigAccessor?.Get<ChartShowConfig>()?.ChartLinkage.IsPeriodLink != true)
                return;
            foreach (var chart in _periodCharts.ToList())
            {
                var range = chart.GetLinkageRangeParam();
                if (range != null && range != source && range.MultiScreenWindowID == source.MultiScreenWindowID)
                    chart.SetPeriodLink(source, period);
            }
        }
    }

    /// <summary>The popup that sets which kinds of charts link. The stand-in's popup is empty.</summary>
    public partial class ChartLinkagePopup : System.Windows.Controls.Primitives.Popup
    {
        public ChartLinkagePopup(ChartGroupBusType chartGroupType)
        {
            StaysOpen = false;
        }
    }

    /// <summary>An indicator as the indicator popup reports a choice of it.</summary>
    public partial class IndicatorConfigModel
    {
        public string IndicatorId { get; set; }
        public string IndicatorName { get; set; }
        public string IndicatorKey { get; set; }
        public bool IsMain { get; set; }
        public bool IsSelected { get; set; }
        public bool IsTrendChartgroup { get; set; }
    }

    /// <summary>
    /// The popup that chooses the indicators of a multi-contract page's charts. The platform's
    /// indicator list is not rebuilt: the stand-in's popup lists none; it keeps the keys shown.
    /// </summary>
    public partial class IndicatorSelectorPopup : System.Windows.Controls.Primitives.Popup, ISecuritySettable
    {
        private readonly HashSet<string> _candleKeys = new HashSet<string>();
        private readonly HashSet<string> _trendKeys = new HashSet<string>();

        public IndicatorSelectorPopup(MultiStockConfig config)
        {
            StaysOpen = false;
        }

        public ChartFamily ChartType { get; set; }
        public Security security { get; set; } = Security.BadSecurity;

        public event Action<IndicatorConfigModel> IndicatorSelectedChanged;
        public event Action<string> CandleIndicatorKeysChanged;

        public HashSet<string> GetAllShowCandleKeys() => new HashSet<string>(_candleKeys);

        public HashSet<string> GetAllShowTrendKeys() => new HashSet<string>(_trendKeys);

        /// <summary>Shows the given keys for the popup's kind of chart.</summary>
        public void RestoreDefaultIndicators(HashSet<string> keys)
        {
            var shown = ChartType == ChartFamily.TrendGroup ? _trendKeys : _candleKeys;
            shown.Clear();
            shown.UnionWith(keys ?? new HashSet<string>());
        }
    }

    /// <summary>The indicators each page shows by default; the stand-in knows none.</summary>
    public partial class IndicatorConfigManager
    {
    }

    /// <summary>The keys of the indicator packs; each key is its member's name.</summary>
    public partial class IndicatorKeys
    {
        public const string CandlePositionPack = nameof(CandlePositionPack);
        public const string CandleAmountPack = nameof(CandleAmountPack);
        public const string CandleBasisPack = nameof(CandleBasisPack);
        public const string CandleMacdPack = nameof(CandleMacdPack);
        public const string CandleKdjPack = nameof(CandleKdjPack);
        public const string CandleRsiPack = nameof(CandleRsiPack);
        public const string CandleBiasPack = nameof(CandleBiasPack);
        public const string CandleWrPack = nameof(CandleWrPack);
        public const string CandleAsiPack = nameof(CandleAsiPack);
        public const string CandleVrPack = nameof(CandleVrPack);
        public const string CandleCciPack = nameof(CandleCciPack);
        public const string CandleDmiPack = nameof(CandleDmiPack);
        public const string CandleKDPack = nameof(CandleKDPack);
        public const string CandleMTMPack = nameof(CandleMTMPack);
        public const string CandlePSYPack = nameof(CandlePSYPack);
        public const string CandleARBRPack = nameof(CandleARBRPack);
        public const string CandleROCPack = nameof(CandleROCPack);
        public const string CandleADTMPack = nameof(CandleADTMPack);
        public const string CandleATRPack = nameof(CandleATRPack);
        public const string CandleB3612Pack = nameof(CandleB3612Pack);
        public const string CandleCRPack = nameof(CandleCRPack);
        public const string CandleDBCDPack = nameof(CandleDBCDPack);
        public const string CandleDDIPack = nameof(CandleDDIPack);
        public const string CandleMIPack = nameof(CandleMIPack);
        public const string CandleMICDPack = nameof(CandleMICDPack);
        public const string CandleQHLSRPack = nameof(CandleQHLSRPack);
        public const string CandleRCPack = nameof(CandleRCPack);
        public const string CandleRCCDPack = nameof(CandleRCCDPack);
        public const string CandleSRDMPack = nameof(CandleSRDMPack);
        public const string CandleZDZBPack = nameof(CandleZDZBPack);
        public const string CandleShortLinePack = nameof(CandleShortLinePack);
        public const string CandleLongLinePack = nameof(CandleLongLinePack);
        public const string CandleMaPack = nameof(CandleMaPack);
        public const string CandleBollPack = nameof(CandleBollPack);
        public const string CandleBbiPack = nameof(CandleBbiPack);
        public const string Candle9ZhuanPack = nameof(Candle9ZhuanPack);
        public const string CandleDkxPack = nameof(CandleDkxPack);
        public const string CandleExpmaPack = nameof(CandleExpmaPack);
        public const string CandleEnePack = nameof(CandleEnePack);
    }

    public partial class IndicatorConfig
    {
        /// <summary>The name of each indicator pack by key; the stand-in names each pack by its key.</summary>
        public Dictionary<string, string> IndicatorKeyToPackName { get; } = new[]
        {
            IndicatorKeys.CandlePositionPack, IndicatorKeys.CandleAmountPack, IndicatorKeys.CandleBasisPack, IndicatorKeys.CandleMacdPack, IndicatorKeys.CandleKdjPack, IndicatorKeys.CandleRsiPack, IndicatorKeys.CandleBiasPack, IndicatorKeys.CandleWrPack, IndicatorKeys.CandleAsiPack, IndicatorKeys.CandleVrPack, IndicatorKeys.CandleCciPack, IndicatorKeys.CandleDmiPack, IndicatorKeys.CandleKDPack, IndicatorKeys.CandleMTMPack, IndicatorKeys.CandlePSYPack, IndicatorKeys.CandleARBRPack, IndicatorKeys.CandleROCPack, IndicatorKeys.CandleADTMPack, IndicatorKeys.CandleATRPack, IndicatorKeys.CandleB3612Pack, IndicatorKeys.CandleCRPack, IndicatorKeys.CandleDBCDPack, IndicatorKeys.CandleDDIPack, IndicatorKeys.CandleMIPack, IndicatorKeys.CandleMICDPack, IndicatorKeys.CandleQHLSRPack, IndicatorKeys.CandleRCPack, IndicatorKeys.CandleRCCDPack, IndicatorKeys.CandleSRDMPack, IndicatorKeys.CandleZDZBPack, IndicatorKeys.CandleShortLinePack, IndicatorKeys.CandleLongLinePack, IndicatorKeys.CandleMaPack, IndicatorKeys.CandleBollPack, IndicatorKeys.CandleBbiPack, IndicatorKeys.Candle9ZhuanPack, IndicatorKeys.CandleDkxPack, IndicatorKeys.CandleExpmaPack, IndicatorKeys.CandleEnePack,
        }.ToDictionary(k => k, k => k);
    }

    /// <summary>
    /// The bar of chart periods: a button a period shown. Choosing another period (by a click or
    /// by <see cref="SetPeriod"/>) raises <see cref="Period_SelectionChanged"/> with its command.
    /// </summary>
    public partial class PeriodPanel : UserControl
    {
        private readonly StackPanel _buttons = new StackPanel { Orientation = Orientation.Horizontal };

        public PeriodPanel(LayoutWindow window)
        {
            foreach (var period in Helpers.GetShowPeriods(true))
            {
                var button = new Button { Content = period.name, Tag = period };
                button.Click += (s, e) => SetPeriod(period);
                _buttons.Children.Add(button);
            }
            Content = _buttons;
            SelectCommand = MakeCommand(Periods.day);
        }

        /// <summary>The command of the period chosen.</summary>
        public QuotationBarCommandInfo SelectCommand { get; private set; }

        public event Action<QuotationBarCommandInfo> Period_SelectionChanged;

        /// <summary>Chooses the period; choosing the period already chosen changes nothing.</summary>
        public void SetPeriod(Period period)
        {
            if (period == null || Equals(period, SelectCommand.period))
                return;
            SelectCommand = MakeCommand(period);
            Period_SelectionChanged?.Invoke(SelectCommand);
        }

        private static QuotationBarCommandInfo MakeCommand(Period period) =>
            new QuotationBarCommandInfo(period.name, period == Periods.trend ? QuotationBarCommand.TimeCommand : QuotationBarCommand.DayCommand, period);
    }

    /// <summary>A menu item that can be checked and stays a choice among several.</summary>
    public partial class MultipleSelectMenuItem : MenuItem
    {
        public MultipleSelectMenuItem()
        {
            IsCheckable = true;
        }
    }

    /// <summary>The period a chart page saved, as its text is written (the tab's name, command, period id and name).</summary>
    public partial class QuotationChartGroupPeriodModel
    {
    }

    /// <summary>A reply of the block service.</summary>
    public partial class ReplyData
    {
    }

    /// <summary>The securities of a user's block changed.</summary>
    public partial class BlockSecuritiesChangedReplyData : ReplyData
    {
    }

    /// <summary>
    /// The user's own blocks. The stand-in holds none; it keeps who listens for changes of the
    /// blocks and of their securities.
    /// </summary>
    public partial class BlockStockManager
    {
        private readonly List<Action<ReplyData>> _securityListeners = new List<Action<ReplyData>>();
        private readonly List<Action<ReplyData>> _listListeners = new List<Action<ReplyData>>();

        public void UnRegistorBlockList(Action<ReplyData> listener) => _listListeners.Remove(listener);
    }

    /// <summary>The user's own arbitrage contracts. The stand-in holds none.</summary>
    public partial class DiyArbitrageContractManager
    {
        public static event Action<List<Security>> DiyArbitrageListChanged;

        public static Task<List<Security>> GetDiyArbitrageSecurityList() => Task.FromResult(new List<Security>());
    }

    /// <summary>Where a sorted request starts, how many it asks for, and its order and field.</summary>
    public partial class SortArgs
    {
        public SortArgs(int begin, int count, SortOrder order, Field field)
        {
        }
    }

    /// <summary>The securities of a sorted reply; the stand-in's replies hold none.</summary>
    public partial class SortedCollectionReplyData
    {
        public SortedCollectionReplyData(DataResponse response, SortArgs args, bool withFields) { }

        public List<Security> securities { get; } = new List<Security>();
    }

    /// <summary>The securities of a market's list; the stand-in's replies hold none.</summary>
    public partial class MarketListReplyData
    {

        public int total_count => securities.Count;
    }

    /// <summary>The securities the user looked at last.</summary>
    public partial class UserConfig
    {
        public static UserConfig Current { get; } = new UserConfig();

        public List<Security> securities { get; } = new List<Security>();
    }

    /// <summary>The watch-list service's kinds of change.</summary>
    public partial class SelfStockChangedEventArgs : EventArgs
    {
    }

}

namespace Hevo.Sdk.FuturePro
{
    /// <summary>The foreign futures contracts; the stand-in has no quote server, so it finds none.</summary>
    public partial class ForeignFutures
    {
        public static List<Security> ForeignSecuritiesList { get; set; } = new List<Security>();

        public static Task<List<Security>> GetForeignFutures() => Task.FromResult(new List<Security>());
    }
}

namespace Ths.Sdk
{
    public partial interface ISelfStockFun
    {
    }

    public static partial class DataCenterWrap
    {
        public static Task<DataResponseV2> RequestSortedSecuritiesV2(List<Security> securities, Hevo.Sdk.SortArgs args) => EmptyReply();

        public static Task<DataResponseV2> RequestSortedCollectionV2(int blockId, Hevo.Sdk.SortArgs args) => EmptyReply();

        public static Task<DataResponseV2> RequestMarketSecurityListV2(Market market, int begin, int count, Field field, SortOrder order) => EmptyReply();
    }
}

namespace Hevo.Sdk
{
    public partial class ProductWidget
    {
        /// <summary>Goes back from the page on top to the page below it.</summary>
        public virtual void CallReturnBack()
        {
            if (page_stack.Count > 1)
                page_stack.RemoveAt(page_stack.Count - 1);
        }
    }
}

namespace Hevo.Sdk
{

    public partial class LayoutWindow
    {
        /// <summary>The settings of the window's multi-contract page, once the page has made them.</summary>
        public MultiStockConfig MultiStockConfigInstance { get; set; }

        /// <summary>Raised with <see cref="LastSecuritiesArgs"/> when a list sends its contracts to the multi-contract page.</summary>
        public event HevoWindow.PageChangedEventHandler LastSecuritiesChanged;

        /// <summary>Raised with <see cref="MutiStockPeriodChangeArgs"/> when the window's menu changes the multi-contract period.</summary>
        public event HevoWindow.PageChangedEventHandler MultiStockPeriodChanged;

        /// <summary>Raised with <see cref="MutiStockCountChangeArgs"/> when the window's menu changes the multi-contract layout.</summary>
        public event HevoWindow.PageChangedEventHandler MultiStockCountChanged;
    }
}

namespace Hevo.Sdk
{
    /// <summary>
    /// A popup that hands each key pressed in it to <see cref="PreviewKeyDownAction"/>. The
    /// platform's table of hot keys is not rebuilt: the hot key passed is None, with the key.
    /// </summary>
    public partial class HevoPopupHotKeyControl : HevoPopUp
    {
        public Action<HotkeyEnum, object, KeyEventArgs> PreviewKeyDownAction { get; set; }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            PreviewKeyDownAction?.Invoke(HotkeyEnum.None, this, e);
            base.OnPreviewKeyDown(e);
        }
    }

    /// <summary>A page whose infos area shows charts or the infos of unlisted stocks.</summary>
    public partial interface SetSomeInfos
    {
        string InfosName { get; set; }
    }

    /// <summary>A page that shows the tab of what the keyboard sprite chose.</summary>
    public partial interface IChangePageShowTab
    {
        void ChangePageShowTab(KeyboardElfResultCastArgs args);
    }

    /// <summary>A container of pages that shows the page of a name.</summary>
    public partial interface SetExpandPage
    {
        string PageName { get; set; }
    }

    /// <summary>What the infos area of a page shows.</summary>
    public partial class InfosNames
    {
        public const string DiyChartGroup = nameof(DiyChartGroup);
        public const string UnlistedInfos = nameof(UnlistedInfos);
    }

    /// <summary>The kinds of sector blocks.</summary>
    public enum Category
    {
        Idea,
        Industry,
        Region,
    }

    /// <summary>The tabs whose quotes may be delayed.</summary>
    public enum ShowDelayTab
    {
        ShangHaiGold,
        LonDonGold,
    }

    /// <summary>A tab control that shows only the content of its chosen tab, not the tabs.</summary>
    public partial class NoHeaderTabControl : TabControl
    {
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            foreach (var item in e.NewItems?.OfType<TabItem>() ?? Enumerable.Empty<TabItem>())
                item.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>A plain button of the platform's style.</summary>
    public partial class NomalBtn : Button
    {
    }

    /// <summary>An icon that shows one of two drawings; the page switches between them.</summary>
    public partial class HevoSwitchIcon : ContentControl
    {
        public HevoSwitchIcon(string geometryKey, string otherGeometryKey, object toolTip = null, bool useHandCursor = false)
        {
            ToolTip = toolTip;
            if (useHandCursor)
                Cursor = Cursors.Hand;
            SwitchToGeometry(geometryKey);
        }

        /// <summary>Shows the drawing of the key.</summary>
        public void SwitchToGeometry(string key) => Content = new HevoIcon(key);
    }

    /// <summary>The title bar's user settings; the stand-in holds none, so each reads as empty.</summary>
    public partial class TitleBarUserConfigManagement
    {
        public const string ShowedAddDiyArbitrageTip = nameof(ShowedAddDiyArbitrageTip);

        public static TitleBarUserConfigManagement instance { get; } = new TitleBarUserConfigManagement();

        public string GetValue(string key) => string.Empty;
    }

    /// <summary>The custom arbitrage quotes: an entitlement of the user, which the stand-in does not grant.</summary>
    public partial class DiyArbitrageHelper
    {
    }

    /// <summary>The list of the user's custom arbitrage contracts; it lists none, as the stand-in holds none.</summary>
    public partial class DiyArbitrageGridControl
    {
    }

    /// <summary>
    /// Fills and restores the bars of blocks of the arbitrage pages. The arbitrage contracts come
    /// from the quote server, which the stand-in does not have: it adds no block to a bar and
    /// finds no contract; a bar's saved choice is restored from the window's settings.
    /// </summary>
    public partial class PageThridTagHelper
    {
        public static Task UpdateFutureGridByMarketBlock(BlockThirdBar bar, Block marketBlock, LayoutWindow window, WidgetContainer header, bool isArbitrage) => Task.CompletedTask;

        public static List<Security> GetArbitrageByKind(Block marketBlock, string kind) => new List<Security>();

        /// <summary>Chooses the bar's button saved under the page and the bar's tab.</summary>
        public static void InitCheckStatu(BlockThirdBar bar, LayoutWindow window, WidgetContainer header, string pageName)
        {
            var saved = window.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(pageName), header.Items.IndexOf(bar.TargetTabItem));
            if (int.TryParse(saved, out var index))
                bar.SetTargetHevoThirdTag(index);
        }

        public static void ClearArbitrageData() { }
    }

    public static partial class FutureHelper
    {
    }

    public partial class FieldTextConverter
    {
        public static string Convert(FieldDataType type, object value, string format) => value.ValueAsString();

        /// <summary>The value's text in the format; a value that is no number gives "--".</summary>
        public static string Convert(Security security, Field field, string value, FieldValueFormat format)
        {
            if (!double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number))
                return "--";
            return format == FieldValueFormat.Decimal2Percent ? number.ToString("F2") + "%" : value;
        }
    }

    public partial class FieldColorKeyCoverter
    {
        /// <summary>The brush key of a value against a base: rise above it, fall below it, else unchanged.</summary>
        public static string get_compare_base_brush(double value, double baseValue) =>
            value > baseValue ? Hevo.UI.BrushKeys.DataRise : value < baseValue ? Hevo.UI.BrushKeys.DataFall : Hevo.UI.BrushKeys.DataUnchanged;
    }

    public static partial class PinyinExtension
    {
        /// <summary>
        /// The first letter of each key, by key. The platform's pinyin table is not rebuilt: a key
        /// that starts with a Latin letter gives that letter, any other key "#".
        /// </summary>
        public static Dictionary<string, string> GetFristPinyinList<T>(this Dictionary<string, T> items) =>
            items.Keys.Where(k => !string.IsNullOrEmpty(k)).ToDictionary(k => k, k => char.IsAsciiLetter(k[0]) ? char.ToUpperInvariant(k[0]).ToString() : "#");
    }

    public partial class SortedCollectionReplyData
    {
        /// <summary>Each security of the reply with the value of the sorted field; the stand-in's replies hold none.</summary>
        public Dictionary<Security, object> SortSecurityAndFieldValue { get; } = new Dictionary<Security, object>();
    }
}

namespace Hevo.Util
{
    public partial class OperationConfig
    {
    }

    public partial class OperationManager
    {
    }
}

