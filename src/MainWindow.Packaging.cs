using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using ApkHelper.Domain;
using ApkHelper.Library;
using Microsoft.Win32;

namespace ApkHelper
{
    /// <summary>The packaging part of the main window: decompile, Home's tool buttons, the packaging tabs.</summary>
    public partial class MainWindow
    {
        /// <summary>Shows the current project in the title.</summary>
        public void RefreshStatus()
        {
            Title = string.IsNullOrEmpty(SelectApkPanel.apkSourcePath) ? "ApkHelper" : "ApkHelper - " + SelectApkPanel.packageName + " (" + SelectApkPanel.apkSourcePath + ")";
        }

        /// <summary>Shows the tab of that x:Name.</summary>
        public void ChangeMainPanel(string panel)
        {
            foreach (object item in tabMain.Items)
            {
                if (item is TabItem tab && tab.Name == panel)
                {
                    tabMain.SelectedItem = tab;
                }
            }
        }

        /// <summary>The program is busy (false) or free again (true); safe from a worker thread.</summary>
        public void AppActiveStatus(bool active)
        {
            SetLoading(!active);
        }

        /// <summary>
        /// Decompiles the APK into a project under packageProjectDir (apktool d, fixXML, Config.ini)
        /// and makes it the current project.
        /// </summary>
        public void UnPackApk(string apkPath)
        {
            string dir = Common.packageProjectDir + Path.GetFileNameWithoutExtension(apkPath) + "\\";
            RunToolJob("反编译 " + apkPath, (ctx, status, onData) =>
            {
                FileExecuteHelper.UnpackApk(ctx, status, apkPath, dir, onData);
                if (!File.Exists(dir + "apktool.yml"))
                {
                    throw new InvalidOperationException("反编译失败，请检查日志");
                }
                string ini = dir + "Config.ini";
                string packageName = FileExecuteHelper.GetApkPackageFromFile(apkPath);
                Common.WriteValueToIni(ini, "MainActivity", FileExecuteHelper.getMainActivityName(apkPath, dir));
                Common.WriteValueToIni(ini, "PackageName", packageName);
                Common.WriteValueToIni(ini, "OrgPackageName", packageName);
                Common.WriteValueToIni(ini, "AppName", FileExecuteHelper.GetAPKAppName(apkPath));
                Common.WriteValueToIni(ini, "VersionName", FileExecuteHelper.GetAPKVersionNameFromApkFile(apkPath));
                SelectApkPanel.apkSourcePath = dir;
                SelectApkPanel.iniFile = ini;
                SelectApkPanel.packageName = packageName;
                SelectApkPanel.OrgPackageName = packageName;
                SelectApkPanel.apkCompileApkPath = Common.packagedDir + packageName + ".apk";
                SelectApkPanel.isPackaged = false;
                ctx.Post(status, "反编译完成：" + dir);
                ctx.Post(o => { RefreshStatus(); pakagePanel.projectInfoPanel.Refresh(); pakagePanel.signPanel.Init(ini, pakagePanel.OnPackApkDataReceived); }, null);
            });
        }

