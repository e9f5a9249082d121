using System.Windows;

namespace ApkHelper.Tools
{
    public static class Msg
    {
        public static void Warning(string msg)
        {
            MessageBox.Show(msg, "操作提示", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
