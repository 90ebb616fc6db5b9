// Stand-in for the platform SDK (namespaces Hevo.Core, Hevo.Core.Extension,
// Hevo.Core.TypeExtensions): markets and their kinds, chart periods, the tab button of the chart
// bars, quote fields and realtime replies, and the value helpers the chart pages call. Not the
// platform's code: only the members the module calls. The quote server is not rebuilt: a reply
// holds no data.
using System.Windows.Controls;
using Hevo.Core.Protocols;
using Hevo.Sdk;

namespace Hevo.Core
{
    /// <summary>A market, named by its id. Two markets are equal when their ids are.</summary>
    public partial class Market : IEquatable<Market>
    {
        private readonly string _id;

        public Market(string id) => _id = id ?? string.Empty;

        public bool Equals(Market other) => other is not null && _id == other._id;
        public override bool Equals(object obj) => Equals(obj as Market);
        public override int GetHashCode() => _id.GetHashCode();
        public override string ToString() => _id;
        public static bool operator ==(Market a, Market b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Market a, Market b) => !(a == b);
    }

    /// <summary>The markets the module names; each is named by its member's name.</summary>
    public partial class Markets
    {
        public static readonly Market BasicForeignExchange = new Market(nameof(BasicForeignExchange));
        public static readonly Market CommodityIndex = new Market(nameof(CommodityIndex));
        public static readonly Market CrossForeignExchange = new Market(nameof(CrossForeignExchange));
        public static readonly Market DLOption = new Market(nameof(DLOption));
        public static readonly Market DaLianFutures = new Market(nameof(DaLianFutures));
        public static readonly Market ForeignFutures = new Market(nameof(ForeignFutures));
        public static readonly Market GZOption = new Market(nameof(GZOption));
        public static readonly Market GuangZhouFutures = new Market(nameof(GuangZhouFutures));
        public static readonly Market HongKongFutures = new Market(nameof(HongKongFutures));
        public static readonly Market HongKongFuturesIndex = new Market(nameof(HongKongFuturesIndex));
        public static readonly Market HongKongFuturesInterestRate = new Market(nameof(HongKongFuturesInterestRate));
        public static readonly Market HongKongFuturesOtherMarket = new Market(nameof(HongKongFuturesOtherMarket));
        public static readonly Market HongKongFuturesStock = new Market(nameof(HongKongFuturesStock));
        public static readonly Market HongkongB = new Market(nameof(HongkongB));
        public static readonly Market HongkongD = new Market(nameof(HongkongD));
        public static readonly Market HongkongFund = new Market(nameof(HongkongFund));
        public static readonly Market HongkongIndex = new Market(nameof(HongkongIndex));
        public static readonly Market HongkongStock = new Market(nameof(HongkongStock));
        public static readonly Market HongkongStockG = new Market(nameof(HongkongStockG));
        public static readonly Market HongkongW = new Market(nameof(HongkongW));
        public static readonly Market IndexFuture = new Market(nameof(IndexFuture));
        public static readonly Market IndexOption = new Market(nameof(IndexOption));
        public static readonly Market LondonIce = new Market(nameof(LondonIce));
        public static readonly Market NewThreeBoardA = new Market(nameof(NewThreeBoardA));
        public static readonly Market NewThreeBoardB = new Market(nameof(NewThreeBoardB));
        public static readonly Market NewThreeBoardIndex = new Market(nameof(NewThreeBoardIndex));
        public static readonly Market NewThreeBoardT = new Market(nameof(NewThreeBoardT));
        public static readonly Market OptionStrategy = new Market(nameof(OptionStrategy));
        public static readonly Market PreciousMetal = new Market(nameof(PreciousMetal));
        public static readonly Market QuitArrange = new Market(nameof(QuitArrange));
        public static readonly Market ReverseForeignExchange = new Market(nameof(ReverseForeignExchange));
        public static readonly Market SHANGFOption = new Market(nameof(SHANGFOption));
        public static readonly Market SHENFOption = new Market(nameof(SHENFOption));
        public static readonly Market SHOption = new Market(nameof(SHOption));
        public static readonly Market ShangHaiFutures = new Market(nameof(ShangHaiFutures));
        public static readonly Market ShangHaiGold = new Market(nameof(ShangHaiGold));
        public static readonly Market ShanghaiBond = new Market(nameof(ShanghaiBond));
        public static readonly Market ShanghaiCDR = new Market(nameof(ShanghaiCDR));
        public static readonly Market ShanghaiFund = new Market(nameof(ShanghaiFund));
        public static readonly Market ShanghaiIndex = new Market(nameof(ShanghaiIndex));
        public static readonly Market ShanghaiRisk = new Market(nameof(ShanghaiRisk));
        public static readonly Market ShanghaiStockA = new Market(nameof(ShanghaiStockA));
        public static readonly Market ShanghaiStockB = new Market(nameof(ShanghaiStockB));
        public static readonly Market ShenWanIndex = new Market(nameof(ShenWanIndex));
        public static readonly Market ShenzhenBond = new Market(nameof(ShenzhenBond));
        public static readonly Market ShenzhenCDR = new Market(nameof(ShenzhenCDR));
        public static readonly Market ShenzhenFund = new Market(nameof(ShenzhenFund));
        public static readonly Market ShenzhenIndex = new Market(nameof(ShenzhenIndex));
        public static readonly Market ShenzhenStockA = new Market(nameof(ShenzhenStockA));
        public static readonly Market ShenzhenStockB = new Market(nameof(ShenzhenStockB));
        public static readonly Market SpecialFutures = new Market(nameof(SpecialFutures));
        public static readonly Market ThsIndex = new Market(nameof(ThsIndex));
        public static readonly Market ThsTreeIndustry = new Market(nameof(ThsTreeIndustry));
        public static readonly Market UCMI = new Market(nameof(UCMI));
        public static readonly Market UKQBYG = new Market(nameof(UKQBYG));
        public static readonly Market USHI = new Market(nameof(USHI));
        public static readonly Market USKI = new Market(nameof(USKI));
        public static readonly Market UZKI = new Market(nameof(UZKI));
        public static readonly Market UZZI = new Market(nameof(UZZI));
        public static readonly Market UsaAmes = new Market(nameof(UsaAmes));
        public static readonly Market UsaIndex = new Market(nameof(UsaIndex));
        public static readonly Market UsaNasdaqQ = new Market(nameof(UsaNasdaqQ));
        public static readonly Market UsaNasdaqS = new Market(nameof(UsaNasdaqS));
        public static readonly Market UsaNyse = new Market(nameof(UsaNyse));
        public static readonly Market UsaUnyc = new Market(nameof(UsaUnyc));
        public static readonly Market VIX = new Market(nameof(VIX));
        public static readonly Market ZZOption = new Market(nameof(ZZOption));
        public static readonly Market ZZSOption = new Market(nameof(ZZSOption));
        public static readonly Market ZhengZhouFutures = new Market(nameof(ZhengZhouFutures));
        public static readonly Market foreign_exchange = new Market(nameof(foreign_exchange));
    }

