using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ApkHelper.Library;

namespace ApkHelper
{
    /// <summary>The editor tab of the main window: the file tabs (FileEditor) over the project search results.</summary>
    public partial class MainWindow
    {
        private TabItem tciEditor;
        private FileEditor fileEditor;
        private ListBox lstSearchResult;
        private Label lblSearch;
        private DockPanel searchPanel;

        /// <summary>Whether right-clicking a selection in the editor offers to search the project for it.</summary>
        public bool IsRightSearchEnabled { get; set; } = true;

        /// <summary>Whether the editor's Java tab can be used: the Java decompiler is there.</summary>
        public bool IsShowJavaPanel
        {
            get { return JBDJavaGen.Installed; }
        }

        /// <summary>Shows the window busy while a plugin's code is inserted.</summary>
        public void changePictureButtonWait2Do(bool wait)
        {
            SetLoading(wait);
        }

        /// <summary>Shows the editor tab and opens the file there, at the word (near the line when given).</summary>
        public void OpenInEditor(string file, string word, int line)
        {
            EnsureEditorTab();
            tabMain.SelectedItem = tciEditor;
            fileEditor.openSelectedContent(file, word, line);
        }

        /// <summary>Searches the project's files for the word; each line found opens in the editor.</summary>
        public void SetCurrentSearchWord(string word)
        {
            string projectDir = SelectApkPanel.apkSourcePath;
            if (string.IsNullOrEmpty(word) || string.IsNullOrEmpty(projectDir) || !Directory.Exists(projectDir))
            {
                MessageBox.Show("请先打开APK项目，再搜索关键字");
                return;
            }
            EnsureEditorTab();
            tabMain.SelectedItem = tciEditor;
            lstSearchResult.Visibility = Visibility.Visible;
            lblSearch.Content = "正在搜索“" + word + "”……";
            lstSearchResult.ItemsSource = null;
            Task.Run(() => Common.SearchProject(projectDir, word)).ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    lblSearch.Content = "搜索失败：" + t.Exception.InnerException.Message;
                    return;
                }
                List<Common.SearchHit> hits = t.Result;
                lblSearch.Content = "“" + word + "”：" + hits.Count + " 处（双击打开）";
                List<ListBoxItem> items = new List<ListBoxItem>();
                foreach (Common.SearchHit hit in hits)
                {
                    items.Add(new ListBoxItem { Content = hit.File.Substring(projectDir.Length) + " (" + hit.Line + "): " + hit.Text, Tag = hit });
                }
                lstSearchResult.ItemsSource = items;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void EnsureEditorTab()
        {
            if (tciEditor != null)
            {
                return;
            }
            fileEditor = new FileEditor();
            lstSearchResult = new ListBox { Height = 160, Visibility = Visibility.Collapsed };
            lstSearchResult.MouseDoubleClick += delegate
            {
                if ((lstSearchResult.SelectedItem as ListBoxItem)?.Tag is Common.SearchHit hit)
                {
                    fileEditor.openSelectedContent(hit.File, hit.Word, hit.Line);
                }
            };
            CheckBox rightSearch = new CheckBox { Content = "右键搜索选中文字", IsChecked = IsRightSearchEnabled, Margin = new Thickness(8, 5, 8, 0) };
            rightSearch.Click += delegate { IsRightSearchEnabled = rightSearch.IsChecked == true; };
            Button hide = new Button { Content = "隐藏", Margin = new Thickness(4, 2, 4, 2) };
            hide.Click += delegate { lstSearchResult.Visibility = Visibility.Collapsed; };
            DockPanel bar = new DockPanel();
            DockPanel.SetDock(hide, Dock.Right);
            DockPanel.SetDock(rightSearch, Dock.Right);
            bar.Children.Add(hide);
            bar.Children.Add(rightSearch);
            bar.Children.Add(lblSearch = new Label());
            searchPanel = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            searchPanel.Children.Add(bar);
            searchPanel.Children.Add(lstSearchResult);
            DockPanel host = new DockPanel();
            DockPanel.SetDock(searchPanel, Dock.Bottom);
            host.Children.Add(searchPanel);
            host.Children.Add(fileEditor);
            tciEditor = new TabItem { Name = "tciEditor", Header = "编辑器", Content = host };
            tabMain.Items.Add(tciEditor);
        }
    }
}
