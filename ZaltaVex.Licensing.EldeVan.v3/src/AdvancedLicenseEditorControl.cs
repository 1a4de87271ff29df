/*
 * Edits a license file in a Windows Forms control: a grid lists the file's licenses, and tabs
 * below show the selected license's general properties, value dictionaries, class list and a tree
 * of limits with a per-limit editor and help pane. Edits are made on the model objects first. The
 * model's Changed events come back through LicenseFile_Changed, which updates the grid and the
 * tree, so AddLimit and RemoveLimit are entered twice for one change. Selection takes a similar
 * round trip: SetActiveLicense stores the license on the document editor, and the editor's
 * "SelectedLicense" change reaches Editor_Changed, which calls SetActiveLicense again to rebuild
 * the controls. Batch work is bracketed by Editor.BeginUpdate and EndUpdate, and the change and
 * row handlers skip their work while an update is running.
 */
namespace ZaltaVex.Licensing.EldeVan.v3 {
	using System;
	using System.Collections;
	using System.Data;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Security.Policy;
	using System.Drawing;
	using System.Xml.Serialization;
	using System.Reflection;
	using System.Windows.Forms;
	using Microsoft.Win32;

	using ZaltaVex.Licensing.v3;
	using ZaltaVex.Licensing.Management.v3;
	using ZaltaVex.AppDom.v3;
	using Elrora.Shared;
	using Toolbox = ZaltaVex.AppDom.v3.Toolbox;

	using Icons = ZaltaVex.AppDom.v3.Icons;

	/// <summary>
	/// Overrides AttachChangeHandlers, LoadFromDocument, CheckValues and ShowContextHelp from
	/// BaseEditorControl. Members such as Editor, Document, ErrorTips, InfoTip, Confirm, ShowError,
	/// MediumFont and FixedFont are not declared here, so they come from the base class.
	/// </summary>
	public class AdvancedLicenseEditorControl : BaseEditorControl {
		/// <summary>
		/// Limit editors are cached here by type name for reuse across selections.
		/// </summary>
		private Hashtable	_limitEditors = new Hashtable();
		/// <summary>
		/// Set when LoadFromDocument is called while the control is hidden, and checked by
		/// OnVisibleChanged to decide whether a load is still owed.
		/// </summary>
		private bool		_delayLoad = false;
		/// <summary>
		/// Class name of the component row being edited. BeforeEdit records it and AfterEdit
		/// replaces it, after which it holds the new name.
		/// </summary>
		private string		_currentComponentKey;
		/// <summary>
		/// Shared editor for limit types without a LimitEditorAttribute, created on first use.
		/// Unlike attribute editors, it is not stored in _limitEditors.
		/// </summary>
		private LimitEditor	_defaultEditor;
		/// <summary>
		/// Help topic for the selected limit, set in _limitList_AfterSelect. ShowContextHelp uses
		/// it when the limits page has focus and falls back to the general limits topic when it is
		/// null.
		/// </summary>
		private string		_referenceTopic;

		public AdvancedLicenseEditorControl(DocumentEditor editor) : base(editor) {
			InitializeComponent();
			// The label only exists once InitializeComponent has run, so its font can only be
			// applied after that call.
			_limitTitleLabel.Font	= MediumFont;

			// The same CommandMenu variable serves both context menus: the license grid gets the
			// license pack menu and the limit tree gets the limits menu.
			CommandMenu	cm = DomApplication.Commands["LicensePackContext"] as CommandMenu;
			cm.AttachContextMenu(_licenseList);

			cm				= DomApplication.Commands["LicenseLimitsContext"] as CommandMenu;
			cm.AttachContextMenu(_limitList);


			// Add-limit commands are wired in a separate method so that the wiring can run again
			// when LicenseComponent reports through LimitsChanged that the set of limit commands
			// has changed.
			AttachLimitHandlers();
			LicenseComponent.Instance.LimitsChanged	+= new System.EventHandler(this.LicenseComponents_LimitsChanged);

			// These handlers are attached to application-wide commands looked up by name.
			// AddNewLimitClick and RemoveLimitClick check e.Target against this control's Document
			// before acting, while the two move handlers act on this control's tree whenever they
			// run.
			DomApplication.Commands["LicenseLimitsAddNew"].Click		+= new TargetElementEventHandler(this.AddNewLimitClick);
			DomApplication.Commands["LicenseLimitsCustomLimit"].Click	+= new TargetElementEventHandler(this.AddNewCustomLimitClick);
			DomApplication.Commands["LicenseRemoveLimit"].Click			+= new TargetElementEventHandler(this.RemoveLimitClick);
			DomApplication.Commands["LicenseLimitMoveLeft"].Click		+= new TargetElementEventHandler(this.MoveLimitLeft);
			DomApplication.Commands["LicenseLimitMoveRight"].Click		+= new TargetElementEventHandler(this.MoveLimitRight);
			
			Toolbox.ApplyDefaultSettings(_limitList);
			_openHelp.Image				= Icons.GetIconAt(CommonIconIndex.Help);

			//	*** We need to cancel any outstanding tooltips when the
			//	*** small IE control gets the focus
			_limitHelp.HandleCreated += new EventHandler(_limitHelp_HandleCreated);

			// The whole control is disabled unless the edition allows the Advanced License Editor.
			Enabled						= LicenseComponent.ConfirmEdition("advancededitor", "use the Advanced License Editor");
		}

		private void _limitHelp_HandleCreated(object sender, EventArgs e) {
			// The handle of the embedded browser control is registered so error tooltips skip it
			// when it takes the focus.
			if ( _limitHelp.IsHandleCreated )
				ErrorTips.SkipHandles.Add(_limitHelp.Handle);
		}

		private void LicenseComponents_LimitsChanged(object sender, System.EventArgs e) {
			AttachLimitHandlers();
		}

		/// <summary>
		/// Subscribes AddLimitClick to each child command of the add-limit menu and of the limits
		/// gallery. AddLimitClick expects the clicked element's Tag to hold a LimitTemplate.
		/// </summary>
		private void AttachLimitHandlers() {
			foreach ( Command c in (DomApplication.Commands["LicenseAddLimit"] as CommandMenu).Commands )
				c.Click += new TargetElementEventHandler(this.AddLimitClick);
			
			foreach ( Command c in (DomApplication.Commands["LimitsGallery"] as CommandGallery).Commands ) 
				c.Click	+= new TargetElementEventHandler(this.AddLimitClick);
		}

		#region Properties
			/// <summary>
			/// The document's live data viewed as a LicenseFile. It is null when the live data is
			/// of another type.
			/// </summary>
			public LicenseFile LicenseFile {
				get { return Document.LiveData as LicenseFile; }
			}

			public LicenseDocument LicenseDocument {
				get { return Document as LicenseDocument; }
			}

			/// <summary>
			/// Read from the document editor on every access, so it changes only once the editor's
			/// SelectedLicense has been stored, not while SetActiveLicense is still deciding.
			/// </summary>
			public SecureLicense ActiveLicense {
				get { return (Editor as LicenseDocumentEditor).SelectedLicense; }
			}
		#endregion

		#region Overridden Members
			/// <summary>
			/// LicenseFile_Changed is subscribed only if the live data is already a LicenseFile
			/// when this runs. Editor_Changed keeps the grid selection in step with the editor's
			/// selected license.
			/// </summary>
			public override void AttachChangeHandlers() {
				base.AttachChangeHandlers();

				if ( this.LicenseFile != null )
					this.LicenseFile.Changed += new ChangeEventHandler(LicenseFile_Changed);

				Editor.Closing			+= new CancelElementHandler(Editor_Closing);
				Editor.Changed			+= new PropertyChangeEventHandler(Editor_Changed);
			}

			/// <summary>
			/// Grid selection is brought in line with the editor's SelectedLicense first.
			/// SetActiveLicense is then called with a license equal to the stored one, so it takes
			/// its rebuild path rather than its store path.
			/// </summary>
			private void Editor_Changed(object sender, ZaltaVex.AppDom.v3.PropertyChangeEventArgs e) {
				if ( e.Property == "SelectedLicense" ) {
					LicenseDocumentEditor	doc = Editor as LicenseDocumentEditor;
					Infragistics.Win.UltraWinGrid.UltraGridRow	row = GetRow(doc.SelectedLicense);
					if ( row != null ) {
						row.Selected = true;
						this._licenseList.ActiveRow = row;
					} else {
						this._licenseList.Selected.Rows.Clear();
						this._licenseList.ActiveRow = null;
					}

					SetActiveLicense(doc.SelectedLicense);
				}
			}

			/// <summary>
			/// Subscribed in AttachChangeHandlers but takes no action, so closing is never
			/// cancelled here.
			/// </summary>
			private void Editor_Closing(object sender, ZaltaVex.AppDom.v3.CancelElementEventArgs e) {
			}

			public override bool LoadFromDocument() {
				//	*** We cannot call this if the form is not visible in case values are
				//	*** obtained that might be zero length and then throw parameter exceptions
				if ( !Visible ) {
					// A hidden control only records that a load is owed; OnVisibleChanged runs
					// LoadFromDocument again once the control becomes visible, and that call
					// clears the flag.
					_delayLoad = true;
					return true;
				} else
					_delayLoad = false;

				//	*** Bind to the license file object to get the list of licenses
				Editor.BeginUpdate();
				try {
					// MapCollection binds the grid's collection mapper to the file's license list.
					// The grid reads every row through this mapper, so _licenseCollection_GetValue
					// and _licenseCollection_Validate apply to each license shown.
					this._licenseCollection.MapCollection(LicenseFile.Licenses);

					//	*** Also need to load the first license before the update revert on initialize 
					//	*** row is called
					AdvancedLicenseDocumentEditor	elEditor = Editor as AdvancedLicenseDocumentEditor;
					// The panel is shown only when a license is selected, and the mapper is bound
					// before the update ends.
					if ( elEditor.SelectedLicense != null ) {
						_tabs.Visible = true;
						// The mapper receives a DataChangeWrapper around the license rather than
						// the license itself, the same wrapping that SetActiveLicense uses.
						_licenseMapper.ObjectInstance	= new DataChangeWrapper(elEditor.SelectedLicense);
					} else {
						_tabs.Visible = false;
						_licenseMapper.ObjectInstance	= null;
					}
				} catch ( Exception ex ) {
					MessageBoxEx.ShowException(this, ex);
					// A load failure is reported and the editor is closed.
					Editor.Close();
				}
				finally {
					Editor.EndUpdate();
				}

				// The base result is returned even after a failure caught above, because the catch
				// block only reports the error and closes the editor.
				return base.LoadFromDocument();
			}

			public override bool CheckValues() {
				try {
					// CommitAll makes the mapper validate every field at once. The finally block
					// always puts it back to per-change validation, even when validation throws.
					_licenseMapper.ValidateMode	= ValidateMode.CommitAll;
					return base.CheckValues();
				} catch ( Exception ex ) {
					// A validation exception is shown to the user and reported as false.
					// SetActiveLicense treats false as a reason to keep the current license
					// selected.
					MessageBoxEx.ShowException(this, ex);
					return false;
				} finally {
					_licenseMapper.ValidateMode	= ValidateMode.OnChange;
				}
			}

			/// <summary>
			/// Scans the top-level grid rows one by one and returns null when no row holds the
			/// license. It runs on each license change made outside an update or save, so its cost
			/// grows with the number of licenses.
			/// </summary>
			protected Infragistics.Win.UltraWinGrid.UltraGridRow GetRow(SecureLicense license) {
				foreach ( Infragistics.Win.UltraWinGrid.UltraGridRow row in _licenseList.Rows ) {
					// Grid rows hold wrapper objects, so they are unwrapped before being compared
					// with the license by reference.
					object	obj	= _licenseCollection.GetRealObject(row.ListObject);
					if ( obj == license )
						return row;
				}
				return null;
			}

			#region Limits
			public void AddLimit(LimitCollection limits, Limit limit, bool select) {
				// A limit not yet in the collection is only added to the model. The change event
				// then bubbles into LicenseFile_Changed, which calls back here with the limit
				// already contained, and that call builds the tree node.
				if ( !limits.Contains(limit) ) {
					limits.Add(limit);
				} else {
					//	*** Check to see if this limit is already on the list, 
					//	*** the bubble event caused us to be called twice in this case
					if ( FindTaggedNode(_limitList.Nodes, limit) != null ) 
						return;

					// Changes to limits of a license that is not being shown have no tree to
					// update.
					if ( limits.License != this.ActiveLicense ) 
						return;

					// When no node in the tree is tagged with the collection's owner, the new node
					// goes among the tree's root nodes.
					Infragistics.Win.UltraWinTree.UltraTreeNode	parent = FindTaggedNode(_limitList.Nodes, limits.Owner);
					Infragistics.Win.UltraWinTree.UltraTreeNode	node;

					// Example: a collection [A, B, C] where only A and C already have nodes gives
					// B index 1, which is below the two siblings' count, so B's node is inserted
					// between them.
					int		index	= limits.IndexOf(limit);
					
					Infragistics.Win.UltraWinTree.TreeNodesCollection nodes;
					if ( parent == null )
						nodes	= _limitList.Nodes;
					else
						nodes	= parent.Nodes;

					// An index at or past the end of the sibling nodes appends the node. Otherwise
					// the node is inserted at the limit's position in its collection, so tree
					// order follows model order.
					if ( index >= nodes.Count )
						node	= nodes.Add();
					else
						node	= nodes.Insert(index);
					// Inherit is true, so a LimitEditorAttribute declared on a base limit class
					// also supplies the icon.
					LimitEditorAttribute	att = Attribute.GetCustomAttribute(limit.GetType(), typeof(LimitEditorAttribute), true) as LimitEditorAttribute;
					// Limit types without a LimitEditorAttribute icon get the generic parameter
					// icon.
					node.LeftImages.Add( att == null || att.Icon == null ? Icons.GetIconAt(CommonIconIndex.Parameter16) : att.Icon);
					// The text is the limit's name and summary. LicenseFile_Changed refreshes it
					// whenever a change is reported on the limit.
					node.Text			= limit.NameAndSummary;
					node.Tag			= limit;

					//	*** Make sure it is always expanded
					node.Expanded		= true;

					// Child limits are rebuilt recursively with select false, so only the top
					// limit being added can take the selection.
					if ( limit.HasChildLimits ) {
						// The recursive calls pass limit.Limits, which already contains each
						// child, so they take the node-building path. The editor update around
						// them makes LicenseFile_Changed ignore any changes they raise.
						Editor.BeginUpdate();
							foreach ( Limit childLimit in limit.Limits ) 
								AddLimit(limit.Limits, childLimit, false);
						Editor.EndUpdate();
					}

					// Selecting the node also switches to the limits tab, so a newly added limit
					// is shown at once.
					if ( select ) {
						_tabs.SelectedTab	= _limitsPage;
						node.Selected		= true;
					}
				}
			}

			/// <summary>
			/// Depth-first search that compares each node's Tag by reference and checks a node
			/// before its children. It returns the first match, or null after visiting the whole
			/// tree.
			/// </summary>
			private Infragistics.Win.UltraWinTree.UltraTreeNode FindTaggedNode(Infragistics.Win.UltraWinTree.TreeNodesCollection nodes, object value) {
				foreach ( Infragistics.Win.UltraWinTree.UltraTreeNode node in nodes ) {
					if ( node.Tag == value )
						return node;

					Infragistics.Win.UltraWinTree.UltraTreeNode	rv	= FindTaggedNode(node.Nodes, value);
					if ( rv != null )
						return rv;
				}
				return null;
			}

			/// <summary>
			/// This overload never selects the node. It is used when a license's tree is built and
			/// when a limit is moved right.
			/// </summary>
			public void AddLimit(LimitCollection limits, Limit limit) {
				AddLimit(limits, limit, false);
			}

			public void RemoveLimit(LimitCollection limits, Limit limit) {
				// As with AddLimit, removing from the model raises a change that calls back here.
				// Only that second call, with the limit already gone, removes the tree node.
				if ( limits.Contains(limit) ) {
					limits.Remove(limit);
				} else {
					if ( limits.License != this.ActiveLicense ) 
						return;

					// Removing the node also takes its child nodes out of the tree.
					Infragistics.Win.UltraWinTree.UltraTreeNode	node = FindTaggedNode(_limitList.Nodes, limit);
					if ( node != null )
						node.Remove();
				}
			}
			#endregion

