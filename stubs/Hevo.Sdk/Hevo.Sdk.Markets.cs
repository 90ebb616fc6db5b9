// Stand-in for the platform SDK (namespace Hevo.Sdk): what the market pages take from it - the
// widget factory and the setting interfaces of its widgets, the security-list helper, the tab
// bar of blocks, the console commands, the page base and the enums they pass. Not the
// platform's code: the widgets are plain WPF borders that keep what is set on them (a security
// list lists nothing, a chart draws nothing, a browser loads nothing); only the members the
// module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Flight.Base;
using ISecuritySettable = Hevo.Interface.ISecuritySettable;

namespace Hevo.Sdk.ModuleModel
{
    /// <summary>Makes the platform's widgets by key.</summary>
    public static partial class ModuleHost
    {
        public static Widget CreateWidget(string key, object arg = null)
        {
            Widget widget = key switch
            {
                WidgetKeys.ChartGroup => new ChartGroupWidget(),
                WidgetKeys.SecurityGrid or WidgetKeys.HkNewSharePage => new SecurityGridWidget(),
                WidgetKeys.TabbedWebBrowser => new WebTabsWidget(),
                WidgetKeys.NewsBox => new NewsBoxWidget(),
                _ => new QuoteBoardWidget(),
            };
            widget.Tag = key;
            return widget;
        }

        public static object CreateObject(string key, object arg) => CreateWidget(key, arg);
    }

    public partial class Widget
    {
        /// <summary>The cast groups the widget sends its chosen security to, besides its own.</summary>
        public List<WidgetGroup> CastGroups { get; set; } = new List<WidgetGroup>();
    }

    /// <summary>A chart group widget: it keeps its settings and its security and draws nothing.</summary>
    public partial class ChartGroupWidget : Widget, ISecuritySettable, IChartFamilySettable, i_indictorKeys_settable, IChartGroupConfigurable
    {
        public Security security { get; set; } = Security.BadSecurity;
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
    public partial class SecurityGridWidget : Widget, IBlockSettable, IBoardTypeSettable, IFunctionSettable, IFavoriteSchemeSettable,
        ISecurityGrid, ISecurityGridSelectionInterface, IMarketSupportable, ILocalSecuritiesSettable, IGridConf, ISetStockPoolDataSettable,
        IBelongsLocation, IChangeCodeNotify
    {
        private Block _block = Blocks.bad;

        public Block block
        {
            get => _block;
            set => RequestBlockSecurities(value);
        }

        public board_type BoardType { get; private set; }
        public Field SortField { get; private set; }
        public SortOrder SortOrder { get; private set; }
        public board_type FavoriteBoardType { get; private set; }
        public hevo_function hevo_func { get; set; }
        public string DisplayName { get; set; }
        public HashSet<Field> ForbidSortFields { get; set; } = new HashSet<Field>();
        public List<Security> LocalSecurities { get; private set; } = new List<Security>();
        public List<Market> support_markets { get; set; } = new List<Market>();
        public List<Security> local_securities { get; set; } = new List<Security>();
        public RealtimeReplyData StockPoolData { get; set; }
        public bool AutoSelectedFirstSecurity { get; set; }
        public bool AutoSelectedOnlyOnce { get; set; }
        public string FontKey { get; private set; }

        public event Action<int> AiSimilartyCollapsedEvent;
        public event Action<Security> SecuritySelectionChanged;
        public event Action<Security, KeyboardElfResultCastArgs> SendProcessMessage;

        public void SetBoardType(board_type type) => BoardType = type;

        public void SetDefaultFields(Field field, SortOrder order)
        {
            SortField = field;
            SortOrder = order;
        }

        public void SetFavoriteBoardType(board_type type) => FavoriteBoardType = type;

        public void RequestBlockSecurities(Block block) => _block = block ?? Blocks.bad;

        public void OutSetLocalSecurities(List<Security> securities) => LocalSecurities = securities ?? new List<Security>();

        public void NeedAutoSelectWhenDataLoaded() => AutoSelectedOnlyOnce = true;

        public void SetGrid(string fontKey) => FontKey = fontKey;

        public void Resize(double width, bool isFill, int column) => Width = double.NaN;

        public void DealLocation(KeyboardElfResultCastArgs args) { }
    }

