using System;
using System.Windows.Forms;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Provides data for element events that can be cancelled.
	/// </summary>
	public class CancelElementEventArgs : ElementEventArgs
	{
		bool _cancel;

		public CancelElementEventArgs(Element element) : base(element) {}

		public bool Cancel
		{
			get {return _cancel;}
			set {_cancel = value;}
		}
	}

	/// <summary>
	/// Provides data for element events that involve a control, such as attaching a host or a
	/// context menu.
	/// </summary>
	public class ControlEventArgs : ElementEventArgs
	{
		Control _control;

		public ControlEventArgs(Element element, Control control) : base(element)
		{
			_control = control;
		}

		public Control Control
		{
			get {return _control;}
			set {_control = value;}
		}
	}

	/// <summary>
	/// Provides data for events that ask the user a question; DialogResult carries the answer.
	/// </summary>
	public class DialogEventArgs : ElementEventArgs
	{
		DialogResult _dialogResult = DialogResult.None;

		public DialogEventArgs(Element element) : base(element) {}

		public DialogResult DialogResult
		{
			get {return _dialogResult;}
			set {_dialogResult = value;}
		}
	}

	/// <summary>
	/// Provides data for document events.
	/// </summary>
	public class DocumentEventArgs : ElementEventArgs
	{
		public DocumentEventArgs(Document document) : base(document) {}

		public Document Document
		{
			get {return Element as Document;}
		}
	}

	/// <summary>
	/// Provides data for events that report whether the work they ask for was done.
	/// </summary>
	public class SuccessEventArgs : EventArgs
	{
		bool _success;

		public bool Success
		{
			get {return _success;}
			set {_success = value;}
		}
	}

	/// <summary>
	/// Provides data for opening, saving and file path queries. Handlers set Success when they
	/// handled the file and may change Path.
	/// </summary>
	public class FileEventArgs : SuccessEventArgs
	{
		Document _document;
		string _path;

		public FileEventArgs(Document document, string path)
		{
			_document = document;
			_path = path;
		}

		public Document Document
		{
			get {return _document;}
		}

		public string Path
		{
			get {return _path;}
			set {_path = value;}
		}
	}

	/// <summary>
	/// Provides data for events that carry a string, such as a document type id or a status text.
	/// </summary>
	public class StringEventArgs : SuccessEventArgs
	{
		string _value;

		public StringEventArgs(string value)
		{
			_value = value;
		}

		public string Value
		{
			get {return _value;}
			set {_value = value;}
		}
	}

	/// <summary>
	/// Provides data for help requests; resolvers set ResolvedAddress.
	/// </summary>
	public class HelpEventArgs : EventArgs
	{
		string _helpAddress;
		string _resolvedAddress;
		Element _element;

		public HelpEventArgs(string helpAddress, Element element)
		{
			_helpAddress = helpAddress;
			_element = element;
		}

		public string HelpAddress
		{
			get {return _helpAddress;}
		}

		public string ResolvedAddress
		{
			get {return _resolvedAddress;}
			set {_resolvedAddress = value;}
		}

		public Element Element
		{
			get {return _element;}
		}
	}

	/// <summary>
	/// Provides data for progress reports.
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		int _value, _minimum, _maximum;

		public ProgressEventArgs(int value, int minimum, int maximum)
		{
			_value = value;
			_minimum = minimum;
			_maximum = maximum;
		}

		public int Value {get {return _value;}}
		public int Minimum {get {return _minimum;}}
		public int Maximum {get {return _maximum;}}
	}

	/// <summary>
	/// Provides data for the change of a named property of an element.
	/// </summary>
	public class PropertyChangeEventArgs : ElementEventArgs
	{
		string _property;

		public PropertyChangeEventArgs(Element element, string property) : base(element)
		{
			_property = property;
		}

		public string Property
		{
			get {return _property;}
		}
	}
}
