using System;
using System.Windows;
using System.Windows.Controls;

namespace ApkHelper.Control
{
    /// <summary>The build log placed in the packaging screens: a read-only text that grows at the end.</summary>
    public class LogPanel : UserControl
    {
        private readonly TextBox text = new TextBox
        {
            IsReadOnly = true,
            TextWrapping = TextWrapping.Wrap,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto
        };

        public LogPanel()
        {
            Content = text;
        }

        /// <summary>Appends a line; safe to call from a worker thread.</summary>
        public void AppendText(string message)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => AppendText(message)));
                return;
            }
            text.AppendText(message + Environment.NewLine);
            text.ScrollToEnd();
        }

        public void Clear()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(Clear));
                return;
            }
            text.Clear();
        }

        /// <summary>The whole log.</summary>
        public string Text
        {
            get { return text.Text; }
        }
    }
}
