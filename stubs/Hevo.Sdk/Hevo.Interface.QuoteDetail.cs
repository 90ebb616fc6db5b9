// Stand-in for the platform SDK (namespaces Hevo.Interface, Hevo.Interface.Rpc, Ths.Sdk): the widget
// interfaces, the result of a security search, the alert bell's service and the records that
// travel between the processes and the console's quote-page events, as the quote-detail sub-pages
// use them. Not the platform's code:
// only the members the module calls.
using Hevo.Core;
using Hevo.Sdk;

namespace Hevo.Interface
{
    /// <summary>A security grid: the block it lists, or the securities it is given.</summary>
    public partial interface ISecurityGrid
    {
        Block GridBlock { get; set; }
        string DisplayName { get; set; }
        QuoteField SortField { get; set; }
        List<Security> DisplayedSecurities { get; }
        RealtimeReplyData ExtraRealtimeData { get; set; }
        bool IsSecurityRepeatable { get; set; }
        List<QuoteField> ForbidSortFields { get; set; }
        void RequestBlockSecurities(Block block);
        void OutSetLocalSecurities(List<Security> securities);
    }

    /// <summary>A widget whose fields are chosen by a key.</summary>
    public partial interface ISetFields
    {
        void SetFields(string key);
    }

    public partial interface IFieldLayoutsSettable
    {
        SecurityFieldAndLayouts fields_and_layouts { get; set; }
    }

    public partial interface ISetBigTradeDetails
    {
        bool IsBigTradeMode { get; set; }
    }

    public partial interface i_mode_settable
    {
        BriefBoardType mode { get; set; }
    }

    /// <summary>The layouts of a brief board.</summary>
    public enum BriefBoardType
    {
        Finance,
        FundStatus,
        Fundamental,
        Future,
        HK,
        NewLayout,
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
        public WhereFromType FromType { get; set; }

        /// <summary>The block the security was chosen from.</summary>
        public Block BlockID { get; set; }
    }

    /// <summary>A security as it travels between the processes.</summary>
    public partial class SecurityDto
    {
    }
}

namespace Hevo.Interface.Rpc
{
    /// <summary>The alerts of the data process, as the quote pages reach them.</summary>
    public partial interface IWarnManagerService
    {
    }

    /// <summary>The console's events of a process, as the quote pages listen to them.</summary>
    public partial interface IConsoleEventService
    {
        /// <summary>Raised with the id of a layout window that closed.</summary>
        event Action<string> LayoutWindowClosed;

        /// <summary>Raised to open the community tab of a market and code: on its draw-line page (true) or its community page (false).</summary>
        event Action<bool, string, string> OpenCommunityTabEvent;

        /// <summary>Raised when the user activates the level-2 quote of index futures.</summary>
        event Action ActivateIndexL2Event;
    }

    /// <summary>Turns models into the records that travel between the processes.</summary>
    public static partial class DtoExtension
    {
    }
}

namespace Ths.Sdk
{
    public partial class ConsoleEventService
    {
        public event Action<string> LayoutWindowClosed;
        public event Action<bool, string, string> OpenCommunityTabEvent;
        public event Action ActivateIndexL2Event;
    }
}
