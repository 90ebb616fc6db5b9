using System.Collections.Generic;
using System.Linq;
using Hevo.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Hevo.UI.Controls;
using Hevo.Sdk;
using Hevo.Core;
using Hevo.Common;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Hevo.CompositeControl;
using Hevo.Cbas;

namespace Product.FuturePro
{
    /// <summary>
    /// 港股页面L2
    /// </summary>
    public class HongkongSubPageL2 : QuotationSubPage, ISubPageHandlers
    {
        #region 窗体
        //右边上侧的layouter的子
        private Hevo.Sdk.FuturesLayout RightLayouterChild0;
        //右边下侧的layouter的子
        private Hevo.Sdk.FuturesLayout RightLayouterChild1;
        /// <summary>
        /// 右侧行情widget
        /// </summary>
        private Widget brief_board = null;



        /// <summary>
        /// 创建精简行情板块（财务指标）
        /// </summary>
        /// <returns></returns>
        private SecurityFieldAndLayouts MakeCWLayout()
        {
            SecurityFieldAndLayouts set = new SecurityFieldAndLayouts()
            {
                Fields = new List<Field>()
                {
                    new QuoteField(2946, "市盈率（静）", FieldDataType.PRICE),
                    QuoteFields.price_earnings_ttm,
                    new QuoteField(2947, "市净率", FieldDataType.PRICE),
                    new QuoteField(619, "净利润", FieldDataType.PRICE),

                    new QuoteField(1002, "每股收益", FieldDataType.PRICE),
                    QuoteFields.net_assets_per_share,
                    QuoteFields.market_capitalization,
                    new QuoteField(3475914, "流通市值", FieldDataType.PRICE),
                    QuoteFields.ZGB,
                    new QuoteField(407, "流通股本", FieldDataType.PRICE),

                    new QuoteField(3279305, "主营利润率", FieldDataType.PRICE),
                    new QuoteField(1015, "净资产收益率", FieldDataType.PRICE),
                    new QuoteField(2034121, "资产负债率", FieldDataType.PRICE),

                }
            };
            // One column by thirteen rows, one row per field; row_count should stay equal to the
            // number of fields and label configs.
            set.LabelLayout.column_count = 1;
            set.LabelLayout.row_count = 13;
            set.isWhereFrom = Hevo.Interface.BriefBoardType.HK;
            set.LabelLayout.label_configs = new List<LabelConfig>()
            {
                new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.REAL_3,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.POINT_TO_POINT,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.REAL_3,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C4, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C9, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C4, FieldValueFormat.REAL_3,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.PERCENT_2,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.PERCENT_2,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.PERCENT_2,FieldValueColor.C1,false),
            };
            // Each label_configs entry is matched to the field at the same position, so the config
            // list must have at least as many entries as Fields (13 here) or the indexer throws
            // ArgumentOutOfRangeException.
            int i = 0;
            foreach (Field field in set.Fields)
            {
                // The formatted text is built but not read afterwards; only the fixed width of 0
                // below is applied to the label config.
                var text = Hevo.Sdk.Helpers.MakeFormattedText(field.DisplayName,
                            Hevo.UI.Theme.Brushes[Hevo.UI.BrushKeys.C1], Hevo.UI.Theme.Fonts.Normal);
                double width = 0;
                // Every label gets width 0, left padding 4 and horizontal margin 4, overriding
                // whatever the LabelConfig constructor set.
                set.LabelLayout.label_configs[i].Width = width;
                set.LabelLayout.label_configs[i].field_left_padding = new Thickness(4, 0, 0, 0);
                set.LabelLayout.label_configs[i].margin_th = new Thickness(4, 0, 4, 0);
                i++;
            }
            return set;
        }

