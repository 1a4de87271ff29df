/*
 * Lets the user check a deactivation confirmation code for one license. The constructor fills the
 * serial number from the license, puts the date picker at its minimum as a "no date chosen"
 * marker, and disables the Check button. Every edit to the code, the serial number or the date
 * reruns CheckState, which enables Check only when a code is entered and a date is picked. Check
 * validates again with visible notices, then passes the inputs and the license's prefix and
 * character set to the key chosen for the license. It reports the code as invalid, as valid, or as
 * valid but with a date 3 or more days away from the one carried in the code.
 */
using System;

using System.Windows.Forms;

using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;

using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class CheckDeactivationConfirmationForm : BaseDialog
	{
		private System.ComponentModel.IContainer components = null;

		public CheckDeactivationConfirmationForm(SecureLicense license)
		{
			// The license is required, because both the constructor and the Check handler read
			// from it.
			Check.NotNull(license, "license");

			this._license = license;

			this.InitializeComponent();
			this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Check%20Deactivation%20Confirmation%20Code%20Form.html";

			this._confirmationCodeText.Font = this.FixedFont;
			this._serialNumberText.Font = this.FixedFont;
			this._serialNumberText.Text = this._license.SerialNumber;
			// CheckState treats MinDate as "no date chosen", so the user must move the picker
			// before Check becomes available.
			this._deactivationDate.Value = this._deactivationDate.MinDate;

			this._ok.Enabled = false;
		}

		/// <summary>
		/// Both tests run even after the first one fails, so each missing field gets its own
		/// notice. When showNotice is false, the method only toggles the button.
		/// </summary>
		protected bool CheckState(bool showNotice)
		{
			bool success = true;

			try
			{
				if (this._confirmationCodeText.Text.Trim().Length == 0)
				{
					success = false;

					if (showNotice)
					{
						this.ShowError(this._confirmationCodeText, "Please enter the confirmation code.");
					}
				}
				
				if (this._deactivationDate.Value == this._deactivationDate.MinDate)
				{
					success = false;

					if (showNotice)
					{
						this.ShowError(this._deactivationDate, "Please select the date when the software was deactivated.");
					}
				}

				return success;
			}

			catch (Exception ex)
			{
				success = false;
				MessageBoxEx.ShowException(ex);

				return false;
			}

			finally
			{
				// Runs on every path, including an exception, so the button always matches the
				// result.
				this._ok.Enabled = success;
			}
		}

		private void _ok_Click(object sender, System.EventArgs e)
		{
			if (!this.CheckState(true))
			{
				return;
			}

			ZaltaVex.Licensing.Management.v3.LicenseKey key = KeyManager.SelectKeys(this._license);

			int acknowledgedLicenses;
			DateTime deactivationDate;
			bool valid = key.CheckDeactivationConfirmationCode
				(
				this._confirmationCodeText.Text.Trim(), 
				this._deactivationDate.Value, 
				this._serialNumberText.Text.Trim(), 
				this._license.SerialNumberInfo.Prefix, 
				this._license.SerialNumberInfo.CharacterSet, 
				out acknowledgedLicenses,
				out deactivationDate
				);

			if (! valid)
			{
				MessageBoxEx.Show(this, "The confirmation code is INVALID.", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			else
			{
				// Example: a claimed date of the 10th against a coded date of the 12th gives 2
				// days, which is valid; against the 13th it gives 3 days, which triggers the
				// warning.
				if (Math.Abs((this._deactivationDate.Value - deactivationDate).TotalDays) < 3)
				{
					MessageBoxEx.Show(this, "The confirmation code is valid.", "Valid", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				else
				{
					MessageBoxEx.Show(this, string.Format("The confirmation code is valid, howevever the date claimed is more than 3 days different than the actual deactivation date ({0}).", deactivationDate.ToShortDateString()), "Valid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Shared by the code box, the serial number box and the date picker's ValueChanged.
		/// </summary>
		private void _confirmationCodeText_TextChanged(object sender, System.EventArgs e)
		{
			this.CheckState(false);
		}
	
		#region Private data
		private SecureLicense _license;
		private SkinnedButton _cancel;
		private SkinnedButton _ok;
		private SkinnedPanel _dataGroup;
		private LicenseCodeTextBox _confirmationCodeText;
		private ShadowLabel _confirmationCodeLabel;
		private ShadowLabel _serialNumberLabel;
		private System.Windows.Forms.DateTimePicker _deactivationDate;
		private ShadowLabel _deactivationDateLabel;
		private LicenseCodeTextBox _serialNumberText;
		#endregion
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes only the designer container, and only when called from Dispose, not from a
			// finalizer.
			if( disposing && this.components != null )
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo3 = new Elrora.Shared.PowerTip.PowerTipInfo();
            this._ok = new Elrora.Shared.SkinnedButton();
            this._cancel = new Elrora.Shared.SkinnedButton();
            this._dataGroup = new Elrora.Shared.SkinnedPanel();
            this._deactivationDate = new System.Windows.Forms.DateTimePicker();
            this._serialNumberText = new ZaltaVex.Licensing.v3.LicenseCodeTextBox();
            this._confirmationCodeText = new ZaltaVex.Licensing.v3.LicenseCodeTextBox();
            this._confirmationCodeLabel = new Elrora.Shared.ShadowLabel();
            this._deactivationDateLabel = new Elrora.Shared.ShadowLabel();
            this._serialNumberLabel = new Elrora.Shared.ShadowLabel();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            this._dataGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._cancel);
            this.Footer.Controls.Add(this._ok);
            this.Footer.Location = new System.Drawing.Point(0, 277);
            this.Footer.Size = new System.Drawing.Size(470, 37);
            this.Footer.TabIndex = 0;
            // 
            // Body
            // 
            this.Body.Controls.Add(this._dataGroup);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(470, 223);
            this.Body.TabIndex = 0;
            // 
            // _ok
            // 
            this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._ok.Location = new System.Drawing.Point(257, 7);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(100, 25);
            this._ok.TabIndex = 0;
            this._ok.Text = "Chec&k";
            this._ok.UseVisualStyleBackColor = true;
            this._ok.Click += new System.EventHandler(this._ok_Click);
            // 
            // _cancel
            // 
            this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.CausesValidation = false;
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Location = new System.Drawing.Point(363, 7);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(100, 25);
            this._cancel.TabIndex = 1;
            this._cancel.Text = "&Close";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _dataGroup
            // 
            this._dataGroup.BackColor = System.Drawing.Color.Transparent;
            this._dataGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._dataGroup.Controls.Add(this._deactivationDate);
            this._dataGroup.Controls.Add(this._serialNumberText);
            this._dataGroup.Controls.Add(this._confirmationCodeText);
            this._dataGroup.Controls.Add(this._confirmationCodeLabel);
            this._dataGroup.Controls.Add(this._deactivationDateLabel);
            this._dataGroup.Controls.Add(this._serialNumberLabel);
            this._dataGroup.Location = new System.Drawing.Point(12, 15);
            this._dataGroup.Name = "_dataGroup";
            this._dataGroup.Size = new System.Drawing.Size(444, 192);
            this._dataGroup.TabIndex = 0;
            this._dataGroup.Text = "Confirmation Data";
            // 
            // _deactivationDate
            // 
            this._deactivationDate.Location = new System.Drawing.Point(128, 133);
            this._deactivationDate.Name = "_deactivationDate";
            powerTipInfo1.Control = this._deactivationDate;
            powerTipInfo1.Tip = "Date when the user claims they deactivated the software.";
            this.InfoTip.SetPowerTip(this._deactivationDate, powerTipInfo1);
            this._deactivationDate.Size = new System.Drawing.Size(192, 23);
            this._deactivationDate.TabIndex = 5;
            this._deactivationDate.ValueChanged += new System.EventHandler(this._confirmationCodeText_TextChanged);
            // 
            // _serialNumberText
            // 
            this._serialNumberText.CharacterSet = null;
            this._serialNumberText.Location = new System.Drawing.Point(24, 100);
            this._serialNumberText.Mask = null;
            this._serialNumberText.Name = "_serialNumberText";
            powerTipInfo2.Control = this._serialNumberText;
            powerTipInfo2.Tip = "The serial number of the license that was deactivated.";
            this.InfoTip.SetPowerTip(this._serialNumberText, powerTipInfo2);
            this._serialNumberText.Prompt = null;
            this._serialNumberText.Size = new System.Drawing.Size(391, 23);
            this._serialNumberText.TabIndex = 3;
            this._serialNumberText.TextChanged += new System.EventHandler(this._confirmationCodeText_TextChanged);
            // 
            // _confirmationCodeText
            // 
            this._confirmationCodeText.CharacterSet = null;
            this._confirmationCodeText.Location = new System.Drawing.Point(24, 55);
            this._confirmationCodeText.Mask = null;
            this._confirmationCodeText.Name = "_confirmationCodeText";
            powerTipInfo3.Control = this._confirmationCodeText;
            powerTipInfo3.Tip = "Confirmation code received at the end of the deactivation wizard.";
            this.InfoTip.SetPowerTip(this._confirmationCodeText, powerTipInfo3);
            this._confirmationCodeText.Prompt = null;
            this._confirmationCodeText.Size = new System.Drawing.Size(391, 23);
            this._confirmationCodeText.TabIndex = 1;
            this._confirmationCodeText.TextChanged += new System.EventHandler(this._confirmationCodeText_TextChanged);
            // 
            // _confirmationCodeLabel
            // 
            this._confirmationCodeLabel.AutoSize = true;
            this._confirmationCodeLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._confirmationCodeLabel.Location = new System.Drawing.Point(25, 36);
            this._confirmationCodeLabel.Name = "_confirmationCodeLabel";
            this._confirmationCodeLabel.Size = new System.Drawing.Size(103, 16);
            this._confirmationCodeLabel.TabIndex = 0;
            this._confirmationCodeLabel.Text = "Confirmation Code";
            this._confirmationCodeLabel.Url = null;
            // 
            // _deactivationDateLabel
            // 
            this._deactivationDateLabel.AutoSize = true;
            this._deactivationDateLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._deactivationDateLabel.Location = new System.Drawing.Point(25, 137);
            this._deactivationDateLabel.Name = "_deactivationDateLabel";
            this._deactivationDateLabel.Size = new System.Drawing.Size(97, 16);
            this._deactivationDateLabel.TabIndex = 4;
            this._deactivationDateLabel.Text = "Deactivation Date";
            this._deactivationDateLabel.Url = null;
            // 
            // _serialNumberLabel
            // 
            this._serialNumberLabel.AutoSize = true;
            this._serialNumberLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._serialNumberLabel.Location = new System.Drawing.Point(25, 81);
            this._serialNumberLabel.Name = "_serialNumberLabel";
            this._serialNumberLabel.Size = new System.Drawing.Size(78, 16);
            this._serialNumberLabel.TabIndex = 2;
            this._serialNumberLabel.Text = "Serial Number";
            this._serialNumberLabel.Url = null;
            // 
            // CheckDeactivationConfirmationForm
            // 
            this.AcceptButton = this._ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this._cancel;
            this.ClientSize = new System.Drawing.Size(470, 314);
            this.Name = "CheckDeactivationConfirmationForm";
            this.SubTitle = "Confirm the validity of a deactivation confirmation code";
            this.Text = "Check Deactivation Confirmation Code";
            this.Title = "Check Deactivation Confirmation Code";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            this._dataGroup.ResumeLayout(false);
            this._dataGroup.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
