/*
 * Builds a sub-page whose constructor assembles a chart area, a bottom strip with a news tab, and
 * a right column split into four cells. From top to bottom the cells hold a header, a bid/ask
 * board, a quotation board, and a lower area with a trading-history panel. The page key decides
 * the bid/ask board's fields and whether an extra brief board is added above the history panel.
 * The keyboard handler stores the security, informs the warning service and restores a bottom-tab
 * selection. For some event sources it switches to the TREND view, but only while the page is
 * hidden.
 */
using Hevo;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.BusinessModule;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ths.Sdk;

namespace Product.FuturePro
{
	public class NewThreeBoardSubPage : QuotationSubPage, ISubPageHandlers
	{
		/// <summary>
		/// PageName is assigned before MakeChartGroup because the indicator lookups read it.
		/// </summary>
		public NewThreeBoardSubPage(string Key, LayoutWindow ownerWindow)
		{
			this.OwnerWindow = ownerWindow;
			this.PageName = Key;
			this.RightLayout.Width = 282;
			this.MiddleTopLayout.Child = this.MakeChartGroup(Key);
			this.BottomContainer = this.MakeBottomContainer();
			this.BottomLayout.Child = this.BottomContainer;

			var hLayout = new FuturesLayout();
			this.RightLayout.Child = hLayout;
			hLayout.DivideToChilds(System.Windows.Controls.Dock.Top, new GridLength(0, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));

			var hLayout_0 = hLayout.ChildCell_0;
			var hLayout_1 = hLayout.ChildCell_1;
			// Both top rows are auto-sized, so the header and the bid/ask board take only the
			// height they need. In the lower half, the second row receives all remaining height.
			hLayout_0.DivideToChilds(System.Windows.Controls.Dock.Top, new GridLength(0, GridUnitType.Auto), new GridLength(0, GridUnitType.Auto));
			hLayout_1.DivideToChilds(System.Windows.Controls.Dock.Top, new GridLength(0, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));

			var hLayout_0_0 = hLayout_0.ChildCell_0;
			var hLayout_0_1 = hLayout_0.ChildCell_1;
			var hLayout_1_0 = hLayout_1.ChildCell_0;
			var hLayout_1_1 = hLayout_1.ChildCell_1;

			hLayout_0_0.SetContent(this.MakeHeader(Key));
			hLayout_0_1.SetContent(this.MakeBidAskBoard(Key));
			hLayout_1_0.SetContent(this.MakeStatusBoard());
			hLayout_1_1.DivideToChilds(System.Windows.Controls.Dock.Top, new GridLength(0, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));
			// Only the NewThreeBoard layout key adds a second brief board, in NewLayout mode. For
			// other keys that auto-sized row stays empty.
			if (Key.Equals(Hevo.Core.QuotationLayoutKeys.NewThreeBoard))
			{
				Widget briefboard = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);
				briefboard.CastGroup = WidgetGroups.InLayout;
				briefboard.As<Hevo.Interface.i_mode_settable>().mode = BriefBoardType.NewLayout;
				hLayout_1_1.ChildCell_0.SetContent(briefboard);
			}
			hLayout_1_1.ChildCell_1.SetContent(this.MakeRightBottomWidget(Key));

			this.ShowBottomContainer = true;
			this.SetBottomHeightResizable();
			this.IsVisibleChanged += this.SubPage_IsVisibleChanged;
		}

		private Widget MakeChartGroup(string Key)
		{
			this.TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(this.PageName);
			this.CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(this.PageName);

			return this.MakeChartContainer();
		}

		private WidgetContainer MakeBottomContainer()
		{
			var appendix_tab = new WidgetContainer(false)
			{
				HeaderDefualtVisibility = System.Windows.Visibility.Visible
			};
			appendix_tab.Margin = new System.Windows.Thickness(0, -1, 0, 0);

			this.FoldOrExpandBtn = appendix_tab.MakeCollapseBottomBehavor();

			Widget info_box = ModuleHost.CreateWidget(WidgetKeys.NewsBox);
			info_box.CastGroup = WidgetGroups.InLayout;
			var info_tag = TabItemHelp.MakeTemp("Product.Info", null, appendix_tab);
			info_tag.Content = info_box;
			info_tag.Name = "资讯";
			appendix_tab.Items.Add(info_tag);

			info_tag.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
			{
				// Presses inside the news widget itself do not call SetTagHeight.
				if (!info_box.IsMouseOver)
				{
					this.SetTagHeight(appendix_tab);
				}
			};

			info_tag.IsVisibleChanged += (object sender, DependencyPropertyChangedEventArgs e) =>
			{
				// Hiding the tab does nothing; becoming visible shows the news widget and
				// refreshes tab-content visibility.
				if ((bool)(e.NewValue))
				{
					info_box.Visibility = Visibility.Visible;
					SetTagContentVisibility();
				}
			};

			return appendix_tab;
		}

