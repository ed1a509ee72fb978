// Part of the stand-in broker: the trade web service /WS_VIP400Trade/TradeLogic.asmx (binding TradeLogicSoap) the
// library logs in to: users and their accounts (data/users.json), base data (data/products.json: futures, options,
// contract sizes, close/final prices, error mapping, flow groups), foreign product lists (data/foreignproducts.json)
// and the addresses of this broker's own servers (data/settings.json). Parameter names are those of the library's
// proxy (SOLNOBEXTrans/TradeLogic.Methods.cs). The order/match history, working-order, message-bus and log-upload
// methods are registered by the parts that own that state.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Broker
{
	public partial class BrokerHost
	{
		const string TradeLogicPath = "/WS_VIP400Trade/TradeLogic.asmx";
		JObject usersData, productsData, foreignProductsData;

		partial void StartTradeLogic()
		{
			usersData = (JObject)Data("users");
			productsData = (JObject)Data("products");
			foreignProductsData = (JObject)Data("foreignproducts");
			SoapService(TradeLogicPath, "TradeLogicSoap");
			TradeLogicMethod("WS_APIINFO", call => (string)usersData["apiinfo"]);
			TradeLogicMethod("WS_OPENGW_LOGIN_ENCODE", call => Login(Arg(call, "COMPANY"), Arg(call, "USERID"), Arg(call, "PASSWORD")));
			TradeLogicMethod("WS_LoginCheck", call => (string)UserByVip(Arg(call, "USERID"))["LoginCheck"]);
			TradeLogicMethod("WS_getUserInfoWithEncodedPWD", call => XmlAndSchema(Table("userInfo", new JArray(UserByVip(Arg(call, "USERID"))["userInfo"]))));
			TradeLogicMethod("GetPFCFWS", call => CheckSignature(ArgArray(call, "DATA")));
			TradeLogicMethod("WS_getConnectionListByLogin", call => { UserByVip(Arg(call, "USERID")); return XmlAndSchema(DefaultServers()); });
			TradeLogicMethod("WS_getConnectionList", call => { UserByVip(Arg(call, "USERID")); return XmlAndSchema(ServerList()); });
			TradeLogicMethod("WS_GetCntsizeAll", call => XmlAndSchema(Table("Cntsize", productsData["cntsize"])));
			TradeLogicMethod("WS_GetInternalSerialZipINIByAP", call => SerialZip(Table("future", productsData["future"], "COMMODITYID", "Commodity_Id"),
				Table("option", productsData["option"], "COMMODITYID", "Commodity_Id"), Table("tblErrorMapping", productsData["errors"])));
			TradeLogicMethod("WS_GetSerialZipFLOW_GROUP", call => SerialZip(Table("FLOW_GROUP", productsData["flowgroups"])));
			TradeLogicMethod("WS_GetForeignSerialZipINIByAPI", call => SerialZip(Table("exchanges", foreignProductsData["exchanges"]),
				Table("symbols", foreignProductsData["symbols"]), Table("contracts", foreignProductsData["contracts"])));
			TradeLogicMethod("WS_getClosePriceByPorductId", call => Table("ClosePrice", new JArray(productsData["prices"].Where(p => (string)p["productId"] == Arg(call, "productId"))),
				null, null, "productId", "ClosePrice", "finalprice"));
		}

		void TradeLogicMethod(string name, Func<XElement, object> handler) { SoapMethod(TradeLogicPath, name, handler); }

		/// <summary>The user of data/users.json with this login id (company digits + login), or null.</summary>
		public JObject UserByLogin(string userId)
		{
			return usersData["users"].Cast<JObject>().FirstOrDefault(u => (string)u["UserId"] == userId);
		}

		/// <summary>Every account row of every user in data/users.json.</summary>
		IEnumerable<JToken> UserAccounts()
		{
			return usersData["users"].SelectMany(u => u["accounts"]);
		}

		/// <summary>The user with this VIP user id (tblUserOrderSet's userid); an unknown id is a fault.</summary>
		JObject UserByVip(string vipUserId)
		{
			var user = usersData["users"].Cast<JObject>().FirstOrDefault(u => (string)u["VIPUserId"] == vipUserId);
			if (user == null) throw new ArgumentException("unknown user " + vipUserId);
			return user;
		}

		/// <summary>The library's Function.fh_EncString (each char c becomes 159 - c), its own inverse: the login's
		/// password and the message-bus user and password are sent this way.</summary>
		static string EncodePassword(string pwd)
		{
			return new string(pwd.Select(c => (char)(159 - c)).ToArray());
		}

		/// <summary>Login: table result {ErrorCode, Error} and tblUserOrderSet, one row per account of the user.</summary>
		DataSet Login(string company, string login, string encodedPassword)
		{
			string userId = (company.StartsWith("F00") ? company.Substring(3) : company) + login;
			var user = UserByLogin(userId);
			string error = user == null ? "查無此帳號!" : (string)user["Password"] != EncodePassword(encodedPassword) ? "密碼錯誤!" : null;
			var result = new DataTable("result");
			result.Columns.Add("ErrorCode");
			result.Columns.Add("Error");
			result.Rows.Add(error == null ? "00000" : "00001", error ?? "");
			var accounts = new JArray();
			if (error == null)
				foreach (JObject a in user["accounts"])
				{
					var row = (JObject)a.DeepClone();
					row["userid"] = user["VIPUserId"];
					row["isExternal"] = user["isExternal"];
					row["isStock"] = user["isStock"];
					accounts.Add(row);
				}
			var ds = new DataSet("NewDataSet");
			ds.Tables.Add(result);
			ds.Tables.Add(Table("tblUserOrderSet", accounts, null, null, "userid", "CustomerId", "CustomerDesc", "DefualtOffSetFlag", "IBNO",
				"FutureId", "Company", "CustomerName", "signId", "OrderFlag", "isExternal", "isStock"));
			return ds;
		}

		/// <summary>Checks the login signature the CA stand-in made (see stubs/CGCAPI/CGCAPI.c) and answers RETURNCODE 0 or 1.</summary>
		byte[] CheckSignature(string[] data)
		{
			string returnCode = "1", body = "簽章資料不足";
			if (data.Length >= 6)
			{
				string plain = Uri.UnescapeDataString(data[4]), signature = Uri.UnescapeDataString(data[5]);
				string[] items = plain.Split(' ');
				const string suffix = "APILoginTrySign";
				var user = items.Length >= 5 && items[4].EndsWith(suffix) ? UserByLogin(items[4].Substring(0, items[4].Length - suffix.Length)) : null;
				if (user == null)
					body = "查無此使用者";
				else if (signature != CaSignature("OU=PSCNET\nCN=TW" + ((string)user["userInfo"]["signid"]).Trim() + "1", plain))
					body = "簽章驗證失敗";
				else
				{
					returnCode = "0";
					body = "簽章驗證成功";
				}
			}
			var json = new JObject { ["ROOT"] = new JObject { ["HEAD"] = new JObject { ["RETURNCODE"] = returnCode }, ["BODY"] = body } };
			return GZip(json.ToString(Newtonsoft.Json.Formatting.None));
		}

		/// <summary>The CA stand-in's signature: FNV-1a 64 over the subject's bytes, a 0 byte and the data's bytes, as 16 hex digits.</summary>
		public static string CaSignature(string subject, string data)
		{
			ulong h = 14695981039346656037UL;
			foreach (byte b in Encoding.UTF8.GetBytes(subject).Concat(new byte[] { 0 }).Concat(Encoding.UTF8.GetBytes(data)))
				h = (h ^ b) * 1099511628211UL;
			return h.ToString("X16");
		}

		/// <summary>The default server of each kind (the first port of each list in settings.json).</summary>
		DataTable DefaultServers()
		{
			var row = new JObject
			{
				["MarketInfoServerIp"] = Host, ["MarketInfoServerPort"] = Port("dquote"),
				["TradeServerIp"] = Host, ["TradeServerPort"] = Port("dtrade"),
				["MobServerIP"] = Host, ["AccountWebPort"] = ((int)Settings["http"]).ToString(), ["AccountWebProtocol"] = "http",
				["ForeignTradeServerIp"] = Host, ["ForeignTradeServerPort"] = Port("ftrade"),
				["ForeignMarketInfoServerIp"] = Host, ["ForeignMarketInfoServerPort"] = Port("fquote"),
				["ForeignAccountServerIp"] = Host, ["ForeignAccountServerPort"] = Port("faccount"),
				["StockMarketInfoServerIp"] = Host, ["StockMarketInfoServerPort"] = Port("squote")
			};
			return Table("ConnectionByLogin", new JArray(row));
		}

		string Port(string kind) { return ((int)Settings[kind][0]).ToString(); }

		/// <summary>Every server by type: M domestic quote, B stock quote, T domestic trade, Q account web service, X foreign quote, Y foreign trade, Z foreign account.</summary>
		DataTable ServerList()
		{
			var rows = new JArray();
			foreach (var kind in new[] { new[] { "M", "dquote" }, new[] { "B", "squote" }, new[] { "T", "dtrade" }, new[] { "Q", "http" }, new[] { "X", "fquote" }, new[] { "Y", "ftrade" }, new[] { "Z", "faccount" } })
			{
				var ports = Settings[kind[1]] is JArray ? ((JArray)Settings[kind[1]]).Select(p => (int)p).ToArray() : new[] { (int)Settings[kind[1]] };
				for (int i = 0; i < ports.Length; i++)
					rows.Add(new JObject { ["Type"] = kind[0], ["seq"] = (i + 1).ToString(), ["ServerIp"] = Host, ["ServerPort"] = ports[i].ToString(), ["isdefault"] = i == 0 ? "1" : "0" });
			}
			return Table("ConnectionList", rows);
		}

		/// <summary>A table of string columns from JSON objects: the columns given, else every property of the rows in order;
		/// the property from is renamed to.</summary>
		static DataTable Table(string name, JToken rows, string from = null, string to = null, params string[] columns)
		{
			var t = new DataTable(name);
			var names = columns.Length > 0 ? columns : rows.Cast<JObject>().SelectMany(r => r.Properties().Select(p => p.Name)).Distinct().ToArray();
			foreach (string c in names)
				t.Columns.Add(c == from ? to : c, typeof(string));
			foreach (JObject r in rows)
				t.Rows.Add(names.Select(c => (object)((string)r[c] ?? "")).ToArray());
			return t;
		}

		/// <summary>{xml, schema} of a table, as the client reads them back (ReadXml, then ReadXmlSchema).</summary>
		static string[] XmlAndSchema(DataTable table)
		{
			var ds = new DataSet("NewDataSet");
			ds.Tables.Add(table);
			return new[] { ds.GetXml(), ds.GetXmlSchema() };
		}

		/// <summary>GZip of a BinaryFormatter-serialized DataSet holding these tables (the client's Function.SerialUnZip).</summary>
		static byte[] SerialZip(params DataTable[] tables)
		{
			var ds = new DataSet("NewDataSet");
			ds.Tables.AddRange(tables);
			return GZip(ds);
		}

		static byte[] GZip(object graph)
		{
			var ms = new MemoryStream();
			using (var zip = new GZipStream(ms, CompressionMode.Compress, true))
				new BinaryFormatter().Serialize(zip, graph);
			return ms.ToArray();
		}
	}
}
