using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.UI;
using static Hevo.UI.Theme;
using Hevo.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Ths.Sdk;
using OptionKindType = Hevo.Interface.PaintGridInterface.OptionKindType;

namespace Product.FuturePro.Option
{
	public class OptionDataFilterBaseCtl : UserControl, IMarketChanged
	{
		/// <summary>
		/// Display labels used as button text and filter choices; SYYF is excluded from reload
		/// flagging in OnFilterChanged, and MORE is the trailing entry of the fold drop-down.
		/// </summary>
		public static readonly string ALL = "全部";
		public static readonly string ALLEn = "all";
		public static readonly string ALLNUMBER = "全部合约";
		public static readonly string Number = "Number";
		public static readonly string CALL = "认购";
		public static readonly string PUT = "认沽";
		public static readonly string INMONEY = "实值";
		public static readonly string OUTMONEY = "虚值";
		public static readonly string SYYF = "所有月份";
		public static readonly string CJLQ5 = "成交量前5";
		public static readonly string CCLQ5 = "持仓量前5";
		public static readonly string ZFQ5 = "涨幅前5";
		public static readonly string DFQ5 = "跌幅前5";
		public static readonly string YHBDLQ5 = "隐含波动率前5";
		public static readonly string ZHULI = "主力";
		public static readonly string MORE = "更多";

		public static readonly string ZHULIAN = "主连";

		public static readonly string BTSZ = "表头设置";


		public static readonly int DropDownIconWidth = 39;
		/// <summary>
		/// GetBtnModelItemWidth adds three of these margins, 24 units in all, to each measured
		/// label width.
		/// </summary>
		public static readonly int ButtonMargin = 8;
		public static readonly int SimpleButtonWidth = 46;
		public static readonly int ExtraButtonWidth = 68;
		public static readonly int RowHeight = 24;
		public static readonly int SecondRowMinWidth = 500;
		public static readonly int DefaultExchangeButtonWidth = 112;
		/// <summary>
		/// Defaults to false; UpdateBtnListLayout sets it to true when the selected button ends up
		/// in the fold drop-down, and clears it at the start of each layout pass.
		/// </summary>
		public static readonly DependencyProperty IsBorderHighLightProperty = DependencyProperty.Register(nameof(IsBorderHighLight), typeof(bool), typeof(OptionDataFilterBaseCtl), new PropertyMetadata(false));

		protected readonly string _guid = Guid.NewGuid().ToString("D");
		protected bool _isDiy;

		protected bool _needlinkOtherCtl;
		protected string _configKey = string.Empty;
		/// <summary>
		/// Numeric format for strike prices, passed to ExercisePriceListCtl.SetExpirePriceList;
		/// InitOptionSecuritiesAsync switches it between "F0" and "F3" by the option market of the
		/// first returned contract.
		/// </summary>
		protected string _exercisePriceF = "F0";
		protected OptionKind _selectedOption;
		/// <summary>
		/// Holds OrderAscending, which decides the strike sort direction everywhere here; it is
		/// saved back through SaveOptionConfig when the sort order changes.
		/// </summary>
		protected OptionDataFilterModel _config;
		/// <summary>
		/// Last accepted MarketChanged time; the default DateTime.MinValue lets the first matching
		/// market change through the one-hour throttle.
		/// </summary>
		protected DateTime _lastMarketChangedTime;
		/// <summary>
		/// Last full reload time in UpdateAllData; a full reload runs at most once a minute.
		/// </summary>
		protected DateTime _lastRequestFilteDataTime;
		protected OptionDataBoardType _boardType;
		protected LayoutWindow _ownerWindow;
		protected List<QuoteField> _optionFieldsList = new List<QuoteField>();
		protected List<QuoteField> _optionArgFields = new List<QuoteField>();
		protected OptionChainCtl _optionGridCtl;
		/// <summary>
		/// Keyed by button DisplayText; OnFilterChanged sets entries to true to mark grids that
		/// must be rebuilt.
		/// </summary>
		protected Dictionary<string, bool> _isReloadGridCtlDic = new Dictionary<string, bool>();
		/// <summary>
		/// Expiry date as "yyyy/MM/dd" per security key, written in ClassifySecurity.
		/// </summary>
		protected Dictionary<string, string> _optionExpireDayDic = new Dictionary<string, string>();
		/// <summary>
		/// Distinct strike keys per security key; a key is the strike number as text, with an "A"
		/// suffix when the contract name ends in 'A', so "3.1" and "3.1A" are kept as different
		/// strikes.
		/// </summary>
		protected Dictionary<string, List<string>> _exercisePriceDic = new Dictionary<string, List<string>>();
		protected Dictionary<string, string> _expireTextDic = new Dictionary<string, string>();
		protected Dictionary<string, int> _expireDateDic = new Dictionary<string, int>();
		/// <summary>
		/// Per security key, each call contract mapped to its strike key, rebuilt in strike order
		/// by OrderExercisePriceList; _putExercisePriceDic below is the put counterpart.
		/// </summary>
		protected Dictionary<string, Dictionary<Security, string>> _callExercisePriceDic = new Dictionary<string, Dictionary<Security, string>>();
		protected Dictionary<string, Dictionary<Security, string>> _putExercisePriceDic = new Dictionary<string, Dictionary<Security, string>>();
		/// <summary>
		/// Per security key, contracts ranked by value in descending order; the code relies on the
		/// rebuilt dictionaries enumerating in that sorted order, which GetMatchedKeyValuePair uses
		/// to take the top or bottom entries.
		/// </summary>
		protected ConcurrentDictionary<string, Dictionary<Security, double>> _callVolumeDic = new ConcurrentDictionary<string, Dictionary<Security, double>>();
		protected Dictionary<string, Dictionary<Security, double>> _callPostionDic = new Dictionary<string, Dictionary<Security, double>>();
		protected Dictionary<string, Dictionary<Security, double>> _callVolatilityDic = new Dictionary<string, Dictionary<Security, double>>();
		protected Dictionary<string, Dictionary<Security, double>> _callRiseFallDic = new Dictionary<string, Dictionary<Security, double>>();
		protected Dictionary<string, Dictionary<Security, double>> _putVolumeDic = new Dictionary<string, Dictionary<Security, double>>();
		protected Dictionary<string, Dictionary<Security, double>> _putPostionDic = new Dictionary<string, Dictionary<Security, double>>();
		protected Dictionary<string, Dictionary<Security, double>> _putVolatilityDic = new Dictionary<string, Dictionary<Security, double>>();
		protected Dictionary<string, Dictionary<Security, double>> _putRiseFallDic = new Dictionary<string, Dictionary<Security, double>>();
		/// <summary>
		/// Last price of the underlying per security key, written by FillGridData and by the grid's
		/// last-price callback, and read when building grids and info borders.
		/// </summary>
		protected Dictionary<string, double> _latestPriceDic = new Dictionary<string, double>();
		/// <summary>
		/// Quote fields of each underlying from OptionCommon.RequestLastPriceAsync, handed to the
		/// grid through SetFutureInfo.
		/// </summary>
		protected Dictionary<Security, Dictionary<Field, object>> _securityInfoDic = new Dictionary<Security, Dictionary<Field, object>>();
		/// <summary>
		/// Holds only contracts whose security name ends in 'A'; lookups here decide whether a
		/// strike key gets the "A" suffix when rankings are rebuilt.
		/// </summary>
		protected Dictionary<Security, string> _securityNameDic = new Dictionary<Security, string>();

		protected Grid _mainGrid = new Grid();

		/// <summary>
		/// Starts as Security.BadSecurity; updated from the selected button in UpdateBtnListLayout
		/// and from grid selections.
		/// </summary>
		public Security SelectedFutureSecurity { get; protected set; } = Security.BadSecurity;

		/// <summary>
		/// Every button in display order; FlatOptionBtnList and FoldOptionBtnList are rebuilt from
		/// it by UpdateBtnListLayout, so it is the source of truth for the row.
		/// </summary>
		public List<OptionButtonModel> AllOptionBtnList { get; protected set; } = new List<OptionButtonModel>();

		public ObservableCollection<OptionButtonModel> FlatOptionBtnList { get; protected set; } = new ObservableCollection<OptionButtonModel>();

		public ObservableCollection<OptionButtonModel> FoldOptionBtnList { get; protected set; } = new ObservableCollection<OptionButtonModel>();

		/// <summary>
		/// May be null; every use below checks it before touching it.
		/// </summary>
		protected ComboBox FoldModelComBox;

		public bool IsBorderHighLight
		{
			get => (bool)GetValue(IsBorderHighLightProperty);
			set => SetValue(IsBorderHighLightProperty, value);
		}
		public event Action<Security> FuturesSecuritySelectionChangedEvent;

		public event Action<Security> OptionSecuritySelectionChangedEvent;

		public event Action<string, Security, bool> CollapsedSecurityGridEvent;

		public event Action<string, Security, bool> VisibleSecurityGridEvent;

		/// <summary>
		/// A public delegate field rather than an event, raised from UpdateBtnListLayout with the
		/// option market code, option display name, button text, extra text and security.
		/// </summary>
		public Action<string, string, string, string, Security> MonthSelectionChangedEvent;

		/// <summary>
		/// InitTreeView is virtual and runs here, so a derived override executes before the derived
		/// constructor body has run.
		/// </summary>
		public OptionDataFilterBaseCtl(LayoutWindow ownerWindow, bool isDiy)
		{
			this._ownerWindow = ownerWindow;
			this._isDiy = isDiy;
			this.InitTreeView();
		}

