/*
 * Sends futures and options orders over a TCP link and turns the link's replies and a web
 * service's query results into events. Order and ReplaceOrder check a request, build an
 * FFuture.Order record and sign a space-joined text of its fields with the CA library. They then
 * encode the record through _FRI and send it on _FTradeAPClient, returning an ORDERRESULT at once.
 * Start must run before any public method does work: it opens the logs, hooks _FRI, connects, and
 * only then sets the enabled flag that every public method checks; Stop undoes these steps.
 * Incoming frames reach _FTradeAPClient_Received, which answers the handshake, subscribes each
 * configured account and writes latency lines; records that _FRI raises through ReceivedReturn
 * become OnReply and OnMatch events. The state shared across these paths is the connection flag,
 * the per-sequence timing table and the account table in userInfo, which CheckACTNO uses to filter
 * requests and replies alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Runtime.InteropServices;

namespace RENVORIO
{
    /// <summary>
    /// Callers get two kinds of result: Order and ReplaceOrder return an ORDERRESULT that only says
    /// whether the frame was sent, while the exchange's answers arrive later and separately through
    /// OnReply and OnMatch. The two query methods answer by raising their events before they
    /// return.
    /// </summary>
    public class FTrade
    {

        #region Event
        /// <summary>
        /// OnError carries a readable message and is raised for refused requests, signing failures,
        /// server-side return codes, empty query results and repeated disconnects; it is internal,
        /// so only code in this assembly can subscribe.
        /// </summary>
        internal delegate void ErrorEventHandler(string msg);
        public delegate void EventHandler();
        public delegate void MatchEventHandler(MatchData fmatchdata);
        /// <summary>
        /// Both query handlers get the total row count and the one-based row number as strings,
        /// followed by the row turned into a data object.
        /// </summary>
        public delegate void QueryMatchEventHandler(string count, string recordno, MatchData fmatchdata);
        public delegate void QueryReplyEventHandler(string count, string recordno, ReplyData freplydata);
        public delegate void ReplyEventHandler(ReplyData freplydata);
        public event QueryReplyEventHandler OnQueryReply;
        public event QueryMatchEventHandler OnQueryMatch;
        /// <summary>
        /// OnReply and OnMatch are raised from _FRI_ReceivedReturn for accounts that pass
        /// CheckACTNO; for a match reply OnReply is raised first and OnMatch second.
        /// </summary>
        public event ReplyEventHandler OnReply;
        public event MatchEventHandler OnMatch;
        /// <summary>
        /// OnConnected is raised before the connect message is sent, and OnDisconnected is raised
        /// on every disconnect, even when the OnError report is held back.
        /// </summary>
        public event EventHandler OnDisconnected;
        public event EventHandler OnConnected;
        internal event ErrorEventHandler OnError;
        #endregion

        #region Enum
        /// <summary>
        /// The enums below are backed by char codes. Order and ReplaceOrder cast a member to char
        /// and then to string to get the one-character value placed in the record, so
        /// OrderTypeEnum.Limit becomes "L" and StopLimit becomes "4".
        /// </summary>
        [ComVisible(true)]
        public enum CPEnum { None = ' ', Future = 'F', Call = 'C', Put = 'P' }
        [ComVisible(true)]
        public enum SideEnum { Buy = 'B', Sell = 'S' }
        [ComVisible(true)]
        public enum OrderTypeEnum { Market = 'M', Limit = 'L', Stop = '3', StopLimit = '4' }
        [ComVisible(true)]
        public enum TimeInForceEnum { ROD = 'R', IOC = 'I', FOK = 'F' }
        [ComVisible(true)]
        public enum OpenCloseEnum { Y = '0', N = '1' }/// 新平倉0  新倉1
        [ComVisible(true)]
        public enum DayTradeEnum { Y = 'Y', N = 'N' }
        /// <summary>
        /// These plain integers are never sent as they are: ReplaceOrder maps them to an EXECTYPE
        /// letter. Because an enum field starts at 0, a ReplaceObject whose ReplaceType was never
        /// set is a Decrease.
        /// </summary>
        [ComVisible(true)]
        public enum ReplaceTypeEnum { Decrease = 0, Cancel = 1, ChangePrice = 2 }
        #endregion
        /// <summary>
        /// When this is left empty, Start creates no log provider.
        /// </summary>
        internal string LogPath = "";
        /// <summary>
        /// ServerIP and Port are kept as strings; Port is turned into a number with int.Parse only
        /// when EnabledClient connects, and a bad value then ends up in the log.
        /// </summary>
        internal string ServerIP = "";
        internal string Port = "";
        /// <summary>
        /// Maps a server name to a string array; SetServerByName reads element 0 as the IP and
        /// element 1 as the port.
        /// </summary>
        internal Dictionary<string, string[]> IPList = new Dictionary<string, string[]>();
        private zendavex.tool.LogProvider logProvider = null;
        /// <summary>
        /// One codec object handles both directions: it builds the outgoing order bytes, decodes
        /// incoming frames, builds the connect and ack messages and raises ReceivedReturn.
        /// </summary>
        internal global::RENVORIO.Common.FReplyIntegration _FRI = new global::RENVORIO.Common.FReplyIntegration();
        /// <summary>
        /// Holds the account table (OrderSettingData, keyed by trimmed account number) that filters
        /// every request and reply, plus the signing id, order source, rate limit and login ids
        /// used below.
        /// </summary>
        internal UserInfo userInfo = new UserInfo();
        /// <summary>
        /// Set true by the connected and received handlers, and false by the disconnected handler;
        /// Order and ReplaceOrder refuse to send while it is false.
        /// </summary>
        private bool isConnected = false;
        public bool IsConnected { get { return isConnected; } }
        /// <summary>
        /// Set true only at the end of Start and false at the start of Stop. Public methods return
        /// empty results or do nothing while it is false.
        /// </summary>
        private bool enabled = false;
        /// <summary>
        /// One OrderTime per sequence sent, keyed by the trimmed sequence from OrderSend. The
        /// received and reply handlers look entries up by the same trimmed key to add later
        /// timestamps.
        /// </summary>
        private Dictionary<string, OrderTime> timeBySeq = new Dictionary<string, OrderTime>();
        /// <summary>
        /// Created in Start with the per-second limit from userInfo; Order and ReplaceOrder consult
        /// it unless the account mode is "H".
        /// </summary>
        private watchCount _watchCount;
        /// <summary>
        /// Replaced by a new instance each time EnabledClient(true) runs, so handlers are wired to
        /// whichever client is current.
        /// </summary>
        zendavex.tool.TcpClient _FTradeAPClient = null;

        /// <summary>
        /// Whole seconds counted from DateTime ticks; 0 means no disconnect has been seen yet.
        /// </summary>
        private double lastDisconnectSeconds = 0;
        /// <summary>
        /// Starts true, so a disconnect before the first successful connect never raises OnError.
        /// </summary>
        private bool lastDisConnectStatus = true;

        #region Function

        /// <summary>
        /// Reverse lookup of the current ServerIP and Port in IPList; an empty list gives an empty
        /// string.
        /// </summary>
        public string Server
        {
            get
            {
                if (IPList.Count == 0) return "";
                // Except compares as sets, so an entry matches when every element is ServerIP or
                // Port, in either order; with ServerIP "host1" and Port "7000", an entry
                // ["host1","7000"] matches and its name is returned. When no entry matches,
                // FirstOrDefault gives a default pair and the property returns null.
                return IPList.FirstOrDefault(x => x.Value.Except(new string[] { ServerIP, Port }).Count() == 0).Key;
            }
        }

        /// <summary>
        /// 設置伺服器 from API.dll
        /// </summary>        
        public void SetServerByName(string server)
        {
            // Does nothing before Start, so a server chosen early is not remembered.
            if (!enabled) return;
            // A null name becomes empty; an empty name and any name not in IPList leave the
            // current connection alone.
            server = server ?? "";
            Function.LogAction(logProvider, "FTradeLog", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { server }, "");
            if (IPList.ContainsKey(server))
            {
                // Goes through SetServerByIP, which drops the current connection and dials the
                // chosen one.
                SetServerByIP(IPList[server][0], IPList[server][1]);
            }
        }

        /// <summary>
        /// 設置伺服器
        /// </summary> 
        internal void SetServerByIP(string ip, string port)
        {
            // Like SetServerByName, this is ignored before Start.
            if (!enabled) return;
            ServerIP = ip;
            Port = port;
            // The old client is closed and unhooked before a new one is made; if ip is blank,
            // EnabledClient(true) returns early and the object stays disconnected.
            EnabledClient(false);
            EnabledClient(true);
        }

        /// <summary>
        /// 取得現有交易伺服器名稱
        /// </summary> 
        public string[] GetServerList()
        {
            // Before Start this is an empty array rather than null.
            if (!enabled) return new string[] { };
            Function.LogAction(logProvider, "FTradeLog", System.Reflection.MethodInfo.GetCurrentMethod(), (object[])null, "");
            // A copy of the keys, so changes to the returned array do not touch IPList.
            string[] array = new string[IPList.Keys.Count];
            IPList.Keys.CopyTo(array, 0);
            return array;
        }

        /// <summary>
        /// 下單
        /// </summary> 
        public ORDERRESULT Order(OrderObject foj)
        {
            // Taken before the enabled check, so the T1B stored for timing covers the whole of
            // this method, validation and signing included.
            string t1B = Date.NowTime().ToString("HH:mm:ss.fff");
            // An ORDERRESULT with ISSEND false and no error code is what a caller sees before
            // Start.
            if (!enabled) return new ORDERRESULT();
            Function.LogAction(logProvider, "FTradeLog", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { foj.ACTNO, foj.EXCHANGE, foj.SYMBOL, foj.MATURITYMONTHYEAR, foj.PUTORCALL, foj.STRIKEPRICE, foj.SIDE1, foj.SYMBOL2, foj.MATURITYMONTHYEAR2, foj.PUTORCALL2, foj.STRIKEPRICE2, foj.SIDE2, foj.BS, foj.ORDERTYPE, foj.PRICE.ToString(), foj.STOPPRICE.ToString(), foj.ORDERQTY.ToString(), foj.TIMEINFORCE, foj.OPENCLOSE, foj.DTRADE, foj.NOTE }, "");
            ORDERRESULT o = new ORDERRESULT();
            // The caller's NOTE is echoed back in the result on every path after this line.
            o.NOTE = foj.NOTE;
            try
            {
                // The checks run in a fixed order (connection, account, rate, required fields,
                // quantity, order flag, quantity cap), and the first one that fails decides the
                // returned code.
                if (!isConnected)
                {
                    OnError("尚未連線");
                    o.ERRORCODE = "CheckMessage.MSG016";
                    o.ERRORMSG = "尚未連線";
                    return o;
                }
                if (!CheckACTNO(foj.ACTNO))
                {
                    o.ERRORCODE = "Message.MSG005";
                    o.ERRORMSG = "該帳號不允許操作!";
                    return o;
                }
                // Accounts whose AS400 mode is "H" skip the per-second count entirely.
                if (userInfo.AS400 != "H")
                {
                    if (!_watchCount.checkOrderCountBySecond())
                    {
                        OnError("超過委託筆數限制");
                        o.ERRORCODE = "CheckMessage.MSG007";
                        o.ERRORMSG = "超過委託筆數限制";
                        return o;
                    }
                }
                // Trim throws on a null field; the catch then fills ERRORMSG with the exception
                // text and leaves ERRORCODE empty.
                if (foj.EXCHANGE.Trim() == "")
                {
                    o.ERRORCODE = "CheckMessage.MSG005";
                    o.ERRORMSG = "EXCHANGE:必輸欄位!";
                    return o;
                }
                if (foj.SYMBOL.Trim() == "")
                {
                    o.ERRORCODE = "CheckMessage.MSG005";
                    o.ERRORMSG = "SYMBOL:必輸欄位!";
                    return o;
                }
                if (foj.MATURITYMONTHYEAR.Trim() == "")
                {
                    o.ERRORCODE = "CheckMessage.MSG005";
                    o.ERRORMSG = "MATURITYMONTHYEAR:必輸欄位!";
                    return o;
                }
                // A second leg is all or nothing: once either SYMBOL2 or MATURITYMONTHYEAR2 has
                // text, both must have it.
                if (foj.SYMBOL2.Trim() != "" || foj.MATURITYMONTHYEAR2.Trim() != "")
                {
                    if (foj.SYMBOL2.Trim() == "")
                    {
                        o.ERRORCODE = "CheckMessage.MSG005";
                        o.ERRORMSG = "SYMBOL2:必輸欄位!";
                        return o;
                    }
                    if (foj.MATURITYMONTHYEAR2.Trim() == "")
                    {
                        o.ERRORCODE = "CheckMessage.MSG005";
                        o.ERRORMSG = "MATURITYMONTHYEAR2:必輸欄位!";
                        return o;
                    }
                }
                // Zero and negative quantities are refused here; the upper bound is checked later
                // against the product's cap.
                if (foj.ORDERQTY <= 0)
                {
                    o.ERRORCODE = "CheckMessage.MSG009";
                    o.ERRORMSG = "ORDERQTY:必須>0!";
                    return o;
                }
                // PRODUCTKIND comes from the legs: one leg gives "1" for Future and "2" for a call
                // or put; two legs give "4" when leg two is Future and "3" otherwise.
                string PRODUCTKIND = "";
                string sSide = ((char)foj.SIDE1).ToString();
                string sSide2 = ((char)foj.SIDE2).ToString();
                if (foj.SYMBOL2 != "")
                {
                    if (foj.PUTORCALL2 != CPEnum.Future)
                        PRODUCTKIND = "3";
                    else
                        PRODUCTKIND = "4";
                }
                else
                {
                    // For a single-leg order the leg sides are sent as empty strings; only BS
                    // carries the direction.
                    sSide = "";
                    sSide2 = "";
                    if (foj.PUTORCALL == CPEnum.Future)
                        PRODUCTKIND = "1";
                    else
                        PRODUCTKIND = "2";
                }
                // The full date-time start stamp is written to the FTradeLog line after sending,
                // next to the sequence.
                string T1BT = Date.NowTime().ToString("yyyyMMdd HH:mm:ss.fff");
                // An order flag of "0" for this account refuses the order after all field checks
                // have passed.
                if (Function.GetOrderFlag(userInfo, foj.ACTNO) == "0")
                {
                    OnError("下單功能已關閉!");
                    o.ERRORCODE = "Message.MSG013";
                    o.ERRORMSG = "下單功能已關閉!";
                    return o;
                }

                string sFuncID = "";

                // The cap key is the product kind plus 4, so kind "1" looks up "5" and kind "3"
                // looks up "7". With a cap of 50 under "6", an option order of 60 lots is refused
                // with MSG010, while a kind with no key has no cap.
                sFuncID = (int.Parse(PRODUCTKIND) + 4).ToString();
                if (RENVORIO.dicMaxOrderQty.ContainsKey(sFuncID))
                {
                    int iMaxNum = RENVORIO.dicMaxOrderQty[sFuncID];
                    if (foj.ORDERQTY > iMaxNum)
                    {
                        string log = "ORDQTY:" + foj.ORDERQTY + "-MAXQTY:" + iMaxNum + "-超過單筆下單口數!";
                        OnError("超過單筆下單口數!");
                        o.ERRORCODE = "CheckMessage.MSG010";
                        o.ERRORMSG = "超過單筆下單口數!";
                        return o;
                    }
                }

                // The broker id comes from the account's row in userInfo and is both sent and
                // signed.
                string sBROKERID = Function.GetCompany(userInfo,foj.ACTNO);
                IntPtr pSignData = IntPtr.Zero;
                // The IP sent with the order is the last entry in the local host's address list,
                // resolved on each call.
                System.Net.IPHostEntry localhost = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                // EXECTYPE "0" marks a new order and ORDERNO is empty because none has been
                // assigned yet. ID, ORIDATA and SIGNDATA hold placeholders until signing succeeds.
                var r = new global::RENVORIO.Common.FFuture.Order()
                {
                    EXECTYPE = "0",
                    ORDERNO = "",
                    PRODUCTKIND = PRODUCTKIND,
                    BROKERID = sBROKERID,
                    INVESTORACNO = foj.ACTNO,
                    SUBACT = foj.SUBACTNO,
                    EXCHANGE = foj.EXCHANGE,
                    SYMBOL1 = foj.SYMBOL,
                    MATURITYMONTHYEAR1 = foj.MATURITYMONTHYEAR,
                    PUTORCALL1 = foj.PUTORCALL != CPEnum.None ? ((char)foj.PUTORCALL).ToString() : "",
                    STRIKEPRICE1 = foj.STRIKEPRICE.ToString(),
                    SIDE1 = sSide,
                    SYMBOL2 = foj.SYMBOL2,
                    MATURITYMONTHYEAR2 = foj.MATURITYMONTHYEAR2,
                    PUTORCALL2 = foj.PUTORCALL2 != CPEnum.None ? ((char)foj.PUTORCALL2).ToString() : "",
                    STRIKEPRICE2 = foj.STRIKEPRICE2.ToString(),
                    SIDE2 = sSide2,
                    BS = ((char)foj.BS).ToString(),
                    ORDERTYPE = ((char)foj.ORDERTYPE).ToString(),
                    PRICE = foj.PRICE.ToString(),
                    STOPPRICE = foj.STOPPRICE.ToString(),
                    ORDERQTY = foj.ORDERQTY.ToString(),
                    TIMEINFORCE = ((char)foj.TIMEINFORCE).ToString(),
                    OPENCLOSE = ((char)foj.OPENCLOSE).ToString(),
                    AE = "",
                    ODRSRC = userInfo.APIODRSRC,
                    ODRMEDIA = "",
                    ORDER_SRC = "",
                    INFOR_SRC = "",
                    DEVICE = "",
                    PRICEBASE = "0",
                    IP = localhost.AddressList[localhost.AddressList.Length - 1].ToString(),
                    ID = "N",
                    ORIDATA = "",
                    SIGNDATA = "",
                    SOURCECODE = "",
                    NOTE = foj.NOTE,
                    OP = "",
                    AEFLAG = "",
                    LOGINID = userInfo.UserId,
                };

                // The signed text is these 27 values joined by single spaces, in this order; empty
                // values still add a separator, so changing the order, the list or the separator
                // changes the text that the signature covers.
                string[] sArray = new string[] { r.EXECTYPE, r.PRODUCTKIND, r.BROKERID, r.INVESTORACNO, r.SUBACT, r.EXCHANGE, r.SYMBOL1, r.MATURITYMONTHYEAR1, r.PUTORCALL1, r.STRIKEPRICE1, r.SIDE1, r.SYMBOL2, r.MATURITYMONTHYEAR2, r.PUTORCALL2, r.STRIKEPRICE2, r.SIDE2, r.BS, r.ORDERTYPE, r.PRICE, r.STOPPRICE, r.ORDERQTY, r.TIMEINFORCE, r.OPENCLOSE, r.AE, r.PRICEBASE, r.SOURCECODE, r.NOTE };
                string sString = String.Join(" ", sArray);

                // The length passed is the text's char count. The subject is "CN=TW" followed by
                // the trimmed signid and then "1", so a signid of " AB12 " gives "CN=TWAB121".
                int iret = CA.CGCAPI_SignEx(sString, uint.Parse((sString.Length).ToString()), "OU=PSCNET\nCN=TW" + userInfo.signid.Trim() + "1", "", "", "", 2, 65536 + 2, 128, ref pSignData);

                // The native buffer is copied to a managed string and freed before the return code
                // is checked, so it is released on success and on failure alike.
                string sSignData = Marshal.PtrToStringAnsi(pSignData);
                CA.CGCAPIMemFree(pSignData);
                // A nonzero return stops the order before anything is sent; OnError gets the text
                // from getSignErrorMsg, while the result carries a fixed code and message.
                if (iret != 0)
                {
                    OnError(Function.getSignErrorMsg(iret));
                    o.ERRORCODE = "ERR3";
                    o.ERRORMSG = "簽章失敗";
                    return o;
                }
                // The record is sent with ID cleared, the exact signed text in ORIDATA and the
                // signature in SIGNDATA.
                r.ID = "";
                r.ORIDATA = sString;
                r.SIGNDATA = sSignData;
                byte[] sendByte = null;
                string sSeq = "";
                // OrderSend both serializes the record and hands back the sequence that later
                // replies are matched on.
                sendByte = _FRI.OrderSend(r, out sSeq);
                // The serialized bytes are wrapped by EncodeData before they go on the socket.
                sendByte = zendavex.trade.SocketRaw.EncodeData(sendByte);
                string t1SB = Date.NowTime().ToString("HH:mm:ss.fff");
                _FTradeAPClient.Send(sendByte);
                // T1B is method entry, T1SB is just before Send and T1E is just after, all as
                // HH:mm:ss.fff; the received handler later writes them to FOrderTime.
                timeBySeq.Add(sSeq.Trim(), new OrderTime(t1B, t1SB, Date.NowTime().ToString("HH:mm:ss.fff")));
                logProvider.Log("FTradeLog", "Order:" + sSeq + userInfo.checkmode + T1BT);
                o.SEQ = sSeq;
                // ISSEND true only means the frame was handed to the socket; acceptance or
                // rejection arrives later through OnReply.
                o.ISSEND = true;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by Send, ends here with ISSEND false,
                // ERRORCODE empty and the exception text in ERRORMSG.
                OnError("FTrade.Order():" + ex.Message);
                o.ERRORMSG = ex.Message;
            }
            return o;
        }
        /// <summary>
        /// 刪減改單
        /// </summary>
        public ORDERRESULT ReplaceOrder(ReplaceObject foj)
        {
            // As in Order, the entry time is taken before the enabled check and later stored as
            // T1B.
            string t1B = Date.NowTime().ToString("HH:mm:ss.fff");
            if (!enabled) return new ORDERRESULT();

            Function.LogAction(logProvider, "FTradeLog", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { foj.ReplaceType, foj.ACTNO, foj.ORDERNO, foj.ORDERQTY.ToString(), foj.ORDERTYPE.ToString(), foj.PRICE.ToString(), foj.STOPPRICE.ToString(), foj.NOTE }, "");
            // Unlike Order, NOTE is not copied back into this result.
            ORDERRESULT o = new ORDERRESULT();
            try
            {
                if (!isConnected)
                {
                    OnError("尚未連線");
                    o.ERRORCODE = "CheckMessage.MSG016";
                    o.ERRORMSG = "尚未連線";
                    return o;
                }
                string t1BT = Date.NowTime().ToString("yyyyMMdd HH:mm:ss.fff");
                if (!CheckACTNO(foj.ACTNO))
                {
                    o.ERRORCODE = "Message.MSG005";
                    o.ERRORMSG = "該帳號不允許操作!";
                    return o;
                }
                if (userInfo.AS400 != "H")
                {
                    if (!_watchCount.checkOrderCountBySecond())
                    {
                        OnError("超過委託筆數限制");
                        o.ERRORCODE = "CheckMessage.MSG007";
                        o.ERRORMSG = "超過委託筆數限制";
                        return o;
                    }
                }
                // Same order-flag rule as Order, though here OnError gets the account message
                // while the result gets the disabled message.
                if (Function.GetOrderFlag(userInfo, foj.ACTNO) == "0")
                {
                    OnError("該帳號不允許操作!");
                    o.ERRORCODE = "Message.MSG013";
                    o.ERRORMSG = "下單功能已關閉!";
                    return o;
                }
                // Only a decrease needs a positive quantity; a cancel or a price change goes ahead
                // with ORDERQTY 0.
                if (foj.ReplaceType == ReplaceTypeEnum.Decrease && foj.ORDERQTY <= 0)
                {
                    o.ERRORCODE = "CheckMessage.MSG009";
                    o.ERRORMSG = "ORDERQTY:必須>0!";
                    return o;
                }
                string sBROKERID = Function.GetCompany(userInfo, foj.ACTNO);
                IntPtr pSignData = IntPtr.Zero;
                // Cancel maps to "4", Decrease to "5" and ChangePrice to "m"; a value outside the
                // enum would leave EXECTYPE empty.
                string sEXECTYPE = "";
                if (foj.ReplaceType == ReplaceTypeEnum.Cancel)
                {
                    sEXECTYPE = "4";
                }
                else if (foj.ReplaceType == ReplaceTypeEnum.Decrease)
                {
                    sEXECTYPE = "5";
                }
                else if (foj.ReplaceType == ReplaceTypeEnum.ChangePrice)
                {
                    sEXECTYPE = "m";
                }
                // Only the fields that identify the existing order and its new terms are set; the
                // product, leg and side fields are not set here.
                var r = new global::RENVORIO.Common.FFuture.Order()
                {
                    EXECTYPE = sEXECTYPE,
                    BROKERID = sBROKERID,
                    INVESTORACNO = foj.ACTNO,
                    ORDERNO = foj.ORDERNO,
                    ORDERTYPE = ((char)foj.ORDERTYPE).ToString(),
                    PRICE = foj.PRICE.ToString(),
                    STOPPRICE = foj.STOPPRICE.ToString(),
                    ORDERQTY = foj.ORDERQTY.ToString(),
                    ODRSRC = userInfo.APIODRSRC,
                    PRICEBASE = "0",
                    NOTE = foj.NOTE,
                    ID = "N",
                    ORIDATA = "",
                    SIGNDATA = "",
                };
                // The signed text for a change has 11 values and, unlike a new order, includes
                // ODRSRC; the same single-space join applies.
                string[] sArray = new string[] { r.EXECTYPE, r.BROKERID, r.INVESTORACNO, r.ORDERNO, r.ORDERTYPE, r.PRICE, r.STOPPRICE, r.ORDERQTY, r.ODRSRC, r.PRICEBASE, r.NOTE };
                string sString = String.Join(" ", sArray);
                int iret = CA.CGCAPI_SignEx(sString, uint.Parse((sString.Length).ToString()), "OU=PSCNET\nCN=TW" + userInfo.signid.Trim() + "1", "", "", "", 2, 65536 + 2, 128, ref pSignData);

                string sSignData = Marshal.PtrToStringAnsi(pSignData);
                CA.CGCAPIMemFree(pSignData);
                if (iret != 0)
                {
                    OnError(Function.getSignErrorMsg(iret));
                    o.ERRORCODE = "ERR3";
                    o.ERRORMSG = "簽章失敗";
                    return o;
                }

                r.ID = "";
                r.ORIDATA = sString;
                r.SIGNDATA = sSignData;
                byte[] sendByte = null;
                string sSeq = "";
                // Here T1SB is taken before OrderSend rather than just before Send, so it also
                // covers serialization and encoding.
                string t1SB = Date.NowTime().ToString("HH:mm:ss.fff");
                sendByte = _FRI.OrderSend(r, out sSeq);
                sendByte = zendavex.trade.SocketRaw.EncodeData(sendByte);
                _FTradeAPClient.Send(sendByte);
                // The change gets its own sequence and its own timing entry, separate from the
                // original order's.
                timeBySeq.Add(sSeq.Trim(), new OrderTime(t1B, t1SB, Date.NowTime().ToString("HH:mm:ss.fff")));
                logProvider.Log("FTradeLog", "Replace:" + sSeq + userInfo.checkmode + t1BT );
                o.SEQ = sSeq;
                o.ISSEND = true;
            }
            catch (Exception ex)
            {
                OnError("FTrade-Change():" + ex.Message);
                o.ERRORMSG = ex.Message;
            }
            return o;
        }
        /// <summary>
        /// 查詢回報 
        /// </summary> 
        public void QueryReply(string investorAcno, string count, string networkid_st, string networkid_ed, string beginOrderTime, string endOrderTime)
        {
            // Before Start no event is raised at all, not even an error.
            if (!enabled) return;
            try
            {
                Function.LogAction(logProvider, "FTradeLog", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { investorAcno, count, networkid_st, networkid_ed, beginOrderTime, endOrderTime }, "");
                // Null arguments become empty strings before they are passed on to the web
                // service.
                investorAcno = investorAcno ?? "";
                count = count ?? "";
                networkid_st = networkid_st ?? "";
                networkid_ed = networkid_ed ?? "";
                beginOrderTime = beginOrderTime ?? "";
                endOrderTime = endOrderTime ?? "";
                // An account not in userInfo raises OnError through CheckACTNO and then returns
                // without calling the service.
                if (!CheckACTNO(investorAcno)) return;
                // The service returns a compressed serialized DataSet, which SerialUnZip unpacks;
                // only its first table is read.
                DataSet ds = Function.SerialUnZip(RENVORIO._WSDataSet.WS_getForeignOrderReplyByAPI(investorAcno, count, networkid_st, networkid_ed, beginOrderTime, endOrderTime));
                // An empty table raises one OnError and then the loop runs zero times, so
                // OnQueryReply is never raised.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    OnError("查無資料!");
                }
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Rows are only turned into objects when someone is subscribed.
                    if (OnQueryReply != null)
                    {
                        ReplyData r = new ReplyData();
                        r.INVESTORACNO = ds.Tables[0].Rows[i]["INVESTORACNO"].ToString();
                        r.TRADEDATE = ds.Tables[0].Rows[i]["TRADEDATE"].ToString();
                        r.ORDERNO = ds.Tables[0].Rows[i]["ORDERNO"].ToString();
                        r.ORDERTIME = ds.Tables[0].Rows[i]["ORDERTIME"].ToString();
                        r.BROKERID = ds.Tables[0].Rows[i]["BROKERID"].ToString();
                        r.SUBACT = ds.Tables[0].Rows[i]["SUBACT"].ToString();
                        r.BS = ds.Tables[0].Rows[i]["BS"].ToString();
                        r.PRODUCTKIND = ds.Tables[0].Rows[i]["PRODUCTKIND"].ToString();
                        r.EXCHANGE = ds.Tables[0].Rows[i]["EXCHANGE"].ToString();
                        r.SYMBOL1 = ds.Tables[0].Rows[i]["SYMBOL1"].ToString();
                        r.MATURITYMONTHYEAR1 = ds.Tables[0].Rows[i]["MATURITYMONTHYEAR1"].ToString();
                        r.PUTORCALL1 = ds.Tables[0].Rows[i]["PUTORCALL1"].ToString();
                        r.STRIKEPRICE1 = ds.Tables[0].Rows[i]["STRIKEPRICE1"].ToString();
                        r.SIDE1 = ds.Tables[0].Rows[i]["SIDE1"].ToString();
                        r.SYMBOL2 = ds.Tables[0].Rows[i]["SYMBOL2"].ToString();
                        r.MATURITYMONTHYEAR2 = ds.Tables[0].Rows[i]["MATURITYMONTHYEAR2"].ToString();
                        r.PUTORCALL2 = ds.Tables[0].Rows[i]["PUTORCALL2"].ToString();
                        r.STRIKEPRICE2 = ds.Tables[0].Rows[i]["STRIKEPRICE2"].ToString();
                        r.SIDE2 = ds.Tables[0].Rows[i]["SIDE2"].ToString();
                        // These numeric columns are parsed with decimal.Parse and int.Parse; a
                        // value that fails to parse throws, the catch reports it, and rows after
                        // it are not delivered.
                        r.PRICE = decimal.Parse(ds.Tables[0].Rows[i]["PRICE"].ToString());
                        r.STOPPRICE = decimal.Parse(ds.Tables[0].Rows[i]["STOPPRICE"].ToString());
                        r.ORDERQTY = int.Parse(ds.Tables[0].Rows[i]["ORDERQTY"].ToString());
                        r.MATCHQTY = int.Parse(ds.Tables[0].Rows[i]["MATCHQTY"].ToString());
                        r.NOMATCHQTY = int.Parse(ds.Tables[0].Rows[i]["NOMATCHQTY"].ToString());
                        r.DELQTY = int.Parse(ds.Tables[0].Rows[i]["DELQTY"].ToString());
                        r.STATUSCODE = ds.Tables[0].Rows[i]["STATUSCODE"].ToString();
                        r.ORDERSTATUS = ds.Tables[0].Rows[i]["ORDERSTATUS"].ToString();
                        r.NETWORKID = ds.Tables[0].Rows[i]["NETWORKID"].ToString();
                        r.OPENCLOSE = ds.Tables[0].Rows[i]["OPENCLOSE"].ToString();
                        r.ORDERTYPE = ds.Tables[0].Rows[i]["ORDERTYPE"].ToString();
                        r.TIMEINFORCE = ds.Tables[0].Rows[i]["TIMEINFORCE"].ToString();
                        r.EXPIREDATE = ds.Tables[0].Rows[i]["EXPIREDATE"].ToString();
                        r.DTRADE = ds.Tables[0].Rows[i]["DTRADE"].ToString();
                        r.MDATE = ds.Tables[0].Rows[i]["MDATE"].ToString();
                        r.SEQ = ds.Tables[0].Rows[i]["SEQ"].ToString();
                        r.SOURCECODE = ds.Tables[0].Rows[i]["SOURCECODE"].ToString();
                        // NOTE is read only when the table has that column; otherwise it keeps its
                        // empty default.
                        if (ds.Tables[0].Columns.Contains("NOTE")) r.NOTE = ds.Tables[0].Rows[i]["NOTE"].ToString();
                        // Query rows leave the last-fill fields at zero and empty; only live
                        // replies in _FRI_ReceivedReturn fill them.
                        r.LASTMATCHPRICE = 0;
                        r.LASTMATCHQTY = 0;
                        r.LASTORDEXECID = "";
                        r.LASTEXECID = "";
                        // Each event gets the total row count and the one-based row number. For
                        // example, "3","1" then "3","2" then "3","3".
                        if (OnQueryReply != null) OnQueryReply(ds.Tables[0].Rows.Count.ToString(), (i + 1).ToString(), r);
                    }
                }
            }
            catch (Exception e)
            {
                OnError("FTrade.QueryReply():" + e.Message);
            }
        }
        /// <summary>
        /// 查詢成交 
        /// </summary> 
        public void QueryMatch(string investorAcno, string count, string networkid_st, string networkid_ed, string beginMatchTime, string endMatchTime)
        {
            if (!enabled) return;
            try
            {
                Function.LogAction(logProvider, "FTradeLog", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { investorAcno, count, networkid_st, networkid_ed, beginMatchTime, endMatchTime }, "");
                investorAcno = investorAcno ?? "";
                count = count ?? "";
                networkid_st = networkid_st ?? "";
                networkid_ed = networkid_ed ?? "";
                beginMatchTime = beginMatchTime ?? "";
                endMatchTime = endMatchTime ?? "";
                if (!CheckACTNO(investorAcno)) return;
                DataSet ds = Function.SerialUnZip(RENVORIO._WSDataSet.WS_getForeignMatchReplyByAPI(investorAcno, count, networkid_st, networkid_ed, beginMatchTime, endMatchTime));
                // As in QueryReply, an empty result raises OnError and no OnQueryMatch events.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    OnError("查無資料!");
                }
                string[,] s = new string[ds.Tables[0].Rows.Count, 17];
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Unlike QueryReply, each row is built even when nobody is subscribed; the
                    // event itself is guarded.
                    MatchData m = new MatchData();
                    m.INVESTORACNO = ds.Tables[0].Rows[i]["INVESTORACNO"].ToString();
                    m.TRADEDATE = ds.Tables[0].Rows[i]["TRADEDATE"].ToString();
                    m.ORDERNO = ds.Tables[0].Rows[i]["ORDERNO"].ToString();
                    m.MATCHTIME = ds.Tables[0].Rows[i]["MATCHTIME"].ToString();
                    m.BROKERID = ds.Tables[0].Rows[i]["BROKERID"].ToString();
                    m.SUBACT = ds.Tables[0].Rows[i]["SUBACT"].ToString();
                    m.BS = ds.Tables[0].Rows[i]["BS"].ToString();
                    m.PRODUCTKIND = ds.Tables[0].Rows[i]["PRODUCTKIND"].ToString();
                    m.EXCHANGE = ds.Tables[0].Rows[i]["EXCHANGE"].ToString();
                    m.SYMBOL1 = ds.Tables[0].Rows[i]["SYMBOL1"].ToString();
                    m.MATURITYMONTHYEAR1 = ds.Tables[0].Rows[i]["MATURITYMONTHYEAR1"].ToString();
                    m.PUTORCALL1 = ds.Tables[0].Rows[i]["PUTORCALL1"].ToString();
                    m.STRIKEPRICE1 = ds.Tables[0].Rows[i]["STRIKEPRICE1"].ToString();
                    m.SIDE1 = ds.Tables[0].Rows[i]["SIDE1"].ToString();
                    m.MATCHPRICE = decimal.Parse(ds.Tables[0].Rows[i]["MATCHPRICE"].ToString());
                    m.MATCHQTY = int.Parse(ds.Tables[0].Rows[i]["MATCHQTY"].ToString());
                    m.SYMBOL2 = ds.Tables[0].Rows[i]["SYMBOL2"].ToString();
                    m.MATURITYMONTHYEAR2 = ds.Tables[0].Rows[i]["MATURITYMONTHYEAR2"].ToString();
                    m.PUTORCALL2 = ds.Tables[0].Rows[i]["PUTORCALL2"].ToString();
                    m.STRIKEPRICE2 = ds.Tables[0].Rows[i]["STRIKEPRICE2"].ToString();
                    m.SIDE2 = ds.Tables[0].Rows[i]["SIDE2"].ToString();
                    m.PRICE1 = decimal.Parse(ds.Tables[0].Rows[i]["PRICE1"].ToString());
                    m.PRICE2 = decimal.Parse(ds.Tables[0].Rows[i]["PRICE2"].ToString());
                    m.EXECID = ds.Tables[0].Rows[i]["EXECID"].ToString();
                    m.ORDEXECID = ds.Tables[0].Rows[i]["ORDEXECID"].ToString();
                    m.NETWORKID = ds.Tables[0].Rows[i]["NETWORKID"].ToString();
                    m.OPENCLOSE = ds.Tables[0].Rows[i]["OPENCLOSE"].ToString();
                    if (ds.Tables[0].Columns.Contains("NOTE")) m.NOTE = ds.Tables[0].Rows[i]["NOTE"].ToString();
                    // Rows are raised in table order with the same count and one-based number
                    // pattern as QueryReply.
                    if (OnQueryMatch != null) OnQueryMatch(ds.Tables[0].Rows.Count.ToString(), (i + 1).ToString(), m);
                }
            }
            catch (Exception e)
            {
                OnError("FTrade.QueryMatch():" + e.Message);
            }
        }
        #endregion
        #region Init
        /// <summary>
        /// Sets the object up in order: optional logging, codec hooks, TCP connect, rate counter
        /// and finally the enabled flag. Until that last step every public method returns early.
        /// </summary>
        internal void Start()
        {
            // Two writers share LogPath: FTradeLog for actions and errors and FOrderTime for
            // tab-separated latency lines. The assembly's file version is the first FTradeLog
            // entry.
            if (LogPath != "")
            {
                logProvider = new zendavex.tool.LogProvider();
                logProvider.AddWriter("FTradeLog", new zendavex.tool.FileProvider(LogPath, "FTradeLog"));
                logProvider.Log("FTradeLog", "V" + System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion.ToString());
                logProvider.AddWriter("FOrderTime", new zendavex.tool.FileProvider(LogPath, "FOrderTime"));
            }
            Function.LogAction(logProvider, "FTradeLog", System.Reflection.MethodInfo.GetCurrentMethod(), (object[])null, "");
            // The codec is set up before EnabledClient, because the connected and received
            // handlers use _FRI as soon as the socket answers.
            _FRI.DataEncode = true;
            _FRI.ReceivedReturn += _FRI_ReceivedReturn;
            _FRI.Error += _FRI_Error;
            // The codec gets the VIP user id, not the login id that orders carry in LOGINID.
            _FRI.UserID = userInfo.VIPUserId;
            // With a blank ServerIP nothing is dialled here; a later SetServerByName or
            // SetServerByIP connects.
            EnabledClient(true);
            _watchCount = new watchCount();
            // The per-second limit comes from userInfo.ftradecounts and is applied in Order and
            // ReplaceOrder.
            _watchCount.MaxCountSecond = userInfo.ftradecounts;
            _watchCount.traceFlag = false;
            enabled = true;
        }

        /// <summary>
        /// Codec errors are only logged; they do not reach OnError.
        /// </summary>
        void _FRI_Error(string msg)
        {
            logProvider.Log("FTradeLog", "_FRI_Error " + msg);
        }

        /// <summary>
        /// Runs once per Start: the enabled check makes a second call do nothing.
        /// </summary>
        internal void Stop()
        {
            if (!enabled) return;
            // Clearing enabled first makes public calls that arrive during shutdown return early.
            enabled = false;
            if (_watchCount != null)_watchCount.Dispose();
            Function.LogAction(logProvider, "FTradeLog", System.Reflection.MethodInfo.GetCurrentMethod(), (object[])null, "");
            logProvider.CloseLog("FTradeLog");
            logProvider.CloseLog("FOrderTime");
            // The log provider is disposed before the socket is closed, so the handlers must not
            // write to it after this point.
            logProvider.Dispose();
            if (_FRI != null)
            {
                _FRI.ReceivedReturn -= _FRI_ReceivedReturn;
                _FRI.Dispose();
            }
            // Closing unhooks the client's handlers; IPList is emptied, so the server names must
            // be loaded again before a later Start.
            EnabledClient(false);
            IPList.Clear();
        }

        /// <summary>
        /// 連線到下單主機
        /// </summary>
        private void EnabledClient(bool bolEnabled)
        {
            // true dials ServerIP:Port on a fresh client; false closes the current client and
            // detaches this object's four handlers from it.
            try
            {
                if (bolEnabled)
                {
                    // A blank address makes the enable call do nothing and leaves the earlier
                    // client in the field.
                    if (ServerIP.Trim() == "") return;
                    // A new client per connect means handlers from a closed client never fire into
                    // this object once they are detached.
                    _FTradeAPClient = new zendavex.tool.TcpClient();
                    _FTradeAPClient.Error += _FTradeAPClient_Error;
                    _FTradeAPClient.Disconnected += _FTradeAPClient_Disconnected;
                    _FTradeAPClient.Received += _FTradeAPClient_Received;
                    _FTradeAPClient.connected += _FTradeAPClient_connected;
                    // int.Parse of a non-numeric Port throws here, and the catch below only logs
                    // it.
                    _FTradeAPClient.Connect(ServerIP, int.Parse(Port));
                }
                else
                {
                    if (_FTradeAPClient != null)
                    {
                        // The client is closed first and unhooked after; the field keeps pointing
                        // at the closed instance until the next enable.
                        _FTradeAPClient.Close();
                        _FTradeAPClient.Error -= _FTradeAPClient_Error;
                        _FTradeAPClient.Disconnected -= _FTradeAPClient_Disconnected;
                        _FTradeAPClient.Received -= _FTradeAPClient_Received;
                        _FTradeAPClient.connected -= _FTradeAPClient_connected;
                    }
                }
            }
            catch (Exception e)
            {
                // Connect and close failures are only logged; no event tells the caller.
                logProvider.Log("FTradeLog", "enabledFTradeAPClient" + e.Message + "/" + e.Source + "/" + e.StackTrace);
            }
        }

        /// <summary>
        /// Socket errors go to the log with the server address but not to OnError.
        /// </summary>
        void _FTradeAPClient_Error(zendavex.tool.TcpClient s, string msg)
        {
            logProvider.Log("FTradeLog", ServerIP + ":" + Port + "錯誤" + msg);
        }

        void _FTradeAPClient_Disconnected(zendavex.tool.TcpClient s)
        {
            try
            {
                // The first disconnect starts the clock. Worked example with intervalSeconds 30:
                // after a connect, a disconnect at second 1000 sets the clock to 1000 and reports
                // nothing (0 is not above 30). A reconnect and a disconnect at 1040 report (40 >
                // 30) and reset the clock to 1040. A further disconnect at 1050 is silent because
                // the status is already true.
                if (lastDisconnectSeconds == 0)
                {
                    lastDisconnectSeconds = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                }
                // The disconnect error is raised only once per outage: the last status must have
                // been connected, and more than RENVORIO.intervalSeconds must have passed since
                // the last report. The timer starts at the first disconnect; it counts seconds from
                // DateTime.Now.Ticks, so a difference across midnight stays positive.
                if (DateTime.Now.Ticks / TimeSpan.TicksPerSecond - lastDisconnectSeconds > RENVORIO.intervalSeconds && !lastDisConnectStatus)
                {
                    OnError("外期交易連線已關閉" + ServerIP + ":" + Port);
                    lastDisconnectSeconds = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                    lastDisConnectStatus = true;
                }
                // The connection flag and OnDisconnected are updated on every disconnect, whether
                // or not OnError was raised.
                isConnected = false;
                if (OnDisconnected != null) OnDisconnected();
            }
            catch (Exception e)
            {
                logProvider.Log("FTradeLog", "_FTradeAPClient_Disconnected" + e.Message + "/" + e.Source + "/" + e.StackTrace);
            }
        }

        /// <summary>
        /// Runs when the socket opens: it marks the link up, tells subscribers and then sends the
        /// codec's encoded connect message.
        /// </summary>
        void _FTradeAPClient_connected(zendavex.tool.TcpClient s)
        {
            try
            {
                isConnected = true;
                // Clearing the status arms the disconnect handler to report the next outage.
                lastDisConnectStatus = false;
                if (OnConnected != null) OnConnected();
                byte[] mesByte = zendavex.trade.SocketRaw.EncodeData(_FRI.CombineConnect());
                _FTradeAPClient.Send(mesByte);
                logProvider.Log("FTradeLog", "交易連線成功" + ServerIP + ":" + Port);
            }
            catch (Exception e)
            {
                logProvider.Log("FTradeLog", "_FTradeAPClient_connected" + e.Message + "/" + e.Source + "/" + e.StackTrace);
            }
        }

        /// <summary>
        /// Handles every incoming frame: it logs the frame, completes the handshake and records
        /// order latency. The decoded business data reaches callers through _FRI's ReceivedReturn,
        /// not from this method.
        /// </summary>
        void _FTradeAPClient_Received(zendavex.tool.TcpClient s, byte[] buffer)
        {
            string t1EE;
            try
            {
                // Arrival time of this frame; it becomes the fifth column of the FOrderTime line.
                t1EE = Date.NowTime().ToString("HH:mm:ss.fff");
                // Any frame, keep-alives included, marks the link as up.
                isConnected = true;
                // Alive frames are used as they are; any other frame is passed to _FRI.Received,
                // and the returned bytes are used only for the log line and for the exec-type and
                // byte checks below.
                byte[] byts = buffer[0] == zendavex.trade.SocketRaw.Alive ? buffer : _FRI.Received(buffer);
                byte[] headerbyts = new byte[zendavex.trade.SocketRaw.HEADER_LENGTH];
                // The header is read from the raw buffer, not from the decoded bytes; a buffer
                // shorter than HEADER_LENGTH makes Array.Copy throw, and the catch only logs it.
                Array.Copy(buffer, 0, headerbyts, 0, zendavex.trade.SocketRaw.HEADER_LENGTH);
                zendavex.trade.SocketRaw.FAccountHeader h = new zendavex.trade.SocketRaw.FAccountHeader();
                zendavex.trade.SocketRaw.ParserStruct<zendavex.trade.SocketRaw.FAccountHeader>.ByteArrayToStructure(headerbyts, ref h);
                string sFUNCTION = Encoding.ASCII.GetString(h.FUNCTION);
                string sRetCode = Encoding.ASCII.GetString(h.RETURNCODE).Trim();
                // A header with no SEQ bytes gives an empty key, which matches no timing entry.
                string sSEQ = h.SEQ != null ? Encoding.ASCII.GetString(h.SEQ).Trim() : "";
                string sKey = sSEQ;
                logProvider.Log("FTradeLog", "Reply:" + sKey + Encoding.Default.GetString(byts));
                // The branch depends on the first raw byte: the Connected marker or the character
                // '0'. Any other first byte does nothing beyond the log line above.
                switch (buffer[0])
                {
                    case zendavex.trade.SocketRaw.Connected:
                        // The encoded acknowledgement is stored on the client as its handshake
                        // buffer, and then one subscription frame per account row is sent. With
                        // two rows in OrderSettingData, two frames go out after one handshake.
                        _FTradeAPClient.HandShakeBuffer = zendavex.trade.SocketRaw.EncodeData(_FRI.CombineAck());
                        foreach (CustomerRow myROW in userInfo.OrderSettingData.Values)
                        {
                            // Each subscription key is "F00" followed by the row's trimmed
                            // company, together with the trimmed customer id, an empty string and
                            // "*".
                            byte[] subbyte = _FRI.SU1("F00" + myROW.Company.Trim(), myROW.CustomerId.Trim(), "", "*");
                            subbyte = zendavex.trade.SocketRaw.EncodeData(subbyte);
                            _FTradeAPClient.Send(subbyte);
                        }
                        break;
                    case (int)'0':
                        // A nonzero return code is reported with the sequence and stops handling
                        // of this frame, so no latency line is written.
                        if (sRetCode != "0")
                        {
                            OnError("SEQ:" + sSEQ + "外期中台處理錯誤:" + sRetCode);
                            return;
                        }
                        // Only sequences sent by this instance have timing entries; replies for
                        // other orders skip the latency step.
                        if (timeBySeq.ContainsKey(sKey.Trim()))
                        {
                            // An exec type of "1" or "2" counts as a fill and anything else as a
                            // reply. Of the replies, only those whose decoded byte at offset 51 is
                            // the character '1' or '2' produce a latency line.
                            string sExecType = global::RENVORIO.Common.FFuture.getExecType(byts);
                            string sType = (sExecType == "1" || sExecType == "2") ? "Fill" : "Reply";
                            if (sType == "Reply")
                            {
                                if (byts[51] == '1' || byts[51] == '2')
                                {
                                    OrderTime t = timeBySeq[sKey.Trim()];
                                    // Tab-separated columns: sequence, entry time, time before
                                    // send, time after send, this frame's arrival, the EventBegin
                                    // stamp (empty unless _FRI_ReceivedReturn has set it for this
                                    // sequence) and the time of writing.
                                    logProvider.Log("FOrderTime", sKey + "\t" + t.T1B + "\t" + t.T1SB + "\t" + t.T1E + "\t" + t1EE + "\t" + t.EventBegin + "\t" + Date.NowTime().ToString("HH:mm:ss.fff"));
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                logProvider.Log("FTradeLog", "_FTradeAPClient_Received" + e.Message + "/" + e.Source + "/" + e.StackTrace);
            }
        }

        /// <summary>
        /// Turns each decoded record from the codec into caller events. Any action other than
        /// ReceivedOrder produces a ReplyData from ReplyDr; ReceivedMatchReply also produces a
        /// MatchData from ReplyMatchDr.
        /// </summary>
        void _FRI_ReceivedReturn(global::RENVORIO.Common.ReceivedReturnEventArgs e)
        {
            try
            {
                string T1ET = Date.NowTime().ToString("yyyyMMdd HH:mm:ss.fff");
                // Because ReceivedMatchReply also passes this test, a match reply raises OnReply
                // before OnMatch.
                if (e.ReceiveAcion != global::RENVORIO.Common.ReceivedAcion.ReceivedOrder)
                {
                    ReplyData r = new ReplyData();
                    r.INVESTORACNO = e.ReplyObject.ReplyDr["INVESTORACNO"].ToString();
                    // An account not in userInfo raises OnError and returns, so neither OnReply
                    // nor OnMatch fires for that record.
                    if (!CheckACTNO(r.INVESTORACNO)) return;
                    r.TRADEDATE = e.ReplyObject.ReplyDr["TRADEDATE"].ToString();
                    r.ORDERNO = e.ReplyObject.ReplyDr["ORDERNO"].ToString();
                    r.ORDERTIME = e.ReplyObject.ReplyDr["ORDERTIME"].ToString();
                    r.BROKERID = e.ReplyObject.ReplyDr["BROKERID"].ToString();
                    r.SUBACT = e.ReplyObject.ReplyDr["SUBACT"].ToString();
                    r.BS = e.ReplyObject.ReplyDr["BS"].ToString();
                    r.PRODUCTKIND = e.ReplyObject.ReplyDr["PRODUCTKIND"].ToString();
                    r.EXCHANGE = e.ReplyObject.ReplyDr["EXCHANGE"].ToString();
                    r.SYMBOL1 = e.ReplyObject.ReplyDr["SYMBOL1"].ToString();
                    r.MATURITYMONTHYEAR1 = e.ReplyObject.ReplyDr["MATURITYMONTHYEAR1"].ToString();
                    r.PUTORCALL1 = e.ReplyObject.ReplyDr["PUTORCALL1"].ToString();
                    r.STRIKEPRICE1 = e.ReplyObject.ReplyDr["STRIKEPRICE1"].ToString();
                    r.SIDE1 = e.ReplyObject.ReplyDr["SIDE1"].ToString();
                    r.SYMBOL2 = e.ReplyObject.ReplyDr["SYMBOL2"].ToString();
                    r.MATURITYMONTHYEAR2 = e.ReplyObject.ReplyDr["MATURITYMONTHYEAR2"].ToString();
                    r.PUTORCALL2 = e.ReplyObject.ReplyDr["PUTORCALL2"].ToString();
                    r.STRIKEPRICE2 = e.ReplyObject.ReplyDr["STRIKEPRICE2"].ToString();
                    r.SIDE2 = e.ReplyObject.ReplyDr["SIDE2"].ToString();
                    r.PRICE = decimal.Parse(e.ReplyObject.ReplyDr["PRICE"].ToString());
                    r.STOPPRICE = decimal.Parse(e.ReplyObject.ReplyDr["STOPPRICE"].ToString());
                    r.ORDERQTY = int.Parse(e.ReplyObject.ReplyDr["ORDERQTY"].ToString());
                    r.MATCHQTY = int.Parse(e.ReplyObject.ReplyDr["MATCHQTY"].ToString());
                    r.NOMATCHQTY = int.Parse(e.ReplyObject.ReplyDr["NOMATCHQTY"].ToString());
                    r.DELQTY = int.Parse(e.ReplyObject.ReplyDr["DELQTY"].ToString());
                    r.STATUSCODE = e.ReplyObject.ReplyDr["STATUSCODE"].ToString();
                    r.ORDERSTATUS = e.ReplyObject.ReplyDr["ORDERSTATUS"].ToString();
                    r.NETWORKID = e.ReplyObject.ReplyDr["NETWORKID"].ToString();
                    r.TIMEINFORCE = e.ReplyObject.ReplyDr["TIMEINFORCE"].ToString();
                    r.OPENCLOSE = e.ReplyObject.ReplyDr["OPENCLOSE"].ToString();
                    r.ORDERTYPE = e.ReplyObject.ReplyDr["ORDERTYPE"].ToString();
                    r.EXPIREDATE = e.ReplyObject.ReplyDr["EXPIREDATE"].ToString();
                    r.DTRADE = e.ReplyObject.ReplyDr["DTRADE"].ToString();
                    r.MDATE = e.ReplyObject.ReplyDr["MDATE"].ToString();
                    r.SEQ = e.ReplyObject.ReplyDr["SEQ"].ToString();
                    r.SOURCECODE = e.ReplyObject.ReplyDr["SOURCECODE"].ToString();
                    // NOTE is the part of the raw Data before the first character 1; Data with no
                    // such character is used whole.
                    r.NOTE = e.ReplyObject.Data.Split((char)1)[0];
                    // When the record carries a match row, its price, quantity and ids fill the
                    // last-fill fields, which otherwise stay at zero and empty.
                    if (e.ReplyObject.ReplyMatchDr != null)
                    {
                        r.LASTMATCHPRICE = decimal.Parse(e.ReplyObject.ReplyMatchDr["MATCHPRICE"].ToString());
                        r.LASTMATCHQTY = int.Parse(e.ReplyObject.ReplyMatchDr["MATCHQTY"].ToString());
                        r.LASTEXECID = e.ReplyObject.ReplyMatchDr["EXECID"].ToString();
                        r.LASTORDEXECID = e.ReplyObject.ReplyMatchDr["ORDEXECID"].ToString();
                    }
                    // OrderTime is a class, so stamping EventBegin on the looked-up instance
                    // updates the stored entry that the received handler logs later. The key here
                    // is NewSeq, trimmed like the keys stored by Order.
                    if (timeBySeq.ContainsKey(e.ReplyObject.NewSeq.Trim()))
                    {
                        OrderTime t = timeBySeq[e.ReplyObject.NewSeq.Trim()];
                        t.EventBegin = Date.NowTime().ToString("HH:mm:ss.fff");
                    }
                    if (OnReply != null) OnReply(r);
                }
                // Runs after the reply block and reads ReplyMatchDr without a null check, so it
                // relies on a match reply always having a match row.
                if (e.ReceiveAcion == global::RENVORIO.Common.ReceivedAcion.ReceivedMatchReply)
                {
                    MatchData m = new MatchData();
                    m.INVESTORACNO = e.ReplyObject.ReplyMatchDr["INVESTORACNO"].ToString();
                    if (!CheckACTNO(m.INVESTORACNO)) return;
                    m.TRADEDATE = e.ReplyObject.ReplyMatchDr["TRADEDATE"].ToString();
                    m.ORDERNO = e.ReplyObject.ReplyMatchDr["ORDERNO"].ToString();
                    m.MATCHTIME = e.ReplyObject.ReplyMatchDr["MATCHTIME"].ToString();
                    m.BROKERID = e.ReplyObject.ReplyMatchDr["BROKERID"].ToString();
                    m.SUBACT = e.ReplyObject.ReplyMatchDr["SUBACT"].ToString();
                    m.BS = e.ReplyObject.ReplyMatchDr["BS"].ToString();
                    m.PRODUCTKIND = e.ReplyObject.ReplyMatchDr["PRODUCTKIND"].ToString();
                    m.EXCHANGE = e.ReplyObject.ReplyMatchDr["EXCHANGE"].ToString();
                    m.SYMBOL1 = e.ReplyObject.ReplyMatchDr["SYMBOL1"].ToString();
                    m.MATURITYMONTHYEAR1 = e.ReplyObject.ReplyMatchDr["MATURITYMONTHYEAR1"].ToString();
                    m.PUTORCALL1 = e.ReplyObject.ReplyMatchDr["PUTORCALL1"].ToString();
                    m.STRIKEPRICE1 = e.ReplyObject.ReplyMatchDr["STRIKEPRICE1"].ToString();
                    m.SIDE1 = e.ReplyObject.ReplyMatchDr["SIDE1"].ToString();
                    m.MATCHPRICE = decimal.Parse(e.ReplyObject.ReplyMatchDr["MATCHPRICE"].ToString());
                    m.MATCHQTY = int.Parse(e.ReplyObject.ReplyMatchDr["MATCHQTY"].ToString());
                    m.SYMBOL2 = e.ReplyObject.ReplyMatchDr["SYMBOL2"].ToString();
                    m.MATURITYMONTHYEAR2 = e.ReplyObject.ReplyMatchDr["MATURITYMONTHYEAR2"].ToString();
                    m.PUTORCALL2 = e.ReplyObject.ReplyMatchDr["PUTORCALL2"].ToString();
                    m.STRIKEPRICE2 = e.ReplyObject.ReplyMatchDr["STRIKEPRICE2"].ToString();
                    m.SIDE2 = e.ReplyObject.ReplyMatchDr["SIDE2"].ToString();
                    m.PRICE1 = decimal.Parse(e.ReplyObject.ReplyMatchDr["PRICE1"].ToString());
                    m.PRICE2 = decimal.Parse(e.ReplyObject.ReplyMatchDr["PRICE2"].ToString());
                    m.EXECID = e.ReplyObject.ReplyMatchDr["EXECID"].ToString();
                    m.ORDEXECID = e.ReplyObject.ReplyMatchDr["ORDEXECID"].ToString();
                    m.NETWORKID = e.ReplyObject.ReplyMatchDr["NETWORKID"].ToString();
                    m.OPENCLOSE = e.ReplyObject.ReplyMatchDr["OPENCLOSE"].ToString();
                    // The match's NOTE comes from the same split of Data as the reply's NOTE.
                    m.NOTE = e.ReplyObject.Data.Split((char)1)[0];
                    if (OnMatch != null) OnMatch(m);
                }
                
            }
            catch (Exception ex)
            {
                // Parse or column errors in a record are only logged; callers get no event for
                // that record.
                logProvider.Log("FTradeLog", "_FRI_ReceivedReturn" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }
        /// <summary>
        /// The account filter for every request and live record: true only when the trimmed number
        /// is a key in OrderSettingData. Otherwise OnError gets the untrimmed number with the
        /// refusal text. A null number throws at Trim and the caller's catch handles it.
        /// </summary>
        private bool CheckACTNO(string ACTNO)
        {
            if (userInfo.OrderSettingData.ContainsKey(ACTNO.Trim()))
                return true;
            else
            {
                OnError(ACTNO + "該帳號不允許操作!");
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Timestamps for one sent request, as HH:mm:ss.fff strings: entry, before send and after
        /// send are fixed at construction, and EventBegin is filled later by _FRI_ReceivedReturn.
        /// </summary>
        private class OrderTime
        {
            public string T1B = "";
            public string T1SB = "";
            public string T1E = "";
            public string EventBegin="";
            public OrderTime(string begintime, string sendbegin, string endtime) { T1B = begintime; T1SB = sendbegin; T1E = endtime; }
        }
        #region class
        /// <summary>
        /// Input to ReplaceOrder. AutoDual exposes a dual COM interface, so these properties can
        /// also be set from COM clients.
        /// </summary>
        [ClassInterface(ClassInterfaceType.AutoDual)]
        [ComVisible(true)]
        public class ReplaceObject
        {
            private ReplaceTypeEnum _ReplaceType;
            public ReplaceTypeEnum ReplaceType { get { return _ReplaceType; } set { _ReplaceType = value; } }
            private string _ACTNO = "";
            public string ACTNO
            {
                get { return _ACTNO; }
                set { _ACTNO = value; }
            }
            private string _ORDERNO = "";
            public string ORDERNO
            {
                get { return _ORDERNO; }
                set { _ORDERNO = value; }
            }
            private int _ORDERQTY = 0;
            /// <summary>
            /// Defaults are a limit order at price 0 and quantity 0, which only suits a cancel
            /// unless the caller sets them.
            /// </summary>
            private OrderTypeEnum _ORDERTYPE = OrderTypeEnum.Limit;
            private decimal _PRICE = 0;
            private decimal _STOPPRICE = 0;
            public OrderTypeEnum ORDERTYPE
            {
                get { return _ORDERTYPE; }
                set { _ORDERTYPE = value; }
            }
            public decimal PRICE
            {
                get { return _PRICE; }
                set { _PRICE = value; }
            }
            public decimal STOPPRICE
            {
                get { return _STOPPRICE; }
                set { _STOPPRICE = value; }
            }
            public int ORDERQTY
            {
                get { return _ORDERQTY; }
                set { _ORDERQTY = value; }
            }
            private string _NOTE = "";
            public string NOTE
            {
                get { return _NOTE; }
                set { _NOTE = value; }
            }
        }
        /// <summary>
        /// Input to Order. String fields start empty and must be set by the caller; Order refuses
        /// empty EXCHANGE, SYMBOL or MATURITYMONTHYEAR.
        /// </summary>
        [ClassInterface(ClassInterfaceType.AutoDual)]
        [ComVisible(true)]
        public class OrderObject
        {
            private string _ACTNO = "";
            public string ACTNO
            {
                get { return _ACTNO; }
                set { _ACTNO = value; }
            }
            private string _SUBACTNO = "";
            public string SUBACTNO
            {
                get { return _SUBACTNO; }
                set { _SUBACTNO = value; }
            }
            private string _EXCHANGE = "";
            public string EXCHANGE
            {
                get { return _EXCHANGE; }
                set { _EXCHANGE = value; }
            }
            private string _SYMBOL = "";
            public string SYMBOL
            {
                get { return _SYMBOL; }
                set { _SYMBOL = value; }
            }
            private string _MATURITYMONTHYEAR = "";
            public string MATURITYMONTHYEAR
            {
                get { return _MATURITYMONTHYEAR; }
                set { _MATURITYMONTHYEAR = value; }
            }
            /// <summary>
            /// None is sent as an empty put/call code, and with Future in leg one a single-leg
            /// order gets product kind "1".
            /// </summary>
            private CPEnum _PUTORCALL = CPEnum.None;
            public CPEnum PUTORCALL { get { return _PUTORCALL; } set { _PUTORCALL = value; } }
            private decimal _STRIKEPRICE = 0;
            public decimal STRIKEPRICE
            {
                get { return _STRIKEPRICE; }
                set { _STRIKEPRICE = value; }
            }
            private string _SYMBOL2 = "";
            public string SYMBOL2
            {
                get { return _SYMBOL2; }
                set { _SYMBOL2 = value; }
            }
            private string _MATURITYMONTHYEAR2 = "";
            public string MATURITYMONTHYEAR2
            {
                get { return _MATURITYMONTHYEAR2; }
                set { _MATURITYMONTHYEAR2 = value; }
            }
            private CPEnum _PUTORCALL2 = CPEnum.None;
            public CPEnum PUTORCALL2 { get { return _PUTORCALL2; } set { _PUTORCALL2 = value; } }
            private decimal _STRIKEPRICE2 = 0;
            public decimal STRIKEPRICE2
            {
                get { return _STRIKEPRICE2; }
                set { _STRIKEPRICE2 = value; }
            }
            /// <summary>
            /// These and the other enum fields below start at 0, which is not one of their named
            /// codes, so an unset side casts to the character 0 in the record.
            /// </summary>
            private SideEnum _SIDE1;
            private SideEnum _SIDE2;
            public SideEnum SIDE1 { get { return _SIDE1; } set { _SIDE1 = value; } }
            public SideEnum SIDE2 { get { return _SIDE2; } set { _SIDE2 = value; } }
            private SideEnum _BS;
            public SideEnum BS { get { return _BS; } set { _BS = value; } }
            private OrderTypeEnum _ORDERTYPE;
            public OrderTypeEnum ORDERTYPE { get { return _ORDERTYPE; } set { _ORDERTYPE = value; } }
            private decimal _PRICE = 0;
            public decimal PRICE
            {
                get { return _PRICE; }
                set { _PRICE = value; }
            }
            private decimal _STOPPRICE = 0;
            public decimal STOPPRICE
            {
                get { return _STOPPRICE; }
                set { _STOPPRICE = value; }
            }
            private int _ORDERQTY = 0;
            public int ORDERQTY
            {
                get { return _ORDERQTY; }
                set { _ORDERQTY = value; }
            }
            private TimeInForceEnum _TIMEINFORCE;
            private OpenCloseEnum _OPENCLOSE;
            private DayTradeEnum _DTRADE;
            public TimeInForceEnum TIMEINFORCE { get { return _TIMEINFORCE; } set { _TIMEINFORCE = value; } }
            public OpenCloseEnum OPENCLOSE { get { return _OPENCLOSE; } set { _OPENCLOSE = value; } }
            /// <summary>
            /// Logged by Order along with the other fields.
            /// </summary>
            public DayTradeEnum DTRADE { get { return _DTRADE; } set { _DTRADE = value; } }
            private string _NOTE = "";
            public string NOTE
            {
                get { return _NOTE; }
                set { _NOTE = value; }
            }
        }
        /// <summary>
        /// Order state as delivered by OnReply and OnQueryReply: strikes are kept as text, prices
        /// as decimal and quantities as int, parsed from the source row.
        /// </summary>
        [ClassInterface(ClassInterfaceType.AutoDual)]
        [ComVisible(true)]
        public class ReplyData
        {
            private string _TRADEDATE = "";
            private string _ORDERNO = "";
            private string _ORDERTIME = "";
            private string _BROKERID = "";
            private string _INVESTORACNO = "";
            private string _SUBACT = "";
            private string _BS = "";
            private string _PRODUCTKIND = "";
            private string _EXCHANGE = "";
            private string _SYMBOL1 = "";
            private string _MATURITYMONTHYEAR1 = "";
            private string _PUTORCALL1 = "";
            private string _STRIKEPRICE1 = "";
            private string _SIDE1 = "";
            private string _SYMBOL2 = "";
            private string _MATURITYMONTHYEAR2 = "";
            private string _PUTORCALL2 = "";
            private string _STRIKEPRICE2 = "";
            private string _SIDE2 = "";
            private decimal _PRICE = 0;
            private decimal _STOPPRICE = 0;
            private int _ORDERQTY = 0;
            private int _MATCHQTY = 0;
            private int _NOMATCHQTY = 0;
            private int _DELQTY = 0;
            private string _STATUSCODE = "";
            private string _ORDERSTATUS = "";
            private string _NETWORKID = "";
            private string _TIMEINFORCE = "";
            private string _OPENCLOSE = "";
            private string _ORDERTYPE = "";
            private string _EXPIREDATE = "";
            private string _DTRADE = "";
            private string _MDATE = "";
            private string _SEQ = "";
            private string _SOURCECODE = "";
            private string _NOTE = "";
            private string _LASTEXECID = "";
            private string _LASTORDEXECID = "";
            private decimal _LASTMATCHPRICE = 0;
            private int _LASTMATCHQTY = 0;
            public string TRADEDATE { get { return _TRADEDATE; } set { _TRADEDATE = value; } }
            public string ORDERNO { get { return _ORDERNO; } set { _ORDERNO = value; } }
            public string ORDERTIME { get { return _ORDERTIME; } set { _ORDERTIME = value; } }
            public string BROKERID { get { return _BROKERID; } set { _BROKERID = value; } }
            public string INVESTORACNO { get { return _INVESTORACNO; } set { _INVESTORACNO = value; } }
            public string SUBACT { get { return _SUBACT; } set { _SUBACT = value; } }
            public string BS { get { return _BS; } set { _BS = value; } }
            public string PRODUCTKIND { get { return _PRODUCTKIND; } set { _PRODUCTKIND = value; } }
            public string EXCHANGE { get { return _EXCHANGE; } set { _EXCHANGE = value; } }
            public string SYMBOL1 { get { return _SYMBOL1; } set { _SYMBOL1 = value; } }
            public string MATURITYMONTHYEAR1 { get { return _MATURITYMONTHYEAR1; } set { _MATURITYMONTHYEAR1 = value; } }
            public string PUTORCALL1 { get { return _PUTORCALL1; } set { _PUTORCALL1 = value; } }
            public string STRIKEPRICE1 { get { return _STRIKEPRICE1; } set { _STRIKEPRICE1 = value; } }
            public string SIDE1 { get { return _SIDE1; } set { _SIDE1 = value; } }
            public string SYMBOL2 { get { return _SYMBOL2; } set { _SYMBOL2 = value; } }
            public string MATURITYMONTHYEAR2 { get { return _MATURITYMONTHYEAR2; } set { _MATURITYMONTHYEAR2 = value; } }
            public string PUTORCALL2 { get { return _PUTORCALL2; } set { _PUTORCALL2 = value; } }
            public string STRIKEPRICE2 { get { return _STRIKEPRICE2; } set { _STRIKEPRICE2 = value; } }
            public string SIDE2 { get { return _SIDE2; } set { _SIDE2 = value; } }
            public decimal PRICE { get { return _PRICE; } set { _PRICE = value; } }
            public decimal STOPPRICE { get { return _STOPPRICE; } set { _STOPPRICE = value; } }
            public int ORDERQTY { get { return _ORDERQTY; } set { _ORDERQTY = value; } }
            public int MATCHQTY { get { return _MATCHQTY; } set { _MATCHQTY = value; } }
            public int NOMATCHQTY { get { return _NOMATCHQTY; } set { _NOMATCHQTY = value; } }
            public int DELQTY { get { return _DELQTY; } set { _DELQTY = value; } }
            public string STATUSCODE { get { return _STATUSCODE; } set { _STATUSCODE = value; } }
            public string ORDERSTATUS { get { return _ORDERSTATUS; } set { _ORDERSTATUS = value; } }
            public string NETWORKID { get { return _NETWORKID; } set { _NETWORKID = value; } }
            public string TIMEINFORCE { get { return _TIMEINFORCE; } set { _TIMEINFORCE = value; } }
            public string OPENCLOSE { get { return _OPENCLOSE; } set { _OPENCLOSE = value; } }
            public string ORDERTYPE { get { return _ORDERTYPE; } set { _ORDERTYPE = value; } }
            public string EXPIREDATE { get { return _EXPIREDATE; } set { _EXPIREDATE = value; } }
            public string DTRADE { get { return _DTRADE; } set { _DTRADE = value; } }
            public string MDATE { get { return _MDATE; } set { _MDATE = value; } }
            public string SEQ { get { return _SEQ; } set { _SEQ = value; } }
            public string SOURCECODE { get { return _SOURCECODE; } set { _SOURCECODE = value; } }
            public string NOTE { get { return _NOTE; } set { _NOTE = value; } }
            /// <summary>
            /// Filled only when a live reply carries a match row; query results leave these at zero
            /// and empty.
            /// </summary>
            public decimal LASTMATCHPRICE { get { return _LASTMATCHPRICE; } set { _LASTMATCHPRICE = value; } }
            public int LASTMATCHQTY { get { return _LASTMATCHQTY; } set { _LASTMATCHQTY = value; } }
            public string LASTEXECID { get { return _LASTEXECID; } set { _LASTEXECID = value; } }
            public string LASTORDEXECID { get { return _LASTORDEXECID; } set { _LASTORDEXECID = value; } }
        }
        /// <summary>
        /// A single fill as delivered by OnMatch and OnQueryMatch; PRICE1 and PRICE2 are read from
        /// separate columns next to MATCHPRICE.
        /// </summary>
        [ClassInterface(ClassInterfaceType.AutoDual)]
        [ComVisible(true)]
        public class MatchData
        {
            private string _TRADEDATE = "";
            private string _ORDERNO = "";
            private string _MATCHTIME = "";
            private string _BROKERID = "";
            private string _INVESTORACNO = "";
            private string _SUBACT = "";
            private string _BS = "";
            private string _PRODUCTKIND = "";
            private string _EXCHANGE = "";
            private string _SYMBOL1 = "";
            private string _MATURITYMONTHYEAR1 = "";
            private string _PUTORCALL1 = "";
            private string _STRIKEPRICE1 = "";
            private string _SIDE1 = "";
            private decimal _MATCHPRICE = 0;
            private int _MATCHQTY = 0;
            private string _SYMBOL2 = "";
            private string _MATURITYMONTHYEAR2 = "";
            private string _PUTORCALL2 = "";
            private string _STRIKEPRICE2 = "";
            private string _SIDE2 = "";
            private decimal _PRICE1 = 0M;
            private decimal _PRICE2 = 0M;
            private string _EXECID = "";
            private string _ORDEXECID = "";
            private string _NETWORKID = "";
            private string _OPENCLOSE = "";
            private string _NOTE = "";
            private string _EXECTRANSTYPE = "";
            public string TRADEDATE { get { return _TRADEDATE; } set { _TRADEDATE = value; } }
            public string ORDERNO { get { return _ORDERNO; } set { _ORDERNO = value; } }
            public string MATCHTIME { get { return _MATCHTIME; } set { _MATCHTIME = value; } }
            public string BROKERID { get { return _BROKERID; } set { _BROKERID = value; } }
            public string INVESTORACNO { get { return _INVESTORACNO; } set { _INVESTORACNO = value; } }
            public string SUBACT { get { return _SUBACT; } set { _SUBACT = value; } }
            public string BS { get { return _BS; } set { _BS = value; } }
            public string PRODUCTKIND { get { return _PRODUCTKIND; } set { _PRODUCTKIND = value; } }
            public string EXCHANGE { get { return _EXCHANGE; } set { _EXCHANGE = value; } }
            public string SYMBOL1 { get { return _SYMBOL1; } set { _SYMBOL1 = value; } }
            public string MATURITYMONTHYEAR1 { get { return _MATURITYMONTHYEAR1; } set { _MATURITYMONTHYEAR1 = value; } }
            public string PUTORCALL1 { get { return _PUTORCALL1; } set { _PUTORCALL1 = value; } }
            public string STRIKEPRICE1 { get { return _STRIKEPRICE1; } set { _STRIKEPRICE1 = value; } }
            public string SIDE1 { get { return _SIDE1; } set { _SIDE1 = value; } }
            public decimal MATCHPRICE { get { return _MATCHPRICE; } set { _MATCHPRICE = value; } }
            public int MATCHQTY { get { return _MATCHQTY; } set { _MATCHQTY = value; } }
            public string SYMBOL2 { get { return _SYMBOL2; } set { _SYMBOL2 = value; } }
            public string MATURITYMONTHYEAR2 { get { return _MATURITYMONTHYEAR2; } set { _MATURITYMONTHYEAR2 = value; } }
            public string PUTORCALL2 { get { return _PUTORCALL2; } set { _PUTORCALL2 = value; } }
            public string STRIKEPRICE2 { get { return _STRIKEPRICE2; } set { _STRIKEPRICE2 = value; } }
            public string SIDE2 { get { return _SIDE2; } set { _SIDE2 = value; } }
            public decimal PRICE1 { get { return _PRICE1; } set { _PRICE1 = value; } }
            public decimal PRICE2 { get { return _PRICE2; } set { _PRICE2 = value; } }
            public string EXECID { get { return _EXECID; } set { _EXECID = value; } }
            public string ORDEXECID { get { return _ORDEXECID; } set { _ORDEXECID = value; } }
            public string NETWORKID { get { return _NETWORKID; } set { _NETWORKID = value; } }
            public string OPENCLOSE { get { return _OPENCLOSE; } set { _OPENCLOSE = value; } }
            public string NOTE { get { return _NOTE; } set { _NOTE = value; } }
        }
        /// <summary>
        /// Result of a send attempt: ISSEND true with a SEQ means the frame went out, while a
        /// refusal sets ERRORCODE and ERRORMSG and leaves ISSEND false. An exception leaves
        /// ERRORCODE empty.
        /// </summary>
        public class ORDERRESULT
        {
            private string _ERRORCODE = "";
            public string ERRORCODE { get { return _ERRORCODE; } set { _ERRORCODE = value; } }
            private string _ERRORMSG = "";
            public string ERRORMSG { get { return _ERRORMSG; } set { _ERRORMSG = value; } }
            private string _NOTE = "";
            public string NOTE { get { return _NOTE; } set { _NOTE = value; } }
            private string _SEQ = "";
            public string SEQ { get { return _SEQ; } set { _SEQ = value; } }
            private bool _ISSEND = false;
            public bool ISSEND { get { return _ISSEND; } set { _ISSEND = value; } }
        }
        #endregion
    }
}
