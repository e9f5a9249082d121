/*
 * Lets the user pick which apktool jar the application runs, keeping the choice in Common.ApkTool
 * and persisting it under the config key "ApkTool". Checking a radio button maps it to a fixed jar
 * file name and saves it at once, while showing the panel reloads the saved value and checks the
 * radio whose label matches it, so the two handlers keep the buttons and the stored setting in
 * step.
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

namespace ApkHelper.Control
{
    /// <summary>
    /// EnginPanel.xaml 的交互逻辑
    /// </summary>
    public partial class EnginPanel : UserControl
    {
        public EnginPanel()
        {
            InitializeComponent();
        }
         
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // The saved engine holds from the start, also for builds run before this panel is shown.
            Common.ApkTool = Common.GetConfig("ApkTool", Common.ApkTool);
        }

         

        private void cbApktool_Checked(object sender, RoutedEventArgs e)
        {

            // Checked can fire while InitializeComponent is still creating the radio buttons,
            // before every field is assigned, so the handler returns until these exist.
            if (apkTool24Radio == null || apkTool25Radio == null || apkTool23Radio == null) return;

            // The checks run in this order and each true one overwrites the value, so if several
            // were checked at once the last one in this list would win.
            if (apkTool23Radio.IsChecked.Value == true)
            {
                Common.ApkTool = "apktool_2.3.4.jar";
            }

            if (apkTool24Radio.IsChecked.Value == true)
            {
                Common.ApkTool = "apktool_2.4.1.jar";
            }

            if (apkTool25Radio.IsChecked.Value == true)
            {
                Common.ApkTool = "apktool_2.5.0.jar";
            }

            if (apkTool26Radio.IsChecked.Value == true)
            {
                Common.ApkTool = "apktool_2.6.0.jar";
            }

            if (apkTool261Radio.IsChecked.Value == true)
            {
                Common.ApkTool = "apktool_2.6.1.jar";
            }

            // Saved on every Checked event, also when the value did not change.
            Common.SaveGlobalValue("ApkTool", Common.ApkTool);
        }

        /// <summary>Restores the saved engine each time the panel is shown.</summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible) return;
            Common.ApkTool = Common.GetConfig("ApkTool", Common.ApkTool);
            foreach (RadioButton radio in new[] { apkTool23Radio, apkTool24Radio, apkTool25Radio, apkTool26Radio, apkTool261Radio })
            {
                // A radio matches when its label with spaces turned into underscores plus ".jar"
                // equals the stored name, e.g. a label "apktool 2.5.0" gives "apktool_2.5.0.jar";
                // every other radio is unchecked, and if none matches, none stays checked.
                radio.IsChecked = Common.ApkTool == radio.Content.ToString().Replace(' ', '_') + ".jar";
            }
        }

        private void btnTry_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
