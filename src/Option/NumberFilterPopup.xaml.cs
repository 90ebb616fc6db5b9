/*
 * Lets the user pick how many entries a filter keeps. The choice is either one of the preset
 * buttons bound to NumberList through SelectionChangedCommand, or a custom count of at most two
 * digits typed into NumberInputTb and confirmed by the button or Enter. A preset click goes
 * through SelectionChanged, which updates the highlights via SelectedText, raises
 * SelectionChangedEvent and closes the popup. A confirmed custom count goes through ConfirmText,
 * which raises FilterNumberInputEvent. The keyboard and text handlers keep the box digit-only and
 * the confirm button enabled only for counts above 1.
 */
using Hevo.CompositeControl;
using Hevo.Sdk;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Product.FuturePro.Option
{
    /// <summary>
    /// NumberFilterPopup.xaml 的交互逻辑
    /// </summary>
    public partial class NumberFilterPopup : Popup
    {
        /// <summary>
        /// Holds the custom count; the SelectedText setter sets it to -1 when a preset is picked.
        /// </summary>
        private int _filterNumber;
        private string _selectedText;

        public int FilterNumber
        {
            get
            {
                return _filterNumber;
            }
            set
            {
                // Zero and negative values are ignored, leaving the previous count and box text
                // unchanged.
                if (value > 0)
                {
                    _filterNumber = value;
                    NumberInputTb.Text = value.ToString();
                    SureBtn.IsEnabled = true;

                }
            }
        }

        public string SelectedText
        {
            get { return _selectedText; }
            set
            {
                _selectedText = value;

                // Set when the value matches a preset, so the box text is left alone. For example,
                // "10" highlights the "10" button only, while "15" clears every highlight and
                // writes "15" into the box.
                bool isCustomizedValue = false;

                foreach (var number in NumberList)
                {
                    if (number.DisplayText == value)
                    {
                        number.IsSelected = true;
                        _filterNumber = -1;
                        isCustomizedValue = true;
                    }
                    else
                    {
                        number.IsSelected = false;
                    }
                }

                if (!isCustomizedValue && value != OptionDataFilterBaseCtl.ALLNUMBER)
                {
                    NumberInputTb.Text = value;
                }
            }
        }

        public ObservableCollection<OptionButtonModel> NumberList { get; set; } = new ObservableCollection<OptionButtonModel>();

        public event Action<string> SelectionChangedEvent;

        public event Action<int> FilterNumberInputEvent;

        public RelayCommand SelectionChangedCommand { get; set; }

        public NumberFilterPopup()
        {
            InitializeComponent();

            // Four numeric presets plus the all-contracts option, which starts highlighted.
            NumberList.Add(new OptionButtonModel() { DisplayText = "6" });
            NumberList.Add(new OptionButtonModel() { DisplayText = "8" });
            NumberList.Add(new OptionButtonModel() { DisplayText = "10" });
            NumberList.Add(new OptionButtonModel() { DisplayText = "20" });
            NumberList.Add(new OptionButtonModel() { DisplayText = "全部合约", IsSelected = true });

            SelectionChangedCommand = new RelayCommand((Predicate<object>)null, (o) =>
            {
                SelectionChanged(o);
            });

            // Makes the XAML bindings resolve against this popup, so NumberList and
            // SelectionChangedCommand can be bound directly.
            DataContext = this;
        }

        private void SelectionChanged(object o)
        {
            // Assigning through the setter updates the highlights before listeners are notified.
            SelectedText = o.ToString();

            if (SelectionChangedEvent != null)
            {
                SelectionChangedEvent(SelectedText);
            }

            IsOpen = false;
        }

        private void SureBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ConfirmText();
        }

        private void NumberInputTb_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty, blank, "0", "1" and non-numeric text all fall through and disable the button.
            if (!string.IsNullOrEmpty(NumberInputTb.Text.Trim()))
            {
                if (int.TryParse(NumberInputTb.Text.Trim(), out int r))
                {
                    if (r > 1)
                    {
                        SureBtn.IsEnabled = true;
                        return;
                    }
                }
            }

            SureBtn.IsEnabled = false;
        }

        private void NumberInputTb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space and modifier keys are swallowed so they never reach the box.
            if (e.Key == Key.Space || e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl || e.Key == Key.LeftAlt || e.Key == Key.RightAlt || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Enter)
            {
                // When enabled, Enter confirms and is left unhandled. When disabled, it is
                // swallowed and the popup stays open.
                if (SureBtn.IsEnabled)
                {
                    ConfirmText();
                }
                else
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        private void NumberInputTb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Non-digit characters are rejected before they reach the box.
            if (!IsNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }

            // Caps input at two characters unless typing replaces a selection. For example, with
            // "20" in the box, typing "5" is rejected, but selecting all and typing "5" gives "5".
            if (NumberInputTb.SelectedText.Length < 1 && NumberInputTb.Text.Length > 1)
            {
                e.Handled = true;
            }
        }

        private bool IsNumberic(string str)
        {
            // Empty input counts as not numeric.
            if (string.IsNullOrEmpty(str)) return false;
            foreach (char C in str)
            {
                if (!char.IsDigit(C))
                    return false;
            }
            return true;
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            // Only checks whether the box has any text, not the greater-than-1 rule used while
            // typing.
            if (string.IsNullOrEmpty(NumberInputTb.Text))
            {
                SureBtn.IsEnabled = false;
            }
            else
            {
                SureBtn.IsEnabled = true;
            }
        }

        private void ConfirmText()
        {
            if (int.TryParse(NumberInputTb.Text, out int r))
            {
                // A count of 1 or less clears the box instead of applying it. Unparsable text
                // changes nothing, and in every case the popup closes.
                if (r > 1)
                {
                    // The count is stored after SelectedText is set, which clears it when the text
                    // matches a preset, so listeners on FilterNumberInputEvent see the new count and
                    // the highlights already updated.
                    SelectedText = NumberInputTb.Text;
                    _filterNumber = r;
                    FilterNumberInputEvent?.Invoke(r);
                }
                else
                {
                    NumberInputTb.Text = string.Empty;
                }
            }

            IsOpen = false;
        }
    }
}
