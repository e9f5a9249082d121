using System.IO;

public static class DirHelper
{
    public static string GetCurrentPath(string relative)
    {
        return Common.GetCurrentPath(relative);
    }

    public static void CreateDir(string path)
    {
        Directory.CreateDirectory(path);
    }

    public static bool IsDirExist(string path)
    {
        return Directory.Exists(path);
    }
}
