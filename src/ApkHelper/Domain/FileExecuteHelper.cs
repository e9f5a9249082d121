using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace ApkHelper.Domain
{
    /// <summary>Decompile, build and sign steps and the APK getters of the packaging screens.</summary>
    public static class FileExecuteHelper
    {
        /// <summary>
        /// The template with the channel value put at the key: the value of the element named key
        /// (meta-data android:value, or the text of &lt;string name="key"&gt;), or of a "key=value" line.
        /// </summary>
        public static string changeApkChanels(string template, string key, string channel)
        {
            string k = Regex.Escape(key);
            Regex element = new Regex("<[^>]*?name=\"" + k + "\"[^>]*?>", RegexOptions.IgnoreCase);
            Match m = element.Match(template);
            if (m.Success)
            {
                string tag = m.Value;
                if (Regex.IsMatch(tag, "android:value=\""))
                {
                    return template.Replace(tag, Regex.Replace(tag, "android:value=\"[^\"]*\"", "android:value=\"" + channel + "\""));
                }
                return new Regex("(" + Regex.Escape(tag) + ")[^<]*").Replace(template, "${1}" + channel, 1);
            }
            return new Regex("^(\\s*" + k + "\\s*[=:]\\s*).*?(\\r?)$", RegexOptions.Multiline).Replace(template, "${1}" + channel + "${2}");
        }

        /// <summary>Copies the APK into the temp folder and gives the project folder it decompiles into.</summary>
        public static string CopyApkToTemp(string apkPath, string dir)
        {
            if (!File.Exists(apkPath))
            {
                return "";
            }
            File.Copy(apkPath, Path.Combine(Common.tempDir, Path.GetFileName(apkPath)), true);
            return Path.Combine(dir, Path.GetFileNameWithoutExtension(apkPath)) + "\\";
        }

        /// <summary>apktool d into outDir, the APK kept there as source.apk, then Common.fixXML repairs the project.</summary>
        public static void UnpackApk(SynchronizationContext ctx, SendOrPostCallback status, string apkPath, string outDir, DataReceivedEventHandler onData)
        {
            ctx.Post(status, "正在反编译：" + apkPath);
            PackageHelper.DecodeApk(apkPath, outDir, onData);
            Directory.CreateDirectory(outDir);
            File.Copy(apkPath, Path.Combine(outDir, "source.apk"), true);
            ctx.Post(status, "正在修复反编译结果...");
            Common.fixXML(outDir.TrimEnd('\\', '/') + "\\", ctx, status);
        }

        public static void PackageDir(SignInfo sign, string projectDir, SynchronizationContext ctx, SendOrPostCallback status, DataReceivedEventHandler onData)
        {
            PackageHelper.BuildApk(sign, projectDir, ctx, status, onData, Common.ApkTool);
        }

        public static void SignApkNew(SignInfo sign, string outApk, string inApk, SynchronizationContext ctx, SendOrPostCallback status, DataReceivedEventHandler onData)
        {
            PackageHelper.SignApk(sign, outApk, inApk, ctx, status, onData);
        }

        /// <summary>The launcher activity: from the project's manifest (MAIN + LAUNCHER), else from aapt.</summary>
        public static string getMainActivityName(string apkPath, string projectDir)
        {
            string activity = Common.GetLaunchActivity(projectDir);
            return activity != "" ? activity : Aapt.getProp(apkPath, "launchable-activity: name");
        }

        public static string GetApkPackageFromFile(string apkPath)
        {
            return Aapt.getProp(apkPath, "package: name");
        }

        public static string GetAPKAppName(string apkPath)
        {
            return ApkContext.getAppName(apkPath);
        }

        public static string GetAPKVersionNameFromApkFile(string apkPath)
        {
            return ApkContext.getVersionName(apkPath);
        }
    }
}
