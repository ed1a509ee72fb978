/*
 * Keeps one user connected to a RabbitMQ broker for live notices and fetches login bulletins once.
 * Callers fill userInfo, messagebusConfig and LogPath, then call Start. Start builds the
 * connection factory, opens a consuming queue bound to per-customer and common routing keys, and
 * sends an RPC request for bulletins. A WinForms timer then reopens the notice connection every
 * minute if it is down. Notices, bulletins and connection changes reach the caller only through
 * events, and Stop closes both connections, the timer and the log.
 */
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

namespace RENVORIO
{
    public class Notice
    {
        public delegate void EventHandler();
        public event EventHandler OnDisconnected;
        public event EventHandler OnConnected;
        internal delegate void ErrorEventHandler(string msg);
        internal event ErrorEventHandler OnError;
        public delegate void NoticeEventHandler(SysNotice notice);
        public event NoticeEventHandler OnNotice;
        public delegate void BulltinEventHandler(SysNotice bulltin);
        public event BulltinEventHandler OnBulltin;
        /// <summary>
        /// Set by Start and cleared by Stop. It makes a second Stop a no-op and stops
        /// GetLoginBulltins from running when not started.
        /// </summary>
        private bool enabled = false;
        internal UserInfo userInfo = new UserInfo();
        internal MessagebusConfig messagebusConfig = new MessagebusConfig();
        internal string LogPath = "";
        private string bulltinKey = "";
        /// <summary>
        /// First segment of every queue name and routing key built below.
        /// </summary>
        private string Platform = "api";
        private bool isConnected = false;
        private WriterLOG _infoLog;
        private IConnection noticeConn;
        private IConnection bulltinLoginConn;
        private ConnectionFactory factory;
        /// <summary>
        /// System.Windows.Forms.Timer, so Tick runs on the UI message loop and needs one running.
        /// </summary>
        private Timer timer = null;

        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
        }

        /// <summary>
        /// Writes the assembly file version to the log first, so each session's log shows which
        /// build produced it.
        /// </summary>
        internal void Start()
        {
            if (LogPath != "")
                _infoLog = new WriterLOG("NoticeLog", LogPath, true, true, false);

            _infoLog.WriteEntryData("V" + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString());
            Function.LogAction(_infoLog, System.Reflection.MethodBase.GetCurrentMethod(), null);

            enabled = true;
            EnabledConnect();
        }

        /// <summary>
        /// Clears enabled before closing anything. If a Close throws, the remaining steps in the
        /// try are skipped, but the log is still closed.
        /// </summary>
        internal void Stop()
        {
            if (!enabled)
                return;

            enabled = false;
            Function.LogAction(_infoLog, System.Reflection.MethodBase.GetCurrentMethod(), null);

            try
            {
                // A connection the broker already dropped is not closed again (Close would throw).
                if (noticeConn != null && noticeConn.IsOpen)
                    noticeConn.Close();

                if (bulltinLoginConn != null)
                {
                    if (bulltinLoginConn.IsOpen)
                    {
                        bulltinLoginConn.Close();
                    }
                }
                isConnected = false;
                if (OnDisconnected != null)
                    OnDisconnected();

                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
            }
            catch (Exception ex)
            {
                _infoLog.WriteEntryData("Stop" + ex.ToString());
            }
            _infoLog.Close();
        }

