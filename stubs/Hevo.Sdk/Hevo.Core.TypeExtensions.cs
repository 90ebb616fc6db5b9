// Stand-in for the platform SDK, namespace Hevo.Core.TypeExtensions. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Hevo.Core, Hevo.Core.Extension,
//   Hevo.Core.TypeExtensions): markets and their kinds, chart periods, the tab button of the chart
//   bars, quote fields and realtime replies, and the value helpers the chart pages call. Not the
//   platform's code: only the members the module calls. The quote server is not rebuilt: a reply
//   holds no data.
using System.Windows.Controls;
using Hevo.Core.Protocols;
using Hevo.Sdk;

namespace Hevo.Core.TypeExtensions
{
    public static partial class TypeExtension
    {
        /// <summary>The object as a T; throws when it is not one.</summary>
        public static T To<T>(this object value) => (T)value;
    }
}
