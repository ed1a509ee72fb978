// Part of the stand-in broker: the upload settings the library reads before sending its logs (WS_getQueryData on
// VIPConfigDB.dbo.UpLoadSet, table dtFTPServer). The FTP server itself is a real one (Debian's python3-pyftpdlib,
// started by stubs/services.sh) on this host, with the port of data/settings.json and the user of data/ftp.json.
using System;
using System.Data;
using Newtonsoft.Json.Linq;

namespace Broker
{
	public partial class BrokerHost
	{
		/// <summary>Called from StartMessageBus.</summary>
		void StartLogUpload()
		{
			TradeLogicMethod("WS_getQueryData", call => QueryData(Arg(call, "sql"), Arg(call, "tableName")));
		}

		/// <summary>The only query the library sends: the enabled rows of UpLoadSet, as a table of the given name.</summary>
		DataSet QueryData(string sql, string tableName)
		{
			if (sql.IndexOf("UpLoadSet", StringComparison.OrdinalIgnoreCase) < 0)
				throw new ArgumentException("unknown query: " + sql);
			var ftp = (JObject)Data("ftp");
			var t = new DataTable(tableName);
			foreach (string c in new[] { "UserName", "Password", "Port", "IP_Intranet", "IP_Intenet1", "IP_Intenet2", "Enable" })
				t.Columns.Add(c, typeof(string));
			// Whichever address column the library picks from its web service URL, it is this host.
			t.Rows.Add((string)ftp["UserName"], (string)ftp["Password"], ((int)Settings["ftp"]).ToString(), Host, Host, Host, "Y");
			var ds = new DataSet("NewDataSet");
			ds.Tables.Add(t);
			return ds;
		}
	}
}
