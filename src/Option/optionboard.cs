/*
 * Holds the options board filter. It keeps minimum and maximum bounds as raw strings and two
 * fixed-order check-box lists, one for exchanges and one for call and put. Property setters raise
 * PropertyChanged only when the new value differs. The list setters take only a list of the
 * expected length, and they repair any slot whose name or key is out of place, so loaded settings
 * always follow the fixed order. GetSelectedMarkets and GetOptionKindTypes turn the checked
 * entries into market objects and "C" and "P" codes by matching display names. OptionFilterKey
 * names the settings keys for each bound.
 */
using Hevo.Core;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Product.FuturePro.Option;

/// <summary>
/// 期权看板页过滤条件
/// </summary>
public class OptionFilterViewModel : INotifyPropertyChanged
{
    #region properties
    // 剩余天数
    private string _minLeftDaysStr = "0";
    /// <summary>
    /// Bounds are held as entered text; nothing here parses them or checks the range.
    /// </summary>
    public string MinLeftDaysStr
    {
        get => _minLeftDaysStr;
        set => OnPropertyChanged(value, ref _minLeftDaysStr);
    }
    /// <summary>
    /// The day range defaults to 0 through 366, while every other bound starts empty.
    /// </summary>
    private string _maxLeftDaysStr = "366";
    public string MaxLeftDaysStr
    {
        get => _maxLeftDaysStr;
        set => OnPropertyChanged(value, ref _maxLeftDaysStr);
    }
    // 交易量
    private string _minTradeVolumeStr = string.Empty;
    public string MinTradeVolumeStr
    {
        get => _minTradeVolumeStr;
        set => OnPropertyChanged(value, ref _minTradeVolumeStr);
    }
    private string _maxTradeVolumeStr = string.Empty;
    public string MaxTradeVolumeStr
    {
        get => _maxTradeVolumeStr;
        set => OnPropertyChanged(value, ref _maxTradeVolumeStr);
    }
    // 交易额
    private string _minTradeAmountStr = string.Empty;
    public string MinTradeAmountStr
    {
        get => _minTradeAmountStr;
        set => OnPropertyChanged(value, ref _minTradeAmountStr);
    }
    private string _maxTradeAmountStr = string.Empty;
    public string MaxTradeAmountStr
    {
        get => _maxTradeAmountStr;
        set => OnPropertyChanged(value, ref _maxTradeAmountStr);
    }
    // 持仓量
    private string _minPositionVolumeStr = string.Empty;
    public string MinPositionVolumeStr
    {
        get => _minPositionVolumeStr;
        set => OnPropertyChanged(value, ref _minPositionVolumeStr);
    }
    private string _maxPositionVolumeStr = string.Empty;
    public string MaxPositionVolumeStr
    {
        get => _maxPositionVolumeStr;
        set => OnPropertyChanged(value, ref _maxPositionVolumeStr);
    }
    // 持仓额
    private string _minPositionValueStr = string.Empty;
    public string MinPositionValueStr
    {
        get => _minPositionValueStr;
        set => OnPropertyChanged(value, ref _minPositionValueStr);
    }
    private string _maxPositionValueStr = string.Empty;
    public string MaxPositionValueStr
    {
        get => _maxPositionValueStr;
        set => OnPropertyChanged(value, ref _maxPositionValueStr);
    }
    // 隐波
    private string _minImpliedVolatilityStr = string.Empty;
    public string MinImpliedVolatilityStr
    {
        get => _minImpliedVolatilityStr;
        set => OnPropertyChanged(value, ref _minImpliedVolatilityStr);
    }
    private string _maxImpliedVolatilityStr = string.Empty;
    public string MaxImpliedVolatilityStr
    {
        get => _maxImpliedVolatilityStr;
        set => OnPropertyChanged(value, ref _maxImpliedVolatilityStr);
    }
    // 虚实度
    private string _minImaginaryRealValueStr = string.Empty;
    public string MinImaginaryRealValueStr
    {
        get => _minImaginaryRealValueStr;
        set => OnPropertyChanged(value, ref _minImaginaryRealValueStr);
    }
    private string _maxImaginaryRealValueStr = string.Empty;
    public string MaxImaginaryRealValueStr
    {
        get => _maxImaginaryRealValueStr;
        set => OnPropertyChanged(value, ref _maxImaginaryRealValueStr);
    }
    // 市场范围
    private ObservableCollection<CheckBoxModel> _marketsRangeList = new()
    {
        new CheckBoxModel("中金所", WatchAssistKey.IndexOption.ToString(), true),
        new CheckBoxModel("上期所", WatchAssistKey.SHOption.ToString(), true),
        new CheckBoxModel("上能源", WatchAssistKey.ShangNengYuan.ToString(), true),
        new CheckBoxModel("郑商所", WatchAssistKey.ZZOption.ToString(), true),
        new CheckBoxModel("大商所", WatchAssistKey.DLOption.ToString(), true),
        new CheckBoxModel("广期所", WatchAssistKey.GZOption.ToString(), true),
    };

