using System;
using System.Configuration;
using System.IO;

/// <summary>
/// The settings of the program (App.config, appSettings): the account server, the outside tools
/// and the working folders. A relative path is taken under the program folder.
/// </summary>
public partial class Common
{
    public static string Setting(string key, string def)
    {
        string value = ConfigurationManager.AppSettings[key];
        return string.IsNullOrEmpty(value) ? def : value;
    }

    /// <summary>A folder from the settings, made absolute and ending with a separator.</summary>
    private static string SettingDir(string key, string def)
    {
        string dir = Setting(key, def);
        if (!Path.IsPathRooted(dir))
        {
            dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir);
        }
        return dir.EndsWith("\\") || dir.EndsWith("/") ? dir : dir + "\\";
    }

    /// <summary>A program from the settings: an absolute path, or a name looked up on PATH.</summary>
    private static string SettingTool(string key, string def)
    {
        string tool = Setting(key, def);
        return tool.Contains("\\") || tool.Contains("/") ? SettingFile(tool) : tool;
    }

    private static string SettingFile(string path)
    {
        return Path.IsPathRooted(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
    }

    /// <summary>Root of the account server, ending with "/".</summary>
    public static string webRoot = Setting("webRoot", "http://127.0.0.1:8080/");

    /// <summary>Root of the server's login pages (QQ/WeChat).</summary>
    public static string webRoot1 = Setting("webRoot1", Setting("webRoot", "http://127.0.0.1:8080/"));

    /// <summary>The folder of the outside tools: the apktool jars, aapt, zipalign, signing.</summary>
    public static string toolsDir = SettingDir("toolsDir", "tools\\");

    /// <summary>The adb program.</summary>
    public static string Adb = SettingTool("adb", "tools\\adrc\\adb.exe");

    /// <summary>The java program that runs the apktool jars.</summary>
    public static string Java = SettingTool("java", "java");

    /// <summary>Where the APKs of the phone's apps are pulled, with their ini and icon.</summary>
    public static string appDir = SettingDir("appDir", "cache\\apps\\").TrimEnd('\\', '/');

    public static string cacheDir = SettingDir("cacheDir", "cache\\");

    public static string tempDir = SettingDir("tempDir", "temp\\");

    /// <summary>Where built APKs are written.</summary>
    public static string packagedDir = SettingDir("packagedDir", "output\\");

    /// <summary>Where APKs are decompiled into projects.</summary>
    public static string packageProjectDir = SettingDir("projectDir", "projects\\");
}
