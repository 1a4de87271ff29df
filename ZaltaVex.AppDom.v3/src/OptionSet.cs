using System;
using System.Windows.Forms;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// A page of the options dialog. The dialog loads the editor when the page is first shown in
	/// a session, validates it, and saves it on OK.
	/// </summary>
	public class OptionEditor : UserControl
	{
		string _sessionId;
		string _contextHelpAddress;

		/// <summary>Control used to popup informational tips</summary>
		public PowerTip InfoTip = new PowerTip();

		public OptionEditor() { Dock = DockStyle.Fill; }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				InfoTip.Dispose();
			base.Dispose(disposing);
		}

		public virtual void LoadOptions() {}

		public virtual void SaveOptions() {}

		/// <summary>
		/// Reports each invalid value to the reporter.
		/// </summary>
		public virtual void ValidateOptions(ErrorReporter reporter) {}

		/// <summary>
		/// The options dialog session in which the editor was last loaded.
		/// </summary>
		public string SessionId
		{
			get {return _sessionId;}
			set {_sessionId = value;}
		}

		/// <summary>URL to the help topic of the page.</summary>
		public virtual string ContextHelpAddress
		{
			get {return _contextHelpAddress;}
			set {_contextHelpAddress = value;}
		}
	}

	/// <summary>
	/// A named set of options with an optional editor and sub-sets, shown as a node of the options
	/// dialog.
	/// </summary>
	public class OptionSet
	{
		string _name;
		OptionEditor _editor;
		OptionSetCollection _subOptions = new OptionSetCollection();

		public OptionSet(string name, OptionEditor editor)
		{
			_name = name;
			_editor = editor;
		}

		public string Name {get {return _name;}}
		public OptionEditor Editor {get {return _editor;}}
		public OptionSetCollection SubOptions {get {return _subOptions;}}

		public override string ToString()
		{
			return _name;
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="OptionSet"/>s.
	/// </summary>
	public class OptionSetCollection : WithEventsCollection
	{
		public OptionSetCollection() {}

		public OptionSet this[int index]
		{
			get {return List[index] as OptionSet;}
		}

		/// <summary>
		/// Finds the set with the name in this collection or, failing that, among the sub-sets.
		/// </summary>
		public OptionSet this[string name]
		{
			get
			{
				foreach (OptionSet os in this)
				{
					if (os.Name == name)
						return os;
				}
				foreach (OptionSet os in this)
				{
					OptionSet sub = os.SubOptions[name];
					if (sub != null)
						return sub;
				}
				return null;
			}
		}

		public int Add(OptionSet optionSet) {return List.Add(optionSet);}
		public void Remove(OptionSet optionSet) {List.Remove(optionSet);}
		public bool Contains(OptionSet optionSet) {return List.Contains(optionSet);}
	}
}
