namespace ZaltaVex.Licensing.EldeVan.v3
{
    partial class LicenseEditorFirstTimeForm
    {
        private Elrora.Shared.SkinnedButton _select;
        private System.Windows.Forms.GroupBox groupBox1;
        private Elrora.Shared.ShadowLabel shadowLabel11;
        private Elrora.Shared.ShadowLabel shadowLabel5;
        private Elrora.Shared.ShadowLabel shadowLabel4;
        private Elrora.Shared.ShadowLabel shadowLabel3;
        private Elrora.Shared.ShadowLabel shadowLabel2;
        private Elrora.Shared.ShadowLabel shadowLabel1;
        private System.Windows.Forms.GroupBox groupBox2;
        private Elrora.Shared.ShadowLabel shadowLabel10;
        private Elrora.Shared.ShadowLabel shadowLabel9;
        private Elrora.Shared.ShadowLabel shadowLabel6;
        private Elrora.Shared.ShadowLabel shadowLabel8;
        private Elrora.Shared.ShadowLabel shadowLabel7;
        private Elrora.Shared.SkinnedPanel skinnedPanel1;
        private Elrora.Shared.ShadowLabel _diffNotice;
        private Elrora.Shared.ShadowLabel _selectPrompt;
        private System.Windows.Forms.CheckBox _letMeChooseOption;
        private System.Windows.Forms.RadioButton _advancedOption;
        private System.Windows.Forms.RadioButton _easyOption;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseEditorFirstTimeForm));
            _select = new Elrora.Shared.SkinnedButton();
            groupBox1 = new System.Windows.Forms.GroupBox();
            shadowLabel11 = new Elrora.Shared.ShadowLabel();
            shadowLabel5 = new Elrora.Shared.ShadowLabel();
            shadowLabel4 = new Elrora.Shared.ShadowLabel();
            shadowLabel3 = new Elrora.Shared.ShadowLabel();
            shadowLabel2 = new Elrora.Shared.ShadowLabel();
            shadowLabel1 = new Elrora.Shared.ShadowLabel();
            groupBox2 = new System.Windows.Forms.GroupBox();
            shadowLabel10 = new Elrora.Shared.ShadowLabel();
            shadowLabel9 = new Elrora.Shared.ShadowLabel();
            shadowLabel6 = new Elrora.Shared.ShadowLabel();
            shadowLabel8 = new Elrora.Shared.ShadowLabel();
            shadowLabel7 = new Elrora.Shared.ShadowLabel();
            skinnedPanel1 = new Elrora.Shared.SkinnedPanel();
            _diffNotice = new Elrora.Shared.ShadowLabel();
            _selectPrompt = new Elrora.Shared.ShadowLabel();
            _easyOption = new System.Windows.Forms.RadioButton();
            _advancedOption = new System.Windows.Forms.RadioButton();
            _letMeChooseOption = new System.Windows.Forms.CheckBox();
            Footer.SuspendLayout();
            Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)InfoTip).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ErrorProvider).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ErrorTips).BeginInit();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            skinnedPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // Footer
            // 
            Footer.Controls.Add(_select);
            Footer.Location = new System.Drawing.Point(0, 415);
            Footer.Size = new System.Drawing.Size(604, 37);
            // 
            // Body
            // 
            Body.Controls.Add(_letMeChooseOption);
            Body.Controls.Add(_advancedOption);
            Body.Controls.Add(_easyOption);
            Body.Controls.Add(_selectPrompt);
            Body.Controls.Add(skinnedPanel1);
            Body.Controls.Add(groupBox2);
            Body.Controls.Add(groupBox1);
            Body.Location = new System.Drawing.Point(0, 53);
            Body.Size = new System.Drawing.Size(604, 361);
            // 
            // _select
            // 
            _select.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            _select.DialogResult = System.Windows.Forms.DialogResult.OK;
            _select.Location = new System.Drawing.Point(497, 6);
            _select.Name = "_select";
            _select.Size = new System.Drawing.Size(100, 25);
            _select.TabIndex = 0;
            _select.Text = "&Select";
            _select.UseVisualStyleBackColor = true;
            _select.Click += new System.EventHandler(_select_Click);
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.Color.Transparent;
            groupBox1.Controls.Add(shadowLabel11);
            groupBox1.Controls.Add(shadowLabel5);
            groupBox1.Controls.Add(shadowLabel4);
            groupBox1.Controls.Add(shadowLabel3);
            groupBox1.Controls.Add(shadowLabel2);
            groupBox1.Controls.Add(shadowLabel1);
            groupBox1.ForeColor = System.Drawing.Color.White;
            groupBox1.Location = new System.Drawing.Point(22, 174);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(268, 153);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            // 
            // shadowLabel11
            // 
            shadowLabel11.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel11.Image = Properties.Resources.Bullet;
            shadowLabel11.Location = new System.Drawing.Point(20, 120);
            shadowLabel11.Name = "shadowLabel11";
            shadowLabel11.Size = new System.Drawing.Size(228, 18);
            shadowLabel11.TabIndex = 0;
            shadowLabel11.Text = "Switch to Advanced Editor at any time";
            shadowLabel11.Url = null;
            // 
            // shadowLabel5
            // 
            shadowLabel5.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel5.Image = Properties.Resources.Bullet;
            shadowLabel5.Location = new System.Drawing.Point(20, 102);
            shadowLabel5.Name = "shadowLabel5";
            shadowLabel5.Size = new System.Drawing.Size(228, 18);
            shadowLabel5.TabIndex = 0;
            shadowLabel5.Text = "Little or no reading required";
            shadowLabel5.Url = null;
            // 
            // shadowLabel4
            // 
            shadowLabel4.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel4.Image = Properties.Resources.Bullet;
            shadowLabel4.Location = new System.Drawing.Point(20, 84);
            shadowLabel4.Name = "shadowLabel4";
            shadowLabel4.Size = new System.Drawing.Size(228, 18);
            shadowLabel4.TabIndex = 0;
            shadowLabel4.Text = "Powerful license in less than 5 minutes";
            shadowLabel4.Url = null;
            // 
            // shadowLabel3
            // 
            shadowLabel3.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel3.Image = Properties.Resources.Bullet;
            shadowLabel3.Location = new System.Drawing.Point(20, 66);
            shadowLabel3.Name = "shadowLabel3";
            shadowLabel3.Size = new System.Drawing.Size(228, 18);
            shadowLabel3.TabIndex = 0;
            shadowLabel3.Text = "Strict rules are enforced";
            shadowLabel3.Url = null;
            // 
            // shadowLabel2
            // 
            shadowLabel2.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel2.Image = Properties.Resources.Bullet;
            shadowLabel2.Location = new System.Drawing.Point(20, 48);
            shadowLabel2.Name = "shadowLabel2";
            shadowLabel2.Size = new System.Drawing.Size(228, 18);
            shadowLabel2.TabIndex = 0;
            shadowLabel2.Text = "Most common license scenarios built in";
            shadowLabel2.Url = null;
            // 
            // shadowLabel1
            // 
            shadowLabel1.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel1.Image = Properties.Resources.Bullet;
            shadowLabel1.Location = new System.Drawing.Point(20, 30);
            shadowLabel1.Name = "shadowLabel1";
            shadowLabel1.Size = new System.Drawing.Size(228, 18);
            shadowLabel1.TabIndex = 0;
            shadowLabel1.Text = "Easy to use";
            shadowLabel1.Url = null;
            // 
            // groupBox2
            // 
            groupBox2.BackColor = System.Drawing.Color.Transparent;
            groupBox2.Controls.Add(shadowLabel10);
            groupBox2.Controls.Add(shadowLabel9);
            groupBox2.Controls.Add(shadowLabel6);
            groupBox2.Controls.Add(shadowLabel8);
            groupBox2.Controls.Add(shadowLabel7);
            groupBox2.ForeColor = System.Drawing.Color.White;
            groupBox2.Location = new System.Drawing.Point(312, 174);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(268, 143);
            groupBox2.TabIndex = 0;
            groupBox2.TabStop = false;
            // 
            // shadowLabel10
            // 
            shadowLabel10.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel10.Image = Properties.Resources.Bullet;
            shadowLabel10.Location = new System.Drawing.Point(22, 102);
            shadowLabel10.Name = "shadowLabel10";
            shadowLabel10.Size = new System.Drawing.Size(228, 18);
            shadowLabel10.TabIndex = 0;
            shadowLabel10.Text = "Cannot switch to Easy Editor";
            shadowLabel10.Url = null;
            // 
            // shadowLabel9
            // 
            shadowLabel9.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel9.Image = Properties.Resources.Bullet;
            shadowLabel9.Location = new System.Drawing.Point(22, 84);
            shadowLabel9.Name = "shadowLabel9";
            shadowLabel9.Size = new System.Drawing.Size(228, 18);
            shadowLabel9.TabIndex = 0;
            shadowLabel9.Text = "Familiarity with licensing recommended";
            shadowLabel9.Url = null;
            // 
            // shadowLabel6
            // 
            shadowLabel6.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel6.Image = Properties.Resources.Bullet;
            shadowLabel6.Location = new System.Drawing.Point(22, 30);
            shadowLabel6.Name = "shadowLabel6";
            shadowLabel6.Size = new System.Drawing.Size(228, 18);
            shadowLabel6.TabIndex = 0;
            shadowLabel6.Text = "Access to all features";
            shadowLabel6.Url = null;
            // 
            // shadowLabel8
            // 
            shadowLabel8.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel8.Image = Properties.Resources.Bullet;
            shadowLabel8.Location = new System.Drawing.Point(22, 66);
            shadowLabel8.Name = "shadowLabel8";
            shadowLabel8.Size = new System.Drawing.Size(228, 18);
            shadowLabel8.TabIndex = 0;
            shadowLabel8.Text = "No limit to what you can design";
            shadowLabel8.Url = null;
            // 
            // shadowLabel7
            // 
            shadowLabel7.Cursor = System.Windows.Forms.Cursors.Default;
            shadowLabel7.Image = Properties.Resources.Bullet;
            shadowLabel7.Location = new System.Drawing.Point(22, 48);
            shadowLabel7.Name = "shadowLabel7";
            shadowLabel7.Size = new System.Drawing.Size(228, 18);
            shadowLabel7.TabIndex = 0;
            shadowLabel7.Text = "Any license scenario can be designed";
            shadowLabel7.Url = null;
            // 
            // skinnedPanel1
            // 
            skinnedPanel1.BackColor = System.Drawing.Color.Transparent;
            skinnedPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            skinnedPanel1.Controls.Add(_diffNotice);
            skinnedPanel1.Location = new System.Drawing.Point(14, 18);
            skinnedPanel1.Name = "skinnedPanel1";
            skinnedPanel1.Size = new System.Drawing.Size(575, 105);
            skinnedPanel1.TabIndex = 1;
            // 
            // _diffNotice
            // 
            _diffNotice.Cursor = System.Windows.Forms.Cursors.Default;
            _diffNotice.Location = new System.Drawing.Point(17, 13);
            _diffNotice.Name = "_diffNotice";
            _diffNotice.Size = new System.Drawing.Size(550, 73);
            _diffNotice.TabIndex = 0;
            _diffNotice.Text = resources.GetString("_diffNotice.Text");
            _diffNotice.Url = null;
            // 
            // _selectPrompt
            // 
            _selectPrompt.AutoSize = true;
            _selectPrompt.BackColor = System.Drawing.Color.Transparent;
            _selectPrompt.Cursor = System.Windows.Forms.Cursors.Default;
            _selectPrompt.Location = new System.Drawing.Point(21, 140);
            _selectPrompt.Name = "_selectPrompt";
            _selectPrompt.Size = new System.Drawing.Size(232, 16);
            _selectPrompt.TabIndex = 2;
            _selectPrompt.Text = "Select the editor style you would like to use";
            _selectPrompt.Url = null;
            // 
            // _easyOption
            // 
            _easyOption.AutoSize = true;
            _easyOption.BackColor = System.Drawing.Color.Transparent;
            _easyOption.Location = new System.Drawing.Point(34, 173);
            _easyOption.Name = "_easyOption";
            _easyOption.Size = new System.Drawing.Size(48, 19);
            _easyOption.TabIndex = 0;
            _easyOption.TabStop = true;
            _easyOption.Text = "&Easy";
            _easyOption.UseVisualStyleBackColor = false;
            // 
            // _advancedOption
            // 
            _advancedOption.AutoSize = true;
            _advancedOption.BackColor = System.Drawing.Color.Transparent;
            _advancedOption.Location = new System.Drawing.Point(324, 172);
            _advancedOption.Name = "_advancedOption";
            _advancedOption.Size = new System.Drawing.Size(78, 19);
            _advancedOption.TabIndex = 0;
            _advancedOption.TabStop = true;
            _advancedOption.Text = "&Advanced";
            _advancedOption.UseVisualStyleBackColor = false;
            // 
            // _letMeChooseOption
            // 
            _letMeChooseOption.AutoSize = true;
            _letMeChooseOption.BackColor = System.Drawing.Color.Transparent;
            _letMeChooseOption.Location = new System.Drawing.Point(22, 336);
            _letMeChooseOption.Name = "_letMeChooseOption";
            _letMeChooseOption.Size = new System.Drawing.Size(272, 19);
            _letMeChooseOption.TabIndex = 1;
            _letMeChooseOption.Text = "Let me choose each time I create a new license";
            _letMeChooseOption.UseVisualStyleBackColor = false;
            // 
            // LicenseEditorFirstTimeForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            CancelButton = _select;
            ClientSize = new System.Drawing.Size(604, 452);
            Name = "LicenseEditorFirstTimeForm";
            SubTitle = "Select the editor style you would like to use when editing licenses";
            Text = "License File Properties";
            Title = "Editor Style";
            Footer.ResumeLayout(false);
            Body.ResumeLayout(false);
            Body.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)InfoTip).EndInit();
            ((System.ComponentModel.ISupportInitialize)ErrorProvider).EndInit();
            ((System.ComponentModel.ISupportInitialize)ErrorTips).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            skinnedPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

    }
}
