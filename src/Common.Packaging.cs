using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using ApkHelper.Control;

/// <summary>The packaging part of Common: the tools that build and sign, and the helpers of the packaging screens.</summary>
public partial class Common
{
    /// <summary>The apktool jar under toolsDir chosen in EnginPanel (restored from the config there).</summary>
    public static string ApkTool = Setting("apktool", "apktool_2.6.1.jar");

    public static string Zipalign = SettingTool("zipalign", "tools\\zipalign.exe");

    /// <summary>apksigner (V2 signing): a jar is run with java, anything else directly.</summary>
    public static string Apksigner = SettingTool("apksigner", "tools\\apksigner.jar");

    /// <summary>jarsigner and keytool of the JDK (V1 signing, new keystores).</summary>
    public static string Jarsigner = SettingTool("jarsigner", "jarsigner");

    public static string Keytool = SettingTool("keytool", "keytool");

    public static string Dex2jar = SettingTool("dex2jar", "tools\\dex2jar\\d2j-dex2jar.bat");

    /// <summary>True when the project changed since it was last built.</summary>
    public static bool isDirty;

    public static string GetTips(string key)
    {
        return key == "debug"
            ? "1. 勾选“调试版”后重新打包并安装到手机；\r\n2. 勾选“安装后启动”，应用以调试模式启动并等待调试器；\r\n3. 在IDE中导入项目地址下的smali目录，远程调试连接 localhost:" + Setting("debugPort", "8700") + "。"
            : "";
    }

    public static void SaveGlobalValue(string key, string value)
    {
        SetConfig(key, value);
    }

    /// <summary>The name of the manifest meta-data that holds the channel (e.g. UMENG_CHANNEL), or "" when none does.</summary>
    public static string GetApkChannelKey(string manifestPath)
    {
        if (!File.Exists(manifestPath))
        {
            return "";
        }
        Match m = Regex.Match(File.ReadAllText(manifestPath), "<meta-data[^>]*?android:name=\"([^\"]*channel[^\"]*)\"", RegexOptions.IgnoreCase);
        return m.Success ? m.Groups[1].Value : "";
    }

    /// <summary>Keeps the untouched text of the channel file as the template each channel is written from.</summary>
    public static void parseAndroidManifestNew(string manifestPath, string templatePath)
    {
        File.WriteAllText(templatePath, File.ReadAllText(manifestPath));
    }

    public static void ShowMsg(string msg)
    {
        ApkHelper.Utility.ThemeMessageBox.Show(msg, "操作提示", MessageBoxButton.OK);
    }

    /// <summary>Gives the UI thread time to show what a worker posted before the worker goes on.</summary>
    public static void SuspendThread()
    {
        Thread.Sleep(50);
    }

    public static void HandlePackageMessage(string message, string projectDir, LogPanel log, Func<bool> repackage)
    {
        OutPutHelper.ProcessErrorData(message, projectDir, log, repackage);
    }
}
