// Stand-in for the Evvaro web services: the SOAP 1.1 document/literal wrapped form the client's
// proxies speak. A request body holds <op xmlns=ns> with one element per parameter; the reply is
// <opResponse xmlns=ns><opResult>...</opResult></opResponse>, written the way XmlSerializer
// writes the proxies' types (members in declaration order, arrays as one element per item named
// by its type). A failed call answers a soap:Fault whose faultstring the client shows.
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace EvvaroServer
{
	/// <summary>
	/// A refusal of an operation; it becomes a SOAP fault or an HTTP error carrying its message.
	/// </summary>
	public class ServiceException : Exception
	{
		public ServiceException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// One service endpoint: its namespace and its operations.
	/// </summary>
	public abstract class SoapService
	{
		private string ns;

		protected SoapService(string ns)
		{
			this.ns = ns;
		}

		public string getNamespace()
		{
			return ns;
		}

		/// <summary>
		/// Runs the operation and writes what goes inside its response element. An operation the
		/// service does not have throws.
		/// </summary>
		public abstract void call(string operation, SoapRequest request, SoapReply reply);

		protected static ServiceException unknownOperation(string operation)
		{
			return new ServiceException("Server did not recognize the value of HTTP Header SOAPAction: " + operation + ".");
		}
	}

	/// <summary>
	/// The parameters of one call, read by name from the operation element.
	/// </summary>
	public class SoapRequest
	{
		private XmlElement operation;

		public SoapRequest(XmlElement operation)
		{
			this.operation = operation;
		}

		private XmlElement getParameter(string name)
		{
			foreach (XmlNode node in operation.ChildNodes)
			{
				XmlElement e = node as XmlElement;
				if (e != null && e.LocalName == name)
					return e;
			}
			return null;
		}

		/// <summary>
		/// A parameter the client left out (a null string) reads as "".
		/// </summary>
		public string getString(string name)
		{
			XmlElement e = getParameter(name);
			if (e == null)
				return "";
			return e.InnerText;
		}

		public int getInt(string name)
		{
			return XmlConvert.ToInt32(getValue(name));
		}

		public bool getBool(string name)
		{
			return XmlConvert.ToBoolean(getValue(name));
		}

		public DateTime getDate(string name)
		{
			return XmlConvert.ToDateTime(getValue(name), XmlDateTimeSerializationMode.RoundtripKind);
		}

		private string getValue(string name)
		{
			XmlElement e = getParameter(name);
			if (e == null)
				throw new ServiceException("The parameter " + name + " is missing.");
			return e.InnerText.Trim();
		}
	}

	/// <summary>
	/// Writes the content of a response element. Strings are always written, a null one as an
	/// empty element, because the client stores them without checking for null.
	/// </summary>
	public class SoapReply
	{
		public const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
		public const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
		public const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";

		private XmlTextWriter writer;
		private string ns;

		private SoapReply(XmlTextWriter writer, string ns)
		{
			this.writer = writer;
			this.ns = ns;
		}

		public void startElement(string name)
		{
			writer.WriteStartElement(name, ns);
		}

		public void endElement()
		{
			writer.WriteEndElement();
		}

		public void writeString(string name, string value)
		{
			writer.WriteStartElement(name, ns);
			if (value != null)
				writer.WriteString(value);
			writer.WriteEndElement();
		}

		public void writeInt(string name, int value)
		{
			writer.WriteElementString(name, ns, XmlConvert.ToString(value));
		}

		public void writeBool(string name, bool value)
		{
			writer.WriteElementString(name, ns, XmlConvert.ToString(value));
		}

		public void writeDouble(string name, double value)
		{
			writer.WriteElementString(name, ns, XmlConvert.ToString(value));
		}

		public void writeDate(string name, DateTime value)
		{
			writer.WriteElementString(name, ns, XmlConvert.ToString(value, XmlDateTimeSerializationMode.RoundtripKind));
		}

		/// <summary>
		/// An item of an object[] holding a string.
		/// </summary>
		public void writeAnyTypeString(string value)
		{
			writer.WriteStartElement("anyType", ns);
			writer.WriteAttributeString("type", XsiNamespace, "xsd:string");
			writer.WriteString(value);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Runs the operation and gives the whole response envelope, or a fault envelope with
		/// isFault set when the operation throws.
		/// </summary>
		public static byte[] answer(SoapService service, string operation, SoapRequest request, out bool isFault)
		{
			isFault = false;
			try
			{
				MemoryStream stream = new MemoryStream();
				XmlTextWriter w = startEnvelope(stream);
				w.WriteStartElement(operation + "Response", service.getNamespace());
				service.call(operation, request, new SoapReply(w, service.getNamespace()));
				w.WriteEndElement();
				return endEnvelope(w, stream);
			}
			catch (Exception e)
			{
				if (!(e is ServiceException))
					Console.WriteLine("Error in " + operation + ": " + e.ToString());
				isFault = true;
				return fault(e.Message);
			}
		}

		/// <summary>
		/// A fault envelope. The message is prefixed the way the service's host wrapped the errors
		/// of its operations.
		/// </summary>
		public static byte[] fault(string message)
		{
			MemoryStream stream = new MemoryStream();
			XmlTextWriter w = startEnvelope(stream);
			w.WriteStartElement("soap", "Fault", SoapNamespace);
			w.WriteElementString("faultcode", "soap:Server");
			w.WriteElementString("faultstring", "Server was unable to process request. ---> " + message);
			w.WriteStartElement("detail");
			w.WriteEndElement();
			w.WriteEndElement();
			return endEnvelope(w, stream);
		}

		private static XmlTextWriter startEnvelope(Stream stream)
		{
			XmlTextWriter w = new XmlTextWriter(stream, new UTF8Encoding(false));
			w.WriteStartDocument();
			w.WriteStartElement("soap", "Envelope", SoapNamespace);
			w.WriteAttributeString("xmlns", "xsi", null, XsiNamespace);
			w.WriteAttributeString("xmlns", "xsd", null, XsdNamespace);
			w.WriteStartElement("soap", "Body", SoapNamespace);
			return w;
		}

		private static byte[] endEnvelope(XmlTextWriter w, MemoryStream stream)
		{
			w.WriteEndElement();
			w.WriteEndElement();
			w.WriteEndDocument();
			w.Flush();
			return stream.ToArray();
		}
	}
}
