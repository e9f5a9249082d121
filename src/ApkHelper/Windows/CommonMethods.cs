namespace ApkHelper.Windows
{
    public static class CommonMethods
    {
        /// <summary>This machine's code, sent with a login: MD5 of its serial.</summary>
        public static string machineCode = HelperMethods.MD5Encrypto(HelperMethods.getSerial());

        /// <summary>Like C's strcmp: true when the two differ.</summary>
        public static bool StrCmp(string a, string b)
        {
            return a != b;
        }
    }
}
