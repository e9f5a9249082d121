using System.IO;
using System.Text;
using Xunit;

namespace ApkHelper.Tests
{
    public class CommonFileTests
    {
        [Fact]
        public void GetEncoding_ReadsTheBom_ReadFileUsesIt()
        {
            using (var p = new TempProject())
            {
                File.WriteAllText(p.Dir + "u8.txt", "中文", new UTF8Encoding(true));
                File.WriteAllText(p.Dir + "u16.txt", "中文", Encoding.Unicode);
                File.WriteAllBytes(p.Dir + "plain.txt", new byte[] { 0x61, 0x62 });
                Assert.Equal(Encoding.UTF8.WebName, Common.GetEncoding(p.Dir + "u8.txt").WebName);
                Assert.Equal(Encoding.Unicode, Common.GetEncoding(p.Dir + "u16.txt"));
                Assert.Equal(Encoding.Default, Common.GetEncoding(p.Dir + "plain.txt"));
                Assert.Equal("中文", Common.ReadFile(p.Dir + "u8.txt"));
                Assert.Equal("中文", Common.ReadFile(p.Dir + "u16.txt"));
                Assert.Equal("ab", Common.ReadFile(p.Dir + "plain.txt"));
                Assert.Equal("", Common.ReadFile(p.Dir + "missing.txt"));
            }
        }

        [Fact]
        public void CopyDirectory_OverwritesAndRecursesOnlyWhenAsked()
        {
            using (var p = new TempProject().Write("src/a.txt", "new").Write("src/sub/b.txt", "b").Write("dst/a.txt", "old"))
            {
                Common.CopyDirectory(new DirectoryInfo(p.Dir + "src"), new DirectoryInfo(p.Dir + "dst"), true);
                Common.CopyDirectory(new DirectoryInfo(p.Dir + "src"), new DirectoryInfo(p.Dir + "flat"), false);
                Assert.Equal("new", p.Read("dst/a.txt"));
                Assert.Equal("b", p.Read("dst/sub/b.txt"));
                Assert.True(p.Exists("flat/a.txt") && !p.Exists("flat/sub"));
            }
        }

        [Fact]
        public void Ini_MissingGivesDefault_WriteMakesFolderReplacesKeyKeepsOthers()
        {
            using (var p = new TempProject())
            {
                string ini = p.Dir + "prj/Config.ini";
                Assert.Equal("def", Common.ReadValueFromIni(ini, "PackageName", "def"));
                Common.WriteValueToIni(ini, "PackageName", "com.a");
                Common.WriteValueToIni(ini, "AppName", "A");
                Common.WriteValueToIni(ini, "PackageName", "com.b");
                Assert.Equal("com.b", Common.ReadValueFromIni(ini, "PackageName", ""));
                Assert.Equal("A", Common.ReadValueFromIni(ini, "AppName", ""));
                Assert.Equal(2, File.ReadAllLines(ini).Length);
            }
        }
    }
}
