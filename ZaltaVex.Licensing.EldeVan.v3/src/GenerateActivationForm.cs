/*
 * Builds a dialog that produces an activation unlock code for one user's machine from a secure
 * license, a machine hash code and a reference profile. The constructor fills the controls from
 * the license's activation limit and serial number settings, and InitializeKeys picks signing keys
 * and swaps the key panels. CheckState validates the inputs; it reruns quietly whenever the
 * serial, machine code or profile changes, and the Generate handler reruns it with error notices
 * before doing any work. When server submission is checked, a decrypted clone of the license is
 * sent to each configured server in turn until one accepts, and only then is the code made locally
 * with the selected key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.Management.v3;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3 {
	public class GenerateActivationForm : BaseDialog {
        /// <summary>
        /// May be null; InitializeForm and CheckState each branch on that case.
        /// </summary>
        private SecureLicense _license;

        /// <summary>
        /// Copied from the license's serial number info in InitializeForm and passed to
        /// MakeActivationCode; it stays null when no license is given.
        /// </summary>
        private string _selectedCharacterSet;

        private System.ComponentModel.IContainer components;
		private SkinnedButton _cancel;
		private SkinnedButton _ok;
		private SkinnedPanel _optionsGroup;
		private SkinnedPanel _dataGroup;
		private SkinnedButton _pickKeys;
		private ShadowLabel _needKeysNotice;
		private BufferedPictureBox _needKeysIcon;
		private BufferedPanel _noKeysPanel;
		private BufferedPanel _keysPanel;
		private ShadowLabel _keysLabel;
		private ShadowLabel _keysHeaderLabel;
		private LicenseCodeTextBox _serialNumberText;
		private ShadowLabel _serialNumberLabel;
		private ShadowLabel _machineIDLabel;
		private ShadowLabel _machineCodeLabel;
		private ComboBox _machineIdSelect;
		private ShadowLabel _prefixLabel;
		private TextBox _prefixText;
		private ComboBox _algorithmSelect;
		private ShadowLabel _algorithmLabel;
		private DateTimePicker _codeExpiresSelect;
		private ShadowLabel _codeExpiresLabel;
		private SkinnedButton _characterSet;
		private SkinnedPanel _resultGroup;
		private TextBox _resultText;
		private ShadowLabel _algorithmTextLabel;
		private ShadowLabel _prefixTextLabel;
		private LicenseCodeTextBox _machineCodeText;
        private CheckBox _connectToServer;

        /// <summary>
        /// InitializeComponent must run first because InitializeForm reads and sets the
        /// designer-created controls, and the fonts are applied after both.
        /// </summary>
        public GenerateActivationForm(SecureLicense license) {
			_license = license;
			this.InitializeComponent();

            ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Generate%20Activation%20Unlock%20Code%20Form.html";

            InitializeForm();

            _keysLabel.Font = this.BoldFont;
            _serialNumberText.Font = this.FixedFont;
            _machineCodeText.Font = this.FixedFont;
            _resultText.Font = this.FixedFont;
        }

        /// <summary>
        /// Hides the editable prefix, algorithm picker and character-set button and shows the
        /// license's own values as bold labels, so codes use the license's settings.
        /// </summary>
        protected void InitializeForm() {
            InitializeKeys();

            if (_license != null) {
                ActivationLimit limit = _license.Limits[typeof(ActivationLimit)] as ActivationLimit;

                _selectedCharacterSet  = _license.SerialNumberInfo.CharacterSet;
                _prefixText.Visible = false;
                _prefixText.Text = _license.SerialNumberInfo.Prefix;
                _prefixTextLabel.Text = _license.SerialNumberInfo.Prefix;
                _prefixTextLabel.Font = BoldFont;
                _algorithmSelect.Visible = false;
                _algorithmTextLabel.Font = BoldFont;
                _characterSet.Visible = false;

                _serialNumberText.Text = _license.SerialNumber;
                _serialNumberText.Enabled = _license.CanUnlockBySerial;
                if (_license.CanUnlockBySerial) { 
                    // Get the serial number mask from the first machine locked license we can find
                    RegistrationLimit rinfo = null;
                    // Only licenses that cannot unlock by serial are searched, and the loop stops
                    // at the first one with a registration limit; if none has one, the mask is
                    // left unset.
                    foreach (SecureLicense lic in _license.LicenseFile.Licenses) { 
                        if (lic.CanUnlockBySerial == false) {
                            rinfo = lic.Limits[typeof(RegistrationLimit)] as RegistrationLimit;
                            if (rinfo != null) {
                                break;
                            }
                        }
                    }

                    if (rinfo != null) {
                        _serialNumberText.Mask = rinfo.SerialNumberMask;
                    }

                }

                _serialNumberText.CharacterSet = _license.SerialNumberInfo.CharacterSet;
                _machineCodeText.CharacterSet = _license.SerialNumberInfo.CharacterSet;

                // Restricts the combo to its listed items; with no license the designer's editable
                // style stays, so typed reference ids can reach the TryParse paths.
                _machineIdSelect.DropDownStyle = ComboBoxStyle.DropDownList;

                if (limit != null) {
                    _algorithmTextLabel.Text = limit.CodeAlgorithm.ToString();

                    foreach (ActivationProfile profile in limit.Profiles) {
                        _machineIdSelect.Items.Add(profile);
                    }

                    // A placeholder string stands in for an empty profile list; CheckState treats
                    // a string at index 0 as having no profiles and blocks completion.
                    if (_machineIdSelect.Items.Count == 0) {
                        _machineIdSelect.Items.Add(SR.GetString("M_ProfileNone"));
                    }

                    if (_machineIdSelect.SelectedIndex == -1) {
                        _machineIdSelect.SelectedIndex = 0;
                    }

                    // With exactly one entry, either a single profile or the placeholder, the
                    // combo is disabled because there is nothing to choose.
                    _machineIdSelect.Enabled = _machineIdSelect.Items.Count != 1;

                    // Server submission is preselected whenever the limit lists at least one
                    // server.
                    _connectToServer.Checked = limit.Servers.Count > 0;
                } else {
                    _algorithmTextLabel.Visible = false;
                }
            } else {
                _algorithmTextLabel.Visible = false;
            }

            // Default expiry is today plus three days.
            _codeExpiresSelect.Value = SharedToolbox.GetToday(false).AddDays(3);

            // Passing false refreshes enabled states without putting error markers on a freshly
            // opened form.
            CheckState(false);
        }

        /// <summary>
        /// Asks KeyManager for keys without prompting; a null key shows the panel with the Pick
        /// Keys button. The label shows only the key file's name, e.g. Keys\Main.xml shows as Main.
        /// </summary>
        protected void InitializeKeys() {
            LicenseKey key = KeyManager.SelectKeys(_license, false);

            if (key == null) {
                _keysPanel.Visible = false;
                _noKeysPanel.Visible = true;
            } else {
                _keysPanel.Visible = true;
                _noKeysPanel.Visible = false;
                _keysLabel.Text = Path.GetFileNameWithoutExtension(key.Location);
            }

            CheckState(false);
        }

        /// <summary>
        /// Returns true only when every check passes; with showNotice false failures are only
        /// counted, with true each failing control also gets an error marker. Clearing the
        /// ErrorProvider first removes markers left by an earlier run.
        /// </summary>
        protected bool CheckState(bool showNotice) {
            ErrorProvider.Clear();

            bool canComplete = true;

            try {
                if (_license != null) {
                    ActivationLimit limit = _license.Limits[typeof(ActivationLimit)] as ActivationLimit;

                    if (limit == null) {
                        _dataGroup.Enabled = false;
                        canComplete = false;
                    } else {
                        _dataGroup.Enabled = true;
                    }

                    // Completion needs a real profile list: an empty combo or the placeholder
                    // string at index 0 fails.
                    if ((_machineIdSelect.Items.Count == 0) || (_machineIdSelect.Items[0] as string != null)) {
                        canComplete = false;
                    }

                    // A selected item must be an ActivationProfile; with nothing selected, the
                    // combo text must parse as an integer, e.g. "42" passes and "abc" fails.
                    if (_machineIdSelect.SelectedItem != null) {
                        ActivationProfile profile = _machineIdSelect.SelectedItem as ActivationProfile;
                        if (profile == null) {
                            if (showNotice) ShowError(_machineIdSelect, "Invalid reference id.");
                            canComplete = false;
                        }
                    } else {
                        int refId;
                        if (int.TryParse(_machineIdSelect.Text, out refId) == false) {
                            if (showNotice) ShowError(_machineIdSelect, "Invalid reference id.");
                            canComplete = false;
                        }
                    }

                    if ((_serialNumberText.Enabled) && _serialNumberText.Text.Trim().Length == 0) {
                        if (showNotice) ShowError(_serialNumberText, "Please enter a the users serial number.");
                        canComplete = false;
                    }

                    if (_machineCodeText.Text.Trim().Length == 0) {
                        if (showNotice) ShowError(_machineCodeText,"Please enter the machine code.");
                        canComplete = false;
                    }

                    // Checked separately from the emptiness test, so an empty code fails both
                    // checks.
                    if (MachineProfile.IsHashValid(_machineCodeText.Text) == false) {
                        if (showNotice) ShowError(_machineCodeText,"Invalid hash.");
                        canComplete = false;
                    }

                    _connectToServer.Enabled = limit != null && limit.Servers.Count > 0;
                } else {
                    _connectToServer.Enabled = false;
                }
                return canComplete;
            } catch (Exception ex) {
                canComplete = false;
                MessageBoxEx.ShowException(ex);
                return false;
            } finally {
                _ok.Enabled = true;
            }
        }

        /// <summary>
        /// Passing true lets KeyManager prompt for keys; InitializeKeys then reads the choice again
        /// without prompting to update the panels.
        /// </summary>
        private void _pickKeys_Click(object sender, EventArgs e) {
            KeyManager.SelectKeys(_license, true);
            InitializeKeys();
        }

        /// <summary>
        /// Trims the three inputs before validating, so whitespace-only entries fail the emptiness
        /// checks and no stray spaces reach the generated code.
        /// </summary>
        private void _ok_Click(object sender, EventArgs e) {
            _serialNumberText.Text = _serialNumberText.Text.Trim();
            _machineCodeText.Text = _machineCodeText.Text.Trim();
            _prefixText.Text = _prefixText.Text.Trim();

            if (CheckState(true) == false) {
                return;
            }

            ActivationLimit limit;

            // A null key ends the click without producing a result.
            LicenseKey key = KeyManager.SelectKeys(_license);

            if (key == null) {
                return;
            }

            if (_connectToServer.Checked) {
                // UseHistoricChoice lets the notice reuse a remembered answer; cancelling clears
                // that stored choice so the notice appears again next time.
                if (MessageBoxEx.Show(this, "ActivateCodeServerNotice", "You have selected to contact the server. This will automatically submit a request to the server as if the user has made the request from their machine so that the request can be stored in the database.", "Contacting Server", MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxExOptions.UseHistoricChoice) == DialogResult.Cancel) {
                    // Clear for next time
                    MessageBoxEx.ClearHistoricChoice("ActivateCodeServerNotice");
                    return;
                }

                bool success = false;
                Exception lastException = null;

                // The server request works on a clone of the license file, so decrypting it and
                // setting its serial number leave _license untouched.
                LicenseFile lf = _license.LicenseFile.Clone() as LicenseFile;
                SecureLicense license = lf.Licenses[_license.LicenseId];

                key.DecryptLicense(license);

                if (_serialNumberText.Enabled) {
                    license.SerialNumber = _serialNumberText.Text;
                }

                limit =  license.Limits[typeof(ActivationLimit)] as ActivationLimit;
                Cursor = Cursors.WaitCursor;
                // Servers are tried in order and the first success ends the loop; only the first
                // failure's exception is kept. With servers A and B, A failing and B succeeding,
                // generation continues.
                foreach (string server in limit.Servers) {
                    LicenseValuesDictionary values = new LicenseValuesDictionary();
                    if (_machineIdSelect.SelectedItem != null) {
                        ActivationProfile profile = _machineIdSelect.SelectedItem as ActivationProfile;
                        values["ActiveProfile"] = profile.ReferenceId.ToString();
                    } else {
                        values["ActiveProfile"] = _machineIdSelect.Text;
                    }
                    values["MachineProfile"] = _machineCodeText.Text;
                    // Each request carries the reference id as ActiveProfile and the machine hash
                    // code as MachineProfile.
                    ServerResult sresult = LicenseServer.CallServer("ACTIVATE", server, null, limit, null, values);

                    if (sresult.Success) {
                        success = true;
                        break;
                    } else if (lastException == null) {
                        lastException = sresult.Exception;
                    }
                }

                Cursor = Cursors.Default;

                // With no accepting server the error is shown and no code is made; an exception
                // raised while showing it goes to ExceptionManager.
                if (success == false) {
                    try {
                        MessageBoxEx.ShowException(lastException, null, MessageBoxExOptions.MoreDetails);
                    } catch (Exception ex) {
                        ExceptionManager.Process(ex);
                    }
                    return;
                }
            }

            // The reference id is resolved again, from the selected profile or from typed text;
            // text that does not parse ends the click silently.
            int refId = -1;

            if (_machineIdSelect.SelectedItem != null) {
                ActivationProfile profile = _machineIdSelect.SelectedItem as ActivationProfile;
                refId = profile.ReferenceId;
            } else {
                if (int.TryParse(_machineIdSelect.Text, out refId) == false) {
                    return;
                }
            }

            // The algorithm comes from the form's own license, not from the decrypted clone used
            // for the server call.
            limit = _license.Limits[typeof(ActivationLimit)] as ActivationLimit;

            // An empty serial box is passed as null rather than as an empty string.
            string serialNumber = _serialNumberText.Text.Length > 0 ? _serialNumberText.Text : null;
            // Combines prefix, serial, machine hash, reference id, expiry, character set and the
            // limit's algorithm into the code shown in the read-only result box.
            _resultText.Text = key.MakeActivationCode(_prefixText.Text, serialNumber, _machineCodeText.Text, refId, _codeExpiresSelect.Value, _selectedCharacterSet, limit.CodeAlgorithm);

        }

        /// <summary>
        /// The designer wires the serial text, machine code text and profile selection to this one
        /// handler, so validation refreshes quietly on each edit.
        /// </summary>
        private void _serialNumberText_TextChanged(object sender, EventArgs e) {
            CheckState(false);
        }

        /// <summary>
        /// Disposes the designer's component container before the base dialog cleans up.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Custom Designer Stuff

        /// <summary>
        /// Designer layout: _algorithmSelect and _characterSet start disabled and InitializeForm
        /// hides them when a license is given; _cancel closes the dialog with DialogResult.Cancel
        /// and skips validation.
        /// </summary>
        private void InitializeComponent() {
            Elrora.Shared.PowerTip.PowerTipInfo algorithmTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo characterSetTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo connectToServerTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenerateActivationForm));
            this._algorithmSelect = new System.Windows.Forms.ComboBox();
            this._characterSet = new Elrora.Shared.SkinnedButton();
            this._connectToServer = new System.Windows.Forms.CheckBox();
            this._ok = new Elrora.Shared.SkinnedButton();
            this._cancel = new Elrora.Shared.SkinnedButton();
            this._optionsGroup = new Elrora.Shared.SkinnedPanel();
            this._prefixText = new System.Windows.Forms.TextBox();
            this._algorithmTextLabel = new Elrora.Shared.ShadowLabel();
            this._algorithmLabel = new Elrora.Shared.ShadowLabel();
            this._prefixTextLabel = new Elrora.Shared.ShadowLabel();
            this._prefixLabel = new Elrora.Shared.ShadowLabel();
            this._needKeysNotice = new Elrora.Shared.ShadowLabel();
            this._needKeysIcon = new Elrora.Shared.BufferedPictureBox();
            this._pickKeys = new Elrora.Shared.SkinnedButton();
            this._dataGroup = new Elrora.Shared.SkinnedPanel();
            this._codeExpiresSelect = new System.Windows.Forms.DateTimePicker();
            this._machineIdSelect = new System.Windows.Forms.ComboBox();
            this._machineCodeText = new ZaltaVex.Licensing.v3.LicenseCodeTextBox();
            this._serialNumberText = new ZaltaVex.Licensing.v3.LicenseCodeTextBox();
            this._serialNumberLabel = new Elrora.Shared.ShadowLabel();
            this._codeExpiresLabel = new Elrora.Shared.ShadowLabel();
            this._machineIDLabel = new Elrora.Shared.ShadowLabel();
            this._machineCodeLabel = new Elrora.Shared.ShadowLabel();
            this._noKeysPanel = new Elrora.Shared.BufferedPanel();
            this._keysPanel = new Elrora.Shared.BufferedPanel();
            this._keysLabel = new Elrora.Shared.ShadowLabel();
            this._keysHeaderLabel = new Elrora.Shared.ShadowLabel();
            this._resultGroup = new Elrora.Shared.SkinnedPanel();
            this._resultText = new System.Windows.Forms.TextBox();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            this._optionsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._needKeysIcon)).BeginInit();
            this._dataGroup.SuspendLayout();
            this._noKeysPanel.SuspendLayout();
            this._keysPanel.SuspendLayout();
            this._resultGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._connectToServer);
            this.Footer.Controls.Add(this._cancel);
            this.Footer.Controls.Add(this._ok);
            this.Footer.Location = new System.Drawing.Point(0, 399);
            this.Footer.Size = new System.Drawing.Size(723, 37);
            this.Footer.TabIndex = 0;
            this.Footer.Controls.SetChildIndex(this._ok, 0);
            this.Footer.Controls.SetChildIndex(this._cancel, 0);
            this.Footer.Controls.SetChildIndex(this._connectToServer, 0);
            // 
            // Body
            // 
            this.Body.Controls.Add(this._resultGroup);
            this.Body.Controls.Add(this._keysPanel);
            this.Body.Controls.Add(this._dataGroup);
            this.Body.Controls.Add(this._optionsGroup);
            this.Body.Controls.Add(this._noKeysPanel);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(723, 343);
            this.Body.TabIndex = 0;
            // 
            // _algorithmSelect
            // 
            this._algorithmSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._algorithmSelect.Enabled = false;
            this._algorithmSelect.FormattingEnabled = true;
            this._algorithmSelect.Items.AddRange(new object[] {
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
            this._algorithmSelect.Location = new System.Drawing.Point(101, 62);
            this._algorithmSelect.Name = "_algorithmSelect";
            algorithmTip.Control = this._algorithmSelect;
            algorithmTip.Hint = null;
            algorithmTip.Tip = "Pick the algorithm to use for generating serial numbers.";
            this.InfoTip.SetPowerTip(this._algorithmSelect, algorithmTip);
            this._algorithmSelect.Size = new System.Drawing.Size(119, 23);
            this._algorithmSelect.TabIndex = 21;
            // 
            // _characterSet
            // 
            this._characterSet.Enabled = false;
            this._characterSet.Location = new System.Drawing.Point(101, 91);
            this._characterSet.Name = "_characterSet";
            characterSetTip.Control = this._characterSet;
            characterSetTip.Hint = null;
            characterSetTip.Tip = "Enter a custom character set for serial number and license codes.";
            this.InfoTip.SetPowerTip(this._characterSet, characterSetTip);
            this._characterSet.Size = new System.Drawing.Size(119, 25);
            this._characterSet.TabIndex = 22;
            this._characterSet.Text = "Character Set...";
            this._characterSet.UseVisualStyleBackColor = true;
            // 
            // _connectToServer
            // 
            this._connectToServer.AutoSize = true;
            this._connectToServer.BackColor = System.Drawing.Color.Transparent;
            this._connectToServer.Location = new System.Drawing.Point(346, 11);
            this._connectToServer.Name = "_connectToServer";
            connectToServerTip.Control = this._connectToServer;
            connectToServerTip.Hint = null;
            connectToServerTip.Tip = "Indicates if the license server configured in the license should be used to generate the activation code. When true, the license server can track activations entered manually and online.";
            this.InfoTip.SetPowerTip(this._connectToServer, connectToServerTip);
            this._connectToServer.Size = new System.Drawing.Size(158, 19);
            this._connectToServer.TabIndex = 0;
            this._connectToServer.Text = "Connect to license server";
            this._connectToServer.UseVisualStyleBackColor = false;
            // 
            // _ok
            // 
            this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._ok.Location = new System.Drawing.Point(510, 7);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(100, 25);
            this._ok.TabIndex = 1;
            this._ok.Text = "&Generate";
            this._ok.UseVisualStyleBackColor = true;
            this._ok.Click += new System.EventHandler(this._ok_Click);
            // 
            // _cancel
            // 
            this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.CausesValidation = false;
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Location = new System.Drawing.Point(616, 7);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(100, 25);
            this._cancel.TabIndex = 2;
            this._cancel.Text = "&Close";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _optionsGroup
            // 
            this._optionsGroup.BackColor = System.Drawing.Color.Transparent;
            this._optionsGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._optionsGroup.Controls.Add(this._characterSet);
            this._optionsGroup.Controls.Add(this._algorithmSelect);
            this._optionsGroup.Controls.Add(this._prefixText);
            this._optionsGroup.Controls.Add(this._algorithmTextLabel);
            this._optionsGroup.Controls.Add(this._algorithmLabel);
            this._optionsGroup.Controls.Add(this._prefixTextLabel);
            this._optionsGroup.Controls.Add(this._prefixLabel);
            this._optionsGroup.Location = new System.Drawing.Point(11, 11);
            this._optionsGroup.Name = "_optionsGroup";
            this._optionsGroup.Size = new System.Drawing.Size(245, 141);
            this._optionsGroup.TabIndex = 4;
            this._optionsGroup.Text = "Generating Options";
            // 
            // _prefixText
            // 
            this._prefixText.Location = new System.Drawing.Point(101, 33);
            this._prefixText.Name = "_prefixText";
            this._prefixText.Size = new System.Drawing.Size(119, 23);
            this._prefixText.TabIndex = 19;
            // 
            // _algorithmTextLabel
            // 
            this._algorithmTextLabel.AutoSize = true;
            this._algorithmTextLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._algorithmTextLabel.Location = new System.Drawing.Point(98, 65);
            this._algorithmTextLabel.Name = "_algorithmTextLabel";
            this._algorithmTextLabel.Size = new System.Drawing.Size(56, 16);
            this._algorithmTextLabel.TabIndex = 0;
            this._algorithmTextLabel.Text = "Algorithm";
            this._algorithmTextLabel.Url = null;
            // 
            // _algorithmLabel
            // 
            this._algorithmLabel.AutoSize = true;
            this._algorithmLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._algorithmLabel.Location = new System.Drawing.Point(19, 65);
            this._algorithmLabel.Name = "_algorithmLabel";
            this._algorithmLabel.Size = new System.Drawing.Size(56, 16);
            this._algorithmLabel.TabIndex = 0;
            this._algorithmLabel.Text = "Algorithm";
            this._algorithmLabel.Url = null;
            // 
            // _prefixTextLabel
            // 
            this._prefixTextLabel.AutoSize = true;
            this._prefixTextLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._prefixTextLabel.Location = new System.Drawing.Point(98, 36);
            this._prefixTextLabel.Name = "_prefixTextLabel";
            this._prefixTextLabel.Size = new System.Drawing.Size(32, 16);
            this._prefixTextLabel.TabIndex = 0;
            this._prefixTextLabel.Text = "Prefix";
            this._prefixTextLabel.Url = null;
            // 
            // _prefixLabel
            // 
            this._prefixLabel.AutoSize = true;
            this._prefixLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._prefixLabel.Location = new System.Drawing.Point(19, 36);
            this._prefixLabel.Name = "_prefixLabel";
            this._prefixLabel.Size = new System.Drawing.Size(32, 16);
            this._prefixLabel.TabIndex = 0;
            this._prefixLabel.Text = "Prefix";
            this._prefixLabel.Url = null;
            // 
            // _needKeysNotice
            // 
            this._needKeysNotice.BackColor = System.Drawing.Color.Transparent;
            this._needKeysNotice.Cursor = System.Windows.Forms.Cursors.Default;
            this._needKeysNotice.Location = new System.Drawing.Point(24, 0);
            this._needKeysNotice.Name = "_needKeysNotice";
            this._needKeysNotice.Size = new System.Drawing.Size(216, 36);
            this._needKeysNotice.TabIndex = 19;
            this._needKeysNotice.Text = "The license must be signed before you can generate activation codes.";
            this._needKeysNotice.Url = null;
            // 
            // _needKeysIcon
            // 
            this._needKeysIcon.BackColor = System.Drawing.Color.Transparent;
            this._needKeysIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._needKeysIcon.Image = ((System.Drawing.Image)(resources.GetObject("_needKeysIcon.Image")));
            this._needKeysIcon.Location = new System.Drawing.Point(0, 0);
            this._needKeysIcon.Name = "_needKeysIcon";
            this._needKeysIcon.OffsetBackgroundImage = false;
            this._needKeysIcon.Size = new System.Drawing.Size(16, 16);
            this._needKeysIcon.TabIndex = 20;
            this._needKeysIcon.TabStop = false;
            // 
            // _pickKeys
            // 
            this._pickKeys.Location = new System.Drawing.Point(20, 39);
            this._pickKeys.Name = "_pickKeys";
            this._pickKeys.Size = new System.Drawing.Size(100, 25);
            this._pickKeys.TabIndex = 21;
            this._pickKeys.Text = "Pick Keys...";
            this._pickKeys.UseVisualStyleBackColor = true;
            this._pickKeys.Click += new System.EventHandler(this._pickKeys_Click);
            // 
            // _dataGroup
            // 
            this._dataGroup.BackColor = System.Drawing.Color.Transparent;
            this._dataGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._dataGroup.Controls.Add(this._codeExpiresSelect);
            this._dataGroup.Controls.Add(this._machineIdSelect);
            this._dataGroup.Controls.Add(this._machineCodeText);
            this._dataGroup.Controls.Add(this._serialNumberText);
            this._dataGroup.Controls.Add(this._serialNumberLabel);
            this._dataGroup.Controls.Add(this._codeExpiresLabel);
            this._dataGroup.Controls.Add(this._machineIDLabel);
            this._dataGroup.Controls.Add(this._machineCodeLabel);
            this._dataGroup.Location = new System.Drawing.Point(262, 11);
            this._dataGroup.Name = "_dataGroup";
            this._dataGroup.Size = new System.Drawing.Size(450, 224);
            this._dataGroup.TabIndex = 0;
            this._dataGroup.Text = "Activation Data";
            // 
            // _codeExpiresSelect
            // 
            this._codeExpiresSelect.Location = new System.Drawing.Point(120, 158);
            this._codeExpiresSelect.Name = "_codeExpiresSelect";
            this._codeExpiresSelect.Size = new System.Drawing.Size(200, 23);
            this._codeExpiresSelect.TabIndex = 7;
            // 
            // _machineIdSelect
            // 
            this._machineIdSelect.FormattingEnabled = true;
            this._machineIdSelect.Location = new System.Drawing.Point(120, 129);
            this._machineIdSelect.Name = "_machineIdSelect";
            this._machineIdSelect.Size = new System.Drawing.Size(200, 23);
            this._machineIdSelect.TabIndex = 5;
            this._machineIdSelect.SelectedIndexChanged += new System.EventHandler(this._serialNumberText_TextChanged);
            // 
            // _machineCodeText
            // 
            this._machineCodeText.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._machineCodeText.CharacterSet = null;
            this._machineCodeText.Location = new System.Drawing.Point(24, 100);
            this._machineCodeText.Mask = null;
            this._machineCodeText.Name = "_machineCodeText";
            this._machineCodeText.Prompt = null;
            this._machineCodeText.Size = new System.Drawing.Size(399, 23);
            this._machineCodeText.TabIndex = 3;
            this._machineCodeText.TextChanged += new System.EventHandler(this._serialNumberText_TextChanged);
            // 
            // _serialNumberText
            // 
            this._serialNumberText.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this._serialNumberText.CharacterSet = null;
            this._serialNumberText.Location = new System.Drawing.Point(24, 55);
            this._serialNumberText.Mask = null;
            this._serialNumberText.Name = "_serialNumberText";
            this._serialNumberText.Prompt = null;
            this._serialNumberText.Size = new System.Drawing.Size(399, 23);
            this._serialNumberText.TabIndex = 1;
            this._serialNumberText.TextChanged += new System.EventHandler(this._serialNumberText_TextChanged);
            // 
            // _serialNumberLabel
            // 
            this._serialNumberLabel.AutoSize = true;
            this._serialNumberLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._serialNumberLabel.Location = new System.Drawing.Point(25, 36);
            this._serialNumberLabel.Name = "_serialNumberLabel";
            this._serialNumberLabel.Size = new System.Drawing.Size(78, 16);
            this._serialNumberLabel.TabIndex = 0;
            this._serialNumberLabel.Text = "Serial Number";
            this._serialNumberLabel.Url = null;
            // 
            // _codeExpiresLabel
            // 
            this._codeExpiresLabel.AutoSize = true;
            this._codeExpiresLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._codeExpiresLabel.Location = new System.Drawing.Point(25, 162);
            this._codeExpiresLabel.Name = "_codeExpiresLabel";
            this._codeExpiresLabel.Size = new System.Drawing.Size(71, 16);
            this._codeExpiresLabel.TabIndex = 6;
            this._codeExpiresLabel.Text = "Code Expires";
            this._codeExpiresLabel.Url = null;
            // 
            // _machineIDLabel
            // 
            this._machineIDLabel.AutoSize = true;
            this._machineIDLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._machineIDLabel.Location = new System.Drawing.Point(25, 132);
            this._machineIDLabel.Name = "_machineIDLabel";
            this._machineIDLabel.Size = new System.Drawing.Size(63, 16);
            this._machineIDLabel.TabIndex = 4;
            this._machineIDLabel.Text = "Machine ID";
            this._machineIDLabel.Url = null;
            // 
            // _machineCodeLabel
            // 
            this._machineCodeLabel.AutoSize = true;
            this._machineCodeLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._machineCodeLabel.Location = new System.Drawing.Point(25, 81);
            this._machineCodeLabel.Name = "_machineCodeLabel";
            this._machineCodeLabel.Size = new System.Drawing.Size(109, 16);
            this._machineCodeLabel.TabIndex = 2;
            this._machineCodeLabel.Text = "Machine Hash Code";
            this._machineCodeLabel.Url = null;
            // 
            // _noKeysPanel
            // 
            this._noKeysPanel.BackColor = System.Drawing.Color.Transparent;
            this._noKeysPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._noKeysPanel.Controls.Add(this._needKeysNotice);
            this._noKeysPanel.Controls.Add(this._pickKeys);
            this._noKeysPanel.Controls.Add(this._needKeysIcon);
            this._noKeysPanel.Location = new System.Drawing.Point(13, 161);
            this._noKeysPanel.Name = "_noKeysPanel";
            this._noKeysPanel.Size = new System.Drawing.Size(243, 74);
            this._noKeysPanel.TabIndex = 22;
            // 
            // _keysPanel
            // 
            this._keysPanel.BackColor = System.Drawing.Color.Transparent;
            this._keysPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._keysPanel.Controls.Add(this._keysLabel);
            this._keysPanel.Controls.Add(this._keysHeaderLabel);
            this._keysPanel.Location = new System.Drawing.Point(24, 158);
            this._keysPanel.Name = "_keysPanel";
            this._keysPanel.Size = new System.Drawing.Size(224, 77);
            this._keysPanel.TabIndex = 23;
            // 
            // _keysLabel
            // 
            this._keysLabel.BackColor = System.Drawing.Color.Transparent;
            this._keysLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._keysLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._keysLabel.Location = new System.Drawing.Point(0, 20);
            this._keysLabel.Name = "_keysLabel";
            this._keysLabel.Size = new System.Drawing.Size(224, 57);
            this._keysLabel.TabIndex = 19;
            this._keysLabel.Text = "Keys:";
            this._keysLabel.Url = null;
            // 
            // _keysHeaderLabel
            // 
            this._keysHeaderLabel.BackColor = System.Drawing.Color.Transparent;
            this._keysHeaderLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._keysHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._keysHeaderLabel.Location = new System.Drawing.Point(0, 0);
            this._keysHeaderLabel.Name = "_keysHeaderLabel";
            this._keysHeaderLabel.Size = new System.Drawing.Size(224, 20);
            this._keysHeaderLabel.TabIndex = 19;
            this._keysHeaderLabel.Text = "Keys:";
            this._keysHeaderLabel.Url = null;
            // 
            // _resultGroup
            // 
            this._resultGroup.BackColor = System.Drawing.Color.Transparent;
            this._resultGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._resultGroup.Controls.Add(this._resultText);
            this._resultGroup.Location = new System.Drawing.Point(262, 241);
            this._resultGroup.Name = "_resultGroup";
            this._resultGroup.Size = new System.Drawing.Size(450, 92);
            this._resultGroup.TabIndex = 1;
            this._resultGroup.Text = "Result";
            // 
            // _resultText
            // 
            this._resultText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._resultText.BackColor = System.Drawing.SystemColors.Window;
            this._resultText.Location = new System.Drawing.Point(20, 36);
            this._resultText.Name = "_resultText";
            this._resultText.ReadOnly = true;
            this._resultText.Size = new System.Drawing.Size(403, 23);
            this._resultText.TabIndex = 0;
            // 
            // GenerateActivationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(723, 436);
            this.Name = "GenerateActivationForm";
            this.SubTitle = "Generate an activation unlock code for a user\'s machine";
            this.Text = "Generate Activaiton Unlock Code";
            this.Title = "Generate Activaiton Unlock Code";
            this.Footer.ResumeLayout(false);
            this.Footer.PerformLayout();
            this.Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            this._optionsGroup.ResumeLayout(false);
            this._optionsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._needKeysIcon)).EndInit();
            this._dataGroup.ResumeLayout(false);
            this._dataGroup.PerformLayout();
            this._noKeysPanel.ResumeLayout(false);
            this._keysPanel.ResumeLayout(false);
            this._resultGroup.ResumeLayout(false);
            this._resultGroup.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
