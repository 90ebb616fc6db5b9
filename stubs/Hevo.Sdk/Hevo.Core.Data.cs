// Stand-in for the platform SDK, namespace Hevo.Core.Data. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespace Hevo.Sdk): what the market pages take from it - the
//   widget factory and the setting interfaces of its widgets, the security-list helper, the tab
//   bar of blocks, the console commands, the page base and the enums they pass. Not the
//   platform's code: the widgets are plain WPF borders that keep what is set on them (a security
//   list lists nothing, a chart draws nothing, a browser loads nothing); only the members the
//   module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.UI.Controls;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Flight.Base;
using Hevo.Core.Protocols;
using Ths.Sdk;
using ISecuritySettable = Hevo.Interface.ISecuritySettable;

namespace Hevo.Core.Data
{
    /// <summary>The quote fields known by number.</summary>
    public partial class DataModelConstants
    {
        private static readonly Dictionary<int, QuoteField> _fields = new Dictionary<int, QuoteField>();

        /// <summary>The field of the number; the same number gives the same field.</summary>
        public static QuoteField GetQuoteField(int id)
        {
            lock (_fields)
            {
                if (!_fields.TryGetValue(id, out var field))
                    _fields[id] = field = new QuoteField(id.ToString());
                return field;
            }
        }
    }
}
