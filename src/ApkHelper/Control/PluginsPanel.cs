using System;
using System.Windows;
using System.Windows.Controls;
using ApkHelper.Library;

namespace ApkHelper.Control
{
    /// <summary>
    /// The plugins of Common.pluginDir beside the editor. Inserting raises OnInsertCode with the
    /// chosen PluginInfo as sender (null when none is chosen): EventArgs.Empty from the button
    /// (the editor asks first), null from InsertSelectedCode (the editor found the place itself).
    /// </summary>
    public class PluginsPanel : UserControl
    {
        public event EventHandler OnInsertCode;

        private readonly ListBox pluginList = new ListBox { DisplayMemberPath = "Title", MinWidth = 160 };

        private readonly TextBlock abstractText = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(2) };

        public PluginsPanel()
        {
            Button insertButton = new Button { Content = "插入代码", Margin = new Thickness(2) };
            insertButton.Click += (s, e) => RaiseInsertCode(EventArgs.Empty);
            pluginList.SelectionChanged += (s, e) =>
                abstractText.Text = pluginList.SelectedItem == null ? "" : PluginHelper.GetSmaliCodeAbstract((PluginInfo)pluginList.SelectedItem);
            pluginList.MouseDoubleClick += (s, e) => RaiseInsertCode(EventArgs.Empty);
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(insertButton, Dock.Bottom);
            DockPanel.SetDock(abstractText, Dock.Bottom);
            dock.Children.Add(insertButton);
            dock.Children.Add(abstractText);
            dock.Children.Add(pluginList);
            Content = dock;
            Loaded += (s, e) =>
            {
                if (pluginList.ItemsSource == null)
                {
                    pluginList.ItemsSource = PluginHelper.GetPlugins(Common.pluginDir);
                }
            };
        }

        private void RaiseInsertCode(EventArgs e)
        {
            if (OnInsertCode != null)
            {
                OnInsertCode(pluginList.SelectedItem as PluginInfo, e);
            }
        }

        /// <summary>Inserts the chosen plugin at the place the editor has set.</summary>
        public void InsertSelectedCode()
        {
            RaiseInsertCode(null);
        }

        /// <summary>Runs on the editor's worker thread: puts the plugin into the open project.</summary>
        public void InsertCode2SmaliByConfig(PluginInfo info)
        {
            PluginHelper.InsertCode(info, SelectApkPanel.apkSourcePath);
        }
    }
}
