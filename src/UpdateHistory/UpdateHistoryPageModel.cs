namespace Product.FuturePro.UpdateHistory
{
    /// <summary>
    ///     历史更新页面模型
    /// </summary>
    public class UpdateHistoryPageModel
    {
        /// <summary>
        ///     标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///     具体内容
        /// </summary>
        public string Detail { get; set; }

        /// <summary>
        ///     超链接
        /// </summary>
        public string JumpUrl { get; set; }

        /// <summary>
        ///     图片
        /// </summary>
        public string PicUrl { get; set; }
    }
}
