using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Common: the repair tables, the build-output reader, the program's
/// own settings store and the small file/text helpers Common.2-5 call.
/// </summary>
public partial class Common
{
    /// <summary>Errors read from the build output: key (file, resource...) to error kind.</summary>
    public static Hashtable htError = new Hashtable();

    /// <summary>Set when apktool itself failed (AndrolibException) and a repair cannot help.</summary>
    public static bool androlibFailed = false;

    /// <summary>Navigation ids moved to xml in fixXML: old id to new id.</summary>
    public static Hashtable hsReplacedFiled = new Hashtable();

    public static int rotation = 0;

    /// <summary>True once a build was repaired and run again, so a failing rebuild does not loop.</summary>
    public static bool hasTriedPackage = false;

    /// <summary>The aapt program (setting "aapt").</summary>
    public static string AaptPath = SettingTool("aapt", "tools\\aapt.exe");

    /// <summary>
    /// The build-output reader. Each error line of apktool/aapt is recorded in htError under the
    /// key form RepairResourceErrors reads for its kind. At "CheckError" (the build failed) the
    /// project is repaired and repackage runs once.
    /// </summary>
    public static void ReadPackageError(string message, string projectDir, Action<string> log, Func<bool> repackage)
    {
        if (message == null)
        {
            return;
        }
        foreach (string line in message.Replace("\r", "").Split('\n'))
        {
            if (line.Trim() == "CheckError")
            {
                if (htError.Count == 0 || hasTriedPackage)
                {
                    htError.Clear();
                    log?.Invoke("没有找到可以自动修复的错误，请检查日志...");
                    continue;
                }
                hasTriedPackage = true;
                log?.Invoke("正在自动修复" + htError.Count + "个错误并重新打包...");
                try
                {
                    RepairResourceErrors(projectDir, repackage);
                }
                catch (Exception ex)
                {
                    // A repair that fails leaves no entries behind for the next build.
                    htError.Clear();
                    log?.Invoke("自动修复失败：" + ex.Message);
                }
                continue;
            }
            if (line.Trim() != "")
            {
                log?.Invoke(line);
                ParseErrorLine(line.Trim(), projectDir);
            }
        }
    }

    private static void AddError(string key, string kind)
    {
        if (!htError.ContainsKey(key))
        {
            htError.Add(key, kind);
        }
    }

