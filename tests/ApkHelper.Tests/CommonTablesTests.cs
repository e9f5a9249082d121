using Xunit;

namespace ApkHelper.Tests
{
    public class CommonTablesTests
    {
        [Fact]
        public void LookUpTables_PermissionKnownOrFallback_LanguageFoldersAndServiceCodes()
        {
            Assert.Equal("允许程序写短信", Common.getUsesPermission("android.permission.WRITE_SMS"));
            Assert.Equal("未知权限", Common.getUsesPermission("android.permission.NOT_A_PERMISSION"));
            Assert.Equal("中文（中国）", Common.getLaunguages()["values-zh-rCN"]);
            Assert.Equal("默认", Common.getLaunguages()["values"]);
            Assert.Equal("日语", Common.getLaunguagesBaidu()["jp"]);
        }

        [Fact]
        public void GbEncoding_EscapesWithFourHexDigits_KeepsAsciiAndJoinsLines()
        {
            Assert.Equal("ab\\u4E2D\\u00E9c1d", Common.gbEncoding("ab中é\r\nc1\nd"));
        }

        [Fact]
        public void FilterString_EscapesEveryRegexCharacter()
        {
            string text = "a.b*(c)|d\\e+[f]";
            Assert.Matches("^" + Common.FilterString(text) + "$", text);
            Assert.DoesNotMatch("^" + Common.FilterString(text) + "$", "axb*(c)|d\\e+[f]");
        }

        [Fact]
        public void RealPath_RelativeIsJoined_AbsoluteIsKept()
        {
            Assert.Equal("D:\\work\\app\\res\\values", Common.getRealPath("D:\\work\\app\\", "res\\values"));
            Assert.Equal("C:\\apk\\res", Common.getRealPath("D:\\work\\app\\", "C:\\apk\\res"));
        }
    }
}