        /// <summary>
        /// 创建精简行情板块（交易单位、52周最高最低价）
        /// </summary>
        /// <returns></returns>
        private SecurityFieldAndLayouts MakeJiaoYiDanWeiLayout()
        {
            SecurityFieldAndLayouts set = new SecurityFieldAndLayouts()
            {
                Fields = new List<Field>()
                {
                    QuoteFields.trading_unit, 
                    QuoteFields.lower_spread, 
                    QuoteFields.trading_count, 
                 
                    new QuoteField(970, "52周最高价", FieldDataType.PRICE),

                    new QuoteField(971, "52周最低价", FieldDataType.PRICE),

                }
            };
            // One column, five rows: one per field in the list above, paired by position with the
            // five label configs.
            set.LabelLayout.column_count = 1;
            set.LabelLayout.row_count = 5;
            set.isWhereFrom = Hevo.Interface.BriefBoardType.HK;
            set.LabelLayout.label_configs = new List<LabelConfig>()
            {
                new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.STRING_0,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
                new LabelConfig(0.0, true,FieldValueColor.INTEGER_PART, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
                new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),

            };
            // As in the financial-ratio layout, label_configs is indexed by field position, so
            // adding a field here needs a matching LabelConfig or the loop throws.
            int i = 0;
            foreach (Field field in set.Fields)
            {
                var text = Hevo.Sdk.Helpers.MakeFormattedText(field.DisplayName,
                            Hevo.UI.Theme.Brushes[Hevo.UI.BrushKeys.C1], Hevo.UI.Theme.Fonts.Normal);
                double width = 0;
                set.LabelLayout.label_configs[i].Width = width;
                set.LabelLayout.label_configs[i].field_left_padding = new Thickness(4, 0, 0, 0);
                set.LabelLayout.label_configs[i].margin_th = new Thickness(4, 0, 4, 0);
                i++;
            }
            return set;
        }


        /// <summary>
        /// 实时行情的字段
        /// </summary>
        private List<Field> RealTimeFields = new List<Field>()
        {
            QuoteFields.latest, 
            QuoteFields.average_price, 
            QuoteFields.rise_amount,
            QuoteFields.open, 
            QuoteFields.rise_percentage, 
            QuoteFields.high, 
            QuoteFields.amplitude,
            QuoteFields.low, 
            QuoteFields.transaction_volume, 
            QuoteFields.volume_ratio,
            QuoteFields.transaction_amount, 
            QuoteFields.turnover_rate, 
            QuoteFields.out_volume,
            QuoteFields.in_volume,
        };


        /// <summary>
        /// 实时行情的config
        /// </summary>
        private List<LabelConfig> RealTimeConfig = new List<LabelConfig>()
        {
            new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C4, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C4, FieldValueFormat.PERCENT_2,FieldValueColor.C1,false),

            new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.PCT_0xx,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
            
