// Part of the stand-in broker: SOAP 1.1 document/literal (namespace http://tempuri.org/) as the library's
// generated proxies speak it, and the disco document their Discover() reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Broker
{
	public partial class BrokerHost
	{
		public static readonly XNamespace Tempuri = "http://tempuri.org/";
		const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
		readonly Dictionary<string, Dictionary<string, Func<XElement, object>>> soapMethods =
			new Dictionary<string, Dictionary<string, Func<XElement, object>>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The service's own address, as the disco document hands it out.</summary>
		public string ServiceUrl(string path) { return "http://" + Host + ":" + (int)Settings["http"] + path; }

		/// <summary>Serves a SOAP service at path: GET answers the disco document naming bindingName, POST calls the methods.</summary>
		public void SoapService(string path, string bindingName)
		{
			var methods = new Dictionary<string, Func<XElement, object>>();
			soapMethods[path] = methods;
			Route(path, ctx =>
			{
				// Any request other than POST gets the disco document in this stub, whatever its
				// query string; an ASP.NET .asmx service gives the disco document only for ?disco,
				// the WSDL for ?wsdl and an HTML help page for a plain GET.
				if (ctx.Request.HttpMethod != "POST")
				{
					string url = ServiceUrl(path);
					Reply(ctx, 200, "text/xml",
						"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<discovery xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://schemas.xmlsoap.org/disco/\">\n" +
						"  <contractRef ref=\"" + url + "?wsdl\" docRef=\"" + url + "\" xmlns=\"http://schemas.xmlsoap.org/disco/scl/\" />\n" +
						"  <soap address=\"" + url + "\" xmlns:q1=\"http://tempuri.org/\" binding=\"q1:" + bindingName + "\" xmlns=\"http://schemas.xmlsoap.org/disco/soap/\" />\n</discovery>");
					return;
				}
				// The method is picked by the local name of the body's first element and the
				// SOAPAction header is ignored, unlike ASP.NET, which routes by SOAPAction by
				// default.
				XElement call = XDocument.Load(ctx.Request.InputStream).Root.Element(XName.Get("Body", SoapNs)).Elements().First();
				string name = call.Name.LocalName;
				Func<XElement, object> m;
				if (!methods.TryGetValue(name, out m))
				{
					Reply(ctx, 500, "text/xml", Fault("Server did not recognize the value of HTTP Header SOAPAction: " + name));
					return;
				}
				object result;
				try { result = m(call); }
				catch (Exception ex)
				{
					Reply(ctx, 500, "text/xml", Fault(ex.Message));
					return;
				}
				Reply(ctx, 200, "text/xml", Envelope(name, result));
			});
		}

		/// <summary>Answers the web method name of the service at path; the handler gets the call's element.</summary>
		public void SoapMethod(string path, string name, Func<XElement, object> handler) { soapMethods[path][name] = handler; }

		/// <summary>A string parameter of a call ("" when absent).</summary>
		public static string Arg(XElement call, string name)
		{
			var e = call.Element(Tempuri + name);
			return e == null ? "" : e.Value;
		}

		/// <summary>A string[] parameter of a call.</summary>
		public static string[] ArgArray(XElement call, string name)
		{
			var e = call.Element(Tempuri + name);
			return e == null ? new string[0] : e.Elements().Select(x => x.Value).ToArray();
		}

		static string Fault(string message)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body><soap:Fault>" +
				"<faultcode>soap:Server</faultcode><faultstring>" + SecurityElementEscape(message) + "</faultstring><detail /></soap:Fault></soap:Body></soap:Envelope>";
		}

		static string SecurityElementEscape(string s) { return System.Security.SecurityElement.Escape(s ?? ""); }

		static string Envelope(string name, object result)
		{
			var sb = new StringBuilder();
			using (var w = XmlWriter.Create(sb, new XmlWriterSettings { Encoding = Encoding.UTF8 }))
			{
				w.WriteStartDocument();
				w.WriteStartElement("soap", "Envelope", SoapNs);
				w.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
				w.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
				w.WriteStartElement("Body", SoapNs);
				w.WriteStartElement(name + "Response", Tempuri.NamespaceName);
				if (result != null)
				{
					w.WriteStartElement(name + "Result", Tempuri.NamespaceName);
					WriteValue(w, result);
					w.WriteEndElement();
				}
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndDocument();
			}
			return sb.ToString().Replace("encoding=\"utf-16\"", "encoding=\"utf-8\"");
		}

		static void WriteValue(XmlWriter w, object v)
		{
			if (v is string) w.WriteString((string)v);
			else if (v is string[]) foreach (var s in (string[])v) w.WriteElementString("string", Tempuri.NamespaceName, s);
			else if (v is byte[]) w.WriteString(Convert.ToBase64String((byte[])v));
			else if (v is IXmlSerializable) ((IXmlSerializable)v).WriteXml(w); // DataSet, DataTable
			else ((XElement)v).WriteTo(w);
		}
	}
}
