/*
 * Wraps per-month latest-price records in one list; each record keeps its dates, price and
 * main-contract flag as strings, and the flag defaults to "0".
 */
namespace Product.FuturePro.Option;

public class OptionLatestPriceJsonModel
{
    public List<OptionLatestPriceData> OptionLatestPriceDatas = new List<OptionLatestPriceData>();
}
public class OptionLatestPriceData
{
    public string SelectedMonth { get; set; } = string.Empty;
    public string ExpireDate { get; set; } = string.Empty;
    public string LatestPrice { get; set; }
    public string IsMainContract { get; set; } = "0";
}
