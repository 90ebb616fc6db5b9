/*
 * Lists the template editing actions, each tagged with a Description attribute that carries its
 * Chinese label.
 */
using System.ComponentModel;

namespace Product.FuturePro
{
    public enum FuturesTemplateCtrlType
    {
        [Description("新增")]
        NormalAdd,
        [Description("重命名")]
        Rename,
        [Description("删除")]
        Delete,
        [Description("清空")]
        Clear,
        [Description("重复")]
        Repeat
    }
}
