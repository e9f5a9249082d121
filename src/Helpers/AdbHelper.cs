using System.Diagnostics;

/// <summary>THE adb runner: the adb of the settings, against the current device.</summary>
public static class AdbHelper
{
    /// <summary>The serial of the chosen device ("" for adb's default).</summary>
    public static string Device = "";

    public static string AdbCmd(string args)
    {
        return AdbCmd(args, null);
    }

    /// <summary>Runs adb [-s Device] args; returns stdout+stderr, each line also to onData.</summary>
    public static string AdbCmd(string args, DataReceivedEventHandler onData)
    {
        string device = string.IsNullOrEmpty(Device) ? "" : "-s " + Device + " ";
        return CmdHelper.Run(Common.Adb, device + args, onData);
    }
}
