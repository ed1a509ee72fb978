using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Jobs 2, 3, 4 and 7: base data, foreign product lists, max order quantity, close and final price.</summary>
    public class BaseDataTests
    {
        [Fact]
        public void BaseDataComesFromTheWebService()
        {
            string message;
            var api = BrokerFixture.Login("8888001", "pass001", out message);
            try
            {
                Assert.Equal("登入成功!", message);
                Assert.Equal(200, api.PFCGetBaseData("TXF"));
                // An unknown product gives 0 rather than throwing, while a known one gives 200.
                Assert.Equal(0, api.PFCGetBaseData("XXX"));

                var futures = new List<string>();
                var options = new List<string>();
                // The handlers collect into lists under a lock because PFCDoINIData raises these
                // events asynchronously. The test waits for the counts with WaitUntil rather than
                // reading the lists right after the call.
                api.PFCFutures += (cls, id, desc, month, max, min) => { lock (futures) futures.Add(id); };
                api.PFCOptions += (cls, id, desc, month, cp, strike, max, min) => { lock (options) options.Add(id + cp + strike); };
                api.PFCDoINIData();
                // WaitUntil returns false after its default 10 s, so missing or extra entries fail
                // here. An exact count is needed because a later entry would change the sorted
                // comparison below.
                Assert.True(BrokerFixture.WaitUntil(() => { lock (futures) lock (options) return futures.Count == 3 && options.Count == 2; }));
                Assert.Equal(new[] { "MXFE6", "TXFE6", "TXFF6" }, futures.OrderBy(x => x));
                // Each option is keyed as id + call/put + strike, so the two strikes at 17500 are
                // told apart by id and side.
                Assert.Equal(new[] { "TXO17500E6C17500", "TXO17500Q6P17500" }, options.OrderBy(x => x));

                var txf = api.PFCGetFutureData("TXF");
                Assert.Equal(new[] { "TXFE6", "TXFF6" }, txf.Select(f => f.COMMODITYID).OrderBy(x => x));
                Assert.Equal("202605", txf.Single(f => f.COMMODITYID == "TXFE6").month);
                var put = api.PFCGetOptionData("TXO").Single(o => o.cp == "P");
                Assert.Equal("TXO17500Q6", put.COMMODITYID);
                Assert.Equal("17500", put.stikeprice);
                Assert.Equal("TWTXFE61", api.PFCFindNativeNatureCN("TXFE6"));
            }
            finally
            {
                api.PFCLogout();
            }
        }

        [Fact]
        public void ClosePriceAndFinalPriceOfAProduct()
        {
            string message;
            var api = BrokerFixture.Login("8888001", "pass001", out message);
            try
            {
                Assert.Equal("登入成功!", message);
                Assert.Equal("17450", api.PFCGetClosePrice("TXFE6"));
                Assert.Equal("17460", api.PFCGetFinalPrice("TXFE6"));
                // An unknown product gives the text "0", not null or an exception.
                Assert.Equal("0", api.PFCGetClosePrice("NOSUCH"));
            }
            finally
            {
                api.PFCLogout();
            }
        }

        [Fact]
        public void ForeignProductListsForAnExternalUser()
        {
            string message;
            var api = BrokerFixture.Login("8888002", "pass002", out message);
            try
            {
                Assert.Equal("登入成功!", message);
                Assert.Equal(new[] { "CME", "SGX" }, api.PFCGetForeignEXCHANGEData().Select(e => e.EXCHANGE).OrderBy(x => x));
                Assert.Equal(new[] { "ES", "NQ" }, api.PFCGetForeignSymbolData("CME", "F").Select(s => s.SYMBOL).OrderBy(x => x));
                var es = api.PFCGetForeignContractData("CME", "F", "ES");
                Assert.Equal(new[] { "202606", "202609" }, es.Select(c => c.MONTHYEAR).OrderBy(x => x));
                Assert.Equal("USD", es[0].CURRENCY);
            }
            finally
            {
                api.PFCLogout();
            }
        }

        [Fact]
        public void MaxOrderQuantityIsKeptAcrossLoginsAndRefusesLargerOrders()
        {
            string message;
            var api = BrokerFixture.Login("8888006", "pass006", out message);
            Assert.Equal("登入成功!", message);
            api.PFCSetMaxOrderQty("1", 3);
            api.PFCSetMaxOrderQty("5", 4);
            // Logging out and in again is what shows that the limits outlive the session.
            api.PFCLogout();

            api = BrokerFixture.Login("8888006", "pass006", out message);
            try
            {
                Assert.Equal("登入成功!", message);
                Assert.Equal(3, api.PFCGetMaxOrderQty("1"));
                Assert.Equal(4, api.PFCGetMaxOrderQty("5"));
                // The quantity 4 is above the limit of 3 set for kind "1", and the order is
                // expected to be refused. result[0] is the text "false" and result[1] is the
                // message key.
                string[] result = api.PFCNewOrder("9800061", "TXFE6", "B", "17450", "4", "R", "N", "N", "", "");
                Assert.Equal("false", result[0]);
                Assert.Equal("CheckMessage.MSG010", result[1]);
            }
            finally
            {
                // Every kind from "1" to "8" is set back to 9999 because the limits outlive the
                // login. Without this reset, later orders by this user in the run would be
                // refused.
                foreach (string kind in new[] { "1", "2", "3", "4", "5", "6", "7", "8" })
                    api.PFCSetMaxOrderQty(kind, 9999);
                api.PFCLogout();
            }
        }
    }
}
