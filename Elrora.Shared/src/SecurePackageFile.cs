/*
 * Holds one package entry: its name, timestamps, raw contents, the compressed and possibly
 * encrypted bytes that are stored, and a map of string properties. PrepareForSave turns the
 * contents into stored bytes and LoadFromSaved reverses that, both driven by the storage flags
 * that SecurePackage writes and reads. An entry loaded without a key keeps its ciphertext until
 * Decrypt succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.IO.Compression;

namespace Elrora.Shared
{
	public class SecurePackageFile
	{
		private string _path;
		private string _sourcePath;
		private DateTime _modified;
		private DateTime _created;
		private byte[] _data;
		private byte[] _storedData;
		private bool _isEncrypted;
		private bool _isCompressed;
		private long _storedLength;
		private long _storageFlags;
		private byte[] _cachedProperties;
		private bool _includeFullSourcePath = true;
		private Dictionary<string, string> _properties = new Dictionary<string, string>();

		public SecurePackageFile()
		{
			DateTime now = DateTime.UtcNow;
			_created = now;
			_modified = now;
		}

		public string Path
		{
			// An explicitly set path wins. Otherwise Path falls back to the source path, or only
			// its file name when IncludeFullSourcePath is false.
			get
			{
				if (_path == null)
				{
					if (!_includeFullSourcePath)
					{
						return System.IO.Path.GetFileName(_sourcePath);
					}

					return _sourcePath;
				}
				return _path;
			}

			set
			{
				_path = value;
			}
		}

		public string SourcePath
		{
			get { return _sourcePath; }
			set { _sourcePath = value; }
		}

		public bool IncludeFullSourcePath
		{
			get { return _includeFullSourcePath; }
			set { _includeFullSourcePath = value; }
		}

		public DateTime Modified
		{
			get { return _modified; }
			set { _modified = value; }
		}

		public DateTime Created
		{
			get { return _created; }
			set { _created = value; }
		}

		public byte[] Data
		{
			get { return _data; }
			set { _data = value; }
		}

		public byte[] StoredData
		{
			get { return _storedData; }
		}

		public bool IsEncrypted
		{
			get { return _isEncrypted; }
		}

		public bool IsCompressed
		{
			get { return _isCompressed; }
		}

		public long StoredLength
		{
			get { return _storedLength; }
			set { _storedLength = value; }
		}

		public Dictionary<string, string> Properties
		{
			get { return _properties; }
		}

		internal long StorageFlags
		{
			get { return _storageFlags; }
			set { _storageFlags = value; }
		}

		/// <summary>
		/// Returns false for a null key or for any exception from decryption or decompression, and
		/// the entry then stays encrypted.
		/// </summary>
		public bool Decrypt(byte[] key)
		{
			if (key == null)
			{
				return false;
			}

			try
			{
				LoadFromSaved(_storedData, key);
			}
			catch
			{
				return false;
			}

			_isEncrypted = false;

			return true;
		}

		/// <summary>
		/// Reads contents from SourcePath only while Data is still null, and takes that file's
		/// timestamps. Without a source path, the timestamps are converted to UTC, with an
		/// Unspecified kind treated as local. An entry with neither a path nor a source gets a
		/// FILEn.dat name from its list index.
		/// </summary>
		internal void PrepareForSave(SecurePackage package, byte[] key)
		{
			_storageFlags = 0;

			if (_sourcePath != null)
			{
				if (_data == null)
				{
					using (FileStream fs = File.OpenRead(_sourcePath))
					{
						_data = new byte[fs.Length];
						fs.Read(_data, 0, Convert.ToInt32(fs.Length));
					}

					_created = File.GetCreationTimeUtc(_sourcePath);
					_modified = File.GetLastWriteTimeUtc(_sourcePath);
				}
			}
			else
			{
				_created = _created.ToUniversalTime();
				_modified = _modified.ToUniversalTime();
			}

			if (_path == null && _sourcePath == null)
			{
				_path = string.Format("FILE{0}.dat", package.Files.IndexOf(this));
			}

			byte[] storedData = null;

			if (_data != null)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					using (GZipStream gzs = new GZipStream(ms, CompressionMode.Compress, true))
					{
						gzs.Write(_data, 0, _data.Length);
						gzs.Flush();
					}

					storedData = ms.ToArray();
				}

				// Compression is kept only when it does not make the data larger; otherwise the
				// raw bytes are stored.
				if (storedData.Length > _data.Length)
				{
					storedData = _data;
				}
				else
				{
					_isCompressed = true;
				}

				if (key != null)
				{
					// The key must be a length TripleDES accepts. A fresh random IV is placed in
					// front of the ciphertext so LoadFromSaved can read it back.
					using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
					{
						tdes.GenerateIV();
						tdes.Key = key;
						byte[] encrypted = tdes.CreateEncryptor().TransformFinalBlock(storedData, 0, storedData.Length);
						byte[] withiv = new byte[tdes.IV.Length + encrypted.Length];
						Buffer.BlockCopy(tdes.IV, 0, withiv, 0, tdes.IV.Length);
						Buffer.BlockCopy(encrypted, 0, withiv, tdes.IV.Length, encrypted.Length);
						_isEncrypted = true;
						storedData = withiv;
					}
				}
			}

			_storedData = storedData;

			if (storedData != null)
			{
				_storedLength = storedData.Length;
			}
			else
			{
				_storedLength = 0;
			}
		}

		/// <summary>
		/// Reverses PrepareForSave using _storageFlags: it decrypts when bit 1 is set, then
		/// decompresses when bit 4 is set, and leaves the result in Data.
		/// </summary>
		internal void LoadFromSaved(byte[] data, byte[] key)
		{
			if ((_storageFlags & 1) != 0)
			{
				if (key != null)
				{
					using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
					{
						tdes.GenerateIV();
						tdes.Key = key;
						// The IV is the first block-size bytes (8 for TripleDES); the rest is
						// ciphertext.
						byte[] iv = new byte[tdes.IV.Length];
						Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
						tdes.IV = iv;
						data = tdes.CreateDecryptor().TransformFinalBlock(data, tdes.IV.Length, data.Length - tdes.IV.Length);
					}
				}
				else
				{
					// Without a key the ciphertext is kept, so a later Decrypt call can try again.
					_storedData = data;
					_isEncrypted = true;
					return;
				}
			}

			if ((_storageFlags & 4) != 0)
			{
				byte[] tempbuf = new byte[4096];
				using (MemoryStream ms = new MemoryStream())
				{
					using (MemoryStream ms2 = new MemoryStream(data))
					{
						using (GZipStream gzs = new GZipStream(ms2, CompressionMode.Decompress))
						{
							int count;
							do
							{
								count = gzs.Read(tempbuf, 0, tempbuf.Length);
								ms.Write(tempbuf, 0, count);
							} while (count > 0);
						}
					}
					_data = ms.ToArray();
				}
			}
			else
			{
				_data = data;
			}
		}

		/// <summary>
		/// Layout is an int32 count, then each key and value as an int32 UTF-8 length and its
		/// bytes, with -1 for null. Returns null when there are no properties, so Save writes no
		/// flag and no block. With cacheOk set, the bytes from the last build are returned even if
		/// Properties has changed since.
		/// </summary>
		public byte[] SavePropertiesAsBinary(bool cacheOk)
		{
			if (_properties.Count == 0)
			{
				return null;
			}

			if (_cachedProperties == null || !cacheOk)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					ms.Write(BitConverter.GetBytes(_properties.Count), 0, 4);

					foreach (KeyValuePair<string, string> pair in _properties)
					{
						WriteString(ms, pair.Key);
						WriteString(ms, pair.Value);
					}

					ms.Flush();
					_cachedProperties = ms.ToArray();
				}
			}

			return _cachedProperties;
		}

		private void WriteString(Stream stm, string value)
		{
			if (value == null)
			{
				stm.Write(BitConverter.GetBytes(-1), 0, 4);
				return;
			}

			byte[] data = Encoding.UTF8.GetBytes(value);
			stm.Write(BitConverter.GetBytes(data.Length), 0, 4);
			stm.Write(data, 0, data.Length);
		}

		public void LoadPropertiesFromBinary(byte[] data)
		{
			int count = BitConverter.ToInt32(data, 0);
			_properties.Clear();
			using (MemoryStream ms = new MemoryStream(data, 4, data.Length - 4, false))
			{
				for (; count > 0; count--)
				{
					// Dictionary.Add throws on a duplicate key or on a key stored as null.
					_properties.Add(ReadString(ms), ReadString(ms));
				}
			}
		}

		private string ReadString(Stream stm)
		{
			byte[] lenbuf = new byte[4];
			if (stm.Read(lenbuf, 0, 4) != 4)
			{
				throw new InvalidDataException();
			}
			int length = BitConverter.ToInt32(lenbuf, 0);
			if (length == -1)
			{
				return null;
			}
			byte[] data = new byte[length];
			if (stm.Read(data, 0, data.Length) != data.Length)
			{
				throw new InvalidDataException();
			}
			return Encoding.UTF8.GetString(data);
		}

		public override string ToString()
		{
			return Path;
		}
	}
}
