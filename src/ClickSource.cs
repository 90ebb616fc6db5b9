namespace Product.FuturePro
{
    /// <summary>
    /// tab 选中打开哪个按钮的时候弹的菜单
    /// </summary>
    public enum ClickSource
    {
        /// <summary>
        /// Zero means no source, which is also the enum's default value.
        /// </summary>
        None = 0,
        ContainerOwn = 1, //容器本身
        ContainerDrag = 2, //拖拽
        ContainerTabItem = 3, //tabitem
        ToolImage = 4,    // 点击toolbar
    }
}
