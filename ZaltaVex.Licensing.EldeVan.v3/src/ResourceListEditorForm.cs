/*
 * Shows a license resource collection in a grid and edits it in place, with the Close button
 * returning OK. The mapper's events convert values: GetValue and SetValue turn the Data column
 * into UTF-8 text and back for text resources, Validate requires a name, and BeforeAddNew creates
 * text resources. Cell buttons open ResourceEditorForm for Data or Location and
 * ResourcePreviewForm for the preview column.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;
using Elrora.Shared;
using Toolbox = ZaltaVex.AppDom.v3.Toolbox;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    public class ResourceListEditorForm : ZaltaVex.AppDom.v3.BaseDialog
    {
        private ZaltaVex.Licensing.v3.LicenseResourceCollection _resources;
        private ZaltaVex.Licensing.v3.SecureLicense _license;
        private CollectionMapper _resourcesCollection;
        #region Designer Fields
        private ZaltaVex.AppDom.v3.Grid _resourcesList;
        private System.Windows.Forms.Label label2;
        private SkinnedButton _close;
        #endregion

        public ResourceListEditorForm(ZaltaVex.Licensing.v3.LicenseResourceCollection resources, ZaltaVex.Licensing.v3.SecureLicense license)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Resources%20Form.html";
            // The collection is kept by reference and mapped directly, so grid edits, adds and
            // deletes act on it at once and nothing is copied back later.
            _resources = resources;
            _license = license;
            LoadResources();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty3 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_resourcesCollection", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Location");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Data");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResourceListEditorForm));
            this._close = new Elrora.Shared.SkinnedButton();
            this._resourcesCollection = new Elrora.Shared.CollectionMapper();
            this._resourcesList = new ZaltaVex.AppDom.v3.Grid();
            this.label2 = new System.Windows.Forms.Label();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._resourcesCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._resourcesList)).BeginInit();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._close);
            this.Footer.Location = new System.Drawing.Point(0, 337);
            this.Footer.Size = new System.Drawing.Size(665, 37);
            // 
            // Body
            // 
            this.Body.Controls.Add(this.label2);
            this.Body.Controls.Add(this._resourcesList);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(665, 283);
            // 
            // _close
            // 
            this._close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._close.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._close.Location = new System.Drawing.Point(557, 6);
            this._close.Name = "_close";
            this._close.Size = new System.Drawing.Size(100, 25);
            this._close.TabIndex = 0;
            this._close.Text = "&Close";
            this._close.UseVisualStyleBackColor = false;
            // 
            // _resourcesCollection
            // 
            mappedProperty1.SourceProperty = "Name";
            mappedProperty2.SourceProperty = "Location";
            mappedProperty2.VirtualType = "";
            mappedProperty3.Name = "Data";
            mappedProperty3.VirtualType = "System.String";
            this._resourcesCollection.CollectionType = typeof(ZaltaVex.Licensing.v3.LicenseResource);
            this._resourcesCollection.Name = "_resourcesCollection";
            this._resourcesCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty1,
            mappedProperty2,
            mappedProperty3});
            this._resourcesCollection.WrapperType = typeof(DataChangeWrapper);
            this._resourcesCollection.BeforeAddNew += new Elrora.Shared.CollectionMapperEventHandler(this._resourcesCollection_BeforeAddNew);
            this._resourcesCollection.GetValue += new Elrora.Shared.CollectionMapperEventHandler(this._resourcesCollection_GetValue);
            this._resourcesCollection.SetValue += new Elrora.Shared.CollectionMapperEventHandler(this._resourcesCollection_SetValue);
            this._resourcesCollection.Validate += new Elrora.Shared.CollectionMapperEventHandler(this._resourcesCollection_Validate);
            // 
            // _resourcesList
            // 
            this._resourcesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._resourcesList.AutoDelete = true;
            this._resourcesList.DataSource = this._resourcesCollection;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3});
            this._resourcesList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._resourcesList.DisplayLayout.Override.TemplateAddRowPrompt = "New Resource...";
            this._resourcesList.Location = new System.Drawing.Point(12, 67);
            this._resourcesList.Name = "_resourcesList";
            this._resourcesList.NewPrompt = "New Resource...";
            this._resourcesList.Size = new System.Drawing.Size(641, 203);
            this._resourcesList.TabIndex = 18;
            this._resourcesList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._resourcesList_InitializeLayout);
            this._resourcesList.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._resourcesList_ClickCellButton);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(9, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(641, 54);
            this.label2.TabIndex = 19;
            this.label2.Text = resources.GetString("label2.Text");
            // 
            // ResourceListEditorForm
            // 
            this.AcceptButton = this._close;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this._close;
            this.ClientSize = new System.Drawing.Size(665, 374);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "ResourceListEditorForm";
            this.SubTitle = "Select and edit embeded license resources";
            this.Text = "Resource List";
            this.Title = "Resource List Editor";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._resourcesCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._resourcesList)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void LoadResources()
        {
            _resourcesCollection.BeginUpdate();
            _resourcesCollection.MapCollection(_resources);
            _resourcesCollection.EndUpdate();
        }

        private void _resourcesList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            // The column from AddDeleteColumn is given the preview icon and the key "Preview",
            // which ClickCellButton checks to open the preview dialog.
            var previewColumn = Toolbox.AddDeleteColumn(e.Layout, false);
            previewColumn.CellButtonAppearance.Image = ZaltaVex.AppDom.v3.Icons.GetIconAt(ZaltaVex.AppDom.v3.CommonIconIndex.Preview);
            previewColumn.CellAppearance.Image = ZaltaVex.AppDom.v3.Icons.GetIconAt(ZaltaVex.AppDom.v3.CommonIconIndex.Preview);
            previewColumn.Key = "Preview";

            // Data gets an edit button beside its text and Location a button cell, and
            // ClickCellButton sends both clicks to ResourceEditorForm.
            e.Layout.Bands[0].Columns["Data"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            e.Layout.Bands[0].Columns["Location"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
        }

        private void _resourcesCollection_GetValue(object sender, Elrora.Shared.CollectionMapperEventArgs e)
        {
            LicenseResource resource = e.RootInstance as LicenseResource;
            switch (e.Property)
            {
                // Data has no source property, only a name and a string virtual type, so its value
                // is supplied here. Text resources decode their bytes as UTF-8, null data shows as
                // empty, binary data shows "(Binary)", and Handled marks the value as supplied.
                case "Data":
                    if (resource.IsText)
                    {
                        e.Value = resource.Data == null ? "" : System.Text.Encoding.UTF8.GetString(resource.Data);
                    }
                    else
                    {
                        e.Value = "(Binary)";
                    }
                    e.Handled = true;
                    return;
                // Only a null Location is shown as "(Embedded)", and this case leaves Handled
                // unset.
                case "Location":
                    if (resource.Location == null)
                        e.Value = "(Embedded)";
                    break;
            }
        }

        private void _resourcesCollection_SetValue(object sender, Elrora.Shared.CollectionMapperEventArgs e)
        {
            LicenseResource resource = e.RootInstance as LicenseResource;
            switch (e.Property)
            {
                // Text is stored back as UTF-8 bytes, with null becoming an empty array. For
                // binary resources the edit is refused through CancelReason, because the cell
                // shows only the "(Binary)" placeholder.
                case "Data":
                    if (resource.IsText)
                    {
                        resource.Data = System.Text.Encoding.UTF8.GetBytes(e.Value as string ?? "");
                        e.Handled = true;
                    }
                    else
                    {
                        e.CancelReason = "Cannot edit binary data in the list. Use the edit button to the right to import binary data.";
                    }
                    break;
            }
        }

        private void _resourcesCollection_Validate(object sender, CollectionMapperEventArgs e)
        {
            switch (e.Property)
            {
                case "Name":
                    // A null or empty name is rejected, but a name of only spaces passes.
                    if (e.Value == null || ((string)e.Value).Length == 0)
                        e.CancelReason = "Resources must have a name.";
                break;
            }
        }

        private void _resourcesCollection_BeforeAddNew(object sender, CollectionMapperEventArgs e)
        {
            // New rows start as text resources, so their Data cell takes typed text at once, and
            // their Name must pass Validate.
            LicenseResource resource = new LicenseResource();
            resource.IsText = true;
            e.Instance = resource;
        }

        private void _resourcesList_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            // GetRealObject maps the row's wrapper object back to the LicenseResource, and the
            // dialogs edit that object directly.
            LicenseResource resource = _resourcesCollection.GetRealObject(e.Cell.Row.ListObject) as LicenseResource;
            if (e.Cell.Column.Key == "Data" || e.Cell.Column.Key == "Location")
            {
                using (ResourceEditorForm frm = new ResourceEditorForm(_license.LicenseFile, resource))
                {
                    if (frm.ShowDialog(this) == DialogResult.OK)
                    {
                        // The row is updated only when the dialog returns OK.
                        e.Cell.Row.Update();
                    }
                }
            }
            else if (e.Cell.Column.Key == "Preview")
            {
                string type = (_resources == _license.Resources) ? "license" : "licensefile";
                string address = string.Format("licres://{0}/{1}", type, resource.Name);
                using (var frm = new ResourcePreviewForm(_license, address))
                {
                    frm.ShowDialog(this);
                }
            }
        }
    }
}
