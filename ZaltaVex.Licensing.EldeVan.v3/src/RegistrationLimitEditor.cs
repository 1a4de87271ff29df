/*
 * Edits a registration limit: a grid lists the fields of the registration form, and the limit's
 * other properties are sorted into four named groups. The grid is fed through a collection mapper
 * that holds three built-in fields followed by the limit's custom fields. The mapper's events keep
 * the limit in step: they add and remove custom fields and store the virtual Required column as
 * names in the limit's RequiredFields list. GetPropertyGroups rebuilds the mapper's contents each
 * time it runs, and InitializeRow then disables the name and type cells of the built-in rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Elrora.Shared;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Windows.Forms;
using ZaltaVex.Licensing.EldeVan.v3.Properties;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class RegistrationLimitEditor : SuperFormLimitEditor
	{
		private ZaltaVex.AppDom.v3.Grid _registrationFieldList;
		/// <summary>
		/// Holds the rows shown in the grid; the built-in Name, Organization and SerialNumber rows
		/// exist only here, not in the limit's CustomFields.
		/// </summary>
		private CollectionMapper _registrationFieldsCollection;

		/// <summary>
		/// Running counter for generated field keys; it only ever grows while this editor lives, so
		/// a key that was skipped or removed is not handed out again.
		/// </summary>
		private int _registrationFieldCount;

		public RegistrationLimitEditor(ZaltaVex.AppDom.v3.DocumentEditor documentEditor) : base(documentEditor)
		{
			this.InitializeComponent();

			this.ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Registration Limit.html?context";
			this.ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Registration Limit.html";
		}

        /// <summary>
        /// The Required mapped property has no source property, only a Boolean virtual type, so its
        /// values come entirely from the GetValue and SetValue handlers; the other four columns map
        /// to properties of CustomRegistrationField.
        /// </summary>
        private void InitializeComponent()
        {
            CollectionMapper.MappedProperty _name_mappedProperty = new CollectionMapper.MappedProperty();
            CollectionMapper.MappedProperty _display_name_mappedProperty = new CollectionMapper.MappedProperty();
            CollectionMapper.MappedProperty _field_type_mappedProperty = new CollectionMapper.MappedProperty();
            CollectionMapper.MappedProperty _required_mappedProperty = new CollectionMapper.MappedProperty();
            CollectionMapper.MappedProperty _custom_type_name_mappedProperty = new CollectionMapper.MappedProperty();
            UltraGridBand _registration_fields_band_1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_registrationFieldsCollection", -1);
            UltraGridColumn _name_column = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name");
            UltraGridColumn _display_name_column = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Display Name");
            UltraGridColumn _field_type_column = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Field Type");
            UltraGridColumn _required_column = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Required");
            UltraGridColumn _custom_type_name_column = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Custom Type Name");
            this._registrationFieldsCollection = new CollectionMapper();
            this._registrationFieldList = new ZaltaVex.AppDom.v3.Grid();
            ((System.ComponentModel.ISupportInitialize)(this._registrationFieldsCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._registrationFieldList)).BeginInit();
            this.SuspendLayout();
            // 
            // _registrationFieldsCollection
            // 
            this._registrationFieldsCollection.CollectionType = typeof(CustomRegistrationField);
            this._registrationFieldsCollection.Name = "_registrationFieldsCollection";
            _name_mappedProperty.SourceProperty = "Name";
            _display_name_mappedProperty.Name = "Display Name";
            _display_name_mappedProperty.SourceProperty = "DisplayName";
            _field_type_mappedProperty.Name = "Field Type";
            _field_type_mappedProperty.SourceProperty = "FieldType";
            _required_mappedProperty.Name = "Required";
            _required_mappedProperty.VirtualType = "System.Boolean";
            _custom_type_name_mappedProperty.Name = "Custom Type Name";
            _custom_type_name_mappedProperty.SourceProperty = "CustomTypeName";
            this._registrationFieldsCollection.Properties.AddRange(new CollectionMapper.MappedProperty[] {
            _name_mappedProperty,
            _display_name_mappedProperty,
            _field_type_mappedProperty,
            _required_mappedProperty,
            _custom_type_name_mappedProperty});
            this._registrationFieldsCollection.WrapperType = typeof(DataChangeWrapper);
            this._registrationFieldsCollection.AfterRemove += new CollectionMapperEventHandler(this._registrationFieldsCollection_AfterRemove);
            this._registrationFieldsCollection.BeforeAddNew += new CollectionMapperEventHandler(this._registrationFieldsCollection_BeforeAddNew);
            this._registrationFieldsCollection.AfterAddNew += new CollectionMapperEventHandler(this._registrationFieldsCollection_AfterAddNew);
            this._registrationFieldsCollection.GetValue += new CollectionMapperEventHandler(this._registrationFieldsCollection_GetValue);
            this._registrationFieldsCollection.SetValue += new CollectionMapperEventHandler(this._registrationFieldsCollection_SetValue);
            this._registrationFieldsCollection.Validate += new CollectionMapperEventHandler(this._registrationFieldsCollection_Validate);
            // 
            // _registrationFieldList
            // 
            this._registrationFieldList.AutoDelete = true;
            this._registrationFieldList.DataSource = this._registrationFieldsCollection;
            _name_column.Header.VisiblePosition = 0;
            _display_name_column.Header.VisiblePosition = 1;
            _field_type_column.Header.VisiblePosition = 2;
            _required_column.Header.VisiblePosition = 3;
            _custom_type_name_column.Header.VisiblePosition = 4;
            _registration_fields_band_1.Columns.AddRange(new object[] {
            _name_column,
            _display_name_column,
            _field_type_column,
            _required_column,
            _custom_type_name_column});
            this._registrationFieldList.DisplayLayout.BandsSerializer.Add(_registration_fields_band_1);
            this._registrationFieldList.DisplayLayout.Override.TemplateAddRowPrompt = "New Field...";
            this._registrationFieldList.Location = new System.Drawing.Point(-195, 8);
            this._registrationFieldList.Name = "_registrationFieldList";
            this._registrationFieldList.NewPrompt = "New Field...";
            this._registrationFieldList.Size = new System.Drawing.Size(540, 134);
            this._registrationFieldList.TabIndex = 4;
            this._registrationFieldList.UseAppStyling = false;
            this._registrationFieldList.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._registrationFieldList_InitializeRow);
            this._registrationFieldList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._registrationFieldList_InitializeLayout);
            // 
            // RegistrationLimitEditor
            // 
            this.Controls.Add(this._registrationFieldList);
            this.Name = "RegistrationLimitEditor";
            ((System.ComponentModel.ISupportInitialize)(this._registrationFieldsCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._registrationFieldList)).EndInit();
            this.ResumeLayout(false);

        }

		// * Methods *
		protected override PropertyGroup[] GetPropertyGroups()
		{
			List<EditorProperty> formProperties = new List<EditorProperty>();
			List<EditorProperty> regInfo = new List<EditorProperty>();
			List<EditorProperty> serverOptions = new List<EditorProperty>();
			List<EditorProperty> otherProperties = new List<EditorProperty>();

			// Holder for the field grid; no limit property stands behind it, and it spans the full
			// width.
			EditorProperty fields = new EditorProperty(null);
			fields.Flags = PropertyFlags.FullWidth;

			// Clear and add default list
			this._registrationFieldsCollection.BeginUpdate();
			// Clearing first makes each call rebuild the list, so repeated calls do not duplicate
			// rows.
			this._registrationFieldsCollection.Clear();

			// The three built-in fields always come first and are not added to the limit's
			// CustomFields, though their Required state is still kept by name in RequiredFields.
			this._registrationFieldsCollection.Add(new CustomRegistrationField("Name", "Name", CustomFieldType.Text, null));
			this._registrationFieldsCollection.Add(new CustomRegistrationField("Organization", "Organization", CustomFieldType.Text, null));
			this._registrationFieldsCollection.Add(new CustomRegistrationField("SerialNumber", "Serial Number", CustomFieldType.Text, null));

			// Add limit fields
			RegistrationLimit limit = this.Limit as RegistrationLimit;
			foreach (CustomRegistrationField field in limit.CustomFields)
			{
				this._registrationFieldsCollection.Add(field);
			}

			this._registrationFieldsCollection.EndUpdate();

			fields.Control = this._registrationFieldList;

			regInfo.Add(fields);

			// Move other properties - either to the primairy group or to the other group.
			foreach (EditorProperty prop in this.GetLimitProperties())
			{
				// Each limit property goes to exactly one list or is dropped; IsRegistered,
				// CustomFields and RequiredFields are left out of every group, and the field grid
				// edits the custom and required fields instead.
				switch (prop.Property.Name)
				{
					case "IsRegistered":
						break;
					case "CustomFields":
						break;
					case "RequiredFields":
						break;
					case "AutoShowForm":
						// Sort orders put the logo (90), mask (91), purchase URL (92), privacy
						// policy (93) and follow-up URL (94) ahead of these three options, which
						// share 180.
						prop.SortOrder = 180;
						prop.Tip = "Automatically show the registration form during validation. If not selected the registration form must be shown manually from code by clicking the Register button on a Trial form.";
						prop.FriendlyName = "Automatically show registration form";
						formProperties.Add(prop);
						break;
					case "ReminderPeriod":
						prop.Tip = "The number of days between registration reminders";
						prop.SortOrder = 180;
						formProperties.Add(prop);
						break;
					case "ShowActivationOption":
						prop.Tip = "Show \"Activate automatically when I am online.\" on the registration form. When the target licenses for unlock by serial contain an activation limit they will be activated automatically.";
						prop.SortOrder = 180;
						formProperties.Add(prop);
						break;
					case "LogoResource":
						prop.SortOrder = 90;
						formProperties.Add(prop);
						break;
					case "SerialNumberMask":
						prop.Tip = "Mask to use for the serial number field in the registration form. An X represents any character, a C represents any character from the character set chosen in the license.";
						prop.SortOrder = 91;
						// The |= keeps any flags the property already carries, while PurchaseUrl,
						// PrivacyPolicyAddress and FollowUpUrl below replace theirs outright.
						prop.Flags |= PropertyFlags.Important;
						ProcessMaskProperty(prop);
						formProperties.Add(prop);
						break;
					case "PurchaseUrl":
						prop.Tip = "URL where the user can purchase a fully licensed version of the software.";
						prop.Flags = PropertyFlags.Important | PropertyFlags.Url | PropertyFlags.SingleAddress;
						prop.FriendlyName = "Purchase URL";
						prop.SortOrder = 92;
						formProperties.Add(prop);
						break;
					case "PrivacyPolicyAddress":
						prop.Tip = "URL where the privacy policy for the registration process can be read.";
						prop.FriendlyName = "Privacy Policy Address";
						prop.Flags = PropertyFlags.Resource | PropertyFlags.Url | PropertyFlags.SingleAddress;
						prop.SortOrder = 93;
						formProperties.Add(prop);
						break;
					case "FollowUpUrl":
						prop.Flags = PropertyFlags.Url | PropertyFlags.SingleAddress;
						prop.Tip = "URL of a resource to display to the user after they have registered.";
						prop.FriendlyName = "Follow Up URL";
						prop.SortOrder = 94;
						formProperties.Add(prop);
						break;
					case "CustomForm":
						formProperties.Add(prop);
						break;
					case "Servers":
						prop.Tip = "Pipe (|) separated list of servers to notify during registration.";
						prop.SortOrder = 100;
						serverOptions.Add(prop);
						break;
					case "CanSkipServer":
						prop.Tip = "Indicates if validation should continue if the server cannot be reached during validation.";
						prop.SortOrder = 110;
						serverOptions.Add(prop);
						break;
					case "NextReminder":
						prop.Tip = "The date the registration form should be shown again to the user. Normally the \"Auto show gui\" and \"Reminder period\" options should be used.";
						prop.Flags |= PropertyFlags.Advanced;
						otherProperties.Add(prop);
						break;
					case "IsMandatory":
						prop.Tip = "Indicates if registration is required to continue. Normally false since the unregistered version will be a trial edition.";
						prop.SortOrder = 100;
						otherProperties.Add(prop);
						break;
					// Any property not named above goes to Other Properties with its settings
					// unchanged.
					default:
						otherProperties.Add(prop);
						break;
				}
			}

			// Groups come back in this fixed order; Registration Info holds only the field grid.
			return new PropertyGroup[] {
										   new PropertyGroup("Form Properties", true, formProperties.ToArray()),
										   new PropertyGroup("Registration Info", true, regInfo.ToArray()),
										   new PropertyGroup("Server Options", false, serverOptions.ToArray()),
										   new PropertyGroup("Other Properties", false, otherProperties.ToArray()),
									   };
		}

		/// <summary>
		/// Runs after the grid commits a new row: the instance built in BeforeAddNew is appended to
		/// the limit's CustomFields, and this is the only point where a new row reaches the limit.
		/// </summary>
		private void _registrationFieldsCollection_AfterAddNew(object sender, CollectionMapperEventArgs e)
		{
			RegistrationLimit limit = this.Limit as RegistrationLimit;
			CustomRegistrationField item = e.RootInstance as CustomRegistrationField;
			limit.CustomFields.Add(item);
		}

		/// <summary>
		/// A deleted row is taken out of both lists: first its name from RequiredFields, then the
		/// field object from CustomFields.
		/// </summary>
		private void _registrationFieldsCollection_AfterRemove(object sender, CollectionMapperEventArgs e)
		{
			RegistrationLimit limit = this.Limit as RegistrationLimit;
			CustomRegistrationField item = e.RootInstance as CustomRegistrationField;
			limit.RequiredFields.Remove(item.Name);
			limit.CustomFields.Remove(item);
		}

		/// <summary>
		/// Supplies the virtual Required column: a field counts as required when its name appears
		/// in RequiredFields. For every other property e.Handled stays false.
		/// </summary>
		private void _registrationFieldsCollection_GetValue(object sender, CollectionMapperEventArgs e)
		{
			RegistrationLimit limit = this.Limit as RegistrationLimit;
			// Without a registration limit, every property, not only Required, reads as false and
			// is marked handled.
			if (limit == null)
			{
				e.Value = false;
				e.Handled = true;
				return;
			}
			CustomRegistrationField field = e.Instance as CustomRegistrationField;
			switch (e.Property)
			{
				case "Required":
					// A field with no name yet cannot be in RequiredFields, so it reads as not
					// required.
					if (field.Name == null)
					{
						e.Value = false;
					}
					else
					{
						e.Value = limit.RequiredFields.Contains(field.Name);
					}
					e.Handled = true;
					break;
			}
		}

		/// <summary>
		/// Writes the virtual Required column back to RequiredFields and keeps that list in step
		/// when a field is renamed.
		/// </summary>
		private void _registrationFieldsCollection_SetValue(object sender, CollectionMapperEventArgs e)
		{
			RegistrationLimit limit = this.Limit as RegistrationLimit;
			if (limit == null)
			{
				return;
			}
			CustomRegistrationField field = e.Instance as CustomRegistrationField;
			switch (e.Property)
			{
				case "Required":
					if ((bool)e.Value)
					{
						limit.RequiredFields.Add(field.Name);
					}
					else
					{
						limit.RequiredFields.Remove(field.Name);
					}
					e.Handled = true;
					break;
				// Here field.Name is the current name and e.Value the incoming one. If
				// "customfield0" is required and is renamed to "Phone", the list drops
				// "customfield0" and gains "Phone". e.Handled stays false for this case.
				case "Name":
					// Update the name if we're a required field
					if (limit.RequiredFields.Contains(field.Name))
					{
						limit.RequiredFields.Remove(field.Name);
						limit.RequiredFields.Add(e.Value as string);
					}
					break;
			}
		}

		/// <summary>
		/// Limits Field Type to a drop-down of six CustomFieldType values, so no other type can be
		/// entered, and stretches the last column to fill the grid.
		/// </summary>
		private void _registrationFieldList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			Infragistics.Win.ValueList fieldTypeList = new Infragistics.Win.ValueList();
			fieldTypeList.ValueListItems.Add(CustomFieldType.Text);
			fieldTypeList.ValueListItems.Add(CustomFieldType.WideText);
			fieldTypeList.ValueListItems.Add(CustomFieldType.Boolean);
			fieldTypeList.ValueListItems.Add(CustomFieldType.Number);
			fieldTypeList.ValueListItems.Add(CustomFieldType.DateTime);
			fieldTypeList.ValueListItems.Add(CustomFieldType.ComboBox);

			UltraGridColumn fieldTypeColumn = e.Layout.Bands[0].Columns["Field Type"];
			fieldTypeColumn.ValueList = fieldTypeList;
			fieldTypeColumn.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;

			this._registrationFieldList.AutoReinitializeRow = true;

			e.Layout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
		}

		private void _registrationFieldList_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// ListObject is the mapper's row object; GetRealObject gives back the underlying
			// field, and rows without one are left untouched.
			CustomRegistrationField field = this._registrationFieldsCollection.GetRealObject(e.Row.ListObject) as CustomRegistrationField;
			if (field == null)
			{
				return;
			}
			bool isNewRow = this._registrationFieldsCollection.IsNew(e.Row.ListObject);
			UltraGridCell cell = e.Row.Cells["Delete"];
			// Existing custom rows get the red delete icon on their Delete cell. Existing built-in
			// rows, matched by exact case-sensitive name, get a lock image on the row selector, no
			// delete icon, and disabled Name, Display Name and Field Type cells. New rows skip
			// both branches.
			if (!isNewRow && field.Name != "Name" && field.Name != "Organization" && field.Name != "SerialNumber")
			{
				cell.Activation = Activation.Disabled;
				cell.IgnoreRowColActivation = true;
				cell.Appearance.Image = Icons.GetIconAt(CommonIconIndex.RedDeleteX);
				cell.ButtonAppearance.Image = Icons.GetIconAt(CommonIconIndex.RedDeleteX);
			}
			else if (!isNewRow)
			{
				cell.Row.RowSelectorAppearance.Image = Resources.LockedSmall;
				cell.Activation = Activation.NoEdit;
				cell.Appearance.Image = null;
				cell.ButtonAppearance.Image = null;

				cell = e.Row.Cells["Field Type"];
				cell.IgnoreRowColActivation = true;
				cell.Activation = Activation.Disabled;
				
				cell = e.Row.Cells["Name"];
				cell.IgnoreRowColActivation = true;
				cell.Activation = Activation.Disabled;

				cell = e.Row.Cells["Display Name"];
				cell.IgnoreRowColActivation = true;
				cell.Activation = Activation.Disabled;
			}
			// Custom Type Name can be edited only for ComboBox fields; for a Text field the cell
			// is read-only.
			cell = e.Row.Cells["Custom Type Name"];
			cell.IgnoreRowColActivation = true;
			cell.Activation = field.FieldType == CustomFieldType.ComboBox ? Activation.AllowEdit : Activation.NoEdit;
		}

		// * Event Handlers *
		private void _registrationFieldsCollection_BeforeAddNew(object sender, CollectionMapperEventArgs e)
		{
			// New fields get the keys "customfield0", "customfield1", and so on, skipping any key
			// the limit already uses. The display name is always "Custom Field" and the type is Text.
			RegistrationLimit limit = this.Limit as RegistrationLimit;
			string key = "customfield" + this._registrationFieldCount++;
			// Worked case: the counter is at 0 and a field "CustomField0" exists. The
			// case-insensitive check rejects "customfield0", so the key becomes "customfield1" and
			// the counter ends at 2. Without a limit, the first key is taken unchecked.
			while (limit != null && IsFieldNameUsed(limit, key))
			{
				key = "customfield" + this._registrationFieldCount++;
			}
			CustomRegistrationField item = new CustomRegistrationField(key, "Custom Field", CustomFieldType.Text, null);
			e.Instance = item;
		}

		/// <summary>
		/// A case-insensitive search of the limit's CustomFields only; the three built-in names are
		/// not in that list.
		/// </summary>
		private static bool IsFieldNameUsed(RegistrationLimit limit, string name)
		{
			foreach (CustomRegistrationField field in limit.CustomFields)
			{
				if (string.Compare(field.Name, name, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Rejects a Name edit by setting CancelReason when another field in CustomFields already
		/// has that name, ignoring case; other properties pass unchecked.
		/// </summary>
		private void _registrationFieldsCollection_Validate(object sender, CollectionMapperEventArgs e)
		{
			RegistrationLimit limit = this.Limit as RegistrationLimit;
			CustomRegistrationField item = e.RootInstance as CustomRegistrationField;
			switch (e.Property)
			{
				case "Name":
					foreach (CustomRegistrationField field in limit.CustomFields)
					{
						// The reference check skips the row being edited, so a field may keep its
						// own name.
						if (field != item && string.Compare(field.Name, item.Name, true) == 0)
						{
							e.CancelReason = "Field names must be unique";
							return;
						}
					}
					break;
			}
		}

	}
}
