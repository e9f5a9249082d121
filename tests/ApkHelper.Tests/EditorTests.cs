using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Data;
using System.Data.SQLite;
using System.IO;
using ApkHelper.Library;
using Xunit;

namespace ApkHelper.Tests
{
    public class EditorTests
    {
        [Fact]
        public void SmaliShownWithCharacters_SavedBackWithEscapesInsideStringsOnly()
        {
            string file = "const-string v0, \"\\u4e2d\\u6587 \\\"\\u00e9\\\"\"\r\n# 注释\n.field a:I";
            string shown = CastDiscission.TranslateUnicod2String(file);
            Assert.Equal("const-string v0, \"中文 \\\"é\\\"\"\r\n# 注释\n.field a:I", shown);
            Assert.Equal(file, Common.ToClassDisplay(shown));
        }

        [Fact]
        public void StringsAfter_TakesTextBetweenMarks_EmptyWhenAMarkIsMissing()
        {
            string call = "    invoke-virtual {p0, v0}, Lcom/a/B;->foo(Ljava/lang/String;)V";
            Assert.Equal("com/a/B;->foo", Common.StringsAfter(call, ", L", "("));
            Assert.Equal("", Common.StringsAfter(call, "type=\"", "\""));
            Assert.Equal("", Common.StringsAfter(".super Lcom/a/B", " L", ";"));
        }

        [Fact]
        public void History_CreatesFilesTable_InsertThenUpdateOneRow()
        {
            string dir = Path.Combine(Path.GetTempPath(), "edhist" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SQLiteParameter p = new SQLiteParameter("@FilePath", DbType.String) { Value = Path.Combine(dir, "a.smali") };
            SqliteHelper db = new SqliteHelper(dir);
            Assert.Null(db.query("select FilePath from Files where FilePath=@FilePath and FileType='edit'", p));
            Assert.Equal(1, db.ExecuteSql("insert into Files(FilePath,FileType,AddTime) values(@FilePath,'edit',time())", p));
            Assert.Equal(p.Value, new SqliteHelper(dir).query("select FilePath from Files where FilePath=@FilePath and FileType='edit'", p));
            Assert.Equal(1, db.ExecuteSql("update Files set AddTime=time() where FilePath=@FilePath and FileType='edit'", p));
            Assert.Equal(1L, db.query("select count(*) from Files"));
        }

        [Fact]
        public void ProjectSearch_FindsWordLines_ResourceKeyByIdAndWholeName()
        {
            string dir = Path.Combine(Path.GetTempPath(), "edsearch" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "smali"));
            File.WriteAllText(Path.Combine(dir, "smali", "A.smali"), ".class LA;\n    const v0, 0x7f0b0001\n    invoke-static {}, LB;->go()V\n");
            File.WriteAllText(Path.Combine(dir, "main.xml"), "<a t=\"@string/app\" />\n<a t=\"@string/app_name\" />\n");
            File.WriteAllBytes(Path.Combine(dir, "x.png"), new byte[] { 0x67, 0x6f });

            var hits = Common.SearchProject(dir, "go");
            Assert.Single(hits);
            Assert.Equal(3, hits[0].Line);

            hits = Common.SearchProject(dir, "[res]0x7f0b0001/app");
            Assert.Equal(2, hits.Count);
            Assert.Equal(Path.Combine(dir, "main.xml"), hits[0].File);
            Assert.Equal(1, hits[0].Line);
            Assert.Equal("0x7f0b0001", hits[1].Word);
        }

        [Fact]
        public void Format_IndentsXmlKeepingDeclaration_TrimsOtherLines()
        {
            string xml = FormatXmlCode.RestoreOriginalSmaliCodeFromOldDisplay("<?xml version=\"1.0\" encoding=\"utf-8\"?><resources><string name=\"a\">中</string></resources>");
            Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<resources>\r\n    <string name=\"a\">中</string>\r\n</resources>", xml);
            Assert.Equal(".method a()V  x\r\n.end method", FormatXmlCode.RestoreOriginalSmaliCodeFromOldDisplay(".method a()V  x  \n.end method\t"));
        }

        [Fact]
        public void Translate_PostsTextAndCodes_JoinsResults_EmptyOnErrorReply()
        {
            HttpListener listener = new HttpListener();
            int port = new Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            TranslateText.Url = "http://127.0.0.1:" + port + "/api/translate.aspx";
            Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    NameValueCollection form = new NameValueCollection();
                    foreach (string pair in new StreamReader(ctx.Request.InputStream).ReadToEnd().Split('&'))
                    {
                        form[pair.Split('=')[0]] = WebUtility.UrlDecode(pair.Split('=')[1]);
                    }
                    string reply = form["q"] == "bad" ? "{\"error_code\":\"54001\"}"
                        : "{\"from\":\"" + form["from"] + "\",\"to\":\"" + form["to"] + "\",\"trans_result\":[{\"src\":\"a\",\"dst\":\"" + form["to"] + ":" + form["q"] + "\"},{\"src\":\"b\",\"dst\":\"2\"}]}";
                    byte[] body = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                Assert.Equal("zh:Hello world\n2", TranslateText.TranslateContent("Hello world", "en", "zh"));
                Assert.Equal("", TranslateText.TranslateContent("bad", "auto", "zh"));
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
