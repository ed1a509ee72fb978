// Part of the stand-in broker: the domestic futures quote servers (one per port of settings "dquote"), speaking the
// line protocol of the SQuotaAPI stand-in (stubs/SQuotaAPI/LineLink.cs). Clients register products, indices and
// day high/low; ticks fed through control "tick" go to every client that registered that product and record
// format, and the last record of each format and product answers snapshot queries.
//
// CONTROL (POST /control/tick, JSON object; every member but "product" / "index" optional):
//   {"product":"TXFE6", "time":"091355000", "price":17500, "qty":2, "side":"B",
//    "bids":[[17499,3],[17498,5]], "asks":[[17501,2]], "before":false}
//     price + qty: a trade (format 20; 22 when "before" is true, a trial match before the open), the one fill's
//       price/quantity pair following. The server keeps the product's total quantity, the buy/sell counts ("side"
//       B or S counts one) and a record serial. A real trade (not "before") sets the broker's last price (fills of
//       the trade server) and the day high/low; when either changes, format 21 goes to the high/low registrations.
//     bids / asks: up to five [price, quantity] levels (format 80; 82 when "before"), missing levels are 0.
//     time: HHmmssfff, default the current time.
//   {"index":"TXF", "value":17500.5, "time":"09130512"}: an index value (format 60, time HHmmsscc).
//   Answer: {"sent": number of records delivered to clients}.
// POST /control/dquote-drop: closes every quote client. Answer: {"dropped": number of clients closed}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Broker
{
	/// <summary>One client of a quote server: its subscriptions, and writes serialized with a heartbeat.</summary>
	class QuoteSession
	{
		public readonly TcpClient Client;
		public readonly HashSet<string> Subscriptions = new HashSet<string>();
		readonly StreamWriter writer;

		public QuoteSession(TcpClient client)
		{
			Client = client;
			writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
			writer.NewLine = "\n";
		}

		public bool Send(string line)
		{
			lock (writer)
			{
				try
				{
					writer.WriteLine(line);
					writer.Flush();
					return true;
				}
				catch (Exception)
				{
					Client.Close();
					return false;
				}
			}
		}

		/// <summary>Reads the client's lines until it closes, heartbeating every few seconds meanwhile.</summary>
		public void Run(Action<string> onLine)
		{
			var done = new ManualResetEvent(false);
			new Thread(() => { while (!done.WaitOne(5000) && Send("HB")) { } }) { IsBackground = true, Name = "broker-quote-hb" }.Start();
			try
			{
				var reader = new StreamReader(Client.GetStream(), new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line == "HB" || line == "") continue;
					onLine(line);
				}
			}
			catch (Exception) { }
			finally { done.Set(); }
		}
	}

	/// <summary>The clients of one kind of quote server (domestic futures or stock), their subscriptions by
	/// "format|item", and the last record's fields per "format|item" for queries. Lock it to change its state.</summary>
	class QuoteBoard
	{
		readonly List<QuoteSession> clients = new List<QuoteSession>();
		readonly Dictionary<string, string> last = new Dictionary<string, string>();

		/// <summary>Serves the client until it closes; each of its lines, split at '|', goes to onLine.</summary>
		public void Serve(TcpClient client, Action<QuoteSession, string[]> onLine)
		{
			var session = new QuoteSession(client);
			lock (this) clients.Add(session);
			try { session.Run(line => onLine(session, line.Split('|'))); }
			finally { lock (this) clients.Remove(session); }
		}

		public void Subscribe(QuoteSession session, string key, bool on)
		{
			lock (this)
			{
				if (on) session.Subscriptions.Add(key);
				else session.Subscriptions.Remove(key);
			}
		}

		/// <summary>The last record's fields of the key, or null.</summary>
		public string Last(string key)
		{
			string fields;
			lock (this) last.TryGetValue(key, out fields);
			return fields;
		}

		/// <summary>Keeps the record's fields and sends line to the clients subscribed to key; answers how many got it.</summary>
		public int Publish(string key, string fields, string line)
		{
			List<QuoteSession> to;
			lock (this)
			{
				last[key] = fields;
				to = clients.Where(s => s.Subscriptions.Contains(key)).ToList();
			}
			return to.Count(s => s.Send(line));
		}

		/// <summary>Closes every client; answers how many.</summary>
		public int Drop()
		{
			List<QuoteSession> all;
			lock (this) all = clients.ToList();
			foreach (var s in all) s.Client.Close();
			return all.Count;
		}
	}

	public partial class BrokerHost
	{
		readonly QuoteBoard dquote = new QuoteBoard();
		/// <summary>Per product: total quantity, buy count, sell count, serial, day high, day low.</summary>
		readonly Dictionary<string, decimal[]> dquoteDay = new Dictionary<string, decimal[]>();

		partial void StartDomesticQuote()
		{
			foreach (var port in (JArray)Settings["dquote"])
				Listen((int)port, ServeDomesticQuote);
			Control("tick", FeedTick);
			Control("dquote-drop", body => new JObject { ["dropped"] = dquote.Drop() });
			OnStop(() => dquote.Drop());
		}

		void ServeDomesticQuote(TcpClient client)
		{
			dquote.Serve(client, (session, f) =>
			{
				if ((f[0] == "REG" || f[0] == "UNREG") && f.Length == 4)
					dquote.Subscribe(session, f[1] + "|" + f[3], f[0] == "REG");
				else if (f[0] == "QRY" && f.Length == 5)
				{
					string fields = dquote.Last(f[2] + "|" + f[4]);
					session.Send("R|" + f[1] + "|" + f[2] + (fields == null ? "" : "|" + fields));
				}
				else if (f[0] != "ID")
					session.Send("E|unknown message " + string.Join("|", f));
			});
		}

		/// <summary>Keeps the record and sends it to the clients registered for its format and item.</summary>
		int PublishDomestic(string format, string item, string fields)
		{
			return dquote.Publish(format + "|" + item, fields, "Q|" + format + "|" + fields);
		}

		static string Num(JToken t)
		{
			return Num((decimal)t);
		}

		JToken FeedTick(JObject tick)
		{
			int sent = 0;
			if (tick["index"] != null)
			{
				string itime = (string)tick["time"] ?? DateTime.Now.ToString("HHmmssff");
				sent += PublishDomestic("60", (string)tick["index"], (string)tick["index"] + "|" + itime + "|" + Num(tick["value"]));
				return new JObject { ["sent"] = sent };
			}

			string product = (string)tick["product"];
			string time = (string)tick["time"] ?? DateTime.Now.ToString("HHmmssfff");
			bool before = (bool?)tick["before"] ?? false;
			if (tick["price"] != null)
			{
				decimal price = (decimal)tick["price"], qty = (decimal?)tick["qty"] ?? 1;
				decimal[] day;
				bool hiLowChanged = false;
				lock (dquote)
				{
					if (!dquoteDay.TryGetValue(product, out day)) dquoteDay[product] = day = new decimal[6];
					if (!before)
					{
						if (day[0] == 0) day[4] = day[5] = price;
						hiLowChanged = day[0] == 0 || price > day[4] || price < day[5];
						day[4] = Math.Max(day[4], price);
						day[5] = Math.Min(day[5], price);
						day[0] += qty;
						if ((string)tick["side"] == "B") day[1]++;
						if ((string)tick["side"] == "S") day[2]++;
					}
					day[3]++;
					day = (decimal[])day.Clone();
				}
				string fields = string.Join("|", product, time, time, Num(price), Num(qty), Num(day[0]), Num(day[1]), Num(day[2]), Num(day[3]), Num(price), Num(qty));
				sent += PublishDomestic(before ? "22" : "20", product, fields);
				if (!before)
				{
					SetLastPrice(product, price);
					if (hiLowChanged) sent += PublishDomestic("21", product, product + "|" + time + "|" + Num(day[4]) + "|" + Num(day[5]));
				}
			}
			if (tick["bids"] != null || tick["asks"] != null)
			{
				var book = new List<string> { product };
				foreach (var side in new[] { tick["bids"] as JArray ?? new JArray(), tick["asks"] as JArray ?? new JArray() })
					for (int i = 0; i < 5; i++)
					{
						book.Add(i < side.Count ? Num(side[i][0]) : "0");
						book.Add(i < side.Count ? Num(side[i][1]) : "0");
					}
				sent += PublishDomestic(before ? "82" : "80", product, string.Join("|", book));
			}
			return new JObject { ["sent"] = sent };
		}
	}
}
