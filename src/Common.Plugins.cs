/// <summary>The editor's plugins: their folder and the insert point the editor worked out.</summary>
public partial class Common
{
    /// <summary>The folder of the plugin files (setting "pluginDir").</summary>
    public static string pluginDir = SettingDir("pluginDir", "plugins\\");

    /// <summary>The ".locals" count of the method at the insert point.</summary>
    public static int localsCount = 0;

    /// <summary>The register of the invoke line at the insert point (the Activity in onCreate).</summary>
    public static string LocalVarName = "";

    /// <summary>
    /// Marks in the project's Config.ini whether the resources (isCode: the code) added by
    /// plugins have been generated since the last change.
    /// </summary>
    public static void SetResCreated(string projectDir, bool created, bool isCode)
    {
        IniUtil.Write(projectDir + "Config.ini", isCode ? "codeCreated" : "resCreated", created ? "true" : "false");
    }
}
