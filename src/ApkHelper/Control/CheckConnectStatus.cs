using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ApkHelper.Control
{
    /// <summary>The "connect your phone" overlay shown over a phone screen while no device is connected.</summary>
    public class CheckConnectStatus : UserControl
    {
        public CheckConnectStatus()
        {
            Background = Brushes.White;
            Content = new TextBlock
            {
                Text = "未检测到手机\n请用USB数据线把手机连接到电脑，并在手机的“开发者选项”中打开“USB调试”",
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
