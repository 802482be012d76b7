// Stand-in for SevenZipSharp's SevenZipCompressor, which is not served here and loads 7-Zip's
// Windows 7z.dll: it writes archives by running Debian's 7z (package p7zip-full).
using System;
using System.Collections.Generic;
using System.IO;

namespace SevenZip
{
    public enum OutArchiveFormat { SevenZip, Zip, GZip, BZip2, Tar, XZ }

    public enum CompressionLevel { None, Fast, Low, Normal, High, Ultra }

    public enum CompressionMethod { Copy, Deflate, Deflate64, BZip2, Lzma, Lzma2, Ppmd, Default }

    /// <summary>Create replaces an existing archive; Append adds to it, creating it when there is none.</summary>
    public enum CompressionMode { Create, Append }

    public class SevenZipCompressor
    {
        private static readonly string[] levels = { "0", "1", "3", "5", "7", "9" };

        public OutArchiveFormat ArchiveFormat { get; set; } = OutArchiveFormat.SevenZip;
        public CompressionLevel CompressionLevel { get; set; } = CompressionLevel.Normal;
        public CompressionMethod CompressionMethod { get; set; } = CompressionMethod.Default;
        public CompressionMode CompressionMode { get; set; } = CompressionMode.Create;
        /// <summary>True keeps the folder itself as the top entry; false stores only its contents.</summary>
        public bool PreserveDirectoryRoot { get; set; }

        public void CompressDirectory(string directory, string archiveName)
        {
            CompressDirectory(directory, archiveName, "");
        }

        public void CompressDirectory(string directory, string archiveName, string password)
        {
            DirectoryInfo folder = new DirectoryInfo(directory);
            if (PreserveDirectoryRoot)
            {
                Compress(archiveName, password, folder.Parent.FullName, new[] { folder.Name });
            }
            else
            {
                List<string> names = new List<string>();
                foreach (FileSystemInfo entry in folder.GetFileSystemInfos())
                {
                    names.Add(entry.Name);
                }
                Compress(archiveName, password, folder.FullName, names.ToArray());
            }
        }

        /// <summary>Stores each file under its own name.</summary>
        public void CompressFiles(string archiveName, params string[] fileFullNames)
        {
            CompressFilesEncrypted(archiveName, "", fileFullNames);
        }

        public void CompressFilesEncrypted(string archiveName, string password, params string[] fileFullNames)
        {
            // 7z stores a file given with its full path under its name alone.
            string[] paths = Array.ConvertAll(fileFullNames, Path.GetFullPath);
            Compress(archiveName, password, null, paths);
        }

        private void Compress(string archiveName, string password, string workingDirectory, string[] names)
        {
            // Given no names, 7z would add the whole working folder.
            if (names.Length == 0)
            {
                return;
            }
            string archive = Path.GetFullPath(archiveName);
            if (CompressionMode == CompressionMode.Create && File.Exists(archive))
            {
                File.Delete(archive);
            }
            List<string> args = new List<string> { "a", "-t" + (ArchiveFormat == OutArchiveFormat.SevenZip ? "7z" : ArchiveFormat.ToString().ToLower()), "-mx=" + levels[(int)CompressionLevel], "-spd" };
            if (CompressionMethod != CompressionMethod.Default)
            {
                args.Add("-m0=" + CompressionMethod);
            }
            args.Add(SevenZipExtractor.PasswordSwitch(password));
            args.Add(archive);
            args.AddRange(names);
            SevenZipExtractor.Run(workingDirectory, args.ToArray());
        }
    }
}
