// Stand-in for the platform SDK, namespace Hevo.Sdk.WebIntegration: the web centre of the embedded
// browser (not rebuilt: nothing is loaded). Not the platform's code: only the members the module
// calls, under the names it calls.
namespace Hevo.Sdk.WebIntegration
{
    /// <summary>The callbacks that the product's web pages registered with the host.</summary>
    public partial class cefWebCenter
    {
        public static cefWebCenter instance { get; } = new cefWebCenter();

        public CefSharp.IJavascriptCallback event_callback { get; set; }
        public int type { get; set; }
        public Dictionary<string, CefSharp.IJavascriptCallback> callbacktype_dic { get; } = new Dictionary<string, CefSharp.IJavascriptCallback>();
    }
}
