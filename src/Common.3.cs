/*
 * Repairs an unpacked Android project folder in place so that its resources and manifest can be
 * rebuilt. fixXML first walks res\ once to correct mislabelled images, restore MT_Bin file
 * extensions and fill empty values entries. It then backfills apktool.yml, lib and assets, and
 * reworks res/values/public.xml. When public.xml has navigation entries, they are moved to the xml
 * type and their references are rewritten. When its text contains a quoted "do" or "if", resources
 * are renamed using names matched from .smali field declarations, and every XML reference is
 * rewritten. Last, it picks an icon for Config.ini, patches zero-length files and strips
 * attributes from AndroidManifest.xml, reporting progress through the caller's
 * SynchronizationContext.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;

public partial class Common {
    /// <summary>
    /// prjDir is joined to relative names by plain concatenation, so it must end with a path
    /// separator: "C:\p" would look for "C:\pres\". Paths mix \ and / separators, which Windows
    /// accepts. Image, XML and public.xml parse failures are caught and ignored or end the method
    /// quietly. File moves, copies and id parsing outside those try blocks can still throw out of
    /// the method.
    /// </summary>
    public static void fixXML(string prjDir, SynchronizationContext _syncContext, SendOrPostCallback UpdatePackageStatus) {
        DirectoryInfo o1 = new DirectoryInfo(prjDir);
        if (!o1.Exists) return; //源码解压文件夹都不存在则未反编译
        // res\ is required as well as the project folder. Without it nothing below runs, including
        // the yml, lib, assets, icon and manifest repairs.
        DirectoryInfo o12 = new DirectoryInfo(prjDir + @"res\");
        if (!o12.Exists) return; //源码解压文件夹都不存在则未反编译
        //lib下所有so文件只读改为普通
        FileInfo[] soFile = new DirectoryInfo(o1.FullName).GetFiles("*.so", SearchOption.AllDirectories);
        for (int i = 0; i < soFile.Length; i++)
            CommonMethod.SetFilePropertyToNormal(soFile[i]);

        // This listing is taken once. It is reused by the rename loops and the icon scan much
        // later, and hasComposeImage decides whether it is refreshed after this loop. Each file
        // goes through up to three independent checks: image format, MT_Bin extension and
        // values-file filling.
        FileInfo[] resFile = o12.GetFiles("*.*", SearchOption.AllDirectories);
        // Config.ini in the project folder receives the chosen icon path near the end of the
        // method.
        String config = prjDir + "Config.ini";
        // Set when an image is renamed, so the resFile listing is known to be out of date once the
        // loop ends.
        bool hasComposeImage = false;
        for (int i = 0; i < resFile.Length; i++) {
            //1. 自动修复图片格式
            var file = resFile[i];
            // Lowercasing lets .PNG and .JPG match the extension test as well.
            var fileName = file.FullName.ToLower();
            if (fileName.EndsWith(".png") || fileName.EndsWith(".jpg")) {
                try {
                    // Image.FromFile keeps the file locked until the image is disposed, so the
                    // format is read and the image is disposed before any MoveTo. A file whose
                    // content is JPEG but whose name ends in .png is renamed to .jpg, and the
                    // reverse. Files that fail to load are left as they are, because the catch
                    // below ignores the error.
                    var img = Image.FromFile(file.FullName);
                    var format = img.RawFormat;
                    img.Dispose();
                    if (format.Equals(ImageFormat.Jpeg) && fileName.EndsWith(".png")) {
                        //".png格式失败.目标文件格式为jpg！";
                        hasComposeImage = true;
                        file.MoveTo(file.FullName.Replace(".png", ".jpg"));
                    }

                    if (format.Equals(ImageFormat.Png) && fileName.EndsWith(".jpg")) {
                        //".jpg格式失败.目标文件格式为png！";
                        hasComposeImage = true;
                        file.MoveTo(file.FullName.Replace(".jpg", ".png"));
                    }
                }
                catch (System.Exception) {
                }
            }


            //2. 自动修复lib.so的后缀.so避免反编译失败
            if (resFile[i].Name.StartsWith("MT_Bin")) {
                // Only files whose name starts with MT_Bin are considered. The returned string is
                // used as an extension: an empty result means there is nothing to restore, and a
                // result equal to the current extension means the name is already right. Example:
                // MT_Bin_a with no extension and a result of ".so" becomes MT_Bin_a.so.
                // MT_Bin_a.tmp with the same result has ".tmp" replaced and also becomes
                // MT_Bin_a.so.
                String oldName = getOldFileNameFromMTbin(resFile[i].FullName);
                if (oldName != "" && resFile[i].Extension != oldName) {
                    String newFilename = "";
                    if (resFile[i].Extension == "")
                        newFilename = resFile[i].FullName + oldName;
                    else
                        newFilename = resFile[i].FullName.Replace(resFile[i].Extension, oldName);
                    file.MoveTo(newFilename);
                }
            }

            //3.删除无用的属性
            if (resFile[i].Name.EndsWith(".xml")) {
                // Only files ending in .xml enter this step. Lines containing APKTOOL_DUMMY are
                // stripped on disk before parsing, so that removal sticks even when the parse
                // below fails.
                bool needWrite = false;
                CommonMethod.RemoveLinesContaining(resFile[i].FullName, "APKTOOL_DUMMY");
                try {
                    string xmlfile = resFile[i].FullName;
                    XmlDocument doc = CommonMethod.xinfo();
                    CommonMethod.LoadXmlFormFiles(doc, xmlfile);
                    // A null root skips to the next file without saving. Any parse or save failure
                    // in this block is caught below, and the file keeps only the marker-line
                    // removal.
                    XmlElement docRoot = CommonMethod.xgetroot(doc);
                    if (docRoot == null)
                        continue;
                    //dimens.xml去实体化
                    if (xmlfile.EndsWith("dimens.xml")) {
                        // Values files are matched by the end of their full path, so dimens.xml in
                        // any values-* folder qualifies. A dimen element whose text comes back
                        // null or empty gets a placeholder so the entry is no longer blank.
                        // needWrite records that at least one entry was filled.
                        XmlNodeList nodes = CommonMethod.xfindchild(docRoot, "/resources/dimen");
                        if (nodes != null && nodes.Count > 0) {
                            foreach (XmlNode node in nodes)
                                if ((CommonMethod.GetXmlElementAttribute(node) ?? "") == "") {
                                    CommonMethod.xsetvalue(node, "0.0sp");
                                    needWrite = true;
                                }
                        }
                    }

                    //colors.xml去实体化
                    if (xmlfile.EndsWith("colors.xml")) {
                        // Same rule for colors.xml, with "#FFFFFF" as the filler for empty color
                        // entries.
                        XmlNodeList nodes = CommonMethod.xfindchild(docRoot, "/resources/color");
                        if (nodes != null && nodes.Count > 0) {
                            foreach (XmlNode node in nodes)
                                if ((CommonMethod.GetXmlElementAttribute(node) ?? "") == "") {
                                    CommonMethod.xsetvalue(node, "#FFFFFF");
                                    needWrite = true;
                                }
                        }
                    }

                    //strings.xml去实体化
                    if (xmlfile.EndsWith("strings.xml")) {
                        // Empty string entries get a single dot as filler.
                        XmlNodeList nodes = CommonMethod.xfindchild(docRoot, "/resources/string");
                        if (nodes != null && nodes.Count > 0) {
                            foreach (XmlNode node in nodes) {
                                if ((CommonMethod.GetXmlElementAttribute(node) ?? "") == "")
                                {
                                    CommonMethod.xsetvalue(node, ".");
                                    needWrite = true;
                                }
                            }
                        }
                    }

                    //integers.xml去实体化
                    if (xmlfile.EndsWith("integers.xml")) {
                        // Empty integer entries become 0.
                        XmlNodeList nodes = CommonMethod.xfindchild(docRoot, "/resources/integer");
                        if (nodes != null && nodes.Count > 0) {
                            foreach (XmlNode node in nodes)
                                if ((CommonMethod.GetXmlElementAttribute(node) ?? "") == "") {
                                    CommonMethod.xsetvalue(node, "0");
                                    needWrite = true;
                                }
                        }
                    }

                    //bools.xml去实体化
                    if (xmlfile.EndsWith("bools.xml")) {
                        // Empty bool entries become true.
                        XmlNodeList nodes = CommonMethod.xfindchild(docRoot, "/resources/bool");
                        if (nodes != null && nodes.Count > 0) {
                            foreach (XmlNode node in nodes)
                                if ((CommonMethod.GetXmlElementAttribute(node) ?? "") == "") {
                                    CommonMethod.xsetvalue(node, "true");
                                    needWrite = true;
                                }
                        }
                    }

                    //drawables.xml去实体化
                    if (xmlfile.EndsWith("drawables.xml")) {
                        // drawables.xml, and mipmaps.xml below, reuse the color filler "#FFFFFF"
                        // for empty entries.
                        XmlNodeList nodes = CommonMethod.xfindchild(docRoot, "/resources/drawable");
                        if (nodes != null && nodes.Count > 0) {
                            foreach (XmlNode node in nodes) {
                                if ((CommonMethod.GetXmlElementAttribute(node) ?? "") == "") {
                                    CommonMethod.xsetvalue(node, "#FFFFFF");
                                    needWrite = true;
                                }
                            }
                        }
                    }

                    //mipmaps.xml去实体化
                    if (xmlfile.EndsWith("mipmaps.xml")) {
                        XmlNodeList nodes = CommonMethod.xfindchild(docRoot, "/resources/mipmap");
                        if (nodes != null && nodes.Count > 0) {
                            foreach (XmlNode node in nodes)
                                if ((CommonMethod.GetXmlElementAttribute(node) ?? "") == "") {
                                    CommonMethod.xsetvalue(node, "#FFFFFF");
                                    needWrite = true;
                                }
                        }
                    }

                    // The file is saved only when at least one entry was filled. A values file
                    // with no empty entries is not rewritten beyond the marker-line removal.
                    if (needWrite)
                        CommonMethod.SaveToXmlFile(doc, xmlfile);
                }
                catch {
                }
            }
        }
        //这一步骤放到最后..让上面的修复图片先执行完成.
        if (hasComposeImage) {
            // Image renames changed names on disk, so the listing is rebuilt before the rename
            // passes and the icon scan read it.
            resFile = o12.GetFiles("*.*", SearchOption.AllDirectories);
        }


        // A missing apktool.yml is replaced by a fixed default metadata text. An existing file is
        // not modified here.
        string ymlfile = prjDir + "apktool.yml";
        if (!File.Exists(ymlfile)) {
            string ymlContent = "!!brut.androlib.meta.MetaInfo\r\napkFileName: app-release.apk\r\ncompressionType: false\r\ndoNotCompress:\r\nisFrameworkApk: false\r\npackageInfo:\r\n  forcedPackageId: '127'\r\n  renameManifestPackage: null\r\nsdkInfo:\r\n  minSdkVersion: '19'\r\n  targetSdkVersion: '23'\r\nsharedLibrary: false\r\nsparseResources: false\r\nunknownFiles:\r\n  publicsuffixes.gz: '0'\r\nusesFramework:\r\n  ids:\r\n  - 1\r\n  tag: null\r\nversion: 2.3.4\r\nversionInfo:\r\n  versionCode: '1'\r\n  versionName: 1.0.0\r\n";
            CommonMethod.xWriter(ymlfile, ymlContent);
        }

        // lib and assets are each extracted from source.apk only when their folder is absent and
        // the archive exists. An existing folder is kept even if it is empty.
        if (!Directory.Exists(prjDir + "lib")) {
            String apkFile = prjDir + "source.apk";
            if (File.Exists(apkFile)) {
                CompressionHelper.ExtractZIP(apkFile, "lib", prjDir, null);
            }
        }

        if (!Directory.Exists(prjDir + "assets")) {
            String apkFile = prjDir + "source.apk";
            if (File.Exists(apkFile)) {
                CompressionHelper.ExtractZIP(apkFile, "assets", prjDir, null);
            }
        }

        // public.xml is read as text first because its raw text is searched for markers below. An
        // empty result ends the method here, so the navigation, rename, icon and manifest steps
        // all depend on public.xml having content.
        String attribute = prjDir + "res/values/public.xml";
        string str = CommonMethod.ReadToEnd(attribute);
        if (str == "")
            return; //res/values/public.xml映射表失败


        XmlDocument publicDocument = CommonMethod.xinfo();
        try {
            // A parse failure also ends the method silently.
            CommonMethod.LoadXmlFormString(publicDocument, str);
        }
        catch (Exception) {
            return;
        }

        XmlElement root = CommonMethod.xgetroot(publicDocument);
        // nl holds the public entries. It feeds both the navigation step and the rename pass, and
        // it is reloaded each time public.xml is rewritten.
        XmlNodeList nl = CommonMethod.xfindchild(root, "public");


        //导航图反编译回来没有对应的type=navigation值.需要添加
        if (str.Contains("type=\"navigation\"")) {
            //收集已添加的资源id
            hsReplacedFiled.Clear();
            // hsReplacedFiled maps each navigation entry's old id string to the xml id assigned to
            // it, and is later used to rewrite .smali files. It is cleared only when this branch
            // runs. firstId starts at 0x7f120000 as a floor and is raised to the highest existing
            // xml-type id.
            string typeValue = "xml";
            int firstId = 0x7f120000;
            foreach (XmlNode nodeItem in nl) {
                // Every entry's id is parsed as hexadecimal whatever its type. An id that is not
                // valid hex makes Convert.ToInt32 throw out of fixXML.
                int curId = Convert.ToInt32(CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeItem, "id")), 16);
                string curType = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeItem, "type"));
                string curName = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeItem, "name"));
                if (curType == typeValue && curId > firstId)
                    firstId = curId;
            }

            //处理未添加的导航图id
            string content1 = "";
            // codes collects the navigation nodes so they can be removed after the enumeration of
            // nl has finished.
            ArrayList codes = new ArrayList();
            foreach (XmlNode nodeItem in nl) {
                string type = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeItem, "type"));
                string name = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeItem, "id"));
                string key = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeItem, "name"));

                if (type == "navigation") {
                    if (!hsReplacedFiled.ContainsKey(name)) {
                        //添加
                        string id = string.Format("{0:X}", firstId + 1 + hsReplacedFiled.Count).ToLower();
                        id = "0x" + id;
                        // The new entry keeps the navigation entry's name but uses type xml. It is
                        // built as text because it is spliced in with a string replace after the
                        // DOM save.
                        content1 = content1 + "\r\n    <public type=\"" + typeValue + "\" name=\"" + key + "\" id=\"" + id + "\" />";
                        hsReplacedFiled.Add(name, id);
                    }

                    codes.Add(nodeItem);
                }
            }

            //载入添加后的xml
            foreach (XmlNode xnode in codes)
                CommonMethod.xRemove(root, xnode);


            // The DOM without navigation entries is saved first, then reread as text so the new
            // lines can be inserted just before </resources>. The result is written and reparsed,
            // so str, root and nl all reflect the new entries. A parse failure here ends the
            // method with public.xml already rewritten.
            CommonMethod.SaveToXmlFile(publicDocument, attribute);
            str = CommonMethod.ReadToEnd(attribute);
            str = CommonMethod.xReplace(str, "</resources>", content1 + "\r\n</resources>");
            CommonMethod.xWriter(attribute, str);
            try {
                CommonMethod.LoadXmlFormString(publicDocument, str);
            }
            catch (Exception) {
                return;
            }

            root = CommonMethod.xgetroot(publicDocument);
            nl = CommonMethod.xfindchild(root, "public");
        }

        //修正导航图..将.xml改为navigation所在文件夹.
        string dirNav = prjDir + @"res\navigation\";
        // This branch depends only on res\navigation\ existing, not on the public.xml branch
        // above. Its .xml files are copied into res\xml\, which is created if needed, references
        // are rewritten, and the folder is then deleted. FileInfo.CopyTo without overwrite throws
        // if res\xml\ already has a file of the same name.
        if (Directory.Exists(dirNav)) {
            string dirXml = prjDir + @"res\xml\";
            if (!Directory.Exists(dirXml))
                Directory.CreateDirectory(dirXml);
            var dir = new DirectoryInfo(dirNav);
            var dirFiles = dir.GetFiles("*.xml", SearchOption.AllDirectories);
            for (int i1 = 0; i1 < dirFiles.Length; i1++) {
                FileInfo fi = dirFiles[i1];
                fi.CopyTo(Path.Combine(dirXml, fi.Name));
            }

            //修正引用
            FileInfo[] allFiles = o1.GetFiles("*.*", SearchOption.AllDirectories);
            for (int i1 = 0; i1 < allFiles.Length; i1++) {
                if (allFiles[i1].Extension == ".xml" || allFiles[i1].Extension == ".smali") {
                    string cc1 = CommonMethod.ReadToEnd(allFiles[i1].FullName);
                    bool changed = false;
                    //1.修正xml的
                    if (allFiles[i1].Extension == ".xml" && cc1.Contains("@navigation/")) {
                        cc1 = CommonMethod.xReplace(cc1, "@navigation/", "@xml/");
                        changed = true;
                    }
                    //2.修正smali的
                    if (allFiles[i1].Extension == ".smali") {
                        foreach (string s in hsReplacedFiled.Keys)
                            if (cc1.Contains(s)) {
                                cc1 = CommonMethod.xReplace(cc1, s, hsReplacedFiled[s].ToString());
                                changed = true;
                            }
                    }

                    //写入
                    if (changed)
                        CommonMethod.xWriter(allFiles[i1].FullName, cc1);
                }
            }

            //最后将导航文件夹删除掉了.只保存一个xml文件夹
            CommonMethod.DeleteDir(new DirectoryInfo(dirNav), false);
        }

        // The whole rename pass runs only when the current public.xml text contains "do" or "if"
        // in quotes; otherwise control goes straight to the icon step. str here is the text after
        // any navigation rewrite.
        if (str.Contains("\"do\"") || str.Contains("\"if\"")) {
            // Progress messages go through sendInfo with the caller's context and callback. Each
            // phase reports its elapsed time in whole seconds, truncated by the int cast.
            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "开始修复项目信息..");
            // htStringReplaced holds pairs applied to every XML file outside assets. The tables
            // for strings through styles are each applied only to the values file of that name,
            // before the shared table. Hashtable.Add throws on a duplicate key, so a pair queued
            // twice into one of those tables ends the method.
            Hashtable htStringReplaced = CommonMethod.GetHashTable();
            Hashtable htStringReplacedForQuotedStyles = CommonMethod.GetHashTable();
            Hashtable htStringReplacedForMissingIds = CommonMethod.GetHashTable();
            Hashtable htStringReplacedForStrings = CommonMethod.GetHashTable(); //用于strings的写入处理
            Hashtable htStringReplacedForArrays = CommonMethod.GetHashTable(); //用于arrays的写入处理
            Hashtable htStringReplacedForAttrs = CommonMethod.GetHashTable(); //用于attrs的写入处理
            Hashtable htStringReplacedForBools = CommonMethod.GetHashTable(); //用于bools的写入处理
            Hashtable htStringReplacedForColors = CommonMethod.GetHashTable(); //用于colors的写入处理
            Hashtable htStringReplacedForDimens = CommonMethod.GetHashTable(); //用于dimens的写入处理
            Hashtable htStringReplacedForDrawables = CommonMethod.GetHashTable(); //用于drawables的写入处理
            Hashtable htStringReplacedForIds = CommonMethod.GetHashTable(); //用于后面ids.xml的写入处理
            Hashtable htStringReplacedForIntegers = CommonMethod.GetHashTable(); //用于integers的写入处理
            Hashtable htStringReplacedForStyles = CommonMethod.GetHashTable(); //用于styles的写入处理
            // htStringReplacedForAttributes is not a replacement table: it maps an attribute key
            // to a comma-delimited list of the short values seen for that key.
            Hashtable htStringReplacedForAttributes = CommonMethod.GetHashTable();

            // sb gathers the text of every XML file read below into allXmlContent, which is passed
            // to every UpdateDataReplaceId call.
            StringBuilder sb = new StringBuilder();
            DateTime time1 = DateTime.Now;

            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "开始收集Xml属性信息..");
            time1 = DateTime.Now;
            //首先检索所有属性值以获取格式为~~~{"id"="~~~" "type"="attr" "name"="~~的所有信息。
            FileInfo[] smaliFileInfo = o1.GetFiles("*.xml", SearchOption.AllDirectories);
            for (int i = 0; i < smaliFileInfo.Length; i++) {
                if (!(smaliFileInfo[i].DirectoryName + @"\").Contains(@"\assets\")) {
                    string ss = CommonMethod.ReadToEnd(smaliFileInfo[i].FullName);
                    sb.Append(ss);

                    String s = ss;
                    // Tokenizing: a space is forced before > and before a carriage return that
                    // follows a quote, colons become spaces so namespace prefixes split off, and
                    // the text is split on spaces. Example: android:layout_width="wrap_content">
                    // yields the tokens android, layout_width="wrap_content" and >, giving key
                    // layout_width and value wrap_content. Only the text between the first and
                    // second = becomes the value.
                    string[] ss1 = (s.Replace("\">", "\" >").Replace("\"\r", "\" \r")).Replace(":", " ").Split(' ');
                    foreach (string c in ss1) {
                        if (c.Contains("=")) {
                            string cs1 = c;
                            string key = cs1.Split('=')[0];
                            string value1 = c.Split('=')[1].Replace("\"", "");
                            // Keys id, text, name and title, and the values top, no, end, ltr and
                            // all, are skipped. A value is kept only if it is shorter than 20
                            // characters, or shorter than 45 when it contains |, is non-empty, and
                            // has no ?, no . and no Chinese characters.
                            if (key != "id" && key != "text" && value1 != "top" && value1 != "no" && value1 != "end" &&
                                value1 != "ltr" && value1 != "all" && key != "name" && key != "title")
                                if (!value1.Contains("|") && value1.Length < 20 || value1.Contains("|") && value1.Length < 45) {
                                    if (!value1.Contains("?") && !value1.Contains(".") && !UtilChinese.HasChineseChar(value1) && !string.IsNullOrEmpty(value1)) {
                                        // Each key's list is stored as ,v1,v2, with commas at both
                                        // ends, so a whole value is tested by searching for ,v,.
                                        // Example: seeing wrap_content and then match_parent for
                                        // layout_width gives ",wrap_content,match_parent,", and a
                                        // second wrap_content is not added. A flag value such as
                                        // a|b is stored as one item, ",a|b,", which the id and
                                        // attr branches probe with ,a| and |b,.
                                        if (htStringReplacedForAttributes.ContainsKey(key)) {
                                            if (htStringReplacedForAttributes[key].ToString().Contains("," + value1 + ",") == false)
                                                htStringReplacedForAttributes[key] = htStringReplacedForAttributes[key] + value1 + ",";
                                        }
                                        else
                                            htStringReplacedForAttributes.Add(key, "," + value1 + ",");
                                    }
                                }
                        }
                    }
                }
            }

            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "收集Xml属性信息花费了" + (int)(DateTime.Now - time1).TotalSeconds + "秒");
            String allXmlContent = sb.ToString();
            //首先检索资源id值以获取格式为<public型的所有信息，用于后面内容替换，id(0x7f10016e) type(string) name(auton)
            String allPublicContent = CommonMethod.ReadToEnd(prjDir + @"res\values\ids.xml");
            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "开始收集资源id列表信息..");
            time1 = DateTime.Now;
            // htLocalId maps a field value to the first .smali field name declared with it. Only
            // files containing both ":I = " and a public static final field declaration are
            // parsed.
            FileInfo[] fi = o1.GetFiles("*.smali", SearchOption.AllDirectories);
            Hashtable htLocalId = CommonMethod.GetHashTable();
            for (int i = 0; i < fi.Length; i++) {
                String value2 = CommonMethod.ReadToEnd(fi[i].FullName);
                if (value2.Contains(":I = ") && value2.Contains(".field public static final "))
                {
                    // Removing the declaration prefix and turning ":I = " into = leaves lines like
                    // name=value. Newlines are dropped and the text is split on carriage returns,
                    // so lines must end in CRLF to be separated. Only values exactly 8 characters
                    // long are recorded, and the first name seen for a value wins.
                    var j1 = value2.Replace(".field public static final ", "").Replace(":I = ", "=").Replace("\n", "");
                    foreach (var j1v in j1.Split(new char[] {'\r'})) {
                        var j1v1 = j1v;
                        if (j1v1.Contains("=")) {
                            var key = j1v1.Split('=')[0];
                            var value1 = j1v1.Split('=')[1];
                            if (value1.Length == 8 && htLocalId.ContainsKey(value1) == false) {
                                htLocalId.Add(value1, key);
                            }
                        }
                    }
                }
            }

            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "收集资源id列表信息花费了" + (int)(DateTime.Now - time1).TotalSeconds + "秒");
            // FindAllClass builds one table per resource type for the rename loop below. Its keys
            // are candidate names, and its values are compared with public.xml id strings.
            var htLocalIdLayout = CommonMethod.FindAllClass("layout", nl, htLocalId);
            var htLocalIdStyle = CommonMethod.FindAllClass("style", nl, htLocalId);
            var htLocalIdAttr = CommonMethod.FindAllClass("attr", nl, htLocalId);
            var htLocalIdDimen = CommonMethod.FindAllClass("dimen", nl, htLocalId);
            var htLocalIdBool = CommonMethod.FindAllClass("bool", nl, htLocalId);
            var htLocalIdColor = CommonMethod.FindAllClass("color", nl, htLocalId);
            var htLocalIdAnim = CommonMethod.FindAllClass("anim", nl, htLocalId);
            var htLocalIdString = CommonMethod.FindAllClass("string", nl, htLocalId);
            var htLocalIdInteger = CommonMethod.FindAllClass("integer", nl, htLocalId);
            var htLocalIdArray = CommonMethod.FindAllClass("array", nl, htLocalId);
            var htLocalIdAnimator = CommonMethod.FindAllClass("animator", nl, htLocalId);
            var htLocalIdMipmap = CommonMethod.FindAllClass("mipmap", nl, htLocalId);
            var htLocalIdId = CommonMethod.FindAllClass("id", nl, htLocalId);
            var htLocalIdDrawable = CommonMethod.FindAllClass("drawable", nl, htLocalId);
            var htLocalIdXml = CommonMethod.FindAllClass("xml", nl, htLocalId);
            var htLocalIdRaw = CommonMethod.FindAllClass("raw", nl, htLocalId);
            var htLocalIdMenu = CommonMethod.FindAllClass("menu", nl, htLocalId);
            // htAttrNameDef is used as a set of attribute names; its values are empty strings. It
            // is built from attrs.xml, and the id and attr branches below use it to decide which
            // attribute keys get value-level replacements.
            var htAttrNameDef = CommonMethod.GetHashTable();
            var docAttr = CommonMethod.xinfo();
            CommonMethod.LoadXmlFormFiles(docAttr, prjDir + "res/values/attrs.xml");
            XmlElement rootAttr = CommonMethod.xgetroot(docAttr);
            var ndAttr = CommonMethod.xfindchild(rootAttr, "attr");
            // Only attr nodes whose parent is a flag node contribute. For each one, its name is
            // swapped for a candidate name when a public attr entry with that name has an id found
            // among the htLocalIdAttr values. If no entry matches, the original name is kept, and
            // each name is added once.
            foreach (XmlNode node in ndAttr)
                if (CommonMethod.IsXmlElement(node) && CommonMethod.GetXmlElementNodeType(CommonMethod.xgetparent(node)) == "flag") {
                    string nameNotDigit = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(node, "name"));
                    bool attrNameFlagSuc = false;
                    foreach (XmlNode nodeAll in nl) {
                        string StrLocalId = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "id"));
                        string StrType = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "type"));
                        string StrName = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"));
                        if (StrType == "attr")
                            foreach (DictionaryEntry de in htLocalIdAttr) //从<public 属性中匹配
                            {
                                string trace = de.Key.ToString();
                                if (de.Value.ToString() == StrLocalId && StrName == nameNotDigit) {
                                    nameNotDigit = trace;
                                    attrNameFlagSuc = true;
                                    break;
                                }
                            }

                        if (attrNameFlagSuc)
                            break;
                    }

                    if (!htAttrNameDef.ContainsKey(nameNotDigit))
                        htAttrNameDef.Add(nameNotDigit, "");
                }

            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "开始收集需要替换的变量信息..");
            time1 = DateTime.Now;
            // Each public entry is checked against the candidate table for its type. A match needs
            // the candidate's value to equal the entry's id and its key to differ from the current
            // name. The first match renames the entry in the public DOM, renames any backing
            // files, queues text replacements and stops the search with break.
            foreach (XmlNode nodeAll in nl) {
                string StrLocalId = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "id"));
                string StrType = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "type"));
                string StrName = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"));
                if (StrType == "layout")
                    foreach (DictionaryEntry de in htLocalIdLayout) {
                        string trace = de.Key.ToString();
                        if (de.Value.ToString() == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            // Layout files are moved when their folder path contains \layout and
                            // their name is the old name plus .xml; an existing target blocks the
                            // move. Example: old a1 with candidate main_activity turns
                            // layout\a1.xml into layout\main_activity.xml.
                            foreach (var item in resFile) {
                                if ((item.DirectoryName + @"\").Contains(@"\layout") && StrName + ".xml" == item.Name) {
                                    string fix = item.DirectoryName + @"\" + trace + ".xml";
                                    if (CommonMethod.GetFileExists(fix) == false)
                                        item.MoveTo(fix);
                                }
                            }

                            // Both reference forms are queued: one ending in a quote, as in an
                            // attribute value, and one ending in <, as in element text. The
                            // trailing character keeps layout/a1 from also matching inside
                            // layout/a10.
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "layout/" + StrName + "\"", "layout/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "layout/" + StrName + "<", "layout/" + trace + "<");
                            break;
                        }
                    }

                if (StrType == "xml")
                    foreach (DictionaryEntry de in htLocalIdXml) {
                        string trace = de.Key.ToString();
                        if (de.Value.ToString() == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            // The xml type gets the same file and reference handling; the folder
                            // test only needs \xml somewhere in the path.
                            foreach (var item in resFile) {
                                if ((item.DirectoryName + @"\").Contains(@"\xml") && StrName + ".xml" == item.Name) {
                                    string fix = item.DirectoryName + @"\" + trace + ".xml";
                                    if (CommonMethod.GetFileExists(fix) == false)
                                        item.MoveTo(fix);
                                }
                            }

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "xml/" + StrName + "\"", "xml/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "xml/" + StrName + "<", "xml/" + trace + "<");
                            break;
                        }
                    }

                if (StrType == "menu")
                    foreach (DictionaryEntry de in htLocalIdMenu) {
                        string trace = de.Key.ToString();
                        if (de.Value.ToString() == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            // Menu resources follow the same pattern, with \menu in the folder
                            // path and menu/ references.
                            foreach (var item in resFile) {
                                if ((item.DirectoryName + @"\").Contains(@"\menu") && StrName + ".xml" == item.Name) {
                                    string fix = item.DirectoryName + @"\" + trace + ".xml";
                                    if (CommonMethod.GetFileExists(fix) == false)
                                        item.MoveTo(fix);
                                }
                            }

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "menu/" + StrName + "\"", "menu/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "menu/" + StrName + "<", "menu/" + trace + "<");
                            break;
                        }
                    }

                if (StrType == "raw")
                    foreach (DictionaryEntry de in htLocalIdRaw) {
                        string trace = de.Key.ToString();
                        if (de.Value.ToString() == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            foreach (var item in resFile) {
                                // Raw files keep their own extension. A file matches when its name
                                // is the old name plus its extension, and the new name reuses that
                                // extension, so raw\a1.mp3 becomes the candidate name plus .mp3.
                                if ((item.DirectoryName + @"\").Contains(@"\raw") && StrName + item.Extension == item.Name) {
                                    string fix = item.DirectoryName + @"\" + trace + Path.GetExtension(item.FullName);
                                    if (CommonMethod.GetFileExists(fix) == false)
                                        item.MoveTo(fix);
                                }
                            }

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "raw/" + StrName + "\"", "raw/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "raw/" + StrName + "<", "raw/" + trace + "<");
                            break;
                        }
                    }

                if (StrType == "style")
                    foreach (DictionaryEntry de in htLocalIdStyle) {
                        {
                            string strvalue = de.Value.ToString();
                            string trace = de.Key.ToString();
                            if (strvalue == StrLocalId && trace != StrName) {
                                // Style candidates use underscores where style names use dots, so
                                // the candidate is converted before use. Example: candidate
                                // Theme_App for old name a1 queues a1 to become Theme.App. Any
                                // existing style name or reference spelled Theme_App is also
                                // queued to become Theme.App.
                                if (trace.Contains("_")) {
                                    UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "style name=\"" + trace + "\"", "style name=\"" + trace.Replace("_", ".") + "\"");
                                    UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "style/" + trace + "\"", "style/" + trace.Replace("_", ".") + "\"");
                                    UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "style/" + trace + "<", "style/" + trace.Replace("_", ".") + "<");
                                }

                                trace = trace.Replace("_", ".");
                                CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                                // The style definition rename goes only to styles.xml through
                                // htStringReplacedForStyles, while style/ references go to the
                                // shared table.
                                htStringReplacedForStyles.Add("style name=\"" + StrName + "\"", "style name=\"" + trace + "\"");
                                UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "style/" + StrName + "\"", "style/" + trace + "\"");
                                UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "style/" + StrName + "<", "style/" + trace + "<");

                                htStringReplacedForQuotedStyles.Add("\"" + StrName + "\"", "\"" + trace + "\"");
                                break;
                            }
                        }
                    }

                if (StrType == "id") {
                    foreach (DictionaryEntry de in htLocalIdId) {
                        {
                            string strvalue = de.Value.ToString();
                            string trace = de.Key.ToString();
                            if (strvalue == StrLocalId && trace != StrName) {
                                // For ids, the ids.xml declaration and any attrs.xml flag of the
                                // same name are queued for renaming, and references are queued in
                                // both forms.
                                CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);

                                htStringReplacedForIds.Add("type=\"id\" name=\"" + StrName + "\"", "type=\"id\" name=\"" + trace + "\"");
                                htStringReplacedForAttrs.Add("flag name=\"" + StrName + "\"", "flag name=\"" + trace + "\"");

                                UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "id/" + StrName + "\"", "id/" + trace + "\"");
                                UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "id/" + StrName + "<", "id/" + trace + "<");

                                // Element text equal to the old id name inside an item is replaced
                                // with @null.
                                UpdateDataReplaceId(allXmlContent, ref htStringReplaced, ">" + StrName + "</item>", ">@null</item>");

                                // An id whose declaration is not found in ids.xml is recorded with
                                // its new name in htStringReplacedForMissingIds.
                                if (allPublicContent.Contains("type=\"id\" name=\"" + StrName + "\"") == false) {
                                    htStringReplacedForMissingIds.Add(StrName, trace);
                                }

                                // Value-level replacements for ids apply only to attribute keys
                                // found in htAttrNameDef. Example: if a key's list is ",a|b," and
                                // the old id is b, the list contains |b, so the text |b" is queued
                                // to become the new name followed by the quote. For old id a, the
                                // list contains ,a|, so key="a| is queued.
                                foreach (DictionaryEntry item2 in htStringReplacedForAttributes) //判定是否为核心属性
                                {
                                    string path = item2.Key + ""; //authorities = "xxx"
                                    string path1 = item2.Value.ToString();
                                    bool isAttr = false;
                                    foreach (DictionaryEntry itemAll in htAttrNameDef)
                                        if (itemAll.Key.ToString() == path) {
                                            isAttr = true;
                                        }

                                    if (isAttr == true) {
                                        if (path1.Contains("," + StrName + ","))
                                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, path + "=\"" + StrName + "\"", path + "= \"" + trace + "\"");
                                        if (path1.Contains("," + StrName + "|"))
                                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, path + "=\"" + StrName + "|", path + "=\"" + trace + "|");
                                        if (path1.Contains("|" + StrName + ","))
                                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "|" + StrName + "\"", "|" + trace + "\"");
                                    }
                                }

                                break;
                            }
                        }
                    }
                }

                if (StrType == "attr")
                    foreach (DictionaryEntry de in htLocalIdAttr) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            // For attributes, the definition is renamed as attr and enum in
                            // attrs.xml and as item name in styles.xml. ?name references in
                            // attribute values and element text are queued alongside attr/
                            // references.
                            htStringReplacedForAttrs.Add("attr name=\"" + StrName + "\"", "attr name=\"" + trace + "\"");
                            htStringReplacedForAttrs.Add("enum name=\"" + StrName + "\"", "enum name=\"" + trace + "\"");
                            htStringReplacedForStyles.Add("item name=\"" + StrName + "\"", "item name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "=\"?" + StrName + "\"", "=\"?" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, ">?" + StrName + "<", ">?" + trace + "<");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "attr/" + StrName + "\"", "attr/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "attr/" + StrName + "<", "attr/" + trace + "<");
                            //判定是否属性是核心属性..
                            foreach (DictionaryEntry item in htStringReplacedForAttributes) {
                                string path = item.Key + "";
                                string path1 = item.Value.ToString();
                                bool isAttr = false;
                                foreach (DictionaryEntry itemAll in htAttrNameDef)
                                    if (itemAll.Key.ToString() == path) {
                                        isAttr = true;
                                    }

                                // Here only keys absent from htAttrNameDef qualify, the opposite
                                // of the id branch, so a key is handled by at most one of the two
                                // branches.
                                if (isAttr == false) {
                                    if (path1.Contains("," + StrName + ","))
                                        UpdateDataReplaceId(allXmlContent, ref htStringReplaced, path + "=\"" + StrName + "\"", path + "= \"" + trace + "\"");
                                    if (path1.Contains("," + StrName + "|"))
                                        UpdateDataReplaceId(allXmlContent, ref htStringReplaced, path + "=\"" + StrName + "|", path + "=\"" + trace + "|");
                                    if (path1.Contains("|" + StrName + ","))
                                        UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "|" + StrName + "\"", "|" + trace + "\"");
                                }
                            }

                            break;
                        }
                    }

                if (StrType == "dimen")
                    foreach (DictionaryEntry de in htLocalIdDimen) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            // Dimens are queued in two forms for dimens.xml: the plain element
                            // name, and a form with a quote closing a type value just before name.
                            htStringReplacedForDimens.Add("dimen name=\"" + StrName + "\"", "dimen name=\"" + trace + "\"");
                            htStringReplacedForDimens.Add("dimen\" name=\"" + StrName + "\"", "dimen\" name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "dimen/" + StrName + "\"", "dimen/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "dimen/" + StrName + "<", "dimen/" + trace + "<");

                            break;
                        }
                    }

                if (StrType == "bool")
                    foreach (DictionaryEntry de in htLocalIdBool) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            // The bool declaration goes to bools.xml, while the quoted-type form
                            // and references go to the shared table.
                            htStringReplacedForBools.Add("bool name=\"" + StrName + "\"", "bool name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "bool\" name=\"" + StrName + "\"", "bool\" name=\"" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "bool/" + StrName + "\"", "bool/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "bool/" + StrName + "<", "bool/" + trace + "<");

                            break;
                        }
                    }

                if (StrType == "color")
                    foreach (DictionaryEntry de in htLocalIdColor) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            foreach (var item in resFile) {
                                // Files named with the old name plus .xml under a folder whose
                                // path contains \color are renamed to the candidate name.
                                if ((item.DirectoryName + @"\").Contains(@"\color") && StrName + ".xml" == item.Name) {
                                    item.MoveTo(Path.Combine(item.DirectoryName, trace + ".xml"));
                                }
                            }

                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            htStringReplacedForColors.Add("color name=\"" + StrName + "\"", "color name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "color/" + StrName + "\"", "color/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "color/" + StrName + "<", "color/" + trace + "<");

                            break;
                        }
                    }

                if (StrType == "anim")
                    foreach (DictionaryEntry de in htLocalIdAnim) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            foreach (var item in resFile) {
                                if ((item.DirectoryName + @"\").Contains(@"\anim") && StrName + ".xml" == item.Name) {
                                    // Anim files are moved only when no file with the new name
                                    // exists yet.
                                    string fix = item.DirectoryName + @"\" + trace + ".xml";
                                    if (!File.Exists(fix))
                                        item.MoveTo(fix);
                                }
                            }

                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "anim name=\"" + StrName + "\"", "anim name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "anim/" + StrName + "\"", "anim/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "anim/" + StrName + "<", "anim/" + trace + "<");

                            break;
                        }
                    }

                if (StrType == "string")
                    foreach (DictionaryEntry de in htLocalIdString) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            htStringReplacedForStrings.Add("string name=\"" + StrName + "\"", "string name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "string/" + StrName + "\"", "string/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "string/" + StrName + "<", "string/" + trace + "<");
                            // Strings also queue the item type="string" declaration form in the
                            // shared table, for string entries declared as items.
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "item type=\"string\" name=\"" + StrName + "\"", "item type=\"string\" name=\"" + trace + "\"");

                            break;
                        }
                    }

                if (StrType == "integer")
                    foreach (DictionaryEntry de in htLocalIdInteger) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            htStringReplacedForIntegers.Add("integer name=\"" + StrName + "\"", "integer name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "integer/" + StrName + "\"", "integer/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "integer/" + StrName + "<", "integer/" + trace + "<");

                            break;
                        }
                    }

                if (StrType == "array")
                    foreach (DictionaryEntry de in htLocalIdArray) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            htStringReplacedForArrays.Add("array name=\"" + StrName + "\"", "array name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "array/" + StrName + "\"", "array/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "array/" + StrName + "<", "array/" + trace + "<");

                            break;
                        }
                    }

                if (StrType == "animator")
                    foreach (DictionaryEntry de in htLocalIdAnimator) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            // If no animator file with the old name is found, an empty selector
                            // file is written under res\animator with the new name, so the renamed
                            // public entry still has a backing file.
                            bool isanimatorXmlExists = false;
                            foreach (var item in resFile) {
                                if ((item.DirectoryName + @"\").Contains(@"\animator") && StrName + ".xml" == item.Name) {
                                    item.MoveTo(Path.Combine(item.DirectoryName, trace + ".xml"));
                                    isanimatorXmlExists = true;
                                }
                            }

                            if (isanimatorXmlExists == false) {
                                string AnimatorNull = "<?xml version=\"1.0\" encoding=\"utf-8\"?><selector xmlns:android=\"http://schemas.android.com/apk/res/android\" xmlns:app=\"http://schemas.android.com/apk/res-auto\"></selector>";
                                CommonMethod.xWriter(prjDir + @"res\animator\" + trace + ".xml", AnimatorNull);
                            }

                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "animator name=\"" + StrName + "\"", "animator name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "animator/" + StrName + "\"", "animator/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "animator/" + StrName + "<", "animator/" + trace + "<");

                            break;
                        }
                    }

                if (StrType == "mipmap")
                    foreach (DictionaryEntry de in htLocalIdMipmap) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            foreach (var item in resFile) {
                                if ((item.DirectoryName + @"\").Contains(@"\mipmap")) {
                                    // Nine-patch names are matched together with their .9 part:
                                    // GetFileNameWithoutExtension("a1.9.png") is "a1.9". So a1.png
                                    // and a1.9.png both match old name a1 and become the new name
                                    // plus .png or .9.png. The .9 test looks anywhere in the file
                                    // name.
                                    if (Path.GetFileNameWithoutExtension(item.Name) == StrName || Path.GetFileNameWithoutExtension(item.Name) == StrName + ".9")
                                        item.MoveTo(item.DirectoryName + @"\" + trace + (item.Name.Contains(".9") ? ".9" : "") + item.Extension);
                                }
                            }

                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "mipmap name=\"" + StrName + "\"", "mipmap name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "mipmap/" + StrName + "\"", "mipmap/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "mipmap/" + StrName + "<", "mipmap/" + trace + "<");
                            break;
                        }
                    }

                if (StrType == "drawable")
                    foreach (DictionaryEntry de in htLocalIdDrawable) {
                        string value = de.Value.ToString();
                        string trace = de.Key.ToString();
                        if (value == StrLocalId && trace != StrName) {
                            foreach (var item in resFile) {
                                if ((item.DirectoryName + @"\").Contains(@"\drawable")) {
                                    if (Path.GetFileNameWithoutExtension(item.Name) == StrName || Path.GetFileNameWithoutExtension(item.Name) == StrName + ".9") {
                                        // Drawables use the same nine-patch matching, but a move
                                        // is skipped when the target name already exists.
                                        string newname = item.DirectoryName + @"\" + trace + (item.Name.Contains(".9") ? ".9" : "") + item.Extension;
                                        if (CommonMethod.GetFileExists(newname) == false)
                                            item.MoveTo(newname);
                                    }
                                }
                            }

                            CommonMethod.SetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"), trace);
                            // Only the type="drawable" declaration form is queued for
                            // drawables.xml.
                            htStringReplacedForDrawables.Add("type=\"drawable\" name=\"" + StrName + "\"", "type=\"drawable\" name=\"" + trace + "\"");

                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "drawable/" + StrName + "\"", "drawable/" + trace + "\"");
                            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "drawable/" + StrName + "<", "drawable/" + trace + "<");
                            break;
                        }
                    }
            }



            // The renamed public DOM is saved once, after the whole loop.
            CommonMethod.SaveToXmlFile(publicDocument, attribute);
            // This one style reference pair is queued regardless of what the loop found.
            UpdateDataReplaceId(allXmlContent, ref htStringReplaced, "style/MD_ActionButton", "style/MD.ActionButton");
            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "收集需要替换的变量花费了" + (int)(DateTime.Now - time1).TotalSeconds + "秒");
            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "开始修复变量信息..");
            time1 = DateTime.Now;
            // The whole write pass, including the styles.xml parent repair, runs only when the
            // shared table has at least one entry.
            if (htStringReplaced.Count > 0) {
                // XML files are listed again because the rename loop has moved files since the
                // first listing.
                smaliFileInfo = o1.GetFiles("*.xml", SearchOption.AllDirectories); //单次查询获取
                for (int i = 0; i < smaliFileInfo.Length; i++) {
                    if (!(smaliFileInfo[i].DirectoryName + @"\").Contains(@"\assets\")) {
                        string s = CommonMethod.ReadToEnd(smaliFileInfo[i].FullName);
                        string s1 = s;
                        // A values file first gets its own table and then the shared table. s1
                        // keeps the original text so that unchanged files are not rewritten.
                        if (smaliFileInfo[i].Name == "strings.xml")
                            s = UpdateDataSafe(s, htStringReplacedForStrings);
                        if (smaliFileInfo[i].Name == "arrays.xml")
                            s = UpdateDataSafe(s, htStringReplacedForArrays);
                        if (smaliFileInfo[i].Name == "attrs.xml")
                            s = UpdateDataSafe(s, htStringReplacedForAttrs);
                        if (smaliFileInfo[i].Name == "bools.xml")
                            s = UpdateDataSafe(s, htStringReplacedForBools);
                        if (smaliFileInfo[i].Name == "colors.xml")
                            s = UpdateDataSafe(s, htStringReplacedForColors);
                        if (smaliFileInfo[i].Name == "dimens.xml")
                            s = UpdateDataSafe(s, htStringReplacedForDimens);
                        if (smaliFileInfo[i].Name == "drawables.xml")
                            s = UpdateDataSafe(s, htStringReplacedForDrawables);
                        if (smaliFileInfo[i].Name == "ids.xml")
                            s = UpdateDataSafe(s, htStringReplacedForIds);
                        if (smaliFileInfo[i].Name == "integers.xml")
                            s = UpdateDataSafe(s, htStringReplacedForIntegers);
                        if (smaliFileInfo[i].Name == "styles.xml")
                            s = UpdateDataSafe(s, htStringReplacedForStyles);
                        s = UpdateDataSafe(s, htStringReplaced);
                        if (s1 != s)
                            CommonMethod.xWriter(smaliFileInfo[i].FullName, s);

                        //修复styles引擎由parent=""时编译出错问题.新增parent值属性
                        if (smaliFileInfo[i].Name == "styles.xml") {
                            XmlDocument doc = CommonMethod.xinfo();
                            try {
                                CommonMethod.LoadXmlFormFiles(doc, smaliFileInfo[i].FullName);
                                XmlElement styleRoot = CommonMethod.xgetroot(doc);
                                XmlNodeList chds = CommonMethod.xfindchild(styleRoot, "style");
                                foreach (XmlNode nd in chds) {
                                    // After the text rewrite, styles.xml is parsed again, and
                                    // every style without a parent attribute gets parent="" added.
                                    // A parse or save failure leaves the file as written just
                                    // above.
                                    if (CommonMethod.GetXmlElementAttribute(nd, "parent") == null) {
                                        XmlAttribute att = CommonMethod.xgetAttribute(doc, "parent");
                                        CommonMethod.SetXmlElementAttribute(att, "");
                                        CommonMethod.AppendXmlElementAttribute(nd, att);
                                    }
                                }

                                CommonMethod.SaveToXmlFile(doc, smaliFileInfo[i].FullName);
                            }
                            catch (Exception) {
                            }
                        }
                    }
                }
            }

            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "修复变量信息花费了" + (int)(DateTime.Now - time1).TotalSeconds + "秒");
            // public.xml is reloaded from disk to pick up the names saved after the rename loop. A
            // load failure ends the method before the icon and manifest steps.
            attribute = prjDir + "res/values/public.xml";
            publicDocument = CommonMethod.xinfo();
            try {
                CommonMethod.LoadXmlFormFiles(publicDocument, attribute);
            }
            catch (Exception) {
                return;
            }

            root = CommonMethod.xgetroot(publicDocument);
            nl = CommonMethod.xfindchild(root, "public");
            string content2 = "";
            // allXmlContent is reused to hold the ids.xml text. Every public id entry whose name
            // does not appear as name="..." there is appended as an item with false content just
            // before </resources>. Example: a public id named btn_ok that is missing from ids.xml
            // adds <item type="id" name="btn_ok">false</item>.
            allXmlContent = CommonMethod.ReadToEnd(prjDir + @"res\values\ids.xml");

            foreach (XmlNode nodeAll in nl) {
                string StrType = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "type"));
                string StrName = CommonMethod.GetXmlElementAttribute(CommonMethod.GetXmlElementAttribute(nodeAll, "name"));
                //判定是否缺少了ids.xml里面的信息
                if (StrType == "id") {
                    if (allXmlContent.Contains("name=\"" + StrName + "\"") == false) {
                        content2 = content2 + "<item type=\"id\" name=\"" + StrName + "\">false</item>";
                    }
                }
            }

            if (content2 != "") {
                allXmlContent = CommonMethod.xReplace(allXmlContent, "</resources>", content2 + "</resources>");
                CommonMethod.xWriter(prjDir + @"res\values\ids.xml", allXmlContent);
            }

            CommonMethod.sendInfo(_syncContext, UpdatePackageStatus, "结束修复项目信息..");
        }

        //修复icon不存在的话换为其中一个存在的.
        String iconIndex = CommonMethod.GetXmlElement(prjDir + "AndroidManifest.xml", "application", "android:icon");
        if (iconIndex.Contains("/"))
            iconIndex = iconIndex.Substring(iconIndex.IndexOf("/") + 1);
        // Among resFile entries named with the icon name plus .png, the largest wins. Its path
        // relative to prjDir is written to the Icon key of Config.ini. A zero-length file never
        // wins, because maxImgSize starts at 0 and the test is strictly greater; if nothing
        // qualifies, Config.ini is left alone.
        long maxImgSize = 0;
        String maxImgName = "";
        for (int i = 0; i < resFile.Length; i++) {
            var f = resFile[i];
            //遇到icon的ic_launcher.png为空的..强制赋值为一个
            if (f.Name == iconIndex + ".png" && CommonMethod.GetFileSize(f.FullName) > maxImgSize) {
                maxImgSize = CommonMethod.GetFileSize(f.FullName);
                maxImgName = f.FullName.Replace(prjDir, "");
            }

            //遇到xml的空白文件自动修复
            if (f.Extension == ".xml") {
                // Zero-length XML files are deleted.
                if (CommonMethod.GetFileSize(f.FullName) == 0) {
                    f.Delete();
                }
            }

            if (f.Extension == ".png") {
                if (CommonMethod.GetFileSize(f.FullName) == 0) {
                    // Zero-length PNGs are overwritten with onedot.png from getPath. The file
                    // keeps its name, so references to it are unchanged.
                    File.Copy(CommonMethod.getPath("\\onedot.png"), f.FullName, true);
                }
            }
        }

        if (maxImgName != "")
            CommonMethod.INIIO_Set(config, "Icon", maxImgName);

        //删除systeminject注入..
        String cc = CommonMethod.ReadToEnd(prjDir + "AndroidManifest.xml");
        if (cc != "") {
            // Several fixed activity attributes, and every taskAffinity attribute with an empty,
            // true or false value, are removed.
            cc = CommonMethod.xReplace(cc, "android:qihoo=\"activity\"", "");
            cc = CommonMethod.xReplace(cc, "android:protect=\"activity\"", "");
            cc = CommonMethod.xReplace(cc, "android:taskAffinity=\"\"", ""); //恶搞修复双开
            cc = CommonMethod.xReplace(cc, "android:taskAffinity=\"true\"", "");
            cc = CommonMethod.xReplace(cc, "android:taskAffinity=\"false\"", "");
            // The n1 namespace prefix is renamed to android in both attribute names and the
            // namespace declaration.
            cc = CommonMethod.xReplace(cc, " n1:", " android:");
            cc = CommonMethod.xReplace(cc, ":n1=", ":android=");
            cc = CommonMethod.xReplace(cc, "android:extractNativeLibs=\"false\"", "");
            // Every empty attribute value in the manifest becomes "true". Order matters: a blank
            // compileSdkVersion turned into "true" here is changed to "30" three lines below, so
            // moving that replacement above this one would leave it as "true".
            cc = CommonMethod.xReplace(cc, "=\"\"", "=\"true\"");
            cc = CommonMethod.xReplace(cc, "coreApp=\"true\"", "");
            cc = CommonMethod.xReplace(cc, "android:sharedUserId=\"android.uid.system\"", "");
            cc = CommonMethod.xReplace(cc, "compileSdkVersion=\"true\"", "compileSdkVersion=\"30\"");
            // A label attribute written twice in a row with the same app_name value is collapsed
            // to one.
            cc = CommonMethod.xReplace(cc, "android:label=\"@string/app_name\" android:label=\"@string/app_name\"", "android:label=\"@string/app_name\"");
            CommonMethod.xWriter(prjDir + "AndroidManifest.xml", cc);
        }
    }
}
