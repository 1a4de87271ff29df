using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Xml;
using ZaltaVex.Licensing.v3;

namespace ZaltaVex.Licensing.Management.v3
{
	/// <summary>The answer of a license server.</summary>
	public class ServerResult
	{
		readonly bool _success;
		readonly string _message;
		readonly Exception _exception;

		public ServerResult(bool success, string message, Exception exception)
		{
			_success = success;
			_message = message;
			_exception = exception;
		}

		public bool Success { get { return _success; } }
		public string Message { get { return _message; } }
		public Exception Exception { get { return _exception; } }
	}

	/// <summary>
	/// Talks to a license server: posts the command with the license's details and values as a
	/// form, and reads back &lt;Result Success="true|false"&gt;message&lt;/Result&gt;.
	/// </summary>
	public sealed class LicenseServer
	{
		LicenseServer() { }

		public static ServerResult CallServer(string command, string server, SecureLicenseContext context, Limit limit, SecureLicense license, LicenseValuesDictionary values)
		{
			try
			{
				NameValueCollection form = new NameValueCollection();
				form["Command"] = command;
				if (limit != null) form["LimitId"] = limit.LimitId;
				if (license == null && context != null) license = context.License;
				// Without a license or context given, the license is the one the limit belongs to.
				if (license == null && limit != null && limit.ParentCollection != null) license = limit.ParentCollection.License;
				if (license != null)
				{
					form["LicenseId"] = license.LicenseId;
					form["SerialNumber"] = license.SerialNumber;
				}
				if (values != null) form.Add(values);
				using (WebClient client = new WebClient())
				{
					byte[] response = client.UploadValues(server, "POST", form);
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(Encoding.UTF8.GetString(response));
					XmlElement root = doc.DocumentElement;
					bool success = root.Name == "Result" && string.Compare(root.GetAttribute("Success"), "true", true) == 0;
					return new ServerResult(success, root.InnerText, success ? null : new SecureLicenseException("E_ServerRefused", root.InnerText));
				}
			}
			catch (Exception ex)
			{
				return new ServerResult(false, ex.Message, ex);
			}
		}
	}
}
