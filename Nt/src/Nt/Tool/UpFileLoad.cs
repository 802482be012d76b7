/*
 * Handles uploaded and stored files under a "Storage" folder beneath the root that UTool.GetLetter
 * supplies. UploadFile checks that a posted file has content and an allowed extension, saves it
 * under a GUID name and returns a web-style path. The delete and thumbnail helpers rely on a
 * naming scheme in which an ".../images/name" file has copies at ".../thumbs40/40_name" and
 * likewise for widths 60, 310 and 410.
 */
using System;
using System.Web;
using System.IO;
using System.Text.RegularExpressions;

namespace Nt.Tool
{
    /// <summary>
    /// Pairs a posted file with the text listing its allowed extensions, ready to pass to
    /// UploadFile.
    /// </summary>
    public class UpLoadFileInfo
    {
        private string allowFile;

        private System.Web.HttpPostedFile postFile;

        public string AllowFile { get { return allowFile; } set { allowFile = value; } }

        public System.Web.HttpPostedFile PostFile { get { return postFile; } set { postFile = value; } }

        public static UpLoadFileInfo CreateInfo(string allowFile, HttpPostedFile postFile)
        {
            UpLoadFileInfo info = new UpLoadFileInfo();
            info.AllowFile = allowFile;
            info.PostFile = postFile;
            return info;
        }
    }

    public class UpFileLoad
    {


