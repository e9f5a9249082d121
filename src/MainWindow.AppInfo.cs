using System.Windows.Controls;

namespace ApkHelper
{
    public partial class MainWindow
    {
        /// <summary>Shows the merge screen, whose log follows a merge.</summary>
        public void ShowCommonLog()
        {
            SelectTab(t => t.Name == "tciMergeProject");
        }

        /// <summary>Shows the home screen (the guide).</summary>
        public void ShowGuide()
        {
            SelectTab(t => t.Name == "tciHome");
        }

        /// <summary>Shows the packaging screen.</summary>
        public void ShowMainPanel()
        {
            SelectTab(t => t.Content != null && t.Content.GetType().Name == "PakagePanel");
        }

        /// <summary>false: locks the screens and shows the busy overlay while a worker runs; true: gives them back.</summary>
        public void InstanceUIContainer(bool b)
        {
            tabMain.IsEnabled = b;
            SetLoading(!b);
        }

        private void SelectTab(System.Func<TabItem, bool> match)
        {
            foreach (object item in tabMain.Items)
            {
                if (item is TabItem tab && match(tab))
                {
                    tabMain.SelectedItem = tab;
                    return;
                }
            }
        }
    }
}
