// Placeholder: IniUtil is owned by "common"; deleted when its code lands.
public static class IniUtil
{
    public static void Write(string iniFile, string key, string value) { throw new System.NotImplementedException(); }
}
