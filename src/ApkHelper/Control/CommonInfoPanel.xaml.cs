/*
 * A WPF panel that shows and edits the basics of an unpacked APK folder held in
 * SelectApkPanel.apkSourcePath: package name, icon, version code and name, minimum SDK, two
 * manifest intent categories and manifest meta-data. Values are read from apktool.yml,
 * AndroidManifest.xml and ini files. Edits are written back by plain text replacement, and each
 * successful edit sets Common.isDirty. A package rename runs on a separate foreground thread
 * through Common.ChangePackageName. The multi-open path first renames content-provider authorities
 * through a callback that ChangePackageName runs only after the new name passes its checks. File
 * paths are built by concatenation, so apkSourcePath is expected to end with a directory
 * separator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace ApkHelper.Control
{
    /// <summary>
    /// 应用程序基本信息
    /// </summary>
    public partial class CommonInfoPanel : UserControl
    {
        /// <summary>
        /// 已经加载完成
        /// </summary>
        public static bool hasLoad = false;

        public CommonInfoPanel()
        {
            InitializeComponent();

            // The meta-data expander starts hidden; refreshMetaDatalist shows it only once at
            // least one entry with both a name and a value is found.
            ExpanderMetaData.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 加载应用程序信息
        /// </summary>
        public void LoadCommonInfo()
        {
            this.TextBoxPackageName.Text = SelectApkPanel.packageName;
            Common.GetXmlHeader(SelectApkPanel.apkSourcePath);
            // These Common helpers receive the panel itself and fill its description and
            // launch-activity fields directly.
            Common.LoadAppDescription(this);
            Common.LoadLaunchActivity(this);

            // The ini Icon entry is a path relative to the APK folder; an empty entry leaves only
            // the folder path.
            string icon = SelectApkPanel.apkSourcePath + IniFile.GetIniString(SelectApkPanel.iniFile, "Icon", "");
            this.ImageAppIcon.Source = FileHelper.GetImageSource(icon);

            LoadApkVersionInfo();
        }

        /// <summary>
        /// 加载文件版本信息
        /// </summary>
        private void LoadApkVersionInfo()
        {
            // Version data lives in apktool.yml; when it is missing, the version fields and the
            // min-SDK list keep whatever they held before.
            string tempPath = SelectApkPanel.apkSourcePath + "apktool.yml";
            if (!FileHelper.ExistFile(tempPath))
            {
                return;
            }

            string content = FileHelper.getFileContent(tempPath);
            this.TextBoxVersionCode.Text = StringHelper.getValue(content, "versionCode: '", "'");
            // versionName is read with an empty end marker, so the quotes and line breaks picked
            // up with it are stripped here.
            this.TextBoxVersionName.Text = StringHelper.getValue(content, "versionName:", "").Replace("'", "").Replace("\r", "").Replace("\n", "").Trim();

            string minSdkVersion = StringHelper.getValue(content, "minSdkVersion: '", "'");

            // Each comma-separated pair is display name:API level. The level goes into Tag, and
            // the item whose level equals the file's minSdkVersion is preselected: '21' selects
            // Android 5.0. A level not in the list, such as 15, leaves nothing selected.
            string versionList = "Android 1.0:1,Android 1.5:3,Android 1.6:4,Android 2.0:6,Android 2.1:7,Android 2.2:8,Android 2.3:9,Android 3.0:11,Android 3.1:12,Android 3.2:13,Android 4.0:14,Android 4.1:16,Android 4.2:17,Android 4.3:18,Android 4.4:19,Android 5.0:21,Android 5.1:22,Android 6.0:23,Android 7.0:24,Android 8.0:26,Android 9.0:28,Android 10.0:29";
            string[] versionLists = versionList.Split(',');
            // Clearing first keeps repeated loads from stacking duplicate entries.
            ComboBoxMinSdk.Items.Clear();
            for (int i = 0; i < versionLists.Length; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = versionLists[i].Split(':')[0];
                item.IsSelected = Convert.ToBoolean(versionLists[i].Split(':')[1] == minSdkVersion);
                item.Tag = versionLists[i].Split(':')[1];
                ComboBoxMinSdk.Items.Add(item);
            }
        }

        /// <summary>
        /// 刷新应用程序名称
        /// </summary>
        public void refreshAppNamelist()
        {
            // The list is emptied before the names are rebuilt from the manifest header.
            this.ListAppNames.ItemsSource = new List<AppNameItem>();

            List<AppNameItem> list = new List<AppNameItem>();
            var companyName = Common.LoadCompanyName(Common.GetXmlHeader(SelectApkPanel.apkSourcePath));
            foreach (Common.AppName item in companyName)
            {
                AppNameItem metaData = new AppNameItem();
                metaData.Bind(item);
                list.Add(metaData);
            }

            // With no names found, the user is told and the list is unbound (null, not an empty
            // list).
            if (list.Count <= 0)
            {
                ApkHelper.Notification.Show("暂无应用程序名称");
                this.ListAppNames.ItemsSource = null;
                return;
            }
            this.ListAppNames.ItemsSource = list;
        }

        /// <summary>
        /// 刷新apk元数据
        /// </summary>
        public void refreshMetaDatalist()
        {
            string xmlPath = SelectApkPanel.apkSourcePath + "AndroidManifest.xml";
            string content = FileHelper.getFileContent(xmlPath);

            // 判断特性设置情况
            this.CheckBoxBrowsable.IsChecked = content.Contains("android.intent.category.BROWSABLE");
            // Both boxes reflect a plain substring search over the whole manifest text, so the
            // category occurring anywhere in the file ticks them.
            this.CheckBoxMonkey.IsChecked = content.Contains("android.intent.category.MONKEY");

            this.ListMetaData.ItemsSource = new List<AppMetaDataItem>();
            List<AppMetaDataItem> list = new List<AppMetaDataItem>();
            // A null node list returns early, leaving the empty list bound and the expander as it
            // was.
            XmlNodeList nodeList = XmlHelper.GetNodeList(xmlPath, "meta-data");
            if (nodeList == null)
            {
                return;
            }
            foreach (XmlNode node in nodeList)
            {
                // Entries lacking either android:value or android:name, such as ones that carry
                // another attribute instead of a value, are skipped.
                if (node.Attributes.GetNamedItem("android:value") == null || node.Attributes.GetNamedItem("android:name") == null)
                {
                    continue;
                }

                string strMetaData = node.Attributes.GetNamedItem("android:name").InnerXml;
                string strValue = node.Attributes.GetNamedItem("android:value").InnerXml;

                string tempPath = SelectApkPanel.apkSourcePath + "AndroidManifest.xml";
                // Each item receives the manifest path along with its name and value.
                AppMetaDataItem metaData = new AppMetaDataItem(tempPath);
                metaData.Bind(metaData_Name: strMetaData, metaData_Value: strValue);
                list.Add(metaData);
            }

            if (list.Count <= 0)
            {
                ExpanderMetaData.Visibility = Visibility.Collapsed;
                ApkHelper.Notification.Show("暂无任何配置信息");
                this.ListMetaData.ItemsSource = null;
                return;
            }
            ExpanderMetaData.Visibility = Visibility.Visible;

            this.ListMetaData.ItemsSource = list;
        }

        private void btnEditInner_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 更换图标: the chosen PNG is written over the icon of Config.ini and its density copies.
        /// </summary>
        private void btnReplaceAppIcon_Click(object sender, RoutedEventArgs e)
        {
            // Most handlers begin with this form check and stop silently when it fails.
            if (!FormValidator.Validate())
                return;

            string icon = IniFile.GetIniString(SelectApkPanel.iniFile, "Icon", "");
            // An empty Icon entry means no icon is known, so there is nothing to overwrite.
            if (icon == "")
            {
                ApkHelper.Notification.Show("未找到应用程序图标");
                return;
            }
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "PNG图片|*.png";
            if (dlg.ShowDialog() != true)
                return;

            Common.ReplaceAppIcon(SelectApkPanel.apkSourcePath, icon, dlg.FileName);
            // The image is reloaded from the same relative path so the panel shows the new file.
            this.ImageAppIcon.Source = FileHelper.GetImageSource(SelectApkPanel.apkSourcePath + icon);
            ApkHelper.Notification.Show("应用程序图标更换成功");
            Common.isDirty = true;
        }

        /// <summary>
        /// 编辑版本信息配置文件
        /// </summary>
        private void btnEditVersion_Click(object sender, RoutedEventArgs e)
        {
            if (!FormValidator.Validate())
                return;

            // Opening a file for editing also needs Common.CheckPermission; the manifest editor
            // below checks permission but not the form.
            if (!Common.CheckPermission())
            {
                return;
            }
            string tempPath = SelectApkPanel.apkSourcePath + "apktool.yml";
            if (FileHelper.ExistFile(tempPath))
            {
                Common.editFile(MainWindow.mainWindow, tempPath);
            }
        }

        private void btnEditOutter_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.CheckPermission())
            {
                return;
            }
            string tempPath = SelectApkPanel.apkSourcePath + "AndroidManifest.xml";
            if (FileHelper.ExistFile(tempPath))
            {
                Common.editFile(MainWindow.mainWindow, tempPath);
            }
        }

        private void ChangePackageName(bool bPackageName)
        {
            // Shorthand for a single-app rename that needs no confirmation dialog.
            ChangePackageName(bPackageName, false);
        }

        /// <summary>
        /// Order: optionally generate a name, check its format, require it to differ from the
        /// loaded name, confirm if multi-app, run the callback, then start the worker thread. Any
        /// failed check returns before the callback, so no file is touched.
        /// </summary>
        private void ChangePackageName(bool bPackageName, bool mulityApp, Action renameProviders = null)
        {
            if (!FormValidator.Validate())
                return;

            if (bPackageName)
            {
                // Produces "com." followed by six random characters.
                this.TextBoxPackageName.Text = "com." + RandomHelper.getRandomString(6);
            }
            string packageName = this.TextBoxPackageName.Text;
            // Format rule: non-empty, contains a dot, no leading or trailing dot and no leading
            // digit. "com.demo" passes; "demo", ".demo", "com." and "1a.b" are rejected.
            if (string.IsNullOrEmpty(packageName) || !packageName.Contains(".") || packageName.EndsWith(".") || packageName.StartsWith(".")
                || StringHelper.isNumeric(packageName.Substring(0, 1)))
            {
                ApkHelper.Notification.Show("请设置正确格式的应用程序包名");
                return;
            }
            packageName = this.TextBoxPackageName.Text;
            // The comparison is against the name loaded from the selected APK, not the text shown
            // before editing.
            if (packageName == SelectApkPanel.packageName)
            {
                ApkHelper.Notification.Show("请设置不同的包名");
                return;
            }
            // Radio states are read here on the UI thread, because the worker thread cannot read
            // WPF controls.
            bool bSignature = (bool)this.RadioOriginalPackage.IsChecked;
            bool bSignatureDirectory = (bool)this.RadioMultiOpen.IsChecked;
            MessageBoxResult result = MessageBoxResult.Yes;
            // Only the multi-app path asks for confirmation; otherwise result stays Yes and the
            // rename proceeds.
            if (mulityApp)
            {
                result = MessageBox.Show("您确定要修改应用程序包名吗？", "提示", MessageBoxButton.YesNo);
            }

            if (result == MessageBoxResult.Yes)
            {
                // The callback runs synchronously before the thread starts; in the multi-open path
                // it rewrites provider authorities on disk.
                renameProviders?.Invoke();
                MainWindow.mainWindow.InstanceUIContainer(false);

                DirectoryInfo apkTempDirectory = FileHelper.GetDirectoryInfo(SelectApkPanel.apkSourcePath);
                // The lambda captures the already validated name and folder, and passes this panel
                // so Common can update it from the worker.
                Thread threadChangePackageName = new Thread(new ThreadStart(() =>
                {
                    Common.ChangePackageName(this, SelectApkPanel.apkSourcePath, SelectApkPanel.packageName, packageName, mulityApp, apkTempDirectory, bSignatureDirectory);
                }));
                // A foreground thread keeps the process alive until the rename finishes, even if
                // the window is closed.
                threadChangePackageName.IsBackground = false;
                threadChangePackageName.Start();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ChangePackageName(false);
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The panel reloads through Common.OpenUserControl each time it becomes visible, not
            // only the first time.
            if (this.IsVisible && (bool)e.NewValue)
            {
                Control.CommonInfoPanel.hasLoad = true;
                Common.OpenUserControl(this);
            }
        }

        private void BtnSetFeature_Click(object sender, RoutedEventArgs e)
        {
            if (!FormValidator.Validate())
                return;

            string xmlPath = SelectApkPanel.apkSourcePath + "AndroidManifest.xml";
            string content = FileHelper.getFileContent(xmlPath);
            // Insertion depends on the exact text <action
            // android:name="android.intent.action.MAIN"/>; a MAIN action written with other
            // spacing gets nothing added, and every exact occurrence is expanded.
            if (this.CheckBoxMonkey.IsChecked == true)
            {
                if (!content.Contains("android.intent.category.MONKEY"))
                {
                    // HOME, DEFAULT and MONKEY categories are added after the MAIN action.
                    content = content.Replace("<action android:name=\"android.intent.action.MAIN\"/>", @"
<action android:name=""android.intent.action.MAIN""/>
                <category android:name=""android.intent.category.HOME""/>
                <category android:name=""android.intent.category.DEFAULT""/>
                <category android:name=""android.intent.category.MONKEY""/>");
                }
            }
            else
            {
                // Unticking removes only the MONKEY category line; the HOME and DEFAULT lines
                // added with it remain.
                if (content.Contains("android.intent.category.MONKEY"))
                {
                    content = content.Replace(@"<category android:name=""android.intent.category.MONKEY""/>", "");
                }
            }

            if (this.CheckBoxBrowsable.IsChecked == true)
            {
                if (!content.Contains("android.intent.category.BROWSABLE"))
                {
                    // Enabling browsing adds a VIEW action plus DEFAULT and BROWSABLE categories
                    // beside MAIN.
                    content = content.Replace("<action android:name=\"android.intent.action.MAIN\"/>", @"
                <action android:name=""android.intent.action.MAIN""/>
		        <action android:name=""android.intent.action.VIEW""/>
		        <category android:name=""android.intent.category.DEFAULT""/>
		        <category android:name=""android.intent.category.BROWSABLE""/>");
                }
            }
            else
            {
                if (content.Contains("android.intent.category.BROWSABLE"))
                {
                    content = content.Replace(@"<category android:name=""android.intent.category.BROWSABLE""/>", "");
                }
            }

            // The manifest is rewritten and marked dirty even when neither box changed anything.
            FileHelper.WriteFile(xmlPath, content);
            ApkHelper.Notification.Show("应用特性设置成功");
            Common.isDirty = true;
        }

        private void btnSaveAndroidVersion_Click(object sender, RoutedEventArgs e)
        {
            if (!FormValidator.Validate())
                return;

            if (ComboBoxMinSdk.SelectedItem == null)
            {
                ApkHelper.Notification.Show("请先选择最低运行的安卓版本");
                return;
            }

            if (MessageBox.Show("最低运行的安卓版本请谨慎设置，设置太低可能会导致应用不能正常运行，您确定要设置吗？", "操作提示", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }
            string tempPath = SelectApkPanel.apkSourcePath + "apktool.yml";
            if (!FileHelper.ExistFile(tempPath))
            {
                return;
            }

            string content = FileHelper.getFileContent(tempPath);

            string minSdkVersionOrg = StringHelper.getValue(content, "minSdkVersion: '", "'");
            // The exact "minSdkVersion: 'x'" text is swapped for the chosen item's Tag: changing
            // '19' to Android 5.0 writes '21'.
            content = content.Replace("minSdkVersion: '" + minSdkVersionOrg + "'", "minSdkVersion: '" + ((ComboBoxItem)ComboBoxMinSdk.SelectedItem).Tag + "'");
            FileHelper.WriteFile(tempPath, content);
            ApkHelper.Notification.Show("最低运行的安卓版本设置成功");
            Common.isDirty = true;
        }

        private void btnSaveVersionName_Click(object sender, RoutedEventArgs e)
        {
            if (!FormValidator.Validate())
                return;

            string tempPath = SelectApkPanel.apkSourcePath + "apktool.yml";
            if (!FileHelper.ExistFile(tempPath))
            {
                return;
            }
            if (string.IsNullOrEmpty(this.TextBoxVersionName.Text.Trim()))
            {
                ApkHelper.Notification.Show("应用程序版本名称不能为空");
                return;
            }
            string content = FileHelper.getFileContent(tempPath);
            // Everything taken after "versionName:" is replaced by one quoted value, with line
            // breaks removed from the entered text.
            string versionNameText = StringHelper.getValue(content, "versionName:", "");
            content = content.Replace("versionName:" + versionNameText, "versionName: '" + this.TextBoxVersionName.Text.Replace("\r", "").Replace("\n", "").Trim() + "'");
            FileHelper.WriteFile(tempPath, content);
            ApkHelper.Notification.Show("应用程序版本名称设置成功");
            Common.isDirty = true;
        }

        private void btnSaveVersionCode_Click(object sender, RoutedEventArgs e)
        {
            if (!FormValidator.Validate())
                return;

            string tempPath = SelectApkPanel.apkSourcePath + "apktool.yml";
            if (!FileHelper.ExistFile(tempPath))
            {
                return;
            }
            // The code must be non-empty and numeric after trimming, so "12" is accepted and "1.2"
            // or "" are refused.
            if (string.IsNullOrEmpty(this.TextBoxVersionCode.Text.Trim()) || !StringHelper.isNumeric(this.TextBoxVersionCode.Text.Trim()))
            {
                ApkHelper.Notification.Show("应用程序版本号不能为空，并且只能为数字");
                return;
            }
            string content = FileHelper.getFileContent(tempPath);
            string versionCodeText = StringHelper.getValue(content, "versionCode: '", "'");
            // Only the exact quoted versionCode entry is replaced.
            content = content.Replace("versionCode: '" + versionCodeText + "'", "versionCode: '" + this.TextBoxVersionCode.Text + "'");
            FileHelper.WriteFile(tempPath, content);
            ApkHelper.Notification.Show("应用程序版本号设置成功");
            Common.isDirty = true;
        }

        /// <summary>
        /// 获取应用程序报名
        /// </summary>
        private void btnGetPackageName_Click(object sender, RoutedEventArgs e)
        {
            ChangePackageName(true);
        }

        private void btnGetOrgPackageName_Click(object sender, RoutedEventArgs e)
        {
            string tempPath = SelectApkPanel.apkSourcePath + "Config.ini";
            // OrgPackageName is read from Config.ini in the APK folder; when it is missing, the
            // text already in the box is used, and ChangePackageName then rejects it if it equals
            // the loaded name.
            string oldPackageName = IniFile.GetIniString(tempPath, "OrgPackageName", this.TextBoxPackageName.Text);
            this.TextBoxPackageName.Text = oldPackageName;
            ChangePackageName(false);
        }

        /// <summary>
        /// 制作多开应用
        /// </summary>
        private void ButtonMulti_Click(object sender, RoutedEventArgs e)
        {
            if (!FormValidator.Validate())
                return;

            if (MessageBox.Show("您确定要制作多开应用安装包吗？", "操作提示", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            // Ticking multi-open makes ChangePackageName pass true for the directory flag to
            // Common.ChangePackageName.
            this.RadioMultiOpen.IsChecked = true;
            string tempDicPath = SelectApkPanel.apkSourcePath;

            DirectoryInfo apkTempDirectory = FileHelper.GetDirectoryInfo(tempDicPath);
            string xmlPath = SelectApkPanel.apkSourcePath + "AndroidManifest.xml";
            XmlDocument docxml = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // manifest.
            docxml.XmlResolver = null;
            docxml.Load(xmlPath);

            XmlElement node = docxml.DocumentElement;
            if (node == null)
            {
                return;
            }

            // Only application-level providers are collected, and only non-empty authority values.
            XmlNodeList nodeListA = node.SelectNodes("/manifest/application/provider");
            ArrayList arrayList = new ArrayList();

            if (nodeListA != null && nodeListA.Count > 0)
            {
                foreach (XmlNode node1 in nodeListA)
                {
                    if (node1.Attributes.GetNamedItem("android:authorities") != null)
                    {
                        string authorities = node1.Attributes.GetNamedItem("android:authorities").InnerXml;
                        if (StringHelper.notEmpty(authorities, ""))
                        {
                            arrayList.Add(authorities);
                        }
                    }
                }
            }

            // Two apps cannot register the same provider authority, so a copy installed beside the
            // original must rename every authority before the package rename. ChangePackageName runs
            // this only once the new name passes its checks and is confirmed, so an aborted rename
            // leaves the files as they were.
            void RenameProviders()
            {
                if (arrayList.Count > 0)
                {
                    // Every file under the APK folder is listed, but only .smali and .xml files
                    // are scanned below.
                    FileInfo[] fileInfos = apkTempDirectory.GetFiles("*.*", SearchOption.AllDirectories);
                    if (fileInfos.Length != 0)
                    {
                        // One two-character suffix is shared by all authorities in this run, so
                        // "com.a.files" becomes, for example, "com.a.filesQx" everywhere it
                        // appears.
                        string suffix = RandomHelper.getRandomString(2);
                        foreach (FileInfo fileInfo in fileInfos)
                        {
                            if (fileInfo.Extension == ".smali" || fileInfo.Extension == ".xml")
                            {
                                string temp = FileHelper.getFileContent(fileInfo.FullName);

                                bool needReplace = false;
                                foreach (string oldName in arrayList)
                                {
                                    // Matching includes the surrounding quotes, so only whole
                                    // quoted values change: "com.a.p" is renamed but
                                    // "com.a.p.extra" is left alone.
                                    string find = "\"" + oldName + "\"";
                                    string replace = "\"" + oldName + suffix + "\"";
                                    if (temp.Contains(find))
                                    {
                                        temp = temp.Replace(find, replace);
                                        needReplace = true;
                                    }
                                }

                                // Only files in which something was replaced are written back.
                                if (needReplace)
                                {
                                    FileHelper.WriteFile(fileInfo.FullName, temp);
                                }
                            }
                        }
                    }
                }
            }

            // Runs the rename as multi-app, which asks for confirmation and calls RenameProviders
            // just before the package rename starts.
            ChangePackageName(false, true, RenameProviders);
        }
    }
}
