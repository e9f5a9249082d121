using System.IO;
using System.Windows;
using ApkHelper;
using ApkHelper.Library;

/// <summary>The dialogs and pages the packaging screen opens.</summary>
public static class CommonDialog
{
    public static void JoinAPKTechQqGroup(MainWindow owner)
    {
        SupportTools.OpenUrl(Common.getRedirectUrl("qqgroup"));
    }

    public static void showAddQQDelog(MainWindow owner)
    {
        SupportTools.OpenUrl(Common.getRedirectUrl("qq"));
    }

    public static void showHelpDelog(MainWindow owner)
    {
        SupportTools.OpenUrl(Common.getRedirectUrl("help"));
    }

    /// <summary>Whether there is a built APK to save; says so when there is not.</summary>
    public static bool showSaveFileDelog()
    {
        if (File.Exists((SelectApkPanel.apkCompileApkPath ?? "").Trim()))
        {
            return true;
        }
        MsgPanel.Error("安装包不存在，请先打包");
        return false;
    }

    public static void showSourceViewer(string apkPath)
    {
        ReversalJavaDecompile.Open(apkPath);
    }

    public static void showTipsDelog(string tips)
    {
        Common.ShowMsg(tips);
    }
}
