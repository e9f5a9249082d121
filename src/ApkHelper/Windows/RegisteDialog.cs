/*
 * Runs a registration dialog that checks the typed user name, nickname, email and passwords, then
 * posts them with disk and vendor data to the register endpoint through SubmitPanel. The reply
 * comes back in a finished handler, which reads a success code from XML. That handler passes the
 * code to the UI thread through the SynchronizationContext captured in DazzleWindow_Initialized,
 * which is also where the handler is attached. Keys move focus between fields or close the window,
 * and the login link swaps this dialog for a modal LoginDialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Collections;
using System.Threading;
using System.IO;

using ApkHelper;
using ApkHelper.Control;
using ApkHelper.Tools;
using WPF.DazzleUI2.Controls;
using System.Xml;

namespace ApkHelper.Windows
{
    /// <summary>
    /// Interaction logic for RegisteDialog.xaml
    /// </summary>
    public partial class RegisteDialog : DazzleWindow
    {
        public string oldValue;
        /// <summary>
        /// Captured on the UI thread during initialization and used to run ShowRegisterResult
        /// there. It stays null before that event.
        /// </summary>
        SynchronizationContext syncContext;
        public RegisteDialog()
        {
            InitializeComponent();
        }
        private void Grid1_KeyUp(object sender, KeyEventArgs e)
        {
            // Down and Enter move focus forward and Up moves it back, so Enter steps through the
            // fields. When no UIElement has keyboard focus, the key does nothing.
            UIElement element = Keyboard.FocusedElement as UIElement;
            if (e.Key == Key.Down || e.Key == Key.Enter)
            {
                if (element != null)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            if (e.Key == Key.Up)
            {
                if (element != null)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DazzleButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void lnkLogin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // This dialog closes first, then the login dialog opens modally over the main window,
            // so the call blocks until that dialog closes.
            this.Close();
            LoginDialog login = new LoginDialog();
            login.Owner = (MainWindow)Application.Current.MainWindow;
            login.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            login.ShowDialog();
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            //验证数据可行性
            string UserName = TrimString(UserNameBox.Text);
            string NickName = TrimString(NickNameBox.Text);
            string Email= TrimString(EmailBox.Text).Replace(" ","");
            string Password1 = filterPassword(PasswordBox.Password);
            string Password2 = filterPassword(ConfirmPasswordBox.Password);
            // Checks run in field order and stop at the first failure, focusing that field. For
            // example, "ab" fails on length and "abc_1" fails the letters-and-digits pattern.
            if (UserName.Length < 3 || UserName.Length > 20 || !Regex.IsMatch(UserName, "^[A-Za-z0-9]+$"))
            {
                Msg.Warning("请输入用户名（仅限字母和数字，不少于3个字符，最多20个字符）");
                SetFocus(UserNameBox);
                return;
            }
            if (NickName.Length < 2)
            {
                Msg.Warning("请输入您的昵称（2~10个字符）");
                SetFocus(NickNameBox);
                return;
            }
            if (!RegexLib.IsEmail(Email))
            {
                Msg.Warning("请输入有效的邮件地址");
                SetFocus(this.EmailBox);
                return;
            }
            if (Password1.Length < 3)
            {
                Msg.Warning("请输入密码（仅限字母和数字，不少于3个字符）");
                SetFocus(PasswordBox);
                return;
            }
            if (Password1 != Password2)
            {
                Msg.Warning("您输入的密码不一致");
                SetFocus(ConfirmPasswordBox);
                return;
            }
            // The password is sent only as the value MD5 returns for it. FingerPrint is MD5 of the
            // user name, password and email joined with no separator.
            Hashtable data = new Hashtable();
            data["UserName"] = UserName;
            data["NickName"] = NickName;
            data["Password"] = MD5(Password1);
            data["Email"] = Email;
            data["serial"] = DiskHelper.GetDiskInfo();
            data["vendor"] = Common.vendor;
            string FingerPrint = MD5(UserName + Password1 + Email);
            data["FingerPrint"] = FingerPrint;
            // The reply is not handled here; SubmitPanel raises its finished event, which
            // dataSubmitPannel_DataSubmitFinished handles.
            SubmitPanel.Post(Path.Combine(Common.webRoot, "api/register.aspx"), data);
        }

        /// <summary>
        /// The sender's string form is the reply text. An empty reply, XML that fails to parse, or
        /// a missing root/success node each yields "0"; otherwise the node's text is passed on
        /// unchanged.
        /// </summary>
        private void dataSubmitPannel_DataSubmitFinished(object sender, EventArgs e)
        {
            string result = sender.ToString();
            if (result.Equals(""))
            {
                syncContext.Post(new SendOrPostCallback(ShowRegisterResult), "0");
            }
            else
            {
                XmlDocument doc = new XmlDocument();
                string value = "0";
                try
                {
                    doc.LoadXml(result);
                    value = doc.SelectSingleNode("root")?.SelectSingleNode("success")?.InnerText ?? "0";
                }
                catch (XmlException)
                {
                }
                if (value.Equals("2"))
                {
                    // Only for code "2", the reply plus disk info is stored through WriteLog and
                    // handed to onUserLogin before the UI is updated.
                    WriteLog("LoginInfo",EncryptStr(result + "||" + DiskHelper.GetDiskInfo()));
                    onUserLogin(result);
                }
                syncContext.Post(new SendOrPostCallback(ShowRegisterResult), value);
            }
        }

        /// <summary>
        /// Runs on the UI thread. "0" and "1" keep the dialog open, and "1" focuses and selects the
        /// user name. "2" closes it and activates the main window. Any other code shows nothing.
        /// </summary>
        private void ShowRegisterResult(object state)
        {
            string value = state.ToString();
            if (value.Equals("0"))
            {
                Msg.Warning("由于网络原因注册失败，请重试");
                return;
            }
            if (value.Equals("1"))
            {
                Msg.Warning("该账号已经被抢注，请更换账号");
                SetFocus(UserNameBox);
                SelectAll(UserNameBox);
            }
            if (value.Equals("2"))
            {
                Msg.Warning("注册成功");
                this.Close();
                ((MainWindow)Application.Current.MainWindow).Activate();
            }
        }

        private void DazzleWindow_Initialized(object sender, EventArgs e)
        {
            syncContext = SynchronizationContext.Current;
            // Attaching the handler here, after syncContext is set, keeps a reply from being
            // handled before the context exists.
            SubmitPanel.AddHandler(new DataSubmitPanel.DataSubmitFinishedHandle(dataSubmitPannel_DataSubmitFinished));
        }

    }
}
