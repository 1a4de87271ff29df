using System;
using System.Numerics;
using System.Text;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// Helpers shared by the runtime and its tools: codes as text, addresses, dates.
	/// </summary>
	public sealed class SharedToolbox
	{
		/// <summary>The characters codes are written in when a license names none.</summary>
		public const string DefaultCharacterSet = ZaltaVex.Licensing.v3.CommandLineManager.Toolbox.SafeBigRadix;

		SharedToolbox() { }

		/// <summary>
		/// Writes bytes as a number in the base of the character set (leading zero bytes kept).
		/// </summary>
		public static string ByteToString(byte[] data, string characterSet)
		{
			if (characterSet == null || characterSet.Length < 2) characterSet = DefaultCharacterSet;
			byte[] le = new byte[data.Length + 2];
			for (int i = 0; i < data.Length; i++) le[data.Length - 1 - i] = data[i];
			le[data.Length] = 1; // marks the length, so leading zero bytes survive
			BigInteger value = new BigInteger(le);
			StringBuilder sb = new StringBuilder();
			int radix = characterSet.Length;
			while (value > 0)
			{
				sb.Insert(0, characterSet[(int)(value % radix)]);
				value /= radix;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads text written by ByteToString. Dashes and spaces not in the set are skipped; any
		/// other character not in the set gives null.
		/// </summary>
		public static byte[] StringToByte(string text, string characterSet)
		{
			if (text == null) return null;
			if (characterSet == null || characterSet.Length < 2) characterSet = DefaultCharacterSet;
			BigInteger value = BigInteger.Zero;
			foreach (char c in text)
			{
				int digit = characterSet.IndexOf(c);
				if (digit == -1)
				{
					if (c == '-' || c == ' ') continue;
					return null;
				}
				value = value * characterSet.Length + digit;
			}
			byte[] le = value.ToByteArray();
			int length = le.Length;
			while (length > 0 && le[length - 1] == 0) length--;
			if (length == 0 || le[length - 1] != 1) return null;
			byte[] data = new byte[length - 1];
			for (int i = 0; i < data.Length; i++) data[i] = le[length - 2 - i];
			return data;
		}

		/// <summary>Today's date, in UTC or local time.</summary>
		public static DateTime GetToday(bool utc)
		{
			return utc ? DateTime.UtcNow.Date : DateTime.Today;
		}

		/// <summary>
		/// Throws if the address is not an absolute address, or (with allowRelative) a relative one.
		/// </summary>
		public static void ValidateUrl(string url, bool allowRelative)
		{
			if (url == null || url.Trim().Length == 0) throw new UriFormatException("The address is empty.");
			Uri uri;
			if (!Uri.TryCreate(url, allowRelative ? UriKind.RelativeOrAbsolute : UriKind.Absolute, out uri))
				throw new UriFormatException("The address is not valid: " + url);
		}

		/// <summary>
		/// Makes an absolute address. A relative address is taken from the folder of the license's
		/// file, or else the current folder.
		/// </summary>
		public static Uri ResolveUrl(string url, SupportInfo info, SecureLicense license, Type type)
		{
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri)) return uri;
			string folder = license != null && license.LicenseFile != null && license.LicenseFile.Location != null
				? System.IO.Path.GetDirectoryName(license.LicenseFile.Location) : Environment.CurrentDirectory;
			return new Uri(System.IO.Path.Combine(folder, url));
		}

		/// <summary>Opens an address in the browser; with showErrors a failure is shown.</summary>
		public static void OpenUrl(string url, bool showErrors)
		{
			if (!Elrora.Shared.Toolbox.OpenUrl(url, true) && showErrors)
				MessageBox.Show("The address " + url + " could not be opened.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
