using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
// 委託狀態文字與代碼: the domestic ReplyIntegration's (ORDERING, ORDERED_CODE, ...)
using static QUAVOFEN.ReplyIntegration;

namespace RENVORIO.Common
{
    /// <summary>
    /// 外期委託回報整合: builds the frames FTrade sends to the foreign trade server and parses the
    /// frames it answers with, keeping the OrderReply table up to date.
    ///
    /// Every frame is a 50-byte header (zendavex.trade.SocketRaw.FAccountHeader: HEAD 1,
    /// MESSAGETIME 9 "HHmmssfff", SEQ 10, FUNCTION 3, SYSTEMCODE 3, RETURNCODE 7, DATA 15, LENGTH 2
    /// big-endian), then LENGTH body bytes, then one byte 10. Text fields are space padded.
    /// Everything after the header is bit-shifted with SocketRaw.EncodeData both ways (FTrade
    /// encodes what it sends; Received decodes when DataEncode is set).
    ///
    /// Sent (SYSTEMCODE "API", RETURNCODE and DATA blank):
    ///   HEAD 1  (Connecting)  CombineConnect  body: UserID text.
    ///   HEAD 19 (Alive)       CombineAck      no body; the TcpClient repeats it as heartbeat.
    ///   HEAD 4  (RegTradeAct) SU1             FUNCTION "SU1", body: broker, account, subact, item
    ///                                          joined with char 1.
    ///   HEAD 32 (GeneralTrade) OrderSend      FUNCTION "ORD", SEQ the order's seq, body:
    ///                                          zendavex.trade.FFuture.Order (283 bytes), then the
    ///                                          text tail NOTE, ID, ORIDATA, SIGNDATA, ODRSRC, ODRMEDIA,
    ///                                          ORDER_SRC, INFOR_SRC, DEVICE, OP, AEFLAG, LOGINID joined
    ///                                          with char 1. EXECTYPE 0 new, 4 cancel, 5 decrease,
    ///                                          m change price; a replace names the order by ORDERNO.
    /// Received:
    ///   HEAD 2  (Connected)   handshake, no body (FTrade answers with CombineAck and SU1).
    ///   HEAD 19               alive, not passed here by FTrade.
    ///   HEAD '0'              trade frame. RETURNCODE "0" or the frame is only reported by FTrade.
    ///                         SEQ: the seq of the request answered, or of the new order for fills.
    ///                         Body: a two-digit kind, the struct, then a text tail starting with NOTE
    ///                         (further fields after char 1 are kept in Data):
    ///                         "01" order notice  FFuture.Order (283)      ReceivedOrder
    ///                         "02" reply         FFuture.Reply (279)      ReceivedReply
    ///                         "03" error         FFuture.ReplyError (459) ReceivedErrorReply
    ///                         "04" fill          FFuture.ReplyFill (501)  ReceivedMatchReply
    ///                         "05" deleted       FFuture.Reply (279)      ReceivedDeleteReply
    ///                         The struct carries the order's whole current state: ORDERQTY, CUMQTY
    ///                         (filled) and LEAVESQTY (still open). A reply's EXECTYPE is the request's;
    ///                         a fill's EXECTYPE is 1 for one leg, 2 for a spread, its ORDERTIME the
    ///                         fill time, LASTSHARES/LASTPX the fill. An error's STATUSCODE holds an
    ///                         error code containing "ERR" and ORDERSTATUS the reason.
    /// </summary>
    public class FReplyIntegration
    {
        private const string MDATE_FORMAT = "yyyy/MM/dd HH:mm:ss.fff";

        private static readonly string SPLIT_STRING = Convert.ToChar(1).ToString();
        private const string SYSTEMCODE = "API";

