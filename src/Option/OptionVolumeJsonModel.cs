/*
 * Wraps a list of per-month option volume records; each record has call and put volume
 * dictionaries keyed by string and a string flag that defaults to "0", and every collection starts
 * empty rather than null.
 */
using System.Collections.Generic;

namespace Product.FuturePro.Option
{
    public class OptionVolumeJsonModel
    {
        public List<OptionVolumeData> OptionVolumeDatas { get; set; } = new List<OptionVolumeData>();
    }

    public class OptionVolumeData
    {
        public string SelectedMonth { get; set; } = string.Empty;
        public Dictionary<string, double> CallOptionVolumeData { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> PutOptionVolumeData { get; set; } = new Dictionary<string, double>();
        public string IsMainContract { get; set; } = "0";
    }
}
