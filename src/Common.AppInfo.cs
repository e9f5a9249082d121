using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using ApkHelper.Control;

/// <summary>
/// The file work of the app-info and merge screens (CommonInfoPanel, MergeProject). No WPF type
/// here: the panel-facing parts are in Common.AppInfo.Panels.cs.
/// </summary>
public partial class Common
{
    private static readonly Regex smaliDirName = new Regex(@"^smali(_classes(\d+))?$");

    /// <summary>The application's android:label in the project's manifest, e.g. "@string/app_name".</summary>
    public static string GetXmlHeader(string projectDir)
    {
        return GetApplicationAttribute(projectDir, "android:label");
    }

    /// <summary>
    /// The app name in each res/values* folder that defines the label's string (the label from
    /// GetXmlHeader, of the project SelectApkPanel.apkSourcePath). A literal label gives one row.
    /// </summary>
    public static List<AppName> LoadCompanyName(string xmlHeader)
    {
        List<AppName> list = new List<AppName>();
        string resDir = Path.Combine(SelectApkPanel.apkSourcePath, "res");
        if (string.IsNullOrEmpty(xmlHeader) || !Directory.Exists(resDir))
            return list;
        if (!xmlHeader.StartsWith("@string/"))
        {
            list.Add(new AppName { languageCode = "", languageValue = (string)getLaunguages()["values"], keyName = "", appName = xmlHeader });
            return list;
        }
        string key = xmlHeader.Substring("@string/".Length);
        foreach (string dir in Directory.GetDirectories(resDir, "values*").OrderBy(d => d, StringComparer.Ordinal))
        {
            string folder = Path.GetFileName(dir);
            XmlNode node = FindString(Path.Combine(dir, "strings.xml"), key, out XmlDocument doc);
            if (node == null)
                continue;
            list.Add(new AppName
            {
                languageCode = folder == "values" ? "" : folder.Substring("values-".Length),
                languageValue = (string)getLaunguages()[folder] ?? folder,
                keyName = key,
                appName = node.InnerText
            });
        }
        return list;
    }

    /// <summary>Writes a new app name into the strings.xml of the row's values folder.</summary>
    public static void SaveAppName(string projectDir, AppName item, string newName)
    {
        string folder = item.languageCode == "" ? "values" : "values-" + item.languageCode;
        string file = Path.Combine(projectDir, "res", folder, "strings.xml");
        XmlNode node = FindString(file, item.keyName, out XmlDocument doc);
        if (node == null)
            return;
        node.InnerText = newName;
        doc.Save(file);
    }

    /// <summary>The application's android:description, resolved from res/values when it is a string reference.</summary>
    public static string GetAppDescription(string projectDir)
    {
        string description = GetApplicationAttribute(projectDir, "android:description");
        if (!description.StartsWith("@string/"))
            return description;
        XmlNode node = FindString(Path.Combine(projectDir, "res", "values", "strings.xml"), description.Substring("@string/".Length), out XmlDocument doc);
        return node == null ? "" : node.InnerText;
    }

    /// <summary>The full class name of the activity (or alias) with the MAIN action and the LAUNCHER category.</summary>
    public static string GetLaunchActivity(string projectDir)
    {
        XmlDocument doc = LoadManifest(projectDir);
        if (doc == null)
            return "";
        string package = doc.DocumentElement.GetAttribute("package");
        foreach (XmlElement activity in doc.SelectNodes("/manifest/application/activity|/manifest/application/activity-alias"))
        {
            foreach (XmlElement filter in activity.SelectNodes("intent-filter"))
            {
                if (filter.SelectSingleNode("action[@*[local-name()='name']='android.intent.action.MAIN']") != null
                    && filter.SelectSingleNode("category[@*[local-name()='name']='android.intent.category.LAUNCHER']") != null)
                {
                    string name = activity.GetAttribute("android:name");
                    return name.StartsWith(".") ? package + name : name;
                }
            }
        }
        return "";
    }

