using ApkHelper;
using System.Windows;

/// <summary>The WPF calls of Common.Common.cs, kept apart so the repairs run without WPF.</summary>
public partial class Common
{
    /// <summary>Hides the busy overlay of the main window.</summary>
    public static void StopLoading(MainWindow w)
    {
        if (w != null)
        {
            w.SetLoading(false);
        }
    }

    private static void ShowUnrepairable(string message)
    {
        MessageBox.Show(message);
        StopLoading(MainWindow.mainWindow);
    }
}
