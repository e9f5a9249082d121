using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ApkHelper;

/// <summary>The editor's part of Common: smali display, text between marks, resource keys, project search.</summary>
public partial class Common
{
    /// <summary>The Java decompiler (a jadx command line), found like the other tools.</summary>
    public static string JavaDecompiler = SettingTool("javaDecompiler", "tools\\jadx\\bin\\jadx.bat");

    /// <summary>
    /// Back from the editor's display to the file's form: inside "..." strings each character past
    /// ASCII becomes \uXXXX again (the editor shows smali and js with those escapes turned into characters).
    /// </summary>
    public static string ToClassDisplay(string s)
    {
        StringBuilder sb = new StringBuilder(s.Length);
        bool inString = false, escaped = false;
        foreach (char c in s)
        {
            if (c == '\n')
            {
                inString = false;
            }
            else if (c == '"' && !escaped)
            {
                inString = !inString;
            }
            sb.Append(inString && c > '~' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
            escaped = inString && c == '\\' && !escaped;
        }
        return sb.ToString();
    }

    /// <summary>The text after the first begin, up to the next end; "" when either is missing (Common.GetBetween).</summary>
    public static string StringsAfter(string s, string begin, string end)
    {
        return GetBetween(s, begin, end);
    }

    /// <summary>The search key of a resource: "[res]id/name" when public.xml gives it an id, else the name.</summary>
    public static string GetResourceMsg(string type, string name)
    {
        return getResSearchKey(type, name);
    }

    public static void editFile(MainWindow owner, string path)
    {
        owner.OpenInEditor(path, "", -1);
    }

    /// <summary>A line of a project file holding a searched word.</summary>
    public class SearchHit
    {
        public string File;
        public int Line;
        public string Word;
        public string Text;
    }

    private static readonly string[] searchedTypes = { ".smali", ".xml", ".js", ".java", ".yml", ".json", ".txt", ".html" };

    /// <summary>
    /// Every line of the project's text files that holds the word. A resource key "[res]id/name"
    /// is looked for as its id (smali) and as a reference "/name" ending the name (xml).
    /// </summary>
    public static List<SearchHit> SearchProject(string projectDir, string word, int max = 2000)
    {
        List<string> words = new List<string> { word };
        if (word.StartsWith("[res]") && word.Contains("/"))
        {
            words = new List<string> { StringsAfter(word, "[res]", "/"), word.Substring(word.IndexOf('/')) };
        }
        List<SearchHit> hits = new List<SearchHit>();
        foreach (string file in Directory.EnumerateFiles(projectDir, "*", SearchOption.AllDirectories)
            .Where(f => searchedTypes.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal))
        {
            int n = 0;
            foreach (string line in File.ReadLines(file))
            {
                n++;
                string found = words.FirstOrDefault(w => w != "" && IsWordAt(line, w, word != w));
                if (found != null)
                {
                    hits.Add(new SearchHit { File = file, Line = n, Word = found, Text = line.Trim() });
                    if (hits.Count >= max)
                    {
                        return hits;
                    }
                }
            }
        }
        return hits;
    }

    /// <summary>Whether the line holds w; a resource part must not run on into more name characters.</summary>
    private static bool IsWordAt(string line, string w, bool wholeName)
    {
        for (int i = line.IndexOf(w, StringComparison.Ordinal); i >= 0; i = line.IndexOf(w, i + 1, StringComparison.Ordinal))
        {
            int after = i + w.Length;
            if (!wholeName || after == line.Length || !(char.IsLetterOrDigit(line[after]) || line[after] == '_'))
            {
                return true;
            }
        }
        return false;
    }
}
