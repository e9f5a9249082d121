namespace ApkHelper.Tools
{
    public static class Msg
    {
        public static void Warning(string msg)
        {
            ApkHelper.Control.MessageBoxHelper.Warning(msg);
        }
    }
}
