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
        public void SetLogoinInfo_ReadsTheUserinfoOfAReply()
        {
            Common.setLogoinInfo(Reply);
            Assert.True(Common.isLogin());
            Assert.Equal("bob", Common.loginUser.UserName);
            Assert.Equal("Bob", Common.loginUser.NickName);
            Assert.Equal("bob@example.com", Common.loginUser.Email);
            Assert.Equal(2, Common.loginUser.MemberType);
            Assert.Equal(new DateTime(2031, 5, 6, 7, 8, 9), Common.loginUser.ExpireTime);
        }

        [Fact]
        public void StoredLogin_HoldsOnlyOnTheMachineOfItsSerial()
        {
            Common.loginUser = null;
            Assert.False(Common.LoadLoginInfo(HelperMethods.Base64Encode(Reply + "||" + "OTHER-SERIAL")));
            Assert.False(Common.isLogin());

            Assert.True(Common.LoadLoginInfo(HelperMethods.Base64Encode(Reply + "||" + HelperMethods.getSerial())));
            Assert.Equal("bob", Common.loginUser.UserName);
        }

        [Theory]
        [InlineData(0, 30, false)]
        [InlineData(1, 30, true)]
        [InlineData(1, -1, false)]
        [InlineData(2, -1, false)]
        [InlineData(3, -1, true)]
        public void CheckPermission_MembershipHoldsUntilItExpires(int type, int days, bool passes)
        {
            Common.loginUser = new Common.UserInfo { UserName = "bob", MemberType = type, ExpireTime = DateTime.Now.AddDays(days) };
            Assert.Equal(passes, Common.CheckPermission());
            if (passes)
            {
                Assert.True(Common.IsCommentPrompt()); // a refusal would show its tip: WPF
            }
            Assert.True(Common.CheckLogin());

            Common.loginUser = null;
            Assert.False(Common.CheckPermission());
        }
    }
}
