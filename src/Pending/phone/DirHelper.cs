// Placeholder for the "common" area's DirHelper; deleted when that code lands.
public static class DirHelper
{
    public static void CreateDir(string path)
    {
        throw new System.NotImplementedException();
    }

    public static bool IsDirExist(string path)
    {
        throw new System.NotImplementedException();
    }
}
