using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using ApkHelper.Control;
using WPF.DazzleUI2.Controls;

namespace ApkHelper.Library
{
    /// <summary>The editor tabs: one Editor per open file, each in a closable tab.</summary>
    public class FileEditor : UserControl
    {
        private readonly DazzleTabControl tabs = new DazzleTabControl();

        public FileEditor()
        {
            Content = tabs;
        }

        /// <summary>Opens the file in a new tab, or shows its tab; then goes to the word (near the line when given).</summary>
        public void openSelectedContent(string file, string word, int line)
        {
            string full = Path.GetFullPath(file);
            word = word ?? "";
            UCTabItemWithClose tab = tabs.Items.OfType<UCTabItemWithClose>()
                .FirstOrDefault(t => t.Content is Editor e && string.Equals(Path.GetFullPath(e.filePath), full, StringComparison.OrdinalIgnoreCase));
            if (tab != null)
            {
                tab.IsSelected = true;
                Editor editor = (Editor)tab.Content;
                if (word != "" && line == -1)
                {
                    editor.findWord(word);
                }
                else if (word != "")
                {
                    editor.findWord(word, line);
                }
                return;
            }
            Editor newEditor = new Editor(full, word, false, false, false, line);
            newEditor.DataContext = this;
            tab = new UCTabItemWithClose(Path.GetFileName(full), full) { Content = newEditor };
            newEditor.SelectedItemChanged += delegate { tab.CloseTab(); };
            tabs.Items.Add(tab);
            tab.IsSelected = true;
        }
    }
}
