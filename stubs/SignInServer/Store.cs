// Stand-in for the account server's database (the real server can't be had): the users and the home
// info (articles, newest version) kept as JSON files in the data folder.
using System.Text.Json;

namespace SignInServer
{
    /// <summary>One account: the fields of the client's Common.UserInfo plus what only the server keeps.</summary>
    public class User
    {
        public string CellphoneNum { get; set; } = "";
        public DateTime RegisterTime { get; set; }
        public DateTime LastLoginTime { get; set; }
        public string NickName { get; set; } = "";
        public string UserName { get; set; } = "";
        public DateTime Birthday { get; set; }
        public DateTime ExpireTime { get; set; }
        public string Signature { get; set; } = "";
        public string Email { get; set; } = "";
        public string HeadIMG { get; set; } = "";
        public string CoverIMG { get; set; } = "";
        /// <summary>0 ordinary, 1 monthly, 2 yearly, 3 permanent. No request of this stand-in changes it.</summary>
        public int MemberType { get; set; }
        public string WeiXin { get; set; } = "";
        public string QQ { get; set; } = "";
        public string Area { get; set; } = "";
        /// <summary>The password as the client sends it (the MD5 hex of the typed password).</summary>
        public string Password { get; set; } = "";
        public string Serial { get; set; } = "";
        public string Vendor { get; set; } = "";
    }

    public class Article
    {
        public string Title { get; set; } = "";
        /// <summary>Absolute, or relative to the server root.</summary>
        public string Url { get; set; } = "";
        public string Body { get; set; } = "";
    }

    public class Site
    {
        public List<Article> Articles { get; set; } = new List<Article>();
        public string Version { get; set; } = "1.0.0.0";
        public string UpdateUrl { get; set; } = "download/setup.zip";
        public bool IsMustUpdate { get; set; }
        public string Memo { get; set; } = "";
    }

    public class Store
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
        private readonly string usersPath;
        private readonly List<User> users;
        public readonly string DataDir;
        public readonly Site Site;

        public Store(string dataDir)
        {
            DataDir = dataDir;
            Directory.CreateDirectory(dataDir);
            usersPath = Path.Combine(dataDir, "users.json");
            users = File.Exists(usersPath) ? JsonSerializer.Deserialize<List<User>>(File.ReadAllText(usersPath)) : new List<User>();
            string sitePath = Path.Combine(dataDir, "site.json");
            if (!File.Exists(sitePath))
            {
                Site seed = new Site { Memo = "" };
                seed.Articles.Add(new Article { Title = "入门：反编译、修改、回编译并签名", Url = "Detail.aspx?id=1", Body = "打开APK后点击“反编译”，修改项目文件，再点击“重新打包”，工具会回编译、对齐并签名。" });
                seed.Articles.Add(new Article { Title = "通过adb管理手机上的应用和文件", Url = "Detail.aspx?id=2", Body = "连接手机后可以查看已安装的应用、导出安装包、浏览和上传文件、截屏。" });
                seed.Articles.Add(new Article { Title = "VIP会员说明", Url = "help/MemberTips.aspx", Body = "" });
                File.WriteAllText(sitePath, JsonSerializer.Serialize(seed, Options));
            }
            Site = JsonSerializer.Deserialize<Site>(File.ReadAllText(sitePath));
        }

        public User Find(string userName)
        {
            lock (users)
            {
                return users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>Adds the user unless the name is taken; false when taken.</summary>
        public bool Add(User user)
        {
            lock (users)
            {
                if (Find(user.UserName) != null) return false;
                users.Add(user);
                Save();
                return true;
            }
        }

        /// <summary>Writes all users (after a change to one of them).</summary>
        public void Save()
        {
            lock (users)
            {
                string tmp = usersPath + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(users, Options));
                File.Move(tmp, usersPath, true);
            }
        }
    }
}
