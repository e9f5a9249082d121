/// <summary>An app on the phone: InstalledApps binds its properties, Common.getAppInfo uses its get/set methods.</summary>
public class AppInfo
{
    private string packetName = "";
    private string appName = "";
    private string appDetail = "";
    private string version = "";
    private string size = "";
    private string logoUrl = "";

    /// <summary>The package name (the same value setPacketName sets).</summary>
    public string AppActualPkgName
    {
        get { return packetName; }
        set { packetName = value; }
    }

    /// <summary>The position in the installed-apps list.</summary>
    public int Index { get; set; }

    /// <summary>Where the APK lies on the phone (from pm path).</summary>
    public string InstalledAppFilePath { get; set; }

    public void setPacketName(string s) { packetName = s; }

    public string getAppName() { return appName; }

    public void setAppName(string s) { appName = s; }

    public string getAppDetail() { return appDetail; }

    public void setAppDetail(string s) { appDetail = s; }

    public string getVersion() { return version; }

    public void setVersion(string s) { version = s; }

    public string getSize() { return size; }

    public void setSize(string s) { size = s; }

    public void setLogoUrl(string s) { logoUrl = s; }
}
