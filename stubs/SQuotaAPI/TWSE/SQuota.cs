// Stand-in for the quote vendor's client library (SQuotaAPI.dll), namespace SQuotaAPI.TWSE: the stock quote
// client that SQuote.cs drives and the records it hands over. Only the members SQuote.cs uses. The line protocol
// it speaks (SUB / UNSUB / SQRY, Q and R records by format) is written at the top of LineLink.cs.
using System;
using System.Globalization;
using System.Linq;

namespace SQuotaAPI.TWSE
{
    public enum FormatType
    {
        FMT014A,
        FMT014B,
        FMT014C,
        FMT014D,
        FMT014K,
        FMT024A,
        FMT024B,
        FMT024C,
        FMT024D,
        FMT024K,
    }

    /// <summary>A record of one of the formats.</summary>
    public interface IData
    {
    }

    /// <summary>Fields of the first-session base data (014A, 024A).</summary>
    public abstract class BaseRecord : IData
    {
        public string StockCode;
        public string StockName;
        public string 產業別代碼;
        public string 證券別代碼;
        public byte 股票異常代碼;
        public double 今日參考價;
        public double 漲停價;
        public double 跌停價;
        public bool 非10元面額註記;
        public bool 異常推介個股註記;
        public bool 特殊異常證券註記;
        public bool 可先買後賣當沖註記;
        public bool 可先賣後買當沖註記;
        public bool 豁免平盤下融券賣出註記;
        public bool 豁免平盤下借券賣出註記;
        public double 撮合循環秒數;

        internal void Fill(string code, string[] f)
        {
            Record.Need(f, 15);
            StockCode = code;
            StockName = f[0];
            產業別代碼 = f[1];
            證券別代碼 = f[2];
            股票異常代碼 = byte.Parse(f[3], CultureInfo.InvariantCulture);
            今日參考價 = Record.Number(f[4]);
            漲停價 = Record.Number(f[5]);
            跌停價 = Record.Number(f[6]);
            非10元面額註記 = Record.Flag(f[7]);
            異常推介個股註記 = Record.Flag(f[8]);
            特殊異常證券註記 = Record.Flag(f[9]);
            可先買後賣當沖註記 = Record.Flag(f[10]);
            可先賣後買當沖註記 = Record.Flag(f[11]);
            豁免平盤下融券賣出註記 = Record.Flag(f[12]);
            豁免平盤下借券賣出註記 = Record.Flag(f[13]);
            撮合循環秒數 = Record.Number(f[14]);
        }
    }

    /// <summary>Fields of the batch index record (014B, 024B).</summary>
    public abstract class IndexBatchRecord : IData
    {
        public string Time;
        public double[] IndexValue;

        internal void Fill(string code, string[] f)
        {
            Record.Need(f, 2);
            Time = f[0];
            IndexValue = Record.Numbers(f[1]);
        }
    }

    /// <summary>Fields of the trade and best-five record (014D, 024D).</summary>
    public abstract class TickRecord : IData
    {
        public string StockCode;
        public string Time;
        public bool 試撮狀態;
        public double TotalVolume;
        public double Price;
        public double Volume;
        public double[] BestBuyPrice;
        public int[] BestBuyVolume;
        public double[] BestSellPrice;
        public int[] BestSellVolume;

        internal void Fill(string code, string[] f)
        {
            Record.Need(f, 9);
            StockCode = code;
            Time = f[0];
            試撮狀態 = Record.Flag(f[1]);
            TotalVolume = Record.Number(f[2]);
            Price = Record.Number(f[3]);
            Volume = Record.Number(f[4]);
            BestBuyPrice = Record.Numbers(f[5]);
            BestBuyVolume = Record.Counts(f[6]);
            BestSellPrice = Record.Numbers(f[7]);
            BestSellVolume = Record.Counts(f[8]);
        }
    }

    /// <summary>Fields of the index information record (014K, 024K).</summary>
    public abstract class IndexRecord : IData
    {
        public string IndexCode;
        public string IndexName;
        public string Time;
        public double IndexValue;

        internal void Fill(string code, string[] f)
        {
            Record.Need(f, 3);
            IndexCode = code;
            IndexName = f[0];
            Time = f[1];
            IndexValue = Record.Number(f[2]);
        }
    }

    /// <summary>Fields of the open/high/low/close record (014C, 024C).</summary>
    public abstract class OpenCloseRecord : IData
    {
        public string StockCode;
        public string Time;
        public double OpenPrice;
        public double HighPrice;
        public double LowPrice;
        public double Price;
        public double TotalVolume;

        internal void Fill(string code, string[] f)
        {
            Record.Need(f, 6);
            StockCode = code;
            Time = f[0];
            OpenPrice = Record.Number(f[1]);
            HighPrice = Record.Number(f[2]);
            LowPrice = Record.Number(f[3]);
            Price = Record.Number(f[4]);
            TotalVolume = Record.Number(f[5]);
        }
    }

    public class Data01 : BaseRecord { }
    public class OTC_Data01 : BaseRecord { }
    public class Data03 : IndexBatchRecord { }
    public class OTC_Data03 : IndexBatchRecord { }
    public class Data06 : TickRecord { }
    public class OTC_Data06 : TickRecord { }
    public class Data10 : IndexRecord { }
    public class OTC_Data12 : IndexRecord { }
    public class Data12 : OpenCloseRecord { }
    public class OTC_Data11 : OpenCloseRecord { }

