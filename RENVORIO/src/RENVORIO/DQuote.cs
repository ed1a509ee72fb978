/*
 * Connects a quote client to a market-data server and turns its '@'-separated text messages into
 * .NET events and snapshot objects. Start builds the logs and opens the client, SetServerByName or
 * SetServerByIP picks the server and reconnects, and Stop closes everything and clears the server
 * list and registrations. Live messages enter through _SQuotaAPI_FQuotaData and
 * parseMarketInfoData, which picks an event by the two-character head. GetLastDataTrade and
 * GetLastDataBidOffer send a query and block on a ManualResetEvent that the callback thread sets.
 * All public calls do nothing until Start has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows.Forms;
using System.Reflection;
using System.Data;
using System.Threading;
using zendavex.tool;

namespace RENVORIO
{
    public class DQuote 
    {
       

        /// <summary>
        /// Created by Start only when LogPath is not empty, and disposed by Stop; it stays null
        /// when LogPath is empty.
        /// </summary>
        private LogProvider logProvider = null;

       
        /// <summary>
        /// Set true by _SQuotaAPI_Connected, and set false by _SQuotaAPI_Disconnected and whenever
        /// the client is closed.
        /// </summary>
        private bool isConnected;
        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
        }
        /// <summary>
        /// One list holds the plain items, the index kinds and the high-low items. It is locked on
        /// itself in the register methods, and its Count is the figure RegItem checks against
        /// userInfo.dquotecounts.
        /// </summary>
        List<string> _regItems = new List<string>();
        /// <summary>
        /// Written only by SetServerByIP; a blank ServerIP makes EnabledClient(true) return without
        /// connecting.
        /// </summary>
        internal string ServerIP = "";
        internal string Port = "";
        public string Server
        {
            get
            {
                if (IPList.Count == 0) return "";
                // Returns the first key whose array holds nothing but ServerIP and Port. For
                // example, with ServerIP "h1" and Port "9000", an entry {"h1","9000"} matches.
                // When no entry matches, the key of the default pair, null, is returned.
                return IPList.FirstOrDefault(x => (x.Value).Except(new string[] { ServerIP, Port }).Count() == 0).Key;
            }
        }
        /// <summary>
        /// Maps a server name to {ip, port}; SetServerByName reads index 0 as the IP and index 1 as
        /// the port.
        /// </summary>
        internal Dictionary<string, string[]> IPList = new Dictionary<string, string[]>();
        /// <summary>
        /// Supplies the registration limit dquotecounts and, through Company + VIPUserId, the ID
        /// given to each new client.
        /// </summary>
        internal UserInfo userInfo = new UserInfo();

        internal string LogPath = "";

        /// <summary>
        /// Gate for every public call. It becomes true only at the end of Start and false at the
        /// end of Stop.
        /// </summary>
        bool enabled = false;

   

        public void SetServerByName(string server)
        {
            if (!enabled) return;

            server = server ?? "";
            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] {  server }, "");

            // An unknown name is logged and then ignored, leaving the current connection as it
            // was.
            if (IPList.ContainsKey(server))
            {
               SetServerByIP(IPList[server][0],IPList[server][1]);
            }
        }

        /// <summary>
        /// Stores the new endpoint and then closes and reopens the client, so each server switch
        /// builds a new SQuotaAPI object and raises OnDisconnected first.
        /// </summary>
        internal void SetServerByIP(string ip, string port)
        {
            if (!enabled) return;

            ServerIP = ip;
            Port = port;
            EnabledClient(false);
            EnabledClient(true);
        }

        public string[] GetServerList()
        {
            if (!enabled) return new String[0];

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), null, "");
            // Copies the keys in the dictionary's enumeration order; the result is empty when
            // IPList has been cleared by Stop.
            String[] ss = new String[IPList.Keys.Count];
            IPList.Keys.CopyTo(ss, 0);
            return ss;
        }

        public void RegItem(string item)
        {

            if (!enabled) return;

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { item }, "");
            // The check runs before the duplicate test below. With dquotecounts = 3 and three
            // entries listed, even an item already in the list is rejected here.
            if (_regItems.Count >= userInfo.dquotecounts)
            {
                OnError("超過註冊檔數" + userInfo.dquotecounts.ToString());
                return;
            }

            try
            {
                item = item ?? "";
                // The product kind is a numeric string from Function.getProductKind; a non-numeric
                // result throws FormatException, which the catch below reports through OnError
                // before anything is registered.
                SQuotaAPI.MarketParser.ProductKind kind = (SQuotaAPI.MarketParser.ProductKind)int.Parse(Function.getProductKind(item));
                _SQuotaAPI.RegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_TRADE_AFTER, kind, item);
                _SQuotaAPI.RegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_TRADE_BEFORE, kind, item);
                _SQuotaAPI.RegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_BID_OFFER_AFTER, kind, item);
                _SQuotaAPI.RegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_BID_OFFER_BEFORE, kind, item);


                // The item joins the shared list only after all four registrations have been sent
                // without an exception.
                lock (_regItems)
                {
                    if (!_regItems.Contains(item)) _regItems.Add(item);
                }
            }
            catch (Exception exp)
            {
                OnError("regItem():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        public void UnRegItem(string item)
        {

            if (!enabled) return;

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { item }, "");
            try
            {
                item = item ?? "";
                SQuotaAPI.MarketParser.ProductKind kind = (SQuotaAPI.MarketParser.ProductKind)int.Parse(Function.getProductKind(item));
                _SQuotaAPI.unRegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_TRADE_AFTER, kind, item);
                _SQuotaAPI.unRegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_TRADE_BEFORE, kind, item);
                _SQuotaAPI.unRegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_BID_OFFER_AFTER, kind, item);
                _SQuotaAPI.unRegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_BID_OFFER_BEFORE, kind, item);

                lock (_regItems)
                {
                    // The shared list keeps one entry per name, so this also removes an entry that
                    // was added by RegHighLow for the same item.
                    if (_regItems.Contains(item)) _regItems.Remove(item);
                }

            }
            catch (Exception exp)
            {
                OnError("PFCunRegItem():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        public String[] GetItemList()
        {
            if (!enabled) return new String[0]; ;

            try
            {
                Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), null, "");

                string[] ss = new string[0];
                lock (_regItems)
                {
                    // Returns a copy taken under the lock, so later register calls do not change
                    // the caller's array.
                    ss = _regItems.ToArray();
                }
                return ss;
            }
            catch (Exception exp)
            {
                OnError("PFCQueryRegItemList():" + exp.Message);
                return new string[0];
            }

        }

        public void QueryItem(string item)
        {

            if (!enabled) return;

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { item }, "");
            try
            {
                item = item ?? "";
                SQuotaAPI.MarketParser.ProductKind kind = (SQuotaAPI.MarketParser.ProductKind)int.Parse(Function.getProductKind(item));
                // The item string also goes in as the query seq for each of the four kinds;
                // nothing is added to _regItems.
                _SQuotaAPI.QueryItem(item, SQuotaAPI.MarketParser.RegitemKind.TICK_TRADE_AFTER, kind, item);
                _SQuotaAPI.QueryItem(item, SQuotaAPI.MarketParser.RegitemKind.TICK_TRADE_BEFORE, kind, item);
                _SQuotaAPI.QueryItem(item, SQuotaAPI.MarketParser.RegitemKind.TICK_BID_OFFER_AFTER, kind, item);
                _SQuotaAPI.QueryItem(item, SQuotaAPI.MarketParser.RegitemKind.TICK_BID_OFFER_BEFORE, kind, item);

            }
            catch (Exception exp)
            {
                OnError("QueryItem():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        public void RegIndex(string index_kind, string kind)
        {

            if (!enabled) return;

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { index_kind, kind }, "");

            try
            {
                index_kind = index_kind ?? "";
                kind = kind ?? "";
                // The caller passes the product kind as a numeric string, and index registrations
                // are not counted against dquotecounts.
                _SQuotaAPI.RegItem(SQuotaAPI.MarketParser.RegitemKind.INDEX, (SQuotaAPI.MarketParser.ProductKind)int.Parse(kind), index_kind);
                lock (_regItems)
                {
                    if (!_regItems.Contains(index_kind))
                        _regItems.Add(index_kind);
                }

            }
            catch (Exception exp)
            {
                OnError("PFCRegIndex():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        public void UnRegIndex(string index_kind, string kind)
        {

            if (!enabled) return;

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { index_kind, kind }, "");
            try
            {
                index_kind = index_kind ?? "";
                kind = kind ?? "";
                _SQuotaAPI.unRegItem(SQuotaAPI.MarketParser.RegitemKind.INDEX, (SQuotaAPI.MarketParser.ProductKind)int.Parse(kind), index_kind);
                lock (_regItems)
                {
                    if (_regItems.Contains(index_kind))
                        _regItems.Remove(index_kind);
                }
            }
            catch (Exception exp)
            {
                OnError("PFCunRegIndex():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        public void RegHighLow(string item)
        {

            if (!enabled) return;

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { item }, "");
            try
            {
                item = item ?? "";
                // Registers only the TICK_HILOW kind; its messages arrive with head "21" and raise
                // OnTickDataHighLow.
                _SQuotaAPI.RegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_HILOW, (SQuotaAPI.MarketParser.ProductKind)int.Parse(Function.getProductKind(item)), item);
                lock (_regItems)
                {
                    if (!_regItems.Contains(item)) _regItems.Add(item);
                }
            }
            catch (Exception exp)
            {
                OnError("PFCRegHighLow():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        public void UnRegHighLow(string item)
        {

            if (!enabled) return;

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { item }, "");
            try
            {
                item = item ?? "";
                _SQuotaAPI.unRegItem(SQuotaAPI.MarketParser.RegitemKind.TICK_HILOW, (SQuotaAPI.MarketParser.ProductKind)int.Parse(Function.getProductKind(item)), item);
                lock (_regItems)
                {
                    if (_regItems.Contains(item)) _regItems.Remove(item);

                }
            }
            catch (Exception exp)
            {
                OnError("PFCunRegHighLow():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        public string GetFinalPrice(string ProductId)
        {
            // Returns "" when not started, "0" when the lookup finds no row, otherwise the
            // finalprice column of the first row. GetClosePrice runs the same lookup and reads
            // ClosePrice instead.
            if (!enabled) return "";

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { ProductId }, "");
            ProductId = ProductId ?? "";
            string finalPrice = "0";
            DataTable dt = RENVORIO._WSDataSet.WS_getClosePriceByPorductId(ProductId);
            if (dt.Rows.Count > 0)
            {
                finalPrice = dt.Rows[0]["finalprice"].ToString();
            }
            return finalPrice;

        }
        public string GetClosePrice(string ProductId)
        {
            if (!enabled) return "";

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { ProductId }, "");

            ProductId = ProductId ?? "";
            string closePrice = "0";
            DataTable dt = RENVORIO._WSDataSet.WS_getClosePriceByPorductId(ProductId);
            if (dt.Rows.Count > 0)
            {
                closePrice = dt.Rows[0]["ClosePrice"].ToString();
            }
            return closePrice;

        }

        /// <summary>
        /// 取得最近一次成交價
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public TickDataTrade GetLastDataTrade(string ProductId)
        {
            // Returns an empty TickDataTrade, with all fields null, when not started, on timeout,
            // on an error, or when no trade reply came back. Synchronized locks this instance, so
            // this method and GetLastDataBidOffer wait for each other, and the calling thread
            // blocks for up to 5 s.
            if (!enabled) return new TickDataTrade();

            try
            {
                SQuotaAPI.MarketParser.ProductKind kind = (SQuotaAPI.MarketParser.ProductKind)int.Parse(Function.getProductKind(ProductId));
                // The reply arrives on the API callback thread in _SQuotaAPI_FQueryData, which
                // fills lstReturn and sets this event. The list is cleared, the event is replaced
                // and a new seq is taken before the query is sent, so an earlier reply cannot
                // satisfy this wait: _SQuotaAPI_FQueryData keeps only replies with that seq and
                // tells them apart by Format. Queries run one at a time (Synchronized).
                lstReturn.Clear();
                mnuWaitQueryFQuote = new ManualResetEvent(false);
                querySeq = (++querySeqNo).ToString();
                _SQuotaAPI.QueryItem(querySeq, SQuotaAPI.MarketParser.RegitemKind.TICK_TRADE_AFTER, kind, ProductId);
                if (mnuWaitQueryFQuote.WaitOne(5 * 1000))
                {
                    // A reply with a Format other than "20", or with empty Data, still sets the
                    // event without adding a TickDataTrade, so the loop finds nothing and the
                    // empty object is returned.
                    foreach (Object objdata in lstReturn)
                    {
                        if (objdata.GetType() == typeof(TickDataTrade))
                        {
                            return (TickDataTrade)objdata;
                        }
                    }
                }
                else
                {
                    OnError("GetLastDataTrade():查詢逾時");
                }

            }
            catch (Exception exp)
            {
                OnError("GetLastDataTrade():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
            return new TickDataTrade();

        }

        /// <summary>
        /// 取得最近一次的委買委賣
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public TickDataBidOffer GetLastDataBidOffer(string ProductId)
        {
            if (!enabled) return new TickDataBidOffer();

            try
            {
                // Uses the same shared wait handle, reply list and seq counter as
                // GetLastDataTrade, and expects a Format "80" reply to be turned into
                // TickDataBidOffer by _SQuotaAPI_FQueryData.
                SQuotaAPI.MarketParser.ProductKind kind = (SQuotaAPI.MarketParser.ProductKind)int.Parse(Function.getProductKind(ProductId));
                lstReturn.Clear();
                mnuWaitQueryFQuote = new ManualResetEvent(false);
                querySeq = (++querySeqNo).ToString();
                _SQuotaAPI.QueryItem(querySeq, SQuotaAPI.MarketParser.RegitemKind.TICK_BID_OFFER_AFTER, kind, ProductId);
                if (mnuWaitQueryFQuote.WaitOne(5 * 1000))
                {
                    foreach (Object objdata in lstReturn)
                    {
                        if (objdata.GetType() == typeof(TickDataBidOffer))
                        {
                            return (TickDataBidOffer)objdata;
                        }
                    }
                }
                else
                {
                    OnError("GetLastDataBidOffer():查詢逾時");
                }

            }
            catch (Exception exp)
            {
                OnError("GetLastDataBidOffer():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
            return new TickDataBidOffer();

        }
        /// <summary>
        /// Strat QuoteClient
        /// </summary>
        internal void Start()
        {
            // With an empty LogPath no writer is added and logProvider stays null.
            if (LogPath != "")
            {
                logProvider = new LogProvider();
                logProvider.AddWriter("QuoteLOG", new FileProvider(LogPath, "QuoteLOG"));
                // The first line of each QuoteLOG is the executing assembly's file version.
                logProvider.Log("QuoteLOG", "V" + System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion.ToString());
                if (RENVORIO._LogMatchData)
                {
                    // I020Log receives every raw trade tick, and only while RENVORIO._LogMatchData
                    // is set. Stop closes it under the same flag.
                    if (LogPath != "") logProvider.AddWriter("I020Log", new FileProvider(LogPath, "I020Log"));
                }
            }

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), null, "");
            // This runs before enabled is set. With ServerIP still blank it only returns, and the
            // first real connect then comes from SetServerByName or SetServerByIP.
            EnabledClient(true);
            enabled = true;
        }

        internal void Stop()
        {
            if (!enabled) return;

            Function.LogAction(logProvider, "QuoteLOG", System.Reflection.MethodInfo.GetCurrentMethod(), null, "");
            // The client is closed before the logs, so the disconnect and its OnDisconnected
            // handlers still log.
            EnabledClient(false);
            logProvider.CloseLog("QuoteLOG");
            if (RENVORIO._LogMatchData) logProvider.CloseLog("I020Log");
            logProvider.Dispose();
            // The server list and registrations are emptied, so after another Start the caller
            // must fill IPList and register items again.
            _regItems.Clear();
            IPList.Clear();
            enabled = false;
        }

        #region//*Event
        /// <summary>
        /// These events use the nested parameterless EventHandler delegate, not
        /// System.EventHandler, and are raised with no arguments.
        /// </summary>
        public event EventHandler OnDisconnected;
        public event EventHandler OnConnected;
        internal event ErrorEventHandler OnError;


        public virtual event TickDataBidOfferEventHandler OnTickDataBidOffer;
        /// <summary>
        /// BP/BQ are buy price and quantity and SP/SQ sell price and quantity for levels 1 to 5.
        /// Raised for head "80"; the before-market variant is raised for head "82".
        /// </summary>
        public delegate void TickDataBidOfferEventHandler(
string COMMODITYID,
string BP1,
string BP2,
string BP3,
string BP4,
string BP5,
string BQ1,
string BQ2,
string BQ3,
string BQ4,
string BQ5,
string SP1,
string SP2,
string SP3,
string SP4,
string SP5,
string SQ1,
string SQ2,
string SQ3,
string SQ4,
string SQ5);
        /// <summary>
        /// Snapshot returned by GetLastDataBidOffer; a default instance has every field null.
        /// </summary>
        public class TickDataBidOffer
        {
            public string COMMODITYID;
            public string BP1;
            public string BP2;
            public string BP3;
            public string BP4;
            public string BP5;
            public string BQ1;
            public string BQ2;
            public string BQ3;
            public string BQ4;
            public string BQ5;
            public string SP1;
            public string SP2;
            public string SP3;
            public string SP4;
            public string SP5;
            public string SQ1;
            public string SQ2;
            public string SQ3;
            public string SQ4;
            public string SQ5;


        }

        public virtual event TickDataTradeEventHandler OnTickDataTrade;
        /// <summary>
        /// The match arrays are passed by ref, so a handler may replace them; they come from
        /// parseMatchPriceArray and may be empty.
        /// </summary>
        public delegate void TickDataTradeEventHandler(
string COMMODITYID,
string InfoTime,
string MatchTime,
string MatchPrice,
string MatchBuyCnt,
string MatchSellCnt,
string MatchQuantity,
string MatchTotalQty,
ref string[] MatchPriceData,
ref string[] MatchQtyData);
        /// <summary>
        /// Snapshot returned by GetLastDataTrade, filled from a Format "20" query reply.
        /// </summary>
        public class TickDataTrade
        {
            public string COMMODITYID;
            public string InfoTime;
            public string MatchTime;
            public string MatchPrice;
            public string MatchBuyCnt;
            public string MatchSellCnt;
            public string MatchQuantity;
            public string MatchTotalQty;
            public string[] MatchPriceData;
            public string[] MatchQtyData;
        }

        /// <summary>
        /// Raised for head "82" with the same argument layout as OnTickDataBidOffer.
        /// </summary>
        public virtual event TickDataBeforeBidOfferEventHandler OnTickDataBeforeBidOffer;
        public delegate void TickDataBeforeBidOfferEventHandler(
string COMMODITYID,
string BP1,
string BP2,
string BP3,
string BP4,
string BP5,
string BQ1,
string BQ2,
string BQ3,
string BQ4,
string BQ5,
string SP1,
string SP2,
string SP3,
string SP4,
string SP5,
string SQ1,
string SQ2,
string SQ3,
string SQ4,
string SQ5);


        /// <summary>
        /// Raised for head "22" with the same arguments as OnTickDataTrade, which is raised for
        /// head "20".
        /// </summary>
        public virtual event TickDataBeforeTradeEventHandler OnTickDataBeforeTrade;
        public delegate void TickDataBeforeTradeEventHandler(
string COMMODITYID,
string InfoTime,
string MatchTime,
string MatchPrice,
string MatchBuyCnt,
string MatchSellCnt,
string MatchQuantity,
string MatchTotalQty,
ref string[] MatchPriceData,
ref string[] MatchQtyData);

        public virtual event IndexDataEventHandler OnIndexData;
        /// <summary>
        /// index_time is built from the first eight digits of the message's time field as
        /// HH:mm:ss.cc.
        /// </summary>
        public delegate void IndexDataEventHandler(
string index_kind,
string index_time,
string index_value);


        public virtual event TickDataHighLowEventHandler OnTickDataHighLow;
        /// <summary>
        /// parseMarketInfoData passes message fields 2 and 3 as high and low and field 1 as
        /// showTime.
        /// </summary>
        public delegate void TickDataHighLowEventHandler(
string productId,
string dayHighPrice,
string dayLowPrice,
string showTime);
        #endregion

        #region//*BasicFunction


        /// <summary>
        /// Replaced with a new instance on every EnabledClient(true); the closed instance is not
        /// set to null.
        /// </summary>
        private SQuotaAPI.SQuotaAPI _SQuotaAPI;


        internal delegate void ErrorEventHandler(String msg);



        /// <summary>
        /// 連線中斷
        /// </summary>
        public delegate void EventHandler();


        /// <summary>
        /// Replaced by each snapshot query before it is sent; the callback sets whichever instance
        /// is current.
        /// </summary>
        ManualResetEvent mnuWaitQueryFQuote = null;
        /// <summary>
        /// Written on the API callback thread and read by the waiting query thread after the event
        /// is set; it is not locked.
        /// </summary>
        List<object> lstReturn = new List<object>();
        /// <summary>
        /// The seq of the snapshot query now waiting, and the count the next seq is taken from.
        /// </summary>
        string querySeq = "";
        /// <summary>
        /// Counted up by each snapshot query, so GetLastDataTrade and GetLastDataBidOffer never
        /// reuse a seq within one DQuote instance.
        /// </summary>
        int querySeqNo = 0;

        /// <summary>
        /// true builds and connects a new client to ServerIP:Port, and false raises OnDisconnected
        /// and detaches and closes the current client. Any exception, such as a non-numeric Port,
        /// is only written to QuoteLOG.
        /// </summary>
        private void EnabledClient(bool bol_status)
        {

            try
            {
                if (bol_status)
                {

                    if (ServerIP.Trim() == "") return;

                    _SQuotaAPI = new SQuotaAPI.SQuotaAPI();
                    _SQuotaAPI.HandShakeTime = 10;
                    // Handlers are attached before FConnect so that Connected and the first data
                    // are not missed.
                    _SQuotaAPI.Connected += new SQuotaAPI.SQuotaAPI.ConnectedHandler(_SQuotaAPI_Connected);
                    _SQuotaAPI.Disconnected += new SQuotaAPI.SQuotaAPI.DisconnectedHandler(_SQuotaAPI_Disconnected);
                    _SQuotaAPI.Error += new SQuotaAPI.SQuotaAPI.errorEventHandler(_SQuotaAPI_Error);
                    _SQuotaAPI.Sent += new SQuotaAPI.SQuotaAPI.SentEventHandler(_SQuotaAPI_Sent);
                    _SQuotaAPI.Alive += new SQuotaAPI.SQuotaAPI.AliveHandler(_SQuotaAPI_Alive);
                    _SQuotaAPI.ID = userInfo.Company + userInfo.VIPUserId;
                    _SQuotaAPI.FQuotaData += new SQuotaAPI.SQuotaAPI.FQuotaDataHandler(_SQuotaAPI_FQuotaData);
                    _SQuotaAPI.FQueryData += new SQuotaAPI.SQuotaAPI.QueryDataHandler(_SQuotaAPI_FQueryData);


                    _SQuotaAPI.FConnect(ServerIP, int.Parse(Port));

                }
                else
                {
                    // OnDisconnected is raised even when no connection was ever made, for example
                    // on the first SetServerByIP call.
                    isConnected = false;
                    if (OnDisconnected != null) OnDisconnected();

                    if (_SQuotaAPI != null)
                    {
                        // Removing a freshly built delegate works because delegate equality
                        // compares the target and the method, not the instance.
                        _SQuotaAPI.Connected -= new SQuotaAPI.SQuotaAPI.ConnectedHandler(_SQuotaAPI_Connected);
                        _SQuotaAPI.Disconnected -= new SQuotaAPI.SQuotaAPI.DisconnectedHandler(_SQuotaAPI_Disconnected);
                        _SQuotaAPI.Error -= new SQuotaAPI.SQuotaAPI.errorEventHandler(_SQuotaAPI_Error);
                        _SQuotaAPI.Sent -= new SQuotaAPI.SQuotaAPI.SentEventHandler(_SQuotaAPI_Sent);
                        _SQuotaAPI.FQuotaData -= new SQuotaAPI.SQuotaAPI.FQuotaDataHandler(_SQuotaAPI_FQuotaData);
                        _SQuotaAPI.FQueryData -= new SQuotaAPI.SQuotaAPI.QueryDataHandler(_SQuotaAPI_FQueryData);
                        _SQuotaAPI.Alive -= new SQuotaAPI.SQuotaAPI.AliveHandler(_SQuotaAPI_Alive);
                        _SQuotaAPI.close();
                    }
                }
            }
            catch (Exception exp)
            {
                logProvider.Log("QuoteLOG", "enabledMarketInfoSocket" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        private void _SQuotaAPI_Alive()
        {
            logProvider.Log("QuoteLOG", "Alive");
        }

        private void _SQuotaAPI_Sent(SQuotaAPI.SQuotaAPI a, byte[] buffer)
        {
            // Every outgoing buffer is logged as text decoded with the system default encoding.
            logProvider.Log("QuoteLOG", System.Text.Encoding.Default.GetString(buffer));
        }

        private void _SQuotaAPI_Error(string kind, string msg)
        {
            logProvider.Log("QuoteLOG", "_SQuotaAPI_Error" + kind + msg);
        }

        private double lastDisconnectSeconds = 0;
        private bool lastDisConnectStatus = true;
        /// <summary>
        /// OnError is raised at most once per RENVORIO.intervalSeconds, and only if a connect has
        /// happened since the last report. For example, with intervalSeconds = 60 and a first drop
        /// at 36000 s, repeated drops before 36060 s are only logged. Time is measured in seconds
        /// from DateTime.Now.Ticks, so it keeps counting across midnight.
        /// </summary>
        private void _SQuotaAPI_Disconnected(string kind)
        {
            // The first drop only stamps the time, so it is never reported. For example, with
            // intervalSeconds = 60: first drop at 36000 (stamped), reconnect, drop at 36061 gives
            // 61 > 60 and raises OnError with the stamp moved to 36061. A further drop at 36200
            // with no connect in between is not reported.
            if (lastDisconnectSeconds == 0)
            {
                lastDisconnectSeconds = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
            }
            if (DateTime.Now.Ticks / TimeSpan.TicksPerSecond - lastDisconnectSeconds > RENVORIO.intervalSeconds && !lastDisConnectStatus)
            {
                OnError("內期報價連線已關閉" + ServerIP + ":" + Port);
                lastDisconnectSeconds = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                lastDisConnectStatus = true;
            }

            // Whether or not OnError fired, every drop clears isConnected and raises
            // OnDisconnected.
            isConnected = false;
            if (OnDisconnected != null) OnDisconnected();

            logProvider.Log("QuoteLOG", "行情接收連線斷線" + kind);
        }

        private void _SQuotaAPI_Connected(string kind)
        {
            // Clearing this flag allows the next drop that comes after the interval to be reported
            // through OnError.
            lastDisConnectStatus = false;
            isConnected = true;

            if (OnConnected != null) OnConnected();
            logProvider.Log("QuoteLOG", "行情連線成功" + kind + ServerIP + ":" + Port);
        }

        private void _SQuotaAPI_FQuotaData(string Format, string Data)
        {

            try
            {
                // Format is placed back in front of Data so that parseMarketInfoData can read the
                // two-character head from the start of the string.
                parseMarketInfoData(Format + Data);
            }
            catch (Exception exp)
            {
                OnError("_SQuotaAPI_FQuotaData():" + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        private void _SQuotaAPI_FQueryData(string Seq, string Format, string Data)
        {
            //20@MXFE1@09:13:55.0000@09:13:55.0090@8873@1@0@1@2@5 
            //宣告 long(Function.String2Long(..)) 會超過長度
            //用string 取代
            try
            {
                // A reply to another query (a late one to a query that timed out) is dropped.
                if (Seq != querySeq) return;
                // Empty Data adds nothing but still releases the waiting query, which then returns
                // an empty snapshot.
                if (Data != "")
                {
                    String[] dataArr = Data.Split(new char[] { '@' });
                    if (Format == "20")
                    {


                        string[] matchpricedata, matchqtydata;
                        parseMatchPriceArray(dataArr, out matchpricedata, out matchqtydata);
                        TickDataTrade MarketData_Trade = new TickDataTrade();
                        MarketData_Trade.COMMODITYID = dataArr[0].TrimEnd();
                        // Times shorter than nine characters are padded on the right with zeros,
                        // so "0913550" becomes "091355000"; longer values stay unchanged.
                        MarketData_Trade.InfoTime = dataArr[1].PadRight(9, '0');
                        MarketData_Trade.MatchTime = dataArr[7].PadRight(9, '0');
                        MarketData_Trade.MatchPrice = dataArr[2];
                        MarketData_Trade.MatchQuantity = dataArr[3];
                        MarketData_Trade.MatchTotalQty = dataArr[4];
                        MarketData_Trade.MatchBuyCnt = dataArr[5];
                        MarketData_Trade.MatchSellCnt = dataArr[6];
                        MarketData_Trade.MatchPriceData = matchpricedata;
                        MarketData_Trade.MatchQtyData = matchqtydata;

                        lstReturn.Add(MarketData_Trade);
                    }
                    else if (Format == "80")
                    {

                        // Fields 1 to 10 alternate buy price and quantity for levels 1 to 5, and
                        // fields 11 to 20 do the same for the sell side. A reply with fewer than
                        // 21 fields throws, is reported, and never sets the event, so the caller
                        // waits the full 5 s.
                        TickDataBidOffer MarketData_BidOffer = new TickDataBidOffer();
                        MarketData_BidOffer.COMMODITYID = dataArr[0].TrimEnd();
                        MarketData_BidOffer.BP1 = dataArr[1];
                        MarketData_BidOffer.BP2 = dataArr[3];
                        MarketData_BidOffer.BP3 = dataArr[5];
                        MarketData_BidOffer.BP4 = dataArr[7];
                        MarketData_BidOffer.BP5 = dataArr[9];
                        MarketData_BidOffer.BQ1 = dataArr[2];
                        MarketData_BidOffer.BQ2 = dataArr[4];
                        MarketData_BidOffer.BQ3 = dataArr[6];
                        MarketData_BidOffer.BQ4 = dataArr[8];
                        MarketData_BidOffer.BQ5 = dataArr[10];
                        MarketData_BidOffer.SP1 = dataArr[11];
                        MarketData_BidOffer.SP2 = dataArr[13];
                        MarketData_BidOffer.SP3 = dataArr[15];
                        MarketData_BidOffer.SP4 = dataArr[17];
                        MarketData_BidOffer.SP5 = dataArr[19];
                        MarketData_BidOffer.SQ1 = dataArr[12];
                        MarketData_BidOffer.SQ2 = dataArr[14];
                        MarketData_BidOffer.SQ3 = dataArr[16];
                        MarketData_BidOffer.SQ4 = dataArr[18];
                        MarketData_BidOffer.SQ5 = dataArr[20];

                        lstReturn.Add(MarketData_BidOffer);
                    }

                    // A Format other than "20" or "80" adds nothing but still releases the waiter.
                    if (mnuWaitQueryFQuote != null)
                    {
                        mnuWaitQueryFQuote.Set();
                    }
                }
                else
                {
                    if (mnuWaitQueryFQuote != null)
                    {
                        mnuWaitQueryFQuote.Set();
                    }
                }
            }
            catch (Exception exp)
            {
                OnError("_SQuotaAPI_FQueryData():" + "/" + exp.Source + "/" + exp.StackTrace);
            }
        }

        /// <summary>
        /// Field 9 holds the number of pairs n, and pair i takes its price from field 10+2i and its
        /// quantity from 11+2i. For example, fields 9..13 = "2","100.50","3","101","1" give prices
        /// {"100.5","101"} and quantities {"3","1"}. Both outputs stay empty when the array has 12
        /// or fewer fields.
        /// </summary>
        private void parseMatchPriceArray(String[] arrData, out string[] matchpricedata, out string[] matchqtydata)
        {
            matchpricedata = new string[0];
            matchqtydata = new string[0];

            if (arrData.Length > 11)
            {
                int intLength = 0;
                try
                {
                    // A bad count, a missing field or an unparsable decimal is swallowed. If that
                    // happens after allocation, the arrays keep length n with null in the slots
                    // that were not reached; a zero or negative count leaves them empty.
                    intLength = Int32.Parse(arrData[9]);
                    if (intLength > 0)
                    {
                        matchpricedata = new String[intLength];
                        matchqtydata = new String[intLength];
                        for (int inti = 0; inti < intLength; inti++)
                        {
                            decimal decPrice = Decimal.Parse(arrData[10 + (inti * 2)]);
                            decimal decQty = Decimal.Parse(arrData[10 + (inti * 2) + 1]);

                            // "0.####" drops trailing zeros and rounds to four decimals, so
                            // "1.00000" gives "1" and "1.23456" gives "1.2346".
                            matchpricedata[inti] = decPrice.ToString("0.####");
                            matchqtydata[inti] = decQty.ToString("0.####");
                        }
                    }

                }
                catch (System.Exception) { ; }
            }

        }

        /// <summary>
        /// The head's first digit selects the message type (2x trade, 8x bid-offer, 21 high-low, 60
        /// index), and for trade and bid-offer a second digit of "0" or "2" chooses the regular or
        /// the Before event. Heads not listed raise nothing.
        /// </summary>
        private void parseMarketInfoData(String strData)
        {
            try
            {

                // A string shorter than two characters makes Substring throw, which the catch
                // reports through OnError.
                String _strHead = strData.Substring(0, 2);
                strData = strData.Substring(2);
                String[] dataArr = strData.Split(new char[] { '@' });

                // The commodity id is trimmed at the end for every head except "60", where field 0
                // is passed untrimmed.
                string _strCommodityId = dataArr[0].TrimEnd();
                if (_strHead == "20" || _strHead == "22")
                {

                    string infoTime = dataArr[1].PadRight(9, '0');
                    string matchTime = dataArr[7].PadRight(9, '0');
                    string _strFillPrice = dataArr[2];
                    string _strFillQty = dataArr[3];
                    String _strFillTotalQty = dataArr[4];
                    string _strBuyCnt = dataArr[5];
                    string _strSellCnt = dataArr[6];


                    String[] sMatchPriceData;
                    String[] sMatchQtyData;
                    parseMatchPriceArray(dataArr, out sMatchPriceData, out sMatchQtyData);


                    // Taken for every trade message, but used only for the I020Log line.
                    string strShowTime = Date.NowTime().ToString("HH:mm:ss.fff");
                    if (_strHead.Substring(1, 1) == "0")
                    {
                        if (OnTickDataTrade != null)
                        {
                            OnTickDataTrade(_strCommodityId, infoTime, matchTime,
                        _strFillPrice, _strBuyCnt, _strSellCnt, _strFillQty,
                        _strFillTotalQty, ref sMatchPriceData, ref sMatchQtyData);
                        }

                    }
                    if (_strHead.Substring(1, 1) == "2")
                    {
                        if (OnTickDataBeforeTrade != null)
                        {
                            OnTickDataBeforeTrade(_strCommodityId, infoTime, matchTime,
                        _strFillPrice, _strBuyCnt, _strSellCnt, _strFillQty,
                        _strFillTotalQty, ref sMatchPriceData, ref sMatchQtyData);
                        }
                    }
                    // The log line is the local show time followed by the message without its
                    // head.
                    if (RENVORIO._LogMatchData)
                    {
                        logProvider.Log("I020Log", strShowTime + strData);
                    }
                }





                if (_strHead == "80" || _strHead == "82")
                {
                    // The same layout as in _SQuotaAPI_FQueryData: odd fields 1 to 9 are buy
                    // prices with quantities after them, and fields 11 to 20 do the same for sell.
                    // Fewer than 21 fields throws and the message is dropped.
                    string _strBP1 = dataArr[1];
                    string _strBP2 = dataArr[3];
                    string _strBP3 = dataArr[5];
                    string _strBP4 = dataArr[7];
                    string _strBP5 = dataArr[9];
                    string _strBQ1 = dataArr[2];
                    string _strBQ2 = dataArr[4];
                    string _strBQ3 = dataArr[6];
                    string _strBQ4 = dataArr[8];
                    string _strBQ5 = dataArr[10];
                    string _strSP1 = dataArr[11];
                    string _strSP2 = dataArr[13];
                    string _strSP3 = dataArr[15];
                    string _strSP4 = dataArr[17];
                    string _strSP5 = dataArr[19];
                    string _strSQ1 = dataArr[12];
                    string _strSQ2 = dataArr[14];
                    string _strSQ3 = dataArr[16];
                    string _strSQ4 = dataArr[18];
                    string _strSQ5 = dataArr[20];
                    if (_strHead.Substring(1, 1) == "0")
                    {
                        if (OnTickDataBidOffer != null)
                        {
                            OnTickDataBidOffer(_strCommodityId, _strBP1,
                                _strBP2, _strBP3, _strBP4, _strBP5,
                                _strBQ1, _strBQ2, _strBQ3, _strBQ4,
                                _strBQ5, _strSP1, _strSP2, _strSP3,
                                _strSP4, _strSP5, _strSQ1, _strSQ2,
                                _strSQ3, _strSQ4, _strSQ5);
                        }
                    }
                    if (_strHead.Substring(1, 1) == "2")
                    {
                        if (OnTickDataBeforeBidOffer != null)
                        {
                            OnTickDataBeforeBidOffer(_strCommodityId, _strBP1,
                                _strBP2, _strBP3, _strBP4, _strBP5,
                                _strBQ1, _strBQ2, _strBQ3, _strBQ4,
                                _strBQ5, _strSP1, _strSP2, _strSP3,
                                _strSP4, _strSP5, _strSQ1, _strSQ2,
                                _strSQ3, _strSQ4, _strSQ5);
                        }
                    }
                }

                if (_strHead == "21")
                {

                    if (OnTickDataHighLow != null)
                    {
                        OnTickDataHighLow(_strCommodityId, dataArr[2], dataArr[3], dataArr[1]);
                    }
                }
                if (_strHead == "60")
                {

                    if (OnIndexData != null)
                    {
                        // Field 1 must have at least eight characters; for example "09135512"
                        // becomes "09:13:55.12". A shorter value throws and is reported through
                        // OnError.
                        OnIndexData(dataArr[0], dataArr[1].Substring(0, 2) + ":" + dataArr[1].Substring(2, 2) + ":" + dataArr[1].Substring(4, 2) + "." + dataArr[1].Substring(6, 2), dataArr[2]);
                    }
                }


            }
            catch (Exception exp)
            {
                // Any parse failure drops only that message; the exception text goes to OnError
                // and no event is raised for it.
                OnError("parseMarketInfoData():" + exp.Message + "/" + exp.Source + "/" + exp.StackTrace);
            }


        }
        #endregion
    }
}
