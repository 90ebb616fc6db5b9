// Stand-in for the platform SDK (namespace Hevo.Core): markets, the quote layouts of the markets,
// the user's blocks (lists of securities) and the quote fields and replies. Not the platform's
// code: only the members the module calls. The quote server is not rebuilt: a reply read from the
// stand-in's responses holds no data.
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Interface.Rpc;

namespace Hevo.Core
{
    /// <summary>A market, named by its id. Two markets are equal when their ids are.</summary>
    public partial class Market : IEquatable<Market>
    {
        private readonly string _id;

        public Market(string id) => _id = id ?? string.Empty;

        /// <summary>The market's settings (lot size, decimals, old numeric id); the stand-in holds defaults until set.</summary>
        public MarketInfo Info { get; } = new MarketInfo();

        public bool Equals(Market other) => other is not null && _id == other._id;
        public override bool Equals(object obj) => Equals(obj as Market);
        public override int GetHashCode() => _id.GetHashCode();
        public override string ToString() => _id;
        public static bool operator ==(Market a, Market b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Market a, Market b) => !(a == b);
    }

    public partial class MarketInfo
    {
        public int OldID { get; set; }
        public int ShareCountPerUnit { get; set; }
        public int DecimalDigits { get; set; }
    }

    /// <summary>The markets the module names; each is named by its member's name.</summary>
    public partial class Markets
    {
        public static readonly Market ShanghaiIndex = new Market(nameof(ShanghaiIndex));
        public static readonly Market ShenzhenIndex = new Market(nameof(ShenzhenIndex));
        public static readonly Market UZZI = new Market(nameof(UZZI));
        public static readonly Market ThsIndex = new Market(nameof(ThsIndex));
        public static readonly Market ThsTreeIndustry = new Market(nameof(ThsTreeIndustry));
        public static readonly Market ShanghaiFund = new Market(nameof(ShanghaiFund));
        public static readonly Market ShenzhenFund = new Market(nameof(ShenzhenFund));
        public static readonly Market UsaIndex = new Market(nameof(UsaIndex));
        public static readonly Market HongkongIndex = new Market(nameof(HongkongIndex));
        public static readonly Market UCMI = new Market(nameof(UCMI));
        public static readonly Market IndexFuture = new Market(nameof(IndexFuture));
        public static readonly Market ShangHaiFutures = new Market(nameof(ShangHaiFutures));
        public static readonly Market DaLianFutures = new Market(nameof(DaLianFutures));
        public static readonly Market ZhengZhouFutures = new Market(nameof(ZhengZhouFutures));
        public static readonly Market ForeignFutures = new Market(nameof(ForeignFutures));
        public static readonly Market SpecialFutures = new Market(nameof(SpecialFutures));
        public static readonly Market LondonIce = new Market(nameof(LondonIce));
        public static readonly Market PreciousMetal = new Market(nameof(PreciousMetal));
        public static readonly Market DLOption = new Market(nameof(DLOption));
        public static readonly Market ZZOption = new Market(nameof(ZZOption));
        public static readonly Market SHOption = new Market(nameof(SHOption));
        public static readonly Market SHANGFOption = new Market(nameof(SHANGFOption));
        public static readonly Market SHENFOption = new Market(nameof(SHENFOption));
        public static readonly Market IndexOption = new Market(nameof(IndexOption));
        public static readonly Market CommodityIndex = new Market(nameof(CommodityIndex));
        public static readonly Market HongKongFutures = new Market(nameof(HongKongFutures));
        public static readonly Market HongKongFuturesIndex = new Market(nameof(HongKongFuturesIndex));
        public static readonly Market HongKongFuturesStock = new Market(nameof(HongKongFuturesStock));
        public static readonly Market HongKongFuturesInterestRate = new Market(nameof(HongKongFuturesInterestRate));
        public static readonly Market HongKongFuturesOtherMarket = new Market(nameof(HongKongFuturesOtherMarket));
        public static readonly Market HongkongStock = new Market(nameof(HongkongStock));
        public static readonly Market HongkongStockG = new Market(nameof(HongkongStockG));
        public static readonly Market HongkongW = new Market(nameof(HongkongW));
        public static readonly Market HongkongD = new Market(nameof(HongkongD));
        public static readonly Market HongkongB = new Market(nameof(HongkongB));
        public static readonly Market HongkongFund = new Market(nameof(HongkongFund));
        public static readonly Market UsaAmes = new Market(nameof(UsaAmes));
        public static readonly Market UsaNasdaqQ = new Market(nameof(UsaNasdaqQ));
        public static readonly Market UsaNasdaqS = new Market(nameof(UsaNasdaqS));
        public static readonly Market UsaNyse = new Market(nameof(UsaNyse));
        public static readonly Market UKQBYG = new Market(nameof(UKQBYG));
        public static readonly Market UsaUnyc = new Market(nameof(UsaUnyc));
        public static readonly Market foreign_exchange = new Market(nameof(foreign_exchange));
        public static readonly Market BasicForeignExchange = new Market(nameof(BasicForeignExchange));
        public static readonly Market ReverseForeignExchange = new Market(nameof(ReverseForeignExchange));
        public static readonly Market CrossForeignExchange = new Market(nameof(CrossForeignExchange));
        public static readonly Market ShangHaiGold = new Market(nameof(ShangHaiGold));
        public static readonly Market ShanghaiBond = new Market(nameof(ShanghaiBond));
        public static readonly Market ShenzhenBond = new Market(nameof(ShenzhenBond));
        public static readonly Market NewThreeBoardA = new Market(nameof(NewThreeBoardA));
        public static readonly Market NewThreeBoardB = new Market(nameof(NewThreeBoardB));
        public static readonly Market NewThreeBoardT = new Market(nameof(NewThreeBoardT));
        public static readonly Market NewThreeBoardIndex = new Market(nameof(NewThreeBoardIndex));
        public static readonly Market ShenWanIndex = new Market(nameof(ShenWanIndex));
    }

