// Stand-in for the platform SDK (namespace Hevo.Util): the copy of a layout window into a new
// one. Not the platform's code: only the member the module calls. The platform's carrying of the
// layout into the copy is NOT rebuilt: the new window has the owner's size and place.
namespace Hevo.Util
{
    public static partial class MultiScreenWindowMaker
    {
        /// <summary>A new window beside the owner, for the layout of the name; not yet shown.</summary>
        public static Hevo.Sdk.LayoutWindow CloneWindow(Hevo.Sdk.LayoutWindow owner, string layoutName)
        {
            var window = MakeViceWindow(Guid.NewGuid().ToString("N"));
            window.Title = layoutName;
            window.Left = owner.Left;
            window.Top = owner.Top;
            window.Width = owner.ActualWidth > 0 ? owner.ActualWidth : owner.Width;
            window.Height = owner.ActualHeight > 0 ? owner.ActualHeight : owner.Height;
            return window;
        }
    }
}
