namespace ApkHelper.Library
{
    public static class AnalysisSmaliCode
    {
        /// <summary>
        /// The first register an invoke line passes ("invoke-super {p0, p1}, ..." gives "p0",
        /// "invoke-virtual/range {v2 .. v4}, ..." gives "v2"): the object the method is called on.
        /// "" when the line passes none.
        /// </summary>
        public static string getLocalVarNameFromLine(string line)
        {
            int begin = line.IndexOf('{');
            int end = line.IndexOf('}');
            if (begin < 0 || end <= begin + 1)
            {
                return "";
            }
            return line.Substring(begin + 1, end - begin - 1).Split(',', ' ')[0].Trim();
        }
    }
}
