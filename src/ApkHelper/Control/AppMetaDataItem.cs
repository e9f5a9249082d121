using System.Windows;
using System.Windows.Controls;

namespace ApkHelper.Control
{
    /// <summary>A row of CommonInfoPanel's meta-data list: one entry of the manifest, its value editable and saved back.</summary>
    public class AppMetaDataItem : UserControl
    {
        private readonly string manifestPath;
        private readonly TextBlock nameText = new TextBlock { Width = 220, VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBox valueBox = new TextBox { Width = 220, Margin = new Thickness(4, 0, 4, 0) };

        public AppMetaDataItem(string manifestPath)
        {
            this.manifestPath = manifestPath;
            Button save = new Button { Content = "保存" };
            save.Click += Save_Click;
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal };
            row.Children.Add(nameText);
            row.Children.Add(valueBox);
            row.Children.Add(save);
            Content = row;
        }

        public void Bind(string metaData_Name, string metaData_Value)
        {
            nameText.Text = metaData_Name;
            valueBox.Text = metaData_Value;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (XmlHelper.SetMetaData(manifestPath, nameText.Text, valueBox.Text))
            {
                Common.isDirty = true;
                ApkHelper.Notification.Show("配置信息保存成功");
            }
        }
    }
}
