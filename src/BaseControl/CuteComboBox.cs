using System.Windows;
using System.Windows.Controls;
using Hevo.BusinessModule;
using Hevo.UI;
using Hevo.UI.Controls;

// 2014/3/13 增加界面需要用到的下拉框类型

namespace Product.FuturePro.BaseControl
{
    //下拉列表
    /// <summary>
    /// 下拉列表
    /// </summary>
    public class CuteComboBox : ComboBox
    {
        //构造
        /// <summary>
        /// 构造
        /// </summary>
        public CuteComboBox()
        {
        }
    }
}
