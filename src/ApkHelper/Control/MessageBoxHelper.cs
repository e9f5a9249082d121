using System.Windows;

namespace ApkHelper.Control
{
    /// <summary>Message boxes of the screens.</summary>
    public static class MessageBoxHelper
    {
        public static void Warning(string msg)
        {
            MessageBox.Show(msg, "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>True when the user answers Yes.</summary>
        public static bool Confirm(string msg)
        {
            return MessageBox.Show(msg, "提示", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}
