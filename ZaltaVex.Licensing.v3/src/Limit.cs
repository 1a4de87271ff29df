using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// The base of every limit in a license. A limit's settings are its public properties; a
	/// change to any of them bubbles up through the owning collections to the license file.
	/// </summary>
	public abstract class Limit : IChange, IComparable, ICloneable
	{
		string _limitId = Guid.NewGuid().ToString("N");
		readonly LimitCollection _limits;
		LimitCollection _parentCollection;

		public event ChangeEventHandler Changed;

		protected Limit()
		{
			_limits = new LimitCollection(this);
			_limits.Changed += delegate(object sender, ChangeEventArgs e)
			{
				if (e.BubbleStack.Peek() != this) e.BubbleStack.Push(this);
				OnChanged(e);
			};
		}

		public string LimitId
		{
			get { return _limitId; }
			set { _limitId = value; OnChanged("LimitId"); }
		}

		/// <summary>
		/// The friendly name of the limit type, e.g. "Time" for TimeLimit.
		/// </summary>
		[XmlIgnore]
		public virtual string Name
		{
			get
			{
				string name = GetType().Name;
				return name.EndsWith("Limit") && name.Length > 5 ? name.Substring(0, name.Length - 5) : name;
			}
		}

		[XmlIgnore]
		public virtual string Description
		{
			get
			{
				LimitEditorAttribute att = Attribute.GetCustomAttribute(GetType(), typeof(LimitEditorAttribute), true) as LimitEditorAttribute;
				return att == null ? Name + " limit." : att.Description;
			}
		}

		/// <summary>
		/// A short text of the limit's main settings.
		/// </summary>
		[XmlIgnore]
		public virtual string SummaryText { get { return null; } }

		[XmlIgnore]
		public string NameAndSummary
		{
			get
			{
				string summary = SummaryText;
				return summary == null || summary.Length == 0 ? Name : Name + " (" + summary + ")";
			}
		}

		[XmlIgnore]
		public LimitCollection Limits { get { return _limits; } }

		[XmlIgnore]
		public bool HasChildLimits { get { return _limits.Count > 0; } }

		[XmlIgnore]
		public LimitCollection ParentCollection
		{
			get { return _parentCollection; }
		}

		internal void SetParentCollection(LimitCollection parent) { _parentCollection = parent; }

		/// <summary>
		/// The position of this limit in its license, counting depth first from 0, or -1 when the
		/// limit is in no license.
		/// </summary>
		public int GetOrdinal()
		{
			LimitCollection root = _parentCollection;
			while (root != null && root.Owner is Limit && ((Limit)root.Owner).ParentCollection != null)
				root = ((Limit)root.Owner).ParentCollection;
			if (root == null) return -1;
			int ordinal = 0;
			return root.FindOrdinal(this, ref ordinal) ? ordinal : -1;
		}

		/// <summary>
		/// Makes a limit from its type name, with or without the "Limit" ending ("Time",
		/// "TimeLimit"), or from an assembly qualified type name. Gives null if no type matches.
		/// </summary>
		public static Limit CreateLimitFromName(string name)
		{
			if (name == null) return null;
			Type type = null;
			foreach (Type t in typeof(Limit).Assembly.GetTypes())
			{
				if (!t.IsAbstract && typeof(Limit).IsAssignableFrom(t) &&
					(string.Compare(t.Name, name, true) == 0 || string.Compare(t.Name, name + "Limit", true) == 0))
				{
					type = t;
					break;
				}
			}
			if (type == null && name.IndexOf(',') > 0)
			{
				try { type = Type.GetType(name, false); } catch { }
				if (type != null && !typeof(Limit).IsAssignableFrom(type)) type = null;
			}
			return type == null ? null : (Limit)Activator.CreateInstance(type, true);
		}

		public virtual object Clone()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement element = WriteLimit(doc);
			return ReadLimit(element);
		}

		public int CompareTo(object obj)
		{
			Limit other = obj as Limit;
			return other == null ? 1 : string.Compare(NameAndSummary, other.NameAndSummary, StringComparison.CurrentCulture);
		}

		public override string ToString() { return NameAndSummary; }

		internal XmlElement WriteLimit(XmlDocument doc)
		{
			XmlElement element = doc.CreateElement("Limit");
			Type type = GetType();
			element.SetAttribute("type", type.Assembly == typeof(Limit).Assembly ? type.Name : type.AssemblyQualifiedName);
			XmlPersist.Write(element, this);
			foreach (Limit child in _limits)
				element.AppendChild(child.WriteLimit(doc));
			return element;
		}

		internal static Limit ReadLimit(XmlElement element)
		{
			Limit limit = CreateLimitFromName(element.GetAttribute("type"));
			if (limit == null)
				throw new ZaltaVex.Licensing.Management.v3.SecureLicenseException("E_UnknownLimit", "Unknown limit type: " + element.GetAttribute("type"));
			XmlPersist.Read(element, limit);
			foreach (XmlElement child in element.SelectNodes("Limit"))
				limit.Limits.Add(ReadLimit(child));
			return limit;
		}

		/// <summary>
		/// Raises Changed for a property of this limit.
		/// </summary>
		protected void OnChanged(string name)
		{
			OnChanged(new ChangeEventArgs(name, this));
		}

		internal void OnChanged(ChangeEventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		/// <summary>
		/// Hooks a list or other part of this limit so that its changes bubble up as changes of
		/// the named property.
		/// </summary>
		protected T Watch<T>(T part, string name) where T : IChange
		{
			part.Changed += delegate(object sender, ChangeEventArgs e)
			{
				e.BubbleStack.Push(this);
				OnChanged(new ChangeEventArgs(name, this, e.CollectionItem, e.CollectionAction));
			};
			return part;
		}
	}

	/// <summary>
	/// A limit that can be extended by a license extension code.
	/// </summary>
	public interface IExtendableLimit : IServerLimit
	{
		bool CanExtend { get; set; }
		bool CanExtendByCode { get; set; }
		int ExtensionAmount { get; set; }
		CodeAlgorithm CodeAlgorithm { get; set; }
	}

	/// <summary>
	/// The servers and extension settings that each extendable limit has.
	/// </summary>
	public abstract class ExtendableLimit : Limit, IExtendableLimit
	{
		readonly UriCollection _servers;
		protected ExtendableLimit() { _servers = Watch(new UriCollection(), "Servers"); }
		public UriCollection Servers { get { return _servers; } }
		bool _canExtend = true;
		public bool CanExtend { get { return _canExtend; } set { _canExtend = value; OnChanged("CanExtend"); } }
		bool _canExtendByCode = true;
		public bool CanExtendByCode { get { return _canExtendByCode; } set { _canExtendByCode = value; OnChanged("CanExtendByCode"); } }
		int _extensionAmount = 0;
		public int ExtensionAmount { get { return _extensionAmount; } set { _extensionAmount = value; OnChanged("ExtensionAmount"); } }
		CodeAlgorithm _codeAlgorithm;
		public CodeAlgorithm CodeAlgorithm { get { return _codeAlgorithm; } set { _codeAlgorithm = value; OnChanged("CodeAlgorithm"); } }
	}

	/// <summary>
	/// A limit that talks to license servers.
	/// </summary>
	public interface IServerLimit
	{
		UriCollection Servers { get; }
	}

	/// <summary>
	/// Names the editor class (in ZaltaVex.Licensing.EldeVan.v3) for a limit type, with its icon,
	/// category and help.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class LimitEditorAttribute : Attribute
	{
		string _type;
		string _iconResource;
		string _category;
		string _description;
		string _referenceHelp;
		string _contextHelp;
		string _selectionHelp;

		public LimitEditorAttribute(string type) { _type = type; }

		public LimitEditorAttribute(string type, string iconResource, string category) : this(type)
		{
			_iconResource = iconResource;
			_category = category;
		}

		public string Type { get { return _type; } }
		public string Category { get { return _category; } set { _category = value; } }
		public string Description { get { return _description; } set { _description = value; } }
		public string ReferenceHelp { get { return _referenceHelp; } set { _referenceHelp = value; } }
		public string ContextHelp { get { return _contextHelp; } set { _contextHelp = value; } }
		public string SelectionHelp { get { return _selectionHelp; } set { _selectionHelp = value; } }

		/// <summary>
		/// The icon, read from the embedded resource named by IconResource, or null.
		/// </summary>
		public Image Icon
		{
			get
			{
				if (_iconResource == null) return null;
				System.IO.Stream stream = typeof(Limit).Assembly.GetManifestResourceStream(_iconResource);
				return stream == null ? null : Image.FromStream(stream);
			}
		}

		public static Image GetIcon(Limit limit)
		{
			if (limit == null) return null;
			LimitEditorAttribute att = GetCustomAttribute(limit.GetType(), typeof(LimitEditorAttribute), true) as LimitEditorAttribute;
			return att == null ? null : att.Icon;
		}
	}
}
