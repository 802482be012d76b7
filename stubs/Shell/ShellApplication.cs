// Stand-in for the Windows shell's Shell.Application COM object, which Visual Basic's CreateObject
// creates from this class. Folders come from the shell32 stand-in; a shortcut is a freedesktop
// desktop entry, whose Exec, Icon and Comment give the link's target, icon and description.
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Shell
{
    [ComVisible(true)]
    [ProgId("Shell.Application")]
    public class ShellApplication
    {
        [DllImport("shell32.dll")]
        static extern bool SHGetSpecialFolderPath(System.IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);

        /// <summary>The special folder with this CSIDL, or null for an id the shell doesn't know.</summary>
        public Folder Namespace(object folderId)
        {
            StringBuilder path = new StringBuilder(260);
            return SHGetSpecialFolderPath(System.IntPtr.Zero, path, (int)folderId, false) ? new Folder(path.ToString()) : null;
        }
    }

    public class Folder
    {
        private readonly string path;

        public Folder(string path)
        {
            this.path = path;
        }

        /// <summary>The item of the folder with this name, or null when there is no such file.</summary>
        public FolderItem ParseName(string name)
        {
            string file = Path.Combine(path, name);
            return File.Exists(file) ? new FolderItem(file) : null;
        }
    }

    public class FolderItem
    {
        private readonly string path;

        public FolderItem(string path)
        {
            this.path = path;
        }

        public ShellLinkObject GetLink
        {
            get { return new ShellLinkObject(path); }
        }
    }

    public class ShellLinkObject
    {
        private string icon = "";

        /// <summary>Reads the shortcut's desktop entry: Exec= is the program and its arguments.</summary>
        public ShellLinkObject(string file)
        {
            Path = Arguments = Description = "";
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.StartsWith("Exec="))
                {
                    string[] exec = line.Substring(5).Trim().Split(new[] { ' ' }, 2);
                    Path = exec[0];
                    Arguments = exec.Length > 1 ? exec[1].Trim() : "";
                }
                else if (line.StartsWith("Icon="))
                {
                    icon = line.Substring(5).Trim();
                }
                else if (line.StartsWith("Comment="))
                {
                    Description = line.Substring(8).Trim();
                }
            }
        }

        public string Path { get; private set; }
        public string Arguments { get; private set; }
        public string Description { get; private set; }

        /// <summary>Gives the icon's file and returns its index in that file.</summary>
        public int GetIconLocation(ref string pszPath)
        {
            pszPath = icon;
            return 0;
        }
    }
}
