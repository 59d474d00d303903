/*
 * Collects the .lnk shortcuts on the current user's desktop and on the all-users desktop, and
 * resolves each one to its target through the Windows Script Host shell object. getAllAplication
 * builds one FilePathModel per shortcut, listing the current user's entries first and the common
 * ones after them. The common desktop path comes from the shell folder API through
 * GetAllUsersDesktopFolderPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace s2t_expert.utils
{
    public class AplicationsUtil
    {
        private const int MAX_PATH = 260;
        /// <summary>
        /// Shell folder id passed to SHGetFolderPath to ask for the all-users desktop directory.
        /// </summary>
        private const int CSIDL_COMMON_DESKTOPDIRECTORY = 0x0019;

        [DllImport("shfolder.dll", CharSet = CharSet.Auto)]
        static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder lpszPath);

        /// <summary>
        /// One resolved shortcut: Name is the .lnk file name including its extension, Filepath is
        /// its full path, and FileTargetPath is where the shortcut points.
        /// </summary>
        public class FilePathModel
        {
            public string Name { get; set; }
            public string Filepath { get; set; }
            public string FileTargetPath { get; set; }
        }

        public static List<FilePathModel> getAllAplication()
        {
            string desktopPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string startMenuPath = System.Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            string startupPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            string recentPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Recent);
            string MenuPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Programs);
            string CommonPath = GetAllUsersDesktopFolderPath();
            var foldersDesktopPath = System.IO.Directory.GetDirectories(desktopPath);
            var filesDesktopPath = System.IO.Directory.GetFiles(desktopPath, "*.lnk");
            // Directory.GetFiles throws if CommonPath is empty or does not exist, so a failed
            // folder lookup surfaces here as an exception rather than an empty list.
            var filesCommonPath = System.IO.Directory.GetFiles(CommonPath, "*.lnk");
            List<FilePathModel> resultList = new List<FilePathModel>();
            if (filesDesktopPath != null && filesDesktopPath.Length > 0)
            {
                foreach (var item in filesDesktopPath)
                {
                    FilePathModel model = new FilePathModel();
                    model.Name = Path.GetFileName(item);
                    model.Filepath = item;
                    // CreateShortcut on an existing .lnk path loads that shortcut rather than
                    // making a new one, so TargetPath reads its saved target.
                    IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShell();
                    IWshRuntimeLibrary.IWshShortcut sc = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(item);
                    model.FileTargetPath = sc.TargetPath;
                    // Entries are not de-duplicated, so a shortcut name that exists on both
                    // desktops appears twice in the result.
                    resultList.Add(model);
                }
            }
            if (filesDesktopPath != null && filesCommonPath.Length > 0)
            {
                foreach (var item in filesCommonPath)
                {
                    FilePathModel model = new FilePathModel();
                    model.Name = Path.GetFileName(item);
                    model.Filepath = item;
                    IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShell();
                    IWshRuntimeLibrary.IWshShortcut sc = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(item);
                    model.FileTargetPath = sc.TargetPath;
                    resultList.Add(model);
                }
            }
            return resultList;
        }

        public static string GetAllUsersDesktopFolderPath()
        {
            // The buffer holds MAX_PATH characters, the size SHGetFolderPath expects to write its
            // path into.
            StringBuilder sb = new StringBuilder(MAX_PATH);
            SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DESKTOPDIRECTORY, IntPtr.Zero, 0, sb);
            return sb.ToString();
        }
    }
}