    /// <summary>
    /// A list of any length other than 6 is ignored: the current list stays and no notification is
    /// sent. For example, a saved list with 5 entries leaves the defaults in place.
    /// </summary>
    public ObservableCollection<CheckBoxModel> MarketsRangeList
    {
        get => _marketsRangeList;
        set
        {
            // 判断是否正确排序，否则将设置的配置文件变为正确的序列
            if (value.Count == 6)
            {
                // A slot whose name or key is out of place is replaced by a new checked entry, so
                // its saved selection is lost. Slots that already match keep their saved
                // IsSelected. The caller's collection is changed in place.
                if (value[0].Name != "中金所"
                    || value[0].Key != WatchAssistKey.IndexOption.ToString())
                {
                    value[0] = new CheckBoxModel("中金所", WatchAssistKey.IndexOption.ToString(), true);
                }
                if (value[1].Name != "上期所"
                    || value[1].Key != WatchAssistKey.SHOption.ToString())
                {
                    value[1] = new CheckBoxModel("上期所", WatchAssistKey.SHOption.ToString(), true);
                }
                if (value[2].Name != "上能源"
                    || value[2].Key != WatchAssistKey.ShangNengYuan.ToString())
                {
                    value[2] = new CheckBoxModel("上能源", WatchAssistKey.ShangNengYuan.ToString(), true);
                }
                if (value[3].Name != "郑商所"
                    || value[3].Key != WatchAssistKey.ZZOption.ToString())
                {
                    value[3] = new CheckBoxModel("郑商所", WatchAssistKey.ZZOption.ToString(), true);
                }
                if (value[4].Name != "大商所"
                    || value[4].Key != WatchAssistKey.DLOption.ToString())
                {
                    value[4] = new CheckBoxModel("大商所", WatchAssistKey.DLOption.ToString(), true);
                }
                if (value[5].Name != "广期所"
                    || value[5].Key != WatchAssistKey.GZOption.ToString())
                {
                    value[5] = new CheckBoxModel("广期所", WatchAssistKey.GZOption.ToString(), true);
                }
                // The repaired collection becomes the current list. Because collections compare by
                // reference, a different instance always raises PropertyChanged.
                OnPropertyChanged(value, ref _marketsRangeList);
            }
        }
    }

    // 认购、认沽
    private ObservableCollection<CheckBoxModel> _optionKindList = new ()
    {
        new CheckBoxModel("认购期权", WatchAssistKey.CallOption.ToString(), true),
        new CheckBoxModel("认沽期权", WatchAssistKey.PutOption.ToString(), true),
    };

