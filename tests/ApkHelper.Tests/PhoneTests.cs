using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ApkHelper.Tests
{
    [Collection("Adb")]
    public class PhoneTests
    {
        [Fact]
        public void ParseDevices_KeepsReadyDevices_WifiSerialIsNotUsb()
        {
            var devices = Common.ParseDevices("* daemon started successfully\r\nList of devices attached\r\n"
                + "emulator-5554\tdevice\r\n192.168.1.5:5555\tdevice\r\n"
                + "ZX1\toffline\r\nZX2\tunauthorized\r\n\r\n");
            Assert.Equal(new[] { "emulator-5554", "192.168.1.5:5555" }, devices.Select(d => d.Ip));
            Assert.True(devices[0].DeviceType);
            Assert.Equal("emulator-5554", devices[0].Display);
            Assert.False(devices[1].DeviceType);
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
        public void GetAppInfo1_PullsTheApkFromTheChosenDevice_IntoTheAppDirAndItsIni_ThenReadsTheIni()
        {
            using (TempProject t = new TempProject().Write("device/data/app/com.example.game/base.apk", "apk bytes")
                .Write("my apps/com.example.cached.ini", "AppName=Cached\n"))
            {
                string dir = t.Dir + "my apps"; // made at start by MainWindow
                Environment.SetEnvironmentVariable("ADB_STUB_DEVICE", t.Dir + "device");
                Common.Adb = StandInAdb();
                Common.appDir = dir;
                AdbHelper.Device = "";
                string serial = Assert.Single(Common.ParseDevices(AdbHelper.AdbCmd("devices"))).Ip;

                AdbHelper.Device = "no-such-device";
                Common.getAppInfo1("com.example.game");
                Assert.False(File.Exists(Path.Combine(dir, "com.example.game.apk")));

                AdbHelper.Device = serial;
                Common.getAppInfo1("com.example.game");
                Assert.Equal("apk bytes", File.ReadAllText(Path.Combine(dir, "com.example.game.apk")));
                Assert.True(File.Exists(Path.Combine(dir, "com.example.game.ini")));

                Common.getAppInfo1("com.example.unknown");
                Assert.False(File.Exists(Path.Combine(dir, "com.example.unknown.apk")));

                Assert.Equal("Cached", Common.getAppInfo1("com.example.cached").getAppName());
                Assert.False(File.Exists(Path.Combine(dir, "com.example.cached.apk")));
            }
        }

        [Fact]
        public void InstallThenStart_TheBuiltApkIsInstalledWithR_TheStartComponentIsConfigIniPackageAndManifestLauncher_DebugForwardsToItsPid()
        {
            using (TempProject t = new TempProject().Write("com.demo.app.apk", "apk").Write("prj/Config.ini", "PackageName=com.demo.app\n")
                .Write("prj/AndroidManifest.xml", "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" package=\"com.demo.app\"><application>"
                    + "<activity android:name=\".Main\"><intent-filter><action android:name=\"android.intent.action.MAIN\"/>"
                    + "<category android:name=\"android.intent.category.LAUNCHER\"/></intent-filter></activity></application></manifest>"))
            {
                Environment.SetEnvironmentVariable("ADB_STUB_DEVICE", t.Dir + "device");
                Common.Adb = StandInAdb();
                AdbHelper.Device = "";
                string output = null;
                ManualResetEvent done = new ManualResetEvent(false);
                CommandRunner install = new CommandRunner("install -r \"" + t.Dir + "com.demo.app.apk\"");
                install.OnCompleted += (s, e) => { output = (string)s; done.Set(); };
                Assert.True(done.WaitOne(20000));
                Assert.Contains("Success", output);
                Assert.Equal("apk", File.ReadAllText(t.Dir + "device/data/app/com.demo.app/base.apk"));
                string late = null;
                install.OnCompleted += (s, e) => late = (string)s; // added after the end: called at once
                Assert.Equal(output, late);

                Assert.Equal("com.demo.app/com.demo.app.Main", AdbAction.GetStartComponent(t.Dir + "com.demo.app.apk", t.Dir + "prj/"));
                // The debug start: the app started with -D gets its debug port forwarded to its pid.
                AdbHelper.AdbCmd("shell am start -D -n com.demo.app/com.demo.app.Main");
                SelectApkPanel.packageName = "com.demo.app";
                AdbAction.Instance.StartDebug();
                Assert.EndsWith(" jdwp:" + AdbHelper.AdbCmd("shell pidof com.demo.app"), AdbHelper.AdbCmd("forward --list"));
            }
        }

        /// <summary>The built adb stand-in (stubs/AdbDevice), found from the test assembly: the repo root is above tests/.</summary>
        private static string StandInAdb()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
            }
            string bin = Path.Combine(dir, "stubs", "AdbDevice", "bin", "Debug", "net10.0");
            return File.Exists(Path.Combine(bin, "adb.exe")) ? Path.Combine(bin, "adb.exe") : Path.Combine(bin, "adb");
        }
    }
}
