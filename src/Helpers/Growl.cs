/// <summary>A warning shown to the user.</summary>
public static class Growl
{
    public static void Warning(string msg)
    {
        ApkHelper.Control.MessageBoxHelper.Warning(msg);
    }
}
