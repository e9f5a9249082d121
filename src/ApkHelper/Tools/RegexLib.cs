using System.Text.RegularExpressions;

namespace ApkHelper.Tools
{
    public static class RegexLib
    {
        public static bool IsEmail(string s)
        {
            return Regex.IsMatch(s, @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
        }
    }
}
