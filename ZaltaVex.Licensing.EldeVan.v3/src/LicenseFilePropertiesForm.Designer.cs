namespace ZaltaVex.Licensing.EldeVan.v3
{
    public class LicenseFilePropertiesForm : ZaltaVex.AppDom.v3.BaseDialog
    {
        private ZaltaVex.Licensing.v3.LicenseFile _licenseFile;

        #region Designer generated members

        private Elrora.Shared.SkinnedPanel _propertiesGroup;
        private Elrora.Shared.ObjectMapper _licenseFileMapper;
        private Elrora.Shared.SkinnedButton _theme;
        private Elrora.Shared.SkinnedButton _sharedResources;
        private System.Windows.Forms.NumericUpDown _releaseVersion;
        private Elrora.Shared.ShadowLabel _releaseVersionLabel;
        private System.Windows.Forms.CheckBox _autoIncrement;
        private Elrora.Shared.SkinnedButton _close;

        #endregion

        public LicenseFilePropertiesForm(ZaltaVex.Licensing.v3.LicenseFile licenseFile)
        {
            this.InitializeComponent();

            this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/License%20File%20Properties%20Form.html";

            this._licenseFile = licenseFile;

            this._licenseFileMapper.ObjectInstance = new DataChangeWrapper(this._licenseFile);
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Elrora.Shared.ObjectMapper.MapInfo mapInfo1 = new Elrora.Shared.ObjectMapper.MapInfo();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseFilePropertiesForm));
            Elrora.Shared.ObjectMapper.MapInfo mapInfo2 = new Elrora.Shared.ObjectMapper.MapInfo();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
            this._releaseVersion = new System.Windows.Forms.NumericUpDown();
            this._autoIncrement = new System.Windows.Forms.CheckBox();
            this._close = new Elrora.Shared.SkinnedButton();
            this._propertiesGroup = new Elrora.Shared.SkinnedPanel();
            this._releaseVersionLabel = new Elrora.Shared.ShadowLabel();
            this._theme = new Elrora.Shared.SkinnedButton();
            this._sharedResources = new Elrora.Shared.SkinnedButton();
            this._licenseFileMapper = new Elrora.Shared.ObjectMapper();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._releaseVersion)).BeginInit();
            this._propertiesGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._close);
            this.Footer.Location = new System.Drawing.Point(0, 136);
            this.Footer.Size = new System.Drawing.Size(333, 37);
            this.Footer.Controls.SetChildIndex(this._close, 0);
            // 
            // Body
            // 
            this.Body.Controls.Add(this._propertiesGroup);
            this.Body.RenderGlass = true;
            this.Body.Size = new System.Drawing.Size(333, 132);
            // 
            // _ReleaseVersion
            // 
            this._releaseVersion.Location = new System.Drawing.Point(182, 44);
            this._releaseVersion.Name = "_releaseVersion";
            mapInfo1.SourceProperty = "ReleaseVersion";
            this._licenseFileMapper.SetObjectMapping(this._releaseVersion, mapInfo1);
            powerTipInfo2.Control = this._releaseVersion;
            powerTipInfo2.Hint = null;
            powerTipInfo2.Tip = resources.GetString("powerTipInfo2.Tip");
            this.InfoTip.SetPowerTip(this._releaseVersion, powerTipInfo2);
            this._releaseVersion.Size = new System.Drawing.Size(87, 23);
            this._releaseVersion.TabIndex = 2;
            // 
            // _AutoIncrement
            // 
            this._autoIncrement.AutoSize = true;
            this._autoIncrement.Location = new System.Drawing.Point(182, 73);
            this._autoIncrement.Name = "_autoIncrement";
            mapInfo2.ControlProperty = "Checked";
            mapInfo2.SourceProperty = "AutoIncrementReleaseVersion";
            this._licenseFileMapper.SetObjectMapping(this._autoIncrement, mapInfo2);
            powerTipInfo1.Control = this._autoIncrement;
            powerTipInfo1.Hint = null;
            powerTipInfo1.Tip = "Automatically increment the release version each time I save the license.";
            this.InfoTip.SetPowerTip(this._autoIncrement, powerTipInfo1);
            this._autoIncrement.Size = new System.Drawing.Size(109, 19);
            this._autoIncrement.TabIndex = 3;
            this._autoIncrement.Text = "Auto Increment";
            this._autoIncrement.UseVisualStyleBackColor = true;
            // 
            // _Close
            // 
            this._close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._close.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._close.Location = new System.Drawing.Point(226, 6);
            this._close.Name = "_close";
            this._close.Size = new System.Drawing.Size(100, 25);
            this._close.TabIndex = 0;
            this._close.Text = "&Close";
            this._close.UseVisualStyleBackColor = true;
            // 
            // _PropertiesGroup
            // 
            this._propertiesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._propertiesGroup.BackColor = System.Drawing.Color.Transparent;
            this._propertiesGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._propertiesGroup.Controls.Add(this._autoIncrement);
            this._propertiesGroup.Controls.Add(this._releaseVersion);
            this._propertiesGroup.Controls.Add(this._releaseVersionLabel);
            this._propertiesGroup.Controls.Add(this._theme);
            this._propertiesGroup.Controls.Add(this._sharedResources);
            this._propertiesGroup.Location = new System.Drawing.Point(8, 9);
            this._propertiesGroup.Name = "_propertiesGroup";
            this._propertiesGroup.Size = new System.Drawing.Size(318, 119);
            this._propertiesGroup.TabIndex = 0;
            // 
            // _ReleaseVersionLabel
            // 
            this._releaseVersionLabel.AutoSize = true;
            this._releaseVersionLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._releaseVersionLabel.Location = new System.Drawing.Point(183, 25);
            this._releaseVersionLabel.Name = "_releaseVersionLabel";
            this._releaseVersionLabel.Size = new System.Drawing.Size(86, 16);
            this._releaseVersionLabel.TabIndex = 1;
            this._releaseVersionLabel.Text = "&Release Version";
            this._releaseVersionLabel.Url = null;
            // 
            // _Theme
            // 
            this._theme.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._theme.Location = new System.Drawing.Point(23, 51);
            this._theme.Name = "_theme";
            this._theme.Size = new System.Drawing.Size(139, 25);
            this._theme.TabIndex = 0;
            this._theme.Text = "Theme...";
            this._theme.UseVisualStyleBackColor = true;
            this._theme.Click += new System.EventHandler(this._theme_Click);
            // 
            // _SharedResources
            // 
            this._sharedResources.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._sharedResources.Location = new System.Drawing.Point(23, 20);
            this._sharedResources.Name = "_sharedResources";
            this._sharedResources.Size = new System.Drawing.Size(139, 25);
            this._sharedResources.TabIndex = 0;
            this._sharedResources.Text = "&Shared Resources...";
            this._sharedResources.UseVisualStyleBackColor = true;
            this._sharedResources.Click += new System.EventHandler(this._sharedResources_Click);
            // 
            // _LicenseFileMapper
            // 
            this._licenseFileMapper.ObjectInstance = null;
            this._licenseFileMapper.ObjectSource = null;
            // 
            // LicenseFilePropertiesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this._close;
            this.ClientSize = new System.Drawing.Size(333, 173);
            this.Name = "LicenseFilePropertiesForm";
            this.Text = "License File Properties";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._releaseVersion)).EndInit();
            this._propertiesGroup.ResumeLayout(false);
            this._propertiesGroup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private void _sharedResources_Click(object sender, System.EventArgs e)
        {
		    using (ResourceListEditorForm form = new ResourceListEditorForm(this._licenseFile.Resources, 
                (object)this._licenseFile.TemplateLicense == null ? this._licenseFile.Licenses[0] : this._licenseFile.TemplateLicense))
            {
                form.ShowDialog(this);
            }
        }

        private void _theme_Click(object sender, System.EventArgs e)
        {
            using (ThemeEditorForm form = new ThemeEditorForm(this._licenseFile))
            {
                form.ShowDialog(this);
            }
        }
    }
}