    /// <summary>One error line to its htError entry; lines that are no known error are skipped.</summary>
    private static void ParseErrorLine(string line, string projectDir)
    {
        // aapt: "<file>:<line>: error: ..." (a "W: " prefix is apktool's).
        Match m = Regex.Match(line, @"^(?:W: |E: )?(.+?\.xml):(\d+): error: (.*)$");
        string file = m.Success ? m.Groups[1].Value : "";
        string no = m.Success ? m.Groups[2].Value : "";
        string text = m.Success ? m.Groups[3].Value : line;
        Match at = Regex.Match(text, @"\(at '([^']*)' with value '([^']*)'\)");
        if (text.Contains("Public symbol") && text.Contains("is not defined"))
        {
            AddError(GetBetween(text, "Public symbol ", " declared"), "PublicNotDefine");
        }
        else if (m.Success && text.Contains("No resource found that matches the given name") && at.Success)
        {
            string value = at.Groups[2].Value;
            if (file.EndsWith("AndroidManifest.xml"))
            {
                AddError(value + "|" + file, "ManifestNoResourceFound");
            }
            else if (value.StartsWith("@layout/"))
            {
                AddError(value.Substring(8), "LayoutNoResource");
            }
            else if (value.StartsWith("@") && value.Contains("/") && !value.Contains(":"))
            {
                AddError(value.Substring(1).Replace("+", ""), "PublicNotDefine");
            }
        }
        else if (m.Success && text.Contains("Error retrieving parent for item"))
        {
            // The style name without its "@style/" or "@android:style/" part.
            string parent = GetBetween(text, "given name '", "'");
            AddError(file + "|" + parent.Substring(parent.IndexOf('/') + 1), "ParentStyleNotFound");
        }
        else if (m.Success && text.Contains("No resource identifier found for attribute"))
        {
            AddError(file + ":" + no + "#:" + GetBetween(text, "attribute '", "'") + "=", "NoResourceAttr");
        }
        else if (m.Success && text.Contains("Resource is not public") && at.Success)
        {
            AddError(file + "|" + at.Groups[1].Value, "IdIsNotPublic");
        }
        else if (m.Success && text.Contains("String types not allowed"))
        {
            AddError(file + "|" + no, "StringNotAllowed");
        }
        else if (m.Success && (text.Contains("substitutions specified") || text.Contains("where item tag is expected") || text.Contains("Apostrophe not preceded")))
        {
            AddError(file + "|" + no, "InvalidString");
        }
        else if (m.Success && text.ToLower().Contains("duplicate attribute"))
        {
            // Before "Error parsing XML": aapt reports it as "Error parsing XML: duplicate attribute".
            AddError(file + ":" + no, "DuplicateAttibute");
        }
        else if (m.Success && text.Contains("Error parsing XML"))
        {
            AddError(file + "|" + no, "Invalidlayout");
        }
        else if (m.Success && text.Contains("conflicting"))
        {
            AddError(file + "|" + no, "ConfictingType");
        }
        else if (m.Success && text.Contains("is already defined"))
        {
            AddError(file, "OriginallyDefined");
        }
        else if ((m = Regex.Match(line, @"resource (\w+)/(\w+) \(aka [^)]*\) not found")).Success)
        {
            AddError("'" + m.Groups[1].Value + "'." + m.Groups[2].Value, "ResourceNotFound");
        }
        else if ((m = Regex.Match(line, @"9-patch image (.+\.9\.png) malformed")).Success)
        {
            AddError(m.Groups[1].Value, "ERROR9Patch");
        }
        else if ((m = Regex.Match(line, @"Failure processing PNG image (.+\.png)")).Success)
        {
            AddError(m.Groups[1].Value, "PngError");
        }
        else if ((m = Regex.Match(line, @"^(?:W: |E: )?(.+[\\/])([^\\/]+): Invalid file name: must contain only")).Success)
        {
            AddError(m.Groups[1].Value + m.Groups[2].Value + "|" + m.Groups[1].Value + m.Groups[2].Value.ToLower(), "RenameFileName");
        }
        else if ((m = Regex.Match(line, @"invalid resource directory name: (.+) (\S+)$")).Success)
        {
            AddError(m.Groups[1].Value + "|/" + m.Groups[2].Value, "InvalidResourceDirectory");
        }
        else if ((m = Regex.Match(line, @"^(?:W: |E: )?(.+\.smali)\[(\d+),\d+\].*[Ll]iteral")).Success)
        {
            AddError(m.Groups[1].Value.Replace(projectDir, "") + "|" + m.Groups[2].Value, "InvalidLiteral");
        }
        else if ((m = Regex.Match(line, @"Could not decode file, replacing by FALSE value: (?:res[\\/])?(.+)$")).Success)
        {
            AddError(m.Groups[1].Value, "DecodeFileError");
        }
        else if (line.Contains("Illegal byte sequence") || line.Contains("MalformedInputException"))
        {
            AddError(line, "IllegalByte");
        }
        else if (line.Contains("brut.androlib.AndrolibException"))
        {
            AddError(line, "AndrolibException");
        }
    }

