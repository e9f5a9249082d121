// Placeholder for SelectApkPanel (owned by the common area); deleted by the integrator.
public static class SelectApkPanel
{
    public static string apkSourcePath;
    public static string iniFile;
    public static string packageName;
}
