using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace ApkHelper
{
    /// <summary>A short notice shown over the main window for a few seconds; safe from worker threads.</summary>
    public static class Notification
    {
        public static void Show(string msg)
        {
            Window owner = MainWindow.mainWindow;
            if (owner == null)
                return;
            if (!owner.Dispatcher.CheckAccess())
            {
                owner.Dispatcher.BeginInvoke(new Action(() => Show(msg)));
                return;
            }
            Popup popup = new Popup
            {
                PlacementTarget = owner,
                Placement = PlacementMode.Center,
                AllowsTransparency = true,
                Child = new Border
                {
                    Background = new SolidColorBrush(Color.FromArgb(0xE0, 0x33, 0x33, 0x33)),
                    CornerRadius = new CornerRadius(4),
                    Padding = new Thickness(16, 8, 16, 8),
                    Child = new TextBlock { Text = msg, Foreground = Brushes.White }
                },
                IsOpen = true
            };
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2.5) };
            timer.Tick += (s, e) => { timer.Stop(); popup.IsOpen = false; };
            timer.Start();
        }
    }
}
