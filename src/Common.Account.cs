using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml;
using ApkHelper.Tools;
using ApkHelper.Windows;

/// <summary>
/// The account: the user logged in, the stored login, and the gates of login and membership.
/// </summary>
public partial class Common
{
    /// <summary>The user logged in, or null.</summary>
    public static UserInfo loginUser;

    /// <summary>Where this copy of the program comes from, sent with a registration.</summary>
    public static string vendor = Setting("vendor", "ApkHelper");

    public static bool isLogin()
    {
        return loginUser != null;
    }

    /// <summary>
    /// Applies a login: reads the &lt;Userinfo&gt; of a server reply (or a bare &lt;Userinfo&gt;) into
    /// loginUser, each element into the UserInfo property of its name.
    /// </summary>
    public static void setLogoinInfo(string loginXml)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(loginXml);
        XmlNode info = doc.SelectSingleNode("//Userinfo");
        if (info == null)
        {
            return; // a reply without the user's data (a password change) keeps the user
        }
        UserInfo user = new UserInfo();
        foreach (XmlNode field in info.ChildNodes)
        {
            PropertyInfo p = typeof(UserInfo).GetProperty(field.Name);
            if (p != null && field.InnerText != "")
            {
                p.SetValue(user, Convert.ChangeType(field.InnerText, p.PropertyType, CultureInfo.InvariantCulture));
            }
        }
        loginUser = user;
    }

    /// <summary>
    /// Applies a stored login (setting "LoginInfo": Encode(reply + "||" + serial)) when the serial
    /// it carries is this machine's; a login stored on another machine does not hold.
    /// </summary>
    public static bool LoadLoginInfo(string stored)
    {
        string text = Decode(stored);
        int at = text.LastIndexOf("||");
        if (at < 0 || text.Substring(at + 2) != DiskHelper.GetDiskInfo())
        {
            return false;
        }
        setLogoinInfo(text.Substring(0, at));
        return isLogin();
    }

    public static void logout()
    {
        loginUser = null;
        SetConfig("LoginInfo", "");
    }

    /// <summary>Logged in? If not and showTips, the user is told and may log in.</summary>
    public static bool CheckLogin(bool showTips = false)
    {
        if (isLogin())
        {
            return true;
        }
        if (showTips)
        {
            ShowLoginTips();
        }
        return false;
    }

    /// <summary>
    /// A member's function: passes for a logged-in user whose membership holds (monthly and yearly
    /// until they expire, permanent always). Others are refused; told when showTips.
    /// </summary>
    public static bool CheckPermission(bool showTips = false)
    {
        if (!CheckLogin(showTips))
        {
            return false;
        }
        int type = loginUser.MemberType;
        if (type == 3 || ((type == 1 || type == 2) && loginUser.ExpireTime > DateTime.Now))
        {
            return true;
        }
        if (showTips)
        {
            ShowMemberTips();
        }
        return false;
    }

    /// <summary>The editor's member functions: the membership rule, the user told when refused.</summary>
    public static bool IsCommentPrompt()
    {
        return CheckPermission(true);
    }

    public static string Encode(string s)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
    }

    public static string Decode(string s)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(s));
    }

    public static string formatDateTime(DateTime t)
    {
        return t.ToString("yyyy-MM-dd");
    }

    /// <summary>Opens the page in the browser.</summary>
    public static void goUrl(string url)
    {
        ApkHelper.View.OpenUrlHelper.OpenUrlInNewWindow(url);
    }

    public static string GetVersion()
    {
        return typeof(Common).Assembly.GetName().Version.ToString();
    }

    public static void UnZip(string zipFile, string outDir, object callback)
    {
        CompressionHelper.ExtractZIP(zipFile, "", outDir, callback);
    }

    // WPF: kept apart so the gates run where WPF does not.
    private static void ShowLoginTips()
    {
        if (MessageBox.Show("该功能需要登录后使用，您要现在登录吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            new LoginDialog().ShowDialog();
        }
    }

    private static void ShowMemberTips()
    {
        if (MessageBox.Show("该功能仅限VIP用户使用，您要现在升级VIP服务吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            new PayDialog().ShowDialog();
        }
    }
}
