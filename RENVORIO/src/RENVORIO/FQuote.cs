/*
 * Keeps one TCP connection to a quote server whose lifetime is bounded by Start and Stop, and logs
 * its traffic to a file. Start builds the log writer, then EnabledClient creates a client,
 * subscribes four handlers and connects. Stop closes the client and removes the same handlers. The
 * connect and disconnect handlers share lastDisConnectStatus and lastDisconnectSeconds, which
 * decide whether a disconnect is reported through OnError. Every handler catches its own
 * exceptions and writes them to the FQuoteLog log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using zendavex.tool;

namespace RENVORIO
{
    /// <summary>
    /// Client for the foreign quote server, started at login for external users, holding the
    /// foreign contract list. Start connects to ServerIP:Port; Stop disconnects and does nothing
    /// before Start. Frames are built as the foreign trade ones (FReplyIntegration.CombineFrame):
    /// on connect a HEAD 1 frame whose body is the user id, and when the server sends HEAD 2 the
    /// HEAD 19 frame becomes the heartbeat.
    /// </summary>
    public class FQuote
    {
        internal delegate void ErrorEventHandler(string msg);
        /// <summary>
        /// Raised only by _FQuoteAPClient_Disconnected, with a message that ends in ServerIP:Port.
        /// </summary>
        internal event ErrorEventHandler OnError;

        [System.Runtime.InteropServices.ComVisible(true)]
        public enum CPEnum { Future = 'F', Call = 'C', Put = 'P' }

        /// <summary>
        /// 外期商品
        /// </summary>
        public class Contract
        {
            public string EXCHANGE = "";
            public string SYMBOL = "";
            public string YM = "";
            public string STRIKEPRICE = "";
            /// <summary>
            /// Defaults to Future, so a contract whose CP is never set counts as a future.
            /// </summary>
            public CPEnum CP = CPEnum.Future;
        }

        internal List<Contract> _contractData = new List<Contract>();
        /// <summary>
        /// When empty, Start creates no logProvider.
        /// </summary>
        internal string LogPath = "";
        internal string ServerIP = "";
        /// <summary>
        /// Parsed with int.Parse when connecting; a non-numeric value throws inside EnabledClient,
        /// where the exception is caught and logged.
        /// </summary>
        internal string Port = "";
        internal Dictionary<string, string[]> IPList = new Dictionary<string, string[]>();
        /// <summary>
        /// VIPUserId becomes the body of the frame sent on connect.
        /// </summary>
        internal UserInfo userInfo = new UserInfo();
        private LogProvider logProvider = null;
        private TcpClient _FQuoteAPClient = null;
        /// <summary>
        /// Set only after the first EnabledClient call, so Stop returns at once until Start has
        /// run.
        /// </summary>
        private bool enabled = false;
        /// <summary>
        /// Whole seconds derived from DateTime ticks; 0 means no disconnect has been stamped yet.
        /// </summary>
        private double lastDisconnectSeconds = 0;
        /// <summary>
        /// Starts true, so a disconnect before any successful connect raises no OnError.
        /// </summary>
        private bool lastDisConnectStatus = true;

        internal void Start()
        {
            if (LogPath != "")
            {
                logProvider = new LogProvider();
                logProvider.AddWriter("FQuoteLog", new FileProvider(LogPath, "FQuoteLog"));
            }
            Function.LogAction(logProvider, "FQuoteLog", System.Reflection.MethodInfo.GetCurrentMethod(), null, "");
            // Even when ServerIP is blank and no client is made, enabled still becomes true.
            EnabledClient(true);
            enabled = true;
        }

        internal void Stop()
        {
            if (!enabled) return;
            enabled = false;
            Function.LogAction(logProvider, "FQuoteLog", System.Reflection.MethodInfo.GetCurrentMethod(), null, "");
            EnabledClient(false);
            logProvider.CloseLog("FQuoteLog");
            logProvider.Dispose();
            IPList.Clear();
        }

        private void EnabledClient(bool bolEnabled)
        {
            try
            {
                if (bolEnabled)
                {
                    // A blank server address leaves _FQuoteAPClient unchanged and opens no
                    // connection.
                    if (ServerIP.Trim() == "") return;
                    _FQuoteAPClient = new TcpClient();
                    _FQuoteAPClient.Error += new TcpClient.ErrorHandler(_FQuoteAPClient_Error);
                    _FQuoteAPClient.Disconnected += new TcpClient.disconnectedHandler(_FQuoteAPClient_Disconnected);
                    _FQuoteAPClient.Received += new TcpClient.ReceivedHandler(_FQuoteAPClient_Received);
                    _FQuoteAPClient.connected += new TcpClient.connectedHandler(_FQuoteAPClient_connected);
                    _FQuoteAPClient.Connect(ServerIP, int.Parse(Port));
                }
                else
                {
                    if (_FQuoteAPClient != null)
                    {
                        _FQuoteAPClient.Close();
                        // Removing a newly built delegate works, because removal matches on target
                        // and method rather than on the instance.
                        _FQuoteAPClient.Error -= new TcpClient.ErrorHandler(_FQuoteAPClient_Error);
                        _FQuoteAPClient.Disconnected -= new TcpClient.disconnectedHandler(_FQuoteAPClient_Disconnected);
                        _FQuoteAPClient.Received -= new TcpClient.ReceivedHandler(_FQuoteAPClient_Received);
                        _FQuoteAPClient.connected -= new TcpClient.connectedHandler(_FQuoteAPClient_connected);
                    }
                }
            }
            catch (Exception e)
            {
                logProvider.Log("FQuoteLog", "enabledFQuoteAPClient" + e.Message + "/" + e.Source + "/" + e.StackTrace);
            }
        }

        void _FQuoteAPClient_Error(TcpClient s, string msg)
        {
            logProvider.Log("FQuoteLog", ServerIP + ":" + Port + "錯誤" + msg);
        }

        /// <summary>
        /// OnError is raised at most once per RENVORIO.intervalSeconds, and only if a connect has
        /// happened since the last report.
        /// </summary>
        void _FQuoteAPClient_Disconnected(TcpClient s)
        {
            try
            {
                // The first disconnect only records the time, so its difference is 0 and it is
                // never reported.
                if (lastDisconnectSeconds == 0)
                {
                    lastDisconnectSeconds = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                }
                // With intervalSeconds 30, a first disconnect at second 1000 is stamped without a
                // report. After a reconnect, a disconnect at 1040 gives 40 > 30 and raises
                // OnError, then the stamp becomes 1040.
                if (DateTime.Now.Ticks / TimeSpan.TicksPerSecond - lastDisconnectSeconds > RENVORIO.intervalSeconds && !lastDisConnectStatus)
                {
                    OnError("外期報價連線已關閉" + ServerIP + ":" + Port);
                    lastDisconnectSeconds = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                    lastDisConnectStatus = true;
                }
                logProvider.Log("FQuoteLog", "行情接收連線斷線" + ServerIP + ":" + Port);
            }
            catch (Exception e)
            {
                logProvider.Log("FQuoteLog", "_FQuoteAPClient_Disconnected" + e.Message + "/" + e.Source + "/" + e.StackTrace);
            }
        }

        void _FQuoteAPClient_connected(TcpClient s)
        {
            try
            {
                // Allows the next disconnect to be reported once the interval has passed.
                lastDisConnectStatus = false;
                // The frame carries empty extra fields, and the user id is encoded with
                // Encoding.Default.
                _FQuoteAPClient.Send(Common.FReplyIntegration.CombineFrame(zendavex.trade.SocketRaw.Connecting, "", "", Encoding.Default.GetBytes(userInfo.VIPUserId)));
                logProvider.Log("FQuoteLog", "行情連線成功" + ServerIP + ":" + Port);
            }
            catch (Exception e)
            {
                logProvider.Log("FQuoteLog", "_FQuoteAPClient_connected" + e.Message + "/" + e.Source + "/" + e.StackTrace);
            }
        }

        void _FQuoteAPClient_Received(TcpClient s, byte[] buffer)
        {
            // An empty buffer makes the buffer[0] check throw, and the catch below logs it.
            try
            {
                logProvider.Log("FQuoteLog", "Recv:" + Encoding.Default.GetString(buffer));
                // 回應交握
                if (buffer[0] == zendavex.trade.SocketRaw.Connected)
                    _FQuoteAPClient.HandShakeBuffer = Common.FReplyIntegration.CombineFrame(zendavex.trade.SocketRaw.Alive, "", "", new byte[0]);
            }
            catch (Exception e)
            {
                logProvider.Log("FQuoteLog", "_FQuoteAPClient_Received" + e.Message + "/" + e.Source + "/" + e.StackTrace);
            }
        }
    }
}
