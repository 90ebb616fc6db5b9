/*
 * A grid of row × col cells shows a paged list of contracts, each cell a chart group with a
 * MutilRightWidget docked at its right. The list comes in through AllSecurities, SetLastSecurities
 * or ChangeSelectedCode, and UpdateSecurities gives each cell the contract at its place on the
 * shown page. After each such update, NotifyHostEventHandler tells the host whether earlier and
 * later pages exist. Changing the layout saves it and rebuilds every cell through BuildCells.
 * Period, indicator, zoom and right-module settings are applied to all cells alike, and a clicked
 * cell with a contract is reported through SendProcessMessage.
 */
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.FuturePro.ExpandChartGroup
{
    /// <summary>
    /// 多图个股联动图形区：行×列个图形，每个图形右侧为盘口（MutilRightWidget），按页显示品种
    /// </summary>
    public class MultiStockContentCtl : Widget, IMultiStockChartGroup, IChangeCodeNotify
    {
        private readonly LayoutWindow _ownerWindow;
        private readonly MultiStockConfig _configManage;
        private readonly Grid _grid = new Grid();
        /// <summary>
        /// _charts and _rightWidgets are filled together in BuildCells, so index i of each belongs
        /// to the same cell; UpdateSecurities relies on this.
        /// </summary>
        private readonly List<Widget> _charts = new List<Widget>();
        private readonly List<MutilRightWidget> _rightWidgets = new List<MutilRightWidget>();
        /// <summary>
        /// The whole list across all pages. The setters store the given list itself, so
        /// ChangeSelectedCode writes into the caller's list.
        /// </summary>
        private List<Security> _allSecurities = new List<Security>();
        private int _row;
        private int _col;
        /// <summary>
        /// Zero-based page shown. The first contract on the page is at _pageIndex * CellCount.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// Cell index within the page, from 0 to CellCount - 1.
        /// </summary>
        private int _selectedCell;
        private Period _globalPeriod = Periods.day;
        private bool _showRightModule;
        private double _rightModuleWidth = 200;

        /// <summary>
        /// Raised with a MultiStockNotifyEventArgs when the state of the charts changes: whether
        /// there is a page before and after the one shown.
        /// </summary>
        public event EventHandler NotifyHostEventHandler;

        /// <summary>Raised with the contract of the cell the user chose.</summary>
        public event Action<Security, KeyboardElfResultCastArgs> SendProcessMessage;

        public MultiStockContentCtl(LayoutWindow ownerWindow, MultiStockConfig configManage)
        {
            _ownerWindow = ownerWindow;
            _configManage = configManage;
            // Row and column must be read before BuildCells, because the cell count is their
            // product.
            _configManage.GetLayoutInfo(out _row, out _col);
            Focusable = true;
            Child = _grid;
            BuildCells();
        }

        #region IMultiStockChartGroup
        public List<Security> AllSecurities
        {
            get { return _allSecurities; }
            set
            {
                _allSecurities = value ?? new List<Security>();
                // A new list always starts on its first page.
                _pageIndex = 0;
                UpdateSecurities();
            }
        }

        public Period GlobalPeriod
        {
            get { return _globalPeriod; }
            set
            {
                // A null period is ignored and leaves the charts unchanged.
                if (value == null)
                    return;
                _globalPeriod = value;
                // The trend period puts every chart in the trend family, and any other period puts
                // it in the candle family.
                foreach (var chart in _charts)
                    (chart as IChartFamilySettable).family = value == Periods.trend ? chart_family.trend_family : chart_family.candle_family;
            }
        }

        /// <summary>All cells show one period, so the period of the chosen cell is the page's.</summary>
        public Period CurPeriod
        {
            get { return GlobalPeriod; }
            set { GlobalPeriod = value; }
        }

        public string CandleMainIndicator { get; set; } = string.Empty;
        public string CandleDeputyIndicator { get; set; } = string.Empty;
        public bool ShowRiseFallInfo { get; set; }
        public bool ShowMainIndicatorInfor { get; set; }
        public IndicatorSelectorPopup SelectorPopManage { get; set; }

        public bool ShowRightModule
        {
            get { return _showRightModule; }
            set
            {
                _showRightModule = value;
                foreach (var right in _rightWidgets)
                    right.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public double RightModuleWidth
        {
            get { return _rightModuleWidth; }
            set
            {
                _rightModuleWidth = value;
                foreach (var right in _rightWidgets)
                    right.Width = value;
            }
        }

        public void GoToNextPage()
        {
            // A next page exists only if its first index is within the list. With 4 cells and 9
            // contracts: page 0 goes to 1 (4 < 9), page 1 goes to 2 (8 < 9), and page 2 stays (12
            // is not < 9).
            if ((_pageIndex + 1) * CellCount < _allSecurities.Count)
            {
                _pageIndex++;
                UpdateSecurities();
            }
        }

        public void GoToPreviousPage()
        {
            if (_pageIndex > 0)
            {
                _pageIndex--;
                UpdateSecurities();
            }
        }

        public void SetColumnRow(int row, int col)
        {
            // Clamping to at least 1 keeps CellCount above zero, which the divisions in
            // SetLastSecurities and ChangeSelectedCode need.
            _row = Math.Max(1, row);
            _col = Math.Max(1, col);
            _pageIndex = 0;
            _configManage.SetValue("Layout", JsonParser.Instanse.Serialize(new[] { _row, _col }));
            // The new cells start without contracts; SetColumnRowAsync follows with
            // UpdateSecurities to fill them.
            BuildCells();
        }

        public Task SetColumnRowAsync(int row, int col)
        {
            SetColumnRow(row, col);
            UpdateSecurities();
            return Task.CompletedTask;
        }

        /// <summary>Shows the list on the page that holds the current contract, and chooses its cell.</summary>
        public void SetLastSecurities(List<Security> securities, Security current)
        {
            _allSecurities = securities ?? new List<Security>();
            // A null, bad or absent current contract gives page 0, cell 0. With 6 cells and the
            // contract at index 8, the result is page 1, cell 2.
            var index = Security.IsNullOrBad(current) ? -1 : _allSecurities.IndexOf(current);
            _pageIndex = index < 0 ? 0 : index / CellCount;
            _selectedCell = index < 0 ? 0 : index % CellCount;
            UpdateSecurities();
        }

        public void SetCandleMainIndicator(string indicatorId, bool isSelected)
        {
            // Deselecting clears the remembered indicator, then the id is removed from every
            // chart.
            CandleMainIndicator = isSelected ? indicatorId : string.Empty;
            SetChartIndicator(indicatorId, isSelected);
        }

        public void SetCandleDeputyIndicator(string indicatorId, bool isSelected)
        {
            CandleDeputyIndicator = isSelected ? indicatorId : string.Empty;
            SetChartIndicator(indicatorId, isSelected);
        }

        public void SetTrendIndicator(string indicatorId, bool isSelected)
        {
            SetChartIndicator(indicatorId, isSelected);
        }

        public void SetIndicatorKey(string indicatorKey)
        {
            // This only ever adds the key, never removes it.
            SetChartIndicator(indicatorKey, true);
        }

        /// <summary>Resets the scale of the chart of every cell.</summary>
        public void SetChartReset()
        {
            foreach (var chart in _charts)
                (chart as IChartGroupConfigurable).SetChartReset();
        }

        public void ZoomInChart()
        {
            foreach (var chart in _charts)
                (chart as IChartGroupConfigurable).ZoomInChart();
        }

        public void ZoomOutChart()
        {
            foreach (var chart in _charts)
                (chart as IChartGroupConfigurable).ZoomOutChart();
        }

        /// <summary>Gives each cell the contract of its place on the page shown, and tells the host whether there are pages before and after it.</summary>
        public void UpdateSecurities()
        {
            var start = _pageIndex * CellCount;
            for (int i = 0; i < _charts.Count; i++)
            {
                // Cells past the end of the list get BadSecurity, so a short last page shows empty
                // cells.
                var security = start + i < _allSecurities.Count ? _allSecurities[start + i] : Security.BadSecurity;
                (_charts[i] as ISecuritySettable).security = security;
                _rightWidgets[i].security = security;
            }
            Notify(MultiStockNotifyEventType.SetPageUpIconEnable, _pageIndex > 0);
            // The next-page flag uses the same test as GoToNextPage.
            Notify(MultiStockNotifyEventType.SetPageDownIconEnable, start + CellCount < _allSecurities.Count);
        }

        /// <summary>Shows the contract: on its page when the list holds it, else in the chosen cell.</summary>
        public void ChangeSelectedCode(Security security)
        {
            // A null or bad contract changes nothing and raises no event.
            if (Security.IsNullOrBad(security))
                return;
            var index = _allSecurities.IndexOf(security);
            if (index < 0)
            {
                // A contract not in the list takes the slot of the chosen cell and replaces what
                // was there. Math.Min caps a slot past the end at Count, so the contract is
                // appended instead. With 4 cells, 5 contracts, page 1 and cell 2: the slot is 6,
                // which becomes 5, so the contract is appended and lands in cell 1.
                index = Math.Min(_pageIndex * CellCount + _selectedCell, _allSecurities.Count);
                if (index < _allSecurities.Count)
                    _allSecurities[index] = security;
                else
                    _allSecurities.Add(security);
            }
            // Page and cell are recomputed from the final index, so the shown page moves to the
            // contract.
            _pageIndex = index / CellCount;
            _selectedCell = index % CellCount;
            UpdateSecurities();
            // This is raised whether the contract was found or newly placed.
            SendProcessMessage?.Invoke(security, null);
        }
        #endregion

        /// <summary>Gives the focus to the chart of the chosen cell.</summary>
        public void SetChartFocus()
        {
            // Guards the index in case the chosen cell lies outside the current cells.
            if (_selectedCell < _charts.Count)
            {
                _charts[_selectedCell].Focusable = true;
                _charts[_selectedCell].Focus();
            }
        }

        public override void Dispose()
        {
            foreach (var chart in _charts)
                chart.Dispose();
            foreach (var right in _rightWidgets)
                right.Dispose();
        }

        private int CellCount
        {
            get { return _row * _col; }
        }

        /// <summary>Makes a cell a place: a chart with the right module beside it.</summary>
        private void BuildCells()
        {
            // The old charts are disposed before the lists and grid are emptied; every cell is
            // then rebuilt from scratch.
            foreach (var chart in _charts)
                chart.Dispose();
            _charts.Clear();
            _rightWidgets.Clear();
            _grid.Children.Clear();
            _grid.RowDefinitions.Clear();
            _grid.ColumnDefinitions.Clear();
            for (int r = 0; r < _row; r++)
                _grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            for (int c = 0; c < _col; c++)
                _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Cells are placed row by row: row i / _col and column i % _col. In a 2 × 3 grid, cell
            // 4 is at row 1, column 1.
            for (int i = 0; i < CellCount; i++)
            {
                var chart = ModuleHost.CreateWidget(WidgetKeys.ChartGroup);
                chart.CastGroup = WidgetGroups.Standalone;
                (chart as IChartFamilySettable).family = _globalPeriod == Periods.trend ? chart_family.trend_family : chart_family.candle_family;
                var right = new MutilRightWidget
                {
                    Width = _rightModuleWidth,
                    Visibility = _showRightModule ? Visibility.Visible : Visibility.Collapsed,
                };
                var cell = new DockPanel { LastChildFill = true };
                // The right module is added first and docked right; with LastChildFill, the chart
                // added last fills the rest of the cell.
                DockPanel.SetDock(right, Dock.Right);
                cell.Children.Add(right);
                cell.Children.Add(chart);
                // A per-iteration copy is needed because the for variable is shared by all
                // iterations, and every handler would otherwise see the final value.
                var cellIndex = i;
                // The preview event records the choice before the chart itself handles the click.
                cell.PreviewMouseLeftButtonDown += (sender, e) => OnCellChosen(cellIndex);
                Grid.SetRow(cell, i / _col);
                Grid.SetColumn(cell, i % _col);
                _grid.Children.Add(cell);
                _charts.Add(chart);
                _rightWidgets.Add(right);
            }
            // Keeps the chosen cell within the new count. A chosen cell 7 in a 3 × 3 grid becomes
            // 1 in a 1 × 2 grid.
            _selectedCell = Math.Min(_selectedCell, CellCount - 1);
        }

        private void OnCellChosen(int cellIndex)
        {
            // An empty cell still becomes the chosen cell, but no event is raised for it.
            _selectedCell = cellIndex;
            var security = (_charts[cellIndex] as ISecuritySettable).security;
            if (!Security.IsNullOrBad(security))
                SendProcessMessage?.Invoke(security, null);
        }

        private void SetChartIndicator(string indicatorId, bool isSelected)
        {
            // An empty or null id does nothing.
            if (string.IsNullOrEmpty(indicatorId))
                return;
            foreach (var chart in _charts)
            {
                // Each chart's key collection is changed in place.
                var keys = (chart as i_indictorKeys_settable).indicatorKeys;
                if (isSelected)
                    keys.Add(indicatorId);
                else
                    keys.Remove(indicatorId);
            }
        }

        private void Notify(MultiStockNotifyEventType type, object message)
        {
            NotifyHostEventHandler?.Invoke(this, new MultiStockNotifyEventArgs { NotifyEventType = type, EventMessage = message });
        }
    }

    /// <summary>
    /// 多图个股联动图形的指标编号
    /// </summary>
    public static class IndicatorIds
    {
        /// <summary>
        /// Each constant's value is its own name.
        /// </summary>
        public const string CandleMaIndicatorId = "CandleMaIndicatorId";
        public const string CandleVolumeIndicatorId = "CandleVolumeIndicatorId";
        public const string TrendVolumeIndicatorId = "TrendVolumeIndicatorId";
        public const string TrendAverageIndicatorId = "TrendAverageIndicatorId";
    }
}
