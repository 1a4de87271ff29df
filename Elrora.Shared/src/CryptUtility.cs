using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Elrora.Shared
{
	/// <summary>
	/// Various cryptographic utilities.
	/// </summary>
	public sealed class CryptUtility
	{
		/// <summary>
		/// Prevents instantiation.
		/// </summary>
		private CryptUtility()
		{
		}

		/// <summary>
		/// Determines if a given string is one of the supported hash algorithms in this class.
		/// </summary>
		/// <param name="algorithm">Name of algorithm to check.</param>
		/// <returns>True if it's a hash algorithm; otherwise false	.</returns>
		public static bool IsHashAlgorithm(string algorithm)
		{
			if( algorithm == null )
				return false;

			switch( algorithm.ToUpper(CultureInfo.InvariantCulture) )
			{
				case "SHA":
				case "MD5":
				case "SHA256":
				case "SHA384":
				case "SHA512":
                case "HASHED":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Hashes a given string. Uses SHA-512 by default.
		/// </summary>
		/// <param name="data">String to hash</param>
		/// <param name="hashName">Hash algorithm to use</param>
		/// <returns>Hashed string</returns>
		public static string Crypt(string data, string hashName)
		{
			if( data == null )
				return null;

			byte[] hash = CryptUtility.Crypt( Encoding.Unicode.GetBytes( data ), hashName );
			return Convert.ToBase64String( hash );
		}

        /// <summary>
        /// Performs a SHA-512 hash on a given string.
        /// </summary>
        /// <param name="data">String to hash</param>
        /// <returns>Hashed string</returns>
        public static string Crypt(string data)
        {
            return CryptUtility.Crypt(data, null);
        }


		/// <summary>
		/// Hashes a given byte array. Uses SHA-512 by default.
		/// </summary>
		/// <param name="data">Byte array to hash</param>
		/// <param name="hashName">Hash algorithm to use</param>
		/// <returns>Hashed byte array</returns>
		public static byte[] Crypt(byte[] data, string hashName)
		{
			if( data == null )
				return null;

            // translate "hashed" into something we understand
            if( hashName != null && string.Compare( hashName, "hashed", true ) == 0 )
                hashName = "SHA512";

            HashAlgorithm alg = HashAlgorithm.Create( hashName != null ? hashName : "SHA512" );
			return alg.ComputeHash( data );
		}
        /// <summary>
        /// Performs a SHA-512 hash on a given byte array.
        /// </summary>
        /// <param name="data">Byte array to hash</param>
        /// <returns>Hashed byte array</returns>
        public static byte[] Crypt(byte[] data)
        {
            return CryptUtility.Crypt(data, null);
        }


		/// <summary>
		/// Hashes a string and returns the hash as a byte array. Uses SHA-512 by default.
		/// </summary>
		/// <param name="data">String to hash</param>
		/// <param name="hashName">Hashing algorithm to use</param>
		/// <returns>Hashed data</returns>
		public static byte[] CryptToBytes(string data, string hashName)
		{
			if( data == null )
				return null;

			return CryptUtility.Crypt( Encoding.Unicode.GetBytes( data ), hashName );
		}
		/// <summary>
		/// Performs a SHA-512 hash and returns the hash as a byte array.
		/// </summary>
		/// <param name="data">String to hash</param>
		/// <returns>Hashed data</returns>
		public static byte[] CryptToBytes(string data)
		{
			if( data == null )
				return null;

			return CryptUtility.Crypt( Encoding.Unicode.GetBytes( data ) );
		}


		/// <summary>
		/// Encrypts a string using a given key and symmetrical algorithm. Uses triple DES by default
		/// </summary>
		/// <param name="data">Data to encrypt</param>
		/// <param name="key">Key to use - this key will be converted to a legal key based on the algorithm used</param>
		/// <param name="algorithm">Name of algorithm to use for encryption. If clear/none, returns the data unchanged</param>
		/// <returns>Encrypted data</returns>
		/// <remarks>
		/// padding is done at the beginning of the string in this format: XXDDDD...EEEE...
		/// XX = Length of the encoded IV, as a hex character string
		/// DD = base64 encoded IV array
		/// EE = base64 encoded encrypted data
		/// </remarks>
		public static string Encrypt(string data, string key, string algorithm)
		{
			if( data == null )
				return null;
			if( key == null )
				throw new ArgumentNullException( "key" );
			if( algorithm == null )
				algorithm = "3DES";
			if( string.Compare( algorithm, "clear", true ) == 0 
				|| string.Compare( algorithm, "none", true ) == 0 )
				return data;

			SymmetricAlgorithm alg = SymmetricAlgorithm.Create( algorithm );
			alg.Key = Encoding.Unicode.GetBytes( CryptUtility.GetLegalKey( key, alg ) );
			alg.GenerateIV();

			byte[] encryptedContent;

			using( MemoryStream ms = new MemoryStream() )
			using( CryptoStream cs = new CryptoStream( ms, alg.CreateEncryptor(), CryptoStreamMode.Write ) )
			{
				encryptedContent = Encoding.Unicode.GetBytes( data );

				cs.Write( encryptedContent, 0, encryptedContent.Length );
				cs.FlushFinalBlock();

				// calculate padding - [XX][encoded IV][encoded encrypted content]
				string encIV = Convert.ToBase64String( alg.IV );
				return encIV.Length.ToString( "X2", CultureInfo.InvariantCulture )
					+ encIV 
					+ Convert.ToBase64String( ms.ToArray() );
			}
		}
		/// <summary>
		/// Encrypts a string using a given key and triple DES.
		/// </summary>
		/// <param name="data">Data to encrypt</param>
		/// <param name="key">Key to use - this key will be converted to a legal key based on the algorithm used</param>
		/// <returns>Encrypted data</returns>
		/// <remarks>
		/// padding is done at the beginning of the string in this format: XXDDDD...EEEE...
		/// XX = Length of the encoded IV, as a hex character string
		/// DD = base64 encoded IV array
		/// EE = base64 encoded encrypted data
		/// </remarks>
		public static string Encrypt(string data, string key)
		{
			return CryptUtility.Encrypt( data, key, "TripleDES" );
		}


		/// <summary>
		/// Encrypts a byte array using a given key and symmetrical algorithm. Uses triple DES by default
		/// </summary>
		/// <param name="data">Data to encrypt</param>
		/// <param name="key">Key to use - this key will be converted to a legal key based on the algorithm used</param>
		/// <param name="algorithm">Name of algorithm to use for encryption. If clear/none, returns the data unchanged</param>
		/// <returns>Encrypted data</returns>
		/// <remarks>
		/// The returned array starts with the IV length as a 32-bit integer,
		/// followed by the IV array and then the encrypted data.
		/// </remarks>
		public static byte[] Encrypt(byte[] data, string key, string algorithm)
		{
			if( data == null )
				return null;
			if( key == null )
				throw new ArgumentNullException( "key" );
			if( algorithm == null )
				algorithm = "3DES";
			if( string.Compare( algorithm, "clear", true ) == 0 
				|| string.Compare( algorithm, "none", true ) == 0 )
				return data;

			SymmetricAlgorithm alg = SymmetricAlgorithm.Create( algorithm );
			alg.Key = Encoding.Unicode.GetBytes( CryptUtility.GetLegalKey( key, alg ) );
			alg.GenerateIV();

			using( MemoryStream ms = new MemoryStream() )
			using( CryptoStream cs = new CryptoStream( ms, alg.CreateEncryptor(), CryptoStreamMode.Write ) )
			{
				cs.Write( data, 0, data.Length );
				cs.FlushFinalBlock();

				// calculate final array
				//	First four bytes are the IV length
				//	IVlen bytes following are the IV array of the symmetric algorithm
				//	rest of the array is encrypted data
				int IVlen = alg.IV.Length;
				byte[] lbuffer = BitConverter.GetBytes( IVlen );
				byte[] rbuffer = ms.ToArray();

				byte[] retArray = new byte[ lbuffer.Length + IVlen + rbuffer.Length ];
				Buffer.BlockCopy( lbuffer, 0, retArray, 0, lbuffer.Length );
				Buffer.BlockCopy( alg.IV, 0, retArray, lbuffer.Length, IVlen );
				Buffer.BlockCopy( rbuffer, 0, retArray, IVlen + lbuffer.Length, rbuffer.Length );

				return retArray;
			}
		}

		/// <summary>
		/// Decrypts an array using a given key and symmetrical algorithm. Uses triple DES by default
		/// </summary>
		/// <param name="data">Data to decrypt</param>
		/// <param name="key">Key to use - this key will be converted to a legal key based on the algorithm used</param>
		/// <param name="algorithm">Name of algorithm to use for encryption. If clear/none, returns the data unchanged</param>
		/// <returns>Decrypted data</returns>
		public static byte[] Decrypt(byte[] data, string key, string algorithm)
		{
			if( data == null )
				return null;
			if( key == null )
				throw new ArgumentNullException( "key" );
			if( algorithm == null )
				algorithm = "3DES";
			if( string.Compare( algorithm, "clear", true ) == 0 
				|| string.Compare( algorithm, "none", true ) == 0 )
				return data;

			int IVlen = BitConverter.ToInt32( data, 0 );
			byte[] IVdata = new byte[IVlen];
			int IVoffset = Marshal.SizeOf( typeof( int ) );
			Buffer.BlockCopy( data, IVoffset, IVdata, 0, IVdata.Length );

			using( MemoryStream ms = new MemoryStream( ) )
			using( SymmetricAlgorithm alg = SymmetricAlgorithm.Create( algorithm ) )
			{
				alg.Key = Encoding.Unicode.GetBytes( CryptUtility.GetLegalKey( key, alg ) );
				alg.IV = IVdata;
				CryptoStream cs = new CryptoStream( ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
				cs.Write(data, IVoffset + IVlen, data.Length-IVoffset-IVlen);
				cs.FlushFinalBlock( );
				alg.Clear();
				cs.Clear();

				return ms.ToArray();
			}
		}
		/// <summary>
		/// Decrypts a base64 string using a given key and symmetrical algorithm. Uses triple DES by default
		/// </summary>
		/// <param name="data">Data to decrypt</param>
		/// <param name="key">Key to use - this key will be converted to a legal key based on the algorithm used</param>
		/// <param name="algorithm">Name of algorithm to use for encryption. If clear/none, returns the data unchanged</param>
		/// <returns>Decrypted data</returns>
		public static string Decrypt(string data, string key, string algorithm)
		{
			if( data == null )
				return null;
			if( key == null )
				throw new ArgumentNullException( "key" );
			if( algorithm == null )
				algorithm = "3DES";
			if( string.Compare( algorithm, "clear", true ) == 0 
				|| string.Compare( algorithm, "none", true ) == 0 )
				return data;

			int IVlen = int.Parse( data.Substring( 0, 2 ), NumberStyles.HexNumber, CultureInfo.InvariantCulture );
			byte[] IVdata = Convert.FromBase64String( data.Substring( 2, IVlen ) );
			byte[] encryptedContent = Convert.FromBase64String( data.Substring( 2+IVlen ) );

			using( MemoryStream ms = new MemoryStream( ) )
			using( SymmetricAlgorithm alg = SymmetricAlgorithm.Create( algorithm ) )
			{
				alg.Key = Encoding.Unicode.GetBytes( CryptUtility.GetLegalKey( key, alg ) );
				alg.IV = IVdata;
				CryptoStream cs = new CryptoStream( ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
				cs.Write(encryptedContent, 0, encryptedContent.Length);
				cs.FlushFinalBlock( );
				alg.Clear();
				cs.Clear();

				return Encoding.Unicode.GetString(ms.ToArray());
			}
		}
		/// <summary>
		/// Decrypts a string encrypted with triple DES using a given key.
		/// </summary>
		/// <param name="data">Data to decrypt</param>
		/// <param name="key">Key to use - this key will be converted to a legal key based on the algorithm used</param>
		/// <returns>Decrypted data</returns>
		public static string Decrypt(string data, string key)
		{
			return CryptUtility.Decrypt( data, key, "TripleDES" );
		}

		/// <summary>
		/// Gets a valid, legal key for a given symmetrical algorithm based on a user-passed key value.
		/// </summary>
		/// <param name="key">Key to check</param>
		/// <param name="alg">Symmetrical algorithm to check key against</param>
		/// <returns>Legal key</returns>
		/// <remarks>
		/// This function takes a key, a symmetrical algorithm object and determines if the key is a legal
		/// key for that algorithm. If it is not, the return key will be a legal one, as determined by the
		/// algorithm object. For more information on how a legal key is determined, see MSDN.
		/// </remarks>
		private static string GetLegalKey( string key, SymmetricAlgorithm alg )
		{
			string retval = key;
			int keylen = Encoding.Unicode.GetByteCount( key ) * 8;

			if( alg == null )
				return key;

			// MSDN says: The KeySize and BlockSize properties are supplied to enable callers 
			// to achieve the largest key size supported by an installed cryptographic service provider (CSP). 
			// KeySize and BlockSize are independent of each other; neither the key length nor the block length determines the other.
			KeySizes[] keySizes = alg.LegalKeySizes;
			if( keySizes.Length == 0 )
				return key;
			// we'll just use the first one
			int MaxSize = keySizes[0].MaxSize;
			int MinSize = keySizes[0].MinSize;
			int SkipSize = keySizes[0].SkipSize;

			if( keylen > MaxSize )
				while( Encoding.Unicode.GetByteCount( retval ) * 8 > MaxSize )
					retval = retval.Substring( 0, retval.Length-1 );
			else if( keylen < MinSize )
				while( Encoding.Unicode.GetByteCount( retval ) * 8 < MinSize )
					retval += 'X';

			keylen = Encoding.Unicode.GetByteCount( retval ) * 8;
			while( SkipSize != 0 && (keylen % SkipSize) != 0 && keylen < MaxSize )
			{
				retval += 'X';
				keylen = Encoding.Unicode.GetByteCount( retval ) * 8;
			}
			
			return retval;
		}


		/// <summary>
		/// 'Scrambles' a string into an unreadable format using the passed salt.
		/// </summary>
		/// <param name="value">Data to scramble</param>
		/// <param name="salt">Key used to create the scrambling mechanism</param>
		/// <returns>Scrambled string</returns>
		public static string Scramble( string value, string salt )
		{
			if( value == null )
				return null;

			if( salt == null )
				salt = string.Empty;
			if( salt.Length == 0 )
				salt = " ";

			char[] data = value.ToCharArray();
			char[] sarr = salt.ToCharArray();
			for( int i = 0; i < data.Length; i++ )
			{
				int ind = (111 * i * sarr[i%sarr.Length] ) % data.Length;
				char temp = data[ind];
				data[ind] = data[i];
				data[i] = temp;
			}

			return new string(data);
		}
		/// <summary>
		/// 'Scrambles' a string into an unreadable format using a blank salt.
		/// </summary>
		/// <param name="value">Data to scramble</param>
		/// <returns>Scrambled string</returns>
		public static string Scramble( string value )
		{
			return CryptUtility.Scramble( value, null );
		}
		/// <summary>
		/// 'Descrambles' a string encrypted with the scramble function
		/// </summary>
		/// <param name="value">Data to scramble</param>
		/// <param name="salt">Salt to use to unscramble data</param>
		/// <returns>Unscrambled string</returns>
		public static string Descramble( string value, string salt )
		{
			if( value == null )
				return null;

			if( salt == null )
				salt = string.Empty;
			if( salt.Length == 0 )
				salt = " ";

			char[] data = value.ToCharArray();
			char[] sarr = salt.ToCharArray();
			for( int i = data.Length-1; i >= 0; i-- )
			{
				int ind = (111 * i * sarr[i%sarr.Length] ) % data.Length;
				char temp = data[ind];
				data[ind] = data[i];
				data[i] = temp;
			}

			return new string(data);
		}
		/// <summary>
		/// 'Descrambles' a string encrypted with the scramble function
		/// </summary>
		/// <param name="value">Data to scramble</param>
		/// <returns>Unscrambled string</returns>
		public static string Descramble( string value )
		{
			return CryptUtility.Descramble( value, null );
		}


        /// <summary>
        /// Generates a full-length key based on the initial key.
        /// </summary>
        /// <param name="key">Base key for generating</param>
        /// <param name="length">Desired output length</param>
        /// <returns>Full-length key</returns>
        public static string MakeKey(string key, int length)
        {
            SHA512Managed sha = new SHA512Managed();

            // convert the key to a byte array
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(key);

            // hash the key initially
            buffer = sha.ComputeHash(buffer);

            // sha returns us a 64 byte string, we'll just expand from there (or chop down)
            if (buffer.Length < length)
            {
                // pad
                byte[] data = new byte[length];

                // put our hashed buffer in the front
                Array.Copy(buffer, data, buffer.Length);

                // while there's room, keep hashing
                int index = buffer.Length;
                while (index < length)
                {
                    buffer = sha.ComputeHash(buffer);
                    Array.Copy(buffer, 0, data, index, Math.Min(buffer.Length, length - index));
                    index += buffer.Length;
                }

                return Convert.ToBase64String(data);
            }
            else if (buffer.Length > length)
            {
                byte[] data = new byte[length];
                Array.Copy(buffer, data, length);
                return Convert.ToBase64String(data);
            }
            else
                return Convert.ToBase64String(buffer);
        }

        /// <summary>
        /// Generates a random key of the specified length
        /// </summary>
        /// <param name="length">Total key length, in bytes</param>
        /// <returns>Base64 encoded key</returns>
        public static string GenerateKey(int length)
        {
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            byte[] key = new byte[length];
            rng.GetNonZeroBytes(key);
            return Convert.ToBase64String(key);
        }
	}
}
