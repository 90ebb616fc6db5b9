/*
 * Maps each market to the key of the quotation layout used for it, in one static dictionary built
 * when the type is first used. Many markets share a key: the Shanghai and Shenzhen indexes and
 * UZZI use INDEX, while domestic, foreign and Hong Kong futures, the option markets and
 * CommodityIndex all use IndexFuture. A market with no entry makes the indexer throw
 * KeyNotFoundException, while TryGetValue returns false for it.
 */
using Hevo.Core;
using System.Collections.Generic;


namespace Product.FuturePro
{
    public class FuturesProDataHelper
    {
        public FuturesProDataHelper()
        {

        }

        /// <summary>
        /// Each market may appear only once. The collection initializer calls Add, so a repeated
        /// market throws ArgumentException while the static field is set up, and the whole type
        /// then fails with TypeInitializationException. A few markets have keys of their own, such
        /// as PreciousMetal to LondonGold, UKQBYG to UK and ShenWanIndex to FuturesIndex.
        /// </summary>
        public static Dictionary<Hevo.Core.Market, string> MarketToQuotationLayoutKey = new Dictionary<Hevo.Core.Market, string>(){
    { Markets.ShanghaiIndex, QuotationLayoutKeys.INDEX },
{Markets.ShenzhenIndex, QuotationLayoutKeys.INDEX},
    { Markets.UZZI, QuotationLayoutKeys.INDEX },

    { Markets.ThsIndex, QuotationLayoutKeys.Block },
    { Markets.ThsTreeIndustry, QuotationLayoutKeys.Block },
    { Markets.ShanghaiFund, QuotationLayoutKeys.Fund },
    { Markets.ShenzhenFund, QuotationLayoutKeys.Fund },
    { Markets.UsaIndex, QuotationLayoutKeys.@global },
    { Markets.HongkongIndex, QuotationLayoutKeys.@global },
    { Markets.UCMI, QuotationLayoutKeys.@global },
    { Markets.IndexFuture, QuotationLayoutKeys.IndexFuture },
    { Markets.ShangHaiFutures, QuotationLayoutKeys.IndexFuture },
    { Markets.DaLianFutures, QuotationLayoutKeys.IndexFuture },
    { Markets.ZhengZhouFutures, QuotationLayoutKeys.IndexFuture },
    { Markets.GuangZhouFutures, QuotationLayoutKeys.IndexFuture },
    { Markets.ForeignFutures, QuotationLayoutKeys.IndexFuture },
    { Markets.SpecialFutures, QuotationLayoutKeys.IndexFuture },
    { Markets.LondonIce, QuotationLayoutKeys.IndexFuture },
    { Markets.PreciousMetal, QuotationLayoutKeys.LondonGold },

    { Markets.DLOption, QuotationLayoutKeys.IndexFuture },
    { Markets.ZZOption, QuotationLayoutKeys.IndexFuture },
    { Markets.GZOption, QuotationLayoutKeys.IndexFuture },
    { Markets.SHOption, QuotationLayoutKeys.IndexFuture },
    { Markets.SHANGFOption, QuotationLayoutKeys.IndexFuture },
    { Markets.SHENFOption, QuotationLayoutKeys.IndexFuture },
    { Markets.IndexOption, QuotationLayoutKeys.IndexFuture },
    { Markets.CommodityIndex, QuotationLayoutKeys.IndexFuture },

    { Markets.HongKongFutures, QuotationLayoutKeys.IndexFuture },
    { Markets.HongKongFuturesIndex, QuotationLayoutKeys.IndexFuture },
    { Markets.HongKongFuturesStock, QuotationLayoutKeys.IndexFuture },
    { Markets.HongKongFuturesInterestRate, QuotationLayoutKeys.IndexFuture },
    { Markets.HongKongFuturesOtherMarket, QuotationLayoutKeys.IndexFuture },

    { Markets.HongkongStock, QuotationLayoutKeys.hongkong },
    { Markets.HongkongStockG, QuotationLayoutKeys.hongkong },
    { Markets.HongkongW, QuotationLayoutKeys.hongkong },
    { Markets.HongkongD, QuotationLayoutKeys.hongkong },
    { Markets.HongkongB, QuotationLayoutKeys.hongkong },
    { Markets.HongkongFund, QuotationLayoutKeys.hongkong },

    { Markets.UsaAmes, QuotationLayoutKeys.USA },
    { Markets.UsaNasdaqQ, QuotationLayoutKeys.USA },
    { Markets.UsaNasdaqS, QuotationLayoutKeys.USA },
    { Markets.UsaNyse, QuotationLayoutKeys.USA },
    { Markets.UKQBYG, QuotationLayoutKeys.UK },
    { Markets.UsaUnyc, QuotationLayoutKeys.USA },
    { Markets.foreign_exchange, QuotationLayoutKeys.Exchange },

    { Markets.BasicForeignExchange, QuotationLayoutKeys.Exchange },
    { Markets.ReverseForeignExchange, QuotationLayoutKeys.Exchange },
    { Markets.CrossForeignExchange, QuotationLayoutKeys.Exchange },

    { Markets.ShangHaiGold, QuotationLayoutKeys.GoldSpot },

    { Markets.ShanghaiBond, QuotationLayoutKeys.Bonds },
    { Markets.ShenzhenBond, QuotationLayoutKeys.Bonds },

    { Markets.NewThreeBoardA, QuotationLayoutKeys.NewThreeBoard },
    { Markets.NewThreeBoardB, QuotationLayoutKeys.NewThreeBoard },
    { Markets.NewThreeBoardT, QuotationLayoutKeys.NewThreeBoardT },
    { Markets.NewThreeBoardIndex, QuotationLayoutKeys.NewThreeBoardIndex },

    { Markets.ShenWanIndex, QuotationLayoutKeys.FuturesIndex },
};
    }
}
