using System;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// A collection of <see cref="Element"/>s that relays the events of its items as Item* events.
	/// Items added to a collection with a parent get that parent as their <see cref="Element.Parent"/>.
	/// </summary>
	public abstract class ElementCollection : WithEventsCollection
	{
		object _parent;

		public event ElementEventHandler ItemSelectedChanged;
		public event ElementEventHandler ItemEnabledChanged;
		public event ElementEventHandler ItemVisibleChanged;
		public event ElementEventHandler ItemShown;
		public event ElementEventHandler ItemClosed;
		public event CancelElementHandler ItemClosing;
		public event PropertyChangeEventHandler ItemChanged;

		/// <summary>Occurs when a batch of changes begins: the collection's events are suspended.</summary>
		public event EventHandler Updating
		{
			add {SuspendedEvents += value;}
			remove {SuspendedEvents -= value;}
		}

		/// <summary>Occurs when the batch ends: the collection's events are resumed.</summary>
		public event EventHandler Updated
		{
			add {ResumedEvents += value;}
			remove {ResumedEvents -= value;}
		}

		protected ElementCollection(object parent)
		{
			_parent = parent;
			// The base raises Added and Removed only when someone listens, so the collection
			// listens itself to hook and unhook every item.
			Added += new CollectionEventHandler(Items_Added);
			Removed += new CollectionEventHandler(Items_Removed);
		}

		protected ElementCollection(WithEventsCollection source) : base(source)
		{
			Added += new CollectionEventHandler(Items_Added);
			Removed += new CollectionEventHandler(Items_Removed);
		}

		/// <summary>
		/// The object that owns the collection, or null for the application-wide collections.
		/// </summary>
		public object Parent
		{
			get {return _parent;}
		}

		public Element this[int index]
		{
			get {return List[index] as Element;}
		}

		public int IndexOf(Element element)
		{
			return List.IndexOf(element);
		}

		void Items_Added(object sender, CollectionEventArgs e)
		{
			Element element = e.Element as Element;
			if (element == null)
				return;
			if (_parent != null)
				element.Parent = _parent;
			HookElement(element);
			element.OnAddedToCollection(new ElementEventArgs(element));
		}

		void Items_Removed(object sender, CollectionEventArgs e)
		{
			Element element = e.Element as Element;
			if (element == null)
				return;
			UnhookElement(element);
			element.OnRemovedFromCollection(new ElementEventArgs(element));
		}

		protected virtual void HookElement(Element element)
		{
			element.SelectedChanged += new ElementEventHandler(Element_SelectedChanged);
			element.EnabledChanged += new ElementEventHandler(Element_EnabledChanged);
			element.VisibleChanged += new ElementEventHandler(Element_VisibleChanged);
			element.Shown += new ElementEventHandler(Element_Shown);
			element.Closed += new ElementEventHandler(Element_Closed);
			element.Closing += new CancelElementHandler(Element_Closing);
			element.Changed += new PropertyChangeEventHandler(Element_Changed);
		}

		protected virtual void UnhookElement(Element element)
		{
			element.SelectedChanged -= new ElementEventHandler(Element_SelectedChanged);
			element.EnabledChanged -= new ElementEventHandler(Element_EnabledChanged);
			element.VisibleChanged -= new ElementEventHandler(Element_VisibleChanged);
			element.Shown -= new ElementEventHandler(Element_Shown);
			element.Closed -= new ElementEventHandler(Element_Closed);
			element.Closing -= new CancelElementHandler(Element_Closing);
			element.Changed -= new PropertyChangeEventHandler(Element_Changed);
		}

		void Element_SelectedChanged(object sender, ElementEventArgs e) {DomApplication.Dispatch(ItemSelectedChanged, this, e);}
		void Element_EnabledChanged(object sender, ElementEventArgs e) {DomApplication.Dispatch(ItemEnabledChanged, this, e);}
		void Element_VisibleChanged(object sender, ElementEventArgs e) {DomApplication.Dispatch(ItemVisibleChanged, this, e);}
		void Element_Shown(object sender, ElementEventArgs e) {DomApplication.Dispatch(ItemShown, this, e);}
		void Element_Closed(object sender, ElementEventArgs e) {DomApplication.Dispatch(ItemClosed, this, e);}
		void Element_Closing(object sender, CancelElementEventArgs e) {DomApplication.Dispatch(ItemClosing, this, e);}
		void Element_Changed(object sender, PropertyChangeEventArgs e) {DomApplication.Dispatch(ItemChanged, this, e);}
	}

	/// <summary>
	/// Represents a collection of <see cref="Document"/>s.
	/// </summary>
	public class DocumentCollection : ElementCollection
	{
		public event DialogEventHandler ItemQueryClose;

		public DocumentCollection(object parent) : base(parent) {}

		public new Document this[int index]
		{
			get {return List[index] as Document;}
		}

		/// <summary>
		/// True when any document in the collection has unsaved changes.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				foreach (Document doc in this)
				{
					if (doc.IsDirty)
						return true;
				}
				return false;
			}
		}

		public int Add(Document document) {return List.Add(document);}
		public void Remove(Document document) {List.Remove(document);}
		public bool Contains(Document document) {return List.Contains(document);}
		public int IndexOf(Document document) {return List.IndexOf(document);}

		protected override void HookElement(Element element)
		{
			base.HookElement(element);
			((Document)element).QueryClose += new DialogEventHandler(Document_QueryClose);
		}

		protected override void UnhookElement(Element element)
		{
			base.UnhookElement(element);
			((Document)element).QueryClose -= new DialogEventHandler(Document_QueryClose);
		}

		void Document_QueryClose(object sender, DialogEventArgs e)
		{
			if (ItemQueryClose != null)
				ItemQueryClose(this, e);
		}
	}

	/// <summary>
	/// Represents the collection of <see cref="DocumentEditor"/>s of a <see cref="Document"/>.
	/// </summary>
	public class DocumentEditorCollection : ElementCollection
	{
		public DocumentEditorCollection(Document parent) : base(parent) {}

		public new DocumentEditor this[int index]
		{
			get {return List[index] as DocumentEditor;}
		}

		public int Add(DocumentEditor editor) {return List.Add(editor);}
		public void Remove(DocumentEditor editor) {List.Remove(editor);}
		public bool Contains(DocumentEditor editor) {return List.Contains(editor);}
		public int IndexOf(DocumentEditor editor) {return List.IndexOf(editor);}
	}

	/// <summary>
	/// Represents a collection of <see cref="Type"/>s, such as the editors of a document type.
	/// </summary>
	public class TypeCollection : WithEventsCollection
	{
		public TypeCollection() {}

		public Type this[int index]
		{
			get {return List[index] as Type;}
		}

		public int Add(Type type) {return List.Add(type);}
		public bool Contains(Type type) {return List.Contains(type);}
	}
}
