/*
 * Lists securities related to the current one, each with a percentage ratio, in a left security
 * grid, and links it to a right grid through widget groups, with a no-result label over each grid.
 * Setting security while the page is visible, or the page becoming visible, runs DoRequest, which
 * fetches a JSON object of code-to-ratio pairs from the info server. DoReqplyReqsecurityHandle
 * resolves those codes into securities, and DoReqplySubReqsecurityHandle feeds CalcData's table to
 * the stock grid and toggles grids and labels. The list_data field carries the parsed pairs
 * between these steps and marks which reply is current.
 */
using Hevo.Core;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes; 


namespace Product.FuturePro
{
	public class AiSimilarityPage : UserControl, ISecuritySettable, IGroupable, IModuleGroup
	{
		#region member

		public Widget stock_list;
		public Widget block_list;
		public Label NoResultLabel1 = new Label() { Content = "无相似个股", VerticalContentAlignment = VerticalAlignment.Center, HorizontalContentAlignment = HorizontalAlignment.Center };
		public Label NoResultLabel2 = new Label() { Content = "无共同板块", VerticalContentAlignment = VerticalAlignment.Center, HorizontalContentAlignment = HorizontalAlignment.Center };

		private Hevo.Core.Security _security = Hevo.Core.Security.BadSecurity;

		/// <summary>
		/// Assigning a different security stores it and starts DoRequest at once only if the page
		/// is visible; while hidden, the new value waits until IsVisibleChanged triggers the
		/// request.
		/// </summary>
		public Hevo.Core.Security security
		{
			get
			{
				return _security;
			}
			set
			{

				if (this._security == value)
				{
					return;
				}

				this._security = value;

				if (Visibility != System.Windows.Visibility.Visible)
					return;
				DoRequest();
			}
		}

		
		private WidgetGroup _CastGroup = WidgetGroups.InLayout;
		public WidgetGroup CastGroup
		{
			get
			{
				return _CastGroup;
			}
			set
			{
				_CastGroup = value;
			}
		}
		#endregion



		/// <summary>
		/// Creates a security-grid widget with the smaller font and the direct_block function;
		/// callers then replace the function and set the block it shows.
		/// </summary>
		static Widget create_security_grid_by_collection_id()
		{
			Widget grid = ModuleHost.CreateWidget(WidgetKeys.SecurityGrid);

			(grid as IGridConf).SetGrid(FontKeys.Smaller);
			(grid as IFunctionSettable).hevo_func = hevo_function.direct_block;

			return grid;
		}



