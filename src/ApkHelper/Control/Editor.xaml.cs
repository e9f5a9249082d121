using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using ApkHelper.Library;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Rendering;

namespace ApkHelper.Control
{
    /// <summary>
    /// Editor.xaml 的交互逻辑
    /// </summary>
    public partial class Editor : System.Windows.Controls.UserControl
    {
        #region Fileds

        public delegate void BtnClickHandle(object sender, EventArgs e);

        private BtnClickHandle SelectedItemChangedHandler;

        public string filePath = "";

        string selectwords = ""; //需要定位的关键字符

        int selectlines = 0; //需要定位的行数

        int currentID = 0; //布局中当前的CurrentID

        bool isLayoutMode = false; //是否联动布局预览

        ReferenceInfo charinfo = new ReferenceInfo()
        {
            DisplayText = "",
            Target = "",
            Kind = 0,
            TypeLabel = "未探测到有意义的关键字"
        };

        bool isNoCloseProject = false; //不可关闭项目

        bool isPopSearchDialog = false; //提示查找

        bool isNoToolsBar = false; //不显示工具栏

        bool isSimpleMode = false; //是否启用简单模式编辑器（纯编辑功能，没有属性视图和侧边栏）

        /// <summary>
        /// 光标所在行的历史记录
        /// </summary>
        private ArrayList selectionChangedArray = new ArrayList();

        int oldSelectionPosition = 0;

        System.Threading.SynchronizationContext _syncContext;

        bool _isTextChanged = false; //文本变化后需要刷新标签标题

        FindReplaceMgr _findReplaceMgr = new FindReplaceMgr(); //查找替换窗体

        bool isLoadedOnce = false; //是会否只需要加载一次

        /// <summary>
        /// 当最开始是因为跳转关键词而打开时需要定位，通过此参数保存是否是第一次操作
        /// </summary>
        bool isFirstJumpFlag = false;

        bool isMethodSelectionByUser = true; //方法列表的选择是否由用户触发

        bool _isCaretTracking = false; //是否响应光标位置变化

        bool isFisrtSeleChangedFlag = false;

        string selfClassName = ""; //当前文件的类名

        /// <summary>
        /// 保存关联的插值表信息插件
        /// </summary>
        private PluginInfo InsertValuesPluginInfo;

        private DispatcherTimer timer1;

        private XmlDocument xmlDoc;

        private XmlNodeList curStrings;

        private XmlNode curNode;

        private int curPageNumber;

        #endregion Fileds

        #region Constructor

