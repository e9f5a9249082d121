using System.Windows;
using ApkHelper.Utility;

namespace ApkHelper.Control
{
    /// <summary>Message boxes of the screens.</summary>
    public static class MessageBoxHelper
    {
        public static void Warning(string msg)
        {
            ThemeMessageBox.Show(msg, "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>True when the user answers Yes.</summary>
        public static bool Confirm(string msg)
        {
            return ThemeMessageBox.Show(msg, "提示", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}