		/// <summary>
		/// Stores the new sort direction, re-sorts the stored strike dictionaries for every button,
		/// marks other buttons for reload, redraws and persists the config. Temporary buttons carry
		/// their own key instead of one built from security, text and serial flag.
		/// ResetGridDataAsync is started without being awaited, so saving the config does not wait
		/// for the redraw.
		/// </summary>
		protected void OptionGridCtl_SortOrderTypeChanged(bool ascending)
		{
			this._config.OrderAscending = ascending;
			foreach (OptionButtonModel button in this.AllOptionBtnList)
			{
				var key = OptionCommon.GetSecuirtyKey(button.Security, button.DisplayText, button.ExtraText == OptionCommon.SerialText);
				if (button is TemporaryButtonModel)
					key = (button as TemporaryButtonModel).Key;
				if (this._callExercisePriceDic.TryGetValue(key, out var dic1) && this._putExercisePriceDic.TryGetValue(key, out var dic2))
					this.OrderExercisePriceList(key, dic1, dic2);
			}
			this.OnFilterChanged();
			this.ResetGridDataAsync();
			this.SaveOptionConfig(this._config);
		}

		/// <summary>
		/// Future selection is forwarded before option selection, and the process message is sent
		/// last with the option security.
		/// </summary>
		protected void OptionGridCtl_SecuritySelectionChangedEvent(Security futureSecurity, Security optionSecurity)
		{
			this.OnSelectedFuturesSecurityChanged(futureSecurity);
			this.OnSelectedOptionSecurityChanged(optionSecurity);
			FutureOrderHelper.SendFutureProcessStrMessage(optionSecurity);
		}

		/// <summary>
		/// The key is built the same way as in ClassifySecurity, so a pushed price replaces the one
		/// FillGridData stored for that month.
		/// </summary>
		protected void OptionGridCtl_LastPriceChangedEvent(double lastPrice, Security security, string month, bool isSerial)
		{
			var key = OptionCommon.GetSecuirtyKey(security, month, isSerial);
			this._latestPriceDic[key] = lastPrice;
		}

		/// <summary>
		/// Header changes raised by this control are ignored; for others, pushes are stopped before
		/// the grid's columns are replaced.
		/// </summary>
		protected  void OptionCommon_GridHeaderChangedEvent(FrameworkElement sender, List<Hevo.Sdk.ModuleModel.RelatedQuotationDefinition> headList)
		{
			if (sender != this && this._optionGridCtl != null)
			{
				this.PushStop();
				this._optionGridCtl.SetGridColumnHeaders(headList);
			}
		}

		/// <summary>
		/// Relays a child grid's collapse request to subscribers of CollapsedSecurityGridEvent;
		/// VisibleSecurityGrid below does the same for expansion.
		/// </summary>
		private async void CollapsedSecurityGrid(string btnKey, Security security, bool isSerialOption)
		{
			CollapsedSecurityGridEvent?.Invoke(btnKey, security, isSerialOption);
		}

		private async void VisibleSecurityGrid(string btnKey, Security security, bool isSerialOption)
		{
			VisibleSecurityGridEvent?.Invoke(btnKey, security, isSerialOption);
		}

		/// <summary>
		/// Base version only makes _mainGrid the content; derived classes can override it to build
		/// their own tree.
		/// </summary>
		protected virtual void InitTreeView()
		{
			this.Content = _mainGrid;
		}

		/// <summary>
		/// Bad or null securities are dropped; the selection is recorded even with fewer than two
		/// buttons, but the change event is raised only when the row has at least two buttons.
		/// </summary>
		protected void OnSelectedFuturesSecurityChanged(Security security)
		{
			if (Security.IsNullOrBad(security))
				return;
			this.SelectedFutureSecurity = security;
			if (this.AllOptionBtnList.Count < 2)
				return;
			this.FuturesSecuritySelectionChangedEvent?.Invoke(security);
		}

		protected void OnSelectedOptionSecurityChanged(Security security)
		{
			if (Security.IsNullOrBad(security))
				return;
			this.OptionSecuritySelectionChangedEvent?.Invoke(security);
		}

