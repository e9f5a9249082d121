// Placeholder (packaging): members of Common owned by "common" and "account"; deleted when theirs land.
using System;
using System.Threading;

public partial class Common
{
    public static bool hasTriedPackage;
    public static bool CheckLogin(bool showTips = false) { throw new NotImplementedException(); }
    public static bool CheckPermission(bool showTips = false) { throw new NotImplementedException(); }
    public static void ReadPackageError(string message, string projectDir, Action<string> log, Func<bool> repackage) { throw new NotImplementedException(); }
    public static string GetConfig(string key, string def) { throw new NotImplementedException(); }
    public static void SetConfig(string key, string value) { throw new NotImplementedException(); }
    public static string GetConfigPath(string relative) { throw new NotImplementedException(); }
    public static void fixXML(string prjDir, SynchronizationContext _syncContext, SendOrPostCallback UpdatePackageStatus) { throw new NotImplementedException(); }
    public static bool IsConnected() { throw new NotImplementedException(); }
    public static bool isNumeric(string s) { throw new NotImplementedException(); }
    public static string trimLast(string s) { throw new NotImplementedException(); }
    public static bool strIsInTextFile(string text, string key) { throw new NotImplementedException(); }
    public static string ReadValueFromIni(string iniFile, string key, string def) { throw new NotImplementedException(); }
    public static void WriteValueToIni(string iniFile, string key, string value) { throw new NotImplementedException(); }
}
