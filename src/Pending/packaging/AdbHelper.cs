// Placeholder (packaging): AdbHelper is owned by "common"; deleted when theirs lands.
using System;

public static class AdbHelper
{
    public static string Device;
    public static string AdbCmd(string args) { throw new NotImplementedException(); }
}
