// Stand-in for the platform SDK (namespace Hevo.Core): markets and their kinds, blocks (lists of
// securities), quote fields and replies, sort orders and the small helpers that the quote-detail
// sub-pages call. Not the platform's code: only the members the module calls. The quote server is
// not rebuilt: a reply holds no data, and a security belongs to no block the stand-in does not hold.
using System.Windows;
using System.Windows.Controls;
using Hevo.Core.Protocols;

namespace Hevo.Core
{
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
}
