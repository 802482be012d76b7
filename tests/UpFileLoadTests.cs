/*
 * Tests UpFileLoad's file jobs on a fixed storage folder: image-extension checks, the size and
 * deletion of stored files, recursive folder removal, and thumbnail naming by width. Files are
 * written through Stored, and the whole storage tree is removed after each test.
 */
using System.IO;
using Nt.Tool;
using Xunit;

namespace Tests
{
    // The stored-file jobs, under the Letter of the tests' App.config.
    public class UpFileLoadTests : System.IDisposable
    {
        /// <summary>
        /// The tests expect UpFileLoad to resolve relative names under this folder, and they check
        /// the files here directly.
        /// </summary>
        private const string Storage = "/tmp/Nt.Tests/Storage/";

        public void Dispose()
        {
            // A test that stores nothing leaves no folder behind, so the delete is guarded.
            if (Directory.Exists(Storage))
            {
                Directory.Delete(Storage, true);
            }
        }

        /// <summary>
        /// Writes five characters so that size checks have a known answer of 5, creates any missing
        /// parent folders, and returns the full path.
        /// </summary>
        private static string Stored(string relative)
        {
            string file = Storage + relative;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "12345");
            return file;
        }

        [Fact]
        public void CheckPostedFileAcceptsTheFourImageExtensionsInAnyCase()
        {
            Assert.True(UpFileLoad.CheckPostedFile("a/b.JPG"));
            Assert.True(UpFileLoad.CheckPostedFile("b.gif"));
            Assert.True(UpFileLoad.CheckPostedFile("b.Png"));
            Assert.True(UpFileLoad.CheckPostedFile("b.bmp"));
            Assert.False(UpFileLoad.CheckPostedFile("b.TXT"));
        }

        [Fact]
        public void GetFileSizeAndDeleteFileWorkUnderStorage()
        {
            string file = Stored("size/a.txt");

            // The name uses backslashes, yet it must match the file written with '/', so the test
            // expects UpFileLoad to accept Windows separators.
            Assert.Equal(5, UpFileLoad.GetFileSize("size\\a.txt"));
            UpFileLoad.DeleteFile("size\\a.txt");
            Assert.False(File.Exists(file));
            // A missing file reports size 0 rather than throwing.
            Assert.Equal(0, UpFileLoad.GetFileSize("size\\a.txt"));
        }

        [Fact]
        public void DeleteExeDRRemovesAFolderWithItsFilesAndSubfolders()
        {
            Stored("tree/a.txt");
            Stored("tree/b.txt");
            Stored("tree/sub/c.txt");

            // Unlike the other jobs, DeleteExeDR takes a full path, not one relative to storage.
            UpFileLoad.DeleteExeDR(Storage + "tree");
            Assert.False(Directory.Exists(Storage + "tree"));
        }

        [Fact]
        public void GetImagesThumbsGivesTheThumbnailForTheKnownWidths()
        {
            // Widths 40, 60, 310 and 410 replace the images folder with thumbs<width> and prefix
            // the file name with the width, so /shop/images/a.jpg at 40 becomes
            // /shop/thumbs40/40_a.jpg.
            Assert.Equal("/shop/thumbs40/40_a.jpg", UpFileLoad.GetImagesThumbs("/shop/images/a.jpg", 40));
            Assert.Equal("/shop/thumbs60/60_a.jpg", UpFileLoad.GetImagesThumbs("/shop/images/a.jpg", 60));
            Assert.Equal("/shop/thumbs310/310_a.jpg", UpFileLoad.GetImagesThumbs("/shop/images/a.jpg", 310));
            Assert.Equal("/shop/thumbs410/410_a.jpg", UpFileLoad.GetImagesThumbs("/shop/images/a.jpg", 410));
            // Any other width, here 100, returns the image path unchanged.
            Assert.Equal("/shop/images/a.jpg", UpFileLoad.GetImagesThumbs("/shop/images/a.jpg", 100));
        }

        [Fact]
        public void DeleteImagesRemovesTheImageAndItsFourThumbnails()
        {
            string[] files =
            {
                Stored("shop/images/a.jpg"), Stored("shop/thumbs40/40_a.jpg"), Stored("shop/thumbs60/60_a.jpg"),
                Stored("shop/thumbs310/310_a.jpg"), Stored("shop/thumbs410/410_a.jpg"),
            };
            // A sibling image must survive, showing that deletion is limited to the named image
            // and its thumbnails.
            string other = Stored("shop/images/b.jpg");

            UpFileLoad.DeleteImages("shop/images/a.jpg");
            Assert.All(files, file => Assert.False(File.Exists(file)));
            Assert.True(File.Exists(other));
        }
    }
}
