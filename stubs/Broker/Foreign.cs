// Part of the stand-in broker: the foreign futures servers (ports of settings "ftrade", "faccount", "fquote"),
// speaking the frames of the library's RENVORIO.Common.FReplyIntegration, FAccount and FQuote
// (trade frames: the top of 004's Common/FReplyIntegration.cs): a 50-byte header (zendavex.trade.SocketRaw.FAccountHeader, big-endian LENGTH at
// 48-49), the body, one closing byte.
// Trade (everything after the header bit-shifted as SocketRaw.EncodeData does, both ways):
//   1 connect -> 2 handshake;  19 alive;  4 "SU1" subscribe (that account's frames go to this connection too);
//   32 order (FFuture.Order + text tail NOTE \x01 ...) -> '0' frames: "02" reply, "03" error (bad quantity/price,
//   unknown or finished order), "04" fill, "05" deleted (an IOC/FOK order that cannot fill at once).
//   The book: each new order gets an order number and a network id; a market order fills at the contract's last
//   price, a limit order when the last price reaches it (at once or on a later price, BrokerHost.PriceChanged),
//   a stop order once the last price reaches its stop. The web methods for order/match history and for the
//   working orders handed out at login read the same book.
// Account: 1 connect -> 2 handshake; 17 query "001" unliquidated lots, "002" positions, "009" margin, computed from
//   the foreign fills (first in, first out), the last prices and data/foreign.json; one record per frame, an empty
//   frame with RETURNCODE 1 when there is nothing.
// Quote: 1 connect (body: user id) -> 2 handshake; ForeignQuoteUsers lists the users connected.
// A foreign contract's last price is BrokerHost.LastPrice under the key ForeignKey gives ("CME.ES.202612",
// "CME.ES.202612.C.5000"); setting it (SetLastPrice) fills the working orders it reaches.
// CONTROL (POST /control/fprice, JSON object): {"exchange":"CME", "symbol":"ES", "ym":"202612", "price":5000.25}
//   for a futures contract, with "cp":"C"/"P" and "strike":5000 for an option: sets that last price.
//   Answer: {"key": the key, "filled": fills it made}.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using zendavex.trade;

namespace Broker
{
	/// <summary>One order of the foreign book: the fields of the order struct as they are now, and its quantities.</summary>
	public class ForeignOrder
	{
		/// <summary>Reply-struct field name -> text (EXCHANGE, SYMBOL1, BuySell, ORDERTYPE, TIMEINFORCE ...).</summary>
		public readonly Dictionary<string, string> F = new Dictionary<string, string>();
		public string Seq, Note, Status = "", StatusCode = "", MDate = "";
		public decimal Price, StopPrice;
		public int Qty, MatchQty, DelQty;
		public bool Triggered;
		public int Open { get { return Qty - MatchQty - DelQty; } }
		public string Account { get { return F["INVESTORACNO"]; } }
		public string OrderNo { get { return F["ORDERNO"]; } }
	}

	/// <summary>One fill of the foreign book.</summary>
	public class ForeignFill
	{
		public ForeignOrder Order;
		public string ExecId, Time, Side;
		public decimal Price, Price1, Price2;
		public int Qty;
	}

	public partial class BrokerHost
	{
		/// <summary>Every foreign order (lock it to read).</summary>
		public readonly List<ForeignOrder> ForeignOrders = new List<ForeignOrder>();
		/// <summary>Every foreign fill (lock ForeignOrders to read).</summary>
		public readonly List<ForeignFill> ForeignFills = new List<ForeignFill>();
		readonly List<FrameSession> ftradeSessions = new List<FrameSession>();
		readonly List<FrameSession> fquoteSessions = new List<FrameSession>();
		int ftradeOrderSerial, ftradeExecSerial;
		readonly string ftradeDate = DateTime.Now.ToString("yyyyMMdd");
		JObject foreignData;