    /// <summary>The kinds of markets, as sets of the markets above.</summary>
    public static partial class MarketExtension
    {
        private static readonly Market[] HomeFutures = { Markets.ShangHaiFutures, Markets.DaLianFutures, Markets.ZhengZhouFutures, Markets.GuangZhouFutures, Markets.IndexFuture };
        private static readonly Market[] Options = { Markets.DLOption, Markets.SHOption, Markets.ZZOption, Markets.GZOption, Markets.ZZSOption, Markets.IndexOption, Markets.SHANGFOption, Markets.SHENFOption, Markets.OptionStrategy };
        private static readonly Market[] ForeignExchanges = { Markets.foreign_exchange, Markets.BasicForeignExchange, Markets.CrossForeignExchange, Markets.ReverseForeignExchange };
        private static readonly Market[] ForeignFutures = { Markets.ForeignFutures, Markets.LondonIce };

        public static bool IsOneOf(this Market market, params Market[] markets) => market != null && markets.Contains(market);

        /// <summary>The futures exchanges of the mainland, index futures included.</summary>
        public static bool IsHomeFutures(this Market market) => market.IsOneOf(HomeFutures);

        public static bool IsOption(this Market market) => market.IsOneOf(Options);

        public static bool IsForeignExchange(this Market market) => market.IsOneOf(ForeignExchanges);

