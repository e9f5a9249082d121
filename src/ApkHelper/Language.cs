using ApkHelper.DB;

namespace ApkHelper
{
    /// <summary>The texts of the phone-connection panel.</summary>
    public static class Language
    {
        public static string parseMenuOwner(MenuItemId id)
        {
            return id == MenuItemId.mi_idWifiConnection ? "WIFI连接" : "USB连接";
        }

        public static string parseUsbTips(string key)
        {
            switch (key)
            {
                case "usb_connect_tips":
                    return "1. 用USB数据线把手机连接到电脑\n2. 在手机的“设置-开发者选项”中打开“USB调试”\n3. 手机上弹出“允许USB调试吗？”时选择“允许”";
                case "wifi_connect_tips":
                    return "1. 手机和电脑连接到同一个网络\n2. 先用USB连接手机，执行 adb tcpip 5555\n3. 在“连接设备”中输入 手机IP:5555 后连接";
                default:
                    return "";
            }
        }
    }
}
