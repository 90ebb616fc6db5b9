// Stand-in for the platform SDK (namespace Hevo.Sdk): the block manager (a cache over the user's
// blocks), the security grid, the tab control that can be dragged apart, the window's page and
// layout settings, the colour palette and the small controls and helpers that the favourites
// pages, the sector columns and the DIY layout page call. Not the platform's code: only the
// members the module calls. The platform's quote grid is NOT rebuilt: a security grid holds its
// settings and the block asked for, and shows no rows.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Ths.Sdk;

namespace Hevo.Sdk
{

    /// <summary>Which watchlist a grid of the watchlist shows.</summary>
    public enum WatchListType
    {
        futurepro,
        wenlu,
        FuturePro_WatchList,
        THS_WatchList,
    }

    public enum ColorModuleShape
    {
        Color8,
    }

    /// <summary>A notice of the block manager.</summary>
    public partial class ReplyData
    {
    }

    /// <summary>The securities of the block changed.</summary>
    public partial class BlockSecuritiesChangedReplyData : ReplyData
    {
        public int blockid { get; set; }
    }

    /// <summary>
    /// The user's blocks as this process sees them, read through the registered
    /// <see cref="IBlockStockFun"/> (none registered: no blocks). A write through the manager is
    /// announced to the handlers of the block's securities.
    /// </summary>
    public partial class BlockStockManager
    {
        public static BlockStockManager current { get; } = new BlockStockManager();

        private event Action<ReplyData> BlockSecurities;
        private event Action<ReplyData> BlockList;

        private static IBlockStockFun Fun => AppService.GetService<IBlockStockFun>();

        public List<BlockStockSubItem> GetBlockList() => Fun?.Getblocklist() ?? new List<BlockStockSubItem>();

        /// <summary>The strategy blocks; the user's blocks hold none.</summary>
        public List<BlockStockSubItem> GetStragyBlockList() => new List<BlockStockSubItem>();

        public List<Security> GetBlockSecurities(int id) => Fun?.GetBlockSecurities(id) ?? new List<Security>();

        public bool IsInBlock(Block block, Security security) => GetBlockSecurities(block.id).Contains(security);

        public void AddSecurityToBlock(Block block, List<Security> securities)
        {
            Fun?.AddSecuritiesToBlock(block.id, securities);
            BlockSecurities?.Invoke(new BlockSecuritiesChangedReplyData { blockid = block.id });
        }

        public void DelBlock(Block block, List<Security> securities)
        {
            Fun?.DelSecuritiesToBlock(block.id, securities);
            BlockSecurities?.Invoke(new BlockSecuritiesChangedReplyData { blockid = block.id });
        }

        /// <summary>Tells the handlers of the block list that it may have changed.</summary>
        public void NotifyUpdate() => BlockList?.Invoke(new ReplyData());

        public void RegistorBlockSecurities(Action<ReplyData> handler) => BlockSecurities += handler;

        public void UnRegistorBlockSecurities(Action<ReplyData> handler) => BlockSecurities -= handler;

        public void RegistorBlockList(Action<ReplyData> handler) => BlockList += handler;
    }

    /// <summary>The settings a security grid is made with.</summary>
    public partial class SecurityGridModel
    {
        public WatchListType CurrentWatchListType { get; set; }
        public bool IsSupportColumnSet { get; set; }
        public bool IsSupportAddSecurityMenuItem { get; set; }
        public bool IsSupportMarkSortMenuItem { get; set; }
        public bool IsSupportSecurityFilter { get; set; }
        public bool IsSupportAddSecurityIcon { get; set; }
        public bool IsSupportModifyBlock { get; set; } = true;
    }

    public partial class SecurityGridHelper
    {
    }

