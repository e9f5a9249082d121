namespace ApkHelper
{
    /// <summary>A short notice shown over the main window for a few seconds; safe from worker threads.</summary>
    public static class Notification
    {
        public static void Show(string msg)
        {
            Operate.ShowMessageBoxAsGreenInfo(msg);
        }
    }
}
