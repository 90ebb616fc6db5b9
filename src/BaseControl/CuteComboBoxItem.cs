/*
 * A ComboBoxItem subclass whose constructor adds nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Product.FuturePro.BaseControl;

public class CuteComboBoxItem : ComboBoxItem
{
    public CuteComboBoxItem()
    {

    }
}
