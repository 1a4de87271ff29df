/*
 * Shows whichever limit is being edited in a property grid that fills the whole control.
 */
using System;
using Infragistics.Win.UltraWinGrid;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.EldeVan.v3.Properties;
using ZaltaVex.Licensing.Management.v3;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class DefaultLimitEditor : LimitEditor
	{
		private System.Windows.Forms.PropertyGrid _properties;

		public DefaultLimitEditor(ZaltaVex.AppDom.v3.DocumentEditor documentEditor) : base(documentEditor)
		{
			this.InitializeComponent();
		}

        private void InitializeComponent()
        {
            this._properties = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // _properties
            // 
            this._properties.CommandsVisibleIfAvailable = false;
            this._properties.Dock = System.Windows.Forms.DockStyle.Fill;
            this._properties.Location = new System.Drawing.Point(0, 0);
            this._properties.Name = "_properties";
            this._properties.Size = new System.Drawing.Size(419, 287);
            this._properties.TabIndex = 0;
            // 
            // DefaultLimitEditor
            // 
            this.Controls.Add(this._properties);
            this.Name = "DefaultLimitEditor";
            this.Size = new System.Drawing.Size(419, 287);
            this.ResumeLayout(false);

        }

		protected override void OnLimitChanged(EventArgs e)
		{
			base.OnLimitChanged (e);
			// The grid is pointed at the new limit on every change, so it always shows the current
			// one; the base handler runs first.
			this._properties.SelectedObject = this.Limit;
		}
	}
}
