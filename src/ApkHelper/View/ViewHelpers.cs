using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ApkHelper.Control;

namespace ApkHelper.View
{
    /// <summary>The connection panel's switches, kept in the program's settings store.</summary>
    public static class ConfigHelper
    {
        public static bool GetBool(string key, bool def)
        {
            bool value;
            return bool.TryParse(Common.GetConfig(key, def.ToString()), out value) ? value : def;
        }

        public static void WriteConfig(string key, bool value)
        {
            Common.SetConfig(key, value.ToString());
        }
    }

    public static class ObjectCopyHelper
    {
        /// <summary>A copy of a serializable object and of everything it holds.</summary>
        public static object DeepCopy(object o)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, o);
                ms.Position = 0;
                return formatter.Deserialize(ms);
            }
        }
    }

    public static class OpenUrlHelper
    {
        public static void OpenUrlInNewWindow(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Win32Exception)
            {
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("没有能打开该链接的程序：" + url);
            }
        }
    }

    public static class PortForward
    {
        /// <summary>Forwards the ports of setting "adbForward" (local remote, e.g. "tcp:5555 tcp:5555") to the current device.</summary>
        public static void Start()
        {
            AdbHelper.AdbCmd("forward " + Common.Setting("adbForward", "tcp:5555 tcp:5555"));
        }
    }

    public static class notifierExt
    {
        public static void Show(string msg)
        {
            ApkHelper.Operate.ShowMessageBoxAsGreenInfo(msg);
        }
    }

    public static class CommonFunction
    {
        /// <summary>Mirrors the phone's screen with the program of setting "screenMirror" (scrcpy by default).</summary>
        public static void OpenVideo()
        {
            if (!Common.IsConnected())
            {
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("请先把您的移动设备连接到电脑后继续..");
                return;
            }
            try
            {
                Process.Start(Common.Setting("screenMirror", "scrcpy"), string.IsNullOrEmpty(AdbHelper.Device) ? "" : "-s " + AdbHelper.Device);
            }
            catch (Win32Exception)
            {
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("未找到投屏程序，请在设置 screenMirror 中指定");
            }
        }

        /// <summary>Opens the phone's message app for a new SMS.</summary>
        public static void CallSMS(MainWindow owner)
        {
            string output = AdbHelper.AdbCmd("shell am start -a android.intent.action.SENDTO -d sms:");
            ApkHelper.Operate.ShowMessageBoxAsGreenInfo(output.Contains("Error") ? "打开短信失败：" + output : "已经在手机上打开短信");
        }
    }
}
