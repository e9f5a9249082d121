/*
 * Lets the user replace images inside the unpacked APK source. A file explorer rooted at
 * SelectApkPanel.apkSourcePath lists jpg, png and xml files. Selecting an image opens a dialog
 * limited to the same extension, and the chosen file overwrites it and sets Common.isDirty. The
 * explorer is loaded only once, on first visibility, and opens at the "res" folder.
 */
using ApkHelper;

using System;
using System.IO;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace ApkHelper.Control
{
    /// <summary>
    /// ReplacePicPanel.xaml 的逻辑交互
    /// </summary>
    public partial class ReplacePicPanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Static, so once any instance has loaded, later showings by any instance skip loading.
        /// </summary>
        public static bool hasLoad = false;
        public ReplacePicPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        public void LoadPictureInfo()
        {
            // Adds a handler on every call; hasLoad keeps this to a single call.
            this.fileExplorer.SelectionChanged += new FileExplorer.SelectionChangedHandle(fileExplorerPic_SelectionChanged);
            this.fileExplorer.InitializeWithFilterString(SelectApkPanel.apkSourcePath, "JPG文件(*.JPG)|*.jpg|PNG文件(*.PNG)|*.png|XML文件(*.XML)|*.xml");
        }

        /// <summary>
        /// 选中图片后选择新图片替换它
        /// </summary>
        void fileExplorerPic_SelectionChanged(object sender, EventArgs e)
        {
            // The sender carries the selected path. XML files are listed but not offered for
            // replacement.
            string file = Convert.ToString(sender);
            if (!File.Exists(file) || file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            // The filter reuses the original's extension; for example, icon.png yields
            // "图片(*.png)|*.png".
            OpenFileDialog dialog = new OpenFileDialog { Filter = "图片(*" + Path.GetExtension(file) + ")|*" + Path.GetExtension(file), Title = "选择替换 " + Path.GetFileName(file) + " 的图片" };
            if (dialog.ShowDialog() == true)
            {
                // Overwrites the file in place, and the dirty flag records that the unpacked
                // source has changed.
                File.Copy(dialog.FileName, file, true);
                Common.isDirty = true;
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible && (Boolean)e.NewValue)
            {
                if (hasLoad)
                {
                    return;
                }
                hasLoad = true;
                LoadPictureInfo();
                this.fileExplorer.InitializationComponent(SelectApkPanel.apkSourcePath.ToString());
                this.fileExplorer.OpenItem("res", false);
            }
        }
    }
}