		/// <summary>
		/// Decides how many buttons fit in totalWidth by summing GetBtnModelItemWidth in order
		/// until the running total passes the limit, then lays out the row and shows or hides the
		/// fold drop-down.
		/// </summary>
		protected virtual void SetFolderModelList(double totalWidth)
		{
			if (this.AllOptionBtnList.Count == 0)
				return;
			double usedWidth = 0.0;
			int fittingCount = 0;
			foreach (OptionButtonModel optionButton in this.AllOptionBtnList)
			{
				usedWidth += this.GetBtnModelItemWidth(optionButton);
				if (totalWidth < usedWidth)
					break;
				++fittingCount;
			}
			// All buttons stay flat when all of them fit or the row has fewer than three buttons.
			if (fittingCount == this.AllOptionBtnList.Count || this.AllOptionBtnList.Count < 3)
			{
				this.UpdateBtnListLayout(this.AllOptionBtnList.Count);
				if (this.FoldModelComBox != null)
				{
					this.FoldModelComBox.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				// When exactly one button would be left over, one more is folded: with four
				// buttons 60 wide and totalWidth 200, three fit (180 of 200), fittingCount drops
				// from 3 to 2 and two buttons go to the drop-down. If even the first button does
				// not fit, fittingCount is 0 and UpdateBtnListLayout still keeps that first button
				// flat.
				if (fittingCount > 1 && fittingCount == this.AllOptionBtnList.Count - 1)
					--fittingCount;
				this.UpdateBtnListLayout(fittingCount);
				// The MORE entry goes after the folded buttons because UpdateBtnListLayout has
				// just cleared and refilled FoldOptionBtnList.
				this.FoldOptionBtnList.Add(new OptionButtonModel()
				{
					ComboboxText = OptionDataFilterBaseCtl.MORE
				});
				if (this.FoldModelComBox != null)
				{
					// IsBorderHighLight was set during layout when the selected button is folded;
					// the combo then keeps showing that button instead of the MORE text.
					if (!this.IsBorderHighLight)
						this.FoldModelComBox.Text = OptionDataFilterBaseCtl.MORE;
					this.FoldModelComBox.Visibility = Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// Puts the first max buttons, and always the first button, into FlatOptionBtnList and the
		/// rest into FoldOptionBtnList, tracking the selected button's security and highlight state
		/// on the way.
		/// </summary>
		protected void UpdateBtnListLayout(int max)
		{
			this.IsBorderHighLight = false;
			this.FlatOptionBtnList.Clear();
			this.FoldOptionBtnList.Clear();
			int num = 0;
			foreach (OptionButtonModel optionButton in this.AllOptionBtnList)
			{
				if (optionButton.IsSelected)
					this.SelectedFutureSecurity = optionButton.Security;
				// The num == 0 test keeps the first button flat even when max is 0.
				if (num < max || num == 0)
				{
					this.FlatOptionBtnList.Add(optionButton);
					// For DIY pages the month change is passed on only after the first layout,
					// since _needlinkOtherCtl becomes true at the end of the first call, and never
					// for the first button.
					if (this._isDiy && this._needlinkOtherCtl && (optionButton.IsSelected && num != 0))
					{
						this.MonthSelectionChangedEvent?.Invoke(this._selectedOption.market_code, this._selectedOption.display_name, optionButton.DisplayText, optionButton.ExtraText, optionButton.Security);
					}
				}
				else
				{
					this.FoldOptionBtnList.Add(optionButton);
					// A selected folded button becomes the combo's selected item and turns on the
					// border highlight.
					if (optionButton.IsSelected && this.FoldModelComBox != null)
					{
						this.FoldModelComBox.SelectedItem = optionButton;
						this.IsBorderHighLight = true;
					}
				}
				++num;
			}
			this._needlinkOtherCtl = true;
		}

		/// <summary>
		/// Fetches the option contracts for selectedSecurity and classifies them; an empty or null
		/// result leaves all stored tables as they were.
		/// </summary>
		protected async Task InitOptionSecuritiesAsync(
		  string selectedBtnKey,
		  Security selectedSecurity,
		  bool isSerialOption,
		  bool updateGrid)
		{
			List<Security> securities = await OptionCommon.GetOptionSecuritiesAsync(selectedSecurity, isSerialOption);
			if (securities == null || securities.Count == 0)
			{
				return;
			}
			// The format choice depends only on the first contract's market.
			this._exercisePriceF = securities[0].Market.IsOneOf(Markets.SHANGFOption, Markets.SHENFOption) ? "F3" : "F0";
			await this.ClassifySecurity(selectedBtnKey, securities, selectedSecurity, isSerialOption, updateGrid);
		}

		/// <summary>
		/// Requests quotes and sensitivity values for all contracts, then files each contract under
		/// a security key with its strike key, call or put side, expiry text, days left and ranking
		/// values. Results are collected in local dictionaries and only copied into the shared
		/// fields, in sorted form, by OrderExercisePriceList and OrderSimilarDataDictionary at the
		/// end. Financial (non-futures) kinds are grouped by month; futures kinds go under the
		/// single key of selectedBtnKey. Any exception is logged and swallowed, so partially filled
		/// shared tables can remain.
		/// </summary>
		protected async Task ClassifySecurity(
		  string selectedBtnKey,
		  List<Security> securities,
		  Security belongSecurity,
		  bool isSerialOption,
		  bool updateGrid)
		{
			try
			{
				List<string> monthList = new List<string>();
				Dictionary<string, Dictionary<Security, string>> callMonthExePriceDic = new Dictionary<string, Dictionary<Security, string>>();
				Dictionary<string, Dictionary<Security, string>> putMonthExePriceDic = new Dictionary<string, Dictionary<Security, string>>();
				Dictionary<Security, string> callExePriceDic = new Dictionary<Security, string>();
				Dictionary<Security, string> putExePriceDic = new Dictionary<Security, string>();
				Dictionary<string, Dictionary<Security, double>> callVolumeDic = new Dictionary<string, Dictionary<Security, double>>();
				Dictionary<string, Dictionary<Security, double>> callPostionDic = new Dictionary<string, Dictionary<Security, double>>();
				Dictionary<string, Dictionary<Security, double>> callVolatilityDic = new Dictionary<string, Dictionary<Security, double>>();
				Dictionary<string, Dictionary<Security, double>> callRiseFallDic = new Dictionary<string, Dictionary<Security, double>>();
				Dictionary<string, Dictionary<Security, double>> putVolumeDic = new Dictionary<string, Dictionary<Security, double>>();
				Dictionary<string, Dictionary<Security, double>> putPostionDic = new Dictionary<string, Dictionary<Security, double>>();
				Dictionary<string, Dictionary<Security, double>> putVolatilityDic = new Dictionary<string, Dictionary<Security, double>>();
				Dictionary<string, Dictionary<Security, double>> putRiseFallDic = new Dictionary<string, Dictionary<Security, double>>();
				// Quotes use _optionFieldsList and sensitivity parameters use _optionArgFields;
				// the reply wrappers index the values by security.
				var realtimeResponse = await NewProtocol.DataCenter.RequestRealtimeV2(securities, this._optionFieldsList);
				RealtimeReplyData callPutreply = new RealtimeReplyData(realtimeResponse, securities, this._optionFieldsList);
				realtimeResponse.Reset();
				SensitiveParameterReplyData putCallSensitiveReply = new SensitiveParameterReplyData(await OptionCommon.RequestOptionArgFieldsAsync(securities, this._optionArgFields), securities, this._optionArgFields);
				string lastExpireday = string.Empty;
				int nextExerciseDay = 0;
				OptionKind currentOption = this._selectedOption;
				// On BIG_DIFF boards the option kind is looked up from the underlying instead of
				// using _selectedOption: a match on link_code, or for futures and spot a match on
				// futures_code with the last four characters of the code removed, so a
				// six-character code is compared by its first two characters.
				if (this._boardType == OptionDataBoardType.BIG_DIFF)
				{
					bool isfutures = belongSecurity.Market.IsFutureOrSpot();
					string securityCode = belongSecurity.Code.ToString();
					if (securityCode.Length > 4 & isfutures)
						securityCode = belongSecurity.Code.ToString().Substring(0, belongSecurity.Code.ToString().Length - 4);
					currentOption = OptionCommon.AllOptionKinds.Find((Predicate<OptionKind>)(kind => kind.link_code == belongSecurity.Code.ToString() || (isfutures && kind.futures_code == securityCode)));
				}
				foreach (Security security in securities)
				{
					if (callPutreply.data.ContainsKey(security))
					{
						Dictionary<Field, object> dic = callPutreply.data[security];
						if (dic.Keys.Contains(QuoteFields.option_callput_flag) && dic.Keys.Contains(QuoteFields.option_exercise_price) && dic.Keys.Contains(QuoteFields.option_exercise_day))
						{
							// When no option kind is known, the method returns at the first usable
							// contract and nothing is stored for this call.
							if (currentOption == null)
								return;
							// For non-futures kinds the contract must carry the expiry field for
							// its market, and the two markets named below also need option_info; a
							// contract without them ends the whole method, not just this item.
							if (currentOption.is_futures != "1")
							{
								if (security.Market.Equals(Markets.IndexOption) && !dic.ContainsKey(QuoteFields.option_exercise_day) || !security.Market.Equals(Markets.IndexOption) && !dic.ContainsKey(QuoteFields.option_expire_day))
									return;
								if (security.Market.IsOneOf(Markets.SHANGFOption, Markets.SHENFOption) && !dic.ContainsKey(QuoteFields.option_info))
									return;
							}
							// The strike key comes from the price as a double, so formatting
							// follows double.ToString, and the security name suffix check below
							// may append "A".
							string strExercisePriceKey = dic[QuoteFields.option_exercise_price].ValueAsDouble().ToString();
							if (dic.ContainsKey(QuoteFields.security_name) && dic[QuoteFields.security_name].ValueAsString().EndsWith('A'))
							{
								strExercisePriceKey += "A";
								this._securityNameDic[security] = dic[QuoteFields.security_name].ValueAsString();
							}
							if (!string.IsNullOrEmpty(strExercisePriceKey))
							{
								string newExpireday = currentOption.is_futures != "1" ? (security.Market.Equals(Markets.IndexOption) ? dic[QuoteFields.option_exercise_day].ValueAsString() : dic[QuoteFields.option_expire_day].ValueAsString()) : dic[QuoteFields.option_exercise_day].ValueAsString();
								// For a yyyyMMdd string, characters 2 to 5 are the two-digit year
								// followed by the two-digit month, parsed as an int such as yyMM.
								// If the value repeats or does not parse, nextExerciseDay keeps
								// the value from an earlier contract.
								if (newExpireday.Length >= 6 && lastExpireday != newExpireday && int.TryParse(newExpireday.Substring(2, 4), out int Exerciseday))
								{
									lastExpireday = newExpireday;
									nextExerciseDay = Exerciseday;
								}
								// Non-futures kinds use the yyMM number as the month key, which
								// stays "0" until some contract yields a valid expiry; futures
								// kinds take the month from the underlying's code.
								string monthKey = currentOption.is_futures != "1" ? nextExerciseDay.ToString() : OptionCommon.GetMonthFromCode(belongSecurity.Code.ToString());
								// Records the month of each contract in a table shared through
								// OptionCommon.
								OptionCommon.OptionSecuritesMonthDic[security] = monthKey;
								// Non-BIG_DIFF boards process every contract; BIG_DIFF boards keep
								// only contracts whose expiry OptionCommon treats as temporary.
								if (OptionCommon.IsTemporaryOption(lastExpireday) || this._boardType != OptionDataBoardType.BIG_DIFF)
								{
									string key = OptionCommon.GetSecuirtyKey(belongSecurity, monthKey, isSerialOption);
									DateTime dateTime;
									// If lastExpireday does not parse, dateTime stays
									// DateTime.MinValue, the day count comes out negative and is
									// clamped to 0 below.
									DateTime.TryParseExact(lastExpireday, "yyyyMMdd", (IFormatProvider)null, System.Globalization.DateTimeStyles.None, out dateTime);
									this._optionExpireDayDic[key] = dateTime.ToString("yyyy/MM/dd");
									int day = dateTime.Subtract(DateTime.Today).Days;
									day = day < 0 ? 0 : day;
									string expireText = dateTime.ToString("yyyy-MM-dd") + "到期，剩余" + day.ToString() + "天";
									// BIG_DIFF boards show no expiry text.
									if (this._boardType == OptionDataBoardType.BIG_DIFF)
										expireText = "";
									// Month keys are added once each and only once a real expiry
									// month has been seen.
									if (nextExerciseDay != 0 && !monthList.Contains(monthKey))
										monthList.Add(monthKey);
									// Adds the strike key to the key's distinct strike list,
									// creating the list on first use.
									if (this._exercisePriceDic.ContainsKey(key))
									{
										if (!this._exercisePriceDic[key].Contains(strExercisePriceKey))
											this._exercisePriceDic[key].Add(strExercisePriceKey);
									}
									else
										this._exercisePriceDic.Add(key, new List<string>()
									{
										strExercisePriceKey
									});
									// A flag of "C" means call; every other flag value is treated
									// as put.
									if (dic[QuoteFields.option_callput_flag].ValueAsString().Equals("C"))
									{
										// Non-futures contracts with a known month go into a
										// per-month table; futures contracts go into one flat
										// table where a repeated security keeps its first strike.
										if (currentOption.is_futures != "1" && nextExerciseDay != 0)
										{
											if (!callMonthExePriceDic.ContainsKey(monthKey))
												callMonthExePriceDic.Add(monthKey, new Dictionary<Security, string>()
												{
													{
														security,
														strExercisePriceKey
													}
												});
											else
												callMonthExePriceDic[monthKey].Add(security, strExercisePriceKey);
										}
										else if (!callExePriceDic.ContainsKey(security))
											callExePriceDic.Add(security, strExercisePriceKey);
									}
									else if (currentOption.is_futures != "1" && nextExerciseDay != 0)
									{
										if (!putMonthExePriceDic.ContainsKey(monthKey))
											putMonthExePriceDic.Add(monthKey, new Dictionary<Security, string>()
											{
												{
													security,
													strExercisePriceKey
												}
											});
										else
											putMonthExePriceDic[monthKey].Add(security, strExercisePriceKey);
									}
									else if (!putExePriceDic.ContainsKey(security))
										putExePriceDic.Add(security, strExercisePriceKey);
									// Expiry text and day count are overwritten by each contract
									// under the same key, so the last one processed wins.
									this._expireTextDic[key] = expireText;
									this._expireDateDic[key] = day;
									// Volume, position and rise come from the quote reply; implied
									// volatility is recorded only for contracts present in the
									// sensitivity reply.
									this.SetDictionaryData(security, dic, (Dictionary<Field, object>)null, QuoteFields.transaction_volume, callVolumeDic, putVolumeDic, key);
									this.SetDictionaryData(security, dic, (Dictionary<Field, object>)null, QuoteFields.position, callPostionDic, putPostionDic, key);
									this.SetDictionaryData(security, dic, (Dictionary<Field, object>)null, QuoteFields.rise_percentage, callRiseFallDic, putRiseFallDic, key);
									if (putCallSensitiveReply.data.TryGetValue(security, out var sensitiveDic))
										this.SetDictionaryData(security, dic, sensitiveDic, QuoteFields.implied_volatility, callVolatilityDic, putVolatilityDic, key);
								}
							}
						}
					}
				}
				// Months are sorted as text; yyMM values of equal length sort in date order.
				if (currentOption.is_futures != "1")
				{
					monthList = monthList.OrderBy(x => x).ToList();
					foreach (string str in monthList)
					{
						string key = OptionCommon.GetSecuirtyKey(belongSecurity, str, isSerialOption);
						// Strikes for a month are stored only when both call and put tables exist
						// for it; rankings are stored for whichever sides have data.
						if (callMonthExePriceDic.ContainsKey(str) && putMonthExePriceDic.ContainsKey(str))
							this.OrderExercisePriceList(key, callMonthExePriceDic[str], putMonthExePriceDic[str]);
						this.OrderSimilarDataDictionary(key, callVolumeDic, callPostionDic, callVolatilityDic, callRiseFallDic, putVolumeDic, putPostionDic, putVolatilityDic, putRiseFallDic);
					}
					// Month buttons are refreshed only for non-serial loads that asked for a grid
					// update.
					if (updateGrid && !isSerialOption)
					{
						await this.UpdateFinancialMonth(monthList, belongSecurity);
						return;
					}
				}
				else
				{
					// Futures kinds use the button key rather than a month, so the strike and
					// ranking tables land under the key FillGridData builds from the same button.
					string key = OptionCommon.GetSecuirtyKey(belongSecurity, selectedBtnKey, isSerialOption);
					this.OrderExercisePriceList(key, callExePriceDic, putExePriceDic);
					this.OrderSimilarDataDictionary(key, callVolumeDic, callPostionDic, callVolatilityDic, callRiseFallDic, putVolumeDic, putPostionDic, putVolatilityDic, putRiseFallDic);
				}
			}
			catch (Exception ex)
			{
				APMLogger.AddQuoteExceptionAndLocal(ex, "OptionPage.ClassifySecurity", "ClassifySecurity error:" + ex.ToString());
			}
		}

		/// <summary>
		/// Needs ClassifySecurity to have stored strikes and a day count under the key; otherwise
		/// it returns quietly. It fetches the underlying's last price, caches it under the key and
		/// on the grid, then builds the grid synchronously on the UI dispatcher. Errors are logged
		/// with the month and security.
		/// </summary>
		protected async Task FillGridData(string btnKey, Security selectedSecurity, bool isSerialOption, bool hideControl = false, bool isFold = true)
		{
			string key;
			try
			{
				key = OptionCommon.GetSecuirtyKey(selectedSecurity, btnKey, isSerialOption);
				// Any missing strike list, empty strike list or missing day count stops the fill
				// before a price request is made.
				if (this._exercisePriceDic.Count == 0 || !this._exercisePriceDic.ContainsKey(key) || (this._exercisePriceDic[key].Count == 0 || !this._expireDateDic.ContainsKey(key)))
					return;
				Dictionary<Field, object> securityInfo = await OptionCommon.RequestLastPriceAsync(selectedSecurity);
				double lastPrice = OptionCommon.GetLatestPrice(securityInfo);
				this._latestPriceDic[key] = lastPrice;
				this._securityInfoDic[selectedSecurity] = securityInfo;
				if (this._optionGridCtl == null)
					return;
				this._optionGridCtl.LastPriceDic[selectedSecurity] = lastPrice;
				// Dispatcher.Invoke blocks this task until the grid controls have been filled on
				// the UI thread.
				Application.Current.Dispatcher.Invoke((Action)(() => this.SetOptionGridInformation(key, selectedSecurity, btnKey, isSerialOption, hideControl, isFold)));
			}
			catch (Exception ex)
			{
				APMLogger.AddQuoteExceptionAndLocal(ex, "OptionPage.FillGridData", "Month=" + btnKey + ", Security=" + selectedSecurity + " FillGridData error:" + ex.ToString() + ".");
			}
		}

		/// <summary>
		/// Adds one field value of one contract to the call or put ranking under key, summing when
		/// the same contract is added again.
		/// </summary>
		private void SetDictionaryData(
		  Security security,
		  Dictionary<Field, object> dic,
		  Dictionary<Field, object> sensitiveDic,
		  QuoteField field,
		  Dictionary<string, Dictionary<Security, double>> callDataDic,
		  Dictionary<string, Dictionary<Security, double>> putDataDic,
		  string key)
		{
			object objectOne;
			// When sensitiveDic is given its TryGetValue overwrites objectOne, so the value comes
			// from the sensitivity reply alone, and a field missing there yields null and returns.
			dic.TryGetValue(field, out objectOne);
			if (sensitiveDic != null)
				sensitiveDic.TryGetValue(field, out objectOne);
			if (objectOne == null)
				return;
			double val = objectOne.ValueAsDouble();
			// A missing volume counts as 0, so the contract still ranks last instead of dropping
			// out; NaN for any other field skips the contract.
			if (double.IsNaN(val) && field == QuoteFields.transaction_volume)
				val = 0.0;
			if (double.IsNaN(val) || !dic.TryGetValue(QuoteFields.option_callput_flag, out var objectTwo))
				return;
			// The call or put side is read from the quote dictionary even when the value came from
			// the sensitivity reply.
			if (objectTwo.ValueAsString().Equals("C"))
			{
				if (!callDataDic.ContainsKey(key))
				{
					callDataDic.Add(key, new Dictionary<Security, double>()
					{
					  {
						security,
						val
					  }
					});
				}
				else if (callDataDic[key].ContainsKey(security))
					callDataDic[key][security] += val;
				else
					callDataDic[key].Add(security, val);
			}
			else if (!putDataDic.ContainsKey(key))
			{
				putDataDic.Add(key, new Dictionary<Security, double>()
				{
				  {
					security,
					val
				  }
				});
			}
			else if (putDataDic[key].ContainsKey(security))
				putDataDic[key][security] += val;
			else
				putDataDic[key].Add(security, val);
		}

		/// <summary>
		/// Rebuilds the strike list and the call and put strike maps for key in the configured
		/// order, using ExerciseKeyComparer for all three. Nothing is stored when key has no strike
		/// list, and GetFilterData then reports no data for that key.
		/// </summary>
		protected void OrderExercisePriceList(
		  string key,
		  Dictionary<Security, string> callExePriceDic,
		  Dictionary<Security, string> putExePriceDic)
		{
			if (!this._exercisePriceDic.TryGetValue(key, out var exerciseList))
				return;
			if (this._config.OrderAscending)
			{
				this._exercisePriceDic[key] = exerciseList.OrderBy(item => item, new ExerciseKeyComparer()).ToList();
				this._callExercisePriceDic[key] = callExePriceDic.OrderBy(d => d.Value, new ExerciseKeyComparer()).ToDictionary(d => d.Key, d => d.Value);
				this._putExercisePriceDic[key] = putExePriceDic.OrderBy(d => d.Value, new ExerciseKeyComparer()).ToDictionary(d => d.Key, d => d.Value);
			}
			else
			{
				this._exercisePriceDic[key] = exerciseList.OrderByDescending(item => item, new ExerciseKeyComparer()).ToList();
				this._callExercisePriceDic[key] = callExePriceDic.OrderByDescending(d => d.Value, new ExerciseKeyComparer()).ToDictionary(d => d.Key, d => d.Value);
				this._putExercisePriceDic[key] = putExePriceDic.OrderByDescending(d => d.Value, new ExerciseKeyComparer()).ToDictionary(d => d.Key, d => d.Value);
			}
		}

		/// <summary>
		/// Copies each ranking for key into the matching field, sorted by value from largest to
		/// smallest; sides without data for key leave the field entry unchanged.
		/// </summary>
		private void OrderSimilarDataDictionary(
		  string key,
		  Dictionary<string, Dictionary<Security, double>> callVolumeDic,
		  Dictionary<string, Dictionary<Security, double>> callPostionDic,
		  Dictionary<string, Dictionary<Security, double>> callVolatilityDic,
		  Dictionary<string, Dictionary<Security, double>> callRiseFallDic,
		  Dictionary<string, Dictionary<Security, double>> putVolumeDic,
		  Dictionary<string, Dictionary<Security, double>> putPostionDic,
		  Dictionary<string, Dictionary<Security, double>> putVolatilityDic,
		  Dictionary<string, Dictionary<Security, double>> putRiseFallDic)
		{
			if (callVolumeDic.TryGetValue(key, out var callVolumes))
				this._callVolumeDic[key] = callVolumes.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
			if (putVolumeDic.TryGetValue(key, out var putVolumes))
				this._putVolumeDic[key] = putVolumes.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
			if (callPostionDic.TryGetValue(key, out var callPositions))
				this._callPostionDic[key] = callPositions.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
			if (putPostionDic.TryGetValue(key, out var putPositions))
				this._putPostionDic[key] = putPositions.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
			if (callVolatilityDic.TryGetValue(key, out var callVolatilities))
				this._callVolatilityDic[key] = callVolatilities.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
			if (putVolatilityDic.TryGetValue(key, out var putVolatilities))
				this._putVolatilityDic[key] = putVolatilities.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
			if (callRiseFallDic.TryGetValue(key, out var callRiseFalls))
				this._callRiseFallDic[key] = callRiseFalls.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
			if (!putRiseFallDic.TryGetValue(key, out var putRiseFalls))
				return;
			this._putRiseFallDic[key] = putRiseFalls.OrderByDescending(d => d.Value).ToDictionary(d => d.Key, d => d.Value);
		}

		/// <summary>
		/// Hook for derived classes to rebuild month buttons after a financial load; the base
		/// version does nothing.
		/// </summary>
		protected virtual async Task UpdateFinancialMonth(
		  List<string> monthList,
		  Security belongSecurity)
		{
		}

		/// <summary>
		/// Hook for futures month models; the base version does nothing.
		/// </summary>
		protected virtual async Task UpdateFuturesMonth(
		  List<SecurityMonthModel> monthModels)
		{
		}

		/// <summary>
		/// Builds the three grid columns for one key on the UI thread: it sets the underlying info,
		/// gets the filtered strikes through GetFilterData, fills the exercise-price list, then
		/// fills the call and put grids with the filter count returned by the price list. Missing
		/// grid, day count, last price or filter data stops it early.
		/// </summary>
		private void SetOptionGridInformation(
		  string key,
		  Security selectedSecurity,
		  string selectedBtnKey,
		  bool isSerialOption,
		  bool hideControl,
		  bool isFold = true)
		{
			if (this._optionGridCtl == null)
				return;
			if (!this._expireDateDic.ContainsKey(key))
				return;
			// Underlying info is pushed even when the later steps return early for lack of a price
			// or data.
			if (this._securityInfoDic.TryGetValue(selectedSecurity, out var securityInfoDic))
				this._optionGridCtl.SetFutureInfo(securityInfoDic, selectedSecurity, selectedBtnKey, isSerialOption, this._expireDateDic[key]);
			if (!this._latestPriceDic.TryGetValue(key, out var lastPrice))
				return;
			List<string> exerciseList = new List<string>();
			Dictionary<Security, string> callExercisePriceDic = new Dictionary<Security, string>();
			Dictionary<Security, string> putExercisePriceDic = new Dictionary<Security, string>();
			// GetFilterData is virtual, so derived classes decide which strikes appear here.
			if (!this.GetFilterData(key, lastPrice, ref exerciseList, ref callExercisePriceDic, ref putExercisePriceDic, isFold))
				return;
			int filterNum = 0;
			// The grid returns the exercise-price control for this security, button key, serial
			// flag and day count.
			ExercisePriceListCtl exercisePriceCtl = this._optionGridCtl.GetExercisePriceCtl(selectedSecurity, selectedBtnKey, isSerialOption, this._expireDateDic[key]);
			exercisePriceCtl.IsFold = isFold;
			if (exerciseList.Count > 0)
			{
				// filterNum is whatever SetExpirePriceList returns; it stays 0 when the strike
				// list is empty.
				filterNum = exercisePriceCtl.SetExpirePriceList(exerciseList, lastPrice, this._config.OrderAscending, this._exercisePriceF);
				this._optionGridCtl.ExercisePriceDic[key] = exerciseList;
			}
			if (hideControl)
				exercisePriceCtl.Visibility = Visibility.Collapsed;
			CallOptionSecurityGridCtl callOptionCtl = this._optionGridCtl.GetCallOptionCtl(selectedSecurity, selectedBtnKey, isSerialOption, this._expireDateDic[key]);
			callOptionCtl.IsFold = isFold;
			// Removing the handlers before adding them keeps one subscription of each, even when
			// the same control passes through here on every refresh.
			callOptionCtl.VisibleSecurityGridEvent -= VisibleSecurityGrid;
			callOptionCtl.CollapsedSecurityGridEvent -= CollapsedSecurityGrid;
			callOptionCtl.VisibleSecurityGridEvent += VisibleSecurityGrid;
			callOptionCtl.CollapsedSecurityGridEvent += CollapsedSecurityGrid;
			// An empty call map shows the "no data" tip and skips price, colour and data fill for
			// the call side.
			if (callExercisePriceDic.Count == 0)
			{
				string noneDataTip = OptionCommon.GetNoneDataTip(isSerialOption);
				callOptionCtl.SetExpireText(noneDataTip);
			}
			else
			{
				callOptionCtl.LastPrice = lastPrice;
				if (this._expireTextDic.ContainsKey(key))
					callOptionCtl.SetExpireText(this._expireTextDic[key]);
				callOptionCtl.SetBackgroundColor(callExercisePriceDic);
				if (exerciseList.Count > 0)
					callOptionCtl.FillOptionGridData(callExercisePriceDic, filterNum);
				if (hideControl)
					callOptionCtl.Visibility = Visibility.Collapsed;
			}
			PutOptionSecurityGridCtl putOptionCtl = this._optionGridCtl.GetPutOptionCtl(selectedSecurity, selectedBtnKey, isSerialOption, this._expireDateDic[key]);
			putOptionCtl.IsFold = isFold;
			putOptionCtl.VisibleSecurityGridEvent -= VisibleSecurityGrid;
			putOptionCtl.CollapsedSecurityGridEvent -= CollapsedSecurityGrid;
			putOptionCtl.VisibleSecurityGridEvent += VisibleSecurityGrid;
			putOptionCtl.CollapsedSecurityGridEvent += CollapsedSecurityGrid;
			if (putExercisePriceDic.Count == 0)
			{
				string noneDataTip = OptionCommon.GetNoneDataTip(isSerialOption);
				putOptionCtl.SetExpireText(noneDataTip);
			}
			else
			{
				putOptionCtl.LastPrice = lastPrice;
				if (this._expireTextDic.ContainsKey(key))
					putOptionCtl.SetExpireText(this._expireTextDic[key]);
				putOptionCtl.SetBackgroundColor(putExercisePriceDic);
				if (exerciseList.Count > 0)
					putOptionCtl.FillOptionGridData(putExercisePriceDic, filterNum);
				if (hideControl)
					putOptionCtl.Visibility = Visibility.Collapsed;
			}
		}


		/// <summary>
		/// Splits the stored strike maps for key by their strike against lastPrice; contracts that
		/// fail the test are replaced by placeholder securities flagged isUnsurpport with the
		/// strike as code, so the column still lists every strike. A trailing "A" is removed before
		/// the comparison, so "3.1A" compares as 3.1. Key must exist in both stored maps, since the
		/// indexer throws KeyNotFoundException otherwise.
		/// </summary>
		protected void GetOptionTypeData(
		  string key,
		  double lastPrice,
		  Hevo.Interface.PaintGridInterface.OptionType optionType,
		  out Dictionary<Security, string> callExercisePriceDic,
		  out Dictionary<Security, string> putExercisePriceDic)
		{
			callExercisePriceDic = new Dictionary<Security, string>();
			putExercisePriceDic = new Dictionary<Security, string>();
			switch (optionType)
			{
				case Hevo.Interface.PaintGridInterface.OptionType.OutMoney:
					// For OutMoney, calls with a strike below lastPrice keep their real security;
					// for puts the test is a strike above lastPrice. InMoney below reverses both
					// tests.
					foreach (KeyValuePair<Security, string> keyValuePair in this._callExercisePriceDic[key])
					{
						if ((keyValuePair.Value.EndsWith('A') ? keyValuePair.Value.Remove(keyValuePair.Value.Length - 1).ValueAsDouble() : keyValuePair.Value.ValueAsDouble()) < lastPrice)
							callExercisePriceDic.Add(keyValuePair.Key, keyValuePair.Value);
						else
							callExercisePriceDic[new Security(Markets.BasicForeignExchange, keyValuePair.Value.ToString())
							{
								isUnsurpport = true
							}] = keyValuePair.Value;
					}
					foreach (KeyValuePair<Security, string> keyValuePair in this._putExercisePriceDic[key])
					{
						if ((keyValuePair.Value.EndsWith('A') ? keyValuePair.Value.Remove(keyValuePair.Value.Length - 1).ValueAsDouble() : keyValuePair.Value.ValueAsDouble()) > lastPrice)
							putExercisePriceDic.Add(keyValuePair.Key, keyValuePair.Value);
						else
							putExercisePriceDic[new Security(Markets.BasicForeignExchange, keyValuePair.Value.ToString())
							{
								isUnsurpport = true
							}] = keyValuePair.Value;
					}
					break;
				case Hevo.Interface.PaintGridInterface.OptionType.InMoney:
					foreach (KeyValuePair<Security, string> keyValuePair in this._callExercisePriceDic[key])
					{
						if ((keyValuePair.Value.EndsWith('A') ? keyValuePair.Value.Remove(keyValuePair.Value.Length - 1).ValueAsDouble() : keyValuePair.Value.ValueAsDouble()) > lastPrice)
							callExercisePriceDic.Add(keyValuePair.Key, keyValuePair.Value);
						else
							callExercisePriceDic[new Security(Markets.BasicForeignExchange, keyValuePair.Value.ToString())
							{
								isUnsurpport = true
							}] = keyValuePair.Value;
					}
					foreach (KeyValuePair<Security, string> keyValuePair in this._putExercisePriceDic[key])
					{
						if ((keyValuePair.Value.EndsWith('A') ? keyValuePair.Value.Remove(keyValuePair.Value.Length - 1).ValueAsDouble() : keyValuePair.Value.ValueAsDouble()) < lastPrice)
							putExercisePriceDic.Add(keyValuePair.Key, keyValuePair.Value);
						else
							putExercisePriceDic[new Security(Markets.BasicForeignExchange, keyValuePair.Value.ToString())
							{
								isUnsurpport = true
							}] = keyValuePair.Value;
					}
					break;
				default:
					// Other option types return the stored dictionaries themselves, not copies, so
					// any change a caller makes alters the shared tables.
					callExercisePriceDic = this._callExercisePriceDic[key];
					putExercisePriceDic = this._putExercisePriceDic[key];
					break;
			}
		}

		/// <summary>
		/// Base filter returns the full stored strike list and strike maps for key; it returns
		/// false when the grid is missing or any of the three tables lacks the key.
		/// </summary>
		protected virtual bool GetFilterData(
		  string key,
		  double lastPrice,
		  ref List<string> exerciseList,
		  ref Dictionary<Security, string> callExercisePriceDic,
		  ref Dictionary<Security, string> putExercisePriceDic,
		  bool isFold = true)
		{
			if (this._optionGridCtl == null)
				return false;
			if (!this._exercisePriceDic.ContainsKey(key) || !this._callExercisePriceDic.ContainsKey(key) || !this._putExercisePriceDic.ContainsKey(key))
				return false;
			exerciseList = this._exercisePriceDic[key];
			callExercisePriceDic = this._callExercisePriceDic[key];
			putExercisePriceDic = this._putExercisePriceDic[key];
			return true;
		}

		/// <summary>
		/// Narrows the strikes to the top filterNum contracts of a ranking per side, then aligns
		/// calls and puts so each strike appears on both sides, adding placeholder securities for
		/// missing partners. callFilterData and putFilterData map contracts to strike values and
		/// restrict which ranked contracts qualify for in- or out-of-money filters. With no ranking
		/// data on either side it falls back to the full stored lists.
		/// </summary>
		protected void GetMatchedKeyValuePair(
		  bool isAscent,
		  string key,
		  Hevo.Interface.PaintGridInterface.OptionType optionType,
		  int filterNum,
		  double lastPrice,
		  Dictionary<Security, double> callFilterData,
		  Dictionary<Security, double> putFilterData,
		  IDictionary<string, Dictionary<Security, double>> callDataDic,
		  IDictionary<string, Dictionary<Security, double>> putDataDic,
		  ref List<string> exerciseList,
		  ref Dictionary<Security, string> callExercisePriceDic,
		  ref Dictionary<Security, string> putExercisePriceDic)
		{
			// Both rankings must exist and be non-empty; otherwise the unfiltered stored lists are
			// returned at the end.
			if (callDataDic.ContainsKey(key) && callDataDic[key].Count > 0 && (putDataDic.ContainsKey(key) && putDataDic[key].Count > 0))
			{
				Dictionary<Security, double> callRanking = new Dictionary<Security, double>();
				Dictionary<Security, double> putRanking = new Dictionary<Security, double>();
				// In- and out-of-money filters keep only ranked contracts present in the filter
				// data; other types use the full ranking, sorted from largest to smallest.
				switch (optionType)
				{
					case Hevo.Interface.PaintGridInterface.OptionType.OutMoney:
					case Hevo.Interface.PaintGridInterface.OptionType.InMoney:
						foreach (KeyValuePair<Security, double> keyValuePair in callDataDic[key])
						{
							if (callFilterData.ContainsKey(keyValuePair.Key))
								callRanking.Add(keyValuePair.Key, keyValuePair.Value);
						}
						foreach (KeyValuePair<Security, double> keyValuePair in putDataDic[key])
						{
							if (putFilterData.ContainsKey(keyValuePair.Key))
								putRanking.Add(keyValuePair.Key, keyValuePair.Value);
						}
						break;
					default:
						callRanking = callDataDic[key];
						putRanking = putDataDic[key];
						break;
				}
				// Takes at most filterNum entries per side. With 12 calls and filterNum 5, callCount is
				// 5; with 3 calls it is 3.
				int callCount = callRanking.Count > filterNum ? filterNum : callRanking.Count;
				int putCount = putRanking.Count > filterNum ? filterNum : putRanking.Count;

				// The call side is built unless the grid shows puts only, and the put side below
				// unless it shows calls only.
				if (this._optionGridCtl.OptionKind != OptionKindType.Put)
				{
					// When only one contract would be taken and its value is 0, the ranking
					// carries no signal, so the call whose strike is nearest lastPrice is used
					// instead: with lastPrice 3.05 and strikes 2.9, 3.0 and 3.1 the distances are
					// 0.15, 0.05 and 0.05, and the stable OrderBy picks 3.0.
					if (callCount == 1 && (isAscent ? callRanking.Last().Value == 0.0 : callRanking.First().Value == 0.0))
					{
						// callFilterData must be non-empty here, since First throws on an empty
						// sequence.
						KeyValuePair<Security, double> nearest = callFilterData.ToDictionary(item => item.Key, item => Math.Abs(item.Value - lastPrice)).OrderBy(item => item.Value).First();
						KeyValuePair<Security, double> nearestStrike = new KeyValuePair<Security, double>(nearest.Key, callFilterData[nearest.Key]);
						string exercisePriceKey = nearestStrike.Value.ToString();
						string name;
						if (this._securityNameDic.TryGetValue(nearestStrike.Key, out name) && name.EndsWith('A'))
							exercisePriceKey += "A";
						callExercisePriceDic.Add(nearestStrike.Key, exercisePriceKey);
						if (this._optionGridCtl.OptionKind == OptionKindType.Call)
							exerciseList.Add(exercisePriceKey);
					}
					else
					{
						// Rankings are sorted from largest to smallest, so isAscent takes the tail
						// and otherwise the head: volumes 900, 500, 100, 0 with filterNum 2 give
						// 100 and 0 when ascending, and 900 and 500 otherwise.
						foreach (KeyValuePair<Security, double> keyValuePair in isAscent ? callRanking.TakeLast(callCount).ToList() : callRanking.Take(callCount).ToList())
						{
							if (callFilterData.TryGetValue(keyValuePair.Key, out var exercisePrice))
							{
								string strExercisePriceKey = exercisePrice.ToString();
								string name;
								if (this._securityNameDic.TryGetValue(keyValuePair.Key, out name) && name.EndsWith('A'))
									strExercisePriceKey += "A";
								callExercisePriceDic.Add(keyValuePair.Key, strExercisePriceKey);
								if (this._optionGridCtl.OptionKind == OptionKindType.Call)
									exerciseList.Add(strExercisePriceKey);
							}
						}
					}
				}
				// Puts use indexer assignment, so a contract already present is overwritten
				// instead of throwing.
				if (this._optionGridCtl.OptionKind != OptionKindType.Call)
				{
					if (putCount == 1 && (isAscent ? putRanking.Last().Value == 0.0 : putRanking.First().Value == 0.0))
					{
						KeyValuePair<Security, double> nearest = putFilterData.ToDictionary(item => item.Key, item => Math.Abs(item.Value - lastPrice)).OrderBy(item => item.Value).First();
						KeyValuePair<Security, double> nearestStrike = new KeyValuePair<Security, double>(nearest.Key, putFilterData[nearest.Key]);
						string exercisePriceKey = nearestStrike.Value.ToString();
						if (this._securityNameDic.TryGetValue(nearestStrike.Key, out var name) && name.EndsWith('A'))
							exercisePriceKey += "A";
						putExercisePriceDic[nearestStrike.Key] = exercisePriceKey;
						// A put strike missing from the call side gets a call placeholder in the
						// ReverseForeignExchange market with the strike as code, keeping both
						// columns aligned by strike.
						if (!callExercisePriceDic.ContainsValue(exercisePriceKey))
						{
							callExercisePriceDic[new Security(Markets.ReverseForeignExchange, nearestStrike.Value.ToString())
							{
								isUnsurpport = true
							}] = exercisePriceKey;
						}
						if (this._optionGridCtl.OptionKind == OptionKindType.Put)
							exerciseList.Add(exercisePriceKey);
					}
					else
					{
						// Same head-or-tail selection as the call side, applied to the put
						// ranking.
						foreach (KeyValuePair<Security, double> keyValuePair in isAscent ? putRanking.TakeLast(putCount).ToList() : putRanking.Take(putCount).ToList())
						{
							if (putFilterData.TryGetValue(keyValuePair.Key, out var exercisePrice))
							{
								string strExercisePriceKey = exercisePrice.ToString();
								if (this._securityNameDic.TryGetValue(keyValuePair.Key, out var name) && name.EndsWith('A'))
									strExercisePriceKey += "A";
								putExercisePriceDic[keyValuePair.Key] = strExercisePriceKey;
								// In the loop, call placeholders are added only when calls are
								// also shown.
								if (this._optionGridCtl.OptionKind != OptionKindType.Put && !callExercisePriceDic.ContainsValue(strExercisePriceKey))
									callExercisePriceDic[new Security(Markets.ReverseForeignExchange, exercisePrice.ToString())
									{
										isUnsurpport = true
									}] = strExercisePriceKey;
								if (this._optionGridCtl.OptionKind == OptionKindType.Put)
									exerciseList.Add(strExercisePriceKey);
							}
						}
					}
				}
				// With both sides shown, every call strike, real or placeholder, gets a put
				// partner if missing, and the call values become the strike list; this covers the
				// put strikes too, since they already have call placeholders.
				if (this._optionGridCtl.OptionKind == OptionKindType.Both)
				{
					foreach (KeyValuePair<Security, string> keyValuePair in callExercisePriceDic)
					{
						if (!putExercisePriceDic.ContainsValue(keyValuePair.Value))
							putExercisePriceDic[new Security(Markets.ReverseForeignExchange, keyValuePair.Value.ToString())
							{
								isUnsurpport = true
							}] = keyValuePair.Value;
						exerciseList.Add(keyValuePair.Value);
					}
				}
				// The final lists are re-sorted in the configured direction, because the selection
				// above follows ranking order, not strike order.
				if (this._config.OrderAscending)
				{
					// This re-sort compares strike keys with ExerciseKeyComparer.
					exerciseList = exerciseList.OrderBy(x => x, new ExerciseKeyComparer()).ToList();
					callExercisePriceDic = callExercisePriceDic.OrderBy(item => item.Value, new ExerciseKeyComparer()).ToDictionary(d => d.Key, d => d.Value);
					putExercisePriceDic = putExercisePriceDic.OrderBy(item => item.Value, new ExerciseKeyComparer()).ToDictionary(d => d.Key, d => d.Value);
					return;
				}
				exerciseList = exerciseList.OrderByDescending(x => x, new ExerciseKeyComparer()).ToList();
				callExercisePriceDic = callExercisePriceDic.OrderByDescending(item => item.Value, new ExerciseKeyComparer()).ToDictionary(d => d.Key, d => d.Value);
				putExercisePriceDic = putExercisePriceDic.OrderByDescending(item => item.Value, new ExerciseKeyComparer()).ToDictionary(d => d.Key, d => d.Value);
				return;
			}
			// Fallback needs key in all three stored tables, since the indexers throw otherwise.
			exerciseList = this._exercisePriceDic[key];
			callExercisePriceDic = this._callExercisePriceDic[key];
			putExercisePriceDic = this._putExercisePriceDic[key];
		}

		/// <summary>
		/// A full reload, with pushes stopped first, runs at most once a minute; within that minute
		/// only the grid is reset, and only when updateGrid is true. ResetGridDataAsync is not
		/// awaited. Errors are logged.
		/// </summary>
		protected async Task UpdateAllData(bool updateGrid)
		{
			try
			{
				if ((DateTime.Now - this._lastRequestFilteDataTime).TotalMinutes > 1.0)
				{
					this._lastRequestFilteDataTime = DateTime.Now;
					this.PushStop();
					await this.InitSelectedItemAsync(true, updateGrid);
				}
				else if (updateGrid)
					this.ResetGridDataAsync();
			}
			catch (Exception ex)
			{
				APMLogger.AddQuoteExceptionAndLocal(ex, "UpdateAllData", "UpdateAllData error:" + ex.ToString());
			}
		}

		/// <summary>
		/// Flags every unselected button except the SYYF one for a grid rebuild; the selected
		/// button is not flagged.
		/// </summary>
		protected void OnFilterChanged()
		{
			foreach (OptionButtonModel optionButton in this.AllOptionBtnList)
			{
				if (!optionButton.IsSelected && !(optionButton.DisplayText == OptionDataFilterBaseCtl.SYYF))
					this._isReloadGridCtlDic[optionButton.DisplayText] = true;
			}
		}

		protected virtual async Task ResetGridDataAsync()
		{
		}

		protected virtual async Task InitSelectedItemAsync(bool updateFinancialOption, bool updateGrid)
		{
		}

		/// <summary>
		/// Expands the control when its key is in the grid's VisibleMonths and collapses it
		/// otherwise, including when that set is empty. Then it shows normal contracts when
		/// isSelectedNormalOption is true and serial contracts when isSelectedSerialOption is true.
		/// </summary>
		protected void SetExerciseCtl(ExercisePriceListCtl exerciseCtl, bool isSelectedNormalOption = true, bool isSelectedSerialOption = true)
		{
			string key = OptionCommon.GetSecuirtyKey(exerciseCtl.FutureSecurity, exerciseCtl.BtnKey, exerciseCtl.IsSerialOption);
			if (this._optionGridCtl.VisibleMonths.Count > 0)
			{
				if (this._optionGridCtl.VisibleMonths.Contains(key))
					exerciseCtl.VisibleSecurityGrid();
				else
					exerciseCtl.CollapsedSecurityGrid();
			}
			else
				exerciseCtl.CollapsedSecurityGrid();
			// Reads as (not serial and normal selected) or (serial and selected serial), since &
			// binds tighter than ||.
			if (!exerciseCtl.IsSerialOption & isSelectedNormalOption || exerciseCtl.IsSerialOption & isSelectedSerialOption)
				exerciseCtl.Visibility = Visibility.Visible;
			else
				exerciseCtl.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Places the underlying info border for one month and advances height, the running
		/// vertical offset shared across calls, so callers must pass items in display order.
		/// </summary>
		protected virtual void SetSecurityInfoBorder(
		  FutureSecurityCtl item,
		  ref double height,
		  bool isSelectedNormalOption = true,
		  bool isSelectedSerialOption = true)
		{
			// Only items whose option kind is selected are considered; others are hidden with
			// VisibleStatus false.
			if (!item.IsSerialOption & isSelectedNormalOption || item.IsSerialOption & isSelectedSerialOption)
			{
				string key = OptionCommon.GetSecuirtyKey(item.FutureSecurity, item.BtnKey, item.IsSerialOption);
				if (this._optionGridCtl.VisibleMonths.Count > 0)
				{
					if (this._optionGridCtl.VisibleMonths.Contains(key) && this._optionGridCtl.ExercisePriceDic.ContainsKey(key) && this._latestPriceDic.ContainsKey(key))
					{
						item.Visibility = Visibility.Visible;
						item.VisibleStatus = true;
						this._optionGridCtl.SetSecurityInfoBorderPosition(height, this._optionGridCtl.ExercisePriceDic[key], this._latestPriceDic[key], item, this._config.OrderAscending);
						// An expanded month adds one row more than its strike count: 10 strikes
						// add 11 times OptionChainCtl.RowHeight, and every month adds TitleHeight
						// after this.
						height += (double)(this._optionGridCtl.ExercisePriceDic[key].Count + 1) * OptionChainCtl.RowHeight;
						item.SubscribeAsync();
					}
					else
					{
						item.Visibility = Visibility.Collapsed;
						item.VisibleStatus = true;
					}
					// The title height is added for visible and collapsed months alike, as long as
					// some month is visible.
					height += OptionChainCtl.TitleHeight;
				}
				else
				{
					item.Visibility = Visibility.Collapsed;
					item.VisibleStatus = false;
				}
			}
			else
			{
				item.Visibility = Visibility.Collapsed;
				item.VisibleStatus = false;
			}
		}

		/// <summary>
		/// Expands the call grid when its key is in VisibleMonths and clears its selection; index
		/// counts expanded grids, and only the first expanded one may auto-select the contract
		/// nearest the latest price. Visibility then follows the normal and serial flags as in
		/// SetExerciseCtl.
		/// </summary>
		protected void SetCallSecurityCtl(
		  CallOptionSecurityGridCtl callOption,
		  ref int index,
		  bool isSelectedNormalOption = true,
		  bool isSelectedSerialOption = true)
		{
			callOption.CollapseEnable = true;
			string key = OptionCommon.GetSecuirtyKey(callOption.FutureSecurity, callOption.BtnKey, callOption.IsSerialOption);
			if (this._optionGridCtl.VisibleMonths.Count > 0 && this._optionGridCtl.VisibleMonths.Contains(key))
			{
				callOption.VisibleSecurityGrid();
				callOption.ClearSelection();
				// With both sides shown, auto-selection happens only when no selection is recorded
				// for this month; with calls only it always happens; with puts only it does not.
				if (index == 0)
				{
					switch (this._optionGridCtl.OptionKind)
					{
						case OptionKindType.Both:
							string selectedSecurityKey = OptionCommon.GetSelectedSecurityKey(callOption.FutureSecurity, callOption.BtnKey, callOption.IsSerialOption, false);
							if (!this._optionGridCtl.MonthSelectedSecurityDic.ContainsKey(selectedSecurityKey))
								callOption.SelectedLatestPriceSecurity();
							break;
						case OptionKindType.Call:
							callOption.SelectedLatestPriceSecurity();
							break;
					}
				}
				++index;
			}
			else
				callOption.CollapsedSecurityGrid();
			if (!callOption.IsSerialOption & isSelectedNormalOption || callOption.IsSerialOption & isSelectedSerialOption)
				callOption.Visibility = Visibility.Visible;
			else
				callOption.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Put counterpart of SetCallSecurityCtl, with auto-selection on the first expanded grid
		/// for Both when nothing is recorded, and always for Put.
		/// </summary>
		protected void SetPutSecurityCtl(
		  PutOptionSecurityGridCtl putOption,
		  ref int index,
		  bool isSelectedNormalOption = true,
		  bool isSelectedSerialOption = true)
		{
			putOption.CollapseEnable = true;
			string key = OptionCommon.GetSecuirtyKey(putOption.FutureSecurity, putOption.BtnKey, putOption.IsSerialOption);
			if (this._optionGridCtl.VisibleMonths.Count > 0 && this._optionGridCtl.VisibleMonths.Contains(key))
			{
				putOption.VisibleSecurityGrid();
				putOption.ClearSelection();
				if (index == 0)
				{
					switch (this._optionGridCtl.OptionKind)
					{
						case OptionKindType.Both:
							string selectedSecurityKey = OptionCommon.GetSelectedSecurityKey(putOption.FutureSecurity, putOption.BtnKey, putOption.IsSerialOption, false);
							if (!this._optionGridCtl.MonthSelectedSecurityDic.ContainsKey(selectedSecurityKey))
								putOption.SelectedLatestPriceSecurity();
							break;
						case OptionKindType.Put:
							putOption.SelectedLatestPriceSecurity();
							break;
					}
				}
				++index;
			}
			else
				putOption.CollapsedSecurityGrid();
			if (!putOption.IsSerialOption & isSelectedNormalOption || putOption.IsSerialOption & isSelectedSerialOption)
				putOption.Visibility = Visibility.Visible;
			else
				putOption.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Collapses the non-serial call, put, exercise-price and underlying controls; serial
		/// controls keep their visibility.
		/// </summary>
		protected void HideAllGridControls()
		{
			if (this._optionGridCtl == null)
				return;
			foreach (CallOptionSecurityGridCtl control in this._optionGridCtl.CallCtls)
			{
				if (!control.IsSerialOption)
					control.Visibility = Visibility.Collapsed;
			}
			foreach (PutOptionSecurityGridCtl control in this._optionGridCtl.PutCtls)
			{
				if (!control.IsSerialOption)
					control.Visibility = Visibility.Collapsed;
			}
			foreach (ExercisePriceListCtl control in this._optionGridCtl.ExerciseCtls)
			{
				if (!control.IsSerialOption)
					control.Visibility = Visibility.Collapsed;
			}
			foreach (FutureSecurityCtl control in this._optionGridCtl.FutureSecurityCtls)
			{
				if (!control.IsSerialOption)
					control.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Serializes model into ConfigJson every time, and writes the file only for non-DIY pages.
		/// Exceptions from serializing, building the path or writing are logged, not thrown.
		/// </summary>
		protected void SaveOptionConfig<T>(T model)
		{
			if ((object)model == null)
				return;
			try
			{
				// ConfigJson is updated before the write, so it holds the new settings even when
				// the write fails.
				ConfigJson = JsonHelper.SerializeObjectByModel((object)model);
				if (!this._isDiy)
					System.IO.File.WriteAllText(ConfigfilePath, ConfigJson);
			}
			catch (Exception ex)
			{
				APMLogger.AddQuoteExceptionAndLocal(ex, "Save" + this._configKey, $"Save Option Config to File Error:{ex.ToString()}");
			}
		}

		/// <summary>
		/// Keeps the raw json in ConfigJson and returns a new default T when deserialization yields
		/// null.
		/// </summary>
		public virtual T GetModelWithConfigJson<T>(string json) where T : new()
		{
			this.ConfigJson = json;
			T objectByString = JsonHelper.DeserializeObjectByString<T>(json);
			if ((object)objectByString == null)
				objectByString = new T();
			return objectByString;
		}

		public virtual async Task RefreshPageAsync()
		{
		}

		/// <summary>
		/// Measured label width in the small font plus three ButtonMargin, used by
		/// SetFolderModelList to decide what fits.
		/// </summary>
		public virtual double GetBtnModelItemWidth(OptionButtonModel btnModel)
		{
			return Fonts.MakeFormattedText(btnModel.DisplayText, System.Windows.Media.Brushes.Black, Fonts.Small).Width + 3.0 * OptionDataFilterBaseCtl.ButtonMargin;
		}

		/// <summary>
		/// Stops pushes on the underlying, call and put controls of the grid; exercise-price
		/// controls are left alone.
		/// </summary>
		public void PushStop()
		{
			if (this._optionGridCtl == null)
				return;
			foreach (FutureSecurityCtl futureSecurityCtl in this._optionGridCtl.FutureSecurityCtls)
				futureSecurityCtl.PushStop();
			foreach (CallOptionSecurityGridCtl securityGridCtl in this._optionGridCtl.CallCtls)
				securityGridCtl.PushStop();
			foreach (PutOptionSecurityGridCtl securityGridCtl in this._optionGridCtl.PutCtls)
				securityGridCtl.PushStop();
		}

		/// <summary>
		/// Stops pushes, then empties the button lists, the stored tables and the grid, and resets
		/// the highlight and the fold combo.
		/// </summary>
		public virtual void ClearData()
		{
			this.PushStop();
			this.AllOptionBtnList.Clear();
			this.FlatOptionBtnList.Clear();
			this.FoldOptionBtnList.Clear();
			this._optionExpireDayDic.Clear();
			this._exercisePriceDic.Clear();
			this._expireTextDic.Clear();
			this._expireDateDic.Clear();
			this._callExercisePriceDic.Clear();
			this._putExercisePriceDic.Clear();
			this._callVolumeDic.Clear();
			this._callPostionDic.Clear();
			this._callVolatilityDic.Clear();
			this._putVolumeDic.Clear();
			this._putPostionDic.Clear();
			this._putVolatilityDic.Clear();
			this._callRiseFallDic.Clear();
			this._latestPriceDic.Clear();
			this._optionGridCtl?.ClearAllData();
			this.IsBorderHighLight = false;
			if (this.FoldModelComBox == null)
				return;
			this.FoldModelComBox.SelectedIndex = -1;
			this.FoldModelComBox.Text = "";
		}
		
		/// <summary>
		/// Leaves _ownerWindow unset and skips InitTreeView, so ConfigfilePath cannot be used on an
		/// instance built this way.
		/// </summary>
		public OptionDataFilterBaseCtl()
		{
		}

		public string ConfigJson { get; protected set; }

		public OptionDataFilterModel ConfigModel => this._config;

		/// <summary>
		/// Returns an empty string when no config key is set. Otherwise it builds
		/// users/{account}/MultiScreen/{directory}/OptionPage/{key}.json under the application base
		/// directory. Reading it creates that directory, and copies a file of the same name from
		/// the MutilPeriod directory when the OptionPage file does not exist yet, so the copy
		/// happens once.
		/// </summary>
		public string ConfigfilePath
		{
			get
			{
				if (string.IsNullOrEmpty(this._configKey))
					return string.Empty;
				string currentAccount = Ths.Sdk.NewProtocol.CurrentToken.Info.Account;
				string MutilPeriodPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("users/{0}/MultiScreen/{1}/MutilPeriod/", currentAccount, this._ownerWindow.OptionPageConfigInstance.ConfigDirectoryName));
				string pagePathDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("users/{0}/MultiScreen/{1}/OptionPage/", currentAccount, this._ownerWindow.OptionPageConfigInstance.ConfigDirectoryName));
				string str = pagePathDir + this._configKey + ".json";
				if (!System.IO.Directory.Exists(pagePathDir))
					System.IO.Directory.CreateDirectory(pagePathDir);
				// File.Copy with overwrite false never replaces an existing OptionPage file.
				if (System.IO.File.Exists(MutilPeriodPath + this._configKey + ".json") && !System.IO.File.Exists(str))
				{
					System.IO.Directory.CreateDirectory(pagePathDir);
					System.IO.File.Copy(MutilPeriodPath + this._configKey + ".json", str, false);
				}
				return str;
			}
		}

		/// <summary>
		/// Returns the first call contract of the first stored key, or Security.BadSecurity when
		/// the grid is missing or no call strikes are stored.
		/// </summary>
		public virtual Security GetSelectedOptionSecurity(string key)
		{
			Security security = Security.BadSecurity;
			if (this._optionGridCtl == null)
				return security;
			if (this._callExercisePriceDic.Count > 0)
				security = this._callExercisePriceDic.FirstOrDefault().Value.FirstOrDefault().Key;
			return security;
		}

		/// <summary>
		/// Reacts only to two-character market codes that appear in OptionCommon.MarketKindDic, at
		/// most once per hour. Stock links, option kinds and then the page are refreshed in that
		/// order, each awaited before the next.
		/// </summary>
		public async void MarketChanged(string market)
		{
			// Codes of any other length are ignored before the lookup.
			if (market.Length != 2)
				return;
			bool isChanged = false;
			foreach (KeyValuePair<string, List<Market>> marketKind in OptionCommon.MarketKindDic)
			{
				// This matches when the code starts at the second character of the string form of
				// any of the kind's markets.
				if (marketKind.Value.Any(m => m.ToString().IndexOf(market) == 1))
				{
					isChanged = true;
					break;
				}
			}
			if (!isChanged)
				return;
			DateTime now = DateTime.Now;
			TimeSpan timeSpan = now.Subtract(this._lastMarketChangedTime);
			// Fewer than one whole hour since the last accepted change ends here; 59 minutes gives
			// Days 0 and Hours 0 and returns.
			if (timeSpan.Days * 24 + timeSpan.Hours < 1)
				return;
			this._lastMarketChangedTime = now;
			if (isChanged)
			{
				// Stock links are refreshed before option kinds are rebuilt, and the page refresh
				// comes last.
				await StockLinkClass.GetInstance().RequestStockLink();
				await OptionKindClass.Getinstance().ReInitOptionKind();
				await this.RefreshPageAsync();
			}
		}
	}
}
