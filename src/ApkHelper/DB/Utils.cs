using System;

namespace ApkHelper.DB
{
    public static class Utils
    {
        /// <summary>Joins two parts as they are (a folder and a name, or a command and its argument).</summary>
        public static string Combile(string a, string b)
        {
            return a + b;
        }

        public static bool EqualsIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }

    public enum MenuItemId
    {
        mi_idUsbConnection,
        mi_idWifiConnection
    }
}
