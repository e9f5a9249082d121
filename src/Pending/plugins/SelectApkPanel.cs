// Placeholder: SelectApkPanel is owned by "common"; deleted when its code lands.
public static class SelectApkPanel
{
    public static string apkSourcePath;
}
