using System;

namespace ApkHelper.View
{
    /// <summary>A device that `adb devices` lists: Ip is its serial (host:port over Wi-Fi), DeviceType is true over USB.</summary>
    [Serializable]
    public class ConnectionInfo
    {
        public string Ip { get; set; }

        public string Display { get; set; }

        public bool DeviceType { get; set; }

        public override string ToString()
        {
            return Display;
        }
    }
}
