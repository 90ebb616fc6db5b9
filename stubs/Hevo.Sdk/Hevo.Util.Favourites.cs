// Stand-in for the platform SDK (namespace Hevo.Util): the copy of a layout window into a new one
// for one DIY layout tab. Not the platform's code: only the member the module calls. The copy gets
// the owner's size and place and the tab's saved layout, and opens on the DIY page; what fills a
// window is the start's business.
using Hevo.Sdk;
using Ths.Sdk;

namespace Hevo.Util
{
    public static partial class MultiScreenWindowMaker
    {
        /// <summary>A new window for the layout tab of the name; not yet shown.</summary>
        public static LayoutWindow CloneWindow(LayoutWindow owner, string layoutName)
        {
            // The owner's DIY tabs are saved first, so that the copy gets the tab as it is now.
            ConsoleCommands.MSSaveInSingleWindow.Command.Execute(null, owner);
            string json = owner.LayoutConfigInstance.GetLayoutJson(layoutName);
            var window = MakeViceWindow(Guid.NewGuid().ToString("N"));
            window.LayoutConfigInstance.SaveDiyLayoutInfo(new List<DiyLayoutModel> { new DiyLayoutModel { Name = layoutName, IsTemplate = string.IsNullOrEmpty(json) } });
            window.LayoutConfigInstance.SaveLayoutJson(layoutName, json);
            window.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.FuturesDiyPage));
            window.Title = layoutName;
            window.Left = owner.Left;
            window.Top = owner.Top;
            window.Width = owner.ActualWidth > 0 ? owner.ActualWidth : owner.Width;
            window.Height = owner.ActualHeight > 0 ? owner.ActualHeight : owner.Height;
            window.MainWidget?.GotoPage(PageNames.FuturesDiyPage);
            return window;
        }
    }
}
