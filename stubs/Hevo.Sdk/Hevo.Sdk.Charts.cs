// Stand-in for the platform SDK (namespaces Hevo.Sdk, Hevo.Sdk.ModuleModel): the layouter that
// divides a page's space (a plain WPF Grid with a GridSplitter), the chart bars' commands,
// periods and settings, the window's chart settings, notices and small helpers, and the chart
// engine's interfaces. The chart engine itself (candles, trend lines, indicators) is the
// platform's and is not rebuilt: its stand-in chart groups hold their settings, periods and
// securities and draw nothing. Only the members the module calls.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drawing.Abstraction.Interface;
using Flight.Base;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Ths.Sdk;

namespace Hevo.Sdk
{
    /// <summary>
    /// A cell of a page's layout. Divided, it holds two child cells (left and right for
    /// Dock.Left/Right, top and bottom for Dock.Top/Bottom) in the grid's first and third
    /// column or row, with a splitter between them in the second; else it holds one content.
    /// </summary>
    public partial class FuturesLayout : Grid
    {
        private bool _isDragEnabled = true;

        public FuturesLayout ChildCell_0 { get; private set; }

        public FuturesLayout ChildCell_1 { get; private set; }

        /// <summary>The splitter between the two child cells; null until the cell is divided.</summary>
        public GridSplitter Splitter { get; private set; }

        /// <summary>Whether the splitter can be dragged.</summary>
        public bool IsDragEnabled
        {
            get => _isDragEnabled;
            set
            {
                _isDragEnabled = value;
                if (Splitter != null)
                    Splitter.IsEnabled = value;
            }
        }

        /// <summary>Divides the cell in two: the first child gets length0, the second length1.</summary>
        public List<FuturesLayout> DivideToChilds(Dock dock, GridLength length0, GridLength length1)
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();
            ChildCell_0 = new FuturesLayout();
            ChildCell_1 = new FuturesLayout();
            Splitter = new GridSplitter
            {
                IsEnabled = _isDragEnabled,
                Background = Brushes.Transparent,
                ResizeBehavior = GridResizeBehavior.PreviousAndNext,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };
            bool columns = dock == Dock.Left || dock == Dock.Right;
            if (columns)
            {
                Splitter.Width = 1;
                ColumnDefinitions.Add(new ColumnDefinition { Width = length0 });
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                ColumnDefinitions.Add(new ColumnDefinition { Width = length1 });
            }
            else
            {
                Splitter.Height = 1;
                RowDefinitions.Add(new RowDefinition { Height = length0 });
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                RowDefinitions.Add(new RowDefinition { Height = length1 });
            }
            var cells = new List<UIElement> { ChildCell_0, Splitter, ChildCell_1 };
            for (int i = 0; i < cells.Count; i++)
            {
                if (columns)
                    SetColumn(cells[i], i);
                else
                    SetRow(cells[i], i);
                Children.Add(cells[i]);
            }
            return new List<FuturesLayout> { ChildCell_0, ChildCell_1 };
        }

        /// <summary>Divides the cell in two equal halves.</summary>
        public List<FuturesLayout> DivideToChildsAverage(Dock dock) =>
            DivideToChilds(dock, new GridLength(1, GridUnitType.Star), new GridLength(1, GridUnitType.Star));

