using System.IO;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>Small XML reads and writes on project files.</summary>
public static class XmlHelper
{
    /// <summary>All elements with the tag, or null when the file does not exist.</summary>
    public static XmlNodeList GetNodeList(string xmlPath, string tag)
    {
        XmlDocument doc = Load(xmlPath);
        return doc == null ? null : doc.GetElementsByTagName(tag);
    }

    /// <summary>
    /// Sets android:value of the meta-data entry named name in the manifest; false when there is none.
    /// The value is changed in the manifest's text, so the file keeps apktool's form.
    /// </summary>
    public static bool SetMetaData(string manifestPath, string name, string value)
    {
        if (!File.Exists(manifestPath))
            return false;
        string text = File.ReadAllText(manifestPath);
        Regex attribute = new Regex(@"(?<=\sandroid:value="")[^""]*");
        foreach (Match tag in Regex.Matches(text, @"<meta-data\s[^>]*>"))
        {
            Match tagName = Regex.Match(tag.Value, @"\sandroid:name=""([^""]*)""");
            if (tagName.Success && WebUtility.HtmlDecode(tagName.Groups[1].Value) == name && attribute.IsMatch(tag.Value))
            {
                string newTag = attribute.Replace(tag.Value, m => SecurityElement.Escape(value), 1);
                File.WriteAllText(manifestPath, text.Substring(0, tag.Index) + newTag + text.Substring(tag.Index + tag.Length));
                return true;
            }
        }
        return false;
    }

    private static XmlDocument Load(string xmlPath)
    {
        if (!File.Exists(xmlPath))
            return null;
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.PreserveWhitespace = true;
        doc.Load(xmlPath);
        return doc;
    }
}
