/*
 * Connects to the BOSHistoryQuery web service and exposes account queries (real-time margin,
 * positions, open positions) plus two account actions (combine and net). Each public call runs in
 * the same order: the enabled gate, a log entry, a per-minute counter check, null/whitespace
 * cleanup, an account permission check, and then the service call. Margin and position queries are
 * asynchronous; their completion handlers turn the returned XML into a DataSet and raise the typed
 * data events. The open-position query and both actions call the service synchronously. Start must
 * run before any call does work; Stop disables the class and fires OnDisconnected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Linq;

namespace RENVORIO
{
    public class DAccount
    {
        public event EventHandler OnDisconnected;
        public event EventHandler OnConnected;

        internal event ErrorEventHandler OnError;

        internal delegate void ErrorEventHandler(string msg);

        public virtual event MarginDataEventHandler OnMarginData;
        public virtual event PositionDataEventHandler OnPositionData;
        public virtual event UnLiquidationMainDataEventHandler OnUnLiquidationMainData;
        public virtual event MarginErrorEventHandler OnMarginError;
        public virtual event PositionErrorEventHandler OnPositionError;
        public virtual event UnLiquidationMainErrorEventHandler OnUnLiquidationMainError;

        
        /// <summary>
        /// This delegate is declared inside the class, so OnConnected and OnDisconnected use it and
        /// take no arguments, unlike System.EventHandler.
        /// </summary>
        public delegate void EventHandler();

        
        #region 即時保證金
        /// <summary>
        /// Subscribers get the margin fields by position only. The order here matches the order in
        /// which the completion handler reads the columns, so the two must change together.
        /// </summary>
        public delegate void MarginDataEventHandler(string EXRATE, string LCTDAB, string LTDAB,
string DWAMT, string OSPRTLOS, string PRTLOS, string OPTOSPRTLOS, string OPTPRTLOS, string TPREMIUM, string ORIGNFEE,
string CTAXAMT, string ORDPREMIUM, string CTDAB, string ORDIAMT, string IAMT, string MAMT,
string ORDCEXCESS, string BPREMIUM, string SPREMIUM, string OPTEQUITY, string INIRATE,
string MATRATE, string OPTRATE, string TWDOPTEQUITY, string TWDINIRATE, string TWDORDEXCESS,
string TMP1PRICES, string EXCERCISEPRICE, string SYSDATE, string SYSTIME);
        /// <summary>
        /// ERRORCODE is "001" when the per-minute limit is hit and "002" when the query or its
        /// parsing fails.
        /// </summary>
        public delegate void MarginErrorEventHandler(string ERRORCODE, string MESSAGE);
        #endregion

        #region 即時部位
        /// <summary>
        /// count is the number of rows passed on for one response and recordno is the row's 1-based
        /// index among them. A reply with no match arrives as a single call with both set to "0".
        /// </summary>
        public delegate void PositionDataEventHandler(string count, string recordno, string investorAcno, string ProductId,
            string productKind, string OTQtyB, string OTQtyS, string NowOrderQtyB, string NowOrderQtyS, string NowMatchQtyB,
            string NowMatchQtyS, string TodayEnd, string NowOTQtyB, string NowOTQtyS, string RealPrice, string AvgCostB,
            string AvgCostS, string PriceDiffB, string PriceDiffS, string PricePL, string Currency, string LiquidationPL);
        public delegate void PositionErrorEventHandler(string ERRORCODE, string MESSAGE);
        #endregion

        #region 即時未平倉
        /// <summary>
        /// Uses the same count/recordno scheme as the position event. RefTotalPrice is computed
        /// locally, not taken as returned by the service.
        /// </summary>
        public delegate void UnLiquidationMainDataEventHandler(string count, string recordno, string investorAcno, string BS, string ProductId,
            string TotalOTQTY, string RefTotalPrice, string RefTotalPL, string AvgMatchPrice, string productKind, string currency,
            string realPrice, string multiplecomno, string multipleBS, string multipleMatchPrice1, string multipleMatchPrice2, string PriceDiff, string MultiName);

        public delegate void UnLiquidationMainErrorEventHandler(string ERRORCODE, string MESSAGE);
        #endregion

        /// <summary>
        /// Set only by EnabledConnect, SetServerByIP's failure path and Stop. An empty ServerIP
        /// leaves it unchanged.
        /// </summary>
        private bool isConnected;
        public bool IsConnected
        {
            get { return isConnected; }
        }

        /// <summary>
        /// Gate for every public operation. It becomes true only at the end of Start, after both
        /// counters exist, and Stop clears it first.
        /// </summary>
        private bool enabled = false;

        /// <summary>
        /// One proxy instance is shared by all queries. Its Url is rewritten by EnabledConnect
        /// whenever the server changes.
        /// </summary>
        private DDSCBOSHistoryQuery.BOSHistoryQuery objBOSHistoryQuery = new DDSCBOSHistoryQuery.BOSHistoryQuery();

        internal string ServerIP = "";
        internal string WebPort = "";
        internal string WebProtocal = "http";
        /// <summary>
        /// Maps a server name to a string array. SetServerByName uses element 0 as the IP, and the
        /// Server getter compares every element against ServerIP and WebPort.
        /// </summary>
        internal Dictionary<string, string[]> IPList = new Dictionary<string, string[]>();

        /// <summary>
        /// Supplies the per-minute limits (daccountcounts, dcombinecounts) that Start reads, and
        /// OrderSettingData, whose keys are the accounts CheckACTNO accepts.
        /// </summary>
        internal UserInfo userInfo = new UserInfo();

        internal string LogPath = "";                           // log 路徑
        private WriterLOG _infoLog;                             // log function

        /// <summary>
        /// Shared by GetMargin, GetPosition and GetUnLiquidation, so together they draw on one
        /// per-minute allowance.
        /// </summary>
        private watchCount _watchCount;
        /// <summary>
        /// Shared by Combine and Net, which draw on a separate allowance of userInfo.dcombinecounts
        /// per minute.
        /// </summary>
        private watchCount _watchCombineCount;

        #region 內建功能

        public string Server
        {
            get
            {
                // With no named servers configured, the raw IP is reported instead of a name.
                if (IPList.Count == 0)
                    return ServerIP;
                else
                {
                    return (from x in IPList
                            where ((from y in x.Value
                                    select y).Except(new string[] { ServerIP, WebPort })).Count().Equals(0)
                            select x.Key).FirstOrDefault();
                }
            }
        }
        public void SetServerByName(string server)
        {
            if (enabled.Equals(false))
                return;

            // A null name becomes "", which is then looked up like any other key. An unknown name
            // changes nothing and raises no event.
            server = server ?? "";
            Function.LogAction(_infoLog, MethodInfo.GetCurrentMethod(), server);
            if (IPList.ContainsKey(server))
            {
                // Only the IP (element 0) is switched. WebPort and WebProtocal keep their current
                // values.
                SetServerByIP(IPList[server][0]);
            }
        }
        internal void SetServerByIP(string ip)
        {
            // ServerIP must be assigned before EnabledConnect, which builds the service URL from
            // it.
            ServerIP = ip;

            try
            {
                // EnabledConnect catches its own connection exceptions, sets isConnected and
                // raises the events itself.
                EnabledConnect();
                _infoLog.WriteEntryData("帳務連線切換成功:" + ServerIP);
            }
            catch (Exception ex)
            {
                // On an exception here, the class is marked disconnected and subscribers are told
                // through OnDisconnected.
                isConnected = false;
                _infoLog.WriteEntryData("帳務連線切換失敗:" + ServerIP + ex.Message.ToString());
                if (OnDisconnected != null) OnDisconnected();
            }
        }
        public string[] GetServerList()
        {
            // Returns an empty array, not null, when the class has not been started or has been
            // stopped.
            if (enabled.Equals(false))
                return new string[] { };


            Function.LogAction(_infoLog, MethodInfo.GetCurrentMethod());
            // The names are copied into a new array, so callers cannot change IPList through the
            // result.
            string[] result = new string[IPList.Keys.Count];
            IPList.Keys.CopyTo(result, 0);
            return result;
        }
        #endregion

        #region 功能實作
        public void GetMargin(string CustomerId, string currency)
        {
            if (enabled.Equals(false))
                return;

            Function.LogAction(_infoLog, MethodInfo.GetCurrentMethod(), CustomerId, currency);

            // A false result from the counter means the per-minute allowance is used up. The
            // request is then refused with code "001" and never reaches the service.
            if (_watchCount.checkOrderCountByMinute() == false)
            {
                //異常訊息
                if (OnMarginError != null) OnMarginError("001", "超過每分鐘查詢限制次數" + userInfo.daccountcounts.ToString());
                _infoLog.WriteEntryData("超過每分鐘查詢限制次數" + userInfo.daccountcounts.ToString());
            }
            else
            {
                // Null arguments become "" and are trimmed. The trimmed values go to the service
                // and the user state.
                CustomerId = CustomerId ?? "";
                currency = currency ?? "";
                CustomerId = CustomerId.Trim();
                currency = currency.Trim();

                // CheckACTNO reports a rejected account through OnError, so this method just
                // returns without a margin event.
                if (CheckACTNO(CustomerId).Equals(false)) return;

                // Removing the handler before adding it keeps exactly one subscription on the
                // shared proxy. Without it, each call would add a handler and one response would
                // raise OnMarginData several times.
                objBOSHistoryQuery.WS_getReal_MarginCompleted -= objBOSHistoryQuery_WS_getReal_MarginCompleted;
                objBOSHistoryQuery.WS_getReal_MarginCompleted += objBOSHistoryQuery_WS_getReal_MarginCompleted;
                // The {CustomerId, currency} array travels as the async user state and comes back
                // in the completion args.
                objBOSHistoryQuery.WS_getReal_MarginAsync(Function.GetCompany(userInfo, CustomerId), CustomerId, currency, new string[] { CustomerId, currency });
            }

        }

        /// <summary>
        /// Runs when the async margin call completes. Exactly one outcome is reported: nothing for
        /// a cancellation, a data event on success, or error "002" for a service fault or any
        /// exception during parsing.
        /// </summary>
        private void objBOSHistoryQuery_WS_getReal_MarginCompleted(object sender, DDSCBOSHistoryQuery.WS_getReal_MarginCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    _infoLog.WriteEntryData("WS_getReal_Margin被取消");
                }
                else if (e.Error == null)
                {
                    _infoLog.WriteEntryData("WS_getReal_Margin收到" + e.Result.OuterXml);
                    DataSet ds = new DataSet();
                    StringReader stream = new StringReader(e.Result.OuterXml);
                    // ReadXml builds the tables from the returned XML. When the reply holds no
                    // records, no table or an empty table results.
                    ds.ReadXml(stream);
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row of the first table is used, and any further rows are
                        // ignored.
                        DataRow r = ds.Tables[0].Rows[0];
                        // Reading a column that is missing from the returned XML throws. The catch
                        // below turns that into error "002".
                        OnMarginData(r["EXRATE"].ToString(), r["LCTDAB"].ToString(),
                      r["LTDAB"].ToString(), r["DWAMT"].ToString(), r["OSPRTLOS"].ToString(),
                      r["PRTLOS"].ToString(), r["OPTOSPRTLOS"].ToString(), r["OPTPRTLOS"].ToString(), r["TPREMIUM"].ToString(),
                      r["ORIGNFEE"].ToString(), r["CTAXAMT"].ToString(), r["ORDPREMIUM"].ToString(),
                      r["CTDAB"].ToString(), r["ORDIAMT"].ToString(), r["IAMT"].ToString(), r["MAMT"].ToString(),
                      r["ORDCEXCESS"].ToString(), r["BPREMIUM"].ToString(), r["SPREMIUM"].ToString(),
                      r["OPTEQUITY"].ToString(), r["INIRATE"].ToString(), r["MATRATE"].ToString(),
                      r["OPTRATE"].ToString(), r["TWDOPTEQUITY"].ToString(), r["TWDINIRATE"].ToString(),
                        r["TWDORDEXCESS"].ToString(), r["TMP1PRICE"].ToString(), r["EXCERCISEPRICE"].ToString(), r["SYSDATE"].ToString(), r["SYSTIME"].ToString());
                    }
                    else
                    {
                        // An empty reply is still reported as data, with all 30 fields set to "",
                        // so callers always receive a result event.
                        OnMarginData("", "",
                    "", "",
                    "", "", "",
                    "", "",
                    "", "",
                    "", "",
                    "", "", "", "",
                    "", "", "",
                    "", "",
                    "",
                    "", "",
                    "", "",
                    "", "", "");
                    }
                }
                else
                {
                    // The caller sees only the generic "002" message. The service's own error text
                    // goes to the log.
                    if (OnMarginError != null) OnMarginError("002", "查詢異常");
                    _infoLog.WriteEntryData("WS_getReal_Margin發生錯誤" + e.Error.Message.ToString());
                }
            }
            catch (Exception ex)
            {
                if (OnMarginError != null) OnMarginError("002", "查詢異常");
                _infoLog.WriteEntryData("WS_getReal_Margin ex" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        public void GetPosition(string CustomerId, string productid)
        {
            if (enabled.Equals(false))
                return;

            Function.LogAction(_infoLog, MethodInfo.GetCurrentMethod(), CustomerId, productid);

            // Applies the same shared per-minute check as GetMargin. Position requests therefore
            // use up the margin allowance too.
            if (_watchCount.checkOrderCountByMinute() == false)
            {
                //異常訊息
                if (OnPositionError != null) OnPositionError("001", "超過每分鐘查詢限制次數" + userInfo.daccountcounts.ToString());
                _infoLog.WriteEntryData("超過每分鐘查詢限制次數" + userInfo.daccountcounts.ToString());
            }
            else
            {
                CustomerId = CustomerId ?? "";
                productid = productid ?? "";
                CustomerId = CustomerId.Trim();
                productid = productid.Trim();
                _infoLog.WriteEntryData("即時部位收到查詢 : " + CustomerId);
                if (CheckACTNO(CustomerId).Equals(false)) return;

                objBOSHistoryQuery.WS_getReal_PositionCompleted -= objBOSHistoryQuery_WS_getReal_PositionCompleted;
                objBOSHistoryQuery.WS_getReal_PositionCompleted += objBOSHistoryQuery_WS_getReal_PositionCompleted;
                // The user state array carries productid, because the filter by product is applied
                // locally on the reply rather than sent to the service.
                objBOSHistoryQuery.WS_getReal_PositionAsync("2",
                    Function.GetCompany(userInfo, CustomerId), CustomerId, new string[] { CustomerId, productid });
            }
        }

        private void objBOSHistoryQuery_WS_getReal_PositionCompleted(object sender, DDSCBOSHistoryQuery.WS_getReal_PositionCompletedEventArgs e)
        {            
            try
            {
                if (e.Cancelled)
                {
                    _infoLog.WriteEntryData("WS_getReal_Position被取消");
                }
                else if (e.Error == null)
                {
                    // Element 1 of the user state is the trimmed productid that GetPosition placed
                    // there.
                    string productid = ((string[])e.UserState)[1];
                    DataSet ds = new DataSet();
                    _infoLog.WriteEntryData("WS_getReal_Position收到" + e.Result.OuterXml);
                    StringReader stream = new StringReader(e.Result.OuterXml);
                    ds.ReadXml(stream);
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        int count = 1;
                        string sfilter = "";
                        if (productid != "")
                        {
                            // Single quotes are doubled for DataTable.Select syntax. For example,
                            // productid TX'A gives the filter ProductId='TX''A'.
                            sfilter = "ProductId='" + productid.Replace("'", "''") + "' ";
                        }

                        // An empty filter string makes Select return every row, so a blank
                        // productid reports all positions.
                        DataRow[] rows = ds.Tables[0].Select(sfilter);
                        foreach (DataRow r in rows)
                        {
                            // The first argument is the number of rows that passed the filter.
                            // The second argument is a 1-based sequence number over them.
                            OnPositionData(rows.Length.ToString(), count.ToString(),r["investorAcno"].ToString(),
                             r["ProductId"].ToString(), r["productKind"].ToString(),
                                    r["OTQtyB"].ToString(), r["OTQtyS"].ToString(),
                                    r["NowOrderQtyB"].ToString(), r["NowOrderQtyS"].ToString(),
                                    r["NowMatchQtyB"].ToString(), r["NowMatchQtyS"].ToString(),
                                    r["TodayEnd"].ToString(), r["NowOTQtyB"].ToString(), r["NowOTQtyS"].ToString(),
                                    r["RealPrice"].ToString(),
                                    r["AvgCostB"].ToString(), r["AvgCostS"].ToString(),
                                    r["PriceDiffB"].ToString(), r["PriceDiffS"].ToString(), r["PricePL"].ToString(),
                                    r["Currency"].ToString(), r["LiquidationPL"].ToString());
                            count++;
                        }
                        // count still 1 means no row passed the filter. One placeholder event with
                        // "0","0" and the requested productid is then sent, so the caller always
                        // gets a reply.
                        if (count == 1)
                        {
                            OnPositionData("0", "0", "",productid, "","","", "", "", "", "", "",
                        "", "", "", "", "", "", "", "", "", "");   
                        }
                    }
                    else
                    {
                        // Placeholder for a reply with no rows at all. It has the same shape as
                        // the no-match case above.
                        OnPositionData("0", "0", "",productid,
                        "","",
                        "", "",
                        "", "",
                        "", "",
                        "", "", "", "",
                        "", "",
                        "",
                        "", "",
                        "");
                    }
                }
                else
                {
                    if (OnPositionError != null) OnPositionError("002", "查詢異常");
                    _infoLog.WriteEntryData("WS_getReal_Position發生錯誤" + e.Error.Message.ToString());
                }
            }
            catch (Exception ex)
            {
                if (OnPositionError != null) OnPositionError("002", "查詢異常");
                _infoLog.WriteEntryData("WS_getReal_Position ex" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the margin and position queries, this one is synchronous. The data events fire on
        /// the caller's thread before the method returns.
        /// </summary>
        public void GetUnLiquidation(string CustomerId, string productid)
        {
            {
                if (this.enabled.Equals(false))
                    return;

                Function.LogAction(_infoLog, MethodInfo.GetCurrentMethod(), CustomerId, productid);

                string company;

                // Uses the same counter as margin and position queries, so it shares their
                // per-minute allowance.
                if (this._watchCount.checkOrderCountByMinute() == false)
                {
                    if (this.OnUnLiquidationMainError != null) this.OnUnLiquidationMainError("001", "超過每分鐘查詢限制次數" + this.userInfo.daccountcounts.ToString());
                    this._infoLog.WriteEntryData("超過每分鐘查詢限制次數" + this.userInfo.daccountcounts.ToString());
                }
                else
                {
                    CustomerId = CustomerId ?? "";
                    productid = productid ?? "";
                    CustomerId = CustomerId.Trim();
                    productid = productid.Trim();
                    _infoLog.WriteEntryData("未平倉資料收到查詢 : " + CustomerId);
                    if (this.CheckACTNO(CustomerId).Equals(false)) return;
                    
                    company = Function.GetCompany(userInfo, CustomerId);

                    try
                    {
                        // The service is queried twice, with "1" and then with "2" as the third
                        // argument. The two replies are combined before filtering.
                        XmlNode n_h = this.objBOSHistoryQuery.WS_getReal_TotalUnLiquidation(company,
                            CustomerId, "1", "NTT", "");

                        XmlNode n_m = this.objBOSHistoryQuery.WS_getReal_TotalUnLiquidation(company,
                            CustomerId, "2", "NTT", "");

                        DataSet ds = new DataSet();

                        // ds starts as an empty DataSet. If the first reply is null, the second
                        // reply's table is copied in and becomes the only table.
                        if (n_h != null)
                        {
                            DataSet ds_h = new DataSet();
                            StringReader streamh = new StringReader(n_h.OuterXml);
                            ds_h.ReadXml(streamh);
                            ds = ds_h;
                        }

                        if (n_m != null)
                        {
                            DataSet ds_m = new DataSet();
                            StringReader streamm = new StringReader(n_m.OuterXml);
                            ds_m.ReadXml(streamm);

                            // Both replies are reduced to a single table 0. Only the first table
                            // of the second reply is copied in or merged, so any other tables it
                            // holds are dropped.
                            if (ds_m.Tables.Count > 0 && ds.Tables.Count == 0)
                                ds.Tables.Add(ds_m.Tables[0].Copy());
                            else if (ds_m.Tables.Count > 0 && ds.Tables.Count > 0) 
                                ds.Tables[0].Merge(ds_m.Tables[0]);

                        }

                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            int count = 1;
                            string sfilter = "";
                            if (productid != "")
                            {
                                string escapedId = productid.Replace("'", "''");
                                // A row matches when either its ProductId or its multiplecomno
                                // equals the requested id, so combined entries that reference the
                                // product are included.
                                sfilter = "ProductId='" + escapedId + "' or multiplecomno='" + escapedId+"'";
                            }

                            DataRow[] rows = ds.Tables[0].Select(sfilter);
                            foreach (DataRow r in rows)
                            {
                                // The currency column is overwritten on every row before it is
                                // reported.
                                r["currency"] = "NTT";

                                decimal realPrice;

                                decimal TotalOTQTY;

                                decimal cntsize;


                                // A value that fails to parse leaves 0, so a missing price,
                                // quantity or size makes RefTotalPrice "0".
                                decimal.TryParse(r["realPrice"].ToString(), out realPrice);
                                decimal.TryParse(r["TotalOTQTY"].ToString(), out TotalOTQTY);
                                decimal.TryParse(r["cntsize"].ToString(), out cntsize);
                                
                                // Computed as price × quantity × contract size. For example, 17000
                                // × 2 × 50 = 1700000 gives "1,700,000". Up to four decimals are
                                // kept, so 12.5 × 3 × 1.1 = 41.25 gives "41.25".
                                r["RefTotalPrice"] = (realPrice * TotalOTQTY * cntsize).ToString("#,##0.####");
                                
                                // As with positions, the first argument is the number of rows
                                // that passed the filter and the second is the 1-based sequence
                                // number among them.
                                OnUnLiquidationMainData(rows.Length.ToString(), count.ToString(), r["investorAcno"].ToString(), r["BS"].ToString(), r["ProductId"].ToString(),
                                r["TotalOTQTY"].ToString(), r["RefTotalPrice"].ToString(), r["RefTotalPL"].ToString(), r["AvgMatchPrice"].ToString(), 
                                r["productKind"].ToString(), r["currency"].ToString(), r["realPrice"].ToString(), r["multiplecomno"].ToString(), r["multipleBS"].ToString(),
                                                r["multipleMatchPrice1"].ToString(), r["multipleMatchPrice2"].ToString(), r["PriceDiff"].ToString(), r["MultiName"].ToString());
                                count++;
                            }
                            // count still 1 means nothing matched the filter. A single placeholder
                            // event with "0","0" and the requested productid is sent.
                            if (count == 1)
                            {
                                OnUnLiquidationMainData("0", "0", "", "", productid, "", "", "", "", "", "", "", "", "", "", "", "", "");
                            }
                        }
                        else
                        {
                            OnUnLiquidationMainData("0", "0", "",
                            "", productid,
                            "", "",
                            "", "",
                            "", "",
                            "", "", "", "",
                            "", "",
                            "");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the two service calls, from merging, or from a
                        // missing column is reported as "002", with details in the log.
                        if (OnUnLiquidationMainError != null) OnUnLiquidationMainError("002", "查詢異常");
                        _infoLog.WriteEntryData("WS_getReal_TotalUnLiquidation ex" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
                    }
                }
            }

        }

        private void objBOSHistoryQuery_WS_getReal_TotalUnLiquidationCompleted(object sender, DDSCBOSHistoryQuery.WS_getReal_TotalUnLiquidationCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    _infoLog.WriteEntryData("WS_getReal_UnLiquidation被取消");
                }
                else if (e.Error == null)
                {
                    string productid = ((string[])e.UserState)[1];
                    DataSet ds = new DataSet();
                    _infoLog.WriteEntryData("WS_getReal_UnLiquidation收到" + e.Result.OuterXml);
                    StringReader stream = new StringReader(e.Result.OuterXml);
                    ds.ReadXml(stream);
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        int count = 1;
                        string sfilter = "";
                        if (productid != "")
                        {
                            string escapedId = productid.Replace("'", "''");
                            sfilter = "ProductId='" + escapedId + "' or multiplecomno='" + escapedId + "'";
                        }

                        DataRow[] rows = ds.Tables[0].Select(sfilter);
                        foreach (DataRow r in rows)
                        {
                            r["currency"] = "NTT";

                            decimal realPrice;
                            decimal TotalOTQTY;
                            decimal cntsize;

                            decimal.TryParse(r["realPrice"].ToString(), out realPrice);
                            decimal.TryParse(r["TotalOTQTY"].ToString(), out TotalOTQTY);
                            decimal.TryParse(r["cntsize"].ToString(), out cntsize);

                            r["RefTotalPrice"] = (realPrice * TotalOTQTY * cntsize).ToString("#,##0.####");
                                                    
                            OnUnLiquidationMainData(rows.Length.ToString(), count.ToString(), 
                                r["investorAcno"].ToString(), r["BS"].ToString(), r["ProductId"].ToString(),
                                r["TotalOTQTY"].ToString(), r["RefTotalPrice"].ToString(), r["RefTotalPL"].ToString(), r["AvgMatchPrice"].ToString(), r["productKind"].ToString(), r["currency"].ToString(), r["realPrice"].ToString(), r["multiplecomno"].ToString(), r["multipleBS"].ToString(),
                                                r["multipleMatchPrice1"].ToString(), r["multipleMatchPrice2"].ToString(), r["PriceDiff"].ToString(), r["MultiName"].ToString());
                            count++;
                        }
                        if (count == 1)
                        {
                            OnUnLiquidationMainData("0", "0", "",
                            "", productid, "", "", "", "", "", "", "", "", "", "", "", "", "");   
                        }
                    }
                    else
                    {
                        OnUnLiquidationMainData("0", "0", "",
                        "", productid,
                        "", "",
                        "", "",
                        "", "",
                        "", "", "", "",
                        "", "",
                        "");
                    }
                }
                else
                {
                    if (OnUnLiquidationMainError != null) OnUnLiquidationMainError("002", "查詢異常");
                    _infoLog.WriteEntryData("WS_getReal_UnLiquidation發生錯誤" + e.Error.Message.ToString());
                }
            }
            catch (Exception ex)
            {
                if (OnUnLiquidationMainError != null) OnUnLiquidationMainError("002", "查詢異常");
                _infoLog.WriteEntryData("WS_getReal_Position ex" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }


        //期貨組合單
        //return 成功
        //return 超過每分鐘申請限制次數
        public string Combine(string Type, string ACTNO,
                            string Comno1 = "", string Comym1 = "", string strikePrice1 = "", string Callput1 = "", string bs1 = "", string qty1 = "",
                            string Comno2 = "", string Comym2 = "", string strikePrice2 = "", string Callput2 = "", string bs2 = "", string qty2 = "")
        {
            if (enabled.Equals(false))
                return "";

            // The counter and account checks below apply to actions, not queries. Combine draws on
            // the combine allowance, not the query one.
            Function.LogAction(_infoLog, MethodInfo.GetCurrentMethod(), Type, ACTNO,
                            Comno1, Comym1, strikePrice1, Callput1, bs1, qty1,
                            Comno2, Comym2, strikePrice2, Callput2, bs2, qty2);

            // When the limit is reached, the refusal is both raised through OnError and returned
            // as the method's result string.
            if (_watchCombineCount.checkOrderCountByMinute() == false)
            {
                //異常訊息
                OnError("超過每分鐘申請限制次數" + userInfo.dcombinecounts.ToString());
                _infoLog.WriteEntryData("超過每分鐘申請限制次數" + userInfo.dcombinecounts.ToString());
                return "超過每分鐘申請限制次數" + userInfo.dcombinecounts.ToString();
            }
            else
            {
                // ACTNO, Comno1 and Comno2 are only null-coalesced, while every other leg field is
                // also trimmed.
                ACTNO = ACTNO ?? "";
                Comno1 = Comno1 ?? "";
                Comym1 = (Comym1 ?? "").Trim();
                strikePrice1 = (strikePrice1 ?? "").Trim();
                Callput1 = (Callput1 ?? "").Trim();
                bs1 = (bs1 ?? "").Trim();
                qty1 = (qty1 ?? "").Trim();
                Comno2 = Comno2 ?? "";
                Comym2 = (Comym2 ?? "").Trim();
                strikePrice2 = (strikePrice2 ?? "").Trim();
                Callput2 = (Callput2 ?? "").Trim();
                bs2 = (bs2 ?? "").Trim();
                qty2 = (qty2 ?? "").Trim();

                // A rejected account returns "" after OnError has been raised by CheckACTNO.
                if (CheckACTNO(ACTNO).Equals(false)) return "";
                string company = Function.GetCompany(userInfo, ACTNO);
                // The call is synchronous and has no try/catch here, so service or parsing
                // exceptions reach the caller of Combine.
                XmlNode n = objBOSHistoryQuery.WS_get_Combine(Type, company, ACTNO,
                                                Comno1, Comym1, strikePrice1, Callput1, bs1, qty1,
                                                            Comno2, Comym2, strikePrice2, Callput2, bs2, qty2);
                DataSet ds = new DataSet();
                StringReader stream = new StringReader(n.OuterXml);
                ds.ReadXml(stream);

                string result = "";
                // The reply's "error" column wins when present, otherwise "STATUS" is returned.
                // Both are read from row 0, and with no tables the result stays "".
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Columns.Contains("error"))
                    {
                        result = ds.Tables[0].Rows[0]["error"].ToString();
                    }
                    else
                    {
                        result = ds.Tables[0].Rows[0]["STATUS"].ToString();
                    }
                }
                return result;
            }
        }

        //期貨沖銷
        //return 成功
        //return 超過每分鐘申請限制次數
        public string Net(string ACTNO)
        {
            if (enabled.Equals(false))
                return "";

            Function.LogAction(_infoLog, MethodInfo.GetCurrentMethod(), ACTNO);

            // Shares the combine counter, so Combine and Net calls together count against
            // userInfo.dcombinecounts.
            if (_watchCombineCount.checkOrderCountByMinute() == false)
            {
                //異常訊息
                OnError("超過每分鐘申請限制次數" + userInfo.dcombinecounts.ToString());
                _infoLog.WriteEntryData("超過每分鐘申請限制次數" + userInfo.dcombinecounts.ToString());

                return "超過每分鐘申請限制次數" + userInfo.dcombinecounts.ToString();
            }
            else
            {
                ACTNO = ACTNO ?? "";

                if (CheckACTNO(ACTNO).Equals(false)) return "";
                string company = Function.GetCompany(userInfo, ACTNO);
                // The third argument is a single-element array: a fixed prefix followed by the
                // company and the account.
                XmlNode n = objBOSHistoryQuery.WS_getMOB_Net(company, ACTNO, new string[] { "200010001" + company + ACTNO });
                DataSet ds = new DataSet();
                StringReader stream = new StringReader(n.OuterXml);
                ds.ReadXml(stream);

                // Starts as the success text, so a reply that yields no table is reported as
                // success. This differs from Combine, which returns "" in that case.
                string result = "成功";
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Columns.Contains("error"))
                    {
                        result = ds.Tables[0].Rows[0]["error"].ToString();
                    }
                    else
                    {
                        result = ds.Tables[0].Rows[0]["STATUS"].ToString();
                    }
                }
                return result;
            }


        }
        #endregion

        #region 啟動連線停止
        internal void Start()
        {
            // The log is created only when a path is set. LogPath must be assigned before Start.
            if (LogPath != "")
                _infoLog = new WriterLOG("AccountLog", LogPath, true, true, false);

            _infoLog.WriteEntryData("V" + System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString());
            Function.LogAction(_infoLog, MethodInfo.GetCurrentMethod());

            // Connecting happens before the counters are built. A failed connection does not stop
            // Start from enabling the class.
            EnabledConnect();

            //監看次數
            _watchCount = new watchCount();
            // The limits are read once here, so userInfo must be filled in before Start. Later
            // changes to it do not affect the running counters.
            _watchCount.MaxCountMinute = userInfo.daccountcounts;
            _watchCount.traceFlag = false;

            _watchCombineCount = new watchCount();
            _watchCombineCount.MaxCountMinute = userInfo.dcombinecounts;
            _watchCombineCount.traceFlag = false;

           
            // Enabling last keeps every public method a no-op until both counters exist.
            enabled = true;
        }

        internal void Stop()
        {
            // A second Stop, or a Stop before Start, does nothing.
            if (enabled.Equals(false))
                return;

            // Cleared before disposal, so public calls arriving during shutdown return early
            // instead of using disposed counters.
            enabled = false;
            if (_watchCount != null) _watchCount.Dispose();
            if (_watchCombineCount != null) _watchCombineCount.Dispose();

            Function.LogAction(_infoLog, MethodInfo.GetCurrentMethod());

            isConnected = false;
            // OnDisconnected is raised here even when no connection was ever made.
            if (OnDisconnected != null) OnDisconnected();

            _infoLog.Close();
            // With IPList empty, the Server getter falls back to returning ServerIP.
            IPList.Clear();
        }
        #endregion

        #region 私有副程式
       /// <summary>
       /// The lookup trims the account, so " A1 " and "A1" are the same key. A rejection raises
       /// OnError with the untrimmed account and returns false.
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

       private void EnabledConnect()
        {
            // With no server set, nothing is attempted and isConnected keeps its current value.
            if (ServerIP.Trim() == "") return;
            string bosport = "";
            {
                if (WebPort != "") bosport = ":" + WebPort;
            }
            try
            {
                objBOSHistoryQuery.Url = WebProtocal + "://" + ServerIP + bosport + "/BOS_HistoryQuery/BOSHistoryQuery.asmx";
                // Discover contacts the service at the new Url, so an unreachable server throws
                // here and is reported through OnDisconnected instead of OnConnected.
                objBOSHistoryQuery.Discover();
                isConnected = true;
                if (OnConnected != null) OnConnected();

            }
            catch (Exception ex)
            {
                isConnected = false;
                if (OnDisconnected != null) OnDisconnected();
                _infoLog.WriteEntryData("連結帳務web service發生錯誤" + ex.Message.ToString());
            }
        }
        #endregion

    }
}
