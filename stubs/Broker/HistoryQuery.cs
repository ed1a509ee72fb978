// Part of the stand-in broker: the back-office account web service /BOS_HistoryQuery/BOSHistoryQuery.asmx
// (binding BOSHistoryQuerySoap) that the library's DAccount queries. Answers come from the broker's state: the
// domestic fills of the trade part (DomesticFills / DomesticOrders) give the open lots of each account; the balances
// in data/accounts.json, with the fees, tax rates and per-contract margins there, give the margin figures.
// Every answer is an XmlNode <NewDataSet xmlns=""><Table>..</Table></NewDataSet>; a refusal is a row with an "error"
// column (the library returns that text for Combine/Net). Nothing to answer is a table without rows.
//   WS_getReal_Margin             one row for the account and currency (none for a currency it has no balance in)
//   WS_getReal_Position           one row per product the account has fills or working orders in
//   WS_getReal_TotalUnLiquidation TYPE "1": lots opened on earlier trade dates, "2": today's; one row per product and
//                                 side, one per combined position
//   WS_get_Combine                TYPE "1" combines held legs into one combined position, "2" splits one back
//   WS_getMOB_Net                 offsets the account's opposite lots of each product against each other
// Lots: a fill with the offset flag "0" (new) opens a lot; any other flag first closes opposite lots, oldest first.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Broker
{
	/// <summary>An open lot of an account (a fill's quantity not closed yet).</summary>
	class HqLot
	{
		public string Product, Side, Kind, TradeDate;
		public int Qty;
		public decimal Price;
	}

	/// <summary>Two legs held together as one combined position.</summary>
	class HqCombined
	{
		public HqLot Leg1, Leg2;
		public string Name;
	}

	/// <summary>A Combine or Net request that went through, replayed after the fills that came before it.</summary>
	class HqAction
	{
		public string Account, Type;
		public int FillsBefore;
		public HqLot Leg1, Leg2;
	}

	/// <summary>An account's positions after its fills and actions.</summary>
	class HqBook
	{
		public readonly List<HqLot> Lots = new List<HqLot>();
		public readonly List<HqCombined> Combined = new List<HqCombined>();
		public readonly Dictionary<string, decimal> Realized = new Dictionary<string, decimal>();
		public readonly Dictionary<string, int> MatchB = new Dictionary<string, int>(), MatchS = new Dictionary<string, int>(),
			Closed = new Dictionary<string, int>();
		public readonly Dictionary<string, string> Kinds = new Dictionary<string, string>();
		/// <summary>The price of each product's latest fill.</summary>
		public readonly Dictionary<string, decimal> Traded = new Dictionary<string, decimal>();
		public decimal Fee, Tax, Premium;

		public static void Add<T>(Dictionary<T, decimal> d, T key, decimal v) { decimal o; d.TryGetValue(key, out o); d[key] = o + v; }
		public static void Add<T>(Dictionary<T, int> d, T key, int v) { int o; d.TryGetValue(key, out o); d[key] = o + v; }
	}

	public partial class BrokerHost
	{
		const string HqPath = "/BOS_HistoryQuery/BOSHistoryQuery.asmx";
		readonly List<HqAction> hqActions = new List<HqAction>();
		JObject hqData;

		partial void StartHistoryQuery()
		{
			hqData = (JObject)Data("accounts");
			SoapService(HqPath, "BOSHistoryQuerySoap");
			SoapMethod(HqPath, "WS_getReal_Margin", call => HqAnswer(call, () => HqMargin(Arg(call, "ACTNO"), Arg(call, "CURRENCY"))));
			SoapMethod(HqPath, "WS_getReal_Position", call => HqAnswer(call, () => HqPositions(Arg(call, "ACTNO"))));
			SoapMethod(HqPath, "WS_getReal_TotalUnLiquidation", call => HqAnswer(call,
				() => HqUnLiquidation(Arg(call, "ACTNO"), Arg(call, "TYPE"), Arg(call, "CURRENCY"), Arg(call, "COMNO"))));
			SoapMethod(HqPath, "WS_get_Combine", call => HqAnswer(call, () => HqCombine(call)));
			SoapMethod(HqPath, "WS_getMOB_Net", call => HqAnswer(call, () =>
			{
				string account = Arg(call, "ACTNO");
				if (!ArgArray(call, "KEYS").Contains("200010001" + Arg(call, "COMPANY") + account)) return HqError("沖銷鍵值錯誤");
				return HqAct(new HqAction { Account = account, Type = "N" }, null);
			}));
		}

		// ---- answers ----

		/// <summary>Checks COMPANY against the account's broker code in data/users.json, then answers rows.</summary>
		XElement HqAnswer(XElement call, Func<List<Dictionary<string, string>>> rows)
		{
			string account = Arg(call, "ACTNO");
			if (!HqCompanies(account).Contains(Arg(call, "COMPANY"))) return HqTable(HqError(account + "帳號錯誤"));
			return HqTable(rows());
		}

		static XElement HqTable(List<Dictionary<string, string>> rows)
		{
			return new XElement("NewDataSet", rows.Select(r => new XElement("Table", r.Select(c => new XElement(c.Key, c.Value)))));
		}

		static List<Dictionary<string, string>> HqError(string text)
		{
			return new List<Dictionary<string, string>> { new Dictionary<string, string> { ["error"] = text } };
		}

		static List<Dictionary<string, string>> HqStatus(string text)
		{
			return new List<Dictionary<string, string>> { new Dictionary<string, string> { ["STATUS"] = text } };
		}

		/// <summary>The broker codes (FutureId + Company) of the account rows in data/users.json with this account.</summary>
		IEnumerable<string> HqCompanies(string account)
		{
			return UserAccounts().Where(a => (string)a["CustomerId"] == account).Select(a => (string)a["FutureId"] + (string)a["Company"]);
		}

		// ---- the account's book ----

		/// <summary>The contract size of the product's class (data/products.json "cntsize" by mktcomno); 1 when it has none.</summary>
		decimal HqContractSize(string product)
		{
			var size = productsData["cntsize"].FirstOrDefault(c => (string)c["mktcomno"] == (product.Length >= 3 ? product.Substring(0, 3) : product));
			return size == null ? 1 : (decimal)size["cntsize"];
		}

		decimal HqMargin(string product, bool maintenance)
		{
			JToken m = hqData["margins"][product.Length >= 3 ? product.Substring(0, 3) : product];
			return m == null ? 0 : (decimal)m[maintenance ? "maintenance" : "initial"];
		}

		/// <summary>Margin one lot needs: futures both sides, options only the seller.</summary>
		decimal HqLotMargin(HqLot lot, bool maintenance)
		{
			return lot.Kind == "2" && lot.Side == "B" ? 0 : HqMargin(lot.Product, maintenance);
		}

		decimal HqLast(string product, decimal otherwise)
		{
			decimal last;
			return LastPrice.TryGetValue(product, out last) ? last : otherwise;
		}

		/// <summary>Replays the account's fills and its Combine/Net actions in the order they happened.</summary>
		HqBook HqReplay(string account)
		{
			var book = new HqBook();
			lock (DomesticOrders)
				lock (hqActions)
				{
					var actions = hqActions.Where(a => a.Account == account).ToList();
					int next = 0;
					for (int i = 0; i <= DomesticFills.Count; i++)
					{
						while (next < actions.Count && actions[next].FillsBefore <= i) HqApply(book, actions[next++]);
						if (i == DomesticFills.Count) break;
						var f = DomesticFills[i];
						if (f.Account != account) continue;
						var order = DomesticOrders.First(o => o.OrderNo == f.OrderNo);
						HqFill(book, f, DtKind(order));
					}
				}
			return book;
		}

		void HqFill(HqBook book, DomesticFill f, string kind)
		{
			decimal size = HqContractSize(f.Product);
			book.Kinds[f.Product] = kind;
			book.Traded[f.Product] = f.Price;
			HqBook.Add(f.Side == "B" ? book.MatchB : book.MatchS, f.Product, f.Qty);
			book.Fee += (decimal)hqData["fee"] * f.Qty;
			book.Tax += Math.Round(f.Price * f.Qty * size * (decimal)hqData["taxRate"][kind == "2" || kind == "3" ? "option" : "future"], MidpointRounding.AwayFromZero);
			if (kind == "2" || kind == "3") book.Premium += (f.Side == "S" ? 1 : -1) * f.Price * f.Qty * size;
			int qty = f.Qty;
			if (f.OpenClose != "0")
				foreach (var lot in book.Lots.Where(l => l.Product == f.Product && l.Side != f.Side).ToList())
				{
					int q = Math.Min(qty, lot.Qty);
					HqClose(book, lot, q, f.Price);
					qty -= q;
					if (qty == 0) break;
				}
			if (qty > 0)
				book.Lots.Add(new HqLot { Product = f.Product, Side = f.Side, Kind = kind, TradeDate = f.TradeDate, Qty = qty, Price = f.Price });
		}

		/// <summary>Closes q of the lot at price: the profit or loss is realized and counted as closed today.</summary>
		void HqClose(HqBook book, HqLot lot, int q, decimal price)
		{
			HqBook.Add(book.Realized, lot.Product, (lot.Side == "B" ? price - lot.Price : lot.Price - price) * q * HqContractSize(lot.Product));
			HqBook.Add(book.Closed, lot.Product, q);
			lot.Qty -= q;
			if (lot.Qty == 0) book.Lots.Remove(lot);
		}

		/// <summary>Applies an action; answers the error text when the book does not allow it, else null.</summary>
		string HqApply(HqBook book, HqAction a)
		{
			if (a.Type == "N")
			{
				int netted = 0;
				foreach (string product in book.Lots.Select(l => l.Product).Distinct().ToList())
					while (true)
					{
						var buy = book.Lots.FirstOrDefault(l => l.Product == product && l.Side == "B");
						var sell = book.Lots.FirstOrDefault(l => l.Product == product && l.Side == "S");
						if (buy == null || sell == null) break;
						int q = Math.Min(buy.Qty, sell.Qty);
						HqClose(book, sell, q, buy.Price);
						buy.Qty -= q;
						if (buy.Qty == 0) book.Lots.Remove(buy);
						netted += q;
					}
				return netted == 0 ? "無可沖銷部位" : null;
			}
			if (a.Type == "1")
			{
				if (HqHeld(book, a.Leg1) < a.Leg1.Qty || HqHeld(book, a.Leg2) < a.Leg2.Qty) return "部位不足";
				var c = new HqCombined { Leg1 = HqTake(book, a.Leg1), Leg2 = HqTake(book, a.Leg2) };
				bool futures = c.Leg1.Kind == "1" && c.Leg2.Kind == "1";
				c.Name = futures ? "期貨價差" : c.Leg1.Side == c.Leg2.Side ? (HqStrike(c.Leg1) == HqStrike(c.Leg2) ? "跨式組合" : "勒式組合")
					: c.Leg1.Product.Substring(c.Leg1.Product.Length - 2) == c.Leg2.Product.Substring(c.Leg2.Product.Length - 2) ? "價格價差" : "時間價差";
				book.Combined.Add(c);
				return null;
			}
			var combined = book.Combined.FirstOrDefault(x => HqSame(x.Leg1, a.Leg1) && HqSame(x.Leg2, a.Leg2) && x.Leg1.Qty >= a.Leg1.Qty);
			if (combined == null) return "無此組合部位";
			foreach (var leg in new[] { combined.Leg1, combined.Leg2 })
				book.Lots.Add(new HqLot { Product = leg.Product, Side = leg.Side, Kind = leg.Kind, TradeDate = leg.TradeDate, Qty = a.Leg1.Qty, Price = leg.Price });
			combined.Leg1.Qty -= a.Leg1.Qty;
			combined.Leg2.Qty -= a.Leg1.Qty;
			if (combined.Leg1.Qty == 0) book.Combined.Remove(combined);
			return null;
		}

		static bool HqSame(HqLot a, HqLot b) { return a.Product == b.Product && a.Side == b.Side; }
		static string HqStrike(HqLot lot) { return lot.Product.Length == 10 ? lot.Product.Substring(3, 5) : ""; }
		static int HqHeld(HqBook book, HqLot leg) { return book.Lots.Where(l => HqSame(l, leg)).Sum(l => l.Qty); }

		/// <summary>Takes the leg's quantity out of the oldest lots: one lot at their average price.</summary>
		static HqLot HqTake(HqBook book, HqLot leg)
		{
			int qty = leg.Qty;
			decimal amount = 0;
			string kind = "", date = "";
			foreach (var lot in book.Lots.Where(l => HqSame(l, leg)).ToList())
			{
				int q = Math.Min(qty, lot.Qty);
				amount += q * lot.Price;
				kind = lot.Kind;
				date = lot.TradeDate;
				lot.Qty -= q;
				if (lot.Qty == 0) book.Lots.Remove(lot);
				qty -= q;
				if (qty == 0) break;
			}
			return new HqLot { Product = leg.Product, Side = leg.Side, Kind = kind, TradeDate = date, Qty = leg.Qty, Price = amount / leg.Qty };
		}

		/// <summary>Every open lot, the combined legs included.</summary>
		static IEnumerable<HqLot> HqOpen(HqBook book)
		{
			return book.Lots.Concat(book.Combined.SelectMany(c => new[] { c.Leg1, c.Leg2 }));
		}

		// ---- Combine and Net ----

		/// <summary>Checks the request against the current book and records it when the book allows it.</summary>
		List<Dictionary<string, string>> HqAct(HqAction a, string refusal)
		{
			if (refusal != null) return HqError(refusal);
			lock (DomesticOrders)
				lock (hqActions)
				{
					string error = HqApply(HqReplay(a.Account), a);
					if (error != null) return HqError(error);
					a.FillsBefore = DomesticFills.Count;
					hqActions.Add(a);
				}
			return HqStatus("成功");
		}

		List<Dictionary<string, string>> HqCombine(XElement call)
		{
			string type = Arg(call, "TYPE");
			var legs = new HqLot[2];
			string refusal = type != "1" && type != "2" ? "類別錯誤" : null;
			for (int i = 0; i < 2 && refusal == null; i++)
			{
				string n = (i + 1).ToString();
				string product = HqProductId(Arg(call, "COMNO" + n), Arg(call, "COMYM" + n), Arg(call, "STRIKEPRICE" + n), Arg(call, "CALLPUT" + n));
				int qty;
				string side = Arg(call, "BS" + n).ToUpper();
				if (product == null || !DomesticProductKnown(product)) refusal = "商品代碼錯誤" + n;
				else if (side != "B" && side != "S") refusal = "買賣別錯誤" + n;
				else if (!int.TryParse(Arg(call, "QTY" + n), out qty) || qty <= 0) refusal = "口數錯誤" + n;
				else legs[i] = new HqLot { Product = product, Side = side, Qty = qty };
			}
			if (refusal == null && legs[0].Qty != legs[1].Qty) refusal = "兩腳口數不同";
			if (refusal == null && legs[0].Product == legs[1].Product) refusal = "兩腳商品相同";
			return HqAct(new HqAction { Account = Arg(call, "ACTNO"), Type = type, Leg1 = legs[0], Leg2 = legs[1] }, refusal);
		}

		/// <summary>The product id of a leg: COMNO, for options the 5-digit strike, the month letter (puts from M),
		/// the year's last digit (COMYM yyyyMM). Null when COMYM is not a month.</summary>
		static string HqProductId(string comno, string comym, string strike, string callput)
		{
			int month;
			if (comno.Length != 3 || comym.Length != 6 || !int.TryParse(comym.Substring(4), out month) || month < 1 || month > 12) return null;
			char letter = (char)('A' + month - 1 + (callput.ToUpper() == "P" ? 12 : 0));
			if (callput == "") return comno + letter + comym.Substring(3, 1);
			decimal k;
			if (!decimal.TryParse(strike, NumberStyles.Number, CultureInfo.InvariantCulture, out k)) return null;
			return comno + ((long)k).ToString("00000") + letter + comym.Substring(3, 1);
		}

		// ---- queries ----

		List<Dictionary<string, string>> HqPositions(string account)
		{
			var book = HqReplay(account);
			var rows = new List<Dictionary<string, string>>();
			List<DomesticOrder> working;
			lock (DomesticOrders) working = DomesticOrders.Where(o => o.Account == account && o.Open > 0).ToList();
			var products = book.Kinds.Keys.Union(working.Select(o => o.Product)).Distinct().OrderBy(p => p, StringComparer.Ordinal);
			foreach (string product in products)
			{
				var open = HqOpen(book).Where(l => l.Product == product).ToList();
				decimal traded;
				book.Traded.TryGetValue(product, out traded);
				decimal size = HqContractSize(product), real = HqLast(product, traded);
				var r = new Dictionary<string, string> { ["investorAcno"] = account, ["ProductId"] = product };
				string kind;
				if (!book.Kinds.TryGetValue(product, out kind)) kind = DtKind(working.First(o => o.Product == product));
				r["productKind"] = kind;
				decimal pl = 0;
				foreach (string side in new[] { "B", "S" })
				{
					var lots = open.Where(l => l.Side == side).ToList();
					int qty = lots.Sum(l => l.Qty);
					decimal avg = qty == 0 ? 0 : lots.Sum(l => l.Qty * l.Price) / qty;
					decimal diff = qty == 0 ? 0 : side == "B" ? real - avg : avg - real;
					int matched;
					(side == "B" ? book.MatchB : book.MatchS).TryGetValue(product, out matched);
					r["OTQty" + side] = lots.Where(l => string.CompareOrdinal(l.TradeDate, dtradeDate) < 0).Sum(l => l.Qty).ToString();
					r["NowOrderQty" + side] = working.Where(o => o.Product == product && o.Side == side).Sum(o => o.Open).ToString();
					r["NowMatchQty" + side] = matched.ToString();
					r["NowOTQty" + side] = qty.ToString();
					r["AvgCost" + side] = Num(avg);
					r["PriceDiff" + side] = Num(diff);
					pl += diff * qty * size;
				}
				int closed;
				book.Closed.TryGetValue(product, out closed);
				decimal realized;
				book.Realized.TryGetValue(product, out realized);
				r["TodayEnd"] = closed.ToString();
				r["RealPrice"] = Num(real);
				r["PricePL"] = Num(pl);
				r["Currency"] = "NTT";
				r["LiquidationPL"] = Num(realized);
				rows.Add(r);
			}
			return rows;
		}

		List<Dictionary<string, string>> HqUnLiquidation(string account, string type, string currency, string comno)
		{
			var book = HqReplay(account);
			var rows = new List<Dictionary<string, string>>();
			if (currency != "NTT") return rows;
			Func<HqLot, bool> wanted = l => (type == "1") == (string.CompareOrdinal(l.TradeDate, dtradeDate) < 0) && l.Product.StartsWith(comno);
			foreach (var g in book.Lots.Where(wanted).GroupBy(l => new { l.Product, l.Side }).OrderBy(g => g.Key.Product, StringComparer.Ordinal))
			{
				int qty = g.Sum(l => l.Qty);
				decimal avg = g.Sum(l => l.Qty * l.Price) / qty, real = HqLast(g.Key.Product, avg), size = HqContractSize(g.Key.Product);
				decimal diff = g.Key.Side == "B" ? real - avg : avg - real;
				rows.Add(HqUnLiquidationRow(account, g.Key.Side, g.Key.Product, qty, avg, real, size, diff, g.First().Kind, "", "", "", "", ""));
			}
			foreach (var c in book.Combined.Where(c => wanted(c.Leg1) || wanted(c.Leg2)))
			{
				decimal real1 = HqLast(c.Leg1.Product, c.Leg1.Price), real2 = HqLast(c.Leg2.Product, c.Leg2.Price);
				decimal diff = (c.Leg1.Side == "B" ? real1 - c.Leg1.Price : c.Leg1.Price - real1) + (c.Leg2.Side == "B" ? real2 - c.Leg2.Price : c.Leg2.Price - real2);
				rows.Add(HqUnLiquidationRow(account, c.Leg1.Side, c.Leg1.Product, c.Leg1.Qty, c.Leg1.Price - c.Leg2.Price, real1 - real2,
					HqContractSize(c.Leg1.Product), diff, c.Leg1.Kind == "1" ? "4" : "3", c.Leg2.Product, c.Leg2.Side, Num(c.Leg1.Price), Num(c.Leg2.Price), c.Name));
			}
			return rows;
		}

		static Dictionary<string, string> HqUnLiquidationRow(string account, string side, string product, int qty, decimal avg, decimal real, decimal size,
			decimal diff, string kind, string multiComno, string multiBS, string price1, string price2, string name)
		{
			return new Dictionary<string, string>
			{
				["investorAcno"] = account, ["BS"] = side, ["ProductId"] = product, ["TotalOTQTY"] = qty.ToString(),
				["RefTotalPrice"] = Num(real * qty * size), ["RefTotalPL"] = Num(diff * qty * size), ["AvgMatchPrice"] = Num(avg),
				["productKind"] = kind, ["currency"] = "NTT", ["realPrice"] = Num(real), ["cntsize"] = Num(size),
				["multiplecomno"] = multiComno, ["multipleBS"] = multiBS, ["multipleMatchPrice1"] = price1, ["multipleMatchPrice2"] = price2,
				["PriceDiff"] = Num(diff), ["MultiName"] = name
			};
		}

		List<Dictionary<string, string>> HqMargin(string account, string currency)
		{
			JToken balance = hqData["accounts"][account] == null ? null : hqData["accounts"][account][currency];
			if (balance == null) return new List<Dictionary<string, string>>();
			decimal last = (decimal)balance["balance"], deposit = (decimal)balance["deposit"];
			decimal futurePL = 0, optionPL = 0, futureOpenPL = 0, optionOpenPL = 0, bPremium = 0, sPremium = 0, initial = 0, maintenance = 0,
				orderInitial = 0, orderPremium = 0, fee = 0, tax = 0, premium = 0;
			if (currency == "NTT")
			{
				var book = HqReplay(account);
				foreach (var p in book.Realized)
					if (book.Kinds[p.Key] == "2" || book.Kinds[p.Key] == "3") optionPL += p.Value; else futurePL += p.Value;
				foreach (var lot in HqOpen(book))
				{
					decimal size = HqContractSize(lot.Product), real = HqLast(lot.Product, lot.Price);
					decimal pl = (lot.Side == "B" ? real - lot.Price : lot.Price - real) * lot.Qty * size;
					if (lot.Kind == "2" || lot.Kind == "3")
					{
						optionOpenPL += pl;
						if (lot.Side == "B") bPremium += real * lot.Qty * size; else sPremium += real * lot.Qty * size;
					}
					else futureOpenPL += pl;
				}
				foreach (var lot in book.Lots)
				{
					initial += HqLotMargin(lot, false) * lot.Qty;
					maintenance += HqLotMargin(lot, true) * lot.Qty;
				}
				// A combined position needs the margin of its larger leg only.
				foreach (var c in book.Combined)
				{
					initial += Math.Max(HqLotMargin(c.Leg1, false), HqLotMargin(c.Leg2, false)) * c.Leg1.Qty;
					maintenance += Math.Max(HqLotMargin(c.Leg1, true), HqLotMargin(c.Leg2, true)) * c.Leg1.Qty;
				}
				lock (DomesticOrders)
					foreach (var o in DomesticOrders.Where(o => o.Account == account && o.Open > 0))
					{
						string kind = DtKind(o);
						if ((kind == "2" || kind == "3") && o.Side == "B") orderPremium += o.Price * o.Open * HqContractSize(o.Product);
						else orderInitial += HqMargin(o.Product, false) * o.Open;
					}
				fee = book.Fee;
				tax = book.Tax;
				premium = book.Premium;
			}
			decimal today = last + deposit + futurePL + premium - fee - tax;
			decimal equity = today + futureOpenPL + bPremium - sPremium;
			decimal excess = equity - initial - orderInitial - orderPremium;
			Func<decimal, decimal, string> rate = (a, b) => b == 0 ? "0" : Num(Math.Round(a / b * 100, 2));
			return new List<Dictionary<string, string>>
			{
				new Dictionary<string, string>
				{
					["EXRATE"] = "1", ["LCTDAB"] = Num(last), ["LTDAB"] = Num(last), ["DWAMT"] = Num(deposit),
					["OSPRTLOS"] = Num(futurePL), ["PRTLOS"] = Num(futureOpenPL), ["OPTOSPRTLOS"] = Num(optionPL), ["OPTPRTLOS"] = Num(optionOpenPL),
					["TPREMIUM"] = Num(premium), ["ORIGNFEE"] = Num(fee), ["CTAXAMT"] = Num(tax), ["ORDPREMIUM"] = Num(orderPremium),
					["CTDAB"] = Num(today), ["ORDIAMT"] = Num(orderInitial), ["IAMT"] = Num(initial), ["MAMT"] = Num(maintenance),
					["ORDCEXCESS"] = Num(excess), ["BPREMIUM"] = Num(bPremium), ["SPREMIUM"] = Num(sPremium), ["OPTEQUITY"] = Num(equity),
					["INIRATE"] = rate(equity, initial), ["MATRATE"] = rate(equity, maintenance),
					["OPTRATE"] = rate(equity - bPremium + sPremium, initial + sPremium),
					["TWDOPTEQUITY"] = Num(equity), ["TWDINIRATE"] = rate(equity, initial), ["TWDORDEXCESS"] = Num(excess),
					["TMP1PRICE"] = Num(futureOpenPL + optionOpenPL), ["EXCERCISEPRICE"] = "0",
					["SYSDATE"] = DateTime.Now.ToString("yyyyMMdd"), ["SYSTIME"] = DateTime.Now.ToString("HHmmss")
				}
			};
		}
	}
}