		public override Widget MakeChartContainer()
		{
			return base.MakeChartContainer();
		}

		private WidgetContainer MakeBidAskBoard(string Key)
		{
			Widget newbidaskgrid = ModuleHost.CreateWidget(WidgetKeys.BidAskBoard);
			// The page key is passed to the widget through ISetFields before the widget is placed
			// in bid_ask_container.
			newbidaskgrid.As<ISetFields>().SetFields(Key);
			bid_ask_container.SetSingleWidget(newbidaskgrid, "Common.Func.BidAskBoard", "买卖盘口", Visibility.Visible);
			newbidaskgrid.CastGroup = WidgetGroups.InLayout;
			return this.bid_ask_container;
		}

		private WidgetContainer MakeStatusBoard()
		{
			brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);
			brief_board.CastGroup = WidgetGroups.InLayout;

			var wc = new WidgetContainer(false);
			wc.SetSingleWidget(this.brief_board, "Common.Func.QuotationBoard", "行情盘口", Visibility.Visible);
			return wc;
		}

		private WidgetContainer MakeRightBottomWidget(string Key)
		{
			// Tabs are placed at the bottom with a minimum width of 50, and the container holds
			// the single history widget.
			var dp = new WidgetContainer(false)
			{
				TabStripPlacement = Dock.Bottom,
				TabItemMinWidth = 50
			};
			Widget detial = ModuleHost.CreateWidget(WidgetKeys.TradingHistory);
			detial.CastGroup = WidgetGroups.InLayout;
			dp.SetSingleWidget(detial, "Common.Brief", "明细", Visibility.Visible);

			return dp;
		}

		public void handled_keyboard_event(object sender,
					Hevo.Interface.KeyboardElfResultCastArgs e)
		{
			// Null or bad securities are ignored, and the previous pre_args and security are kept.
			if (Security.IsNullOrBad(e.NewSecurity))
			{
				return;
			}
			pre_args = e;

			this.security = e.NewSecurity;
			AppService.GetService<Hevo.Interface.Rpc.IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());
			// With no tab selected, the first visible tab is chosen, or index 0 if none is
			// visible. A container with hidden content and a height of exactly 26 then has its
			// selection cleared.
			if (this.BottomContainer.SelectedIndex < 0)
			{
				foreach (TabItem tab in from TabItem nextitem in this.BottomContainer.Items
										where nextitem.IsVisible
										select nextitem)
				{
					tab.IsSelected = true;
					break;
				}
				if (this.BottomContainer.SelectedIndex < 0)
				{
					this.BottomContainer.SelectedIndex = 0;
				}
			}
			if (!this.BottomContainer.IsTagContentVisible() && this.BottomContainer.Height == 26)
			{
				this.BottomContainer.SelectedIndex = -1;
			}

			// The view switch covers the etf, futureshall, future and scrollform sources. For
			// example, a scrollform event while the page is hidden switches to TREND, while the
			// same event on a visible page keeps the current view.
			if (pre_args.FromType == WhereFromType.etf || pre_args.FromType == WhereFromType.futureshall || pre_args.FromType == WhereFromType.future
				|| pre_args.FromType == WhereFromType.scrollform)
			{
				if (!this.IsVisible)
				{
					change_page("TREND");
				}
			}
		}

		private Widget brief_board;
		/// <summary>
		/// This field is initialized before the constructor body runs, so MakeBidAskBoard can fill
		/// it during construction.
		/// </summary>
		private WidgetContainer bid_ask_container = new WidgetContainer(false);
		private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();
		private System.Windows.Controls.TabItem info_tag = new TabItem();
	}
}
