/*
 * Edits an IP address limit as a grid of ranges, one row per IPRange, with First and Last shown as
 * text. InitializeComponent ties the grid to a collection mapper over IPRange items, and the
 * mapper's GetValue and SetValue handlers convert between System.Net.IPAddress and strings.
 * GetPropertyGroups binds the current limit's Ranges to the mapper and puts the grid in its own
 * group, ahead of the remaining properties.
 */
using System;
using System.Collections.Generic;

using ZaltaVex.Licensing.v3;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class IPAddressLimitEditor : SimpleLimitEditor
	{
        public IPAddressLimitEditor(ZaltaVex.AppDom.v3.DocumentEditor documentEditor)
            : base(documentEditor)
		{
			// Creates the grid and mapper that GetPropertyGroups reads; without this call both
			// fields stay null.
			InitializeComponent();

            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/IP Address Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/IP Address Limit.html";
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
            this._rangeList = new global::ZaltaVex.AppDom.v3.Grid();
            this._rangeCollection = new global::Elrora.Shared.CollectionMapper();
            ((System.ComponentModel.ISupportInitialize)(this._rangeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._rangeCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // _rangeList
            // 
            this._rangeList.AutoDelete = true;
            this._rangeList.DataSource = this._rangeCollection;
            this._rangeList.Location = new System.Drawing.Point(14, 27);
            this._rangeList.Name = "_rangeList";
            this._rangeList.Size = new System.Drawing.Size(550, 80);
            this._rangeList.TabIndex = 0;
            // 
            // _rangeCollection
            // 
            this._rangeCollection.CollectionType = typeof(ZaltaVex.Licensing.v3.IPRange);
            this._rangeCollection.Name = "collectionMapper1";
            mappedProperty1.SourceProperty = "First";
            mappedProperty1.VirtualType = "System.String";
            mappedProperty2.SourceProperty = "Last";
            mappedProperty2.VirtualType = "System.String";
            this._rangeCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty1,
            mappedProperty2});
            this._rangeCollection.WrapperType = typeof(ZaltaVex.Licensing.EldeVan.v3.DataChangeWrapper);
            this._rangeCollection.GetValue += new Elrora.Shared.CollectionMapperEventHandler(this._rangeCollection_GetValue);
            this._rangeCollection.SetValue += new Elrora.Shared.CollectionMapperEventHandler(this._rangeCollection_SetValue);
            // 
            // IPAddressLimitEditor
            // 
            this.Name = "IPAddressLimitEditor";
            ((System.ComponentModel.ISupportInitialize)(this._rangeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._rangeCollection)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        private CollectionMapper _rangeCollection;
        private ZaltaVex.AppDom.v3.Grid _rangeList;

        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> rangeGroup = new List<EditorProperty>();
            List<EditorProperty> otherGroup = new List<EditorProperty>();

            EditorProperty ep = new EditorProperty(null);
            ep.Tip = "Collection of IP ranges that the server can answer on.";
            ep.Control = this._rangeList;
            ep.Flags |= PropertyFlags.FullWidth;
            // Binding here makes the grid edit the Ranges of whichever limit is current when the
            // groups are built; the cast throws InvalidCastException if Limit is not an
            // IPAddressLimit.
            this._rangeCollection.MapCollection(((IPAddressLimit)this.Limit).Ranges);
            rangeGroup.Add(ep);

            foreach (EditorProperty editorProp in this.GetLimitProperties())
            {
                switch (editorProp.Property.Name)
                {
                    // Ranges is skipped because the grid above already edits it, so it is not
                    // listed twice.
                    case "Ranges":
                        break;
                    default:
                        otherGroup.Add(editorProp);
                        break;
                }
            }
            return new PropertyGroup[] {
				new PropertyGroup("IP Ranges", true, rangeGroup.ToArray()),
				new PropertyGroup("Other Properties", false, otherGroup.ToArray())
			};
        }

        private void _rangeCollection_SetValue(object sender, CollectionMapperEventArgs e)
        {
            IPRange item = e.Instance as IPRange;
            System.Net.IPAddress address = e.Value == null ? null : System.Net.IPAddress.Parse(e.Value as string);
            switch (e.Property)
            {
                case "First":
                    item.First = address;
                    break;
                case "Last":
                    item.Last = address;
                    break;
            }
            e.Handled = true;
        }

        private void _rangeCollection_GetValue(object sender, CollectionMapperEventArgs e)
        {
            IPRange item = e.Instance as IPRange;
            switch (e.Property)
            {
                case "First":
                    // An unset end reads back as null rather than text, matching the null branch
                    // in SetValue.
                    e.Value = item.First != null ? item.First.ToString() : null;
                    break;
                case "Last":
                    e.Value = item.Last != null ? item.Last.ToString() : null;
                    break;
            }
            e.Handled = true;
        }
	}
}
