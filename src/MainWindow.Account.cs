using System;
using ApkHelper.Control;

namespace ApkHelper
{
    /// <summary>The account part of the main window: the Home tab and the login area.</summary>
    public partial class MainWindow : IMainWindow
    {
        /// <summary>Set at a login: the local web server for the phone's QR download may run.</summary>
        public static bool hasCreateQrCode;

        public bool isFirstRun = true;

        private Home home;

        /// <summary>
        /// The first tab, made before the others: the window registers itself, the stored login is
        /// read back, then Home (which asks for the home info as that user) is created.
        /// </summary>
        private void tciHome_Initialized(object sender, EventArgs e)
        {
            LifetimeService.Instance.Container.Register<IMainWindow>(this);
            Common.LoadLoginInfo(Common.GetConfig("LoginInfo", ""));
            home = new Home();
            home.OnclickButtonEvent += Home_OnclickButtonEvent;
            tciHome.Content = home;
        }

        /// <summary>Applies a login reply (from any thread) and refreshes the login area.</summary>
        public static void startReg(string loginXml)
        {
            Common.setLogoinInfo(loginXml);
            mainWindow.Dispatcher.BeginInvoke((Action)mainWindow.refreshLoginRegion);
        }

        public void refreshLoginRegion()
        {
            home.refreshLoginStatus();
            Title = Common.isLogin() ? "ApkHelper - " + Common.loginUser.NickName : "ApkHelper";
        }

        public void sayHello()
        {
            refreshLoginRegion();
            Title = "ApkHelper - 您好，" + Common.loginUser.NickName;
        }
    }
}
