/*
 * Manages the license keys kept as .lsk files in Settings.EldeVan.KeyFolder: finding, listing,
 * creating, importing, backing up and restoring them, and using them to sign, verify and decrypt
 * licenses. Every key lookup for a license goes through the private SelectKeys, which first loads
 * the key named in the license's KeyName, may otherwise open the picker through PickKeys, and
 * writes the chosen key's file name back to KeyName. A license left without a key is marked
 * "NONE:" plus a per-process id, so later lookups in the same run skip the picker unless signing
 * is forced. A backup is one file holding the chosen keys, either plain or encrypted with a
 * password, which RestoreKeys reads back into the key folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.Management.v3;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public sealed class KeyManager
	{
		/// <summary>
		/// The constructor is private because all members are static.
		/// </summary>
		private KeyManager()
		{
		}

		/// <summary>
		/// Signs one license. It returns false when no key is found or chosen, when the picker is
		/// cancelled, or when signing fails.
		/// </summary>
		public static bool SignLicense(SecureLicense license, bool pickIfNeeded, bool forceSign)
		{
			bool cancel;
			bool saveAll = false;
			LicenseKey key = SelectKeys(license, pickIfNeeded, forceSign, false, out cancel, ref saveAll);
			if (key == null)
				return false;

			return SignLicense(license, key);
		}

		/// <summary>
		/// Resolves the key for a license. For example, KeyName "Main" loads KeyFolder\Main.lsk and
		/// returns at once. With no loadable key, the picker opens only if pickIfNeeded is set and
		/// either forceSign is set or this run has not already marked the license "NONE:". Cancel
		/// sets cancel and returns null, and Ignore turns saveAll on.
		/// </summary>
		private static LicenseKey SelectKeys(SecureLicense license, bool pickIfNeeded, bool forceSign, bool showAll, out bool cancel, ref bool saveAll)
		{
			cancel = false;

			LicenseKey key = null;
			if (license.KeyName != null) {
				key = FindKeys(license.KeyName);
				if (key != null)
					return key;
			}

			DialogResult dr = DialogResult.None;
			if (key == null) {
				if (pickIfNeeded) {
					// The "NONE:" marker holds this run's _sessionId, so a marker left by an
					// earlier run does not match and the picker is offered again.
					if (forceSign || (license.KeyName != ("NONE:" + _sessionId))) {
						key = PickKeys(license, showAll, out dr, ref saveAll);

						if (dr == DialogResult.Cancel) {
							cancel = true;
							return null;
						} else if (dr == DialogResult.Ignore) {
							saveAll = true;
						}
					}
				}
			}

			if (key == null) {
				// A license that is still encrypted keeps its KeyName even when no key is found.
				if (!license.IsStillEncrypted)
					license.KeyName = "NONE:" + _sessionId;
				return null;
			}

			// KeyName stores the key's file name without folder or extension, which is the form
			// FindKeys expects.
			string name = Path.GetFileNameWithoutExtension(key.Location);
			if (license.KeyName != name)
				license.KeyName = name;

			return key;
		}

		/// <summary>
		/// A SecureLicenseException with ErrorId E_CannotResignWithTrial is shown as an error box
		/// and gives false. Any other SecureLicenseException is rethrown to the caller. Any other
		/// exception is shown and gives false.
		/// </summary>
		private static bool SignLicense(SecureLicense license, LicenseKey key)
		{
			try {
				key.SignLicense(license);
				return true;
			} catch (SecureLicenseException x) {
				if (x.ErrorId == "E_CannotResignWithTrial") {
					MessageBoxEx.Show((IWin32Window)null, x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				throw;
			} catch (Exception x) {
				MessageBoxEx.ShowException(x);
				return false;
			}
		}

		/// <summary>
		/// Signs every license in the file. Because saveAll starts true, the first key picked with
		/// the dialog's use-on-all option left on becomes lastKey. Each later license then uses its
		/// own KeyName key without prompting, or lastKey if it has none. If the option is cleared,
		/// the picker is offered for each license.
		/// </summary>
		public static bool SignLicenseFile(LicenseFile licenseFile, bool pickIfNeeded, bool forceSign)
		{
			bool cancel = false;
			bool saveAll = true;
			bool noKey = false;

			LicenseKey lastKey = null;
			LicenseKey key;
			foreach (SecureLicense license in licenseFile.Licenses) {
				key = null;
				// Once a license ends up with no key while saveAll holds, noKey stops every later
				// license from opening the picker.
				if ((lastKey == null) || (saveAll == false)) {
					if (noKey == false)
						key = SelectKeys(license, pickIfNeeded, forceSign, true, out cancel, ref saveAll);
					else
						key = SelectKeys(license, false);
				} else {
					key = SelectKeys(license, false);
				}

				if (cancel)
					break;

				if ((key != null) && (lastKey == null)) {
					if (saveAll)
						lastKey = key;
				}

				if (key == null) {
					if (saveAll)
						key = lastKey;
				}

				if (key == null) {
					if (saveAll) {
						noKey = true;
						license.KeyName = "NONE:" + _sessionId;
					}
				} else if (!SignLicense(license, key)) {
					// The first license that fails to sign stops the loop, and the licenses after
					// it stay unsigned.
					return false;
				}
			}

			// Cancelling the picker breaks the loop and makes the result false, even though
			// earlier licenses are already signed.
			return !cancel;
		}

		public static LicenseKey PickKeys()
		{
			DialogResult dr;
			bool saveAll = true;
			return PickKeys(null, false, out dr, ref saveAll);
		}

		/// <summary>
		/// The dialog result is passed back so the caller can tell Cancel and Ignore apart from a
		/// plain failure. saveAll takes the dialog's UseOnAll value for every result, but a key is
		/// returned only for OK.
		/// </summary>
		private static LicenseKey PickKeys(SecureLicense license, bool showAll, out DialogResult result, ref bool saveAll)
		{
			result = DialogResult.None;
			using (PickKeysForm dlg = new PickKeysForm()) {
				dlg.ShowAll = showAll;
				dlg.UseOnAll = saveAll;
				dlg.SecureLicense = license;
				result = dlg.ShowDialog();
				switch (result) {
					case DialogResult.OK:
						saveAll = dlg.UseOnAll;
						return dlg.LicenseKey;
					case DialogResult.Abort:
					case DialogResult.Retry:
					default:
						saveAll = dlg.UseOnAll;
						return null;
				}
			}
		}

		/// <summary>
		/// Any exception thrown while loading the file gives null instead of propagating. Names
		/// starting with "NONE:" are markers, not files, so they also give null.
		/// </summary>
		public static LicenseKey FindKeys(string name)
		{
			try {
				if ((name == null) || name.StartsWith("NONE:"))
					return null;

				return new LicenseKey(Path.Combine(Settings.EldeVan.KeyFolder, name + ".lsk"));
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Files that fail to load as keys are skipped. A missing key folder gives an empty array,
		/// not null.
		/// </summary>
		public static LicenseKey[] GetKnownKeys()
		{
			if (!Directory.Exists(Settings.EldeVan.KeyFolder))
				return new LicenseKey[0];

			List<LicenseKey> keys = new List<LicenseKey>();
			foreach (string file in Directory.GetFiles(Settings.EldeVan.KeyFolder, "*.lsk")) {
				try {
					keys.Add(new LicenseKey(file));
				} catch {
				}
			}

			return keys.ToArray();
		}

		/// <summary>
		/// Only checks that the file exists, not that it loads as a key.
		/// </summary>
		public static bool KeysExist(string name)
		{
			if (!Directory.Exists(Settings.EldeVan.KeyFolder))
				return false;

			return File.Exists(Path.Combine(Settings.EldeVan.KeyFolder, name + ".lsk"));
		}

		/// <summary>
		/// Returns null unless the new-keys dialog closes with OK.
		/// </summary>
		public static LicenseKey CreateNewKeys(string suggestedName)
		{
			using (var dlg = new NewKeysForm()) {
				dlg.SuggestedName = suggestedName;
				if (dlg.ShowDialog() == DialogResult.OK) {
					return dlg.LicenseKey;
				}
			}

			return null;
		}

		/// <summary>
		/// Creates the key file at path. The backup prompt then calls BackupKeys with no path or
		/// password, so the user is asked for both.
		/// </summary>
		public static LicenseKey CreateNewKeys(string path, int keySize, bool promptForBackup)
		{
			var key = LicenseKey.CreateKey(keySize, (string[])null);
			key.Save(path, true);

			if (promptForBackup) {
				if (MessageBoxEx.Show("BackupKeys", "License keys are a critical part of securing your software. Keys are required to sign licenses, create serial numbers and other license codes.\r\n\r\nIf the keys are lost they cannot be recreated. You should backup keys immediately to external media or other secure location should you ever need to restore the keys at a later time.\r\n\r\nDo you want to backup the keys now?", "Backup Keys", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					BackupKeys(new LicenseKey[] { key }, null, null);
			}

			return key;
		}

		/// <summary>
		/// The key is loaded before it is copied, so a file that does not load fails in the catch
		/// and nothing is written. It is saved into the key folder under the source file's base
		/// name, and any answer but Yes to the overwrite question returns false.
		/// </summary>
		public static bool ImportKeys(string path)
		{
			if ((path == null) || !File.Exists(path))
				return false;

			try {
				var key = new LicenseKey(path);
				string newPath = Path.Combine(Settings.EldeVan.KeyFolder, Path.GetFileNameWithoutExtension(path) + ".lsk");
				if (File.Exists(newPath))
					if (MessageBoxEx.Show("Keys with that name already exist. Would you like to overwrite the existing keys?", null, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) != DialogResult.Yes)
						return false;

				key.Save(newPath, true);
				return true;
			} catch (Exception x) {
				MessageBoxEx.ShowException(x);
				return false;
			}
		}

		public static string MakeZaltaVexKeys(LicenseKey key, bool vb)
		{
			return key.MakeZaltaVexKeys(vb);
		}

		/// <summary>
		/// Sets all to true and allows the picker to show all keys. Prompting also forces the
		/// picker past a "NONE:" marker from this run.
		/// </summary>
		public static LicenseKey SelectKeys(SecureLicense license, bool promptIfNeeded, out bool all)
		{
			if (license == null)
				throw new ArgumentNullException("license");

			all = true;
			bool cancel;
			return SelectKeys(license, promptIfNeeded, promptIfNeeded, true, out cancel, ref all);
		}

		/// <summary>
		/// Unlike the overload above, this passes saveAll as false and does not show all keys in
		/// the picker.
		/// </summary>
		public static LicenseKey SelectKeys(SecureLicense license, bool promptIfNeeded)
		{
			if (license == null)
				throw new ArgumentNullException("license");

			bool saveAll = false, cancel;
			return SelectKeys(license, promptIfNeeded, promptIfNeeded, false, out cancel, ref saveAll);
		}

		public static LicenseKey SelectKeys(SecureLicense license)
		{
			return SelectKeys(license, true);
		}

		public static TriBool CheckSignature(SecureLicense license)
		{
			VerifySignatureResult sigResult;
			return CheckSignature(license, out sigResult);
		}

		/// <summary>
		/// Never prompts. It gives Undefined when there is no license, no signature or no stored
		/// key, True only for VerifySignatureResult.Success, and False for any other result or any
		/// exception.
		/// </summary>
		public static TriBool CheckSignature(SecureLicense license, out VerifySignatureResult result)
		{
			result = default(VerifySignatureResult);

			if ((license == null) || (license.Signature == null))
				return TriBool.Undefined;

			try {
				bool saveAll = false, cancel;
				LicenseKey key = SelectKeys(license, false, false, false, out cancel, ref saveAll);
				if (key == null)
					return TriBool.Undefined;

				result = key.ValidateSignature(license);
				return (result == VerifySignatureResult.Success) ? TriBool.True : TriBool.False;
			} catch {
				return TriBool.False;
			}
		}

		/// <summary>
		/// The TripleDES key CryptDeriveKey makes from the password. Mono has no CryptDeriveKey, so there the key is
		/// derived as CryptoAPI documents it: the SHA1 hash of the password is XORed into 64-byte buffers of 0x36 and
		/// 0x5C, and the hashes of the two buffers, joined, give the key.
		/// </summary>
		static byte[] DeriveKey(System.Security.Cryptography.PasswordDeriveBytes derivedBytes, string password, byte[] iv) {
			try {
				return derivedBytes.CryptDeriveKey("TripleDES", "SHA1", 0, iv);
			} catch (NotSupportedException) {
			}
			using (var sha = System.Security.Cryptography.SHA1.Create()) {
				byte[] hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(password));
				byte[] inner = new byte[64], outer = new byte[64];
				for (int i = 0; i < 64; i++) {
					inner[i] = (byte)(0x36 ^ (i < hash.Length ? hash[i] : 0));
					outer[i] = (byte)(0x5C ^ (i < hash.Length ? hash[i] : 0));
				}
				byte[] key = new byte[24];
				Array.Copy(sha.ComputeHash(inner), 0, key, 0, 20);
				Array.Copy(sha.ComputeHash(outer), 0, key, 20, 4);
				return key;
			}
		}

		/// <summary>
		/// The plain payload is a 4-byte count, then for each key a 4-byte length and UTF-16 file
		/// name, and a 4-byte length and the exported key. The file starts with 'C', the IV, a
		/// 4-byte length and the encrypted payload, or with 'P', a 4-byte length and the plain
		/// payload.
		/// </summary>
		public static bool BackupKeys(LicenseKey[] keys, string path, string password)
		{
			Check.NotNull(keys, "keys");

			if (path == null) {
				using (var dlg = new SaveFileDialog()) {
					dlg.Title = "Backup License Keys";
					dlg.FileName = "ZaltaVex Keys Backup.clsk";
					dlg.Filter = "License Key Backup Files (*.clsk)|*.clsk|All Files (*.*)|*.*";
					if (dlg.ShowDialog() != DialogResult.OK)
						return false;

					path = dlg.FileName;
				}
			}

			if (password == null) {
				var ask = new MessageBoxEx(null, "Please enter a password to protect the backup. If left blank the keys will be stored in an unencrypted format.", "Password", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
				var label = new System.Windows.Forms.Label();
				label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
				label.Text = "Password:";
				ask.AddCustomControl(label);

				var txtPassword = new TextBox();
				txtPassword.UseSystemPasswordChar = true;
				txtPassword.Width = 200;
				ask.AddCustomControl(txtPassword);

				label = new System.Windows.Forms.Label();
				label.Text = "Please make note of the password for future reference.";
				label.Width = 400;
				ask.AddCustomControl(label);

				if (ask.ShowDialog() == DialogResult.OK) {
					// A blank password becomes null, which writes the plain 'P' form. Cancelling
					// the prompt returns false before any file is created.
					password = txtPassword.Text.Length > 0 ? txtPassword.Text : null;
				} else {
					return false;
				}
			}

			try {
				using (var ms = new MemoryStream()) {
					// BitConverter writes the counts in this machine's byte order, and RestoreKeys
					// reads them back with BitConverter in the same way.
					ms.Write(BitConverter.GetBytes(keys.Length), 0, 4);
					foreach (var key in keys) {
						var fileData = key.Export(true);
						string fileName = Path.GetFileNameWithoutExtension(key.Location);
						var fileNameContent = System.Text.Encoding.Unicode.GetBytes(fileName);

						ms.Write(BitConverter.GetBytes(fileNameContent.Length), 0, 4);
						ms.Write(fileNameContent, 0, fileNameContent.Length);

						ms.Write(BitConverter.GetBytes(fileData.Length), 0, 4);
						ms.Write(fileData, 0, fileData.Length);
					}
					ms.Flush();

					using (var fs = File.Open(path, FileMode.Create)) {
						byte[] content = ms.ToArray();
						if (password != null) {
							using (var enc = new System.Security.Cryptography.TripleDESCryptoServiceProvider()) {
								System.Security.Cryptography.PasswordDeriveBytes derivedBytes = new System.Security.Cryptography.PasswordDeriveBytes(password, new byte[16]);
								enc.GenerateIV();

								// The IV is written in clear after the marker because RestoreKeys
								// needs it to decrypt.
								fs.WriteByte((byte)'C');
								fs.Write(enc.IV, 0, enc.IV.Length);

								enc.Key = DeriveKey(derivedBytes, password, enc.IV);
								content = enc.CreateEncryptor().TransformFinalBlock(content, 0, content.Length);
								enc.Clear();

							}
						} else {
							fs.WriteByte((byte)'P');
						}

						fs.Write(BitConverter.GetBytes(content.Length), 0, 4);
						fs.Write(content, 0, content.Length);
						fs.Flush();
						fs.Close();
					}
				}

				return true;
			} catch (Exception x) {
				MessageBoxEx.ShowException(x);
				return false;
			}
		}

		/// <summary>
		/// Nothing is written until every key in the backup has been parsed and loaded, so a
		/// corrupt entry anywhere leaves the key folder unchanged.
		/// </summary>
		public static void RestoreKeys(string path, string password, bool overwriteWithoutPrompting)
		{
			if (path == null) {
				using (var dlg = new OpenFileDialog()) {
					dlg.Title = "Restore License Keys";
					dlg.FileName = "ZaltaVex Keys Backup.clsk";
					dlg.Filter = "License Key Backup Files (*.clsk)|*.clsk|All Files (*.*)|*.*";
					if (dlg.ShowDialog() != DialogResult.OK)
						return;

					path = dlg.FileName;
				}
			}

			try {
				byte[] unencryptedContent = null;
				byte[] buffer = new byte[4];
				using (var fs = File.Open(path, FileMode.Open, FileAccess.Read)) {
					switch (fs.ReadByte()) {
						case 'C':
							// TripleDES uses an 8-byte IV, which matches the IV that BackupKeys
							// writes.
							byte[] iv = new byte[8];
							fs.Read(iv, 0, iv.Length);

							fs.Read(buffer, 0, 4);
							byte[] content = new byte[BitConverter.ToInt32(buffer, 0)];
							if (fs.Read(content, 0, content.Length) != content.Length) {
								ShowInvalidBackup();
								return;
							}

							// A wrong password makes decryption throw CryptographicException. The
							// password is then cleared and the user is asked again until
							// decryption works or the prompt is cancelled. This also applies to a
							// wrong password passed in by the caller.
							while (true) {
								if (password == null) {
									var ask = new MessageBoxEx(null, "The keys were backed up with a password. Please enter a password to access the backed up keys.", "Enter Password", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
									var label = new System.Windows.Forms.Label();
									label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
									label.Text = "Password:";
									ask.AddCustomControl(label);

									var txtPassword = new TextBox();
									txtPassword.UseSystemPasswordChar = true;
									txtPassword.Width = 200;
									ask.AddCustomControl(txtPassword);

									if (ask.ShowDialog() == DialogResult.OK) {
										password = txtPassword.Text.Length > 0 ? txtPassword.Text : null;
									} else {
										return;
									}
								}

								try {
									using (var td = new System.Security.Cryptography.TripleDESCryptoServiceProvider()) {
										System.Security.Cryptography.PasswordDeriveBytes derivedBytes = new System.Security.Cryptography.PasswordDeriveBytes(password, new byte[16]);
										td.Key = DeriveKey(derivedBytes, password, td.IV);
										td.IV = iv;

										unencryptedContent = td.CreateDecryptor().TransformFinalBlock(content, 0, content.Length);
										td.Clear();
									}

									break;
								} catch (System.Security.Cryptography.CryptographicException) {
									password = null;
								}
							}
							break;
						case 'P':
							fs.Read(buffer, 0, 4);
							unencryptedContent = new byte[BitConverter.ToInt32(buffer, 0)];
							fs.Read(unencryptedContent, 0, unencryptedContent.Length);
							break;
						default:
							ShowInvalidBackup();
							return;
					}
				}

				using (var ms = new MemoryStream(unencryptedContent)) {
					if (ms.Read(buffer, 0, 4) != 4) {
						ShowInvalidBackup();
						return;
					}

					int count = BitConverter.ToInt32(buffer, 0);
					LicenseKey[] keys = new LicenseKey[count];
					string[] names = new string[count];
					for (int i = 0; i < count; i++) {
						if (ms.Read(buffer, 0, 4) != 4) {
							ShowInvalidBackup();
							return;
						}

						byte[] fileNameContent = new byte[BitConverter.ToInt32(buffer, 0)];
						if (ms.Read(fileNameContent, 0, fileNameContent.Length) != fileNameContent.Length) {
							ShowInvalidBackup();
							return;
						}

						string fileName = System.Text.Encoding.Unicode.GetString(fileNameContent);
						// A name with any folder part is rejected, so each key is saved directly
						// in the key folder.
						if (fileName != Path.GetFileName(fileName)) {
							ShowInvalidBackup();
							return;
						}

						if (ms.Read(buffer, 0, 4) != 4) {
							ShowInvalidBackup();
							return;
						}

						byte[] fileData = new byte[BitConverter.ToInt32(buffer, 0)];
						if (ms.Read(fileData, 0, fileData.Length) != fileData.Length) {
							ShowInvalidBackup();
							return;
						}

						using (var mms = new MemoryStream(fileData)) {
							var key = new LicenseKey(mms);
							names[i] = fileName;
							keys[i] = key;
						}
					}

					for (int i = 0; i < keys.Length; i++) {
						string newPath = Path.Combine(Settings.EldeVan.KeyFolder, names[i] + ".lsk");

						bool save = true;
						bool prompt = true;
						// Each overwrite question loops until it is settled. Yes ends the loop and
						// saves, Yes (All) turns off the question for the rest of the keys, and No
						// skips this key. Rename repeats the existence check with the new name,
						// and Cancel stops without saving this or any later key.
						while (prompt && !overwriteWithoutPrompting && File.Exists(newPath) && save) {
							var result = new MessageBoxEx(null, string.Format("The keys '{0}' already exist. Do you want to overwrite the existing keys?", names[i]), "Overwrite?");
							result.SetIcon(MessageBoxIcon.Warning);
							result.AddButton("&Yes", DialogResult.Yes, false, false);
							result.AddButton("&Yes (All)", DialogResult.OK, false, false);
							result.AddButton("&Rename...", DialogResult.Retry, true, false);
							result.AddButton("&No", DialogResult.No, false, false);
							result.AddButton("&Cancel", DialogResult.Cancel, false, true);

							switch (result.ShowDialogEx(null)) {
								case DialogResult.OK:
									overwriteWithoutPrompting = true;
									save = true;
									break;
								case DialogResult.Cancel:
									return;
								case DialogResult.Retry:
									var ask = new MessageBoxEx(null, "New name name:", "New Name");
									ask.SetButtons(MessageBoxButtons.OKCancel);
									var control = new TextBox();
									control.Width = 300;
									control.Text = names[i];
									ask.AddCustomControl(control);
									if (ask.ShowDialog() == DialogResult.OK) {
										// An empty new name keeps the old path, so the loop asks
										// again.
										if (control.Text.Length == 0) {
											MessageBoxEx.Show("Invalid name names.", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Error);
										} else {
											newPath = Path.Combine(Settings.EldeVan.KeyFolder, control.Text + ".lsk");
											names[i] = control.Text;
										}
									}
									break;
								case DialogResult.No:
									save = false;
									break;
								default:
									prompt = false;
									break;
							}
						}

						if (save)
							keys[i].Save(newPath, true);
					}
				}
			} catch (Exception x) {
				MessageBoxEx.ShowException(x);
			}
		}

		private static void ShowInvalidBackup()
		{
			MessageBoxEx.Show("The backup file is corrupt or invalid.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Returns true at once for a license that is not encrypted. Otherwise it may prompt for
		/// keys, and it reports whether decryption actually cleared IsStillEncrypted.
		/// </summary>
		public static bool DecryptLicense(SecureLicense license)
		{
			if (!license.IsStillEncrypted)
				return true;

			LicenseKey key = SelectKeys(license);
			if (key == null)
				return false;

			key.DecryptLicense(license);
			return !license.IsStillEncrypted;
		}

		/// <summary>
		/// One random id per process. It makes the "NONE:" markers from this run different from
		/// markers saved in earlier runs.
		/// </summary>
		private static string _sessionId = System.Guid.NewGuid().ToString("N");
	}
}
