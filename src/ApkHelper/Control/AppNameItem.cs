using System.Windows;
using System.Windows.Controls;

namespace ApkHelper.Control
{
    /// <summary>A row of CommonInfoPanel's app-name list: the language and its app name, editable and saved to its strings.xml.</summary>
    public class AppNameItem : UserControl
    {
        private readonly TextBlock language = new TextBlock { Width = 140, VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBox name = new TextBox { Width = 200, Margin = new Thickness(4, 0, 4, 0) };
        private Common.AppName item;

        public AppNameItem()
        {
            Button save = new Button { Content = "保存" };
            save.Click += Save_Click;
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal };
            row.Children.Add(language);
            row.Children.Add(name);
            row.Children.Add(save);
            Content = row;
        }

        public void Bind(Common.AppName item)
        {
            this.item = item;
            language.Text = item.languageValue;
            name.Text = item.appName;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (!FormValidator.Validate())
                return;
            if (name.Text.Trim() == "")
            {
                ApkHelper.Notification.Show("应用程序名称不能为空");
                return;
            }
            Common.SaveAppName(SelectApkPanel.apkSourcePath, item, name.Text.Trim());
            item.appName = name.Text.Trim();
            Common.isDirty = true;
            ApkHelper.Notification.Show("应用程序名称设置成功");
        }
    }
}
