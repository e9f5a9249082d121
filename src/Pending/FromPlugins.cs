// PENDING: throwaway declarations of what the "plugins" area (issue 8) writes; deleted when it lands.
using System;
using ApkHelper;

public partial class Common
{
    public static int localsCount;
    public static string LocalVarName;
    public static void SetResCreated(string projectDir, bool created, bool isCode) { throw new NotImplementedException(); }
}

namespace ApkHelper
{
    public partial class MainWindow
    {
        public void SetLoading(bool loading) { throw new NotImplementedException(); }
        public void ShowAdornerDecorator(bool show) { throw new NotImplementedException(); }
    }
}
namespace ApkHelper.Library
{
    public class PluginInfo
    {
    }

    public static class PluginHelper
    {
        public static string GetPluginName(PluginInfo p) { throw new System.NotImplementedException(); }
        public static string GetPluginScript(PluginInfo p) { throw new System.NotImplementedException(); }
        public static string GetPluginTitle(PluginInfo p) { throw new System.NotImplementedException(); }
        public static string GetSmaliCodeAbstract(PluginInfo p) { throw new System.NotImplementedException(); }
        public static void PackagePanelBtnClick(MainWindow w, string button) { throw new System.NotImplementedException(); }
    }

    public static class PluginInfoFileCommon
    {
        public static string GetLastInsertCode(PluginInfo p) { throw new System.NotImplementedException(); }
        public static bool IsTargetSmaliType(PluginInfo p) { throw new System.NotImplementedException(); }
        public static void ReWriteLastInsertCode(PluginInfo p, string code) { throw new System.NotImplementedException(); }
    }

    public static class AndroidXmlInfoFileCommon
    {
        public static bool IsAndroidXmlAttributeType(PluginInfo p) { throw new System.NotImplementedException(); }
    }

    public static class AnalysisSmaliCode
    {
        public static string getLocalVarNameFromLine(string line) { throw new System.NotImplementedException(); }
    }
}

namespace ApkHelper.Control
{
    using System;
    using System.Windows.Controls;
    using ApkHelper.Library;

    public class PluginsPanel : UserControl
    {
        /// <summary>sender: the PluginInfo to insert; e: null to insert without asking.</summary>
        public event EventHandler OnInsertCode;
        public void InsertCode2SmaliByConfig(PluginInfo info) { throw new NotImplementedException(); }
        public void InsertSelectedCode() { throw new NotImplementedException(); }
    }

    public class LayoutEditor : UserControl
    {
        /// <summary>sender: the edited xml text, with "[isModified]" when it changed.</summary>
        public event EventHandler OnEndEditFile;
        public void ShowCurrentID(string xml, int currentId, bool isModified, int line) { throw new NotImplementedException(); }
    }
}