        /// <summary>
        /// Struct field names that differ from the column names they fill.
        /// </summary>
        private static readonly Dictionary<string, string> ORDER_MAP = new Dictionary<string, string>()
        {
            { "BuySell", "BS" }, { "CUMQTY", "MATCHQTY" }, { "LEAVESQTY", "NOMATCHQTY" }, { "IpAddress", "IP" }, { "AccountExecutive", "AE" }
        };
        private static readonly Dictionary<string, string> MATCH_MAP = new Dictionary<string, string>()
        {
            { "BuySell", "BS" }, { "LASTPX", "MATCHPRICE" }, { "LASTSHARES", "MATCHQTY" }, { "EXECREFID", "ORDEXECID" }, { "ORDERTIME", "MATCHTIME" }
        };

        private bool _DataEncode = false;
        /// <summary>
        /// 資料是否加密: Received decodes the frame with SocketRaw.DecodeData first.
        /// </summary>
        public bool DataEncode
        {
            get { return _DataEncode; }
            set { _DataEncode = value; }
        }

        private string _UserID = "";
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        private DataTable _OrderReply;
        /// <summary>
        /// 委託回報, one row per order; also the lock for every change.
        /// </summary>
        public DataTable OrderReply
        {
            get { return _OrderReply; }
        }
        private DataTable _MatchReply;
        private Dictionary<string, DataRow> _SeqData = new Dictionary<string, DataRow>();
        private Dictionary<string, DataRow> _OrdernoData = new Dictionary<string, DataRow>();
        /// <summary>
        /// A seq is the time this object was made (HHmmss) and a four-digit hex counter, 10 characters.
        /// </summary>
        private string _SeqPrefix = DateTime.Now.ToString("HHmmss");
        private int OrderCurrentSerial = 0;

        public FReplyIntegration()
        {
            _OrderReply = new DataTable("OrderReply");
            foreach (string c in new string[] { "INVESTORACNO", "TRADEDATE", "ORDERNO", "ORDERTIME", "BROKERID", "SUBACT", "BS", "PRODUCTKIND", "EXCHANGE", "SYMBOL1", "MATURITYMONTHYEAR1", "PUTORCALL1", "STRIKEPRICE1", "SIDE1", "SYMBOL2", "MATURITYMONTHYEAR2", "PUTORCALL2", "STRIKEPRICE2", "SIDE2", "STATUSCODE", "ORDERSTATUS", "NETWORKID", "TIMEINFORCE", "OPENCLOSE", "ORDERTYPE", "EXPIREDATE", "DTRADE", "MDATE", "SEQ", "SOURCECODE", "NOTE" })
                _OrderReply.Columns.Add(c, typeof(string)).DefaultValue = "";
            foreach (string c in new string[] { "PRICE", "STOPPRICE" })
                _OrderReply.Columns.Add(c, typeof(decimal)).DefaultValue = 0;
            foreach (string c in new string[] { "ORDERQTY", "MATCHQTY", "NOMATCHQTY", "DELQTY" })
                _OrderReply.Columns.Add(c, typeof(int)).DefaultValue = 0;
            // OrderReply.Clear() (called before the working orders are loaded again) empties the
            // indexes too.
            _OrderReply.TableCleared += delegate { _SeqData.Clear(); _OrdernoData.Clear(); };

            _MatchReply = new DataTable("MatchReply");
            foreach (string c in new string[] { "INVESTORACNO", "TRADEDATE", "ORDERNO", "MATCHTIME", "BROKERID", "SUBACT", "BS", "PRODUCTKIND", "EXCHANGE", "SYMBOL1", "MATURITYMONTHYEAR1", "PUTORCALL1", "STRIKEPRICE1", "SIDE1", "SYMBOL2", "MATURITYMONTHYEAR2", "PUTORCALL2", "STRIKEPRICE2", "SIDE2", "EXECID", "ORDEXECID", "NETWORKID", "OPENCLOSE", "EXECTRANSTYPE" })
                _MatchReply.Columns.Add(c, typeof(string)).DefaultValue = "";
            foreach (string c in new string[] { "MATCHPRICE", "PRICE1", "PRICE2" })
                _MatchReply.Columns.Add(c, typeof(decimal)).DefaultValue = 0;
            _MatchReply.Columns.Add("MATCHQTY", typeof(int)).DefaultValue = 0;
        }

