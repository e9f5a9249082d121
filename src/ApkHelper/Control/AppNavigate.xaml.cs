/*
 * Toolbar of actions for the package being worked on. Each button handler passes a fixed action
 * name, such as RePackage, SaveAs or InstallToMobile, together with the main window to
 * PluginHelper.PackagePanelBtnClick, which does the actual work, so this control keeps no state of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System;
using System.Security.AccessControl;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Web.Script.Serialization;
using System.Web;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Rendering;
using System.Windows.Controls.Primitives;
using System.Dynamic;
using ApkHelper.Library;

namespace ApkHelper.Control
{
    /// <summary>
    /// AppNavigate.xaml 的交互逻辑
    /// </summary>
    public partial class AppNavigate : UserControl
    {
        
        public AppNavigate()
        {
            InitializeComponent();
        }
         
        private void UserControl_Initialized(object sender, EventArgs e)
        {
        }
         

        private void btnRePackage_Click(object sender, RoutedEventArgs e)
        {
            // The action names are plain string literals, so each must match exactly the name
            // PackagePanelBtnClick handles; renaming one here or there breaks that button silently
            // rather than at compile time.
            PluginHelper.PackagePanelBtnClick(MainWindow.mainWindow, "RePackage");
        }

        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            PluginHelper.PackagePanelBtnClick(MainWindow.mainWindow, "SaveAs");
        }

        private void btnShowLog_Click(object sender, RoutedEventArgs e)
        {
            PluginHelper.PackagePanelBtnClick(MainWindow.mainWindow, "ShowLog");
        }

        private void btnViewSource_Click(object sender, RoutedEventArgs e)
        {
            PluginHelper.PackagePanelBtnClick(MainWindow.mainWindow, "ViewSource");
        }

        private void btnOpenProject_Click(object sender, RoutedEventArgs e)
        {
            PluginHelper.PackagePanelBtnClick(MainWindow.mainWindow, "OpenProject");
        }

        private void btnOpenDir_Click(object sender, RoutedEventArgs e)
        {
            PluginHelper.PackagePanelBtnClick(MainWindow.mainWindow, "OpenDir");
        }

        private void btnInstallToMobile_Click(object sender, RoutedEventArgs e)
        {
            PluginHelper.PackagePanelBtnClick(MainWindow.mainWindow, "InstallToMobile");
        }
    }
}
