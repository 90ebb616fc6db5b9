// Stand-in for the platform SDK (namespaces Hevo.Core, Hevo.Core.Protocols): what the option
// screens call of markets and securities, the sort orders, the option watch's keys and the
// option helper (OptionCommon). Not the platform's code: only the members the module calls. The
// quote server is not rebuilt: the option helper holds no option kinds, contracts or prices, so
// its lookups answer empty.
using System.Globalization;
using System.Windows;
using Hevo.Core.Extension;
using Hevo.Core.Protocols;
using Ths.Sdk;

namespace Hevo.Core
{
    public partial class Security
    {
        /// <summary>Marks a placeholder row of an option chain that stands for no contract.</summary>
        public bool isUnsurpport { get; set; }
    }

    public partial class Market
    {

        public static explicit operator Market(string id) => new Market(id);

        /// <summary>A market with no old numeric id.</summary>
        public bool IsNewMarket() => Info.OldID == 0;
    }

    /// <summary>The keys of the option watch's filters: exchanges, move kinds, option kinds and moneyness.</summary>
    public enum WatchAssistKey
    {
        CFFEXOption,
        SHFEOption,
        DCEOption,
        CZCEOption,
        INEOption,
        GFEXOption,
        IndexOption,
        SHOption,
        DLOption,
        ZZOption,
        GZOption,
        ShangNengYuan,
        BigBuyOrder,
        BigSellOrder,
        RapidUpPrice,
        SharpDown,
        CallOption,
        PutOption,
        ITM,
        OTM,
        实值Call,
        实值Put,
        虚值Call,
        虚值Put,
        平值Call,
        平值Put,
        认购放量,
        认沽放量,
        认购缩量,
        认沽缩量,
    }

    public partial class Blocks
    {
        public static readonly Block OptionRank = B(nameof(OptionRank));
        public static readonly Block OptionWatchAssist = B(nameof(OptionWatchAssist));
    }

    public partial class RealtimeReplyData
    {
        public RealtimeReplyData(DataResponse response, List<Security> securities, IEnumerable<QuoteField> fields) : this(response, fields) { }
    }

    public static partial class ObjectExtension
    {
        /// <summary>The text of the value; empty for null.</summary>
        public static string SafeToString(this object value) => value?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// The option helper: the option kinds, the exchanges that list options, the option contracts of
    /// an underlying and their months. The stand-in loads no option kind and finds no contract.
    /// </summary>
    public partial class OptionCommon
    {
        /// <summary>The Shanghai energy exchange, which lists its options under the Shanghai futures option market.</summary>
        public static readonly Market ShangNengYuan = Market.Parse("ShangNengYuan_XuNi");

        public const string SerialText = "系列";

        /// <summary>The exchanges that list options, by name, in the order the option pages show them.</summary>
        public static Dictionary<string, List<Market>> MarketKindDic { get; } = new Dictionary<string, List<Market>>
        {
            { "上海证券交易所", new List<Market> { Markets.ShanghaiFund } },
            { "深圳证券交易所", new List<Market> { Markets.ShenzhenFund } },
            { "中金所", new List<Market> { Markets.ShanghaiIndex, Markets.ShenzhenIndex } },
            { "上期所", new List<Market> { Markets.ShangHaiFutures } },
            { "大商所", new List<Market> { Markets.DaLianFutures } },
            { "郑商所", new List<Market> { Markets.ZhengZhouFutures } },
            { "上能源", new List<Market> { ShangNengYuan } },
            { "广期所", new List<Market> { Markets.GuangZhouFutures } },
        };

        /// <summary>The option markets that the near-expiry board lists.</summary>
        public static List<Market> TemporaryOptionMarkets { get; } = new List<Market> { Markets.SHANGFOption, Markets.SHENFOption, Markets.IndexOption, Markets.SHOption, Markets.DLOption, Markets.ZZOption, Markets.GZOption };

        public static bool IsEnableSerialOption { get; set; }

        /// <summary>The underlyings of index options, by code; filled by <see cref="GetIndexOptionSecuritiesAsync"/>.</summary>
        public static Dictionary<string, Security> IndexOptionSecurityCodeDic { get; } = new Dictionary<string, Security>();

        /// <summary>The month key of each option contract seen so far.</summary>
        public static Dictionary<Security, string> OptionSecuritesMonthDic { get; } = new Dictionary<Security, string>();

        /// <summary>Raised by a board whose grid columns the user changed, with the new columns.</summary>
        public static event Action<FrameworkElement, List<Hevo.Sdk.ModuleModel.RelatedQuotationDefinition>> GridHeaderChangedEvent;

        public static void RaiseGridHeaderChanged(FrameworkElement sender, List<Hevo.Sdk.ModuleModel.RelatedQuotationDefinition> headers) => GridHeaderChangedEvent?.Invoke(sender, headers);

        public static Task GetIndexOptionSecuritiesAsync() => Task.CompletedTask;

