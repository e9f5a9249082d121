/*
 * Lets a logged-in user change nickname and email. DazzleWindow_Initialized captures the
 * SynchronizationContext, wires the submit panel's DataSubmitFinished event and fills the fields
 * from Common.loginUser. btnRegister_Click validates the entries and posts them with a signature
 * to UpdateUserInfo.aspx through dataSubmitPanel. The reply handler parses the XML, saves a
 * success reply under LoginInfo, and posts its success value to onRegisteFinished. That method
 * closes the dialog on 1 and shows a retry bubble on anything else.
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
    /// Interaction logic for UpdateInfoDialog.xaml
    /// </summary>
    public partial class UpdateInfoDialog : DazzleWindow, IComponentConnector
    {
        public string oldValue = null;
        private SynchronizationContext _SynContext = null;

        public UpdateInfoDialog()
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

        /// <summary>
        /// Closes this dialog and opens a fresh LoginDialog modally, with no owner set.
        /// </summary>
        private void lnkLogin_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
            LoginDialog logDialog = new LoginDialog();
            logDialog.ShowDialog();
        }

        private void btnRegister_Click(object sender, System.Windows.RoutedEventArgs e)
        {
          String strUserName = HelperMethods.trim(userNameLabel.Text);
            String strNickName = HelperMethods.trim(nicknameTextBox.Text);
          // All spaces are removed, not just those at the ends, before check_email sees the
          // address.
          String strUserEmail = HelperMethods.trim(emailTextBox.Text).Replace(" ", "");
            
            // Uses <= 3, so a three-character name such as abc is rejected and abcd passes. The
            // name comes from userNameLabel, which is filled from loginUser at startup.
            if (HelperMethods.strLen(strUserName) <= 3)
            {
                HelperMethods.ShowBubbleOnMainWindow("请输入用户名（仅限字母和数字，不少于3个字符）");
                HelperMethods.MoveFocus(userNameLabel);
                return;
            }

            if (HelperMethods.strLen(strNickName) < 2)
            {
                HelperMethods.ShowBubbleOnMainWindow("请输入您的昵称（2~10个字符）");
                HelperMethods.MoveFocus(nicknameTextBox);
                return;
            }

            if (!HelperMethods.check_email(strUserEmail))
            {
                HelperMethods.ShowBubbleOnMainWindow("请输入有效的邮件地址");
                HelperMethods.MoveFocus(this.emailTextBox);
                return;
            }
            
            // 修改用户信息
            Hashtable postParams = new Hashtable();
            HelperMethods.setParams(postParams, "UserName", strUserName);
            HelperMethods.setParams(postParams, "NickName", strNickName);
            HelperMethods.setParams(postParams, "Email", strUserEmail);
            
            // The signature covers the user name and email concatenated; the nickname is not part
            // of it.
            String sig = HelperMethods.GenSig(HelperMethods.getSha1(), strUserName + strUserEmail);
            HelperMethods.setParams(postParams, "FingerPrint", sig);
            
            HelperMethods.PostAndOnFinished(dataSubmitPanel, Common.webRoot + "api/UpdateUserInfo.aspx", postParams);
        }

        private void dataSubmitPannel_DataSubmitFinished(object sender, EventArgs e)
        {
            String result = Convert.ToString(sender);

            // An empty reply, like malformed XML below, is mapped to status 0, which
            // onRegisteFinished treats as failure.
            if (result == "")
            {
                _SynContext.Post(this.onRegisteFinished, "0");
                return;
            }

            XmlDocument xmlDoc = HelperMethods.createXml();
            try
            {
                HelperMethods.setForm(xmlDoc, result);
            }
            catch (XmlException)
            {
                _SynContext.Post(this.onRegisteFinished, "0");
                return;
            }
            // Unlike the login dialog, the extracted value is not trimmed, so it must be exactly 1
            // to count as success.
            string loginStatus = HelperMethods.extractVal(HelperMethods.outputXml(xmlDoc), "success");

            if (loginStatus == "1")
            {
                HelperMethods.setLocalData("LoginInfo", HelperMethods.Base64Encode(result + "||" + HelperMethods.getSerial()));
                MainWindow.startReg(result);
            }
            // Whatever status was extracted is posted as is; onRegisteFinished only distinguishes
            // 1 from everything else.
            _SynContext.Post(this.onRegisteFinished, loginStatus);
        }
        private void onRegisteFinished(object o)
        {
            if (Convert.ToString(o) == "1")
            {
                HelperMethods.ShowBubbleOnMainWindow("用户信息修改成功");
                //关闭当前注册界面
                this.Close();

                // The dialog has already closed when sayHello runs on the main window.
                LifetimeService.Instance.Container.Resolve<IMainWindow>().sayHello();
                return;
            }

            // Every status other than 1, including 0 from an empty or malformed reply, gets this
            // same network-error message.
            HelperMethods.ShowBubbleOnMainWindow("由于网络原因用户信息修改失败，请重试");

        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void DazzleWindow_Initialized(object sender, EventArgs e)
        {
            _SynContext = SynchronizationContext.Current;
            // Without a logged-in user or a context, the method returns before wiring
            // DataSubmitFinished and filling the fields, so a submit from such a dialog has no
            // reply handler.
            if (Common.loginUser == null || _SynContext == null) { return; }
            this.dataSubmitPanel.DataSubmitFinished += new Control.DataSubmitPanel.DataSubmitFinishedHandle(dataSubmitPannel_DataSubmitFinished);

            this.userNameLabel.Text = Common.loginUser.UserName;
            this.nicknameTextBox.Text = Common.loginUser.NickName;
            this.emailTextBox.Text = Common.loginUser.Email;
            
        }

     
    }
}
