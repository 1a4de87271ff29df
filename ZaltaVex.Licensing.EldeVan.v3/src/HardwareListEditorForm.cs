/*
 * Lets the user edit the weights of a hardware list on a copy and writes the changes back only on
 * OK. The constructor clones each entry into a new collection, which the mapper binds to the grid.
 * The OK handler refills the original collection with the edited copies. Cancel leaves the
 * caller's list unchanged.
 */
using System;
using Elrora.Shared;
using ZaltaVex.Licensing.v3;

namespace ZaltaVex.Licensing.EldeVan.v3 {
	public class HardwareListEditorForm : ZaltaVex.AppDom.v3.BaseDialog {
		private ZaltaVex.Licensing.v3.MachineProfileEntryCollection _hardware;
        private Elrora.Shared.SkinnedButton _ok;
        private ZaltaVex.AppDom.v3.Grid _hardwareList;
        private CollectionMapper _hardwareCollection;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
	    private SkinnedButton _cancel;
		public HardwareListEditorForm(MachineProfileEntryCollection hardware) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Hardware%20List%20Editor%20Form.html";
			MachineProfileEntryCollection clone = new MachineProfileEntryCollection();

			// With no list passed, the default profile's own hardware list is both copied and kept
			// as the target, so OK rewrites that list.
			if (hardware == null)
				hardware = MachineProfile.GetDefaultProfile().HardwareList;

			foreach (MachineProfileEntry entry in hardware)
				clone.Add(entry.Clone() as MachineProfileEntry);

			_hardwareCollection.MapCollection(clone);
			_hardware = hardware;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(HardwareListEditorForm));
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_hardwareCollection", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Weight");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PartialMatchWeight");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FileMovedWeight");
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty3 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty4 = new Elrora.Shared.CollectionMapper.MappedProperty();
            this._cancel = new SkinnedButton();
            this._ok = new Elrora.Shared.SkinnedButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._hardwareList = new ZaltaVex.AppDom.v3.Grid();
            this._hardwareCollection = new Elrora.Shared.CollectionMapper();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this._hardwareList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this._hardwareCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._ok);
            this.Footer.Controls.Add(this._cancel);
            this.Footer.Location = new System.Drawing.Point(0, 386);
            this.Footer.Size = new System.Drawing.Size(721, 37);
            // 
            // Body
            // 
            this.Body.Controls.Add(this.label7);
            this.Body.Controls.Add(this.label5);
            this.Body.Controls.Add(this.label6);
            this.Body.Controls.Add(this.label4);
            this.Body.Controls.Add(this.label3);
            this.Body.Controls.Add(this.label1);
            this.Body.Controls.Add(this.label2);
            this.Body.Controls.Add(this._hardwareList);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(721, 332);
            // 
            // _cancel
            // 
            this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.CausesValidation = false;
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Location = new System.Drawing.Point(609, 5);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(100, 25);
            this._cancel.TabIndex = 0;
            this._cancel.Text = "&Cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _ok
            // 
            this._ok.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._ok.Location = new System.Drawing.Point(506, 5);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(100, 25);
            this._ok.TabIndex = 0;
            this._ok.Text = "O&K";
            this._ok.UseVisualStyleBackColor = true;
            this._ok.Click += new System.EventHandler(this._ok_Click);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int) (((byte) (201)))), ((int) (((byte) (211)))), ((int) (((byte) (231)))));
            this.label3.Location = new System.Drawing.Point(26, 106);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(338, 35);
            this.label3.TabIndex = 6;
            this.label3.Text = "The default weight if the file has not been moved and the same hardware exists.";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(12, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(352, 65);
            this.label2.TabIndex = 5;
            this.label2.Text = resources.GetString("label2.Text");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(12, 87);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 15);
            this.label1.TabIndex = 5;
            this.label1.Text = "Weight";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(12, 141);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 15);
            this.label4.TabIndex = 5;
            this.label4.Text = "Partial";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int) (((byte) (201)))), ((int) (((byte) (211)))), ((int) (((byte) (231)))));
            this.label5.Location = new System.Drawing.Point(26, 160);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(338, 67);
            this.label5.TabIndex = 6;
            this.label5.Text = resources.GetString("label5.Text");
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(12, 227);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(44, 15);
            this.label6.TabIndex = 5;
            this.label6.Text = "Moved";
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int) (((byte) (201)))), ((int) (((byte) (211)))), ((int) (((byte) (231)))));
            this.label7.Location = new System.Drawing.Point(26, 246);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(338, 63);
            this.label7.TabIndex = 6;
            this.label7.Text = "The weight to use if the license file has been physically moved on the client mac" +
                               "hine either because it has been edited, copied from another machine, or backed u" +
                               "p and restored after uninstalling.";
            // 
            // _hardwareList
            // 
            this._hardwareList.DataSource = this._hardwareCollection;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn1.Width = 94;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn3.Header.Caption = "Partial";
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn4.Header.Caption = "Moved";
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridBand1.Columns.AddRange(new object[] {
                                                             ultraGridColumn1,
                                                             ultraGridColumn2,
                                                             ultraGridColumn3,
                                                             ultraGridColumn4});
            this._hardwareList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._hardwareList.Location = new System.Drawing.Point(370, 12);
            this._hardwareList.Name = "_hardwareList";
            this._hardwareList.Size = new System.Drawing.Size(340, 307);
            this._hardwareList.TabIndex = 0;
            this._hardwareList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._hardwareList_InitializeLayout);
            // 
            // _hardwareCollection
            // 
            this._hardwareCollection.CollectionType = typeof(MachineProfileEntry);
            this._hardwareCollection.Name = "_hardwareCollection";
            mappedProperty1.SourceProperty = "Type";
            mappedProperty2.SourceProperty = "Weight";
            mappedProperty3.SourceProperty = "PartialMatchWeight";
            mappedProperty4.SourceProperty = "FileMovedWeight";
            this._hardwareCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
                                                                                                               mappedProperty1,
                                                                                                               mappedProperty2,
                                                                                                               mappedProperty3,
                                                                                                               mappedProperty4});
            this._hardwareCollection.WrapperType = typeof(DataChangeWrapper);
            // 
            // HardwareListEditorForm
            // 
            this.AcceptButton = this._ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this._cancel;
            this.ClientSize = new System.Drawing.Size(721, 423);
            this.Name = "HardwareListEditorForm";
            this.SubTitle = "Edit the hardware to include in activation profiles";
            this.Title = "Hardware List Editor";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            this.Body.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this._hardwareList)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this._hardwareCollection)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion

		private void _ok_Click(object sender, System.EventArgs e) {
			// Clearing first leaves the original holding exactly the edited entries in grid order,
			// and callers holding that collection object see the change.
			_hardware.Clear();
			MachineProfileEntryCollection hardware = _hardwareCollection.MappedCollection as MachineProfileEntryCollection;

			foreach (MachineProfileEntry entry in hardware)
				_hardware.Add(entry);

			DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		/// <summary>
		/// Rows cannot be added or deleted, so the set of hardware entries stays as given and only
		/// their values are edited.
		/// </summary>
		private void _hardwareList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
			e.Layout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			e.Layout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
		}
	}
}
