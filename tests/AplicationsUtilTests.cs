/*
 * Checks that AplicationsUtil.getAllAplication lists .lnk shortcuts from two desktops together
 * with their targets. XDG_DESKTOP_DIR points at one fresh temporary folder, and PUBLIC at another
 * whose Desktop subfolder holds the second shortcut. The expected result is exactly two "name
 * target" entries, user desktop first, with the text file left out.
 */
using s2t_expert.utils;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace s2t_expert.Tests
{
    public class AplicationsUtilTests
    {
        //最小的 Shell Link：头（HasLinkInfo）加只有 LocalBasePath 的 LinkInfo
        private static void writeLnk(string file, string target)
        {
            // The target is stored NUL-terminated, so path.Length counts the terminator; for
            // example, the 22-character notepad path gives 23 bytes.
            byte[] path = Encoding.UTF8.GetBytes(target + "\0");
            using (BinaryWriter w = new BinaryWriter(File.Create(file)))
            {
                // HeaderSize 76 (0x4C), then the 16-byte class identifier, so LinkFlags lands at
                // offset 20, where the reader looks for it.
                w.Write(0x4C);
                w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                w.Write(0x2);
                // 4 + 16 + 4 = 24 bytes are written so far, so 52 zero bytes complete the 76-byte
                // header; only HasLinkInfo is set, so LinkInfo starts right here.
                w.Write(new byte[0x4C - 24]);
                //LinkInfo：大小、头大小、VolumeIDAndLocalBasePath、VolumeIDOffset、LocalBasePathOffset、CommonNetworkRelativeLinkOffset、CommonPathSuffixOffset
                w.Write(0x1C + path.Length + 1);
                w.Write(0x1C);
                w.Write(0x1);
                w.Write(0);
                w.Write(0x1C);
                w.Write(0);
                // CommonPathSuffixOffset points at the single zero byte written last, an empty
                // suffix, so the joined path is just the base path.
                w.Write(0x1C + path.Length);
                w.Write(path);
                w.Write((byte)0);
            }
        }

        [Fact]
        public void ShortcutsOfBothDesktopsAreListedWithTargets()
        {
            string desktop = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string publicDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(desktop);
            Directory.CreateDirectory(Path.Combine(publicDir, "Desktop"));
            writeLnk(Path.Combine(desktop, "记事本.lnk"), @"C:\Windows\notepad.exe");
            File.WriteAllText(Path.Combine(desktop, "readme.txt"), "");
            writeLnk(Path.Combine(publicDir, "Desktop", "calc.lnk"), @"C:\Windows\System32\calc.exe");
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            Environment.SetEnvironmentVariable("PUBLIC", publicDir);
            try
            {
                Assert.Equal(new[] { @"记事本.lnk C:\Windows\notepad.exe", @"calc.lnk C:\Windows\System32\calc.exe" },
                    AplicationsUtil.getAllAplication().Select(m => m.Name + " " + m.FileTargetPath));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
                Environment.SetEnvironmentVariable("PUBLIC", null);
                Directory.Delete(desktop, true);
                Directory.Delete(publicDir, true);
            }
        }
    }
}