    /// <summary>A browser of several tabs: it keeps its tabs and the chosen one and loads nothing.</summary>
    public partial class WebTabsWidget : Widget, IUrlsSettable, ISelectionChangable, i_active_tab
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
    public partial class NewsBoxWidget : Widget, IInfoTypeSettable
    {
        public List<InfoType> InfoTypes { get; private set; } = new List<InfoType>();

        public void SetInfoTypes(List<InfoType> types) => InfoTypes = types ?? new List<InfoType>();
    }

    /// <summary>
    /// A quote board of one security (bid-ask board, trade history, price distribution ...): it
    /// keeps its security and settings and shows no quotes.
    /// </summary>
    public partial class QuoteBoardWidget : Widget, ISecuritySettable, IMultiStockPage, ISetFields, IBidAskStyleSettable, IBidAskCountSettable,
        IWidgetModeSetable, IWidgetFontSizeSetable, IDataTableSelectIndexSettable
    {
        public Security security { get; set; } = Security.BadSecurity;
        public bool IsMultiStockPage { get; set; }
        public string Fields { get; private set; }
        public bool IsClassicStyle { get; set; } = true;
        public int BidAskCount { get; set; } = 5;
        public WidgetMode mode { get; set; }
        public string FontKey { get; set; }
        public int Index { get; set; }

        public void SetFields(string fields) => Fields = fields;
    }
}

namespace Hevo.Sdk
{
    public partial interface IBlockSettable
    {
        Block block { get; set; }
    }

    public partial interface IBoardTypeSettable
    {
        void SetBoardType(board_type type);
        void SetDefaultFields(Field field, SortOrder order);
    }

    public partial interface IFunctionSettable
    {
        hevo_function hevo_func { get; set; }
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
        bool AutoSelectedFirstSecurity { get; set; }
        bool AutoSelectedOnlyOnce { get; set; }
        void NeedAutoSelectWhenDataLoaded();
        event Action<Security> SecuritySelectionChanged;
    }

    public partial interface IMarketSupportable
    {
        List<Market> support_markets { get; set; }
    }

    public partial interface ILocalSecuritiesSettable
    {
        List<Security> local_securities { get; set; }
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
        event Action<Security, KeyboardElfResultCastArgs> SendProcessMessage;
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
        public Block ReqBlock { get; set; } = Blocks.bad;
        public board_type BoardType { get; set; }
        public Field SortField { get; set; }
        public SortOrder SortOrder { get; set; }
        public string GridDisplayName { get; set; }
        public bool IsSupportColumnSet { get; set; }
        public bool IsSupportOrderMenuItem { get; set; }
        public bool IsSupportLocateSecurity { get; set; }
        public bool IsSupportModifyBlock { get; set; } = true;
        public bool IsFloatHorizontalScrollbar { get; set; }
        public int DefaultFrozenColumnCount { get; set; }
        public WidgetGroupType WidgetGroupType { get; set; }
    }

    public static partial class SecurityGridHelper
    {
        /// <summary>A security list of the model's block, board type and sort, cast in the page's group.</summary>
        public static Widget CreateSecurityGridByType(SecurityGridModel model)
        {
            var grid = (SecurityGridWidget)ModuleHost.CreateWidget(WidgetKeys.SecurityGrid);
            grid.CastGroup = WidgetGroups.InLayout;
            grid.SetBoardType(model.BoardType);
            grid.SetDefaultFields(model.SortField, model.SortOrder);
            grid.DisplayName = model.GridDisplayName;
            grid.block = model.ReqBlock;
            return grid;
        }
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

