/*
 * Runs OrderConnection end to end against the broker fixture. Handlers are attached before logon
 * and collect execution reports, logon results and the recovery count into lists. The lists are
 * locked because these events arrive off the test thread. The first test places a limit order,
 * reduces it, reprices it, cancels it, fills a market order at the seeded last price, then
 * recovers and checks the recovered reports. The second test logs on with no subscriber and checks
 * that a repeated logon answers a handler added afterwards exactly once. Each test logs out in
 * finally, so a failed assertion still ends the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpeedyAPI;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The Speedy facade SpeedyAPI.OrderConnection on the domestic path (job 18): user 8888008 (VIPType H), account
    /// 9800081, product MXFE6.
    /// </summary>
    public class SpeedyTests
    {
        /// <summary>
        /// Account and product shared by every order message in this class.
        /// </summary>
        const string Account = "9800081", Product = "MXFE6";

        [Fact]
        public void LogonOrdersAndRecoverRaiseTheirReports()
        {
            var conn = new OrderConnection();
            var reports = new List<ExecutionReportMessage>();
            var logon = new List<LogonResultEnum>();
            int finished = -1;
            conn.OnExecutionReport += r => { lock (reports) reports.Add(r); };
            conn.OnLogonReply += (msg, result, id) => { lock (logon) logon.Add(result); };
            conn.OnRecoverFinished += count => finished = count;
            // Seeds the last price before logon so the market order placed later has a price to
            // fill at; its fill is checked against 17300.
            BrokerFixture.Broker.SetLastPrice(Product, 17300m);
            conn.Logon("8888008", "pass008", BrokerFixture.WebService);
            try
            {
                // Logon is answered asynchronously, so the test waits up to 30000 ms for the first
                // reply before it reads logon[0].
                Assert.True(BrokerFixture.WaitUntil(() => { lock (logon) return logon.Count > 0; }, 30000), "no OnLogonReply");
                Assert.Equal(LogonResultEnum.lrOK, logon[0]);
                Assert.True(BrokerFixture.TradeReady(conn.DTradeLib), "trade connection");

                // Waits for the latest real-time report (mtReal, so recovered reports are
                // excluded) with the given NID and exec type, and fails with a message naming both
                // if none arrives.
                Func<string, ExecTypeEnum, ExecutionReportMessage> report = (id, type) =>
                {
                    ExecutionReportMessage found = null;
                    Assert.True(BrokerFixture.WaitUntil(() => { lock (reports) found = reports.LastOrDefault(r => r.NID == id && r.ExecType == type && r.MessageType == MessageTypeEnum.mtReal); return found != null; }),
                        "no " + type + " for " + id);
                    return found;
                };
                string nid = conn.NewOrder(new NewOrderMessage { Account = Account, Symbol = Product, Market = MarketEnum.mFutures, OrderType = OrderTypeEnum.otLimit,
                    Side = SideEnum.sBuy, TimeInForce = TimeInForceEnum.tifROD, PositionEffect = PositionEffectEnum.peOpen, OrderQty = 3, Price = 10000, Data = "spd" });
                // Replace and cancel must use the OrderID taken from the etNew report; the NID
                // returned by NewOrder is only used to match reports.
                string orderId = report(nid, ExecTypeEnum.etNew).OrderID;

                // OrderQty acts as a reduction here: 3 ordered minus 1 must leave LeavesQty 2, as
                // the next assertion checks.
                conn.ReplaceOrder(new ReplaceOrderMessage { Account = Account, Market = MarketEnum.mFutures, OrderID = orderId, OrderQty = 1, Data = "dec" });
                Assert.Equal(2, report(nid, ExecTypeEnum.etReplaced).LeavesQty);
                // OrderQty 0 together with type, time in force and price 10100 asks for a price
                // change only; the wait below matches by OrderID and the new price instead of
                // going through the report helper.
                conn.ReplaceOrder(new ReplaceOrderMessage { Account = Account, Market = MarketEnum.mFutures, OrderID = orderId, OrderQty = 0,
                    OrderType = OrderTypeEnum.otLimit, TimeInForce = TimeInForceEnum.tifROD, Price = 10100, Data = "chg" });
                Assert.True(BrokerFixture.WaitUntil(() => { lock (reports) return reports.Any(r => r.OrderID == orderId && r.ExecType == ExecTypeEnum.etReplaced && r.Price == 10100); }), "price not replaced");
                conn.CancelOrder(new CancelOrderMessage { Account = Account, Market = MarketEnum.mFutures, OrderID = orderId, Data = "cxl" });
                Assert.True(BrokerFixture.WaitUntil(() => { lock (reports) return reports.Any(r => r.OrderID == orderId && r.ExecType == ExecTypeEnum.etCanceled); }), "not cancelled");

                // IOC market sell of 1 against the seeded last price, so it is expected to fill at
                // 17300.
                string filled = conn.NewOrder(new NewOrderMessage { Account = Account, Symbol = Product, Market = MarketEnum.mFutures, OrderType = OrderTypeEnum.otMarket,
                    Side = SideEnum.sSell, TimeInForce = TimeInForceEnum.tifIOC, PositionEffect = PositionEffectEnum.peOpen, OrderQty = 1, Data = "mkt" });
                Assert.Equal(17300d, report(filled, ExecTypeEnum.etFilled).LastPx);

                // Recovers all report types for the futures market with an empty first argument;
                // OnRecoverFinished passes the number of recovered reports.
                conn.Recover("", RecoverTypeEnum.rtAll, RecoverMarketEnum.rmFutures);
                // finished starts at -1, so a recovery that returns zero reports still counts as
                // finished.
                Assert.True(BrokerFixture.WaitUntil(() => finished >= 0), "no OnRecoverFinished");
                lock (reports)
                {
                    // Only mtRecover reports are counted, because the real-time reports gathered
                    // earlier share the same list.
                    var recovered = reports.Where(r => r.MessageType == MessageTypeEnum.mtRecover).ToList();
                    Assert.Equal(finished, recovered.Count);
                    // The order cancelled earlier must appear among the recovered reports with its
                    // cancelled state.
                    Assert.Contains(recovered, r => r.OrderID == orderId && r.ExecType == ExecTypeEnum.etCanceled);
                }
            }
            finally
            {
                // Logs out even when an assertion fails.
                conn.PFCLogout();
            }
        }

        [Fact]
        public void LogonNeedsNoSubscriberAndLogonAgainAnswersOnce()
        {
            var conn = new OrderConnection();
            conn.Logon("8888008", "pass008", BrokerFixture.WebService);
            try
            {
                // The flag must be set by the time Logon returns, even though no OnLogonReply
                // handler was attached.
                Assert.True(conn.loginStatusFlag);
                var logon = new List<LogonResultEnum>();
                // The handler is attached only after the first logon, so any reply it records
                // comes from the second call.
                conn.OnLogonReply += (msg, result, id) => { lock (logon) logon.Add(result); };
                conn.Logon("8888008", "pass008", BrokerFixture.WebService);
                // Assert.Single fails on both zero and duplicate replies, so the second logon must
                // raise exactly one lrOK.
                Assert.Equal(LogonResultEnum.lrOK, Assert.Single(logon));
            }
            finally
            {
                conn.PFCLogout();
            }
        }
    }
}
