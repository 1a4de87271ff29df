/*
 * Presents the license component's limit templates in a grid, one row per template, each row an
 * array of name, description and template. Activating a row turns its template into the selected
 * limit, loading a custom limit if the template has none, and shows help for it in the embedded
 * browser. InitializeRow sets each row's icon from the template's editor attribute. OK and
 * double-click close the dialog with an OK result only when a limit is selected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;
using ZaltaVex.AppDom.v3;
using Elrora.Shared;
using Toolbox = ZaltaVex.AppDom.v3.Toolbox;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Dialog for picking a limit to add to a license.
	/// </summary>
	public class AddLimitForm : BaseDialog
	{
		SkinnedButton _ok;
		SkinnedButton _cancel;
		Grid _limitList;
		private CollectionMapper _limitCollection;
		private System.Windows.Forms.Panel _helpBrowserHost;
		private SmallIe _limitHelp;
		private SkinnedPanel _helpGroup;

		/// <summary>
		/// Null until an activated row yields a limit; row activation resets it and OK checks it.
		/// </summary>
		Limit _selectedLimit = null;
		/// <docGen category="Methods" />
		public AddLimitForm()
		{
			InitializeComponent();
			
			// A registered LicenseComponent is required, since the result is used without a null
			// check.
			LicenseComponent Comp = DomApplication.Components[typeof(LicenseComponent)] as LicenseComponent;
			LimitTemplate [] Templates = Comp.GetLimitTemplates();
			foreach (LimitTemplate Template in Templates)
				_limitCollection.Add(new object [] { Template.Name, Template.Description, Template});
			ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Pick%20Limit%20Form.html";
		}

		private void InitializeComponent()
		{
			CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
			CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddLimitForm));
			Infragistics.Win.UltraWinGrid.UltraGridBand _limitList_DisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_limitCollection", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn _limitList_DisplayLayout_Band0_Column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name");
			Infragistics.Win.UltraWinGrid.UltraGridColumn _limitList_DisplayLayout_Band0_Column2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			this._cancel = new Elrora.Shared.SkinnedButton();
			this._ok = new Elrora.Shared.SkinnedButton();
			this._limitCollection = new Elrora.Shared.CollectionMapper();
			this._helpGroup = new Elrora.Shared.SkinnedPanel();
			this._helpBrowserHost = new System.Windows.Forms.Panel();
			this._limitHelp = new Elrora.Shared.SmallIe();
			this._limitList = new ZaltaVex.AppDom.v3.Grid();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._limitCollection)).BeginInit();
			this._helpGroup.SuspendLayout();
			this._helpBrowserHost.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._limitHelp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._limitList)).BeginInit();
			this.SuspendLayout();
			// 
			// Body
			// 
			this.Body.Controls.Add(this._helpGroup);
			this.Body.Controls.Add(this._limitList);
			this.Body.Location = new System.Drawing.Point(0, 53);
			this.Body.Size = new System.Drawing.Size(699, 338);
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._ok);
			this.Footer.Controls.Add(this._cancel);
			this.Footer.Location = new System.Drawing.Point(0, 392);
			this.Footer.Size = new System.Drawing.Size(699, 37);
			// 
			// _cancel
			// 
			this._cancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(593, 6);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(100, 25);
			this._cancel.TabIndex = 0;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// _ok
			// 
			this._ok.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._ok.Location = new System.Drawing.Point(487, 6);
			this._ok.Name = "_ok";
			this._ok.Size = new System.Drawing.Size(100, 25);
			this._ok.TabIndex = 0;
			this._ok.Text = "O&K";
			this._ok.UseVisualStyleBackColor = true;
			this._ok.Click += new System.EventHandler(this._ok_Click);
			// 
			// _limitCollection
			// 
			this._limitCollection.Name = "_limitCollection";
			mappedProperty1.Name = "Name";
			mappedProperty1.VirtualType = "System.String";
			mappedProperty2.Name = "Description";
			mappedProperty2.VirtualType = "System.String";
			this._limitCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
			mappedProperty1,
			mappedProperty2});
			// 
			// _helpGroup
			// 
			this._helpGroup.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._helpGroup.BackColor = System.Drawing.Color.Transparent;
			this._helpGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._helpGroup.Controls.Add(this._helpBrowserHost);
			this._helpGroup.Location = new System.Drawing.Point(451, 10);
			this._helpGroup.Name = "_helpGroup";
			this._helpGroup.Size = new System.Drawing.Size(242, 322);
			this._helpGroup.TabIndex = 1;
			this._helpGroup.Text = "Limit Help";
			// 
			// _helpBrowserHost
			// 
			this._helpBrowserHost.Controls.Add(this._limitHelp);
			this._helpBrowserHost.Location = new System.Drawing.Point(21, 32);
			this._helpBrowserHost.Name = "_helpBrowserHost";
			this._helpBrowserHost.Size = new System.Drawing.Size(197, 265);
			this._helpBrowserHost.TabIndex = 0;
			// 
			// _limitHelp
			// 
			this._limitHelp.BackColor = System.Drawing.Color.White;
			this._limitHelp.Dock = System.Windows.Forms.DockStyle.Fill;
			this._limitHelp.Enabled = true;
			this._limitHelp.Location = new System.Drawing.Point(0, 0);
			this._limitHelp.Name = "_limitHelp";
			this._limitHelp.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_limitHelp.OcxState")));
			this._limitHelp.Size = new System.Drawing.Size(197, 265);
			this._limitHelp.TabIndex = 3;
			this._limitHelp.Text = "label1";
			// 
			// _limitList
			// 
			this._limitList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this._limitList.DataSource = this._limitCollection;
			_limitList_DisplayLayout_Band0_Column1.Header.VisiblePosition = 0;
			_limitList_DisplayLayout_Band0_Column1.Width = 110;
			_limitList_DisplayLayout_Band0_Column2.Header.VisiblePosition = 1;
			_limitList_DisplayLayout_Band0_Column2.Width = 302;
			_limitList_DisplayLayout_Band0.Columns.AddRange(new object[] {
			_limitList_DisplayLayout_Band0_Column1,
			_limitList_DisplayLayout_Band0_Column2});
			this._limitList.DisplayLayout.BandsSerializer.Add(_limitList_DisplayLayout_Band0);
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			this._limitList.DisplayLayout.Override.SelectedCellAppearance = appearance1;
			appearance2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			appearance2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			this._limitList.DisplayLayout.Override.SelectedRowAppearance = appearance2;
			this._limitList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this._limitList.ListMode = true;
			this._limitList.Location = new System.Drawing.Point(14, 13);
			this._limitList.Name = "_limitList";
			this._limitList.Size = new System.Drawing.Size(426, 310);
			this._limitList.TabIndex = 0;
			this._limitList.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._limitList_InitializeRow);
			this._limitList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._limitList_InitializeLayout);
			this._limitList.DoubleClickCell += new Infragistics.Win.UltraWinGrid.DoubleClickCellEventHandler(this._limitList_DoubleClickCell);
			this._limitList.AfterRowActivate += new System.EventHandler(this._limitList_AfterRowActivate);
			// 
			// AddLimitForm
			// 
			this.AcceptButton = this._ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this._cancel;
			this.ClientSize = new System.Drawing.Size(699, 429);
			this.Name = "AddLimitForm";
			this.SubTitle = "Select a limit to add to the license";
			this.Title = "Pick Limit";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._limitCollection)).EndInit();
			this._helpGroup.ResumeLayout(false);
			this._helpBrowserHost.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._limitHelp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._limitList)).EndInit();
			this.ResumeLayout(false);

		}

		/// <docGen category="Accessors" />
		public Limit SelectedLimit
		{
			get
			{
				return _selectedLimit;
			}
			// Any preset value is replaced the next time a row is activated.
			set
			{
				_selectedLimit = value;
			}
		}

		private void _limitList_AfterRowActivate(object sender, System.EventArgs e)
		{
			// Clearing the selection here keeps OK from returning a limit whose row is no longer
			// active.
			if (_limitList.ActiveRow == null)
			{
				_limitHelp.Navigate("about:blank");
				_selectedLimit = null;
				return;
			}
			// Each row is the array built in the constructor, so index 2 holds the LimitTemplate;
			// reordering that array breaks this and InitializeRow.
			object [] row = _limitCollection.GetRealObject(_limitList.ActiveRow.ListObject) as object [];
			LimitTemplate LT = row[2] as LimitTemplate;
			// A template may have no limit until its custom limit is loaded; if loading still
			// yields none, the selection stays null so OK reports an error.
			if (LT.Limit == null)
				LT.LoadCustomLimit(true);
			if (LT.Limit == null)
			{
				_selectedLimit = null;
				return;
			}
			_selectedLimit = LT.Limit;
			
			LimitEditorAttribute Lea = LT.Lea;
			if (Lea != null && Lea.SelectionHelp != null)
			{
				// Help falls back to the limit's description when there is no selection help or it
				// does not resolve to a URL.
				string Url = DomApplication.ResolveHelp(Lea.SelectionHelp, Document.Active);
				if (Url != null)
				{
					_limitHelp.Navigate(Url);
					return;
				}
			}
			// Renders the description as inline HTML in the system message-box font.
			_limitHelp.Navigate("html://<body style=\"font:messagebox\">" + _selectedLimit.Description + "</body>");
		}
		
		private void _limitList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
		{
			// The icon column is added at position 0 and made read-only so clicks only activate
			// the row.
			Infragistics.Win.UltraWinGrid.UltraGridColumn Col = Toolbox.AddDeleteColumn(e.Layout, false, "Icon", 0);
			// Resetting the style leaves a plain cell that shows the image InitializeRow assigns.
			Col.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Default;
			Col.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
		}

		private void _limitList_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
		{
			object [] row = _limitCollection.GetRealObject(e.Row.ListObject) as object [];
			LimitTemplate LT = row[2] as LimitTemplate;
			LimitEditorAttribute Lea = LT.Lea;
			// Templates without an editor icon get the shared plugin image.
			if (Lea != null && Lea.Icon != null)
				e.Row.Cells["Icon"].Appearance.Image = Lea.Icon;
			else
				e.Row.Cells["Icon"].Appearance.Image =  Icons.GetIconAt(CommonIconIndex.PluginImage);
		}

		private void _ok_Click(object sender, System.EventArgs e)
		{
			// OK only closes the dialog once a row has produced a limit.
			if (_selectedLimit == null)
			{
				ShowError(_limitList, "Select the limit you would like to add.");
				return;
			}
			// Setting DialogResult closes the modal dialog; Cancel needs no handler because its
			// button already carries DialogResult.Cancel.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Double-clicking a cell follows the same path as OK, including the error when nothing is
		/// selected.
		/// </summary>
		private void _limitList_DoubleClickCell(object sender, Infragistics.Win.UltraWinGrid.DoubleClickCellEventArgs e)
		{
			// Passes the OK button as sender so the handler sees the same source as a real click.
			_ok_Click(_ok, e);
		}
	}
}
