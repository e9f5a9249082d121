using Xunit;

namespace ApkHelper.Tests
{
    public class CommonTablesTests
    {
        [Fact]
        public void UsesPermission_KnownGetsItsText_UnknownGetsFallback()
        {
            Assert.Equal("允许程序写短信", Common.getUsesPermission("android.permission.WRITE_SMS"));
            Assert.Equal("未知权限", Common.getUsesPermission("android.permission.NOT_A_PERMISSION"));
        }

        [Fact]
        public void Languages_FolderNamesAndServiceCodes()
        {
            Assert.Equal("中文（中国）", Common.getLaunguages()["values-zh-rCN"]);
            Assert.Equal("默认", Common.getLaunguages()["values"]);
            Assert.Equal("日语", Common.getLaunguagesBaidu()["jp"]);
            Assert.Same(Common.getLaunguages(), Common.getLaunguages());
        }

        [Fact]
        public void GbEncoding_EscapesWithFourHexDigits_KeepsAsciiAndJoinsLines()
        {
            Assert.Equal("ab\\u4E2D\\u00E9c1d", Common.gbEncoding("ab中é\r\nc1\nd"));
        }

        [Fact]
        public void RealPath_RelativeIsJoined_AbsoluteIsKept()
        {
            Assert.Equal("D:\\work\\app\\res\\values", Common.getRealPath("D:\\work\\app\\", "res\\values"));
            Assert.Equal("C:\\apk\\res", Common.getRealPath("D:\\work\\app\\", "C:\\apk\\res"));
        }

        [Fact]
        public void RedirectUrl_IsUnderTheServerRoot()
        {
            Assert.Equal(Common.webRoot + "api/redirect.aspx?flag=help", Common.getRedirectUrl("help"));
            Assert.EndsWith("/", Common.webRoot);
        }
    }
}
