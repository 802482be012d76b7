/*
 * Exercises SystemFolder against a temporary HOME: the special-folder path it reports, and how it
 * reads a desktop-entry shortcut into a LinkInfo. Each test gets a fresh folder, set as HOME in
 * the constructor and then restored and deleted in Dispose.
 */
using System;
using System.IO;
using Nt.Tool;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in the HOME collection run one after another, because HOME is process-wide and
    /// changing it would disturb any test running at the same time.
    /// </summary>
    [CollectionDefinition("HOME", DisableParallelization = true)]
    public class HomeCollection
    {
    }

    // The shell stand-ins place the special folders under $HOME, which these tests point at a
    // temporary folder; no other test runs meanwhile.
    [Collection("HOME")]
    public class SystemFolderTests : IDisposable
    {
        private readonly string home = Path.Combine(Path.GetTempPath(), "SystemFolderTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body overwrites HOME, so this holds the
        /// process's earlier value, possibly null, for Dispose to put back.
        /// </summary>
        private readonly string oldHome = Environment.GetEnvironmentVariable("HOME");

        public SystemFolderTests()
        {
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Directory.Delete(home, true);
        }

        [Fact]
        public void GetSpecialFolderPathGivesTheDesktop()
        {
            // The desktop is expected directly under HOME, joined with '/'.
            Assert.Equal(home + "/Desktop", SystemFolder.GetSpecialFolderPath(CSIDL_Folder.Desktop));
        }

        [Fact]
        public void GetShortcutLinkReadsTheShortcut()
        {
            Directory.CreateDirectory(home + "/Desktop");
            // Exec holds the program and its arguments split at the first space, so '--new-window
            // %f' stays whole as the arguments; Type and Name are written but not checked.
            File.WriteAllText(home + "/Desktop/editor.desktop",
                "[Desktop Entry]\nType=Application\nName=Editor\nComment=Edits text\nExec=/usr/bin/editor --new-window %f\nIcon=/usr/share/icons/editor.png\n");

            LinkInfo link = SystemFolder.GetShortcutLink(CSIDL_Folder.Desktop, "editor.desktop");

            Assert.Equal("/usr/bin/editor", link.TargetPath);
            Assert.Equal("--new-window %f", link.Arguments);
            Assert.Equal("Edits text", link.Description);
            Assert.Equal("/usr/share/icons/editor.png", link.IconLocation);
            // A name with no file in the folder gives null rather than an exception.
            Assert.Null(SystemFolder.GetShortcutLink(CSIDL_Folder.Desktop, "missing.desktop"));
        }
    }
}
