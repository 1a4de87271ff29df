using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ZaltaVex.Licensing.v3;
using Toolbox = ZaltaVex.Licensing.v3.CommandLineManager.Toolbox;

namespace ZaltaVex.Licensing.Management.v3
{
	/// <summary>
	/// Serial numbers and license codes. A code is its data followed by a 4-byte check made from
	/// the data, what the code is bound to (prefix, serial, hash...) and this key's public part;
	/// the bytes are scrambled and written in the license's character set.
	/// </summary>
	public partial class LicenseKey
	{
		const byte SerialCode = 0, ActivationCode = 1, ExtensionCode = 2, DeactivationCode = 3;
		static readonly DateTime CodeEpoch = new DateTime(2000, 1, 1);

		public static void RegisterCodeSupport(CodeAlgorithm algorithm, ILicenseCodeSupport support)
		{
			lock (_codeSupport) _codeSupport[algorithm] = support;
		}

		public static void ClearCodeSupport()
		{
			lock (_codeSupport) _codeSupport.Clear();
		}

		byte[] Mac(byte kind, CodeAlgorithm algorithm, byte[] data, params string[] boundTo)
		{
			MemoryStream ms = new MemoryStream();
			ms.WriteByte(kind);
			ms.WriteByte((byte)algorithm);
			ms.Write(data, 0, data.Length);
			foreach (string s in boundTo)
			{
				byte[] b = Encoding.UTF8.GetBytes((s ?? "").ToUpperInvariant());
				ms.Write(BitConverter.GetBytes(b.Length), 0, 4);
				ms.Write(b, 0, b.Length);
			}
			using (HMACSHA1 hmac = new HMACSHA1(_rsa.ExportParameters(false).Modulus))
			{
				byte[] hash = hmac.ComputeHash(ms.ToArray());
				byte[] mac = new byte[4];
				Buffer.BlockCopy(hash, 0, mac, 0, 4);
				return mac;
			}
		}

		string MakeCode(byte kind, byte[] data, string characterSet, CodeAlgorithm algorithm, params string[] boundTo)
		{
			byte[] mac = Mac(kind, algorithm, data, boundTo);
			byte[] all = new byte[data.Length + 4];
			Buffer.BlockCopy(data, 0, all, 0, data.Length);
			Buffer.BlockCopy(mac, 0, all, data.Length, 4);
			all = Toolbox.Scramble(all);
			ILicenseCodeSupport support = _codeSupport[algorithm] as ILicenseCodeSupport;
			string text = support != null ? support.EncodeCode(all, characterSet) : SharedToolbox.ByteToString(all, characterSet);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (i > 0 && i % 5 == 0) sb.Append('-');
				sb.Append(text[i]);
			}
			return sb.ToString();
		}

		/// <summary>The data of a code, or null when the code was not made by this key for boundTo.</summary>
		byte[] ReadCode(byte kind, string code, string characterSet, CodeAlgorithm algorithm, params string[] boundTo)
		{
			if (code == null) return null;
			ILicenseCodeSupport support = _codeSupport[algorithm] as ILicenseCodeSupport;
			byte[] all = support != null ? support.DecodeCode(code, characterSet) : SharedToolbox.StringToByte(code.Trim(), characterSet);
			if (all == null || all.Length < 5) return null;
			all = Toolbox.Scramble(all);
			byte[] data = new byte[all.Length - 4];
			Buffer.BlockCopy(all, 0, data, 0, data.Length);
			byte[] mac = Mac(kind, algorithm, data, boundTo);
			for (int i = 0; i < 4; i++)
				if (mac[i] != all[data.Length + i]) return null;
			return data;
		}

		static string WithPrefix(string prefix, string code)
		{
			return prefix == null || prefix.Length == 0 ? code : prefix + "-" + code;
		}

		static ushort Days(DateTime date)
		{
			return date == DateTime.MinValue ? (ushort)0 : (ushort)Math.Max(1, Math.Min(ushort.MaxValue, (date.Date - CodeEpoch).TotalDays + 1));
		}

		static DateTime FromDays(ushort days)
		{
			return days == 0 ? DateTime.MinValue : CodeEpoch.AddDays(days - 1);
		}

		/// <summary>A serial number for seed, carrying data if given.</summary>
		public string MakeSerialNumber(string prefix, int seed, byte[] data, string mask, string characterSet, CodeAlgorithm algorithm)
		{
			MemoryStream ms = new MemoryStream();
			ms.Write(BitConverter.GetBytes(seed), 0, 4);
			if (data != null) ms.Write(data, 0, data.Length);
			return ApplyMask(WithPrefix(prefix, MakeCode(SerialCode, ms.ToArray(), characterSet, algorithm, prefix)), mask);
		}

