// Stand-in for the platform SDK, namespace Flight.BusinessModule. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Ths.Sdk, Flight.BusinessModule, Hevo.Interface,
//   Hevo.Interface.PaintGridInterface): what the option screens call of the option
//   kinds, the main-contract list, the quote requests, the trade settings and a few helpers. Not
//   the platform's code: only the members the module calls. Nothing reaches a server: a request
//   is answered with an empty response, and a subscription receives no push.
using System.Windows.Input;
using Hevo.Core;
using Hevo.Core.Protocols;

namespace Flight.BusinessModule
{
    /// <summary>Who changed the product class the trade side shows.</summary>
    public enum ProductClassChangeSource
    {
        Program,
        User,
    }
}
