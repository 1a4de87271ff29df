/*
 * Lets the user choose between easy and advanced editor styles and whether to be asked again; the
 * constructor sets defaults, and the Select click stores both choices in Settings.EldeVan.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    public partial class LicenseEditorFirstTimeForm : ZaltaVex.AppDom.v3.BaseDialog
    {
        public LicenseEditorFirstTimeForm()
        {
            InitializeComponent();
            ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Editor%20Style%20Form.html";
            _letMeChooseOption.Checked = true;
            // Both radio buttons sit in Body, so checking easy leaves advanced unchecked.
            _easyOption.Checked = true;
            _selectPrompt.Font = MediumFont;
        }


        public bool UseAdvanced
        {
            get { return _advancedOption.Checked; }
            set { _advancedOption.Checked = value; }
        }

        /// <summary>
        /// Select is also the CancelButton, so pressing Escape runs this handler and saves too.
        /// </summary>
        private void _select_Click(object sender, EventArgs e)
        {
            Settings.EldeVan.PickEditorType = _letMeChooseOption.Checked;
            Settings.EldeVan.AdvancedEditorIsDefault = _advancedOption.Checked;
        }

    }
}
