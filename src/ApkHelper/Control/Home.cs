// File: ApkHelper/Control/Home.xaml.cs
using ApkHelper.Windows;
using ApkHelper.Control;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Xml;

namespace ApkHelper.Control {
    public partial class Home : System.Windows.Controls.UserControl {
        /// <summary>
        /// Captured in the constructor so that showHomeInfo and the submit callback can post
        /// UpdateStatus back to the context this control was created on.
        /// </summary>
        private SynchronizationContext _syncContext;
        /// <summary>
        /// Version, UpdateUrl, IsMustUpdate and Memo are filled by showHomeInfo from the
        /// VersionInfo element and are read later by UpdateStatus, the download thread and
        /// installNewVersion.
        /// </summary>
        private string Version = "";
        private string UpdateUrl = "";
        private bool IsMustUpdate = false;
        private string Memo = "";
        /// <summary>
        /// Full path of the cached update archive, for example cacheDir + "setup_2.1.zip" for
        /// version "2.1"; it is set in UpdateStatus before the download thread or the installer
        /// uses it.
        /// </summary>
        private string installZip = "";
        /// <summary>
        /// True only while ThreadDownloadSetupFileProc runs, so that a second UpdateStatus call
        /// does not start a parallel download into the same files.
        /// </summary>
        private bool isDownloadFile = false;
        private ObservableCollection<ArticleInfo> articleList = new ObservableCollection<ArticleInfo>();
        internal ObservableCollection<ArticleInfo> ArticleList {
            get { return articleList; }
            set { articleList = value; }
        }
        public Home() {
            InitializeComponent();
            _syncContext = SynchronizationContext.Current;
            // The request is asynchronous: its result arrives in
            // dataSubmitPannel_DataSubmitFinished, which goes on to showHomeInfo and UpdateStatus.
            getHomeInfo();
            refreshLoginStatus();
        }

        public void refreshLoginStatus() {
            if (Common.isLogin() == true) {
                divAfterLogin.Visibility = Visibility.Visible;
                divBeforeLogin.Visibility = Visibility.Collapsed;
                txtNickName.Text = Common.loginUser.NickName;
                int memberType = Common.loginUser.MemberType;
                string expireTime = Common.formatDateTime(Common.loginUser.ExpireTime);
                string urlText = "";
                // Member types 0 to 3 each set both labels and the link text; any other value
                // leaves the labels as they were and gives an empty link.
                if (memberType == 0) {
                    txtMemberType.Content = "■ 您是普通用户，";
                    txtExpireTime.Content = "■ 您部分功能受限，";
                    urlText = "升级VIP服务";
                }
                else if (memberType == 1) {
                    txtMemberType.Content = "■ 您是包月VIP用户，";
                    txtExpireTime.Content = "■ 将在" + expireTime + "到期，";
                    urlText = "续费";
                }
                else if (memberType == 2) {
                    txtMemberType.Content = "■ 您是包年VIP用户，";
                    txtExpireTime.Content = "■ 将在" + expireTime + "到期，";
                    urlText = "续费";
                }
                else if (memberType == 3) {
                    txtMemberType.Content = "■ 您是永久VIP用户，";
                    txtExpireTime.Content = "■ 您的VIP服务是永久的";
                    urlText = "";
                }

                // The link text is rebuilt on every refresh so a change of membership replaces the
                // old text instead of adding to it; for type 3 the run is empty, so no link text
                // is shown.
                Run link1 = new Run(urlText);
                linkUpdate.Inlines.Clear();
                linkUpdate.Inlines.Add(link1);
            }
            else {
                divBeforeLogin.Visibility = Visibility.Visible;
                divAfterLogin.Visibility = Visibility.Collapsed;
            }
        }

        private void btnSend_Click(object sender, RoutedEventArgs e) {
            
        }

        private void btnTest_Click(object sender, RoutedEventArgs e) {
            
        }

        public delegate void OnclickButtonHandle(object sender, EventArgs e);
        public event OnclickButtonHandle OnclickButtonEvent;
        /// <summary>
        /// The button flag string is passed as the event sender, not the button, so handlers must
        /// read it from sender.
        /// </summary>
        private void openButton(string flag) {
            if (OnclickButtonEvent != null) {
                OnclickButtonEvent(flag, new EventArgs());
            }
        }

        private void Functions_Click(object sender, RoutedEventArgs e) {
            string tag = ((Button)sender).Tag.ToString();
            openButton(tag);
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e) {
            LoginDialog dialog = new LoginDialog();
            dialog.ShowDialog();
        }

