using System.IO;
using System.Windows;
using ApkHelper.Control;

namespace ApkHelper.Library
{
    /// <summary>The Java code of a whole APK, with obfuscated names made readable, in a folder of cacheDir.</summary>
    public static class ReversalJavaDecompile
    {
        public static void Open(string apkPath)
        {
            if (!File.Exists(apkPath))
            {
                MessageBox.Show("找不到APK文件：" + apkPath);
                return;
            }
            string outDir = Path.Combine(Common.cacheDir, "javasource", Path.GetFileNameWithoutExtension(apkPath));
            JBDJavaGen.DecompileThen(apkPath, outDir, true, ProcessHelper.OpenDir);
        }
    }
}
