/*
 * Lists the third-party apps installed on a connected Android device and runs adb actions on each
 * one: uninstall, launch, export the APK, or pull it for unpacking or viewing. Init checks the
 * connection, then clears the list and shows the main window's overlay on the UI thread. It then
 * starts a background thread running reLoadData, which parses the output of "pm list packages -3"
 * and hands each AppInfo back through the Dispatcher. Row buttons store the clicked row in
 * curAppInfo and start a CommandRunner. Its CmdFinished callback posts a result code or failure
 * text to the UI context captured in the constructor, where SendOrPostCallback_Update hides the
 * overlay and reports the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using App.Holders;

namespace ApkHelper.Control
{
    /// <summary>
    /// 已安装的应用列表 控制层
    /// </summary>
    public partial class InstalledApps : System.Windows.Controls.UserControl
    {
        // 当前线程的上下文
        private SynchronizationContext _context;

        // 当前操作的应用
        private AppInfo curAppInfo;

        /// <summary>
        /// This is the collection bound to appList, cleared by Init and filled by reLoadData.
        /// </summary>
        private ObservableCollection<AppInfo> _appsList = new ObservableCollection<AppInfo>();

        /// <summary>
        /// Exposed only through AppInfoList and not bound to any control here.
        /// </summary>
        private ObservableCollection<AppInfo> _appInfoList = new ObservableCollection<AppInfo>();

        public delegate void ReadyToEditApkHandle(object sender, EventArgs e);

        /// <summary>
        /// 构造函数
        /// </summary>
        public InstalledApps()
        {
            // The control is built on the UI thread, so the captured context makes later Post
            // calls from CommandRunner callbacks run on that thread.
            InitializeComponent();
            // 获取当前线程的上下文
            _context = SynchronizationContext.Current;

        }

        /// <summary>
        /// 应用程序列表
        /// </summary>
        internal ObservableCollection<AppInfo> AppInfoList
        {
            get { return this._appInfoList; }
            set { this._appInfoList = value; }
        }

        private void Init()
        {
            // 判断
            if (!Common.IsConnected())
            {
                // When no device is connected, the status panel appears and no reload or overlay
                // starts.
                this.connectStatus.Visibility = Visibility.Visible;
                return;
            }

            // 在ui线程执行
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Invoke is synchronous, so the list is empty and the overlay is visible before
                // the worker thread begins adding apps.
                MainWindow.mainWindow.ShowAdornerDecorator(true);

                ((ApkHelper.Model.CMergeAPK)BindTarget.MergeAPK).Clear();
                _appsList.Clear();

                this.connectStatus.Visibility = Visibility.Hidden;

            }));

            // The listing runs on a background thread so the adb call does not block the UI.
            // IsBackground keeps this thread from holding the process open at exit.
            Thread thString = new Thread(new ThreadStart(reLoadData));
            thString.IsBackground = true;
            thString.Start();
        }

        /// <summary>
        /// 重新加载数据
        /// </summary>
        public void reLoadData()
        {
            // 获取第三方应用
            string appPkgsString = CmdHelper.Execute("shell pm list packages -3");
            // If the output has no "package:" line, parsing is skipped, but the list is still
            // bound and the overlay hidden.
            if (appPkgsString.Contains("package:"))
            {
                // Each line is stripped of "package:" and any "\r", so "package:com.example.app\r"
                // becomes "com.example.app". Index counts only matching lines and so runs 0, 1, 2
                // without gaps.
                string[] arr = appPkgsString.Split('\n');
                int idx = 0;
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i].Contains("package:"))
                    {
                        AppInfo app = Common.GetAppInfoAtAppPkgsStr(arr[i].Replace("package:", "").Replace("\r", ""));
                        app.Index = idx++;
                        // Each app is added through a blocking Invoke. Every delegate captures its
                        // own loop-local app.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            _appsList.Add(app);
                        }));
                    }
                }
            }

            // 在ui线程执行绑定sourceList
            this.Dispatcher.Invoke(new Action(() =>
            {
                // ItemsSource is bound once all apps are added, then the overlay is hidden.
                appList.ItemsSource = _appsList;
                MainWindow.mainWindow.ShowAdornerDecorator(false);
            }));
        }

        /// <summary>
        /// 监控是否将该UserControl显示了
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // 判断
            if (this.Visibility != Visibility.Visible || (bool)e.OldValue)
                return;

            // If the main window does not exist yet, no subscription is made, but Init still runs.
            if (MainWindow.mainWindow != null)
            {
                // 每次显示都订阅会让一次连接变化加载多遍，列表中的应用重复
                MainWindow.mainWindow.curConnection.CurParamChanged -= current_connection_CurParamChanged;
                MainWindow.mainWindow.curConnection.CurParamChanged += new ChangedHandler(current_connection_CurParamChanged);
            }

            // Runs only on a change from not visible to visible, because a true OldValue returns
            // early above.
            Init();

        }

        void current_connection_CurParamChanged(object sender, object e)
        {
            // A connection change reloads the list only while this control is visible and the
            // current panel is "tciAppManager".
            if (this.Visibility != Visibility.Visible)
                return;

            if (StringHelper.CompareString(MainWindow.curPanel, "tciAppManager"))
            {
                Init();
            }
        }

        #region 列表中的按钮相关
        /// <summary>
        /// 卸载应用
        /// </summary>
        private void btnUninstallMe_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is its row's AppInfo; a null DataContext stops here.
            curAppInfo = (AppInfo)((FrameworkElement)sender).DataContext;
            // 判断
            if (curAppInfo == null)
                return;

            if (ApkHelper.Operate.ShowMessageBox("您确定要卸载该应用吗？", "操作提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // 显示遮罩
                MainWindow.mainWindow.ShowAdornerDecorator(true);


                // The CmdFinished sender is the command output. Output containing "Success" maps
                // to "uninstall_ok"; anything else becomes failure text containing "失败：", which
                // SendOrPostCallback_Update displays.
                new CommandRunner("uninstall " + curAppInfo.AppActualPkgName)
                    .CmdFinished += (sender3, e3) =>
                    {
                        _context.Post(SendOrPostCallback_Update, ((string)sender3).Contains("Success") ? "uninstall_ok" : "卸载失败：" + sender3);
                    };

            }
        }

        #region 移动

        private void btnMove_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 设置应用存储位置到手机中
        /// </summary>
        private void btnMoveToMemCard_Click(object sender, RoutedEventArgs e)
        {
            
        }
        #endregion

        #region 运行

        /// <summary>
        /// 运行
        /// </summary>
        private void btnRun_Click(object sender, RoutedEventArgs e)
        {
            curAppInfo = (AppInfo)((FrameworkElement)sender).DataContext;
            // 判断
            if (curAppInfo == null)
                return;

            // 显示遮罩
            MainWindow.mainWindow.ShowAdornerDecorator(true);

            // Asks monkey to inject one event into the package, and output containing "Events
            // injected" counts as success.
            new CommandRunner("shell monkey -p " + Common.Param(curAppInfo) + " -v -v -v 1").CmdFinished += (sender3, e3) =>
            {
                _context.Post(SendOrPostCallback_Update, ((string)sender3).Contains("Events injected") ? "run_ok" : "运行失败：" + sender3);
            };
        }
        #endregion

        #region 导出

        /// <summary>
        /// 导出安装包到用户选择的位置
        /// </summary>
        private void btnExport_Click_1(object sender, RoutedEventArgs e)
        {
            curAppInfo = (AppInfo)((FrameworkElement)sender).DataContext;
            // 判断
            if (curAppInfo == null)
                return;

            // Suggests a file name built from Common.GetAppPkgName plus ".apk".
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = Common.GetAppPkgName(curAppInfo) + ".apk",
                Filter = "安装包|*.apk"
            };
            if (dialog.ShowDialog() != true)
                return;

            // This lookup runs synchronously on the UI thread before the overlay appears. Output
            // without "package:" means the APK path could not be read.
            string deviceAPKFile = CmdHelper.Execute("shell pm path " + curAppInfo.AppActualPkgName).Trim();
            if (!deviceAPKFile.Contains("package:"))
            {
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("由于权限问题，安装文件导出失败");
                return;
            }
            // Stripping the "package:" prefix leaves the APK path on the device, which is then
            // pulled.
            curAppInfo.InstalledAppFilePath = deviceAPKFile.Replace("package:", "");

            // 显示遮罩
            MainWindow.mainWindow.ShowAdornerDecorator(true);
            // Pull output containing "error:" becomes failure text; otherwise "export_ok" is
            // posted.
            new CommandRunner("pull " + curAppInfo.InstalledAppFilePath + " \"" + dialog.FileName + "\"").CmdFinished += (sender3, e3) =>
            {
                string output = (string)sender3;
                _context.Post(SendOrPostCallback_Update, output.Contains("error:") ? "导出失败：" + output : "export_ok");
            };
        }
        #endregion

        #region 反编译
        /// <summary>
        /// 反编译
        /// </summary>
        private void btnUnResource_Click(object sender, RoutedEventArgs e)
        {
            curAppInfo = (AppInfo)((FrameworkElement)sender).DataContext;
            // 判断
            if (curAppInfo == null)
                return;

            // 对话框
            if (ApkHelper.Operate.ShowMessageBox("您确定要反编译该应用吗？", "操作提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Kind 0 unpacks the pulled APK.
                UnPackApk(curAppInfo, 0);
            }

        }
        #endregion

        #region 查看

        /// <summary>
        /// 执行反编译
        /// </summary>
        /// <param name="appInfo">应用程序对象</param>
        /// <param name="unPackType">反编译类型 0 反编译;1 查看;2 查看源码</param>
        private void UnPackApk(AppInfo appInfo, int unPackType)
        {
            // 显示遮罩
            MainWindow.mainWindow.ShowAdornerDecorator(true);

            // 客户机APK文件名
            string localAPKFilename = Common.cacheDir + Common.GetAppPkgName(appInfo) + ".apk";

            // 遥控器端的APK文件
            string deviceAPKFile = CmdHelper.Execute("shell pm path " + appInfo.AppActualPkgName);

            // 如果有找到文件
            if (deviceAPKFile.Contains("package:"))
            {
                // The APK is pulled into the cache folder under the package-based name. When the
                // pull finishes, the path and kind are posted to the UI thread as AppActionArgs.
                appInfo.InstalledAppFilePath = deviceAPKFile.Replace("package:", "");

                // 将这些APK文件导出到客户机中
                new CommandRunner("pull " + appInfo.InstalledAppFilePath + " \"" + localAPKFilename + "\"").CmdFinished += (sender3, e3) =>
                {
                    _context.Post(SendOrPostCallback_AppAction, new AppActionArgs(localAPKFilename, unPackType));
                };
            }
            else
            {
                // 隐藏遮罩
                MainWindow.mainWindow.ShowAdornerDecorator(false);
                // The overlay is hidden here because no callback will run in this branch.
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("由于权限问题，安装文件导出失败");
            }
        }

        /// <summary>
        /// 根据操作类型处理导出的安装包
        /// </summary>
        private void SendOrPostCallback_AppAction(object state)
        {
            // ActionKind selects the main-window call: 0 unpacks, 1 opens the model path, and 2
            // opens the source path; any other value does nothing.
            AppActionArgs args = (AppActionArgs)state;
            if (args.ActionKind == 0)
            {
                MainWindow.mainWindow.UnPackApk(args.ActionPath);
                return;
            }
            if (args.ActionKind == 1)
            {
                MainWindow.mainWindow.OpenModelPath(args.ActionPath);
                return;
            }
            if (args.ActionKind == 2)
            {
                MainWindow.mainWindow.OpenModelSrcPath(args.ActionPath);
            }
        }

        /// <summary>
        /// 查看
        /// </summary>
        private void btnViewInfo_Click(object sender, RoutedEventArgs e)
        {
            curAppInfo = (AppInfo)((FrameworkElement)sender).DataContext;
            // 判断
            if (curAppInfo == null)
                return;

            if (ApkHelper.Operate.ShowMessageBox("您确定要查看该应用的基本信息吗？", "操作提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Kind 1 opens the basic-information view.
                UnPackApk(curAppInfo, 1);
            }

        }

        /// <summary>
        /// 查看源码
        /// </summary>
        private void btnViewSource_Click(object sender, RoutedEventArgs e)
        {
            curAppInfo = (AppInfo)((FrameworkElement)sender).DataContext;
            // 判断
            if (curAppInfo == null)
                return;

            if (ApkHelper.Operate.ShowMessageBox("您确定要查看该应用的源代码吗？", "操作提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Kind 2 opens the source-code view.
                UnPackApk(curAppInfo, 2);
            }

        }

        #endregion
        #endregion

        #region 右键菜单相关

        /// <summary>
        /// 单击了操作列表按钮
        /// </summary>
        private void btnOperate_Click(object sender, RoutedEventArgs e)
        {
            // 设置选中
            appList.SelectedItem = UIHelper.FindVisualParent<ListViewItem>((Button)sender).DataContext;


            // 设置右键菜单
            appContextMenu.PlacementTarget = ((Button)sender);
            // Selects the row that holds the button, then opens the context menu just below that
            // button.
            appContextMenu.Placement = PlacementMode.Bottom;
            appContextMenu.IsOpen = true;
        }


        #endregion

        #region 回调方法
        private void SendOrPostCallback_Update(object state)
        {
            // 隐藏遮罩
            MainWindow.mainWindow.ShowAdornerDecorator(false);

            string op = (string)state;
            // On uninstall, the last clicked row is removed and a rebind is queued. Init then
            // clears and reloads the whole list, and the queued rebind runs after this callback
            // returns.
            if (op == "uninstall_ok")
            {
                // 删除该应用（如果对象存在）
                this._appsList.Remove(curAppInfo);

                // 重新加载数据
                _context.Post(SendOrPostCallback_Update_DataSource, this._appsList);


                // 刷新应用
                this.Init();

                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("该应用已经成功卸载");
            }
            else if (op == "run_ok")
            {
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("该应用已经在手机上运行");
            }
            else if (op == "export_ok")
            {
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("该安装包已经成功保存");
            }
            else if (op.Contains("失败："))
            {
                // Every failure text contains "失败：" and is shown as is; unknown codes are ignored.
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo(op);
            }
        }

        /// <summary>
        /// 更新DataSource的回调方法
        /// </summary>
        private void SendOrPostCallback_Update_DataSource(object state)
        {
            // ContextIdle priority delays the rebind until the dispatcher has finished its more
            // urgent work.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                // 加载已安装应用列表
                appList.ItemsSource = (ObservableCollection<AppInfo>)state;
            }));
        }
        #endregion

        /// <summary>
        /// 导出后的操作参数
        /// </summary>
        private class AppActionArgs
        {
            /// <summary>
            /// Holds the same values as unPackType in UnPackApk.
            /// </summary>
            public int ActionKind;
            public string ActionPath = "";

            /// <summary>
            /// The path comes first and the kind second, the opposite order to UnPackApk's
            /// arguments.
            /// </summary>
            public AppActionArgs(string path, int kind)
            {
                ActionPath = path;
                ActionKind = kind;
            }
        }
    }
}
