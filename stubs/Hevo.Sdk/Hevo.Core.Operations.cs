// Stand-in for the platform SDK, namespace Hevo.Core.Operations: the install channel id (none
// known). Not the platform's code: only the members the module calls, under the names it calls.
namespace Hevo.Core.Operations
{
    /// <summary>The channel the client was installed from; none is known to the stand-in.</summary>
    public partial class Qsid
    {
        public static string Current { get; set; } = string.Empty;
    }
}
