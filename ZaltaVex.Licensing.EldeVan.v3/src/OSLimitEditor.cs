/*
 * Edits an OS limit through two grids, one for the allowed and one for the restricted OSRecord
 * list, each fed by its own collection mapper. Both mappers expose Product, Edition, Version and
 * Service Pack plus four virtual check columns (Home, Pro, 32-bit, 64-bit) that have no source
 * property. One pair of GetValue and SetValue handlers serves both mappers, turning each check
 * into a bit mask on the record's Edition flags. Both grids also share one layout handler that
 * fills the Edition column's choices. GetPropertyGroups binds both lists of the current limit and
 * returns restricted, allowed and remaining properties as separate groups.
 */
using System;
using System.Collections.Generic;

using ZaltaVex.Licensing.v3;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class OSLimitEditor : SimpleLimitEditor
	{
		public OSLimitEditor(ZaltaVex.AppDom.v3.DocumentEditor documentEditor) : base(documentEditor)
		{
			InitializeComponent();

            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/OS Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/OS Limit.html";
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("collectionMapper1", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Product");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Edition");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Home");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Pro");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("32-bit");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("64-bit");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Version");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Service Pack");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty3 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty4 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty5 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty6 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty7 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty8 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("collectionMapper1", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Product");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Edition");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Home");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Pro");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("32-bit");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("64-bit");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Version");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Service Pack");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty9 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty10 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty11 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty12 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty13 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty14 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty15 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty16 = new Elrora.Shared.CollectionMapper.MappedProperty();
            this._allowedList = new global::ZaltaVex.AppDom.v3.Grid();
            this._allowedCollection = new global::Elrora.Shared.CollectionMapper();
            this._restrictedList = new global::ZaltaVex.AppDom.v3.Grid();
            this._restrictedCollection = new global::Elrora.Shared.CollectionMapper();
            ((System.ComponentModel.ISupportInitialize)(this._allowedList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._allowedCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._restrictedList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._restrictedCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // _allowedList
            // 
            this._allowedList.AutoDelete = true;
            this._allowedList.DataSource = this._allowedCollection;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 145;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 162;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridColumn6.Header.VisiblePosition = 5;
            ultraGridColumn7.Header.VisiblePosition = 6;
            ultraGridColumn8.Header.VisiblePosition = 7;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8});
            this._allowedList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            this._allowedList.DisplayLayout.Override.ActiveCellAppearance = appearance1;
            appearance2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this._allowedList.DisplayLayout.Override.ActiveRowAppearance = appearance2;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            this._allowedList.DisplayLayout.Override.SelectedCellAppearance = appearance3;
            appearance4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance4.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this._allowedList.DisplayLayout.Override.SelectedRowAppearance = appearance4;
            this._allowedList.Location = new System.Drawing.Point(-172, 30);
            this._allowedList.Name = "_allowedList";
            this._allowedList.Size = new System.Drawing.Size(550, 120);
            this._allowedList.TabIndex = 0;
            this._allowedList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._allowedList_InitializeLayout);
            // 
            // _allowedCollection
            // 
            this._allowedCollection.CollectionType = typeof(ZaltaVex.Licensing.v3.OSRecord);
            this._allowedCollection.Name = "collectionMapper1";
            mappedProperty1.SourceProperty = "Product";
            mappedProperty2.SourceProperty = "Edition";
            mappedProperty3.Name = "Home";
            mappedProperty3.VirtualType = "System.Boolean";
            mappedProperty4.Name = "Pro";
            mappedProperty4.VirtualType = "System.Boolean";
            mappedProperty5.Name = "32-bit";
            mappedProperty5.VirtualType = "System.Boolean";
            mappedProperty6.Name = "64-bit";
            mappedProperty6.VirtualType = "System.Boolean";
            mappedProperty7.SourceProperty = "Version";
            mappedProperty7.VirtualType = "System.String";
            mappedProperty8.Name = "Service Pack";
            mappedProperty8.SourceProperty = "ServicePack";
            this._allowedCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty1,
            mappedProperty2,
            mappedProperty3,
            mappedProperty4,
            mappedProperty5,
            mappedProperty6,
            mappedProperty7,
            mappedProperty8});
            this._allowedCollection.WrapperType = typeof(ZaltaVex.Licensing.EldeVan.v3.DataChangeWrapper);
            this._allowedCollection.GetValue += new Elrora.Shared.CollectionMapperEventHandler(this._allowedCollection_GetValue);
            this._allowedCollection.SetValue += new Elrora.Shared.CollectionMapperEventHandler(this._allowedCollection_SetValue);
            // 
            // _restrictedList
            // 
            this._restrictedList.AutoDelete = true;
            this._restrictedList.DataSource = this._restrictedCollection;
            ultraGridColumn9.Header.VisiblePosition = 0;
            ultraGridColumn9.Width = 145;
            ultraGridColumn10.Header.VisiblePosition = 1;
            ultraGridColumn10.Width = 162;
            ultraGridColumn11.Header.VisiblePosition = 2;
            ultraGridColumn12.Header.VisiblePosition = 3;
            ultraGridColumn13.Header.VisiblePosition = 4;
            ultraGridColumn14.Header.VisiblePosition = 5;
            ultraGridColumn15.Header.VisiblePosition = 6;
            ultraGridColumn16.Header.VisiblePosition = 7;
            ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16});
            this._restrictedList.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            this._restrictedList.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance6.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance6.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this._restrictedList.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this._restrictedList.DisplayLayout.Override.SelectedCellAppearance = appearance7;
            appearance8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance8.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance8.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this._restrictedList.DisplayLayout.Override.SelectedRowAppearance = appearance8;
            this._restrictedList.Location = new System.Drawing.Point(-172, 27);
            this._restrictedList.Name = "_restrictedList";
            this._restrictedList.Size = new System.Drawing.Size(550, 120);
            this._restrictedList.TabIndex = 0;
            this._restrictedList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._allowedList_InitializeLayout);
            // 
            // _restrictedCollection
            // 
            this._restrictedCollection.CollectionType = typeof(ZaltaVex.Licensing.v3.OSRecord);
            this._restrictedCollection.Name = "collectionMapper1";
            mappedProperty9.SourceProperty = "Product";
            mappedProperty10.SourceProperty = "Edition";
            mappedProperty11.Name = "Home";
            mappedProperty11.VirtualType = "System.Boolean";
            mappedProperty12.Name = "Pro";
            mappedProperty12.VirtualType = "System.Boolean";
            mappedProperty13.Name = "32-bit";
            mappedProperty13.VirtualType = "System.Boolean";
            mappedProperty14.Name = "64-bit";
            mappedProperty14.VirtualType = "System.Boolean";
            mappedProperty15.SourceProperty = "Version";
            mappedProperty15.VirtualType = "System.String";
            mappedProperty16.Name = "Service Pack";
            mappedProperty16.SourceProperty = "ServicePack";
            this._restrictedCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty9,
            mappedProperty10,
            mappedProperty11,
            mappedProperty12,
            mappedProperty13,
            mappedProperty14,
            mappedProperty15,
            mappedProperty16});
            this._restrictedCollection.WrapperType = typeof(ZaltaVex.Licensing.EldeVan.v3.DataChangeWrapper);
            this._restrictedCollection.GetValue += new Elrora.Shared.CollectionMapperEventHandler(this._allowedCollection_GetValue);
            this._restrictedCollection.SetValue += new Elrora.Shared.CollectionMapperEventHandler(this._allowedCollection_SetValue);
            // 
            // OSLimitEditor
            // 
            this.Controls.Add(this._restrictedList);
            this.Controls.Add(this._allowedList);
            this.Name = "OSLimitEditor";
            ((System.ComponentModel.ISupportInitialize)(this._allowedList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._allowedCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._restrictedList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._restrictedCollection)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// The DataSource assignments pair _allowedCollection with _allowedList and
        /// _restrictedCollection with _restrictedList.
        /// </summary>
        private CollectionMapper _allowedCollection;
        private ZaltaVex.AppDom.v3.Grid _restrictedList;
        private CollectionMapper _restrictedCollection;
        private ZaltaVex.AppDom.v3.Grid _allowedList;
        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> allowedGroup = new List<EditorProperty>();
            List<EditorProperty> restrictedGroup = new List<EditorProperty>();
            List<EditorProperty> otherGroup = new List<EditorProperty>();

            EditorProperty ep = new EditorProperty(null);
            ep.Tip = "Collection of operating systems that the software may be used on. If empty, only checks that the OS is not on the restricted list.";
            ep.Control = this._allowedList;
            ep.Flags |= PropertyFlags.FullWidth;
            // Each call rebinds the mappers to the current limit's lists; both casts assume Limit
            // is an OSLimit.
            this._allowedCollection.MapCollection(((OSLimit)this.Limit).AllowedOSList);
            allowedGroup.Add(ep);

            ep = new EditorProperty(null);
            ep.Tip = "Collection of operating systems that the software may NOT be used on. If empty, only checks that the OS is on the allowed list.";
            ep.Control = this._restrictedList;
            ep.Flags |= PropertyFlags.FullWidth;
            this._restrictedCollection.MapCollection(((OSLimit)this.Limit).RestrictedOSList);
            restrictedGroup.Add(ep);

            foreach (EditorProperty editorProp in this.GetLimitProperties())
            {
                switch (editorProp.Property.Name)
                {
                    // Both lists are already edited through the grids, so their default editors
                    // are kept out of the other group.
                    case "RestrictedOSList":
                    case "AllowedOSList":
                        break;
                    default:
                        otherGroup.Add(editorProp);
                        break;
                }
            }
            // The array lists restricted before allowed, although allowed is built first.
            return new PropertyGroup[] {
				new PropertyGroup("Restricted Operating Systems", true, restrictedGroup.ToArray()),
				new PropertyGroup("Allowed Operating Systems", true, allowedGroup.ToArray()),
				new PropertyGroup("Other Properties", false, otherGroup.ToArray())
			};
        }

        private void _allowedCollection_SetValue(object sender, CollectionMapperEventArgs e)
        {
            // Shared by both mappers because both hold OSRecord items; sender is never consulted.
            OSRecord item = e.Instance as OSRecord;
            // Only the four checks and Version are converted and marked Handled; Product, Edition
            // and Service Pack leave the event untouched.
            switch (e.Property)
            {
                case "Home":
                    // Ticking ORs the whole mask into Edition and unticking ANDs with its
                    // complement, so every bit outside that mask keeps its value.
                    if ((bool)e.Value)
                        item.Edition |= Licensing.v3.OSEditions.HomeEditions;
                    else
                        item.Edition &= ~Licensing.v3.OSEditions.HomeEditions;
                    e.Handled = true;
                    break;
                case "Pro":
                    if ((bool)e.Value)
                        item.Edition |= Licensing.v3.OSEditions.ProEditions;
                    else
                        item.Edition &= ~Licensing.v3.OSEditions.ProEditions;
                    e.Handled = true;
                    break;
                case "32-bit":
                    if ((bool)e.Value)
                        item.Edition |= Licensing.v3.OSEditions.x86;
                    else
                        item.Edition &= ~Licensing.v3.OSEditions.x86;
                    e.Handled = true;
                    break;
                case "64-bit":
                    if ((bool)e.Value)
                        item.Edition |= Licensing.v3.OSEditions.x64;
                    else
                        item.Edition &= ~Licensing.v3.OSEditions.x64;
                    e.Handled = true;
                    break;
                case "Version":
                    string ver = e.Value as string;
                    if (ver != null)
                    {
                        // The System.Version string constructor needs at least major and minor
                        // parts, so text without a dot is read as a major number: "10" becomes
                        // 10.0 while "6.1" is parsed as written; non-numeric text throws from
                        // int.Parse or the constructor.
                        if (ver.IndexOf('.') > -1)
                            item.Version = new Version(ver);
                        else
                            item.Version = new Version(int.Parse(ver), 0);
                    }
                    else
                        item.Version = null;
                    e.Handled = true;
                    break;
            }
        }

        private void _allowedCollection_GetValue(object sender, CollectionMapperEventArgs e)
        {
            OSRecord item = e.Instance as OSRecord;
            // Only the four checks are filled in, and Handled is never set here; each check is
            // true when Edition shares any bit with its mask, so an Edition that includes x64
            // shows 64-bit ticked.
            switch (e.Property)
            {
                case "Home":
                    e.Value = ((item.Edition & OSEditions.HomeEditions) != OSEditions.None);
                    break;
                case "Pro":
                    e.Value = ((item.Edition & OSEditions.ProEditions) != OSEditions.None);
                    break;
                case "32-bit":
                    e.Value = ((item.Edition & OSEditions.x86) != OSEditions.None);
                    break;
                case "64-bit":
                    e.Value = ((item.Edition & OSEditions.x64) != OSEditions.None);
                    break;
            }
        }

        private void _allowedList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            // Index 1 is Edition, the second column added to band 0 in InitializeComponent.
            Infragistics.Win.UltraWinGrid.UltraGridColumn column = e.Layout.Bands[0].Columns[1];
            Infragistics.Win.ValueList d = column.ValueList as Infragistics.Win.ValueList;
            // Clearing first lets a repeated layout event rebuild the list instead of appending
            // duplicates.
            d.ValueListItems.Clear();
            d.ValueListItems.Add(Licensing.v3.OSEditions.Home);
            d.ValueListItems.Add(Licensing.v3.OSEditions.Pro);
            // Home and Pro are added with no display string; these three carry their own text.
            d.ValueListItems.Add(Licensing.v3.OSEditions.HomeMediaCenter, "Media Center");
            d.ValueListItems.Add(Licensing.v3.OSEditions.HomeTablet, "Tablet PC");
            d.ValueListItems.Add(Licensing.v3.OSEditions.ProDomainController, "Domain Controller");
        }
	}
}
