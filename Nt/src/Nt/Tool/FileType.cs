namespace Nt.Tool
{
    /// <summary>
    /// 上传失败的原因，UploadFile 返回其名称
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 没有上传文件
        /// </summary>
        isnull,
        /// <summary>
        /// 扩展名不允许
        /// </summary>
        Expand
    }
}
