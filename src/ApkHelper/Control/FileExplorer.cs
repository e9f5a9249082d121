using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using welneTia;

namespace ApkHelper.Control
{
    /// <summary>
    /// A tree of a folder's subfolders and files (only files matching the filter, given in the
    /// FileDialog form "text|*.png|text|*.xml"). SelectionChanged gets the chosen path as sender.
    /// </summary>
    public class FileExplorer : UserControl
    {
        public delegate void SelectionChangedHandle(object sender, EventArgs e);

        public event SelectionChangedHandle SelectionChanged;

        private readonly TreeView tree = new TreeView();

        private string[] patterns = { "*" };

        public string SelectedPath { get; private set; }

        public FileExplorer()
        {
            tree.SelectedItemChanged += (s, e) =>
            {
                TreeViewItem item = tree.SelectedItem as TreeViewItem;
                SelectedPath = item == null ? null : (string)item.Tag;
                if (item != null && SelectionChanged != null)
                {
                    SelectionChanged(SelectedPath, EventArgs.Empty);
                }
            };
            Content = tree;
        }

        public void InitializeWithFilterString(string path, string filter)
        {
            patterns = filter.Split('|').Where((part, i) => i % 2 == 1).SelectMany(p => p.Split(';')).ToArray();
            InitializationComponent(path);
        }

        public void InitializationComponent(string path)
        {
            tree.Items.Clear();
            if (Directory.Exists(path))
            {
                AddChildren(tree.Items, path);
            }
        }

        /// <summary>Opens the top-level item of that name, and selects it when select is true.</summary>
        public void OpenItem(string name, bool select)
        {
            foreach (TreeViewItem item in tree.Items)
            {
                if (string.Equals((string)item.Header, name, StringComparison.OrdinalIgnoreCase))
                {
                    item.IsExpanded = true;
                    item.IsSelected = select;
                    item.BringIntoView();
                }
            }
        }

        private void AddChildren(ItemCollection items, string dir)
        {
            foreach (string sub in Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
            {
                TreeViewItem item = CreateItem(sub, FileSystemObjectType.Folder);
                item.Items.Add(null); // loaded on first expand
                item.Expanded += Folder_Expanded;
                items.Add(item);
            }
            IEnumerable<string> files = patterns.SelectMany(p => Directory.GetFiles(dir, p)).Distinct();
            foreach (string file in files.OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                items.Add(CreateItem(file, FileSystemObjectType.File));
            }
        }

        private static TreeViewItem CreateItem(string path, FileSystemObjectType type)
        {
            return new TreeViewItem { Header = Path.GetFileName(path), Tag = path, DataContext = type };
        }

        private void Folder_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            if (item.Items.Count == 1 && item.Items[0] == null)
            {
                item.Items.Clear();
                AddChildren(item.Items, (string)item.Tag);
            }
        }
    }
}