        /// <summary>The option contracts of the underlying; the stand-in knows none.</summary>
        public static Task<List<Security>> GetOptionSecuritiesAsync(Security underlying, bool isSerial = false) => Task.FromResult(new List<Security>());

        /// <summary>The underlying of an option contract; the stand-in knows none.</summary>
        public static Task<Security> GetTargetSecurityAsync(Security option) => Task.FromResult(Security.BadSecurity);

        /// <summary>The futures contracts that have options of the kind, with their months; the stand-in knows none.</summary>
        public static Task<List<Hevo.Sdk.SecurityMonthModel>> GetFutureSecuritiesWithOptionKind(OptionKind kind, Market market) => Task.FromResult(new List<Hevo.Sdk.SecurityMonthModel>());

        /// <summary>The index that an index future follows; the stand-in knows none.</summary>
        public static Security GetIndexStockSecurity(Security security, out string code)
        {
            code = string.Empty;
            return Security.BadSecurity;
        }

        public static bool IsSerialOption(Security option) => option != null && option.Market == Markets.ZZSOption;

        /// <summary>Whether an option of this exercise day belongs on the near-expiry board; the stand-in's board lists none.</summary>
        public static bool IsTemporaryOption(string exerciseDay) => false;

        /// <summary>The key of an underlying's option chain of one month: code, month and whether serial, joined by '_'.</summary>
        public static string GetSecuirtyKey(Security security, string month, bool isSerial) => $"{security?.Code}_{month}_{(isSerial ? 1 : 0)}";

        public static string GetSelectedSecurityKey(Security security, string month, bool isSerial, bool isPut) => GetSecuirtyKey(security, month, isSerial) + (isPut ? "_P" : "_C");

        /// <summary>The month of a futures contract: the last four characters of its code.</summary>
        public static string GetMonthFromCode(string code) => code == null || code.Length <= 4 ? code ?? string.Empty : code.Substring(code.Length - 4);

        public static Task<string> GetMonthFromOptionCodeAsync(Security option) =>
            Task.FromResult(option != null && OptionSecuritesMonthDic.TryGetValue(option, out var month) ? month : string.Empty);

        /// <summary>The strike of a strike key; a trailing 'A' marks an adjusted contract.</summary>
        public static double GetExercisePrice(string key, out bool isAdjusted)
        {
            isAdjusted = key != null && key.EndsWith('A');
            return (isAdjusted ? key.Remove(key.Length - 1) : key).ValueAsDouble();
        }

        public static double GetLatestPrice(Dictionary<Field, object> data) =>
            data != null && data.TryGetValue(QuoteFields.latest, out var latest) ? latest.ValueAsDouble() : double.NaN;

        public static string GetNoneDataTip(bool isSerial) => isSerial ? "暂无系列期权数据" : "暂无数据";

        /// <summary>The latest values of the underlying; the stand-in's quote server answers none.</summary>
        public static async Task<Dictionary<Field, object>> RequestLastPriceAsync(Security security)
        {
            var reply = new RealtimeReplyData(await NewProtocol.DataCenter.RequestRealtimeV2(security, new List<QuoteField> { QuoteFields.latest }));
            return reply.data.TryGetValue(security, out var data) ? data : new Dictionary<Field, object>();
        }

        /// <summary>Asks for the options' sensitivity fields; the stand-in's quote server answers an empty response.</summary>
        public static Task<DataResponseV2> RequestOptionArgFieldsAsync(List<Security> securities, List<QuoteField> fields) => Task.FromResult(new DataResponseV2());

        /// <summary>
        /// The texts of the latest price, the rise and the rise percentage, and the brush of the rise;
        /// false when the data holds no latest price.
        /// </summary>
        public static bool GetSecurityPriceInfo(Security security, Dictionary<Field, object> data, double lastPrice, ref double newLastPrice, ref string lastText,
            ref string amountText, ref string percentageText, ref string brushKey)
        {
            double latest = GetLatestPrice(data);
            if (double.IsNaN(latest))
                return false;
            double rise = data.TryGetValue(QuoteFields.futures_rise_amount, out var amount) ? amount.ValueAsDouble() : double.NaN;
            newLastPrice = latest;
            lastText = latest.ToString(CultureInfo.InvariantCulture);
            amountText = data.TryGetValue(QuoteFields.futures_rise_amount, out amount) ? amount.ValueAsString() : "--";
            percentageText = data.TryGetValue(QuoteFields.futures_rise_percentage, out var percentage) ? percentage.ValueAsString() + "%" : "--";
            brushKey = double.IsNaN(rise) || rise == 0 ? Hevo.UI.BrushKeys.DataUnchanged : rise > 0 ? Hevo.UI.BrushKeys.DataRise : Hevo.UI.BrushKeys.DataFall;
            return true;
        }
    }
}

namespace Hevo.Core.Protocols
{
    public partial class DataResponseV2
    {
        /// <summary>The fields that changed in a push, by security; the stand-in's pushes carry none.</summary>
        public Dictionary<Security, List<QuoteField>> AsPushChanged() => new Dictionary<Security, List<QuoteField>>();
    }
}
