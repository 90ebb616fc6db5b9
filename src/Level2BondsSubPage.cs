/*
 * Builds a level-2 bond quotation sub-page with the chart group at the middle top, a resizable
 * bottom tab panel, and a right area of two fixed-width columns. The bottom tab holds two bid/ask
 * rank boards side by side. The left right-hand column holds the header above the level-2 bid/ask
 * board and a trading-history list. The other column holds a configured security brief board above
 * trading details, which are linked to the history list as its friend widget.
 * handled_keyboard_event reacts to security changes by updating the warning service, making sure a
 * bottom tab is selected, and possibly switching to the trend page.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ths.Sdk;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Core;
using Hevo.Interface;
using Hevo.BusinessModule;
using Hevo.Cbas;
using Hevo.Util;

namespace Product.FuturePro
{
    public class Level2BondsSubPage : QuotationSubPage, ISubPageHandlers
    {
        private readonly FuturesLayout RightLayouterChild0;
        private readonly FuturesLayout RightLayouterChild1;
        public ISecurityCastable default_castor { get; set; }
        /// <summary>
        /// Fields shown by the brief board, in display order. Entry n is formatted by entry n of
        /// RealTimeBondConfig, so both lists hold 16 items and must be edited together.
        /// </summary>
        private List<Field> RealTimeBondFields = new List<Field>() {
            QuoteFields.latest,
            QuoteFields.open,
            QuoteFields.rise_amount,
            QuoteFields.high,
            QuoteFields.rise_percentage,
            QuoteFields.low,
            QuoteFields.amplitude,
            QuoteFields.volume_ratio,
            QuoteFields.latest_transaction_volume,
            QuoteFields.Income,
            new QuoteField(13,"总手"),
            new QuoteField(80,"利息"),
            new QuoteField(19,"金额"),
            QuoteFields.FullPrice,
            QuoteFields.out_volume,
            QuoteFields.in_volume
        };

        /// <summary>
        /// Colour and format rules matched by index to RealTimeBondFields. For example, the fifth
        /// entry pairs rise_percentage with FormatPercent and the percent-sign colour rule.
        /// </summary>
        private List<LabelConfig> RealTimeBondConfig = new List<LabelConfig>() {
            new LabelConfig(0, true, FieldValueColor.RisingOrFalling, FieldValueFormat.Escape),
            new LabelConfig(0, true, FieldValueColor.RisingOrFalling, FieldValueFormat.Escape),
            new LabelConfig(0, true, FieldValueColor.RaiseAndFallColorAndSurfixPercentSign, FieldValueFormat.Escape),
            new LabelConfig(0, true, FieldValueColor.RisingOrFalling, FieldValueFormat.Escape),
            new LabelConfig(0, true, FieldValueColor.RaiseAndFallColorAndSurfixPercentSign, FieldValueFormat.FormatPercent),
            new LabelConfig(0, true, FieldValueColor.RisingOrFalling, FieldValueFormat.Escape),
            new LabelConfig(0, true, FieldValueColor.Normal, FieldValueFormat.FormatDouble2),
            new LabelConfig(0, true, FieldValueColor.Normal, FieldValueFormat.FormatDouble),
            new LabelConfig(0, true, FieldValueColor.Normal, FieldValueFormat.Decimal2),
            new LabelConfig(0, true, FieldValueColor.Normal, FieldValueFormat.FormatInt32),
            new LabelConfig(0, true, FieldValueColor.Normal, FieldValueFormat.Decimal2),
            new LabelConfig(0, true, FieldValueColor.RisingOrFalling, FieldValueFormat.Escape),
            new LabelConfig(0, true, FieldValueColor.Normal, FieldValueFormat.Decimal3),
            new LabelConfig(0, true, FieldValueColor.Normal, FieldValueFormat.FormatInt32),
            new LabelConfig(0, true, FieldValueColor.countervailing, FieldValueFormat.Decimal2),
            new LabelConfig(0, true, FieldValueColor.Falling, FieldValueFormat.Decimal2)
        };

        private Widget bid_ask_board;
        private Widget transaction_history_nav;
        private TabItem bid_ask_rank_tag;
        private Widget brief_board;
        /// <summary>
        /// Starts as an empty args object, so it is never null before the first accepted event.
        /// </summary>
        private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();
        public double _actialWith = 504;

        public Level2BondsSubPage(String Key, LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;
            PageName = Key;
            this.MiddleTopLayout.Child = MakeChargroup();
            // Assigned here, before any keyboard event can arrive, because handled_keyboard_event
            // reads its Items and SelectedIndex.
            this.BottomContainer = MakeBottomContainer();
            this.BottomLayout.Child = this.BottomContainer;

            FuturesLayout new_layout = new FuturesLayout();
            // Splits the right area into halves with equal star weights, then pins them to widths
            // 253 and 252.
            new_layout.DivideToChilds(
                Dock.Left,
                new GridLength(50, GridUnitType.Star),
                new GridLength(50, GridUnitType.Star)
                );

            this.RightLayout.Child = new_layout;
            this.RightLayouterChild0 = new_layout.ChildCell_0;
            this.RightLayouterChild0.Width = 253;
            this.RightLayouterChild1 = new_layout.ChildCell_1;
            this.RightLayouterChild1.Width = 252;

            // The header keeps its natural height and the rest of the column goes to the bid/ask
            // board and trading history.
            this.RightLayouterChild0.DivideToChilds(
              Dock.Top,
              GridLength.Auto,
              new GridLength(100, GridUnitType.Star)
              );
            FuturesLayout cell0 = RightLayouterChild0.ChildCell_0;
            FuturesLayout cell1 = RightLayouterChild0.ChildCell_1;
            cell0.SetContent(MakeHeader(Key));
            // Must run before MakeGrid2RightBottomWidget: it assigns transaction_history_nav,
            // which that method links to the trading details. In the other order the link would be
            // set through a null reference and throw.
            cell1.SetContent(MakeRightBottomWidget());

            RightLayouterChild1.SetContent(MakeGrid2RightBottomWidget());
            this.ShowBottomContainer = true;
            this.SetBottomHeightResizable();
            this.IsVisibleChanged += SubPage_IsVisibleChanged;
        }

        private Hevo.Sdk.ModuleModel.Widget MakeChargroup()
        {
            // Indicators are looked up by PageName, which the constructor sets first, and are
            // assigned before MakeChartContainer runs.
            this.TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(this.PageName);
            this.CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(this.PageName);
            Widget result = MakeChartContainer();

            return result;
        }

        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }

        private Hevo.Sdk.ModuleModel.WidgetContainer MakeBottomContainer()
        {
            WidgetContainer appendix_tab = new WidgetContainer(false);

            // The negative top margin pulls the tab control up by one unit so it overlaps the
            // element above.
            appendix_tab.Margin = new Thickness(0, -1, 0, 0);
            this.FoldOrExpandBtn = appendix_tab.MakeCollapseBottomBehavor();
            Grid grid = new Grid();
            // The first rank board gets the "sell" field key and a right-hand L2 border as a
            // divider. It stays in column 0 by default, while the second board gets no field key
            // and goes to column 1.
            Widget buy_rank = ModuleHost.CreateWidget(WidgetKeys.BidAskRankBoard);
            buy_rank.CastGroup = WidgetGroups.InLayout;
            (buy_rank as ISetFields).SetFields("sell");
            buy_rank.BorderThickness = new Thickness(0, 0, 1, 0);
            buy_rank.SetBorderBrushKey(BrushKeys.L2);
            // One full-height row and two 50-star columns give each rank board half the width.
            Helpers.LoopAction(1, () =>
            {
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Star) });
            });
            Helpers.LoopAction(2, () =>
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Star) });
            });
            grid.Children.Add(buy_rank);
            Widget sell_team = ModuleHost.CreateWidget(WidgetKeys.BidAskRankBoard);
            sell_team.CastGroup = WidgetGroups.InLayout;
            grid.Children.Add(sell_team);
            Grid.SetColumn(sell_team, 1);
            Grid go = grid;

            // The grid becomes the content of a single tab. The tab is kept in bid_ask_rank_tag so
            // handled_keyboard_event can make it visible again.
            this.bid_ask_rank_tag = TabItemHelp.MakeTemp("Product.Queue", go, appendix_tab);
            appendix_tab.Items.Add(this.bid_ask_rank_tag);
            // PreviewMouseDown tunnels before the tab's own mouse handling, so SetTagHeight runs
            // before a click changes the selection.
            this.bid_ask_rank_tag.PreviewMouseDown += delegate (object s, MouseButtonEventArgs e)
            {
                SetTagHeight(appendix_tab);
            };
            appendix_tab.SelectionChanged += delegate (object sender, SelectionChangedEventArgs e)
            {
                // Reports a tab choice only when it is raised by this TabControl itself, not
                // bubbled from a nested selector. The chosen tab must also be under the mouse and
                // have a Border header, so selections made in code usually fail the IsMouseOver
                // test.
                if (appendix_tab.SelectedItem is TabItem tabItem &&
                    tabItem.Header != null &&
                    tabItem.IsMouseOver &&
                    tabItem.Header is Border border &&
                    e.Source is TabControl)
                {
                    // The first TextBlock inside the header border supplies the caption sent with
                    // action 25063. If there is none, nothing is sent.
                    var text = Helpers.FindVisualChildren<TextBlock>(border).FirstOrDefault();
                    if (text != null)
                    {
                        CbasControl.SendActionInPage(25063, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, text.Text);
                    }
                }
            };
            return appendix_tab;
        }


        private DockPanel MakeRightBottomWidget()
        {
            DockPanel ruport = new DockPanel();
            ruport.SetBackgroundKey(BrushKeys.F1);
            // This thickness replaces the bottom-only border set in MakeBidAskBoard with a left
            // and bottom border.
            Widget bid_ask_board = MakeBidAskBoard();
            bid_ask_board.BorderThickness = new Thickness(1, 0, 0, 1);
            transaction_history_nav = ModuleHost.CreateWidget(WidgetKeys.TradingHistory);
            transaction_history_nav.CastGroup = WidgetGroups.InLayout;
            // Both children dock to the top, so the bid/ask board comes first. The history list,
            // as the last child, fills the remaining space under the DockPanel's default
            // LastChildFill.
            ruport.AddChild(bid_ask_board, Dock.Top);
            ruport.AddChild(transaction_history_nav, Dock.Top);
            return ruport;
        }

        private DockPanel MakeGrid2RightBottomWidget()
        {
            DockPanel _bottom = new DockPanel();
            Widget trading_details = ModuleHost.CreateWidget(WidgetKeys.TradingDetails);

            (trading_details as ISetBigTradeDetails).IsBigTradeMode = false;
            trading_details.CastGroup = WidgetGroups.InLayout;
            trading_details.BorderThickness = new Thickness(0, 1, 0, 0);

            (transaction_history_nav as IFriendWidget).FriendWidget = trading_details;
            _bottom.AddChild(MakeStatusBoard(), Dock.Top);
            _bottom.AddChild(trading_details, Dock.Top);

            return _bottom;
        }

        private Widget MakeBidAskBoard()
        {
            bid_ask_board = ModuleHost.CreateWidget(WidgetKeys.BidAskBoard);
            (bid_ask_board as ISetFields).SetFields("level2");
            bid_ask_board.CastGroup = WidgetGroups.InLayout;
            bid_ask_board.BorderThickness = new Thickness(0, 0, 0, 1);
            return bid_ask_board;
        }

        private Widget MakeStatusBoard()
        {
            brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBrief);
            brief_board.Padding = new Thickness(4, 0, 4, 0);

            // Gives the brief board an explicit setup: 16 fields in a label grid of 2 columns and
            // 11 rows, which leaves room for up to 22 labels.
            SecurityFieldAndLayouts detail_info_box_fields_and_layouts = new SecurityFieldAndLayouts
            {
                Fields = RealTimeBondFields
            };
            detail_info_box_fields_and_layouts.LabelLayout.column_count = 2;
            detail_info_box_fields_and_layouts.LabelLayout.row_count = 11;
            detail_info_box_fields_and_layouts.LabelLayout.label_configs = RealTimeBondConfig;
            int i = 0;
            double fonts = Hevo.UI.Theme.Fonts.Normal;
            // Walks the fields and label configs in step by index i, giving every config width 0
            // and a 4-unit left margin. A field list longer than label_configs would index past
            // its end and throw.
            foreach (Field field in detail_info_box_fields_and_layouts.Fields)
            {
                Helpers.MakeFormattedText(field.DisplayName, Hevo.UI.Theme.Brushes[BrushKeys.C1], fonts);
                int width = 0;
                detail_info_box_fields_and_layouts.LabelLayout.label_configs[i].Width = width;
                detail_info_box_fields_and_layouts.LabelLayout.label_configs[i].margin_th = new Thickness(4, 0, 0, 0);
                i++;
            }
            detail_info_box_fields_and_layouts.isWhereFrom = BriefBoardType.Future;
            (brief_board as IFieldLayoutsSettable).fields_and_layouts = detail_info_box_fields_and_layouts;
            brief_board.CastGroup = WidgetGroups.InLayout;
            return brief_board;
        }

        public void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e)
        {
            // Null or bad securities are ignored before any state changes.
            if (Security.IsNullOrBad(e.NewSecurity)) return;

            this.pre_args = e;
            this.security = e.NewSecurity;
            Ths.Sdk.AppService.GetService<Hevo.Interface.Rpc.IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());

            foreach (var i in this.BottomContainer.Items)
            {
                TabItem header = i as TabItem;
                if (header.Header is Border)
                {
                    (header.Header as Border).ToString();
                }
                else
                {
                    header.Header.ToString();
                }
            }
            // The rank tab is made visible again on every accepted security.
            this.bid_ask_rank_tag.Visibility = Visibility.Visible;
            // With nothing selected, the first visible tab is picked, and the break stops after
            // one. If no tab is visible, index 0 is selected anyway.
            if (this.BottomContainer.SelectedIndex < 0)
            {
                foreach (TabItem tabItem in this.BottomContainer.Items.Cast<TabItem>().Where(nextitem => nextitem.IsVisible))
                {
                    tabItem.IsSelected = true;
                    break;
                }
                if (this.BottomContainer.SelectedIndex < 0)
                {
                    this.BottomContainer.SelectedIndex = 0;
                }
            }

            // When IsTagContentVisible reports false and the bottom container is exactly 26 tall,
            // the selection made above is cleared again, leaving no tab selected.
            if (!this.BottomContainer.IsTagContentVisible()
                && this.BottomContainer.Height == 26)
            {
                this.BottomContainer.SelectedIndex = -1;
            }

            // Only these four origins force a switch to "TREND", and only while this page is
            // hidden.
            if (this.pre_args.FromType == WhereFromType.KeyboardEx || this.pre_args.FromType == WhereFromType.RadarProvider
                || this.pre_args.FromType == WhereFromType.BrifeHK || this.pre_args.FromType == WhereFromType.OutGuiObject)
            {
                if (!IsVisible) change_page("TREND");
            }
        }
    }
}