    /// <summary>The quote grid's part of the platform's widget: its settings, links and view state.</summary>
    public partial class PlatformWidget : IChangeCodeNotify, ISecurityGridViewInterface, IPaintGridBusinessConfig, IMainAndFollow,
        IScollToSpecifyIndex, ISecondCastGroup
    {
        public event Action<Security, KeyboardElfResultCastArgs> SendProcessMessage;

        public SecurityGridModel CurrentSecurityGridConfig { get; set; } = new SecurityGridModel();
        public bool RowDraggable { get; set; }
        public int AllRowsCount => DisplayedSecurities.Count;
        public object MainAndFollow { get; set; }
        public WidgetGroup SecondCastGroup { get; set; }

        public void DealLocation(KeyboardElfResultCastArgs args) { }

        public void ClearSelection() { }

        public Task SetScrollToSpecifyIndex(int endIndex, int startIndex, SortArgs sortArgs) => Task.CompletedTask;
    }

    /// <summary>How a grid was sorted when it scrolled.</summary>
    public partial class SortArgs
    {
    }

    public partial interface IBlockSettable
    {
    }

    public partial interface IIndexSettable
    {
        int CurrentIndex { get; set; }
    }

    public partial interface IShowLinkAgeButton
    {
    }

    public partial interface IScollToVisible
    {
    }

    public partial interface ISelection
    {
    }

    public partial interface ISetRowCol
    {
        void SetRowAndCol(int col, int row);
    }

    public partial interface IChangeCodeNotify
    {
        event Action<Security, KeyboardElfResultCastArgs> SendProcessMessage;
    }

    public partial interface ISecurityGridViewInterface
    {
        bool RowDraggable { get; set; }
        int AllRowsCount { get; }
    }

    public partial interface ISecurityGridSelectionInterface
    {
        void ClearSelection();
    }

    public partial interface IBoardTypeSettable
    {
    }

    public partial interface IPaintGridBusinessConfig
    {
        SecurityGridModel CurrentSecurityGridConfig { get; }
    }

    public partial interface IMainAndFollow
    {
        object MainAndFollow { get; set; }
    }

    public partial interface IScollToSpecifyIndex
    {
        Task SetScrollToSpecifyIndex(int endIndex, int startIndex, SortArgs sortArgs);
    }

    /// <summary>A list that the add and import windows hand securities to.</summary>
    public partial interface IBlockStockChangeSetable
    {
    }

    public partial interface IBlockStockManageOpen
    {
    }

    /// <summary>A window that hands securities to a list.</summary>
    public partial interface IBlockStockSetable
    {
        IBlockStockChangeSetable BlockManager { get; set; }
    }

    /// <summary>Where the import window was opened from.</summary>
    public partial interface IwhereFromImport
    {
        bool IsFromToBlocklist { get; set; }
        bool IsFromToFavorite { get; set; }
    }

    public partial interface ISetShape
    {
        ColorModuleShape ColorModule { get; set; }
    }

    /// <summary>The watch list changed: what was added and what removed.</summary>
    public partial class SelfStockChangedEventArgs : EventArgs
    {
    }


    /// <summary>Sends the chosen security to the futures process.</summary>
    public partial interface IFutureOrderHelperService
    {
        void SendFutureProcessStrMessage(SecurityDto security);
    }

    public static partial class FutureHelper
    {
        /// <summary>
        /// A grid's chosen security: the platform hands it to the futures-trade module, which is
        /// not rebuilt, so nothing is sent.
        /// </summary>
        public static void HandleSecurityGridSelectionChanged(Security security, KeyboardElfResultCastArgs args) { }
    }

    public static partial class Helpers
    {
    }

    public partial class ThickNessHelper
    {
    }

    public partial class controls_helper
    {
        /// <summary>Gives the grid the number of equal columns and rows; with clear, the old ones go first.</summary>
        public static void set_grid_column_row(Grid grid, int columns, int rows, bool clear)
        {
            if (clear)
            {
                grid.ColumnDefinitions.Clear();
                grid.RowDefinitions.Clear();
            }
            for (int i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            for (int i = 0; i < rows; i++)
                grid.RowDefinitions.Add(new RowDefinition());
        }
    }

    /// <summary>The screen under the mouse, in device pixels.</summary>
    public partial class ScreenHelper
    {

        public static System.Drawing.Rectangle GetDpiAdaptiveWorkingAreaFromRectangle(System.Drawing.Rectangle rectangle) =>
            System.Windows.Forms.Screen.FromRectangle(rectangle).WorkingArea;
    }

