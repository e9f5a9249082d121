using System;
using System.Windows;

namespace ApkHelper
{
    /// <summary>The busy overlay (ProcessBar over tabMain); callable from any thread.</summary>
    public partial class MainWindow
    {
        public void SetLoading(bool loading)
        {
            ShowProcessBar(loading);
        }

        public void ShowAdornerDecorator(bool show)
        {
            ShowProcessBar(show);
        }

        private void ShowProcessBar(bool show)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => ShowProcessBar(show)));
                return;
            }
            processBar.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
