/*
 * Holds the trade type chosen for profit analysis, together with a security code and a serial
 * flag. Only TradeType raises PropertyChanged, and only when it changes to a different value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Product.FuturePro.Option
{
    public class ProfitAnalysisViewModel : INotifyPropertyChanged
    {
        public static readonly string BuyCallType = "买入认购";
        public static readonly string BuyPutType = "买入认沽";
        public static readonly string SellCallType = "卖出认购";
        public static readonly string SellPutType = "卖出认沽";
        private string _tradeType = BuyCallType;
        public string TradeType
        {
            get => _tradeType;
            set
            {
                // Only the four static strings (buy or sell, call or put) are accepted; any other
                // value is ignored and the current type stays.
                if (value == BuyCallType || value == BuyPutType || value == SellCallType || value == SellPutType)
                {
                    OnPropertyChanged(value, ref _tradeType);
                }
            }
        }

        public string SecurityCode { get; set; } = string.Empty;

        public ProfitAnalysisViewModel()
        {

        }

        /// <summary>
        /// SecurityCode and IsSerial are plain auto-properties, so bindings get no change
        /// notification for them.
        /// </summary>
        public bool IsSerial { get; set; } = false;
        #region INotifyPropertyChanged成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        /// <summary>
        /// Compares with object.Equals before assigning, so setting the current value raises
        /// nothing; the property name comes from the caller through CallerMemberName.
        /// </summary>
        protected void OnPropertyChanged<T>(T value, ref T result, [CallerMemberName] string propertyName = null)
        {
            if (!Equals(result, value))
            {
                result = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName!));
            }
        }
    }
}