    /// <summary>The blocks and colours of the sector columns, saved by grid size. The stand-in keeps them in memory.</summary>
    public partial class PositionBlockManager
    {
        private static readonly Dictionary<string, Dictionary<int, Block>> _positions = new Dictionary<string, Dictionary<int, Block>>();
        private static readonly Dictionary<string, Dictionary<int, string>> _colors = new Dictionary<string, Dictionary<int, string>>();

        public static void CreatePositionXml(int rowCount, int colCount, Dictionary<int, Block> positions) =>
            _positions[rowCount + "x" + colCount] = new Dictionary<int, Block>(positions);

        public static void CreatePositionColorXml(int rowCount, int colCount, Dictionary<int, string> colors) =>
            _colors[rowCount + "x" + colCount] = new Dictionary<int, string>(colors);
    }

    /// <summary>
    /// A palette of eight theme colours and a "no colour" entry. A click chooses a colour and
    /// calls the handler with the palette; "no colour" calls it with a null sender.
    /// </summary>
    public partial class IndexedPalette : UserControl, ISetShape
    {
        public static Dictionary<string, int> PaletteBrushkeyToIndex { get; } = new Dictionary<string, int>
        {
            { Hevo.UI.BrushKeys.Red6, 0 }, { Hevo.UI.BrushKeys.Orange5, 1 }, { Hevo.UI.BrushKeys.Gold6, 2 }, { Hevo.UI.BrushKeys.Green2, 3 },
            { Hevo.UI.BrushKeys.Cyan8, 4 }, { Hevo.UI.BrushKeys.Blue5, 5 }, { Hevo.UI.BrushKeys.Purple7, 6 }, { Hevo.UI.BrushKeys.Gray7, 7 },
        };

        private readonly List<Button> _buttons = new List<Button>();

        public IndexedPalette(RoutedEventHandler colorChanged)
        {
            var panel = new WrapPanel();
            foreach (var pair in PaletteBrushkeyToIndex.OrderBy(p => p.Value))
            {
                var button = new Button { Width = 24, Height = 24, Margin = new Thickness(4), BorderThickness = new Thickness(0) };
                button.SetResourceReference(BackgroundProperty, pair.Key);
                button.Click += (sender, e) =>
                {
                    SelectedBrushIndex = pair.Value;
                    colorChanged(this, e);
                };
                _buttons.Add(button);
                panel.Children.Add(button);
            }
            var none = new Button { Content = "无", Margin = new Thickness(4) };
            none.Click += (sender, e) => colorChanged(null, e);
            panel.Children.Add(none);
            Content = panel;
        }

        public ColorModuleShape ColorModule { get; set; }
        public int SelectedBrushIndex { get; set; } = -1;
        public string SelectedBrushKey => PaletteBrushkeyToIndex.FirstOrDefault(p => p.Value == SelectedBrushIndex).Key;

        public void MakeFocus(int index) => SetBorder(index, 2);

        public void MakeUnFocus(int index) => SetBorder(index, 0);

        private void SetBorder(int index, double width)
        {
            if (index >= 0 && index < _buttons.Count)
                _buttons[index].BorderThickness = new Thickness(width);
        }
    }

    /// <summary>A plain button of a dialog.</summary>
    public partial class DialogButton : Button
    {
    }

    /// <summary>A button that opens a menu, with its content on the left.</summary>
    public partial class DropDownButton : Button
    {
    }

    /// <summary>A combo box of a bar: a title the module sets and a button that opens its menu.</summary>
    public partial class HevoCustomComboBox : UserControl
    {
        public HevoCustomComboBox()
        {
            var panel = new DockPanel();
            panel.AddChild(DropDownButton, Dock.Right);
            panel.Children.Add(TitleBlock);
            Content = panel;
        }

        public TextBlock TitleBlock { get; } = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        public Button DropDownButton { get; } = new Button { Content = "▾", Padding = new Thickness(2, 0, 2, 0), BorderThickness = new Thickness(0), Background = Brushes.Transparent };

        public string Text
        {
            get => TitleBlock.Text;
            set => TitleBlock.Text = value;
        }
    }

