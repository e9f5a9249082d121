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
        public void InsertCode_VarIsTheFirstRegisterOfTheInvokeLine_PluginCopiesItsFiles_XmlPluginSetsTheAttribute()
        {
            string dir = TempDir(), project = TempDir() + "/";
            File.WriteAllText(Path.Combine(dir, "W.txt"), "# kind: Plugin\n# target: smali\n    invoke-static {$var}, LW;->show()V\n");
            Directory.CreateDirectory(Path.Combine(dir, "W", "smali"));
            File.WriteAllText(Path.Combine(dir, "W", "smali", "W.smali"), ".class LW;");
            File.WriteAllText(Path.Combine(dir, "D.txt"), "# kind: Code\n# target: AndroidManifest.xml\n# code_positon: application\nandroid:debuggable=\"true\"\n");
            PluginInfo d = PluginHelper.GetPlugins(dir)[0], w = PluginHelper.GetPlugins(dir)[1];

            Common.LocalVarName = AnalysisSmaliCode.getLocalVarNameFromLine("invoke-virtual/range {v2 .. v4}, La;->b(II)V");
            Assert.Null(PluginInfoFileCommon.GetLastInsertCode(w));
            PluginHelper.InsertCode(w, project);
            Assert.Equal("    invoke-static {v2}, LW;->show()V", PluginInfoFileCommon.GetLastInsertCode(w));
            Assert.True(File.Exists(Path.Combine(project, "smali", "W.smali")));
            Common.LocalVarName = AnalysisSmaliCode.getLocalVarNameFromLine("invoke-static {}, La;->b()V");
            PluginHelper.InsertCode(w, project);
            Assert.Equal("    invoke-static {p0}, LW;->show()V", PluginInfoFileCommon.GetLastInsertCode(w));

            string manifest = Path.Combine(project, "AndroidManifest.xml");
            File.WriteAllText(manifest, "<manifest><application-x/><application android:debuggable=\"false\" a=\"1\"><activity/></application></manifest>");
            PluginHelper.InsertCode(d, project);
            Assert.Equal("<manifest><application-x/><application android:debuggable=\"true\" a=\"1\"><activity/></application></manifest>", File.ReadAllText(manifest));
            File.WriteAllText(manifest, "<manifest><application/></manifest>");
            PluginHelper.InsertCode(d, project);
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
