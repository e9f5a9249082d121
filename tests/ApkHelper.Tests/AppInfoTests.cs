using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ApkHelper.Tests
{
    [Collection("SelectApkPanel")]
    public class AppInfoTests
    {
        private const string Manifest = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" package=\"com.old.app\">\n"
            + "<application android:label=\"@string/app_name\" android:description=\"@string/desc\">\n"
            + "<activity android:name=\"com.old.app.Splash\"/>\n"
            + "<activity android:name=\".MainActivity\"><intent-filter><action android:name=\"android.intent.action.MAIN\"/>"
            + "<category android:name=\"android.intent.category.LAUNCHER\"/></intent-filter></activity>\n"
            + "<meta-data android:name=\"CHANNEL\" android:value=\"google\"/>\n<meta-data android:name=\"RES\" android:resource=\"@xml/a\"/>\n"
            + "</application>\n</manifest>\n";

        private static string Project(params string[] pathsAndTexts)
        {
            string dir = Path.Combine(Path.GetTempPath(), "appinfo_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            for (int i = 0; i < pathsAndTexts.Length; i += 2)
            {
                string file = Path.Combine(dir, pathsAndTexts[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, pathsAndTexts[i + 1]);
            }
            return dir;
        }

        private static string Strings(string name, string value)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<resources>\n    <string name=\"other\">x</string>\n    <string name=\"" + name + "\">" + value + "</string>\n</resources>\n";
        }

        private static string Read(string dir, string path)
        {
            return File.ReadAllText(Path.Combine(dir, path));
        }

        [Fact]
        public void RenamePackage_RenamesManifestSmaliPathsReferencesAndLayouts_ResetsYmlEntry()
        {
            string dir = Project("AndroidManifest.xml", Manifest,
                "smali/com/old/app/Splash.smali", ".class public Lcom/old/app/Splash;\nconst-string v0, \"com.old.app\"\ninvoke-static {}, Lcom/old/appx/U;->a()V",
                "smali_classes2/com/old/app/sub/A.smali", ".class public Lcom/old/app/sub/A;",
                "res/layout/main.xml", "<com.old.app.MyView android:id=\"@+id/v\"></com.old.app.MyView>",
                "apktool.yml", "packageInfo:\n  forcedPackageId: '127'\n  renameManifestPackage: com.other\nversionInfo:\n");

            Common.RenamePackage(dir, "com.old.app", "com.new.app", false);

            Assert.Contains("package=\"com.new.app\"", Read(dir, "AndroidManifest.xml"));
            Assert.Contains("android:name=\"com.new.app.Splash\"", Read(dir, "AndroidManifest.xml"));
            Assert.Equal(".class public Lcom/new/app/Splash;\nconst-string v0, \"com.new.app\"\ninvoke-static {}, Lcom/old/appx/U;->a()V", Read(dir, "smali/com/new/app/Splash.smali"));
            Assert.Equal(".class public Lcom/new/app/sub/A;", Read(dir, "smali_classes2/com/new/app/sub/A.smali"));
            Assert.False(Directory.Exists(Path.Combine(dir, "smali/com/old/app")));
            Assert.Equal("<com.new.app.MyView android:id=\"@+id/v\"></com.new.app.MyView>", Read(dir, "res/layout/main.xml"));
            Assert.Contains("  renameManifestPackage: null\nversionInfo:", Read(dir, "apktool.yml"));
        }

        [Fact]
        public void RenamePackage_MultiOpenKeepsCodeAndLetsTheBuildRename()
        {
            string dir = Project("AndroidManifest.xml", Manifest, "smali/com/old/app/Splash.smali", ".class public Lcom/old/app/Splash;",
                "apktool.yml", "version: 2.6.0\npackageInfo:\n  forcedPackageId: '127'\n");

            Common.RenamePackage(dir, "com.old.app", "com.new.app", true);

            Assert.Equal(Manifest, Read(dir, "AndroidManifest.xml"));
            Assert.True(File.Exists(Path.Combine(dir, "smali/com/old/app/Splash.smali")));
            Assert.Equal("version: 2.6.0\npackageInfo:\n  renameManifestPackage: com.new.app\n  forcedPackageId: '127'\n", Read(dir, "apktool.yml"));

            // A full rename afterwards starts from the package the manifest and code still carry.
            Common.RenamePackage(dir, "com.new.app", "com.third", false);
            Assert.Equal(".class public Lcom/third/Splash;", Read(dir, "smali/com/third/Splash.smali"));
            Assert.Contains("renameManifestPackage: null", Read(dir, "apktool.yml"));
        }

        [Fact]
        public void AppNames_OnePerValuesFolderWithTheLabel_NamedByLanguage_SavedBack_LiteralLabelIsOne()
        {
            string dir = Project("AndroidManifest.xml", Manifest,
                "res/values/strings.xml", Strings("app_name", "App"),
                "res/values-zh-rCN/strings.xml", Strings("app_name", "应用"),
                "res/values-xx/strings.xml", Strings("app_name", "Xx"),
                "res/values-ja/strings.xml", Strings("title", "no label here"),
                "res/values-v21/styles.xml", "<resources/>");
            SelectApkPanel.apkSourcePath = dir;

            var names = Common.LoadCompanyName(Common.GetXmlHeader(dir));

            Assert.Equal(new[] { "|默认|App", "xx|values-xx|Xx", "zh-rCN|中文（中国）|应用" },
                names.Select(n => n.languageCode + "|" + n.languageValue + "|" + n.appName).ToArray());
            Assert.All(names, n => Assert.Equal("app_name", n.keyName));

            Common.SaveAppName(dir, names[2], "新名字");
            Assert.Equal(Strings("app_name", "新名字"), Read(dir, "res/values-zh-rCN/strings.xml"));
            Assert.Equal(Strings("app_name", "App"), Read(dir, "res/values/strings.xml"));

            // A literal label is the one name.
            File.WriteAllText(Path.Combine(dir, "AndroidManifest.xml"), Manifest.Replace("@string/app_name", "My App"));
            Assert.Equal("My App", Assert.Single(Common.LoadCompanyName(Common.GetXmlHeader(dir))).appName);
        }

        [Fact]
        public void LaunchActivityIsMadeFull_DescriptionIsResolved()
        {
            string dir = Project("AndroidManifest.xml", Manifest, "res/values/strings.xml", Strings("desc", "A tool"));

            Assert.Equal("com.old.app.MainActivity", Common.GetLaunchActivity(dir));
            Assert.Equal("A tool", Common.GetAppDescription(dir));
        }

        [Fact]
        public void MetaData_ValueEntriesAreSaved_ResourceEntriesAreNot()
        {
            string dir = Project("AndroidManifest.xml", Manifest);
            string manifest = Path.Combine(dir, "AndroidManifest.xml");

            Assert.Equal(2, XmlHelper.GetNodeList(manifest, "meta-data").Count);
            Assert.True(XmlHelper.SetMetaData(manifest, "CHANNEL", "huawei"));
            Assert.False(XmlHelper.SetMetaData(manifest, "RES", "x"));
            // Only the value changes: the file keeps apktool's form, which the features button matches.
            Assert.Equal(Manifest.Replace("\"google\"", "\"huawei\""), File.ReadAllText(manifest));
        }

        [Fact]
        public void ReplaceAppIcon_WritesTheIconInEveryDrawableAndMipmapFolder()
        {
            string dir = Project("res/drawable-hdpi/ic_launcher.png", "old", "res/mipmap-xxhdpi/ic_launcher.png", "old",
                "res/drawable-mdpi/other.png", "keep", "res/raw/ic_launcher.png", "keep", "new.png", "NEW");

            Assert.Equal(2, Common.ReplaceAppIcon(dir, "res\\mipmap-xxhdpi\\ic_launcher.png", Path.Combine(dir, "new.png")));
            Assert.Equal("NEW", Read(dir, "res/drawable-hdpi/ic_launcher.png"));
            Assert.Equal("NEW", Read(dir, "res/mipmap-xxhdpi/ic_launcher.png"));
            Assert.Equal("keep", Read(dir, "res/raw/ic_launcher.png"));
        }

        [Fact]
        public void MergeSmali_CountsTargetFoldersAndPlacesFilesBelowTheirSmaliFolder()
        {
            string dir = Project("smali/a/A.smali", "", "smali_classes2/a/B.smali", "", "smali_classes10/a/C.smali", "", "smalix/D.txt", "");

            Assert.Equal(10, Common.GetDirCount(Common.GetStr(dir)));
            Assert.Equal(1, Common.GetDirCount("C:\\other\\smali\\com\\a\\B.smali"));
            Assert.Equal(3, Common.GetDirCount("/other/smali_classes3/com/a/B.smali"));
            Assert.Equal("com\\a\\B.smali", Common.GetSmaliPathStr("C:\\other\\smali_classes3\\com\\a\\B.smali"));
        }
    }
}
