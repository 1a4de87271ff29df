/*
 * Writes and reads a package of files: a four-byte signature and version, a file count, a table of
 * per-file entries, then each file's stored bytes followed by its optional property block. Save
 * first has every file compress and optionally encrypt itself, trims the directory prefix shared
 * by all paths, and works out where the data region begins so each table entry can carry its data
 * offset. Load reads the same layout in the same order, and Expand writes the loaded contents
 * under a folder. String passwords become keys through GenerateKey, and a null key means no
 * encryption.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.IO.Compression;

namespace Elrora.Shared
{
	public class SecurePackage
	{
		private SecurePackageFileCollection _files = new SecurePackageFileCollection();

		public SecurePackage() { }

		public SecurePackageFileCollection Files
		{
			get { return _files; }
		}

		/// <summary>
		/// Save rewrites each file's Path with the common prefix removed, so the package's own
		/// entries are changed by saving.
		/// </summary>
		public void Save(Stream stm, byte[] key)
		{
			// write header

			stm.Write(new byte[]{0x58, 0x53, 0x50}, 0, 3);
			// Version byte; Load rejects any value other than 1.
			stm.WriteByte(1);

			// Adds up the table size so the position of the first data byte is known before the
			// table is written. It counts from just after the four signature bytes: for example,
			// one file named "a.txt" gives 40 + (10 + 4) + 4 + 8 = 66.
			long dataOffset = 0;

			string commonPath = null;
			foreach (SecurePackageFile file in _files)
			{
				file.PrepareForSave(this, key);
				// Five fixed 8-byte fields per entry: flags, data offset, stored length, created
				// and modified.
				dataOffset += 8 * 5;

				// optimize path names

				if (file.Path != null)
				{
					if (commonPath == null)
					{
						commonPath = Path.GetDirectoryName(file.Path);
						continue;
					}

					// Moves commonPath up one directory at a time until the file sits beneath it,
					// so C:\data\a followed by C:\data\b\y.txt becomes C:\data. Reaching the root,
					// where GetDirectoryName returns null or the same string, leaves an empty
					// prefix, which means nothing is trimmed.
					while (!IsUnderPath(file.Path, commonPath))
					{
						string newCommon = Path.GetDirectoryName(commonPath);
						if (newCommon == commonPath || newCommon == null)
						{
							commonPath = "";
							break;
						}
						else
						{
							commonPath = newCommon;
						}
					}
				}
			}

			foreach (SecurePackageFile file in _files)
			{
				if (commonPath != null && commonPath.Length > 0)
				{
					int cut = commonPath.Length;
					// The cut also drops the separator after the prefix, so C:\data (7 chars)
					// trims 8 characters and leaves "b\y.txt".
					if (!commonPath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !commonPath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
					{
						cut++;
					}
					file.Path = file.Path.Substring(cut);
				}
				byte[] pathbytes = Encoding.Unicode.GetBytes(file.Path);
				// Adds the 4-byte path length field plus the UTF-16 path bytes.
				dataOffset += pathbytes.Length + 4;
			}

			stm.Write(BitConverter.GetBytes(_files.Count), 0, 4);
			dataOffset += 4;
			dataOffset += 8;
			stm.Write(BitConverter.GetBytes(dataOffset), 0, 8);

			// Entry layout is flags, path length, path, data offset, stored length, created,
			// modified. The running offset then moves past this file's stored bytes and its
			// length-prefixed property block, in the same order as the data region written below.
			foreach (SecurePackageFile file in _files)
			{
				// 1 means encrypted, 2 means it has properties and 4 means compressed; Load and
				// LoadFromSaved test the same bits.
				long flags = 0;
				if (file.IsEncrypted)
				{
					flags |= 1;
				}
				if (file.Properties.Count > 0)
				{
					flags |= 2;
				}
				if (file.IsCompressed)
				{
					flags |= 4;
				}
				file.StorageFlags = flags;
				stm.Write(BitConverter.GetBytes(flags), 0, 8);
				byte[] pathbytes = Encoding.Unicode.GetBytes(file.Path);
				stm.Write(BitConverter.GetBytes(pathbytes.Length), 0, 4);
				stm.Write(pathbytes, 0, pathbytes.Length);
				stm.Write(BitConverter.GetBytes(dataOffset), 0, 8);
				long storedLength = Convert.ToInt64(file.StoredData == null ? 0 : file.StoredData.Length);
				stm.Write(BitConverter.GetBytes(storedLength), 0, 8);
				dataOffset += storedLength;
				stm.Write(BitConverter.GetBytes(file.Created.ToFileTimeUtc()), 0, 8);
				stm.Write(BitConverter.GetBytes(file.Modified.ToFileTimeUtc()), 0, 8);

				// Builds the property bytes fresh here; the data pass below asks for the cached
				// copy, so the length counted into the offsets matches the bytes actually written.
				byte[] props = file.SavePropertiesAsBinary(false);
				if (props != null)
				{
					dataOffset += props.Length + 4;
				}
			}

			foreach (SecurePackageFile file in _files)
			{
				if (file.StoredData != null)
				{
					stm.Write(file.StoredData, 0, file.StoredData.Length);
				}

				byte[] props = file.SavePropertiesAsBinary(true);
				if (props != null)
				{
					stm.Write(BitConverter.GetBytes(props.Length), 0, 4);
					stm.Write(props, 0, props.Length);
				}
			}
		}

		public void Save(string path)
		{
			Save(path, (byte[])null);
		}

		public void Save(Stream stm)
		{
			Save(stm, (byte[])null);
		}

		public void Save(string path, byte[] key)
		{
			using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				Save(fs, key);
			}
		}

		public void Save(Stream stm, string password)
		{
			Save(stm, GenerateKey(password));
		}

		public void Save(string path, string password)
		{
			Save(path, GenerateKey(password));
		}

		/// <summary>
		/// Reads the table in Save's field order, replacing any current files, then reads each
		/// file's data and property block one after another in table order. Every short read throws
		/// InvalidDataException.
		/// </summary>
		public void Load(Stream stm, byte[] key)
		{
			byte[] buf = new byte[8];
			if (stm.Read(buf, 0, 4) != 4)
			{
				throw new InvalidDataException();
			}

			if (buf[0] != 0x58 || buf[1] != 0x53 || buf[2] != 0x50 || buf[3] != 1)
			{
				throw new InvalidDataException();
			}

			if (stm.Read(buf, 0, 4) != 4)
			{
				throw new InvalidDataException();
			}
			int fileCount = BitConverter.ToInt32(buf, 0);

			if (stm.Read(buf, 0, 8) != 8)
			{
				throw new InvalidDataException();
			}
			long dataOffset = BitConverter.ToInt64(buf, 0);

			byte[] pathbuf = new byte[512];

			_files.Clear();
			while (fileCount > 0)
			{
				if (stm.Read(buf, 0, 8) != 8)
				{
					throw new InvalidDataException();
				}
				SecurePackageFile file = new SecurePackageFile();
				// Flags must be set before LoadFromSaved, because it chooses decryption and
				// decompression from them.
				file.StorageFlags = BitConverter.ToInt64(buf, 0);

				if (stm.Read(buf, 0, 4) != 4)
				{
					throw new InvalidDataException();
				}
				int pathlength = BitConverter.ToInt32(buf, 0);
				if (pathlength > pathbuf.Length)
				{
					// Grows the path buffer to a multiple of 256; for example, a 600-byte path
					// gets a 768-byte buffer.
					pathbuf = new byte[(pathlength + 255) & ~255];
				}
				if (stm.Read(pathbuf, 0, pathlength) != pathlength)
				{
					throw new InvalidDataException();
				}
				file.Path = Encoding.Unicode.GetString(pathbuf, 0, pathlength);

				if (stm.Read(buf, 0, 8) != 8)
				{
					throw new InvalidDataException();
				}
				if (stm.Read(buf, 0, 8) != 8)
				{
					throw new InvalidDataException();
				}
				file.StoredLength = BitConverter.ToInt64(buf, 0);

				if (stm.Read(buf, 0, 8) != 8)
				{
					throw new InvalidDataException();
				}
				file.Created = DateTime.FromFileTimeUtc(BitConverter.ToInt64(buf, 0));

				if (stm.Read(buf, 0, 8) != 8)
				{
					throw new InvalidDataException();
				}
				file.Modified = DateTime.FromFileTimeUtc(BitConverter.ToInt64(buf, 0));

				fileCount--;

				_files.Add(file);
			}

			foreach (SecurePackageFile file in _files)
			{
				if (file.StoredLength > 0)
				{
					byte[] data = new byte[file.StoredLength];
					if (stm.Read(data, 0, data.Length) != data.Length)
					{
						throw new InvalidDataException();
					}
					// With a null key, encrypted files keep their ciphertext and stay marked as
					// encrypted.
					file.LoadFromSaved(data, key);
				}

				if ((file.StorageFlags & 2) != 0)
				{
					if (stm.Read(buf, 0, 4) != 4)
					{
						throw new InvalidDataException();
					}
					byte[] props = new byte[BitConverter.ToInt32(buf, 0)];
					if (stm.Read(props, 0, props.Length) != props.Length)
					{
						throw new InvalidDataException();
					}
					file.LoadPropertiesFromBinary(props);
				}
			}
		}

		public void Load(string path)
		{
			Load(path, (byte[])null);
		}

		public void Load(Stream stm)
		{
			Load(stm, (byte[])null);
		}

		public void Load(string path, byte[] key)
		{
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
			{
				Load(fs, key);
			}
		}

		public void Load(Stream stm, string password)
		{
			Load(stm, GenerateKey(password));
		}

		public void Load(string path, string password)
		{
			Load(path, GenerateKey(password));
		}

		/// <summary>
		/// True when dir is a case-insensitive prefix of path that ends at a separator boundary:
		/// C:\data\x is under C:\data, but C:\data2\x is not. An empty dir contains every path.
		/// </summary>
		private static bool IsUnderPath(string path, string dir)
		{
			if (!path.StartsWith(dir, true, null))
			{
				return false;
			}
			if (dir.Length == 0 || path.Length == dir.Length)
			{
				return true;
			}
			char last = dir[dir.Length - 1];
			if (last == Path.DirectorySeparatorChar || last == Path.AltDirectorySeparatorChar)
			{
				return true;
			}
			char next = path[dir.Length];
			return next == Path.DirectorySeparatorChar || next == Path.AltDirectorySeparatorChar;
		}

		/// <summary>
		/// A null password gives a null key, so the package is saved unencrypted. No salt is used,
		/// so a given password always yields the same 24 bytes, and Save and Load derive matching
		/// keys.
		/// </summary>
		private static byte[] GenerateKey(string password)
		{
			if (password == null)
			{
				return null;
			}

			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, null);
			byte[] key = pdb.GetBytes(24);			// 24 for 3DES
			return key;
		}

		/// <summary>
		/// Every encrypted file must decrypt with key; the first one that does not stops the method
		/// with InvalidOperationException, and files already written are left in place.
		/// </summary>
		public void Expand(string folder, byte[] key)
		{
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			string root = Path.GetFullPath(folder);
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				root += Path.DirectorySeparatorChar;
			}

			foreach (SecurePackageFile file in _files)
			{
				if (file.IsEncrypted && !file.Decrypt(key))
				{
					throw new InvalidOperationException("Still Encrypted.");
				}

				string path = file.Path;

				// Strips drive or UNC roots and replaces colons, so entries are placed relative to
				// folder.
				if (Path.IsPathRooted(path))
				{
					path = path.Substring(Path.GetPathRoot(path).Length);
				}
				else
				{
					path = path.Replace(':', '_');
				}

				path = Path.GetFullPath(Path.Combine(folder, path));
				// Rejects entries that resolve outside folder, such as those with ..\ segments.
				if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
				{
					throw new InvalidDataException();
				}

				string dir = Path.GetDirectoryName(path);
				if (!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}

				using (FileStream fs = File.Create(path))
				{
					// A file with no data is still created, as an empty file.
					if (file.Data != null)
					{
						fs.Write(file.Data, 0, file.Data.Length);
					}
				}
			}
		}

		public void Expand(string folder)
		{
			Expand(folder, (byte[])null);
		}

		public void Expand(string folder, string password)
		{
			Expand(folder, GenerateKey(password));
		}
	}
}