			/// <summary>
			/// Adds the license to the file only when it is not there already. The resulting Add
			/// change reaches LicenseFile_Changed, which inserts and activates the grid row.
			/// </summary>
			private void AddLicense(SecureLicense lic) {
				if ( !LicenseFile.Licenses.Contains(lic) )
					LicenseFile.Licenses.Add(lic);
			}

			public void SetActiveLicense(SecureLicense license) {
				AdvancedLicenseDocumentEditor	doc = Editor as AdvancedLicenseDocumentEditor;

				// A different license is only stored as the selection here. Editor_Changed calls
				// back into this method with the now-equal license, and that second call rebuilds
				// the controls below.
				if ( doc.SelectedLicense != license ) {
					//	*** Changing the active license requires us to validate our values since we're not
					//	*** transacted
					if ( !CheckValues() ) {
						// After failed validation the method calls itself with the license that is
						// already stored. That equal license takes the rebuild path, so the
						// controls are reloaded for the license that stays selected.
						SetActiveLicense(doc.SelectedLicense);
						return;
					}

					doc.SelectedLicense	= license;
					return;
				}


				// Layout is suspended while every editor is cleared and refilled, and it is
				// resumed after all three branches below.
				this.SuspendLayout();
				
				//	*** Clear out control values
				this._limitList.Nodes.Clear();
				this._limitTitleLabel.Text	= null;
				this._licenseMapper.ObjectInstance = null;
				this._valuesEditor.Dictionary = null;
				this._metaValuesEditor.Dictionary = null;
				this._regInfoEditor.Dictionary = null;

				//	*** Clear out the column editor
				_componentsCollection.BeginUpdate();
				_componentsCollection.Clear();
				_componentsCollection.EndUpdate();

				if ( license == null ) {
					//	*** make the editors not visible if we don't have a license since there is
					//	*** no sense in trying to view anything
					this._tabs.Visible		= false;
				} else if ( license.IsStillEncrypted ) {
					// An encrypted license leaves the editors cleared and shows the unlock hint on
					// the active row's first cell.
					this._licenseList.ShowCellError(this._licenseList.ActiveRow.Cells[0], "The license is still encrypted. Click the lock icon to pick keys to unlock the license.");
				} else {
					//	*** Assign the values
					this._tabs.Visible		= true;
					this._licenseMapper.ObjectInstance = new DataChangeWrapper(license);
					this._valuesEditor.Dictionary = license.Values;
					this._metaValuesEditor.Dictionary = license.MetaValues;
					this._regInfoEditor.Dictionary = license.RegistrationInfo;

					_componentsCollection.BeginUpdate();
					// Each class name becomes a one-element object array, the row shape that the
					// component handlers read through index 0.
					foreach ( string cls in license.Classes )
						_componentsCollection.Add(new object[] { cls });
					_componentsCollection.EndUpdate();

					// Each top-level limit is passed together with its own collection, so AddLimit
					// takes its build-the-node path.
					foreach ( Limit limit in license.Limits )
						AddLimit(license.Limits, limit);
				}

				this.ResumeLayout();
			}

			/// <summary>
			/// Chooses a help topic by where the focus is, tested in this order: limits page,
			/// general page, license grid, then the editor's main topic. It returns true in every
			/// case.
			/// </summary>
			public override bool ShowContextHelp() {
				if ( _limitsPage.ContainsFocus ) {
					if ( _referenceTopic != null ) {
						DomApplication.ShowHelp(_referenceTopic, Editor);
					} else {
						DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Advanced%20License%20Editor.html#limitTabToggle", Editor);
					}
				} else if ( _generalPage.ContainsFocus ) {
					DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Advanced%20License%20Editor.html#generalTabToggle", Editor);
				} else if ( _licenseList.ContainsFocus ) {
					DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Advanced%20License%20Editor.html#listToggle", Editor);
				} else {
					DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Advanced%20License%20Editor.html", Editor);
				}
				return true;
			}

		#endregion

		#region Event Handlers
		/// <summary>
		/// Base handling runs first. The owed load then runs only if the control is now visible,
		/// and a control shown with no owed load does nothing more.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged (e);
			if ( this._delayLoad && Visible )
				this.LoadFromDocument();
		}

		/// <summary>
		/// Checking the box turns off the InfoTip provider that carries the power tips assigned in
		/// InitializeComponent.
		/// </summary>
		private void _disableTipsOption_CheckedChanged(object sender, System.EventArgs e) {
			InfoTip.Enabled		= !_disableTipsOption.Checked;
		}

		private void _licenseCollection_GetValue(object sender, CollectionMapperEventArgs e) {
			//	*** Make sure we can't get these values if the license is still encrypted because
			//	*** we can never know if the caller has the authority to see this information
			SecureLicense		license = e.RootInstance as SecureLicense;
			// While a license is still encrypted, every grid column except LicenseId comes back
			// empty.
			if ( license.IsStillEncrypted ) {
				switch ( e.Property ) {
					case "LicenseId":
						// Leaving Handled unset for LicenseId lets the mapper read the real value,
						// so encrypted rows still show their identifier.
						break;
					default:
						e.Value		= null;
						e.Handled	= true;
						break;
				}
			}
		}

		/// <summary>
		/// Columns are looked up by key. LicenseId, Prefix and Serial Number use the fixed-width
		/// font at 10 points. The Signature delete column added at position 0 is the one that
		/// ClickCellButton and InitializeRow act on.
		/// </summary>
		private void _licenseList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
			Infragistics.Win.UltraWinGrid.UltraGridColumn	column = e.Layout.Bands[0].Columns["LicenseId"];
			column.CellAppearance.FontData.Name	= FixedFont.Name;
			column.CellAppearance.FontData.SizeInPoints	= 10;

			column	= e.Layout.Bands[0].Columns["SerialNumberInfo.Prefix"];
			column.CellAppearance.FontData.Name	= FixedFont.Name;
			column.CellAppearance.FontData.SizeInPoints	= 10;
			column.Header.Caption				= "Prefix";
			column.Width						= 60;

			column	= e.Layout.Bands[0].Columns["SerialNumber"];
			column.CellAppearance.FontData.Name	= FixedFont.Name;
			column.CellAppearance.FontData.SizeInPoints	= 10;
			column.Header.Caption				= "Serial Number";

			e.Layout.Bands[0].Columns["KeyName"].Header.Caption	= "Keys";

