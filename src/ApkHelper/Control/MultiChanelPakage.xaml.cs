/*
 * Lets the user pick a decoded APK project, or an .apk file that is first decoded on a background
 * thread, and then build one signed APK per channel name. Settings live in the project's
 * Config.ini and are restored by LoadConfigInfo. btnPackage_Click checks the inputs, and
 * checkBeforeSignApk collects the signing info and starts ThreadPackageProc. For each channel, the
 * worker rewrites the channel file from template.dat, packs the project into dist, and signs the
 * result into Common.packagedDir. Worker threads report back only by posting strings through the
 * captured SynchronizationContext. addMessageToTextBox treats "end", "unpackok" and "ShowPos" as
 * control signals and passes all other strings to Common.HandlePackageMessage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using ApkHelper;
using System.Windows.Input;
using ApkHelper.Domain;
using App.Holders;

namespace ApkHelper.Control
{
    /// <summary>
    /// MultiChanelPakage.xaml 的交互逻辑
    /// </summary>
    public partial class MultiChanelPakage : UserControl
    {
        /// <summary>
        /// Signature of the handlers behind SelectedItemChanged, which btBack_Click raises after it
        /// hides the control.
        /// </summary>
        public delegate void BtnClickHandle(object sender, EventArgs e);

        private BtnClickHandle btnClickHandle;
        /// <summary>
        /// Captured in the constructor so that background threads can post strings back to the
        /// thread that created the control.
        /// </summary>
        private SynchronizationContext _syncContext;
        /// <summary>
        /// Blocks a second start while a batch runs. It is also the cancel flag: ThreadPackageProc
        /// checks it before each channel and stops when it is false.
        /// </summary>
        private Boolean isPackaging = false;
        /// <summary>
        /// Set only when the worker's "end" signal is handled, so it means a full batch reached the
        /// end at least once.
        /// </summary>
        public bool isPackaged = false;

        private delegate void StatusHandler(String status);
        private String rajFilePath = "";
        private String iniFilePath = "";
        private String apkFilePath = "";
        private Thread thrPackage;

        /// <summary>
        /// Written by the worker thread and read on the UI thread when "ShowPos" is handled, to
        /// draw the progress label.
        /// </summary>
        private int curPackageNumber = 0;
        private int totalNumber = 0;

        /// <summary>
        /// Copies of the channel-file and channel-key boxes, taken when packaging starts, so the
        /// worker never reads the controls.
        /// </summary>
        private String androidmanifestPath = "";
        private String channelKey = "";

        private SignInfo apkSignInfo;

        /// <summary>
        /// True when the user chose to keep earlier APKs in the output folder; the worker then
        /// skips any channel whose output file already exists.
        /// </summary>
        private Boolean reUsePackagedApk = false;
        /// <summary>
        /// Filled by btnPackage_Click from the comma-separated channel text before the worker
        /// starts. Empty entries stay in the array and are skipped.
        /// </summary>
        private String[] packageChannels ;

        public MultiChanelPakage()
        {
            InitializeComponent();
            this._syncContext = SynchronizationContext.Current;
        }
        public event BtnClickHandle SelectedItemChanged
        {
            // Lock-free add: combine with the latest delegate, then publish with CompareExchange.
            // If another thread changed the field in between, the returned value differs from the
            // snapshot and the loop retries with the fresh value.
            add
            {
                BtnClickHandle clickHandleTemp = this.btnClickHandle;
                BtnClickHandle clickHandleOld;
                do
                {
                    clickHandleOld = clickHandleTemp;
                    BtnClickHandle clickHandleNew = clickHandleOld + value;
                    clickHandleTemp = System.Threading.Interlocked.CompareExchange(ref btnClickHandle, clickHandleNew, clickHandleOld);
                } while (clickHandleTemp != clickHandleOld);
            }
            // Same retry loop as add, but removes the handler from the latest delegate.
            remove
            {
                BtnClickHandle clickHandleTemp = this.btnClickHandle;
                BtnClickHandle clickHandleOld;
                do
                {
                    clickHandleOld = clickHandleTemp;
                    BtnClickHandle clickHandleNew = clickHandleOld - value;
                    clickHandleTemp = System.Threading.Interlocked.CompareExchange(ref btnClickHandle, clickHandleNew, clickHandleOld);
                } while (clickHandleTemp != clickHandleOld);
            }
        }

        /// <summary>
        /// 加载配置信息
        /// </summary>
        private void LoadConfigInfo()
        {
            // Without a project directory there is no Config.ini to read, so the UI is left as it
            // was.
            if(rajFilePath.Equals(""))
            {
                return;
            }
            iniFilePath = Path.Combine(this.rajFilePath, "Config.ini");
            // Clears the auto radio before the saved settings are read; the two radio assignments
            // below then decide the final state.
            this.autoNumberRadio.IsChecked = false;
            this.autoNumberGroup.Visibility = Visibility.Visible;
            this.fromFileGroup.Visibility = Visibility.Collapsed;
            this.openOutDirButton.Visibility = Visibility.Visible;
            this.logPanel.Visibility = Visibility.Collapsed;

            this.chanelFileBox.Text = Common.ReadValueFromIni(iniFilePath, "BatchPackageChanelFile", "");
            this.channelKeyBox.Text = Common.ReadValueFromIni(iniFilePath, "BatchPackageChannelKey", "");
            this.channelInfoBox.Text = Common.ReadValueFromIni(iniFilePath, "BatchPackageChanelInfo", "");
            this.channelFromFileDirBox.Text = Common.ReadValueFromIni(iniFilePath, "ChannerFromFileDir", "");
            // When BatchPackageChanelType is missing, this read and the one for autoNumberRadio
            // both fall back to their own default, so both assignments set true and the
            // autoNumberRadio one runs last.
            this.fromFileRadio.IsChecked = Common.ReadValueFromIni(iniFilePath, "BatchPackageChanelType", "File") == "File";
            this.autoPrefixBox.Text = Common.ReadValueFromIni(iniFilePath, "AutoChannelPre", "");
            this.autoStartBox.Text = Common.ReadValueFromIni(iniFilePath, "AutoChannelStart", "");
            this.autoEndBox.Text = Common.ReadValueFromIni(iniFilePath, "AutoChannelEnd", "");
            this.autoNumberRadio.IsChecked = Common.ReadValueFromIni(iniFilePath, "BatchPackageChanelType", "Auto") == "Auto";
            // In file mode, the channel list is reloaded from the saved text file when it still
            // exists, so edits made to that file since the last save show up.
            if(this.fromFileRadio.IsChecked == true && !this.channelFromFileDirBox.Text.Equals("") && File.Exists(this.channelFromFileDirBox.Text))
            {
                this.channelInfoBox.Text = File.ReadAllText(this.channelFromFileDirBox.Text);
            }
            // With no saved channel file or key, the project's AndroidManifest.xml becomes the
            // default channel file, and its key comes from Common.GetApkChannelKey. Both are saved
            // at once, and template.dat is built only if the manifest is really there.
            if (this.chanelFileBox.Text.Equals("")&&this.channelKeyBox.Text.Equals(""))
            {
                String androidManifest = Common.GetApkChannelKey(Path.Combine(this.rajFilePath, "AndroidManifest.xml"));
                this.chanelFileBox.Text = Path.Combine(this.rajFilePath, "AndroidManifest.xml");
                this.channelKeyBox.Text = androidManifest;
                Common.WriteValueToIni(iniFilePath, "BatchPackageChanelFile", this.chanelFileBox.Text);
                Common.WriteValueToIni(iniFilePath, "BatchPackageChannelKey", this.channelKeyBox.Text);
                if (File.Exists(Path.Combine(this.rajFilePath, "AndroidManifest.xml")))
                {
                    Common.parseAndroidManifestNew(Path.Combine(this.rajFilePath, "AndroidManifest.xml"), Path.Combine(this.rajFilePath, "template.dat"));
                }
            }
            openOutDirButton.Visibility = Visibility.Visible;
            // Passes the ini path to the signing panel so it can load and save its own settings
            // next to the channel settings.
            signPanel.init(iniFilePath, this.OnPackApkDataReceived);
        }

        /// <summary>
        /// 按文件方式打开
        /// </summary>
        /// <param name="file"></param> 
        public void openFile(String file)
        {
            // Resets the UI to the idle state before either branch runs.
            this.apkTab.IsEnabled = true;
            this.packageButton.Visibility = Visibility.Visible;
            this.cancelButton.Visibility = Visibility.Collapsed;
            this.progressPanel.Visibility = Visibility.Collapsed;
            // The comparison is case-sensitive, so only a lowercase ".apk" goes down the decode
            // path. Anything else is treated as an already decoded project directory.
            if (Path.GetExtension(file).Equals(".apk"))
            {
                this.apkFilePath = file;
                this.chanelFileBox.Text = "";
                this.channelKeyBox.Text = "";
                // The app is marked inactive here, and stays that way until the decode thread
                // posts "unpackok" or hits an early exit.
                MainWindow.mainWindow.AppActiveStatus(false);
                logPanel.Clear();
                this.logPanel.Visibility = Visibility.Visible;
                Thread unpackThread = new Thread(new ThreadStart(this.ThreadUnpackApkProc));
                unpackThread.IsBackground = true;
                unpackThread.Start();
            }
            else
            {
                this.rajFilePath = file;
                LoadConfigInfo();
            }

        }

        /// <summary>
        /// Forwards each line of process output to the log on the UI thread. A null Data marks the
        /// end of the output stream and is dropped.
        /// </summary>
        private void OnCreateSignApkDataReceived(object Sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string s = e.Data;
                _syncContext.Post(addMessageToTextBox, s);

            }
        }

        private void btnSaveNewSignFile_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnPackage_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs in this order: not already running, permission, channel file and key
            // set, channel list non-empty, channel file exists, key present in template.dat. The
            // first failure stops the start.
            if (this.isPackaging == true)
            {
                return;
            }
            if (!Common.CheckPermission(true))
            {
                return;
            }
            if (this.chanelFileBox.Text.Trim().Equals("") || this.channelKeyBox.Text.Trim().Equals(""))
            {
                this._syncContext.Post(addMessageToTextBox, "Apk批量打包失败，请先设置基本信息...");
                Common.ShowMsg("Apk批量打包失败，请先设置基本信息...");
                this.isPackaging = false;
                return;
            }
            // Split always gives at least one element, so an empty text box gives [""] and is
            // caught by the Equals("") test that follows.
            this.packageChannels = this.channelInfoBox.Text.Trim().Split(',');
            if (this.channelInfoBox.Text.Trim().Equals("") || this.packageChannels == null || this.packageChannels.Length == 0)
            {
                this._syncContext.Post(addMessageToTextBox, "Apk批量打包失败，请先设置渠道号...");
                Common.ShowMsg("Apk批量打包失败，请先设置渠道号...");
                this.isPackaging = false;
                return;
            }

            if (!File.Exists(this.chanelFileBox.Text))
            {
                Common.ShowMsg("渠道号所在的文件不存在，请重新设置");
                return;
            }
            string templatefFile = Path.Combine(this.rajFilePath, "template.dat");
            // template.dat is the untouched text that each channel's file is written from, so it
            // is rebuilt from AndroidManifest.xml when missing.
            if (!File.Exists(templatefFile))
            {
                Common.parseAndroidManifestNew(Path.Combine(this.rajFilePath, "AndroidManifest.xml"), templatefFile);
            }
            // The key must appear in the template; otherwise the per-channel replacement would
            // write the same content for every channel.
            if (!Common.strIsInTextFile(File.ReadAllText(templatefFile), this.channelKeyBox.Text))
            {
                Common.ShowMsg("渠道关键字在设定的渠道文件中不存在，请重新设置");
                return;
            }
            Common.hasTriedPackage = true;
            checkBeforeSignApk();
        }
        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the UI thread, whatever thread calls
        /// it. Common.HandlePackageMessage also receives this method as a callback. Every early
        /// return inside the lambda only leaves the lambda, so the method returns true in every
        /// case.
        /// </summary>
        private Boolean checkBeforeSignApk()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (this.isPackaging == true)
                {
                    return;
                }
                if (!Common.CheckPermission(true))
                {
                    return;
                }

                // If checkForResign returns true, this start is abandoned.
                String decodedPath = Common.trimLast(this.rajFilePath);
                if (!decodedPath.Equals("") && CheckForReapkOrResignApk.checkForResign(decodedPath, this.apkFilePath))
                {
                    return; ;
                }
                // A null result from the signing panel stops the start before the output folder is
                // touched.
                this.apkSignInfo = this.signPanel.GetSignInfo();
                if (this.apkSignInfo == null)
                {
                    return;
                }
                Boolean needDeletePackageApk = false;
                // The loop only detects whether any .apk already exists in the output folder, then
                // stops at the first one.
                String[] packageApks = Directory.GetFiles(Common.packagedDir, "*.apk", System.IO.SearchOption.TopDirectoryOnly);
                foreach (String packageApk in packageApks)
                {
                    needDeletePackageApk = true;
                    break;
                }
                this.reUsePackagedApk = false;
                if(needDeletePackageApk)
                {
                    if (MessageBox.Show("Apk打包输出目录下面有之前打包生成的安装文件，需要自动删除吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {

                        // The listing is repeated after the dialog, so the delete works on the
                        // folder's contents at that moment.
                        packageApks = Directory.GetFiles(Common.packagedDir, "*.apk", System.IO.SearchOption.TopDirectoryOnly);
                        for (int i = 0; i < packageApks.Length; i++)
                        {
                            File.Delete(packageApks[i]);
                        }
                    }
                    else
                    {
                        this.reUsePackagedApk = true;
                    }
                }
                // The text boxes are copied into fields here, on the UI thread, because the worker
                // thread reads these fields and not the controls.
                this.androidmanifestPath = this.chanelFileBox.Text;
                this.channelKey = this.channelKeyBox.Text;
                this.logPanel.Clear();
                this.logPanel.Visibility = Visibility.Visible;
                this.progressPanel.Visibility = Visibility.Visible;
                this.cancelButton.Visibility = Visibility.Visible;
                // The flag is set before the thread starts, because the worker stops at its first
                // check if the flag is false.
                this.isPackaging = true;
                this.thrPackage = new Thread(new ThreadStart(this.ThreadPackageProc));
                this.thrPackage.IsBackground = true;
                this.thrPackage.Start();

            }));
            return true; ;
        }
        /// <summary>
        /// Runs on the UI thread, because every caller posts to it through _syncContext. The three
        /// control strings are checked first; any other string goes to Common.HandlePackageMessage.
        /// </summary>
        private void addMessageToTextBox(Object P)
        {
            String message = P.ToString();
            if (message.Equals("end"))
            {
                this.progressPanel.Visibility = Visibility.Collapsed;
                this.cancelButton.Visibility = Visibility.Collapsed;
                // The completion text is posted rather than logged directly, so it reaches the log
                // through a later call to this method.
                this._syncContext.Post(addMessageToTextBox, "批量打包完成！");
                this.isPackaging = false;
                this.isPackaged = true;
                if (MessageBox.Show("批量打包成功，您需要打开安装包目录吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    System.Diagnostics.Process.Start("explorer.exe ", Common.packagedDir);
                    return;
                }
            }
            else
            {
                if (message.Equals("unpackok"))
                {
                    // The decode thread has finished and set rajFilePath and Config.ini, so the
                    // settings can now be loaded and the app reactivated.
                    LoadConfigInfo();
                    MainWindow.mainWindow.AppActiveStatus(true);
                    return;
                }
                if (message.Equals("ShowPos"))
                {
                    // Integer percentage. For the channels "a,b,c" and the second channel:
                    // totalNumber 3, curPackageNumber 2, 2*100/3 = 66, so the label shows
                    // 进度：2/3,已完成66%. totalNumber is never zero here, because Split returns at
                    // least one element.
                    this.progressLabel.Content = "进度：" + curPackageNumber + "/" + totalNumber + ",已完成" + (curPackageNumber * 100 / totalNumber) + "%";
                    return;
                }
                Common.HandlePackageMessage(message, this.rajFilePath, this.logPanel, new Func<bool>(checkBeforeSignApk));
            }
        }
        /// <summary>
        /// Background worker. Each channel goes through rewrite, pack and sign, and only a pass
        /// over every channel posts "end". Every failure path returns without posting "end".
        /// </summary>
        public void ThreadPackageProc()
        {
            if (this.packageChannels == null)
            {
                return;
            }
            this.totalNumber = this.packageChannels.Length;
            // Used only for the version name in the output file names.
            PackageInfo handleFile = new PackageInfo(this.rajFilePath, 0);
            for (int i = 0; i < this.totalNumber; i = i + 1)
            {
                Common.SuspendThread();
                curPackageNumber = i + 1;
                // The progress signal is posted before the cancel check, so the label also moves
                // for the channel at which a cancel is noticed.
                this._syncContext.Post(addMessageToTextBox, "ShowPos");
                if (this.isPackaging == false)
                {
                    return;
                }
                String curPackageChannel = this.packageChannels[i];
                // Empty entries, such as the middle one in "a,,b", are skipped without output but
                // still count toward totalNumber.
                if (!curPackageChannel.Equals(""))
                {
                    this._syncContext.Post(addMessageToTextBox, "正在进行第" + (i + 1) + "个渠道打包,渠道号：" + curPackageChannel + "...");
                    // Each channel starts again from the template text, with the key replaced by
                    // this channel. Writing over the previous channel's edits would otherwise risk
                    // losing the key.
                    String channelContent = FileExecuteHelper.changeApkChanels(File.ReadAllText(Path.Combine(this.rajFilePath, "template.dat")), this.channelKey, curPackageChannel);
                    File.WriteAllText(this.androidmanifestPath, channelContent);
                    String distDir = Path.Combine(this.rajFilePath, "dist\\");
                    String curFilePath = "";
                    // Built by plain concatenation, so packagedDir must end with a separator. For
                    // channel "ch1" and version "1.2.0", the output is packagedDir +
                    // "ch1_1.2.0.apk".
                    String outFilePath = Common.packagedDir + curPackageChannel + "_" + handleFile.getAPKVersionName() + ".apk";
                    if (this.reUsePackagedApk && File.Exists(outFilePath))
                    {
                        continue;
                    }
                    this._syncContext.Post(addMessageToTextBox, "正在打包...");
                    // dist is removed first, because its existence after PackageDir is the success
                    // test that follows.
                    if (Directory.Exists(distDir))
                    {
                        Directory.Delete(distDir, true);
                    }

                    FileExecuteHelper.PackageDir(this.apkSignInfo, this.rajFilePath, this._syncContext, this.addMessageToTextBox, this.OnPackApkDataReceived);
                    if (!Directory.Exists(distDir))
                    {
                        this._syncContext.Post(addMessageToTextBox, "打包失败，请检查日志...");
                        this.isPackaging = false;
                        MainWindow.mainWindow.AppActiveStatus(true);
                        this._syncContext.Post(addMessageToTextBox, "CheckError");
                        return;
                    }
                    else
                    {
                        this._syncContext.Post(addMessageToTextBox, "打包成功...");
                        // Only the first APK found in dist is signed.
                        foreach (string temp in Directory.GetFiles(distDir, "*.apk", System.IO.SearchOption.TopDirectoryOnly))
                        {
                            Common.SuspendThread();
                            curFilePath = temp;
                            break;
                        }
                        if (curFilePath.Equals(""))
                        {
                            this._syncContext.Post(addMessageToTextBox, "Apk编译失败，请检查日志...");
                            this.isPackaging = false;
                            return;
                        }
                        this._syncContext.Post(addMessageToTextBox, "正在签名...");
                        // Returns without posting an error or "end" when no signing info is
                        // present.
                        if (this.apkSignInfo == null)
                        {
                            return;
                        }
                        FileExecuteHelper.SignApkNew(this.apkSignInfo, outFilePath, curFilePath, this._syncContext, this.addMessageToTextBox, this.OnPackApkDataReceived);
                        // Signing is judged only by whether the output file now exists.
                        if (!File.Exists(outFilePath))
                        {
                            this._syncContext.Post(addMessageToTextBox, "签名失败，请检查日志..");
                            this.isPackaging = false;
                            return;
                        }
                        else
                        {
                            this._syncContext.Post(addMessageToTextBox, "签名成功...");
                        }
                    }

                }
            }
            this._syncContext.Post(addMessageToTextBox, "end");
        }
        /// <summary>
        /// Same forwarding as OnCreateSignApkDataReceived. This is the handler passed to the pack,
        /// sign and decode helpers.
        /// </summary>
        private void OnPackApkDataReceived(object Sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string s = e.Data;
                _syncContext.Post(addMessageToTextBox, s);

            }
        }

        private void btnInstallToMobile_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnInstallToSimulator_Click(object sender, RoutedEventArgs e)
        {
        }

        #region 多渠道打包程序
        /// <summary>
        /// Sends output lines to addUnpackMessageToTextBox, which appends them raw and skips
        /// control-string handling.
        /// </summary>
        private void OnUnpackApkDataReceived(object Sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string s = e.Data;
                _syncContext.Post(addUnpackMessageToTextBox, s);
            }
        }
        private void addUnpackMessageToTextBox(Object P)
        {
            string message = P.ToString();
            this.logPanel.AppendText(message);
        }

        /// <summary>
        /// Background decode of apkFilePath. It clears Common.tempDir, gets the project directory
        /// from CopyApkToTemp, and recreates that directory empty before decoding into it. It then
        /// writes app details to the new Config.ini and posts "unpackok", which makes the UI thread
        /// call LoadConfigInfo.
        /// </summary>
        public void ThreadUnpackApkProc()
        {
            if (Common.tempDir.Equals(""))
            {
                MainWindow.mainWindow.AppActiveStatus(true);
                return;
            }
            if (Directory.Exists(Common.tempDir))
            {
                Directory.Delete(Common.tempDir, true);
            }
            if (!Directory.Exists(Common.tempDir))
            {
                Directory.CreateDirectory(Common.tempDir);
            }
            this._syncContext.Post(addMessageToTextBox, "正在进行反编译工作...");
            // This local shadows the field until it is assigned below, so the field keeps the
            // previous project until the directory is ready.
            String rajFilePath = FileExecuteHelper.CopyApkToTemp(apkFilePath, Common.packageProjectDir);
            if (rajFilePath.Equals(""))
            {
                MainWindow.mainWindow.AppActiveStatus(true);
                return;
            }
            if (Directory.Exists(rajFilePath))
            {
                // A failure to delete the old project directory is ignored, and decoding goes
                // ahead into whatever remains.
                try
                {
                    Directory.Delete(rajFilePath, true);
                }
                catch
                { }
            }
            if (!Directory.Exists(rajFilePath))
            {
                Directory.CreateDirectory(rajFilePath);
            }
            this.rajFilePath = rajFilePath;

            //decompile apk file
            FileExecuteHelper.UnpackApk(this._syncContext, this.addMessageToTextBox, this.apkFilePath, this.rajFilePath, this.OnPackApkDataReceived);

            this._syncContext.Post(addMessageToTextBox, "反编译工作完成，请设置渠道字串所在的位置...");
            iniFilePath = Path.Combine(rajFilePath, "Config.ini");
            // These values are read from the .apk and the decoded output and saved in Config.ini.
            String activityName = FileExecuteHelper.getMainActivityName(this.apkFilePath, this.rajFilePath);
            Common.WriteValueToIni(iniFilePath, "MainActivity", activityName);
            String AppPackageName = FileExecuteHelper.GetApkPackageFromFile(this.apkFilePath);
            Common.WriteValueToIni(iniFilePath, "PackageName", AppPackageName);
            Common.WriteValueToIni(iniFilePath, "OrgPackageName", AppPackageName);
            Common.WriteValueToIni(iniFilePath, "AppName", FileExecuteHelper.GetAPKAppName(this.apkFilePath));
            Common.WriteValueToIni(iniFilePath, "VersionName", FileExecuteHelper.GetAPKVersionNameFromApkFile(this.apkFilePath));
            this._syncContext.Post(addMessageToTextBox, "unpackok");
        }


        #endregion

        /// <summary>
        /// Opens SelectFileEditor on the chosen channel file; the key picked there arrives in
        /// sfe_SelectedItemChanged.
        /// </summary>
        private void btnGetChannelKey_Click(object sender, RoutedEventArgs e)
        {
            if (this.chanelFileBox.Text.Equals(""))
            {
                Common.ShowMsg("请先设置渠道号所在的文件");
                return;
            }
            SelectFileEditor sfe = new SelectFileEditor();
            sfe.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            sfe.WindowState = WindowState.Normal;
            sfe.WindowStyle = WindowStyle.ToolWindow;
            sfe.Title = "";
            sfe.Width = 400;
            sfe.Height = 280;
            sfe.init(this.chanelFileBox.Text, "");
            sfe.SelectedItemChanged += sfe_SelectedItemChanged;
            sfe.ShowDialog();
        }

        /// <summary>
        /// 选择渠道号所在的文件：它的原文存为template.dat，每个渠道都从它写出
        /// </summary>
        private void btnGetChanelFile_Click(object sender, RoutedEventArgs e)
        {
            if (this.rajFilePath.Equals(""))
            {
                Common.ShowMsg("请先打开安装包或项目");
                return;
            }
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { InitialDirectory = Path.GetFullPath(this.rajFilePath), Filter = "所有文件|*.*" };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            this.chanelFileBox.Text = dialog.FileName;
            // The key is guessed from the new file, and template.dat is rebuilt from it, so the
            // worker's later rewrites start from this file's text.
            this.channelKeyBox.Text = Common.GetApkChannelKey(dialog.FileName);
            Common.parseAndroidManifestNew(dialog.FileName, Path.Combine(this.rajFilePath, "template.dat"));
            Common.WriteValueToIni(iniFilePath, "BatchPackageChanelFile", this.chanelFileBox.Text);
            Common.WriteValueToIni(iniFilePath, "BatchPackageChannelKey", this.channelKeyBox.Text);
        }

        /// <summary>
        /// 从文件读取渠道号（以逗号分隔）
        /// </summary>
        private void btnSelectChannerFromFile_Click(object sender, RoutedEventArgs e)
        {
            if (this.rajFilePath.Equals(""))
            {
                Common.ShowMsg("请先打开安装包或项目");
                return;
            }
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Filter = "渠道文件|*.txt|所有文件|*.*" };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            this.channelFromFileDirBox.Text = dialog.FileName;
            // Persisting the type "File" makes the next LoadConfigInfo select file mode and reload
            // the list from this path.
            this.channelInfoBox.Text = File.ReadAllText(dialog.FileName);
            Common.WriteValueToIni(iniFilePath, "ChannerFromFileDir", this.channelFromFileDirBox.Text);
            Common.WriteValueToIni(iniFilePath, "BatchPackageChanelInfo", this.channelInfoBox.Text);
            Common.WriteValueToIni(iniFilePath, "BatchPackageChanelType", "File");
        }

        /// <summary>
        /// The key is taken from sender.ToString() and saved at once.
        /// </summary>
        void sfe_SelectedItemChanged(object sender, EventArgs e)
        {
            this.channelKeyBox.Text = sender.ToString();
            Common.WriteValueToIni(iniFilePath, "BatchPackageChannelKey", this.channelKeyBox.Text);
        }

        private void btnAutoChannelCreate_Click(object sender, RoutedEventArgs e)
        {
            String preChannel = this.autoPrefixBox.Text.Trim();
            String startNumber = this.autoStartBox.Text.Trim();
            String endNumber = this.autoEndBox.Text.Trim();
            if (preChannel.Equals(""))
            {
                FocusUtil.Focus(this.autoPrefixBox);
                Common.ShowMsg("请先填写渠道号前缀");
                return;
            }
            if (!Common.isNumeric(startNumber))
            {
                FocusUtil.Focus(this.autoStartBox);
                Common.ShowMsg("请先填写渠道编号的开始数字");
                return;
            }
            if (!Common.isNumeric(endNumber))
            {
                FocusUtil.Focus(this.autoEndBox);
                Common.ShowMsg("请先填写渠道编号的结束数字");
                return;
            }
            // isNumeric has already passed, but Convert.ToInt32 can still throw for numbers
            // outside the int range.
            int startNumberTemp = Convert.ToInt32(startNumber);
            int endNumberTemp = Convert.ToInt32(endNumber);
            if (endNumberTemp < startNumberTemp)
            {
                FocusUtil.Focus(this.autoEndBox);
                Common.ShowMsg("结束编号不能小于开始编号");
                return;
            }
            String res = "";
            // Joins prefix+number with commas and no trailing comma. Prefix "ch", start 1 and end
            // 3 give "ch1,ch2,ch3"; a start equal to the end gives a single entry.
            for (int i = startNumberTemp; i <= endNumberTemp; i++)
            {
                res = res + preChannel + i + (i == endNumberTemp ? "" : ",");
            }
            this.channelInfoBox.Text = res;
            Common.WriteValueToIni(iniFilePath, "BatchPackageChanelInfo", this.channelInfoBox.Text);
            Common.WriteValueToIni(iniFilePath, "AutoChannelPre", this.autoPrefixBox.Text);
            Common.WriteValueToIni(iniFilePath, "AutoChannelStart", this.autoStartBox.Text);
            Common.WriteValueToIni(iniFilePath, "AutoChannelEnd", this.autoEndBox.Text);
            Common.WriteValueToIni(iniFilePath, "BatchPackageChanelType", "Auto");
        }
        private void cbChannerFromFile_Checked(object sender, RoutedEventArgs e)
        {
            // The null checks let these handlers run before the named groups are assigned, for
            // example while the control is still being built.
            if (this.fromFileGroup != null)
            {
                this.fromFileGroup.Visibility = Visibility.Visible;
            }
            if (this.autoNumberGroup != null)
            {
                this.autoNumberGroup.Visibility = Visibility.Collapsed;
            }
        }

        private void cbChannelAutoNumber_Checked(object sender, RoutedEventArgs e)
        {
            if (this.fromFileGroup != null)
            {
                this.fromFileGroup.Visibility = Visibility.Collapsed;
            }
            if (this.autoNumberGroup != null)
            {
                this.autoNumberGroup.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Hovering over the path and key boxes moves keyboard focus into them.
        /// </summary>
        private void txtChannerFromFileDir_MouseEnter(object sender, MouseEventArgs e)
        {
            FocusUtil.Focus(this.channelFromFileDirBox);
        }

        private void txtChanelFile_MouseEnter(object sender, MouseEventArgs e)
        {
            FocusUtil.Focus(this.chanelFileBox);
        }

        private void txtChannelKey_MouseEnter(object sender, MouseEventArgs e)
        {
            FocusUtil.Focus(this.channelKeyBox);
        }

        /// <summary>
        /// Clearing isPackaging first also stops the worker at its next check. The thread is
        /// aborted, and CmdHelper.CancelAll is called, only if packaging was ever started.
        /// </summary>
        private void btnCancelPackage_Click(object sender, RoutedEventArgs e)
        {
            this.isPackaging = false;
            this.cancelButton.Visibility = Visibility.Collapsed;
            this.progressPanel.Visibility = Visibility.Collapsed;
            this._syncContext.Post(addMessageToTextBox, "取消了批量打包...");
            if (thrPackage != null)
            {
                if (thrPackage.IsAlive == true)
                {
                    thrPackage.Abort();
                }
                CmdHelper.CancelAll();
            }
        }

        private void btnOpenOutDir_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("explorer.exe ", Common.packagedDir);
        }

        /// <summary>
        /// While packaging, leaving needs confirmation and then goes through the cancel button's
        /// Click handler, so it takes the same cancel path. Answering No keeps the control open.
        /// </summary>
        private void btBack_Click(object sender, RoutedEventArgs e)
        {
             if (this.isPackaging == true)
            {
                if (MessageBox.Show("正在批量打包，你确定要终止打包进程并退出吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.cancelButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, this.cancelButton));
                    this.Visibility = Visibility.Hidden;
                    if (btnClickHandle != null)
                    {
                        // Raised only when the control is actually hidden, so listeners can react
                        // to the user leaving this page.
                        btnClickHandle(sender, new EventArgs());
                    }
                }
            }
            else
            {
                this.Visibility = Visibility.Hidden;
                if (btnClickHandle != null)
                {
                    btnClickHandle(sender, new EventArgs());
                }
            }
        }

    }
}
