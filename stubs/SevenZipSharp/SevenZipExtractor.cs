// Stand-in for SevenZipSharp's SevenZipExtractor, which is not served here and loads 7-Zip's
// Windows 7z.dll: it lists and extracts by running Debian's 7z (package p7zip-full).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SevenZip
{
    /// <summary>An entry of the archive: its stored name and its place in the archive.</summary>
    public class ArchiveFileInfo
    {
        public string FileName { get; set; }
        public int Index { get; set; }
    }

    /// <summary>Reads an archive, optionally with a password.</summary>
    public class SevenZipExtractor : IDisposable
    {
        private readonly string archive;
        private readonly string password;
        private List<ArchiveFileInfo> files;

        public SevenZipExtractor(string archiveFullName) : this(archiveFullName, "")
        {
        }

        public SevenZipExtractor(string archiveFullName, string password)
        {
            archive = archiveFullName;
            this.password = password;
        }

        /// <summary>The archive's entries in archive order, listed by 7z at the first use.</summary>
        public IList<ArchiveFileInfo> ArchiveFileData
        {
            get
            {
                if (files == null)
                {
                    files = new List<ArchiveFileInfo>();
                    // "7z l -slt" prints the archive's own Path first, then after a line of dashes
                    // one "Path = ..." block per entry.
                    bool entries = false;
                    foreach (string line in Run(null, "l", "-slt", PasswordSwitch(password), archive).Split('\n'))
                    {
                        string text = line.TrimEnd('\r');
                        if (text == "----------")
                        {
                            entries = true;
                        }
                        else if (entries && text.StartsWith("Path = "))
                        {
                            files.Add(new ArchiveFileInfo { FileName = text.Substring(7), Index = files.Count });
                        }
                    }
                }
                return files;
            }
        }

        public void ExtractArchive(string directory)
        {
            Run(null, "x", "-o" + directory, "-y", PasswordSwitch(password), archive);
        }

        /// <summary>Extracts the entries with these indexes, keeping their folders.</summary>
        public void ExtractFiles(string directory, params int[] indexes)
        {
            List<string> args = new List<string> { "x", "-o" + directory, "-y", "-spd", PasswordSwitch(password), archive };
            foreach (int index in indexes)
            {
                args.Add(ArchiveFileData[index].FileName);
            }
            Run(null, args.ToArray());
        }

        public void Dispose()
        {
        }

        internal static string PasswordSwitch(string password)
        {
            return string.IsNullOrEmpty(password) ? null : "-p" + password;
        }

        /// <summary>
        /// Runs 7z with these arguments (null ones left out) in the given working folder, waits
        /// for it and returns what it printed; throws when it fails. Its input is closed, so it
        /// fails rather than asks for a password.
        /// </summary>
        internal static string Run(string workingDirectory, params string[] args)
        {
            StringBuilder line = new StringBuilder();
            foreach (string arg in args)
            {
                if (arg != null)
                {
                    line.Append(line.Length == 0 ? "" : " ").Append('"').Append(arg.Replace("\"", "\\\"")).Append('"');
                }
            }
            ProcessStartInfo start = new ProcessStartInfo("7z", line.ToString());
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.WorkingDirectory = workingDirectory ?? "";
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException("7z " + line + " failed (" + process.ExitCode + "): " + error.Result.Trim());
                }
                return output;
            }
        }
    }
}
