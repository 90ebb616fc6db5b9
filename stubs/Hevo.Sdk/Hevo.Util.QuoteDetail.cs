// Stand-in for the platform SDK (namespace Hevo.Util): the web request, the JSON reader and the
// code text helper as the quote-detail sub-pages call them. Not the platform's code: only the
// members the module calls. No request reaches a server: a request answers no text.
namespace Hevo.Util
{
    public partial class HttpHelper
    {
        /// <summary>The text at the address; no server is reached, so there is none.</summary>
        public static Task<string> HttpGetStringAsync(string url, string contentType, int timeout = 0) => Task.FromResult<string>(null);
    }

    public partial class JsonParser
    {

        /// <summary>The object that the JSON text holds.</summary>
        public T DeserializeToStr<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }

    public partial class StringHelperClass
    {
        /// <summary>The kind of a futures code: its letters before the contract month.</summary>
        public static string GetTypeStr(string code) => new string((code ?? string.Empty).TakeWhile(char.IsLetter).ToArray());
    }
}