			//	*** Add in the delete button at 0
			column			= Toolbox.AddDeleteColumn(e.Layout, false, "Signature", 0);
		}

		/// <summary>
		/// Signing is bracketed by editor and collection updates. Any change events raised while
		/// KeyManager.SignLicense runs are therefore skipped by LicenseFile_Changed, and
		/// InitializeRow adds no icons during that time.
		/// </summary>
		private void _licenseList_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e) {
			if ( e.Cell.Column.Key == "Signature" ) {
				SecureLicense	license	= _licenseCollection.GetRealObject(e.Cell.Row.ListObject) as SecureLicense;

				if ( license != null ) {
					Editor.BeginUpdate();
					_licenseCollection.BeginUpdate();
					
					// The encryption state is read before SignLicense is called, so the check
					// below reflects the state the user clicked on.
					bool	wasEncrypted	= license.IsStillEncrypted;
					KeyManager.SignLicense(license, true, true);

					_licenseCollection.EndUpdate();
					Editor.EndUpdate();

					// A license that was encrypted before signing is reloaded so its decrypted
					// values fill the editors.
					if ( wasEncrypted ) {
						SetActiveLicense(license);
					}

					// InitializeRow is run again by hand after the update has ended, so the
					// signature icon reflects the new signature.
					_licenseList_InitializeRow(_licenseList, new Infragistics.Win.UltraWinGrid.InitializeRowEventArgs(e.Cell.Row, true));
				}
			}
		}

		private void _licenseList_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e) {
			SecureLicense	license	= _licenseCollection.GetRealObject(e.Row.ListObject) as SecureLicense;
			bool		isNew		= this._licenseCollection.IsNew(e.Row.ListObject);

			Infragistics.Win.UltraWinGrid.UltraGridCell	cell		= e.Row.Cells["Signature"];
			Image	icon	= null;
			// New rows and rows built during an update get no signature icon. The check runs only
			// on settled rows.
			if ( !isNew && !Editor.IsUpdating ) {
				if ( license.IsStillEncrypted ) {
					icon	= Icons.GetIconAt(CommonIconIndex.No16);
				} else {
					// CheckSignature yields a three-state value. True shows the good-signature
					// icon, False shows the invalid icon, and any other state shows the neutral
					// icon that LicenseFile_Changed also uses for edited licenses.
					switch ( KeyManager.CheckSignature(license).Value ) {
						case TriBoolValue.True:
							icon	= Properties.Resources.SignatureGood;
							break;

						case TriBoolValue.False:
							icon	= Properties.Resources.SignatureInvalid;
							break;

						default:
							icon	= Properties.Resources.Signature;
							break;

					}
				}
				cell.Appearance.Image	= icon;
				cell.ButtonAppearance.Image	= icon;
			}
		}

		private void LicenseFile_Changed(object sender, ChangeEventArgs e) {
			// Changes raised between Editor.BeginUpdate and EndUpdate are ignored here, which is
			// why loading, signing and building child limits all run inside an update.
			if ( Editor.IsUpdating )
				return;

			// When the changed item is a license, the change is an add or remove on the license
			// list. A limit being added or removed leaves lic null here and goes to the else
			// branch.
			SecureLicense	lic	= e.CollectionItem as SecureLicense;


			// A "__SLE" entry in the editor state is cleared from the file and from every license
			// on any change made while not saving, and the template license is dropped with it.
			if ( !this.Editor.IsSaving && LicenseFile.EditorState["__SLE"] != null )  {
				//	*** If we have the flag, remove the flag and all license template contexts now
				LicenseFile.EditorState.RemoveWithPrefix("__SLE");
				foreach ( SecureLicense l in LicenseFile.Licenses ) {
					l.EditorState.RemoveWithPrefix("__SLE");
				}
				LicenseFile.TemplateLicense	= null;
			}

			if ( lic != null ) {
				//	*** Check for a new license
				switch ( e.CollectionAction ) {
					case System.ComponentModel.CollectionChangeAction.Add:
						// The license is inserted at the same index it has in the license file, so
						// grid order matches file order.
						if ( !_licenseCollection.Contains(lic) ) {
							// Example: a license added at file index 2 of three is inserted as
							// grid row 2, and that row is then activated.
							_licenseCollection.Insert(LicenseFile.Licenses.IndexOf(lic), lic );

							//	*** Select it in the list
							int index	= _licenseCollection.IndexOf(lic);
							this._licenseList.Rows[index].Activate();
							if ( this._licenseList.ActiveRow != null ) {
								// Activating the first cell and entering edit mode lets a newly
								// added license be typed into right away.
								this._licenseList.ActiveRow.Cells[0].Activate();	//	*** Always start at the top
								this._licenseList.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.EnterEditMode);			//	*** Go right into edit mode
							}
						}
						break;

					case System.ComponentModel.CollectionChangeAction.Remove:
						_licenseCollection.Remove(lic);
						break;
				} 
			} else {
				lic	= e.Element as SecureLicense;

				// When the changed element is not a license itself, the first entry on the bubble
				// stack is taken as the license that owns the change.
				object[]	stack	= e.BubbleStack.ToArray();
				if ( lic == null ) 
					lic		= stack[0] as SecureLicense;

				if ( e.Element is Limit ) {
					#region Limits
					Limit	lim		= e.Element as Limit;
					// Only a change to a limit's own Limits collection is handled here. In that
					// case lim is the parent and the collection item is the child that was added
					// or removed, and the tree update selects an added child.
					switch ( e.Name ) {
						case "Limits":
							switch ( e.CollectionAction ) {
								case System.ComponentModel.CollectionChangeAction.Add:
									AddLimit(lim.Limits, e.CollectionItem as Limit, true);
									break;

								case System.ComponentModel.CollectionChangeAction.Remove:
									RemoveLimit(lim.Limits, e.CollectionItem as Limit);
									break;
							}
							break;
					}

					//	*** Check to see if the user changed the limit summary or something somewhere else
					Infragistics.Win.UltraWinTree.UltraTreeNode	node	= FindTaggedNode(_limitList.Nodes, lim);
					if ( node != null ) {
						node.Text	= lim.NameAndSummary;
					}
					#endregion
				} else {
					if ( lic != null ) {
						if ( !this.Editor.IsSaving && lic.EditorState["__SLE"] != null )  {
							//	*** If we have the flag, remove the flag and all license template contexts now
							foreach ( SecureLicense l in LicenseFile.Licenses ) {
								l.EditorState.RemoveWithPrefix("__SLE");
							}
							LicenseFile.TemplateLicense	= null;
						}

						switch ( e.Name ) {
							case "Prefix":
								// Only a two-entry bubble stack counts as a prefix change on the
								// license itself. GenerateLicenseId is then called only for a
								// license still marked as new.
								if ( e.BubbleStack.Count == 2 ) {
									//	*** Property within license

									//	*** Update their serial number if they change the prefix
									if ( lic.IsNew )
										this.LicenseDocument.GenerateLicenseId(lic);
								}
								break;

							// A Limits change whose element is the license adds or removes one of
							// its top-level limits. This uses the same two-pass AddLimit and
							// RemoveLimit path, and an added limit gets selected.
							case "Limits":
								//	*** A limit on a child limit
								switch ( e.CollectionAction ) {
									case System.ComponentModel.CollectionChangeAction.Add:
										AddLimit(lic.Limits, e.CollectionItem as Limit, true);
										break;

									case System.ComponentModel.CollectionChangeAction.Remove:
										RemoveLimit(lic.Limits, e.CollectionItem as Limit);
										break;
								}
								break;
						}

						// Any change outside an update or save resets the signature icon to the
						// neutral one, since an earlier check no longer describes the edited
						// license.
						if ( !Editor.IsUpdating && !Editor.IsSaving ) {
							//	*** Something changed, we need to show 'Re-Sign' instead of Sign
							Infragistics.Win.UltraWinGrid.UltraGridRow	row	= GetRow(lic);
							if ( row != null ) {
								Infragistics.Win.UltraWinGrid.UltraGridCell	cell		= row.Cells["Signature"];
								cell.Appearance.Image	= Properties.Resources.Signature;
								cell.ButtonAppearance.Image	= Properties.Resources.Signature;
							}
						}
					}
				}
			}
		}

		private void _licenseCollection_Validate(object sender, CollectionMapperEventArgs e) {
			SecureLicense		license = e.RootInstance as SecureLicense;
			// Only LicenseId and the prefix column are checked here, and the other grid columns
			// pass without a check.
			switch ( e.Property ) {
				case "LicenseId":
					if ( !this.Confirm("LicenseId", "You should not change the LicenseId. Changing the value will reset all client side validation data including time limits, activation state, etc. Are you sure you want to change the LicenseId?") ) {
						// Declining restores the original LicenseId rather than cancelling, so the
						// edit leaves the value unchanged.
						e.Value				= e.OriginalValue;
					}
					break;
				case "SerialNumberInfo.Prefix":
					if ( !license.IsNew ) {
						if ( !this.Confirm("ChangePrefixExisting", "The serial number prefix should not be modified on licenses that have been given to a customer. Any existing serial numbers will no longer be usable with this license.\r\n\r\nAre you sure you want to modify the prefix?") ) {
							// On an existing license, declining cancels the prefix edit entirely.
							e.Cancel			= true;
							return;
						}
					}

					// A null prefix gets only the hint: the whitespace, duplicate and format
					// checks below all require a value and so are skipped.
					if ( e.Value == null ) {
						e.Hint	= "Product editions should have a serial number prefix.";
					} 

					// Whitespace in a prefix stops the edit, even though a missing prefix only
					// earns a hint.
					if ( e.Value != null && (e.Value as String).IndexOfAny(new char[] { ' ', '\t' }) > -1 ) {
						e.CancelReason	= "Prefixes cannot contain whitespace.";
						return;
					}
					
					//	*** See if the user manually entered the same prefix
					if ( e.Value != null ) {
						foreach ( SecureLicense lic in LicenseFile.Licenses ) {
							// Duplicate prefixes are compared without regard to case, so "PRO" and
							// "pro" count as the same. A duplicate only adds a hint and does not
							// block the edit.
							if ( lic != license && String.Compare(lic.SerialNumberInfo.Prefix, e.Value as string, true) == 0 ) {
								e.Hint	= "Serial number prefixes should be unique for each license file.";
								break;
							}
						}

						//	*** Check all prefixes
						if ( !LicenseDocument.CheckAllPrefixes(license, e.Value as string) ) {
							e.Hint	= "Serial number prefixes should be the same length and format so that the registration form can prompt the user with a friendly mask instead of a blank field.";
							return;
						} else {
							this._licenseCollection.ClearErrors();
						}
					}
					break;
			}
		}

		/// <summary>
		/// The selection is stored directly on the editor, which skips the CheckValues step that
		/// SetActiveLicense runs first. With no active row it stores null, and Editor_Changed then
		/// hides the detail tabs.
		/// </summary>
		private void _licenseList_AfterRowActivate(object sender, System.EventArgs e) {
			SecureLicense		license	= null;
			if ( _licenseList.ActiveRow != null ) {
				license	= this._licenseCollection.GetRealObject(_licenseList.ActiveRow.ListObject) as SecureLicense;
			}
			(Editor as LicenseDocumentEditor).SelectedLicense	= license;
			// Activating a row clears the list's errors once every prefix in the file is
			// consistent again.
			if ( this.LicenseDocument.CheckAllPrefixes() ) 
				this._licenseCollection.ClearErrors();
		}

		/// <summary>
		/// Mapper data errors are shown on the control that is bound to the failing property.
		/// </summary>
		private void _licenseMapper_DataError(object sender, DataEventArgs e) {
			ShowError(e.Control, e.Error);
		}

		private void _licenseMapper_DataValidation(object sender, DataEventArgs e) {
			switch ( e.Property ) {
				case "EulaAddress":
					string		url = e.Value as String;
					// The agreement address is checked as a URL before it is stored in the
					// license.
					SharedToolbox.ValidateUrl(url, true);
					break;
			}
		}

		/// <summary>
		/// No formatting is applied, so values reach the controls as the mapper reads them.
		/// </summary>
		private void _licenseMapper_Format(object sender, DataEventArgs e) {
		}

		private void _licenseMapper_Parse(object sender, DataEventArgs e) {
			switch ( e.Property ) {
				case "RequireAdminOnFirstRun":
					// The combo boxes bind SelectedIndex, so the integer index is cast to the
					// enum. The order of the combo items must match the enum values.
					e.Value				= (AdminRunRequirement) ((int) e.Value);
					break;
				// Example: choosing "Serial Number", the sixth algorithm item at index 5, stores
				// (CodeAlgorithm)5.
				case "SerialNumberInfo.Algorithm":
					e.Value				= (CodeAlgorithm) ((int) e.Value);
					break;
			}
		}

		/// <summary>
		/// The Edit button opens a list editor seeded with the current address and stores the list
		/// it returns. Any other button opens a preview, but only when the text box passes control
		/// validation.
		/// </summary>
		private void _eulaText_EditorButtonClick(object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e) {
			if ( e.Button.Key == "Edit" ) {
				using ( UriCollectionEditor uce = new UriCollectionEditor(LicenseFile, ActiveLicense.EulaAddress, null) ) 
				{
					if ( uce.ShowDialog(this) == DialogResult.OK ) {
						string	value	= uce.GetList();
						object	error	= null;

						try {
							// Any exception from setting the address is shown as an error on the
							// text box instead of being thrown. A null error passed to ShowError
							// clears the previous one.
							ActiveLicense.EulaAddress	= value;
						} catch ( Exception ex ) {
							error	= ex;
						}

						ShowError(_eulaText, error);
					}
				}
			} else {
				//	*** Only preview if we see a valid URL on the Eula address
				if ( ValidateControl(_eulaText) ) {
					using ( ResourcePreviewForm rpf = new ResourcePreviewForm(ActiveLicense, ActiveLicense.EulaAddress) )  {
						rpf.ShowDialog(this);
					}
				}
			}
		}

		/// <summary>
		/// Removing the license from the file raises the Remove change, and LicenseFile_Changed
		/// then deletes the license's grid row.
		/// </summary>
		private void RemoveLicenseClick(object sender, ZaltaVex.AppDom.v3.TargetElementEventArgs e) {
			if ( e.Target == this.Document && ActiveLicense != null ) {
				LicenseFile.Licenses.Remove(ActiveLicense);
			}
		}

		private void _licenseList_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			Infragistics.Win.UltraWinGrid.UltraGridRow[]	rows = e.Data.GetData(typeof(Infragistics.Win.UltraWinGrid.UltraGridRow[])) as Infragistics.Win.UltraWinGrid.UltraGridRow[];
			if ( rows == null )
				return;

			// The drop point arrives in screen coordinates. It is converted to grid client
			// coordinates before the hit test looks up the row under it.
			Infragistics.Win.UIElement	el = this._licenseList.DisplayLayout.UIElement.ElementFromPoint(this._licenseList.PointToClient(new Point(e.X, e.Y)));
			Infragistics.Win.UltraWinGrid.UltraGridRow	dest = el.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridRow)) as Infragistics.Win.UltraWinGrid.UltraGridRow;

			// Dropping onto one of the dragged rows does nothing.
			foreach ( Infragistics.Win.UltraWinGrid.UltraGridRow r in rows ) {
				if ( r == dest ) 
					return;
			}

			SecureLicense[]	licenses	= new SecureLicense[rows.Length];
			for ( int i=0; i<rows.Length; i++ ) 
				licenses[i]	= this._licenseCollection.GetRealObject(rows[i].ListObject) as SecureLicense;

			//	*** Put it at the end of the list as a default placement
			int					destIndex	= LicenseFile.Licenses.Count - 1;

			if ( dest != null ) {
				SecureLicense	sl	= this._licenseCollection.GetRealObject(dest.ListObject) as SecureLicense;
				// The drop index is taken from the list as it is before the dragged licenses are
				// removed. With the default of Count - 1, one license dragged out of four gives
				// index 3, which after removal is the end of a three-item list.
				destIndex			= (LicenseFile.Licenses.IndexOf(sl)) + 1;
			}

			//	*** Remove the rows from the list since changing the index property would mess up the order
			foreach ( SecureLicense l in licenses ) 
				LicenseFile.Licenses.Remove(l);

			// Dragged licenses are inserted one after another from destIndex, so they keep their
			// original relative order.
			foreach ( SecureLicense l in licenses ) 
				LicenseFile.Licenses.Insert(destIndex++, l);
		}

		/// <summary>
		/// Only drags that carry a row array, the format that SelectionDrag starts, are accepted as
		/// moves.
		/// </summary>
		private void _licenseList_DragOver(object sender, System.Windows.Forms.DragEventArgs e) {
			if ( e.Data.GetData(typeof(Infragistics.Win.UltraWinGrid.UltraGridRow[])) != null )
				e.Effect				= DragDropEffects.Move;
			else
				e.Effect				= DragDropEffects.None;
		}

		private void _licenseList_SelectionDrag(object sender, System.ComponentModel.CancelEventArgs e) {
			if ( _licenseList.Selected.Rows.Count > 0 ) {
				// The selected rows are copied into an array because the drop handler reads that
				// array type back from the drag data.
				Infragistics.Win.UltraWinGrid.UltraGridRow[]	rows	= new Infragistics.Win.UltraWinGrid.UltraGridRow[_licenseList.Selected.Rows.Count];
				this._licenseList.Selected.Rows.CopyTo(rows, 0);

				//	*** Don't use Do Drop Data here because we don't want them copying the license references
				_limitList.DoDragDrop(rows, DragDropEffects.Move);
			} else
				e.Cancel	= true;
		}

		/// <summary>
		/// Opens the help topic on custom license codes for this document.
		/// </summary>
		private void _customAlgorithms_Click(object sender, System.EventArgs e) {
			DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Developers%20Guide/Advanced%20Licensing/Custom%20License%20Codes.html", LicenseDocument);
		}

		private void _unlockBySerialOption_CheckedChanged(object sender, System.EventArgs e) {
			// All serial-number settings follow the unlock-by-serial checkbox.
			_serialSeedGroup.Enabled			= _unlockBySerialOption.Checked;
			_serialAlgorithmSelect.Enabled		= _unlockBySerialOption.Checked;
			_serialFlags.Enabled				= _unlockBySerialOption.Checked;
			_serialCharacterSet.Enabled			= _unlockBySerialOption.Checked;
		}

		/// <summary>
		/// The flags form works on the active license directly, and its dialog result is not
		/// checked.
		/// </summary>
		private void _serialFlags_Click(object sender, System.EventArgs e) {
			using ( FlagsEditorForm fef = new FlagsEditorForm(ActiveLicense) ) {
				fef.ShowDialog(this);
			}
		}

		/// <summary>
		/// The character set form works on the active license's serial number settings directly.
		/// </summary>
		private void _serialCharacterSet_Click(object sender, System.EventArgs e) {
			using ( CharacterSetEditorForm csef = new CharacterSetEditorForm(ActiveLicense.SerialNumberInfo) ) {
				csef.ShowDialog(this);
			}
	}

		private void _helpMeDecide_Click(object sender, System.EventArgs e) {
		
		}
		#endregion

		#region Add-In Components
		private void _componentsCollection_AfterAddNew(object sender, CollectionMapperEventArgs e) {
		}

		/// <summary>
		/// BeforeEdit records the old class name. It is removed here and the edited one is added,
		/// because the license's class list holds strings and cannot be edited in place.
		/// </summary>
		private void _componentsCollection_AfterEdit(object sender, CollectionMapperEventArgs e) {
			//	*** We need to replace the entry in the list
			ActiveLicense.Classes.Remove(_currentComponentKey);
			// Example: renaming a row from "A.B" to "A.C" removes "A.B" from the license's list
			// and adds "A.C", and the field then holds "A.C" for any further edit of that row.
			_currentComponentKey	= ((object[])e.RootInstance)[0] as string;
			ActiveLicense.Classes.Add(_currentComponentKey);
		}

		/// <summary>
		/// The class name is read from the removed row's array and taken out of the active
		/// license's class list.
		/// </summary>
		private void _componentsCollection_AfterRemove(object sender, CollectionMapperEventArgs e) {
			ActiveLicense.Classes.Remove(((object[])e.RootInstance)[0] as string);
		}

		private void _componentsCollection_BeforeAddNew(object sender, CollectionMapperEventArgs e) {
			// A new component row starts as a one-element array holding an empty name, which
			// validation then rejects until a name is entered.
			e.Instance	= new object[] { "" };
		}

		/// <summary>
		/// Only the row-level edit event, where Property is null, records the name. Per-property
		/// events leave it alone, so it still holds the name from before the edit when AfterEdit
		/// runs.
		/// </summary>
		private void _componentsCollection_BeforeEdit(object sender, CollectionMapperEventArgs e) {
			//	*** Record this value so that we can remove it later
			if ( e.Property == null )
				_currentComponentKey	= ((object[])e.RootInstance)[0] as string;
		}

		private void _componentsCollection_Validate(object sender, CollectionMapperEventArgs e) {
			if ( e.Property == "Component" ) {
				string	str	= e.Value as string;
				// A null or empty name cancels the edit with a reason. A non-empty name must also
				// match the pattern below.
				if ( str == null || str.Length == 0 ) {
					e.CancelReason	= "Please enter the name of the class.";
				} else {
					// The class name must be dot-separated word segments that may contain dashes.
					// "Company.Product.Grid" and "My-Lib.Control" match, while "a..b", "a." and
					// ".a" are rejected.
					if ( !Regex.IsMatch(str, @"^\w[\-_\w]*(\.\w[\-_\w]*)*$", RegexOptions.IgnoreCase | RegexOptions.Singleline) ) {
						e.CancelReason	= "Invalid class name. Must be the fully qualified name of the type.";
					} 
				}
			}
		}

		private void _componentsCollection_GetValue(object sender, CollectionMapperEventArgs e) {
			// Handled is set for every property, so columns other than Component get no value from
			// the mapper.
			e.Handled	= true;
			if ( e.Property == "Component" ) {
				e.Value		= ((object[])e.RootInstance)[0];
				e.Handled	= true;
			}
		}

		/// <summary>
		/// Writes the edited name into the row's array. The license's class list is updated
		/// separately in AfterEdit.
		/// </summary>
		private void _componentsCollection_SetValue(object sender, CollectionMapperEventArgs e) {
			((object[])e.RootInstance)[0]		= e.Value as string;
			e.Handled							= true;
		}
		#endregion

		/// <summary>
		/// The remove and move commands are enabled whenever any node is selected. The editor,
		/// title and help pane are loaded only when exactly one node is selected.
		/// </summary>
		private void _limitList_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e) {
			DomApplication.Commands["LicenseRemoveLimit"].IsEnabled	= this._limitList.SelectedNodes.Count > 0;
			DomApplication.Commands["LicenseLimitMoveLeft"].IsEnabled	= this._limitList.SelectedNodes.Count > 0;
			DomApplication.Commands["LicenseLimitMoveRight"].IsEnabled	= this._limitList.SelectedNodes.Count > 0;

			if ( this._limitList.SelectedNodes.Count == 1 ) {
				//	*** First thing we check is for a LimitEditorAttribute on the class
				Limit	limit	= (this._limitList.SelectedNodes[0].Tag as Limit);
				LimitEditorAttribute	att = Attribute.GetCustomAttribute(limit.GetType(), typeof(LimitEditorAttribute)) as LimitEditorAttribute;

				LimitEditor	editor;
				if ( att != null ) {
					// Editors are cached and reused, keyed both by the attribute's type name and
					// by the editor's assembly-qualified name.
					editor	= _limitEditors[att.Type] as LimitEditor;
					if ( editor == null ) {
						try {
							// The type is looked up from the attribute's type name, with the
							// licensing assembly's name passed along. The editor is built with the
							// document editor as its only constructor argument.
							Type	type	= TypeHelper.FindType(att.Type, true, "ZaltaVex.Licensing.EldeVan.v3");
							editor	= Activator.CreateInstance(type, new object[] { Editor } ) as LimitEditor;
							_limitEditors[att.Type]	= editor;
							_limitEditors[editor.GetType().AssemblyQualifiedName]	= editor;
						} catch ( Exception ex ) {
							// If the editor type cannot be created, the exception is shown and no
							// editor is cached for it.
							MessageBoxEx.ShowException(ex);
						}
					}
				} else {
					if ( _defaultEditor == null ) 
						_defaultEditor		= new DefaultLimitEditor(Editor);
					editor	= _defaultEditor;
					_referenceTopic		= null;
				}

				//	*** See if the editor is already present
				if ( !_limitEditorHost.Controls.Contains(editor) ) {
					editor.Dock				= DockStyle.Fill;
					_limitEditorHost.Controls.Add(editor);

					// The new editor is added last, and older editors are removed from the front
					// until only it remains in the host.
					while ( _limitEditorHost.Controls.Count > 1 )
						_limitEditorHost.Controls.RemoveAt(0);
				}

				_limitTitleLabel.Text	= limit.Name;
				// The editor receives the shared ErrorTips and then the selected limit, and its
				// ReferenceHelp is read only after the limit has been assigned.
				editor.ErrorTips		= ErrorTips;
				editor.Limit			= limit;
				_referenceTopic			= editor.ReferenceHelp;
				// The editor's own reference topic wins, and the attribute's is used only when the
				// editor gives none.
				if ( _referenceTopic == null ) {
					if ( att != null ) {
						_referenceTopic		= att.ReferenceHelp;
					} else {
						_referenceTopic		= null;
					}
				}

				// Context help comes from the attribute first, then from the editor. Only when
				// neither gives any is a page built from the limit's name and description.
				if ( att != null && att.ContextHelp != null ) {
					_limitHelp.Navigate(att.ContextHelp);
					//	*** If the class has an attribute and specifies a context help URI in the tag it has 
					//	*** priority
					_openHelp.Tag		= att.ContextHelp;
					_openHelp.Enabled	= true;
				} else if ( editor.ContextHelp != null ) {
					_limitHelp.Navigate(editor.ContextHelp);
					//	*** The editor is always second, so use it if we don't have an attribute that provided help
					_openHelp.Tag		= editor.ContextHelp;
					_openHelp.Enabled	= true;
				} else {
					//	*** We don't have a help URL, but it could still be specified in the class attribute.

					StringBuilder	text	= new StringBuilder();
					// The limit's name and description are appended to the markup exactly as they
					// are.
					text.Append("html://<body style=\"border:none;font:messagebox\"><p><b>The " );
					text.Append(limit.Name);
					text.Append(" Limit</b></p><p>");
					text.Append(limit.Description);
					text.Append("</p>");

					// The reference link in the built page prefers the attribute's topic over the
					// editor's.
					_referenceTopic			= att == null || att.ReferenceHelp == null ? editor.ReferenceHelp : att.ReferenceHelp;

					if ( _referenceTopic != null ) {
						_openHelp.Enabled		= true;
						_openHelp.Tag			= _referenceTopic;
						text.Append("<p><a href='garrovel:DomApplication.ShowHelp( @\"");
						text.Append(_referenceTopic);
						text.Append("\", null )'>");
						text.Append(limit.Name);
						text.Append(" Limit Reference</a></p>");
					} else
						_openHelp.Enabled		= false;

					_limitHelp.Navigate(text.ToString());
				}
			} else {
				_limitTitleLabel.Text			= null;
				_limitEditorHost.Controls.Clear();
				// With no single limit selected, the title, editor and help pane are all cleared.
				_limitHelp.Navigate("about:blank");
			}
		}

		private void AddLimitClick(object sender, ZaltaVex.AppDom.v3.TargetElementEventArgs e) {
			if ( e.Target == this.Document && ActiveLicense != null ) {
				LimitTemplate	limitTem	= e.Element.Tag as LimitTemplate;

				if ( limitTem != null ) {
					// When the edition license carries a value under the template's name, an
					// edition notice is shown and no limit is added.
					SecureLicense	lic		= LicenseKey.AssertLicense(null);

					if ( lic.Values[limitTem.Name] != null ) {
						LicenseComponent.ShowEditionNotice(lic.Values[limitTem.Name], string.Format("use the {0} limit",limitTem.Name));
					} else {
						// Custom limits need their own edition check before they can be added.
						if ( limitTem.CustomLimit != null && !LicenseComponent.ConfirmEdition("customlimits", "add custom limits") )
							return;

						//	*** Check to see if our template hasn't been initialized
						if ( limitTem.Limit == null )
							limitTem.LoadCustomLimit(true);

						// If loading still leaves the template without a limit, nothing is added
						// and no message is shown.
						if ( limitTem.Limit == null ) 
							return;

						// The template limit is duplicated, so the added limit is never the
						// template's own instance.
						Limit	limit	= this.LicenseDocument.CreateDefaultLimit(this.LicenseDocument.DuplicateLimit(limitTem.Limit));
						// With no node selected the limit goes to the top level. Otherwise it
						// becomes a child of the first selected limit.
						if ( _limitList.SelectedNodes.Count == 0 ) {
							// Only the model is changed here. The tree node appears when the
							// change comes back through LicenseFile_Changed, which adds it
							// selected.
							ActiveLicense.Limits.Add(limit);
						} else {
							Limit	lim	= _limitList.SelectedNodes[0].Tag as Limit;
							lim.Limits.Add(limit);
						}
					}
				}
			}
		}

		private void RemoveLimitClick(object sender, ZaltaVex.AppDom.v3.TargetElementEventArgs e) {
			if ( e.Target == this.Document && ActiveLicense != null && this._limitList.SelectedNodes.Count > 0 ) {
				// Only the first selected node is removed, even when several are selected.
				Limit	limit	= _limitList.SelectedNodes[0].Tag as Limit;
				Infragistics.Win.UltraWinTree.UltraTreeNode	parent	= this._limitList.SelectedNodes[0].Parent;
				// A root node's limit belongs to the license. Any other limit belongs to its
				// parent node's limit.
				if ( parent == null )
					ActiveLicense.Limits.Remove(limit);
				else {
					(parent.Tag as Limit).Limits.Remove(limit);
				}
			}
		}

		private void MoveLimitRight(object sender, ZaltaVex.AppDom.v3.TargetElementEventArgs e) {
			if ( this._limitList.SelectedNodes.Count == 0 )
				return;

			//	*** Get the node and limit
			Infragistics.Win.UltraWinTree.UltraTreeNode	node	= this._limitList.SelectedNodes[0];
			Limit	limit	= node.Tag as Limit;

			// Moving right makes the limit a child of its previous sibling, so the first node in a
			// level has nowhere to go.
			if ( node.Index == 0 )
				return;

			//	*** Get it's new parent
			Infragistics.Win.UltraWinTree.UltraTreeNode	newParNode;
			// Example: siblings [A, B, C] with C selected make B the new parent. C is removed from
			// its collection and added as B's last child.
			if ( node.Parent == null ) 
				newParNode	= this._limitList.Nodes[node.Index - 1];
			else 
				newParNode	= node.Parent.Nodes[node.Index - 1];

			// The limit is still in its old collection here and not yet in the new one, so both
			// calls take their model-change path and the tree follows through LicenseFile_Changed.
			RemoveLimit(limit.ParentCollection, limit);
			// The limit is appended to the end of the new parent's children.
			AddLimit((newParNode.Tag as Limit).Limits, limit);
		}

		private void MoveLimitLeft(object sender, ZaltaVex.AppDom.v3.TargetElementEventArgs e) {
			if ( this._limitList.SelectedNodes.Count == 0 )
				return;

			//	*** Get the node and limit
			Infragistics.Win.UltraWinTree.UltraTreeNode	node		= this._limitList.SelectedNodes[0];
			Infragistics.Win.UltraWinTree.UltraTreeNode	parentNode	= node.Parent;
			Limit	limit		= node.Tag as Limit;

			//	*** Get its current parent
			if ( parentNode == null )
				return;

			// The limit is reinserted directly after its former parent, at the parent's own level.
			int		position	= parentNode.Index;

			RemoveLimit(limit.ParentCollection, limit);
			if ( parentNode.Parent == null ) 
				ActiveLicense.Limits.Insert(position + 1, limit);
			else {
				(parentNode.Parent.Tag as Limit).Limits.Insert(position + 1, limit);
			}
		}

		/// <summary>
		/// Any drag over the tree is accepted as a move, whatever data it carries.
		/// </summary>
		private void _limitList_DragOver(object sender, System.Windows.Forms.DragEventArgs e) {
			e.Effect	= DragDropEffects.Move;
		}

		/// <summary>
		/// The dragged limits are first taken out of their collections through RemoveLimitNodes and
		/// then inserted into the drop target's collection.
		/// </summary>
		private void _limitList_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			Infragistics.Win.UltraWinTree.SelectedNodesCollection nodes = e.Data.GetData(typeof(Infragistics.Win.UltraWinTree.SelectedNodesCollection)) as Infragistics.Win.UltraWinTree.SelectedNodesCollection;

			Infragistics.Win.UltraWinTree.UltraTreeNode[]	newNodes	= RemoveLimitNodes(nodes);

			if ( newNodes == null || newNodes.Length == 0 )
				return;

			Infragistics.Win.UltraWinTree.UltraTreeNode	dest = _limitList.GetNodeFromPoint(_limitList.PointToClient(new Point(e.X, e.Y)));

			LimitCollection		limits;
			int					position	= 0;

			// Example: dropping onto the limit at index 2 of its collection inserts each dragged
			// limit at index 3, right after the target. The index is read after the dragged limits
			// have been removed.
			if ( dest != null ) {
				Limit	l	= dest.Tag as Limit;
				position = l.ParentCollection.IndexOf(l);
				limits	= l.ParentCollection;
			} else {
				limits	= this.ActiveLicense.Limits;
				// With no node under the drop point, position + 1 equals Count, so the dropped
				// limits go to the end of the license's top-level limits.
				position = (limits.Count) - 1;
			}

			foreach ( Infragistics.Win.UltraWinTree.UltraTreeNode n in newNodes ) {
				Limit	l		= n.Tag as Limit;
				// Every node is inserted at the same index, position + 1. Each one therefore lands
				// in front of the ones inserted before it, and the dropped limits end up in
				// reverse order.
				limits.Insert(position + 1, l);
			}
		}

		/// <summary>
		/// The drag carries the tree's live SelectedNodes collection, and both drop handlers read
		/// it back by that type.
		/// </summary>
		private void _limitList_SelectionDragStart(object sender, System.EventArgs e) {
			_limitList.DoDragDrop(_limitList.SelectedNodes, DragDropEffects.Move);
		}

		private void _limitList_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			Infragistics.Win.UltraWinTree.UltraTreeNode	node			= _limitList.GetNodeFromPoint(e.X, e.Y);
			if ( node == null ) {
				// Clicking empty space clears the selection, so added limits go to the top level.
				_limitList.SelectedNodes.Clear();
				return;
			}

			if ( e.Button == MouseButtons.Right ) {
				// A right click selects the node under the pointer, so the context menu commands
				// act on it.
				node.Selected	= true;
			}
		}

		/// <summary>
		/// Limits dropped on the delete target are removed without the confirmation that the Delete
		/// key asks for.
		/// </summary>
		private void _deleteLimit_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			Infragistics.Win.UltraWinTree.SelectedNodesCollection nodes = e.Data.GetData(typeof(Infragistics.Win.UltraWinTree.SelectedNodesCollection)) as Infragistics.Win.UltraWinTree.SelectedNodesCollection;
			RemoveLimitNodes(nodes);
		}

		private void _deleteLimit_DragOver(object sender, System.Windows.Forms.DragEventArgs e) {
			e.Effect	= DragDropEffects.Move;
		}

		/// <summary>
		/// The delete button also removes the selected limits without asking for confirmation.
		/// </summary>
		private void _deleteLimit_Click(object sender, System.EventArgs e) {
			RemoveLimitNodes(this._limitList.SelectedNodes);
		}

		private Infragistics.Win.UltraWinTree.UltraTreeNode[] RemoveLimitNodes(Infragistics.Win.UltraWinTree.SelectedNodesCollection nodes) {
			if ( nodes == null || nodes.Count == 0 )
				return null;

			// The nodes are copied into an array first because removing limits changes the tree's
			// selection while the loop is still running.
			Infragistics.Win.UltraWinTree.UltraTreeNode[]	temp	= new Infragistics.Win.UltraWinTree.UltraTreeNode[nodes.Count];
			nodes.CopyTo(temp, 0);

			foreach ( Infragistics.Win.UltraWinTree.UltraTreeNode n in temp ) {
				Limit	l			= n.Tag as Limit;
				// Each limit is removed from its own parent collection, so a selection that spans
				// several levels is handled one node at a time.
				RemoveLimit(l.ParentCollection, l);
			}

			// The removed nodes are returned so a drag-drop can reinsert their limits somewhere
			// else.
			return temp;
		}

		/// <summary>
		/// The limit goes under the first selected node, or to the top level when no node is
		/// selected. It is a default copy of the chosen limit, and AddLimit is called with select
		/// set to true.
		/// </summary>
		private void AddNewLimitClick(object sender, ZaltaVex.AppDom.v3.TargetElementEventArgs e) {
			if ( e.Target == this.Document && ActiveLicense != null ) {
				using ( AddLimitForm alf = new AddLimitForm() )  {
					if ( alf.ShowDialog(this) == DialogResult.OK ) {
						LimitCollection		limits	= _limitList.SelectedNodes.Count > 0 ? (_limitList.SelectedNodes[0].Tag as Limit).Limits : ActiveLicense.Limits;
						AddLimit(limits, this.LicenseDocument.CreateDefaultLimit(this.LicenseDocument.DuplicateLimit(alf.SelectedLimit)), true);
					}
				}
			}
		}

		private void AddNewCustomLimitClick(object sender, ZaltaVex.AppDom.v3.TargetElementEventArgs e) {
			// The template returned here may be null, and so may its limit. When both are present,
			// a default copy of the limit is placed as AddNewLimitClick places one.
			LimitTemplate	limitTem		= LicenseComponent.Instance.RegisterCustomLimit(null);
			if ( limitTem != null ) {
				LimitCollection		limits	= _limitList.SelectedNodes.Count > 0 ? (_limitList.SelectedNodes[0].Tag as Limit).Limits : ActiveLicense.Limits;
				if ( limitTem.Limit != null ) {
					AddLimit(limits, this.LicenseDocument.CreateDefaultLimit(this.LicenseDocument.DuplicateLimit(limitTem.Limit)), true);
				}
			}
		}

		private void _limitList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if ( e.KeyData == Keys.Delete ) {
				Infragistics.Win.UltraWinTree.SelectedNodesCollection nodes = this._limitList.SelectedNodes;
				// The delete key removes limits only after the user confirms.
				if ( nodes.Count > 0 && Confirm("DeleteLimits", "You will lose all changes to the limits. Continue?") ) 
					RemoveLimitNodes(nodes);
			}
		}

		private void _openHelp_Click(object sender, System.EventArgs e) {
			string	path	= _openHelp.Tag as string;
			if ( path != null ) {
				// The "?context" marker used for the embedded help pane is stripped before the
				// topic opens in the full help window.
				path			= path.Replace("?context", "");
				DomApplication.ShowHelp( path, Editor);
			}
		}

		private void AdvancedLicenseEditorControl_Load(object sender, System.EventArgs e) {
		}

		#region Generated component Code
		/// <summary>
		/// Designer container. It owns the image list and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Grid bound to _licenseCollection. Its rows hold wrapper objects that are unwrapped
		/// through GetRealObject.
		/// </summary>
		private ZaltaVex.AppDom.v3.Grid _licenseList;
		private Elrora.Shared.CollapsibleSplitter _splitter;
		/// <summary>
		/// Presents the file's licenses to the grid as DataChangeWrapper rows with five mapped
		/// columns.
		/// </summary>
		private Elrora.Shared.CollectionMapper _licenseCollection;
		/// <summary>
		/// Hidden in the designer and shown only when a license that is not encrypted is selected.
		/// </summary>
		private System.Windows.Forms.TabControl _tabs;
		private Elrora.Shared.BufferedTabPage _generalPage;
		private Elrora.Shared.BufferedTabPage _limitsPage;
		private System.Windows.Forms.GroupBox _commentsGroup;
		private System.Windows.Forms.TextBox _comments;
		private Elrora.Shared.SkinnedPanel _unlockBySerialGroup;
		private System.Windows.Forms.CheckBox _unlockBySerialOption;
		private System.Windows.Forms.GroupBox _serialSeedGroup;
		private System.Windows.Forms.Label _serialStepLabel;
		private System.Windows.Forms.Label _serialMaxLabel;
		private System.Windows.Forms.Label _serialMinLabel;
		private System.Windows.Forms.NumericUpDown _serialStepText;
		private System.Windows.Forms.NumericUpDown _serialMaxText;
		private Elrora.Shared.SkinnedButton _serialFlags;
		private Elrora.Shared.SkinnedButton _serialCharacterSet;
		private System.Windows.Forms.ComboBox _serialAlgorithmSelect;
		private System.Windows.Forms.Label _serialAlgorithmLabel;
		private System.Windows.Forms.GroupBox _generalGroup;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _eulaText;
		private System.Windows.Forms.Label _eulaUrlLabel;
		private System.Windows.Forms.Label _requireAdminLabel;
		private System.Windows.Forms.CheckBox _requestCredentialsOption;
		private System.Windows.Forms.ComboBox _requireAdminSelect;
		private System.Windows.Forms.TabControl _valueTabs;
		private Elrora.Shared.BufferedTabPage _classesPage;
		private ZaltaVex.AppDom.v3.Grid _componentsList;
		private Elrora.Shared.BufferedTabPage _valuesPage;
		private Elrora.Shared.BufferedTabPage _metaValuesPage;
		/// <summary>
		/// Maps each class name, held in a one-element object array, to the single Component
		/// column.
		/// </summary>
		private Elrora.Shared.CollectionMapper _componentsCollection;
		private Elrora.Shared.BufferedPanel _commentsPanel;
		private Elrora.Shared.SkinnedPanel _limitsPanel;
		private Elrora.Shared.BufferedTabPage _regInfoPage;
		private NumericUpDown _serialMinText;
		private ValuesCollectionEditor _valuesEditor;
		private ValuesCollectionEditor _metaValuesEditor;
		private ValuesCollectionEditor _regInfoEditor;
		/// <summary>
		/// Binds the general-page controls to properties of the selected license, validating each
		/// change by default.
		/// </summary>
		private Elrora.Shared.ObjectMapper _licenseMapper;
		/// <summary>
		/// Tree whose node Tags hold Limit objects. Node nesting follows each limit's Limits
		/// collection.
		/// </summary>
		private Infragistics.Win.UltraWinTree.UltraTree _limitList;
		private ImageList _images;
		private Elrora.Shared.ShadowPanel _limitEditorPanel;
		/// <summary>
		/// Holds the limit editor being shown. After each AfterSelect it contains either exactly
		/// one control or none.
		/// </summary>
		private System.Windows.Forms.Panel _limitEditorHost;
		private Elrora.Shared.GradientPanel _limitHeader;
		private Elrora.Shared.ShadowLabel _limitTitleLabel;
		private Elrora.Shared.CollapsibleSplitter _limitHelpSplitter;
		private Elrora.Shared.ShadowPanel _licenseShadowPanel;
		private System.Windows.Forms.Panel _limitHelpHost;
		/// <summary>
		/// Embedded browser for limit help. Its handle is registered with ErrorTips once it has
		/// been created.
		/// </summary>
		private Elrora.Shared.SmallIe _limitHelp;
		private Elrora.Shared.ShadowLabel _customAlgorithms;
		private Elrora.Shared.ShadowLabel _headerLabel;
		private CheckBox _disableTipsOption;
		private Elrora.Shared.StyledGradientPanel _generalPropertiesGradient;
		private Elrora.Shared.StyledGradientPanel _limitsGradient;
		private Elrora.Shared.GradientPanel _headerPanel;
		private CheckBox _disallowImpersonation;
		/// <summary>
		/// Its Tag carries the help path that _openHelp_Click opens.
		/// </summary>
		private Elrora.Shared.SkinnedButton _openHelp;
		private CheckBox _hardFailureOnFormShown;

		/// <summary>
		/// Disposes the designer container, which holds the image list, and then lets the base
		/// class dispose the child controls.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if ( disposing && components != null )
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: creates the controls, binds the grids to their collection mappers,
		/// maps general-page controls to license properties through _licenseMapper and wires the
		/// event handlers above.
		/// </summary>
		private void InitializeComponent() {
			this.components				= new System.ComponentModel.Container();
			Infragistics.Win.UltraWinGrid.UltraGridBand	ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_licenseCollection", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn	ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type");
			Infragistics.Win.UltraWinGrid.UltraGridColumn	ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SerialNumberInfo.Prefix");
			Infragistics.Win.UltraWinGrid.UltraGridColumn	ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SerialNumber");
			Infragistics.Win.UltraWinGrid.UltraGridColumn	ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LicenseId");
			Infragistics.Win.UltraWinGrid.UltraGridColumn	ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("KeyName");
			Elrora.Shared.PowerTip.PowerTipInfo			powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
			Elrora.Shared.PowerTip.PowerTipInfo			powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
			Elrora.Shared.PowerTip.PowerTipInfo			powerTipInfo3 = new Elrora.Shared.PowerTip.PowerTipInfo();
			Infragistics.Win.UltraWinGrid.UltraGridBand	ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_componentsCollection", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn	ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Component");
			Infragistics.Win.Appearance					appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance4 = new Infragistics.Win.Appearance();
			Elrora.Shared.CollectionMapper.MappedProperty	mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo1 = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo2 = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo3 = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo4 = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo5 = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo6 = new Elrora.Shared.ObjectMapper.MapInfo();
			Infragistics.Win.UltraWinEditors.EditorButton	editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton("Edit");
			Infragistics.Win.Appearance					appearance5 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedLicenseEditorControl));
			Infragistics.Win.UltraWinEditors.EditorButton	editorButton2 = new Infragistics.Win.UltraWinEditors.EditorButton("Preview");
			Infragistics.Win.Appearance					appearance6 = new Infragistics.Win.Appearance();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo7 = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo8 = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo9 = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo10 = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo			mapInfo11 = new Elrora.Shared.ObjectMapper.MapInfo();
			Infragistics.Win.UltraWinGrid.UltraGridBand	ultraGridBand3 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn	ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name");
			Infragistics.Win.UltraWinGrid.UltraGridColumn	ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Value");
			Infragistics.Win.Appearance					appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance					appearance18 = new Infragistics.Win.Appearance();
			Elrora.Shared.CollectionMapper.MappedProperty	mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty	mappedProperty3 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty	mappedProperty4 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty	mappedProperty5 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty	mappedProperty6 = new Elrora.Shared.CollectionMapper.MappedProperty();

			_licenseList			= new ZaltaVex.AppDom.v3.Grid();
			_limitList				= new Infragistics.Win.UltraWinTree.UltraTree();
			_openHelp				= new Elrora.Shared.SkinnedButton();
			_componentsList			= new ZaltaVex.AppDom.v3.Grid();
			_componentsCollection	= new Elrora.Shared.CollectionMapper();
			_serialFlags			= new Elrora.Shared.SkinnedButton();
			_serialCharacterSet		= new Elrora.Shared.SkinnedButton();
			_serialAlgorithmSelect	= new System.Windows.Forms.ComboBox();
			_serialStepText			= new System.Windows.Forms.NumericUpDown();
			_serialMinText			= new System.Windows.Forms.NumericUpDown();
			_serialMaxText			= new System.Windows.Forms.NumericUpDown();
			_requestCredentialsOption	= new System.Windows.Forms.CheckBox();
			_requireAdminSelect		= new System.Windows.Forms.ComboBox();
			_eulaText				= new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			_customAlgorithms		= new Elrora.Shared.ShadowLabel();
			_unlockBySerialOption	= new System.Windows.Forms.CheckBox();
			_comments				= new System.Windows.Forms.TextBox();
			_valueTabs				= new System.Windows.Forms.TabControl();
			_valuesPage				= new Elrora.Shared.BufferedTabPage();
			_metaValuesPage			= new Elrora.Shared.BufferedTabPage();
			_regInfoPage			= new Elrora.Shared.BufferedTabPage();
			_classesPage			= new Elrora.Shared.BufferedTabPage();
			_licenseShadowPanel		= new Elrora.Shared.ShadowPanel();
			_tabs					= new System.Windows.Forms.TabControl();
			_generalPage			= new Elrora.Shared.BufferedTabPage();
			_generalPropertiesGradient	= new Elrora.Shared.StyledGradientPanel();
			_unlockBySerialGroup	= new Elrora.Shared.SkinnedPanel();
			_serialSeedGroup		= new System.Windows.Forms.GroupBox();
			_serialStepLabel		= new System.Windows.Forms.Label();
			_serialMaxLabel			= new System.Windows.Forms.Label();
			_serialMinLabel			= new System.Windows.Forms.Label();
			_serialAlgorithmLabel	= new System.Windows.Forms.Label();
			_generalGroup			= new System.Windows.Forms.GroupBox();
			_hardFailureOnFormShown	= new System.Windows.Forms.CheckBox();
			_disallowImpersonation	= new System.Windows.Forms.CheckBox();
			_requireAdminLabel		= new System.Windows.Forms.Label();
			_eulaUrlLabel			= new System.Windows.Forms.Label();
			_commentsGroup			= new System.Windows.Forms.GroupBox();
			_commentsPanel			= new Elrora.Shared.BufferedPanel();
			_limitsPage				= new Elrora.Shared.BufferedTabPage();
			_limitsGradient			= new Elrora.Shared.StyledGradientPanel();
			_limitEditorPanel		= new Elrora.Shared.ShadowPanel();
			_limitEditorHost		= new System.Windows.Forms.Panel();
			_limitHelpSplitter		= new Elrora.Shared.CollapsibleSplitter();
			_limitHelpHost			= new System.Windows.Forms.Panel();
			_limitHelp				= new Elrora.Shared.SmallIe();
			_limitHeader			= new Elrora.Shared.GradientPanel();
			_limitTitleLabel		= new Elrora.Shared.ShadowLabel();
			_limitsPanel			= new Elrora.Shared.SkinnedPanel();
			_images					= new System.Windows.Forms.ImageList(this.components);
			_splitter				= new Elrora.Shared.CollapsibleSplitter();
			_headerPanel			= new Elrora.Shared.GradientPanel();
			_headerLabel			= new Elrora.Shared.ShadowLabel();
			_disableTipsOption		= new System.Windows.Forms.CheckBox();
			_valuesEditor			= new ValuesCollectionEditor();
			_metaValuesEditor		= new ValuesCollectionEditor();
			_regInfoEditor			= new ValuesCollectionEditor();
			_licenseCollection		= new Elrora.Shared.CollectionMapper();
			_licenseMapper			= new Elrora.Shared.ObjectMapper();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._licenseList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._limitList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._componentsList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._componentsCollection)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._serialStepText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._serialMinText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._serialMaxText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._eulaText)).BeginInit();
			this._valueTabs.SuspendLayout();
			this._valuesPage.SuspendLayout();
			this._metaValuesPage.SuspendLayout();
			this._regInfoPage.SuspendLayout();
			this._classesPage.SuspendLayout();
			this._tabs.SuspendLayout();
			this._generalPage.SuspendLayout();
			this._generalPropertiesGradient.SuspendLayout();
			this._unlockBySerialGroup.SuspendLayout();
			this._serialSeedGroup.SuspendLayout();
			this._generalGroup.SuspendLayout();
			this._commentsGroup.SuspendLayout();
			this._commentsPanel.SuspendLayout();
			this._limitsPage.SuspendLayout();
			this._limitsGradient.SuspendLayout();
			this._limitEditorPanel.SuspendLayout();
			this._limitHelpHost.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._limitHelp)).BeginInit();
			this._limitHeader.SuspendLayout();
			this._limitsPanel.SuspendLayout();
			this._headerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._valuesEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._metaValuesEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._regInfoEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._licenseCollection)).BeginInit();
			this.SuspendLayout();
			// 
			// _licenseList
			// 
			this._licenseList.AllowDrop					= true;
			this._licenseList.AutoDelete				= true;
			this._licenseList.DataSource				= this._licenseCollection;
			ultraGridColumn2.Header.VisiblePosition		= 0;
			ultraGridColumn2.Width						= 194;
			ultraGridColumn3.Header.VisiblePosition		= 1;
			ultraGridColumn3.Width						= 117;
			ultraGridColumn4.Header.VisiblePosition		= 2;
			ultraGridColumn4.Width						= 198;
			ultraGridColumn5.Header.VisiblePosition		= 3;
			ultraGridColumn5.Width						= 130;
			ultraGridColumn6.Header.VisiblePosition		= 4;
			ultraGridColumn6.Width						= 178;
			ultraGridBand2.Columns.AddRange(new object[] {
			ultraGridColumn2,
			ultraGridColumn3,
			ultraGridColumn4,
			ultraGridColumn5,
			ultraGridColumn6});
			this._licenseList.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
			this._licenseList.DisplayLayout.Override.TemplateAddRowPrompt = "New License...";
			this._licenseList.Dock						= System.Windows.Forms.DockStyle.Top;
			this._licenseList.F2ToEdit					= true;
			this._licenseList.Location					= new System.Drawing.Point(0, 32);
			this._licenseList.Name						= "_licenseList";
			this._licenseList.NewPrompt					= "New License...";
			powerTipInfo1.Control						= this._licenseList;
			powerTipInfo1.Hint							= null;
			powerTipInfo1.Tip							= "Collection of licenses in the license file. Generally each license represents a d" +
				"ifferent edition of the product such as Trial, Professional or Enterprise.";
			this.InfoTip.SetPowerTip(this._licenseList, powerTipInfo1);
			this._licenseList.Size						= new System.Drawing.Size(885, 111);
			this._licenseList.TabIndex					= 0;
			this._licenseList.ClickCellButton			+= new Infragistics.Win.UltraWinGrid.CellEventHandler(this._licenseList_ClickCellButton);
			this._licenseList.SelectionDrag				+= new System.ComponentModel.CancelEventHandler(this._licenseList_SelectionDrag);
			this._licenseList.InitializeLayout			+= new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._licenseList_InitializeLayout);
			this._licenseList.DragOver					+= new System.Windows.Forms.DragEventHandler(this._licenseList_DragOver);
			this._licenseList.AfterRowActivate			+= new System.EventHandler(this._licenseList_AfterRowActivate);
			this._licenseList.InitializeRow				+= new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._licenseList_InitializeRow);
			this._licenseList.DragDrop					+= new System.Windows.Forms.DragEventHandler(this._licenseList_DragDrop);
			// 
			// _limitList
			// 
			this._limitList.AllowAutoDragScrolling		= false;
			this._limitList.AllowDrop					= true;
			this._limitList.Anchor						= ( (System.Windows.Forms.AnchorStyles) ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right) ) );
			this._limitList.HideSelection				= false;
			this._limitList.ImageTransparentColor		= System.Drawing.Color.Transparent;
			this._limitList.Location					= new System.Drawing.Point(17, 34);
			this._limitList.Name						= "_limitList";
			this._limitList.NodeConnectorColor			= System.Drawing.SystemColors.ControlDark;
			powerTipInfo2.Control						= this._limitList;
			powerTipInfo2.Hint							= null;
			powerTipInfo2.Tip							= "Collection of limits to enforce on the license.";
			this.InfoTip.SetPowerTip(this._limitList, powerTipInfo2);
			this._limitList.Size						= new System.Drawing.Size(214, 348);
			this._limitList.TabIndex					= 0;
			this._limitList.AfterSelect					+= new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this._limitList_AfterSelect);
			this._limitList.SelectionDragStart			+= new System.EventHandler(this._limitList_SelectionDragStart);
			this._limitList.MouseDown					+= new System.Windows.Forms.MouseEventHandler(this._limitList_MouseDown);
			this._limitList.KeyDown						+= new System.Windows.Forms.KeyEventHandler(this._limitList_KeyDown);
			this._limitList.DragOver					+= new System.Windows.Forms.DragEventHandler(this._limitList_DragOver);
			this._limitList.DragDrop					+= new System.Windows.Forms.DragEventHandler(this._limitList_DragDrop);
			// 
			// _openHelp
			// 
			this._openHelp.Anchor						= ( (System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right) ) );
			this._openHelp.FlatStyle					= System.Windows.Forms.FlatStyle.Flat;
			this._openHelp.Location						= new System.Drawing.Point(488, 2);
			this._openHelp.Name							= "_openHelp";
			powerTipInfo3.Control						= this._openHelp;
			powerTipInfo3.Hint							= null;
			powerTipInfo3.Tip							= "Opens the context sensitive help in a new window.";
			this.InfoTip.SetPowerTip(this._openHelp, powerTipInfo3);
			this._openHelp.ShouldDrawFocus				= false;
			this._openHelp.Size							= new System.Drawing.Size(101, 25);
			this._openHelp.TabIndex						= 5;
			this._openHelp.Text							= "Open Help";
			this._openHelp.UseVisualStyleBackColor		= true;
			this._openHelp.Click						+= new System.EventHandler(this._openHelp_Click);
			// 
			// _componentsList
			// 
			this._componentsList.AutoDelete				= true;
			this._componentsList.DataSource				= this._componentsCollection;
			ultraGridColumn1.Header.VisiblePosition		= 0;
			ultraGridBand1.Columns.AddRange(new object[] {
			ultraGridColumn1});
			this._componentsList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			appearance1.BackColor						= System.Drawing.SystemColors.Window;
			this._componentsList.DisplayLayout.Override.ActiveCellAppearance = appearance1;
			appearance2.BackColor						= System.Drawing.Color.FromArgb(((int) (((byte) (10)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance2.BackColor2						= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance2.BorderColor						= System.Drawing.Color.FromArgb(((int) (((byte) (80)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			this._componentsList.DisplayLayout.Override.ActiveRowAppearance	= appearance2;
			appearance3.BackColor						= System.Drawing.SystemColors.Window;
			this._componentsList.DisplayLayout.Override.SelectedCellAppearance = appearance3;
			appearance4.BackColor						= System.Drawing.Color.FromArgb(((int) (((byte) (10)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance4.BackColor2						= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance4.BorderColor						= System.Drawing.Color.FromArgb(((int) (((byte) (80)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			this._componentsList.DisplayLayout.Override.SelectedRowAppearance	= appearance4;
			this._componentsList.DisplayLayout.Override.TemplateAddRowPrompt = "New Component...";
			this._componentsList.Dock					= System.Windows.Forms.DockStyle.Fill;
			this._componentsList.Location				= new System.Drawing.Point(0, 0);
			this._componentsList.Name					= "_componentsList";
			this._componentsList.NewPrompt				= "New Component...";
			this._componentsList.Size					= new System.Drawing.Size(453, 139);
			this._componentsList.TabIndex				= 0;
			// 
			// _componentsCollection
			// 
			this._componentsCollection.CollectionType	= typeof(string);
			this._componentsCollection.Name				= "_componentsCollection";
			mappedProperty1.Name						= "Component";
			mappedProperty1.VirtualType					= "System.String";
			this._componentsCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
			mappedProperty1});
			this._componentsCollection.WrapperType		= typeof(Elrora.Shared.GenericDataChangeWrapper);
			this._componentsCollection.BeforeAddNew		+= new Elrora.Shared.CollectionMapperEventHandler(this._componentsCollection_BeforeAddNew);
			this._componentsCollection.Validate			+= new Elrora.Shared.CollectionMapperEventHandler(this._componentsCollection_Validate);
			this._componentsCollection.AfterEdit		+= new Elrora.Shared.CollectionMapperEventHandler(this._componentsCollection_AfterEdit);
			this._componentsCollection.GetValue			+= new Elrora.Shared.CollectionMapperEventHandler(this._componentsCollection_GetValue);
			this._componentsCollection.SetValue			+= new Elrora.Shared.CollectionMapperEventHandler(this._componentsCollection_SetValue);
			this._componentsCollection.BeforeEdit		+= new Elrora.Shared.CollectionMapperEventHandler(this._componentsCollection_BeforeEdit);
			this._componentsCollection.AfterAddNew		+= new Elrora.Shared.CollectionMapperEventHandler(this._componentsCollection_AfterAddNew);
			this._componentsCollection.AfterRemove		+= new Elrora.Shared.CollectionMapperEventHandler(this._componentsCollection_AfterRemove);
			// 
			// _serialFlags
			// 
			this._serialFlags.Enabled					= false;
			this._serialFlags.Location					= new System.Drawing.Point(253, 45);
			this._serialFlags.Name						= "_serialFlags";
			this._serialFlags.Size						= new System.Drawing.Size(122, 25);
			this._serialFlags.TabIndex					= 4;
			this._serialFlags.Text						= "Flags..";
			this._serialFlags.UseVisualStyleBackColor	= true;
			this._serialFlags.Click						+= new System.EventHandler(this._serialFlags_Click);
			// 
			// _serialCharacterSet
			// 
			this._serialCharacterSet.Enabled			= false;
			this._serialCharacterSet.Location			= new System.Drawing.Point(253, 76);
			this._serialCharacterSet.Name				= "_serialCharacterSet";
			this._serialCharacterSet.Size				= new System.Drawing.Size(122, 25);
			this._serialCharacterSet.TabIndex			= 5;
			this._serialCharacterSet.Text				= "Character Set...";
			this._serialCharacterSet.UseVisualStyleBackColor = true;
			this._serialCharacterSet.Click				+= new System.EventHandler(this._serialCharacterSet_Click);
			// 
			// _serialAlgorithmSelect
			// 
			this._serialAlgorithmSelect.DropDownStyle	= System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._serialAlgorithmSelect.Enabled			= false;
			this._serialAlgorithmSelect.FormattingEnabled = true;
			this._serialAlgorithmSelect.Items.AddRange(new object[] {
			"Default",
			"Custom 1",
			"Custom 2",
			"Custom 3",
			"Custom 4",
			"Serial Number",
			"Activation Code",
			"Simple",
			"Basic",
			"Advanced"});
			this._serialAlgorithmSelect.Location		= new System.Drawing.Point(117, 120);
			this._serialAlgorithmSelect.Name			= "_serialAlgorithmSelect";
			mapInfo1.ControlProperty					= "SelectedIndex";
			mapInfo1.SourceProperty						= "SerialNumberInfo.Algorithm";
			this._licenseMapper.SetObjectMapping(this._serialAlgorithmSelect, mapInfo1);
			this._serialAlgorithmSelect.Size			= new System.Drawing.Size(130, 21);
			this._serialAlgorithmSelect.TabIndex		= 3;
			// 
			// _serialStepText
			// 
			this._serialStepText.Location				= new System.Drawing.Point(164, 39);
			this._serialStepText.Maximum				= new decimal(new int[] {
			-1,
			0,
			0,
			0});
			this._serialStepText.Name					= "_serialStepText";
			mapInfo2.SourceProperty						= "SerialNumberInfo.Step";
			this._licenseMapper.SetObjectMapping(this._serialStepText, mapInfo2);
			this._serialStepText.Size					= new System.Drawing.Size(51, 20);
			this._serialStepText.TabIndex				= 5;
			// 
			// _serialMinText
			// 
			this._serialMinText.Location				= new System.Drawing.Point(12, 40);
			this._serialMinText.Maximum					= new decimal(new int[] {
			16777215,
			0,
			0,
			0});
			this._serialMinText.Name					= "_serialMinText";
			mapInfo3.SourceProperty						= "SerialNumberInfo.MinSeed";
			this._licenseMapper.SetObjectMapping(this._serialMinText, mapInfo3);
			this._serialMinText.Size					= new System.Drawing.Size(70, 20);
			this._serialMinText.TabIndex				= 1;
			this._serialMinText.Value					= new decimal(new int[] {
			16777215,
			0,
			0,
			0});
			// 
			// _serialMaxText
			// 
			this._serialMaxText.Location				= new System.Drawing.Point(88, 39);
			this._serialMaxText.Maximum					= new decimal(new int[] {
			16777215,
			0,
			0,
			0});
			this._serialMaxText.Name					= "_serialMaxText";
			mapInfo4.SourceProperty						= "SerialNumberInfo.MaxSeed";
			this._licenseMapper.SetObjectMapping(this._serialMaxText, mapInfo4);
			this._serialMaxText.Size					= new System.Drawing.Size(70, 20);
			this._serialMaxText.TabIndex				= 3;
			this._serialMaxText.Value					= new decimal(new int[] {
			16777215,
			0,
			0,
			0});
			// 
			// _requestCredentialsOption
			// 
			this._requestCredentialsOption.AutoSize					= true;
			this._requestCredentialsOption.Location					= new System.Drawing.Point(313, 54);
			this._requestCredentialsOption.Name						= "_requestCredentialsOption";
			mapInfo5.ControlProperty								= "Checked";
			mapInfo5.SourceProperty									= "DemandAuthenticationForWeb";
			this._licenseMapper.SetObjectMapping(this._requestCredentialsOption, mapInfo5);
			this._requestCredentialsOption.Size						= new System.Drawing.Size(180, 17);
			this._requestCredentialsOption.TabIndex					= 4;
			this._requestCredentialsOption.Text						= "Request credentials in ASP.NET";
			this._requestCredentialsOption.UseVisualStyleBackColor	= true;
			// 
			// _requireAdminSelect
			// 
			this._requireAdminSelect.DropDownStyle	= System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._requireAdminSelect.FormattingEnabled = true;
			this._requireAdminSelect.Items.AddRange(new object[] {
			"No",
			"Yes, No ASP.NET",
			"All"});
			this._requireAdminSelect.Location		= new System.Drawing.Point(186, 50);
			this._requireAdminSelect.Name			= "_requireAdminSelect";
			mapInfo6.ControlProperty				= "SelectedIndex";
			mapInfo6.SourceProperty					= "RequireAdminOnFirstRun";
			this._licenseMapper.SetObjectMapping(this._requireAdminSelect, mapInfo6);
			this._requireAdminSelect.Size			= new System.Drawing.Size(121, 21);
			this._requireAdminSelect.TabIndex		= 3;
			// 
			// _eulaText
			// 
			this._eulaText.Anchor					= ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right) ) );
			appearance5.Image						= ( (object) ( resources.GetObject("appearance5.Image") ) );
			editorButton1.Appearance				= appearance5;
			editorButton1.Key						= "Edit";
			editorButton1.Text						= "";
			editorButton1.Width						= 24;
			appearance6.Image						= ( (object) ( resources.GetObject("appearance6.Image") ) );
			editorButton2.Appearance				= appearance6;
			editorButton2.Key						= "Preview";
			editorButton2.Width						= 24;
			this._eulaText.ButtonsLeft.Add(editorButton1);
			this._eulaText.ButtonsLeft.Add(editorButton2);
			this._eulaText.Location					= new System.Drawing.Point(187, 22);
			this._eulaText.Name						= "_eulaText";
			mapInfo7.SourceProperty					= "EulaAddress";
			this._licenseMapper.SetObjectMapping(this._eulaText, mapInfo7);
			this._eulaText.Size						= new System.Drawing.Size(654, 21);
			this._eulaText.TabIndex					= 1;
			this._eulaText.WordWrap					= false;
			this._eulaText.EditorButtonClick		+= new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._eulaText_EditorButtonClick);
			// 
			// _customAlgorithms
			// 
			this._customAlgorithms.Cursor			= System.Windows.Forms.Cursors.Hand;
			this._customAlgorithms.Image			= ( (System.Drawing.Image) ( resources.GetObject("_customAlgorithms.Image") ) );
			this._customAlgorithms.Location			= new System.Drawing.Point(253, 118);
			this._customAlgorithms.Name				= "_customAlgorithms";
			this._customAlgorithms.Size				= new System.Drawing.Size(122, 24);
			this._customAlgorithms.TabIndex			= 6;
			this._customAlgorithms.Text				= "Custom algorithms";
			this._customAlgorithms.TextAlign		= System.Drawing.ContentAlignment.MiddleLeft;
			this._customAlgorithms.Url				= "#";
			this._customAlgorithms.Click			+= new System.EventHandler(this._customAlgorithms_Click);
			// 
			// _unlockBySerialOption
			// 
			this._unlockBySerialOption.AutoSize		= true;
			this._unlockBySerialOption.Location		= new System.Drawing.Point(15, 12);
			this._unlockBySerialOption.Name			= "_unlockBySerialOption";
			mapInfo8.ControlProperty				= "Checked";
			mapInfo8.SourceProperty					= "CanUnlockBySerial";
			this._licenseMapper.SetObjectMapping(this._unlockBySerialOption, mapInfo8);
			this._unlockBySerialOption.Size			= new System.Drawing.Size(210, 17);
			this._unlockBySerialOption.TabIndex		= 0;
			this._unlockBySerialOption.Text			= "Unlock the license with a serial number";
			this._unlockBySerialOption.UseVisualStyleBackColor = true;
			this._unlockBySerialOption.CheckedChanged += new System.EventHandler(this._unlockBySerialOption_CheckedChanged);
			// 
			// _comments
			// 
			this._comments.Dock						= System.Windows.Forms.DockStyle.Fill;
			this._comments.Location					= new System.Drawing.Point(0, 0);
			this._comments.Multiline				= true;
			this._comments.Name						= "_comments";
			mapInfo9.SourceProperty					= "Comments";
			this._licenseMapper.SetObjectMapping(this._comments, mapInfo9);
			this._comments.ScrollBars				= System.Windows.Forms.ScrollBars.Both;
			this._comments.Size						= new System.Drawing.Size(840, 53);
			this._comments.TabIndex					= 0;
			// 
			// _valueTabs
			// 
			this._valueTabs.Anchor					= ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right) ) );
			this._valueTabs.Controls.Add(this._valuesPage);
			this._valueTabs.Controls.Add(this._metaValuesPage);
			this._valueTabs.Controls.Add(this._regInfoPage);
			this._valueTabs.Controls.Add(this._classesPage);
			this._valueTabs.Location				= new System.Drawing.Point(406, 11);
			this._valueTabs.Name					= "_valueTabs";
			this._valueTabs.SelectedIndex			= 0;
			this._valueTabs.Size					= new System.Drawing.Size(461, 165);
			this._valueTabs.TabIndex				= 1;
			// 
			// _valuesPage
			// 
			this._valuesPage.Controls.Add(this._valuesEditor);
			this._valuesPage.Location				= new System.Drawing.Point(4, 22);
			this._valuesPage.Name					= "_valuesPage";
			this._valuesPage.Size					= new System.Drawing.Size(453, 139);
			this._valuesPage.TabIndex				= 1;
			this._valuesPage.Text					= "Values";
			this._valuesPage.UseVisualStyleBackColor = true;
			// 
			// _metaValuesPage
			// 
			this._metaValuesPage.Controls.Add(this._metaValuesEditor);
			this._metaValuesPage.Location			= new System.Drawing.Point(4, 22);
			this._metaValuesPage.Name				= "_metaValuesPage";
			this._metaValuesPage.Size				= new System.Drawing.Size(453, 139);
			this._metaValuesPage.TabIndex			= 2;
			this._metaValuesPage.Text				= "Meta Values";
			this._metaValuesPage.UseVisualStyleBackColor = true;
			// 
			// _regInfoPage
			// 
			this._regInfoPage.Controls.Add(this._regInfoEditor);
			this._regInfoPage.Location				= new System.Drawing.Point(4, 22);
			this._regInfoPage.Name					= "_regInfoPage";
			this._regInfoPage.Size					= new System.Drawing.Size(453, 139);
			this._regInfoPage.TabIndex				= 3;
			this._regInfoPage.Text					= "Registration Info";
			this._regInfoPage.UseVisualStyleBackColor = true;
			// 
			// _classesPage
			// 
			this._classesPage.Controls.Add(this._componentsList);
			this._classesPage.Location				= new System.Drawing.Point(4, 22);
			this._classesPage.Name					= "_classesPage";
			this._classesPage.Size					= new System.Drawing.Size(453, 139);
			this._classesPage.TabIndex				= 0;
			this._classesPage.Text					= "Classes/Components";
			this._classesPage.UseVisualStyleBackColor = true;
			// 
			// _licenseShadowPanel
			// 
			this._licenseShadowPanel.BackColor		= System.Drawing.Color.Transparent;
			this._licenseShadowPanel.ContentBorderColor	= System.Drawing.Color.Transparent;
			this._licenseShadowPanel.Dock			= System.Windows.Forms.DockStyle.Fill;
			this._licenseShadowPanel.Location		= new System.Drawing.Point(0, 151);
			this._licenseShadowPanel.Name			= "_licenseShadowPanel";
			this._licenseShadowPanel.Padding		= new System.Windows.Forms.Padding(1);
			this._licenseShadowPanel.Size			= new System.Drawing.Size(885, 442);
			this._licenseShadowPanel.TabIndex		= 1;
			// 
			// _tabs
			// 
			this._tabs.Controls.Add(this._generalPage);
			this._tabs.Controls.Add(this._limitsPage);
			this._tabs.Dock							= System.Windows.Forms.DockStyle.Fill;
			this._tabs.ItemSize						= new System.Drawing.Size(130, 18);
			this._tabs.Location						= new System.Drawing.Point(0, 151);
			this._tabs.Multiline					= true;
			this._tabs.Name							= "_tabs";
			this._tabs.SelectedIndex				= 0;
			this._tabs.Size							= new System.Drawing.Size(885, 442);
			this._tabs.SizeMode						= System.Windows.Forms.TabSizeMode.Fixed;
			this._tabs.TabIndex						= 0;
			this._tabs.Visible						= false;
			// 
			// _generalPage
			// 
			this._generalPage.Controls.Add(this._generalPropertiesGradient);
			this._generalPage.Location				= new System.Drawing.Point(4, 22);
			this._generalPage.Name					= "_generalPage";
			this._generalPage.Size					= new System.Drawing.Size(877, 416);
			this._generalPage.TabIndex				= 0;
			this._generalPage.Text					= "General Properties";
			this._generalPage.UseVisualStyleBackColor = true;
			// 
			// _generalPropertiesGradient
			// 
			this._generalPropertiesGradient.AutoScroll					= true;
			this._generalPropertiesGradient.AutoScrollMinSize			= new System.Drawing.Size(800, 350);
			this._generalPropertiesGradient.BackColor					= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (77)))), ((int) (((byte) (129)))));
			this._generalPropertiesGradient.BackColor2					= System.Drawing.Color.FromArgb(((int) (((byte) (68)))), ((int) (((byte) (159)))), ((int) (((byte) (218)))));
			this._generalPropertiesGradient.BackgroundImageLayout		= System.Windows.Forms.ImageLayout.None;
			this._generalPropertiesGradient.Controls.Add(this._valueTabs);
			this._generalPropertiesGradient.Controls.Add(this._unlockBySerialGroup);
			this._generalPropertiesGradient.Controls.Add(this._generalGroup);
			this._generalPropertiesGradient.Controls.Add(this._commentsGroup);
			this._generalPropertiesGradient.Dock						= System.Windows.Forms.DockStyle.Fill;
			this._generalPropertiesGradient.GlassAlpha					= 0.3F;
			this._generalPropertiesGradient.GlassCoverage				= 0.1F;
			this._generalPropertiesGradient.GradientOffset				= new System.Drawing.Point(-200, -50);
			this._generalPropertiesGradient.GradientScale				= new System.Drawing.Point(120, 120);
			this._generalPropertiesGradient.GradientStyle				= Elrora.Shared.GradientStyle.Radial;
			this._generalPropertiesGradient.ImageOffset					= new System.Drawing.Point(0, 0);
			this._generalPropertiesGradient.Location					= new System.Drawing.Point(0, 0);
			this._generalPropertiesGradient.Name						= "_generalPropertiesGradient";
			this._generalPropertiesGradient.OverlayImage				= null;
			this._generalPropertiesGradient.RenderGlass					= true;
			this._generalPropertiesGradient.Size						= new System.Drawing.Size(877, 416);
			this._generalPropertiesGradient.StyledColor					= System.Drawing.Color.FromArgb(((int) (((byte) (90)))), ((int) (((byte) (182)))), ((int) (((byte) (209)))));
			this._generalPropertiesGradient.TabIndex					= 0;
			// 
			// _unlockBySerialGroup
			// 
			this._unlockBySerialGroup.BackColor					= System.Drawing.Color.Transparent;
			this._unlockBySerialGroup.BackgroundImageLayout		= System.Windows.Forms.ImageLayout.None;
			this._unlockBySerialGroup.Controls.Add(this._customAlgorithms);
			this._unlockBySerialGroup.Controls.Add(this._serialFlags);
			this._unlockBySerialGroup.Controls.Add(this._serialCharacterSet);
			this._unlockBySerialGroup.Controls.Add(this._serialAlgorithmSelect);
			this._unlockBySerialGroup.Controls.Add(this._serialSeedGroup);
			this._unlockBySerialGroup.Controls.Add(this._serialAlgorithmLabel);
			this._unlockBySerialGroup.Controls.Add(this._unlockBySerialOption);
			this._unlockBySerialGroup.Location					= new System.Drawing.Point(7, 7);
			this._unlockBySerialGroup.Name						= "_unlockBySerialGroup";
			this._unlockBySerialGroup.Size						= new System.Drawing.Size(393, 175);
			this._unlockBySerialGroup.TabIndex					= 0;
			// 
			// _serialSeedGroup
			// 
			this._serialSeedGroup.Controls.Add(this._serialStepText);
			this._serialSeedGroup.Controls.Add(this._serialMinText);
			this._serialSeedGroup.Controls.Add(this._serialMaxText);
			this._serialSeedGroup.Controls.Add(this._serialStepLabel);
			this._serialSeedGroup.Controls.Add(this._serialMaxLabel);
			this._serialSeedGroup.Controls.Add(this._serialMinLabel);
			this._serialSeedGroup.Enabled						= false;
			this._serialSeedGroup.Location						= new System.Drawing.Point(15, 37);
			this._serialSeedGroup.Name							= "_serialSeedGroup";
			this._serialSeedGroup.Size							= new System.Drawing.Size(232, 77);
			this._serialSeedGroup.TabIndex						= 1;
			this._serialSeedGroup.TabStop						= false;
			this._serialSeedGroup.Text							= "Seed";
			// 
			// _serialStepLabel
			// 
			this._serialStepLabel.AutoSize						= true;
			this._serialStepLabel.Location						= new System.Drawing.Point(161, 22);
			this._serialStepLabel.Name							= "_serialStepLabel";
			this._serialStepLabel.Size							= new System.Drawing.Size(29, 13);
			this._serialStepLabel.TabIndex						= 4;
			this._serialStepLabel.Text							= "Step";
			// 
			// _serialMaxLabel
			// 
			this._serialMaxLabel.AutoSize						= true;
			this._serialMaxLabel.Location						= new System.Drawing.Point(85, 22);
			this._serialMaxLabel.Name							= "_serialMaxLabel";
			this._serialMaxLabel.Size							= new System.Drawing.Size(27, 13);
			this._serialMaxLabel.TabIndex						= 2;
			this._serialMaxLabel.Text							= "Max";
			// 
			// _serialMinLabel
			// 
			this._serialMinLabel.AutoSize						= true;
			this._serialMinLabel.Location						= new System.Drawing.Point(9, 22);
			this._serialMinLabel.Name							= "_serialMinLabel";
			this._serialMinLabel.Size							= new System.Drawing.Size(24, 13);
			this._serialMinLabel.TabIndex						= 0;
			this._serialMinLabel.Text							= "Min";
			// 
			// _serialAlgorithmLabel
			// 
			this._serialAlgorithmLabel.AutoSize					= true;
			this._serialAlgorithmLabel.Location					= new System.Drawing.Point(30, 123);
			this._serialAlgorithmLabel.Name						= "_serialAlgorithmLabel";
			this._serialAlgorithmLabel.Size						= new System.Drawing.Size(50, 13);
			this._serialAlgorithmLabel.TabIndex					= 2;
			this._serialAlgorithmLabel.Text						= "Algorithm";
			// 
			// _generalGroup
			// 
			this._generalGroup.Anchor					= ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right) ) );
			this._generalGroup.BackColor				= System.Drawing.Color.Transparent;
			this._generalGroup.Controls.Add(this._hardFailureOnFormShown);
			this._generalGroup.Controls.Add(this._disallowImpersonation);
			this._generalGroup.Controls.Add(this._requestCredentialsOption);
			this._generalGroup.Controls.Add(this._requireAdminSelect);
			this._generalGroup.Controls.Add(this._requireAdminLabel);
			this._generalGroup.Controls.Add(this._eulaText);
			this._generalGroup.Controls.Add(this._eulaUrlLabel);
			this._generalGroup.ForeColor				= System.Drawing.Color.White;
			this._generalGroup.Location					= new System.Drawing.Point(10, 188);
			this._generalGroup.Name						= "_generalGroup";
			this._generalGroup.Size						= new System.Drawing.Size(857, 132);
			this._generalGroup.TabIndex					= 2;
			this._generalGroup.TabStop					= false;
			this._generalGroup.Text						= "General";
			// 
			// _hardFailureOnFormShown
			// 
			this._hardFailureOnFormShown.AutoSize = true;
			this._hardFailureOnFormShown.Location = new System.Drawing.Point(186, 104);
			this._hardFailureOnFormShown.Name = "_hardFailureOnFormShown";
			mapInfo10.ControlProperty = "Checked";
			mapInfo10.SourceProperty = "HardFailureIfFormShown";
			this._licenseMapper.SetObjectMapping(this._hardFailureOnFormShown, mapInfo10);
			this._hardFailureOnFormShown.Size = new System.Drawing.Size(359, 17);
			this._hardFailureOnFormShown.TabIndex = 4;
			this._hardFailureOnFormShown.Text = "Stop looking for licenses if this license shows a form and fails validation";
			this._hardFailureOnFormShown.UseVisualStyleBackColor = true;
			// 
			// _disallowImpersonation
			// 
			this._disallowImpersonation.AutoSize = true;
			this._disallowImpersonation.Location = new System.Drawing.Point(186, 79);
			this._disallowImpersonation.Name = "_disallowImpersonation";
			mapInfo11.ControlProperty = "Checked";
			mapInfo11.SourceProperty = "DisallowImpersonationForWeb";
			this._licenseMapper.SetObjectMapping(this._disallowImpersonation, mapInfo11);
			this._disallowImpersonation.Size = new System.Drawing.Size(339, 17);
			this._disallowImpersonation.TabIndex = 4;
			this._disallowImpersonation.Text = "Don\'t allow impersonation in ASP.NET until an admin has signed in";
			this._disallowImpersonation.UseVisualStyleBackColor = true;
			// 
			// _requireAdminLabel
			// 
			this._requireAdminLabel.AutoSize						= true;
			this._requireAdminLabel.Location						= new System.Drawing.Point(14, 53);
			this._requireAdminLabel.Name							= "_requireAdminLabel";
			this._requireAdminLabel.Size							= new System.Drawing.Size(140, 13);
			this._requireAdminLabel.TabIndex						= 2;
			this._requireAdminLabel.Text							= "Require Admin on First Load";
			// 
			// _eulaUrlLabel
			// 
			this._eulaUrlLabel.AutoSize						= true;
			this._eulaUrlLabel.BackColor				= System.Drawing.Color.Transparent;
			this._eulaUrlLabel.ForeColor				= System.Drawing.Color.White;
			this._eulaUrlLabel.Location						= new System.Drawing.Point(14, 26);
			this._eulaUrlLabel.Name							= "_eulaUrlLabel";
			this._eulaUrlLabel.Size							= new System.Drawing.Size(139, 13);
			this._eulaUrlLabel.TabIndex						= 0;
			this._eulaUrlLabel.Text							= "License Agreement Address";
			// 
			// _commentsGroup
			// 
			this._commentsGroup.Anchor					= ( (System.Windows.Forms.AnchorStyles) ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
							| System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right) ) );
			this._commentsGroup.BackColor				= System.Drawing.Color.Transparent;
			this._commentsGroup.Controls.Add(this._commentsPanel);
			this._commentsGroup.ForeColor				= System.Drawing.Color.White;
			this._commentsGroup.Location				= new System.Drawing.Point(10, 326);
			this._commentsGroup.Name					= "_commentsGroup";
			this._commentsGroup.Padding					= new System.Windows.Forms.Padding(3, 3, 6, 6);
			this._commentsGroup.Size					= new System.Drawing.Size(857, 79);
			this._commentsGroup.TabIndex				= 3;
			this._commentsGroup.TabStop					= false;
			this._commentsGroup.Text					= "Comments";
			// 
			// _commentsPanel
			// 
			this._commentsPanel.Anchor							= ( (System.Windows.Forms.AnchorStyles) ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
							| System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right) ) );
			this._commentsPanel.BackColor						= System.Drawing.SystemColors.Control;
			this._commentsPanel.BackgroundImageLayout			= System.Windows.Forms.ImageLayout.None;
			this._commentsPanel.Controls.Add(this._comments);
			this._commentsPanel.Location						= new System.Drawing.Point(8, 17);
			this._commentsPanel.Name							= "_commentsPanel";
			this._commentsPanel.Size							= new System.Drawing.Size(840, 53);
			this._commentsPanel.TabIndex						= 1;
			// 
			// _limitsPage
			// 
			this._limitsPage.Controls.Add(this._limitsGradient);
			this._limitsPage.Location					= new System.Drawing.Point(4, 22);
			this._limitsPage.Name						= "_limitsPage";
			this._limitsPage.Size						= new System.Drawing.Size(877, 416);
			this._limitsPage.TabIndex					= 1;
			this._limitsPage.Text						= "Limits";
			this._limitsPage.UseVisualStyleBackColor	= true;
			// 
			// _limitsGradient
			// 
			this._limitsGradient.AutoScroll				= true;
			this._limitsGradient.AutoScrollMinSize		= new System.Drawing.Size(800, 250);
			this._limitsGradient.BackColor				= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (77)))), ((int) (((byte) (129)))));
			this._limitsGradient.BackColor2				= System.Drawing.Color.FromArgb(((int) (((byte) (68)))), ((int) (((byte) (159)))), ((int) (((byte) (218)))));
			this._limitsGradient.BackgroundImageLayout	= System.Windows.Forms.ImageLayout.None;
			this._limitsGradient.Controls.Add(this._limitEditorPanel);
			this._limitsGradient.Controls.Add(this._limitsPanel);
			this._limitsGradient.Dock					= System.Windows.Forms.DockStyle.Fill;
			this._limitsGradient.GlassAlpha				= 0.3F;
			this._limitsGradient.GlassCoverage			= 0.1F;
			this._limitsGradient.GradientAngle			= 90F;
			this._limitsGradient.GradientOffset			= new System.Drawing.Point(-200, -50);
			this._limitsGradient.GradientScale			= new System.Drawing.Point(120, 120);
			this._limitsGradient.GradientStyle			= Elrora.Shared.GradientStyle.Radial;
			this._limitsGradient.ImageOffset			= new System.Drawing.Point(0, 0);
			this._limitsGradient.Location				= new System.Drawing.Point(0, 0);
			this._limitsGradient.Name					= "_limitsGradient";
			this._limitsGradient.OverlayImage			= null;
			this._limitsGradient.RenderGlass			= true;
			this._limitsGradient.Size					= new System.Drawing.Size(877, 416);
			this._limitsGradient.StyledColor			= System.Drawing.Color.FromArgb(((int) (((byte) (90)))), ((int) (((byte) (182)))), ((int) (((byte) (209)))));
			this._limitsGradient.TabIndex				= 0;
			// 
			// _limitEditorPanel
			// 
			this._limitEditorPanel.Anchor				= ( (System.Windows.Forms.AnchorStyles) ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
							| System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right) ) );
			this._limitEditorPanel.BackColor			= System.Drawing.Color.Transparent;
			this._limitEditorPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._limitEditorPanel.Controls.Add(this._limitEditorHost);
			this._limitEditorPanel.Controls.Add(this._limitHelpSplitter);
			this._limitEditorPanel.Controls.Add(this._limitHelpHost);
			this._limitEditorPanel.Controls.Add(this._limitHeader);
			this._limitEditorPanel.Location				= new System.Drawing.Point(260, 3);
			this._limitEditorPanel.Name					= "_limitEditorPanel";
			this._limitEditorPanel.ShadowBackColor		= System.Drawing.Color.Transparent;
			this._limitEditorPanel.Size					= new System.Drawing.Size(613, 410);
			this._limitEditorPanel.TabIndex				= 0;
			// 
			// _limitEditorHost
			// 
			this._limitEditorHost.BackColor							= System.Drawing.SystemColors.Window;
			this._limitEditorHost.BackgroundImageLayout				= System.Windows.Forms.ImageLayout.None;
			this._limitEditorHost.Dock								= System.Windows.Forms.DockStyle.Fill;
			this._limitEditorHost.Location							= new System.Drawing.Point(10, 39);
			this._limitEditorHost.Name								= "_limitEditorHost";
			this._limitEditorHost.Size								= new System.Drawing.Size(310, 361);
			this._limitEditorHost.TabIndex							= 1;
			// 
			// _limitHelpSplitter
			// 
			this._limitHelpSplitter.ControlToHide					= this._limitHelpHost;
			this._limitHelpSplitter.Dock							= System.Windows.Forms.DockStyle.Right;
			this._limitHelpSplitter.HotTrackColor					= System.Drawing.Color.FromArgb(((int) (((byte) (204)))), ((int) (((byte) (255)))), ((int) (((byte) (51)))));
			this._limitHelpSplitter.Location						= new System.Drawing.Point(320, 39);
			this._limitHelpSplitter.MinExtra						= 200;
			this._limitHelpSplitter.MinSize							= 200;
			this._limitHelpSplitter.Name							= "_limitHelpSplitter";
			this._limitHelpSplitter.Size							= new System.Drawing.Size(8, 361);
			this._limitHelpSplitter.TabIndex						= 2;
			this._limitHelpSplitter.TabStop							= false;
			// 
			// _limitHelpHost
			// 
			this._limitHelpHost.Controls.Add(this._limitHelp);
			this._limitHelpHost.Dock								= System.Windows.Forms.DockStyle.Right;
			this._limitHelpHost.Location							= new System.Drawing.Point(328, 39);
			this._limitHelpHost.Name								= "_limitHelpHost";
			this._limitHelpHost.Size								= new System.Drawing.Size(275, 361);
			this._limitHelpHost.TabIndex							= 11;
			// 
			// _limitHelp
			// 
			this._limitHelp.BackColor								= System.Drawing.Color.White;
			this._limitHelp.Dock									= System.Windows.Forms.DockStyle.Fill;
			this._limitHelp.Enabled									= true;
			this._limitHelp.Location								= new System.Drawing.Point(0, 0);
			this._limitHelp.Name									= "_limitHelp";
			this._limitHelp.OcxState								= ( (System.Windows.Forms.AxHost.State) ( resources.GetObject("_limitHelp.OcxState") ) );
			this._limitHelp.Size									= new System.Drawing.Size(275, 361);
			this._limitHelp.TabIndex								= 0;
			this._limitHelp.Text									= "label1";
			// 
			// _limitHeader
			// 
			this._limitHeader.BackColor						= System.Drawing.Color.FromArgb(((int) (((byte) (235)))), ((int) (((byte) (255)))), ((int) (((byte) (50)))));
			this._limitHeader.BackColor2					= System.Drawing.Color.FromArgb(((int) (((byte) (115)))), ((int) (((byte) (190)))), ((int) (((byte) (30)))));
			this._limitHeader.BackgroundImageLayout			= System.Windows.Forms.ImageLayout.Stretch;
			this._limitHeader.Controls.Add(this._openHelp);
			this._limitHeader.Controls.Add(this._limitTitleLabel);
			this._limitHeader.Dock							= System.Windows.Forms.DockStyle.Top;
			this._limitHeader.GlassAlpha					= 0.75F;
			this._limitHeader.GradientAngle					= 90F;
			this._limitHeader.GradientScale					= new System.Drawing.Point(100, 145);
			this._limitHeader.ImageOffset					= new System.Drawing.Point(0, 0);
			this._limitHeader.Location						= new System.Drawing.Point(10, 10);
			this._limitHeader.Name							= "_limitHeader";
			this._limitHeader.RenderGlass					= true;
			this._limitHeader.Size							= new System.Drawing.Size(593, 29);
			this._limitHeader.TabIndex						= 0;
			// 
			// _limitTitleLabel
			// 
			this._limitTitleLabel.AutoSize					= true;
			this._limitTitleLabel.BackColor					= System.Drawing.Color.Transparent;
			this._limitTitleLabel.Cursor					= System.Windows.Forms.Cursors.Default;
			this._limitTitleLabel.ForeColor					= System.Drawing.Color.Black;
			this._limitTitleLabel.Location					= new System.Drawing.Point(5, 3);
			this._limitTitleLabel.Name						= "_limitTitleLabel";
			this._limitTitleLabel.Size						= new System.Drawing.Size(0, 13);
			this._limitTitleLabel.TabIndex					= 0;
			this._limitTitleLabel.Url						= null;
			// 
			// _limitsPanel
			// 
			this._limitsPanel.Anchor					= ( (System.Windows.Forms.AnchorStyles) ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
							| System.Windows.Forms.AnchorStyles.Left) ) ) );
			this._limitsPanel.BackColor					= System.Drawing.Color.Transparent;
			this._limitsPanel.BackgroundImageLayout		= System.Windows.Forms.ImageLayout.None;
			this._limitsPanel.Controls.Add(this._limitList);
			this._limitsPanel.Location					= new System.Drawing.Point(8, 9);
			this._limitsPanel.Name						= "_limitsPanel";
			this._limitsPanel.Size						= new System.Drawing.Size(251, 402);
			this._limitsPanel.TabIndex					= 1;
			this._limitsPanel.Text						= "Limits";
			// 
			// _images
			// 
			this._images.ColorDepth						= System.Windows.Forms.ColorDepth.Depth32Bit;
			this._images.ImageSize						= new System.Drawing.Size(16, 16);
			this._images.TransparentColor				= System.Drawing.Color.Transparent;
			// 
			// _splitter
			// 
			this._splitter.ControlToHide				= this._licenseList;
			this._splitter.Dock							= System.Windows.Forms.DockStyle.Top;
			this._splitter.HotTrackColor				= System.Drawing.Color.FromArgb(((int) (((byte) (204)))), ((int) (((byte) (255)))), ((int) (((byte) (51)))));
			this._splitter.Location						= new System.Drawing.Point(0, 143);
			this._splitter.MinSize						= 50;
			this._splitter.Name							= "_splitter";
			this._splitter.Size							= new System.Drawing.Size(885, 8);
			this._splitter.TabIndex						= 2;
			this._splitter.TabStop						= false;
			// 
			// _headerPanel
			// 
			this._headerPanel.BackColor						= System.Drawing.Color.FromArgb(((int) (((byte) (68)))), ((int) (((byte) (159)))), ((int) (((byte) (218)))));
			this._headerPanel.BackColor2					= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (77)))), ((int) (((byte) (129)))));
			this._headerPanel.BackgroundImageLayout			= System.Windows.Forms.ImageLayout.None;
			this._headerPanel.Controls.Add(this._headerLabel);
			this._headerPanel.Controls.Add(this._disableTipsOption);
			this._headerPanel.Dock							= System.Windows.Forms.DockStyle.Top;
			this._headerPanel.GlassAlpha					= 0.3F;
			this._headerPanel.GradientAngle					= 90F;
			this._headerPanel.ImageOffset					= new System.Drawing.Point(0, 0);
			this._headerPanel.Location						= new System.Drawing.Point(0, 0);
			this._headerPanel.Name							= "_headerPanel";
			this._headerPanel.RenderGlass					= true;
			this._headerPanel.Size							= new System.Drawing.Size(885, 32);
			this._headerPanel.TabIndex						= 4;
			// 
			// _headerLabel
			// 
			this._headerLabel.BackColor						= System.Drawing.Color.Transparent;
			this._headerLabel.Cursor						= System.Windows.Forms.Cursors.Default;
			this._headerLabel.Font							= new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte) ( 0 ) ) );
			this._headerLabel.ForeColor						= System.Drawing.Color.White;
			this._headerLabel.Location						= new System.Drawing.Point(11, 6);
			this._headerLabel.Name							= "_headerLabel";
			this._headerLabel.Size							= new System.Drawing.Size(215, 18);
			this._headerLabel.TabIndex						= 0;
			this._headerLabel.Text							= "Advanced License Editor";
			this._headerLabel.TextAlign						= System.Drawing.ContentAlignment.MiddleLeft;
			this._headerLabel.Url							= null;
			this._headerLabel.UseCompatibleTextRendering	= true;
			// 
			// _disableTipsOption
			// 
			this._disableTipsOption.Anchor						= ( (System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right) ) );
			this._disableTipsOption.AutoSize					= true;
			this._disableTipsOption.BackColor					= System.Drawing.Color.Transparent;
			this._disableTipsOption.ForeColor					= System.Drawing.Color.White;
			this._disableTipsOption.Location					= new System.Drawing.Point(802, 7);
			this._disableTipsOption.Name						= "_disableTipsOption";
			this._disableTipsOption.Size						= new System.Drawing.Size(80, 17);
			this._disableTipsOption.TabIndex					= 1;
			this._disableTipsOption.TabStop						= false;
			this._disableTipsOption.Text						= "Disable tips";
			this._disableTipsOption.UseVisualStyleBackColor		= false;
			this._disableTipsOption.CheckedChanged				+= new System.EventHandler(this._disableTipsOption_CheckedChanged);
			// 
			// _valuesEditor
			// 
			this._valuesEditor.AutoDelete				= true;
			ultraGridColumn7.Header.VisiblePosition		= 0;
			ultraGridColumn8.Header.VisiblePosition		= 1;
			ultraGridBand3.Columns.AddRange(new object[] {
			ultraGridColumn7,
			ultraGridColumn8});
			this._valuesEditor.DisplayLayout.BandsSerializer.Add(ultraGridBand3);
			appearance7.BackColor						= System.Drawing.SystemColors.Window;
			this._valuesEditor.DisplayLayout.Override.ActiveCellAppearance	= appearance7;
			appearance8.BackColor						= System.Drawing.Color.FromArgb(((int) (((byte) (10)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance8.BackColor2						= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance8.BorderColor						= System.Drawing.Color.FromArgb(((int) (((byte) (80)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			this._valuesEditor.DisplayLayout.Override.ActiveRowAppearance	= appearance8;
			appearance9.BackColor						= System.Drawing.SystemColors.Window;
			this._valuesEditor.DisplayLayout.Override.SelectedCellAppearance	= appearance9;
			appearance10.BackColor						= System.Drawing.Color.FromArgb(((int) (((byte) (10)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance10.BackColor2						= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance10.BorderColor					= System.Drawing.Color.FromArgb(((int) (((byte) (80)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			this._valuesEditor.DisplayLayout.Override.SelectedRowAppearance	= appearance10;
			this._valuesEditor.DisplayLayout.Override.TemplateAddRowPrompt = "New Value...";
			this._valuesEditor.Dock						= System.Windows.Forms.DockStyle.Fill;
			this._valuesEditor.Location					= new System.Drawing.Point(0, 0);
			this._valuesEditor.Name						= "_valuesEditor";
			this._valuesEditor.NewPrompt				= "New Value...";
			this._valuesEditor.PropertyName				= "Name";
			this._valuesEditor.Size						= new System.Drawing.Size(453, 139);
			this._valuesEditor.TabIndex					= 0;
			// 
			// _metaValuesEditor
			// 
			this._metaValuesEditor.AutoDelete			= true;
			appearance11.BackColor						= System.Drawing.SystemColors.Window;
			this._metaValuesEditor.DisplayLayout.Override.ActiveCellAppearance	= appearance11;
			appearance12.BackColor						= System.Drawing.Color.FromArgb(((int) (((byte) (10)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance12.BackColor2						= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance12.BorderColor					= System.Drawing.Color.FromArgb(((int) (((byte) (80)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			this._metaValuesEditor.DisplayLayout.Override.ActiveRowAppearance	= appearance12;
			appearance13.BackColor						= System.Drawing.SystemColors.Window;
			this._metaValuesEditor.DisplayLayout.Override.SelectedCellAppearance	= appearance13;
			appearance14.BackColor						= System.Drawing.Color.FromArgb(((int) (((byte) (10)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance14.BackColor2						= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance14.BorderColor					= System.Drawing.Color.FromArgb(((int) (((byte) (80)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			this._metaValuesEditor.DisplayLayout.Override.SelectedRowAppearance	= appearance14;
			this._metaValuesEditor.DisplayLayout.Override.TemplateAddRowPrompt = "New Value...";
			this._metaValuesEditor.Dock					= System.Windows.Forms.DockStyle.Fill;
			this._metaValuesEditor.Location				= new System.Drawing.Point(0, 0);
			this._metaValuesEditor.Name					= "_metaValuesEditor";
			this._metaValuesEditor.NewPrompt			= "New Value...";
			this._metaValuesEditor.PropertyName			= "Name";
			this._metaValuesEditor.Size					= new System.Drawing.Size(453, 139);
			this._metaValuesEditor.TabIndex				= 1;
			// 
			// _regInfoEditor
			// 
			this._regInfoEditor.AutoDelete					= true;
			appearance15.BackColor							= System.Drawing.SystemColors.Window;
			this._regInfoEditor.DisplayLayout.Override.ActiveCellAppearance	= appearance15;
			appearance16.BackColor							= System.Drawing.Color.FromArgb(((int) (((byte) (10)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance16.BackColor2							= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance16.BorderColor						= System.Drawing.Color.FromArgb(((int) (((byte) (80)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			this._regInfoEditor.DisplayLayout.Override.ActiveRowAppearance	= appearance16;
			appearance17.BackColor							= System.Drawing.SystemColors.Window;
			this._regInfoEditor.DisplayLayout.Override.SelectedCellAppearance	= appearance17;
			appearance18.BackColor							= System.Drawing.Color.FromArgb(((int) (((byte) (10)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance18.BackColor2							= System.Drawing.Color.FromArgb(((int) (((byte) (48)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			appearance18.BorderColor						= System.Drawing.Color.FromArgb(((int) (((byte) (80)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))), ((int) (((byte) (170)))));
			this._regInfoEditor.DisplayLayout.Override.SelectedRowAppearance	= appearance18;
			this._regInfoEditor.DisplayLayout.Override.TemplateAddRowPrompt = "New Value...";
			this._regInfoEditor.Dock						= System.Windows.Forms.DockStyle.Fill;
			this._regInfoEditor.Location					= new System.Drawing.Point(0, 0);
			this._regInfoEditor.Name						= "_regInfoEditor";
			this._regInfoEditor.NewPrompt					= "New Value...";
			this._regInfoEditor.PropertyName				= "Name";
			this._regInfoEditor.Size						= new System.Drawing.Size(453, 139);
			this._regInfoEditor.TabIndex					= 1;
			// 
			// _licenseCollection
			// 
			this._licenseCollection.CollectionType			= typeof(ZaltaVex.Licensing.v3.SecureLicense);
			this._licenseCollection.Name					= "_licenseCollection";
			mappedProperty2.SourceProperty					= "Type";
			mappedProperty3.SourceProperty					= "SerialNumberInfo.Prefix";
			mappedProperty4.SourceProperty					= "SerialNumber";
			mappedProperty5.SourceProperty					= "LicenseId";
			mappedProperty6.SourceProperty					= "KeyName";
			this._licenseCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
			mappedProperty2,
			mappedProperty3,
			mappedProperty4,
			mappedProperty5,
			mappedProperty6});
			this._licenseCollection.WrapperType				= typeof(DataChangeWrapper);
			this._licenseCollection.Validate				+= new Elrora.Shared.CollectionMapperEventHandler(this._licenseCollection_Validate);
			this._licenseCollection.GetValue				+= new Elrora.Shared.CollectionMapperEventHandler(this._licenseCollection_GetValue);
			// 
			// _licenseMapper
			// 
			this._licenseMapper.ObjectInstance				= null;
			this._licenseMapper.ObjectSource				= typeof(ZaltaVex.Licensing.v3.SecureLicense);
			this._licenseMapper.ValidateMode				= Elrora.Shared.ValidateMode.OnChange;
			this._licenseMapper.WrapperType					= typeof(DataChangeWrapper);
			this._licenseMapper.Format						+= new Elrora.Shared.DataHandler(this._licenseMapper_Format);
			this._licenseMapper.DataValidation				+= new Elrora.Shared.DataHandler(this._licenseMapper_DataValidation);
			this._licenseMapper.DataError					+= new Elrora.Shared.DataHandler(this._licenseMapper_DataError);
			this._licenseMapper.Parse						+= new Elrora.Shared.DataHandler(this._licenseMapper_Parse);
			// 
			// AdvancedLicenseEditorControl
			// 
			this.AutoScaleDimensions						= new System.Drawing.SizeF(96F, 96F);
			this.Controls.Add(this._tabs);
			this.Controls.Add(this._splitter);
			this.Controls.Add(this._licenseList);
			this.Controls.Add(this._headerPanel);
			this.Name										= "AdvancedLicenseEditorControl";
			this.Size										= new System.Drawing.Size(885, 593);
			this.Load										+= new System.EventHandler(this.AdvancedLicenseEditorControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._licenseList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._limitList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._componentsList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._componentsCollection)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._serialStepText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._serialMinText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._serialMaxText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._eulaText)).EndInit();
			this._valueTabs.ResumeLayout(false);
			this._valuesPage.ResumeLayout(false);
			this._metaValuesPage.ResumeLayout(false);
			this._regInfoPage.ResumeLayout(false);
			this._classesPage.ResumeLayout(false);
			this._tabs.ResumeLayout(false);
			this._generalPage.ResumeLayout(false);
			this._generalPropertiesGradient.ResumeLayout(false);
			this._unlockBySerialGroup.ResumeLayout(false);
			this._unlockBySerialGroup.PerformLayout();
			this._serialSeedGroup.ResumeLayout(false);
			this._serialSeedGroup.PerformLayout();
			this._generalGroup.ResumeLayout(false);
			this._generalGroup.PerformLayout();
			this._commentsGroup.ResumeLayout(false);
			this._commentsPanel.ResumeLayout(false);
			this._commentsPanel.PerformLayout();
			this._limitsPage.ResumeLayout(false);
			this._limitsGradient.ResumeLayout(false);
			this._limitEditorPanel.ResumeLayout(false);
			this._limitHelpHost.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._limitHelp)).EndInit();
			this._limitHeader.ResumeLayout(false);
			this._limitHeader.PerformLayout();
			this._limitsPanel.ResumeLayout(false);
			this._headerPanel.ResumeLayout(false);
			this._headerPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._valuesEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._metaValuesEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._regInfoEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._licenseCollection)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

	}

}
