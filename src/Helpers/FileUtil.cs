using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

/// <summary>File helpers of the packaging screen.</summary>
public static class FileUtil
{
    public static string Read(string path)
    {
        return File.ReadAllText(path);
    }

    /// <summary>Writes UTF-8 without a BOM (apktool reads the manifest and apktool.yml).</summary>
    public static void Write(string path, string content)
    {
        Common.writeFileWithXmlNS(path, content);
    }

    /// <summary>Deletes a folder and everything in it, read-only files too.</summary>
    public static void DeleteFolder(string path)
    {
        foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
        {
            File.SetAttributes(file, FileAttributes.Normal);
        }
        Directory.Delete(path, true);
    }

    /// <summary>
    /// The project's name for a template part (template mode renames it): kept in Config.ini, and
    /// made once as random letters, so every build of the project gives the same name.
    /// </summary>
    public static string GetStringAppendPath(string projectDir, string key)
    {
        string ini = projectDir + "Config.ini";
        string value = IniUtil.Read(ini, key, "");
        if (value == "")
        {
            value = RandomHelper.getRandomString(8);
            IniUtil.Write(ini, key, value);
        }
        return value;
    }

    /// <summary>Copies the built APK to where the user chooses; openDir shows the folder afterwards.</summary>
    public static void SaveApk(string apkPath, string okMessage, bool openDir)
    {
        SaveFileDialog dialog = new SaveFileDialog { Filter = "安装包|*.apk", FileName = Path.GetFileName(apkPath.Trim()) };
        if (dialog.ShowDialog() != true)
        {
            return;
        }
        File.Copy(apkPath.Trim(), dialog.FileName, true);
        Common.ShowMsg(okMessage);
        if (openDir)
        {
            Process.Start("explorer.exe", "/select,\"" + dialog.FileName + "\"");
        }
    }
}
