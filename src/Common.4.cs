/*
 * Collects helper routines for an Android APK tool. getAppInfo and getAppInfo1 build an AppInfo
 * for a package from a cached .ini file under appDir. On a cache miss they scrape a store detail
 * page or pull the APK from the device over adb, then write what they find back to the .ini so
 * later calls hit the cache. ExecuteCmd sends a console line to a separate cmd window, to adb or
 * to the shell. GetEncoding reads the byte-order mark so ReadFile can choose a decoder.
 * fixResourceID uses ProcessResourceType to strip listed resource entries from a project's res
 * folder, then rewrites its .java and .xml files in place with text replacements.
 */
using ApkHelper;
using ApkHelper.Control;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

public partial class Common
{
    /// <summary>
    /// Package names are checked against this pattern before they are put into adb command lines.
    /// Only letters, digits, underscores and dots are allowed, so "com.example.app" passes and a
    /// name with spaces or quotes is rejected.
    /// </summary>
    private static readonly Regex PackageNameRegex = new Regex(@"^[A-Za-z0-9_.]+$");

    /// <summary>
    /// Resolves package info in a fixed order: the cached .ini, then the store page, then the APK
    /// on the device. A new AppInfo is always returned, and any field that no source fills keeps
    /// whatever AppInfo sets by default.
    /// </summary>
    public static AppInfo getAppInfo(string packageName)
    {
        AppInfo appInfo = new AppInfo();
        appInfo.setPacketName(packageName);
        // The logo starts out as the bare package name. Only the cache branch replaces it with the
        // local .png path, so callers on the scrape or adb branches get the package name back as
        // the logo.
        appInfo.setLogoUrl(packageName);
        // All three files share the stem appDir\packageName. For example, "com.a.b" gives
        // com.a.b.ini, com.a.b.png and com.a.b.apk in the same folder.
        string iniPath = appDir + "\\" + packageName + ".ini";
        string logoUrl = appDir + "\\" + packageName + ".png";
        string apkPath = appDir + "\\" + packageName + ".apk";
        // An existing .ini is taken as the whole answer and is never refreshed. Data cached by the
        // adb branch, which writes no AppDetail or Size, is therefore returned in that partial
        // form.
        if (FileHelper.FileExists(iniPath))
        {
            string url = INIHelper.GetValue(iniPath, "AppName");
            appInfo.setAppName(url);
            string detail = INIHelper.GetValue(iniPath, "AppDetail");
            appInfo.setAppDetail(detail);
            string version = INIHelper.GetValue(iniPath, "Version");
            appInfo.setVersion(version);
            string size = INIHelper.GetValue(iniPath, "Size");
            appInfo.setSize(size);
            appInfo.setLogoUrl(logoUrl);
        }
        else
        {
            // Carriage returns and line feeds are removed so that the start and end markers passed
            // to find can be matched across what were separate lines of the page.
            string html = HttpHelper.GetResponse("https://android.myapp.com/myapp/detail.htm?apkName=" + packageName).Replace("\r", "").Replace("\n", "");
            // The checks further down treat an empty result as "not found", both for the app name
            // and for this logo address.
            string logoUrl1 = html.find("<meta itemprop=\"image\" content=\"", "\"");
            string appName = html.find("<div class=\"det-name-int\">", "</div>");
            appInfo.setAppName(appName);
            string appDetail = html.find("<div class=\"det-intro-text\" id=\"J_DetAppDataInfo\">", "</div>").RemoveHtml();
            appInfo.setAppDetail(appDetail);
            // This marker contains literal tab characters between the two div tags, so it only
            // matches when the page uses exactly that whitespace.
            string version = html.find("<div class=\"det-othinfo-tit\">版本号：</div>\t\t\t<div class=\"det-othinfo-data\">", "</div>");
            appInfo.setVersion(version);
            string size = html.find("<div class=\"det-size\">", "</div>");
            appInfo.setSize(size);
            // An empty app name means the page gave nothing usable. Only then is the device
            // queried, and only when the package name passes PackageNameRegex, because the name is
            // joined into adb command lines.
            if (appInfo.getAppName() != "")
            {
                // Writing the .ini here makes the next call for this package take the cache
                // branch.
                INIHelper.SetValue(iniPath, "AppName", appInfo.getAppName());
                INIHelper.SetValue(iniPath, "AppDetail", appInfo.getAppDetail());
                INIHelper.SetValue(iniPath, "Version", appInfo.getVersion());
                INIHelper.SetValue(iniPath, "Size", appInfo.getSize());
                // The logo is downloaded to the local .png path only when the page supplied an
                // image address.
                if (logoUrl1 != "")
                {
                    HttpHelper.DownloadFile(logoUrl1, logoUrl);
                }
            }
            else if (PackageNameRegex.IsMatch(packageName ?? ""))
            {
                // pm path prints the APK location prefixed with "package:". Stripping that prefix
                // leaves the device path that the pull command below uses.
                string apks = AdbHelper.AdbCmd("shell pm path " + packageName);
                if (apks.HaveString("package:"))
                {
                    apks = apks.Replace("package:", "");
                    // The local target is wrapped in quotes so a space in appDir does not split
                    // the argument; the device path is passed unquoted.
                    AdbHelper.AdbCmd("pull " + apks + " \"" + apkPath + "\"");
                    appInfo.setAppName(ApkContext.getAppName(apkPath));
                    appInfo.setVersion(ApkContext.getVersionName(apkPath));
                    string iconPath = ApkContext.getIconPath(apkPath);
                    // Only AppName and Version are cached on this branch, so AppDetail and Size
                    // are never written here.
                    INIHelper.SetValue(iniPath, "AppName", appInfo.getAppName());
                    INIHelper.SetValue(iniPath, "Version", appInfo.getVersion());
                    // If icon extraction fails, the error is logged and swallowed. The name and
                    // version are already cached and set, so the call still returns them.
                    try
                    {
                        ApkContext.getIconByPath(apkPath, iconPath, logoUrl);
                    }
                    catch (System.Exception ex)
                    {
                        uiLog.Logger(ex);
                    }
                }
            }
        }
        return appInfo;
    }


