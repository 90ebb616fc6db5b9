// Stand-in for the platform SDK, namespace CefSharp: the script-callback type of the embedded
// browser (the platform's CefSharp, not rebuilt). Not the platform's code: only the members the
// module calls, under the names it calls.
namespace CefSharp
{
    /// <summary>A function of a web page that the host may call.</summary>
    public partial interface IJavascriptCallback
    {
        bool CanExecute { get; }
        Task ExecuteAsync(params object[] parms);
    }
}
