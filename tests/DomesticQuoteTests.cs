/*
 * Tests domestic quote registration, index and high/low feeds, the registration limit, switching
 * the info connection, and MIT conditions. Each test logs user 8888001 in, collects PFCErrorData
 * messages in errors, and waits for the market info socket. Market data is injected by posting to
 * the broker's control endpoints through Control. Feed repeats such a post until the broker's
 * reply counts at least one client that received it. Events arrive off the test thread, so the
 * collected lists are locked and checked through BrokerFixture.WaitUntil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using RENVORIO;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Jobs 6 and 8: domestic quotes and MIT conditions through SOLNOBEXTradeAPI, fed by the broker's control "tick".</summary>
    public class DomesticQuoteTests : IDisposable
    {
        readonly SOLNOBEXTradeAPI api;
        /// <summary>
        /// Holds every PFCErrorData message of the session; the registration-limit test searches it
        /// for the refusal.
        /// </summary>
        readonly List<string> errors = new List<string>();

        public DomesticQuoteTests()
        {
            string message;
            api = BrokerFixture.Login("8888001", "pass001", out message);
            Assert.Equal("登入成功!", message);
            api.PFCErrorData += msg => { lock (errors) errors.Add(msg); };
            // The quote socket can come up after login returns, and every test here needs it.
            Assert.True(BrokerFixture.WaitUntil(() => api.MarketInfoSocketRunning));
        }

        public void Dispose()
        {
            api.PFCLogout();
        }

        /// <summary>POSTs a JSON body to the broker's control endpoint and returns its answer.</summary>
        internal static JObject Control(string name, object body)
        {
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
                return JObject.Parse(web.UploadString("http://" + BrokerFixture.WebService + "/control/" + name, JObject.FromObject(body).ToString()));
        }

        /// <summary>Feeds the tick until the broker delivers it to a client (a registration just sent may not be in yet).</summary>
        internal static void Feed(string control, object body)
        {
            // Each try posts the same tick again, and the wait ends on the first post whose "sent"
            // count is above zero.
            Assert.True(BrokerFixture.WaitUntil(() => (int)Control(control, body)["sent"] > 0));
        }

        [Fact]
        public void RegItemRaisesTradeAndBidOfferTicksUntilUnregistered()
        {
            var trades = new List<string[]>();
            var books = new List<string[]>();
            var before = new List<string[]>();
            api.PFCMarketDataMatch += (string id, string infoTime, string matchTime, string price, string buyCnt, string sellCnt, string qty, string totalQty, ref string[] prices, ref string[] qtys) =>
            { lock (trades) trades.Add(new[] { id, infoTime, matchTime, price, qty, string.Join(",", prices), string.Join(",", qtys) }); };
            api.PFCMarketData += (id, bp1, bp2, bp3, bp4, bp5, bq1, bq2, bq3, bq4, bq5, sp1, sp2, sp3, sp4, sp5, sq1, sq2, sq3, sq4, sq5) =>
            { lock (books) books.Add(new[] { id, bp1, bq1, bp2, bq2, sp1, sq1, sp2 }); };
            api.PFCBMarketDataMatch += (string id, string infoTime, string matchTime, string price, string buyCnt, string sellCnt, string qty, string totalQty, ref string[] prices, ref string[] qtys) =>
            { lock (before) before.Add(new[] { "trade", id, price, qty }); };
            api.PFCBMarketData += (id, bp1, bp2, bp3, bp4, bp5, bq1, bq2, bq3, bq4, bq5, sp1, sp2, sp3, sp4, sp5, sq1, sq2, sq3, sq4, sq5) =>
            { lock (before) before.Add(new[] { "book", id, bp1, sp1 }); };

            api.PFCRegItem("TXFE6");
            // The registration list holds exactly the product just registered.
            Assert.Equal(new[] { "TXFE6" }, api.PFCQueryRegItemList());
            Feed("tick", new { product = "TXFE6", time = "091355123", price = 17480, qty = 2, bids = new[] { new[] { 17479, 3 }, new[] { 17478, 5 } }, asks = new[] { new[] { 17481, 4 } } });
            Assert.True(BrokerFixture.WaitUntil(() => trades.Count > 0 && books.Count > 0));
            // Both times come from the tick's "time"; a single trade gives one-element price and
            // quantity arrays.
            Assert.Equal(new[] { "TXFE6", "091355123", "091355123", "17480", "2", "17480", "2" }, trades.Last());
            // Book levels that were not fed come as "0", so the second ask price reads "0".
            Assert.Equal(new[] { "TXFE6", "17479", "3", "17478", "5", "17481", "4", "0" }, books.Last());
            // A query leaves the registration in place (the snapshot's round trip comes after it on the same connection).
            api.DQuoteLib.QueryItem("TXFE6");
            // After the query, the last trade still reflects the fed tick at 17480.
            Assert.Equal("17480", api.DQuoteLib.GetLastDataTrade("TXFE6").MatchPrice);

            // With before = true, the broker's data is raised through PFCBMarketDataMatch and
            // PFCBMarketData, which record into before, instead of the regular events.
            Feed("tick", new { product = "TXFE6", before = true, price = 17470, qty = 1, bids = new[] { new[] { 17469, 1 } }, asks = new[] { new[] { 17471, 1 } } });
            // The wait is for at least two entries: one trade and one book.
            Assert.True(BrokerFixture.WaitUntil(() => before.Count >= 2));
            Assert.Contains(before, e => e.SequenceEqual(new[] { "trade", "TXFE6", "17470", "1" }));
            Assert.Contains(before, e => e.SequenceEqual(new[] { "book", "TXFE6", "17469", "17471" }));

            api.PFCunRegItem("TXFE6");
            Assert.Empty(api.PFCQueryRegItemList());
            // After unregistering, ticks are posted until the broker reports that none reached a
            // client.
            Assert.True(BrokerFixture.WaitUntil(() => (int)Control("tick", new { product = "TXFE6", price = 17480, qty = 1 })["sent"] == 0));
        }

        [Fact]
        public void RegIndexAndRegHighLowRaiseTheirEvents()
        {
            var index = new List<string[]>();
            var highLow = new List<string[]>();
            api.PFCIndexData += (kind, time, value) => { lock (index) index.Add(new[] { kind, time, value }); };
            api.PFCHighLowData += (id, high, low, time) => { lock (highLow) highLow.Add(new[] { id, high, low, time }); };

            api.PFCRegIndex("TXF", "1");
            Feed("tick", new { index = "TXF", time = "09130512", value = 17500.5 });
            Assert.True(BrokerFixture.WaitUntil(() => index.Count > 0));
            // The index time fed as "09130512" is raised formatted as "09:13:05.12".
            Assert.Equal(new[] { "TXF", "09:13:05.12", "17500.5" }, index.Last());

            // The broker keeps the day's high and low from the trades fed; a new low is sent to the high/low registrations.
            api.PFCRegHighLow("TXO17500Q6");
            // Each try lowers the price by 0.1, so every tick sets a new low for the day; the wait
            // ends when the last high/low event carries the current low.
            decimal low = 90;
            Assert.True(BrokerFixture.WaitUntil(() =>
            {
                low -= 0.1m;
                Control("tick", new { product = "TXO17500Q6", time = "100000000", price = low, qty = 1 });
                return highLow.Count > 0 && highLow.Last()[2] == low.ToString();
            }));
            // The product and the tick's trade time come along with the low.
            Assert.Equal(new[] { "TXO17500Q6", "100000000" }, new[] { highLow.Last()[0], highLow.Last()[3] });
            // The registration list also includes the index and high/low registrations.
            Assert.Equal(new[] { "TXF", "TXO17500Q6" }, api.PFCQueryRegItemList());
        }

        [Fact]
        public void RegItemIsRefusedOverTheUsersLimit()
        {
            // APICounts of the user allow 100 domestic quote registrations.
            for (int i = 0; i < 100; i++) api.PFCRegItem("Q" + i.ToString("D4"));
            Assert.DoesNotContain(errors, e => e.StartsWith("超過註冊檔數"));
            api.PFCRegItem("TXFF6");
            // The 101st registration is refused with the limit appended to the message, and the
            // list stays at 100 without it.
            Assert.Contains("超過註冊檔數100", errors);
            Assert.Equal(100, api.PFCQueryRegItemList().Length);
            Assert.DoesNotContain("TXFF6", api.PFCQueryRegItemList());
        }

        [Fact]
        public void InfoConnectionCanBeSwitchedAndADropIsReported()
        {
            Assert.Equal(new[] { "Info1", "Info2" }, api.PFCGetInfoConnection());
            // Info1 is the current connection right after login.
            Assert.Equal("Info1", api.CurrentInfoConnection);
            api.PFCSetInfoConnection("Info2");
            Assert.Equal("Info2", api.CurrentInfoConnection);
            Assert.True(BrokerFixture.WaitUntil(() => api.MarketInfoSocketRunning));

            var dropped = new List<string>();
            // The handler is attached before the drop so the disconnect message is caught.
            api.PFCMarketInfoConnectoinError += msg => { lock (dropped) dropped.Add(msg); };
            // The reply counts the connections it dropped, and at least one must have been the
            // session's quote connection.
            Assert.True((int)Control("dquote-drop", new { seconds = 0 })["dropped"] > 0);
            Assert.True(BrokerFixture.WaitUntil(() => dropped.Count > 0));
            Assert.Equal("行情連線斷線", dropped[0]);
            // the quote library reconnects by itself
            Assert.True(BrokerFixture.WaitUntil(() => api.MarketInfoSocketRunning));
        }

        [Fact]
        public void LastTradeAndBidOfferComeFromTheQuoteServer()
        {
            // Posted once with Control rather than Feed: nothing is registered, so the reads below
            // do not depend on a delivered tick.
            Control("tick", new { product = "TXFF6", time = "101010100", price = 17455, qty = 3, bids = new[] { new[] { 17454, 6 } }, asks = new[] { new[] { 17456, 7 } } });

            var trade = api.DQuoteLib.GetLastDataTrade("TXFF6");
            Assert.Equal(new[] { "TXFF6", "101010100", "17455", "3" }, new[] { trade.COMMODITYID, trade.MatchTime, trade.MatchPrice, trade.MatchQuantity });
            // A single trade gives a one-element price list.
            Assert.Equal(new[] { "17455" }, trade.MatchPriceData);
            var book = api.DQuoteLib.GetLastDataBidOffer("TXFF6");
            Assert.Equal(new[] { "17454", "6", "17456", "7", "0" }, new[] { book.BP1, book.BQ1, book.SP1, book.SQ1, book.BP2 });
            // For a product with no trade an object still comes back, but its COMMODITYID is null.
            Assert.Null(api.DQuoteLib.GetLastDataTrade("TXFJ6").COMMODITYID);
        }

        [Fact]
        public void MITConditionFiresOnceWhenATickCrossesIt()
        {
            var conditions = new List<string[]>();
            var fired = new List<string[]>();
            api.MITCondition += (count, recordno, id, condition, price) => conditions.Add(new[] { count, recordno, id, condition, price });
            api.MIT += (id, condition, price) => { lock (fired) fired.Add(new[] { id, condition, price }); };

            // Three conditions added and one deleted leave two, listed with count "2" and record
            // numbers "1" and "2".
            api.MITAddCondition("MXFE6", ">", "17600");
            api.MITAddCondition("MXFE6", "<", "17000");
            api.MITAddCondition("MXFE6", "<", "16900");
            api.MITDelCondition("MXFE6", "<", "16900");
            api.GetMITCondition();
            // conditions is asserted right after GetMITCondition without a wait, so its records
            // are expected before that call returns.
            Assert.Equal(new[] { "2|1|MXFE6|>|17600", "2|2|MXFE6|<|17000" }, conditions.Select(c => string.Join("|", c)));

            // 17650 crosses only the ">" 17600 condition.
            Feed("tick", new { product = "MXFE6", price = 17650, qty = 1 });
            // MIT is raised just before the condition is taken off the list.
            Assert.True(BrokerFixture.WaitUntil(() => { conditions.Clear(); api.GetMITCondition(); return fired.Count > 0 && conditions.Count == 1; }));
            Assert.Equal(new[] { "1|1|MXFE6|<|17000" }, conditions.Select(c => string.Join("|", c)));

            // A fired condition is gone: the next tick above it fires nothing, the one below 17000 fires the other.
            Feed("tick", new { product = "MXFE6", price = 17700, qty = 1 });
            Feed("tick", new { product = "MXFE6", price = 16950, qty = 1 });
            Assert.True(BrokerFixture.WaitUntil(() => fired.Count >= 2));
            // Conditions fire in the order they are crossed: 17700 fires nothing new, and 16950
            // fires the "<" 17000 condition.
            Assert.Equal(new[] { "MXFE6|>|17600", "MXFE6|<|17000" }, fired.Select(f => string.Join("|", f)));
        }
    }
}
