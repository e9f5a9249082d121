/*
 * Merges chosen parts of another decoded Android project (assets, lib, res, smali and
 * AndroidManifest.xml) into the APK source tree at SelectApkPanel.apkSourcePath. The click handler
 * copies the checkbox choices and folder into fields, then runs ThreadPackageProc on a background
 * thread, which sends each progress line back to the UI thread through the SynchronizationContext
 * captured in UserControl_Initialized, so that event must have run before a merge starts. Resource
 * ids reassigned while merging res values files are recorded in a table and then written into the
 * copied smali text, so res is processed before smali. CheckLogs shows each line and treats the
 * text "end" as the finish signal.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Threading;
using System.IO;
using System;
using System.Xml;
using System.Collections;
using System.Security.AccessControl;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Web.Script.Serialization;
using System.Web;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Rendering;
using System.Windows.Controls.Primitives;
using System.Dynamic;
using System.ComponentModel;

namespace ApkHelper.Control
{
    /// <summary>
    /// MergeProject.xaml 的交互逻辑
    /// </summary>
    public partial class MergeProject : UserControl
    {
        /// <summary>
        /// UI-thread context; the worker uses Send to log and wait, and Post to re-enable the
        /// button, because WPF controls may only be touched on the UI thread.
        /// </summary>
        SynchronizationContext context;
        /// <summary>
        /// Static, so shared by every instance: the first-visible branch runs once per process,
        /// while the common log is shown on every visible change.
        /// </summary>
        public static bool hasLoad = false;

        /// <summary>
        /// Options are copied from the controls at click time so the worker thread reads plain
        /// fields instead of WPF controls.
        /// </summary>
        bool isMergeAssets = false;
        bool isMergeLib = false;
        bool isMergeRes = false;
        bool isMergeSmali = false;
        bool MergeManifest = false;
        /// <summary>
        /// When true an existing destination file is replaced, when false it is kept; files missing
        /// from the destination are always copied, and existing res values XML files are merged
        /// element by element whatever this flag says.
        /// </summary>
        bool isCoverFile = false;


        /// <summary>
        /// Root of the project being merged in; after validation it always ends with a backslash,
        /// which the prefix removal in ThreadPackageProc relies on.
        /// </summary>
        private string targetPath = "";
        public MergeProject()
        {
            InitializeComponent();
        }
         

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when this control itself becomes visible, NewValue being the boxed bool
            // true.
            if (sender == this && e.NewValue.ToString().ToLower() == "true")
            {
                MainWindow.mainWindow.ShowCommonLog();
                if (hasLoad)
                    return;
                hasLoad = true;
              
            }
        }
        private void btnSetTemplateDir_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = "";
            // The dialog opens at the parent folder of the decoded APK directory.
            dlg.SelectedPath = new DirectoryInfo(SelectApkPanel.apkSourcePath).Parent.ToString(); //初始化路径
         
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                targetPath = dlg.SelectedPath;
                projectDirTextBox.Text = targetPath;
            }
        }

        private void btnMergeApp_Click(object sender, RoutedEventArgs e)
        {
            // The text box is read again so that a path typed by hand is used, not only one picked
            // in the dialog.
            targetPath = projectDirTextBox.Text;

            isMergeAssets = assetsCheckBox.IsChecked.Value;
            isMergeLib = libCheckBox.IsChecked.Value; 
            isMergeRes = resCheckBox.IsChecked.Value;
            isMergeSmali = smaliCheckBox.IsChecked.Value;
            MergeManifest = manifestCheckBox.IsChecked.Value;
            isCoverFile = overwriteRadio.IsChecked.Value;
           
            // An empty or missing folder stops here with a warning, before any file is touched or
            // the worker starts.
            if (targetPath == "" || !Directory.Exists(targetPath))
            {
                MessageBoxHelper.Warning("请先设置需要导入的项目根目录");
                return;
            } 

            // With the trailing separator, FullName.Replace(targetPath, "") yields a path relative
            // to the project root, e.g. for D:\proj\ the file D:\proj\assets\a.png becomes
            // assets\a.png.
            if (!targetPath.EndsWith("\\"))
            {
                targetPath = targetPath + "\\";
            }
            MainWindow.mainWindow.ShowCommonLog();
            // The button stays disabled until the worker finishes, so a second merge cannot start
            // over the same fields.
            Button button = (Button)sender;
            button.IsEnabled = false;
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    ThreadPackageProc();
                }
                catch (Exception ex)
                {
                    // Any exception ends the merge at that point and is logged as a failure line;
                    // files already copied or saved stay as they are.
                    context.Send(CheckLogs, "项目整合失败：" + ex.Message);
                }
                // Post is enough here since the worker need not wait; this runs after both success
                // and failure, so the button always comes back.
                context.Post(o => button.IsEnabled = true, null);
            }));
            // A background thread does not keep the process alive if the window closes during a
            // merge.
            thread.IsBackground = true;
            thread.Start(); 
        }

        public void ThreadPackageProc()
        { 
            // Each step runs only if its option is set; Send blocks until the UI thread has shown
            // the line, so the log order equals the step order.
            context.Send(CheckLogs, "开始项目整合工作...");
            if (isMergeAssets) {
                // targetPath already ends in a backslash, so this path has a doubled separator,
                // which Windows path handling accepts.
                if (new DirectoryInfo(targetPath + "\\assets\\").Exists)
                {
                    context.Send(CheckLogs, "正在整合Assets目录.");
                    var dir = new DirectoryInfo(targetPath + "\\assets\\");
                    var files = dir.GetFiles("*.*", SearchOption.AllDirectories);
                    for (int i = 0; i < files.Length; i++)
                    {
                        var curr = files[i];

                        // The destination is the same relative path under the APK source folder;
                        // paths are joined by plain concatenation, so apkSourcePath is expected to
                        // end with a separator.
                        string processFilePath = SelectApkPanel.apkSourcePath + curr.FullName.Replace(targetPath, "");
                        // Parent folders are created first because File.Copy does not create
                        // directories.
                        if (!new FileInfo(processFilePath).Directory.Exists)
                        {
                            new FileInfo(processFilePath).Directory.Create();
                        }
                        // Existing files are overwritten only in cover mode; new files are always
                        // copied.
                        if (File.Exists(processFilePath))
                        {
                            if (isCoverFile)
                            {
                                File.Copy(curr.FullName, processFilePath, true); 
                            }
                        }
                        else
                        {
                            File.Copy(curr.FullName, processFilePath);
                        }
                    }

                    context.Send(CheckLogs, "Assets目录整合完毕.");
                }
            }

            // Lib follows the same rules as assets: missing files are copied, existing ones
            // replaced only in cover mode.
            if (isMergeLib)
            {
                if (new DirectoryInfo(targetPath + "\\lib\\").Exists)
                {
                    context.Send(CheckLogs, "正在整合Lib目录.");
                    var dir = new DirectoryInfo(targetPath + "\\lib\\");
                    var files = dir.GetFiles("*.*", SearchOption.AllDirectories);
                    for (int i = 0; i < files.Length; i++)
                    {
                        var curr = files[i];

                        string processFilePath = SelectApkPanel.apkSourcePath + curr.FullName.Replace(targetPath, "");
                        if (!new FileInfo(processFilePath).Directory.Exists)
                        {
                            new FileInfo(processFilePath).Directory.Create();
                        }
                        if (File.Exists(processFilePath))
                        {
                            if (isCoverFile)
                            {
                                File.Copy(curr.FullName, processFilePath, true);
                            }
                        }
                        else
                        {
                            File.Copy(curr.FullName, processFilePath);
                        }
                    }
                    context.Send(CheckLogs, "Lib目录整合完毕.");
                }
            }

            // Maps an id value from the merged project's values XML to the id newly given in the
            // target; it is filled only during the res step and read in the smali step, so it
            // stays empty when res is not merged.
            Hashtable hashSmaliIds = new Hashtable();
            if (isMergeRes)
            {
                if (new DirectoryInfo(targetPath + "\\res\\").Exists)
                {
                    context.Send(CheckLogs, "正在整合Res目录.");
                    var dir = new DirectoryInfo(targetPath + "\\res\\");

                    var files = dir.GetFiles("*.*", SearchOption.AllDirectories);
                    for (int i = 0; i < files.Length; i++)
                    {
                        var curr = files[i];

                        string processFilePath = SelectApkPanel.apkSourcePath + curr.FullName.Replace(targetPath, "");
                        if (!new FileInfo(processFilePath).Directory.Exists)
                        {
                            new FileInfo(processFilePath).Directory.Create();
                        }
                        if (File.Exists(processFilePath))
                        {
                            // An existing XML file under a values folder is merged element by
                            // element; any other existing file follows the cover rule.
                            if (curr.Extension == ".xml")
                            {
                                //判断是否与资源目录下文件重复
                                if (curr.DirectoryName.Contains("\\values"))
                                {
                                    //获取待合并文件名
                                    var xmlDoc = new XmlDocument();
                                    // With no resolver, external DTDs and entities referenced by
                                    // the loaded files are not fetched.
                                    xmlDoc.XmlResolver = null;
                                    xmlDoc.Load(curr.FullName);
                                    var elementMerge = xmlDoc.DocumentElement;
                                    if (elementMerge == null)
                                    {
                                        return;
                                    }

                                    // Only the direct children of the root resources element are
                                    // merged.
                                    XmlNodeList nodeListMerge = elementMerge.SelectSingleNode("/resources").ChildNodes;

                                    var xmlDocTarget = new XmlDocument();
                                    xmlDocTarget.XmlResolver = null;
                                    xmlDocTarget.Load(processFilePath);
                                    var elementTarget = xmlDocTarget.DocumentElement;
                                    if (elementTarget == null)
                                    {
                                        return;
                                    }

                                    //获取生成目标下的所有资源文件名
                                    if (nodeListMerge != null && nodeListMerge.Count > 0)
                                    {
                                        var enumerator = nodeListMerge.GetEnumerator();
                                        while (enumerator.MoveNext())
                                        {
                                            var mergeNode = (XmlNode)enumerator.Current;
                                            if (mergeNode.NodeType != XmlNodeType.Element)
                                            {
                                                continue;
                                            }
                                            // Every merged element is expected to carry a name
                                            // attribute; id and type are optional and become empty
                                            // strings when absent.
                                            var name = mergeNode.Attributes["name"].Value;
                                            var id = mergeNode.Attributes["id"] == null ? "" : mergeNode.Attributes["id"].Value;
                                            var type = mergeNode.Attributes["type"] == null ? "" : "type=\"" + mergeNode.Attributes["type"].Value + "\" ";
                                            // Presence is tested on the target's serialized text:
                                            // with a type the probe is type="T" name="N",
                                            // otherwise name="N", so an element counts as present
                                            // whenever that text appears anywhere in the file.
                                            if (!xmlDocTarget.OuterXml.Contains(type + "name=\"" + name + "\""))
                                            {
                                                //不存在
                                                XmlNode newNode = xmlDocTarget.ImportNode(mergeNode, true);
                                                // Only elements carrying both type and id, as in
                                                // public.xml, get a new id; all others are appended
                                                // unchanged.
                                                if (type != "" && id != "")
                                                {
                                                    //根据类型获取
                                                    int minId = 0x1; 
                                                    // The scan leaves maxType as the highest target id
                                                    // with its low 16 bits masked off, never below
                                                    // 0x7f000000, and minId as the highest id of the
                                                    // same type; every target element is expected to
                                                    // carry type, name and id attributes.
                                                    int maxType = 0x7f000000;
                                                    var enumerator1 = elementTarget.SelectSingleNode("/resources").ChildNodes.GetEnumerator();
                                                    while (enumerator1.MoveNext())
                                                    {
                                                        var current = (XmlNode)enumerator1.Current;
                                                        if (current.NodeType != XmlNodeType.Element)
                                                        {
                                                            continue;
                                                        }
                                                        var typeNode = current.Attributes["type"].Value;
                                                        var nameNode = current.Attributes["name"].Value;
                                                        // Ids are parsed as hexadecimal; the mask 0x7fff0000
                                                        // keeps the package and type bytes and drops the
                                                        // entry part.
                                                        maxType = Math.Max(maxType, Convert.ToInt32(current.Attributes["id"].Value, 16) & 0x7fff0000);
                                                        if (typeNode == mergeNode.Attributes["type"].Value)
                                                        {
                                                            var tmpValue = Convert.ToInt32(current.Attributes["id"].Value, 16);
                                                            if (tmpValue > minId) {
                                                                minId = tmpValue;
                                                            }
                                                        }

                                                    }

                                                    // 目标中还没有该类型时，取下一个空闲的类型字节，条目从0000开始
                                                    var minNumber = "0x" + string.Format("{0:X}", minId > 0x1 ? minId + 1 : maxType + 0x10000).ToUpper();
                                                    // Example: if target strings reach 0x7f020003, a new
                                                    // string gets 0x7F020004; for a type the target
                                                    // lacks, with highest id 0x7f020003, maxType is
                                                    // 0x7f020000 and the new id is 0x7F030000. The
                                                    // digits are upper case after a lower-case 0x.
                                                    newNode.Attributes["id"].Value = minNumber;
                                                    // Only the first mapping for an old id is kept; a
                                                    // later element with the same old id does not change
                                                    // it.
                                                    if (!hashSmaliIds.ContainsKey(id))
                                                    {
                                                        //记录id 
                                                        hashSmaliIds.Add(id, minNumber);
                                                    }

                                                }

                                                // The imported copy carries the new id, while the
                                                // merged project's own file stays unchanged.
                                                xmlDocTarget.SelectSingleNode("/resources").AppendChild(newNode);
                                            }
                                        }
                                    }

                                    // Saved even when nothing was added, so the target file is
                                    // always rewritten through XmlDocument.
                                    xmlDocTarget.Save(processFilePath); 
                                }
                                else if (isCoverFile)
                                {
                                    File.Copy(curr.FullName, processFilePath, true);
                                }
                            }else if (isCoverFile)
                            {
                                File.Copy(curr.FullName, processFilePath, true);
                            }
                        }
                        else
                        {
                            //处理不存在的情况
                            File.Copy(curr.FullName, processFilePath);
                        }
                    }

                    context.Send(CheckLogs, "Res目录整合完毕.");
                }
            }

          
            if (isMergeSmali)
            {
                context.Send(CheckLogs, "正在整合Smali目录.");
                // Smali files are gathered from the whole merged project tree, not only from its
                // smali folders.
                var files = new DirectoryInfo(targetPath).GetFiles("*.smali", SearchOption.AllDirectories);
                //先获取目标smali目录数量
                int i = Common.GetDirCount(Common.GetStr(SelectApkPanel.apkSourcePath));
                // i is the value Common.GetDirCount returns for the APK source path and offsets
                // the folder index for new classes.
                foreach (var curr in files)
                {
                    //判断是否存在  smali  ==>  smali_classesN  判断
                    bool isExists = false;
                    // A class counts as present if its relative path exists under smali or any of
                    // smali_classes2 through smali_classes20; j == 1 stands for the plain smali
                    // folder.
                    for (int j = 1; j <= 20; j++)
                    {
                        if (File.Exists(SelectApkPanel.apkSourcePath + "smali" + (j == 1 ? "" : "_classes" + j) + "\\" + Common.GetSmaliPathStr(curr.FullName)))
                        {
                            isExists = true;
                            break;
                        }
                    }

                    // Present classes are skipped, so an existing class is never replaced by the
                    // merged version, whatever the cover mode.
                    if (!isExists)
                    {
                        //计算smali 所属目录  存在 则不修改目录 不存在则修改 目录 会重新计算目标 smali 的数量
                        var idxCount = Common.GetDirCount(curr.FullName);
                        // New files go to smali_classes(N + i), N being GetDirCount of the source
                        // file path; e.g. N = 1 and i = 2 give smali_classes3.
                        string targeFile = SelectApkPanel.apkSourcePath + "smali_classes"  + (idxCount + i)   + "\\" + Common.GetSmaliPathStr(curr.FullName);
                        if (!new FileInfo(targeFile).Directory.Exists)
                        {
                            new FileInfo(targeFile).Directory.Create();

                        }

                        //打开文件 使用Foreach 替换文件内容 
                        var fileContent = File.ReadAllText(curr.FullName);
                        // Each recorded old id is replaced by its new id as plain text over the
                        // whole file, in the hashtable's enumeration order.
                        foreach (var id in hashSmaliIds.Keys)
                        {
                            fileContent = fileContent.Replace((string)id, Convert.ToString(hashSmaliIds[id]));
                        }

                        //保存文件
                        File.WriteAllText(targeFile, fileContent);
                    }
                    
                }
                context.Send(CheckLogs, "Smali目录整合完毕.");
            }

            // Five kinds of element are merged: uses-permission, plus application meta-data,
            // provider, activity and service; each is imported only when its android:name value
            // does not already appear as android:name="..." anywhere in the target text.
            if (MergeManifest)
            {
                context.Send(CheckLogs, "正在整合AndroidManifest.xml文件.");
                var mergeXmlFile = targetPath + "AndroidManifest.xml";
                var targetXmlFile = SelectApkPanel.apkSourcePath + "AndroidManifest.xml";
                // Nothing is merged when the APK has no manifest; the merged project's manifest is
                // then loaded without its own existence check.
                if (File.Exists(targetXmlFile))
                {

                    //处理manifest节点 
                    var xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(mergeXmlFile);
                    var elementMerge = xmlDoc.DocumentElement;
                    if (elementMerge == null)
                    {
                        return;
                    }

                    var xmlDocTarget = new XmlDocument();
                    xmlDocTarget.XmlResolver = null;
                    xmlDocTarget.Load(targetXmlFile);
                    var elementTarget = xmlDocTarget.DocumentElement;
                    if (elementTarget == null)
                    {
                        return;
                    }
                    //处理节点 uses-permission
                    {
                        // Permissions are appended under the root manifest element; the other four
                        // kinds go under application.
                        XmlNodeList nodeListMerge = elementMerge.SelectNodes("/manifest/uses-permission");
                        if (nodeListMerge != null && nodeListMerge.Count > 0)
                        {
                            var enumerator = nodeListMerge.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                var mergeNode = (XmlNode)enumerator.Current;
                                // The attribute is looked up by its qualified name, so the merged
                                // file is expected to use the android prefix.
                                var name = mergeNode.Attributes["android:name"].Value; 
                                if (!xmlDocTarget.OuterXml.Contains($"android:name=\"{name}\""))
                                {
                                    //不存在
                                    XmlNode newNode = xmlDocTarget.ImportNode(mergeNode, true);
                                    xmlDocTarget.SelectSingleNode("/manifest").AppendChild(newNode);
                                
                                }
                            }
                        }
                    }

                    {
                        XmlNodeList nodeListMerge = elementMerge.SelectNodes("/manifest/application/meta-data");
                        if (nodeListMerge != null && nodeListMerge.Count > 0)
                        {
                            var enumerator = nodeListMerge.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                var mergeNode = (XmlNode)enumerator.Current;
                                var name = mergeNode.Attributes["android:name"].Value;
                                if (!xmlDocTarget.OuterXml.Contains($"android:name=\"{name}\""))
                                {
                                    //不存在
                                    XmlNode newNode = xmlDocTarget.ImportNode(mergeNode, true);
                                    xmlDocTarget.SelectSingleNode("/manifest/application").AppendChild(newNode);

                                }
                            }
                        }
                    }

                    //处理节点 application/provider
                    {
                        XmlNodeList nodeListMerge = elementMerge.SelectNodes("/manifest/application/provider");
                        if (nodeListMerge != null && nodeListMerge.Count > 0)
                        {
                            var enumerator = nodeListMerge.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                var mergeNode = (XmlNode)enumerator.Current;
                                var name = mergeNode.Attributes["android:name"].Value;
                                if (!xmlDocTarget.OuterXml.Contains($"android:name=\"{name}\""))
                                {
                                    //不存在
                                    XmlNode newNode = xmlDocTarget.ImportNode(mergeNode, true);
                                    xmlDocTarget.SelectSingleNode("/manifest/application").AppendChild(newNode);

                                }
                            }
                        }
                    }

                    //处理节点 application/activity
                    {
                        XmlNodeList nodeListMerge = elementMerge.SelectNodes("/manifest/application/activity");
                        if (nodeListMerge != null && nodeListMerge.Count > 0)
                        {
                            var enumerator = nodeListMerge.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                var mergeNode = (XmlNode)enumerator.Current;
                                var name = mergeNode.Attributes["android:name"].Value;
                                if (!xmlDocTarget.OuterXml.Contains($"android:name=\"{name}\""))
                                {
                                    //不存在
                                    XmlNode newNode = xmlDocTarget.ImportNode(mergeNode, true);
                                    xmlDocTarget.SelectSingleNode("/manifest/application").AppendChild(newNode);

                                }
                            }
                        }
                    }

                    // application/service
                    {
                        XmlNodeList nodeListMerge = elementMerge.SelectNodes("/manifest/application/service");
                        if (nodeListMerge != null && nodeListMerge.Count > 0)
                        {
                            var enumerator = nodeListMerge.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                var mergeNode = (XmlNode)enumerator.Current;
                                var name = mergeNode.Attributes["android:name"].Value;
                                if (!xmlDocTarget.OuterXml.Contains($"android:name=\"{name}\""))
                                {
                                    //不存在
                                    XmlNode newNode = xmlDocTarget.ImportNode(mergeNode, true);
                                    xmlDocTarget.SelectSingleNode("/manifest/application").AppendChild(newNode);

                                }
                            }
                        }
                    }

                    //保存 manifest
                    xmlDocTarget.Save(targetXmlFile);

                }
            }
            context.Send(CheckLogs, "AndroidManifest.xml文件整合完毕.");
            // The "end" text makes CheckLogs run its finishing branch on the UI thread.
            context.Send(CheckLogs, "end");

        }

        /// <summary>
        /// Runs on the UI thread through context.Send; a message of exactly "end" finishes the
        /// merge, any other text is written to logPanel.
        /// </summary>
        private void CheckLogs(object str)
        {
            string logText = Convert.ToString(str);
            if (logText == "end")
            {
                MainWindow.mainWindow.ShowGuide();
                //清空日志
                Common.SetLabelContent(logPanel, "");
                if (MessageBoxHelper.Confirm("已经整合完毕，请打包后再进行代码插桩等等操作，您想现在就去打包吗？"))
                {
                    // Answering yes switches to the main panel; otherwise the guide view shown
                    // above stays.
                    MainWindow.mainWindow.ShowMainPanel();
                }
            }
            else
            {
                Common.SetLabelContent(logPanel, logText);
            }
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // Initialized runs on the UI thread, so the context captured here is the one the
            // worker must use; btnMergeApp_Click needs it set before it starts the thread.
            context = SynchronizationContext.Current;
        }
    }
}
