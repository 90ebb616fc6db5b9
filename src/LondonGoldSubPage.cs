/*
 * Builds a sub-page whose constructor assembles a chart area, a bottom strip holding only a news
 * tab, and a right column with three stacked cells. The cells hold a header, a bordered quotation
 * board and a trading-history panel. The keyboard handler stores each valid security and passes it
 * to the warning service. It then restores a bottom-tab selection; it changes no grid block or
 * view.
 */
using Hevo;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using System;
using Hevo.BusinessModule;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ths.Sdk;

namespace Product.FuturePro
{
	public class LondonGoldSubPage : QuotationSubPage, ISubPageHandlers
	{
		/// <summary>
		/// PageName is assigned before MakeChargroup because the indicator lookups read it.
		/// </summary>
		public LondonGoldSubPage(string Key, LayoutWindow ownerWindow)
		{
			this.OwnerWindow = ownerWindow;
			this.PageName = Key;
			this.RightLayout.Width = 252;
			this.MiddleTopLayout.Child = this.MakeChargroup();
			this.BottomContainer = this.MakeBottomContainer();
			this.BottomLayout.Child = this.BottomContainer;

			var hLayout = new FuturesLayout();
			this.RightLayout.Child = hLayout;
			hLayout.DivideToChilds(System.Windows.Controls.Dock.Top, new GridLength(0, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));

			var hLayout_0 = hLayout.ChildCell_0;
			var hLayout_1 = hLayout.ChildCell_1;
			// The lower cell is split again. An auto-height row holds the status board, and a star
			// row gives the rest of the height to the history panel.
			hLayout_1.DivideToChilds(System.Windows.Controls.Dock.Top, new GridLength(0, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));

			hLayout_0.SetContent(this.MakeHeader(Key));
			hLayout_1.ChildCell_0.SetContent(this.MakeStatusBoard());
			hLayout_1.ChildCell_1.SetContent(this.MakeRightBottomWidget());
			this.ShowBottomContainer = true;
			this.SetBottomHeightResizable();

			this.IsVisibleChanged += this.SubPage_IsVisibleChanged;
		}

		private Widget MakeChargroup()
		{
			this.TrendIndicator = IndicatorConfigManager.Instance.GetTrendIndicators(this.PageName);
			this.CandleIndicator = IndicatorConfigManager.Instance.GetCandleIndicators(this.PageName);

			return this.MakeChartContainer();
		}

		public override Widget MakeChartContainer()
		{
			return base.MakeChartContainer();
		}

		private WidgetContainer MakeBottomContainer()
		{
			var appendix_tab = new WidgetContainer(false)
			{
				HeaderDefualtVisibility = System.Windows.Visibility.Visible
			};
			appendix_tab.Margin = new System.Windows.Thickness(0, -1, 0, 0);

			this.FoldOrExpandBtn = appendix_tab.MakeCollapseBottomBehavor();

			Widget info_box = ModuleHost.CreateWidget(WidgetKeys.FuturesNews);
			info_box.CastGroup = WidgetGroups.InLayout;
			var info_tag = TabItemHelp.MakeTemp("Product.Info", null, appendix_tab);
			info_tag.Content = info_box;
			info_tag.Name = "资讯";
			appendix_tab.Items.Add(info_tag);

			info_tag.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
			{
				// Height is adjusted only when the press comes from the tab header, not from the
				// news content inside the tab.
				if (!info_box.IsMouseOver)
				{
					this.SetTagHeight(appendix_tab);
				}
			};

			info_tag.IsVisibleChanged += (object sender, DependencyPropertyChangedEventArgs e) =>
			{
				// Only becoming visible has an effect. The news widget is shown, and the base
				// class reapplies tab-content visibility.
				if ((bool)(e.NewValue))
				{
					info_box.Visibility = Visibility.Visible;
					SetTagContentVisibility();
				}
			};

			return appendix_tab;
		}

		private WidgetContainer MakeStatusBoard()
		{
			brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);
			brief_board.CastGroup = WidgetGroups.InLayout;

			var dp = new WidgetContainer(false);
			// The container is viewed as a ContentControl so that SetBorderBrushKey can give its
			// one-pixel bottom border the L2 brush key.
			System.Windows.Controls.ContentControl border = ((System.Windows.Controls.ContentControl)dp);

			dp.BorderThickness = new System.Windows.Thickness(0, 0, 0, 1);
			border.SetBorderBrushKey(BrushKeys.L2);
			dp.SetSingleWidget(this.brief_board, "Common.Func.QuotationBoard", "行情盘口", Visibility.Visible);

			return dp;
		}

		private WidgetContainer MakeRightBottomWidget()
		{
			var dp = new WidgetContainer(false);
			Widget detial = ModuleHost.CreateWidget(WidgetKeys.TradingHistory);
			detial.CastGroup = WidgetGroups.InLayout;
			dp.SetSingleWidget(detial, "Common.Brief", "明细", Visibility.Visible);
			return dp;
		}

		/// <summary>
		/// Null or bad securities are ignored. Otherwise the security is stored and sent to the
		/// warning service. If no bottom tab is selected, the first visible one is picked, or index
		/// 0 if none is visible. Because the news tab is the only tab, either path selects index 0.
		/// If the tab content is hidden and the height is exactly 26, the selection is cleared
		/// again.
		/// </summary>
		public void handled_keyboard_event(object sender,  KeyboardElfResultCastArgs e)
		{
			if (Security.IsNullOrBad(e.NewSecurity))
			{
				return;
			}
			pre_args = e;

			this.security = e.NewSecurity;
			AppService.GetService<Hevo.Interface.Rpc.IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());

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
		}

		private Widget brief_board;
		private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();
	}
}
