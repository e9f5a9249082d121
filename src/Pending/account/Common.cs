// Placeholder: written by "common" (GetConfig/SetConfig; UserInfo is in Common.5.cs, not yet in the
// build: here only its properties the account code uses, no logic). The integrator deletes this file.
using System;

public partial class Common
{
    public static string GetConfig(string key, string def) { throw new NotImplementedException(); }

    public static void SetConfig(string key, string value) { throw new NotImplementedException(); }

    public class UserInfo
    {
        public string NickName { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public DateTime ExpireTime { get; set; }
        public int MemberType { get; set; }
    }
}
