using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using ApkHelper.Library;
using ICSharpCode.AvalonEdit;

namespace ApkHelper.Control
{
    /// <summary>
    /// The find/replace window over the current editor: find next/previous, replace, replace all;
    /// case, whole word, regular expression, wildcards (* and ?), and the scope (this document or
    /// all the editors in Editors).
    /// </summary>
    public class FindReplaceMgr : IFindReplaceMgr
    {
        public enum SearchScope
        {
            CurrentDocument,
            AllDocuments
        }

        private Window dialog;
        private TextBox findBox, replaceBox;
        private CheckBox caseBox, wholeBox, regexBox, wildBox, upBox;
        private ComboBox scopeBox;
        private UIElement replaceRow;

        public string ReplacementText { get; set; } = "";

        public object CurrentEditor { get; set; }

        public bool UseWildcards { get; set; }

        public bool CaseSensitive { get; set; }

        public bool WholeWord { get; set; }

        public bool UseRegEx { get; set; }

        public IEnumerable Editors { get; set; }

        public SearchScope SearchIn { get; set; }

        public bool SearchUp { get; set; }

        public string TextToFind { get; set; } = "";

        /// <summary>The word the editor offers (selection or word at the caret); the window starts with it.</summary>
        public string searchWord
        {
            get { return TextToFind; }
            set { TextToFind = value ?? ""; }
        }

        public IEditor ConvertEditor(object o)
        {
            return o is TextEditor editor ? new TextEditorAdapter(editor) : o as IEditor;
        }

        public void ShowFind()
        {
            Show(false);
        }

        public void ShowReplace()
        {
            Show(true);
        }

        public void Close()
        {
            dialog?.Close();
        }

        public Regex GetRegEx(bool leftToRight = false)
        {
            string pattern = UseRegEx ? TextToFind : Regex.Escape(TextToFind);
            if (UseWildcards && !UseRegEx)
            {
                pattern = pattern.Replace("\\*", ".*").Replace("\\?", ".");
            }
            if (WholeWord)
            {
                pattern = "\\b(?:" + pattern + ")\\b";
            }
            RegexOptions options = CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            return new Regex(pattern, SearchUp && !leftToRight ? options | RegexOptions.RightToLeft : options);
        }

        /// <summary>Selects the next match (wrapping round), then in the other editors when the scope is all.</summary>
        public bool FindNext()
        {
            IEditor editor = ConvertEditor(CurrentEditor);
            if (editor == null || TextToFind == "")
            {
                return false;
            }
            Regex regex = GetRegEx();
            int start = SearchUp ? editor.SelectionStart : editor.SelectionStart + editor.SelectionLength;
            Match m = regex.Match(editor.Text, start);
            if (!m.Success)
            {
                m = regex.Match(editor.Text, SearchUp ? editor.Text.Length : 0);
            }
            if (SearchIn == SearchScope.AllDocuments && (!m.Success || (SearchUp ? m.Index >= start : m.Index < start)))
            {
                List<IEditor> all = ScopeEditors();
                for (int i = 1; i < all.Count; i++)
                {
                    IEditor other = all[(all.IndexOf(editor) + (SearchUp ? all.Count - i : i)) % all.Count];
                    Match mo = regex.Match(other.Text, SearchUp ? other.Text.Length : 0);
                    if (mo.Success)
                    {
                        editor = other;
                        m = mo;
                        CurrentEditor = other;
                        break;
                    }
                }
            }
            if (m.Success)
            {
                editor.Select(m.Index, m.Length);
            }
            return m.Success;
        }

        /// <summary>Replaces the selection when it is a match, then finds the next one.</summary>
        public void Replace()
        {
            IEditor editor = ConvertEditor(CurrentEditor);
            if (editor == null || TextToFind == "")
            {
                return;
            }
            string selected = editor.Text.Substring(editor.SelectionStart, editor.SelectionLength);
            Match m = GetRegEx(true).Match(selected);
            if (m.Success && m.Index == 0 && m.Length == selected.Length)
            {
                editor.Replace(editor.SelectionStart, editor.SelectionLength, UseRegEx ? m.Result(ReplacementText) : ReplacementText);
            }
            FindNext();
        }

