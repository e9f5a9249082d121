using System.Diagnostics;

namespace ApkHelper.Control
{
    public static class ProcessHelper
    {
        /// <summary>Shows a folder in the system's file manager.</summary>
        public static void OpenDir(string dir)
        {
            Process.Start(new ProcessStartInfo("explorer.exe", "\"" + dir + "\"") { UseShellExecute = true });
        }

        public static string RunAdb(string args)
        {
            return AdbHelper.AdbCmd(args);
        }
    }
}
