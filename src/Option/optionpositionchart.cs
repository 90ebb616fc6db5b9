/*
 * Wraps per-month position records; each record maps keys to call and put values in separate
 * dictionaries and flags the main contract with a string that defaults to "0".
 */
namespace Product.FuturePro.Option;

public class OptionPositionJsonModel
{
    public List<OptionPositionData> OptionPositionDatas { get; set; } = new();
}
public class OptionPositionData
{
    public string SelectedMonth { get; set; } = string.Empty;
    public Dictionary<string, double> CallOptionPositionData { get; set; } = new();
    public Dictionary<string, double> PutOptionPositionData { get; set; } = new();
    public string IsMainContract { get; set; } = "0";
}
