// Stand-in for the program's account web server (sign-in, register, profile, home info, pages, the
// pay page: always unpaid) and for its translation service; neither can be had here.
// Start: dotnet run --project stubs/SignInServer -- 8080 [--data <folder>]
// Listens on http://127.0.0.1:<port>/ and keeps its users in <data>/users.json (default: a "data"
// folder beside the program), the articles and newest version in <data>/site.json.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;
using System.Xml.Linq;

namespace SignInServer
{
    public static class Program
    {
        private static Store store;

        public static int Main(string[] args)
        {
            int port = 8080;
            string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
                else if (!int.TryParse(args[i], out port))
                {
                    Console.Error.WriteLine("usage: SignInServer [port] [--data <folder>]");
                    return 2;
                }
            }
            store = new Store(Path.GetFullPath(dataDir));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("sign-in stand-in on http://127.0.0.1:" + port + "/, data in " + store.DataDir);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        private static void Serve(HttpListenerContext ctx)
        {
            int status = 200;
            string path = "/" + string.Join("/", ctx.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries));
            try
            {
                NameValueCollection form = ReadForm(ctx.Request);
                string root = "http://" + ctx.Request.Url.Authority + "/";
                string type = "text/xml", body;
                switch (path.ToLowerInvariant())
                {
                    case "/api/login.aspx": body = Login(form); break;
                    case "/api/register.aspx": body = Register(form); break;
                    case "/api/updateuserinfo.aspx": body = UpdateUserInfo(form); break;
                    case "/api/updatepassword.aspx": body = UpdatePassword(form); break;
                    case "/api/gethomeinfo.aspx": body = HomeInfo(form, root); break;
                    case "/api/translate.aspx": type = "application/json"; body = Translate(form); break;
                    default:
                        type = "text/html";
                        body = PageFor(path, form, root, ctx.Response);
                        if (body == null) { status = 404; body = Html("Not found", "<p>" + HttpUtility.HtmlEncode(path) + "</p>"); }
                        break;
                }
                if (body != "") Reply(ctx.Response, status, type, body);
            }
            catch (Exception ex)
            {
                status = 500;
                Reply(ctx.Response, status, "text/plain", ex.Message);
            }
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ctx.Request.HttpMethod + " " + path + " -> " + ctx.Response.StatusCode);
        }

        /// <summary>The query and, for a POST, the url-encoded form body, as one collection.</summary>
        private static NameValueCollection ReadForm(HttpListenerRequest req)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(req.Url.Query, Encoding.UTF8);
            if (req.HasEntityBody)
            {
                using StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8);
                form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd(), Encoding.UTF8));
            }
            return form;
        }

        private static void Reply(HttpListenerResponse res, int status, string type, string body)
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(body);
            res.StatusCode = status;
            res.ContentType = type + "; charset=utf-8";
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.Close();
        }

        // ---- api/*.aspx: <root><success>code</success>[<Userinfo>...</Userinfo>]</root> ----

        private static string Result(int success, User user = null, params XElement[] more)
        {
            XElement root = new XElement("root", new XElement("success", success));
            if (user != null) root.Add(Userinfo(user));
            root.Add(more);
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The Common.UserInfo fields under their property names, in their order.</summary>
        private static XElement Userinfo(User u)
        {
            string D(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss");
            return new XElement("Userinfo",
                new XElement("CellphoneNum", u.CellphoneNum), new XElement("RegisterTime", D(u.RegisterTime)),
                new XElement("LastLoginTime", D(u.LastLoginTime)), new XElement("NickName", u.NickName),
                new XElement("UserName", u.UserName), new XElement("Birthday", D(u.Birthday)),
                new XElement("ExpireTime", D(u.ExpireTime)), new XElement("Signature", u.Signature),
                new XElement("Email", u.Email), new XElement("HeadIMG", u.HeadIMG), new XElement("CoverIMG", u.CoverIMG),
                new XElement("MemberType", u.MemberType), new XElement("WeiXin", u.WeiXin),
                new XElement("QQ", u.QQ), new XElement("Area", u.Area));
        }

        private static string Field(NameValueCollection form, string key) => (form[key] ?? "").Trim();

        private static bool SamePassword(User u, string password) =>
            password != "" && string.Equals(u.Password, password, StringComparison.OrdinalIgnoreCase);

        /// <summary>UserName, Password (MD5 as the client sends it), serial, EncStr, FingerPrint: 1 + Userinfo, or 0.</summary>
        private static string Login(NameValueCollection form)
        {
            User u = store.Find(Field(form, "UserName"));
            if (u == null || !SamePassword(u, Field(form, "Password"))) return Result(0);
            u.LastLoginTime = DateTime.Now;
            if (Field(form, "serial") != "") u.Serial = Field(form, "serial");
            store.Save();
            return Result(1, u);
        }

        /// <summary>UserName, NickName, Password, Email, serial, vendor, FingerPrint: 2 + Userinfo when created, 1 when taken.</summary>
        private static string Register(NameValueCollection form)
        {
            string name = Field(form, "UserName");
            if (name == "" || Field(form, "Password") == "") return Result(0);
            DateTime now = DateTime.Now;
            User u = new User
            {
                UserName = name, NickName = Field(form, "NickName"), Email = Field(form, "Email"),
                Password = Field(form, "Password"), Serial = Field(form, "serial"), Vendor = Field(form, "vendor"),
                RegisterTime = now, LastLoginTime = now, Birthday = new DateTime(1900, 1, 1), ExpireTime = now, MemberType = 0
            };
            return store.Add(u) ? Result(2, u) : Result(1);
        }

        /// <summary>UserName, NickName, Email: 1 + the new Userinfo, or 0 for an unknown user.</summary>
        private static string UpdateUserInfo(NameValueCollection form)
        {
            User u = store.Find(Field(form, "UserName"));
            if (u == null) return Result(0);
            if (Field(form, "NickName") != "") u.NickName = Field(form, "NickName");
            if (Field(form, "Email") != "") u.Email = Field(form, "Email");
            store.Save();
            return Result(1, u);
        }

        /// <summary>user, oldpass, newpass (MD5): 1 + Userinfo, 2 when the old password is wrong, 0 for an unknown user.</summary>
        private static string UpdatePassword(NameValueCollection form)
        {
            User u = store.Find(Field(form, "user"));
            if (u == null || Field(form, "newpass") == "") return Result(0);
            if (!SamePassword(u, Field(form, "oldpass"))) return Result(2);
            u.Password = Field(form, "newpass");
            store.Save();
            return Result(1, u);
        }

        /// <summary>The user a home-info request names: UserName as given, or Base64-encoded (Common.Encode).</summary>
        private static User HomeUser(string encoded)
        {
            if (encoded == "") return null;
            User u = store.Find(encoded);
            if (u != null) return u;
            try { return store.Find(Encoding.UTF8.GetString(Convert.FromBase64String(encoded))); }
            catch (FormatException) { return null; }
        }

        private static string Absolute(string url, string root) => url.StartsWith("http") ? url : root + url;

        /// <summary>Articles, version info and, for a known user, the Userinfo.</summary>
        private static string HomeInfo(NameValueCollection form, string root)
        {
            Site site = store.Site;
            XElement articles = new XElement("ArticleInfo", site.Articles.Select(a =>
                new XElement("Article", new XElement("Title", a.Title), new XElement("Url", Absolute(a.Url, root)))));
            XElement version = new XElement("VersionInfo", new XElement("Version", site.Version),
                new XElement("UpdateUrl", Absolute(site.UpdateUrl, root)),
                new XElement("IsMustUpdate", site.IsMustUpdate ? "true" : "false"), new XElement("Memo", site.Memo));
            return Result(1, HomeUser(Field(form, "UserName")), articles, version);
        }

        /// <summary>q, from, to: one trans_result per line of q; dst is "[to] " + the line.</summary>
        private static string Translate(NameValueCollection form)
        {
            string q = form["q"] ?? "", to = Field(form, "to"), from = Field(form, "from");
            if (from == "" || from == "auto") from = q.Any(c => c >= '\u4e00' && c <= '\u9fff') ? "zh" : "en";
            if (to == "") to = "en";
            var result = q.Replace("\r", "").Split('\n').Where(l => l != "").Select(l => new { src = l, dst = "[" + to + "] " + l });
            return JsonSerializer.Serialize(new { from, to, trans_result = result },
                new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        // ---- pages the program only opens in the browser ----

        private static string Html(string title, string body) =>
            "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + HttpUtility.HtmlEncode(title) + "</title></head><body><h1>"
            + HttpUtility.HtmlEncode(title) + "</h1>" + body + "</body></html>";

        /// <summary>The page for a path, "" after a redirect, null when there is none.</summary>
        private static string PageFor(string path, NameValueCollection form, string root, HttpListenerResponse res)
        {
            List<Article> articles = store.Site.Articles;
            switch (path.ToLowerInvariant())
            {
                case "/help/membertips.aspx":
                    return Html("VIP会员说明", "<ul><li>0 普通用户：部分功能受限</li><li>1 包月VIP</li><li>2 包年VIP</li><li>3 永久VIP</li></ul>"
                        + "<p>升级请在软件首页点击“升级VIP服务”。</p>");
                case "/api/redirect.aspx":
                    res.Redirect(root + "Detail.aspx?flag=" + HttpUtility.UrlEncode(Field(form, "flag")));
                    res.Close();
                    return "";
                case "/detail.aspx":
                    if (int.TryParse(Field(form, "id"), out int id) && id >= 1 && id <= articles.Count)
                        return Html(articles[id - 1].Title, "<p>" + HttpUtility.HtmlEncode(articles[id - 1].Body) + "</p>");
                    return Html("帮助", "<ul>" + string.Concat(articles.Select(a => "<li><a href=\"" + HttpUtility.HtmlAttributeEncode(Absolute(a.Url, root))
                        + "\">" + HttpUtility.HtmlEncode(a.Title) + "</a></li>")) + "</ul>");
                case "/api/pay.aspx": // the billing stand-in: no payment is ever made, so the order stays unpaid
                case "/pay.aspx":
                    if (Field(form, "action") == "query")
                        return "<root><success>0</success></root>"; // the order is never paid
                    User u = store.Find(Field(form, "UserName"));
                    string[] kinds = { "普通用户", "包月VIP", "包年VIP", "永久VIP" };
                    int.TryParse(Field(form, "MemberType"), out int want);
                    return Html("升级VIP服务", "<p>用户：" + HttpUtility.HtmlEncode(u == null ? "（未知用户）" : u.UserName + "，现为" + kinds[u.MemberType % 4])
                        + "</p><p>升级为：" + kinds[Math.Clamp(want, 0, 3)] + "</p><p>状态：未支付（支付服务不可用，会员类型不变）</p>");
                case "/api/ssologin_wechat.aspx":
                case "/api/ssologin_qq.aspx":
                    return Html("扫码登录", "<p>此服务器不提供微信/QQ登录，请使用用户名和密码登录。</p>");
            }
            if (path.StartsWith("/download/", StringComparison.OrdinalIgnoreCase))
            {
                string file = Path.Combine(store.DataDir, "download", Path.GetFileName(path));
                if (!File.Exists(file)) return null;
                byte[] bytes = File.ReadAllBytes(file);
                res.ContentType = "application/octet-stream";
                res.ContentLength64 = bytes.Length;
                res.OutputStream.Write(bytes, 0, bytes.Length);
                res.Close();
                return "";
            }
            return null;
        }
    }
}
