// Stand-in for VistaWebService.Tools.SetFingerPrint of the maker's outside library (not to be had):
// the finger print Home sends with a user name is the MD5 the method names, 32 lower-case hex digits.
using System.Security.Cryptography;
using System.Text;

namespace VistaWebService.Tools
{
    public class SetFingerPrint
    {
        public string SetMD5Str(string s)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(s)))
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
