using System.IO;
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

    /// <summary>Sets android:value of the meta-data entry named name in the manifest; false when there is none.</summary>
    public static bool SetMetaData(string manifestPath, string name, string value)
    {
        XmlDocument doc = Load(manifestPath);
        if (doc == null)
            return false;
        foreach (XmlElement node in doc.GetElementsByTagName("meta-data"))
        {
            if (node.GetAttribute("android:name") == name && node.HasAttribute("android:value"))
            {
                node.GetAttributeNode("android:value").Value = value;
                doc.Save(manifestPath);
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
