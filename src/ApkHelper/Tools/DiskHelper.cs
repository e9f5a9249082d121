using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ApkHelper.Tools
{
    /// <summary>The serial of this machine: the volume serial of the system disk.</summary>
    public static class DiskHelper
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetVolumeInformation(string rootPath, StringBuilder volumeName, int volumeNameSize,
            out uint serial, out uint maxComponentLength, out uint flags, StringBuilder fileSystemName, int fileSystemNameSize);

        public static string GetDiskInfo()
        {
            try
            {
                uint serial, maxLength, flags;
                if (GetVolumeInformation(Path.GetPathRoot(Environment.SystemDirectory), null, 0, out serial, out maxLength, out flags, null, 0))
                {
                    return serial.ToString("X8");
                }
            }
            catch (Exception)
            {
                // not Windows: no kernel32
            }
            return Environment.MachineName;
        }
    }
}
