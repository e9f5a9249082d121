using System;
using ApkHelper.Windows;
using Xunit;

namespace ApkHelper.Tests
{
    public class AccountTests
    {
        private const string Reply = "<root><success>1</success><Userinfo><UserName>bob</UserName><NickName>Bob</NickName>"
            + "<Email>bob@example.com</Email><MemberType>2</MemberType><ExpireTime>2031-05-06 07:08:09</ExpireTime></Userinfo></root>";

        [Fact]
        public void StoredLogin_AppliesTheUserinfoOfItsReply_OnlyOnTheMachineOfItsSerial()
        {
            Common.loginUser = null;
            Assert.False(Common.LoadLoginInfo(HelperMethods.Base64Encode(Reply + "||" + "OTHER-SERIAL")));
            Assert.False(Common.isLogin());

            Assert.True(Common.LoadLoginInfo(HelperMethods.Base64Encode(Reply + "||" + HelperMethods.getSerial())));
            Assert.Equal("bob", Common.loginUser.UserName);
            Assert.Equal("Bob", Common.loginUser.NickName);
            Assert.Equal("bob@example.com", Common.loginUser.Email);
            Assert.Equal(2, Common.loginUser.MemberType);
            Assert.Equal(new DateTime(2031, 5, 6, 7, 8, 9), Common.loginUser.ExpireTime);
        }

        [Fact]
        public void CheckPermission_MembershipHoldsUntilItExpires_PermanentAlways()
        {
            Assert.False(Member(0, 30));
            Assert.True(Member(2, 30));
            Assert.False(Member(1, -1));
            Assert.True(Member(3, -1));
            Assert.True(Common.IsCommentPrompt()); // a refusal would show its tip: WPF
            Assert.True(Common.CheckLogin());

            Common.loginUser = null;
            Assert.False(Common.CheckPermission());
        }

        private static bool Member(int type, int days)
        {
            Common.loginUser = new Common.UserInfo { UserName = "bob", MemberType = type, ExpireTime = DateTime.Now.AddDays(days) };
            return Common.CheckPermission();
        }
    }
}
