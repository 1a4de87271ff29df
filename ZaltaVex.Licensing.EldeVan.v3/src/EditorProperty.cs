using System;
using System.Reflection;

using ZaltaVex.AppDom.v3;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.EldeVan.v3 {
	public class EditorProperty:IComparable {
		public readonly PropertyInfo Property;
		public string FriendlyName;
		public string PropertyName;							// name of the property
		public PropertyFlags Flags;							// property flags
		public decimal Min;									// min value of the integer or date
		public decimal Max;									// max value of the integer or date
		public string Tip;									// description of how to use the property
		public Control Control;								// the control that renders the property
		public bool AutoSize;
		public bool ShowLabel;								// show the label above the control
		public int SortOrder;								// the order in which it appears
		public int SpaceAfter;								// the pixels to inset after

		/// <summary>
		/// A null property is accepted and leaves both names null, which CompareTo sorts first.
		/// </summary>
		public EditorProperty(PropertyInfo property) {
			Property = property;
			if (property != null) {
				FriendlyName = property.Name;
				PropertyName = property.Name;
			} else {
				FriendlyName = null;
				PropertyName = null;
			}
			Flags = PropertyFlags.NotSet;
			// Defaults span the full int range, so no limit applies until a caller narrows it.
			Min = int.MinValue;
			Max = int.MaxValue;
			Tip = null;
			Control = null;
			AutoSize = true;
			SortOrder = 100;
			ShowLabel = true;
			SpaceAfter = 6;

			// Replaces the raw property name set above with a title-cased form; stays null when
			// there is no property.
			FriendlyName = MakeFriendlyName(true);
		}

		/// <summary>
		/// Orders by SortOrder, then non-advanced before advanced, then by FriendlyName; e.g.
		/// SortOrder 50 precedes 100 whatever the flags.
		/// </summary>
		int IComparable.CompareTo(object obj) {
			if (obj == null) return +1;

			// Casting throws if obj is not an EditorProperty.
			EditorProperty ep = (EditorProperty)obj;
			if (ep.SortOrder != this.SortOrder) return this.SortOrder.CompareTo(ep.SortOrder);
			if ((this.Flags & PropertyFlags.Advanced) != (ep.Flags & PropertyFlags.Advanced)) {
				if ((this.Flags & PropertyFlags.Advanced) == 0) return -1;
				else return +1;
			}
			// Null names sort before any named entry so the comparison stays consistent for
			// nameless properties.
			if (this.FriendlyName == null && ep.FriendlyName == null) return 0;
			if (this.FriendlyName == null) return -1;
			return this.FriendlyName.CompareTo(ep.FriendlyName);
		}

		public string MakeFriendlyName(bool titleCase) {
			if (Property != null) return Elrora.Shared.Toolbox.MakeFriendlyName(Property.Name, titleCase);
			else return null;
		}
	}
}
