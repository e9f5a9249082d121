using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ApkHelper.Library
{
    public static class PluginHelper
    {
        /// <summary>The plugins of the folder (*.txt), by file name.</summary>
        public static List<PluginInfo> GetPlugins(string dir)
        {
            List<PluginInfo> list = new List<PluginInfo>();
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir, "*.txt");
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string file in files)
                {
                    list.Add(new PluginInfo(file));
                }
            }
            return list;
        }

        /// <summary>"Code" for a plain snippet, "Plugin" for one that also brings its files.</summary>
        public static string GetPluginName(PluginInfo p)
        {
            return p.Kind.Equals("Code", StringComparison.OrdinalIgnoreCase) ? "Code" : "Plugin";
        }

        public static string GetPluginScript(PluginInfo p)
        {
            return p.FilePath;
        }

        public static string GetPluginTitle(PluginInfo p)
        {
            return p.Title;
        }

        public static string GetSmaliCodeAbstract(PluginInfo p)
        {
            return p.Abstract;
        }

        /// <summary>
        /// Inserts the plugin into the project: copies a Plugin's files, puts the code into its
        /// xml target when it has a code_positon, and keeps the code as the last inserted one (the
        /// editor inserts that at the caret otherwise).
        /// </summary>
        public static void InsertCode(PluginInfo p, string projectDir)
        {
            string code = p.Code.Replace("$var", string.IsNullOrEmpty(Common.LocalVarName) ? "p0" : Common.LocalVarName);
            string filesDir = Path.Combine(Path.GetDirectoryName(p.FilePath), Path.GetFileNameWithoutExtension(p.FilePath));
            if (GetPluginName(p) == "Plugin" && Directory.Exists(filesDir))
            {
                CopyDir(filesDir, projectDir);
            }
            if (p.CodePosition != "")
            {
                SetXmlAttribute(Path.Combine(projectDir, p.Target), p.CodePosition, code);
            }
            PluginInfoFileCommon.ReWriteLastInsertCode(p, code);
        }

        /// <summary>Sets the attribute (name="value") on the first element of that name in the file.</summary>
        private static void SetXmlAttribute(string file, string element, string attribute)
        {
            string text = File.ReadAllText(file);
            Match tag = Regex.Match(text, "<" + Regex.Escape(element) + @"(?=[\s/>])[^>]*?(?=/?>)");
            if (!tag.Success)
            {
                return;
            }
            string name = attribute.Substring(0, attribute.IndexOf('=') + 1);
            Regex old = new Regex(@"(?<=\s)" + Regex.Escape(name) + "\"[^\"]*\"");
            string newTag = old.IsMatch(tag.Value) ? old.Replace(tag.Value, attribute, 1) : tag.Value + " " + attribute;
            File.WriteAllText(file, text.Substring(0, tag.Index) + newTag + text.Substring(tag.Index + tag.Length));
        }

        private static void CopyDir(string from, string to)
        {
            Common.CopyDirectory(new DirectoryInfo(from), new DirectoryInfo(to), true);
        }

        /// <summary>
        /// "JavaPanel": makes the project's Java snippet project (java\ from the plugin folder's
        /// JavaPanel) and opens it. Other keys click that button of the packaging screen
        /// ("ReCompilePackage" its rebuild), whose handlers are its own.
        /// </summary>
        public static void PackagePanelBtnClick(MainWindow w, string button)
        {
            if (button == "JavaPanel")
            {
                string javaDir = Path.Combine(SelectApkPanel.apkSourcePath, "java");
                if (!Directory.Exists(javaDir))
                {
                    CopyDir(Path.Combine(Common.pluginDir, "JavaPanel"), javaDir);
                }
                ApkHelper.Control.ProcessHelper.OpenDir(javaDir);
                return;
            }
            ApkHelper.Control.PakagePanel panel = w.pakagePanel;
            w.ChangeMainPanel("tciPakagePanel");
            // After the tab is shown, so the panel has loaded its settings.
            w.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                switch (button)
                {
                    case "RePackage":
                    case "ReCompilePackage": panel.btnRePackage_Click(panel, null); break;
                    case "SaveAs": panel.btnSaveAs_Click(panel, null); break;
                    case "ShowLog": panel.btnShowLog_Click(panel, null); break;
                    case "ViewSource": panel.btnViewSource_Click(panel, null); break;
                    case "OpenProject": panel.btnOpenProject_Click(panel, null); break;
                    case "OpenDir": panel.btnOpenDir_Click(panel, null); break;
                    case "InstallToMobile": panel.btnInstallToMobile_Click(panel, null); break;
                }
            }));
        }
    }
}
