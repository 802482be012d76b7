/*
 * Packs and unpacks archives by wrapping SevenZipSharp's SevenZipExtractor and SevenZipCompressor.
 * The static methods detect the format and extract, and they need no instance. Each instance
 * method builds a new compressor per call and copies the Format, Level, Method and (mostly)
 * HasCurrentDirectory properties onto it, so those properties must be set before the call. No
 * other state is kept between calls. Extraction reports failure as false, except the password
 * UnZip, which throws; every compression method returns true and lets library exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SevenZip
{
    /// <summary>
    /// 压缩和解压文件的类，必须引用SevenZipSharp.dll
    /// </summary>
    public class ZipHelper
    {
        #region 属性
        private OutArchiveFormat _format = OutArchiveFormat.Zip;
        /// <summary>
        /// 压缩文件格式
        /// </summary>
        public OutArchiveFormat Format
        {
            get { return _format; }
            set { _format = value; }
        }

        private CompressionLevel _level = CompressionLevel.Normal;
        /// <summary>
        /// 压缩等级
        /// </summary>
        public CompressionLevel Level
        {
            get { return _level; }
            set { _level = value; }
        }

        private CompressionMethod _method = CompressionMethod.Default;
        /// <summary>
        /// 压缩方法
        /// </summary>
        public CompressionMethod Method
        {
            get { return _method; }
            set { _method = value; }
        }

        /// <summary>
        /// Defaults to false. It is passed to PreserveDirectoryRoot by the directory and list
        /// methods but not by ZipOneFile.
        /// </summary>
        private bool _hasCurrentDirectory;
        /// <summary>
        /// 当前文件及目录下的所有子目录与文件，保持当前目录下的所有目录层次
        /// 例如：当前文件目录及文件：
        /// a.txt
        /// b.txt
        /// TestDir（目录）
        /// HasCurrentDirectory=True解压后，就会变成一个Current文件夹
        /// Current文件夹包含:
        ///                 a.txt
        ///                 b.txt
        ///                 TestDir
        /// </summary>
        public bool HasCurrentDirectory
        {
            get { return _hasCurrentDirectory; }
            set { _hasCurrentDirectory = value; }
        }
        #endregion

        #region 静态方法
        /// <summary>
        /// 根据文件的后缀名查找压缩文件格式
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <returns></returns>
        public static OutArchiveFormat GetExtensionFormat(string fileName)
        {
            // Only the empty string skips reading and yields BZip2. Any other value is opened, and
            // because the open sits outside the try, a missing or locked file throws to the
            // caller.
            if (fileName != "")
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                string firstBytes = "";
                try
                {
                    // Each byte is turned into its decimal text and the two are joined with no
                    // separator, so bytes 12 and 3 give "123". A file shorter than two bytes makes
                    // the read throw; the catch swallows it and the key keeps one number or stays
                    // empty, which matches no case.
                    firstBytes = br.ReadByte().ToString();
                    firstBytes = firstBytes + br.ReadByte().ToString();

                }
                catch { }
                // The reader and stream are closed after the try, so the handle is released
                // whether or not both reads succeeded.
                br.Close();
                fs.Close();

                switch (firstBytes)
                {
                    case "8075":
                        return OutArchiveFormat.Zip;
                    case "55122":
                        return OutArchiveFormat.SevenZip;
                    case "84101":
                        return OutArchiveFormat.Tar;
                    case "6690":
                        return OutArchiveFormat.BZip2;
                    case "31139":
                        return OutArchiveFormat.GZip;
                    case "25355":
                        return OutArchiveFormat.XZ;
                    // Unrecognised prefixes and short files fall back to BZip2 rather than
                    // signalling an unknown format.
                    default:
                        return OutArchiveFormat.BZip2;
                }
            }
            else
                return OutArchiveFormat.BZip2;
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="FileToUpZip">要解压的文件名</param>
        /// <param name="ZipedFolder">解压位置</param>
        /// <returns></returns>
        public static bool UnZip(string FileToUpZip, string ZipedFolder)
        {
            bool result = true;
            try
            {
                // The using disposes the extractor, even when extraction throws.
                using (SevenZipExtractor ext = new SevenZipExtractor(FileToUpZip))
                {
                    ext.ExtractArchive(ZipedFolder);
                }
            }
            catch (Exception)
            {
                // Any failure, such as a missing archive, bad format or write error, is reported
                // only as false, and the exception is discarded.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="FileToUpZip">要解压的文件名</param>
        /// <param name="ZipedFolder">解压位置</param>
        /// <param name="Password">密码</param>
        public static void UnZip(string FileToUpZip, string ZipedFolder, string Password)
        {
            // Unlike the two-argument overload, nothing is caught and no result is returned, so a
            // wrong password or bad archive surfaces as an exception.
            using (SevenZipExtractor ext = new SevenZipExtractor(FileToUpZip, Password))
            {
                ext.ExtractArchive(ZipedFolder);
            }
        }

        /// <summary>
        /// 解压指定文件名的文件到指定的文件夹
        /// </summary>
        /// <param name="FileToUpZip">压缩文件</param>
        /// <param name="ZipedFolder">解压文件夹</param>
        /// <param name="files">文件列表，需要解压的文件名列表</param>
        /// <returns></returns>
        public static bool UnZipSpecifyFile(string FileToUpZip, string ZipedFolder, params string[] files)
        {
            bool result = true;
            try
            {
                using (SevenZipExtractor ext = new SevenZipExtractor(FileToUpZip))
                {
                    List<int> lst = new List<int>();
                    int count = ext.ArchiveFileData.Count;
                    for (int i = 0; i < count; i++)
                    {
                        for (int j = 0; j < files.Length; j++)
                        {
                            // Matching ignores case and compares the entry's whole FileName as the
                            // extractor reports it. The break stops at the first match, so
                            // duplicate names in files still add each entry's index only once; a
                            // null name throws and ends in the catch.
                            if (ext.ArchiveFileData[i].FileName.ToLower() == files[j].ToLower())
                            {
                                // The entry's own Index is stored, not the loop position i,
                                // because ExtractFiles takes archive indexes.
                                lst.Add(ext.ArchiveFileData[i].Index);
                                break;
                            }
                        }
                    }
                    // With no matches, or an empty files array, nothing is extracted and the
                    // method still returns true.
                    if (lst.Count > 0)
                        ext.ExtractFiles(ZipedFolder, lst.ToArray());
                }
            }
            catch { result = false; }
            return result;
        }

        /// <summary>
        /// 解压指定文件名的文件到指定的文件夹
        /// </summary>
        /// <param name="FileToUpZip">压缩文件</param>
        /// <param name="ZipedFolder">解压文件夹</param>
        /// <param name="files">文件列表，需要解压的文件名列表</param>
        ///<param name="passWord">压缩包密码</param>
        /// <returns></returns>
        public static bool UnZipSpecifyFileWithPassWord(string FileToUpZip, string ZipedFolder,string passWord, params string[] files)
        {
            bool result = true;
            try
            {
                // Uses the same search as UnZipSpecifyFile, but the password goes to the
                // extractor. A wrong password ends in the catch and returns false.
                using (SevenZipExtractor ext = new SevenZipExtractor(FileToUpZip,passWord))
                {
                    List<int> lst = new List<int>();
                    int count = ext.ArchiveFileData.Count;
                    for (int i = 0; i < count; i++)
                    {
                        for (int j = 0; j < files.Length; j++)
                        {
                            if (ext.ArchiveFileData[i].FileName.ToLower() == files[j].ToLower())
                            {
                                lst.Add(ext.ArchiveFileData[i].Index);
                                break;
                            }
                        }
                    }
                    if (lst.Count > 0)
                        ext.ExtractFiles(ZipedFolder, lst.ToArray());
                }
            }
            catch { result = false; }
            return result;
        }
        

        #endregion

        #region 实例方法
        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="FolderToZip">要压缩的文件夹路径</param>
        /// <param name="ZipedFile">压缩文件完整路径</param>
        public bool ZipDictory(string FolderToZip, string ZipedFile)
        {
            // The inner call's value is ignored. Exceptions from compression still propagate;
            // otherwise the result is always true.
            ZipDictory(FolderToZip, ZipedFile, "");
            return true;
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="FolderToZip">要压缩的文件夹路径</param>
        /// <param name="ZipedFile">压缩文件完整路径</param>
        /// <param name="Password">密码</param>
        public bool ZipDictory(string FolderToZip, string ZipedFile, string Password)
        {
            // HasCurrentDirectory becomes PreserveDirectoryRoot, so when it is true the archive
            // keeps the folder itself as the top entry.
            SevenZipCompressor sc = new SevenZipCompressor();
            sc.PreserveDirectoryRoot = this.HasCurrentDirectory;
            sc.CompressionLevel = this.Level;
            sc.CompressionMethod = this.Method;
            sc.ArchiveFormat = this.Format;
            // The password is passed even when empty. The list and single-file methods instead
            // choose the unencrypted call for "".
            sc.CompressDirectory(FolderToZip, ZipedFile, Password);
            return true;
        }

        /// <summary>
        /// 压缩文件或文件夹,自动识别指定的文件是文件还是文件夹
        /// </summary>
        /// <param name="files">文件或文件夹列表</param>
        /// <param name="ZipedFile">压缩包名称</param>
        public bool ZipFileOrDirectoryList(IList<string> files, string ZipedFile)
        {
            return ZipFileOrDirectoryList(files, ZipedFile, "");
        }

        /// <summary>
        /// 压缩文件或文件夹,自动识别指定的文件是文件还是文件夹
        /// </summary>
        /// <param name="files">文件或文件夹列表</param>
        /// <param name="ZipedFile">压缩包名称</param>
        /// <param name="Password">压缩包密码</param>
        public bool ZipFileOrDirectoryList(IList<string> files, string ZipedFile, string Password)
        {
            // An empty list writes nothing and still returns true.
            if (files.Count > 0)
            {
                SevenZipCompressor sc = new SevenZipCompressor();
                sc.PreserveDirectoryRoot = this.HasCurrentDirectory;
                sc.CompressionLevel = this.Level;
                sc.CompressionMethod = this.Method;
                sc.ArchiveFormat = this.Format;
                // The first write to ZipedFile creates the archive; later writes switch to Append
                // so they add to it.
                sc.CompressionMode = CompressionMode.Create;
                bool Compress = false;

                List<string> lst = new List<string>();
                foreach (string path in files)
                {
                    // Compress becomes true once a directory has been written, so from the second
                    // directory on, Append is set before the write. For [dirA, file1, dirB], dirA
                    // is written with Create, file1 is held back, and dirB is appended.
                    if (Compress)
                    {
                        sc.CompressionMode = CompressionMode.Append;
                    }
                    // Paths that are neither an existing directory nor an existing file are
                    // skipped without notice.
                    if (Directory.Exists(path))
                    {
                        Compress = true;
                        if (Password != "")
                            sc.CompressDirectory(path, ZipedFile, Password);
                        else
                            sc.CompressDirectory(path, ZipedFile);
                    }
                    else if (File.Exists(path))
                    {
                        // Files are gathered here and written together in one call after the loop.
                        lst.Add(path);
                    }
                }
                // Append is set before the loose files are written so they join whatever the
                // directories already wrote. If no directory was present, Create stays, and the
                // file list is the only content.
                if (Compress)
                    sc.CompressionMode = CompressionMode.Append;
                // An empty Password selects the unencrypted call; any other value encrypts the
                // loose files, as the CompressDirectory overload above does for directories.
                if (Password != "")
                    sc.CompressFilesEncrypted(ZipedFile, Password, lst.ToArray());
                else
                    sc.CompressFiles(ZipedFile, lst.ToArray());
                
                
            }

            return true;
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="FileToZip">要压缩的文件路径</param>
        /// <param name="ZipedFile">压缩文件完整路径</param>
        public bool ZipOneFile(string FileToZip, string ZipedFile)
        {
            // Delegates with an empty password, which selects unencrypted compression, and ignores
            // the inner result.
            ZipOneFile(FileToZip, ZipedFile, "");
            return true;
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="FileToZip">要压缩的文件路径</param>
        /// <param name="ZipedFile">压缩文件完整路径</param>
        /// <param name="PassWord">密码</param>
        public bool ZipOneFile(string FileToZip, string ZipedFile, string PassWord)
        {
            // PreserveDirectoryRoot and CompressionMode are not set here, so HasCurrentDirectory
            // has no effect on single-file compression.
            SevenZipCompressor sc = new SevenZipCompressor();
            sc.CompressionLevel = this.Level;
            sc.CompressionMethod = this.Method;
            sc.ArchiveFormat = this.Format;
            if (PassWord != "")
                sc.CompressFilesEncrypted(ZipedFile, PassWord, FileToZip);
            else
                sc.CompressFiles(ZipedFile, FileToZip);
            // Always true when reached; failures arrive as exceptions from the compressor.
            return true;
        }
        #endregion

    }
}
