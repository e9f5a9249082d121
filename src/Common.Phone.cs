using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ApkHelper;
using ApkHelper.Control;
using ApkHelper.View;

/// <summary>The phone over adb: the connection rule and the readers of adb's answers.</summary>
public partial class Common
{
    public static bool isPlaySound;
    public static bool isPopMessage;
    public static bool isNewMessage;

    /// <summary>The notice scrolled under the connection panel; empty shows the built-in one.</summary>
    public static string ScrollInfo = "";

    /// <summary>THE "is a device connected" rule: adb lists a ready device (the chosen one, when one is chosen).</summary>
    public static bool IsConnected()
    {
        string device = AdbHelper.Device;
        return ParseDevices(AdbHelper.AdbCmd("devices")).Exists(d => string.IsNullOrEmpty(device) || d.Ip == device);
    }

    /// <summary>
    /// Reads `adb devices` ("serial&lt;TAB&gt;state" under "List of devices attached") into the ready
    /// devices; offline/unauthorized ones and adb's own notices are left out. A host:port serial is Wi-Fi.
    /// </summary>
    public static List<ConnectionInfo> ParseDevices(string output)
    {
        List<ConnectionInfo> devices = new List<ConnectionInfo>();
        foreach (string line in output.Split('\n'))
        {
            string[] parts = line.Trim().Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || parts[1] != "device") continue;
            devices.Add(new ConnectionInfo
            {
                Ip = parts[0],
                Display = parts[0],
                DeviceType = !parts[0].Contains(":")
            });
        }
        return devices;
    }

    /// <summary>
    /// Reads `adb shell ls -p folder` (one name a line, a folder ends with "/") into file entries;
    /// the shell's error lines ("ls: ...: Permission denied") are left out.
    /// </summary>
    public static List<AppInfo2> ParseDirListing(string output)
    {
        List<AppInfo2> entries = new List<AppInfo2>();
        foreach (string raw in output.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            if (line.Trim() == "" || line.StartsWith("ls:") || line.StartsWith("/system/bin/sh:")) continue;
            bool isDir = line.EndsWith("/");
            entries.Add(new AppInfo2 { Name = isDir ? line.TrimEnd('/') : line, IsFile = !isDir });
        }
        return entries;
    }

    /// <summary>An installed app from one name of `pm list packages -3` ("package:" already taken off).</summary>
    public static AppInfo GetAppInfoAtAppPkgsStr(string pkg)
    {
        AppInfo app = new AppInfo();
        app.AppActualPkgName = pkg.Trim();
        return app;
    }

    /// <summary>The package name, used as the name of the app's pulled APK.</summary>
    public static string GetAppPkgName(AppInfo app)
    {
        return app.AppActualPkgName;
    }

    /// <summary>The app as the argument of an adb command (its package name).</summary>
    public static string Param(AppInfo app)
    {
        return app.AppActualPkgName;
    }

    /// <summary>Escapes the double quotes of a text that goes inside a command line (each " becomes \").</summary>
    public static string AddDoubleQuotes(string s)
    {
        return s.Replace("\"", "\\\"");
    }

    public static string GetMenuItemTag(MenuItem item)
    {
        return item.Tag as string ?? "";
    }
}