    /// <summary>Writes a blank 1x1 PNG (the shipped onedot.png) at the path.</summary>
    public static void WriteBlankPng(string pngPath)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(pngPath));
        File.Copy(CommonMethod.getPath("\\onedot.png"), pngPath, true);
    }

    public static void ReplaceInFile(string file, string find, string replace)
    {
        File.WriteAllText(file, File.ReadAllText(file).Replace(find, replace));
    }

    /// <summary>Removes every line of the file that holds the text.</summary>
    public static void DeleteLinesContaining(string file, string text)
    {
        if (!File.Exists(file))
        {
            return;
        }
        string[] lines = File.ReadAllLines(file);
        File.WriteAllLines(file, lines.Where(l => !l.Contains(text)).ToArray());
    }

    /// <summary>The text between the first begin and the next end ("" when either is missing).</summary>
    public static string GetBetween(string s, string begin, string end)
    {
        int start = s.IndexOf(begin, StringComparison.Ordinal);
        if (start < 0)
        {
            return "";
        }
        start += begin.Length;
        // An empty end reads to the end of the line.
        int stop = end == "" ? s.IndexOfAny(new[] { '\r', '\n' }, start) : s.IndexOf(end, start, StringComparison.Ordinal);
        if (end == "" && stop < 0)
        {
            stop = s.Length;
        }
        return stop < 0 ? "" : s.Substring(start, stop - start);
    }

    /// <summary>Drops from the manifest every attribute that points at the missing resource.</summary>
    public static void FixManifestReference(string manifestPath, string resourceName)
    {
        string content = File.ReadAllText(manifestPath);
        content = Regex.Replace(content, "\\s+[\\w:]+=\"" + Regex.Escape(resourceName) + "\"", "");
        File.WriteAllText(manifestPath, content);
    }

    /// <summary>
    /// The suffix a file renamed to "MT_Bin..." had, read from its first bytes (".so", ".png",
    /// ".zip", ".dex"), or "" when unknown.
    /// </summary>
    public static string getOldFileNameFromMTbin(string path)
    {
        byte[] head = new byte[4];
        using (FileStream fs = File.OpenRead(path))
        {
            if (fs.Read(head, 0, 4) < 4)
            {
                return "";
            }
        }
        string magic = Encoding.ASCII.GetString(head);
        if (magic == "\u007fELF") return ".so";
        if (head[0] == 0x89 && magic.Substring(1) == "PNG") return ".png";
        if (magic.StartsWith("PK")) return ".zip";
        if (magic == "dex\n") return ".dex";
        return "";
    }

    /// <summary>Queues find -> replace when the text holds find and it is not queued yet.</summary>
    public static void UpdateDataReplaceId(string allXmlContent, ref Hashtable replaced, string find, string replace)
    {
        if (allXmlContent.Contains(find) && !replaced.ContainsKey(find))
        {
            replaced.Add(find, replace);
        }
    }

    /// <summary>Applies every queued find -> replace to the text.</summary>
    public static string UpdateDataSafe(string s, Hashtable replaced)
    {
        foreach (DictionaryEntry de in replaced)
        {
            s = s.Replace(de.Key.ToString(), de.Value.ToString());
        }
        return s;
    }

    public static string readFileForEncode(string path, Encoding encoding)
    {
        return File.ReadAllText(path, encoding);
    }

    /// <summary>Moves the folder to newPath, also onto another drive or share.</summary>
    public static void MyDirectoryRename(DirectoryInfo di, string newPath)
    {
        CopyDirectory(di, new DirectoryInfo(newPath), true);
        di.Delete(true);
    }

    /// <summary>A path under the program folder.</summary>
    public static string GetCurrentPath(string relative)
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative.TrimStart('\\', '/'));
    }

    /// <summary>A file's text in its own encoding, "" when it is missing.</summary>
    public static string getFileInnerTxt(string path)
    {
        return ReadFile(path);
    }

    /// <summary>Writes the text as UTF-8 without a BOM, as the Android tools read it.</summary>
    public static void writeFileWithXmlNS(string path, string content)
    {
        File.WriteAllText(path, content, new UTF8Encoding(false));
    }

    public static bool isNumeric(string s)
    {
        return !string.IsNullOrEmpty(s) && s.All(char.IsDigit);
    }

    /// <summary>The path without its trailing separator.</summary>
    public static string trimLast(string s)
    {
        return s.EndsWith("\\") || s.EndsWith("/") ? s.Substring(0, s.Length - 1) : s;
    }

    public static bool strIsInTextFile(string text, string key)
    {
        return key != "" && text.Contains(key);
    }

    public static string ReadValueFromIni(string iniFile, string key, string def)
    {
        return IniFile.GetIniString(iniFile, key, def);
    }

    public static void WriteValueToIni(string iniFile, string key, string value)
    {
        IniFile.WriteIniString(iniFile, key, value);
    }

    /// <summary>A path under the program's config folder (setting "configDir").</summary>
    public static string GetConfigPath(string relative)
    {
        return Path.Combine(SettingDir("configDir", "config\\"), relative.TrimStart('\\', '/'));
    }

    /// <summary>The program's own settings store: config.ini in the config folder.</summary>
    public static string GetConfig(string key, string def)
    {
        return IniFile.GetIniString(GetConfigPath("config.ini"), key, def);
    }

    public static void SetConfig(string key, string value)
    {
        IniFile.WriteIniString(GetConfigPath("config.ini"), key, value);
    }
}
