/*
 * Provides a password row built on IconInput. The row holds a watermarked password box limited to
 * 50 characters, with a password icon on the left and no tail.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Hevo.CompositeControl;
using Hevo.UI.Controls;

// 2014/3/13 建立登录界面的一个输入框密码输入框

namespace Product.FuturePro.BaseControl
{
    //密码输入框
    public class PasswordTextBox : IconInput
    {
        //密码输入框文字
        public WaterMarkPassword PassWord = new WaterMarkPassword("Product.LoginBox.Password")
        {
            Background = Brushes.Transparent,
            VerticalContentAlignment = VerticalAlignment.Center,
            VerticalAlignment = System.Windows.VerticalAlignment.Center,
            Password = "",
            MaxLength = 50
        };
        
        //构造Tip
        /// <summary>
        /// 构造Tip
        /// </summary>
        public PasswordTextBox()
        {
            PassWord.SetMarkContent("密码");
            Margin = new Thickness(0, 6, 0, 0);
            // No tail key is given, so Tail stays null and only the header icon is docked.
            RepaintByImageKey(PassWord, "GeometryGroup.Password");
        }

        //获取或设置密码输入框内的密码
        /// <summary>
        /// 获取或设置密码输入框内的密码
        /// </summary>
        public string Text
        {
            get
            {
                // Reads straight from the inner control, so the value is always the current box
                // content.
                return PassWord.Password;
            }
            set
            {
                PassWord.Password = value;
            }
        }
    }
}
