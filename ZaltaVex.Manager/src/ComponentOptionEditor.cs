/*
 * Lists the application's components from DomSettings.Dom.Components in a checkable list view and
 * lets the user add, remove and enable or disable them. LoadOptions rebuilds the rows through
 * AddComponent, which stores each settings entry in its row's Tag. The handlers read that Tag to
 * find the entry and, by its Type string, the live ApplicationComponent in
 * DomApplication.Components. Edits take effect as they are made: checking a row sets Load, and Add
 * and Remove change both collections at once, which leaves SaveOptions and ValidateOptions empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Elrora.Shared;
using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Manager
{
	public class ComponentOptionEditor : OptionEditor
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView _components;
		private System.Windows.Forms.ColumnHeader _componentColumn;
		private System.Windows.Forms.ColumnHeader _descriptionColumn;
		private SkinnedButton _add;
		private SkinnedButton _remove;

		public ComponentOptionEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The image list is set on the first parent change only, and later changes keep it; every
		/// row uses image 0 from it.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			if (_components.SmallImageList == null)
				_components.SmallImageList = Icons.GetImageList(CommonIconIndex.Component16);

			base.OnParentChanged(e);
		}

		public override void LoadOptions()
		{
			// Clearing first stops a repeated load from duplicating rows.
			_components.Items.Clear();
			foreach (DomSettings.Dom.Component comp in DomSettings.Dom.Components)
			{
				AddComponent(comp);
			}
		}

		private void AddComponent(DomSettings.Dom.Component component)
		{
			// The new row takes the component name as its text and image index 0.
			ListViewItem item = _components.Items.Add(component.Name, 0);
			item.Tag = component;
			if (component.BuiltIn)
				item.Text += " [Built In]";
			item.SubItems.Add(component.Description);
			item.ToolTipText = component.Path;
			// Built-in entries always show checked, whatever Load holds; a built-in entry named
			// "Foo" with Load false shows as "Foo [Built In]" and is checked.
			item.Checked = component.Load || component.BuiltIn;
		}

		public override void SaveOptions()
		{
		}

		public override void ValidateOptions(ErrorReporter reporter)
		{
		}

		#region --- Event Handlers ---
		private void _add_Click(object sender, EventArgs e)
		{
			using (PickTypeForm dlg = new PickTypeForm())
			{
				// Limits the picker to the full name of ApplicationComponent, so the user picks
				// from types of that base.
				dlg.BaseType = typeof(ApplicationComponent).FullName;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					Type[] types = dlg.Types;
					if (types == null || types.Length == 0)
						return;
					bool add;
					ApplicationComponent comp;

					foreach (Type type in dlg.Types)
					{
						add = true;
						// A type whose full name already matches an entry's Type is warned about
						// and skipped, and the loop goes on with the other picked types.
						foreach (DomSettings.Dom.Component existing in DomSettings.Dom.Components)
						{
							if (existing.Type == type.FullName)
							{
								MessageBoxEx.Show(this, SR.GetString("M_ComponentAlreadyExists", type.FullName), "UI_Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								add = false;
								break;
							}
						}
						if (add)
						{
							try
							{
								this.Cursor = Cursors.WaitCursor;
								// The instance is built through its parameterless constructor; the
								// new row is then built from the settings entry found by the
								// type's full name after the add.
								comp = Activator.CreateInstance(type) as ApplicationComponent;
								DomApplication.Components.Add(comp);
								AddComponent(DomSettings.Dom.Components[type.FullName]);
							}
							catch (Exception ex)
							{
								// A failure for one type is handled here, and the loop goes on
								// with the next type; finally puts the cursor back either way.
								ExceptionManager.Process(ex);
							}
							finally
							{
								this.Cursor = Cursors.Default;
							}
						}
					}
				}
			}
		}

		private void _remove_Click(object sender, EventArgs e)
		{
			// Only the first selected row is removed: the live component, then the row, then the
			// settings entry.
			if (_components.SelectedItems.Count > 0)
			{
				DomSettings.Dom.Component component = _components.SelectedItems[0].Tag as DomSettings.Dom.Component;
				DomApplication.Components.Remove(DomApplication.Components.GetByType(component.Type));
				_components.Items.Remove(_components.SelectedItems[0]);
				DomSettings.Dom.Components.Delete(component.Type);
			}
		}

		private void _components_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_components.SelectedItems.Count == 0)
			{
				_remove.Enabled = false;
				return;
			}
			DomSettings.Dom.Component component = _components.SelectedItems[0].Tag as DomSettings.Dom.Component;
			// Remove follows the live component's CanRemove; a settings entry with no live
			// component can always be removed.
			ApplicationComponent comp = DomApplication.Components.GetByType(component.Type);
			if (comp != null)
			{
				_remove.Enabled = comp.CanRemove;
			}
			else
			{
				_remove.Enabled = true;
			}
		}

		private void _components_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			DomSettings.Dom.Component component = e.Item.Tag as DomSettings.Dom.Component;
			if (component == null)
				return;
			// A built-in row that gets unchecked is checked again at once, so its Load value is
			// never cleared here.
			if (component.BuiltIn && !e.Item.Checked)
			{
				e.Item.Checked = true;
				return;
			}
			component.Load = e.Item.Checked;
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._components = new System.Windows.Forms.ListView();
			this._componentColumn = new System.Windows.Forms.ColumnHeader();
			this._descriptionColumn = new System.Windows.Forms.ColumnHeader();
			this._add = new Elrora.Shared.SkinnedButton();
			this._remove = new Elrora.Shared.SkinnedButton();
			this.SuspendLayout();
			// 
			// _components
			// 
			this._components.CheckBoxes = true;
			this._components.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._componentColumn,
            this._descriptionColumn});
			this._components.Dock = System.Windows.Forms.DockStyle.Top;
			this._components.Location = new System.Drawing.Point(0, 0);
			this._components.Name = "_components";
			this._components.ShowItemToolTips = true;
			this._components.Size = new System.Drawing.Size(438, 268);
			this._components.TabIndex = 0;
			this._components.UseCompatibleStateImageBehavior = false;
			this._components.View = System.Windows.Forms.View.Details;
			this._components.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this._components_ItemChecked);
			this._components.SelectedIndexChanged += new System.EventHandler(this._components_SelectedIndexChanged);
			// 
			// _componentColumn
			// 
			this._componentColumn.Text = "Component";
			this._componentColumn.Width = 200;
			// 
			// _descriptionColumn
			// 
			this._descriptionColumn.Text = "Description";
			this._descriptionColumn.Width = 300;
			// 
			// _add
			// 
			this._add.Location = new System.Drawing.Point(0, 274);
			this._add.Name = "_add";
			this._add.Size = new System.Drawing.Size(75, 23);
			this._add.TabIndex = 1;
			this._add.Text = "&Add...";
			this._add.UseVisualStyleBackColor = true;
			this._add.Click += new System.EventHandler(this._add_Click);
			// 
			// _remove
			// 
			this._remove.Location = new System.Drawing.Point(81, 274);
			this._remove.Name = "_remove";
			this._remove.Size = new System.Drawing.Size(75, 23);
			this._remove.TabIndex = 2;
			this._remove.Text = "&Remove";
			this._remove.UseVisualStyleBackColor = true;
			this._remove.Click += new System.EventHandler(this._remove_Click);
			// 
			// ComponentOptionEditor
			// 
			this.Controls.Add(this._remove);
			this.Controls.Add(this._add);
			this.Controls.Add(this._components);
			this.Name = "ComponentOptionEditor";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
