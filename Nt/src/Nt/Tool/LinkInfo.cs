namespace Nt.Tool
{
    /// <summary>
    /// 快捷方式信息
    /// </summary>
    public class LinkInfo
    {
        /// <summary>
        /// 目标路径
        /// </summary>
        public string TargetPath { get; set; }
        /// <summary>
        /// 图标位置
        /// </summary>
        public string IconLocation { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public string Arguments { get; set; }
    }
}
