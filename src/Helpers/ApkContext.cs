using System.IO;
using System.IO.Compression;

/// <summary>An APK's label, version and icon, read through aapt.</summary>
public static class ApkContext
{
    public static string getAppName(string apkPath)
    {
        return Aapt.getProp(apkPath, "application: label");
    }

    public static string getVersionName(string apkPath)
    {
        return Aapt.getProp(apkPath, "package: versionName");
    }

    /// <summary>The icon's entry in the APK (e.g. res/mipmap-hdpi/ic_launcher.png).</summary>
    public static string getIconPath(string apkPath)
    {
        return Aapt.getProp(apkPath, "application: icon");
    }

    /// <summary>Extracts the icon entry of the APK to outPng; throws when there is none.</summary>
    public static void getIconByPath(string apkPath, string iconPath, string outPng)
    {
        using (ZipArchive zip = ZipFile.OpenRead(apkPath))
        {
            ZipArchiveEntry entry = zip.GetEntry(iconPath);
            if (entry == null)
            {
                throw new FileNotFoundException("icon not in apk", iconPath);
            }
            entry.ExtractToFile(outPng, true);
        }
    }
}
