// Part of the stand-in broker: the foreign account server (port of settings "faccount"), speaking FAccount's frames
// (as FAccount.cs builds and reads them, not bit-shifted): 1 connect -> 2 handshake; 19 alive; 17 query, body
// "account \x01 company \x01 group \x01 subact", answered with one frame per record (fields joined with char 1, the
// first two the record count and number), or one empty frame with RETURNCODE 1 when there is nothing:
//   "001" the account's unliquidated lots (foreign fills netted first in, first out),
//   "002" its positions per contract (open long/short, bought/sold today, working quantities),
//   "009" its margin per currency of data/foreign.json ("accounts": balance and deposit per currency; "contracts":
//         currency, multiplier, initial and maintenance margin per EXCHANGE.SYMBOL), with the realized and
//         unrealized profit at the last prices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using zendavex.trade;

namespace Broker
{
	/// <summary>An open lot (or one leg of a spread fill) of a foreign contract.</summary>
	class ForeignLot
	{
		public ForeignFill Fill;
		public string Key, Exchange, Symbol, Ym, Cp, Strike, Side;
		public decimal Price;
		public int Qty;
	}

	public partial class BrokerHost
	{
		void ServeForeignAccount(TcpClient client)
		{
			var stream = client.GetStream();
			byte[] frame;
			while ((frame = ReadFrame(stream)) != null)
			{
				byte[] answer;
				if (frame[0] == SocketRaw.Connecting)
					answer = FtFrame(SocketRaw.Connected, "", "", "0", new byte[0]);
				else if (frame[0] == SocketRaw.FAcount)
				{
					string seq = Encoding.ASCII.GetString(frame, 10, 10);
					string function = Encoding.ASCII.GetString(frame, 20, 3);
					string[] p = Encoding.Default.GetString(frame, 50, (frame[48] << 8) | frame[49]).Split((char)1);
					List<string[]> records = function == "001" ? FaDetail(p[0]) : function == "002" ? FaPositions(p[0]) : function == "009" ? FaMargin(p[0]) : new List<string[]>();
					if (records.Count == 0)
						answer = FtFrame(SocketRaw.FAcount, seq, function, "1", new byte[0]);
					else
						answer = records.SelectMany((r, i) =>
						{
							r[0] = records.Count.ToString();
							r[1] = (i + 1).ToString();
							return FtFrame(SocketRaw.FAcount, seq, function, "0", Encoding.ASCII.GetBytes(string.Join("\u0001", r)));
						}).ToArray();
				}
				else continue;
				stream.Write(answer, 0, answer.Length);
			}
		}

		JToken FaContract(string exchange, string symbol, string name)
		{
			var c = foreignData["contracts"][exchange + "." + symbol];
			return c != null && c[name] != null ? c[name] : (name == "currency" ? (JToken)"USD" : name == "multiplier" ? 1 : 0);
		}

		/// <summary>The account's fills as legs, netted first in, first out: the open lots, and the realized profit per currency.</summary>
		List<ForeignLot> FaLots(string account, Dictionary<string, decimal> realized)
		{
			var open = new List<ForeignLot>();
			lock (ForeignOrders)
				foreach (var f in ForeignFills.Where(x => x.Order.Account == account.Trim()))
					for (int leg = 1; leg <= (FtSpread(f.Order) ? 2 : 1); leg++)
					{
						var F = f.Order.F;
						string side = F["SIDE" + leg] != "" ? F["SIDE" + leg] : (leg == 1 ? F["BuySell"] : (F["BuySell"] == "B" ? "S" : "B"));
						var lot = new ForeignLot
						{
							Fill = f, Key = FtLegKey(F, leg), Exchange = F["EXCHANGE"], Symbol = F["SYMBOL" + leg], Ym = F["MATURITYMONTHYEAR" + leg],
							Cp = F["PUTORCALL" + leg], Strike = Num(FtDec(F["STRIKEPRICE" + leg])), Side = side,
							Price = FtSpread(f.Order) ? (leg == 1 ? f.Price1 : f.Price2) : f.Price, Qty = f.Qty
						};
						decimal mult = (decimal)FaContract(lot.Exchange, lot.Symbol, "multiplier");
						string cur = (string)FaContract(lot.Exchange, lot.Symbol, "currency");
						foreach (var o in open.Where(x => x.Key == lot.Key && x.Side != lot.Side && x.Qty > 0).ToList())
						{
							int q = Math.Min(o.Qty, lot.Qty);
							decimal profit = (lot.Side == "S" ? lot.Price - o.Price : o.Price - lot.Price) * q * mult;
							realized[cur] = (realized.ContainsKey(cur) ? realized[cur] : 0) + profit;
							o.Qty -= q;
							lot.Qty -= q;
							if (lot.Qty == 0) break;
						}
						if (lot.Qty > 0) open.Add(lot);
					}
			return open.Where(x => x.Qty > 0).ToList();
		}

