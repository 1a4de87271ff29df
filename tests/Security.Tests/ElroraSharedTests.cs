/*
 * Tests Elrora.Shared: SettingsManager over XML, registry and app.config sources; CryptUtility and
 * SecurePackage; type, version and assembly-name parsing; ObjectMapper, CollectionMapper and
 * WithEventsCollection; MessageBoxEx; and ExceptionManager with ApplicationInstance. Each
 * SettingsTests instance gets a GUID-named temp folder and registry key, removed in Dispose, and
 * CreateManager builds a manager from an XML schema whose Source element each test supplies. Tests
 * that show windows run real forms and raise events or click buttons from Shown handlers. The
 * app.config test reads its section in a separate AppDomain through ConfigReader, because the
 * domain's configuration file is set when the domain is created.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Elrora.Shared;
using Microsoft.Win32;
using Xunit;

namespace Security.Tests
{
	/// <summary>Settings through SettingsManager: XML, registry and app.config sources, encrypted values.</summary>
	public class SettingsTests : IDisposable
	{
		readonly string _folder;
		readonly string _registryPath;

		public SettingsTests()
		{
			// GUIDs in the folder and key names keep each test instance apart from the others and
			// from earlier runs.
			_folder = Path.Combine(Path.GetTempPath(), "elrora-settings-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(_folder);
			_registryPath = @"Software\ElroraTests\" + Guid.NewGuid().ToString("N");
		}

		public void Dispose()
		{
			// Cleanup errors are swallowed, so a missing key or a locked file cannot fail a test
			// that has already passed.
			try { Directory.Delete(_folder, true); } catch { }
			try { Registry.CurrentUser.DeleteSubKeyTree(_registryPath); } catch { }
		}

		SettingsManager CreateManager(string sources)
		{
			// The caller's Source element comes first, followed by App with: defaulted scalars; a
			// TriBool with no default; a key value that secret names as its encryption key through
			// setting::App\@key; a Byte[] with a Base64 default; a multiple Folder element; and
			// Item elements keyed by id.
			string schema = @"<Schema>" + sources + @"
  <Element name='App'>
    <Value name='name' type='String' default='none' />
    <Value name='count' type='Int32' default='3' />
    <Value name='flag' type='TriBool' />
    <Value name='key' type='String' default='a-secret-key' />
    <Value name='secret' type='String' encryptionType='TripleDES' encryptionKey='setting::App\@key' />
    <Value name='blob' type='Byte[]' default='AQID' />
    <Element name='Folder' multiple='true' type='String' />
    <Element name='Item' multiple='true' key='id'>
      <Value name='id' type='String' />
      <Value name='path' type='String' />
    </Element>
  </Element>
</Schema>";
			// RootFolder is what [ApplicationFolder] in the source paths resolves to, so every
			// settings file lands in the test folder.
			SettingsManager manager = new SettingsManager(typeof(SettingsTests).Assembly, true);
			manager.RootFolder = _folder;
			// Single quotes become double quotes across the whole text, so the sources passed in
			// can use single quotes too.
			using (XmlTextReader reader = new XmlTextReader(new StringReader(schema.Replace('\'', '"'))))
				manager.Schema.ReadFromXml(reader);
			return manager;
		}

		[Fact]
		public void XmlSourceReadsDefaultsAndWritesValues()
		{
			// The sub folder does not exist yet; the first write creates it along with the file.
			SettingsManager m = CreateManager("<Source type='Xml' path='[ApplicationFolder]\\sub\\test.settings' isolation='User' />");
			Assert.Equal("none", m.GetSetting("App\\@name", null));
			Assert.Equal(3, m.GetSetting("App\\@count", null));
			// A byte array's default is Base64, read and written back as such.
			Assert.Equal(new byte[] { 1, 2, 3 }, m.GetSetting("App\\@blob", null));
			StringWriter schemaText = new StringWriter();
			using (XmlTextWriter writer = new XmlTextWriter(schemaText))
				m.Schema.WriteToXml(writer);
			Assert.Contains("default=\"AQID\"", schemaText.ToString());
			// [VersionFull] resolves from the test assembly's version, which is 0.0.0.0.
			Assert.Equal("0.0.0.0", m.ReplaceVariables("[VersionFull]"));

			Assert.True(m.SetSetting("App\\@name", null, "written", true));
			Assert.True(m.SetSetting("App\\@count", null, 42, true));
			Assert.True(m.SetSetting("App\\@flag", null, TriBool.True, true));
			// A multiple element takes a string array, and its order is kept when read back.
			Assert.True(m.SetSetting("App\\Folder", null, new string[] { "/x", "/y" }, true));

			string file = Path.Combine(Path.Combine(_folder, "sub"), "test.settings");
			Assert.True(File.Exists(file));
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			// Scalar values are stored as attributes of Settings/App, and the Int32 as the text
			// 42.
			Assert.Equal("written", doc.SelectSingleNode("Settings/App/@name").Value);
			Assert.Equal("42", doc.SelectSingleNode("Settings/App/@count").Value);

			// A fresh manager reads what the first one wrote.
			SettingsManager m2 = CreateManager("<Source type='Xml' path='[ApplicationFolder]\\sub\\test.settings' isolation='User' />");
			Assert.Equal("written", m2.GetSetting("App\\@name", null));
			Assert.Equal(42, m2.GetSetting("App\\@count", null));
			// A fresh manager converts the stored text back into the schema's types: Int32,
			// TriBool and the string array.
			Assert.Equal(TriBool.True, m2.GetSetting("App\\@flag", null));
			Assert.Equal(new string[] { "/x", "/y" }, m2.GetSetting("App\\Folder", null));
		}

		[Fact]
		public void XmlSourceMergesIncludesAndFollowsChanges()
		{
			string file = Path.Combine(_folder, "main.settings");
			string include = Path.Combine(_folder, "inc.settings");
			// The include is given relative to the main file, and its App content merges into the
			// main file's App element.
			File.WriteAllText(file, "<Settings><App count='5' _include='inc.settings' /></Settings>");
			File.WriteAllText(include, "<App><!-- shared --><Item id='one' path='/inc' /></App>");
			string source = "<Source type='Xml' path='[ApplicationFolder]\\main.settings' isolation='User' monitor='true' />";
			SettingsManager m = CreateManager(source);
			// With monitor='true', SourceChanged fires when the file changes, including after this
			// manager's own saves.
			AutoResetEvent changed = new AutoResetEvent(false);
			m.SourceChanged += delegate { changed.Set(); };
			// The second argument selects the Item element whose id is one.
			Assert.Equal("/inc", m.GetSetting("App\\Item\\@path", "one"));
			Assert.Equal(5, m.GetSetting("App\\@count", null));

			// The included item is not written into the main file.
			Assert.True(m.SetSetting("App\\@count", null, 6, true));
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			// Only the main file's own content is written back; the merged Item stays in the
			// include.
			Assert.Null(doc.SelectSingleNode("Settings/App/Item"));

			// The save changed the file; the next save of the cached value goes to the reloaded one.
			Assert.True(changed.WaitOne(10000));
			Assert.True(m.SetSetting("App\\@count", null, 7, true));
			SettingsManager m2 = CreateManager(source);
			Assert.Equal(7, m2.GetSetting("App\\@count", null));
			// The fresh manager reads the last value saved and still merges the include.
			Assert.Equal("/inc", m2.GetSetting("App\\Item\\@path", "one"));

			// A half-written include is left out of a quiet save.
			File.WriteAllText(include, "<App><Item id='one'");
			// The include is now broken XML, yet a new manager's quiet save succeeds and writes
			// the main file.
			Assert.True(CreateManager(source).SetSetting("App\\@name", null, "quiet", false));
			doc.Load(file);
			Assert.Equal("quiet", doc.SelectSingleNode("Settings/App/@name").Value);
		}

		[Fact]
		public void EncryptedValuesAreStoredEncrypted()
		{
			SettingsManager m = CreateManager("<Source type='Xml' path='[ApplicationFolder]\\enc.settings' isolation='User' />");
			Assert.True(m.SetSetting("App\\@secret", null, "the password", true));

			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(_folder, "enc.settings"));
			string stored = doc.SelectSingleNode("Settings/App/@secret").Value;
			Assert.NotEqual("the password", stored);
			// The stored text decrypts with the default of App\@key under TripleDES, which shows
			// the encryptionKey reference was followed.
			Assert.Equal("the password", CryptUtility.Decrypt(stored, "a-secret-key", "TripleDES"));

			SettingsManager m2 = CreateManager("<Source type='Xml' path='[ApplicationFolder]\\enc.settings' isolation='User' />");
			Assert.Equal("the password", m2.GetSetting("App\\@secret", null));
		}

		[Fact]
		public void KeyedElementsCanBeListedAndRemoved()
		{
			SettingsManager m = CreateManager("<Source type='Xml' path='[ApplicationFolder]\\keys.settings' isolation='User' />");
			// Writing a value under a new key creates an Item element with that id; GetKeys lists
			// the ids in the order they were written.
			Assert.True(m.SetSetting("App\\Item\\@path", "one", "/a", true));
			Assert.True(m.SetSetting("App\\Item\\@path", "two", "/b", true));
			string[] keys = m.GetKeys("App\\Item");
			Assert.Equal(new string[] { "one", "two" }, keys);
			Assert.Equal("/b", m.GetSetting("App\\Item\\@path", "two"));

			// A null value for a keyed element removes that element, and a fresh manager no longer
			// lists it.
			Assert.True(m.SetSetting("App\\Item", "one", null, true));
			SettingsManager m2 = CreateManager("<Source type='Xml' path='[ApplicationFolder]\\keys.settings' isolation='User' />");
			Assert.Equal(new string[] { "two" }, m2.GetKeys("App\\Item"));
		}

		[Fact]
		public void RegistrySourceReadsAndWrites()
		{
			// HKCU\ selects the current user's hive; the App element becomes a subkey, and its
			// values become registry values.
			string source = "<Source type='Registry' path='HKCU\\" + _registryPath + "' isolation='User' />";
			SettingsManager m = CreateManager(source);
			Assert.Equal("none", m.GetSetting("App\\@name", null));
			Assert.True(m.SetSetting("App\\@name", null, "in the registry", true));
			Assert.True(m.SetSetting("App\\@secret", null, "hidden", true));

			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_registryPath + "\\App"))
			{
				Assert.NotNull(key);
				Assert.Equal("in the registry", key.GetValue("name"));
				// Encrypted values are also stored encrypted in the registry.
				Assert.NotEqual("hidden", key.GetValue("secret"));
			}

			SettingsManager m2 = CreateManager(source);
			Assert.Equal("in the registry", m2.GetSetting("App\\@name", null));
			Assert.Equal("hidden", m2.GetSetting("App\\@secret", null));
		}

		[Fact]
		public void AppConfigSourceReadsASectionAndIsReadOnly()
		{
			// The section handler is given the section's XML, as the configuration system does.
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<elroraTests><App name='from config' count='7' /></elroraTests>");
			// The handler returns the section node it is given as the section object.
			object section = ((System.Configuration.IConfigurationSectionHandler)new AppConfigSettings()).Create(null, null, doc.DocumentElement);
			Assert.Same(doc.DocumentElement, section);

			string config = Path.Combine(_folder, "test.config");
			File.WriteAllText(config, @"<?xml version='1.0'?>
<configuration>
  <configSections>
    <section name='elroraTests' type='Elrora.Shared.AppConfigSettings, Elrora.Shared' />
  </configSections>
  <elroraTests>
    <App name='from config' count='7' />
  </elroraTests>
</configuration>".Replace('\'', '"'));

			// Elrora.Shared has to load in the new domain, so its application base is the test
			// assembly's folder.
			AppDomainSetup setup = new AppDomainSetup();
			// The folder the test assembly was built to, which also holds Elrora.Shared.
			setup.ApplicationBase = Path.GetDirectoryName(new Uri(typeof(ConfigReader).Assembly.CodeBase).LocalPath);
			setup.ConfigurationFile = config;
			AppDomain domain = AppDomain.CreateDomain("config-test", null, setup);
			try
			{
				// Unwrapping gives a proxy, so Read runs in the new domain with that domain's
				// configuration file and returns plain strings.
				ConfigReader reader = (ConfigReader)domain.CreateInstanceAndUnwrap(typeof(ConfigReader).Assembly.FullName, typeof(ConfigReader).FullName);
				string[] result = reader.Read(_folder);
				Assert.Equal("from config", result[0]);
				Assert.Equal("7", result[1]);
				Assert.Equal("True", result[2]);
			}
			finally
			{
				// Unloading in finally releases the domain even when an assertion fails.
				AppDomain.Unload(domain);
			}
		}

		public class ConfigReader : MarshalByRefObject
		{
			/// <summary>
			/// Builds a manager over the elroraTests section, then tries a write. A
			/// SettingsException marks the source read-only; a write that returns without throwing
			/// leaves readOnly false, and the caller's "True" check then fails.
			/// </summary>
			public string[] Read(string folder)
			{
				SettingsManager m = new SettingsManager(typeof(ConfigReader).Assembly, true);
				m.RootFolder = folder;
				string schema = "<Schema><Source type='AppConfig' path='elroraTests' isolation='Config' /><Element name='App'><Value name='name' type='String' /><Value name='count' type='Int32' /></Element></Schema>";
				using (XmlTextReader r = new XmlTextReader(new StringReader(schema.Replace('\'', '"'))))
					m.Schema.ReadFromXml(r);
				bool readOnly = false;
				try
				{
					m.SetSetting("App\\@name", null, "changed", true);
				}
				catch (SettingsException)
				{
					readOnly = true;
				}
				// The values come back as strings across the domain boundary: the name, the count
				// as "7", and the flag as "True" or "False".
				return new string[] { m.GetSetting("App\\@name", null) as string, Convert.ToString(m.GetSetting("App\\@count", null)), readOnly.ToString() };
			}
		}

		[Fact]
		public void UnknownSettingsRaiseSettingsException()
		{
			SettingsManager m = CreateManager("<Source type='Xml' path='[ApplicationFolder]\\x.settings' isolation='User' />");
			// An unknown path throws instead of returning null, with an ErrorId and a message
			// naming the unknown element.
			SettingsException ex = Assert.Throws<SettingsException>(() => m.GetSetting("Nope\\@thing", null));
			Assert.Contains("Nope", ex.Message);
			Assert.Equal("E_SettingsUnknownSetting", ex.ErrorId);
		}

		[Fact]
		public void ElroraSharedSettingsSchemaIsEmbedded()
		{
			// Elrora.Shared's own assembly carries a schema that defines Shared\@logFolder with a
			// false default.
			SettingsManager m = new SettingsManager(typeof(SettingsManager).Assembly, true);
			Assert.NotNull(m.Schema.FindSchemaObject("Shared\\@logFolder"));
			Assert.Equal(false, m.GetSetting("Shared\\@logFolder", null));
		}
	}

	public class PackageAndCryptTests
	{
		[Fact]
		public void CryptUtilityRoundTrips()
		{
			// The two-argument overloads use a default algorithm, and the same key decrypts the
			// text.
			string enc = CryptUtility.Encrypt("Hello, world", "some key");
			Assert.NotEqual("Hello, world", enc);
			Assert.Equal("Hello, world", CryptUtility.Decrypt(enc, "some key"));
			byte[] data = Encoding.UTF8.GetBytes("bytes here");
			byte[] encBytes = CryptUtility.Encrypt(data, "k2", "TripleDES");
			Assert.Equal(data, CryptUtility.Decrypt(encBytes, "k2", "TripleDES"));
			// With the algorithm "none", the text is returned unchanged.
			Assert.Equal("plain", CryptUtility.Encrypt("plain", "k", "none"));
		}

		[Fact]
		public void SecurePackageSavesAndLoadsEncryptedCompressedFiles()
		{
			string folder = Path.Combine(Path.GetTempPath(), "elrora-pkg-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				string source = Path.Combine(folder, "source.txt");
				// Long runs of one character compress well, so the saved package is smaller than
				// the data it holds.
				File.WriteAllText(source, new string('a', 5000));

				SecurePackage package = new SecurePackage();
				SecurePackageFile f1 = new SecurePackageFile();
				f1.Path = "docs/readme.txt";
				// The data alone is over 4000 bytes, so a package file under 4000 bytes shows
				// compression took place.
				f1.Data = Encoding.UTF8.GetBytes(new string('x', 4000) + "end");
				f1.Properties["Kind"] = "text";
				package.Files.Add(f1);
				package.Files.Add(source).IncludeFullSourcePath = false;

				string path = Path.Combine(folder, "test.pkg");
				package.Save(path, "password");
				Assert.True(f1.IsCompressed);
				Assert.True(f1.IsEncrypted);
				Assert.True(new FileInfo(path).Length < 4000);

				SecurePackage loaded = new SecurePackage();
				loaded.Load(path, "password");
				Assert.Equal(2, loaded.Files.Count);
				SecurePackageFile l1 = loaded.Files["docs/readme.txt"];
				Assert.NotNull(l1);
				Assert.Equal(new string('x', 4000) + "end", Encoding.UTF8.GetString(l1.Data));
				Assert.Equal("text", l1.Properties["Kind"]);
				Assert.Equal(new string('a', 5000), Encoding.UTF8.GetString(loaded.Files["source.txt"].Data));

				SecurePackage wrong = new SecurePackage();
				// Loading without the password still lists the entries, but their data stays
				// encrypted.
				wrong.Load(path);
				Assert.True(wrong.Files[0].IsEncrypted);

				string outFolder = Path.Combine(folder, "out");
				loaded.Expand(outFolder);
				// Expand recreates the entry's folder path under the output folder.
				Assert.True(File.Exists(Path.Combine(Path.Combine(outFolder, "docs"), "readme.txt")));

				// Files in top-level folders whose names share a start keep their folders under the root.
				SecurePackage rooted = new SecurePackage();
				// The two top-level folders share the start /app. After loading, the leading slash
				// is gone and each entry keeps its own folder.
				foreach (string name in new[] { "/app/one.txt", "/application/two.txt" })
				{
					SecurePackageFile file = new SecurePackageFile();
					file.Path = name;
					file.Data = new byte[] { 1 };
					rooted.Files.Add(file);
				}
				rooted.Save(path, "password");
				loaded = new SecurePackage();
				loaded.Load(path, "password");
				Assert.Equal("app/one.txt", loaded.Files[0].Path);
				Assert.Equal("application/two.txt", loaded.Files[1].Path);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}

	public class TypeAndVersionTests
	{
		[Fact]
		public void FindTypeResolvesShortAndQualifiedNames()
		{
			// A short name is searched in the namespace given; the array suffix and the C# keyword
			// bool also resolve.
			Assert.Equal(typeof(int), TypeHelper.FindType("Int32", false, "System"));
			Assert.Equal(typeof(string[]), TypeHelper.FindType("String[]", false, "System"));
			Assert.Equal(typeof(TriBool), TypeHelper.FindType("TriBool", false, "Elrora.Shared"));
			Assert.Equal(typeof(SettingsManager), TypeHelper.FindType("Elrora.Shared.SettingsManager, Elrora.Shared", true));
			Assert.Equal(typeof(bool), TypeHelper.FindType("bool", true));
			Assert.Null(TypeHelper.FindType("No.Such.Type", false));
			// With the throw flag set, an unknown name throws TypeLoadException; without it,
			// FindType returns null.
			Assert.Throws<TypeLoadException>(() => TypeHelper.FindType("No.Such.Type", true));
			// The name keeps the type and assembly names but drops version, culture and key token.
			Assert.Equal("Elrora.Shared.TriBool, Elrora.Shared", TypeHelper.GetNonVersionedAssemblyQualifiedName(typeof(TriBool)));
		}

		[Fact]
		public void VersionsParseAndFormat()
		{
			// The label is the text after the numbers, and 3.2 compares greater than 3.1.1520.7.
			ParsedVersion v = new ParsedVersion("3.1.1520.7 Beta 2");
			Assert.Equal(3, v.Major);
			Assert.Equal(1, v.Minor);
			Assert.Equal("Beta 2", v.Label);
			Assert.Equal("3.1", v.ToString("M.m"));
			Assert.Equal("3.1.1520.7 Beta 2", v.ToString("f"));
			Assert.True(new ParsedVersion("3.2").CompareTo(v) > 0);
			Assert.Equal("1.0", new ParsedVersion(new Version(1, 0)).ToString());
			Assert.NotNull(TypeHelper.GetAssemblyVersion(typeof(TypeHelper).Assembly));
		}

		[Fact]
		public void AssemblyNamesParse()
		{
			ParsedAssemblyName n = new ParsedAssemblyName("Elrora.Shared, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null");
			Assert.Equal("Elrora.Shared", n.Name);
			Assert.Equal(new Version(2, 0, 0, 0), n.Version);
			Assert.Null(n.PublicKeyToken);
			Assert.Equal("Elrora.Shared, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null", n.MakeFullName());
			// A path yields the file name without its extension; a bare name gives no version.
			Assert.Equal("Tool", new ParsedAssemblyName(@"C:\bin\Tool.dll").Name);
			Assert.Null(new ParsedAssemblyName("Tool").Version);
		}

		[Fact]
		public void FriendlyNamesAndStrings()
		{
			// Words are split at capitals, and true capitalises every word; a run of capitals such
			// as URL stays one word.
			Assert.Equal("Require Admin On First Run", Toolbox.MakeFriendlyName("RequireAdminOnFirstRun", true));
			Assert.Equal("Require admin on first run", Toolbox.MakeFriendlyName("RequireAdminOnFirstRun", false));
			Assert.Equal("URL Path", Toolbox.MakeFriendlyName("URLPath", true));
			// Strings are read from resources named Elrora.Shared.v2 in TypeHelper's assembly. A
			// missing key gives null, or the key itself when the flag is true. Extra arguments are
			// formatted into the string.
			StaticResources sr = new StaticResources("Elrora.Shared.v2", typeof(TypeHelper).Assembly);
			Assert.Equal("Error", sr.GetString("T_Error", false));
			Assert.Null(sr.GetString("No_Such_String", false));
			Assert.Equal("No_Such_String", sr.GetString("No_Such_String", true));
			Assert.Contains("int", sr.GetString("E_ObjectBindConvertFailed", true, "string", "int", "Parse"));
		}
	}

	/// <summary>ObjectMapper and CollectionMapper binding properties to controls and back.</summary>
	public class MapperTests
	{
		/// <summary>
		/// The defaults are what a freshly mapped form shows.
		/// </summary>
		public class Person
		{
			string _name = "Ann";
			int _age = 30;
			public string Name { get { return _name; } set { _name = value; } }
			public int Age { get { return _age; } set { _age = value; } }
		}

		[Fact]
		public void ObjectMapperBindsAndCommitsWithValidation()
		{
			using (Form form = new Form())
			{
				TextBox name = new TextBox();
				TextBox age = new TextBox();
				form.Controls.Add(name);
				form.Controls.Add(age);
				form.Show();
				try
				{
					Person p = new Person();
					ObjectMapper mapper = new ObjectMapper();
					// Each mapping joins a control, a property of the mapped object and the
					// control property that shows it.
					mapper.AddMapping(name, "Name", "Text", null);
					mapper.AddMapping(age, "Age", "Text", null);
					ArrayList errors = new ArrayList();
					// Only events that carry an Error are recorded, so the count below counts
					// refusals and conversion failures.
					mapper.DataError += delegate(object s, DataEventArgs e) { if (e.Error != null) errors.Add(e); };
					// Setting Error in the validation handler refuses a negative age before it is
					// written.
					mapper.DataValidation += delegate(object s, DataEventArgs e)
					{
						if (e.Property == "Age" && (int)e.Value < 0)
							e.Error = new ArgumentException("Age cannot be negative.");
					};
					// The object is wrapped in GenericDataChangeWrapper, and setting
					// ObjectInstance fills the controls from it.
					mapper.ObjectInstance = new GenericDataChangeWrapper(p);

					Assert.Equal("Ann", name.Text);
					Assert.Equal("30", age.Text);

					// Typing and validating commits the value to the object.
					name.Text = "Bob";
					// The mapper commits on Validating, so raising it here commits the typed text
					// without moving focus.
					ValidateControl(name);
					Assert.Equal("Bob", p.Name);

					age.Text = "41";
					ValidateControl(age);
					Assert.Equal(41, p.Age);

					// A refused value is reported and not written.
					age.Text = "-5";
					// A refused value cancels Validating, so ValidateControl returns false and the
					// object keeps 41.
					Assert.False(ValidateControl(age));
					Assert.Equal(41, p.Age);
					Assert.Single(errors);
					Assert.Equal("Age cannot be negative.", ((DataEventArgs)errors[0]).Error.Message);

					// Text that is not a number is a conversion error.
					age.Text = "abc";
					// Text that fails conversion is also reported through DataError, bringing the
					// count to 2.
					Assert.False(ValidateControl(age));
					Assert.Equal(41, p.Age);
					Assert.Equal(2, errors.Count);

					// Releasing the wrapper disposes it.
					mapper.ObjectInstance = null;
				}
				finally
				{
					form.Close();
				}
			}
		}

		/// <summary>Raises Validating as the focus change would, returning false when it was cancelled.</summary>
		static bool ValidateControl(Control control)
		{
			// OnValidating is protected, so it is reached by reflection, and Cancel is read back
			// from the event args passed in.
			MethodInfo onValidating = typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic);
			CancelEventArgs e = new CancelEventArgs();
			onValidating.Invoke(control, new object[] { e });
			return !e.Cancel;
		}

		[Fact]
		public void CollectionMapperShowsAndEditsRows()
		{
			CollectionMapper mapper = new CollectionMapper();
			// Rows are Person objects wrapped in GenericDataChangeWrapper. Name keeps its source
			// property's name, Years shows Age, and Adult is a virtual Boolean with no source.
			mapper.CollectionType = typeof(Person);
			mapper.WrapperType = typeof(GenericDataChangeWrapper);
			CollectionMapper.MappedProperty nameProp = new CollectionMapper.MappedProperty();
			nameProp.SourceProperty = "Name";
			CollectionMapper.MappedProperty ageProp = new CollectionMapper.MappedProperty();
			ageProp.Name = "Years";
			ageProp.SourceProperty = "Age";
			CollectionMapper.MappedProperty adult = new CollectionMapper.MappedProperty();
			adult.Name = "Adult";
			adult.VirtualType = "System.Boolean";
			mapper.Properties.AddRange(new CollectionMapper.MappedProperty[] { nameProp, ageProp, adult });

			// The virtual column gets its value from this handler, which computes it from the
			// row's Age and sets Handled.
			mapper.GetValue += delegate(object s, CollectionMapperEventArgs e)
			{
				if (e.Property == "Adult")
				{
					e.Value = ((Person)e.Instance).Age >= 18;
					e.Handled = true;
				}
			};
			// A CancelReason refuses the value: SetValue throws ElroraException, Age keeps its
			// value, and the reason is reported through IDataErrorInfo.
			mapper.Validate += delegate(object s, CollectionMapperEventArgs e)
			{
				if (e.Property == "Years" && (int)e.Value < 0)
					e.CancelReason = "No negative ages.";
			};

			ArrayList people = new ArrayList();
			people.Add(new Person());
			// The mapper enumerates one row per mapped item.
			mapper.MapCollection(people);
			Assert.Single(mapper);

			PropertyDescriptorCollection props = ((ITypedList)mapper).GetItemProperties(null);
			Assert.Equal(3, props.Count);
			// Years takes int from Age, and Adult takes bool from its VirtualType.
			Assert.Equal(typeof(int), props["Years"].PropertyType);
			Assert.Equal(typeof(bool), props["Adult"].PropertyType);

			object row = mapper[0];
			Assert.Equal("Ann", props["Name"].GetValue(row));
			Assert.Equal(true, props["Adult"].GetValue(row));

			// The string "12" is converted to int and written to the Person, and Adult is then
			// recomputed as false.
			props["Years"].SetValue(row, "12");
			Assert.Equal(12, ((Person)people[0]).Age);
			Assert.Equal(false, props["Adult"].GetValue(row));

			Assert.Throws<ElroraException>(() => props["Years"].SetValue(row, -1));
			Assert.Equal(12, ((Person)people[0]).Age);
			Assert.Equal("No negative ages.", ((IDataErrorInfo)row)["Years"]);

			// A new row goes into the mapped list, and array rows use their elements for virtual columns.
			object added = ((IBindingList)mapper).AddNew();
			Assert.True(mapper.IsNew(added));
			Assert.Equal(2, people.Count);
			Assert.Same(people[1], mapper.GetRealObject(added));
			mapper.Remove(people[1]);
			Assert.Single(people);

			// Without a CollectionType, rows that are arrays map their virtual columns to elements
			// by position: Key to index 0 and Value to index 1. SetValue writes into the array
			// itself.
			CollectionMapper arrays = new CollectionMapper();
			CollectionMapper.MappedProperty c0 = new CollectionMapper.MappedProperty();
			c0.Name = "Key";
			c0.VirtualType = "System.String";
			CollectionMapper.MappedProperty c1 = new CollectionMapper.MappedProperty();
			c1.Name = "Value";
			c1.VirtualType = "System.String";
			arrays.Properties.AddRange(new CollectionMapper.MappedProperty[] { c0, c1 });
			string[] entry = new string[] { "k", "v" };
			arrays.Add(entry);
			PropertyDescriptorCollection aprops = ((ITypedList)arrays).GetItemProperties(null);
			Assert.Equal("v", aprops["Value"].GetValue(arrays[0]));
			aprops["Value"].SetValue(arrays[0], "changed");
			Assert.Equal("changed", entry[1]);
		}

		[Fact]
		public void WithEventsCollectionRaisesAndBubbles()
		{
			Items items = new Items();
			ArrayList seen = new ArrayList();
			items.Added += delegate(object s, CollectionEventArgs e) { seen.Add("added " + e.Element); };
			items.Removed += delegate(object s, CollectionEventArgs e) { seen.Add("removed " + e.Element); };
			ObjectChangeEventArgs changed = null;
			((IObjectChange)items).Changed += delegate(object s, ObjectChangeEventArgs e) { changed = e; };
			items.Add("one");
			items.Remove("one");
			// Added and Removed each carry the element concerned, and Changed last reports the
			// removal.
			Assert.Equal(new object[] { "added one", "removed one" }, seen.ToArray());
			Assert.NotNull(changed);
			Assert.Equal(CollectionChangeAction.Remove, changed.CollectionAction);
			// The change was raised by the collection itself, so nothing was bubbled up from
			// children.
			Assert.Empty(changed.BubbleStack);

			// A listener of IObjectChange.Changed alone is told of adds, and the change is marked.
			Items watched = new Items();
			int notices = 0;
			((IObjectChange)watched).Changed += delegate { notices++; };
			watched.Add("two");
			Assert.Equal(1, notices);
			// Any change marks the collection as changed.
			Assert.True(watched.IHaveChanged);

			// A collection made from another raises each of its changes once.
			Items derived = new Items(items);
			int derivedChanges = 0;
			derived.Changed += delegate { derivedChanges++; };
			items.Add("three");
			// The derived collection was built from items and reports a change in items once.
			Assert.Equal(1, derivedChanges);

			// Insert stores what an Adding handler puts in its place, as Add does.
			items.Adding += delegate(object s, CollectionEventArgs e) { e.Element = "substitute"; };
			items.Insert(0, "original");
			// The Adding handler replaces the element, and Insert stores the replacement at index
			// 0.
			Assert.Equal("substitute", items[0]);

			// A read-only collection takes no changes.
			items.MakeReadOnly();
			Assert.Throws<NotSupportedException>(() => items.Add("four"));
			// After MakeReadOnly, Add throws and the count stays 2: "one" was added and removed,
			// then "three" and "substitute" went in.
			Assert.Equal(2, items.Count);
		}

		/// <summary>
		/// A thin subclass that exposes the protected List of WithEventsCollection, so the tests
		/// can add, insert and remove.
		/// </summary>
		class Items : WithEventsCollection
		{
			public Items() {}
			public Items(Items source) : base(source) {}
			public object this[int index] { get { return List[index]; } }
			public void Add(string s) { List.Add(s); }
			public void Insert(int index, string s) { List.Insert(index, s); }
			public void Remove(string s) { List.Remove(s); }
		}
	}

	/// <summary>MessageBoxEx under Xvfb, remembering a "don't show again" answer.</summary>
	public class MessageBoxTests
	{
		/// <summary>
		/// Collects every descendant control depth-first, each before its children.
		/// </summary>
		static void FindAll(Control parent, ArrayList found)
		{
			foreach (Control c in parent.Controls)
			{
				found.Add(c);
				FindAll(c, found);
			}
		}

		[Fact]
		public void ShowsAndRemembersTheAnswer()
		{
			// The history key is swapped for a unique one, then deleted and restored in finally,
			// so remembered answers do not leak between runs.
			string old = MessageBoxEx.HistoryRegistryPath;
			MessageBoxEx.HistoryRegistryPath = @"Software\ElroraTests\History" + Guid.NewGuid().ToString("N");
			try
			{
				bool shown = false;
				string shownText = null;
				// The id names the remembered answer, DoNotAskAgain shows the checkbox, and the
				// format argument turns the text into Keep going?.
				MessageBoxEx box = new MessageBoxEx("M_TestQuestion", "Keep {0}?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxExOptions.DoNotAskAgain | MessageBoxExOptions.NoAppLocalize, "going");
				// The checkbox is ticked in a first pass over all the controls and No is clicked
				// in a second, so the choice is remembered whatever order the controls come in.
				box.Shown += delegate
				{
					shown = true;
					ArrayList all = new ArrayList();
					FindAll(box, all);
					foreach (Control c in all)
					{
						if (c is Label && c.Name == "_message")
							shownText = c.Text;
						if (c is CheckBox)
							((CheckBox)c).Checked = true;
					}
					foreach (Control c in all)
						if (c is Button && ((Button)c).DialogResult == DialogResult.No)
							((Button)c).PerformClick();
				};
				Assert.Equal(DialogResult.No, box.ShowDialogEx());
				box.Dispose();
				Assert.True(shown);
				Assert.Equal("Keep going?", shownText);

				// The remembered answer comes back without showing anything.
				using (MessageBoxEx again = new MessageBoxEx("M_TestQuestion", "Keep {0}?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxExOptions.DoNotAskAgain, "going"))
				{
					again.Shown += delegate { throw new InvalidOperationException("The box should not be shown."); };
					Assert.Equal(DialogResult.No, again.ShowDialogEx());
				}
				// The static Show with DontShowAgain returns the same remembered answer.
				Assert.Equal(DialogResult.No, MessageBoxEx.Show(null, "M_TestQuestion", "Keep?", null, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxExOptions.DontShowAgain));

				// Clearing one id's choice makes GetHistoricChoice return null for that id.
				MessageBoxEx.ClearHistoricChoice("M_TestQuestion");
				Assert.Null(MessageBoxEx.GetHistoricChoice("M_TestQuestion"));
				MessageBoxEx.ClearHistory();
			}
			finally
			{
				try { Registry.CurrentUser.DeleteSubKeyTree(MessageBoxEx.HistoryRegistryPath); } catch { }
				MessageBoxEx.HistoryRegistryPath = old;
			}
		}

		[Fact]
		public void CustomButtonsAndControls()
		{
			// The second button is added with true as its third argument, and the Shown handler
			// checks that it became AcceptButton.
			using (MessageBoxEx box = new MessageBoxEx(null, "Pick one", "Choose"))
			{
				box.AddButton("&First", DialogResult.Yes, false, false);
				box.AddButton("&Second", DialogResult.Retry, true, false);
				box.AddButton("&Cancel", DialogResult.Cancel, false, true);
				TextBox extra = new TextBox();
				box.AddCustomControl(extra);
				box.SetIcon(MessageBoxIcon.Warning);
				// By the time the box is shown, the custom control has a parent; clicking the
				// accept button closes the box with Retry.
				box.Shown += delegate
				{
					Assert.NotNull(extra.Parent);
					Assert.Equal(DialogResult.Retry, ((Button)box.AcceptButton).DialogResult);
					((Button)box.AcceptButton).PerformClick();
				};
				Assert.Equal(DialogResult.Retry, box.ShowDialog());
			}
		}
	}

	/// <summary>Error reports and single-instance starts.</summary>
	public class ApplicationTests
	{
		[Fact]
		public void ExceptionReportHoldsInfoAndFiles()
		{
			// The handler adds an info entry and an extra file to the report Process builds.
			AdditionalInfoEventHandler handler = delegate(object s, AdditionalInfoEventArgs e)
			{
				e.AdditionalInfo.Add("Test Version", "1.2");
				SecurePackageFile f = new SecurePackageFile();
				f.Path = "extra.txt";
				f.Data = Encoding.UTF8.GetBytes("extra data");
				e.Files.Add(f);
			};
			ExceptionManager.NeedAdditionalInfo += handler;
			string path = null, system = null;
			try
			{
				try
				{
					// A nested exception checks that the report holds both messages.
					throw new InvalidOperationException("outer", new FormatException("inner"));
				}
				catch (Exception ex)
				{
					path = ExceptionManager.Process(ex, true);
				}
				Assert.NotNull(path);
				Assert.True(File.Exists(path));

				SecurePackage report = new SecurePackage();
				// The report is a SecurePackage with Report.xml and the handler's file, opened
				// with the package password passed here.
				report.Load(path, "Elrora.Shared.ErrorReport");
				string xml = Encoding.UTF8.GetString(report.Files["Report.xml"].Data);
				Assert.Contains("outer", xml);
				Assert.Contains("inner", xml);
				Assert.Contains("Test Version", xml);
				Assert.Equal("extra data", Encoding.UTF8.GetString(report.Files["extra.txt"].Data));

				system = ExceptionManager.GenerateSystemReport();
				Assert.NotNull(system);
			}
			finally
			{
				// NeedAdditionalInfo is static, so the handler is removed and the report files are
				// deleted even when an assertion fails.
				ExceptionManager.NeedAdditionalInfo -= handler;
				foreach (string report in new string[] { path, system })
					if (report != null)
						File.Delete(report);
			}
		}

		/// <summary>
		/// Both starts use the same per-test name. Run is called with newInstance true when another
		/// start's arguments arrive, and with false for the first start's own run.
		/// </summary>
		class TestInstance : ApplicationInstance
		{
			readonly string _name;
			public readonly ManualResetEvent Received = new ManualResetEvent(false);
			public readonly ManualResetEvent Listening = new ManualResetEvent(false);
			public string[] Handed;
			public Thread HandedOn;

			public TestInstance(string name) { _name = name; }
			public override bool SingleInstance { get { return true; } }
			public override string ApplicationName { get { return _name; } }

			public override bool Run(string[] args, bool newInstance)
			{
				if (newInstance)
				{
					// The handed arguments and the receiving thread are recorded before Received
					// is set, so the waiting loop sees them once it wakes.
					Handed = args;
					HandedOn = Thread.CurrentThread;
					Received.Set();
					return true;
				}
				Listening.Set();
				// The first instance shows a form and runs its messages until a later start's arguments arrive.
				using (Form form = new Form())
				{
					form.Show();
					// Messages are pumped while waiting up to 20 s.
					for (DateTime end = DateTime.Now.AddSeconds(20); !Received.WaitOne(20) && DateTime.Now < end; )
						Application.DoEvents();
				}
				// The first start reports success only if a later start's arguments arrived.
				return Received.WaitOne(0);
			}
		}

		[Fact]
		public void SecondStartHandsItsArgumentsToTheFirst()
		{
			string name = "ElroraTest-" + Guid.NewGuid().ToString("N");
			TestInstance first = new TestInstance(name);
			bool firstResult = false;
			// another thread's form opens first, as a splash screen does
			Form splash = null;
			bool done = false;
			// The splash thread shows its form and pumps messages until done is set; the loop
			// below waits for the form to be visible.
			Thread other = new Thread(delegate() { using (splash = new Form()) { splash.Show(); while (!done) { Application.DoEvents(); Thread.Sleep(20); } } });
			other.Start();
			while (splash == null || !splash.Visible)
				Thread.Sleep(20);
			// The first instance runs on its own thread, and Listening shows that its Run has
			// begun.
			Thread t = new Thread(delegate() { firstResult = ApplicationInstance.Run(new string[] { "first" }, first); });
			t.Start();
			Assert.True(first.Listening.WaitOne(10000));

			TestInstance second = new TestInstance(name);
			// The second start returns true and never reaches Listening, because it hands its
			// arguments to the first.
			Assert.True(ApplicationInstance.Run(new string[] { "doc one.lic", "/x" }, second));
			Assert.False(second.Listening.WaitOne(0));

			DateTime end = DateTime.Now.AddSeconds(30);
			// This thread pumps its own messages while waiting up to 30 s for the first instance
			// to finish.
			while (!t.Join(50) && DateTime.Now < end)
				Application.DoEvents();
			done = true;
			other.Join();
			Assert.False(t.IsAlive);
			Assert.True(firstResult);
			Assert.Equal(new string[] { "doc one.lic", "/x" }, first.Handed);
			// The arguments were delivered on the first instance's own thread, not the second's or
			// the splash thread.
			Assert.Same(t, first.HandedOn);
		}
	}
}
