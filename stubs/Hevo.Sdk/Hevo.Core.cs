// Stand-in for the platform SDK, namespace Hevo.Core: securities, markets, blocks, quote fields
// and replies, the product's identity, language, connection flags and small helpers. The quote
// server is not rebuilt: replies read from the stand-in's empty responses hold no data. Not the
// platform's code: only the members the module calls, under the names it calls.
using System.Windows.Controls;
using Hevo.Core.Protocols;
using Hevo.Sdk;
using System.Windows;
using Hevo.Interface;
using System.Globalization;
using Ths.Sdk;
using Hevo.Interface.Rpc;

namespace Hevo.Core
{
    /// <summary>A security: a market and a code. Two securities are equal when both are.</summary>
    public partial class Security : IEquatable<Security>
    {
        /// <summary>The security that stands for "none".</summary>
        public static Security BadSecurity { get; } = new Security(string.Empty, string.Empty);

        public Security() : this(string.Empty, string.Empty) { }

        public Security(string market, string code)
        {
            Market = new Market(market);
            Code = new Code(code);
        }

        public Market Market { get; set; }
        public Code Code { get; set; }

        public bool IsBad() => string.IsNullOrEmpty(Market?.ToString()) || string.IsNullOrEmpty(Code);
        public static bool IsGood(Security security) => security != null && !security.IsBad();

        public static bool IsNullOrBad(Security security) => security == null || security.IsBad();

        public bool Equals(Security other) => other is not null && Market == other.Market && Code == other.Code;
        public override bool Equals(object obj) => Equals(obj as Security);
        public override int GetHashCode() => HashCode.Combine(Market, Code);
        public override string ToString() => $"{Market}|{Code}";
    }

    /// <summary>Which product this process runs and its settings file.</summary>
    public partial class ProductInfo
    {
        public static ProductInfo Current { get; } = new ProductInfo();

        public string ProductId { get; set; }

        /// <summary>Reads the product settings file at <paramref name="configPath"/> when it exists.</summary>
        public void Init(string configPath)
        {
            if (File.Exists(configPath))
                Settings = System.Xml.Linq.XDocument.Load(configPath);
        }

        public System.Xml.Linq.XDocument Settings { get; private set; }
    }

    public enum LanguageKey
    {
        Chinese,
        English,
        Taiwan,
        SChinese = Chinese,
        EnglishUSA = English,
        TChinese = Taiwan,
    }

    public static class HevoCoreLanguage
    {
        public static LanguageKey Current { get; set; }
    }

    /// <summary>Whether the main and the backup quote servers are online.</summary>
    public partial class DataCenter
    {
        public static DataCenter Current { get; } = new DataCenter();

        public bool IsM_hqMainOnlined { get; set; }
        public bool IsM_hqViceOnlined { get; set; }
    }

    /// <summary>The signed-in user, and whether it is one of the maker's own staff accounts.</summary>
    public static partial class InnerUser
    {
        public static void Init(string userId, string userName, string account) { }

        /// <summary>Whether the user is a staff account; the stand-in knows of none.</summary>
        public static bool IsInner() => false;
    }

    public enum HostOverrideEnabledState
    {
        Disabled,
        Enabled,
    }

    /// <summary>Looks up the SDK's server hosts. The stand-in has no host list, so a lookup finds none.</summary>
    public partial class DnsManager
    {
        public static DnsManager Instance { get; } = new DnsManager();

        public static void SetHostOverrideEnabledState(HostOverrideEnabledState state) { }

        public void RequsetSDKHost(string userId) { }
    }

    public static class ApplicationHelper
    {
        public static string GetExeVersion() =>
            (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(ApplicationHelper).Assembly).GetName().Version?.ToString() ?? "0.0.0.0";
    }

    /// <summary>How rises and falls are coloured.</summary>
    public static class RiseType
    {
        public enum RiseFallModeType
        {
            RedRiseGreenFall,
            GreenRiseRedFall,
        }

        public static RiseFallModeType ShowRiseType { get; set; }
    }

    /// <summary>Sent when the quote connection is online again.</summary>
    public class OnlinedArg
    {
    }

