// 替身：Windows Script Host 的 COM 库 IWshRuntimeLibrary 在这里没有（没有 COM，也没有包）。
// 只有程序用到的部分：WshShell.CreateShortcut(path) 从 .lnk 文件（Shell Link 格式）读出 TargetPath。
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; }
    }

    public class WshShell
    {
        private const int HAS_LINK_TARGET_ID_LIST = 0x1;
        private const int HAS_LINK_INFO = 0x2;
        private const int HEADER_SIZE = 0x4C;

        private class Shortcut : IWshShortcut
        {
            public string TargetPath { get; set; }
        }

        public object CreateShortcut(string pathLink)
        {
            // ReadAllBytes throws when the file is missing, unlike Windows Script Host, whose
            // CreateShortcut then returns an empty shortcut that can be filled in and saved.
            byte[] data = File.ReadAllBytes(pathLink);
            string targetPath = "";
            int linkFlags = BitConverter.ToInt32(data, 20);
            int pos = HEADER_SIZE;
            if ((linkFlags & HAS_LINK_TARGET_ID_LIST) != 0)
            {
                pos += 2 + BitConverter.ToUInt16(data, pos);
            }
            if ((linkFlags & HAS_LINK_INFO) != 0)
            {
                //LinkInfo：LinkInfoFlags 在 8，LocalBasePathOffset 在 16，CommonPathSuffixOffset 在 24
                int linkInfoFlags = BitConverter.ToInt32(data, pos + 8);
                if ((linkInfoFlags & 0x1) != 0)
                {
                    targetPath = readString(data, pos + BitConverter.ToInt32(data, pos + 16))
                        + readString(data, pos + BitConverter.ToInt32(data, pos + 24));
                }
            }
            return new Shortcut { TargetPath = targetPath };
        }

        private static string readString(byte[] data, int start)
        {
            int end = Array.IndexOf(data, (byte)0, start);
            return Encoding.Default.GetString(data, start, end - start);
        }
    }
}
