/*
 * Shows one layout cell of a multi-cell quote board: a title bar with a drop-down block picker, a
 * securities count and a colour icon, above a tab control whose headers are hidden. The
 * constructor builds three fixed tabs (an A-share grid, an industry-style grid and a hot-block
 * page), each tagged with a board_type. Assigning the block property selects the tab whose Tag
 * matches GetRealBoardType, requests that block's securities, then re-evaluates linkage with
 * sibling cells. Cells share state through the owning BlockSameBar: PositionSameCol holds the
 * block per position, PositionSameColColor the colour key, GroupList the linked index pairs, and
 * memeoryDataGrid the cells; block and colour changes are written back through
 * PositionBlockManager. The drop-down ContextMenu is static and shared by every cell, so its click
 * handler finds the target cell from the menu's current PlacementTarget, and linked cells scroll
 * together through SetScrollIndex.
 */
using Hevo.BusinessModule;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using Ths.Sdk;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Reflection;

namespace Product.FuturePro
{
    /// <summary>
    /// The owning bar drives this cell through the implemented interfaces: it sets CurrentIndex,
    /// BrusheKey and IsShowLinkAgeButton and calls SetScrollIndex and ClearSelection.
    /// </summary>
    class SingleBlockColWidget : UserControl, IBlockSettable, IIndexSettable, IShowLinkAgeButton, IScollToVisible, Hevo.Interface.IColorSettable,ISelection
    {
        public bool IsSortDefaultHeader { get; set; }

        #region 成员变量
        /// <summary>
        /// Shared owner of the layout state for every cell; all linkage, colour and persistence
        /// code reads and writes through its collections, keyed by position index.
        /// </summary>
        private BlockSameBar _blockSameBar;
        /// <summary>
        /// Position key used for PositionSameCol, PositionSameColColor and GroupList lookups; it is
        /// assigned from outside, unlike _tempIndex, which is fixed by the constructor.
        /// </summary>
        public int CurrentIndex { get; set; }
        /// <summary>
        /// Constructor position argument; it picks this cell's widget group in _widgetGroupDic, and
        /// SetScrollIndex matches it against GroupList pairs.
        /// </summary>
        int _tempIndex = 0;

        //UI Panel
        HevoTabControl _widgetList;
        DropDownButton _dropDownButton;
        /// <summary>
        /// Template part named "arrow" of the drop-down button, fetched by reflection; it stays
        /// null if the template lacks that part, which is why every use is null-conditional.
        /// </summary>
        Path _arrowPath;
        StackPanel _securityCountStackPanel;
        Label _contentNameLabel;//list的名称
        /// <summary>
        /// Count text; the block setter resets it to zero, and it is refreshed one second after a
        /// watch-list request.
        /// </summary>
        TextLabel _totalCountTextLabel;
        Label _colorLabel;//调色icon
        HevoIcon _linkColorHevoIcon = new HevoIcon("GeometryGroup.BlockLinkScrollColor");
        /// <summary>
        /// Replaced by a new panel in TopGridHead, so this initial instance is only a placeholder
        /// until construction finishes.
        /// </summary>
        DockPanel _titleDockPanel = new DockPanel() { LastChildFill = false };
        Popup _colorPopup;//调色列表
        Border _border;  //边框
        /// <summary>
        /// Created lazily, together with _colorPopup, on the first click of the colour icon, and
        /// kept for the life of the cell.
        /// </summary>
        IndexedPalette _colorPalette;//pallette
        /// <summary>
        /// One menu shared by all cells, built on the first drop-down click in any cell; each click
        /// moves its PlacementTarget to the clicked button, and ChangedGridBlock relies on that
        /// target to find the cell being changed.
        /// </summary>
        static ContextMenu _dropMenu;//droplist菜单项

        /// <summary>
        /// Offset for the sixteen widget group ids built in InitWidgetGroups, so keys 0 to 15 map
        /// to group ids 90 to 105.
        /// </summary>
        const int _startGroupId = 90;

        /// <summary>
        /// Submenu listing the user block lists; OnBlockList rebuilds its children whenever
        /// BlockStockManager reports a new list.
        /// </summary>
        static MenuItem _menuItemSelfBlock;

        /// <summary>
        /// Keys 0 to 15 map to distinct WidgetGroup instances; the hot-block page grids are cast
        /// into the group at _tempIndex, so cells with different indices do not share a group.
        /// Example: _tempIndex 3 gives group id 93. An index outside 0 to 15 makes these lookups
        /// throw.
        /// </summary>
        Dictionary<int, Hevo.Interface.WidgetGroup> _widgetGroupDic = new Dictionary<int, Hevo.Interface.WidgetGroup>();

        #endregion

