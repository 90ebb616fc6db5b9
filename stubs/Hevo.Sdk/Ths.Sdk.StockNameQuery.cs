// Stand-in for the platform SDK, namespace Ths.Sdk.StockNameQuery. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Ths.Sdk, Ths.Sdk.StockNameQuery, Flight.Base,
//   Drawing.Abstraction.Interface, Hevo.Common, Hevo.Util, Hevo.Sdk.Internals, Hevo.Core.Protocols):
//   page names, link kinds, the console's chart events, the user's layout settings, contract
//   names, trading hours and the realtime request as the chart pages call them. Not the
//   platform's code: only the members the module calls. Nothing reaches a server: a request is
//   answered with an empty response, and no URL is known.
//   Stand-in for the platform SDK (namespaces Ths.Sdk, Ths.Sdk.StockNameQuery): the quote requests,
//   the console's quote-page events, the security kinds, the code table and the JSON helpers as the
//   quote-detail sub-pages call them. Not the platform's code: only the members the module calls.
//   Nothing reaches a server: a request is answered with an empty response, and the stand-in holds
//   no list of ETFs, DIY indices, treasury futures, varieties or codes.
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Sdk;
using System.Data;
using System.Text.Json.Nodes;
using Hevo.Interface;
using Hevo.Interface.Rpc;

namespace Ths.Sdk.StockNameQuery
{
    /// <summary>Names and option codes of securities; the stand-in's cache is empty.</summary>
    public partial class StockNameCache
    {
        public static StockNameCache Instance { get; } = new StockNameCache();

        /// <summary>The option code of the security; with no code mapped, its own code.</summary>
        public Task<string> AsyncGetOptionCodeByKey(Security security) => Task.FromResult((string)security?.Code ?? string.Empty);

        public string GetSecurityName(string code) => string.Empty;
    }

    public partial class StockNameCache
    {
        /// <summary>The rows of the securities with the code; the stand-in's cache is empty.</summary>
        public DataTable GetStockByCode(string code) => new DataTable();
    }
}
