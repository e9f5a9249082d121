using System;
using System.Diagnostics;
using System.IO;
using ApkHelper.Domain;
using Xunit;

namespace ApkHelper.Tests
{
    public class PackagingTests
    {
        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pkg" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void Channel_KeyIsFoundInTheManifest_AndTheChannelPutAtItsKey()
        {
            string dir = NewDir();
            string manifest = "<application>\n<meta-data android:name=\"APP_KEY\" android:value=\"1\"/>\n<meta-data android:value=\"old\"\n  android:name=\"UMENG_CHANNEL\"/>\n</application>";
            File.WriteAllText(dir + "AndroidManifest.xml", manifest);
            string key = Common.GetApkChannelKey(dir + "AndroidManifest.xml");
            Assert.Equal("UMENG_CHANNEL", key);
            Assert.Equal(manifest.Replace("\"old\"", "\"c7\""), FileExecuteHelper.changeApkChanels(manifest, key, "c7"));
            Assert.Equal("<string name=\"channel\">c7</string>", FileExecuteHelper.changeApkChanels("<string name=\"channel\">old</string>", "channel", "c7"));
            Assert.Equal("a=1\r\nCHANNEL = c7\r\n", FileExecuteHelper.changeApkChanels("a=1\r\nCHANNEL = old\r\n", "CHANNEL", "c7"));
            File.WriteAllText(dir + "AndroidManifest.xml", "<manifest><application/></manifest>");
            Assert.Equal("", Common.GetApkChannelKey(dir + "AndroidManifest.xml"));
        }

        [Fact]
        public void ProjectLock_LocksOnlyWhileAnotherLiveProcessHoldsIt()
        {
            string dir = NewDir();
            Assert.Equal("", PackageHelper.GetProjectLock(dir));
            File.WriteAllText(dir + "build.lock", Process.GetCurrentProcess().Id.ToString());
            Assert.False(PackageHelper.IsLocked(PackageHelper.GetProjectLock(dir), "a.apk"));
            Assert.False(PackageHelper.IsLocked(int.MaxValue.ToString(), "a.apk"));
            using (Process other = Process.Start(new ProcessStartInfo("sleep", "20") { UseShellExecute = false }))
            {
                Assert.True(PackageHelper.IsLocked(other.Id.ToString(), "a.apk"));
                other.Kill();
            }
        }

        [Fact]
        public void DecompiledProject_GivesVersionName()
        {
            string dir = NewDir();
            File.WriteAllText(dir + "apktool.yml", "version: 2.6.1\nversionInfo:\n  versionCode: '12'\n  versionName: 1.2.3\n");
            Assert.Equal("1.2.3", new PackageInfo(dir, 0).getAPKVersionName());
        }
    }
}
