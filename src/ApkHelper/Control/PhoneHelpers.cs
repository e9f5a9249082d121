using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ApkHelper.Control
{
    /// <summary>The phone folder of a node of the file explorer's tree.</summary>
    public static class TreeViewHelper
    {
        public static string GetCurItemPath(TreeViewItem item)
        {
            return item.Tag as string ?? "";
        }

        public static void SetCurItemPath(TreeViewItem item, string path)
        {
            item.Tag = path;
        }
    }

    public static class AppLauncher
    {
        /// <summary>Opens a local file with its program, or a folder in the file manager; throws when it can't be opened.</summary>
        public static void OpenFileOrDir(string path)
        {
            System.Diagnostics.Process.Start(path);
        }
    }

    public static class UIHelper
    {
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return (T)parent;
        }
    }

    public static class BindTarget
    {
        /// <summary>The apps chosen to merge (an ApkHelper.Model.CMergeAPK).</summary>
        public static object MergeAPK = new ApkHelper.Model.CMergeAPK();
    }
}
