/*
 * A password box with a placeholder label underneath it. Both sit in the same single grid cell.
 * The label is added first and is not hit-testable, so input reaches the password box. While the
 * password is empty, the box is drawn at reduced opacity and the label shows. Once text is
 * entered, the box becomes fully opaque and the label is hidden. MainWidth and MainHeight size the
 * cell and both elements together. IntegrateInto removes both borders and makes both backgrounds
 * transparent.
 */
using System.Windows;
using System.Windows.Controls;
using Hevo.UI.Controls;
using Hevo.Interface;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.UI;

namespace Product.FuturePro.BaseControl;
public class WaterMarkPassword : UserControl, Integrate
{
    Grid root;
    ColumnDefinition column;
    RowDefinition row;
    public PasswordBox tb_main;
    public Label tb_assist;

    private double _opacity;
    private double _width;
    private double _height;
    /// <summary>
    /// The setter applies the value to the box at once, even if a password is present. The
    /// PasswordChanged handler then uses it each time the password becomes empty, and uses 1
    /// otherwise.
    /// </summary>
    public double MainOpacity
    {
        get => _opacity; set
        {
            tb_main.Opacity = value;
            _opacity = value;
        }
    }
    /// <summary>
    /// Keeps the grid column, label and box the same width, so the placeholder lines up exactly
    /// under the box.
    /// </summary>
    public double MainWidth
    {
        get => _width; set
        {
            column.Width = new GridLength(value);
            tb_assist.Width = value;
            tb_main.Width = value;
            _width = value;
        }
    }
    public double MainHeight
    {
        get => _height; set
        {
            row.Height = new GridLength(value);
            tb_assist.Height = value;
            tb_main.Height = value;
            _height = value;
        }
    }
    public int MaxLength { get => tb_main.MaxLength; set => tb_main.MaxLength = value; }

    public string Password
    {
        get => tb_main.Password; set => tb_main.Password = value;
    }

    public void SetFocus()
    {
        tb_main.Focus();
    }
    public void IntegrateInto()
    {
        tb_main.BorderThickness = ThickNessHelper.zero;
        tb_assist.BorderThickness = ThickNessHelper.zero;
        tb_main.SetBackgroundKey(BrushKeys.Transparent);
        tb_assist.SetBackgroundKey(BrushKeys.Transparent);
    }
    public WaterMarkPassword(string waterMark_key)
    {
        root = new Grid();
        column = new ColumnDefinition();
        row = new RowDefinition();

        tb_main = new PasswordBox()
        {
            VerticalContentAlignment = VerticalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        tb_assist = new Label()
        {
            VerticalAlignment = VerticalAlignment.Center,
            VerticalContentAlignment = VerticalAlignment.Center,
            Margin = new Thickness(3, 0, 0, 0),
        };

        // The default reduced opacity for an empty box, applied below before any text is entered.
        _opacity = 0.7;

        root.ColumnDefinitions.Add(column);
        root.RowDefinitions.Add(row);
        root.AddElement(tb_assist, 0, 0, 1, 1);
        tb_assist.IsEnabled = false;
        tb_assist.IsHitTestVisible = false;
        root.AddElement(tb_main, 0, 0, 1, 1);
        tb_main.Opacity = _opacity;
        tb_assist.SetContentKey(waterMark_key);
        // Not hit-testable, so clicks on the placeholder text fall through to the password box in
        // the same cell.
        tb_assist.IsHitTestVisible = false;


        // An empty password restores the reduced opacity and shows the placeholder. Any text gives
        // full opacity and hides it. Hidden keeps the label's layout space, so the cell size does
        // not change.
        tb_main.PasswordChanged += (object sender, RoutedEventArgs e) =>
        {
            if (tb_main.Password == string.Empty)
            {
                tb_main.Opacity = _opacity;
                tb_assist.Visibility = Visibility.Visible;
            }
            else
            {
                tb_main.Opacity = 1;
                tb_assist.Visibility = Visibility.Hidden;
            }
        };
        this.Content = root;
    }

    /// <summary>
    /// Sets literal text as the placeholder, in place of the content from the key given to the
    /// constructor.
    /// </summary>
    public void SetMarkContent(string value)
    {
        tb_assist.Content = value;
    }

    /// <summary>
    /// Applies the same empty versus non-empty rule as the PasswordChanged handler, with a routed
    /// event handler signature.
    /// </summary>
    private void su(object sender, RoutedEventArgs e)
    {
        if (tb_main.Password == string.Empty)
        {
            tb_main.Opacity = _opacity;
            tb_assist.Visibility = Visibility.Visible;
        }
        else
        {
            tb_main.Opacity = 1;
            tb_assist.Visibility = Visibility.Hidden;
        }
    }
}
