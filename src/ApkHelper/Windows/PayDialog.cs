using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using ApkHelper.Tools;

namespace ApkHelper.Windows
{
    /// <summary>
    /// The VIP upgrade: the user picks monthly, yearly or permanent and pays on the pay page of the
    /// server; "我已支付" asks the server's pay page whether the order is paid. The billing service
    /// can't be had here: its stand-in (stubs/SignInServer) always answers unpaid.
    /// </summary>
    public class PayDialog : Window
    {
        private readonly ComboBox cbType = new ComboBox { Margin = new Thickness(0, 8, 0, 8), SelectedIndex = 0 };

        public PayDialog()
        {
            Title = "升级VIP服务";
            Width = 320;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            cbType.Items.Add("包月VIP");
            cbType.Items.Add("包年VIP");
            cbType.Items.Add("永久VIP");
            Button btnPay = new Button { Content = "去支付", Margin = new Thickness(0, 0, 0, 8) };
            Button btnPaid = new Button { Content = "我已支付" };
            btnPay.Click += btnPay_Click;
            btnPaid.Click += btnPaid_Click;
            StackPanel panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(new TextBlock { Text = "请选择VIP服务类型：" });
            panel.Children.Add(cbType);
            panel.Children.Add(btnPay);
            panel.Children.Add(btnPaid);
            Content = panel;
        }

        private int MemberType
        {
            get { return cbType.SelectedIndex + 1; }
        }

        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.CheckLogin(true))
            {
                return;
            }
            Common.goUrl(Common.webRoot + "api/pay.aspx?UserName=" + HelperMethods.UrlEncode(Common.loginUser.UserName) + "&MemberType=" + MemberType);
        }

        private void btnPaid_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.CheckLogin(true))
            {
                return;
            }
            if (!IsPaid(Common.loginUser.UserName, MemberType))
            {
                Msg.Warning("尚未收到您的付款，您的VIP服务没有变化");
                return;
            }
            Close();
        }

        /// <summary>Whether the order is paid: the pay page answers &lt;success&gt;1&lt;/success&gt; for a paid one.</summary>
        private static bool IsPaid(string userName, int memberType)
        {
            NameValueCollection form = new NameValueCollection { { "UserName", userName }, { "MemberType", memberType.ToString() }, { "action", "query" } };
            string result = HttpHelper.Post(Common.webRoot + "api/pay.aspx", form);
            // "" when the server can't be reached: the order stays unpaid.
            return result != "" && HelperMethods.extractVal(result, "success") == "1";
        }
    }
}
