/*
 * Tests ZipHelper's archive and extract methods on a per-test temporary tree holding a.txt and
 * Sub/b.txt. It covers format detection from lead bytes, extraction with and without passwords,
 * extracting selected entries, the HasCurrentDirectory and Format options, and zipping lists of
 * paths. Archives made by ZipDictory or ZipOneFile are checked by extracting them again and
 * comparing sorted lists of relative files.
 */
using System;
using System.IO;
using System.Linq;
using SevenZip;
using Xunit;

namespace Tests
{
    public class ZipHelperTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own GUID-named folder,
        /// which Dispose deletes.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ZipHelperTests-" + Guid.NewGuid().ToString("N"));
        private readonly string source;

        public ZipHelperTests()
        {
            source = Path.Combine(dir, "Source");
            Directory.CreateDirectory(Path.Combine(source, "Sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "a");
            File.WriteAllText(Path.Combine(source, "Sub", "b.txt"), "b");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Joins the parts under the test's folder, e.g. In("out", "Sub") gives dir/out/Sub.
        /// </summary>
        private string In(params string[] parts)
        {
            return Path.Combine(new[] { dir }.Concat(parts).ToArray());
        }

        // Every file under the folder, relative to it, with '/' between the parts.
        private static string[] Files(string folder)
        {
            // Drops folder.Length + 1 characters to remove the folder and its separator, then
            // sorts ordinally, so 'Sub/b.txt' with its capital S comes before 'a.txt'.
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(folder.Length + 1).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        private string Zipped(string password)
        {
            string archive = In("a.zip");
            // An empty password yields an archive that opens without one, as the plain UnZip test
            // shows.
            new ZipHelper().ZipDictory(source, archive, password);
            return archive;
        }

        /// <summary>
        /// Each row writes its lead bytes as the whole file. Unrecognised bytes, and a file too
        /// short to hold three bytes, both fall back to BZip2.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 80, 75, 3 }, OutArchiveFormat.Zip)]
        [InlineData(new byte[] { 55, 122, 188 }, OutArchiveFormat.SevenZip)]
        [InlineData(new byte[] { 84, 101, 0 }, OutArchiveFormat.Tar)]
        [InlineData(new byte[] { 66, 90, 104 }, OutArchiveFormat.BZip2)]
        [InlineData(new byte[] { 31, 139, 8 }, OutArchiveFormat.GZip)]
        [InlineData(new byte[] { 253, 55, 122 }, OutArchiveFormat.XZ)]
        [InlineData(new byte[] { 1, 2, 3 }, OutArchiveFormat.BZip2)]
        [InlineData(new byte[] { 80 }, OutArchiveFormat.BZip2)]
        public void GetExtensionFormatReadsTheLeadBytes(byte[] lead, OutArchiveFormat expected)
        {
            string file = In("lead");
            File.WriteAllBytes(file, lead);
            Assert.Equal(expected, ZipHelper.GetExtensionFormat(file));
            // An empty path also gives BZip2 rather than throwing.
            Assert.Equal(OutArchiveFormat.BZip2, ZipHelper.GetExtensionFormat(""));
        }

        [Fact]
        public void UnZipExtractsAndReportsFailure()
        {
            File.WriteAllText(In("corrupt.zip"), "not an archive");

            Assert.True(ZipHelper.UnZip(Zipped(""), In("out")));
            Assert.Equal(new[] { "Sub/b.txt", "a.txt" }, Files(In("out")));
            // A missing archive, or one that isn't an archive, makes UnZip return false instead of
            // throwing.
            Assert.False(ZipHelper.UnZip(In("missing.zip"), In("missing")));
            Assert.False(ZipHelper.UnZip(In("corrupt.zip"), In("corrupt")));
        }

        [Fact]
        public void UnZipWithPasswordNeedsTheRightOne()
        {
            string archive = Zipped("secret");

            // This overload's result is not checked; the extracted contents prove that the
            // password worked.
            ZipHelper.UnZip(archive, In("out"), "secret");
            Assert.Equal("b", File.ReadAllText(In("out", "Sub", "b.txt")));
            // With a wrong password the three-argument UnZip throws, whereas the two-argument one
            // reports failure as false.
            Assert.ThrowsAny<Exception>(() => ZipHelper.UnZip(archive, In("wrong"), "other"));
        }

        [Fact]
        public void UnZipSpecifyFileExtractsOnlyTheNamedEntries()
        {
            string archive = Zipped("");

            // Names match entry paths without regard to case. A name with no matching entry is
            // ignored, and the call still returns true.
            Assert.True(ZipHelper.UnZipSpecifyFile(archive, In("out"), "SUB/B.TXT", "none.txt"));
            Assert.Equal(new[] { "Sub/b.txt" }, Files(In("out")));
            Assert.True(ZipHelper.UnZipSpecifyFile(archive, In("nothing"), "none.txt"));
            // When no name matches, nothing is written, not even the output folder.
            Assert.False(Directory.Exists(In("nothing")));
        }

        [Fact]
        public void UnZipSpecifyFileWithPassWordOpensAnEncryptedArchive()
        {
            string archive = Zipped("secret");

            Assert.True(ZipHelper.UnZipSpecifyFileWithPassWord(archive, In("out"), "secret", "a.txt"));
            Assert.Equal(new[] { "a.txt" }, Files(In("out")));
            // Here a wrong password gives false, unlike UnZip with a password, which throws.
            Assert.False(ZipHelper.UnZipSpecifyFileWithPassWord(archive, In("wrong"), "other", "a.txt"));
        }

        [Fact]
        public void ZipDictoryKeepsTheFolderAsTopEntryOnlyWithHasCurrentDirectory()
        {
            // HasCurrentDirectory keeps the source folder's own name, Source, as the top entry;
            // without it only the contents are stored.
            new ZipHelper { HasCurrentDirectory = true }.ZipDictory(source, In("top.zip"));
            new ZipHelper().ZipDictory(source, In("contents.zip"));

            ZipHelper.UnZip(In("top.zip"), In("top"));
            ZipHelper.UnZip(In("contents.zip"), In("contents"));
            Assert.Equal(new[] { "Source/Sub/b.txt", "Source/a.txt" }, Files(In("top")));
            Assert.Equal(new[] { "Sub/b.txt", "a.txt" }, Files(In("contents")));
        }

        [Fact]
        public void ZipFileOrDirectoryListPutsFoldersAndFilesIntoOneArchive()
        {
            Directory.CreateDirectory(In("Other"));
            File.WriteAllText(In("Other", "c.txt"), "c");
            File.WriteAllText(In("loose.txt"), "l");

            // Folders contribute their contents without their own name, files sit at the root, and
            // a path that doesn't exist is skipped without failing the call.
            new ZipHelper().ZipFileOrDirectoryList(new[] { source, In("Other"), In("loose.txt"), In("gone.txt") }, In("list.zip"));

            ZipHelper.UnZip(In("list.zip"), In("out"));
            Assert.Equal(new[] { "Sub/b.txt", "a.txt", "c.txt", "loose.txt" }, Files(In("out")));

            // Files alone replace the archive, as folders do.
            new ZipHelper().ZipFileOrDirectoryList(new[] { In("loose.txt") }, In("list.zip"));
            ZipHelper.UnZip(In("list.zip"), In("again"));
            Assert.Equal(new[] { "loose.txt" }, Files(In("again")));
        }

        [Fact]
        public void ZipOneFileWithPasswordOpensOnlyWithIt()
        {
            new ZipHelper().ZipOneFile(In("Source", "a.txt"), In("one.zip"), "secret");

            // Extracting without the password fails and is reported as false.
            Assert.False(ZipHelper.UnZip(In("one.zip"), In("plain")));
            ZipHelper.UnZip(In("one.zip"), In("out"), "secret");
            Assert.Equal(new[] { "a.txt" }, Files(In("out")));
        }

        [Fact]
        public void FormatChoosesTheArchiveFormat()
        {
            // Format picks the kind of archive written, and the default is Zip; GetExtensionFormat
            // reads each kind back from the bytes on disk.
            new ZipHelper { Format = OutArchiveFormat.SevenZip }.ZipOneFile(In("Source", "a.txt"), In("a.7z"));
            new ZipHelper().ZipDictory(source, In("a.zip"));

            Assert.Equal(OutArchiveFormat.SevenZip, ZipHelper.GetExtensionFormat(In("a.7z")));
            Assert.Equal(OutArchiveFormat.Zip, ZipHelper.GetExtensionFormat(In("a.zip")));
        }
    }
}
