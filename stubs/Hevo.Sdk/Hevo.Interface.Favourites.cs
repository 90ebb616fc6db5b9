// Stand-in for the platform SDK (namespace Hevo.Interface): the cast groups that link widgets,
// the interfaces of grids and widgets that the favourites pages and the DIY layouts call, where a
// choice came from, and the records that travel between the processes. Not the platform's code:
// only the members the module calls.
using Hevo.Core;

namespace Hevo.Interface
{
    /// <summary>A cast group, known by its number.</summary>
    public partial class WidgetGroup
    {
        public WidgetGroup(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }

    /// <summary>The platform's fixed cast groups.</summary>
    public partial class WidgetGroups
    {
        public static readonly WidgetGroup NoGroup = new WidgetGroup(-1);
        public static readonly WidgetGroup Standalone = new WidgetGroup(0);
        public static readonly WidgetGroup InLayout = new WidgetGroup(1);
        public static readonly WidgetGroup Number01 = new WidgetGroup(2);
    }

    /// <summary>A widget that shows one security.</summary>
    public partial interface ISecuritySettable
    {
        Security security { get; set; }
    }

    /// <summary>A widget of a DIY page that saves its settings as one text.</summary>
    public partial interface IDiyConfig
    {
        string GetConfig();
        void SetConfig(string config);
    }

    /// <summary>A grid that lists the securities of a block.</summary>
    public partial interface ISecurityGrid
    {
        QuoteField SortField { get; set; }
        string DisplayName { get; set; }
        void RequestBlockSecurities(Block block);
        void DealLocation(KeyboardElfResultCastArgs args);
    }

    /// <summary>An element whose colour is set by a theme key.</summary>
    public partial interface IColorSettable
    {
        string BrusheKey { get; set; }
    }

    /// <summary>Where a chosen security came from.</summary>
    public enum WhereFromType
    {
        AllPages,
        BlockList,
        BrifeHK,
        CROSS_ELFIN,
        Click,
        FromBottomBComponent,
        FromBottomBStock,
        FromBottomGrid,
        FromFigureStock,
        FromFilter,
        FromFilterDefault,
        FromFilterReadConfig,
        HYPER_LINK,
        KEYBROAD,
        KeyBoardElfSearchBox,
        KeyboardEx,
        LocationFromPageInfomationAndCenter,
        LocationFromStockased,
        MarketPage,
        OutBarCodeSearchBox,
        OutGuiObject,
        PAN,
        PositionClearing,
        RadarProvider,
        Reinit,
        SecurityBar_Touch_PhantomPanel,
        SecurityBoard,
        Sub_Specified,
        etf,
        future,
        futureshall,
        quote,
        scrollform,
    }

    public partial class KeyboardElfResultCastArgs
    {
        /// <summary>The block chosen; id -1 asks a page to show the tab of the block's name.</summary>
        public Block BlockID { get; set; }
    }

    /// <summary>A security as it travels between the processes.</summary>
    public partial class SecurityDto
    {
        public string Market { get; set; }
        public string Code { get; set; }
    }

    /// <summary>Turns models into the records that travel between the processes.</summary>
    public static partial class DtoExtension
    {
        public static SecurityDto ToDto(this Security security) =>
            security == null ? null : new SecurityDto { Market = security.Market?.ToString(), Code = security.Code };
    }
}