    /// <summary>Price decimals that differ from the default: per market, and per code within a market.</summary>
    public static class defaults_special_decimal
    {
        public static Dictionary<string, uint> price_decimal { get; } = new Dictionary<string, uint>();
        public static Dictionary<string, Dictionary<string, uint>> code_decimal { get; } = new Dictionary<string, Dictionary<string, uint>>();
    }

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

    /// <summary>
    /// The markets the module names; each is named by its member's name, or by its code where the
    /// module also names it by code ("USHI", "USZI", "USZA", "USTI").
    /// </summary>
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
        public static readonly Market NewThreeBoardIndex = new Market("USTI");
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
        public static readonly Market ShanghaiIndex = new Market("USHI");
        public static readonly Market ShanghaiRisk = new Market(nameof(ShanghaiRisk));
        public static readonly Market ShanghaiStockA = new Market(nameof(ShanghaiStockA));
        public static readonly Market ShanghaiStockB = new Market(nameof(ShanghaiStockB));
        public static readonly Market ShenWanIndex = new Market(nameof(ShenWanIndex));
        public static readonly Market ShenzhenBond = new Market(nameof(ShenzhenBond));
        public static readonly Market ShenzhenCDR = new Market(nameof(ShenzhenCDR));
        public static readonly Market ShenzhenFund = new Market(nameof(ShenzhenFund));
        public static readonly Market ShenzhenIndex = new Market("USZI");
        public static readonly Market ShenzhenStockA = new Market("USZA");
        public static readonly Market ShenzhenStockB = new Market(nameof(ShenzhenStockB));
        public static readonly Market SpecialFutures = new Market(nameof(SpecialFutures));
        public static readonly Market ThsIndex = new Market(nameof(ThsIndex));
        public static readonly Market ThsTreeIndustry = new Market(nameof(ThsTreeIndustry));
        public static readonly Market UCMI = new Market(nameof(UCMI));
        public static readonly Market UKQBYG = new Market(nameof(UKQBYG));
        public static readonly Market USHI = ShanghaiIndex;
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

    /// <summary>A block: a list of securities, known by its id. Two blocks are equal when their ids are.</summary>
    public partial class Block : IEquatable<Block>
    {
        public Block() : this(0, string.Empty) { }

        /// <summary>Whether the block is one of the user's own blocks.</summary>
        public bool isBlockStockId() => Hevo.Sdk.BlockStockManager.current.GetBlockList().Any(b => b.id == id);

        public bool Equals(Block other) => other is not null && id == other.id;
        public override bool Equals(object obj) => Equals(obj as Block);
        public override int GetHashCode() => id;
        public static bool operator ==(Block a, Block b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Block a, Block b) => !(a == b);
        public override string ToString() => name;
    }

    /// <summary>The platform's fixed blocks.</summary>
    public partial class Blocks
    {
        public static readonly Block bad = new Block(0, string.Empty);
        public static readonly Block my_favourite = new Block(1, "自选股");
        public static readonly Block my_recent = new Block(2, "最近浏览");
        public static readonly Block sh_sz_a = new Block(3, "沪深A股");
        public static readonly Block ths_hs_bk = new Block(4, "沪深板块");
        public static readonly Block ths_hszs_bk = new Block(5, "沪深指数板块");
        public static readonly Block hy_index_bk = new Block(6, "行业板块");
        public static readonly Block gn_index_bk = new Block(7, "概念板块");
        public static readonly Block dy_index_bk = new Block(8, "地域板块");
    }

    /// <summary>One of the user's blocks as the block manager lists it.</summary>
    public partial class BlockStockSubItem
    {
    }

