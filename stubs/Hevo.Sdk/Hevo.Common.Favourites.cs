// Stand-in for the platform SDK (namespace Hevo.Common): the window that adds securities to a
// list. Not the platform's code: the window (a code search over the quote server's securities) is
// NOT rebuilt and opens nothing.
using System.Windows;
using Hevo.Core;
using Hevo.Sdk;

namespace Hevo.Common
{
    public partial class CommonHelpers
    {
        /// <summary>Opens the window that adds securities to the block of the target list; the stand-in has none to open.</summary>
        public static void ShowBlockStockAddSecuritesWindow(string titleKey, Window owner, IBlockStockChangeSetable target, Block block) { }
    }
}