        /// <summary>Adds a tag of the given text that opens the menu; choosing in the menu is the menu's own business.</summary>
        public HevoTag AddPopupButton(BlockBarCommand command, string text, HevoCustomComboBox menu)
        {
            var tag = MakeTag(command, Blocks.bad);
            tag.Content = text;
            if (menu != null)
                tag.Click += (s, e) => menu.IsDropDownOpen = true;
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

    /// <summary>A combo box whose title and drop-down button the module reaches.</summary>
    public partial class HevoCustomComboBox : ComboBox
    {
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

    /// <summary>How a security list shows its board (which columns and requests it uses).</summary>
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

    /// <summary>The kind of a chart group: intraday or candles.</summary>
    public enum chart_family
    {
        trend_family,
        candle_family,
        _Trend = trend_family,
        _Candle = candle_family,
    }

    /// <summary>What a widget does with a chosen security or row.</summary>
    public enum hevo_function
    {
        none,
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
    }

    /// <summary>How a security list links to other widgets.</summary>
    public enum WidgetGroupType
    {
        None,
        BlockStoks,
        BottomLeft,
        Card,
        InLayout,
        LargeWindow,
        Left,
        List,
        Synchronous,
        UpDown,
        favorite,
        sinleclick,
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

        /// <summary>The nearest ancestor of the type, in the logical tree, else in the visual tree.</summary>
        public static T GetNearestParentWithType<T>(this DependencyObject element) where T : DependencyObject
        {
            var current = element;
            while (current != null)
            {
                current = LogicalTreeHelper.GetParent(current) ?? (current is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(current) : null);
                if (current is T found)
                    return found;
            }
            return null;
        }

        public static void LoopAction(int count, Action action)
        {
            for (int i = 0; i < count; i++)
                action();
        }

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

    /// <summary>A section of a window's settings, kept in memory by key.</summary>
    public partial class ConfigSection
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string GetValue(string key, string defaultValue = null) => _values.TryGetValue(key, out var value) ? value : defaultValue;

        public void SetValue(string key, string value) => _values[key] = value;
    }

    /// <summary>The selected tab of each level of each page of a window, by the path of page and tab indices.</summary>
    public partial class WindowConfig
    {
        private readonly Dictionary<string, string> _titles = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _data = new Dictionary<string, string>();

        private static string PathOf(IEnumerable<object> path) => string.Join("/", path);

        /// <summary>The value saved under the path; null when none is.</summary>
        public string GetSelectedTitle(params object[] path) => _titles.TryGetValue(PathOf(path), out var value) ? value : null;

        /// <summary>Saves the last argument under the path of the ones before it.</summary>
        public void SetSelectedTitle(params object[] pathAndValue)
        {
            if (pathAndValue.Length == 0)
                return;
            _titles[PathOf(pathAndValue.Take(pathAndValue.Length - 1))] = pathAndValue[pathAndValue.Length - 1]?.ToString();
        }

        /// <summary>Saves the selection as <see cref="SetSelectedTitle"/> does, with data that goes with it.</summary>
        public void SetSelectedTitleWithData(string data, params object[] pathAndValue)
        {
            SetSelectedTitle(pathAndValue);
            _data[PathOf(pathAndValue)] = data;
        }

        public string GetSelectedTitleData(params object[] pathAndValue) => _data.TryGetValue(PathOf(pathAndValue), out var value) ? value : null;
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
        public WindowConfig WindowConfig { get; } = new WindowConfig();
        public ConfigSection FuturePageLayoutManagerInstance { get; } = new ConfigSection();
        public TrendAverageComptible TrendAverageComptibleInstance { get; } = new TrendAverageComptible();
    }

}

namespace Hevo.Sdk.ModuleModel
{
    public partial class WidgetContainer
    {
        /// <summary>Whether the container shows its tab headers.</summary>
        public Visibility HeaderDefualtVisibility
        {
            get => InnerTab.Items.OfType<TabItem>().FirstOrDefault()?.Visibility ?? Visibility.Visible;
            set
            {
                foreach (var item in InnerTab.Items.OfType<TabItem>())
                    item.Visibility = value;
            }
        }

        public ItemCollection Items => InnerTab.Items;

        public object SelectedItem
        {
            get => InnerTab.SelectedItem;
            set => InnerTab.SelectedItem = value;
        }

        public int SelectedIndex
        {
            get => InnerTab.SelectedIndex;
            set => InnerTab.SelectedIndex = value;
        }

        public event SelectionChangedEventHandler SelectionChanged
        {
            add => InnerTab.SelectionChanged += value;
            remove => InnerTab.SelectionChanged -= value;
        }

        /// <summary>Adds a tab headed by the text resource of the key (the key itself when there is none), holding the content.</summary>
        public TabItem add_tag_and_item(string key, object content = null, object toolTip = null)
        {
            var item = new TabItem { Header = key, Tag = key, Content = content, ToolTip = toolTip };
            if (key != null && TryFindResource(key) != null)
                item.SetResourceReference(HeaderedContentControl.HeaderProperty, key);
            if (_headerHidden)
                item.Visibility = Visibility.Collapsed;
            InnerTab.Items.Add(item);
            if (InnerTab.SelectedIndex < 0)
                InnerTab.SelectedIndex = 0;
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
