/*
 * Wraps a socket connection to a futures and options trading server. Start loads the saved
 * sequence-to-note map, configures the packet builder `_ReplyIntegration`, opens the TCP client
 * and finally sets `enabled`; until then, and again after Stop, the public methods return
 * defaults. Order and ReplaceOrder run a fixed chain of local checks, optionally sign the packet,
 * then encode and send it. Each sent sequence number is recorded with its note and timing.
 * Incoming bytes pass through `_TradeAPClient_Received` into `_ReplyIntegration`, whose
 * ReceivedReturn callback is turned into ReplyData/MatchData for OnReply and OnMatch. QueryReply
 * and QueryMatch instead pull a DataSet from a web service and raise one event per row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using QUAVOFEN;
using ReceivedAcion = QUAVOFEN.ReceivedAcion;
using ReceivedReturnEventArgs = QUAVOFEN.ReceivedReturnEventArgs;
using ReceivedReturnEventHandler = QUAVOFEN.ReceivedReturnEventHandler;
using zendavex.tool;
using System.Net;
using System.IO;
using System.Data;
using zendavex.trade;

namespace RENVORIO
{
    /// <summary>
    /// Instances are driven by the internal Start and Stop methods. Between those calls `enabled`
    /// is true and the public methods do real work; outside them they return an empty ORDERRESULT,
    /// 0, an empty array, or nothing.
    /// </summary>
    public class DTrade
    {
        /// <summary>
        /// 交易回報物件
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
        public class ReplyData
        {
            /// <summary>
            /// Every field is a string. They are filled either by QueryReply from web-service rows
            /// or by `_ReplyIntegration_ReceivedReturn` from live reply rows. The two paths differ:
            /// queries copy OpenOffSetFlag, OrderCondition and dtrade as raw column text, while
            /// live replies turn them into labels. Queries also fix the LastMatch fields to "0",
            /// "0" and "".
            /// </summary>
            public string investorAcno { get; set; }
            public string orderNo { get; set; }
            public string orderTime { get; set; }
            public string BS { get; set; }
            public string productId { get; set; }
            public string matchQty { get; set; }
            public string NoMatchQty { get; set; }
            public string DelQty { get; set; }
            public string orderStatus { get; set; }
            public string Statuscode { get; set; }
            public string netWorkId { get; set; }
            public string orderPrice { get; set; }
            public string orderQty { get; set; }
            public string OpenOffSetFlag { get; set; }
            public string OrderCondition { get; set; }
            /// <summary>
            /// In live replies this holds a label chosen from the row's "dtrade" column ("Y" gives
            /// the day-trade label, anything else the non-day-trade label). In query results it is
            /// the raw column value.
            /// </summary>
            public string dtrade { get; set; }
            public string mdate { get; set; }
            public string productKind { get; set; }
            public string sourcetype { get; set; }
            public string note { get; set; }
            public string seq { get; set; }
            public string tradedate { get; set; }
            public string ORDERKIND { get; set; }
            public string ORDERTYPE { get; set; }
            /// <summary>
            /// In live replies this is the match row's MatchPrice formatted with
            /// Function.PRICE_FORMAT, with 0 used if parsing fails. It is "0" when the reply
            /// carries no match row and "0" in every query result.
            /// </summary>
            public string LastMatchPrice { get; set; }
            public string LastMatchQty { get; set; }
            public string LastMatchseq { get; set; }
        }

        /// <summary>
        /// 成交回報物件
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
        public class MatchData
        {
            /// <summary>
            /// Filled by QueryMatch from web-service rows and by the live match path in
            /// `_ReplyIntegration_ReceivedReturn`. For productKind "3" or "4" query rows, BS and
            /// productId come from the multi-leg columns and the two foot prices come from
            /// splitting footMatchPrice.
            /// </summary>
            public string investorAcno { get; set; }
            public string orderNo { get; set; }
            public string matchTime { get; set; }
            public string BS { get; set; }
            public string productId { get; set; }
            public string MatchPrice { get; set; }
            public string MatchQty { get; set; }
            public string netWorkId { get; set; }
            public string productKind { get; set; }
            public string matchseq { get; set; }
            /// <summary>
            /// Foot prices are formatted with PRICE_FORMAT in live match events, so a single-leg
            /// match still gets a formatted zero. Query rows leave both empty unless productKind is
            /// "3" or "4".
            /// </summary>
            public string matchpricefoot1 { get; set; }
            public string matchpricefoot2 { get; set; }
            public string note { get; set; }
            public string tradedate { get; set; }
            public string ORDERKIND { get; set; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public enum SideEnum
        {
            /// <summary>
            /// Each value is the character code of the letter sent on the wire (Buy = 66, Sell =
            /// 83). `((char)(int)BS).ToString()` therefore yields "B" or "S" for the order packet,
            /// while `BS.ToString()` yields "Buy" or "Sell", which is what Combine and the log text
            /// receive.
            /// </summary>
            Buy = (int)'B',
            Sell = (int)'S'
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public enum OrderTypeEnum
        {
            /// <summary>
            /// Values are character codes: Market 77 ('M'), Limit 76 ('L'), MarketPrice 51 ('3').
            /// Casting back to char gives the single-character order type used by NewOrder and
            /// Change.
            /// </summary>
            Market = (int)'M',
            Limit = (int)'L',
            MarketPrice = (int)'3'
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public enum TimeInForceEnum
        {
            /// <summary>
            /// Values are the codes 'R', 'I' and 'F'. Live replies map these same letters in the
            /// OrderCondition column back to the names ROD, IOC and FOK.
            /// </summary>
            ROD = (int)'R',
            IOC = (int)'I',
            FOK = (int)'F'
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public enum OpenCloseEnum
        {
            /// <summary>
            /// Order translates Y to "0", N to "1" and AUTO to an empty flag. A DTRADE of Y then
            /// overrides all three with "2".
            /// </summary>
            Y = 0,
            N,
            AUTO
        }
        [System.Runtime.InteropServices.ComVisible(true)]
        public enum DayTradeEnum
        {
            /// <summary>
            /// Only Y has an effect when sending: it forces the open/offset flag to "2" in Order.
            /// </summary>
            Y = 0,
            N
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public enum ReplaceTypeEnum
        {
            /// <summary>
            /// ReplaceOrder uses this to pick execType and the builder. Decrease gives "5" and
            /// Delete, Cancel gives "4" and Cancel, ChangePrice gives "M" and Change.
            /// </summary>
            Decrease = 0,
            Cancel,
            ChangePrice
        }

        //改價，減量，刪單
        [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual), System.Runtime.InteropServices.ComVisible(true)]
        public class ReplaceObject
        {
            /// <summary>
            /// There is no initializer, so an unset ReplaceType is Decrease (value 0), and
            /// ReplaceOrder then sends a quantity decrease.
            /// </summary>
            private ReplaceTypeEnum _ReplaceType;
            public ReplaceTypeEnum ReplaceType
            {
                set { this._ReplaceType = value; }
                get { return this._ReplaceType; }
            }

            private string _ACTNO = "";
            public string ACTNO
            {
                set { this._ACTNO = value; }
                get { return this._ACTNO; }
            }

            private string _ORDERNO = "";
            public string ORDERNO
            {
                set { this._ORDERNO = value; }
                get { return this._ORDERNO; }
            }

            /// <summary>
            /// Only the Decrease path passes this to the packet builder (Delete). For Cancel and
            /// ChangePrice it only reaches Combine and the log text.
            /// </summary>
            private int _ORDERQTY = 0;
            public int ORDERQTY
            {
                set { this._ORDERQTY = value; }
                get { return this._ORDERQTY; }
            }

            //刪單不傳
            private TimeInForceEnum _TIMEINFORCE = TimeInForceEnum.ROD;
            public TimeInForceEnum TIMEINFORCE
            {
                set { this._TIMEINFORCE = value; }
                get { return this._TIMEINFORCE; }
            }

            //刪單不傳
            private OrderTypeEnum _ORDERTYPE = OrderTypeEnum.Limit;
            public OrderTypeEnum ORDERTYPE
            {
                set { this._ORDERTYPE = value; }
                get { return this._ORDERTYPE; }
            }

            //刪單不傳
            private decimal _PRICE = 0;//改價 改後的價格
            /// <summary>
            /// For ChangePrice this unscaled value goes to Change. Combine gets it divided by
            /// 10000, so 185000 becomes 18.5 in the signed text.
            /// </summary>
            public decimal PRICE
            {
                set { this._PRICE = value; }
                get { return this._PRICE; }
            }

            private string _NOTE = "";
            public string NOTE
            {
                set { this._NOTE = value; }
                get { return this._NOTE; }
            }
            /// <summary>
            /// Concatenates the fields with no separators. For a default Cancel on account "A1",
            /// order "B2", it gives "CancelA1B20RODLimit0". It is declared without override, so it
            /// hides object.ToString and only calls through a ReplaceObject reference reach it. It
            /// is used for the method log and as the starting packetText, which Combine replaces.
            /// </summary>
            public string ToString()
            {
                return this.ReplaceType.ToString() + this.ACTNO + this.ORDERNO + this.ORDERQTY.ToString() + this.TIMEINFORCE.ToString() + this.ORDERTYPE.ToString() + this.PRICE.ToString() + this.NOTE;

            }
        }


        //一般交易功能 委託下單 & 回報結構
        //新單
        [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual), System.Runtime.InteropServices.ComVisible(true)]
        public class OrderObject
        {
            /// <summary>
            /// Must match a key of userInfo.OrderSettingData after trimming, or Order rejects the
            /// request with Message.MSG005.
            /// </summary>
            private string _ACTNO = "";
            public string ACTNO
            {
                set { this._ACTNO = value; }
                get { return this._ACTNO; }
            }

            /// <summary>
            /// Function.getProductKind maps this to a kind. The kind selects the per-order quantity
            /// cap, the F/O product type and the trade type, and it is passed to NewOrder.
            /// </summary>
            private string _PRODUCTID = "";
            public string PRODUCTID
            {
                set { this._PRODUCTID = value; }
                get { return this._PRODUCTID; }
            }

            /// <summary>
            /// There is no initializer, so the field starts at 0, which is neither Buy (66) nor
            /// Sell (83). Callers need to set it before Order.
            /// </summary>
            private SideEnum _BS;
            public SideEnum BS
            {
                set { this._BS = value; }
                get { return this._BS; }
            }

            /// <summary>
            /// NewOrder receives this value as is, while Combine receives it divided by 10000 for
            /// the text that gets signed.
            /// </summary>
            private decimal _PRICE = 0;
            public decimal PRICE
            {
                set { this._PRICE = value; }
                get { return this._PRICE; }
            }

            private OrderTypeEnum _ORDERTYPE = OrderTypeEnum.Limit;
            public OrderTypeEnum ORDERTYPE//市價，限價
            {
                set { this._ORDERTYPE= value; }
                get { return this._ORDERTYPE; }
            }

            /// <summary>
            /// Checked against RENVORIO.dicMaxOrderQty for the product's kind. Kinds without an
            /// entry have no cap here.
            /// </summary>
            private int _ORDERQTY = 0;
            public int ORDERQTY
            {
                set { this._ORDERQTY = value; }
                get { return this._ORDERQTY; }
            }

            private TimeInForceEnum _TIMEINFORCE = TimeInForceEnum.ROD;
            public TimeInForceEnum TIMEINFORCE//IOC FOK ROD
            {
                set { this._TIMEINFORCE= value; }
                get { return this._TIMEINFORCE; }
            }

            /// <summary>
            /// The AUTO default leaves the open/offset flag empty unless DTRADE is Y.
            /// </summary>
            private OpenCloseEnum _OPENCLOSE = OpenCloseEnum.AUTO;
            public OpenCloseEnum OPENCLOSE
            {
                set { this._OPENCLOSE = value; }
                get { return this._OPENCLOSE; }
            }
            private DayTradeEnum _DTRADE = DayTradeEnum.N;
            public DayTradeEnum DTRADE
            {
                set { this._DTRADE = value; }
                get { return this._DTRADE; }
            }

            /// <summary>
            /// Echoed into ORDERRESULT.NOTE, passed to the packet builders, and stored against the
            /// sequence number so that later match events can carry it back. It is persisted as
            /// "seq,note" and reloaded by splitting on commas, so any text after a comma inside the
            /// note is dropped on reload.
            /// </summary>
            private string _NOTE = "";
            public string NOTE
            {
                set { this._NOTE = value; }
                get { return this._NOTE; }
            }
            /// <summary>
            /// Separator-free concatenation used only for the method log line and as the initial
            /// packetText, which Combine overwrites.
            /// </summary>
            public string ToString()
            {
                return this.ACTNO + this.PRODUCTID + this.BS.ToString() + this.PRICE.ToString() + this.ORDERQTY.ToString() + this.TIMEINFORCE.ToString() + this.OPENCLOSE.ToString() + this.DTRADE.ToString() + this.NOTE + this.ORDERTYPE.ToString();
            }
        }

        /// <summary>
        /// ISSEND becomes true only after the packet has been handed to the TCP client. Local
        /// rejections fill ERRORCODE and ERRORMSG and leave ISSEND false. Caught exceptions fill
        /// only ERRORMSG.
        /// </summary>
        public class ORDERRESULT
        {
            private bool _ISSEND = false;
            public bool ISSEND
            {
                get { return this._ISSEND; }
                set { this._ISSEND = value; }
            }

            private string _ERRORCODE = "";
            public string ERRORCODE
            {
                get { return this._ERRORCODE; }
                set { this._ERRORCODE = value; }
            }

            private string _ERRORMSG = "";
            public string ERRORMSG
            {
                get { return this._ERRORMSG; }
                set { this._ERRORMSG = value; }
            }

            private string _NOTE = "";
            public string NOTE
            {
                get { return this._NOTE; }
                set { this._NOTE = value; }
            }
            /// <summary>
            /// The sequence number returned by the packet builder. It is the key for the note map
            /// and the timing map, and it is what replies use to refer back to this order.
            /// </summary>
            private string _SEQ = "";
            public string SEQ
            {
                get { return this._SEQ; }
                set { this._SEQ = value; }
            }
        }



        /// <summary>
        /// Error, reply, match and query callbacks are declared here. Query callbacks receive the
        /// total row count and the 1-based row index as strings, followed by the row object.
        /// </summary>
        internal delegate void ErrorEventHandler(string msg);
       
        public delegate void ReplyEventHandler(ReplyData replyData);
        public delegate void MatchEventHandler(MatchData matchData);
        public delegate void QueryReplyEventHandler(string count,string recordno,ReplyData replyData);
        public delegate void QueryMatchEventHandler(string count, string recordno, MatchData matchData);
        public delegate void EventHandler();
        /// <summary>
        /// 當連線中斷時觸發
        /// </summary>
        public event EventHandler OnDisconnected;
        /// <summary>
        /// 當連線完成時觸發
        /// </summary>
        public event EventHandler OnConnected;
        /// <summary>
        /// Raised with readable text for rejected orders, sign failures, empty query results and
        /// caught exceptions. It is invoked directly, without the null check used for the public
        /// events, so the owner needs a handler attached before those paths run.
        /// </summary>
        internal event ErrorEventHandler OnError;
        internal delegate void TimeEventHandler(DateTime time);
        /// <summary>
        /// Raised with the server time parsed from Alive and Connected packets.
        /// </summary>
        internal event TimeEventHandler OnTime;
      
        /// <summary>
        /// 當交易委託有回報時觸發
        /// </summary>
        public virtual event ReplyEventHandler OnReply;
        /// <summary>
        /// 當交易成交回報時觸發
        /// </summary>
        public virtual event MatchEventHandler OnMatch;
        /// <summary>
        /// 查詢委託記錄時觸發
        /// </summary>
        public virtual event QueryReplyEventHandler OnQueryReply;
        /// <summary>
        /// 查詢成交記錄時觸發
        /// </summary>
        public virtual event QueryMatchEventHandler OnQueryMatch;

        /// <summary>
        /// Created in Start only when LogPath is not empty. It writes the "TradeLog" and
        /// "OrderTime" streams used throughout the class.
        /// </summary>
        LogProvider logProvider = null; 

     
        /// <summary>
        /// Set by SetServerByIP. Port is parsed with int.Parse when connecting, so a non-numeric
        /// value makes EnabledClient fail and log the exception.
        /// </summary>
        internal string ServerIP = "";
        internal string Port = "";
        /// <summary>
        /// Maps a server name to a two-element array of IP and port. SetServerByName reads index 0
        /// as the IP and index 1 as the port, and Server looks names up in reverse.
        /// </summary>
        internal Dictionary<string, string[]> IPList = new Dictionary<string, string[]>();
        internal UserInfo userInfo = new UserInfo();
        internal string LogPath = "";
        /// <summary>
        /// Set last in Start and first in Stop. Every public entry point checks it so that nothing
        /// runs against a half-built or torn-down state.
        /// </summary>
        bool enabled = false;
        /// <summary>
        /// Set in Start to "A" or "P" depending on APIODRSRC, and passed to every order-building
        /// call.
        /// </summary>
        private string ORDER_SRC = "";//A'api' ' '客戶下單 P委託單
        /// <summary>
        /// Keyed by trimmed sequence number. Order and ReplaceOrder add an entry, the reply
        /// callback stamps EventBegin, and the receive handler reads the entry to write a timing
        /// line.
        /// </summary>
        Dictionary<string,OrderTime> timeBySeq= new Dictionary<string,OrderTime>();
        /// <summary>
        /// T1B is taken at method entry, T1SB after Combine, T1E after Send, and EventBegin when
        /// the reply callback builds its ReplyData. Together with the receive times they form one
        /// tab-separated OrderTime log line.
        /// </summary>
        class OrderTime
        {
            public string T1B = "";
            public string T1SB = "";
            public string T1E = "";
            public string EventBegin = "";
            public OrderTime(string begintime, string sendbegin, string endtime)
            {
                T1B = begintime; T1SB = sendbegin; T1E = endtime;
            }
        }

        /// <summary>
        /// A new instance is created on every EnabledClient(true), so a server switch drops the old
        /// socket object and its handlers.
        /// </summary>
        private zendavex.tool.TcpClient _TradeAPClient;
        internal ReplyIntegration _ReplyIntegration;
        /// <summary>
        /// Queried by getErrorMsg with a "msgcode" filter, reading the "msgdata" column of the
        /// first hit.
        /// </summary>
        internal DataTable _ErrorMapping;
        /// <summary>
        /// Created in Start with MaxCountSecond set to userInfo.dtradecounts. Order and
        /// ReplaceOrder consult checkOrderCountBySecond only when userInfo.AS400 is not "H".
        /// </summary>
        private watchCount _watchCount;

        /// <summary>
        /// 判別交易連線狀態
        /// </summary>
        bool isConnected = false;
        /// <summary>
        /// Becomes true in the connected handler before the login packet is sent, and false in the
        /// disconnect handler.
        /// </summary>
        public bool IsConnected { get { return isConnected; } }

        /// <summary>
        /// 目前連線主機
        /// </summary>
        public string Server
        {
            get
            {
                // Finds the name whose IP/port pair, minus {ServerIP, Port}, leaves nothing, i.e.
                // both values equal the current ones. For example, an entry ["ipA","portA"]
                // matches when ServerIP is "ipA" and Port is "portA". With no match,
                // FirstOrDefault yields a default pair, so the result is null rather than "".
                if (IPList.Count == 0)
                    return "";
                else

                    return IPList.FirstOrDefault(x => (x.Value.Except(new string[] { ServerIP, Port })).Count() == 0).Key;
            }
        }

        /// <summary>
        /// 切換交易伺服器
        /// </summary>
        /// <param name="server"></param>
        public void SetServerByName(string server)
        {
            // A null name is treated as "". Names missing from IPList are ignored without a
            // message, and the current connection stays as it is.
            if (!enabled) return;
            server = server ?? "";
            Function.LogAction(this.logProvider, "TradeLog", MethodBase.GetCurrentMethod(), new object[] { server });
            if (this.IPList.ContainsKey(server))
            {
                this.SetServerByIP(this.IPList[server][0], this.IPList[server][1]);
            }
        }

        /// <summary>
        /// Stores the new endpoint, then closes and detaches the old client before creating and
        /// connecting a new one. Reversing the two calls would close the freshly opened client.
        /// </summary>
        internal void SetServerByIP(string ip, string port)
        {
            if (!enabled) return;
            this.ServerIP = ip;
            this.Port = port;
            this.EnabledClient(false);
            this.EnabledClient(true);
        }

        /// <summary>
        /// Returns a copy of the server names in the dictionary's enumeration order. Changing the
        /// array does not affect IPList.
        /// </summary>
        public string[] GetServerList()
        {
            if (!enabled) return new string[0];
            Function.LogAction(this.logProvider, "TradeLog", MethodBase.GetCurrentMethod());
            string[] a = new string[this.IPList.Keys.Count];
            this.IPList.Keys.CopyTo(a, 0);
            return a;
        }

        /// <summary>
        /// 委託下單
        /// </summary>
        /// <param name="foj">OrderObject</param>
        /// <returns>ORDERRESULT</returns>
        public ORDERRESULT Order(OrderObject foj)
        {
            // When not started, returns a blank ORDERRESULT (ISSEND false, empty codes) without
            // raising OnError.
            if (!enabled) return new ORDERRESULT();
            // This runs outside the try block, so a null order object throws from foj.ToString()
            // straight to the caller.
            Function.LogAction(this.logProvider, "TradeLog", null, new object[]{foj.ToString()},"Order");
            string begintime = Date.NowTime().ToString("HH:mm:ss.fff");
            ORDERRESULT orderResult = new ORDERRESULT();
           
            // The note is copied before any check, so rejected results still echo the caller's
            // note.
            orderResult.NOTE = foj.NOTE;
            try
            {
                // Checks run in a fixed order: connection, account, per-second rate, per-order
                // quantity cap, order-enabled flag. The first failure returns with its code and
                // nothing is sent.
                if (!this.isConnected)
                {
                    OnError("尚未連線");
                    orderResult.ERRORCODE = "CheckMessage.MSG016";
                    orderResult.ERRORMSG = "尚未連線";
                    return orderResult;
                }

                // CheckACTNO raises OnError itself, which is why this branch only fills the
                // result.
                if (!this.CheckACTNO(foj.ACTNO))
                {
                    orderResult.ERRORCODE = "Message.MSG005";
                    orderResult.ERRORMSG = "該帳號不允許操作!";
                    return orderResult;
                }

                // Accounts whose AS400 setting is "H" skip the per-second rate limit entirely.
                if (userInfo.AS400 != "H")
                {
                    if (!_watchCount.checkOrderCountBySecond())
                    {
                        OnError("超過委託筆數限制");
                        orderResult.ERRORCODE = "CheckMessage.MSG007";
                        orderResult.ERRORMSG = "超過委託筆數限制";
                        return orderResult;
                    }
                }

                //檢查單次下單口數限制
                string productKind = Function.getProductKind(foj.PRODUCTID);
                // Example: if the kind's cap is 100 and ORDERQTY is 150, the order is rejected
                // with CheckMessage.MSG010. Kinds missing from the dictionary are not capped.
                if (RENVORIO.dicMaxOrderQty.ContainsKey(productKind))
                {
                    int maxqty = RENVORIO.dicMaxOrderQty[productKind];
                    if (foj.ORDERQTY > maxqty)
                    {
                        string msg = "ORDQTY:" + foj.ORDERQTY + "-MAXQTY:" + maxqty.ToString() + "-超過單筆下單口數!";
                        OnError("超過單筆下單口數!");
                        orderResult.ERRORCODE = "CheckMessage.MSG010";
                        orderResult.ERRORMSG = "超過單筆下單口數!";
                        return orderResult;
                    }
                }

                string time = Date.NowTime().ToString("yyyyMMdd HH:mm:ss.fff");
                // A flag of "0" for this account means ordering is switched off; any other value
                // lets the order continue.
                if (Function.GetOrderFlag(userInfo, foj.ACTNO) == "0")
                {
                    OnError("下單功能已關閉!");
                    orderResult.ERRORCODE = "Message.MSG013";
                    orderResult.ERRORMSG = "下單功能已關閉!";
                    return orderResult;
                }

                // Kind "1" or "4" gives product type "F", anything else "O". Kind "1" or "2" gives
                // trade type "1", anything else "2". For example, kind "4" yields F and "2", and
                // kind "2" yields O and "1".
                string kind = Function.getProductKind(foj.PRODUCTID);
                string productType = kind == "1" || kind == "4" ? "F" : "O";
                string tradeType = kind == "1" || kind == "2" ? "1" : "2";

                string execType = "0";

                // Day trade takes priority. With OPENCLOSE N and DTRADE Y the flag is "2", not
                // "1". With AUTO and DTRADE N it stays "".
                string openOffsetFlag = "";
                if (foj.OPENCLOSE == OpenCloseEnum.Y)
                    openOffsetFlag = "0";
                else if (foj.OPENCLOSE == OpenCloseEnum.N)
                    openOffsetFlag = "1";
                if (foj.DTRADE == DayTradeEnum.Y)
                    openOffsetFlag = "2";

                string seq = "";
                string packetText = foj.ToString();
                string signedData = "";

                byte[] sendBuffer = null;
                IntPtr pIntPtr = IntPtr.Zero;

                string senddate = System.DateTime.Now.ToString("HH:mm:ss");

                
                // Combine produces the text to be signed (packetText) and a sequence number. Its
                // buffer is replaced by NewOrder below. It receives enum names ("Buy", "Limit",
                // "ROD"), the company trimmed and space-padded to four characters (so "12" becomes
                // "12" plus two spaces), and the price divided by 10000.
                sendBuffer = _ReplyIntegration.Combine(userInfo.VIPUserId, "", foj.NOTE, "", "0", productType, tradeType, execType, Function.GetCompany(userInfo, foj.ACTNO).Trim().PadRight(4, ' '), "", foj.ACTNO, "", foj.PRODUCTID, foj.BS.ToString(), foj.ORDERTYPE.ToString(), foj.PRICE / new decimal(10000), foj.ORDERQTY, foj.TIMEINFORCE.ToString(), openOffsetFlag, "000000", "", ORDER_SRC, out seq, out packetText);

                string aftertime = Date.NowTime().ToString("HH:mm:ss.fff");

                //簽章
                if (userInfo.checkmode == "1" || userInfo.checkmode == "2")
                {
                    // Runs only for checkmode "1" or "2". It signs packetText under a subject
                    // built from userInfo.signid. The native result pointer is read as an ANSI
                    // string and freed before the return code is checked, so the buffer is
                    // released on both success and failure.
                    int iRet = CA.CGCAPI_SignEx(packetText, uint.Parse((packetText.Length).ToString()), "OU=PSCNET\nCN=TW" + userInfo.signid.Trim() + "1", "", "", "", 2, 65538, 128, ref pIntPtr);
                    string result = Marshal.PtrToStringAnsi(pIntPtr);
                    CA.CGCAPIMemFree(pIntPtr);

                    // Any non-zero return aborts the order with ERR3. The readable reason from
                    // Function.getSignErrorMsg goes to OnError.
                    if (iRet != 0)
                    {
                        OnError(Function.getSignErrorMsg(iRet));
                        orderResult.ERRORCODE = "ERR3";
                        orderResult.ERRORMSG = "簽章失敗";
                        return orderResult;
                    }
                    signedData = "NEW" + "\u0001" + packetText + "\u0001" + result + "\u0001" + userInfo.signid + "\u0001" + "\u0001";
                }
                else
                {
                    signedData = "";
                }

                // Builds the packet that is actually sent. It uses single-character codes from the
                // enum values: Buy gives "B", Limit gives "L", IOC gives "I". It also uses the
                // unscaled price and the kind. Its sequence number replaces the one from Combine
                // and is the one returned and tracked.
                sendBuffer = _ReplyIntegration.NewOrder(userInfo.VIPUserId, foj.NOTE, "", "", "0", Function.GetCompany(userInfo, foj.ACTNO), "", foj.ACTNO, "", kind, foj.PRODUCTID, ((char)(int)foj.BS).ToString(), ((char)(int)foj.ORDERTYPE).ToString(), foj.PRICE, foj.ORDERQTY, ((char)(int)foj.TIMEINFORCE).ToString(), openOffsetFlag, "", ORDER_SRC, signedData, out seq);
                // The first note for a sequence number wins. The queued "seq,note" line is written
                // by the queue's handler to the note log, which iniSeqNote reads back on the next
                // Start.
                if (!_SeqNoteData.ContainsKey(seq))
                {
                    _SeqNoteData.Add(seq, foj.NOTE);
                    _SeqNoteDataQ.Put(seq + "," + foj.NOTE);
                }
                // The readable text for the log is taken before EncodeData transforms the buffer.
                string ss = System.Text.Encoding.Default.GetString(sendBuffer);
                sendBuffer = SockClientParserFunction.EncodeData(sendBuffer);
                _TradeAPClient.Send(sendBuffer);

                // Reached only after Send returns without an exception. Results set here tell the
                // caller the packet left this object.
                orderResult.SEQ = seq;
                orderResult.ISSEND = true;
                // Keyed by the trimmed sequence number to match the trimmed lookups in the receive
                // and reply handlers. Dictionary.Add throws if that key already exists; the catch
                // then sets ERRORMSG while ISSEND and SEQ stay set.
                timeBySeq.Add(seq.Trim(), new OrderTime(begintime, aftertime, Date.NowTime().ToString("HH:mm:ss.fff")));
                logProvider.Log("TradeLog", "Order:" + time + seq + kind + userInfo.checkmode + time + ss);
            }
            catch (Exception ex)
            {
                // ERRORCODE stays empty on this path, so callers see only ERRORMSG, carrying the
                // exception text.
                OnError("PFCNewOrder():" + ex.Message);
                orderResult.ERRORMSG = ex.Message;
            }

            return orderResult;
        }

        /// <summary>
        /// 改價 減量 刪單
        /// </summary>
        /// <param name="foj"></param>
        /// <returns></returns>
        public ORDERRESULT ReplaceOrder(ReplaceObject foj)
        {
            // Taken before the enabled check and used as T1B in the timing entry.
            string begintime = Date.NowTime().ToString("HH:mm:ss.fff");
            if (!enabled) return new ORDERRESULT();
            Function.LogAction(logProvider, "TradeLog", null, new object[] { foj.ToString() }, "ReplaceOrder");
            ORDERRESULT orderResult = new ORDERRESULT();
            orderResult.NOTE = foj.NOTE;
            try
            {
                // Same checks as Order, except for the per-order quantity cap, which needs a
                // product that a ReplaceObject does not carry.
                if (!isConnected)
                {
                    OnError("尚未連線");
                    orderResult.ERRORCODE = "CheckMessage.MSG016";
                    orderResult.ERRORMSG = "尚未連線";
                    return orderResult;
                }

                if (!this.CheckACTNO(foj.ACTNO))
                {
                    orderResult.ERRORCODE = "Message.MSG005";
                    orderResult.ERRORMSG = "該帳號不允許操作!";
                    return orderResult;
                }

                if (userInfo.AS400 != "H")
                {
                    if (!_watchCount.checkOrderCountBySecond())
                    {
                        OnError("超過委託筆數限制");
                        orderResult.ERRORCODE = "CheckMessage.MSG007";
                        orderResult.ERRORMSG = "超過委託筆數限制";
                        return orderResult;
                    }
                }

                string time = Date.NowTime().ToString("yyyyMMdd HH:mm:ss.fff");

                if (Function.GetOrderFlag(userInfo, foj.ACTNO) == "0")
                {
                    OnError("下單功能已關閉!");
                    orderResult.ERRORCODE = "Message.MSG013";
                    orderResult.ERRORMSG = "下單功能已關閉!";
                    return orderResult;
                }
                // Product type and trade type stay empty because the replacement identifies the
                // order by ORDERNO, not by product.
                string productType = "";
                string execType = "0";
                string tradeType = "";

                // Placeholders. orderType and orderCondition are overwritten from the request just
                // below, and only the Change call uses them.
                string orderType = "L";
                decimal orderPrice = 0;
                int decreaseQty = 0;
                string orderCondition = "R";

                // Decrease sends execType "5", Cancel "4", and ChangePrice "M". These values go
                // into Combine's signed text.
                if (foj.ReplaceType == ReplaceTypeEnum.Decrease)//減量
                {
                    decreaseQty = foj.ORDERQTY;
                    execType = "5";
                }
                else if (foj.ReplaceType == ReplaceTypeEnum.Cancel)//刪單
                {
                    execType = "4";
                }
                else if (foj.ReplaceType == ReplaceTypeEnum.ChangePrice)//改價
                {
                    orderType = ((char)(int)foj.ORDERTYPE).ToString();
                    orderPrice = foj.PRICE;
                    execType = "M";
                }

                // Taken from the request for every replace type. A Cancel built without setting
                // these fields still carries the ReplaceObject defaults, Limit and ROD.
                orderType = ((char)(int)foj.ORDERTYPE).ToString();
                orderCondition = ((char)(int)foj.TIMEINFORCE).ToString();
                
                string seq = "";
                string packetText = foj.ToString();
                string signedData = "";

                byte[] bb = null;
                IntPtr pIntPtr = IntPtr.Zero;

                

                // Combine again provides the text to sign and an initial sequence number. The
                // product, side and open/offset fields are empty, and the price is divided by
                // 10000.
                bb = _ReplyIntegration.Combine(userInfo.VIPUserId, "", foj.NOTE, "", "0", productType, tradeType, execType, Function.GetCompany(userInfo, foj.ACTNO).Trim().PadRight(4, ' '), "", foj.ACTNO, "", "", "", foj.ORDERTYPE.ToString(), foj.PRICE / new decimal(10000), foj.ORDERQTY, foj.TIMEINFORCE.ToString(), "", "000000", "", ORDER_SRC, out seq, out packetText);

               

                string senddate = System.DateTime.Now.ToString("HH:mm:ss");

                string aftertime = Date.NowTime().ToString("HH:mm:ss.fff");
                
                //簽章
                if (userInfo.checkmode == "1" || userInfo.checkmode == "2")
                {
                    // Same signing step as Order, including the "NEW" tag in the envelope, with
                    // ERR3 on a non-zero return.
                    int iRet = CA.CGCAPI_SignEx(packetText, uint.Parse((packetText.Length).ToString()), "OU=PSCNET\nCN=TW" + userInfo.signid.Trim() + "1", "", "", "", 2, 65538, 128, ref pIntPtr);
                    string result = Marshal.PtrToStringAnsi(pIntPtr);
                    CA.CGCAPIMemFree(pIntPtr);

                    if (iRet != 0)
                    {
                        OnError(Function.getSignErrorMsg(iRet));
                        orderResult.ERRORCODE = "ERR3";
                        orderResult.ERRORMSG = "簽章失敗";
                        return orderResult;
                    }

                    signedData = "NEW" + "\u0001" + packetText + "\u0001" + result + "\u0001" + userInfo.signid + "\u0001" + "\u0001";
                }
                else
                {
                    signedData = "";
                }

                // Each replace type calls its own builder with ORDERNO. Decrease passes ORDERQTY
                // to Delete. ChangePrice passes the character order type, the raw PRICE and the
                // time-in-force letter to Change.
                if (foj.ReplaceType == ReplaceTypeEnum.Decrease)
                {
                    bb = _ReplyIntegration.Delete(userInfo.VIPUserId, foj.NOTE, "", "", "0", foj.ORDERNO, "", foj.ORDERQTY, "", ORDER_SRC, signedData, out seq);
                }
                else if (foj.ReplaceType == ReplaceTypeEnum.Cancel)
                {
                    bb = _ReplyIntegration.Cancel(userInfo.VIPUserId, foj.NOTE, "", "", "0", foj.ORDERNO, "", "", ORDER_SRC, signedData, out seq);
                }
                else if (foj.ReplaceType == ReplaceTypeEnum.ChangePrice)
                {
                    orderType = ((char)(int)foj.ORDERTYPE).ToString();
                    orderPrice = foj.PRICE;
                    bb = _ReplyIntegration.Change(userInfo.VIPUserId, foj.NOTE, "", "", "0", foj.ORDERNO, "", orderType, orderPrice, orderCondition, "", ORDER_SRC, signedData, out seq);
                }

                // A builder that returns null is reported as an unknown order number
                // (CheckMessage.MSG008), and nothing is sent.
                if (bb == null)
                {
                    OnError("PFCChangePrice():ACTNO=" + foj.ACTNO + " orderno=" + foj.ORDERNO + "請輸入有效委託書號");
                    orderResult.ERRORCODE = "CheckMessage.MSG008";
                    orderResult.ERRORMSG = "請輸入有效委託書號";
                    return orderResult;
                }
                if (!_SeqNoteData.ContainsKey(seq))
                {
                    _SeqNoteData.Add(seq, foj.NOTE);
                    _SeqNoteDataQ.Put(seq + "," + foj.NOTE);
                }
                
                string ss = System.Text.Encoding.Default.GetString(bb);
                bb = SocketRaw.EncodeData(bb);
                _TradeAPClient.Send(bb);

                // Set only after Send completes. The timing entry and log follow, as in Order.
                orderResult.ISSEND = true;
                orderResult.SEQ = seq;

                // Dictionary.Add throws on an existing trimmed sequence number; the catch then
                // fills ERRORMSG with ISSEND already true.
                timeBySeq.Add(seq.Trim(), new OrderTime(begintime,  aftertime, Date.NowTime().ToString("HH:mm:ss.fff")));
                logProvider.Log("TradeLog", "Replace:" + time + seq+" "+userInfo.checkmode + time + ss);
            }
            catch (Exception ex)
            {
                OnError("PFCChangePrice():" + ex.Message);
                orderResult.ERRORMSG = ex.Message;
            }

            return orderResult;



        }

        /// <summary>
        /// 委託于商品可減量口數(買)
        /// </summary>
        /// <returns></returns>
        public int GetWorkingB(string ACTNO, string ProductId)
        {
            // Sums NoMatchQty over buy-side rows of `_ReplyIntegration.OrderReply` for the account
            // and product that still have an unmatched quantity. Returns 0 when not started.
            if (!enabled) return 0;
            Function.LogAction(this.logProvider, "TradeLog", MethodBase.GetCurrentMethod(), new object[] { ACTNO, ProductId });
            ACTNO = ACTNO ?? "";
            ProductId = ProductId ?? "";
            // An 8-character id is parsed with mode "4" and an id longer than 10 with mode "3".
            // Each is rebuilt as element 2 and element 4 joined by "\n", the multi-leg form used
            // by OrderReply. Ids of other lengths are matched as given.
            string[] a = new string[7];
            if (ProductId.Length == 8)
            {
                a = Function.MultiProductParser("4", "", ProductId, "");
                ProductId = a[2] + "\n" + a[4];
            }
            else if (ProductId.Length > 10)
            {
                a = Function.MultiProductParser("3", "", ProductId, "");
                ProductId = a[2] + "\n" + a[4];
            }
            int tempresult = 0;
            // Single quotes are doubled to escape them inside the DataTable expression, so O'X
            // becomes 'O''X'. When no row matches, Compute returns DBNull, whose text is empty, so
            // TryParse fails and the method returns 0.
            object o = _ReplyIntegration.OrderReply.Compute("sum(NoMatchQty)", "investorAcno='" + ACTNO.Replace("'", "''") + "' and productId='" + ProductId.Replace("'", "''") + "' and BS='B' and NoMatchQty>0 ");
            Int32.TryParse(o.ToString(), out tempresult);
            return tempresult;
        }

        /// <summary>
        /// 委託于商品可減量口數(賣)
        /// </summary>
        /// <returns></returns>
        public int GetWorkingS(string ACTNO, string ProductId)
        {
            // The sell-side version of GetWorkingB: same normalisation and sum, filtered on
            // BS='S'.
            if (!enabled) return 0;
            Function.LogAction(this.logProvider, "TradeLog", MethodBase.GetCurrentMethod(), new object[] { ACTNO, ProductId });
            ACTNO = ACTNO ?? "";
            ProductId = ProductId ?? "";
            string[] a = new string[7];
            if (ProductId.Length == 8)
            {
                a = Function.MultiProductParser("4", "", ProductId, "");
                ProductId = a[2] + "\n" + a[4];
            }
            else if (ProductId.Length > 10)
            {
                a = Function.MultiProductParser("3", "", ProductId, "");
                ProductId = a[2] + "\n" + a[4];
            }
            int tempresult = 0;
            object o = _ReplyIntegration.OrderReply.Compute("sum(NoMatchQty)", "investorAcno='" + ACTNO.Replace("'", "''") + "' and productId='" + ProductId.Replace("'", "''") + "' and BS='S' and NoMatchQty>0 ");
            Int32.TryParse(o.ToString(), out tempresult);
            return tempresult;

        }

        /// <summary>
        /// 查詢國內期成交回報
        /// </summary>
        /// <param name="investorAcno">投資人帳號(可空白)</param>
        /// <param name="count">上限查詢筆數(0->不設限)</param>
        /// <param name="networkid_st">委託書號(起)</param>
        /// <param name="networkid_ed">委託書號(迄)</param>
        /// <param name="beginMatchTime"></param>
        /// <param name="endMatchTime"></param>
        public void QueryMatch(string investorAcno, string count, string networkid_st, string networkid_ed, string beginMatchTime, string endMatchTime)
        {
            // Does nothing when not started. All later failures, including web-service errors, are
            // caught and reported through OnError.
            if (!enabled) return;

            try
            {
                Function.LogAction(this.logProvider, "TradeLog", MethodBase.GetCurrentMethod(), new object[] { investorAcno, count, networkid_st, networkid_ed, beginMatchTime, endMatchTime });
                investorAcno = investorAcno ?? "";
                count = count ?? "";
                networkid_st = networkid_st ?? "";
                networkid_ed = networkid_ed ?? "";
                beginMatchTime = beginMatchTime ?? "";
                endMatchTime = endMatchTime ?? "";
                // The account must be configured. CheckACTNO raises OnError and the method ends
                // without any query events.
                if (!CheckACTNO(investorAcno)) return;
                DataSet ds;
                // Accounts with AS400 "H" use the Speedy variant of the web-service call; the
                // arguments are the same.
                if (userInfo.AS400 == "H")
                {
                    ds = RENVORIO._WSDataSet.WS_getMatchReplyByAPIForSpeedy(investorAcno, count, networkid_st, networkid_ed, beginMatchTime, endMatchTime);
                }
                else
                {
                    ds = RENVORIO._WSDataSet.WS_getMatchReplyByAPI(investorAcno, count, networkid_st, networkid_ed, beginMatchTime, endMatchTime);
                }

                // An empty table raises OnError but is not a return; the loop below simply runs
                // zero times.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    OnError("查無資料!");
                }

                string[,] result_sArray = new string[ds.Tables[0].Rows.Count, 17];
                // One OnQueryMatch per row, carrying the total count and a 1-based index. Three
                // rows give ("3","1"), ("3","2"), ("3","3").
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    MatchData mdata = new MatchData();
                    mdata.investorAcno = ds.Tables[0].Rows[i]["investorAcno"].ToString();
                    mdata.orderNo = ds.Tables[0].Rows[i]["orderNo"].ToString();
                    mdata.matchTime = ds.Tables[0].Rows[i]["matchTime"].ToString();
                    mdata.BS = ds.Tables[0].Rows[i]["BS"].ToString();
                    mdata.productId = ds.Tables[0].Rows[i]["productId"].ToString();
                    mdata.MatchPrice = ds.Tables[0].Rows[i]["MatchPrice"].ToString();
                    mdata.MatchQty = ds.Tables[0].Rows[i]["MatchQty"].ToString();
                    mdata.netWorkId = ds.Tables[0].Rows[i]["netWorkId"].ToString();
                    mdata.productKind = ds.Tables[0].Rows[i]["productKind"].ToString();
                    mdata.matchseq = ds.Tables[0].Rows[i]["matchseq"].ToString();
                    mdata.matchpricefoot1 = "";
                    mdata.matchpricefoot2 = "";
                    // The Note1 column is optional here. Without it, note stays null.
                    if (ds.Tables[0].Columns.Contains("Note1"))
                        mdata.note = ds.Tables[0].Rows[i]["Note1"].ToString();
                    mdata.tradedate = ds.Tables[0].Rows[i]["tradedate"].ToString();
                    mdata.ORDERKIND = ds.Tables[0].Rows[i]["ORDERKIND"].ToString();

                    // Multi-leg rows (kind "3" or "4") split footMatchPrice on "\n". "10.5\n11"
                    // gives "10.5" and "11", and a blank value gives two empty strings. A
                    // non-empty value without a newline yields one element, so reading index 1
                    // throws and the catch ends the loop.
                    if (ds.Tables[0].Rows[i]["productKind"].ToString() == "3" || ds.Tables[0].Rows[i]["productKind"].ToString() == "4")
                    {
                        string _footMatchPrice = ds.Tables[0].Rows[i]["footMatchPrice"].ToString().Trim();
                        string[] _matchpricefoot = new string[] { "", "" };
                        if (_footMatchPrice != "")
                            _matchpricefoot = _footMatchPrice.Split(new string[] { "\n" }, StringSplitOptions.None);
                        // For multi-leg rows, the combined side and product columns replace the
                        // single-leg values read above.
                        mdata.BS = ds.Tables[0].Rows[i]["multiplebs"].ToString();
                        mdata.productId = ds.Tables[0].Rows[i]["multiplecomno"].ToString();
                        mdata.matchpricefoot1 = _matchpricefoot[0];
                        mdata.matchpricefoot2 = _matchpricefoot[1];
                    }

                    // Unlike OnError, this event is null-checked, so a query with no subscriber
                    // just iterates silently.
                    if (OnQueryMatch != null)
                        OnQueryMatch(ds.Tables[0].Rows.Count.ToString(),(i + 1).ToString(), mdata);
                }
            }

            catch (Exception ex)
            {
                OnError("PFCDoMatchReplyData():" + ex.Message);
            }
        }

        /// <summary>
        /// 查詢國內期委託成交狀況
        /// </summary>
        /// <param name="investorAcno">投資人帳號(可空白)</param>
        /// <param name="count">上限查詢筆數(0->不設限)</param>
        /// <param name="networkid_st">委託書號(起)</param>
        /// <param name="networkid_ed">委託書號(迄)</param>
        /// <param name="beginOrderTime"></param>
        /// <param name="endOrderTime"></param>
        public void QueryReply(string investorAcno, string count, string networkid_st, string networkid_ed, string beginOrderTime, string endOrderTime)
        {
            // Mirrors QueryMatch for order status. It has the same null handling, account check,
            // "H" variant choice and empty-result message.
            if (!this.enabled) return;
            try
            {
                Function.LogAction(this.logProvider, "TradeLog", MethodBase.GetCurrentMethod(),
                    new object[] { investorAcno, count, networkid_st, networkid_ed, beginOrderTime, endOrderTime });
                investorAcno = investorAcno ?? "";
                count = count ?? "";
                networkid_st = networkid_st ?? "";
                networkid_ed = networkid_ed ?? "";
                beginOrderTime = beginOrderTime ?? "";
                endOrderTime = endOrderTime ?? "";
                if (!CheckACTNO(investorAcno)) return;
                DataSet ds;
                if (userInfo.AS400 == "H")
                {
                    ds = RENVORIO._WSDataSet.WS_getOrderReplyByAPIForSpeedy(investorAcno, count, networkid_st, networkid_ed, beginOrderTime, endOrderTime);
                }
                else
                {
                    ds = RENVORIO._WSDataSet.WS_getOrderReplyByAPI(investorAcno, count, networkid_st, networkid_ed, beginOrderTime, endOrderTime);
                }

                if (ds.Tables[0].Rows.Count == 0)
                {
                    OnError("查無資料!");
                }

                string[,] result_sArray = new string[ds.Tables[0].Rows.Count, 17];
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // The stored orderStatus text is used when present. The lookup below fills it
                    // only when it is blank.
                    string Ord_Status = ds.Tables[0].Rows[i]["orderStatus"].ToString().Trim();

                    // Codes starting with "000" or "ERR" are left as stored. For example, "9001"
                    // with a blank status goes to getOrderStatus, which falls through to the
                    // `_ErrorMapping` lookup. Substring(0, 3) throws for codes shorter than three
                    // characters, and the catch then ends the loop.
                    if (ds.Tables[0].Rows[i]["Statuscode"].ToString().Substring(0, 3) != "000" && ds.Tables[0].Rows[i]["Statuscode"].ToString().Substring(0, 3) != "ERR")
                    {
                        if (Ord_Status.Trim().Length == 0)
                            Ord_Status = this.getOrderStatus(ds.Tables[0].Rows[i]["Statuscode"].ToString());
                    }

                    ReplyData replyData = new ReplyData();
                    replyData.investorAcno = ds.Tables[0].Rows[i]["investorAcno"].ToString();
                    replyData.orderNo = ds.Tables[0].Rows[i]["orderNo"].ToString();
                    replyData.orderTime = ds.Tables[0].Rows[i]["orderTime"].ToString();
                    replyData.BS = ds.Tables[0].Rows[i]["BS"].ToString();
                    replyData.productId = ds.Tables[0].Rows[i]["productId"].ToString();
                    replyData.matchQty = ds.Tables[0].Rows[i]["matchQty"].ToString();
                    replyData.NoMatchQty = ds.Tables[0].Rows[i]["NoMatchQty"].ToString();
                    replyData.DelQty = ds.Tables[0].Rows[i]["DelQty"].ToString();
                    replyData.orderStatus = Ord_Status;
                    replyData.Statuscode = ds.Tables[0].Rows[i]["Statuscode"].ToString();
                    replyData.netWorkId = ds.Tables[0].Rows[i]["netWorkId"].ToString();
                    replyData.orderPrice = ds.Tables[0].Rows[i]["orderPrice"].ToString();
                    replyData.orderQty = ds.Tables[0].Rows[i]["orderQty"].ToString();
                    replyData.OpenOffSetFlag = ds.Tables[0].Rows[i]["OpenOffSetFlag"].ToString();
                    replyData.OrderCondition = ds.Tables[0].Rows[i]["OrderCondition"].ToString();
                    replyData.dtrade = ds.Tables[0].Rows[i]["dtrade"].ToString();
                    replyData.mdate = ds.Tables[0].Rows[i]["mdate"].ToString();
                    replyData.productKind = ds.Tables[0].Rows[i]["productkind"].ToString();
                    replyData.sourcetype = ds.Tables[0].Rows[i]["sourcetype"].ToString();
                    // Unlike QueryMatch, the note1 column is required here. A table without it
                    // throws, and the catch ends the query.
                    replyData.note = ds.Tables[0].Rows[i]["note1"].ToString();
                    replyData.seq = ds.Tables[0].Rows[i]["SEQ"].ToString();
                    replyData.tradedate = ds.Tables[0].Rows[i]["tradedate"].ToString();
                    replyData.ORDERKIND = ds.Tables[0].Rows[i]["ORDERKIND"].ToString();
                    replyData.ORDERTYPE = ds.Tables[0].Rows[i]["ORDERTYPE"].ToString();

                    // Multi-leg rows replace BS and productId with the combined columns, as in
                    // QueryMatch.
                    if (ds.Tables[0].Rows[i]["productKind"].ToString() == "3" || ds.Tables[0].Rows[i]["productKind"].ToString() == "4")
                    {
                        replyData.BS = ds.Tables[0].Rows[i]["multiplebs"].ToString();
                        replyData.productId = ds.Tables[0].Rows[i]["multiplecomno"].ToString();
                    }

                    // Query rows carry no last-match information, so these fields get fixed
                    // placeholder values.
                    replyData.LastMatchPrice = "0";
                    replyData.LastMatchQty = "0";
                    replyData.LastMatchseq = "";
                    if (OnQueryReply != null)
                        OnQueryReply(ds.Tables[0].Rows.Count.ToString(),(i + 1).ToString(), replyData);

                  
                }
            }
            catch (Exception ex)
            {
                OnError("PFCDoOrderReplyData():" + ex.Message);
            }
        }

        /// <summary>
        /// The setup order matters. The note queue and map are built first, then the logs, then
        /// `_ReplyIntegration` and its handlers, then the connection, then the rate counter.
        /// `enabled` is set last, so public calls stay inert until everything exists.
        /// </summary>
        internal void Start()
        {
            iniSeqNote();
            // With an empty LogPath, neither logProvider nor `_NoteWriterLOG` is created.
            if (LogPath != "")
            {
                logProvider = new LogProvider();
                logProvider.AddWriter("TradeLog", new FileProvider(LogPath, "TradeLog"));
                logProvider.Log("TradeLog", "V" + System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString());
                logProvider.AddWriter("OrderTime", new FileProvider(LogPath, "OrderTime"));
                // The note log sits in LogPath's parent directory under "<UserId>_NoteWriterLOG",
                // the same name iniSeqNote reads, which is how notes survive a restart.
                this._NoteWriterLOG = new WriterLOG(userInfo.UserId.Trim() + "_NoteWriterLOG", Directory.GetParent(LogPath).FullName, false, false, false);

            }

            Function.LogAction(logProvider, "TradeLog", MethodBase.GetCurrentMethod());
            _ReplyIntegration = new ReplyIntegration();
            // Both the source code and the order source field of the builder take
            // userInfo.APIODRSRC.
            _ReplyIntegration.SourceCode = userInfo.APIODRSRC;
            _ReplyIntegration.ODRSRC = userInfo.APIODRSRC; //20171012 增加3、4格式來源別報送

            // An APIODRSRC other than "D" sets the media field to "A" and ORDER_SRC to "A". "D"
            // sets them to a space and "P".
            if (userInfo.APIODRSRC != "D")//8:末端使用人 1.營業員2.盤商  
            {
                _ReplyIntegration.ODRMEDIA = "A";//DBCS	1	末端使用人登錄媒體別 A:api
                this.ORDER_SRC = "A";
            }
            else
            {
                _ReplyIntegration.ODRMEDIA = " ";//DBCS	1	末端使用人登錄媒體別 A:api
                this.ORDER_SRC = "P";//末端使用人登錄媒體別 P
            }
            _ReplyIntegration.HFUHF = userInfo.AS400;
            _ReplyIntegration.DataEncode = true;
            _ReplyIntegration.ReceivedReturn += new ReceivedReturnEventHandler(_ReplyIntegration_ReceivedReturn);
            _ReplyIntegration.Error += new ReplyIntegration.ErrorEventHandler(_ReplyIntegration_Error);
            // Opens the connection, or only creates an unconnected client when ServerIP is blank.
            // Login happens later, in the connected handler.
            this.EnabledClient(true);
            _watchCount = new watchCount();
            _watchCount.MaxCountSecond = userInfo.dtradecounts;
            _watchCount.traceFlag = false;
            // Flipped only after the counter exists, because Order and ReplaceOrder dereference
            // `_watchCount`.
            enabled = true;

        }

        /// <summary>
        /// Builder errors go only to the trade log. They are not forwarded to OnError.
        /// </summary>
        void _ReplyIntegration_Error(string msg)
        {
            logProvider.Log("TradeLog", "_ReplyIntegration_Error " + msg);
        }
        internal void Stop()
        {
            // A second Stop, or a Stop before Start, returns immediately.
            if (!enabled) return;
            // Cleared first, so public calls made during teardown return defaults instead of
            // touching objects being disposed.
            enabled = false;
            if (_watchCount != null) _watchCount.Dispose();
            Function.LogAction(logProvider, "TradeLog", MethodBase.GetCurrentMethod());
            this._NoteWriterLOG.Close();
            logProvider.CloseLog("TradeLog");
            logProvider.CloseLog("OrderTime");
            this.logProvider.Dispose();
            if (_ReplyIntegration != null)
            {
                _ReplyIntegration.ReceivedReturn -= new ReceivedReturnEventHandler(_ReplyIntegration_ReceivedReturn);
                _ReplyIntegration.Dispose();

            }
            // The queue is detached, disposed and nulled. A later Start recreates it in
            // iniSeqNote.
            _SeqNoteDataQ.ExcuteEvent -= new AsyncQueue<string>.ExcuteHandler(_SeqNoteDataQ_ParameterExcute);
            _SeqNoteDataQ.Dispose();
            _SeqNoteDataQ = null;
            // The socket is closed last. Clearing IPList means Server returns "" and
            // SetServerByName finds nothing until the list is filled again.
            this.EnabledClient(false);
            IPList.Clear();

        }
        /// <summary>
        /// Together these throttle the "connection closed" OnError message. See
        /// `_TradeAPClient_Disconnected`.
        /// </summary>
        bool lastDisConnectStatus = true;
        double lastDisconnectSeconds = 0;
        /// <summary>
        /// true creates a client, attaches four handlers and connects to ServerIP:Port. If ServerIP
        /// is blank, it returns right after creating the client, without handlers. false closes the
        /// current client and detaches its handlers. Exceptions, such as a non-numeric Port, are
        /// only logged.
        /// </summary>
        private void EnabledClient(bool bolEnabled)
        {
            try
            {
                if (bolEnabled)
                {
                    _TradeAPClient = new TcpClient();
                    if (this.ServerIP.Trim() == "") return;
                    _TradeAPClient.Error += new zendavex.tool.TcpClient.ErrorHandler(_TradeAPClient_Error);
                    _TradeAPClient.Disconnected += new TcpClient.disconnectedHandler(_TradeAPClient_Disconnected);
                    _TradeAPClient.Received += new TcpClient.ReceivedHandler(_TradeAPClient_Received);
                    _TradeAPClient.connected += new TcpClient.connectedHandler(_TradeAPClient_connected);
                    _TradeAPClient.Connect(ServerIP, int.Parse(Port));
                }
                else
                {
                    // Removing with newly built delegates works because delegate equality compares
                    // target and method, not instance identity.
                    if (_TradeAPClient != null)
                    {
                        _TradeAPClient.Close();
                        _TradeAPClient.Error -= new TcpClient.ErrorHandler(_TradeAPClient_Error);
                        _TradeAPClient.Disconnected -= new TcpClient.disconnectedHandler(_TradeAPClient_Disconnected);
                        _TradeAPClient.Received -= new TcpClient.ReceivedHandler(_TradeAPClient_Received);
                        _TradeAPClient.connected -= new TcpClient.connectedHandler(_TradeAPClient_connected);

                    }
                }
            }
            catch (Exception ex)
            {
                this.logProvider.Log("TradeLog", "enabledTradeAPClient" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps the fixed success and ERR codes to readable text. Any other code falls through to
        /// the `_ErrorMapping` lookup, which returns "" when the code is not listed.
        /// </summary>
        private string getOrderStatus(string Statuscode)
        {
            string result = "";
            if (Statuscode == "0000")
            {
                result = "委託成功";
            }
            else if (Statuscode == "0001")
            {
                result = "減量成功";
            }
            else if (Statuscode == "0002")
            {
                result = "刪單成功";
            }
            else if (Statuscode == "0003")
            {
                result = "部分成交";
            }
            else if (Statuscode == "0004")
            {
                result = "完全成交";
            }
            else if (Statuscode == "0006")
            {
                result = "改價成功";
            }
            else if (Statuscode == "ERR1")
            {
                result = "委託傳送失敗";
            }
            else if (Statuscode == "ERR9")
            {
                result = "委託傳送異常";
            }
            else if (Statuscode == "ERR3")
            {
                result = "驗章失敗";
            }
            else if (Statuscode == "ERR4")
            {
                result = "簽章失敗";
            }
            else if (Statuscode == "ERR2")
            {
                result = "尚未開盤,委託傳送失敗";
            }
            else if (Statuscode == "ERR5")
            {
                result = "已收盤,委託傳送失敗";
            }
            else
            {
                result = getErrorMsg(Statuscode);
            }


            return result;
        }

        private string getErrorMsg(string msgcode)
        {
            string stemp = "";
            // The code is null-safe and its quotes are doubled for the filter. Only the first
            // matching row's msgdata is used, trimmed.
            DataRow[] dr = _ErrorMapping.Select("msgcode='" + (msgcode ?? "").Replace("'", "''") + "' ");
            if (dr.Length >= 1)
            {
                stemp = dr[0]["msgdata"].ToString().Trim();
            }

            return stemp;
        }

        WriterLOG _NoteWriterLOG;
        /// <summary>
        /// Serialises note-file writes onto the queue's own execution path, so Order and
        /// ReplaceOrder only enqueue a string.
        /// </summary>
        AsyncQueue<string> _SeqNoteDataQ;
        /// <summary>
        /// Starts the write queue, then rebuilds `_SeqNoteData` from the note file, one "seq,note"
        /// line at a time. Reading stops at the first empty line, end of file, or line without a
        /// comma.
        /// </summary>
        private void iniSeqNote()
        {
            _SeqNoteDataQ = new AsyncQueue<string>(1);
            _SeqNoteDataQ.ExcuteEvent += new AsyncQueue<string>.ExcuteHandler(_SeqNoteDataQ_ParameterExcute);
            _SeqNoteDataQ.Start();

            _SeqNoteData = new Dictionary<string, string>();
            if (this.LogPath != null)
            {
                Function.FileALLReader fall = new Function.FileALLReader(Directory.GetParent(LogPath).FullName, userInfo.UserId.Trim() + "_NoteWriterLOG");
                while (true)
                {
                    string l = fall.readln();
                    if (l == "" || l == null || !l.Contains(','))
                        break;
                    // Splits on commas and keeps only parts 0 and 1, so "S1,a,b" loads note "a". A
                    // sequence number repeated in the file makes Add throw, which propagates out
                    // of Start.
                    this._SeqNoteData.Add(l.Split(',')[0], l.Split(',')[1]);

                }
                fall.Close();
            }

        }

        /// <summary>
        /// Each queued "seq,note" line is written without a timestamp. Write errors are discarded
        /// so that one failure does not stop the queue.
        /// </summary>
        void _SeqNoteDataQ_ParameterExcute(string ff)
        {
            try
            {
                _NoteWriterLOG.WriteEntryDataNotime(ff);
            }
            catch (System.Exception)
            {
            }

        }

        /// <summary>
        /// Maps a sequence number to the caller's note. The live match path reads it with OldSeq to
        /// attach the note to OnMatch data.
        /// </summary>
        Dictionary<string, string> _SeqNoteData;

        void _TradeAPClient_Error(zendavex.tool.TcpClient s, string msg)
        {
            logProvider.Log("TradeLog", "_TradeAPClient_Error" + msg);
        }
        /// <summary>
        /// 判斷輸入帳號是否為設定中的帳號
        /// </summary>
        /// <param name="ACTNO"></param>
        private bool CheckACTNO(string ACTNO)
        {
            // The account is trimmed before lookup, so " 123 " matches key "123". The OnError text
            // uses the untrimmed value, and a null account throws on Trim.
            if (userInfo.OrderSettingData.ContainsKey(ACTNO.Trim()))
                return true;

            OnError(ACTNO + "該帳號不允許操作!");
            return false;
        }

        void _TradeAPClient_Disconnected(TcpClient s)
        {
            try
            {
                // The first disconnect only records the time. Because the difference is then 0, no
                // message is raised for it.
                if (lastDisconnectSeconds == 0)
                {
                    lastDisconnectSeconds = System.DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                }

                // A message is raised only if more than RENVORIO.intervalSeconds have passed since
                // the last one and a connection has succeeded since then. With an interval of 30:
                // after a reconnect, a drop 40 s after the last message is reported; further drops
                // without a reconnect are not.
                if (System.DateTime.Now.Ticks / TimeSpan.TicksPerSecond - lastDisconnectSeconds > RENVORIO.intervalSeconds && !lastDisConnectStatus)
                {
                    OnError("內期交易連線已關閉" + ServerIP + ":" + Port);
                    lastDisconnectSeconds = System.DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                    lastDisConnectStatus = true;
                }

                // The state change and OnDisconnected happen on every disconnect, whether or not
                // the message above was throttled.
                this.isConnected = false;
                if (OnDisconnected != null)
                    OnDisconnected();
            }
            catch (Exception ex)
            {
                this.logProvider.Log("TradeLog", "_TradeAPClient_Disconnected" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        void _TradeAPClient_connected(TcpClient s)
        {
            try
            {
                lastDisConnectStatus = false;
                // The login packet is built from the company and VIP user id. OnConnected runs
                // before it is sent, so any order placed inside that handler goes out ahead of the
                // login.
                byte[] SendBuffer = this._ReplyIntegration.CombineConnect(userInfo.Company, userInfo.VIPUserId);
                this.isConnected = true;
                if (OnConnected != null)
                    OnConnected();
                SendBuffer = SocketRaw.EncodeData(SendBuffer);
                this._TradeAPClient.Send(SendBuffer);
                logProvider.Log("TradeLog", "交易連線成功" + ServerIP + ":" + Port);
            }
            catch (Exception ex)
            {
                this.logProvider.Log("TradeLog", "_TradeAPClient_connected" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Every received buffer is decoded by `_ReplyIntegration`, logged, and then dispatched on
        /// its leading packet-type byte.
        /// </summary>
        void _TradeAPClient_Received(TcpClient s, byte[] buffer)
        {
            try
            {
                string time = Date.NowTime().ToString("HH:mm:ss.fff");
                // The decoded bytes are used for the sequence number, the log text and the
                // fixed-offset fields read below.
                byte[] temp = _ReplyIntegration.Received(buffer);
                string seqstring = SockClientParserFunction.getSOLNOBEXRawDataNewSeq(temp);
                
                // A timing line is written only for general-trade packets whose trimmed sequence
                // number was recorded by Order or ReplaceOrder, and whose byte 253 is not 52. The
                // line also includes the receive time and EventBegin.
                if (timeBySeq.ContainsKey(seqstring.Trim()) && temp[0] == SockClientParserFunction.SOLNOBEXSocketHead.GeneralTrade)
                {
                    if (temp[253] != 52)
                    {
                        OrderTime orderTime = timeBySeq[seqstring.Trim()];
                        logProvider.Log("OrderTime", seqstring + "\t" + orderTime.T1B + "\t"
                            + orderTime.T1SB + "\t" + orderTime.T1E + "\t" + time + "\t" + orderTime.EventBegin + "\t" + Date.NowTime().ToString("HH:mm:ss.fff"));
                    }
                }

                // Every packet is written to the trade log with its sequence number, whatever its
                // type.
                logProvider.Log("TradeLog", "Reply:" + seqstring + System.Text.Encoding.Default.GetString(temp));

                string logtime = "";
                // The type is read from the raw buffer's first byte. Packet types other than Alive
                // and Connected need no action here.
                switch (buffer[0])
                {
                    // Alive packets carry a 17-character time text at offset 1, which is parsed
                    // and passed to OnTime.
                    case SockClientParserFunction.SOLNOBEXSocketHead.Alive://交易 TIME
                        logtime = System.Text.Encoding.Default.GetString(temp, 1, 17);
                        if (OnTime != null)
                            OnTime(Function.TransferString2Datetime(logtime));
                        break;
                    case SockClientParserFunction.SOLNOBEXSocketHead.Connected:
                        // The builder's sequence prefix becomes this socket's local IP address
                        // followed by the server's sequence string.
                        _ReplyIntegration.Seq = ((System.Net.IPEndPoint)(_TradeAPClient.Socket.LocalEndPoint)).Address.ToString() + seqstring.Trim();
                        // The encoded acknowledgement is stored on the client as its handshake
                        // buffer.
                        _TradeAPClient.HandShakeBuffer = SocketRaw.EncodeData(this._ReplyIntegration.CombineAck(userInfo.Company, userInfo.VIPUserId));
                        logtime = System.Text.Encoding.Default.GetString(temp, 1, 17);
                        OnTime(Function.TransferString2Datetime(logtime));
                        // The trade date is read as 8 characters at offset 100 of the decoded
                        // packet.
                        _ReplyIntegration.Tradedate = System.Text.Encoding.Default.GetString(temp, 100, 8);
                        // One subscription packet is sent per configured account: FutureId plus
                        // Company, CustomerId and subact, all trimmed. Replies for those accounts
                        // can then reach this client.
                        if (userInfo.OrderSettingData != null)
                        {
                            foreach (CustomerRow tCustomerRow in userInfo.OrderSettingData.Values)
                            {
                                byte[] SendBuffer = this._ReplyIntegration.CombinSubcribeTradeAct(userInfo.VIPUserId, tCustomerRow.FutureId.Trim() + tCustomerRow.Company.Trim(), tCustomerRow.CustomerId.Trim(), tCustomerRow.subact.Trim());
                                SendBuffer = SocketRaw.EncodeData(SendBuffer);
                                this._TradeAPClient.Send(SendBuffer);
                            }
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                // Any exception while handling a packet is reported to subscribers as a
                // disconnect, without changing isConnected.
                if (OnDisconnected != null)
                    OnDisconnected();
                logProvider.Log("TradeLog", "_TradeAPClient_Received" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        void _ReplyIntegration_ReceivedReturn(ReceivedReturnEventArgs e)
        {
            try
            {
                // Every action except None builds a ReplyData, including match actions. A match
                // therefore raises OnReply first and then OnMatch below.
                if (e.ReceiveAcion != ReceivedAcion.None)
                {
                    string investorAcno = e.ReplyObject.ReplyDr["investorAcno"].ToString();
                    string netWorkId = e.ReplyObject.ReplyDr["netWorkId"].ToString();
                    string sourcetype = e.ReplyObject.ReplyDr["SourceCode"].ToString();

                    // An unconfigured account returns here, which also skips the match section of
                    // the same callback.
                    if (!this.CheckACTNO(investorAcno)) return;
                    if (investorAcno != "")
                    {
                        string dtrade = "";
                        // Only "Y" in the dtrade column gives the day-trade label. Any other value
                        // gives the non-day-trade label.
                        if (e.ReplyObject.ReplyDr["dtrade"].ToString() == "Y")
                            dtrade = "當沖";
                        else
                            dtrade = "非當沖";
                        string OpenOffSetFlag = "";
                        // The trimmed flag "0" gives the new-position label and "1" the closing
                        // label. Every other value, including "2", gives the automatic label.
                        switch (e.ReplyObject.ReplyDr["OpenOffSetFlag"].ToString().Trim())
                        {
                            case "0":
                                OpenOffSetFlag = "新倉";
                                break;
                            case "1":
                                OpenOffSetFlag = "平倉";
                                break;
                            default:
                                OpenOffSetFlag = "自動";
                                break;
                        }

                        string OrderCondition = "";
                        switch (e.ReplyObject.ReplyDr["OrderCondition"].ToString())
                        {
                            case "R":
                                OrderCondition = "ROD";
                                break;
                            case "I":
                                OrderCondition = "IOC";
                                break;
                            case "F":
                                OrderCondition = "FOK";
                                break;
                        }

                        ReplyData rReplyData = new ReplyData();//0:investorAcno 1:orderNo 2:orderTime 3:BS 4:productId 5:matchQty 6:NoMatchQty 7:DelQty 8:orderStatus 9:Statuscode 10:netWorkId 11:orderPrice
                        rReplyData.investorAcno = investorAcno;//12:orderQty 13:OpenOffSetFlag 14:OrderCondition 15:dtrade 16:mdate 17:productKind 18:sourcetype 19:note 20:seq 21:tradedate 22:ORDERKIND 23:ORDERTYPE 
                        rReplyData.orderNo = e.ReplyObject.ReplyDr["orderNo"].ToString();
                        rReplyData.orderTime = e.ReplyObject.ReplyDr["orderTime"].ToString();
                        rReplyData.BS = e.ReplyObject.ReplyDr["BS"].ToString();
                        rReplyData.productId = e.ReplyObject.ReplyDr["productId"].ToString().Trim();
                        rReplyData.matchQty = e.ReplyObject.ReplyDr["matchQty"].ToString();
                        rReplyData.NoMatchQty = e.ReplyObject.ReplyDr["NoMatchQty"].ToString();
                        rReplyData.DelQty = e.ReplyObject.ReplyDr["DelQty"].ToString();
                        rReplyData.orderStatus = e.ReplyObject.ReplyDr["OrderStatus"].ToString();
                        rReplyData.Statuscode = e.ReplyObject.ReplyDr["Statuscode"].ToString();
                        rReplyData.netWorkId = netWorkId;
                        // The orderPrice column is unboxed directly as decimal. A different stored
                        // type throws, and the catch logs it without raising OnReply.
                        rReplyData.orderPrice = ((decimal)e.ReplyObject.ReplyDr["orderPrice"]).ToString(Function.PRICE_FORMAT);
                        rReplyData.orderQty = e.ReplyObject.ReplyDr["orderQty"].ToString();
                        rReplyData.OpenOffSetFlag = OpenOffSetFlag;
                        rReplyData.OrderCondition = OrderCondition;
                        rReplyData.dtrade = dtrade;
                        rReplyData.mdate = e.ReplyObject.ReplyDr["mdate"].ToString();
                        rReplyData.productKind = e.ReplyObject.ReplyDr["productKind"].ToString();
                        rReplyData.sourcetype = sourcetype;
                        rReplyData.note = e.ReplyObject.ReplyDr["Note1"].ToString();
                        rReplyData.seq = e.ReplyObject.ReplyDr["seq"].ToString();
                        rReplyData.tradedate = e.ReplyObject.ReplyDr["tradedate"].ToString();
                        rReplyData.ORDERKIND = e.ReplyObject.ReplyDr["ORDERKIND"].ToString();
                        rReplyData.ORDERTYPE = e.ReplyObject.ReplyDr["ORDERTYPE"].ToString();

                        // With a match row attached, the last-match fields come from it and the
                        // price is parsed (0 on failure). Without one, price and quantity are "0"
                        // and LastMatchseq stays null.
                        if (e.ReplyObject.ReplyMatchDr != null)
                        {
                            rReplyData.LastMatchseq = e.ReplyObject.ReplyMatchDr["matchseq"].ToString();
                            decimal price=0;
                            decimal.TryParse(e.ReplyObject.ReplyMatchDr["MatchPrice"].ToString(), out  price);
                            rReplyData.LastMatchPrice = price.ToString(Function.PRICE_FORMAT);
                            rReplyData.LastMatchQty = e.ReplyObject.ReplyMatchDr["matchqty"].ToString();
                        }
                        else
                        {
                            rReplyData.LastMatchPrice = "0";
                            rReplyData.LastMatchQty = "0";
                        }

                        // Stamps EventBegin on the order's timing entry, found through NewSeq.
                        if (timeBySeq.ContainsKey(e.ReplyObject.NewSeq.Trim()))
                        {
                            OrderTime orderTime = timeBySeq[e.ReplyObject.NewSeq.Trim()];
                            orderTime.EventBegin = Date.NowTime().ToString("HH:mm:ss.fff");
                        }
                        if (OnReply != null)
                            OnReply(rReplyData);
                    }
                }
                // Both the single and multi match actions read the match row. The note comes from
                // `_SeqNoteData` via OldSeq.
                if (e.ReceiveAcion == ReceivedAcion.ReceivedMatchReply || e.ReceiveAcion == ReceivedAcion.ReceivedMutiMatchReply)
                {
                    string investorAcno = e.ReplyObject.ReplyMatchDr["investorAcno"].ToString();
                    string matchseq = e.ReplyObject.ReplyMatchDr["matchseq"].ToString();
                    string netWorkId = e.ReplyObject.ReplyMatchDr["netWorkId"].ToString();

                    if (!this.CheckACTNO(investorAcno)) return;

                    string _Note = "";
                    // Sequence numbers missing from the map, for example orders not sent through
                    // this object and not in the note file, leave the note as "".
                    if (this._SeqNoteData.ContainsKey(e.ReplyObject.OldSeq))
                    {
                        _Note = this._SeqNoteData[e.ReplyObject.OldSeq];
                    }

                    if (investorAcno != "")
                    {
                        // Each price parses to 0 on failure and is formatted with PRICE_FORMAT, so
                        // the two foot prices are formatted even for single-leg matches.
                        decimal MatchPrice = 0;
                        decimal.TryParse(e.ReplyObject.ReplyMatchDr["MatchPrice"].ToString(), out MatchPrice);
                        decimal MatchPrice1 = 0;
                        decimal.TryParse(e.ReplyObject.ReplyMatchDr["MatchPrice1"].ToString(), out MatchPrice1);
                        decimal MatchPrice2 = 0;
                        decimal.TryParse(e.ReplyObject.ReplyMatchDr["MatchPrice2"].ToString(), out MatchPrice2);

                        MatchData mdata = new MatchData();
                        mdata.investorAcno = investorAcno;//0:investorAcno  1:orderNo   2:matchTime  3:BS  4:productId  5:MatchPrice
                        mdata.orderNo = e.ReplyObject.ReplyMatchDr["orderNo"].ToString();
                        mdata.matchTime = e.ReplyObject.ReplyMatchDr["matchTime"].ToString();
                        mdata.BS = e.ReplyObject.ReplyMatchDr["BS"].ToString();
                        mdata.productId = e.ReplyObject.ReplyMatchDr["productId"].ToString().Trim();
                        mdata.MatchPrice = MatchPrice.ToString(Function.PRICE_FORMAT);
                        mdata.MatchQty = e.ReplyObject.ReplyMatchDr["matchqty"].ToString();
                        mdata.netWorkId = netWorkId;
                        mdata.productKind = e.ReplyObject.ReplyMatchDr["productKind"].ToString();
                        mdata.matchseq = matchseq;
                        mdata.matchpricefoot1 = MatchPrice1.ToString(Function.PRICE_FORMAT);
                        mdata.matchpricefoot2 = MatchPrice2.ToString(Function.PRICE_FORMAT);
                        mdata.note = _Note;
                        mdata.tradedate = e.ReplyObject.ReplyMatchDr["tradedate"].ToString();
                        mdata.ORDERKIND = e.ReplyObject.ReplyMatchDr["ORDERKIND"].ToString();

                        decimal.TryParse(e.ReplyObject.ReplyMatchDr["MatchPrice2"].ToString(), out MatchPrice2);
                        if (OnMatch != null)
                            OnMatch(mdata);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here only go to the trade log. No OnError is raised and no further
                // event is raised for that packet.
                logProvider.Log("TradeLog", "_ReplyIntegration_ReceivedReturn" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }

        }


      
    }
}
