/*
 * Logs in through BrokerFixture.Login, which returns the API object and the status message. The
 * facts check the fields that login fills from the web service, the logout status and flag, a
 * second login on the same object, refused logins and a second user's sign id.
 */
using System.Collections.Generic;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Job 1: log in and out against the stand-in broker's web service.</summary>
    public class LoginTests
    {
        [Fact]
        public void LoginSetsTheUserAndServersAndLogoutSaysSo()
        {
            string message;
            var api = BrokerFixture.Login("8888001", "pass001", out message);
            string logout = null;
            try
            {
                Assert.Equal("登入成功!", message);
                Assert.True(api.loginStatusFlag);
                Assert.Equal("A100000001", api.SignId);
                Assert.Equal(new[] { "9800011", "9800012" }, api.UserOrderSet);
                Assert.Equal("127.0.0.1", api.TradeServerIp);
                // Ports are compared as strings against the first "dtrade" and "dquote" entries of
                // the broker settings.
                Assert.Equal(BrokerFixture.Broker.Settings["dtrade"][0].ToString(), api.TradeServerPort);
                Assert.Equal("127.0.0.1", api.MarketInfoServerIp);
                Assert.Equal(BrokerFixture.Broker.Settings["dquote"][0].ToString(), api.MarketInfoServerPort);
            }
            finally
            {
                // The handler is subscribed only here, so the only status it can capture is the
                // one from logout.
                api.PFCloginStatus += msg => logout = msg;
                api.PFCLogout();
            }
            Assert.Equal("登出成功!", logout);
            Assert.False(api.loginStatusFlag);
        }

        [Fact]
        public void LoggingInAgainOnALoggedInObjectStartsANewSession()
        {
            string message;
            var api = BrokerFixture.Login("8888001", "pass001", out message);
            try
            {
                var statuses = new List<string>();
                // The handler is added after the first login, so exactly one status is expected,
                // from the second login.
                api.PFCloginStatus += statuses.Add;
                api.PFCLogin("8888001", "pass001", BrokerFixture.WebService);
                Assert.Equal(new[] { "登入成功!" }, statuses);
                Assert.True(api.loginStatusFlag);
            }
            finally
            {
                api.PFCLogout();
            }
        }

        /// <summary>
        /// A refused login leaves the flag false, and since no session opened there is no logout.
        /// </summary>
        [Theory]
        [InlineData("8888001", "wrong", "密碼錯誤!")]
        [InlineData("8888001", "", "密碼不能為空!")]
        [InlineData("8888005", "pass005", "無法使用API!")]
        public void LoginIsRefused(string userid, string password, string expected)
        {
            string message;
            var api = BrokerFixture.Login(userid, password, out message);
            Assert.Equal(expected, message);
            Assert.False(api.loginStatusFlag);
        }

        [Fact]
        public void CheckmodeOneUserLogsInWithTheCertificateSignature()
        {
            string message;
            var api = BrokerFixture.Login("8888004", "pass004", out message);
            try
            {
                Assert.Equal("登入成功!", message);
                Assert.Equal("A100000004", api.SignId);
            }
            finally
            {
                api.PFCLogout();
            }
        }
    }
}
