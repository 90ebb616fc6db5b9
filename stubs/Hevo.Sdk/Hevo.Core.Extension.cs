// Stand-in for the platform SDK, namespace Hevo.Core.Extension: extension methods on markets,
// securities and enums. Not the platform's code: only the members the module calls, under the
// names it calls.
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
