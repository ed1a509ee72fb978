using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Runtime.InteropServices;
using System.Threading;

namespace com.solnobex.BI
{
    public class ReplyIntegration
    {
        /// <summary>
        /// Format of the MDATE stamp written on each state change: year/month/day, then time down
        /// to milliseconds.
        /// </summary>
        private const String MDATE_FORMAT = "yyyy/MM/dd HH:mm:ss.fff";
        /// <summary>
        /// Status code placed in STATUSCODE for a row created locally before any reply has arrived;
        /// the Chinese texts below are ORDERSTATUS display values. The -ING constants mark a
        /// request sent but not yet answered, and the -ED and MATCHED constants mark a confirmed
        /// outcome.
        /// </summary>
        public const String START = "STAR";
        public const String ORDERING = "委託中";
        public const String ORDERINGCANCEL = "取消中";
        public const String ORDERINGDEL = "減量中";
        public const String ORDERINGCHANGE = "改價中";
        public const String ORDERED = "委託成功";
        public const String ORDEREDCANCEL = "取消成功";
        public const String ORDEREDDEL = "減量成功";
        public const String ORDEREDCHANGE = "改價成功";
        public const String MATCHED = "完全成交";
        public const String MATCHEDPART = "部份成交";

        /// <summary>
        /// Codes paired with the confirmed statuses above. The reply handlers always write a status
        /// and its matching code together into ORDERSTATUS and STATUSCODE.
        /// </summary>
        public const String ORDERED_CODE = "0000";
        public const String ORDEREDCANCEL_CODE = "0002";
        public const String ORDEREDDEL_CODE = "0001";
        public const String ORDEREDCHANGE_CODE = "0006";
        public const String MATCHED_CODE = "0004";
        public const String MATCHEDPART_CODE = "0003";

        /// <summary>
        /// Trade date that Combine writes, padded to 8, into each order body. It is also the key
        /// prefix for NetWorkidData lookups of delete, cancel and change requests, so it has to
        /// match the TRADEDATE text that replies carry, or those lookups find nothing.
        /// </summary>
        private string _Tradedate = "";
        public String Tradedate
        {
            get { return _Tradedate; }
            set { _Tradedate = value; }
        }

        /// <summary>
        /// Maps trade date plus network id to a detached snapshot of an order that has left
        /// OrderReply after finishing. It is consulted only when neither live map has the order, so
        /// late messages return this snapshot instead of recreating a row.
        /// </summary>
        private Dictionary<String, DataRow> _DelTmp;
        /// <summary>
        /// Maps the trimmed 9-character seq to the live row. Entries are added when Combine sends a
        /// new order and when a handler creates a row from a message that carries a seq.
        /// </summary>
        private Dictionary<String, DataRow> _SeqData;
        private Dictionary<String, DataRow> _OrderNoData;
        /// <summary>
        /// Keys are the TRADEDATE text followed directly by the NETWORKID text, with no separator
        /// and with whatever padding the fixed-width fields carry. Every writer and reader must
        /// build the key from equally padded strings for lookups to match.
        /// </summary>
        private Dictionary<String, DataRow> _NetWorkidData;

        /// <summary>
        /// When true, Received runs each buffer through DecodeData before parsing, and the decoded
        /// array is what Received hands back.
        /// </summary>
        private bool _DataEncode = false;
        /// <summary>
        /// These properties return the same dictionary instances that the handlers change under the
        /// OrderReply lock. A dictionary assigned through a setter is used from the next message
        /// on.
        /// </summary>
        public Dictionary<string, DataRow> DelTmp
        {
            get { return _DelTmp; }
            set { _DelTmp = value; }
        }
        public Dictionary<string, DataRow> SeqData
        {
            get { return _SeqData; }
            set { _SeqData = value; }
        }
        public Dictionary<string, DataRow> OrderNoData
        {
            get { return _OrderNoData; }
            set { _OrderNoData = value; }
        }
        public Dictionary<string, DataRow> NetWorkidData
        {
            get { return _NetWorkidData; }
            set { _NetWorkidData = value; }
        }
        public bool DataEncode
        {
            get { return _DataEncode; }
            set { _DataEncode = value; }
        }
        /// <summary>
        /// Per-instance counter behind the last four digits of each order seq. Combine raises it
        /// with Interlocked, so the first order gets 1 and concurrent callers never share a number.
        /// </summary>
        private int OrderCurrentSerial = 0;

        /// <summary>
        /// One-character source markers copied into every outgoing header and into rows created
        /// here. ODRSRC defaults to "N" and SourceCode to "r".
        /// </summary>
        private string _ODRSRC = "N";
        /// <summary>
        /// Sent in every header, padded with spaces to 18 characters.
        /// </summary>
        private string _UserID = "";
        private string _SourceCode = "r";
        public String ODRSRC
        {
            get { return _ODRSRC; }
            set { _ODRSRC = value; }
        }
        public String UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        public String SourceCode {
            get { return _SourceCode; }
            set { _SourceCode = value; }
        }

        /// <summary>
        /// Five-character session prefix taken from the NewSeq of an incoming COMBINECONNECTED.
        /// CombineAck echoes it, and Combine refuses to build an order unless it is exactly 5
        /// characters long.
        /// </summary>
        string _seq = "";
        /// <summary>
        /// The live order book. Besides holding rows, it is the lock object for every change to the
        /// table and to the seq, network-id and DelTmp maps in this class.
        /// </summary>
        private DataTable _OrderReply;
        /// <summary>
        /// Scratch table for fills. ReceivedMatchReply adds a row only long enough to copy it, then
        /// removes it, so the table is empty between calls.
        /// </summary>
        private DataTable _MatchDetailReply;
        private DataTable _ErrorMapping;
        private DataTable _AccountData;

        /// <summary>
        /// A table assigned here replaces both the book and the lock object. It needs the same
        /// column names and types, because every handler indexes columns by name and casts the
        /// quantity columns to int.
        /// </summary>
        public DataTable OrderReply
        {
            get { return _OrderReply; }
            set { _OrderReply = value; }
        }
        public DataTable MatchDetailReply
        {
            get { return _MatchDetailReply; }
            set { _MatchDetailReply = value; }
        }
        public DataTable ErrorMapping
        {
            get { return _ErrorMapping; }
            set { _ErrorMapping = value; }
        }
        public DataTable AccountData
        {
            get { return _AccountData; }
            set { _AccountData = value; }
        }

        /// <summary>
        /// Receives the raw, already decoded buffer of RESTOREREPLY messages, which this class does
        /// not parse.
        /// </summary>
        internal ReceiveOtherEventHandler ReceiveOtherHandler = null;
        public event ReceiveOtherEventHandler ReceivedOther
        {
            add { ReceiveOtherHandler += value; }
            remove { ReceiveOtherHandler -= value; }
        }

        /// <summary>
        /// Called once per parsed message with the action kind and the ReplyObject that the
        /// matching handler built.
        /// </summary>
        internal ReceivedReturnEventHandler ReceivedReturnHandler = null;
        public event ReceivedReturnEventHandler ReceivedReturn
        {
            add { ReceivedReturnHandler += value; }
            remove { ReceivedReturnHandler -= value; }
        }

        /// <summary>
        /// Raised when a change reply or an error reply arrives for an order already held in
        /// DelTmp, carrying the updated snapshot row.
        /// </summary>
        internal DbUpateRowEventHandler DbUpateRowHandler = null;
        public event DbUpateRowEventHandler DbUpateRow
        {
            add { DbUpateRowHandler += value; }
            remove { DbUpateRowHandler -= value; }
        }
        /// <summary>
        /// Receives stack trace plus message for each exception caught in Received and the Combine
        /// methods. Those methods then return null (Combine*) or the buffer (Received) instead of
        /// throwing.
        /// </summary>
        internal ErrorEventHandler ErrorHandler = null;
        public event ErrorEventHandler Error
        {
            add { ErrorHandler += value; }
            remove { ErrorHandler -= value; }
        }

        /// <summary>
        /// Both table schemas are built first because Clear, AddRow, Combine and every handler lock
        /// on _OrderReply, which must not be null.
        /// </summary>
        public ReplyIntegration()
        {
            initializedOrderReplyData();
            initializedMatchDetailReplyData();

            _DelTmp = new Dictionary<string, DataRow>();
            _SeqData = new Dictionary<string, DataRow>();
            _OrderNoData = new Dictionary<string, DataRow>();
            _NetWorkidData = new Dictionary<string, DataRow>();

        }
        //for Destructor
        ~ReplyIntegration()
        {
            // The finalizer only clears the four maps. Because Dispose calls SuppressFinalize, an
            // explicit Dispose keeps this from running a second time.
            Dispose();
        }

