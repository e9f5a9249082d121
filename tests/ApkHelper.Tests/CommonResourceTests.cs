using System.IO;
using Xunit;

namespace ApkHelper.Tests
{
    /// <summary>Resource ids and the Gradle conversion (Common.4.cs, Common.5.cs).</summary>
    [Collection("SelectApkPanel")]
    public class CommonResourceTests
    {
        [Fact]
        public void FixResourceId_DropsLibraryResources_AndMendsSources()
        {
            using (var p = new TempProject()
                .Write("public.xml", "<resources><public type=\"string\" name=\"a\" id=\"0x7f0b0000\" /></resources>")
                .Write("res/values/styles.xml", "<resources><style name=\"Theme.AppCompat.Light\" /><style name=\"AppTheme\" /></resources>")
                .Write("res/values/strings.xml", "<resources><string name=\"abc_action_bar_home\">h</string><string name=\"app_name\">A</string></resources>")
                .Write("res/layout/main.xml", "<Button android:id=\"@id/ok\" />")
                .Write("java/a/Main.java", "v.setVisibility(8);")
                .Write("java/a/R.java", "class R {}")
                .Write("java/a/Outer.java", "class Outer {\n// x\nstatic class AnonymousClass1 {}\n}")
                .Write("res/raw/x.txt", ""))
            {
                Directory.CreateDirectory(p.Dir + "res/empty");
                Common.fixResourceID(p.Dir, p.Dir + "public.xml");
                Assert.DoesNotContain("Theme.AppCompat.Light", p.Read("res/values/styles.xml"));
                Assert.Contains("AppTheme", p.Read("res/values/styles.xml"));
                Assert.DoesNotContain("abc_", p.Read("res/values/strings.xml"));
                Assert.Contains("app_name", p.Read("res/values/strings.xml"));
                Assert.Contains("@+id/ok", p.Read("res/layout/main.xml"));
                Assert.Contains("setVisibility(View.GONE)", p.Read("java/a/Main.java"));
                Assert.Equal("class Outer {\n// x\nstatic class AnonymousClass1 {}\n}", p.Read("java/a/Outer.java"));
                Assert.False(p.Exists("java/a/R.java") || p.Exists("res/empty"));
            }
        }

        [Fact]
        public void ClearXmlTag_RemovesNodesWhoseNameStartsWithAFlag()
        {
            using (var p = new TempProject()
                .Write("m.xml", "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\"><application><activity android:name=\"com.umeng.A\" /><!-- c --><activity android:name=\"com.app.Main\" /></application></manifest>")
                .Write("r.xml", "<resources><string name=\"abc_x\">1</string><string name=\"y\">2</string></resources>"))
            {
                string xml = Common.clearXmlTag(p.Dir + "m.xml", "application", new[] { "com.umeng" });
                Assert.DoesNotContain("com.umeng", xml);
                Assert.Contains("com.app.Main", p.Read("m.xml"));
                Assert.DoesNotContain("abc_x", Common.clearXmlTag(p.Dir + "r.xml", "", new[] { "abc_" }));
            }
        }

        [Fact]
        public void AutoAddReplaceFlag_MarksResourceNamesAndTheirReferences()
        {
            using (var p = new TempProject()
                .Write("app/src/main/res/values/strings.xml", "<resources><string name=\"app_name\">A</string><string name=\"replaceflag_done\">B</string></resources>")
                .Write("app/src/main/res/layout/activity_main.xml", "<TextView android:text=\"@string/app_name\" />")
                .Write("app/build.gradle", "resValue \"string\", \"app_name\", \"A\""))
            {
                Common.autoAddReplaceFlag(p.Dir);
                string strings = p.Read("app/src/main/res/values/strings.xml");
                Assert.Contains("name=\"replaceflag_app_name\"", strings);
                Assert.Contains("name=\"replaceflag_done\"", strings);
                Assert.Contains("@string/replaceflag_app_name", p.Read("app/src/main/res/layout/replaceflag_activity_main.xml"));
                Assert.Contains("\"replaceflag_app_name\"", p.Read("app/build.gradle"));
            }
        }

        [Fact]
        public void ResSearchKey_FindsThePublicIdOfTheBaseType()
        {
            using (var p = new TempProject().Write("res/values/public.xml", "<resources><public type=\"drawable\" name=\"ic\" id=\"0x7f020001\" /></resources>"))
            {
                SelectApkPanel.apkSourcePath = p.Dir;
                Assert.Equal("[res]0x7f020001/ic", Common.getResSearchKey("drawable-hdpi", "ic"));
                Assert.Equal("other", Common.getResSearchKey("drawable", "other"));
            }
        }
    }
}
