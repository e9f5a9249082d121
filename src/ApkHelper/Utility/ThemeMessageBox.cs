using System.Windows;

namespace ApkHelper.Utility
{
    public static class ThemeMessageBox
    {
        /// <summary>
        /// THE message box of the program: owned by the main window when there is one, shown on its
        /// thread when called from a worker.
        /// </summary>
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon = MessageBoxImage.None)
        {
            Window owner = MainWindow.mainWindow;
            if (owner == null)
                return MessageBox.Show(text, caption, button, icon);
            if (!owner.Dispatcher.CheckAccess())
                return owner.Dispatcher.Invoke(() => Show(text, caption, button, icon));
            return MessageBox.Show(owner, text, caption, button, icon);
        }
    }
}