		/// <summary>
		/// A serial number for seed carrying flags and the initial values of up to two limits, given
		/// by their ordinals (-1 for none).
		/// </summary>
		public string MakeSerialNumber(string prefix, int seed, SerialNumberFlags flags, int limitOrdinal1, int value1, int limitOrdinal2, int value2, string mask, string characterSet, CodeAlgorithm algorithm)
		{
			MemoryStream ms = new MemoryStream();
			ms.WriteByte((byte)flags);
			ms.WriteByte((byte)limitOrdinal1);
			ms.Write(BitConverter.GetBytes(value1), 0, 4);
			ms.WriteByte((byte)limitOrdinal2);
			ms.Write(BitConverter.GetBytes(value2), 0, 4);
			return MakeSerialNumber(prefix, seed, ms.ToArray(), mask, characterSet, algorithm);
		}

		/// <summary>
		/// Checks a serial number made by this key; gives back its seed and the data it carries
		/// (for the flags form: flags, ordinal 1, value 1, ordinal 2, value 2).
		/// </summary>
		public bool CheckSerialNumber(string serialNumber, string prefix, out int seed, out byte[] data, string characterSet, CodeAlgorithm algorithm)
		{
			seed = -1;
			data = null;
			if (serialNumber == null) return false;
			string code = serialNumber.Trim();
			if (prefix != null && prefix.Length > 0)
			{
				if (!code.StartsWith(prefix + "-", StringComparison.OrdinalIgnoreCase)) return false;
				code = code.Substring(prefix.Length + 1);
			}
			byte[] all = ReadCode(SerialCode, code, characterSet, algorithm, prefix);
			if (all == null || all.Length < 4) return false;
			seed = BitConverter.ToInt32(all, 0);
			data = new byte[all.Length - 4];
			Buffer.BlockCopy(all, 4, data, 0, data.Length);
			return true;
		}

		static string ApplyMask(string code, string mask)
		{
			if (mask == null || mask.Length == 0) return code;
			string chars = code.Replace("-", "");
			StringBuilder sb = new StringBuilder();
			int c = 0;
			foreach (char m in mask)
			{
				if (c >= chars.Length) break;
				sb.Append(m == '#' ? chars[c++] : m);
			}
			if (c < chars.Length) sb.Append(chars.Substring(c));
			return sb.ToString();
		}

		/// <summary>
		/// A code that unlocks an activation limit on the machine with machineHash. expires is
		/// DateTime.MinValue for a code that never expires.
		/// </summary>
		public string MakeActivationCode(string prefix, string serialNumber, string machineHash, int referenceId, DateTime expires, string characterSet, CodeAlgorithm algorithm)
		{
			byte[] data = new byte[6];
			Buffer.BlockCopy(BitConverter.GetBytes(referenceId), 0, data, 0, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(Days(expires)), 0, data, 4, 2);
			return MakeCode(ActivationCode, data, characterSet, algorithm, prefix, serialNumber, machineHash);
		}

		/// <summary>A code that extends the limit limitId of the license with serialNumber by amount.</summary>
		public string MakeLicenseExtension(string prefix, string limitId, string serialNumber, int amount, DateTime expires, string characterSet, CodeAlgorithm algorithm)
		{
			byte[] data = new byte[6];
			Buffer.BlockCopy(BitConverter.GetBytes(amount), 0, data, 0, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(Days(expires)), 0, data, 4, 2);
			return MakeCode(ExtensionCode, data, characterSet, algorithm, prefix, limitId, serialNumber);
		}

		/// <summary>
		/// The code a program shows when it deactivates the license with serialNumber, confirming
		/// the number of licenses given back on the date.
		/// </summary>
		public string MakeDeactivationConfirmationCode(string serialNumber, string prefix, string characterSet, int acknowledgedLicenses, DateTime deactivationDate)
		{
			byte[] data = new byte[4];
			Buffer.BlockCopy(BitConverter.GetBytes((ushort)acknowledgedLicenses), 0, data, 0, 2);
			Buffer.BlockCopy(BitConverter.GetBytes(Days(deactivationDate)), 0, data, 2, 2);
			return MakeCode(DeactivationCode, data, characterSet, CodeAlgorithm.Default, prefix, serialNumber);
		}

		/// <summary>
		/// Checks a deactivation confirmation code for the serial number, giving back the number of
		/// licenses given back and the date the code records. A code recording a later day than
		/// date is refused.
		/// </summary>
		public bool CheckDeactivationConfirmationCode(string code, DateTime date, string serialNumber, string prefix, string characterSet, out int acknowledgedLicenses, out DateTime deactivationDate)
		{
			acknowledgedLicenses = 0;
			deactivationDate = DateTime.MinValue;
			byte[] data = ReadCode(DeactivationCode, code, characterSet, CodeAlgorithm.Default, prefix, serialNumber);
			if (data == null || data.Length != 4) return false;
			acknowledgedLicenses = BitConverter.ToUInt16(data, 0);
			deactivationDate = FromDays(BitConverter.ToUInt16(data, 2));
			return deactivationDate <= date.Date;
		}
	}
}
