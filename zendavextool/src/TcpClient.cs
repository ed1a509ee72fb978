/*
 * Keeps a framed TCP connection to one host alive. Connect starts a background thread that
 * connects, raises connected, reads until the connection ends, raises Disconnected and retries
 * after a pause until Close is called. The reader cuts the byte stream into whole packets by the
 * length in the header and raises Received once per packet. While a connection is up, a timer
 * resends HandShakeBuffer through the same Send that callers use, but only once the caller has set
 * it. Exceptions from event handlers are routed to Error so they never end the thread.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace zendavex.tool
{
    /// <summary>
    /// 長連線用戶端: 斷線後自動重連, 以 HandShakeBuffer 送出交握(心跳),
    /// Received 每次交出一筆完整封包 (50 bytes 表頭, 表頭 48-49 為 big-endian 長度, 資料, 1 byte 結尾).
    /// </summary>
    public class TcpClient
    {
        /// <summary>
        /// A frame is this header, plus the body length from its last two bytes, plus 1 trailing
        /// byte.
        /// </summary>
        const int HEADER_LENGTH = 50;
        /// <summary>
        /// Milliseconds between handshake sends; the first send also waits this long.
        /// </summary>
        const int HandShakeInterval = 3000;
        /// <summary>
        /// Milliseconds between a failure and the next attempt; Close cuts the wait short through
        /// _wait.
        /// </summary>
        const int ReconnectInterval = 1000;

        public delegate void ErrorHandler(TcpClient s, string msg);
        public delegate void disconnectedHandler(TcpClient s);
        public delegate void ReceivedHandler(TcpClient s, byte[] buffer);
        public delegate void connectedHandler(TcpClient s);

        public event ErrorHandler Error;
        public event disconnectedHandler Disconnected;
        public event ReceivedHandler Received;
        public event connectedHandler connected;

        /// <summary>目前連線的 Socket</summary>
        public Socket Socket { get; private set; }
        /// <summary>連線中定時送出的交握封包; 每次連上時清空, 等伺服器交握後由呼叫端設定</summary>
        public byte[] HandShakeBuffer { get; set; }

        string _ip;
        int _port;
        /// <summary>
        /// Volatile because Close sets it on the caller's thread while the connect and timer
        /// threads read it.
        /// </summary>
        volatile bool _closed;
        Thread _thread;
        /// <summary>
        /// Serializes sends so a timer handshake and a caller's write cannot interleave their
        /// bytes.
        /// </summary>
        readonly object _sendLock = new object();
        /// <summary>
        /// Set by Close to wake Run from its reconnect wait at once.
        /// </summary>
        readonly AutoResetEvent _wait = new AutoResetEvent(false);

        /// <summary>
        /// 連線到主機; 連線在背景執行緒進行, 連上時觸發 connected, 斷線或連不上時觸發 Disconnected 並持續重連
        /// </summary>
        public void Connect(string ip, int port)
        {
            _ip = ip;
            _port = port;
            _closed = false;
            _thread = new Thread(Run);
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>
        /// 送出資料; 未連線或送出失敗時觸發 Error
        /// </summary>
        public void Send(byte[] buffer)
        {
            // Reads the property once so a reconnect cannot swap the socket in the middle of a
            // send.
            Socket socket = this.Socket;
            if (socket == null)
            {
                OnError("尚未連線");
                return;
            }
            try
            {
                lock (_sendLock)
                {
                    int sent = 0;
                    // Socket.Send may accept fewer bytes than asked, so it loops until the whole
                    // buffer is out.
                    while (sent < buffer.Length)
                        sent += socket.Send(buffer, sent, buffer.Length - sent, SocketFlags.None);
                }
            }
            catch (Exception ex)
            {
                OnError("送出錯誤" + ex.Message);
                // the reader sees the closed socket and reconnects
                CloseSocket(socket);
            }
        }

        /// <summary>
        /// 關閉連線並停止重連
        /// </summary>
        public void Close()
        {
            _closed = true;
            // Wakes Run if it is waiting between attempts, so it sees _closed without waiting the
            // full second.
            _wait.Set();
            // Closing the socket makes the blocking Receive in ReceiveLoop fail, which ends the
            // connection loop.
            CloseSocket(this.Socket);
        }

        private void Run()
        {
            while (!_closed)
            {
                // A new socket is made for each attempt; one whose Connect failed is closed and
                // discarded.
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    socket.Connect(_ip, _port);
                }
                catch (Exception ex)
                {
                    CloseSocket(socket);
                    // When Close happens during a failed attempt, the thread ends without raising
                    // Disconnected.
                    if (_closed) break;
                    OnError("連線錯誤" + ex.Message);
                    OnDisconnected();
                    _wait.WaitOne(ReconnectInterval);
                    continue;
                }
                // Close may run during Connect, before Socket is set, so the new socket has to be
                // closed here.
                if (_closed)
                {
                    CloseSocket(socket);
                    break;
                }
                // Cleared before Socket is published, so the previous connection's handshake is
                // not sent until the caller sets a new one.
                HandShakeBuffer = null;
                Socket = socket;
                // The timer's state is this socket, and disposing the timer after ReceiveLoop
                // stops handshakes for this connection.
                using (Timer handShake = new Timer(SendHandShake, socket, HandShakeInterval, HandShakeInterval))
                {
                    try
                    {
                        // connected runs on this thread before reading starts, so a slow handler
                        // delays the first read.
                        if (connected != null) connected(this);
                    }
                    catch (Exception ex)
                    {
                        OnError("connected" + ex.Message);
                    }
                    ReceiveLoop(socket);
                }
                // Also covers a connection the remote side closed, where the socket is still open
                // locally.
                CloseSocket(socket);
                if (_closed) break;
                OnDisconnected();
                _wait.WaitOne(ReconnectInterval);
            }
            // Clearing Socket after the loop makes later Send calls report not connected.
            Socket = null;
        }

        private void SendHandShake(object state)
        {
            byte[] buffer = HandShakeBuffer;
            // Timer callbacks for an older socket are skipped because their state no longer equals
            // the current Socket.
            if (buffer != null && !_closed && this.Socket == state)
                Send(buffer);
        }

        /// <summary>
        /// 讀取直到斷線, 依表頭長度切出完整封包
        /// </summary>
        private void ReceiveLoop(Socket socket)
        {
            byte[] readBuffer = new byte[8192];
            List<byte> pending = new List<byte>();
            try
            {
                while (!_closed)
                {
                    // Receive returns 0 when the peer closes gracefully, which ends the loop.
                    int count = socket.Receive(readBuffer);
                    if (count <= 0) return;
                    for (int i = 0; i < count; i++) pending.Add(readBuffer[i]);
                    while (pending.Count >= HEADER_LENGTH)
                    {
                        // Length from header bytes 48 and 49: 0x01, 0x2C gives 300, so the frame
                        // is 50 + 300 + 1 = 351 bytes.
                        int length = (pending[HEADER_LENGTH - 2] << 8) | pending[HEADER_LENGTH - 1];
                        int frameLength = HEADER_LENGTH + length + 1;
                        // An incomplete frame stays in pending until more bytes arrive, while one
                        // read may still yield several frames.
                        if (pending.Count < frameLength) break;
                        byte[] frame = pending.GetRange(0, frameLength).ToArray();
                        pending.RemoveRange(0, frameLength);
                        try
                        {
                            // Received runs on this reader thread, so a slow handler holds up
                            // reading.
                            if (Received != null) Received(this, frame);
                        }
                        catch (Exception ex)
                        {
                            OnError("Received" + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors caused by Close are not reported.
                if (!_closed) OnError("接收錯誤" + ex.Message);
            }
        }

        private void CloseSocket(Socket socket)
        {
            if (socket == null) return;
            try
            {
                // Shutdown can throw on an unconnected or already closed socket; the exception is
                // ignored so Close still runs.
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            socket.Close();
        }

        private void OnError(string msg)
        {
            try
            {
                // Exceptions from Error handlers are swallowed, so they cannot loop back into
                // OnError.
                if (Error != null) Error(this, msg);
            }
            catch (Exception)
            {
            }
        }

        private void OnDisconnected()
        {
            try
            {
                if (Disconnected != null) Disconnected(this);
            }
            catch (Exception ex)
            {
                OnError("Disconnected" + ex.Message);
            }
        }
    }
}
