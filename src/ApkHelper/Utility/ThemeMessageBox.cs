using System.Windows;

namespace ApkHelper.Utility
{
    public static class ThemeMessageBox
    {
        /// <summary>A message box owned by the main window when there is one.</summary>
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            return MainWindow.mainWindow == null
                ? MessageBox.Show(text, caption, button)
                : MessageBox.Show(MainWindow.mainWindow, text, caption, button);
        }
    }
}