        public static bool IsOneOfForeign(this Market market) => market.IsOneOf(ForeignFutures);

        /// <summary>Futures of any exchange, or the spot markets of gold and precious metals.</summary>
        public static bool IsFutureOrSpot(this Market market) =>
            market.IsHomeFutures() || market.IsOneOfForeign() || market.IsOneOf(Markets.SpecialFutures, Markets.ShangHaiGold, Markets.PreciousMetal, Markets.HongKongFutures);

        /// <summary>The arbitrage combinations; none of the markets the stand-in knows is one.</summary>
        public static bool IsArbitrageMarket(this Market market) => false;

        public static bool IsOptionOrArbitrageMarket(this Market market) => market.IsOption() || market.IsArbitrageMarket();

        /// <summary>Markets whose quotes are shown only after a disclosure; none of the markets the stand-in knows is one.</summary>
        public static bool IsNeedReveal(this Market market) => false;

        /// <summary>The professional-order futures; none of the markets the stand-in knows is one.</summary>
        public static bool IsProOrderFuture(this Market market) => false;
    }

    /// <summary>A chart period: its id, its key and its display name.</summary>
    public partial class Period : IEquatable<Period>
    {
        private readonly int _id;

        public Period(int id, string name) : this(id, name, name, false) { }

        public Period(int id, string name, string key, bool isSecond)
        {
            _id = id;
            this.name = name ?? string.Empty;
            Key = key ?? string.Empty;
            IsSecond = isSecond;
        }

        public string name { get; }
        public string Key { get; }
        /// <summary>A period counted in seconds.</summary>
        public bool IsSecond { get; }
        public bool IsBad => string.IsNullOrEmpty(name);

        public int Id() => _id;
        public int GetRealId() => _id;

        public bool Equals(Period other) => other is not null && _id == other._id;
        public override bool Equals(object obj) => Equals(obj as Period);
        public override int GetHashCode() => _id;
        public override string ToString() => name;
    }

    /// <summary>The chart periods of the platform.</summary>
    public partial class Periods
    {
        public static readonly Period one_min = new Period(1, "1分钟", nameof(one_min), false);
        public static readonly Period three_min = new Period(3, "3分钟", nameof(three_min), false);
        public static readonly Period five_min = new Period(5, "5分钟", nameof(five_min), false);
        public static readonly Period fifteen_min = new Period(15, "15分钟", nameof(fifteen_min), false);
        public static readonly Period thirty_min = new Period(30, "30分钟", nameof(thirty_min), false);
        public static readonly Period sixty_min = new Period(60, "60分钟", nameof(sixty_min), false);
        public static readonly Period trend = new Period(8192, "分时", nameof(trend), false);
        public static readonly Period tick = new Period(8193, "分笔", nameof(tick), false);
        public static readonly Period day = new Period(16384, "日线", nameof(day), false);
        public static readonly Period week = new Period(16385, "周线", nameof(week), false);
        public static readonly Period month = new Period(16386, "月线", nameof(month), false);
        public static readonly Period season = new Period(16387, "季线", nameof(season), false);
        public static readonly Period year = new Period(16388, "年线", nameof(year), false);
        public static readonly Period candle_financial = new Period(16389, "财务", nameof(candle_financial), false);

        /// <summary>Every period above, in order of id.</summary>
        internal static List<Period> All { get; } = new List<Period> { one_min, three_min, five_min, fifteen_min, thirty_min, sixty_min, trend, tick, day, week, month, season, year, candle_financial };
    }

    /// <summary>A tab of a chart bar: a radio button of the bar's group.</summary>
    public partial class HevoTag : RadioButton
    {
        public TagType TagType { get; set; }
    }

    /// <summary>A field of the quote protocol.</summary>
    public partial class Field
    {
    }

    /// <summary>A quote field, told apart by its name.</summary>
    public partial class QuoteField : Field
    {
        public QuoteField(string name) => FieldName = name;