		decimal FaLast(ForeignLot lot)
		{
			decimal last;
			return LastPrice.TryGetValue(lot.Key, out last) ? last : lot.Price;
		}

		decimal FaProfit(ForeignLot lot)
		{
			return (FaLast(lot) - lot.Price) * lot.Qty * (lot.Side == "B" ? 1 : -1) * (decimal)FaContract(lot.Exchange, lot.Symbol, "multiplier");
		}

		static string FaComType(string cp) { return cp == "C" || cp == "P" ? "O" : "F"; }

		List<string[]> FaDetail(string account)
		{
			var lots = FaLots(account, new Dictionary<string, decimal>());
			return lots.Select((l, i) =>
			{
				var F = l.Fill.Order.F;
				string profit = Num(FaProfit(l));
				string margin = Num((decimal)FaContract(l.Exchange, l.Symbol, "margin") * l.Qty);
				string maint = Num((decimal)FaContract(l.Exchange, l.Symbol, "maintenance") * l.Qty);
				var r = new List<string> { "", "", "", (i + 1).ToString(), F["BROKERID"], l.Fill.Order.Account, l.Exchange, (i + 1).ToString(),
					l.Fill.Order.OrderNo, l.Fill.ExecId, "1", F["TRADEDATE"], l.Side, FaComType(l.Cp), l.Symbol, l.Ym, l.Strike, l.Cp, l.Qty.ToString(),
					Num(l.Price), Num(FaLast(l)), profit, margin, maint, "N", (string)FaContract(l.Exchange, l.Symbol, "currency"), Num(l.Price) };
				r.AddRange(new[] { "", "", "", "", "", "", "", "", "", "", "0", "0", "0", "0", "0", "0", "", "0" });
				r.AddRange(new[] { F["BROKERID"], "N", "1", "0", "0", F["BROKERID"], F["TRADEDATE"], "", F["ORDERTYPE"], F["NETWORKID"], profit, "0", "0", "0", "0", "0", profit, "0", profit, "0" });
				return r.ToArray();
			}).ToList();
		}

