using System.Windows;
using System.Windows.Controls;
using ApkHelper.Control;

namespace ApkHelper.View
{
    /// <summary>Connect a phone: over USB (look for devices again) or over Wi-Fi (adb connect host:port).</summary>
    public class ADBConnect : Window
    {
        private readonly TextBox _address = new TextBox { Width = 200, Margin = new Thickness(0, 0, 8, 0) };
        private readonly TextBlock _result = new TextBlock { Margin = new Thickness(0, 8, 0, 0), TextWrapping = TextWrapping.Wrap, MaxWidth = 380 };

        public ADBConnect()
        {
            Title = "连接设备";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (MainWindow.mainWindow != null) Owner = MainWindow.mainWindow;

            Button usb = new Button { Content = "USB连接", Padding = new Thickness(8, 2, 8, 2) };
            usb.Click += (s, e) => Refresh();
            Button wifi = new Button { Content = "WIFI连接", Padding = new Thickness(8, 2, 8, 2) };
            wifi.Click += (s, e) => ConnectWifi();
            StackPanel line = new StackPanel { Orientation = Orientation.Horizontal };
            line.Children.Add(new Label { Content = "手机IP:端口" });
            line.Children.Add(_address);
            line.Children.Add(wifi);
            line.Children.Add(usb);
            StackPanel root = new StackPanel { Margin = new Thickness(12) };
            root.Children.Add(line);
            root.Children.Add(_result);
            Content = root;
        }

        private void ConnectWifi()
        {
            string address = _address.Text.Trim();
            if (address == "") return;
            if (!address.Contains(":")) address += ":5555";
            string output = AdbHelper.AdbCmd("connect " + address);
            _result.Text = output;
            if (output.Contains("connected to"))
            {
                Refresh();
            }
        }

        /// <summary>Reads the devices again into the connection panel.</summary>
        private void Refresh()
        {
            System.Collections.Hashtable devices = MainWindow.mainWindow.DeviceConnect(true);
            if (MobileConnect.instance != null) MobileConnect.instance.refreshDevice(devices);
            if (devices.Count > 0) Close();
            else _result.Text = "未检测到设备，" + ApkHelper.Language.parseUsbTips("usb_connect_tips");
        }
    }
}