        public string FieldName { get; }
        public override string ToString() => FieldName;
    }

    /// <summary>The quote fields the module names; each is named by its member's name.</summary>
    public partial class QuoteFields
    {
        public static readonly QuoteField BLOCK_ACCER = new QuoteField(nameof(BLOCK_ACCER));
        public static readonly QuoteField ETFJZZD = new QuoteField(nameof(ETFJZZD));
        public static readonly QuoteField ETFJZZDF = new QuoteField(nameof(ETFJZZDF));
        public static readonly QuoteField ETFYJ = new QuoteField(nameof(ETFYJ));
        public static readonly QuoteField ETFYJL = new QuoteField(nameof(ETFYJL));
        public static readonly QuoteField ETF_ZJZ = new QuoteField(nameof(ETF_ZJZ));
        public static readonly QuoteField FullPrice = new QuoteField(nameof(FullPrice));
        public static readonly QuoteField HQSYL = new QuoteField(nameof(HQSYL));
        public static readonly QuoteField HQSYL2 = new QuoteField(nameof(HQSYL2));
        public static readonly QuoteField Income = new QuoteField(nameof(Income));
        public static readonly QuoteField JJJZ = new QuoteField(nameof(JJJZ));
        public static readonly QuoteField TimeStamp = new QuoteField(nameof(TimeStamp));
        public static readonly QuoteField TransactionVolume = new QuoteField(nameof(TransactionVolume));
        public static readonly QuoteField YJLX = new QuoteField(nameof(YJLX));
        public static readonly QuoteField ZGB = new QuoteField(nameof(ZGB));
        public static readonly QuoteField amplitude = new QuoteField(nameof(amplitude));
        public static readonly QuoteField ask_count_1 = new QuoteField(nameof(ask_count_1));
        public static readonly QuoteField ask_count_10 = new QuoteField(nameof(ask_count_10));
        public static readonly QuoteField ask_count_2 = new QuoteField(nameof(ask_count_2));
        public static readonly QuoteField ask_count_3 = new QuoteField(nameof(ask_count_3));
        public static readonly QuoteField ask_count_4 = new QuoteField(nameof(ask_count_4));
        public static readonly QuoteField ask_count_5 = new QuoteField(nameof(ask_count_5));
        public static readonly QuoteField ask_count_6 = new QuoteField(nameof(ask_count_6));
        public static readonly QuoteField ask_count_7 = new QuoteField(nameof(ask_count_7));
        public static readonly QuoteField ask_count_8 = new QuoteField(nameof(ask_count_8));
        public static readonly QuoteField ask_count_9 = new QuoteField(nameof(ask_count_9));
        public static readonly QuoteField ask_price_1 = new QuoteField(nameof(ask_price_1));
        public static readonly QuoteField ask_price_10 = new QuoteField(nameof(ask_price_10));
        public static readonly QuoteField ask_price_2 = new QuoteField(nameof(ask_price_2));
        public static readonly QuoteField ask_price_3 = new QuoteField(nameof(ask_price_3));
        public static readonly QuoteField ask_price_4 = new QuoteField(nameof(ask_price_4));
        public static readonly QuoteField ask_price_5 = new QuoteField(nameof(ask_price_5));
        public static readonly QuoteField ask_price_6 = new QuoteField(nameof(ask_price_6));
        public static readonly QuoteField ask_price_7 = new QuoteField(nameof(ask_price_7));
        public static readonly QuoteField ask_price_8 = new QuoteField(nameof(ask_price_8));
        public static readonly QuoteField ask_price_9 = new QuoteField(nameof(ask_price_9));
        public static readonly QuoteField average_price = new QuoteField(nameof(average_price));
        public static readonly QuoteField bid_count_1 = new QuoteField(nameof(bid_count_1));
        public static readonly QuoteField bid_count_10 = new QuoteField(nameof(bid_count_10));
        public static readonly QuoteField bid_count_2 = new QuoteField(nameof(bid_count_2));
        public static readonly QuoteField bid_count_3 = new QuoteField(nameof(bid_count_3));
        public static readonly QuoteField bid_count_4 = new QuoteField(nameof(bid_count_4));
        public static readonly QuoteField bid_count_5 = new QuoteField(nameof(bid_count_5));
        public static readonly QuoteField bid_count_6 = new QuoteField(nameof(bid_count_6));
        public static readonly QuoteField bid_count_7 = new QuoteField(nameof(bid_count_7));
        public static readonly QuoteField bid_count_8 = new QuoteField(nameof(bid_count_8));
        public static readonly QuoteField bid_count_9 = new QuoteField(nameof(bid_count_9));
        public static readonly QuoteField bid_price_1 = new QuoteField(nameof(bid_price_1));
        public static readonly QuoteField bid_price_10 = new QuoteField(nameof(bid_price_10));
        public static readonly QuoteField bid_price_2 = new QuoteField(nameof(bid_price_2));
        public static readonly QuoteField bid_price_3 = new QuoteField(nameof(bid_price_3));
        public static readonly QuoteField bid_price_4 = new QuoteField(nameof(bid_price_4));
        public static readonly QuoteField bid_price_5 = new QuoteField(nameof(bid_price_5));
        public static readonly QuoteField bid_price_6 = new QuoteField(nameof(bid_price_6));
        public static readonly QuoteField bid_price_7 = new QuoteField(nameof(bid_price_7));
        public static readonly QuoteField bid_price_8 = new QuoteField(nameof(bid_price_8));
        public static readonly QuoteField bid_price_9 = new QuoteField(nameof(bid_price_9));
        public static readonly QuoteField commission_ratio = new QuoteField(nameof(commission_ratio));
        public static readonly QuoteField date_time = new QuoteField(nameof(date_time));
        public static readonly QuoteField exerciseprice = new QuoteField(nameof(exerciseprice));
        public static readonly QuoteField full_code = new QuoteField(nameof(full_code));
        public static readonly QuoteField futures_price_diff = new QuoteField(nameof(futures_price_diff));
        public static readonly QuoteField futures_rise_amount = new QuoteField(nameof(futures_rise_amount));
        public static readonly QuoteField futures_rise_percentage = new QuoteField(nameof(futures_rise_percentage));
        public static readonly QuoteField high = new QuoteField(nameof(high));
        public static readonly QuoteField implied_volatility = new QuoteField(nameof(implied_volatility));
        public static readonly QuoteField in_volume = new QuoteField(nameof(in_volume));
        public static readonly QuoteField latest = new QuoteField(nameof(latest));
        public static readonly QuoteField latest_transaction_volume = new QuoteField(nameof(latest_transaction_volume));
        public static readonly QuoteField low = new QuoteField(nameof(low));
        public static readonly QuoteField lower_spread = new QuoteField(nameof(lower_spread));
        public static readonly QuoteField lowerlim = new QuoteField(nameof(lowerlim));
        public static readonly QuoteField market_capitalization = new QuoteField(nameof(market_capitalization));
        public static readonly QuoteField net_assets_per_share = new QuoteField(nameof(net_assets_per_share));
        public static readonly QuoteField open = new QuoteField(nameof(open));
        public static readonly QuoteField option_callput_flag = new QuoteField(nameof(option_callput_flag));
        public static readonly QuoteField option_exercise_day = new QuoteField(nameof(option_exercise_day));
        public static readonly QuoteField option_exercise_price = new QuoteField(nameof(option_exercise_price));
        public static readonly QuoteField option_expire_day = new QuoteField(nameof(option_expire_day));
        public static readonly QuoteField option_info = new QuoteField(nameof(option_info));
        public static readonly QuoteField original_code = new QuoteField(nameof(original_code));
        public static readonly QuoteField out_volume = new QuoteField(nameof(out_volume));
        public static readonly QuoteField position = new QuoteField(nameof(position));
        public static readonly QuoteField position_increase_daily = new QuoteField(nameof(position_increase_daily));
        public static readonly QuoteField pre_settlement = new QuoteField(nameof(pre_settlement));
        public static readonly QuoteField prev_close = new QuoteField(nameof(prev_close));
        public static readonly QuoteField price_earnings_ttm = new QuoteField(nameof(price_earnings_ttm));
        public static readonly QuoteField rise_amount = new QuoteField(nameof(rise_amount));
        public static readonly QuoteField rise_percentage = new QuoteField(nameof(rise_percentage));
        public static readonly QuoteField security_name = new QuoteField(nameof(security_name));
        public static readonly QuoteField sign = new QuoteField(nameof(sign));
        public static readonly QuoteField trading_count = new QuoteField(nameof(trading_count));
        public static readonly QuoteField trading_unit = new QuoteField(nameof(trading_unit));
        public static readonly QuoteField transaction_amount = new QuoteField(nameof(transaction_amount));
        public static readonly QuoteField transaction_volume = new QuoteField(nameof(transaction_volume));
        public static readonly QuoteField turnover_rate = new QuoteField(nameof(turnover_rate));
        public static readonly QuoteField upperlim = new QuoteField(nameof(upperlim));
        public static readonly QuoteField volume_ratio = new QuoteField(nameof(volume_ratio));
        public static readonly QuoteField zero = new QuoteField(nameof(zero));
    }

