using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using ApkHelper.Control;
using ApkHelper.Tools;

namespace ApkHelper.Windows
{
    /// <summary>The helpers of the account dialogs (log in, profile, password).</summary>
    public static class HelperMethods
    {
        public static string trim(string s)
        {
            return (s ?? "").Trim();
        }

        public static int strLen(string s)
        {
            return s.Length;
        }

        public static bool check_email(string s)
        {
            return RegexLib.IsEmail(s);
        }

        public static string Base64Encode(string s)
        {
            return Common.Encode(s);
        }

        /// <summary>MD5 of the UTF-8 text, 32 lower-case hex digits (passwords, finger prints).</summary>
        public static string MD5Encrypto(string s)
        {
            using (MD5 md5 = MD5.Create())
            {
                return Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(s)));
            }
        }

        /// <summary>This machine's key for signatures: SHA1 of its serial.</summary>
        public static string getSha1()
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return Hex(sha1.ComputeHash(Encoding.UTF8.GetBytes(getSerial())));
            }
        }

        public static string GenSig(string sha1, string s)
        {
            return MD5Encrypto(s + sha1);
        }

        private static string Hex(byte[] hash)
        {
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }

        public static string getSerial()
        {
            return DiskHelper.GetDiskInfo();
        }

        public static void setParams(Hashtable ht, string key, string value)
        {
            ht[key] = value;
        }

        /// <summary>Saves a value in the program's settings (the stored login is "LoginInfo").</summary>
        public static void setLocalData(string key, string value)
        {
            Common.SetConfig(key, value);
        }

        public static XmlDocument createXml()
        {
            return CommonMethod.xinfo();
        }

        public static void setForm(XmlDocument doc, string xml)
        {
            doc.LoadXml(xml);
        }

        public static string outputXml(XmlDocument doc)
        {
            return doc.OuterXml;
        }

        /// <summary>The text of the first element named key, or "".</summary>
        public static string extractVal(string xml, string key)
        {
            XmlDocument doc = createXml();
            setForm(doc, xml);
            XmlNode node = doc.GetElementsByTagName(key).Item(0);
            return node == null ? "" : node.InnerText;
        }

        public static string UrlEncode(string s)
        {
            return Uri.EscapeDataString(s);
        }

        public static string JsGenerateGlobalID()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static void PostAndOnFinished(DataSubmitPanel panel, string url, Hashtable postParams)
        {
            panel.Post(url, postParams);
        }

        public static void MoveFocus(UIElement e)
        {
            e.Focus();
            Keyboard.Focus(e as IInputElement);
        }

        public static void ShowBubbleOnMainWindow(string msg)
        {
            ApkHelper.Operate.ShowMessageBoxAsGreenInfo(msg);
        }

        /// <summary>The QQ/WeChat login page in a window over the main window.</summary>
        public static void ShowWeixinDialog(MainWindow owner, string url, string title)
        {
            WebBrowser browser = new WebBrowser();
            Window window = new Window { Owner = owner, Title = title, Width = 640, Height = 560, Content = browser, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            browser.Navigate(url);
            window.Show();
        }

        public static bool isPort80Occupy()
        {
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(p => p.Port == 80);
        }

        /// <summary>
        /// The local web server on port 80: a phone on the same network fetches the built APKs
        /// (Common.packagedDir) from this PC. It stops with the window.
        /// </summary>
        public static void StartIis6Server(MainWindow w)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://+:80/");
            try
            {
                listener.Start();
            }
            catch (HttpListenerException)
            {
                return; // no right to listen on port 80
            }
            w.Closed += (s, e) => listener.Close();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        ServeFile(listener.GetContext());
                    }
                }
                catch (Exception)
                {
                    // the listener was closed, or the phone went away
                }
            }) { IsBackground = true }.Start();
        }

        private static void ServeFile(HttpListenerContext ctx)
        {
            string root = Path.GetFullPath(Common.packagedDir);
            string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath.TrimStart('/'))));
            if (path.StartsWith(root) && File.Exists(path))
            {
                using (FileStream file = File.OpenRead(path))
                {
                    file.CopyTo(ctx.Response.OutputStream);
                }
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
            ctx.Response.Close();
        }
    }
}
