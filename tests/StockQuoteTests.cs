/*
 * Tests the stock quote object taken from a logged-on API. The constructor logs in, waits for the
 * quote connection and flattens each quote event into a space-separated string stored in a shared
 * list, so tests can compare whole strings. Tests push data through the broker's "stock" control
 * and then wait for the matching string. The first number in each string is the event's sequence
 * argument: 0 for pushed data, or the caller's own number for query answers. Dispose logs out
 * after each test, since xUnit builds a new instance for each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENVORIO;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Job 16: stock quotes through SOLNOBEXTradeAPI.SQuoteLib, fed by the broker's control "stock".</summary>
    public class StockQuoteTests : IDisposable
    {
        readonly SOLNOBEXTradeAPI api;
        readonly SQuote quote;
        /// <summary>
        /// Collected event strings; locked because quote events are raised off the test thread.
        /// </summary>
        readonly List<string> got = new List<string>();

        public StockQuoteTests()
        {
            string message;
            // Login hands back the API plus a message, and the test requires the exact success
            // text.
            api = BrokerFixture.Login("8888003", "pass003", out message);
            Assert.Equal("登入成功!", message);
            quote = api.SQuoteLib;
            // Handlers are attached and items registered only after the quote side reports
            // connected.
            Assert.True(BrokerFixture.WaitUntil(() => quote.IsConnected));
            // Booleans render as True or False, in the order reference, raise, No10Flag,
            // BuyAfterFlag, ReMatchSecond; this gives expected strings such as "600 660 False True
            // 5".
            quote.OnTickBaseData += (seq, d) => Add(seq + " base " + d.StockCode + " " + d.StockName + " " + d.ReferencePrice + " " + d.RaisePrice + " " + d.No10Flag + " " + d.BuyAfterFlag + " " + d.ReMatchSecond);
            // Best price and volume arrays are joined with commas; empty arrays leave empty
            // fields, which produces the trailing spaces in "0 tick 6488 09000100 True 480 0   ".
            quote.OnTickData += (seq, d) => Add(seq + " tick " + d.StockCode + " " + d.Time + " " + d.Status + " " + d.Price + " " + d.Volume + " " + string.Join(",", d.BestBuyPrice) + " " + string.Join(",", d.BestBuyVolume) + " " + string.Join(",", d.BestSellPrice));
            quote.OnTickDataOpenclose += (seq, d) => Add(seq + " ohlc " + d.StockCode + " " + d.Price + " " + d.TotalVolume);
            quote.OnTickIndexData += (seq, d) => Add(seq + " index " + d.Type + " " + string.Join(",", d.IndexValue));
            quote.OnTickTWIndexData += (seq, d) => Add(seq + " twindex " + d.IndexCode + " " + d.IndexName + " " + d.IndexValue);
        }

        public void Dispose()
        {
            api.PFCLogout();
        }

        void Add(string s)
        {
            lock (got) got.Add(s);
        }

        bool Got(string s)
        {
            // True once the exact string has been collected, as judged by WaitUntil.
            return BrokerFixture.WaitUntil(() => { lock (got) return got.Contains(s); });
        }

        static void Feed(object body)
        {
            // Sends the body through the shared control helper under the "stock" name.
            DomesticQuoteTests.Feed("stock", body);
        }

        [Fact]
        public void ListedAndOtcItemsRaiseTickOpenCloseAndBaseDataUntilUnregistered()
        {
            // RegItem handles listed codes and RegItemOTC handles OTC codes; GetItemList must
            // return both in registration order.
            quote.RegItem("2330");
            quote.RegItemOTC("6488");
            Assert.Equal(new[] { "2330", "6488" }, quote.GetItemList());

            // The flag "buyFirst" must come out as No10Flag False and BuyAfterFlag True; the query
            // test's "no10" gives the reverse.
            Feed(new { type = "base", code = "2330", name = "台積電", industry = "24", securityType = "ST", reference = 600, raise = 660, fall = 540, flags = new[] { "buyFirst" }, matchCycle = 5 });
            Assert.True(Got("0 base 2330 台積電 600 660 False True 5"));
            // Bids and asks are [price, volume] pairs; they become BestBuyPrice 600,599,
            // BestBuyVolume 10,20 and BestSellPrice 601.
            Feed(new { type = "tick", code = "2330", time = "09000000", price = 601, volume = 5, bids = new[] { new[] { 600, 10 }, new[] { 599, 20 } }, asks = new[] { new[] { 601, 3 } } });
            Assert.True(Got("0 tick 2330 09000000 False 601 5 600,599 10,20 601"));
            // The open-close event follows the tick; only its prefix up to price 601 is checked,
            // so TotalVolume is not pinned.
            Assert.True(BrokerFixture.WaitUntil(() => { lock (got) return got.Any(s => s.StartsWith("0 ohlc 2330 601 ")); }));
            // trial true shows as Status True; with no bids or asks, all three array fields are
            // empty.
            Feed(new { market = "OTC", type = "tick", code = "6488", time = "09000100", trial = true, price = 480, volume = 0 });
            Assert.True(Got("0 tick 6488 09000100 True 480 0   "));

            quote.UnRegItem("2330");
            quote.UnRegItemOTC("6488");
            Assert.Empty(quote.GetItemList());
            // After unregistering, the control reply's "sent" field for a new tick on the code
            // must drop to 0; WaitUntil repeats the call until it does.
            Assert.True(BrokerFixture.WaitUntil(() => (int)DomesticQuoteTests.Control("stock", new { type = "tick", code = "2330", price = 602, volume = 1 })["sent"] == 0));
            Assert.True(BrokerFixture.WaitUntil(() => (int)DomesticQuoteTests.Control("stock", new { market = "OTC", type = "tick", code = "6488", price = 481, volume = 1 })["sent"] == 0));
        }

        [Fact]
        public void IndexSubscriptionsRaiseBatchAndSingleIndexData()
        {
            // Both batch index registrations show up as one "INDEX" entry, followed by each TW
            // index code.
            quote.RegItemIndex();
            quote.RegItemIndexOTC();
            quote.RegItemTWIndex("t00");
            quote.RegItemTWIndexOTC("o00");
            Assert.Equal(new[] { "INDEX", "t00", "o00" }, quote.GetItemList());

            // Batch values arrive in one event, with Type Public for the listed market and OTC for
            // the OTC market.
            Feed(new { type = "index", values = new[] { 17000.5, 250.25 } });
            Assert.True(Got("0 index Public 17000.5,250.25"));
            Feed(new { market = "OTC", type = "index", values = new[] { 200.5 } });
            Assert.True(Got("0 index OTC 200.5"));
            Feed(new { type = "twindex", code = "t00", name = "加權指數", value = 17000.5 });
            Assert.True(Got("0 twindex t00 加權指數 17000.5"));
            Feed(new { market = "OTC", type = "twindex", code = "o00", name = "櫃買指數", value = 200.5 });
            Assert.True(Got("0 twindex o00 櫃買指數 200.5"));

            // The single UnRegItemIndex call must be enough to remove the "INDEX" entry before the
            // list is checked empty.
            quote.UnRegItemIndex();
            quote.UnRegItemTWIndex("t00");
            quote.UnRegItemTWIndexOTC("o00");
            Assert.Empty(quote.GetItemList());
        }

        [Fact]
        public void QueriesAnswerWithTheKeptRecords()
        {
            // Control sends these records directly, with no item registered; the later queries
            // must answer from them.
            DomesticQuoteTests.Control("stock", new { type = "base", code = "1101", name = "台泥", industry = "01", securityType = "ST", reference = 40, raise = 44, fall = 36, flags = new[] { "no10" }, matchCycle = 5 });
            DomesticQuoteTests.Control("stock", new { type = "tick", code = "1101", time = "10000000", price = 40.5, volume = 7, bids = new[] { new[] { 40.4, 1 } }, asks = new[] { new[] { 40.6, 2 } } });
            DomesticQuoteTests.Control("stock", new { market = "OTC", type = "index", values = new[] { 199.5 } });
            DomesticQuoteTests.Control("stock", new { market = "OTC", type = "twindex", code = "o01", name = "櫃買50", value = 99.5 });

            // Each query passes its own sequence number, 5 to 9, which comes back first in its
            // answer and sets it apart from pushed data marked 0.
            quote.GetLastTickBaseData(5, "1101");
            quote.GetLastTickData(6, "1101");
            quote.GetLastTickDataOpenclose(7, "1101");
            quote.GetIndexDataOTC(8);
            quote.GetIndexTWDataOTC(9, "o01");
            // "no10" gives No10Flag True and BuyAfterFlag False.
            Assert.True(Got("5 base 1101 台泥 40 44 True False 5"));
            Assert.True(Got("6 tick 1101 10000000 False 40.5 7 40.4 1 40.6"));
            Assert.True(BrokerFixture.WaitUntil(() => { lock (got) return got.Any(s => s.StartsWith("7 ohlc 1101 40.5 ")); }));
            Assert.True(Got("8 index OTC 199.5"));
            Assert.True(Got("9 twindex o01 櫃買50 99.5"));
        }

        [Fact]
        public void ServerCanBeChosenFromTheList()
        {
            // Info1 is the default server; after switching by name the test waits for IsConnected
            // again before registering.
            Assert.Equal(new[] { "Info1", "Info2" }, quote.GetServerList());
            Assert.Equal("Info1", quote.Server);
            quote.SetServerByName("Info2");
            Assert.Equal("Info2", quote.Server);
            Assert.True(BrokerFixture.WaitUntil(() => quote.IsConnected));
            quote.RegItem("2317");
            // A tick on the newly chosen server, with no bids or asks, must still reach the
            // handler.
            Feed(new { type = "tick", code = "2317", time = "11000000", price = 100, volume = 1 });
            Assert.True(Got("0 tick 2317 11000000 False 100 1   "));
        }
    }
}
