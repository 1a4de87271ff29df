/*
 * Lets the user pick a concrete class from an assembly, either one handed in through PickAssembly
 * before the form loads or one loaded from disk with the browse button. UpdateFromAssembly fills
 * the header from the assembly's attributes and fills the grid with each non-abstract type that
 * matches BaseTypes, flagging those that match HiglightTypes. Each grid row is an object array
 * whose fourth item is the Type. The row handlers read that Type back to set the icon and to keep
 * SelectedType in step with the active row. OK, or a double-click, closes the dialog with OK only
 * while SelectedType is non-null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Licensing.EldeVan.v3 {
	public class PickTypeForm:BaseDialog {
		private string[] _baseTypes = null;
		private string[] _highlightTypes = null;
		private Assembly _pickAssembly = null;
		private Type _selectedType = null;
		private System.ComponentModel.IContainer components = null;

		public PickTypeForm() {
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			InitializeComponent();
			ContextHelpAddress = "ms-help://ZaltaVex/DLXS/3/html/Manager/Reference/UI/Pick Type Form.html";
			_assemblyTitle.Font = this.BoldFont;
		}

		/// <summary>
		/// Read each time the grid is filled, so it must be set before the form loads or before the
		/// user browses; a later change has no effect on rows already listed.
		/// </summary>
		public string[] BaseTypes {
			get { return _baseTypes; }
			set { _baseTypes = value; }
		}
		/// <summary>
		/// Matched the same way as BaseTypes; it only decides which rows show a bold icon cell and
		/// never hides a row.
		/// </summary>
		public string[] HiglightTypes {
			get { return _highlightTypes; }
			set { _highlightTypes = value; }
		}

		/// <summary>
		/// After a successful browse this holds the assembly loaded from the chosen file.
		/// </summary>
		public Assembly PickAssembly {
			get { return _pickAssembly; }
			set { _pickAssembly = value; }
		}

		/// <summary>
		/// A caller may preset this; OK then accepts it even if no row is ever activated, though
		/// activating a row replaces it.
		/// </summary>
		public Type SelectedType {
			get { return _selectedType; }
			set { _selectedType = value; }
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			// An assembly supplied before showing fixes the choice, so browsing is turned off.
			if (_pickAssembly != null) {
				_browseAssembly.Enabled = false;
				UpdateFromAssembly(_pickAssembly);
			}
		}

		private void _browseAssembly_Click(object sender, EventArgs e) {
			using (System.Windows.Forms.OpenFileDialog od = new System.Windows.Forms.OpenFileDialog()) {
				od.Filter = "Assembly Files (*.dll;*.exe)|*.dll;*.exe";
				if (od.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) {
					// LoadFrom keeps the assembly loaded in this domain for the life of the
					// process.
					try {
						_pickAssembly = Assembly.LoadFrom(od.FileName);
					} catch (BadImageFormatException) {
						ShowError(_assembly, "The selected file is not a .NET assembly.");
						return;
					}
					UpdateFromAssembly(_pickAssembly);
				}
			}
		}

		/// <summary>
		/// Refills the grid between BeginUpdate and EndUpdate so rows are not redrawn one by one.
		/// </summary>
		private void UpdateFromAssembly(Assembly asm) {
			_classCollection.BeginUpdate();
			_classCollection.Clear();
			Type[] types;
			try {
				types = asm.GetTypes();
			} catch (System.Reflection.ReflectionTypeLoadException rtlex) {
				Elrora.Shared.ExceptionManager.Process(rtlex, true);
				Elrora.Shared.MessageBoxEx.Show(this, "PickType_CouldNotGetAllTypes", "Some of the types from the assembly could not be loaded.");
				// The Types array of this exception holds null in the slots of types that failed
				// to load, which is why the sort and the loop below must cope with nulls.
				types = rtlex.Types;
			}
			System.Reflection.AssemblyDescriptionAttribute adaDescription = System.Attribute.GetCustomAttribute(asm, typeof(System.Reflection.AssemblyDescriptionAttribute)) as System.Reflection.AssemblyDescriptionAttribute;
			if (adaDescription != null) _assemblyDescription.Text = adaDescription.Description;
			else _assemblyDescription.Text = null;

			System.Reflection.AssemblyTitleAttribute adaTitle = System.Attribute.GetCustomAttribute(asm, typeof(System.Reflection.AssemblyTitleAttribute)) as System.Reflection.AssemblyTitleAttribute;
			// Title falls back to product, then to the simple assembly name, so the header is
			// never left blank.
			if (adaTitle != null) _assemblyTitle.Text = adaTitle.Title;
			else {
				System.Reflection.AssemblyProductAttribute adaProduct = System.Attribute.GetCustomAttribute(asm, typeof(System.Reflection.AssemblyProductAttribute)) as System.Reflection.AssemblyProductAttribute;
				if (adaProduct != null) _assemblyTitle.Text = adaProduct.Product;
				else _assemblyTitle.Text = asm.GetName().Name;
			}
			_assembly.Text = asm.FullName;

			// Sorts by full type name; the comparer puts nulls first and the loop skips them.
			Array.Sort(types, new TypeComparer<Type>());
			foreach (Type type in types) {
				// Interfaces are abstract, so only concrete classes pass; a null BaseTypes lists
				// every concrete class.
				if (type != null && !type.IsAbstract && (_baseTypes == null || IsOfTypeAny(type, _baseTypes))) {
					string description;
					System.ComponentModel.DescriptionAttribute adDescription = System.Attribute.GetCustomAttribute(type, typeof(System.ComponentModel.DescriptionAttribute)) as System.ComponentModel.DescriptionAttribute;
					if (adDescription != null) description = adDescription.Description;
					else description = type.Name;
					// Column order matters: index 3 holds the Type and index 4 the highlight flag,
					// read back by the row handlers.
					_classCollection.Add(new object[] { description, type.Name, type.Namespace, type, IsOfTypeAny(type, _highlightTypes) });
				}
			}
			// The grid starts disabled in the designer and is enabled after the first fill, even
			// when no type passed the filter.
			_classList.Enabled = true;

			_classCollection.EndUpdate();
		}

		/// <summary>
		/// Matches by full name against the class, each base class short of object, and every
		/// interface; null or empty lists never match.
		/// </summary>
		private bool IsOfTypeAny(Type type, string[] types) {
			if (types == null || types.Length == 0) return false;

			// Example: for class Foo : Bar implementing IDisposable and types
			// {"System.IDisposable"}, the class loop checks Foo then Bar without a match, and the
			// interface loop then matches, so the result is true.
			foreach (string typeName in types) {
				// Stops at object, so "System.Object" never matches through this loop.
				for (Type ltype = type; ltype != null && ltype != typeof(object); ltype = ltype.BaseType) {
					if (ltype.FullName == typeName) return true;
				}
				foreach (Type iface in type.GetInterfaces()) {
					if (iface.FullName == typeName) return true;
				}
			}
			return false;
		}

		private void _classList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
			// The added Icon column sits at position 0; its cells cannot be activated and only
			// carry the per-row icon set in InitializeRow.
			Infragistics.Win.UltraWinGrid.UltraGridColumn column = Toolbox.AddDeleteColumn(e.Layout, false, "Icon", 0);
			column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
		}

		private void _classList_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e) {
			// GetRealObject gives back the object array that UpdateFromAssembly added for this
			// row.
			object[] rowValues = _classCollection.GetRealObject(e.Row.ListObject) as object[];

			Infragistics.Win.UltraWinGrid.UltraGridCell cell = e.Row.Cells["Icon"];
			// Bold marks the rows whose type matched HiglightTypes.
			if ((bool)rowValues[4]) cell.Appearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
			Type t = rowValues[3] as Type;
			// Type.IsPublic is false for nested types, so nested classes, even public ones, get
			// the private icon.
			cell.Appearance.Image = t.IsPublic ? Icons.GetIconAt(CommonIconIndex.ClassPublic) : Icons.GetIconAt(CommonIconIndex.ClassPrivate);
		}

		private void _classList_AfterRowActivate(object sender, EventArgs e) {
			// SelectedType follows the active row, so OK returns whatever row was last activated.
			if (_classList.ActiveRow == null) _selectedType = null;
			else {
				object[] rowValues = _classCollection.GetRealObject(_classList.ActiveRow.ListObject) as object[];
				_selectedType = rowValues[3] as Type;
			}
		}

		private void _classList_DoubleClickCell(object sender, Infragistics.Win.UltraWinGrid.DoubleClickCellEventArgs e) {
			// Double-click goes through the same check as OK, so an empty selection still shows
			// the error.
			_ok_Click(_ok, e);
		}

		private void _ok_Click(object sender, EventArgs e) {
			// The error is shown against the grid, and the dialog stays open because DialogResult
			// is left unset.
			if (_selectedType == null) ShowError(_classList, "Please select a class.");
			else this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		protected override void Dispose(bool disposing) {
			// components holds the designer's container, which may be null when no component
			// needed one.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.UltraWinGrid.UltraGridBand _classCollection_DesignTimeLayout_Band_0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_classCollection", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn UltraDataColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.UltraWinGrid.UltraGridColumn UltraDataColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name");
			Infragistics.Win.UltraWinGrid.UltraGridColumn UltraDataColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Namespace");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Elrora.Shared.CollectionMapper.MappedProperty _mp0 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty _mp1 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty _mp2 = new Elrora.Shared.CollectionMapper.MappedProperty();
			this.skinnedPanel1 = new Elrora.Shared.SkinnedPanel();
			this._assemblyDescription = new Elrora.Shared.ShadowLabel();
			this._assemblyTitle = new Elrora.Shared.ShadowLabel();
			this._ok = new Elrora.Shared.SkinnedButton();
			this._cancel = new Elrora.Shared.SkinnedButton();
			this._browseAssembly = new Elrora.Shared.SkinnedButton();
			this._assembly = new System.Windows.Forms.TextBox();
			this._classList = new ZaltaVex.AppDom.v3.Grid();
			this._classCollection = new Elrora.Shared.CollectionMapper();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			this.skinnedPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._classList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._classCollection)).BeginInit();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._cancel);
			this.Footer.Controls.Add(this._ok);
			this.Footer.Location = new System.Drawing.Point(0, 405);
			this.Footer.Size = new System.Drawing.Size(633, 37);
			// 
			// Body
			// 
			this.Body.Controls.Add(this._classList);
			this.Body.Controls.Add(this.skinnedPanel1);
			this.Body.Controls.Add(this._browseAssembly);
			this.Body.Controls.Add(this._assembly);
			this.Body.Location = new System.Drawing.Point(0, 53);
			this.Body.Size = new System.Drawing.Size(633, 351);
			// 
			// skinnedPanel1
			// 
			this.skinnedPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.skinnedPanel1.BackColor = System.Drawing.Color.Transparent;
			this.skinnedPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.skinnedPanel1.Controls.Add(this._assemblyDescription);
			this.skinnedPanel1.Controls.Add(this._assemblyTitle);
			this.skinnedPanel1.Location = new System.Drawing.Point(8, 45);
			this.skinnedPanel1.Name = "skinnedPanel1";
			this.skinnedPanel1.Size = new System.Drawing.Size(616, 76);
			this.skinnedPanel1.TabIndex = 14;
			// 
			// _assemblyDescription
			// 
			this._assemblyDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._assemblyDescription.BackColor = System.Drawing.Color.Transparent;
			this._assemblyDescription.Cursor = System.Windows.Forms.Cursors.Default;
			this._assemblyDescription.Location = new System.Drawing.Point(17, 31);
			this._assemblyDescription.Name = "_assemblyDescription";
			this._assemblyDescription.Size = new System.Drawing.Size(582, 30);
			this._assemblyDescription.TabIndex = 1;
			this._assemblyDescription.Url = null;
			// 
			// _assemblyTitle
			// 
			this._assemblyTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._assemblyTitle.BackColor = System.Drawing.Color.Transparent;
			this._assemblyTitle.Cursor = System.Windows.Forms.Cursors.Default;
			this._assemblyTitle.Location = new System.Drawing.Point(16, 14);
			this._assemblyTitle.Name = "_assemblyTitle";
			this._assemblyTitle.Size = new System.Drawing.Size(583, 23);
			this._assemblyTitle.TabIndex = 0;
			this._assemblyTitle.Url = null;
			// 
			// _ok
			// 
			this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._ok.Location = new System.Drawing.Point(413, 6);
			this._ok.Name = "_ok";
			this._ok.Size = new System.Drawing.Size(100, 25);
			this._ok.TabIndex = 11;
			this._ok.Text = "&OK";
			this._ok.UseVisualStyleBackColor = true;
			this._ok.Click += new System.EventHandler(this._ok_Click);
			// 
			// _cancel
			// 
			this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(519, 6);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(100, 25);
			this._cancel.TabIndex = 10;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// _browseAssembly
			// 
			this._browseAssembly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._browseAssembly.Location = new System.Drawing.Point(592, 12);
			this._browseAssembly.Name = "_browseAssembly";
			this._browseAssembly.Size = new System.Drawing.Size(27, 23);
			this._browseAssembly.TabIndex = 8;
			this._browseAssembly.Text = "...";
			this._browseAssembly.UseVisualStyleBackColor = true;
			this._browseAssembly.Click += new System.EventHandler(this._browseAssembly_Click);
			// 
			// _assembly
			// 
			this._assembly.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._assembly.Location = new System.Drawing.Point(13, 12);
			this._assembly.Name = "_assembly";
			this._assembly.ReadOnly = true;
			this._assembly.Size = new System.Drawing.Size(573, 23);
			this._assembly.TabIndex = 7;
			this._assembly.Text = "Select assembly...";
			// 
			// _classList
			// 
			this._classList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._classList.DataSource = this._classCollection;
			UltraDataColumn2.Header.VisiblePosition = 0;
			UltraDataColumn2.Width = 213;
			UltraDataColumn23.Header.VisiblePosition = 1;
			UltraDataColumn4.Header.VisiblePosition = 2;
			UltraDataColumn4.Width = 162;
			_classCollection_DesignTimeLayout_Band_0.Columns.AddRange(new object[] {
            UltraDataColumn2,
            UltraDataColumn23,
            UltraDataColumn4});
			this._classList.DisplayLayout.BandsSerializer.Add(_classCollection_DesignTimeLayout_Band_0);
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			this._classList.DisplayLayout.Override.SelectedCellAppearance = appearance1;
			appearance2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			appearance2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			this._classList.DisplayLayout.Override.SelectedRowAppearance = appearance2;
			this._classList.Enabled = false;
			this._classList.ListMode = true;
			this._classList.Location = new System.Drawing.Point(13, 127);
			this._classList.Name = "_classList";
			this._classList.Size = new System.Drawing.Size(606, 209);
			this._classList.TabIndex = 15;
			this._classList.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._classList_InitializeRow);
			this._classList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._classList_InitializeLayout);
			this._classList.DoubleClickCell += new Infragistics.Win.UltraWinGrid.DoubleClickCellEventHandler(this._classList_DoubleClickCell);
			this._classList.AfterRowActivate += new System.EventHandler(this._classList_AfterRowActivate);
			// 
			// _classCollection
			// 
			this._classCollection.Name = "_classCollection";
			_mp0.Name = "Description";
			_mp0.VirtualType = "System.String";
			_mp1.Name = "Name";
			_mp1.VirtualType = "System.String";
			_mp2.Name = "Namespace";
			_mp2.VirtualType = "System.String";
			this._classCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            _mp0,
            _mp1,
            _mp2});
			// 
			// PickTypeForm
			// 
			this.AcceptButton = this._ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this._cancel;
			this.ClientSize = new System.Drawing.Size(633, 442);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.Name = "PickTypeForm";
			this.SubTitle = "Select the class from the assembly to load";
			this.Text = "Pick Type";
			this.Title = "Pick Class";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			this.Body.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			this.skinnedPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._classList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._classCollection)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private Elrora.Shared.SkinnedButton _cancel;
		private Elrora.Shared.SkinnedButton _ok;
		private Elrora.Shared.SkinnedPanel skinnedPanel1;
		private Elrora.Shared.ShadowLabel _assemblyDescription;
		private Elrora.Shared.ShadowLabel _assemblyTitle;
		private Elrora.Shared.SkinnedButton _browseAssembly;
		private System.Windows.Forms.TextBox _assembly;
		private ZaltaVex.AppDom.v3.Grid _classList;
		private Elrora.Shared.CollectionMapper _classCollection;

		/// <summary>
		/// Compares by ToString, which for Type is the full name including namespace.
		/// </summary>
		private class TypeComparer<T>:IComparer<T> {
			/// <summary>
			/// String.CompareTo compares by the current culture, so the order follows culture rules
			/// rather than ordinal character codes.
			/// </summary>
			int IComparer<T>.Compare(T x, T y) {
				if (x == null && y == null) return 0;
				if (x == null) return -1;
				if (y == null) return 1;
				return x.ToString().CompareTo(y.ToString());
			}
		}
	}
}
