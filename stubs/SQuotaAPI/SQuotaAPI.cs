// Stand-in for the quote vendor's client library (SQuotaAPI.dll), namespace SQuotaAPI: the domestic futures
// quote client that DQuote.cs drives. Only the members DQuote.cs uses. The line protocol it speaks is written at
// the top of LineLink.cs.
using System;
using System.Collections.Generic;

namespace SQuotaAPI
{
    public class MarketParser
    {
        /// <summary>The number Function.getProductKind gives a symbol.</summary>
        public enum ProductKind
        {
            Future = 1,
            Option = 2,
            OptionCombination = 3,
            FutureSpread = 4,
        }

        /// <summary>What is registered; the value is the record format the server sends for it.</summary>
        public enum RegitemKind
        {
            TICK_TRADE_AFTER = 20,
            TICK_HILOW = 21,
            TICK_TRADE_BEFORE = 22,
            INDEX = 60,
            TICK_BID_OFFER_AFTER = 80,
            TICK_BID_OFFER_BEFORE = 82,
        }

        /// <summary>
        /// Lays out the server's fields of a record (from index start on) as the '@'-joined Data of the format;
        /// null when they do not fit the format.
        /// </summary>
        internal static string Layout(string format, string[] f, int start)
        {
            int n = f.Length - start;
            switch (format)
            {
                case "20":
                case "22":
                    if (n < 9 || (n - 9) % 2 != 0) return null;
                    List<string> trade = new List<string>();
                    // symbol, infoTime, price, qty, totalQty, buyCnt, sellCnt, matchTime, serial, N, pairs
                    trade.Add(f[start]);
                    trade.Add(f[start + 1]);
                    for (int i = 3; i <= 7; i++) trade.Add(f[start + i]);
                    trade.Add(f[start + 2]);
                    trade.Add(f[start + 8]);
                    trade.Add(((n - 9) / 2).ToString());
                    for (int i = start + 9; i < f.Length; i++) trade.Add(f[i]);
                    return string.Join("@", trade.ToArray());
                case "80":
                case "82":
                    if (n < 1 || n > 21) return null;
                    string[] book = new string[21];
                    for (int i = 0; i < 21; i++) book[i] = i < n ? f[start + i] : "0";
                    return string.Join("@", book);
                case "21":
                    if (n != 4) return null;
                    return string.Join("@", f, start, n);
                case "60":
                    if (n != 3) return null;
                    return string.Join("@", f, start, n);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Domestic futures quote client: registrations, snapshot queries and the records the server pushes.
    /// Callbacks are raised on the connection's own thread.
    /// </summary>
    public class SQuotaAPI
    {
        public delegate void ConnectedHandler(string kind);
        public delegate void DisconnectedHandler(string kind);
        public delegate void errorEventHandler(string kind, string msg);
        public delegate void SentEventHandler(SQuotaAPI a, byte[] buffer);
        public delegate void AliveHandler();
        public delegate void FQuotaDataHandler(string Format, string Data);
        public delegate void QueryDataHandler(string Seq, string Format, string Data);

        public event ConnectedHandler Connected;
        public event DisconnectedHandler Disconnected;
        public event errorEventHandler Error;
        public event SentEventHandler Sent;
        public event AliveHandler Alive;
        public event FQuotaDataHandler FQuotaData;
        public event QueryDataHandler FQueryData;

        private readonly LineLink link = new LineLink();

        /// <summary>Seconds between the server's heartbeats; three missed ones drop the connection.</summary>
        public int HandShakeTime { get; set; } = 10;

        /// <summary>Sent as the first line of every connection.</summary>
        public string ID { get; set; } = "";

        public SQuotaAPI()
        {
            link.Connected = () => { if (Connected != null) Connected("connected"); };
            link.Disconnected = reason => { if (Disconnected != null) Disconnected(reason); };
            link.Error = (kind, msg, ex) => { if (Error != null) Error(kind, msg); };
            link.Sent = buffer => { if (Sent != null) Sent(this, buffer); };
            link.Alive = () => { if (Alive != null) Alive(); };
            link.Received = OnLine;
        }

        public void FConnect(string ip, int port)
        {
            link.HandShakeTime = HandShakeTime;
            link.Hello = "ID|" + ID;
            link.Start(ip, port);
        }

        public void close()
        {
            link.Close();
        }

        public void RegItem(MarketParser.RegitemKind regKind, MarketParser.ProductKind kind, string item)
        {
            link.Subscribe(Line("REG", regKind, kind, item));
        }

        public void unRegItem(MarketParser.RegitemKind regKind, MarketParser.ProductKind kind, string item)
        {
            link.Unsubscribe(Line("REG", regKind, kind, item), Line("UNREG", regKind, kind, item));
        }

        public void QueryItem(string seq, MarketParser.RegitemKind regKind, MarketParser.ProductKind kind, string item)
        {
            link.Send(Line("QRY|" + seq, regKind, kind, item));
        }

        private static string Line(string verb, MarketParser.RegitemKind regKind, MarketParser.ProductKind kind, string item)
        {
            return verb + "|" + ((int)regKind).ToString() + "|" + ((int)kind).ToString() + "|" + item;
        }

        private void OnLine(string line)
        {
            string[] f = line.Split('|');
            if (f[0] == "Q" && f.Length > 2)
            {
                string data = MarketParser.Layout(f[1], f, 2);
                if (data == null) throw new FormatException("record does not fit format " + f[1]);
                if (FQuotaData != null) FQuotaData(f[1], data);
            }
            else if (f[0] == "R" && f.Length > 2)
            {
                string data = f.Length == 3 || (f.Length == 4 && f[3] == "") ? "" : MarketParser.Layout(f[2], f, 3);
                if (data == null) throw new FormatException("record does not fit format " + f[2]);
                if (FQueryData != null) FQueryData(f[1], f[2], data);
            }
            else
            {
                throw new FormatException("unknown message");
            }
        }
    }
}
