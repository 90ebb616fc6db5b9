// Stand-in for the platform SDK (namespace Hevo.Core): blocks, markets, codes, quote fields,
// sort orders and periods as the market pages name them, and the small controls they take
// from this namespace. Not the platform's code: the identifiers carry no quote data (a block's
// id is only unique within the stand-in, its name is its member name); only the members the
// module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Hevo.Interface;

namespace Hevo.Core
{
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
}
