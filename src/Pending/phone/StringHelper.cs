// Placeholder for the "common" area's StringHelper; deleted when that code lands.
public static class StringHelper
{
    public static bool CompareString(string a, string b)
    {
        throw new System.NotImplementedException();
    }

    public static string GetLastPartOfPath(string path)
    {
        throw new System.NotImplementedException();
    }

    public static string SubStr(string s, int start, int end)
    {
        throw new System.NotImplementedException();
    }
}
