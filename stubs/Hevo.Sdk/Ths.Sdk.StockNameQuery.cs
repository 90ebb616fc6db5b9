// Stand-in for the platform SDK, namespace Ths.Sdk.StockNameQuery: the stock-name cache (empty).
// Not the platform's code: only the members the module calls, under the names it calls.
using Hevo.Core;
using System.Data;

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
