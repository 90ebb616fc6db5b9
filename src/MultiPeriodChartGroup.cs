/*
 * Shows up to sixteen chart cells in a 4×4 grid. Each cell holds a trend chart group and a candle
 * chart group that share one period combo box, and the combo's selection decides which of the pair
 * is visible. The grid starts with every row and column at zero size. On first load it builds
 * sixteen empty bordered cells, and LoadParamter reads the saved row-column layout from a
 * per-account, per-page INI file and passes it to SetRowColVisibility, which sizes the grid and
 * queues chart creation and restoring for each visible cell still empty. _borderList,
 * _periodCmbList, _trendList and _candlerList are parallel and indexed by cell number row * 4 +
 * col. Settings are written by SaveParamter when the grid hides or the window's save command runs,
 * and reloaded when the grid shows again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hevo.Core;
using Hevo.CompositeControl;
using Drawing.Abstraction.Interface;
using Hevo.Cbas;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Hevo.Util;
using Hevo.UI.Theming;
using Hevo.Sdk.Internals;
using Hevo.Core.Protocols;
using Hevo.UI;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// Implements the multi-period group contract as a Widget. Its data-feed and market overrides
    /// do nothing, so charts get their security only from the parent widget when they are created
    /// and their data from the chart groups themselves.
    /// </summary>
    public class MultiPeriodChartGroup : Widget, IMultiPeriodChartGroup
    {
        /// <summary>
        /// Widget whose ISecuritySettable.security is copied into each newly made trend and candle
        /// chart in MakeChartGroup, so it must implement that interface.
        /// </summary>
        private Widget _parentWidget = null;
        /// <summary>
        /// The 4×4 layout grid. A row or column with zero height or width is hidden, and the Layout
        /// getter reads the visible extent back from these sizes.
        /// </summary>
        private Grid _mainGrid { get; } = new Grid();

        #region 数据成员
        
        /// <summary>
        /// Component types passed to InitFunctionByComponentType when the function menu of each
        /// trend chart is built.
        /// </summary>
        private List<ComponentType> _trendTypeList = new List<ComponentType>() { ComponentType.TREND, ComponentType.DAY, ComponentType.WEEK, ComponentType.MONTH, ComponentType.SEASON, ComponentType.YEAR, ComponentType.CASHFLOW, };
        /// <summary>
        /// Component types passed to InitFunctionByComponentType when the function menu of each
        /// candle chart is built.
        /// </summary>
        private List<ComponentType> _candleTypeList = new List<ComponentType>() { ComponentType.TREND, ComponentType.WEEK, ComponentType.MONTH, ComponentType.DAY, ComponentType.SIXTY_MIN, ComponentType.THIRDTY_MIN, ComponentType.FIVETEEN_MIN, ComponentType.SEASON, ComponentType.FIVE_MIN, ComponentType.THREE_MIN, ComponentType.ONE_MIN, ComponentType.YEAR, ComponentType.MULCANDLE, ComponentType.CASHFLOW_SHIXIN_DADAN, };
        /// <summary>
        /// Default period for each cell, indexed by cell number, applied when the cell's charts are
        /// first made. It has sixteen entries, one per cell, so cell 0 starts on trend and cell 4
        /// on sixty minutes.
        /// </summary>
        private List<Period> _periodsList = new List<Period>() { Periods.trend, Periods.day, Periods.day, Periods.day, Periods.sixty_min, Periods.thirty_min, Periods.fifteen_min, Periods.day, Periods.five_min, Periods.three_min, Periods.one_min, Periods.day, Periods.week, Periods.month, Periods.season, Periods.year, };

        /// <summary>
        /// Guards MultiPeriodChartGroup_Loaded so the sixteen borders are built only once, even if
        /// the control is loaded again after being unloaded.
        /// </summary>
        private bool is_first_init = true;
        /// <summary>
        /// Trend chart per cell. An entry stays null until MakeChartGroup runs for that cell.
        /// </summary>
        private List<Widget> _trendList = new List<Widget>();
        /// <summary>
        /// Candle chart per cell. A null entry is how SetRowColVisibility tells that a cell's
        /// charts have not been made yet.
        /// </summary>
        private List<Widget> _candlerList = new List<Widget>();
        /// <summary>
        /// Every chart made so far, trend and candle interleaved in creation order. It is not
        /// indexed by cell, so code maps back to a cell through _trendList or _candlerList.
        /// </summary>
        private List<Widget> _allWidgetList = new List<Widget>();
        /// <summary>
        /// One border per cell, in row-major order. The border brushed with BrushKeys.L3 marks the
        /// selected cell, and the others use L1.
        /// </summary>
        private List<Border> _borderList = new List<Border>();
        /// <summary>
        /// Periods offered in each combo box, rebuilt by LoadPeriods with trend guaranteed to be
        /// present.
        /// </summary>
        private List<Period> _periodList = new List<Period>();
        /// <summary>
        /// Period combo box per cell. An entry is null until the cell is made, and IndexOf on this
        /// list maps a combo back to its cell.
        /// </summary>
        private List<ComboBox> _periodCmbList = new List<ComboBox>();

        /// <summary>
        /// Combo width, also given to each chart as TitleEmptyWidth so the chart title leaves room
        /// for the combo that sits over it.
        /// </summary>
        private double _periodCmbWidth = 60;

        /// <summary>
        /// Cell of the currently highlighted border. It starts at 0 to match the border that Loaded
        /// brushes with L3.
        /// </summary>
        private int _lastSelIndex;
        /// <summary>
        /// Cell whose trend chart is currently shown, or -1 for none. SaveParamter writes
        /// IsShowTrend True only for this cell.
        /// </summary>
        private int _trendShowIndex = -1;
        private Security _security = Security.BadSecurity;
        /// <summary>
        /// Owning window. It supplies the config directory name for the INI path and the command
        /// binding hooked in the constructor and unhooked in Dispose.
        /// </summary>
        private LayoutWindow _ownWindow;

        /// <summary>
        /// Setting the security rebuilds every combo through ReloadPeriodCmb, because second-based
        /// periods are offered only for markets that have them. PageName, and with it the INI file
        /// path, also follows the security.
        /// </summary>
        public Security security
        {
            get
            {
                return _security;
            }
            set
            {
                _security = value;
                ReloadPeriodCmb();
            }
        }

        /// <summary>
        /// Derived from the current security, so the same control reads and writes a different INI
        /// file when the security moves to another page kind.
        /// </summary>
        public string PageName
        {
            get
            {
                return FutureHelper.GetPageNameBySecurity(security);
            }
        }

        /// <summary>
        /// Returns the first chart, in creation order, that is both visible and focused, or null
        /// when none is.
        /// </summary>
        public Widget FocusedWidget
        {
            get
            {
                Widget focusedWidget = null;
                foreach(Widget widget in _allWidgetList)
                {
                    if(widget.IsVisible && widget.IsFocused)
                    {
                        focusedWidget = widget;
                        break;
                    }
                }

                return focusedWidget;
            }
        }

        /// <summary>
        /// Builds the INI path as users/{account}/MultiScreen/{config
        /// dir}/MutilPeriod/{PageName}.ini under the application base directory. Every read creates
        /// the directory if missing and seeds a new file with MutilCount "1-1", so the first
        /// LoadParamter shows a 2×2 layout.
        /// </summary>
        private string _filePath
        {
            get
            {
                // Account of the current session token, so each logged-in account keeps its own
                // layouts.
                string accountName = Ths.Sdk.NewProtocol.CurrentToken.Info.Account;
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("users/{0}/MultiScreen/{1}/MutilPeriod/", accountName, _ownWindow.MutilPeriodConfigInstance.ConfigDirectoryName));
                string filePath = dir + PageName + ".ini";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                if (!File.Exists(filePath))
                {
                    WinApi.WritePrivateProfileString("Config", "MutilCount", "1-1", filePath);
                }
                return filePath;
            }
        }


        #endregion

        #region 构造函数

        /// <summary>
        /// Builds only the empty, collapsed shell. Borders and charts are created later in Loaded
        /// and SetRowColVisibility, because the layout depends on the INI file, whose path needs
        /// PageName.
        /// </summary>
        public MultiPeriodChartGroup(Widget parentWidget, LayoutWindow ownWindow)
        {
            Visibility = Visibility.Collapsed;
            // Hooks the window's save command so layouts are written to the INI file before that
            // command runs its own work. Dispose removes this handler.
            ConsoleCommand command = ConsoleCommands.MSSaveInSingleWindow;
            CommandBinding commandBinding = command.GetCommandBinding(ownWindow);
            commandBinding.Executed += new ExecutedRoutedEventHandler(ConsoleEvents_BeforeMakeWindow);
            _ownWindow = ownWindow;
            _parentWidget = parentWidget;
            // Creates four rows and four columns, then zeroes them all so nothing is visible until
            // SetRowColVisibility sizes the chosen ones.
            controls_helper.set_grid_column_row(_mainGrid, 4, 4);
            //init
            foreach(var item in _mainGrid.RowDefinitions)
            {
                item.Height = new GridLength(0);
            }

            foreach(var item in _mainGrid.ColumnDefinitions)
            {
                item.Width = new GridLength(0);
            }
            //init

            Child = _mainGrid;

            // Showing the grid restores settings and hiding it saves them, so switching away from
            // the page keeps the current state.
            _mainGrid.IsVisibleChanged += Gird_IsVisibleChanged;
            Loaded += new RoutedEventHandler(MultiPeriodChartGroup_Loaded);
            this.MouseMove += new MouseEventHandler(MultiPeriodChartGroup_MouseMove);
            // Registered with handledEventsToo set to true, so arrow keys already handled by a
            // chart still update the cross-line shadow in the other charts.
            AddHandler(Widget.PreviewKeyDownEvent, new KeyEventHandler(MultiPeriodChartGroupHotKeyHandle), true);
        }

        /// <summary>
        /// Handler for the save command bound in the constructor. It writes every cell's state to
        /// the INI file.
        /// </summary>
        private void ConsoleEvents_BeforeMakeWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SaveParamter();
        }

        /// <summary>
        /// Runs only the first time. It builds sixteen bordered cells in row-major order, pads the
        /// per-cell lists with nulls so that index row * 4 + col exists in each, and then loads the
        /// saved layout.
        /// </summary>
        private void MultiPeriodChartGroup_Loaded(object sender, RoutedEventArgs e)
        {
            if(!is_first_init) return;
            is_first_init = false;

            // Periods must be loaded before any cell is made, because InitCombox fills each combo
            // from _periodList.
            LoadPeriods();

            Widget firstGroup = null;

            for(int rowIndex = 0; rowIndex < 4; rowIndex++)
            {
                for(int colIndex = 0; colIndex < 4; colIndex++)
                {
                    Border border = new Border();
                    border.SetBorderBrushKey(BrushKeys.L1);
                    // Cell 0 starts highlighted, matching the initial _lastSelIndex of 0.
                    if (rowIndex == 0 && colIndex == 0)
                    {
                        border.SetBorderBrushKey(BrushKeys.L3);
                    }
                    border.Margin = new Thickness(2);
                    border.BorderThickness = new Thickness(1);
                    _borderList.Add(border);
                    // Placeholders keep these lists index-aligned with _borderList. MakeChartGroup
                    // later replaces entries by index instead of appending.
                    _periodCmbList.Add(null);
                    _trendList.Add(null);
                    _candlerList.Add(null);
                    _mainGrid.Children.Add(border);
                    Grid.SetRow(border, rowIndex);
                    Grid.SetColumn(border, colIndex);
                    
                }
            }

            if(firstGroup != null)
            {
                firstGroup.Focus();
            }

            // Loads here because _borderList was empty until now, and LoadParamter returns early
            // in that case.
            LoadParamter();
        }

        /// <summary>
        /// When the trend or candle chart of the highlighted cell becomes visible, it is made
        /// focusable and focused, so keyboard input follows the selected cell after a period
        /// switch.
        /// </summary>
        private void ChartGroup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Widget chartGroup = sender as Widget;
            // The selected cell is found by comparing border brushes with the L3 theme brush, so
            // SetBorderBrushKey must resolve to that same brush instance.
            Border lastSelBorder = _borderList.FirstOrDefault(a => a.BorderBrush == Theme.Brushes[BrushKeys.L3]);
            int index = _borderList.IndexOf(lastSelBorder);

            Widget selectedChartGroup = null;
            // The sender's own period decides which list to look in. A trend chart is matched
            // against _trendList and any other period against _candlerList at the same cell index.
            if (((IRefactoryChartGroup)chartGroup).module_period == Periods.trend)
            {
                selectedChartGroup = _trendList[index];
            }
            else
            {
                selectedChartGroup = _candlerList[index];
            }

            if(sender == selectedChartGroup)
            {
                selectedChartGroup.Focusable = true;
                selectedChartGroup.Focus();
            }
        }

        /// <summary>
        /// A left click on any chart moves the L3 highlight to its cell before the chart handles
        /// the click. The cell is found by looking the chart up in the list that matches its
        /// period.
        /// </summary>
        private void ChartGroup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Widget chartGroup = sender as Widget;
            int index = 0;
            if (((IRefactoryChartGroup)chartGroup).module_period == Periods.trend)
            {
                index = _trendList.IndexOf(chartGroup);
            }
            else
            {
                index = _candlerList.IndexOf(chartGroup);
            }

            // A chart not found in its list gives -1 and leaves the highlight as it is.
            if(index < 0) return;

            // Rebrushes all sixteen borders only when the selection actually changes.
            if(_lastSelIndex != index)
            {
                int n = 0;
                foreach (var item in _borderList)
                {
                    if(n == index)
                    {
                        item.SetBorderBrushKey(BrushKeys.L3);
                    }
                    else
                    {
                        item.SetBorderBrushKey(BrushKeys.L1);
                    }

                    n++;
                }

                _lastSelIndex = index;
            }
        }

        /// <summary>
        /// True while ReloadPeriodCmb clears and refills combos, so the selection changes caused by
        /// Items.Clear are ignored. It is set to false only around the one SetComboBoxPeriod call
        /// whose change must take effect.
        /// </summary>
        private bool isLoadPeriodCmb = false;
        /// <summary>
        /// Applies a combo selection to its cell. Trend shows the trend chart and records the cell
        /// in _trendShowIndex. Any other period shows the candle chart and sets that period on it.
        /// Programmatic selection through SetComboBoxPeriod also runs this, which is how newly made
        /// cells become visible.
        /// </summary>
        private void PeriodMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(isLoadPeriodCmb) return;
            ComboBox periodMenu = sender as ComboBox;
            int index = _periodCmbList.IndexOf(periodMenu);
            if(index < 0) return;
            // Assumes a selected item is present. The flag check above keeps the no-selection
            // state during Items.Clear in ReloadPeriodCmb from reaching this line.
            Period period = (periodMenu.SelectedItem as ComboBoxItem).Tag as Period;
            if(period == Periods.trend)
            {
                _trendList[index].Visibility = Visibility.Visible;
                _candlerList[index].Visibility = Visibility.Collapsed;
                _trendShowIndex = index;
            }
            else
            {
                // Leaving trend in the cell that showed it clears the record, so SaveParamter
                // writes IsShowTrend False for it.
                if (_trendShowIndex == index)
                {
                    _trendShowIndex = -1;
                }
                _trendList[index].Visibility = Visibility.Collapsed;
                _candlerList[index].Visibility = Visibility.Visible;
                (_candlerList[index] as IRefactoryChartGroup).module_period = period;

            }
        }

        /// <summary>
        /// After the drop-down closes, focus goes to the chart now shown in the cell, so keys reach
        /// the chart rather than the combo.
        /// </summary>
        private void PeriodMenu_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox periodMenu = sender as ComboBox;
            int index = _periodCmbList.IndexOf(periodMenu);
            if (index < 0) return;
            // Closing the list without any selection leaves focus alone.
            if (periodMenu.SelectedItem == null) return;
            Period period = (periodMenu.SelectedItem as ComboBoxItem).Tag as Period;

            if (period == Periods.trend)
            {
                _trendList[index].Focus();
            }
            else
            {
                _candlerList[index].Focus();
            }
        }

        /// <summary>
        /// Visibility of the whole grid drives persistence. On show, candle indicators are reset to
        /// the page defaults and the saved layout is applied. On hide, the current state is saved.
        /// </summary>
        private void Gird_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if((bool)e.NewValue)
            {
                SetCandleIndicators();
                LoadParamter();
            }
            else
            {
                SaveParamter();
            }
            
        }


        /// <summary>
        /// Any mouse move over the group re-syncs the cross line of the hovered chart into the
        /// other charts.
        /// </summary>
        private void MultiPeriodChartGroup_MouseMove(object sender, MouseEventArgs e)
        {
            SetShadow();
        }

        /// <summary>
        /// Left and Right move the cross line inside the focused chart, so the other charts are
        /// re-synced the same way as on a mouse move.
        /// </summary>
        private void MultiPeriodChartGroupHotKeyHandle(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                SetShadow();
            }
        }

        #endregion

        /// <summary>
        /// Indicator set given to each new trend chart. When it is null, a trend chart gets only
        /// the volume pack.
        /// </summary>
        public HashSet<string> TrendIndicatorKeys { get; set; }

        /// <summary>
        /// Returns the zero-based index of the last visible row and the last visible column, the
        /// same form as the MutilCount value. It scans for the first zero-sized row or column and
        /// steps back one, and keeps 3 if none is zero-sized.
        /// </summary>
        public int[] Layout
        {
            get
            {
                // Example: row heights *, *, 0, 0 give rowIndex 1. All four rows sized give 3. A
                // zero first row gives -1, which SaveParamter refuses to store.
                int rowIndex = 3;
                int colIndex = 3;
                for (int n = 0; n < _mainGrid.RowDefinitions.Count; n++)
                {
                    if (_mainGrid.RowDefinitions[n].Height == new GridLength(0))
                    {
                        rowIndex = n - 1;
                        break;
                    }
                    
                }

                for (int n = 0; n < _mainGrid.ColumnDefinitions.Count; n++)
                {
                    if (_mainGrid.ColumnDefinitions[n].Width == new GridLength(0))
                    {
                        colIndex = n - 1;
                        break;
                    }
                   
                }
                return new int[] { rowIndex, colIndex };
            }
        }

        #region 函数

        /// <summary>
        /// Builds the period list from the helper with tick removed and sorted, then puts trend
        /// first if the helper did not include it, because every combo must offer the trend choice.
        /// </summary>
        private void LoadPeriods()
        {
            List<Period> periodList = Helpers.GetAllPeiods(true, true);
            periodList.Remove(Periods.tick);
            _periodList = Helpers.SortListPeriod(periodList);
            if (_periodList.IndexOf(Periods.trend) < 0)
            {
                _periodList.Insert(0, Periods.trend);
            }
        }

        /// <summary>
        /// Makes a cell's period combo, pinned to the top-left corner and sized to the title bar so
        /// it overlays the chart title, with selection and drop-down handlers attached and items
        /// filled from _periodList.
        /// </summary>
        private ComboBox InitCombox()
        {
            ComboBox cb = new ComboBox();
            cb.VerticalAlignment = VerticalAlignment.Top;
            cb.HorizontalAlignment = HorizontalAlignment.Left;
            cb.Width = _periodCmbWidth;
            cb.Height = ChartHelpers.TitleBarHeight;
            cb.SetFontSizeKey("FontSize.Smaller");
            cb.VerticalContentAlignment = VerticalAlignment.Center;
            cb.SelectionChanged += PeriodMenu_SelectionChanged;
            cb.DropDownClosed += PeriodMenu_DropDownClosed;
            cb.DropDownOpened += PeriodMenu_DropDownOpened;

            InitComboBoxItem(cb);

            return cb;
        }

        /// <summary>
        /// Lets only one cell offer trend at a time. Before the list opens, it hides the trend item
        /// unless no visible trend chart exists or the visible one belongs to this same combo.
        /// </summary>
        private void PeriodMenu_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox periodMenu = sender as ComboBox;
            if(periodMenu != null)
            {
                ComboBox trendPeriodMenu = null;
                int index = 0;
                // Scans every visible chart. If several trend charts were visible, the combo of
                // the last one found in creation order is kept.
                for (int n = 0; n < _allWidgetList.Count; n++)
                {
                    if(_allWidgetList[n].IsVisible)
                    {
                        if(_trendList.Contains(_allWidgetList[n]))
                        {
                            trendPeriodMenu = _periodCmbList[_trendList.IndexOf(_allWidgetList[n])];
                        }

                        index++;
                    }
                }

                foreach (ComboBoxItem item in periodMenu.Items)
                {
                    Period period = item.Tag as Period;
                    if(period != null && period == Periods.trend)
                    {
                        // The trend item stays available in the combo of the cell that already
                        // shows trend, so the user can keep it selected there.
                        if (trendPeriodMenu == null || trendPeriodMenu == periodMenu)
                        {
                            item.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                    }
               
                }
            }
        }

        /// <summary>
        /// Fills a combo from _periodList. Second-based periods are skipped when the current market
        /// has none, and the trend item gets a fixed text label instead of its ToString.
        /// </summary>
        private void InitComboBoxItem(ComboBox periodMenu)
        {
            // Read from the current security, so the combo contents depend on the security set
            // before the cell is made or reloaded.
            bool isHasSecondPeriod = security.Market.IsHasSecondPeriodChinaFutures();
            foreach (var period in _periodList)
            {
                if (!isHasSecondPeriod && period.IsSecond)
                {
                    continue;
                }
                if (period == Periods.trend)
                {
                    ComboBoxItem tempItem = new ComboBoxItem()
                    {
                        Tag = period,
                        Content = "分时",
                        Focusable = false,
                        IsTabStop = false
                    };
                    periodMenu.Items.Add(tempItem);
                    continue;
                }

                ComboBoxItem comboBoxItem = new ComboBoxItem()
                {
                    Tag = period,
                    Content = period.ToString(),
                    Focusable = false,
                    IsTabStop = false
                };
                periodMenu.Items.Add(comboBoxItem);
            }
        }

        /// <summary>
        /// Selects the item whose Tag equals the given period, which raises SelectionChanged and so
        /// switches the cell's visible chart. If nothing matches and nothing is selected, it falls
        /// back to the item at position 1.
        /// </summary>
        private void SetComboBoxPeriod(ComboBox periodMenu, Period period)
        {
            foreach(var item in periodMenu.Items)
            {
                // Items are compared through the == operator on Period, the same comparison the
                // rest of the class uses against Periods constants.
                if((item as ComboBoxItem).Tag as Period == period)
                {
                    periodMenu.SelectedItem = item;
                    return;
                }
            }

            // Fallback only when the combo has no current selection. With a selection already in
            // place, an unmatched period leaves the combo unchanged.
            if (periodMenu.SelectedIndex == -1)
            {
                periodMenu.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Applies the page's default candle indicator set to every candle chart made so far.
        /// Nothing happens when PageName has no entry in the shared dictionary.
        /// </summary>
        private void SetCandleIndicators()
        {
            HashSet<string> defaultIndicatories;
            // The dictionary is keyed by PageName, so different pages can have different defaults.
            if (system_variable_instance.instance.PageNameToCandleIndicatorsDic.TryGetValue(PageName, out defaultIndicatories))
            {
                foreach (var item in _candlerList)
                {
                    if (item != null)
                    {
                        (item as IIndicatorManage).RestoreDefaultIndicators(defaultIndicatories, "MultiPeriodStock");
                    }
                }
            }
        }

        /// <summary>
        /// Writes each made chart to section MutilPeriod_{cell}. Trend charts store their selected
        /// indicator, its size, their shortcut indicators and IsShowTrend. Candle charts store
        /// their period name, selected indicator, its size and their shortcut indicators. Any
        /// exception is swallowed, so one bad chart aborts the rest of the save without a message.
        /// </summary>
        public void SaveParamter()
        {
            // _filePath is re-evaluated on every write, so the directory and seed file are
            // re-checked each time.
            try
            {
                foreach(var item in _allWidgetList)
                {
                    
                    int index = -1;
                    // Each cell has both a trend and a candle chart, so the same section receives
                    // both sets of keys over two passes of this loop.
                    if (_trendList.Contains(item))
                    {
                        index = _trendList.IndexOf(item);
                        string sections = "MutilPeriod_" + index.ToString();
                        WinApi.WritePrivateProfileString(sections, "TrendSelectIndex", (item as IChartGroupForMultiChart).SelectIndicatorName, _filePath);
                        WinApi.WritePrivateProfileString(sections, "TrendSelectSize", (item as IChartGroupForMultiChart).SelectIndicatorSize, _filePath);

                        //write trend_indicatory
                        WinApi.WritePrivateProfileString(sections, "trend_main_indicator_last_visible", (item as IChartGroupForMultiChart).TrendMainShortCutKeyIndicators, _filePath);
                        WinApi.WritePrivateProfileString(sections, "trend_vice_indicator_last_visible", (item as IChartGroupForMultiChart).TrendViceShortCutKeyIndicators, _filePath);

                        // Only the single cell recorded in _trendShowIndex is marked as showing
                        // trend, and every other trend chart gets False.
                        if (_trendShowIndex == index)
                        {
                            WinApi.WritePrivateProfileString(sections, "IsShowTrend", "True", _filePath);
                        }
                        else
                        {
                            WinApi.WritePrivateProfileString(sections, "IsShowTrend", "False", _filePath);
                        }
                    }
                    else if (_candlerList.Contains(item))
                    {
                        // The period is stored through ToString. SetRowColVisibility matches it
                        // back against item.name when restoring.
                        index = _candlerList.IndexOf(item);
                        string sections = "MutilPeriod_" + index.ToString();
                        WinApi.WritePrivateProfileString(sections, "CandlePeriod", ((item as IRefactoryChartGroup).module_period).ToString(), _filePath);
                        WinApi.WritePrivateProfileString(sections, "CandleSelectIndex", (item as IChartGroupForMultiChart).SelectIndicatorName, _filePath);
                        WinApi.WritePrivateProfileString(sections, "CandleSelectSize", (item as IChartGroupForMultiChart).SelectIndicatorSize, _filePath);

                        //write candle_indicatory
                        WinApi.WritePrivateProfileString(sections, "candle_main_indicator_last_visible", (item as IChartGroupForMultiChart).CandleMainShortCutKeyIndicators, _filePath);
                        WinApi.WritePrivateProfileString(sections, "candle_vice_indicator_last_visible", (item as IChartGroupForMultiChart).CandleViceShortCutKeyIndicators, _filePath);
                    }
                }
                // The layout is stored only when at least one row and one column are visible. For
                // 2 rows by 3 columns it writes "1-2".
                if (Layout[0] >= 0 && Layout[1] >= 0)
                {
                    WinApi.WritePrivateProfileString("Config", "MutilCount", Layout[0].ToString() + "-" + Layout[1].ToString(), _filePath);
                }
                
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Reads MutilCount and applies it. The normal form "r-c" holds zero-based last indices, so
        /// "1-1" gives 2×2. Values without a dash are handled as the forms "2" (one row, two
        /// columns) and "1_2" (two rows, one column), and anything else falls back to 2×2. Errors
        /// are logged.
        /// </summary>
        public void LoadParamter()
        {
            try
            {
                // Borders exist only after the first Loaded, and SetRowColVisibility indexes them,
                // so an earlier call from the visibility handler does nothing.
                if (_borderList.Count == 0)
                {
                    return;
                }
                string o = ini_file.GetPrivateProfileString(HevoHelper.ParseIniFile(_filePath, ParseIniFlag.DuplicatedKeysToList), "Config", "MutilCount", "1-1");

                // A value without a dash first moves the saved settings of cells 2 and 3 to cells
                // 4 and 5 in the file.
                if (!o.Contains("-"))
                {
                    CopySection();
                    HevoHelper.ParseIniFile(_filePath, ParseIniFlag.DuplicatedKeysToList);
                }
                if (o.Contains("-"))
                {
                    int rowCount = 0;
                    // TryParse leaves 0 on bad text, so "x-2" is treated as row index 0. A value
                    // with no text after the dash throws at Split()[1] and is logged.
                    int.TryParse(o.Split('-')[0], out rowCount);

                    int colCount = 0;
                    int.TryParse(o.Split('-')[1], out colCount);
                    SetRowColVisibility(rowCount, colCount);
                }
                else if (o == "2")
                {
                    SetRowColVisibility(0, 1);
                }
                else if (o == "1_2")
                {
                    SetRowColVisibility(1, 0);
                }
                else
                {
                    // Covers any value without a dash other than "2" and "1_2".
                    SetRowColVisibility(1, 1);
                }
            }
            catch (Exception e)
            {
                LogHelper.Quote.LogError(e.ToString());
            }
        }

        /// <summary>
        /// Creates the trend and candle chart pair for one cell and its period combo, wires all
        /// handlers, gives both charts the parent's security, stacks them with the combo on top in
        /// one grid inside the cell's border, and finally selects the cell's default period. Both
        /// charts start collapsed, and that final selection shows one of them through
        /// PeriodMenu_SelectionChanged.
        /// </summary>
        private void MakeChartGroup(int index)
        {
            //创建走势组
            IChartGroupAgent chartGroupAgent = ModuleHost.CreateObject(WidgetKeys.RefactoryChartGroup, this.GetOwnerWindow()) as IChartGroupAgent;
            // One component agent builds the context and function menus for both charts of this
            // cell.
            IComponentAgent componnetAgent = ModuleHost.CreateObject(WidgetKeys.RefactoryComponent, null) as IComponentAgent;
            // The combo must be stored in _periodCmbList before the selection at the end of this
            // method, because PeriodMenu_SelectionChanged finds its cell with IndexOf on that
            // list.
            ComboBox periodMenu = InitCombox();
            _periodCmbList[index] = periodMenu;
            // Both charts are made by the same agent, trend here and candle below, with the same
            // flags. This chart also receives the trend settings set on the lines that follow.
            Widget trendChartGroup = chartGroupAgent.MakeChartGroup(ChartFamily.Trend, true) as Widget;
            trendChartGroup.CastGroup = WidgetGroups.InLayout;
            (trendChartGroup as IRefactoryChartGroup).IsShowMainChartBtn = false;

            // Trend charts get the indicator set supplied by the owner when there is one,
            // otherwise only the volume pack.
            if(TrendIndicatorKeys != null)
            {
                (trendChartGroup as IRefactoryChartGroup).AllIndicatorKeys = TrendIndicatorKeys;
            }
            else
            {
                (trendChartGroup as IRefactoryChartGroup).AllIndicatorKeys = new HashSet<string>() { indictorskeys.VolumePack };
            }

            (trendChartGroup as IRefactoryChartGroup).is_have_cross_line = true;
            (trendChartGroup as IRefactoryChartGroup).InitializeLayout();

            (trendChartGroup as IRefactoryChartGroup).ShowIndicatorKeys = new HashSet<string>() { indictorskeys.VolumePack };

            (trendChartGroup as IChartGroupForMultiChart).TitleEmptyWidth = _periodCmbWidth;
            (trendChartGroup as IChartGroupForMultiChart).ShowSimpleTrendTitle = true;
            // Starts hidden. PeriodMenu_SelectionChanged decides whether the trend or the candle
            // chart of the cell is shown.
            trendChartGroup.Visibility = Visibility.Collapsed;
            // Both charts of the cell use the same visibility, period-change and click handlers,
            // which work out the cell from the sender's period.
            trendChartGroup.IsVisibleChanged += ChartGroup_IsVisibleChanged;
            (trendChartGroup as IChartChangePeriodEvent).ChartChangePeriodEventHandler += MultiPeriodChartGroup_ChartChangePeriodEventHandler;

            // Menu items are collected into this list by the context-menu binding and the
            // component-type initialisation, then registered on the chart. The candle chart
            // repeats this with its own list.
            List<IChartFunction> trendMenuList = new List<IChartFunction>();
            componnetAgent.BindChartGroupContextMenu(trendChartGroup as IRefactoryChartGroup, FuturesPageHelper.BaseMenuList, ref trendMenuList);
            componnetAgent.InitFunctionByComponentType(ChartFamily.Trend, _trendTypeList, ref trendMenuList, true, false);
            componnetAgent.RegisterFunctionByComponentType(trendChartGroup as IChartRegisterable, trendMenuList);

            trendChartGroup.PreviewMouseLeftButtonDown += ChartGroup_PreviewMouseLeftButtonDown;

            // Replaces the null placeholder from Loaded at this cell's index. _allWidgetList,
            // which has no placeholders, is appended instead.
            _trendList[index] = trendChartGroup;
            _allWidgetList.Add(trendChartGroup);

            //创建K线组
            Widget candleChartGroup = chartGroupAgent.MakeChartGroup(ChartFamily.Candle, true) as Widget;
            (candleChartGroup as IRefactoryChartGroup).is_have_cross_line = true;
            (candleChartGroup as IRefactoryChartGroup).InitializeLayout();
            // Set after InitializeLayout on the candle chart, while the trend chart sets it first.
            // Only the candle chart's order is shown here.
            candleChartGroup.CastGroup = WidgetGroups.InLayout;
            (candleChartGroup as IRefactoryChartGroup).IsShowMainChartBtn = false;
            // Candle charts use the page default indicator set when the shared dictionary has one
            // for PageName, otherwise the candle and volume packs.
            HashSet<string> defaultIndicatories;
            if (system_variable_instance.instance.PageNameToCandleIndicatorsDic.TryGetValue(PageName, out defaultIndicatories))
            {
                (candleChartGroup as IRefactoryChartGroup).AllIndicatorKeys = defaultIndicatories;
            }
            else
            {
                (candleChartGroup as IRefactoryChartGroup).AllIndicatorKeys = new HashSet<string>() { indictorskeys.CandlePack, indictorskeys.candle_volume_pack };
            }

            (candleChartGroup as IRefactoryChartGroup).ShowIndicatorKeys = new HashSet<string>() { indictorskeys.candle_volume_pack, indictorskeys.CandleMaPack };
            (candleChartGroup as IRefactoryChartGroup).IsShowIndicatorManage = false;

            (candleChartGroup as IChartGroupForMultiChart).TitleEmptyWidth = _periodCmbWidth;
            (candleChartGroup as IChartGroupForMultiChart).ShowSimpleCandleTitle = true;

            // The candle chart binds the multi-period menu list, whereas the trend chart binds the
            // base list.
            List<IChartFunction> candleMenuList = new List<IChartFunction>();
            componnetAgent.BindChartGroupContextMenu(candleChartGroup as IRefactoryChartGroup, FuturesPageHelper.MultiPeriodMenuList, ref candleMenuList);
            componnetAgent.InitFunctionByComponentType(ChartFamily.Candle, _candleTypeList, ref candleMenuList, true, false);
            componnetAgent.RegisterFunctionByComponentType(candleChartGroup as IChartRegisterable, candleMenuList);

            // Both charts must be in their lists before the combo selection below raises
            // SelectionChanged, because that handler changes visibility by index in both lists.
            candleChartGroup.Visibility = Visibility.Collapsed;
            candleChartGroup.IsVisibleChanged += ChartGroup_IsVisibleChanged;

            (candleChartGroup as IChartChangePeriodEvent).ChartChangePeriodEventHandler += MultiPeriodChartGroup_ChartChangePeriodEventHandler;
            candleChartGroup.PreviewMouseLeftButtonDown += ChartGroup_PreviewMouseLeftButtonDown;
            // Filled here, after which SetRowColVisibility treats this cell as made.
            _candlerList[index] = candleChartGroup;
            _allWidgetList.Add(candleChartGroup);

            (trendChartGroup as ISecuritySettable).security = (_parentWidget as ISecuritySettable).security;
            (candleChartGroup as ISecuritySettable).security = (_parentWidget as ISecuritySettable).security;

            // The two charts and the combo share one cell grid. The combo's Z index of 100 keeps
            // it above whichever chart is visible.
            Grid chartGrid = new Grid();
            chartGrid.Children.Add(trendChartGroup);
            chartGrid.Children.Add(candleChartGroup);
            chartGrid.Children.Add(periodMenu);
            Panel.SetZIndex(periodMenu, 100);

            // Replaces any earlier content of the border.
            _borderList[index].Child = chartGrid;
            //周期菜单项的选择
            SetComboBoxPeriod(_periodCmbList[index], _periodsList[index]);
        }

        /// <summary>
        /// Keeps a cell's combo in step when a chart changes its own period. The cell is looked up
        /// in the trend list first, then the candle list, and the period is found in _periodList by
        /// name.
        /// </summary>
        private void MultiPeriodChartGroup_ChartChangePeriodEventHandler(object sender, string periodName, int periodID)
        {
            Widget chartGroup = sender as Widget;
            if (chartGroup != null)
            {
                // FindIndex compares by reference, so only charts made by this group are matched.
                int index = _trendList.FindIndex(x => x == chartGroup);
                if(index == -1)
                {
                    index = _candlerList.FindIndex(x => x == chartGroup);
                }

                if(index != -1)
                {
                    // Matches on Period.name against the name the chart reports.
                    int selectIndex = _periodList.FindIndex(x => x.name == periodName);
                    SetComboBoxPeriod(_periodCmbList[index], _periodList[selectIndex]);
                }
               


            }
        }

        /// <summary>
        /// Copies sections MutilPeriod_2 and MutilPeriod_3 of the INI file into MutilPeriod_4 and
        /// MutilPeriod_5 and deletes the source sections. Under the row * 4 + col numbering, cells
        /// 4 and 5 are row 1, columns 0 and 1. It does nothing unless both source sections exist.
        /// </summary>
        private void CopySection()
        {
            IniDictionary dic = HevoHelper.ParseIniFile(_filePath, ParseIniFlag.DuplicatedKeysToList);
            // Returns unless both sections are present, so after this check the two copies below
            // always run.
            if (!dic.ContainsKey("MutilPeriod_2") ||
                !dic.ContainsKey("MutilPeriod_3"))
            {
                return;
            }
            if (dic.ContainsKey("MutilPeriod_2"))
            {
                SaveMultiPeriodConfig("MutilPeriod_2", "MutilPeriod_4", dic);
            }
            if (dic.ContainsKey("MutilPeriod_3"))
            {
                SaveMultiPeriodConfig("MutilPeriod_3", "MutilPeriod_5", dic);
            }
        }

        /// <summary>
        /// Copies the ten known keys of one section into another through the Win32 profile API,
        /// then deletes the source section. Keys missing in the source are written as empty values
        /// in the target.
        /// </summary>
        private void SaveMultiPeriodConfig(string sourcePeriod,string targetPeriod, IniDictionary dic)
        {
            // Reads from the parsed dictionary passed in, which is parsed once before the first
            // copy. The later deletes therefore do not affect the values read here.
            string trendSelectIndex = ini_file.GetPrivateProfileString(dic, sourcePeriod, "TrendSelectIndex", "");
            string trendSelectSize = ini_file.GetPrivateProfileString(dic, sourcePeriod, "TrendSelectSize", "");
            string isShowTrend = ini_file.GetPrivateProfileString(dic, sourcePeriod, "IsShowTrend", "");
            string candlePeriod = ini_file.GetPrivateProfileString(dic, sourcePeriod, "CandlePeriod", "");
            string CandleSelectIndex = ini_file.GetPrivateProfileString(dic, sourcePeriod, "CandleSelectIndex", "");
            string CandleSelectSize = ini_file.GetPrivateProfileString(dic, sourcePeriod, "CandleSelectSize", "");
            string trendMainInidcator = ini_file.GetPrivateProfileString(dic, sourcePeriod, "trend_main_indicator_last_visible", "");
            string trendViceIndicator = ini_file.GetPrivateProfileString(dic, sourcePeriod, "trend_vice_indicator_last_visible", "");
            string candleMainInidcator = ini_file.GetPrivateProfileString(dic, sourcePeriod, "candle_main_indicator_last_visible", "");
            string candleViceInidcator = ini_file.GetPrivateProfileString(dic, sourcePeriod, "candle_vice_indicator_last_visible", "");

            WinApi.WritePrivateProfileString(targetPeriod, "TrendSelectIndex", trendSelectIndex, _filePath);
            WinApi.WritePrivateProfileString(targetPeriod, "TrendSelectSize", trendSelectSize, _filePath);
            WinApi.WritePrivateProfileString(targetPeriod, "IsShowTrend", isShowTrend, _filePath);

            WinApi.WritePrivateProfileString(targetPeriod, "CandlePeriod", candlePeriod, _filePath);
            WinApi.WritePrivateProfileString(targetPeriod, "CandleSelectIndex", CandleSelectIndex, _filePath);
            WinApi.WritePrivateProfileString(targetPeriod, "CandleSelectSize", CandleSelectSize, _filePath);


            WinApi.WritePrivateProfileString(targetPeriod, "trend_main_indicator_last_visible", trendMainInidcator, _filePath);
            WinApi.WritePrivateProfileString(targetPeriod, "trend_vice_indicator_last_visible", trendViceIndicator, _filePath);
            WinApi.WritePrivateProfileString(targetPeriod, "candle_main_indicator_last_visible", candleMainInidcator, _filePath); 
            WinApi.WritePrivateProfileString(targetPeriod, "candle_vice_indicator_last_visible", candleViceInidcator, _filePath);

            // With a null key name, WritePrivateProfileString deletes the whole section.
            WinApi.WritePrivateProfileString(sourcePeriod, null, null, _filePath);
        }

        /// <summary>
        /// Syncs the cross line across cells. It finds the first visible chart under the mouse with
        /// its cross line on, then moves every other visible, laid-out chart to the same time, or
        /// hides their cross lines and shadow when the source has no valid time or is outside its
        /// plot.
        /// </summary>
        private void SetShadow()
        {
            Widget crossLineWidget = null;
            // Only a chart that is visible, hovered and showing a cross line can drive the others,
            // and the first such chart in creation order is used.
            foreach (var item in _allWidgetList)
            {
                if(item.IsVisible && item.IsMouseOver && ((IRefactoryChartGroup)item).menu_is_show_cross_line == true)
                {
                    crossLineWidget = item;
                    break;
                }
            }

            // With no driving chart, the other charts keep whatever cross-line state they had.
            if(crossLineWidget == null)
            {
                return;
            }


            // Charts with zero actual size are skipped because they have not been laid out. The
            // hovered chart itself is excluded by its IsMouseOver check.
            foreach (var item in _allWidgetList)
            {
                if(item.IsVisible && item.ActualWidth > 0 && item.ActualHeight > 0 && !(item.IsMouseOver))
                {
                    DateTime dtm = (crossLineWidget as IChartGroupForMultiChart).GetCrossDateTime();
                    // Year 1 is the year of DateTime.MinValue and of default(DateTime), used here
                    // as the sign that the cross line has no date.
                    if(dtm.Year == 1)
                    {
                        (item as IChartGroupForMultiChart).SetShadowEnable(false);
                        (item as IChartGroupForMultiChart).HideCrossLines();
                    }
                    else if((crossLineWidget as IChartGroupForMultiChart).IsOutPlotRange())
                    {
                        (item as IChartGroupForMultiChart).SetShadowEnable(false);
                        (item as IChartGroupForMultiChart).HideCrossLines();
                    }

                    else
                    {
                        // Each target gets the previous time, the current time, the source chart's
                        // period and a trade-day time, and can place the shadow for that interval.
                        DateTime preDtm = (crossLineWidget as IChartGroupForMultiChart).GetPreDateTime(dtm);
                        Period period = ((IRefactoryChartGroup)crossLineWidget).module_period;
                        DateTime TradeDayDtm = dtm;
                        // Only trend charts that implement this interface can convert to a
                        // trade-day time. For other charts the cross time itself is passed.
                        if(crossLineWidget is ITrendChartGroupGettable)
                        {
                            TradeDayDtm = (crossLineWidget as ITrendChartGroupGettable).GetTradeDayDateTime(dtm);
                        }

                        
                        (item as IRefactoryChartGroup).menu_is_show_cross_line = true;
                        (item as IChartGroupForMultiChart).MoveToDate(preDtm, dtm, period, TradeDayDtm, false, true);
                    }
                }

            }
        }

        /// <summary>
        /// Fallback returned by the INI lookup when the selected-indicator key is absent. Because
        /// it can only come from that fallback, any value actually stored for the key, whatever it
        /// is, gets applied.
        /// </summary>
        const string DefaultSectionVal = "DEFAULTSECTIONNULL";
        //选出指定的界面数量后，修改其余界面的visibility
        private void SetRowColVisibility(int rowCount, int colCount)
        {
            // Shows cells 0..rowCount by 0..colCount, where both are zero-based last indices, and
            // queues creation of any visible cell still without charts. Example: rowCount 1 and
            // colCount 2 show cells 0, 1, 2, 4, 5 and 6. Cells hidden later keep their charts and
            // are shown again as they were.
            if(_borderList.Count <= 0)
            {
                return;
            }

            //init
            foreach (var item in _mainGrid.RowDefinitions)
            {
                item.Height = new GridLength(0);
            }

            foreach (var item in _mainGrid.ColumnDefinitions)
            {
                item.Width = new GridLength(0);
            }

            // Every border is collapsed first, so shrinking the layout hides the cells outside the
            // new range.
            foreach (var item in _borderList)
            {
                item.Visibility = Visibility.Collapsed;
            }
            //init

            for(int row = 0; row < rowCount + 1; row++)
            {
                for(int col = 0; col < colCount + 1; col++)
                {
                    _borderList[row * 4 + col].Visibility = Visibility.Visible;
                    _mainGrid.ColumnDefinitions[col].Width = new GridLength(1, GridUnitType.Star);
                }

                _mainGrid.RowDefinitions[row].Height = new GridLength(1, GridUnitType.Star);
            }

            //如果还未Make界面，根据设置做出面板
            IniDictionary file_param_dic = HevoHelper.ParseIniFile(_filePath, ParseIniFlag.DuplicatedKeysToList);

            int colIndex = 0;
            // Walks cell numbers in row-major order. The first row past rowCount ends the walk,
            // and columns past colCount are skipped.
            for (int n = 0; n < 16; n++)
            {
                int index = n;
                int rowIndex = n / 4;
                colIndex = n % 4;
                if(rowIndex > rowCount)
                {
                    break;
                }

                if (colIndex > colCount)
                {
                    continue;
                }
                // Only cells never made are built. Already made cells are not reloaded from the
                // file here.
                if (_candlerList[index] == null)
                {
                    // Creation is deferred to idle priority, one dispatcher item per cell. The
                    // index variable is declared inside the loop, so each closure gets its own
                    // cell number.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action( () => {
                        MakeChartGroup(index);
                        string sections = "MutilPeriod_" + index.ToString();
                        // A cell opens on trend when its section says IsShowTrend True, or when it
                        // is cell 0 and the file has no section for it yet, so a fresh file starts
                        // with trend in the top-left cell.
                        if (ini_file.GetPrivateProfileString(file_param_dic, sections, "IsShowTrend", "") == "True"
                        || (index == 0 && !file_param_dic.ContainsKey("MutilPeriod_0")))
                        {
                            Widget trend = _trendList[index];
                            // Values are read from the dictionary parsed before the loop. Creating
                            // a cell here does not re-read the file.
                            string trendSelectIndex = ini_file.GetPrivateProfileString(file_param_dic, sections, "TrendSelectIndex", DefaultSectionVal);
                            if(!trendSelectIndex.Equals(DefaultSectionVal))
                            {
                                (trend as IChartGroupForMultiChart).SelectIndicatorName = trendSelectIndex.ToString();
                            }

                            string trendSelectSize = ini_file.GetPrivateProfileString(file_param_dic, sections, "TrendSelectSize", "");
                            if (!string.IsNullOrEmpty(trendSelectSize))
                            {
                                (trend as IChartGroupForMultiChart).SelectIndicatorSize = trendSelectSize.ToString();
                            }

                            string trendMainShortCutKeyIndicators = ini_file.GetPrivateProfileString(file_param_dic, sections, "trend_main_indicator_last_visible", "");
                            if(!string.IsNullOrEmpty(trendMainShortCutKeyIndicators))
                            {
                                ((IChartGroupForMultiChart)trend).TrendMainShortCutKeyIndicators = trendMainShortCutKeyIndicators;
                            }

                            string trendViceShortCutKeyIndicators = ini_file.GetPrivateProfileString(file_param_dic, sections, "trend_vice_indicator_last_visible", "");
                            if (!string.IsNullOrEmpty(trendViceShortCutKeyIndicators))
                            {
                                ((IChartGroupForMultiChart)trend).TrendViceShortCutKeyIndicators = trendViceShortCutKeyIndicators;
                            }

                            // Selecting trend raises SelectionChanged, which shows the trend chart
                            // and records this cell in _trendShowIndex.
                            SetComboBoxPeriod(_periodCmbList[index], Periods.trend);
                        }
                        else
                        {
                            // Any other cell restores the candle chart's saved indicator, size and
                            // shortcut indicators, then its period.
                            Widget candle = _candlerList[index];
                            string CandleSelectIndex = ini_file.GetPrivateProfileString(file_param_dic, sections, "CandleSelectIndex", DefaultSectionVal);
                            if (!CandleSelectIndex.Equals(DefaultSectionVal))
                            {
                                (candle as IChartGroupForMultiChart).SelectIndicatorName = CandleSelectIndex.ToString();
                            }

                            // Reuses the same variable for the saved indicator size.
                            CandleSelectIndex = ini_file.GetPrivateProfileString(file_param_dic, sections, "CandleSelectSize", "");
                            if (!string.IsNullOrEmpty(CandleSelectIndex))
                            {
                                (candle as IChartGroupForMultiChart).SelectIndicatorSize = CandleSelectIndex.ToString();
                            }

                            string candleMainShortCutKeyIndicators = ini_file.GetPrivateProfileString(file_param_dic, sections, "candle_main_indicator_last_visible", "");
                            if (!string.IsNullOrEmpty(candleMainShortCutKeyIndicators))
                            {
                                ((IChartGroupForMultiChart)candle).CandleMainShortCutKeyIndicators = candleMainShortCutKeyIndicators;
                            }

                            string candleViceShortCutKeyIndicators = ini_file.GetPrivateProfileString(file_param_dic, sections, "candle_vice_indicator_last_visible", "");
                            if (!string.IsNullOrEmpty(candleViceShortCutKeyIndicators))
                            {
                                ((IChartGroupForMultiChart)candle).CandleViceShortCutKeyIndicators = candleViceShortCutKeyIndicators;
                            }

                            // Without a saved period name the candle keeps the default period that
                            // MakeChartGroup already selected for this cell.
                            string candlePeriod = ini_file.GetPrivateProfileString(file_param_dic, sections, "CandlePeriod", "");
                            if (!string.IsNullOrEmpty(candlePeriod))
                            {
                                foreach (var item in _periodList)
                                {
                                    if (item.name.ToString() == candlePeriod)
                                    {
                                        // A saved second-based period falls back to day when the
                                        // chart's market has no second periods, because such
                                        // periods are missing from the combo.
                                        if (item.IsSecond && !((ISecuritySettable)candle).security.Market.IsHasSecondPeriodChinaFutures())
                                        {
                                            ((IRefactoryChartGroup)candle).module_period = Periods.day;
                                        }
                                        else
                                        {
                                            ((IRefactoryChartGroup)candle).module_period = item;
                                        }
                                        break;
                                    }
                                }
                            }
                            // Selecting the candle's period raises SelectionChanged, which shows
                            // the candle chart and reapplies that period to it.
                            SetComboBoxPeriod(_periodCmbList[index], ((IRefactoryChartGroup)candle).module_period);
                        }
                        
                    }));  

                }
               
            }
        }

        /// <summary>
        /// Turns zero-based last indices into counts and reports the matching layout name as a user
        /// action. Layouts not listed, such as 1×1, send nothing.
        /// </summary>
        private void SendActionAboutMultiPeriod(int rowCount, int colCount)
        {
            // Example: SetColumnRow(2, 3) passes 1 and 2, which become 2 rows by 3 columns here
            // and match the branch that checks rowCount 2 and colCount 3.
            rowCount++;
            colCount++;
            if (rowCount == 1 && colCount == 3)
            {
                SendAction("三图模式", "左右");
            }
            else if (rowCount == 3 && colCount == 1)
            {
                SendAction("三图模式", "上下");
            }
            else if (rowCount == 2 && colCount == 3)
            {
                SendAction("六图模式", "左右");
            }
            else if (rowCount == 3 && colCount == 2)
            {
                SendAction("六图模式", "上下");
            }
            else if (rowCount == 3 && colCount == 3)
            {
                SendAction("九图模式", null);
            }
            else if (rowCount == 4 && colCount == 1)
            {
                SendAction("四图模式", "上下");
            }
            else if (rowCount == 1 && colCount == 4)
            {
                SendAction("四图模式", "左右");
            }
            else if (rowCount == 2 && colCount == 4)
            {
                SendAction("八图模式", "左右");
            }
            else if (rowCount == 4 && colCount == 2)
            {
                SendAction("八图模式", "上下");
            }
            else if (rowCount == 4 && colCount == 3)
            {
                SendAction("十二图模式", "上下");
            }
            else if (rowCount == 3 && colCount == 4)
            {
                SendAction("十二图模式", "左右");
            }
            else if (rowCount == 4 && colCount == 4)
            {
                SendAction("十六图模式", null);
            }
            else if (colCount == 2 && rowCount == 1)
            {
                SendAction("二图模式", "左右");
            }
            else if (colCount == 1 && rowCount == 2)
            {
                SendAction("二图模式", "上下");
            }
            else if (colCount == 2 && rowCount == 2)
            {
                SendAction("四图模式", null);
            }
        }

        /// <summary>
        /// Sends the layout action through the action service with a fixed action id and page, the
        /// multi-period label, and the two values passed in.
        /// </summary>
        private void SendAction(string param1, string param2)
        {
            CbasControl.SendActionAnywhere(25109, PageNames.FavouritesPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.NoBurying,
                null, "多周期图", param1, param2);
        }

        /// <summary>
        /// Public entry for a layout choice, taking one-based row and column counts. It stores the
        /// layout, applies it, reports it and adds the INI to the upload list.
        /// </summary>
        public void SetColumnRow(int rowCount, int colCount)
        {
            // Converts counts to the zero-based last indices used by MutilCount and
            // SetRowColVisibility. Example: 3 rows by 2 columns becomes "2-1".
            rowCount--;
            colCount--;
            // Written before applying, so the choice is kept even though later cells are built at
            // idle priority.
            WinApi.WritePrivateProfileString("Config", "MutilCount", rowCount.ToString() + "-" + colCount.ToString(), _filePath);
            SetRowColVisibility(rowCount, colCount);
            SendActionAboutMultiPeriod(rowCount, colCount);

            //多周期图版面经常丢失的问题
            try
            {
                // Appends a relative INI path to the upload file list. Any exception is ignored,
                // so a failure here does not undo the layout change.
                UsersDirectoryManager.instance.uploadfiles += @"index_setting\MutilPeriod.ini";
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Rebuilds every made combo for the current security while keeping each cell's period. A
        /// second-based period is replaced by trend when the new market has none. SelectionChanged
        /// is muted during Clear and refill and unmuted only for the final selection, so each
        /// cell's visible chart then follows the kept period.
        /// </summary>
        public void ReloadPeriodCmb()
        {
            isLoadPeriodCmb = true;
            // Checked once for the new security. InitComboBoxItem checks the same thing again
            // while refilling.
            bool isHasSecondPeriod = security.Market.IsHasSecondPeriodChinaFutures();
            LoadPeriods();
            foreach (var comboBox in _periodCmbList)
            {
                if (comboBox != null)
                {
                    Period period = Periods.trend;
                    if(comboBox.SelectedItem != null)
                    {
                        Period currentPeriod = (comboBox.SelectedItem as ComboBoxItem).Tag as Period;
                        // Keeps the current period unless it is second-based and the market lacks
                        // second periods, in which case the cell falls back to trend.
                        if (!currentPeriod.IsSecond || (isHasSecondPeriod && currentPeriod.IsSecond))
                        {
                            period = currentPeriod;
                        }
                    }
                    // Clearing drops the selection and raises SelectionChanged with no selected
                    // item, which the flag still being true makes the handler ignore.
                    comboBox.Items.Clear();
                    InitComboBoxItem(comboBox);
                    // The flag is lowered only around this call, so the handler applies the chosen
                    // period to the cell, then it is raised again for the next combo.
                    isLoadPeriodCmb = false;
                    SetComboBoxPeriod(comboBox, period);
                    isLoadPeriodCmb = true;
                }
            }
            // Left false at the end so that later user selections are handled.
            isLoadPeriodCmb = false;
        }

        /// <summary>
        /// Sets DrawlineControlVisibleChanged to true on every made chart that is a refactory chart
        /// group.
        /// </summary>
        public void SetChartGroupDrawlineVisibleChanged()
        {
            foreach(var item in _allWidgetList)
            {
                if(item is IRefactoryChartGroup)
                {
                    ((IRefactoryChartGroup)item).DrawlineControlVisibleChanged = true;
                }
            }
        }

        #endregion

        public override bool isLogicSealMember { get; set; }
        public override void MarketChanged(string market)
        {
        }
        public override void StartDataFeed()
        {
        }
        public override void StopDataFeed()
        {
        }

        /// <summary>
        /// Removes the save-command handler added in the constructor, which the window's command
        /// binding would otherwise still hold.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ConsoleCommand command = ConsoleCommands.MSSaveInSingleWindow;
            CommandBinding commandBinding = command.GetCommandBinding(_ownWindow);
            commandBinding.Executed -= ConsoleEvents_BeforeMakeWindow;
        }
    }
}
