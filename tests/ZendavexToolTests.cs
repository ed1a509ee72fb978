/*
 * Exercises the helper library directly over loopback sockets and temporary files. A local
 * TcpListener plays the server, Frame builds packets in the client's wire format, and events set
 * ManualResetEvents that the tests wait on with timeouts. The tests cover frame reassembly across
 * split and joined writes, the repeated handshake send, reconnection, the worker queue's ordering
 * and the log provider's key and dispose rules. Socket tests close the client and stop the
 * listener in finally, so a failing test leaves no background reconnect running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using Client = zendavex.tool.TcpClient;

namespace BackEnd.Tests
{
    public class ZendavexToolTests
    {
        /// <summary>
        /// Port 0 asks the system for a free port, which tests read back from LocalEndpoint.
        /// </summary>
        static TcpListener Listen(int port)
        {
            // ReuseAddress lets the reconnection test listen again on the same port right after
            // stopping.
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            return listener;
        }

        /// <summary>
        /// Builds one packet: head byte at 0, body length big-endian in bytes 48 and 49, the body,
        /// and a final byte 10; Frame(17, 300) is 351 bytes with 0x01, 0x2C as its length bytes.
        /// </summary>
        static byte[] Frame(byte head, int length)
        {
            byte[] frame = new byte[50 + length + 1];
            frame[0] = head;
            frame[48] = (byte)(length >> 8);
            frame[49] = (byte)length;
            // The filler depends on both head and index, so a misaligned frame would not compare
            // equal.
            for (int i = 50; i < 50 + length; i++) frame[i] = (byte)(i * 31 + head);
            frame[frame.Length - 1] = 10;
            return frame;
        }

        static Socket Accept(TcpListener listener)
        {
            // Poll takes microseconds, so this waits up to 5 seconds and fails instead of blocking
            // when no client connects.
            Assert.True(listener.Server.Poll(5000000, SelectMode.SelectRead), "no connection");
            Socket s = listener.AcceptSocket();
            // A 6-second receive timeout keeps a missing reply from hanging the test.
            s.ReceiveTimeout = 6000;
            return s;
        }

        [Fact]
        public void TcpClientHandsOverWholeFramesWhenSplitOrJoined()
        {
            TcpListener listener = Listen(0);
            Client client = new Client();
            var frames = new List<byte[]>();
            var three = new ManualResetEvent(false);
            // Received runs on the client's reader thread, so frames are added under a lock; the
            // third frame releases the wait.
            client.Received += (s, buffer) => { lock (frames) { frames.Add(buffer); if (frames.Count == 3) three.Set(); } };
            try
            {
                client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                using (Socket server = Accept(listener))
                {
                    // a has no body (51 bytes), b has 300 (351 bytes), c has 12 (63 bytes).
                    byte[] a = Frame(2, 0), b = Frame(17, 300), c = Frame(32, 12);
                    // two frames in one write, the third split inside its header and inside its body
                    server.Send(a.Concat(b).Concat(c.Take(30)).ToArray());
                    // Pauses make it likely the client sees each write as a separate read.
                    Thread.Sleep(100);
                    // Bytes 30 to 54 of c finish its 50-byte header and start its body; bytes 55
                    // to 62 follow in the last write.
                    server.Send(c.Skip(30).Take(25).ToArray());
                    Thread.Sleep(100);
                    server.Send(c.Skip(55).ToArray());
                    Assert.True(three.WaitOne(5000));
                    // Each frame must match byte for byte and arrive in the order sent.
                    Assert.Equal(new[] { a, b, c }, frames);
                }
            }
            finally
            {
                client.Close();
                listener.Stop();
            }
        }

        [Fact]
        public void TcpClientSendsTheHandShakeBufferWhileConnected()
        {
            TcpListener listener = Listen(0);
            Client client = new Client();
            // A 51-byte frame with head 19 and no body.
            byte[] ack = Frame(19, 0);
            // as the callers do: the server's handshake frame (2) is answered by setting HandShakeBuffer
            client.Received += (s, buffer) => { if (buffer[0] == 2) s.HandShakeBuffer = ack; };
            try
            {
                client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                using (Socket server = Accept(listener))
                {
                    server.Send(Frame(2, 0));
                    byte[] got = new byte[ack.Length];
                    int n = 0;
                    while (n < got.Length) n += server.Receive(got, n, got.Length - n, SocketFlags.None);
                    Assert.Equal(ack, got);
                }
            }
            finally
            {
                client.Close();
                listener.Stop();
            }
        }

        [Fact]
        public void TcpClientKeepsReportingDisconnectedAndReconnectsWhenTheServerIsBack()
        {
            TcpListener listener = Listen(0);
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Client client = new Client();
            int disconnects = 0, connects = 0;
            var twoDown = new ManualResetEvent(false);
            var back = new ManualResetEvent(false);
            client.Disconnected += s => { if (Interlocked.Increment(ref disconnects) == 2) twoDown.Set(); };
            client.connected += s => { if (Interlocked.Increment(ref connects) == 2) back.Set(); };
            try
            {
                client.Connect("127.0.0.1", port);
                // Ends the first connection right away, and stopping the listener makes the
                // following reconnect attempts fail.
                Accept(listener).Close();
                listener.Stop();
                // Two Disconnected events are needed: one for the dropped connection and one for a
                // failed attempt; connected must still have fired only once.
                Assert.True(twoDown.WaitOne(6000));
                Assert.Equal(1, connects);
                // Listening again on the same port lets a later attempt succeed and raise
                // connected a second time.
                listener = Listen(port);
                Assert.True(back.WaitOne(6000));
                // Accepting also asserts that the client actually reached the new listener.
                Accept(listener).Close();
            }
            finally
            {
                client.Close();
                listener.Stop();
            }
        }

        [Fact]
        public void AsyncQueueHandsItemsOverInOrderOnAWorkerThread()
        {
            // One worker thread, so items are handled in the order they were put.
            var queue = new zendavex.tool.AsyncQueue<int>(1);
            var got = new List<int>();
            var done = new ManualResetEvent(false);
            // worker starts equal to caller, so the final NotEqual proves the handler ran on
            // another thread.
            int caller = Thread.CurrentThread.ManagedThreadId, worker = caller;
            queue.ExcuteEvent += i => { worker = Thread.CurrentThread.ManagedThreadId; got.Add(i); if (i == 999) done.Set(); };
            queue.Start();
            for (int i = 0; i < 1000; i++) queue.Put(i);
            Assert.True(done.WaitOne(5000));
            // Disposed only after done is set, so all 1000 items were already handled.
            queue.Dispose();
            Assert.Equal(Enumerable.Range(0, 1000), got);
            Assert.NotEqual(caller, worker);
        }

        [Fact]
        public void LogProviderWritesEachKeyToItsFileAndIgnoresUnknownKeysAndCallsAfterDispose()
        {
            // A fresh directory per run, so the single file found there belongs to this test.
            string dir = Path.Combine(Path.GetTempPath(), "zlog" + Guid.NewGuid().ToString("N"));
            var log = new zendavex.tool.LogProvider();
            log.AddWriter("TradeLog", new zendavex.tool.FileProvider(dir, "TradeLog"));
            log.Log("TradeLog", "交易連線成功");
            // OrderTime was never added, so this Log and the CloseLog below do nothing.
            log.Log("OrderTime", "never written");
            log.CloseLog("OrderTime");
            log.Dispose();
            // Dispose has closed and removed every writer, so this line is never written.
            log.Log("TradeLog", "after dispose");
            log.CloseLog("TradeLog");
            string[] files = Directory.GetFiles(dir);
            Assert.Single(files);
            string[] lines = File.ReadAllLines(files[0]);
            Assert.Single(lines);
            // FileProvider puts a timestamp before " -->:", so only the suffix is stable.
            Assert.EndsWith(" -->:交易連線成功", lines[0]);
            Directory.Delete(dir, true);
        }
    }
}
