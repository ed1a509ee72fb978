/*
 * Wraps an SQuotaAPI.TWSE.SQuota market-data client. Callers subscribe to or query item codes, and
 * the client's pushed or queried data objects are copied into this class's own data classes and
 * raised as public events. Start creates the log and the client and then sets the enabled flag;
 * until then every public method returns at once, and Stop disposes the client and clears the
 * local subscription list and server list. Changing server replaces the whole client by disabling
 * and re-enabling it. Subscribed codes live in a locked list, and connection state is kept in
 * isConnected plus two fields that throttle disconnect reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQuotaAPI.TWSE;
using System.Diagnostics;

namespace RENVORIO
{
    /// <summary>
    /// Holds one SQuota client at a time in _SQuotaAPI and republishes its data through the events
    /// below. Both push and query paths map TWSE (014x) and OTC (024x) formats onto the same event
    /// and data class.
    /// </summary>
    public class SQuote
    {
        #region Event

        /// <summary>
        /// Raised from two places: EnabledClient(false), on every server switch or Stop, and the
        /// client's Disconnected callback. A subscriber can therefore see it more than once for one
        /// logical disconnect.
        /// </summary>
        public event SQuote.EventHandler OnDisconnected;
        public event SQuote.EventHandler OnConnected;
        /// <summary>
        /// Receives one string: either a method tag followed by an exception's message, source and
        /// stack trace, or the throttled disconnect message built in _SQuotaAPI_Disconnected1.
        /// </summary>
        internal event SQuote.ErrorEventHandler OnError;
        /// <summary>
        /// Fed by both FMT014A and FMT024A; the seq argument is 0 for pushed data and the caller's
        /// query seq for query replies.
        /// </summary>
        public event SQuote.BaseDataHandler OnTickBaseData;
        /// <summary>
        /// Fed by FMT014D and FMT024D, with the same seq convention as OnTickBaseData.
        /// </summary>
        public event SQuote.TickDataHandler OnTickData;
        /// <summary>
        /// Fed by FMT014C and FMT024C.
        /// </summary>
        public event SQuote.TickDataOpencloseHandler OnTickDataOpenclose;
        /// <summary>
        /// Fed by FMT014B and FMT024B; TickIndexData.Type tells the two markets apart because the
        /// payload carries no item code.
        /// </summary>
        public event SQuote.TickIndexDataHandler OnTickIndexData;
        /// <summary>
        /// Fed by FMT014K and FMT024K.
        /// </summary>
        public event SQuote.TickTWIndexDataHandler OnTickTWIndexData;
        #endregion

        #region Enum
        /// <summary>
        /// Set only in the index handlers: Public when the payload is Data03 and OTC when it is
        /// OTC_Data03.
        /// </summary>
        public enum TickTypeEnum
        {
            Public = 1,
            OTC = 2,
        }
        #endregion

        #region Delegate
        internal delegate void ErrorEventHandler(string msg);
        public delegate void EventHandler();
        /// <summary>
        /// For every data delegate, seq is 0 when the value came from a live subscription and is
        /// the number passed to the matching GetLast/GetIndex query when it answers that query.
        /// </summary>
        public delegate void BaseDataHandler(uint seq, BaseData val);
        public delegate void TickDataHandler(uint seq, TickData val);
        public delegate void TickDataOpencloseHandler(uint seq, TickDataOpenclose val);
        public delegate void TickIndexDataHandler(uint seq, TickIndexData val);
        public delegate void TickTWIndexDataHandler(uint seq, TickTWIndexData val);
        #endregion

        #region Variable

        /// <summary>
        /// Created in Start only when LogPath is non-empty. Later used by Stop, by EnabledClient's
        /// catch block and by every connection callback.
        /// </summary>
        private WriterLOG _infoLog;
        /// <summary>
        /// Replaced with a fresh instance each time EnabledClient(true) runs with a non-empty
        /// ServerIP. After EnabledClient(false) it still references the disposed instance.
        /// </summary>
        private SQuotaAPI.TWSE.SQuota _SQuotaAPI;

        /// <summary>
        /// One entry per item code, not per format. Stock and OTC registrations share it, so
        /// registering a code through both RegItem and RegItemOTC stores it once, and unregistering
        /// it through either removes it. The index methods share the single key "INDEX". Guarded by
        /// lock in the Reg/UnReg methods and in GetItemList.
        /// </summary>
        private List<string> _regItems = new List<string>();
        /// <summary>
        /// Empty or whitespace here makes EnabledClient(true) return without creating a client.
        /// </summary>
        internal string ServerIP = "";
        /// <summary>
        /// Parsed with ushort.Parse at connect time. A non-numeric value or one above 65535 throws,
        /// and the exception is only written to the log.
        /// </summary>
        internal string Port = "";
        /// <summary>
        /// Maps a server name to an array whose element [0] is the IP and [1] is the port, as read
        /// by SetServerByName. Cleared by Stop.
        /// </summary>
        internal Dictionary<string, string[]> IPList = new Dictionary<string, string[]>();
        internal UserInfo userInfo = new UserInfo();
        /// <summary>
        /// Set true only by the Connected callback. Set false by EnabledClient(false) and the
        /// Disconnected callback.
        /// </summary>
        private bool isConnected;
        internal string LogPath = "";
        /// <summary>
        /// Gate for every public method. Set true at the end of Start and false at the end of Stop.
        /// </summary>
        private bool enabled = false;

        /// <summary>
        /// Whole seconds taken from DateTime.Now.Ticks at the last reported disconnect. 0 means no
        /// time has been recorded yet.
        /// </summary>
        private double lastDisconnectSeconds = 0;
        /// <summary>
        /// True once a disconnect has been reported and no connect has happened since. It starts
        /// true, so no report is possible before the first successful connect.
        /// </summary>
        private bool lastDisConnectStatus = true;

        #endregion

        #region DataInfo Class
        /// <summary>
        /// Filled field by field from either Data01 (TWSE) or OTC_Data01 (OTC). Both sources supply
        /// the same set of fields.
        /// </summary>
        public class BaseData
        {
            public string StockCode;//市場別（證券代號）
            public string StockName;//股票名稱
            public string Class;//(成交)產業別
            public string Type;//(成交)證券別
            public byte ErrorCode;//(成交)股票異常代碼
            public double ReferencePrice;//(成交)今日參考價 
            public double RaisePrice;//(成交)漲停價
            public double FallPrice;//(成交)跌停價 
            public bool No10Flag;//(成交)非10元面額註記 
            public bool ErrFlag;//(成交)異常推介個股註記 
            public bool SPFlag;//(成交)特殊異常證券註記
            public bool BuyAfterFlag;//(成交)可先買後賣當沖註記
            public bool SellAfterFlag;//(成交)可先賣後買當沖註記
            public bool MFlag;//(成交)豁免平盤下融券賣出註記 
            public bool BFlag;//(成交)豁免平盤下借券賣出註記 
            public double ReMatchSecond;//撮合循環秒數
        }
        /// <summary>
        /// Built from Data06 or OTC_Data06. The four best-price/volume arrays are assigned straight
        /// from the source objects' properties.
        /// </summary>
        public class TickData
        {
            public string StockCode;//市場別（證券代號）
            public string Time;//最後揭示時間-時分秒微妙 (hh:mm:ss:(0)1~10)
            public bool Status; //試撮狀態
            public double TotalVolume; //成交總量
            public double Price; //最佳成交價
            public double Volume; //最佳成交量
            public double[] BestBuyPrice; //揭示前5檔委買價格 
            public int[] BestBuyVolume; //揭示前5檔委買揭示數量 <單筆>
            public double[] BestSellPrice;//揭示前5檔委賣價格
            public int[] BestSellVolume;//揭示前5檔委賣揭示數量 <單筆>
        }
        /// <summary>
        /// Built from Data12 (TWSE) or OTC_Data11 (OTC).
        /// </summary>
        public class TickDataOpenclose
        {
            public string StockCode;//市場別（證券代號）
            public string Time;//最後揭示時間-時分秒微妙 
            public double OpenPrice;//開盤
            public double HighPrice;//最高
            public double LowPrice;//最低
            public double Price;//成交
            public double TotalVolume;//成交總量 <累計>
        }
        /// <summary>
        /// Built from Data03 or OTC_Data03. Time and IndexValue are taken as is, and Type records
        /// which source produced it.
        /// </summary>
        public class TickIndexData
        {
            public TickTypeEnum Type;
            public string Time;//最後揭示時間-時分秒微妙 
            public double[] IndexValue;
        }
        /// <summary>
        /// Built from Data10 (TWSE) or OTC_Data12 (OTC).
        /// </summary>
        public class TickTWIndexData
        {
            public string IndexCode;//指數代碼
            public string IndexName;//指數名稱
            public string Time;//最後揭示時間-時分秒微妙 (hhmmsstx) 
            public double IndexValue;//指數值
        }
        #endregion


        /// <summary> 連線狀態. </summary>
        public bool IsConnected
        {
            // Reflects the last connection callback or the last EnabledClient(false) call, not a
            // live probe of the socket.
            get
            {
                return isConnected;
            }
        }

        /// <summary> 目前連線的Server名稱 </summary>
        public string Server
        {
            // Reverse lookup of the current server name from ServerIP and Port.
            get
            {
                // An empty list returns "", whereas a non-empty list with no match returns null,
                // the Key of a default KeyValuePair.
                if (IPList.Count == 0) return "";

                // An entry matches when Except removes every element of its array. Example: entry
                // {ip, "5000"} with ServerIP = ip and Port = "5000" leaves an empty set, so Count
                // is 0 and its key is returned. Except is a set difference, so an array repeating
                // one of those values also matches. The first match wins in dictionary order.
                return IPList.Where(x => x.Value.Except(new string[] { ServerIP, Port }).Count() == 0).FirstOrDefault().Key;
            }
        }

        #region 公開方法
        /// <summary> 連線到指定Server(請先呼叫GetServerList 取得要連線Server Name) </summary>
        public void SetServerByName(string server)
        {
            // Returns without doing anything when not started.
            if (!enabled) return;
            // A null name becomes "", which matches only an IPList key that is literally empty.
            server = server ?? "";
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), server);
            // Unknown names are ignored silently, with no error and no reconnect. A known name is
            // expected to have at least two array elements.
            if (IPList.ContainsKey(server))
            {
                SetServerByIP(IPList[server][0], IPList[server][1]);
            }
        }

        /// <summary> 連線到指定IP PORT(請先呼叫GetServerList 取得要連線Server IP PORT) </summary>
        internal void SetServerByIP(string ip, string port)
        {
            // Returns without doing anything when not started.
            if (!enabled) return;

            // The new address is stored before the restart so that EnabledClient(true) and the
            // Server property both see it.
            ServerIP = ip;
            Port = port;

            // Tear-down runs first: it sets isConnected false, raises OnDisconnected and disposes
            // the old client before a new one is built. If ip is blank, the tear-down still
            // happens but no new client is created.
            EnabledClient(false);
            EnabledClient(true);
        }

        /// <summary> 取得行情主機IP列表及Port </summary>
        public string[] GetServerList()
        {
            // Returns a new empty array rather than null when not started.
            if (!enabled) return new string[0];
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod());
            // Copies the keys into a fresh array, so later changes to IPList do not affect the
            // returned array.
            string[] serverList = new string[IPList.Keys.Count];
            IPList.Keys.CopyTo(serverList, 0);
            return serverList;
        }

        /// <summary> 訂閱 TickBaseData(014A)  、 TickData(014D) 、TickDataOpenclose(014C)  </summary>
        public void RegItem(string item)
        {
            // Returns without doing anything when not started; the call is logged only when
            // enabled.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                // A null code becomes "" and is subscribed and recorded as an empty string.
                item = item ?? "";
                // The three formats are subscribed in order. If one throws, the remaining calls
                // are skipped and the code is not added to _regItems, even though earlier
                // subscriptions may have succeeded.
                _SQuotaAPI.Subscribe(FormatType.FMT014A, item);
                _SQuotaAPI.Subscribe(FormatType.FMT014D, item);
                _SQuotaAPI.Subscribe(FormatType.FMT014C, item);
                // The lock makes the check-then-add atomic against the other Reg/UnReg calls and
                // GetItemList, so a code never appears twice.
                lock (_regItems)
                {
                    if (!_regItems.Contains(item)) _regItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through OnError rather than rethrown, so callers get no
                // exception.
                OnError("regItem():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 訂閱 OTCTickBaseData(024A)  、 OTCTickData(024D) 、OTCTickDataOpenclose(024C)  </summary>
        public void RegItemOTC(string item)
        {
            // Same flow as RegItem, but for the OTC formats 024A, 024D and 024C. The code is
            // recorded in the same shared list.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                item = item ?? "";
                // A throw here skips the remaining subscriptions and leaves _regItems unchanged.
                _SQuotaAPI.Subscribe(FormatType.FMT024A, item);
                _SQuotaAPI.Subscribe(FormatType.FMT024D, item);
                _SQuotaAPI.Subscribe(FormatType.FMT024C, item);
                lock (_regItems)
                {
                    if (!_regItems.Contains(item)) _regItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                OnError("RegItemOTC():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 訂閱 指數編號(INDEX) 裡所有指數的 TickIndex </summary>
        public void RegItemIndex()
        {
            // Takes no argument; the fixed key "INDEX" is both the subscription item and the list
            // entry.
            if (!enabled) return;
            string item = "INDEX";
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                // Only the single batch-index format 014B is subscribed.
                _SQuotaAPI.Subscribe(FormatType.FMT014B, item);
                lock (_regItems)
                {
                    if (!_regItems.Contains(item)) _regItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                OnError("RegItemIndex():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 訂閱 指數編號(INDEX) 裡所有指數的 OTCTickIndex </summary>
        public void RegItemIndexOTC()
        {
            // Same as RegItemIndex but for 024B. It records the same "INDEX" key, so the list
            // cannot show which market's index was subscribed.
            if (!enabled) return;
            string item = "INDEX";
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                _SQuotaAPI.Subscribe(FormatType.FMT024B, item);
                lock (_regItems)
                {
                    if (!_regItems.Contains(item)) _regItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                OnError("RegItemIndexOTC():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 訂閱 TickTWIndexData(014K)   </summary>
        public void RegItemTWIndex(string item)
        {
            // Subscribes only FMT014K for the given index code and records that code in the shared
            // list.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                item = item ?? "";
                _SQuotaAPI.Subscribe(FormatType.FMT014K, item);
                lock (_regItems)
                {
                    if (!_regItems.Contains(item)) _regItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                OnError("regItem():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 訂閱 OTCTickTWIndexData(024K)   </summary>
        public void RegItemTWIndexOTC(string item)
        {
            // OTC counterpart using FMT024K.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                item = item ?? "";
                _SQuotaAPI.Subscribe(FormatType.FMT024K, item);
                lock (_regItems)
                {
                    if (!_regItems.Contains(item)) _regItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                OnError("RegItemTWIndexOTC():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 取消訂閱 TickBaseData(014A)  、 TickData(014D) 、TickDataOpenclose(014C)  </summary>
        public void UnRegItem(string item)
        {
            // Returns without doing anything when not started.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                item = item ?? "";
                // All three unsubscribes must succeed before the code is removed from the list. A
                // throw at any step leaves the code listed.
                _SQuotaAPI.Unsubscribe(FormatType.FMT014A, item);
                _SQuotaAPI.Unsubscribe(FormatType.FMT014D, item);
                _SQuotaAPI.Unsubscribe(FormatType.FMT014C, item);
                // Removing here also drops a code that was registered through RegItemOTC, because
                // both share one list entry.
                lock (_regItems)
                {
                    if (_regItems.Contains(item)) _regItems.Remove(item);
                }
            }
            catch (Exception ex)
            {
                OnError("PFCunRegItem():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 取消訂閱 OTCTickBaseData(024A)  、 OTCTickData(024D) 、OTCTickDataOpenclose(024C)  </summary>
        public void UnRegItemOTC(string item)
        {
            // OTC counterpart of UnRegItem, using the 024 formats.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                item = item ?? "";
                _SQuotaAPI.Unsubscribe(FormatType.FMT024A, item);
                _SQuotaAPI.Unsubscribe(FormatType.FMT024D, item);
                _SQuotaAPI.Unsubscribe(FormatType.FMT024C, item);
                lock (_regItems)
                {
                    if (_regItems.Contains(item)) _regItems.Remove(item);
                }
            }
            catch (Exception ex)
            {
                OnError("UnRegItemOTC():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 取消訂閱 指數編號(INDEX) 裡所有指數的 TickIndex </summary>
        public void UnRegItemIndex()
        {
            // Unsubscribes 014B and removes the shared "INDEX" entry, even when the OTC index
            // subscription is still active.
            if (!enabled) return;
            string item = "INDEX";
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                item = item ?? "";
                _SQuotaAPI.Unsubscribe(FormatType.FMT014B, item);
                lock (_regItems)
                {
                    if (_regItems.Contains(item)) _regItems.Remove(item);
                }
            }
            catch (Exception ex)
            {
                OnError("UnRegItemIndex():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 取消訂閱 指數編號(INDEX) 裡所有指數的 OTCTickIndex </summary>
        public void UnRegItemIndexOTC()
        {
            // Unsubscribes 024B and removes the shared "INDEX" entry, even when the TWSE index
            // subscription is still active.
            if (!enabled) return;
            string item = "INDEX";
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                item = item ?? "";
                _SQuotaAPI.Unsubscribe(FormatType.FMT024B, item);
                lock (_regItems)
                {
                    if (_regItems.Contains(item)) _regItems.Remove(item);
                }
            }
            catch (Exception ex)
            {
                OnError("UnRegItemIndexOTC():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 取消訂閱 TickTWIndexData(014K)   </summary>
        public void UnRegItemTWIndex(string item)
        {
            // Unsubscribes FMT014K for the code and removes the code from the list.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                item = item ?? "";
                _SQuotaAPI.Unsubscribe(FormatType.FMT014K, item);
                lock (_regItems)
                {
                    if (_regItems.Contains(item)) _regItems.Remove(item);
                }
            }
            catch (Exception ex)
            {
                OnError("UnRegItemTWIndex():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 取消訂閱 OTCTickTWIndexData(024K)   </summary>
        public void UnRegItemTWIndexOTC(string item)
        {
            // Unsubscribes FMT024K for the code and removes the code from the list.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);

            try
            {
                item = item ?? "";
                _SQuotaAPI.Unsubscribe(FormatType.FMT024K, item);
                lock (_regItems)
                {
                    if (_regItems.Contains(item)) _regItems.Remove(item);
                }
            }
            catch (Exception ex)
            {
                OnError("UnRegItemTWIndexOTC():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 查詢訂閱標的清單 </summary>
        public string[] GetItemList()
        {
            // Returns a new empty array rather than null when not started.
            if (!enabled) return new string[0];
            try
            {
                Function.LogAction(_infoLog, MethodBase.GetCurrentMethod());
                string[] result = new string[0];
                // ToArray under the lock takes a snapshot, so the returned array is independent of
                // later Reg/UnReg calls.
                lock (_regItems)
                {
                    result = _regItems.ToArray();
                }
                return result;
            }
            catch (Exception ex)
            {
                // The error path also returns an empty array, so callers cannot tell a failure
                // from an empty list by the result alone.
                OnError("PFCQueryRegItemList():" + ex.Message);
                return new string[0];
            }
        }
        #endregion

        #region Query
        /// <summary> 即時行情的第一盤後資料(014A)Query </summary>
        public void GetLastTickBaseData(uint seq, string item)
        {
            // The query methods send a one-off request with the caller's seq and change nothing in
            // _regItems. A reply arrives through _SQuotaAPI_QueryData, which passes the reply's
            // seq on to the matching event.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);
            try
            {
                item = item ?? "";
                // Requests format 014A for one code; the reply surfaces on OnTickBaseData.
                _SQuotaAPI.Query(seq, FormatType.FMT014A, item);
            }
            catch (Exception ex)
            {
                OnError("GetLastTickBaseData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 即時行情的盤後資料(014D)Query </summary>
        public void GetLastTickData(uint seq, string item)
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);
            try
            {
                item = item ?? "";
                // Requests format 014D; the reply surfaces on OnTickData.
                _SQuotaAPI.Query(seq, FormatType.FMT014D, item);
            }
            catch (Exception ex)
            {
                OnError("GetLastTickData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 即時行情的開盤/開高/開低/收盤資料(014C)Query </summary>
        public void GetLastTickDataOpenclose(uint seq, string item)
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);
            try
            {
                item = item ?? "";
                // Requests format 014C; the reply surfaces on OnTickDataOpenclose.
                _SQuotaAPI.Query(seq, FormatType.FMT014C, item);
            }
            catch (Exception ex)
            {
                OnError("GetLastTickDataOpenclose():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 即時行情的第一盤後資料(024A)Query </summary>
        public void GetLastTickBaseDataOTC(uint seq, string item)
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);
            try
            {
                item = item ?? "";
                // Requests format 024A; the reply is delivered on the same OnTickBaseData event as
                // the TWSE format.
                _SQuotaAPI.Query(seq, FormatType.FMT024A, item);
            }
            catch (Exception ex)
            {
                OnError("GetLastTickBaseData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 即時行情的第二盤中資料(024D)Query </summary>
        public void GetLastTickDataOTC(uint seq, string item)
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);
            try
            {
                item = item ?? "";
                // Requests format 024D; the reply surfaces on OnTickData.
                _SQuotaAPI.Query(seq, FormatType.FMT024D, item);
            }
            catch (Exception ex)
            {
                OnError("GetLastTickData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 即時行情第三盤開/高/低 /收 資料(024C)Query </summary>
        public void GetLastTickDataOpencloseOTC(uint seq, string item)
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);
            try
            {
                item = item ?? "";
                // Requests format 024C; the reply surfaces on OnTickDataOpenclose.
                _SQuotaAPI.Query(seq, FormatType.FMT024C, item);
            }
            catch (Exception ex)
            {
                OnError("GetLastTickDataOpenclose():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 即時行情第一盤(批次揭示)指數資料(014B)Query </summary>
        public void GetIndexData(uint seq)
        {
            // No item parameter; the query always uses the fixed key "INDEX" for format 014B.
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), "INDEX");
            try
            {
                _SQuotaAPI.Query(seq, FormatType.FMT014B, "INDEX");
            }
            catch (Exception ex)
            {
                OnError("GetIndexData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 即時行情第三盤(批次揭示)指數資料(024B)Query </summary>
        public void GetIndexDataOTC(uint seq)
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), "INDEX");
            try
            {
                // Same as GetIndexData but for format 024B; the reply's TickIndexData.Type depends
                // on which payload class arrives.
                _SQuotaAPI.Query(seq, FormatType.FMT024B, "INDEX");
            }
            catch (Exception ex)
            {
                OnError("GetIndexData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 即時行情的第一盤指數資訊(014K)Query </summary>
        public void GetIndexTWData(uint seq, string item)
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);
            try
            {
                item = item ?? "";
                // Requests format 014K for one index code; the reply surfaces on
                // OnTickTWIndexData.
                _SQuotaAPI.Query(seq, FormatType.FMT014K, item);
            }
            catch (Exception ex)
            {
                OnError("GetLastTickBaseData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary> 即時行情的第三盤指數資訊(024K)Query </summary>
        public void GetIndexTWDataOTC(uint seq, string item)
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod(), item);
            try
            {
                item = item ?? "";
                // Requests format 024K for one index code; the reply surfaces on
                // OnTickTWIndexData.
                _SQuotaAPI.Query(seq, FormatType.FMT024K, item);
            }
            catch (Exception ex)
            {
                OnError("GetLastTickBaseData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Expects LogPath, ServerIP and Port to be set beforehand. The log is created before
        /// EnabledClient runs because EnabledClient's catch block and the connection callbacks
        /// write to it. enabled is set only after the connect attempt.
        /// </summary>
        internal void Start()
        {
            if( LogPath != "") _infoLog = new WriterLOG("SQuoteLOG", LogPath, true, true, false);
            // Writes the executing assembly's file version, prefixed with "V", as the first log
            // entry.
            _infoLog.WriteEntryData("V" + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString());

            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod());

            // With a blank ServerIP no client is created, and a later
            // SetServerByName/SetServerByIP call, allowed once enabled is true, makes the first
            // connection.
            EnabledClient(true);
            enabled = true;
        }

        /// <summary>
        /// Does nothing unless started, so repeated Stop calls are harmless no-ops.
        /// </summary>
        internal void Stop()
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, MethodBase.GetCurrentMethod());
            _infoLog.Close();
            // Only the local list is cleared; no Unsubscribe calls are made, and the subscriptions
            // go away with the disposed client.
            _regItems.Clear();
            EnabledClient(false);
            // IPList must be filled again before SetServerByName can work after a later Start.
            IPList.Clear();
            enabled = false;
        }

        #region privateMethod
        /// <summary>
        /// true builds, wires and connects a new client for ServerIP:Port. false marks the state
        /// disconnected, raises OnDisconnected and disposes the current client.
        /// </summary>
        private void EnabledClient(bool bol_status)
        {
            try
            {
                if (bol_status)//若true 將啟動此Client Socket
                {
                    if (ServerIP.Trim() == "")
                        return;

                    // A new client is created on every enable, so any subscriptions held by a
                    // previous client are not carried over.
                    _SQuotaAPI = new SQuotaAPI.TWSE.SQuota();
                    // All five handlers are attached before Connect, so the connect outcome and
                    // any data already have subscribers.
                    _SQuotaAPI.Connected += _SQuotaAPI_Connected1;
                    _SQuotaAPI.Disconnected += _SQuotaAPI_Disconnected1;
                    _SQuotaAPI.Error += _SQuotaAPI_Error1;
                    _SQuotaAPI.QueryData += _SQuotaAPI_QueryData;
                    _SQuotaAPI.QuotaData += _SQuotaAPI_QuotaData;
                    _SQuotaAPI.Connect(ServerIP, ushort.Parse(Port));
                }
                else//若false且Socket不為空值 將中斷電文主機連線
                {
                    // This runs even when no client exists, so OnDisconnected fires on every
                    // disable call.
                    isConnected = false;
                    if (OnDisconnected != null) OnDisconnected();
                    if (_SQuotaAPI != null)
                    {
                        // Handlers are detached before Dispose, so callbacks the old client raises
                        // during or after disposal do not reach this object. _SQuotaAPI keeps
                        // referencing the disposed instance afterwards.
                        _SQuotaAPI.Connected -= _SQuotaAPI_Connected1;
                        _SQuotaAPI.Disconnected -= _SQuotaAPI_Disconnected1;
                        _SQuotaAPI.Error -= _SQuotaAPI_Error1;
                        _SQuotaAPI.QueryData -= _SQuotaAPI_QueryData;
                        _SQuotaAPI.QuotaData -= _SQuotaAPI_QuotaData;
                        _SQuotaAPI.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from this method go only to the log; OnError is not raised.
                _infoLog.WriteEntryData("enabledSMarketInfoSocket():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles pushed subscription data, so every event raised here carries seq 0. Each case
        /// pairs a TWSE format with its OTC counterpart, and the branch is chosen by the runtime
        /// class of iData, not by formatType. Nothing is built when the event has no subscriber,
        /// and unrecognised classes or formats are dropped silently.
        /// </summary>
        void _SQuotaAPI_QuotaData(SQuota sender, FormatType formatType, string stockCode, IData iData)
        {
            switch (formatType)
            {
                case FormatType.FMT014A: //即時行情的第一盤後資料 TickBaseData 
                case FormatType.FMT024A: //即時行情的第一盤後資料 TickBaseData 
                    // Checking for a subscriber first skips building the object entirely when no
                    // one is listening.
                    if (OnTickBaseData != null)
                    {
                        if (iData is Data01)
                    { 
                         // 即時行情的第一盤後資料 
                            Data01 data = (Data01)iData;
                            BaseData baseData = new BaseData();
                            baseData.StockCode = data.StockCode;
                            baseData.StockName = data.StockName;
                            baseData.Class = data.產業別代碼;
                            baseData.Type = data.證券別代碼;
                            baseData.ErrorCode = data.股票異常代碼;
                            baseData.ReferencePrice = data.今日參考價;
                            baseData.RaisePrice = data.漲停價;
                            baseData.FallPrice = data.跌停價;
                            baseData.No10Flag = data.非10元面額註記;
                            baseData.ErrFlag = data.異常推介個股註記;
                            baseData.SPFlag = data.特殊異常證券註記;
                            baseData.BuyAfterFlag = data.可先買後賣當沖註記;
                            baseData.SellAfterFlag = data.可先賣後買當沖註記;
                            baseData.MFlag = data.豁免平盤下融券賣出註記;
                            baseData.BFlag = data.豁免平盤下借券賣出註記;
                            baseData.ReMatchSecond = data.撮合循環秒數;

                            // seq 0 marks this value as pushed data rather than a query reply.
                            OnTickBaseData(0, baseData);
                        }
                        else if (iData is OTC_Data01)
                        {
                            OTC_Data01 data = (OTC_Data01)iData;
                            BaseData baseData = new BaseData();
                            baseData.StockCode = data.StockCode;
                            baseData.StockName = data.StockName;
                            baseData.Class = data.產業別代碼;
                            baseData.Type = data.證券別代碼;
                            baseData.ErrorCode = data.股票異常代碼;
                            baseData.ReferencePrice = data.今日參考價;
                            baseData.RaisePrice = data.漲停價;
                            baseData.FallPrice = data.跌停價;
                            baseData.No10Flag = data.非10元面額註記;
                            baseData.ErrFlag = data.異常推介個股註記;
                            baseData.SPFlag = data.特殊異常證券註記;
                            baseData.BuyAfterFlag = data.可先買後賣當沖註記;
                            baseData.SellAfterFlag = data.可先賣後買當沖註記;
                            baseData.MFlag = data.豁免平盤下融券賣出註記;
                            baseData.BFlag = data.豁免平盤下借券賣出註記;
                            baseData.ReMatchSecond = data.撮合循環秒數;

                            OnTickBaseData(0, baseData);
                        }
                }
                    break;
                case FormatType.FMT014B: //即時行情的第一盤指數(批次揭示) TickIndexData
                case FormatType.FMT024B: //即時行情的第三盤指數(批次揭示) TickIndexData
                    if (OnTickIndexData != null)
                    {
                        // Data03 is tagged Public below and OTC_Data03 is tagged OTC. This tag is
                        // the only way a subscriber can tell the two markets apart.
                        if (iData is Data03)
                        {
                            Data03 data = (Data03)iData;
                            TickIndexData tickIndex = new TickIndexData();
                            tickIndex.Time = data.Time;
                            tickIndex.IndexValue = data.IndexValue;
                            tickIndex.Type = TickTypeEnum.Public;
                            OnTickIndexData(0, tickIndex);
                        }
                        else if (iData is OTC_Data03)
                        {
                            OTC_Data03 data = (OTC_Data03)iData;
                            TickIndexData tickIndex = new TickIndexData();
                            tickIndex.Time = data.Time;
                            tickIndex.IndexValue = data.IndexValue;
                            tickIndex.Type = TickTypeEnum.OTC;
                            OnTickIndexData(0, tickIndex);
                        }
                    }
                    break;
                case FormatType.FMT014D:// 即時行情的第二盤中資料 TickData
                case FormatType.FMT024D:// 即時行情的第二盤中資料 OTCTickData
                    if (OnTickData != null)
                    {
                        // The four best-price/volume arrays are handed over as returned by the
                        // source properties; no per-element copy is made here.
                        if (iData is Data06)
                        {
                            Data06 data = (Data06)iData;
                            TickData tickData = new TickData();
                            tickData.StockCode = data.StockCode;
                            tickData.Time = data.Time;
                            tickData.Status = data.試撮狀態;
                            tickData.TotalVolume = data.TotalVolume;
                            tickData.Price = data.Price;
                            tickData.Volume = data.Volume;
                            tickData.BestBuyPrice = data.BestBuyPrice;
                            tickData.BestBuyVolume = data.BestBuyVolume;
                            tickData.BestSellPrice = data.BestSellPrice;
                            tickData.BestSellVolume = data.BestSellVolume;

                            OnTickData(0, tickData);
                        }
                        else if (iData is OTC_Data06)
                        {
                            OTC_Data06 data = (OTC_Data06)iData;
                            TickData tickData = new TickData();
                            tickData.StockCode = data.StockCode;
                            tickData.Time = data.Time;
                            tickData.Status = data.試撮狀態;
                            tickData.TotalVolume = data.TotalVolume;
                            tickData.Price = data.Price;
                            tickData.Volume = data.Volume;
                            tickData.BestBuyPrice = data.BestBuyPrice;
                            tickData.BestBuyVolume = data.BestBuyVolume;
                            tickData.BestSellPrice = data.BestSellPrice;
                            tickData.BestSellVolume = data.BestSellVolume;

                            OnTickData(0, tickData);  
                        }
                    }
                    break;
                case FormatType.FMT014K://即時行情的第一盤指數資訊 TickTWIndexData
                case FormatType.FMT024K://即時行情的第三盤指數資訊 OTCTickTWIndexData
                    if (OnTickTWIndexData != null)
                    {
                        // TWSE index info arrives as Data10 and OTC index info as OTC_Data12; both
                        // map onto TickTWIndexData.
                        if (iData is Data10)
                        {
                            Data10 Data = (Data10)iData;
                            TickTWIndexData twData = new TickTWIndexData();
                            twData.Time = Data.Time;
                            twData.IndexCode = Data.IndexCode;
                            twData.IndexName = Data.IndexName;
                            twData.IndexValue = Data.IndexValue;

                            OnTickTWIndexData(0, twData);
                        }
                        else if (iData is OTC_Data12)
                        {
                            OTC_Data12 Data = (OTC_Data12)iData;
                            TickTWIndexData twData = new TickTWIndexData();
                            twData.Time = Data.Time;
                            twData.IndexCode = Data.IndexCode;
                            twData.IndexName = Data.IndexName;
                            twData.IndexValue = Data.IndexValue;

                            OnTickTWIndexData(0, twData);
                        }
                    }
                    break;
                case FormatType.FMT014C://即時行情的第一盤開低高收資料 TickDataOpenclose
                case FormatType.FMT024C://即時行情(三)開低高收資料 OTCTickDataOpenclose
                    if (OnTickDataOpenclose != null)
                    {
                        // TWSE open/high/low/close data arrives as Data12 and OTC as OTC_Data11.
                        if (iData is Data12)
                        {
                            Data12 Data = (Data12)iData;
                            TickDataOpenclose tickopen = new TickDataOpenclose();
                            tickopen.StockCode = Data.StockCode;
                            tickopen.Time = Data.Time;
                            tickopen.OpenPrice = Data.OpenPrice;
                            tickopen.HighPrice = Data.HighPrice;
                            tickopen.LowPrice = Data.LowPrice;
                            tickopen.Price = Data.Price;
                            tickopen.TotalVolume = Data.TotalVolume;

                            OnTickDataOpenclose(0, tickopen);
                        }
                        else if (iData is OTC_Data11)
                        {
                            OTC_Data11 Data = (OTC_Data11)iData;
                            TickDataOpenclose tickopen = new TickDataOpenclose();
                            tickopen.StockCode = Data.StockCode;
                            tickopen.Time = Data.Time;
                            tickopen.OpenPrice = Data.OpenPrice;
                            tickopen.HighPrice = Data.HighPrice;
                            tickopen.LowPrice = Data.LowPrice;
                            tickopen.Price = Data.Price;
                            tickopen.TotalVolume = Data.TotalVolume;

                            OnTickDataOpenclose(0, tickopen);
                        }
                    }
                    break;
                default: break;
            }
        }

        // 即時行情(快照) 申請位元 Query 專用
        void _SQuotaAPI_QueryData(SQuota sender, uint seq, FormatType formatType, string stockCode, IData iData)
        {
            // Mirrors _SQuotaAPI_QuotaData case for case, but passes the reply's seq to each event
            // so a caller can match it to the GetLast/GetIndex call that used the same seq.
            switch (formatType)
            {
                case FormatType.FMT014A: //即時行情的第一盤後資料 TickBaseData 
                case FormatType.FMT024A: //即時行情的第一盤後資料 TickBaseData 
                    // As on the push path, nothing is built when the event has no subscriber.
                    if (OnTickBaseData != null )
                    {
                        if (iData is Data01)
                    {
                        Data01 data = (Data01)iData;
                        BaseData baseData = new BaseData();
                        baseData.StockCode = data.StockCode;
                        baseData.StockName = data.StockName;
                        baseData.Class = data.產業別代碼;
                        baseData.Type = data.證券別代碼;
                        baseData.ErrorCode = data.股票異常代碼;
                        baseData.ReferencePrice = data.今日參考價;
                        baseData.RaisePrice = data.漲停價;
                        baseData.FallPrice = data.跌停價;
                        baseData.No10Flag = data.非10元面額註記;
                        baseData.ErrFlag = data.異常推介個股註記;
                        baseData.SPFlag = data.特殊異常證券註記;
                        baseData.BuyAfterFlag = data.可先買後賣當沖註記;
                        baseData.SellAfterFlag = data.可先賣後買當沖註記;
                        baseData.MFlag = data.豁免平盤下融券賣出註記;
                        baseData.BFlag = data.豁免平盤下借券賣出註記;
                        baseData.ReMatchSecond = data.撮合循環秒數;
                        // The reply's seq replaces the 0 used on the push path.
                        OnTickBaseData(seq, baseData);
                    }
                    else if (iData is OTC_Data01)
                        {
                            OTC_Data01 data = (OTC_Data01)iData;
                            BaseData baseData = new BaseData();
                            baseData.StockCode = data.StockCode;
                            baseData.StockName = data.StockName;
                            baseData.Class = data.產業別代碼;
                            baseData.Type = data.證券別代碼;
                            baseData.ErrorCode = data.股票異常代碼;
                            baseData.ReferencePrice = data.今日參考價;
                            baseData.RaisePrice = data.漲停價;
                            baseData.FallPrice = data.跌停價;
                            baseData.No10Flag = data.非10元面額註記;
                            baseData.ErrFlag = data.異常推介個股註記;
                            baseData.SPFlag = data.特殊異常證券註記;
                            baseData.BuyAfterFlag = data.可先買後賣當沖註記;
                            baseData.SellAfterFlag = data.可先賣後買當沖註記;
                            baseData.MFlag = data.豁免平盤下融券賣出註記;
                            baseData.BFlag = data.豁免平盤下借券賣出註記;
                            baseData.ReMatchSecond = data.撮合循環秒數;
                            OnTickBaseData(seq, baseData);
                    }
                }
                    break;
                case FormatType.FMT014B: //即時行情的第一盤指數(批次揭示) TickIndexData
                case FormatType.FMT024B: //即時行情的第三盤指數(批次揭示) TickIndexData
                    if (OnTickIndexData != null )
                    {
                        if (iData is Data03)
                    { 
                        Data03 data = (Data03)iData;
                        TickIndexData tickIndex = new TickIndexData();
                        tickIndex.Time = data.Time;
                        tickIndex.IndexValue = data.IndexValue;
                        // The Public/OTC tag follows the payload class, exactly as in the push
                        // handler.
                        tickIndex.Type = TickTypeEnum.Public;
                        OnTickIndexData(seq, tickIndex);
                    }
                    else if (iData is OTC_Data03)
                        {
                            OTC_Data03 data = (OTC_Data03)iData;
                            TickIndexData tickIndex = new TickIndexData();
                            tickIndex.Time = data.Time;
                            tickIndex.IndexValue = data.IndexValue;
                            tickIndex.Type = TickTypeEnum.OTC;
                            OnTickIndexData(seq, tickIndex);
                        }
                }
                    break;
                case FormatType.FMT014D:// 即時行情的第二盤中資料 TickData
                case FormatType.FMT024D:// 即時行情的第二盤中資料 OTCTickData
                    if (OnTickData != null )
                    {
                        if (iData is Data06)
                    {
                        Data06 data = (Data06)iData;
                        TickData tickData = new TickData();
                        tickData.StockCode = data.StockCode;
                        tickData.Time = data.Time;
                        tickData.Status = data.試撮狀態;
                        tickData.TotalVolume = data.TotalVolume;
                        tickData.Price = data.Price;
                        tickData.Volume = data.Volume;
                        tickData.BestBuyPrice = data.BestBuyPrice;
                        tickData.BestBuyVolume = data.BestBuyVolume;
                        tickData.BestSellPrice = data.BestSellPrice;
                        tickData.BestSellVolume = data.BestSellVolume;

                        // Carries the query seq, unlike the push path's 0.
                        OnTickData(seq, tickData);
                    }
                    else if (iData is OTC_Data06)
                        {
                            OTC_Data06 data = (OTC_Data06)iData;
                            TickData tickData = new TickData();
                            tickData.StockCode = data.StockCode;
                            tickData.Time = data.Time;
                            tickData.Status = data.試撮狀態;
                            tickData.TotalVolume = data.TotalVolume;
                            tickData.Price = data.Price;
                            tickData.Volume = data.Volume;
                            tickData.BestBuyPrice = data.BestBuyPrice;
                            tickData.BestBuyVolume = data.BestBuyVolume;
                            tickData.BestSellPrice = data.BestSellPrice;
                            tickData.BestSellVolume = data.BestSellVolume;

                            OnTickData(seq, tickData);  
                        }
                }
                    break;
                case FormatType.FMT014K://即時行情的第一盤指數資訊 TickTWIndexData
                case FormatType.FMT024K://即時行情的第三盤指數資訊 OTCTickTWIndexData
                    if (OnTickTWIndexData != null )
                    {
                        if (iData is Data10)
                    {
                        Data10 Data = (Data10)iData;
                        TickTWIndexData twData = new TickTWIndexData();
                        twData.Time = Data.Time;
                        twData.IndexCode = Data.IndexCode;
                        twData.IndexName = Data.IndexName;
                        twData.IndexValue = Data.IndexValue;

                        // The query seq is forwarded with the TWSE index value.
                        OnTickTWIndexData(seq, twData);
                    }
                    else if (iData is OTC_Data12)
                        {
                            OTC_Data12 Data = (OTC_Data12)iData;
                            TickTWIndexData twData = new TickTWIndexData();
                            twData.Time = Data.Time;
                            twData.IndexCode = Data.IndexCode;
                            twData.IndexName = Data.IndexName;
                            twData.IndexValue = Data.IndexValue;

                            OnTickTWIndexData(seq, twData);
                        }
                }
                    break;
                case FormatType.FMT014C://即時行情的第一盤開低高收資料 TickDataOpenclose
                case FormatType.FMT024C://即時行情(三)開低高收資料 OTCTickDataOpenclose
                    if (OnTickDataOpenclose != null) 
                {
                        if (iData is Data12)
                    {
                        Data12 Data = (Data12)iData;
                        TickDataOpenclose tickopen = new TickDataOpenclose();
                        tickopen.StockCode = Data.StockCode;
                        tickopen.Time = Data.Time;
                        tickopen.OpenPrice = Data.OpenPrice;
                        tickopen.HighPrice = Data.HighPrice;
                        tickopen.LowPrice = Data.LowPrice;
                        tickopen.Price = Data.Price;
                        tickopen.TotalVolume = Data.TotalVolume;

                        // The query seq is forwarded with the open/high/low/close values.
                        OnTickDataOpenclose(seq, tickopen);
                    }
                    else if (iData is OTC_Data11)
                        {
                            OTC_Data11 Data = (OTC_Data11)iData;
                            TickDataOpenclose tickopen = new TickDataOpenclose();
                            tickopen.StockCode = Data.StockCode;
                            tickopen.Time = Data.Time;
                            tickopen.OpenPrice = Data.OpenPrice;
                            tickopen.HighPrice = Data.HighPrice;
                            tickopen.LowPrice = Data.LowPrice;
                            tickopen.Price = Data.Price;
                            tickopen.TotalVolume = Data.TotalVolume;

                            OnTickDataOpenclose(seq, tickopen);
                        }
                }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Client errors are only written to the log, with the message appended directly after the
        /// tag; they are not forwarded to OnError.
        /// </summary>
        private void _SQuotaAPI_Error1(SQuota sender, Exception exception, String message)
        {
            _infoLog.WriteEntryData("_SQuotaAPI_Error1" + message);
        }

        /// <summary>
        /// Runs on the client's thread when the connection drops. It always updates the state and
        /// raises OnDisconnected, but reports through OnError only under the throttle below.
        /// </summary>
        private void _SQuotaAPI_Disconnected1(SQuota sender)
        {
            // The first disconnect after startup sets the baseline to now, so the difference is 0
            // in the same call. For example, with interval 20 and a first drop at second 1000, the
            // baseline becomes 1000 and 0 > 20 is false, so no report is made.
            if (lastDisconnectSeconds == 0)
            {
                lastDisconnectSeconds = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
            }

            // OnError is raised only when a connect has happened since the last report
            // (lastDisConnectStatus is false) and more than RENVORIO.intervalSeconds have passed.
            // For example, last = 36000 (10:00:00), now = 36030, interval 20: 30 > 20, so it
            // reports. Seconds are counted from DateTime.Now.Ticks, so across midnight the
            // difference stays positive.
            if ((DateTime.Now.Ticks / TimeSpan.TicksPerSecond - lastDisconnectSeconds) > RENVORIO.intervalSeconds && !lastDisConnectStatus)
            {
                // The message says the spot quote connection has closed and includes
                // ServerIP:Port.
                OnError("現貨報價連線已關閉" + ServerIP + ":" + Port);
                // Resetting the baseline and setting the flag means a new report needs both
                // another connect and a further interval to pass.
                lastDisconnectSeconds = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                lastDisConnectStatus = true;
            }

            // These lines run on every disconnect, reported or not, so IsConnected and
            // OnDisconnected do not depend on the throttle.
            isConnected = false;
            if (OnDisconnected != null) OnDisconnected();
            _infoLog.WriteEntryData("現貨報價連線已關閉" + ServerIP + ":" + Port);
        }

        private void _SQuotaAPI_Connected1(SQuota sender)
        {
            // Clearing the flag allows the next disconnect to be reported, provided more than
            // intervalSeconds have passed since lastDisconnectSeconds.
            lastDisConnectStatus = false;
            isConnected = true;
            if (OnConnected != null) OnConnected();
            // Logs that the quote connection succeeded, with the address, after subscribers have
            // been notified through OnConnected.
            _infoLog.WriteEntryData("行情連線成功" + ServerIP + ":" + Port);
        }
        #endregion
    }
}