        /// <summary>
        /// 主关联的grid panel
        /// </summary>
        public FrameworkElement MainLinkWidget = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="block">板块</param>
        /// <param name="i">当前list的顺序</param>
        public SingleBlockColWidget(BlockSameBar _bar, Hevo.Core.Block block, int i)
        {
            // Order matters: InitWidgetGroups must run before BlockSameColControl because
            // AddMainContent indexes _widgetGroupDic. The block is stored in the field directly,
            // bypassing the setter, so no tab is selected and no request is made here.
            _blockSameBar = _bar;
            _block = block;
            _tempIndex = i;
            InitWidgetGroups();
            Content = BlockSameColControl(block, i);
            // Each time the cell is shown or hidden, its linkage with sibling cells is
            // re-evaluated.
            this.IsVisibleChanged += (sender, e) =>
            {
                HandleLinkageGrid(isFromVisible: true);
            };
        }
        private void InitWidgetGroups()
        {
            for (var i = 0; i < 16; ++i)
                _widgetGroupDic[i] = new WidgetGroup(i + _startGroupId);
        }
        /// <summary>
        /// Regular grids take the given group as-is. For the hot-block page, any group other than
        /// NoGroup puts its block grid in the shared layout group, while NoGroup restores this
        /// cell's own group from _widgetGroupDic. Exceptions are swallowed.
        /// </summary>
        public void SetGroupType(Hevo.Interface.WidgetGroup type)
        {
            try
            {
                foreach (TabItem temItem in _widgetList.Items)
                {
                    Hevo.Sdk.ModuleModel.Widget vExchangeGrid = temItem.Content as Hevo.Sdk.ModuleModel.Widget;
                    if (vExchangeGrid != null)
                    {
                        if (vExchangeGrid != null)
                        {
                            vExchangeGrid.CastGroup = type;
                        }
                    }
                    else
                    {
                        var _pcBlockPage = temItem.Content as HotBlockPage;
                        if (_pcBlockPage != null)
                        {
                            if (type != WidgetGroups.NoGroup)
                            {
                                _pcBlockPage.BlockSecurityGrid.CastGroup = WidgetGroups.InLayout;
                            }
                            else
                            {
                                _pcBlockPage.BlockSecurityGrid.CastGroup = _widgetGroupDic[_tempIndex];
                            }

                        }
                    }
                }

            }
            catch (Exception ctex)
            {
            }

        }
        /// <summary>
        /// Clears the selection only in visible grids. A widget that implements the selection
        /// interface is handled and the loop moves on; other tab content is tried as a
        /// HotBlockPage, and both of its grids are cleared. Failures are logged.
        /// </summary>
        public void ClearSelection()
        {
            try
            {
                foreach (TabItem temItem in _widgetList.Items)
                {
                    Hevo.Sdk.ModuleModel.Widget vExchangeGrid = temItem.Content as Hevo.Sdk.ModuleModel.Widget;
                    if (vExchangeGrid != null)
                    {
                        ISecurityGridSelectionInterface vSlectionInterFace = vExchangeGrid as ISecurityGridSelectionInterface;
                        if (vSlectionInterFace != null)
                        {
                            if (!vExchangeGrid.IsVisible)
                            {
                                continue;
                            }
                            vSlectionInterFace.ClearSelection();
                            continue;
                        }
                    }
                    var _pcBlockPage = temItem.Content as HotBlockPage;
                    if (_pcBlockPage != null && _pcBlockPage.IsVisible)
                    {
                        (_pcBlockPage.BlockSecurityGrid as ISecurityGridSelectionInterface).ClearSelection();
                        (_pcBlockPage.StockSecurityGrid as ISecurityGridSelectionInterface).ClearSelection();
                    }
                }
            }
            catch (Exception exec)
            {
                Hevo.Util.APMLogger.AddQuoteExceptionAndLocal(exec, "SingleBlockColWidget.ClearSelection", "");
            }
        }
        /// <summary>
        /// Builds the three tabs in a fixed order: A-share grid, industry grid, hot-block page. The
        /// Tags set here are what the block setter and ClearNonHotBlockNavigation match on. The
        /// tabs are added only after all three are built, so if creation throws, the error is
        /// logged and an empty tab control is returned.
        /// </summary>
        HevoTabControl AddMainContent(int index)
        {
            HevoTabControl _vTabBar = new HevoTabControl();
            _vTabBar.BorderThickness = ThickNessHelper.zero;
            _vTabBar.HeaderBorderVisibility = Visibility.Collapsed;

            try
            {
                TabItem _vMarketMarketIndexItem;
                TabItem _vTabBoardBlock;
                TabItem vTabHotBlock;
                {
                    _vMarketMarketIndexItem = new TabItem();
                    // Created with Blocks.bad as its request block, sorted descending on
                    // QuoteFields.zero with three frozen columns; no real securities load until
                    // the block setter requests them.
                    Hevo.Sdk.ModuleModel.Widget _vMarketTabBoardWidget = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel() { ReqBlock = Blocks.bad, IsSupportOrderMenuItem = true, BoardType = board_type.sh_sz_a, SortField = QuoteFields.zero, SortOrder = SortOrder.Descending, GridDisplayName = Blocks.bad.name, DefaultFrozenColumnCount = 3, WidgetGroupType = WidgetGroupType.InLayout, IsSupportColumnSet = true });
                    (_vMarketTabBoardWidget as IChangeCodeNotify).SendProcessMessage += FutureHelper.HandleSecurityGridSelectionChanged;
                    // Only the cell built at index 0 auto-selects its first security, so at most
                    // one cell drives the selection on start-up.
                    if (index == 0)
                    {
                        (_vMarketTabBoardWidget as ISecurityGridSelectionInterface).AutoSelectedFirstSecurity = true;
                    }
                    else
                    {
                        (_vMarketTabBoardWidget as ISecurityGridSelectionInterface).AutoSelectedFirstSecurity = false;
                    }
                    _vMarketTabBoardWidget.CastGroup = WidgetGroups.NoGroup;
                    _vMarketMarketIndexItem.Content = _vMarketTabBoardWidget;
                    _vMarketMarketIndexItem.Tag = board_type.sh_sz_a;
                    _vTabBoardBlock = new TabItem();
                    // Industry-board grid sorted by rise percentage; GetRealBoardType routes
                    // sh_sz_a and strategy blocks to this tab.
                    Hevo.Sdk.ModuleModel.Widget _vBoardBlockWidget = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel() { ReqBlock = Blocks.bad, IsSupportOrderMenuItem = true, BoardType = board_type.industry, SortField = QuoteFields.rise_percentage, SortOrder = SortOrder.Descending, GridDisplayName = Blocks.bad.name, DefaultFrozenColumnCount = 3, WidgetGroupType = WidgetGroupType.InLayout, IsSupportColumnSet = true });
                    (_vBoardBlockWidget as IChangeCodeNotify).SendProcessMessage += FutureHelper.HandleSecurityGridSelectionChanged;
                    (_vBoardBlockWidget as ISecurityGridSelectionInterface).AutoSelectedFirstSecurity = false;
                    _vBoardBlockWidget.CastGroup = WidgetGroups.NoGroup;
                    _vTabBoardBlock.Content = _vBoardBlockWidget;
                    _vTabBoardBlock.Tag = board_type.industry;

                    vTabHotBlock = new TabItem();
                    vTabHotBlock.Tag = board_type.board_block;
                    HotBlockPage vHotBlockPage = new HotBlockPage(Blocks.bad, 2, 3);
                    // The block grid, stock grid, second cast group and centre name text are all
                    // placed in this cell's own group, so the parts of the hot-block page follow
                    // each other but not other cells.
                    vHotBlockPage.BlockSecurityGrid.CastGroups = new List<WidgetGroup>() { _widgetGroupDic[_tempIndex] };
                    vHotBlockPage.BlockSecurityGrid.CastGroup = _widgetGroupDic[_tempIndex];
                    vHotBlockPage.StockSecurityGrid.CastGroup = _widgetGroupDic[_tempIndex];
                    (vHotBlockPage.BlockSecurityGrid as ISecondCastGroup).SecondCastGroup = _widgetGroupDic[_tempIndex];
                    vHotBlockPage.CenterNameTextBlock.SecondCastGroup = _widgetGroupDic[_tempIndex];
                    vTabHotBlock.Content = vHotBlockPage;

                    _vTabBar.Items.Add(_vMarketMarketIndexItem);
                    _vTabBar.Items.Add(_vTabBoardBlock);
                    _vTabBar.Items.Add(vTabHotBlock);

                    // With headers hidden, tabs are switched only by the IsSelected assignments in
                    // the block setter.
                    _vTabBar.HideHeader();
                }

            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "SingleBlockColWidget", "AddMainContent");
            }

            return _vTabBar;
        }
        FrameworkElement BlockSameColControl(Hevo.Core.Block block, int index)
        {
            try
            {
                // If the control already has a parent panel, that panel's children are cleared
                // before the control is docked into a new container.
                _widgetList = AddMainContent(index);
                DependencyObject _temp = _widgetList.Parent;
                if (_temp != null)
                {
                    var _panel = _temp as Panel;
                    _panel.Children.Clear();
                }

                // All tabs start unselected, so the cell shows no grid until a block is assigned.
                foreach (object _Temp in _widgetList.Items)
                {
                    (_Temp as TabItem).IsSelected = false;
                }

                // The title is built first; ComposeContainer docks both parts to the top in
                // insertion order, so the title sits above the tabs.
                DockPanel _titleBar = TopGridHead(block, _widgetList);
                DockPanel _containPanel = ComposeContainer(_titleBar, _widgetList);


                _border = new Border() { BorderThickness = new Thickness(1) };
                _border.Margin = new Thickness(0, 0, 1, 0);
                _border.Child = _containPanel;
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "SingleBlockColWidget", "BlockSameColControl");
            }
            // If an exception occurs before the border is created, the error is logged and null is
            // returned as Content.
            return _border;
        }
        //DockPanel
        DockPanel ComposeContainer(FrameworkElement title, HevoTabControl navi)
        {
            // Both children are docked to the top. Because DockPanel fills with its last child by
            // default, the tab control takes the remaining height.
            var vRetControl = new DockPanel();
            vRetControl.Children.Add(title);
            vRetControl.Children.Add(navi);

            DockPanel.SetDock(navi, Dock.Top);
            DockPanel.SetDock(title, Dock.Top);
            return vRetControl;
        }
        DockPanel TopGridHead(Hevo.Core.Block id, HevoTabControl navi)
        {
            try
            {
                _titleDockPanel = new DockPanel() { LastChildFill = false };
                // Shows placeholder text for Blocks.bad and the block name otherwise. The width is
                // capped at the measured width of the sample text, so long names are clipped.
                _contentNameLabel = new Label()
                {
                    Padding = ThickNessHelper.zero,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Content = id == Blocks.bad ? "请选择" : id.name,
                    MaxWidth = size.Width
                };
                _contentNameLabel.SetFontSizeKey(FontKeys.Smaller);
                // The button is created only once per cell, so the reflection lookup in its Loaded
                // handler is wired a single time.
                if (this._dropDownButton == null)
                {
                    this._dropDownButton = new DropDownButton
                    {
                        Content = this._contentNameLabel,
                        MaxWidth = size.Width + 16,
                        Margin = ThickNessHelper.zero,
                        MinHeight = 22,
                        BorderThickness = ThickNessHelper.zero,
                        Background = Brushes.Transparent,
                        Padding = new Thickness(4, 0, 0, 0)
                    };

                    this._dropDownButton.Loaded += (sender, e) =>
                    {
                        MethodInfo dynMethod = typeof(DropDownButton).GetMethod("GetTemplateChild", BindingFlags.NonPublic | BindingFlags.Instance);
                        _arrowPath = dynMethod.Invoke(_dropDownButton, new object[] { "arrow" }) as System.Windows.Shapes.Path;


                        // The arrow uses F1 when this position has a custom colour key (anything
                        // other than F1), and C2 otherwise, matching InitHasColorChanged and
                        // InitFirstColor.
                        if (_blockSameBar.PositionSameColColor != null && _blockSameBar.PositionSameColColor[_tempIndex] != BrushKeys.F1)
                        {
                            _arrowPath?.SetResourceReference(Shape.FillProperty, BrushKeys.F1);
                        }
                        else
                        {
                            _arrowPath?.SetResourceReference(Shape.FillProperty, BrushKeys.C2);
                        }
                    };
                }
                // The count panel starts collapsed and is shown only for favourites or user block
                // lists, the same rule UpdateSecurityCount applies later.
                _securityCountStackPanel = new StackPanel() { Orientation = Orientation.Horizontal, MaxWidth = 500, Margin = new Thickness(20, 0, 0, 0), Visibility = Visibility.Collapsed };
                if (id == Blocks.my_favourite || id.isBlockStockId())
                {
                    _securityCountStackPanel.Visibility = Visibility.Visible;
                }
                _totalCountTextLabel = new TextLabel() { Text = string.Format("共有{0}只代码 ", 0) };
                _totalCountTextLabel.SetFontSizeKey(FontKeys.Smaller);

                _colorLabel = new Label() { Width = 18, Height = 18, Content = _linkColorHevoIcon };
                _colorLabel.MouseLeftButtonUp += ColorButton_Click;

                _securityCountStackPanel.Children.Add(_totalCountTextLabel);

                // Docking order: the drop-down goes left, and the two right-docked children stack
                // from the right edge in insertion order, so the colour icon is rightmost with the
                // count panel to its left.
                DockPanel.SetDock(_dropDownButton, Dock.Left);
                DockPanel.SetDock(_securityCountStackPanel, Dock.Right);
                DockPanel.SetDock(_colorLabel, Dock.Right);
                _titleDockPanel.Children.Add(_dropDownButton);
                _titleDockPanel.Children.Add(_colorLabel);
                _titleDockPanel.Children.Add(_securityCountStackPanel);


                _dropDownButton.ClickMode = ClickMode.Release;
                _dropDownButton.Click += (sender, e) =>
                {
                    // The shared menu is built on the first click in any cell. It is closed and
                    // reopened so that a menu already open for another cell moves to this button;
                    // the new PlacementTarget is what ChangedGridBlock reads.
                    if (_dropMenu == null)
                    {
                        _dropMenu = DropContextMenu();
                    }
                    _dropMenu.IsOpen = false;
                    _dropMenu.PlacementTarget = _dropDownButton;
                    _dropMenu.Placement = PlacementMode.Bottom;
                    _dropMenu.IsOpen = true;
                };
                // Assigns the shared menu as it exists at construction; it is still null if no
                // drop-down in any cell has been clicked yet.
                _dropDownButton.ContextMenu = _dropMenu;

            }
            catch (Exception ex)
            {
                Hevo.Util.LogHelper.Quote.LogError(ex.ToString());
            }
            return _titleDockPanel;
        }
        void ColorButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup, palette and their border are built on the first click only; later clicks
            // reuse them.
            if (_colorPopup == null)
            {
                _colorPopup = new Popup()
                {
                    Width = 136,
                    Height = 200,//根据实际内容区域尺寸设置宽高
                    Placement = PlacementMode.Bottom,
                    PlacementTarget = _colorLabel,
                };

                if (_colorPalette == null)
                {
                    _colorPalette = new IndexedPalette(this.ColorChanged);
                    ((ISetShape)_colorPalette).ColorModule = ColorModuleShape.Color8;
                }
                var _border = new Border
                {
                    Child = _colorPalette,
                    BorderThickness = new Thickness(1),
                };
                _border.SetBorderBrushKey(BrushKeys.L2);
                _colorPopup.Child = _border;
            }

            // The Tag holds the palette index chosen earlier in this session; the old focus is
            // removed before the new one is set, so only one swatch is marked.
            if (this._colorLabel.Tag != null)
            {
                _colorPalette.MakeUnFocus(_colorPalette.SelectedBrushIndex);
                int _tagValue = int.Parse(this._colorLabel.Tag.ToString());
                _colorPalette.SelectedBrushIndex = _tagValue;
                _colorPalette.MakeFocus(_tagValue);
            }
            else
            {
                // With no remembered index, the stored brush key for this position is mapped back
                // to a palette index; the default F1 and any key missing from
                // PaletteBrushkeyToIndex leave the palette unfocused.
                int colorValue = 0;
                if (_blockSameBar.PositionSameColColor[CurrentIndex] != BrushKeys.F1)
                {
                    if (IndexedPalette.PaletteBrushkeyToIndex.TryGetValue(_blockSameBar.PositionSameColColor[CurrentIndex], out colorValue))
                    {
                        _colorPalette.SelectedBrushIndex = colorValue;
                        _colorPalette.MakeFocus(_colorPalette.SelectedBrushIndex);
                    }
                }
            }

            this._colorPopup.IsOpen = true;
            // With StaysOpen false, a click outside the popup closes it.
            this._colorPopup.StaysOpen = false;
        }
        void ColorChanged(object sender, RoutedEventArgs e)
        {
            // A null sender is handled as a reset to the default look. Both branches store the key
            // for CurrentIndex and rewrite the whole RowCount×ColCount colour file, not just this
            // cell's entry.
            if (sender == null)
            {
                this._colorLabel.Tag = null;
                InitFirstColor();
                this._colorPopup.IsOpen = false;

                //保存xml
                _blockSameBar.PositionSameColColor[CurrentIndex] = BrushKeys.F1;
                PositionBlockManager.CreatePositionColorXml(_blockSameBar.RowCount, _blockSameBar.ColCount, _blockSameBar.PositionSameColColor);
            }
            else
            {
                //保存xml
                _blockSameBar.PositionSameColColor[CurrentIndex] = this._colorPalette.SelectedBrushKey;
                PositionBlockManager.CreatePositionColorXml(_blockSameBar.RowCount, _blockSameBar.ColCount, _blockSameBar.PositionSameColColor);
                // The colour is saved before the title is restyled. The palette index is kept in
                // the Tag so the next popup can restore the focus without a key lookup.
                InitHasColorChanged(this._colorPalette.SelectedBrushKey);
                this._colorLabel.Tag = this._colorPalette.SelectedBrushIndex;
                this._colorPopup.IsOpen = false;
            }
        }


        #region IColorSetable
        /// <summary>
        /// Coloured title style: F1 for the count text, arrow and name label, with the chosen key
        /// as the title background and border. The arrow path is fetched again by reflection rather
        /// than relying on the value cached by the Loaded handler.
        /// </summary>
        private void InitHasColorChanged(string colorKey)
        {
            _totalCountTextLabel.SetForegroundKey(BrushKeys.F1);
            MethodInfo dynMethod = typeof(DropDownButton).GetMethod("GetTemplateChild", BindingFlags.NonPublic | BindingFlags.Instance);
            _arrowPath = dynMethod.Invoke(_dropDownButton, new object[] { "arrow" }) as System.Windows.Shapes.Path;
            _arrowPath?.SetResourceReference(Shape.FillProperty, BrushKeys.F1);

            (this._dropDownButton.Content as Label).SetForegroundKey(BrushKeys.F1);

            this._titleDockPanel.SetBackgroundKey(colorKey);
            _border.SetBorderBrushKey(colorKey);
        }
        /// <summary>
        /// Default style: C2 text and arrow, F1 title background and L2 border. It uses the cached
        /// arrow path, so the arrow keeps its fill if Loaded has not run yet.
        /// </summary>
        private void InitFirstColor()
        {
            _totalCountTextLabel.SetForegroundKey(BrushKeys.C2);
            _arrowPath?.SetResourceReference(Shape.FillProperty, BrushKeys.C2);

            (this._dropDownButton.Content as Label).SetForegroundKey(BrushKeys.C2);

            this._titleDockPanel.SetBackgroundKey(BrushKeys.F1);
            _border.SetBorderBrushKey(BrushKeys.L2);
        }
        #endregion

        static string _testText = "国国国国国国国";
        /// <summary>
        /// Measured once for the whole class; its Width is the MaxWidth for name labels and menu
        /// headers in every cell.
        /// </summary>
        static FormattedText size = Hevo.Sdk.Helpers.MakeFormattedText(_testText, Brushes.White, Theme.Fonts[FontKeys.Smaller]);
        static ContextMenu DropContextMenu()
        {
            // Built once, because _dropMenu is static: two favourites entries share the
            // my_favourite tag and differ only in header text, followed by the user-list submenu,
            // the ranking entry for sh_sz_a, and a board-ranking submenu of four index blocks.
            ContextMenu vRet = new ContextMenu();

            MenuItem vFutureHundMenuItem = ChildrenItem("期货通自选", Blocks.my_favourite);
            vRet.Items.Add(vFutureHundMenuItem);

            MenuItem vThsStockMenuItem = ChildrenItem("平台自选", Blocks.my_favourite);
            vRet.Items.Add(vThsStockMenuItem);

            var starts = BlockStockManager.current.GetBlockList();
            List<Hevo.Core.Block> vChildrenBlock = new List<Hevo.Core.Block>();
            foreach (BlockStockSubItem _Temp in starts)
            {
                vChildrenBlock.Add(new Hevo.Core.Block(_Temp.id, _Temp.name));
            }

            _menuItemSelfBlock = ChildrenItem("自选板块", Blocks.bad, vChildrenBlock);
            vRet.Items.Add(_menuItemSelfBlock);

            vChildrenBlock.Clear();
            var starts2 = BlockStockManager.current.GetStragyBlockList();
            foreach (BlockStockSubItem _Temp in starts2)
            {
                vChildrenBlock.Add(new Hevo.Core.Block(_Temp.id, _Temp.name));
            }

            // Registers OnBlockList so that the user-list submenu is rebuilt whenever the block
            // list is re-delivered.
            BlockStockManager.current.RegistorBlockList(OnBlockList);

            vRet.Items.Add(ChildrenItem("涨幅排名", Blocks.sh_sz_a));
            List<Hevo.Core.Block> vSelectedchildrenBlocks = new List<Hevo.Core.Block> { Blocks.ths_hszs_bk, Blocks.hy_index_bk, Blocks.gn_index_bk, Blocks.dy_index_bk };
            vRet.Items.Add(ChildrenItem("板块排名", Blocks.bad, vSelectedchildrenBlocks));

            return vRet;
        }
        static void OnBlockList(ReplyData data)
        {
            // The reply payload is ignored; the current list is read again from BlockStockManager
            // and replaces all children of the shared submenu.
            List<Hevo.Core.Block> newMenuItems = BlockStockManager.current.GetBlockList().Select(item => new Hevo.Core.Block(item.id, item.name)).ToList();
            ReModifyChildItem(_menuItemSelfBlock, newMenuItems);
        }
        void UpdateSecurityCount(int count, Hevo.Core.Block block)
        {
            // Uses Hidden rather than Collapsed here, so the panel keeps its layout space once a
            // count has been shown.
            if (block == Blocks.my_favourite || block.isBlockStockId())
            {
                _securityCountStackPanel.Visibility = Visibility.Visible;
            }
            else
            {
                _securityCountStackPanel.Visibility = Visibility.Hidden;
            }
            _totalCountTextLabel.Text = string.Format("共有{0}只代码 ", count);
        }
        private Hevo.Core.Block _block;

        public Hevo.Core.Block block
        {
            get { return this._block; }
            set
            {
                #region 设置板块
                // The name is compared as well because both favourites entries carry the same
                // block id but different names; picking the other one must still switch the watch
                // list.
                if (this._block == value && _block.name == value.name)
                    return;

                this._block = value;

                // Any block flagged IsBad clears the tab selection, but only Blocks.bad itself
                // stops here; other bad blocks continue through the setter.
                if (block.IsBad)
                {
                    foreach (TabItem _Temp in _widgetList.Items)
                    {
                        _Temp.IsSelected = false;
                    }
                }

                Label _vTemp;
                if (block == Blocks.bad)
                {
                    return;
                }

                // A favourites block with the default name is renamed to the first favourites menu
                // title, so it takes the same watch-list branch below.
                if (_block == Blocks.my_favourite && _block.name == "自选股")
                    _block = new Hevo.Core.Block(_block.id, "期货通自选");

                _vTemp = new Label()
                {
                    Padding = ThickNessHelper.zero,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Content = _block.name,
                    MaxWidth = size.Width
                };
                _vTemp.SetFontSizeKey(FontKeys.Smaller);
                (this._dropDownButton).Content = _vTemp;


                // The count resets immediately; it is updated only in the watch-list branch after
                // its delay.
                _totalCountTextLabel.Text = string.Format("共有{0}只代码 ", 0);

                // Examples: ths_hszs_bk gives board_block and the hot-block page; sh_sz_a or a
                // strategy list gives industry and the second grid; favourites and user lists give
                // sh_sz_a and the first grid.
                board_type vTemp = GetRealBoardType();


                TabItem navi = null;
                foreach (TabItem _Temp in (this._widgetList.Items))
                {
                    if (_Temp != null)
                    {
                        if ((board_type)_Temp.Tag == vTemp)
                        {
                            (_Temp).IsSelected = true;
                            navi = _Temp;
                        }
                        else
                        {
                            (_Temp).IsSelected = false;
                        }
                    }
                }
                // GetRealBoardType returns only tags present on the three tabs, so navi is set
                // whenever AddMainContent built them.
                if (vTemp == board_type.board_block)
                {
                    (((navi.Content) as HotBlockPage).BlockSecurityGrid as ISecurityGrid).RequestBlockSecurities(block);
                }
                else
                {
                    if (!block.Equals(Blocks.my_favourite))
                    {
                        // User block lists that are not strategy lists skip this branch and are
                        // requested by the watch-list branch below instead.
                        if (!block.isBlockStockId() || (BlockStockManager.current.GetStragyBlockList()).Any(q => q.id == block.id))
                        {
                            // The sort reset and this request both run only while the grid's sort
                            // field is still the initial QuoteFields.zero.
                            if ((navi.Content as ISecurityGrid).SortField == QuoteFields.zero)
                            {
                                (navi.Content as IBoardTypeSettable).SetDefaultFields(QuoteFields.rise_percentage, Hevo.Core.SortOrder.Descending);
                                (navi.Content as Hevo.Interface.ISecurityGrid).RequestBlockSecurities(block);
                            }
                        }
                    }
                    var vWatchlistGrid = navi.Content as IPaintGridBusinessConfig;
                    if (vWatchlistGrid != null)
                    {

                        // The watch-list type is chosen by the menu header name; any other name
                        // leaves the grid's current type unchanged.
                        if (block.name == "平台自选")
                        {
                            vWatchlistGrid.CurrentSecurityGridConfig.CurrentWatchListType = WatchListType.THS_WatchList;
                        }
                        else if (block.name == "期货通自选")
                        {
                            vWatchlistGrid.CurrentSecurityGridConfig.CurrentWatchListType = WatchListType.FuturePro_WatchList;
                        }

                        (navi.Content as ISecurityGrid).RequestBlockSecurities(block);

                        // The row count is read after a fixed one-second delay. The continuation
                        // runs off the UI thread, so the read and label update are marshalled back
                        // through the Dispatcher; it uses the block captured at this call.
                        Task.Delay(1000).ContinueWith(_ =>
                        {
                            this.Dispatcher.InvokeAsync(() =>
                            {
                                UpdateSecurityCount((navi.Content as ISecurityGridViewInterface).AllRowsCount, block);
                            }, DispatcherPriority.Background);
                        });

                    }
                }

                //设置关联关系之前需要清除上一次相关联的表
                HandleLinkageGrid(isFromVisible: false);
                #endregion
            }
        }
        board_type GetRealBoardType()
        {
            board_type vTemp = board_type.sh_sz_a;
            // Index and board blocks found in the conversion map go to the hot-block page; sh_sz_a
            // and any strategy list go to the industry grid; every other block falls back to the
            // A-share grid.
            if (_blockConvertToBoardTypes.Keys.Contains(this._block))
            {
                vTemp = board_type.board_block;
            }
            else if (_block == Blocks.sh_sz_a || (BlockStockManager.current.GetStragyBlockList()).Any(q => q.id == _block.id))
            {
                vTemp = board_type.industry;
            }
            return vTemp;
        }
        /// <summary>
        /// This map holds ths_hs_bk as well as the ths_hszs_bk block that the ranking menu offers.
        /// </summary>
        static readonly Dictionary<Hevo.Core.Block, board_type> _blockConvertToBoardTypes = new Dictionary<Hevo.Core.Block, board_type>
        {
            {Blocks.ths_hs_bk, board_type.board_block},
            {Blocks.ths_hszs_bk, board_type.board_block},
            {Blocks.hy_index_bk, board_type.board_block},
            {Blocks.gn_index_bk, board_type.board_block},
            {Blocks.dy_index_bk, board_type.board_block}
        };
        private void HandleLinkageGrid(bool isFromVisible)
        {
            try
            {
                // Hot-block types first drop any link this cell holds; then every block group
                // across the layout is re-evaluated, not only this cell's. Errors are logged, not
                // rethrown.
                if (GetRealBoardType() == board_type.board_block)
                {
                    HandleHotBlockIndustryLinkage();
                }
                HandleBlockWidgetLinkages();
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "HandleLinkageGrid failed", "");
            }
        }
        /// 处理热点板块的关联关系
        private void HandleHotBlockIndustryLinkage()
        {
            // Cleanup order: remove this cell's pair from GroupList, hide the link button on both
            // cells, clear the main cell's drawn main/follow state, clear the non-hot tabs if this
            // cell is showing the hot-block page, and finally drop the reference.
            if (MainLinkWidget == null) return;

            try
            {
                RemoveGroupLinkage(CurrentIndex);
                ClearLinkageState(MainLinkWidget as SingleBlockColWidget);
                ClearLinkageState(this);
                ClearMainAndFollowRelationship(MainLinkWidget as SingleBlockColWidget);

                if ((_widgetList.SelectedItem as TabItem)?.Content is HotBlockPage) //处于关联状态热点板块
                {
                    ClearNonHotBlockNavigation();
                }

                MainLinkWidget = null;
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "HandleHotBlockIndustryLinkage failed", "");
            }
        }
        /// 处理板块间关联关系
        private void HandleBlockWidgetLinkages()
        {
            try
            {
                var blockGroups = GetBlockGroups();
                foreach (var blockGroup in blockGroups)
                {
                    var widgets = GetWidgetsForBlock(blockGroup.Key);
                    if (widgets == null) continue;
                    ProcessBlockWidgetGroup(widgets, blockGroup);
                }
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "HandleBlockWidgetLinkages failed", "");
            }
        }
        // 获取板块分组信息
        private List<KeyValuePair<Hevo.Core.Block, int>> GetBlockGroups()
        {
            // Counts layout positions per block. Example: positions {0: A, 1: favourites, 2:
            // favourites} give (A, 1) and (favourites, 2).
            return _blockSameBar.PositionSameCol
                .GroupBy(it => it.Value)
                .Select(group => new KeyValuePair<Hevo.Core.Block, int>(group.Key, group.Count()))
                .ToList();
        }
        // 获取指定板块关联的小部件
        private IEnumerable<KeyValuePair<int, FrameworkElement>> GetWidgetsForBlock(Hevo.Core.Block block)
        {
            // Deferred query over memeoryDataGrid: it keeps cells whose CurrentIndex lies inside
            // RowCount×ColCount and whose block matches, so each Count, ToArray or First re-runs
            // it. Example: a 2×3 layout admits indices 0 to 5; a null index fails the comparison
            // and is excluded.
            return _blockSameBar.memeoryDataGrid
                .Where(q => {
                    var currentIndex = (q.Value as SingleBlockColWidget)?.CurrentIndex;
                    var maxIndex = _blockSameBar.RowCount * _blockSameBar.ColCount;
                    return currentIndex < maxIndex && currentIndex != null &&
                           (q.Value as SingleBlockColWidget)?.block == block;
                });
        }
        // 处理单个板块组的关联逻辑
        private void ProcessBlockWidgetGroup(IEnumerable<KeyValuePair<int, FrameworkElement>> widgets, KeyValuePair<Hevo.Core.Block, int> blockGroup)
        {
            // Only favourites shown in one or two cells can be linked. Example: two favourites
            // cells make the second follow the first; three favourites cells, or any other block
            // shown twice, clear all their links.
            var widgetCount = widgets.Count();
            if (widgetCount <= 0) return;

            if (blockGroup.Key != Blocks.my_favourite || widgetCount > 2)
            {
                // 非自选或超过2个默认不关联
                ClearAllLinkagesInGroup(widgets);
            }
            else if (widgetCount == 2)
            {
                HandleTwoWidgetLinkage(widgets);
            }
            else
            {
                // 单个组件情况
                HandleSingleWidgetLinkage(widgets.First());
            }
        }

        // 清除组内所有关联
        private void ClearAllLinkagesInGroup(IEnumerable<KeyValuePair<int, FrameworkElement>> widgets)
        {
            foreach (var widget in widgets)
            {
                var singleBlock = widget.Value as SingleBlockColWidget;
                if (singleBlock?.MainLinkWidget != null)
                {
                    ClearWidgetLinkage(singleBlock);
                }
            }
        }

        // 处理两个小部件的关联
        private void HandleTwoWidgetLinkage(IEnumerable<KeyValuePair<int, FrameworkElement>> widgets)
        {
            // The follower is the second cell in memeoryDataGrid enumeration order, and it is
            // linked only if it has no main cell yet, so an existing link is never overwritten.
            var widgetArray = widgets.ToArray();
            var targetWidget = widgetArray[1].Value as SingleBlockColWidget;

            if (targetWidget?.MainLinkWidget == null)
            {
                targetWidget.MainLinkWidget = widgetArray[0].Value;
                targetWidget.IsShowLinkAgeButton = true;
            }
        }

        // 处理单个小部件的关联逻辑
        private void HandleSingleWidgetLinkage(KeyValuePair<int, FrameworkElement> widget)
        {
            // A lone cell that still has a main cell is unlinked. Otherwise, if a GroupList pair
            // still names it, that pair and the partner's link are removed.
            var singleBlock = widget.Value as SingleBlockColWidget;
            if (singleBlock == null) return;

            if (singleBlock.MainLinkWidget != null)
            {
                ClearWidgetLinkage(singleBlock);
                return;
            }

            if (IsWidgetInGroupList(singleBlock))
            {
                HandleWidgetInGroupList(singleBlock);
            }
        }

        // 检查小部件是否在分组列表中
        private bool IsWidgetInGroupList(SingleBlockColWidget widget)
        {
            return _blockSameBar.GroupList.Any(q =>
                q.Item1 == widget.CurrentIndex || q.Item2 == widget.CurrentIndex);
        }

        // 处理在分组列表中的小部件
        private void HandleWidgetInGroupList(SingleBlockColWidget widget)
        {
            // The partner index is read before RemoveGroupLinkage deletes the pair. The partner is
            // cleared only if it has a main cell, since ClearWidgetLinkage returns early
            // otherwise.
            ClearLinkageState(widget);
            ClearMainAndFollowRelationship(widget);

            // 移除相关的小部件的分组信息
            var tempIndex = GetLinkedWidgetIndex(widget);

            if (tempIndex >= 0)
            {
                var tempWidget = _blockSameBar.memeoryDataGrid[tempIndex] as SingleBlockColWidget;

                if (tempWidget != null)
                {
                    ClearWidgetLinkage(tempWidget);
                }
            }

            RemoveGroupLinkage(widget.CurrentIndex);
        }

        // 获取与小部件关联的另一个小部件的索引
        private int GetLinkedWidgetIndex(SingleBlockColWidget widget)
        {
            // Returns whichever side of the pair is not this cell. Example: pair (2, 5) with
            // CurrentIndex 5 gives 2, and with CurrentIndex 2 gives 5.
            var tempGroup = _blockSameBar.GroupList.FirstOrDefault(q =>
                q.Item1 == widget.CurrentIndex || q.Item2 == widget.CurrentIndex);

            return tempGroup.Item1 != widget.CurrentIndex ? tempGroup.Item1 : tempGroup.Item2;
        }

        // 清除小部件的关联状态
        private void ClearLinkageState(SingleBlockColWidget widget)
        {
            if (widget == null) return;
            widget.IsShowLinkAgeButton = false;
        }

        // 清除小部件的关联关系
        private void ClearWidgetLinkage(SingleBlockColWidget widget)
        {
            // Cells without a main link are left untouched. Otherwise the pair is removed, both
            // link buttons are hidden and both drawings are cleared before the reference is
            // dropped.
            if (widget?.MainLinkWidget == null) return;

            RemoveGroupLinkage(widget.CurrentIndex);

            var mainWidget = widget.MainLinkWidget as SingleBlockColWidget;
            ClearLinkageState(mainWidget);
            ClearLinkageState(widget);

            ClearMainAndFollowRelationship(mainWidget);
            ClearMainAndFollowRelationship(widget);

            widget.MainLinkWidget = null;
        }
       
        /// 清除当前显示Grid图上绘制的Main/Follow信息
        private void ClearMainAndFollowRelationship(SingleBlockColWidget widget)
        {
            // Touches only the selected tab's content, and only if it implements IMainAndFollow; a
            // null widget does nothing.
            if ((widget?._widgetList.SelectedItem as TabItem)?.Content is IMainAndFollow mainAndFollow)
            {
                mainAndFollow.MainAndFollow = null;
            }
        }

        // 移除分组关联
        private void RemoveGroupLinkage(int index)
        {
            // Removes only the first pair that contains the index; a missing pair makes
            // FirstOrDefault return null, and nothing is removed.
            var relatedGroup = _blockSameBar.GroupList.FirstOrDefault(q =>
                q.Item1 == index || q.Item2 == index);

            if (relatedGroup != null)
            {
                _blockSameBar.GroupList.Remove(relatedGroup);
            }
        }
        /// <summary>
        /// Clears main/follow drawing on the two security-grid tabs while leaving the hot-block
        /// page's state intact.
        /// </summary>
        void ClearNonHotBlockNavigation()
        {
            IEnumerable<TabItem> navigatorItems = _widgetList.Items.OfType<TabItem>();
            foreach (TabItem navigatorTabItem in navigatorItems)
            {
                if ((board_type)navigatorTabItem.Tag != board_type.board_block)
                {
                    if (navigatorTabItem.Content is IMainAndFollow)
                    {
                        (navigatorTabItem.Content as IMainAndFollow).MainAndFollow = null;
                    }
                }
            }
        }
        private bool _IsShowLinkAgeButton = false;
        public bool IsShowLinkAgeButton
        {
            get { return _IsShowLinkAgeButton; }
            set
            {
                // Stores the flag with no other side effect in this class.
                _IsShowLinkAgeButton = value;
            }
        }
        private string _BrusheKey;
        public string BrusheKey
        {
            get { return _BrusheKey; }
            set
            {
                _BrusheKey = value;
                // F1 is the default key and restores the plain title; any other key is applied as
                // the title background and border.
                if (_BrusheKey == BrushKeys.F1)
                {
                    InitFirstColor();
                }
                else
                {
                    InitHasColorChanged(_BrusheKey);

                }
            }
        }

        static void ReModifyChildItem(MenuItem menuChildrenItem, List<Hevo.Core.Block> blocks)
        {
            // Handlers are detached before Clear so the removed items no longer reach
            // ChangedGridBlock. A null list leaves the submenu empty.
            var starts1 = menuChildrenItem.Items;
            foreach (MenuItem _Temp in starts1)
            {
                _Temp.Click -= ChangedGridBlock;
            }

            menuChildrenItem.Items.Clear();
            if (blocks != null)
            {
                foreach (Hevo.Core.Block _Temp in blocks)
                {
                    ShowTipTextBlock vMenuItemContent = new ShowTipTextBlock() { Padding = ThickNessHelper.zero, HorizontalAlignment = HorizontalAlignment.Left, Text = _Temp.name, MaxWidth = size.Width };
                    MenuItem vChildItem = new MenuItem()
                    {
                        Header = vMenuItemContent,
                        Tag = _Temp
                    };
                    vChildItem.Click += ChangedGridBlock;
                    menuChildrenItem.Items.Add(vChildItem);
                }
            }
        }
        /// <summary>
        /// With children, only the leaf items get the click handler, so the parent just opens its
        /// submenu; without children, the item itself is the leaf. ChangedGridBlock casts every
        /// header to TextBlock.
        /// </summary>
        static MenuItem ChildrenItem(string Title, Hevo.Core.Block currentBlock, List<Hevo.Core.Block> blocks = null)
        {
            var vMenuItemContent = new TextBlock() { Padding = ThickNessHelper.zero, HorizontalAlignment = HorizontalAlignment.Left, Text = Title, MaxWidth = size.Width };
            MenuItem vTheMenuItem = new MenuItem()
            {
                Header = vMenuItemContent,
                Tag = currentBlock
            };
            if (blocks != null)
            {
                foreach (Hevo.Core.Block _Temp in blocks)
                {
                    ShowTipTextBlock vChildMenuItemContent = new ShowTipTextBlock() { Padding = ThickNessHelper.zero, HorizontalAlignment = HorizontalAlignment.Left, Text = _Temp.name, MaxWidth = size.Width };

                    MenuItem vChildItem = new MenuItem()
                    {
                        Header = vChildMenuItemContent,
                        Tag = _Temp
                    };
                    vChildItem.Click += ChangedGridBlock;
                    vTheMenuItem.Items.Add(vChildItem);
                }
            }
            else
            {
                vTheMenuItem.Click += ChangedGridBlock;
            }
            return vTheMenuItem;
        }
        private static void ChangedGridBlock(object sender, RoutedEventArgs e)
        {
            // This static handler is shared by every menu item; it finds the cell through the
            // menu's last PlacementTarget and that button's nearest SingleBlockColWidget ancestor.
            var headControl = _dropMenu.PlacementTarget as DropDownButton;
            var _vParent = Hevo.Sdk.Helpers.GetNearestParentWithType<SingleBlockColWidget>(headControl);
            var mColWidget = _vParent as SingleBlockColWidget;
            BlockSameBar vTemp1 = mColWidget._blockSameBar;
            // The layout stores the item's Tag block, so a favourites entry is saved under the
            // shared my_favourite block, not the renamed copy.
            mColWidget._blockSameBar.PositionSameCol[mColWidget.CurrentIndex] = (Hevo.Core.Block)(sender as MenuItem).Tag;

            TextBlock _vTheSelectedTheItem = (TextBlock)(sender as MenuItem).Header;
            Hevo.Core.Block theSelectedItem = (Hevo.Core.Block)(sender as MenuItem).Tag;
            // The two favourites entries share one Tag; rebuilding the block with the header text
            // lets the setter tell them apart and pick the matching watch-list type.
            if (theSelectedItem == Blocks.my_favourite)
                theSelectedItem = new Hevo.Core.Block(theSelectedItem.id, _vTheSelectedTheItem.Text);
            mColWidget.block = theSelectedItem;

            // The setter's plain label is replaced by one coloured for this position: F1 on a
            // custom colour, C2 on the default. Top-level items reach the button through their
            // ContextMenu parent, submenu items through one more MenuItem level.
            if ((sender as MenuItem).Parent is ContextMenu)
            {
                Label _vTemp = new Label()
                {
                    Padding = ThickNessHelper.zero,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Content = mColWidget.block.name,
                    MaxWidth = size.Width
                };
                _vTemp.SetFontSizeKey(FontKeys.Smaller);
                if (mColWidget._blockSameBar.PositionSameColColor[mColWidget.CurrentIndex] != BrushKeys.F1)
                {
                    _vTemp.SetForegroundKey(BrushKeys.F1);
                }
                else
                {
                    _vTemp.SetForegroundKey(BrushKeys.C2);
                }
                //一级菜单
                ((((sender as MenuItem).Parent as ContextMenu).PlacementTarget as DropDownButton)).Content = _vTemp;
            }
            else if (((sender as MenuItem).Parent as MenuItem).Parent is ContextMenu)
            {


                Label _vTemp = new Label()
                {
                    Padding = ThickNessHelper.zero,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Content = mColWidget.block.name,
                    MaxWidth = size.Width
                };
                _vTemp.SetFontSizeKey(FontKeys.Smaller);
                if (mColWidget._blockSameBar.PositionSameColColor[mColWidget.CurrentIndex] != BrushKeys.F1)
                {
                    _vTemp.SetForegroundKey(BrushKeys.F1);
                }
                else
                {
                    _vTemp.SetForegroundKey(BrushKeys.C2);
                }
                //二级菜单
                (((((sender as MenuItem).Parent as MenuItem).Parent as ContextMenu).PlacementTarget as DropDownButton)).Content = _vTemp;
            }
            // The whole position layout is rewritten after every pick, including picks that the
            // setter ignored as unchanged.
            PositionBlockManager.CreatePositionXml(vTemp1.RowCount, vTemp1.ColCount, vTemp1.PositionSameCol);
        }


        #region IScollToVisible 成员
        public async Task SetScrollIndex(object sender, int EndIndex, SortArgs sort_Args)
        {
            // Collapsed cells ignore scroll requests.
            if (this.Visibility == Visibility.Collapsed)
            {
                return;
            }

            #region 板块间联动
            // Scrolls only when a GroupList pair links the sender's CurrentIndex with this cell's
            // _tempIndex in either order, and the sender is not at this cell's index. Example:
            // pair (1, 4), sender index 1 and _tempIndex 4 forward EndIndex to the selected tab.
            if (_blockSameBar.GroupList.FirstOrDefault(q => ((q.Item1 == (sender as IIndexSettable).CurrentIndex && q.Item2 == _tempIndex) || (q.Item1 == _tempIndex && q.Item2 == (sender as IIndexSettable).CurrentIndex))) != null)
            {
                if ((sender as IIndexSettable).CurrentIndex != _tempIndex)
                {
                    await ((((_widgetList.SelectedItem as TabItem).Content) as IScollToSpecifyIndex).SetScrollToSpecifyIndex(EndIndex, -1, sort_Args));
                }
            }
            #endregion

        }

        #endregion
    }
}
