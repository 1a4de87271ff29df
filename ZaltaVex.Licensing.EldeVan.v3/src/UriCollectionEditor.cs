/*
 * Shows a dialog that edits a list of resource addresses in a grid, one System.UriBuilder per row,
 * bound through a CollectionMapper with Scheme, Host, Path and Query columns. The constructor
 * splits the incoming "|" list into rows and builds the drop-down lists of schemes, hosts and
 * resource names from the given LicenseFile. InitRow sets each row's cell editors from its scheme
 * and host. Every cell change runs through AfterCellUpdate, which reapplies InitRow, validates the
 * address and shows a resolved sample. For "asmres" rows, file pickers load assemblies for
 * reflection only and keep them per row, and GetCollection or GetList turns the rows back into
 * strings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using Elrora.Shared;
using ZaltaVex.Licensing.v3;
using Infragistics;
using Toolbox = ZaltaVex.AppDom.v3.Toolbox;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Edits a list of resource addresses, and GetCollection or GetList reads the rows back as
	/// strings.
	/// </summary>
	public class UriCollectionEditor : BaseDialog
	{
		/// <summary>
		/// Host choices for "licres" rows; it holds two fixed entries, and InitRow always selects
		/// the first.
		/// </summary>
		private Infragistics.Win.ValueList _licResValues;
		/// <summary>
		/// Resource names held by the license file itself, offered as path choices when the host is
		/// "licensefile".
		/// </summary>
		private Infragistics.Win.ValueList _licFileResourcesValues;
		/// <summary>
		/// Resource names from every license in the file, offered as path choices when the host is
		/// "license".
		/// </summary>
		private Infragistics.Win.ValueList _licResourcesValues;
		/// <summary>
		/// Source of both resource lists, and its first license is used when resolving the sample.
		/// </summary>
		private LicenseFile _licenseFile;
		/// <summary>
		/// Fixed support details that are used only to resolve the sample text.
		/// </summary>
		private SupportInfo _info;
		/// <summary>
		/// Created in InitializeComponent and set as the grid's DataSource, with System.UriBuilder
		/// as its item type.
		/// </summary>
		private CollectionMapper _uris;
		/// <summary>
		/// In single mode, GetCollection treats a row that still equals a default UriBuilder as no
		/// address.
		/// </summary>
		private bool _single;

		// Required designer variable.
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel _variablesScrollPanel;
        private ShadowLabel _titleLabel;
		private SkinnedButton _cancel;
		private SkinnedButton _ok;
		private SkinnedPanel skinnedPanel1;
		private Label label3;
		private Label label5;
		private Label label6;
		private Label label4;
		private ZaltaVex.AppDom.v3.Grid _uriList;
		private ShadowLabel shadowLabel2;
		private ShadowLabel shadowLabel1;
		private ShadowLabel _sample;

		/// <summary>
		/// Adding and removing rows is allowed and single mode is off.
		/// </summary>
		public UriCollectionEditor(LicenseFile licenseFile, string list, string[] schemes) : this(licenseFile, list, true, false, schemes)
		{

		}

		/// <summary>
		/// Maps each grid row to the assembly loaded for it, so that PickAssembly and
		/// PickAssemblyResource share one load.
		/// </summary>
		System.Collections.Hashtable _assemblies = new Hashtable();
		/// <summary>
		/// allowAddRemove and single together decide whether rows can be added or deleted, and a
		/// null schemes array means every scheme is offered.
		/// </summary>
		public UriCollectionEditor(LicenseFile licenseFile, string list, bool allowAddRemove, bool single, string[] schemes)
		{
			// Must run first, because it creates _uriList, _uris, the grid band and the Ok button
			// that the lines below use.
			InitializeComponent();

			ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Address%20Editor%20Form.html";
			_uriList.DisplayLayout.Override.TemplateAddRowPrompt = "New Address...";

			_single = single;

			// Bands[0] is the "_uris" band that InitializeComponent builds with the four address
			// columns.
			Infragistics.Win.UltraWinGrid.UltraGridColumn schemeColumn = _uriList.DisplayLayout.Bands[0].Columns["Scheme"];
			Infragistics.Win.ValueList schemeValues = new Infragistics.Win.ValueList();
			// With no schemes given, the scheme column offers the full set from
			// UriCollection.ResourceSchemes.
			if (schemes == null) schemes = ZaltaVex.Licensing.v3.UriCollection.ResourceSchemes;
			foreach (string scheme in schemes) schemeValues.ValueListItems.Add(scheme);
			// Limits the scheme cell to a drop-down of the chosen schemes.
			schemeColumn.ValueList = schemeValues;

			_licResValues = new Infragistics.Win.ValueList();
			_licResValues.ValueListItems.Add("licensefile");
			_licResValues.ValueListItems.Add("license");

			_licenseFile = licenseFile;

			_licFileResourcesValues = new Infragistics.Win.ValueList();
			foreach (LicenseResource resource in licenseFile.Resources) _licFileResourcesValues.ValueListItems.Add(resource.Name);
			// "(None)" keeps the drop-down from being empty when the license file holds no
			// resources.
			if (_licFileResourcesValues.ValueListItems.Count == 0) _licFileResourcesValues.ValueListItems.Add("(None)");
			

			_licResourcesValues = new Infragistics.Win.ValueList();
			// Resource names from all licenses are merged into one list without duplicates.
			foreach (SecureLicense license in licenseFile.Licenses) foreach (LicenseResource resource in license.Resources) if (!_licResourcesValues.ValueListItems.Contains(resource.Name)) _licResourcesValues.ValueListItems.Add(resource.Name);
			if (_licResourcesValues.ValueListItems.Count == 0) _licResourcesValues.ValueListItems.Add("(None)");

			// The sample uses these fixed values, so it shows the same text whichever values a
			// runtime would supply.
			_info = new SupportInfo();
			_info.Company = "ExampleSoft";
			_info.Product = "ZaltaVex";
			_info.Website = "http://www.examplesoft.example";
			_info.ProductVersion = "3.0";

			// Single mode or a read-only caller turns off adding and deleting rows in both the
			// mapper and the grid.
			if (!allowAddRemove || single)
			{
				_uris.AllowNew = false;
				_uris.AllowRemove = false;
				_uriList.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
				_uriList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			}
			else 
			{
				// This adds the Delete column that ClickCellButton's "Delete" case and InitRow's
				// delete cell rely on.
				Toolbox.AddDeleteColumn(_uriList.DisplayLayout, true);
			}

			// Rows are added inside BeginUpdate/EndUpdate so the grid is refreshed once after
			// loading.
			_uris.BeginUpdate();
			try
			{
				// Blank entries in the list are dropped. A parse failure shows the error and
				// disables the grid and OK, so a partly loaded list cannot be saved.
				if (list != null && list.Length > 0) foreach (string val in UriCollection.FromList(list)) if (val != null && val.Trim().Length > 0) _uris.Add(new UriBuilder(val));
			}
                catch(Exception ex)
                {
                    MessageBoxEx.ShowException(ex);
                    _uriList.Enabled = false;
                    _ok.Enabled = false;
                }

			// Single mode always shows one row to edit, even when no address was passed in.
			if (single) if (list == null || list.Length == 0) _uris.Add(new UriBuilder());

			_uris.EndUpdate();

			// Gives the grid the focus, so that keyboard input goes to the list.
			_uriList.Select();
		}

		/// <summary>
		/// Each row's UriBuilder is turned into a string with ToString, in row order.
		/// </summary>
		public string[] GetCollection()
		{
			// Returns null for an empty list, and in single mode also when the only address is
			// still a default UriBuilder, so "no address" is not stored as a placeholder.
			if (_uris.Count == 0) return null;
			if (_single)
			{
				// GetRealObject is used throughout to reach the UriBuilder behind a row item.
				UriBuilder b = _uris.GetRealObject(_uris[0]) as UriBuilder;
				if (_single && b.ToString() == new UriBuilder().ToString()) return null;
			}
			string[] ret = new string[_uris.Count];
			for (int i = 0; i < _uris.Count; i++) ret[i] = _uris.GetRealObject(_uris[i]).ToString();
			return ret;
		}

		/// <summary>
		/// Single mode's default-address rule applies here too, because this goes through
		/// GetCollection.
		/// </summary>
		public string GetList()
		{
			if (_uris.Count == 0) return null;
			string[] c = GetCollection();
			if (c == null || c.Length == 0) return null;
			// Addresses are joined with "|", the same separator read by UriCollection.FromList in
			// the constructor; two rows give "a|b".
			return String.Join("|", c);
		}
		#region _uris
		/// <summary>
		/// New rows start as a default UriBuilder, the value that GetCollection treats as empty in
		/// single mode.
		/// </summary>
		private void _uris_BeforeAddNew(object sender, CollectionMapperEventArgs e)
		{
			e.Instance = new UriBuilder();
		}
		#endregion


		#region _uriList
		/// <summary>
		/// Runs for each row as the grid binds, and it only sets styles, so loaded values stay as
		/// they are.
		/// </summary>
		private void _uriList_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
		{
			InitRow(e.Row, false);
		}

		/// <summary>
		/// Resets the host and path cells to plain editing, then applies the rules for the scheme,
		/// then the rules for the host. For example, scheme "licres" sets the host to
		/// "licensefile", and the second switch then gives the path the license file's resource
		/// list.
		/// </summary>
		private void InitRow(Infragistics.Win.UltraWinGrid.UltraGridRow row, bool setNewValue)
		{
			Infragistics.Win.UltraWinGrid.UltraGridCell hostCell = row.Cells["Host"];
			Infragistics.Win.UltraWinGrid.UltraGridCell queryCell = row.Cells["Query"];
			Infragistics.Win.UltraWinGrid.UltraGridCell pathCell = row.Cells["Path"];

			// The reset is needed because a row can change scheme; without it, the list or button
			// style of the old scheme would remain.
			hostCell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Edit;
			hostCell.ValueList = null;

			pathCell.ValueList = null;

			// This lets the Activation set in the switch decide, instead of the row or column
			// setting.
			queryCell.IgnoreRowColActivation = true;

			switch(row.Cells["Scheme"].Value as string)
			{
				case "licres":
					hostCell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
					hostCell.ValueList = _licResValues;
					// A "licres" host always snaps to the first choice, "licensefile", whenever
					// the row is rebuilt.
					hostCell.Value = hostCell.ValueList.GetValue(0);
					// The query cannot be edited for "licres" and "asmres" rows, but it can for
					// every other scheme.
					queryCell.Activation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
					// DropDown, unlike DropDownList, still accepts a typed path that is not in the
					// list.
					pathCell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDown;
					break;
				case "asmres":
					// The button styles make the Host and Path cells raise ClickCellButton, which
					// opens the assembly and resource pickers.
					hostCell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
					pathCell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
					queryCell.Activation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
					break;
				default:
					pathCell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Edit;
					pathCell.ValueList = null;
					hostCell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Edit;
					queryCell.Activation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
					break;
			}

			// This reads Host after the first switch may have set it, so a "licres" row always
			// reaches the "licensefile" case here.
			switch(row.Cells["Host"].Value as string)
			{
				case "license":
					pathCell.ValueList = _licResourcesValues;
					// Only a scheme or host change passes setNewValue; the grid's own row events
					// pass false so stored paths are never overwritten.
					if (setNewValue) if (_licResourcesValues.ValueListItems.Count > 0) pathCell.Value = pathCell.ValueList.GetValue(0); else pathCell.Value = null;
					break;
				case "licensefile":
					pathCell.ValueList = _licFileResourcesValues;
					if (setNewValue) if (_licFileResourcesValues.ValueListItems.Count > 0) pathCell.Value = pathCell.ValueList.GetValue(0); else pathCell.Value = null;
					break;
				default:
					// Any other host, such as an assembly name, has no path list, and a reset
					// clears the path.
					if (setNewValue) pathCell.Value = null;
					break;
			}
			// Rows that already exist have their delete cell disabled; only the new-row template
			// keeps it active.
			if (_uris.AllowRemove && !_uris.IsNew(row.ListObject)) 
			{
				// The AllowRemove check keeps this away from rows in modes where the constructor
				// added no Delete column.
				Infragistics.Win.UltraWinGrid.UltraGridCell deleteCell = row.Cells["Delete"];
				deleteCell.Activation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
				deleteCell.IgnoreRowColActivation = true;
			}
		}

		private void _uriList_CellListSelect(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
		{
			// Commits the row as soon as an item is picked from a list, so the host and path
			// styles update without leaving the cell.
			e.Cell.Row.Update();
		}

		/// <summary>
		/// Reacts by column, then validates the whole address of the row.
		/// </summary>
		private void _uriList_AfterCellUpdate(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
		{
			switch(e.Cell.Column.Key)
			{
				case "Scheme":
					// The scheme changed, so the host and path are reset to the first choice that
					// fits the new scheme, or cleared when no list applies.
					InitRow(e.Cell.Row, true);
					// The resource picker opens only if an assembly was chosen, because it needs
					// that assembly's resource names.
					if ((e.Cell.Value as string) == "asmres")
					{
						if (PickAssembly(e.Cell.Row.Cells["Host"])) PickAssemblyResource(e.Cell.Row.Cells["Path"]);
						// Rebuilds the row without resetting values, so the host and resource just
						// chosen from the pickers keep their value while the cell styles are set
						// for an assembly row.
						InitRow(e.Cell.Row, false);
					}
					break;
				case "Host":
					// A host change swaps the path list but keeps the current path.
					InitRow(e.Cell.Row, false);
					break;
				case "Path":
					// "(None)" only fills an empty drop-down list; storing "/" keeps it from
					// ending up as a real resource name in the address.
					if ((e.Cell.Row.Cells["Scheme"].Value as string) == "licres" && (e.Cell.Value as string) == "(None)") e.Cell.Value = "/";
					break;
			}

            // Any failure here, whether from validating or from resolving the sample, becomes the
            // row's error text, and the sample keeps its last good value.
            try
            {
                // The builder is read after the switch above, so the check sees any path
                // replacement made there.
                UriBuilder builder = _uris.GetRealObject(e.Cell.Row.ListObject) as UriBuilder;
                ZaltaVex.Licensing.v3.SharedToolbox.ValidateUrl(builder.ToString(), true);
                // The sample is resolved against fixed support info and the first license in the
                // file, so it shows how the variables expand rather than the real runtime values.
                _sample.Text = ZaltaVex.Licensing.v3.SharedToolbox.ResolveUrl(builder.ToString(), _info, _licenseFile.Licenses[0], typeof(object)).ToString();
                _uris.SetError(e.Cell.Row.ListObject, null);
            }
            catch(Exception ex)
            {
                _uris.SetError(e.Cell.Row.ListObject, ex.Message);
            }
		}

		/// <summary>
		/// The Host and Path buttons exist only on "asmres" rows, and Delete removes the row's item
		/// from the mapper.
		/// </summary>
		private void _uriList_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
		{
			switch (e.Cell.Column.Key)
			{
				case "Host":
					PickAssembly(e.Cell);
					break;
				case "Path":
					PickAssemblyResource(e.Cell);
					break;
				case "Delete":
					_uris.Remove(e.Cell.Row.ListObject);
					break;
			}
	}
		#endregion

		/// <summary>
		/// Returns true only when a file was chosen and loaded. A cancel returns false, and so does
		/// a load error, which is shown first. The host cell gets the assembly's simple name from
		/// GetName().Name, not the file path.
		/// </summary>
		private bool PickAssembly(Infragistics.Win.UltraWinGrid.UltraGridCell cell)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "Assemblies (*.dll;*.exe)|*.dll;*.exe";
				dlg.Title = "Locate Assembly...";
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					try 
					{
						// Reflection-only loading lets the resource names be read without running
						// code from the chosen file.
						Assembly asm = System.Reflection.Assembly.ReflectionOnlyLoadFrom(dlg.FileName);
						cell.Value = asm.GetName().Name;
						// Keyed by grid row so a later resource pick on the same row skips loading
						// the assembly again.
						_assemblies[cell.Row] = asm;
                        // This reminder appears after each successful pick, before true is
                        // returned.
                        MessageBoxEx.Show(this, "M_CopyAssemblyResource", "Make sure that the assembly is located in the same folder as the protected assembly or in the GAC so that the assembly can be loaded at runtime.", null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxExOptions.AllowDontShowAgain, null);
						return true;
					} catch(Exception up) {
                        MessageBoxEx.ShowException(up);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Lists the manifest resource names of the row's assembly in a list box inside a message
		/// box, and returns true only when OK is pressed. Any error is shown and false is returned.
		/// </summary>
		private bool PickAssemblyResource(Infragistics.Win.UltraWinGrid.UltraGridCell cell)
		{
			try 
			{
				MessageBoxEx boxx = new MessageBoxEx(null, "Select the resource from the assembly to reference.", null, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, 0, null);
				ListBox lb = new ListBox();
				lb.Size = new Size(600, 200);
				lb.DoubleClick += new EventHandler(lb_DoubleClick);
				// The assembly picked for this row is reused; otherwise it is loaded by its
				// partial name from the host, and the user is asked for the file only if that load
				// throws.
				Assembly asm = _assemblies[cell.Row] as Assembly;
				if (asm == null)
				{
					UriBuilder uri = _uris.GetRealObject(cell.Row.ListObject) as UriBuilder;
					try 
					{
						// uri.Host is the assembly name stored in the host cell, used here as the
						// name to load.
						asm = Assembly.ReflectionOnlyLoad(uri.Host);
					} 
						catch 
					{
						using (OpenFileDialog ofd = new OpenFileDialog())
						{
							ofd.Title = "Locate " + uri.Host;
							ofd.Filter = "Assemblies (*.dll;*.exe)|*.dll;*.exe";
							// The parsed name pre-fills the file dialog, so the user starts from
							// the assembly's name.
							ParsedAssemblyName name = new ParsedAssemblyName(uri.Host);
							ofd.FileName = name.Name;
							if (ofd.ShowDialog(this) == DialogResult.OK) asm = Assembly.ReflectionOnlyLoadFrom(ofd.FileName);
						}
					}
					// A cancelled file dialog leaves asm null, so nothing is cached and the pick
					// fails.
					if (asm == null) return false;
					// The assembly is kept only after a successful load, so a later pick on this
					// row reuses it.
					_assemblies[cell.Row] = asm;
				}
				lb.Items.AddRange(asm.GetManifestResourceNames());
				boxx.AddCustomControl(lb);
				if (boxx.ShowDialogEx(this) == DialogResult.OK)
				{
					// The chosen resource name becomes the row's path.
					cell.Value = lb.SelectedItem;
					return true;
				}
			} catch (Exception e) {MessageBoxEx.ShowException(e);}
			return false;
		}

		private void lb_DoubleClick(object sender, EventArgs e)
		{
			ListBox lb = sender as ListBox;
			// Double-clicking an item closes the host message box with OK, the same as pressing
			// the button.
			lb.FindForm().DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Reapplies styles after a row is committed, for example by the Row.Update in
		/// CellListSelect.
		/// </summary>
		private void _uriList_AfterRowUpdate(object sender, Infragistics.Win.UltraWinGrid.RowEventArgs e)
		{
			InitRow(e.Row, false);
		}

		#region Footer
		private void _ok_Click(object sender, System.EventArgs e)
		{
			// Pushes any pending cell edit into the collection before validating, so the last
			// typed value is not lost.
			_uriList.UpdateData();
			// If validation fails, DialogResult stays unset and the dialog stays open.
			if (!Validate(true)) return;
			this.DialogResult = DialogResult.OK;
		}
		#endregion

		/// <summary>
		/// Runs after the mapper applies an edit, and it reports problems only through e.Hint.
		/// </summary>
		private void _uris_AfterEdit(object sender, CollectionMapperEventArgs e)
		{
			// A null property means the edit covers the whole address; the validation message is
			// shown as a hint instead of blocking the edit.
			if (e.Property == null)
			{
				UriBuilder uri = e.RootInstance as UriBuilder;
				try 
				{
					ZaltaVex.Licensing.v3.SharedToolbox.ValidateUrl(uri.ToString(), true);
				} catch(Exception ex) {
					e.Hint = ex.Message;
				}
			}
		}

		/// <summary>
		/// Runs on each activation, but the Count check starts a row only while the list is empty.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated (e);
			// When rows can be added and the list is empty, a new row is started in edit mode so
			// the user can type at once.
			if (_uris.AllowNew) 
			{
				_uriList.Select();
				if (_uris.Count == 0) 
				{
					// The new row is added first, so that EnterEditMode and ActivateCell have a
					// row to act on.
					_uris.AddNew();
					_uriList.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.EnterEditMode);
					_uriList.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.ActivateCell);
				}
				
			}
		}

		#region Dispose and initialization
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			// The base class is disposed in both cases, after the container.
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_uris", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Scheme");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Host");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Path");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Query");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UriCollectionEditor));
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty13 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty14 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty15 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty16 = new Elrora.Shared.CollectionMapper.MappedProperty();
			this._titleLabel = new Elrora.Shared.ShadowLabel();
			this.shadowLabel2 = new Elrora.Shared.ShadowLabel();
			this.shadowLabel1 = new Elrora.Shared.ShadowLabel();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.skinnedPanel1 = new Elrora.Shared.SkinnedPanel();
			this._variablesScrollPanel = new System.Windows.Forms.Panel();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this._uriList = new ZaltaVex.AppDom.v3.Grid();
			this._uris = new Elrora.Shared.CollectionMapper();
			this._ok = new Elrora.Shared.SkinnedButton();
			this._cancel = new Elrora.Shared.SkinnedButton();
			this.label4 = new System.Windows.Forms.Label();
			this._sample = new Elrora.Shared.ShadowLabel();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			this.skinnedPanel1.SuspendLayout();
			this._variablesScrollPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._uriList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._uris)).BeginInit();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._cancel);
			this.Footer.Controls.Add(this._ok);
			this.Footer.Location = new System.Drawing.Point(0, 414);
			this.Footer.Size = new System.Drawing.Size(692, 37);
			this.Footer.Controls.SetChildIndex(this._ok, 0);
			this.Footer.Controls.SetChildIndex(this._cancel, 0);
			// 
			// Body
			// 
			this.Body.Controls.Add(this._uriList);
			this.Body.Controls.Add(this._sample);
			this.Body.Controls.Add(this.label4);
			this.Body.Controls.Add(this.shadowLabel2);
			this.Body.Controls.Add(this.shadowLabel1);
			this.Body.Controls.Add(this.label3);
			this.Body.Controls.Add(this.label2);
			this.Body.Controls.Add(this.skinnedPanel1);
			this.Body.Location = new System.Drawing.Point(0, 53);
			this.Body.Size = new System.Drawing.Size(692, 360);
			// 
			// _titleLabel
			// 
			this._titleLabel.BackColor = System.Drawing.Color.Transparent;
			this._titleLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this._titleLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this._titleLabel.ForeColor = System.Drawing.Color.White;
			this._titleLabel.Location = new System.Drawing.Point(9, 9);
			this._titleLabel.Name = "_titleLabel";
			this._titleLabel.Size = new System.Drawing.Size(100, 15);
			this._titleLabel.TabIndex = 0;
			this._titleLabel.Text = "Address Editor";
			this._titleLabel.Url = null;
			this._titleLabel.UseCompatibleTextRendering = true;
			// 
			// shadowLabel2
			// 
			this.shadowLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.shadowLabel2.BackColor = System.Drawing.Color.Transparent;
			this.shadowLabel2.Cursor = System.Windows.Forms.Cursors.Default;
			this.shadowLabel2.Font = new System.Drawing.Font("Lucida Console", 9.75F);
			this.shadowLabel2.Location = new System.Drawing.Point(13, 114);
			this.shadowLabel2.Name = "shadowLabel2";
			this.shadowLabel2.Size = new System.Drawing.Size(346, 23);
			this.shadowLabel2.TabIndex = 5;
			this.shadowLabel2.Text = "asmres://assemblyname/resourcename";
			this.shadowLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.shadowLabel2.Url = null;
			// 
			// shadowLabel1
			// 
			this.shadowLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.shadowLabel1.BackColor = System.Drawing.Color.Transparent;
			this.shadowLabel1.Cursor = System.Windows.Forms.Cursors.Default;
			this.shadowLabel1.Font = new System.Drawing.Font("Lucida Console", 9.75F);
			this.shadowLabel1.Location = new System.Drawing.Point(13, 46);
			this.shadowLabel1.Name = "shadowLabel1";
			this.shadowLabel1.Size = new System.Drawing.Size(437, 23);
			this.shadowLabel1.TabIndex = 5;
			this.shadowLabel1.Text = "licres://license|licensefile/resourcename";
			this.shadowLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.shadowLabel1.Url = null;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(201)), ((System.Byte)(211)), ((System.Byte)(231)));
			this.label3.Location = new System.Drawing.Point(27, 67);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(423, 55);
			this.label3.TabIndex = 4;
			this.label3.Text = "\"licres\" URIs contain the target license and resource. URIs can contain the token" +
				"s {filepath} and {exefilepath} which will be replaced with the specific values.";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(10, 12);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(440, 33);
			this.label2.TabIndex = 4;
			this.label2.Text = "Use the list below to edit license resource addresses. In addition to the standar" +
				"d http:// and https:// schemes you can also use the following schemes.\r\n";
			// 
			// skinnedPanel1
			// 
			this.skinnedPanel1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.skinnedPanel1.BackColor = System.Drawing.Color.Transparent;
			this.skinnedPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.skinnedPanel1.Controls.Add(this._variablesScrollPanel);
			this.skinnedPanel1.Controls.Add(this.label5);
			this.skinnedPanel1.Location = new System.Drawing.Point(456, 6);
			this.skinnedPanel1.Name = "skinnedPanel1";
			this.skinnedPanel1.Size = new System.Drawing.Size(228, 180);
			this.skinnedPanel1.TabIndex = 3;
			this.skinnedPanel1.Text = "Variables";
			// 
			// _variablesScrollPanel
			// 
			this._variablesScrollPanel.AutoScroll = true;
			this._variablesScrollPanel.BackColor = System.Drawing.Color.White;
			this._variablesScrollPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._variablesScrollPanel.Controls.Add(this.label6);
			this._variablesScrollPanel.Location = new System.Drawing.Point(17, 62);
			this._variablesScrollPanel.Name = "_variablesScrollPanel";
			this._variablesScrollPanel.Size = new System.Drawing.Size(191, 98);
			this._variablesScrollPanel.TabIndex = 1;
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(90)), ((System.Byte)(116)));
			this.label6.Location = new System.Drawing.Point(0, 0);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(167, 210);
			this.label6.TabIndex = 1;
			this.label6.Text = @"{CPUCount}
{CurrentCulture} - CultureInfo.CurrentCulture.Name
{CurrentUICulture} - CultureInfo.CurrentUICulture.Name
{Day} - DateTime.Now.Day
{DayOfWeek} - DateTime.Now.DayOfWeek
{DisplayHeight} - SystemParameters.PrimaryScreenHeight
{DisplayWidth} - SystemParameters.PrimaryScreenWidth
{FilePath} - Full path of the currently running process
{FileVersion} - File version of the currently running process
{Language} - InstalledUICulture.TwoLetterISOLanguageName
{MachineName} - Environment.MachineName
{Month} - DateTime.Now.Month
{OSName} - Full sanitized version of OSVersion
{OSVersion} - Environment.OSVersion.
{ProductVersion} - Product version of the currently running process
{ProgramFiles} - Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
{ProgramsFolder} - Environment.GetFolderPath(Environment.SpecialFolder.Programs)
{SessionID} - Environment.TickCount
{SystemFolder} - Environment.GetFolderPath(Environment.SpecialFolder.System)
{TemporaryFolder} - Path.GetTempPath()
{UserName} - SecurityIdentity.Username
{Year} - DateTime.Now.Year";
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Location = new System.Drawing.Point(14, 26);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(194, 33);
			this.label5.TabIndex = 0;
			this.label5.Text = "These variables will be replaced when the resource is requested.";
			// 
			// _uriList
			// 
			this._uriList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._uriList.DataSource = this._uris;
			appearance5.BackColor = System.Drawing.SystemColors.Window;
			this._uriList.DisplayLayout.Appearance = appearance5;
			this._uriList.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			ultraGridColumn8.Header.VisiblePosition = 0;
			ultraGridColumn8.Width = 62;
			ultraGridColumn9.Header.VisiblePosition = 1;
			ultraGridColumn9.Width = 141;
			ultraGridColumn10.Header.VisiblePosition = 2;
			ultraGridColumn10.Width = 259;
			ultraGridColumn11.Header.VisiblePosition = 3;
			ultraGridColumn11.Width = 176;
			ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11});
			this._uriList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			this._uriList.DisplayLayout.MaxColScrollRegions = 1;
			this._uriList.DisplayLayout.MaxRowScrollRegions = 1;
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			this._uriList.DisplayLayout.Override.ActiveCellAppearance = appearance1;
			appearance2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(10)), ((System.Byte)(200)), ((System.Byte)(200)), ((System.Byte)(200)));
			appearance2.BackColor2 = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(200)), ((System.Byte)(200)), ((System.Byte)(200)));
			appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance2.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(127)), ((System.Byte)(200)), ((System.Byte)(200)), ((System.Byte)(200)));
			appearance2.ForeColor = System.Drawing.Color.Black;
			this._uriList.DisplayLayout.Override.ActiveRowAppearance = appearance2;
			this._uriList.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;
			this._uriList.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
			appearance3.BackColor = System.Drawing.SystemColors.Window;
			appearance3.TextVAlignAsString = "Middle";
			this._uriList.DisplayLayout.Override.CellAppearance = appearance3;
			this._uriList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
			appearance4.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			appearance4.BackColor2 = System.Drawing.Color.Khaki;
			appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance4.ForeColor = System.Drawing.Color.Black;
			appearance4.Image = ((object)(resources.GetObject("appearance5.Image")));
			this._uriList.DisplayLayout.Override.DataErrorCellAppearance = appearance4;
			appearance6.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			appearance6.BackColor2 = System.Drawing.Color.Khaki;
			appearance6.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance6.ForeColor = System.Drawing.Color.Black;
			appearance6.Image = ((object)(resources.GetObject("appearance6.Image")));
			this._uriList.DisplayLayout.Override.DataErrorRowAppearance = appearance6;
			appearance7.Image = ((object)(resources.GetObject("appearance7.Image")));
			this._uriList.DisplayLayout.Override.DataErrorRowSelectorAppearance = appearance7;
			this._uriList.DisplayLayout.Override.DefaultRowHeight = 24;
			appearance8.BorderColor = System.Drawing.SystemColors.Control;
			this._uriList.DisplayLayout.Override.RowAppearance = appearance8;
			this._uriList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
			this._uriList.DisplayLayout.Override.RowSelectorStyle = Infragistics.Win.HeaderStyle.XPThemed;
			this._uriList.DisplayLayout.Override.RowSelectorWidth = 24;
			appearance9.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(248)), ((System.Byte)(252)), ((System.Byte)(254)));
			appearance9.BackColor2 = System.Drawing.Color.FromArgb(((System.Byte)(232)), ((System.Byte)(245)), ((System.Byte)(253)));
			appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance9.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(216)), ((System.Byte)(240)), ((System.Byte)(250)));
			appearance9.ForeColor = System.Drawing.Color.Black;
			this._uriList.DisplayLayout.Override.SelectedRowAppearance = appearance9;
			this._uriList.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this._uriList.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._uriList.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
			appearance10.BackColor = System.Drawing.SystemColors.Window;
			this._uriList.DisplayLayout.Override.TemplateAddRowCellAppearance = appearance10;
			this._uriList.DisplayLayout.Override.TemplateAddRowPrompt = "New Address...";
            appearance11.ForeColor = System.Drawing.SystemColors.ControlDark;
			this._uriList.DisplayLayout.Override.TemplateAddRowPromptAppearance = appearance11;
			this._uriList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
			this._uriList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this._uriList.Font = new System.Drawing.Font("Segoe UI", 9F);
			this._uriList.Location = new System.Drawing.Point(13, 215);
			this._uriList.Name = "_uriList";
			this._uriList.NewPrompt = "New Address...";
			this._uriList.RowUpdateCancelAction = Infragistics.Win.UltraWinGrid.RowUpdateCancelAction.RetainDataAndActivation;
			this._uriList.Size = new System.Drawing.Size(664, 127);
			this._uriList.TabIndex = 1;
			this._uriList.UseAppStyling = false;
			this._uriList.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._uriList_InitializeRow);
			this._uriList.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._uriList_ClickCellButton);
			this._uriList.CellListSelect += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._uriList_CellListSelect);
			this._uriList.AfterRowUpdate += new Infragistics.Win.UltraWinGrid.RowEventHandler(this._uriList_AfterRowUpdate);
			this._uriList.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._uriList_AfterCellUpdate);
			// 
			// _uris
			// 
			this._uris.CollectionType = typeof(System.UriBuilder);
			this._uris.Name = "_uris";
			mappedProperty13.SourceProperty = "Scheme";
			mappedProperty14.SourceProperty = "Host";
			mappedProperty15.SourceProperty = "Path";
			mappedProperty16.SourceProperty = "Query";
			this._uris.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty13,
            mappedProperty14,
            mappedProperty15,
            mappedProperty16});
			this._uris.WrapperType = typeof(Elrora.Shared.GenericDataChangeWrapper);
			this._uris.BeforeAddNew += new Elrora.Shared.CollectionMapperEventHandler(this._uris_BeforeAddNew);
			this._uris.AfterEdit += new Elrora.Shared.CollectionMapperEventHandler(this._uris_AfterEdit);
			// 
			// _ok
			// 
			this._ok.Location = new System.Drawing.Point(473, 5);
			this._ok.Name = "_ok";
			this._ok.Size = new System.Drawing.Size(100, 25);
			this._ok.TabIndex = 0;
			this._ok.Text = "O&K";
			this._ok.UseVisualStyleBackColor = true;
			this._ok.Click += new System.EventHandler(this._ok_Click);
			// 
			// _cancel
			// 
			this._cancel.CausesValidation = false;
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(579, 5);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(100, 25);
			this._cancel.TabIndex = 0;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(201)), ((System.Byte)(211)), ((System.Byte)(231)));
			this.label4.Location = new System.Drawing.Point(27, 134);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(423, 52);
			this.label4.TabIndex = 6;
			this.label4.Text = "\"asmres\" URIs link specific resources in .NET assemblies. The \"host\" is the asse" +
				"mbly and the assembly is loaded using a partial assembly name.";
			// 
			// _sample
			// 
			this._sample.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._sample.BackColor = System.Drawing.Color.Transparent;
			this._sample.Cursor = System.Windows.Forms.Cursors.Default;
			this._sample.Font = new System.Drawing.Font("Lucida Console", 8F);
			this._sample.Location = new System.Drawing.Point(14, 189);
			this._sample.Name = "_sample";
			this._sample.Size = new System.Drawing.Size(663, 23);
			this._sample.TabIndex = 6;
			this._sample.Text = "Resolved Address Sample...";
			this._sample.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this._sample.Url = null;
			// 
			// UriCollectionEditor
			// 
			this.AcceptButton = this._ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this._cancel;
			this.ClientSize = new System.Drawing.Size(692, 451);
			this.MinimumSize = new System.Drawing.Size(642, 477);
			this.Name = "UriCollectionEditor";
			this.SubTitle = "Use the list to edit resource addresses and reference urls";
			this.Text = "Address Editor";
			this.Title = "Address Editor";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			this.skinnedPanel1.ResumeLayout(false);
			this._variablesScrollPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._uriList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._uris)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
