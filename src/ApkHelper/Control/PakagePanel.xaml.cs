using ApkHelper.Control;
using App.Holders;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;

namespace ApkHelper.Control
{
    /// <summary>
    /// PakagePanel.xaml 的交互逻辑
    /// </summary>
    public partial class PakagePanel : UserControl
    {
        public delegate void SwitchToBasicPanel(object sender, EventArgs e);

        public event SwitchToBasicPanel OnSwitchToBasicPanel;

        /// <summary>
        /// Captured in UserControl_Initialized. Every background callback posts through it to reach
        /// ProcessPackageData on the UI thread, so no build may start before initialization.
        /// </summary>
        private SynchronizationContext _syncContext = null;

        private delegate void StatusCallback(String status);

        /// <summary>
        /// True from the moment package() starts the build thread until "end" or a failure path
        /// resets it; package() refuses to start while it is set.
        /// </summary>
        private bool isPackaging = false;

        /// <summary>
        /// Signing settings read by package(); ThreadPackageProc passes them to both BuildApk and
        /// SignApk.
        /// </summary>
        private SignInfo _signInfo;

        /// <summary>
        /// Snapshot of the debug-APK radio. It adds android:debuggable to the manifest and makes
        /// StartApp launch with the -D flag.
        /// </summary>
        private bool _isPrefer = false;

        /// <summary>
        /// Snapshot of the compatibility-mode radio for one build; ThreadPackageProc clears it
        /// right after BuildApk.
        /// </summary>
        private bool _hasPackaged = false;

        private bool _doNotCompress = false;

        private bool _cleanBuild = false;

        /// <summary>
        /// When set, the built APK is aligned into a _tmp.apk copy, and that copy is what gets
        /// signed.
        /// </summary>
        private bool _needAlign = false;

        public static bool isWebPackage = false;

        /// <summary>
        /// When set (also forced on by assets\private.htm), AddResIdXmlAndDotNineNwCorner rewrites
        /// a fixed set of class and package names across the project.
        /// </summary>
        private bool _isMoban = false;

        /// <summary>
        /// Destination of the signed APK: Common.packagedDir plus the package name plus .apk.
        /// ProcessPackageData also deletes it when a min-sdk signing error is seen.
        /// </summary>
        string packageSignApkPath = "";

        /// <summary>
        /// Static, so the first-visit setup in UserControl_IsVisibleChanged runs once per process,
        /// not once per panel instance.
        /// </summary>
        public static bool hasLoad = false;

        /// <summary>
        /// The four need* flags are copies of the install check boxes, refreshed by
        /// ReadInstallOptions before packaging and before each install.
        /// </summary>
        private bool needUninstall = false;

        private bool needRunApk = false;

        private bool needInstallApk = false;

        private bool needSaveApkFile = false;

        /// <summary>
        /// Emptied at the start of each package() call.
        /// </summary>
        Hashtable skinHt = new Hashtable();

        /// <summary>
        /// Path that InstallApk installs. RunApk sets it on the UI thread, and StartApp reuses it
        /// to find the start component.
        /// </summary>
        string packageApkPath = "";

        string packagePort = "8700";

        StringBuilder msgBuilder = new StringBuilder("");

        public PakagePanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Forwards each non-null output line to the UI thread. A null Data marks the end of the
        /// process stream and is dropped.
        /// </summary>
        private void OnCreateSignApkDataReceived(object Sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string text = e.Data;
                _syncContext.Post(new SendOrPostCallback(ProcessPackageData), text);
            }
        }

        /// <summary>
        /// Clears Common.hasTriedPackage before building, the same reset RePackage does.
        /// </summary>
        private void btnPackage_Click(object sender, RoutedEventArgs e)
        {
            Common.hasTriedPackage = false;
            package();
        }

        internal void btnRePackage_Click(object sender, RoutedEventArgs e)
        {
            RePackage();
        }

