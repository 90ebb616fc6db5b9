/*
 * Builds a fund quotation sub-page with a chart area, a bottom tab strip (bid/ask queues, news,
 * holdings grid) and a right-hand area holding a bid/ask board, trading history, a security brief
 * board and trade details. The constructor builds every widget once, and the order of its calls
 * matters because later builders read fields set by earlier ones, such as _appendixTab and
 * _transactionHistoryNav. When handled_keyboard_event receives a new security, it sets the
 * security property, which shows or hides the holdings tab. It then rebuilds the brief board's
 * field layout from one of three field/config list pairs chosen by the security's block, relabels
 * the industry news tab and repairs the bottom tab selection.
 */
using Hevo.Cbas;
using Hevo.Core;
using Hevo.UI;
using Hevo.Util;
using Ths.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.BusinessModule;
using Hevo.Interface;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    public class Level2FundSubPage : QuotationSubPage, ISubPageHandlers
    {
        #region widgets
        /// <summary>
        /// Assigned inside MakeBidAskBoard and again by MakeRightBottomWidget from that method's
        /// return value; both assignments store the same widget.
        /// </summary>
        private Widget _bidAskBoard;
        /// <summary>
        /// Null until MakeStatusBoard runs; SetFundFields only pushes a layout to the board once
        /// this is set.
        /// </summary>
        private Widget brief_board;
        /// <summary>
        /// Must be created by MakeRightBottomWidget before MakeGrid2RightBottomWidget casts it to
        /// IFriendWidget, otherwise setting FriendWidget on the null result throws.
        /// </summary>
        private Widget _transactionHistoryNav;
        private TabItem _bidAskRankTag;
        /// <summary>
        /// Visible only while the page holds a non-null security; the security setter toggles it.
        /// </summary>
        private TabItem _awkwardnessVoteTag;
        private TabItem _infoTag;
        /// <summary>
        /// After the constructor this is the same object as BottomContainer, so the tab loop in
        /// handled_keyboard_event walks these three tabs.
        /// </summary>
        private WidgetContainer _appendixTab;
        #endregion

        public override Hevo.Core.Security security
        {
            get
            {
                return base.security;
            }
            // Relies on MakeBottomContainer having run, since it reads _awkwardnessVoteTag and
            // _appendixTab. A non-null value shows the holdings tab and returns early. A null
            // value first moves the selection to index 0 (the queue tab) if the holdings tab is
            // selected, so the strip is not left on a collapsed tab, then collapses it.
            set
            {
                base.security = value;
                if (value != null)
                {
                    _awkwardnessVoteTag.Visibility = Visibility.Visible;
                    return;
                }

                if (_awkwardnessVoteTag.IsSelected)
                {
                    _appendixTab.SelectedIndex = 0;
                }
                _awkwardnessVoteTag.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each field list pairs by position with a label config list below: field i is styled by
        /// config i, so SetFundFields needs the config list to be at least as long. This list has
        /// 16 fields, laid out as 8 rows in two columns.
        /// </summary>
        private readonly List<Field> RealTimeFundFields = new List<Field>()
        {
            QuoteFields.open,
            QuoteFields.JJJZ,
            QuoteFields.high,
            QuoteFields.market_capitalization,
            QuoteFields.low,
            QuoteFields.turnover_rate,
            QuoteFields.average_price,
            QuoteFields.upperlim,
            QuoteFields.amplitude,
            QuoteFields.lowerlim,
            QuoteFields.latest_transaction_volume,
            QuoteFields.volume_ratio,
            QuoteFields.transaction_volume,
            QuoteFields.out_volume,
            QuoteFields.transaction_amount,
            QuoteFields.in_volume
        };

        /// <summary>
        /// ETF variant with 20 fields, matched by the 20 entries of RealTimeFundEFTConfig, giving
        /// 10 rows in two columns.
        /// </summary>
        private readonly List<Field> RealTimeFundEFTFields = new List<Field>()
        {
            QuoteFields.open,
            QuoteFields.YJLX,
            QuoteFields.high,
            QuoteFields.ETFYJ,
            QuoteFields.low,
            QuoteFields.market_capitalization,
            QuoteFields.average_price,
            QuoteFields.ETFYJL,
            QuoteFields.amplitude,
            QuoteFields.HQSYL,
            QuoteFields.latest_transaction_volume,
            QuoteFields.ETFJZZD,
            QuoteFields.transaction_volume,
            QuoteFields.ETFJZZDF,
            QuoteFields.transaction_amount,
            QuoteFields.upperlim,
            QuoteFields.in_volume,
            QuoteFields.lowerlim,
            QuoteFields.out_volume,
            QuoteFields.volume_ratio
        };

        /// <summary>
        /// Used for the t_zero and lofs blocks; its 16 fields are matched by the 16 entries of
        /// RealTimeFundLofsConfig.
        /// </summary>
        private readonly List<Field> RealTimeFundLofsFields = new List<Field>()
        {
            QuoteFields.open,
            QuoteFields.JJJZ,
            QuoteFields.high,
            QuoteFields.HQSYL2,
            QuoteFields.low,
            QuoteFields.market_capitalization,
            QuoteFields.average_price,
            QuoteFields.upperlim,
            QuoteFields.amplitude,
            QuoteFields.lowerlim,
            QuoteFields.latest_transaction_volume,
            QuoteFields.volume_ratio,
            QuoteFields.transaction_volume,
            QuoteFields.out_volume,
            QuoteFields.transaction_amount,
            QuoteFields.in_volume
        };

        /// <summary>
        /// Entry i styles RealTimeFundFields[i]; for example index 3 (market_capitalization) uses a
        /// thousands format with highlight color 2, while indexes 0 to 2 use the plain field color.
        /// </summary>
        private readonly List<LabelConfig> RealTimeFundConfig = new List<LabelConfig>()
        {
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands_PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor4, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true,FieldValueColor.HighLightFieldColor5, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Precision2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor4, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands_PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor5, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false)
        };

        /// <summary>
        /// Entry i styles RealTimeFundEFTFields[i]; for example index 7 (ETFYJL) and index 13
        /// (ETFJZZDF) use ThousandsPrecision4, and index 19 (volume_ratio) uses Precision2.
        /// </summary>
        private readonly List<LabelConfig> RealTimeFundEFTConfig = new List<LabelConfig>()
        {
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor1, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands_PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor1, FieldValueFormat.ThousandsPrecision4,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor1, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor1, FieldValueFormat.ThousandsPrecision4,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands_PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor4, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor5, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor5, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor4, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Precision2,FieldValueColor.LabelColor_C2, false)
        };

        /// <summary>
        /// Entry i styles RealTimeFundLofsFields[i]; unlike RealTimeFundConfig, index 3 (HQSYL2)
        /// uses the plain field color and format, and index 5 (market_capitalization) carries the
        /// thousands format.
        /// </summary>
        private readonly List<LabelConfig> RealTimeFundLofsConfig = new List<LabelConfig>()
        {
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands_PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.OtherFieldColor, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor4, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor5, FieldValueFormat.PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Precision2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor4, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor2, FieldValueFormat.Thousands_PostfixZero2PostfixNEmptyF2,FieldValueColor.LabelColor_C2, false),
            new LabelConfig(0, true, FieldValueColor.HighLightFieldColor5, FieldValueFormat.ThousandsAndHundredMillionThsPostfixZero2PostfixNEmptyF2
                ,FieldValueColor.LabelColor_C2, false)
        };
        /// <summary>
        /// Holds the last args that passed the null/bad check, including repeats of the same
        /// security; its FromType decides the final page switch in handled_keyboard_event.
        /// </summary>
        private KeyboardElfResultCastArgs _preArgs = new KeyboardElfResultCastArgs();

        /// <summary>
        /// Starts as BadSecurity, which the null/bad check never accepts as a new security, so the
        /// first accepted security is processed; later ones are compared against it with == to drop
        /// repeats.
        /// </summary>
        private Hevo.Core.Security oldSecurity = Hevo.Core.Security.BadSecurity;
        /// <summary>
        /// Call order matters: PageName is set before MakeChargroup looks up indicators by it,
        /// MakeBottomContainer runs before anything sets security, and MakeRightBottomWidget runs
        /// before MakeGrid2RightBottomWidget so _transactionHistoryNav exists.
        /// </summary>
        public Level2FundSubPage(string Key, Hevo.Sdk.LayoutWindow ownerWindow)
        {
            OwnerWindow = ownerWindow;

            this.PageName = Key;
            this.MiddleTopLayout.Child = MakeChargroup();
            this.BottomContainer = MakeBottomContainer();
            this.BottomLayout.Child = BottomContainer;
            FuturesLayout layout = new FuturesLayout();
            RightLayout.Child = layout;

            // Splits the right area into two side-by-side cells, whose Width is then set to 253
            // and 252.
            layout.DivideToChilds(Dock.Left, new GridLength(50, GridUnitType.Star), new GridLength(50, GridUnitType.Star));
            var leftout = layout.ChildCell_0;
            {
                leftout.Width = 253;
            }
            var rightout = layout.ChildCell_1;
            {
                rightout.Width = 252; // 586 - 253 - 80 - 1;
            }
            // The left cell is stacked vertically: an auto-sized header on top, and the bid/ask
            // board with trading history filling the remaining height.
            leftout.DivideToChilds(Dock.Top, GridLength.Auto, new GridLength(100, GridUnitType.Star));
            FuturesLayout lefta = leftout.ChildCell_0;
            FuturesLayout righta = leftout.ChildCell_1;
            lefta.SetContent(MakeHeader(Key));
            righta.SetContent(MakeRightBottomWidget());
            // The right cell holds the brief board above the trade details.
            rightout.SetContent(MakeGrid2RightBottomWidget());
            this.ShowBottomContainer = true;
            SetBottomHeightResizable();
            this.IsVisibleChanged += SubPage_IsVisibleChanged;
        }

        /// <summary>
        /// Loads the trend and candle indicator configs keyed by PageName before building the
        /// chart, so PageName must already be set.
        /// </summary>
        private Widget MakeChargroup()
        {
            TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(PageName);
            CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(PageName);

            return MakeChartContainer();
        }

        public override Widget MakeChartContainer()
        {
            return base.MakeChartContainer();
        }

        private WidgetContainer MakeBottomContainer()
        {
            // This container also becomes BottomContainer in the constructor, so every later
            // BottomContainer access reaches these tabs.
            _appendixTab = new WidgetContainer(false) { HeaderDefualtVisibility = Visibility.Visible };
            _appendixTab.Margin = new Thickness(0, -1, 0, 0);

            //委比买卖队列
            FoldOrExpandBtn = _appendixTab.MakeCollapseBottomBehavor();
            // Queue tab layout: the ask queue stays in the grid's default column 0 with a right
            // border as divider, and the bid queue is moved to column 1.
            var appendixTabGrid = new Grid();

            // Both queues come from the same widget key; only the ask side gets SetFields("sell"),
            // while the bid side keeps its default fields.
            var askQueue = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.BidAskRankBoard, null);
            askQueue.CastGroup = Hevo.Interface.WidgetGroups.InLayout;
            ((Hevo.Interface.ISetFields)askQueue).SetFields("sell");
            askQueue.BorderThickness = new Thickness(0, 0, 1, 0);
            BorderExtension.SetBorderBrushKey(askQueue, BrushKeys.L2);
            Helpers.LoopAction(1, () =>
            {
                appendixTabGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Star) });
            }
            );
            Helpers.LoopAction(2, () =>
            {
                appendixTabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Star) });
            }
            );
            appendixTabGrid.Children.Add(askQueue);

            var bidQueue = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.BidAskRankBoard, null);
            bidQueue.CastGroup = Hevo.Interface.WidgetGroups.InLayout;
            appendixTabGrid.Children.Add(bidQueue);
            Grid.SetColumn(bidQueue, 1);

            // Added first, so it sits at index 0, the tab the security setter and the selection
            // repair fall back to.
            _bidAskRankTag = TabItemHelp.MakeTemp("Product.Queue", appendixTabGrid, _appendixTab);
            _appendixTab.Items.Add(_bidAskRankTag);

            //资讯
            var infoBox = ModuleHost.CreateWidget(WidgetKeys.NewsBox, null);
            infoBox.CastGroup = Hevo.Interface.WidgetGroups.InLayout;

            // Created with null content and filled with infoBox afterwards, so the handlers below
            // can show and hide that box directly.
            _infoTag = TabItemHelp.MakeTemp("Product.Info", null, _appendixTab);
            _infoTag.Content = infoBox;
            _infoTag.Name = "资讯";

            _appendixTab.Items.Add(_infoTag);

            //个股持股比例
            var awkwardnessVoteGrid = new NewAwkwardnessVoteGridWidget();
            awkwardnessVoteGrid.MinHeight = 155;

            _awkwardnessVoteTag = TabItemHelp.MakeTemp("Product.HoldSharesStock", awkwardnessVoteGrid, _appendixTab);
            _appendixTab.Items.Add(_awkwardnessVoteTag);

            // A press on any of the three tabs calls SetTagHeight before the tab handles the
            // click.
            _infoTag.PreviewMouseDown += (sender, e) =>
            {
                SetTagHeight(_appendixTab);
            };
            _awkwardnessVoteTag.PreviewMouseDown += (sender, e) =>
            {
                SetTagHeight(_appendixTab);
            };
            _bidAskRankTag.PreviewMouseDown += (s, e) =>
            {
                SetTagHeight(_appendixTab);
            };

            _appendixTab.SelectionChanged += (sender, e) =>
            {
                // The news box is visible only while its own tab is selected.
                if (_infoTag.IsSelected)
                {
                    infoBox.Visibility = Visibility.Visible;
                }
                else
                {
                    infoBox.Visibility = Visibility.Collapsed;
                }
                // SelectionChanged also bubbles up from nested selectors, so the e.Source is
                // TabControl test limits this to the tab strip itself, and IsMouseOver limits it
                // to a tab under the pointer. The first TextBlock in a Border header supplies the
                // text sent with the CBAS action.
                var item = _appendixTab.SelectedItem as TabItem;
                if (item?.Header != null && item.IsMouseOver && item.Header is Border && e.Source is TabControl)
                {
                    var textBlock = (item.Header as Border)?.FindVisualChildren<TextBlock>()?.FirstOrDefault();
                    if (textBlock != null)
                    {
                        CbasControl.SendActionInPage(25063, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, textBlock.Text);
                    }
                }
            };

            _appendixTab.SizeChanged += (sender2, e2) =>
            {
                // When the bottom container is under 30 units high, any height change hides the
                // news box.
                if ((this.BottomContainer.Height < 30) && e2.HeightChanged)
                {
                    infoBox.Visibility = Visibility.Collapsed;
                }
            };

            _infoTag.IsVisibleChanged += (sender, e) =>
            {
                // When the info tab becomes visible again, infoBox is shown and
                // SetTagContentVisibility settles the content visibility.
                if ((bool)e.NewValue)
                {
                    infoBox.Visibility = Visibility.Visible;
                    SetTagContentVisibility();
                }
            };

            return _appendixTab;
        }

        /// <summary>
        /// Lower-left column: the level-2 bid/ask board docked on top and the trading history below
        /// it, in the order they are added.
        /// </summary>
        private DockPanel MakeRightBottomWidget()
        {
            var panel = new DockPanel();
            DockPanelExtension.SetBackgroundKey(panel, BrushKeys.F1);

            //盘口
            _bidAskBoard = MakeBidAskBoard();
            // Replaces the (0,0,0,1) border set in MakeBidAskBoard, adding a left edge.
            _bidAskBoard.BorderThickness = new Thickness(1, 0, 0, 1);
            // Stored in a field so MakeGrid2RightBottomWidget can link it to the trade details
            // widget.
            _transactionHistoryNav = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.TradingHistory, null);
            _transactionHistoryNav.CastGroup = Hevo.Interface.WidgetGroups.InLayout;
            panel.AddChild(_bidAskBoard, Dock.Top);
            panel.AddChild(_transactionHistoryNav, Dock.Top);

            return panel;
        }

        public ISecurityCastable default_castor { get; set; }
        /// <summary>
        /// Right column: the brief board on top and trade details below. It reads
        /// _transactionHistoryNav, so it must run after MakeRightBottomWidget.
        /// </summary>
        private DockPanel MakeGrid2RightBottomWidget()
        {
            var panel = new DockPanel();

            //成交明细
            var transactionDetailsWidget = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.TradingDetails, null);
            ((Hevo.Interface.ISetBigTradeDetails)transactionDetailsWidget).IsBigTradeMode = false;
            // The details widget is set to non-big-trade mode, then registered as the trading
            // history widget's friend.
            transactionDetailsWidget.CastGroup = Hevo.Interface.WidgetGroups.InLayout;
            transactionDetailsWidget.BorderThickness = new Thickness(0, 1, 0, 0);
            ((IFriendWidget)_transactionHistoryNav).FriendWidget = transactionDetailsWidget;

            panel.AddChild(MakeStatusBoard(), Dock.Top);
            panel.AddChild(transactionDetailsWidget, Dock.Top);
            return panel;
        }

        //行情卡片
        private Widget MakeStatusBoard()
        {
            // brief_board is assigned before SetFundFields runs so that call can push the layout
            // to it; without a valid security the first branch in SetFundFields applies.
            brief_board = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SecurityBrief, null);
            ((System.Windows.Controls.Border)brief_board).Padding = new System.Windows.Thickness(4, 0, 4, 0);
            SetFundFields();
            brief_board.CastGroup = Hevo.Interface.WidgetGroups.InLayout;
            WidgetContainer nav = new WidgetContainer(false);
            return brief_board;
        }

        //五档盘口
        private Widget MakeBidAskBoard()
        {
            // Level-2 fields are chosen through SetFields("level2"); the caller also stores the
            // return value in _bidAskBoard.
            _bidAskBoard = ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.BidAskBoard, null);
            ((Hevo.Interface.ISetFields)_bidAskBoard).SetFields("level2");
            _bidAskBoard.CastGroup = Hevo.Interface.WidgetGroups.InLayout;
            _bidAskBoard.BorderThickness = new Thickness(0, 0, 0, 1);
            return _bidAskBoard;
        }

        /// <summary>
        /// Picks the field and config lists by the security's block, testing in order: null/bad or
        /// closed fund, ETF, t_zero or LOF, then anything else. The first test that matches wins,
        /// and the fallback uses the same lists as the first branch.
        /// </summary>
        private void SetFundFields()
        {
            var fieldAndLayouts = new SecurityFieldAndLayouts();
            if (Hevo.Core.Security.IsNullOrBad(this.security) || Hevo.Core.collection_profile.is_security_belong_block(this.security, Hevo.Core.Blocks.sh_sz_close_fund))
            {
                // Copying the template list means edits made by the receiver to Fields leave the
                // readonly list unchanged.
                fieldAndLayouts.Fields = new List<Field>(RealTimeFundFields);
                fieldAndLayouts.LabelLayout.column_count = 2;
                // With 16 fields in 2 columns, (16 + 1) / 2 gives 8 in integer division.
                fieldAndLayouts.LabelLayout.row_count = 8; //(RealTimeFundFields.Count + 1)/2
                fieldAndLayouts.LabelLayout.label_configs = RealTimeFundConfig;
            }
            else if (Hevo.Core.collection_profile.is_security_belong_block(security, Hevo.Core.Blocks.etf_fund))
            {
                fieldAndLayouts.Fields = new List<Field>(RealTimeFundEFTFields);
                fieldAndLayouts.LabelLayout.column_count = 2;
                // With 20 fields in 2 columns, (20 + 1) / 2 gives 10.
                fieldAndLayouts.LabelLayout.row_count = 10;//(RealTimeFundEFTFields.Count + 1) / 2
                fieldAndLayouts.LabelLayout.label_configs = RealTimeFundEFTConfig;
            }
            else if (Hevo.Core.collection_profile.is_security_belong_block(this.security, Hevo.Core.Blocks.t_zero_fund) || Hevo.Core.collection_profile.is_security_belong_block(this.security, Hevo.Core.Blocks.lofs_fund))
            {
                fieldAndLayouts.Fields = new List<Field>(RealTimeFundLofsFields);
                fieldAndLayouts.LabelLayout.column_count = 2;
                fieldAndLayouts.LabelLayout.row_count = 8;//(RealTimeFundLofsFields.Count + 1) / 2
                fieldAndLayouts.LabelLayout.label_configs = RealTimeFundLofsConfig;
            }
            else
            {
                fieldAndLayouts.Fields = new List<Field>(RealTimeFundFields);
                fieldAndLayouts.LabelLayout.column_count = 2;
                fieldAndLayouts.LabelLayout.row_count = 8;
                fieldAndLayouts.LabelLayout.label_configs = RealTimeFundConfig;
            }

            fieldAndLayouts.isWhereFrom = BriefBoardType.FundStatus;

            // Walks the configs with the field index i, so a config list shorter than its field
            // list would throw here. Each config gets Width 0 and a 4-unit left margin.
            int i = 0;
            var fontsize = Theme.Fonts.Normal;
            foreach (var field in fieldAndLayouts.Fields)
            {
                Helpers.MakeFormattedText(field.DisplayName, Theme.Brushes[BrushKeys.C1], fontsize);
                int width = 0;
                fieldAndLayouts.LabelLayout.label_configs[i].Width = width;
                fieldAndLayouts.LabelLayout.label_configs[i].margin_th = new Thickness(4, 0, 0, 0);
                i++;
            }

            // The layout is pushed only once the brief board exists; before that it is built and
            // dropped.
            if (brief_board != null)
            {
                ((Hevo.Interface.IFieldLayoutsSettable)brief_board).fields_and_layouts = fieldAndLayouts;
            }
        }

        /// <summary>
        /// Being async void, any exception from the awaited industry lookup is not seen by the
        /// caller. Steps: drop null/bad input, record args, drop repeats, update security and the
        /// brief board, register with the warn service, relabel tabs, repair the selection, then
        /// maybe switch page.
        /// </summary>
        public async void handled_keyboard_event(object sender, KeyboardElfResultCastArgs args)
        {
            if (Hevo.Core.Security.IsNullOrBad(args.NewSecurity))
            {
                return;
            }
            _preArgs = args;
            // A repeat ends the handler here, so picking the same security again does not refetch
            // the industry name or reset the tabs.
            if (oldSecurity == args.NewSecurity)
            {
                return;
            }
            oldSecurity = args.NewSecurity;
            // Goes through the overridden setter, which shows the holdings tab for this non-null
            // value.
            security = args.NewSecurity;
            SetFundFields();

            // Converts the security to its RPC DTO and hands it to the warn manager service.
            Ths.Sdk.AppService.GetService<Hevo.Interface.Rpc.IWarnManagerService>().SetWarnSecurity(Hevo.Interface.Rpc.DtoExtension.ToDto(args.NewSecurity));
            // BottomContainer is _appendixTab, so this walks the queue, info and holdings tabs;
            // only a tab whose header's ToString contains 行业资讯 is changed.
            foreach (var item in this.BottomContainer.Items)
            {
                var tab = item as TabItem;
                var cc = "";
                if (tab.Header is Border)
                {
                    cc = tab.Header.ToString();
                }
                else
                {
                    cc = tab.Header.ToString();
                }
                if (cc.Contains("行业资讯"))
                {
                    // Only the four listed markets fetch an industry name; for any other market
                    // the tab is deselected and its header is left as it was.
                    var isok = args.NewSecurity.Market.IsOneOf(Hevo.Core.Markets.ShanghaiStockA, Hevo.Core.Markets.ShenzhenStockA, Hevo.Core.Markets.ShanghaiRisk, Hevo.Core.Markets.QuitArrange);
                    if (isok == false)
                    {
                        tab.IsSelected = false;
                    }
                    if (isok == true)
                    {
                        // The lookup is awaited for each matching tab. When the reply has at least
                        // three comma-separated parts only the second is kept, so "a,b,c" gives
                        // "b". A non-empty name longer than 6 characters is cut to its first 6,
                        // and an empty one restores the bare header.
                        var result = (await Ths.Sdk.DataCenterWrap.RequestIndustryNameV2(new Hevo.Core.Security[] { args.NewSecurity })).AsString();
                        if (result.Split(',').Length >= 3)
                        {
                            result = (result.Split(','))[1];
                        }
                        if (!string.IsNullOrEmpty(result))
                        {
                            if (result.Length > 6)
                            {
                                result = result.Substring(0, 6);
                            }
                            tab.Header = "行业资讯[" + result + "]";
                        }
                        else
                        {
                            tab.Header = "行业资讯";
                        }
                    }
                }
            }
            // The queue tab is made visible for every accepted security.
            this._bidAskRankTag.Visibility = Visibility.Visible;
            //如果此时选中不可见，则取第一个可见
            if (BottomContainer.SelectedIndex < 0)
            {
                // With nothing selected, the first visible tab is selected; if none is visible,
                // index 0 is forced just after.
                foreach (TabItem tab in BottomContainer.Items.Cast<TabItem>().Where(nextitem => nextitem.IsVisible))
                {
                    tab.IsSelected = true;
                    break;
                }
                if (BottomContainer.SelectedIndex < 0) BottomContainer.SelectedIndex = 0;
            }
            // When tag content is hidden and the container height is exactly 26, the selection is
            // cleared to -1, overriding the fallback just applied.
            if (!BottomContainer.IsTagContentVisible() && BottomContainer.Height == 26)
            {
                BottomContainer.SelectedIndex = -1;
            }

            //非双击或切换品种时处理
            if (_preArgs.FromType == Hevo.Interface.WhereFromType.Click || _preArgs.FromType == Hevo.Interface.WhereFromType.Reinit || _preArgs.FromType == Hevo.Interface.WhereFromType.SecurityBoard || _preArgs.FromType == Hevo.Interface.WhereFromType.Sub_Specified)
            {
                // For these four FromType values, a page that is not visible asks to switch to the
                // "TREND" page.
                if (this.IsVisible == false)
                {
                    change_page("TREND");
                }
            }

        }

    }

}
