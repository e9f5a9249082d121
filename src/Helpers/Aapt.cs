using System.Text.RegularExpressions;

/// <summary>aapt (setting "aapt"): the badging of an APK.</summary>
public static class Aapt
{
    public static string Badging(string apkPath)
    {
        return CmdHelper.Run(Common.AaptPath, "dump badging \"" + apkPath + "\"", null);
    }

    /// <summary>
    /// One value of the badging: prop is "&lt;line&gt;: &lt;name&gt;", e.g. "application: label"
    /// reads label='...' from the line starting "application:". "" when absent.
    /// </summary>
    public static string getProp(string apkPath, string prop)
    {
        int sp = prop.LastIndexOf(' ');
        string head = prop.Substring(0, sp);
        string name = prop.Substring(sp + 1);
        foreach (string line in Badging(apkPath).Replace("\r", "").Split('\n'))
        {
            if (line.StartsWith(head))
            {
                Match m = Regex.Match(line, "(?:^| )" + name + "='([^']*)'");
                if (m.Success)
                {
                    return m.Groups[1].Value;
                }
            }
        }
        return "";
    }
}
