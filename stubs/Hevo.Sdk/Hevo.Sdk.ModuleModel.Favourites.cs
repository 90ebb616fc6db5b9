// Stand-in for the platform SDK (namespace Hevo.Sdk.ModuleModel): the widget base class, the
// widget keys that the favourites pages and the DIY toolbox name, and the making of widgets by
// key. Not the platform's code: plain WPF controls with only the members the module calls. The
// platform's widgets are NOT rebuilt: a widget made by key is an empty placeholder, except the
// import window's, which takes the list it imports into.
using System.Windows.Controls;
using Hevo.Interface;

namespace Hevo.Sdk.ModuleModel
{
    /// <summary>The base of the platform's widgets: a Border, with the cast groups that link it to other widgets.</summary>
    public partial class Widget : Border
    {
    }

    /// <summary>The keys under which the platform makes its widgets.</summary>
    public partial class WidgetKeys
    {
    }

    public static partial class ModuleHost
    {
    }

    /// <summary>The platform's import window, not rebuilt: it holds the list it imports into and where it was opened from.</summary>
    public partial class ImportSecuritiesWidget : Widget, IBlockStockSetable, IwhereFromImport
    {
        public IBlockStockChangeSetable BlockManager { get; set; }
        public bool IsFromToBlocklist { get; set; }
        public bool IsFromToFavorite { get; set; }
    }
}
