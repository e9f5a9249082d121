using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// THE ini access of the program: "key=value" lines (UTF-8). Section lines and comments are kept
/// but not read. INIHelper, IniUtil, Common.ReadValueFromIni/WriteValueToIni and
/// CommonMethod.INIIO_Set hand on to it.
/// </summary>
public static class IniFile
{
    public static string GetIniString(string iniFile, string key, string def)
    {
        if (!File.Exists(iniFile))
        {
            return def;
        }
        foreach (string line in File.ReadAllLines(iniFile, Encoding.UTF8))
        {
            int eq = line.IndexOf('=');
            if (eq > 0 && line.Substring(0, eq).Trim() == key)
            {
                return line.Substring(eq + 1).Trim();
            }
        }
        return def;
    }

    /// <summary>Sets the key (replacing its line or adding one), creating the file and its folder.</summary>
    public static void WriteIniString(string iniFile, string key, string value)
    {
        List<string> lines = File.Exists(iniFile) ? new List<string>(File.ReadAllLines(iniFile, Encoding.UTF8)) : new List<string>();
        int i = lines.FindIndex(l => l.IndexOf('=') > 0 && l.Substring(0, l.IndexOf('=')).Trim() == key);
        string line = key + "=" + (value ?? "").Replace("\r", "").Replace("\n", "");
        if (i < 0)
        {
            lines.Add(line);
        }
        else
        {
            lines[i] = line;
        }
        string dir = Path.GetDirectoryName(Path.GetFullPath(iniFile));
        Directory.CreateDirectory(dir);
        File.WriteAllLines(iniFile, lines.ToArray(), new UTF8Encoding(false));
    }
}

public static class INIHelper
{
    public static string GetValue(string iniPath, string key)
    {
        return IniFile.GetIniString(iniPath, key, "");
    }

    public static void SetValue(string iniPath, string key, string value)
    {
        IniFile.WriteIniString(iniPath, key, value);
    }
}

public static class IniUtil
{
    public static string Read(string iniFile, string key, string def)
    {
        return IniFile.GetIniString(iniFile, key, def);
    }

    public static void Write(string iniFile, string key, string value)
    {
        IniFile.WriteIniString(iniFile, key, value);
    }
}