    /// <summary>A button of a layout bar: its grid size and its text.</summary>
    public partial class FavouriteBarButtonInfo
    {
        public int Col { get; set; }
        public int Row { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A tab of a bar: a radio button of the bar's group.</summary>
    public partial class HevoTag : RadioButton
    {
    }

    /// <summary>A field of the quote protocol.</summary>
    public partial class Field
    {
    }

    /// <summary>A quote field, told apart by its name.</summary>
    public partial class QuoteField : Field
    {
    }

    /// <summary>The quote fields the module names; each is named by its member's name.</summary>
    public partial class QuoteFields
    {
    }

    /// <summary>Realtime values by security and field, read from a response. The stand-in's responses carry none.</summary>
    public partial class RealtimeReplyData
    {
    }

    /// <summary>An element that casts to a second group beside its own.</summary>
    public partial interface ISecondCastGroup
    {
        WidgetGroup SecondCastGroup { get; set; }
    }

    /// <summary>An element that takes part in a cast group.</summary>
    public partial interface IGroupable
    {
    }

    /// <summary>A text block that shows a name the module sets.</summary>
    public partial class Hotnametext : TextBlock
    {
    }

    /// <summary>A text block whose tool tip shows its text when the text is cut.</summary>
    public partial class ShowTipTextBlock : TextBlock
    {
        public ShowTipTextBlock()
        {
            TextTrimming = TextTrimming.CharacterEllipsis;
            SetBinding(ToolTipProperty, new System.Windows.Data.Binding(nameof(Text)) { Source = this });
        }
    }

    public static partial class MarketExtension
    {
        private static readonly string[] FuturesSelfMarkets =
        {
            "ShangHaiFutures", "DaLianFutures", "ZhengZhouFutures", "GuangZhouFutures", "IndexFuture", "ForeignFutures",
            "LondonIce", "HongKongFutures", "SpecialFutures", "ShangHaiGold", "PreciousMetal",
        };

        /// <summary>Whether a security of the market (named by its id) goes to the futures watchlist: futures of any exchange and the gold and precious-metal spot markets.</summary>
        public static bool IsFuturesSelf(this Market market) => market != null && FuturesSelfMarkets.Contains(market.ToString());
    }

    /// <summary>The user's blocks and their securities, started once a page needs them.</summary>
    public partial interface IBlockStockFun
    {
    }

    /// <summary>A block (a list of securities the quote server keeps), known by its id.</summary>
    public partial class Block : IEquatable<Block>
    {

        /// <summary>The text resource key of the block's title; the stand-in's blocks are titled by their names.</summary>
        public string ShowKey => name;
    }

    /// <summary>The platform's fixed blocks. Their ids are numbered in the order they are made.</summary>
    public partial class Blocks
    {
        private static int _lastId;

        /// <summary>The blocks made here, by id.</summary>
        internal static readonly Dictionary<int, Block> ById = new Dictionary<int, Block>();

        private static Block Make(string name)
        {
            var block = new Block(Interlocked.Increment(ref _lastId), name);
            ById[block.id] = block;
            return block;
        }
        public static readonly Block AQuit_three = Make(nameof(AQuit_three));
        public static readonly Block BQuit_three = Make(nameof(BQuit_three));
        public static readonly Block BiddingTransfer_three = Make(nameof(BiddingTransfer_three));
        public static readonly Block BiddingTransfer_three_New = Make(nameof(BiddingTransfer_three_New));
        public static readonly Block ChuangXin_three = Make(nameof(ChuangXin_three));
        public static readonly Block DSTL = Make(nameof(DSTL));
        public static readonly Block GQTL = Make(nameof(GQTL));
        public static readonly Block GolbalAsia = Make(nameof(GolbalAsia));
        public static readonly Block GolbalBigChina = Make(nameof(GolbalBigChina));
        public static readonly Block GolbalEurope = Make(nameof(GolbalEurope));
        public static readonly Block GolbalExrate = Make(nameof(GolbalExrate));
        public static readonly Block GolbalShangping = Make(nameof(GolbalShangping));
        public static readonly Block GolbalUsa = Make(nameof(GolbalUsa));
        public static readonly Block JiChu_three = Make(nameof(JiChu_three));
        public static readonly Block SuoYouGuFenZhuanRang_three = Make(nameof(SuoYouGuFenZhuanRang_three));
        public static readonly Block XieYiZhuangRang_three = Make(nameof(XieYiZhuangRang_three));
        public static readonly Block YouXianGu_three = Make(nameof(YouXianGu_three));
        public static readonly Block ZSTL = Make(nameof(ZSTL));
        public static readonly Block ZhuoShiZhuanRang_three = Make(nameof(ZhuoShiZhuanRang_three));
        public static readonly Block ZhuoShiZhuanRang_three_Base = Make(nameof(ZhuoShiZhuanRang_three_Base));
        public static readonly Block ZhuoShiZhuanRang_three_New = Make(nameof(ZhuoShiZhuanRang_three_New));
        public static readonly Block ai_similarty_belong_block_type = Make(nameof(ai_similarty_belong_block_type));
        public static readonly Block ai_similiarty_type = Make(nameof(ai_similiarty_type));
        public static readonly Block basic_foregin_exchange = Make(nameof(basic_foregin_exchange));
        public static readonly Block cdr_all = Make(nameof(cdr_all));
        public static readonly Block cdr_sh_ld = Make(nameof(cdr_sh_ld));
        public static readonly Block cross_foregin_exchange = Make(nameof(cross_foregin_exchange));
        public static readonly Block difang_bonds = Make(nameof(difang_bonds));
        public static readonly Block dp_fx_bk = Make(nameof(dp_fx_bk));
        public static readonly Block guo_bonds = Make(nameof(guo_bonds));
        public static readonly Block huigou_bonds = Make(nameof(huigou_bonds));
        public static readonly Block jalsavan_hs_bk = Make(nameof(jalsavan_hs_bk));
        public static readonly Block jigouxiaogongmu_bonds = Make(nameof(jigouxiaogongmu_bonds));
        public static readonly Block kezhuan_bonds = Make(nameof(kezhuan_bonds));
        public static readonly Block new_three_board_cz = Make(nameof(new_three_board_cz));
        public static readonly Block new_three_board_index = Make(nameof(new_three_board_index));
        public static readonly Block new_three_board_zs = Make(nameof(new_three_board_zs));
        public static readonly Block qiye_bonds = Make(nameof(qiye_bonds));
        public static readonly Block reits_h = Make(nameof(reits_h));
        public static readonly Block reits_hs = Make(nameof(reits_hs));
        public static readonly Block reits_s = Make(nameof(reits_s));
        public static readonly Block reverse_foregin_exchange = Make(nameof(reverse_foregin_exchange));
        public static readonly Block sh_b = Make(nameof(sh_b));
        public static readonly Block sh_close_fund = Make(nameof(sh_close_fund));
        public static readonly Block sh_sz_b = Make(nameof(sh_sz_b));
        public static readonly Block sh_sz_index = Make(nameof(sh_sz_index));
        public static readonly Block sh_t = Make(nameof(sh_t));
        public static readonly Block sh_through = Make(nameof(sh_through));
        public static readonly Block shangzheng_bonds = Make(nameof(shangzheng_bonds));
        public static readonly Block shenzhen_bonds = Make(nameof(shenzhen_bonds));
        public static readonly Block shxl_index = Make(nameof(shxl_index));
        public static readonly Block sz_b = Make(nameof(sz_b));
        public static readonly Block sz_close_fund = Make(nameof(sz_close_fund));
        public static readonly Block sz_hk = Make(nameof(sz_hk));
        public static readonly Block sz_t = Make(nameof(sz_t));
        public static readonly Block szxl_index = Make(nameof(szxl_index));
        public static readonly Block tie_bonds = Make(nameof(tie_bonds));
        public static readonly Block xiaogongmu_bonds = Make(nameof(xiaogongmu_bonds));
        public static readonly Block zzxl_index = Make(nameof(zzxl_index));
        public static readonly Block shanghai_gold_exchange = Make(nameof(shanghai_gold_exchange));
        public static readonly Block london_gold_exchange = Make(nameof(london_gold_exchange));
    }

    /// <summary>A security's code within its market.</summary>
    public partial class Code
    {
    }

    public partial class Security
    {
        public Security(Market market, Code code) : this(market?.ToString(), code?.Value) { }
    }

    public partial class Market
    {
        /// <summary>A market with no id stands for "none".</summary>
        public bool IsBad => string.IsNullOrEmpty(ToString());

        public static Market Parse(string id) => new Market(id);
    }

    /// <summary>A part that belongs to a cast group.</summary>
    public partial interface IGroupable
    {
    }

    /// <summary>A part that listens on a second cast group besides its own.</summary>
    public partial interface ISecondCastGroup
    {
    }

    public partial interface IBidAskCountSettable
    {
        int BidAskCount { get; set; }
    }

    public partial interface IBidAskStyleSettable
    {
    }

    public partial interface IWidgetModeSetable
    {
        WidgetMode mode { get; set; }
    }

    public partial interface IWidgetFontSizeSetable
    {
        string FontKey { get; set; }
    }

    public enum WidgetMode
    {
        Normal,
        Mini,
    }

    public partial class RealtimeReplyData
    {
    }

    /// <summary>The text of a file from the info server; the data of the reply's body.</summary>
    public partial class InfoServerFileReplyData
    {
        public InfoServerFileReplyData(Hevo.Core.Protocols.DataResponseV2 response)
        {
            data = response?.Json ?? string.Empty;
        }

        public string data { get; }
    }

    /// <summary>The securities found for a list of codes; a reply the stand-in never fills gives none.</summary>
    public partial class SearchLikeSecurityReplyData
    {
        public SearchLikeSecurityReplyData(Hevo.Core.Protocols.DataResponseV2 response) { }
    }

    /// <summary>A text block that shows a name the module sets.</summary>
    public partial class Hotnametext : TextBlock
    {
    }

    /// <summary>A text block whose tool tip shows its text when the text is cut.</summary>
    public partial class ShowTipTextBlock : TextBlock
    {
    }

    public static partial class DockPanelExtension
    {
    }

    /// <summary>
    /// More kinds of markets. The stand-in knows no favourites scheme, custom arbitrage market,
    /// fund or bond market, so those kinds hold none of its markets.
    /// </summary>
    public static partial class MarketExtension
    {
        public static bool IsShangHaiFutures(this Market market) => market == Markets.ShangHaiFutures;
        public static bool IsOneOfShanghaiShenzhenStockA(this Market market) => market.IsOneOf(Markets.ShanghaiStockA, Markets.ShenzhenStockA);
        public static bool IsOneOfStockB(this Market market) => market.IsOneOf(Markets.ShanghaiStockB, Markets.ShenzhenStockB);
    }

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

    /// <summary>
    /// A security's code within its market. It reads as its text wherever a string is wanted;
    /// two codes are equal when their texts are; an empty code is bad.
    /// </summary>
    public partial class Code
    {
        public Code(string value) => Value = value ?? string.Empty;

        public string Value { get; }
        public bool IsBad => string.IsNullOrEmpty(Value);

        public override string ToString() => Value;
        public override bool Equals(object obj) => obj is Code code ? code.Value == Value : obj is string text && text == Value;
        public override int GetHashCode() => Value.GetHashCode();

        public static implicit operator string(Code code) => code?.Value;
        public static bool operator ==(Code a, Code b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Code a, Code b) => !(a == b);
    }

    public partial class Market
    {
        /// <summary>The market that an old numeric id names; the stand-in knows no old ids, so the market of that id.</summary>
        public static Market ParseFromOldID(string oldId) => new Market(oldId);

        /// <summary>The market's old numeric id, or its id when it has none; the stand-in knows no old ids.</summary>
        public string OldIdOrNewMarket => _id;
    }

    public static partial class MarketExtension
    {
        public static bool IsIndexFuture(this Market market) => market == Markets.IndexFuture;
        public static bool IsOneOfFund(this Market market) => market.IsOneOf(Markets.ShanghaiFund, Markets.ShenzhenFund);
        public static bool IsOneofBonds(this Market market) => market.IsOneOf(Markets.ShanghaiBond, Markets.ShenzhenBond);

        /// <summary>The markets of user-made arbitrage combinations; none of the markets the stand-in knows is one.</summary>
        public static bool IsDiyArbitrageMarket(this Market market) => false;

        /// <summary>Whether the market's quote has fewer than five price levels; none of the markets the stand-in knows has.</summary>
        public static bool ShouldHiddenFiveQuotation(this Market market) => false;

        /// <summary>Whether the market has a paid level-2 futures quote: never, as nothing is paid for.</summary>
        public static bool IsFurtureLevel2(this Market market) => false;
    }

    public partial class Security
    {
        public Security(Market market, string code)
        {
            Market = market;
            Code = new Code(code);
        }

        /// <summary>Whether the security belongs to the futures block; the stand-in holds no block's members.</summary>
        public bool is_security_belong_future(Block block) => false;

        public bool IsHomeFuturesWithoutIndex() => Market != null && Market.IsHomeFutures() && !Market.IsIndexFuture();

        /// <summary>Whether the security is a treasury-bond future; the stand-in holds no such list.</summary>
        public bool IsTreasuryFuture() => false;
    }

    /// <summary>One of the user's or the platform's blocks: an id and a name. A block without a name is bad.</summary>
    public partial class Block
    {
        public bool IsBad => string.IsNullOrEmpty(name);
    }

    /// <summary>The platform's blocks the module names; each is named by its member's name.</summary>
    public partial class Blocks
    {
        private static int _next;
        private static Block B(string name) => new Block(++_next, name);

        public static readonly Block local_securities = B(nameof(local_securities));
        public static readonly Block industry_type = B(nameof(industry_type));
        public static readonly Block important_index = B(nameof(important_index));
        public static readonly Block VIX = B(nameof(VIX));
        public static readonly Block sh_a = B(nameof(sh_a));
        public static readonly Block sz_a = B(nameof(sz_a));
        public static readonly Block cyb = B(nameof(cyb));
        public static readonly Block country_futures = B(nameof(country_futures));
        public static readonly Block sh_sz_close_fund = B(nameof(sh_sz_close_fund));
        public static readonly Block etf_fund = B(nameof(etf_fund));
        public static readonly Block t_zero_fund = B(nameof(t_zero_fund));
        public static readonly Block lofs_fund = B(nameof(lofs_fund));

        /// <summary>The index blocks the platform lists; the stand-in holds none.</summary>
        public static List<Block> index_stocks_list { get; } = new List<Block>();
    }

    /// <summary>Which blocks a security belongs to; the stand-in holds no block's members.</summary>
    public partial class collection_profile
    {
        public static bool is_security_belong_block(Security security, Block block) => false;
    }

    public partial class Field
    {
        public string DisplayName { get; set; }
    }

    public partial class QuoteField
    {
        public QuoteField(uint fieldId, string name) : this(fieldId, name, Hevo.Sdk.FieldDataType.int64) { }

        public QuoteField(uint fieldId, string name, Hevo.Sdk.FieldDataType dataType) : this(name)
        {
            FieldID = fieldId;
            DisplayName = name;
            DataType = dataType;
        }

        public Hevo.Sdk.FieldDataType DataType { get; }
    }

    /// <summary>How a grid sorts. The platform spells the same orders several ways; each spelling is a member.</summary>
    public enum SortOrder
    {
        None,
        Asc,
        ASC,
        asc,
        ascend,
        Ascending,
        Desc,
        DESC,
        descend,
        Descending,
        Decending,
        ToggleDescending,
        parts_desc,
    }

    public partial class RealtimeReplyData
    {
        /// <summary>Values given by the caller rather than read from a reply.</summary>
        public RealtimeReplyData(Dictionary<Security, Dictionary<Field, object>> values)
        {
            foreach (var pair in values)
                data[pair.Key] = pair.Value;
        }
    }

    /// <summary>A bid-ask board that can be drawn in the classic style.</summary>
    public partial interface IBidAskStyleSettable
    {
        bool IsClassicStyle { get; set; }
    }

    /// <summary>A widget that belongs to a cast group.</summary>
    public partial interface IGroupable
    {
        Hevo.Interface.WidgetGroup CastGroup { get; set; }
    }

    public static partial class DockPanelExtension
    {
        public static void AddChild(DockPanel panel, UIElement child, Dock dock)
        {
            DockPanel.SetDock(child, dock);
            panel.Children.Add(child);
        }

        public static void SetBackgroundKey(DockPanel panel, string key) => Hevo.UI.Controls.ThemeKeyExtension.SetBackgroundKey(panel, key);
    }

    /// <summary>The option kinds of the quote server; the stand-in loads none.</summary>
    public partial class OptionCommon
    {
        public static List<Ths.Sdk.OptionKind> AllOptionKinds { get; } = new List<Ths.Sdk.OptionKind>();

        public static Task GetAllOptionKindsAsync() => Task.CompletedTask;

        /// <summary>Whether options are listed on the security; none are without option kinds.</summary>
        public static Task<bool> ContainedOptionSecutrityAsync(Security security) => Task.FromResult(false);
    }

    /// <summary>Requests of the quote connection; the stand-in reaches no server, so each answers with an empty response.</summary>
    public static partial class DataCenterExtension
    {
        public static Task<DataResponse> RequestQuerySecuritiesV2(this Ths.Sdk.ProtocolDataCenter dataCenter, string code) =>
            Task.FromResult(new DataResponse());
    }

    public partial class Blocks
    {
        /// <summary>The futures of the overall ranking.</summary>
        public static readonly Block FuturesSummaryRank = B(nameof(FuturesSummaryRank));
    }

    public static partial class MarketExtension
    {
        public static bool IsOneOfHongkong(this Market market) =>
            market.IsOneOf(Markets.HongkongStock, Markets.HongkongStockG, Markets.HongkongIndex, Markets.HongkongFund, Markets.HongkongB, Markets.HongkongD, Markets.HongkongW);
    }

    /// <summary>A market, named by its id. Two markets are equal when their ids are.</summary>
    public partial class Market : IEquatable<Market>
    {

        /// <summary>The market's settings (lot size, decimals, old numeric id); the stand-in holds defaults until set.</summary>
        public MarketInfo Info { get; } = new MarketInfo();
    }

    public partial class MarketInfo
    {
        public int OldID { get; set; }
        public int ShareCountPerUnit { get; set; }
        public int DecimalDigits { get; set; }
    }

    /// <summary>The markets the module names (their ids: see the part above).</summary>
    public partial class Markets
    {
    }

    /// <summary>The keys of the quote-detail layouts; each key is its member's name.</summary>
    public partial class QuotationLayoutKeys
    {
    }

    public partial class Security
    {
        /// <summary>Reads the text that <see cref="ToString"/> writes: market, '|', code.</summary>
        public Security(string fullCode) : this(Split(fullCode).Market, Split(fullCode).Code) { }

        public static Security FromString(string fullCode) => new Security(fullCode);

        private static (string Market, string Code) Split(string fullCode)
        {
            var parts = (fullCode ?? string.Empty).Split('|', 2);
            return parts.Length == 2 ? (parts[0], parts[1]) : (string.Empty, parts[0]);
        }

        public static bool operator ==(Security a, Security b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Security a, Security b) => !(a == b);
    }

    /// <summary>One of the user's blocks: an id and a name.</summary>
    public partial class Block
    {
        public Block(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; set; }
        public string name { get; set; }
    }

    /// <summary>An entry of the user's block list.</summary>
    public partial class BlockStockSubItem
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    /// <summary>The user's blocks and their securities.</summary>
    public partial interface IBlockStockFun
    {
        event Action BlockListChanged;
        event Action<int> BlockSecuritiesChanged;
        void ChangeSecuritiesToTop(int id, List<Security> securities);
        void ChangeSecuritiesToDown(int id, List<Security> securities);
        void MoveSecurityAfter(int id, Security target, Security moveSecurity);
        void MoveSecurityBefore(int id, Security target, Security moveSecurity);
        void DelSecuritiesToBlock(int id, List<Security> securities);
        List<Security> GetBlockSecurities(int id);
        bool IsBlockExsis(int id);
        List<BlockStockSubItem> Getblocklist();
        int GetUnSystemBlockCount();
        void AddSecuritiesToBlock(int id, List<Security> securities);
        Task Start();
        void Stop();
        void AddBlock(string name, int id);
        string GetBlockXn(int id);
        void AddIwencaiBlock(string name, int id, string Xn);
        bool CheckIsChanged();
        Task UploadRequestCloud();
        Task DownloadRequest();
        Task NotifyUpdate(int notifyVersion);
        bool IsNetError();
        void RemoveBlock(int id);
        void SortBlockList(List<int> ids);
        void UpdateSecuriesToBlock(int id, List<Security> securities);
        void UpdateIwencaiBlockXn(int id, string Xn);
        void UpdateNameToBlock(int id, string name);
        void SaveDoc();
        Block GetNewBlock(int StartId);
        bool isBlockStockId(Block block);
        Block GetDefaultBlock(int id);
    }

    /// <summary>The data process's side of the user's blocks.</summary>
    public partial interface IBlockStockRpcService
    {
        event Action BlockListChanged;
        event Action<int> BlockSecuritiesChanged;
        void ChangeSecuritiesToTop(int id, List<SecurityDto> securities);
        void ChangeSecuritiesToDown(int id, List<SecurityDto> securities);
        void MoveSecurityAfter(int id, SecurityDto target, SecurityDto moveSecurity);
        void MoveSecurityBefore(int id, SecurityDto target, SecurityDto moveSecurity);
        void DelSecuritiesToBlock(int id, List<SecurityDto> securities);
        List<SecurityDto> GetBlockSecurities(int id);
        bool IsBlockExists(int id);
        List<BlockStockSubItemDto> GetBlockList();
        int GetUnSystemBlockCount();
        void AddSecuritiesToBlock(int id, List<SecurityDto> securities);
        void AddBlock(string name, int id);
        string GetBlockXn(int id);
        void AddIwencaiBlock(string name, int id, string Xn);
        bool CheckIsChanged();
        Task UploadRequestCloud();
        Task DownloadRequest();
        Task NotifyUpdate(int notifyVersion);
        bool IsNetError();
        void RemoveBlock(int id);
        void SortBlockList(List<int> ids);
        void UpdateSecuritiesToBlock(int id, List<SecurityDto> securities);
        void UpdateIwencaiBlockXn(int id, string Xn);
        void UpdateNameToBlock(int id, string name);
        BlockDto GetNewBlock(int startId);
        bool IsBlockStockId(BlockDto block);
        BlockDto GetDefaultBlock(int id);
    }

    /// <summary>A quote field: its protocol id and name.</summary>
    public partial class QuoteField
    {
        public QuoteField(uint fieldId, string name, Hevo.Sdk.FieldDataType dataType, int unit)
        {
            FieldID = fieldId;
            Name = name;
        }

        public uint FieldID { get; }
        public string Name { get; }
    }

    /// <summary>A field of the field tree, by protocol id.</summary>
    public partial class Field
    {
        public uint FieldID { get; set; }
    }

    /// <summary>The quote fields the module names. The stand-in knows no protocol ids: each field is told apart by its name.</summary>
    public partial class QuoteFields
    {
        private static QuoteField F(string name) => new QuoteField(0, name, Hevo.Sdk.FieldDataType.int64, 1);
    }

    /// <summary>One value of a quote field. The stand-in's replies carry no values, so each reads as "--".</summary>
    public partial class FieldValue
    {
        public string ValueAsString() => "--";
    }

    /// <summary>Realtime values by security and field, read from a response. The stand-in's responses carry none.</summary>
    public partial class RealtimeReplyData
    {
    }

    /// <summary>The securities that match a searched code, read from a response. The stand-in's responses carry none.</summary>
    public partial class SearchLikeSecurityReplyData
    {
        public List<Security> securities { get; } = new List<Security>();
    }

    public partial class ProductInfo
    {
        /// <summary>The widgets the settings file declares: its Widgets/Widget elements (Role, Type).</summary>
        internal IEnumerable<(string Role, string Type)> GetDeclaredWidgets() =>
            Settings?.Root?.Element("Widgets")?.Elements("Widget").Select(e => ((string)e.Attribute("Role"), (string)e.Attribute("Type")))
            ?? Enumerable.Empty<(string, string)>();
    }
}
