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
             
        }

        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
             
        }

        private void btnShowLog_Click(object sender, RoutedEventArgs e)
        {
       
        }

        private void btnViewSource_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnOpenProject_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnOpenDir_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnInstallToMobile_Click(object sender, RoutedEventArgs e)
        {  
        }
    }
}
