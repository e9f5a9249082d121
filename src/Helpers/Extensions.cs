using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>The Java-style extension methods the Common files call.</summary>
public static class Extensions
{
    public static bool HaveString(this string s, string sub)
    {
        return s != null && s.Contains(sub);
    }

    /// <summary>The text between begin and the next end, "" when not found.</summary>
    public static string find(this string s, string begin, string end)
    {
        return Common.GetBetween(s, begin, end);
    }

    public static string RemoveHtml(this string s)
    {
        return Regex.Replace(s, "<[^>]*>", "").Trim();
    }

    /// <summary>The attribute's value, null when absent (or no attributes at all).</summary>
    public static string GetValue(this XmlAttributeCollection attrs, string name)
    {
        XmlAttribute a = attrs == null ? null : attrs[name];
        return a == null ? null : a.Value;
    }

    public static string ToStr(this object o)
    {
        return o == null ? "" : o.ToString();
    }

    public static string getFullPath(this FileInfo fi)
    {
        return fi.FullName;
    }

    public static XmlElement getDocumentElement(this XmlDocument doc)
    {
        return doc.DocumentElement;
    }

    public static XmlNodeList getChilds(this XmlElement e)
    {
        return e.ChildNodes;
    }

    public static int getSize(this ArrayList list)
    {
        return list.Count;
    }

    public static void printStackTrace(this Exception ex)
    {
        uiLog.Logger(ex);
    }
}
