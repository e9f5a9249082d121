using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace ApkHelper.Domain
{
    /// <summary>Shows a file; the user selects the text that holds the channel (the key) and confirms.</summary>
    public class SelectFileEditor : Window
    {
        private readonly TextBox text = new TextBox { IsReadOnly = true, AcceptsReturn = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto };

        /// <summary>Raised with the selected text as sender.</summary>
        public event EventHandler SelectedItemChanged;

        public SelectFileEditor()
        {
            Button ok = new Button { Content = "确定", Padding = new Thickness(10, 3, 10, 3), Margin = new Thickness(5) };
            ok.Click += (s, e) =>
            {
                if (text.SelectedText.Trim() == "")
                {
                    Common.ShowMsg("请先选中渠道关键字");
                    return;
                }
                SelectedItemChanged?.Invoke(text.SelectedText.Trim(), EventArgs.Empty);
                Close();
            };
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(text);
            Content = panel;
        }

        public void init(string file, string s)
        {
            Title = "选中渠道关键字：" + Path.GetFileName(file);
            text.Text = File.ReadAllText(file);
            int at = s == "" ? -1 : text.Text.IndexOf(s);
            if (at >= 0)
            {
                text.Select(at, s.Length);
            }
        }
    }
}
