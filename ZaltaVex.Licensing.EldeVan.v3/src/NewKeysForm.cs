/*
 * Collects a product name and key size, creates a key file named after the product in the
 * configured key folder, and hands the new key out through LicenseKey once OK succeeds.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;

using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.Management.v3;
using Elrora.Shared;


namespace ZaltaVex.Licensing.EldeVan.v3
{
	public partial class NewKeysForm : BaseDialog
    {
        public NewKeysForm()
		{
			InitializeComponent();

            this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Create%20Keys%20Form.html";

			_keySize.Items.Add(1024);
			_keySize.Items.Add(2048);
			_keySize.Items.Add(4096);

			// Preselecting 1024 means SelectedItem is never null, and the drop-down list style
			// stops free text, so the int casts below always find a boxed int.
			_keySize.SelectedIndex = 0;
		}

        public string SuggestedName
        {
            get
            {
                return _name.Text;
            }
            set
            {
                _name.Text = value;
            }
        }

        public int KeySize
        {
            get
            {
                return (int)_keySize.SelectedItem;
            }
        }

        public LicenseKey LicenseKey
        {
            get
            {
                return _licenseKey;
            }
        }

        private void _ok_Click(object sender, EventArgs e)
        {
            // The trimmed name becomes the file name, so "Acme" creates Acme.lsk inside the key
            // folder.
            string name = _name.Text.Trim();
            if (name.Length == 0)
            {
                ShowError(_name, "Please enter a product name.");
                return;
            }

            string file = Path.Combine(Settings.EldeVan.KeyFolder, name + ".lsk");
            // An existing file stops the dialog here instead of being overwritten.
            if (File.Exists(file))
            {
                ShowError(_name, "Keys with that name already exist. Please enter a new name.\r\n\r\nTo replace existing keys you must use the Key Manager from the Tools menu.");
                return;
            }

            try
            {
                _licenseKey = KeyManager.CreateNewKeys(file, (int)_keySize.SelectedItem, true);
                DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                // On failure the error is shown and DialogResult stays unset, so the dialog
                // remains open and LicenseKey stays null.
                MessageBoxEx.ShowException(exc);
            }
        }

        LicenseKey _licenseKey;
    }
}
