/*
 * Builds a quotation sub-page and then reacts to securities chosen through the keyboard handler.
 * The constructor assembles a chart area, a bottom tab strip with a news tab and a tape-analysis
 * tab, and a right column with a header above a tabbed panel. That panel holds a brief board and a
 * security grid. When a security arrives, the grid's block is swapped according to the security's
 * market. A command on the owner window can select the tape-analysis tab. The handlers read fields
 * that are filled during construction.
 */
using Hevo;
using Hevo.Cbas;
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
	public class ChinaIndexSubPage : QuotationSubPage, ISubPageHandlers
	{
		/// <summary>
		/// PageName must be set before MakeChargroup because the indicator lookups read it.
		/// OwnerWindow must be set before MakeBottomContainer because that method looks up a
		/// command binding on it.
		/// </summary>
		public ChinaIndexSubPage(string Key, LayoutWindow ownerWindow)
		{
			this.OwnerWindow = ownerWindow;
			this.PageName = Key;
			this.RightLayout.Width = 264;
			this.MiddleTopLayout.Child = this.MakeChargroup();
			this.BottomContainer = this.MakeBottomContainer();
			this.BottomLayout.Child = this.BottomContainer;			

			var hLayout = new FuturesLayout();
			this.RightLayout.Child = hLayout;
			// The first row is sized to the header's content, and the second row takes the
			// remaining height for the tabbed panel.
			hLayout.DivideToChilds(System.Windows.Controls.Dock.Top, new GridLength(0, GridUnitType.Auto), new GridLength(100, GridUnitType.Star));

			var hLayout_0 = hLayout.ChildCell_0;
			var hLayout_1 = hLayout.ChildCell_1;

			hLayout_0.SetContent(this.MakeHeader(Key));
			hLayout_1.SetContent(this.MakeRightBottomWidget());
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

			Widget marketanalysis = ModuleHost.CreateWidget(WidgetKeys.TapeAnalysis);
			// The tape-analysis widget joins the same in-layout group as the news widget.
			marketanalysis.CastGroup = WidgetGroups.InLayout;
			MarketAnalysisTag = TabItemHelp.MakeTemp("Product.MarketAnalysis", marketanalysis, appendix_tab);
			appendix_tab.Items.Add(MarketAnalysisTag);

			// A quotation_active_sub_page_tabitem command executed on the owner window reaches
			// OnActiveSubPageTabItem.
			ConsoleCommands.quotation_active_sub_page_tabitem.GetCommandBinding(this.OwnerWindow).Executed += OnActiveSubPageTabItem;
			info_tag.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
			{
				this.SetTagHeight(appendix_tab);
			};
			MarketAnalysisTag.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
			{
				this.SetTagHeight(appendix_tab);
			};

			// Index 1 is the tape-analysis tab, so it starts selected; the news tab is index 0.
			appendix_tab.SelectedIndex = 1;
			appendix_tab.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler((object sender, System.Windows.Controls.SelectionChangedEventArgs e) =>
			{
				// Only a change made by clicking a tab header is forwarded. The selected tab must
				// be under the mouse and have a Border header, and the event must come from the
				// TabControl itself rather than bubble up from a nested selector. The forwarded
				// argument is the text of the first TextBlock in that header.
				if (appendix_tab.SelectedItem is TabItem tag && tag?.Header != null && tag.IsMouseOver	
					&& tag.Header is System.Windows.Controls.Border && e.Source is System.Windows.Controls.TabControl) 
				{
					var textblock = (tag.Header as System.Windows.Controls.Border).FindVisualChildren<TextBlock>().FirstOrDefault();
					if (textblock != null)
					{
						CbasControl.SendActionInPage(25063, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, textblock.Text);
					}
				}
			});

			info_tag.IsVisibleChanged += (object sender, DependencyPropertyChangedEventArgs e) =>
			{
				// Only becoming visible has an effect; hiding the tab changes nothing.
				if ((bool)(e.NewValue))
				{
					info_box.Visibility = Visibility.Visible;
					SetTagContentVisibility();
				}
			};

			return appendix_tab;
		}

		private void OnActiveSubPageTabItem(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// The parameter must be a non-null sub_page_path_args. Only the key "盘面分析" selects the
			// tape-analysis tab; other keys are ignored.
			if ((e.Parameter as sub_page_path_args).primary_key == "盘面分析")
			{
				MarketAnalysisTag.IsSelected = true;
			}
		}

		public override Widget MakeChartContainer()
		{
			return base.MakeChartContainer();
		}

		private Widget MakeStatusBoard()
		{
			brief_board = ModuleHost.CreateWidget(WidgetKeys.SecurityBriefBoard);
			brief_board.CastGroup = WidgetGroups.InLayout;
			brief_board.BorderThickness = new System.Windows.Thickness(0, 0, 0, 1);
			return this.brief_board;
		}

		private WidgetContainer MakeRightBottomWidget()
		{
			var dp = new DockPanel();
			var statusboard = this.MakeStatusBoard();
			dp.AddChild(statusboard, Dock.Top);

			var model = new SecurityGridModel()
			{
				ReqBlock = Hevo.Core.Blocks.important_index,
				BoardType = board_type.NONE,  //这里很特殊 后面通过RequestBlockSecurities实现
				SortField = QuoteFields.rise_percentage,
				SortOrder = Hevo.Core.SortOrder.Desc,
				GridDisplayName = Hevo.Core.Blocks.important_index.name,
				WidgetGroupType = WidgetGroupType.sinleclick
			};
			// The grid starts on important_index, sorted by rise percentage in descending order.
			// handled_keyboard_event replaces its block later.
			this.sub_security_grid_widget = SecurityGridHelper.CreateSecurityGridByType(model);
			dp.AddChild(this.sub_security_grid_widget, Dock.Top);

			this.right_container.AddWidget_Animation(dp, "Product.Handicap", "盘口", null);
			this.right_container.SelectedIndex = 0;
			return this.right_container;
		}

		/// <summary>
		/// Null or bad securities are ignored, and the previous state is kept. For Shanghai index
		/// or UZZI markets the grid requests sh_a. For a Shenzhen index, code 399006 requests cyb
		/// and any other code requests sz_a. For example, code 399001 gives sz_a. Other markets
		/// keep the current block.
		/// </summary>
		public void handled_keyboard_event(object sender,	KeyboardElfResultCastArgs e)
		{
			if (Security.IsNullOrBad(e.NewSecurity))
			{
				return;
			}
			pre_args = e;

			this.security = e.NewSecurity;
			if (this.security.Market.IsOneOf(Hevo.Core.Markets.ShanghaiIndex, Hevo.Core.Markets.UZZI))
			{
				this.sub_security_grid_widget.As<ISecurityGrid>().RequestBlockSecurities(Hevo.Core.Blocks.sh_a);
			}
			if (this.security.Market.IsOneOf(Hevo.Core.Markets.ShenzhenIndex))
			{
				if (this.security.Code == "399006")
				{
					this.sub_security_grid_widget.As<ISecurityGrid>().RequestBlockSecurities(Hevo.Core.Blocks.cyb);
				}
				else
				{
					this.sub_security_grid_widget.As<ISecurityGrid>().RequestBlockSecurities(Hevo.Core.Blocks.sz_a);
				}
			}
			AppService.GetService<Hevo.Interface.Rpc.IWarnManagerService>().SetWarnSecurity(e.NewSecurity.ToDto());

			// With no bottom tab selected, the first visible tab is chosen. If that leaves nothing
			// selected, index 0 is used.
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
			// If the tab content is hidden and the height is exactly 26, the selection chosen
			// above is cleared again.
			if (!this.BottomContainer.IsTagContentVisible() && this.BottomContainer.Height == 26)
			{
				this.BottomContainer.SelectedIndex = -1;
			}

			// Only events with the scrollform source switch the page to the TREND view.
			if (pre_args.FromType == WhereFromType.scrollform)
			{
				change_page("TREND");
			}
		}

		/// <summary>
		/// The base method runs first. The index is then applied only when it is in range. For
		/// example, with two tabs, 2 or -1 leaves the selection unchanged, while 1 selects the
		/// tape-analysis tab.
		/// </summary>
		public override void SetBottomSelectedIndex(int index)
		{
			base.SetBottomSelectedIndex(index);

			if (BottomContainer != null && index >= 0 && index < this.BottomContainer.Items.Count)
			{
				BottomContainer.SelectedIndex = index;
			}
		}

		/// <summary>
		/// Returns -1 when no tab is selected. The base value is used only before BottomContainer
		/// exists.
		/// </summary>
		public override int GetBottomSelectedIndex()
		{
			if (BottomContainer != null)
			{
				return BottomContainer.SelectedIndex;
			}
			return base.GetBottomSelectedIndex();
		}

		private Widget sub_security_grid_widget;
		private TabItem MarketAnalysisTag;
		private Widget brief_board;
		/// <summary>
		/// This field is initialized before the constructor body runs, so MakeRightBottomWidget can
		/// fill it.
		/// </summary>
		private WidgetContainer right_container = new WidgetContainer(false)
		{
			TabStripPlacement = Dock.Bottom,
			TabItemMinWidth = 50,
			HeaderDefualtVisibility = Visibility.Visible
		};
		private KeyboardElfResultCastArgs pre_args = new KeyboardElfResultCastArgs();
	}
}
