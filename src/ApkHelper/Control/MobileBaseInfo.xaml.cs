/*
 * Shows information about a connected Android device and offers actions on it. When the control
 * becomes visible, or the connection changes while its tab is active, RefeshView checks the
 * connection and shows the connected or disconnected panel. When connected, it fills the text box
 * with the output of adb "shell getprop" and starts a screenshot capture. The capture runs on a
 * thread-pool thread: the device writes a PNG, adb pulls it into the cache directory, and
 * Dispatcher.Invoke passes it back to the UI thread for display. Save and copy actions read that
 * cached path from strFileName and store their mode in config, which the capture button reads.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using ApkHelper.DB;
using System.Threading;
using ApkHelper.Control;
namespace ApkHelper.Control
{
    /// <summary>
    /// MobileBaseInfo.xaml 的交互逻辑
    /// </summary>
    public partial class MobileBaseInfo : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Result of the last connection check in RefeshView; it decides which panel is visible.
        /// </summary>
        private bool connected=false;
        private String strDir = "";
        /// <summary>
        /// Local path of the last pulled screenshot, set on the worker thread in
        /// GetMobilePrescreen. It stays empty until a capture has run on a connected device, so
        /// save and copy check both emptiness and existence before using it.
        /// </summary>
        private String strFileName = "";
        /// <summary>
        /// Captured in UserControl_Initialized so adbChecker_AdbChecked can post a refresh back to
        /// the thread that created the control.
        /// </summary>
        private SynchronizationContext _context;

        public MobileBaseInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refreshes only while visible and while the main window's current panel is
        /// "tciMobileBaseInfo", compared case-insensitively. Otherwise the change is picked up the
        /// next time the control becomes visible.
        /// </summary>
        void CurrentConnection_ConnectionChanged(object oldvalue, object newValue)
        {
            if (this.IsVisible && Utils.EqualsIgnoreCase(MainWindow.curPanel, "tciMobileBaseInfo"))
            {
                RefeshView();
            }
        }
        /// <summary>
        /// Syncs the two menu checkmarks with the stored "CaptureProcessType", which defaults to
        /// "SaveAsFile" when unset. A stored value matching neither leaves both items unchecked.
        /// </summary>
        private void InitToolMenu()
        {
            string processType = ApkConfig.ReadValue("CaptureProcessType", "SaveAsFile");
            saveAsFileItem.IsChecked = Utils.EqualsIgnoreCase(processType, "SaveAsFile");
            copyToMemoryItem.IsChecked = Utils.EqualsIgnoreCase(processType, "CopyToMem");
        }
   
        private void RefeshView()
        {
            // The connection is read through MainWindow.mainWindow, so before that exists the view
            // is left unchanged.
            if (MainWindow.mainWindow == null)
            {
                return;
            }
            connected = Connection.isConnnected(MainWindow.mainWindow.curConnection,"");
            this.connectedPanel.Visibility = connected ? Visibility.Visible : Visibility.Hidden;
            this.disconnectedPanel.Visibility = connected ? Visibility.Hidden : Visibility.Visible;
            if (connected)
            {
                string strInfo = ADB.RunCmd("shell getprop");
                // Empty getprop output keeps the previous properties text instead of clearing it.
                if (strInfo != "")
                {
                    propertiesTextBox.Text = strInfo;
                }
                // Starts the capture in the background and returns at once; the image appears once
                // the worker has pulled the file.
                LoadMobilePrescreen();
            }
            else
            {
                propertiesTextBox.Text = "";
                screenshotImage.Source = null;
             
            }
        }

        /// <summary>
        /// Marks usbPanel as selected and shows the Wi-Fi connection tip from the language table in
        /// usbTipLabel.
        /// </summary>
        private void WifiPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            usbPanel.Tag = "select";
            usbIcon.Source = ImageUtil.Load(@"\ApkHelper;component\Skin\mobile\usb_over.png");
            usbHeaderPanel.Background = ImageUtil.ToSolidColorBrush(ImageUtil.Load("pack://application:,,,/Skin/mobile/connect_header_hover" + "bg.png"));
            usbTipLabel.Content = ApkHelper.Language.parseMenuOwner(MenuItemId.mi_idWifiConnection);
        }

        private void UsbPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            usbIcon.Source = ImageUtil.Load(@"\ApkHelper;component\Skin\mobile\usb.png");
            usbHeaderPanel.Background = ImageUtil.ToSolidColorBrush(ImageUtil.Load("pack://application:,,,/Skin/mobile/connect_header_" + "activebg.png"));
        }

        private void UsbPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the icon only after a mouse-down has set the panel's Tag to "select".
            if (usbPanel.Tag != "select") return;
            usbIcon.Source = ImageUtil.Load(@"\ApkHelper;component\Skin\mobile\usb_over.png");
            usbHeaderPanel.Background = ImageUtil.ToSolidColorBrush(ImageUtil.Load("pack://application:,,,/Skin/mobile/connect_header_" + "activebg.png"));
        }

        private void UsbPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            usbPanel.Tag = "select";
            usbIcon.Source = ImageUtil.Load(@"\ApkHelper;component\Skin\mobile\usb.png");
            usbHeaderPanel.Background = ImageUtil.ToSolidColorBrush(ImageUtil.Load("pack://application:,,,/Skin/mobile/connect_header_active" + "bg.png"));
            usbTipLabel.Content = ApkHelper.Language.parseMenuOwner(MenuItemId.mi_idUsbConnection);
        }
       private void btnRefresh_Click(object sender, RoutedEventArgs e)
       {
           RefeshView();
               ControlCommon.TriggerButtonClick(refreshButton);
       }
       private void LoadMobilePrescreen()
       {    
         // Queues the adb screencap and pull on the thread pool so the UI does not block while
         // they run.
         System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(GetMobilePrescreen));        
       }

       /// <summary>
       /// Runs on the UI thread through Dispatcher.Invoke. If loading fails it returns and leaves
       /// the current image in place, and an empty file name sets the Source to null. Portrait
       /// shots are rotated 270 degrees to display landscape; for example, 1080x2400 becomes
       /// 2400x1080.
       /// </summary>
       private void doShowScreenShot(String fileName)
       {
           BitmapImage bitmap = ImageUtil.ImageFromFile(fileName);
           if (bitmap == null)
           {
               return;
           }
            if (bitmap.PixelHeight > bitmap.PixelWidth)
           {
               TransformedBitmap tb = new TransformedBitmap();
               tb.BeginInit();
               BitmapSource bs = bitmap;
               tb.Source = bs;
               RotateTransform transform = new RotateTransform(270);
               tb.Transform = transform;
               tb.EndInit();
               screenshotImage.Source = Utils.EqualsIgnoreCase(fileName, "") ? null : tb;
           }
           else
           {
               screenshotImage.Source = Utils.EqualsIgnoreCase(fileName, "") ? null : bitmap;
           }
       }
       private void btnCrop_Click(object sender, RoutedEventArgs e)
       {
           // The capture button follows the last mode used; "SaveAsFile" is the default when none
           // is stored.
           string processType = ApkConfig.ReadValue("CaptureProcessType", "SaveAsFile");
           if (Utils.EqualsIgnoreCase(processType, "SaveAsFile")){
               SaveToFile();
           }else
           {
               SaveToClipboard();
           }
       }
       private void btnSaveAsFile_Click(object sender, RoutedEventArgs e)
       {
           SaveToFile();
       }
       private void SaveToClipboard()
       {
           // The mode is stored first, so copying becomes the capture button's default even if the
           // copy then fails.
           ApkConfig.WriteValue("CaptureProcessType", "CopyToMem");
           InitToolMenu();
           // With no screenshot yet, asks the user to connect the phone and refreshes, which
           // starts a capture if a device is connected.
           if (Utils.EqualsIgnoreCase(strFileName,"") || !File.Exists(strFileName))
           {
               DialogBox.MsgBox("请先将手机连接到电脑", "");
               RefeshView();
               return;
           }
           try
           {
               using (StreamReader reader = new StreamReader(strFileName))
               {
                   BitmapImage bitImg = new BitmapImage();
                   bitImg.BeginInit();
                   bitImg.StreamSource = reader.BaseStream;
                   bitImg.EndInit();
                   // Clipboard errors, like failures while reading or decoding the file, reach
                   // the catch below; the file is closed when the image has been copied.
                   Clipboard.SetImage(bitImg);
               }
               DialogBox.MsgBox("截屏图片已经复制到剪切板", "");
           }catch(Exception ex){
               DialogBox.MsgBox("复制到剪切板失败，原因：" + ex.Message, "");
           }
       }
       private void btnCopyToMem_Click(object sender, RoutedEventArgs e)
       {
           SaveToClipboard();
       }

       private void btnShare_Click(object sender, RoutedEventArgs e)
       {

       }

       private void btnShutdown_Click(object sender, RoutedEventArgs e)
       {
           if (DialogBox.MsgBox("您确定要把连接的设备关机吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
           {
               // "shell reboot -p" powers the device off.
               ADB.RunCmd("shell reboot -p");
           }
       }

       private void btnReboot_Click(object sender, RoutedEventArgs e)
       {
           if (DialogBox.MsgBox("您确定重新启动连接的设备吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
           {
               ADB.RunCmd("reboot");
           }
       }

       private void btnReInstall_Click(object sender, RoutedEventArgs e)
       {
           if (DialogBox.MsgBox("您确定重新启动连接的设备到刷机模式吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
           {
               // Reboots the device into bootloader mode.
               ADB.RunCmd("reboot bootloader");
           }
       }

       private void btnrecovery_Click(object sender, RoutedEventArgs e)
       {
           if (DialogBox.MsgBox("您确定重新启动连接的设备到恢复模式吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
           {
               // Reboots the device into recovery mode.
               ADB.RunCmd("reboot recovery");
           }
       }

       private delegate void ScreenshotCallback(String fileName);
       /// <summary>
       /// Runs on a thread-pool thread. The screenshot is written on the device under /sdcard, then
       /// pulled into the cache directory, with the local path quoted so that spaces in it survive.
       /// Dispatcher.Invoke blocks this thread until the image has been shown. With no device
       /// connected, "" is passed so the image is cleared.
       /// </summary>
       private void GetMobilePrescreen(object sender)
       {
           if (ADB.isConnected())
           {
               ADB.RunCmd("shell /system/bin/screencap -p /sdcard/screenshot.png");
               strFileName = Utils.Combile(Common.cacheDir, "screenshot.png");
               strDir = Utils.Combile(Common.cacheDir, "screenshot1.jpg");
               ADB.RunCmd(Utils.Combile("pull /sdcard/screenshot.png ", "\"" + strFileName + "\""));
               Dispatcher.Invoke(new ScreenshotCallback(doShowScreenShot),strFileName);
           }
           else
           {
               Dispatcher.Invoke(new ScreenshotCallback(doShowScreenShot), "");
           }
           
       }
       private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
       {
           // Acts only on the change from hidden to visible. Removing the handler before adding it
           // keeps a single subscription however often the control is shown.
           if (this.IsVisible && !(Boolean)e.OldValue)
           {
               if (MainWindow.mainWindow != null)
               {
                   MainWindow.mainWindow.curConnection.ConnectionChanged -= CurrentConnection_ConnectionChanged;
                   MainWindow.mainWindow.curConnection.ConnectionChanged += CurrentConnection_ConnectionChanged;
               }
               RefeshView();
           }
       }


       private void adbChecker_AdbChecked(object sender, EventArgs e)
       {
           // The check result arrives as a boxed bool in sender. Only success triggers a refresh,
           // which is posted through the captured context.
           bool checkResult = (bool)sender;
           if (checkResult)
           {
               _context.Post(New_Simple_Post1, "success");
           }
       }

       private void New_Simple_Post1(object state)
       {
           RefeshView();
       }

       private void hlOpen_Click(object sender, RoutedEventArgs e)
       {
           DialogBox.MsgBox(ApkHelper.Language.parseUsbTips("usb_connect_tips"), "USB连接提示");
       }

       private void wifiLink_Click(object sender, RoutedEventArgs e)
       {
           DialogBox.MsgBox(ApkHelper.Language.parseUsbTips("wifi_connect_tips"), "WIFI连接提示");
       }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            _context = AsyncOperationManager.SynchronizationContext;
            // Both panels stay hidden until the first RefeshView decides which one applies.
            connectedPanel.Visibility = Visibility.Hidden;
            disconnectedPanel.Visibility = Visibility.Hidden;
            contextMenuButton.Click += delegate(object obj, RoutedEventArgs args)
            {
                contextMenu.IsOpen = true;
            };
            InitToolMenu();
 
        }

        private void preScreen_MouseUp(object sender, RoutedEventArgs e)
        {
            // Refreshes only when MobileConnect reports a usable connection.
            if (!MobileConnect.instance.CheckMobileConnect())
            {
                return;
            }
            RefeshView();
        }

        /// <summary>Saves the last screenshot to a file the user chooses (and makes that the capture button's default).</summary>
        public void SaveToFile()
        {
            // Storing the mode first makes saving the capture button's default even if the dialog
            // is cancelled.
            ApkConfig.WriteValue("CaptureProcessType", "SaveAsFile");
            InitToolMenu();
            if (Utils.EqualsIgnoreCase(strFileName, "") || !File.Exists(strFileName))
            {
                DialogBox.MsgBox("请先将手机连接到电脑", "");
                RefeshView();
                return;
            }
            // The suggested name carries a yyyyMMddHHmmss timestamp, so saves made in different
            // seconds get different names.
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = "screenshot" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png",
                Filter = "PNG图片|*.png"
            };
            // Cancelling leaves everything unchanged, and File.Copy overwrites an existing target.
            if (dialog.ShowDialog() != true) return;
            File.Copy(strFileName, dialog.FileName, true);
            DialogBox.MsgBox("截屏图片已经保存到 " + dialog.FileName, "");
        }

        private void rectPos_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