            new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.THOUSAND_2,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.INTEGER_PART, FieldValueFormat.PCT_0xx,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C3, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),
            new LabelConfig(0.0, true, FieldValueColor.FRACTIONAL_C11, FieldValueFormat.THOUSAND_0,FieldValueColor.C1,false),

        };


        /// <summary>
        /// Holds the last keyboard search result that passed the security check; a rejected search
        /// leaves it as it was.
        /// </summary>
        private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();

        /// <summary>
        /// 港股页面的控件布局以及实现
        /// </summary>
        /// <param name="Key">key值， 这个页面的布局是写死的， 有默认配置文件， 就直接用这种key去找</param>
        /// <param name="ownerWindow"></param>
        public HongkongSubPageL2(string Key, Hevo.Sdk.LayoutWindow ownerWindow)
            : base()
        {
            // The owner window and page name are set first, before the chart, bottom tabs and
            // right panels are built below.
            OwnerWindow = ownerWindow;
            PageName = Key;
            // MakeChargroup fills TrendIndicator and CandleIndicator before building the chart
            // container, so the chart sees the indicator sets for this page.
            MiddleTopLayout.Child = MakeChargroup();
            BottomContainer = MakeBottomContainer();
            BottomLayout.Child = BottomContainer;

            Hevo.Sdk.FuturesLayout RightLayout_l1 = new Hevo.Sdk.FuturesLayout();
            RightLayout.Child = RightLayout_l1;
            // The right area is split into two equal star columns, then each column is given a
            // fixed width (253 and 252).
            RightLayout_l1.DivideToChilds(Dock.Left, new GridLength(1.0, GridUnitType.Star), new GridLength(1.0, GridUnitType.Star));
            RightLayouterChild0 = RightLayout_l1.ChildCell_0;
            RightLayouterChild0.Width = 253;
            RightLayouterChild1 = RightLayout_l1.ChildCell_1;
            RightLayouterChild1.Width = 252;

            //右边上侧的layouter
            RightLayouterChild0.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(1.0, GridUnitType.Star));
            var RightLayout_l2_upper = RightLayouterChild0.ChildCell_0;
            //右边上侧的layouter的子
            var RightLayout_l2_lower = RightLayouterChild0.ChildCell_1;
            RightLayout_l2_upper.SetContent(MakeHeader(Key));
            RightLayout_l2_lower.SetContent(MakeRightBottomWidget());
            //右边下侧的layouter的子
            RightLayouterChild1.SetContent(MakeGrid2RightBottomWidget());
            ShowBottomContainer = true;
        }

        /// <summary>
        /// 创建图表界面
        /// </summary>
        /// <returns></returns>
        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }   


        /// <summary>
        /// 创建主界面的那种大的chartGroup（主界面+闪电图）
        /// </summary>
        /// <returns></returns>
        private Widget MakeChargroup()
        {
            //指标分为主图指标系列(分时图)和蜡烛图指标系列（日线图）
            TrendIndicator = new HashSet<string>() //5个
            {
                indictorskeys.TrendAndMaPack,
                indictorskeys.VolumePack,
                indictorskeys.MacdPack,
                indictorskeys.KdjPack,
                indictorskeys.RsiPack,

            };
            // Candle (daily) indicators; the trend set above covers the intraday chart.
            CandleIndicator = new HashSet<string>() //20个
            {
                indictorskeys.CandlePack,
                indictorskeys.CandleCFQSet,
                indictorskeys.candle_volume_pack,
                indictorskeys.candle_amount_pack,
                indictorskeys.CandleMaPack,
                indictorskeys.CandleMacdPack,
                indictorskeys.CandleKdjPack,
                indictorskeys.CandleBollPack,
                indictorskeys.Candle9ZhuanPack,
                indictorskeys.CandleBbiPack,
                indictorskeys.CandleDkxPack,
                indictorskeys.CandleRsiPack,
                indictorskeys.CandleBiasPack,
                indictorskeys.CandleExpmaPack,
                indictorskeys.CandleWrPack,
                indictorskeys.CandleAsiPack,
                indictorskeys.CandleVrPack,
                indictorskeys.CandleCciPack,
                indictorskeys.CandleEnePack,
                indictorskeys.CandleDmiPack,
            };
            return MakeChartContainer();
        }

        /// <summary>
        /// 港股页面左下角的widget
        /// </summary>
        /// <returns></returns>
        private WidgetContainer MakeBottomContainer()//港股页面左下角widget
        {
            // The tab area is capped at 179 high; the -1 top margin pulls it up one pixel to the
            // area above.
            var appendix_tab = new WidgetContainer
            {
                MaxHeight = 179,
                HeaderDefualtVisibility = Visibility.Visible,
                //关注的字体上面不要有空白
                Margin = new Thickness(0, -1, 0, 0),
            };


            Hevo.Sdk.ModuleModel.Widget SystemBoard = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.HkSeats);
            SystemBoard.CastGroup = WidgetGroups.InLayout;
            var TempSystemBoard = TabItemHelp.MakeTemp("Product.Seats", SystemBoard, appendix_tab);
            appendix_tab.Items.Add(TempSystemBoard);


            Hevo.Sdk.ModuleModel.Widget info_box = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.NewsBox);
            info_box.CastGroup = WidgetGroups.InLayout;
            // Unlike the seats tab, the news tab is made with no content and the widget is
            // assigned afterwards.
            var test1 = TabItemHelp.MakeTemp("Product.Info", null, appendix_tab);
            test1.Content = info_box;
            test1.Name = "资讯";
            appendix_tab.Items.Add(test1);

            // Clicking a tab header resizes the tab area before the selection changes; the news
            // tab also refreshes its content visibility.
            test1.PreviewMouseDown += (sender, e) =>
            {
                SetTagHeight(appendix_tab);
                this.SetTagContentVisibility();
            };

            TempSystemBoard.PreviewMouseDown += (sender, e) =>
            {
                SetTagHeight(appendix_tab);
            };

            // When a tab is hidden, TabIndex is reset to 0; this is the page's own TabIndex, not
            // the tab control's selection.
            TempSystemBoard.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    info_box.Visibility = Visibility.Visible;
                }
                else
                {
                    System.Windows.Input.KeyboardNavigation.SetTabIndex(this, 0);
                }
            };

            test1.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    info_box.Visibility = Visibility.Visible;
                    this.SetTagContentVisibility();
                }
                else
                {
                    System.Windows.Input.KeyboardNavigation.SetTabIndex(this, 0);
                }
            };


            // Usage tracking: only reported when the selection comes from the tab control itself
            // and the selected header is under the mouse, so changes made in code are not counted.
            appendix_tab.SelectionChanged += (sender, e) =>
            {
                //Cbas2-追踪用户对功能的使用页面用来统计对   点击tab标签
                var selectedItem = appendix_tab.SelectedItem as TabItem;
                if (selectedItem?.Header != null && selectedItem.IsMouseOver)
                {
                    if (selectedItem.Header is Border && e.Source is TabControl)
                    {
                        // The first TextBlock inside the header Border supplies the tab name sent
                        // with the event; headers without one send nothing.
                        var text = Hevo.Sdk.Helpers.find_visual_children<TextBlock>(selectedItem.Header as Border).FirstOrDefault();
                        if (text != null)
                        {
                            Hevo.Sdk.CbasControl.SendActionInPage(25063, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, text.Text);
                        }
                    }
                }
            };



            return appendix_tab;
        }

        /// <summary>
        /// 港股页面右边上侧的widget
        /// </summary>
        /// <returns></returns>
        private DockPanel MakeRightBottomWidget()
        {
            var rightUpperDock = new DockPanel();
            rightUpperDock.SetBackgroundKey(Hevo.UI.BrushKeys.F1);
            // Order book on top, trade history docked below it.
            Widget bidAskBoard = MakeBidAskBoard();
            Widget tradingBoard = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.TradingHistory);
            tradingBoard.CastGroup = WidgetGroups.InLayout;
            tradingBoard.BorderThickness = new Thickness(0, 1, 0, 0);
            rightUpperDock.AddChild(bidAskBoard, Dock.Top);
            rightUpperDock.AddChild(tradingBoard, Dock.Top);
            return rightUpperDock;
        }

        /// <summary>
        /// 港股页面右边下侧的widget
        /// </summary>
        /// <returns></returns>
        private DockPanel MakeGrid2RightBottomWidget()
        {

            var right_content = new DockPanel();
            Widget brief_board1 = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SecurityBrief);
            brief_board1.CastGroup = WidgetGroups.InLayout;
            (brief_board1 as Hevo.Interface.IFieldLayoutsSettable).fields_and_layouts = MakeJiaoYiDanWeiLayout();
            brief_board1.BorderThickness = new Thickness(0, 1, 0, 0);
            Widget BoardExtra = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.HkExtra);
            BoardExtra.CastGroup = WidgetGroups.InLayout;
            BoardExtra.BorderThickness = new Thickness(0, 1, 0, 0);

            Widget brief_board2 = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SecurityBrief);
            brief_board2.CastGroup = WidgetGroups.InLayout;
            (brief_board2 as Hevo.Interface.IFieldLayoutsSettable).fields_and_layouts = MakeCWLayout();
            brief_board2.BorderThickness = new Thickness(0, 1, 0, 0);

            // Four panels are stacked from the top: live quote, trading unit and 52-week prices,
            // the HkExtra board, then financial ratios.
            right_content.AddChild(MakeStatusBoard(), Dock.Top);
            right_content.AddChild(brief_board1, Dock.Top);
            right_content.AddChild(BoardExtra, Dock.Top);
            right_content.AddChild(brief_board2, Dock.Top);
            return right_content;

        }



        /// <summary>
        /// 创建实时行情的widget
        /// </summary>
        /// <returns></returns>
        private Widget MakeStatusBoard()
        {
            // The widget is also kept in the brief_board field so it can be reached outside this
            // method.
            brief_board = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SecurityBrief);
            brief_board.Padding = new Thickness(4, 0, 4, 0);
            SecurityFieldAndLayouts fl_group = new SecurityFieldAndLayouts()
            {
                Fields = RealTimeFields
            };
            // Two columns by seven rows holds exactly the fourteen RealTimeFields; a longer field
            // list would need a larger grid.
            fl_group.LabelLayout.column_count = 2;
            fl_group.LabelLayout.row_count = 7;
            fl_group.isWhereFrom = Hevo.Interface.BriefBoardType.HK;
            fl_group.LabelLayout.label_configs = RealTimeConfig;
            // RealTimeConfig is shared by reference, so these writes change the instance field
            // itself; each call sets the same values again, leaving it unchanged after the first.
            int i = 0;
            foreach (Field field in fl_group.Fields)
            {
                var text = Hevo.Sdk.Helpers.MakeFormattedText(field.DisplayName, Hevo.UI.Theme.Brushes[Hevo.UI.BrushKeys.C1], Hevo.UI.Theme.Fonts.Normal);
                double width = 0;
                fl_group.LabelLayout.label_configs[i].Width = width;
                fl_group.LabelLayout.label_configs[i].margin_th = new Thickness(4, 0, 0, 0);
                i++;
            }
            (brief_board as Hevo.Interface.IFieldLayoutsSettable).fields_and_layouts = fl_group;
            brief_board.CastGroup = WidgetGroups.InLayout;
            return brief_board;
        }



        /// <summary>
        /// 创建五档盘口-买卖的widget
        /// </summary>
        /// <returns></returns>
        private Widget MakeBidAskBoard()
        {
            var widget = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.BidAskBoard);
            (widget as ISetFields).SetFields("HongKongLevel2");
            widget.CastGroup = WidgetGroups.InLayout;
            return widget;
        }

        /// <summary>
        /// 处理键盘精灵的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            var _args = e;
            Hevo.Core.Security new_sec = _args.new_security;
            // A null or bad security is dropped before any state changes, so the page keeps
            // showing the previous stock.
            if (Security.IsNullOrBad(new_sec))
            {
                return;
            }
            // Saved only after the check, so pre_args always refers to an accepted search.
            pre_args = e;
            security = new_sec;
            StockWarn.GetInstance.security = new_sec;
            // A negative index means no bottom tab is selected; the first visible tab is chosen,
            // and tab 0 is the fallback when none is visible.
            if (BottomContainer.SelectedIndex < 0)
            {
                foreach (var nextitem in BottomContainer.Items.Cast<TabItem>().Where(nextitem => nextitem.IsVisible))
                {
                    nextitem.IsSelected = true;
                    break;
                }

                if (BottomContainer.SelectedIndex < 0)
                {
                    BottomContainer.SelectedIndex = 0;
                }
            }
            // When the tab content is hidden and the container is 26 high, the selection is
            // cleared again so the bottom area stays collapsed.
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26)
            {
                BottomContainer.SelectedIndex = -1;
            }
            // A search coming from the header, XKEY, MW or DEFAULT sources switches to the trend
            // page only when this page is not shown; other sources never switch the page.
            if (pre_args.from_type == where_from_type.HEADER || pre_args.from_type == where_from_type.XKEY || pre_args.from_type == where_from_type.MW || pre_args.from_type == where_from_type.DEFAULT)
            {
                if (!IsVisible)
                {
                    change_page("TREND");
                }
            }
        }


        #endregion
    }
}
