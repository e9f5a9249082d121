// PENDING: throwaway declarations of what the "common" area (issue 3) writes; deleted when it lands.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

public partial class Common
{
    public static string GetConfig(string key, string def) { throw new NotImplementedException(); }
    public static void SetConfig(string key, string value) { throw new NotImplementedException(); }
    public class UserInfo
    {
        public string NickName { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public DateTime ExpireTime { get; set; }
        public int MemberType { get; set; }
    }
    public struct AppName
    {
        public string languageCode;
        public string languageValue;
        public string keyName;
        public string appName;
    }
    public static bool hasTriedPackage;
    public static void ReadPackageError(string message, string projectDir, Action<string> log, Func<bool> repackage) { throw new NotImplementedException(); }
    public static string GetConfigPath(string relative) { throw new NotImplementedException(); }
    public static void fixXML(string prjDir, SynchronizationContext _syncContext, SendOrPostCallback UpdatePackageStatus) { throw new NotImplementedException(); }
    public static bool isNumeric(string s) { throw new NotImplementedException(); }
    public static string trimLast(string s) { throw new NotImplementedException(); }
    public static bool strIsInTextFile(string text, string key) { throw new NotImplementedException(); }
    public static string ReadValueFromIni(string iniFile, string key, string def) { throw new NotImplementedException(); }
    public static void WriteValueToIni(string iniFile, string key, string value) { throw new NotImplementedException(); }
    public static string getResSearchKey(string type, string tagName) { throw new NotImplementedException(); }
}
public static partial class FileHelper
{
    public static bool ExistFile(string path) { throw new NotImplementedException(); }
    public static string getFileContent(string path) { throw new NotImplementedException(); }
    public static void WriteFile(string path, string content) { throw new NotImplementedException(); }
    public static DirectoryInfo GetDirectoryInfo(string path) { throw new NotImplementedException(); }
}
public static class IniFile
{
    public static string GetIniString(string iniFile, string key, string def) { throw new NotImplementedException(); }
}
public static class IniUtil
{
    public static string Read(string iniFile, string key, string def) { throw new NotImplementedException(); }
    public static void Write(string iniFile, string key, string value) { throw new NotImplementedException(); }
}
public static class SelectApkPanel
{
    public static string apkSourcePath;
    public static string packageName;
    public static string OrgPackageName;
    public static string iniFile;
    public static string apkCompileApkPath;
    public static bool isPackaged;
}
public static class StringHelper
{
    public static string getValue(string content, string begin, string end) { throw new NotImplementedException(); }
    public static bool isNumeric(string s) { throw new NotImplementedException(); }
    public static bool notEmpty(string s, string def) { throw new NotImplementedException(); }
    public static bool CompareString(string a, string b) { throw new NotImplementedException(); }
    public static string GetLastPartOfPath(string path) { throw new NotImplementedException(); }
    public static string SubStr(string s, int start, int end) { throw new NotImplementedException(); }
    public static int StrToInt(string s) { throw new NotImplementedException(); }
    public static string ChangeTextLineStr(string text, int offset) { throw new NotImplementedException(); }
}
public static class Aapt
{
    public static string getProp(string apkPath, string prop) { throw new NotImplementedException(); }
}
public static class AdbHelper
{
    public static string Device;
    public static string AdbCmd(string args) { throw new NotImplementedException(); }
    public static string AdbCmd(string args, DataReceivedEventHandler onData) { throw new NotImplementedException(); }
}
public static class CmdHelper
{
    public static string Run(string program, string args, DataReceivedEventHandler onData) { throw new NotImplementedException(); }
    public static string Execute(string adbArgs) { throw new NotImplementedException(); }
    public static void CancelAll() { throw new NotImplementedException(); }
}
public static class ApkContext
{
    public static string getAppName(string apkPath) { throw new NotImplementedException(); }
    public static string getVersionName(string apkPath) { throw new NotImplementedException(); }
}
public class AppInfo
{
    public string AppActualPkgName { get; set; }
    public int Index { get; set; }
    public string InstalledAppFilePath { get; set; }
}
public static class DirHelper
{
    public static void CreateDir(string path) { throw new NotImplementedException(); }
    public static bool IsDirExist(string path) { throw new NotImplementedException(); }
}
