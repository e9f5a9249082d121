using System.IO;

namespace ApkHelper.Control
{
    /// <summary>Checks before an action on the current project.</summary>
    public static class FormValidator
    {
        /// <summary>True when a project is loaded (its AndroidManifest.xml exists); otherwise warns.</summary>
        public static bool Validate()
        {
            if (!string.IsNullOrEmpty(SelectApkPanel.apkSourcePath) && File.Exists(SelectApkPanel.apkSourcePath + "AndroidManifest.xml"))
                return true;
            MessageBoxHelper.Warning("请先打开或反编译一个APK项目");
            return false;
        }
    }
}