		partial void StartForeign()
		{
			foreignData = (JObject)Data("foreign");
			Listen((int)Settings["ftrade"][0], ServeForeignTrade);
			Listen((int)Settings["faccount"][0], ServeForeignAccount);
			Listen((int)Settings["fquote"][0], ServeForeignQuote);
			PriceChanged += (key, price) => FtFillWorking(key);
			OnStop(() =>
			{
				lock (ftradeSessions) foreach (var s in ftradeSessions) s.Client.Close();
				lock (fquoteSessions) foreach (var s in fquoteSessions) s.Client.Close();
			});
			Control("fprice", args =>
			{
				string key = ForeignKey((string)args["exchange"], (string)args["symbol"], (string)args["ym"], (string)args["cp"] ?? "", args["strike"] != null ? (decimal)args["strike"] : 0);
				int before;
				lock (ForeignOrders) before = ForeignFills.Count;
				SetLastPrice(key, (decimal)args["price"]);
				lock (ForeignOrders) return new JObject { ["key"] = key, ["filled"] = ForeignFills.Count - before };
			});
			TradeLogicMethod("WS_getForeignWorkingReplyByAPI", call => SerialZip(FtOrderTable(FtArgs(call)[0], null, o => o.Open > 0)));
			TradeLogicMethod("WS_getForeignOrderReplyByAPI", call => SerialZip(FtOrderTable(FtArgs(call)[0], FtArgs(call), o => true)));
			TradeLogicMethod("WS_getForeignMatchReplyByAPI", call => SerialZip(FtMatchTable(FtArgs(call))));
		}

		/// <summary>The LastPrice key of a foreign contract: EXCHANGE.SYMBOL.YM, plus .CP.STRIKE for an option.</summary>
		public static string ForeignKey(string exchange, string symbol, string ym, string cp, decimal strike)
		{
			string key = exchange.Trim() + "." + symbol.Trim() + "." + ym.Trim();
			return cp == "C" || cp == "P" ? key + "." + cp + "." + Num(strike) : key;
		}

		/// <summary>Users whose FQuote is connected now.</summary>
		public string[] ForeignQuoteUsers()
		{
			lock (fquoteSessions) return fquoteSessions.Where(s => s.UserId != "").Select(s => s.UserId).ToArray();
		}

		#region frames
		static byte[] FtFrame(byte head, string seq, string function, string returnCode, byte[] body)
		{
			var h = new SocketRaw.FAccountHeader
			{
				HEAD = new[] { head },
				MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff")),
				SEQ = Encoding.ASCII.GetBytes(seq.PadRight(10).Substring(0, 10)),
				FUNCTION = Encoding.ASCII.GetBytes(function.PadRight(3).Substring(0, 3)),
				SYSTEMCODE = Encoding.ASCII.GetBytes("API"),
				RETURNCODE = Encoding.ASCII.GetBytes(returnCode.PadRight(7)),
				DATA = Encoding.ASCII.GetBytes("".PadRight(15)),
				LENGTH = new[] { (byte)(body.Length >> 8), (byte)body.Length }
			};
			return SocketRaw.StructureToByteArray(h).Concat(body).Concat(new byte[] { 10 }).ToArray();
		}

		/// <summary>A zendavex.trade.FFuture struct's fields as trimmed text.</summary>
		static Dictionary<string, string> FtFields<T>(byte[] buffer, int index)
		{
			T st = default(T);
			SocketRaw.ParserStruct<T>.ByteArrayToStructure(buffer, index, ref st);
			return typeof(T).GetFields().ToDictionary(f => f.Name, f => FFuture.Byte2String((byte[])f.GetValue(st)));
		}

		/// <summary>A struct's bytes, each field space padded (text in Encoding.Default, cut to the field's width).</summary>
		static byte[] FtStruct<T>(Func<string, string> value)
		{
			T st = default(T);
			SocketRaw.ParserStruct<T>.ByteArrayToStructure(Encoding.ASCII.GetBytes("".PadRight(System.Runtime.InteropServices.Marshal.SizeOf(typeof(T)))), ref st);
			foreach (FieldInfo f in typeof(T).GetFields())
			{
				byte[] field = (byte[])f.GetValue(st);
				byte[] text = Encoding.Default.GetBytes(value(f.Name) ?? "");
				Array.Copy(text, field, Math.Min(text.Length, field.Length));
			}
			return SocketRaw.StructureToByteArray(st);
		}