    /// <summary>
    /// Uses the same cache lookup as getAppInfo but skips the store page. On a miss it pulls the
    /// APK over adb, reads only the application label through Aapt, and caches only AppName; no
    /// version, size, detail or local logo path is filled in.
    /// </summary>
    public static AppInfo getAppInfo1(string packageName)
    {
        AppInfo appInfo = new AppInfo();
        appInfo.setPacketName(packageName);
        appInfo.setLogoUrl(packageName);
        string iniPath = appDir + "\\" + packageName + ".ini";
        string logoUrl = appDir + "\\" + packageName + ".png";
        string apkPath = appDir + "\\" + packageName + ".apk";
        if (FileHelper.FileExists(iniPath))
        {
            string url = INIHelper.GetValue(iniPath, "AppName");
            appInfo.setAppName(url);
            string detail = INIHelper.GetValue(iniPath, "AppDetail");
            appInfo.setAppDetail(detail);
            string version = INIHelper.GetValue(iniPath, "Version");
            appInfo.setVersion(version);
            string size = INIHelper.GetValue(iniPath, "Size");
            appInfo.setSize(size);
            appInfo.setLogoUrl(logoUrl);
        }
        else if (PackageNameRegex.IsMatch(packageName ?? ""))
        {
            string apks = AdbHelper.AdbCmd("shell pm path " + packageName);
            if (apks.HaveString("package:"))
            {
                apks = apks.Replace("package:", "");
                AdbHelper.AdbCmd("pull " + apks + " \"" + apkPath + "\"");
                appInfo.setAppName(Aapt.getProp(apkPath, "application: label"));
                INIHelper.SetValue(iniPath, "AppName", appInfo.getAppName());
            }
        }
        return appInfo;
    }


    #region 收藏到桌面
    /// <summary>
    /// 收藏到桌面
    /// </summary>
    /// <param name="url"></param>
    /// <param name="filename"></param>
    public static void addFavorites(string url, string filename, string savepath = null)
    {
    }
    #endregion

