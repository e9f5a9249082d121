using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ApkHelper.Control;
using ApkHelper.DB;
using ApkHelper.Library;
using ApkHelper.View;

namespace ApkHelper
{
    /// <summary>The phone part of the main window: the chosen device and the phone tabs.</summary>
    public partial class MainWindow
    {
        /// <summary>The folder the phone file explorer opens first.</summary>
        private const string PhoneStartFolder = "/sdcard/";

        public CurrentConnection curConnection = new CurrentConnection();

        private Hashtable _devices;

        /// <summary>The ready devices of `adb devices` by serial; read again when refresh is set or never read.</summary>
        public Hashtable DeviceConnect(bool refresh = false)
        {
            if (_devices == null || refresh)
            {
                Hashtable devices = new Hashtable();
                foreach (ConnectionInfo con in Common.ParseDevices(AdbHelper.AdbCmd("devices")))
                {
                    devices[con.Ip] = con;
                }
                _devices = devices;
            }
            return _devices;
        }

        /// <summary>Chooses the device every adb command goes to.</summary>
        public void setCurConnection(string display, string ip, bool deviceType)
        {
            AdbHelper.Device = ip;
            curConnection.Set(display, ip, deviceType);
        }

        /// <summary>Shows a phone tab: "BaseInfo", "AdbFileExplorer", "AdbAppList" or "AdbLog".</summary>
        public void setSelectedMenu(string menu)
        {
            TabItem tab = menu == "BaseInfo" ? tciMobileBaseInfo
                : menu == "AdbFileExplorer" ? tciAdbFileExplorer
                : menu == "AdbAppList" ? tciAppManager
                : menu == "AdbLog" ? tciAdbLog : null;
            if (tab != null) tabMain.SelectedItem = tab;
        }

        private void tciMobileConnect_Loaded(object sender, RoutedEventArgs e)
        {
            if (tciMobileConnect.Content == null) tciMobileConnect.Content = new MobileConnect();
        }

        private void adbFileExplorer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue) adbFileExplorer.LoadDir(PhoneStartFolder);
        }

        /// <summary>The phone's log (errors and worse, as the packaging screen's log button shows it).</summary>
        private void adbLogPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue) return;
            adbLogPanel.Clear();
            new Thread(() =>
            {
                if (!Common.IsConnected())
                {
                    adbLogPanel.AppendText("请先把您的移动设备连接到电脑后继续..");
                    return;
                }
                AdbHelper.AdbCmd("logcat -d *:E", (s, a) => { if (a.Data != null) adbLogPanel.AppendText(a.Data); });
            }) { IsBackground = true }.Start();
        }

        /// <summary>The command line under the phone's log: Enter runs it through Common.ExecuteCmd ("adb ..." on the chosen device).</summary>
        private void adbCmdBox_KeyDown(object sender, KeyEventArgs e)
        {
            string cmd = adbCmdBox.Text;
            if (e.Key != Key.Enter || cmd.Trim() == "") return;
            adbCmdBox.Clear();
            if (cmd.Trim() == "cls")
            {
                Common.ExecuteCmd(cmd, adbCmdLog, null);
                return;
            }
            adbCmdLog.AppendText("> " + cmd + Environment.NewLine);
            new Thread(() => Common.ExecuteCmd(cmd, adbCmdLog, (s, a) =>
            {
                if (a.Data != null) Dispatcher.BeginInvoke(new Action(() => { adbCmdLog.AppendText(a.Data + Environment.NewLine); adbCmdLog.ScrollToEnd(); }));
            })) { IsBackground = true }.Start();
        }

        /// <summary>The basic information of an APK pulled from the phone.</summary>
        public void OpenModelPath(string apkPath)
        {
            ShowAdornerDecorator(false);
            if (!File.Exists(apkPath))
            {
                Operate.ShowMessageBoxAsGreenInfo("由于权限问题，安装文件导出失败");
                return;
            }
            DialogBox.MsgBox("应用名称：" + ApkContext.getAppName(apkPath) + "\n版本：" + ApkContext.getVersionName(apkPath)
                + "\n大小：" + (new FileInfo(apkPath).Length / 1024) + " KB\n文件：" + apkPath, "应用信息");
        }

        /// <summary>The Java source of an APK pulled from the phone.</summary>
        public void OpenModelSrcPath(string apkPath)
        {
            ShowAdornerDecorator(false);
            ReversalJavaDecompile.Open(apkPath);
        }

        /// <summary>Saves a screenshot of the phone under the cache folder; flag "1" also opens it.</summary>
        public void snapshot(string flag)
        {
            if (!Common.IsConnected())
            {
                Operate.ShowMessageBoxAsGreenInfo("请先把您的移动设备连接到电脑后继续..");
                return;
            }
            Directory.CreateDirectory(Common.cacheDir);
            string file = Common.cacheDir + "snapshot" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
            AdbHelper.AdbCmd("shell screencap -p /sdcard/screenshot.png");
            AdbHelper.AdbCmd("pull /sdcard/screenshot.png \"" + file + "\"");
            if (!File.Exists(file))
            {
                Operate.ShowMessageBoxAsGreenInfo("截屏失败");
                return;
            }
            if (flag == "1") AppLauncher.OpenFileOrDir(file);
            else Operate.ShowMessageBoxAsGreenInfo("截屏已保存到 " + file);
        }
    }
}
