/*
 * Shows the devices reported by MainWindow.mainWindow.DeviceConnect and keeps this panel's list
 * and selection in step with the main window's current connection. It also hosts buttons that
 * forward to other screens, adb and settings. On initialization it loads devices once and starts a
 * five-second timer; the tick starts port forwarding, fetches devices again and passes them to
 * refreshDevice. refresh does the same, but only while the current connection equals one fixed
 * string. The static instance field points at the most recently constructed panel.
 */
using ApkHelper.View;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections;
using System.Windows;
using System.Windows.Threading;
using System;
using System.Management;
using System.Windows.Controls.Primitives;

namespace ApkHelper.Control
{
    public partial class MobileConnect : UserControl
    {
        /// <summary>
        /// Created in the constructor and added to toolbarPanel; setScrollInfo only changes its
        /// text.
        /// </summary>
        UIScrollingLabel lblScrolling;
        /// <summary>
        /// Holds a copy of the last non-empty device table given to refreshDevice; the first loop
        /// there looks up each device's Ip as a key in it.
        /// </summary>
        Hashtable _oldDevice = new Hashtable();
        /// <summary>
        /// The tick handler stops this timer, so each Start yields a single tick.
        /// </summary>
        DispatcherTimer _deviceTimer = new DispatcherTimer();
        /// <summary>
        /// Bound to connectionList; refreshDevice clears and refills this same instance instead of
        /// replacing it.
        /// </summary>
        ObservableCollection<ConnectionInfo> _connectionInfoList = new ObservableCollection<ConnectionInfo>();
        /// <summary>
        /// Setting this only replaces the field; connectionList is rebound to the field on the next
        /// refreshDevice that finds a device.
        /// </summary>
        internal ObservableCollection<ConnectionInfo> ConnectionInfoList
        {
            get { return _connectionInfoList; }
            set { _connectionInfoList = value; }
        }

        /// <summary>The connection panel of the main window.</summary>
        public static MobileConnect instance;

        public MobileConnect()
        {
            instance = this;
            InitializeComponent();
            lblScrolling = new UIScrollingLabel(toolbarPanel.ActualWidth, toolbarPanel.ActualHeight, "");
            toolbarPanel.Children.Add(lblScrolling);
            // Runs after lblScrolling exists, so the text lands on the label.
            setScrollInfo();
        }
        private void setScrollInfo()
        {
            // Uses the built-in text when Common.ScrollInfo is empty; refresh and the timer tick
            // call this again, so a changed ScrollInfo appears on the next pass.
            string strScroll = Common.ScrollInfo != "" ? Common.ScrollInfo : "广而告之：如果您想通过批发安卓修改大师的永久会员账号赚钱，请点击顶部的“承接订单”联系我们，我们将给您最优惠的批发价。";
            if (lblScrolling != null) lblScrolling.setText(strScroll);
        }

        /// <summary>Whether a device is connected; when not, tells the user to connect one.</summary>
        public bool CheckMobileConnect()
        {
            // When this returns false the user has already been notified, so callers just stop.
            if (Common.IsConnected()) return true;
            notifierExt.Show("请先把您的移动设备连接到电脑后继续..");
            return false;
        }

        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            (new ADBConnect()).ShowDialog();
        }
        public void refresh()
        {
            // The scroll text is updated on every call, even when the connection check below
            // fails.
            setScrollInfo();
            //查询设备
            if (MainWindow.mainWindow.curConnection == "10.1.1.0:5555")
            {
                PortForward.Start();
                Hashtable deviceList = MainWindow.mainWindow.DeviceConnect(true);
                refreshDevice(deviceList);
            }
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            setScrollInfo();
            // Stopped before the slow device query so no further tick can queue behind it.
            _deviceTimer.Stop();
            PortForward.Start();
            Hashtable deviceList = MainWindow.mainWindow.DeviceConnect(true);
            refreshDevice(deviceList);
        }
        /// <summary>
        /// Example: devices A and B with curConnection equal to B's Ip leaves the connection
        /// unchanged and selects B's row; if curConnection is "" or matches neither, the first
        /// enumerated device becomes current.
        /// </summary>
        public void refreshDevice(Hashtable device)
        {
            if (MainWindow.mainWindow == null) return;
            // Exactly one panel is visible: the multi-device panel when any device exists,
            // otherwise the single-device panel.
            multiDevicePanel.Visibility = device.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            singleDevicePanel.Visibility = device.Count <= 0 ? Visibility.Visible : Visibility.Collapsed;
            //提示声音
            Common.isPlaySound = ConfigHelper.GetBool("isPlaySound", true);
            Common.isPopMessage = ConfigHelper.GetBool("isPopMessage", false);
            Common.isNewMessage = ConfigHelper.GetBool("isNewMessage", false);
            foreach (ConnectionInfo con in device.Values)
            {
                if (_oldDevice.ContainsKey(con.Ip)) continue;
                //有新设备
            }
            _connectionInfoList.Clear();
            bool isDownload = false; //当前连接是否存在

            ConnectionInfo defaultConnectionInfo = null;
            foreach (ConnectionInfo con in device.Values)
            {
                // Hashtable enumeration order is not insertion order, so the default is simply the
                // first device enumerated.
                if (defaultConnectionInfo == null)
                {
                    defaultConnectionInfo = con;
                }
                //当前连接的设备是否存在
                if (con.Ip == MainWindow.mainWindow.curConnection) isDownload = true;
                _connectionInfoList.Add(con);
            }
            // With no devices the method ends here: the list is cleared, but the current
            // connection, ItemsSource and _oldDevice keep their old values.
            if (defaultConnectionInfo == null) return;
            if (!isDownload || MainWindow.mainWindow.curConnection == "") MainWindow.mainWindow.setCurConnection(defaultConnectionInfo.Display, defaultConnectionInfo.Ip, defaultConnectionInfo.DeviceType);
            //绑定数据

            connectionList.ItemsSource = _connectionInfoList;
            int selectIndex = 0;
            // The same unchanged table is enumerated again in the same order as the fill loop, so
            // selectIndex matches the row position in _connectionInfoList.
            foreach (ConnectionInfo con in device.Values)
            {
                if (MainWindow.mainWindow.curConnection == con.Ip)
                {
                    // Setting SelectedIndex raises SelectionChanged, which calls setCurConnection
                    // for this device.
                    connectionList.SelectedIndex = selectIndex;
                }
                selectIndex += 1;
            }


            _oldDevice = (Hashtable)ObjectCopyHelper.DeepCopy(device);
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // Both panels stay visible until refreshDevice picks one.
            multiDevicePanel.Visibility = singleDevicePanel.Visibility = Visibility.Visible;
            // The first load calls DeviceConnect without the true argument and without starting
            // PortForward, unlike the timer tick.
            Hashtable deviceList = MainWindow.mainWindow.DeviceConnect();
            refreshDevice(deviceList);
            _deviceTimer.Tick += new EventHandler(timer_Tick);
            _deviceTimer.Interval = TimeSpan.FromSeconds(5);
            _deviceTimer.Start();
        }