        /// <summary>
        /// Empties the tables and indexes; the object stays usable for the next Start.
        /// </summary>
        public void Dispose()
        {
            lock (_OrderReply)
            {
                _OrderReply.Clear();
                _MatchReply.Clear();
            }
        }

        /// <summary>
        /// 匯入委託中的單 (a row of WS_getForeignWorkingReplyByAPI), indexed by SEQ and ORDERNO.
        /// </summary>
        public void AddRow(string brokerid, DataRow Srcdr)
        {
            lock (_OrderReply)
            {
                DataRow dr = _OrderReply.NewRow();
                foreach (DataColumn dc in Srcdr.Table.Columns)
                {
                    if (_OrderReply.Columns.Contains(dc.ColumnName) && Srcdr[dc] != DBNull.Value)
                        dr[dc.ColumnName] = Srcdr[dc];
                }
                if (brokerid != "") dr["BROKERID"] = brokerid;
                _OrderReply.Rows.Add(dr);
                if (dr["SEQ"].ToString().Trim() != "") _SeqData[dr["SEQ"].ToString().Trim()] = dr;
                _OrdernoData[dr["ORDERNO"].ToString().Trim()] = dr;
            }
        }

        /// <summary>
        /// 連線
        /// </summary>
        public byte[] CombineConnect()
        {
            return CombineFrame(zendavex.trade.SocketRaw.Connecting, "", "", Encoding.Default.GetBytes(_UserID));
        }

        /// <summary>
        /// 應答 (heartbeat)
        /// </summary>
        public byte[] CombineAck()
        {
            return CombineFrame(zendavex.trade.SocketRaw.Alive, "", "", new byte[0]);
        }

        /// <summary>
        /// 訂閱期貨商、帳號的回報
        /// </summary>
        public byte[] SU1(string brokerid, string act, string subact, string item)
        {
            return CombineFrame(zendavex.trade.SocketRaw.RegTradeAct, "", "SU1", Encoding.Default.GetBytes(String.Join(SPLIT_STRING, new string[] { brokerid, act, subact, item })));
        }

