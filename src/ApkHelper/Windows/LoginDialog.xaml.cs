/*
 * Runs a login dialog. It checks the typed user name and password, then posts them with a serial,
 * machine code and signature to the server's login page through dataSubmitPanel. It handles the
 * XML reply when the panel raises DataSubmitFinished. DazzleWindow_Initialized must run first,
 * because it captures the SynchronizationContext that the reply handler uses to post
 * onLoginFinished, and it wires that handler to the panel. A reply whose success value is 1 is
 * saved under LoginInfo and passed to MainWindow.startReg before the UI updates. The register,
 * password-recovery, WeChat and QQ links close this dialog and hand off to other windows.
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
    /// Interaction logic for LoginDialog.xaml
    /// </summary>
    public partial class LoginDialog : DazzleWindow, IComponentConnector
    {
        public string oldValue = null;
        /// <summary>
        /// Captured in DazzleWindow_Initialized; every reply path posts through it, so it stays
        /// null until that handler has run.
        /// </summary>
        private SynchronizationContext _SynContext = null;

        public LoginDialog()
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

        /// <summary>
        /// The cancel, generic DazzleButton and confirm handlers only close the window; none of
        /// them submits anything.
        /// </summary>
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
        }

        /// <summary>
        /// Closes first, then shows the recovery hint as a bubble on the main window, which stays
        /// open after this dialog is gone.
        /// </summary>
        private void lnkGetPwd_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
            HelperMethods.ShowBubbleOnMainWindow("请点击软件右下角的官方客服QQ联系找回");
        }

        private void lnkRegiste_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // 关闭当前页面
            this.Close();
            // The new dialog is modal and centred on screen. Its owner is the main window resolved
            // from the container, and the cast requires that instance to be a MainWindow.
            RegisteDialog registeDialog = new RegisteDialog();
            registeDialog.Owner = (MainWindow)LifetimeService.Instance.Container.Resolve<IMainWindow>();
            registeDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            registeDialog.ShowDialog();
        }

        private void dataSubmitPannel_DataSubmitFinished(object sender, EventArgs e)
        {
            // The panel passes the server's reply as sender, converted to a string here; an empty
            // string means no usable reply and is reported as a failure.
            String result = Convert.ToString(sender);

            if (result == "")
            {
                _SynContext.Post(this.onLoginFinished, "login_failure");
                return;
            }

            // Malformed XML from setForm is caught and reported as a login failure instead of
            // escaping the event handler.
            XmlDocument xmlDoc = HelperMethods.createXml();
            try
            {
                HelperMethods.setForm(xmlDoc, HelperMethods.trim(result));
            }
            catch (XmlException)
            {
                _SynContext.Post(this.onLoginFinished, "login_failure");
                return;
            }
            // The success value is trimmed and stripped of CR and LF, so a reply of 1 followed by
            // a line break still compares equal to 1. Any value other than 0 or 1 posts nothing,
            // which leaves the dialog open with no message.
            string loginStatus = HelperMethods.trim(HelperMethods.extractVal(HelperMethods.outputXml(xmlDoc), "success")).Replace("\r", "").Replace("\n", "");

            if (loginStatus == "0")
            {
                _SynContext.Post(this.onLoginFinished, "login_failure");
                return;
            }

            if (loginStatus == "1")
            {
                // Stores the raw, untrimmed reply joined to the serial with a double bar, then
                // Base64-encoded; for example, reply R and serial S become Base64 of R||S.
                // startReg gets the same raw reply before the success callback is queued.
                HelperMethods.setLocalData("LoginInfo", HelperMethods.Base64Encode(result + "||" + HelperMethods.getSerial()));
                MainWindow.startReg(result);

                _SynContext.Post(this.onLoginFinished, "login_success");
            }
        }

        /// <summary>
        /// Runs on the captured context and receives the marker strings posted by the reply
        /// handler; only login_success and login_failure are acted on.
        /// </summary>
        private void onLoginFinished(object o)
        {
            String result = Convert.ToString(o);

            if (result == "login_success")
            {
                HelperMethods.setLocalData("TrialDate", "");
                MainWindow.hasCreateQrCode = true;
                
                HelperMethods.ShowBubbleOnMainWindow("登录成功");
                
                LifetimeService.Instance.Container.Resolve<IMainWindow>().sayHello();
                // The local server is started only when port 80 is free, so no start is attempted
                // while something already holds that port.
                if (!HelperMethods.isPort80Occupy())
                {
                    HelperMethods.StartIis6Server(MainWindow.mainWindow);
                }

                //关闭当前的界面
                this.Close();
                return;
            }

            if (result == "login_failure")
            {
                // Failure leaves the dialog open so the user can edit the fields and try again.
                HelperMethods.ShowBubbleOnMainWindow("登录失败，请重试");
            }
        }

        private void btnLogin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // 对用户名和密码进行基本校验
            String strUserName = HelperMethods.trim(userNameTextBox.Text);             
            String strUserPwd = HelperMethods.trim(passwordBox.Password);

            // Both values are trimmed before checking. A value whose strLen is 2 is rejected, with
            // a bubble and focus moved to that field, while 3 passes.
            if (HelperMethods.strLen(strUserName) < 3)
            {
                HelperMethods.ShowBubbleOnMainWindow("请输入用户名（仅限字母和数字，不少于3个字符）");
                HelperMethods.MoveFocus(userNameTextBox);
                return;
            }
            if (HelperMethods.strLen(strUserPwd) < 3)
            {
                HelperMethods.ShowBubbleOnMainWindow("请输入密码（仅限字母和数字，不少于3个字符）");
                HelperMethods.MoveFocus(passwordBox);
                return;
            }

            // isFirstRun is cleared as soon as validation passes and before the request is sent,
            // so it stays false even if the login then fails.
            MainWindow.mainWindow.isFirstRun = false;

            //登录
            Hashtable postParams = new Hashtable();
            HelperMethods.setParams(postParams, "UserName", strUserName);
            HelperMethods.setParams(postParams, "serial", HelperMethods.getSerial());
            // The Password parameter carries the MD5 form, while the FingerPrint below is built
            // from the trimmed plain user name and password concatenated.
            HelperMethods.setParams(postParams, "Password", HelperMethods.MD5Encrypto(strUserPwd));
            HelperMethods.setParams(postParams, "EncStr", CommonMethods.machineCode);
            String sig = HelperMethods.GenSig(HelperMethods.getSha1(), strUserName + strUserPwd);
            HelperMethods.setParams(postParams, "FingerPrint", sig);
             
            // The reply arrives later through the DataSubmitFinished handler wired in
            // DazzleWindow_Initialized, not as a return value here.
            HelperMethods.PostAndOnFinished(dataSubmitPanel, Common.webRoot + "api/login.aspx", postParams);
        }

        private void txtUserName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter in the user name field reveals the password box and moves focus to it instead
            // of submitting.
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.passwordBox.Visibility = System.Windows.Visibility.Visible;

                //焦点自动定位到密码框
                HelperMethods.MoveFocus(this.passwordBox);
            }
        }

        private void txtPassword_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter reveals the login button and moves focus to it rather than submitting
            // directly.
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.loginButton.Visibility = System.Windows.Visibility.Visible;

                //焦点自动定位到登录按钮
                HelperMethods.MoveFocus(loginButton);
            }

            // Space invokes loginButton through its UI Automation peer's Invoke pattern, which
            // raises the button's Click just as a press would.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                (UIElementAutomationPeer.CreatePeerForElement(loginButton).GetPattern(PatternInterface.Invoke) as IInvokeProvider).Invoke();
            }
        }

        private void DazzleWindow_Initialized(object sender, EventArgs e)
        {
            // Must be captured here, on the thread that created the window, before any submit
            // completes; the reply handler posts every outcome through it.
            _SynContext = SynchronizationContext.Current;
            this.dataSubmitPanel.DataSubmitFinished += new Control.DataSubmitPanel.DataSubmitFinishedHandle(dataSubmitPannel_DataSubmitFinished);

            //焦点自动定位到用户名文本框
            HelperMethods.MoveFocus(userNameTextBox);
        }

        private void btnWeixin_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.isFirstRun = false;

            // 微信扫码登录的处理回调页面，将最终登录成功的信息存入本地      
            string strApiUrl = Common.webRoot + "api/ssologin_wechat.aspx";

             //调用微信接口，返回一个二维码图片      
            string wechatUrl = "https://open.weixin.qq.com/connect/qrconnect?appid=YOUR_WECHAT_APP_ID&redirect_uri=" + HelperMethods.UrlEncode(strApiUrl) + "&connect_redirect=1&response_type=code&scope=snsapi_login&state=#wechat_redirect";


            HelperMethods.ShowWeixinDialog(MainWindow.mainWindow, wechatUrl, "微信登录");
           
            // 关闭当前登录页面
            this.Close();  
        }

        private void btnQQ_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.isFirstRun = false;

            // QQ扫码登录的处理回调页面，将最终登录成功的信息存入本地      
            string strApiUrl = Common.webRoot1 + "api/ssologin_qq.aspx";

            //调用qq接口，返回一个二维码图片      
            string qqUrl = "https://graph.qq.com/oauth2.0/authorize?response_type=code&client_id=YOUR_QQ_APP_ID&redirect_uri=" + HelperMethods.UrlEncode(strApiUrl) + "&state=" + HelperMethods.JsGenerateGlobalID();
          
            HelperMethods.ShowWeixinDialog(MainWindow.mainWindow, qqUrl, "QQ登录");    

            // 关闭当前登录页面
            this.Close();  
        }
    }
}
