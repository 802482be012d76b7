/*
 * Reads Windows shell locations: one method resolves a shortcut inside a special folder through
 * the late-bound Shell.Application COM object and copies its target, icon, description and
 * arguments into a LinkInfo, and the other asks shell32 for a special folder's path. Both take a
 * CSIDL_Folder whose integer value is passed straight to the shell, and neither holds any state
 * between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace Nt.Tool
{
    /// <summary>
    /// 特殊系统的文件夹对象
    /// </summary>

    public class SystemFolder
    {
        /// <summary>
        /// Native shell32 entry point; the caller supplies the buffer, which the function fills
        /// with the folder path.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);
        /// <summary>
        /// Opens the special folder as a shell namespace, parses relativePath inside it, and reads
        /// the shortcut behind that item; returns null when the item or its link cannot be found.
        /// </summary>
        public static LinkInfo GetShortcutLink(CSIDL_Folder folderID, string relativePath)
        {
            LinkInfo info = null;
            object link = null;
            object folderItem = null;
            try
            {
                object[] Arguments = new object[] { relativePath };
                bool[] copyBack = new bool[] { true };
                object shell = Interaction.CreateObject("shell.application", "");
                object[] folderArguments = new object[] { (int)folderID };
                // Namespace turns the folder number into a shell Folder, and ParseName looks up
                // the item by its path relative to that folder.
                folderItem = NewLateBinding.LateGet(NewLateBinding.LateGet(shell, null, "Namespace", folderArguments, null, null, null), null, "ParseName", Arguments, null, null, copyBack);
                if (folderItem != null)
                {
                    link = NewLateBinding.LateGet(folderItem, null, "GetLink", new object[0], null, null, null);
                    if (link != null)
                    {
                        info = new LinkInfo();
                        info.TargetPath = Conversions.ToString(NewLateBinding.LateGet(link, null, "Path", new object[0], null, null, null));
                        // GetIconLocation hands the icon path back through a by-reference
                        // argument, so the array is flagged for copy-back and read again
                        // afterwards.
                        Arguments = new object[] { info.IconLocation };
                        copyBack = new bool[] { true };
                        NewLateBinding.LateCall(link, null, "GetIconLocation", Arguments, null, null, copyBack, true);
                        if (copyBack[0])
                        {
                            info.IconLocation = (string)Conversions.ChangeType(Arguments[0], typeof(string));
                        }
                        info.Description = Conversions.ToString(NewLateBinding.LateGet(link, null, "Description", new object[0], null, null, null));
                        info.Arguments = Conversions.ToString(NewLateBinding.LateGet(link, null, "Arguments", new object[0], null, null, null));
                    }
                }
            }
            catch (Exception)
            {
            }
            return info;
        }

        /// <summary>
        /// 获取特殊系统文件夹
        /// </summary>
        public static string GetSpecialFolderPath(CSIDL_Folder folderID)
        {
            // 260 characters matches the classic Windows MAX_PATH limit for the output buffer.
            StringBuilder path = new StringBuilder(260);
            // The bool result is not checked, and fCreate is false, so a folder that does not
            // exist is not created.
            SHGetSpecialFolderPath(IntPtr.Zero, path, (int)folderID, false);
            return path.ToString();
        }
    }
}
