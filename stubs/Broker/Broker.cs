// Stand-in for the broker's back end: the web services the library logs in to and queries, the trade, quote and
// account servers it connects to, and a control endpoint that feeds market input. Everything listens on the host
// of data/settings.json (127.0.0.1). State comes from the data folder and from what happens while it runs.
// Each part of the back end is a partial file of BrokerHost that registers its routes, SOAP methods, control
// commands and TCP servers in its Start* method.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Broker
{
	/// <summary>One connection of a frame server (domestic or foreign trade, foreign quote): its user and the accounts
	/// whose frames it gets; sends are serialized.</summary>
	class FrameSession
	{
		public readonly TcpClient Client;
		public readonly HashSet<string> Accounts = new HashSet<string>();
		public string UserId = "";
		public FrameSession(TcpClient client) { Client = client; }

		public void Send(byte[] frame)
		{
			lock (this)
			{
				try { Client.GetStream().Write(frame, 0, frame.Length); }
				catch (Exception) { Client.Close(); }
			}
		}
	}

	public partial class BrokerHost : IDisposable
	{
		public readonly string DataDir;
		public readonly JObject Settings;
		public string Host { get { return (string)Settings["host"]; } }

		/// <summary>Last traded price per product, fed through the control endpoint; the trade servers fill from it.</summary>
		public readonly ConcurrentDictionary<string, decimal> LastPrice = new ConcurrentDictionary<string, decimal>();
		/// <summary>Raised after a product's last price changes (product, price).</summary>
		public event Action<string, decimal> PriceChanged;

		readonly HttpListener http = new HttpListener();
		readonly Dictionary<string, Action<HttpListenerContext>> routes = new Dictionary<string, Action<HttpListenerContext>>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Func<JObject, JToken>> controls = new Dictionary<string, Func<JObject, JToken>>(StringComparer.OrdinalIgnoreCase);
		readonly List<TcpListener> listeners = new List<TcpListener>();
		readonly List<Action> stops = new List<Action>();
		volatile bool stopped;

		BrokerHost(string dataDir)
		{
			DataDir = dataDir;
			Settings = (JObject)Data("settings");
		}

		public static BrokerHost Start(string dataDir = null)
		{
			var b = new BrokerHost(dataDir ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
			b.StartTradeLogic();
			b.StartHistoryQuery();
			b.StartDomesticQuote();
			b.StartDomesticTrade();
			b.StartForeign();
			b.StartStockQuote();
			b.StartMessageBus();
			b.http.Prefixes.Add("http://" + b.Host + ":" + (int)b.Settings["http"] + "/");
			b.http.Start();
			new Thread(b.Serve) { IsBackground = true, Name = "broker-http" }.Start();
			return b;
		}

		partial void StartTradeLogic();
		partial void StartHistoryQuery();
		partial void StartDomesticQuote();
		partial void StartDomesticTrade();
		partial void StartForeign();
		partial void StartStockQuote();
		partial void StartMessageBus();

		/// <summary>The JSON file data/NAME.json.</summary>
		public JToken Data(string name)
		{
			return JToken.Parse(File.ReadAllText(Path.Combine(DataDir, name + ".json"), Encoding.UTF8));
		}

		public void SetLastPrice(string product, decimal price)
		{
			LastPrice[product] = price;
			var h = PriceChanged;
			if (h != null) h(product, price);
		}

		/// <summary>Serves an HTTP path (without query), e.g. "/WS_VIP400Trade/TradeLogic.asmx".</summary>
		public void Route(string path, Action<HttpListenerContext> handler) { routes[path] = handler; }

		/// <summary>POST /control/NAME with a JSON object body; the handler's answer is sent back as JSON.</summary>
		public void Control(string name, Func<JObject, JToken> handler) { controls[name] = handler; }

		/// <summary>Runs on Dispose.</summary>
		public void OnStop(Action stop) { stops.Add(stop); }

		/// <summary>Accepts TCP clients on host:port, each served on its own thread until it returns.</summary>
		public void Listen(int port, Action<TcpClient> serve)
		{
			var l = new TcpListener(IPAddress.Parse(Host), port);
			l.Start();
			lock (listeners) listeners.Add(l);
			new Thread(() =>
			{
				while (!stopped)
				{
					TcpClient c;
					try { c = l.AcceptTcpClient(); }
					catch { if (stopped) return; continue; }
					new Thread(() =>
					{
						try { serve(c); }
						catch (Exception) { }
						finally { c.Close(); }
					}) { IsBackground = true }.Start();
				}
			}) { IsBackground = true, Name = "broker-tcp-" + port }.Start();
		}

		/// <summary>A number as the servers write it: invariant culture, no trailing zeros.</summary>
		static string Num(decimal d) { return d.ToString("0.########", System.Globalization.CultureInfo.InvariantCulture); }

		/// <summary>One frame of the library's trade and account servers: a 50-byte header with the big-endian body
		/// length at 48-49, the body, one closing byte; null when the client closed.</summary>
		static byte[] ReadFrame(NetworkStream stream)
		{
			byte[] head = ReadExactly(stream, 50);
			if (head == null) return null;
			byte[] rest = ReadExactly(stream, ((head[48] << 8) | head[49]) + 1);
			return rest == null ? null : head.Concat(rest).ToArray();
		}

		/// <summary>Serves a frame server's client: the session is in sessions while it is connected, and each frame
		/// it sends goes to onFrame.</summary>
		static void ServeFrames<T>(List<T> sessions, T session, Action<byte[]> onFrame) where T : FrameSession
		{
			lock (sessions) sessions.Add(session);
			try
			{
				var stream = session.Client.GetStream();
				byte[] frame;
				while ((frame = ReadFrame(stream)) != null) onFrame(frame);
			}
			finally
			{
				lock (sessions) sessions.Remove(session);
			}
		}

		static byte[] ReadExactly(NetworkStream stream, int count)
		{
			byte[] buffer = new byte[count];
			for (int read = 0; read < count;)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0) return null;
				read += n;
			}
			return buffer;
		}

		void Serve()
		{
			while (!stopped)
			{
				HttpListenerContext ctx;
				try { ctx = http.GetContext(); }
				catch { if (stopped) return; continue; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			try
			{
				string path = ctx.Request.Url.AbsolutePath;
				Action<HttpListenerContext> h;
				Func<JObject, JToken> c;
				if (path.StartsWith("/control/", StringComparison.OrdinalIgnoreCase) && controls.TryGetValue(path.Substring(9), out c))
				{
					string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
					JToken answer = c(body.Trim() == "" ? new JObject() : JObject.Parse(body));
					Reply(ctx, 200, "application/json", (answer ?? new JObject()).ToString());
				}
				else if (routes.TryGetValue(path, out h)) h(ctx);
				else Reply(ctx, 404, "text/plain", "not found");
			}
			catch (Exception ex)
			{
				try { Reply(ctx, 500, "text/plain", ex.ToString()); } catch { }
			}
		}

		public static void Reply(HttpListenerContext ctx, int status, string contentType, string body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = contentType + "; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}

		public void Dispose()
		{
			if (stopped) return;
			stopped = true;
			foreach (var s in stops) { try { s(); } catch { } }
			lock (listeners) foreach (var l in listeners) l.Stop();
			try { http.Stop(); http.Close(); } catch { }
		}

		static void Main(string[] args)
		{
			using (var b = Start(args.Length > 0 ? args[0] : null))
			{
				Console.WriteLine("broker listening on " + b.Host + ":" + b.Settings["http"]);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
