/*
 * Defines the enums used by limit settings and the change-reporting building blocks that hold
 * those settings. ChangeItem subclasses store a value in each setter and then raise Changed with
 * the property's name. ChangeList<T> wraps CollectionBase so that adding, removing, replacing or
 * clearing entries raises the list's own Changed event, named "Items", with a
 * CollectionChangeAction. A change reported by any entry also reaches that event. Each concrete
 * collection is a bare ChangeList of one item type, so a limit holding one gets a single event
 * stream for both membership changes and item edits.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// Days is the first member, so a TimeLimit whose type is never set uses Days.
	/// </summary>
	public enum TimeLimitType { Days, AbsoluteDate, Session }

	/// <summary>
	/// Runs is the first member and is therefore what UseLimit.UseLimitType holds until it is set.
	/// </summary>
	public enum UseLimitType { Runs, Days, Uses }

	public enum CustomFieldType { Text, WideText, Number, Boolean, DateTime, ComboBox, Custom }

	/// <summary>
	/// Each named edition is a separate bit, and x86 and x64 are bits apart from the editions, so
	/// one value can hold both: Pro | x64 is 8 + 64 = 72. HomeEditions (7) and ProEditions (24) are
	/// unions of edition bits, not new bits.
	/// </summary>
	[Flags]
	public enum OSEditions
	{
		None = 0,
		Home = 1,
		HomeMediaCenter = 2,
		HomeTablet = 4,
		Pro = 8,
		ProDomainController = 16,
		x86 = 32,
		x64 = 64,
		HomeEditions = Home | HomeMediaCenter | HomeTablet,
		ProEditions = Pro | ProDomainController,
	}

	/// <summary>
	/// Any is value 0, which is the product an OSRecord keeps when nothing else is assigned.
	/// </summary>
	public enum OSProduct { Any, Windows_XP, Windows_Vista, Windows_7, Windows_8, Windows_10, Windows_Server, Unix, MacOSX }

	/// <summary>
	/// A list whose changes (adds, removes, and changes of items that report them) bubble up.
	/// </summary>
	public abstract class ChangeList<T> : CollectionBase, IChange
	{
		/// <summary>
		/// Raised with the list itself as sender, both for membership changes and for changes
		/// reported by entries.
		/// </summary>
		public event ChangeEventHandler Changed;

		/// <summary>
		/// Setting an index replaces the entry and runs OnSetComplete, which reports the old entry
		/// as removed and the new one as added.
		/// </summary>
		public T this[int index] { get { return (T)List[index]; } set { List[index] = value; } }
		public int Add(T item) { return List.Add(item); }
		/// <summary>
		/// Items are added one at a time, so each raises its own Add event. An element that is not
		/// a T stops the loop with an InvalidCastException, and the items before it stay added.
		/// </summary>
		public void AddRange(IEnumerable items) { foreach (T item in items) List.Add(item); }
		public void Insert(int index, T item) { List.Insert(index, item); }
		public void Remove(T item) { List.Remove(item); }
		public bool Contains(T item) { return List.Contains(item); }
		public int IndexOf(T item) { return List.IndexOf(item); }

		/// <summary>
		/// Only entries that implement IChange are subscribed to. Every ChangeItem subclass does,
		/// so their property setters reach the list.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			if (value is IChange) ((IChange)value).Changed += Item_Changed;
			OnChanged(value, CollectionChangeAction.Add);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			if (value is IChange) ((IChange)value).Changed -= Item_Changed;
			OnChanged(value, CollectionChangeAction.Remove);
		}

		/// <summary>
		/// Removal is handled first so the old entry is unhooked before the new one is hooked. If
		/// the same instance is set again at its own index, it ends up subscribed exactly once.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			OnRemoveComplete(index, oldValue);
			OnInsertComplete(index, newValue);
		}

		/// <summary>
		/// Runs before the list is emptied, while the entries can still be walked and unhooked.
		/// OnClearComplete then sends one Refresh with a null item instead of a Remove for each
		/// entry.
		/// </summary>
		protected override void OnClear()
		{
			foreach (object value in List)
				if (value is IChange) ((IChange)value).Changed -= Item_Changed;
		}

		protected override void OnClearComplete() { OnChanged(null, CollectionChangeAction.Refresh); }

		/// <summary>
		/// The entry's own event args are dropped. Listeners get a Refresh that names the changed
		/// entry but not which of its properties changed, whereas LimitCollection forwards a
		/// limit's args unchanged.
		/// </summary>
		void Item_Changed(object sender, ChangeEventArgs e) { OnChanged(sender, CollectionChangeAction.Refresh); }

		void OnChanged(object item, CollectionChangeAction action)
		{
			if (Changed != null) Changed(this, new ChangeEventArgs("Items", this, item, action));
		}
	}

	/// <summary>
	/// Raises Changed when one of its properties is set.
	/// </summary>
	public abstract class ChangeItem : IChange
	{
		public event ChangeEventHandler Changed;

		/// <summary>
		/// Setters call this after storing the field, so handlers already see the new value.
		/// </summary>
		protected void OnChanged(string name)
		{
			if (Changed != null) Changed(this, new ChangeEventArgs(name, this));
		}
	}

	/// <summary>
	/// A machine an activation limit can be unlocked on: the hardware that makes up its hash and
	/// how many differences are tolerated.
	/// </summary>
	public class ActivationProfile : ChangeItem
	{
		int _referenceId;
		int _tolerance = 3;
		readonly MachineProfileEntryCollection _hardware = new MachineProfileEntryCollection();

		public int ReferenceId { get { return _referenceId; } set { _referenceId = value; OnChanged("ReferenceId"); } }
		public int Tolerance { get { return _tolerance; } set { _tolerance = value; OnChanged("Tolerance"); } }
		/// <summary>
		/// There is no setter, so callers fill this collection in place. This class does not
		/// subscribe to its events.
		/// </summary>
		public MachineProfileEntryCollection Hardware { get { return _hardware; } }

		/// <summary>
		/// This machine's profile, read with this profile's hardware list (the default list when empty).
		/// </summary>
		public MachineProfile MakeMachineProfile()
		{
			// The cast gives both branches of the conditional the common type IEnumerable. An
			// empty hardware list reads the default list rather than producing an empty profile.
			return new MachineProfile(_hardware.Count == 0 ? (System.Collections.IEnumerable)MachineProfile.DefaultHardwareList() : _hardware);
		}

		public override string ToString() { return "Profile " + _referenceId; }
	}

	public class ActivationProfileCollection : ChangeList<ActivationProfile> { }

	/// <summary>A range of IP addresses, both ends included.</summary>
	public class IPRange : ChangeItem
	{
		System.Net.IPAddress _first, _last;
		public System.Net.IPAddress First { get { return _first; } set { _first = value; OnChanged("First"); } }
		public System.Net.IPAddress Last { get { return _last; } set { _last = value; OnChanged("Last"); } }
		/// <summary>
		/// A null end prints as empty text on its side of the dash.
		/// </summary>
		public override string ToString() { return _first + " - " + _last; }
	}

	public class IPRangeCollection : ChangeList<IPRange> { }

	/// <summary>An operating system a limit allows or refuses.</summary>
	public class OSRecord : ChangeItem
	{
		OSProduct _product;
		OSEditions _edition;
		Version _version;
		string _servicePack;

		public OSProduct Product { get { return _product; } set { _product = value; OnChanged("Product"); } }
		public OSEditions Edition { get { return _edition; } set { _edition = value; OnChanged("Edition"); } }
		public Version Version { get { return _version; } set { _version = value; OnChanged("Version"); } }
		public string ServicePack { get { return _servicePack; } set { _servicePack = value; OnChanged("ServicePack"); } }

		/// <summary>The record of the operating system this program runs on.</summary>
		public static OSRecord ThisMachine
		{
			get
			{
				// Builds a new record on every read. The edition gets only the x86 or x64 bit,
				// with no Home or Pro bit. The product is matched on platform first, then on
				// version: 5 gives XP, 6.0 gives Vista, 6.1 gives Windows_7, any other 6.x gives
				// Windows_8, and 10 or above gives Windows_10. Versions such as 4.x or 7 to 9 keep
				// Any, and Windows_Server is never chosen.
				OperatingSystem os = Environment.OSVersion;
				OSRecord record = new OSRecord();
				// Fields are written directly rather than through the setters, so building the
				// record raises no Changed event.
				record._version = os.Version;
				record._servicePack = os.ServicePack;
				record._edition = Environment.Is64BitOperatingSystem ? OSEditions.x64 : OSEditions.x86;
				if (os.Platform == PlatformID.Unix) record._product = OSProduct.Unix;
				else if (os.Platform == PlatformID.MacOSX) record._product = OSProduct.MacOSX;
				else if (os.Version.Major == 5) record._product = OSProduct.Windows_XP;
				else if (os.Version.Major == 6 && os.Version.Minor == 0) record._product = OSProduct.Windows_Vista;
				else if (os.Version.Major == 6 && os.Version.Minor == 1) record._product = OSProduct.Windows_7;
				else if (os.Version.Major == 6) record._product = OSProduct.Windows_8;
				else if (os.Version.Major >= 10) record._product = OSProduct.Windows_10;
				return record;
			}
		}

		public override string ToString() { return _product + " " + _edition + " " + _version; }
	}

	public class OSRecordCollection : ChangeList<OSRecord> { }

	/// <summary>A field the registration form asks for beyond the standard ones.</summary>
	public class CustomRegistrationField : ChangeItem
	{
		string _name, _displayName, _customTypeName;
		CustomFieldType _fieldType;

		public CustomRegistrationField() { }

		/// <summary>
		/// Assigns the fields directly, so construction raises no Changed event.
		/// </summary>
		public CustomRegistrationField(string name, string displayName, CustomFieldType fieldType, string customTypeName)
		{
			_name = name;
			_displayName = displayName;
			_fieldType = fieldType;
			_customTypeName = customTypeName;
		}

		public string Name { get { return _name; } set { _name = value; OnChanged("Name"); } }
		public string DisplayName { get { return _displayName; } set { _displayName = value; OnChanged("DisplayName"); } }
		public CustomFieldType FieldType { get { return _fieldType; } set { _fieldType = value; OnChanged("FieldType"); } }
		public string CustomTypeName { get { return _customTypeName; } set { _customTypeName = value; OnChanged("CustomTypeName"); } }
		public override string ToString() { return _name; }
	}

	public class CustomRegistrationFieldCollection : ChangeList<CustomRegistrationField> { }
}
