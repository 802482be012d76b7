namespace Nt.Tool
{
    /// <summary>
    /// 系统特殊文件夹编号（CSIDL）
    /// </summary>
    public enum CSIDL_Folder
    {
        /// <summary>
        /// 桌面
        /// </summary>
        Desktop = 0x0000,
        /// <summary>
        /// 开始菜单中的程序
        /// </summary>
        Programs = 0x0002,
        /// <summary>
        /// 我的文档
        /// </summary>
        Personal = 0x0005,
        /// <summary>
        /// 启动
        /// </summary>
        Startup = 0x0007,
        /// <summary>
        /// 开始菜单
        /// </summary>
        StartMenu = 0x000B,
        /// <summary>
        /// 桌面文件夹
        /// </summary>
        DesktopDirectory = 0x0010,
        /// <summary>
        /// 应用程序数据
        /// </summary>
        ApplicationData = 0x001A
    }
}