    /// <summary>A tip bubble: the content on a background of the given colour.</summary>
    public partial class TopMostPopup : Popup
    {
        public TopMostPopup(object content, Color background, string backgroundKey, string borderKey, bool isActive)
        {
            var border = new Border { Background = new SolidColorBrush(background), BorderThickness = new Thickness(1), Padding = new Thickness(8, 4, 8, 4), Child = content as UIElement };
            border.SetResourceReference(Border.BorderBrushProperty, borderKey);
            Child = border;
            AllowsTransparency = true;
        }

        public bool Topmost { get; set; }
        public bool IsActiovePop { get; set; }
    }

    /// <summary>A short tip shown over a window for some seconds.</summary>
    public partial class TippBox
    {
        /// <summary>Shows the text resource of the key at the target for the given seconds.</summary>
        public static void Show(string textKey, FrameworkElement target, PlacementMode placement, int seconds)
        {
            var text = new TextBlock();
            text.SetResourceReference(TextBlock.TextProperty, textKey);
            var popup = new Popup
            {
                Child = new Border { Background = SystemColors.InfoBrush, Padding = new Thickness(8), Child = text },
                PlacementTarget = target,
                Placement = placement,
                StaysOpen = false,
                IsOpen = true,
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(seconds) };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                popup.IsOpen = false;
            };
            timer.Start();
        }
    }

    /// <summary>
    /// A tab control whose tabs can be dragged apart: the tab strip (the border named
    /// PART_HeaderBorder) holds the tabs, then the left setting content, and the right setting
    /// content at the far right; the selected tab's content is below. The platform's dragging of
    /// tabs is not rebuilt.
    /// </summary>
    public partial class DragTabControl : TabControl
    {
        public static readonly DependencyProperty LeftSettingCtrlContentProperty =
            DependencyProperty.Register(nameof(LeftSettingCtrlContent), typeof(UIElement), typeof(DragTabControl));

        public static readonly DependencyProperty RightSettingContentProperty =
            DependencyProperty.Register(nameof(RightSettingContent), typeof(UIElement), typeof(DragTabControl));

        public DragTabControl()
        {
            Template = MakeTemplate();
        }

        public UIElement LeftSettingCtrlContent
        {
            get => (UIElement)GetValue(LeftSettingCtrlContentProperty);
            set => SetValue(LeftSettingCtrlContentProperty, value);
        }

        public UIElement RightSettingContent
        {
            get => (UIElement)GetValue(RightSettingContentProperty);
            set => SetValue(RightSettingContentProperty, value);
        }

        public double TabItemHeight { get; set; } = 28;

        /// <summary>Lays the tab strip out again, after a tab was shown or hidden.</summary>
        public void ReArrangePanel() => InvalidateMeasure();

