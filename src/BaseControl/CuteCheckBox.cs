using System.Windows;
using System.Windows.Controls;
using Hevo.DataAdapter;
using Hevo.Base.UI.Controls;
using Hevo.Interface;
using Hevo.Controls;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Cultures;
using Hevo.UI.Controls;
using Product.Base.BootStrap;
using Flight.UI.Controls.Chart;
using Product.FuturePro.ViewModel;
using Flight.UI.Controls.BuySellControl;

// 2014/3/13 增加界面需要用到的复选框类型

namespace Product.FuturePro.BaseControl
{
    /// <summary>
    /// Plain CheckBox subclass with no added behaviour; it exists as its own type so it can be
    /// named and styled on its own.
    /// </summary>
    public class CuteCheckBox : CheckBox
    {
        //构造方法
        public CuteCheckBox()
        {
        }
    }
}
