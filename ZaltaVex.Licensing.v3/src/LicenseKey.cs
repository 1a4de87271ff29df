using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using ZaltaVex.Licensing.v3;

namespace ZaltaVex.Licensing.Management.v3
{
	public enum VerifySignatureResult
	{
		Success = 0,
		ValidKey = Success,
		NotSigned,
		Invalid,
		KeysNotFound,
	}

	/// <summary>
	/// An error of the licensing runtime. ErrorId names the error (for example
	/// E_CannotResignWithTrial).
	/// </summary>
	[Serializable]
	public class SecureLicenseException : System.ComponentModel.LicenseException
	{
		readonly string _errorId;

		public SecureLicenseException(string errorId, string message) : base(typeof(SecureLicense), null, message)
		{
			_errorId = errorId;
		}

		public string ErrorId { get { return _errorId; } }
	}

	/// <summary>
	/// A custom way of writing license codes as text, registered for a CodeAlgorithm.
	/// </summary>
	public interface ILicenseCodeSupport
	{
		string EncodeCode(byte[] data, string characterSet);
		byte[] DecodeCode(string code, string characterSet);
	}

	public sealed class Configuration
	{
		Configuration() { }

		/// <summary>The folder license keys are kept in by default.</summary>
		public static string KeyFolder
		{
			get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZaltaVex"), "Keys"); }
		}
	}

	/// <summary>
	/// An RSA key pair (or its public half) that signs licenses and makes and checks their serial
	/// numbers and codes. Keys are kept as XML: .lsk with the private part, .plsk without.
	/// </summary>
	public partial class LicenseKey
	{
		// The public half of the key ZaltaVex Licensing's own licenses are signed with. Its private
		// half is not kept anywhere in this project.
		const string ProductPublicKey = "<RSAKeyValue><Modulus>1p4YEs2IPN+NzqBzOoL9clpDmpAcnDo1XempElWz8CDeJR67LvmDLaNNigT+z9DMf8yp6SP4hnnvNqlpsEEdTuZ9GU8Xifau+w5qTCLUEKUhNFsG7iq0H5RfFYAaAhYy17Blqs3huw9KCuTl66aWZ2UUzq26FAFADr1ClkU6WR0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		RSACryptoServiceProvider _rsa;
		string _location;
		bool _isTrialKey;
		Version _version = new Version(3, 0);
		static readonly Hashtable _codeSupport = new Hashtable();

		LicenseKey() { }

		public LicenseKey(string path)
		{
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				Read(stream);
			_location = Path.GetFullPath(path);
		}

		public LicenseKey(Stream stream)
		{
			Read(stream);
		}

		public string Location { get { return _location; } }
		public bool IsTrialKey { get { return _isTrialKey; } }
		public Version Version { get { return _version; } }
		public bool HasPrivateKey { get { return !_rsa.PublicOnly; } }

		/// <summary>
		/// Makes a new key pair of keySize bits (1024, 2048 or 4096). names is not used.
		/// </summary>
		public static LicenseKey CreateKey(int keySize, string[] names)
		{
			if (keySize != 1024 && keySize != 2048 && keySize != 4096)
				throw new ArgumentOutOfRangeException("keySize", keySize, "Key size must be 1024, 2048 or 4096.");
			LicenseKey key = new LicenseKey();
			key._rsa = new RSACryptoServiceProvider(keySize, new CspParameters { Flags = CspProviderFlags.CreateEphemeralKey });
			key._rsa.PersistKeyInCsp = false;
			return key;
		}

		void Read(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			XmlElement root = doc.DocumentElement;
			if (root == null || root.Name != "LicenseKey" || root["RSAKeyValue"] == null)
				throw new SecureLicenseException("E_InvalidKeyFile", "The file is not a license key file.");
			_isTrialKey = root.GetAttribute("Trial") == "true";
			if (root.HasAttribute("Version")) _version = new Version(root.GetAttribute("Version"));
			_rsa = new RSACryptoServiceProvider(new CspParameters { Flags = CspProviderFlags.CreateEphemeralKey });
			_rsa.PersistKeyInCsp = false;
			_rsa.FromXmlString(root["RSAKeyValue"].OuterXml);
		}

		/// <summary>The key file's bytes, with or without the private part.</summary>
		public byte[] Export(bool includePrivate)
		{
			if (includePrivate && _rsa.PublicOnly)
				throw new SecureLicenseException("E_NoPrivateKey", "The key has no private part.");
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("LicenseKey");
			doc.AppendChild(root);
			root.SetAttribute("Version", _version.ToString());
			if (_isTrialKey) root.SetAttribute("Trial", "true");
			root.InnerXml = _rsa.ToXmlString(includePrivate);
			return Encoding.UTF8.GetBytes(doc.OuterXml);
		}

		public void Save(string path, bool includePrivate)
		{
			// A new user's key folder is made with the first keys saved in it.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllBytes(path, Export(includePrivate));
			_location = Path.GetFullPath(path);
		}

		public void Save(Stream stream, bool includePrivate)
		{
			byte[] data = Export(includePrivate);
			stream.Write(data, 0, data.Length);
		}

		/// <summary>The public key as C# or VB source, for the protected program to include.</summary>
		public string MakeZaltaVexKeys(bool vb)
		{
			string publicKey = _rsa.ToXmlString(false);
			if (vb)
				return "' Public key used to validate licenses signed with " + Path.GetFileName(_location) + "\r\n"
					+ "Friend NotInheritable Class ZaltaVexKeys\r\n"
					+ "    Public Const PublicKey As String = \"" + publicKey + "\"\r\n"
					+ "End Class\r\n";
			return "// Public key used to validate licenses signed with " + Path.GetFileName(_location) + "\r\n"
				+ "internal sealed class ZaltaVexKeys\r\n{\r\n"
				+ "    public const string PublicKey = \"" + publicKey + "\";\r\n"
				+ "}\r\n";
		}

