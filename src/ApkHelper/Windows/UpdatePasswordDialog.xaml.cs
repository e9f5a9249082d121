/*
 * Changes a logged-in user's password. The old, new and repeated passwords are checked locally,
 * then sent as MD5 values with a signature to UpdatePassword.aspx through dataSubmitPanel. The XML
 * reply is routed back through the SynchronizationContext captured at initialisation. A status of
 * 1 saves the reply under LoginInfo, closes the dialog and greets. A status of 2 counts a wrong
 * old password in the static tryCount, and once that count exceeds 2, every later submit is
 * refused before validation; all other outcomes show a network-error bubble.
 */
using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using WPF.DazzleUI2.Controls;
using ApkHelper.Control;
using System.Xml;
using Newtonsoft.Json;
using System.Threading;

namespace ApkHelper.Windows
{
    /// <summary>
    /// Interaction logic for UpdatePasswordDialog.xaml
    /// </summary>
    public partial class UpdatePasswordDialog : DazzleWindow, IComponentConnector
    {
        public string oldValue = null;
        private SynchronizationContext _SynContext = null;
        /// <summary>
        /// Static, so the count is shared by every instance of this dialog and survives closing and
        /// reopening it; nothing in this class resets it.
        /// </summary>
        public static int tryCount;

        public UpdatePasswordDialog()
        {
            InitializeComponent();
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //按下Esc关闭窗口
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void DazzleButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnConfirm_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();

        }

        private void lnkLogin_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
            LoginDialog logDialog = new LoginDialog();
            logDialog.ShowDialog();
        }

        private void btnRegister_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Starting from 0, three replies of 2 raise the count to 3, after which this check
            // blocks every further attempt.
            if (tryCount > 2)
            {
                HelperMethods.ShowBubbleOnMainWindow("尝试次数已用完，请稍候再试");
                return;
            }
            String strUserName = HelperMethods.trim(userNameLabel.Text);
            // Spaces are stripped from anywhere in each password, so a b c becomes abc.
            String strOldPwd = HelperMethods.trim(oldPasswordTextBox.Text).Replace(" ", "");
            String strNewPwd = HelperMethods.trim(newPasswordBox.Password).Replace(" ", "");
            String strRepPwd = HelperMethods.trim(confirmPasswordBox.Password).Replace(" ", "");

            // Uses <= 3, so three-character passwords are rejected and four characters is the
            // shortest accepted.
            if (HelperMethods.strLen(strOldPwd) <= 3)
            {
                HelperMethods.ShowBubbleOnMainWindow("请输入原始密码（仅限字母和数字，不少于3个字符）");
                HelperMethods.MoveFocus(oldPasswordTextBox);
                return;
            }
            if (HelperMethods.strLen(strNewPwd) <= 3)
            {
                HelperMethods.ShowBubbleOnMainWindow("请输入密码（仅限字母和数字，不少于3个字符）");
                HelperMethods.MoveFocus(newPasswordBox);
                return;
            }
         
            // A true result from StrCmp is treated as the new and repeated passwords differing.
            if (CommonMethods.StrCmp(strNewPwd, strRepPwd))
            {
                HelperMethods.ShowBubbleOnMainWindow("您输入的密码不一致");
                HelperMethods.MoveFocus(confirmPasswordBox);
                return;
            }

            // 修改用户口令
            Hashtable postParams = new Hashtable();
            HelperMethods.setParams(postParams, "user", strUserName);
            HelperMethods.setParams(postParams, "newpass", HelperMethods.MD5Encrypto(strNewPwd));
            HelperMethods.setParams(postParams, "oldpass", HelperMethods.MD5Encrypto(strOldPwd));
            // The signature is computed over the plain user name, new password and old password
            // concatenated in that order, while the table carries only MD5 forms of the passwords.
            String sig = HelperMethods.GenSig(HelperMethods.getSha1(), strUserName + strNewPwd + strOldPwd);
            HelperMethods.setParams(postParams, "FingerPrint", sig);
            
            HelperMethods.PostAndOnFinished(dataSubmitPanel, Common.webRoot + "api/UpdatePassword.aspx", postParams);
        }

        private void dataSubmitPannel_DataSubmitFinished(object sender, EventArgs e)
        {
            String result = Convert.ToString(sender);

            // Empty replies and malformed XML both become status 0, which falls into the generic
            // network-error branch.
            if (result == "")
            {
                _SynContext.Post(this.onUpdatePassFinished, "0");
                return;
            }

            XmlDocument xmlDoc = HelperMethods.createXml();
            try
            {
                HelperMethods.setForm(xmlDoc, result);
            }
            catch (XmlException)
            {
                _SynContext.Post(this.onUpdatePassFinished, "0");
                return;
            }
            string loginStatus = HelperMethods.extractVal(HelperMethods.outputXml(xmlDoc), "success");

            // A successful change stores the reply in LoginInfo in the same Base64 reply||serial
            // form the login dialog uses, and passes it to MainWindow.startReg.
            if (loginStatus == "1")
            {
                HelperMethods.setLocalData("LoginInfo", HelperMethods.Base64Encode(result + "||" + HelperMethods.getSerial()));
                MainWindow.startReg(result);
            }
            _SynContext.Post(this.onUpdatePassFinished, loginStatus);
        }
        private void onUpdatePassFinished(object o)
        {
            String strStatus = Convert.ToString(o);
            if (strStatus == "1")
            {
                HelperMethods.ShowBubbleOnMainWindow("用户密码修改成功");
                //关闭当前注册界面
                this.Close();
                LifetimeService.Instance.Container.Resolve<IMainWindow>().sayHello();
                return;
            }
            // Status 2 is counted here on the posted callback; the dialog stays open for another
            // try until the limit checked in btnRegister_Click is reached.
            if ("2" == strStatus)
            {
                UpdatePasswordDialog.tryCount += 1;
                // 原始密码不对
                HelperMethods.ShowBubbleOnMainWindow("原始密码错误，请重试（最多尝试三次）");
                return;
            }

            HelperMethods.ShowBubbleOnMainWindow("由于网络原因用户密码修改失败，请重试");

        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void DazzleWindow_Initialized(object sender, EventArgs e)
        {
            _SynContext = SynchronizationContext.Current;
            // Common.loginUser is read without a null check, so it must be set before this window
            // initialises.
            this.dataSubmitPanel.DataSubmitFinished += new Control.DataSubmitPanel.DataSubmitFinishedHandle(dataSubmitPannel_DataSubmitFinished);

            this.userNameLabel.Text = Common.loginUser.UserName;

        }
    }
}
