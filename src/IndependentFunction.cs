namespace Product.FuturePro
{
    /// <summary>
    /// 独立窗口功能: lets a layout tab be popped out into its own window. The DIY page takes it
    /// through RegisterFunction; this module's tab control does the popping out itself when a tab
    /// is dragged off the window, and IndependentMenuItem does it from the tab menu.
    /// </summary>
    public class IndependentFunction : Product.Base.IDiyFunction
    {
    }
}
