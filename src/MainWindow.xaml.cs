using System.Windows;
using System.Windows.Controls;

namespace ApkHelper
{
    /// <summary>
    /// The main window: one tab per screen. Each part of the program adds its tabs here and its
    /// members in a MainWindow.*.cs file beside this one.
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow mainWindow;

        /// <summary>The x:Name of the tab shown now.</summary>
        public static string curPanel = "";

        public MainWindow()
        {
            // Set first: the screens made by InitializeComponent read it.
            mainWindow = this;
            InitializeComponent();
            // The output folder the packaging screens list before they first write to it.
            System.IO.Directory.CreateDirectory(Common.packagedDir);
            // The folders adb pulls the phone's APKs and screenshots into (adb pull needs them to exist).
            System.IO.Directory.CreateDirectory(Common.cacheDir);
            System.IO.Directory.CreateDirectory(Common.appDir);
        }

        private void tabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source == tabMain && tabMain.SelectedItem is TabItem tab)
            {
                curPanel = tab.Name;
            }
        }
    }
}
