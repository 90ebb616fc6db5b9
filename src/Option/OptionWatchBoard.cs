/*
 * Holds the settings of an option watch board: the active filter mode, minimum and maximum bounds
 * for days left, trade volume, position volume and trade amount, and checkbox lists for exchanges,
 * abnormal moves, option kind and moneyness. Each bound is edited as a string. Its setter checks
 * the string with IsValidateSuccess against fixed limits and against the opposite bound, then
 * stores the string together with a parsed double, or a default when the check fails. The list
 * setters keep fixed labels and keys in each slot. The Get methods turn the checked items into
 * market objects or key strings, and all notifying setters go through OnPropertyChanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.UI;
using Hevo.UI.Controls;

namespace Product.FuturePro.Option
{
    /// <summary>
    /// String constants that name the bounds and the filter modes; FilterKey accepts only the three
    /// filter constants.
    /// </summary>
    public class OptionWatchBoardKey
    {
        public const string MinLeftDays = "MinLeftDays";
        public const string MaxLeftDays = "MaxLeftDays";
        public const string MinTradeVolume = "MinTradeVolume";
        public const string MaxTradeVolume = "MaxTradeVolume";
        public const string MinPositionVolume = "MinPositionVolume";
        public const string MaxPositionVolume = "MaxPositionVolume";
        public const string MinTradeAmount = "MinTradeAmount";
        public const string MaxTradeAmount = "MaxTradeAmount";
        public const string ExchangeFilter = "ExchangeFilter";
        public const string ContractFilter = "ContractFilter";
        public const string FavorListFilter = "FavorListFilter";
    }
    public class OptionWatchViewModel : INotifyPropertyChanged
    {

        public string SecurityCode { get; set; } = string.Empty;
        /// <summary>
        /// Written by IsValidateSuccess with the text of the last failed check; it is reset to
        /// empty only when the checked input is empty.
        /// </summary>
        [JsonIgnore]
        public string ErrorMessage = string.Empty;
        private string _filterKey = OptionWatchBoardKey.ExchangeFilter;
        public string FilterKey
        {
            get => _filterKey;
            set
            {
                // Any other value is ignored, so the previous filter mode stays in place.
                if (value is OptionWatchBoardKey.ExchangeFilter or OptionWatchBoardKey.FavorListFilter
                    or OptionWatchBoardKey.ContractFilter)
                {
                    OnPropertyChanged(value, ref _filterKey);
                }
            }
        }

        public string GroupName { get; }
        private string _minLeftDaysStr = "0";
        public string MinLeftDaysStr
        {
            get => _minLeftDaysStr;
            set
            {
                // The value must be an integer in 0..366 and must not exceed MaxLeftDays. For
                // example, "400" fails the 366 limit, so the field falls back to 0 and the text
                // becomes "0".
                if (IsValidateSuccess(value, 0, 366, MaxLeftDays) && double.TryParse(value, out var result))
                {
                    MinLeftDays = result;
                    OnPropertyChanged(value, ref _minLeftDaysStr);
                }
                else
                {
                    // Empty text passes IsValidateSuccess but fails double.TryParse, so it arrives
                    // here and means no lower bound (double.MinValue). Any other rejected text
                    // resets the bound to 0.
                    if (string.IsNullOrEmpty(value))
                    {
                        MinLeftDays = double.MinValue;
                        OnPropertyChanged(string.Empty, ref _minLeftDaysStr);
                    }
                    else
                    {
                        MinLeftDays = 0;
                        OnPropertyChanged("0", ref _minLeftDaysStr);
                    }
                }
            }
        }

        /// <summary>
        /// The parsed form that callers filter with; it is excluded from JSON and is rebuilt only
        /// through MinLeftDaysStr.
        /// </summary>
        [JsonIgnore]
        public double MinLeftDays { get; protected set; }

        private string _maxLeftDaysStr = "366";
        public string MaxLeftDaysStr
        {
            get => _maxLeftDaysStr;
            set
            {
                // With isMinRange false, the check requires the value to be at least MinLeftDays.
                // Empty text gives double.MaxValue, meaning no upper bound; other rejected text
                // resets the bound to 366.
                if (IsValidateSuccess(value, 0, 366, MinLeftDays, false) && double.TryParse(value, out var result))
                {
                    MaxLeftDays = result;
                    OnPropertyChanged(value, ref _maxLeftDaysStr);
                }
                else
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        MaxLeftDays = double.MaxValue;
                        OnPropertyChanged(string.Empty, ref _maxLeftDaysStr);
                    }
                    else
                    {
                        MaxLeftDays = 366;
                        OnPropertyChanged("366", ref _maxLeftDaysStr);
                    }
                }
            }
        }
        [JsonIgnore]
        public double MaxLeftDays { get; protected set; } = 366;
        private string _minTradeVolumeStr = string.Empty;
        public string MinTradeVolumeStr
        {
            get => _minTradeVolumeStr;
            set
            {
                // Unlike the day bounds, every rejected or empty input clears the text and removes
                // the bound. For example, "-5" or "abc" gives an empty string and double.MinValue.
                if (IsValidateSuccess(value, 0, double.MaxValue, MaxTradeVolume) && double.TryParse(value, out var result))
                {
                    MinTradeVolume = result;
                    OnPropertyChanged(value, ref _minTradeVolumeStr);
                }
                else
                {
                    MinTradeVolume = double.MinValue;
                    OnPropertyChanged(string.Empty, ref _minTradeVolumeStr);
                }
            }
        }
        /// <summary>
        /// Starts at double.MinValue, which matches the empty default text, so no lower bound
        /// applies until one is entered.
        /// </summary>
        [JsonIgnore]
        public double MinTradeVolume { get; protected set; } = double.MinValue;
        private string _maxTradeVolumeStr = string.Empty;
        public string MaxTradeVolumeStr
        {
            get => _maxTradeVolumeStr;
            set
            {
                if (IsValidateSuccess(value, 0, double.MaxValue, MinTradeVolume, false) && double.TryParse(value, out var result))
                {
                    MaxTradeVolume = result;
                    OnPropertyChanged(value, ref _maxTradeVolumeStr);
                }
                else
                {
                    MaxTradeVolume = double.MaxValue;
                    OnPropertyChanged(string.Empty, ref _maxTradeVolumeStr);
                }
            }
        }
        [JsonIgnore]
        public double MaxTradeVolume { get; protected set; } = double.MaxValue;
        /// <summary>
        /// The position-volume and trade-amount bounds follow the trade-volume pattern: 0 to
        /// double.MaxValue, checked against the opposite bound, and cleared to empty and unbounded
        /// on failure.
        /// </summary>
        private string _minPositionVolumeStr = string.Empty;
        public string MinPositionVolumeStr
        {
            get => _minPositionVolumeStr;
            set
            {
                if (IsValidateSuccess(value, 0, double.MaxValue, MaxPositionVolume) && double.TryParse(value, out var result))
                {
                    MinPositionVolume = result;
                    OnPropertyChanged(value, ref _minPositionVolumeStr);
                }
                else
                {
                    MinPositionVolume = double.MinValue;
                    OnPropertyChanged(string.Empty, ref _minPositionVolumeStr);
                }
            }
        }
        [JsonIgnore]
        public double MinPositionVolume { get; protected set; } = double.MinValue;
        private string _maxPositionVolumeStr = string.Empty;
        public string MaxPositionVolumeStr
        {
            get => _maxPositionVolumeStr;
            set
            {
                // If the opposite bound is empty (double.MinValue), any non-negative integer
                // passes the cross-check.
                if (IsValidateSuccess(value, 0, double.MaxValue, MinPositionVolume, false) && double.TryParse(value, out var result))
                {
                    MaxPositionVolume = result;
                    OnPropertyChanged(value, ref _maxPositionVolumeStr);
                }
                else
                {
                    MaxPositionVolume = double.MaxValue;
                    OnPropertyChanged(string.Empty, ref _maxPositionVolumeStr);
                }
            }
        }
        [JsonIgnore]
        public double MaxPositionVolume { get; protected set; } = double.MaxValue;
        private string _minTradeAmountStr = string.Empty;
        public string MinTradeAmountStr
        {
            get => _minTradeAmountStr;
            set
            {
                if (IsValidateSuccess(value, 0, double.MaxValue, MaxTradeAmount) && double.TryParse(value, out var result))
                {
                    MinTradeAmount = result;
                    OnPropertyChanged(value, ref _minTradeAmountStr);
                }
                else
                {
                    MinTradeAmount = double.MinValue;
                    OnPropertyChanged(string.Empty, ref _minTradeAmountStr);
                }
            }
        }
        [JsonIgnore]
        public double MinTradeAmount { get; protected set; } = double.MinValue;
        private string _maxTradeAmountStr = string.Empty;
        public string MaxTradeAmountStr
        {
            get => _maxTradeAmountStr;
            set
            {
                if (IsValidateSuccess(value, 0, double.MaxValue, MinTradeAmount, false) && double.TryParse(value, out var result))
                {
                    MaxTradeAmount = result;
                    OnPropertyChanged(value, ref _maxTradeAmountStr);
                }
                else
                {
                    MaxTradeAmount = double.MaxValue;
                    OnPropertyChanged(string.Empty, ref _maxTradeAmountStr);
                }
            }
        }
        [JsonIgnore]
        public double MaxTradeAmount { get; protected set; } = double.MaxValue;
        /// <summary>
        /// Six exchanges in a fixed order; each Key is a WatchAssistKey name, which
        /// GetSelectedMarkets maps to a Market.
        /// </summary>
        private ObservableCollection<CheckBoxModel> _marketsRangeList = new ObservableCollection<CheckBoxModel>
        {
            new CheckBoxModel("中金所", WatchAssistKey.CFFEXOption.ToString()),
            new CheckBoxModel("上期所", WatchAssistKey.SHFEOption.ToString()),
            new CheckBoxModel("大商所", WatchAssistKey.DCEOption.ToString()),
            new CheckBoxModel("郑商所", WatchAssistKey.CZCEOption.ToString()),
            new CheckBoxModel("上能源", WatchAssistKey.INEOption.ToString()),
            new CheckBoxModel("广期所", WatchAssistKey.GFEXOption.ToString()),
        };

        public ObservableCollection<CheckBoxModel> MarketsRangeList
        {
            get => _marketsRangeList;
            set
            {
                // A collection of any other length is ignored. In a six-item collection, each slot
                // whose name or key differs is replaced, inside the incoming collection itself, by
                // a new CheckBoxModel before that collection is stored.
                if (value.Count == 6)
                {
                    if (value[0].Name != "中金所" || value[0].Key != WatchAssistKey.CFFEXOption.ToString())
                    {
                        value[0] = new CheckBoxModel("中金所", WatchAssistKey.CFFEXOption.ToString());
                    }

                    if (value[1].Name != "上期所" || value[1].Key != WatchAssistKey.SHFEOption.ToString())
                    {
                        value[1] = new CheckBoxModel("上期所", WatchAssistKey.SHFEOption.ToString());
                    }

                    if (value[2].Name != "大商所" || value[2].Key != WatchAssistKey.DCEOption.ToString())
                    {
                        value[2] = new CheckBoxModel("大商所", WatchAssistKey.DCEOption.ToString());
                    }

                    if (value[3].Name != "郑商所" || value[3].Key != WatchAssistKey.CZCEOption.ToString())
                    {
                        value[3] = new CheckBoxModel("郑商所", WatchAssistKey.CZCEOption.ToString());
                    }

                    if (value[4].Name != "上能源" || value[4].Key != WatchAssistKey.INEOption.ToString())
                    {
                        value[4] = new CheckBoxModel("上能源", WatchAssistKey.INEOption.ToString());
                    }

                    if (value[5].Name != "广期所" || value[5].Key != WatchAssistKey.GFEXOption.ToString())
                    {
                        value[5] = new CheckBoxModel("广期所", WatchAssistKey.GFEXOption.ToString());
                    }
                    OnPropertyChanged(value, ref _marketsRangeList);
                }
            }
        }
        /// <summary>
        /// Abnormal-move kinds whose selected keys GetSeletedAbnormalKinds returns; the setter
        /// below applies the same slot repair for a count of four.
        /// </summary>
        private ObservableCollection<CheckBoxModel> _abnormalList = new ObservableCollection<CheckBoxModel>
        {
            new CheckBoxModel("大单买入", WatchAssistKey.BigBuyOrder.ToString()),
            new CheckBoxModel("大单卖出", WatchAssistKey.BigSellOrder.ToString()),
            new CheckBoxModel("急速拉升", WatchAssistKey.RapidUpPrice.ToString()),
            new CheckBoxModel("猛烈打压", WatchAssistKey.SharpDown.ToString()),
        };

        public ObservableCollection<CheckBoxModel> AbnormalList
        {
            get => _abnormalList;
            set
            {
                if (value.Count == 4)
                {
                    if (value[0].Name != "大单买入" || value[0].Key != WatchAssistKey.BigBuyOrder.ToString())
                    {
                        value[0] = new CheckBoxModel("大单买入", WatchAssistKey.BigBuyOrder.ToString());
                    }

                    if (value[1].Name != "大单卖出" || value[1].Key != WatchAssistKey.BigSellOrder.ToString())
                    {
                        value[1] = new CheckBoxModel("大单卖出", WatchAssistKey.BigSellOrder.ToString());
                    }

                    if (value[2].Name != "急速拉升" || value[2].Key != WatchAssistKey.RapidUpPrice.ToString())
                    {
                        value[2] = new CheckBoxModel("急速拉升", WatchAssistKey.RapidUpPrice.ToString());
                    }

                    if (value[3].Name != "猛烈打压" || value[3].Key != WatchAssistKey.SharpDown.ToString())
                    {
                        value[3] = new CheckBoxModel("猛烈打压", WatchAssistKey.SharpDown.ToString());
                    }
                    OnPropertyChanged(value, ref _abnormalList);
                }
            }
        }
        /// <summary>
        /// Call and put kinds; GetSelectedOptionKinds merges them with the moneyness list below.
        /// </summary>
        private ObservableCollection<CheckBoxModel> _optionKindList = new ObservableCollection<CheckBoxModel>
        {
            new CheckBoxModel("认购期权", WatchAssistKey.CallOption.ToString()),
            new CheckBoxModel("认沽期权", WatchAssistKey.PutOption.ToString()),
        };

        public ObservableCollection<CheckBoxModel> OptionKindList
        {
            get => _optionKindList;
            set
            {
                if (value.Count == 2)
                {
                    if (value[0].Name != "认购期权" || value[0].Key != WatchAssistKey.CallOption.ToString())
                    {
                        value[0] = new CheckBoxModel("认购期权", WatchAssistKey.CallOption.ToString());
                    }

                    if (value[1].Name != "认沽期权" || value[1].Key != WatchAssistKey.PutOption.ToString())
                    {
                        value[1] = new CheckBoxModel("认沽期权", WatchAssistKey.PutOption.ToString());
                    }
                    // Assigning the same instance that is already stored raises no
                    // PropertyChanged, because OnPropertyChanged compares with Equals.
                    OnPropertyChanged(value, ref _optionKindList);
                }
            }
        }
        private ObservableCollection<CheckBoxModel> _optionMoneyTypeList = new ObservableCollection<CheckBoxModel>
        {
            new CheckBoxModel("实值期权", WatchAssistKey.ITM.ToString()),
            new CheckBoxModel("虚值期权", WatchAssistKey.OTM.ToString()),
        };

        public ObservableCollection<CheckBoxModel> OptionMoneyTypeList
        {
            get => _optionMoneyTypeList;
            set
            {
                if (value.Count == 2)
                {
                    if (value[0].Name != "实值期权" || value[0].Key != WatchAssistKey.ITM.ToString())
                    {
                        value[0] = new CheckBoxModel("实值期权", WatchAssistKey.ITM.ToString());
                    }

                    if (value[1].Name != "虚值期权" || value[1].Key != WatchAssistKey.OTM.ToString())
                    {
                        value[1] = new CheckBoxModel("虚值期权", WatchAssistKey.OTM.ToString());
                    }
                    OnPropertyChanged(value, ref _optionMoneyTypeList);
                }
            }
        }
        /// <summary>
        /// The name comes from GetHashCode, which this class does not override, so it follows the
        /// default object hash of the instance.
        /// </summary>
        public OptionWatchViewModel()
        {
            GroupName = $"WatchGroup{GetHashCode()}";
        }
        /// <summary>
        /// Returns true for empty text so callers can treat it as no bound. Otherwise the text must
        /// be a non-negative integer within minLimit..maxLimit and must sit on the right side of
        /// the opposite bound. Example: MaxTradeVolumeStr "5" while MinTradeVolume is 10 runs the
        /// isMinRange-false branch, 5 &lt; 10 fails, and the setter then clears the maximum.
        /// </summary>
        private bool IsValidateSuccess(string text, double minLimit, double maxLimit, double minOrMaxValue, bool isMinRange = true)
        {
            var ret = false;
            if (string.IsNullOrEmpty(text))
            {
                ErrorMessage = string.Empty;
                return true;
            }

            // int.TryParse rejects decimals such as "1.5" and values outside the int range, even
            // though the setters later parse with double.
            var result = int.TryParse(text, out var val);
            if (!result || val < 0)
            {
                ErrorMessage = "输入值不为正整数或超出界限！";
            }
            else if (val < minLimit)
            {
                ErrorMessage = minLimit == double.MinValue ? "输入值不能超出界限！" : $"输入值不能小于{minLimit}！";
            }
            else if (val > maxLimit)
            {
                ErrorMessage = maxLimit == double.MaxValue ? "输入值不能超出界限！" : $"输入值不能大于{maxLimit}！";
            }
            else if (isMinRange)
            {
                if (val > minOrMaxValue)
                {
                    ErrorMessage = "最小值不能大于最大值！";
                }
                else
                {
                    ret = true;
                }
            }
            else
            {
                if (val < minOrMaxValue)
                {
                    ErrorMessage = "最大值不能小于最小值！";
                }
                else
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Each checked key is mapped to its Market, in list order; if nothing is checked, the
        /// result is an empty array. The INE key maps to OptionCommon.ShangNengYuan instead of an
        /// entry in Hevo.Core.Markets.
        /// </summary>
        public Market[] GetSelectedMarkets()
        {
            var checkMarkets = _marketsRangeList
                .Where(item => item.IsSelected)
                .Select(item => item.Key)
                .ToArray();
            var markest = new List<Market>();
            foreach (var m in checkMarkets)
            {
                if (m == WatchAssistKey.CFFEXOption.ToString())
                {
                    markest.Add(Hevo.Core.Markets.IndexOption);
                }

                if (m == WatchAssistKey.SHFEOption.ToString())
                {
                    markest.Add(Hevo.Core.Markets.SHOption);
                }

                if (m == WatchAssistKey.DCEOption.ToString())
                {
                    markest.Add(Hevo.Core.Markets.DLOption);
                }

                if (m == WatchAssistKey.CZCEOption.ToString())
                {
                    markest.Add(Hevo.Core.Markets.ZZOption);
                }

                if (m == WatchAssistKey.INEOption.ToString())
                {
                    markest.Add(OptionCommon.ShangNengYuan);
                }
                if (m == WatchAssistKey.GFEXOption.ToString())
                {
                    markest.Add(Hevo.Core.Markets.GZOption);
                }
            }
            return markest.ToArray();
        }
        public List<string> GetSelectedOptionKinds()
        {
            // Union yields the checked kind items first, then the checked moneyness items,
            // dropping any item that Equals one already yielded.
            var selectedCheckOptionModel = _optionKindList.Union(_optionMoneyTypeList)
                    .Where(item => item.IsSelected)
                    .Select(item => item.Key)
                    .ToList();
            return selectedCheckOptionModel;
        }
        public string[] GetSeletedAbnormalKinds()
        {
            return _abnormalList.Where(item => item.IsSelected).Select(item => item.Key).ToArray();
        }
        #region INotifyPropertyChanged成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        /// <summary>
        /// Assigns the value and raises PropertyChanged only when Equals reports a change;
        /// CallerMemberName supplies the name of the calling property.
        /// </summary>
        protected void OnPropertyChanged<T>(T value, ref T result, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (!Equals(result, value))
            {
                result = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName!));
            }
        }
    }
}
