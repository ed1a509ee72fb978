// What a user's program does with the API: log in against the (stand-in) broker, read base data, take quotes,
// place a limit order, query the position, log out.
// Usage: mono Example.exe [webService host:port] [userid] [password]   (default 127.0.0.1:18080 8888001 pass001)
using System;
using System.Threading;
using RENVORIO;

/// <summary>
/// The order results and fills appear only through the callbacks registered in Main, while Main
/// itself moves on by fixed sleeps.
/// </summary>
class Program
{
	static void Main(string[] args)
	{
		// Missing trailing arguments fall back to defaults. For example, passing only a host keeps
		// userid 8888001 and password pass001.
		string webService = args.Length > 0 ? args[0] : "127.0.0.1:18080";
		string userid = args.Length > 1 ? args[1] : "8888001";
		string password = args.Length > 2 ? args[2] : "pass001";
		// The account and product are fixed here and are not taken from the arguments.
		string account = "9800011", product = "TXFE6";

		var api = new SOLNOBEXTradeAPI();
		var loggedIn = new ManualResetEvent(false);
		api.PFCloginStatus += msg => { Console.WriteLine("login: " + msg); loggedIn.Set(); };
		api.PFCErrorData += msg => Console.WriteLine("error: " + msg);
		// The delegate has ref parameters, so this lambda must spell out every parameter type.
		api.PFCMarketDataMatch += (string id, string infoTime, string matchTime, string price, string buyCnt, string sellCnt,
			string qty, string totalQty, ref string[] prices, ref string[] qtys) =>
			Console.WriteLine("tick: " + id + " " + matchTime + " price " + price + " qty " + qty + " total " + totalQty);
		api.PFCQueryOrderReply += (acno, orderNo, orderTime, bs, productId, matchQty, noMatchQty, delQty, orderStatus, statuscode,
			netWorkId, orderPrice, orderQty, openOffset, cond, dtrade, mdate, kind, source, note, seq, tradedate, orderKind) =>
			Console.WriteLine("order reply: " + orderNo + " " + bs + " " + productId + " " + orderQty + "@" + orderPrice + " status " + orderStatus + " matched " + matchQty);
		api.PFCQueryMatchReply += (acno, orderNo, matchTime, bs, productId, price, qty, netWorkId, kind, matchseq, foot1, foot2, note, tradedate, orderKind) =>
			Console.WriteLine("fill: " + orderNo + " " + bs + " " + productId + " " + qty + "@" + price);
		api.PFCQueryPositionData += (count, recordno, acno, productId, kind, otB, otS, nowOrderB, nowOrderS, nowMatchB, nowMatchS, todayEnd,
			nowOtB, nowOtS, realPrice, avgB, avgS, diffB, diffS, pl, currency, liquidationPL) =>
			Console.WriteLine("position " + recordno + "/" + count + ": " + productId + " buy " + nowOtB + " sell " + nowOtS + " avg cost " + avgB);
		api.PFCQueryPositionError += (code, message) => Console.WriteLine("position: " + code + " " + message);

		api.PFCLogin(userid, password, webService);
		// Waits at most 30000 ms. A timeout or a failed login ends Main without calling PFCLogout.
		if (!loggedIn.WaitOne(30000) || !api.loginStatusFlag) return;

		Console.WriteLine("base data: TXF contract size " + api.PFCGetBaseData("TXF"));
		api.PFCRegItem(product);
		// Gives ticks for the registered product time to print before the order is placed.
		Thread.Sleep(5000);
		string[] order = api.PFCNewOrder(account, product, "B", "17500", "1", "R", "", "N", "example", "L");
		Console.WriteLine("new order: " + string.Join(" | ", order));
		Thread.Sleep(10000);
		// The positions are printed by the PFCQueryPositionData or PFCQueryPositionError handlers
		// during the sleep that follows.
		api.PFCGetPosition(account, "");
		Thread.Sleep(3000);
		api.PFCLogout();
		Thread.Sleep(1000);
		// Ends the process even if API threads are still running.
		Environment.Exit(0);
	}
}
