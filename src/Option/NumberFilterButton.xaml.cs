/*
 * Shows a filter value as the button's text and reports the chosen number through
 * FilterNumberChanged, where -1 stands for the all-items choice. Clicking the text area raises the
 * number currently shown again. Clicking the icon opens a NumberFilterPopup below the control. A
 * list choice in the popup comes back through SelectedText and a typed number through
 * FilterNumber; either one rewrites the button text and raises the event.
 * _lastSelectedIsFreeNumber records which of the two paths ran last, so that reopening the popup
 * can put a typed number back into it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.FuturePro.Option
{
    /// <summary>
    /// NumberFilterButton.xaml 的交互逻辑
    /// </summary>
    public partial class NumberFilterButton : UserControl
    {
        /// <summary>
        /// Set to true by NumberFilterPopup_FilterNumberInputEvent and to false by
        /// NumberFilterPopup_SelectionChangedEvent; IconBorder_MouseUp reads it to decide whether
        /// to re-seed the popup's FilterNumber.
        /// </summary>
        private bool _lastSelectedIsFreeNumber;
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(NumberFilterButton), new PropertyMetadata(false));

        private string _selectedText;
        public string SelectedText
        {
            get => _selectedText;
            set
            {
                _selectedText = value;
                // Null or empty text leaves ButtonNameTb unchanged and only clears the popup's
                // selection, if the popup exists yet.
                if (string.IsNullOrEmpty(value))
                {
                    if (_numberFilterPopup != null)
                    {
                        _numberFilterPopup.SelectedText = string.Empty;
                    }
                }
                else
                {
                    ButtonNameTb.Text = value;
                }
            }
        }
        private int _filterNumber;
        public int FilterNumber
        {
            get => _filterNumber;
            set
            {
                _filterNumber = value;
                // SelectedText and FilterNumber both write ButtonNameTb, so whichever was set last
                // decides what the button shows and what TbBorder_MouseUp parses.
                ButtonNameTb.Text = value.ToString();
            }
        }
        public event Action<int> FilterNumberChanged;
        public NumberFilterButton()
        {
            InitializeComponent();
            DataContext = this;
        }

        private void TbBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var buttonContent = ButtonNameTb.Text;
            // Numeric text such as "5" raises 5, and the ALLNUMBER text raises -1. Any other text
            // raises nothing, but the popup is still synced below.
            if (int.TryParse(buttonContent, out var number))
            {
                FilterNumberChanged?.Invoke(number);
            }
            else if (buttonContent == OptionDataFilterBaseCtl.ALLNUMBER)
            {
                FilterNumberChanged?.Invoke(-1);
            }

            if (_numberFilterPopup != null && _numberFilterPopup.SelectedText != buttonContent)
            {
                _numberFilterPopup.SelectedText = buttonContent;
            }
        }

        private NumberFilterPopup _numberFilterPopup;
        private void IconBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The popup is built on the first icon click and reused after that, so its handlers
            // are attached only once; the current SelectedText is copied in when it is built.
            if (_numberFilterPopup == null)
            {
                _numberFilterPopup = new NumberFilterPopup
                {
                    PlacementTarget = this,
                    Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
                    SelectedText = SelectedText
                };
                _numberFilterPopup.SelectionChangedEvent += NumberFilterPopup_SelectionChangedEvent;
                _numberFilterPopup.FilterNumberInputEvent += NumberFilterPopup_FilterNumberInputEvent;
                // Negative values are not pushed into the popup, so it keeps its own default
                // number.
                if (FilterNumber > -1)
                {
                    _numberFilterPopup.FilterNumber = FilterNumber;
                }
            }

            // On later opens, a number typed last time is written back into the popup, because the
            // popup is not rebuilt.
            if (_lastSelectedIsFreeNumber)
            {
                if (FilterNumber > -1)
                {
                    _numberFilterPopup!.FilterNumber = FilterNumber;
                }
            }
            _numberFilterPopup!.IsOpen = true;
        }

        /// <summary>
        /// List choices are mapped here against the literal all-contracts text rather than
        /// ALLNUMBER. Text that is neither a number nor that literal changes the label but raises
        /// no event.
        /// </summary>
        private void NumberFilterPopup_SelectionChangedEvent(string selection)
        {
            _lastSelectedIsFreeNumber = false;
            SelectedText = selection;
            if (int.TryParse(selection, out var selectedNumber))
            {
                FilterNumberChanged?.Invoke(selectedNumber);
            }
            else if (selection == "全部合约")
            {
                FilterNumberChanged?.Invoke(-1);
            }
        }

        private void NumberFilterPopup_FilterNumberInputEvent(int number)
        {
            _lastSelectedIsFreeNumber = true;
            FilterNumber = number;
            FilterNumberChanged?.Invoke(number);
        }
    }
}