    #region 执行CMD命令
    /// <summary>
    /// 执行CMD命令
    /// </summary>
    /// <param name="cmd">cmd命令</param>
    /// <param name="lbLogs">返回值</param>
    /// <param name="OnPackApkDataReceived">异步事件</param>
    public static void ExecuteCmd(string cmd, TextBox lbLogs, DataReceivedEventHandler OnPackApkDataReceived)
    {
        // Only commands that start with "adb " after trimming go to adb. Substring(4) removes that
        // prefix, so "adb devices" becomes "devices".
        if (cmd.Trim().StartsWith("adb "))
        {
            // These subcommands run in a new, visible cmd window instead of streaming through the
            // event handler. logcat, for instance, keeps producing output until it is stopped.
            if (cmd.HaveString("bugreport") || cmd.HaveString("logcat") || cmd.HaveString("monitor") || cmd.HaveString("instrument"))
            {
                // The adb path is quoted, and when AdbHelper.Device is set, "-s <device>" is
                // inserted so the command targets that device. For example, "adb logcat" with
                // device "emulator-5554" becomes "\"<Adb>\" -s emulator-5554 logcat".
                cmd = "\"" + Adb + "\" " + (string.IsNullOrEmpty(AdbHelper.Device) ? "" : "-s " + AdbHelper.Device + " ") + cmd.Trim().Substring(4);
                ProcessStartInfo info = new ProcessStartInfo();	//创建CMD进程
                info.FileName = "cmd";			//app为进程的名称
                // /k keeps the console open after the command ends, so its output stays on screen.
                info.Arguments = "/k" + cmd;	//参数 打开CMD进程用/k参数
                info.WindowStyle = ProcessWindowStyle.Maximized;
                Process.Start(info);
            }
            else
            {
                // All other adb subcommands run through AdbHelper, which passes their output to
                // the supplied handler.
                AdbHelper.AdbCmd(cmd.Trim().Substring(4), OnPackApkDataReceived);
            }
        }
        else if (cmd.Trim() == "cls")
        {
            // "cls" is handled locally by clearing the log box and is never sent to a shell.
            lbLogs.Text = "";
        }
        else
        {
            // Any other text goes to CmdHelper exactly as typed, without trimming.
            CmdHelper.ExecuteCmd(cmd, OnPackApkDataReceived);
        }
    }
    #endregion


