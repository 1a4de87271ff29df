/*
 * Edits the custom license-code algorithms held in Settings.EldeVan.CustomAlgorithms through a
 * grid bound to a collection mapper. LoadOptions maps the settings list into the grid. Add has the
 * user pick a type implementing ILicenseCodeSupport and then a CodeAlgorithm value, and writes a
 * new entry straight into settings. Remove deletes the active row's entry from settings. Because
 * changes go to settings as they happen, the grid is remapped after each one to show them.
 */
using System;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Summary description for CustomAlgorithmOptionEditor.
	/// </summary>
	public partial class CustomAlgorithmOptionEditor : ZaltaVex.AppDom.v3.OptionEditor
	{
		public CustomAlgorithmOptionEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Options%20Form.html";
		}

		public override void LoadOptions()
		{
			// The same call is repeated after Add and Remove so the grid shows the changed
			// settings list.
			_customAlgorithmCollection.MapCollection(Settings.EldeVan.CustomAlgorithms);
		}

		public override void SaveOptions()
		{
            // Nothing is copied here: entries are already in settings, so saving only makes
            // LicenseComponent reload them.
            LicenseComponent.Instance.LoadCustomAlgorithms();
		}

		/// <param name="reporter"></param>
		public override void ValidateOptions(ZaltaVex.AppDom.v3.ErrorReporter reporter)
		{
		}

		private void _customLimitList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
		{
			// Stretches the last column (Assembly) to fill the grid's width.
			e.Layout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
			// Cells stay editable in place, but the grid may not add or delete rows, so rows
			// change only through the Add and Remove buttons.
			e.Layout.Bands[0].Columns[0].CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
			e.Layout.Bands[0].Columns[1].CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
			e.Layout.Bands[0].Columns[2].CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
			e.Layout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			e.Layout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
		}

		private void _add_Click(object sender, System.EventArgs e)
		{
			using (PickTypeForm form = new PickTypeForm())
			{
				form.BaseTypes = new string[] { typeof(ZaltaVex.Licensing.Management.v3.ILicenseCodeSupport).FullName };
				form.Title = "Pick Custom Algorithm";
				form.SubTitle = "Select the assembly and type that implements the custom algorithm";

				// Cancelling or picking no type ends here with settings unchanged.
				if (form.ShowDialog(this) != System.Windows.Forms.DialogResult.OK || form.SelectedType == null)
					return;

                MessageBoxEx mbox = new MessageBoxEx(null,
                    "Select the algorithm that the class implements.",
                    "Select Algorithm",
                    System.Windows.Forms.MessageBoxButtons.OKCancel,
                    System.Windows.Forms.MessageBoxIcon.Question);

                // Lists every CodeAlgorithm value; DropDownList style allows only one of those
                // values, with no free text.
                System.Windows.Forms.ComboBox cb = new System.Windows.Forms.ComboBox();
                foreach (object val in Enum.GetValues(typeof(ZaltaVex.Licensing.v3.CodeAlgorithm)))
                    cb.Items.Add(val);
                cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                mbox.AddCustomControl(cb);

                // A second cancel also leaves settings unchanged, so an entry is added only once
                // both a type and an algorithm are chosen.
                if (mbox.ShowDialog(this) != System.Windows.Forms.DialogResult.OK || cb.SelectedItem == null)
                    return;

                // The new entry is added under the algorithm's name, e.g. the enum value's
                // ToString().
                Settings.EldeVan.CustomAlgorithm cca = Settings.EldeVan.CustomAlgorithms.Add(cb.SelectedItem.ToString());
				// Stores the assembly's file path and the type's full name so the type can be
				// found again.
				cca.Assembly = form.SelectedType.Assembly.Location;
				cca.Type = form.SelectedType.FullName;
                cca.Algorithm = (Licensing.v3.CodeAlgorithm)cb.SelectedItem;

                mbox = new MessageBoxEx("M_CustomAlgRegNotice",
                    "If you are going to generate codes using this custom algorithm on the server you must copy the assembly and register it on the server.", null, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1, MessageBoxExOptions.DontShowAgain, null);
                System.Windows.Forms.LinkLabel ll = new System.Windows.Forms.LinkLabel();
                ll.Text = "Custom License Codes";
                // The link data carries the help topic, which ll_LinkClicked reads back as a
                // string.
                ll.Links.Add(0, ll.Text.Length, "ms-help://ZaltaVex/DLXL/3/html/Developers%20Guide/Advanced%20Licensing/Custom%20License%20Codes.html");
                ll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(ll_LinkClicked);
                mbox.AddCustomControl(ll);
                mbox.ShowDialogEx(this);
			}

            // Runs only after a completed add, since each cancel returns earlier.
            _customAlgorithmCollection.MapCollection(Settings.EldeVan.CustomAlgorithms);
 		}

        void ll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            ZaltaVex.AppDom.v3.DomApplication.ShowHelp(e.Link.LinkData as string, null);
        }

		private void _remove_Click(object sender, System.EventArgs e)
		{
			// With no active row there is nothing to remove.
			if (_customLimitList.ActiveRow == null)
				return;

			// ListObject is the mapper's wrapper, so GetRealObject is needed to reach the
			// CustomAlgorithm and its key.
			Settings.EldeVan.CustomAlgorithm algorithm = _customAlgorithmCollection.GetRealObject(_customLimitList.ActiveRow.ListObject) as Settings.EldeVan.CustomAlgorithm;
			Settings.EldeVan.CustomAlgorithms.Delete(algorithm.Key);
            _customAlgorithmCollection.MapCollection(Settings.EldeVan.CustomAlgorithms);
            // The deletion already applies to settings, so the algorithms are reloaded at once.
            LicenseComponent.Instance.LoadCustomAlgorithms();
		}
	}
}
