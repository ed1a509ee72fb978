// Part of the stand-in broker: the message platform's side of notices. It hands out the message-bus settings
// (WS_MessageBusConfig), publishes notices fed through control "notice" to a real RabbitMQ server (Debian's
// rabbitmq-server, started by stubs/services.sh), and answers the login-bulletin request on rpc_queue with the
// bulletins of data/messagebus.json for the requested accounts. Settings come from data/messagebus.json; the user
// and password are handed out encoded (fh_EncString), as the library decodes them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace Broker
{
	public partial class BrokerHost
	{
		JObject busData;
		IConnection busConn;
		IModel busPublish;
		readonly object busLock = new object();

		partial void StartMessageBus()
		{
			busData = (JObject)Data("messagebus");
			TradeLogicMethod("WS_MessageBusConfig", call => MessageBusConfig());
			Control("notice", PublishNotice);
			StartLogUpload();

			// The bus may come up after the broker: keep trying in the background until connected once; after that
			// the client library recovers the connection, its exchanges and the rpc_queue consumer by itself.
			if (!ConnectBus())
				new Thread(() => { while (!stopped && !ConnectBus()) Thread.Sleep(2000); }) { IsBackground = true, Name = "broker-bus" }.Start();
			OnStop(() => { lock (busLock) { if (busConn != null) busConn.Close(); } });
		}

		string MessageBusConfig()
		{
			var cfg = new JObject();
			foreach (string level in new[] { "LevelNormal", "LevelHigh" })
			{
				cfg[level + "_ServerIP"] = Host;
				cfg[level + "_ServerPort"] = (int)Settings["rabbit"];
				cfg[level + "_ServerUser"] = EncodePassword((string)busData["user"]);
				cfg[level + "_ServerPassword"] = EncodePassword((string)busData["password"]);
				cfg[level + "_Exchanges"] = busData[level + "_Exchanges"];
			}
			foreach (string key in new[] { "bulltin_exchange", "Userkind", "Commonflag" })
				cfg[key] = busData[key];
			return cfg.ToString(Formatting.None);
		}

		bool ConnectBus()
		{
			try
			{
				var factory = new ConnectionFactory
				{
					HostName = Host,
					Port = (int)Settings["rabbit"],
					UserName = (string)busData["user"],
					Password = (string)busData["password"],
					AutomaticRecoveryEnabled = true,
					UseBackgroundThreadsForIO = true
				};
				IConnection conn = factory.CreateConnection();
				IModel publish = conn.CreateModel();
				foreach (string level in new[] { "LevelNormal", "LevelHigh" })
					foreach (string exchange in busData[level + "_Exchanges"].Values<string>())
						publish.ExchangeDeclare(exchange, ExchangeType.Topic, false, false, null);

				IModel rpc = conn.CreateModel();
				rpc.QueueDeclare("rpc_queue", false, false, false, null);
				var consumer = new EventingBasicConsumer(rpc);
				consumer.Received += (model, ea) =>
				{
					try
					{
						var accounts = JsonConvert.DeserializeObject<List<string>>(Encoding.UTF8.GetString(ea.Body));
						var props = rpc.CreateBasicProperties();
						props.CorrelationId = ea.BasicProperties.CorrelationId;
						byte[] answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Bulletins(accounts)));
						lock (rpc) rpc.BasicPublish("", ea.BasicProperties.ReplyTo, props, answer);
					}
					catch (Exception ex)
					{
						Console.Error.WriteLine("rpc_queue: " + ex.Message);
					}
					lock (rpc) rpc.BasicAck(ea.DeliveryTag, false);
				};
				rpc.BasicConsume("rpc_queue", false, consumer);
				lock (busLock)
				{
					if (stopped) { conn.Close(); return true; }
					busConn = conn;
					busPublish = publish;
				}
				return true;
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("message bus not reachable: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// The bulletins for the routing keys of a login request (bulltin_exchange.platform.F00{company}.{account}),
		/// each as the JSON text of one notice, in the order of the data.
		/// </summary>
		List<string> Bulletins(List<string> keys)
		{
			string prefix = (string)busData["bulltin_exchange"] + ".";
			var answer = new List<string>();
			foreach (JObject b in busData["bulletins"])
			{
				string tail = ".F00" + (string)b["company"] + "." + (string)b["account"];
				if (keys.Any(k => k.StartsWith(prefix) && k.EndsWith(tail)))
					answer.Add(b["notice"].ToString(Formatting.None));
			}
			return answer;
		}

		/// <summary>control "notice": {"exchange": ..., "routingKey": ..., "notice": {title, message, links, ...}}.</summary>
		JToken PublishNotice(JObject req)
		{
			string exchange = (string)req["exchange"];
			string routingKey = (string)req["routingKey"];
			if (exchange == null || routingKey == null || req["notice"] == null)
				throw new ArgumentException("notice needs exchange, routingKey and notice");
			byte[] body = Encoding.UTF8.GetBytes(req["notice"].ToString(Formatting.None));
			lock (busLock)
			{
				if (busPublish == null)
					throw new InvalidOperationException("message bus not connected");
				busPublish.BasicPublish(exchange, routingKey, busPublish.CreateBasicProperties(), body);
			}
			return new JObject { ["published"] = true };
		}
	}
}
