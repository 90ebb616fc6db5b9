// Stand-in for the platform SDK (namespace Hevo.UI.Controls): the tab control that the widget
// containers hold. Not the platform's code: a plain WPF TabControl under the platform's name.
using System.Windows.Controls;

namespace Hevo.UI.Controls
{
    /// <summary>The platform's tab control: a plain WPF tab control.</summary>
    public partial class HevoTabControl : TabControl
    {
    }
}
