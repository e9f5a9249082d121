// Placeholders for Common members owned by other areas (common, packaging, account, editor).
// The integrator deletes this file when the owners' code lands.
using ApkHelper;

public partial class Common
{
    // owner: common (exists in Common.5.cs:574)
    public struct AppName
    {
        public string languageCode;
        public string languageValue;
        public string keyName;
        public string appName;
    }

    // owner: packaging
    public static bool isDirty;


    // owner: editor
    public static void editFile(MainWindow owner, string path) { throw new System.NotImplementedException(); }

    // owner: common
    public static void WriteValueToIni(string iniFile, string key, string value) { throw new System.NotImplementedException(); }
}