		static decimal FtDec(string s)
		{
			decimal d;
			return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : 0;
		}
		#endregion

		#region trade
		void ServeForeignTrade(TcpClient client)
		{
			var session = new FrameSession(client);
			ServeFrames(ftradeSessions, session, raw =>
			{
				byte[] frame = SocketRaw.DecodeData(raw);
				int length = (frame[48] << 8) | frame[49];
				switch (frame[0])
				{
					case SocketRaw.Connecting:
						session.UserId = Encoding.Default.GetString(frame, 50, length);
						session.Send(SocketRaw.EncodeData(FtFrame(SocketRaw.Connected, "", "", "0", new byte[0])));
						break;
					case SocketRaw.RegTradeAct:
						string[] su = Encoding.Default.GetString(frame, 50, length).Split((char)1);
						if (su.Length > 1) lock (ftradeSessions) session.Accounts.Add(su[1].Trim());
						break;
					case SocketRaw.GeneralTrade:
						FtOrder(session, frame, length);
						break;
				}
			});
		}

		/// <summary>A new order, cancel ("4"), decrease ("5") or price change ("m").</summary>
		void FtOrder(FrameSession session, byte[] frame, int length)
		{
			string seq = Encoding.ASCII.GetString(frame, 10, 10).Trim();
			int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FFuture.Order));
			var v = FtFields<FFuture.Order>(frame, 50);
			string note = Encoding.Default.GetString(frame, 50 + size, length - size).Split((char)1)[0];
			lock (ftradeSessions) session.Accounts.Add(v["INVESTORACNO"]);
			lock (ForeignOrders)
			{
				string exec = v["EXECTYPE"];
				if (exec == "0")
				{
					var o = new ForeignOrder { Seq = seq, Note = note, Price = FtDec(v["PRICE"]), StopPrice = FtDec(v["STOPPRICE"]), Qty = (int)FtDec(v["ORDERQTY"]) };
					foreach (var kv in v) o.F[kv.Key] = kv.Value;
					o.F["TRADEDATE"] = ftradeDate;
					o.F["ORDERTIME"] = DateTime.Now.ToString("HHmmssfff");
					string type = v["ORDERTYPE"];
					if (o.Qty <= 0 || (type != "M" && type != "3" && o.Price <= 0))
					{
						o.F["ORDERNO"] = "";
						FtError(o, exec, seq, "ERR3", o.Qty <= 0 ? "委託數量錯誤" : "委託價格錯誤");
						return;
					}
					o.F["ORDERNO"] = "F" + (++ftradeOrderSerial).ToString("00000");
					o.F["NETWORKID"] = "N" + ftradeOrderSerial.ToString("00000");
					o.Status = "委託成功";
					o.StatusCode = "0000";
					ForeignOrders.Add(o);
					FtSend(o, "02", exec, seq, FtReply<FFuture.Reply>(o, exec));
					if (!FtTryFill(o) && (v["TIMEINFORCE"] == "I" || v["TIMEINFORCE"] == "F"))
					{
						o.DelQty += o.Open;
						o.Status = "刪單成功";
						o.StatusCode = "0002";
						FtSend(o, "05", "D", o.Seq, FtReply<FFuture.Reply>(o, "D"));
					}
					return;
				}
				var target = ForeignOrders.FirstOrDefault(x => x.OrderNo == v["ORDERNO"] && x.Account == v["INVESTORACNO"]);
				string code = exec == "4" ? "ERR1" : exec == "m" ? "ERR2" : "ERR4";
				if (target == null || target.Open <= 0)
				{
					var o = target ?? new ForeignOrder { Seq = seq, Note = note, Price = FtDec(v["PRICE"]), StopPrice = FtDec(v["STOPPRICE"]), Qty = (int)FtDec(v["ORDERQTY"]) };
					if (target == null) foreach (var kv in v) o.F[kv.Key] = kv.Value;
					FtError(o, exec, seq, code, target == null ? "查無此委託" : "委託已無剩餘數量", note);
					return;
				}
				target.Note = note;
				if (exec == "4")
				{
					target.DelQty += target.Open;
					target.Status = "刪單成功";
					target.StatusCode = "0002";
				}
				else if (exec == "5")
				{
					int qty = (int)FtDec(v["ORDERQTY"]);
					if (qty <= 0)
					{
						FtError(target, exec, seq, code, "委託數量錯誤");
						return;
					}
					target.DelQty += Math.Min(qty, target.Open);
					target.Status = "減量成功";
					target.StatusCode = "0001";
				}
				else if (exec == "m")
				{
					target.Price = FtDec(v["PRICE"]);
					target.StopPrice = FtDec(v["STOPPRICE"]);
					if (v["ORDERTYPE"] != "") target.F["ORDERTYPE"] = v["ORDERTYPE"];
					target.Status = "改價成功";
					target.StatusCode = "0006";
				}
				FtSend(target, "02", exec, seq, FtReply<FFuture.Reply>(target, exec));
				if (exec == "m") FtTryFill(target);
			}
		}

		/// <summary>The order's state in a Reply / ReplyError / ReplyFill struct.</summary>
		byte[] FtReply<T>(ForeignOrder o, string exec, ForeignFill fill = null, string code = "", string reason = "")
		{
			return FtStruct<T>(name =>
			{
				switch (name)
				{
					case "EXECTYPE": return exec;
					case "PRICE": return Num(o.Price);
					case "STOPPRICE": return Num(o.StopPrice);
					case "ORDERQTY": return o.Qty.ToString();
					case "CUMQTY": return o.MatchQty.ToString();
					case "LEAVESQTY": return o.Open.ToString();
					case "STATUSCODE": return code;
					case "ORDERSTATUS": return reason;
					case "LASTSHARES": return fill.Qty.ToString();
					case "LASTPX": return Num(fill.Price);
					case "PRICE1": return Num(fill.Price1);
					case "PRICE2": return Num(fill.Price2);
					case "EXECID":
					case "EXECREFID": return fill.ExecId;
					case "EXECTRANSTYPE": return "0";
					case "ORDERTIME": return fill != null ? fill.Time : o.F["ORDERTIME"];
				}
				string s;
				return o.F.TryGetValue(name, out s) ? s : "";
			});
		}

		void FtError(ForeignOrder o, string exec, string seq, string code, string reason, string note = null)
		{
			FtSend(o, "03", exec, seq, FtReply<FFuture.ReplyError>(o, exec, null, code, reason), note);
		}

		/// <summary>A trade frame ('0', RETURNCODE 0) to every connection subscribed to the order's account.</summary>
		void FtSend(ForeignOrder o, string kind, string exec, string seq, byte[] body, string note = null)
		{
			o.MDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
			byte[] frame = SocketRaw.EncodeData(FtFrame((byte)'0', seq, "ORD", "0", Encoding.ASCII.GetBytes(kind).Concat(body).Concat(Encoding.Default.GetBytes(note ?? o.Note)).ToArray()));
			List<FrameSession> to;
			lock (ftradeSessions) to = ftradeSessions.Where(s => s.Accounts.Contains(o.Account)).ToList();
			foreach (var s in to) s.Send(frame);
		}

		/// <summary>The contract key of a leg (1 or 2) of an order.</summary>
		static string FtLegKey(Dictionary<string, string> f, int leg)
		{
			return ForeignKey(f["EXCHANGE"], f["SYMBOL" + leg], f["MATURITYMONTHYEAR" + leg], f["PUTORCALL" + leg], FtDec(f["STRIKEPRICE" + leg]));
		}

		static bool FtSpread(ForeignOrder o) { return o.F["PRODUCTKIND"] == "3" || o.F["PRODUCTKIND"] == "4"; }

		/// <summary>Fills the order's open quantity at the last price (of a spread: leg 1 less leg 2) when it reaches the order.</summary>
		bool FtTryFill(ForeignOrder o)
		{
			decimal last1, last2 = 0;
			if (o.Open <= 0 || !LastPrice.TryGetValue(FtLegKey(o.F, 1), out last1)) return false;
			if (FtSpread(o) && !LastPrice.TryGetValue(FtLegKey(o.F, 2), out last2)) return false;
			decimal last = last1 - last2;
			bool buy = o.F["BuySell"] == "B";
			string type = o.F["ORDERTYPE"];
			if (type == "3" || type == "4")
			{
				if (!o.Triggered && (buy ? last < o.StopPrice : last > o.StopPrice)) return false;
				o.Triggered = true;
			}
			if ((type == "L" || type == "4") && (buy ? last > o.Price : last < o.Price)) return false;
			var fill = new ForeignFill
			{
				Order = o, Qty = o.Open, Price = last, Price1 = last1, Price2 = last2, Side = o.F["BuySell"],
				ExecId = "E" + (++ftradeExecSerial).ToString("0000000"), Time = DateTime.Now.ToString("HHmmssfff")
			};
			o.MatchQty += fill.Qty;
			o.Status = "完全成交";
			o.StatusCode = "0004";
			ForeignFills.Add(fill);
			FtSend(o, "04", FtSpread(o) ? "2" : "1", o.Seq, FtReply<FFuture.ReplyFill>(o, FtSpread(o) ? "2" : "1", fill));
			return true;
		}

		void FtFillWorking(string key)
		{
			lock (ForeignOrders)
				foreach (var o in ForeignOrders.Where(x => x.Open > 0 && (FtLegKey(x.F, 1) == key || (FtSpread(x) && FtLegKey(x.F, 2) == key))).ToList())
					FtTryFill(o);
		}
		#endregion

		#region web methods
		/// <summary>The call's parameters in order (the proxy's names don't matter).</summary>
		static string[] FtArgs(XElement call) { return call.Elements().Select(e => e.Value).ToArray(); }

		static readonly string[] FtLegColumns = { "BROKERID", "SUBACT", "BS", "PRODUCTKIND", "EXCHANGE", "SYMBOL1", "MATURITYMONTHYEAR1", "PUTORCALL1", "STRIKEPRICE1", "SIDE1", "SYMBOL2", "MATURITYMONTHYEAR2", "PUTORCALL2", "STRIKEPRICE2", "SIDE2", "NETWORKID", "OPENCLOSE" };

		/// <summary>(investorAcno, count, networkid_st, networkid_ed, beginTime, endTime): limits of a history query.</summary>
		static bool FtInRange(string[] a, string networkId, string time, int index)
		{
			int count;
			if (a == null) return true;
			if (a.Length > 1 && int.TryParse(a[1], out count) && index >= count) return false;
			if (a.Length > 2 && a[2] != "" && string.CompareOrdinal(networkId, a[2]) < 0) return false;
			if (a.Length > 3 && a[3] != "" && string.CompareOrdinal(networkId, a[3]) > 0) return false;
			if (a.Length > 4 && a[4] != "" && string.CompareOrdinal(time, a[4]) < 0) return false;
			if (a.Length > 5 && a[5] != "" && string.CompareOrdinal(time.Substring(0, Math.Min(time.Length, a[5].Length)), a[5]) > 0) return false;
			return true;
		}

		DataTable FtOrderTable(string account, string[] args, Func<ForeignOrder, bool> which)
		{
			var t = new DataTable("OrderReply");
			foreach (string c in FtLegColumns.Concat(new[] { "INVESTORACNO", "TRADEDATE", "ORDERNO", "ORDERTIME", "STATUSCODE", "ORDERSTATUS", "TIMEINFORCE", "ORDERTYPE", "EXPIREDATE", "DTRADE", "MDATE", "SEQ", "SOURCECODE", "NOTE" }))
				t.Columns.Add(c, typeof(string));
			foreach (string c in new[] { "PRICE", "STOPPRICE" }) t.Columns.Add(c, typeof(decimal));
			foreach (string c in new[] { "ORDERQTY", "MATCHQTY", "NOMATCHQTY", "DELQTY" }) t.Columns.Add(c, typeof(int));
			lock (ForeignOrders)
				foreach (var o in ForeignOrders.Where(x => x.Account == account.Trim() && which(x)))
				{
					if (!FtInRange(args, o.F["NETWORKID"], o.F["ORDERTIME"], t.Rows.Count)) continue;
					var r = t.NewRow();
					foreach (string c in FtLegColumns) r[c] = o.F[c == "BS" ? "BuySell" : c];
					r["INVESTORACNO"] = o.Account; r["TRADEDATE"] = o.F["TRADEDATE"]; r["ORDERNO"] = o.OrderNo; r["ORDERTIME"] = o.F["ORDERTIME"];
					r["STATUSCODE"] = o.StatusCode; r["ORDERSTATUS"] = o.Status; r["TIMEINFORCE"] = o.F["TIMEINFORCE"]; r["ORDERTYPE"] = o.F["ORDERTYPE"];
					r["EXPIREDATE"] = o.F["EXPIREDATE"]; r["DTRADE"] = o.F["DTRADE"] == "" ? "N" : o.F["DTRADE"]; r["MDATE"] = o.MDate; r["SEQ"] = o.Seq;
					r["SOURCECODE"] = o.F["SOURCECODE"]; r["NOTE"] = o.Note; r["PRICE"] = o.Price; r["STOPPRICE"] = o.StopPrice;
					r["ORDERQTY"] = o.Qty; r["MATCHQTY"] = o.MatchQty; r["NOMATCHQTY"] = o.Open; r["DELQTY"] = o.DelQty;
					t.Rows.Add(r);
				}
			return t;
		}

		DataTable FtMatchTable(string[] args)
		{
			var t = new DataTable("MatchReply");
			foreach (string c in FtLegColumns.Concat(new[] { "INVESTORACNO", "TRADEDATE", "ORDERNO", "MATCHTIME", "EXECID", "ORDEXECID", "NOTE" }))
				t.Columns.Add(c, typeof(string));
			foreach (string c in new[] { "MATCHPRICE", "PRICE1", "PRICE2" }) t.Columns.Add(c, typeof(decimal));
			t.Columns.Add("MATCHQTY", typeof(int));
			lock (ForeignOrders)
				foreach (var f in ForeignFills.Where(x => x.Order.Account == args[0].Trim()))
				{
					if (!FtInRange(args, f.Order.F["NETWORKID"], f.Time, t.Rows.Count)) continue;
					var r = t.NewRow();
					foreach (string c in FtLegColumns) r[c] = f.Order.F[c == "BS" ? "BuySell" : c];
					r["INVESTORACNO"] = f.Order.Account; r["TRADEDATE"] = f.Order.F["TRADEDATE"]; r["ORDERNO"] = f.Order.OrderNo; r["MATCHTIME"] = f.Time;
					r["EXECID"] = f.ExecId; r["ORDEXECID"] = f.ExecId; r["NOTE"] = f.Order.Note;
					r["MATCHPRICE"] = f.Price; r["PRICE1"] = f.Price1; r["PRICE2"] = f.Price2; r["MATCHQTY"] = f.Qty;
					t.Rows.Add(r);
				}
			return t;
		}
		#endregion

		#region quote
		void ServeForeignQuote(TcpClient client)
		{
			var session = new FrameSession(client);
			ServeFrames(fquoteSessions, session, frame =>
			{
				if (frame[0] != SocketRaw.Connecting) return;
				lock (fquoteSessions) session.UserId = Encoding.Default.GetString(frame, 50, (frame[48] << 8) | frame[49]);
				session.Send(FtFrame(SocketRaw.Connected, "", "", "0", new byte[0]));
			});
		}
		#endregion
	}
}
