/*
 * Shows the licenses of the document's LicenseFile in a list. For the license the
 * LicenseDocumentEditor has selected, it shows boxes for type, serial prefix and unlock-by-serial,
 * editors for its time and use limits, and a list of limit summaries. The selection lives on the
 * editor: picking a list entry sets the editor's SelectedLicense, and the editor's Changed event
 * for that property moves the list and redraws the panel. Edits in the boxes go through
 * ApplyChange, which walks a dotted path from the selected license by reflection.
 */
namespace ZaltaVex.Licensing.EldeVan.v3
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	using ZaltaVex.Licensing.v3;
	using ZaltaVex.AppDom.v3;
	using Elrora.Shared;

	/// <summary>
	/// The Easy license editor: the licenses of the file in a list and, for the selected one, its
	/// main settings, its time and use limits and a summary of its limits. Edits are applied to the
	/// selected license through ApplyChange.
	/// </summary>
	public class SimpleLicenseEditorControl : BaseEditorControl
	{
		private ListBox _licenseList;
		private Panel _licensePanel;
		private TextBox _typeText;
		private TextBox _prefixText;
		private CheckBox _unlockBySerialOption;
		private Label _timeLabel;
		private TimeLimitEditorControl _timeEditor;
		private Label _useLabel;
		private UseLimitEditorControl _useEditor;
		private ListBox _limitsList;
		/// <summary>
		/// Raised while the control fills its own lists and boxes. The event handlers check it so
		/// that showing a license is not written back as an edit or as a new selection.
		/// </summary>
		private bool _loading;

		public SimpleLicenseEditorControl(DocumentEditor editor) : base(editor)
		{
			InitializeComponent();
			_timeEditor.InitTips(InfoTip);
			_useEditor.InitTips(InfoTip);
			SetTip(_typeText, "The name of the license, shown to the user, such as Trial or Professional.");
			SetTip(_prefixText, "The prefix of the serial numbers that unlock the license.");
			SetTip(_unlockBySerialOption, "Select to let the user unlock the license by entering a serial number.");
		}

		private void InitializeComponent()
		{
			this._licenseList = new ListBox();
			this._licensePanel = new Panel();
			this._typeText = new TextBox();
			this._prefixText = new TextBox();
			this._unlockBySerialOption = new CheckBox();
			this._timeLabel = new Label();
			this._timeEditor = new TimeLimitEditorControl();
			this._useLabel = new Label();
			this._useEditor = new UseLimitEditorControl();
			this._limitsList = new ListBox();
			Label typeLabel = new Label();
			Label prefixLabel = new Label();
			Label limitsLabel = new Label();
			this._licensePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _licenseList
			// 
			this._licenseList.Dock = DockStyle.Left;
			this._licenseList.IntegralHeight = false;
			this._licenseList.Name = "_licenseList";
			this._licenseList.Width = 180;
			this._licenseList.SelectedIndexChanged += new EventHandler(this._licenseList_SelectedIndexChanged);
			// 
			// labels
			// 
			typeLabel.Text = "License Type";
			typeLabel.Location = new Point(12, 12);
			typeLabel.AutoSize = true;
			prefixLabel.Text = "Serial Number Prefix";
			prefixLabel.Location = new Point(12, 60);
			prefixLabel.AutoSize = true;
			this._timeLabel.Text = "Time";
			this._timeLabel.Location = new Point(12, 132);
			this._timeLabel.AutoSize = true;
			this._useLabel.Text = "Uses";
			this._useLabel.Location = new Point(200, 132);
			this._useLabel.AutoSize = true;
			limitsLabel.Text = "Limits";
			limitsLabel.Location = new Point(12, 210);
			limitsLabel.AutoSize = true;
			// 
			// _typeText
			// 
			this._typeText.Location = new Point(12, 30);
			this._typeText.Name = "_typeText";
			this._typeText.Width = 250;
			this._typeText.TextChanged += new EventHandler(this._typeText_TextChanged);
			// 
			// _prefixText
			// 
			this._prefixText.Location = new Point(12, 78);
			this._prefixText.Name = "_prefixText";
			this._prefixText.Width = 120;
			this._prefixText.TextChanged += new EventHandler(this._prefixText_TextChanged);
			// 
			// _unlockBySerialOption
			// 
			this._unlockBySerialOption.AutoSize = true;
			this._unlockBySerialOption.Location = new Point(12, 104);
			this._unlockBySerialOption.Name = "_unlockBySerialOption";
			this._unlockBySerialOption.Text = "Unlock by serial number";
			this._unlockBySerialOption.CheckedChanged += new EventHandler(this._unlockBySerialOption_CheckedChanged);
			// 
			// _timeEditor
			// 
			this._timeEditor.Location = new Point(12, 150);
			this._timeEditor.Name = "_timeEditor";
			// 
			// _useEditor
			// 
			this._useEditor.Location = new Point(200, 150);
			this._useEditor.Name = "_useEditor";
			// 
			// _limitsList
			// 
			this._limitsList.Location = new Point(12, 228);
			this._limitsList.Name = "_limitsList";
			this._limitsList.Size = new Size(350, 120);
			this._limitsList.IntegralHeight = false;
			// 
			// _licensePanel
			// 
			this._licensePanel.AutoScroll = true;
			this._licensePanel.Dock = DockStyle.Fill;
			this._licensePanel.Controls.AddRange(new Control[] {
				typeLabel, this._typeText, prefixLabel, this._prefixText, this._unlockBySerialOption,
				this._timeLabel, this._timeEditor, this._useLabel, this._useEditor, limitsLabel, this._limitsList});
			this._licensePanel.Name = "_licensePanel";
			// 
			// SimpleLicenseEditorControl
			// 
			this.Controls.Add(this._licensePanel);
			this.Controls.Add(this._licenseList);
			this.Name = "SimpleLicenseEditorControl";
			this.Size = new Size(600, 400);
			this._licensePanel.ResumeLayout(false);
			this._licensePanel.PerformLayout();
			this.ResumeLayout(false);
		}

		LicenseFile LicenseFile
		{
			// Read from LiveData on each use, so it follows the document when its LicenseFile is
			// replaced. It is null when there is no document or the live data is not a
			// LicenseFile.
			get { return Document == null ? null : Document.LiveData as LicenseFile; }
		}

		SecureLicense ActiveLicense
		{
			// Requires the host editor to be a LicenseDocumentEditor; with any other editor the
			// cast yields null and reading SelectedLicense throws.
			get { return (Editor as LicenseDocumentEditor).SelectedLicense; }
		}

		public override void AttachChangeHandlers()
		{
			base.AttachChangeHandlers();
			if (this.LicenseFile != null)
				this.LicenseFile.Changed += new ChangeEventHandler(LicenseFile_Changed);
			if (Editor != null)
			{
				// Removing the handler before adding it keeps repeated calls from subscribing
				// Editor_Changed twice. Delegates to the same method on the same object compare
				// equal, so the removal finds the earlier subscription.
				Editor.Changed -= new PropertyChangeEventHandler(Editor_Changed);
				Editor.Changed += new PropertyChangeEventHandler(Editor_Changed);
			}
		}

		public override bool LoadFromDocument()
		{
			LicenseDocumentEditor editor = Editor as LicenseDocumentEditor;
			LicenseFile file = LicenseFile;
			// A file with licenses but no selection starts on its first license. An empty file
			// leaves the selection null, and ShowLicense then disables the panel.
			if (file != null && editor.SelectedLicense == null && file.Licenses.Count > 0)
				editor.SelectedLicense = file.Licenses[0];
			FillLicenseList();
			ShowLicense(editor.SelectedLicense);
			return true;
		}

		private void Editor_Changed(object sender, ZaltaVex.AppDom.v3.PropertyChangeEventArgs e)
		{
			if (e.Property == "SelectedLicense")
			{
				// The flag stops _licenseList_SelectedIndexChanged from setting the same license
				// back on the editor.
				_loading = true;
				_licenseList.SelectedItem = ActiveLicense;
				_loading = false;
				ShowLicense(ActiveLicense);
			}
		}

		private void LicenseFile_Changed(object sender, ZaltaVex.Licensing.v3.ChangeEventArgs e)
		{
			// Licenses added or removed change the list; a changed limit changes the summary.
			if (e.Name == "Licenses" && e.CollectionItem != null || e.CollectionAction == CollectionChangeAction.Refresh)
				FillLicenseList();
			else if (e.Name == "Limits" && !_loading)
				FillLimitsList(ActiveLicense);
			else if (e.Name == "Type")
			{
				// Assigning an item to its own slot makes the ListBox redraw that entry, so a
				// renamed Type shows through DisplayMember. The flag guards against any selection
				// event this raises.
				_loading = true;
				int index = _licenseList.SelectedIndex;
				if (index != -1)
					_licenseList.Items[index] = _licenseList.Items[index];
				_loading = false;
			}
		}

		void FillLicenseList()
		{
			_loading = true;
			try
			{
				_licenseList.BeginUpdate();
				_licenseList.Items.Clear();
				// Each entry is shown by its license's Type property.
				_licenseList.DisplayMember = "Type";
				if (LicenseFile != null)
					foreach (SecureLicense license in LicenseFile.Licenses)
						_licenseList.Items.Add(license);
				// Restores the editor's license as the selected entry. If that license is not in
				// the list, no entry is selected.
				_licenseList.SelectedItem = ActiveLicense;
				_licenseList.EndUpdate();
			}
			finally
			{
				_loading = false;
			}
		}

		void ShowLicense(SecureLicense license)
		{
			_loading = true;
			try
			{
				// A license that is still encrypted cannot be read, so it is treated like no
				// license: the panel is disabled and the fields are cleared.
				bool show = license != null && !license.IsStillEncrypted;
				_licensePanel.Enabled = show;
				_typeText.Text = show ? license.Type : null;
				_prefixText.Text = show ? license.SerialNumberInfo.Prefix : null;
				_unlockBySerialOption.Checked = show && license.CanUnlockBySerial;

				TimeLimit time = show ? license.Limits[typeof(TimeLimit)] as TimeLimit : null;
				// The time editor's mapper is given the time limit wrapped in a DataChangeWrapper.
				// With no time limit, the mapper is cleared and the editor disabled.
				_timeEditor.Mapper.ObjectInstance = time == null ? null : new DataChangeWrapper(time);
				_timeEditor.Enabled = time != null;

				UseLimit use = show ? license.Limits[typeof(UseLimit)] as UseLimit : null;
				// The path prefix Limits[<id>]. names the use limit in the same form that
				// ApplyChange resolves by limit id.
				_useEditor.SetLimit(use, this, use == null ? null : "Limits[" + use.LimitId + "].");
				FillLimitsList(show ? license : null);
			}
			finally
			{
				_loading = false;
			}
		}

		void FillLimitsList(SecureLicense license)
		{
			// Cleared first, so a null license leaves the summary empty.
			_limitsList.Items.Clear();
			if (license != null)
				foreach (Limit limit in license.Limits.FindLimitsByType(typeof(Limit), true))
					_limitsList.Items.Add(limit.NameAndSummary);
		}

		private void _licenseList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_loading)
				return;
			SecureLicense license = _licenseList.SelectedItem as SecureLicense;
			// When nothing is selected, SelectedItem is null and the editor keeps its current
			// license.
			if (license != null)
				(Editor as LicenseDocumentEditor).SelectedLicense = license;
		}

		private void _typeText_TextChanged(object sender, EventArgs e)
		{
			if (!_loading)
				ShowError(_typeText, ApplyChange(typeof(SecureLicense), new ChangeInstruction[] { new ChangeInstruction("Type", _typeText.Text) }));
		}

		private void _prefixText_TextChanged(object sender, EventArgs e)
		{
			// An empty box is stored as a null prefix rather than an empty string. The type check
			// names SerialNumberInfo because Prefix belongs to that object, not to the license.
			if (!_loading)
				ShowError(_prefixText, ApplyChange(typeof(SerialNumberInfo), new ChangeInstruction[] { new ChangeInstruction("SerialNumberInfo.Prefix", _prefixText.Text.Length == 0 ? null : _prefixText.Text) }));
		}

		private void _unlockBySerialOption_CheckedChanged(object sender, EventArgs e)
		{
			if (!_loading)
				ShowError(_unlockBySerialOption, ApplyChange(typeof(SecureLicense), new ChangeInstruction[] { new ChangeInstruction("CanUnlockBySerial", _unlockBySerialOption.Checked) }));
		}

		/// <summary>
		/// Applies changes to the selected license. Each path is read from the license: property
		/// names separated by dots, with Limits[id] naming a limit by its id. The object the last
		/// property belongs to must be of the given type. Returns null, or the exception that
		/// stopped the changes.
		/// </summary>
		public Exception ApplyChange(Type type, ChangeInstruction[] changes)
		{
			SecureLicense license = ActiveLicense;
			if (license == null)
				return new InvalidOperationException("No license is selected.");
			try
			{
				foreach (ChangeInstruction change in changes)
				{
					object target = license;
					// Only the parts before the last one are walked. For SerialNumberInfo.Prefix,
					// the target moves from the license to its SerialNumberInfo, and Prefix is set
					// on that object.
					string[] parts = change.Path.Split('.');
					for (int i = 0; i < parts.Length - 1; i++)
					{
						string part = parts[i];
						if (part.StartsWith("Limits[") && part.EndsWith("]"))
							target = ((target is Limit) ? ((Limit)target).Limits : ((SecureLicense)target).Limits)[part.Substring(7, part.Length - 8)];
						else
							target = target.GetType().GetProperty(part).GetValue(target, null);
						if (target == null)
							return new ArgumentException("The setting " + change.Path + " was not found.");
					}
					// The object that owns the last property must match the caller's type, or
					// nothing is set for this change.
					if (!type.IsInstanceOfType(target))
						return new ArgumentException("The setting " + change.Path + " does not belong to a " + type.Name + ".");
					PropertyInfo property = target.GetType().GetProperty(parts[parts.Length - 1]);
					object value = change.Value;
					// A value of another type goes through the property type's TypeConverter, for
					// example the string "5" for an int property. A null value is set as it is.
					if (value != null && !property.PropertyType.IsInstanceOfType(value))
						value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFrom(value);
					property.SetValue(target, value, null);
				}
			}
			catch (Exception ex)
			{
				// A setter's exception arrives wrapped in TargetInvocationException. The inner
				// exception carries the message that ShowError should display.
				if (ex is TargetInvocationException && ex.InnerException != null)
					ex = ex.InnerException;
				return ex;
			}
			// Null means every change was applied. When one change fails, the changes before it
			// stay applied.
			return null;
		}
	}
}
