/*
 * Builds and manages a floating window that shows nine ranking widgets in a 3x3 grid and switches
 * them between a stock board and a futures board. Entry is summary_rank_keyboard_elf_open or a
 * title-bar tag click; both reach open_summary_rank. That method builds the grid and widgets on
 * first use, has init_summary_rank_window create the window once, and then sets each widget's
 * block and quote fields. summary_rank_nav_list is the shared state that the market-change,
 * reconnect, resize and border handlers walk. Closing only hides the window, so the same window
 * and widgets are reused until Dispose drops the handlers and bus subscriptions.
 */
using Flight.Base;
using Ths.Sdk;

using Hevo.Cbas;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Util;
using Hevo.UI.Controls;
using System.Windows;
using System;
using Hevo.UI;
using Hevo.Sdk.ModuleModel;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Drawing;

namespace Product.FuturePro
{
	public class RankingIntegration : IDisposable
	{
		private HevoWindow _summaryRankWindow;
		private LayoutWindow _ownerWindow;
		/// <summary>
		/// Initial height used by mini_window; the width of 680 is set there directly.
		/// </summary>
		private const double window_height = 528; //窗口高度
		private Widget summary_rank_nav_rise_percentage;
		private Widget summary_rank_nav_fall_percentage;
		private Widget summary_rank_nav_five_rise_speed;
		private Widget summary_rank_nav_five_fall_speed;
		private Widget summary_rank_nav_transaction_volume;
		private Widget summary_rank_nav_volume_ratio;
		private Widget summary_rank_nav_now_position;
		private Widget summary_rank_nav_rise_and_fall_value;
		private Widget summary_rank_nav_daily_position;
		/// <summary>
		/// Besides being the window content, its child count serves as the "widgets already built"
		/// check in open_summary_rank.
		/// </summary>
		public Grid summary_rank_grid = new Grid(); //综合排名使用，存放单个综合排名实例

		private readonly SummaryRankTitleBar _titleBar = new SummaryRankTitleBar();
		/// <summary>
		/// Subtracted from the top position in mini_window so the window's bottom edge sits 27
		/// units above the owner's bottom edge.
		/// </summary>
		private double m_status_bar_Widget_height = 27;
		/// <summary>
		/// Holds the same nine widgets that are added to summary_rank_grid, in creation order
		/// rather than grid order.
		/// </summary>
		private List<Widget> summary_rank_nav_list = new List<Widget>(); //综合排名页面变化list

		/// <summary>
		/// Does not build the window or widgets; those are created on the first open_summary_rank
		/// call.
		/// </summary>
		public RankingIntegration(LayoutWindow window)
		{
			_ownerWindow = window;
			InitMainContrastData();
		}

		/// <summary>
		/// The constructor does not await this, so it returns before the cache load finishes.
		/// </summary>
		private async void InitMainContrastData()
		{
			await MainContractClass.Getinstance().GetCacheMainContractSecutiry();
		}

		/// <summary>
		/// Only widgets that are currently visible receive the new market string; hidden ones keep
		/// their previous market.
		/// </summary>
		private void HandlerMarketChanged(MarketChangedArg arg)
		{
			string market = arg.MarketString;
			foreach (Widget child in summary_rank_nav_list)
			{
				if (child.IsVisible)
				{
					child.MarketChanged(market);
				}
			}
		}
		#region 综合排名
		/// <summary>
		/// Makes every widget visible, then creates the window on the first call only; the bus
		/// subscriptions sit inside the null check so they are registered once per instance.
		/// </summary>
		public void init_summary_rank_window()
		{
			foreach (Widget child in summary_rank_nav_list)
			{
				if (child.Visibility != Visibility.Visible)
				{
					child.Visibility = Visibility.Visible;
				}
			}
			if (_summaryRankWindow is null)
			{
				_summaryRankWindow = new HevoWindow(false, false)
				{
					Title = "综合排名",
					Content = summary_rank_grid,
					Owner = _ownerWindow,
					WindowStartupLocation = WindowStartupLocation.Manual,
				};
				_summaryRankWindow.SetShowInTaskbar(true);
				#region MyRegion

				// Size and position are set only when the window is created, so later shows keep
				// wherever the user moved it.
				mini_window(_summaryRankWindow);
				_summaryRankWindow.PreviewKeyDown += SummaryRankWindowPreviewKeyDown;
				_summaryRankWindow.Loaded += SummaryRankWindowLoaded;
				// DoRequestData hands its work to the UI dispatcher itself, so this subscription
				// needs no marshalling.
				DistributedEventBus.Instance.Subscribe<OnlinedArg>(DoRequestData);
				DistributedEventBus.Instance.Subscribe<MarketChangedArg>(HandlerMarketChanged);
				_summaryRankWindow.StateChanged += _summaryRankWindow_StateChanged;

				_summaryRankWindow.Closing += _summaryRankWindow_Closing;
				#endregion
			}

			_summaryRankWindow.Show();
			// Focus goes back to the owner after showing, so the ranking window opens without
			// taking keyboard focus.
			_ownerWindow.Focus();
		}

