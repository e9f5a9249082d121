using System;
using System.IO;
using System.Windows.Controls;
using ApkHelper;
using ApkHelper.Control;

/// <summary>The panel-facing part of the app-info and merge screens; the file work is in Common.AppInfo.cs.</summary>
public partial class Common
{
    /// <summary>Shows the application's description (android:description) on the panel.</summary>
    public static void LoadAppDescription(CommonInfoPanel panel)
    {
        panel.TextBoxDescription.Text = GetAppDescription(SelectApkPanel.apkSourcePath);
    }

    /// <summary>Shows the launch activity on the panel.</summary>
    public static void LoadLaunchActivity(CommonInfoPanel panel)
    {
        panel.TextBoxLaunchActivity.Text = GetLaunchActivity(SelectApkPanel.apkSourcePath);
    }

    /// <summary>Loads the panel's information and lists when it is shown for a loaded project.</summary>
    public static void OpenUserControl(UserControl uc)
    {
        CommonInfoPanel panel = uc as CommonInfoPanel;
        if (panel == null || string.IsNullOrEmpty(SelectApkPanel.apkSourcePath) || !File.Exists(SelectApkPanel.apkSourcePath + "AndroidManifest.xml"))
            return;
        panel.LoadCommonInfo();
        panel.refreshAppNamelist();
        panel.refreshMetaDatalist();
    }

    /// <summary>Empty text clears the log, other text is appended as a line.</summary>
    public static void SetLabelContent(LogPanel log, string text)
    {
        if (text == "")
            log.Clear();
        else
            log.AppendText(text);
    }

    /// <summary>
    /// Runs on a worker thread: renames the package (see RenamePackage), records it in Config.ini and
    /// gives the UI back to the user with the panel reloaded.
    /// </summary>
    public static void ChangePackageName(CommonInfoPanel panel, string projectDir, string oldPackageName, string newPackageName, bool mulityApp, DirectoryInfo dir, bool signatureDirectory)
    {
        string message = mulityApp ? "多开应用制作成功，请重新打包" : "应用程序包名修改成功，请重新打包";
        try
        {
            RenamePackage(projectDir, oldPackageName, newPackageName, mulityApp || signatureDirectory);
            WriteValueToIni(projectDir + "Config.ini", "PackageName", newPackageName);
            SelectApkPanel.packageName = newPackageName;
            isDirty = true;
        }
        catch (Exception ex)
        {
            message = "修改包名失败：" + ex.Message;
        }
        panel.Dispatcher.BeginInvoke(new Action(() =>
        {
            MainWindow.mainWindow.InstanceUIContainer(true);
            ApkHelper.Notification.Show(message);
            OpenUserControl(panel);
        }));
    }
}
