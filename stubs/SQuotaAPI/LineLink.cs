// Stand-in for the quote vendor's client library (SQuotaAPI.dll): the TCP connection under both of its clients,
// SQuotaAPI.SQuotaAPI (domestic futures quotes) and SQuotaAPI.TWSE.SQuota (stock quotes).
//
// LINE PROTOCOL (ours; the stand-in quote servers speak it)
//   TCP, UTF-8 text, one message per line ending in "\n" ("\r\n" is accepted), fields separated by '|'.
//   The client connects to the address it is given and, while not closed, reconnects 3 s after every drop or
//   failed attempt (each drop and each failed attempt raises Disconnected; each connection raises Connected).
//   On every connection it first sends its ID line (futures client), then one subscription line for every
//   subscription still held, then the queries made while it was not connected, in that order.
//
//   Client -> server, futures client (SQuotaAPI.SQuotaAPI); <format> is 20, 22, 80, 82, 21 or 60 (see below),
//   <kind> the product kind number (1 future, 2 option, 3 option combination, 4 futures spread; any number the
//   caller passes for an index):
//     ID|<id>                          id = company + user id
//     REG|<format>|<kind>|<item>       subscribe item (symbol, or index name for 60)
//     UNREG|<format>|<kind>|<item>     unsubscribe
//     QRY|<seq>|<format>|<kind>|<item> latest record of item (formats 20 and 80); seq is the caller's text
//   Client -> server, stock client (SQuotaAPI.TWSE.SQuota); <fmt> is 014A 014B 014C 014D 014K 024A 024B 024C
//   024D 024K; the batch index formats (014B, 024B) use the item INDEX, 014K/024K the index code:
//     SUB|<fmt>|<item>
//     UNSUB|<fmt>|<item>
//     SQRY|<seq>|<fmt>|<item>          seq is an unsigned 32-bit number
//   Both ways:
//     HB                               the server sends it at least every HandShakeTime seconds (default 10;
//                                      DQuote sets 10); the client answers HB and raises Alive. A client that hears
//                                      nothing for 3 x HandShakeTime seconds drops the connection and reconnects.
//   Server -> client:
//     E|<text>                         an error the server reports; raised as Error, the connection stays.
//     Futures pushes and query replies:
//       Q|<format>|<fields>            raised as FQuotaData(format, Data)
//       R|<seq>|<format>|<fields>      raised as FQueryData(seq, format, Data)
//       R|<seq>|<format>               nothing known (a trailing '|' is allowed): FQueryData(seq, format, "")
//       <fields> and the Data they become (Data fields are joined with '@'):
//       20 trade, 22 trade before the open:
//         <symbol>|<infoTime>|<matchTime>|<price>|<qty>|<totalQty>|<buyCnt>|<sellCnt>|<serial>[|<p1>|<q1>...]
//         -> symbol@infoTime@price@qty@totalQty@buyCnt@sellCnt@matchTime@serial@N@p1@q1@...
//         times HHmmssfff, N = number of price/quantity pairs that follow (0 when none)
//       80 bid/offer, 82 bid/offer before the open:
//         <symbol>|<bp1>|<bq1>|...|<bp5>|<bq5>|<sp1>|<sq1>|...|<sp5>|<sq5>
//         -> the same 21 fields; levels not sent are filled with 0
//       21 day high/low:  <symbol>|<time>|<high>|<low>      -> symbol@time@high@low
//       60 index:         <index>|<time HHmmsscc>|<value>    -> index@time@value
//     Stock pushes and query replies (no reply for an unknown item):
//       Q|<fmt>|<item>|<fields>        raised as QuotaData(sender, format, item, data)
//       R|<seq>|<fmt>|<item>|<fields>  raised as QueryData(sender, seq, format, item, data)
//       <fields> by format (flags Y/N or 1/0, numbers with '.' as decimal point, lists comma-separated):
//       014A Data01, 024A OTC_Data01: <name>|<industry>|<securityType>|<errorCode 0-255>|<reference>|<raise>|
//             <fall>|<no10>|<abnormal>|<special>|<buyFirstDayTrade>|<sellFirstDayTrade>|<shortExempt>|
//             <lendExempt>|<matchCycleSeconds>
//       014B Data03, 024B OTC_Data03: <time>|<value,value,...>
//       014D Data06, 024D OTC_Data06: <time>|<trialMatch Y/N>|<totalVolume>|<price>|<volume>|<buyPrices>|
//             <buyVolumes>|<sellPrices>|<sellVolumes>
//       014K Data10, 024K OTC_Data12: <indexName>|<time>|<value>     (item = index code)
//       014C Data12, 024C OTC_Data11: <time>|<open>|<high>|<low>|<price>|<totalVolume>
//   A line that does not fit is dropped and reported through Error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SQuotaAPI
{
    /// <summary>
    /// One reconnecting TCP line connection with the subscriptions it resends and the queries it holds back
    /// until connected.
    /// </summary>
    internal sealed class LineLink
    {
        private const int RetryMilliseconds = 3000;

        private readonly object sync = new object();
        private readonly List<string> subscriptions = new List<string>();
        private readonly List<string> pending = new List<string>();
        private readonly ManualResetEvent closing = new ManualResetEvent(false);
        private string host;
        private int port;
        private TcpClient client;
        private NetworkStream stream;
        private bool closed;

        internal int HandShakeTime = 10;
        internal string Hello;

        internal Action Connected;
        internal Action<string> Disconnected;
        internal Action<string> Received;
        internal Action<string, string, Exception> Error;
        internal Action<byte[]> Sent;
        internal Action Alive;

        internal void Start(string host, int port)
        {
            this.host = host;
            this.port = port;
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = "SQuotaAPI " + host + ":" + port;
            thread.Start();
        }

        /// <summary>Holds the subscription line and sends it now if connected.</summary>
        internal void Subscribe(string line)
        {
            lock (sync)
            {
                if (!subscriptions.Contains(line)) subscriptions.Add(line);
                if (stream != null) Write(line);
            }
        }

        /// <summary>Forgets the subscription line and sends the unsubscription now if connected.</summary>
        internal void Unsubscribe(string subscription, string line)
        {
            lock (sync)
            {
                subscriptions.Remove(subscription);
                if (stream != null) Write(line);
            }
        }

        /// <summary>Sends the line now, or with the next connection.</summary>
        internal void Send(string line)
        {
            lock (sync)
            {
                if (stream != null) Write(line);
                else pending.Add(line);
            }
        }

        internal void Close()
        {
            lock (sync)
            {
                closed = true;
                closing.Set();
                if (client != null) client.Close();
                stream = null;
                client = null;
                subscriptions.Clear();
                pending.Clear();
            }
        }

        // Called under sync. A failed write closes the socket, so the reader sees the drop and reconnects.
        private void Write(string line)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(line + "\n");
            try
            {
                stream.Write(buffer, 0, buffer.Length);
            }
            catch (Exception ex)
            {
                client.Close();
                stream = null;
                Raise(Error, "send", line + ": " + ex.Message, ex);
                return;
            }
            if (Sent != null) Sent(Encoding.UTF8.GetBytes(line));
        }

        private void Run()
        {
            while (!closed)
            {
                TcpClient c = new TcpClient();
                try
                {
                    c.Connect(host, port);
                }
                catch (Exception ex)
                {
                    c.Close();
                    if (closed) return;
                    Raise(Error, "connect", host + ":" + port + " " + ex.Message, ex);
                    if (Disconnected != null) Disconnected("connect failed");
                    closing.WaitOne(RetryMilliseconds);
                    continue;
                }

                lock (sync)
                {
                    if (closed)
                    {
                        c.Close();
                        return;
                    }
                    if (HandShakeTime > 0) c.ReceiveTimeout = HandShakeTime * 3 * 1000;
                    client = c;
                    stream = c.GetStream();
                    if (Hello != null) Write(Hello);
                    foreach (string line in subscriptions)
                        if (stream != null) Write(line);
                    while (pending.Count > 0 && stream != null)
                    {
                        string line = pending[0];
                        pending.RemoveAt(0);
                        Write(line);
                    }
                }
                if (Connected != null) Connected();

                string reason = Read(c);

                lock (sync)
                {
                    if (client == c)
                    {
                        stream = null;
                        client = null;
                    }
                }
                c.Close();
                if (closed) return;
                if (Disconnected != null) Disconnected(reason);
                closing.WaitOne(RetryMilliseconds);
            }
        }

        private string Read(TcpClient c)
        {
            try
            {
                StreamReader reader = new StreamReader(c.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (closed) return "closed";
                    if (line == "HB")
                    {
                        lock (sync)
                        {
                            if (stream != null) Write("HB");
                        }
                        if (Alive != null) Alive();
                    }
                    else if (line.StartsWith("E|"))
                    {
                        Raise(Error, "server", line.Substring(2), null);
                    }
                    else if (line.Length > 0)
                    {
                        try
                        {
                            if (Received != null) Received(line);
                        }
                        catch (Exception ex)
                        {
                            Raise(Error, "data", line + ": " + ex.Message, ex);
                        }
                    }
                }
                return "closed by server";
            }
            catch (IOException ex)
            {
                SocketException se = ex.InnerException as SocketException;
                if (se != null && se.SocketErrorCode == SocketError.TimedOut) return "no heartbeat";
                return ex.Message;
            }
            catch (ObjectDisposedException)
            {
                return "closed";
            }
        }

        private static void Raise(Action<string, string, Exception> handler, string kind, string message, Exception ex)
        {
            if (handler != null) handler(kind, message, ex);
        }
    }
}
