/*
 * Holds the data of a license and its serial number rules, writes it to and reads it from XML, and
 * reports every edit through Changed events. SecureLicense wraps its bags and resources with
 * Watch, which re-raises their changes under the part's name. It forwards changes from
 * SerialNumberInfo and the limits with itself pushed onto the bubble stack.
 * SecureLicenseCollection ties each license to its LicenseFile on insert and relays the license's
 * changes further up. ToXml writes either the full content or, while the license is still
 * encrypted, only its id and the encrypted text; ReadXml and ReadContent read the same shapes
 * back.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;

namespace ZaltaVex.Licensing.v3
{
	public enum CodeAlgorithm { Default, Simple, Advanced, Custom1, Custom2, Custom3, Custom4 }

	/// <summary>
	/// Eight single bits, so a full set fits in one byte; FlagNames names them in this order.
	/// </summary>
	[Flags]
	public enum SerialNumberFlags { None = 0, Flag1 = 1, Flag2 = 2, Flag3 = 4, Flag4 = 8, Flag5 = 16, Flag6 = 32, Flag7 = 64, Flag8 = 128 }

	public enum LicenseSaveType { Normal, Embedded }

	public enum AdminRunRequirement { None, FirstRun, Always }

	public enum LicenseLocationState { NotSaved, Loaded, Saved }

	/// <summary>
	/// The rules for a license's serial numbers.
	/// </summary>
	public class SerialNumberInfo : IChange
	{
		string _prefix;
		string _characterSet;
		int _minSeed = 1;
		/// <summary>
		/// Seeds default to the range 1 to 0xFFFFFF (16,777,215), with a step of 1.
		/// </summary>
		int _maxSeed = 0xFFFFFF;
		int _step = 1;
		CodeAlgorithm _algorithm;
		readonly StringCollection _flagNames = new StringCollection();

		public event ChangeEventHandler Changed;

		public string Prefix { get { return _prefix; } set { _prefix = value; OnChanged("Prefix"); } }
		/// <summary>The characters codes are written in; null for the default set.</summary>
		public string CharacterSet
		{
			get { return _characterSet; }
			// IndexOf finding an earlier position rejects a repeat: for "AB1A" the check at index
			// 3 finds 'A' at 0 and throws. A lowercase letter also throws, while null is accepted
			// and means the default set.
			set
			{
				// As the character set editor states: numbers and uppercase ASCII letters only, each once.
				if (value != null)
					for (int i = 0; i < value.Length; i++)
						if (!(value[i] >= '0' && value[i] <= '9' || value[i] >= 'A' && value[i] <= 'Z') || value.IndexOf(value[i]) != i)
							throw new ArgumentException("The custom character set can contain only numbers and uppercase ASCII letters, no whitespace and each character may appear only once.", "value");
				_characterSet = value;
				OnChanged("CharacterSet");
			}
		}
		public int MinSeed { get { return _minSeed; } set { _minSeed = value; OnChanged("MinSeed"); } }
		public int MaxSeed { get { return _maxSeed; } set { _maxSeed = value; OnChanged("MaxSeed"); } }
		public int Step { get { return _step; } set { _step = value; OnChanged("Step"); } }
		public CodeAlgorithm Algorithm { get { return _algorithm; } set { _algorithm = value; OnChanged("Algorithm"); } }
		/// <summary>The names of the up to eight serial number flags, in bit order.</summary>
		public StringCollection FlagNames { get { return _flagNames; } }

		/// <summary>
		/// Sends the property name with this object as the source; SecureLicense's Forward passes
		/// these events up.
		/// </summary>
		void OnChanged(string name)
		{
			if (Changed != null) Changed(this, new ChangeEventArgs(name, this));
		}
	}

	/// <summary>
	/// A license: who it is for, what it allows (its limits), and its signature.
	/// </summary>
	public class SecureLicense : IChange
	{
		string _licenseId;
		string _serialNumber;
		string _type;
		string _username;
		string _organization;
		string _comments;
		string _eulaAddress;
		string _keyName;
		string _signature;
		bool _isTemplate;
		bool _canUnlockBySerial;
		bool _demandAuthenticationForWeb;
		bool _disallowImpersonationForWeb;
		bool _hardFailureIfFormShown;
		AdminRunRequirement _requireAdminOnFirstRun;
		string _encryptedData;
		bool _isActivated;
		/// <summary>
		/// Each bag, and the resource list, is wrapped by Watch in the constructor, so its edits
		/// show up as changes of the license under the names Values, MetaValues and so on.
		/// </summary>
		readonly Bag _values, _metaValues, _registrationInfo, _editorState;
		readonly StringCollection _classes = new StringCollection();
		readonly LicenseResourceCollection _resources;
		readonly SerialNumberInfo _serialNumberInfo;
		readonly LimitCollection _limits;
		/// <summary>
		/// Set and cleared by SecureLicenseCollection as the license is added to or removed from a
		/// file's collection.
		/// </summary>
		internal LicenseFile _licenseFile;

		public event ChangeEventHandler Changed;

		public SecureLicense()
		{
			// Every new license gets a fresh GUID as its id; ReadXml or the LicenseId setter can
			// replace it.
			_licenseId = Guid.NewGuid().ToString();
			_values = Watch(new Bag(), "Values");
			_metaValues = Watch(new Bag(), "MetaValues");
			_registrationInfo = Watch(new Bag(), "RegistrationInfo");
			_editorState = Watch(new Bag(), "EditorState");
			_resources = Watch(new LicenseResourceCollection(), "Resources");
			_serialNumberInfo = new SerialNumberInfo();
			// Serial number info and limits go through Forward, which keeps their own event
			// arguments, unlike Watch, which builds new ones.
			_serialNumberInfo.Changed += Forward;
			_limits = new LimitCollection(this);
			_limits.Changed += Forward;
		}

		public string LicenseId { get { return _licenseId; } set { _licenseId = value; OnChanged("LicenseId"); } }
		public string SerialNumber { get { return _serialNumber; } set { _serialNumber = value; OnChanged("SerialNumber"); } }
		public string Type { get { return _type; } set { _type = value; OnChanged("Type"); } }
		public string Username { get { return _username; } set { _username = value; OnChanged("Username"); } }
		public string Organization { get { return _organization; } set { _organization = value; OnChanged("Organization"); } }
		public string Comments { get { return _comments; } set { _comments = value; OnChanged("Comments"); } }
		public string EulaAddress { get { return _eulaAddress; } set { _eulaAddress = value; OnChanged("EulaAddress"); } }
		/// <summary>
		/// KeyName and Signature are written by ToXml as attributes of the License element, outside
		/// the signed part.
		/// </summary>
		[XmlIgnore]
		public string KeyName { get { return _keyName; } set { _keyName = value; OnChanged("KeyName"); } }
		[XmlIgnore]
		public string Signature { get { return _signature; } set { _signature = value; OnChanged("Signature"); } }
		public bool IsTemplate { get { return _isTemplate; } set { _isTemplate = value; OnChanged("IsTemplate"); } }
		public bool CanUnlockBySerial { get { return _canUnlockBySerial; } set { _canUnlockBySerial = value; OnChanged("CanUnlockBySerial"); } }
		public bool DemandAuthenticationForWeb { get { return _demandAuthenticationForWeb; } set { _demandAuthenticationForWeb = value; OnChanged("DemandAuthenticationForWeb"); } }
		public bool DisallowImpersonationForWeb { get { return _disallowImpersonationForWeb; } set { _disallowImpersonationForWeb = value; OnChanged("DisallowImpersonationForWeb"); } }
		public bool HardFailureIfFormShown { get { return _hardFailureIfFormShown; } set { _hardFailureIfFormShown = value; OnChanged("HardFailureIfFormShown"); } }
		public AdminRunRequirement RequireAdminOnFirstRun { get { return _requireAdminOnFirstRun; } set { _requireAdminOnFirstRun = value; OnChanged("RequireAdminOnFirstRun"); } }

		/// <summary>True until the license has been signed.</summary>
		[XmlIgnore]
		public bool IsNew { get { return _signature == null; } }
		/// <summary>True when the license has a trial limit.</summary>
		[XmlIgnore]
		public bool IsTrial { get { return !IsStillEncrypted && _limits[typeof(TrialLimit)] != null; } }
		/// <summary>True while the license is held in its encrypted form; see LicenseKey.DecryptLicense.</summary>
		[XmlIgnore]
		public bool IsStillEncrypted { get { return _encryptedData != null; } }
		/// <summary>True once the running program has activated this license on this machine.</summary>
		[XmlIgnore]
		public bool IsActivated { get { return _isActivated; } }

		[XmlIgnore] public Bag Values { get { return _values; } }
		[XmlIgnore] public Bag MetaValues { get { return _metaValues; } }
		[XmlIgnore] public Bag RegistrationInfo { get { return _registrationInfo; } }
		[XmlIgnore] public Bag EditorState { get { return _editorState; } }
		public StringCollection Classes { get { return _classes; } }
		[XmlIgnore] public LicenseResourceCollection Resources { get { return _resources; } }
		[XmlIgnore] public SerialNumberInfo SerialNumberInfo { get { return _serialNumberInfo; } }
		[XmlIgnore] public LimitCollection Limits { get { return _limits; } }
		[XmlIgnore] public LicenseFile LicenseFile { get { return _licenseFile; } }

		/// <summary>
		/// While this is set, ToXml writes only the id and this text, and ReadXml leaves the
		/// content alone; ReadContent sets it back to null.
		/// </summary>
		internal string EncryptedData { get { return _encryptedData; } set { _encryptedData = value; } }

		public override string ToString() { return _licenseId; }

		/// <summary>
		/// Opens a resource by address: licres://license/name and licres://licensefile/name are
		/// resources of the license (or its file) of SecureLicenseContext.ResolveContext; other
		/// addresses are read as files or web addresses. The address is given back resolved.
		/// </summary>
		public static Stream GetResource(ref string address)
		{
			// A null address gives no stream and leaves the address null.
			if (address == null) return null;
			SecureLicenseContext context = SecureLicenseContext.ResolveContext;
			SecureLicense license = context == null ? null : context.License;
			if (address.StartsWith("licres://", StringComparison.OrdinalIgnoreCase))
			{
				// A query (the preview form adds its id) is not part of the resource's name.
				string[] parts = address.Substring(9).Split('?')[0].Split(new char[] { '/' }, 2);
				LicenseResource resource = null;
				if (parts.Length == 2 && license != null)
				{
					if (string.Compare(parts[0], "license", true) == 0)
						resource = license.Resources[parts[1]];
					// Any first segment other than license, and a license resource that isn't
					// found, falls back to the file's resources.
					if (resource == null && license.LicenseFile != null)
						resource = license.LicenseFile.Resources[parts[1]];
				}
				if (resource == null) return null;
				// A resource with inline data is returned as a read-only stream over that data;
				// otherwise its location is resolved below like any other address.
				if (resource.Data != null) return new MemoryStream(resource.Data, false);
				address = resource.Location;
				if (address == null) return null;
			}
			Uri uri = SharedToolbox.ResolveUrl(address, context == null ? null : context.SupportInfo, license, null);
			address = uri.ToString();
			if (uri.IsFile) return File.OpenRead(uri.LocalPath);
			// Web content is downloaded whole into memory so the WebClient can be disposed before
			// the stream is returned; the caller owns whichever stream comes back.
			using (WebClient client = new WebClient())
				return new MemoryStream(client.DownloadData(uri));
		}

		/// <summary>
		/// The license as XML. The signed form leaves out the signature, key name and editor state.
		/// </summary>
		internal XmlElement ToXml(XmlDocument doc, bool signedPartOnly, LicenseSaveType saveType)
		{
			XmlElement element = doc.CreateElement("License");
			// An encrypted license can't be written field by field, so only its id and the stored
			// text go out.
			if (_encryptedData != null)
			{
				element.SetAttribute("LicenseId", _licenseId);
				XmlElement data = (XmlElement)element.AppendChild(doc.CreateElement("EncryptedData"));
				data.InnerText = _encryptedData;
			}
			else
			{
				XmlPersist.Write(element, this);
				WriteBag(element, "Values", _values);
				WriteBag(element, "MetaValues", _metaValues);
				WriteBag(element, "RegistrationInfo", _registrationInfo);
				_resources.Write(element);
				XmlElement sn = (XmlElement)element.AppendChild(doc.CreateElement("SerialNumberInfo"));
				XmlPersist.Write(sn, _serialNumberInfo);
				if (_limits.Count > 0)
				{
					XmlElement limits = (XmlElement)element.AppendChild(doc.CreateElement("Limits"));
					foreach (Limit limit in _limits)
						limits.AppendChild(limit.WriteLimit(doc));
				}
			}
			// Even the full form drops the editor state for an embedded save.
			if (!signedPartOnly)
			{
				if (_keyName != null) element.SetAttribute("KeyName", _keyName);
				if (_signature != null) element.SetAttribute("Signature", _signature);
				if (saveType != LicenseSaveType.Embedded)
					WriteBag(element, "EditorState", _editorState);
			}
			return element;
		}

		/// <summary>
		/// Reading the encrypted form sets only the id and the encrypted text and leaves the rest
		/// of the license as it was. Missing KeyName or Signature attributes become null, so a
		/// license read without a signature reports IsNew.
		/// </summary>
		internal void ReadXml(XmlElement element)
		{
			XmlElement encrypted = element["EncryptedData"];
			if (encrypted != null)
			{
				_licenseId = element.GetAttribute("LicenseId");
				_encryptedData = encrypted.InnerText;
			}
			else
				ReadContent(element);
			_keyName = element.HasAttribute("KeyName") ? element.GetAttribute("KeyName") : null;
			_signature = element.HasAttribute("Signature") ? element.GetAttribute("Signature") : null;
			// ReadBag adds to the editor state and overwrites same-named entries without clearing
			// the bag first.
			ReadBag(element, "EditorState", _editorState);
		}

		/// <summary>
		/// Empties the values, resources, limits and other lists of the license.
		/// </summary>
		internal void ClearContent()
		{
			// EditorState and the single-value properties are not touched here, and the serial
			// number info loses only its flag names.
			_values.Clear();
			_metaValues.Clear();
			_registrationInfo.Clear();
			_classes.Clear();
			_resources.Clear();
			_serialNumberInfo.FlagNames.Clear();
			_limits.Clear();
		}

		internal void ReadContent(XmlElement element)
		{
			// Cleared first because ReadBag and the limit reads add to what is already there, so
			// reading twice would otherwise merge both contents.
			ClearContent();
			// Dropping the encrypted text makes IsStillEncrypted false, so ToXml then writes the
			// full content.
			_encryptedData = null;
			XmlPersist.Read(element, this);
			ReadBag(element, "Values", _values);
			ReadBag(element, "MetaValues", _metaValues);
			ReadBag(element, "RegistrationInfo", _registrationInfo);
			_resources.Read(element);
			// Without a SerialNumberInfo element, the serial number rules keep their earlier
			// values apart from the cleared flag names.
			if (element["SerialNumberInfo"] != null)
				XmlPersist.Read(element["SerialNumberInfo"], _serialNumberInfo);
			if (element["Limits"] != null)
				foreach (XmlElement child in element["Limits"].SelectNodes("Limit"))
					_limits.Add(Limit.ReadLimit(child));
		}

		internal static void WriteBag(XmlElement parent, string name, Bag bag)
		{
			// An empty bag writes no element, and ReadBag then finds none and leaves its bag
			// unchanged. Keys and values are cast to string, so a bag holding anything else throws
			// here. A bag with Seats set to 5 gives a Values element with one Value child named
			// Seats whose text is 5.
			if (bag.Count == 0) return;
			XmlElement element = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
			foreach (DictionaryEntry entry in bag)
			{
				XmlElement value = (XmlElement)element.AppendChild(parent.OwnerDocument.CreateElement("Value"));
				value.SetAttribute("Name", (string)entry.Key);
				value.InnerText = (string)entry.Value;
			}
		}

		internal static void ReadBag(XmlElement parent, string name, Bag bag)
		{
			XmlElement element = parent[name];
			if (element != null)
				foreach (XmlElement value in element.SelectNodes("Value"))
					bag[value.GetAttribute("Name")] = value.InnerText;
		}

		/// <summary>
		/// Each edit of the part is raised again as a change named after the part, with this
		/// license as the source and the original item and action kept.
		/// </summary>
		T Watch<T>(T part, string name) where T : IChange
		{
			part.Changed += delegate(object sender, ChangeEventArgs e)
			{
				ChangeEventArgs e2 = new ChangeEventArgs(name, this, e.CollectionItem, e.CollectionAction);
				OnChanged(e2);
			};
			return part;
		}

		void Forward(object sender, ChangeEventArgs e)
		{
			// Pushes this license onto the bubble stack once, so an event that passes through
			// twice doesn't list it twice, then raises the same arguments.
			if (e.BubbleStack.Peek() != this) e.BubbleStack.Push(this);
			OnChanged(e);
		}

		void OnChanged(string name) { OnChanged(new ChangeEventArgs(name, this)); }

		void OnChanged(ChangeEventArgs e)
		{
			if (Changed != null) Changed(this, e);
		}
	}

	/// <summary>
	/// The licenses of a license file, found by position or license id.
	/// </summary>
	public class SecureLicenseCollection : CollectionBase, IChange
	{
		readonly LicenseFile _owner;

		public event ChangeEventHandler Changed;

		/// <summary>
		/// The owner becomes the LicenseFile of each license added.
		/// </summary>
		internal SecureLicenseCollection(LicenseFile owner) { _owner = owner; }

		public SecureLicense this[int index] { get { return (SecureLicense)List[index]; } }

		public SecureLicense this[string licenseId]
		{
			// Null when no license has the id.
			get { int i = IndexOf(licenseId); return i == -1 ? null : this[i]; }
		}

		public int Add(SecureLicense license) { return List.Add(license); }
		public void Insert(int index, SecureLicense license) { List.Insert(index, license); }
		public void Remove(SecureLicense license) { List.Remove(license); }
		public bool Contains(SecureLicense license) { return List.Contains(license); }
		public int IndexOf(SecureLicense license) { return List.IndexOf(license); }

		public int IndexOf(string licenseId)
		{
			// A linear search with exact, case-sensitive comparison; the first match wins when ids
			// repeat.
			for (int i = 0; i < Count; i++)
				if (this[i].LicenseId == licenseId) return i;
			return -1;
		}

		/// <summary>
		/// Runs after any add or insert: links the license to the file, subscribes to its changes
		/// and reports the addition.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			SecureLicense license = (SecureLicense)value;
			license._licenseFile = _owner;
			license.Changed += License_Changed;
			OnChanged(license, CollectionChangeAction.Add);
		}

		/// <summary>
		/// Undoes what OnInsertComplete did, for the removed license.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			SecureLicense license = (SecureLicense)value;
			license._licenseFile = null;
			license.Changed -= License_Changed;
			OnChanged(license, CollectionChangeAction.Remove);
		}

		/// <summary>
		/// Clear reports one Refresh change with no license attached.
		/// </summary>
		protected override void OnClearComplete() { OnChanged(null, CollectionChangeAction.Refresh); }

		void License_Changed(object sender, ChangeEventArgs e)
		{
			// Passes the license's own event arguments on, with the collection as sender.
			if (Changed != null) Changed(this, e);
		}

		void OnChanged(SecureLicense license, CollectionChangeAction action)
		{
			// Collection changes are named Licenses and carry the owning file as their source.
			if (Changed != null) Changed(this, new ChangeEventArgs("Licenses", _owner, license, action));
		}
	}
}
