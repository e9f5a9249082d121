/*
 * Repairs an Android resource project on disk by walking the htError table and applying one kind
 * of edit per entry. Each entry's key carries a path or resource detail and its value names the
 * error kind. Depending on the kind, the method writes placeholder resource files, appends
 * definitions to values XML files and public.xml, deletes or rewrites lines, renames files or
 * moves a resource folder. Each branch parses its own key format, mostly path|line or type/name.
 * When the loop completes, htError is emptied and then onFinished is called. Several branches
 * return early when a file is absent, which ends the whole pass without clearing the table or
 * calling onFinished.
 */
using ApkHelper;
using ApkHelper.Control;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml;

public partial class Common
{
    /// <summary>
    /// Most branches join projectDir to res\... by plain concatenation, so it must end with a path
    /// separator. Some keys are full paths used as given, and others go through Path.Combine. The
    /// bool that onFinished returns is ignored. An exception from a file or XML call outside the
    /// StringNotAllowed try block leaves the method, so htError is not cleared and onFinished is
    /// not called.
    /// </summary>
    private static void RepairResourceErrors(string projectDir, Func<bool> onFinished)
    {
        // Entries come in whatever order the table's enumerator yields, so no branch can rely on
        // another entry having been handled first.
        IDictionaryEnumerator enumerator = htError.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
                string key = dictionaryEntry.Key.ToString();
                // Error kinds are matched below with exact, case-sensitive string comparisons, so
                // each must be spelled exactly as the code that fills htError spells it.
                string errorType = dictionaryEntry.Value.ToString();
                if (errorType == "DecodeFileError")
                {
                    // Here the key is a path relative to the res folder. PNG files are handed to
                    // WriteBlankPng. An XML file whose full path contains layout anywhere is
                    // overwritten with an empty vertical LinearLayout, and any other XML file gets
                    // only an XML declaration. Files with other extensions are left untouched.
                    key = string.Concat(projectDir, "res\\", key);
                    if (key.EndsWith(".png"))
                    {
                        WriteBlankPng(key);
                    }
                    else if (key.EndsWith(".xml"))
                    {
                        if (key.Contains("layout"))
                        {
                            File.WriteAllText(key, "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + "<LinearLayout android:orientation=\"vertical\" android:layout_width=\"fill_parent\" android:layout_height=\"fill_parent\"" + Environment.NewLine + "  xmlns:android=\"http://schemas.android.com/apk/res/android\">" + Environment.NewLine + "</LinearLayout>");
                        }
                        else
                        {
                            File.WriteAllText(key, "<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                        }
                    }
                }
                else if (errorType == "LayoutNoResource")
                {
                    // The key is a bare layout name, so main becomes
                    // <projectDir>res\layout\main.xml. An existing file of that name is
                    // overwritten with the same empty LinearLayout.
                    key = string.Concat(projectDir, "res\\layout\\", key, ".xml");
                    File.WriteAllText(key, "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + "<LinearLayout android:orientation=\"vertical\" android:layout_width=\"fill_parent\" android:layout_height=\"fill_parent\"" + Environment.NewLine + "  xmlns:android=\"http://schemas.android.com/apk/res/android\">" + Environment.NewLine + "</LinearLayout>");
                }
                else if (errorType == "StyleNoResource")
                {
                    // The key is split three ways. The text between the first two single quotes is
                    // the file to edit. The text between the first and second slash and the text
                    // between the first and second dot are passed to ReplaceInFile as its second
                    // and third arguments.
                    string styleFile = key.Split('\'')[1];
                    string styleXml = key.Split('/')[1];
                    string styleXmlName = key.Split('.')[1];
                    if (!new FileInfo(styleFile).Exists)
                    {
                        // An absent file ends the whole method here, skipping the remaining
                        // entries, the final Clear and onFinished. The other early returns below
                        // behave the same way.
                        return;
                    }
                    ReplaceInFile(styleFile, styleXml, styleXmlName);
                }
                else if (errorType == "ResourceNotFound")
                {
                    // genType is the text between the first two single quotes and genName the text
                    // between the first and second dot. Both markers must occur in the key, or the
                    // indexing throws.
                    string genType = key.Split('\'')[1];
                    string genName = key.Split('.')[1];
                    // Only the id and string kinds get a definition added to a values file, and
                    // every kind then gets a public.xml entry below. The test for an existing name
                    // is a plain substring check on the quoted name across the whole file, so the
                    // name in quotes anywhere counts as defined.
                    if (genType == "id")
                    {
                        string idsPath = string.Concat(projectDir, "res\\values\\ids.xml");
                        string idsXml = File.ReadAllText(idsPath);
                        if (!idsXml.Contains(string.Concat("\"", genName, "\"")))
                        {
                            // The entry is spliced in by text replacement before the closing tag.
                            // A file without </resources> is written back unchanged.
                            idsXml = idsXml.Replace("</resources>", string.Concat("\r\n    <item type=\"id\" name=\"", genName, "\" />\r\n</resources>"));
                            File.WriteAllText(idsPath, idsXml);
                        }
                    }
                    else if (genType == "string")
                    {
                        string stringsPath = string.Concat(projectDir, "res\\values\\strings.xml");
                        string stringsXml = File.ReadAllText(stringsPath);
                        if (!stringsXml.Contains(string.Concat("\"", genName, "\"")))
                        {
                            // The string resource is added with an empty value.
                            stringsXml = stringsXml.Replace("</resources>", string.Concat("\r\n    <string name=\"", genName, "\"></string>\r\n</resources>"));
                            File.WriteAllText(stringsPath, stringsXml);
                        }
                    }
                    // public.xml is parsed as XML only to read the ids. The new line is still
                    // inserted by text replacement.
                    string publicPath = string.Concat(projectDir, "res/values/public.xml");
                    string publicXml = File.ReadAllText(publicPath);
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(publicXml);
                    // SelectNodes("public") returns only the <public> elements that are direct
                    // children of the root.
                    XmlNodeList publicNodes = xmlDocument.DocumentElement.SelectNodes("public");
                    // The highest id of the type, and the highest package and type byte in use.
                    int maxId = 0;
                    int maxType = 0x7f000000;
                    IEnumerator nodeEnumerator = publicNodes.GetEnumerator();
                    try
                    {
                        while (nodeEnumerator.MoveNext())
                        {
                            XmlNode xmlNode = (XmlNode)nodeEnumerator.Current;
                            // Convert.ToInt32 with base 16 accepts the 0x prefix used in
                            // public.xml. An entry lacking an id or type attribute, or with a
                            // non-hex id, throws and ends the method.
                            int id = Convert.ToInt32(xmlNode.Attributes["id"].InnerText, 16);
                            string type = xmlNode.Attributes["type"].InnerText;
                            if (type == genType && id > maxId)
                            {
                                maxId = id;
                            }
                            // Masking with 0x7fff0000 keeps the package and type bytes and drops
                            // the entry part, so 0x7f0b0012 gives 0x7f0b0000. maxType therefore
                            // ends as the highest type block in the file, and it never drops below
                            // 0x7f000000.
                            maxType = Math.Max(maxType, id & 0x7fff0000);
                        }
                    }
                    finally
                    {
                        if (nodeEnumerator is IDisposable)
                        {
                            ((IDisposable)nodeEnumerator).Dispose();
                        }
                    }
                    // New id is the highest id of the same type plus 10, in lowercase hex. For
                    // example, a highest string id of 0x7f0b0012 gives 0x7f0b001c. A type with no
                    // entry yet takes the next free type byte, entry 0000, e.g. 0x7f0c0000.
                    string newId = string.Concat("0x", string.Format("{0:X}", maxId > 0 ? maxId + 10 : maxType + 0x10000).ToLower());
                    publicXml = publicXml.Replace("</resources>", string.Concat(new string[] { "\r\n    <public type=\"", genType, "\" name=\"", genName, "\" id=\"", newId, "\" />\r\n</resources>" }));
                    File.WriteAllText(publicPath, publicXml);
                }
                else if (errorType == "ERROR9Patch")
                {
                    // The key is used as given, without projectDir. The nine-patch marker is
                    // dropped from the name, so a\b.9.png becomes a\b.png. File.Move throws if
                    // that target already exists.
                    if (new FileInfo(key).Exists)
                    {
                        File.Move(key, key.Replace(".9.png", ".png"));
                    }
                }
                else if (errorType == "InvalidString")
                {
                    // The key has the form path|line, with the path used as given and the line
                    // counted from 1. A key ending in |3 drops index 2 and keeps every other line.
                    // The Invalidlayout and ConfictingType branches below do the same.
                    string[] parts = key.Split('|');
                    key = parts[0];
                    int lineNumber = int.Parse(parts[1]);
                    if (!new FileInfo(key).Exists)
                    {
                        return;
                    }
                    // A line number beyond the end of the file removes nothing, but the file is
                    // still rewritten.
                    string[] lines = File.ReadAllText(key).Split('\n');
                    string content = "";
                    StringBuilder stringBuilder = new StringBuilder("");
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (i + 1 != lineNumber)
                        {
                            stringBuilder.AppendLine(lines[i]);
                        }
                    }
                    content = stringBuilder.ToString();
                    File.WriteAllText(key, content);
                }
                else if (errorType == "Invalidlayout")
                {
                    // Same as the InvalidString branch: the line numbered parts[1], counted from
                    // 1, is dropped from the file at parts[0].
                    string[] parts = key.Split('|');
                    key = parts[0];
                    int lineNumber = int.Parse(parts[1]);
                    if (!new FileInfo(key).Exists)
                    {
                        return;
                    }
                    string[] lines = File.ReadAllText(key).Split('\n');
                    string content = "";
                    StringBuilder stringBuilder = new StringBuilder("");
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (i + 1 != lineNumber)
                        {
                            stringBuilder.AppendLine(lines[i]);
                        }
                    }
                    content = stringBuilder.ToString();
                    File.WriteAllText(key, content);
                }
                else if (errorType == "ConfictingType")
                {
                    // Same line removal again: path|line, line counted from 1.
                    string[] parts = key.Split('|');
                    key = parts[0];
                    int lineNumber = int.Parse(parts[1]);
                    if (!new FileInfo(key).Exists)
                    {
                        return;
                    }
                    string[] lines = File.ReadAllText(key).Split('\n');
                    string content = "";
                    StringBuilder stringBuilder = new StringBuilder("");
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (i + 1 != lineNumber)
                        {
                            stringBuilder.AppendLine(lines[i]);
                        }
                    }
                    content = stringBuilder.ToString();
                    File.WriteAllText(key, content);
                }
                else if (errorType == "StringNotAllowed")
                {
                    // The key is path|line as above. The file is first repaired as XML by giving
                    // empty values a default. Only when nothing changed, including when loading
                    // throws, is the reported line deleted instead.
                    string[] parts = key.Split('|');
                    key = parts[0];
                    int lineNumber = int.Parse(parts[1]);
                    if (!new FileInfo(key).Exists)
                    {
                        return;
                    }
                    bool changed = false;
                    try
                    {
                        XmlDocument resourceDocument = new XmlDocument();
                        resourceDocument.Load(key);
                        XmlElement documentElement = resourceDocument.DocumentElement;
                        // A document without a root element ends the whole method, not just this
                        // entry.
                        if (documentElement == null)
                        {
                            return;
                        }
                        // Which element kind gets filled depends only on the file name suffix, so
                        // values\dimens.xml has its empty <dimen> elements set to 0.0sp. The
                        // defaults for the other kinds are #FFFFFF for colors, a dot for strings,
                        // 0 for integers and #FFFFFF for drawables.
                        if (key.EndsWith("dimens.xml"))
                        {
                            XmlNodeList dimenNodes = documentElement.SelectNodes("/resources/dimen");
                            if (dimenNodes != null && dimenNodes.Count > 0)
                            {
                                IEnumerator dimenEnumerator = dimenNodes.GetEnumerator();
                                try
                                {
                                    while (dimenEnumerator.MoveNext())
                                    {
                                        XmlNode dimenNode = (XmlNode)dimenEnumerator.Current;
                                        // An element counts as empty when its InnerText is empty.
                                        // Any element with text, including text inside child
                                        // elements, is left alone.
                                        if ((dimenNode.InnerText ?? "") == "")
                                        {
                                            dimenNode.InnerText = "0.0sp";
                                            changed = true;
                                        }
                                    }
                                }
                                finally
                                {
                                    if (dimenEnumerator is IDisposable)
                                    {
                                        ((IDisposable)dimenEnumerator).Dispose();
                                    }
                                }
                            }
                        }
                        if (key.EndsWith("colors.xml"))
                        {
                            XmlNodeList colorNodes = documentElement.SelectNodes("/resources/color");
                            if (colorNodes != null && colorNodes.Count > 0)
                            {
                                IEnumerator colorEnumerator = colorNodes.GetEnumerator();
                                try
                                {
                                    while (colorEnumerator.MoveNext())
                                    {
                                        XmlNode colorNode = (XmlNode)colorEnumerator.Current;
                                        if ((colorNode.InnerText ?? "") == "")
                                        {
                                            colorNode.InnerText = "#FFFFFF";
                                            changed = true;
                                        }
                                    }
                                }
                                finally
                                {
                                    if (colorEnumerator is IDisposable)
                                    {
                                        ((IDisposable)colorEnumerator).Dispose();
                                    }
                                }
                            }
                        }
                        if (key.EndsWith("strings.xml"))
                        {
                            XmlNodeList stringNodes = documentElement.SelectNodes("/resources/string");
                            if (stringNodes != null && stringNodes.Count > 0)
                            {
                                IEnumerator stringEnumerator = stringNodes.GetEnumerator();
                                try
                                {
                                    while (stringEnumerator.MoveNext())
                                    {
                                        XmlNode stringNode = (XmlNode)stringEnumerator.Current;
                                        if ((stringNode.InnerText ?? "") == "")
                                        {
                                            stringNode.InnerText = ".";
                                            changed = true;
                                        }
                                    }
                                }
                                finally
                                {
                                    if (stringEnumerator is IDisposable)
                                    {
                                        ((IDisposable)stringEnumerator).Dispose();
                                    }
                                }
                            }
                        }
                        if (key.EndsWith("integers.xml"))
                        {
                            XmlNodeList integerNodes = documentElement.SelectNodes("/resources/integer");
                            if (integerNodes != null && integerNodes.Count > 0)
                            {
                                IEnumerator integerEnumerator = integerNodes.GetEnumerator();
                                try
                                {
                                    while (integerEnumerator.MoveNext())
                                    {
                                        XmlNode integerNode = (XmlNode)integerEnumerator.Current;
                                        if ((integerNode.InnerText ?? "") == "")
                                        {
                                            integerNode.InnerText = "0";
                                            changed = true;
                                        }
                                    }
                                }
                                finally
                                {
                                    if (integerEnumerator is IDisposable)
                                    {
                                        ((IDisposable)integerEnumerator).Dispose();
                                    }
                                }
                            }
                        }
                        if (key.EndsWith("drawables.xml"))
                        {
                            XmlNodeList drawableNodes = documentElement.SelectNodes("/resources/drawable");
                            if (drawableNodes != null && drawableNodes.Count > 0)
                            {
                                IEnumerator drawableEnumerator = drawableNodes.GetEnumerator();
                                try
                                {
                                    while (drawableEnumerator.MoveNext())
                                    {
                                        XmlNode drawableNode = (XmlNode)drawableEnumerator.Current;
                                        if ((drawableNode.InnerText ?? "") == "")
                                        {
                                            drawableNode.InnerText = "#FFFFFF";
                                            changed = true;
                                        }
                                    }
                                }
                                finally
                                {
                                    if (drawableEnumerator is IDisposable)
                                    {
                                        ((IDisposable)drawableEnumerator).Dispose();
                                    }
                                }
                            }
                        }
                        // The document is saved only if some value was filled, so an unchanged
                        // file keeps its original formatting.
                        if (changed)
                        {
                            resourceDocument.Save(key);
                        }
                    }
                    catch
                    {
                    }
                    // This is also reached after any load or save failure, because the empty catch
                    // swallows it. A file that is not well-formed XML therefore falls back to
                    // deleting the reported line, counted from 1.
                    if (!changed)
                    {
                        string[] lines = File.ReadAllText(key).Split('\n');
                        string content = "";
                        StringBuilder stringBuilder = new StringBuilder("");
                        for (int i = 0; i < lines.Length; i++)
                        {
                            if (i + 1 != lineNumber)
                            {
                                stringBuilder.AppendLine(lines[i]);
                            }
                        }
                        content = stringBuilder.ToString();
                        File.WriteAllText(key, content);
                    }
                }
                else if (errorType == "IllegalByte")
                {
                    // Tells the user to switch to a Windows account with an English name. The loop
                    // then continues, and the pass still clears and signals at the end.
                    // The WPF calls sit in ShowUnrepairable, so this method also runs without WPF.
                    ShowUnrepairable(string.Concat("安卓修改大师遇到无法修复的错误，原因是您当前登录的Windows账号是中文的，请切换到英文的Windows账号后继续。错误信息：", key));
                }
                else if (errorType == "PublicNotDefine")
                {
                    // The key is type/name, and the name is the text after the first slash. The
                    // branches test substrings in this order and the first match wins, so a key
                    // containing several of these markers is handled by the earliest one.
                    if (key.Contains("string/"))
                    {
                        string stringsPath = string.Concat(projectDir, "res\\values\\strings.xml");
                        string stringsXml = File.ReadAllText(stringsPath);
                        if (!stringsXml.Contains("\"" + key.Split('/')[1] + "\""))
                        {
                            stringsXml = stringsXml.Replace("</resources>", "\r\n    <string name=\"" + key.Split('/')[1] + "\"></string>\r\n</resources>");
                            // Replace can only give an empty string when the file itself was
                            // empty. In that case the file becomes an empty resources document and
                            // the name is not added in this pass. The same check follows in the
                            // other values-file branches.
                            if (stringsXml == "")
                            {
                                stringsXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources></resources>";
                            }
                            File.WriteAllText(stringsPath, stringsXml);
                        }
                    }
                    else if (key.Contains("mipmap/") || key.Contains("drawable/"))
                    {
                        // drawable/icon becomes <projectDir>res\drawable\icon.png, which is handed
                        // to WriteBlankPng. mipmap keys follow the same path rule.
                        key = string.Concat(projectDir, "res\\", key);
                        key = string.Concat(key, ".png");
                        WriteBlankPng(key);
                    }
                    else if (key.Contains("layout/"))
                    {
                        // Layout keys become res\layout\<name>.xml, and any existing file there is
                        // overwritten with an empty LinearLayout.
                        key = string.Concat(projectDir, "res\\", key);
                        key = string.Concat(key, ".xml");
                        File.WriteAllText(key, "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + "<LinearLayout android:orientation=\"vertical\" android:layout_width=\"fill_parent\" android:layout_height=\"fill_parent\"" + Environment.NewLine + "  xmlns:android=\"http://schemas.android.com/apk/res/android\">" + Environment.NewLine + "</LinearLayout>");
                    }
                    else if (key.Contains("array/"))
                    {
                        // Unlike the other values branches, arrays are inserted right after the
                        // opening <resources> tag. The presence test here looks for this exact
                        // self-closing element, not just the quoted name.
                        string arrayEntry = "<array name=\"" + key.Split('/')[1] + "\" />";
                        key = string.Concat(projectDir, "res\\values\\arrays.xml");
                        string arraysXml = File.ReadAllText(key);
                        if (!arraysXml.Contains(arrayEntry))
                        {
                            string newXml = arraysXml.Replace("<resources>", string.Concat("<resources>\r\n    ", arrayEntry));
                            if (newXml == "")
                            {
                                newXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources></resources>";
                            }
                            File.WriteAllText(key, newXml);
                        }
                    }
                    else if (key.Contains("style/"))
                    {
                        // Styles are added with an empty parent attribute. The dimen, integer,
                        // color and bool branches below use the defaults 0.0sp, 0, #ffffffff and
                        // true, and attrs get format reference.
                        string stylesPath = string.Concat(projectDir, "res\\values\\styles.xml");
                        string stylesXml = File.ReadAllText(stylesPath);
                        if (!stylesXml.Contains("\"" + key.Split('/')[1] + "\""))
                        {
                            string newXml = stylesXml.Replace("</resources>", "\r\n    <style name=\"" + key.Split('/')[1] + "\" parent=\"\"></style>\r\n</resources>");
                            if (newXml == "")
                            {
                                newXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources></resources>";
                            }
                            File.WriteAllText(stylesPath, newXml);
                        }
                    }
                    else if (key.Contains("dimen/"))
                    {
                        string dimensPath = string.Concat(projectDir, "res\\values\\dimens.xml");
                        string dimensXml = File.ReadAllText(dimensPath);
                        if (!dimensXml.Contains("\"" + key.Split('/')[1] + "\""))
                        {
                            string newXml = dimensXml.Replace("</resources>", "\r\n    <dimen name=\"" + key.Split('/')[1] + "\">0.0sp</dimen>\r\n</resources>");
                            if (newXml == "")
                            {
                                newXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources></resources>";
                            }
                            File.WriteAllText(dimensPath, newXml);
                        }
                    }
                    else if (key.Contains("integer/"))
                    {
                        string integersPath = string.Concat(projectDir, "res\\values\\integers.xml");
                        string integersXml = File.ReadAllText(integersPath);
                        if (!integersXml.Contains("\"" + key.Split('/')[1] + "\""))
                        {
                            string newXml = integersXml.Replace("</resources>", "\r\n    <integer name=\"" + key.Split('/')[1] + "\">0</integer>\r\n</resources>");
                            if (newXml == "")
                            {
                                newXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources></resources>";
                            }
                            File.WriteAllText(integersPath, newXml);
                        }
                    }
                    else if (key.Contains("attr/"))
                    {
                        string attrsPath = string.Concat(projectDir, "res\\values\\attrs.xml");
                        string attrsXml = File.ReadAllText(attrsPath);
                        if (!attrsXml.Contains("\"" + key.Split('/')[1] + "\""))
                        {
                            string newXml = attrsXml.Replace("</resources>", "\r\n    <attr name=\"" + key.Split('/')[1] + "\" format=\"reference\" />\r\n</resources>");
                            if (newXml == "")
                            {
                                newXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources></resources>";
                            }
                            File.WriteAllText(attrsPath, newXml);
                        }
                    }
                    else if (key.Contains("color/"))
                    {
                        string colorsPath = string.Concat(projectDir, "res\\values\\colors.xml");
                        string colorsXml = File.ReadAllText(colorsPath);
                        if (!colorsXml.Contains("\"" + key.Split('/')[1] + "\""))
                        {
                            string newXml = colorsXml.Replace("</resources>", "\r\n    <color name=\"" + key.Split('/')[1] + "\">#ffffffff</color>\r\n</resources>");
                            if (newXml == "")
                            {
                                newXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources></resources>";
                            }
                            File.WriteAllText(colorsPath, newXml);
                        }
                    }
                    else if (key.Contains("anim/"))
                    {
                        // anim and xml resources are separate files. Their folder is created when
                        // absent, and an existing file is never overwritten. The anim placeholder
                        // is a bare accelerateDecelerateInterpolator element and the xml
                        // placeholder is an empty paths element.
                        string animDir = string.Concat(projectDir, "res\\anim\\");
                        if (!Directory.Exists(animDir))
                        {
                            Directory.CreateDirectory(animDir);
                        }
                        string animPath = animDir + key.Split('/')[1] + ".xml";
                        if (!File.Exists(animPath))
                        {
                            File.WriteAllText(animPath, "<?xml version=\"1.0\" encoding=\"utf-8\"?><accelerateDecelerateInterpolator />");
                        }
                    }
                    else if (key.Contains("xml/"))
                    {
                        string xmlDir = string.Concat(projectDir, "res\\xml\\");
                        if (!Directory.Exists(xmlDir))
                        {
                            Directory.CreateDirectory(xmlDir);
                        }
                        string xmlPath = xmlDir + key.Split('/')[1] + ".xml";
                        if (!File.Exists(xmlPath))
                        {
                            File.WriteAllText(xmlPath, "<?xml version=\"1.0\" encoding=\"utf-8\"?><paths/>");
                        }
                    }
                    else if (key.Contains("bool/"))
                    {
                        string boolsPath = string.Concat(projectDir, "res\\values\\bools.xml");
                        string boolsXml = File.ReadAllText(boolsPath);
                        if (!boolsXml.Contains("\"" + key.Split('/')[1] + "\""))
                        {
                            string newXml = boolsXml.Replace("</resources>", "\r\n    <bool name=\"" + key.Split('/')[1] + "\">true</bool>\r\n</resources>");
                            if (newXml == "")
                            {
                                newXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources></resources>";
                            }
                            File.WriteAllText(boolsPath, newXml);
                        }
                    }
                    else if (key.Contains("id/"))
                    {
                        string idsPath = string.Concat(projectDir, "res\\values\\ids.xml");
                        string idsXml = File.ReadAllText(idsPath);
                        if (!idsXml.Contains("\"" + key.Split('/')[1] + "\""))
                        {
                            // An id is added as an item of type id whose text is false.
                            string newXml = idsXml.Replace("</resources>", "\r\n    <item type=\"id\" name=\"" + key.Split('/')[1] + "\">false</item>\r\n</resources>");
                            if (newXml == "")
                            {
                                newXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources></resources>";
                            }
                            File.WriteAllText(idsPath, newXml);
                        }
                    }
                    else
                    {
                        // Any other type has its public.xml declaration removed instead. For
                        // example, the key plurals/x removes lines containing type="plurals"
                        // name="x".
                        string publicPath = string.Concat(projectDir, "res\\values\\public.xml");
                        DeleteLinesContaining(publicPath, string.Concat(new string[]
                        {
                            "type=\"",
                            key.Split('/')[0],
                            "\" name=\"",
                            key.Split('/')[1],
                            "\""
                        }));
                    }
                }
                else if (errorType == "PngError")
                {
                    // The existing file is deleted before WriteBlankPng writes at the same path.
                    // FileInfo.Delete does nothing when the file is absent.
                    new FileInfo(key).Delete();
                    WriteBlankPng(key);
                }
                else if (errorType == "RenameFileName")
                {
                    // The key is old|new, both relative to projectDir. The file passes through a
                    // .bak name first, so deleting an existing target cannot remove the source
                    // when the two paths name the same file, for example when they differ only in
                    // case on a case-insensitive file system.
                    string renamePath = Path.Combine(projectDir, key.Split('|')[0]);
                    string targetPath = Path.Combine(projectDir, key.Split('|')[1]);
                    string backupPath = string.Concat(renamePath, ".bak");
                    File.Move(renamePath, backupPath);
                    if (new FileInfo(targetPath).Exists)
                    {
                        File.Delete(targetPath);
                    }
                    File.Move(backupPath, targetPath);
                    // The old name's public.xml entry goes with it, so the retry registers the
                    // new name. Type and name are formed as AddResIdXmlAndDotNineNwCorner forms them.
                    FileInfo renamed = new FileInfo(renamePath);
                    // An old path res\drawable-hdpi\icon.9.png gives the type drawable and the
                    // name icon. The folder name is cut at its first dash, and
                    // GetFileNameWithoutExtension leaves icon.9, from which .9 is removed.
                    DeleteLinesContaining(string.Concat(projectDir, "res\\values\\public.xml"), string.Concat("type=\"", renamed.Directory.Name.Split('-')[0], "\" name=\"", Path.GetFileNameWithoutExtension(renamed.Name).Replace(".9", ""), "\""));
                }
                else if (errorType == "OriginallyDefined")
                {
                    // 1000 marks a key that had no #index part. With an index, that line is
                    // dropped, counted from 0 here, unlike the path|line branches. Without an
                    // index, lines with duplicate name attributes are removed.
                    int lineIndex = 1000;
                    string result = "";
                    if (key.Contains("#"))
                    {
                        lineIndex = int.Parse(key.Split('#')[1]);
                        key = key.Split('#')[0];
                    }
                    key = Path.Combine(projectDir, key);
                    if (!new FileInfo(key).Exists)
                    {
                        return;
                    }
                    // A file whose extension does not contain xml, such as a .png, is deleted
                    // outright rather than edited.
                    if (!new FileInfo(key).Extension.Contains("xml"))
                    {
                        new FileInfo(key).Delete();
                    }
                    else
                    {
                        string original = File.ReadAllText(key);
                        if (lineIndex == 1000)
                        {
                            string[] lines = original.Split('\n');
                            StringBuilder stringBuilder = new StringBuilder("");
                            Hashtable seenNames = new Hashtable();
                            for (int i = 0; i < lines.Length; i++)
                            {
                                string line = string.Concat(lines[i], "\r");
                                if (line.Contains("name=\""))
                                {
                                    // The name value is taken with GetBetween. Only the first line
                                    // carrying each name is kept: two lines with name="a" leave
                                    // just the first. Lines without name=" are always kept.
                                    string name = GetBetween(line, "name=\"", "\"");
                                    if (!seenNames.ContainsKey(name))
                                    {
                                        stringBuilder.AppendLine(line);
                                        seenNames.Add(name, name);
                                    }
                                }
                                else
                                {
                                    stringBuilder.AppendLine(line);
                                }
                            }
                            result = (stringBuilder.ToString() == "") ? original : stringBuilder.ToString();
                        }
                        else
                        {
                            string[] lines = original.Split('\n');
                            StringBuilder stringBuilder = new StringBuilder("");
                            for (int i = 0; i < lines.Length; i++)
                            {
                                if (i != lineIndex)
                                {
                                    stringBuilder.AppendLine(lines[i]);
                                }
                            }
                            // The original text is kept only when the file's single line was the
                            // one removed, which leaves the builder empty.
                            result = (stringBuilder.ToString() == "") ? original : stringBuilder.ToString();
                        }
                        File.WriteAllText(key, result);
                    }
                }
                else if (errorType == "ManifestNoResourceFound")
                {
                    // The key is resourceName|manifestPath, with the path used as given.
                    // FixManifestReference receives the path first and the resource name second.
                    string resourceName = key.Split('|')[0];
                    key = key.Split('|')[1];
                    if (!new FileInfo(key).Exists)
                    {
                        return;
                    }
                    FixManifestReference(key, resourceName);
                }
                else if (errorType == "NoResourceFound")
                {
                    if (!new FileInfo(key).Exists)
                    {
                        return;
                    }
                    // Every occurrence in the file is replaced, and the file is rewritten even
                    // when none occurs.
                    string content = File.ReadAllText(key);
                    // Maps the res-auto namespace to the selected package's namespace.
                    content = content.Replace("http://schemas.android.com/apk/res-auto", string.Concat("http://schemas.android.com/apk/res/", SelectApkPanel.packageName));
                    File.WriteAllText(key, content);
                }
                else if (errorType == "IdIsNotPublic")
                {
                    // The key is file|attributeName. Each declared namespace prefix is found with
                    // a regex whose lazy match runs from after xmlns: to the next equals sign, so
                    // xmlns:app="..." yields app.
                    string filePath = key.Split('|')[0];
                    string attributeName = key.Split('|')[1];
                    if (!new FileInfo(filePath).Exists)
                    {
                        return;
                    }
                    string content = File.ReadAllText(filePath);
                    if (content.Contains("xmlns:"))
                    {
                        IEnumerator matchEnumerator = new Regex("(?s)(?<=xmlns:).*?(?==)").Matches(content).GetEnumerator();
                        try
                        {
                            while (matchEnumerator.MoveNext())
                            {
                                Match match = (Match)matchEnumerator.Current;
                                // Prefixed forms are removed before the bare name below. Removing
                                // the bare name first would leave the prefix and its colon behind.
                                content = content.Replace(string.Concat(match.Value, ":", attributeName), "");
                            }
                        }
                        finally
                        {
                            if (matchEnumerator is IDisposable)
                            {
                                ((IDisposable)matchEnumerator).Dispose();
                            }
                        }
                    }
                    content = content.Replace(string.Concat("android:", attributeName), "");
                    content = content.Replace(string.Concat("app:", attributeName), "");
                    // This last replace removes every remaining occurrence of the name text
                    // anywhere in the file, not only in attribute positions.
                    content = content.Replace(attributeName, "");
                    File.WriteAllText(filePath, content);
                }
                else if (errorType == "AndrolibException")
                {
                    // AndrolibException is acted on only when it is the sole entry. Alongside
                    // other errors it is skipped, so the other branches still run for them.
                    if (htError.Count != 1)
                    {
                        continue;
                    }
                    // Here onFinished runs before the table is cleared, the reverse of the normal
                    // end, and the return skips that end.
                    androlibFailed = true;
                    onFinished();
                    htError.Clear();
                    return;
                }
                else if (errorType == "DuplicateAttibute")
                {
                    // The key is path:line where the path includes a drive letter, so
                    // C:\p\a.xml:12 splits into C, \p\a.xml and 12. Keys of any other shape are
                    // ignored.
                    if (key.Split(':').Length == 3)
                    {
                        string filePath = string.Concat(key.Split(':')[0], ":", key.Split(':')[1]);
                        int cursor = int.Parse(key.Split(':')[2]);
                        if (!new FileInfo(filePath).Exists)
                        {
                            return;
                        }
                        // Removing \n and then splitting on \r handles CRLF files. The line number
                        // is counted from 1, so cursor 12 edits index 11. The file is rewritten
                        // with CRLF after every line.
                        string[] lines = File.ReadAllText(filePath).Replace("\n", "").Split('\r');
                        string content = "";
                        for (int i = 0; i < lines.Length; i++)
                        {
                            string line = lines[i];
                            if (i == cursor - 1)
                            {
                                // Spacing before "> and "/> makes the closing bracket a token of
                                // its own. <View a="1" b="2" a="3"/> becomes the tokens <View,
                                // a="1", b="2", a="3" and />. The rebuilt line is <View a="1"
                                // b="2" /> with a trailing space and without its old indentation.
                                line = line.Trim().Replace("\">", "\" >").Replace("\"/>", "\" />");
                                if (line.Contains(" "))
                                {
                                    string[] tokens = line.Split(' ');
                                    string rebuilt = "";
                                    ArrayList seenAttributes = new ArrayList();
                                    for (int j = 0; j < tokens.Length; j++)
                                    {
                                        if (tokens[j].Contains("="))
                                        {
                                            string attribute = tokens[j].Split('=')[0];
                                            if (!seenAttributes.Contains(attribute))
                                            {
                                                rebuilt = string.Concat(rebuilt, tokens[j], " ");
                                                seenAttributes.Add(attribute);
                                            }
                                        }
                                        else
                                        {
                                            rebuilt = string.Concat(rebuilt, tokens[j], " ");
                                        }
                                    }
                                    if (rebuilt != "")
                                    {
                                        line = rebuilt;
                                    }
                                }
                                else
                                {
                                    // A target line with no space at all is replaced by an empty
                                    // line.
                                    line = "";
                                }
                            }
                            content = string.Concat(content, line, "\r\n");
                        }
                        File.WriteAllText(filePath, content);
                    }
                }
                else if (errorType == "InvalidLiteral")
                {
                    if (key.Split('|').Length == 2)
                    {
                        string path = string.Concat(projectDir, key.Split('|')[0]);
                        int cursor2 = int.Parse(key.Split('|')[1]);
                        if (!new FileInfo(path).Exists)
                        {
                            return;
                        }
                        string[] lines = File.ReadAllText(path).Replace("\n", "").Split('\r');
                        string content = "";
                        for (int i = 0; i < lines.Length; i++)
                        {
                            string line = lines[i];
                            if (i >= cursor2 - 3 && i <= cursor2 + 2)
                            {
                                // Lines in this window are trimmed and lose these suffixes.
                                // const/high16 becomes const, and because /high16 is removed
                                // first, const-wide/high16 becomes const-wide.
                                line = line.Trim().Replace("/high16", "").Replace("/wide-high16", "").Replace("/high32", "");
                            }
                            content = string.Concat(content, line, "\r\n");
                        }
                        File.WriteAllText(path, content);
                    }
                }
                else if (errorType == "ParentStyleNotFound")
                {
                    if (key.Split('|').Length == 2)
                    {
                        // The key is stylePath|parentName. Every occurrence of parentName in the
                        // file, not only in parent attributes, becomes Theme.Dialog.
                        string stylePath = key.Split('|')[0];
                        string parentName = key.Split('|')[1];
                        if (!new FileInfo(stylePath).Exists)
                        {
                            return;
                        }
                        string content = File.ReadAllText(stylePath);
                        content = content.Replace(parentName, "Theme.Dialog");
                        File.WriteAllText(stylePath, content);
                    }
                }
                else if (errorType == "NoResourceAttr")
                {
                    // The key is path:...#text with a drive-letter path, so C:\p\a.xml:5#foo gives
                    // the file C:\p\a.xml and the text foo. The part after the second colon is not
                    // used.
                    string[] parts = Regex.Split(key, "#", RegexOptions.None);
                    string[] pathParts = Regex.Split(parts[0], ":", RegexOptions.None);
                    string filePath = string.Concat(pathParts[0], ":", pathParts[1]);
                    string attributeText = parts[1];
                    if (!new FileInfo(filePath).Exists)
                    {
                        return;
                    }
                    // parts is reused here for the file's lines. Every line containing the text
                    // anywhere is dropped, and the rest are written back with CRLF.
                    parts = File.ReadAllText(filePath).Replace("\n", "").Split('\r');
                    string content = "";
                    for (int i = 0; i < parts.Length; i++)
                    {
                        string line = parts[i];
                        if (!line.Contains(attributeText))
                        {
                            content = string.Concat(content, line, "\r\n");
                        }
                    }
                    File.WriteAllText(filePath, content);
                }
                else if (errorType == "ERRORPNG")
                {
                    if (File.Exists(key))
                    {
                        // Every .9 in the path is removed, so icon.9.png becomes icon.png.
                        // File.Move throws if that name already exists.
                        File.Move(key, key.Replace(".9", ""));
                    }
                }
                else if (errorType == "InvalidResourceDirectory")
                {
                    // dirType is the text before the first | and is used as a directory.
                    // folderName is the text between the first and second slash of the whole key,
                    // so res|x/foo gives res and foo.
                    string dirType = key.Split('|')[0];
                    string folderName = key.Split('/')[1];
                    if (Directory.Exists(dirType))
                    {
                        string xmlDir = string.Concat(dirType, "\\xml\\");
                        string sourceDir = string.Concat(dirType, "\\", folderName, "\\");
                        if (!Directory.Exists(xmlDir))
                        {
                            Directory.CreateDirectory(xmlDir);
                        }
                        if (Directory.Exists(sourceDir))
                        {
                            // Files from the folder and all its subfolders are moved flat, by
                            // name, into dirType\xml\. FileInfo.MoveTo throws if a file of that
                            // name is already there.
                            FileInfo[] files = new DirectoryInfo(sourceDir).GetFiles("*.*", SearchOption.AllDirectories);
                            for (int i = 0; i < files.Length; i++)
                            {
                                FileInfo fileInfo = files[i];
                                fileInfo.MoveTo(string.Concat(xmlDir, fileInfo.Name));
                            }
                            Directory.Delete(sourceDir);
                            // Every XML file under projectDir is then searched, and references of
                            // the form @foo/name become @xml/name. Only files that contain such a
                            // reference are rewritten.
                            files = new DirectoryInfo(projectDir).GetFiles("*.xml", SearchOption.AllDirectories);
                            for (int i = 0; i < files.Length; i++)
                            {
                                FileInfo xmlFile = files[i];
                                string content = File.ReadAllText(xmlFile.FullName);
                                bool changed = false;
                                if (content.Contains(string.Concat("@", folderName, "/")))
                                {
                                    content = content.Replace(string.Concat("@", folderName, "/"), "@xml/");
                                    changed = true;
                                }
                                if (changed)
                                {
                                    File.WriteAllText(xmlFile.FullName, content);
                                }
                            }
                            // Finally every public.xml line declaring the old type, such as
                            // type="foo", is removed.
                            DeleteLinesContaining(string.Concat(projectDir, "res\\values\\public.xml"), string.Concat("type=\"", folderName, "\""));
                        }
                    }
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                ((IDisposable)enumerator).Dispose();
            }
        }
        // Clearing runs before onFinished, so the callback starts with an empty table.
        htError.Clear();
        onFinished();
    }
}
