using System;
using System.Collections;
using System.Collections.Specialized;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ApkHelper.Control
{
    /// <summary>
    /// The panel every account form posts through: it sends the fields as an HTTP form to the URL on
    /// a worker thread, covering the form with "正在提交" meanwhile, then raises DataSubmitFinished
    /// (on the worker thread) with the reply body as sender, or "" when the request failed.
    /// </summary>
    public class DataSubmitPanel : UserControl
    {
        public delegate void DataSubmitFinishedHandle(object sender, EventArgs e);
        public event DataSubmitFinishedHandle DataSubmitFinished;

        private readonly Border cover = new Border
        {
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)),
            Visibility = Visibility.Collapsed,
            Child = new TextBlock { Text = "正在提交，请稍候...", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }
        };

        public DataSubmitPanel()
        {
            Content = cover;
        }

        public void AddHandler(DataSubmitFinishedHandle handler)
        {
            DataSubmitFinished += handler;
        }

        public void SubmitData(string url, Hashtable data)
        {
            Post(url, data);
        }

        public void Post(string url, Hashtable data)
        {
            cover.Visibility = Visibility.Visible;
            new Thread(() =>
            {
                string reply = Send(url, data);
                Dispatcher.BeginInvoke((Action)(() => cover.Visibility = Visibility.Collapsed));
                DataSubmitFinished?.Invoke(reply, EventArgs.Empty);
            }) { IsBackground = true }.Start();
        }

        private static string Send(string url, Hashtable data)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (DictionaryEntry field in data)
            {
                form.Add(field.Key.ToString(), Convert.ToString(field.Value));
            }
            return HttpHelper.Post(url, form);
        }
    }
}
