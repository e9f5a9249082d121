// Placeholders (editor area): helpers owned by common, deleted when their code lands.
using System.Diagnostics;

public static partial class FileHelper
{
    public static void WriteFile(string path, string content) { throw new System.NotImplementedException(); }
}

public static class StringHelper
{
    public static int StrToInt(string s) { throw new System.NotImplementedException(); }

    public static string ChangeTextLineStr(string text, int offset) { throw new System.NotImplementedException(); }
}

public static class SelectApkPanel
{
    public static string apkSourcePath;
    public static string OrgPackageName;
    public static string packageName;
}

public static class CmdHelper
{
    public static string Run(string program, string args, DataReceivedEventHandler onData) { throw new System.NotImplementedException(); }
}

public static class AdbHelper
{
    public static string AdbCmd(string args) { throw new System.NotImplementedException(); }
}
