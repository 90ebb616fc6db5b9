/*
 * Shows a value followed by a semicolon on a themed background, with a close icon in the top-right
 * corner that starts hidden. Setting Value is the only thing that changes the shown text; SortId
 * is only stored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    public class TitleBoxSeachItem : UserControl
    {
        private string _value;
        private int sortId;

        public string Value
        {
            get { return this._value; }
            set
            {
                this._value = value;
                // The text is rebuilt on each set, so "abc" shows as "abc;" and null shows as ";".
                this.block.Text = this._value + ";";
            }
        }

        public int SortId
        {
            get { return this.sortId; }
            set { this.sortId = value; }
        }

        private TextBlock block = new()
        {
            Margin = new Thickness(9, 2, 9, 2)
        };

        /// <summary>
        /// Public, so code outside this class decides when the icon shows and what clicking it
        /// does.
        /// </summary>
        public Hevo.UI.Controls.HevoIcon close = new("GeometryGroup.StatisticClose")
        {
            SizePattern = Hevo.UI.Controls.IconSizePattern.Small
        };

        private Grid MainGrid = new();

        public TitleBoxSeachItem()
        {
            MainGrid.Children.Add(block);
            this.block.VerticalAlignment = VerticalAlignment.Center;
            MainGrid.SetBackgroundKey(Hevo.UI.BrushKeys.F3);

            // Added after the text in the same grid cell, so the icon draws on top of it at the
            // top-right.
            this.MainGrid.Children.Add(close);
            this.Margin = new Thickness(0, 1, 3, 1);
            this.close.Visibility = Visibility.Collapsed;//默认隐藏
            this.close.HorizontalAlignment = HorizontalAlignment.Right;
            this.close.VerticalAlignment = VerticalAlignment.Top;
            this.Content = MainGrid;


        }
    }
}
