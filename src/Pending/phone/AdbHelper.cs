// Placeholder for the "common" area's AdbHelper (THE adb runner); deleted when that code lands.
using System.Diagnostics;

public static class AdbHelper
{
    public static string Device = "";

    public static string AdbCmd(string args)
    {
        throw new System.NotImplementedException();
    }

    public static string AdbCmd(string args, DataReceivedEventHandler onData)
    {
        throw new System.NotImplementedException();
    }
}
