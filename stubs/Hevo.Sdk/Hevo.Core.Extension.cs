// Stand-in for the platform SDK, namespace Hevo.Core.Extension. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Hevo.Core, Hevo.Core.Extension,
//   Hevo.Core.TypeExtensions): markets and their kinds, chart periods, the tab button of the chart
//   bars, quote fields and realtime replies, and the value helpers the chart pages call. Not the
//   platform's code: only the members the module calls. The quote server is not rebuilt: a reply
//   holds no data.
//   Stand-in for the platform SDK (namespace Hevo.Sdk): the widgets, grids, settings and helpers that
//   the quote-detail sub-pages call. Not the platform's code: only the members the module calls.
//   The platform's widgets (grids, boards, news, charts) are not rebuilt: ModuleHost.CreateWidget
//   makes a plain widget that keeps what the page sets through the widget interfaces and draws
//   nothing. The web panels are not rebuilt either: they keep the address they are given and load
//   nothing. The quote server is not reached: a reply holds no data.
using System.Windows.Controls;
using Hevo.Core.Protocols;
using Hevo.Sdk;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Drawing.Abstraction.Interface;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;

namespace Hevo.Core.Extension
{
    public static partial class CoreExtension
    {
        /// <summary>The price decimals of the security: its code's, else its market's, else 2.</summary>
        public static uint GetCodeDecimal(this Security security)
        {
            var market = security.Market?.ToString() ?? string.Empty;
            if (defaults_special_decimal.code_decimal.TryGetValue(market, out var codes) && codes.TryGetValue(security.Code, out var decimals))
                return decimals;
            return defaults_special_decimal.price_decimal.TryGetValue(market, out decimals) ? decimals : 2;
        }

        public static bool IsNotHomeFutures(this Market market) => !market.IsHomeFutures();
    }

    public static partial class EnumDescriptionExtension
    {
        /// <summary>The text of the value's Description attribute, or its name when it has none.</summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute)) as System.ComponentModel.DescriptionAttribute;
            return attribute?.Description ?? value.ToString();
        }
    }
}
