using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// The details of the vendor shown to users and used in addresses.
	/// </summary>
	public class SupportInfo
	{
		string _company, _product, _productVersion, _email, _website, _phone;

		public string Company { get { return _company; } set { _company = value; } }
		public string Product { get { return _product; } set { _product = value; } }
		public string ProductVersion { get { return _productVersion; } set { _productVersion = value; } }
		public string Email { get { return _email; } set { _email = value; } }
		public string Website { get { return _website; } set { _website = value; } }
		public string Phone { get { return _phone; } set { _phone = value; } }
	}

	/// <summary>
	/// The license (and support details) that resource addresses and templates are resolved
	/// against. ResolveContext is the context in use on this thread.
	/// </summary>
	public class SecureLicenseContext
	{
		[ThreadStatic]
		static SecureLicenseContext _resolveContext;

		readonly SecureLicense _license;
		readonly SupportInfo _supportInfo = new SupportInfo();

		SecureLicenseContext(SecureLicense license) { _license = license; }

		public SecureLicense License { get { return _license; } }
		public SupportInfo SupportInfo { get { return _supportInfo; } }

		public static SecureLicenseContext ResolveContext
		{
			get { return _resolveContext; }
			set { _resolveContext = value; }
		}

		public static SecureLicenseContext CreateResolveContext(SecureLicense license)
		{
			return new SecureLicenseContext(license);
		}
	}

	/// <summary>The values sent to a license server.</summary>
	public class LicenseValuesDictionary : NameValueCollection { }

	/// <summary>
	/// Fills templates: each "{Variable}", as the template editor inserts it, is replaced by the value at the same position.
	/// </summary>
	public sealed class TemplateFormatter
	{
		TemplateFormatter() { }

		public static string Format(string template, string[] variables, string[] values)
		{
			if (template == null || variables == null) return template;
			StringBuilder sb = new StringBuilder(template);
			for (int i = 0; i < variables.Length; i++)
				sb.Replace("{" + variables[i] + "}", values != null && i < values.Length ? values[i] : "");
			return sb.ToString();
		}
	}

	/// <summary>
	/// Reports on the licensing runtime and this machine, and gives licenses back.
	/// </summary>
	public sealed class SecureLicenseManager
	{
		SecureLicenseManager() { }

		/// <summary>A text report of the runtime, the operating system and this machine's hash.</summary>
		public static string MakeSystemReport()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("ZaltaVex Licensing runtime: " + typeof(SecureLicenseManager).Assembly.GetName().Version);
			sb.AppendLine("CLR: " + Environment.Version);
			sb.AppendLine("Operating system: " + Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " (64-bit)" : " (32-bit)"));
			sb.AppendLine("Process: " + (Environment.Is64BitProcess ? "64-bit" : "32-bit"));
			sb.AppendLine("Culture: " + System.Globalization.CultureInfo.CurrentCulture.Name);
			sb.AppendLine("Machine ID: " + MachineProfile.Profile.Hash);
			return sb.ToString();
		}

		/// <summary>
		/// Gives back the activation of a license so it can move to another machine: asks the
		/// activation limit's servers in turn (or serverAddress when given) and returns true when one
		/// of them agrees.
		/// </summary>
		public static bool Deactivate(SecureLicense license, object instance, Type type, string serverAddress)
		{
			if (license == null) return false;
			ActivationLimit limit = license.Limits[typeof(ActivationLimit)] as ActivationLimit;
			string[] servers = serverAddress != null ? new string[] { serverAddress } : limit != null ? limit.Servers.ToArray() : new string[0];
			foreach (string server in servers)
				if (ZaltaVex.Licensing.Management.v3.LicenseServer.CallServer("DEACTIVATE", server, null, limit, license, null).Success)
					return true;
			return false;
		}
	}
}
