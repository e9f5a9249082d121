// Placeholder (packaging): IniUtil is owned by "common"; deleted when theirs lands.
using System;

public static class IniUtil
{
    public static string Read(string iniFile, string key, string def) { throw new NotImplementedException(); }
    public static void Write(string iniFile, string key, string value) { throw new NotImplementedException(); }
}
