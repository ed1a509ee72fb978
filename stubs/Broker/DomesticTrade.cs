// Part of the stand-in broker: the domestic futures trade server (one per port of settings "dtrade"), speaking the
// frames of the library's QUAVOFEN.ReplyIntegration: a 50-byte header (code, time, user, company, source, flag,
// big-endian LENGTH at 48-49), a 200-byte second header (old seq, new seq, three notes), the 256-byte exchange
// message, a trailing 0x0A; everything after the first header is bit-rotated as the client's EncodeData does.
//   0x01 connect      -> 0x02 connected (new seq = a seq prefix new for this connection, Note1 = trade date yyyyMMdd)
//   0x13 alive        -> 0x13 (the server time)
//   0x04 subscribe    -> replies for that account go to this connection too
//   0x20 order        -> exchange messages: 02 order reply, 03 error reply (unknown account, product or order),
//                        04 fill, 05 decrease/cancel reply
// The book: each new order gets an order number and a network id; a market order fills at the product's last
// price, a limit order when the last price reaches it (at once or on a later tick, BrokerHost.PriceChanged);
// an IOC/FOK order that cannot fill at once is cancelled. The web methods for order/match history and for the
// working orders handed out at login read the same book.
//
// CONTROL (POST /control/dtrade-drop, JSON object): {"seconds":5} closes every trade connection and for that many
//   seconds (default 0) closes new connections at once. Answer: {"dropped": number of connections closed}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Broker
{
	/// <summary>One order of the domestic book, as the history web methods hand it out.</summary>
	public class DomesticOrder
	{
		public string Account, SubAct, Fcmno, OrderNo, NetworkId, Product, ProductType, TradeType, Side,
			OrderType, Condition, OpenClose, Note1, OrderTime, TradeDate, Status, StatusCode, Source;
		/// <summary>The client's seq exactly as sent (25 characters): fills quote it back as the old seq.</summary>
		public string Seq;
		public decimal Price;
		public int Qty, MatchQty, DelQty;
		/// <summary>What is left open; nothing for an order the server refused (it has no order number).</summary>
		public int Open { get { return OrderNo == "" ? 0 : Qty - MatchQty - DelQty; } }
	}

	/// <summary>One fill of the domestic book.</summary>
	public class DomesticFill
	{
		public string Account, Product, Side, OrderNo, NetworkId, MatchSeq, Time, TradeDate, Note1, OpenClose;
		public int Qty;
		public decimal Price;
	}

	/// <summary>One trade connection, with its company and the seq prefix handed to it.</summary>
	class DomesticTradeSession : FrameSession
	{
		public readonly string SeqPrefix;
		public string Company = "";

		public DomesticTradeSession(TcpClient client, string seqPrefix) : base(client) { SeqPrefix = seqPrefix; }
	}

	public partial class BrokerHost
	{
		/// <summary>Every domestic order received, in order of arrival (lock it to read).</summary>
		public readonly List<DomesticOrder> DomesticOrders = new List<DomesticOrder>();
		/// <summary>Every domestic fill (lock DomesticOrders to read): positions are computed from these.</summary>
		public readonly List<DomesticFill> DomesticFills = new List<DomesticFill>();

		readonly List<DomesticTradeSession> dtradeSessions = new List<DomesticTradeSession>();
		DateTime dtradeRefuseUntil = DateTime.MinValue;
		int dtradeConnections, dtradeOrderSerial, dtradeMatchSerial;
		readonly string dtradeDate = DateTime.Now.ToString("yyyyMMdd");

		// Field layouts (name:width) of the 256-byte exchange messages, as QUAVOFEN's structs declare them.
		const string DtOrderLayout = "ESCCODE:1,Systemtype:1,MessageType:2,MessageTime:8,NetWorkID:10,OrgNetWorkID:10,HFUHF:1,StatusCode:3,ProductType:1,TradeType:1,Exectype:1,FCMNO:7,ORDERNO:5,INVESTORACNO:7,SUBACT:7,COMMODITYID:20,BUYSELLCODE:1,ORDERTYPE:1,SIGN:1,ORDERPRICE:9,ORDERQUANTITY:5,ORDERCONDITION:1,OPENOFFSETFLAG:1,MachineID:15,AE:6,ODRSRC:2,ODRMEDIA:1,SRCID:2,ORDER_SRC:1,INFOR_SRC:3,FILLER:121,TERMINALCODE:1";
		const string DtReplyLayout = "ESCCODE:1,Systemtype:1,MessageType:2,MessageTime:8,NetWorkID:10,OrgNetWorkID:10,HFUHF:1,StatusCode:3,ProductType:1,TradeType:1,Exectype:1,FCMNO:7,ORDERNO:5,INVESTORACNO:7,SUBACT:7,COMMODITYID:20,BUYSELLCODE:1,ORDERTYPE:1,SIGN:1,ORDERPRICE:9,ORDERQUANTITY:5,ORDERCONDITION:1,OPENOFFSETFLAG:1,BEFOREQUANTITY:5,AFTERQUANTITY:5,ORDID:7,RECEIVETIME:8,SEQUENCENO:10,AE:6,ODRSRC:2,ODRMEDIA:1,R6NetWorkID:6,VIPFLAG:1,SRCID:2,RECEIVETIME9:9,FILLER:89,TERMINALCODE:1";
		const string DtErrorLayout = "ESCCODE:1,Systemtype:1,MessageType:2,MessageTime:8,NetWorkID:10,OrgNetWorkID:10,HFUHF:1,StatusCode:3,ProductType:1,TradeType:1,Exectype:1,FCMNO:7,ORDERNO:5,INVESTORACNO:7,SUBACT:7,COMMODITYID:20,BUYSELLCODE:1,ORDERTYPE:1,SIGN:1,ORDERPRICE:9,ORDERQUANTITY:5,ORDERCONDITION:1,OPENOFFSETFLAG:1,ORDID:7,SEQUENCENO:10,AE:6,ODRSRC:2,SNDQMSGTXT:100,MSGCODE:4,ODRMEDIA:1,R6NetWorkID:6,VIPFLAG:1,SRCID:2,ORDER_SRC:1,INFOR_SRC:3,FILLER:8,TERMINALCODE:1";
		const string DtFillLayout = "ESCCODE:1,Systemtype:1,MessageType:2,MessageTime:8,NetWorkID:10,OrgNetWorkID:10,HFUHF:1,StatusCode:3,ProductType:1,RECORDTYPE:1,BROKERID:7,ORDERNO:5,INVESTORACNO:7,INVESTORFLAG:1,SUBACT:7,PRODID:20,BUYSELLCODE:1,ORDERTYPE:1,MATCHPRICE:9,MATCHQUNTITY:5,OC_CODE:1,MATCHTIME:8,SEQUENCENO:10,AE:6,ODRSRC:2,R6NetWorkID:6,offset_mark:1,VIPFLAG:1,SRCID:2,MATCH_TIME9:9,FILLER:108,TERMINALCODE:1";
		const string DtDeleteLayout = "ESCCODE:1,Systemtype:1,MessageType:2,MessageTime:8,NetWorkID:10,OrgNetWorkID:10,HFUHF:1,StatusCode:3,ProductType:1,RECORDTYPE:1,TRANSCODE:1,BROKERID:7,ORDERNO:5,INVESTORACNO:7,SUBACT:7,PRODID:20,BUYSELLCODE:1,BEFOREQUANTITY:5,AFTERQUANTITY:5,RECEIVETIME:8,ORDID:7,SEQUENCENO:10,AE:6,ODRSRC:2,R6NetWorkID:6,VIPFLAG:1,SRCID:2,RECEIVE_TIME9:9,FILLER:108,TERMINALCODE:1";

		partial void StartDomesticTrade()
		{
			foreach (var port in (JArray)Settings["dtrade"])
				Listen((int)port, ServeDomesticTrade);
			Control("dtrade-drop", DropDomesticTrade);
			PriceChanged += (product, price) => FillWorking(product);
			OnStop(() => { lock (dtradeSessions) foreach (var s in dtradeSessions) s.Client.Close(); });
			foreach (string name in new[] { "WS_getOrderReplyByStatusNew", "WS_getOrderReplyByStatusNewForSpeedy" })
				TradeLogicMethod(name, call => WorkingOrders(Arg(call, "investorAcno")));
			foreach (string name in new[] { "WS_getOrderReplyByAPI", "WS_getOrderReplyByAPIForSpeedy" })
				TradeLogicMethod(name, call => OrderHistory(call));
			foreach (string name in new[] { "WS_getMatchReplyByAPI", "WS_getMatchReplyByAPIForSpeedy" })
				TradeLogicMethod(name, call => MatchHistory(call));
		}

		JToken DropDomesticTrade(JObject args)
		{
			int dropped;
			lock (dtradeSessions)
			{
				dtradeRefuseUntil = DateTime.Now.AddSeconds(args["seconds"] != null ? (double)args["seconds"] : 0);
				dropped = dtradeSessions.Count;
				foreach (var s in dtradeSessions) s.Client.Close();
				dtradeSessions.Clear();
			}
			return new JObject { ["dropped"] = dropped };
		}

		void ServeDomesticTrade(TcpClient client)
		{
			DomesticTradeSession session;
			lock (dtradeSessions)
			{
				if (DateTime.Now < dtradeRefuseUntil) return;
				// The client's seqs are this prefix plus its own counter, and it keeps notes by seq across logins:
				// the prefix is new for every connection of the day.
				session = new DomesticTradeSession(client, DateTime.Now.ToString("HHmmss") + (++dtradeConnections % 1000).ToString("000"));
			}
			ServeFrames(dtradeSessions, session, raw =>
			{
				byte[] frame = DtRotate(raw, false);
				string user = Encoding.ASCII.GetString(frame, 18, 20).Trim();
				string company = Encoding.ASCII.GetString(frame, 38, 7).Trim();
				switch (frame[0])
				{
					case 0x01:
						session.UserId = user;
						session.Company = company;
						session.Send(DtFrame(0x02, user, company, "", session.SeqPrefix, dtradeDate, new byte[0]));
						break;
					case 0x13:
						session.Send(DtFrame(0x13, user, company, "", "", "", new byte[0]));
						break;
					case 0x04:
						lock (dtradeSessions) session.Accounts.Add(Encoding.ASCII.GetString(frame, 257, 7).Trim());
						break;
					case 0x20:
						if (frame.Length >= 50 + 200 + 256)
							DomesticOrderFrame(session, frame);
						break;
				}
			});
		}

		/// <summary>The client's EncodeData (encode) / DecodeData: rotates the bits from the end of the 50-byte
		/// header to the last byte by one place.</summary>
		static byte[] DtRotate(byte[] frame, bool encode)
		{
			var bits = new BitArray(frame);
			if (bits.Count <= 8) return frame;
			int start = 50 * 8, end = bits.Count - 8;
			if (encode)
			{
				bool first = bits[start];
				for (int i = start + 1; i <= end; i++) bits[i - 1] = bits[i];
				bits[end] = first;
			}
			else
			{
				// The client encodes with two encoders: one keeps the carried bit in bit 0 of the last byte, the
				// other in bit 7; the trailer 0x0A has both clear, so either one is the carried bit.
				bool last = bits[end] || bits[bits.Count - 1];
				bits[bits.Count - 1] = false;
				for (int i = end - 1; i >= start; i--) bits[i + 1] = bits[i];
				bits[start] = last;
			}
			byte[] result = new byte[frame.Length];
			bits.CopyTo(result, 0);
			return result;
		}

		static byte[] DtAscii(string s, int width)
		{
			return Encoding.ASCII.GetBytes((s ?? "").PadRight(width).Substring(0, width));
		}

		/// <summary>An encoded frame: header, second header, body, trailer.</summary>
		static byte[] DtFrame(byte code, string user, string company, string oldSeq, string newSeq, string note1, byte[] body)
		{
			var f = new List<byte> { code };
			f.AddRange(DtAscii(DateTime.Now.ToString("yyyyMMddHHmmssfff"), 17));
			f.AddRange(DtAscii(user, 20));
			f.AddRange(DtAscii(company, 7));
			f.AddRange(DtAscii("", 3));
			int length = 200 + body.Length;
			f.Add((byte)(length >> 8));
			f.Add((byte)length);
			f.AddRange(DtAscii(oldSeq, 25));
			f.AddRange(DtAscii(newSeq, 25));
			f.AddRange(DtAscii(note1, 50));
			f.AddRange(DtAscii("", 100));
			f.AddRange(body);
			f.Add(0x0A);
			return DtRotate(f.ToArray(), true);
		}

		static Dictionary<string, string> DtParse(string layout, byte[] buffer, int offset)
		{
			var values = new Dictionary<string, string>();
			foreach (string field in layout.Split(','))
			{
				string[] p = field.Split(':');
				int width = int.Parse(p[1]);
				values[p[0]] = Encoding.ASCII.GetString(buffer, offset, width);
				offset += width;
			}
			return values;
		}

		/// <summary>A 256-byte exchange message: named fields left-aligned (numbers are padded by the caller), the rest blank.</summary>
		static byte[] DtMessage(string layout, string messageType, Dictionary<string, string> values)
		{
			var m = new List<byte>();
			values["ESCCODE"] = "\u001b";
			values["Systemtype"] = "0";
			values["MessageType"] = messageType;
			values["MessageTime"] = DateTime.Now.ToString("HHmmssff");
			values["TERMINALCODE"] = "\n";
			foreach (string field in layout.Split(','))
			{
				string[] p = field.Split(':');
				string v;
				m.AddRange(DtAscii(values.TryGetValue(p[0], out v) ? v : "", int.Parse(p[1])));
			}
			return m.ToArray();
		}

		static string DtPrice(decimal price)
		{
			decimal abs = Math.Abs(price);
			return ((long)decimal.Truncate(abs)).ToString("00000") + ((long)((abs - decimal.Truncate(abs)) * 10000)).ToString("0000");
		}

		void DomesticOrderFrame(DomesticTradeSession session, byte[] frame)
		{
			string seq = Encoding.ASCII.GetString(frame, 50, 25);
			string note1 = Encoding.ASCII.GetString(frame, 100, 50).Trim();
			var o = DtParse(DtOrderLayout, frame, 250);
			string exec = o["Exectype"];
			lock (DomesticOrders)
			{
				if (exec == "0")
				{
					var order = new DomesticOrder
					{
						Account = o["INVESTORACNO"].Trim(), SubAct = o["SUBACT"].Trim(), Fcmno = o["FCMNO"].Trim(),
						Product = o["COMMODITYID"].Trim(), ProductType = o["ProductType"], TradeType = o["TradeType"], Side = o["BUYSELLCODE"],
						OrderType = o["ORDERTYPE"], Condition = o["ORDERCONDITION"], OpenClose = o["OPENOFFSETFLAG"], Note1 = note1, Seq = seq,
						Price = decimal.Parse(o["ORDERPRICE"].Substring(0, 5) + "." + o["ORDERPRICE"].Substring(5, 4), CultureInfo.InvariantCulture) * (o["SIGN"] == "-" ? -1 : 1),
						Qty = int.Parse(o["ORDERQUANTITY"]), OrderTime = DateTime.Now.ToString("HHmmssff"), TradeDate = dtradeDate,
						Source = o["ORDER_SRC"].Trim(), NetworkId = "", OrderNo = ""
					};
					string error = !DomesticAccountKnown(order.Account) ? "ACCOUNT NOT FOUND" : !DomesticProductKnown(order.Product) ? "PRODUCT NOT FOUND" : null;
					if (error != null)
					{
						order.Status = error;
						order.StatusCode = error.StartsWith("ACCOUNT") ? "4001" : "4002";
						DomesticOrders.Add(order);
						DtSend(session, order, seq, DtError(order, o, error, order.StatusCode));
						return;
					}
					dtradeOrderSerial++;
					order.OrderNo = "D" + dtradeOrderSerial.ToString("0000");
					order.NetworkId = (1000000000 + dtradeOrderSerial).ToString();
					order.Status = "委託成功";
					order.StatusCode = "0000";
					DomesticOrders.Add(order);
					DtSend(session, order, seq, DtReply(order, "0"));
					if (!DtTryFill(order, session) && order.Condition != "R")
						DtCancel(order, session, seq);
					return;
				}
				string networkId = o["OrgNetWorkID"].Trim(), orderNo = o["ORDERNO"].Trim();
				var target = DomesticOrders.FirstOrDefault(x => x.OrderNo != "" && (x.OrderNo == orderNo || x.NetworkId == networkId));
				if (target == null || target.Open <= 0)
				{
					DtSend(session, target, seq, DtError(target, o, "ORDER NOT FOUND", "4003"));
					return;
				}
				if (exec == "4")
					DtCancel(target, session, seq);
				else if (exec == "5")
				{
					int before = target.Open, decrease = Math.Min(int.Parse(o["ORDERQUANTITY"]), before);
					target.DelQty += decrease;
					target.Status = target.Open == 0 ? "刪單成功" : "減量成功";
					target.StatusCode = target.Open == 0 ? "0002" : "0001";
					DtSend(session, target, seq, DtDelete(target, "4", before));
				}
				else if (exec == "m")
				{
					target.Price = decimal.Parse(o["ORDERPRICE"].Substring(0, 5) + "." + o["ORDERPRICE"].Substring(5, 4), CultureInfo.InvariantCulture);
					target.OrderType = o["ORDERTYPE"];
					if (o["ORDERCONDITION"].Trim() != "") target.Condition = o["ORDERCONDITION"];
					target.Status = "改價成功";
					target.StatusCode = "0006";
					DtSend(session, target, seq, DtReply(target, "m"));
					DtTryFill(target, session);
				}
			}
		}

		/// <summary>Fills the order's open quantity at the last price when the order's price reaches it.</summary>
		bool DtTryFill(DomesticOrder order, DomesticTradeSession session)
		{
			decimal last;
			if (order.Open <= 0 || !LastPrice.TryGetValue(order.Product, out last)) return false;
			bool market = order.OrderType == "M" || order.OrderType == "3";
			if (!market && (order.Side == "B" ? last > order.Price : last < order.Price)) return false;
			int qty = order.Open;
			order.MatchQty += qty;
			order.Status = order.MatchQty < order.Qty ? "部份成交" : "完全成交";
			order.StatusCode = order.MatchQty < order.Qty ? "0003" : "0004";
			var fill = new DomesticFill
			{
				Account = order.Account, Product = order.Product, Side = order.Side, Qty = qty, Price = last, OrderNo = order.OrderNo,
				NetworkId = order.NetworkId, MatchSeq = (++dtradeMatchSerial).ToString("0000000000"), Time = DateTime.Now.ToString("HHmmssff"),
				TradeDate = order.TradeDate, Note1 = order.Note1, OpenClose = order.OpenClose
			};
			DomesticFills.Add(fill);
			var v = new Dictionary<string, string>
			{
				["NetWorkID"] = order.NetworkId, ["OrgNetWorkID"] = order.NetworkId, ["StatusCode"] = "000", ["ProductType"] = order.ProductType,
				["RECORDTYPE"] = "1", ["BROKERID"] = order.Fcmno, ["ORDERNO"] = order.OrderNo, ["INVESTORACNO"] = order.Account,
				["SUBACT"] = order.SubAct, ["PRODID"] = order.Product, ["BUYSELLCODE"] = order.Side, ["ORDERTYPE"] = order.OrderType,
				["MATCHPRICE"] = DtPrice(last), ["MATCHQUNTITY"] = qty.ToString("00000"), ["OC_CODE"] = order.OpenClose,
				["MATCHTIME"] = fill.Time, ["SEQUENCENO"] = fill.MatchSeq, ["MATCH_TIME9"] = fill.Time + "0"
			};
			DtSend(session, order, order.Seq, DtMessage(DtFillLayout, "04", v));
			return true;
		}

		void DtCancel(DomesticOrder order, DomesticTradeSession session, string seq)
		{
			int before = order.Open;
			order.DelQty += before;
			order.Status = "刪單成功";
			order.StatusCode = "0002";
			DtSend(session, order, seq, DtDelete(order, "3", before));
		}

		/// <summary>Fills the working orders of a product after its last price changed.</summary>
		void FillWorking(string product)
		{
			lock (DomesticOrders)
				foreach (var order in DomesticOrders.Where(x => x.Product == product && x.Open > 0).ToList())
					DtTryFill(order, null);
		}

		byte[] DtReply(DomesticOrder order, string exec)
		{
			var v = new Dictionary<string, string>
			{
				["NetWorkID"] = order.NetworkId, ["OrgNetWorkID"] = order.NetworkId, ["StatusCode"] = "000", ["ProductType"] = order.ProductType,
				["TradeType"] = order.TradeType, ["Exectype"] = exec, ["FCMNO"] = order.Fcmno, ["ORDERNO"] = order.OrderNo,
				["INVESTORACNO"] = order.Account, ["SUBACT"] = order.SubAct, ["COMMODITYID"] = order.Product, ["BUYSELLCODE"] = order.Side,
				["ORDERTYPE"] = order.OrderType, ["SIGN"] = order.Price < 0 ? "-" : "0", ["ORDERPRICE"] = DtPrice(order.Price),
				["ORDERQUANTITY"] = order.Qty.ToString("00000"), ["ORDERCONDITION"] = order.Condition, ["OPENOFFSETFLAG"] = order.OpenClose,
				["BEFOREQUANTITY"] = order.Qty.ToString("00000"), ["AFTERQUANTITY"] = order.Open.ToString("00000"),
				["RECEIVETIME"] = order.OrderTime, ["RECEIVETIME9"] = order.OrderTime + "0"
			};
			return DtMessage(DtReplyLayout, "02", v);
		}

		byte[] DtDelete(DomesticOrder order, string transCode, int before)
		{
			var v = new Dictionary<string, string>
			{
				["NetWorkID"] = order.NetworkId, ["OrgNetWorkID"] = order.NetworkId, ["StatusCode"] = "000", ["ProductType"] = order.ProductType,
				["RECORDTYPE"] = "1", ["TRANSCODE"] = transCode, ["BROKERID"] = order.Fcmno, ["ORDERNO"] = order.OrderNo,
				["INVESTORACNO"] = order.Account, ["SUBACT"] = order.SubAct, ["PRODID"] = order.Product, ["BUYSELLCODE"] = order.Side,
				["BEFOREQUANTITY"] = before.ToString("00000"), ["AFTERQUANTITY"] = order.Open.ToString("00000"),
				["RECEIVETIME"] = DateTime.Now.ToString("HHmmssff"), ["RECEIVE_TIME9"] = DateTime.Now.ToString("HHmmssfff")
			};
			return DtMessage(DtDeleteLayout, "05", v);
		}

		/// <summary>An error reply echoing the request's fields (the order's number and network id when known).</summary>
		static byte[] DtError(DomesticOrder order, Dictionary<string, string> request, string text, string code)
		{
			var v = new Dictionary<string, string>(request);
			v["StatusCode"] = "999";
			if (order != null && order.OrderNo != "")
			{
				v["ORDERNO"] = order.OrderNo;
				v["NetWorkID"] = v["OrgNetWorkID"] = order.NetworkId;
			}
			v["SNDQMSGTXT"] = text;
			v["MSGCODE"] = code;
			return DtMessage(DtErrorLayout, "03", v);
		}

		/// <summary>Sends an exchange message to the requesting connection and to every connection subscribed to the account.</summary>
		void DtSend(DomesticTradeSession origin, DomesticOrder order, string seq, byte[] message)
		{
			List<DomesticTradeSession> targets;
			lock (dtradeSessions)
				targets = dtradeSessions.Where(s => s == origin || (order != null && s.Accounts.Contains(order.Account))).ToList();
			foreach (var s in targets)
				s.Send(DtFrame(0x20, s.UserId, s.Company, seq, seq, order != null ? order.Note1 : "", message));
		}

		/// <summary>An account of a user in data/users.json (a CustomerId).</summary>
		bool DomesticAccountKnown(string account)
		{
			return UserAccounts().Any(a => (string)a["CustomerId"] == account);
		}

		/// <summary>A future or option of data/products.json, or a product the quote part has a last price for.</summary>
		bool DomesticProductKnown(string product)
		{
			return productsData["future"].Concat(productsData["option"]).Any(p => (string)p["COMMODITYID"] == product) || LastPrice.ContainsKey(product);
		}

		// ---- web methods ----

		static string DtOpenClose(string flag) { return flag == "0" ? "新倉" : flag == "1" ? "平倉" : "自動"; }
		static string DtCondition(string c) { return c == "I" ? "IOC" : c == "F" ? "FOK" : "ROD"; }
		static string DtKind(DomesticOrder o) { return o.ProductType == "F" ? (o.TradeType == "1" ? "1" : "4") : (o.TradeType == "1" ? "2" : "3"); }
		static string DtTime(string t) { return t.Substring(0, 2) + ":" + t.Substring(2, 2) + ":" + t.Substring(4, 2) + "." + t.Substring(6, 2); }

		DataTable DtOrderTable(IEnumerable<DomesticOrder> orders)
		{
			var t = new DataTable("OrderReply");
			foreach (string c in new[] { "TradeDate", "orderNo", "orderTime", "investorAcno", "SUBACT", "BS", "productId", "OrderStatus", "Statuscode",
				"netWorkId", "productKind", "OpenOffSetFlag", "OrderCondition", "mdate", "seq", "dtrade", "ORDERTYPE", "AE", "Note1", "sourcetype",
				"ORDERKIND", "multiplebs", "multiplecomno", "FCMNO" })
				t.Columns.Add(c, typeof(string));
			t.Columns.Add("orderPrice", typeof(decimal));
			foreach (string c in new[] { "orderQty", "matchQty", "NoMatchQty", "DelQty" })
				t.Columns.Add(c, typeof(int));
			foreach (var o in orders)
				t.Rows.Add(o.TradeDate, o.OrderNo, DtTime(o.OrderTime), o.Account, o.SubAct, o.Side, o.Product, o.Status, o.StatusCode,
					o.NetworkId, DtKind(o), DtOpenClose(o.OpenClose), DtCondition(o.Condition), o.TradeDate + " " + DtTime(o.OrderTime), o.Seq.Trim(),
					o.OpenClose == "2" ? "當沖" : "非當沖", o.OrderType, "", o.Note1, o.Source, "1", o.Side, o.Product, o.Fcmno,
					o.Price, o.Qty, o.MatchQty, Math.Max(o.Open, 0), o.DelQty);
			return t;
		}

		DataSet WorkingOrders(string account)
		{
			var ds = new DataSet();
			lock (DomesticOrders)
				ds.Tables.Add(DtOrderTable(DomesticOrders.Where(o => o.Account == account && o.Open > 0)));
			return ds;
		}

		/// <summary>value (digits: a network id or an HHmmssff time) within the bounds given, which may be shorter or
		/// written with ':' and '.' (e.g. "09:00:00"); an empty bound is open.</summary>
		static bool DtInRange(string value, string from, string to)
		{
			from = new string(from.Where(char.IsDigit).ToArray());
			to = new string(to.Where(char.IsDigit).ToArray());
			return (from == "" || string.CompareOrdinal(value.PadRight(from.Length, '0').Substring(0, from.Length), from) >= 0)
				&& (to == "" || string.CompareOrdinal(value.PadRight(to.Length, '0').Substring(0, to.Length), to) <= 0);
		}

		static IEnumerable<T> DtTake<T>(IEnumerable<T> rows, string count)
		{
			int n;
			return int.TryParse(count, out n) && n > 0 ? rows.Take(n) : rows;
		}

		DataSet OrderHistory(XElement call)
		{
			string account = Arg(call, "investorAcno");
			var ds = new DataSet();
			lock (DomesticOrders)
				ds.Tables.Add(DtOrderTable(DtTake(DomesticOrders.Where(o => (account == "" || o.Account == account)
					&& DtInRange(o.NetworkId, Arg(call, "networkid_st"), Arg(call, "networkid_ed"))
					&& DtInRange(o.OrderTime, Arg(call, "beginOrderTime"), Arg(call, "endOrderTime"))), Arg(call, "count"))));
			return ds;
		}

		DataSet MatchHistory(XElement call)
		{
			string account = Arg(call, "investorAcno");
			var t = new DataTable("MatchReply");
			foreach (string c in new[] { "investorAcno", "orderNo", "matchTime", "BS", "productId", "netWorkId", "productKind", "matchseq", "Note1",
				"tradedate", "ORDERKIND", "footMatchPrice", "multiplebs", "multiplecomno" })
				t.Columns.Add(c, typeof(string));
			t.Columns.Add("MatchPrice", typeof(decimal));
			t.Columns.Add("MatchQty", typeof(int));
			lock (DomesticOrders)
				foreach (var f in DtTake(DomesticFills.Where(f => (account == "" || f.Account == account)
					&& DtInRange(f.NetworkId, Arg(call, "networkid_st"), Arg(call, "networkid_ed"))
					&& DtInRange(f.Time, Arg(call, "beginMatchTime"), Arg(call, "endMatchTime"))), Arg(call, "count")))
				{
					var order = DomesticOrders.First(o => o.OrderNo == f.OrderNo);
					t.Rows.Add(f.Account, f.OrderNo, DtTime(f.Time), f.Side, f.Product, f.NetworkId, DtKind(order), f.MatchSeq, f.Note1,
						f.TradeDate, "1", "", f.Side, f.Product, f.Price, f.Qty);
				}
			var ds = new DataSet();
			ds.Tables.Add(t);
			return ds;
		}
	}
}