        /// <summary>
        /// Request/reply over RabbitMQ. The request body is a JSON array of routing keys, one per
        /// customer; for bulltin_exchange "b", Company "123" and CustomerId "A1" the key is
        /// "b.api.F00123.A1". The reply carries the bulletins. Each call stores a new connection in
        /// bulltinLoginConn.
        /// </summary>
        public void GetLoginBulltins()
        {

            if (!enabled)
                return;

            try
            {
                bulltinLoginConn = factory.CreateConnection();
                List<string> routingKeys = new List<string>();
                foreach (CustomerRow customer in userInfo.OrderSettingData.Values)
                    routingKeys.Add(messagebusConfig.bulltin_exchange + "." + Platform + ".F00" + customer.Company + "." + customer.CustomerId);

                IModel channel = bulltinLoginConn.CreateModel();
                // A parameterless QueueDeclare creates a server-named, exclusive, auto-delete
                // queue that serves as this request's private reply queue.
                var replyQueueName = channel.QueueDeclare().QueueName;
                var consumer = new EventingBasicConsumer(channel);

                var props = channel.CreateBasicProperties();
                var correlationId = Guid.NewGuid().ToString();
                props.CorrelationId = correlationId;
                props.ReplyTo = replyQueueName;

                // The handler is attached and BasicConsume runs before the publish, so the reply
                // cannot arrive before anyone listens.
                consumer.Received += (model, ea) =>
                {
                    var body = ea.Body;
                    var response = Encoding.UTF8.GetString(body);
                    // Replies carrying another correlation id are ignored and leave the channel
                    // open.
                    if (ea.BasicProperties.CorrelationId == correlationId)
                    {
                        // The reply is double-encoded: a JSON array of strings, each itself a
                        // SysNotice JSON object.
                        var jsonNotices = JsonConvert.DeserializeObject<List<string>>(response);
                        foreach (string jsonNotice in jsonNotices)
                        {
                            var notice = JsonConvert.DeserializeObject<SysNotice>(jsonNotice);
                            if (OnBulltin != null)
                                OnBulltin(notice);
                        }
                        // Aborting the channel ends this one-shot consumer after the first
                        // matching reply.
                        channel.Abort();
                    }
                };


                channel.BasicConsume(consumer: consumer, queue: replyQueueName, autoAck: false);

                var jsonmessage = JsonConvert.SerializeObject(routingKeys);
                var jsonmessagebody = Encoding.UTF8.GetBytes(jsonmessage);

                // The empty exchange name is the default exchange, which routes straight to the
                // queue named "rpc_queue".
                channel.BasicPublish(exchange: "",
                                     routingKey: "rpc_queue",
                                     basicProperties: props,
                                     body: jsonmessagebody);
            }
            catch(Exception ex)
            {
                _infoLog.WriteEntryData("取得登入公告發生錯誤" + ex);
            }

        }

