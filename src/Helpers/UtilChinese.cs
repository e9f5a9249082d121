using System.Text.RegularExpressions;

public static class UtilChinese
{
    public static bool HasChineseChar(string s)
    {
        return Regex.IsMatch(s, "[\u4e00-\u9fa5]");
    }
}