    #region 重命名文件夹
    /// <summary>
    /// 重命名文件夹
    /// </summary>
    /// <param name="di">原始路径 / C:\1</param>
    /// <param name="newPath">断点路径 \\192.168.31.250\1\</param>
    /// <returns></returns>
    public static bool RenameDir(DirectoryInfo di, string newPath)
    {
        // Debug.Assert only fires in debug builds. In a release build a null newPath goes straight
        // on to MyDirectoryRename.
        Debug.Assert(newPath != null, "newPath != null");
        // Any exception from the rename becomes a false return and the exception is discarded, so
        // callers only learn that the rename failed, not why.
        try
        {
            Common.MyDirectoryRename(di, newPath);
        }
        catch (System.Exception ex)
        {
            return false;
        }
        return true;
    }
    #endregion
    /// <summary>
    /// Escapes regex metacharacters so the input can be used as a literal pattern. Backslashes are
    /// doubled first, then each distinct metacharacter found gets a backslash in front of it. For
    /// example, "a.b*" becomes "a\.b\*".
    /// </summary>
    public static string FilterString(string input)
    {
        // This must run before the loop; otherwise the backslashes the loop adds would be doubled
        // as well.
        input = input.Replace("\\", "\\\\");
        MatchCollection mc = Regex.Matches(input, @"[\*\.\?\+\$\^\[\]\(\)\{\}\|\/]");
        List<string> list = new List<string>();
        foreach (Match item in mc)
        {
            // Replace already escapes every occurrence of a character in one pass. Without this
            // check, a second match of the same character would escape it again, turning "\." into
            // "\\.".
            if (!list.Contains(item.Value))
            {
                input = input.Replace(item.Value, @"\" + item.Value);
                list.Add(item.Value);
            }
        }
        return input;
    }

    #region 打开App
    /// <summary>
    /// 打开App
    /// </summary>
    /// <param name="app"></param>
    public static void openApp(string app)
    {
        // Process.Start with a single string goes through the shell, so the argument can be a
        // file, program or URL. Any failure, such as a missing file, is silently ignored.
        try
        {
            Process.Start(app);
        }
        catch
        {
        }
    }
    #endregion

    /// <summary>
    /// Returns "" when the file does not exist. Otherwise it opens the file once to read the
    /// byte-order mark, falling back to Encoding.Default, and a second time to read the text with
    /// that encoding.
    /// </summary>
    public static string ReadFile(string path)
    {
        string value = "";
        if (File.Exists(path))
        {
            Encoding encode = Common.GetEncoding(path);
            value = readFileForEncode(path, encode);
        }
        return value;
    }

    /// <summary>
    /// Works like the overload above but uses the encoding the caller supplies and skips detection.
    /// </summary>
    public static string ReadFile(string path, Encoding encode)
    {
        string value = "";
        if (File.Exists(path))
        {
            value = readFileForEncode(path, encode);
        }
        return value;
    }



    /// <summary>
    /// 取文件编码
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static Encoding GetEncoding(string fileName)
    {
        // Encoding.Default, the system ANSI code page, is used whenever no byte-order mark is
        // recognised.
        return Common.GetEncoding(fileName, System.Text.Encoding.Default);
    }


    /// <summary>
    /// 取文件编码
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="defaultEncoding"></param>
    /// <returns></returns>
    public static Encoding GetEncoding(FileStream stream, Encoding defaultEncoding)
    {
        // A null stream, or one shorter than two bytes, returns defaultEncoding unchanged.
        Encoding targetEncoding = defaultEncoding;
        if (stream != null && stream.Length >= 2)
        {
            //保存文件流的前4个字节  
            byte byte1 = 0x00;
            // byte3 and byte4 keep 0xff when the stream is too short to supply them, and the tests
            // below see those defaults.
            byte byte2 = 0x00;
            byte byte3 = 0xff;
            byte byte4 = 0xff;
            //保存当前Seek位置  
            long targetPos = stream.Seek(0, SeekOrigin.Current);
            //将seek设置到流起始位置  
            stream.Seek(0, SeekOrigin.Begin);
            //读取流的前两个字节  
            byte1 = (byte)stream.ReadByte();
            // Length is at least 2 and the position was reset to 0, so these two reads always
            // return real bytes. The third and fourth reads are guarded by their own length
            // checks.
            byte2 = (byte)stream.ReadByte();
            if (stream.Length >= 3)
            {
                byte3 = (byte)stream.ReadByte();
            }
            if (stream.Length >= 4)
            {
                byte4 = (byte)stream.ReadByte();
            }
            //根据文件流的前4个字节判断Encoding  
            //Unicode {0xFF, 0xFE};  
            //BE-Unicode {0xFE, 0xFF};  
            //UTF8 = {0xEF, 0xBB, 0xBF};  
            if (byte1 == 0xfe && byte2 == 0xff)
            {//BE-Unicode  
                // FE FF marks UTF-16 big-endian. At most one of the three tests can match, because
                // each needs a different first byte.
                targetEncoding = System.Text.Encoding.BigEndianUnicode;
            }
            // FF FE marks UTF-16 little-endian, but only when the third byte is not FF.
            if (byte1 == 0xff && byte2 == 0xfe && byte3 != 0xff)
            {//Unicode  
                targetEncoding = System.Text.Encoding.Unicode;
            }
            if (byte1 == 0xef && byte2 == 0xbb && byte3 == 0xbf)
            {//UTF8  
                // A UTF8Encoding created without arguments emits no byte-order mark if it is later
                // used for writing.
                targetEncoding = new System.Text.UTF8Encoding();
            }
            //恢复Seek位置         	   
            stream.Seek(targetPos, SeekOrigin.Begin);
        }
        // The position saved on entry has been restored by this point, so the caller's read
        // position is unchanged.
        return targetEncoding;
    }


    /// <summary>
    /// 取文件编码
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="defaultEncoding"></param>
    /// <returns></returns>
    public static Encoding GetEncoding(string fileName, Encoding defaultEncoding)
    {
        // The file is opened read-only and must exist; otherwise FileStream throws and the
        // exception reaches the caller. ReadFile checks File.Exists before getting here.
        FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        Encoding targetEncoding = Common.GetEncoding(fileStream, defaultEncoding);
        fileStream.Close();
        return targetEncoding;
    }

    #region 获取 资源字符对应的 public.xml 元素 name="xx"
    /// <summary>
    /// 获取 资源字符对应的 public.xml 元素 name="xx"
    /// </summary>
    /// <param name="type">android:drawable 的值为 drawable</param>
    /// <param name="tagName"></param>
    /// <returns>返回 public.xml name值 [res]0xxx001</returns>
    public static string getResSearchKey(string type, string tagName)
    {
        // Looks up the id of a resource in the project's res/values/public.xml and returns
        // "[res]<id>/<tagName>", or tagName itself if there is no match. If public.xml cannot be
        // loaded, it returns "". For example, type "drawable-hdpi" and tagName "icon" with a
        // matching entry whose id is X give "[res]X/icon".
        string name = "";
        // apkSourcePath is joined without a separator, so it must already end with one.
        string publicXmlPath = SelectApkPanel.apkSourcePath + "res/values/public.xml";
        XmlDocument xml = new XmlDocument();
        // With XmlResolver set to null, the loader does not fetch external DTDs or entities
        // referenced by the file.
        xml.XmlResolver = null;
        try
        {
            xml.Load(publicXmlPath);
        }
        catch (Exception ex)
        {
            return "";
        }
        // Everything from the first dash onward is dropped, so "drawable-hdpi" and "drawable" both
        // match public entries of type "drawable".
        if (type.HaveString("-"))
        {
            type = type.Split('-')[0];
        }
        foreach (XmlNode item in xml.DocumentElement.GetElementsByTagName("public"))
        {
            string type2 = item.Attributes.GetValue("type").ToStr();
            string name2 = item.Attributes.GetValue("name").ToStr();
            if (type2 == type && name2 == tagName)
            {
                name = item.Attributes.GetValue("id").ToStr();
                // The first matching entry wins; any later duplicates are ignored.
                break;
            }
        }
        if (name != "")
        {
            return "[res]" + name + "/" + tagName;
        }
        return tagName;
    }
    #endregion


    /// <summary>
    /// Starts a program with arguments in its own console window and blocks until it exits. The
    /// path must contain a backslash, because LastIndexOf returns -1 otherwise and Substring then
    /// throws.
    /// </summary>
    public static void openBat(string path, string para)
    {
        Process p = new Process();
        ProcessStartInfo psi = new ProcessStartInfo(path, para);
        psi.CreateNoWindow = false;
        psi.ErrorDialog = true;
        psi.UseShellExecute = false;
        // The working directory is the folder that holds the program, so relative paths used by a
        // batch file resolve next to it.
        psi.WorkingDirectory = path.Substring(0, path.LastIndexOf("\\"));
        p.StartInfo = psi;
        p.Start();
        // WaitForExit blocks the calling thread, so calling this from the UI thread freezes the
        // window until the program ends.
        p.WaitForExit();
    }


    /// <summary>
    /// 获取所有资源文件中资源，看它是否已经在public.xml中，如果存在，则清除
    /// </summary>
    /// <param name="prjDir"></param>
    /// <param name="tagName"></param>
    /// <param name="publicNodes"></param>
    private static void ProcessResourceType(string prjDir, string tagName, XmlNodeList publicNodes)
    {
        // Finds every file named tagName + "s.xml" in all folders under res. For example, "string"
        // finds strings.xml in every values folder, "array" finds arrays.xml and "drawable" finds
        // drawables.xml.
        FileInfo[] s1files = new DirectoryInfo(prjDir + "res\\").GetFiles(tagName + "s.xml", SearchOption.AllDirectories);
        for (int fil = 0; fil < s1files.Length; fil++)
        {
            string file = s1files[fil].getFullPath();
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            FileHelper.OpenXmlFile(xdoc, file);
            XmlElement xe = xdoc.getDocumentElement();
            // The file name uses the short type, but elements are matched by their XML tag:
            // arrays.xml holds string-array elements and drawables.xml holds item elements. The
            // renamed tag persists for every later file in the loop, which is harmless because the
            // file search has already run.
            if (tagName == "array")
            {
                tagName = "string-array";
            }
            if (tagName == "drawable")
            {
                tagName = "item";
            }
            XmlNodeList nodes = xe.GetElementsByTagName(tagName);
            // Matching nodes are collected first and removed after the scan, because removing them
            // from the live XmlNodeList while iterating it would skip nodes.
            ArrayList removedNodes = new ArrayList();
            foreach (XmlNode node in nodes)
            {
                bool isToCopy = false;
                string nameValue = node.Attributes.GetValue("name").ToStr();
                foreach (XmlNode pn in publicNodes)
                {
                    // A node is removed when publicNodes holds an element with the same tag and
                    // name. pn.Name is the element's tag, so entries in the list must use
                    // string-array or item rather than array or drawable.
                    if (pn.Name == tagName && pn.Attributes.GetValue("name").ToStr() == nameValue)
                    {
                        isToCopy = true;
                        break;
                    }
                }
                if (isToCopy && !removedNodes.Contains(node))
                {
                    removedNodes.Add(node);
                }
                // Entries whose name starts with "abc_" are removed whether or not they appear in
                // the list.
                if (nameValue.StartsWith("abc_") && !removedNodes.Contains(node))
                {
                    removedNodes.Add(node);
                }
            }
            foreach (XmlNode item in removedNodes)
            {
                XmlNode parent1 = item.ParentNode;
                parent1.RemoveChild(item);
            }
            // Each file is saved even when nothing was removed from it.
            FileHelper.SaveXmlFile(xdoc, file);
        }
    }


    /// <summary>
    /// 清除geini-frame.xml文件中没有的节点
    /// </summary>
    /// <param name="file"></param>
    /// <param name="root">"array"</param>
    /// <param name="arrFlag"></param>
    public static string clearXmlTag(string file, string root, string[] arrFlag)
    {
        // Removes every direct child of the document root, or of the first element named root,
        // whose android:name or name starts with any prefix in arrFlag, then saves the file and
        // returns its new text. If there are no children to scan, or an error is logged, the text
        // read here is returned unchanged.
        string xmlCode = "";
        xmlCode = FileHelper.ReadFile(file);
        XmlDocument xdoc = new XmlDocument();
        xdoc.XmlResolver = null;
        try
        {
            FileHelper.OpenXmlFile(xdoc, file);
            XmlElement docXE;
            if (root == "")
            {
                docXE = xdoc.getDocumentElement();
            }
            else
            {
                // Only the first element with this tag anywhere under the root is used. When there
                // is none, Item(0) returns null and the file is left untouched.
                docXE = (XmlElement)xdoc.getDocumentElement().GetElementsByTagName(root).Item(0);
            }
            if (docXE != null && docXE.getChilds().Count > 0)
            {
                XmlNodeList nodes = docXE.getChilds();
                ArrayList removedNodes = new ArrayList();
                foreach (XmlNode item in nodes)
                {
                    // Only children that carry an android:name or a name attribute are tested
                    // against the prefixes.
                    if (item.Attributes.GetValue("android:name") != null && item.Attributes.GetValue("android:name").ToStr() != null || item.Attributes.GetValue("name") != null && item.Attributes.GetValue("name").ToStr() != null)
                    {
                        string[] array = arrFlag;
                        foreach (string flag in array)
                        {
                            // A node that matches through both attributes, or through several
                            // prefixes, is still added only once. The Contains checks matter
                            // because RemoveChild throws for a node that is no longer a child.
                            if (item.Attributes.GetValue("android:name") != null && item.Attributes.GetValue("android:name").ToStr().StartsWith(flag) && !removedNodes.Contains(item))
                            {
                                removedNodes.Add(item);
                            }
                            if (item.Attributes.GetValue("name") != null && item.Attributes.GetValue("name").ToStr().StartsWith(flag) && !removedNodes.Contains(item))
                            {
                                removedNodes.Add(item);
                            }
                        }
                    }
                }
                // Removal waits until the scan is finished, because the child list being iterated
                // is live.
                for (int i = 0; i < removedNodes.getSize(); i++)
                {
                    docXE.RemoveChild((XmlNode)removedNodes[i]);
                }
                FileHelper.SaveXmlFile(xdoc, file);
                // The text is read again so the return value reflects the file as SaveXmlFile
                // wrote it.
                xmlCode = FileHelper.ReadFile(file);
            }
        }
        catch (Exception ex)
        {
            uiLog.Logger(ex);
        }
        return xmlCode;
    }

    #region  修复 ResourceID
    /// <summary>
    /// 修复 ResourceID
    /// </summary>
    /// <param name="prjDir"></param>
    /// <param name="orgPublicXml"></param>
    public static void fixResourceID(string prjDir, string orgPublicXml)
    {
        // Runs in this order: load orgPublicXml and return silently if that fails; load values.xml
        // from the current path as the list of entries to strip; run ProcessResourceType for each
        // type; delete res subfolders that hold no files; then rewrite every .xml and .java file
        // under prjDir.
        string orgPublicXmlFile = orgPublicXml;
        XmlDocument origin_dom = new XmlDocument();
        origin_dom.XmlResolver = null;
        try
        {
            FileHelper.OpenXmlFile(origin_dom, orgPublicXmlFile);
        }
        catch (System.Exception ex)
        {
            return;
        }
        XmlNodeList orgPublicNodes = origin_dom.getDocumentElement().GetElementsByTagName("public");
        string geiniPublicXml = GetCurrentPath(@"/values.xml");
        XmlDocument geini_dom = new XmlDocument();
        geini_dom.XmlResolver = null;
        FileHelper.OpenFromXmlFile(geini_dom, geiniPublicXml);
        // All children of the root element, whatever their tag, are the entries
        // ProcessResourceType matches against.
        XmlNodeList publicNodes = geini_dom.getDocumentElement().getChilds();
        ProcessResourceType(prjDir, "style", publicNodes);
        ProcessResourceType(prjDir, "attr", publicNodes);
        ProcessResourceType(prjDir, "bool", publicNodes);
        ProcessResourceType(prjDir, "color", publicNodes);
        ProcessResourceType(prjDir, "dimen", publicNodes);
        ProcessResourceType(prjDir, "integer", publicNodes);
        ProcessResourceType(prjDir, "string", publicNodes);
        ProcessResourceType(prjDir, "array", publicNodes);
        ProcessResourceType(prjDir, "drawable", publicNodes);
        List<DirectoryInfo> remDirs = new List<DirectoryInfo>(); //要删除的目录
        DirectoryInfo[] dirs = (new DirectoryInfo(prjDir + "res\\")).GetDirectories();
        for (int i = 0; i < dirs.Length; i++)
        {
            DirectoryInfo dir = dirs[i];
            // A folder counts as empty only when it has no files directly inside it. The
            // non-recursive Delete() throws if such a folder still has subfolders.
            if (dir.GetFiles().Length == 0)
            {
                remDirs.Add(dir);
            }
        }
        foreach (DirectoryInfo dir in remDirs)
        {
            dir.Delete();
        }
        // The file list is taken once before the loop, so files deleted or renamed during the loop
        // remain in the array as FileInfo objects for paths that have changed.
        FileInfo[] s1files = new DirectoryInfo(prjDir).GetFiles("*.*", SearchOption.AllDirectories);
        for (int fil = 0; fil < s1files.Length; fil++)
        {
            FileInfo file = s1files[fil];
            if (file.Extension == ".xml" || file.Extension == ".java")
            {
                string fileCode = FileHelper.ReadFile(file.getFullPath());
                if (file.Name.EndsWith(".java"))
                {
                    if (fileCode.HaveString("class AnonymousClass"))
                    {
                        string[] codes = fileCode.Split('\n');
                        StringBuilder result = new StringBuilder("");
                        bool check = false;
                        int lineStart = 0;
                        for (int i = 0; i < codes.Length; i++)
                        {
                            string code = codes[i];
                            // The text before "AnonymousClass" is kept. The text after it is cut
                            // at its first semicolon, with every "]" turned into "+1"; the word
                            // itself and everything from that semicolon onward are dropped.
                            if (code.HaveString("ordinal()];") && code.HaveString("AnonymousClass"))
                            {
                                string[] maths = Regex.Split(code, "AnonymousClass", RegexOptions.Multiline);
                                string pre = maths[0];
                                string last = maths[1];
                                code = pre + (last.Split(';')[0].Replace("]", "+1"));
                            }
                            if (code.HaveString("class AnonymousClass"))
                            {
                                check = true;
                            }
                            if (!check && code.HaveString("throw new UnsupportedOperationException"))
                            {
                                lineStart = i + 2;
                            }
                            if (i == lineStart)
                            {
                                check = true;
                            }
                            if (check)
                            {
                                // No newline is added after the last line, so the rebuilt text has
                                // the same number of lines as were split off.
                                result.Append(code).Append(i < codes.Length - 1 ? "\n" : "");
                            }
                        }
                        fileCode = result.ToString();
                    }
                    // The numeric visibility values 0, 4 and 8 become View.VISIBLE, View.INVISIBLE
                    // and View.GONE. Only the exact text with no spaces inside the parentheses is
                    // matched.
                    fileCode = fileCode.Replace("setVisibility(0)", "setVisibility(View.VISIBLE)");
                    fileCode = fileCode.Replace("setVisibility(4)", "setVisibility(View.INVISIBLE)");
                    fileCode = fileCode.Replace("setVisibility(8)", "setVisibility(View.GONE)");
                    // Literal service-name strings are swapped for the matching Context constants,
                    // and only the exact quoted form is matched.
                    fileCode = fileCode.Replace("getSystemService(\"input_method\")", "getSystemService(Context.INPUT_METHOD_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"usb\")", "getSystemService(Context.USB_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"alarm\")", "getSystemService(Context.ALARM_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"window\")", "getSystemService(Context.WINDOW_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"power\")", "getSystemService(Context.POWER_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"audio\")", "getSystemService(Context.AUDIO_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"storage\")", "getSystemService(Context.STORAGE_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"wifi\")", "getSystemService(Context.WIFI_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"notification\")", "getSystemService(Context.NOTIFICATION_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"activity\")", "getSystemService(Context.ACTIVITY_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"window\")", "getSystemService(Context.WINDOW_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"layout_inflater\")", "getSystemService(Context.LAYOUT_INFLATER_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"connectivity\")", "getSystemService(Context.CONNECTIVITY_SERVICE)");
                    fileCode = fileCode.Replace("getSystemService(\"phone\")", "getSystemService(Context.TELEPHONY_SERVICE)");
                    // Before each "throw new UnsupportedOperationException(\"" a Chinese-language
                    // note line is inserted, and the throw itself is turned into a // comment, so
                    // that statement no longer runs. The inserted text uses \r\n line breaks.
                    fileCode = fileCode.Replace("throw new UnsupportedOperationException(\"", "\r\n//本方法所在的代码反编译失败，请在反编译界面按照提示打开Ejb编译器，找到当前对应的类的相应方法，替换到这里，然后进行适当的代码修复工作\r\n\r\n//throw new UnsupportedOperationException(\"");
                    // "$$$" is replaced before "$$" so that three dollar signs collapse to one.
                    // Doing "$$" first would turn "$$$" into "$$".
                    fileCode = fileCode.Replace("$$$", "$");
                    fileCode = fileCode.Replace("$$", "$");
                }
                else if (file.Name.EndsWith(".xml"))
                {
                    // In .xml files, id references on attributes ending in ":id" become id
                    // declarations. For example, android:id="@id/title" becomes
                    // android:id="@+id/title".
                    fileCode = fileCode.Replace(":id=\"@id/", ":id=\"@+id/");
                }
                if (file.Name == "AndroidManifest.xml")
                {
                    fileCode = fileCode.Replace("android:testOnly=\"true\"", "");
                }
                // Every .xml and .java file is written back, even when no replacement changed it.
                FileHelper.WriteFile(file.getFullPath(), fileCode);
                // Files matching these prefixes, containing ViewBinding, or named R.java or
                // BuildConfig.java are deleted after being written.
                if (file.Name.StartsWith("abc_") || file.Name.StartsWith("design_") || file.Name.HaveString("ViewBinding") || file.Name.StartsWith("mtrl_") || file.Name.StartsWith("notification_") || file.Name == "R.java" || file.Name == "BuildConfig.java")
                {
                    file.Delete();
                }
                #region 存在重复类情况处理
                string temp1 = file.Name;
                // Names containing "-", "$" or "__" are renamed with those characters removed. For
                // example, "Foo$Bar.java" becomes "FooBar.java" and "a-b.xml" becomes "ab.xml".
                // Any file already at the target name is deleted first so MoveTo does not collide
                // with it, and move errors are ignored.
                if (temp1.HaveString("-") || temp1.HaveString("$") || temp1.HaveString("__"))
                {
                    string java_class = file.DirectoryName + "\\" + temp1.Replace("-", "").Replace("__", "");
                    if (!temp1.EndsWith(".smali"))
                    {
                        java_class = java_class.Replace("$", "");
                    }
                    if (FileHelper.FileExists(java_class))
                    {
                        FileHelper.Delete(java_class);
                    }
                    try
                    {
                        file.MoveTo(java_class);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                #endregion
            }
            // Files whose name starts with "abc_" are deleted whatever their extension, including
            // files that are not .xml or .java.
            if (file.Name.StartsWith("abc_"))
            {
                file.Delete();
            }
        }
    }
    #endregion


    /// <summary>
    /// Waits for milliSecond milliseconds in a busy loop, calling DoEvents so the window keeps
    /// repainting and handling input meanwhile. The CPU stays busy for the whole wait, and event
    /// handlers can run again while it waits.
    /// </summary>
    public static void Delay(int milliSecond)
    {
        int start = Environment.TickCount;
        while (System.Math.Abs(Environment.TickCount - start) < milliSecond)
        {
            System.Windows.Forms.Application.DoEvents();
        }
    }
}
