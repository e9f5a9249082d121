using ICSharpCode.AvalonEdit.Highlighting;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Web;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using Point = System.Drawing.Point;

public partial class Common
{
    /// <summary>
    /// Returns 11 lowercase letters. GUID hex digits 0-9 are swapped for a-j, so the first 10
    /// characters are always letters. The last character alternates between 'a' and 'b' with the
    /// parity of rotation.
    /// </summary>
    public static string getNewStr()
    {
        rotation++;
        // rotation wraps past 10000 back to 0, so the next call gets suffix 'a'.
        if (rotation > 10000)
        {
            rotation = 0;
        }
        String keyNewStr = Guid.NewGuid().ToString().Replace("-", "").Replace("0", "a").Replace("1", "b").Replace("2", "c").Replace("3", "d").Replace("4", "e").Replace("5", "f").Replace("6", "g").Replace("7", "h").Replace("8", "i").Replace("9", "j");
        char suffix = (char)(97 + rotation % 2);
        keyNewStr = keyNewStr.ToLower().Substring(0, 10) + suffix.ToString().ToLower();
        return keyNewStr;
    }
    /// <summary>
    /// Adds the marker prefix, e.g. "app_name" becomes "replaceflag_app_name". Later scans skip any
    /// name that already carries the marker, so a second run leaves marked names alone.
    /// </summary>
    public static string getNewStr(string name)
    {
        return "replaceflag_" + name;
    }