    /// <summary>The keys of the quote-detail layouts; each key is its member's name.</summary>
    public partial class QuotationLayoutKeys
    {
        public const string Block = nameof(Block);
        public const string Bonds = nameof(Bonds);
        public const string Exchange = nameof(Exchange);
        public const string Fund = nameof(Fund);
        public const string FuturesIndex = nameof(FuturesIndex);
        public const string GoldSpot = nameof(GoldSpot);
        public const string INDEX = nameof(INDEX);
        public const string IndexFuture = nameof(IndexFuture);
        public const string LondonGold = nameof(LondonGold);
        public const string NewThreeBoard = nameof(NewThreeBoard);
        public const string NewThreeBoardIndex = nameof(NewThreeBoardIndex);
        public const string NewThreeBoardT = nameof(NewThreeBoardT);
        public const string SHSZ = nameof(SHSZ);
        public const string UK = nameof(UK);
        public const string USA = nameof(USA);
        public const string YesterdayUpperBlock = nameof(YesterdayUpperBlock);
        public const string @global = nameof(@global);
        public const string hongkong = nameof(hongkong);
    }

    /// <summary>Realtime values by security and field, read from a response. The stand-in's responses carry none.</summary>
    public partial class RealtimeReplyData
    {
        public RealtimeReplyData(DataResponse response, IEnumerable<QuoteField> fields = null) { }

