/*
 * Builds a page of six quote grids, one per global market block, laid out three rows by two
 * columns, next to two small charts in a layouter. The layouter's right column width is read from
 * the owner window's layout manager under "GlobalMarketWidth" and saved back there after the
 * splitter is dragged. Clicking a grid puts it in the InLayout cast group, the group both charts
 * are created in, and drops the grid clicked before it to NoGroup. When the page becomes visible,
 * that grid gets keyboard focus. If no grid has been clicked yet, the last one created joins the
 * group and gets focus.
 */
namespace Product.FuturePro
{
    using Hevo.Core;
    using Hevo.Interface;
    using Hevo.Sdk;
    using Hevo.Sdk.ModuleModel;
    using Hevo.UI;
    using Hevo.UI.Controls;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    class GlobalMarketPage : WidgetLayout
    {
        private FuturesLayout futureLayouter;
        /// <summary>
        /// Every grid made by CreateGolobalByBlockId, in creation order; the last entry is the
        /// exchange-rate grid because that block is added last in create_globalpage.
        /// </summary>
        private List<Widget> _securityGrids = new List<Widget>();
        private LayoutWindow _ownerWindow;
        /// <summary>
        /// Grid clicked last; while it is null, the last grid in _securityGrids is treated as the
        /// active one by both handlers.
        /// </summary>
        private Widget _previousWidget = null;
        /// <summary>
        /// Lower bound, in pixels, for the layouter's right column.
        /// </summary>
        private double defaultMinWidth = 300d;

        public GlobalMarketPage(LayoutWindow ownerWindow)
        {
            this._ownerWindow = ownerWindow;
            // create_globalpage assigns futureLayouter, so it has to run before the next line
            // reads it.
            this.create_globalpage();
            this.Child = this.futureLayouter;
        }

        private Widget CreateGolobalByBlockId(Block blockId)
        {
            Widget widget = SecurityGridHelper.CreateSecurityGridByType(new SecurityGridModel
            {
                ReqBlock = blockId,
                BoardType = board_type.board_global,
                SortField = QuoteFields.zero,
                SortOrder = SortOrder.ascend,
                GridDisplayName = blockId.name,
                DefaultFrozenColumnCount = 3,
                IsFloatHorizontalScrollbar = true
            });
            // Each grid starts outside any cast group; only a click or the page becoming visible
            // moves one into InLayout.
            widget.CastGroup = WidgetGroups.NoGroup;
            // Only the exchange-rate grid selects its first security automatically, and only once;
            // the other five start with no selection.
            if (blockId == Blocks.GolbalExrate)
            {
                (widget as ISecurityGridSelectionInterface).AutoSelectedOnlyOnce = true;
                (widget as ISecurityGridSelectionInterface).AutoSelectedFirstSecurity = true;
            }
            else
            {
                (widget as ISecurityGridSelectionInterface).AutoSelectedFirstSecurity = false;
            }
            (widget as ISecurityGrid).ForbidSortFields = new HashSet<Field>() { QuoteFields.security_name, };
            widget.PreviewMouseDown += SecurityGridWidget_PreviewMouseDown;

            // Registered here so the click and visibility handlers can reach it; the list order
            // matches the AddSecurityNavitoGrid calls.
            _securityGrids.Add(widget);
            return widget;
        }

        private void SecurityGridWidget_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Widget widget)
            {
                // With no earlier click, the last grid is the one the visibility handler put into
                // InLayout, so it is removed here; if that same grid is the one clicked, the next
                // lines put it back.
                if (_previousWidget != null)
                {
                    _previousWidget.CastGroup = WidgetGroups.NoGroup;
                }
                else
                {
                    _securityGrids[_securityGrids.Count - 1].CastGroup = WidgetGroups.NoGroup;
                }
                widget.CastGroup = WidgetGroups.InLayout;
                _previousWidget = widget;
            }
        }

        private DockPanel add_title(FrameworkElement title, Widget navi)
        {
            DockPanel result = new DockPanel();
            // The title panel is added before the grid so the label sits above it.
            result.AddChild(title, Dock.Top);
            result.AddChild(navi, Dock.Top);
            return result;
        }

        private void create_globalpage()
        {
            Grid grid = new Grid();
            grid.SetBackgroundKey(BrushKeys.F1);

            // Equal star weights of 30 split width and height evenly; the six calls below fill
            // rows 0 to 2 and columns 0 to 1.
            Helpers.LoopAction(2,()=>
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30, GridUnitType.Star) });
            });
            Helpers.LoopAction(3, () =>
            {
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30, GridUnitType.Star) });
            });
            
            this.AddSecurityNavitoGrid(Blocks.GolbalUsa, grid, 0, 0);
            this.AddSecurityNavitoGrid(Blocks.GolbalAsia, grid, 0, 1);
            this.AddSecurityNavitoGrid(Blocks.GolbalEurope, grid, 1, 0);
            this.AddSecurityNavitoGrid(Blocks.GolbalBigChina, grid, 1, 1);
            this.AddSecurityNavitoGrid(Blocks.GolbalShangping, grid, 2, 0);
            this.AddSecurityNavitoGrid(Blocks.GolbalExrate, grid, 2, 1);
            // The right column starts at the stored width, or 400 pixels when nothing is stored;
            // both charts join InLayout, the group a clicked grid moves into.
            this.futureLayouter = FuturesPageHelper.MakeLayouter(grid, MainChartGroup.CreateMainChartGroup(this._ownerWindow, WidgetGroups.InLayout, CustomChartDisplaySettings.SmallChart1, "", Flight.Base.ChartGroupBusType.Global), MainChartGroup.CreateMainChartGroup(this._ownerWindow, WidgetGroups.InLayout, CustomChartDisplaySettings.SmallChart2, "", Flight.Base.ChartGroupBusType.Global), this.GetDefualtValue("GlobalMarketWidth"));
            this.futureLayouter.Splitter.PreviewMouseLeftButtonUp += (sender, e) =>
            {
                Ths.Sdk.CbasControl.SendActionInPage(25146, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, "右侧走势图调整宽度");
                // Only a nonzero width is saved, rounded to whole pixels: 412.6 becomes "413",
                // which GetDefualtValue parses back as an int.
                var currentWidth = this.futureLayouter.ColumnDefinitions[2].ActualWidth;
                if (currentWidth != 0)
                {
                    this._ownerWindow.FuturePageLayoutManagerInstance.SetValue("GlobalMarketWidth", currentWidth.ToString("F0"));
                }
            };
            this.futureLayouter.Splitter.IsEnabled = true;
            this.SizeChanged+= (sender, e) =>
            {
                // Caps the right column at half the page: on a 1200 pixel wide layouter it can
                // grow to 600 pixels, while the MinWidth set below keeps it at least 300.
                this.futureLayouter.ColumnDefinitions[2].MaxWidth = this.futureLayouter.ActualWidth / 2;
            };
            this.IsVisibleChanged += this.GlobalMarketPage_IsVisibleChanged;
            this.futureLayouter.ColumnDefinitions[2].MinWidth = this.defaultMinWidth;
        }

        private void GlobalMarketPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (_previousWidget != null)
                {
                    // Focus is queued on the dispatcher so it runs after the visibility change has
                    // been processed rather than inside the event.
                    this.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        this._previousWidget.Focus();
                    }));
                }
                else
                {
                    if (_securityGrids.Count > 0)
                    {
                        // Nothing clicked yet: the last grid, the exchange-rate one, joins
                        // InLayout and takes focus; the click handler removes it from the group
                        // once another grid is clicked.
                        _securityGrids[_securityGrids.Count - 1].CastGroup = WidgetGroups.InLayout;
                        this.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            _securityGrids[_securityGrids.Count - 1].Focus();
                        }));
                    }
                }
            }
        }

        private void AddSecurityNavitoGrid(Block id, Grid grid, int row, int col)
        {
            DockPanel panel = new DockPanel();
            Label label = new Label()
            {
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            label.SetUIText(id.ShowKey);
            panel.Children.Add(label);
            var securityGrid = CreateGolobalByBlockId(id);
            // A one-pixel top border separates the grid from the block label above it.
            securityGrid.BorderThickness = new Thickness(0, 1, 0, 0);
            securityGrid.SetBorderBrushKey(BrushKeys.L1);
            var content = add_title(panel, securityGrid);
            Border border = new Border();
            border.Child = content;
            grid.Children.Add(border);
            Grid.SetColumn(border, col);
            Grid.SetRow(border, row);
        }

        private GridLength GetDefualtValue(string key)
        {
            var valueGlobal = this._ownerWindow.FuturePageLayoutManagerInstance.GetValue(key);
            // Null or empty means no width was ever saved, so the 400 pixel default is used.
            if (string.IsNullOrEmpty(valueGlobal))
            {
                return new GridLength(400, GridUnitType.Pixel);
            }
            var porportion = 0;
            // A stored "413" gives 413 pixels; a value that fails to parse leaves porportion at 0,
            // which the 300 pixel MinWidth set in create_globalpage then raises.
            int.TryParse(valueGlobal, out porportion);
            return new GridLength(porportion, GridUnitType.Pixel);
        }
    }
}
