// Stand-in for IWshRuntimeLibrary.WshShell, the COM class of Windows Script Host ("WScript.Shell"),
// which does not exist here. CreateShortcut returns an IWshShortcut (the repository's interface)
// whose Save writes a Windows shell link file (MS-SHLLINK: header and LinkInfo with the target's
// local path).
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new Shortcut(pathLink);
        }

        private class Shortcut : IWshShortcut
        {
            public Shortcut(string fullName)
            {
                FullName = fullName;
            }

            public string FullName { get; private set; }

            public string TargetPath { get; set; }

            public void Save()
            {
                byte[] path = Encoding.Default.GetBytes((TargetPath ?? String.Empty) + "\0");
                using (var w = new BinaryWriter(File.Create(FullName)))
                {
                    // ShellLinkHeader: size, CLSID 00021401-0000-0000-C000-000000000046, flags HasLinkInfo.
                    w.Write(0x4C);
                    w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                    w.Write(0x02);
                    w.Write(new byte[4 + 3 * 8 + 4 + 4]); // attributes, times, file size, icon index
                    w.Write(1);                            // SW_SHOWNORMAL
                    w.Write(new byte[2 + 2 + 4 + 4]);     // hot key, reserved
                    // LinkInfo: header 0x1C, VolumeIDAndLocalBasePath, VolumeID (0x11 bytes), LocalBasePath, empty suffix.
                    w.Write(0x1C + 0x11 + path.Length + 1);
                    w.Write(0x1C);
                    w.Write(1);
                    w.Write(0x1C);
                    w.Write(0x1C + 0x11);
                    w.Write(0);
                    w.Write(0x1C + 0x11 + path.Length);
                    w.Write(0x11); w.Write(3); w.Write(0); w.Write(0x10); w.Write((byte)0); // VolumeID: DRIVE_FIXED, no label
                    w.Write(path);
                    w.Write((byte)0);
                    w.Write(0);                            // no extra data blocks
                }
            }
        }
    }
}
