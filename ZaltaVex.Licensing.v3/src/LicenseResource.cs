/*
 * Keeps named resources as bytes with an optional source file and address, and reports each
 * property set through Changed. Each resource reads and writes itself as a Resource element with
 * base64 content. The collection hooks each resource's Changed when it is inserted and unhooks it
 * when it is removed. It raises resource edits again as its own and reports adds, removes and
 * clears with a collection action. Its Write and Read map the whole list to one Resources element
 * under a parent element.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Xml;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// A named resource kept in a license or license file: embedded data (text or binary), a local
	/// source file, or a remote address.
	/// </summary>
	public class LicenseResource : IChange
	{
		string _name;
		byte[] _data;
		bool _isText;
		string _source;
		string _address;

		public event ChangeEventHandler Changed;

		public LicenseResource() { }

		/// <summary>
		/// No Changed is raised here, since nothing can be listening yet.
		/// </summary>
		public LicenseResource(string name, byte[] data)
		{
			_name = name;
			_data = data;
		}

		public string Name { get { return _name; } set { _name = value; OnChanged("Name"); } }
		public byte[] Data { get { return _data; } set { _data = value; OnChanged("Data"); } }
		public bool IsText { get { return _isText; } set { _isText = value; OnChanged("IsText"); } }
		public string Source { get { return _source; } set { _source = value; OnChanged("Source"); } }
		public string Address { get { return _address; } set { _address = value; OnChanged("Address"); } }

		public string Text
		{
			get { return _data == null ? null : Encoding.UTF8.GetString(_data); }
			// Setting Text goes through Data, so the change is reported as "Data", and IsText is
			// left as it was.
			set { Data = value == null ? null : Encoding.UTF8.GetBytes(value); }
		}

		/// <summary>
		/// Where the resource comes from: its address, or else its source file; null when it is
		/// only embedded.
		/// </summary>
		public string Location { get { return _address != null ? _address : _source; } }

		void OnChanged(string name)
		{
			if (Changed != null) Changed(this, new ChangeEventArgs(name, this));
		}

		internal XmlElement Write(XmlDocument doc)
		{
			XmlElement element = doc.CreateElement("Resource");
			// Null fields get no attribute, so Read restores them as null.
			if (_name != null) element.SetAttribute("Name", _name);
			if (_isText) element.SetAttribute("IsText", "true");
			if (_source != null) element.SetAttribute("Source", _source);
			if (_address != null) element.SetAttribute("Address", _address);
			// The bytes {1, 2, 3} are written as "AQID".
			if (_data != null) element.InnerText = Convert.ToBase64String(_data);
			return element;
		}

		internal static LicenseResource Read(XmlElement element)
		{
			// Fields are set directly, so reading raises no Changed.
			LicenseResource resource = new LicenseResource();
			resource._name = element.HasAttribute("Name") ? element.GetAttribute("Name") : null;
			resource._isText = element.GetAttribute("IsText") == "true";
			resource._source = element.HasAttribute("Source") ? element.GetAttribute("Source") : null;
			resource._address = element.HasAttribute("Address") ? element.GetAttribute("Address") : null;
			// Empty text leaves Data null. A zero-length array is written as "" and read back as
			// null, not as an empty array.
			if (element.InnerText.Length > 0) resource._data = Convert.FromBase64String(element.InnerText);
			return resource;
		}
	}

	/// <summary>
	/// The resources of a license or license file, found by name.
	/// </summary>
	public class LicenseResourceCollection : CollectionBase, IChange
	{
		public event ChangeEventHandler Changed;

		public LicenseResource this[int index] { get { return (LicenseResource)List[index]; } }

		public LicenseResource this[string name]
		{
			get
			{
				// The name match ignores case and returns the first hit. A null name matches a
				// resource whose Name is null.
				foreach (LicenseResource resource in List)
					if (string.Compare(resource.Name, name, true) == 0) return resource;
				return null;
			}
		}

		/// <summary>
		/// Unlike Set, Add does not check for an existing name, so duplicates can be added.
		/// </summary>
		public int Add(LicenseResource resource) { return List.Add(resource); }

		public LicenseResource Add(string name, byte[] data)
		{
			LicenseResource resource = new LicenseResource(name, data);
			List.Add(resource);
			return resource;
		}

		public void Remove(LicenseResource resource) { List.Remove(resource); }
		public bool Contains(string name) { return this[name] != null; }

		/// <summary>
		/// Adds the resource, replacing any with the same name.
		/// </summary>
		public void Set(LicenseResource resource)
		{
			LicenseResource old = this[resource.Name];
			// The old resource is removed and the new one appended, so a replaced name moves to
			// the end and listeners see Remove and then Add.
			if (old != null) List.Remove(old);
			List.Add(resource);
		}

		/// <summary>
		/// Embeds binary data under a name, replacing any resource with that name.
		/// </summary>
		public void SetBinary(string name, byte[] data)
		{
			Set(new LicenseResource(name, data));
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((LicenseResource)value).Changed += Resource_Changed;
			OnChanged(value, CollectionChangeAction.Add);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((LicenseResource)value).Changed -= Resource_Changed;
			OnChanged(value, CollectionChangeAction.Remove);
		}

		/// <summary>
		/// A clear is reported once, as Refresh with no item.
		/// </summary>
		protected override void OnClearComplete() { OnChanged(null, CollectionChangeAction.Refresh); }

		void Resource_Changed(object sender, ChangeEventArgs e)
		{
			// A resource's own event arguments are passed on as they are, with the collection as
			// sender.
			if (Changed != null) Changed(this, e);
		}

		void OnChanged(object item, CollectionChangeAction action)
		{
			if (Changed != null) Changed(this, new ChangeEventArgs("Resources", this, item, action));
		}

		internal void Write(XmlElement parent)
		{
			// An empty collection writes no Resources element, and Read then adds nothing.
			if (Count == 0) return;
			// Elements are made by the parent's document so they can be appended under it.
			XmlElement element = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("Resources"));
			foreach (LicenseResource resource in List)
				element.AppendChild(resource.Write(parent.OwnerDocument));
		}

		internal void Read(XmlElement parent)
		{
			// Only the first Resources child is read. Its items are added after any already
			// present, without clearing.
			XmlElement element = parent["Resources"];
			if (element != null)
				foreach (XmlElement child in element.SelectNodes("Resource"))
					Add(LicenseResource.Read(child));
		}
	}
}
