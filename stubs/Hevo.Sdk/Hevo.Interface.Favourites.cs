// Stand-in for the platform SDK (namespace Hevo.Interface): the cast groups that link widgets,
// the interfaces of grids and widgets that the favourites pages and the DIY layouts call, where a
// choice came from, and the records that travel between the processes. Not the platform's code:
// only the members the module calls.
using Hevo.Core;

namespace Hevo.Interface
{
    /// <summary>A cast group, known by its number.</summary>
    public partial class WidgetGroup
    {
    }

    /// <summary>The platform's fixed cast groups.</summary>
    public partial class WidgetGroups
    {
    }

    /// <summary>A widget that shows one security.</summary>
    public partial interface ISecuritySettable
    {
    }

    /// <summary>A widget of a DIY page that saves its settings as one text.</summary>
    public partial interface IDiyConfig
    {
    }

    /// <summary>A grid that lists the securities of a block.</summary>
    public partial interface ISecurityGrid
    {
        void DealLocation(KeyboardElfResultCastArgs args);
    }

    /// <summary>An element whose colour is set by a theme key.</summary>
    public partial interface IColorSettable
    {
        string BrusheKey { get; set; }
    }

    public partial class KeyboardElfResultCastArgs
    {
    }

    /// <summary>A security as it travels between the processes.</summary>
    public partial class SecurityDto
    {
    }

}
