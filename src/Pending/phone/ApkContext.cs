// Placeholder for the "common" area's ApkContext; deleted when that code lands.
public static class ApkContext
{
    public static string getAppName(string apkPath)
    {
        throw new System.NotImplementedException();
    }

    public static string getVersionName(string apkPath)
    {
        throw new System.NotImplementedException();
    }
}
