using System.Windows;

/// <summary>A warning shown to the user.</summary>
public static class Growl
{
    public static void Warning(string msg)
    {
        MessageBox.Show(msg, "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
    }
}
