/*
 * Lets the user translate a document's resource strings one culture at a time. The resource tree
 * is built from the source XML's collections and groups, and the culture grid from the document's
 * culture nodes. Picking a group and a culture fills the resource grid with that group's data
 * entries. The grid's Text column is not stored in the rows: the resource CollectionMapper raises
 * GetValue and SetValue, which read and write value elements under the cached culture node. That
 * cache must be refreshed before the grid reloads, and activating a row shows the entry's help and
 * variables in the hint panel.
 */
using System;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Elrora.Shared;

using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;

namespace ZaltaVex.AppDom.v3 {
	/// <summary>
	/// Editor panel for a translation document: a tree of resource groups, a list of cultures, and
	/// a grid of source entries whose Text column reads and writes the selected culture's
	/// translation.
	/// </summary>
	public class TranslateProjectEditorControl : BaseEditorControl {
		private CollapsibleSplitter _splitter;
		private UltraTree _resourcesTree;
		private Panel _sidePanel;
		private CollapsibleSplitter _cultureSplitter;
		/// <summary>
		/// Binds the resource grid; its Text property is served by the GetValue and SetValue
		/// handlers rather than kept in the row arrays.
		/// </summary>
		private CollectionMapper _resourcesCollection;
	    /// <summary>
	    /// Binds the culture grid with editing, adding and removing turned off, so the culture rows
	    /// change only through ReloadCultures.
	    /// </summary>
	    private CollectionMapper _culturesCollection;
	    private GradientPanel _resourcesHeaderPanel;
		private ShadowLabel _resourcesHeaderLabel;
	    private Panel _culturesPanel;
		private Grid _cultureList;
	    private GradientPanel _culturesHeaderPanel;
		private ShadowLabel _culturesHeaderLabel;
		private Panel _resourceListPanel;
	    /// <summary>
	    /// Shows the text built in _resourceList_AfterRowActivate; _hintSplitter can collapse it.
	    /// </summary>
	    private System.Windows.Forms.Label _hint;
		private CollapsibleSplitter _hintSplitter;
		private Grid _resourceList;

		/// <summary>
		/// Culture node behind TranslationNode. It stays null until a culture row is active and is
		/// replaced whenever the culture selection changes.
		/// </summary>
		private System.Xml.XmlNode _translationNode;

