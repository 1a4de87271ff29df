/*
 * Shows a notice dialog with the caller's message, the current license's type and serial number,
 * and two clickable labels. The constructor builds the controls, then reads the license and puts
 * its serial number into the purchase label's Url, which the purchase click handler opens. The
 * enter-upgrade handler sets DialogResult to OK only when registration reports success; the OK
 * button also returns OK.
 */
namespace ZaltaVex.Licensing.EldeVan.v3
{
    using ZaltaVex.AppDom.v3;
    using ZaltaVex.Licensing.v3;
    using ZaltaVex.Licensing.Management.v3;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Elrora.Shared;

    public class EditionNoticeForm : BaseDialog
    {
        private IContainer components = null;
        private SkinnedButton _ok;
        private PictureBox pictureBox1;
        private ShadowLabel _purchaseLink;
        private ShadowLabel _currentLabel;
        private ShadowLabel _noticeText;
        private ShadowLabel _enterUpgradeLink;

        public EditionNoticeForm(string message)
        {
            // Must run first, because every control field stays null until InitializeComponent
            // creates it.
            this.InitializeComponent();
            _noticeText.Font = this.MediumFont;
            _noticeText.Text = message;
            SecureLicense license = LicenseKey.AssertLicense(null);
            _currentLabel.Text = string.Format("You currently have the {0}.\r\n{1}", license.Type, license.SerialNumber);
            // Replaces the designer's placeholder Url; the handler reads Url from the clicked
            // label, so the serial number reaches the opened page.
            _purchaseLink.Url = "http://www.product.example/upgrade.aspx?sn=" + license.SerialNumber;
        }

        private void _purchaseLink_Click(object sender, EventArgs e)
        {
            ZaltaVex.Licensing.v3.SharedToolbox.OpenUrl(((Elrora.Shared.ShadowLabel)sender).Url, true);
        }
        private void _enterUpgradeLink_Click(object sender, EventArgs e)
        {
            // When registration returns false, DialogResult is left unchanged, so the dialog stays
            // open.
            if (LicenseComponent.Instance.RegisterZaltaVexLicensing())
                this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Nothing here assigns components, so it stays null and only base.Dispose runs.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._ok = new Elrora.Shared.SkinnedButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._noticeText = new Elrora.Shared.ShadowLabel();
            this._currentLabel = new Elrora.Shared.ShadowLabel();
            this._purchaseLink = new Elrora.Shared.ShadowLabel();
            this._enterUpgradeLink = new Elrora.Shared.ShadowLabel();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._ok);
            this.Footer.Location = new System.Drawing.Point(0, 294);
            this.Footer.Size = new System.Drawing.Size(496, 37);
            this.Footer.TabIndex = 1;
            this.Footer.Controls.SetChildIndex(this._ok, 0);
            // 
            // Body
            // 
            this.Body.Controls.Add(this._enterUpgradeLink);
            this.Body.Controls.Add(this._purchaseLink);
            this.Body.Controls.Add(this._currentLabel);
            this.Body.Controls.Add(this._noticeText);
            this.Body.Controls.Add(this.pictureBox1);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(496, 238);
            this.Body.TabIndex = 0;
            // 
            // _ok
            // 
            this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Location = new System.Drawing.Point(384, 6);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(100, 25);
            this._ok.TabIndex = 0;
            this._ok.Text = "O&K";
            this._ok.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::ZaltaVex.Licensing.EldeVan.v3.Properties.Resources.EditionPlackard;
            this.pictureBox1.Location = new System.Drawing.Point(24, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(114, 151);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // _noticeText
            // 
            this._noticeText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._noticeText.BackColor = System.Drawing.Color.Transparent;
            this._noticeText.Cursor = System.Windows.Forms.Cursors.Default;
            this._noticeText.Location = new System.Drawing.Point(144, 20);
            this._noticeText.Name = "_noticeText";
            this._noticeText.Size = new System.Drawing.Size(331, 97);
            this._noticeText.TabIndex = 2;
            this._noticeText.Text = "YOu must have the Developer Edition...";
            this._noticeText.Url = null;
            // 
            // _currentLabel
            // 
            this._currentLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._currentLabel.BackColor = System.Drawing.Color.Transparent;
            this._currentLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._currentLabel.Location = new System.Drawing.Point(167, 101);
            this._currentLabel.Name = "_currentLabel";
            this._currentLabel.Size = new System.Drawing.Size(308, 49);
            this._currentLabel.TabIndex = 2;
            this._currentLabel.Text = "You currently have the Developer Edtion.";
            this._currentLabel.Url = null;
            // 
            // _purchaseLink
            // 
            this._purchaseLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._purchaseLink.BackColor = System.Drawing.Color.Transparent;
            this._purchaseLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this._purchaseLink.ForeColor = System.Drawing.Color.Yellow;
            this._purchaseLink.Location = new System.Drawing.Point(167, 159);
            this._purchaseLink.Name = "_purchaseLink";
            this._purchaseLink.Size = new System.Drawing.Size(134, 52);
            this._purchaseLink.TabIndex = 2;
            this._purchaseLink.Text = "Purchase upgrade online";
            this._purchaseLink.Url = "#";
            this._purchaseLink.Click += new System.EventHandler(this._purchaseLink_Click);
            // 
            // _enterUpgradeLink
            // 
            this._enterUpgradeLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._enterUpgradeLink.BackColor = System.Drawing.Color.Transparent;
            this._enterUpgradeLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this._enterUpgradeLink.ForeColor = System.Drawing.Color.Yellow;
            this._enterUpgradeLink.Location = new System.Drawing.Point(167, 185);
            this._enterUpgradeLink.Name = "_enterUpgradeLink";
            this._enterUpgradeLink.Size = new System.Drawing.Size(157, 39);
            this._enterUpgradeLink.TabIndex = 2;
            this._enterUpgradeLink.Text = "Enter upgrade serial number";
            this._enterUpgradeLink.Url = "#";
            this._enterUpgradeLink.Click += new System.EventHandler(this._enterUpgradeLink_Click);
            // 
            // EditionNoticeForm
            // 
            this.AcceptButton = this._ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(496, 331);
            this.Name = "EditionNoticeForm";
            this.SubTitle = "An upgrade is required to continue";
            this.Text = "Upgrade Required";
            this.Title = "Upgrade Required";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