        private void expLogin_Expanded(object sender, RoutedEventArgs e) {
            // The expander never stays open: expanding it collapses it again and shows contextMenu
            // below it, so it acts as a drop-down trigger.
            expLogin.IsExpanded = false;
            contextMenu.PlacementTarget = expLogin;
            contextMenu.Placement = PlacementMode.Bottom;
            contextMenu.IsOpen = true;
        }

        private void expLogin_Initialized(object sender, EventArgs e) {
            // Removing the context menu keeps it from also opening on right-click; it is opened
            // only through expLogin_Expanded.
            expLogin.ContextMenu = null;
        }

        private void btnLogout_Click(object sender, RoutedEventArgs e) {
            MessageBoxResult dr = MessageBox.Show(Application.Current.MainWindow, "您确定要注销当前登录吗？", "操作提示", MessageBoxButton.YesNo);
            if (dr == MessageBoxResult.Yes) {
                Common.logout();
                // The cast assumes the application's main window is a MainWindow;
                // refreshLoginRegion updates the login display after logout.
                MainWindow mw = (MainWindow)Application.Current.MainWindow;
                mw.refreshLoginRegion();
            }
        }

        private void btnPay_Click(object sender, RoutedEventArgs e) {
            PayDialog dialog = new PayDialog();
            dialog.ShowDialog();
        }

        private void btnUpdateInfo_Click(object sender, RoutedEventArgs e) {
            UpdateInfoDialog dialog = new UpdateInfoDialog();
            dialog.ShowDialog();
        }

        private void btnUpdatePass_Click(object sender, RoutedEventArgs e) {
            UpdatePasswordDialog dialog = new UpdatePasswordDialog();
            dialog.ShowDialog();
        }

        private void btnVipTips_Click(object sender, RoutedEventArgs e) {
            string url = Common.webRoot + "help/MemberTips.aspx";
            Common.goUrl(url);
        }

        private void hlUrl_Click(object sender, RoutedEventArgs e) {
            string url = ((Hyperlink)sender).Tag.ToString();
            Common.goUrl(url);
        }

        private void hlMoreArticle_Click(object sender, RoutedEventArgs e) {
            string url = Common.webRoot + "api/redirect.aspx?flag=help";
            Common.goUrl(url);
        }

        private void showHomeInfo() {
            // Reads the response that dataSubmitPannel_DataSubmitFinished saved under "homeinfo"
            // just before calling this, so this method parses the stored copy rather than the raw
            // reply.
            string config = Common.GetConfig("homeinfo", "");
            if (config != "") {
                config = Common.Decode(config);

                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, external entities and DTDs named in the reply are not fetched
                // while loading.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(config);
                XmlElement xmlRoot = xmldoc.DocumentElement;

                // 显示文章列表
                XmlNodeList articleNodeList = xmlRoot.SelectNodes("ArticleInfo/Article");
                // Articles are appended and numbered by their position in the reply; the list is
                // not cleared first, so each call adds to the existing entries.
                for (int n = 0; n < articleNodeList.Count; n++) {
                    string Title = articleNodeList[n].SelectSingleNode("Title").InnerText;
                    string Url = articleNodeList[n].SelectSingleNode("Url").InnerText;

                    ArticleInfo article = new ArticleInfo(Title, Url, n);
                    articleList.Add(article);
                }

                // 获取版本信息
                this.Version = xmlRoot.SelectSingleNode("VersionInfo/Version").InnerText;
                this.UpdateUrl = xmlRoot.SelectSingleNode("VersionInfo/UpdateUrl").InnerText;
                // bool.Parse throws on anything other than "True" or "False" in either case; that
                // exception, like a missing node, propagates to the catch in
                // dataSubmitPannel_DataSubmitFinished.
                this.IsMustUpdate = bool.Parse(xmlRoot.SelectSingleNode("VersionInfo/IsMustUpdate").InnerText);
                this.Memo = xmlRoot.SelectSingleNode("VersionInfo/Memo").InnerText;


                // The version fields and article list must be set before this post, because
                // UpdateStatus reads them.
                _syncContext.Post(UpdateStatus, "login_success");

            }
        }

        private void getHomeInfo() {
            Hashtable ht = new Hashtable();
            // Anonymous users send an empty table; logged-in users send the encoded user name plus
            // a fingerprint hashed from the plain user name.
            if (Common.isLogin() == true) {
                string userName = Common.loginUser.UserName;
                ht.Add("UserName", Common.Encode(userName));

                VistaWebService.Tools.SetFingerPrint fp = new VistaWebService.Tools.SetFingerPrint();

                string md5 = fp.SetMD5Str(userName);
                ht.Add("FingerPrint", md5);
            }

            this.dataSubmitPannel.SubmitData(Common.webRoot + "api/getHomeInfo.aspx", ht);

        }

