using System.IO;

namespace ApkHelper.Domain
{
    public static class CheckForReapkOrResignApk
    {
        /// <summary>
        /// True (stop) when the decompiled project cannot be rebuilt: no apktool.yml or manifest.
        /// The user is told to decompile the APK again.
        /// </summary>
        public static bool checkForResign(string decodedPath, string apkPath)
        {
            if (File.Exists(Path.Combine(decodedPath, "apktool.yml")) && File.Exists(Path.Combine(decodedPath, "AndroidManifest.xml")))
            {
                return false;
            }
            Common.ShowMsg("项目不完整，无法重新打包，请重新打开安装包进行反编译：" + apkPath);
            return true;
        }
    }
}