        /// <summary>
        /// 組委託封包. seq receives the new seq. A new order adds a row in 委託中; a cancel,
        /// decrease or price change takes the fields it leaves empty from the row of its ORDERNO and
        /// marks that row. Returns null (reported through Error) when anything throws.
        /// </summary>
        public byte[] OrderSend(FFuture.Order r, out string seq)
        {
            byte[] buffer = null;
            seq = "";
            try
            {
                int c = System.Threading.Interlocked.Increment(ref OrderCurrentSerial);
                seq = _SeqPrefix + (c & 0xFFFF).ToString("X4");
                Dictionary<string, string> v = new Dictionary<string, string>();
                foreach (PropertyInfo p in typeof(FFuture.Order).GetProperties())
                    v[p.Name] = ((string)p.GetValue(r, null) ?? "").Trim();
                v["ORDERTIME"] = DateTime.Now.ToString("HHmmssfff");
                lock (_OrderReply)
                {
                    DataRow dr = null;
                    if (v["EXECTYPE"] == "0")
                    {
                        dr = _OrderReply.NewRow();
                        SetRow(dr, v, ORDER_MAP, "");
                        dr["SEQ"] = seq;
                        dr["ORDERSTATUS"] = ORDERING;
                        dr["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                        _OrderReply.Rows.Add(dr);
                        _SeqData[seq] = dr;
                    }
                    else if (_OrdernoData.TryGetValue(v["ORDERNO"], out dr))
                    {
                        foreach (DataColumn dc in _OrderReply.Columns)
                        {
                            if (!v.ContainsKey(dc.ColumnName) || v[dc.ColumnName] == "")
                                v[dc.ColumnName] = dr[dc].ToString();
                        }
                        dr["ORDERSTATUS"] = v["EXECTYPE"] == "4" ? ORDERINGCANCEL : (v["EXECTYPE"] == "5" ? ORDERINGDEL : ORDERINGCHANGE);
                        dr["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                    }
                }

                zendavex.trade.FFuture.Order o = new zendavex.trade.FFuture.Order();
                zendavex.trade.SocketRaw.ParserStruct<zendavex.trade.FFuture.Order>.ByteArrayToStructure(Encoding.ASCII.GetBytes("".PadRight(Marshal.SizeOf(typeof(zendavex.trade.FFuture.Order)), ' ')), ref o);
                foreach (FieldInfo f in typeof(zendavex.trade.FFuture.Order).GetFields())
                {
                    // Each array already has its width, filled with spaces; longer values are cut.
                    string name = ORDER_MAP.ContainsKey(f.Name) ? ORDER_MAP[f.Name] : f.Name;
                    byte[] field = (byte[])f.GetValue(o);
                    byte[] text = Encoding.ASCII.GetBytes(v.ContainsKey(name) ? v[name] : "");
                    Array.Copy(text, field, Math.Min(text.Length, field.Length));
                }
                List<byte> body = new List<byte>(zendavex.trade.SocketRaw.StructureToByteArray(o));
                body.AddRange(Encoding.Default.GetBytes(String.Join(SPLIT_STRING, new string[] { r.NOTE, r.ID, r.ORIDATA, r.SIGNDATA, r.ODRSRC, r.ODRMEDIA, r.ORDER_SRC, r.INFOR_SRC, r.DEVICE, r.OP, r.AEFLAG, r.LOGINID })));
                buffer = CombineFrame(zendavex.trade.SocketRaw.GeneralTrade, seq, "ORD", body.ToArray());
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return buffer;
        }

        /// <summary>
        /// 收到資料: decodes the frame when DataEncode is set, parses a trade frame (HEAD '0',
        /// RETURNCODE "0") into OrderReply and raises ReceivedReturn before returning. Returns the
        /// decoded frame; errors go to Error.
        /// </summary>
        public byte[] Received(byte[] buffer)
        {
            try
            {
                if (_DataEncode)
                {
                    buffer = zendavex.trade.SocketRaw.DecodeData(buffer);
                }
                if (buffer[0] == (byte)'0')
                {
                    zendavex.trade.SocketRaw.FAccountHeader h = new zendavex.trade.SocketRaw.FAccountHeader();
                    zendavex.trade.SocketRaw.ParserStruct<zendavex.trade.SocketRaw.FAccountHeader>.ByteArrayToStructure(buffer, ref h);
                    if (Encoding.ASCII.GetString(h.RETURNCODE).Trim() != "0") return buffer;
                    string seq = Encoding.ASCII.GetString(h.SEQ).Trim();
                    int length = h.LENGTH[0] * 256 + h.LENGTH[1];
                    switch (Encoding.ASCII.GetString(buffer, zendavex.trade.SocketRaw.HEADER_LENGTH, 2))
                    {
                        case "01"://委託通知
                            onReceivedReturn(ReceivedAcion.ReceivedOrder, ParseReturn<zendavex.trade.FFuture.Order>("01", seq, buffer, length));
                            break;
                        case "02"://委託回報
                            onReceivedReturn(ReceivedAcion.ReceivedReply, ParseReturn<zendavex.trade.FFuture.Reply>("02", seq, buffer, length));
                            break;
                        case "03"://委託錯誤
                            onReceivedReturn(ReceivedAcion.ReceivedErrorReply, ParseReturn<zendavex.trade.FFuture.ReplyError>("03", seq, buffer, length));
                            break;
                        case "04"://成交回報
                            onReceivedReturn(ReceivedAcion.ReceivedMatchReply, ParseReturn<zendavex.trade.FFuture.ReplyFill>("04", seq, buffer, length));
                            break;
                        case "05"://刪單通知
                            onReceivedReturn(ReceivedAcion.ReceivedDeleteReply, ParseReturn<zendavex.trade.FFuture.Reply>("05", seq, buffer, length));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return buffer;
        }

        /// <summary>
        /// Finds the order's row by seq, then by ORDERNO (a row is added for an order this object
        /// has not seen), copies the struct into it and sets the status the frame kind gives.
        /// </summary>
        private ReplyObject ParseReturn<T>(string kind, string seq, byte[] buffer, int length)
        {
            T st = default(T);
            zendavex.trade.SocketRaw.ParserStruct<T>.ByteArrayToStructure(buffer, 52, ref st);
            Dictionary<string, string> v = new Dictionary<string, string>();
            foreach (FieldInfo f in typeof(T).GetFields())
                v[f.Name] = zendavex.trade.FFuture.Byte2String((byte[])f.GetValue(st));
            int size = Marshal.SizeOf(typeof(T));

            ReplyObject ro = new ReplyObject();
            ro.OldSeq = seq;
            ro.NewSeq = seq;
            ro.Exectype = v["EXECTYPE"];
            ro.Data = Encoding.Default.GetString(buffer, 52 + size, length - 2 - size);
            lock (_OrderReply)
            {
                DataRow dr = null;
                if (seq != "") _SeqData.TryGetValue(seq, out dr);
                if (dr == null) _OrdernoData.TryGetValue(v["ORDERNO"], out dr);
                if (dr == null)
                {
                    dr = _OrderReply.NewRow();
                    dr["SEQ"] = seq;
                    dr["NOTE"] = ro.Data.Split((char)1)[0];
                    _OrderReply.Rows.Add(dr);
                    if (seq != "") _SeqData[seq] = dr;
                }
                // A fill's ORDERTIME is the fill time, so it stays out of the order row.
                SetRow(dr, v, ORDER_MAP, kind == "04" ? "ORDERTIME" : "");
                if (v["ORDERNO"] != "") _OrdernoData[v["ORDERNO"]] = dr;
                dr["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                switch (kind)
                {
                    case "01":
                        dr["ORDERSTATUS"] = ORDERING;
                        break;
                    case "02":
                        switch (v["EXECTYPE"])
                        {
                            case "0":
                                dr["ORDERSTATUS"] = ORDERED;
                                dr["STATUSCODE"] = ORDERED_CODE;
                                break;
                            case "4":
                                dr["ORDERSTATUS"] = ORDEREDCANCEL;
                                dr["STATUSCODE"] = ORDEREDCANCEL_CODE;
                                break;
                            case "5":
                                dr["ORDERSTATUS"] = ORDEREDDEL;
                                dr["STATUSCODE"] = ORDEREDDEL_CODE;
                                break;
                            case "m":
                                dr["ORDERSTATUS"] = ORDEREDCHANGE;
                                dr["STATUSCODE"] = ORDEREDCHANGE_CODE;
                                break;
                        }
                        break;
                    case "03":
                        // A refused new order has nothing open; a refused cancel or change leaves
                        // the quantities as they were.
                        if (v["EXECTYPE"] == "0") dr["NOMATCHQTY"] = 0;
                        break;
                    case "04":
                        dr["ORDERSTATUS"] = (int)dr["NOMATCHQTY"] > 0 ? MATCHEDPART : MATCHED;
                        dr["STATUSCODE"] = (int)dr["NOMATCHQTY"] > 0 ? MATCHEDPART_CODE : MATCHED_CODE;
                        DataRow mr = _MatchReply.NewRow();
                        SetRow(mr, v, MATCH_MAP, "");
                        _MatchReply.Rows.Add(mr);
                        ro.ReplyMatchDr = mr;
                        ro.ExecTransType = v["EXECTRANSTYPE"];
                        break;
                    case "05":
                        dr["ORDERSTATUS"] = ORDEREDCANCEL;
                        dr["STATUSCODE"] = ORDEREDCANCEL_CODE;
                        break;
                }
                if (kind == "02" || kind == "04" || kind == "05")
                    dr["DELQTY"] = Math.Max((int)dr["ORDERQTY"] - (int)dr["MATCHQTY"] - (int)dr["NOMATCHQTY"], 0);
                ro.ReplyDr = dr;
            }
            return ro;
        }

        /// <summary>
        /// Copies values into the row's columns of the same (or mapped) name; numbers are parsed,
        /// and an empty number is 0.
        /// </summary>
        private static void SetRow(DataRow dr, Dictionary<string, string> v, Dictionary<string, string> map, string skip)
        {
            foreach (KeyValuePair<string, string> kv in v)
            {
                string name = map.ContainsKey(kv.Key) ? map[kv.Key] : kv.Key;
                if (name == skip || !dr.Table.Columns.Contains(name)) continue;
                DataColumn dc = dr.Table.Columns[name];
                if (dc.DataType == typeof(string))
                    dr[dc] = kv.Value;
                else
                    dr[dc] = Convert.ChangeType(kv.Value == "" ? 0 : decimal.Parse(kv.Value), dc.DataType);
            }
        }

        /// <summary>
        /// Header, body and the closing byte 10. FQuote frames its messages the same way.
        /// </summary>
        internal static byte[] CombineFrame(byte head, string seq, string function, byte[] body)
        {
            zendavex.trade.SocketRaw.FAccountHeader h = new zendavex.trade.SocketRaw.FAccountHeader();
            h.HEAD = new byte[] { head };
            h.MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff"));
            h.SEQ = Encoding.ASCII.GetBytes(seq.PadRight(10, ' '));
            h.FUNCTION = Encoding.ASCII.GetBytes(function.PadRight(3, ' '));
            h.SYSTEMCODE = Encoding.ASCII.GetBytes(SYSTEMCODE);
            h.RETURNCODE = Encoding.ASCII.GetBytes("".PadRight(7, ' '));
            h.DATA = Encoding.ASCII.GetBytes("".PadRight(15, ' '));
            h.LENGTH = new byte[] { (byte)(body.Length >> 8), (byte)body.Length };
            List<byte> transbuf = new List<byte>(zendavex.trade.SocketRaw.StructureToByteArray(h));
            transbuf.AddRange(body);
            transbuf.Add(zendavex.trade.SocketRaw.End);
            return transbuf.ToArray();
        }

        private void onError(string msg)
        {
            if (ErrorHandler != null)
            {
                ErrorHandler(msg);
            }
        }

        /// <summary>
        /// Raised synchronously, before Received returns.
        /// </summary>
        private void onReceivedReturn(ReceivedAcion ReceiveAcion, ReplyObject ReplyObject)
        {
            if (ReceivedReturnHandler != null)
            {
                ReceivedReturnHandler(new ReceivedReturnEventArgs(ReceiveAcion, ReplyObject));
            }
        }

        internal ReceivedReturnEventHandler ReceivedReturnHandler;

        internal ErrorEventHandler ErrorHandler;

        /// <summary>
        /// 收到應答的事件
        /// </summary>
        public event ReceivedReturnEventHandler ReceivedReturn
        {
            add { ReceivedReturnHandler += value; }
            remove { ReceivedReturnHandler -= value; }
        }

        /// <summary>
        /// ERROR事件
        /// </summary>
        public event ErrorEventHandler Error
        {
            add { ErrorHandler += value; }
            remove { ErrorHandler -= value; }
        }

        public delegate void ErrorEventHandler(string msg);
    }
}
