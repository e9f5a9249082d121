using System;
using System.Text.RegularExpressions;

namespace ApkHelper.Library
{
    /// <summary>
    /// Small conversions of the editor: the title of a modified tab, \uXXXX escapes to characters.
    /// </summary>
    public static class CastDiscission
    {
        public static void ChangeTabItemTitle(UCTabItemWithClose item, bool modified)
        {
            item.SetModified(modified);
        }

        /// <summary>Turns every \uXXXX escape (four hex digits) into its character.</summary>
        public static string TranslateUnicod2String(string s)
        {
            return Regex.Replace(s, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }
    }
}
