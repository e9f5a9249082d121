using ApkHelper.Control;

namespace ApkHelper.DB
{
    /// <summary>adb for the phone-info screen: hands on to the one runner and the one connection rule.</summary>
    public static class ADB
    {
        public static string RunCmd(string cmd)
        {
            return AdbHelper.AdbCmd(cmd);
        }

        public static bool isConnected()
        {
            return Common.IsConnected();
        }
    }

    public static class Connection
    {
        /// <summary>Whether the phone of the current connection is there (the one rule: Common.IsConnected).</summary>
        public static bool isConnnected(string connection, string s)
        {
            return Common.IsConnected();
        }
    }

    /// <summary>The phone screens' settings, kept in the program's settings store.</summary>
    public static class ApkConfig
    {
        public static string ReadValue(string key, string def)
        {
            return Common.GetConfig(key, def);
        }

        public static void WriteValue(string key, string value)
        {
            Common.SetConfig(key, value);
        }
    }
}
