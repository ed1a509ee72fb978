/*
 * Keeps an in-memory book of futures and options orders and the frames that carry them. Outgoing
 * frames join a SOLNOBEXHead with a high-byte-first LENGTH, a SOLNOBEXHead2 holding a 25-character
 * seq and three notes, a body and a 0x0A byte, and the order builders also add or mark rows in
 * OrderReply. Received routes incoming frames to six parsers. Each parser finds the row by seq, by
 * Tradedate plus network id or by order number, updates quantities, status and a RawStatus trail,
 * and raises ReceivedReturn with a detached copy. Finished rows move from the table to DelTmp, and
 * every change to the book happens under a lock on the OrderReply table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices;
using System.Data;
using System.Windows.Forms;

namespace QUAVOFEN
{
    /// <summary>
    /// NEW API
    /// </summary>
    public class ReplyIntegration
    {
        /// <summary>
        /// M日期的格式
        /// </summary>
        private const string MDATE_FORMAT = "yyyy/MM/dd HH:mm:ss.fff";

        /// <summary>
        /// Raw的狀態
        /// </summary>
        /// <param name="RawStatus"></param>
        /// <returns></returns>
        private bool getRawStatus(string RawStatus)
        {
            // Returns true whatever RawStatus holds, null or empty included. The result therefore
            // says nothing about the argument, and a caller cannot use it to tell one trail from
            // another. The trail itself is a string of digits that the builders and parsers set
            // and extend: "1" on send, "2" on a reply, "3" on a delete notice, "4" on a match and
            // "5" on an error, with "E" added when a notice arrives before any reply.
            return true;
        }
        /// <summary>
        /// 開始
        /// </summary>
        public const string START = "STAR";
        /// <summary>
        /// 掛單中
        /// </summary>
        public const string ORDERING = "委託中";
        /// <summary>
        /// 取消中
        /// </summary>
        public const string ORDERINGCANCEL = "取消中";
        /// <summary>
        /// 減量中
        /// </summary>
        public const string ORDERINGDEL = "減量中";
        /// <summary>
        /// 改價中
        /// </summary>
        public const string ORDERINGCHANGE = "改價中";
        /// <summary>
        /// 掛單成功
        /// </summary>
        public const string ORDERED = "委託成功";
        /// <summary>
        /// 刪單成功
        /// </summary>
        public const string ORDEREDCANCEL = "刪單成功";
        /// <summary>
        /// 減量成功
        /// </summary>
        public const string ORDEREDDEL = "減量成功";
        /// <summary>
        /// 改價成功
        /// </summary>
        public const string ORDEREDCHANGE = "改價成功";
        /// <summary>
        /// 完全成交
        /// </summary>
        public const string MATCHED = "完全成交";
        /// <summary>
        /// 部份成交
        /// </summary>
        public const string MATCHEDPART = "部份成交";
        /// <summary>
        /// 委託成功的Code
        /// </summary>
        public const string ORDERED_CODE = "0000";
        /// <summary>
        /// 刪單成功的Code
        /// </summary>
        public const string ORDEREDCANCEL_CODE = "0002";
        /// <summary>
        /// 減量成功的Code
        /// </summary>
        public const string ORDEREDDEL_CODE = "0001";
        /// <summary>
        /// 改價成功的Code
        /// </summary>
        public const string ORDEREDCHANGE_CODE = "0006";
        /// <summary>
        /// 完全成交的Code
        /// </summary>
        public const string MATCHED_CODE = "0004";
        /// <summary>
        /// 部份成交的Code
        /// </summary>
        public const string MATCHEDPART_CODE = "0003";

        /// <summary>
        /// 刪單暫存ＤＲ
        /// </summary>
        private Dictionary<string, DataRow> _DelTmp;
        /// <summary>
        /// 刪單暫存ＤＲ
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DataRow> DelTmp
        {
            // Holds snapshots of orders that have left OrderReply, keyed by Tradedate plus network
            // id. A parser stores a detached copy here when a row's unfilled quantity reaches zero
            // and its trail already contains a reply. Any later frame for the same key then
            // returns that copy instead of creating a new row. This stops a late notice from
            // bringing a finished order back into the book. Replacing the dictionary through this
            // setter replaces what every parser consults.
            get { return _DelTmp; }
            set { _DelTmp = value; }
        }

        /// <summary>
        /// 是否需要編碼轉換
        /// </summary>
        private bool _DataEncode = false;
        /// <summary>
        /// 是否需要編碼轉換
        /// </summary>
        /// <returns></returns>
        public bool DataEncode
        {
            // When true, Received runs each incoming buffer through
            // SockClientParserFunction.DecodeData before it reads the first byte. It also returns
            // the decoded array instead of the original, so callers and ReceivedOther subscribers
            // see the decoded bytes. No outgoing builder reads this flag, so frames built here are
            // returned as they are composed whatever its value.
            get { return _DataEncode; }
            set { _DataEncode = value; }
        }
        /// <summary>
        /// 電腦名稱
        /// </summary>
        private string _MachineID = "";
        /// <summary>
        /// 電腦名稱
        /// </summary>
        /// <returns></returns>
        public string MachineID
        {
            // Written into the 15-character MachineID field of every order and delete-all body,
            // right-padded with spaces. PadRight only lengthens, so a name longer than 15
            // characters reaches the struct at its full length. The default is empty, which sends
            // 15 spaces.
            get { return _MachineID; }
            set { _MachineID = value; }
        }
        /// <summary>
        /// 下單來源
        /// </summary>
        private string _ODRSRC = "N";
        /// <summary>
        /// 下單來源
        /// </summary>
        /// <returns></returns>
        public string ODRSRC
        {
            // Defaults to "N". Combine and CombinePlus pad it to two characters in the order body
            // and copy the unpadded value into the ODRSRC column of a new row. CombindDeleteAll
            // sends it in the same two-character field. Replies and notices later overwrite that
            // column with the value the server echoes, so the row reflects the server's copy once
            // any frame for the order has arrived.
            get { return _ODRSRC; }
            set { _ODRSRC = value; }
        }
        /// <summary>
        /// 行情來源
        /// </summary>
        private string _ODRMEDIA = "";
        /// <summary>
        /// 行情來源
        /// </summary>
        /// <returns></returns>
        public string ODRMEDIA
        {
            // Sent as the one-character ODRMEDIA field of every order body, or a space when empty.
            // Combine and CombinePlus also copy it into the ODRMEDIA column of a new row and into
            // the row they mark for a reduction, cancel or price change. ReceivedOrder and
            // ReceivedReply then replace the column with the value found in the server's frame.
            get { return _ODRMEDIA; }
            set { _ODRMEDIA = value; }
        }
        /// <summary>
        /// 送單網點
        /// </summary>
        private string _SRCID = "";
        /// <summary>
        /// 送單網點
        /// </summary>
        /// <returns></returns>
        public string SRCID
        {
            // Sent padded to two characters in the SRCID field of order bodies built by Combine
            // and CombinePlus. CombindDeleteAll does not read it and always sends two spaces in
            // that field instead.
            get { return _SRCID; }
            set { _SRCID = value; }
        }
        /// <summary>
        /// 海外下單
        /// </summary>
        private string _HFUHF = "";
        /// <summary>
        /// 委託單來源
        /// </summary>
        private string _SourceCode = "";
        /// <summary>
        /// 委託單來源
        /// </summary>
        /// <returns></returns>
        public string SourceCode
        {
            // Fills the one-byte SOURCECODE header field of order, delete-all and 補單 frames, or a
            // space when empty. Combine and CombinePlus also copy it into the SourceCode column of
            // every row they create or mark. CombineCA uses its own SOURCECODE argument instead,
            // and ReceivedOrder overwrites the column with the value read from the echoed frame
            // header.
            get { return _SourceCode; }
            set { _SourceCode = value; }
        }
        /// <summary>
        /// 海外下單
        /// </summary>
        /// <returns></returns>
        public string HFUHF
        {
            // Sent as the first one-character field after the status code in order and delete-all
            // bodies, or a space when empty. Nothing in the parsers copies it back into a row.
            get { return _HFUHF; }
            set { _HFUHF = value; }
        }

        /// <summary>
        /// 委託書號前檔
        /// </summary>
        private string _seq = "";
        /// <summary>
        /// 委託書號前檔
        /// </summary>
        /// <returns></returns>
        public string Seq
        {
            // Prefix for every generated seq. The builders append the lower-case hex serial, so
            // prefix "AB" with serial 26 gives "AB1a", right-padded to 25 characters. CombineAck
            // sends the bare prefix as both old and new seq. CombineConnect resets it to empty, so
            // seqs made after a connect hold only the hex digits until the prefix is set again.
            get { return _seq; }
            set { _seq = value; }
        }
        /// <summary>
        /// 交易日
        /// </summary>
        private string _Tradedate = "";
        /// <summary>
        /// 交易日
        /// </summary>
        /// <returns></returns>
        public string Tradedate
        {
            get
            {
                // Prefixes every key in the network-id index and in DelTmp. Trade date T with
                // network id 0000000123 gives the key T0000000123, and the value is also copied
                // into the tradedate column of rows. Changing it mid-session makes rows indexed
                // earlier unreachable by network id, because their keys keep the old prefix, and a
                // notice for such an order then creates a new row.
                return _Tradedate;
            }
            set { _Tradedate = value; }
        }



        /// <summary>
        /// 委託回報
        /// </summary>
        private DataTable _OrderReply;
        /// <summary>
        /// 委託回報
        /// </summary>
        /// <returns></returns>
        public DataTable OrderReply
        {
            // The live order book, keyed on investorAcno, seq and netWorkId. Rows that meet a
            // parser's retirement rule are removed from it and kept only as snapshots in DelTmp.
            // The same table object is the lock for every change to the book and to the four
            // dictionaries. Assigning another table here therefore also changes the lock object,
            // and assigning null makes every later lock statement throw.
            get { return _OrderReply; }
            set { _OrderReply = value; }
        }
        /// <summary>
        /// 成交回報
        /// </summary>
        private DataTable _MatchDetailReply;
        /// <summary>
        /// 成交回報
        /// </summary>
        /// <returns></returns>
        public DataTable MatchDetailReply
        {
            // Provides the schema for match-detail rows. Each match parser adds a row, copies it
            // into a detached row and removes it again, so the table holds no rows between calls.
            // The add still applies the typed column conversions and the key check on orderNo,
            // netWorkId and matchseq before the copy is made.
            get { return _MatchDetailReply; }
            set { _MatchDetailReply = value; }
        }
        /// <summary>
        /// 錯誤對應
        /// </summary>
        private DataTable _ErrorMapping;
        /// <summary>
        /// 錯誤對應
        /// </summary>
        /// <returns></returns>
        public DataTable ErrorMapping
        {
            get { return _ErrorMapping; }
            set { _ErrorMapping = value; }
        }
        /// <summary>
        /// 帳號對應
        /// </summary>
        private DataTable _AccountData;
        /// <summary>
        /// 帳號對應
        /// </summary>
        /// <returns></returns>
        public DataTable AccountData
        {
            get { return _AccountData; }
            set { _AccountData = value; }
        }
        /// <summary>
        /// 資料來源
        /// </summary>
        private string _INFOR_SRC = "999";
        /// <summary>
        /// 資料來源
        /// </summary>
        /// <returns></returns>
        public string INFOR_SRC
        {
            get
            {
                // Defaults to "999" and is sent padded to three characters in the INFOR_SRC field
                // of order and delete-all bodies. A value longer than three characters is not cut
                // by PadRight.
                return _INFOR_SRC;
            }
            set
            {
                _INFOR_SRC = value;
            }
        }
        /// <summary>
        /// 依照委託書號的data
        /// </summary>
        private Dictionary<string, DataRow> _SeqData;
        /// <summary>
        /// 依照委託書號的data
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DataRow> SeqData
        {
            // Maps a trimmed seq to its row. CombinePlus and Combine fill it for new orders with
            // Add, which throws on a seq already present. The parsers and AddRow assign through
            // the indexer and overwrite instead. A parser tries this index first whenever the
            // incoming frame carries a non-blank seq. Retirement removes the entry.
            get { return _SeqData; }
            set { _SeqData = value; }
        }
        /// <summary>
        /// 依照網路單號的data
        /// </summary>
        private Dictionary<string, DataRow> _NetWorkidData;
        /// <summary>
        /// 依照網路單號的data
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DataRow> NetWorkidData
        {
            // Maps Tradedate plus network id to a row. The amendment builders use it as their only
            // lookup, and the parsers use it as the first or second lookup. A blank network id is
            // never added here by the parsers. Retirement removes the entry, and the snapshot then
            // sits in DelTmp under the same key.
            get { return _NetWorkidData; }
            set { _NetWorkidData = value; }
        }
        /// <summary>
        /// 委託單號的data
        /// </summary>
        private Dictionary<string, DataRow> _OrdernoData;
        /// <summary>
        /// 當序號
        /// </summary>
        private int OrderCurrentSerial = 0;

        /// <summary>
        /// Newapi的委託使用
        /// </summary>
        public ReplyIntegration()
        {
            // Builds both table schemas and then the four dictionaries. The OrderReply table
            // created here is the lock object for the whole class, so it has to exist before any
            // builder or parser runs. Nothing inside the class replaces it afterwards.
            initializedOrderReplyData();
            initializedMatchDetailReplyData();
            // The four dictionaries hold references to the same DataRow objects as the table, not
            // copies. An edit made through any index is therefore seen through the others and in
            // OrderReply. A row can be reached by seq, by Tradedate plus network id, and by order
            // number, and the parsers update these entries together with the table.
            _DelTmp = new Dictionary<string, DataRow>();
            _SeqData = new Dictionary<string, DataRow>();
            _OrdernoData = new Dictionary<string, DataRow>();
            _NetWorkidData = new Dictionary<string, DataRow>();
        }
        /// <summary>
        /// 解構
        /// </summary>
        ~ReplyIntegration()
        {
            // Runs Dispose from the finalizer. Dispose only empties dictionaries and suppresses
            // finalization, so calling it both explicitly and through this path does no extra
            // work. An object whose Dispose was already called is not finalized again.
            Dispose();
        }
        /// <summary>
        /// 解構
        /// </summary>
        /// <returns></returns>
        public void Dispose()
        {
            // Empties the four indexes but leaves both tables and their rows. The object can still
            // build frames afterwards. Incoming frames then look up empty indexes and find neither
            // live rows nor DelTmp snapshots.
            _DelTmp.Clear();
            _SeqData.Clear();
            _NetWorkidData.Clear();
            _OrdernoData.Clear();
            GC.SuppressFinalize(this);
        }

        public void Clear()
        {
            // Takes the same lock as the parsers and builders, so a frame being processed never
            // sees the indexes emptied halfway. Unlike Dispose it also removes every row from
            // OrderReply. MatchDetailReply is left alone because it holds no rows between calls
            // anyway.
            lock (_OrderReply)
            {
                _DelTmp.Clear();
                _SeqData.Clear();
                _OrdernoData.Clear();
                _NetWorkidData.Clear();
                OrderReply.Rows.Clear();
            }
        }
        /// <summary>
        /// 匯入原始的質取到委託回報中
        /// </summary>
        public void AddRow(DataRow Srcdr, string brokerid)
        {
            // Imports a ready-made order row into the book under the book lock. Only rows with a
            // positive unfilled quantity are taken, and a row with NoMatchQty of zero or less is
            // skipped without notice. The cast requires the source column to hold a boxed int.
            // There is no try block, so an exception here reaches the caller, and the lock is
            // released as it propagates.
            lock (_OrderReply)
            {
                if ((int)(Srcdr["NoMatchQty"]) > 0)
                {
                    DataRow dr = _OrderReply.NewRow();
                    // Copies only the columns whose names also exist in OrderReply; others in the
                    // source are ignored. Each value is written as its ToString text and the typed
                    // target column converts it, so an orderQty of 5 arrives as "5" and is stored
                    // back as the int 5.
                    foreach (DataColumn dc in Srcdr.Table.Columns)
                    {
                        string ColumName = dc.ColumnName;
                        if (_OrderReply.Columns.Contains(ColumName))
                        {
                            dr[ColumName] = Srcdr[ColumName].ToString();
                        }
                    }

                    // The source spells day-trade and the flags out in words, and these switches
                    // turn them into the codes the builders send. 當沖 becomes Y and anything else
                    // N. 新倉 becomes 0 and 平倉 1, and anything else is left empty. FOK becomes F and
                    // IOC becomes I, and every other condition, empty included, is treated as R.
                    if (dr["dtrade"].ToString() == "當沖")
                        dr["dtrade"] = "Y";
                    else
                        dr["dtrade"] = "N";
                    switch (dr["OpenOffSetFlag"].ToString().Trim())
                    {
                        case "新倉":
                            dr["OpenOffSetFlag"] = "0";
                            break;
                        case "平倉":
                            dr["OpenOffSetFlag"] = "1";
                            break;
                        default:
                            dr["OpenOffSetFlag"] = "";
                            break;
                    }
                    switch (dr["OrderCondition"].ToString().Trim())
                    {
                        case "FOK":
                            dr["OrderCondition"] = "F";
                            break;
                        case "IOC":
                            dr["OrderCondition"] = "I";
                            break;
                        default:
                            dr["OrderCondition"] = "R";
                            break;
                    }
                    // The broker id comes from the caller, not from the source row, so every row
                    // imported in one call is stamped with the same FCMNO. Cancel, Delete and
                    // Change later read FCMNO from the row and send it in both the body and the
                    // COMPANY header field.
                    dr["FCMNO"] = brokerid;
                    // Adding enforces the primary key, so importing a second row with the same
                    // account, seq and network id throws ConstraintException. Key columns cannot
                    // be null, so a source row lacking any of those three columns fails here as
                    // well. The indexes below are written only after the row is in the table.
                    _OrderReply.Rows.Add(dr);
                    // The seq index is written through the indexer, so a repeated seq replaces the
                    // older entry instead of throwing. A blank seq is not indexed at all. The
                    // order-number entry uses the orderNo text as stored. Cancel, Delete and
                    // Change trim the number they look up, so an imported orderNo is found only if
                    // it has no surrounding spaces.
                    if (Srcdr["seq"].ToString().Trim() != "")
                        _SeqData[Srcdr["seq"].ToString().Trim()] = dr;
                    // This key is built from the row's own TradeDate column, not from the
                    // Tradedate property. Amendment builders and parsers look it up with the
                    // property, so they only find an imported row when the row's trade date equals
                    // the current Tradedate.
                    _NetWorkidData[dr["TradeDate"].ToString() + dr["NETWORKID"].ToString()] = dr;
                    _OrdernoData[dr["orderNo"].ToString()] = dr;
                }
            }
        }
        /// <summary>
        /// 初始化委託回報
        /// </summary>
        private void initializedOrderReplyData()
        {
            // The order of the columns matters as well as their names. CopySrcToDesRow copies
            // values by position, and every snapshot is made by copying a live row into a new row
            // of this same table. Inserting or reordering a column keeps the snapshots aligned
            // only because both rows share this layout.
            _OrderReply = new DataTable("OrderReply");
            _OrderReply.Columns.Add("TradeDate", typeof(string));//交易日
            _OrderReply.Columns.Add("orderNo", typeof(string));//委託編號
            _OrderReply.Columns.Add("orderTime", typeof(string));//委託時間
            _OrderReply.Columns.Add("investorAcno", typeof(string));//交易帳號
            _OrderReply.Columns.Add("SUBACT", typeof(string));//下單帳號
            _OrderReply.Columns.Add("BS", typeof(string));//買賣別（1：買 2：賣）
            _OrderReply.Columns.Add("productId", typeof(string));//商品代號
            _OrderReply.Columns.Add("orderPrice", typeof(decimal));//委託價格
            _OrderReply.Columns.Add("orderQty", typeof(int));//委託數量
            _OrderReply.Columns.Add("matchQty", typeof(int));//總成交量
            _OrderReply.Columns.Add("NoMatchQty", typeof(int));//未成數量
            _OrderReply.Columns.Add("DelQty", typeof(int));//刪單數量
            _OrderReply.Columns.Add("OrderStatus", typeof(string));//委託狀態   
            _OrderReply.Columns.Add("Statuscode", typeof(string));//狀態碼
            _OrderReply.Columns.Add("netWorkId", typeof(string));//網路單號
            _OrderReply.Columns.Add("productKind", typeof(string));//產品別  1:期貨 2:選擇權
            _OrderReply.Columns.Add("OpenOffSetFlag", typeof(string));//新平倉
            _OrderReply.Columns.Add("OrderCondition", typeof(string));//委託條件（R=ROD I=IOC F=FOK）
            _OrderReply.Columns.Add("mdate", typeof(string));//異動日期
            _OrderReply.Columns.Add("seq", typeof(string));//委託書號
            _OrderReply.Columns.Add("dtrade", typeof(string));//當沖
            _OrderReply.Columns.Add("multipleKind", typeof(string));//複式單種類
            _OrderReply.Columns.Add("multipleName", typeof(string));//複式單名稱
            _OrderReply.Columns.Add("SourceCode", typeof(string));//委託單來源
            _OrderReply.Columns.Add("FCMNO", typeof(string));//期貨商代碼
            _OrderReply.Columns.Add("ORDERTYPE", typeof(string));//市價與限價
            _OrderReply.Columns.Add("AE", typeof(string));//營業員代號
            _OrderReply.Columns.Add("Note1", typeof(string));//Note1
            _OrderReply.Columns.Add("Note2", typeof(string));//Note2
            _OrderReply.Columns.Add("Note3", typeof(string));//Note3
            _OrderReply.Columns.Add("ODRMEDIA", typeof(string));//行情來源
            _OrderReply.Columns.Add("ODRSRC", typeof(string));//下單來源 N:正常單 M:未簽單 
            _OrderReply.Columns.Add("R6NetWorkID", typeof(string));//期交所回補的網點號
            _OrderReply.Columns.Add("ORDER_SRC", typeof(string));//行情來源
            _OrderReply.Columns.Add("ORDERKIND", typeof(string));//單別
            _OrderReply.Columns.Add("RawStatus", typeof(string));//原始狀態

            // Price and quantity columns default to 0, so the parsers can cast them to int and add
            // to them on rows that never set them. A row created from a match notice keeps
            // orderQty and DelQty at 0 this way. RawStatus has no default, so a new row reads it
            // as empty and the first appended code stands alone, for example "2" or "4".
            _OrderReply.Columns["orderPrice"].DefaultValue = 0;
            _OrderReply.Columns["orderQty"].DefaultValue = 0;
            _OrderReply.Columns["matchQty"].DefaultValue = 0;
            _OrderReply.Columns["NoMatchQty"].DefaultValue = 0;
            _OrderReply.Columns["DelQty"].DefaultValue = 0;
            _OrderReply.Columns["ORDERKIND"].DefaultValue = "";
            // CaseSensitive makes the key check compare string values with case, so seq "AB1a" and
            // "AB1A" count as different keys. This matters because generated seqs end in
            // lower-case hex digits.
            _OrderReply.CaseSensitive = true;
            DataColumn[] columnArray = new DataColumn[] {
                _OrderReply.Columns["investorAcno"]
                , _OrderReply.Columns["seq"]
                ,_OrderReply.Columns["netWorkId"]
            };
            // The composite key lets one account hold several orders as long as seq or network id
            // differs. Setting it makes the three columns non-nullable. Every row built in this
            // class sets investorAcno, seq and netWorkId before Rows.Add, and a duplicate
            // combination makes Rows.Add throw ConstraintException. The parsers' try blocks catch
            // that and report it through Error.
            _OrderReply.PrimaryKey = columnArray;
        }
        /// <summary>
        /// 初始化成交回報
        /// </summary>
        private void initializedMatchDetailReplyData()
        {
            // Holds one match row layout for both single and multi-leg fills. The leg 1 and leg 2
            // columns stay empty for a single fill. Only ORDERKIND has a default, so the price and
            // quantity columns remain DBNull unless a parser fills them.
            _MatchDetailReply = new DataTable("MatchDetailReply");
            _MatchDetailReply.Columns.Add("investorAcno", typeof(string));//交易帳號
            _MatchDetailReply.Columns.Add("SUBACT", typeof(string));//下單帳號
            _MatchDetailReply.Columns.Add("orderNo", typeof(string));//委託編號
            _MatchDetailReply.Columns.Add("tradedate", typeof(string));//交易日
            _MatchDetailReply.Columns.Add("matchTime", typeof(string));//成交時間
            _MatchDetailReply.Columns.Add("BS", typeof(string));//買賣別（1：買 2：賣）
            _MatchDetailReply.Columns.Add("productId", typeof(string));//商品代號
            _MatchDetailReply.Columns.Add("MatchPrice", typeof(decimal));//成交價格
            _MatchDetailReply.Columns.Add("MatchQty", typeof(int));//成交數量
            _MatchDetailReply.Columns.Add("netWorkId", typeof(string));//網路單號
            _MatchDetailReply.Columns.Add("productKind", typeof(string));//產品別  1:期貨 2:選擇權
            _MatchDetailReply.Columns.Add("OpenOffSetFlag", typeof(string));//新平倉 0 新倉 1 平倉
            _MatchDetailReply.Columns.Add("matchseq", typeof(string));//成交序號
            _MatchDetailReply.Columns.Add("mdate", typeof(string));//時間戳記
            _MatchDetailReply.Columns.Add("BS1", typeof(string));//買賣別（1：買 2：賣）
            _MatchDetailReply.Columns.Add("productId1", typeof(string));//商品代號
            _MatchDetailReply.Columns.Add("MatchPrice1", typeof(decimal));//成交價格
            _MatchDetailReply.Columns.Add("MatchQty1", typeof(int));//成交數量
            _MatchDetailReply.Columns.Add("BS2", typeof(string));//買賣別（1：買 2：賣）
            _MatchDetailReply.Columns.Add("productId2", typeof(string));//商品代號
            _MatchDetailReply.Columns.Add("MatchPrice2", typeof(decimal));//成交價格
            _MatchDetailReply.Columns.Add("MatchQty2", typeof(int));//成交數量
            _MatchDetailReply.Columns.Add("multipleKind", typeof(string));//複式單種類
            _MatchDetailReply.Columns.Add("multipleName", typeof(string));//複式單名稱
            _MatchDetailReply.Columns.Add("AE", typeof(string));//營業員代號
            _MatchDetailReply.Columns.Add("FCMNO", typeof(string));//期貨商代碼
            _MatchDetailReply.Columns.Add("R6NetWorkID", typeof(string));//期交所回補的網點號
            _MatchDetailReply.Columns.Add("ORDERKIND", typeof(string));//單別

            _MatchDetailReply.CaseSensitive = true;
            _MatchDetailReply.Columns["ORDERKIND"].DefaultValue = "";
            DataColumn[] columnArray = new DataColumn[] {
                _MatchDetailReply.Columns["orderNo"]
                ,_MatchDetailReply.Columns["netWorkId"]
                , _MatchDetailReply.Columns["matchseq"]
            };
            // The key is orderNo, netWorkId and matchseq. The parsers remove each row right after
            // adding it, so the key only rejects a row whose key columns are null. It never
            // compares a fill against an earlier fill.
            _MatchDetailReply.PrimaryKey = columnArray;
        }

        /// <summary>
        /// 收到資料
        /// </summary>
        /// <param name="buffer">短連線傳回來的資料</param>
        /// <returns>組長連線使用的資料</returns>
        public byte[] Received(byte[] buffer)
        {
            // Any exception in this block, such as an index past the end of a short buffer or an
            // exception thrown by an event subscriber, is reported through Error. The method then
            // returns the buffer it last held, which is the decoded one when DataEncode is on. The
            // parsers catch their own failures, so most parse errors are reported inside them
            // before reaching this catch.
            try
            {
                if (_DataEncode)
                {
                    buffer = SockClientParserFunction.DecodeData(buffer);
                }
                // The first byte selects the frame kind. Other (34) is passed raw to ReceivedOther,
                // Alive (19) and Connecting (1) need no action, and GeneralTrade (32) carries an
                // exchange message. Any other value is ignored.
                switch (buffer[0])
                {
                    // With no ReceivedOther subscriber the frame is dropped and nothing is
                    // reported.
                    case SockClientParserFunction.SOLNOBEXSocketHead.Other: //DDSC伺服器傳送CACount.20的確認
                        if (ReceiveOtherHandler != null)
                            ReceiveOtherHandler(buffer);
                        break;
                    case SockClientParserFunction.SOLNOBEXSocketHead.Alive: //DDSC伺服器確認[成功]訊息驗證成功
                        break;
                    case SockClientParserFunction.SOLNOBEXSocketHead.Connecting://DDSC伺服器確認[成功]期交所序號連線登入TBUYSELL.04
                        break;
                    case SockClientParserFunction.SOLNOBEXSocketHead.GeneralTrade://期交所回復訊息					
                        // The old and new seq are read from the frame before dispatch, so every
                        // parser can look the order up by seq and return both values in its
                        // ReplyObject. Both come back untrimmed, and each parser decides whether
                        // to trim.
                        string seq = SockClientParserFunction.getSOLNOBEXRawDataOldSeq(buffer);
                        string NewSeq = SockClientParserFunction.getSOLNOBEXRawDataNewSeq(buffer);
                        string SOLNOBEXMessageTime = SockClientParserFunction.getSOLNOBEXMessageTime(buffer);
                        byte[] branerexBuffer = SockClientParserFunction.getBRANEREXRaw(buffer);
                        // Bytes 2 and 3 of the body select the message kind, and 0x30 followed by
                        // 0x31 to 0x35 are the ASCII digit pairs "01" to "05". Any other pair
                        // falls through without an event or an error, and Received still returns
                        // the buffer.
                        switch (branerexBuffer[2])
                        {
                            case 0x30:
                                switch (branerexBuffer[3])
                                {
                                    case 0x31://委託回復通知DDSC.33
                                        // Only this case passes the whole frame instead of
                                        // branerexBuffer, because ReceivedOrder also reads the header's
                                        // SOURCECODE and the notes in the second header.
                                        onReceivedReturn(ReceivedAcion.ReceivedOrder, ReceivedOrder(seq, NewSeq, SOLNOBEXMessageTime, buffer));
                                        break;
                                    case 0x32://委託回覆DDSC.37
                                        // Each parser returns a ReplyObject, or null when it drops
                                        // the frame. onReceivedReturn raises ReceivedReturn only
                                        // for non-null results, so a dropped frame produces no
                                        // event at all.
                                        onReceivedReturn(ReceivedAcion.ReceivedReply, ReceivedReply(seq, NewSeq, SOLNOBEXMessageTime, branerexBuffer));
                                        break;
                                    case 0x33://委託錯誤通知DDSC.35
                                        onReceivedReturn(ReceivedAcion.ReceivedErrorReply, ReceivedErrorReply(seq, NewSeq, SOLNOBEXMessageTime, branerexBuffer));
                                        break;
                                    case 0x34:
                                        // Match notices share one code, and byte 37 of the body
                                        // then separates a single-leg fill (0x31) from a multi-leg
                                        // fill (0x32). Any other value at that position produces
                                        // nothing.
                                        switch (branerexBuffer[37])
                                        {
                                            case 0x31://成交通知DDSC.39
                                                onReceivedReturn(ReceivedAcion.ReceivedMatchReply, ReceivedMatchReply(seq, NewSeq, SOLNOBEXMessageTime, branerexBuffer));
                                                break;
                                            case 0x32: //多品成交通知DDSC.41
                                                onReceivedReturn(ReceivedAcion.ReceivedMutiMatchReply, ReceivedMutiMatchReply(seq, NewSeq, SOLNOBEXMessageTime, branerexBuffer));
                                                break;
                                        }
                                        break;
                                    case 0x35://委託刪除通知DDSC.41
                                        onReceivedReturn(ReceivedAcion.ReceivedDeleteReply, ReceivedDeleteReply(seq, NewSeq, SOLNOBEXMessageTime, branerexBuffer));
                                        break;
                                }
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }

            return buffer;
        }
        /// <summary>
        /// 應答封包 收到DDSCRawData.12就要回覆 
        /// </summary>
        /// <param name="company">期貨商代碼</param>
        /// <param name="userid">使用者ID</param>
        /// <returns>SOLNOBEXAckData.1</returns>
        public byte[] CombineAck(string company, string userid)
        {
            // Builds the answer to a keep-alive: an Alive frame with the current Seq prefix as
            // both old and new seq, blank notes and no body. On failure the catch raises Error and
            // the method returns null, so the caller has to check for null before sending. A null
            // company or userid throws at PadRight and takes that path.
            byte[] data = null;
            try
            {
                //※START SOLNOBEXAckData.1
                SockClientParserFunction.SOLNOBEXHead head = new SockClientParserFunction.SOLNOBEXHead();
                ////FROM 01
                head.HEAD = new byte[] { SockClientParserFunction.SOLNOBEXSocketHead.Alive };
                //FROM 02
                head.MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                //FROM 03
                head.USERID = Encoding.ASCII.GetBytes(userid.PadRight(20, ' '));
                //FROM 04
                head.COMPANY = Encoding.ASCII.GetBytes(company.PadRight(7, ' '));
                //FROM 05
                head.SOURCECODE = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 06
                head.FLAG = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 07
                head.TMP = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 08
                byte[] head2buf = SockClientParserFunction.StructureToByteArray(new SockClientParserFunction.SOLNOBEXHead2()
                {
                    oldseq = Encoding.ASCII.GetBytes(Seq.PadRight(25, ' ')),
                    newseq = Encoding.ASCII.GetBytes(Seq.PadRight(25, ' ')),
                    Note1 = Encoding.ASCII.GetBytes("".PadRight(50, ' ')),
                    Note2 = Encoding.ASCII.GetBytes("".PadRight(50, ' ')),
                    Note3 = Encoding.ASCII.GetBytes("".PadRight(50, ' '))
                }
                );
                // LENGTH counts only what follows the fixed header, here the second header, and
                // leaves out the 0x0A terminator. BitConverter gives low byte first on a
                // little-endian machine, so the two bytes are reversed: a length of 200 becomes 00
                // C8. Convert.ToInt16 throws above 32767, and the catch then returns null.
                head.LENGTH = BitConverter.GetBytes(Convert.ToInt16(head2buf.Length));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(head.LENGTH, 0, 2);
                // The header is serialized only after LENGTH has been filled in and reversed.
                // Serializing it earlier would send the unset length field.
                byte[] headbuf = SockClientParserFunction.StructureToByteArray(head);
                List<byte> transbuf = new List<byte>();
                transbuf.AddRange(headbuf);
                transbuf.AddRange(head2buf);
                // The single 0x0A byte ends the frame and is not counted in LENGTH.
                transbuf.AddRange(new byte[] { 0x0A });
                data = transbuf.ToArray();
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return data;
        }

        /// <summary>
        /// CombineConnect
        /// </summary>
        /// <param name="company">company</param>
        /// <param name="userid">userid</param>
        /// <returns>CombineConnect</returns>
        public byte[] CombineConnect(string company, string userid)
        {
            // Builds the login frame of the Connecting kind with blank seqs, notes, source, flag
            // and spare byte. As a side effect it resets the Seq prefix to empty, so every seq
            // generated after a connect is the hex serial alone, such as "1a", until Seq is set
            // again. The serial counter itself is not reset.
            byte[] data = null;
            try
            {
                //※START SOLNOBEXAckData.2
                SockClientParserFunction.SOLNOBEXHead head = new SockClientParserFunction.SOLNOBEXHead();
                //FROM 01
                head.HEAD = new byte[] { SockClientParserFunction.SOLNOBEXSocketHead.Connecting };
                //FROM 02
                head.MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                //FROM 03
                head.USERID = Encoding.ASCII.GetBytes(userid.PadRight(20, ' '));
                //FROM 04
                head.COMPANY = Encoding.ASCII.GetBytes(company.PadRight(7, ' '));
                //FROM 05
                head.SOURCECODE = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 06
                head.FLAG = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 07
                head.TMP = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 08;
                Seq = "";
                byte[] head2buf = SockClientParserFunction.StructureToByteArray(
                    new SockClientParserFunction.SOLNOBEXHead2()
                    {
                        oldseq = Encoding.ASCII.GetBytes("".PadRight(25, ' ')),
                        newseq = Encoding.ASCII.GetBytes("".PadRight(25, ' ')),
                        Note1 = Encoding.ASCII.GetBytes("".PadRight(50, ' ')),
                        Note2 = Encoding.ASCII.GetBytes("".PadRight(50, ' ')),
                        Note3 = Encoding.ASCII.GetBytes("".PadRight(50, ' '))
                    });
                head.LENGTH = BitConverter.GetBytes(Convert.ToInt16(head2buf.Length));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(head.LENGTH, 0, 2);
                byte[] headbuf = SockClientParserFunction.StructureToByteArray(head);
                List<byte> transbuf = new List<byte>();
                transbuf.AddRange(headbuf);
                transbuf.AddRange(head2buf);
                transbuf.AddRange(new byte[] { 0x0A });
                data = transbuf.ToArray();
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return data;
        }

        /// <summary>
        /// 訂閱期貨商、帳號使用的交易的資料
        /// </summary>
        /// <param name="UserID">UserID</param>
        /// <param name="brokerid">期貨商代碼</param>
        /// <param name="act">期貨帳號</param>
        /// <param name="subact">下單帳號</param>
        /// <returns>SOLNOBEXRawData</returns>
        public byte[] CombinSubcribeTradeAct(string UserID, string brokerid, string act, string subact)
        {
            // Subscribes a user to one account. The body is 21 ASCII characters: broker id,
            // account and sub-account, each right-padded to seven. PadRight never shortens, so a
            // longer value shifts the fields after it, and LENGTH grows to match. COMPANY is left
            // blank in this frame even though a broker id is supplied.
            byte[] buffer = null;
            try
            {
                //START SOLNOBEXRawData  
                SockClientParserFunction.SOLNOBEXHead head = new SockClientParserFunction.SOLNOBEXHead();
                //FROM 01
                head.HEAD = new byte[] { SockClientParserFunction.SOLNOBEXSocketHead.RegTradeAct };
                //FROM 02
                head.MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                //FROM 03
                head.USERID = Encoding.ASCII.GetBytes(UserID.PadRight(20, ' '));
                //FROM 04
                head.COMPANY = Encoding.ASCII.GetBytes("".PadRight(7, ' '));
                //FROM 05
                head.SOURCECODE = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 06
                head.FLAG = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 07
                head.TMP = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 08
                SockClientParserFunction.SOLNOBEXHead2 head2 = new SockClientParserFunction.SOLNOBEXHead2();
                head2.oldseq = Encoding.ASCII.GetBytes("".PadRight(25, ' '));
                head2.newseq = Encoding.ASCII.GetBytes("".PadRight(25, ' '));
                head2.Note1 = Encoding.ASCII.GetBytes("".PadRight(50, ' '));
                head2.Note2 = Encoding.ASCII.GetBytes("".PadRight(50, ' '));
                head2.Note3 = Encoding.ASCII.GetBytes("".PadRight(50, ' '));

                // Broker ABC, account 1234567 and an empty sub-account give "ABC" plus four
                // spaces, "1234567", then seven spaces, 21 characters in all.
                string accounts = brokerid.PadRight(7, ' ') + act.PadRight(7, ' ') + subact.PadRight(7, ' ');
                byte[] accountbuf = Encoding.ASCII.GetBytes(accounts);

                byte[] head2buf = SockClientParserFunction.StructureToByteArray(head2);
                // LENGTH covers the second header plus the account text, but not the terminator,
                // so it changes with the padded account length.
                head.LENGTH = BitConverter.GetBytes(Convert.ToInt16(head2buf.Length + accountbuf.Length));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(head.LENGTH, 0, 2);
                byte[] headbuf = SockClientParserFunction.StructureToByteArray(head);
                List<byte> transbuf = new List<byte>();
                transbuf.AddRange(headbuf);
                transbuf.AddRange(head2buf);
                transbuf.AddRange(accountbuf);
                transbuf.AddRange(new byte[] { 0x0A });
                buffer = transbuf.ToArray();

            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return buffer;
        }
        /// <summary>
        /// 合併要送出的封包 SOLNOBEXRawData
        /// </summary>
        /// <param name="Flag">Flag</param>
        /// <param name="ProductType">ProductType</param>
        /// <param name="TradeType">TradeType</param>
        /// <param name="Exectype">Exectype</param>
        /// <param name="FCMNO">FCMNO</param>
        /// <param name="ORDERNO">ORDERNO</param>
        /// <param name="INVESTORACNO">INVESTORACNO</param>
        /// <param name="SUBACT">SUBACT</param>
        /// <param name="COMMODITYID">COMMODITYID</param>
        /// <param name="BUYSELLCODE">BUYSELLCODE</param>
        /// <param name="ORDERTYPE">ORDERTYPE</param>
        /// <param name="ORDERPRICE">ORDERPRICE</param>
        /// <param name="ORDERQUANTITY">ORDERQUANTITY</param>
        /// <param name="ORDERCONDITION">ORDERCONDITION</param>
        /// <param name="OPENOFFSETFLAG">OPENOFFSETFLAG</param>
        /// <param name="NetwordkId">NetwordkId</param>
        /// <param name="AE">AE</param>
        /// <param name="seq">seq</param>
        /// <param name="data">data</param>
        /// <returns>SOLNOBEXRawData</returns>
        public byte[] Combine(
            string UserID,
            string Note1,
            string Note2,
            string Note3,
            string Flag,
            string ProductType,
            string TradeType,
            string Exectype,
            string FCMNO,
            string ORDERNO,
            string INVESTORACNO,
            string SUBACT,
            string COMMODITYID,
            string BUYSELLCODE,
            string ORDERTYPE,
            decimal ORDERPRICE,
            int ORDERQUANTITY,
            string ORDERCONDITION,
            string OPENOFFSETFLAG,
            string NetwordkId,
            string AE,
            string ORDER_SRC,
            out string seq,
            out string data
            )
        {
            // Builds a complete order frame as one marshalled struct and also returns the ASCII
            // text of the body in data. Both out values start empty. If an exception occurs, the
            // method returns null and data stays empty, while seq keeps any value that was already
            // generated. The row work for Exectype "0", "4", "5" and "m" happens before
            // serialization, so a failure there also yields null.
            byte[] buffer = null;
            data = "";
            seq = "";
            try
            {
                //FROM4 BRANEREXOrer
                SockClientParserFunction.BRANEREXOrder BRANEREXOrder = new SockClientParserFunction.BRANEREXOrder();
                //FROM 01
                BRANEREXOrder.ESCCODE = new char[] { Convert.ToChar(27) };
                //FROM 02                
                BRANEREXOrder.Systemtype = "0".ToCharArray();
                //FROM 03     
                BRANEREXOrder.MessageType = "01".ToCharArray();
                //FROM 04  
                BRANEREXOrder.MessageTime = DateTime.Now.ToString("HHmmssff").ToCharArray();
                //FROM 05 
                BRANEREXOrder.NetWorkID = NetwordkId.PadLeft(10, '0').ToCharArray();
                //FROM 06 
                BRANEREXOrder.OrgNetWorkID = NetwordkId.PadLeft(10, '0').ToCharArray();
                //FROM 07 
                BRANEREXOrder.HFUHF = _HFUHF.PadRight(1, ' ').ToCharArray();
                //FROM 08 
                BRANEREXOrder.StatusCode = "000".ToCharArray();
                //FROM 09 
                BRANEREXOrder.ProductType = ProductType.PadRight(1, ' ').ToCharArray();
                //FROM 10 
                BRANEREXOrder.TradeType = TradeType.PadRight(1, ' ').ToCharArray();
                //FROM 11 
                BRANEREXOrder.Exectype = Exectype.PadRight(1, ' ').ToCharArray();
                //FROM 12 
                BRANEREXOrder.FCMNO = FCMNO.PadRight(7, ' ').ToCharArray();
                //FROM 13 
                BRANEREXOrder.ORDERNO = ORDERNO.PadRight(5, ' ').ToCharArray();
                //FROM 14 
                BRANEREXOrder.INVESTORACNO = INVESTORACNO.PadRight(7, ' ').ToCharArray();
                //FROM 15
                BRANEREXOrder.SUBACT = SUBACT.PadRight(7, ' ').ToCharArray();
                //FROM 16 
                BRANEREXOrder.COMMODITYID = COMMODITYID.PadRight(20, ' ').ToCharArray();
                //FROM 17 
                BRANEREXOrder.BUYSELLCODE = BUYSELLCODE.PadRight(1, ' ').ToCharArray();
                //FROM 18 
                BRANEREXOrder.ORDERTYPE = ORDERTYPE.PadRight(1, ' ').ToCharArray();
                //FROM 19
                if (ORDERPRICE > 0)
                    BRANEREXOrder.SIGN = "0".ToCharArray();
                else
                    BRANEREXOrder.SIGN = "-".ToCharArray();
                // SIGN is "0" only for a price above zero, so zero and negative prices both get
                // "-". The price text comes from RENVORIO.Function.setPrice with arguments 5 and
                // 4, and the parsers read it back through getPrice with the same arguments. The
                // quantity written next is zero-padded on the left, so 12 becomes "00012", and
                // PadLeft does not cut, so 123456 stays six digits.
                BRANEREXOrder.ORDERPRICE = RENVORIO.Function.setPrice(5, 4, ORDERPRICE).ToCharArray();
                //FROM 20 
                BRANEREXOrder.ORDERQUANTITY = ORDERQUANTITY.ToString().PadLeft(5, '0').ToCharArray();
                //FROM 21 
                BRANEREXOrder.ORDERCONDITION = ORDERCONDITION.PadRight(1, ' ').ToCharArray();
                //FROM 22
                BRANEREXOrder.OPENOFFSETFLAG = OPENOFFSETFLAG.PadRight(1, ' ').ToCharArray();

                //FROM 23 
                BRANEREXOrder.MachineID = _MachineID.PadRight(15, ' ').ToCharArray();
                //FROM 24 
                BRANEREXOrder.AE = AE.PadRight(6, ' ').ToCharArray();
                //FROM 25 
                BRANEREXOrder.ODRSRC = _ODRSRC.PadRight(2, ' ').ToCharArray();
                //FROM 26 
                BRANEREXOrder.ODRMEDIA = _ODRMEDIA.PadRight(1, ' ').ToCharArray();
                //FROM 27 
                BRANEREXOrder.SRCID = _SRCID.PadRight(2, ' ').ToCharArray();
                //FROM 28 
                BRANEREXOrder.ORDER_SRC = ORDER_SRC.PadRight(1, ' ').ToCharArray();
                //FROM 29
                BRANEREXOrder.INFOR_SRC = _INFOR_SRC.PadRight(3, ' ').ToCharArray();
                //FROM 30
                BRANEREXOrder.FILLER = "".PadRight(121, ' ').ToCharArray();
                //FROM 31
                BRANEREXOrder.TERMINALCODE = new char[] { Convert.ToChar(10) };

                // data holds the text of the body alone, with its escape character and terminator
                // but without either header. ASCII turns any character above 127, for example in a
                // note or commodity id, into '?'.
                data = Encoding.ASCII.GetString(SockClientParserFunction.StructureToByteArray(BRANEREXOrder));

                //※START SOLNOBEXRawData
                SockClientParserFunction.DDSCPSGOrder DDSCPSGOrder = new SockClientParserFunction.DDSCPSGOrder();
                //FROM 01
                SockClientParserFunction.SOLNOBEXHead head = new SockClientParserFunction.SOLNOBEXHead();
                //FROM 02 
                head.HEAD = new byte[] { SockClientParserFunction.SOLNOBEXSocketHead.GeneralTrade };
                //FROM 03
                head.MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                //FROM 04
                head.USERID = Encoding.ASCII.GetBytes(UserID.PadRight(20, ' '));
                //FROM 05
                head.COMPANY = Encoding.ASCII.GetBytes(FCMNO.PadRight(7, ' '));
                //FROM 06
                head.SOURCECODE = Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                //FROM 07
                head.FLAG = Encoding.ASCII.GetBytes(Flag.PadRight(1, ' '));
                //FROM 08
                head.TMP = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 09
                #region 取得流水號
                //修改網點號後的修改
                // One counter serves order, cancel-all and resend frames. Interlocked keeps each
                // increment atomic across threads. After int.MaxValue it wraps to int.MinValue,
                // and hex formatting then yields "80000000".
                int serial = System.Threading.Interlocked.Increment(ref OrderCurrentSerial);
                // The hex suffix is lower case, so serial 26 gives "1a". PadRight never shortens:
                // a 24-character prefix with a two-digit serial yields 26 characters, and the seq
                // fields then receive more bytes than their 25-character padding.
                seq = (_seq + Convert.ToString(serial, 16)).PadRight(25, ' ');
                #endregion
                // The generated seq goes into both the old and the new seq fields. Each note is
                // padded to 50 characters but not cut, and a null note throws at PadRight.
                SockClientParserFunction.SOLNOBEXHead2 head2 = new SockClientParserFunction.SOLNOBEXHead2();
                head2.oldseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' '));
                head2.newseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' '));
                head2.Note1 = Encoding.ASCII.GetBytes(Note1.PadRight(50, ' '));
                head2.Note2 = Encoding.ASCII.GetBytes(Note2.PadRight(50, ' '));
                head2.Note3 = Encoding.ASCII.GetBytes(Note3.PadRight(50, ' '));

                // Here LENGTH is the marshalled size of the second header plus the body. The outer
                // header and the terminator byte are not counted.
                head.LENGTH = BitConverter.GetBytes(Convert.ToInt16(Marshal.SizeOf(head2) + Marshal.SizeOf(BRANEREXOrder)));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(head.LENGTH, 0, 2);
                DDSCPSGOrder.HEAD = head;
                DDSCPSGOrder.HEAD2 = head2;
                DDSCPSGOrder.BRANEREXOrder = BRANEREXOrder;
                DDSCPSGOrder.TERMINALCODE = new byte[] { 0x0A };

                // The order book is changed only after the frame is composed, and under the same
                // lock the parsers take. A reply handled on another thread therefore cannot
                // interleave with these row edits.
                lock (_OrderReply)
                {
                    DataRow[] dr;
                    DataRow dr1;
                    switch (Exectype)
                    {
                        // A new order gets a placeholder row with status 委託中 and the START code,
                        // zero matched and unfilled quantities, and RawStatus "1", which marks it
                        // as sent from here. ReceivedReply later replaces NoMatchQty with the
                        // server's after-quantity and sets the real status code. This path leaves
                        // SUBACT empty and does not add the row to the order-number index.
                        case "0":
                            dr1 = _OrderReply.NewRow();
                            dr1["orderNo"] = ORDERNO;
                            dr1["orderTime"] = System.DateTime.Now.ToString("HH:mm:ss");
                            dr1["investorAcno"] = INVESTORACNO;
                            dr1["BS"] = BUYSELLCODE;
                            dr1["productId"] = COMMODITYID;
                            dr1["orderPrice"] = ORDERPRICE;
                            dr1["orderQty"] = ORDERQUANTITY;
                            dr1["matchQty"] = 0;
                            dr1["NoMatchQty"] = 0;
                            dr1["DelQty"] = 0;
                            dr1["Statuscode"] = START;
                            dr1["OrderStatus"] = ORDERING;
                            dr1["ORDERTYPE"] = ORDERTYPE;
                            dr1["netWorkId"] = NetwordkId;//鎖定 WEB 與  WIN

                            // F with TradeType 1 gives kind 1, F with any other trade type gives
                            // 4, another product type with TradeType 1 gives 2, and anything else
                            // gives 3. NewOrder and the amendment methods map kinds to product and
                            // trade type the opposite way, so kinds 1 to 4 round-trip unchanged.
                            dr1["productKind"] = ProductType == "F" ? (TradeType == "1" ? "1" : "4") : (TradeType == "1" ? "2" : "3");
                            dr1["OpenOffSetFlag"] = OPENOFFSETFLAG;
                            // Day trading is inferred only from OPENOFFSETFLAG "2"; every other
                            // flag, including "0", "1" and empty, gives N.
                            dr1["dtrade"] = (OPENOFFSETFLAG == "2" ? "Y" : "N");
                            dr1["OrderCondition"] = ORDERCONDITION;
                            dr1["AE"] = AE;
                            dr1["seq"] = seq.Trim();
                            dr1["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                            dr1["multipleKind"] = RENVORIO.Function.getMultipleKind(dr1["productKind"].ToString(), COMMODITYID);
                            dr1["SourceCode"] = _SourceCode;
                            dr1["ODRMEDIA"] = _ODRMEDIA;
                            dr1["ODRSRC"] = ODRSRC;
                            dr1["FCMNO"] = FCMNO;
                            //寫入註解
                            dr1["Note1"] = Note1;
                            dr1["Note2"] = Note2;
                            dr1["Note3"] = Note3;
                            dr1["ORDER_SRC"] = ORDER_SRC;
                            dr1["tradedate"] = _Tradedate;
                            dr1["RawStatus"] = "1";

                            _OrderReply.Rows.Add(dr1);
                            // Dictionary.Add throws on a seq that is already present. The
                            // exception is caught below, the row added just before stays in the
                            // table, and Combine returns null.
                            _SeqData.Add(seq.Trim(), dr1);
                            break;
                        case "5":
                            // Amendments find the order only through Tradedate plus the network id
                            // passed in. When nothing matches, no row changes, but the frame is
                            // still serialized and returned.
                            _NetWorkidData.TryGetValue(_Tradedate + NetwordkId, out dr1);
                            if (dr1 == null)
                                dr = new DataRow[0];
                            else
                                dr = new DataRow[] { dr1 };

                            if (dr.Length > 0)
                            {
                                dr[0].BeginEdit();
                                dr[0]["OrderStatus"] = ORDERINGDEL;
                                // RawStatus is reset to "1" rather than appended. The reply to
                                // this request then reads "12", a trail ReceivedReply never
                                // retires, so the row stays until a delete or match notice
                                // follows.
                                dr[0]["RawStatus"] = "1";
                                dr[0]["SourceCode"] = _SourceCode;
                                //寫入註解
                                dr[0]["Note1"] = Note1;
                                dr[0]["Note2"] = Note2;
                                dr[0]["Note3"] = Note3;
                                dr[0]["ODRMEDIA"] = _ODRMEDIA;
                                dr[0].EndEdit();
                            }
                            break;
                        // Exectype "4" marks the row 取消中, as Cancel requests, while "5" above
                        // marks it 減量中, as Delete requests. In both cases the final status arrives
                        // with the delete notice.
                        case "4":
                            _NetWorkidData.TryGetValue(_Tradedate + NetwordkId, out dr1);
                            if (dr1 == null)
                                dr = new DataRow[0];
                            else
                                dr = new DataRow[] { dr1 };

                            if (dr.Length > 0)
                            {
                                dr[0].BeginEdit();
                                dr[0]["RawStatus"] = "1";
                                dr[0]["OrderStatus"] = ORDERINGCANCEL;
                                dr[0]["SourceCode"] = _SourceCode;
                                //寫入註解
                                dr[0]["Note1"] = Note1;
                                dr[0]["Note2"] = Note2;
                                dr[0]["Note3"] = Note3;
                                dr[0]["ODRMEDIA"] = _ODRMEDIA;
                                dr[0].EndEdit();
                            }
                            break;
                        case "m":
                            _NetWorkidData.TryGetValue(_Tradedate + NetwordkId, out dr1);
                            if (dr1 == null)
                                dr = new DataRow[0];
                            else
                                dr = new DataRow[] { dr1 };

                            if (dr.Length > 0)
                            {
                                dr[0].BeginEdit();
                                dr[0]["OrderStatus"] = ORDERINGCHANGE;
                                dr[0]["RawStatus"] = "1";
                                dr[0]["SourceCode"] = _SourceCode;
                                // A price change records the new ORDERTYPE and status at once. The
                                // new price and condition reach the row only when ReceivedReply
                                // handles the server's answer.
                                dr[0]["ORDERTYPE"] = ORDERTYPE;
                                //寫入註解
                                dr[0]["Note1"] = Note1;
                                dr[0]["Note2"] = Note2;
                                dr[0]["Note3"] = Note3;
                                dr[0]["ODRMEDIA"] = _ODRMEDIA;
                                dr[0].EndEdit();
                            }
                            break;
                    }
                }

                //※END   SOLNOBEXRawData
                buffer = SockClientParserFunction.StructureToByteArray(DDSCPSGOrder);
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return buffer;
        }

        /// <summary>
        /// 合併要送出的封包 SOLNOBEXRawData
        /// </summary>
        /// <param name="Flag">Flag</param>
        /// <param name="ProductType">ProductType</param>
        /// <param name="TradeType">TradeType</param>
        /// <param name="Exectype">Exectype</param>
        /// <param name="FCMNO">FCMNO</param>
        /// <param name="ORDERNO">ORDERNO</param>
        /// <param name="INVESTORACNO">INVESTORACNO</param>
        /// <param name="SUBACT">SUBACT</param>
        /// <param name="COMMODITYID">COMMODITYID</param>
        /// <param name="BUYSELLCODE">BUYSELLCODE</param>
        /// <param name="ORDERTYPE">ORDERTYPE</param>
        /// <param name="ORDERPRICE">ORDERPRICE</param>
        /// <param name="ORDERQUANTITY">ORDERQUANTITY</param>
        /// <param name="ORDERCONDITION">ORDERCONDITION</param>
        /// <param name="OPENOFFSETFLAG">OPENOFFSETFLAG</param>
        /// <param name="NetwordkId">NetwordkId</param>
        /// <param name="AE">AE</param>
        /// <param name="seq">seq</param>
        /// <param name="data">data</param>
        /// <returns>SOLNOBEXRawData</returns>
        public byte[] CombinePlus(
            string UserID,
            string Note1,
            string Note2,
            string Note3,
            string Flag,
            string ProductType,
            string TradeType,
            string Exectype,
            string FCMNO,
            string ORDERNO,
            string INVESTORACNO,
            string SUBACT,
            string COMMODITYID,
            string BUYSELLCODE,
            string ORDERTYPE,
            decimal ORDERPRICE,
            int ORDERQUANTITY,
            string ORDERCONDITION,
            string OPENOFFSETFLAG,
            string NetwordkId,
            string AE,
            string ORDER_SRC,
            string DATA,
            out string seq)
        {
            // Uses the same body fields and row handling as Combine, but assembles the frame from
            // separately serialized parts and appends the caller's DATA text after the body. The
            // body text is not returned. seq starts empty and keeps whatever was generated if a
            // later step fails.
            byte[] buffer = null;
            seq = "";
            try
            {
                //FROM4 BRANEREXOrer
                SockClientParserFunction.BRANEREXOrder BRANEREXOrder = new SockClientParserFunction.BRANEREXOrder();
                //FROM 01
                BRANEREXOrder.ESCCODE = new char[] { Convert.ToChar(27) };
                //FROM 02                
                BRANEREXOrder.Systemtype = "0".ToCharArray();
                //FROM 03     
                BRANEREXOrder.MessageType = "01".ToCharArray();
                //FROM 04  
                BRANEREXOrder.MessageTime = DateTime.Now.ToString("HHmmssff").ToCharArray();
                //FROM 05 
                BRANEREXOrder.NetWorkID = NetwordkId.PadLeft(10, '0').ToCharArray();
                //FROM 06 
                BRANEREXOrder.OrgNetWorkID = NetwordkId.PadLeft(10, '0').ToCharArray();
                //FROM 07 
                BRANEREXOrder.HFUHF = _HFUHF.PadRight(1, ' ').ToCharArray();
                //FROM 08 
                BRANEREXOrder.StatusCode = "000".ToCharArray();
                //FROM 09 
                BRANEREXOrder.ProductType = ProductType.PadRight(1, ' ').ToCharArray();
                //FROM 10 
                BRANEREXOrder.TradeType = TradeType.PadRight(1, ' ').ToCharArray();
                //FROM 11 
                BRANEREXOrder.Exectype = Exectype.PadRight(1, ' ').ToCharArray();
                //FROM 12 
                BRANEREXOrder.FCMNO = FCMNO.PadRight(7, ' ').ToCharArray();
                //FROM 13 
                BRANEREXOrder.ORDERNO = ORDERNO.PadRight(5, ' ').ToCharArray();
                //FROM 14 
                BRANEREXOrder.INVESTORACNO = INVESTORACNO.PadRight(7, ' ').ToCharArray();
                //FROM 15
                BRANEREXOrder.SUBACT = SUBACT.PadRight(7, ' ').ToCharArray();
                //FROM 16 
                BRANEREXOrder.COMMODITYID = COMMODITYID.PadRight(20, ' ').ToCharArray();
                //FROM 17 
                BRANEREXOrder.BUYSELLCODE = BUYSELLCODE.PadRight(1, ' ').ToCharArray();
                //FROM 18 
                BRANEREXOrder.ORDERTYPE = ORDERTYPE.PadRight(1, ' ').ToCharArray();
                //FROM 19
                if (ORDERPRICE > 0)
                    BRANEREXOrder.SIGN = "0".ToCharArray();
                else
                    BRANEREXOrder.SIGN = "-".ToCharArray();
                // The sign, price text and quantity padding follow the same rules as in Combine:
                // SIGN is "0" only for prices above zero, and a quantity of 7 is sent as "00007".
                BRANEREXOrder.ORDERPRICE = RENVORIO.Function.setPrice(5, 4, ORDERPRICE).ToCharArray();
                //FROM 20 
                BRANEREXOrder.ORDERQUANTITY = ORDERQUANTITY.ToString().PadLeft(5, '0').ToCharArray();
                //FROM 21 
                BRANEREXOrder.ORDERCONDITION = ORDERCONDITION.PadRight(1, ' ').ToCharArray();
                //FROM 22
                BRANEREXOrder.OPENOFFSETFLAG = OPENOFFSETFLAG.PadRight(1, ' ').ToCharArray();

                //FROM 23 
                BRANEREXOrder.MachineID = _MachineID.PadRight(15, ' ').ToCharArray();
                //FROM 24 
                BRANEREXOrder.AE = AE.PadRight(6, ' ').ToCharArray();
                //FROM 25 
                BRANEREXOrder.ODRSRC = _ODRSRC.PadRight(2, ' ').ToCharArray();
                //FROM 26 
                BRANEREXOrder.ODRMEDIA = _ODRMEDIA.PadRight(1, ' ').ToCharArray();
                //FROM 27 
                BRANEREXOrder.SRCID = _SRCID.PadRight(2, ' ').ToCharArray();
                //FROM 28 
                BRANEREXOrder.ORDER_SRC = ORDER_SRC.PadRight(1, ' ').ToCharArray();
                //FROM 29
                BRANEREXOrder.INFOR_SRC = _INFOR_SRC.PadRight(3, ' ').ToCharArray();
                //FROM 30
                BRANEREXOrder.FILLER = "".PadRight(121, ' ').ToCharArray();
                //FROM 31
                BRANEREXOrder.TERMINALCODE = new char[] { Convert.ToChar(10) };

                //※START SOLNOBEXRawData
                SockClientParserFunction.DDSCPSGOrder DDSCPSGOrder = new SockClientParserFunction.DDSCPSGOrder();
                //FROM 01
                SockClientParserFunction.SOLNOBEXHead head = new SockClientParserFunction.SOLNOBEXHead();
                //FROM 02 
                head.HEAD = new byte[] { SockClientParserFunction.SOLNOBEXSocketHead.GeneralTrade };
                //FROM 03
                head.MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                //FROM 04
                head.USERID = Encoding.ASCII.GetBytes(UserID.PadRight(20, ' '));
                //FROM 05
                head.COMPANY = Encoding.ASCII.GetBytes(FCMNO.PadRight(7, ' '));
                //FROM 06
                head.SOURCECODE = Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                //FROM 07
                head.FLAG = Encoding.ASCII.GetBytes(Flag.PadRight(1, ' '));
                //FROM 08
                head.TMP = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 09
                #region 取得流水號

                //修改網點號後的修改
                int serial = System.Threading.Interlocked.Increment(ref OrderCurrentSerial);
                // The same counter serves Combine, CombinePlus, delete-all and 補單 frames, so seqs
                // from all of them are unique within one object until the counter wraps.
                seq = (_seq + Convert.ToString(serial, 16)).PadRight(25, ' ');
                #endregion

                byte[] head2 = SockClientParserFunction.StructureToByteArray(
                    new SockClientParserFunction.SOLNOBEXHead2()
                    {
                        oldseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' ')),
                        newseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' ')),
                        Note1 = Encoding.ASCII.GetBytes(Note1.PadRight(50, ' ')),
                        Note2 = Encoding.ASCII.GetBytes(Note2.PadRight(50, ' ')),
                        Note3 = Encoding.ASCII.GetBytes(Note3.PadRight(50, ' '))
                    });
                // The parts are serialized separately and concatenated, so LENGTH below is taken
                // from the actual array lengths rather than from Marshal.SizeOf as in Combine.
                byte[] psgorder = SockClientParserFunction.StructureToByteArray(BRANEREXOrder);
                // DATA is encoded as ASCII, one byte per character, and counted in LENGTH together
                // with the second header and the body; a 10-character DATA adds 10. A null DATA
                // throws here, and the method then returns null.
                byte[] data = Encoding.ASCII.GetBytes(DATA);

                head.LENGTH = BitConverter.GetBytes(Convert.ToInt16(head2.Length + psgorder.Length + data.Length));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(head.LENGTH, 0, 2);
                byte[] headbuf = SockClientParserFunction.StructureToByteArray(head);
                List<byte> transbuf = new List<byte>();
                transbuf.AddRange(headbuf);
                transbuf.AddRange(head2);
                transbuf.AddRange(psgorder);
                transbuf.AddRange(data);
                transbuf.AddRange(new byte[] { 0x0A });
                // The frame is complete before the order book is touched. An exception in the row
                // edits below, such as a duplicate seq, is reported through Error, but the
                // finished frame is still returned, so the caller may send an order that has no
                // row.
                buffer = transbuf.ToArray();

                lock (_OrderReply)
                {
                    DataRow[] dr;
                    DataRow dr1;
                    switch (Exectype)
                    {
                        case "0":
                            dr1 = _OrderReply.NewRow();
                            dr1["orderNo"] = ORDERNO;
                            dr1["orderTime"] = System.DateTime.Now.ToString("HH:mm:ss");
                            dr1["investorAcno"] = INVESTORACNO;
                            // Unlike Combine, this row records SUBACT. Cancel, Delete and Change
                            // read it back when they rebuild a request from the row.
                            dr1["SUBACT"] = SUBACT;
                            dr1["BS"] = BUYSELLCODE;
                            dr1["productId"] = COMMODITYID;
                            dr1["orderPrice"] = ORDERPRICE;
                            dr1["orderQty"] = ORDERQUANTITY;
                            dr1["matchQty"] = 0;
                            dr1["NoMatchQty"] = 0;
                            dr1["DelQty"] = 0;
                            dr1["Statuscode"] = START;
                            dr1["OrderStatus"] = ORDERING;
                            dr1["ORDERTYPE"] = ORDERTYPE;
                            dr1["netWorkId"] = NetwordkId;//鎖定 WEB 與  WIN

                            dr1["productKind"] = ProductType == "F" ? (TradeType == "1" ? "1" : "4") : (TradeType == "1" ? "2" : "3");
                            dr1["OpenOffSetFlag"] = OPENOFFSETFLAG;
                            dr1["dtrade"] = (OPENOFFSETFLAG == "2" ? "Y" : "N");
                            dr1["OrderCondition"] = ORDERCONDITION;
                            dr1["AE"] = AE;
                            dr1["seq"] = seq.Trim();
                            dr1["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                            dr1["multipleKind"] = RENVORIO.Function.getMultipleKind(dr1["productKind"].ToString(), COMMODITYID);
                            dr1["SourceCode"] = _SourceCode;
                            dr1["ODRMEDIA"] = _ODRMEDIA;
                            dr1["ODRSRC"] = ODRSRC;
                            dr1["FCMNO"] = FCMNO;
                            //寫入註解
                            dr1["Note1"] = Note1;
                            dr1["Note2"] = Note2;
                            dr1["Note3"] = Note3;
                            dr1["ORDER_SRC"] = ORDER_SRC;
                            dr1["tradedate"] = _Tradedate;
                            dr1["RawStatus"] = "1";

                            _OrderReply.Rows.Add(dr1);
                            _SeqData.Add(seq.Trim(), dr1);
                            break;
                        case "5":
                            _NetWorkidData.TryGetValue(_Tradedate + NetwordkId, out dr1);
                            if (dr1 == null)
                                dr = new DataRow[0];
                            else
                                dr = new DataRow[] { dr1 };

                            if (dr.Length > 0)
                            {
                                dr[0].BeginEdit();
                                dr[0]["OrderStatus"] = ORDERINGDEL;
                                dr[0]["RawStatus"] = "1";
                                dr[0]["SourceCode"] = _SourceCode;
                                //寫入註解
                                dr[0]["Note1"] = Note1;
                                dr[0]["Note2"] = Note2;
                                dr[0]["Note3"] = Note3;
                                dr[0]["ODRMEDIA"] = _ODRMEDIA;
                                dr[0].EndEdit();
                            }
                            break;
                        case "4":
                            _NetWorkidData.TryGetValue(_Tradedate + NetwordkId, out dr1);
                            if (dr1 == null)
                                dr = new DataRow[0];
                            else
                                dr = new DataRow[] { dr1 };

                            if (dr.Length > 0)
                            {
                                dr[0].BeginEdit();
                                dr[0]["RawStatus"] = "1";
                                dr[0]["OrderStatus"] = ORDERINGCANCEL;
                                dr[0]["SourceCode"] = _SourceCode;
                                //寫入註解
                                dr[0]["Note1"] = Note1;
                                dr[0]["Note2"] = Note2;
                                dr[0]["Note3"] = Note3;
                                dr[0]["ODRMEDIA"] = _ODRMEDIA;
                                dr[0].EndEdit();
                            }
                            break;
                        case "m":
                            _NetWorkidData.TryGetValue(_Tradedate + NetwordkId, out dr1);
                            if (dr1 == null)
                                dr = new DataRow[0];
                            else
                                dr = new DataRow[] { dr1 };

                            if (dr.Length > 0)
                            {
                                dr[0].BeginEdit();
                                dr[0]["OrderStatus"] = ORDERINGCHANGE;
                                dr[0]["RawStatus"] = "1";
                                dr[0]["SourceCode"] = _SourceCode;
                                dr[0]["ORDERTYPE"] = ORDERTYPE;
                                //寫入註解
                                dr[0]["Note1"] = Note1;
                                dr[0]["Note2"] = Note2;
                                dr[0]["Note3"] = Note3;
                                dr[0]["ODRMEDIA"] = _ODRMEDIA;
                                dr[0].EndEdit();
                            }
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
        /// 新單
        /// </summary>
        /// <param name="Flag">Flag</param>
        /// <param name="FCMNO">FCMNO</param>
        /// <param name="ORDERNO">ORDERNO</param>
        /// <param name="INVESTORACNO">INVESTORACNO</param>
        /// <param name="SUBACT">SUBACT</param>
        /// <param name="COMMODITYID">COMMODITYID</param>
        /// <param name="BUYSELLCODE">BUYSELLCODE</param>
        /// <param name="ORDERTYPE">ORDERTYPE</param>
        /// <param name="ORDERPRICE">ORDERPRICE</param>
        /// <param name="ORDERQUANTITY">ORDERQUANTITY</param>
        /// <param name="ORDERCONDITION">ORDERCONDITION</param>
        /// <param name="OPENOFFSETFLAG">OPENOFFSETFLAG</param>
        /// <param name="AE">AE</param>
        /// <param name="seq">seq</param>
        /// <param name="data">data</param>
        /// <returns>SOLNOBEXRawData</returns>
        public byte[] NewOrder(
            string UserID,
            string Note1,
            string Note2,
            string Note3,
            string Flag,
            string FCMNO,
            string ORDERNO,
            string INVESTORACNO,
            string SUBACT,
            string PRODUCTKIND,	/*  1:期貨   2:選擇權   3:價差   4:跨月   */
            string COMMODITYID,
            string BUYSELLCODE,
            string ORDERTYPE,
            decimal ORDERPRICE,
            int ORDERQUANTITY,
            string ORDERCONDITION,
            string OPENOFFSETFLAG,
            string AE,
            string ORDER_SRC,
            string DATA,
            out string seq)
        {
            // Splits the caller's product kind into the product and trade type the body expects.
            // Kind 1 gives F and 1, 4 gives F and 2, 2 gives O and 1, and 3 gives O and 2. Any
            // other value, empty included, falls to O and 2, and the row created by CombinePlus
            // then records kind 3.
            string ProductType = "";
            string TradeType = "";
            if (PRODUCTKIND == "1" || PRODUCTKIND == "4")
                ProductType = "F";	/*期貨*/
            else
                ProductType = "O";	/*選擇權*/

            /* 2 : 一般商品、3 : 價 差、4 : 跨 月 */
            if (PRODUCTKIND == "1" || PRODUCTKIND == "2")
                TradeType = "1";
            else
                TradeType = "2";

            // A new order has no network id yet, so an empty one is passed and the body carries
            // ten zeros. The id in the server's reply then becomes the row's netWorkId and its
            // network-id index key.
            return CombinePlus(UserID, Note1, Note2, Note3, Flag, ProductType, TradeType, "0", FCMNO,
                ORDERNO, INVESTORACNO, SUBACT, COMMODITYID, BUYSELLCODE, ORDERTYPE, ORDERPRICE, ORDERQUANTITY,
                ORDERCONDITION, OPENOFFSETFLAG, "", AE, ORDER_SRC, DATA, out seq);
        }


        /// <summary>
        /// 刪單
        /// </summary>
        /// <param name="Flag"></param>
        /// <param name="ORDERNO"></param>
        /// <param name="AE"></param>
        /// <param name="SOURCECODE"></param>
        /// <param name="data"></param>
        /// <param name="seq"></param>
        /// <returns></returns>
        public byte[] Cancel(
            string UserID,
            string Note1,
            string Note2,
            string Note3,
            string Flag,
            string ORDERNO,
            string AE,
            string SOURCECODE,
            string ORDER_SRC,
            string DATA,
            out string seq
            )
        {
            // The order must already be in the order-number index. CombinePlus never adds to it,
            // so entries come from AddRow and from the parsers handling server frames. Without an
            // entry, Cancel returns null and leaves seq empty without raising Error. There is no
            // try block here, so a parse failure below reaches the caller.
            DataRow dr = null;
            ORDERNO = ORDERNO.Trim();
            _OrdernoData.TryGetValue(ORDERNO, out dr);
            seq = "";
            if (dr == null)
                return null;

            string INVESTORACNO = dr["investorAcno"].ToString();
            string BUYSELLCODE = dr["BS"].ToString();
            string COMMODITYID = dr["productId"].ToString();
            // Price and quantity are read back by formatting the stored values and parsing the
            // text again. The resent request therefore repeats the row's current price and full
            // order quantity.
            decimal ORDERPRICE = decimal.Parse(dr["orderPrice"].ToString());
            int ORDERQUANTITY = int.Parse(dr["orderQty"].ToString());
            string NetwordkId = dr["netWorkId"].ToString();
            string OPENOFFSETFLAG = dr["OpenOffSetFlag"].ToString();
            string ORDERCONDITION = dr["OrderCondition"].ToString();
            string FCMNO = dr["FCMNO"].ToString();
            string ORDERTYPE = dr["ORDERTYPE"].ToString();
            string SUBACT = dr["SUBACT"].ToString();

            string ProductType = "";
            string TradeType = "";
            // The stored kind is mapped back to product and trade type the same way NewOrder maps
            // its argument, so the request repeats the original product and trade type.
            string PRODUCTKIND = dr["productKind"].ToString();
            if (PRODUCTKIND == "1" || PRODUCTKIND == "4")
                ProductType = "F";	/*期貨*/
            else
                ProductType = "O";	/*選擇權*/

            /* 2 : 一般商品、3 : 價 差、4 : 跨 月 */
            if (PRODUCTKIND == "1" || PRODUCTKIND == "2")
                TradeType = "1";
            else
                TradeType = "2";

            // Cancel resends the stored full quantity with Exectype "4". The stored network id
            // lets CombinePlus find the row through the network-id index and mark it 取消中.
            return CombinePlus(UserID, Note1, Note2, Note3, Flag, ProductType, TradeType, "4", FCMNO,
                ORDERNO, INVESTORACNO, SUBACT, COMMODITYID, BUYSELLCODE, ORDERTYPE, ORDERPRICE, ORDERQUANTITY,
                ORDERCONDITION, OPENOFFSETFLAG, NetwordkId, AE, ORDER_SRC, DATA, out seq);
        }
        /// <summary>
        /// 減量
        /// </summary>
        /// <param name="Flag"></param>
        /// <param name="ORDERNO"></param>
        /// <param name="AE"></param>
        /// <param name="OrderQty"></param>
        /// <param name="SOURCECODE"></param>
        /// <param name="data"></param>
        /// <param name="seq"></param>
        /// <returns></returns>
        public byte[] Delete(
            string UserID,
            string Note1,
            string Note2,
            string Note3,
            string Flag,
            string ORDERNO,
            string AE,
            int OrderQty,
            string SOURCECODE,
            string ORDER_SRC,
            string DATA,
            out string seq
            )
        {
            DataRow dr = null;
            ORDERNO = ORDERNO.Trim();
            _OrdernoData.TryGetValue(ORDERNO, out dr);
            seq = "";
            if (dr == null)
                return null;

            string INVESTORACNO = dr["investorAcno"].ToString();
            string BUYSELLCODE = dr["BS"].ToString();
            string COMMODITYID = dr["productId"].ToString();
            decimal ORDERPRICE = decimal.Parse(dr["orderPrice"].ToString());
            // The quantity sent is the caller's OrderQty, not the stored one, and it is not
            // compared with the row. Zero or a value above the open quantity goes out as given.
            int ORDERQUANTITY = OrderQty;
            string NetwordkId = dr["netWorkId"].ToString();
            string OPENOFFSETFLAG = dr["OpenOffSetFlag"].ToString();
            string ORDERCONDITION = dr["OrderCondition"].ToString();
            string FCMNO = dr["FCMNO"].ToString();
            string ORDERTYPE = dr["ORDERTYPE"].ToString();
            string SUBACT = dr["SUBACT"].ToString();

            string ProductType = "";
            string TradeType = "";
            string PRODUCTKIND = dr["productKind"].ToString();
            if (PRODUCTKIND == "1" || PRODUCTKIND == "4")
                ProductType = "F";	/*期貨*/
            else
                ProductType = "O";	/*選擇權*/

            /* 2 : 一般商品、3 : 價 差、4 : 跨 月 */
            if (PRODUCTKIND == "1" || PRODUCTKIND == "2")
                TradeType = "1";
            else
                TradeType = "2";

            // Exectype "5" makes CombinePlus mark the row 減量中. The reduced size reaches DelQty
            // only when ReceivedDeleteReply handles the server's delete notice.
            return CombinePlus(UserID, Note1, Note2, Note3, Flag, ProductType, TradeType, "5", FCMNO,
                ORDERNO, INVESTORACNO, SUBACT, COMMODITYID, BUYSELLCODE, ORDERTYPE, ORDERPRICE, ORDERQUANTITY,
                ORDERCONDITION, OPENOFFSETFLAG, NetwordkId, AE, ORDER_SRC, DATA, out seq);
        }
        /// <summary>
        /// 改價
        /// </summary>
        /// <param name="Flag"></param>
        /// <param name="ORDERNO"></param>
        /// <param name="AE"></param>
        /// <param name="ORDERTYPE"></param>
        /// <param name="ORDERPRICE"></param>
        /// <param name="ORDERCONDITION"></param>
        /// <param name="SOURCECODE"></param>
        /// <param name="data"></param>
        /// <param name="seq"></param>
        /// <returns></returns>
        public byte[] Change(
            string UserID,
            string Note1,
            string Note2,
            string Note3,
            string Flag,
            string ORDERNO,
            string AE,
            string ORDERTYPE,
            decimal ORDERPRICE,
            string ORDERCONDITION,
            string SOURCECODE,
            string ORDER_SRC,
            string DATA,
            out string seq
            )
        {
            // Same lookup as Cancel. The caller's price, order type and order condition are sent
            // with the stored quantity and Exectype "m".
            DataRow dr = null;
            ORDERNO = ORDERNO.Trim();
            _OrdernoData.TryGetValue(ORDERNO, out dr);
            seq = "";
            if (dr == null)
                return null;

            string INVESTORACNO = dr["investorAcno"].ToString();
            string BUYSELLCODE = dr["BS"].ToString();
            string COMMODITYID = dr["productId"].ToString();
            // CombinePlus writes only the new ORDERTYPE and the 改價中 status to the row at send
            // time. The new price and order condition reach the row through ReceivedReply.
            int ORDERQUANTITY = int.Parse(dr["orderQty"].ToString());
            string NetwordkId = dr["netWorkId"].ToString();
            string OPENOFFSETFLAG = dr["OpenOffSetFlag"].ToString();
            string FCMNO = dr["FCMNO"].ToString();
            string SUBACT = dr["SUBACT"].ToString();

            string ProductType = "";
            string TradeType = "";
            string PRODUCTKIND = dr["productKind"].ToString();
            if (PRODUCTKIND == "1" || PRODUCTKIND == "4")
                ProductType = "F";	/*期貨*/
            else
                ProductType = "O";	/*選擇權*/

            /* 2 : 一般商品、3 : 價 差、4 : 跨 月 */
            if (PRODUCTKIND == "1" || PRODUCTKIND == "2")
                TradeType = "1";
            else
                TradeType = "2";

            return CombinePlus(UserID, Note1, Note2, Note3, Flag, ProductType, TradeType, "m", FCMNO,
                ORDERNO, INVESTORACNO, SUBACT, COMMODITYID, BUYSELLCODE, ORDERTYPE, ORDERPRICE, ORDERQUANTITY,
                ORDERCONDITION, OPENOFFSETFLAG, NetwordkId, AE, ORDER_SRC, DATA, out seq);
        }
        /// <summary>
        /// 合併憑證簽章使用的資料
        /// </summary>
        /// <param name="CombinedDATA"></param>
        /// <param name="Signature"></param>
        /// <param name="seq"></param>
        /// <returns></returns>
        public byte[] CombineCA(string CombinedDATA, string Signature, string seq, string Company, string UserID, string SOURCECODE
            , string Note1
, string Note2, string Note3, string Flag)
        {
            // Wraps an already combined payload and its signature in a CATrade frame. The seq
            // argument is sent as both old and new seq, padded to 25, and the serial counter is
            // not advanced. On failure, Error is raised and null is returned.
            byte[] data = null;
            try
            {
                byte[] DataBuf = Encoding.ASCII.GetBytes(CombinedDATA);
                byte[] SignBuf = Encoding.ASCII.GetBytes(Signature);
                //※START SOLNOBEXAckData.1
                SockClientParserFunction.SOLNOBEXHead head = new SockClientParserFunction.SOLNOBEXHead();
                //FROM 01
                head.HEAD = new byte[] { SockClientParserFunction.SOLNOBEXSocketHead.CATrade };
                //FROM 02
                head.MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                //FROM 03
                head.USERID = Encoding.ASCII.GetBytes(UserID.PadRight(20, ' '));
                //FROM 04
                head.COMPANY = Encoding.ASCII.GetBytes(Company.PadRight(7, ' '));
                //FROM 05
                head.SOURCECODE = Encoding.ASCII.GetBytes(SOURCECODE.PadRight(1, ' '));
                //FROM 06
                head.FLAG = Encoding.ASCII.GetBytes(Flag.PadRight(1, ' '));
                //FROM 07
                head.TMP = Encoding.ASCII.GetBytes("".PadRight(1, ' '));

                //FROM 08
                byte[] head2buf = SockClientParserFunction.StructureToByteArray(
                    new SockClientParserFunction.SOLNOBEXHead2()
                    {
                        oldseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' ')),
                        newseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' ')),
                        Note1 = Encoding.ASCII.GetBytes(Note1.PadRight(50, ' ')),
                        Note2 = Encoding.ASCII.GetBytes(Note2.PadRight(50, ' ')),
                        Note3 = Encoding.ASCII.GetBytes(Note3.PadRight(50, ' '))
                    });

                // The payload bytes are written first and the signature bytes right after them,
                // with no separator. LENGTH covers both plus the second header and excludes the
                // terminator.
                head.LENGTH = BitConverter.GetBytes(Convert.ToInt16(head2buf.Length + SignBuf.Length + DataBuf.Length));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(head.LENGTH, 0, 2);
                byte[] headbuf = SockClientParserFunction.StructureToByteArray(head);
                List<byte> transbuf = new List<byte>();
                transbuf.AddRange(headbuf);
                transbuf.AddRange(head2buf);
                transbuf.AddRange(DataBuf);
                transbuf.AddRange(SignBuf);
                transbuf.AddRange(new byte[] { 0x0A });
                data = transbuf.ToArray();
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return data;
        }
        /// <summary>
        /// 全刪
        /// </summary>
        /// <param name="Flag"></param>
        /// <param name="FCMNO"></param>
        /// <param name="ACTNO"></param>
        /// <param name="SUBACT"></param>
        /// <param name="COMMODITYID"></param>
        /// <returns></returns>
        public byte[] CombindDeleteAll(string UserID,
            string Note1,
            string Note2,
            string Note3,
            string SourceCode, string Flag,
            string FCMNO, string ACTNO, string SUBACT, string COMMODITYID,
            string AE, string ORDER_SRC)
        {
            // Builds a delete-all request for one account, sub-account and commodity. It uses
            // message type "10", ten zeros for both network ids, and no order number, price or
            // quantity. It draws a seq from the shared counter but keeps it local, so the caller
            // gets no seq to match a reply, and no row in the book is changed here.
            byte[] buffer = null;
            try
            {
                //FROM4 BRANEREXOrer
                SockClientParserFunction.BRANEREXOrderAllDelete BRANEREXOrderAllDelete = new SockClientParserFunction.BRANEREXOrderAllDelete();
                //FROM 01
                BRANEREXOrderAllDelete.ESCCODE = new char[] { Convert.ToChar(27) };
                //FROM 02                
                BRANEREXOrderAllDelete.Systemtype = "0".ToCharArray();
                //FROM 03     
                BRANEREXOrderAllDelete.MessageType = "10".ToCharArray();
                //FROM 04  
                BRANEREXOrderAllDelete.MessageTime = DateTime.Now.ToString("HHmmssff").ToCharArray();
                //FROM 05 
                BRANEREXOrderAllDelete.NetWorkID = "".PadLeft(10, '0').ToCharArray();
                //FROM 06 
                BRANEREXOrderAllDelete.OrgNetWorkID = "".PadLeft(10, '0').ToCharArray();
                //FROM 07 
                BRANEREXOrderAllDelete.HFUHF = _HFUHF.PadRight(1, ' ').ToCharArray();
                //FROM 08 
                BRANEREXOrderAllDelete.StatusCode = "000".ToCharArray();
                //FROM 12 
                BRANEREXOrderAllDelete.FCMNO = FCMNO.ToCharArray();
                //FROM 13 
                BRANEREXOrderAllDelete.ACTNO = ACTNO.ToCharArray();
                //FROM 15
                BRANEREXOrderAllDelete.SUBACT = SUBACT.PadRight(7, ' ').ToCharArray();
                //FROM 16 
                BRANEREXOrderAllDelete.COMMODITYID = COMMODITYID.PadRight(20, ' ').ToCharArray();
                //FROM 23 
                BRANEREXOrderAllDelete.MachineID = _MachineID.PadRight(15, ' ').ToCharArray();
                //FROM 24 
                BRANEREXOrderAllDelete.AE = AE.PadRight(6, ' ').ToCharArray();
                //FROM 25 
                BRANEREXOrderAllDelete.ODRSRC = _ODRSRC.PadRight(2, ' ').ToCharArray();
                //FROM 27 
                BRANEREXOrderAllDelete.SRCID = "".PadRight(2, ' ').ToCharArray();
                //FROM 28 
                BRANEREXOrderAllDelete.ORDER_SRC = ORDER_SRC.PadRight(1, ' ').ToCharArray();
                //FROM 29
                BRANEREXOrderAllDelete.INFOR_SRC = _INFOR_SRC.PadRight(3, ' ').ToCharArray();
                //FROM 30
                BRANEREXOrderAllDelete.FILLER = "".PadRight(149, ' ').ToCharArray();
                //FROM 31
                BRANEREXOrderAllDelete.TERMINALCODE = new char[] { Convert.ToChar(10) };

                //※START SOLNOBEXRawData
                SockClientParserFunction.DDSCPSGDeleteAll DDSCPSGOrderDeleteAll = new SockClientParserFunction.DDSCPSGDeleteAll();
                //FROM 01
                SockClientParserFunction.SOLNOBEXHead head = new SockClientParserFunction.SOLNOBEXHead();
                //FROM 02 
                head.HEAD = new byte[] { SockClientParserFunction.SOLNOBEXSocketHead.GeneralTrade };
                //FROM 03
                head.MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                //FROM 04
                head.USERID = Encoding.ASCII.GetBytes(UserID.PadRight(20, ' '));
                //FROM 05
                head.COMPANY = Encoding.ASCII.GetBytes(FCMNO.PadRight(7, ' '));
                //FROM 06
                head.SOURCECODE = Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                //FROM 07
                head.FLAG = Encoding.ASCII.GetBytes(Flag.PadRight(1, ' '));
                //FROM 08
                head.TMP = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 09
                #region 取得流水號
                int serial = System.Threading.Interlocked.Increment(ref OrderCurrentSerial);
                // Each delete-all advances the same serial that order frames use, so the next
                // order's seq suffix skips this value.
                string seq = (_seq + Convert.ToString(serial, 16)).PadRight(25, ' ');
                #endregion
                SockClientParserFunction.SOLNOBEXHead2 head2 = new SockClientParserFunction.SOLNOBEXHead2();
                head2.oldseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' '));
                head2.newseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' '));
                head2.Note1 = Encoding.ASCII.GetBytes(Note1.PadRight(50, ' '));
                head2.Note2 = Encoding.ASCII.GetBytes(Note2.PadRight(50, ' '));
                head2.Note3 = Encoding.ASCII.GetBytes(Note3.PadRight(50, ' '));

                // FCMNO and ACTNO are written to the body without padding, unlike the other
                // fields, so their lengths reach the struct as given. LENGTH is the marshalled
                // size of the second header plus this body.
                head.LENGTH = BitConverter.GetBytes(Convert.ToInt16(Marshal.SizeOf(head2) + Marshal.SizeOf(BRANEREXOrderAllDelete)));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(head.LENGTH, 0, 2);
                DDSCPSGOrderDeleteAll.HEAD = head;
                DDSCPSGOrderDeleteAll.HEAD2 = head2;
                DDSCPSGOrderDeleteAll.BRANEREXOrderAllDelete = BRANEREXOrderAllDelete;
                // Here TERMINALCODE is a char array produced by ASCII.GetChars, while Combine uses
                // a byte array. Both hold the single value 10.
                DDSCPSGOrderDeleteAll.TERMINALCODE = Encoding.ASCII.GetChars(new byte[] { 0x0A });
                //※END   SOLNOBEXRawData
                buffer = SockClientParserFunction.StructureToByteArray(DDSCPSGOrderDeleteAll);
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return buffer;
        }
        /// <summary>
        /// 合併補單
        /// </summary>
        /// <param name="Flag"></param>
        /// <param name="FCMNO"></param>
        /// <param name="Datatype"></param>
        /// <param name="STRSEQUENCENO"></param>
        /// <param name="ENDSEQUENCENO"></param>
        /// <returns></returns>
        public byte[] CombindCover(string UserID, string Note1, string Note2, string Note3, string SourceCode, string Flag, string FCMNO, string Datatype, int STRSEQUENCENO, int ENDSEQUENCENO)
        {
            // Builds the 補單 request for a range of sequence numbers. Only the escape code,
            // Datatype, the two range bounds and the terminator are set in the body, and the other
            // body fields keep their defaults. The bounds are zero-padded to ten digits, so 42
            // becomes 0000000042. No order rows are touched.
            byte[] buffer = null;
            try
            {
                //FROM4 BRANEREXOrderCover
                SockClientParserFunction.BRANEREXOrderCover BRANEREXOrderCover = new SockClientParserFunction.BRANEREXOrderCover();
                //FROM 01
                BRANEREXOrderCover.ESCCODE = new char[] { Convert.ToChar(27) };
                //FROM 12 
                BRANEREXOrderCover.Datatype = Datatype.ToCharArray();
                //FROM 13 
                BRANEREXOrderCover.STRSEQUENCENO = STRSEQUENCENO.ToString().PadLeft(10,'0').ToCharArray();
                //FROM 15
                BRANEREXOrderCover.ENDSEQUENCENO = ENDSEQUENCENO.ToString().PadLeft(10,'0').ToCharArray();
                //FROM 31
                BRANEREXOrderCover.TERMINALCODE = new char[] { Convert.ToChar(10) };

                //※START SOLNOBEXRawData
                SockClientParserFunction.DDSCPSGOrderCover DDSCPSGOrderCover = new SockClientParserFunction.DDSCPSGOrderCover();
                //FROM 01
                SockClientParserFunction.SOLNOBEXHead head = new SockClientParserFunction.SOLNOBEXHead();
                //FROM 02 
                head.HEAD = new byte[] { SockClientParserFunction.SOLNOBEXSocketHead.GeneralTrade };
                //FROM 03
                head.MESSAGETIME = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                //FROM 04
                head.USERID = Encoding.ASCII.GetBytes(UserID.PadRight(20, ' '));
                //FROM 05
                head.COMPANY = Encoding.ASCII.GetBytes(FCMNO.PadRight(7, ' '));
                //FROM 06
                head.SOURCECODE = Encoding.ASCII.GetBytes(_SourceCode.PadRight(1, ' '));
                //FROM 07
                head.FLAG = Encoding.ASCII.GetBytes(Flag.PadRight(1, ' '));
                //FROM 08
                head.TMP = Encoding.ASCII.GetBytes("".PadRight(1, ' '));
                //FROM 09
                #region 取得流水號
                int serial = System.Threading.Interlocked.Increment(ref OrderCurrentSerial);
                // Like delete-all, this frame advances the shared serial but does not hand its seq
                // back to the caller.
                string seq = (_seq + Convert.ToString(serial, 16)).PadRight(25, ' ');
                #endregion
                SockClientParserFunction.SOLNOBEXHead2 head2 = new SockClientParserFunction.SOLNOBEXHead2();
                head2.oldseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' '));
                head2.newseq = Encoding.ASCII.GetBytes(seq.PadRight(25, ' '));
                head2.Note1 = Encoding.ASCII.GetBytes(Note1.PadRight(50, ' '));
                head2.Note2 = Encoding.ASCII.GetBytes(Note2.PadRight(50, ' '));
                head2.Note3 = Encoding.ASCII.GetBytes(Note3.PadRight(50, ' '));

                head.LENGTH = BitConverter.GetBytes(Convert.ToInt16(Marshal.SizeOf(head2) + Marshal.SizeOf(BRANEREXOrderCover)));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(head.LENGTH, 0, 2);
                DDSCPSGOrderCover.HEAD = head;
                DDSCPSGOrderCover.HEAD2 = head2;
                DDSCPSGOrderCover.BRANEREXOrderCover = BRANEREXOrderCover;
                DDSCPSGOrderCover.TERMINALCODE = Encoding.ASCII.GetChars(new byte[] { 0x0A });
                //※END   SOLNOBEXRawData
                buffer = SockClientParserFunction.StructureToByteArray(DDSCPSGOrderCover);
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return buffer;
        }
        /// <summary>
        /// 將來源的DR複製到目標的Dr
        /// </summary>
        /// <param name="Des"></param>
        /// <param name="Src"></param>
        private void CopySrcToDesRow(DataRow Des, DataRow Src)
        {
            // Copies the values of Src into Des by column position. Callers pass a fresh detached
            // row as Des and the live row as Src. The result is a snapshot that later edits to the
            // live row, or its removal from the table, do not change. Both rows must come from
            // tables with the same column order, because columns are matched only by index.
            for (int i = 0; i < Src.ItemArray.Length; i++)
            {
                Des[i] = Src[i];
            }
        }
        /// <summary>
        /// 收到的委託回復通知
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private ReplyObject ReceivedOrder(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            // Handles the server's echo of an order frame. It fills time, signed price, network
            // id, media, source, notes and ORDER_SRC into the matching row, or creates a row when
            // none matches. The ReplyObject is returned even after a caught exception, in which
            // case ReplyDr may be unset.
            ReplyObject ro = new ReplyObject();
            try
            {
                seq = seq.Trim();
                ro.OldSeq = seq;
                ro.NewSeq = NewSeq;
                SockClientParserFunction.DDSCPSGOrder DDSCPSGOrder = new SockClientParserFunction.DDSCPSGOrder();
                SockClientParserFunction.ByteArrayToDDSCPSGOrderStructure(buffer, ref DDSCPSGOrder);
                SockClientParserFunction.BRANEREXOrder BRANEREXOrder = DDSCPSGOrder.BRANEREXOrder;

                #region 取得一次電文
                string ESCCODE = new string(BRANEREXOrder.ESCCODE);
                string Systemtype = new string(BRANEREXOrder.Systemtype);
                string MessageType = new string(BRANEREXOrder.MessageType);
                string MessageTime = new string(BRANEREXOrder.MessageTime);
                string NetWorkID = new string(BRANEREXOrder.NetWorkID);
                string OrgNetWorkID = new string(BRANEREXOrder.OrgNetWorkID);
                string HFUHF = new string(BRANEREXOrder.HFUHF);
                string StatusCode = new string(BRANEREXOrder.StatusCode);
                string ProductType = new string(BRANEREXOrder.ProductType);
                string TradeType = new string(BRANEREXOrder.TradeType);
                string Exectype = new string(BRANEREXOrder.Exectype);
                string FCMNO = new string(BRANEREXOrder.FCMNO);
                string ORDERNO = new string(BRANEREXOrder.ORDERNO);
                string INVESTORACNO = new string(BRANEREXOrder.INVESTORACNO);
                string SUBACT = new string(BRANEREXOrder.SUBACT);
                string COMMODITYID = new string(BRANEREXOrder.COMMODITYID);
                string BUYSELLCODE = new string(BRANEREXOrder.BUYSELLCODE);
                string ORDERTYPE = new string(BRANEREXOrder.ORDERTYPE);
                string SIGN = new string(BRANEREXOrder.SIGN);
                decimal ORDERPRICE = RENVORIO.Function.getPrice(5, 4, new string(BRANEREXOrder.ORDERPRICE));
                // int.Parse throws on a blank or non-digit quantity field. The catch below reports
                // it, and the returned object then has no row.
                int ORDERQUANTITY = int.Parse(new string(BRANEREXOrder.ORDERQUANTITY));
                string ORDERCONDITION = new string(BRANEREXOrder.ORDERCONDITION);
                string OPENOFFSETFLAG = new string(BRANEREXOrder.OPENOFFSETFLAG);
                string MachineID = new string(BRANEREXOrder.MachineID);
                string AE = new string(BRANEREXOrder.AE);
                string ODRMEDIA = new string(BRANEREXOrder.ODRMEDIA);
                string ODRSRC = new string(BRANEREXOrder.ODRSRC);
                string SRCID = new string(BRANEREXOrder.SRCID);
                // The notes come from the fixed HEAD2 fields and keep their trailing padding
                // spaces. ASCII decoding turns bytes above 127 into '?'.
                string Note1 = Encoding.ASCII.GetString(DDSCPSGOrder.HEAD2.Note1);
                string Note2 = Encoding.ASCII.GetString(DDSCPSGOrder.HEAD2.Note2);
                string Note3 = Encoding.ASCII.GetString(DDSCPSGOrder.HEAD2.Note3);
                string ldate = _Tradedate;
                string scode = Encoding.ASCII.GetString(DDSCPSGOrder.HEAD.SOURCECODE);
                string ORDER_SRC = new string(BRANEREXOrder.ORDER_SRC);
                #endregion
                lock (_OrderReply)
                {
                    DataRow[] dr;
                    DataRow dr1;
                    //先用委託書號查看看，查不到再用網路單號查
                    if (Exectype == "0" && MessageType == "01")
                    {
                        // Only a new-order echo with message type "01" tries the seq first, and
                        // when a seq is present the order-number index is never consulted. A row
                        // known only by order number is then missed and a new row is created.
                        // Without a seq, or for other execution types, the network-id key is tried
                        // first and the order number second.
                        if (seq != "")
                        {
                            _SeqData.TryGetValue(seq.Trim(), out dr1);
                            if (dr1 == null)
                            {
                                _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                            }
                        }
                        else
                        {
                            _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                            if (dr1 == null)
                            {
                                _OrdernoData.TryGetValue(ORDERNO, out dr1);
                            }
                        }
                    }
                    else
                    {
                        _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                        if (dr1 == null)
                        {
                            _OrdernoData.TryGetValue(ORDERNO, out dr1);
                        }
                    }

                    if (dr1 == null)
                        dr = new DataRow[0];
                    else
                        dr = new DataRow[] { dr1 };

                    if (dr.Length > 0)
                    {
                        dr[0].BeginEdit();
                        // A found row has RawStatus overwritten with "1" below rather than
                        // appended, the same reset the builders perform, so the trail starts again
                        // from this echo.
                        dr[0]["orderTime"] = System.DateTime.Now.ToString("HH:mm:ss.ff");
                        // Any SIGN other than "0" negates the parsed price. A zero price is
                        // unaffected either way.
                        dr[0]["orderPrice"] = (SIGN == "0" ? ORDERPRICE : -1 * ORDERPRICE);
                        dr[0]["netWorkId"] = OrgNetWorkID;//網路單號要以組合封包的單號為主線                        
                        dr[0]["ODRMEDIA"] = ODRMEDIA;
                        dr[0]["SourceCode"] = scode;
                        dr[0]["ODRSRC"] = ODRSRC;
                        //寫入註解
                        dr[0]["Note1"] = Note1;
                        dr[0]["Note2"] = Note2;
                        dr[0]["Note3"] = Note3;
                        dr[0]["ORDER_SRC"] = ORDER_SRC;
                        dr[0]["tradedate"] = _Tradedate;
                        dr[0]["RawStatus"] = "1";
                        dr[0].EndEdit();
                        ro.ReplyDr = dr[0];
                        if (Exectype == "0")
                        {
                            // Only new orders are re-indexed under the echoed network id, and only
                            // when that id is not blank. A row sent with an empty id becomes
                            // reachable by the server's id from here on.
                            if (OrgNetWorkID.Trim().Length > 0)
                                _NetWorkidData[_Tradedate + OrgNetWorkID] = dr1;
                        }
                    }
                    else
                    {
                        // When nothing matches and the key is in DelTmp, the order has already
                        // finished, so the stored snapshot is returned and nothing is recreated.
                        // Otherwise a fresh row with an empty mdate and RawStatus "1" is added. It
                        // is indexed by seq and network id but not by order number.
                        if (!_DelTmp.ContainsKey(_Tradedate + OrgNetWorkID))
                        {
                            dr1 = _OrderReply.NewRow();
                            dr1["orderNo"] = ORDERNO;
                            dr1["orderTime"] = System.DateTime.Now.ToString("HH:mm:ss.ff");
                            dr1["investorAcno"] = INVESTORACNO;
                            dr1["BS"] = BUYSELLCODE;
                            dr1["productId"] = COMMODITYID;
                            dr1["orderPrice"] = (SIGN == "0" ? ORDERPRICE : -1 * ORDERPRICE);
                            dr1["orderQty"] = ORDERQUANTITY;
                            dr1["Statuscode"] = START;
                            dr1["OrderStatus"] = ORDERING;
                            dr1["netWorkId"] = OrgNetWorkID;//網路單號要以組合封包的單號為主線
                            dr1["productKind"] = ProductType == "F" ? (TradeType == "1" ? "1" : "4") : (TradeType == "1" ? "2" : "3");
                            dr1["OpenOffSetFlag"] = OPENOFFSETFLAG;
                            dr1["ORDERTYPE"] = ORDERTYPE;
                            dr1["OrderCondition"] = ORDERCONDITION;
                            dr1["seq"] = seq.Trim();
                            dr1["mdate"] = "";
                            dr1["dtrade"] = (OPENOFFSETFLAG == "2" ? "Y" : "N");
                            dr1["AE"] = AE;
                            dr1["multipleKind"] = RENVORIO.Function.getMultipleKind(dr1["productKind"].ToString(), COMMODITYID);
                            dr1["SourceCode"] = scode;
                            dr1["ODRMEDIA"] = ODRMEDIA;
                            dr1["ODRSRC"] = ODRSRC;
                            dr1["FCMNO"] = FCMNO;
                            //寫入註解
                            dr1["Note1"] = Note1;
                            dr1["Note2"] = Note2;
                            dr1["Note3"] = Note3;
                            dr1["ORDER_SRC"] = ORDER_SRC;
                            dr1["tradedate"] = _Tradedate;
                            dr1["RawStatus"] = "1";
                            _OrderReply.Rows.Add(dr1);
                            ro.ReplyDr = dr1;

                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr1;
                            }
                            if (OrgNetWorkID.Trim().Length > 0)
                                _NetWorkidData[_Tradedate + OrgNetWorkID] = dr1;
                        }
                        else
                        {
                            ro.ReplyDr = _DelTmp[_Tradedate + OrgNetWorkID];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return ro;
        }

        /// <summary>
        /// 收到的委託回復
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private ReplyObject ReceivedReply(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            // Applies the server's answer to a new order, reduction, cancel or price change. The
            // row's status is derived from its quantities and from its RawStatus trail, a detached
            // copy is returned, and the row may then be retired. Exectype "I" frames are dropped
            // by returning null, which releases the lock and raises no event.
            ReplyObject ro = new ReplyObject();
            try
            {
                seq = seq.Trim();
                ro.OldSeq = seq;
                ro.NewSeq = NewSeq;
                SockClientParserFunction.BRANEREXReply BRANEREXReply = new SockClientParserFunction.BRANEREXReply();
                SockClientParserFunction.ByteArrayToBRANEREXReplyStructure(buffer, ref BRANEREXReply);

                #region 取得一次電文
                string MessageTime = new string(BRANEREXReply.MessageTime);
                string OrgNetWorkID = new string(BRANEREXReply.OrgNetWorkID);
                string TradeType = new string(BRANEREXReply.TradeType);
                string INVESTORACNO = new string(BRANEREXReply.INVESTORACNO);
                string SUBACT = new string(BRANEREXReply.SUBACT);
                string Exectype = new string(BRANEREXReply.Exectype);
                ro.Exectype = Exectype;
                string ORDERNO = new string(BRANEREXReply.ORDERNO);
                string BUYSELLCODE = new string(BRANEREXReply.BUYSELLCODE);
                string COMMODITYID = new string(BRANEREXReply.COMMODITYID);
                string ProductType = new string(BRANEREXReply.ProductType);
                string SIGN = new string(BRANEREXReply.SIGN);
                string ORDERTYPE = new string(BRANEREXReply.ORDERTYPE);
                decimal ORDERPRICE = RENVORIO.Function.getPrice(5, 4, new string(BRANEREXReply.ORDERPRICE));
                int ORDERQUANTITY = int.Parse(new string(BRANEREXReply.ORDERQUANTITY));
                int AFTERQUANTITY = int.Parse(new string(BRANEREXReply.AFTERQUANTITY));
                int BEFOREQUANTITY = int.Parse(new string(BRANEREXReply.BEFOREQUANTITY));
                string OPENOFFSETFLAG = new string(BRANEREXReply.OPENOFFSETFLAG);
                string ORDERCONDITION = new string(BRANEREXReply.ORDERCONDITION);
                string FCMNO = new string(BRANEREXReply.FCMNO);
                string RECEIVETIME = new string(BRANEREXReply.RECEIVETIME);
                string ODRMEDIA = new string(BRANEREXReply.ODRMEDIA);
                string R6NetWorkID = new string(BRANEREXReply.R6NetWorkID);
                string ODRSRC = new string(BRANEREXReply.ODRSRC);
                string AE = new string(BRANEREXReply.AE);
                string ldate = _Tradedate;
                // RECEIVETIME 09301512 becomes 09:30:15.12. A field shorter than eight characters
                // makes Substring throw, and the catch reports it.
                string mTime = RECEIVETIME.Substring(0, 2)
                        + ":" + RECEIVETIME.Substring(2, 2)
                        + ":" + RECEIVETIME.Substring(4, 2)
                        + "." + RECEIVETIME.Substring(6, 2);
                string Systemtype = new string(BRANEREXReply.Systemtype);
                // Systemtype "0" is stored as ORDERKIND "1", and every other value as "2".
                Systemtype = (Systemtype == "0" ? "1" : "2");
                #endregion
                lock (_OrderReply)
                {
                    DataRow[] dr;
                    DataRow dr1;
                    // For a new order, the seq, network-id and order-number indexes are tried in
                    // turn. Amendments skip the seq because their frames carry a fresh seq that
                    // CombinePlus never adds to the seq index.
                    if (Exectype == "0")//表示下單
                    {
                        if (seq != "")
                        {
                            _SeqData.TryGetValue(seq.Trim(), out dr1);
                            if (dr1 == null)
                            {
                                _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                                if (dr1 == null)
                                {
                                    _OrdernoData.TryGetValue(ORDERNO, out dr1);
                                }
                            }
                        }
                        else
                        {
                            _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                            if (dr1 == null)
                            {
                                _OrdernoData.TryGetValue(ORDERNO, out dr1);
                            }
                        }
                    }
                    else
                    {
                        if (Exectype == "I")
                        {
                            //委託回復通知
                            return null;
                        }
                        _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                        if (dr1 == null)
                        {
                            _OrdernoData.TryGetValue(ORDERNO, out dr1);
                        }
                    }

                    if (dr1 == null)
                        dr = new DataRow[0];
                    else
                        dr = new DataRow[] { dr1 };

                    if (dr.Length > 0)
                    {
                        string Statuscode = dr[0]["Statuscode"].ToString();
                        dr[0].BeginEdit();
                        dr[0]["orderNo"] = ORDERNO;
                        dr[0]["TradeDate"] = ldate;
                        dr[0]["orderQty"] = ORDERQUANTITY;
                        dr[0]["orderTime"] = mTime;
                        dr[0]["orderPrice"] = (SIGN == "0" ? ORDERPRICE : -1 * ORDERPRICE);
                        dr[0]["orderQty"] = ORDERQUANTITY;
                        // A trail containing "E" had a delete, match or error notice before any
                        // reply. Its unfilled quantity is then rebuilt from the row's own counts
                        // instead of taken from the frame: orderQty 5, MatchQty 2 and DelQty 1
                        // give 2, and the result never goes below 0.
                        if (!dr[0]["RawStatus"].ToString().Contains("E"))
                        {
                            dr[0]["NoMatchQty"] = AFTERQUANTITY;
                        }
                        else
                        {
                            if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] - (int)dr[0]["DelQty"] > 0)
                                dr[0]["NoMatchQty"] = (int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] - (int)dr[0]["DelQty"];
                            else
                                dr[0]["NoMatchQty"] = 0;
                        }
                        dr[0]["productKind"] = ProductType == "F" ? (TradeType == "1" ? "1" : "4") : (TradeType == "1" ? "2" : "3");
                        dr[0]["FCMNO"] = FCMNO;
                        dr[0]["AE"] = AE;
                        dr[0]["OpenOffSetFlag"] = OPENOFFSETFLAG.Trim();
                        dr[0]["dtrade"] = (OPENOFFSETFLAG == "2" ? "Y" : "N");
                        dr[0]["ORDERTYPE"] = ORDERTYPE;
                        dr[0]["OrderCondition"] = ORDERCONDITION;
                        dr[0]["netWorkId"] = OrgNetWorkID;
                        dr[0]["ORDERKIND"] = Systemtype;
                        dr[0]["seq"] = seq.Trim();
                        //成功的訊息需要晚執行
                        if (dr[0]["Statuscode"].ToString() != "9948")
                            if (!dr[0]["RawStatus"].ToString().Contains("E"))
                            {
                                // Without "E", a new-order answer shows 委託成功 and a price-change
                                // answer shows 改價成功, unless the order is already fully matched:
                                // orderQty 3 with MatchQty 3 gives 完全成交. Answers to "4" and "5"
                                // leave the 取消中 or 減量中 status from CombinePlus until the delete
                                // notice arrives.
                                switch (Exectype)
                                {
                                    case "0":
                                        dr[0]["OrderStatus"] = ORDERED;
                                        dr[0]["Statuscode"] = ORDERED_CODE;
                                        break;
                                    case "m":
                                        //修正OrderStatus是成交狀態下改價會被背蓋回去的部分
                                        if ((int)dr[0]["MatchQty"] > 0)
                                        {
                                            if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] > 0)
                                            {
                                                dr[0]["OrderStatus"] = ORDEREDCHANGE;
                                                dr[0]["Statuscode"] = ORDEREDCHANGE_CODE;
                                            }
                                            else
                                            {
                                                dr[0]["OrderStatus"] = MATCHED;
                                                dr[0]["Statuscode"] = MATCHED_CODE;
                                            }
                                        }
                                        else
                                        {
                                            dr[0]["OrderStatus"] = ORDEREDCHANGE;
                                            dr[0]["Statuscode"] = ORDEREDCHANGE_CODE;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                switch (Exectype)
                                {
                                    case "0"://表示下單
                                        switch (ORDERCONDITION)
                                        {
                                            case "R":
                                                //表示下單成功
                                                if ((int)dr[0]["MatchQty"] > 0)
                                                {
                                                    //表示還有剩單
                                                    if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] > 0)
                                                    {
                                                        dr[0]["OrderStatus"] = MATCHEDPART;
                                                        dr[0]["Statuscode"] = MATCHEDPART_CODE;
                                                    }
                                                    else
                                                    {
                                                        dr[0]["OrderStatus"] = MATCHED;
                                                        dr[0]["Statuscode"] = MATCHED_CODE;
                                                    }
                                                }
                                                else
                                                {
                                                    dr[0]["OrderStatus"] = ORDERED;
                                                    dr[0]["Statuscode"] = ORDERED_CODE;
                                                }
                                                break;
                                            case "I":
                                            case "F":
                                                if ((int)dr[0]["MatchQty"] > 0)
                                                {
                                                    if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] > 0)
                                                    {
                                                        dr[0]["OrderStatus"] = ORDEREDCANCEL;
                                                        dr[0]["Statuscode"] = ORDEREDCANCEL_CODE;
                                                    }
                                                    else
                                                    {
                                                        dr[0]["OrderStatus"] = MATCHED;
                                                        dr[0]["Statuscode"] = MATCHED_CODE;
                                                    }
                                                }
                                                else
                                                {
                                                    dr[0]["OrderStatus"] = ORDEREDCANCEL;
                                                    dr[0]["Statuscode"] = ORDEREDCANCEL_CODE;
                                                }
                                                break;
                                        }
                                        break;
                                    case "5"://刪單
                                    case "4"://減量
                                        break;
                                    case "m":   //委改
                                        switch (ORDERCONDITION)
                                        {
                                            case "I":
                                            case "F":
                                                if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] == 0)
                                                {
                                                    dr[0]["OrderStatus"] = MATCHED;
                                                    dr[0]["Statuscode"] = MATCHED_CODE;
                                                }
                                                else
                                                {
                                                    dr[0]["OrderStatus"] = ORDEREDCANCEL;
                                                    dr[0]["Statuscode"] = ORDEREDCANCEL_CODE;
                                                }
                                                break;
                                            default:
                                                if ((int)dr[0]["MatchQty"] > 0)
                                                {
                                                    if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] == 0)
                                                    {
                                                        dr[0]["OrderStatus"] = MATCHED;
                                                        dr[0]["Statuscode"] = MATCHED_CODE;
                                                    }
                                                    else
                                                    {
                                                        dr[0]["OrderStatus"] = ORDEREDCHANGE;
                                                        dr[0]["Statuscode"] = ORDEREDCHANGE_CODE;
                                                    }
                                                }
                                                else
                                                {
                                                    dr[0]["OrderStatus"] = ORDEREDCHANGE;
                                                    dr[0]["Statuscode"] = ORDEREDCHANGE_CODE;
                                                }
                                                break;
                                        }
                                        break;
                                }
                            }
                        dr[0]["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                        dr[0]["netWorkId"] = OrgNetWorkID;
                        dr[0]["ODRMEDIA"] = ODRMEDIA;
                        dr[0]["ODRSRC"] = ODRSRC;
                        dr[0]["SUBACT"] = SUBACT;
                        // The reply appends "2" before the retirement checks below, so those
                        // checks always find a "2" in the trail.
                        dr[0]["RawStatus"] = dr[0]["RawStatus"].ToString() + "2";
                        dr[0]["R6NetWorkID"] = R6NetWorkID;
                        dr[0].EndEdit();
                        // This is where a new order first enters the order-number index, which
                        // Cancel, Delete and Change depend on. The entry is overwritten on every
                        // later new-order answer for the same number.
                        if (Exectype == "0")//表示下單
                        {
                            if (OrgNetWorkID.Trim().Length > 0)
                                _NetWorkidData[_Tradedate + OrgNetWorkID] = dr1;
                            _OrdernoData[ORDERNO] = dr1;
                        }
                        // The copy is made before the retirement check, so ReplyDr stays valid
                        // after the live row is removed from the table.
                        ro.ReplyDr = _OrderReply.NewRow();
                        CopySrcToDesRow(ro.ReplyDr, dr[0]);
                        if (!dr[0]["RawStatus"].ToString().Contains("E"))
                        {
                            // A trail of exactly "12", the first answer to an order sent here, or
                            // "2", the first frame for an unknown order, never retires the row.
                            // Any other trail without "E" retires it when nothing is unfilled and
                            // ORDERTYPE is not "M". Retiring stores the copy in DelTmp, drops the
                            // network-id and seq entries and removes the row, while the
                            // order-number entry still points to the removed row.
                            if (dr[0]["RawStatus"].ToString() != "12" && dr[0]["RawStatus"].ToString() != "2")
                            {
                                if ((int)dr[0]["NoMatchQty"] == 0 && dr[0]["RawStatus"].ToString().Contains("2") && ORDERTYPE != "M")
                                {
                                    _DelTmp[_Tradedate + OrgNetWorkID] = ro.ReplyDr;
                                    _NetWorkidData.Remove(_Tradedate + OrgNetWorkID);
                                    _SeqData.Remove(seq.Trim());
                                    _OrderReply.Rows.Remove(dr[0]);
                                }
                            }
                        }
                        else
                        {
                            // With "E" in the trail, the copy is put in DelTmp when nothing is
                            // unfilled, but the live row and its index entries stay in place.
                            if ((int)dr[0]["NoMatchQty"] == 0 && dr[0]["RawStatus"].ToString().Contains("2"))
                            {
                                _DelTmp[_Tradedate + OrgNetWorkID] = ro.ReplyDr;
                            }
                        }
                    }
                    else
                    {
                        // When nothing matches and the key is in DelTmp, the order has finished
                        // and its snapshot is returned unchanged. Otherwise a new row is built
                        // entirely from the frame, with the after-quantity as its unfilled amount.
                        if (!_DelTmp.ContainsKey(_Tradedate + OrgNetWorkID))
                        {
                            dr1 = _OrderReply.NewRow();
                            dr1["orderNo"] = ORDERNO;
                            dr1["TradeDate"] = ldate;
                            dr1["orderTime"] = mTime;
                            dr1["investorAcno"] = INVESTORACNO;
                            dr1["SUBACT"] = SUBACT;
                            dr1["BS"] = BUYSELLCODE;
                            dr1["productId"] = COMMODITYID;
                            dr1["orderPrice"] = (SIGN == "0" ? ORDERPRICE : -1 * ORDERPRICE);
                            dr1["orderQty"] = ORDERQUANTITY;
                            dr1["NoMatchQty"] = AFTERQUANTITY;//詢問結果                            
                            dr1["Statuscode"] = "";
                            dr1["netWorkId"] = OrgNetWorkID;
                            dr1["productKind"] = ProductType == "F" ? (TradeType == "1" ? "1" : "4") : (TradeType == "1" ? "2" : "3");
                            dr1["OpenOffSetFlag"] = OPENOFFSETFLAG.Trim();
                            dr1["dtrade"] = (OPENOFFSETFLAG == "2" ? "Y" : "N");
                            dr1["ORDERTYPE"] = ORDERTYPE;
                            dr1["OrderCondition"] = ORDERCONDITION;
                            dr1["netWorkId"] = OrgNetWorkID;
                            dr1["seq"] = seq.Trim();
                            dr1["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                            dr1["multipleKind"] = RENVORIO.Function.getMultipleKind(dr1["productKind"].ToString(), COMMODITYID);

                            dr1["ORDERKIND"] = Systemtype;
                            dr1["ODRMEDIA"] = ODRMEDIA;
                            dr1["FCMNO"] = FCMNO;
                            dr1["AE"] = AE;
                            dr1["ODRSRC"] = ODRSRC;
                            dr1["R6NetWorkID"] = R6NetWorkID;
                            switch (Exectype)
                            {
                                //狀態代碼 0:下單成功
                                case "0":
                                    dr1["OrderStatus"] = ORDERED; dr1["Statuscode"] = ORDERED_CODE;
                                    break;
                                //狀態代碼 1:刪單成功
                                case "5":
                                    // An unknown order takes its status from the execution type.
                                    // "0" gives 委託成功 with 0000, "5" gives 減量中 with 0001, "4" gives
                                    // 取消中 with 0002, and "m" gives 改價成功 with an empty code. Any
                                    // other type leaves Statuscode empty and OrderStatus unset.
                                    dr1["OrderStatus"] = ORDERINGDEL; dr1["Statuscode"] = ORDEREDDEL_CODE;
                                    break;
                                //狀態代碼 2:減量成功
                                case "4":
                                    dr1["OrderStatus"] = ORDERINGCANCEL; dr1["Statuscode"] = ORDEREDCANCEL_CODE;
                                    break;
                                //狀態代碼 6:改價成功
                                case "m":
                                    dr1["OrderStatus"] = ORDEREDCHANGE; dr1["Statuscode"] = "";
                                    break;
                            }
                            // RawStatus starts empty on a new row, so this row's trail is just
                            // "2", a value the retirement check above never retires.
                            dr1["RawStatus"] = dr1["RawStatus"].ToString() + "2";
                            _OrderReply.Rows.Add(dr1);
                            ro.ReplyDr = dr1;

                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr1;
                            }
                            if (OrgNetWorkID.Trim().Length > 0)
                                _NetWorkidData[_Tradedate + OrgNetWorkID] = dr1;
                            _OrdernoData[ORDERNO] = dr1;
                        }
                        else
                        {
                            ro.ReplyDr = _DelTmp[_Tradedate + OrgNetWorkID];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return ro;
        }
        /// <summary>
        /// 收到的委託錯誤通知
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private ReplyObject ReceivedErrorReply(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            // Applies a rejection. The server's message code and text replace Statuscode and
            // OrderStatus, and "5" is appended to the trail. OldSeq keeps the untrimmed seq here,
            // while the lookups below trim it.
            ReplyObject ro = new ReplyObject();
            try
            {
                ro.OldSeq = seq;
                ro.NewSeq = NewSeq;
                SockClientParserFunction.BRANEREXErrorReply BRANEREXErrorReply = new SockClientParserFunction.BRANEREXErrorReply();
                SockClientParserFunction.ByteArrayToBRANEREXErrorReplyStructure(buffer, ref BRANEREXErrorReply);

                #region BRANEREXErrorReply
                string INVESTORACNO = new string(BRANEREXErrorReply.INVESTORACNO);
                string SUBACT = new string(BRANEREXErrorReply.SUBACT);
                string MessageTime = new string(BRANEREXErrorReply.MessageTime);
                string OrgNetWorkID = new string(BRANEREXErrorReply.OrgNetWorkID);
                string TradeType = new string(BRANEREXErrorReply.TradeType);
                string Exectype = new string(BRANEREXErrorReply.Exectype);
                string ORDERNO = new string(BRANEREXErrorReply.ORDERNO);
                string BUYSELLCODE = new string(BRANEREXErrorReply.BUYSELLCODE);
                string COMMODITYID = new string(BRANEREXErrorReply.COMMODITYID);
                string ProductType = new string(BRANEREXErrorReply.ProductType);
                string ORDERTYPE = new string(BRANEREXErrorReply.ORDERTYPE);
                string SIGN = new string(BRANEREXErrorReply.SIGN);
                decimal ORDERPRICE = RENVORIO.Function.getPrice(5, 4, new string(BRANEREXErrorReply.ORDERPRICE));
                int ORDERQUANTITY = int.Parse(new string(BRANEREXErrorReply.ORDERQUANTITY));
                string ORDERCONDITION = new string(BRANEREXErrorReply.ORDERCONDITION);
                string OPENOFFSETFLAG = new string(BRANEREXErrorReply.OPENOFFSETFLAG);
                string SNDQMSGTXT = new string(BRANEREXErrorReply.SNDQMSGTXT);
                string MSGCODE = new string(BRANEREXErrorReply.MSGCODE);
                // MessageTime 10051230 becomes 10:05:12.30. A field shorter than eight characters
                // makes Substring throw, and the catch reports it.
                string mTime = MessageTime.Substring(0, 2)
                        + ":" + MessageTime.Substring(2, 2)
                        + ":" + MessageTime.Substring(4, 2)
                        + "." + MessageTime.Substring(6, 2);
                string ldate = _Tradedate;
                string ODRMEDIA = new string(BRANEREXErrorReply.ODRMEDIA);
                string R6NetWorkID = new string(BRANEREXErrorReply.R6NetWorkID);
                string ODRSRC = new string(BRANEREXErrorReply.ODRSRC);

                string AE = new string(BRANEREXErrorReply.AE);
                string FCMNO = new string(BRANEREXErrorReply.FCMNO);
                string Systemtype = new string(BRANEREXErrorReply.Systemtype);
                Systemtype = (Systemtype == "0" ? "1" : "2");//一般下單
                #endregion
                lock (_OrderReply)
                {
                    // An "I" frame is dropped before any lookup, and returning from inside the
                    // lock releases it. No event fires because onReceivedReturn skips a null
                    // result.
                    if (Exectype == "I")
                    {
                        //委託回復通知
                        return null;
                    }
                    DataRow[] dr;
                    DataRow dr1;
                    // The lookup order is seq when present, then Tradedate plus network id, then
                    // order number. The first hit wins.
                    if (seq.Trim() != "")
                    {
                        _SeqData.TryGetValue(seq.Trim(), out dr1);
                        if (dr1 == null)
                        {
                            _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                            if (dr1 == null)
                            {
                                _OrdernoData.TryGetValue(ORDERNO, out dr1);
                            }
                        }
                    }
                    else
                    {
                        _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                        if (dr1 == null)
                        {
                            _OrdernoData.TryGetValue(ORDERNO, out dr1);
                        }
                    }
                    if (dr1 == null)
                        dr = new DataRow[0];
                    else
                        dr = new DataRow[] { dr1 };

                    if (dr.Length > 0)
                    {
                        string Statuscode = dr[0]["Statuscode"].ToString();
                        dr[0].BeginEdit();
                        dr[0]["orderNo"] = ORDERNO;
                        dr[0]["TradeDate"] = ldate;
                        dr[0]["orderTime"] = mTime;
                        dr[0]["BS"] = BUYSELLCODE;
                        dr[0]["productId"] = COMMODITYID;
                        dr[0]["dtrade"] = (OPENOFFSETFLAG == "2" ? "Y" : "N");
                        dr[0]["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                        //有 2 個人回報  一個人以刪新  一個人以增加 所以會有一個對不到 先判斷掉
                        dr[0]["netWorkId"] = OrgNetWorkID;
                        // The server's code and text overwrite the status columns regardless of
                        // any "9948" code already stored.
                        dr[0]["Statuscode"] = MSGCODE;
                        dr[0]["OrderStatus"] = SNDQMSGTXT;
                        dr[0]["AE"] = AE;
                        dr[0]["FCMNO"] = FCMNO;
                        dr[0]["ODRMEDIA"] = ODRMEDIA;
                        dr[0]["ODRSRC"] = ODRSRC;
                        dr[0]["R6NetWorkID"] = R6NetWorkID;
                        dr[0]["ORDERKIND"] = Systemtype;
                        dr[0]["RawStatus"] = dr[0]["RawStatus"].ToString() + "5";
                        dr[0].EndEdit();
                        ro.ReplyDr = _OrderReply.NewRow();
                        CopySrcToDesRow(ro.ReplyDr, dr[0]);

                        // A rejected order that never got an answer, such as trail "15" after a
                        // new order with NoMatchQty 0, is not retired; "E" is appended to give
                        // "15E", and the row keeps the rejection text. With a "2" in the trail and
                        // nothing unfilled, as in "125", the row is retired to DelTmp.
                        if ((int)dr[0]["NoMatchQty"] == 0 && dr[0]["RawStatus"].ToString().Contains("2"))
                        {
                            _DelTmp[_Tradedate + OrgNetWorkID] = ro.ReplyDr;
                            _SeqData.Remove(seq.Trim());
                            _NetWorkidData.Remove(_Tradedate + OrgNetWorkID);
                            _OrderReply.Rows.Remove(dr[0]);
                        }
                        else if (!dr[0]["RawStatus"].ToString().Contains("2"))
                        {
                            dr[0]["RawStatus"] = dr[0]["RawStatus"].ToString() + "E";
                        }
                    }
                    else
                    {
                        // An unknown order gets a row built from the error frame. Its trail
                        // becomes "5E", and it is indexed by seq, network id and order number.
                        if (!_DelTmp.ContainsKey(_Tradedate + OrgNetWorkID))
                        {
                            dr1 = _OrderReply.NewRow();
                            dr1["orderNo"] = ORDERNO;
                            dr1["TradeDate"] = ldate;
                            dr1["orderTime"] = mTime;
                            dr1["investorAcno"] = INVESTORACNO;
                            dr1["SUBACT"] = SUBACT;
                            dr1["BS"] = BUYSELLCODE;
                            dr1["productId"] = COMMODITYID;
                            dr1["netWorkId"] = OrgNetWorkID;
                            dr1["orderPrice"] = (SIGN == "0" ? ORDERPRICE : -1 * ORDERPRICE);
                            dr1["orderQty"] = ORDERQUANTITY;
                            dr1["productKind"] = ProductType == "F" ? (TradeType == "1" ? "1" : "4") : (TradeType == "1" ? "2" : "3");
                            dr1["OpenOffSetFlag"] = OPENOFFSETFLAG.Trim();
                            dr1["OrderCondition"] = ORDERCONDITION;
                            dr1["netWorkId"] = OrgNetWorkID;
                            dr1["dtrade"] = (OPENOFFSETFLAG == "2" ? "Y" : "N");
                            dr1["multipleKind"] = RENVORIO.Function.getMultipleKind(dr1["productKind"].ToString(), COMMODITYID);
                            dr1["Statuscode"] = MSGCODE;
                            dr1["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                            dr1["seq"] = seq.Trim();
                            dr1["OrderStatus"] = SNDQMSGTXT;
                            dr1["AE"] = AE;
                            dr1["FCMNO"] = FCMNO;
                            dr1["ODRMEDIA"] = ODRMEDIA;
                            dr1["ODRSRC"] = ODRSRC;
                            dr1["R6NetWorkID"] = R6NetWorkID;
                            dr1["ORDERKIND"] = Systemtype;
                            dr1["RawStatus"] = dr1["RawStatus"].ToString() + "5";
                            if (!dr1["RawStatus"].ToString().Contains("2"))
                            {
                                dr1["RawStatus"] = dr1["RawStatus"].ToString() + "E";
                            }
                            _OrderReply.Rows.Add(dr1);
                            ro.ReplyDr = dr1;

                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr1;
                            }
                            if (OrgNetWorkID.Trim().Length > 0)
                                _NetWorkidData[_Tradedate + OrgNetWorkID] = dr1;
                            _OrdernoData[ORDERNO] = dr1;
                        }
                        else
                        {
                            // For a finished order, the error is written into the stored snapshot
                            // itself, so later reads from DelTmp see it. DbUpateRow is raised with
                            // that snapshot, and this is the only place that event fires. The same
                            // snapshot then goes out through ReceivedReturn as well.
                            ro.ReplyDr = _DelTmp[_Tradedate + OrgNetWorkID];
                            ro.ReplyDr["Statuscode"] = MSGCODE;
                            ro.ReplyDr["OrderStatus"] = SNDQMSGTXT;
                            onDbUpateRow(ro.ReplyDr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return ro;
        }
        /// <summary>
        /// 收到的成交通知
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private ReplyObject ReceivedMatchReply(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            // Adds one fill to the order row and recomputes its unfilled quantity and status. The
            // returned object carries the order copy in ReplyDr and a match-detail copy in
            // ReplyMatchDr.
            ReplyObject ro = new ReplyObject();
            try
            {
                ro.OldSeq = seq;
                ro.NewSeq = NewSeq;
                SockClientParserFunction.BRANEREXMatchReply BRANEREXMatchReply = new SockClientParserFunction.BRANEREXMatchReply();
                SockClientParserFunction.ByteArrayToBRANEREXMatchReplyStructure(buffer, ref BRANEREXMatchReply);

                #region BRANEREXMatchReply
                string MATCHTIME = new string(BRANEREXMatchReply.MATCHTIME);
                string OrgNetWorkID = new string(BRANEREXMatchReply.OrgNetWorkID);
                string ProductType = new string(BRANEREXMatchReply.ProductType);
                string RECORDTYPE = new string(BRANEREXMatchReply.RECORDTYPE);
                string BROKERID = new string(BRANEREXMatchReply.BROKERID);
                string ORDERNO = new string(BRANEREXMatchReply.ORDERNO);
                string INVESTORACNO = new string(BRANEREXMatchReply.INVESTORACNO);
                string SUBACT = new string(BRANEREXMatchReply.SUBACT);
                string PRODID = new string(BRANEREXMatchReply.PRODID);
                string BUYSELLCODE = new string(BRANEREXMatchReply.BUYSELLCODE);
                string ORDERTYPE = new string(BRANEREXMatchReply.ORDERTYPE);
                decimal MATCHPRICE = RENVORIO.Function.getPrice(5, 4, new string(BRANEREXMatchReply.MATCHPRICE));
                int MATCHQUNTITY = int.Parse(new string(BRANEREXMatchReply.MATCHQUNTITY));
                string OC_CODE = new string(BRANEREXMatchReply.OC_CODE);
                string SEQUENCENO = new string(BRANEREXMatchReply.SEQUENCENO);
                string FCMNO = new string(BRANEREXMatchReply.BROKERID);
                string AE = new string(BRANEREXMatchReply.AE);
                string R6NetWorkID = new string(BRANEREXMatchReply.R6NetWorkID);
                string ldate = _Tradedate;
                string ODRSRC = new string(BRANEREXMatchReply.ODRSRC);

                // MATCHTIME 13450107 becomes 13:45:01.07. A field shorter than eight characters
                // makes Substring throw before the lock is taken, and the catch reports it.
                string mTime = MATCHTIME.Substring(0, 2)
                            + ":" + MATCHTIME.Substring(2, 2)
                            + ":" + MATCHTIME.Substring(4, 2)
                            + "." + MATCHTIME.Substring(6, 2);
                string Systemtype = new string(BRANEREXMatchReply.Systemtype);
                Systemtype = (Systemtype == "0" ? "1" : "2");//一般下單
                #endregion
                lock (_OrderReply)
                {
                    DataRow[] dr;
                    DataRow dr1;
                    if (seq.Trim() != "")
                    {
                        _SeqData.TryGetValue(seq.Trim(), out dr1);
                        if (dr1 == null)
                        {
                            _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                            if (dr1 == null)
                            {
                                _OrdernoData.TryGetValue(ORDERNO, out dr1);
                            }
                        }
                    }
                    else
                    {
                        _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                        if (dr1 == null)
                        {
                            _OrdernoData.TryGetValue(ORDERNO, out dr1);
                        }
                    }

                    if (dr1 == null)
                        dr = new DataRow[0];
                    else
                        dr = new DataRow[] { dr1 };

                    if (dr.Length > 0)
                    {
                        string Statuscode = dr[0]["Statuscode"].ToString();
                        dr[0].BeginEdit();
                        dr[0]["orderNo"] = ORDERNO;
                        dr[0]["TradeDate"] = ldate;
                        // MatchQty accumulates across notices, so a repeated notice adds its
                        // quantity again. SEQUENCENO is only stored in the detail row.
                        dr[0]["MatchQty"] = (int)dr[0]["MatchQty"] + MATCHQUNTITY;
                        dr[0]["BS"] = BUYSELLCODE;
                        dr[0]["productId"] = PRODID;
                        dr[0]["ORDERKIND"] = Systemtype;
                        // With orderQty 5, earlier MatchQty 2, this fill 3 and DelQty 0, the row
                        // ends with MatchQty 5, NoMatchQty 0 and 完全成交 with 0004. A fill of 1
                        // instead gives NoMatchQty 2 and 部份成交 with 0003. When orderQty is 0,
                        // NoMatchQty is left as it was and the status is 完全成交.
                        if ((int)dr[0]["orderQty"] > 0)
                        {
                            if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] - (int)dr[0]["DelQty"] > 0)
                                dr[0]["NoMatchQty"] = (int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] - (int)dr[0]["DelQty"];
                            else
                                dr[0]["NoMatchQty"] = 0;
                        }

                        if (dr[0]["Statuscode"].ToString() != "9948")
                            if ((int)dr[0]["orderQty"] > 0)
                            {
                                if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] > 0)
                                {
                                    dr[0]["OrderStatus"] = MATCHEDPART;
                                    dr[0]["Statuscode"] = MATCHEDPART_CODE;
                                }
                                else
                                {
                                    dr[0]["OrderStatus"] = MATCHED;
                                    dr[0]["Statuscode"] = MATCHED_CODE;
                                }
                            }
                            else
                            {
                                dr[0]["OrderStatus"] = MATCHED;
                                dr[0]["Statuscode"] = MATCHED_CODE;
                            }
                        dr[0]["FCMNO"] = FCMNO;
                        dr[0]["AE"] = AE;
                        dr[0]["netWorkId"] = OrgNetWorkID;
                        dr[0]["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                        dr[0]["R6NetWorkID"] = R6NetWorkID;
                        dr[0]["ODRSRC"] = ODRSRC;
                        dr[0]["RawStatus"] = dr[0]["RawStatus"].ToString() + "4";
                        dr[0].EndEdit();
                        ro.ReplyDr = _OrderReply.NewRow();
                        CopySrcToDesRow(ro.ReplyDr, dr[0]);
                        // A fill that empties an order already answered by a reply, trail "124",
                        // retires it to DelTmp. A fill arriving before any reply appends "E" to
                        // give "14E", and the row stays in the book even when fully matched.
                        if ((int)dr[0]["NoMatchQty"] == 0 && dr[0]["RawStatus"].ToString().Contains("2"))
                        {
                            _DelTmp[_Tradedate + OrgNetWorkID] = ro.ReplyDr;
                            _SeqData.Remove(seq.Trim());
                            _NetWorkidData.Remove(_Tradedate + OrgNetWorkID);
                            _OrderReply.Rows.Remove(dr[0]);
                        }
                        else if (!dr[0]["RawStatus"].ToString().Contains("2"))
                        {
                            dr[0]["RawStatus"] = dr[0]["RawStatus"].ToString() + "E";
                        }
                    }
                    else
                    {
                        if (!_DelTmp.ContainsKey(_Tradedate + OrgNetWorkID))
                        {

                            // An order first seen through a fill gets kind 1 for F and 2
                            // otherwise, and its orderPrice is the fill price. Its orderQty stays
                            // 0, so every later fill marks it 完全成交 until a reply sets a real
                            // quantity.
                            dr1 = _OrderReply.NewRow();
                            dr1["orderNo"] = ORDERNO;
                            dr1["TradeDate"] = ldate;
                            dr1["orderTime"] = mTime;
                            dr1["investorAcno"] = INVESTORACNO;
                            dr1["SUBACT"] = SUBACT;
                            dr1["netWorkId"] = OrgNetWorkID;
                            dr1["BS"] = BUYSELLCODE;
                            dr1["productId"] = PRODID;
                            dr1["productKind"] = (ProductType == "F" ? "1" : "2");
                            dr1["orderPrice"] = MATCHPRICE;
                            dr1["MatchQty"] = (int)dr1["MatchQty"] + MATCHQUNTITY;
                            dr1["OrderStatus"] = MATCHED;
                            dr1["Statuscode"] = MATCHED_CODE;
                            dr1["multipleKind"] = RENVORIO.Function.getMultipleKind(dr1["productKind"].ToString(), PRODID);
                            dr1["FCMNO"] = FCMNO;
                            dr1["AE"] = AE;
                            dr1["netWorkId"] = OrgNetWorkID;
                            dr1["seq"] = seq.Trim();
                            dr1["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                            dr1["RawStatus"] = dr1["RawStatus"].ToString() + "4";
                            dr1["R6NetWorkID"] = R6NetWorkID;
                            dr1["ORDERKIND"] = Systemtype;
                            dr1["ODRSRC"] = ODRSRC;
                            if (!dr1["RawStatus"].ToString().Contains("2"))
                            {
                                dr1["RawStatus"] = dr1["RawStatus"].ToString() + "E";
                            }
                            _OrderReply.Rows.Add(dr1);
                            ro.ReplyDr = dr1;

                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr1;
                            }
                            if (OrgNetWorkID.Trim().Length > 0)
                                _NetWorkidData[_Tradedate + OrgNetWorkID] = dr1;
                            _OrdernoData[ORDERNO] = dr1;
                        }
                        else
                        {
                            ro.ReplyDr = _DelTmp[_Tradedate + OrgNetWorkID];
                        }
                    }
                }
                // This block runs after the order lock is released, under its own lock. It also
                // runs when the order was found only in DelTmp. The copy in ReplyMatchDr is made
                // while the row is attached, and removing the row afterwards leaves the copy
                // intact.
                lock (_MatchDetailReply)
                {
                    //成交
                    DataRow drmatch = _MatchDetailReply.NewRow();
                    drmatch["investorAcno"] = INVESTORACNO;
                    drmatch["SUBACT"] = SUBACT;
                    drmatch["orderNo"] = ORDERNO;
                    drmatch["TradeDate"] = ldate;
                    drmatch["matchTime"] = mTime;
                    drmatch["BS"] = BUYSELLCODE;
                    drmatch["productId"] = PRODID;
                    drmatch["MatchPrice"] = MATCHPRICE;
                    drmatch["MatchQty"] = MATCHQUNTITY;
                    drmatch["netWorkId"] = OrgNetWorkID;
                    drmatch["productKind"] = (ProductType == "F" ? "1" : "2");
                    drmatch["OpenOffSetFlag"] = OC_CODE.Trim();
                    drmatch["FCMNO"] = FCMNO;
                    drmatch["AE"] = AE;
                    drmatch["matchseq"] = SEQUENCENO;
                    drmatch["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                    drmatch["multipleKind"] = RENVORIO.Function.getMultipleKind(drmatch["productKind"].ToString(), PRODID);
                    drmatch["R6NetWorkID"] = R6NetWorkID;
                    drmatch["ORDERKIND"] = Systemtype;
                    _MatchDetailReply.Rows.Add(drmatch);
                    ro.ReplyMatchDr = _MatchDetailReply.NewRow();
                    CopySrcToDesRow(ro.ReplyMatchDr, drmatch);
                    _MatchDetailReply.Rows.Remove(drmatch);
                }
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return ro;
        }
        /// <summary>
        /// 收到的多品成交通知
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private ReplyObject ReceivedMutiMatchReply(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            // Follows the same flow as ReceivedMatchReply for a multi-leg fill. The combined
            // quantity is added to the order row, and the detail copy also carries two leg
            // products, sides, prices and quantities.
            ReplyObject ro = new ReplyObject();
            try
            {
                ro.OldSeq = seq;
                ro.NewSeq = NewSeq;
                SockClientParserFunction.BRANEREXMutiMatchReply BRANEREXMutiMatchReply = new SockClientParserFunction.BRANEREXMutiMatchReply();
                SockClientParserFunction.ByteArrayToBRANEREXMutiMatchReplyStructure(buffer, ref BRANEREXMutiMatchReply);

                #region BRANEREXMutiMatchReply
                string MATCHTIME = new string(BRANEREXMutiMatchReply.MATCHTIME);
                string OrgNetWorkID = new string(BRANEREXMutiMatchReply.OrgNetWorkID);
                string ProductType = new string(BRANEREXMutiMatchReply.ProductType);
                string RECORDTYPE = new string(BRANEREXMutiMatchReply.RECORDTYPE);
                string BROKERID = new string(BRANEREXMutiMatchReply.BROKERID);
                string ORDERNO = new string(BRANEREXMutiMatchReply.ORDERNO);
                string INVESTORACNO = new string(BRANEREXMutiMatchReply.INVESTORACNO);
                string SUBACT = new string(BRANEREXMutiMatchReply.SUBACT);
                string PRODID = new string(BRANEREXMutiMatchReply.PRODID);
                string BUYSELLCODE = new string(BRANEREXMutiMatchReply.BUYSELLCODE);
                string ORDERTYPE = new string(BRANEREXMutiMatchReply.ORDERTYPE);
                string SIGN = new string(BRANEREXMutiMatchReply.SIGN);
                decimal MATCHPRICE = RENVORIO.Function.getPrice(5, 4, new string(BRANEREXMutiMatchReply.PRICE));
                int MATCHQUNTITY = int.Parse(new string(BRANEREXMutiMatchReply.MATCHQUNTITY));
                string PRODID1 = new string(BRANEREXMutiMatchReply.PRODID1);
                string BUYSELLCODE1 = new string(BRANEREXMutiMatchReply.BUYSELLCODE1);
                decimal MATCHPRICE1 = RENVORIO.Function.getPrice(5, 4, new string(BRANEREXMutiMatchReply.MATCHPRICE1));
                int MATCHQUNTITY1 = int.Parse(new string(BRANEREXMutiMatchReply.MATCHQUNTITY1));
                string PRODID2 = new string(BRANEREXMutiMatchReply.PRODID2);
                string BUYSELLCODE2 = new string(BRANEREXMutiMatchReply.BUYSELLCODE2);
                decimal MATCHPRICE2 = RENVORIO.Function.getPrice(5, 4, new string(BRANEREXMutiMatchReply.MATCHPRICE2));
                int MATCHQUNTITY2 = int.Parse(new string(BRANEREXMutiMatchReply.MATCHQUNTITY2));
                string FCMNO = new string(BRANEREXMutiMatchReply.BROKERID);
                string AE = new string(BRANEREXMutiMatchReply.AE);
                string R6NetWorkID = new string(BRANEREXMutiMatchReply.R6NetWorkID);
                string ldate = _Tradedate;
                string ODRSRC = new string(BRANEREXMutiMatchReply.ODRSRC);
                string OC_CODE = new string(BRANEREXMutiMatchReply.OC_CODE);
                string SEQUENCENO = new string(BRANEREXMutiMatchReply.SEQUENCENO);

                string Systemtype = new string(BRANEREXMutiMatchReply.Systemtype);
                Systemtype = (Systemtype == "0" ? "1" : "2");//一般下單
                string mTime = MATCHTIME.Substring(0, 2)
                            + ":" + MATCHTIME.Substring(2, 2)
                            + ":" + MATCHTIME.Substring(4, 2)
                            + "." + MATCHTIME.Substring(6, 2);
                #endregion
                lock (_OrderReply)
                {
                    DataRow[] dr;
                    DataRow dr1;
                    if (seq.Trim() != "")
                    {
                        _SeqData.TryGetValue(seq.Trim(), out dr1);
                        if (dr1 == null)
                        {
                            _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                            if (dr1 == null)
                            {
                                _OrdernoData.TryGetValue(ORDERNO, out dr1);
                            }
                        }
                    }
                    else
                    {
                        _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                        if (dr1 == null)
                        {
                            _OrdernoData.TryGetValue(ORDERNO, out dr1);
                        }
                    }

                    if (dr1 == null)
                        dr = new DataRow[0];
                    else
                        dr = new DataRow[] { dr1 };

                    if (dr.Length > 0)
                    {
                        string Statuscode = dr[0]["Statuscode"].ToString();
                        dr[0].BeginEdit();
                        dr[0]["orderNo"] = ORDERNO;
                        dr[0]["TradeDate"] = ldate;
                        dr[0]["MatchQty"] = int.Parse(dr[0]["MatchQty"].ToString()) + MATCHQUNTITY;
                        if ((int)dr[0]["orderQty"] > 0)
                        {
                            if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] - (int)dr[0]["DelQty"] > 0)
                                dr[0]["NoMatchQty"] = (int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] - (int)dr[0]["DelQty"];
                            else
                                dr[0]["NoMatchQty"] = 0;
                        }

                        if (dr[0]["Statuscode"].ToString() != "9948")
                            if ((int)dr[0]["orderQty"] > 0)
                            {
                                if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] > 0)
                                {
                                    dr[0]["OrderStatus"] = MATCHEDPART;
                                    dr[0]["Statuscode"] = MATCHEDPART_CODE;
                                }
                                else
                                {
                                    dr[0]["OrderStatus"] = MATCHED;
                                    dr[0]["Statuscode"] = MATCHED_CODE;
                                }
                            }
                            else
                            {
                                dr[0]["OrderStatus"] = MATCHED;
                                dr[0]["Statuscode"] = MATCHED_CODE;
                            }
                        dr[0]["FCMNO"] = FCMNO;
                        dr[0]["AE"] = AE;
                        dr[0]["netWorkId"] = OrgNetWorkID;
                        dr[0]["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                        dr[0]["ODRSRC"] = ODRSRC;
                        dr[0]["RawStatus"] = dr[0]["RawStatus"].ToString() + "4";
                        dr[0]["R6NetWorkID"] = R6NetWorkID;
                        dr[0]["ORDERKIND"] = Systemtype;
                        dr[0].EndEdit();
                        ro.ReplyDr = _OrderReply.NewRow();
                        CopySrcToDesRow(ro.ReplyDr, dr[0]);
                        if ((int)dr[0]["NoMatchQty"] == 0 && dr[0]["RawStatus"].ToString().Contains("2"))
                        {
                            _DelTmp[_Tradedate + OrgNetWorkID] = ro.ReplyDr;
                            _SeqData.Remove(seq.Trim());
                            _NetWorkidData.Remove(_Tradedate + OrgNetWorkID);
                            _OrderReply.Rows.Remove(dr[0]);
                        }
                        else if (!dr[0]["RawStatus"].ToString().Contains("2"))
                        {
                            dr[0]["RawStatus"] = dr[0]["RawStatus"].ToString() + "E";
                        }
                    }
                    else
                    {
                        if (!_DelTmp.ContainsKey(_Tradedate + OrgNetWorkID))
                        {
                            dr1 = _OrderReply.NewRow();
                            dr1["orderNo"] = ORDERNO;
                            dr1["TradeDate"] = ldate;
                            dr1["orderTime"] = mTime;
                            dr1["investorAcno"] = INVESTORACNO;
                            dr1["SUBACT"] = SUBACT;
                            // An order first seen through a multi-leg fill gets kind 4 for F and 3
                            // otherwise, while the single-fill path uses 1 or 2. Its orderPrice is
                            // the unsigned combined price.
                            dr1["productKind"] = (ProductType == "F" ? "4" : "3");
                            dr1["BS"] = BUYSELLCODE;
                            dr1["productId"] = PRODID;
                            dr1["MatchQty"] = (int)dr1["MatchQty"] + MATCHQUNTITY;
                            dr1["orderPrice"] = MATCHPRICE;
                            dr1["netWorkId"] = OrgNetWorkID;
                            dr1["seq"] = seq.Trim();
                            dr1["OrderStatus"] = MATCHED;
                            dr1["Statuscode"] = MATCHED_CODE;
                            dr1["multipleKind"] = RENVORIO.Function.getMultipleKind(dr1["productKind"].ToString(), PRODID);
                            dr1["FCMNO"] = FCMNO;
                            dr1["AE"] = AE;
                            dr1["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                            dr1["RawStatus"] = dr1["RawStatus"].ToString() + "4";
                            dr1["ODRSRC"] = ODRSRC;
                            dr1["R6NetWorkID"] = R6NetWorkID;
                            dr1["ORDERKIND"] = Systemtype;
                            if (!dr1["RawStatus"].ToString().Contains("2"))
                            {
                                dr1["RawStatus"] = dr1["RawStatus"].ToString() + "E";
                            }
                            _OrderReply.Rows.Add(dr1);
                            ro.ReplyDr = dr1;
                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr1;
                            }
                            if (OrgNetWorkID.Trim().Length > 0)
                                _NetWorkidData[_Tradedate + OrgNetWorkID] = dr1;
                            _OrdernoData[ORDERNO] = dr1;
                        }
                        else
                        {
                            ro.ReplyDr = _DelTmp[_Tradedate + OrgNetWorkID];
                        }
                    }
                }
                lock (_MatchDetailReply)
                {
                    //成交
                    DataRow drmatch = _MatchDetailReply.NewRow();
                    drmatch["investorAcno"] = INVESTORACNO;
                    drmatch["SUBACT"] = SUBACT;
                    drmatch["orderNo"] = ORDERNO;
                    drmatch["TradeDate"] = ldate;
                    drmatch["matchTime"] = mTime;
                    drmatch["BS"] = BUYSELLCODE;
                    drmatch["productId"] = PRODID;
                    // Only the combined price is negated when SIGN is not "0"; the two leg prices
                    // are stored as parsed.
                    drmatch["MatchPrice"] = SIGN == "0" ? MATCHPRICE : -1 * MATCHPRICE;
                    drmatch["MatchQty"] = MATCHQUNTITY;
                    drmatch["BS1"] = BUYSELLCODE1;
                    drmatch["productId1"] = PRODID1;
                    drmatch["MatchPrice1"] = MATCHPRICE1;
                    drmatch["MatchQty1"] = MATCHQUNTITY1;
                    drmatch["BS2"] = BUYSELLCODE2;
                    drmatch["productId2"] = PRODID2;
                    drmatch["MatchPrice2"] = MATCHPRICE2;
                    drmatch["MatchQty2"] = MATCHQUNTITY2;
                    drmatch["netWorkId"] = OrgNetWorkID;
                    drmatch["productKind"] = (ProductType == "F" ? "4" : "3");
                    drmatch["OpenOffSetFlag"] = OC_CODE.Trim();
                    drmatch["FCMNO"] = FCMNO;
                    drmatch["AE"] = AE;
                    drmatch["matchseq"] = SEQUENCENO;
                    drmatch["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                    drmatch["multipleKind"] = RENVORIO.Function.getMultipleKind(drmatch["productKind"].ToString(), PRODID);
                    drmatch["R6NetWorkID"] = R6NetWorkID;
                    drmatch["ORDERKIND"] = Systemtype;
                    _MatchDetailReply.Rows.Add(drmatch);
                    ro.ReplyMatchDr = _MatchDetailReply.NewRow();
                    CopySrcToDesRow(ro.ReplyMatchDr, drmatch);
                    _MatchDetailReply.Rows.Remove(drmatch);
                }
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return ro;
        }
        /// <summary>
        /// 收到刪除通知
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private ReplyObject ReceivedDeleteReply(string seq, string NewSeq, string SOLNOBEXMessageTime, byte[] buffer)
        {
            // Applies a confirmed reduction or cancel. The cut size is BEFOREQUANTITY minus
            // AFTERQUANTITY; it is added to DelQty, and the unfilled quantity and status are then
            // recomputed from the row.
            ReplyObject ro = new ReplyObject();
            try
            {
                ro.OldSeq = seq;
                ro.NewSeq = NewSeq;
                SockClientParserFunction.BRANEREXReplyDelete BRANEREXReplyDelete = new SockClientParserFunction.BRANEREXReplyDelete();
                SockClientParserFunction.ByteArrayToBRANEREXReplyDeleteStructure(buffer, ref BRANEREXReplyDelete);

                #region BRANEREXReplyDelete
                string MessageTime = new string(BRANEREXReplyDelete.MessageTime);
                string OrgNetWorkID = new string(BRANEREXReplyDelete.OrgNetWorkID);
                string ProductType = new string(BRANEREXReplyDelete.ProductType);
                string RECORDTYPE = new string(BRANEREXReplyDelete.RECORDTYPE);
                string TRANSCODE = new string(BRANEREXReplyDelete.TRANSCODE);
                string BROKERID = new string(BRANEREXReplyDelete.BROKERID);
                string PRODID = new string(BRANEREXReplyDelete.PRODID);
                string INVESTORACNO = new string(BRANEREXReplyDelete.INVESTORACNO);
                string SUBACT = new string(BRANEREXReplyDelete.SUBACT);
                string RECEIVETIME = new string(BRANEREXReplyDelete.RECEIVETIME);
                string ORDERNO = new string(BRANEREXReplyDelete.ORDERNO);
                string BUYSELLCODE = new string(BRANEREXReplyDelete.BUYSELLCODE);
                int BEFOREQUANTITY = int.Parse(new string(BRANEREXReplyDelete.BEFOREQUANTITY));
                int AFTERQUANTITY = int.Parse(new string(BRANEREXReplyDelete.AFTERQUANTITY));
                string ODRSRC = new string(BRANEREXReplyDelete.ODRSRC);
                string AE = new string(BRANEREXReplyDelete.AE);
                string R6NetWorkID = new string(BRANEREXReplyDelete.R6NetWorkID);
                //當沖註記不從這邊拿
                string mTime = RECEIVETIME.Substring(0, 2)
                        + ":" + RECEIVETIME.Substring(2, 2)
                        + ":" + RECEIVETIME.Substring(4, 2)
                        + "." + RECEIVETIME.Substring(6, 2);
                string ldate = _Tradedate;
                string Systemtype = new string(BRANEREXReplyDelete.Systemtype);
                Systemtype = (Systemtype == "0" ? "1" : "2");//一般下單
                #endregion
                lock (_OrderReply)
                {
                    DataRow[] dr;
                    DataRow dr1;
                    if (seq.Trim() != "")
                    {
                        _SeqData.TryGetValue(seq.Trim(), out dr1);
                        if (dr1 == null)
                        {
                            _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                            if (dr1 == null)
                            {
                                _OrdernoData.TryGetValue(ORDERNO, out dr1);
                            }
                        }
                    }
                    else
                    {
                        _NetWorkidData.TryGetValue(_Tradedate + OrgNetWorkID, out dr1);
                        if (dr1 == null)
                        {
                            _OrdernoData.TryGetValue(ORDERNO, out dr1);
                        }
                    }
                    if (dr1 == null)
                        dr = new DataRow[0];
                    else
                        dr = new DataRow[] { dr1 };

                    if (dr.Length > 0)
                    {
                        string Statuscode = dr[0]["Statuscode"].ToString();
                        dr[0].BeginEdit();
                        dr[0]["orderNo"] = ORDERNO;
                        dr[0]["TradeDate"] = ldate;
                        dr[0]["orderTime"] = mTime;
                        dr[0]["ORDERKIND"] = Systemtype;
                        dr[0]["AE"] = AE;
                        if ((int)dr[0]["orderQty"] > 0)
                        {
                            // The cut is added only if DelQty would not exceed what is unmatched.
                            // orderQty 5, MatchQty 1, DelQty 0 with before 5 and after 1 give a
                            // cut of 4, and 5-1-4 = 0 passes, so DelQty becomes 4. Repeating the
                            // same notice would give -4, so it is ignored. When orderQty is 0, the
                            // cut is always added.
                            if ((int)dr[0]["orderQty"] - (int)dr[0]["MatchQty"] - ((int)dr[0]["DelQty"] + (BEFOREQUANTITY - AFTERQUANTITY)) >= 0)
                                dr[0]["DelQty"] = (int)dr[0]["DelQty"] + (BEFOREQUANTITY - AFTERQUANTITY);
                        }
                        else
                            dr[0]["DelQty"] = (int)dr[0]["DelQty"] + (BEFOREQUANTITY - AFTERQUANTITY);

                        // NoMatchQty is recomputed only for a positive orderQty. In the example
                        // above, 5-4-1 = 0, which later allows retirement.
                        if ((int)dr[0]["orderQty"] > 0)
                        {
                            if ((int)dr[0]["orderQty"] - (int)dr[0]["DelQty"] - (int)dr[0]["MatchQty"] > 0)
                                dr[0]["NoMatchQty"] = (int)dr[0]["orderQty"] - (int)dr[0]["DelQty"] - (int)dr[0]["MatchQty"];
                            else
                                dr[0]["NoMatchQty"] = 0;
                        }
                        // With fills, an R order shows 刪單成功 for TRANSCODE "3" and 減量成功 otherwise,
                        // and any other condition shows 刪單成功. Without fills, TRANSCODE "3" or
                        // nothing left unfilled gives 刪單成功, and a partial cut gives 減量成功: orderQty
                        // 5 cut by 2 leaves 3 and shows 減量成功 with 0001.
                        if (dr[0]["Statuscode"].ToString() != "9948")
                            if ((int)dr[0]["MatchQty"] > 0)
                            {
                                string OrderCondition = dr[0]["OrderCondition"].ToString();
                                if (OrderCondition == "R")//ROD
                                {
                                    if (TRANSCODE == "3")
                                    {
                                        dr[0]["OrderStatus"] = ORDEREDCANCEL;
                                        dr[0]["Statuscode"] = ORDEREDCANCEL_CODE;
                                    }
                                    else
                                    {
                                        dr[0]["OrderStatus"] = ORDEREDDEL;
                                        dr[0]["Statuscode"] = ORDEREDDEL_CODE;
                                    }
                                }
                                else
                                {
                                    dr[0]["OrderStatus"] = ORDEREDCANCEL;
                                    dr[0]["Statuscode"] = ORDEREDCANCEL_CODE;
                                }
                            }
                            else
                            {
                                if (TRANSCODE == "3")
                                {
                                    dr[0]["OrderStatus"] = ORDEREDCANCEL;
                                    dr[0]["Statuscode"] = ORDEREDCANCEL_CODE;
                                }
                                else
                                {
                                    if ((int)dr[0]["NoMatchQty"] == 0)
                                    {
                                        dr[0]["OrderStatus"] = ORDEREDCANCEL;
                                        dr[0]["Statuscode"] = ORDEREDCANCEL_CODE;
                                    }
                                    else
                                    {
                                        dr[0]["OrderStatus"] = ORDEREDDEL;
                                        dr[0]["Statuscode"] = ORDEREDDEL_CODE;
                                    }
                                }
                            }
                        dr[0]["netWorkId"] = OrgNetWorkID;
                        dr[0]["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                        dr[0]["RawStatus"] = dr[0]["RawStatus"].ToString() + "3";
                        dr[0]["ODRSRC"] = ODRSRC;
                        dr[0]["R6NetWorkID"] = R6NetWorkID;
                        dr[0].EndEdit();
                        ro.ReplyDr = _OrderReply.NewRow();
                        CopySrcToDesRow(ro.ReplyDr, dr[0]);
                        // A delete notice that leaves nothing unfilled retires the row after a
                        // reply, as when "12" becomes "123". One arriving before any reply gives
                        // "13E", and the row stays for the reply to settle.
                        if ((int)dr[0]["NoMatchQty"] == 0 && dr[0]["RawStatus"].ToString().Contains("2"))
                        {
                            _DelTmp[_Tradedate + OrgNetWorkID] = ro.ReplyDr;
                            _SeqData.Remove(seq.Trim());
                            _NetWorkidData.Remove(_Tradedate + OrgNetWorkID);
                            _OrderReply.Rows.Remove(dr[0]);
                        }
                        else if (!dr[0]["RawStatus"].ToString().Contains("2"))
                        {
                            dr[0]["RawStatus"] = dr[0]["RawStatus"].ToString() + "E";
                        }
                    }
                    else
                    {
                        if (!_DelTmp.ContainsKey(_Tradedate + OrgNetWorkID))
                        {
                            // productKind is never set on this path, so getMultipleKind receives
                            // an empty string. orderQty stays 0, so the checks that need a
                            // positive orderQty are skipped until a reply sets it.
                            dr1 = _OrderReply.NewRow();
                            dr1["orderNo"] = ORDERNO;
                            dr1["TradeDate"] = ldate;
                            dr1["orderTime"] = mTime;
                            dr1["investorAcno"] = INVESTORACNO;
                            dr1["SUBACT"] = SUBACT;
                            dr1["BS"] = BUYSELLCODE;
                            dr1["productId"] = PRODID;
                            dr1["NoMatchQty"] = AFTERQUANTITY;
                            dr1["DelQty"] = (int)dr1["DelQty"] + (BEFOREQUANTITY - AFTERQUANTITY);
                            if (TRANSCODE == "3")
                            {
                                dr1["OrderStatus"] = ORDEREDCANCEL;
                                dr1["Statuscode"] = ORDEREDCANCEL_CODE;
                            }
                            else
                            {
                                dr1["OrderStatus"] = ORDEREDDEL;
                                dr1["Statuscode"] = ORDEREDDEL_CODE;
                            }
                            dr1["netWorkId"] = OrgNetWorkID;
                            dr1["AE"] = AE;
                            dr1["netWorkId"] = OrgNetWorkID;
                            dr1["seq"] = seq.Trim();
                            dr1["FCMNO"] = BROKERID;
                            dr1["multipleKind"] = RENVORIO.Function.getMultipleKind(dr1["productKind"].ToString(), PRODID);
                            dr1["mdate"] = System.DateTime.Now.ToString(MDATE_FORMAT);
                            dr1["R6NetWorkID"] = R6NetWorkID;
                            dr1["ODRSRC"] = ODRSRC;
                            dr1["ORDERKIND"] = Systemtype;
                            dr1["RawStatus"] = dr1["RawStatus"].ToString() + "3";
                            if (!dr1["RawStatus"].ToString().Contains("2"))
                            {
                                dr1["RawStatus"] = dr1["RawStatus"].ToString() + "E";
                            }
                            _OrderReply.Rows.Add(dr1);
                            ro.ReplyDr = dr1;
                            if (seq.Trim() != "")
                            {
                                _SeqData[seq.Trim()] = dr1;
                            }
                            if (OrgNetWorkID.Trim().Length > 0)
                                _NetWorkidData[_Tradedate + OrgNetWorkID] = dr1;
                            _OrdernoData[ORDERNO] = dr1;
                        }
                        else
                        {
                            ro.ReplyDr = _DelTmp[_Tradedate + OrgNetWorkID];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                onError(ex.StackTrace + ex.Message);
            }
            return ro;
        }

        /// <summary>
        /// ERROR事件
        /// </summary>
        /// <param name="msg"></param>
        private void onError(string msg)
        {
            // Subscribers receive the stack trace followed directly by the message, with no
            // separator. With no subscriber, errors are discarded.
            if (ErrorHandler != null)
            {
                ErrorHandler(msg);
            }
        }
        /// <summary>
        /// 收到應答後的事件
        /// </summary>
        /// <param name="ReceiveAcion"></param>
        /// <param name="ReplyObject"></param>
        private void onReceivedReturn(ReceivedAcion ReceiveAcion, ReplyObject ReplyObject)
        {
            // Subscribers run on the thread that called Received and inside its try block, so an
            // exception they throw is reported through the Error event rather than reaching
            // Received's caller.
            if (ReceivedReturnHandler != null)
            {
                if (ReplyObject != null)
                    ReceivedReturnHandler(new ReceivedReturnEventArgs(ReceiveAcion, ReplyObject));
            }
        }

        /// <summary>
        /// Raised only from ReceivedErrorReply while the OrderReply lock is held. A subscriber
        /// therefore runs inside that lock, and waiting there on another thread that needs the lock
        /// would block both.
        /// </summary>
        private void onDbUpateRow(DataRow dr)
        {
            if (DbUpateRowHandler != null)
            {
                DbUpateRowHandler(dr);
            }
        }

        /// <summary>
        /// The handler fields are internal, so other classes in this assembly can raise or replace
        /// them directly. The public events below only add to and remove from these same fields.
        /// </summary>
        internal ReceiveOtherEventHandler ReceiveOtherHandler;

        internal ReceivedReturnEventHandler ReceivedReturnHandler;

        internal DbUpateRowEventHandler DbUpateRowHandler;

        internal ErrorEventHandler ErrorHandler;

        /// <summary>
        /// 收到其他訊息的事件
        /// </summary>
        public event ReceiveOtherEventHandler ReceivedOther
        {
            add { ReceiveOtherHandler += value; }
            remove { ReceiveOtherHandler -= value; }
        }

        /// <summary>
        /// 收到應答的事件
        /// </summary>
        public event ReceivedReturnEventHandler ReceivedReturn
        {
            add { ReceivedReturnHandler += value; }
            remove { ReceivedReturnHandler -= value; }
        }

        /// <summary>
        /// 更新資料列的事件
        /// </summary>
        public event DbUpateRowEventHandler DbUpateRow
        {
            add { DbUpateRowHandler += value; }
            remove { DbUpateRowHandler -= value; }
        }

        /// <summary>
        /// ERROR事件
        /// </summary>
        public event ErrorEventHandler Error
        {
            add { ErrorHandler += value; }
            remove { ErrorHandler -= value; }
        }

        /// <summary>
        /// Handlers receive the snapshot object stored in DelTmp itself, not a copy, so any edit
        /// they make changes what later frames for that order return.
        /// </summary>
        public delegate void DbUpateRowEventHandler(DataRow dr);

        public delegate void ErrorEventHandler(string msg);

        /// <summary>
        /// Handlers get the full frame, including its leading kind byte, after decoding when
        /// DataEncode is on.
        /// </summary>
        public delegate void ReceiveOtherEventHandler(byte[] b);

    }

}
