/*
 * Gathers settings for a new network license monitor project in a dialog, then hands the form to
 * the license document to create it. The constructor stores the document and floating limit, puts
 * icons on the two editor buttons and selects the first language. The properties read and write
 * the controls directly, so they return whatever the user has entered. OK checks that an output
 * folder was given, then passes the limit and this form to CreateNetworkMonitor; the dialog closes
 * with OK only if that call returns true.
 */
using System;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using Elrora.Shared.Wizards;
using ZaltaVex.Licensing.Management.v3;

namespace ZaltaVex.Licensing.EldeVan.v3 {
	public partial class CreateNetworkMonitorForm : BaseDialog {
		FloatingLimit _limit;
        LicenseDocument _document;

		public CreateNetworkMonitorForm(LicenseDocument document, FloatingLimit limit) {
			InitializeComponent();

            this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Create%20Network%20Monitor%20Form.html";
            // Index 0 works because the designer adds exactly one left button to each of these two
            // editors.
            this._serverAddressText.ButtonsLeft[0].Appearance.Image = Icons.GetIconAt(CommonIconIndex.LicServer16);
            this._outFolderText.ButtonsLeft[0].Appearance.Image = Icons.GetIconAt(CommonIconIndex.ShellFolderClosed16);

            // Index 0 is "C#" in the designer's item list, so ProjectIsVb starts false and
            // Language starts non-null.
            _projectLanguage.SelectedIndex = 0;
            _limit = limit;
            _document = document;
		}
		
        public string OutputFolder {
            get { return this._outFolderText.Text; }
            set { this._outFolderText.Text = value; }
        }

        public string ServerAddressList {
            get { return this._serverAddressText.Text; }
            set { this._serverAddressText.Text = value; }
        }

		public bool ProjectIsVb {
            // Index 1 is "Visual Basic .NET"; any other index, including -1, reads as false.
            get { return _projectLanguage.SelectedIndex == 1; }
		    set { _projectLanguage.SelectedIndex = value ? 1 : 0; }
		}

        public string TheProductName {
            get { return this._productNameText.Text; }
            set { this._productNameText.Text = value; }
        }

        public string TheCompanyName {
            get { return this._companyNameText.Text; }
            set { this._companyNameText.Text = value; }
        }

        public string Email {
            get { return this._emailText.Text; }
            set { this._emailText.Text = value; }
        }

        public string Phone {
            get { return this._phoneText.Text; }
            set { this._phoneText.Text = value; }
        }

        public string Website {
            get { return this._websiteText.Text; }
            set { this._websiteText.Text = value; }
        }

        public string Language {
            get { return this._projectLanguage.SelectedItem as string; }
            set { this._projectLanguage.SelectedItem = value; }
        }

        private void _ok_Click(object sender, EventArgs e) {
            // Clears marks from an earlier attempt, so only this attempt's errors show.
            ErrorProvider.Clear();
            if (this._outFolderText.Text.Length == 0) {
                ShowError(this._outFolderText, "Please select the output folder.");
                return;
            }
            // The document reads the entered values through this form's properties; on false the
            // dialog stays open for changes.
            if (_document.CreateNetworkMonitor(_limit, this)) {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void _outFolderText_EditorButtonClick(object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e) {
            string s = BrowseForFolderPrompt.Prompt(this, FolderBrowserFolder.Desktop, "Select the folder where the network monitor project should be saved.");
            // A null result leaves the current folder text unchanged.
            if (s != null) {
                this._outFolderText.Text = s;
            }
        }

        private void _serverAddressText_EditorButtonClick(object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e) {
            // The editor starts from the current address text and accepts only http and https
            // schemes; the text is replaced only when it closes with OK.
            using (UriCollectionEditor editor = new UriCollectionEditor(new LicenseFile(), this._serverAddressText.Text, new string[] { "http", "https" })) {
                if (editor.ShowDialog(this) == DialogResult.OK) {
                    this._serverAddressText.Text = editor.GetList();
                }
            }
        }


	}
}
