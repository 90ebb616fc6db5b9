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

        /// <summary>The market's settings (lot size, decimals, old numeric id); the stand-in holds defaults until set.</summary>
        public MarketInfo Info { get; } = new MarketInfo();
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
    }

    /// <summary>The securities that match a searched code, read from a response. The stand-in's responses carry none.</summary>
    public partial class SearchLikeSecurityReplyData
    {
        public SearchLikeSecurityReplyData(DataResponse response) { }

        public List<Security> securities { get; } = new List<Security>();
    }
}