        /// <summary>
        /// 读取打包设置并启动打包线程
        /// </summary>
        public bool package()
        {
            // Returns false, without starting anything, when a build is running, login fails, the
            // project is locked, signing info is missing or apktool.yml is absent. True only means
            // the thread was started; completion arrives later as "end".
            projectInfoPanel.Refresh();
            // Cleared before any check, so even a refused call resets the dirty flag.
            // installApkByJump and saveByJump read it to decide whether to offer a rebuild.
            Common.isDirty = false;

            if (isPackaging)
            {
                return false;
            }

            if (!Common.CheckLogin(true))
            {
                return false;
            }

            string projectLock = PackageHelper.GetProjectLock(SelectApkPanel.apkSourcePath);
            // A non-empty lock that IsLocked reports for the current output path stops the build.
            if (projectLock != "" && PackageHelper.IsLocked(projectLock, packageApkPath))
            {
                return false;
            }

            // A null from GetSignInfo stops the build before any project file is touched.
            _signInfo = signPanel.GetSignInfo();
            if (_signInfo == null)
            {
                return false;
            }

            // Both signing schemes come from the check boxes, overriding whatever signPanel
            // returned.
            _signInfo.UseV1Sign = v1SignCheck.IsChecked == true;
            _signInfo.UseV2Sign = v2SignCheck.IsChecked == true;

            IniUtil.Read(SelectApkPanel.apkSourcePath + "Config.ini", "MainActivity", "");

            // The log is cleared and shown before the build, so each run starts with an empty log.
            logPanel.Clear();
            logPanel.Visibility = Visibility.Visible;

            // The loading overlay stays on until "end" or a failure path turns it off; the
            // apktool.yml check below turns it off itself.
            MainWindow.mainWindow.SetLoading(true);

            skinHt.Clear();

            PackageHelper.PrepareDex(SelectApkPanel.apkSourcePath);

            // If assets\private.htm exists, the moban radio is forced on, so _isMoban below
            // becomes true and the name rewriting runs.
            if (File.Exists(SelectApkPanel.apkSourcePath + "assets\\private.htm"))
            {
                mobanRadio.IsChecked = true;
            }

            // Options are copied into fields because the build thread reads these fields rather
            // than the controls, which WPF only allows on their own thread.
            _isPrefer = debugApkRadio.IsChecked == true;
            _doNotCompress = doNotCompressCheck.IsChecked == true;
            _cleanBuild = cleanBuildCheck.IsChecked == true;
            _needAlign = alignCheck.IsChecked == true;
            _isMoban = mobanRadio.IsChecked == true;
            // 兼容模式打包: the build uses apktool_shaka.jar (and keeps it for the project, see ThreadPackageProc).
            _hasPackaged = tryShakaRadio.IsChecked == true;

            string ymlPath = SelectApkPanel.apkSourcePath + "apktool.yml";
            // Without apktool.yml the build stops; the loading overlay is undone and no other file
            // has been changed yet.
            if (!File.Exists(ymlPath))
            {
                MainWindow.mainWindow.SetLoading(false);
                return false;
            }

            string ymlContent = FileUtil.Read(ymlPath);
            // Renaming the key hides the doNotCompress list from apktool, and the else branch
            // restores it. Both replacements are idempotent: "doNotCompressEx:" does not contain
            // "doNotCompress:", so a second run leaves the file unchanged.
            if (_doNotCompress)
            {
                ymlContent = ymlContent.Replace("doNotCompress:", "doNotCompressEx:");
            }
            else
            {
                ymlContent = ymlContent.Replace("doNotCompressEx:", "doNotCompress:");
            }
            FileUtil.Write(ymlPath, ymlContent);

            // A clean build deletes the apktool work folders build, dist, gen and original, so
            // nothing from a previous build is reused; clearAndPackageByJump does the same.
            if (_cleanBuild)
            {
                string fileRoot = SelectApkPanel.apkSourcePath + "build/";
                if (Directory.Exists(fileRoot))
                {
                    FileUtil.DeleteFolder(fileRoot);
                }
                fileRoot = SelectApkPanel.apkSourcePath + "dist/";
                if (Directory.Exists(fileRoot))
                {
                    FileUtil.DeleteFolder(fileRoot);
                }
                fileRoot = SelectApkPanel.apkSourcePath + "gen/";
                if (Directory.Exists(fileRoot))
                {
                    FileUtil.DeleteFolder(fileRoot);
                }
                fileRoot = SelectApkPanel.apkSourcePath + "original/";
                if (Directory.Exists(fileRoot))
                {
                    FileUtil.DeleteFolder(fileRoot);
                }
            }

            // Install flags are captured now, so ProcessPackageData checks needInstallApk and
            // needSaveApkFile as they were when the build began.
            ReadInstallOptions();

            // Set only after every early return, so a refused call never leaves the flag stuck.
            isPackaging = true;

            // A background thread does not keep the process alive if the window closes mid-build.
            Thread packageThread = new Thread(new ThreadStart(ThreadPackageProc));
            packageThread.IsBackground = true;
            packageThread.Start();

            return true;
        }

