/*
 * Holds the volatility of call and put options for one selected month, each keyed by a string,
 * plus a string flag that defaults to "0".
 */
using System.Collections.Generic;

namespace Product.FuturePro.Option
{
    public class OptionVolatilityData
    {
        public string SelectedMonth { get; set; } = string.Empty;
        public Dictionary<string, double> CallOptionVolatilityData { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> PutOptionVolatilityData { get; set; } = new Dictionary<string, double>();
        public string IsMainContract { get; set; } = "0";
    }
}
