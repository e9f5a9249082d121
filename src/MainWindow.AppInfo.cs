namespace ApkHelper
{
    public partial class MainWindow
    {
        /// <summary>Shows the merge screen, whose log follows a merge.</summary>
        public void ShowCommonLog()
        {
            ChangeMainPanel("tciMergeProject");
        }

        /// <summary>Shows the home screen (the guide).</summary>
        public void ShowGuide()
        {
            ChangeMainPanel("tciHome");
        }

        /// <summary>Shows the packaging screen.</summary>
        public void ShowMainPanel()
        {
            ChangeMainPanel("tciPakagePanel");
        }

        /// <summary>false: locks the screens and shows the busy overlay while a worker runs; true: gives them back.</summary>
        public void InstanceUIContainer(bool b)
        {
            tabMain.IsEnabled = b;
            SetLoading(!b);
        }
    }
}