    /// <summary>
    /// projDir must end with a backslash because sub-paths are appended directly. Names are
    /// gathered first, then every reference in the sources and build.gradle is rewritten, and
    /// package directories are moved last.
    /// </summary>
    public static void autoAddReplaceFlag(string projDir)
    {
        string rootDir = projDir;
        projDir = projDir + "app\\src\\main\\";
        // Maps an old name to its new one: resource names, file base names and dotted package
        // names.
        Hashtable needRepResName = new Hashtable();
        // Maps a directory path, with only its parent segments renamed, to its fully renamed path.
        Hashtable needRepDir = new Hashtable();
        // Maps a single package segment to its marked form, shared by every package that uses that
        // segment.
        Hashtable needRepPath = new Hashtable();
        FileInfo[] allfis = new DirectoryInfo(projDir).GetFiles("*.*", SearchOption.AllDirectories);

        string replagstr = "replaceflag_";
        foreach (FileInfo fi in allfis)
        {
            if (fi.Name == "colors.xml")
            {
                #region 资源搜集

                XmlDocument xmlDoc = new XmlDocument();
                // No external DTD or entity is fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fi.FullName);
                var xmlnode = xmlDoc.SelectNodes("/resources/color");
                if (xmlnode != null && xmlnode.Count > 0)
                {

                    var ienu = xmlnode.GetEnumerator();// 创建枚举
                    while (ienu.MoveNext())
                    {
                        // Every color element must carry a name attribute. The first occurrence of
                        // a name wins across all values folders.
                        string str = (ienu.Current as XmlNode).Attributes["name"].Value;
                        if (!str.StartsWith(replagstr) && !needRepResName.ContainsKey(str))
                            needRepResName[str] = getNewStr(str);
                    }
                }
                #endregion
            }
            if (fi.Name == "dimens.xml")
            {
                #region 资源搜集

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fi.FullName);
                var xmlnode = xmlDoc.SelectNodes("/resources/dimen");
                if (xmlnode != null && xmlnode.Count > 0)
                {

                    var ienu = xmlnode.GetEnumerator();// 创建枚举
                    while (ienu.MoveNext())
                    {
                        string str = (ienu.Current as XmlNode).Attributes["name"].Value;
                        if (!str.StartsWith(replagstr) && !needRepResName.ContainsKey(str))
                            needRepResName[str] = getNewStr(str);
                    }
                }
                #endregion
            }

            if (fi.Name == "strings.xml")
            {
                #region 资源搜集

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fi.FullName);
                var xmlnode = xmlDoc.SelectNodes("/resources/string");
                if (xmlnode != null && xmlnode.Count > 0)
                {

                    var ienu = xmlnode.GetEnumerator();// 创建枚举
                    while (ienu.MoveNext())
                    {
                        string str = (ienu.Current as XmlNode).Attributes["name"].Value;
                        if (!str.StartsWith(replagstr) && !needRepResName.ContainsKey(str))
                            needRepResName[str] = getNewStr(str);
                    }
                }
                #endregion
            }
            if (fi.Name == "styles.xml")
            {
                #region 资源搜集

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fi.FullName);
                var xmlnode = xmlDoc.SelectNodes("/resources/style");
                if (xmlnode != null && xmlnode.Count > 0)
                {

                    var ienu = xmlnode.GetEnumerator();// 创建枚举
                    while (ienu.MoveNext())
                    {
                        string str = (ienu.Current as XmlNode).Attributes["name"].Value;
                        if (!str.StartsWith(replagstr) && !needRepResName.ContainsKey(str))
                            needRepResName[str] = getNewStr(str);
                    }
                }
                #endregion
            }

            #region 搜集文件名
            // Any directory path containing these words is skipped, including qualified folders
            // such as values-en.
            if (!fi.DirectoryName.Contains("jniLibs")
                && !fi.DirectoryName.Contains("assets")
                && !fi.DirectoryName.Contains("values")
                && fi.Name != "AndroidManifest.xml")
            {
                // Strips the extension and the nine-patch ".9", e.g. "bg.9.png" gives key "bg".
                // The ".9" is put back below, giving "replaceflag_bg.9.png".
                string str = (fi.Extension == "" ? fi.Name : fi.Name.Replace(fi.Extension, "")).Replace(".9", "");
                if (!str.Contains(replagstr))
                {
                    string newName ;
                    if (!needRepResName.ContainsKey(str))
                        needRepResName[str] = getNewStr(str);
                    newName = needRepResName[str] + "";
                    if (fi.Name.Contains(".9."))
                        newName += ".9";
                    if (!fi.Name.Contains(replagstr))
                    {
                        // Source files are renamed too, e.g. MainActivity.java becomes
                        // replaceflag_MainActivity.java, and its class name is keyed so references
                        // follow.
                        fi.MoveTo(fi.DirectoryName + "\\" + newName + fi.Extension);
                    }
                }

                //扫描 java类 需要特俗处理
                string pn = fi.DirectoryName;
                if (pn.Contains("java") || pn.Contains("aidl") || pn.Contains("kotlin"))
                {//需要先知道真实的包名
                    // The folder path relative to java/aidl/kotlin becomes the package, e.g.
                    // java\com\foo gives "com.foo". It is mapped to
                    // "replaceflag_com.replaceflag_foo".
                    string pnn = pn.Replace(projDir + "java\\", "").Replace(projDir + "aidl\\", "").Replace(projDir + "kotlin\\", "").Replace("\\", ".");
                    string pattern2 = "";
                    foreach(string replag in pnn.Split('.'))
                    {
                        if (!needRepPath.ContainsKey(replag))
                            needRepPath[replag] = getNewStr(replag);

                        pattern2 += (pattern2 == "" ? "" : ".") + needRepPath[replag];
                    }

                    if (!needRepResName.ContainsKey(pnn) && !pnn.Contains(replagstr))
                        needRepResName[pnn] = pattern2;
                }
            }
            #endregion
        }//扫描目录文件名完成

        #region 包名决定的目录 需要特殊处理
        DirectoryInfo[] fis2 = new DirectoryInfo(projDir).GetDirectories("*.*", SearchOption.AllDirectories);
        foreach (DirectoryInfo di in fis2)
        {
            string pn = di.FullName;
            if (pn.Contains("java") || pn.Contains("aidl") || pn.Contains("kotlin"))
            {//需要先知道真实的包名
                if (!pn.Contains(replagstr))
                {
                    // The source root is removed without its trailing backslash, so pnn starts
                    // with "." and the first split item is empty. That empty item is skipped
                    // below.
                    string pnn = pn.Replace(projDir + "java", "").Replace(projDir + "aidl", "").Replace(projDir + "kotlin", "").Replace("\\", ".");

                    // Only the segments after the source root are renamed, one by one.
                    string t = pn.Substring(0, pn.Length - pnn.Length);
                    if (!pnn.Equals(""))
                    {
                        string[] pnns = pnn.Split('.');
                        int level = 0;
                        pn = t;
                        foreach (string replag in pnns)
                        {
                            level++;
                            if (!replag.Equals(""))
                            {
                                if (!needRepPath.ContainsKey(replag))
                                    needRepPath[replag] = getNewStr(replag);

                                t += "\\" + needRepPath[replag];
                                // The last segment is left unrenamed in the key. The key then
                                // names where this folder will sit once its parents have been
                                // moved.
                                pn += "\\" + (level < pnns.Length ? needRepPath[replag] + "" : replag);
                            }
                        }
                        // e.g. key java\replaceflag_com\foo, value
                        // java\replaceflag_com\replaceflag_foo.
                        needRepDir[pn] = t;
                    }
                }

            }
        }

        #endregion

        string[] s1 = new string[needRepResName.Count];
        needRepResName.Keys.CopyTo(s1, 0);

        // Longest names are replaced first, so "app_name_long" is rewritten before "app_name" can
        // break it apart.
        var s12 = s1.OrderByDescending(a => a.Length).ToArray();

        FileInfo[] fis3 = new DirectoryInfo(projDir).GetFiles("*.*", SearchOption.AllDirectories);
        foreach (FileInfo fi in fis3)
        {
            if (fi.Extension.Equals(".xml") || fi.Extension.Equals(".java") || fi.Extension.Equals(".aidl") || fi.Extension.Equals(".kt"))
            {
                bool isWrite=false;
                string fileinner = getFileInnerTxt(fi.FullName);
                foreach (string replag in s12)
                {
                    string resid = needRepResName[replag] + "";
                    if (fileinner.Contains(replag))
                    {
                        // Single-character names are skipped unless they contain "_". "AppTheme"
                        // is never rewritten inside file contents.
                        if ((replag.Length > 1 && !replag.Equals("AppTheme")) || replag.Contains("_"))//排除短字符串
                        {
                            isWrite = true;
                            fileinner = fileinner.Replace(replag, resid);
                        }
                    }
                }
                // A name that already appeared marked in the text gains the prefix twice, e.g.
                // "replaceflag_replaceflag_foo". This collapses it back to one prefix.
                if (fileinner.Contains(replagstr + replagstr))
                { //可能之前替换过资源，可能会出现双replaceflag 这里去 防止多余替换
                    fileinner = fileinner.Replace(replagstr + replagstr, replagstr);
                }
                // The file is written only when at least one name matched.
                if (isWrite)
                {
                    writeFileWithXmlNS(fi.FullName, fileinner);
                }
            }//替换完毕

            // Every file under main gets the current time, whether rewritten or not.
            fi.CreationTime = DateTime.Now;
            fi.LastWriteTime = DateTime.Now;
            fi.LastAccessTime = DateTime.Now;
        }//替换完成 
         //替换引用文件名及包名


        #region 改build.gradle文件

        string gfp = rootDir + "app\\build.gradle";
        // Unlike the source pass, only single-character names are excluded here.
        string gfpTxt = getFileInnerTxt(gfp);
        foreach (string replag in s12)
        {
            String repResName = needRepResName[replag] + "";
            if (gfpTxt.Contains(replag) && replag.Length > 1)
            {
                gfpTxt = gfpTxt.Replace(replag, repResName);
            }
        }
        // Always written, even when nothing matched.
        writeFileWithXmlNS(gfp, gfpTxt);
        #endregion

        string[] s2 = new string[needRepDir.Count];
        needRepDir.Keys.CopyTo(s2, 0);

        // Shortest paths move first, so parents are renamed before their children. Each child key
        // already assumes its parents' new names.
        var s32 = s2.OrderBy(a => a.Length).ToArray();
        foreach (string replag in s32)
        {
            try
            {
                string repPath = needRepDir[replag] + "";
                String srcPathToBeCopied = @"" + replag; // source path
                String destPathToBeCopied = @"" + repPath; // destination path

                DirectoryInfo di = new DirectoryInfo(srcPathToBeCopied);

                if (di.Exists)
                {
                    di.MoveTo(destPathToBeCopied);//移动文件 
                }
                // After MoveTo, di refers to the new path. If the source was missing, these
                // setters throw and the catch below skips that directory.
                di.CreationTime = DateTime.Now;
                di.LastWriteTime = DateTime.Now;
                di.LastAccessTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.printStackTrace();
            }
        }
    }

    /// <summary>
    /// Existing files at the destination are overwritten. A file that fails to copy only raises a
    /// warning, and the copy continues.
    /// </summary>
    public static void CopyDirectory(DirectoryInfo source, DirectoryInfo destination, bool copySubDirs)
    {//source为源文件夹，destination为新的文件夹路径，如果不存在将自动创建！
        if (!destination.Exists)
            destination.Create(); //将源文件下的所有文件复制到新的路径

        FileInfo[] files = source.GetFiles();
        foreach (FileInfo fileInfo in files)
        {
            try //当期路径加文件名
            {
                fileInfo.CopyTo(destination.FullName + @"\" + fileInfo.Name, true);
            }
            catch (Exception ex)
            {
                Growl.Warning(ex.Message + "\n\n" + fileInfo.FullName);
            }
        } //如果你的目录下有文件夹则进行递归调用



        if (copySubDirs)
        {
            DirectoryInfo[] dirs = source.GetDirectories();
            foreach (DirectoryInfo dir in dirs)
            {
                string destinationDir = destination.FullName + @"\" + dir.Name;
                CopyDirectory(dir, new DirectoryInfo(destinationDir), copySubDirs);
            } //往子目录进行递归
        }
    }
    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserInfo
    {

        private string cellphoneNum;
        /// <summary>
        /// 手机号
        /// </summary>
        public string CellphoneNum
        {
            get { return cellphoneNum; }
            set { cellphoneNum = value; }
        }

        private DateTime registerTime;
        /// <summary>
        /// 注册时间
        /// </summary>
        public DateTime RegisterTime
        {
            get { return registerTime; }
            set { registerTime = value; }
        }

        private DateTime lastLoginTime;
        /// <summary>
        /// 上次登录时间
        /// </summary>
        public DateTime LastLoginTime
        {
            get { return lastLoginTime; }
            set { lastLoginTime = value; }
        }

        private string nickName;
        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName
        {
            get { return nickName; }
            set { nickName = value; }
        }

        private string userName;
        /// <summary>
        /// 真实姓名
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private DateTime birthday;
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime Birthday
        {
            get { return birthday; }
            set { birthday = value; }
        }

        private DateTime expireTime;
        /// <summary>
        /// VIP到期时间
        /// </summary>
        public DateTime ExpireTime
        {
            get { return expireTime; }
            set { expireTime = value; }
        }

        private string signature;
        /// <summary>
        /// 签名
        /// </summary>
        public string Signature
        {
            get { return signature; }
            set { signature = value; }
        }

        private string email;
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        private string headImg;
        /// <summary>
        /// 头页图
        /// </summary>
        public string HeadIMG
        {
            get { return headImg; }
            set { headImg = value; }
        }

        private string coverImg;
        /// <summary>
        /// 封面图
        /// </summary>
        public string CoverIMG
        {
            get { return coverImg; }
            set { coverImg = value; }
        }

        private int memberType;
        /// <summary>
        /// 会员类型
        /// </summary>
        public int MemberType
        {
            get { return memberType; }
            set { memberType = value; }
        }

        private string weiXin;
        /// <summary>
        /// 微信号
        /// </summary>
        public string WeiXin
        {
            get { return weiXin; }
            set { weiXin = value; }
        }

        private string qq;
        /// <summary>
        /// QQ
        /// </summary>
        public string QQ
        {
            get { return qq; }
            set { qq = value; }
        }

        private string area;
        /// <summary>
        /// 所在地区
        /// </summary>
        public string Area
        {
            get { return area; }
            set { area = value; }
        }
    }

    /// <summary>
    /// 接口返回的结果集
    /// </summary>
    public class Result
    {
        private int successCode;
        /// <summary>
        /// 1、成功  0、失败
        /// </summary>
        public int success
        {
            get { return successCode; }
            set { successCode = value; }
        }
        private string message;
        /// <summary>
        /// 返回成功和失败的说明
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }


    }
    public struct AppName
    {
        /// <summary>
        /// 语言代码：zh-cn，en，ja
        /// </summary>
        public string languageCode;

        /// <summary>
        /// 语言显示值：简体中文，English，日本語
        /// </summary>
        public string languageValue;


        public string keyName;
        /// <summary>
        /// 该语言的中文
        /// </summary>
        public string appName;
    }
    public enum SystemIconSize : int
    {
        Large = 0x0,
        Small = 0x1
    }

    ///<summary>Provides access to system-wide events.</summary>
    public static class DispatcherHelper
    {
        ///<summary>Executes all messages currently in the message queue.</summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        public static void DoEvents()
        {
            // The Background-priority callback ends the nested frame. Everything queued at a
            // higher priority runs before this returns.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(HandleFrameCallback), frame);
            // If the dispatcher cannot push a frame, for example while processing is disabled, the
            // call returns without pumping.
            try { Dispatcher.PushFrame(frame);}
            catch (InvalidOperationException) { }
        }

        private static object HandleFrameCallback(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;

            return null;
        }
    }
}