		#region Signatures and encryption

		static byte[] SignedBytes(SecureLicense license)
		{
			XmlDocument doc = new XmlDocument();
			return Encoding.UTF8.GetBytes(license.ToXml(doc, true, LicenseSaveType.Embedded).OuterXml);
		}

		public void SignLicense(SecureLicense license)
		{
			if (_rsa.PublicOnly)
				throw new SecureLicenseException("E_NoPrivateKey", "A license can only be signed with a key that has its private part.");
			if (license.IsStillEncrypted)
				DecryptLicense(license);
			license.KeyName = Path.GetFileNameWithoutExtension(_location);
			license.Signature = Convert.ToBase64String(_rsa.SignData(SignedBytes(license), new SHA1CryptoServiceProvider()));
		}

		public VerifySignatureResult ValidateSignature(SecureLicense license)
		{
			return Verify(_rsa, license);
		}

		static VerifySignatureResult Verify(RSACryptoServiceProvider rsa, SecureLicense license)
		{
			if (license.Signature == null) return VerifySignatureResult.NotSigned;
			SecureLicense plain = license;
			if (license.IsStillEncrypted)
			{
				plain = new SecureLicense();
				try { plain.ReadContent(Decrypt(rsa, license.EncryptedData)); }
				catch (SecureLicenseException) { return VerifySignatureResult.KeysNotFound; }
			}
			byte[] signature;
			try { signature = Convert.FromBase64String(license.Signature); }
			catch (FormatException) { return VerifySignatureResult.Invalid; }
			return rsa.VerifyData(SignedBytes(plain), new SHA1CryptoServiceProvider(), signature) ? VerifySignatureResult.Success : VerifySignatureResult.Invalid;
		}

		static byte[] CipherKey(RSACryptoServiceProvider rsa)
		{
			using (SHA256 sha = new SHA256Managed())
				return sha.ComputeHash(rsa.ExportParameters(false).Modulus);
		}

		/// <summary>
		/// Replaces the license's content by its encrypted form, which only this key (or its
		/// public half) can open again with DecryptLicense.
		/// </summary>
		public void EncryptLicense(SecureLicense license)
		{
			if (license.IsStillEncrypted) return;
			byte[] plain = Encoding.UTF8.GetBytes(license.ToXml(new XmlDocument(), true, LicenseSaveType.Embedded).OuterXml);
			using (RijndaelManaged aes = new RijndaelManaged())
			{
				aes.Key = CipherKey(_rsa);
				aes.GenerateIV();
				using (ICryptoTransform enc = aes.CreateEncryptor())
				{
					byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
					byte[] all = new byte[aes.IV.Length + cipher.Length];
					Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
					Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
					license.ClearContent();
					license.EncryptedData = Convert.ToBase64String(all);
				}
			}
		}

		public void DecryptLicense(SecureLicense license)
		{
			if (!license.IsStillEncrypted) return;
			license.ReadContent(Decrypt(_rsa, license.EncryptedData));
		}

		static XmlElement Decrypt(RSACryptoServiceProvider rsa, string data)
		{
			try
			{
				byte[] all = Convert.FromBase64String(data);
				using (RijndaelManaged aes = new RijndaelManaged())
				{
					aes.Key = CipherKey(rsa);
					byte[] iv = new byte[16];
					Buffer.BlockCopy(all, 0, iv, 0, 16);
					aes.IV = iv;
					using (ICryptoTransform dec = aes.CreateDecryptor())
					{
						byte[] plain = dec.TransformFinalBlock(all, 16, all.Length - 16);
						XmlDocument doc = new XmlDocument();
						doc.LoadXml(Encoding.UTF8.GetString(plain));
						return doc.DocumentElement;
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is SecureLicenseException) throw;
				throw new SecureLicenseException("E_CannotDecrypt", "The license could not be decrypted with this key.");
			}
		}

		#endregion

		#region The product's own license

		/// <summary>
		/// Finds this product's own license: a license file named ZaltaVex.Licensing.v3.lic beside
		/// the program or this assembly, holding a license signed with the product's key. With
		/// quiet, null is returned when none validates; otherwise a LicenseException is thrown.
		/// </summary>
		public static SecureLicense AssertLicense(Type type, bool quiet)
		{
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(new CspParameters { Flags = CspProviderFlags.CreateEphemeralKey });
			rsa.PersistKeyInCsp = false;
			rsa.FromXmlString(ProductPublicKey);
			ArrayList folders = new ArrayList();
			if (System.Reflection.Assembly.GetEntryAssembly() != null)
				folders.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location));
			folders.Add(Path.GetDirectoryName(typeof(LicenseKey).Assembly.Location));
			foreach (string folder in folders)
			{
				string path = Path.Combine(folder, "ZaltaVex.Licensing.v3.lic");
				if (!File.Exists(path)) continue;
				try
				{
					LicenseFile file = new LicenseFile();
					file.Load(path);
					foreach (SecureLicense license in file.Licenses)
						if (Verify(rsa, license) == VerifySignatureResult.Success)
						{
							if (license.IsStillEncrypted) license.ReadContent(Decrypt(rsa, license.EncryptedData));
							return license;
						}
				}
				catch (Exception)
				{
					// an unreadable file is no license
				}
			}
			if (quiet) return null;
			throw new SecureLicenseException("E_NoLicense", "No valid license was found for ZaltaVex Licensing.");
		}

		public static SecureLicense AssertLicense(Type type)
		{
			return AssertLicense(type, false);
		}

		#endregion
	}
}