		/// <summary>
		/// Cancelling the close keeps the window instance alive; init_summary_rank_window relies on
		/// a non-null _summaryRankWindow still being showable.
		/// </summary>
		private void _summaryRankWindow_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
		{
			_summaryRankWindow.Hide();
			e.Cancel = true;
		}

		/// <summary>
		/// Maximized switches the widgets to large mode and Normal switches them to small mode;
		/// Minimized changes nothing.
		/// </summary>
		private void _summaryRankWindow_StateChanged(object sender, EventArgs e)
		{
			if (_summaryRankWindow.WindowState == WindowState.Maximized)
			{
				refresh_grid(false);
			}
			else if (_summaryRankWindow.WindowState == WindowState.Normal)
			{
				refresh_grid(true);
			}
		}
		/// <summary>
		/// Esc按键判断
		/// </summary>
		private void SummaryRankWindowPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Focus moves to the owner before hiding, the same as after a normal show.
			if (e.Key.Equals(Key.Escape))
			{
				_summaryRankWindow.Owner?.Focus();
				_summaryRankWindow.Hide();
			}
		}

		/// <summary>
		/// Caption-bar parts are configured here because they are touched only once the window has
		/// loaded. Tag clicks are wired by matching the tag's Content text, so a tag with any other
		/// text gets no handler.
		/// </summary>
		private void SummaryRankWindowLoaded(object sender, RoutedEventArgs e)
		{
			_summaryRankWindow.SetTitleContent(_titleBar.GetFavouriteBar());
			HevoWindow.SetCanHitInTitle(_summaryRankWindow.CaptionBar);
			ControlExtension.SetFontSizeKey(_summaryRankWindow.CaptionBar.Title, FontKeys.Smaller);
			_summaryRankWindow.CaptionBar.Title.VerticalAlignment = VerticalAlignment.Center;
			_summaryRankWindow.CaptionBar.dock_panel.VerticalAlignment = VerticalAlignment.Center;
			_summaryRankWindow.CaptionBar.dock_panel.LastChildFill = true;
			foreach (HevoTag tag in _titleBar.LayoutButton)
			{
				if ("股票".Equals(tag.Content))
				{
					tag.Click += StockHevoTagSelected;
				}
				else if ("期货".Equals(tag.Content))
				{
					tag.Click += FuturesHevoTagSelected;
				}
			}
			_summaryRankWindow.BorderThickness = new Thickness(1);

		}

