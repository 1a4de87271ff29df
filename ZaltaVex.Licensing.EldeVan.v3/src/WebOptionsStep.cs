/*
 * Collects the settings for generating a license-server web service and, optionally, its database
 * tables. The service path and ASP.NET version are prefilled from the shared config-file path when
 * the step is shown. On commit the fields are validated and the database connection is probed. The
 * service source is then built from an embedded template by placeholder substitution, and tasks
 * are queued on this.Group: a "configure" stage that writes the file and copies the licensing
 * library, plus a "database" stage when table creation is checked. The connection string is also
 * published to shared wizard data under "CONNECTIONSTRING".
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using System.Text;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.Management.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Summary description for WebOptionsStep.
    /// </summary>
    public class WebOptionsStep : Elrora.Shared.Wizards.StandardStep
    {
        private System.Windows.Forms.Label label1;
        private Elrora.Shared.SkinnedButton _connectionSelect;
        private System.Windows.Forms.TextBox _connectionString;
        private System.Windows.Forms.Label _licensePathLabel;
        private System.Windows.Forms.GroupBox _dataGroup;
        /// <summary>
        /// Governs three things in OnCommitStep: whether existing tables are probed, whether a
        /// failed connection blocks the step, and whether the "database" stage is queued at all.
        /// </summary>
        private System.Windows.Forms.CheckBox _licenseCreateTable;
        private System.Windows.Forms.GroupBox _licenseServiceGroup;
        /// <summary>
        /// Neither language button is checked by the designer, so the user must pick one before
        /// commit succeeds.
        /// </summary>
        private System.Windows.Forms.RadioButton _licenseLanguageCS;
        private System.Windows.Forms.RadioButton _licenseLanguageVB;
        private System.Windows.Forms.TextBox _licensePath;
        private System.Windows.Forms.Label label2;
        private Elrora.Shared.SkinnedButton _licensePathBrowse;
        private System.Windows.Forms.TextBox _tablePrefixText;
        private System.Windows.Forms.Label _tablePrefixLabel;
        /// <summary>
        /// A DropDownList, so the user can only pick "3.0", "2.0" or "1.1"; OnShowStep may
        /// preselect one from the detected version.
        /// </summary>
        private System.Windows.Forms.ComboBox _aspVersionSelect;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Save dialog limited to .asmx files by default, used only by the path browse button.
        /// </summary>
        private SaveFileDialog _serviceSFD;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only the controls are built here; defaults that need shared wizard data are filled later
        /// in OnShowStep.
        /// </summary>
        public WebOptionsStep()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components holds designer-created non-control components and may be null when
                // none were created.
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._connectionSelect = new Elrora.Shared.SkinnedButton();
            this._connectionString = new System.Windows.Forms.TextBox();
            this._licenseCreateTable = new System.Windows.Forms.CheckBox();
            this._tablePrefixText = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._dataGroup = new System.Windows.Forms.GroupBox();
            this._tablePrefixLabel = new System.Windows.Forms.Label();
            this._licensePathLabel = new System.Windows.Forms.Label();
            this._serviceSFD = new System.Windows.Forms.SaveFileDialog();
            this._licenseServiceGroup = new System.Windows.Forms.GroupBox();
            this._aspVersionSelect = new System.Windows.Forms.ComboBox();
            this._licenseLanguageCS = new System.Windows.Forms.RadioButton();
            this._licenseLanguageVB = new System.Windows.Forms.RadioButton();
            this._licensePath = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._licensePathBrowse = new Elrora.Shared.SkinnedButton();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this._dataGroup.SuspendLayout();
            this._licenseServiceGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _connectionSelect
            // 
            this._connectionSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._connectionSelect.Location = new System.Drawing.Point(421, 23);
            this._connectionSelect.Name = "_connectionSelect";
            this.InfoTip.SetPowerTip(this._connectionSelect, new Elrora.Shared.PowerTip.PowerTipInfo() { Control=(System.Windows.Forms.Control)(this._connectionSelect), Tip="Use the database connection string wizard."});
            this._connectionSelect.Size = new System.Drawing.Size(72, 25);
            this._connectionSelect.TabIndex = 2;
            this._connectionSelect.Text = "&Select...";
            this._connectionSelect.UseVisualStyleBackColor = false;
            this._connectionSelect.Click += new System.EventHandler(this._connectionSelect_Click);
            // 
            // _connectionString
            // 
            this._connectionString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._connectionString.Location = new System.Drawing.Point(115, 24);
            this._connectionString.Name = "_connectionString";
            this.InfoTip.SetPowerTip(this._connectionString, new Elrora.Shared.PowerTip.PowerTipInfo() { Control=(System.Windows.Forms.Control)(this._connectionString), Tip="The database connection string to use when connecting to the OLEDB database."});
            this._connectionString.Size = new System.Drawing.Size(300, 23);
            this._connectionString.TabIndex = 1;
            // 
            // _licenseCreateTable
            // 
            this._licenseCreateTable.AutoSize = true;
            this._licenseCreateTable.Location = new System.Drawing.Point(115, 82);
            this._licenseCreateTable.Name = "_licenseCreateTable";
            this.InfoTip.SetPowerTip(this._licenseCreateTable, new Elrora.Shared.PowerTip.PowerTipInfo() { Control=(System.Windows.Forms.Control)(this._licenseCreateTable), Tip="Select to have the wizard automatically create new tables in the database. If not selected you can create the tables manually by using the schema outlined in the generated ASP.NET server page above."});
            this._licenseCreateTable.Size = new System.Drawing.Size(350, 19);
            this._licenseCreateTable.TabIndex = 5;
            this._licenseCreateTable.Text = "Create table in database. Must support CREATE TABLE syntax.";
            // 
            // _tablePrefixText
            // 
            this._tablePrefixText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tablePrefixText.Location = new System.Drawing.Point(115, 53);
            this._tablePrefixText.Name = "_tablePrefixText";
            this.InfoTip.SetPowerTip(this._tablePrefixText, new Elrora.Shared.PowerTip.PowerTipInfo() { Control=(System.Windows.Forms.Control)(this._tablePrefixText), Tip="Name to prefix before the License and Activation tables. For example a prefix of COMPANY_ will result in two tables COMPANY_License and COMPANY_Activation."});
            this._tablePrefixText.Size = new System.Drawing.Size(300, 23);
            this._tablePrefixText.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(6, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Connection String";
            // 
            // _dataGroup
            // 
            this._dataGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dataGroup.Controls.Add(this._connectionSelect);
            this._dataGroup.Controls.Add(this._licenseCreateTable);
            this._dataGroup.Controls.Add(this._tablePrefixText);
            this._dataGroup.Controls.Add(this._tablePrefixLabel);
            this._dataGroup.Controls.Add(this._connectionString);
            this._dataGroup.Controls.Add(this.label1);
            this._dataGroup.Location = new System.Drawing.Point(0, 91);
            this._dataGroup.Name = "_dataGroup";
            this._dataGroup.Size = new System.Drawing.Size(513, 131);
            this._dataGroup.TabIndex = 1;
            this._dataGroup.TabStop = false;
            this._dataGroup.Text = "Database";
            // 
            // _tablePrefixLabel
            // 
            this._tablePrefixLabel.AutoSize = true;
            this._tablePrefixLabel.BackColor = System.Drawing.Color.Transparent;
            this._tablePrefixLabel.Location = new System.Drawing.Point(6, 57);
            this._tablePrefixLabel.Name = "_tablePrefixLabel";
            this._tablePrefixLabel.Size = new System.Drawing.Size(103, 15);
            this._tablePrefixLabel.TabIndex = 3;
            this._tablePrefixLabel.Text = "Table Name Prefix";
            // 
            // _licensePathLabel
            // 
            this._licensePathLabel.BackColor = System.Drawing.Color.Transparent;
            this._licensePathLabel.Location = new System.Drawing.Point(13, 24);
            this._licensePathLabel.Name = "_licensePathLabel";
            this._licensePathLabel.Size = new System.Drawing.Size(100, 24);
            this._licensePathLabel.TabIndex = 8;
            this._licensePathLabel.Text = "Path";
            // 
            // _serviceSFD
            // 
            this._serviceSFD.DefaultExt = "asmx";
            this._serviceSFD.Filter = "WebService Files (*.asmx)|*.asmx|All Files (*.*)|*.*";
            this._serviceSFD.Title = "Select WebService Location";
            // 
            // _licenseServiceGroup
            // 
            this._licenseServiceGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._licenseServiceGroup.Controls.Add(this._aspVersionSelect);
            this._licenseServiceGroup.Controls.Add(this._licenseLanguageCS);
            this._licenseServiceGroup.Controls.Add(this._licenseLanguageVB);
            this._licenseServiceGroup.Controls.Add(this._licensePath);
            this._licenseServiceGroup.Controls.Add(this.label3);
            this._licenseServiceGroup.Controls.Add(this.label2);
            this._licenseServiceGroup.Controls.Add(this._licensePathBrowse);
            this._licenseServiceGroup.Location = new System.Drawing.Point(0, 0);
            this._licenseServiceGroup.Name = "_licenseServiceGroup";
            this._licenseServiceGroup.Size = new System.Drawing.Size(513, 80);
            this._licenseServiceGroup.TabIndex = 0;
            this._licenseServiceGroup.TabStop = false;
            this._licenseServiceGroup.Text = "ASP.NET Service";
            // 
            // _aspVersionSelect
            // 
            this._aspVersionSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._aspVersionSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._aspVersionSelect.FormattingEnabled = true;
            this._aspVersionSelect.Items.AddRange(new object[] {
            "3.0",
            "2.0",
            "1.1"});
            this._aspVersionSelect.Location = new System.Drawing.Point(421, 49);
            this._aspVersionSelect.Name = "_aspVersionSelect";
            this._aspVersionSelect.Size = new System.Drawing.Size(52, 23);
            this._aspVersionSelect.TabIndex = 5;
            // 
            // _licenseLanguageCS
            // 
            this._licenseLanguageCS.BackColor = System.Drawing.Color.Transparent;
            this._licenseLanguageCS.Location = new System.Drawing.Point(177, 48);
            this._licenseLanguageCS.Name = "_licenseLanguageCS";
            this._licenseLanguageCS.Size = new System.Drawing.Size(43, 24);
            this._licenseLanguageCS.TabIndex = 4;
            this._licenseLanguageCS.Text = "C#";
            this._licenseLanguageCS.UseVisualStyleBackColor = false;
            // 
            // _licenseLanguageVB
            // 
            this._licenseLanguageVB.BackColor = System.Drawing.Color.Transparent;
            this._licenseLanguageVB.Location = new System.Drawing.Point(64, 48);
            this._licenseLanguageVB.Name = "_licenseLanguageVB";
            this._licenseLanguageVB.Size = new System.Drawing.Size(86, 24);
            this._licenseLanguageVB.TabIndex = 3;
            this._licenseLanguageVB.Text = "Visual Basic";
            this._licenseLanguageVB.UseVisualStyleBackColor = false;
            // 
            // _licensePath
            // 
            this._licensePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._licensePath.Location = new System.Drawing.Point(64, 24);
            this._licensePath.Name = "_licensePath";
            this._licensePath.Size = new System.Drawing.Size(409, 23);
            this._licensePath.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(320, 53);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 15);
            this.label3.TabIndex = 0;
            this.label3.Text = "ASP.NET Version";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(8, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 15);
            this.label2.TabIndex = 0;
            this.label2.Text = "Path";
            // 
            // _licensePathBrowse
            // 
            this._licensePathBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._licensePathBrowse.Location = new System.Drawing.Point(477, 23);
            this._licensePathBrowse.Name = "_licensePathBrowse";
            this._licensePathBrowse.Size = new System.Drawing.Size(24, 24);
            this._licensePathBrowse.TabIndex = 2;
            this._licensePathBrowse.Text = "...";
            this._licensePathBrowse.UseVisualStyleBackColor = false;
            this._licensePathBrowse.Click += new System.EventHandler(this._licensePathBrowse_Click);
            // 
            // WebOptionsStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Controls.Add(this._licenseServiceGroup);
            this.Controls.Add(this._dataGroup);
            this.Name = "WebOptionsStep";
            this.SubTitle = "Options for configuring your website and servers";
            this.Title = "Web Options";
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this._dataGroup.ResumeLayout(false);
            this._dataGroup.PerformLayout();
            this._licenseServiceGroup.ResumeLayout(false);
            this._licenseServiceGroup.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

        protected override void OnShowStep(EventArgs e)
        {
            base.OnShowStep (e);

            // Expects "CONFIGFILE" to hold the config file path; if it is absent the null
            // directory makes the Path.Combine calls below throw.
            string configFile = this.WizardData.SharedData["CONFIGFILE"] as string;
            string webFolder = Path.GetDirectoryName(configFile);

            // Only fills defaults when the fields are empty, so values the user entered survive
            // moving back and forth between steps.
            if (_licensePath.Text.Length == 0)
            {
                // For a config at C:\site\web.config this yields C:\site\LicenseServer.asmx.
                _licensePath.Text = Path.Combine(webFolder, "LicenseServer.asmx");
            }

            if (_aspVersionSelect.Text.Length == 0)
            {
                string binFolder = Path.Combine(webFolder, "Bin");
                // Without a Bin folder the version stays empty, and commit then asks the user to
                // pick one.
                if (Directory.Exists(binFolder))
                {
                    Version v = null;
                    try
                    {
                        // The helper reports the highest version found in the Bin folder through
                        // its exit code: major in the high byte, minor in the low byte, so an exit
                        // code of 0x0200 (512) becomes 2.0. Zero or less leaves the version unset
                        // and the drop-down empty.
                        System.Diagnostics.Process p = System.Diagnostics.Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "findhighestversion.exe"), "\"" + binFolder + "\"");
                        // Waits at most five seconds; ExitCode is read afterwards even if the
                        // process has not exited, which throws and lands in the fallback below.
                        p.WaitForExit(5000);
                        if (p.ExitCode > 0)
                        {
                            // An exit code of 0x0301 (769) gives major 3 and minor 1, and so the
                            // version 3.1.
                            v = new Version(p.ExitCode >> 8, p.ExitCode & 255);
                        }
                    }
                    catch
                    {
                        // Any failure to start or query the helper falls back to 2.0 rather than
                        // leaving the drop-down blank.
                        v = new Version(2, 0);
                    }

                    if (v != null)
                    {
                        // Version.ToString gives "major.minor", for example "2.0", matching the
                        // drop-down items when the detected version is 3.0, 2.0 or 1.1.
                        _aspVersionSelect.Text = v.ToString();
                    }
                }
            }
        }

        protected override void OnCommitStep(System.ComponentModel.CancelEventArgs e)
        {
            // The base handler runs first; the checks below only ever set Cancel to true and never
            // clear it.
            base.OnCommitStep (e);

            // When the edition check fails the method returns without setting Cancel, so nothing
            // is queued for this step.
            if (!LicenseComponent.ConfirmEdition("servers", "create a license server"))
                return;

            if (_licensePath.Text == null || _licensePath.Text.Length == 0)
            {
                this.ShowError(_licensePath, "Please select a location where the license server WebService should be created.");
                e.Cancel = true;
            }

            // The overwrite prompt appears even when earlier checks already failed; answering Yes
            // leaves Cancel as it was.
            if (File.Exists(_licensePath.Text))
            {
                if (Elrora.Shared.MessageBoxEx.Show(this, string.Format("The file '{0}' already exists. Do you want to overwrite the existing file?", Path.GetFileName(_licensePath.Text)), "Overwrite?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    e.Cancel = true;
            }

            if (!_licenseLanguageVB.Checked && !_licenseLanguageCS.Checked)
            {
                this.ShowError(_licenseLanguageVB, "Please select a language for the license server WebService.");
                e.Cancel = true;
            }

            if (_connectionString.Text.Trim().Length == 0)
            {
                this.ShowError(_connectionString, "Please provide a valid OLEDB connection string.");
                e.Cancel = true;
            }

			// The version comes either from detection in OnShowStep or from the user's choice in
			// the drop-down.
			if (_aspVersionSelect.Text.Length == 0)
			{
				this.ShowError(_aspVersionSelect, "Please select the version of ASP.NET installed on the server.");
				e.Cancel = true;
			}

            // All checks above run before returning so every missing field gets its error shown at
            // once.
            if (e.Cancel) return;

            // An empty prefix gives the bare names License and Activation.
            string licenseTable = _tablePrefixText.Text + "License";
            string activationTable = _tablePrefixText.Text + "Activation";

            bool licenseTableExists = false;
            bool activationTableExists = false;

            try
            {
                // Mono has no OLE DB: a connection made there throws, and its finalizer throws again
                // and ends the process, so none is made and the test fails as one that can't connect.
                if (Type.GetType("Mono.Runtime") != null)
                    throw new NotSupportedException("OLE DB");
                // The using block closes the connection once the probes finish, including when the
                // overwrite prompt returns early.
                using (OleDbConnection conn = new OleDbConnection(_connectionString.Text))
                {
                    conn.Open();
                    // Table existence is only probed when tables will be created, so the drop
                    // prompt and drop tasks depend on this checkbox.
                    if (_licenseCreateTable.Checked)
                    {
                        try
                        {
                            // The escaped name keeps the bracket quoting balanced, so a prefix
                            // containing ] still yields one delimited identifier.
                            using (OleDbCommand checkCmd = new OleDbCommand("SELECT COUNT(*) FROM [" + EscapeTableName(licenseTable) + "]", conn))
                            {
                                object obj = checkCmd.ExecuteScalar();
                                // A table counts as existing only if COUNT(*) returns an int; a
                                // failing query, such as a missing table, is swallowed and leaves
                                // the flag false.
                                if (obj is int && ((int)obj) >= 0)
                                    licenseTableExists = true;
                            }
                        }
                        catch
                        {
                        }

                        // Probed separately from the license table, so each flag reflects only its
                        // own table and drives its own drop task later.
                        try
                        {
                            using (OleDbCommand checkCmd = new OleDbCommand("SELECT COUNT(*) FROM [" + EscapeTableName(activationTable) + "]", conn))
                            {
                                object obj = checkCmd.ExecuteScalar();
                                if (obj is int && ((int)obj) >= 0)
                                    activationTableExists = true;
                            }
                        }
                        catch
                        {
                        }

                        // Answering Yes continues; the drop tasks for the existing tables are
                        // queued further down.
                        if (licenseTableExists || activationTableExists)
                        {
                            if (Elrora.Shared.MessageBoxEx.Show(this, "One or more of the database tables already exists. Do you want delete all existing data and overwrite?", "Overwrite Existing?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
        					{
        						e.Cancel = true;
        						return;
        					}
                        }
                    }
                }
            }
            catch
            {
                // A failed connection blocks the step only when tables must be created; otherwise
                // the user may continue with a connection string that could not be tested.
                if (_licenseCreateTable.Checked)
                {
                    // This catch also receives the Mono NotSupportedException, so on Mono, table
                    // creation always blocks the step.
                    this.ShowError(_connectionString, "Could not connect to the database. Please double check the connection string to ensure that you can connect to the server.");
                    e.Cancel = true;
                    return;
                }
                else
                {
                    // No cancels the step; Yes continues with both existence flags still false, so
                    // no drop tasks are queued.
                    DialogResult result = Elrora.Shared.MessageBoxEx.Show(this, "ServerWizard_CannotConnectToDB", "The database server could not be reached. If you know the connection string is correct you may ignore this warning, otherwise select No to correct the connection string.\r\n\r\nDo you want to contine anyway?", "Cannot Connect to Data Base", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, Elrora.Shared.MessageBoxExOptions.DontShowAgain);
    				if (result == DialogResult.No)
    				{
                        e.Cancel = true;
                        return;
    				}
                }
            }

            // The checks above guarantee that one button is checked, so the else branch means C#.
            string licenseLanguage = null;
            if (_licenseLanguageVB.Checked)
                licenseLanguage = ".vb";
            else
                licenseLanguage = ".cs";

            string licenseWebService;
            // For C# the resource name becomes "Wizards.ServerWizard.LicenseServer.asmx.cs", with
            // the extension chosen above appended.
            using (Stream res = Elrora.Shared.ResourceUtility.GetEmbeddedResource("Wizards.ServerWizard.LicenseServer.asmx" + licenseLanguage, typeof(ServerWizard)))
            using (StreamReader read = new StreamReader(res))
                licenseWebService = read.ReadToEnd();

			// The serial list is written as comma-separated quoted strings, for example "A", "B",
			// starting with the main license serial and followed by each upgrade serial that is
			// not null. With no license the placeholder becomes empty.
			SecureLicense lic = LicenseKey.AssertLicense(null);
			StringBuilder sb = new StringBuilder();
			if (lic != null)
			{
				// For a license with serial X and upgrade serials Y and Z, the text is "X", "Y",
				// "Z".
				sb.AppendFormat("\"{0}\"", lic.SerialNumber);
				Limit[] furtherUSs = lic.Limits.FindLimitsByType(typeof(UpgradeLimit), true);
				if (furtherUSs != null)
				{
					foreach (UpgradeLimit sn in furtherUSs)
					{
						// Upgrade limits without a serial number are skipped, so they add no empty
						// entries.
						if (sn.SerialNumber != null)
							sb.AppendFormat(", \"{0}\"", sn.SerialNumber);
					}
				}
			}
			// Values are substituted verbatim into the service source, so quotes or other special
			// characters in the connection string or prefix reach the generated file unchanged.
			licenseWebService = licenseWebService.Replace("{SERIALNUMBER}", sb.ToString());
            // A missing KEYFOLDER entry yields null, which String.Replace treats as empty, so the
            // placeholder is removed.
            licenseWebService = licenseWebService.Replace("{KEYFOLDER}", this.WizardData.SharedData["KEYFOLDER"] as string);
            licenseWebService = licenseWebService.Replace("{CONNECTIONSTRING}", _connectionString.Text);
            licenseWebService = licenseWebService.Replace("{TABLEPREFIX}", _tablePrefixText.Text);

            // Published after validation passes, so shared data only ever receives a connection
            // string from a committed step.
            this.WizardData.SharedData["CONNECTIONSTRING"] = _connectionString.Text;

            // Each stage holds its tasks under string keys; the tasks are only queued here and run
            // later.
            Elrora.Shared.Wizards.Stage configureStage = new Elrora.Shared.Wizards.Stage("Create License Server");
            configureStage.Tasks.Add("createlicenseservice", new Elrora.Shared.Wizards.WriteToFileTask(_licensePath.Text, licenseWebService, false));
            
            string libFolder = null;
            string aspVersion = _aspVersionSelect.Text;
            // Only "1.1" selects the 1.1 libraries; "2.0", "3.0" and anything else use the 2.0
            // redistributables.
            switch(aspVersion)
			{
			case "1.1":
				// Resolved next to the running assembly, for example <install
				// folder>\Redistributable\.NET 1.1.
				libFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Redistributable\.NET 1.1");
				break;
			default:
				libFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Redistributable\.NET 2.0");
				break;
			}

            // This recomputes the same folder that OnShowStep derived from "CONFIGFILE".
            string webFolder = this.WizardData.SharedData["CONFIGFILE"] as string;
            webFolder = Path.GetDirectoryName(webFolder);

            // The library, which holds ZaltaVex.Licensing.Management.v3 as well, is copied into the
            // Bin folder beside the config file, the same folder the version detection inspects.
            configureStage.Tasks.Add("copylicensingdll", new Elrora.Shared.Wizards.CopyFileTask(Path.Combine(libFolder, "ZaltaVex.Licensing.v3.dll"), Path.Combine(webFolder, @"Bin\ZaltaVex.Licensing.v3.dll")));

            // The stage is registered under the key "configure" on the step's Group.
            this.Group.Stages.Add("configure", configureStage);

            // Table tasks are queued only when creation is checked; otherwise the tables must be
            // created by hand.
            if (_licenseCreateTable.Checked)
            {
                Elrora.Shared.Wizards.Stage createStage = new Elrora.Shared.Wizards.Stage("Create Database Tables");
                OleDbCommand deleteCmd;
                // Drop tasks are added before the create tasks so the existing tables are removed
                // first when the user agreed to overwrite.
                if (licenseTableExists)
                {
                    // Each command is built without a connection; the task receives the connection
                    // string separately.
                    deleteCmd = new OleDbCommand("DROP TABLE [" + EscapeTableName(licenseTable) + "]");
                    createStage.Tasks.Add("droplicensetable", new Elrora.Shared.Wizards.ExecuteDatabaseCommandTask(_connectionString.Text, deleteCmd, "Drop license table"));
                }
                // The same deleteCmd variable is reused; each task keeps its own command object.
                if (activationTableExists)
                {
                    deleteCmd = new OleDbCommand("DROP TABLE [" + EscapeTableName(activationTable) + "]");
                    createStage.Tasks.Add("dropactivationtable", new Elrora.Shared.Wizards.ExecuteDatabaseCommandTask(_connectionString.Text, deleteCmd, "Drop activation table"));
                }

                // The create statements use SQL Server types and the dbo schema even though the
                // connection is generic OLE DB.
                OleDbCommand createCmd = new OleDbCommand(@"	CREATE TABLE [dbo].[" + EscapeTableName(licenseTable) + @"](
    [SerialNumber] [nvarchar](256) NOT NULL PRIMARY KEY,
    [IsValid] [bit] NOT NULL,
    [LicenseXml] [text]
	)" );
                // SerialNumber is the primary key, so the license table holds one row per serial.
                createStage.Tasks.Add("createlicensetable", new Elrora.Shared.Wizards.ExecuteDatabaseCommandTask(_connectionString.Text, createCmd, "Create license table"));

                // The constraint name embeds the escaped table name, for example
                // PK_ELRORA_Activation_COMPANY_Activation for the prefix COMPANY_.
                createCmd = new OleDbCommand(@"	CREATE TABLE [dbo].[" + EscapeTableName(activationTable) + @"](
	[SerialNumber] [nvarchar](256) NOT NULL,
	[ReferenceId] [int] NOT NULL,
	[ProfileHash] [nvarchar](256) NOT NULL,
	[DateActivated] [datetime] NOT NULL,
	[AllowNewMachine] [bit] NOT NULL,
		CONSTRAINT [PK_ELRORA_Activation_" + EscapeTableName(activationTable) + @"] PRIMARY KEY CLUSTERED 
		(
			[SerialNumber],
			[ReferenceId]
		)
	)" );
                // The composite key of SerialNumber and ReferenceId allows many activations per
                // serial but one row for each pair.
                createStage.Tasks.Add("createactivationtable", new Elrora.Shared.Wizards.ExecuteDatabaseCommandTask(_connectionString.Text, createCmd, "Create activation table"));

                // Registered under the key "database", after "configure" was added.
                this.Group.Stages.Add("database", createStage);
            }
            
            
        }

        /// <summary>
        /// Doubles closing brackets so a name can sit inside [ ] delimiters; for example a]b
        /// becomes a]]b. Null input throws.
        /// </summary>
        private static string EscapeTableName(string name)
        {
            return name.Replace("]", "]]");
        }

        private void _connectionSelect_Click(object sender, System.EventArgs e)
        {
            // An empty field starts the connection prompt with a SQL Server OLE DB provider.
            string str = Elrora.Shared.Wizards.DatabaseConnectionStringPrompt.ShowDialog(this, (_connectionString.Text == null || _connectionString.Text.Length == 0) ? "Provider=SQLOLEDB" : _connectionString.Text);
            if (str != null) _connectionString.Text = str;
        }

        private void _licensePathBrowse_Click(object sender, System.EventArgs e)
        {
            // Seeds the dialog with the current path, so an existing entry opens at that file.
            _serviceSFD.FileName = _licensePath.Text;
            if (_serviceSFD.FileName.Length == 0)
            {
                // The default file name here differs from the one OnShowStep fills in, and is only
                // used when the path field is empty.
                _serviceSFD.FileName = Path.GetDirectoryName(this.WizardData.SharedData["ConfigFile"] as string) + @"\LicensingServer.asmx";
            }
            // The path field only changes when the user confirms with OK.
            if (_serviceSFD.ShowDialog(this) == DialogResult.OK)
                _licensePath.Text = _serviceSFD.FileName;
        }

    }
}
