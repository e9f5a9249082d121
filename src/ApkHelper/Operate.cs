using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ApkHelper
{
    /// <summary>Dialogs and messages of the phone screens.</summary>
    public static class Operate
    {
        public static void CloseWindow(Window w)
        {
            w.Close();
        }

        public static void ShowDialog(Window w)
        {
            if (MainWindow.mainWindow != null && MainWindow.mainWindow != w) w.Owner = MainWindow.mainWindow;
            w.ShowDialog();
        }

        public static MessageBoxResult ShowMessageBox(string msg, string caption, MessageBoxButton button)
        {
            return ApkHelper.Utility.ThemeMessageBox.Show(msg, caption, button);
        }

        /// <summary>A short green notice at the bottom of the main window that closes by itself.</summary>
        public static void ShowMessageBoxAsGreenInfo(string msg)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowMessageBoxAsGreenInfo(msg)));
                return;
            }
            Window tip = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                Topmost = true,
                Background = Brushes.SeaGreen,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = new TextBlock { Text = msg, Foreground = Brushes.White, Margin = new Thickness(16, 8, 16, 8) }
            };
            if (MainWindow.mainWindow != null && MainWindow.mainWindow.IsVisible) tip.Owner = MainWindow.mainWindow;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2.5) };
            timer.Tick += (s, e) => { timer.Stop(); tip.Close(); };
            tip.Show();
            timer.Start();
        }
    }
}
