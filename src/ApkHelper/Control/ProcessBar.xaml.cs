/*
 * Button click asks for confirmation and, on Yes, collapses this control and calls
 * CommandHelper.Cancle.
 */
using ApkHelper.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ApkHelper.Control
{
    /// <summary>
    /// ProcessBar.xaml 的交互逻辑
    /// </summary>

    public partial class ProcessBar : UserControl
    {
        public ProcessBar()
        {
            this.InitializeComponent();
        }

        private void DazzleButton_Click(object sender, RoutedEventArgs e)
        {
            // Any result other than Yes leaves the control visible and nothing is cancelled.
            if (ThemeMessageBox.Show("系统正在处理中，您确定要立刻终止吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Collapsed rather than Hidden, so the control frees its layout space.
                this.Visibility = Visibility.Collapsed;
                CommandHelper.Cancle();
            }
        }
    }
}
