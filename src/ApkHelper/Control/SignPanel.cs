using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace ApkHelper.Control
{
    /// <summary>
    /// The keystore a project is signed with, kept in the project's Config.ini (the defaults, and the
    /// signing of Home's sign button before a project is shown, come from the settings). A missing keystore is made with keytool.
    /// </summary>
    public class SignPanel : UserControl
    {
        private readonly TextBox keyStoreBox = new TextBox();
        private readonly PasswordBox storePassBox = new PasswordBox();
        private readonly TextBox aliasBox = new TextBox();
        private readonly PasswordBox keyPassBox = new PasswordBox();
        private readonly CheckBox v1Check = new CheckBox { Content = "V1签名", IsChecked = true };
        private readonly CheckBox v2Check = new CheckBox { Content = "V2签名", IsChecked = true };
        private string iniPath = "";
        private DataReceivedEventHandler onData;

        public SignPanel()
        {
            Button browse = new Button { Content = "选择签名文件" };
            browse.Click += (s, e) =>
            {
                OpenFileDialog dialog = new OpenFileDialog { Filter = "签名文件|*.keystore;*.jks|所有文件|*.*" };
                if (dialog.ShowDialog() == true)
                {
                    keyStoreBox.Text = dialog.FileName;
                }
            };
            StackPanel panel = new StackPanel();
            panel.Children.Add(new Label { Content = "签名文件：" });
            panel.Children.Add(keyStoreBox);
            panel.Children.Add(browse);
            panel.Children.Add(new Label { Content = "签名密码：" });
            panel.Children.Add(storePassBox);
            panel.Children.Add(new Label { Content = "别名：" });
            panel.Children.Add(aliasBox);
            panel.Children.Add(new Label { Content = "别名密码：" });
            panel.Children.Add(keyPassBox);
            panel.Children.Add(v1Check);
            panel.Children.Add(v2Check);
            Content = panel;
            keyStoreBox.Text = Common.Setting("keystore", "tools\\debug.keystore");
            storePassBox.Password = Common.Setting("keystorePass", "android");
            aliasBox.Text = Common.Setting("keyAlias", "androiddebugkey");
            keyPassBox.Password = Common.Setting("keyPass", "android");
        }

        public void Init(string iniPath, DataReceivedEventHandler onData)
        {
            init(iniPath, onData);
        }

        /// <summary>Shows the signing of the project whose Config.ini is given; keytool's output goes to onData.</summary>
        public void init(string iniPath, DataReceivedEventHandler onData)
        {
            this.iniPath = iniPath;
            this.onData = onData;
            keyStoreBox.Text = IniUtil.Read(iniPath, "KeyStore", keyStoreBox.Text);
            storePassBox.Password = IniUtil.Read(iniPath, "StorePass", storePassBox.Password);
            aliasBox.Text = IniUtil.Read(iniPath, "KeyAlias", aliasBox.Text);
            keyPassBox.Password = IniUtil.Read(iniPath, "KeyPass", keyPassBox.Password);
            v1Check.IsChecked = IniUtil.Read(iniPath, "UseV1Sign", "true") == "true";
            v2Check.IsChecked = IniUtil.Read(iniPath, "UseV2Sign", "true") == "true";
        }

        /// <summary>The signing to use (saved to Config.ini), or null when it can't be had.</summary>
        public SignInfo GetSignInfo()
        {
            SignInfo info = new SignInfo
            {
                KeyStore = Path.IsPathRooted(keyStoreBox.Text) ? keyStoreBox.Text : Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, keyStoreBox.Text),
                StorePass = storePassBox.Password,
                Alias = aliasBox.Text.Trim(),
                KeyPass = keyPassBox.Password,
                UseV1Sign = v1Check.IsChecked == true,
                UseV2Sign = v2Check.IsChecked == true
            };
            if (info.Alias == "" || info.StorePass.Length < 6 || info.KeyPass.Length < 6)
            {
                MsgPanel.Error("请填写签名别名，密码至少6位");
                return null;
            }
            if (!File.Exists(info.KeyStore))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(info.KeyStore));
                PackageHelper.RunTool(Common.Keytool, $"-genkeypair -storetype JKS -keystore \"{info.KeyStore}\" -storepass \"{info.StorePass}\" -alias \"{info.Alias}\" -keypass \"{info.KeyPass}\" -keyalg RSA -keysize 2048 -validity 10000 -dname \"CN=ApkHelper\"", onData);
                if (!File.Exists(info.KeyStore))
                {
                    MsgPanel.Error("签名文件不存在，也无法创建：" + info.KeyStore);
                    return null;
                }
            }
            if (iniPath == "")
            {
                return info;
            }
            IniUtil.Write(iniPath, "KeyStore", keyStoreBox.Text);
            IniUtil.Write(iniPath, "StorePass", info.StorePass);
            IniUtil.Write(iniPath, "KeyAlias", info.Alias);
            IniUtil.Write(iniPath, "KeyPass", info.KeyPass);
            IniUtil.Write(iniPath, "UseV1Sign", info.UseV1Sign ? "true" : "false");
            IniUtil.Write(iniPath, "UseV2Sign", info.UseV2Sign ? "true" : "false");
            return info;
        }
    }
}
