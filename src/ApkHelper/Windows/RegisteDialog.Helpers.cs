using System.Windows;
using System.Windows.Controls;

namespace ApkHelper.Windows
{
    /// <summary>RegisteDialog's helpers: each hands on to the one of the other account dialogs.</summary>
    public partial class RegisteDialog
    {
        private string TrimString(string s)
        {
            return HelperMethods.trim(s);
        }

        /// <summary>A password without blanks, as the other dialogs take it.</summary>
        private string filterPassword(string s)
        {
            return HelperMethods.trim(s).Replace(" ", "");
        }

        private void SetFocus(UIElement e)
        {
            HelperMethods.MoveFocus(e);
        }

        private void SelectAll(TextBox box)
        {
            box.SelectAll();
        }

        private string MD5(string s)
        {
            return HelperMethods.MD5Encrypto(s);
        }

        private string EncryptStr(string s)
        {
            return HelperMethods.Base64Encode(s);
        }

        private void WriteLog(string key, string value)
        {
            HelperMethods.setLocalData(key, value);
        }

        private void onUserLogin(string xml)
        {
            MainWindow.startReg(xml);
        }
    }
}
