// Stand-in for the platform SDK (namespaces Ths.Sdk, Flight.BusinessModule, Hevo.Interface,
// Hevo.Interface.PaintGridInterface): what the option screens call of the option
// kinds, the main-contract list, the quote requests, the trade settings and a few helpers. Not
// the platform's code: only the members the module calls. Nothing reaches a server: a request
// is answered with an empty response, and a subscription receives no push.
using System.Windows.Input;
using Hevo.Core;
using Hevo.Core.Protocols;

namespace Ths.Sdk
{
    /// <summary>
    /// An option kind of an exchange: its name, its market, whether its underlyings are futures,
    /// and the codes or name by which its underlyings are found. Older screens name the same
    /// values isfuture, iteminfo, itemmark, linkcode and linkname.
    /// </summary>
    public partial class OptionKind : NotifyPropertyChanged
    {
        private bool _isSelected;

        public string display_name { get; set; }
        public string is_futures { get; set; }
        public string market_code { get; set; }
        public string futures_code { get; set; }
        public string link_code { get; set; }
        public string link_name { get; set; }
        public string MarketName { get; set; }
        public Market Market { get; set; }
        public double ItemWidth { get; set; }
        public double ItemFontSize { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => OnPropertyChanged(value, ref _isSelected);
        }

        public string isfuture { get => is_futures; set => is_futures = value; }
        public string iteminfo { get => market_code; set => market_code = value; }
        public string itemmark { get => futures_code; set => futures_code = value; }
        public string linkcode { get => link_code; set => link_code = value; }
        public string linkname { get => link_name; set => link_name = value; }
    }

    /// <summary>A futures contract and the main-contract group it belongs to.</summary>
    public partial class maincontractInfo
    {
        public string maininfo { get; set; }
        public string maincontract { get; set; }
    }

    /// <summary>The main contracts, in their groups' order.</summary>
    public partial class MaincontractInfo
    {
        public List<maincontractInfo> listitem { get; set; } = new List<maincontractInfo>();
    }

    public partial class CursorManager
    {
        /// <summary>The cursor of a row being dragged.</summary>
        public static Cursor HandGrab => Cursors.Hand;
    }

    /// <summary>The trade settings that all product classes share.</summary>
    public partial class CommonTradeSettings
    {
        /// <summary>Futures, option and arbitrage positions shown merged; off by default.</summary>
        public bool MergeOrder { get; set; }
    }

    public partial class TradeSettings
    {
        public CommonTradeSettings Common { get; set; } = new CommonTradeSettings();
    }

    public partial class Code_F
    {
        public string DisplayCode => Code;
    }

    public partial class QuerySupport
    {
        /// <summary>The quote security of a trade symbol; null when the stand-in holds none for it.</summary>
        public static Security ConvertSymbolToSecurity(string symbol)
        {
            lock (THSMarketCodes)
                return THSMarketCodes.TryGetValue(symbol ?? string.Empty, out var security) ? security : null;
        }
    }

    public partial class MainContractClass
    {
        public bool IsMainContract(Security security)
        {
            lock (_mainContracts)
                return security != null && _mainContracts.ContainsValue(security);
        }
    }

    public static partial class ConsoleEvents
    {
        /// <summary>Raised when the user changes how rises and falls are coloured.</summary>
        public static event Action RiseTypeChanged;

        public static void InvokeRiseTypeChanged() => RiseTypeChanged?.Invoke();
    }

    public static partial class DataCenterWrap
    {
        public static Task<DataPushJob> SubscribeRealtimeV2(Security security, List<QuoteField> fields) => Task.FromResult(NewProtocol.DataCenter.SubscribeRealtimeV2(security, fields));
    }

    public partial class ProtocolDataCenter
    {
        /// <summary>A subscription of one security's fields; no quote server is reached, so it receives no push.</summary>
        public DataPushJob SubscribeRealtimeV2(Security securities, List<QuoteField> fields) => new DataPushJob();

        /// <summary>No quote server is reached: the answer is an empty response.</summary>
        public Task<DataResponseV2> RequestMarketSecurityListV2(Market market) => Task.FromResult(new DataResponseV2());

        public Task<DataResponseV2> RequestMarketsSecurityListV2Async(List<Market> markets, int begin, int count, QuoteField sortField, SortOrder sortOrder) => Task.FromResult(new DataResponseV2());

        public Task<DataResponseV2> RequestSortedSecuritiesV2(List<Security> securities, int begin, int count, QuoteField sortField) => Task.FromResult(new DataResponseV2());
    }
}

namespace Flight.BusinessModule
{
    /// <summary>Who changed the product class the trade side shows.</summary>
    public enum ProductClassChangeSource
    {
        Program,
        User,
    }
}

namespace Hevo.Util
{
}

namespace Hevo.Interface
{
    /// <summary>A security grid's list: its name, block and markets.</summary>
    public partial interface ISecurityGrid
    {
        List<Market> LocalMarkets { get; set; }
    }
}

namespace Hevo.Interface.PaintGridInterface
{
    /// <summary>Which options of a chain are shown.</summary>
    public enum OptionType
    {
        CallOptions,
        OutMoney,
        InMoney,
    }

    /// <summary>Which sides of an option chain are shown.</summary>
    public enum OptionKindType
    {
        Both,
        Call,
        Put,
    }
}
