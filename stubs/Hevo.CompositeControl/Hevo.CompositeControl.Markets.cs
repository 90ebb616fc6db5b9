// Stand-in for the platform SDK (namespace Hevo.CompositeControl): the holder of a page's module
// group. Not the platform's code: a plain WPF content control; only the members the module calls.
using System.Windows;
using System.Windows.Controls;

namespace Hevo.CompositeControl
{
    /// <summary>Holds a part of a page whose widgets share the page's cast groups.</summary>
    public partial class ModuleGroupContentControl : ContentControl
    {
        public ModuleGroupContentControl() { }

        public ModuleGroupContentControl(UIElement content)
        {
            Content = content;
        }
    }
}
