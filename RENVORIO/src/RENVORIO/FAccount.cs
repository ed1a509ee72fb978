/*
 * Queries a remote account host over TCP for margin, open positions and unliquidated details, and
 * returns the parsed records through events. A public query first normalises its inputs and checks
 * the per-minute limit and the account. It then queues SendRequest on the thread pool. SendRequest
 * holds the instance lock, sends a fixed header plus a body separated by code-1 characters, and
 * waits on an event. ParserData signals that event from the receive path when a completing frame
 * arrives for the current sequence. The collected records are filtered against the caller's
 * filters and raised one by one, or an error code is raised instead; Start must run before any
 * query does anything.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using zendavex.tool;
using System.Reflection;
using zendavex.trade;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Security.Permissions;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace RENVORIO
{
    /// <summary>
    /// Holds one connection to the account host. The enabled flag makes the query and
    /// server-setting methods return at once before Start and after Stop.
    /// </summary>
    public class FAccount
    {
        //常數和變數
        bool enabled = false;
        /// <summary>
        /// Because this constant is false, the decode step in Received is never taken and buffers
        /// are parsed exactly as they arrive.
        /// </summary>
        const bool _DataEncode = false;//資料是否加密
        /// <summary>
        /// Request sequence number. SendRequest bumps it once per send, and ParserData compares it
        /// with each reply's trimmed SEQ field, so only replies to the latest request are kept.
        /// </summary>
        int seq = 0;
        /// <summary>
        /// Field separator, the character with code 1. SendRequest joins request parameters with it
        /// and ParserData splits reply bodies on it.
        /// </summary>
        string SPLIT_STRING = Convert.ToChar(1).ToString();
        string SYSTEMCODE = "API";
        /// <summary>
        /// How long SendRequest waits for the completing reply, in milliseconds, before it gives up
        /// with code -2.
        /// </summary>
        int millisecondsTimeout = 5000;
        /// <summary>
        /// Starts signalled but is replaced by a fresh unsignalled event before each send.
        /// ParserData sets whichever instance this field holds at that moment.
        /// </summary>
        private AutoResetEvent waitQueryReply = new AutoResetEvent(true);
        /// <summary>
        /// Time of the last reported disconnect, in whole seconds (ticks divided by ticks per
        /// second). 0 means no disconnect has been recorded yet.
        /// </summary>
        double lastDisconnectSeconds = 0;
        /// <summary>
        /// True after a disconnect has been reported and until the next connect callback clears it.
        /// This means repeated drops without a reconnect are reported at most once.
        /// </summary>
        bool lastDisConnectStatus = true;
        /// <summary>
        /// Records parsed for the current request. SendRequest clears it and ParserData appends to
        /// it, each under a lock on the list itself.
        /// </summary>
        private List<object> replyRecords = new List<object>();
        /// <summary>
        /// Trimmed RETURNCODE of the latest matching reply header. SendRequest uses it as the
        /// result code when its wait succeeds.
        /// </summary>
        private string errorCode = "";

        /// <summary>
        /// Set true on connect and on every received buffer, and false on disconnect.
        /// </summary>
        private bool isConnected = false;
        ///<summary>判斷是否與主機連線中</summary>
        public bool IsConnected
        {
            get { return isConnected; }
        }

        //所有交易IP
        internal string ServerIP = "";
        internal string Port = "";
        /// <summary>
        /// Maps a host name to an array whose first item is the IP and whose second item is the
        /// port, as SetServerByName reads it.
        /// </summary>
        internal Dictionary<string, string[]> IPList = new Dictionary<string, string[]>(); //主機清單

        //會話相關、資料庫介面變數
        internal UserInfo userInfo = new UserInfo();
        internal string LogPath = "";
        private WriterLOG _infoLog;
        private TcpClient _FAccountAPClient;
        private watchCount _watchCount;


        /// <summary>
        /// Raised when an account is rejected by CheckACTNO and when a disconnect is reported.
        /// </summary>
        internal delegate void ErrorEventHandler(string msg);
        internal event ErrorEventHandler OnError;

        /// <summary>
        /// Shared by OnConnected and OnDisconnected, which the TCP client callbacks raise without
        /// arguments.
        /// </summary>
        public delegate void EventHandler();

        /// <summary>當與主機連線斷線時觸發</summary>
        public event EventHandler OnDisconnected;
        /// <summary>當與主機連線成功時觸發</summary>
        public event EventHandler OnConnected;
        /// <summary>取得目前與主機連線的交易主機名稱<para />若已設定交易主機IP與PORT，則此屬性會回傳機器名稱，若無法與您所設定組合IP與Port相符則回傳空字串</summary>
        public string Server
        {
            get
            {
                if (IPList.Count == 0) return "";
                // This finds the entry whose IP and port both appear in the current ServerIP and
                // Port. Except ignores order and duplicates, so an entry whose IP equals the
                // configured port would also match. It returns "" when nothing matches.
                return IPList.FirstOrDefault(x => (x.Value.Except(new string[] { ServerIP, Port }).Count() == 0)).Key ?? "";
            }
        }


        /// <summary>設定交易主機IP</summary>
        ///<param name="server">交易主機名稱</param>
        public void SetServerByName(string server)
        {
            if (!enabled) return;
            // A null name is turned into an empty string first, because Dictionary.ContainsKey
            // throws on a null key.
            server = server ?? "";
            Function.LogAction(_infoLog, System.Reflection.MethodBase.GetCurrentMethod(), server);
            if (IPList.ContainsKey(server))
            {
                // Unknown names are ignored. A known name reconnects to the IP at index 0 and the
                // port at index 1.
                SetServerByIP(IPList[server][0], IPList[server][1]);
            }
        }

        /// <summary>設定交易主機IP</summary>
        ///<param name="ip">交易主機IP</param>
        ///<param name="port">交易主機Port</param>
        internal void SetServerByIP(string ip, string port)
        {
            if (!enabled) return;
            ServerIP = ip;
            Port = port;
            // Closing and then reopening the client makes the new IP and port take effect. If
            // ServerIP is blank, the reopen is skipped and the class stays disconnected.
            EnabledClient(false);
            EnabledClient(true);
        }

        /// <summary>返回所有交易主機清單</summary>
        public string[] GetServerList()
        {
            if (!enabled) return new string[0];
            Function.LogAction(_infoLog, System.Reflection.MethodBase.GetCurrentMethod());
            // Copies the keys into a new array, so the caller gets a snapshot that later changes
            // to IPList do not alter.
            string[] tmp = new string[IPList.Keys.Count];
            IPList.Keys.CopyTo(tmp, 0);
            return tmp;
        }
        /// <summary>保證金查詢
        /// </summary>
        /// <param name="CustomerId">客戶帳號</param>
        /// <param name="currency">計價幣別</param>
        /// <param name="SUBACT">子帳號</param>
        /// <param name="Group">公司</param>
        public void GetMargin(string CustomerId, string currency, string SUBACT = "", string Group = "")
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { CustomerId, currency, SUBACT, Group });

            // When the per-minute check fails, the margin error event gets code "1" and a message
            // ending with the configured limit, and nothing is sent.
            if (!_watchCount.checkOrderCountByMinute())
            {
                if (OnMarginError != null)
                    OnMarginError("1", "超過每分鐘查詢限制次數" + userInfo.faccountcounts.ToString());

                _infoLog.WriteEntryData("超過每分鐘查詢限制次數" + userInfo.faccountcounts.ToString());
                return;
            }

            // Null arguments become empty strings and are then trimmed. An empty filter later
            // means that any value matches.
            CustomerId = CustomerId ?? "";
            currency = currency ?? "";
            SUBACT = SUBACT ?? "";
            Group = Group ?? "";

            CustomerId = CustomerId.Trim();
            currency = currency.Trim();
            SUBACT = SUBACT.Trim();
            Group = Group.Trim();

            // An account not listed in OrderSettingData raises OnError and stops here without
            // sending.
            if (!CheckACTNO(CustomerId)) return;

            sendParams p = new sendParams();
            // Function 009 filters replies only by currency. For example, currency "USD" raises
            // only MarginData whose CURRENCY is "USD", while an empty currency raises all of them.
            p.funcode = "009";
            p.filters = new string[] { currency };
            // SendRequest joins these body fields in this order. For example, account A1 with
            // company X and an empty group and sub-account becomes A1, X, empty, empty, separated
            // by code-1 characters.
            p.parameters = new string[] { CustomerId, Function.GetCompany(userInfo, CustomerId), Group, SUBACT };

            // Queued on the thread pool, so the call returns at once and results arrive later
            // through the events.
            ThreadPool.QueueUserWorkItem(new WaitCallback(SendRequest), p);
        }

        /// <summary>持倉查詢
        /// </summary>
        /// <param name="CustomerId">客戶帳號</param>
        /// <param name="EXH">交易所代碼</param>
        /// <param name="COMTYPE">商品代號</param>
        /// <param name="COMNO">商品年份</param>
        /// <param name="COMYM">商品月份</param>
        /// <param name="STKPRC">履約價格</param>
        /// <param name="CALLPUT">Call or Put</param>
        /// <param name="SUBACT">子帳號</param>
        /// <param name="Group">公司</param>
        public void GetPosition(string CustomerId, string EXH = "", string COMTYPE = "", string COMNO = "", string COMYM = "", string STKPRC = "", string CALLPUT = "", string SUBACT = "", string Group = "")
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { CustomerId, EXH, COMTYPE, COMNO, COMYM, STKPRC, CALLPUT, SUBACT, Group });


            // Uses the same per-minute counter as the other queries, but reports through the
            // position error event.
            if (!_watchCount.checkOrderCountByMinute())
            {
                if (OnPositionError != null)
                    OnPositionError("1", "超過每分鐘查詢限制次數" + userInfo.faccountcounts.ToString());

                _infoLog.WriteEntryData("超過每分鐘查詢限制次數" + userInfo.faccountcounts.ToString());
                return;
            }
            CustomerId = CustomerId ?? "";
            EXH = EXH ?? "";
            COMTYPE = COMTYPE ?? "";
            COMNO = COMNO ?? "";
            COMYM = COMYM ?? "";
            STKPRC = STKPRC ?? "";
            CALLPUT = CALLPUT ?? "";
            SUBACT = SUBACT ?? "";
            Group = Group ?? "";

            CustomerId = CustomerId.Trim();
            EXH = EXH.Trim();
            COMTYPE = COMTYPE.Trim();
            COMNO = COMNO.Trim();
            COMYM = COMYM.Trim();
            STKPRC = STKPRC.Trim();
            CALLPUT = CALLPUT.Trim();
            SUBACT = SUBACT.Trim();
            Group = Group.Trim();

            if (!CheckACTNO(CustomerId)) return;

            sendParams p = new sendParams();
            // Function 002. The six product filters are applied on this side to each PositionData
            // in the same order; for example, EXH "CME" with the rest empty keeps only CME
            // positions.
            p.funcode = "002";
            p.filters = new string[] { EXH, COMTYPE, COMNO, COMYM, STKPRC, CALLPUT };
            p.parameters = new string[] { CustomerId, Function.GetCompany(userInfo, CustomerId), Group, SUBACT };

            ThreadPool.QueueUserWorkItem(new WaitCallback(SendRequest), p);
        }
        /// <summary>
        /// 明細查詢
        /// </summary>
        /// <param name="CustomerId">客戶帳號</param>
        /// <param name="EXH">交易所代碼</param>
        /// <param name="COMTYPE">商品代號</param>
        /// <param name="COMNO">商品年份</param>
        /// <param name="COMYM">商品月份</param>
        /// <param name="STKPRC">履約價格</param>
        /// <param name="CALLPUT">Call or Put</param>
        /// <param name="SUBACT">子帳號</param>
        /// <param name="Group">公司</param>
        public void GetUnLiquidationDetail(string CustomerId, string EXH = "", string COMTYPE = "", string COMNO = "", string COMYM = "", string STKPRC = "", string CALLPUT = "", string SUBACT = "", string Group = "")
        {
            if (!enabled) return;
            Function.LogAction(_infoLog, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { CustomerId, EXH, COMTYPE, COMNO, COMYM, STKPRC, CALLPUT, SUBACT, SUBACT, Group });

            if (!_watchCount.checkOrderCountByMinute())
            {
                if (OnUnLiquidationDetailError != null)
                    OnUnLiquidationDetailError("1", "超過每分鐘查詢限制次數" + userInfo.faccountcounts.ToString());

                _infoLog.WriteEntryData("超過每分鐘查詢限制次數" + userInfo.faccountcounts.ToString());
                return;
            }

            CustomerId = CustomerId ?? "";
            EXH = EXH ?? "";
            COMTYPE = COMTYPE ?? "";
            COMNO = COMNO ?? "";
            COMYM = COMYM ?? "";
            STKPRC = STKPRC ?? "";
            CALLPUT = CALLPUT ?? "";
            SUBACT = SUBACT ?? "";
            Group = Group ?? "";


            CustomerId = CustomerId.Trim();
            EXH = EXH.Trim();
            COMTYPE = COMTYPE.Trim();
            COMNO = COMNO.Trim();
            COMYM = COMYM.Trim();
            STKPRC = STKPRC.Trim();
            CALLPUT = CALLPUT.Trim();
            SUBACT = SUBACT.Trim();
            Group = Group.Trim();

            if (!CheckACTNO(CustomerId)) return;

            sendParams p = new sendParams();
            // Function 001 matches the same six filters against the first-leg fields (COMTYPE1,
            // COMNO1 and so on) of each UnLiquidationDetail.
            p.funcode = "001";
            p.filters = new string[] { EXH, COMTYPE, COMNO, COMYM, STKPRC, CALLPUT };
            p.parameters = new string[] { CustomerId, Function.GetCompany(userInfo, CustomerId), Group, SUBACT };

            ThreadPool.QueueUserWorkItem(new WaitCallback(SendRequest), p);
        }

        /// <summary>
        /// Opens the log when LogPath is set, connects, and then builds the per-minute counter from
        /// userInfo.faccountcounts. Enabled is set last, so queries stay no-ops until the counter
        /// exists.
        /// </summary>
        internal void Start()
        {
            //處理LOG參數
            if (LogPath != "")
                _infoLog = new WriterLOG("FAccount", LogPath, true, true, false);

            // Writes the executing assembly's file version to the log at startup.
            _infoLog.WriteEntryData("V" + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString());

            //紀錄啟動物件
            Function.LogAction(_infoLog, System.Reflection.MethodBase.GetCurrentMethod());

            // Connects only if ServerIP is already set. Otherwise a later SetServerByName call,
            // which runs after enabled is true, makes the connection.
            EnabledClient(true);

            _watchCount = new watchCount();
            _watchCount.MaxCountMinute = userInfo.faccountcounts;
            _watchCount.traceFlag = false;

            enabled = true;


        }

        /// <summary>
        /// Clears enabled first so that any public call from then on returns at once. It then
        /// disposes the counter, closes the client and the log, and empties the host list; a second
        /// Stop does nothing.
        /// </summary>
        internal void Stop()
        {
            if (!enabled) return;
            enabled = false;
            if (_watchCount != null)
                _watchCount.Dispose();

            Function.LogAction(_infoLog, System.Reflection.MethodBase.GetCurrentMethod());

            EnabledClient(false);

            _infoLog.Close();
            IPList.Clear();
        }
        //檢查帳號是否允許送出
        bool CheckACTNO(string ACTNO)
        {
            if (userInfo.OrderSettingData.ContainsKey(ACTNO.Trim())) return true;
            OnError(ACTNO + "該帳號不允許操作!");
            return false;
        }


        /// <summary>
        /// True creates a new client, wires its four events and connects to ServerIP:Port. False
        /// closes the current client and unwires those events. Any exception, such as a Port that
        /// int.Parse rejects, is logged and not rethrown.
        /// </summary>
        void EnabledClient(bool bolEnabled)
        {
            try
            {
                if (bolEnabled)
                {
                    if (ServerIP.Trim() == "") return;
                    _FAccountAPClient = new TcpClient();

                    _FAccountAPClient.Error += new TcpClient.ErrorHandler(_FAccountAPClient_Error);
                    _FAccountAPClient.Disconnected += new TcpClient.disconnectedHandler(_FAccountAPClient_Disconnected);
                    _FAccountAPClient.Received += new TcpClient.ReceivedHandler(_FAccountAPClient_Received);
                    _FAccountAPClient.connected += new TcpClient.connectedHandler(_FAccountAPClient_connected);

                    _FAccountAPClient.Connect(ServerIP, int.Parse(Port));
                }
                else
                {
                    if (_FAccountAPClient != null)
                    {
                        _FAccountAPClient.Close();
                        // Removing handlers through new delegate instances works because delegates
                        // compare equal by target object and method.
                        _FAccountAPClient.Error -= new TcpClient.ErrorHandler(_FAccountAPClient_Error);
                        _FAccountAPClient.Disconnected -= new TcpClient.disconnectedHandler(_FAccountAPClient_Disconnected);
                        _FAccountAPClient.Received -= new TcpClient.ReceivedHandler(_FAccountAPClient_Received);
                        _FAccountAPClient.connected -= new TcpClient.connectedHandler(_FAccountAPClient_connected);
                    }

                }


            }
            catch (Exception e)
            {
                _infoLog.WriteEntryData("enabledFTradeAPClient" + e.StackTrace + e.Message);
            }

        }

        /// <summary>
        /// Only logs the error. Connection state is changed solely by the disconnected and
        /// connected handlers.
        /// </summary>
        void _FAccountAPClient_Error(TcpClient s, string msg)
        {
            _infoLog.WriteEntryData("_FTradeAPClient_Error" + this.ServerIP + ":" + this.Port + msg);
        }

        void _FAccountAPClient_Disconnected(TcpClient s)
        {
            try
            {
                // The disconnect timing counts seconds from DateTime.Now.Ticks, so it keeps
                // counting across midnight.
                if (lastDisconnectSeconds == 0)
                {
                    lastDisconnectSeconds = (DateTime.Now.Ticks / TimeSpan.TicksPerSecond);
                }

                // A drop is reported only when more than RENVORIO.intervalSeconds have passed
                // since the recorded time and a connect has happened since the last report. For
                // example, the very first drop sets the time to now, so the elapsed time is 0 and
                // nothing is reported.
                if ((DateTime.Now.Ticks / TimeSpan.TicksPerSecond - lastDisconnectSeconds) > RENVORIO.intervalSeconds && lastDisConnectStatus == false)
                {
                    OnError("外期帳務連線已關閉" + ServerIP + ":" + Port);
                    lastDisconnectSeconds = (DateTime.Now.Ticks / TimeSpan.TicksPerSecond);
                    lastDisConnectStatus = true;
                }

                // Subscribers are told of every drop, whether or not it was reported through
                // OnError.
                this.isConnected = false;
                if (OnDisconnected != null) OnDisconnected();
            }
            catch (Exception e)
            {
                _infoLog.WriteEntryData("_FAccountAPClient_Disconnected" + e.StackTrace + e.Message);
            }
        }
        /// <summary>
        /// Clears lastDisConnectStatus so the next drop can be reported, sends the CombineConnect
        /// frame, and then marks the link up. If Send throws, isConnected stays false and
        /// OnConnected is not raised.
        /// </summary>
        void _FAccountAPClient_connected(TcpClient s)
        {
            try
            {
                lastDisConnectStatus = false;
                _FAccountAPClient.Send(CombineConnect());

                this.isConnected = true;
                if (OnConnected != null) OnConnected();
                _infoLog.WriteEntryData("外期帳務連線成功" + ServerIP + ":" + Port);
            }
            catch (Exception e)
            {
                _infoLog.WriteEntryData("_FAccountAPClient_connected" + e.StackTrace + e.Message);
            }
        }

        void _FAccountAPClient_Received(TcpClient s, byte[] buffer)
        {
            try
            {
                // Any received buffer counts as evidence that the link is up.
                this.isConnected = true;
                Received(buffer);
            }
            catch (Exception e)
            {
                _infoLog.WriteEntryData("_FAccountAPClient_Received" + e.StackTrace + e.Message);
            }

        }

        /// <summary>
        /// Runs on a thread-pool thread with a boxed sendParams. It sends one frame, waits for the
        /// replies, and then raises data or error events after releasing the lock.
        /// </summary>
        private void SendRequest(object param)
        {
            try
            {
                // Stays empty unless a send failure sets it to -1 or a timeout sets it to -2.
                // Otherwise it takes the server's errorCode after the wait.
                string code = "";
                List<object> datas = new List<object>();
                string funcode = ((sendParams)param).funcode;
                string[] filters = ((sendParams)param).filters;

                // Only one query runs at a time. replyRecords, errorCode, seq and the wait event
                // are shared with the receive path, so a second concurrent request would mix its
                // records and signal into this one. Callers on the thread pool queue up here for
                // up to millisecondsTimeout each.
                lock (this)
                {
                    // Clearing first discards records left over from a request that timed out.
                    lock (replyRecords) replyRecords.Clear();
                    errorCode = "";

                    #region 送出查詢
                    try
                    {
                        FAccountHeader fAccountHeader = new FAccountHeader();
                        fAccountHeader.HEAD = new byte[] { SocketRaw.FAcount };
                        // Nine digits of local time, from hours through milliseconds; for example,
                        // 09:30:15.250 becomes 093015250.
                        fAccountHeader.MESSAGETIME = System.Text.Encoding.Default.GetBytes(DateTime.Now.ToString("HHmmssfff"));
                        seq++;
                        // Right-aligned in ten characters, so seq 7 becomes nine spaces followed
                        // by 7. ParserData trims the echoed field before comparing it.
                        fAccountHeader.SEQ = System.Text.Encoding.Default.GetBytes(seq.ToString().PadLeft(10, ' '));
                        fAccountHeader.FUNCTION = System.Text.Encoding.Default.GetBytes(funcode);
                        fAccountHeader.SYSTEMCODE = System.Text.Encoding.Default.GetBytes(SYSTEMCODE);
                        // The fifteen-byte DATA field is sent filled with spaces.
                        fAccountHeader.DATA = System.Text.Encoding.Default.GetBytes("".PadRight(15, ' '));
                        // Parameters are joined with the code-1 separator, so an empty group
                        // appears as two separators in a row.
                        String bodyData = String.Join(SPLIT_STRING, ((sendParams)param).parameters);
                        byte[] bodys = System.Text.Encoding.Default.GetBytes(bodyData);
                        int datalenth = bodys.Length;
                        // UInt16.Parse throws for a body over 65535 bytes. That exception lands in
                        // the catch below and produces code -1.
                        fAccountHeader.LENGTH = BitConverter.GetBytes(UInt16.Parse(datalenth.ToString()));

                        // The length goes out big-endian. A 300-byte body is 0x012C, which
                        // BitConverter gives as 2C 01 on a little-endian machine, and the reverse
                        // turns it into 01 2C.
                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(fAccountHeader.LENGTH);
                        }
                        byte[] headerBytes = SocketRaw.StructureToByteArray(fAccountHeader);
                        // The frame is the header, then the body, then one closing SocketRaw.End
                        // byte.
                        byte[] frame = new byte[SocketRaw.HEADER_LENGTH + bodys.Length + 1];

                        Array.Copy(headerBytes, 0, frame, 0, headerBytes.Length);
                        Array.Copy(bodys, 0, frame, headerBytes.Length, bodys.Length);
                        frame[frame.Length - 1] = SocketRaw.End;
                        // A fresh unsignalled event is installed just before sending, so a signal
                        // left on the previous event cannot release this wait.
                        waitQueryReply = new AutoResetEvent(false);
                        _FAccountAPClient.Send(frame);
                        _infoLog.WriteEntryData("Send:" + Encoding.Default.GetString(frame));
                    }
                    catch (Exception e)
                    {
                        _infoLog.WriteEntryData("送出錯誤" + e.Message.ToString());
                        code = "-1";
                        // Setting the event makes WaitOne return at once. Because code is already
                        // -1, the server's errorCode is not used.
                        waitQueryReply.Set();
                    }
                    // Waits up to millisecondsTimeout for ParserData to signal. When it returns in
                    // time, it takes errorCode unless a send failure has already set the code.
                    if (waitQueryReply.WaitOne(millisecondsTimeout))
                    {
                        if (code == "")
                            code = errorCode;
                    }
                    else
                    {
                        code = "-2";
                        _infoLog.WriteEntryData("查詢逾時");
                    }

                    // Copies the records under the list lock before the instance lock is released.
                    // This way the next request's Clear cannot empty them while events are being
                    // raised.
                    lock (replyRecords) datas.AddRange(replyRecords);
                    #endregion 送出查詢

                }



                #region 返回
                // Only code "0" counts as success. Any other code, including -1, -2 and server
                // codes, goes to the matching error event with text from GetErrorMsg.
                if (funcode == "001") //明細查詢
                {
                    if (code != "0")
                    {
                        if (OnUnLiquidationDetailError != null)
                            OnUnLiquidationDetailError(code, GetErrorMsg(code));
                    }
                    else
                    {
                        foreach (object d in datas)
                        {
                            // The exact type check skips records of any other kind in the list.
                            if (d.GetType() == typeof(UnLiquidationDetail))
                            {
                                UnLiquidationDetail m = (UnLiquidationDetail)d;
                                // Each nested test passes when its filter is empty or equals the
                                // field, so all six tests must pass for the record to be raised.
                                if (m.EXH == filters[0] || filters[0] == "")
                                    if (m.COMTYPE1 == filters[1] || filters[1] == "")
                                        if (m.COMNO1 == filters[2] || filters[2] == "")
                                            if (m.COMYM1 == filters[3] || filters[3] == "")
                                                if (m.STKPRC1 == filters[4] || filters[4] == "")
                                                    if (m.CALLPUT1 == filters[5] || filters[5] == "")
                                                        if (OnUnLiquidationDetail != null)
                                                            OnUnLiquidationDetail(m);
                            }
                        }
                    }
                }
                else if (funcode == "002")   //持倉
                {
                    if (code != "0")
                    {
                        if (OnPositionError != null)
                            OnPositionError(code, GetErrorMsg(code));
                    }
                    else
                    {
                        foreach (object d in datas)
                        {
                            if (d.GetType() == typeof(PositionData))
                            {
                                PositionData m = (PositionData)d;
                                if (m.EXH == filters[0] || filters[0] == "")
                                    if (m.COMTYPE == filters[1] || filters[1] == "")
                                        if (m.COMNO == filters[2] || filters[2] == "")
                                            if (m.COMYM == filters[3] || filters[3] == "")
                                                if (m.STKPRC == filters[4] || filters[4] == "")
                                                    if (m.CALLPUT == filters[5] || filters[5] == "")
                                                        if (OnPositionData != null)
                                                            OnPositionData(m);
                            }
                        }
                    }
                }
                else if (funcode == "009")   //保證金查詢
                {
                    if (code != "0")
                    {
                        if (OnMarginError != null)
                            OnMarginError(code, GetErrorMsg(code));
                    }
                    else
                    {
                        foreach (object d in datas)
                        {
                            if (d.GetType() == typeof(MarginData))
                            {
                                // Margin records are filtered only by currency, using filter index
                                // 0.
                                if (((MarginData)d).CURRENCY == filters[0] || filters[0] == "")
                                {
                                    if (OnMarginData != null)
                                        OnMarginData((MarginData)d);
                                }
                            }
                        }
                    }
                }
                #endregion 返回
            }
            catch (Exception e)
            {
                // Failures here, such as a subscriber throwing, are only logged, and any records
                // not yet raised for that request are skipped.
                _infoLog.WriteEntryData("處理錯誤" + e.Message.ToString());
            }

        }

        /// <summary>
        /// Maps the local codes -1 (send threw) and -2 (wait timed out) and the listed server codes
        /// to text. Any other code gives an empty message.
        /// </summary>
        private string GetErrorMsg(string code)
        {
            string sRepMsg = "";
            switch (code)
            {
                case "-1":
                    sRepMsg = "送出查詢失敗";
                    break;
                case "-2":
                    sRepMsg = "查詢逾時";
                    break;
                case "1": //回傳1，非資料庫異常，代表查無資料
                    sRepMsg = "查無資料"; break;
                case "2":
                    sRepMsg = "輸入格式錯誤"; break;
                case "992":
                    sRepMsg = "後臺連線失敗"; break;
                case "993":
                    sRepMsg = "DB連線錯誤"; break;
                case "998":
                    sRepMsg = "FAccount系統錯誤"; break;
            }
            return sRepMsg;
        }

        #region 接收
        /// <summary>
        /// Logs each buffer and dispatches on its first byte, the HEAD field. Keep-alives are
        /// ignored, a Connected byte sets the handshake reply on the client, account frames go to
        /// ParserData, and other values are only logged.
        /// </summary>
        private byte[] Received(byte[] buffer)
        {
            try
            {
                if (_DataEncode)
                {
                    buffer = SocketRaw.DecodeData(buffer);
                }
                _infoLog.WriteEntryData("Recv:" + Encoding.Default.GetString(buffer));

                switch (buffer[0])
                {
                    case SocketRaw.Alive:
                        break;
                    case SocketRaw.Connected:
                        //回應交握
                        _FAccountAPClient.HandShakeBuffer = CombineAck();
                        break;
                    case SocketRaw.FAcount:

                        ParserData(buffer);
                        break;
                }
            }
            catch (Exception e)
            {
                _infoLog.WriteEntryData("Received" + e.StackTrace + e.Message);
            }
            return buffer;
        }
        /// <summary>
        /// This runs on the receive thread while SendRequest holds the lock. It keeps only records
        /// of the current request's SEQ, and adds them under replyRecords' own lock.
        /// </summary>
        private void ParserData(byte[] buffer)
        {
            // Copies the fixed header off the front of the buffer. A buffer shorter than
            // HEADER_LENGTH throws, and Received logs the exception.
            byte[] headerBytes = new byte[SocketRaw.HEADER_LENGTH];
            System.Array.Copy(buffer, 0, headerBytes, 0, SocketRaw.HEADER_LENGTH);
            FAccountHeader header = new FAccountHeader();
            ParserStruct<FAccountHeader>.ByteArrayToStructure(headerBytes, ref header);


            // The function code decides which record type the body is parsed into.
            string funcode = System.Text.Encoding.ASCII.GetString(header.FUNCTION);
            // A record for an earlier request (one that timed out) is dropped, so it neither joins
            // the current request's records nor sets its code.
            if (System.Text.Encoding.ASCII.GetString(header.SEQ).Trim() != seq.ToString()) return;
            // Overwritten for every matching frame, so SendRequest uses the code from the last
            // frame that arrived before the signal.
            errorCode = System.Text.Encoding.ASCII.GetString(header.RETURNCODE).Trim();


            if (BitConverter.IsLittleEndian) Array.Reverse(header.LENGTH);
            // Read big-endian, mirroring SendRequest; for example, the bytes 01 2C give 300.
            int bodyLength = BitConverter.ToUInt16(header.LENGTH, 0);
            if (bodyLength > 0)
            {
                byte[] body = new byte[bodyLength];
                System.Array.Copy(buffer, SocketRaw.HEADER_LENGTH, body, 0, bodyLength);
                // Split on the code-1 separator. Each index below is a fixed field position, so a
                // body with too few fields throws and its record is lost. Unless a later frame
                // signals, the request then ends with -2.
                string[] datas = System.Text.Encoding.ASCII.GetString(body).Split(Convert.ToChar(SPLIT_STRING));

                switch (funcode)
                {
                    case "001":
                        UnLiquidationDetail unLiquidationDetail = new UnLiquidationDetail();
                        // Positions 0 to 64 fill UnLiquidationDetail field by field, in
                        // declaration order.
                        unLiquidationDetail.TCNT = datas[0];
                        unLiquidationDetail.NCNT = datas[1];
                        unLiquidationDetail.WEBID = datas[2];
                        unLiquidationDetail.NMVSEQ = datas[3];
                        unLiquidationDetail.FIRM = datas[4];
                        unLiquidationDetail.ACTNO = datas[5];
                        unLiquidationDetail.EXH = datas[6];
                        unLiquidationDetail.SEQNO = datas[7];
                        unLiquidationDetail.ORDNO1 = datas[8];
                        unLiquidationDetail.TRDNO1 = datas[9];
                        unLiquidationDetail.DIVIDESEQ1 = datas[10];
                        unLiquidationDetail.TRDDT1 = datas[11];
                        unLiquidationDetail.PS1 = datas[12];
                        unLiquidationDetail.COMTYPE1 = datas[13];
                        unLiquidationDetail.COMNO1 = datas[14];
                        unLiquidationDetail.COMYM1 = datas[15];
                        unLiquidationDetail.STKPRC1 = datas[16];
                        unLiquidationDetail.CALLPUT1 = datas[17];
                        unLiquidationDetail.OTQTY1 = datas[18];
                        unLiquidationDetail.TRDPRE1 = datas[19];
                        unLiquidationDetail.RELPRE1 = datas[20];
                        unLiquidationDetail.PRTLOS1 = datas[21];
                        unLiquidationDetail.IAMT1 = datas[22];
                        unLiquidationDetail.MAMT1 = datas[23];
                        unLiquidationDetail.SPREAD = datas[24];
                        unLiquidationDetail.CURRENCY1 = datas[25];
                        unLiquidationDetail.TRDPRC1 = datas[26];
                        unLiquidationDetail.ORDNO2 = datas[27];
                        unLiquidationDetail.TRDNO2 = datas[28];
                        unLiquidationDetail.DIVIDESEQ2 = datas[29];
                        unLiquidationDetail.TRDDT2 = datas[30];
                        unLiquidationDetail.PS2 = datas[31];
                        unLiquidationDetail.COMTYPE2 = datas[32];
                        unLiquidationDetail.COMNO2 = datas[33];
                        unLiquidationDetail.COMYM2 = datas[34];
                        unLiquidationDetail.STKPRC2 = datas[35];
                        unLiquidationDetail.CALLPUT2 = datas[36];
                        unLiquidationDetail.OTQTY2 = datas[37];
                        unLiquidationDetail.TRDPRE2 = datas[38];
                        unLiquidationDetail.RELPRE2 = datas[39];
                        unLiquidationDetail.PRTLOS2 = datas[40];
                        unLiquidationDetail.IAMT2 = datas[41];
                        unLiquidationDetail.MAMT2 = datas[42];
                        unLiquidationDetail.CURRENCY2 = datas[43];
                        unLiquidationDetail.TRDPRC2 = datas[44];
                        unLiquidationDetail.FCMNO = datas[45];
                        unLiquidationDetail.DTRADE = datas[46];
                        unLiquidationDetail.TRDTYPE = datas[47];
                        unLiquidationDetail.COMBOQTY1 = datas[48];
                        unLiquidationDetail.COMBOQTY2 = datas[49];
                        unLiquidationDetail.ORDBROKER = datas[50];
                        unLiquidationDetail.SETTDATE = datas[51];
                        unLiquidationDetail.CLOSEDATE = datas[52];
                        unLiquidationDetail.ORDTYPE = datas[53];
                        unLiquidationDetail.NETWORKID = datas[54];
                        unLiquidationDetail.PRTLOSTW1 = datas[55];
                        unLiquidationDetail.PRTLOSTW2 = datas[56];
                        unLiquidationDetail.FEES1 = datas[57];
                        unLiquidationDetail.FEES2 = datas[58];
                        unLiquidationDetail.BUSTAX1 = datas[59];
                        unLiquidationDetail.BUSTAX2 = datas[60];
                        unLiquidationDetail.NPRTLOS1 = datas[61];
                        unLiquidationDetail.NPRTLOS2 = datas[62];
                        unLiquidationDetail.NPRTLOSNT1 = datas[63];
                        unLiquidationDetail.NPRTLOSNT2 = datas[64];
                        lock (replyRecords) replyRecords.Add(unLiquidationDetail);
                        break;
                    case "002":
                        PositionData positionData = new PositionData();
                        // Positions 0 to 26 fill PositionData field by field, in declaration
                        // order.
                        positionData.TCNT = datas[0];
                        positionData.NCNT = datas[1];
                        positionData.WEBID = datas[2];
                        positionData.NMVSEQ = datas[3];
                        positionData.FIRM = datas[4];
                        positionData.ACTNO = datas[5];
                        positionData.EXH = datas[6];
                        positionData.COMTYPE = datas[7];
                        positionData.COMNO = datas[8];
                        positionData.COMYM = datas[9];
                        positionData.STKPRC = datas[10];
                        positionData.CALLPUT = datas[11];
                        positionData.BIQTY = datas[12];
                        positionData.SIQTY = datas[13];
                        positionData.BOTQTY = datas[14];
                        positionData.SOTQTY = datas[15];
                        positionData.BMQTY = datas[16];
                        positionData.SMQTY = datas[17];
                        positionData.BOQTY = datas[18];
                        positionData.SOQTY = datas[19];
                        positionData.INCOMEDATE = datas[20];
                        positionData.CUR = datas[21];
                        positionData.MATCHPRICE = datas[22];
                        positionData.REALPRICE = datas[23];
                        positionData.PRTLOS = datas[24];
                        positionData.BALANCEQTY = datas[25];
                        positionData.INCOMEBALANCE = datas[26];
                        lock (replyRecords) replyRecords.Add(positionData);
                        break;
                    case "009":
                        MarginData marginData = new MarginData();
                        // Positions 0 to 35 fill MarginData field by field, in declaration order.
                        marginData.TCNT = datas[0];
                        marginData.NCNT = datas[1];
                        marginData.WEBID = datas[2];
                        marginData.NMVSEQ = datas[3];
                        marginData.CURRENCY = datas[4];
                        marginData.LCTDAB = datas[5];
                        marginData.ORIGNFEE = datas[6];
                        marginData.TAXAMT = datas[7];
                        marginData.CTAXAMT = datas[8];
                        marginData.DWAMT = datas[9];
                        marginData.OSPRTLOS = datas[10];
                        marginData.PRTLOS = datas[11];
                        marginData.BMKTVAL = datas[12];
                        marginData.SMKTVAL = datas[13];
                        marginData.OPREMIUM = datas[14];
                        marginData.TPREMIUM = datas[15];
                        marginData.EQUITY = datas[16];
                        marginData.IAMT = datas[17];
                        marginData.MAMT = datas[18];
                        marginData.EXCESS = datas[19];
                        marginData.ORDEXCESS = datas[20];
                        marginData.TRUSTPRICE = datas[21];
                        marginData.EXCERCISEPRICE = datas[22];
                        marginData.DRIGHTPRICE = datas[23];
                        marginData.Time = datas[24];
                        marginData.OVAMT = datas[25];
                        marginData.YSDPRTLOS = datas[26];
                        marginData.PRTLOSAMT = datas[27];
                        marginData.MKAMT = datas[28];
                        marginData.STRIKEAMT = datas[29];
                        marginData.NCTDAB = datas[30];
                        marginData.ACCOUNTAMT = datas[31];
                        marginData.ONAMT = datas[32];
                        marginData.TOTALRISK = datas[33];
                        marginData.RISK = datas[34];
                        marginData.KEEPRATE = datas[35];
                        lock (replyRecords) replyRecords.Add(marginData);
                        break;

                }

                // Equal first and second fields, for example "5" and "5", mark the frame that
                // completes the reply and release the waiting request.
                if (datas[0] == datas[1])
                {
                    if (System.Text.Encoding.ASCII.GetString(header.SEQ).Trim() == seq.ToString())
                        waitQueryReply.Set();
                }


            }
            else
            {
                // A frame with no body completes the request at once. It adds no record, and its
                // header's return code becomes the result.
                if (System.Text.Encoding.ASCII.GetString(header.SEQ).Trim() == seq.ToString())
                    waitQueryReply.Set();
            }
        }


        #endregion


        #region 組合方法

        /// <summary>
        /// 回應
        /// </summary>
        /// <returns></returns>
        private byte[] CombineAck()
        {
            // Builds an acknowledgement with the Alive head byte, the current time and a zero
            // length, followed by one extra zero byte. Byte order does not matter for a zero
            // length.
            byte[] header = SocketRaw.StructureToByteArray(new FAccountHeader()
            {
                HEAD = new byte[] { SocketRaw.Alive },
                MESSAGETIME = System.Text.Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff")),
                LENGTH = BitConverter.GetBytes(System.Convert.ToInt16(0))
            });
            byte[] frame = new byte[header.Length + 1];
            Array.Copy(header, 0, frame, 0, header.Length);
            return frame;
        }

        /// <summary>
        /// 連線
        /// </summary>
        /// <returns></returns>
        private byte[] CombineConnect()
        {
            // Same layout as CombineAck but with the Connecting head byte. The connected handler
            // sends it as the first frame.
            byte[] header = SocketRaw.StructureToByteArray(new FAccountHeader()
            {
                HEAD = new byte[] { SocketRaw.Connecting },
                MESSAGETIME = System.Text.Encoding.ASCII.GetBytes(DateTime.Now.ToString("HHmmssfff")),
                LENGTH = BitConverter.GetBytes(System.Convert.ToInt16(0))
            });
            byte[] frame = new byte[header.Length + 1];
            Array.Copy(header, 0, frame, 0, header.Length);
            return frame;
        }

        #endregion

        #region Struct、Class
        /// <summary>
        /// Turns raw bytes into a structure by copying them into unmanaged memory and letting the
        /// marshaller read them back.
        /// </summary>
        private class ParserStruct<T>
        {

            public static void ByteArrayToStructure(byte[] bytearray, ref T obj)
            {
                // The size comes from the structure's marshalled layout, 50 bytes for
                // FAccountHeader, and exactly that many bytes are copied from the array.
                int len = Marshal.SizeOf(obj);
                IntPtr i = Marshal.AllocHGlobal(len);
                Marshal.Copy(bytearray, 0, i, len);
                obj = (T)Marshal.PtrToStructure(i, typeof(T));
                Marshal.FreeHGlobal(i);
            }

            /// <summary>
            /// Same as the overload above, but copies starting at the given offset in the array.
            /// </summary>
            public static void ByteArrayToStructure(byte[] bytearray, int index, ref T obj)
            {
                int len = Marshal.SizeOf(obj);
                IntPtr i = Marshal.AllocHGlobal(len);
                Marshal.Copy(bytearray, index, i, len);
                obj = (T)Marshal.PtrToStructure(i, typeof(T));
                Marshal.FreeHGlobal(i);
            }
        }
        /// <summary>
        /// Pack = 1 removes padding, so the fields lie back to back: 1+9+10+3+3+7+15+2 = 50 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct FAccountHeader
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] HEAD;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] MESSAGETIME;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] SEQ;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] FUNCTION;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] SYSTEMCODE;
            /// <summary>
            /// Seven bytes of return code, which ParserData trims into errorCode. SendRequest
            /// leaves it unset on outgoing frames.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] RETURNCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public byte[] DATA;
            /// <summary>
            /// Body length as two bytes, big-endian on the wire.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] LENGTH;
        }
        /// <summary>
        /// One unliquidated-detail record. Each field holds the raw string from its matching
        /// position in the reply body.
        /// </summary>
        public class UnLiquidationDetail
        {

            public string TCNT;
            public string NCNT;
            public string WEBID;
            public string NMVSEQ;
            public string FIRM;
            public string ACTNO;
            public string EXH;
            public string SEQNO;
            public string ORDNO1;
            public string TRDNO1;
            public string DIVIDESEQ1;
            public string TRDDT1;
            public string PS1;
            public string COMTYPE1;
            public string COMNO1;
            public string COMYM1;
            public string STKPRC1;
            public string CALLPUT1;
            public string OTQTY1;
            public string TRDPRE1;
            public string RELPRE1;
            public string PRTLOS1;
            public string IAMT1;
            public string MAMT1;
            public string SPREAD;
            public string CURRENCY1;
            public string TRDPRC1;
            public string ORDNO2;
            public string TRDNO2;
            public string DIVIDESEQ2;
            public string TRDDT2;
            public string PS2;
            public string COMTYPE2;
            public string COMNO2;
            public string COMYM2;
            public string STKPRC2;
            public string CALLPUT2;
            public string OTQTY2;
            public string TRDPRE2;
            public string RELPRE2;
            public string PRTLOS2;
            public string IAMT2;
            public string MAMT2;
            public string CURRENCY2;
            public string TRDPRC2;
            public string FCMNO;
            public string DTRADE;
            public string TRDTYPE;
            public string COMBOQTY1;
            public string COMBOQTY2;
            public string ORDBROKER;
            public string SETTDATE;
            public string CLOSEDATE;
            public string ORDTYPE;
            public string NETWORKID;
            public string PRTLOSTW1;
            public string PRTLOSTW2;
            public string FEES1;
            public string FEES2;
            public string BUSTAX1;
            public string BUSTAX2;
            public string NPRTLOS1;
            public string NPRTLOS2;
            public string NPRTLOSNT1;
            public string NPRTLOSNT2;
        }
        /// <summary>
        /// One position record, filled from reply positions 0 to 26. EXH through CALLPUT are the
        /// fields the position filters compare.
        /// </summary>
        public class PositionData
        {

            /// <summary>序號</summary>
            public string TCNT;
            public string NCNT;
            public string WEBID;
            public string NMVSEQ;
            public string FIRM;
            public string ACTNO;
            public string EXH;
            public string COMTYPE;
            public string COMNO;
            public string COMYM;
            public string STKPRC;
            public string CALLPUT;
            public string BIQTY;
            public string SIQTY;
            public string BOTQTY;
            public string SOTQTY;
            public string BMQTY;
            public string SMQTY;
            public string BOQTY;
            public string SOQTY;
            public string INCOMEDATE;
            public string CUR;
            public string MATCHPRICE;
            public string REALPRICE;
            public string PRTLOS;
            public string BALANCEQTY;
            public string INCOMEBALANCE;
        }
        /// <summary>
        /// One margin record, filled from reply positions 0 to 35. Only CURRENCY is compared
        /// against a filter.
        /// </summary>
        public class MarginData
        {
            /// <summary>序號</summary>
            public string TCNT;
            public string NCNT;
            public string WEBID;
            public string NMVSEQ;

            public string CURRENCY;
            public string LCTDAB;
            public string ORIGNFEE;
            public string TAXAMT;
            public string CTAXAMT;
            public string DWAMT;
            public string OSPRTLOS;
            public string PRTLOS;
            public string BMKTVAL;
            public string SMKTVAL;
            public string OPREMIUM;
            public string TPREMIUM;
            public string EQUITY;
            public string IAMT;
            public string MAMT;
            public string EXCESS;
            public string ORDEXCESS;
            public string TRUSTPRICE;
            public string EXCERCISEPRICE;
            public string DRIGHTPRICE;
            public string Time;
            public string OVAMT;
            public string YSDPRTLOS;
            public string PRTLOSAMT;
            public string MKAMT;
            public string STRIKEAMT;

            public string NCTDAB;
            public string ACCOUNTAMT;
            public string ONAMT;
            public string TOTALRISK;
            public string RISK;
            public string KEEPRATE;
        }

        #endregion

        #region 定義事件和觸發
        /// <summary>
        /// Data events are raised on the thread-pool thread that ran SendRequest, once for each
        /// record that passes the filters.
        /// </summary>
        public delegate void MarginDataEventHandler(MarginData marginData);
        /// <summary>當查詢期貨保證金明細後，會觸發此事件並將明細資料回傳給您</summary>
        public event MarginDataEventHandler OnMarginData;

        /// <summary>
        /// Error handlers receive the code and the GetErrorMsg text. When the per-minute check
        /// fails, they receive code "1" and a limit message instead.
        /// </summary>
        public delegate void MarginErrorEventHandler(string ERRORCODE, string MESSAGE);
        /// <summary>當查詢期貨保證金發生錯誤時會觸發此事件</summary>
        public event MarginErrorEventHandler OnMarginError;

        public delegate void PositionDataEventHandler(PositionData positionData);
        /// <summary>當查詢期貨部位後，會觸發此事件並將明細資料回傳給您</summary>
        public event PositionDataEventHandler OnPositionData;

        public delegate void PositionErrorEventHandler(string ERRORCODE, string MESSAGE);
        /// <summary>當查詢期貨部位發生錯誤時會觸發此事件</summary>
        public event PositionErrorEventHandler OnPositionError;

        public delegate void UnLiquidationDetailErrorEventHandler(string ERRORCODE, string MESSAGE);
        /// <summary>當查詢期貨沖銷資料錯誤時會觸發此事件</summary>
        public event UnLiquidationDetailErrorEventHandler OnUnLiquidationDetailError;
        public delegate void UnLiquidationDetailEventHandler(UnLiquidationDetail unLiquidationDetail);
        /// <summary>當查詢期貨沖銷資料後，會觸發此事件並將明細資料回傳給您</summary>
        public event UnLiquidationDetailEventHandler OnUnLiquidationDetail;
        #endregion

        /// <summary>
        /// Carries one queued request to SendRequest: the function code, the filters applied on
        /// this side, and the body parameters in send order.
        /// </summary>
        private struct sendParams
        {
            public string funcode;
            public string[] filters;
            public string[] parameters;
        }

    }
}
