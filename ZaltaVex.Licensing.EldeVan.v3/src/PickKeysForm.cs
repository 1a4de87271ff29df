/*
 * Lets the user choose the key used to sign a license. The constructor loads the known keys from
 * KeyManager into a CollectionMapper that feeds the grid, and preselects the last used key.
 * Picking a row, browsing to a key file or creating new keys each store the key in _licenseKey and
 * the static _lastSelected, then close the dialog with OK. Skip closes with No or Ignore, and
 * Cancel closes through the button's own DialogResult. Callers can set SecureLicense and ShowAll
 * to shape the display, then read LicenseKey and UseOnAll once the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.Management.v3;
using ZaltaVex.Licensing.v3;

using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class PickKeysForm : BaseDialog
	{
		/// <summary>
		/// Static so the last key used stays remembered across instances of the dialog, letting the
		/// next one preselect it.
		/// </summary>
		private static LicenseKey _lastSelected;

		/// <summary>
		/// The key chosen in this instance. It is assigned only just before DialogResult is set to
		/// OK, so it stays null after Cancel or Skip.
		/// </summary>
		private LicenseKey _licenseKey;
		/// <summary>
		/// The license being signed. Its LicenseFile is searched for the key type when new keys are
		/// created.
		/// </summary>
		private SecureLicense _secureLicense;

		private System.ComponentModel.IContainer components;
		private SkinnedPanel _keysGroup;
		private SkinnedButton _cancel;
		private SkinnedButton _ok;
		private SkinnedButton _newKeys;
		private SkinnedButton _browse;
		private ZaltaVex.AppDom.v3.Grid _keysList;
		private CollectionMapper _keysCollection;
		private SkinnedButton _keyManager;
		private SkinnedButton _skip;
		private SkinnedButton _createNewKeys;
		private System.Windows.Forms.CheckBox _signAll;
		private ShadowLabel _keyTipLabel;
		private BufferedPictureBox _keyTipIcon;
		private ShadowLabel _licenseLabel;
		private ShadowLabel _licenseTitleLabel;
		private BufferedPictureBox _needKeysIcon;
		private ShadowLabel _needKeysNotice;

		public PickKeysForm()
		{
			this.InitializeComponent();
			this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Pick%20Keys%20Form.html";

			// Product is a virtual column filled in by _keysCollection_GetValue. Version maps
			// straight to the key's Version property.
			_keysCollection.MapCollection(KeyManager.GetKnownKeys());
			// With no known keys the grid is hidden, which uncovers the notice and the create-keys
			// button placed beneath it.
			if (_keysCollection.Count == 0) {
				_keysList.Visible = false;
			} else if (_lastSelected != null) {
				// Matching is done by Location rather than by reference because each dialog loads
				// a fresh list of known keys.
				for (int i = 0; i < _keysCollection.Count; i++) {
					// GetRealObject unwraps the grid row's list object back to the underlying
					// LicenseKey.
					LicenseKey k = _keysCollection.GetRealObject(_keysList.Rows[i].ListObject) as LicenseKey;
					if (k.Location == _lastSelected.Location) {
						_keysList.Rows[i].Selected = true;
						_keysList.ActiveRow = _keysList.Rows[i];
						break;
					}
				}
			}

			_licenseLabel.Font = this.BoldFont;
			// Both license labels stay hidden until the SecureLicense setter is given a non-null
			// license.
			_licenseLabel.Visible = false;
			_licenseTitleLabel.Visible = false;
		}

		/// <summary>
		/// The key to sign with, read by the caller after the dialog returns OK.
		/// </summary>
		public LicenseKey LicenseKey
		{
			get
			{
				return _licenseKey;
			}
		}

		public SecureLicense SecureLicense
		{
			get
			{
				return _secureLicense;
			}
			set
			{
				_secureLicense = value;
				// _licenseLabel keeps its "License:" caption, while _licenseTitleLabel is
				// overwritten with the license's ToString text.
				_licenseLabel.Visible = value != null;
				_licenseTitleLabel.Visible = value != null;
				if (value != null) {
					_licenseTitleLabel.Text = value.ToString();
				}
			}
		}

		/// <summary>
		/// Backed by the sign-all checkbox, which the designer leaves checked by default.
		/// </summary>
		public bool UseOnAll
		{
			get
			{
				return _signAll.Checked;
			}
			set
			{
				_signAll.Checked = value;
			}
		}

		public bool ShowAll
		{
			get
			{
				return _signAll.Visible;
			}
			set
			{
				// With the designer sizes (group 281 high, list top 58), the list is 281 - 24 - 24
				// - 58 = 175 px high when the checkbox is shown, and 199 px when it is hidden.
				_signAll.Visible = value;
				// The list loses 24 px of the group's height for the bottom margin, plus another
				// 24 px for the sign-all checkbox when it is shown, so the list never overlaps it.
				_keysList.Height = _keysGroup.Height - 24 - (value ? 24 : 0) - _keysList.Top;
				// With Skip at 352 and buttons 100 px wide, OK lands at 352 - 100 - 6 = 246 when
				// Skip is shown. With Skip hidden it uses Cancel's 458 instead and lands at 352.
				_skip.Visible = value;
				// OK sits 6 px left of Skip when Skip is shown, otherwise 6 px left of Cancel, so
				// the footer buttons stay packed to the right.
				_ok.Left = (value ? _skip : _cancel).Left - _ok.Width - 6;
			}
		}

		/// <summary>
		/// Handles both the New Keys button and the Create New Keys Now button under the empty-list
		/// notice. Without a SecureLicense, CreateNewKeys receives a null type.
		/// </summary>
		private void _newKeys_Click(object sender, EventArgs e)
		{
			string type = null;
			if (_secureLicense != null) {
				SecureLicense lic = null;
				// Only the first license that is decrypted and is neither a template nor a trial
				// supplies the type for the new keys; with no such license the type stays null.
				foreach (SecureLicense l in _secureLicense.LicenseFile.Licenses)
				{
					if (!l.IsStillEncrypted && !l.IsTemplate && !l.IsTrial)
					{
						lic = l;
						break;
					}
				}
				if (lic != null)
				{
					type = lic.Type;
				}
			}

			LicenseKey key = KeyManager.CreateNewKeys(type);
			// A null key means creation did not finish, so the dialog stays open.
			if (key != null)
			{
				_licenseKey = key;
				_lastSelected = key;
				this.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Version is mapped to a source property in the designer, so only Product needs handling
		/// here.
		/// </summary>
		private void _keysCollection_GetValue(object sender, CollectionMapperEventArgs e)
		{
			LicenseKey key = e.RootInstance as LicenseKey;
			if (e.Property == "Product") {
				// The Product column shows the key file's name without its extension instead of a
				// stored property.
				e.Value = System.IO.Path.GetFileNameWithoutExtension(key.Location);
				e.Handled = true;
			}
		}

		private void _keysCollection_SetValue(object sender, CollectionMapperEventArgs e)
		{
			// Marked handled so edits are ignored and never written back to the key.
			e.Handled = true;
		}

		private void _keysList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Columns 0 and 1 are Product and Version, in the order set by the designer band.
			e.Layout.Bands[0].Columns[0].CellActivation = Activation.NoEdit;
			e.Layout.Bands[0].Columns[1].CellActivation = Activation.NoEdit;
			e.Layout.Override.RowSelectors = DefaultableBoolean.False;
			e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
			e.Layout.Override.AllowAddNew = AllowAddNew.No;
		}

		/// <summary>
		/// A double-click with no selected row does nothing and shows no error, unlike pressing OK.
		/// </summary>
		private void _keysList_DoubleClick(object sender, EventArgs e)
		{
			if (_keysList.Selected.Rows.Count > 0) {
				_ok_Click(_ok, EventArgs.Empty);
			}
		}

		/// <summary>
		/// With several rows selected, only the first is used. An empty selection shows an error on
		/// the grid and keeps the dialog open.
		/// </summary>
		private void _ok_Click(object sender, EventArgs e)
		{
			if (_keysList.Selected.Rows.Count == 0) {
				this.ShowError(_keysList, "Please select the keys you would like to use.");
			} else {
				_licenseKey = _keysCollection.GetRealObject(_keysList.Selected.Rows[0].ListObject) as LicenseKey;
				_lastSelected = _licenseKey;
				this.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// If loading the file or importing it throws, the exception is shown, no key is assigned
		/// and the picker stays open.
		/// </summary>
		private void _browse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog ofd = new OpenFileDialog()) {
				ofd.Title = "Locate Keys";
				ofd.Filter = "License Key Files (*.lsk)|*.lsk|All Files (*.*)|*.*";

				if (ofd.ShowDialog(this) == DialogResult.OK) {
					try {
						LicenseKey key = new LicenseKey(ofd.FileName);
						DialogResult dr = MessageBoxEx.Show(this, "ImportBrowsed", "Would you like to import these keys so they are available from the list in the future?", null, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
						// Cancel returns to the picker without choosing the key; No uses the
						// browsed key once without importing it.
						if (dr == DialogResult.Cancel) {
							return;
						} else if (dr == DialogResult.Yes) {
							KeyManager.ImportKeys(ofd.FileName);
						}

						_licenseKey = key;
						_lastSelected = key;
						this.DialogResult = DialogResult.OK;
					} catch (Exception ex) {
						MessageBoxEx.ShowException(this, ex);
					}
				}
			}
		}

		private void _skip_Click(object sender, EventArgs e)
		{
			DialogResult dr = MessageBoxEx.Show(this, "SkipSigning", "Skip signing just this license? Select No to skip all remaining licenses.", null, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxExOptions.ShowAlways, null);
			switch (dr) {
				case System.Windows.Forms.DialogResult.Yes:
					// Yes skips only this license, which maps to DialogResult.No, while No skips
					// all remaining licenses and maps to Ignore; callers must read these two
					// results that way. Cancel leaves the dialog open.
					this.DialogResult = DialogResult.No;
					break;
				case System.Windows.Forms.DialogResult.No:
					this.DialogResult = DialogResult.Ignore;
					break;
			}
		}

		private void _keyManager_Click(object sender, EventArgs e)
		{
			// ShowDialog is modal, so the reload below runs only after the key manager closes.
			using (KeyManagerForm dialog = new KeyManagerForm())
			{
				dialog.ShowDialog(this);
			}
			// The list is reloaded because the key manager may have added or removed keys.
			_keysCollection.MapCollection(KeyManager.GetKnownKeys());
			_keysList.Visible = _keysCollection.Count > 0;
		}

		/// <summary>
		/// The designer container is disposed only on an explicit Dispose, not during finalization.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout, binds _keysList to _keysCollection and wires the event handlers. The
		/// constructor calls it first because every later step touches these controls. Cancel has
		/// no Click handler: its DialogResult property closes the dialog on its own.
		/// </summary>
		private void InitializeComponent()
		{
			PowerTip.PowerTipInfo signAllTip = new PowerTip.PowerTipInfo();
			PowerTip.PowerTipInfo okTip = new PowerTip.PowerTipInfo();
			PowerTip.PowerTipInfo cancelTip = new PowerTip.PowerTipInfo();
			PowerTip.PowerTipInfo browseTip = new PowerTip.PowerTipInfo();
			PowerTip.PowerTipInfo newKeysTip = new PowerTip.PowerTipInfo();
			PowerTip.PowerTipInfo keyManagerTip = new PowerTip.PowerTipInfo();
			PowerTip.PowerTipInfo skipTip = new PowerTip.PowerTipInfo();
			Infragistics.Win.Appearance gridAppearance = new Infragistics.Win.Appearance();
			UltraGridBand keysBand = new UltraGridBand("_keysCollection", -1);
			UltraGridColumn productColumn = new UltraGridColumn("Product");
			UltraGridColumn versionColumn = new UltraGridColumn("Version");
			Infragistics.Win.Appearance activeCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance selectedCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance selectedRowAppearance = new Infragistics.Win.Appearance();
			PowerTip.PowerTipInfo keysListTip = new PowerTip.PowerTipInfo();
			CollectionMapper.MappedProperty productProperty = new CollectionMapper.MappedProperty();
			CollectionMapper.MappedProperty versionProperty = new CollectionMapper.MappedProperty();
			this._signAll = new System.Windows.Forms.CheckBox();
			this._ok = new SkinnedButton();
			this._cancel = new SkinnedButton();
			this._browse = new SkinnedButton();
			this._newKeys = new SkinnedButton();
			this._keyManager = new SkinnedButton();
			this._skip = new SkinnedButton();
			this._keysList = new ZaltaVex.AppDom.v3.Grid();
			this._keysCollection = new CollectionMapper();
			this._keysGroup = new SkinnedPanel();
			this._needKeysIcon = new BufferedPictureBox();
			this._needKeysNotice = new ShadowLabel();
			this._licenseTitleLabel = new ShadowLabel();
			this._licenseLabel = new ShadowLabel();
			this._createNewKeys = new SkinnedButton();
			this._keyTipLabel = new ShadowLabel();
			this._keyTipIcon = new BufferedPictureBox();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.InfoTip).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.ErrorProvider).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.ErrorTips).BeginInit();
			((System.ComponentModel.ISupportInitialize)this._keysList).BeginInit();
			((System.ComponentModel.ISupportInitialize)this._keysCollection).BeginInit();
			this._keysGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this._needKeysIcon).BeginInit();
			((System.ComponentModel.ISupportInitialize)this._keyTipIcon).BeginInit();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._cancel);
			this.Footer.Controls.Add(this._skip);
			this.Footer.Controls.Add(this._ok);
			this.Footer.Location = new System.Drawing.Point(0, 348);
			this.Footer.Size = new System.Drawing.Size(571, 37);
			this.Footer.TabIndex = 1;
			// 
			// Body
			// 
			this.Body.Controls.Add(this._keyTipIcon);
			this.Body.Controls.Add(this._keysGroup);
			this.Body.Controls.Add(this._newKeys);
			this.Body.Controls.Add(this._keyTipLabel);
			this.Body.Controls.Add(this._keyManager);
			this.Body.Controls.Add(this._browse);
			this.Body.Location = new System.Drawing.Point(0, 53);
			this.Body.Size = new System.Drawing.Size(571, 294);
			this.Body.TabIndex = 0;
			// 
			// _signAll
			// 
			this._signAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this._signAll.AutoSize = true;
			this._signAll.Checked = true;
			this._signAll.CheckState = System.Windows.Forms.CheckState.Checked;
			this._signAll.Location = new System.Drawing.Point(18, 238);
			this._signAll.Name = "_signAll";
			signAllTip.Control = this._signAll;
			signAllTip.Tip = "All remaining licenses in the license file will be signed with the selected keys without prompting.";
			this.InfoTip.SetPowerTip(this._signAll, signAllTip);
			this._signAll.Size = new System.Drawing.Size(323, 19);
			this._signAll.TabIndex = 2;
			this._signAll.Text = "Sign all licenses in the current license file with these keys";
			this._signAll.UseVisualStyleBackColor = true;
			// 
			// _ok
			// 
			this._ok.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._ok.Location = new System.Drawing.Point(246, 7);
			this._ok.Name = "_ok";
			okTip.Control = this._ok;
			okTip.Tip = "Use the selected keys.";
			this.InfoTip.SetPowerTip(this._ok, okTip);
			this._ok.Size = new System.Drawing.Size(100, 25);
			this._ok.TabIndex = 0;
			this._ok.Text = "O&K";
			this._ok.UseVisualStyleBackColor = true;
			this._ok.Click += new System.EventHandler(this._ok_Click);
			// 
			// _cancel
			// 
			this._cancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._cancel.CausesValidation = false;
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(458, 7);
			this._cancel.Name = "_cancel";
			cancelTip.Control = this._cancel;
			cancelTip.Tip = "Stop the license file save process.";
			this.InfoTip.SetPowerTip(this._cancel, cancelTip);
			this._cancel.Size = new System.Drawing.Size(100, 25);
			this._cancel.TabIndex = 1;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// _browse
			// 
			this._browse.Location = new System.Drawing.Point(34, 10);
			this._browse.Name = "_browse";
			browseTip.Control = this._browse;
			browseTip.Tip = "Browse for keys stored outside the default store.";
			this.InfoTip.SetPowerTip(this._browse, browseTip);
			this._browse.Size = new System.Drawing.Size(137, 25);
			this._browse.TabIndex = 0;
			this._browse.Text = "&Browse...";
			this._browse.UseVisualStyleBackColor = false;
			this._browse.Click += new System.EventHandler(this._browse_Click);
			// 
			// _newKeys
			// 
			this._newKeys.Location = new System.Drawing.Point(34, 41);
			this._newKeys.Name = "_newKeys";
			newKeysTip.Control = this._newKeys;
			newKeysTip.Tip = "Create new keys.";
			this.InfoTip.SetPowerTip(this._newKeys, newKeysTip);
			this._newKeys.Size = new System.Drawing.Size(137, 25);
			this._newKeys.TabIndex = 0;
			this._newKeys.Text = "&New Keys...";
			this._newKeys.UseVisualStyleBackColor = false;
			this._newKeys.Click += new System.EventHandler(this._newKeys_Click);
			// 
			// _keyManager
			// 
			this._keyManager.Location = new System.Drawing.Point(34, 254);
			this._keyManager.Name = "_keyManager";
			keyManagerTip.Control = this._keyManager;
			keyManagerTip.Tip = "Open the Key Manager to manage license keys and add protection to Visual Studio .NET projects.";
			this.InfoTip.SetPowerTip(this._keyManager, keyManagerTip);
			this._keyManager.Size = new System.Drawing.Size(137, 25);
			this._keyManager.TabIndex = 0;
			this._keyManager.Text = "Key Manager...";
			this._keyManager.UseVisualStyleBackColor = false;
			this._keyManager.Click += new System.EventHandler(this._keyManager_Click);
			// 
			// _skip
			// 
			this._skip.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._skip.Location = new System.Drawing.Point(352, 7);
			this._skip.Name = "_skip";
			skipTip.Control = this._skip;
			skipTip.Tip = "Skip license signing and just save the license.";
			this.InfoTip.SetPowerTip(this._skip, skipTip);
			this._skip.Size = new System.Drawing.Size(100, 25);
			this._skip.TabIndex = 0;
			this._skip.Text = "&Skip";
			this._skip.UseVisualStyleBackColor = true;
			this._skip.Click += new System.EventHandler(this._skip_Click);
			// 
			// _keysList
			// 
			this._keysList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._keysList.DataSource = this._keysCollection;
			gridAppearance.BackColor = System.Drawing.Color.Transparent;
			this._keysList.DisplayLayout.Appearance = gridAppearance;
			productColumn.Header.VisiblePosition = 0;
			versionColumn.Header.VisiblePosition = 1;
			keysBand.Columns.AddRange(new object[] {
				productColumn,
				versionColumn});
			this._keysList.DisplayLayout.BandsSerializer.Add(keysBand);
			activeCellAppearance.BackColor = System.Drawing.SystemColors.Window;
			this._keysList.DisplayLayout.Override.ActiveCellAppearance = activeCellAppearance;
			this._keysList.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			this._keysList.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
			this._keysList.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
			selectedCellAppearance.BackColor = System.Drawing.SystemColors.Window;
			this._keysList.DisplayLayout.Override.SelectedCellAppearance = selectedCellAppearance;
			selectedRowAppearance.BackColor = System.Drawing.Color.FromArgb(10, 170, 170, 170);
			selectedRowAppearance.BackColor2 = System.Drawing.Color.FromArgb(48, 170, 170, 170);
			selectedRowAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 170, 170, 170);
			this._keysList.DisplayLayout.Override.SelectedRowAppearance = selectedRowAppearance;
			this._keysList.ListMode = true;
			this._keysList.Location = new System.Drawing.Point(18, 58);
			this._keysList.Name = "_keysList";
			keysListTip.Control = this._keysList;
			keysListTip.Tip = "Select the keys you would like to use when signing the license.";
			this.InfoTip.SetPowerTip(this._keysList, keysListTip);
			this._keysList.Size = new System.Drawing.Size(350, 174);
			this._keysList.TabIndex = 0;
			this._keysList.DoubleClick += new System.EventHandler(this._keysList_DoubleClick);
			this._keysList.InitializeLayout += new InitializeLayoutEventHandler(this._keysList_InitializeLayout);
			// 
			// _keysCollection
			// 
			this._keysCollection.AllowEdit = false;
			this._keysCollection.AllowNew = false;
			this._keysCollection.AllowRemove = false;
			this._keysCollection.CollectionType = typeof(LicenseKey);
			this._keysCollection.Name = "_keysCollection";
			productProperty.IsReadOnly = true;
			productProperty.Name = "Product";
			productProperty.VirtualType = "System.String";
			versionProperty.SourceProperty = "Version";
			this._keysCollection.Properties.AddRange(new CollectionMapper.MappedProperty[] {
				productProperty,
				versionProperty});
			this._keysCollection.WrapperType = typeof(GenericDataChangeWrapper);
			this._keysCollection.GetValue += new CollectionMapperEventHandler(this._keysCollection_GetValue);
			this._keysCollection.SetValue += new CollectionMapperEventHandler(this._keysCollection_SetValue);
			// 
			// _keysGroup
			// 
			this._keysGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._keysGroup.BackColor = System.Drawing.Color.Transparent;
			this._keysGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._keysGroup.Controls.Add(this._keysList);
			this._keysGroup.Controls.Add(this._needKeysIcon);
			this._keysGroup.Controls.Add(this._needKeysNotice);
			this._keysGroup.Controls.Add(this._signAll);
			this._keysGroup.Controls.Add(this._licenseTitleLabel);
			this._keysGroup.Controls.Add(this._licenseLabel);
			this._keysGroup.Controls.Add(this._createNewKeys);
			this._keysGroup.Location = new System.Drawing.Point(177, 6);
			this._keysGroup.Name = "_keysGroup";
			this._keysGroup.Size = new System.Drawing.Size(388, 281);
			this._keysGroup.TabIndex = 4;
			this._keysGroup.Text = "Select license signing keys";
			// 
			// _needKeysIcon
			// 
			this._needKeysIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._needKeysIcon.Image = ZaltaVex.AppDom.v3.Icons.GetIconAt(CommonIconIndex.Warning);
			this._needKeysIcon.Location = new System.Drawing.Point(88, 109);
			this._needKeysIcon.Name = "_needKeysIcon";
			this._needKeysIcon.OffsetBackgroundImage = false;
			this._needKeysIcon.Size = new System.Drawing.Size(16, 16);
			this._needKeysIcon.TabIndex = 22;
			this._needKeysIcon.TabStop = false;
			// 
			// _needKeysNotice
			// 
			this._needKeysNotice.Cursor = System.Windows.Forms.Cursors.Default;
			this._needKeysNotice.Location = new System.Drawing.Point(111, 105);
			this._needKeysNotice.Name = "_needKeysNotice";
			this._needKeysNotice.Size = new System.Drawing.Size(230, 71);
			this._needKeysNotice.TabIndex = 21;
			this._needKeysNotice.Text = "No keys have been created yet . You must create product keys before you can sign licenses, generate serial numbers or other license codes.";
			this._needKeysNotice.Url = null;
			// 
			// _licenseTitleLabel
			// 
			this._licenseTitleLabel.AutoSize = true;
			this._licenseTitleLabel.BackColor = System.Drawing.Color.Transparent;
			this._licenseTitleLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this._licenseTitleLabel.Location = new System.Drawing.Point(68, 32);
			this._licenseTitleLabel.Name = "_licenseTitleLabel";
			this._licenseTitleLabel.Size = new System.Drawing.Size(44, 16);
			this._licenseTitleLabel.TabIndex = 1;
			this._licenseTitleLabel.Text = "License:";
			this._licenseTitleLabel.Url = null;
			// 
			// _licenseLabel
			// 
			this._licenseLabel.AutoSize = true;
			this._licenseLabel.BackColor = System.Drawing.Color.Transparent;
			this._licenseLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this._licenseLabel.Location = new System.Drawing.Point(18, 32);
			this._licenseLabel.Name = "_licenseLabel";
			this._licenseLabel.Size = new System.Drawing.Size(44, 16);
			this._licenseLabel.TabIndex = 1;
			this._licenseLabel.Text = "License:";
			this._licenseLabel.Url = null;
			// 
			// _createNewKeys
			// 
			this._createNewKeys.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._createNewKeys.Location = new System.Drawing.Point(197, 179);
			this._createNewKeys.Name = "_createNewKeys";
			this._createNewKeys.Size = new System.Drawing.Size(144, 25);
			this._createNewKeys.TabIndex = 0;
			this._createNewKeys.Text = "Create New Keys Now";
			this._createNewKeys.UseVisualStyleBackColor = false;
			this._createNewKeys.Click += new System.EventHandler(this._newKeys_Click);
			// 
			// _keyTipLabel
			// 
			this._keyTipLabel.BackColor = System.Drawing.Color.Transparent;
			this._keyTipLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this._keyTipLabel.Location = new System.Drawing.Point(34, 73);
			this._keyTipLabel.Name = "_keyTipLabel";
			this._keyTipLabel.Size = new System.Drawing.Size(137, 157);
			this._keyTipLabel.TabIndex = 1;
			this._keyTipLabel.Text = "Keys are used to lock and unlock licenses and to ensure they have not been modified. See the \"How do keys protect my software\" topic in the help for more information.";
			this._keyTipLabel.Url = null;
			// 
			// _keyTipIcon
			// 
			this._keyTipIcon.BackColor = System.Drawing.Color.Transparent;
			this._keyTipIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._keyTipIcon.Image = ZaltaVex.AppDom.v3.Icons.GetIconAt(CommonIconIndex.Tip);
			this._keyTipIcon.Location = new System.Drawing.Point(12, 73);
			this._keyTipIcon.Name = "_keyTipIcon";
			this._keyTipIcon.OffsetBackgroundImage = false;
			this._keyTipIcon.Size = new System.Drawing.Size(16, 16);
			this._keyTipIcon.TabIndex = 3;
			this._keyTipIcon.TabStop = false;
			// 
			// PickKeysForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(571, 385);
			this.Name = "PickKeysForm";
			this.SubTitle = "Select the keys you would like to use to sign the license";
			this.Text = "Pick Keys";
			this.Title = "Pick Keys";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.InfoTip).EndInit();
			((System.ComponentModel.ISupportInitialize)this.ErrorProvider).EndInit();
			((System.ComponentModel.ISupportInitialize)this.ErrorTips).EndInit();
			((System.ComponentModel.ISupportInitialize)this._keysList).EndInit();
			((System.ComponentModel.ISupportInitialize)this._keysCollection).EndInit();
			this._keysGroup.ResumeLayout(false);
			this._keysGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this._needKeysIcon).EndInit();
			((System.ComponentModel.ISupportInitialize)this._keyTipIcon).EndInit();
			this.ResumeLayout(false);
		}
	}
}
