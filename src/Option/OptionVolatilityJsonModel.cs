/*
 * Wraps a list of option volatility records in one object; the list starts empty.
 */
namespace Product.FuturePro.Option;

public class OptionVolatilityJsonModel
{
    public List<OptionVolatilityData> OptionVolatilityDatas = new List<OptionVolatilityData>();
}
