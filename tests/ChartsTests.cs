using Product.FuturePro.ScreenShotSharing;
using Xunit;

namespace Product.FuturePro.Tests
{
    /// <summary>
    /// The sizes of a shared screenshot's info area, chosen by the width bands of the captured
    /// image: below 1000, 1000 to 1199, 1200 to 1439 and 1440 or more.
    /// </summary>
    public class ChartsTests
    {
        [Theory]
        // width, info area, name, time, price, rise/fall font; time, price, rise/fall, QR y; watermark
        [InlineData(999, 107, 18, 11, 20, 16, 43, 62, 65, 30, 400, 61)]
        [InlineData(1000, 107, 20, 12, 22, 18, 46, 66, 69, 30, 400, 61)]
        [InlineData(1200, 112, 22, 12, 24, 20, 49, 69, 72, 32, 520, 80)]
        [InlineData(1440, 120, 24, 13, 26, 22, 55, 76, 79, 36, 520, 80)]
        public void Screenshot_sizes_follow_the_width_band(double width, double info, double name, double time, double price,
            double riseFall, double timeY, double priceY, double riseFallY, double qrY, double markWidth, double markHeight)
        {
            var config = new SizeConfig(width);

            Assert.Equal(
                new[] { info, name, time, price, riseFall, timeY, priceY, riseFallY, qrY, markWidth, markHeight },
                new[] { config.InfoAreaHeight, config.NameFontSize, config.TimeFontSize, config.PriceFontSize, config.RiseFallFontSize,
                    config.TimePointY, config.PricePointY, config.RiseFallPointY, config.QRCodePointY, config.WaterMarkWidth, config.WaterMarkHeight });
        }
    }
}
