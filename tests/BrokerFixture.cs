using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Broker;
using RENVORIO;
using Xunit;

// The library keeps its web-service proxy, its order-quantity limits and its action log in static fields, so two
// logins must not run at the same time: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// One stand-in broker (stubs/Broker) for the whole test run, started on first use, and a login helper that drives
    /// SOLNOBEXTradeAPI as a program would. Users: stubs/Broker/data/users.json (see the README).
    /// </summary>
    public static class BrokerFixture
    {
        static readonly Lazy<BrokerHost> broker = new Lazy<BrokerHost>(Start, LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>The running broker.</summary>
        public static BrokerHost Broker { get { return broker.Value; } }

        /// <summary>The "host:port" of the broker's web service, as PFCLogin takes it.</summary>
        public static string WebService { get { return Broker.Host + ":" + (int)Broker.Settings["http"]; } }

        static BrokerHost Start()
        {
            // The library keeps its files under the Personal folder ($HOME under Mono).
            string home = Environment.GetEnvironmentVariable("HOME");
            if (string.IsNullOrEmpty(home) || !Directory.Exists(home))
            {
                home = Path.Combine(Path.GetTempPath(), "backend-tests-home");
                Directory.CreateDirectory(home);
                Environment.SetEnvironmentVariable("HOME", home);
            }
            return BrokerHost.Start();
        }

        /// <summary>
        /// Logs in with userid/password and waits (at most 30 s) for PFCloginStatus; message is its text, null when it
        /// never came. Returns the API object, logged in or not.
        /// </summary>
        public static SOLNOBEXTradeAPI Login(string userid, string password, out string message)
        {
            string webService = WebService;
            var api = new SOLNOBEXTradeAPI();
            string status = null;
            var done = new ManualResetEvent(false);
            api.PFCloginStatus += msg => { if (status == null) { status = msg; done.Set(); } };
            api.PFCLogin(userid, password, webService);
            done.WaitOne(30000);
            message = status;
            return api;
        }

        /// <summary>
        /// Waits until the domestic trade connection is up and its server has answered the connect with the seq prefix
        /// (the library sets it, then subscribes the accounts, on the server's connected frame; nothing public shows it).
        /// </summary>
        public static bool TradeReady(DTrade trade)
        {
            FieldInfo field = typeof(DTrade).GetField("_ReplyIntegration", BindingFlags.NonPublic | BindingFlags.Instance);
            return WaitUntil(() => trade.IsConnected && ((QUAVOFEN.ReplyIntegration)field.GetValue(trade)).Seq != "");
        }

        /// <summary>Polls condition until it holds or timeoutMs passes; returns its last value.</summary>
        public static bool WaitUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