        private void dataSubmitPannel_DataSubmitFinished(object sender, EventArgs e) {
            // The submit panel delivers the server reply as the sender; an empty reply posts
            // "login_failure", which UpdateStatus does not act on.
            string ret = sender.ToString();
            if (ret == "") {
                _syncContext.Post(UpdateStatus, "login_failure");
                return;
            }

            Common.SetConfig("homeinfo", Common.Encode(ret));

            try {
                // 刷新登录状态
                if (ret.Contains("<Userinfo>")) {
                    string strLoginInfo = "";
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.XmlResolver = null;
                    xmldoc.LoadXml(ret);
                    XmlElement xmlRoot = xmldoc.DocumentElement;
                    strLoginInfo = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" + xmlRoot.SelectSingleNode("Userinfo").OuterXml;
                    Common.SetConfig("LoginInfo", Common.Encode(strLoginInfo + "||" + HelperMethods.getSerial()));
                    Common.setLogoinInfo(strLoginInfo);
                }

                showHomeInfo();
            } catch (Exception ex) {
                uiLog.Logger(ex);
            }
        }

        private void UpdateStatus(object result) {
            // Posted callbacks can arrive before the control has finished initializing, and null
            // results carry no flag, so both are ignored.
            if (!this.IsInitialized || (result == null)) {
                return;
            }

            try {
                string flag = result.ToString();
                if (flag == "login_success") {
                    MainWindow mw = (MainWindow)Application.Current.MainWindow;
                    mw.refreshLoginRegion();


                    // 赋值公告信息
                    this.Dispatcher.BeginInvoke((ThreadStart)delegate () {
                        lvArticle.ItemsSource = articleList;
                    });

                    // Any difference in the version string, not only a higher one, counts as a new
                    // version.
                    if (Common.GetVersion() != this.Version) {
                        // 发现新版本
                        this.installZip = Common.cacheDir + "setup_" + Version + ".zip";
                        FileInfo fileInfo = new FileInfo(this.installZip);
                        // The archive exists only after a completed download, because the download
                        // writes to a .tmp file and renames it at the end; an existing archive
                        // goes straight to installation.
                        if (!fileInfo.Exists) {
                            // setup文件不存在，就需要下载
                            if (!this.isDownloadFile) {
                                new Thread(ThreadDownloadSetupFileProc) {
                                    IsBackground = true 
                                }
                                .Start();
                            }
                        } else {
                            // setup文件存在，可以直接更新
                            installNewVersion();
                        }
                    }
                }
            } catch (Exception ex) {
                uiLog.Logger(ex);
            }
        }

        public void ThreadDownloadSetupFileProc() {
            this.isDownloadFile = true;
            try {
                WebClient client = new WebClient();
                // DownloadFile blocks this background thread until the whole file is written.
                client.DownloadFile(this.UpdateUrl, this.installZip + ".tmp");
                File.Move(this.installZip + ".tmp", this.installZip);
            } catch (Exception ex) {
                uiLog.Logger(ex);
                return;
            } finally {
                // The flag is cleared on both success and failure, so a later UpdateStatus can
                // retry after an error.
                this.isDownloadFile = false;
            }
            // The installer prompt shows a MessageBox and must run on the UI thread, so it is
            // queued through the Dispatcher; after a failed download the early return skips it.
            this.Dispatcher.BeginInvoke((ThreadStart)installNewVersion);
        }

        private void installNewVersion() {
            // For a mandatory update only an OK button is shown, so the prompt cannot be declined
            // and installation always continues.
            MessageBoxResult dr = MessageBox.Show(Application.Current.MainWindow, "已经发现新版本，更新日志：" + this.Memo + ",您确定要现在安装吗？", "新版本检测", this.IsMustUpdate ? MessageBoxButton.OK : MessageBoxButton.YesNo);
            if (dr == MessageBoxResult.Yes || dr == MessageBoxResult.OK) {
                string rpdir = Common.cacheDir + "setup_dir\\";
                DirectoryInfo di = new DirectoryInfo(rpdir);
                // The extraction folder is deleted with its contents first so files from an
                // earlier archive cannot mix with the new ones.
                if (di.Exists) {
                    Directory.Delete(rpdir, true);
                }

                if (!Directory.Exists(rpdir)) {
                    Directory.CreateDirectory(rpdir);
                }

                Common.UnZip(this.installZip, rpdir, null);

                string setupFile = rpdir + "setup.exe";
                FileInfo fi = new FileInfo(setupFile);
                // Only when the archive held setup.exe is the installer started and the
                // application shut down; otherwise nothing further happens.
                if (fi.Exists) {
                    Process.Start(setupFile);
                    Application.Current.Shutdown();
                }
            }
        }
    }
}
