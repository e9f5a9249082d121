// Placeholder (packaging): SelectApkPanel is owned by "common"; deleted when theirs lands.
public static class SelectApkPanel
{
    public static string apkSourcePath;
    public static string packageName;
    public static string OrgPackageName;
    public static string iniFile;
    public static string apkCompileApkPath;
    public static bool isPackaged;
}
