/*
 * Defines saved settings models for the options pages. A base class carries the ascending-order
 * flag, shared by the board configuration and the temporary-channel configuration. Board defaults
 * come from constants on OptionDataFilterBaseCtl and OptionMarketPage.
 */
using Hevo.Core;

namespace Product.FuturePro.Option;

/// <summary>
/// Base for the board and temporary-channel settings, both of which sort in ascending order by
/// default.
/// </summary>
public class OptionDataFilterModel
{
    /** 是否升序排列 */
    public bool OrderAscending { get; set; } = true;
}

/// <summary>
/// 合约看板配置模型
/// </summary>
public class OptionDataBoardConfigModel : OptionDataFilterModel
{
    /** 选择的期权名称*/
    public string SelectedOptionName { get; set; } = string.Empty;

    /** 选择的市场名称*/
    public string SelectedMarketName { get; set; } = string.Empty;

    /** 选择的期权月份*/
    public string SelectedOptionMonth { get; set; } = OptionDataFilterBaseCtl.SYYF;

    /** 选择的期权类型*/
    public string SelectedCallOrPut { get; set; } = OptionDataFilterBaseCtl.ALL;

    /** 选择的期权虚实度*/
    public string SelectedInOrOutMoney { get; set; } = OptionDataFilterBaseCtl.ALL;

    /** 选择的期权数据类型*/
    public string SelectedNumberType { get; set; } = OptionDataFilterBaseCtl.ALLNUMBER;

    /** 选择的期权数量*/
    public int SelectedNumber { get; set; } = -1;

    /** 市场排序*/
    public List<string> MarketSortList { get; set; } = new List<string>();

    /** 是否使用正常期权*/
    public bool NormalOption { get; set; } = true;

    /** 是否使用连续期权*/
    public bool SerialOption { get; set; } = true;

    /** 选择的期权分析图指标*/
    public Dictionary<string, string> AnalysisSelectedPriceDic { get; set; } = new();

    /** 选择的页面*/
    public string SelectedTabPage { get; set; } = OptionMarketPage.QQHQ;
}

/// <summary>
/// 临时通道合约看板配置模型
/// </summary>
public class TemporaryOptionConfigModel : OptionDataFilterModel
{
    /** 合约类型*/
    public string SelectedOptionKind { get; set; } = OptionDataFilterBaseCtl.ALL;
}

/// <summary>
/// Holds only the market order, as a list of names that starts empty.
/// </summary>
public class OptionMarketConfigModel
{
    /** 市场排序*/
    public List<string> MarketSortList { get; set; } = new List<string>();
}

/// <summary>
/// Holds only the selected page, defaulting to OptionMarketPage.QQHQ.
/// </summary>
public class OptionPageConfigModel
{
    /** 选中的页面类型*/
    public string SelectedTabPage { get; set; } = OptionMarketPage.QQHQ;
}
