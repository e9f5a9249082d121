using System;
using System.IO;
using System.Text;

namespace ApkHelper.Library
{
    /// <summary>The plugin's target and the code it inserted last (kept beside it as "*.last").</summary>
    public static class PluginInfoFileCommon
    {
        public static bool IsTargetSmaliType(PluginInfo p)
        {
            return p.Target.Equals("smali", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>null when the plugin was never inserted.</summary>
        public static string GetLastInsertCode(PluginInfo p)
        {
            string file = p.FilePath + ".last";
            return File.Exists(file) ? File.ReadAllText(file, Encoding.UTF8) : null;
        }

        public static void ReWriteLastInsertCode(PluginInfo p, string code)
        {
            File.WriteAllText(p.FilePath + ".last", code, Encoding.UTF8);
        }
    }

    public static class AndroidXmlInfoFileCommon
    {
        /// <summary>The plugin sets an attribute in an xml file of the project (AndroidManifest.xml ...).</summary>
        public static bool IsAndroidXmlAttributeType(PluginInfo p)
        {
            return p.Target.EndsWith(".xml", StringComparison.OrdinalIgnoreCase);
        }
    }
}
