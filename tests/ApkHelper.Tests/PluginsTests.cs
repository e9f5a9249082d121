using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using ApkHelper.Library;
using Xunit;

namespace ApkHelper.Tests
{
    public class PluginsTests
    {
        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "plugins" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void LocalVarName_IsTheFirstRegisterOfTheInvokeLine()
        {
            Assert.Equal("p0", AnalysisSmaliCode.getLocalVarNameFromLine("    invoke-super {p0, p1}, Landroid/app/Activity;->onCreate(Landroid/os/Bundle;)V"));
            Assert.Equal("v2", AnalysisSmaliCode.getLocalVarNameFromLine("invoke-virtual/range {v2 .. v4}, La;->b(II)V"));
            Assert.Equal("", AnalysisSmaliCode.getLocalVarNameFromLine("invoke-static {}, La;->b()V"));
        }

        [Fact]
        public void PluginFile_GivesNameTitleAbstractScriptAndTarget()
        {
            string file = Path.Combine(TempDir(), "Finish.txt");
            File.WriteAllText(file, "# title: 关闭\n# abstract: 关闭页面\n# kind: Code\n# target: smali\n    invoke-virtual {$var}, La;->finish()V\n");
            PluginInfo p = PluginHelper.GetPlugins(Path.GetDirectoryName(file))[0];
            Assert.Equal("Code", PluginHelper.GetPluginName(p));
            Assert.Equal("关闭", PluginHelper.GetPluginTitle(p));
            Assert.Equal("关闭页面", PluginHelper.GetSmaliCodeAbstract(p));
            Assert.Equal(file, PluginHelper.GetPluginScript(p));
            Assert.True(PluginInfoFileCommon.IsTargetSmaliType(p));
            Assert.False(AndroidXmlInfoFileCommon.IsAndroidXmlAttributeType(p));
            File.WriteAllText(file, "# kind: Plugin\n# target: AndroidManifest.xml\nx\n");
            p = new PluginInfo(file);
            Assert.Equal("Plugin", PluginHelper.GetPluginName(p));
            Assert.Equal("Finish", PluginHelper.GetPluginTitle(p));
            Assert.True(AndroidXmlInfoFileCommon.IsAndroidXmlAttributeType(p));
        }

        [Fact]
        public void InsertCode_KeepsCodeWithRegisterAsLastInserted_PluginCopiesItsFiles_XmlPluginSetsTheAttribute()
        {
            string dir = TempDir(), project = TempDir() + "/";
            File.WriteAllText(Path.Combine(dir, "W.txt"), "# kind: Plugin\n# target: smali\n    invoke-static {$var}, LW;->show()V\n");
            Directory.CreateDirectory(Path.Combine(dir, "W", "smali"));
            File.WriteAllText(Path.Combine(dir, "W", "smali", "W.smali"), ".class LW;");
            Common.LocalVarName = "v3";
            PluginInfo p = new PluginInfo(Path.Combine(dir, "W.txt"));
            Assert.Null(PluginInfoFileCommon.GetLastInsertCode(p));
            PluginHelper.InsertCode(p, project);
            Assert.Equal("    invoke-static {v3}, LW;->show()V", PluginInfoFileCommon.GetLastInsertCode(p));
            Assert.True(File.Exists(Path.Combine(project, "smali", "W.smali")));

            File.WriteAllText(Path.Combine(dir, "D.txt"), "# kind: Code\n# target: AndroidManifest.xml\n# code_positon: application\nandroid:debuggable=\"true\"\n");
            string manifest = Path.Combine(project, "AndroidManifest.xml");
            File.WriteAllText(manifest, "<manifest><application-x/><application android:debuggable=\"false\" a=\"1\"><activity/></application></manifest>");
            PluginHelper.InsertCode(new PluginInfo(Path.Combine(dir, "D.txt")), project);
            Assert.Equal("<manifest><application-x/><application android:debuggable=\"true\" a=\"1\"><activity/></application></manifest>", File.ReadAllText(manifest));
            File.WriteAllText(manifest, "<manifest><application/></manifest>");
            PluginHelper.InsertCode(new PluginInfo(Path.Combine(dir, "D.txt")), project);
            Assert.Equal("<manifest><application android:debuggable=\"true\"/></manifest>", File.ReadAllText(manifest));
        }
            [Fact]
        public void BusyOverlayCancel_StopsTheRunningOutsideCommand()
        {
            Task<string> run = Task.Run(() => CmdHelper.Run("sleep", "30", null));
            Stopwatch watch = Stopwatch.StartNew();
            while (!run.Wait(100) && watch.ElapsedMilliseconds < 10000)
            {
                ApkHelper.Utility.CommandHelper.Cancle();
            }
            Assert.True(run.IsCompleted);
        }
    }
}