    /// <summary>The keys of the quote-detail layouts; each key is its member's name.</summary>
    public partial class QuotationLayoutKeys
    {
        public const string INDEX = nameof(INDEX);
        public const string Block = nameof(Block);
        public const string Fund = nameof(Fund);
        public const string @global = nameof(@global);
        public const string IndexFuture = nameof(IndexFuture);
        public const string LondonGold = nameof(LondonGold);
        public const string hongkong = nameof(hongkong);
        public const string USA = nameof(USA);
        public const string UK = nameof(UK);
        public const string Exchange = nameof(Exchange);
        public const string GoldSpot = nameof(GoldSpot);
        public const string Bonds = nameof(Bonds);
        public const string NewThreeBoard = nameof(NewThreeBoard);
        public const string NewThreeBoardT = nameof(NewThreeBoardT);
        public const string NewThreeBoardIndex = nameof(NewThreeBoardIndex);
        public const string FuturesIndex = nameof(FuturesIndex);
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

        public static readonly QuoteField latest = F(nameof(latest));
        public static readonly QuoteField open = F(nameof(open));
        public static readonly QuoteField transaction_amount = F(nameof(transaction_amount));
        public static readonly QuoteField transaction_volume = F(nameof(transaction_volume));
        public static readonly QuoteField date_time = F(nameof(date_time));
        public static readonly QuoteField security_name = F(nameof(security_name));
        public static readonly QuoteField full_code = F(nameof(full_code));
        public static readonly QuoteField bid_price_1 = F(nameof(bid_price_1));
        public static readonly QuoteField ask_price_1 = F(nameof(ask_price_1));
        public static readonly QuoteField bid_price_2 = F(nameof(bid_price_2));
        public static readonly QuoteField ask_price_2 = F(nameof(ask_price_2));
        public static readonly QuoteField bid_price_3 = F(nameof(bid_price_3));
        public static readonly QuoteField ask_price_3 = F(nameof(ask_price_3));
        public static readonly QuoteField bid_price_4 = F(nameof(bid_price_4));
        public static readonly QuoteField ask_price_4 = F(nameof(ask_price_4));
        public static readonly QuoteField bid_price_5 = F(nameof(bid_price_5));
        public static readonly QuoteField ask_price_5 = F(nameof(ask_price_5));
        public static readonly QuoteField bid_price_6 = F(nameof(bid_price_6));
        public static readonly QuoteField ask_price_6 = F(nameof(ask_price_6));
        public static readonly QuoteField bid_price_7 = F(nameof(bid_price_7));
        public static readonly QuoteField ask_price_7 = F(nameof(ask_price_7));
        public static readonly QuoteField bid_price_8 = F(nameof(bid_price_8));
        public static readonly QuoteField ask_price_8 = F(nameof(ask_price_8));
        public static readonly QuoteField bid_price_9 = F(nameof(bid_price_9));
        public static readonly QuoteField ask_price_9 = F(nameof(ask_price_9));
        public static readonly QuoteField bid_price_10 = F(nameof(bid_price_10));
        public static readonly QuoteField ask_price_10 = F(nameof(ask_price_10));
        public static readonly QuoteField bid_count_1 = F(nameof(bid_count_1));
        public static readonly QuoteField ask_count_1 = F(nameof(ask_count_1));
        public static readonly QuoteField bid_count_2 = F(nameof(bid_count_2));
        public static readonly QuoteField ask_count_2 = F(nameof(ask_count_2));
        public static readonly QuoteField bid_count_3 = F(nameof(bid_count_3));
        public static readonly QuoteField ask_count_3 = F(nameof(ask_count_3));
        public static readonly QuoteField bid_count_4 = F(nameof(bid_count_4));
        public static readonly QuoteField ask_count_4 = F(nameof(ask_count_4));
        public static readonly QuoteField bid_count_5 = F(nameof(bid_count_5));
        public static readonly QuoteField ask_count_5 = F(nameof(ask_count_5));
        public static readonly QuoteField bid_count_6 = F(nameof(bid_count_6));
        public static readonly QuoteField ask_count_6 = F(nameof(ask_count_6));
        public static readonly QuoteField bid_count_7 = F(nameof(bid_count_7));
        public static readonly QuoteField ask_count_7 = F(nameof(ask_count_7));
        public static readonly QuoteField bid_count_8 = F(nameof(bid_count_8));
        public static readonly QuoteField ask_count_8 = F(nameof(ask_count_8));
        public static readonly QuoteField bid_count_9 = F(nameof(bid_count_9));
        public static readonly QuoteField ask_count_9 = F(nameof(ask_count_9));
        public static readonly QuoteField bid_count_10 = F(nameof(bid_count_10));
        public static readonly QuoteField ask_count_10 = F(nameof(ask_count_10));
    }

    /// <summary>One value of a quote field; a value not given reads as bad, "--".</summary>
    public partial class FieldValue
    {
        private readonly string _text;

        public FieldValue(string text) => _text = text;

        public bool IsBad() => _text == null;
        public string ValueAsString() => _text ?? "--";
        public bool TryValueAsDouble(out double value) => double.TryParse(_text, out value);
    }

    /// <summary>Realtime values by security and field, read from a response. The stand-in's responses carry none.</summary>
    public partial class RealtimeReplyData
    {
        public RealtimeReplyData(DataResponse response, IEnumerable<QuoteField> fields = null) { }

        public Dictionary<Security, Dictionary<QuoteField, FieldValue>> data { get; } = new Dictionary<Security, Dictionary<QuoteField, FieldValue>>();
    }

    /// <summary>The securities that match a searched code, read from a response. The stand-in's responses carry none.</summary>
    public partial class SearchLikeSecurityReplyData
    {
        public SearchLikeSecurityReplyData(DataResponse response) { }

        public List<Security> securities { get; } = new List<Security>();
    }
}
