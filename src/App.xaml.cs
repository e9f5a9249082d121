using System.Windows;

namespace ApkHelper
{
    /// <summary>The program: it starts MainWindow (App.xaml StartupUri).</summary>
    public partial class App : Application
    {
    }
}
