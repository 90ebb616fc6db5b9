using Hevo.Core;
using Xunit;

namespace Product.FuturePro.Tests
{
    /// <summary>
    /// The A-share stock sub-page leaves out part of its bottom tabs for the B-share, UCMI and
    /// Shanghai CDR markets only.
    /// </summary>
    public class QuoteDetailTests
    {
        public static TheoryData<Market, bool> Markets_and_hidden => new TheoryData<Market, bool>
        {
            { Markets.ShenzhenStockB, true },
            { Markets.ShanghaiStockA, false },
        };

        [Theory]
        [MemberData(nameof(Markets_and_hidden))]
        public void Bottom_partial_tags_are_hidden_for_B_shares_but_not_for_A_shares(Market market, bool hidden)
        {
            Assert.Equal(hidden, market.IsHideBottomPartialTag());
        }

        /// <summary>The quote page gives a market that the map lacks the A-share sub-page.</summary>
        [Fact]
        public void Guangzhou_futures_and_options_open_in_the_futures_layout()
        {
            foreach (var market in new[] { Markets.GuangZhouFutures, Markets.GZOption })
            {
                Assert.True(FuturesProDataHelper.MarketToQuotationLayoutKey.TryGetValue(market, out var key));
                Assert.Equal(QuotationLayoutKeys.IndexFuture, key);
            }
        }
    }
}
