/// <summary>The current project: its folder (ending in \), Config.ini, package and built APK.</summary>
public static class SelectApkPanel
{
    public static string apkSourcePath = "";

    public static string iniFile = "";

    public static string packageName = "";

    /// <summary>The package name the APK had when it was decompiled.</summary>
    public static string OrgPackageName = "";

    public static string apkCompileApkPath = "";

    public static bool isPackaged = false;
}