    internal static class Record
    {
        internal static void Need(string[] f, int count)
        {
            if (f.Length != count) throw new FormatException(count + " fields expected, " + f.Length + " found");
        }

        internal static double Number(string s)
        {
            return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        internal static double[] Numbers(string s)
        {
            return s == "" ? new double[0] : s.Split(',').Select(Number).ToArray();
        }

        internal static int[] Counts(string s)
        {
            return s == "" ? new int[0] : s.Split(',').Select(x => int.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        }

        internal static bool Flag(string s)
        {
            return s == "Y" || s == "1";
        }

        /// <summary>The record of the format built from the fields that follow the item.</summary>
        internal static IData Parse(FormatType format, string code, string[] f)
        {
            switch (format)
            {
                case FormatType.FMT014A: { Data01 d = new Data01(); d.Fill(code, f); return d; }
                case FormatType.FMT024A: { OTC_Data01 d = new OTC_Data01(); d.Fill(code, f); return d; }
                case FormatType.FMT014B: { Data03 d = new Data03(); d.Fill(code, f); return d; }
                case FormatType.FMT024B: { OTC_Data03 d = new OTC_Data03(); d.Fill(code, f); return d; }
                case FormatType.FMT014D: { Data06 d = new Data06(); d.Fill(code, f); return d; }
                case FormatType.FMT024D: { OTC_Data06 d = new OTC_Data06(); d.Fill(code, f); return d; }
                case FormatType.FMT014K: { Data10 d = new Data10(); d.Fill(code, f); return d; }
                case FormatType.FMT024K: { OTC_Data12 d = new OTC_Data12(); d.Fill(code, f); return d; }
                case FormatType.FMT014C: { Data12 d = new Data12(); d.Fill(code, f); return d; }
                default: { OTC_Data11 d = new OTC_Data11(); d.Fill(code, f); return d; }
            }
        }

        /// <summary>The wire name of a format: FMT014A is 014A.</summary>
        internal static string Code(FormatType format)
        {
            return format.ToString().Substring(3);
        }

        internal static FormatType Format(string code)
        {
            FormatType format;
            if (code.Length != 4 || !Enum.TryParse("FMT" + code, out format)) throw new FormatException("unknown format " + code);
            return format;
        }
    }

    /// <summary>
    /// Stock quote client: subscriptions, queries and the records the server pushes, raised on the connection's
    /// own thread.
    /// </summary>
    public class SQuota : IDisposable
    {
        public delegate void ConnectedHandler(SQuota sender);
        public delegate void DisconnectedHandler(SQuota sender);
        public delegate void ErrorHandler(SQuota sender, Exception exception, string message);
        public delegate void QueryDataHandler(SQuota sender, uint seq, FormatType formatType, string stockCode, IData iData);
        public delegate void QuotaDataHandler(SQuota sender, FormatType formatType, string stockCode, IData iData);

        public event ConnectedHandler Connected;
        public event DisconnectedHandler Disconnected;
        public event ErrorHandler Error;
        public event QueryDataHandler QueryData;
        public event QuotaDataHandler QuotaData;

        private readonly LineLink link = new LineLink();

        public SQuota()
        {
            link.Connected = () => { if (Connected != null) Connected(this); };
            link.Disconnected = reason => { if (Disconnected != null) Disconnected(this); };
            link.Error = (kind, msg, ex) => { if (Error != null) Error(this, ex, kind + ": " + msg); };
            link.Received = OnLine;
        }

        public void Connect(string host, ushort port)
        {
            link.Start(host, port);
        }

        public void Subscribe(FormatType formatType, string item)
        {
            link.Subscribe("SUB|" + Record.Code(formatType) + "|" + item);
        }

        public void Unsubscribe(FormatType formatType, string item)
        {
            link.Unsubscribe("SUB|" + Record.Code(formatType) + "|" + item, "UNSUB|" + Record.Code(formatType) + "|" + item);
        }

        public void Query(uint seq, FormatType formatType, string item)
        {
            link.Send("SQRY|" + seq.ToString(CultureInfo.InvariantCulture) + "|" + Record.Code(formatType) + "|" + item);
        }

        public void Dispose()
        {
            link.Close();
        }

        private void OnLine(string line)
        {
            string[] f = line.Split('|');
            if (f[0] == "Q" && f.Length > 3)
            {
                FormatType format = Record.Format(f[1]);
                IData data = Record.Parse(format, f[2], f.Skip(3).ToArray());
                if (QuotaData != null) QuotaData(this, format, f[2], data);
            }
            else if (f[0] == "R" && f.Length > 4 && !(f.Length == 5 && f[4] == ""))
            {
                uint seq = uint.Parse(f[1], CultureInfo.InvariantCulture);
                FormatType format = Record.Format(f[2]);
                IData data = Record.Parse(format, f[3], f.Skip(4).ToArray());
                if (QueryData != null) QueryData(this, seq, format, f[3], data);
            }
            else if (f[0] != "R")
            {
                throw new FormatException("unknown message");
            }
        }
    }
}