        public Dictionary<Security, Dictionary<Field, object>> data { get; } = new Dictionary<Security, Dictionary<Field, object>>();
    }
}

namespace Hevo.Core.Extension
{
    public static partial class CoreExtension
    {
        /// <summary>The price decimals of the security: its code's, else its market's, else 2.</summary>
        public static uint GetCodeDecimal(this Security security)
        {
            var market = security.Market?.ToString() ?? string.Empty;
            if (defaults_special_decimal.code_decimal.TryGetValue(market, out var codes) && codes.TryGetValue(security.Code, out var decimals))
                return decimals;
            return defaults_special_decimal.price_decimal.TryGetValue(market, out decimals) ? decimals : 2;
        }

        public static bool IsNotHomeFutures(this Market market) => !market.IsHomeFutures();
    }
}

namespace Hevo.Core.TypeExtensions
{
    public static partial class TypeExtension
    {
        /// <summary>The object as a T; throws when it is not one.</summary>
        public static T To<T>(this object value) => (T)value;
    }
}

namespace Hevo.Core
{
    /// <summary>Reads the values of quote fields; a missing or non-numeric value is bad.</summary>
    public static partial class FieldValueExtension
    {
        public static bool IsBad(this object value) => value == null || (value is double d && double.IsNaN(d));

        public static string ValueAsString(this object value) => value.IsBad() ? "--" : value.ToString();

        public static bool TryValueAsDouble(this object value, out double result)
        {
            result = value.ValueAsDouble();
            return !double.IsNaN(result);
        }

        public static double ValueAsDouble(this object value) =>
            !value.IsBad() && double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : double.NaN;
    }
}
