/*
 * A small input window that is prefilled with the given text and keeps that text in oldValue. On
 * confirm, it raises TextUpdated with the untrimmed input text as the sender, then closes. Escape
 * or Cancel close it without raising the event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ApkHelper.Control
{
    /// <summary>
    /// InputDialog.xaml 的交互逻辑
    /// </summary>
    public partial class InputDialog : System.Windows.Window
    {
        //点击委托的定义
        public delegate void TextUpdatedHandle(object sender, EventArgs e);

        //事件
        public event TextUpdatedHandle TextUpdated;

        public InputDialog(string txt)
        {
            InitializeComponent();

            this.inputBox.Text = txt;
            this.oldValue = txt;
        }


        #region 属性和对象
        public string oldValue;
        #endregion

        #region 窗口事件
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // 按下了ESC
            if (e.Key == Key.Escape)
                Operate.CloseWindow(this);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Operate.CloseWindow(this);
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // 判断
            if (StringHelper.CompareString(inputBox.Text.Trim(), ""))
            {
                // Blank or whitespace-only input keeps the window open and returns focus to the
                // box.
                ApkHelper.Operate.ShowMessageBoxAsGreenInfo("输入的信息不能为空");
                this.inputBox.Focus();
                return;
            }

            // 执行
            if (this.TextUpdated != null)
                this.TextUpdated(this.inputBox.Text, new EventArgs());

            // 关闭窗口
            ApkHelper.Operate.CloseWindow(this);

        }
        #endregion
    }
}