        /// <summary>
        /// A blank server IP leaves the object unconnected: no factory, no timer, and isConnected
        /// stays false. CreateNoticeChannel and GetLoginBulltins catch their own errors, so the
        /// timer still starts when they fail. This catch only sees failures in building the factory
        /// or the timer.
        /// </summary>
        private void EnabledConnect()
        {
            if (messagebusConfig.LevelNormal_ServerIP.Trim() == "")
                return;
            try
            {
                factory = new ConnectionFactory() { HostName = messagebusConfig.LevelNormal_ServerIP, Port = messagebusConfig.LevelNormal_ServerPort, UserName = Function.fh_EncString(messagebusConfig.LevelNormal_ServerUser), Password = Function.fh_EncString(messagebusConfig.LevelNormal_ServerPassword) };
                // Background I/O threads do not keep the process alive on exit.
                factory.UseBackgroundThreadsForIO = true;
                CreateNoticeChannel();
                GetLoginBulltins();
                timer = new Timer();
                timer.Interval = 60000;
                timer.Tick += Timer_Tick;
                timer.Start();
            }
            catch (Exception e)
            {
                isConnected = false;
                if (OnDisconnected != null)
                    OnDisconnected();
                _infoLog.WriteEntryData("連結訊息平台發生錯誤" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Only the notice connection is reopened here; login bulletins are not requested again.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if ((noticeConn == null) || (!noticeConn.IsOpen))
                {
                    CreateNoticeChannel();
                }
            }
            catch (Exception ex)
            {
                _infoLog.WriteEntryData("重連訊息平台發生錯誤" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Probes queue names until it finds one with no consumers, so several sessions of one user
        /// each get their own queue. With Userkind "U" and UserId "u1", it tries "api.U.u10", then
        /// "api.U.u11", and so on. The queue is declared non-durable, non-exclusive and
        /// auto-delete.
        /// </summary>
        private void CreateNoticeChannel()
        {
            try
            {
                noticeConn = factory.CreateConnection();
                // Subscribed right after connecting so a drop is reported even during setup.
                noticeConn.ConnectionShutdown += NoticeConn_ConnectionShutdown;
                var channel = noticeConn.CreateModel();
                int i = 0;
                string queueName = Platform + "." + messagebusConfig.Userkind + "." + userInfo.UserId;
                string newqueueName = queueName + i.ToString();
                QueueDeclareOk queueinfo = channel.QueueDeclare(newqueueName, false, false, true, null);
                while (queueinfo.ConsumerCount != 0)
                {
                    i++;
                    newqueueName = queueName + i.ToString();
                    queueinfo = channel.QueueDeclare(newqueueName, false, false, true, null);
                }
                foreach (string Exchange in messagebusConfig.LevelNormal_Exchanges)
                {
                    foreach (CustomerRow customer in userInfo.OrderSettingData.Values)
                    {
                        // One binding per customer on each exchange; for Company "123" and
                        // CustomerId "A1" the key is "api.U.F00123.A1".
                        string routingKey = Platform + "." + messagebusConfig.Userkind + ".F00" + customer.Company + "." + customer.CustomerId;
                        channel.QueueBind(newqueueName, Exchange, routingKey);
                    }
                    // Two common keys are bound as well. With Commonflag "C" and Userkind "U" they
                    // are "api.U.C.C" and "C.U.C.C", so broadcast messages arrive alongside
                    // per-customer ones.
                    channel.QueueBind(newqueueName, Exchange, Platform + "." + messagebusConfig.Userkind + "." + messagebusConfig.Commonflag + "." + messagebusConfig.Commonflag);
                    channel.QueueBind(newqueueName, Exchange, messagebusConfig.Commonflag + "." + messagebusConfig.Userkind + "." + messagebusConfig.Commonflag + "." + messagebusConfig.Commonflag);
                }
                var consumer = new EventingBasicConsumer(channel);
                consumer.Received += (model, ea) =>
                {
                    try
                    {
                        // Every message is acknowledged; redelivered ones are dropped, so a notice is
                        // never raised twice.
                        channel.BasicAck(ea.DeliveryTag, false);
                        if (ea.Redelivered)
                            return;
                        string message = Encoding.UTF8.GetString(ea.Body);
                        var notice = JsonConvert.DeserializeObject<SysNotice>(message);
                        if (OnNotice != null)
                            OnNotice(notice);
                    }
                    catch (Exception exx)
                    {
                        _infoLog.WriteEntryData("即時訊息處理錯誤" + exx);
                    }
                };
                // With autoAck false the consumer acknowledges each message itself.
                channel.BasicConsume(queue: newqueueName,autoAck: false,consumer: consumer);
                _infoLog.WriteEntryData("訊息平台連線成功");
                // Only set once the consumer is registered, so IsConnected means messages can
                // actually arrive.
                isConnected = true;
                if (OnConnected != null)
                    OnConnected();
            }
            catch (Exception e)
            {
                // A connection left open without its consumer would keep the timer from retrying.
                if (noticeConn != null) { noticeConn.ConnectionShutdown -= NoticeConn_ConnectionShutdown; noticeConn.Abort(); }
                isConnected = false;
                if (OnDisconnected != null)
                    OnDisconnected();
                _infoLog.WriteEntryData("連結訊息平台發生錯誤" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Tests the current noticeConn field rather than sender. It marks the session disconnected
        /// only when that connection is closed; the timer reconnects on its next tick.
        /// </summary>
        private void NoticeConn_ConnectionShutdown(object sender, ShutdownEventArgs e)
        {
            try
            {
                if (!noticeConn.IsOpen)
                {
                    _infoLog.WriteEntryData("訊息平台發生錯誤" + e.ReplyText);
                    isConnected = false;
                    if (OnDisconnected != null)
                        OnDisconnected();
                }
            }
            catch (Exception ex)
            {
                _infoLog.WriteEntryData("訊息平台Shutdown發生錯誤" + ex.Message.ToString());
            }
        }
    }

    /// <summary>
    /// Deserialized from broker JSON with Newtonsoft; the lower-case property names are the JSON
    /// keys.
    /// </summary>
    public class SysNotice
    {
        public string title { get; set; }
        public string message { get; set; }
        public List<Link> links { get; set; }
        public int fontsize { get; set; }
        public string forecolor { get; set; }
        public string backgroundcolor { get; set; }
        public string time { get; set; }
        public int displayidx { get; set; }
    }

    /// <summary>
    /// Plain public fields, which Newtonsoft fills just as it fills properties.
    /// </summary>
    public class Link
    {
        public string title;
        public string link;
    }

    /// <summary>
    /// Broker settings. Notice reads the LevelNormal_ server, port, credentials and exchanges, plus
    /// bulltin_exchange, Userkind and Commonflag, to build connections and routing keys.
    /// </summary>
    internal class MessagebusConfig
    {
        public string LevelNormal_ServerIP;
        public int LevelNormal_ServerPort;
        public string LevelNormal_ServerUser;
        public string LevelNormal_ServerPassword;
        public string LevelHigh_ServerIP;
        public int LevelHigh_ServerPort;
        public string LevelHigh_ServerUser;
        public string LevelHigh_ServerPassword;
        public string bulltin_exchange;
        public string[] LevelNormal_Exchanges;
        public string[] LevelHigh_Exchanges;
        public string Userkind;
        public string Commonflag;
    }
}
