using System.Linq;
using Xunit;

namespace ApkHelper.Tests
{
    public class PhoneTests
    {
        [Fact]
        public void ParseDevices_KeepsReadyDevices_WifiSerialIsNotUsb()
        {
            var devices = Common.ParseDevices("* daemon started successfully\r\nList of devices attached\r\n"
                + "emulator-5554\tdevice\r\n192.168.1.5:5555\tdevice product:x model:Pixel_7 device:y\r\n"
                + "ZX1\toffline\r\nZX2\tunauthorized\r\n\r\n");
            Assert.Equal(new[] { "emulator-5554", "192.168.1.5:5555" }, devices.Select(d => d.Ip));
            Assert.True(devices[0].DeviceType);
            Assert.Equal("emulator-5554", devices[0].Display);
            Assert.False(devices[1].DeviceType);
            Assert.Equal("Pixel 7 (192.168.1.5:5555)", devices[1].Display);
            Assert.Empty(Common.ParseDevices("List of devices attached\n\n"));
        }

        [Fact]
        public void ParseDirListing_FoldersEndWithSlash_ErrorLinesDropped()
        {
            var entries = Common.ParseDirListing("Download/\r\nmy photo.jpg\r\nls: /sdcard/secret: Permission denied\r\n\r\n");
            Assert.Equal(new[] { "Download", "my photo.jpg" }, entries.Select(e => e.Name));
            Assert.False(entries[0].IsFile);
            Assert.True(entries[1].IsFile);
        }

        [Fact]
        public void InstalledAppLine_GivesPackageName_AndQuotesAreEscapedForTheCommandLine()
        {
            var app = Common.GetAppInfoAtAppPkgsStr("com.example.game ");
            Assert.Equal("com.example.game", app.AppActualPkgName);
            Assert.Equal("com.example.game", Common.Param(app));
            Assert.Equal("'a\\\"b c'", Common.AddDoubleQuotes("'a\"b c'"));
        }
    }
}
