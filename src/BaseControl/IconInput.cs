/*
 * Builds a composite input row inside a DockPanel that becomes the control's Content. The row has
 * an optional header icon on the left, an optional tail element on the right, the supplied input
 * control in the middle, and a thin separator underneath. RepaintByImageKey turns icon keys into
 * the Header and Tail labels and then calls Repaint, which lays out the panel and wires the focus
 * events. While the input has focus, the separator takes the main brush and the header icon is
 * forced into its hover look through IsHeaderHover.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.CompositeControl;
using Hevo.UI;
using Hevo.UI.Controls;
using static Ths.Sdk.NewProtocol;

// 2014/3/13 建立登录界面的一个输入框基础类型

namespace Product.FuturePro.BaseControl
{
    //输入框基类，包含了输入框的左右图标和输入框自身组合而成的一个整体
    public class IconInput : UserControl
    {
        //在输入框前面图标
        public UIElement Header;

        //图标控件
        private HevoIcon HeaderIcon = null;
        /// <summary>
        /// Write-only; the focus handlers in Repaint set it to true on GotFocus and false on
        /// LostFocus.
        /// </summary>
        public bool IsHeaderHover
        {
            set
            {
                // With no header key, HeaderIcon stays null and the value is ignored.
                if (HeaderIcon != null)
                {
                    HeaderIcon.IsForceHover = value;
                }
            }
        }


        //在输入框尾部图标

        public UIElement Tail;

        //构造
        /// <summary>
        /// 构造
        /// </summary>
        public IconInput()
        {
        }

        //构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="input">输入框</param>
        /// <param name="headerImageKey">前置图标</param>
        /// <param name="tailImageKey">后置图标</param>
        public IconInput(Control input, string headerImageKey = "", string tailImageKey = "")
        {
            // Any call with an empty key leaves the matching Header or Tail field as it was. A
            // subclass can therefore assign Tail before calling this.
            RepaintByImageKey(input, headerImageKey, tailImageKey);
        }

        //构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="input">输入框</param>
        /// <param name="headerImageKey">前置图标</param>
        /// <param name="tailImageKey">后置图标</param>
        public void RepaintByImageKey(Control input, string headerImageKey = "", string tailImageKey = "")
        {
            if (!string.IsNullOrEmpty(headerImageKey))
            {
                // The header icon is kept in HeaderIcon so that IsHeaderHover can reach it later.
                HeaderIcon = new HevoIcon(headerImageKey, "BaseBrush.Icon", "BaseBrush.Main");
                Header = new Label { VerticalAlignment = VerticalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 5, 0), Content = HeaderIcon };
            }
            if (!string.IsNullOrEmpty(tailImageKey))
            {
                Tail = new Label { VerticalAlignment = VerticalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Stretch, Margin = new Thickness(0, 0, 5, 0),
                    Content = new HevoIcon(tailImageKey) { SizePattern = IconSizePattern.Strict }
                };
            }
            // The fields are passed rather than the new labels, so a previously assigned Header or
            // Tail is still laid out.
            Repaint(input, Header, Tail);
    }

        //构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="input">输入框</param>
        /// <param name="header">输入框左边标题</param>
        /// <param name="tail">右边标题</param>
        public void Repaint(Control input, UIElement header, UIElement tail)
        {
            // A DockPanel's last child fills the remaining space, so the input, added last, takes
            // the middle between header and tail.
            DockPanel dc = new DockPanel();
            var line = new Separator { Height = 1 };
            line.SetForegroundKey("BaseBrush.Border");
            line.SetBackgroundKey("BaseBrush.Border");
            // The separator is docked first, so it spans the full width beneath the header, input
            // and tail.
            dc.AddChild(line, Dock.Bottom); //分割线放在底部
            if (header != null)
            {
                dc.AddChild(header, Dock.Left);
            }
            if (tail != null)
            {
                dc.AddChild(tail, Dock.Right);
            }
            //focus的时候切换背景
            input.GotFocus += (sender, e) => { IsHeaderHover = true; line.SetBackgroundKey("BaseBrush.Main"); };
            input.LostFocus += (sender, e) => { IsHeaderHover = false; line.SetBackgroundKey("BaseBrush.Border"); };
            // An input that is an Integrate has IntegrateInto called before it is docked.
            if (input is Integrate)//集成类对象直接集成
            {
                (input as Integrate).IntegrateInto();
            }
            dc.AddChild(input, Dock.Left); //添加输入框
            Background = Brushes.Transparent;//设置输入框背景为透明

            // With a transparent brush and zero thickness the input shows no border of its own, so
            // the separator is the only visible edge.
            input.SetBorderBrushKey(BrushKeys.Transparent);
            input.BorderThickness = ThickNessHelper.zero;
            Content = dc;//添加到内容
        }
    }
}
