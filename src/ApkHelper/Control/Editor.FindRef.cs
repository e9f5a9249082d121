using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ApkHelper.Library;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ApkHelper.Control
{
    /// <summary>The part of Editor that loads a file and registers the handlers of Editor.xaml.cs.</summary>
    public partial class Editor
    {
        private bool isHooked = false;

        public void FindRef(string filePath, string selectedWord, int lines)
        {
            FindRef(filePath, selectedWord, false, lines);
        }

        /// <summary>
        /// Loads the file: the text (smali and js with their \uXXXX escapes shown as characters), the
        /// sibling classes, the .method list; then goes to the word (near the line when one is given)
        /// and, when asked, opens the find window with it.
        /// </summary>
        public void FindRef(string filePath, string selectedWord, bool isNeedOpenSearchDialog, int lines)
        {
            HookHandlers();
            this.filePath = filePath;
            selectwords = selectedWord ?? "";
            selectlines = lines;
            selfClassName = "";
            selectionChangedArray.Clear();
            oldSelectionPosition = 0;
            isLayoutMode = false;

            string text = File.ReadAllText(filePath);
            CodeEditor.Text = filePath.EndsWith(".smali") || filePath.Contains(".js") ? CastDiscission.TranslateUnicod2String(text) : text;
            CodeEditor.DataContext = filePath;
            CodeEditor.IsModified = false;
            CodeEditor.SyntaxHighlighting = HighlightingManager.Instance.GetDefinitionByExtension(Path.GetExtension(filePath));
            _isTextChanged = false;
            _isCaretTracking = false;
            JavaEditor.Text = "";
            if (this.Parent is UCTabItemWithClose)
            {
                CastDiscission.ChangeTabItemTitle((UCTabItemWithClose)this.Parent, false);
            }
            _findReplaceMgr.CurrentEditor = new TextEditorAdapter(CodeEditor);
            _findReplaceMgr.Editors = new object[] { CodeEditor, JavaEditor };

            Visibility translate = filePath.EndsWith("strings.xml") ? Visibility.Visible : Visibility.Collapsed;
            TranslateButton.Visibility = translate;
            TranslateSeparator.Visibility = translate;
            isLayoutMode = filePath.EndsWith(".xml") && filePath.Contains("layout");
            LayoutView.Visibility = isLayoutMode ? Visibility.Visible : Visibility.Collapsed;
            if (isLayoutMode)
            {
                LayoutView.ShowCurrentID(CodeEditor.Text, 0, false, 1);
            }

            FileInfo file = new FileInfo(filePath);
            List<FileInfo> classes = file.Extension == ".smali" ? file.Directory.GetFiles("*.smali").OrderBy(f => f.Name).ToList() : new List<FileInfo>();
            ClassComboBox.ItemsSource = classes;
            ClassComboBox.SelectedItem = classes.FirstOrDefault(f => f.FullName == file.FullName);

            List<MethodNode> methods = new List<MethodNode>();
            string[] codeLines = CodeEditor.Text.Split('\n');
            for (int i = 0; i < codeLines.Length; i++)
            {
                string line = codeLines[i].Trim();
                if (line.StartsWith(".method"))
                {
                    methods.Add(new MethodNode { FullName = line, Name = line.Replace(".method", "").Trim(), LineNo = i + 1 });
                }
            }
            MethodComboBox.ItemsSource = methods;

            if (selectwords != "")
            {
                if (lines == -1)
                {
                    findWord(selectwords);
                }
                else if (isLoadedOnce)
                {
                    findWord(selectwords, lines);
                }
                if (isNeedOpenSearchDialog)
                {
                    _findReplaceMgr.searchWord = selectwords;
                    _findReplaceMgr.ShowFind();
                }
            }
            else if (lines > 0)
            {
                CodeEditor.TextArea.Caret.Line = lines;
                CodeEditor.ScrollToLine(lines);
            }
        }

        /// <summary>Registers, once, the handlers that Editor.xaml does not name.</summary>
        private void HookHandlers()
        {
            if (isHooked)
            {
                return;
            }
            isHooked = true;
            CodeEditor.TextArea.Caret.PositionChanged += TextArea_PositionChanged;
            CodeEditor.TextArea.Caret.PositionChanged += HighlightCaretLine;
            CodeEditor.AddHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(textEditor_MouseRightButtonUp), true);
            PluginPanelView.OnInsertCode += PluginsPanel_OnInsertCode;
            LayoutView.OnEndEditFile += layoutEditor_OnEndEditFile;
        }
    }
}
