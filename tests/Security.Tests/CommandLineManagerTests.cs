/*
 * Exercises each command of the command-line manager by writing real key and license files to a
 * fresh folder and calling the licensing runtime the way that command's branch would. One test
 * shows the executable itself refuses to run. MakeFiles is the shared setup: it writes a key file
 * holding the private key and a license file whose first license is encrypted, then returns the
 * key reloaded from disk. So most tests must call DecryptLicense before reading that license's
 * limits or serial settings. ReadCode, Sn and Cs wrap the runtime checks, so each code or serial
 * one call makes is verified by a separate reading path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ZaltaVex.Licensing.Management.v3;
using ZaltaVex.Licensing.v3;
using Xunit;

namespace Security.Tests
{
	/// <summary>
	/// The command-line manager: its own licence check refuses, so each command is tried by calling
	/// the runtime as that command's branch of Program.Go does, on files the test makes.
	/// </summary>
	public class CommandLineManagerTests
	{
		/// <summary>
		/// File name of the executable under ProgramTests.Bin; it is used both to run the program
		/// and to load it as an assembly.
		/// </summary>
		const string Exe = "ZaltaVex.Licensing.v3.CommandLineManager.exe";

		/// <summary>The data of a code the key made, or null (the check a protected program runs).</summary>
		static byte[] ReadCode(LicenseKey key, byte kind, string code, string characterSet, CodeAlgorithm algorithm, params string[] boundTo)
		{
			// ReadCode is non-public, so it is found by reflection; GetMethod returns null if the
			// name or binding flags stop matching, and Invoke wraps anything the method throws in
			// TargetInvocationException.
			MethodInfo read = typeof(LicenseKey).GetMethod("ReadCode", BindingFlags.Instance | BindingFlags.NonPublic);
			// boundTo is passed as one array element so it fills the method's last parameter; the
			// result is null when the code does not verify, as the Extend and Muc tests assert.
			return (byte[])read.Invoke(key, new object[] { kind, code, characterSet, algorithm, boundTo });
		}

		/// <summary>A key file (/key) and a license file (/license) whose first license is encrypted.</summary>
		static LicenseKey MakeFiles(out string keyPath, out string licPath)
		{
			string folder = ProgramTests.NewFolder();
			keyPath = Path.Combine(folder, "keys.lsk");
			licPath = Path.Combine(folder, "a.lic");
			// true on Save writes the private part too, so the key reloaded at the end can sign,
			// encrypt and decrypt.
			LicenseKey key = LicenseKey.CreateKey(1024, null);
			key.Save(keyPath, true);
			LicenseFile file = LicensingTests.MakeFile();
			// Only license 0 is encrypted; license 1 stays readable as text, which
			// Sign_And_Validate relies on when it edits the saved file.
			key.EncryptLicense(file.Licenses[0]);
			file.Save(licPath, false, LicenseSaveType.Normal);
			// Returning a key loaded from keyPath, not the one just created, means every test
			// works with what the file holds.
			return new LicenseKey(keyPath);
		}

		static LicenseFile Load(string path)
		{
			LicenseFile file = new LicenseFile();
			file.Load(path);
			return file;
		}

		[Fact]
		public void ExeRefusesWithoutItsOwnLicense()
		{
			string key = Path.Combine(ProgramTests.NewFolder(), "k.lsk");
			string output;
			// Exit code 1 and the two messages below are the refusal; the key path is checked
			// afterwards to show /g wrote nothing.
			Assert.Equal(1, ProgramTests.Run(Exe, "/g /key \"" + key + "\"", out output));
			Assert.Contains("SecureLicenseException: No valid license was found for ZaltaVex Licensing.", output);
			Assert.Contains("Done, with errors.", output);
			Assert.False(File.Exists(key));
			// the Toolbox beside Program.cs is compiled once, into the runtime
			Assert.Null(Assembly.LoadFrom(Path.Combine(ProgramTests.Bin, Exe)).GetType("ZaltaVex.Licensing.v3.CommandLineManager.Toolbox"));
		}

		[Fact]
		public void G_And_P_WriteKeyFiles()
		{
			string folder = ProgramTests.NewFolder(), keyFile = Path.Combine(folder, "new.lsk");
			// int.Parse mirrors the command turning its text argument into the key size.
			LicenseKey newKey = LicenseKey.CreateKey(int.Parse("2048"), null);              // /g 2048 /key new.lsk
			newKey.Save(keyFile, true);

			LicenseKey privateKey = new LicenseKey(keyFile);                                // /p new.lsk
			// false writes only the public part; Location then follows the file just saved, which
			// the next line checks.
			privateKey.Save(Path.ChangeExtension(keyFile, ".plsk"), false);
			Assert.Equal("new.plsk", Path.GetFileName(privateKey.Location));
			LicenseKey publicKey = new LicenseKey(Path.Combine(folder, "new.plsk"));
			Assert.True(privateKey.HasPrivateKey);
			Assert.False(publicKey.HasPrivateKey);
			SecureLicense license = new SecureLicense();
			privateKey.SignLicense(license);
			// A signature made with the private key verifies with a key loaded from the
			// public-only file.
			Assert.Equal(VerifySignatureResult.ValidKey, publicKey.ValidateSignature(license));
		}

		[Fact]
		public void Ecs_Evb_WriteThePublicKeyOnly()
		{
			string keyPath, licPath;
			LicenseKey key = MakeFiles(out keyPath, out licPath);
			// false asks for C# text and true for Visual Basic, as the class declarations asserted
			// below show.
			string cs = key.MakeZaltaVexKeys(false), vb = key.MakeZaltaVexKeys(true);
			Assert.Contains("internal sealed class ZaltaVexKeys", cs);
			Assert.Contains("Friend NotInheritable Class ZaltaVexKeys", vb);
			Assert.Contains("keys.lsk", cs);
			foreach (string text in new[] { cs, vb })
			{
				Assert.Contains("<Modulus>", text);
				// Both outputs carry the RSA modulus but no private exponent element, so the
				// generated source holds only the public key.
				Assert.DoesNotContain("<D>", text);
			}
		}

		[Fact]
		public void Sign_And_Validate()
		{
			string keyPath, licPath;
			LicenseKey key = MakeFiles(out keyPath, out licPath);
			LicenseFile licenses = Load(licPath);                                            // /sign /license a.lic,1
			// Only license 1 is signed here; license 0 stays unsigned and encrypted.
			key.SignLicense(licenses.Licenses[1]);
			// The (string) cast picks the path overload; null saves back to the file Load read,
			// which the reload below confirms.
			licenses.Save((string)null, false, LicenseSaveType.Embedded);
			licenses = Load(licPath);
			Assert.Equal(VerifySignatureResult.NotSigned, key.ValidateSignature(licenses.Licenses[0]));
			foreach (SecureLicense license in licenses.Licenses)                             // /sign /license a.lic
				key.SignLicense(license);
			licenses.Save((string)null, false, LicenseSaveType.Embedded);

			licenses = Load(licPath);                                                        // /validate /license a.lic
			foreach (SecureLicense license in licenses.Licenses)
				Assert.Equal(VerifySignatureResult.ValidKey, key.ValidateSignature(license));

			// Changing license 1's type in the saved text after signing makes its signature no
			// longer match, so it reports Invalid.
			File.WriteAllText(licPath, File.ReadAllText(licPath).Replace("Type=\"Trial\"", "Type=\"Full\""));
			licenses = Load(licPath);
			Assert.Equal(VerifySignatureResult.Invalid, key.ValidateSignature(licenses.Licenses[1]));
		}

		[Fact]
		public void AddRes_AddsToALicenseOrTheFile()
		{
			string keyPath, licPath;
			LicenseKey key = MakeFiles(out keyPath, out licPath);
			string resource = Path.Combine(Path.GetDirectoryName(licPath), "splash.png");
			File.WriteAllBytes(resource, new byte[] { 4, 5, 6 });
			byte[] buf = File.ReadAllBytes(resource);

			LicenseFile licensesFile = Load(licPath);                                        // /addres splash.png /license a.lic,0
			SecureLicense license = licensesFile.Licenses[0];
			// License 0 is encrypted on disk, so it is decrypted before its resources change and
			// signed again so its signature still validates after the save.
			key.DecryptLicense(license);
			license.Resources.SetBinary(Path.GetFileName(resource), buf);
			key.SignLicense(license);
			licensesFile.Save(false);
			licensesFile = Load(licPath);                                                    // /addres splash.png /license a.lic
			// This second form of the command adds the resource to the file itself rather than to
			// any license.
			licensesFile.Resources.SetBinary(Path.GetFileName(resource), buf);
			licensesFile.Save(false);

			licensesFile = Load(licPath);
			Assert.Equal(buf, licensesFile.Resources["splash.png"].Data);
			Assert.Equal(buf, licensesFile.Licenses[0].Resources["splash.png"].Data);
			Assert.Equal(VerifySignatureResult.ValidKey, key.ValidateSignature(licensesFile.Licenses[0]));
			// License 1 got nothing: only the file-level resource and license 0's own copy hold
			// the data.
			Assert.Null(licensesFile.Licenses[1].Resources["splash.png"]);
		}

		[Fact]
		public void Extend_MakesACodeForTheLimit()
		{
			string keyPath, licPath;
			LicenseKey key = MakeFiles(out keyPath, out licPath);
			SecureLicense license = Load(licPath).Licenses[0];
			key.DecryptLicense(license);
			DateTime expires = DateTime.UtcNow.AddDays(int.Parse("30"));                    // /extend Time,14,30
			// Lookup by the text "Time" finds nothing; the limit is then found through the type
			// CreateLimitFromName returns for that name.
			Limit limit = license.Limits["Time"];
			Assert.Null(limit);
			limit = license.Limits[Limit.CreateLimitFromName("Time").GetType()];
			// An unknown name yields null, which the command reports instead of making a code.
			Assert.Null(Limit.CreateLimitFromName("Bogus"));                                // reported as M_MissingLimit
			string set = license.SerialNumberInfo.CharacterSet;
			// The code binds the prefix, limit id and serial; 14 is the amount and the expiry is
			// 30 days from now, matching /extend Time,14,30.
			string code = key.MakeLicenseExtension(license.SerialNumberInfo.Prefix, limit.LimitId, license.SerialNumber, 14, expires, set, ((IExtendableLimit)limit).CodeAlgorithm);

			// Kind 2 reads an extension code; the bound values must be the same prefix, limit id
			// and serial, and the first four bytes of the data hold the amount, 14.
			byte[] data = ReadCode(key, 2, code, set, CodeAlgorithm.Simple, "ZV", limit.LimitId, "ZV-1");
			Assert.Equal(14, BitConverter.ToInt32(data, 0));
			// A different serial, or a different key, makes the read return null, so the code is
			// tied to both.
			Assert.Null(ReadCode(key, 2, code, set, CodeAlgorithm.Simple, "ZV", limit.LimitId, "ZV-2"));
			Assert.Null(ReadCode(LicenseKey.CreateKey(1024, null), 2, code, set, CodeAlgorithm.Simple, "ZV", limit.LimitId, "ZV-1"));
			// Making the code again from literal values with CodeAlgorithm.Simple gives the same
			// text, so the limit's own algorithm and its lookup by LimitId agree with what was
			// used above.
			Assert.Equal(code, key.MakeLicenseExtension("ZV", license.Limits[limit.LimitId].LimitId, "ZV-1", 14, expires, set, CodeAlgorithm.Simple));
		}

		/// <summary>The /sn branch for one license: null when the seed is refused.</summary>
		static List<string> Sn(LicenseKey key, SecureLicense license, int start, int count, string[] flagNames, int[] initValue)
		{
			// Each flag name sets bit 1 << its index in FlagNames. For the Flag2 | Flag3 asserted
			// later, Silver and Bronze sit at indexes 1 and 2, giving 2 | 4. A name not in the
			// list gives IndexOf -1, and C# masks that shift count to 31.
			SerialNumberFlags flags = 0;
			if (flagNames != null)
				foreach (string flagName in flagNames)
					flags |= (SerialNumberFlags)(1 << license.SerialNumberInfo.FlagNames.IndexOf(flagName));
			SerialNumberInfo info = license.SerialNumberInfo;
			// Refuses a start below MinSeed, above MaxSeed or off the step grid: with MinSeed 10
			// and Step 5, seed 22 gives (22 - 10) % 5 = 2 and is refused. Only the start is
			// checked, not the later seeds of the batch.
			if (start < info.MinSeed || start > info.MaxSeed || (start - info.MinSeed) % info.Step != 0)
				return null;
			List<string> serials = new List<string>();
			// Seeds advance by Step, so /sn 20,3 with Step 5 makes seeds 20, 25 and 30.
			for (int x = 0, value = start; x < count; x++, value += info.Step)
				serials.Add(flagNames != null || initValue != null
					? key.MakeSerialNumber(info.Prefix, value, flags, initValue == null ? -1 : initValue[0], initValue == null ? 0 : initValue[1], -1, 0, null, info.CharacterSet, info.Algorithm)
					: key.MakeSerialNumber(info.Prefix, value, null, null, info.CharacterSet, info.Algorithm));
			return serials;
		}

		/// <summary>The /cs branch for one license.</summary>
		static string Cs(LicenseKey key, SecureLicense license, string serial, out int seed, out byte[] data)
		{
			// CheckSerialNumber returns the seed and the data stored in the serial through its out
			// parameters; the string mirrors the command's printed verdict.
			return key.CheckSerialNumber(serial, license.SerialNumberInfo.Prefix, out seed, out data, license.SerialNumberInfo.CharacterSet, license.SerialNumberInfo.Algorithm) ? "Valid" : "INVALID";
		}

		[Fact]
		public void Sn_Ucf_Ucv_MakeSerialsThatCsChecks()
		{
			string keyPath, licPath;
			LicenseKey key = MakeFiles(out keyPath, out licPath);
			SecureLicense license = Load(licPath).Licenses[0];
			key.DecryptLicense(license);
			int seed;
			byte[] data;
			List<string> serials = Sn(key, license, 20, 3, null, null);                     // /sn 20,3
			for (int i = 0; i < 3; i++)
			{
				Assert.StartsWith("ZV-", serials[i]);
				Assert.Equal("Valid", Cs(key, license, serials[i], out seed, out data));
				Assert.Equal(20 + 5 * i, seed);
				// A serial made without flags or an initial value carries no data.
				Assert.Empty(data);
			}
			string flagged = Sn(key, license, 1000, 1, new[] { "Silver", "Bronze" }, new[] { 1, 45 })[0];   // /sn 1000 /ucf Silver,Bronze /ucv 1,45
			Assert.Equal("Valid", Cs(key, license, flagged, out seed, out data));
			Assert.Equal(1000, seed);
			// Byte 0 holds the flag bits, byte 1 the first /ucv number and bytes 2 to 5 the second
			// as an Int32.
			Assert.Equal(SerialNumberFlags.Flag2 | SerialNumberFlags.Flag3, (SerialNumberFlags)data[0]);
			Assert.Equal(1, data[1]);
			Assert.Equal(45, BitConverter.ToInt32(data, 2));
			Assert.Equal(255, data[6]);
		}

		[Fact]
		public void Sn_RefusesSeedsOutsideTheRangeOrOffTheStep()
		{
			string keyPath, licPath;
			LicenseKey key = MakeFiles(out keyPath, out licPath);
			SecureLicense license = Load(licPath).Licenses[0];
			key.DecryptLicense(license);
			// 10 is accepted, while each of the bad seeds fails one of the three tests in Sn.
			Assert.NotNull(Sn(key, license, 10, 1, null, null));
			foreach (int bad in new[] { 5, 22, 1005 })
				Assert.Null(Sn(key, license, bad, 1, null, null));
		}

		[Fact]
		public void Cs_RefusesOtherKeysAndChangedCharacters()
		{
			string keyPath, licPath;
			LicenseKey key = MakeFiles(out keyPath, out licPath);
			SecureLicense license = Load(licPath).Licenses[0];
			key.DecryptLicense(license);
			string serial = Sn(key, license, 100, 1, null, null)[0];
			int seed;
			byte[] data;
			Assert.Equal("INVALID", Cs(LicenseKey.CreateKey(1024, null), license, serial, out seed, out data));
			// Character 5 is swapped for a different one (B if it was A), so exactly one character
			// changes; the next check replaces the prefix with XX instead.
			char c = serial[5];
			string changed = serial.Substring(0, 5) + (c == 'A' ? 'B' : 'A') + serial.Substring(6);
			Assert.Equal("INVALID", Cs(key, license, changed, out seed, out data));
			Assert.Equal("INVALID", Cs(key, license, "XX" + serial.Substring(2), out seed, out data));
			// read in the default character set, a serial in the license's own set does not check
			Assert.False(key.CheckSerialNumber(serial, "ZV", out seed, out data, null, CodeAlgorithm.Default));
		}

		[Fact]
		public void Mp_HashesThisMachineAndTheLicenseProfiles()
		{
			string keyPath, licPath;
			LicenseKey key = MakeFiles(out keyPath, out licPath);
			// false and true select the two forms of comparable hash, and both must pass
			// IsHashValid.
			string hash = ZaltaVex.Licensing.v3.MachineProfile.GetDefaultProfile().GetComparableHash(false);   // /mp
			Assert.True(ZaltaVex.Licensing.v3.MachineProfile.IsHashValid(hash));
			Assert.True(ZaltaVex.Licensing.v3.MachineProfile.IsHashValid(ZaltaVex.Licensing.v3.MachineProfile.GetDefaultProfile().GetComparableHash(true)));
			MachineProfileEntryType[] differences;
			// A hash compared with itself differs by 0 and lists no differing entry types.
			Assert.Equal(0, ZaltaVex.Licensing.v3.MachineProfile.CompareHash(hash, hash, false, null, out differences));
			Assert.Empty(differences);

			SecureLicense license = Load(licPath).Licenses[0];                               // /mp false,3 /license a.lic,0
			key.DecryptLicense(license);
			// Ordinal 3, the type and the LimitId all reach the same ActivationLimit object.
			ActivationLimit byOrdinal = license.Limits.FindLimitByOrdinal(3) as ActivationLimit;
			ActivationLimit byType = license.Limits[typeof(ActivationLimit)] as ActivationLimit;
			Assert.Same(byType, byOrdinal);
			Assert.Same(byType, license.Limits[byType.LimitId]);
			// Profile 0 rebuilds exactly this machine's hash; profile 1 gives a different but
			// still valid hash.
			Assert.Equal(hash, byType.Profiles[0].MakeMachineProfile().GetComparableHash(false));
			string nameOnly = byType.Profiles[1].MakeMachineProfile().GetComparableHash(false);
			Assert.True(ZaltaVex.Licensing.v3.MachineProfile.IsHashValid(nameOnly));
			Assert.NotEqual(hash, nameOnly);
			// Changing only the last character makes the hash invalid, so IsHashValid checks more
			// than which characters appear.
			Assert.False(ZaltaVex.Licensing.v3.MachineProfile.IsHashValid(nameOnly.Substring(0, nameOnly.Length - 1) + (nameOnly.EndsWith("A") ? "B" : "A")));
		}

		[Fact]
		public void Muc_MakesACodePerActivationLimit()
		{
			string keyPath, licPath;
			LicenseKey key = MakeFiles(out keyPath, out licPath);
			SecureLicense license = Load(licPath).Licenses[0];                               // /muc HASH,7,ZV-9 /license a.lic,0
			key.DecryptLicense(license);
			string hash = ZaltaVex.Licensing.v3.MachineProfile.Profile.Hash;
			// The license holds exactly one ActivationLimit, so one activation code is made.
			Limit[] limits = license.Limits.FindLimitsByType(typeof(ActivationLimit), true);
			Assert.Single(limits);
			// The 7 from the command line is read back below as the first Int32 of the code's
			// data; DateTime.MinValue is passed as the expiry.
			string code = key.MakeActivationCode(license.SerialNumberInfo.Prefix, "ZV-9", hash, int.Parse("7"), DateTime.MinValue, license.SerialNumberInfo.CharacterSet, ((ActivationLimit)limits[0]).CodeAlgorithm);
			// The code uses only capital letters, the digits 2 to 9 and dashes.
			Assert.Matches("^[A-Z2-9-]+$", code);
			// Kind 1 reads an activation code bound to prefix, serial and hash, here with an
			// explicit character set and the Default algorithm; it yields 7.
			Assert.Equal(7, BitConverter.ToInt32(ReadCode(key, 1, code, "ABCDEFGHJKLMNPQRSTUVWXYZ23456789", CodeAlgorithm.Default, "ZV", "ZV-9", hash), 0));
			// Appending a character to the hash changes the binding, so the read fails.
			Assert.Null(ReadCode(key, 1, code, "ABCDEFGHJKLMNPQRSTUVWXYZ23456789", CodeAlgorithm.Default, "ZV", "ZV-9", hash + "0"));
		}

		[Fact]
		public void CodesUseRegisteredSupportAndRefuseChanges()
		{
			LicenseKey key = LicenseKey.CreateKey(1024, null);
			int acknowledged;
			DateTime date;
			// The acknowledged count 2 and a date go into the code together with serial and
			// prefix; a null character set is passed.
			string code = key.MakeDeactivationConfirmationCode("ZV-1", "ZV", null, 2, new DateTime(2024, 3, 1));
			Assert.True(key.CheckDeactivationConfirmationCode(code, new DateTime(2024, 3, 2), "ZV-1", "ZV", null, out acknowledged, out date));
			Assert.Equal(new object[] { 2, new DateTime(2024, 3, 1) }, new object[] { acknowledged, date });
			// Checking on the day before the code's date fails and the day after passes; a
			// different serial fails whatever the date.
			Assert.False(key.CheckDeactivationConfirmationCode(code, new DateTime(2024, 2, 29), "ZV-1", "ZV", null, out acknowledged, out date));
			Assert.False(key.CheckDeactivationConfirmationCode(code, DateTime.Today, "ZV-2", "ZV", null, out acknowledged, out date));

			// Registration is global to LicenseKey, so it is undone in finally; tests run one at a
			// time, so no other test sees Custom4 meanwhile.
			LicenseKey.RegisterCodeSupport(CodeAlgorithm.Custom4, new HexCodes());
			try
			{
				// With Custom4 the serial's text comes from HexCodes, so it is lower-case hex plus
				// any dashes the key inserts.
				string serial = key.MakeSerialNumber(null, 42, null, null, null, CodeAlgorithm.Custom4);
				Assert.Matches("^[0-9a-f-]+$", serial);
				int seed;
				byte[] data;
				Assert.True(key.CheckSerialNumber(serial, null, out seed, out data, null, CodeAlgorithm.Custom4));
				Assert.Equal(42, seed);
			}
			finally
			{
				LicenseKey.ClearCodeSupport();
			}
		}

		/// <summary>
		/// A minimal ILicenseCodeSupport: bytes become lower-case hex and back, and characterSet is
		/// ignored.
		/// </summary>
		class HexCodes : ILicenseCodeSupport
		{
			public string EncodeCode(byte[] data, string characterSet) { return BitConverter.ToString(data).Replace("-", "").ToLowerInvariant(); }

			public byte[] DecodeCode(string code, string characterSet)
			{
				// Dashes are removed first, then each two characters make one byte, e.g. "0a-1f"
				// gives 0x0A, 0x1F; an odd trailing character is dropped by the integer division.
				code = code.Replace("-", "");
				byte[] data = new byte[code.Length / 2];
				for (int i = 0; i < data.Length; i++) data[i] = Convert.ToByte(code.Substring(i * 2, 2), 16);
				return data;
			}
		}
	}
}
