/*
 * Tests the licensing runtime end to end: signing and validating licenses, saving and loading
 * license files, cloning, encrypting, change events, deactivation and license assertion. MakeFile
 * builds a fresh two-license file for each test that needs one, so edits and signatures made in
 * one test never reach another. Most tests follow one order of calls: build or edit the license
 * first, sign it, then check that later edits make the signature Invalid. ProgramTests supplies
 * temp folders and the binary folder. The time zone test changes the process-wide TZ variable and
 * restores it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using ZaltaVex.Licensing.Management.v3;
using ZaltaVex.Licensing.v3;
using Xunit;

namespace Security.Tests
{
	/// <summary>The licensing runtime as the command-line manager and the editor use it.</summary>
	public class LicensingTests
	{
		/// <summary>A file of two licenses with limits, resources and values, as the editor makes them.</summary>
		internal static LicenseFile MakeFile()
		{
			// Each call returns a new file, so callers may freely sign, encrypt or change what it
			// gives them.
			LicenseFile file = new LicenseFile();
			file.ReleaseVersion = 2;
			file.Resources.SetBinary("eula.txt", new byte[] { 1, 2, 3 });
			file.EditorState["Open"] = "0";
			SecureLicense a = new SecureLicense();
			a.Username = "Ann";
			a.Organization = "Org";
			a.SerialNumber = "ZV-1";
			a.Values["Edition"] = "Pro";
			a.MetaValues["Note"] = "m";
			a.Classes.Add("App.Main");
			a.Resources.SetBinary("logo.png", new byte[] { 9, 8 });
			a.SerialNumberInfo.Prefix = "ZV";
			a.SerialNumberInfo.CharacterSet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			a.SerialNumberInfo.MinSeed = 10;
			a.SerialNumberInfo.MaxSeed = 1000;
			a.SerialNumberInfo.Step = 5;
			a.SerialNumberInfo.FlagNames.AddRange(new[] { "Gold", "Silver", "Bronze" });
			// The OrLimit is Limits[0] of license a and the TimeLimit is its Limits[0], so tests
			// reach the time limit as license.Limits[0].Limits[0].
			OrLimit or = new OrLimit();
			TimeLimit time = new TimeLimit { TimeInDays = 30, CanExtendByCode = true, CodeAlgorithm = CodeAlgorithm.Simple };
			or.Limits.Add(time);
			or.Limits.Add(new UseLimit());
			a.Limits.Add(or);
			// The ActivationLimit is Limits[1]. Its loopback server on port 1 is replaced by the
			// stub's address in the deactivation test.
			ActivationLimit act = new ActivationLimit();
			act.Servers.Add("http://127.0.0.1:1/activate");
			act.Profiles.Add(new ActivationProfile { ReferenceId = 7 });
			// This profile sits at index 1, and the round-trip test reads Profiles[1].Hardware[0]
			// to check that the hardware entry type survives saving.
			ActivationProfile named = new ActivationProfile { ReferenceId = 8, Tolerance = 1 };
			named.Hardware.Add(new MachineProfileEntry(MachineProfileEntryType.MachineName, 1, 1));
			act.Profiles.Add(named);
			a.Limits.Add(act);
			file.Licenses.Add(a);
			// The second license only sets a Trial type and a TrialLimit, and the round-trip test
			// expects IsTrial on it after loading.
			SecureLicense b = new SecureLicense();
			b.Type = "Trial";
			b.Limits.Add(new TrialLimit());
			file.Licenses.Add(b);
			return file;
		}

		[Fact]
		public void KeysSignAndValidate()
		{
			string folder = ProgramTests.NewFolder();
			string path = Path.Combine(folder, "k.lsk");
			// The tests use 1024-bit keys, because a 512-bit request throws
			// ArgumentOutOfRangeException.
			LicenseKey key = LicenseKey.CreateKey(1024, null);
			SecureLicense license = MakeFile().Licenses[0];
			// An unsigned license gives NotSigned, the signing key gives ValidKey, and an
			// unrelated fresh key gives Invalid.
			Assert.Equal(VerifySignatureResult.NotSigned, key.ValidateSignature(license));
			key.SignLicense(license);
			Assert.Equal(VerifySignatureResult.ValidKey, key.ValidateSignature(license));
			Assert.Equal(VerifySignatureResult.Invalid, LicenseKey.CreateKey(1024, null).ValidateSignature(license));

			// The file saved with false is expected to hold no private key, since signing with the
			// reloaded key fails with E_NoPrivateKey.
			key.Save(Path.Combine(folder, "k.plsk"), false);
			LicenseKey publicKey;
			using (Stream s = File.OpenRead(Path.Combine(folder, "k.plsk")))
				publicKey = new LicenseKey(s);
			Assert.Equal("E_NoPrivateKey", Assert.Throws<SecureLicenseException>(() => publicKey.SignLicense(license)).ErrorId);
			// A key without its private part also refuses to save with the private flag set.
			Assert.Throws<SecureLicenseException>(() => publicKey.Save(path, true));

			((TimeLimit)license.Limits[0].Limits[0]).TimeInDays = 31;
			// The signature covers values inside nested limits, so changing TimeInDays from 30 to
			// 31 after signing gives Invalid.
			Assert.Equal(VerifySignatureResult.Invalid, key.ValidateSignature(license));
			Assert.Throws<ArgumentOutOfRangeException>(() => LicenseKey.CreateKey(512, null));
		}

		[Fact]
		public void LicenseFileRoundTrips()
		{
			string path = Path.Combine(ProgramTests.NewFolder(), "a.lic");
			LicenseFile file = MakeFile();
			LicenseKey key = LicenseKey.CreateKey(1024, null);
			key.SignLicense(file.Licenses[0]);
			file.Save(path, false, LicenseSaveType.Normal);
			LicenseFile loaded = new LicenseFile();
			loaded.Load(path);
			Assert.Equal(LicenseLocationState.Loaded, loaded.LocationState);
			Assert.Equal(file.ToXmlString(LicenseSaveType.Normal), loaded.ToXmlString(LicenseSaveType.Normal));
			Assert.Equal(file.ToXmlString(LicenseSaveType.Normal), ((LicenseFile)loaded.Clone()).ToXmlString(LicenseSaveType.Normal));

			// Licenses can be looked up by LicenseId as well as by position.
			SecureLicense a = loaded.Licenses[file.Licenses[0].LicenseId];
			Assert.Equal(VerifySignatureResult.ValidKey, key.ValidateSignature(a));
			// The lowercase key "edition" still finds the value stored as "Edition", so value
			// lookups ignore case.
			Assert.Equal(new object[] { "Pro", "Ann", 5, "Silver" }, new object[] { a.Values["edition"], a.Username, a.SerialNumberInfo.Step, a.SerialNumberInfo.FlagNames[1] });
			Assert.Equal(new byte[] { 9, 8 }, a.Resources["logo.png"].Data);
			Assert.Equal(new byte[] { 1, 2, 3 }, loaded.Resources["eula.txt"].Data);
			// Looking up by type finds the TimeLimit even though it sits inside the OrLimit.
			TimeLimit time = (TimeLimit)a.Limits[typeof(TimeLimit)];
			Assert.Equal(30, time.TimeInDays);
			Assert.Equal(1, time.GetOrdinal());
			Assert.Equal(MachineProfileEntryType.MachineName, ((ActivationLimit)a.Limits[1]).Profiles[1].Hardware[0].Type);
			Assert.True(loaded.Licenses[1].IsTrial);

			// saved into a stream without the editor's state, and read back from it
			MemoryStream stream = new MemoryStream();
			// Saving to a stream with true leaves out the editor's state, so the loaded copy has
			// an empty EditorState and matches only the Embedded form.
			file.Save(stream, true);
			stream.Position = 0;
			LicenseFile embedded = new LicenseFile();
			embedded.Load(stream);
			Assert.Empty(embedded.EditorState);
			Assert.Equal(file.ToXmlString(LicenseSaveType.Embedded), embedded.ToXmlString(LicenseSaveType.Embedded));

			// With AutoIncrementReleaseVersion set, each save raises ReleaseVersion by one: 2
			// becomes 3.
			file.AutoIncrementReleaseVersion = true;
			file.Save(path, false, LicenseSaveType.Normal);
			Assert.Equal(3, file.ReleaseVersion);
			// Well-formed XML that is not a license file fails with E_InvalidLicenseFile and not
			// with an XML error.
			File.WriteAllText(path, "<NotALicenseFile/>");
			Assert.Equal("E_InvalidLicenseFile", Assert.Throws<SecureLicenseException>(() => new LicenseFile().Load(path)).ErrorId);
		}

		[Fact]
		public void SignedInOneTimeZoneValidInOthers()
		{
			// The old TZ value is kept so the finally block can restore it, including an unset
			// (null) value.
			string zone = Environment.GetEnvironmentVariable("TZ");
			try
			{
				SetZone("Europe/Berlin");
				LicenseFile file = MakeFile();
				// The BetaLimit and the absolute-date TimeLimit add date values, so the signature
				// still holds in other zones only if those dates are written without the local
				// offset.
				file.Licenses[0].Limits.Add(new BetaLimit());
				((TimeLimit)file.Licenses[0].Limits[typeof(TimeLimit)]).TimeLimitType = TimeLimitType.AbsoluteDate;
				LicenseKey key = LicenseKey.CreateKey(1024, null);
				key.SignLicense(file.Licenses[0]);
				string text = file.ToXmlString(LicenseSaveType.Normal);
				foreach (string other in new[] { "America/New_York", "Asia/Tokyo", "UTC" })
				{
					SetZone(other);
					LicenseFile loaded = new LicenseFile();
					loaded.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)));
					Assert.Equal(VerifySignatureResult.ValidKey, key.ValidateSignature(loaded.Licenses[0]));
				}
			}
			finally
			{
				SetZone(zone);
			}
		}

		static void SetZone(string zone)
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			// TimeZoneInfo caches the local zone, and clearing it makes the next date conversion
			// read the new TZ value.
			TimeZoneInfo.ClearCachedData();
		}

		[Fact]
		public void ScriptPropertiesAndUpgradeSerialRulesAreClonedAndSigned()
		{
			SecureLicense license = MakeFile().Licenses[0];
			ScriptLimit script = new ScriptLimit();
			script.Properties["Edition"] = "Pro";
			UpgradeLimit upgrade = new UpgradeLimit();
			upgrade.SerialNumberInfo.Prefix = "OLD";
			upgrade.SerialNumberInfo.MinSeed = 5;
			license.Limits.Add(script);
			license.Limits.Add(upgrade);
			// Clone copies script properties and the upgrade's serial number rules.
			Assert.Equal("Pro", ((ScriptLimit)script.Clone()).Properties["Edition"]);
			UpgradeLimit clone = (UpgradeLimit)upgrade.Clone();
			Assert.Equal(new object[] { "OLD", 5 }, new object[] { clone.SerialNumberInfo.Prefix, clone.SerialNumberInfo.MinSeed });
			LicenseKey key = LicenseKey.CreateKey(1024, null);
			key.SignLicense(license);
			// Script properties are signed, so changing one after signing gives Invalid.
			script.Properties["Edition"] = "Std";
			Assert.Equal(VerifySignatureResult.Invalid, key.ValidateSignature(license));
		}

		[Fact]
		public void EncryptedLicenseStaysOpaqueUntilDecrypted()
		{
			LicenseFile file = MakeFile();
			SecureLicense license = file.Licenses[0];
			LicenseKey key = LicenseKey.CreateKey(1024, null);
			key.SignLicense(license);
			// Encrypting comes after signing, and the signature stays valid on the encrypted form.
			// While the license is encrypted its limits are empty and its values return null.
			key.EncryptLicense(license);
			Assert.True(license.IsStillEncrypted);
			Assert.Empty(license.Limits);
			LicenseFile loaded = new LicenseFile();
			loaded.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(file.ToXmlString(LicenseSaveType.Normal))));
			license = loaded.Licenses[0];
			Assert.DoesNotContain("Edition", file.ToXmlString(LicenseSaveType.Normal));
			Assert.True(license.IsStillEncrypted);
			Assert.Null(license.Values["Edition"]);
			Assert.Equal(VerifySignatureResult.ValidKey, key.ValidateSignature(license));

			LicenseKey other = LicenseKey.CreateKey(1024, null);
			// A different key cannot decrypt the license and does not validate it. Only the
			// signing key restores Values and Limits.
			Assert.Equal("E_CannotDecrypt", Assert.Throws<SecureLicenseException>(() => other.DecryptLicense(license)).ErrorId);
			Assert.NotEqual(VerifySignatureResult.ValidKey, other.ValidateSignature(license));
			key.DecryptLicense(license);
			Assert.False(license.IsStillEncrypted);
			Assert.Equal("Pro", license.Values["Edition"]);
			Assert.Equal(30, ((TimeLimit)license.Limits[typeof(TimeLimit)]).TimeInDays);
		}

		[Fact]
		public void ChangesBubbleToTheFile()
		{
			LicenseFile file = MakeFile();
			SecureLicense license = file.Licenses[0];
			Limit or = license.Limits[0];
			TimeLimit time = (TimeLimit)or.Limits[0];
			ChangeEventArgs seen = null;
			// The handler keeps only the last event. Each event names the changed property or
			// collection, the element, and the path from the license down to that element.
			file.Changed += (s, e) => seen = e;

			time.ExtensionAmount = 5;
			Assert.Equal("ExtensionAmount", seen.Name);
			Assert.Same(time, seen.Element);
			Assert.Equal(new object[] { license, or, time }, seen.BubbleStack.ToArray());

			ActivationLimit act = (ActivationLimit)license.Limits[1];
			ActivationProfile profile = new ActivationProfile();
			act.Profiles.Add(profile);
			Assert.Equal("Profiles", seen.Name);
			Assert.Same(profile, seen.CollectionItem);
			Assert.Equal(System.ComponentModel.CollectionChangeAction.Add, seen.CollectionAction);
			// a profile cleared away no longer reports its changes
			act.Profiles.Clear();
			seen = null;
			profile.Tolerance = 3;
			Assert.Null(seen);

			// Removing the license reports it as the collection item and detaches its whole tree,
			// so edits to its TimeLimit no longer reach the file.
			file.Licenses.Remove(license);
			Assert.Same(license, seen.CollectionItem);
			seen = null;
			time.Time = 1;
			Assert.Null(seen);
		}

		[Fact]
		public void DeactivateAsksTheActivationServersAndGivesTheirAnswer()
		{
			// Binding to port 0 gets a free port from the system. The listener is stopped at once
			// so the stub process can bind that port.
			System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			free.Start();
			string server = "http://127.0.0.1:" + ((System.Net.IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			SecureLicense license = MakeFile().Licenses[0];
			((ActivationLimit)license.Limits[typeof(ActivationLimit)]).Servers[0] = server + "activate";
			// The stub runs under mono and gets the port as an argument. Reading its "Listening"
			// line first ensures requests are sent only once it is ready.
			using (System.Diagnostics.Process stub = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(ProgramTests.Bin, "LicenseServerStub.exe") + "\" " + new Uri(server).Port + " 30") { UseShellExecute = false, RedirectStandardOutput = true }))
				try
				{
					Assert.Equal("Listening", stub.StandardOutput.ReadLine());
					// With a null server, Deactivate posts to the ActivationLimit's server. With a
					// given URL, it posts there. The stub refuses both requests, so each call
					// returns false and the stub logs the URL it received.
					Assert.False(SecureLicenseManager.Deactivate(license, null, typeof(LicenseKey), null));
					Assert.Equal("Refused POST " + server + "activate", stub.StandardOutput.ReadLine());
					Assert.False(SecureLicenseManager.Deactivate(license, null, typeof(LicenseKey), server + "given"));
					Assert.Equal("Refused POST " + server + "given", stub.StandardOutput.ReadLine());
				}
				finally { if (!stub.HasExited) stub.Kill(); }
		}

		[Fact]
		public void AssertLicenseRefuses()
		{
			// A null type fails with E_NoLicense, and the exception is also a
			// System.ComponentModel.LicenseException.
			SecureLicenseException ex = Assert.Throws<SecureLicenseException>(() => LicenseKey.AssertLicense(null));
			Assert.IsAssignableFrom<System.ComponentModel.LicenseException>(ex);
			Assert.Equal("E_NoLicense", ex.ErrorId);
			// For this test type with true passed, AssertLicense returns null instead of throwing.
			Assert.Null(LicenseKey.AssertLicense(typeof(LicensingTests), true));
		}
	}
}
