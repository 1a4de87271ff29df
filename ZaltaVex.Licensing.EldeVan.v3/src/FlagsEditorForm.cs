/*
 * Lets the user name the eight true/false flags of a license's serial number. The constructor
 * loads eight rows of index and current name into the mapper the grid is bound to; Default blanks
 * the names in those rows, and OK writes them back into the license's flag name list.
 */
using System;
using System.Windows.Forms;

using Elrora.Shared;

using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.Management.v3;
using ZaltaVex.AppDom.v3;
using Infragistics.Win.UltraWinGrid;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public partial class FlagsEditorForm : BaseDialog
	{
		public FlagsEditorForm()
		{
            InitializeComponent();
            this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Flags%20Edior%20Form.html";
		}

        public FlagsEditorForm(SecureLicense license)
            : this()
        {
            _license = license;
            for (int i = 0; i < 8; i++)
            {
                // Slots past the end of the stored names get a null name, so a license with 3
                // names shows rows 3 to 7 blank.
                _flagMapper.Add(new object[] { i, i < license.SerialNumberInfo.FlagNames.Count ? license.SerialNumberInfo.FlagNames[i] : null });
            }
        }

        private void _flagList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Blocking new rows and edits to the index column keeps exactly eight rows numbered 0
            // to 7.
            _flagList.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            e.Layout.Bands[0].Columns[0].CellActivation = Activation.NoEdit;
        }

        private void _ok_Click(object sender, EventArgs e)
        {
            // The list is rebuilt from scratch, and an unnamed slot gets a placeholder, so naming
            // only row 2 "Sales" yields F0, F1, Sales, F3 through F7; if no row has a name the
            // list is emptied instead.
            _license.SerialNumberInfo.FlagNames.Clear();
            int last = -1;
            for (int i = 0; i < _flagMapper.Count; i++)
            {
                object[] arr = _flagMapper.GetRealObject(_flagMapper[i]) as object[];
                string name = arr[1] as string;
                if (name != null && name.Length > 0)
                    last = i;
                else
                    name = "F" + i;

                _license.SerialNumberInfo.FlagNames.Add(name);
            }

            if (last == -1)
                _license.SerialNumberInfo.FlagNames.Clear();
            this.DialogResult = DialogResult.OK;
        }

        private void _default_Click(object sender, EventArgs e)
        {
            _flagMapper.BeginUpdate();
            foreach (var item in _flagMapper)
            {
                object[] arr = _flagMapper.GetRealObject(item) as object[];
                // Nulling the name in each row's underlying array clears what the grid shows.
                arr[1] = null;
            }
            _flagMapper.EndUpdate();
        }

	}
}
