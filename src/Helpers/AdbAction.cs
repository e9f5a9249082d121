using System.IO;

/// <summary>The phone actions of the packaging screen, through the adb runner of AdbHelper.</summary>
public class AdbAction
{
    public static AdbAction Instance = new AdbAction();

    public bool HasConnection()
    {
        return Common.IsConnected();
    }

    public static string Execute(string args)
    {
        return AdbHelper.AdbCmd(args);
    }

    /// <summary>True when a phone is connected; else, with showTips, says how to connect one.</summary>
    public static bool CheckAdb(bool showTips)
    {
        if (Instance.HasConnection())
        {
            return true;
        }
        if (showTips)
        {
            MsgPanel.NoAdb();
        }
        return false;
    }

    /// <summary>The "-s device" that picks the current phone, or "" when none is chosen.</summary>
    public string GetDeviceAppendStr()
    {
        return string.IsNullOrEmpty(AdbHelper.Device) ? "" : "-s " + AdbHelper.Device;
    }

    /// <summary>"package/activity" of the app's launcher, from the project's Config.ini or else the APK.</summary>
    public static string GetStartComponent(string apkPath, string projectDir)
    {
        string ini = Path.Combine(projectDir, "Config.ini");
        string package = IniUtil.Read(ini, "PackageName", "");
        string activity = IniUtil.Read(ini, "MainActivity", "");
        if (package == "")
        {
            package = ApkHelper.Domain.FileExecuteHelper.GetApkPackageFromFile(apkPath);
        }
        if (activity == "")
        {
            activity = ApkHelper.Domain.FileExecuteHelper.getMainActivityName(apkPath, projectDir);
        }
        return package + "/" + activity;
    }

    /// <summary>Forwards the debug port to the app that waits for a debugger (started with am start -D).</summary>
    public void StartDebug()
    {
        string pid = Execute("shell pidof " + SelectApkPanel.packageName).Trim();
        Execute("forward tcp:" + Common.Setting("debugPort", "8700") + " jdwp:" + pid);
    }
}
