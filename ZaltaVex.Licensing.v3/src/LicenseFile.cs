/*
 * Holds a set of licenses, named resources, an optional template license, an optional SuperForm
 * theme and string editor values, and turns them into and from one XML document whose root is
 * LicenseFile. ToXmlString builds that document; Save and Clone both use it. Load and Clone parse
 * XML and pass the root to ReadXml, which adds to the collections as they stand. Changes in the
 * child collections and the theme are raised again as this object's Changed, so one listener sees
 * edits made anywhere below the file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// A license file: its licenses, shared resources and release version, kept as plain XML.
	/// </summary>
	public class LicenseFile : IChange, ICloneable
	{
		/// <summary>
		/// Built with this file as owner, and its Changed events are passed on unchanged through
		/// Forward.
		/// </summary>
		readonly SecureLicenseCollection _licenses;
		readonly LicenseResourceCollection _resources;
		readonly Bag _editorState;
		SecureLicense _templateLicense;
		SuperFormTheme _superFormTheme;
		/// <summary>
		/// A new file starts at 1. ReadXml keeps the current value when the ReleaseVersion
		/// attribute is missing.
		/// </summary>
		int _releaseVersion = 1;
		bool _autoIncrementReleaseVersion;
		/// <summary>
		/// Full path set by Load(string) or a path Save, and null before either. Save(bool) depends
		/// on it.
		/// </summary>
		string _location;
		/// <summary>
		/// NotSaved until Load(Stream) sets Loaded or Save(string, ...) sets Saved. Save(Stream,
		/// ...) leaves it alone.
		/// </summary>
		LicenseLocationState _locationState = LicenseLocationState.NotSaved;

		public event ChangeEventHandler Changed;

		public LicenseFile()
		{
			_licenses = new SecureLicenseCollection(this);
			_licenses.Changed += Forward;
			_resources = new LicenseResourceCollection();
			// Resource events are relabelled "Resources" with this file as sender, but they keep
			// the item and action, so listeners still learn what was added or removed.
			_resources.Changed += delegate(object sender, ChangeEventArgs e) { OnChanged(new ChangeEventArgs("Resources", this, e.CollectionItem, e.CollectionAction)); };
			_editorState = new Bag();
			_editorState.Changed += delegate(object sender, ChangeEventArgs e) { OnChanged(new ChangeEventArgs("EditorState", this)); };
		}

		public SecureLicenseCollection Licenses { get { return _licenses; } }
		public LicenseResourceCollection Resources { get { return _resources; } }
		public Bag EditorState { get { return _editorState; } }

		/// <summary>The license new licenses in this file are made from, if any.</summary>
		public SecureLicense TemplateLicense
		{
			get { return _templateLicense; }
			// Changed is raised on every set, even when the value is unchanged.
			set { _templateLicense = value; OnChanged(new ChangeEventArgs("TemplateLicense", this)); }
		}

		/// <summary>The theme the SuperForms shown for this file's licenses are drawn with, or null.</summary>
		public SuperFormTheme SuperFormTheme
		{
			get { return _superFormTheme; }
			set
			{
				// Unhooking the old theme first stops its later edits from still marking this file
				// as changed.
				if (_superFormTheme != null) _superFormTheme.Changed -= SuperFormTheme_Changed;
				_superFormTheme = value;
				// The new theme is also told which file owns it.
				if (_superFormTheme != null) { _superFormTheme.Changed += SuperFormTheme_Changed; _superFormTheme.LicenseFile = this; }
				OnChanged(new ChangeEventArgs("SuperFormTheme", this));
			}
		}

		public int ReleaseVersion
		{
			get { return _releaseVersion; }
			set { _releaseVersion = value; OnChanged(new ChangeEventArgs("ReleaseVersion", this)); }
		}

		/// <summary>When true, each save to a path raises ReleaseVersion by one.</summary>
		public bool AutoIncrementReleaseVersion
		{
			get { return _autoIncrementReleaseVersion; }
			set { _autoIncrementReleaseVersion = value; OnChanged(new ChangeEventArgs("AutoIncrementReleaseVersion", this)); }
		}

		/// <summary>The path the file was loaded from or last saved to.</summary>
		public string Location { get { return _location; } }

		public LicenseLocationState LocationState { get { return _locationState; } }

		public void Load(string path)
		{
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				Load(stream);
			// Location is set only after the stream load succeeds. Load(Stream) alone never
			// changes Location.
			_location = Path.GetFullPath(path);
		}

		public void Load(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			ReadXml(doc.DocumentElement);
			_locationState = LicenseLocationState.Loaded;
		}

		/// <summary>
		/// Saves to the path, or to Location when path is null. With backup the old file is first
		/// copied to a .bak file.
		/// </summary>
		public void Save(string path, bool backup, LicenseSaveType saveType)
		{
			if (path == null) path = _location;
			// With neither an argument nor a Location there is nowhere to write.
			if (path == null) throw new InvalidOperationException("The license file has no location to save to.");
			// The number rises before writing, so the file holds the new value: with 4 and
			// auto-increment on, the saved file says ReleaseVersion="5".
			if (_autoIncrementReleaseVersion)
				_releaseVersion++;
			// The backup copy overwrites an older one: licenses.lic is copied to licenses.lic.bak.
			if (backup && File.Exists(path))
				File.Copy(path, path + ".bak", true);
			File.WriteAllText(path, ToXmlString(saveType), Encoding.UTF8);
			_location = Path.GetFullPath(path);
			_locationState = LicenseLocationState.Saved;
		}

		public void Save(bool backup)
		{
			Save((string)null, backup, LicenseSaveType.Normal);
		}

		public void Save(Stream stream, bool embedded)
		{
			// The stream is written from its current position and is neither rewound nor closed.
			// Location, LocationState and ReleaseVersion are left as they are.
			byte[] data = Encoding.UTF8.GetBytes(ToXmlString(embedded ? LicenseSaveType.Embedded : LicenseSaveType.Normal));
			stream.Write(data, 0, data.Length);
		}

		public string ToXmlString(LicenseSaveType saveType)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("LicenseFile");
			doc.AppendChild(root);
			// ReadXml does not read this attribute back.
			root.SetAttribute("Version", "3");
			root.SetAttribute("ReleaseVersion", _releaseVersion.ToString());
			// Written only when true, and ReadXml treats a missing attribute as false.
			if (_autoIncrementReleaseVersion) root.SetAttribute("AutoIncrementReleaseVersion", "true");
			foreach (SecureLicense license in _licenses)
				root.AppendChild(license.ToXml(doc, false, saveType));
			// A template that is also one of the licenses is written only once, among the
			// licenses. Embedded output never carries a template.
			if (_templateLicense != null && saveType != LicenseSaveType.Embedded && !_licenses.Contains(_templateLicense))
			{
				XmlElement template = doc.CreateElement("TemplateLicense");
				template.AppendChild(_templateLicense.ToXml(doc, false, saveType));
				root.AppendChild(template);
			}
			_resources.Write(root);
			if (_superFormTheme != null)
				root.AppendChild(WriteTheme(doc, _superFormTheme));
			// Embedded output leaves the editor state out. Keys and values are cast to string, so
			// the bag must hold strings only.
			if (saveType != LicenseSaveType.Embedded && _editorState.Count > 0)
			{
				XmlElement state = doc.CreateElement("EditorState");
				foreach (System.Collections.DictionaryEntry entry in _editorState)
				{
					XmlElement value = (XmlElement)state.AppendChild(doc.CreateElement("Value"));
					value.SetAttribute("Name", (string)entry.Key);
					value.InnerText = (string)entry.Value;
				}
				root.AppendChild(state);
			}
			StringBuilder sb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// Without the declaration the text names no encoding, rather than that of the
			// StringBuilder writer, while Save writes the text as UTF-8.
			settings.OmitXmlDeclaration = true;
			using (XmlWriter writer = XmlWriter.Create(sb, settings))
				doc.Save(writer);
			return sb.ToString();
		}

		void ReadXml(XmlElement root)
		{
			// A null root or any other root name fails with E_InvalidLicenseFile before anything
			// is changed.
			if (root == null || root.Name != "LicenseFile")
				throw new ZaltaVex.Licensing.Management.v3.SecureLicenseException("E_InvalidLicenseFile", "The file is not a license file.");
			// int.Parse throws on a non-numeric value, after nothing has been read yet.
			if (root.HasAttribute("ReleaseVersion")) _releaseVersion = int.Parse(root.GetAttribute("ReleaseVersion"));
			// Only the exact, case-sensitive text "true" turns this on.
			_autoIncrementReleaseVersion = root.GetAttribute("AutoIncrementReleaseVersion") == "true";
			// Only direct License children are read, so a template nested inside TemplateLicense
			// is not taken as a license.
			foreach (XmlElement element in root.SelectNodes("License"))
			{
				SecureLicense license = new SecureLicense();
				license.ReadXml(element);
				_licenses.Add(license);
			}
			XmlElement template = root["TemplateLicense"];
			// Only the first License inside TemplateLicense is read. Without one, the template
			// stays as it was.
			if (template != null && template["License"] != null)
			{
				_templateLicense = new SecureLicense();
				_templateLicense.ReadXml(template["License"]);
			}
			_resources.Read(root);
			if (root["SuperFormTheme"] != null)
				SuperFormTheme = ReadTheme(root["SuperFormTheme"]);
			if (root["EditorState"] != null)
				foreach (XmlElement value in root["EditorState"].SelectNodes("Value"))
					_editorState[value.GetAttribute("Name")] = value.InnerText;
		}

		public object Clone()
		{
			// Cloning round-trips through Normal XML, so the template and editor state carry over
			// but the original's event handlers do not. LocationState starts as NotSaved.
			LicenseFile clone = new LicenseFile();
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(ToXmlString(LicenseSaveType.Normal));
			clone.ReadXml(doc.DocumentElement);
			clone._location = _location;
			return clone;
		}

		// Colors as Color elements, texts as Property elements, images as Image elements holding
		// their address, or a PNG in base64 when the image was set directly.
		static XmlElement WriteTheme(XmlDocument doc, SuperFormTheme theme)
		{
			XmlElement element = doc.CreateElement("SuperFormTheme");
			foreach (System.Collections.DictionaryEntry entry in theme.Colors.Dictionary)
			{
				XmlElement color = (XmlElement)element.AppendChild(doc.CreateElement("Color"));
				color.SetAttribute("Name", (string)entry.Key);
				color.InnerText = XmlPersist.ToText(entry.Value);
			}
			foreach (System.Collections.DictionaryEntry entry in theme.Images.Dictionary)
			{
				XmlElement image = (XmlElement)element.AppendChild(doc.CreateElement("Image"));
				image.SetAttribute("Name", (string)entry.Key);
				// A string value is kept as an address. Any other value is cast to Image, which
				// throws for other types.
				if (entry.Value is string)
					image.SetAttribute("Url", (string)entry.Value);
				else
					using (MemoryStream stream = new MemoryStream())
					{
						((System.Drawing.Image)entry.Value).Save(stream, System.Drawing.Imaging.ImageFormat.Png);
						image.InnerText = Convert.ToBase64String(stream.ToArray());
					}
			}
			foreach (System.Collections.DictionaryEntry entry in theme.Properties.Dictionary)
			{
				XmlElement property = (XmlElement)element.AppendChild(doc.CreateElement("Property"));
				property.SetAttribute("Name", (string)entry.Key);
				property.InnerText = (string)entry.Value;
			}
			return element;
		}

		static SuperFormTheme ReadTheme(XmlElement element)
		{
			// Colors are cleared so only the file's colors remain. Images and Properties are not
			// cleared, so whatever entries the new theme starts with stay unless the file names
			// them.
			SuperFormTheme theme = new SuperFormTheme(SuperFormTheme.DefaultBaseColor);
			theme.Colors.Dictionary.Clear();
			foreach (XmlElement color in element.SelectNodes("Color"))
				theme.Colors.Dictionary[color.GetAttribute("Name")] = XmlPersist.FromText(color.InnerText, typeof(System.Drawing.Color));
			foreach (XmlElement image in element.SelectNodes("Image"))
			{
				if (image.HasAttribute("Url"))
					theme.Images.Dictionary[image.GetAttribute("Name")] = image.GetAttribute("Url");
				else
					theme.Images.Dictionary[image.GetAttribute("Name")] = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(image.InnerText)));
			}
			foreach (XmlElement property in element.SelectNodes("Property"))
				theme.Properties.Dictionary[property.GetAttribute("Name")] = property.InnerText;
			return theme;
		}

		/// <summary>
		/// Any edit inside the theme is reported as a change of this file's SuperFormTheme.
		/// </summary>
		void SuperFormTheme_Changed(object sender, ChangeEventArgs e) { OnChanged(new ChangeEventArgs("SuperFormTheme", this)); }

		void Forward(object sender, ChangeEventArgs e) { OnChanged(e); }

		void OnChanged(ChangeEventArgs e)
		{
			if (Changed != null) Changed(this, e);
		}
	}
}
