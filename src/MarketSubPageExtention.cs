/*
 * Returns true for the ShanghaiStockB, ShenzhenStockB, UCMI and ShanghaiCDR markets, and false for
 * every other market.
 */
using Hevo.Core;

namespace Product.FuturePro
{
    public static class MarketSubPageExtention
    {
        public static bool IsHideBottomPartialTag(this Hevo.Core.Market market)
        {
            if (market.IsOneOf(Markets.ShanghaiStockB, Markets.ShenzhenStockB, Markets.UCMI, Markets.ShanghaiCDR))
            {
                return true;
            }
            return false;
        }
    }
}