    /// <summary>
    /// Renames the package of the project. keepCode (multi-open copy): the code stays and apktool.yml's
    /// renameManifestPackage makes the build rename the manifest package. Otherwise the manifest, the
    /// smali folders and every reference in smali and res xml are renamed, and renameManifestPackage is reset.
    /// </summary>
    public static void RenamePackage(string projectDir, string oldPackageName, string newPackageName, bool keepCode)
    {
        string yml = Path.Combine(projectDir, "apktool.yml");
        if (File.Exists(yml))
        {
            string content = File.ReadAllText(yml);
            string entry = "renameManifestPackage: " + (keepCode ? newPackageName : "null");
            if (Regex.IsMatch(content, @"renameManifestPackage:.*"))
                content = Regex.Replace(content, @"renameManifestPackage:[^\r\n]*", entry);
            else if (content.Contains("packageInfo:"))
                content = Regex.Replace(content, @"packageInfo:\r?\n", m => m.Value + "  " + entry + "\n");
            else
                content += "packageInfo:\n  " + entry + "\n";
            File.WriteAllText(yml, content);
        }
        if (keepCode)
            return;

        // After a multi-open rename the code still carries the manifest's package, so that is the one renamed.
        XmlDocument manifest = LoadManifest(projectDir);
        if (manifest != null && manifest.DocumentElement.GetAttribute("package") != "")
            oldPackageName = manifest.DocumentElement.GetAttribute("package");
        string oldPath = oldPackageName.Replace('.', '/'), newPath = newPackageName.Replace('.', '/');
        foreach (string smaliDir in Directory.GetDirectories(projectDir, "smali*"))
        {
            string from = Path.Combine(smaliDir, oldPackageName.Replace('.', Path.DirectorySeparatorChar));
            string to = Path.Combine(smaliDir, newPackageName.Replace('.', Path.DirectorySeparatorChar));
            if (!Directory.Exists(from))
                continue;
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = to + file.Substring(from.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Move(file, target);
            }
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories).Reverse().Concat(new[] { from }))
            {
                if (Directory.Exists(dir) && !Directory.EnumerateFileSystemEntries(dir).Any())
                    Directory.Delete(dir);
            }
        }

        List<string> files = new List<string> { Path.Combine(projectDir, "AndroidManifest.xml") };
        foreach (string dir in Directory.GetDirectories(projectDir, "smali*"))
            files.AddRange(Directory.GetFiles(dir, "*.smali", SearchOption.AllDirectories));
        if (Directory.Exists(Path.Combine(projectDir, "res")))
            files.AddRange(Directory.GetFiles(Path.Combine(projectDir, "res"), "*.xml", SearchOption.AllDirectories));
        foreach (string file in files.Where(File.Exists))
        {
            string text = File.ReadAllText(file);
            string renamed = text.Replace("\"" + oldPackageName + "\"", "\"" + newPackageName + "\"")
                .Replace("\"" + oldPackageName + ".", "\"" + newPackageName + ".")
                .Replace("<" + oldPackageName + ".", "<" + newPackageName + ".")
                .Replace("</" + oldPackageName + ".", "</" + newPackageName + ".")
                .Replace("L" + oldPath + "/", "L" + newPath + "/");
            if (renamed != text)
                File.WriteAllText(file, renamed);
        }
    }

    /// <summary>
    /// Writes the PNG over the project's icon (iconPath is Config.ini's Icon, relative to the project)
    /// and over the file of the same name in every drawable*/mipmap* folder. Returns the files written.
    /// </summary>
    public static int ReplaceAppIcon(string projectDir, string iconPath, string pngPath)
    {
        string name = iconPath.Split('\\', '/').Last();
        int count = 0;
        foreach (string dir in Directory.GetDirectories(Path.Combine(projectDir, "res")))
        {
            string folder = Path.GetFileName(dir);
            string target = Path.Combine(dir, name);
            if ((folder.StartsWith("drawable") || folder.StartsWith("mipmap")) && File.Exists(target))
            {
                File.Copy(pngPath, target, true);
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The number of the smali folder a path runs through: smali is 1, smali_classesN is N, none is 0.
    /// </summary>
    public static int GetDirCount(string path)
    {
        foreach (string part in path.Split('\\', '/'))
        {
            Match m = smaliDirName.Match(part);
            if (m.Success)
                return m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 1;
        }
        return 0;
    }

    /// <summary>The project's last smali folder (highest N), so GetDirCount of it is the project's smali folder count.</summary>
    public static string GetStr(string s)
    {
        if (!Directory.Exists(s))
            return s;
        return Directory.GetDirectories(s, "smali*").Where(d => smaliDirName.IsMatch(Path.GetFileName(d)))
            .OrderBy(d => GetDirCount(Path.GetFileName(d))).LastOrDefault() ?? s;
    }

    /// <summary>The part of a smali file's path below its smali folder, e.g. "com\a\B.smali".</summary>
    public static string GetSmaliPathStr(string path)
    {
        string[] parts = path.Split('\\', '/');
        int i = Array.FindIndex(parts, p => smaliDirName.IsMatch(p));
        return i < 0 ? path : string.Join("\\", parts.Skip(i + 1));
    }

    private static XmlDocument LoadManifest(string projectDir)
    {
        string file = Path.Combine(projectDir, "AndroidManifest.xml");
        if (!File.Exists(file))
            return null;
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(file);
        return doc;
    }

    private static string GetApplicationAttribute(string projectDir, string name)
    {
        return CommonMethod.GetXmlElement(Path.Combine(projectDir, "AndroidManifest.xml"), "application", name);
    }

    private static XmlNode FindString(string file, string key, out XmlDocument doc)
    {
        doc = null;
        if (!File.Exists(file))
            return null;
        doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.PreserveWhitespace = true;
        doc.Load(file);
        foreach (XmlElement node in doc.SelectNodes("/resources/string"))
        {
            if (node.GetAttribute("name") == key)
                return node;
        }
        return null;
    }
}
