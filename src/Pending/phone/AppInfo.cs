// Placeholder for the "common" area's AppInfo (the members the phone screens use); deleted when that code lands.
public class AppInfo
{
    public string AppActualPkgName { get; set; }

    public int Index { get; set; }

    public string InstalledAppFilePath { get; set; }
}
