using System.Collections;
using System.IO;
using System.Threading;
using System.Xml;

/// <summary>The XML and file helpers of Common.fixXML (Common.3.cs).</summary>
public static class CommonMethod
{
    public static XmlDocument xinfo()
    {
        return new XmlDocument { XmlResolver = null };
    }

    public static void LoadXmlFormFiles(XmlDocument doc, string file)
    {
        doc.Load(file);
    }

    public static void LoadXmlFormString(XmlDocument doc, string xml)
    {
        doc.LoadXml(xml);
    }

    public static XmlElement xgetroot(XmlDocument doc)
    {
        return doc.DocumentElement;
    }

    public static XmlNodeList xfindchild(XmlElement parent, string xpath)
    {
        return parent.SelectNodes(xpath);
    }

    public static XmlNode xgetparent(XmlNode node)
    {
        return node.ParentNode;
    }

    public static bool IsXmlElement(XmlNode node)
    {
        return node.NodeType == XmlNodeType.Element;
    }

    public static string GetXmlElementNodeType(XmlNode node)
    {
        return node.Name;
    }

    /// <summary>The text of an element or the value of an attribute; null for no node.</summary>
    public static string GetXmlElementAttribute(XmlNode node)
    {
        return node == null ? null : node.InnerText;
    }

    /// <summary>The named attribute of the node, or null.</summary>
    public static XmlAttribute GetXmlElementAttribute(XmlNode node, string name)
    {
        return node.Attributes == null ? null : node.Attributes[name];
    }

    public static void SetXmlElementAttribute(XmlAttribute attr, string value)
    {
        attr.Value = value;
    }

    public static XmlAttribute xgetAttribute(XmlDocument doc, string name)
    {
        return doc.CreateAttribute(name);
    }

    public static void AppendXmlElementAttribute(XmlNode node, XmlAttribute attr)
    {
        node.Attributes.Append(attr);
    }

    public static void xsetvalue(XmlNode node, string value)
    {
        node.InnerText = value;
    }

    public static void xRemove(XmlElement root, XmlNode node)
    {
        root.RemoveChild(node);
    }

    public static void SaveToXmlFile(XmlDocument doc, string file)
    {
        doc.Save(file);
    }

    /// <summary>The value of attr on the first tag element of the XML file, "" when absent.</summary>
    public static string GetXmlElement(string xmlFile, string tag, string attr)
    {
        if (!File.Exists(xmlFile))
        {
            return "";
        }
        XmlDocument doc = xinfo();
        doc.Load(xmlFile);
        XmlElement e = doc.GetElementsByTagName(tag).Item(0) as XmlElement;
        return e == null ? "" : e.GetAttribute(attr);
    }

    /// <summary>The file's text, "" when it is missing.</summary>
    public static string ReadToEnd(string file)
    {
        return Common.ReadFile(file);
    }

    public static void xWriter(string file, string content)
    {
        Common.writeFileWithXmlNS(file, content);
    }

    public static string xReplace(string s, string find, string replace)
    {
        return s.Replace(find, replace);
    }

    public static void RemoveLinesContaining(string file, string text)
    {
        Common.DeleteLinesContaining(file, text);
    }

    public static Hashtable GetHashTable()
    {
        return new Hashtable();
    }

    /// <summary>
    /// For the public entries of the type whose id is in localIds (id -> name read from the R
    /// smali): restored name -> id.
    /// </summary>
    public static Hashtable FindAllClass(string type, XmlNodeList publicNodes, Hashtable localIds)
    {
        Hashtable result = new Hashtable();
        foreach (XmlNode node in publicNodes)
        {
            string id = GetXmlElementAttribute(GetXmlElementAttribute(node, "id"));
            if (GetXmlElementAttribute(GetXmlElementAttribute(node, "type")) == type && id != null
                && localIds.ContainsKey(id) && !result.ContainsKey(localIds[id]))
            {
                result.Add(localIds[id], id);
            }
        }
        return result;
    }

    /// <summary>Hands a status text to the callback, on the context's thread when one is given.</summary>
    public static void sendInfo(SynchronizationContext ctx, SendOrPostCallback cb, string msg)
    {
        if (cb == null)
        {
            return;
        }
        if (ctx != null)
        {
            ctx.Post(cb, msg);
        }
        else
        {
            cb(msg);
        }
    }

    public static void SetFilePropertyToNormal(FileInfo fi)
    {
        fi.Attributes = FileAttributes.Normal;
    }

    /// <summary>Deletes the folder with its content; with onlyContent the folder itself stays.</summary>
    public static void DeleteDir(DirectoryInfo dir, bool onlyContent)
    {
        if (!onlyContent)
        {
            FileUtil.DeleteFolder(dir.FullName);
            return;
        }
        foreach (FileInfo f in dir.GetFiles())
        {
            f.Delete();
        }
        foreach (DirectoryInfo d in dir.GetDirectories())
        {
            d.Delete(true);
        }
    }

    public static bool GetFileExists(string file)
    {
        return File.Exists(file);
    }

    public static long GetFileSize(string file)
    {
        return File.Exists(file) ? new FileInfo(file).Length : 0;
    }

    /// <summary>A data file of the program (config folder), e.g. "\onedot.png".</summary>
    public static string getPath(string relative)
    {
        return Common.GetConfigPath(relative);
    }

    public static void INIIO_Set(string iniFile, string key, string value)
    {
        IniFile.WriteIniString(iniFile, key, value);
    }
}