        private void lstConnection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (MainWindow.mainWindow != null)
            {
                ConnectionInfo selModel = (ConnectionInfo)connectionList.SelectedItem;
                if (selModel != null)
                {
                    MainWindow.mainWindow.setCurConnection(selModel.Display, selModel.Ip, selModel.DeviceType);
                }
                else
                {
                    // With no selected row the current connection is set to empty display and Ip
                    // and false.
                    MainWindow.mainWindow.setCurConnection("", "", false);
                }
            }
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // The adb reboot is sent only when the user confirms with OK.
            if (MessageBox.Show("您确定重新启动连接的设备吗？", "操作提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                ProcessHelper.RunAdb("reboot");
            }
        }

        private void btnIfo_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.setSelectedMenu("BaseInfo");
        }

        private void btnFile_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.setSelectedMenu("AdbFileExplorer");
        }

        private void btnApp_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.setSelectedMenu("AdbAppList");
        }

        private void btnLog_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.setSelectedMenu("AdbLog");
        }

        private void btnVideo_Click(object sender, RoutedEventArgs e)
        {
            CommonFunction.OpenVideo();
        }

        private void btnMsg_Click(object sender, RoutedEventArgs e)
        {
            CommonFunction.CallSMS(MainWindow.mainWindow);
        }

        private void btnPlaySound_Click(object sender, RoutedEventArgs e)
        {
            // Writes whatever value Common.isPlaySound already holds; this handler does not change
            // it.
            ConfigHelper.WriteConfig("isPlaySound", Common.isPlaySound);
            notifierExt.Show("您已设置为" + (Common.isPlaySound ? "允许" : "禁止") + "播放新消息提示音");
        }

        private void btnPopMessage_Click(object sender, RoutedEventArgs e)
        {
            // Like the sound button, this persists the current Common.isPopMessage value unchanged
            // and reports it.
            ConfigHelper.WriteConfig("isPopMessage", Common.isPopMessage);
            notifierExt.Show("您已设置为" + (Common.isPopMessage ? "允许" : "禁止") + "自动弹出新消息");
        }

        private void btnNewMessage_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnQQ_Click(object sender, RoutedEventArgs e)
        {
            OpenUrlHelper.OpenUrlInNewWindow("tencent://message/?uin=10000&site=安卓修改大师&Menu=yes ");
        }

        private void btnQQGroup_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnQQGroup1_Click(object sender, RoutedEventArgs e)
        {
            string url = @"http://shang.qq.com/wpa/qunwpa?idkey=YOUR_GROUP_IDKEY";
            // The page opens in the embedded groupBrowser, not in an external window.
            this.groupBrowser.Navigate(url);
        }

        private void btnQQGroup2_Click(object sender, RoutedEventArgs e)
        {
            string url = @"https://qm.qq.com/cgi-bin/qm/qr?k=YOUR_GROUP_KEY&jump_from=webapi";
            this.groupBrowser.Navigate(url);
        }

        private void btnScreen_Click(object sender, RoutedEventArgs e)
        {
            // The screen button's context menu is anchored to the button and opened above it on a
            // normal click.
            screenButton.ContextMenu.PlacementTarget = screenButton;
            screenButton.ContextMenu.Placement = PlacementMode.Top;
            screenButton.ContextMenu.IsOpen = true;
        }

        private void btnScreent1_Click(object sender, RoutedEventArgs e)
        {
            CommonFunction.OpenVideo();
        }

        private void btnScreent2_Click(object sender, RoutedEventArgs e)
        {
            // Passes "1" to MainWindow.snapshot.
            MainWindow.mainWindow.snapshot("1");
        }
    }
}
