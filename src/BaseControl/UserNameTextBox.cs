/*
 * Provides an account-name row built on IconInput. It holds a watermarked text box capped at 24
 * characters and a toggle button on the right. Once the control has loaded, a drop-down menu is
 * built from UserRecordHistory. Clicking an entry's delete glyph removes that user from the saved
 * history; clicking elsewhere on the entry fills the box and copies the record's flags into
 * LoginData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.CompositeControl;
using Hevo.UI;
using Hevo.UI.Controls;
using static Ths.Sdk.NewProtocol;

// 2014/3/13 建立登录界面的一个输入框用户名输入框

namespace Product.FuturePro.BaseControl
{
    //用户名输入框
    public class UserNameTextBox : IconInput
    {
        //灰色水印文字，一行用户名输入框
        public WaterMarkTextBox TextBox = new WaterMarkTextBox("Product.LoginBox.Password") { MaxLength = 24 };
        //按钮
        private CuteToggleButton button = new CuteToggleButton { Width = 16, Margin = new Thickness(0, 0, 3, 2) };

        //构造Tip
        /// <summary>
        /// 构造Tip
        /// </summary>
        public UserNameTextBox()
        {
            TextBox.SetMarkContent("账号");
            TextBox.TxtMain.Foreground = Brushes.Gray;
            TextBox.TxtMain.TextBoxHoverBackground = Brushes.Transparent;
            TextBox.TxtMain.TextBoxHoverBorderBrush = Brushes.Transparent;
            // Tail is assigned before RepaintByImageKey, which receives no tail key and so keeps
            // this label with the toggle button.
            Tail = new Label { Padding = ThickNessHelper.zero, VerticalAlignment = VerticalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Stretch, Width = 20, Content = button };
            RepaintByImageKey(TextBox, "GeometryGroup.Account");
            TextBox.VerticalAlignment = VerticalAlignment.Center;
            TextBox.VerticalContentAlignment = VerticalAlignment.Center;
            Name = "Username";

            //记录用户输入的用户名
            ContextMenu user_name_drop_menu = null;
            // The menu is built on Loaded so that the ActualWidth used for the item width reflects
            // the laid-out control.
            Loaded += (sender, e) =>
            {
                user_name_drop_menu = MakeUserMenu();
            };

            button.Checked += (sender, e) =>
            {
                // MakeUserMenu always appends one empty item, so a count of 2 means at least one
                // real user. With one saved user the count is 2 and the menu opens; with none it
                // is 1 and the menu stays closed.
                if (user_name_drop_menu != null && user_name_drop_menu.Items.Count >= 2)
                {
                    user_name_drop_menu.IsOpen = true;
                }
            };

            // Unchecking applies the same test and also opens the menu, so every click of the
            // toggle shows the list when there are users.
            button.Unchecked += (sender, e) =>
            {
                if (user_name_drop_menu != null && user_name_drop_menu.Items.Count >= 2)
                {
                    user_name_drop_menu.IsOpen = true;

                }
            };
        }

        //获取或设置用户名输入框内的文字
        /// <summary>
        /// 获取或设置用户名输入框内的文字
        /// </summary>
        public string Text
        {
            get
            {
                return TextBox.Text;
            }
            set
            {
                TextBox.Text = value;
            }
        }

        //构造下拉菜单
        /// <summary>
        /// 构造下拉菜单
        /// </summary>
        /// <returns>下拉菜单实例</returns>
        private ContextMenu MakeUserMenu()
        {
            CuteContextMenu user_name_drop_menu = new CuteContextMenu();

            // Names are grouped after trimming trailing spaces and the first record of each group
            // is kept, so "bob" and "bob " give one entry. Groups keep the order of their first
            // occurrence.
            foreach (var user_record in UserRecordHistory.GroupBy(it => it.InputedUserName.TrimEnd()).Select(it => it.FirstOrDefault()))
            {
                if (user_record.IsGuest()) continue;  //guest 账户不能显示

                // StaysOpenOnClick keeps the menu open after a delete; a selection closes it
                // explicitly in the else branch.
                var i = new CuteMenuItem { Header = user_record.InputedUserName, Width = this.ActualWidth - 2, StaysOpenOnClick = true };
                user_name_drop_menu.Items.Add(i);
                i.Click += (sender, e) =>
                {
                    // A click lands on the delete glyph when the element under the mouse is a
                    // Path, or a Border whose ContentPresenter child holds a Path. Any other spot
                    // counts as choosing the user.
                    if (Mouse.DirectlyOver is System.Windows.Shapes.Path || (Mouse.DirectlyOver is Border && (Mouse.DirectlyOver as Border).Child != null && (Mouse.DirectlyOver as Border).Child is ContentPresenter && ((Mouse.DirectlyOver as Border).Child as ContentPresenter).Content is System.Windows.Shapes.Path))//单击删除按钮
                    {
                        UserRecordHistory.DeleteUser(user_record.InputedUserName);//删除该用户的历史记录
                        // The history is written to disk right after each delete rather than when
                        // the menu closes.
                        UserRecordHistory.Save(UserHistoryMD5Path);
                        // The comparison is exact and untrimmed, so the box is cleared only when
                        // its text equals the stored name.
                        if (TextBox.Text == user_record.InputedUserName)//如果当前输入框内容就是单机按钮对应的用户名
                        {
                            TextBox.Text = "";//清空输入框
                            LoginData.ModifyPasswordCue = true;
                        }
                        user_name_drop_menu.Items.Remove(sender as CuteMenuItem);
                    }
                    else//单击非按钮区域
                    {
                        // The record's expiry and password-change prompt are copied into LoginData
                        // before its name is placed in the box.
                        LoginData.ExpireTimestamp = user_record.ExpireTimestamp;
                        LoginData.ModifyPasswordCue = user_record.NeetPromptChangePassword;
                        TextBox.Text = user_record.InputedUserName;
                        user_name_drop_menu.IsOpen = false;
                    }
                };
            }
            // This empty trailing item is the reason the toggle handlers require at least 2 items.
            user_name_drop_menu.Items.Add(new CuteMenuItem());

            user_name_drop_menu.PlacementTarget = this;
            user_name_drop_menu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;

            return user_name_drop_menu;
        }
    }
}
