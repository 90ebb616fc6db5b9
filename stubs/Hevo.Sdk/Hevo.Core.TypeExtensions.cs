// Stand-in for the platform SDK, namespace Hevo.Core.TypeExtensions: type extensions. Not the
// platform's code: only the members the module calls, under the names it calls.
namespace Hevo.Core.TypeExtensions
{
    public static partial class TypeExtension
    {
        /// <summary>The object as a T; throws when it is not one.</summary>
        public static T To<T>(this object value) => (T)value;
    }
}
