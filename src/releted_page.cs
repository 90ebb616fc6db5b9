/*
 * Shows two security grids side by side, a block grid in the left 40% and a stock grid in the
 * right 60%, both collapsed at start. The security setter forwards the security to children in the
 * InLayout group. With the groups set in the constructor, that is block_list only, while
 * stock_list sits in Number01, the group that block_list casts to. Each grid resizes to its width
 * on load, if visible, and on every size change.
 */
using Hevo.Core;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace Product.FuturePro
{
	public class releted_page : UserControl, IModuleGroup
	{
		public Widget block_list;
		public Widget stock_list;


		private Hevo.Core.Security _security = Hevo.Core.Security.BadSecurity;
		private bool _securitySetWhileVisible;
		/// <summary>
		/// The flag starts false, so the first assignment made while visible always reaches the
		/// children, even when the value is BadSecurity.
		/// </summary>
		public Hevo.Core.Security security
		{
			get
			{
				return this._security;
			}
			set
			{
				// Setting the same security again after it was set while visible is a no-op, so
				// widgets are not pushed a redundant update.
				if (this._security == value && this._securitySetWhileVisible)
					return;
				this._security = value;
				this._securitySetWhileVisible = this.Visibility == Visibility.Visible;

				// While the page is hidden only the field changes; children keep their old
				// security until it is set again while visible, even to the same one.
				if (!this._securitySetWhileVisible)
					return;
				// Each child is cast to Widget, which holds for the two grids the constructor
				// adds.
				foreach (Widget widget in (this.Content as Grid).Children)
				{
					if ((widget as Widget).CastGroup == WidgetGroups.InLayout)
					{
						(widget as ISecuritySettable).security = value;
					}
				}
			}
		}

		/// <summary>
		/// Creates a security grid in the InLayout group with the smaller font, whose function ends
		/// as forward_block_mid_time. The constructor later sets both grids to forward_security.
		/// </summary>
		static Widget create_security_grid_by_collection_id(Block id, int focuse_index)
		{
			Widget grid = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid);
			grid.CastGroup = WidgetGroups.InLayout;
			(grid as IGridConf).SetGrid(FontKeys.Smaller);
			(grid as IFunctionSettable).hevo_func = hevo_function.direct_block;

			(grid as IFunctionSettable).hevo_func = hevo_function.forward_block_mid_time;

			return grid;
		}

		public releted_page()
		{
			Grid game_grid = new Grid();
			game_grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(40, GridUnitType.Star) });
			game_grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(60, GridUnitType.Star) });
			game_grid.RowDefinitions.Add(new RowDefinition());



			this.block_list = create_security_grid_by_collection_id(Hevo.Core.Blocks.industry_type,0);
			(this.block_list as Border).BorderThickness = new Thickness(0, 0, 1, 0);
			BorderExtension.SetBorderBrushKey(this.block_list as Border, BrushKeys.ContainerBorder);
			
			this.block_list.Loaded += (sender, e) =>
			{
				if (this.block_list.IsVisible)
					(this.block_list as IGridConf).Resize(this.block_list.ActualWidth, false, -1);
			};
			this.block_list.SizeChanged += (sender, e) =>
			{
				(this.block_list as IGridConf).Resize(e.NewSize.Width, false, -1);
			};
			this.block_list.Name = "BlockList";
			// block_list lists Number01 as its cast group, and stock_list is moved into Number01
			// below, which links the two grids.
			this.block_list.CastGroup = WidgetGroups.InLayout;
			(this.block_list as IMarketSupportable).support_markets = new List<Hevo.Core.Market> { Hevo.Core.Markets.ShanghaiStockA, Hevo.Core.Markets.ShanghaiStockB, Hevo.Core.Markets.ShanghaiRisk, Hevo.Core.Markets.ShenzhenStockA, Hevo.Core.Markets.ShenzhenStockB };

			List<WidgetGroup> castgroup = new List<WidgetGroup>();
			castgroup.Add(WidgetGroups.Number01);
			this.block_list.CastGroups = castgroup;

			(this.block_list as IBlockSettable).block = Hevo.Core.Blocks.industry_type;

			(this.block_list as IFunctionSettable).hevo_func = hevo_function.forward_security;

			this.stock_list = create_security_grid_by_collection_id(Hevo.Core.Blocks.industry_type,1);
			this.stock_list.Name = "StockList";
			(this.stock_list as IBoardTypeSettable).SetBoardType(board_type.特色);			
			

			(this.stock_list as IBlockSettable).block = Hevo.Core.Blocks.industry_type;
			(this.stock_list as IFunctionSettable).hevo_func = hevo_function.forward_security;

			Grid.SetColumn(this.stock_list, 1);
			this.stock_list.CastGroup = WidgetGroups.Number01;

			game_grid.Children.Add(this.block_list);
			game_grid.Children.Add(this.stock_list);
			// The stock grid is resized with (true, 0) and the block grid with (false, -1). Loaded
			// acts only while the grid is visible, so a collapsed grid waits for SizeChanged.
			this.stock_list.Loaded += (sender, e) =>
			{
				if (this.stock_list.IsVisible)
					(this.stock_list as IGridConf).Resize(this.stock_list.ActualWidth, true, 0);
			};
			this.stock_list.SizeChanged += (sender, e) =>
			{
				(this.stock_list as IGridConf).Resize(e.NewSize.Width, true, 0);
			};
			this.block_list.Visibility = Visibility.Collapsed;
			this.stock_list.Visibility = Visibility.Collapsed;
			this.Content = game_grid;
		}
	}
}
