using System;
using System.Text;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Describes a kind of <see cref="Document"/>: its id, names, file extensions, the runtime
	/// class created for it and the editors that can show it.
	/// </summary>
	public class DocumentType
	{
		string _typeId;
		string _name;
		string _newFileName;
		string[] _extensions;
		string _description;
		Type _documentRuntimeType = typeof(Document);
		TypeCollection _editors = new TypeCollection();
		ImageOrIndex _icon = new ImageOrIndex();
		ImageOrIndex _icon32 = new ImageOrIndex();
		bool _showInOpenFileSave = true;
		CommandBar _primaryCommandBar;
		int _newCount;

		/// <param name="typeId">The id of the type, such as "TRANSLATION".</param>
		/// <param name="name">The name shown for the type.</param>
		/// <param name="newFileName">The base of the names given to new documents.</param>
		/// <param name="extensions">The file extensions, with the leading dot.</param>
		public DocumentType(string typeId, string name, string newFileName, params string[] extensions)
		{
			_typeId = typeId;
			_name = name;
			_newFileName = newFileName;
			_extensions = extensions == null ? new string[0] : extensions;
		}

		public string TypeId {get {return _typeId;}}
		public string Name {get {return _name;}}
		public string NewFileName {get {return _newFileName;}}
		public string[] Extensions {get {return _extensions;}}

		public string Description
		{
			get {return _description;}
			set {_description = value;}
		}

		/// <summary>
		/// The <see cref="Document"/> class created for documents of this type; it must have a
		/// constructor taking the DocumentType.
		/// </summary>
		public Type DocumentRuntimeType
		{
			get {return _documentRuntimeType;}
			set {_documentRuntimeType = value;}
		}

		public TypeCollection Editors {get {return _editors;}}

		public ImageOrIndex Icon
		{
			get {return _icon;}
			set {_icon = value;}
		}

		public ImageOrIndex Icon32
		{
			get {return _icon32;}
			set {_icon32 = value;}
		}

		public bool ShowInOpenFileSave
		{
			get {return _showInOpenFileSave;}
			set {_showInOpenFileSave = value;}
		}

		public CommandBar PrimaryCommandBar
		{
			get {return _primaryCommandBar;}
			set {_primaryCommandBar = value;}
		}

		/// <summary>
		/// Makes the name of a new document, such as "Translation1" then "Translation2".
		/// </summary>
		public string MakeNewName()
		{
			_newCount++;
			return (_newFileName == null ? _name : _newFileName) + _newCount;
		}

		string Patterns
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (string ext in _extensions)
				{
					if (sb.Length > 0)
						sb.Append(';');
					sb.Append('*').Append(ext);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Makes a file dialog filter entry, such as "License File (*.lic;*.ldat)|*.lic;*.ldat".
		/// </summary>
		public string MakeFilter()
		{
			string patterns = Patterns;
			return string.Format("{0} ({1})|{1}", _name, patterns.Length == 0 ? "*.*" : patterns);
		}

		/// <summary>
		/// Makes one filter entry for all the extensions of the given types; empty when they have
		/// none.
		/// </summary>
		public static string MakeSupportedFiles(string title, DocumentTypeCollection types, bool includeHidden)
		{
			StringBuilder sb = new StringBuilder();
			foreach (DocumentType dt in types)
			{
				if (!includeHidden && !dt.ShowInOpenFileSave)
					continue;
				string patterns = dt.Patterns;
				if (patterns.Length == 0)
					continue;
				if (sb.Length > 0)
					sb.Append(';');
				sb.Append(patterns);
			}
			if (sb.Length == 0)
				return "";
			return string.Format("{0} ({1})|{1}", title == null ? "All Supported Files" : title, sb);
		}

		/// <summary>
		/// Finds the registered type that handles the extension, ignoring case; null if none.
		/// </summary>
		public static DocumentType FindByExtension(string extension)
		{
			if (extension == null)
				return null;
			foreach (DocumentType dt in DomApplication.DocumentTypes)
			{
				foreach (string ext in dt._extensions)
				{
					if (string.Compare(ext, extension, true) == 0)
						return dt;
				}
			}
			return null;
		}

		public override string ToString()
		{
			return _name;
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="DocumentType"/>s, looked up by <see cref="DocumentType.TypeId"/>.
	/// </summary>
	public class DocumentTypeCollection : WithEventsCollection
	{
		public DocumentTypeCollection() {}

		public DocumentType this[int index]
		{
			get {return List[index] as DocumentType;}
		}

		public DocumentType this[string typeId]
		{
			get
			{
				int i = IndexOfId(typeId);
				return i == -1 ? null : this[i];
			}
		}

		public int Add(DocumentType type)
		{
			return List.Add(type);
		}

		/// <summary>
		/// Adds the registered type with the id, so that bars and commands can name the types they
		/// belong to; an id not registered yet is kept by id alone.
		/// </summary>
		public int Add(string typeId)
		{
			DocumentType type = this == DomApplication.DocumentTypes ? null : DomApplication.DocumentTypes[typeId];
			return Add(type == null ? new DocumentType(typeId, typeId, typeId) : type);
		}

		public void Remove(DocumentType type)
		{
			List.Remove(type);
		}

		/// <summary>
		/// Matches by TypeId, so a type added by id matches the registered type.
		/// </summary>
		public bool Contains(DocumentType type)
		{
			return type != null && IndexOfId(type.TypeId) != -1;
		}

		public int IndexOfId(string typeId)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].TypeId == typeId)
					return i;
			}
			return -1;
		}
	}
}
