/*
 * Shows the installed license signing keys in a read-only grid and lets the user create, import,
 * export, back up, restore and delete them. KeyManager does the key work and owns the key set, and
 * the form only calls it. After each action that can change the set, the form calls
 * KeyManager.GetKnownKeys again and re-maps the result into _keysCollection, which is what the
 * grid shows. The grid's Product column is not a stored property: the mapper asks
 * _keysCollection_GetValue for each row's value. Deletion runs from the grid's per-row delete
 * button, with an option to back up the key first.
 */
using System;
using System.IO;
using System.Text;
using System.Security;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel;
using ZaltaVex.Licensing.v3;
using Management = ZaltaVex.Licensing.Management.v3;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.EldeVan.v3.Properties;
using Elrora.Shared;
using Toolbox = ZaltaVex.AppDom.v3.Toolbox;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class KeyManagerForm : BaseDialog
	{
        #region Designer Code
        private System.ComponentModel.IContainer components;
        private Elrora.Shared.SkinnedButton _close;
        /// <summary>
        /// Bound to _keysCollection, so rows change only when the mapper is given a new collection.
        /// </summary>
        private ZaltaVex.AppDom.v3.Grid _keysList;
        /// <summary>
        /// Wraps LicenseKey objects for the grid and exposes two columns: Product, a read-only
        /// string computed in _keysCollection_GetValue, and Version, read from the key's own
        /// Version property.
        /// </summary>
        private Elrora.Shared.CollectionMapper _keysCollection;
        private Elrora.Shared.SkinnedButton _export;
        private Elrora.Shared.SkinnedButton _newKeys;
        private Elrora.Shared.SkinnedPanel skinnedPanel1;
        private Elrora.Shared.SkinnedButton _backupAll;
        private Elrora.Shared.SkinnedButton _browse;
        private Elrora.Shared.SkinnedButton _restoreKeys;
        private SkinnedButton _upgradeKey;
        /// <summary>
        /// Frees the designer components container only on an explicit dispose, then lets the base
        /// dialog release its own resources.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand _keyListBand = new Infragistics.Win.UltraWinGrid.UltraGridBand("_keysCollection", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Product");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Version");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
            this._keysList = new ZaltaVex.AppDom.v3.Grid();
            this._keysCollection = new Elrora.Shared.CollectionMapper();
            this._close = new Elrora.Shared.SkinnedButton();
            this._export = new Elrora.Shared.SkinnedButton();
            this._newKeys = new Elrora.Shared.SkinnedButton();
            this.skinnedPanel1 = new Elrora.Shared.SkinnedPanel();
            this._backupAll = new Elrora.Shared.SkinnedButton();
            this._browse = new Elrora.Shared.SkinnedButton();
            this._restoreKeys = new Elrora.Shared.SkinnedButton();
            this._upgradeKey = new Elrora.Shared.SkinnedButton();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._keysList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._keysCollection)).BeginInit();
            this.skinnedPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._close);
            this.Footer.Location = new System.Drawing.Point(0, 348);
            this.Footer.Size = new System.Drawing.Size(571, 37);
            this.Footer.TabIndex = 1;
            this.Footer.Controls.SetChildIndex(this._close, 0);
            // 
            // Body
            // 
            this.Body.Controls.Add(this._restoreKeys);
            this.Body.Controls.Add(this._backupAll);
            this.Body.Controls.Add(this._browse);
            this.Body.Controls.Add(this._upgradeKey);
            this.Body.Controls.Add(this._export);
            this.Body.Controls.Add(this.skinnedPanel1);
            this.Body.Controls.Add(this._newKeys);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(571, 292);
            this.Body.TabIndex = 0;
            // 
            // _keysList
            // 
            this._keysList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._keysList.DataSource = this._keysCollection;
            appearance3.BackColor = System.Drawing.Color.Transparent;
            this._keysList.DisplayLayout.Appearance = appearance3;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn2.Header.VisiblePosition = 1;
            _keyListBand.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2});
            this._keysList.DisplayLayout.BandsSerializer.Add(_keyListBand);
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            this._keysList.DisplayLayout.Override.ActiveCellAppearance = appearance1;
            this._keysList.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._keysList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._keysList.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            this._keysList.DisplayLayout.Override.SelectedCellAppearance = appearance2;
            appearance4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance4.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this._keysList.DisplayLayout.Override.SelectedRowAppearance = appearance4;
            this._keysList.ListMode = true;
            this._keysList.Location = new System.Drawing.Point(13, 29);
            this._keysList.Name = "_keysList";
            powerTipInfo2.Control = this._keysList;
            powerTipInfo2.Hint = null;
            powerTipInfo2.Tip = "Select the keys you would like to use when signing the license.";
            this.InfoTip.SetPowerTip(this._keysList, powerTipInfo2);
            this._keysList.Size = new System.Drawing.Size(385, 233);
            this._keysList.TabIndex = 0;
            this._keysList.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._keysList_ClickCellButton);
            this._keysList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._keysList_InitializeLayout);
            // 
            // _keysCollection
            // 
            this._keysCollection.AllowEdit = false;
            this._keysCollection.AllowNew = false;
            this._keysCollection.AllowRemove = false;
            this._keysCollection.CollectionType = typeof(ZaltaVex.Licensing.Management.v3.LicenseKey);
            this._keysCollection.Name = "_keysCollection";
            mappedProperty1.IsReadOnly = true;
            mappedProperty1.Name = "Product";
            mappedProperty1.VirtualType = "System.String";
            mappedProperty2.SourceProperty = "Version";
            this._keysCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty1,
            mappedProperty2});
            this._keysCollection.WrapperType = typeof(Elrora.Shared.GenericDataChangeWrapper);
            this._keysCollection.GetValue += new Elrora.Shared.CollectionMapperEventHandler(this._keysCollection_GetValue);
            this._keysCollection.SetValue += new Elrora.Shared.CollectionMapperEventHandler(this._keysCollection_SetValue);
            // 
            // _close
            // 
            this._close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._close.CausesValidation = false;
            this._close.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._close.Location = new System.Drawing.Point(458, 7);
            this._close.Name = "_close";
            this._close.Size = new System.Drawing.Size(100, 25);
            this._close.TabIndex = 1;
            this._close.Text = "&Close";
            this._close.UseVisualStyleBackColor = true;
            // 
            // _export
            // 
            this._export.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._export.Location = new System.Drawing.Point(11, 93);
            this._export.Name = "_export";
            this._export.Size = new System.Drawing.Size(132, 25);
            this._export.TabIndex = 1;
            this._export.Text = "Export";
            this._export.UseVisualStyleBackColor = true;
            this._export.Click += new System.EventHandler(this._export_Click);
            // 
            // _newKeys
            // 
            this._newKeys.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._newKeys.Location = new System.Drawing.Point(12, 14);
            this._newKeys.Name = "_newKeys";
            this._newKeys.Size = new System.Drawing.Size(132, 25);
            this._newKeys.TabIndex = 1;
            this._newKeys.Text = "&New Keys";
            this._newKeys.UseVisualStyleBackColor = true;
            this._newKeys.Click += new System.EventHandler(this._newKeys_Click);
            // 
            // skinnedPanel1
            // 
            this.skinnedPanel1.BackColor = System.Drawing.Color.Transparent;
            this.skinnedPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.skinnedPanel1.Controls.Add(this._keysList);
            this.skinnedPanel1.Location = new System.Drawing.Point(150, 6);
            this.skinnedPanel1.Name = "skinnedPanel1";
            this.skinnedPanel1.Size = new System.Drawing.Size(415, 282);
            this.skinnedPanel1.TabIndex = 6;
            this.skinnedPanel1.Text = "Installed Keys";
            // 
            // _backupAll
            // 
            this._backupAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._backupAll.Location = new System.Drawing.Point(11, 212);
            this._backupAll.Name = "_backupAll";
            this._backupAll.Size = new System.Drawing.Size(132, 25);
            this._backupAll.TabIndex = 1;
            this._backupAll.Text = "Backup All Keys";
            this._backupAll.UseVisualStyleBackColor = true;
            this._backupAll.Click += new System.EventHandler(this._backupAll_Click);
            // 
            // _browse
            // 
            this._browse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._browse.Location = new System.Drawing.Point(12, 45);
            this._browse.Name = "_browse";
            this._browse.Size = new System.Drawing.Size(132, 25);
            this._browse.TabIndex = 1;
            this._browse.Text = "&Browse";
            this._browse.UseVisualStyleBackColor = true;
            this._browse.Click += new System.EventHandler(this._browse_Click);
            // 
            // _restoreKeys
            // 
            this._restoreKeys.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._restoreKeys.Location = new System.Drawing.Point(12, 243);
            this._restoreKeys.Name = "_restoreKeys";
            this._restoreKeys.Size = new System.Drawing.Size(132, 25);
            this._restoreKeys.TabIndex = 1;
            this._restoreKeys.Text = "Restore Keys";
            this._restoreKeys.UseVisualStyleBackColor = true;
            this._restoreKeys.Click += new System.EventHandler(this._restoreKeys_Click);
            // 
            // _upgradeKey
            // 
            this._upgradeKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._upgradeKey.Location = new System.Drawing.Point(12, 124);
            this._upgradeKey.Name = "_upgradeKey";
            powerTipInfo1.Control = this._upgradeKey;
            powerTipInfo1.Hint = null;
            powerTipInfo1.Tip = "Upgrade a key created during the evaluation period to a unique private key.";
            this.InfoTip.SetPowerTip(this._upgradeKey, powerTipInfo1);
            this._upgradeKey.Size = new System.Drawing.Size(132, 25);
            this._upgradeKey.TabIndex = 1;
            this._upgradeKey.Text = "Upgrade";
            this._upgradeKey.UseVisualStyleBackColor = true;
            this._upgradeKey.Click += new System.EventHandler(this._upgradeKey_Click);
            // 
            // KeyManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(571, 385);
            this.Name = "KeyManagerForm";
            this.SubTitle = "Manage license signing keys";
            this.Text = "Key Manager";
            this.Title = "Key Manager";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._keysList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._keysCollection)).EndInit();
            this.skinnedPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
        #endregion

		public KeyManagerForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Key%20Manager%20Form.html";

            // Loads the current key set once at startup; every handler below that changes keys
            // repeats this call to refresh the grid.
            _keysCollection.MapCollection(KeyManager.GetKnownKeys());
            // Hides the Upgrade button, so _upgradeKey_Click cannot be reached from the form while
            // it stays hidden.
            _upgradeKey.Visible = false;
		}

        #region Events
        /// <summary>
        /// Computes the Product column from the key's file name without extension, so a key stored
        /// at "C:\keys\MyApp.lsk" shows as "MyApp", or "MyApp [Trial Key]" for a trial key. Any
        /// other property is left unhandled here.
        /// </summary>
        private void _keysCollection_GetValue(object sender, CollectionMapperEventArgs e)
        {
            Management.v3.LicenseKey key = e.RootInstance as Management.v3.LicenseKey;

            if (e.Property == "Product")
            {
                e.Value = System.IO.Path.GetFileNameWithoutExtension(key.Location);
                if (key.IsTrialKey) e.Value += " [Trial Key]";
                e.Handled = true;
            }
        }

        /// <summary>
        /// Marks every write as handled without storing anything, so edits made through the mapper
        /// change no key.
        /// </summary>
        private void _keysCollection_SetValue(object sender, CollectionMapperEventArgs e)
        {
            // Nothing gets set, all of the values are readonly
            e.Handled = true;
        }

        /// <summary>
        /// Makes the first two columns non-editable, turns clicks into whole-row selection and adds
        /// the delete-button column that raises ClickCellButton.
        /// </summary>
        private void _keysList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            e.Layout.Bands[0].Columns[0].CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            e.Layout.Bands[0].Columns[1].CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            e.Layout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            e.Layout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            e.Layout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            Toolbox.AddDeleteColumn(e.Layout, true);
        }

        /// <summary>
        /// Returns the chosen path, or null when the user cancels, and each caller writes no file
        /// on null.
        /// </summary>
        private string GetSaveLocation(string filename, string filter)
        {
            using (SaveFileDialog save = new SaveFileDialog())
            {
                save.FileName = filename;
                save.Filter = filter;
                if (save.ShowDialog(this) == DialogResult.OK) return save.FileName;
            }
            return null;
        }

        /// <summary>
        /// Passes null to CreateNewKeys, then refreshes so the new keys show up.
        /// </summary>
        private void _newKeys_Click(object sender, EventArgs e)
        {
            KeyManager.CreateNewKeys(null);
            _keysCollection.MapCollection(KeyManager.GetKnownKeys());
        }

        private void _browse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog open = new OpenFileDialog())
            {
                open.Title = "Locate Keys";
                open.Filter = "License Key Files (*.lsk)|*.lsk|All Files (*.*)|*.*";
                if (open.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // Loads the file as a key before importing, so any exception it throws is
                        // caught below and shown before ImportKeys runs.
                        new Management.v3.LicenseKey(open.FileName);
                        KeyManager.ImportKeys(open.FileName);
                        _keysCollection.MapCollection(KeyManager.GetKnownKeys());                        
                    }
                    catch (Exception x)
                    {
                        MessageBoxEx.ShowException(this, x);
                    }
                }
            }            
        }

        /// <summary>
        /// Needs a selected row. It then reuses the trial key's file name as the name for a new
        /// 1024-bit key pair.
        /// </summary>
        private void _upgradeKey_Click(object sender, EventArgs e)
        {
            if (_keysList.SelectedRow == null)
            {
                ShowError(_keysList, "Please select the keys you would like to upgrade.");
                return;
            }
            // GetRealObject unwraps the grid row's wrapper to reach the underlying LicenseKey.
            Management.v3.LicenseKey key = _keysCollection.GetRealObject(_keysList.SelectedRow.ListObject) as Management.v3.LicenseKey;
            if (key.IsTrialKey == false)
            {
                ShowError(_keysList, "That key has already been upgraded");
                return;
            }
                
            KeyManager.CreateNewKeys(System.IO.Path.GetFileNameWithoutExtension(key.Location), 1024, true);                    
            _keysCollection.MapCollection(KeyManager.GetKnownKeys());            
        }

        private void _export_Click(object sender, EventArgs e)
        {
            if (_keysList.SelectedRow == null)
            {
                ShowError(_keysList, "Please select the keys you would like to export.");
                return;
            }

            // The export choice is made with three radio buttons that all start unchecked. If the
            // user presses OK without picking one, no branch runs and nothing is written.
            Management.v3.LicenseKey key = _keysCollection.GetRealObject(_keysList.SelectedRow.ListObject) as Management.v3.LicenseKey;
            MessageBoxEx message = new MessageBoxEx(null, "How would you like to export the keys?", "Export Keys", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, 0, null);
            RadioButton cs = new RadioButton(); cs.Text = "C# ZaltaVexKeys.cs file";
            message.AddCustomControl(cs);
            RadioButton vb = new RadioButton(); vb.Text = "Visual Basic ZaltaVexKeys.vb file";
            message.AddCustomControl(vb);
            RadioButton lsk = new RadioButton(); lsk.Text = "Public && Private key for installation on a license server";
            lsk.Width = 400;
            message.AddCustomControl(lsk);
            if (message.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    string filename = null;
                    // The C# and Visual Basic outputs differ only in the boolean passed to
                    // MakeZaltaVexKeys: false for C#, true for Visual Basic.
                    if (cs.Checked)
                    {
                        filename = GetSaveLocation("ZaltaVexKeys.cs", "ZaltaVexKeys.cs|ZaltaVexKeys.cs");
                        if (filename != null)
                        {
                            // Opens with append set to false, so an existing file at that path is
                            // overwritten, and writes UTF-8 text.
                            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(filename, false, Encoding.UTF8))
                            {
                                writer.Write(KeyManager.MakeZaltaVexKeys(key, false));
                                writer.Flush();
                                writer.Close();
                            }
                        }
                    }
                    else if (vb.Checked)
                    {
                        filename = GetSaveLocation("ZaltaVexKeys.vb", "ZaltaVexKeys.vb|ZaltaVexKeys.vb");
                        if (filename != null)
                        {
                            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(filename, false, Encoding.UTF8))
                            {
                                writer.Write(KeyManager.MakeZaltaVexKeys(key, true));
                                writer.Flush();
                                writer.Close();
                            }
                        }
                    }
                    else if (lsk.Checked)
                    {
                        // Suggests the key's own file name as the default, and the file is written
                        // as the raw bytes returned by key.Export.
                        filename = GetSaveLocation(System.IO.Path.GetFileName(key.Location), "License Signing Keys (*.lsk)|*.lsk|All Files (*.*)|*.*");
                        if (filename != null)
                        {
                            byte[] data = key.Export(lsk.Checked);
                            // FileMode.Create truncates an existing file, so the export replaces
                            // it rather than appending.
                            using (System.IO.Stream str = System.IO.File.Open(filename, System.IO.FileMode.Create))
                            {
                                str.Write(data, 0, data.Length);
                                str.Flush();
                                str.Close();
                            }
                        }
                    }
                }
                catch (Exception x)
                {
                    Elrora.Shared.MessageBoxEx.ShowException(x);
                }                                
            }
        }

        private void _backupAll_Click(object sender, EventArgs e)
        {
            // Backs up the full known set. No refresh follows, because a backup does not change
            // the installed keys.
            KeyManager.BackupKeys(KeyManager.GetKnownKeys(), null, null);
        }

        private void _restoreKeys_Click(object sender, EventArgs e)
        {
            // Whatever RestoreKeys brings back becomes visible only through the refresh on the
            // next line.
            KeyManager.RestoreKeys(null, null, false);
            _keysCollection.MapCollection(KeyManager.GetKnownKeys());
        }

        /// <summary>
        /// Deletes the key on the clicked row after confirmation. The Delete button returns Yes,
        /// which falls past the switch straight to deletion. Retry first backs up only this key and
        /// stops if the backup reports failure. Cancel does nothing.
        /// </summary>
        private void _keysList_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            Management.v3.LicenseKey key = _keysCollection.GetRealObject(e.Cell.Row.ListObject) as Management.v3.LicenseKey;
            MessageBoxEx message = new MessageBoxEx("DeleteKeys", "If you delete keys that have already been used to sign a license you will no longer have access to that license nor the ability to generate serial numbers, activation codes, extension, etc.\r\n\r\nAre you sure you want to delete the keys?", "Confirm?");
            message.SetIcon(MessageBoxIcon.Exclamation);
            message.AddButton("&Delete", DialogResult.Yes, false, false);
            message.AddButton("&Backup Then Delete", DialogResult.Retry, true, false);
            message.AddButton("&Cancel", DialogResult.Cancel, false, true);
            message.SetOptions(MessageBoxExOptions.UseCustomControl);

            switch (message.ShowDialogEx(this))
            {
                case DialogResult.Cancel: return;

                case DialogResult.Retry:
                    if (KeyManager.BackupKeys(new Management.v3.LicenseKey[] { key }, null, null) == false)
                        return;
                    break;
            }

            try
            {
                // Deleting the key file is what removes the key, since the list is rebuilt from
                // GetKnownKeys afterward.
                System.IO.File.Delete(key.Location);
            }
            catch (Exception ex)
            {
                MessageBoxEx.ShowException(ex);
            }

            // Runs even when the delete threw, so the grid always matches the keys actually on
            // disk.
            _keysCollection.MapCollection(KeyManager.GetKnownKeys());
        }
        #endregion
    }
}
