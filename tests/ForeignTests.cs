/*
 * Drives the foreign-futures client end to end against the broker the fixture runs. Each fact logs
 * in, waits for the library's connection flag, sets contract prices through Price, then sends
 * requests and waits for the reply, match, account or error event it expects. Event handlers
 * append to plain lists under a lock on that list, and Wait takes the same lock, so reads never
 * overlap an Add. Logout sits in a finally block so a failed assertion still ends the session. The
 * last fact sends its orders through the OrderConnection facade and checks its execution reports
 * and recovery count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Broker;
using RENVORIO;
using SpeedyAPI;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Jobs 13, 14, 15 and 18 (foreign): orders, account, quote connection and the Speedy facade.</summary>
    public class ForeignTests
    {
        /// <summary>
        /// Sends an "fprice" control message through DomesticQuoteTests.Control to set a contract's
        /// price at the broker. Fills in these tests happen when this price crosses a resting limit
        /// or when a market order is priced.
        /// </summary>
        static void Price(string symbol, string ym, decimal price)
        {
            DomesticQuoteTests.Control("fprice", new { exchange = "CME", symbol, ym, price });
        }

        /// <summary>
        /// Builds a rest-of-day order on a fixed exchange and maturity with the open flag set.
        /// Callers can set the second-leg fields on the result to turn it into a spread.
        /// </summary>
        static FTrade.OrderObject Order(string account, string symbol, FTrade.SideEnum bs, FTrade.OrderTypeEnum type, decimal price, int qty, string note)
        {
            return new FTrade.OrderObject
            {
                ACTNO = account, EXCHANGE = "CME", SYMBOL = symbol, MATURITYMONTHYEAR = "202606", PUTORCALL = FTrade.CPEnum.Future, BS = bs,
                ORDERTYPE = type, PRICE = price, ORDERQTY = qty, TIMEINFORCE = FTrade.TimeInForceEnum.ROD, OPENCLOSE = FTrade.OpenCloseEnum.Y, NOTE = note
            };
        }

        /// <summary>
        /// Polls through BrokerFixture.WaitUntil and returns the newest matching item. The class
        /// constraint lets null stand for "not found", so if WaitUntil gives up the caller gets
        /// null and fails on its next assertion.
        /// </summary>
        static T Wait<T>(List<T> list, Func<T, bool> match) where T : class
        {
            T found = null;
            // The assignment inside the predicate keeps the item that passed the check while the
            // lock was held, so no second lookup is needed. LastOrDefault makes repeated statuses
            // for one order resolve to the latest one.
            BrokerFixture.WaitUntil(() => { lock (list) return (found = list.LastOrDefault(match)) != null; });
            return found;
        }

        /// <summary>
        /// A buy limit at 4990 rests below the price of 5000. It is accepted with 3 lots open,
        /// repriced to 4995, cut by 1 to 2 lots, and then filled when the price falls to 4994.
        /// </summary>
        [Fact]
        public void OrdersAreChangedDecreasedFilledCancelledAndQueried()
        {
            string message;
            var api = BrokerFixture.Login("8888002", "pass002", out message);
            try
            {
                Assert.Equal("登入成功!", message);
                var f = api.FTradeLib;
                var replies = new List<FTrade.ReplyData>();
                var matches = new List<FTrade.MatchData>();
                f.OnReply += r => { lock (replies) replies.Add(r); };
                f.OnMatch += m => { lock (matches) matches.Add(m); };
                Assert.True(BrokerFixture.WaitUntil(() => f.IsConnected));
                Price("ES", "202606", 5000);

                var sent = f.Order(Order("9800021", "ES", FTrade.SideEnum.Buy, FTrade.OrderTypeEnum.Limit, 4990, 3, "t13"));
                Assert.True(sent.ISSEND, sent.ERRORMSG);
                // The order number is unknown until acceptance, so the acceptance reply is matched
                // by SEQ. Later replies are matched by that order number and a status code.
                var accepted = Wait(replies, r => r.SEQ == sent.SEQ && r.STATUSCODE == "0000");
                Assert.Equal("t13", accepted.NOTE);
                Assert.Equal(3, accepted.NOMATCHQTY);

                var change = new FTrade.ReplaceObject { ReplaceType = FTrade.ReplaceTypeEnum.ChangePrice, ACTNO = "9800021", ORDERNO = accepted.ORDERNO, PRICE = 4995 };
                Assert.True(f.ReplaceOrder(change).ISSEND);
                Assert.Equal(4995m, Wait(replies, r => r.ORDERNO == accepted.ORDERNO && r.STATUSCODE == "0006").PRICE);
                var decrease = new FTrade.ReplaceObject { ReplaceType = FTrade.ReplaceTypeEnum.Decrease, ACTNO = "9800021", ORDERNO = accepted.ORDERNO, ORDERQTY = 1 };
                Assert.True(f.ReplaceOrder(decrease).ISSEND);
                Assert.Equal(2, Wait(replies, r => r.ORDERNO == accepted.ORDERNO && r.STATUSCODE == "0001").NOMATCHQTY);

                Price("ES", "202606", 4994);
                var fill = Wait(matches, m => m.ORDERNO == accepted.ORDERNO);
                Assert.Equal(2, fill.MATCHQTY);
                Assert.Equal(4994m, fill.MATCHPRICE);
                Assert.Equal(2, Wait(replies, r => r.ORDERNO == accepted.ORDERNO && r.STATUSCODE == "0004").LASTMATCHQTY);

                // A calendar spread's live fill carries each leg's price.
                Price("ES", "202609", 5020.25m);
                var spread = Order("9800021", "ES", FTrade.SideEnum.Buy, FTrade.OrderTypeEnum.Market, 0, 1, "spread");
                spread.SYMBOL2 = "ES"; spread.MATURITYMONTHYEAR2 = "202609"; spread.PUTORCALL2 = FTrade.CPEnum.Future;
                spread.SIDE1 = FTrade.SideEnum.Buy; spread.SIDE2 = FTrade.SideEnum.Sell;
                Assert.True(f.Order(spread).ISSEND);
                var legs = Wait(matches, m => m.NOTE == "spread");
                Assert.Equal(new[] { 4994m, 5020.25m }, new[] { legs.PRICE1, legs.PRICE2 });

                var far = f.Order(Order("9800021", "ES", FTrade.SideEnum.Sell, FTrade.OrderTypeEnum.Limit, 6000, 1, "far"));
                string farNo = Wait(replies, r => r.SEQ == far.SEQ && r.STATUSCODE == "0000").ORDERNO;
                Assert.True(f.ReplaceOrder(new FTrade.ReplaceObject { ReplaceType = FTrade.ReplaceTypeEnum.Cancel, ACTNO = "9800021", ORDERNO = farNo }).ISSEND);
                // A sell limit at 6000 stays far above the market, so it is still open when the
                // cancel is sent, and the cancel reply shows 0 unmatched.
                Assert.Equal(0, Wait(replies, r => r.ORDERNO == farNo && r.STATUSCODE == "0002").NOMATCHQTY);

                var queried = new List<string[]>();
                f.OnQueryReply += (count, no, r) => { lock (queried) queried.Add(new[] { count, no, r.ORDERNO }); };
                f.OnQueryMatch += (count, no, m) => { lock (queried) queried.Add(new[] { count, no, "match " + m.ORDERNO }); };
                // queried is read with no wait after these two calls, so the test expects each
                // query's events to be raised before its call returns.
                f.QueryReply("9800021", "", "", "", "", "");
                f.QueryMatch("9800021", "", "", "", "", "");
                var orders = queried.Where(q => !q[2].StartsWith("match")).ToList();
                var fills = queried.Where(q => q[2].StartsWith("match")).ToList();
                Assert.Contains(orders, q => q[2] == farNo);
                // Each row carries the total and its own 1-based position as strings. With 3
                // orders, the positions read "1", "2", "3" and every count reads "3". Fills are
                // told apart by the "match " prefix the handler adds.
                Assert.Equal(Enumerable.Range(1, orders.Count).Select(i => i.ToString()), orders.Select(q => q[1]));
                Assert.All(orders, q => Assert.Equal(orders.Count.ToString(), q[0]));
                Assert.Contains(fills, q => q[2] == "match " + accepted.ORDERNO);
                Assert.Equal(Enumerable.Range(1, fills.Count).Select(i => i.ToString()), fills.Select(q => q[1]));
            }
            finally
            {
                api.PFCLogout();
            }
        }

        /// <summary>
        /// A market buy of 2 NQ at 20000 must show up in the position, the open-lot detail and the
        /// USD margin. Account values arrive as strings.
        /// </summary>
        [Fact]
        public void AccountReportsMarginPositionAndLotsAfterAFill()
        {
            string message;
            var api = BrokerFixture.Login("8888002", "pass002", out message);
            try
            {
                Assert.Equal("登入成功!", message);
                var f = api.FTradeLib;
                var a = api.FAccountLib;
                var matches = new List<FTrade.MatchData>();
                f.OnMatch += m => { lock (matches) matches.Add(m); };
                Assert.True(BrokerFixture.WaitUntil(() => f.IsConnected && a.IsConnected));
                Price("NQ", "202606", 20000);
                var sent = f.Order(Order("9800021", "NQ", FTrade.SideEnum.Buy, FTrade.OrderTypeEnum.Market, 0, 2, "t14"));
                Assert.True(sent.ISSEND, sent.ERRORMSG);
                Assert.NotNull(Wait(matches, m => m.NOTE == "t14"));

                var positions = new List<FAccount.PositionData>();
                var lots = new List<FAccount.UnLiquidationDetail>();
                var margins = new List<FAccount.MarginData>();
                a.OnPositionData += p => { lock (positions) positions.Add(p); };
                a.OnUnLiquidationDetail += d => { lock (lots) lots.Add(d); };
                a.OnMarginData += m => { lock (margins) margins.Add(m); };
                a.GetPosition("9800021", "CME", "", "NQ");
                a.GetUnLiquidationDetail("9800021", "CME", "", "NQ");
                a.GetMargin("9800021", "USD");
                // p => true takes the latest event of any kind, because one position query is the
                // only source.
                var position = Wait(positions, p => true);
                Assert.Equal("2", position.BOTQTY);
                Assert.Equal("20000", position.MATCHPRICE);
                Assert.Equal("2", Wait(lots, d => true).OTQTY1);
                var margin = Wait(margins, m => true);
                Assert.Equal("USD", margin.CURRENCY);
                // 2 lots at 17000 each require at least 34000 of initial margin.
                Assert.True(decimal.Parse(margin.IAMT) >= 2 * 17000);
                lock (margins) Assert.Single(margins);
            }
            finally
            {
                api.PFCLogout();
            }
        }

        [Fact]
        public void AccountWithoutDataGetsTheErrorEventsAndQuoteConnectsForTheLogin()
        {
            string message;
            var api = BrokerFixture.Login("8888007", "pass007", out message);
            try
            {
                Assert.Equal("登入成功!", message);
                // The quote server lists the login under the user id with a "V" prefix.
                Assert.True(BrokerFixture.WaitUntil(() => BrokerFixture.Broker.ForeignQuoteUsers().Contains("V8888007")));
                // Reflection reads FQuote's private contract list so the test can wait until its
                // size matches the broker's "foreignproducts" contracts.
                var contracts = (IList)typeof(FQuote).GetField("_contractData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(api.FQuoteLib);
                int expected = BrokerFixture.Broker.Data("foreignproducts")["contracts"].Count();
                Assert.True(BrokerFixture.WaitUntil(() => contracts.Count == expected));

                var a = api.FAccountLib;
                var errors = new List<string>();
                a.OnMarginError += (code, msg) => { lock (errors) errors.Add("margin " + code + msg); };
                a.OnPositionError += (code, msg) => { lock (errors) errors.Add("position " + code + msg); };
                a.OnUnLiquidationDetailError += (code, msg) => { lock (errors) errors.Add("detail " + code + msg); };
                Assert.True(BrokerFixture.WaitUntil(() => a.IsConnected));
                // Account 9800071 has no data, so each request should raise its own error event
                // with code "1". The errors are sorted before comparing because their arrival
                // order is not fixed.
                a.GetMargin("9800071", "");
                a.GetPosition("9800071");
                a.GetUnLiquidationDetail("9800071");
                Assert.True(BrokerFixture.WaitUntil(() => { lock (errors) return errors.Count == 3; }));
                Assert.Equal(new[] { "detail 1查無資料", "margin 1查無資料", "position 1查無資料" }, errors.OrderBy(e => e));
            }
            finally
            {
                api.PFCLogout();
            }
            // This check sits after the finally block, so it runs only when the body passed. It
            // requires the quote server to drop the user once logout is done.
            Assert.True(BrokerFixture.WaitUntil(() => !BrokerFixture.Broker.ForeignQuoteUsers().Contains("V8888007")));
        }

        [Fact]
        public void SpeedyRoutesForeignOrdersAndRecovers()
        {
            var c = new OrderConnection();
            var reports = new List<ExecutionReportMessage>();
            var recovered = new List<int>();
            var logon = new ManualResetEvent(false);
            LogonResultEnum result = LogonResultEnum.lrFailed;
            c.OnExecutionReport += r => { lock (reports) reports.Add(r); };
            c.OnRecoverFinished += n => { lock (recovered) recovered.Add(n); };
            // result is written before Set, so the value read after WaitOne is the one from the
            // logon reply.
            c.OnLogonReply += (msg, r, id) => { result = r; logon.Set(); };
            c.Logon("8888008", "pass008", BrokerFixture.WebService);
            try
            {
                Assert.True(logon.WaitOne(30000));
                Assert.Equal(LogonResultEnum.lrOK, result);
                Assert.True(BrokerFixture.WaitUntil(() => c.FTradeLib.IsConnected));
                Price("ES", "202606", 5000);
                string nid = c.NewOrder(new NewOrderMessage
                {
                    ExchangeCode = "CME", Account = "9800081", Symbol = "ES", MaturityMonthYear = "202606", Market = MarketEnum.mForeignFutures,
                    OrderType = OrderTypeEnum.otLimit, Side = SideEnum.sBuy, TimeInForce = TimeInForceEnum.tifROD, OrderQty = 2, Price = 4900,
                    PositionEffect = PositionEffectEnum.peOpen, Data = "t18"
                });
                // NewOrder returns the NID that identifies the new report. The broker's OrderID
                // from that report is what the replace and cancel messages use.
                var placed = Wait(reports, r => r.NID == nid && r.ExecType == ExecTypeEnum.etNew);
                Assert.Equal("t18", placed.Data);
                Assert.Equal(MarketEnum.mForeignFutures, placed.Market);
                c.ReplaceOrder(new ReplaceOrderMessage { Account = "9800081", Market = MarketEnum.mForeignFutures, OrderID = placed.OrderID, OrderType = OrderTypeEnum.otLimit, Price = 4950, Data = "chg" });
                Assert.Equal(4950.0, Wait(reports, r => r.OrderID == placed.OrderID && r.ExecType == ExecTypeEnum.etReplaced).Price);
                c.CancelOrder(new CancelOrderMessage { Account = "9800081", Market = MarketEnum.mForeignFutures, OrderID = placed.OrderID, Data = "cx" });
                Assert.Equal(OrderStatusEnum.osCanceled, Wait(reports, r => r.OrderID == placed.OrderID && r.ExecType == ExecTypeEnum.etCanceled).OrderStatus);

                c.Recover("", RecoverTypeEnum.rtConfirm, RecoverMarketEnum.rmForeignFutures);
                Assert.True(BrokerFixture.WaitUntil(() => { lock (recovered) return recovered.Count == 1; }));
                // The number OnRecoverFinished reports must equal the count of recover-type
                // reports received.
                lock (reports) Assert.Equal(recovered[0], reports.Count(r => r.MessageType == MessageTypeEnum.mtRecover));
                Assert.NotNull(Wait(reports, r => r.MessageType == MessageTypeEnum.mtRecover && r.OrderID == placed.OrderID && r.OrderStatus == OrderStatusEnum.osCanceled));
            }
            finally
            {
                c.PFCLogout();
            }
        }
    }
}