        /// <summary>Replaces every match in the scope; returns how many.</summary>
        public int ReplaceAll()
        {
            if (TextToFind == "")
            {
                return 0;
            }
            int count = 0;
            Regex regex = GetRegEx(true);
            foreach (IEditor editor in SearchIn == SearchScope.AllDocuments ? ScopeEditors() : new List<IEditor> { ConvertEditor(CurrentEditor) })
            {
                if (editor == null)
                {
                    continue;
                }
                List<Match> matches = regex.Matches(editor.Text).Cast<Match>().ToList();
                editor.BeginChange();
                for (int i = matches.Count - 1; i >= 0; i--)
                {
                    editor.Replace(matches[i].Index, matches[i].Length, UseRegEx ? matches[i].Result(ReplacementText) : ReplacementText);
                }
                editor.EndChange();
                count += matches.Count;
            }
            return count;
        }

        private List<IEditor> ScopeEditors()
        {
            List<IEditor> all = (Editors ?? new object[0]).Cast<object>().Select(ConvertEditor).Where(e => e != null).ToList();
            IEditor current = ConvertEditor(CurrentEditor);
            if (current != null && !all.Contains(current))
            {
                all.Insert(0, current);
            }
            return all;
        }

        private void Show(bool replace)
        {
            if (dialog == null)
            {
                BuildDialog();
            }
            replaceRow.Visibility = replace ? Visibility.Visible : Visibility.Collapsed;
            dialog.Title = replace ? "替换" : "查找";
            if (TextToFind != "")
            {
                findBox.Text = TextToFind;
            }
            dialog.Show();
            dialog.Activate();
            findBox.Focus();
            findBox.SelectAll();
        }

        /// <summary>Takes the window's fields into the options.</summary>
        private void ReadDialog()
        {
            TextToFind = findBox.Text;
            ReplacementText = replaceBox.Text;
            CaseSensitive = caseBox.IsChecked == true;
            WholeWord = wholeBox.IsChecked == true;
            UseRegEx = regexBox.IsChecked == true;
            UseWildcards = wildBox.IsChecked == true;
            SearchUp = upBox.IsChecked == true;
            SearchIn = (SearchScope)scopeBox.SelectedIndex;
        }

        private void BuildDialog()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new Label { Content = "查找内容：" });
            panel.Children.Add(findBox = new TextBox());
            StackPanel row = new StackPanel();
            row.Children.Add(new Label { Content = "替换为：" });
            row.Children.Add(replaceBox = new TextBox());
            panel.Children.Add(replaceRow = row);
            panel.Children.Add(caseBox = new CheckBox { Content = "区分大小写" });
            panel.Children.Add(wholeBox = new CheckBox { Content = "全字匹配" });
            panel.Children.Add(regexBox = new CheckBox { Content = "正则表达式" });
            panel.Children.Add(wildBox = new CheckBox { Content = "通配符（* ?）" });
            panel.Children.Add(upBox = new CheckBox { Content = "向上查找" });
            panel.Children.Add(scopeBox = new ComboBox { ItemsSource = new[] { "当前文档", "全部文档" }, SelectedIndex = (int)SearchIn });
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 8, 0, 0) };
            AddButton(buttons, "查找下一个", () =>
            {
                if (!FindNext())
                {
                    MessageBox.Show("找不到“" + TextToFind + "”");
                }
            });
            AddButton(buttons, "替换", Replace);
            AddButton(buttons, "全部替换", () => MessageBox.Show("已替换 " + ReplaceAll() + " 处"));
            AddButton(buttons, "关闭", () => dialog.Close());
            panel.Children.Add(buttons);
            dialog = new Window
            {
                Content = panel,
                Width = 380,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.MainWindow
            };
            dialog.Closed += delegate { dialog = null; };
        }

        private void AddButton(Panel buttons, string text, System.Action action)
        {
            Button button = new Button { Content = text, Margin = new Thickness(0, 0, 6, 0), Padding = new Thickness(8, 2, 8, 2) };
            button.Click += delegate
            {
                ReadDialog();
                try
                {
                    action();
                }
                catch (System.ArgumentException ex)
                {
                    MessageBox.Show("查找内容无效：" + ex.Message);
                }
            };
            buttons.Children.Add(button);
        }
    }
}