        private static ControlTemplate MakeTemplate()
        {
            var right = new FrameworkElementFactory(typeof(ContentPresenter));
            right.SetValue(DockPanel.DockProperty, Dock.Right);
            right.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(RightSettingContent)) { RelativeSource = RelativeSource.TemplatedParent });
            var tabs = new FrameworkElementFactory(typeof(TabPanel));
            tabs.SetValue(Panel.IsItemsHostProperty, true);
            tabs.SetValue(DockPanel.DockProperty, Dock.Left);
            var left = new FrameworkElementFactory(typeof(ContentPresenter));
            left.SetValue(DockPanel.DockProperty, Dock.Left);
            left.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(LeftSettingCtrlContent)) { RelativeSource = RelativeSource.TemplatedParent });
            var strip = new FrameworkElementFactory(typeof(DockPanel));
            strip.SetValue(DockPanel.LastChildFillProperty, false);
            strip.AppendChild(right);
            strip.AppendChild(tabs);
            strip.AppendChild(left);
            var header = new FrameworkElementFactory(typeof(Border), "PART_HeaderBorder");
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            header.AppendChild(strip);
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(ContentPresenter.ContentSourceProperty, "SelectedContent");
            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.SetBinding(Panel.BackgroundProperty, new Binding(nameof(Background)) { RelativeSource = RelativeSource.TemplatedParent });
            root.AppendChild(header);
            root.AppendChild(content);
            return new ControlTemplate(typeof(DragTabControl)) { VisualTree = root };
        }
    }

    /// <summary>A tab of a <see cref="DragTabControl"/>.</summary>
    public partial class DragTabItem : TabItem
    {
        public double ItemWidth => ActualWidth;
    }

    /// <summary>One layout tab of a DIY page as a window saves it: its name and whether it still shows the templates.</summary>
    public partial class DiyLayoutModel
    {
        public string Name { get; set; }
        public bool IsTemplate { get; set; }
    }

    /// <summary>The DIY layouts of a window: the list of tabs and the layout of each by name, kept in memory.</summary>
    public partial class LayoutConfig
    {
        private readonly Dictionary<string, string> _layouts = new Dictionary<string, string>();
        private List<DiyLayoutModel> _diyLayouts;

        /// <summary>The saved tabs; null while none were saved.</summary>
        public List<DiyLayoutModel> GetDiyLayoutInfo() => _diyLayouts?.ToList();

        public void SaveDiyLayoutInfo(List<DiyLayoutModel> layouts) => _diyLayouts = layouts?.ToList();

        public string GetLayoutJson(string name) => _layouts.TryGetValue(name ?? string.Empty, out var json) ? json : string.Empty;

        public void SaveLayoutJson(string name, string json) => _layouts[name ?? string.Empty] = json;

        /// <summary>Drops the tab and its layout.</summary>
        public void RemoveLayout(string name)
        {
            _layouts.Remove(name ?? string.Empty);
            _diyLayouts?.RemoveAll(l => l.Name == name);
        }
    }

    public partial class DiyLayoutHelper
    {
        /// <summary>Drops the layout of the name from the settings of the window of the id.</summary>
        public static void RemoveLayout(string name, string windowId) =>
            LayoutWindowManager.AllWindows.FirstOrDefault(w => w.ID == windowId)?.LayoutConfigInstance.RemoveLayout(name);
    }

    /// <summary>The selected tab of each level of each page of a window, by the path of page and tab indices.</summary>
    public partial class WindowConfig
    {
        private readonly Dictionary<string, string> _titles = new Dictionary<string, string>();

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
    }

    public partial class LayoutWindow
    {
        public WindowConfig WindowConfig { get; } = new WindowConfig();
        public LayoutConfig LayoutConfigInstance { get; } = new LayoutConfig();

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            ConsoleEvents.InvokeLayoutWindowClosed(ID);
        }
    }

    /// <summary>The base of a product's main widget, which holds the product's pages.</summary>
    public partial class ProductWidget : Widget
    {
        /// <summary>Whether the page of the name is the one shown.</summary>
        public virtual bool IsPageShow(string pageName) => (LayoutTab.SelectedItem as FrameworkElement)?.Name == pageName;
    }

    /// <summary>The settings of the first-use guides, by key; a key never set reads as empty.</summary>
    public partial class FuncGuideConfigManager
    {
        public static FuncGuideConfigManager instance { get; } = new FuncGuideConfigManager();

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string GetValue(string key) => _values.TryGetValue(key, out var value) ? value : string.Empty;
    }

    /// <summary>Whether the user's own arbitrage combinations are quoted: off until the platform says so.</summary>
    public partial class DiyArbitrageHelper
    {
        public static bool IsArbitrageQuoteEnable() => false;
    }

    /// <summary>The grid of the user's arbitrage combinations, not rebuilt: it shows none.</summary>
    public partial class DiyArbitrageGridControl : UserControl
    {
        public DiyArbitrageGridControl(bool isFavourite) { }
    }

    /// <summary>A text of a count the module sets.</summary>
    public partial class HotCountText : TextBlock
    {
    }

    public partial class ConsoleCommands
    {
    }

    /// <summary>
    /// A command of the console: a routed command whose handlers each window binds. Executing it
    /// for a window raises the Executed event of that window's binding.
    /// </summary>
    public partial class ConsoleCommand
    {
    }

    /// <summary>The arguments of a sub-page command: the page it is for, where it came from and the choice that came with it.</summary>
    public partial class sub_page_path_args
    {
        public WhereFromType from_type { get; set; }
        public KeyboardElfResultCastArgs extra_agrs { get; set; }
    }
}