		public AiSimilarityPage()
		{
			// ui
			NoResultLabel1.Visibility = System.Windows.Visibility.Collapsed;
			NoResultLabel2.Visibility = System.Windows.Visibility.Collapsed;
			NoResultLabel1.SetBackgroundKey("PalleteBrush.Background.B1");
			NoResultLabel2.SetBackgroundKey("PalleteBrush.Background.B1");
			NoResultLabel1.BorderThickness = new Thickness(0, 0, 1, 0);
			NoResultLabel1.SetBorderBrushKey("PalleteBrush.Border.Widget");

			// Column 0 takes 60% and column 1 takes 40% of the width (60 and 40 star units). Each
			// grid shares its cell with a no-result label, and visibility decides which of the two
			// shows.
			Grid game_grid = new Grid();
			game_grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(60, GridUnitType.Star) });
			game_grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(40, GridUnitType.Star) });

			this.stock_list = create_security_grid_by_collection_id();

			(this.stock_list as Border).BorderThickness = new Thickness(0, 0, 1, 0);
			BorderExtension.SetBorderBrushKey(this.stock_list as Border, BrushKeys.ContainerBorder);
			// The lists start collapsed, so Loaded can fire while hidden; resizing then waits for
			// SizeChanged, which fires once layout gives the grid a real width.
			this.stock_list.Loaded += (sender, e) =>
			{
				if (this.stock_list.IsVisible)
					(this.stock_list as IGridConf).Resize(this.stock_list.ActualWidth, true, 0);
			};
			this.stock_list.SizeChanged += (sender, e) =>
			{
				(this.stock_list as IGridConf).Resize(e.NewSize.Width, true, 0);
			};

			// stock_list sits in the InLayout group and casts to Number01, the group that
			// block_list joins below, which links the two grids.
			List<WidgetGroup> castgroup = new List<WidgetGroup>();
			this.stock_list.CastGroup = WidgetGroups.InLayout;
			(this.stock_list as IMarketSupportable).support_markets = new List<Hevo.Core.Market> { Hevo.Core.Markets.ShanghaiStockA, Hevo.Core.Markets.ShanghaiStockB, Hevo.Core.Markets.ShanghaiRisk, Hevo.Core.Markets.ShenzhenStockA, Hevo.Core.Markets.ShenzhenStockB };
			castgroup.Add(WidgetGroups.Number01);
			this.stock_list.CastGroups = castgroup;

			(this.stock_list as IBlockSettable).block = Hevo.Core.Blocks.ai_similiarty_type;

			(this.stock_list as IFunctionSettable).hevo_func = hevo_function.forward_security;
			this.block_list = create_security_grid_by_collection_id();

			(this.block_list as IBlockSettable).block = Hevo.Core.Blocks.ai_similarty_belong_block_type;

			(this.block_list as IFunctionSettable).hevo_func = hevo_function.forward_security;

			Grid.SetColumn(this.stock_list, 0);
			Grid.SetColumn(this.block_list, 1);
			Grid.SetColumn(this.NoResultLabel1, 0);
			Grid.SetColumn(this.NoResultLabel2, 1);

			this.block_list.CastGroup = WidgetGroups.Number01;

			game_grid.Children.Add(this.stock_list);
			game_grid.Children.Add(this.block_list);
			game_grid.Children.Add(this.NoResultLabel1);
			game_grid.Children.Add(this.NoResultLabel2);



			this.block_list.Loaded += (sender, e) =>
			{
				if (this.block_list.IsVisible)
					(this.block_list as IGridConf).Resize(this.block_list.ActualWidth, false, -1);
			};
			this.block_list.SizeChanged += (sender, e) =>
			{
				(this.block_list as IGridConf).Resize(e.NewSize.Width, false, -1);
			};
			// Both grids stay collapsed until the first reply, when DoReqplySubReqsecurityHandle
			// chooses between the grids and the labels.
			this.stock_list.Visibility = System.Windows.Visibility.Collapsed;
			this.block_list.Visibility = System.Windows.Visibility.Collapsed;
			this.Content = game_grid;


			// Becoming visible always requests again, even for an unchanged security, so a
			// security stored by the setter while hidden is loaded now.
			this.IsVisibleChanged += (sende, re) =>
			{
				if (this.IsVisible)
				{
					this.DoRequest();
				}
			};

			(this.stock_list as ISetStockPoolDataSettable).AiSimilartyCollapsedEvent += this.CollapsLabel;
		}

		/// <summary>
		/// Handles the stock grid's event: 0 shows the sector grid and hides its label, and 1 does
		/// the reverse. Any other value leaves both as they are, and the stock-side label is never
		/// touched here.
		/// </summary>
		private void CollapsLabel(int type)
		{
			if (type == 0)
			{
				this.block_list.Visibility = System.Windows.Visibility.Visible;
				this.NoResultLabel2.Visibility = System.Windows.Visibility.Collapsed;
			}
			else if (type == 1)
			{
				this.block_list.Visibility = System.Windows.Visibility.Collapsed;
				this.NoResultLabel2.Visibility = System.Windows.Visibility.Visible;
			}
		}

		/// <summary>
		/// Builds the ratio table from the resolved securities and the current list_data and hands
		/// both to the stock grid. It then swaps every grid and label by whether any security came
		/// back: an empty list shows both no-result labels.
		/// </summary>
		public void DoReqplySubReqsecurityHandle(Hevo.Core.SearchLikeSecurityReplyData reply_data)
		{
			Hevo.Core.RealtimeReplyData result = this.CalcData(reply_data.securities, this.list_data);

			(this.stock_list as ISetStockPoolDataSettable).StockPoolData = result;
			(this.stock_list as ILocalSecuritiesSettable).local_securities = reply_data.securities;

			if (reply_data.securities.Count == 0)
			{
				this.stock_list.Visibility = Visibility.Collapsed;
				this.block_list.Visibility = Visibility.Collapsed;
				this.NoResultLabel1.Visibility = Visibility.Visible;
				this.NoResultLabel2.Visibility = Visibility.Visible;
			}
			else
			{
				this.stock_list.Visibility = Visibility.Visible;
				this.block_list.Visibility = Visibility.Visible;
				this.NoResultLabel1.Visibility = Visibility.Collapsed;
				this.NoResultLabel2.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// The JSON must be an object: each property name becomes a code and its value, as text,
		/// becomes the ratio, in document order. All codes are then resolved in one fuzzy request.
		/// Any exception from parsing, the request or CalcData is swallowed, and the page keeps
		/// what it showed.
		/// </summary>
		public async void DoReqplyReqsecurityHandle(Hevo.Core.InfoServerFileReplyData reply_data)
		{
			try
			{
				// A fresh list is made for each reply, and the local reference kept here is what
				// the check after the awaits compares against.
				List<AiSimilaityData> requested_list = this.list_data = new List<AiSimilaityData>();
				JObject obj = JObject.Parse(reply_data.data);

				List<string> all_filelist = new List<string>();

				IEnumerable<JToken> filelistOfJson = obj.Children();

				foreach (JToken o in filelistOfJson)    // 遍历文件列表
				{
					// For a top-level property, Path is its name and Last is its value, so
					// {"123456":"0.85"} gives code 123456 and ratio 0.85.
					string key = o.Path;
					string val = (o.Last.ToString());
					all_filelist.Add(key);
					this.list_data.Add(new AiSimilaityData(key, val));
				}

				// pre-req airesult
				var v2_rsp_99 = await NewProtocol.DataCenter.RequestFuzzySecurityV2(all_filelist);
				var rsp_v2 = v2_rsp_99;
				// The reply object is built on the thread pool, and the await resumes on the
				// captured UI context, so the handler below can change controls.
				Hevo.Core.SearchLikeSecurityReplyData searchLikeSecurityReplyData = await Task.Run(() => new Hevo.Core.SearchLikeSecurityReplyData(rsp_v2));
				// A newer request replaced list_data while this one waited: its reply is dropped.
				if (requested_list != this.list_data)
					return;

				this.DoReqplySubReqsecurityHandle(searchLikeSecurityReplyData);
			}
			catch
			{
			}
		}

		private async void DoRequest()
		{
			// The security code is put into a server path, encoded as GBK bytes and then as Base64
			// before it is sent.
			string str_code = this.security.Code.ToString();
			string path = "/zx/relevantcode.lua?op=get&code=" + str_code;
			string base64 = Convert.ToBase64String(System.Text.Encoding.GetEncoding("gbk").GetBytes(path));
			var v2_rsp_98 = await NewProtocol.DataCenter.RequestInfoServerFileBase64V2(base64);
			var rsp_v2 = v2_rsp_98;
			Hevo.Core.InfoServerFileReplyData infoServerFileReplyData = await Task.Run(() => new Hevo.Core.InfoServerFileReplyData(rsp_v2));
			this.DoReqplyReqsecurityHandle(infoServerFileReplyData);
		}

		#region private function

		/// <summary>
		/// Builds one row per matched security with two quote fields. The first is the ratio as a
		/// percentage with one decimal; the second is whether the shared overlap control already
		/// has that security added against the page's security. Example: ratio "0.8532" becomes
		/// 85.32 and shows as "85.3%".
		/// </summary>
		Hevo.Core.RealtimeReplyData CalcData(List<Hevo.Core.Security> securities,List<AiSimilaityData> list_data)
		{
			Dictionary<Hevo.Core.Security, Dictionary<Hevo.Core.Field, object>> item = new Dictionary<Hevo.Core.Security, Dictionary<Hevo.Core.Field, object>>();

			foreach (AiSimilaityData data in list_data)
			{
				// Matching compares code text only, so one code can match securities in several
				// markets.
				List<Hevo.Core.Security> l = securities.FindAll(i => i.Code.ToString() == data.code);
				foreach (Hevo.Core.Security security in l)
				{           
					// A code with a single match is always used. With several matches, only the
					// Shanghai or Shenzhen A-share ones are kept, and if none of them is A-share
					// the code is dropped.
					if (l.Count <= 1 || security.Market.IsOneOfShanghaiShenzhenStockA())
					{
						Dictionary<Hevo.Core.Field, object> table = new Dictionary<Hevo.Core.Field, object>();
						Hevo.Core.QuoteField f1 = Hevo.Core.Data.DataModelConstants.GetQuoteField(900010);
						Hevo.Core.QuoteField f2 = Hevo.Core.Data.DataModelConstants.GetQuoteField(900011);
						double temp = (Convert.ToDouble(data.ratio))*100;
						table[f1] = temp.ToString("F1")+"%";
						// The overlap control lives on a shared singleton and is created on first
						// use with this page's current security; later calls reuse it.
						if (DrawLineTools_instance.instance.m_overlap_control == null)
						{
							DrawLineTools_instance.instance.m_overlap_control = new OverlappedControl(true, this.security);
						}
						bool is_added = DrawLineTools_instance.instance.m_overlap_control.is_add_security(this.security, security);
						table[f2] = is_added;
						// If two entries resolve to the same security, the later entry's row
						// replaces the earlier one.
						item[security] = table;
					}

				}
			}
			Hevo.Core.RealtimeReplyData result = new Hevo.Core.RealtimeReplyData(item);

			return result;
		}

		/// <summary>
		/// Entries of the latest parsed reply, in JSON order. The list is replaced, not cleared,
		/// for each reply, so its reference identifies the current request.
		/// </summary>
		List<AiSimilaityData> list_data = new List<AiSimilaityData>();
		#endregion
	}

	/// <summary>
	/// Holds one code and its ratio as raw strings. The ratio is parsed as a number only in
	/// CalcData, where a non-numeric value throws.
	/// </summary>
	public class AiSimilaityData
	{
		public string code = string.Empty;
		public string ratio = string.Empty;

		public AiSimilaityData(string c, string r)
		{
			this.code = c;
			this.ratio = r;
		}



	}
}
