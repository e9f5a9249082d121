using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ApkHelper.Tests
{
    /// <summary>The build-output reader and RepairResourceErrors (Common.2.cs), and fixXML (Common.3.cs).</summary>
    public class CommonRepairTests
    {
        private const string Res = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<resources>\n{0}</resources>\n";

        private static int Build(TempProject p, params string[] lines)
        {
            int rebuilt = 0;
            var log = new List<string>();
            Common.hasTriedPackage = false;
            foreach (string line in lines)
            {
                Common.ReadPackageError(line, p.Dir, log.Add, () => { rebuilt++; return true; });
            }
            Common.ReadPackageError("CheckError", p.Dir, log.Add, () => { rebuilt++; return true; });
            return rebuilt;
        }

        [Fact]
        public void MissingResources_AreCreated_AndTheBuildRunsOnceMore()
        {
            using (var p = new TempProject().Write("res/values/strings.xml", string.Format(Res, "")).Write("res/layout/main.xml", "<LinearLayout />"))
            {
                Assert.Equal(1, Build(p,
                    "W: " + p.Dir + "res/values/public.xml:7: error: Public symbol string/app_title declared here is not defined.",
                    p.Dir + "res/layout/main.xml:3: error: Error: No resource found that matches the given name (at 'layout' with value '@layout/row')."));
                Assert.Contains("<string name=\"app_title\"></string>", p.Read("res/values/strings.xml"));
                Assert.Contains("LinearLayout", p.Read("res/layout/row.xml"));
                Assert.Empty(Common.htError);
                // The retry happens once: a second failure is only reported.
                Common.ReadPackageError(p.Dir + "res/values/public.xml:7: error: Public symbol string/x declared here is not defined.", p.Dir, null, null);
                Common.ReadPackageError("CheckError", p.Dir, null, () => { Assert.Fail("no second retry"); return true; });
                Assert.Empty(Common.htError);
            }
        }

        [Fact]
        public void ApktoolFailureAlone_IsMarkedAndBuiltAgain()
        {
            using (var p = new TempProject())
            {
                Common.androlibFailed = false;
                Assert.Equal(1, Build(p, "Exception in thread \"main\" brut.androlib.AndrolibException: brut.common.BrutException: could not exec"));
                Assert.True(Common.androlibFailed);
                Assert.Empty(Common.htError);
            }
        }

        [Fact]
        public void BadLines_AreDroppedOrFilled()
        {
            string strings = string.Format(Res, "  <string name=\"a\">A</string>\n  <string name=\"b\">%s %s</string>\n");
            using (var p = new TempProject().Write("res/values/strings.xml", strings)
                .Write("res/values/dimens.xml", string.Format(Res, "  <dimen name=\"d\"></dimen>\n")))
            {
                Build(p, p.Dir + "res/values/strings.xml:4: error: Multiple substitutions specified in non-positional format; did you mean to add the formatted=\"false\" attribute?",
                    p.Dir + "res/values/dimens.xml:3: error: String types not allowed (at 'd' with value '').");
                Assert.DoesNotContain("%s", p.Read("res/values/strings.xml"));
                Assert.Contains("name=\"a\"", p.Read("res/values/strings.xml"));
                Assert.Contains(">0.0sp<", p.Read("res/values/dimens.xml"));
            }
        }

        [Fact]
        public void BadImageFiles_AreRenamedOrReplaced()
        {
            using (var p = new TempProject().Write("res/drawable/Ic_Top.png", "x").Write("res/drawable/bar.9.png", "x").Write("res/drawable/bad.png", "x")
                .Write("res/values/public.xml", string.Format(Res, "  <public type=\"drawable\" name=\"Ic_Top\" id=\"0x7f020001\" />\n")))
            {
                Assert.Equal(1, Build(p, "W: res/drawable/Ic_Top.png: Invalid file name: must contain only [a-z0-9_.]",
                    "W: ERROR: 9-patch image " + p.Dir + "res/drawable/bar.9.png malformed.",
                    "W: ERROR: Failure processing PNG image " + p.Dir + "res/drawable/bad.png"));
                Assert.Equal(new[] { "bad.png", "bar.png", "ic_top.png" }, Directory.GetFiles(p.Dir + "res/drawable").Select(Path.GetFileName).OrderBy(f => f));
                Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(p.Dir + "res/drawable/bad.png"), 1, 3));
                Assert.DoesNotContain("Ic_Top", p.Read("res/values/public.xml"));
            }
        }

        [Fact]
        public void MissingId_IsAddedToIdsAndGetsTheNextPublicId()
        {
            using (var p = new TempProject().Write("res/values/ids.xml", string.Format(Res, ""))
                .Write("res/values/public.xml", string.Format(Res, "  <public type=\"id\" name=\"a\" id=\"0x7f0b0012\" />\n  <public type=\"string\" name=\"s\" id=\"0x7f0c0040\" />\n  <public type=\"attr\" name=\"t\" id=\"0x7f010002\" />\n")))
            {
                Build(p, "error: resource id/btn_ok (aka com.demo:id/btn_ok) not found.", "error: resource attr/tint (aka com.demo:attr/tint) not found.",
                    "error: resource dimen/gap (aka com.demo:dimen/gap) not found.");
                Assert.Contains("<item type=\"id\" name=\"btn_ok\" />", p.Read("res/values/ids.xml"));
                Assert.Contains("<public type=\"id\" name=\"btn_ok\" id=\"0x7f0b001c\" />", p.Read("res/values/public.xml"));
                // A type below 0x7f08 stays in its range; a type with no entry gets the next type byte.
                Assert.Contains("<public type=\"attr\" name=\"tint\" id=\"0x7f01000c\" />", p.Read("res/values/public.xml"));
                Assert.Contains("<public type=\"dimen\" name=\"gap\" id=\"0x7f0d0000\" />", p.Read("res/values/public.xml"));
            }
        }

        [Fact]
        public void AutoNamespace_BecomesThePackageNamespace()
        {
            using (var p = new TempProject().Write("res/layout/main.xml", "<LinearLayout xmlns:app=\"http://schemas.android.com/apk/res-auto\" />"))
            {
                SelectApkPanel.packageName = "com.demo.app";
                Common.htError[p.Dir + "res/layout/main.xml"] = "NoResourceFound";
                Build(p);
                Assert.Contains("xmlns:app=\"http://schemas.android.com/apk/res/com.demo.app\"", p.Read("res/layout/main.xml"));
            }
        }

        [Fact]
        public void FixXml_RepairsADecompiledProject()
        {
            using (var p = new TempProject()
                .Write("res/values/strings.xml", string.Format(Res, "  <string name=\"e\"></string>\n  <string name=\"f\">F</string>\n"))
                .Write("res/navigation/nav_main.xml", "<navigation />")
                .Write("res/layout/main.xml", "<LinearLayout app:navGraph=\"@navigation/nav_main\" />")
                .Write("smali/a/R$navigation.smali", ".field public static final nav_main:I = 0x7f0d0000")
                .Write("res/drawable/empty.png", "")
                .Write("res/raw/MT_Bin1", "\u007fELF1")
                .Write("res/values/public.xml", string.Format(Res, "  <public type=\"xml\" name=\"x\" id=\"0x7f120003\" />\n  <public type=\"navigation\" name=\"nav_main\" id=\"0x7f0d0000\" />\n"))
                .Write("AndroidManifest.xml", "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" coreApp=\"true\"><application android:qihoo=\"activity\" android:label=\"\" /></manifest>"))
            {
                Common.fixXML(p.Dir, null, null);
                Assert.Contains("<string name=\"e\">.</string>", p.Read("res/values/strings.xml"));
                Assert.Contains("<string name=\"f\">F</string>", p.Read("res/values/strings.xml"));
                Assert.True(p.Exists("res/xml/nav_main.xml") && !p.Exists("res/navigation"));
                Assert.Contains("@xml/nav_main", p.Read("res/layout/main.xml"));
                Assert.Contains("<public type=\"xml\" name=\"nav_main\" id=\"0x7f120004\" />", p.Read("res/values/public.xml"));
                Assert.DoesNotContain("navigation", p.Read("res/values/public.xml"));
                Assert.Contains("0x7f120004", p.Read("smali/a/R$navigation.smali"));
                Assert.Contains("versionName: 1.0.0", p.Read("apktool.yml"));
                Assert.True(new System.IO.FileInfo(p.Dir + "res/drawable/empty.png").Length > 0);
                Assert.True(p.Exists("res/raw/MT_Bin1.so"));
                Assert.Equal("<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" ><application  android:label=\"true\" /></manifest>", p.Read("AndroidManifest.xml"));
            }
        }
    }
}
