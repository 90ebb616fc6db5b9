/*
 * Defines a check box type that adds nothing to the standard CheckBox.
 */
using System.Windows;
using System.Windows.Controls;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;

// 2014/3/13 增加界面需要用到的复选框类型

namespace Product.FuturePro.BaseControl
{
    public class CuteCheckBox : CheckBox
    {
        //构造方法
        public CuteCheckBox()
        {
        }
    }
}
