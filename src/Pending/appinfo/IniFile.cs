// Placeholder for IniFile (owned by the common area); deleted by the integrator.
public static class IniFile
{
    public static string GetIniString(string iniFile, string key, string def) { throw new System.NotImplementedException(); }
}
