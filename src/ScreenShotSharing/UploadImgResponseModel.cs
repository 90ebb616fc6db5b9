/*
 * Maps a screenshot image width to fixed layout sizes: the height of the info area, font sizes,
 * vertical positions and watermark dimensions. Each SizeConfig getter reads the width given to the
 * constructor, picks a value from width bands, writes it to its backing field and returns it, so
 * every read recomputes the value. Some getters build on others: price and rise/fall font sizes
 * derive from the name font size, and the rise/fall position derives from the price position.
 * UploadImgResponseModel and Data are plain property holders for an upload result, with a code, a
 * message and a payload of two URL strings.
 */
using System.Linq;

namespace Product.FuturePro.ScreenShotSharing
{
    public class SizeConfig
    {
        /// <summary>
        /// Set only by the constructor and read by every getter. The other fields are written only
        /// by their own getter and are never read anywhere else.
        /// </summary>
        double _imageWidth;

        double _infoAreaHeight;
        double _nameFontSize;
        double _timeFontSize;
        double _priceFontSize;
        double _riseFallFontSize;

        double _timePointY; // top
        double _pricePointY; // top
        double _riseFallPointY; // bottom
        double _QRCodePointY; // from bottom

        double _waterMarkWidth;
        double _waterMarkHeight;

        /// <summary>
        /// Uses three width bands. For example, a width of 1300 falls in [1200, 1440), so the
        /// getter returns 112.
        /// </summary>
        public double InfoAreaHeight
        { get {


                if (_imageWidth < 1200)
                {
                    _infoAreaHeight = 107;
                }
                else if (_imageWidth >= 1200 && _imageWidth < 1440)
                {
                    _infoAreaHeight = 112;
                }
                else
                {
                    _infoAreaHeight = 120;
                }

                return _infoAreaHeight;
            } }
        /// <summary>
        /// Uses four bands with breaks at 1000, 1200 and 1440. For example, a width of 1000 is not
        /// below 1000, so it lands in the second band and returns 20.
        /// </summary>
        public double NameFontSize
        { get {

                if (_imageWidth < 1000)
                {
                    _nameFontSize = 18;
                }
                else if (_imageWidth >= 1000 && _imageWidth < 1200)
                {
                    _nameFontSize = 20;
                }
                else if (_imageWidth >= 1200 && _imageWidth < 1440)
                {
                    _nameFontSize = 22;
                }
                else
                {
                    _nameFontSize = 24;
                }
                return _nameFontSize;
            }}
        /// <summary>
        /// Uses three bands with breaks at 1000 and 1440. Any width from 1000 up to 1439.x returns
        /// 12.
        /// </summary>
        public double TimeFontSize
        { get {
                if (_imageWidth < 1000)
                {
                    _timeFontSize = 11;
                }
                else if (_imageWidth >= 1000 && _imageWidth < 1440)
                {
                    _timeFontSize = 12;
                }
                else
                {
                    _timeFontSize = 13;
                }
                return _timeFontSize;
            } }
        /// <summary>
        /// Stays 2 above the name size. For example, a width of 1440 gives 24 + 2 = 26.
        /// </summary>
        public double PriceFontSize
        { get {
                _priceFontSize = NameFontSize + 2;
                return _priceFontSize;
            } }
        /// <summary>
        /// Works out to the name size minus 2. For example, a width of 900 gives 18 + 2 - 4 = 16.
        /// </summary>
        public double RiseFallFontSize
        {
            get
            {
                _riseFallFontSize = PriceFontSize - 4;
                return _riseFallFontSize;
            }
        }
        /// <summary>
        /// Uses the same band breaks as NameFontSize, so the time text position moves in step with
        /// the name font size.
        /// </summary>
        public double TimePointY
        {
            get
            {
                if (_imageWidth < 1000)
                {
                    _timePointY = 43;
                }
                else if (_imageWidth >= 1000 && _imageWidth < 1200)
                {
                    _timePointY = 46;
                }
                else if (_imageWidth >= 1200 && _imageWidth < 1440)
                {
                    _timePointY = 49;
                }
                else
                {
                    _timePointY = 55;
                }
                return _timePointY;
            }
        }
        /// <summary>
        /// Uses the same four bands. For any width, PricePointY sits 19 to 21 above TimePointY; for
        /// example, width 1100 gives 66 against 46.
        /// </summary>
        public double PricePointY
        {
            get
            {
                if (_imageWidth < 1000)
                {
                    _pricePointY = 62;
                }
                else if (_imageWidth >= 1000 && _imageWidth < 1200)
                {
                    _pricePointY = 66;
                }
                else if (_imageWidth >= 1200 && _imageWidth < 1440)
                {
                    _pricePointY = 69;
                }
                else
                {
                    _pricePointY = 76;
                }
                return _pricePointY;
            }
        }
        /// <summary>
        /// Follows the price position with a fixed offset of 3. For example, a width of 1100 gives
        /// 66 + 3 = 69.
        /// </summary>
        public double RiseFallPointY
        {
            get
            {
                _riseFallPointY = PricePointY + 3;
                return _riseFallPointY;
            }
        }
        /// <summary>
        /// Uses the same three bands as InfoAreaHeight, so it moves in step with the info area
        /// height.
        /// </summary>
        public double QRCodePointY
        {
            get
            {
                if (_imageWidth < 1200)
                {
                    _QRCodePointY = 30;
                }
                else if (_imageWidth >= 1200 && _imageWidth < 1440)
                {
                    _QRCodePointY = 32;
                }
                else
                {
                    _QRCodePointY = 36;
                }
                return _QRCodePointY;
            }
        }
        /// <summary>
        /// Uses only two bands, split at 1200. WaterMarkHeight uses the same split, so the width
        /// and height pairs are 400×61 and 520×80.
        /// </summary>
        public double WaterMarkWidth
        {
            get
            {
                if (_imageWidth < 1200)
                {
                    _waterMarkWidth = 400;
                }
                else
                {
                    _waterMarkWidth = 520;
                }
                return _waterMarkWidth;
            }
        }
        public double WaterMarkHeight
        {
            get
            {
                if (_imageWidth < 1200)
                {
                    _waterMarkHeight = 61;
                }
                else
                {
                    _waterMarkHeight = 80;
                }
                return _waterMarkHeight;
            }
        }

        /// <summary>
        /// The width is not validated. A negative width takes the smallest band of every getter. A
        /// NaN width fails every comparison, so each getter falls through to its final else branch,
        /// the largest band.
        /// </summary>
        public SizeConfig(double width)
        {
            _imageWidth = width;
        }
    }


    /// <summary>
    /// Holds an upload result: an integer code, a message string and a Data payload that may be
    /// absent if the source omits it.
    /// </summary>
    public class UploadImgResponseModel
    {
        public int code { get; set; }
        public Data data { get; set; }
        public string msg { get; set; }
    }

    /// <summary>
    /// Carries the two URL strings of an uploaded image.
    /// </summary>
    public class Data
    {
        public string thumbUrl { get; set; }
        public string url { get; set; }
    }
}
