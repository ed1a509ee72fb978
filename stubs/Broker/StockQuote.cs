// Part of the stand-in broker: the stock quote servers (one per port of settings "squote"), speaking the stock side
// of the SQuotaAPI stand-in's line protocol (stubs/SQuotaAPI/LineLink.cs): subscriptions and queries per format and
// code. Records fed through control "stock" go to the clients subscribed to that format and code and are kept,
// the last one per format and code, for queries.
//
// CONTROL (POST /control/stock, JSON object; "market" is "TSE" (formats 014x, default) or "OTC" (024x)):
//   {"type":"base", "code":"2330", "name":"台積電", "industry":"24", "securityType":"ST", "errorCode":0,
//    "reference":600, "raise":660, "fall":540, "flags":["no10","abnormal","special","buyFirst","sellFirst",
//    "shortExempt","lendExempt"], "matchCycle":5}                 -> 014A / 024A (flags listed are set)
//   {"type":"tick", "code":"2330", "time":"09000000", "trial":false, "price":601, "volume":5,
//    "bids":[[600,10],[599,20]], "asks":[[601,3]]}                 -> 014D / 024D; the server keeps the day's total
//    volume, and for a real (not trial) tick the open/high/low, and sends 014C / 024C with them as well
//   {"type":"index", "time":"09000000", "values":[17000.5,250.1]} -> 014B / 024B (code INDEX)
//   {"type":"twindex", "code":"t00", "name":"加權指數", "time":"09000000", "value":17000.5} -> 014K / 024K
//   "time" defaults to the current HHmmssff. Answer: {"sent": number of records delivered to clients}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;

namespace Broker
{
	public partial class BrokerHost
	{
		readonly QuoteBoard squote = new QuoteBoard();
		/// <summary>Per "market|code": total volume, open, high, low.</summary>
		readonly Dictionary<string, decimal[]> squoteDay = new Dictionary<string, decimal[]>();

		partial void StartStockQuote()
		{
			foreach (var port in (JArray)Settings["squote"])
				Listen((int)port, ServeStockQuote);
			Control("stock", FeedStock);
			OnStop(() => squote.Drop());
		}

		void ServeStockQuote(TcpClient client)
		{
			squote.Serve(client, (session, f) =>
			{
				if ((f[0] == "SUB" || f[0] == "UNSUB") && f.Length == 3)
					squote.Subscribe(session, f[1] + "|" + f[2], f[0] == "SUB");
				else if (f[0] == "SQRY" && f.Length == 4)
				{
					string fields = squote.Last(f[2] + "|" + f[3]);
					session.Send("R|" + f[1] + "|" + f[2] + "|" + f[3] + (fields == null ? "" : "|" + fields));
				}
				else
					session.Send("E|unknown message " + string.Join("|", f));
			});
		}

		int PublishStock(string format, string code, string fields)
		{
			return squote.Publish(format + "|" + code, fields, "Q|" + format + "|" + code + "|" + fields);
		}

		static string Levels(JToken levels, int part)
		{
			return levels == null ? "" : string.Join(",", ((JArray)levels).Select(l => Num(l[part])));
		}

		JToken FeedStock(JObject r)
		{
			string market = (string)r["market"] == "OTC" ? "024" : "014";
			string code = (string)r["code"];
			string time = (string)r["time"] ?? DateTime.Now.ToString("HHmmssff");
			int sent = 0;
			switch ((string)r["type"])
			{
				case "base":
					var flags = (r["flags"] as JArray ?? new JArray()).Select(x => (string)x).ToList();
					var fields = new List<string> { (string)r["name"], (string)r["industry"], (string)r["securityType"], ((int?)r["errorCode"] ?? 0).ToString(CultureInfo.InvariantCulture), Num(r["reference"]), Num(r["raise"]), Num(r["fall"]) };
					foreach (string flag in new[] { "no10", "abnormal", "special", "buyFirst", "sellFirst", "shortExempt", "lendExempt" })
						fields.Add(flags.Contains(flag) ? "Y" : "N");
					fields.Add(Num(r["matchCycle"] ?? 0));
					sent += PublishStock(market + "A", code, string.Join("|", fields));
					break;
				case "tick":
					bool trial = (bool?)r["trial"] ?? false;
					decimal price = (decimal)r["price"], volume = (decimal?)r["volume"] ?? 0;
					decimal[] day;
					lock (squote)
					{
						if (!squoteDay.TryGetValue(market + "|" + code, out day)) squoteDay[market + "|" + code] = day = new decimal[4];
						if (!trial)
						{
							if (day[0] == 0) day[1] = day[2] = day[3] = price;
							day[2] = Math.Max(day[2], price);
							day[3] = Math.Min(day[3], price);
							day[0] += volume;
						}
						day = (decimal[])day.Clone();
					}
					sent += PublishStock(market + "D", code, string.Join("|", time, trial ? "Y" : "N", Num(day[0]), Num(price), Num(volume),
						Levels(r["bids"], 0), Levels(r["bids"], 1), Levels(r["asks"], 0), Levels(r["asks"], 1)));
					if (!trial)
						sent += PublishStock(market + "C", code, string.Join("|", time, Num(day[1]), Num(day[2]), Num(day[3]), Num(price), Num(day[0])));
					break;
				case "index":
					sent += PublishStock(market + "B", "INDEX", time + "|" + string.Join(",", ((JArray)r["values"]).Select(Num)));
					break;
				case "twindex":
					sent += PublishStock(market + "K", code, string.Join("|", (string)r["name"], time, Num(r["value"])));
					break;
				default:
					throw new ArgumentException("type must be base, tick, index or twindex");
			}
			return new JObject { ["sent"] = sent };
		}
	}
}