        /// <summary>Home's tool buttons; sender is the button's tag.</summary>
        public void Home_OnclickButtonEvent(object sender, EventArgs e)
        {
            string apk;
            switch (sender as string)
            {
                case "unpack":
                    if ((apk = ChooseFile("安装包|*.apk")) != null) UnPackApk(apk);
                    break;
                case "pack":
                    PluginHelper.PackagePanelBtnClick(this, "RePackage");
                    break;
                case "install":
                    ChangeMainPanel("tciPakagePanel");
                    pakagePanel.installApkByJump();
                    break;
                case "sign":
                    SignInfo sign = pakagePanel.signPanel.GetSignInfo();
                    if (sign != null && (apk = ChooseFile("安装包|*.apk")) != null)
                    {
                        RunToolJob("签名 " + apk, (ctx, status, onData) => PackageHelper.SignApk(sign, OutPath(apk, "_signed.apk"), apk, ctx, status, onData));
                    }
                    break;
                case "zipalign":
                    if ((apk = ChooseFile("安装包|*.apk")) != null)
                    {
                        RunToolJob("对齐优化 " + apk, (ctx, status, onData) => PackageHelper.RunAlign(" -v 4 \"" + apk + "\" \"" + OutPath(apk, "_aligned.apk") + "\"", onData));
                    }
                    break;
                case "dex2jar":
                    if ((apk = ChooseFile("安装包或dex|*.apk;*.dex")) != null)
                    {
                        RunToolJob("dex转jar " + apk, (ctx, status, onData) => PackageHelper.RunTool(Common.Dex2jar, "-f -o \"" + OutPath(apk, ".jar") + "\" \"" + apk + "\"", onData));
                    }
                    break;
                case "source":
                    string source = (SelectApkPanel.apkSourcePath ?? "") + "source.apk";
                    if (File.Exists(source) || (source = ChooseFile("安装包|*.apk")) != null) ReversalJavaDecompile.Open(source);
                    break;
                case "logcat":
                    if (AdbAction.CheckAdb(true)) Process.Start(Common.Adb, AdbAction.Instance.GetDeviceAppendStr() + " logcat *:E");
                    break;
                case "apkinfo":
                    ChangeMainPanel("tciCommonInfo");
                    break;
                case "screenshot":
                    snapshot("");
                    break;
            }
        }

        private static string ChooseFile(string filter)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = filter };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private static string OutPath(string file, string suffix)
        {
            Directory.CreateDirectory(Common.packagedDir);
            return Common.packagedDir + Path.GetFileNameWithoutExtension(file) + suffix;
        }

        /// <summary>Runs a tool job on a worker thread, its output in the packaging tab's log.</summary>
        private void RunToolJob(string title, Action<SynchronizationContext, SendOrPostCallback, DataReceivedEventHandler> job)
        {
            ChangeMainPanel("tciPakagePanel");
            pakagePanel.logPanel.Clear();
            pakagePanel.logPanel.AppendText(title);
            SetLoading(true);
            SynchronizationContext ctx = SynchronizationContext.Current;
            SendOrPostCallback status = o => pakagePanel.logPanel.AppendText(o as string);
            DataReceivedEventHandler onData = (s, e) => { if (e.Data != null) pakagePanel.logPanel.AppendText(e.Data); };
            new Thread(() =>
            {
                try
                {
                    job(ctx, status, onData);
                    ctx.Post(status, "完成");
                }
                catch (Exception ex)
                {
                    ctx.Post(status, "失败：" + ex.Message);
                }
                SetLoading(false);
            }) { IsBackground = true }.Start();
        }

        private void btnMultiOpenApk_Click(object sender, RoutedEventArgs e)
        {
            string apk = ChooseFile("安装包|*.apk");
            if (apk != null)
            {
                multiChanelPakage.Visibility = Visibility.Visible;
                multiChanelPakage.openFile(apk);
            }
        }

        /// <summary>Opens a project folder (one with apktool.yml) chosen by one of its files; the current project first.</summary>
        private void btnMultiOpenProject_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "apktool.yml|apktool.yml", InitialDirectory = Path.GetFullPath(string.IsNullOrEmpty(SelectApkPanel.apkSourcePath) ? Common.packageProjectDir : SelectApkPanel.apkSourcePath) };
            if (dialog.ShowDialog() == true)
            {
                multiChanelPakage.Visibility = Visibility.Visible;
                multiChanelPakage.openFile(Path.GetDirectoryName(dialog.FileName) + "\\");
            }
        }

        /// <summary>MultiChanelPakage's back button: it hides itself; the packaging tab is shown again.</summary>
        private void multiChanelPakage_Back(object sender, EventArgs e)
        {
            multiChanelPakage.Visibility = Visibility.Visible;
            ChangeMainPanel("tciPakagePanel");
        }
    }
}