    /// <summary>
    /// Same rule as the market list, with a required length of 2: the call entry first, then the
    /// put entry.
    /// </summary>
    public ObservableCollection<CheckBoxModel> OptionKindList
    {
        get => _optionKindList;
        set
        {
            // 判断是否正确排序，否则将设置的配置文件变为正确的序列
            if (value.Count == 2)
            {
                if (value[0].Name != "认购期权"
                    || value[0].Key != WatchAssistKey.CallOption.ToString())
                {
                    value[0] = new CheckBoxModel("认购期权", WatchAssistKey.CallOption.ToString(), true);
                }
                if (value[1].Name != "认沽期权"
                    || value[1].Key != WatchAssistKey.PutOption.ToString())
                {
                    value[1] = new CheckBoxModel("认沽期权", WatchAssistKey.PutOption.ToString(), true);
                }
                OnPropertyChanged(value, ref _optionKindList);
            }
        }
    }
    #endregion

    #region event
    /** 事件*/
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region method
    /**
     * 获取选择的市场范围
     */
    public List<Market> GetSelectedMarkets()
    {
        // Reads the backing field in list order and matches entries by display name; a name not in
        // the switch is skipped. For "郑商所", ZZSOption is added after ZZOption only when serial
        // options are enabled. For example, with all six checked and serial options on, seven
        // markets are returned.
        var markets = new List<Market>();
        foreach (var model in _marketsRangeList)
        {
            if (model.IsSelected)
            {
                switch (model.Name)
                {
                    case "中金所":
                        markets.Add(Markets.IndexOption);
                        break;
                    case "上期所":
                        markets.Add(Markets.SHOption);
                        break;
                    case "上能源":
                        markets.Add(OptionCommon.ShangNengYuan);
                        break;
                    case "郑商所":
                        markets.Add(Markets.ZZOption);
                        if (OptionCommon.IsEnableSerialOption)
                        {
                            markets.Add(Markets.ZZSOption);
                        }
                        break;
                    case "大商所":
                        markets.Add(Markets.DLOption);
                        break;
                    case "广期所":
                        markets.Add(Markets.GZOption);
                        break;
                }
            }
        }
        return markets;
    }

    /**
     * 获取期权品种类型
     */
    public List<string> GetOptionKindTypes()
    {
        // Matches by display name. With only the put entry checked the result is ["P"]; with
        // nothing checked it is an empty list.
        var kindTypes = new List<string>();
        foreach (var model in OptionKindList)
        {
            if (model.IsSelected)
            {
                switch (model.Name)
                {
                    case "认购期权":
                        kindTypes.Add("C");
                        break;
                    case "认沽期权":
                        kindTypes.Add("P");
                        break;
                }
            }
        }
        return kindTypes;
    }

    /// <summary>
    /// Strings compare by value here, and collections compare by reference. Assigning an equal
    /// value stores nothing and raises no event.
    /// </summary>
    protected void OnPropertyChanged<T>(T value, ref T result, [CallerMemberName] string propertyName = null)
    {
        if (!Equals(result, value))
        {
            result = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    #endregion

}


/// <summary>
/// Seven min/max pairs, one for each bound in the filter; each constant's text equals its own name.
/// </summary>
public class OptionFilterKey
{
    public const string MaxLeftDays = "MaxLeftDays";
    public const string MinLeftDays = "MinLeftDays";
    public const string MaxTradeVolume = "MaxTradeVolume";
    public const string MinTradeVolume = "MinTradeVolume";
    public const string MaxTradeAmount = "MaxTradeAmount";
    public const string MinTradeAmount = "MinTradeAmount";
    public const string MaxPositionVolume = "MaxPositionVolume";
    public const string MinPositionVolume = "MinPositionVolume";
    public const string MaxPositionValue = "MaxPositionValue";
    public const string MinPositionValue = "MinPositionValue";
    public const string MaxImpliedVolatility = "MaxImpliedVolatility";
    public const string MinImpliedVolatility = "MinImpliedVolatility";
    public const string MaxImaginaryRealValue = "MaxImaginaryRealValue";
    public const string MinImaginaryRealValue = "MinImaginaryRealValue";
}
