// Stand-in for the platform SDK (namespaces Hevo.Core, Hevo.Core.Extension): blocks (lists of
// securities) and the names of the fixed ones, the user's block entries, the tags of the bars,
// quote fields, sort orders and the text blocks that the favourites pages and the sector
// columns use. Not the platform's code: only the members the module calls.
using System.Windows;
using System.Windows.Controls;
using Hevo.Core.Protocols;
using Hevo.Interface;

namespace Hevo.Core
{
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
}

namespace Hevo.Core
{
    /// <summary>The user's blocks and their securities, started once a page needs them.</summary>
    public partial interface IBlockStockFun
    {
    }
}
