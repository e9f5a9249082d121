public static class SupportTools
{
    /// <summary>Opens the page in the system's browser.</summary>
    public static void OpenUrl(string url)
    {
        ApkHelper.View.OpenUrlHelper.OpenUrlInNewWindow(url);
    }
}
