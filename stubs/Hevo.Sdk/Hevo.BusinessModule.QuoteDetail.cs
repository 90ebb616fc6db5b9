// Stand-in for the platform SDK (namespace Hevo.BusinessModule): the tab maker of the bottom panels
// and the quote page's chart-tab memory under the name the quote sub-page calls it by. Not the
// platform's code: only the members the module calls.
using System.Windows.Controls;
using Hevo.Sdk.ModuleModel;

namespace Hevo.BusinessModule
{
    public partial class TabItemHelp
    {
        /// <summary>A tab headed by the text of the key, holding the content; the caller adds it to the container.</summary>
        public static TabItem MakeTemp(string id, object header_content, WidgetContainer tc1)
        {
            var text = new TextBlock { Text = id };
            text.SetResourceReference(TextBlock.TextProperty, id);
            return new TabItem { Header = new Border { Child = text }, Tag = id, Content = header_content, MinWidth = tc1?.TabItemMinWidth ?? 0 };
        }
    }

    /// <summary>The chart tab last chosen in each window: the same memory as <see cref="Hevo.Sdk.QuotationInstance"/>.</summary>
    public partial class QuotationInstance
    {
        public static Hevo.Sdk.QuotationInstance instance => Hevo.Sdk.QuotationInstance.instance;
    }
}