		public TranslateProjectEditorControl(TranslationEditor editor) : base(editor) 		
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds the layout: a side panel docked left holds the resource tree between its header
		/// and the cultures panel, and a collapsible splitter sits beside it. Controls added later
		/// are docked first, so the Fill controls added first take the space that remains. Each
		/// BeginInit or SuspendLayout is paired with an EndInit or ResumeLayout at the end.
		/// </summary>
		private void InitializeComponent() {
			UltraGridBand _colnCultures = new UltraGridBand("_keysCollection",-1);
			UltraGridColumn _colCultureName = new UltraGridColumn("Name");
			UltraGridColumn _colCultureCode = new UltraGridColumn("Code");
			Infragistics.Win.Appearance _cultureSelectedCellStyle = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _cultureSelectedRowStyle = new Infragistics.Win.Appearance();

			CollectionMapper.MappedProperty _propCultureName = new CollectionMapper.MappedProperty();
			CollectionMapper.MappedProperty _propCultureCode = new CollectionMapper.MappedProperty();

			UltraGridBand _colnResourceKeys = new UltraGridBand("_keysCollection",-1);
			UltraGridColumn _colResourceKeyName = new UltraGridColumn("Name");
			UltraGridColumn _colResourceKeyText = new UltraGridColumn("Text");

			CollectionMapper.MappedProperty _propResourceKeyName = new CollectionMapper.MappedProperty();
			CollectionMapper.MappedProperty _propResourceKeyText = new CollectionMapper.MappedProperty();

			//define the components
			this._splitter = new CollapsibleSplitter();
			this._sidePanel = new Panel();
			this._resourcesTree = new UltraTree();
			this._cultureSplitter = new CollapsibleSplitter();
			this._culturesPanel = new Panel();
			this._cultureList = new Grid();
			this._culturesCollection = new CollectionMapper();
			this._culturesHeaderPanel = new GradientPanel();
			this._culturesHeaderLabel = new ShadowLabel();

			this._resourcesHeaderPanel = new GradientPanel();
            this._resourcesHeaderLabel = new ShadowLabel();
            this._resourceListPanel = new Panel();
			this._hintSplitter = new CollapsibleSplitter();
            this._hint = new System.Windows.Forms.Label();
            this._resourceList = new Grid();
            this._resourcesCollection = new CollectionMapper();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            this._sidePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._resourcesTree)).BeginInit();
            this._culturesPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._cultureList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._culturesCollection)).BeginInit();
            this._culturesHeaderPanel.SuspendLayout();
			this._resourcesHeaderPanel.SuspendLayout();
            this._resourceListPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._resourceList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._resourcesCollection)).BeginInit();
            this.SuspendLayout();

			// 
			// _splitter
			// 
			this._splitter.ControlToHide = this._sidePanel;
			this._splitter.HotTrackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(51)))));
			this._splitter.Location = new System.Drawing.Point(250, 0);
			this._splitter.Name = "_splitter";
			this._splitter.Size = new System.Drawing.Size(8, 643);
			this._splitter.TabIndex = 0;
			this._splitter.TabStop = false;
			// 
			// _sidePanel
			// 
			this._sidePanel.Controls.Add(this._resourcesTree);
			this._sidePanel.Controls.Add(this._cultureSplitter);
			this._sidePanel.Controls.Add(this._culturesPanel);
			this._sidePanel.Controls.Add(this._resourcesHeaderPanel);
			this._sidePanel.Dock = System.Windows.Forms.DockStyle.Left;
			this._sidePanel.Location = new System.Drawing.Point(0, 0);
			this._sidePanel.Name = "_sidePanel";
			this._sidePanel.Size = new System.Drawing.Size(250, 643);
			this._sidePanel.TabIndex = 3;
			// 
			// _resourcesTree
			// 
			this._resourcesTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this._resourcesTree.Location = new System.Drawing.Point(0, 32);
			this._resourcesTree.Name = "_resourcesTree";
			this._resourcesTree.ScrollBounds = Infragistics.Win.UltraWinTree.ScrollBounds.ScrollToFill;
			this._resourcesTree.Size = new System.Drawing.Size(250, 422);
			this._resourcesTree.TabIndex = 0;
			this._resourcesTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this._resourcesTree_AfterSelect);
			// 
			// _cultureSplitter
			// 
			this._cultureSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._cultureSplitter.HotTrackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(51)))));
			this._cultureSplitter.Location = new System.Drawing.Point(0, 454);
			this._cultureSplitter.Name = "_cultureSplitter";
			this._cultureSplitter.Size = new System.Drawing.Size(250, 8);
			this._cultureSplitter.TabIndex = 1;
			this._cultureSplitter.TabStop = false;
			// 
			// _culturesPanel
			// 
			this._culturesPanel.Controls.Add(this._cultureList);
			this._culturesPanel.Controls.Add(this._culturesHeaderPanel);
			this._culturesPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._culturesPanel.Location = new System.Drawing.Point(0, 462);
			this._culturesPanel.Name = "_culturesPanel";
			this._culturesPanel.Size = new System.Drawing.Size(250, 181);
			this._culturesPanel.TabIndex = 7;
			// 
			// _cultureList
			// 
			this._cultureList.DataSource = this._culturesCollection;
			_colCultureName.Header.VisiblePosition = 0;
			_colCultureName.Width = 144;
			_colCultureCode.Header.VisiblePosition = 1;
			_colnCultures.Columns.AddRange(new object[] {
            _colCultureName,
            _colCultureCode});
			this._cultureList.DisplayLayout.BandsSerializer.Add(_colnCultures);
			this._cultureList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			_cultureSelectedCellStyle.BackColor = System.Drawing.SystemColors.Window;
			this._cultureList.DisplayLayout.Override.SelectedCellAppearance = _cultureSelectedCellStyle;
			_cultureSelectedRowStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			_cultureSelectedRowStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			_cultureSelectedRowStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			this._cultureList.DisplayLayout.Override.SelectedRowAppearance = _cultureSelectedRowStyle;
			this._cultureList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._cultureList.Font = new System.Drawing.Font("Segoe UI", 9F);
			this._cultureList.ListMode = true;
			this._cultureList.Location = new System.Drawing.Point(0, 24);
			this._cultureList.Name = "_cultureList";
			this._cultureList.Size = new System.Drawing.Size(250, 157);
			this._cultureList.TabIndex = 7;
			this._cultureList.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this._cultureList_AfterSelectChange);
			this._cultureList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._cultureList_InitializeLayout);
			this._cultureList.ClickCellButton +=  new Infragistics.Win.UltraWinGrid.CellEventHandler(this._cultureList_ClickCellButton);
			// 
			// _culturesCollection
			// 
			this._culturesCollection.AllowEdit = false;
			this._culturesCollection.AllowNew = false;
			this._culturesCollection.AllowRemove = false;
			this._culturesCollection.Name = "_keysCollection";
			_propCultureName.IsReadOnly = true;
			_propCultureName.Name = "Name";
			_propCultureName.VirtualType = "System.String";
			_propCultureCode.Name = "Code";
			_propCultureCode.VirtualType = "System.String";
			this._culturesCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            _propCultureName,
            _propCultureCode});
			this._culturesCollection.WrapperType = typeof(Elrora.Shared.GenericDataChangeWrapper);
			// 
			// _culturesHeaderPanel
			// 
			this._culturesHeaderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(159)))), ((int)(((byte)(218)))));
			this._culturesHeaderPanel.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(77)))), ((int)(((byte)(129)))));
			this._culturesHeaderPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._culturesHeaderPanel.Controls.Add(this._culturesHeaderLabel);
			this._culturesHeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._culturesHeaderPanel.GlassAlpha = 0.3F;
			this._culturesHeaderPanel.GradientAngle = 90F;
			this._culturesHeaderPanel.ImageOffset = new System.Drawing.Point(0, 0);
			this._culturesHeaderPanel.Location = new System.Drawing.Point(0, 0);
			this._culturesHeaderPanel.Name = "_culturesHeaderPanel";
			this._culturesHeaderPanel.RenderGlass = true;
			this._culturesHeaderPanel.Size = new System.Drawing.Size(250, 24);
			this._culturesHeaderPanel.TabIndex = 6;
			// 
			// _culturesHeaderLabel
			// 
			this._culturesHeaderLabel.BackColor = System.Drawing.Color.Transparent;
			this._culturesHeaderLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this._culturesHeaderLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this._culturesHeaderLabel.ForeColor = System.Drawing.Color.White;
			this._culturesHeaderLabel.Location = new System.Drawing.Point(11, 3);
			this._culturesHeaderLabel.Name = "_culturesHeaderLabel";
			this._culturesHeaderLabel.Size = new System.Drawing.Size(94, 18);
			this._culturesHeaderLabel.TabIndex = 0;
			this._culturesHeaderLabel.Text = "Cultures";
			this._culturesHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._culturesHeaderLabel.Url = null;
			this._culturesHeaderLabel.UseCompatibleTextRendering = true;
			// 
			// _resourcesHeaderPanel
			// 
			this._resourcesHeaderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(159)))), ((int)(((byte)(218)))));
			this._resourcesHeaderPanel.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(77)))), ((int)(((byte)(129)))));
			this._resourcesHeaderPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._resourcesHeaderPanel.Controls.Add(this._resourcesHeaderLabel);
			this._resourcesHeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._resourcesHeaderPanel.GlassAlpha = 0.3F;
			this._resourcesHeaderPanel.GradientAngle = 90F;
			this._resourcesHeaderPanel.ImageOffset = new System.Drawing.Point(0, 0);
			this._resourcesHeaderPanel.Location = new System.Drawing.Point(0, 0);
			this._resourcesHeaderPanel.Name = "_resourcesHeaderPanel";
			this._resourcesHeaderPanel.RenderGlass = true;
			this._resourcesHeaderPanel.Size = new System.Drawing.Size(250, 32);
			this._resourcesHeaderPanel.TabIndex = 6;
			// 
			// _resourcesHeaderLabel
			// 
			this._resourcesHeaderLabel.BackColor = System.Drawing.Color.Transparent;
			this._resourcesHeaderLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this._resourcesHeaderLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this._resourcesHeaderLabel.ForeColor = System.Drawing.Color.White;
			this._resourcesHeaderLabel.Location = new System.Drawing.Point(11, 6);
			this._resourcesHeaderLabel.Name = "_resourcesHeaderLabel";
			this._resourcesHeaderLabel.Size = new System.Drawing.Size(94, 18);
			this._resourcesHeaderLabel.TabIndex = 0;
			this._resourcesHeaderLabel.Text = "Resources";
			this._resourcesHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._resourcesHeaderLabel.Url = null;
			this._resourcesHeaderLabel.UseCompatibleTextRendering = true;
			// 
			// _resourceListPanel
			// 
			this._resourceListPanel.Controls.Add(this._hintSplitter);
			this._resourceListPanel.Controls.Add(this._resourceList);
			this._resourceListPanel.Controls.Add(this._hint);
			this._resourceListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._resourceListPanel.Location = new System.Drawing.Point(258, 0);
			this._resourceListPanel.Name = "_resourceListPanel";
			this._resourceListPanel.Size = new System.Drawing.Size(726, 643);
			this._resourceListPanel.TabIndex = 4;
			// 
			// _hintSplitter
			// 
			this._hintSplitter.ControlToHide = this._hint;
			this._hintSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._hintSplitter.HotTrackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(51)))));
			this._hintSplitter.Location = new System.Drawing.Point(0, 563);
			this._hintSplitter.Name = "_hintSplitter";
			this._hintSplitter.Size = new System.Drawing.Size(726, 8);
			this._hintSplitter.TabIndex = 3;
			this._hintSplitter.TabStop = false;
			// 
			// _hint
			// 
			this._hint.BackColor = System.Drawing.SystemColors.Info;
			this._hint.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._hint.ForeColor = System.Drawing.SystemColors.InfoText;
			this._hint.Location = new System.Drawing.Point(0, 571);
			this._hint.Name = "_hint";
			this._hint.Size = new System.Drawing.Size(726, 72);
			this._hint.TabIndex = 2;
			// 
			// _resourceList
			// 
			this._resourceList.DataSource = this._resourcesCollection;
			_colResourceKeyName.Header.VisiblePosition = 0;
			_colResourceKeyText.Header.VisiblePosition = 1;
			_colResourceKeyText.Width = 279;
			_colnResourceKeys.Columns.AddRange(new object[] {
            _colResourceKeyName,
            _colResourceKeyText});
			this._resourceList.DisplayLayout.BandsSerializer.Add(_colnResourceKeys);
			this._resourceList.DisplayLayout.Override.CellMultiLine = Infragistics.Win.DefaultableBoolean.True;
			this._resourceList.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFree;
			this._resourceList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._resourceList.Font = new System.Drawing.Font("Segoe UI", 9F);
			this._resourceList.Location = new System.Drawing.Point(0, 0);
			this._resourceList.Name = "_resourceList";
			this._resourceList.Size = new System.Drawing.Size(726, 571);
			this._resourceList.TabIndex = 1;
			this._resourceList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._resourceList_InitializeLayout);
			this._resourceList.AfterRowActivate += new System.EventHandler(this._resourceList_AfterRowActivate);
			// 
			// _resourcesCollection
			// 
			this._resourcesCollection.AllowNew = false;
			this._resourcesCollection.AllowRemove = false;
			this._resourcesCollection.Name = "_keysCollection";
			_propResourceKeyName.IsReadOnly = true;
			_propResourceKeyName.Name = "Name";
			_propResourceKeyName.VirtualType = "System.String";
			_propResourceKeyText.Name = "Text";
			_propResourceKeyText.VirtualType = "System.String";
			this._resourcesCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            _propResourceKeyName,
            _propResourceKeyText});
			this._resourcesCollection.WrapperType = typeof(Elrora.Shared.GenericDataChangeWrapper);
			this._resourcesCollection.GetValue += new Elrora.Shared.CollectionMapperEventHandler(this._resourcesCollection_GetValue);
			this._resourcesCollection.SetValue += new Elrora.Shared.CollectionMapperEventHandler(this._resourcesCollection_SetValue);
			// 
			// TranslateProjectEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.Controls.Add(this._resourceListPanel);
			this.Controls.Add(this._splitter);
			this.Controls.Add(this._sidePanel);
			this.Name = "TranslateProjectEditorControl";
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			this._sidePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._resourcesTree)).EndInit();
			this._culturesPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._cultureList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._culturesCollection)).EndInit();
			this._culturesHeaderPanel.ResumeLayout(false);
			this._resourcesHeaderPanel.ResumeLayout(false);
			this._resourceListPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._resourceList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._resourcesCollection)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Uses the grid's selected row, while TranslationNode uses the active row, so the two can
		/// point at different cultures.
		/// </summary>
		public XmlNode SelectedCulture {
			get{
				if (this._cultureList.SelectedRow == null) return null;
				// Each culture row is the object[] built in ReloadCultures as { name, code, node
				// }, so index 2 is the culture's XmlNode.
				return ((object[])this._culturesCollection.GetRealObject(this._cultureList.SelectedRow.ListObject))[2] as XmlNode;
			}
			set {
			}
		}

		/// <summary>
		/// Null when the base Document is not a TranslationDocument, because of the as-cast.
		/// </summary>
		public TranslationDocument TranslationDocument {
			get { return this.Document as TranslationDocument; }
		}

		/// <summary>
		/// Culture node that the Text column reads from and writes into.
		/// </summary>
		protected XmlNode TranslationNode {
			get {
				if (this._translationNode == null && this._cultureList.ActiveRow != null) {
					// Resolved from the Code column (cell 1) of the active row and cached; the
					// culture selection handler refreshes this cache.
					_translationNode = this.TranslationDocument.GetCulture(_cultureList.ActiveRow.Cells[1].Value as string);
				}
				return _translationNode;
			}
		}

		public override bool LoadFromDocument() {
			XmlNode selectedCulture = this.SelectedCulture;
			
			// Passing true lets ReloadCultures show its hint when the document has no cultures.
			this.ReloadCultures(true);

			// The tree is built only on the first load, so later loads keep the user's tree
			// selection.
			if (this._resourcesTree.Nodes.Count == 0) {
				this.ReloadTree();
			}
			// The grid is reloaded last, after the culture rows and the tree that ReloadList
			// depends on.
			this.ReloadList();
			return base.LoadFromDocument();
		}

		protected void ReloadCultures(bool prompt) {
			this._culturesCollection.Clear();

			XmlNode[] cultureNodes = this.TranslationDocument.GetCultures();
			// A null result means the document has no cultures yet. The list is already cleared,
			// and the hint is shown only when prompt is set.
			if (cultureNodes == null) {
				if (prompt)
					MessageBoxEx.Show(this, "M_NewTranslation", @"Select New Culture from the Translate tab on the Ribbon to add a new translation for a specific culture.", null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxExOptions.AllowDontShowAgain);
				return;
			}

			// The culture rows are added as a batch between BeginUpdate and EndUpdate.
			this._culturesCollection.BeginUpdate();
			foreach(XmlNode cultureNode in cultureNodes) {
				// The trailing node element is not a mapped property; SelectedCulture reads it
				// back through GetRealObject.
				this._culturesCollection.Add(new object[] { 
						cultureNode.Attributes["name"].Value, // name
						cultureNode.Attributes["code"].Value,  // Code
						cultureNode	// node
				});
			}
			this._culturesCollection.EndUpdate();
		}

		/// <summary>
		/// Builds two levels of nodes. Collection "c1" with group "g2" gives a top node keyed "c1"
		/// and a child keyed "c1g2" whose Tag is the group XmlNode. If SourceNode is null, the
		/// existing tree is left as it is.
		/// </summary>
		protected void ReloadTree() {
			if (this.TranslationDocument.SourceNode == null) return;
			this._resourcesTree.Nodes.Clear();
			UltraTreeNode treeNode;
			foreach (XmlNode collectionNode in this.TranslationDocument.SourceNode.SelectNodes("root/collection")) {
				treeNode = new UltraTreeNode(collectionNode.Attributes["id"].Value, collectionNode.Attributes["name"].Value);
				treeNode.Override.NodeAppearance.Image = Icons.GetIconAt(CommonIconIndex.CollectionClosed);
				treeNode.Override.ExpandedNodeAppearance.Image = Icons.GetIconAt(CommonIconIndex.CollectionOpen);
				this._resourcesTree.Nodes.Add(treeNode);
				foreach(XmlNode groupNode in collectionNode.SelectNodes("group")) {
					// Prefixing the collection key keeps keys unique when two collections use the
					// same group id.
					UltraTreeNode subTreeNode = new UltraTreeNode(treeNode.Key + groupNode.Attributes["id"].Value, groupNode.Attributes["name"].Value);
					subTreeNode.Tag = groupNode;
					// Any class other than these three keeps the tree's default image.
					switch (groupNode.Attributes["class"].Value) {
						case "Errors":
							subTreeNode.Override.NodeAppearance.Image = Icons.GetIconAt(CommonIconIndex.ErrorMessage);
							break;
						case "UI":
							subTreeNode.Override.NodeAppearance.Image = Icons.GetIconAt(CommonIconIndex.Set);
							break;
						case "Messages":
							subTreeNode.Override.NodeAppearance.Image = Icons.GetIconAt(CommonIconIndex.Message);
							break;
					}
					treeNode.Nodes.Add(subTreeNode);
				}
			}
		}

		/// <summary>
		/// Fills the grid with every source data entry whose group attribute matches the selected
		/// group's id. Element 1 of each row holds the source value text.
		/// </summary>
		public void ReloadList() {
			this._resourcesCollection.Clear();

			// Only group nodes carry a Tag; collection nodes and multi-selections leave the grid
			// empty. The list is cleared first, so any early return shows no rows.
			if (this._resourcesTree.SelectedNodes.Count != 1 || this._resourcesTree.SelectedNodes[0].Tag == null) return;
			// An active culture row is required, because the Text column is resolved against
			// TranslationNode.
			if (this._cultureList.ActiveRow == null) return;
			XmlNode groupNode = this._resourcesTree.SelectedNodes[0].Tag as XmlNode;
			// For a group with id "g2", this gives "root/data[@group='g2']".
			string xpath = string.Format("root/data[@group='{0}']", groupNode.Attributes["id"].Value);

			XmlNodeList dataNodes =  this.TranslationDocument.SourceNode.SelectNodes(xpath);
			if (dataNodes != null) foreach (XmlNode dataNode in dataNodes) {
				this._resourcesCollection.Add(new object[] { 
						dataNode.Attributes["name"].Value, // name
						dataNode.SelectSingleNode("value").InnerText, // value
						dataNode	// node
				});
			}
		}

		/// <summary>
		/// Opens this editor's help topic for the current document and returns true.
		/// </summary>
		public override bool ShowContextHelp() {
			DomApplication.ShowHelp(@"ms-help://ZaltaVex.Shared/ZaltaVex/html/Manager/Reference/UI/Translation%20Editor.html", this.Document);
			return true;
		}


		#region Events
		private void _resourcesTree_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e) {
			// A new tree selection rebuilds the grid for the chosen group.
			this.ReloadList();
		}

		private void _cultureList_AfterSelectChange(object sender, AfterSelectChangeEventArgs e) {
			// The cache must be refreshed before ReloadList, because the grid's GetValue calls
			// read TranslationNode while the rows are added.
			if (this._cultureList.ActiveRow == null) 
				this._translationNode = null;
			else 
				this._translationNode = this.TranslationDocument.GetCulture(_cultureList.ActiveRow.Cells[1].Value as string);
			this.ReloadList();
		}

		/// <summary>
		/// Help "Shown on save" with variable id "0" and name "file" gives the hint "Shown on
		/// save", a blank line, then "0 - file".
		/// </summary>
		private void _resourceList_AfterRowActivate(object sender, System.EventArgs e) {
			string hint = null;
			if (this._resourceList.ActiveRow != null) {
				XmlNode node = ((object[])this._resourcesCollection.GetRealObject(this._resourceList.ActiveRow.ListObject))[2] as XmlNode;
				if (node != null) {
					StringBuilder sb = new StringBuilder();
					XmlNode helpNode = node.SelectSingleNode("help");
					if (helpNode != null) sb.AppendLine(helpNode.InnerText.Trim());
					XmlNodeList varNodes = node.SelectNodes("variable");
					if (varNodes != null) {
						// A blank line separates the help text from the variable list, but only
						// when help text was written.
						if (sb.Length > 0) sb.AppendLine("");
						foreach (XmlNode varNode in varNodes) {
							// Each variable is shown as "id - name", one per line.
							sb.Append(varNode.Attributes["id"].Value);
							sb.Append(" - ");
							sb.AppendLine(varNode.Attributes["name"].Value);
						}
					}
					hint = sb.ToString();
				}
			}
			// A null hint clears the panel when no row is active or the row has no node.
			this._hint.Text = hint;
		}

		/// <summary>
		/// Adds the delete column and blocks new rows, matching the collection's AllowNew setting.
		/// </summary>
		private void _cultureList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
			Toolbox.AddDeleteColumn(e.Layout, true);
			e.Layout.Override.RowSelectors = DefaultableBoolean.False;
			e.Layout.Override.AllowAddNew = AllowAddNew.No;
		}

		/// <summary>
		/// Multi-line cells with free row sizing let long texts wrap, and the bold key names set
		/// them apart from the editable text.
		/// </summary>
		private void _resourceList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
			e.Layout.Override.RowSelectors = DefaultableBoolean.True;
			e.Layout.Override.AllowAddNew = AllowAddNew.No;
			e.Layout.Override.RowSizing = RowSizing.AutoFree;
			e.Layout.Override.CellMultiLine = DefaultableBoolean.True;
			// The Name column is disabled, so only the Text column can be edited.
			e.Layout.Bands[0].Columns[0].CellActivation = Activation.Disabled;
			e.Layout.Bands[0].Columns[0].CellAppearance.FontData.Bold = DefaultableBoolean.True;
		}

		private void _resourcesCollection_GetValue(object sender, CollectionMapperEventArgs e) {
			XmlNode node;
			switch(e.Property) {
				case "Text":
					// Looks up the translated value by the entry's key name (element 0). If the
					// culture has no entry for that key, the event is left unhandled.
					node = TranslationNode.SelectSingleNode(string.Format("root/data[@name='{0}']/value", ((object[])e.Instance)[0]));
					if(node != null) {
						e.Value = node.InnerText;
						e.Handled = true;
					}
					break;
			}
		}

		/// <summary>
		/// Writes an edited Text cell into the culture XML. For key "btnOk" and value "OK" with no
		/// existing entry, this appends &lt;data
		/// name="btnOk"&gt;&lt;value&gt;OK&lt;/value&gt;&lt;/data&gt; under root.
		/// </summary>
		private void _resourcesCollection_SetValue(object sender, CollectionMapperEventArgs e) {
			object[] row = e.Instance as object[];
			XmlNode root, valueNode, newNode;
			XmlAttribute attrib;

			switch(e.Property) {
				case "Text":
					root = TranslationNode.SelectSingleNode("root");
					valueNode = TranslationNode.SelectSingleNode(string.Format("root/data[@name='{0}']/value", row[0]));
					// The culture has no translation for this key yet, so a data element with a
					// name attribute and a value child is created and appended under root.
					if (valueNode == null) {
						newNode = TranslationNode.OwnerDocument.CreateElement("data");
						attrib = TranslationNode.OwnerDocument.CreateAttribute("name");
						attrib.Value = row[0] as string;
						newNode.Attributes.Append(attrib);

						valueNode = TranslationNode.OwnerDocument.CreateElement("value");
						valueNode.InnerText = e.Value as string;
						newNode.AppendChild(valueNode);

						root.AppendChild(newNode);
					} else {
						// An existing translation is overwritten in place, so each key keeps a
						// single data element.
						valueNode.InnerText = e.Value as string;
					}
					// Both branches change the culture's XML, so the document is flagged for
					// saving.
					this.Document.IsDirty = true;
					break;
			}
		}

		/// <summary>
		/// The removal happens only after the user confirms; if they decline, the document is left
		/// unchanged.
		/// </summary>
		private void _cultureList_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e) {
			if (this.Confirm("M_DeleteCulture", "Are you sure you want to remove the selected cultre and all translated text?")) {
				// The culture is removed by its code, taken from cell 1 of the row whose button
				// was clicked.
				this.TranslationDocument.RemoveCulture(e.Cell.Row.Cells[1].Value as string);
			}
		}
		#endregion
	}
}
