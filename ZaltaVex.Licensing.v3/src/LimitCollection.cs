using System;
using System.Collections;
using System.ComponentModel;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// The limits of a license or of a parent limit. Adding or removing a limit raises Changed
	/// with the name "Limits" on the owner.
	/// </summary>
	public class LimitCollection : CollectionBase, IChange
	{
		readonly object _owner;

		public event ChangeEventHandler Changed;

		internal LimitCollection(object owner) { _owner = owner; }

		public object Owner { get { return _owner; } }

		/// <summary>The license these limits belong to, through any parent limits, or null.</summary>
		public SecureLicense License
		{
			get
			{
				Limit limit = _owner as Limit;
				if (limit == null) return _owner as SecureLicense;
				return limit.ParentCollection == null ? null : limit.ParentCollection.License;
			}
		}

		public Limit this[int index] { get { return (Limit)List[index]; } }

		/// <summary>
		/// The limit with the given id, searching child limits too.
		/// </summary>
		public Limit this[string limitId]
		{
			get
			{
				foreach (Limit limit in List)
				{
					if (limit.LimitId == limitId) return limit;
					Limit child = limit.Limits[limitId];
					if (child != null) return child;
				}
				return null;
			}
		}

		/// <summary>
		/// The first limit of the given type, searching child limits too.
		/// </summary>
		public Limit this[Type type]
		{
			get
			{
				Limit[] found = FindLimitsByType(type, true);
				return found.Length == 0 ? null : found[0];
			}
		}

		public int Add(Limit limit) { return List.Add(limit); }
		public void Insert(int index, Limit limit) { List.Insert(index, limit); }
		public void Remove(Limit limit) { List.Remove(limit); }
		public int IndexOf(Limit limit) { return List.IndexOf(limit); }
		public bool Contains(Limit limit) { return List.Contains(limit); }

		public Limit[] FindLimitsByType(Type type, bool recursive)
		{
			ArrayList found = new ArrayList();
			foreach (Limit limit in List)
			{
				if (type.IsInstanceOfType(limit)) found.Add(limit);
				if (recursive) found.AddRange(limit.Limits.FindLimitsByType(type, true));
			}
			return (Limit[])found.ToArray(typeof(Limit));
		}

		/// <summary>
		/// The limits that can be extended, searching child limits too, or null if there are none.
		/// </summary>
		public Limit[] FindExtendableLimits()
		{
			ArrayList found = new ArrayList();
			foreach (Limit limit in FindLimitsByType(typeof(Limit), true))
				if (limit is IExtendableLimit) found.Add(limit);
			return found.Count == 0 ? null : (Limit[])found.ToArray(typeof(Limit));
		}

		/// <summary>
		/// The limit at a depth-first ordinal, as given by Limit.GetOrdinal.
		/// </summary>
		public Limit FindLimitByOrdinal(int ordinal)
		{
			Limit[] all = FindLimitsByType(typeof(Limit), true);
			return ordinal >= 0 && ordinal < all.Length ? all[ordinal] : null;
		}

		internal bool FindOrdinal(Limit target, ref int ordinal)
		{
			foreach (Limit limit in List)
			{
				if (limit == target) return true;
				ordinal++;
				if (limit.Limits.FindOrdinal(target, ref ordinal)) return true;
			}
			return false;
		}

		protected override void OnValidate(object value)
		{
			if (!(value is Limit)) throw new ArgumentException("Only limits can be added.", "value");
		}

		protected override void OnInsertComplete(int index, object value)
		{
			Limit limit = (Limit)value;
			limit.SetParentCollection(this);
			limit.Changed += Limit_Changed;
			OnChanged(limit, CollectionChangeAction.Add);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Limit limit = (Limit)value;
			limit.SetParentCollection(null);
			limit.Changed -= Limit_Changed;
			OnChanged(limit, CollectionChangeAction.Remove);
		}

		protected override void OnClear()
		{
			foreach (Limit limit in List)
			{
				limit.SetParentCollection(null);
				limit.Changed -= Limit_Changed;
			}
		}

		protected override void OnClearComplete() { OnChanged(null, CollectionChangeAction.Refresh); }

		// A limit's own changes pass up unchanged; the owner pushes itself as they bubble on.
		void Limit_Changed(object sender, ChangeEventArgs e)
		{
			if (Changed != null) Changed(this, e);
		}

		void OnChanged(Limit limit, CollectionChangeAction action)
		{
			if (Changed != null)
				Changed(this, new ChangeEventArgs("Limits", _owner, limit, action));
		}
	}
}