        /// <summary>Makes the element the cell's only content.</summary>
        public void SetContent(UIElement content)
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();
            ChildCell_0 = ChildCell_1 = null;
            Splitter = null;
            if (content != null)
                Children.Add(content);
        }
    }

    /// <summary>The entries of a chart's context menu.</summary>
    public enum MenuItemType
    {
        AverageMenuItems,
        CandleForeCastMenu,
        ChartSetting,
        ChartStyleList,
        ClearDrawings,
        ClearIndicator,
        DrawerSetting,
        FastBackward,
        FastForward,
        ForeCastMenu,
        IndicatorMenuItem,
        IndicatorSetting,
        MyIndicatorMenu,
        PeriodSetting,
        RehabilitationIndicatorMenu,
        RehabilitationSetting,
        Separator,
        ShowAverageLine,
        ShowCostLine,
        ShowCrossLine,
        ShowGapMenu,
        ShowLastPriceLine,
        ShowMaxMin,
        ShowPreCloseLine,
        ShowTradeMarks,
        VisibleClockSetting,
        YGridValueLight,
    }

    /// <summary>What a tab of the chart bar shows.</summary>
    public enum QuotationBarCommand
    {
        Trend,
        Candle,
        Tick,
        F10,
        MultipItem,
        CandlePack,
        DayCommand,
        Index,
        TimeCommand,
        UpdateChart,
    }

    /// <summary>The kinds of chart groups.</summary>
    public enum ChartFamily
    {
        Trend,
        Candle,
        Tick,
        Custom,
        KLineGroup,
        Main,
        TrendGroup,
    }

    /// <summary>How a quote value is written.</summary>
    public enum FieldValueFormat
    {
        Full,
        Decimal2,
        Decimal2Percent,
        Decimal3,
        Escape,
        FormatDouble,
        FormatDouble2,
        FormatInt32,
        FormatPercent,
        Full_2,
        LastValueFormat,
        Number2,
        PCT_0xx,
        PERCENT_2,
        POINT_TO_POINT,
        PostfixZero2PostfixNEmptyF2,
        Precision2,
        REAL_3,
        RiseFallAmountPercentagePostfix,
        RisePercentageFutures,
        Rise_Rate,
        STRING_0,
        StockPriceArrowFluctuation,
        StockRisePercentage2,
        StockTransAmount,
        THOUSAND_0,
        THOUSAND_2,
        Thousands,
        ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2,
        ThousandsPrecision4,
        Thousands_PostfixZero2PostfixNEmptyF2,
    }

    /// <summary>How a quote value is coloured.</summary>
    public enum FieldValueColor
    {
        Default,
        C1,
        FRACTIONAL_C11,
        FRACTIONAL_C3,
        FRACTIONAL_C4,
        FRACTIONAL_C9,
        Falling,
        HighLightFieldColor1,
        HighLightFieldColor2,
        HighLightFieldColor4,
        HighLightFieldColor5,
        INTEGER_PART,
        LabelColor_C2,
        LastValue,
        LastValueBackground,
        Normal,
        OtherFieldColor,
        RaiseAndFallColorAndSurfixPercentSign,
        Rise,
        RisingOrFalling,
        StockPriceColor,
        StockRiseColor,
        StockStateColor,
        StockTransColor,
        countervailing,
    }

    /// <summary>How an ini file is read.</summary>
    public enum ParseIniFlag
    {
        DuplicatedKeysToList,
    }

    /// <summary>Whether a market is trading.</summary>
    public enum MarketStatus
    {
        Open,
        Halt,
        Closed,
    }

    /// <summary>The look of a chart-bar tab.</summary>
    public enum TagType
    {
        ButtonTag,
    }

    /// <summary>The buttons of a notice box.</summary>
    public enum NotifyType
    {
        Normal,
        Ok,
        OkCancel,
        OnlyOkButton,
    }

    /// <summary>Where a draw-line bar sits.</summary>
    public enum DrawLineControlOwnerType
    {
        Quote,
        Diy,
        FutureTradeWindow,
        SerialChartPage,
    }

    /// <summary>Where a chosen security came from.</summary>
    public enum where_from_type
    {
        DEFAULT,
        HEADER,
        MW,
        XKEY,
        from_quailtity_plate,
        from_quick_index,
        from_realtime_mini,
        from_self_select,
        from_widget_id,
        trade_page,
    }

    /// <summary>The keys of the indicator packs.</summary>
    public partial class indictorskeys
    {
        public const string Candle9ZhuanPack = nameof(Candle9ZhuanPack);
        public const string CandleAsiPack = nameof(CandleAsiPack);
        public const string CandleBbiPack = nameof(CandleBbiPack);
        public const string CandleBiasPack = nameof(CandleBiasPack);
        public const string CandleBollPack = nameof(CandleBollPack);
        public const string CandleCFQSet = nameof(CandleCFQSet);
        public const string CandleCciPack = nameof(CandleCciPack);
        public const string CandleDkxPack = nameof(CandleDkxPack);
        public const string CandleDmiPack = nameof(CandleDmiPack);
        public const string CandleEnePack = nameof(CandleEnePack);
        public const string CandleExpmaPack = nameof(CandleExpmaPack);
        public const string CandleKdjPack = nameof(CandleKdjPack);
        public const string CandleMaPack = nameof(CandleMaPack);
        public const string CandleMacdPack = nameof(CandleMacdPack);
        public const string CandlePack = nameof(CandlePack);
        public const string CandleRsiPack = nameof(CandleRsiPack);
        public const string CandleVrPack = nameof(CandleVrPack);
        public const string CandleWrPack = nameof(CandleWrPack);
        public const string KdjPack = nameof(KdjPack);
        public const string MacdPack = nameof(MacdPack);
        public const string RsiPack = nameof(RsiPack);
        public const string TrendAndMaPack = nameof(TrendAndMaPack);
        public const string VolumePack = nameof(VolumePack);
        public const string candle_amount_pack = nameof(candle_amount_pack);
        public const string candle_volume_pack = nameof(candle_volume_pack);
    }

    /// <summary>The window commands of the console, one routed command each.</summary>
    public partial class ConsoleCommands
    {
        public static readonly ConsoleCommand F10_url_change_cast = new ConsoleCommand(nameof(F10_url_change_cast));
        public static readonly ConsoleCommand MSSaveInSingleWindow = new ConsoleCommand(nameof(MSSaveInSingleWindow));
        public static readonly ConsoleCommand SetChartGroupFocus = new ConsoleCommand(nameof(SetChartGroupFocus));
        public static readonly ConsoleCommand active_sub_page_tabitem = new ConsoleCommand(nameof(active_sub_page_tabitem));
        public static readonly ConsoleCommand create_page_command = new ConsoleCommand(nameof(create_page_command));
        public static readonly ConsoleCommand esc_return_command = new ConsoleCommand(nameof(esc_return_command));
        public static readonly ConsoleCommand get_security_args_command = new ConsoleCommand(nameof(get_security_args_command));
        public static readonly ConsoleCommand goto_summary_rank_page = new ConsoleCommand(nameof(goto_summary_rank_page));
        public static readonly ConsoleCommand keyboard_elf_result_cast = new ConsoleCommand(nameof(keyboard_elf_result_cast));
        public static readonly ConsoleCommand primary_tab_active_command = new ConsoleCommand(nameof(primary_tab_active_command));
        public static readonly ConsoleCommand quotation_active_sub_page_tabitem = new ConsoleCommand(nameof(quotation_active_sub_page_tabitem));
    }

    /// <summary>A tab of the chart bar: its text, what it shows and its period.</summary>
    public partial class QuotationBarCommandInfo
    {
        public QuotationBarCommandInfo(string name, QuotationBarCommand command, Period period)
        {
            this.name = name;
            this.command = command;
            this.period = period;
        }

        public string name { get; set; }
        public QuotationBarCommand command { get; set; }
        public Period period { get; set; }
    }

    /// <summary>
    /// A command of the console: a routed command whose handlers each window binds. Executing it
    /// for a window raises the Executed event of that window's binding.
    /// </summary>
    public partial class ConsoleCommand
    {
        public ConsoleCommand(string name) => Command = new RoutedCommand(name, typeof(ConsoleCommand));

        public RoutedCommand Command { get; }

        /// <summary>The window's binding of this command, made and added to the window on first use.</summary>
        public CommandBinding GetCommandBinding(LayoutWindow window)
        {
            var binding = window.CommandBindings.OfType<CommandBinding>().FirstOrDefault(b => b.Command == Command);
            if (binding == null)
            {
                binding = new CommandBinding(Command);
                window.CommandBindings.Add(binding);
            }
            return binding;
        }

        public void ExecuteCommand(object parameter, LayoutWindow window)
        {
            if (window != null)
                Command.Execute(parameter, window);
        }
    }

    /// <summary>The arguments of a sub-page command: the key of the tab to show and the page it is for.</summary>
    public partial class sub_page_path_args
    {
        public sub_page_path_args(string primary_key, string secondary_key, string target_type)
        {
            this.primary_key = primary_key;
            this.secondary_key = secondary_key;
            this.target_type = target_type;
        }

        public string primary_key { get; set; }
        public string secondary_key { get; set; }
        public string target_type { get; set; }
    }

    /// <summary>The check boxes of the "more periods" list, shared by the chart bars.</summary>
    public partial class MultiPageSettingInstance
    {
        public static MultiPageSettingInstance instance { get; } = new MultiPageSettingInstance();

        public List<CheckBox> list_check_box { get; } = new List<CheckBox>();
    }

    /// <summary>The chart tab last chosen in each window, by window id.</summary>
    public partial class QuotationInstance
    {
        public static QuotationInstance instance { get; } = new QuotationInstance();

        private readonly Dictionary<string, object> _selected = new Dictionary<string, object>();

        public void SetSelectedCommand(string windowId, object commandInfo)
        {
            lock (_selected)
                _selected[windowId ?? string.Empty] = commandInfo;
        }

        public QuotationBarCommandInfo GetSelectCommand(string windowId)
        {
            lock (_selected)
                return _selected.TryGetValue(windowId ?? string.Empty, out var commandInfo) ? commandInfo as QuotationBarCommandInfo : null;
        }
    }

    /// <summary>The default candle indicator packs of each page, by page name; the stand-in holds none until set.</summary>
    public partial class system_variable_instance
    {
        public static system_variable_instance instance { get; } = new system_variable_instance();

        public Dictionary<string, HashSet<string>> PageNameToCandleIndicatorsDic { get; } = new Dictionary<string, HashSet<string>>();
    }

    public partial class ChartHelpers
    {
        /// <summary>The height of a chart's title bar.</summary>
        public const double TitleBarHeight = 20;

        public static FormattedText GetFormattedText(string text, Brush brush, double fontSize) =>
            Helpers.MakeFormattedText(text, brush, fontSize);
    }

    public static partial class Helpers
    {
        /// <summary>The text in the system's font at the given size; a null brush draws black.</summary>
        public static FormattedText MakeFormattedText(string text, Brush brush, double fontSize) =>
            new FormattedText(text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                fontSize, brush ?? Brushes.Black, 1.0);

        /// <summary>The chart periods, without or with the trend period and the tick period.</summary>
        public static List<Period> GetAllPeiods(bool includeTrend, bool includeTick) =>
            Periods.All.Where(p => (includeTrend || p != Periods.trend) && (includeTick || p != Periods.tick) && p != Periods.candle_financial).ToList();

        /// <summary>
        /// The periods the user chose to show, saved under "periods/show_period" as "id|name," entries;
        /// every period while nothing is saved.
        /// </summary>
        public static List<Period> GetShowPeriods(bool includeTrend)
        {
            var all = GetAllPeiods(includeTrend, true);
            var saved = personal_center.instance.GetValue("periods/show_period");
            var ids = saved.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(e => int.TryParse(e.Split('|')[0], out var id) ? id : 0).ToHashSet();
            return ids.Count == 0 ? all : all.Where(p => ids.Contains(p.Id())).ToList();
        }

        /// <summary>The periods in order of id.</summary>
        public static List<Period> SortListPeriod(List<Period> periods) => periods.OrderBy(p => p.GetRealId()).ToList();
    }

    /// <summary>The sections of an ini file: section name to its key=value pairs.</summary>
    public partial class IniDictionary : Dictionary<string, Dictionary<string, string>>
    {
    }

    public static partial class HevoHelper
    {
        /// <summary>Reads the ini file at the path; a missing file gives no sections.</summary>
        public static IniDictionary ParseIniFile(string path, ParseIniFlag flag)
        {
            var result = new IniDictionary();
            if (File.Exists(path))
                foreach (var section in ParseIniStringWithoutStream(File.ReadAllText(path)))
                    result[section.Key] = section.Value;
            return result;
        }
    }

    public partial class ini_file
    {
        /// <summary>The value of the key in the section, or the default when either is missing.</summary>
        public static string GetPrivateProfileString(IniDictionary ini, string section, string key, string defaultValue) =>
            ini != null && ini.TryGetValue(section, out var keys) && keys.TryGetValue(key, out var value) ? value : defaultValue;
    }

    /// <summary>How a row of the multi-period layout is chosen: its last row and column.</summary>
    public partial class layoutInfo
    {
        public layoutInfo(int row, int col)
        {
            this.row = row;
            this.col = col;
        }

        public int row { get; set; }
        public int col { get; set; }
    }

    /// <summary>
    /// Chooses a layout of up to max rows and columns: a grid of buttons, one per row and column.
    /// A click sets <see cref="layout"/> to that button's row and column and raises layoutchanged.
    /// </summary>
    public partial class layoutSelector : UniformGrid
    {
        public layoutSelector(bool showTitle, int max)
        {
            Rows = Columns = max;
            for (int row = 1; row <= max; row++)
            {
                for (int col = 1; col <= max; col++)
                {
                    var info = new layoutInfo(row, col);
                    var button = new Button { Content = $"{row}x{col}", Tag = info };
                    button.Click += (sender, e) =>
                    {
                        layout = info;
                        layoutchanged?.Invoke(this, EventArgs.Empty);
                    };
                    Children.Add(button);
                }
            }
        }

        public layoutInfo layout { get; set; }

        public event EventHandler layoutchanged;
    }

    /// <summary>A button with a title and a drop-down arrow beside it.</summary>
    public partial class Split_Button : DockPanel
    {
        public Split_Button(string text, string iconKey)
        {
            title = new TextBlock { Text = text, VerticalAlignment = VerticalAlignment.Center };
            DropDownButton = new Button { Content = new HevoIcon(iconKey), Padding = new Thickness(2, 0, 2, 0) };
            this.AddChild(title, Dock.Left);
            this.AddChild(DropDownButton, Dock.Right);
        }

        public TextBlock title { get; }
        public Button DropDownButton { get; }
        public bool is_selected { get; set; }
    }

    public partial class ThickNessHelper
    {
        public static readonly Thickness zero = new Thickness(0);
    }

    public partial class controls_helper
    {
        /// <summary>Gives the grid the number of equal columns and rows.</summary>
        public static void set_grid_column_row(Grid grid, int columns, int rows)
        {
            grid.ColumnDefinitions.Clear();
            grid.RowDefinitions.Clear();
            for (int i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            for (int i = 0; i < rows; i++)
                grid.RowDefinitions.Add(new RowDefinition());
        }
    }

    /// <summary>The screen under the mouse, in device pixels.</summary>
    public partial class ScreenHelper
    {
        public static System.Drawing.Point GetDpiAdaptiveMousePoint() => System.Windows.Forms.Cursor.Position;

        public static System.Drawing.Rectangle GetDpiAdaptiveWorkingAreaFromPoint(System.Drawing.Point point) =>
            System.Windows.Forms.Screen.FromPoint(point).WorkingArea;
    }

    /// <summary>
    /// A notice: an image, a title, a message and two buttons. In the window that
    /// <see cref="MakeNotifyWindow"/> makes, the left button answers yes and the right one no.
    /// </summary>
    public partial class NotifyBox : UserControl
    {
        public NotifyBox()
        {
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(LeftButton);
            buttons.Children.Add(RightButton);
            var panel = new DockPanel();
            panel.AddChild(MessageTitle, Dock.Top);
            panel.AddChild(buttons, Dock.Bottom);
            panel.AddChild(ImageLabel, Dock.Left);
            panel.Children.Add(MessageContent);
            Content = panel;
        }

        public NotifyType Mode { get; set; }
        public Label ImageLabel { get; } = new Label();
        public TextBlock MessageTitle { get; } = new TextBlock();
        public TextBlock MessageContent { get; } = new TextBlock { TextWrapping = TextWrapping.Wrap };
        public Button LeftButton { get; } = new Button { Content = "确定" };
        public Button RightButton { get; } = new Button { Content = "取消" };

        /// <summary>A window of the given size holding the box; its dialog result is the answer.</summary>
        public HevoWindow MakeNotifyWindow(NotifyBox box, double width, double height, WindowStartupLocation location, Window owner, string title)
        {
            var window = new HevoWindow(false, false) { Width = width, Height = height, WindowStartupLocation = location, Content = box };
            if (owner != null && owner.IsLoaded)
                window.Owner = owner;
            window.SetTitleContent(title);
            box.LeftButton.Click += (sender, e) => window.DialogResult = true;
            box.RightButton.Click += (sender, e) => window.DialogResult = false;
            return window;
        }
    }

    public static partial class MarketTypeExtension
    {
        /// <summary>The futures of the mainland, where ticks are shown.</summary>
        public static bool IsChinaFutures(this Market market) => market.IsHomeFutures();

        /// <summary>The commodity futures of the mainland, which have second periods.</summary>
        public static bool IsHasSecondPeriodChinaFutures(this Market market) =>
            market.IsOneOf(Markets.ShangHaiFutures, Markets.DaLianFutures, Markets.ZhengZhouFutures, Markets.GuangZhouFutures);
    }

    /// <summary>Writes quote values as text.</summary>
    public partial class FieldTextConverter
    {
        /// <summary>The field's value in the data as text; "--" when the value is missing or bad.</summary>
        public static string Convert(Security security, Field field, Dictionary<Field, object> data, FieldValueFormat format = FieldValueFormat.Full) =>
            data != null && data.TryGetValue(field, out var value) ? value.ValueAsString() : "--";
    }

    /// <summary>Colours quote values.</summary>
    public partial class FieldColorKeyCoverter
    {
        /// <summary>The brush key of the field's value: rise above zero, fall below it, else unchanged.</summary>
        public static string Convert(Security security, Field field, Dictionary<Field, object> data, FieldValueColor color)
        {
            double value = data != null && data.TryGetValue(field, out var v) ? v.ValueAsDouble() : double.NaN;
            return value > 0 ? BrushKeys.DataRise : value < 0 ? BrushKeys.DataFall : BrushKeys.DataUnchanged;
        }
    }

    /// <summary>
    /// The security-profile (F10) page. It is a web page of the platform, not rebuilt: the
    /// stand-in holds its security and the link asked for, and shows nothing.
    /// </summary>
    public partial class F10WebPage : UserControl
    {
        public Security security { get; set; }
        public string NavigateUrl { get; set; }
    }

    /// <summary>The platform's custom-period editor; the stand-in holds no editor of its own and shows nothing.</summary>
    public partial class CustomPeriodSetCtrol : UserControl
    {
    }

    /// <summary>The site cookie; the stand-in is signed in to no site, so it holds none.</summary>
    public partial class CookieManager
    {
        public static string GetOfficialSiteCookie() => string.Empty;

        public static Task<string> ForceGetCookie() => Task.FromResult(string.Empty);
    }

    /// <summary>A short tip shown over a window for some seconds.</summary>
    public partial class TippBox
    {
        public static void Show(string title, string text, Window window, PlacementMode placement, double verticalOffset, double horizontalOffset, int seconds)
        {
            var popup = new Popup
            {
                Child = new Border { Background = SystemColors.InfoBrush, Padding = new Thickness(8), Child = new TextBlock { Text = text } },
                PlacementTarget = window,
                Placement = placement,
                VerticalOffset = verticalOffset,
                HorizontalOffset = horizontalOffset,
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

    /// <summary>The blocks a security belongs to; the stand-in holds no block data.</summary>
    public partial class SecurityToBlock
    {
        public static SecurityToBlock instance { get; } = new SecurityToBlock();

        public bool IsREITs(Security security) => false;
    }

    public partial class SecurityExtension
    {
        /// <summary>Whether the security is an over-the-counter fund; none of the markets the stand-in knows holds one.</summary>
        public static bool IsOtcFund(Security security) => false;
    }

    public partial class DrawlineSDKHelper
    {
        /// <summary>Called when the theme's colours change, for the draw-line tools to redraw.</summary>
        public static Action NewThemeColorChangedEvent;
    }

    /// <summary>
    /// The community's post window, a web page of the platform. It is not rebuilt: the stand-in
    /// opens nothing.
    /// </summary>
    public partial class DrawLineShareHelper
    {
        public static void ShowDrawLineShareCommunityPostWindow(bool isScreenShot, string title, string url) { }
    }

    /// <summary>The server's time; with no server, the local clock.</summary>
    public partial class DateTimeService
    {
        public static DateTime ServerTime => DateTime.Now;
    }

    public static partial class FutureHelper
    {
        /// <summary>The name under which a page keeps the settings of a security: its market's id.</summary>
        public static string GetPageNameBySecurity(Security security) => security?.Market?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// The shared chart settings window of the platform. It is not rebuilt: the stand-in is an
    /// empty window.
    /// </summary>
    public partial class ChartConfigWindow : HevoWindow
    {
        private static ChartConfigWindow _instance;

        public static ChartConfigWindow GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ChartConfigWindow();
                _instance.Closed += (sender, e) => _instance = null;
            }
            return _instance;
        }

        public bool Visible => IsVisible;

        public void ShowDialogWithLayer() => ShowDialog();
    }

    public static partial class ChartConfigManager
    {
        public static ChartShowConfig ChartShowConfig { get; } = new ChartShowConfig();
    }

    /// <summary>A menu item of a DIY page's widget menu that runs its action when clicked.</summary>
    public partial class DiyMenuItem : MenuItem
    {
        public DiyMenuItem(string iconKey, bool isCheckable, Action action)
        {
            IsCheckable = isCheckable;
            Click += (sender, e) => action?.Invoke();
        }
    }

    /// <summary>The quote-page settings of a window, in memory.</summary>
    public partial class QuotationPageConfigManager
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string GetValue(string key, string defaultValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public void SetValue(string key, string value)
        {
            lock (_values)
                _values[key] = value;
        }
    }

    /// <summary>
    /// The indicator settings of a window's charts, by page and setting name. The stand-in holds
    /// no saved settings, so each page starts with none.
    /// </summary>
    public partial class ChartDeputyConfig
    {
        public Dictionary<string, double> GetDeputyProportionConfig(string pageName, string configName) => new Dictionary<string, double>();

        public List<string> GetCandleMainIndicatorOrderConfig(string pageName, string configName) => new List<string>();

        public Dictionary<string, string> GetCandleMainIndicatorOrderConfigDic(string pageName, string configName) => new Dictionary<string, string>();

        public string GetDeputyConfig(string pageName, string configName) => string.Empty;

        /// <summary>Reads "key:share,key:share" into shares by key; entries that do not parse are left out.</summary>
        public Dictionary<string, double> GetDicConfig(string config)
        {
            var result = new Dictionary<string, double>();
            foreach (var entry in (config ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(':');
                if (parts.Length == 2 && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var share))
                    result[parts[0]] = share;
            }
            return result;
        }
    }

    /// <summary>Where a window keeps its multi-period layouts: a folder named after the window.</summary>
    public partial class MutilPeriodConfig
    {
        private readonly LayoutWindow _window;

        public MutilPeriodConfig(LayoutWindow window) => _window = window;

        public string ConfigDirectoryName => _window.ID ?? string.Empty;
    }

    public partial class LayoutWindow
    {
        private MutilPeriodConfig _mutilPeriodConfig;

        public QuotationPageConfigManager QuotationPageConfig { get; } = new QuotationPageConfigManager();
        public ChartDeputyConfig ChartDeputyConfigInstance { get; } = new ChartDeputyConfig();
        public MutilPeriodConfig MutilPeriodConfigInstance => _mutilPeriodConfig ??= new MutilPeriodConfig(this);

        /// <summary>The product's widget that fills the window.</summary>
        public ProductWidget MainWidget { get; set; }
    }

    /// <summary>
    /// The base of a product's main widget: it holds the product's pages, finds a page by name
    /// and keeps the pages shown, the last on top.
    /// </summary>
    public partial class ProductWidget : Widget
    {
        public List<FrameworkElement> page_stack { get; } = new List<FrameworkElement>();

        /// <summary>The page of the name; the base knows no page.</summary>
        public virtual FrameworkElement FindWidgetLayoutByName(string name) => null;

        /// <summary>Puts the page of the name on top of the page stack and shows it.</summary>
        public void GotoPage(string name, object args = null)
        {
            var page = FindWidgetLayoutByName(name);
            if (page == null)
                return;
            page_stack.Remove(page);
            page_stack.Add(page);
            if (LayoutTab.Items.Contains(page))
                LayoutTab.SelectedItem = page;
        }
    }

    public static partial class LayoutWindowManager
    {
        /// <summary>The window under the mouse, else the primary window.</summary>
        public static LayoutWindow GetWindowWithInCursor() => AllWindows.FirstOrDefault(w => w.IsMouseOver) ?? PrimaryWindow;
    }

    /// <summary>A function of a chart (a menu entry, a period switch ...) that the chart engine runs.</summary>
    public partial interface IChartFunction
    {
    }

    /// <summary>A chart that functions can be registered on.</summary>
    public partial interface IChartRegisterable
    {
    }

    /// <summary>The settings of a chart group of the chart engine.</summary>
    public partial interface IRefactoryChartGroup
    {
        ChartGroupBusType ChartGroupType { get; set; }
        Period module_period { get; set; }
        string IndicatorGroupName { get; set; }
        HashSet<string> AllIndicatorKeys { get; set; }
        HashSet<string> ShowIndicatorKeys { get; set; }
        Dictionary<string, double> DicProportionRecord { get; set; }
        Dictionary<string, string> CandleMainIndicatorVisibleDic { get; set; }
        List<string> TrendMainShortCutKeyIndicatorList { get; set; }
        List<string> TrendViceShortCutKeyIndicatorList { get; set; }
        List<string> CandleMainShortCutKeyIndicatorList { get; set; }
        List<string> CandleViceShortCutKeyIndicatorList { get; set; }
        Grid ParentGrid { get; set; }
        bool is_have_cross_line { get; set; }
        bool menu_is_show_cross_line { get; set; }
        bool IsLoadIndicatorsBySecurity { get; set; }
        bool DrawlineControlVisibleChanged { get; set; }
        bool CanShowWaterMark { get; set; }
        bool IsShowMainChartBtn { get; set; }
        bool IsShowIndicatorPanel { get; set; }
        bool IsShowIndicatorManage { get; set; }
        bool IsDoubleClickToMainChartGroup { get; set; }
        bool IsTitleIndicatorSettingEnable { get; set; }
        bool IsIndicatorCloseIconEnable { get; set; }

        void InitializeLayout();
        void RegisterFunction(IChartFunction function);
        bool IsOutOfMainChartRange(Point point);
    }

    /// <summary>What a chart group tells the multi-chart pages: its indicators and its cross line.</summary>
    public partial interface IChartGroupForMultiChart
    {
        string SelectIndicatorName { get; set; }
        string SelectIndicatorSize { get; set; }
        string TrendMainShortCutKeyIndicators { get; set; }
        string TrendViceShortCutKeyIndicators { get; set; }
        string CandleMainShortCutKeyIndicators { get; set; }
        string CandleViceShortCutKeyIndicators { get; set; }
        string MainIndicatorOrder { get; }
        double TitleEmptyWidth { get; set; }
        bool ShowSimpleTrendTitle { get; set; }
        bool ShowSimpleCandleTitle { get; set; }

        string GetSelectedMainDicator();
        DateTime GetCrossDateTime();
        DateTime GetPreDateTime(DateTime dateTime);
        bool IsOutPlotRange();
        void SetShadowEnable(bool enable);
        void HideCrossLines();
        void MoveToDate(DateTime preDateTime, DateTime dateTime, Period period, DateTime tradeDay, bool isSelect, bool isShadow);
    }

    /// <summary>Raised by a chart group when its period changes: the sender, the period's name and id.</summary>
    public partial interface IChartChangePeriodEvent
    {
        event Action<object, string, int> ChartChangePeriodEventHandler;
    }

    public partial interface IChartGroupShortCut
    {
        void ShortCutNotify(HotkeyEnum hotkey, object parameter);
    }

    public partial interface IIndicatorManage
    {
        void RestoreDefaultIndicators(HashSet<string> indicatorKeys, string pageName);
    }

    public partial interface ITrendChartGroupGettable
    {
        DateTime GetTradeDayDateTime(DateTime dateTime);
    }

    /// <summary>Makes chart groups for a window.</summary>
    public partial interface IChartGroupAgent
    {
        object MakeChartGroup(ChartFamily family, bool isMainChart = true);
    }

    /// <summary>Makes the functions of charts and registers them.</summary>
    public partial interface IComponentAgent
    {
        void InitFunctionByComponentType(ChartFamily family, List<ComponentType> types, ref List<IChartFunction> functions, bool isRegister = true, bool isDefault = true);
        void BindChartGroupContextMenu(IRefactoryChartGroup chart, List<MenuItemType> menu, ref List<IChartFunction> functions);
        void RegisterFunctionByComponentType(IChartRegisterable chart, List<IChartFunction> functions);
    }

    /// <summary>The draw-line bar of the chart pages.</summary>
    public partial interface IDrawLineControl
    {
        bool Shareable { get; set; }

        void SetDrawLineControlOwnerType(DrawLineControlOwnerType ownerType);
        void SetNewSecurity(Security security, int periodId, Grid chartGrid);
        void SetPeriod(Security security, int periodId, Grid chartGrid);
    }

    public partial interface IMultiPeriodChartGroup
    {
    }

    /// <summary>The request settings of a chart.</summary>
    public partial interface IChartGroupConfigurable
    {
        /// <summary>Whether a change of the chart's size requests data again.</summary>
        bool is_sizechanged_request { get; set; }
    }

    /// <summary>What a page hands a main chart group before it is shown.</summary>
    public partial interface IMainChartGroupParamter
    {
        HashSet<string> TrendIndicator { get; set; }
        HashSet<string> TickIndicator { get; set; }
        List<ComponentType> TrendFuncList { get; set; }
        List<ComponentType> CandleFuncList { get; set; }
        List<ComponentType> TickFuncList { get; set; }
    }

    /// <summary>What a page asks of its main chart group and hears from it.</summary>
    public partial interface IMainChartGroupPageInteractive
    {
        bool IsTrendVisible { get; }
        bool IsCandleVisible { get; }
        bool IsTickVisible { get; }

        event Action<bool> HandleFullScreenEvent;
        event Action LeftCollassed;
        event Action RightCollassed;
        event Action<Visibility> F10PageVisibleChanged;
        event DependencyPropertyChangedEventHandler TrendIsVisibleChanged;
        event DependencyPropertyChangedEventHandler CandleIsVisibleChanged;

        void InitView(string pageName, bool tickEnable = false);
        void SetFloatwindowDockgrid(Grid grid);
        void AddCandleFunction(IChartFunction chartFunction);
        bool ChangePage(string code);
        void ChangePeriodAndButton(Period period);
        Period GetCurrentPeriod();
        string GetSelectedMainDicator();
    }

    public partial interface IHotKeyboardGlobal
    {
    }

    public partial interface IDiyMenuItemSettable
    {
        List<DiyMenuItem> MenuItems { get; set; }
    }

    public partial interface IChartGroupMouseOver
    {
        bool IsChartGroupMouseOver();
    }

    public partial interface INewThemeColorChangedInterface
    {
    }

    /// <summary>
    /// A chart group of the chart engine. The engine (candles, trend lines, indicators) is the
    /// platform's and is not rebuilt: the stand-in holds the settings, period, security and
    /// functions the module gives it, and draws nothing.
    /// </summary>
    public partial class RefactoryChartGroup : Widget, IRefactoryChartGroup, IChartGroupForMultiChart, IChartChangePeriodEvent,
        IChartGroupShortCut, IChartRegisterable, IIndicatorManage, ITrendChartGroupGettable, ISecuritySettable
    {
        public RefactoryChartGroup(ChartFamily family, LayoutWindow window)
        {
            Family = family;
            Window = window;
            module_period = family == ChartFamily.Trend ? Periods.trend : family == ChartFamily.Tick ? Periods.tick : Periods.day;
        }

        public ChartFamily Family { get; }
        public LayoutWindow Window { get; }
        public List<IChartFunction> Functions { get; } = new List<IChartFunction>();
        public Security security { get; set; } = Security.BadSecurity;

        public ChartGroupBusType ChartGroupType { get; set; }
        public Period module_period { get; set; }
        public string IndicatorGroupName { get; set; }
        public HashSet<string> AllIndicatorKeys { get; set; }
        public HashSet<string> ShowIndicatorKeys { get; set; }
        public Dictionary<string, double> DicProportionRecord { get; set; }
        public Dictionary<string, string> CandleMainIndicatorVisibleDic { get; set; }
        public List<string> TrendMainShortCutKeyIndicatorList { get; set; }
        public List<string> TrendViceShortCutKeyIndicatorList { get; set; }
        public List<string> CandleMainShortCutKeyIndicatorList { get; set; }
        public List<string> CandleViceShortCutKeyIndicatorList { get; set; }
        public Grid ParentGrid { get; set; }
        public bool is_have_cross_line { get; set; }
        public bool menu_is_show_cross_line { get; set; }
        public bool IsLoadIndicatorsBySecurity { get; set; }
        public bool DrawlineControlVisibleChanged { get; set; }
        public bool CanShowWaterMark { get; set; }
        public bool IsShowMainChartBtn { get; set; } = true;
        public bool IsShowIndicatorPanel { get; set; } = true;
        public bool IsShowIndicatorManage { get; set; } = true;
        public bool IsDoubleClickToMainChartGroup { get; set; }
        public bool IsTitleIndicatorSettingEnable { get; set; } = true;
        public bool IsIndicatorCloseIconEnable { get; set; } = true;

        public string SelectIndicatorName { get; set; } = string.Empty;
        public string SelectIndicatorSize { get; set; } = string.Empty;
        public string TrendMainShortCutKeyIndicators { get; set; } = string.Empty;
        public string TrendViceShortCutKeyIndicators { get; set; } = string.Empty;
        public string CandleMainShortCutKeyIndicators { get; set; } = string.Empty;
        public string CandleViceShortCutKeyIndicators { get; set; } = string.Empty;
        public string MainIndicatorOrder => CandleMainIndicatorVisibleDic == null ? string.Empty : string.Join(",", CandleMainIndicatorVisibleDic.Select(p => p.Key + ":" + p.Value));
        public double TitleEmptyWidth { get; set; }
        public bool ShowSimpleTrendTitle { get; set; }
        public bool ShowSimpleCandleTitle { get; set; }

        public event Action<object, string, int> ChartChangePeriodEventHandler;

        public void InitializeLayout() { }

        public void RegisterFunction(IChartFunction function)
        {
            if (function != null && !Functions.Contains(function))
                Functions.Add(function);
        }

        /// <summary>Nothing is drawn, so no point lies outside the main chart.</summary>
        public bool IsOutOfMainChartRange(Point point) => false;

        /// <summary>The first of the shown indicators.</summary>
        public string GetSelectedMainDicator() => ShowIndicatorKeys?.FirstOrDefault() ?? string.Empty;

        /// <summary>No cross line is drawn, so it stands at no time.</summary>
        public DateTime GetCrossDateTime() => default;

        public DateTime GetPreDateTime(DateTime dateTime) => dateTime;

        public DateTime GetTradeDayDateTime(DateTime dateTime) => dateTime.Date;

        public bool IsOutPlotRange() => true;

        public void SetShadowEnable(bool enable) { }

        public void HideCrossLines() => menu_is_show_cross_line = false;

        public void MoveToDate(DateTime preDateTime, DateTime dateTime, Period period, DateTime tradeDay, bool isSelect, bool isShadow) { }

        public void ShortCutNotify(HotkeyEnum hotkey, object parameter) { }

        public void RestoreDefaultIndicators(HashSet<string> indicatorKeys, string pageName) => ShowIndicatorKeys = new HashSet<string>(indicatorKeys);
    }

    /// <summary>Makes the stand-in chart groups for a window.</summary>
    public partial class RefactoryChartGroupAgent : IChartGroupAgent
    {
        private readonly LayoutWindow _window;

        public RefactoryChartGroupAgent(LayoutWindow window) => _window = window;

        public object MakeChartGroup(ChartFamily family, bool isMainChart = true) => new RefactoryChartGroup(family, _window);
    }

    /// <summary>
    /// The chart functions of the chart engine. The engine is not rebuilt, so no component makes a
    /// function; functions a page adds itself are registered on the chart.
    /// </summary>
    public partial class RefactoryComponentAgent : IComponentAgent
    {
        public void InitFunctionByComponentType(ChartFamily family, List<ComponentType> types, ref List<IChartFunction> functions, bool isRegister = true, bool isDefault = true) =>
            functions ??= new List<IChartFunction>();

        public void BindChartGroupContextMenu(IRefactoryChartGroup chart, List<MenuItemType> menu, ref List<IChartFunction> functions) =>
            functions ??= new List<IChartFunction>();

        public void RegisterFunctionByComponentType(IChartRegisterable chart, List<IChartFunction> functions)
        {
            foreach (var function in functions ?? new List<IChartFunction>())
                (chart as IRefactoryChartGroup)?.RegisterFunction(function);
        }
    }
}

namespace Hevo.Sdk.ModuleModel
{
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
}