		/// <summary>
		/// Both tag handlers send the same tracking action and differ only in the block passed to
		/// open_summary_rank.
		/// </summary>
		private void FuturesHevoTagSelected(object sender, RoutedEventArgs e)
		{
			Ths.Sdk.CbasControl.SendActionInPage(24846, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "个股_综合排名_切换" });
			this.open_summary_rank(Hevo.Core.Blocks.FuturesSummaryRank);
		}

		private void StockHevoTagSelected(object sender, RoutedEventArgs e)
		{
			Ths.Sdk.CbasControl.SendActionInPage(24846, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, new string[] { "个股_综合排名_切换" });
			this.open_summary_rank(Hevo.Core.Blocks.sh_sz_a);
		}
		/// <summary>
		/// Every widget in the list must implement ISmallOrMax; the direct cast throws
		/// InvalidCastException otherwise.
		/// </summary>
		private void refresh_grid(bool is_small)
		{
			foreach (Widget child in summary_rank_nav_list)
			{
				((ISmallOrMax)child).IsSmall = is_small;
				child.Visibility = Visibility.Visible;
			}
			refresh_border(is_small);
		}
		/// <summary>
		/// Only cells in columns 0 and 1 are changed, and the row test covers all three rows. In
		/// large mode each of these gets a 2-unit right border that separates it from the next
		/// column; in small mode the border is 0. Column 2 keeps whatever border it already has.
		/// </summary>
		private void refresh_border(bool is_small)
		{
			foreach (Widget child in summary_rank_nav_list)
			{
				int column = Grid.GetColumn(child);
				int row = Grid.GetRow(child);
				if (column == 0 || column == 1)
				{
					if (row == 0 || row == 1 || row == 2)
					{
						((ISmallOrMax)child).outer_border.BorderThickness = is_small ? new Thickness(0, 0, 0, 0) : new Thickness(0, 0, 2, 0);
						((ISmallOrMax)child).outer_border.SetBorderBrushKey(BrushKeys.F3);
					}
				}
			}

		}
		/// <summary>
		/// On reconnect, each visible widget's feed is stopped and then started again on the UI
		/// thread; hidden widgets are skipped.
		/// </summary>
		public void DoRequestData(OnlinedArg arg)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				foreach (var child in summary_rank_nav_list)
				{
					if (child.IsVisible)
					{
						child.StopDataFeed();
						child.StartDataFeed();
					}
				}
			}));
		}

		/// <summary>
		/// Places the window at the owner's bottom-right corner. Example for a normal owner: Left
		/// 100, Width 1280, Top 50, Height 800 gives Left = 100 + 1280 - 680 - 1 = 699 and Top = 50
		/// + 800 - 528 - 27 = 295. A maximized owner uses the DPI-adaptive working area that
		/// ScreenHelper returns instead of the owner's own bounds.
		/// </summary>
		private void mini_window(HevoWindow summary_rank_window)
		{
			// On first creation the window is not loaded yet, so this is skipped and
			// SummaryRankWindowLoaded sets the title content instead.
			if (summary_rank_window.IsLoaded)
			{
				summary_rank_window.SetTitleContent("综合排名");
			}
			// Relies on the widgets already being in summary_rank_nav_list, which
			// open_summary_rank ensures by building them before creating the window.
			refresh_grid(true);

			summary_rank_window.Height = window_height;
			summary_rank_window.Width = 680;

			if (_ownerWindow.WindowState == WindowState.Maximized)
			{
				var workingArea = ScreenHelper.GetDpiAdaptiveWorkingAreaFromRectangle(new Rectangle((int)_ownerWindow.Left, (int)_ownerWindow.Top, (int)(_ownerWindow.Width), (int)_ownerWindow.Height));
				var m_workingAreaX = workingArea.X;
				var m_workingAreaY = workingArea.Y;
				summary_rank_window.Left = workingArea.Width - summary_rank_window.Width - 1 + m_workingAreaX; //左边之和等于 宽度 -aa.width - 1 + 父窗口的x
				summary_rank_window.Top = workingArea.Height - summary_rank_window.Height - m_status_bar_Widget_height + m_workingAreaY;
			}
			else
			{
				summary_rank_window.Left = _ownerWindow.Left + _ownerWindow.Width - summary_rank_window.Width - 1; //左边之和等于 宽度 -aa.width - 1 + 父窗口的x
				summary_rank_window.Top = _ownerWindow.Top + _ownerWindow.Height - summary_rank_window.Height - m_status_bar_Widget_height;
			}
		}

		/// <summary>
		/// Adds three equal star columns and three equal star rows; each call adds three more of
		/// each, which is why open_summary_rank calls it only when there are no rows.
		/// </summary>
		public void init_summary_rank_grid()
		{
			for (int i = 0; i < 3; i++)
			{
				var cDef = new ColumnDefinition();
				cDef.Width = new GridLength(1, GridUnitType.Star);
				summary_rank_grid.ColumnDefinitions.Add(cDef);
			}
			for (int i = 0; i < 3; i++)
			{
				var rDef = new RowDefinition();
				rDef.Height = new GridLength(1, GridUnitType.Star);
				summary_rank_grid.RowDefinitions.Add(rDef);
			}
		}
		/// <summary>
		/// 打开综合排名并按板块设置各排名字段
		/// </summary>
		/// <param name="id"></param>
		private void open_summary_rank(Block id)
		{
			// Grid, widgets and window are set up before block and fields, so every field
			// assignment below finds its widget already created.
			_titleBar.SetButtonChecked(id);
			if (summary_rank_grid.RowDefinitions.Count == 0)
			{
				init_summary_rank_grid();
			}
			if (summary_rank_grid.Children.Count == 0)
			{
				init_summary_rank();
			}

			init_summary_rank_window();

			foreach (var child in summary_rank_nav_list)
			{
				if (child is not null)
				{
					(child as IBlockSettable).block = id;
				}
			}
			//上涨跌
			if ((summary_rank_nav_rise_percentage is not null))
			{
				(summary_rank_nav_rise_percentage as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.rise_percentage,
				};
			}
			//下跌幅
			if (summary_rank_nav_fall_percentage is not null)
			{
				(summary_rank_nav_fall_percentage as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.rise_percentage,
				};
			}
			//5分钟涨速
			if (summary_rank_nav_five_rise_speed is not null)
			{
				(summary_rank_nav_five_rise_speed as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.BLOCK_ACCER,
				};
			}
			//5分钟跌速
			if (summary_rank_nav_five_fall_speed is not null)
			{
				(summary_rank_nav_five_fall_speed as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.BLOCK_ACCER,
				};
			}
			//成交额
			if ((summary_rank_nav_transaction_volume is not null))
			{
				(summary_rank_nav_transaction_volume as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.transaction_amount,
				};
			}
			//量比
			if ((summary_rank_nav_volume_ratio is not null))
			{
				// For futures this cell ranks by transaction_volume; for other boards it ranks by
				// volume_ratio.
				if (id.Equals(Hevo.Core.Blocks.FuturesSummaryRank))
				{
					(summary_rank_nav_volume_ratio as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.transaction_volume,
				};
				}
				else
				{
					(summary_rank_nav_volume_ratio as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.volume_ratio,
				};
				}

			}
			//持仓日增
			if ((summary_rank_nav_daily_position is not null))
			{
				// For futures this cell ranks by position_increase_daily; for other boards it
				// ranks by amplitude.
				if (id.Equals(Hevo.Core.Blocks.FuturesSummaryRank))
				{
					(summary_rank_nav_daily_position as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.position_increase_daily,
				};
				}
				else
				{
					(summary_rank_nav_daily_position as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.amplitude,
				};
				}
			}
			//现持仓
			if ((summary_rank_nav_now_position is not null))
			{
				// For futures this cell ranks by position; for other boards it ranks by
				// commission_ratio.
				if (id.Equals(Hevo.Core.Blocks.FuturesSummaryRank))
				{
					(summary_rank_nav_now_position as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.position,
				};
				}
				else
				{
					(summary_rank_nav_now_position as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.commission_ratio,
				};
				}
			}
			//涨跌值
			if (summary_rank_nav_rise_and_fall_value is not null)
			{
				// For futures this cell ranks rise_amount in descending order. For other boards it
				// ranks commission_ratio, the same field as the now-position cell, but in
				// ascending order.
				if (id.Equals(Hevo.Core.Blocks.FuturesSummaryRank))
				{
					(summary_rank_nav_rise_and_fall_value as ISummaryRankAndWatchAssistConfigurable).IsDescending = true;
					(summary_rank_nav_rise_and_fall_value as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.rise_amount,
				};
				}
				else
				{
					(summary_rank_nav_rise_and_fall_value as ISummaryRankAndWatchAssistConfigurable).IsDescending = false;
					(summary_rank_nav_rise_and_fall_value as IQuoteFieldsSettable).Fields = new QuoteField[]
				{
						QuoteFields.commission_ratio,
				};
				}
			}
		}

		//综合排名初始化9个控键，然后添加到summary_rank_grid里
		public void init_summary_rank()
		{
			// Each widget comes from ModuleHost, is assigned a distinct grid cell, and is added to
			// both the grid and summary_rank_nav_list; all nine cells of the 3x3 grid end up
			// filled.
			summary_rank_nav_rise_percentage = (Hevo.Sdk.ModuleModel.ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SummaryRank));
			Grid.SetColumn(summary_rank_nav_rise_percentage, 0); Grid.SetRow(summary_rank_nav_rise_percentage, 0);
			summary_rank_grid.Children.Add(summary_rank_nav_rise_percentage);
			summary_rank_nav_list.Add(summary_rank_nav_rise_percentage);

			// Shares rise_percentage with the cell above it but is set to ascending order, so it
			// lists the lowest values first.
			summary_rank_nav_fall_percentage = (Hevo.Sdk.ModuleModel.ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SummaryRank));
			Grid.SetColumn(summary_rank_nav_fall_percentage, 0); Grid.SetRow(summary_rank_nav_fall_percentage, 1);
			summary_rank_grid.Children.Add(summary_rank_nav_fall_percentage);
			(summary_rank_nav_fall_percentage as ISummaryRankAndWatchAssistConfigurable).IsDescending = false;
			summary_rank_nav_list.Add(summary_rank_nav_fall_percentage);

			summary_rank_nav_now_position = (Hevo.Sdk.ModuleModel.ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SummaryRank));
			Grid.SetColumn(summary_rank_nav_now_position, 2); Grid.SetRow(summary_rank_nav_now_position, 0);
			summary_rank_grid.Children.Add(summary_rank_nav_now_position);
			summary_rank_nav_list.Add(summary_rank_nav_now_position);

			summary_rank_nav_rise_and_fall_value = (Hevo.Sdk.ModuleModel.ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SummaryRank));
			Grid.SetColumn(summary_rank_nav_rise_and_fall_value, 2); Grid.SetRow(summary_rank_nav_rise_and_fall_value, 1);
			summary_rank_grid.Children.Add(summary_rank_nav_rise_and_fall_value);
			(summary_rank_nav_rise_and_fall_value as ISummaryRankAndWatchAssistConfigurable).IsDescending = true;
			summary_rank_nav_list.Add(summary_rank_nav_rise_and_fall_value);

			summary_rank_nav_daily_position = (Hevo.Sdk.ModuleModel.ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SummaryRank));
			Grid.SetColumn(summary_rank_nav_daily_position, 0); Grid.SetRow(summary_rank_nav_daily_position, 2);
			summary_rank_grid.Children.Add(summary_rank_nav_daily_position);
			summary_rank_nav_list.Add(summary_rank_nav_daily_position);

			summary_rank_nav_five_rise_speed = (Hevo.Sdk.ModuleModel.ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SummaryRank));
			Grid.SetColumn(summary_rank_nav_five_rise_speed, 1); Grid.SetRow(summary_rank_nav_five_rise_speed, 0);
			summary_rank_grid.Children.Add(summary_rank_nav_five_rise_speed);
			summary_rank_nav_list.Add(summary_rank_nav_five_rise_speed);

			summary_rank_nav_five_fall_speed = (Hevo.Sdk.ModuleModel.ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SummaryRank));
			Grid.SetColumn(summary_rank_nav_five_fall_speed, 1); Grid.SetRow(summary_rank_nav_five_fall_speed, 1);
			summary_rank_grid.Children.Add(summary_rank_nav_five_fall_speed);
			(summary_rank_nav_five_fall_speed as ISummaryRankAndWatchAssistConfigurable).IsDescending = false;
			summary_rank_nav_list.Add(summary_rank_nav_five_fall_speed);

			summary_rank_nav_transaction_volume = (Hevo.Sdk.ModuleModel.ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SummaryRank));
			Grid.SetColumn(summary_rank_nav_transaction_volume, 2); Grid.SetRow(summary_rank_nav_transaction_volume, 2);
			summary_rank_grid.Children.Add(summary_rank_nav_transaction_volume);
			summary_rank_nav_list.Add(summary_rank_nav_transaction_volume);

			summary_rank_nav_volume_ratio = (Hevo.Sdk.ModuleModel.ModuleHost.CreateWidget(Hevo.Sdk.ModuleModel.WidgetKeys.SummaryRank));
			Grid.SetColumn(summary_rank_nav_volume_ratio, 1); Grid.SetRow(summary_rank_nav_volume_ratio, 2);
			summary_rank_grid.Children.Add(summary_rank_nav_volume_ratio);
			summary_rank_nav_list.Add(summary_rank_nav_volume_ratio);
		}
		#endregion

		/// <summary>
		/// 综合排名快捷键或者菜单栏
		/// </summary>
		public void summary_rank_keyboard_elf_open(Block id)
		{
			// Sends the entrance tracking action and then follows the same path as the tag clicks.
			Ths.Sdk.CbasControl.SendActionInPage(24833, Hevo.Cbas.CbasBurying._SelfStockSummaryEntrance, new string[] { "个股_综合排名_入口" });
			open_summary_rank(id);
		}

		/// <summary>
		/// Window handlers are removed only if the window was ever created; the bus unsubscriptions
		/// run in every case.
		/// </summary>
		public void Dispose()
		{
			if (_summaryRankWindow != null)
			{
				_summaryRankWindow.PreviewKeyDown -= SummaryRankWindowPreviewKeyDown;
				_summaryRankWindow.Loaded -= SummaryRankWindowLoaded;
				_summaryRankWindow.StateChanged -= _summaryRankWindow_StateChanged;
				_summaryRankWindow.Closing -= _summaryRankWindow_Closing;
			}
			DistributedEventBus.Instance.Unsubscribe<OnlinedArg>(DoRequestData);
			DistributedEventBus.Instance.Unsubscribe<MarketChangedArg>(HandlerMarketChanged);
		}
	}
}