        public Editor()
        {
            InitializeComponent();//控件初始化

            double width = SystemParameters.WorkArea.Width;
            double height = SystemParameters.WorkArea.Height;

            //对于比较小的屏幕将属性视图收缩（APK分析时应用，可以更大化显示内容）
            if (width <= 1440 || height <= 810)
            {
                ToolsExpander.IsExpanded = false;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filePath">当前编辑的文件路径</param>
        public Editor(string filePath, string selectedWord)
        {
            InitializeComponent();

            this.filePath = filePath;

            FindRef(filePath, selectedWord, -1); //开始编辑文件
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="selectedWord"></param>
        /// <param name="isLanguageEdior"></param>
        /// <param name="IsNoCloseProject"></param>
        public Editor(string filePath, string selectedWord, bool isLanguageEdior, bool IsNoCloseProject,
            bool isNeedOpenSearchDialog, int lines = -1)
        {
            InitializeComponent();

            this.filePath = filePath;

            this.isLanguageEdior = isLanguageEdior;

            this.IsNoCloseProject = IsNoCloseProject;

            IsPopSearchDialog = isNeedOpenSearchDialog;

            selectlines = lines;

            if (filePath.EndsWith("strings.xml"))
            {
                TranslateButton.Visibility = Visibility.Visible;
                TranslateSeparator.Visibility = Visibility.Visible;
            }

            FindRef(filePath, selectedWord, isNeedOpenSearchDialog, lines);

            if (!Path.GetFullPath(filePath).EndsWith(".smali") || this.isLanguageEdior)
            {
                SmaliTab.Visibility = Visibility.Collapsed;
                JavaTab.Visibility = Visibility.Collapsed;
                ContentDock.Visibility = Visibility.Collapsed;
            }
        }

        #endregion Constructor

        #region properties

        public event BtnClickHandle SelectedItemChanged
        {
            add
            {
                BtnClickHandle btnClickHandle = SelectedItemChangedHandler;
                BtnClickHandle comparand;
                do
                {
                    comparand = btnClickHandle;
                    BtnClickHandle value2 = comparand + value;
                    btnClickHandle = Interlocked.CompareExchange(ref SelectedItemChangedHandler, value2, comparand);
                } while (btnClickHandle != comparand);
            }
            remove
            {
                BtnClickHandle btnClickHandle = SelectedItemChangedHandler;
                BtnClickHandle comparand;
                do
                {
                    comparand = btnClickHandle;
                    BtnClickHandle value2 = comparand - value;
                    btnClickHandle = Interlocked.CompareExchange(ref SelectedItemChangedHandler, value2, comparand);
                } while (btnClickHandle != comparand);
            }
        }

        /// <summary>
        /// 关闭项目按钮是否可用
        /// </summary>
        public bool IsNoCloseProject
        {
            get { return isNoCloseProject; }
            set { isNoCloseProject = value; }
        }

        /// <summary>
        /// 是否需要提示搜索对话框
        /// </summary>
        public bool IsPopSearchDialog
        {
            get { return isPopSearchDialog; }
            set { isPopSearchDialog = value; }
        }

        /// <summary>
        /// 是否需要工具栏
        /// </summary>
        public bool IsNoToolsBar
        {
            get { return isNoToolsBar; }
            set { isNoToolsBar = value; }
        }

        /// <summary>
        /// 是否是简单模式，简单模式将极简显示所有控件
        /// </summary>
        public bool IsSimpleMode
        {
            get { return isSimpleMode; }
            set { isSimpleMode = value; }
        }

        #endregion properties

        #region Methord

        public TextEditor getEditor()
        {
            return CodeEditor;
        }

        /// <summary>
        /// 设置为简单模式
        /// </summary>
        public void setSimpleMode()
        {
            SmaliTab.Visibility = Visibility.Collapsed;
            JavaTab.Visibility = Visibility.Collapsed;
            ContentDock.Visibility = Visibility.Collapsed;
            MainPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// isLanguageEdior 是否为语言编辑模式
        /// </summary>
        private bool _isLanguageEdior = false;

        public bool isLanguageEdior
        {
            get { return _isLanguageEdior; }
            set { _isLanguageEdior = value; }
        }

        /// <summary>
        /// 开始编辑文件
        /// </summary>
        /// <param name="_filePath"></param>
        /// <param name="selectedWord"></param>
        public void beginEdit(string _filePath, string selectedWord, int lines = -1)
        {
            FindRef(_filePath, selectedWord, false, lines);
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        private void SaveFile()
        {
            Common.isDirty = true; //保存修改后项目需要重新打包

            string eidtFile = "";
            if (CodeEditor.DataContext == null)
            {
                CodeEditor.DataContext = "";
            }

            if (Convert.ToString(CodeEditor.DataContext) == "")
            {
                eidtFile = this.filePath;
            }
            else
            {
                eidtFile = Convert.ToString(CodeEditor.DataContext);
            }

            string content = CodeEditor.Text;

            if (eidtFile.EndsWith(".smali") || eidtFile.Contains(".js"))
            {
                content = Common.ToClassDisplay(content);
            }

            //保存layout文件
            if (eidtFile.EndsWith(".xml") && eidtFile.Contains("layout") && content.Contains("CurrentID"))
            {
                content = SetCurrentIDPosition(content);
            }

            FileHelper.WriteFile(eidtFile, content);

            CodeEditor.IsModified = false;

            //记录编辑文件记录到历史文件
            if (eidtFile.Contains(SelectApkPanel.apkSourcePath))
            {
                try
                {
                    SqliteHelper dbaccess = new SqliteHelper(SelectApkPanel.apkSourcePath);
                    var pFilePath = new SQLiteParameter("@FilePath", DbType.String);
                    pFilePath.Value = eidtFile;

                    if (dbaccess.query("select FilePath from Files where FilePath=@FilePath and FileType='edit'", pFilePath) != null)
                    {
                        dbaccess.ExecuteSql("update Files set AddTime=time() where FilePath=@FilePath and FileType='edit'",
                            pFilePath);
                    }
                    else
                    {
                        dbaccess.ExecuteSql("insert into Files(FilePath,FileType,AddTime) values(@FilePath,'edit',time())",
                            pFilePath);
                    }
                }
                catch
                {
                    //旨在提交修改时间，时间执行失败不影响主流程
                }
            }

            if (this.Parent != null && this.Parent is UCTabItemWithClose)
            {
                UCTabItemWithClose uctabitem = (UCTabItemWithClose)this.Parent;

                CastDiscission.ChangeTabItemTitle(uctabitem, false);
            }
        }

        /// <summary>
        /// 强制修复当前ID属性到第一个位置
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private string SetCurrentIDPosition(string p)
        {
            System.Xml.XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.LoadXml(p);
            SetCurrentID2first(xd.DocumentElement);

            StringWriter sw = new StringWriter();
            XmlTextWriter tw = new XmlTextWriter(sw);
            try
            {
                tw.Indentation = 4;
                tw.Formatting = System.Xml.Formatting.Indented;

                xd.Save(tw);
                tw.Flush();
            }
            finally
            {
                if (tw != null)
                {
                    ((IDisposable)tw).Dispose();
                }
            }
            return Convert.ToString(sw);
        }

        /// <summary>
        /// 循环调整当前元素的配置
        /// </summary>
        /// <param name="xmlNode"></param>
        private void SetCurrentID2first(XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes == null)
            {
                return;
            }
            if (xmlNode.Attributes["CurrentID"] != null)
            {
                xmlNode.Attributes.Prepend(xmlNode.Attributes["CurrentID"]);
            }
            if (xmlNode.Attributes["android:visibility"] != null && xmlNode.Attributes["android:visibility"].InnerText == "visible")
            {
                xmlNode.Attributes.Prepend(xmlNode.Attributes["android:visibility"]);
            }
            if (xmlNode.HasChildNodes)
            {
                foreach (XmlNode xnf in xmlNode.ChildNodes)
                {
                    SetCurrentID2first(xnf);
                }
            }
        }

        /// <summary>
        /// 检测是否需要提示保存
        /// </summary>
        /// <returns>true 已提示并处理 false为未修改</returns>
        public bool CheckNeedSave()
        {
            if (CodeEditor.IsModified)
            {
                if (System.Windows.MessageBox.Show("文件已经修改，您想要保存吗？", "提示",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    if (VerifyXml())
                    {
                        SaveFile();
                    }

                    if (this.SelectedItemChangedHandler != null)
                    {
                        this.SelectedItemChangedHandler(this, new EventArgs());
                    }
                }
                else
                {
                    if (this.SelectedItemChangedHandler != null)
                    {
                        this.SelectedItemChangedHandler(this, new EventArgs());
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 用户点击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CheckNeedSave())
            {
                return;
            }
            if (this.SelectedItemChangedHandler != null)
            {
                this.SelectedItemChangedHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// 响应文本改变对象
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textEditor_TextChanged(object sender, EventArgs e)
        {
            _isCaretTracking = true;//文本变化后响应光标位置变化
            _isTextChanged = true;//文本变化代表编辑过，需要更新标签标题
        }

        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (CodeEditor.IsModified)
            {
                if (VerifyXml())
                {
                    SaveFile();
                    System.Windows.MessageBox.Show("保存成功");
                    return;
                }
            }
            else
            {
                System.Windows.MessageBox.Show("您未作任何修改，无需保存");
            }
        }

        /// <summary>
        /// 保存前检查编辑的xml文件格式是否正确
        /// </summary>
        /// <returns></returns>
        private bool VerifyXml()
        {
            if (Path.GetFullPath(filePath).EndsWith(".xml"))
            {
                try
                {
                    XmlDocument verifyDoc = new XmlDocument();
                    verifyDoc.XmlResolver = null;
                    verifyDoc.LoadXml(CodeEditor.Text);
                }
                catch (Exception MsgException)
                {
                    System.Windows.MessageBox.Show("Xml格式异常，请修正后保存。原因：" + MsgException.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 查找按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            _findReplaceMgr.searchWord = "";
            if (CodeEditor.SelectedText != "")
            {
                _findReplaceMgr.searchWord = CodeEditor.SelectedText;
            }
            _findReplaceMgr.ShowFind();
        }

        /// <summary>
        /// 替换按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReplace_Click(object sender, RoutedEventArgs e)
        {
            _findReplaceMgr.searchWord = "";
            if (CodeEditor.SelectedText != "")
            {
                _findReplaceMgr.searchWord = CodeEditor.SelectedText;
            }
            _findReplaceMgr.ShowReplace();
        }

        /// <summary>
        /// 占位函数不需要删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 编辑器载入完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textEditor_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isLoadedOnce)
            {
                isLoadedOnce = true;

                if (selectlines != -1 && selectwords != "")
                {
                    findWord(selectwords, selectlines);
                }
            }
        }

        /// <summary>
        /// 在全文中定位关键词
        /// </summary>
        /// <param name="word"></param>
        public void findWord(string word)
        {
            selectwords = word;
            IsPopSearchDialog = true;
            _findString();
        }

        /// <summary>
        /// 在指定行附近定位关键词
        /// </summary>
        /// <param name="word"></param>
        /// <param name="lines"></param>
        public void findWord(string word, Int32 lines)
        {
            IsPopSearchDialog = false;
            selectlines = lines;
            selectwords = word;
            _findString();
        }

        /// <summary>
        /// 延时定位关键词或者代码
        /// </summary>
        private void _findString()
        {
            isFirstJumpFlag = true;
            DispatcherTimer _dispathtimer = new DispatcherTimer();
            _dispathtimer.Interval = new TimeSpan(150000);
            _dispathtimer.Tick += delegate
            {
                _dispathtimer.Stop();
                LocateSelectWord();
            };
            _dispathtimer.Start();
        }

        /// <summary>
        /// 定位关键词所在的位置
        /// </summary>
        private void LocateSelectWord()
        {
            if (selectwords != "")
            {
                _findReplaceMgr.searchWord = selectwords;
                if (IsPopSearchDialog)
                {
                    string text = CodeEditor.Text;
                    if (text.Contains(selectwords))
                    {
                        string[] lines = text.Split(new char[] { '\n' });
                        int offset = 0;
                        for (int i = 0; i < lines.Length; i++)
                        {
                            if (i > 0)
                            {
                                offset = offset + lines[i - 1].Length + 1;
                            }
                            if (lines[i].Contains(selectwords))
                            {
                                CodeEditor.CaretOffset = offset;
                                CodeEditor.ScrollToLine(i + 1);
                                CodeEditor.Focus();
                                CodeEditor.UpdateLayout();
                                selectlines = -1;
                                return;
                            }
                        }
                    }
                }
                else
                {
                    CodeEditor.ScrollToLine(selectlines);
                    CodeEditor.Focus();
                    CodeEditor.UpdateLayout();
                    string text = CodeEditor.Text;
                    if (text.Contains(selectwords))
                    {
                        string[] lines = text.Split(new char[] { '\n' });
                        int offset = 0;
                        for (int i = 0; i < lines.Length; i++)
                        {
                            if (i > 0)
                            {
                                offset = offset + lines[i - 1].Length + 1;
                            }
                            //只在指定行的附近定位
                            if (selectlines >= i - 2 && selectlines <= i + 2 && lines[i].Contains(selectwords))
                            {
                                CodeEditor.CaretOffset = offset;
                                selectlines = -1;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 延时暂停
        /// </summary>
        /// <param name="milliSecond"></param>
        public static void Delay(int milliSecond)
        {
            int start = Environment.TickCount;
            while (Math.Abs(Environment.TickCount - start) < milliSecond)//毫秒
            {
            }
        }

        /// <summary>
        /// 销毁查找替换对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            _findReplaceMgr.Close();
        }

        /// <summary>
        /// 选择类打开文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ClassComboBox.SelectedItem != null && this.ClassComboBox.SelectedItem is System.IO.FileInfo)
            {
                FileInfo fileInfo = (FileInfo)this.ClassComboBox.SelectedItem;

                if (new FileInfo(this.filePath).FullName == fileInfo.FullName)
                {
                    return;
                }
                if (this.DataContext is FileEditor)
                {
                    ((FileEditor)this.DataContext).openSelectedContent(fileInfo.FullName, "", -1);
                    return;
                }
                FindRef(fileInfo.FullName, "", -1);
            }
        }

        /// <summary>
        /// 方法定位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isMethodSelectionByUser)
            {
                isMethodSelectionByUser = true;
                return;
            }
            if (this.MethodComboBox.SelectedItem != null && this.MethodComboBox.SelectedItem is MethodNode)
            {
                MethodNode method = (MethodNode)this.MethodComboBox.SelectedItem;
                CodeEditor.ScrollToLine(method.LineNo);
                CodeEditor.Select(CodeEditor.Text.IndexOf(method.FullName), method.FullName.Length);
            }
        }

        /// <summary>
        /// 打开文件所在的目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenDir_Click(object sender, RoutedEventArgs e)
        {
            ProcessHelper.OpenDir(new FileInfo(filePath).Directory.FullName);
        }

        /// <summary>
        /// 在外部程序打开文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenOutSide_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileMethod.OpenFile(this.filePath);
        }

        /// <summary>
        /// 查看java代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenJavacode_Click(object sender, RoutedEventArgs e)
        {
            this.JavacodeContextMenu.IsOpen = false;
            CommonOpenFileMethod.OpenJavaCode(String.Concat(SelectApkPanel.apkSourcePath, @"source.apk"));
        }

        /// <summary>
        /// 查看java显示优化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnViewCode_Click(object sender, RoutedEventArgs e)
        {
            this.JavacodeContextMenu.IsOpen = false;
            ReversalJavaDecompile.Open(String.Concat(SelectApkPanel.apkSourcePath, @"source.apk"));
        }

        /// <summary>
        /// 仅仅打开当前类的Java代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenCurrentClassJavacode_Click(object sender, RoutedEventArgs e)
        {
            this.JavacodeContextMenu.IsOpen = false;

            if (!Common.IsCommentPrompt())
            {
                return;
            }

            CommonOpenFileMethod.OpenJavaCode(this.filePath);
        }

        /// <summary>
        /// 新建Android片段工程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreateASProject_Click(object sender, RoutedEventArgs e)
        {
            this.JavacodeContextMenu.IsOpen = false;

            PluginHelper.PackagePanelBtnClick(MainWindow.mainWindow, "JavaPanel");
        }

        /// <summary>
        /// 查看java菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenJavacodeMenu_Click(object sender, RoutedEventArgs e)
        {
            this.JavacodeContextMenu.IsOpen = true;
            this.JavacodeContextMenu.PlacementTarget = this.JavacodeMenuButton;
            this.JavacodeContextMenu.Placement = PlacementMode.Bottom;
        }

        /// <summary>
        /// 切换smali对应的java显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnJavaSmali_Click(object sender, RoutedEventArgs e)
        {
            JavaSmaliGrid.Visibility = (JavaSmaliGrid.Visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;

            if (JavaSmaliGrid.Visibility == Visibility.Visible)
            {
                ReLoadJavaCode();
            }
        }

        /// <summary>
        /// 获取当前Java源文件
        /// </summary>
        /// <returns></returns>
        private string getJavaFile()
        {
            string javaFile = "";
            string smaliCode = "";
            for (var i = 1; i <= 10; i++)
            {
                string tempJavaFile = Path.GetFullPath(filePath).Replace(@"\" + (i == 1 ? "smali" : "smali_classes" + i) + @"\", @"\javacode\sources\").Replace(".smali", ".class");
                if (Path.GetFullPath(filePath).Contains(i == 1 ? "smali" : "smali_classes" + i))
                {
                    smaliCode = tempJavaFile;
                }

                if (new FileInfo(tempJavaFile).Exists)
                {
                    javaFile = tempJavaFile;
                    break;
                }
                else
                {
                    if (SelectApkPanel.OrgPackageName != "" && SelectApkPanel.OrgPackageName != SelectApkPanel.packageName)
                    {
                        tempJavaFile = Path.GetFullPath(filePath).Replace(@"\" + (i == 1 ? "smali" : "smali_classes" + i) + @"\", @"\javacode\sources\").Replace(".smali", ".class")
                            .Replace(@"\" + SelectApkPanel.packageName.Replace(".", @"\") + @"\", @"\" + SelectApkPanel.OrgPackageName.Replace(".", @"\") + @"\");
                        if (new FileInfo(tempJavaFile).Exists)
                        {
                            javaFile = tempJavaFile;
                            break;
                        }
                    }
                }
            }
            if (javaFile != "")
            {
                return javaFile;
            }
            return smaliCode;
        }

        /// <summary>
        /// 读取Java代码并生成方法列表
        /// </summary>
        private void ReLoadJavaCode()
        {
            String javaFile = getJavaFile();
            if (javaFile == "")
            {
                return;
            }

            JavaSourceBox.Visibility = Visibility.Visible;

            string destJavaFilePath = javaFile.Replace(".class", ".java");
            if (!new FileInfo(destJavaFilePath).Exists)
            {
                //读取class生成Java源码
                JBDJavaGen.ByteCodeToCode(javaFile, destJavaFilePath, null);
            }

            if (new FileInfo(destJavaFilePath).Exists && JavaEditor.Text.Length <= 0)
            {
                string c = File.ReadAllText(destJavaFilePath);
                c = CastDiscission.TranslateUnicod2String(c);
                //读取源代码
                JavaEditor.Text = c;
                //添加代码着色
                JavaEditor.SyntaxHighlighting = HighlightingManager.Instance.GetDefinitionByExtension(Path.GetExtension(destJavaFilePath));
                JavaEditor.IsReadOnly = true;
                JavaEditor.Options.EnableHyperlinks = false;
                JavaEditor.Options.EnableEmailHyperlinks = false;
                JavaEditor.Options.EnableRectangularSelection = true;

                string[] codeLines = File.ReadAllText(destJavaFilePath).Split("\r".ToCharArray());
                List<MethodNode> listJavaMethod = new List<MethodNode>();
                Hashtable methodHash = new Hashtable();
                for (int i = 0; i < codeLines.Length; i++)
                {
                    string content = codeLines[i].Replace("\r", "").Replace("\n", "").Trim();
                    if (content.Contains("(")
                        && content.EndsWith(")")
                        && !content.Contains(";")
                        && !content.Contains("/")
                        && !content.Contains("if(")
                        && !content.Contains("catch(")
                        )
                    {
                        //将方法加入到方法列表中
                        if (content.Split(new char[] { '(' }).Length == 2 && !methodHash.ContainsKey(content))
                        {
                            methodHash.Add(content, "");

                            listJavaMethod.Add(new MethodNode
                            {
                                FullName = content,
                                Name = content.Replace(".method", ""),
                                LineNo = i + 1
                            });
                        }
                    }
                }
                methodHash.Clear();
                JavaMethodComboBox.ItemsSource = listJavaMethod;
            }
        }

        /// <summary>
        /// 添加了定位方法的句柄
        /// </summary>
        public class MethodNode
        {
            private string _fullName;
            private string _name;
            private int _lineNo;

            public MethodNode()
            {
            }

            /// <summary>
            /// 方法完整的代码行
            /// </summary>
            public string FullName
            {
                get { return _fullName; }
                set { _fullName = value; }
            }

            /// <summary>
            /// 方法名称
            /// </summary>
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public int LineNo
            {
                get { return _lineNo; }
                set { _lineNo = value; }
            }
        }

        /// <summary>
        /// 高亮对应的Java方法的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstJavaMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.JavaMethodComboBox.SelectedItem != null && this.JavaMethodComboBox.SelectedItem is MethodNode)
            {
                MethodNode method = (MethodNode)this.JavaMethodComboBox.SelectedItem;
                JavaEditor.ScrollToLine(method.LineNo);
                JavaEditor.Select(JavaEditor.Text.IndexOf(method.FullName), method.FullName.Length);
            }
        }

        /// <summary>
        /// 如果当前文本选中符合我们的词则给出提示信息菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textEditor_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            //鼠标在右键之前先做原子选中
            TextViewPosition? tvp = CodeEditor.GetPositionFromPoint(e.GetPosition(CodeEditor));
            if (tvp.HasValue)
            {
                CodeEditor.TextArea.Caret.Position = tvp.Value;
            }

            if (!MainWindow.mainWindow.IsRightSearchEnabled)
            {
                return;
            }

            string word = CodeEditor.SelectedText.Trim();
            if (word != "")
            {
                if (word.Contains("\\u"))
                {
                    System.Windows.MessageBox.Show("您选中的Unicode编码对应的字符是：" + CastDiscission.TranslateUnicod2String(word));
                    return;
                }

                if (System.Windows.MessageBox.Show("您确定要搜索关键字“" + word + "”吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    MainWindow.mainWindow.SetCurrentSearchWord(word);
                }
            }
        }

        private void textEditor_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 在方法列表中选中光标所在的方法
        /// </summary>
        /// <param name="p"></param>
        void ShowNearChar(int p)
        {
            if (filePath.EndsWith(".smali"))
            {
                _findReplaceMgr.searchWord = CodeEditor.SelectedText;
                String content = CodeEditor.Text;
                String[] lines = content.Split(new char[] { '\n' });
                for (int i = p - 1; i >= 0; i--)
                {
                    string str = lines[i];

                    if (str.Contains(".method"))
                    {
                        for (int j = 0; j < MethodComboBox.Items.Count; j++)
                        {
                            if (str.Trim() == ((MethodNode)MethodComboBox.Items[j]).FullName)
                            {
                                isMethodSelectionByUser = false;
                                MethodComboBox.SelectedIndex = j;
                                return;
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 光标位置改变触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextArea_PositionChanged(object sender, EventArgs e)
        {
            if (!_isCaretTracking)
            {
                return;
            }

            Caret caret = (Caret)sender;

            if (_isTextChanged)
            {
                _isTextChanged = false;
                if (this.Parent != null && this.Parent is UCTabItemWithClose)
                {
                    UCTabItemWithClose uctabitem = (UCTabItemWithClose)this.Parent;

                    CastDiscission.ChangeTabItemTitle(uctabitem, true);
                }

                if (isLayoutMode)
                {
                    LayoutView.ShowCurrentID(CodeEditor.Text, currentID, true, caret.Line);
                }
            }

            if (selectionChangedArray.Count == 0 || ((int)selectionChangedArray[selectionChangedArray.Count - 1]) != caret.Line)
            {
                if (!isFisrtSeleChangedFlag)
                {
                    isFisrtSeleChangedFlag = true;

                    selectionChangedArray.Add(caret.Line);
                    oldSelectionPosition = selectionChangedArray.Count - 1;
                }
            }

            OpenPropertyByLine(caret);//根据光标选择显示信息
        }

        /// <summary>
        /// 解析光标所在行并显示对应的关键字信息
        /// </summary>
        /// <param name="caret"></param>
        private void OpenPropertyByLine(Caret caret)
        {
            string[] codeLines;

            try
            {
                //读取当前文本并以换行符为分割截取成数组
                codeLines = CodeEditor.Text.Split(new char[] { '\n' });
            }
            catch (Exception)
            {//转换异常代表当前文本无效
                return;
            }

            //文本数组无效代表当前文本为空
            if (codeLines == null)
            {
                return;
            }

            //当前数值超出总行数不会后续解析，一般用于在最结尾插入文本
            if (caret.Line >= codeLines.Length)
            {
                return;
            }

            string prcistr = codeLines[caret.Line - 1];
            ShowNearChar(caret.Line);

            string word = CodeEditor.SelectedText.Trim();
            if (word != "")
            {
                _findReplaceMgr.searchWord = word;
                charinfo.Target = word;
                charinfo.DisplayText = charinfo.Target;
                charinfo.Kind = 5;
                charinfo.TypeLabel = "关键字：";
            }
            else if (prcistr.Contains(".method") && prcistr.Contains(" ") && prcistr.Contains("("))
            {
                String methodstr = prcistr.Substring(prcistr.LastIndexOf(" ") + 1);
                if (methodstr.Contains("("))
                {
                    methodstr = methodstr.Substring(0, methodstr.IndexOf("("));
                    charinfo.DisplayText = methodstr;
                    charinfo.Target = GetSelfClassName() + ";->" + methodstr;
                    charinfo.Kind = 2;
                    charinfo.TypeLabel = "方法：";
                }
            }
            else if (prcistr.Contains(" L"))
            {
                string methodstr = "";

                //当前点击为方法则获取方法信息
                if (prcistr.Contains("("))
                {
                    methodstr = Common.StringsAfter(prcistr, ", L", @"(");
                    charinfo.Kind = 2;
                    charinfo.TypeLabel = "方法：";
                }

                //当前点击的不是方法则认定为变量
                if (methodstr == "" && prcistr.Contains(":"))
                {
                    methodstr = Common.StringsAfter(prcistr, ", L", ":");
                    charinfo.Kind = 3;
                    charinfo.TypeLabel = "变量：";
                }

                //在上面步骤中没有处理过的字符串且本行中能够找到;就认为是类
                if (methodstr == "" && prcistr.Contains(";"))
                {
                    methodstr = Common.StringsAfter(prcistr, " L", ";");
                    charinfo.Kind = 1;
                    charinfo.TypeLabel = "类：";
                }

                charinfo.Target = methodstr;
                charinfo.DisplayText = charinfo.Target;
            }
            else if (prcistr.Contains("\""))
            {
                if (isLayoutMode && prcistr.Replace(" ", "").Contains("CurrentID=\""))
                {
                    currentID = StringHelper.StrToInt(Common.StringsAfter(prcistr.Replace(" ", ""), "CurrentID=\"", "\""));
                    LayoutView.ShowCurrentID(CodeEditor.Text, currentID, false, caret.Line);
                }

                MatchCollection mc = new Regex("\"([^\"]*)\"", RegexOptions.Compiled).Matches(prcistr);
                if (mc.Count <= 0)
                {
                    return;
                }

                charinfo.Target = mc[0].Value.Replace("\"", "");
                charinfo.DisplayText = charinfo.Target;

                if (mc.Count > 1)
                {
                    foreach (Match m in mc)
                    {
                        if (CodeEditor.SelectedText != "" && m.Value.Contains(CodeEditor.SelectedText)
                            || prcistr.IndexOf(m.Value) <= caret.Column && prcistr.IndexOf(m.Value) + m.Value.Length >= caret.Column)
                        {
                            charinfo.Target = m.Value.Replace("\"", "");
                            charinfo.DisplayText = charinfo.Target;
                            break;
                        }
                    }
                }

                if (charinfo.Target.Contains(".") && !charinfo.Target.Contains("http")
                    && !charinfo.Target.Contains(".permission")
                    && !charinfo.Target.Contains(".intent")
                    && !charinfo.Target.Contains(".action"))
                {
                    charinfo.Kind = 1;
                    charinfo.Target = "L" + charinfo.Target.Replace(".", "/") + ";";
                    charinfo.TypeLabel = "类：";
                }
                else if (prcistr.Contains("<string"))
                {
                    charinfo.Target = Common.GetResourceMsg("string", charinfo.Target);
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else if (prcistr.Contains("<attr"))
                {
                    charinfo.Target = Common.GetResourceMsg("attr", charinfo.Target);
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else if (prcistr.Contains("<enum"))
                {
                    charinfo.Target = Common.GetResourceMsg("enum", charinfo.Target);
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else if (prcistr.Contains("<style"))
                {
                    charinfo.Target = Common.GetResourceMsg("style", charinfo.Target);
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else if (prcistr.Contains("<item"))
                {
                    if (prcistr.Contains("type=\""))
                    {
                        charinfo.Target = Common.GetResourceMsg(Common.StringsAfter(prcistr, "type=\"", "\""), charinfo.Target);
                    }
                    else
                    {
                        charinfo.Target = Common.GetResourceMsg("item", charinfo.Target);
                    }
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else if (prcistr.Contains("<integer"))
                {
                    charinfo.Target = Common.GetResourceMsg("integer", charinfo.Target);
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else if (prcistr.Contains("<dimen"))
                {
                    charinfo.Target = Common.GetResourceMsg("dimen", charinfo.Target);
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else if (prcistr.Contains("<color"))
                {
                    charinfo.Target = Common.GetResourceMsg("color", charinfo.Target);
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else if (prcistr.Contains("-array name"))
                {
                    charinfo.Target = Common.GetResourceMsg("array", charinfo.Target);
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else if (charinfo.Target.StartsWith("@") && charinfo.Target.Contains("/"))//关联资源文件
                {
                    string[] resourceStr = charinfo.Target.Replace("@", "").Split(new char[] { '/' });
                    charinfo.Target = Common.GetResourceMsg(resourceStr[0], resourceStr[1]);
                    charinfo.Kind = 4;
                    charinfo.TypeLabel = "资源";
                }
                else
                {
                    charinfo.Kind = 5;
                    charinfo.TypeLabel = "关键字：";
                }
            }
            ShowReferenceInfo();
        }

        /// <summary>
        /// 获取当前文件的类名
        /// </summary>
        /// <returns></returns>
        private string GetSelfClassName()
        {
            if (selfClassName == "")
            {
                string text = CodeEditor.Text;
                if (text.Contains(".class"))
                {
                    string[] lines = text.Split(new char[] { '\n' });
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].Contains(".class"))
                        {
                            selfClassName = Common.StringsAfter(lines[i], " L", ";");
                            break;
                        }
                    }
                }
            }
            return selfClassName;
        }

        /// <summary>
        /// 在底部显示关键字信息
        /// </summary>
        private void ShowReferenceInfo()
        {
            HintPanel.Visibility = charinfo.Kind == 0 ? Visibility.Collapsed : Visibility.Visible;
            SearchButton.Content = charinfo.Kind == 5 ? "全局搜索" : "查找引用";
            GoButton.Visibility = (charinfo.Kind == 4 || charinfo.Kind == 5) ? Visibility.Collapsed : Visibility.Visible;
            HintTypeLabel.Content = charinfo.TypeLabel;
            HintValueLabel.Content = charinfo.DisplayText;
            HintValueLabel.DataContext = charinfo.Target;
        }

        /// <summary>
        /// 跳转或者搜索底部显示的内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.IsCommentPrompt())
            {
                return;
            }

            if (((Button)sender).Name == "SearchButton")
            {
                MainWindow.mainWindow.SetCurrentSearchWord(charinfo.Target);
                return;
            }

            string smaliclassname = "";
            string methodName = "";

            if (charinfo.Target.Contains(";->"))
            {
                string[] str_ary = Regex.Split(charinfo.Target, Regex.Escape(";->"), RegexOptions.IgnorePatternWhitespace);
                smaliclassname = str_ary[0];
                methodName = str_ary[1];
            }
            else
            {
                smaliclassname = charinfo.Target;
            }

            if (charinfo.Kind == 2)
            {
                methodName = " " + methodName + "(";
            }

            if (charinfo.Kind == 3)
            {
                methodName = " " + methodName + ":";
            }

            if (smaliclassname == GetSelfClassName())
            {
                _findReplaceMgr.searchWord = methodName;
                _findReplaceMgr.ShowFind();
                return;
            }

            string destFile = CommonOpenFileMethod.GetJavaSourceFile(smaliclassname);

            //获取不到类文件就不再允许跳转
            if (destFile == "" || !new FileInfo(destFile).Exists)
            {
                System.Windows.MessageBox.Show("该类可能为系统类文件，不可跳转");
                return;
            }

            ((FileEditor)((WPF.DazzleUI2.Controls.DazzleTabControl)((UCTabItemWithClose)this.Parent).Parent).Parent).openSelectedContent(destFile, methodName, -1);
        }

        /// <summary>
        /// 编辑后的xml文件保存，点击完成发送通知更新编辑器内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void layoutEditor_OnEndEditFile(object sender, EventArgs e)
        {
            string content = Convert.ToString(sender);
            bool isModified = content.Contains("[isModified]");
            content = content.Replace("[isModified]", "");
            CodeEditor.Text = content;
            CodeEditor.IsModified = isModified;
        }

        /// <summary>
        /// 鼠标按下时记录光标所在行并开始响应光标变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textEditor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            curPageNumber = CodeEditor.Document.GetLineByOffset(CodeEditor.CaretOffset).LineNumber;
            _isCaretTracking = true;
        }

        /// <summary>
        /// 编辑器中的TabItem切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tc_Editor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != EditorTabControl)
            {
                return; //内部下拉框的选择变化也会冒泡到这里（初始化时JavaTab尚未创建）
            }
            if (JavaTab.IsSelected)
            {
                _findReplaceMgr.CurrentEditor = new TextEditorAdapter(JavaEditor);

                if (!MainWindow.mainWindow.IsShowJavaPanel)
                {
                    SmaliTab.IsSelected = true;
                    return;
                }
                ReLoadJavaCode();
                return;
            }
            _findReplaceMgr.CurrentEditor = new TextEditorAdapter(CodeEditor);
        }

        /// <summary>
        /// 跳到下一个记录的编辑位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.IsCommentPrompt())
            {
                return;
            }

            isFisrtSeleChangedFlag = false;
            oldSelectionPosition += 1;
            if (oldSelectionPosition > selectionChangedArray.Count - 1)
            {
                oldSelectionPosition = selectionChangedArray.Count - 1;
            }
            if (selectionChangedArray.Count == 0)
            {
                oldSelectionPosition = 0;
            }
            if (oldSelectionPosition < 0)
            {
                oldSelectionPosition = 0;
            }
            if (selectionChangedArray.Count > 0)
            {
                CodeEditor.ScrollToLine((int)selectionChangedArray[oldSelectionPosition]);
            }
        }

        /// <summary>
        /// 跳到上一个记录的编辑位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.IsCommentPrompt())
            {
                return;
            }

            isFisrtSeleChangedFlag = false;
            oldSelectionPosition -= 1;
            if (oldSelectionPosition < 0)
            {
                oldSelectionPosition = 0;
            }
            if (selectionChangedArray.Count > 0)
            {
                CodeEditor.ScrollToLine((int)selectionChangedArray[oldSelectionPosition]);
            }
        }

        /// <summary>
        /// 小插件片段响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PluginsPanel_OnInsertCode(object sender, EventArgs e)
        {
            InsertValuesPluginInfo = (PluginInfo)sender;

            if (InsertValuesPluginInfo == null)
            {
                System.Windows.MessageBox.Show("请先选择要添加的插件或者代码片段");
                return;
            }

            //自动计算代码插入点
            if (AndroidXmlInfoFileCommon.IsAndroidXmlAttributeType(InsertValuesPluginInfo))
            {
                GetCodeInsertOffst();
            }

            if (PluginHelper.GetPluginName(InsertValuesPluginInfo) == "Plugin"
                && PluginInfoFileCommon.IsTargetSmaliType(InsertValuesPluginInfo)
                && !CheckPluginInfoIsInFunction(InsertValuesPluginInfo))
            {
                return;
            }

            if (e == null || AndroidXmlInfoFileCommon.IsAndroidXmlAttributeType(InsertValuesPluginInfo))
            {
                OutInsertPluginMessage();
                return;
            }

            if (System.Windows.MessageBox.Show("您确定要在这里插入代码吗(重要提示：请尽量添加到主类Activity的OnCreate事件的界面加载完毕的方法后面，" +
                "如setContentView后面,或者加到OnCreate方法的最后，return-void之前。添加后打包运行如果有问题，请通过打包界面的运行日志查看问题并手工修改)？"
                , "小提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                OutInsertPluginMessage();
            }
        }

        /// <summary>
        /// 启动插入代码的线程
        /// </summary>
        private void OutInsertPluginMessage()
        {
            if (PluginInfoFileCommon.GetLastInsertCode(InsertValuesPluginInfo) == null)
            {
                PluginInfoFileCommon.ReWriteLastInsertCode(InsertValuesPluginInfo, "");
            }

            if (PluginHelper.GetPluginName(InsertValuesPluginInfo) == "Plugin")
            {
                MainWindow.mainWindow.changePictureButtonWait2Do(true);
            }

            Thread thread = new Thread(ThreadPackageProc);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 自动计算代码插入点插入代码
        /// </summary>
        private void AutoFixOnCreateFunction()
        {
            System.Timers.Timer autoTimer = new System.Timers.Timer(1000);
            autoTimer.Elapsed += delegate(object sender, System.Timers.ElapsedEventArgs e)
            {
                autoTimer.Stop();
                AutoFixTimerCallback(sender);
            };
            autoTimer.Enabled = true;
        }

        /// <summary>
        /// 计算代码插入点，并把光标放到插入点
        /// </summary>
        /// <returns></returns>
        private int GetCodeInsertOffst()
        {
            string[] codeLines = CodeEditor.Text.Split(new char[] { '\n' });
            int offset = 0;
            for (int i = 0; i < codeLines.Length; i++)
            {
                if (i > 0)
                {
                    offset = offset + codeLines[i - 1].Length + 1;
                }

                if (codeLines[i].Contains(".locals"))
                {
                    Common.localsCount = StringHelper.StrToInt(codeLines[i].Replace(".locals", "").Replace(" ", ""));
                }

                if (codeLines[i].Contains("Activity;->onCreate(Landroid/os/Bundle;)V"))
                {
                    CodeEditor.CaretOffset = offset + codeLines[i].Length;
                    CodeEditor.ScrollToLine(i + 1);
                    selectlines = -1;
                    Common.LocalVarName = AnalysisSmaliCode.getLocalVarNameFromLine(codeLines[i]);
                    return offset;
                }
            }

            offset = 0;
            for (int i = 0; i < codeLines.Length; i++)
            {
                if (i > 0)
                {
                    offset = offset + codeLines[i - 1].Length + 1;
                }

                if (codeLines[i].Contains(".locals"))
                {
                    Common.localsCount = StringHelper.StrToInt(codeLines[i].Replace(".locals", "").Replace(" ", ""));
                }

                if (codeLines[i].Contains("Activity;->setContentView(I)V"))
                {
                    CodeEditor.CaretOffset = offset + codeLines[i].Length;
                    CodeEditor.ScrollToLine(i + 1);
                    selectlines = -1;
                    Common.LocalVarName = AnalysisSmaliCode.getLocalVarNameFromLine(codeLines[i]);
                    return offset;
                }
            }

            offset = 0;
            for (int i = 0; i < codeLines.Length; i++)
            {
                if (i > 0)
                {
                    offset = offset + codeLines[i - 1].Length + 1;
                }

                if (codeLines[i].Contains(".locals"))
                {
                    Common.localsCount = StringHelper.StrToInt(codeLines[i].Replace(".locals", "").Replace(" ", ""));
                }

                if (codeLines[i].Contains("Activity;->setContentView(Landroid/view/View;)V"))
                {
                    CodeEditor.CaretOffset = offset + codeLines[i].Length;
                    CodeEditor.ScrollToLine(i + 1);
                    selectlines = -1;
                    Common.LocalVarName = AnalysisSmaliCode.getLocalVarNameFromLine(codeLines[i]);
                    return offset;
                }
            }

            return 0;
        }

        /// <summary>
        /// 执行插入代码的线程
        /// </summary>
        public void ThreadPackageProc()
        {
            //插入代码到smali
            PluginPanelView.InsertCode2SmaliByConfig(InsertValuesPluginInfo);

            //回到UI线程刷新界面
            _syncContext.Post(new SendOrPostCallback(OnPluginInserted), "plugin_ok");
        }

        /// <summary>
        /// 插件代码插入完成后刷新界面
        /// </summary>
        /// <param name="obj"></param>
        private void OnPluginInserted(object obj)
        {
            if (Convert.ToString(obj) == "plugin_ok")
            {
                if (File.ReadAllText(PluginHelper.GetPluginScript(InsertValuesPluginInfo)).Contains("code_positon"))
                {
                    FindRef(filePath, "", -1);
                }
                else
                {
                    //在当前光标处插入内容
                    CodeEditor.Document.Insert(CodeEditor.CaretOffset, "\r\n\r\n# insert begin " +
                        PluginHelper.GetPluginTitle(InsertValuesPluginInfo) +
                        "\r\n#插入功能：" + PluginHelper.GetSmaliCodeAbstract(InsertValuesPluginInfo) +
                        "\r\n" + PluginInfoFileCommon.GetLastInsertCode(InsertValuesPluginInfo) +
                        (PluginInfoFileCommon.GetLastInsertCode(InsertValuesPluginInfo).EndsWith("\r\n")
                        ? ""
                        : "\r\n") + "# insert end " + PluginHelper.GetPluginTitle(InsertValuesPluginInfo) + "\r\n\r\n");

                    CodeEditor.Text = StringHelper.ChangeTextLineStr(CodeEditor.Text, CodeEditor.CaretOffset);

                    SaveFile();
                }

                //清除资源文件生成标记
                Common.SetResCreated(SelectApkPanel.apkSourcePath, false, PluginHelper.GetPluginName(InsertValuesPluginInfo) == "Code");

                //取消等待状态
                MainWindow.mainWindow.changePictureButtonWait2Do(false);

                if (System.Windows.MessageBox.Show("代码插入成功，您想现在就去打包吗？", "小提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    PluginHelper.PackagePanelBtnClick(MainWindow.mainWindow, "ReCompilePackage");
                }
            }
        }

        /// <summary>
        /// 检查插件是否插入在自己应该插入的位置
        /// </summary>
        private bool CheckPluginInfoIsInFunction(PluginInfo pluginInfo)
        {
            string txt = CodeEditor.Text;

            string[] lines = txt.Split(new char[] { '\n' });

            if (lines.Length > 1 && lines[0].StartsWith(".class ") && lines[0].EndsWith("Activity;")
                && !txt.Contains("onCreate(Landroid/os/Bundle;)V"))
            {
                if (System.Windows.MessageBox.Show("检测到当前的类没有onCreate重载，请自动添加后重新添加小插件，您确定现在就修复吗？", "小提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    String superClass = lines[1].Replace(".super ", "");
                    string onCreateCode = "\r\n\r\n#自动添加的onCreate方法代码，如果打包出现问题，请删除该方法，保存后重新打包\r\n" +
                        ".method protected onCreate(Landroid/os/Bundle;)V\r\n" +
                        "    .locals 10\r\n" +
                        "    invoke-super {p0, p1}, " + superClass + "->onCreate(Landroid/os/Bundle;)V\r\n" +
                        "    return-void\r\n" +
                        ".end method";
                    CodeEditor.Text = CodeEditor.Text + onCreateCode;
                    SaveFile();
                    MainWindow.mainWindow.changePictureButtonWait2Do(false);
                    AutoFixOnCreateFunction(); //在新加的onCreate中自动插入小插件
                }
                return false;
            }

            string shuomimgstr = "您设置的代码插入点必须在.method方法内，并且要在.prologue之后，要在.end method之前，" +
                                 "尽量放在Oncreate方法内，界面初始化之后的地方，请重新设置";

            //在界面定位插入点
            int po = CodeEditor.CaretOffset;

            if (po >= CodeEditor.Text.Length)
            {
                System.Windows.MessageBox.Show(shuomimgstr);
                return false;
            }

            string endstr = CodeEditor.Text.Substring(0, po);
            endstr = endstr.Replace(" final", "").Replace(" static", "");

            if (endstr.LastIndexOf(".locals") != 0 && endstr.LastIndexOf(".locals") > endstr.LastIndexOf(".method")
                    && endstr.LastIndexOf("constructor") < endstr.LastIndexOf(".method")
                            && endstr.LastIndexOf(".method") > endstr.LastIndexOf(".end method"))
            {
                if (CodeEditor.Text.Contains("# insert begin " + PluginHelper.GetPluginTitle(pluginInfo)))
                {
                    System.Windows.MessageBox.Show("您已经设置了代码插入点，不能重复设置，请删除添加的标记后重新插入");
                    return false;
                }
                return true;
            }

            System.Windows.MessageBox.Show(shuomimgstr);
            return false;
        }

        /// <summary>
        /// 查找资源引用的快捷按钮响应方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFindRef_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.IsCommentPrompt())
            {
                return;
            }

            //当是资源目录下的XML文件时查找其资源ID的引用
            if (filePath.EndsWith(".xml") && filePath.Contains(@"\res\"))
            {
                FileInfo fileInfo = new FileInfo(filePath);
                string idValue = fileInfo.Name.Replace(fileInfo.Extension, "");
                string idName = fileInfo.Directory.Name;//获取文件父目录名称作为资源类型

                if (idName.Contains("-"))
                {
                    idName = idName.Split(new char[] { '-' })[0];
                }
                idValue = Common.GetResourceMsg(idName, idValue);

                MainWindow.mainWindow.SetCurrentSearchWord(idValue);
            }
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            _syncContext = SynchronizationContext.Current;
        }

        private void textEditor_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 格式化显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFormat_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("系统将自动对xml进行格式化显示，如果格式化后导致打包失败请点击编辑器的撤销功能并保存，" +
                "您确定要现在进行格式化显示吗？", "小提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                CodeEditor.Text = FormatXmlCode.RestoreOriginalSmaliCodeFromOldDisplay(CodeEditor.Text);
            }
        }

        /// <summary>
        /// 翻译当前文字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toTranslate(object sender, RoutedEventArgs e)
        {
            TranslatedTextBox.Text = TranslateText.TranslateContent(OriginalTextBox.Text,
                Convert.ToString(((TextBlock)SourceLanguageCombo.SelectedItem).DataContext), Convert.ToString(((TextBlock)TargetLanguageCombo.SelectedItem).DataContext));
        }

        /// <summary>
        /// 定时自动翻译所有文字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toAutoTranslate(object sender, RoutedEventArgs e)
        {
            if (!Common.IsCommentPrompt())
            {
                return;
            }

            if (System.Windows.MessageBox.Show("为了防止误翻译，自动翻译仅仅翻译包含空格并且字符长度大于10个字符的字符串，您确定要现在开始自动翻译吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                timer1 = new DispatcherTimer();
                timer1.Interval = TimeSpan.FromMilliseconds(2000);
                timer1.Tick += new EventHandler(timer1_Tick);
                timer1.Start();
            }
        }

        /// <summary>
        /// 计时器工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            curPageNumber += 1;
            if (curStrings != null && curPageNumber > curStrings.Count)
            {
                timer1.Stop();
                return;
            }
            else
            {
                InitHandleOneString();
            }

            if (curNode == null)
            {
                return;
            }

            string handleStr = Convert.ToString(curNode.InnerText);
            if ((handleStr.Contains(" ") && handleStr.Length > 10) || handleStr.EndsWith(":"))
            {
                SaveTranslateString();
            }
        }

        /// <summary>
        /// 使用原始文字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toUseOrgWord(object sender, RoutedEventArgs e)
        {
            TranslatedTextBox.Text = OriginalTextBox.Text;
        }

        /// <summary>
        /// 保存新的翻译语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toSaveTrans(object sender, RoutedEventArgs e)
        {
            if (!Common.IsCommentPrompt())
            {
                return;
            }

            SaveTranslateString();
        }

        /// <summary>
        /// 上句
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toPreWord(object sender, RoutedEventArgs e)
        {
            curPageNumber = curPageNumber - 1;
            if (curPageNumber < 0)
            {
                curPageNumber = 0;
            }
            InitHandleOneString();
        }

        /// <summary>
        /// 下句
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toNexttWord(object sender, RoutedEventArgs e)
        {
            curPageNumber = curPageNumber + 1;
            if (curStrings != null && curPageNumber > curStrings.Count)
            {
                curPageNumber = curStrings.Count - 1;
            }
            InitHandleOneString();
        }

        /// <summary>
        /// 退出翻译模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toEndTrans(object sender, RoutedEventArgs e)
        {
            TranslatePanel.Visibility = Visibility.Collapsed;
            curPageNumber = 0;
            InitHandleOneString();
        }

        /// <summary>
        /// 保存翻译后的字符串
        /// </summary>
        private void SaveTranslateString()
        {
            if (curNode == null || xmlDoc == null || TranslatedTextBox.Text.Trim().Length <= 0)
            {
                return;
            }

            curNode.InnerText = TranslatedTextBox.Text;

            CodeEditor.Text = FormatXmlCode.RestoreOriginalSmaliCodeFromOldDisplay(xmlDoc.OuterXml);
            FileHelper.WriteFile(filePath, CodeEditor.Text);
        }

        /// <summary>
        /// 更新翻译数据
        /// </summary>
        private void InitHandleOneString()
        {
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            xmlDoc.LoadXml(CodeEditor.Text);

            XmlElement rootNode = xmlDoc.DocumentElement;

            curStrings = rootNode.GetElementsByTagName("string");

            if (curPageNumber < 0)
            {
                curPageNumber = 0;
            }

            if (curPageNumber > curStrings.Count)
            {
                curPageNumber = 0;
            }

            curNode = curStrings.Item(curPageNumber);

            if (curNode == null)
            {
                return;
            }

            OriginalTextBox.Text = Convert.ToString(curNode.InnerText);
            OriginalStringLabel.Content = "信息：第" + (curPageNumber + 1) + "个字符串，字符串名称：" + Convert.ToString(curNode.Attributes["name"].Value);
            TranslatedTextBox.Text = TranslateText.TranslateContent(OriginalTextBox.Text,
                Convert.ToString(((TextBlock)SourceLanguageCombo.SelectedItem).DataContext), Convert.ToString(((TextBlock)TargetLanguageCombo.SelectedItem).DataContext));
        }

        /// <summary>
        /// 显示或隐藏翻译面板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTransLaunguage_Click(object sender, RoutedEventArgs e)
        {
            TranslatePanel.Visibility = (TranslatePanel.Visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// 光标移动后重绘背景层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HighlightCaretLine(object sender, EventArgs e)
        {
            CodeEditor.TextArea.TextView.InvalidateLayer(KnownLayer.Background);
        }

        /// <summary>
        /// 定时器回调，回到UI线程执行自动插入
        /// </summary>
        /// <param name="state"></param>
        private void AutoFixTimerCallback(object state)
        {
            CodeEditor.Dispatcher.Invoke(new Action(AutoFixAndInsert), new object[0]);
        }

        /// <summary>
        /// 定位插入点并插入代码
        /// </summary>
        private void AutoFixAndInsert()
        {
            GetCodeInsertOffst();
            PluginPanelView.InsertSelectedCode();
        }

        /// <summary>
        /// 高亮当前行的背景渲染
        /// </summary>
        public class HighlightCurrentLineBackgroundRenderer : IBackgroundRenderer
        {
            private TextEditor _editor;

            public HighlightCurrentLineBackgroundRenderer(TextEditor editor)
            {
                _editor = editor;
            }

            public KnownLayer Layer
            {
                get { return KnownLayer.Background; }
            }

            public void Draw(TextView textView, DrawingContext drawingContext)
            {
                if (_editor.Document == null)
                {
                    return;
                }

                textView.EnsureVisualLines();
                DocumentLine currentLine = _editor.Document.GetLineByOffset(_editor.CaretOffset);
                foreach (Rect rect in BackgroundGeometryBuilder.GetRectsForSegment(textView, currentLine, false))
                {
                    if (textView.ActualWidth > 32 && rect.Height > 0)
                    {
                        drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0x40, 0, 0, 0xFF)), null,
                            new Rect(rect.Location, new Size(textView.ActualWidth - 32, rect.Height)));
                    }
                }
            }
        }

        /// <summary>
        /// 光标处关键字的信息
        /// </summary>
        private class ReferenceInfo
        {
            public string Target;
            public string DisplayText;
            public string TypeLabel;
            public int Kind;

            public ReferenceInfo()
            {
            }
        }

        #endregion Methord
    }
}
