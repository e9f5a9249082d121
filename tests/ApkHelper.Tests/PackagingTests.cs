using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using ApkHelper.Domain;
using Xunit;

namespace ApkHelper.Tests
{
    [Collection("Tools")]
    public class PackagingTests
    {
        /// <summary>An outside tool that only logs its name and arguments (and a build's lock) to tools.log.</summary>
        private static string Tool(TempProject p, string name, string lockFile = "")
        {
            p.Write(name, "#!/bin/sh\necho \"$(basename \"$0\") $@\" >> \"" + p.Dir + "tools.log\"\ncat \"" + lockFile + "\" >> \"" + p.Dir + "tools.log\" 2>/dev/null && echo >> \"" + p.Dir + "tools.log\"\nexit 0\n");
            Process.Start("chmod", "+x \"" + p.Dir + name + "\"").WaitForExit();
            return p.Dir + name;
        }

        [Fact]
        public void Decompile_RunsApktoolD_KeepsTheApk_RepairsTheProject()
        {
            using (var p = new TempProject()
                .Write("out/res/values/strings.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<resources>\n  <string name=\"e\"></string>\n</resources>\n"))
            {
                using (ZipArchive apk = new ZipArchive(File.Create(p.Dir + "app.apk"), ZipArchiveMode.Create))
                using (StreamWriter so = new StreamWriter(apk.CreateEntry("lib/x86/libA.so").Open()))
                {
                    so.Write("so");
                }
                Common.Java = Tool(p, "java");
                Common.toolsDir = p.Dir + "tools/";
                FileExecuteHelper.UnpackApk(new SynchronizationContext(), o => { }, p.Dir + "app.apk", p.Dir + "out/", null);
                Assert.Equal("java -jar " + p.Dir + "tools/" + Common.ApkTool + " d -f " + p.Dir + "app.apk -o " + p.Dir + "out", p.Read("tools.log").Trim());
                Assert.Equal("so", p.Read("out/lib/x86/libA.so")); // from the APK kept as source.apk
                Assert.Contains("<string name=\"e\">.</string>", p.Read("out/res/values/strings.xml"));
            }
        }

        [Fact]
        public void Build_RunsTheChosenApktoolHoldingTheProjectLock_SignsV2WithApksigner_V1OnlyWithJarsigner()
        {
            using (var p = new TempProject())
            {
                string prj = p.Dir + "prj/";
                Directory.CreateDirectory(prj);
                Common.Java = Tool(p, "java", prj + "build.lock");
                Common.Jarsigner = Tool(p, "jarsigner");
                Common.toolsDir = p.Dir + "tools/";
                Common.Apksigner = p.Dir + "apksigner.jar";
                SignInfo sign = new SignInfo { KeyStore = "k.jks", StorePass = "sp", Alias = "al", KeyPass = "kp" };

                PackageHelper.BuildApk(sign, prj, new SynchronizationContext(), o => { }, null, "apktool_shaka.jar");
                PackageHelper.SignApk(sign, p.Dir + "out/a.apk", p.Dir + "in.apk", new SynchronizationContext(), o => { }, null);
                sign.UseV2Sign = false;
                PackageHelper.SignApk(sign, p.Dir + "out/a.apk", p.Dir + "in.apk", new SynchronizationContext(), o => { }, null);

                string[] log = File.ReadAllLines(p.Dir + "tools.log");
                Assert.Equal("java -jar " + p.Dir + "tools/apktool_shaka.jar b " + p.Dir + "prj", log[0]);
                Assert.Equal(Process.GetCurrentProcess().Id.ToString(), log[1]);
                Assert.Equal("java -jar " + p.Dir + "apksigner.jar sign --ks k.jks --ks-pass pass:sp --ks-key-alias al --key-pass pass:kp --v1-signing-enabled true --v2-signing-enabled true --out "
                    + p.Dir + "out/a.apk " + p.Dir + "in.apk", log[2]);
                Assert.StartsWith("jarsigner -sigalg SHA1withRSA -digestalg SHA1 -keystore k.jks", log[3]);
                Assert.Equal(4, log.Length);
                Assert.Equal("", PackageHelper.GetProjectLock(prj));
            }
        }

        [Fact]
        public void ToolThatCannotStart_TellsTheLogWhy()
        {
            var log = new System.Collections.Generic.List<string>();
            Common.Zipalign = "/no/such/zipalign";
            PackageHelper.RunAlign("-v 4 a.apk b.apk", (s, e) => log.Add(e.Data));
            Assert.StartsWith("error: /no/such/zipalign", Assert.Single(log));
        }

        [Fact]
        public void ProjectLock_LocksOnlyWhileAnotherLiveProcessHoldsIt()
        {
            Assert.False(PackageHelper.IsLocked(Process.GetCurrentProcess().Id.ToString(), "a.apk"));
            Assert.False(PackageHelper.IsLocked(int.MaxValue.ToString(), "a.apk"));
            using (Process other = Process.Start(new ProcessStartInfo("sleep", "20") { UseShellExecute = false }))
            {
                Assert.True(PackageHelper.IsLocked(other.Id.ToString(), "a.apk"));
                other.Kill();
            }
        }

        [Fact]
        public void Channel_KeyIsFoundInTheManifest_ChannelPutAtItsKey_ApkNamedByVersion()
        {
            using (var p = new TempProject())
            {
                string manifest = "<application>\n<meta-data android:name=\"APP_KEY\" android:value=\"1\"/>\n<meta-data android:value=\"old\"\n  android:name=\"UMENG_CHANNEL\"/>\n</application>";
                p.Write("AndroidManifest.xml", manifest);
                string key = Common.GetApkChannelKey(p.Dir + "AndroidManifest.xml");
                Assert.Equal("UMENG_CHANNEL", key);
                Assert.Equal(manifest.Replace("\"old\"", "\"c7\""), FileExecuteHelper.changeApkChanels(manifest, key, "c7"));
                Assert.Equal("<string name=\"channel\">c7</string>", FileExecuteHelper.changeApkChanels("<string name=\"channel\">old</string>", "channel", "c7"));
                Assert.Equal("a=1\r\nCHANNEL = c7\r\n", FileExecuteHelper.changeApkChanels("a=1\r\nCHANNEL = old\r\n", "CHANNEL", "c7"));
                p.Write("AndroidManifest.xml", "<manifest><application/></manifest>");
                Assert.Equal("", Common.GetApkChannelKey(p.Dir + "AndroidManifest.xml"));

                p.Write("apktool.yml", "version: 2.6.1\nversionInfo:\n  versionCode: '12'\n  versionName: 1.2.3\n");
                Assert.Equal("1.2.3", new PackageInfo(p.Dir, 0).getAPKVersionName());
            }
        }
    }
}
