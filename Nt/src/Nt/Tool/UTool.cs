using System.Configuration;

namespace Nt.Tool
{
    public class UTool
    {
        /// <summary>
        /// 存放 Storage 的根目录（如 D:\），取自 appSettings 的 Letter，以分隔符结尾
        /// </summary>
        public static string GetLetter
        {
            get { return ConfigurationManager.AppSettings["Letter"]; }
        }
    }
}
