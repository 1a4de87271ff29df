/*
 * Wizard page that lets the user either name new keys or pick a known key set from a read-only
 * grid. On commit it validates the choice. For new keys it stores the name under NEWKEYS and
 * queues CreateKeysTask in a Create stage, which later sets KEYS. For existing keys it stores the
 * chosen LicenseKey under KEYS directly.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Elrora.Shared;
using Elrora.Shared.Wizards;
using ZaltaVex.Licensing.Management.v3;

namespace ZaltaVex.Licensing.EldeVan.v3 {
	public class SelectKeysStep : Elrora.Shared.Wizards.StandardStep {
		CollectionMapper _keysCollection;
		ZaltaVex.AppDom.v3.Grid _keysList;
		System.Windows.Forms.RadioButton _newKeysOption;
		System.Windows.Forms.Panel _newKeysPathHost;
		System.Windows.Forms.RadioButton _existingKeysOption;
		System.Windows.Forms.TextBox _newKeysNameText;

		public SelectKeysStep() : base() {
			InitializeComponent();
			Title = "License Keys";
			SubTitle = "Select the keys to use to protect the project and sign licenses";
		}

		#region Windows Form Designer generated code
		System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		void InitializeComponent() {
			Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
			Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo5 = new Elrora.Shared.PowerTip.PowerTipInfo();
			Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo6 = new Elrora.Shared.PowerTip.PowerTipInfo();
			Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo7 = new Elrora.Shared.PowerTip.PowerTipInfo();
			Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo8 = new Elrora.Shared.PowerTip.PowerTipInfo();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty5 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty6 = new Elrora.Shared.CollectionMapper.MappedProperty();
			this._keysList = new ZaltaVex.AppDom.v3.Grid();
			this._newKeysOption = new System.Windows.Forms.RadioButton();
			this._newKeysPathHost = new System.Windows.Forms.Panel();
			this._newKeysNameText = new System.Windows.Forms.TextBox();
			this._existingKeysOption = new System.Windows.Forms.RadioButton();
			this._keysCollection = new CollectionMapper();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._keysList)).BeginInit();
			this._newKeysPathHost.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._keysCollection)).BeginInit();
			this.SuspendLayout();
			// 
			// _keysList
			// 
			appearance32.BackColor = System.Drawing.Color.Transparent;
			this._keysList.DisplayLayout.Appearance = appearance32;
			appearance31.BackColor = System.Drawing.SystemColors.Window;
			this._keysList.DisplayLayout.Override.ActiveCellAppearance = appearance31;
			this._keysList.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this._keysList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this._keysList.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			appearance34.BackColor = System.Drawing.SystemColors.Window;
			this._keysList.DisplayLayout.Override.SelectedCellAppearance = appearance34;
			appearance33.BackColor = System.Drawing.Color.FromArgb( ((byte)(10)), ((byte)(170)), ((byte)(170)), ((byte)(170)) );
			appearance33.BackColor2 = System.Drawing.Color.FromArgb( ((byte)(48)), ((byte)(170)), ((byte)(170)), ((byte)(170)) );
			appearance33.BorderColor = System.Drawing.Color.FromArgb( ((byte)(80)), ((byte)(170)), ((byte)(170)), ((byte)(170)) );
			this._keysList.DisplayLayout.Override.SelectedRowAppearance = appearance33;
			this._keysList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._keysList.ListMode = true;
			this._keysList.Location = new System.Drawing.Point(0, 88);
			this._keysList.Name = "_keysList";
			powerTipInfo5.Control = this._keysList;
			powerTipInfo5.Tip = "Select the keys you would like to use when signing the license.";
			this.InfoTip.SetPowerTip(this._keysList, powerTipInfo5);
			this._keysList.Size = new System.Drawing.Size(513, 164);
			this._keysList.TabIndex = 1;
			this._keysList.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this._keysList_AfterSelectChange);
			// 
			// _newKeysOption
			// 
			this._newKeysOption.Checked = true;
			this._newKeysOption.Dock = System.Windows.Forms.DockStyle.Top;
			this._newKeysOption.Location = new System.Drawing.Point( 0, 0 );
			this._newKeysOption.Name = "_newKeysOption";
			powerTipInfo6.Control = this._newKeysOption;
			powerTipInfo6.Tip = "Select to create keys for a new product that has not been licensed yet.";
			this.InfoTip.SetPowerTip(this._newKeysOption, powerTipInfo6);
			this._newKeysOption.Size = new System.Drawing.Size(513, 24);
			this._newKeysOption.TabIndex = 2;
			this._newKeysOption.TabStop = true;
			this._newKeysOption.Text = "Create new keys";
			this._newKeysOption.UseVisualStyleBackColor = true;
			// 
			// _newKeysPathHost
			// 
			this._newKeysPathHost.Controls.Add(this._newKeysNameText);
			this._newKeysPathHost.Dock = System.Windows.Forms.DockStyle.Top;
			this._newKeysPathHost.Location = new System.Drawing.Point( 0, 24 );
			this._newKeysPathHost.Name = "_newKeysPathHost";
			this._newKeysPathHost.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this._newKeysPathHost.Size = new System.Drawing.Size(513, 40);
			this._newKeysPathHost.TabIndex = 3;
			// 
			// _newKeysNameText
			// 
			this._newKeysNameText.Dock = System.Windows.Forms.DockStyle.Fill;
			this._newKeysNameText.Location = new System.Drawing.Point( 20, 0 );
			this._newKeysNameText.Name = "_newKeysNameText";
			powerTipInfo7.Control = this._newKeysNameText;
			powerTipInfo7.Tip = "Enter a name for the new keys. The name should be the name of the product to make" +
" it easy to select when signing licenses and creating license codes.";
			this.InfoTip.SetPowerTip(this._newKeysNameText, powerTipInfo7);
			this._newKeysNameText.Size = new System.Drawing.Size(493, 23);
			this._newKeysNameText.TabIndex = 0;
			// 
			// _existingKeysOption
			// 
			this._existingKeysOption.Dock = System.Windows.Forms.DockStyle.Top;
			this._existingKeysOption.Location = new System.Drawing.Point( 0, 64 );
			this._existingKeysOption.Name = "_existingKeysOption";
			powerTipInfo8.Control = this._existingKeysOption;
			powerTipInfo8.Tip = "Use the same keys for a new project in the same product line.";
			this.InfoTip.SetPowerTip(this._existingKeysOption, powerTipInfo8);
			this._existingKeysOption.Size = new System.Drawing.Size(513, 24);
			this._existingKeysOption.TabIndex = 4;
			this._existingKeysOption.Text = "Use existing keys";
			this._existingKeysOption.UseVisualStyleBackColor = true;
			// 
			// _keysCollection
			// 
			this._keysCollection.AllowEdit = false;
			this._keysCollection.AllowNew = false;
			this._keysCollection.AllowRemove = false;
			this._keysCollection.CollectionType = typeof(ZaltaVex.Licensing.Management.v3.LicenseKey);
			this._keysCollection.Name = "_keysCollection";
			mappedProperty5.IsReadOnly = true;
			mappedProperty5.Name = "Product";
			mappedProperty5.VirtualType = "System.String";
			mappedProperty6.SourceProperty = "Version";
			this._keysCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty5,
            mappedProperty6});
			this._keysCollection.WrapperType = typeof(Elrora.Shared.GenericDataChangeWrapper);
			this._keysCollection.GetValue += new Elrora.Shared.CollectionMapperEventHandler( this._keysCollection_GetValue );
			this._keysCollection.SetValue += new Elrora.Shared.CollectionMapperEventHandler( this._keysCollection_SetValue );
			// 
			// SelectKeysStep
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.Controls.Add(this._keysList);
			this.Controls.Add(this._existingKeysOption);
			this.Controls.Add(this._newKeysPathHost);
			this.Controls.Add(this._newKeysOption);
			this.Name = "SelectKeysStep";
			this.SubTitle = "Select the location of your project";
			this.Title = "Select Project";
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._keysList)).EndInit();
			this._newKeysPathHost.ResumeLayout(false);
			this._newKeysPathHost.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._keysCollection)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The Product column is computed from the key's Location, so C:\Keys\Widget.lsk shows as
		/// Widget; other properties are left unhandled, and Version comes from its source property.
		/// </summary>
		private void _keysCollection_GetValue(object sender, CollectionMapperEventArgs e) {
			ZaltaVex.Licensing.Management.v3.LicenseKey key = e.RootInstance as ZaltaVex.Licensing.Management.v3.LicenseKey;
			switch (e.Property) {
				case "Product": 
					e.Value = System.IO.Path.GetFileNameWithoutExtension(key.Location);
					e.Handled=true;
					break;
			}
		}

		/// <summary>
		/// Every edit is swallowed, which keeps the mapped keys unchanged.
		/// </summary>
		private void _keysCollection_SetValue(object sender, CollectionMapperEventArgs e) {
			e.Handled = true;
		}

		/// <summary>
		/// Known keys are reloaded each time the page is shown, and the choice resets to new keys.
		/// </summary>
		protected override void OnShowStep(EventArgs e) {
			base.OnShowStep (e);
			_keysCollection.MapCollection(KeyManager.GetKnownKeys());
			_keysList.DataSource = _keysCollection;
			_newKeysOption.Checked = true;
		}

		/// <summary>
		/// The checks run in order and stop at the first failure: an empty name, a name that
		/// already exists, then a missing grid selection.
		/// </summary>
		protected override void OnCommitStep(System.ComponentModel.CancelEventArgs e) {
			base.OnCommitStep (e);
			if (_newKeysOption.Checked && _newKeysNameText.Text.Trim().Length == 0)
			{
				ShowError(_newKeysNameText, "Please enter a name for the new keys.");
				e.Cancel = true;
				return;
			}

			if (_newKeysOption.Checked && KeyManager.KeysExist(_newKeysNameText.Text.Trim()))
			{
				ShowError(_newKeysNameText, "Keys with that name already exist. Use the list below to select existing keys. To overwrite existing keys, close this wizard and use the Key Manager from the Tools menu.");
				e.Cancel = true;
				return;
			}

			if (_existingKeysOption.Checked && _keysList.SelectedRow == null)
			{
				ShowError(_keysList, "Please select the existing license to use.");
				e.Cancel = true;
				return;
			}

			Stage stage;
			if (_newKeysOption.Checked)
			{
				WizardData.SharedData["NEWKEYS"] = _newKeysNameText.Text;
				stage = Group.Stages.Add("Create", "Create Keys");
				stage.Tasks.Add("CreateKeys", new CreateKeysTask());
			}
			else
			{
				// GetRealObject unwraps the grid row back to the underlying LicenseKey.
				ZaltaVex.Licensing.Management.v3.LicenseKey key = _keysCollection.GetRealObject(_keysList.SelectedRow.ListObject) as ZaltaVex.Licensing.Management.v3.LicenseKey;
				WizardData.SharedData["KEYS"] = key;
			}
		}

		/// <summary>
		/// Selecting any row switches the option to existing keys.
		/// </summary>
		private void _keysList_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e) {
			if (_keysList.SelectedRow != null)
				_existingKeysOption.Checked = true;
		}
	}

}