		List<string[]> FaPositions(string account)
		{
			var lots = FaLots(account, new Dictionary<string, decimal>());
			var records = new List<string[]>();
			List<ForeignOrder> working;
			List<ForeignFill> fills;
			lock (ForeignOrders)
			{
				working = ForeignOrders.Where(x => x.Account == account.Trim() && x.Open > 0 && !FtSpread(x)).ToList();
				fills = ForeignFills.Where(x => x.Order.Account == account.Trim() && !FtSpread(x.Order)).ToList();
			}
			var keys = lots.Select(l => l.Key).Concat(working.Select(o => FtLegKey(o.F, 1))).Concat(fills.Select(f => FtLegKey(f.Order.F, 1))).Distinct().ToList();
			foreach (string key in keys)
			{
				var mine = lots.Where(l => l.Key == key).ToList();
				var F = (mine.Count > 0 ? mine[0].Fill.Order : working.Concat(fills.Select(f => f.Order)).First(o => FtLegKey(o.F, 1) == key)).F;
				string cp = F["PUTORCALL1"];
				int longQty = mine.Where(l => l.Side == "B").Sum(l => l.Qty), shortQty = mine.Where(l => l.Side == "S").Sum(l => l.Qty);
				decimal avg = mine.Sum(l => l.Qty) > 0 ? mine.Sum(l => l.Price * l.Qty) / mine.Sum(l => l.Qty) : 0;
				decimal last;
				records.Add(new[] { "", "", "", (records.Count + 1).ToString(), F["BROKERID"], account.Trim(), F["EXCHANGE"], FaComType(cp), F["SYMBOL1"],
					F["MATURITYMONTHYEAR1"], Num(FtDec(F["STRIKEPRICE1"])), cp, "0", "0", longQty.ToString(), shortQty.ToString(),
					fills.Where(f => FtLegKey(f.Order.F, 1) == key && f.Side == "B").Sum(f => f.Qty).ToString(),
					fills.Where(f => FtLegKey(f.Order.F, 1) == key && f.Side == "S").Sum(f => f.Qty).ToString(),
					working.Where(o => FtLegKey(o.F, 1) == key && o.F["BuySell"] == "B").Sum(o => o.Open).ToString(),
					working.Where(o => FtLegKey(o.F, 1) == key && o.F["BuySell"] == "S").Sum(o => o.Open).ToString(),
					ftradeDate, (string)FaContract(F["EXCHANGE"], F["SYMBOL1"], "currency"), Num(avg),
					Num(LastPrice.TryGetValue(key, out last) ? last : avg), Num(mine.Sum(l => FaProfit(l))), (longQty - shortQty).ToString(), "0" });
			}
			return records;
		}

		List<string[]> FaMargin(string account)
		{
			var money = (JObject)foreignData["accounts"][account.Trim()];
			var records = new List<string[]>();
			if (money == null) return records;
			var realized = new Dictionary<string, decimal>();
			var lots = FaLots(account, realized);
			List<ForeignOrder> working;
			lock (ForeignOrders) working = ForeignOrders.Where(x => x.Account == account.Trim() && x.Open > 0).ToList();
			foreach (var cur in money.Properties())
			{
				var mine = lots.Where(l => (string)FaContract(l.Exchange, l.Symbol, "currency") == cur.Name).ToList();
				decimal balance = (decimal)cur.Value["balance"], deposit = cur.Value["deposit"] != null ? (decimal)cur.Value["deposit"] : 0;
				decimal real = realized.ContainsKey(cur.Name) ? realized[cur.Name] : 0, profit = mine.Sum(l => FaProfit(l));
				decimal iamt = mine.Sum(l => (decimal)FaContract(l.Exchange, l.Symbol, "margin") * l.Qty);
				decimal mamt = mine.Sum(l => (decimal)FaContract(l.Exchange, l.Symbol, "maintenance") * l.Qty);
				decimal ordered = working.Where(o => (string)FaContract(o.F["EXCHANGE"], o.F["SYMBOL1"], "currency") == cur.Name).Sum(o => (decimal)FaContract(o.F["EXCHANGE"], o.F["SYMBOL1"], "margin") * o.Open);
				decimal equity = balance + deposit + real + profit;
				records.Add(new[] { "", "", "", (records.Count + 1).ToString(), cur.Name, Num(balance), "0", "0", "0", Num(deposit), Num(real), Num(profit),
					"0", "0", "0", "0", Num(equity), Num(iamt), Num(mamt), Num(equity - iamt), Num(equity - iamt - ordered), "0", "0", "0",
					DateTime.Now.ToString("HH:mm:ss"), "0", "0", Num(real), "0", "0", Num(balance + deposit + real), Num(balance + deposit + real), "0",
					Num(iamt), mamt > 0 ? Num(Math.Round(equity / mamt * 100, 2)) : "0", iamt > 0 ? Num(Math.Round(equity / iamt * 100, 2)) : "0" });
			}
			return records;
		}
	}
}