        /// <summary>
        /// 安装Apk
        /// </summary>
        /// <param name="path">Apk路径</param>
        private void RunApk(string path)
        {
            // Dispatcher.Invoke runs the install on the UI thread and blocks the caller until it
            // finishes; called from the UI thread itself, it runs inline.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                packageApkPath = path;
                InstallApk();
            }));
        }

        private bool InstallApk()
        {
            // Returns false only when login fails. A missing file or a missing device shows a
            // message and still returns true.
            if (!Common.CheckLogin())
            {
                return false;
            }

            // Re-reads the check boxes, so a retry after ProcessInstallData ticks uninstallCheck
            // picks up needUninstall = true.
            ReadInstallOptions();

            if (File.Exists(packageApkPath))
            {
                if (AdbAction.Instance.HasConnection())
                {
                    MainWindow.mainWindow.SetLoading(true);

                    if (needUninstall)
                    {
                        // Uninstall runs before install, so an already installed copy is removed
                        // before the new APK goes on.
                        AdbAction.Execute("uninstall " + SelectApkPanel.packageName);
                    }

                    // install -r replaces an existing installation. ProcessInstallData handles the
                    // result and receives the command output as sender.
                    new CommandRunner("install -r \"" + packageApkPath + "\"").OnCompleted += new CommandRunner.CommandCompletedHandler(ProcessInstallData);

                    // Blocks the calling thread for one second.
                    Thread.Sleep(1000);
                }
                else
                {
                    MsgPanel.NoAdb();
                }
            }
            else
            {
                MsgPanel.Error("安装文件不存在，请重新打包");
            }

            return true;
        }

        /// <summary>
        /// Waits about milliSecond milliseconds without freezing the UI. Each loop pushes an empty
        /// call through the main window's dispatcher and pumps the WinForms message queue; for
        /// example, Delay(500) spins until TickCount has moved 500 from its starting value.
        /// </summary>
        public static void Delay(int milliSecond)
        {
            int current = System.Environment.TickCount;
            while (Math.Abs(System.Environment.TickCount - current) < milliSecond)
            {
                windowToPre.InvokeNoReturn(MainWindow.mainWindow, () =>
                {
                });

                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Starts the app's start component through adb. In debug mode am start gets -D, which
        /// makes the app wait for a debugger, and AdbAction.StartDebug is called once the command
        /// completes; the command then reads "shell am start -D -n &lt;component&gt;".
        /// </summary>
        private void StartApp(string apkPath, bool debugMode)
        {
            if (!AdbAction.CheckAdb(true))
            {
                return;
            }

            new CommandRunner($"shell am start {(debugMode ? "-D" : "")} -n {AdbAction.GetStartComponent(apkPath, SelectApkPanel.apkSourcePath)}").OnCompleted += new CommandRunner.CommandCompletedHandler((sender2, e2) =>
            {
                if (debugMode)
                {
                    AdbAction.Instance.StartDebug();
                }
            });
        }

        /// <summary>
        /// 添加dot9图
        /// </summary>        
        private void addDotNineToImage(string skinNinePath)
        {
            // The target is the same path without the nine-patch marker, e.g.
            // res\drawable\bg.9.png becomes res\drawable\bg.png. onedot.png from the config folder
            // is copied there, overwriting any existing file.
            var newPath = skinNinePath.Replace(".9.png", ".png");

            // The target folder is created first because FileInfo.CopyTo does not create missing
            // directories.
            if (!new FileInfo(newPath).Directory.Exists)
            {
                Directory.CreateDirectory(new FileInfo(newPath).Directory.FullName);
            }
            new FileInfo(Common.GetConfigPath("\\onedot.png")).CopyTo(newPath, true);
        }

        /// <summary>
        /// Runs on the UI thread for every posted line, whether a progress message, tool output or
        /// the "end" marker. The whole body is wrapped, so any exception becomes an error message
        /// instead of escaping into the dispatcher.
        /// </summary>
        private void ProcessPackageData(object data)
        {
            try
            {
                string output = (string)data;

                // Lines matching these texts are dropped entirely and never reach the log or the
                // error handler.
                if (output.Contains("如果没有时间戳")
                    || output.Contains("警告:")
                    || output.Contains("brut.common.BrutException")
                    )
                {
                    return;//apk编译通过，但应用签名时失败了，不用重新编译
                }

                // The placeholder strings are masked as *** before the line goes any further.
                if (output.Contains("SIGN_PASSWORD_PLACEHOLDER")
                    || output.Contains("SIGN_ALIAS_PLACEHOLDER")
                    )
                {
                    output = output.Replace("SIGN_PASSWORD_PLACEHOLDER", "***").Replace("SIGN_ALIAS_PLACEHOLDER", "***");
                }

                // ThreadPackageProc posts the "end" marker only after a signed APK exists. This is
                // the single place where a successful build clears isPackaging and the loading
                // overlay.
                if (output == "end")
                {
                    isPackaging = false;

                    SelectApkPanel.isPackaged = true;

                    MainWindow.mainWindow.SetLoading(false);

                    outputPathLabel.Content = SelectApkPanel.apkCompileApkPath ?? "";
                    // The output panel appears only when the signed file is actually on disk.
                    outputPanel.Visibility = new FileInfo(SelectApkPanel.apkCompileApkPath).Exists ? Visibility.Visible : Visibility.Collapsed;

                    Common.isDirty = false;

                    // If both options are set, installation runs first and the save prompt
                    // follows; the prompt is skipped when saving is off.
                    if (this.needInstallApk)
                    {
                        RunApk(SelectApkPanel.apkCompileApkPath);
                    }
                    if (needSaveApkFile)
                    {
                        if (MessageBox.Show("打包完成，您需要保存新生成的安装包吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            SaveApkFile();
                            return;
                        }
                    }
                }
                else
                {
                    // This text in the signer output leads to deleting the signed APK and asking
                    // the user to switch to V1 signing. If the delete throws, the method returns
                    // without any message.
                    if (output.Contains("Use --min-sdk-version to override"))
                    {
                        if (File.Exists(packageSignApkPath))
                        {
                            try
                            {
                                File.Delete(packageSignApkPath);
                            }
                            catch
                            {
                                return;
                            }
                        }

                        MsgPanel.Error("检测到签名错误，请在打包界面将签名方式切换为V1签名方式后重新打包");

                        return;
                    }

                    // Every other line goes to OutPutHelper.ProcessErrorData, including plain
                    // progress messages and "CheckError". It is passed a callback that calls
                    // package() again, so the helper can start a rebuild.
                    OutPutHelper.ProcessErrorData(output, SelectApkPanel.apkSourcePath, logPanel, () => { return package(); });
                }
            }
            catch (Exception ex)
            {
                ex.printStackTrace();
                MsgPanel.Error(ex.Message);
            }
        }

        private void OnErrorDataReceived(object Sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string text = e.Data;
                _syncContext.Post(new SendOrPostCallback(ProcessPackageData), text);
            }
        }

        /// <summary>
        /// Works in two passes. With _isMoban, every .xml and .smali file under the source folder
        /// has a fixed set of class and package names replaced by values read through
        /// FileUtil.GetStringAppendPath. Then, in every mode, each file under res/ outside a values
        /// folder that has no entry in res/values/public.xml gets a new public entry with a fresh
        /// ID.
        /// </summary>
        private void AddResIdXmlAndDotNineNwCorner()
        {
            FileInfo[] nwfiles;
            string pubPath = "";
            if (_isMoban)
            {
                // Each replacement value is read once before the loop, so every file receives the
                // same names.
                nwfiles = new DirectoryInfo(SelectApkPanel.apkSourcePath).GetFiles("*.*", SearchOption.AllDirectories);
                string newPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "newMoban");
                string newVideoWallpaperPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "newVideowallpaper");
                string newYukonPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "newyukon");
                string newKongyuPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "newkongyu");
                string newApkEditorLoaderPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "newapkeditorloader");
                string oldSms1PackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "sms1");
                string oldSms2PackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "sms2");
                string oldSms3PackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "sms3");
                // The three sms parts are joined with dots for the dotted form; the slash form
                // used for smali paths is derived from this further down.
                string oldSmsPackageName = oldSms1PackageName + "." + oldSms2PackageName + "." + oldSms3PackageName;
                string newAdPluginPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "OfficerAdPlugin");
                string newPopPluginPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "OfficerPopPlugin");
                string newPayPluginPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "OfficerPayPlugin");
                string newTaskPluginPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "OfficerTaskPlugin");
                string newVersionPluginPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "OfficerVersionPlugin");
                string newBrowserActivityPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "BrowserActivity");
                string newWebControlPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "WebControl");
                string newRegistMachinePackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "RegistMachine");
                string newCallBackUtilPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "CallBackUtil");
                string newAESUtilPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "AESUtil");
                string newRealRequestPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "RealRequest");
                string newRealResponsePackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "RealResponse");
                string newRequestUtilPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "RequestUtil");
                string newUrlHttpUtilPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "UrlHttpUtil");
                string newThreadsManagerPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "ThreadsManager");
                string newZipUtilsPackageName = FileUtil.GetStringAppendPath(SelectApkPanel.apkSourcePath, "ZipUtils");
                // Replacements run in order on the running text, so a later key is matched against
                // text that an earlier replacement may already have changed.
                foreach (FileInfo file in nwfiles)
                {
                    if (file.Name.ToLower().EndsWith(".xml") || file.Name.ToLower().EndsWith(".smali"))
                    {
                        string lines = FileUtil.Read(file.FullName);
                        bool hasChange = false;
                        if (lines.Contains("RegistMachine"))
                        {
                            lines = lines.Replace("RegistMachine", newRegistMachinePackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("ThreadsManager"))
                        {
                            lines = lines.Replace("ThreadsManager", newThreadsManagerPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("ZipUtils"))
                        {
                            lines = lines.Replace("ZipUtils", newZipUtilsPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("RequestUtil"))
                        {
                            lines = lines.Replace("RequestUtil", newRequestUtilPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("UrlHttpUtil"))
                        {
                            lines = lines.Replace("UrlHttpUtil", newUrlHttpUtilPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("RealResponse"))
                        {
                            lines = lines.Replace("RealResponse", newRealResponsePackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("RealRequest"))
                        {
                            lines = lines.Replace("RealRequest", newRealRequestPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("AESUtil"))
                        {
                            lines = lines.Replace("AESUtil", newAESUtilPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("CallBackUtil"))
                        {
                            lines = lines.Replace("CallBackUtil", newCallBackUtilPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("BrowserActivity"))
                        {
                            lines = lines.Replace("BrowserActivity", newBrowserActivityPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("WebControl"))
                        {
                            lines = lines.Replace("WebControl", newWebControlPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("OfficerAdPlugin"))
                        {
                            lines = lines.Replace("OfficerAdPlugin", newAdPluginPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("OfficerPopPlugin"))
                        {
                            lines = lines.Replace("OfficerPopPlugin", newPopPluginPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("OfficerPayPlugin"))
                        {
                            lines = lines.Replace("OfficerPayPlugin", newPayPluginPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("OfficerTaskPlugin"))
                        {
                            lines = lines.Replace("OfficerTaskPlugin", newTaskPluginPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("OfficerVersionPlugin"))
                        {
                            lines = lines.Replace("OfficerVersionPlugin", newVersionPluginPackageName);
                            hasChange = true;
                        }
                        // Package segments are matched together with their surrounding dots or
                        // slashes. The dotted form covers dotted names in XML, the slashed form
                        // covers smali type paths such as Lcom/x/moban/A;, and a bare word
                        // elsewhere is left alone.
                        if (lines.Contains(".moban."))
                        {
                            lines = lines.Replace(".moban.", "." + newPackageName + ".");
                            hasChange = true;
                        }
                        if (lines.Contains("/moban/"))
                        {
                            lines = lines.Replace("/moban/", "/" + newPackageName + "/");
                            hasChange = true;
                        }

                        if (lines.Contains("com.sms.plugin"))
                        {
                            lines = lines.Replace("com.sms.plugin", oldSmsPackageName);
                            hasChange = true;
                        }
                        if (lines.Contains("com/sms/plugin"))
                        {
                            lines = lines.Replace("com/sms/plugin", oldSmsPackageName.Replace(".", "/"));
                            hasChange = true;
                        }
                        if (lines.Contains(".videowallpaper."))
                        {
                            lines = lines.Replace(".videowallpaper.", "." + newVideoWallpaperPackageName + ".");
                            hasChange = true;
                        }
                        if (lines.Contains("/videowallpaper/"))
                        {
                            lines = lines.Replace("/videowallpaper/", "/" + newVideoWallpaperPackageName + "/");
                            hasChange = true;
                        }
                        if (lines.Contains(".yukon."))
                        {
                            lines = lines.Replace(".yukon.", "." + newYukonPackageName + ".");
                            hasChange = true;
                        }
                        if (lines.Contains("/yukon/"))
                        {
                            lines = lines.Replace("/yukon/", "/" + newYukonPackageName + "/");
                            hasChange = true;
                        }
                        if (lines.Contains(".kongyu."))
                        {
                            lines = lines.Replace(".kongyu.", "." + newKongyuPackageName + ".");
                            hasChange = true;
                        }
                        if (lines.Contains("/kongyu/"))
                        {
                            lines = lines.Replace("/kongyu/", "/" + newKongyuPackageName + "/");
                            hasChange = true;
                        }
                        if (lines.Contains(".apkeditorloader."))
                        {
                            lines = lines.Replace(".apkeditorloader.", "." + newApkEditorLoaderPackageName + ".");
                            hasChange = true;
                        }
                        if (lines.Contains("/apkeditorloader/"))
                        {
                            lines = lines.Replace("/apkeditorloader/", "/" + newApkEditorLoaderPackageName + "/");
                            hasChange = true;
                        }
                        
                        // Only changed files are written back.
                        if (hasChange)
                        {
                            FileUtil.Write(file.FullName, lines);
                        }
                    }
                }
            }
            // This pass runs on every build. res/ must exist, since DirectoryInfo.GetFiles throws
            // for a missing folder.
            nwfiles = new DirectoryInfo(SelectApkPanel.apkSourcePath + "/res/").GetFiles("*.*", SearchOption.AllDirectories);
            pubPath = SelectApkPanel.apkSourcePath + "res/values/public.xml";

            if (nwfiles.Length > 0)
            {
                if (File.Exists(pubPath))
                {
                    string xmlContent = FileUtil.Read(pubPath);
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, LoadXml fetches no external DTD or entity.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlContent);
                    XmlNodeList publicNodeList = doc.DocumentElement.SelectNodes("public");
                    foreach (FileInfo file in nwfiles)
                    {
                        // maxId and maxType restart for each file, so each scan is made against
                        // the current entries.
                        int maxId = 0;
                        int maxType = 0x7f000000;
                        // The resource type is the folder name before its first qualifier, e.g.
                        // drawable-hdpi gives drawable.
                        string type = file.Directory.Name;
                        if (type.Contains("-"))
                        {
                            type = type.Split('-')[0];
                        }
                        // The name drops the extension and any .9 nine-patch marker. For
                        // btn.9.png, Extension is .png, giving btn.9 and then btn, so a nine-patch
                        // and a plain image map to the same entry.
                        string name = (file.Extension == "" ? file.Name : file.Name.Replace(file.Extension, "")).Replace(".9", "");

                        // values folders hold XML definitions rather than one resource per file,
                        // so they are skipped.
                        if (type != "values")
                        {
                            bool hasDefined = false;
                            try
                            {
                                foreach (XmlNode node in publicNodeList)
                                {
                                    string currentType = node.Attributes["type"].Value;
                                    string currentName = node.Attributes["name"].Value;
                                    if (currentType == type && currentName == name)
                                    {
                                        hasDefined = true;
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                                // If any entry lacks a type or name attribute, the lookup throws
                                // and this file gets no new entry.
                                continue;
                            }

                            if (!hasDefined)
                            {
                                #region 添加到递增的资源ID
                                try
                                {
                                    foreach (XmlNode node in publicNodeList)
                                    {
                                        // maxId tracks the largest ID of this type. maxType tracks
                                        // the largest package-and-type part (ID & 0x7fff0000) over
                                        // all types, starting from 0x7f000000.
                                        int currentId = Convert.ToInt32(node.Attributes["id"].Value, 16);
                                        string currentType = node.Attributes["type"].Value;
                                        string currentName = node.Attributes["name"].Value;
                                        if (currentType == type && currentId > maxId)
                                        {
                                            maxId = currentId;
                                        }
                                        maxType = Math.Max(maxType, currentId & 0x7fff0000);
                                    }
                                }
                                catch
                                {
                                    // A missing or non-hex id attribute anywhere in the list skips
                                    // this file.
                                    continue;
                                }
                                #endregion

                                // New IDs are the highest existing ID of the same type plus one,
                                // written in lower-case hex. For example, if the largest drawable
                                // entry is 0x7f020005, the new entry gets 0x7f020006. A type with
                                // no entry yet takes the next free type byte, entry 0000, e.g.
                                // 0x7f0c0000.
                                string newId = "0x" + (maxId > 0 ? maxId + 1 : maxType + 0x10000).ToString("X").ToLower();
                                // The entry is inserted by plain text replacement before the
                                // closing tag, and the file is written immediately.
                                xmlContent = xmlContent.Replace(@"</resources>", $"\r\n    <public type=\"{type}\" name=\"{name}\" id=\"{newId}\" />\r\n</resources>");
                                FileUtil.Write(pubPath, xmlContent);
                                // Reparsing makes the new entry visible to the next file. The same
                                // name found in several density folders, such as
                                // drawable-hdpi/icon.png and drawable-xhdpi/icon.png, is therefore
                                // added only once.
                                doc.LoadXml(xmlContent);
                                publicNodeList = doc.DocumentElement.SelectNodes("public");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开始打包
        /// </summary>
        public void ThreadPackageProc()
        {
            // 先清空dist目录（清空上次的文件）
            string fileRoot = $"{SelectApkPanel.apkSourcePath}dist\\";
            // The signed output goes to Common.packagedDir, not dist. The same path is published
            // as SelectApkPanel.apkCompileApkPath before the build starts.
            packageSignApkPath = Common.packagedDir + SelectApkPanel.packageName + ".apk";
            SelectApkPanel.apkCompileApkPath = packageSignApkPath;
            _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "正在打包...");

            // dist is deleted first because success is later judged by dist existing and
            // containing an .apk.
            if (Directory.Exists(fileRoot))
            {
                FileUtil.DeleteFolder(fileRoot);
            }

            #region 处理Manifest配置文件 允许应用调试

            // 获取配置文件的路径
            string manifestPath = $"{SelectApkPanel.apkSourcePath}AndroidManifest.xml";

            // 读取配置文件内容
            string fileString = FileUtil.Read(manifestPath);

            // 移除“允许调试”相关配置，确保该配置只出现一次
            fileString = fileString
                .Replace(" android:debuggable=\"true\"", "")
                .Replace(" android:debuggable=\"false\"", "");

            // The manifest is always rewritten. With debug APK selected, it ends up with exactly
            // one android:debuggable="true" on the application tag; otherwise it has none.
            if (_isPrefer)
            {
                // 增加“允许调试”相关配置
                fileString = fileString.Replace("<application ", "<application android:debuggable=\"true\" ");
            }

            // 保存配置文件内容
            FileUtil.Write(manifestPath, fileString);

            #endregion

            string configIniFilePath = $"{SelectApkPanel.apkSourcePath}Config.ini";
            // Both branches run AddResIdXmlAndDotNineNwCorner. Only compatibility mode also
            // records isTryByShaka=true in Config.ini, and nothing here sets it back to false.
            if (_hasPackaged)
            {
                IniUtil.Write(configIniFilePath, "isTryByShaka", "true");
                AddResIdXmlAndDotNineNwCorner();
            }
            else
            {
                AddResIdXmlAndDotNineNwCorner();
            }
            // The stored flag makes later builds pick apktool_shaka.jar even when the
            // compatibility radio is off. Common.ApkTool is used only while the key is absent or
            // not "true".
            string isTryByShaka = IniUtil.Read(configIniFilePath, "isTryByShaka", "false");

            // BuildApk output is streamed through OnPackApkDataReceived and the sync context into
            // ProcessPackageData.
            PackageHelper.BuildApk(
                _signInfo,
                SelectApkPanel.apkSourcePath,
                _syncContext,
                new SendOrPostCallback(ProcessPackageData),
                new DataReceivedEventHandler(OnPackApkDataReceived),
                _hasPackaged || isTryByShaka.Equals("true") ? "apktool_shaka.jar" : Common.ApkTool);

            // Reset so the next build reads the radio again.
            _hasPackaged = false;

            // A missing dist folder means the build produced nothing. Both the failure message and
            // "CheckError" reach ProcessPackageData, which passes "CheckError" on to the error
            // handler.
            if (!Directory.Exists(fileRoot))
            {
                _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "打包失败，请检查日志...");

                isPackaging = false;

                MainWindow.mainWindow.SetLoading(false);

                _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "CheckError"); //用于处理报错

                return;
            }

            string apkFilePath = "";

            _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "打包成功...");

            // Only the first .apk at the top of dist is used. With none, apkFilePath stays empty
            // and fails the check below.
            string[] files = Directory.GetFiles($"{SelectApkPanel.apkSourcePath}dist\\", "*.apk", SearchOption.TopDirectoryOnly);
            foreach (var t in files)
            {
                apkFilePath = t;
                break;
            }

            // Catches the case where dist exists but holds no .apk.
            if (!apkFilePath.ToLower().EndsWith(".apk"))
            {
                _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "Apk编译失败，请检查日志...");

                isPackaging = false;

                MainWindow.mainWindow.SetLoading(false);

                return;
            }

            if (_signInfo == null)
                return;

            string inputApkPath = apkFilePath;

            // Alignment writes a copy next to the built APK, e.g. dist\app.apk to
            // dist\app_tmp.apk, and signing then reads the copy. The arguments are -v, alignment
            // 4, input path, output path.
            if (_needAlign)
            {
                _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "正在对齐优化...");

                inputApkPath = apkFilePath.Replace(".apk", "_tmp.apk");

                string params1 = " -v 4 \"" + apkFilePath + "\" \"" + inputApkPath + "\"";

                PackageHelper.RunAlign(params1);
            }

            _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "正在签名...");

            // SignApk reads inputApkPath and writes packageSignApkPath. Success is judged only by
            // whether that file exists afterwards.
            PackageHelper.SignApk(
            _signInfo,
            packageSignApkPath,
            inputApkPath,
            _syncContext,
            new SendOrPostCallback(ProcessPackageData),
            new DataReceivedEventHandler(OnPackApkDataReceived));

            // A missing signed file ends the build as failed, with the overlay off and isPackaging
            // cleared.
            if (!File.Exists(packageSignApkPath))
            {
                _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "签名失败，请检查日志..");

                isPackaging = false;

                MainWindow.mainWindow.SetLoading(false);

                return;
            }

            // These three posts are processed in order on the UI thread, and "end" triggers the
            // finishing work in ProcessPackageData.
            _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "签名成功...");

            _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "打包完成！");

            _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "end");
        }

        /// <summary>
        /// Same forwarding as OnCreateSignApkDataReceived. It is handed to BuildApk, SignApk and
        /// signPanel.Init as their output sink.
        /// </summary>
        internal void OnPackApkDataReceived(object Sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string text = e.Data;
                _syncContext.Post(new SendOrPostCallback(ProcessPackageData), text);
            }
        }

        private void lbLogs_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// If the project changed since the last build and the user agrees, a rebuild starts and
        /// nothing is installed now. Declining installs the existing APK.
        /// </summary>
        public void installApkByJump()
        {
            if (Common.isDirty)
            {
                if (MessageBox.Show("系统检测到您已经做了修改，需要重新打包后才能生效，您确定要重新打包吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    package();
                    return;
                }
            }
            RunApk(SelectApkPanel.apkCompileApkPath);
        }

        internal void btnInstallToMobile_Click(object sender, RoutedEventArgs e)
        {
            RunApk(SelectApkPanel.apkCompileApkPath);
        }

        private void btnInstallToSimulator_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same rebuild prompt as installApkByJump, but declining saves the existing APK.
        /// </summary>
        public void saveByJump()
        {
            if (Common.isDirty)
            {
                if (MessageBox.Show("系统检测到您已经做了修改，需要重新打包后才能生效，您确定要重新打包吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    package();
                    return;
                }
            }
            SaveApkFile();
        }

        internal void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveApkFile();
        }

        /// <summary>
        /// Returns false when the save dialog is cancelled; otherwise it hands the built APK path
        /// to FileUtil.SaveApk, along with the saveDialogCheck state.
        /// </summary>
        private bool SaveApkFile()
        {
            if (!CommonDialog.showSaveFileDelog())
                return false;

            FileUtil.SaveApk(SelectApkPanel.apkCompileApkPath, "安装包保存成功。", saveDialogCheck.IsChecked == true);
            return true;
        }

        /// <summary>
        /// Each time the panel is shown, project info and the sign panel are refreshed from
        /// Config.ini. The output-path setup below runs only on the first show in the process,
        /// because hasLoad is static.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible == false)
            {
                return;
            }
            else
            {
                projectInfoPanel.Refresh();

                string configIniFilePath = $"{SelectApkPanel.apkSourcePath}Config.ini";

                signPanel.Init(configIniFilePath, OnPackApkDataReceived);

                MainWindow.mainWindow.RefreshStatus();

                if (hasLoad)
                {
                    return;
                }
                else
                {
                    hasLoad = true;
                    
                    // The output path is rebuilt from Common.packagedDir and the package name,
                    // matching the path ThreadPackageProc signs into.
                    SelectApkPanel.apkCompileApkPath = (Common.packagedDir + SelectApkPanel.packageName + ".apk");
                    outputPathLabel.Content = SelectApkPanel.apkCompileApkPath ?? "";
                    outputPanel.Visibility = new FileInfo(SelectApkPanel.apkCompileApkPath).Exists ? Visibility.Visible : Visibility.Collapsed;
                    // isPackaged reflects whether a signed APK from an earlier session is already
                    // on disk.
                    SelectApkPanel.isPackaged = File.Exists(SelectApkPanel.apkCompileApkPath);

                    projectPathLabel.Content = SelectApkPanel.apkSourcePath;

                    Rect area = SystemParameters.WorkArea;

                    System.Windows.Threading.DispatcherTimer updateProgressBarTimer = new System.Windows.Threading.DispatcherTimer();
                    updateProgressBarTimer.Interval = TimeSpan.FromMilliseconds(300);
                    updateProgressBarTimer.Start();
                    updateProgressBarTimer.Tick += new EventHandler((sender1, e1) =>
                    {

                    });
                }
            }
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // Captures the UI thread's context; ThreadPackageProc and the data handlers cannot
            // post anything before this runs.
            _syncContext = SynchronizationContext.Current;
        }

        private void btnInstallToDebug_Click(object sender, RoutedEventArgs e)
        {
            RunApk(SelectApkPanel.apkCompileApkPath);
        }

        /// <summary>
        /// Copies the four install check boxes into fields; it reads controls, so it must run on
        /// the UI thread.
        /// </summary>
        private void ReadInstallOptions()
        {
            needUninstall = uninstallCheck.IsChecked == true;
            needRunApk = launchCheck.IsChecked == true;
            needInstallApk = installAfterPackCheck.IsChecked == true;
            needSaveApkFile = saveAfterPackCheck.IsChecked == true;
        }

        private void btnHelpTips_Click(object sender, RoutedEventArgs e)
        {
            CommonDialog.showTipsDelog(Common.GetTips("debug"));
        }

        /// <summary>
        /// 选中调试apk时，展示端口选择
        /// </summary>
        private void cbDebugApk_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while the XAML is still loading, before the other named elements
            // are assigned, which is why the null checks come first.
            if (debugApkRadio == null || debugOptionsPanel == null || projectPathLabel == null)
                return;
            debugOptionsPanel.Visibility = debugApkRadio.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            projectPathLabel.Content = SelectApkPanel.apkSourcePath;
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Clipboard failures are ignored, and the message below is shown in either case.
            try
            {
                Clipboard.SetText(projectPathLabel.Content.ToString());
            }
            catch { }
            MsgPanel.Error("已经将项目地址复制到剪切板，请根据教程进行调试");
        }

        internal void btnShowLog_Click(object sender, RoutedEventArgs e)
        {
            if (AdbAction.Instance.HasConnection())
            {
                if (File.Exists(Common.Adb))
                {
                    // Opens a console running adb logcat for the selected device, showing only
                    // error-level lines (*:E). Nothing happens without a device or the adb
                    // executable.
                    System.Diagnostics.Process.Start($"cmd.exe", $"/c \"{Common.Adb}\" {AdbAction.Instance.GetDeviceAppendStr()} logcat *:E");
                }
            }
        }

        private void btnQQ_Click(object sender, RoutedEventArgs e)
        {
            CommonDialog.JoinAPKTechQqGroup(MainWindow.mainWindow);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            CommonDialog.showHelpDelog(MainWindow.mainWindow);
        }

        internal void btnOpenDir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failure to open Explorer is ignored.
                Process.Start("Explorer.exe", SelectApkPanel.apkSourcePath);
            }
            catch
            {
            }
        }

        private void btnToQQ_Click(object sender, RoutedEventArgs e)
        {
            CommonDialog.showAddQQDelog(MainWindow.mainWindow);
        }

        internal void btnViewSource_Click(object sender, RoutedEventArgs e)
        {
            CommonDialog.showSourceViewer(SelectApkPanel.apkSourcePath + "source.apk");
        }

        internal void btnOpenProject_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(SelectApkPanel.apkSourcePath);
        }

        /// <summary>
        /// Reset so package() starts with no prior attempt recorded.
        /// </summary>
        private void RePackage()
        {
            Common.hasTriedPackage = false;

            package();
        }

        /// <summary>
        /// Clicking the image rebuilds, the same as btnRePackage_Click.
        /// </summary>
        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            RePackage();
        }

        /// <summary>
        /// Deletes the same four apktool work folders as a clean build, then rebuilds, whatever the
        /// state of the clean-build check box.
        /// </summary>
        public void clearAndPackageByJump()
        {
            string fileRoot = SelectApkPanel.apkSourcePath + "build/";
            if (Directory.Exists(fileRoot))
            {
                FileUtil.DeleteFolder(fileRoot);
            }
            fileRoot = SelectApkPanel.apkSourcePath + "dist/";
            if (Directory.Exists(fileRoot))
            {
                FileUtil.DeleteFolder(fileRoot);
            }
            fileRoot = SelectApkPanel.apkSourcePath + "gen/";
            if (Directory.Exists(fileRoot))
            {
                FileUtil.DeleteFolder(fileRoot);
            }
            fileRoot = SelectApkPanel.apkSourcePath + "original/";
            if (Directory.Exists(fileRoot))
            {
                FileUtil.DeleteFolder(fileRoot);
            }
            RePackage();
        }

        private void btnClearPackage_Click(object sender, RoutedEventArgs e)
        {
            clearAndPackageByJump();
        }

        private void btnShowPackageMenu_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnShowPackageResMenu_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnGoOrder_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.ChangeMainPanel("OrderPanel");
        }

        private void btnGoRandomPack_Click(object sender, RoutedEventArgs e)
        {
            SupportTools.OpenUrl($"{Common.webRoot}Detail.aspx?id=345");
        }

        private void btnGoGetSource_Click(object sender, RoutedEventArgs e)
        {
            SupportTools.OpenUrl($"{Common.webRoot}Detail.aspx?id=24");
        }

        /// <summary>
        /// Completion handler for adb install. The command output arrives as sender, may be null,
        /// and is logged through ProcessPackageData.
        /// </summary>
        private void ProcessInstallData(object sender, EventArgs e)
        {
            string output = (string)sender;

            if (output == null)
                output = "";
            _syncContext.Post(new SendOrPostCallback(ProcessPackageData), "安装日志：\r\n" + output);

            // Any output containing failure or failed, ignoring case, offers an
            // uninstall-and-retry. The retry ticks uninstallCheck, so ReadInstallOptions inside
            // InstallApk sets needUninstall.
            if (output.ToLower().Contains("failure") || output.ToLower().Contains("failed"))
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (MessageBox.Show("安装Apk文件失败，可能是检测到APP签名不一致或者卸载阻止等原因，您需要卸载Apk吗?", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        uninstallCheck.IsChecked = true;
                        InstallApk();
                    }
                }));
                return;
            }
            // On success the app is launched only when the launch option is on, and in debug mode
            // when the debug-APK option was chosen for the last build.
            if (needRunApk)
            {
                StartApp(packageApkPath, _isPrefer);
            }

            MainWindow.mainWindow.SetLoading(false);
        }

        /// <summary>
        /// Runs install -r for packageApkPath and, on completion, launches the app when needRunApk
        /// is set, without the failure check that ProcessInstallData does.
        /// </summary>
        private void processDataReceived(object sender1, EventArgs e1)
        {
            new CommandRunner("install -r \"" + packageApkPath + "\"").OnCompleted += new CommandRunner.CommandCompletedHandler((sender2, e2) =>
            {
                if (needRunApk)
                {
                    StartApp(packageApkPath, _isPrefer);
                }
            });
        }

        /// <summary>
        /// Launches the app when needRunApk is set, using the last build's debug choice.
        /// </summary>
        private void processDataReceived1(object sender2, EventArgs e2)
        {
            if (needRunApk)
            {
                StartApp(packageApkPath, _isPrefer);
            }
        }
    }
}