        /// <summary>
        /// 判断文件格式是否合法
        /// </summary>
        /// <param name="ExpandName">文件格式</param>
        /// <param name="ExpandType">格式范围</param>
        private static bool CheckExpand(string ExpandName, string ExpandType)
        {


            // A missing extension or an empty allow-list rejects the file outright.
            if (string.IsNullOrEmpty(ExpandName) || string.IsNullOrEmpty(ExpandType))
            {
                return false;
            }
            // Case and dots are removed, so ".JPG" becomes "jpg".
            string name = ExpandName.ToLower().Replace(".", "");
            if (name.Length == 0)
            {
                return false;
            }
            // The allow-list may use any separator: "jpg|png, gif" splits into jpg, png and gif.
            // Leading or trailing separators yield empty items, which the length check skips.
            foreach (string item in Regex.Split(ExpandType.ToLower(), "[^a-z0-9]+"))
            {
                if (item.Length > 0 && item == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 验证是否为图片
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        public static bool CheckPostedFile(string strFilePath)
        {
            bool flag;
            // Only these four extensions count as images; ".jpeg" or ".tiff" returns false.
            string extension = Path.GetExtension(strFilePath).ToLower();
            if (((extension != ".gif") && (extension != ".jpg")) && ((extension != ".png") && (extension != ".bmp")))
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
            return flag;
        }
        /// <summary>
        /// 判断上传控件是否含文件
        /// </summary>
        /// <param name="PostFile">传入文件地址</param>
        private static bool CheckPostedFile(HttpPostedFile PostFile)
        {
            bool flag;
            // A null file or one with zero bytes counts as an empty upload field.
            if (PostFile != null)
            {
                flag = PostFile.ContentLength > 0;
            }
            else
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 删除文件夹与文件
        /// </summary>
        public static void DeleteExeDR(string file)
        {
            // Deletes depth-first, because DirectoryInfo.Delete() without the recursive flag fails
            // on a folder that is not empty. A path that does not exist is ignored.
            DirectoryInfo dir = new DirectoryInfo(file);
            if (dir.Exists)
            {
                FileSystemInfo[] fil = dir.GetFileSystemInfos();
                for (int i = 0; i < fil.Length; i++)
                {
                    if (fil[i] is DirectoryInfo)
                        DeleteExeDR(file + "\\" + fil[i].Name);
                    else
                        DeleteExeFile(file + "\\" + fil[i].Name);
                }
                dir.Delete();
            }
        }

        /// <summary>
        /// 全路径
        /// </summary>
        public static void DeleteExeFile(string file)
        {
            FileInfo fil = new FileInfo(file);
            if (fil.Exists)
            {
                fil.Delete();
            }
        }

        public static void DeleteFile(string file)
        {
            // The name is relative to the Storage folder; a file that is absent is silently
            // skipped.
            FileInfo fil = new FileInfo(GetFileName("Storage\\" + file));
            if (fil.Exists)
            {
                fil.Delete();
            }
        }

        /// <summary>
        /// 删除图片
        /// </summary>
        /// <param name="file">删除文件路径</param>
        public static void DeleteImages(string file)
        {
            string allfile = UTool.GetLetter + "\\Storage\\" + file.Replace("/", "\\");
            string miniFile40 = allfile.Replace("\\images\\", "\\thumbs40\\40_");
            string miniFile60 = allfile.Replace("\\images\\", "\\thumbs60\\60_");
            string miniFile310 = allfile.Replace("\\images\\", "\\thumbs310\\310_");
            string miniFile410 = allfile.Replace("\\images\\", "\\thumbs410\\410_");
            if (File.Exists(allfile))
            {
                File.Delete(allfile);
            }
            if (File.Exists(miniFile40))
            {
                File.Delete(miniFile40);
            }
            if (File.Exists(miniFile60))
            {
                File.Delete(miniFile60);
            }
            if (File.Exists(miniFile310))
            {
                File.Delete(miniFile310);
            }
            if (File.Exists(miniFile410))
            {
                File.Delete(miniFile410);
            }
        }

        /// <summary>
        /// 自动生成文件名
        /// </summary>
        /// <param name="extension">格式</param>
        public static string GenerateFilename(string extension)
        {
            // Format "N" gives 32 hex digits without hyphens; the extension is appended as passed,
            // including its dot.
            return System.Guid.NewGuid().ToString("N") + extension;
        }
        /// <summary>
        /// 获取文件绝对路径
        /// </summary>
        public static string GetFileName(string FileName)
        {

            return UTool.GetLetter + FileName;
        }
        /// <summary>
        /// 获取文件大小
        /// </summary>
        public static int GetFileSize(string FileName)
        {
            // A missing file reports size 0, the same as an empty file.
            FileInfo fil = new FileInfo(GetFileName("Storage\\" + FileName));
            int Length;
            if (fil.Exists)
            {
                Length = (int)fil.Length;
            }
            else
            {
                Length = 0;
            }
            return Length;
        }

        /// <summary>
        /// 获取缩略图路径
        /// </summary>
        /// <param name="str">原图路径</param>
        /// <param name="width">缩略图宽度</param>
        public static string GetImagesThumbs(string str, int width)
        {
            // Mirrors the naming used by DeleteImages, using forward slashes for web paths:
            // ("/u/images/a.jpg", 60) gives "/u/thumbs60/60_a.jpg". Any other width returns the
            // path unchanged.
            string thumbsPath;
            if (width == 40)
            {
                thumbsPath = str.Replace("/images/", "/thumbs40/40_");
            }
            else if (width == 60)
            {
                thumbsPath = str.Replace("/images/", "/thumbs60/60_");
            }
            else if (width == 310)
            {
                thumbsPath = str.Replace("/images/", "/thumbs310/310_");
            }
            else if (width == 410)
            {
                thumbsPath = str.Replace("/images/", "/thumbs410/410_");
            }
            else
            {
                thumbsPath = str;
            }
            return thumbsPath;
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        public static string UploadFile(UpLoadFileInfo Info, string PathFile)
        {
            //判断文件域是否包含文件
            if (!CheckPostedFile(Info.PostFile))
            {
                // Failures return the name of a FileType member instead of a path, so callers must
                // compare against those names. The empty-file check runs first, so an empty field
                // is never reported as a bad extension.
                return FileType.isnull.ToString();
            }
            if (!CheckExpand(System.IO.Path.GetExtension(Info.PostFile.FileName),
                Info.AllowFile))  //扩展名是否符合格式
            {
                return FileType.Expand.ToString();
            }

            //{1}.创建文件名
            string fileName =
                GenerateFilename(System.IO.Path.GetExtension(Info.PostFile.FileName));
            //{2}.创建保存相对路径
            string relativePath = "Storage\\\\" + PathFile + "\\" + fileName;
            //{3}.拼湊前端引用地址
            string reallyPath = "/" + PathFile + "/" + fileName;


            //4.真实创建保存文件



            Info.PostFile.SaveAs(GetFileName(relativePath));

            // The returned path omits the Storage prefix and starts with "/", while the saved file
            // lies under Storage on disk.
            return reallyPath;
        }
    }
}
