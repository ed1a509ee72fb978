/*
 * Creates the API object directly so that NoticeLib handlers are in place before PFCLogin. The
 * test checks the connect event, the two bulletins sent at login and again on request, and notices
 * published through the broker's "notice" control. A notice must arrive on the user's account key
 * and on the common key but not on another account's key, and logout must disconnect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using RENVORIO;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Job 17: notices and login bulletins through NoticeLib over the RabbitMQ server (stubs/services.sh).</summary>
    public class NoticeTests
    {
        [Fact]
        public void NoticesAndBulletinsReachTheUserUntilLogout()
        {
            var api = new SOLNOBEXTradeAPI();
            int connected = 0, disconnected = 0;
            var notices = new List<SysNotice>();
            var bulletins = new List<SysNotice>();
            string status = null;
            api.NoticeLib.OnConnected += () => Interlocked.Increment(ref connected);
            api.NoticeLib.OnDisconnected += () => Interlocked.Increment(ref disconnected);
            api.NoticeLib.OnNotice += n => { lock (notices) notices.Add(n); };
            api.NoticeLib.OnBulltin += b => { lock (bulletins) bulletins.Add(b); };
            // ?? keeps only the first status, so later statuses cannot overwrite it.
            api.PFCloginStatus += msg => status = status ?? msg;
            api.PFCLogin("8888006", "pass006", BrokerFixture.WebService);
            Assert.True(BrokerFixture.WaitUntil(() => status != null, 30000));
            Assert.Equal("登入成功!", status);
            Assert.Equal(1, connected);
            Assert.True(api.NoticeLib.IsConnected);

            // Login asks for the bulletins once; asking again gets those of the user's two accounts again, not another's.
            Assert.True(BrokerFixture.WaitUntil(() => bulletins.Count == 2));
            lock (bulletins) bulletins.Clear();
            api.NoticeLib.GetLoginBulltins();
            Assert.True(BrokerFixture.WaitUntil(() => bulletins.Count == 2));
            Assert.Equal(new[] { "保證金調整", "系統維護" }.OrderBy(t => t), bulletins.Select(b => b.title).OrderBy(t => t));
            SysNotice margin = bulletins.First(b => b.title == "保證金調整");
            Assert.Equal("12/14起臺指期原始保證金調整為184000元", margin.message);
            Assert.Equal("http://127.0.0.1:18080/notice/1", margin.links.Single().link);

            var notice = new JObject
            {
                ["title"] = "盤中公告", ["message"] = "夜盤延後開盤", ["fontsize"] = 14, ["forecolor"] = "#0000FF",
                ["backgroundcolor"] = "#FFFFFF", ["time"] = "2026/12/13 14:50:00", ["displayidx"] = 3,
                ["links"] = new JArray(new JObject { ["title"] = "詳情", ["link"] = "http://127.0.0.1:18080/notice/2" })
            };
            // The test treats account 9800062 as one of this user's accounts.
            Publish("api.customer.F008888.9800062", notice);
            Assert.True(BrokerFixture.WaitUntil(() => notices.Count == 1));
            SysNotice got = notices[0];
            Assert.Equal(new object[] { "盤中公告", "夜盤延後開盤", 14, "#0000FF", "#FFFFFF", "2026/12/13 14:50:00", 3, "詳情", "http://127.0.0.1:18080/notice/2" },
                new object[] { got.title, got.message, got.fontsize, got.forecolor, got.backgroundcolor, got.time, got.displayidx, got.links[0].title, got.links[0].link });

            // The common key reaches every user; another account's key does not reach this one.
            Publish("api.customer.F008888.9800011", new JObject { ["title"] = "他人" });
            // The same JObject is reused with only its title changed.
            notice["title"] = "全體公告";
            Publish("api.customer.all.all", notice);
            Assert.True(BrokerFixture.WaitUntil(() => notices.Count == 2));
            // The other account's notice is published before the common one. If it had arrived, it
            // would sit between the two titles and this comparison would fail.
            Assert.Equal(new[] { "盤中公告", "全體公告" }, notices.Select(n => n.title));

            Assert.Equal(0, disconnected);
            api.PFCLogout();
            // The check is > 0 rather than 1, so more than one disconnect event still passes.
            Assert.True(disconnected > 0);
            Assert.False(api.NoticeLib.IsConnected);
        }

        static void Publish(string routingKey, JObject notice)
        {
            DomesticQuoteTests.Control("notice", new JObject { ["exchange"] = "notice.normal", ["routingKey"] = routingKey, ["notice"] = notice });
        }
    }
}