        /// <summary>
        /// Empties the four maps but leaves the rows of OrderReply in place, and, unlike Clear,
        /// takes no lock.
        /// </summary>
        public void Dispose()
        {
            _DelTmp.Clear();
            _SeqData.Clear();
            _OrderNoData.Clear();
            _NetWorkidData.Clear();
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Resets the book under the lock. The order counter and the session prefix are not reset,
        /// so later seqs keep counting up from where they were.
        /// </summary>
        public void Clear()
        {
            lock (_OrderReply)
            {
                _DelTmp.Clear();
                _SeqData.Clear();
                _OrderNoData.Clear();
                _NetWorkidData.Clear();
                OrderReply.Rows.Clear();
            }
        }
        /// <summary>
        /// Copies a row from another table with the same column names into the book. Rows with
        /// NOMATCHQTY of 0 or less are skipped, and that column must hold an Int32 or the cast
        /// throws. Values are copied as strings and converted to the column types by the DataTable,
        /// for example "12.5" into decimal ORDERPRICE. ORDERSTATUS, ORDERTYPE and RAWSTATUS are
        /// left empty. A duplicate SEQ, BROKERID, ORDERNO and NETWORKID combination makes Rows.Add
        /// throw, and nothing here catches it.
        /// </summary>
        public void AddRow(DataRow Srcdr)
        {
            lock (_OrderReply)
            {
                if ((int)Srcdr["NOMATCHQTY"] > 0)
                {
                    DataRow dr = _OrderReply.NewRow();
                    dr["TRADEDATE"] = Srcdr["TRADEDATE"].ToString();
                    dr["ORDERNO"] = Srcdr["ORDERNO"].ToString();
                    dr["ORDERTIME"] = Srcdr["ORDERTIME"].ToString();
                    dr["BROKERID"] = Srcdr["BROKERID"].ToString();
                    dr["INVESTORACNO"] = Srcdr["INVESTORACNO"].ToString();
                    dr["SUBACT"] = Srcdr["SUBACT"].ToString();
                    dr["BS"] = Srcdr["BS"].ToString();
                    dr["PRODUCTID"] = Srcdr["PRODUCTID"].ToString();
                    dr["ORDERPRICE"] = Srcdr["ORDERPRICE"].ToString();
                    dr["ORDERQTY"] = Srcdr["ORDERQTY"].ToString();
                    dr["MATCHQTY"] = Srcdr["MATCHQTY"].ToString();
                    dr["NOMATCHQTY"] = Srcdr["NOMATCHQTY"].ToString();
                    dr["DELQTY"] = Srcdr["DELQTY"].ToString();
                    dr["STATUSCODE"] = Srcdr["STATUSCODE"].ToString();
                    dr["NETWORKID"] = Srcdr["NETWORKID"].ToString();
                    dr["PRODUCTKIND"] = Srcdr["PRODUCTKIND"].ToString();
                    dr["OPENOFFSETFLAG"] = Srcdr["OPENOFFSETFLAG"].ToString();
                    dr["ORDERCONDITION"] = Srcdr["ORDERCONDITION"].ToString();
                    dr["MDATE"] = Srcdr["MDATE"].ToString();
                    dr["SEQ"] = Srcdr["SEQ"].ToString();
                    dr["MULTIPLEKIND"] = Srcdr["MULTIPLEKIND"].ToString();
                    dr["SOURCECODE"] = Srcdr["SOURCECODE"].ToString();

                    _OrderReply.Rows.Add(dr);

                    // Registering the row under both its seq and its date-plus-network-id key lets
                    // later messages find it whichever identifier they carry. The "seq" column
                    // name resolves to SEQ without regard to case.
                    if (Srcdr["seq"].ToString().Trim() != "")
                        _SeqData[Srcdr["seq"].ToString().Trim()] = dr;

                    // The key uses the copied strings untrimmed, so they must carry the same
                    // padding as the TRADEDATE and NETWORKID fields of incoming messages.
                    if (dr["NETWORKID"].ToString().Trim() != "")
                        _NetWorkidData[dr["TRADEDATE"].ToString() + dr["NETWORKID"].ToString()] = dr;
                }
            }
        }
        /// <summary>
        /// Numeric columns default to 0 so the handlers can cast them to int and subtract without
        /// meeting DBNull. ORDERPRICE is decimal and the quantity columns are Int32, so strings
        /// assigned to them are converted and throw when not numeric.
        /// </summary>
        private void initializedOrderReplyData()
        {
            _OrderReply = new DataTable("OrderReply");
            _OrderReply.Columns.Add("TRADEDATE", typeof(System.String));
            _OrderReply.Columns.Add("ORDERNO", typeof(System.String));
            _OrderReply.Columns.Add("ORDERTIME", typeof(System.String));
            _OrderReply.Columns.Add("BROKERID", typeof(System.String));
            _OrderReply.Columns.Add("INVESTORACNO", typeof(System.String));
            _OrderReply.Columns.Add("SUBACT", typeof(System.String));
            _OrderReply.Columns.Add("BS", typeof(System.String));
            _OrderReply.Columns.Add("PRODUCTID", typeof(System.String));
            _OrderReply.Columns.Add("ORDERPRICE", typeof(System.Decimal));
            _OrderReply.Columns.Add("ORDERQTY", typeof(System.Int32));
            _OrderReply.Columns.Add("MATCHQTY", typeof(System.Int32));
            _OrderReply.Columns.Add("NOMATCHQTY", typeof(System.Int32));
            _OrderReply.Columns.Add("DELQTY", typeof(System.Int32));
            _OrderReply.Columns.Add("STATUSCODE", typeof(System.String));
            _OrderReply.Columns.Add("ORDERSTATUS", typeof(String));
            _OrderReply.Columns.Add("NETWORKID", typeof(System.String));
            _OrderReply.Columns.Add("PRODUCTKIND", typeof(System.String));
            _OrderReply.Columns.Add("OPENOFFSETFLAG", typeof(System.String));
            _OrderReply.Columns.Add("ORDERCONDITION", typeof(System.String));
            _OrderReply.Columns.Add("ORDERTYPE", typeof(System.String));
            _OrderReply.Columns.Add("MDATE", typeof(System.String));
            _OrderReply.Columns.Add("SEQ", typeof(System.String));
            _OrderReply.Columns.Add("MULTIPLEKIND", typeof(System.String));
            _OrderReply.Columns.Add("MULTIPLENAME", typeof(System.String));
            _OrderReply.Columns.Add("SOURCECODE", typeof(System.String));
            _OrderReply.Columns.Add("ORDER_SRC", typeof(System.String));
            _OrderReply.Columns.Add("IP", typeof(System.String));
            _OrderReply.Columns.Add("ORDERKIND", typeof(System.String));
            _OrderReply.Columns.Add("RAWSTATUS", typeof(System.String));

            _OrderReply.Columns["ORDERPRICE"].DefaultValue = 0;
            _OrderReply.Columns["ORDERQTY"].DefaultValue = 0;
            _OrderReply.Columns["MATCHQTY"].DefaultValue = 0;
            // Column lookup falls back to a case-insensitive match, so "NoMatchQty" finds
            // NOMATCHQTY.
            _OrderReply.Columns["NoMatchQty"].DefaultValue = 0;
            _OrderReply.Columns["DELQTY"].DefaultValue = 0;
            // Setting a primary key makes its columns non-nullable, so these "" defaults let rows
            // be added before their seq, order number or network id is known.
            _OrderReply.Columns["SEQ"].DefaultValue = "";
            _OrderReply.Columns["BROKERID"].DefaultValue = "";
            _OrderReply.Columns["ORDERNO"].DefaultValue = "";
            _OrderReply.Columns["NETWORKID"].DefaultValue = "";

            // Uniqueness applies only to the four-column combination. For example, two rows with
            // the same NETWORKID but different SEQ values can both exist.
            DataColumn[] keys = new DataColumn[4];
            keys[0] = _OrderReply.Columns["SEQ"];
            keys[1] = _OrderReply.Columns["BROKERID"];
            keys[2] = _OrderReply.Columns["ORDERNO"];
            keys[3] = _OrderReply.Columns["NETWORKID"];
            _OrderReply.PrimaryKey = keys;
            // String comparisons in the table, including key uniqueness, tell upper and lower case
            // apart, so "a1" and "A1" count as different keys.
            _OrderReply.CaseSensitive = true;
        }
        /// <summary>
        /// Fill schema with columns for two legs (suffixes 1 and 2) besides the main product. The
        /// four key columns have no defaults, and ReceivedMatchReply sets each of them before
        /// adding a row.
        /// </summary>
        private void initializedMatchDetailReplyData()
        {
            _MatchDetailReply = new DataTable("MATCHDETAILREPLY");
            _MatchDetailReply.Columns.Add("INVESTORACNO", typeof(System.String));
            _MatchDetailReply.Columns.Add("SUBACT", typeof(System.String));
            _MatchDetailReply.Columns.Add("ORDERNO", typeof(System.String));
            _MatchDetailReply.Columns.Add("TRADEDATE", typeof(System.String));
            _MatchDetailReply.Columns.Add("MATCHTIME", typeof(System.String));
            _MatchDetailReply.Columns.Add("BS", typeof(System.String));
            _MatchDetailReply.Columns.Add("PRODUCTID", typeof(System.String));
            _MatchDetailReply.Columns.Add("MATCHPRICE", typeof(System.Decimal));
            _MatchDetailReply.Columns.Add("MATCHQTY", typeof(System.Int32));
            _MatchDetailReply.Columns.Add("NETWORKID", typeof(System.String));
            _MatchDetailReply.Columns.Add("PRODUCTKIND", typeof(System.String));
            _MatchDetailReply.Columns.Add("OPENOFFSETFLAG", typeof(System.String));
            _MatchDetailReply.Columns.Add("MATCHSEQ", typeof(System.String));
            _MatchDetailReply.Columns.Add("MDATE", typeof(System.String));
            _MatchDetailReply.Columns.Add("BS1", typeof(String));
            _MatchDetailReply.Columns.Add("PRODUCTID1", typeof(System.String));
            _MatchDetailReply.Columns.Add("MATCHPRICE1", typeof(System.Decimal));
            _MatchDetailReply.Columns.Add("MATCHQTY1", typeof(System.Int32));
            _MatchDetailReply.Columns.Add("BS2", typeof(String));
            _MatchDetailReply.Columns.Add("PRODUCTID2", typeof(System.String));
            _MatchDetailReply.Columns.Add("MATCHPRICE2", typeof(System.Decimal));
            _MatchDetailReply.Columns.Add("MATCHQTY2", typeof(System.Int32));
            _MatchDetailReply.Columns.Add("MULTIPLEKIND", typeof(System.String));
            _MatchDetailReply.Columns.Add("MULTIPLENAME", typeof(System.String));
            _MatchDetailReply.Columns.Add("BROKERID", typeof(System.String));
            _MatchDetailReply.Columns.Add("ORDERKIND", typeof(System.String));

            DataColumn[] keys = new DataColumn[4];
            keys[0] = _MatchDetailReply.Columns["BROKERID"];
            keys[1] = _MatchDetailReply.Columns["ORDERNO"];
            keys[2] = _MatchDetailReply.Columns["MATCHSEQ"];
            keys[3] = _MatchDetailReply.Columns["NETWORKID"];
            _MatchDetailReply.PrimaryKey = keys;
            _MatchDetailReply.CaseSensitive = true;

        }


        /// <summary>
        /// Entry point for every inbound message. The three header getters run first for all
        /// message types, then the first byte picks the handler. Head bytes not listed are dropped
        /// with no event. Any exception is reported through Error, and the possibly decoded buffer
        /// is returned either way.
        /// </summary>
        public Byte[] Received(Byte[] buffer)
        {



            try
            {
                if (_DataEncode)
                {
                    // The decoded array replaces the parameter, so the parsing below and the
                    // return value both see decoded bytes.
                    buffer = SockClientParserFunction.DecodeData(buffer);
                }

                
                //parser Structure. self "Head" & "User"

                string SOLNOBEXOldSeq = SockClientParserFunction.getSOLNOBEXRawDataOldSeq(buffer);
                // Handlers use the old seq to find rows through SeqData; the new seq is only
                // copied into the ReplyObject.
                string SOLNOBEXNewSeq = SockClientParserFunction.getSOLNOBEXRawDataNewSeq(buffer);
                string SOLNOBEXMessageTime = SockClientParserFunction.getSOLNOBEXMessageTime(buffer);

                switch (buffer[0])
                {
                    case (byte)Order_Operations.RESTOREREPLY:
                        // Restore replies go out unparsed to their own event.
                        if (ReceiveOtherHandler != null) ReceiveOtherHandler(buffer);
                        break;
                    // Acknowledge and connect requests coming inbound are accepted without any
                    // action.
                    case (byte)Order_Operations.COMBINEACKNOWLEDGE:
                        break;
                    case (byte)Order_Operations.COMBINECONNECT:
                        break;
                    case (byte)Order_Operations.COMBINECONNECTED:
                        // The first five characters of the new seq become the session prefix that
                        // Combine and CombineAck use. A seq shorter than 5 characters makes
                        // Substring throw, and that exception is caught below.
                        _seq = SOLNOBEXNewSeq.Substring(0, 5);
                        onReceivedReturn(ReceivedAcion.ReceivedConnected, new ReplyObject());
                        break;
                    case (byte)Order_Operations.ORDER:
                        // Handlers never return null, so this event fires even when parsing failed
                        // partway; in that case ReplyDr may be null while OldSeq and NewSeq are
                        // set.
                        onReceivedReturn(ReceivedAcion.ReceivedOrder, ReceivedOrder(SOLNOBEXOldSeq, SOLNOBEXNewSeq, SOLNOBEXMessageTime, buffer));
                        break;
                    case (byte)Order_Operations.REPLY:
                        // Exec types "4" and "5", the codes Combine uses for cancel and reduce, go
                        // to the delete handler. Every other exec type goes through the general
                        // reply handler.
                        string Exectype = SockClientParserFunction.getExecType(buffer);
                        switch (Exectype)
                        {
                            case "4":
                            case "5":
                                onReceivedReturn(ReceivedAcion.ReceivedDeleteReply, ReceivedDeleteReply(SOLNOBEXOldSeq, SOLNOBEXNewSeq, SOLNOBEXMessageTime, buffer));
                                break;
                            default:
                                onReceivedReturn(ReceivedAcion.ReceivedReply, ReceivedReply(SOLNOBEXOldSeq, SOLNOBEXNewSeq, SOLNOBEXMessageTime, buffer));
                                break;
                        }
                        break;
                    case (byte)Order_Operations.MATCH_REPLY:
                        onReceivedReturn(ReceivedAcion.ReceivedMatchReply, ReceivedMatchReply(SOLNOBEXOldSeq, SOLNOBEXNewSeq, SOLNOBEXMessageTime, buffer));
                        break;
                    case (byte)Order_Operations.ERROR_REPLY:
                        onReceivedReturn(ReceivedAcion.ReceivedErrorReply, ReceivedErrorReply(SOLNOBEXOldSeq, SOLNOBEXNewSeq, SOLNOBEXMessageTime, buffer));
                        break;
                }
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }

            return buffer;
        }
        /// <summary>
        /// Header-only acknowledgement with the session prefix as both seqs, padded to 9 characters
        /// (9 spaces if no prefix is set yet). A LENGTH of 0 serializes to two zero bytes, so it
        /// needs no byte-order swap.
        /// </summary>
        public Byte[] CombineAck()
        {
            Byte[] b = null;
            try
            {
                SockClientParserFunction.SOLNOBEXHead Head = new SockClientParserFunction.SOLNOBEXHead();
                Head.HEAD = new Byte[1] { (byte)Order_Operations.COMBINEACKNOWLEDGE };
                Head.MESSAGETIME = System.Text.Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff"));
                Head.OLDSEQ = System.Text.Encoding.ASCII.GetBytes(_seq.PadRight(9, ' '));
                Head.NEWSEQ = System.Text.Encoding.ASCII.GetBytes(_seq.PadRight(9, ' '));
                Head.USERID = System.Text.Encoding.ASCII.GetBytes(_UserID.PadRight(18, ' '));
                Head.SOURCECODE = System.Text.Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                Head.ORDER_SRC = System.Text.Encoding.ASCII.GetBytes(_ODRSRC.PadRight(1, ' '));
                Head.LENGTH = BitConverter.GetBytes(System.Convert.ToInt16(0));

                b = SockClientParserFunction.StructureToByteArray(Head);
                Byte[] s = new Byte[b.Length + 1];
                Array.Copy(b, 0, s, 0, b.Length);
                s[s.Length - 1] = (Byte)0x0A;

                b = s;
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return b;
        }
        /// <summary>
        /// Connect request whose body is each entry padded to 10 characters and joined, for example
        /// {"A1","B22"} gives 20 bytes and a LENGTH of 20. An entry longer than 10 characters keeps
        /// its full length. Bodies over 32767 bytes overflow ToInt16, which ends in Error and a
        /// null return.
        /// </summary>
        public Byte[] CombineConnect(string[] comact)
        {
            Byte[] b = null;
            try
            {
                SockClientParserFunction.SOLNOBEXHead Head = new SockClientParserFunction.SOLNOBEXHead();
                string data = "";
                byte[] m = null;
                for (int i = 0; i < comact.Length; i++)
                {
                    data += comact[i].PadRight(10, ' ');
                }
                m = System.Text.Encoding.ASCII.GetBytes(data);
                Head.HEAD = new Byte[1] { (byte)Order_Operations.COMBINECONNECT };
                Head.MESSAGETIME = System.Text.Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff"));
                Head.OLDSEQ = System.Text.Encoding.ASCII.GetBytes("".PadRight(9, ' '));
                Head.NEWSEQ = System.Text.Encoding.ASCII.GetBytes("".PadRight(9, ' '));
                Head.USERID = System.Text.Encoding.ASCII.GetBytes(_UserID.PadRight(18, ' '));
                Head.SOURCECODE = System.Text.Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                Head.ORDER_SRC = System.Text.Encoding.ASCII.GetBytes(_ODRSRC.PadRight(1, ' '));
                Head.LENGTH = BitConverter.GetBytes(System.Convert.ToInt16(m.Length));
                // LENGTH goes out big-endian, so little-endian hosts swap its two bytes; 20 is
                // sent as 0x00 0x14.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(Head.LENGTH);
                }
                b = SockClientParserFunction.StructureToByteArray(Head);
                Byte[] s = new Byte[b.Length + m.Length + 1];
                Array.Copy(b, 0, s, 0, b.Length);
                Array.Copy(m, 0, s, b.Length, m.Length);
                s[s.Length - 1] = (Byte)0x0A;
                b = s;
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return b;
        }
        /// <summary>
        /// Same layout as CombineAck, but the caller supplies the seq. This method does not set the
        /// session prefix; that happens only when Received handles an incoming COMBINECONNECTED.
        /// </summary>
        public Byte[] CombineConnected(string seq)
        {
            Byte[] b = null;
            try
            {
                SockClientParserFunction.SOLNOBEXHead Head = new SockClientParserFunction.SOLNOBEXHead();
                Head.HEAD = new Byte[1] { (byte)Order_Operations.COMBINECONNECTED };
                Head.MESSAGETIME = System.Text.Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff"));
                Head.OLDSEQ = System.Text.Encoding.ASCII.GetBytes(seq.PadRight(9, ' '));
                Head.NEWSEQ = System.Text.Encoding.ASCII.GetBytes(seq.PadRight(9, ' '));
                Head.USERID = System.Text.Encoding.ASCII.GetBytes(_UserID.PadRight(18, ' '));
                Head.SOURCECODE = System.Text.Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                Head.ORDER_SRC = System.Text.Encoding.ASCII.GetBytes(_ODRSRC.PadRight(1, ' '));
                Head.LENGTH = System.BitConverter.GetBytes(System.Convert.ToInt16(0));

                b = SockClientParserFunction.StructureToByteArray(Head);
                Byte[] s = new Byte[b.Length + 1];
                Array.Copy(b, 0, s, 0, b.Length);
                s[s.Length - 1] = (Byte)0x0A;

                b = s;
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return b;
        }
        /// <summary>
        /// Builds an order message and records its local effect. The body fields are padded to
        /// fixed widths, and the data out parameter receives the body alone as text. The seq is the
        /// session prefix plus a zero-padded counter value. Under the lock, exec type "0" adds a
        /// pending row, while "5", "4" and "M" mark an existing row found by date plus network id.
        /// On any exception it returns null, with seq left "" if the failure came before the seq
        /// was formed.
        /// </summary>
        public Byte[] Combine(string PRODUCTKIND, string EXECTYPE, string BROKERID, string ORDERNO, string INVESTORACNO, string INVESTORFLAG, string SUBACT, string COMMODITYID, string BS, string ORDERTYPE, decimal ORDERPRICE, int ORDERQUANTITY, string ORDERCONDITION, string OPENOFFSETFLAG, string NETWORKID, out string seq, out string data)
        {
            Byte[] b = null;
            data = "";
            seq = "";
            try
            {
                SockClientParserFunction.Order ODR = new SockClientParserFunction.Order();
                ODR.TRADEDATE = System.Text.Encoding.ASCII.GetBytes(_Tradedate.PadRight(8, ' '));
                ODR.ORDERTIME = System.Text.Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff"));
                ODR.PRODUCTKIND = System.Text.Encoding.ASCII.GetBytes(PRODUCTKIND.PadRight(1, ' '));
                ODR.EXECTYPE = System.Text.Encoding.ASCII.GetBytes(EXECTYPE.PadRight(1, ' '));
                ODR.BROKERID = System.Text.Encoding.ASCII.GetBytes(BROKERID.PadRight(7, ' '));
                ODR.ORDERNO = System.Text.Encoding.ASCII.GetBytes(ORDERNO.PadRight(5, ' '));
                ODR.INVESTORACNO = System.Text.Encoding.ASCII.GetBytes(INVESTORACNO.PadRight(7, ' '));
                ODR.INVESTORFLAG = System.Text.Encoding.ASCII.GetBytes(INVESTORFLAG.PadRight(1, ' '));
                ODR.SUBACT = System.Text.Encoding.ASCII.GetBytes(SUBACT.PadRight(7, ' '));
                ODR.COMMODITYID = System.Text.Encoding.ASCII.GetBytes(COMMODITYID.PadRight(20, ' '));
                ODR.BS = System.Text.Encoding.ASCII.GetBytes(BS.PadRight(1, ' '));
                // decimal.ToString() follows the current culture's decimal separator, and the text
                // is padded to 11 characters; 123.5 becomes "123.5" plus six spaces.
                ODR.ORDERPRICE = System.Text.Encoding.ASCII.GetBytes(ORDERPRICE.ToString().PadRight(11, ' '));
                // The quantity is padded to 4 characters, so 3 becomes "3" plus three spaces.
                ODR.ORDERQUANTITY = System.Text.Encoding.ASCII.GetBytes(ORDERQUANTITY.ToString().PadRight(4, ' '));
                ODR.ORDERCONDITION = System.Text.Encoding.ASCII.GetBytes(ORDERCONDITION.PadRight(1, ' '));
                ODR.OPENOFFSETFLAG = System.Text.Encoding.ASCII.GetBytes(OPENOFFSETFLAG.PadRight(1, ' '));
                ODR.ORDERTYPE = System.Text.Encoding.ASCII.GetBytes(ORDERTYPE.PadRight(1, ' '));
                ODR.NETWORKID = System.Text.Encoding.ASCII.GetBytes(NETWORKID.PadRight(12, ' '));
                ODR.IP = System.Text.Encoding.ASCII.GetBytes("".PadRight(30, ' '));
                ODR.ORDERKIND = System.Text.Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                // The text holds only the order body, without the header or the terminator byte.
                data = System.Text.Encoding.ASCII.GetString(SockClientParserFunction.StructureToByteArray(ODR));

                // The counter goes up before the prefix check below, so a failed call still uses
                // up a number.
                int nTimes = Interlocked.Increment(ref OrderCurrentSerial);

                // Without a 5-character prefix from COMBINECONNECTED, this throws; the catch
                // reports it and the method returns null.
                if (_seq.Length != 5) throw new Exception("seq error");
                // 序號維持共用的 5 碼 + 自增流水號的 4 碼
                seq = _seq + Function.Int2String(nTimes).PadLeft(4, '0');

                SockClientParserFunction.SOLNOBEXOrder Order = new SockClientParserFunction.SOLNOBEXOrder();
                SockClientParserFunction.SOLNOBEXHead Head = new SockClientParserFunction.SOLNOBEXHead();
                Head.HEAD = new Byte[1] { (byte)Order_Operations.ORDER };
                Head.MESSAGETIME = System.Text.Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff"));
                // The seq goes into both header seq fields unpadded, so it must already fill the
                // 9-character field.
                Head.OLDSEQ = System.Text.Encoding.ASCII.GetBytes(seq);
                Head.NEWSEQ = System.Text.Encoding.ASCII.GetBytes(seq);
                Head.USERID = System.Text.Encoding.ASCII.GetBytes(_UserID.PadRight(18, ' '));
                Head.SOURCECODE = System.Text.Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                Head.ORDER_SRC = System.Text.Encoding.ASCII.GetBytes(_ODRSRC.PadRight(1, ' '));
                // LENGTH is the marshalled size of the order body alone, swapped to big-endian on
                // the next line.
                Head.LENGTH = BitConverter.GetBytes(System.Convert.ToInt16(Marshal.SizeOf(ODR)));

                if (BitConverter.IsLittleEndian) Array.Reverse(Head.LENGTH, 0, 2);

                String Tradedate = _Tradedate;
                Order.Head = Head;
                Order.Order = ODR;
                Order.End = new Byte[1] { 0x0A };
                // The trimmed seq is both the SeqData key and the value handed back to the caller.
                seq = seq.Trim();
                lock (_OrderReply)
                {
                    switch (EXECTYPE)
                    {
                        // A new order becomes a row with status START/ORDERING and RAWSTATUS "1",
                        // registered only by seq. Its network-id entry is added later, when a
                        // message carrying that id arrives. _SeqData.Add, unlike the indexer,
                        // throws if the seq is already present.
                        case "0":
                            DataRow drNew = _OrderReply.NewRow();
                            drNew["TRADEDATE"] = Tradedate;
                            drNew["ORDERNO"] = ORDERNO;
                            drNew["ORDERTIME"] = DateTime.Now.ToString("HH:mm:ss.fff");
                            drNew["BROKERID"] = BROKERID;
                            drNew["INVESTORACNO"] = INVESTORACNO;
                            drNew["SUBACT"] = SUBACT;
                            drNew["BS"] = BS;
                            drNew["PRODUCTID"] = COMMODITYID;
                            drNew["ORDERPRICE"] = ORDERPRICE;
                            drNew["ORDERQTY"] = ORDERQUANTITY;
                            drNew["MATCHQTY"] = 0;
                            drNew["NOMATCHQTY"] = 0;
                            drNew["DELQTY"] = 0;
                            drNew["STATUSCODE"] = START;
                            drNew["ORDERSTATUS"] = ORDERING;
                            drNew["NETWORKID"] = NETWORKID;
                            drNew["PRODUCTKIND"] = PRODUCTKIND;
                            drNew["OPENOFFSETFLAG"] = OPENOFFSETFLAG;
                            drNew["ORDERCONDITION"] = ORDERCONDITION;
                            drNew["ORDERTYPE"] = ORDERTYPE;
                            drNew["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                            drNew["SEQ"] = seq;
                            // MULTIPLEKIND is computed only for product kinds "3" and "4"; every
                            // other kind gets "".
                            drNew["MULTIPLEKIND"] = (PRODUCTKIND == "3" || PRODUCTKIND == "4") ? Function.getMultipleKind(drNew["PRODUCTKIND"].ToString(), COMMODITYID) : "";
                            drNew["SOURCECODE"] = _SourceCode;
                            drNew["ORDER_SRC"] = _ODRSRC;
                            drNew["RAWSTATUS"] = "1";
                            _OrderReply.Rows.Add(drNew);
                            _SeqData.Add(seq, drNew);
                            break;
                        // Reduce, cancel and change update only a row already tracked under this
                        // date and network id. If none is tracked, the state is unchanged but the
                        // message is still built and returned.
                        case "5":
                            DataRow drDelete;
                            _NetWorkidData.TryGetValue(Tradedate + NETWORKID, out drDelete);
                            DataRow[] drArrDelete = (drDelete == null) ? new DataRow[] { } : new DataRow[] { drDelete };
                            if (drArrDelete.Length != 0)
                            {
                                drArrDelete[0].BeginEdit();
                                // RAWSTATUS is overwritten with "1", which restarts the row's
                                // message history for this request.
                                drArrDelete[0]["OrderStatus"] = ORDERINGDEL;
                                drArrDelete[0]["RAWSTATUS"] = "1";
                                drArrDelete[0]["SOURCECODE"] = _SourceCode;
                                drArrDelete[0].EndEdit();
                            }
                            break;
                        case "4":
                            DataRow drCancel;
                            _NetWorkidData.TryGetValue(Tradedate + NETWORKID, out drCancel);
                            DataRow[] drArrCancel = (drCancel == null) ? new DataRow[] { } : new DataRow[] { drCancel };
                            if (drArrCancel.Length != 0)
                            {
                                drArrCancel[0].BeginEdit();
                                drArrCancel[0]["RAWSTATUS"] = "1";
                                drArrCancel[0]["ORDERSTATUS"] = ORDERINGCANCEL;
                                drArrCancel[0]["SOURCECODE"] = _SourceCode;
                                drArrCancel[0].EndEdit();
                            }
                            break;
                        // A change also takes the new ORDERTYPE; the new price is written later by
                        // the reply handlers.
                        case "M":
                            DataRow drChange;
                            _NetWorkidData.TryGetValue(Tradedate + NETWORKID, out drChange);
                            DataRow[] drArrChange = (drChange == null) ? new DataRow[] { } : new DataRow[] { drChange };
                            if (drArrChange.Length != 0)
                            {
                                drArrChange[0].BeginEdit();
                                drArrChange[0]["ORDERSTATUS"] = ORDERINGCHANGE;
                                drArrChange[0]["RAWSTATUS"] = "1";
                                drArrChange[0]["SOURCECODE"] = _SourceCode;
                                drArrChange[0]["ORDERTYPE"] = ORDERTYPE;
                                drArrChange[0].EndEdit();
                            }
                            break;
                    }
                }
                // The whole struct is serialized, header, body and the 0x0A end byte, into the
                // returned message.
                b = SockClientParserFunction.StructureToByteArray(Order);
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return b;
        }
        /// <summary>
        /// Signed-message layout: header, combined data, ID padded to 15, certificate serial,
        /// signature, then 0x0A. The seq is encoded exactly as given. LENGTH counts the four body
        /// parts but neither the header nor the terminator; for example 100+15+16+344 = 475 goes
        /// out as 0x01 0xDB. A body over 65535 bytes overflows ToUInt16, which ends in Error and a
        /// null return.
        /// </summary>
        public Byte[] CombineCA(string CombinedDATA, string Signature, string ID, string CertSerial, string seq)
        {
            Byte[] b = null;
            try
            {
                byte[] combined = System.Text.Encoding.ASCII.GetBytes(CombinedDATA);
                byte[] signid = System.Text.Encoding.ASCII.GetBytes(ID.PadRight(15, ' '));
                byte[] signCertSerial = System.Text.Encoding.ASCII.GetBytes(CertSerial);
                byte[] signdata = System.Text.Encoding.ASCII.GetBytes(Signature);

                SockClientParserFunction.SOLNOBEXHead Head = new SockClientParserFunction.SOLNOBEXHead();
                Head.HEAD = new Byte[1] { (byte)Order_Operations.COMBINECA };
                Head.MESSAGETIME = System.Text.Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff"));
                Head.OLDSEQ = System.Text.Encoding.ASCII.GetBytes(seq);
                Head.NEWSEQ = System.Text.Encoding.ASCII.GetBytes(seq);
                Head.USERID = System.Text.Encoding.ASCII.GetBytes(_UserID.PadRight(18, ' '));
                Head.SOURCECODE = System.Text.Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                Head.ORDER_SRC = System.Text.Encoding.ASCII.GetBytes(_ODRSRC.PadRight(1, ' '));
                int l = signid.Length + signCertSerial.Length + combined.Length + signdata.Length;
                Head.LENGTH = BitConverter.GetBytes(System.Convert.ToUInt16(l));

                if (BitConverter.IsLittleEndian) Array.Reverse(Head.LENGTH, 0, 2);

                byte[] headData = SockClientParserFunction.StructureToByteArray(Head);
                List<byte> plist = new List<byte>();
                plist.AddRange(headData);
                plist.AddRange(combined);
                plist.AddRange(signid);
                plist.AddRange(signCertSerial);
                plist.AddRange(signdata);

                plist.AddRange(new byte[] { (byte)0x0A });
                b = plist.ToArray();

            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return b;

        }

        /// <summary>
        /// Same as CombineCA, except that Testmode and CN (padded to 50) sit between the serial and
        /// the signature. The AddRange order below is the wire order, and LENGTH includes both
        /// extra parts.
        /// </summary>
        public Byte[] CombineCANew(string CombinedDATA, string Signature, string ID, string CertSerial, string seq, string Testmode, string CN)
        {
            Byte[] b = null;
            try
            {
                byte[] combined = System.Text.Encoding.ASCII.GetBytes(CombinedDATA);
                byte[] signid = System.Text.Encoding.ASCII.GetBytes(ID.PadRight(15, ' '));
                byte[] signCertSerial = System.Text.Encoding.ASCII.GetBytes(CertSerial);
                byte[] signTestmode = System.Text.Encoding.ASCII.GetBytes(Testmode);
                byte[] signCN = System.Text.Encoding.ASCII.GetBytes(CN.PadRight( 50,' '));
                byte[] signdata = System.Text.Encoding.ASCII.GetBytes(Signature);

                SockClientParserFunction.SOLNOBEXHead Head = new SockClientParserFunction.SOLNOBEXHead();
                Head.HEAD = new Byte[1] { (byte)Order_Operations.COMBINECANEW };
                Head.MESSAGETIME = System.Text.Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff"));
                Head.OLDSEQ = System.Text.Encoding.ASCII.GetBytes(seq);
                Head.NEWSEQ = System.Text.Encoding.ASCII.GetBytes(seq);
                Head.USERID = System.Text.Encoding.ASCII.GetBytes(_UserID.PadRight(18, ' '));
                Head.SOURCECODE = System.Text.Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                Head.ORDER_SRC = System.Text.Encoding.ASCII.GetBytes(_ODRSRC.PadRight(1, ' '));
                int l = signid.Length + signCertSerial.Length + combined.Length + signdata.Length + signTestmode.Length + signCN.Length;
                Head.LENGTH = BitConverter.GetBytes(System.Convert.ToUInt16(l));

                if (BitConverter.IsLittleEndian) Array.Reverse(Head.LENGTH, 0, 2);

                byte[] headData = SockClientParserFunction.StructureToByteArray(Head);
                List<byte> plist = new List<byte>();
                plist.AddRange(headData);
                plist.AddRange(combined);
                plist.AddRange(signid);
                plist.AddRange(signCertSerial);
                plist.AddRange(signTestmode);
                plist.AddRange(signCN);
                plist.AddRange(signdata);

                plist.AddRange(new byte[] { (byte)0x0A });
                b = plist.ToArray();

            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return b;

        }

        /// <summary>
        /// Copies every column value from Src, the second argument, into Des, the first. Both rows
        /// come from the same table, so their column counts match. Callers pass a fresh detached
        /// NewRow as the first argument.
        /// The event then carries a snapshot that stays readable after the live row leaves the
        /// table.
        /// </summary>
        private void CopySrcToDesRow(DataRow Des, DataRow Src)
        {
            for (int i = 0; i < Src.ItemArray.Length; i++)
            {
                Des[i] = Src[i];
            }
        }

        private bool getRawStatus( string RawStatus)
        {
            return true;
        }
        // 回應內容-委託
        private ReplyObject ReceivedOrder(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            // Handles an ORDER message. Unlike the other handlers, it parses the whole buffer,
            // header included, as SOLNOBEXOrder. A found row gets its time, price, network id,
            // source, kind, IP and a fresh RAWSTATUS "1". An unknown order not held in DelTmp
            // becomes a new pending row. ReplyDr is the live row itself, not a copy, so later
            // changes to the row show through it.
            ReplyObject result = new ReplyObject();
            try
            {
                result.OldSeq = seq;
                result.NewSeq = NewSeq;

                SockClientParserFunction.SOLNOBEXOrder OdrReply = new SockClientParserFunction.SOLNOBEXOrder();
                ParserStruct<SockClientParserFunction.SOLNOBEXOrder>.ByteArrayToStructure(buffer, ref OdrReply);
                SockClientParserFunction.Order odr = OdrReply.Order;
                SockClientParserFunction.SOLNOBEXHead Head = OdrReply.Head;


                string so_messageTime = System.Text.Encoding.ASCII.GetString(Head.MESSAGETIME);
                string so_OldSeq = System.Text.Encoding.ASCII.GetString(Head.OLDSEQ);
                string so_NewSeq = System.Text.Encoding.ASCII.GetString(Head.NEWSEQ);
                string so_UserId = System.Text.Encoding.ASCII.GetString(Head.USERID);
                string so_SourceCode = System.Text.Encoding.ASCII.GetString(Head.SOURCECODE);
                string so_orderSrc = System.Text.Encoding.ASCII.GetString(Head.ORDER_SRC);
                string so_Length = System.Text.Encoding.ASCII.GetString(Head.LENGTH);

                string PRODUCTKIND = System.Text.Encoding.ASCII.GetString(odr.PRODUCTKIND);
                string Exectype = System.Text.Encoding.ASCII.GetString(odr.EXECTYPE);
                string BROKERID = System.Text.Encoding.ASCII.GetString(odr.BROKERID);
                string ORDERNO = System.Text.Encoding.ASCII.GetString(odr.ORDERNO);
                string INVESTORACNO = System.Text.Encoding.ASCII.GetString(odr.INVESTORACNO);
                string SUBACT = System.Text.Encoding.ASCII.GetString(odr.SUBACT);
                string COMMODITYID = System.Text.Encoding.ASCII.GetString(odr.COMMODITYID);
                string BS = System.Text.Encoding.ASCII.GetString(odr.BS);
                string ORDERPRICE = System.Text.Encoding.ASCII.GetString(odr.ORDERPRICE);
                string ORDERQUANTITY = System.Text.Encoding.ASCII.GetString(odr.ORDERQUANTITY);
                string ORDERCONDITION = System.Text.Encoding.ASCII.GetString(odr.ORDERCONDITION);
                string OPENOFFSETFLAG = System.Text.Encoding.ASCII.GetString(odr.OPENOFFSETFLAG);
                string ORDERTYPE = System.Text.Encoding.ASCII.GetString(odr.ORDERTYPE);
                string NETWORKID = System.Text.Encoding.ASCII.GetString(odr.NETWORKID);
                string IP = System.Text.Encoding.ASCII.GetString(odr.IP);
                string ORDERKIND = System.Text.Encoding.ASCII.GetString(odr.ORDERKIND);
                // The trade date comes from the order body and, untrimmed, forms the network-id
                // key.
                string strTRADEDATE = System.Text.Encoding.ASCII.GetString(odr.TRADEDATE);

                lock (_OrderReply)
                {
                    DataRow[] dr;

                    DataRow drfind;
                    string strKey = "";
                    if (Exectype == "0")
                    {
                        // 第一次的回應取 seq, 之後才取 網路單號 (因為第一次時, NETWORKID還是寫入空白)
                        if (so_OldSeq.Trim() != "")
                        {
                            _SeqData.TryGetValue(so_OldSeq.Trim(), out drfind);
                            if (drfind == null)
                            {
                                _NetWorkidData.TryGetValue(strTRADEDATE + NETWORKID, out drfind);
                            }
                        }
                        else
                        {
                            _NetWorkidData.TryGetValue(strTRADEDATE + NETWORKID, out drfind);
                        }
                    }
                    else
                    {
                        _NetWorkidData.TryGetValue(strTRADEDATE + NETWORKID, out drfind);
                    }

                    if (drfind == null)
                    {
                        dr = new DataRow[] { };
                    }
                    else
                    {
                        dr = new DataRow[] { drfind };
                    };

                    if (dr.Length != 0)
                    {
                        dr[0].BeginEdit();
                        // ORDERTIME is taken from the local clock, not from the message.
                        // ORDERPRICE arrives as text and is converted by the decimal column, which
                        // throws on non-numeric content.
                        dr[0]["ORDERTIME"] = DateTime.Now.ToString("HH:mm:ss.fff");
                        dr[0]["ORDERPRICE"] = ORDERPRICE;
                        dr[0]["NETWORKID"] = NETWORKID;
                        dr[0]["SOURCECODE"] = so_SourceCode;
                        dr[0]["ORDERKIND"] = ORDERKIND;
                        dr[0]["ORDER_SRC"] = so_orderSrc;
                        dr[0]["IP"] = IP;
                        // Overwriting RAWSTATUS drops any reply, match or error markers the row
                        // had collected.
                        dr[0]["RAWSTATUS"] = "1";
                        dr[0].EndEdit();
                        result.ReplyDr = dr[0];

                        // 不要每一次的回復，都(=如修改等變更動作)重新記表此次網路單號
                        if (Exectype == "0")
                        {
                            // The key is registered only when the network id is not blank, so a
                            // blank id never becomes a lookup key.
                            if (NETWORKID.Trim().Length > 0) _NetWorkidData[strTRADEDATE + NETWORKID] = drfind;
                        }
                    }
                    else
                    {
                        //* 是否自 _DelTmp 中移除
                        bool blnIsExist = _DelTmp.ContainsKey(strTRADEDATE + NETWORKID);
                        // _DelTmp 認為是 "已刪改成功 或 已成交入帳" => 才會擺放在裡面
                        if (!blnIsExist)
                        {
                            // ORDERNO keeps its "" default here, and MDATE is set to "" instead of
                            // a timestamp as in the other handlers.
                            drfind = _OrderReply.NewRow();
                            drfind["TRADEDATE"] = strTRADEDATE;
                            drfind["ORDERTIME"] = DateTime.Now.ToString("HH:mm:ss.fff");
                            drfind["INVESTORACNO"] = INVESTORACNO;
                            drfind["BS"] = BS;
                            drfind["PRODUCTKIND"] = PRODUCTKIND;
                            drfind["PRODUCTID"] = COMMODITYID;
                            drfind["ORDERPRICE"] = ORDERPRICE;
                            drfind["ORDERQTY"] = ORDERQUANTITY;
                            drfind["STATUSCODE"] = START;
                            drfind["ORDERSTATUS"] = ORDERING;
                            drfind["NETWORKID"] = NETWORKID;
                            drfind["PRODUCTKIND"] = PRODUCTKIND;
                            drfind["OPENOFFSETFLAG"] = OPENOFFSETFLAG;
                            drfind["ORDERTYPE"] = ORDERTYPE;
                            drfind["ORDERCONDITION"] = ORDERCONDITION;
                            drfind["SEQ"] = so_OldSeq.Trim();
                            drfind["MDATE"] = "";
                            drfind["MULTIPLEKIND"] = (PRODUCTKIND == "3" || PRODUCTKIND == "4") ? Function.getMultipleKind(drfind["PRODUCTKIND"].ToString(), COMMODITYID) : "";
                            drfind["SOURCECODE"] = so_SourceCode;
                            drfind["BROKERID"] = BROKERID;
                            drfind["ORDERKIND"] = ORDERKIND;
                            drfind["ORDER_SRC"] = so_orderSrc;
                            drfind["IP"] = IP;
                            drfind["RAWSTATUS"] = "1";
                            _OrderReply.Rows.Add(drfind);
                            result.ReplyDr = drfind;
                            if (so_OldSeq.Trim() != "")
                            {
                                _SeqData[so_OldSeq.Trim()] = drfind;
                            }

                            if (NETWORKID.Trim().Length > 0) _NetWorkidData[strTRADEDATE + NETWORKID] = drfind;
                        }
                        else
                        {
                            // An order that has already finished returns its stored snapshot,
                            // unchanged.
                            result.ReplyDr = _DelTmp[strTRADEDATE + NETWORKID];
                        }

                    }
                }
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return result;
        }
        // 處理常規的收送
        private ReplyObject ReceivedReply(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            // Handles a REPLY whose exec type is not "4" or "5". It finds the row, overwrites the
            // order fields, recomputes NOMATCHQTY and status, appends "2" to RAWSTATUS, and
            // returns a detached copy. It then moves a fully done row into DelTmp. Blank or
            // non-numeric price or quantity fields make Parse throw, and the catch leaves ReplyDr
            // null.
            ReplyObject result = new ReplyObject();
            try
            {
                result.OldSeq = seq;
                result.NewSeq = NewSeq;

                SockClientParserFunction.Reply Reply = new SockClientParserFunction.Reply();
                // Parsing starts after the fixed header, at HEADER_LENGTH.
                ParserStruct<SockClientParserFunction.Reply>.ByteArrayToStructure(buffer, HEADER_LENGTH, ref Reply);
                string NETWORKID = System.Text.Encoding.ASCII.GetString(Reply.NETWORKID);
                string PRODUCTKIND = System.Text.Encoding.ASCII.GetString(Reply.PRODUCTKIND);
                string INVESTORACNO = System.Text.Encoding.ASCII.GetString(Reply.INVESTORACNO);
                string Exectype = System.Text.Encoding.ASCII.GetString(Reply.EXECTYPE);
                // Subscribers can read the exec type from the result to tell a new-order reply
                // from a change reply.
                result.Exectype = Exectype;
                string ORDERNO = System.Text.Encoding.ASCII.GetString(Reply.ORDERNO);
                string BS = System.Text.Encoding.ASCII.GetString(Reply.BS);
                string COMMODITYID = System.Text.Encoding.ASCII.GetString(Reply.COMMODITYID);
                string ORDERTYPE = System.Text.Encoding.ASCII.GetString(Reply.ORDERTYPE);
                decimal ORDERPRICE = decimal.Parse(System.Text.Encoding.ASCII.GetString(Reply.ORDERPRICE));
                int ORDERQUANTITY = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.ORDERQUANTITY));
                int AFTERQUANTITY = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.AFTERQUANTITY));
                int BEFOREQUANTITY = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.BEFOREQUANTITY));
                string OPENOFFSETFLAG = System.Text.Encoding.ASCII.GetString(Reply.OPENOFFSETFLAG);
                string ORDERCONDITION = System.Text.Encoding.ASCII.GetString(Reply.ORDERCONDITION);
                string BROKERID = System.Text.Encoding.ASCII.GetString(Reply.BROKERID);
                string TRADEDATE = System.Text.Encoding.ASCII.GetString(Reply.TRADEDATE);
                string ORDERTIME = System.Text.Encoding.ASCII.GetString(Reply.ORDERTIME);
                string ORDERKIND = System.Text.Encoding.ASCII.GetString(Reply.ORDERKIND);
                // Turns "093015123" into "09:30:15.123" and a 6-to-8-character value into
                // "09:30:15". Fewer than 6 characters makes Substring throw.
                if (ORDERTIME.Length >= 9)
                    ORDERTIME = ORDERTIME.Substring(0, 2) + ":" + ORDERTIME.Substring(2, 2) + ":" + ORDERTIME.Substring(4, 2) + "." + ORDERTIME.Substring(6, 3);
                else
                    ORDERTIME = ORDERTIME.Substring(0, 2) + ":" + ORDERTIME.Substring(2, 2) + ":" + ORDERTIME.Substring(4, 2);
                // 期權Q版錯誤碼因為其 StatusCode 是 3 字碼，故還不夠長度能存 4字碼，所以先不使用異常回報

                seq = seq.Trim();

                lock (_OrderReply)
                {
                    DataRow[] dr;
                    DataRow drfind;
                    // For a new-order reply, the row is looked up by seq first, because the
                    // network id may not be registered yet. For other exec types only the
                    // date-plus-network-id key is used.
                    if (Exectype == "0")
                    {
                        if (seq.Trim() != "")
                        {
                            _SeqData.TryGetValue(seq.Trim(), out drfind);
                            if (drfind == null)
                            {
                                _NetWorkidData.TryGetValue(TRADEDATE + NETWORKID, out drfind);
                            }
                        }
                        else
                        {
                            _NetWorkidData.TryGetValue(TRADEDATE + NETWORKID, out drfind);
                        }
                    }
                    else
                    {
                        _NetWorkidData.TryGetValue(TRADEDATE + NETWORKID, out drfind);
                    }

                    if (drfind == null)
                    {
                        dr = new DataRow[] { };
                    }
                    else
                    {
                        dr = new DataRow[] { drfind };
                    }

                    if (dr.Length != 0)
                    {
                        string StatusCode = dr[0]["STATUSCODE"].ToString();

                        dr[0].BeginEdit();
                        dr[0]["ORDERNO"] = ORDERNO;
                        dr[0]["TRADEDATE"] = TRADEDATE;

                        dr[0]["ORDERQTY"] = ORDERQUANTITY; //QUICK 更新，舊Q版不更新該欄位
                        dr[0]["ORDERTIME"] = ORDERTIME;
                        dr[0]["ORDERPRICE"] = ORDERPRICE;


                        // Match, delete and error handlers append "E" when they reach a row that
                        // has no reply marker "2" yet. Without "E", the exchange's AFTERQUANTITY
                        // is taken as the unmatched quantity. With "E", it is rebuilt from the
                        // row's own counts and clamped at 0: ORDERQTY 10, MATCHQTY 4 and DELQTY 2
                        // give 4, while 10, 8 and 4 give -2, which becomes 0.
                        if (!dr[0]["RAWSTATUS"].ToString().Contains("E"))
                        {
                            dr[0]["NOMATCHQTY"] = AFTERQUANTITY;
                        }
                        else
                        {
                            if (((int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] - (int)dr[0]["DELQTY"]) < 0)
                                dr[0]["NOMATCHQTY"] = 0;
                            else
                                dr[0]["NOMATCHQTY"] = (int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] - (int)dr[0]["DELQTY"];
                        }

                        dr[0]["PRODUCTKIND"] = PRODUCTKIND;
                        dr[0]["BROKERID"] = BROKERID;
                        dr[0]["OPENOFFSETFLAG"] = OPENOFFSETFLAG.Trim();
                        dr[0]["ORDERTYPE"] = ORDERTYPE;
                        dr[0]["ORDERCONDITION"] = ORDERCONDITION;
                        dr[0]["SEQ"] = seq.Trim();
                        // A row whose STATUSCODE is "ERRDS48" keeps its status and code; only the
                        // other fields are refreshed.
                        if (dr[0]["STATUSCODE"].ToString() != "ERRDS48")
                            if (!dr[0]["RAWSTATUS"].ToString().Contains("E"))
                            {
                                // Normal path: "0" confirms the order, and "M" becomes a confirmed
                                // change, or MATCHED when ORDERQTY minus MATCHQTY is not positive
                                // (5 ordered, 5 matched gives MATCHED). Other exec types leave the
                                // status alone.
                                switch (Exectype)
                                {
                                    case "0":
                                        dr[0]["ORDERSTATUS"] = ORDERED;
                                        dr[0]["STATUSCODE"] = ORDERED_CODE;
                                        break;
                                    case "M":
                                        if (((int)dr[0]["MATCHQTY"]) > 0)
                                        {
                                            if ((int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] > 0)
                                            {
                                                dr[0]["ORDERSTATUS"] = ORDEREDCHANGE;
                                                dr[0]["STATUSCODE"] = ORDEREDCHANGE_CODE;
                                            }
                                            else
                                            {
                                                dr[0]["ORDERSTATUS"] = MATCHED;
                                                dr[0]["STATUSCODE"] = MATCHED_CODE;
                                            }
                                        }
                                        else
                                        {
                                            dr[0]["ORDERSTATUS"] = ORDEREDCHANGE;
                                            dr[0]["STATUSCODE"] = ORDEREDCHANGE_CODE;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // After out-of-order messages, the status is rebuilt from
                                // quantities and the order condition. For "0" with "R": partial,
                                // full or ordered by matched quantity. With "I" or "F": cancelled
                                // unless fully matched, so 10 ordered and 3 matched gives
                                // ORDEREDCANCEL. Any other condition keeps the status.
                                switch (Exectype)
                                {
                                    case "0":
                                        switch (ORDERCONDITION)
                                        {
                                            case "R":
                                                if (((int)dr[0]["MATCHQTY"]) > 0)
                                                {
                                                    if ((int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] > 0)
                                                    {
                                                        dr[0]["ORDERSTATUS"] = MATCHEDPART;
                                                        dr[0]["STATUSCODE"] = MATCHEDPART_CODE;
                                                    }
                                                    else
                                                    {
                                                        dr[0]["ORDERSTATUS"] = MATCHED;
                                                        dr[0]["STATUSCODE"] = MATCHED_CODE;
                                                    }
                                                }
                                                else
                                                {
                                                    dr[0]["ORDERSTATUS"] = ORDERED;
                                                    dr[0]["STATUSCODE"] = ORDERED_CODE;
                                                }
                                                break;
                                            case "I":
                                            case "F":
                                                if (((int)dr[0]["MATCHQTY"]) > 0)
                                                {
                                                    if ((int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] > 0)
                                                    {
                                                        dr[0]["ORDERSTATUS"] = ORDEREDCANCEL;
                                                        dr[0]["STATUSCODE"] = ORDEREDCANCEL_CODE;
                                                    }
                                                    else
                                                    {
                                                        dr[0]["ORDERSTATUS"] = MATCHED;
                                                        dr[0]["STATUSCODE"] = MATCHED_CODE;
                                                    }
                                                }
                                                else
                                                {
                                                    dr[0]["ORDERSTATUS"] = ORDEREDCANCEL;
                                                    dr[0]["STATUSCODE"] = ORDEREDCANCEL_CODE;
                                                }
                                                break;
                                        }
                                        break;
                                    // For a change with "I" or "F", an exactly fully matched order
                                    // becomes MATCHED and any other becomes cancelled. For other
                                    // conditions it is MATCHED only with matches that cover the
                                    // whole quantity, otherwise a confirmed change.
                                    case "M":
                                        switch (ORDERCONDITION)
                                        {
                                            case "I":
                                            case "F":
                                                if ((int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] == 0)
                                                {
                                                    dr[0]["ORDERSTATUS"] = MATCHED;
                                                    dr[0]["STATUSCODE"] = MATCHED_CODE;
                                                }
                                                else
                                                {
                                                    dr[0]["ORDERSTATUS"] = ORDEREDCANCEL;
                                                    dr[0]["STATUSCODE"] = ORDEREDCANCEL_CODE;
                                                }
                                                break;
                                            default:
                                                if (((int)dr[0]["MATCHQTY"]) > 0)
                                                {
                                                    if ((int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] == 0)
                                                    {
                                                        dr[0]["ORDERSTATUS"] = MATCHED;
                                                        dr[0]["STATUSCODE"] = MATCHED_CODE;
                                                    }
                                                    else
                                                    {
                                                        dr[0]["ORDERSTATUS"] = ORDEREDCHANGE;
                                                        dr[0]["STATUSCODE"] = ORDEREDCHANGE_CODE;
                                                    }
                                                }
                                                else
                                                {
                                                    dr[0]["ORDERSTATUS"] = ORDEREDCHANGE;
                                                    dr[0]["STATUSCODE"] = ORDEREDCHANGE_CODE;
                                                }
                                                break;
                                        }
                                        break;
                                }
                            }

                        dr[0]["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);

                        dr[0]["NETWORKID"] = NETWORKID;
                        dr[0]["ORDERKIND"] = ORDERKIND;
                        // RAWSTATUS grows as a history string: an order sent here goes from "1" to
                        // "12", and a second reply makes it "122".
                        dr[0]["RAWSTATUS"] += "2";// 2: is reply
                        dr[0].EndEdit();

                        // 不要每一次的回復，都重新記表此次網路單號
                        if (Exectype == "0")
                        {
                            if (NETWORKID.Trim().Length > 0) _NetWorkidData[TRADEDATE + NETWORKID] = drfind;
                        }

                        // The copy is taken after EndEdit so subscribers get this moment's values
                        // even if the live row leaves the table below.
                        result.ReplyDr = _OrderReply.NewRow();
                        CopySrcToDesRow(result.ReplyDr, dr[0]);

                        if (!dr[0]["RAWSTATUS"].ToString().Contains("E"))
                        {
                            // Exactly "12" or "2" means this is the first reply to the row, which
                            // stays in the book. On later replies, a row with nothing unmatched
                            // and an ORDERTYPE other than "M" moves to DelTmp and out of both maps
                            // and the table.
                            if (dr[0]["RAWSTATUS"].ToString() != "12" && dr[0]["RawStatus"].ToString() != "2")
                            {
                                if ((int)dr[0]["NOMATCHQTY"] == 0 && dr[0]["RAWSTATUS"].ToString().Contains("2") &&
                                    ORDERTYPE != "M")
                                {
                                    _DelTmp[TRADEDATE + NETWORKID] = result.ReplyDr;
                                    _SeqData.Remove(seq.Trim());
                                    _NetWorkidData.Remove(TRADEDATE + NETWORKID);
                                    _OrderReply.Rows.Remove(dr[0]);
                                }
                            }
                        }
                        else
                        {
                            // After out-of-order messages, the snapshot is stored in DelTmp but
                            // the live row stays in the table and maps. Lookups check the maps
                            // first, so they keep finding the live row.
                            if ((int)dr[0]["NOMATCHQTY"] == 0 && dr[0]["RAWSTATUS"].ToString().Contains("2"))
                            {
                                _DelTmp[TRADEDATE + NETWORKID] = result.ReplyDr;
                            }
                        }
                    }
                    else
                    {
                        //* 是否自 _DelTmp 中移除
                        bool blnIsExist = _DelTmp.ContainsKey(TRADEDATE + NETWORKID);
                        // _DelTmp 認為是 "已刪改成功 或 已成交入帳" => 才會擺放在裡面
                        if (!blnIsExist)
                        {
                            // A reply for an untracked order becomes a new row. NOMATCHQTY comes
                            // from AFTERQUANTITY, MATCHQTY and DELQTY keep their 0 defaults, and
                            // the status follows the exec type below.
                            dr = new DataRow[1];
                            dr[0] = _OrderReply.NewRow();
                            dr[0]["ORDERNO"] = ORDERNO;
                            dr[0]["TRADEDATE"] = TRADEDATE;
                            dr[0]["ORDERTIME"] = ORDERTIME;
                            dr[0]["INVESTORACNO"] = INVESTORACNO;
                            dr[0]["BS"] = BS;
                            dr[0]["PRODUCTID"] = COMMODITYID;
                            dr[0]["ORDERPRICE"] = ORDERPRICE;
                            dr[0]["ORDERQTY"] = ORDERQUANTITY;
                            dr[0]["NOMATCHQTY"] = AFTERQUANTITY;
                            dr[0]["STATUSCODE"] = "";
                            dr[0]["NETWORKID"] = NETWORKID;
                            dr[0]["PRODUCTKIND"] = PRODUCTKIND;
                            dr[0]["OPENOFFSETFLAG"] = OPENOFFSETFLAG;
                            dr[0]["ORDERTYPE"] = ORDERTYPE;
                            dr[0]["ORDERCONDITION"] = ORDERCONDITION;
                            dr[0]["NETWORKID"] = NETWORKID;
                            dr[0]["SEQ"] = seq;
                            dr[0]["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                            dr[0]["MULTIPLEKIND"] = (PRODUCTKIND == "3" || PRODUCTKIND == "4") ? Function.getMultipleKind(dr[0]["PRODUCTKIND"].ToString(), COMMODITYID) : "";
                            dr[0]["ORDERKIND"] = ORDERKIND;
                            dr[0]["BROKERID"] = BROKERID;

                            #region Edit ORDERSTATUS & Statuscode
                            switch (Exectype)
                            {
                                case "0":
                                    dr[0]["ORDERSTATUS"] = ORDERED;
                                    dr[0]["STATUSCODE"] = ORDERED_CODE;
                                    break;
                                case "5":
                                    dr[0]["ORDERSTATUS"] = ORDERINGDEL;
                                    dr[0]["Statuscode"] = ORDEREDDEL_CODE;
                                    break;
                                case "4":
                                    dr[0]["ORDERSTATUS"] = ORDERINGCANCEL;
                                    dr[0]["STATUSCODE"] = ORDEREDCHANGE_CODE;
                                    break;
                                case "M":
                                    dr[0]["ORDERSTATUS"] = ORDEREDCHANGE;
                                    dr[0]["STATUSCODE"] = ""; //歸零
                                    break;
                            }
                            #endregion
                            // RAWSTATUS starts as DBNull, and concatenating DBNull with "2" gives
                            // "2". That is why the check above treats "2" as a first reply.
                            dr[0]["RAWSTATUS"] += "2"; // 2: is reply
                            _OrderReply.Rows.Add(dr[0]);
                            result.ReplyDr = dr[0];
                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr[0];
                            }

                            if (NETWORKID.Trim().Length > 0) _NetWorkidData[TRADEDATE + NETWORKID] = dr[0];
                        }
                        else
                        {
                            // For an order already finished, a late price change is written into
                            // the snapshot and raised through DbUpateRow while the lock is held;
                            // other exec types return the snapshot unchanged.
                            result.ReplyDr = _DelTmp[TRADEDATE + NETWORKID];

                            if (Exectype == "M")
                            {
                                result.ReplyDr["ORDERPRICE"] = ORDERPRICE;
                                onDbUpateRow(result.ReplyDr);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return result;
        }
        /// <summary>
        /// Handles ERROR_REPLY. It looks up by seq and then by network id for every exec type, and
        /// writes STATUSCODE and ORDERSTATUS straight from the message. It appends "5" to RAWSTATUS
        /// and moves the order to DelTmp when nothing is unmatched and a reply has been seen. For
        /// an order already in DelTmp, it updates the snapshot and raises DbUpateRow.
        /// </summary>
        private ReplyObject ReceivedErrorReply(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            ReplyObject result = new ReplyObject();
            try
            {
                result.OldSeq = seq;
                result.NewSeq = NewSeq;
                SockClientParserFunction.ReplyError Reply = new SockClientParserFunction.ReplyError();
                ParserStruct<SockClientParserFunction.ReplyError>.ByteArrayToStructure(buffer, HEADER_LENGTH, ref Reply);
                string NETWORKID = System.Text.Encoding.ASCII.GetString(Reply.NETWORKID);
                string PRODUCTKIND = System.Text.Encoding.ASCII.GetString(Reply.PRODUCTKIND);
                string INVESTORACNO = System.Text.Encoding.ASCII.GetString(Reply.INVESTORACNO);
                string Exectype = System.Text.Encoding.ASCII.GetString(Reply.EXECTYPE);
                result.Exectype = Exectype;
                string ORDERNO = System.Text.Encoding.ASCII.GetString(Reply.ORDERNO);
                string BS = System.Text.Encoding.ASCII.GetString(Reply.BS);
                string COMMODITYID = System.Text.Encoding.ASCII.GetString(Reply.COMMODITYID);
                string ORDERTYPE = System.Text.Encoding.ASCII.GetString(Reply.ORDERTYPE);
                decimal ORDERPRICE = decimal.Parse(System.Text.Encoding.ASCII.GetString(Reply.ORDERPRICE));
                int ORDERQUANTITY = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.ORDERQUANTITY));
                int AFTERQUANTITY = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.AFTERQUANTITY));
                int BEFOREQUANTITY = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.BEFOREQUANTITY));
                string OPENOFFSETFLAG = System.Text.Encoding.ASCII.GetString(Reply.OPENOFFSETFLAG);
                string ORDERCONDITION = System.Text.Encoding.ASCII.GetString(Reply.ORDERCONDITION);
                string BROKERID = System.Text.Encoding.ASCII.GetString(Reply.BROKERID);
                string TRADEDATE = System.Text.Encoding.ASCII.GetString(Reply.TRADEDATE);
                string ORDERTIME = System.Text.Encoding.ASCII.GetString(Reply.ORDERTIME);
                string STATUSCODE = System.Text.Encoding.ASCII.GetString(Reply.STATUSCODE);
                if (ORDERTIME.Length >= 9)
                    ORDERTIME = ORDERTIME.Substring(0, 2) + ":" + ORDERTIME.Substring(2, 2) + ":" + ORDERTIME.Substring(4, 2) + "." + ORDERTIME.Substring(6, 3);
                else
                    ORDERTIME = ORDERTIME.Substring(0, 2) + ":" + ORDERTIME.Substring(2, 2) + ":" + ORDERTIME.Substring(4, 2);
                // ORDERSTATUS is decoded with Encoding.Default instead of ASCII, so its non-ASCII
                // text is kept. The result depends on the platform's default encoding.
                string ORDERSTATUS = System.Text.Encoding.Default.GetString(Reply.ORDERSTATUS);
                string ORDERKIND = System.Text.Encoding.ASCII.GetString(Reply.ORDERKIND);

                seq = seq.Trim();

                lock (_OrderReply)
                {
                    DataRow[] dr;
                    if (seq.Trim() != "")
                    {
                        DataRow drfind;
                        _SeqData.TryGetValue(seq.Trim(), out drfind);
                        if (drfind == null)
                        {
                            _NetWorkidData.TryGetValue(TRADEDATE + NETWORKID, out drfind);
                        }

                        if (drfind == null)
                        {
                            dr = new DataRow[] { };
                        }
                        else
                        {
                            dr = new DataRow[] { drfind };
                        }
                    }
                    else
                    {
                        DataRow drfind;
                        _NetWorkidData.TryGetValue(TRADEDATE + NETWORKID, out drfind);

                        if (drfind == null)
                        {
                            dr = new DataRow[] { };
                        }
                        else
                        {
                            dr = new DataRow[] { drfind };
                        }
                    }

                    if (dr.Length != 0)
                    {
                        string StatusCode = dr[0]["STATUSCODE"].ToString();

                        dr[0].BeginEdit();
                        dr[0]["ORDERNO"] = ORDERNO;
                        dr[0]["TRADEDATE"] = TRADEDATE;
                        dr[0]["ORDERTIME"] = ORDERTIME;
                        dr[0]["NETWORKID"] = NETWORKID;
                        dr[0]["STATUSCODE"] = STATUSCODE;
                        dr[0]["ORDERSTATUS"] = ORDERSTATUS;
                        dr[0]["ORDERKIND"] = ORDERKIND;
                        dr[0]["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                        dr[0]["RAWSTATUS"] += "5";
                        dr[0].EndEdit();
                        result.ReplyDr = _OrderReply.NewRow();
                        CopySrcToDesRow(result.ReplyDr, dr[0]);
                        // A row sent by Combine starts with NOMATCHQTY 0 and RAWSTATUS "1". An
                        // error before any reply makes it "15", which has no "2", so it stays and
                        // becomes "15E". The "E" is added after the copy, so the returned snapshot
                        // does not show it.
                        if ((int)dr[0]["NOMATCHQTY"] == 0 && dr[0]["RAWSTATUS"].ToString().Contains("2"))
                        {
                            _DelTmp[TRADEDATE + NETWORKID] = result.ReplyDr;
                            _SeqData.Remove(seq.Trim());
                            _NetWorkidData.Remove(TRADEDATE + NETWORKID);
                            _OrderReply.Rows.Remove(dr[0]);
                        }
                        else if (!dr[0]["RAWSTATUS"].ToString().Contains("2"))
                        {
                            dr[0]["RAWSTATUS"] += "E";
                        }
                    }
                    else
                    {
                        //* 是否自 _DelTmp 中移除
                        bool blnIsExist = _DelTmp.ContainsKey(TRADEDATE + NETWORKID);
                        // _DelTmp 認為是 "已刪改成功 或 已成交入帳" => 才會擺放在裡面
                        if (!blnIsExist)
                        {
                            // An error for an untracked order creates a row whose RAWSTATUS goes
                            // from DBNull to "5" and then to "5E". ORDERTYPE is not set, and
                            // NOMATCHQTY keeps its 0 default.
                            dr = new DataRow[1];
                            dr[0] = _OrderReply.NewRow();
                            dr[0]["ORDERNO"] = ORDERNO;
                            dr[0]["TRADEDATE"] = TRADEDATE;
                            dr[0]["ORDERTIME"] = ORDERTIME;
                            dr[0]["INVESTORACNO"] = INVESTORACNO;
                            dr[0]["BS"] = BS;
                            dr[0]["PRODUCTID"] = COMMODITYID;
                            dr[0]["NETWORKID"] = NETWORKID;
                            dr[0]["ORDERPRICE"] = ORDERPRICE;
                            dr[0]["ORDERQTY"] = ORDERQUANTITY;
                            dr[0]["PRODUCTKIND"] = PRODUCTKIND;
                            dr[0]["OPENOFFSETFLAG"] = OPENOFFSETFLAG.Trim();
                            dr[0]["ORDERCONDITION"] = ORDERCONDITION;
                            dr[0]["NETWORKID"] = NETWORKID;
                            dr[0]["MULTIPLEKIND"] = (PRODUCTKIND == "3" || PRODUCTKIND == "4") ? Function.getMultipleKind(dr[0]["PRODUCTKIND"].ToString(), COMMODITYID) : "";
                            dr[0]["STATUSCODE"] = STATUSCODE;
                            dr[0]["ORDERSTATUS"] = ORDERSTATUS;
                            dr[0]["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                            dr[0]["SEQ"] = seq.Trim();
                            dr[0]["BROKERID"] = BROKERID;
                            dr[0]["ORDERKIND"] = ORDERKIND;
                            dr[0]["RAWSTATUS"] += "5";
                            if (!dr[0]["RAWSTATUS"].ToString().Contains("2"))
                            {
                                dr[0]["RAWSTATUS"] += "E";
                            }
                            _OrderReply.Rows.Add(dr[0]);
                            result.ReplyDr = dr[0];
                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr[0];
                            }

                            if (NETWORKID.Trim().Length > 0) _NetWorkidData[TRADEDATE + NETWORKID] = dr[0];
                        }
                        else
                        {
                            result.ReplyDr = _DelTmp[TRADEDATE + NETWORKID];

                            #region Edit ORDERSTATUS & Statuscode
                            // The snapshot takes the error code and text, and is raised through
                            // DbUpateRow while the lock is held.
                            result.ReplyDr["STATUSCODE"] = STATUSCODE;
                            result.ReplyDr["ORDERSTATUS"] = ORDERSTATUS;
                            #endregion
                            onDbUpateRow(result.ReplyDr);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return result;
        }
        //成交回報
        private ReplyObject ReceivedMatchReply(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            // Handles MATCH_REPLY. It adds the fill to the row's MATCHQTY, recomputes NOMATCHQTY
            // and status, and appends "4" to RAWSTATUS. It then builds a fill detail row,
            // including both legs, that is copied into ReplyMatchDr and not kept.
            ReplyObject result = new ReplyObject();

            try
            {
                result.OldSeq = seq;
                result.NewSeq = NewSeq;

                SockClientParserFunction.MatchReply Reply = new SockClientParserFunction.MatchReply();

                ParserStruct<SockClientParserFunction.MatchReply>.ByteArrayToStructure(buffer, HEADER_LENGTH, ref Reply);
                string MATCHTIME = System.Text.Encoding.ASCII.GetString(Reply.MATCHTIME);
                string NETWORKID = System.Text.Encoding.ASCII.GetString(Reply.NETWORKID);
                string PRODUCTKIND = System.Text.Encoding.ASCII.GetString(Reply.PRODUCTKIND);
                string BROKERID = System.Text.Encoding.ASCII.GetString(Reply.BROKERID);
                string ORDERNO = System.Text.Encoding.ASCII.GetString(Reply.ORDERNO);
                string INVESTORACNO = System.Text.Encoding.ASCII.GetString(Reply.INVESTORACNO);
                string SUBACT = System.Text.Encoding.ASCII.GetString(Reply.SUBACT);
                // Only the commodity id is trimmed, because it feeds getMultipleKind and
                // getMultipleProductID.
                string COMMODITYID = System.Text.Encoding.ASCII.GetString(Reply.COMMODITYID).Trim();
                string BS = System.Text.Encoding.ASCII.GetString(Reply.BS);
                string ORDERTYPE = System.Text.Encoding.ASCII.GetString(Reply.ORDERTYPE);
                string ORDERCONDITION = System.Text.Encoding.ASCII.GetString(Reply.ORDERCONDITION);
                string OPENOFFSETFLAG = System.Text.Encoding.ASCII.GetString(Reply.OPENOFFSETFLAG);
                decimal MATCHPRICE = decimal.Parse(System.Text.Encoding.ASCII.GetString(Reply.MATCHPRICE));
                int MATCHQUNTITY = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.MATCHQUNTITY));
                string MULTIPLEKIND = (PRODUCTKIND == "3" || PRODUCTKIND == "4") ? Function.getMultipleKind(PRODUCTKIND, COMMODITYID) : "";
                // Elements [0] and [1] of the returned array are read here even when MULTIPLEKIND
                // is "". An array with fewer than two elements ends in the catch, with no order
                // update.
                string PRODUCTID1 = Function.getMultipleProductID(MULTIPLEKIND, COMMODITYID)[0];
                string BS1 = System.Text.Encoding.ASCII.GetString(Reply.BS1);
                decimal MATCHPRICE1 = decimal.Parse(System.Text.Encoding.ASCII.GetString(Reply.MATCHPRICE1));
                int MATCHQUNTITY1 = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.MATCHQUNTITY1));
                string PRODUCTID2 = Function.getMultipleProductID(MULTIPLEKIND, COMMODITYID)[1];
                string BS2 = System.Text.Encoding.ASCII.GetString(Reply.BS2);
                decimal MATCHPRICE2 = decimal.Parse(System.Text.Encoding.ASCII.GetString(Reply.MATCHPRICE2));
                int MATCHQUNTITY2 = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.MATCHQUNTITY2));
                string SEQUENCENO = System.Text.Encoding.ASCII.GetString(Reply.SEQUENCENO);
                string TRADEDATE = System.Text.Encoding.ASCII.GetString(Reply.TRADEDATE);
                // Reformatted the same way as ORDERTIME: "093015123" becomes "09:30:15.123".
                if (MATCHTIME.Length >= 9)
                    MATCHTIME = MATCHTIME.Substring(0, 2) + ":" + MATCHTIME.Substring(2, 2) + ":" + MATCHTIME.Substring(4, 2) + "." + MATCHTIME.Substring(6, 3);
                else
                    MATCHTIME = MATCHTIME.Substring(0, 2) + ":" + MATCHTIME.Substring(2, 2) + ":" + MATCHTIME.Substring(4, 2);
                string ORDERKIND = System.Text.Encoding.ASCII.GetString(Reply.ORDERKIND);

                string ordervalue = "";

                seq = seq.Trim();
                lock (_OrderReply)
                {
                    DataRow[] dr;
                    // 預約的成交會在成交就回來，所以改找當初的seq
                    if (seq.Trim() != "")
                    {
                        DataRow drfind;
                        _SeqData.TryGetValue(seq.Trim(), out drfind);
                        if (drfind == null)
                        {
                            _NetWorkidData.TryGetValue(TRADEDATE + NETWORKID, out drfind);
                        }

                        if (drfind == null)
                        {
                            dr = new DataRow[] { };
                        }
                        else
                        {
                            dr = new DataRow[] { drfind };
                        }
                    }
                    else
                    {
                        DataRow drfind;
                        _NetWorkidData.TryGetValue(TRADEDATE + NETWORKID, out drfind);

                        if (drfind == null)
                        {
                            dr = new DataRow[] { };
                        }
                        else
                        {
                            dr = new DataRow[] { drfind };
                        }
                    }

                    if (dr.Length != 0)
                    {
                        string StatusCode = dr[0]["Statuscode"].ToString();

                        dr[0].BeginEdit();
                        dr[0]["ORDERNO"] = ORDERNO;
                        dr[0]["TRADEDATE"] = TRADEDATE;
                        // Matches accumulate; a row with 3 matched that receives a fill of 2 ends
                        // with 5.
                        dr[0]["MatchQty"] = int.Parse(dr[0]["MATCHQTY"].ToString()) + MATCHQUNTITY;

                        // 正常委託,成交少於委託時，減量之後成交回報，出現還數量以為還在委託的情況
                        if ((int)dr[0]["ORDERQTY"] > 0)
                        {
                            // Unmatched quantity is ORDERQTY minus MATCHQTY minus DELQTY, clamped
                            // at 0: 10-5-2 gives 3, and 10-9-2 gives 0. A row with ORDERQTY 0
                            // keeps its NOMATCHQTY.
                            if (((int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] - (int)dr[0]["DELQTY"]) > 0)
                                dr[0]["NOMATCHQTY"] = (int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] - (int)dr[0]["DELQTY"];
                            else
                                dr[0]["NOMATCHQTY"] = 0;
                        }

                        // The status ignores DELQTY. ORDERQTY 10, MATCHQTY 8 and DELQTY 2 leave
                        // NOMATCHQTY at 0 but the status at MATCHEDPART. A row with ORDERQTY 0
                        // always becomes MATCHED, unless its code is "ERRDS48".
                        if (dr[0]["STATUSCODE"].ToString() != "ERRDS48")
                            if ((int)dr[0]["ORDERQTY"] > 0)
                            {
                                if ((int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] > 0)
                                {
                                    dr[0]["ORDERSTATUS"] = MATCHEDPART;
                                    dr[0]["STATUSCODE"] = MATCHEDPART_CODE;
                                }
                                else
                                {
                                    dr[0]["ORDERSTATUS"] = MATCHED;
                                    dr[0]["STATUSCODE"] = MATCHED_CODE;
                                }
                            }
                            else
                            {
                                dr[0]["ORDERSTATUS"] = MATCHED;
                                dr[0]["STATUSCODE"] = MATCHED_CODE;
                            }
                        dr[0]["BROKERID"] = BROKERID;
                        dr[0]["NETWORKID"] = NETWORKID;
                        dr[0]["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                        dr[0]["ORDERKIND"] = ORDERKIND;
                        dr[0]["OPENOFFSETFLAG"] = OPENOFFSETFLAG;
                        // 20090930 - Set RawStatus
                        dr[0]["RAWSTATUS"] += "4";// 4: is matchReply
                        dr[0].EndEdit();
                        result.ReplyDr = _OrderReply.NewRow();
                        CopySrcToDesRow(result.ReplyDr, dr[0]);

                        // The same rule as the other handlers: with nothing unmatched and a reply
                        // seen, the snapshot moves to DelTmp. Without a reply yet, "E" is appended
                        // after the copy is taken.
                        if ((int)dr[0]["NOMATCHQTY"] == 0 && dr[0]["RAWSTATUS"].ToString().Contains("2"))
                        {
                            _DelTmp[TRADEDATE + NETWORKID] = result.ReplyDr;
                            _SeqData.Remove(seq.Trim());
                            _NetWorkidData.Remove(TRADEDATE + NETWORKID);
                            _OrderReply.Rows.Remove(dr[0]);
                        }
                        else if (!dr[0]["RAWSTATUS"].ToString().Contains("2"))
                        {
                            dr[0]["RAWSTATUS"] += "E";
                        }
                    }
                    else
                    {
                        //* 是否自 _DelTmp 中移除
                        bool blnIsExist = _DelTmp.ContainsKey(TRADEDATE + NETWORKID);
                        // _DelTmp 認為是 "已刪改成功 或 已成交入帳" => 才會擺放在裡面
                        if (!blnIsExist)
                        {
                            // A fill for an untracked order becomes a MATCHED row. MATCHTIME
                            // stands in for ORDERTIME and MATCHPRICE for ORDERPRICE, ORDERQTY
                            // stays 0, and RAWSTATUS becomes "4E".
                            dr = new DataRow[1];
                            dr[0] = _OrderReply.NewRow();
                            dr[0]["ORDERNO"] = ORDERNO;
                            dr[0]["TRADEDATE"] = TRADEDATE;
                            dr[0]["ORDERTIME"] = MATCHTIME;
                            dr[0]["INVESTORACNO"] = INVESTORACNO;
                            dr[0]["SUBACT"] = SUBACT;
                            dr[0]["PRODUCTKIND"] = PRODUCTKIND;
                            dr[0]["BS"] = BS;
                            dr[0]["PRODUCTID"] = COMMODITYID;
                            dr[0]["MATCHQTY"] = int.Parse(dr[0]["MATCHQTY"].ToString()) + MATCHQUNTITY;
                            dr[0]["ORDERPRICE"] = MATCHPRICE;
                            dr[0]["NETWORKID"] = NETWORKID;
                            dr[0]["SEQ"] = seq.Trim();
                            dr[0]["ORDERSTATUS"] = MATCHED;
                            dr[0]["STATUSCODE"] = MATCHED_CODE;
                            dr[0]["MULTIPLEKIND"] = (PRODUCTKIND == "3" || PRODUCTKIND == "4") ? Function.getMultipleKind(dr[0]["PRODUCTKIND"].ToString(), COMMODITYID) : "";
                            dr[0]["BROKERID"] = BROKERID;
                            dr[0]["ORDERKIND"] = ORDERKIND;
                            dr[0]["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                            // 20090930 - Set RawStatus
                            dr[0]["RAWSTATUS"] += "4";// 4: is matchReply
                            if (!dr[0]["RAWSTATUS"].ToString().Contains("2"))
                            {
                                dr[0]["RAWSTATUS"] += "E";
                            }
                            _OrderReply.Rows.Add(dr[0]);
                            result.ReplyDr = dr[0];
                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr[0];
                            }

                            // 重新記錄此次網路單號
                            if (NETWORKID.Trim().Length > 0) _NetWorkidData[TRADEDATE + NETWORKID] = dr[0];
                        }
                        else
                        {
                            result.ReplyDr = _DelTmp[TRADEDATE + NETWORKID];
                        }
                    }
                }

                // The fill detail has its own lock. Adding the row checks its four-column key
                // against the table, which stays empty because the row is removed once the copy is
                // made. Names such as "productId2" resolve to their columns without regard to
                // case.
                lock (_MatchDetailReply)
                {
                    DataRow drMatch = _MatchDetailReply.NewRow();
                    drMatch["INVESTORACNO"] = INVESTORACNO;
                    drMatch["ORDERNO"] = ORDERNO;
                    drMatch["TRADEDATE"] = TRADEDATE;
                    drMatch["MATCHTIME"] = MATCHTIME;
                    drMatch["BS"] = BS;
                    drMatch["PRODUCTID"] = COMMODITYID;
                    drMatch["MATCHPRICE"] = MATCHPRICE;
                    drMatch["MATCHQTY"] = MATCHQUNTITY;
                    drMatch["BS1"] = BS1;
                    drMatch["PRODUCTID1"] = PRODUCTID1;
                    drMatch["MATCHPRICE1"] = MATCHPRICE1;
                    drMatch["MATCHQTY1"] = MATCHQUNTITY1;
                    drMatch["BS2"] = BS2;
                    drMatch["productId2"] = PRODUCTID2;
                    drMatch["MatchPrice2"] = MATCHPRICE2;
                    drMatch["MatchQty2"] = MATCHQUNTITY2;
                    drMatch["NETWORKID"] = NETWORKID;
                    drMatch["PRODUCTKIND"] = PRODUCTKIND;
                    drMatch["OPENOFFSETFLAG"] = OPENOFFSETFLAG;
                    drMatch["BROKERID"] = BROKERID;
                    drMatch["MATCHSEQ"] = SEQUENCENO;
                    drMatch["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                    drMatch["ORDERKIND"] = ORDERKIND;
                    drMatch["MULTIPLEKIND"] = (PRODUCTKIND == "3" || PRODUCTKIND == "4") ? Function.getMultipleKind(drMatch["PRODUCTKIND"].ToString(), COMMODITYID) : "";

                    _MatchDetailReply.Rows.Add(drMatch);
                    result.ReplyMatchDr = _MatchDetailReply.NewRow();
                    CopySrcToDesRow(result.ReplyMatchDr, drMatch);
                    _MatchDetailReply.Rows.Remove(drMatch);
                }
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return result;
        }
        /// <summary>
        /// Handles cancel ("4") and reduce ("5") replies. The reduced amount, BEFOREQUANTITY minus
        /// AFTERQUANTITY, is added to DELQTY, and NOMATCHQTY and status are recomputed. RAWSTATUS
        /// gets "3", and DelTmp handling follows the shared rule.
        /// </summary>
        private ReplyObject ReceivedDeleteReply(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            ReplyObject result = new ReplyObject();
            try
            {
                result.OldSeq = seq;
                result.NewSeq = NewSeq;
                SockClientParserFunction.Reply Reply = new SockClientParserFunction.Reply();
                ParserStruct<SockClientParserFunction.Reply>.ByteArrayToStructure(buffer, HEADER_LENGTH, ref Reply);
                string NETWORKID = System.Text.Encoding.ASCII.GetString(Reply.NETWORKID);
                string PRODUCTKIND = System.Text.Encoding.ASCII.GetString(Reply.PRODUCTKIND);
                string INVESTORACNO = System.Text.Encoding.ASCII.GetString(Reply.INVESTORACNO);
                string Exectype = System.Text.Encoding.ASCII.GetString(Reply.EXECTYPE);
                result.Exectype = Exectype;
                string ORDERNO = System.Text.Encoding.ASCII.GetString(Reply.ORDERNO);
                string BS = System.Text.Encoding.ASCII.GetString(Reply.BS);
                string COMMODITYID = System.Text.Encoding.ASCII.GetString(Reply.COMMODITYID);
                string ORDERTYPE = System.Text.Encoding.ASCII.GetString(Reply.ORDERTYPE);
                decimal ORDERPRICE = decimal.Parse(System.Text.Encoding.ASCII.GetString(Reply.ORDERPRICE));
                int AFTERQUANTITY = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.AFTERQUANTITY));
                int BEFOREQUANTITY = int.Parse(System.Text.Encoding.ASCII.GetString(Reply.BEFOREQUANTITY));
                string OPENOFFSETFLAG = System.Text.Encoding.ASCII.GetString(Reply.OPENOFFSETFLAG);
                string ORDERCONDITION = System.Text.Encoding.ASCII.GetString(Reply.ORDERCONDITION);
                string BROKERID = System.Text.Encoding.ASCII.GetString(Reply.BROKERID);
                string TRADEDATE = System.Text.Encoding.ASCII.GetString(Reply.TRADEDATE);
                string ORDERTIME = System.Text.Encoding.ASCII.GetString(Reply.ORDERTIME);
                string StatusCode = "";
                if (ORDERTIME.Length >= 9)
                    ORDERTIME = ORDERTIME.Substring(0, 2) + ":" + ORDERTIME.Substring(2, 2) + ":" + ORDERTIME.Substring(4, 2) + "." + ORDERTIME.Substring(6, 3);
                else
                    ORDERTIME = ORDERTIME.Substring(0, 2) + ":" + ORDERTIME.Substring(2, 2) + ":" + ORDERTIME.Substring(4, 2);

                string ORDERKIND = System.Text.Encoding.ASCII.GetString(Reply.ORDERKIND);


                seq = seq.Trim();
                lock (_OrderReply)
                {
                    // 預約的成交會在成交就回來，所以改找當初的seq
                    DataRow[] dr;
                    if (seq.Trim() != "")
                    {
                        DataRow drfind;
                        _SeqData.TryGetValue(seq.Trim(), out drfind);
                        if (drfind == null)
                        {
                            _NetWorkidData.TryGetValue(TRADEDATE + NETWORKID, out drfind);
                        }

                        if (drfind == null)
                        {
                            dr = new DataRow[] { };
                        }
                        else
                        {
                            dr = new DataRow[] { drfind };
                        }
                    }
                    else
                    {
                        DataRow drfind;
                        _NetWorkidData.TryGetValue(TRADEDATE + NETWORKID, out drfind);

                        if (drfind == null)
                        {
                            dr = new DataRow[] { };
                        }
                        else
                        {
                            dr = new DataRow[] { drfind };
                        }
                    }
                    if (dr.Length != 0)
                    {
                        string StatusCode1 = dr[0]["STATUSCODE"].ToString();

                        dr[0].BeginEdit();
                        dr[0]["ORDERNO"] = ORDERNO;
                        dr[0]["TRADEDATE"] = TRADEDATE;
                        dr[0]["ORDERTIME"] = ORDERTIME;

                        // DELQTY grows by the reduced amount but is capped at ORDERQTY minus
                        // MATCHQTY. With 10 ordered and 3 matched, 10 reduced to 2 adds 8, which
                        // exceeds 7, so DELQTY becomes 7. A row with ORDERQTY 0 adds the amount
                        // without a cap.
                        if ((int)dr[0]["ORDERQTY"] > 0)
                        {
                            if (((int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"] - ((int)dr[0]["DELQTY"] + (BEFOREQUANTITY - AFTERQUANTITY))) >= 0)
                                dr[0]["DELQTY"] = (int)dr[0]["DELQTY"] + (BEFOREQUANTITY - AFTERQUANTITY);
                            else
                                dr[0]["DELQTY"] = (int)dr[0]["ORDERQTY"] - (int)dr[0]["MATCHQTY"];
                        }
                        else
                            dr[0]["DELQTY"] = (int)dr[0]["DELQTY"] + (BEFOREQUANTITY - AFTERQUANTITY);


                        // NOMATCHQTY is recomputed and clamped at 0: 10 ordered, 4 reduced and 0
                        // matched gives 6. A row with ORDERQTY 0 keeps its value.
                        if ((int)dr[0]["ORDERQTY"] > 0)
                        {
                            if (((int)dr[0]["ORDERQTY"] - (int)dr[0]["DELQTY"] - (int)dr[0]["MATCHQTY"]) > 0)
                                dr[0]["NOMATCHQTY"] = (int)dr[0]["ORDERQTY"] - (int)dr[0]["DELQTY"] - (int)dr[0]["MATCHQTY"];
                            else
                                dr[0]["NOMATCHQTY"] = 0;
                        }
                        // Condition "R" is read from the row, not the message. With matches, "R"
                        // gives cancel for "4" and reduce for "5", and other conditions give
                        // cancel. Without matches, "4" cancels, and "5" gives cancel when nothing
                        // is left or reduce otherwise (10 reduced to 6 gives ORDEREDDEL).
                        if (dr[0]["STATUSCODE"].ToString() != "ERRDS48")
                            if ((int)dr[0]["MATCHQTY"] > 0)
                            {
                                String idrOrderCondition = dr[0]["ORDERCONDITION"].ToString();
                                if (idrOrderCondition == "R")
                                {
                                    if (Exectype == "4")
                                    {
                                        dr[0]["ORDERSTATUS"] = ORDEREDCANCEL;
                                        dr[0]["STATUSCODE"] = ORDEREDCANCEL_CODE;
                                    }
                                    else
                                    {
                                        dr[0]["ORDERSTATUS"] = ORDEREDDEL;
                                        dr[0]["STATUSCODE"] = ORDEREDDEL_CODE;
                                    }
                                }
                                else
                                {
                                    dr[0]["ORDERSTATUS"] = ORDEREDCANCEL;
                                    dr[0]["STATUSCODE"] = ORDEREDCANCEL_CODE;
                                }
                            }
                            else
                            {

                                if (Exectype == "4")
                                {
                                    dr[0]["ORDERSTATUS"] = ORDEREDCANCEL;
                                    dr[0]["STATUSCODE"] = ORDEREDCANCEL_CODE;
                                }
                                else
                                {
                                    if (((int)dr[0]["NOMATCHQTY"] == 0))
                                    {
                                        dr[0]["ORDERSTATUS"] = ORDEREDCANCEL;
                                        dr[0]["STATUSCODE"] = ORDEREDCANCEL_CODE;
                                    }
                                    else
                                    {
                                        dr[0]["ORDERSTATUS"] = ORDEREDDEL;
                                        dr[0]["STATUSCODE"] = ORDEREDDEL_CODE;
                                    }
                                }

                            }
                        dr[0]["ORDERKIND"] = ORDERKIND;
                        dr[0]["NETWORKID"] = NETWORKID;
                        dr[0]["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT);
                        dr[0]["RAWSTATUS"] += "3";// 3: is deleteReply
                        dr[0].EndEdit();

                        result.ReplyDr = _OrderReply.NewRow();
                        CopySrcToDesRow(result.ReplyDr, dr[0]);
                        if ((int)dr[0]["NOMATCHQTY"] == 0 && dr[0]["RAWSTATUS"].ToString().Contains("2"))
                        {
                            _DelTmp[TRADEDATE + NETWORKID] = result.ReplyDr;
                            _SeqData.Remove(seq.Trim());
                            _NetWorkidData.Remove(TRADEDATE + NETWORKID);
                            _OrderReply.Rows.Remove(dr[0]);
                        }
                        else if (!dr[0]["RAWSTATUS"].ToString().Contains("2"))
                        {
                            dr[0]["RAWSTATUS"] += "E";
                        }
                    }
                    else
                    {
                        //* 是否自 _DelTmp 中移除
                        bool blnIsExist = _DelTmp.ContainsKey(TRADEDATE + NETWORKID);
                        // _DelTmp 認為是 "已刪改成功 或 已成交入帳" => 才會擺放在裡面
                        if (!blnIsExist)
                        {
                            // An untracked order becomes a row with NOMATCHQTY from AFTERQUANTITY,
                            // DELQTY equal to the reduced amount, ORDERQTY 0, and RAWSTATUS "3E".
                            dr = new DataRow[1];
                            dr[0] = _OrderReply.NewRow();
                            dr[0]["ORDERNO"] = ORDERNO;
                            dr[0]["TRADEDATE"] = TRADEDATE;
                            dr[0]["ORDERTIME"] = ORDERTIME;
                            dr[0]["INVESTORACNO"] = INVESTORACNO;
                            dr[0]["BS"] = BS;
                            dr[0]["PRODUCTID"] = COMMODITYID;
                            dr[0]["PRODUCTKIND"] = PRODUCTKIND;
                            dr[0]["NOMATCHQTY"] = AFTERQUANTITY;
                            dr[0]["DELQTY"] = (int)dr[0]["DELQTY"] + (BEFOREQUANTITY - AFTERQUANTITY);
                            if (Exectype == "4")
                            {
                                dr[0]["ORDERSTATUS"] = ORDEREDCANCEL;
                                dr[0]["STATUSCODE"] = ORDEREDCANCEL_CODE;
                            }
                            else
                            {
                                dr[0]["ORDERSTATUS"] = ORDEREDDEL;
                                dr[0]["Statuscode"] = ORDEREDDEL_CODE;
                            }
                            dr[0]["NETWORKID"] = NETWORKID;
                            // "seq" resolves to the SEQ column without regard to case.
                            dr[0]["seq"] = seq.Trim();
                            dr[0]["BROKERID"] = BROKERID;
                            dr[0]["MULTIPLEKIND"] = (PRODUCTKIND == "3" || PRODUCTKIND == "4") ? Function.getMultipleKind(dr[0]["PRODUCTKIND"].ToString(), COMMODITYID) : "";
                            dr[0]["MDATE"] = DateTime.Now.ToString(MDATE_FORMAT); ;
                            dr[0]["ORDERKIND"] = ORDERKIND;
                            // 20090930 - Set RawStatus
                            dr[0]["RAWSTATUS"] += "3";// 3: is deleteReply
                            if (!dr[0]["RAWSTATUS"].ToString().Contains("2"))
                            {
                                dr[0]["RAWSTATUS"] += "E";
                            }
                            _OrderReply.Rows.Add(dr[0]);
                            result.ReplyDr = dr[0];
                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr[0];
                            }

                            // 重新記錄此次網路單號
                            if (NETWORKID.Trim().Length > 0) _NetWorkidData[TRADEDATE + NETWORKID] = dr[0];
                        }
                        else
                        {
                            // A late cancel or reduce for a finished order returns the snapshot
                            // without changing it or raising DbUpateRow.
                            result.ReplyDr = _DelTmp[TRADEDATE + NETWORKID];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                onError(e.StackTrace + e.Message);
            }
            return result;

        }

        /// <summary>
        /// With no subscriber, the error text is dropped.
        /// </summary>
        private void onError(String msg)
        {
            if (ErrorHandler != null)
            {
                ErrorHandler(msg);
            }
        }
        /// <summary>
        /// Runs from Received after the handler returns, so the OrderReply lock is no longer held
        /// while subscribers read the result.
        /// </summary>
        private void onReceivedReturn(ReceivedAcion ReceiveAcion, ReplyObject ReplyObject)
        {
            if (ReceivedReturnHandler != null)
            {
                if (ReplyObject != null) ReceivedReturnHandler(new ReceivedReturnEventArgs(ReceiveAcion, ReplyObject));
            }

        }

        /// <summary>
        /// Called from inside the OrderReply lock. The lock is reentrant, so a subscriber can call
        /// back into this class on the same thread, while other threads calling in wait until it
        /// returns.
        /// </summary>
        private void onDbUpateRow(DataRow dr)
        {
            if (DbUpateRowHandler != null)
            {
                DbUpateRowHandler(dr);
            }
        }

        public delegate void DbUpateRowEventHandler(DataRow dr);
        public delegate void ErrorEventHandler(string msg);
        /// <summary>
        /// Signature for the RESTOREREPLY event, which passes the raw, decoded message bytes.
        /// </summary>
        public delegate void ReceiveOtherEventHandler(byte[] b);
    }

}
