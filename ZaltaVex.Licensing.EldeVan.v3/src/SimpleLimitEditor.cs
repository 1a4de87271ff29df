/*
 * Builds a scrolling editor for a limit again each time the limit changes. Its properties are
 * gathered by reflection, split into groups, and sorted, and each gets a row with a control chosen
 * from its type unless the property already supplies one. Each bound control starts with the value
 * read from the property's owner and, on every change, writes back through Store. Store shows
 * conversion or setter errors in the nearest error container. A _loading flag covers each build so
 * the values placed in controls are not written straight back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using StringCollection = System.Collections.Specialized.StringCollection;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Limit editor that lays out the limit's properties in groups, one row per property, with a
	/// control made for the property's type (or the one the property names) bound to the limit.
	/// Derived editors choose the groups, tips and order by overriding GetPropertyGroups.
	/// </summary>
	public class SimpleLimitEditor : LimitEditor
	{
		/// <summary>
		/// One tooltip component is shared by all rows and is disposed with the editor.
		/// </summary>
		ToolTip _tips = new ToolTip();
		/// <summary>
		/// Raised during BuildControls; the change handlers made in Bind ignore events while it is
		/// set.
		/// </summary>
		bool _loading;

		protected SimpleLimitEditor() { }

		public SimpleLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
		{
			AutoScroll = true;
		}

		/// <summary>
		/// One EditorProperty for each public property of the limit's own type: the settable ones
		/// and the collections, but none of the Limit base class.
		/// </summary>
		protected virtual EditorProperty[] GetLimitProperties()
		{
			List<EditorProperty> properties = new List<EditorProperty>();
			if (Limit == null)
				return properties.ToArray();
			foreach (PropertyInfo property in Limit.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				// Skips the properties declared on Limit itself, unreadable ones, and indexers,
				// which GetValue with no index arguments cannot read.
				if (property.DeclaringType == typeof(Limit) || !property.CanRead || property.GetIndexParameters().Length > 0)
					continue;
				// A read-only property is kept only when it is a collection, which can still be
				// shown or filled in place.
				if (!property.CanWrite && !typeof(ICollection).IsAssignableFrom(property.PropertyType))
					continue;
				properties.Add(new EditorProperty(property));
			}
			return properties.ToArray();
		}

		/// <summary>
		/// The important properties first, expanded, and the others in a collapsed group.
		/// </summary>
		protected virtual PropertyGroup[] GetPropertyGroups()
		{
			List<EditorProperty> important = new List<EditorProperty>();
			List<EditorProperty> other = new List<EditorProperty>();
			foreach (EditorProperty property in GetLimitProperties())
			{
				// Properties without the Advanced flag go to the first group.
				if ((property.Flags & PropertyFlags.Advanced) == 0)
					important.Add(property);
				else
					other.Add(property);
			}
			// The first group starts open and the second collapsed. BuildControls skips a group
			// with no properties.
			return new PropertyGroup[]
			{
				new PropertyGroup("Options", true, important.ToArray()),
				new PropertyGroup("Other Properties", false, other.ToArray())
			};
		}

		/// <summary>
		/// True for the properties of an extendable limit that say how it is extended; gives them
		/// their tips.
		/// </summary>
		protected bool ProcessExtensionProperty(EditorProperty property)
		{
			// Returns false for a limit that is not extendable or for an entry that has no
			// PropertyInfo.
			if (!(Limit is IExtendableLimit) || property.Property == null)
				return false;
			switch (property.Property.Name)
			{
				case "CanExtend":
					property.Tip = "Indicates if the limit can be extended.";
					property.SortOrder = 10;
					return true;
				case "CanExtendByCode":
					property.Tip = "Indicates if the limit can be extended by entering an extension code.";
					property.Flags |= PropertyFlags.Indent;
					property.SortOrder = 11;
					return true;
				// ExtensionAmount keeps any tip it already has; only its place in the order is
				// set.
				case "ExtensionAmount":
					property.SortOrder = 12;
					return true;
				case "CodeAlgorithm":
					property.Tip = "The algorithm used to make extension codes.";
					property.SortOrder = 13;
					return true;
			}
			return false;
		}

		/// <summary>
		/// A serial number mask is edited in upper case with the fixed font.
		/// </summary>
		protected void ProcessMaskProperty(EditorProperty property)
		{
			TextBox text = new TextBox();
			text.CharacterCasing = CharacterCasing.Upper;
			text.Font = FixedFont;
			// Because Control is set, MakeRow uses this box instead of making one. It is still
			// bound unless the property has NoAutoMap.
			property.Control = text;
		}

		protected override void OnLimitChanged(EventArgs e)
		{
			base.OnLimitChanged(e);
			// Every change of limit throws away the old rows and builds new ones for the new
			// limit.
			BuildControls();
		}

		void BuildControls()
		{
			SuspendLayout();
			_loading = true;
			try
			{
				Controls.Clear();
				// Returning here still runs the finally block, which clears the flag and resumes
				// layout.
				if (Limit == null)
					return;

				// Rows are docked to the top, so they are added from the last to the first.
				List<Control> rows = new List<Control>();
				foreach (PropertyGroup group in GetPropertyGroups())
				{
					if (group.Properties == null || group.Properties.Length == 0)
						continue;
					// Sorting a copy leaves the order of the group's own array untouched.
					EditorProperty[] properties = (EditorProperty[])group.Properties.Clone();
					Array.Sort(properties);

					Panel body = new Panel();
					body.Dock = DockStyle.Top;
					body.AutoSize = true;
					body.Padding = new Padding(8, 0, 4, 4);
					// The header is a check box drawn as a button. Its checked state and the
					// body's visibility start from whether the group is important.
					body.Visible = group.Important;

					CheckBox header = new CheckBox();
					header.Appearance = System.Windows.Forms.Appearance.Button;
					header.FlatStyle = FlatStyle.Flat;
					header.Text = group.Name;
					header.Font = BoldFont;
					header.TextAlign = ContentAlignment.MiddleLeft;
					header.Checked = group.Important;
					header.Dock = DockStyle.Top;
					header.Height = 24;
					// header and body are declared inside the loop, so each handler captures its
					// own pair and toggles only its group's body.
					header.CheckedChanged += delegate { body.Visible = header.Checked; };
					rows.Add(header);

					List<Control> bodyRows = new List<Control>();
					foreach (EditorProperty property in properties)
						bodyRows.Add(MakeRow(property));
					// Added in reverse so that, with top docking, the first sorted property
					// appears at the top of its group.
					for (int i = bodyRows.Count - 1; i >= 0; i--)
						body.Controls.Add(bodyRows[i]);
					rows.Add(body);
				}
				for (int i = rows.Count - 1; i >= 0; i--)
					Controls.Add(rows[i]);
			}
			finally
			{
				_loading = false;
				ResumeLayout(true);
			}
		}

		Control MakeRow(EditorProperty property)
		{
			Control control = property.Control;
			// Only properties backed by a PropertyInfo and not marked NoAutoMap are bound,
			// including those whose control was supplied in advance.
			bool bound = property.Property != null && (property.Flags & PropertyFlags.NoAutoMap) == 0;
			if (control == null)
				control = MakeControl(property);
			if (bound)
				Bind(property, control);
			TimeLimitEditorControl time = control as TimeLimitEditorControl;
			// A time limit editor given for a TimeLimit gets the limit wrapped in a
			// DataChangeWrapper, as the Easy editor does.
			if (time != null && Limit is TimeLimit)
				time.Mapper.ObjectInstance = new DataChangeWrapper(Limit);
			if (property.Tip != null)
				_tips.SetToolTip(control, property.Tip);

			Panel row = new Panel();
			row.Dock = DockStyle.Top;
			// Indented rows start 16 pixels in, and SpaceAfter adds padding below the row.
			row.Padding = new Padding((property.Flags & PropertyFlags.Indent) != 0 ? 16 : 0, 0, 0, property.SpaceAfter);
			int top = 0;
			// Check boxes carry their own text, and full-width controls take no label; other
			// labelled properties get one above the control.
			if (property.ShowLabel && property.FriendlyName != null && !(control is CheckBox) && (property.Flags & PropertyFlags.FullWidth) == 0)
			{
				Label label = new Label();
				label.Text = property.FriendlyName;
				label.AutoSize = true;
				label.Location = new Point(row.Padding.Left, 0);
				row.Controls.Add(label);
				// The control sits 2 pixels below the label's preferred height.
				top = label.PreferredHeight + 2;
			}
			control.Location = new Point(row.Padding.Left, top);
			if (property.AutoSize || (property.Flags & PropertyFlags.FullWidth) != 0)
			{
				// Fills the client width less the indent and a 24-pixel margin, with a minimum of
				// 100. A 300-pixel client and a 16-pixel indent give 260.
				control.Width = Math.Max(100, ClientSize.Width - row.Padding.Left - 24);
				control.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			}
			row.Controls.Add(control);
			// The height covers the label, the control and SpaceAfter.
			row.Height = top + control.Height + property.SpaceAfter;
			return row;
		}

		static bool IsList(Type type)
		{
			// String arrays and StringCollection types are edited as a list of text lines.
			return type == typeof(string[]) || typeof(StringCollection).IsAssignableFrom(type);
		}

		Control MakeControl(EditorProperty property)
		{
			Type type = property.Property == null ? null : property.Property.PropertyType;
			if (type == typeof(bool))
			{
				CheckBox check = new CheckBox();
				check.Text = property.FriendlyName;
				check.AutoSize = true;
				return check;
			}
			// A plain enum gets a drop-down of its names. A Flags enum falls through to a text
			// box, whose text is parsed by the type's converter.
			if (type != null && type.IsEnum && !type.IsDefined(typeof(FlagsAttribute), false))
			{
				ComboBox combo = new ComboBox();
				combo.DropDownStyle = ComboBoxStyle.DropDownList;
				combo.Items.AddRange(Enum.GetNames(type));
				return combo;
			}
			if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(decimal) || type == typeof(double) || type == typeof(float))
			{
				NumericUpDown number = new NumericUpDown();
				number.Minimum = property.Min;
				number.Maximum = property.Max;
				// Integer types show no decimals; decimal, double and float show two.
				number.DecimalPlaces = type == typeof(int) || type == typeof(long) || type == typeof(short) ? 0 : 2;
				number.TextAlign = HorizontalAlignment.Right;
				return number;
			}
			if (type == typeof(DateTime))
			{
				DateTimePicker date = new DateTimePicker();
				date.Format = DateTimePickerFormat.Short;
				return date;
			}
			TextBox text = new TextBox();
			// A list is multi-line unless SingleAddress is set, in which case FormatValue joins it
			// with semicolons on one line.
			if (type != null && IsList(type) && (property.Flags & PropertyFlags.SingleAddress) == 0)
			{
				text.Multiline = true;
				text.ScrollBars = ScrollBars.Vertical;
				text.Height = 60;
			}
			// A text box for a read-only property that is not a list can show its value but not be
			// edited.
			if (type != null && !property.Property.CanWrite && !IsList(type))
				text.ReadOnly = true;
			return text;
		}

		/// <summary>
		/// Shows the property's value in the control and writes the control's edits back to the
		/// limit.
		/// </summary>
		void Bind(EditorProperty property, Control control)
		{
			PropertyInfo info = property.Property;
			// Read from the owner, so dotted property names show the nested object's value.
			object value = info.GetValue(Owner(property), null);
			// One handler serves every kind of control. It ignores the events that the initial
			// values set below raise while the editor is building.
			EventHandler changed = delegate
			{
				if (!_loading)
					Store(property, control);
			};

			if (control is CheckBox)
			{
				((CheckBox)control).Checked = value is bool && (bool)value;
				((CheckBox)control).CheckedChanged += changed;
			}
			else if (control is ComboBox && info.PropertyType.IsEnum)
			{
				((ComboBox)control).SelectedItem = value == null ? null : value.ToString();
				((ComboBox)control).SelectedIndexChanged += changed;
			}
			else if (control is NumericUpDown)
			{
				NumericUpDown number = (NumericUpDown)control;
				decimal d = Convert.ToDecimal(value);
				// Convert.ToDecimal turns null into 0. The value is then clamped into range, so
				// 500 with a maximum of 100 shows as 100.
				number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, d));
				number.ValueChanged += changed;
			}
			else if (control is DateTimePicker)
			{
				DateTimePicker date = (DateTimePicker)control;
				DateTime dt = (DateTime)value;
				// A date outside the picker's range is not shown, and the picker keeps its own
				// initial value.
				if (dt >= date.MinDate && dt <= date.MaxDate)
					date.Value = dt;
				date.ValueChanged += changed;
			}
			else
			{
				control.Text = FormatValue(property, value);
				control.TextChanged += changed;
			}
		}

		/// <summary>
		/// The object the property belongs to: the limit, or the object its dotted PropertyName
		/// (such as SerialNumberInfo.Prefix) leads to from the limit.
		/// </summary>
		object Owner(EditorProperty property)
		{
			object target = Limit;
			// PropertyName takes precedence over the property's own name. For
			// SerialNumberInfo.Prefix, only SerialNumberInfo is walked, and the walk stops early
			// if a step yields null.
			string[] parts = (property.PropertyName ?? property.Property.Name).Split('.');
			for (int i = 0; i < parts.Length - 1 && target != null; i++)
				target = target.GetType().GetProperty(parts[i]).GetValue(target, null);
			return target;
		}

		string FormatValue(EditorProperty property, object value)
		{
			if (value == null)
				return "";
			if (IsList(value.GetType()))
			{
				List<string> items = new List<string>();
				foreach (string item in (IEnumerable)value)
					items.Add(item);
				// Semicolons for SingleAddress, one item per line otherwise, which matches how
				// Store splits the text.
				return string.Join((property.Flags & PropertyFlags.SingleAddress) != 0 ? ";" : "\r\n", items.ToArray());
			}
			// Other collections are shown only as a count, for example "3 item(s)".
			if (value is ICollection)
				return ((ICollection)value).Count + " item(s)";
			TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
			// The value is formatted with the invariant culture, matching the
			// ConvertFromInvariantString used in Store.
			return converter.ConvertToInvariantString(value);
		}

		void Store(EditorProperty property, Control control)
		{
			PropertyInfo info = property.Property;
			Type type = info.PropertyType;
			// May be null, in which case errors are caught but not shown.
			IErrorAndTips errors = FindErrorContainer();
			try
			{
				object value;
				if (control is CheckBox)
					value = ((CheckBox)control).Checked;
				else if (control is ComboBox && type.IsEnum)
					value = Enum.Parse(type, (string)((ComboBox)control).SelectedItem);
				else if (control is NumericUpDown)
					value = Convert.ChangeType(((NumericUpDown)control).Value, type);
				else if (control is DateTimePicker)
					value = ((DateTimePicker)control).Value;
				else if (IsList(type))
				{
					// Splits on semicolons and line breaks, drops empty entries and trims each
					// one, so "a; b\r\nc" gives a, b and c.
					string[] items = control.Text.Split(new char[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < items.Length; i++)
						items[i] = items[i].Trim();
					if (type == typeof(string[]))
						value = items;
					else
					{
						// A collection property is filled in place.
						StringCollection list = (StringCollection)info.GetValue(Owner(property), null);
						// The new items replace all earlier ones.
						list.Clear();
						list.AddRange(items);
						return;
					}
				}
				else if (!info.CanWrite)
					return;
				else if (type == typeof(string))
					value = control.Text.Length == 0 ? null : control.Text;
				else
					value = control.Text.Length == 0 && !type.IsValueType ? null : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(control.Text);
				// A successful store clears any error shown earlier for this control.
				info.SetValue(Owner(property), value, null);
				if (errors != null)
					errors.ShowError(control, null);
			}
			catch (Exception ex)
			{
				// Unwraps a setter's exception so its own message is shown.
				if (ex is TargetInvocationException && ex.InnerException != null)
					ex = ex.InnerException;
				if (errors != null)
					errors.ShowError(control, ex.Message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The shared tooltip is disposed only on an explicit Dispose, not from a finalizer.
			if (disposing)
				_tips.Dispose();
			base.Dispose(disposing);
		}
	}
}
