using System.Text.RegularExpressions;

public static class StringHelper
{
    public static bool CompareString(string a, string b)
    {
        return string.Equals(a, b);
    }

    /// <summary>The last part of a file path (after the last \ or /).</summary>
    public static string GetLastPartOfPath(string path)
    {
        return path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
    }

    /// <summary>The text from start up to (not including) end; "" when end is before start.</summary>
    public static string SubStr(string s, int start, int end)
    {
        return end <= start ? "" : s.Substring(start, end - start);
    }

    /// <summary>The text between begin and end; an empty end reads to the end of the line.</summary>
    public static string getValue(string content, string begin, string end)
    {
        return Common.GetBetween(content, begin, end);
    }

    public static bool isNumeric(string s)
    {
        return Common.isNumeric(s);
    }

    /// <summary>True when s holds a value other than def.</summary>
    public static bool notEmpty(string s, string def)
    {
        return !string.IsNullOrEmpty(s) && s != def;
    }

    /// <summary>The number, or 0 when s is none.</summary>
    public static int StrToInt(string s)
    {
        int n;
        return int.TryParse(s, out n) ? n : 0;
    }

    /// <summary>The text with every line break made CRLF, as the inserted code at offset is.</summary>
    public static string ChangeTextLineStr(string text, int offset)
    {
        return Regex.Replace(text, "\r?\n", "\r\n");
    }
}
