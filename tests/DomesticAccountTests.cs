/*
 * Checks that account queries, margin, combine/net and the unliquidated-position table follow
 * orders that actually fill. Each test logs user 8888009 in through BrokerFixture and moves the
 * market with Tick. It then uses Fill to place a market order and block until the match reply
 * arrives. The constructor's PFCQueryMatchReply handler records those replies in the shared
 * matches list. Query answers come back through events, so each test subscribes its handlers,
 * issues the query, and then either waits with BrokerFixture.WaitUntil or asserts straight away.
 * Dispose logs the session out after every test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using RENVORIO;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Jobs 11 and 12: the domestic account queries and the unliquidated-position table, answered by the stand-in
    /// broker's BOS history service from the fills of orders placed here. User 8888009; each test has its own account.
    /// </summary>
    public class DomesticAccountTests : IDisposable
    {
        readonly SOLNOBEXTradeAPI api;
        /// <summary>
        /// Account, product and price of every match reply, in arrival order; it is locked because
        /// replies are added off the test thread while Fill reads it.
        /// </summary>
        readonly List<string[]> matches = new List<string[]>();

        public DomesticAccountTests()
        {
            string message;
            api = BrokerFixture.Login("8888009", "pass009", out message);
            Assert.Equal("登入成功!", message);
            api.PFCQueryMatchReply += (acno, orderNo, time, bs, product, price, qty, networkId, kind, seq, foot1, foot2, note, date, orderKind) =>
            {
                lock (matches) matches.Add(new[] { acno, product, price });
            };
        }

        public void Dispose()
        {
            api.PFCLogout();
        }

        /// <summary>
        /// Posts a one-lot trade at the given price to the control endpoint so the next market
        /// order of that product fills there; InvariantCulture keeps a decimal point in the JSON
        /// whatever the machine's culture.
        /// </summary>
        static void Tick(string product, decimal price)
        {
            using (var web = new WebClient())
                web.UploadString("http://" + BrokerFixture.WebService + "/control/tick",
                    "{\"product\":\"" + product + "\",\"price\":" + price.ToString(CultureInfo.InvariantCulture) + ",\"qty\":1}");
        }

        /// <summary>A market order as a program places it; waits for its fill and returns the fill price.</summary>
        decimal Fill(string account, string product, string bs, int qty, string openOffSetFlag)
        {
            int before;
            // Only matches added after this count are searched, so an earlier fill of the same
            // account and product cannot end the wait.
            lock (matches) before = matches.Count;
            // Price "0" with "M" as the last argument makes a market order; openOffSetFlag is
            // passed through so callers choose a new lot ("N") or an offset ("Y").
            string[] sent = api.PFCNewOrder(account, product, bs, "0", qty.ToString(), "R", openOffSetFlag, "N", "", "M");
            Assert.Equal("True", sent[0]);
            string[] match = null;
            Assert.True(BrokerFixture.WaitUntil(() =>
            {
                lock (matches) match = matches.Skip(before).FirstOrDefault(m => m[0] == account && m[1] == product);
                return match != null;
            }));
            // The match price arrives as text and is parsed invariantly, so "17500" gives 17500m.
            return decimal.Parse(match[2], CultureInfo.InvariantCulture);
        }

        [Fact]
        public void PositionUnLiquidationAndMarginComeFromTheFills()
        {
            const string account = "9800091";
            var positions = new List<string[]>();
            var unLiquidations = new List<string[]>();
            var margins = new List<string[]>();
            var errors = new List<string>();
            // Keeps count, record number, account, product, the current buy and sell quantities
            // and the buy average; it is locked since the reply comes off the test thread.
            api.PFCQueryPositionData += (count, recordno, acno, product, kind, otB, otS, orderB, orderS, matchB, matchS, end, nowB, nowS, real, avgB, avgS, diffB, diffS, pl, currency, liquidationPL) =>
            {
                lock (positions) positions.Add(new[] { count, recordno, acno, product, nowB, nowS, avgB });
            };
            api.PFCQueryPositionError += (code, message) => { lock (errors) errors.Add("position " + code); };
            // unLiquidations has no lock and is asserted without a wait after each
            // PFCGetUnLiquidation, so the test expects this event to be raised before that call
            // returns.
            api.PFCQueryUnLiquidationMainData += (count, recordno, acno, bs, product, qty, refTotalPrice, refTotalPL, avg, kind, currency, real, multiComno, multiBS, price1, price2, diff, name) =>
                unLiquidations.Add(new[] { count, bs, product, qty, refTotalPrice, avg });
            api.PFCQueryUnLiquidationMainError += (code, message) => { lock (errors) errors.Add("unliquidation " + code); };
            api.PFCQueryMarginData += (exrate, lctdab, ltdab, dwamt, osprtlos, prtlos, optosprtlos, optprtlos, tpremium, fee, tax, ordPremium, ctdab, ordiamt, iamt, mamt, excess, bpremium, spremium, equity, inirate, matrate, optrate, twdEquity, twdIniRate, twdExcess, tmp1, exercise, date, time) =>
            {
                lock (margins) margins.Add(new[] { ltdab, dwamt, prtlos, fee, tax, ctdab, iamt, mamt, equity });
            };

            // Nothing filled yet: each query answers its one "0"/"0" record with the product asked for, and no error.
            api.PFCGetPosition(account, "TXFE6");
            api.PFCGetUnLiquidation(account, "TXFE6");
            Assert.True(BrokerFixture.WaitUntil(() => { lock (positions) return positions.Count == 1; }));
            // With nothing held, the record has count and record number "0" and an empty account.
            Assert.Equal(new[] { "0", "0", "", "TXFE6" }, positions[0].Take(4));
            Assert.Equal(new[] { "0", "", "TXFE6" }, Assert.Single(unLiquidations).Take(3));
            Assert.Empty(errors);
            // Cleared so the following waits for Count == 1 see only the replies to the next
            // queries.
            positions.Clear();
            unLiquidations.Clear();

            Tick("TXFE6", 17500);
            decimal price = Fill(account, "TXFE6", "B", 2, "N");

            api.PFCGetPosition(account, "TXFE6");
            Assert.True(BrokerFixture.WaitUntil(() => { lock (positions) return positions.Count == 1; }));
            // After buying two lots there is one record with buy quantity "2" and sell "0", and
            // the buy average equals the fill price.
            Assert.Equal(new[] { "1", "1", account, "TXFE6", "2", "0" }, positions[0].Take(6));
            Assert.Equal(price, decimal.Parse(positions[0][6], CultureInfo.InvariantCulture));

            api.PFCGetUnLiquidation(account, "TXFE6");
            var row = Assert.Single(unLiquidations);
            Assert.Equal(new[] { "1", "B", "TXFE6", "2" }, row.Take(4));
            // The reference total is price × 2 lots × 200, formatted with thousands separators; at
            // 17500 that is 7000000, shown as "7,000,000".
            Assert.Equal((price * 2 * 200).ToString("#,##0.####"), row[4]);

            // Margin: 2 TXF lots at 184000 initial / 141000 maintenance; the balance, deposit, fee and tax of the day
            // make the day's balance, the open profit at the new last price makes the equity.
            Tick("TXFE6", price + 10);
            // Ticking 10 points above the fill gives an open profit of 10 × 2 × 200 = 4000.
            api.PFCGetMargin(account, "NTT");
            Assert.True(BrokerFixture.WaitUntil(() => { lock (margins) return margins.Count == 1; }));
            // The order of m is: previous balance, deposit, open profit, fee, tax, day's balance,
            // initial margin, maintenance margin, equity.
            var m = margins[0].Select(v => decimal.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(new decimal[] { 1000000, 50000, 4000, 100 }, m.Take(4));
            // Tax is price × 400 × 0.00002, rounded half away from zero; at 17500 it is 140.
            Assert.Equal(Math.Round(price * 400 * 0.00002m, MidpointRounding.AwayFromZero), m[4]);
            // At 17500 the day's balance is 1000000 + 50000 − 100 − 140 = 1049760.
            Assert.Equal(1000000 + 50000 - 100 - m[4], m[5]);
            // Initial and maintenance margin are 2 × 184000 and 2 × 141000; equity adds the 4000
            // open profit to the day's balance.
            Assert.Equal(new decimal[] { 368000, 282000, m[5] + 4000 }, m.Skip(6));

            // With a second product held, a filtered query counts only the records it hands out.
            Tick("MXFE6", 17500);
            // A one-lot short in MXFE6 gives the account a second product.
            Fill(account, "MXFE6", "S", 1, "N");
            api.PFCGetPosition(account, "TXFE6");
            // positions was not cleared after the earlier query, so the new record is its second
            // entry.
            Assert.True(BrokerFixture.WaitUntil(() => { lock (positions) return positions.Count == 2; }));
            // Count and record number stay "1" even though two products are now held.
            Assert.Equal(new[] { "1", "1", account, "TXFE6" }, positions[1].Take(4));
            api.PFCGetUnLiquidation(account, "MXFE6");
            Assert.Equal(new[] { "1", "S", "MXFE6", "1" }, unLiquidations[1].Take(4));
            Assert.Empty(errors);
        }

        [Fact]
        public void CombineAndNetAreCheckedAgainstTheAccountsPositions()
        {
            const string account = "9800092";
            DAccount accountLib = api.DAccountLib;
            // With nothing held, Net answers with this refusal text, which is checked again at the
            // end once everything has been offset.
            Assert.Equal("無可沖銷部位", accountLib.Net(account));

            Tick("TXFE6", 17500);
            Tick("TXFF6", 17480);
            Fill(account, "TXFE6", "B", 1, "N");
            Fill(account, "TXFF6", "S", 1, "N");
            // Each leg asks for 2 lots while only 1 is held on each side, so Combine refuses for
            // lack of position.
            Assert.Equal("部位不足", accountLib.Combine("1", account, "TXF", "202605", "", "", "B", "2", "TXF", "202606", "", "", "S", "2"));
            // The second leg names month 202607, where nothing is held; the error text ends in 2,
            // the number of that leg.
            Assert.Equal("商品代碼錯誤2", accountLib.Combine("1", account, "TXF", "202605", "", "", "B", "1", "TXF", "202607", "", "", "S", "1"));
            Assert.Equal("成功", accountLib.Combine("1", account, "TXF", "202605", "", "", "B", "1", "TXF", "202606", "", "", "S", "1"));

            var rows = new List<string[]>();
            api.PFCQueryUnLiquidationMainData += (count, recordno, acno, bs, product, qty, refTotalPrice, refTotalPL, avg, kind, currency, real, multiComno, multiBS, price1, price2, diff, name) =>
                rows.Add(new[] { bs, product, qty, multiComno, multiBS, name });
            // Querying by the second leg's product still returns the single combined record; its
            // main product is the bought leg, and it names the sold leg and its side.
            api.PFCGetUnLiquidation(account, "TXFF6");
            Assert.Equal(new[] { "B", "TXFE6", "1", "TXFF6", "S", "期貨價差" }, Assert.Single(rows));

            // A new buy and a new sell of one product stay two lots until Net offsets them.
            Fill(account, "TXFE6", "B", 1, "N");
            Fill(account, "TXFE6", "S", 1, "N");
            Assert.Equal("成功", accountLib.Net(account));
            // The pair is gone after the first Net, so the second call finds nothing to offset.
            Assert.Equal("無可沖銷部位", accountLib.Net(account));
        }

        [Fact]
        public void AccountConnectionsAreListedAndSwitched()
        {
            var margins = new List<string>();
            var errors = new List<string>();
            api.PFCQueryMarginData += (exrate, lctdab, ltdab, dwamt, osprtlos, prtlos, optosprtlos, optprtlos, tpremium, fee, tax, ordPremium, ctdab, ordiamt, iamt, mamt, excess, bpremium, spremium, equity, inirate, matrate, optrate, twdEquity, twdIniRate, twdExcess, tmp1, exercise, date, time) =>
            {
                lock (margins) margins.Add(ltdab);
            };
            api.PFCQueryMarginError += (code, message) => { lock (errors) errors.Add(code); };
            // The account connection is already up after login, before any switch.
            Assert.True(api.AccountSocketRunning);
            string[] servers = api.PFCGetAccountConnection();
            Assert.Equal("Account1", servers[0]);
            // Each listed server is selected in turn and must answer the same margin query;
            // margins is cleared at the end of each pass so every pass waits for its own record.
            foreach (string server in servers)
            {
                api.PFCSetAccountConnection(server);
                Assert.True(api.AccountSocketRunning);
                api.PFCGetMargin("9800093", "NTT");
                Assert.True(BrokerFixture.WaitUntil(() => { lock (margins) return margins.Count == 1; }));
                // ltdab, the previous balance, is 1000000 on every server.
                Assert.Equal("1000000", margins[0]);
                margins.Clear();
            }
            // A currency the account has no balance in: one record with every field empty, and no error.
            api.PFCGetMargin("9800093", "USD");
            Assert.True(BrokerFixture.WaitUntil(() => { lock (margins) return margins.Count == 1; }));
            Assert.Equal("", margins[0]);
            Assert.Empty(errors);
        }

        [Fact]
        public void UnLiquidationOrderFollowsTheQueryAndLaterFills()
        {
            const string account = "9800093";
            Func<string[][]> table = () =>
            {
                // Reads the unliquidated-order DataTable sorted by productId, so TXFE6 rows come
                // before TXFF6 rows, as product, side and TotalOTQTY.
                return api.GetUnLiquidationOrder().Select("", "productId").Select(r => new[] { (string)r["productId"], (string)r["BS"], (string)r["TotalOTQTY"] }).ToArray();
            };
            Tick("TXFE6", 17500);
            Tick("TXFF6", 17480);
            // The 2-lot long exists before the table is enabled, so it can only enter the table
            // through the query below.
            Fill(account, "TXFE6", "B", 2, "N");

            api.EnableWorkingOrder();
            api.EnableUnLiquidationOrder();
            // An empty product asks for every position of the account.
            api.PFCGetUnLiquidation(account, "");
            Assert.Equal(new[] { new[] { "TXFE6", "B", "2" } }, table());

            // The offset sell ("Y") of one lot cuts the TXFE6 long to 1, and the new sell of TXFF6
            // opens a 1-lot short.
            Fill(account, "TXFE6", "S", 1, "Y");
            Fill(account, "TXFF6", "S", 1, "N");
            // The table follows these fills without another query; the wait ends once both rows
            // are present and the first holds 1.
            Assert.True(BrokerFixture.WaitUntil(() => table().Length == 2 && table()[0][2] == "1"));
            Assert.Equal(new[] { new[] { "TXFE6", "B", "1" }, new[] { "TXFF6", "S", "1" } }, table());

            api.DisableUnLiquidationOrder();
            api.DisableWorkingOrder();
            // After disabling, reading the table gives no rows.
            Assert.Empty(table());
        }
    }
}
