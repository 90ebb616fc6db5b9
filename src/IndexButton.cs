/*
 * Defines a fixed-size bordered text tile that carries a security, a ControlId and a grid
 * position. It also defines the mutable x/y pair used for that position. The tile's SelfIndex is
 * computed once in the constructor from the position, and its Text reads and writes the inner text
 * block directly.
 */
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Ths.Sdk;
using System.Windows;
using System.Windows.Controls;
using Window = System.Windows.Window;





namespace Product.FuturePro
{
    /// <summary>
    /// 指标页面的按钮
    /// </summary>
    public class ItemControl : UserControl
    {
        private ControlId id;
        private PositionForZHwin _pz;
        public PositionForZHwin pz
        {
            get { return _pz; }
            set { _pz = value; }
        }
        public string Text
        {
            get
            {
                return user_text.Text;
            }
            set
            {
                user_text.Text = value;
            }

        }
        private ShowTipTextBlock user_text;
        Border user_bor;
        private Security _sec;
        public Security Sec
        {
            get { return _sec; }
            set { _sec = value; }
        }
        int _selfIndex = 0;
        public int SelfIndex
        {
            get { return _selfIndex; }
            set { _selfIndex = value; }
        }
        public ControlId Id
        {
            get { return id; }
            set { id = value; }
        }
        public ItemControl(int x, int y, ControlId id)
        {
            // _pz must exist before pz.x and pz.y are set below, since pz returns this same
            // object.
            _pz = new PositionForZHwin(0, 0);
            user_text = new ShowTipTextBlock()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            user_bor = new Border()
            {
                BorderThickness = new Thickness(1),
                Width=77,
                Height=26
            };
            // Starts as BadSecurity rather than null until Sec is assigned.
            _sec = Security.BadSecurity;
            this.id = id;
            pz.x = x;
            pz.y = y;
            // SelfIndex is derived only here, so changing pz or its x and y later does not update
            // it.
            selfMapping(x, y);
            user_bor.Padding = new Thickness(3);
            BorderExtension.SetBorderBrushKey(user_bor, BrushKeys.L2);
            BorderExtension.SetBackgroundKey(user_bor, BrushKeys.T1);
            user_bor.Child = user_text;
            Content = user_bor;

        }

        private void selfMapping(int x, int y)//8行2列
        {
            // For x = 1 and y = 3 this gives 11. The index stays unique only while y is below 8.
            SelfIndex = 8 * x + y;
        }
    }
    public class PositionForZHwin
    {
        public int x { get; set; }
        public int y { get; set; }
        public PositionForZHwin(int x, int y)
        {
            this.x = x; this.y = y;
        }


    }
}
