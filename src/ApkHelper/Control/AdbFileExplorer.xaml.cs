/*
 * Browses the file system of a connected Android device through adb commands run by CmdHelper,
 * showing folders in a tree and the entries of the current folder in a list. LoadDir builds the
 * root tree node and hands it to LoadDirAndFile(item, folder). That method lists the folder with
 * "shell ls -p", refills the shared _fileList, adds child tree nodes the first time a node is
 * filled, and records the folder in _savedPath. The menu, drag-drop, double-click and save-as
 * handlers all build device paths from _savedPath plus the selected entry name, so a folder must
 * have been loaded first. Delete, rename and a successful upload each reload the current folder
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ApkHelper;
using System.Security.Permissions;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using App.Holders;

namespace ApkHelper.Control
{
    /// <summary>
    /// adb文件浏览器
    /// </summary>
    public partial class AdbFileExplorer : System.Windows.Controls.UserControl
    {
        // 重命名的窗口对象
        private InputDialog _inputDialog;
        
        // 变化比例
        private ScaleTransform _scale = new ScaleTransform(1, 1);

        public AdbFileExplorer()
        {
            // The browser grid stays collapsed until LoadDir confirms that a device is connected.
            InitializeComponent();
            // 隐藏
            this.rootGrid.Visibility = Visibility.Collapsed;
        }

        #region 函数

        /// <summary>
        /// 加载目录
        /// </summary>
        public void LoadDir(string curFolder)
        {
            // 判断
            if (!Common.IsConnected())
            {
                // Without a device, only the connect-status panel and a message are shown, and no
                // folder state changes.
                this.connectStatus.Visibility = Visibility.Visible;
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("请先把您的移动设备连接到电脑后继续..");
                return;
            }

            this.rootGrid.Visibility = Visibility.Visible;
            this.connectStatus.Visibility = Visibility.Hidden;
            
            // 加载文件夹、文件
            _curFolder = curFolder;

            // 加载文件夹的树型结构
            this.directoryTree.Items.Clear();
            // The root node has an empty label and carries the start path, so selecting it later
            // reloads the start folder.
            TreeViewItem item = CreateDirTreeItem(_curFolder, "");
            TreeViewHelper.SetCurItemPath(item, _curFolder);
            this.directoryTree.Items.Add(item);
            // 加载文件
            LoadDirAndFile(item, _curFolder);
        }

        /// <summary>
        /// 获取目录文件夹
        /// </summary>
        /// <param name="folderToLoadPath">文件夹路径</param>
        /// <param name="folderName">文件夹名字</param>
        /// <returns>文件夹对象</returns>
        private TreeViewItem CreateDirTreeItem(string folderToLoadPath, string folderName)
        {
            // Builds an icon-plus-name header and attaches the device path through TreeViewHelper,
            // where the selection handler reads it back. The node starts with no children, which
            // LoadDirAndFile takes to mean it has not been filled yet.
            TreeViewItem newFolder = new TreeViewItem();
            StackPanel sp = new StackPanel();
            sp.Orientation = System.Windows.Controls.Orientation.Horizontal;

            Image imgIcon = new Image();
            imgIcon.Width = 22;
            imgIcon.Height = 22;
            imgIcon.Source = new BitmapImage(new Uri("/Skin/Icon/folder.png", UriKind.Relative));

            TextBlock tb = new TextBlock();
            tb.Text = folderName;

            sp.Children.Add(imgIcon);
            sp.Children.Add(tb);

            TreeViewHelper.SetCurItemPath(newFolder, folderToLoadPath);
            newFolder.Header = sp;

            return newFolder;
        }

        /// <summary>
        /// 加载手机上的文件夹、文件
        /// </summary>
        /// <param name="folder">文件夹路径</param>
        private void LoadDirAndFile(string folder)
        {
            // A null tree node means only the list, the status label and _savedPath are refreshed,
            // and the tree is left as it is.
            LoadDirAndFile(null, folder);
        }

        /// <summary>
        /// 将手机上的路径作为单个shell参数（单引号包裹）
        /// </summary>
        /// <param name="path">手机上的路径</param>
        /// <returns>可直接拼接到shell命令中的参数</returns>
        private static string QuoteDevicePath(string path)
        {
            // Wraps the path in single quotes for the device shell, turning each embedded quote
            // into '\'' (close the quotes, add an escaped quote, reopen). For example,
            // /sdcard/it's becomes '/sdcard/it'\''s'. The result then goes through
            // Common.AddDoubleQuotes for the local command line.
            return Common.AddDoubleQuotes("'" + path.Replace("'", "'\\''") + "'");
        }

        /// <summary>
        /// 打开 打开 打开
        /// </summary>
        /// <param name="filePath">文件路径</param>
        private void OpenFileOrDir(string filePath)
        {
            // Any exception from AppLauncher becomes a message box instead of reaching the UI.
            try
            {
                // 打开文件
                AppLauncher.OpenFileOrDir(filePath);
            }
            catch (Exception)
            {
                // 友好提示
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("该文件不能打开");
            }
        }
        #endregion

        #region 变量
        private string _curFolder = "";
        /// <summary>
        /// Holds the last folder listed, always with a leading and trailing '/', and is the base of
        /// every device path the handlers build.
        /// </summary>
        private string _savedPath = "";
        /// <summary>
        /// This is the single collection bound to the list, cleared and refilled in place on each
        /// load.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<AppInfo2> _fileList = new ObservableCollection<AppInfo2>();
        #endregion

        #region 属性和对象
        /// <summary>
        /// 应用程序列表
        /// </summary>
        internal System.Collections.ObjectModel.ObservableCollection<AppInfo2> AppInfoList
        {
            get { return this._fileList; }
            // A replaced collection reaches the list only at the next LoadDirAndFile, which
            // rebinds ItemsSource to _fileList.
            set { _fileList = value; }
        }
        #endregion

        #region 事件处理
        #region 隐藏

        /// <summary>
        /// 右键菜单的项目的单击事件
        /// </summary>
        private void DirMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // 判断
            if (!(sender is MenuItem && (fileList.SelectedItem is AppInfo2)))
                return;

            // 获取tag
            string tag = Common.GetMenuItemTag(sender as MenuItem);
            // 根据tag设置值
            AppInfo2 fileT = (AppInfo2)this.fileList.SelectedItem;

            // 打开文件夹
            if (StringHelper.CompareString(tag, "OpenDir"))
            {
                // 加载该文件夹
                LoadDirAndFile(_savedPath + fileT.Name);
            }
            // 删除文件夹
            else if (StringHelper.CompareString(tag, "Delete"))
            {
                // Files and folders get the same prompt; files are removed with plain rm and
                // folders with rm -r. The command output is not used, and the reload shows what
                // remains.
                if (ApkHelper.Operate.ShowMessageBox("您确定要删除该文件夹吗？", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // 执行删除操作
                    if (fileT.IsFile)
                        CmdHelper.Execute("shell rm " + QuoteDevicePath(_savedPath + fileT.Name));
                    else
                        CmdHelper.Execute("shell rm -r " + QuoteDevicePath(_savedPath + fileT.Name));

                    // 重新加载
                    LoadDirAndFile(_savedPath);
                }
            }
            // 重命名
            else if (StringHelper.CompareString(tag, "Rename"))
            {
                // The dialog is seeded with the current name, which it keeps as oldValue. The
                // rename itself runs in input_TextUpdated once the user confirms.
                this._inputDialog = new InputDialog(fileT.Name);
                this._inputDialog.TextUpdated += input_TextUpdated;
                ApkHelper.Operate.ShowDialog(this._inputDialog);

            }
        }

        private void input_TextUpdated(object sender, EventArgs e)
        {
            // InputDialog passes its raw input text as the sender, so the text is trimmed here.
            // The old and new names are both joined to _savedPath.
            string newName = sender.ToString().Trim();

            // 执行重命名
            CmdHelper.Execute("shell mv " + QuoteDevicePath(_savedPath + _inputDialog.oldValue) + " " + QuoteDevicePath(_savedPath + newName));

            // 重新加载
            LoadDirAndFile(_savedPath);
        }

        /// <summary>
        /// 拖放完成时
        /// </summary>
        private void fileSuperInfo_Drop(object sender, DragEventArgs e)
        {
            // 判断：拖入的不是文件（如文字）时没有文件列表
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
                return;

            // Dropped items are pushed one at a time. The first output containing "error:" shows a
            // message and returns, which skips the remaining items and the reload.
            foreach (string filePath in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                // 标志
                bool uploadError = false;

                // 判断是文件夹还是文件，选择不同语句
                if (DirHelper.IsDirExist(filePath))
                {
                    // A folder is pushed to a destination ending in its own last path segment, so
                    // it is recreated under the current folder. A file is pushed straight into the
                    // current folder.
                    uploadError = CmdHelper.Execute("push \"" + filePath + "\" \"" + _savedPath + StringHelper.GetLastPartOfPath(filePath) + "\"").Contains("error:");
                }
                else
                {
                    uploadError = CmdHelper.Execute("push \"" + filePath + "\" \"" + _savedPath + "\"").Contains("error:");
                }

                
                // 如果出错
                if (uploadError)
                {
                    ApkHelper.Operate.ShowMessageBoxAsGreenInfo("该目录没有读写权限，不能上传文件或者目录");
                    return;
                }
            }
            // 重新加载
            LoadDirAndFile(this._savedPath);
        }

        /// <summary>
        /// 文件夹树形控件选中项变化
        /// </summary>
        private void directorySuperTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // 判断
            if (!(sender is TreeView && (((TreeView)sender).SelectedItem is TreeViewItem)))
                return;

            // 修改文本
            TreeViewItem selectedItem = (TreeViewItem)this.directoryTree.SelectedItem;
            // Lists the path stored on the node. On the node's first fill, this also adds its
            // subfolders as children.
            LoadDirAndFile(selectedItem, TreeViewHelper.GetCurItemPath(selectedItem));
        }

        /// <summary>
        /// 控件加载完成，根据目录项数量显示遮罩
        /// </summary>
        private void directorySuperTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // The main window's overlay is shown only when the tree holds more than 33 top-level
            // items.
            if (this.directoryTree.Items.Count > 33)
            {
                // 显示遮罩
                MainWindow.mainWindow.ShowAdornerDecorator(true);
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        private void cbSelectAll_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 选择变化
        /// </summary>
        private void cbSelectAll_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion


        #region 打开手机文件夹中的文件
        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="folder">绝对文件夹路径</param>
        /// <param name="filePath">相对（相对folder）文件路径</param>
        private void OpenFileFromDevice(string folder, string filePath)
        {
            // 判断tmp文件夹是否存在，不存在则建立
            if (!DirHelper.IsDirExist(Common.cacheDir + folder))
                DirHelper.CreateDir(Common.cacheDir + folder);

            // 导出文件
            CmdHelper.Execute("pull \"" + Common.AddDoubleQuotes(folder + filePath) + "\" \"" + Common.cacheDir + folder + filePath + "\"");

            // 打开文件（文件夹）
            OpenFileOrDir(Common.cacheDir + folder + filePath);
        }

        /// <summary>
        /// 列表点击事件
        /// </summary>
        private void fileSuperInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // 判断
            if (!(sender is ListBox && _savedPath != "" && fileList.SelectedItem is AppInfo2))
                return;

            AppInfo2 fileT = (AppInfo2)this.fileList.SelectedItem;

            // 判断是否是文件夹
            if (fileT.IsFile)
            {
                // Files are pulled into a local cache folder that mirrors the device path, then
                // opened from there.
                OpenFileFromDevice(_savedPath, fileT.Name);
            }
            else
            {
                // For "..", the two SubStr calls drop the leading '/' and the last folder name.
                // LoadDirAndFile then puts the leading '/' back.
                string subFolder = "";
                // 判断是否是返回上一级目录
                if (StringHelper.CompareString(fileT.Name, ".."))
                {
                    if (_savedPath.Split('/').Length == 0)
                    {
                        return;
                    }

                    // 返回
                    // 减去最左边的L
                    subFolder = StringHelper.SubStr(_savedPath, 1, _savedPath.LastIndexOf('/'));
                    // 去掉右边的L
                    subFolder = StringHelper.SubStr(subFolder, 0, subFolder.LastIndexOf('/') + 1);
                }
                else
                {
                    // A child folder path always ends in '/', matching the form kept in
                    // _savedPath.
                    subFolder = _savedPath + fileT.Name + "/";
                }
                // 加载该文件夹
                LoadDirAndFile(subFolder);
            }


        }
        #endregion


        /// <summary>
        /// 列出手机上的文件夹：填充文件列表（含".."），为树节点添加子文件夹，记下当前路径
        /// </summary>
        /// <param name="item">树节点（可为空）</param>
        /// <param name="folder">手机上的文件夹路径</param>
        private void LoadDirAndFile(TreeViewItem item, string folder)
        {
            // Normalizes the path so that "/sdcard", "sdcard/" and "/sdcard/" all become
            // "/sdcard/", which keeps the later joins with entry names correct.
            if (!folder.EndsWith("/"))
                folder += "/";
            // ".." 得到的上级目录少了开头的 "/"，补上，否则再次返回上一级时会截掉目录名的首字母
            if (!folder.StartsWith("/"))
                folder = "/" + folder;
            // The -p flag makes ls mark directories with a trailing '/', and ParseDirListing turns
            // the output into entries.
            List<AppInfo2> entries = Common.ParseDirListing(CmdHelper.Execute("shell ls -p " + QuoteDevicePath(folder)));

            // Every folder except the root gets a ".." row first, so the root list has no way up.
            _fileList.Clear();
            if (folder != "/")
                _fileList.Add(new AppInfo2 { Name = "..", IsFile = false });
            foreach (AppInfo2 entry in entries)
                _fileList.Add(entry);
            this.fileList.ItemsSource = _fileList;

            // 树节点第一次展开时添加子文件夹
            if (item != null && item.Items.Count == 0)
            {
                // Only directories become child nodes, each with a path ending in '/'. Because
                // this runs only on an empty node, a node is filled once, and a folder without
                // subfolders is tried again on each selection.
                foreach (AppInfo2 entry in entries)
                {
                    if (!entry.IsFile)
                        item.Items.Add(CreateDirTreeItem(folder + entry.Name + "/", entry.Name));
                }
                item.IsExpanded = true;
            }

            // _savedPath is set only after the listing, so the handlers always join names onto the
            // folder now shown.
            _savedPath = folder;
            this.statusLabel.Content = folder;
        }

        /// <summary>
        /// 另存为：把选中的文件（文件夹）导出到用户选择的位置
        /// </summary>
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no entry is selected or when the ".." row is selected.
            AppInfo2 fileT = this.fileList.SelectedItem as AppInfo2;
            if (fileT == null || StringHelper.CompareString(fileT.Name, ".."))
                return;

            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog { FileName = fileT.Name };
            if (dialog.ShowDialog() != true)
                return;

            // Any output containing "error:" counts as a failure and is shown in full; otherwise
            // the chosen local path is reported.
            string output = CmdHelper.Execute("pull \"" + Common.AddDoubleQuotes(_savedPath + fileT.Name) + "\" \"" + dialog.FileName + "\"");
            ApkHelper.Operate.ShowMessageBoxAsGreenInfo(output.Contains("error:") ? "导出失败：" + output : "已经保存到 " + dialog.FileName);
        }

        private void tvDir_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
        }
        #endregion
    }
}
