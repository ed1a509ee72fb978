/*
 * Exercises domestic order entry and its replies: new orders, decreases, price changes and
 * cancels, fills at the last price, input checks, the working-order table, reconnection, and order
 * and match history. Trader wraps one logged-in session. Its constructor subscribes to order and
 * match replies and waits for the trade connection before any test sends an order. An order's
 * result array carries a sequence number at index 3. Reply waits for the reply with that sequence
 * and a given status code, and the order number it yields drives later changes. Fill tests set the
 * last price on BrokerFixture.Broker before ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using RENVORIO;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Domestic orders through SOLNOBEXTradeAPI against the stand-in broker's trade server (jobs 9 and 10).
    /// User 8888001, account 9800012, product TXFF6; resting orders are priced far from the market and cancelled.
    /// </summary>
    public class DomesticTradeTests
    {
        /// <summary>
        /// Every order goes to this account and product unless a test passes different ones.
        /// </summary>
        const string User = "8888001", Password = "pass001", Account = "9800012", Product = "TXFF6";

        /// <summary>A logged-in API whose order and match replies are collected.</summary>
        class Trader : IDisposable
        {
            public readonly SOLNOBEXTradeAPI Api;
            /// <summary>orderNo, orderStatus, Statuscode, NoMatchQty, orderPrice, note, seq</summary>
            public readonly List<string[]> Replies = new List<string[]>();
            /// <summary>orderNo, MatchPrice, MatchQty, note</summary>
            public readonly List<string[]> Matches = new List<string[]>();

            public Trader()
            {
                string message;
                Api = BrokerFixture.Login(User, Password, out message);
                Assert.Equal("登入成功!", message);
                Api.PFCQueryOrderReply += (investorAcno, orderNo, orderTime, BS, productId, matchQty, NoMatchQty, DelQty, orderStatus, Statuscode, netWorkId, orderPrice, orderQty, OpenOffSetFlag, OrderCondition, dtrade, mdate, productKind, sourcetype, note, seq, tradedate, ORDERKIND) =>
                    { lock (Replies) Replies.Add(new[] { orderNo.Trim(), orderStatus.Trim(), Statuscode, NoMatchQty, orderPrice, note, seq }); };
                Api.PFCQueryMatchReply += (investorAcno, orderNo, matchTime, BS, productId, MatchPrice, MatchQty, netWorkId, productKind, matchseq, foot1, foot2, note, tradedate, ORDERKIND) =>
                    { lock (Matches) Matches.Add(new[] { orderNo.Trim(), MatchPrice, MatchQty, note }); };
                // Orders are only sent once TradeReady reports the trade connection usable; the
                // message names what failed.
                Assert.True(BrokerFixture.TradeReady(Api.DTradeLib), "trade connection");
            }

            /// <summary>Waits for a reply of the order (by its seq, or order number) with the given status code.</summary>
            public string[] Reply(string seqOrOrderNo, string statusCode)
            {
                string[] found = null;
                // LastOrDefault takes the newest reply that matches either the sequence (index 6)
                // or the order number (index 0) together with the status code, so a status seen
                // twice yields the later reply.
                Assert.True(BrokerFixture.WaitUntil(() => { lock (Replies) found = Replies.LastOrDefault(r => (r[6] == seqOrOrderNo || r[0] == seqOrOrderNo) && r[2] == statusCode); return found != null; }),
                    "no reply " + statusCode + " for " + seqOrOrderNo);
                return found;
            }

            public string[] Order(string bs, string price, string qty, string note, string ml = "L")
            {
                // "R", "N", "N" are the order condition, the open/offset flag and the day-trade
                // flag, in the positions NewOrderInputChecksRefuseWithTheirCodes checks; ml
                // defaults to "L", and "M" makes a market order.
                string[] r = Api.PFCNewOrder(Account, Product, bs, price, qty, "R", "N", "N", note, ml);
                // The raw array is returned: index 0 is "True" on acceptance, and index 3 is the
                // sequence used to find replies.
                Assert.Equal("True", r[0]);
                return r;
            }

            public void Dispose() { Api.PFCLogout(); }
        }

        [Fact]
        public void NewDecreaseChangeAndCancelAreEachAnswered()
        {
            using (var t = new Trader())
            {
                string seq = t.Order("B", "10000", "3", "life")[3].Trim();
                // Status 0000 answers the new order and carries the order number used by every
                // later call.
                string orderNo = t.Reply(seq, "0000")[0];
                Assert.Equal(3, t.Api.PFCGetWorkingB(Account, Product));

                Assert.Equal("True", t.Api.PFCDeleteOrder(Account, orderNo, "1", "dec")[0]);
                // Decreasing by one lot gives status 0001 with 2 lots still unmatched.
                Assert.Equal("2", t.Reply(orderNo, "0001")[3]);
                Assert.Equal(2, t.Api.PFCGetWorkingB(Account, Product));

                Assert.Equal("True", t.Api.PFCChangePrice(Account, orderNo, "10100", "R", "chg", "L")[0]);
                // Changing the price gives status 0006 echoing 10100; parsing as decimal lets
                // "10100" and "10100.0" compare equal.
                Assert.Equal(10100m, decimal.Parse(t.Reply(orderNo, "0006")[4]));

                Assert.Equal("True", t.Api.PFCCancelOrder(Account, orderNo, "cxl")[0]);
                // The cancel is answered with status 0002, and the working buy count drops to 0.
                Assert.Equal("刪單成功", t.Reply(orderNo, "0002")[1]);
                Assert.Equal(0, t.Api.PFCGetWorkingB(Account, Product));
            }
        }

        [Fact]
        public void WorkingOrderTableKeepsTheOpenOrdersWhileEnabled()
        {
            using (var t = new Trader())
            {
                // Rows are rendered as orderNo:NoMatchQty joined by spaces, so orders of 3 and 1
                // lots read "<first>:3 <second>:1".
                Func<string> table = () => string.Join(" ", t.Api.GetWorkingOrder().Select().Select(r => r["orderNo"] + ":" + r["NoMatchQty"]));
                // Enabled before the orders are sent, so the table takes them from their replies.
                t.Api.EnableWorkingOrder();
                string first = t.Reply(t.Order("B", "10000", "3", "wo1")[3].Trim(), "0000")[0];
                string second = t.Reply(t.Order("B", "10000", "1", "wo2")[3].Trim(), "0000")[0];
                Assert.True(BrokerFixture.WaitUntil(() => table() == first + ":3 " + second + ":1"), table());

                Assert.Equal("True", t.Api.PFCCancelOrder(Account, second, "")[0]);
                Assert.Equal("True", t.Api.PFCDeleteOrder(Account, first, "1", "")[0]);
                t.Reply(second, "0002");
                t.Reply(first, "0001");
                // After cancelling the second order and decreasing the first by one, only the
                // first remains, with 2 lots.
                Assert.True(BrokerFixture.WaitUntil(() => table() == first + ":2"), table());

                t.Api.DisableWorkingOrder();
                // Disabling empties the table while the order is still working, so it is cancelled
                // next.
                Assert.Equal("", table());
                Assert.Equal("True", t.Api.PFCCancelOrder(Account, first, "")[0]);
                t.Reply(first, "0002");
            }
        }

        [Fact]
        public void MarketOrderFillsAtLastPriceWithItsNoteAndLimitOrderOnALaterTick()
        {
            using (var t = new Trader())
            {
                // Market orders fill at the broker's last price, set here to 17400.
                BrokerFixture.Broker.SetLastPrice(Product, 17400m);
                string seq = t.Order("B", "0", "2", "fill-note", "M")[3].Trim();
                string orderNo = t.Reply(seq, "0000")[0];
                Assert.True(BrokerFixture.WaitUntil(() => { lock (t.Matches) return t.Matches.Any(m => m[0] == orderNo); }), "no fill");
                string[] match = t.Matches.First(m => m[0] == orderNo);
                Assert.Equal(17400m, decimal.Parse(match[1]));
                Assert.Equal("2", match[2]);
                // The note given with the order comes back on the match.
                Assert.Equal("fill-note", match[3]);

                string limitNo = t.Reply(t.Order("S", "17500", "1", "limit")[3].Trim(), "0000")[0];
                // A sell limit at 17500 stays working because the last price is 17400.
                Assert.Equal(1, t.Api.PFCGetWorkingS(Account, Product));
                // Moving the last price up to the limit fills the order, after which the working
                // sell count is 0.
                BrokerFixture.Broker.SetLastPrice(Product, 17500m);
                Assert.True(BrokerFixture.WaitUntil(() => { lock (t.Matches) return t.Matches.Any(m => m[0] == limitNo); }), "limit order not filled on the tick");
                Assert.Equal(0, t.Api.PFCGetWorkingS(Account, Product));
            }
        }

        [Fact]
        public void UnknownProductIsAnsweredWithTheServersErrorReply()
        {
            using (var t = new Trader())
            {
                string seq = t.Api.PFCNewOrder(Account, "ZZZE6", "B", "100", "1", "R", "N", "N", "bad", "L")[3].Trim();
                // ZZZE6 is not a known product; the server still answers, with status 4002 and
                // nothing left unmatched.
                Assert.Equal("0", t.Reply(seq, "4002")[3]);

                // The history says what the reply said: nothing of it is open.
                var open = new List<string>();
                // Subscribed before the history call, keeping only ZZZE6 records.
                t.Api.PFCQueryHOrderReply += (count, recordno, investorAcno, no, orderTime, BS, productId, matchQty, NoMatchQty, DelQty, orderStatus, Statuscode, netWorkId, orderPrice, orderQty, OpenOffSetFlag, OrderCondition, dtrade, mdate, productKind, sourcetype, note, tradedate, ORDERKIND) =>
                    { if (productId == "ZZZE6") open.Add(NoMatchQty); };
                t.Api.PFCDoOrderReplyData(Account, "0", "", "", "", "");
                // Asserted right after the call without a wait, so the history records are
                // expected before PFCDoOrderReplyData returns.
                Assert.NotEmpty(open);
                Assert.All(open, q => Assert.Equal("0", q));
            }
        }

        [Fact]
        public void LowerCaseFlagsAreSentAsTheChecksReadThem()
        {
            using (var t = new Trader())
            {
                var flags = new List<string>();
                t.Api.PFCQueryOrderReply += (investorAcno, orderNo, orderTime, BS, productId, matchQty, NoMatchQty, DelQty, orderStatus, Statuscode, netWorkId, orderPrice, orderQty, OpenOffSetFlag, OrderCondition, dtrade, mdate, productKind, sourcetype, note, seq, tradedate, ORDERKIND) =>
                    { if (note == "lower") lock (flags) flags.Add(Statuscode + " " + OrderCondition + " " + OpenOffSetFlag + " " + dtrade); };
                // Lower-case side and flags are accepted; the reply for note "lower" shows status
                // 0000 and the display forms of the flags, with "f" becoming FOK.
                Assert.Equal("True", t.Api.PFCNewOrder(Account, Product, "b", "10000", "1", "f", "n", "n", "lower", "L")[0]);
                // On failure the message lists every flag string seen.
                Assert.True(BrokerFixture.WaitUntil(() => { lock (flags) return flags.Contains("0000 FOK 新倉 非當沖"); }), string.Join("|", flags));
            }
        }

        [Fact]
        public void NewOrderInputChecksRefuseWithTheirCodes()
        {
            using (var t = new Trader())
            {
                // Each call fails a single input check, and index 1 holds its code; side "X" gives
                // MSG000.
                Assert.Equal("CheckMessage.MSG000", t.Api.PFCNewOrder(Account, Product, "X", "100", "1", "R", "N", "N", "", "L")[1]);
                // A blank price gives MSG005.
                Assert.Equal("CheckMessage.MSG005", t.Api.PFCNewOrder(Account, Product, "B", " ", "1", "R", "N", "N", "", "L")[1]);
                // A quantity of zero gives MSG009, while a non-numeric or fractional quantity
                // gives MSG004.
                Assert.Equal("CheckMessage.MSG009", t.Api.PFCNewOrder(Account, Product, "B", "100", "0", "R", "N", "N", "", "L")[1]);
                Assert.Equal("CheckMessage.MSG004", t.Api.PFCNewOrder(Account, Product, "B", "100", "x", "R", "N", "N", "", "L")[1]);
                Assert.Equal("CheckMessage.MSG004", t.Api.PFCNewOrder(Account, Product, "B", "100", "1.5", "R", "N", "N", "", "L")[1]);
                // An unknown order condition gives MSG001; an unknown open/offset flag or
                // day-trade flag both give MSG002.
                Assert.Equal("CheckMessage.MSG001", t.Api.PFCNewOrder(Account, Product, "B", "100", "1", "Q", "N", "N", "", "L")[1]);
                Assert.Equal("CheckMessage.MSG002", t.Api.PFCNewOrder(Account, Product, "B", "100", "1", "R", "Q", "N", "", "L")[1]);
                Assert.Equal("CheckMessage.MSG002", t.Api.PFCNewOrder(Account, Product, "B", "100", "1", "R", "N", "Q", "", "L")[1]);
                // An account outside this user's accounts fails with "False" and a code under
                // Message instead of CheckMessage.
                string[] other = t.Api.PFCNewOrder("9800099", Product, "B", "100", "1", "R", "N", "N", "", "L");
                Assert.Equal(new[] { "False", "Message.MSG005" }, other.Take(2).ToArray());
                // Cancelling an order number that does not exist gives MSG008.
                Assert.Equal("CheckMessage.MSG008", t.Api.PFCCancelOrder(Account, "NONE1", "")[1]);
            }
        }

        [Fact]
        public void WorkingOrderIsThereAgainAfterLogoutAndLogin()
        {
            string orderNo;
            using (var t = new Trader())
                orderNo = t.Reply(t.Order("S", "30000", "2", "keep")[3].Trim(), "0000")[0];
            using (var t = new Trader())
            {
                // The new session reloads working orders after login; the wait covers that load.
                Assert.True(BrokerFixture.WaitUntil(() => t.Api.PFCGetWorkingS(Account, Product) == 2), "working order not reloaded");
                // Cancelling here keeps the order from staying open into later tests.
                Assert.Equal("True", t.Api.PFCCancelOrder(Account, orderNo, "")[0]);
                t.Reply(orderNo, "0002");
            }
        }

        [Fact]
        public void TradeConnectionIsListedSwitchedAndItsDropReported()
        {
            using (var t = new Trader())
            {
                Assert.Equal(new[] { "Trade1", "Trade2" }, t.Api.PFCGetTradeConnection());
                Assert.Equal("Trade1", t.Api.CurrentTradeConnection);
                t.Api.PFCSetTradeConnection("Trade2");
                // The switch takes effect asynchronously, so the wait checks both the connection
                // name and the socket.
                Assert.True(BrokerFixture.WaitUntil(() => t.Api.CurrentTradeConnection == "Trade2" && t.Api.TradeSocketRunning), "not switched");

                string error = null;
                t.Api.PFCTradeConnectoinError += msg => error = msg;
                // The handler is already attached; this control call drops the trade connection
                // for one second.
                new WebClient().UploadString("http://" + BrokerFixture.WebService + "/control/dtrade-drop", "{\"seconds\":1}");
                Assert.True(BrokerFixture.WaitUntil(() => error != null), "no PFCTradeConnectoinError");
                Assert.Equal("交易連線斷線", error);
                // The library reconnects without being asked.
                Assert.True(BrokerFixture.WaitUntil(() => t.Api.TradeSocketRunning), "not reconnected");
            }
        }

        [Fact]
        public void OrderAndMatchHistoryComeOneRecordPerCall()
        {
            using (var t = new Trader())
            {
                BrokerFixture.Broker.SetLastPrice(Product, 17450m);
                // A market sell of one lot at the last price of 17450.
                string orderNo = t.Reply(t.Order("S", "0", "1", "hist", "M")[3].Trim(), "0000")[0];
                Assert.True(BrokerFixture.WaitUntil(() => { lock (t.Matches) return t.Matches.Any(m => m[0] == orderNo); }), "no fill");

                var orders = new List<string[]>();
                t.Api.PFCQueryHOrderReply += (count, recordno, investorAcno, no, orderTime, BS, productId, matchQty, NoMatchQty, DelQty, orderStatus, Statuscode, netWorkId, orderPrice, orderQty, OpenOffSetFlag, OrderCondition, dtrade, mdate, productKind, sourcetype, note, tradedate, ORDERKIND) =>
                    orders.Add(new[] { count, recordno, no, Statuscode, note });
                t.Api.PFCDoOrderReplyData(Account, "0", "", "", "", "");
                // Record numbers run from 1 to n in order, and every record carries the total n as
                // its count.
                Assert.Equal(Enumerable.Range(1, orders.Count).Select(i => i.ToString()), orders.Select(o => o[1]));
                Assert.All(orders, o => Assert.Equal(orders.Count.ToString(), o[0]));
                // The filled order appears with status 0004 and its note.
                Assert.Contains(orders, o => o[2] == orderNo && o[3] == "0004" && o[4] == "hist");

                var matches = new List<string[]>();
                t.Api.PFCQueryHMatchReply += (count, recordno, investorAcno, no, matchTime, BS, productId, MatchPrice, MatchQty, netWorkId, productKind, matchseq, foot1, foot2, tradedate, ORDERKIND) =>
                    matches.Add(new[] { count, recordno, no, MatchPrice, MatchQty });
                // Match history uses the same numbering; the fill shows price 17450 and quantity
                // 1.
                t.Api.PFCDoMatchReplyData(Account, "0", "", "", "", "");
                Assert.Equal(Enumerable.Range(1, matches.Count).Select(i => i.ToString()), matches.Select(m => m[1]));
                Assert.Contains(matches, m => m[2] == orderNo && decimal.Parse(m[3]) == 17450m && m[4] == "1");
            }
        }
    }
}
