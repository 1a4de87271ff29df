/*
 * Lets the user check concrete types from one assembly, either preset through PickAssembly or
 * chosen with the browse button. UpdateFromAssembly fills the checkbox list with non-abstract
 * types, optionally filtered by BaseType, and only then enables the list and the All/None buttons.
 * Types reads the checked rows back through each row's Tag. BaseType and PickAssembly are only
 * read when an assembly is loaded, so they must be set before the form is shown.
 */
using ZaltaVex.AppDom.v3;
using Microsoft.Win32;
using System;
using Infragistics.Win.UltraWinTree;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Infragistics.Win;
using System.Xml.Serialization;
using System.Reflection;
using System.Diagnostics;
using Elrora.Shared;

namespace ZaltaVex.Manager
{
    public partial class PickTypeForm : BaseDialog
    {
        /// <summary>
        /// Full type name matched against each candidate's base chain; null turns the filter off
        /// and lists every non-abstract type.
        /// </summary>
        private String _baseType;
        private Assembly _pickAssembly;

        public PickTypeForm()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Font = System.Drawing.SystemFonts.MessageBoxFont;
            InitializeComponent();

            _typeList.SmallImageList = Icons.GetImageList();

            _assemblyTitle.Font = BoldFont;
        }

        #region Properties

        public String BaseType
        {
            get { return _baseType; }
            set { _baseType = value; }
        }

        public Assembly PickAssembly
        {
            get { return _pickAssembly; }
            set { _pickAssembly = value; }
        }

        /// <summary>
        /// Builds the result in list order from checked rows only, so it is an empty array when
        /// nothing is checked or no assembly was loaded.
        /// </summary>
        public Type[] Types
        {
            get
            {
                ArrayList types = new ArrayList();
                foreach (ListViewItem item in _typeList.Items)
                {
                    if (item.Checked) types.Add(item.Tag as Type);
                }
                return types.ToArray(typeof(Type)) as Type[];
            }
        }

        public override string ContextHelpAddress
        {
            get
            {
                // Falls back to a fixed help page only when the base dialog has no address of its
                // own.
                if (base.ContextHelpAddress == null) return "ms-help://ZaltaVex/DLXS/3/html/Manager/Reference/UI/Pick Type Form.html";
                return base.ContextHelpAddress;
            }
        }
        
        #endregion
        

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A preset assembly is listed at load and browsing is disabled, so the user cannot
            // swap it for another.
            if (_pickAssembly != null)
            {
                _browseAssembly.Enabled = false;
                UpdateFromAssembly(_pickAssembly);
            }
        }
        
        private void _browseAssembly_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Assembly Files (*.dll;*.exe)|*.dll;*.exe";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Assembly asm;
                    // Only BadImageFormatException is handled: it is reported and the current list
                    // is left unchanged.
                    try
                    {
                        asm = Assembly.LoadFrom(dlg.FileName);
                    }
                    catch (BadImageFormatException ex)
                    {
                        ExceptionManager.Process(ex, true);
                        return;
                    }
                    UpdateFromAssembly(asm);
                }
            }
        }

        void UpdateFromAssembly(Assembly asm)
        {
            // Cleared first so that loading a second assembly replaces the rows instead of
            // appending to them.
            _typeList.Items.Clear();
            Type[] types;
            try
            {
                types = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // The partial type array is used after reporting; its entries for types that
                // failed to load are null and are skipped below.
                ExceptionManager.Process(ex, true);
                types = ex.Types;
            }

            AssemblyDescriptionAttribute desc = Attribute.GetCustomAttribute(asm, typeof(AssemblyDescriptionAttribute)) as AssemblyDescriptionAttribute;
            if (desc != null)
            {
                _assemblyDescription.Text = desc.Description;
            }
            else
            {
                _assemblyDescription.Text = null;
            }

            // Title falls back from AssemblyTitle to AssemblyProduct and then to the assembly's
            // simple name.
            AssemblyTitleAttribute title = Attribute.GetCustomAttribute(asm, typeof(AssemblyTitleAttribute)) as AssemblyTitleAttribute;
            if (title != null)
            {
                _assemblyTitle.Text = title.Title;
            }
            else
            {
                AssemblyProductAttribute product = Attribute.GetCustomAttribute(asm, typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
                if (product != null)
                {
                    _assemblyTitle.Text = product.Product;
                }
                else
                {
                    _assemblyTitle.Text = asm.GetName().Name;
                }
            }

            _assembly.Text = asm.FullName;
            foreach (Type type in types)
            {
                if (type != null && !type.IsAbstract)
                {
                    if (_baseType != null)
                    {
                        bool derivesClass = false;
                        // Walks the base-class chain starting at the type itself and stopping
                        // before object, comparing full names as strings. For example, with
                        // BaseType "A.Widget" and class B deriving from A.Widget, B fails and
                        // A.Widget matches. Interfaces are not considered.
                        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                        {
                            if (t.FullName == _baseType)
                            {
                                derivesClass = true;
                                break;
                            }
                        }
                        if (!derivesClass) continue;
                    }
                    DescriptionAttribute desc2 = Attribute.GetCustomAttribute(type, typeof(DescriptionAttribute)) as DescriptionAttribute;
                    string description;
                    if (desc2 != null) description = desc2.Description;
                    else description = type.Name;

                    // Key is the full name, text is the Description attribute or the short name;
                    // non-public types, including nested ones whose IsPublic is false, get the
                    // private class icon.
                    ListViewItem item = _typeList.Items.Add(type.FullName, description, (int)CommonIconIndex.VsClass);
                    if (type.IsPublic != true)
                    {
                        item.ImageIndex = (int)CommonIconIndex.VsClassPrivate;
                    }
                    item.SubItems.Add(type.Name);
                    item.SubItems.Add(type.Namespace);
                    item.Tag = type;
                }
            }
            // Enabled even when no type passed the filter, leaving an empty list.
            _typeList.Enabled = true;
            _all.Enabled = true;
            _none.Enabled = true;
        }

        private void _all_Click(object sender, EventArgs e)
        {
            SelectItems(true);
        }

        private void _none_Click(object sender, EventArgs e)
        {
            SelectItems(false);
        }

        /// <summary>
        /// Sets the check state of every row; shared by the All and None buttons.
        /// </summary>
        void SelectItems(bool selected)
        {
            foreach (ListViewItem item in _typeList.Items)
            {
                item.Checked = selected;
            }
        }
    }
}
