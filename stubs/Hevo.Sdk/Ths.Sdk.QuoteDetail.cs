// Stand-in for the platform SDK (namespaces Ths.Sdk, Ths.Sdk.StockNameQuery): the quote requests,
// the console's quote-page events, the security kinds, the code table and the JSON helpers as the
// quote-detail sub-pages call them. Not the platform's code: only the members the module calls.
// Nothing reaches a server: a request is answered with an empty response, and the stand-in holds
// no list of ETFs, DIY indices, treasury futures, varieties or codes.
using System.Data;
using System.Text.Json.Nodes;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;

namespace Ths.Sdk
{
    public static partial class DataCenterWrap
    {
        /// <summary>The industry names of the securities; no quote server is reached, so the answer is empty.</summary>
        public static Task<DataResponseV2> RequestIndustryNameV2(IEnumerable<Security> securities) => Task.FromResult(new DataResponseV2());

        /// <summary>A market's securities; no quote server is reached, so the answer is empty.</summary>
        public static Task<DataResponseV2> RequestMarketSecurityListV2(Market market, int start, int count, QuoteField sortField) => Task.FromResult(new DataResponseV2());
    }

    public partial class ProtocolDataCenter
    {
        /// <summary>A market's securities; no quote server is reached, so the answer is empty.</summary>
        public Task<DataResponseV2> RequestMarketSecurityListV2(Market market, int start, int count, QuoteField sortField, SortOrder order = SortOrder.None) => Task.FromResult(new DataResponseV2());
    }

    public static partial class ConsoleEvents
    {
        /// <summary>Raised when the user activates the level-2 quote of index futures.</summary>
        public static event Action ActivateIndexL2Event;
    }

    public static partial class AppService
    {
    }

    public static partial class SecurityHelper
    {
        /// <summary>Whether the security is an ETF; the stand-in holds no list of ETFs.</summary>
        public static bool IsETFSecurity(Security security) => false;

        /// <summary>Whether the security is a user-made futures index; the stand-in holds none.</summary>
        public static bool IsFuturesDIYIndex(Security security) => false;

        /// <summary>Whether the security is a treasury-bond future; the stand-in holds no such list.</summary>
        public static bool IsTreasuryFuture(Security security) => false;
    }

    public static partial class SecurityDtoExtension
    {
        /// <summary>The record of a security that travels between the processes.</summary>
        public static SecurityDto ToDto(this Security security) =>
            security == null ? null : new SecurityDto { Market = security.Market?.ToString(), Code = security.Code };
    }

    public static partial class QuerySupport
    {
        public static Task InitVariety() => InitVariety(false, false);
    }

    public static partial class VarietyManager
    {
        /// <summary>The futures varieties by kind; the stand-in's table is empty.</summary>
        public static Dictionary<string, VarietyInfo> VarietyInfos { get; } = new Dictionary<string, VarietyInfo>();
    }

    /// <summary>An entry of the trade side's code table.</summary>
    public partial class CodeModel
    {
        public string Name { get; set; }
    }

    /// <summary>The code table of the trade side.</summary>
    public partial interface ICodeDBAccessorService
    {
    }

    public partial class JsonHelper
    {
        /// <summary>The JSON object of the text; null for no text or text that is not JSON.</summary>
        public static JsonNode GetJObjectByString(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                return JsonNode.Parse(json);
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }
    }
}

namespace Ths.Sdk.StockNameQuery
{
    public partial class StockNameCache
    {
        /// <summary>The rows of the securities with the code; the stand-in's cache is empty.</summary>
        public DataTable GetStockByCode(string code) => new DataTable();
    }
}
