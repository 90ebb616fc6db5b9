/*
 * Builds the toolbar for a page that shows several securities' charts side by side. The toolbar
 * holds a return button, a title label, a layout picker, a period panel, two indicator combo
 * boxes, a check box, and icons for drawing lines, trade-line ordering and chart linkage, with a
 * collapsible drawing-tool strip below. Clicks and selections are re-raised as the layoutchanged
 * and MultiStockPeriodChanged events and reported through CbasControl.SendActionInPage. The
 * drawing strip's visibility is stored in the owner window's QuotationPageConfig and restored
 * whenever the bar becomes visible. The constructor subscribes to the static
 * ConsoleEvents.NotifyTradeLine, so Dispose must run to detach this instance from it.
 */
using Hevo.BusinessModule;
using Hevo.Cbas;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ths.Sdk;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Product.FuturePro
{
    class MultiStockScreenPageBar : UserControl, IDisposable
    {
        // Fields
        Border _mainBorder = new Border { BorderThickness = new Thickness(0, 1, 0, 1) };
        DockPanel _mainPanel = new DockPanel();
        DockPanel _toolBarPanel = new DockPanel { VerticalAlignment = VerticalAlignment.Center };
        LayoutWindow _ownerWindow;

        HevoIcon _drawlineIcon = new HevoIcon("DrawingGroup.Drawline")
        {
            ToolTip = "画线",
            Width = 14,
            Height = 14,
            Margin = new Thickness(5, 0, 5, 0),
            VerticalContentAlignment = VerticalAlignment.Center
        };
        HevoIcon _tradeLineIcon = new HevoIcon("DrawingGroup.TradeDrawline")
        {
            ToolTip = "画线下单",
            Width = 16,
            Height = 15,
            Margin = new Thickness(5, 0, 5, 0),
            VerticalContentAlignment = VerticalAlignment.Center
        };
        HevoIcon _chartLinkIcon = new HevoIcon("DrawingGroup.ChartLink")
        {
            ToolTip = "图表联动",
            Width = 14,
            Height = 14,
            Margin = new Thickness(5, 0, 5, 0),
            VerticalContentAlignment = VerticalAlignment.Center
        };
        /// <summary>
        /// Wraps the drawing-line control at a fixed height of 22. Its Visibility is the state that
        /// the drawline icon toggles, that gets persisted, and that is restored in
        /// MultiStockScreenPageBar_IsVisibleChanged.
        /// </summary>
        Border _drawlineBorder = new Border()
        {
            Height = 22,
            BorderThickness = new Thickness(1, 2, 1, 0)
        };

        ChartLinkagePopup _chartLinkPopup;

        string _radioBtnGroupName = "ChartTabBtn";

        UIElement _drawlineControl;

        public PeriodPanel _plPeriod;

        public event EventHandler layoutchanged;
        public layoutSelector layout;
        /// <summary>
        /// Each time the layout popup opens, row_count and col_count preset the selector. This
        /// class never reassigns them after their 2×2 defaults.
        /// </summary>
        public int row_count = 2;
        public int col_count = 2;
        /// <summary>
        /// With StaysOpen false, a click outside the popup closes it without raising layoutchanged.
        /// </summary>
        Popup popup = new Popup { StaysOpen = false };
        public Button layoutChanged = new Button { Margin = new Thickness(10, 0, 10, 1) };//排布
        public ComboBox IndexSetCombox;
        public ComboBox AttachedFigureIndicators;

        private readonly string head_name = "多品种同列 | ";

        HevoIcon QuitImage = new HevoIcon("DrawingGroup.Quit");
        public Label RetrurnButton = new Label { Margin = new Thickness(6, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center, BorderThickness = ThickNessHelper.zero, Padding = new Thickness(5, 0, 5, 0) };

        ShowTipTextBlock _label = new ShowTipTextBlock { Width = 140, VerticalAlignment = VerticalAlignment.Center, Padding = new Thickness(6, 0, 6, 0) };

        /// <summary>
        /// List order sets the combo item order, and the first entry is the default whenever the
        /// sub-chart box has no selection.
        /// </summary>
        public readonly List<string> _futuresViceSystemIndicators = new List<string>
        {
            IndicatorKeys.CandlePositionPack,
            IndicatorKeys.CandleAmountPack,

            IndicatorKeys.CandleBasisPack,
            IndicatorKeys.CandleMacdPack,
            IndicatorKeys.CandleKdjPack,
            IndicatorKeys.CandleRsiPack,
            IndicatorKeys.CandleBiasPack,
            IndicatorKeys.CandleWrPack,
            IndicatorKeys.CandleAsiPack,
            IndicatorKeys.CandleVrPack,
            IndicatorKeys.CandleCciPack,
            IndicatorKeys.CandleDmiPack,
            IndicatorKeys.CandleKDPack,
            IndicatorKeys.CandleMTMPack,
            IndicatorKeys.CandlePSYPack,
            IndicatorKeys.CandleARBRPack,
            IndicatorKeys.CandleROCPack,
            IndicatorKeys.CandleADTMPack,
            IndicatorKeys.CandleATRPack,
            IndicatorKeys.CandleB3612Pack,
            IndicatorKeys.CandleCRPack,
            IndicatorKeys.CandleDBCDPack,
            IndicatorKeys.CandleDDIPack,
            IndicatorKeys.CandleMIPack,
            IndicatorKeys.CandleMICDPack,
            IndicatorKeys.CandleQHLSRPack,
            IndicatorKeys.CandleRCPack,
            IndicatorKeys.CandleRCCDPack,
            IndicatorKeys.CandleSRDMPack,
            IndicatorKeys.CandleZDZBPack,
            IndicatorKeys.CandleShortLinePack,
            IndicatorKeys.CandleLongLinePack
        };

        /// <summary>
        /// Feeds IndexSetCombox in the same way, and the first key is the default pick.
        /// </summary>
        private readonly List<string> _futuresMainSystemIndicators = new List<string>
        {
            IndicatorKeys.CandleMaPack,
            IndicatorKeys.CandleBollPack,
            IndicatorKeys.CandleBbiPack,
            IndicatorKeys.Candle9ZhuanPack,
            IndicatorKeys.CandleDkxPack,
            IndicatorKeys.CandleExpmaPack,
            IndicatorKeys.CandleEnePack
        };

        /// <summary>
        /// Publicly exposed; make_check_box only sets its text and layout, and no handler is
        /// attached here.
        /// </summary>
        public CheckBox m_check_box = new CheckBox { Focusable = false, Padding = new Thickness(3, 0, 3, 0), Margin = new Thickness(5, 0, 0, 0) };

        private HevoIcon image_btn_tip = new HevoIcon("DrawingGroup.MuiltiStock") { SizePattern = IconSizePattern.Large };

        public MultiStockScreenPageBar(bool hideReturnButton, LayoutWindow ownerWindow)
        {
            this._ownerWindow = ownerWindow;

            ControlExtension.SetFontSizeKey(this, FontKeys.Smaller);
            BorderExtension.SetBorderBrushKey(_mainBorder, BrushKeys.L2);

            // The toolbar is docked at the top before InitDrawlinePanel adds the drawing strip
            // with Dock.Top, so the strip ends up beneath the toolbar.
            _mainPanel.AddChild(_toolBarPanel, Dock.Top);
        
            InitDrawlinePanel();
            // This subscribes to a static event, which would keep the bar alive; Dispose(bool)
            // removes it.
            ConsoleEvents.NotifyTradeLine += new Action(ConsoleEvents_NotifyTradeLine);
            
            DockPanelExtension.SetBackgroundKey(_toolBarPanel, BrushKeys.F3);
            this.RetrurnButton.Content = this.QuitImage;
            // When hidden, the return button is neither added nor wired, though its icon content
            // is still set.
            if (!hideReturnButton)
            {
                _toolBarPanel.AddChild(this.RetrurnButton, Dock.Left);
                this.RetrurnButton.MouseDown += this.RetrurnButton_MouseDown;
            }
            _label.SetForegroundKey(BrushKeys.DataUnchanged);
            _toolBarPanel.AddChild(_label, Dock.Left);
            _toolBarPanel.AddChild(layoutChanged, Dock.Left);
            ControlExtension.SetFontSizeKey(layoutChanged, FontKeys.Smaller);
            _toolBarPanel.AddChild(make_check_box("显示盘口"), Dock.Right);

            IsVisibleChanged += MultiStockScreenPageBar_IsVisibleChanged;
            layoutChanged.Click += LayoutChanged_Click;

            var layoutPanel = new DockPanel();
            image_btn_tip.Margin = new Thickness(2, 0, 5, 0);
            layoutPanel.Children.Add(new Label { Content = "图例", Padding = new Thickness(3, 0, 3, 0) });
            layoutPanel.Children.Add(image_btn_tip);
            layoutChanged.Content = layoutPanel;
            layoutChanged.BorderThickness = new Thickness(1);
            layoutChanged.Margin = new Thickness(6, 2, 6, 2);

            // Both indicator boxes start collapsed; SetPeriod shows them for any period other than
            // trend.
            AttachedFigureIndicators = CreateAttachedFigureIndicators();
            AttachedFigureIndicators.Visibility = Visibility.Collapsed;
            _toolBarPanel.AddChild(AttachedFigureIndicators, Dock.Left);

            this.IndexSetCombox = MakeCombox();
            this.IndexSetCombox.Visibility = Visibility.Collapsed;
            _toolBarPanel.AddChild(this.IndexSetCombox, Dock.Left);

            _toolBarPanel.AddChild(_chartLinkIcon, Dock.Right);
            _chartLinkIcon.MouseLeftButtonUp += ChartLinkIcon_MouseLeftButtonUp;

            _toolBarPanel.AddChild(_tradeLineIcon, Dock.Right);
            _tradeLineIcon.MouseLeftButtonUp += _tradeLineIcon_MouseLeftButtonUp;

            _toolBarPanel.AddChild(_drawlineIcon, Dock.Right);
            _drawlineIcon.MouseLeftButtonUp += _drawlineIcon_MouseLeftButtonUp;

            // The period panel is created after the combo boxes, yet their SelectionChanged
            // handlers dereference it. That works only because those handlers run on later
            // selection changes, not during construction.
            _plPeriod = new PeriodPanel(_ownerWindow) { Height = 23 };
            _toolBarPanel.AddChild(_plPeriod, Dock.Left);
            _plPeriod.Period_SelectionChanged += ChangePeriod;
            this.Content = _mainBorder;
        }

      

        /// <summary>
        /// The selector and popup are built lazily on the first click only. Because of this, the +2
        /// vertical offset and the selector subscription are applied once. Every click then resets
        /// the selector from row_count and col_count, for example layoutInfo(2, 2) with the
        /// defaults, before opening.
        /// </summary>
        private void LayoutChanged_Click(object sender, RoutedEventArgs e)
        {
            if (this.layout == null)
            {
                this.layout = new layoutSelector(true, 4);
                // Re-raises the picked arrangement as MutiStockCountChangeArgs with the selector's
                // current col and row, then closes the popup.
                this.layout.layoutchanged += (o, e2) =>
                {
                    layoutchanged?.Invoke(sender, new MutiStockCountChangeArgs { col = this.layout.layout.col, row = this.layout.layout.row });
                    popup.IsOpen = false;
                };
                popup.Child = layout;
                popup.VerticalOffset += 2;
                popup.PlacementTarget = layoutChanged;
                popup.Placement = PlacementMode.Bottom;
            }
            layout.layout = new layoutInfo(this.row_count, this.col_count);
            popup.IsOpen = true;
        }

        /// <summary>
        /// Acts only when the bar becomes visible. A config value of "true" in any letter case
        /// shows the strip and paints the icon C4. A missing or empty value, or any other value,
        /// collapses the strip and uses C2. The icon's Info resource key is updated alongside
        /// IconFill only when Info exists.
        /// </summary>
        private void MultiStockScreenPageBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                string datavalue = WidgetExtension.GetOwnerWindow(this).QuotationPageConfig.GetValue("DrawlineControlVisible", "");
                if (!String.IsNullOrEmpty(datavalue) && datavalue.ToLower() == "true")
                {
                    _drawlineBorder.Visibility = Visibility.Visible;
                    if (this._drawlineIcon.Info != null)
                    {
                        this._drawlineIcon.Info.FillResouceKey = BrushKeys.C4; ;
                    }
                    this._drawlineIcon.IconFill = Theme.Brushes[BrushKeys.C4];
                }
                else
                {
                    _drawlineBorder.Visibility = Visibility.Collapsed;
                    if (this._drawlineIcon.Info != null)
                    {
                        this._drawlineIcon.Info.FillResouceKey = BrushKeys.C2; ;
                    }
                    this._drawlineIcon.IconFill = Theme.Brushes[BrushKeys.C2];
                }
            }
        }

        /// <summary>
        /// If no ProductWidget ancestor is found, nothing happens and no action is reported.
        /// </summary>
        private void RetrurnButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var widget = Helpers.GetNearestParentWithType<ProductWidget>(this);
            if (widget != null)
            {
                widget.CallReturnBack();
                CbasControl.SendActionInPage(25052, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new[] { "返回单列表", "多品种同列" });
            }
        }

        /// <summary>
        /// The drawing control comes from ModuleHost by key. The owner type is set only when the
        /// created object also implements IDrawLineControl.
        /// </summary>
        void InitDrawlinePanel()
        {
            _drawlineControl = ModuleHost.CreateObject(WidgetKeys.DrawlineControl, null) as UIElement;

            var panel = new DockPanel { LastChildFill = false, VerticalAlignment = VerticalAlignment.Center };
            panel.AddChild(_drawlineControl, Dock.Left);

            _drawlineBorder.Child = panel;
            BorderExtension.SetBorderBrushKey(_drawlineBorder, BrushKeys.L2);
            BorderExtension.SetBackgroundKey(_drawlineBorder, BrushKeys.F1);

            _mainPanel.AddChild(_drawlineBorder, Dock.Top);
            _mainBorder.Child = _mainPanel;

            var ctrl = _drawlineControl as IDrawLineControl;
            if (ctrl != null)
            {
                ctrl.SetDrawLineControlOwnerType(DrawLineControlOwnerType.FutureTradeWindow);
            }
        }

        /// <summary>
        /// Tests IsVisible, the effective visibility, rather than the Visibility property, then
        /// flips the strip and the icon colour together. Each direction reports its own action
        /// code.
        /// </summary>
        void _drawlineIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_drawlineBorder.IsVisible)
            {
                _drawlineBorder.Visibility = Visibility.Collapsed;
                _drawlineIcon.IconFill = Theme.Brushes[BrushKeys.C2];
                CbasControl.SendActionInPage(25043, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new[] { "画线", "打开" });
            }
            else
            {
                _drawlineBorder.Visibility = Visibility.Visible;
                _drawlineIcon.IconFill = Theme.Brushes[BrushKeys.C4];
                CbasControl.SendActionInPage(25044, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new[] { "画线", "隐藏" });
            }
            // bool.ToString writes "True" or "False". The visibility handler lowercases the value
            // before comparing, so the stored value round-trips.
            WidgetExtension.GetOwnerWindow(this).QuotationPageConfig.SetValue("DrawlineControlVisible", _drawlineBorder.IsVisible.ToString());
        }
        /// <summary>
        /// The linkage popup is created once, anchored to the icon, and reopened on each click.
        /// </summary>
        void ChartLinkIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_chartLinkPopup == null)
            {
                _chartLinkPopup = new ChartLinkagePopup(ChartGroupBusType.MutilSC)
                {
                    PlacementTarget = _chartLinkIcon,
                };
            }
            _chartLinkPopup.IsOpen = true;
        }

        /// <summary>
        /// Reports the click, then asynchronously resolves the order code for the first cached main
        /// contract. When the cache is empty, Security.BadSecurity is used instead. The code is
        /// sent as the single MessageArg of a generic render-order command.
        /// </summary>
        async void _tradeLineIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CbasControl.SendActionInPage(25108, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new[] { "画线下单" });
            var futArg = new FutureHelperCommandArg
            {
                CommandType = FutureCommandType._generic,
                MessageType = CommandMessageType._RenderFutOrder,
            };
            var mainSecurity = await MainContractClass.Getinstance().GetCacheMainContractSecutiry();
            var code = await FutureHelper.GetFutOrderCode(mainSecurity.Count == 0 ? Security.BadSecurity : mainSecurity[0]);
            futArg.MessageArg = new object[] { code };
            ConsoleEvents.InvokeFutureHelper(futArg);
        }

        /// <summary>
        /// Colours the trade-line icon C4 while FlightCache.IsOpenCongditionSet is true and C2
        /// otherwise, the same pair the drawline icon uses for shown and hidden.
        /// </summary>
        void ConsoleEvents_NotifyTradeLine()
        {
            if (FlightCache.IsOpenCongditionSet)
            {
                _tradeLineIcon.IconFill = Theme.Brushes[BrushKeys.C4];
            }
            else
            {
                _tradeLineIcon.IconFill = Theme.Brushes[BrushKeys.C2];
            }
        }

        /// <summary>
        /// Replaces the whole label text with head_name followed by name; an empty name leaves just
        /// the prefix.
        /// </summary>
        public void set_name(string name)//显示点击后的品种
        {
            _label.Text = head_name + name;
        }

        /// <summary>
        /// UpdateChart and CandlePack both raise MultiStockPeriodChanged with the selected period
        /// and differ only in the action reported. For CandlePack the report includes the period's
        /// name. Any other command is ignored.
        /// </summary>
        public void ChangePeriod(QuotationBarCommandInfo commandInfo)
        {
            if (commandInfo.command == QuotationBarCommand.UpdateChart)
            {

                if (MultiStockPeriodChanged != null)
                    MultiStockPeriodChanged(this, new MutiStockPeriodChangeArgs { period = commandInfo.period });

                CbasControl.SendActionInPage(25081, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new[] { "分时", "多品种同列" });
            }

            else if (commandInfo.command == QuotationBarCommand.CandlePack)//k线
            {
                if (MultiStockPeriodChanged != null)
                    MultiStockPeriodChanged(this, new MutiStockPeriodChangeArgs { period = commandInfo.period });

                CbasControl.SendActionInPage(25048, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new[] { commandInfo.period.name, "多品种同列" });
            }
        }

        public event HevoWindow.PageChangedEventHandler MultiStockPeriodChanged;


        /// <summary>
        /// The trend period hides both indicator boxes. Any other period shows them, which in turn
        /// fires their IsVisibleChanged handlers. If a box has no selection yet, that selects item
        /// 0 and, through SelectionChanged, raises MultiStockPeriodChanged.
        /// </summary>
        public void SetPeriod(Period period)
        {
            _plPeriod?.SetPeriod(period);
            if (period == Periods.trend)
            {
                IndexSetCombox.Visibility = Visibility.Collapsed;
                AttachedFigureIndicators.Visibility = Visibility.Collapsed;
            }
            else
            {
                IndexSetCombox.Visibility = Visibility.Visible;
                AttachedFigureIndicators.Visibility = Visibility.Visible;
            }
        }

        #region
        /// <summary>
        /// Configures and returns the shared m_check_box field rather than a new instance.
        /// </summary>
        CheckBox make_check_box(string text)//显示盘口
        {
            m_check_box.Content = text;
            m_check_box.Height = 20;
            m_check_box.VerticalAlignment = VerticalAlignment.Center;
            m_check_box.VerticalContentAlignment = VerticalAlignment.Center;
            return m_check_box;
        }
        /// <summary>
        /// Appends the item to the end of the list. An item whose text equals the specific label
        /// compared here is added but collapsed, so it still occupies an index in the combo.
        /// </summary>
        private void AddComboxItemTop(ComboBox currentComboBox, string str)
        {
            var item = new ComboBoxItem
            {
                Content = str,
                FontSize = Theme.Fonts[FontKeys.Smallest],
                VerticalContentAlignment = VerticalAlignment.Center
            };

            item.SetForegroundKey(BrushKeys.C2);
            currentComboBox.Items.Add(item);
            if (str == "指标")
            {
                item.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Assigns the field itself and returns it, and the constructor then stores the same
        /// instance again. Item texts are the pack names that IndicatorConfig maps from
        /// _futuresViceSystemIndicators.
        /// </summary>
        private ComboBox CreateAttachedFigureIndicators()
        {
            AttachedFigureIndicators = new ComboBox
            {
                Margin = new Thickness(6, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center
            };
            AttachedFigureIndicators.SetFontSizeKey(FontKeys.Smaller);
            AttachedFigureIndicators.SetForegroundKey(BrushKeys.SecurityName);

            foreach (var key in _futuresViceSystemIndicators)
            {
                AddComboxItemTop(AttachedFigureIndicators, IndicatorConfig.Instance.IndicatorKeyToPackName[key]);
            }

            // If the selection is cleared, the handler falls back to item 0 so the cast below has
            // an item. It raises MutipleContractPeriodChangedArgs with the panel's current period,
            // while the main-indicator box raises MutiStockPeriodChangeArgs, so listeners tell the
            // two boxes apart by argument type.
            AttachedFigureIndicators.SelectionChanged += (sender, e) =>
            {
                if (AttachedFigureIndicators.SelectedItem == null)
                {
                    AttachedFigureIndicators.SelectedIndex = 0;
                }
                var period = _plPeriod.SelectCommand.period;

                MultiStockPeriodChanged?.Invoke(this, new MutipleContractPeriodChangedArgs { Period = period, CurrentShowPackName = (AttachedFigureIndicators.SelectedItem as ComboBoxItem).Content.ToString() });
            };

            // Ensures a visible box always shows a selection, defaulting to the first indicator.
            AttachedFigureIndicators.IsVisibleChanged += (sender, e) =>
            {
                if (AttachedFigureIndicators.IsVisible && AttachedFigureIndicators.SelectedItem == null)
                {
                    AttachedFigureIndicators.SelectedIndex = 0;
                }
            };
            // Keeps keyboard focus off the combo so key input is not captured by it.
            AttachedFigureIndicators.Focusable = false;
            return AttachedFigureIndicators;
        }
        private ComboBox MakeCombox()//指标combox
        {
            // Mirrors CreateAttachedFigureIndicators for the main-chart indicators, which are
            // built from _futuresMainSystemIndicators.
            this.IndexSetCombox = new ComboBox
            {
                Margin = new Thickness(6, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center
            };
            IndexSetCombox.SetFontSizeKey(FontKeys.Smaller);
            IndexSetCombox.SetForegroundKey(BrushKeys.SecurityName);
            foreach (var key in _futuresMainSystemIndicators)
            {
                AddComboxItemTop(IndexSetCombox, IndicatorConfig.Instance.IndicatorKeyToPackName[key]);
            }
            // Same fallback to item 0 as the sub-chart box. The selected pack name is sent in
            // cur_show_pack_name together with the current period.
            IndexSetCombox.SelectionChanged += (sender, e) =>
            {
                if (IndexSetCombox.SelectedItem == null)
                {
                    IndexSetCombox.SelectedIndex = 0;
                }
                var period = _plPeriod.SelectCommand.period;
                if (MultiStockPeriodChanged != null)
                    MultiStockPeriodChanged(this, new MutiStockPeriodChangeArgs { period = period, cur_show_pack_name = (IndexSetCombox.SelectedItem as ComboBoxItem).Content.ToString() });
            };
            IndexSetCombox.IsVisibleChanged += (sender, e) =>
            {
                if (IndexSetCombox.IsVisible && IndexSetCombox.SelectedItem == null)
                {
                    IndexSetCombox.SelectedIndex = 0;
                }
            };
            IndexSetCombox.Focusable = false;
            return IndexSetCombox;
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Runs the release logic, then suppresses finalization as in the usual dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }
        /// <summary>
        /// Ignores the disposing flag and only detaches the static NotifyTradeLine handler.
        /// Removing a new Action instance works because delegates compare equal by target and
        /// method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ConsoleEvents.NotifyTradeLine -= new Action(ConsoleEvents_NotifyTradeLine);
        }
        #endregion
    }
}
