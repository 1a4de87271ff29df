/*
 * A dialog that compares two machine profile hashes typed by the user and shows a difference
 * rating, whether activation is required, the machine type and a per-component breakdown. The
 * hardware list used for the comparison can come from three places: a profile picked from a
 * license's activation limit through PickActivationLimit and then PickProfile, a hand-edited list
 * seeded from the default profile, or the default profile's list accepted in CheckState. _hardware
 * and _profile are shared by OnActivated, the Select Hardware handler and the Compare handler;
 * only _profile supplies a tolerance. Editing either code box runs CheckState silently, which
 * clears old results, and Compare runs it with notices before calling CompareHash.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;

using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Places its controls in the Footer and Body panels inherited from BaseDialog, and uses that
	/// base's fonts, ErrorProvider and ShowError for feedback.
	/// </summary>
	public class CompareMachineHashesForm : BaseDialog
	{
        /// <summary>
        /// Hardware list passed to CompareHash. It stays null until a profile is picked, a list is
        /// edited by hand, or the default is accepted in CheckState. OnActivated only prompts while
        /// it is null.
        /// </summary>
        MachineProfileEntryCollection _hardware;
        /// <summary>
        /// Profile chosen from an activation limit. Its Tolerance is the Yes/No threshold in
        /// _compare_Click, and while it is null a fixed threshold is used.
        /// </summary>
        ActivationProfile _profile;
        /// <summary>
        /// License given to the constructor, possibly null. When it is set, hardware is picked from
        /// its limits without first asking the user how to choose.
        /// </summary>
        SecureLicense _license;
        private SkinnedButton _ok;
        private Grid _hardwareList;
        private SkinnedPanel _keysGroup;
        private UltraTextEditor _machineTwoText;
        private UltraTextEditor _machineOneText;
        private ShadowLabel _machineTwoLabel;
        private ShadowLabel _machineOneLabel;
        private SkinnedButton _compare;
        private GroupBox _resultsGroup;
        private ShadowLabel _differenceRatingLabel;
        private ShadowLabel _differenceRating;
        private ShadowLabel _requiresActivationLabel;
        private ShadowLabel _requiresActivation;
        private SkinnedButton _selectHardware;
        private ShadowLabel _machineTypeLabel;
        private ShadowLabel _machineType;
        /// <summary>
        /// Read-only source behind _hardwareList, with Type and Match columns; CheckState clears it
        /// and _compare_Click fills it.
        /// </summary>
        private CollectionMapper _hardwareCollection;
	    /// <summary>
	    /// Makes sure the automatic profile prompt in OnActivated only shows on the first
	    /// activation.
	    /// </summary>
	    bool _firstPrompt = true;

		/// <summary>
		/// The license may be null. Fonts are assigned after InitializeComponent because that call
		/// creates the code boxes and result labels; the code boxes get the fixed-width font and
		/// the three result values get the bold font.
		/// </summary>
		public CompareMachineHashesForm(SecureLicense license)
		{
            InitializeComponent();
            ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Compare%20Machine%20Hashes%20Form.html";
            _license = license;
            _machineOneText.Font = base.FixedFont;
            _machineTwoText.Font = base.FixedFont;
            _differenceRating.Font = base.BoldFont;
            _requiresActivation.Font = base.BoldFont;
            _machineType.Font = base.BoldFont;
		}

		/// <summary>
		/// Designer layout: the controls are created, layout is suspended, properties are set, then
		/// layout is resumed. Both code boxes force upper case and share one ValueChanged handler.
		/// Compare starts disabled until CheckState first runs, and the Close button is also the
		/// CancelButton, so Escape closes the dialog.
		/// </summary>
		private void InitializeComponent()
		{
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_hardwareCollection", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Match");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
            this._selectHardware = new Elrora.Shared.SkinnedButton();
            this._ok = new Elrora.Shared.SkinnedButton();
            this._hardwareList = new ZaltaVex.AppDom.v3.Grid();
            this._hardwareCollection = new Elrora.Shared.CollectionMapper();
            this._keysGroup = new Elrora.Shared.SkinnedPanel();
            this._machineTwoText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._compare = new Elrora.Shared.SkinnedButton();
            this._machineOneText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._machineTwoLabel = new Elrora.Shared.ShadowLabel();
            this._machineOneLabel = new Elrora.Shared.ShadowLabel();
            this._differenceRatingLabel = new Elrora.Shared.ShadowLabel();
            this._differenceRating = new Elrora.Shared.ShadowLabel();
            this._resultsGroup = new System.Windows.Forms.GroupBox();
            this._machineTypeLabel = new Elrora.Shared.ShadowLabel();
            this._machineType = new Elrora.Shared.ShadowLabel();
            this._requiresActivationLabel = new Elrora.Shared.ShadowLabel();
            this._requiresActivation = new Elrora.Shared.ShadowLabel();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._hardwareList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._hardwareCollection)).BeginInit();
            this._keysGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._machineTwoText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._machineOneText)).BeginInit();
            this._resultsGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._ok);
            this.Footer.Location = new System.Drawing.Point(0, 386);
            this.Footer.Size = new System.Drawing.Size(721, 37);
            this.Footer.Controls.SetChildIndex(this._ok, 0);
            // 
            // Body
            // 
            this.Body.Controls.Add(this._resultsGroup);
            this.Body.Controls.Add(this._selectHardware);
            this.Body.Controls.Add(this._keysGroup);
            this.Body.Controls.Add(this._hardwareList);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(721, 330);
            // 
            // _selectHardware
            // 
            this._selectHardware.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._selectHardware.Location = new System.Drawing.Point(24, 233);
            this._selectHardware.Name = "_selectHardware";
            this._selectHardware.TabIndex = 0;
            powerTipInfo1.Control = this._selectHardware;
            powerTipInfo1.Hint = null;
            powerTipInfo1.Tip = "Select the hardware components and weights of the original license.";
            this.InfoTip.SetPowerTip(this._selectHardware, powerTipInfo1);
            this._selectHardware.Size = new System.Drawing.Size(134, 25);
            this._selectHardware.Text = "Select Hardware";
            this._selectHardware.UseVisualStyleBackColor = true;
            this._selectHardware.Click += new System.EventHandler(this._selectHardware_Click);
            // 
            // _ok
            // 
            this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Location = new System.Drawing.Point(609, 6);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(100, 25);
            this._ok.TabIndex = 0;
            this._ok.Text = "&Close";
            this._ok.UseVisualStyleBackColor = true;
            // 
            // _hardwareList
            // 
            this._hardwareList.DataSource = this._hardwareCollection;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 158;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 78;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2});
            this._hardwareList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            this._hardwareList.DisplayLayout.Override.ActiveCellAppearance = appearance1;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            this._hardwareList.DisplayLayout.Override.SelectedCellAppearance = appearance2;
            appearance3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance3.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this._hardwareList.DisplayLayout.Override.SelectedRowAppearance = appearance3;
            this._hardwareList.ListMode = true;
            this._hardwareList.Location = new System.Drawing.Point(461, 16);
            this._hardwareList.Name = "_hardwareList";
            this._hardwareList.Size = new System.Drawing.Size(248, 298);
            this._hardwareList.TabIndex = 0;
            // 
            // _hardwareCollection
            // 
            this._hardwareCollection.AllowEdit = false;
            this._hardwareCollection.AllowNew = false;
            this._hardwareCollection.AllowRemove = false;
            this._hardwareCollection.Name = "_hardwareCollection";
            mappedProperty1.SourceProperty = "Type";
            mappedProperty1.VirtualType = "System.String";
            mappedProperty2.SourceProperty = "Match";
            mappedProperty2.VirtualType = "System.String";
            this._hardwareCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty1,
            mappedProperty2});
            // 
            // _keysGroup
            // 
            this._keysGroup.BackColor = System.Drawing.Color.Transparent;
            this._keysGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._keysGroup.Controls.Add(this._machineTwoText);
            this._keysGroup.Controls.Add(this._compare);
            this._keysGroup.Controls.Add(this._machineOneText);
            this._keysGroup.Controls.Add(this._machineTwoLabel);
            this._keysGroup.Controls.Add(this._machineOneLabel);
            this._keysGroup.Location = new System.Drawing.Point(12, 14);
            this._keysGroup.Name = "_keysGroup";
            this._keysGroup.Size = new System.Drawing.Size(444, 194);
            this._keysGroup.TabIndex = 1;
            this._keysGroup.Text = "Machine Codes";
            // 
            // _machineTwoText
            // 
            this._machineTwoText.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._machineTwoText.Location = new System.Drawing.Point(24, 111);
            this._machineTwoText.Name = "_machineTwoText";
            this._machineTwoText.Size = new System.Drawing.Size(398, 25);
            this._machineTwoText.TabIndex = 1;
            this._machineTwoText.ValueChanged += new System.EventHandler(this._machineOneText_ValueChanged);
            // 
            // _compare
            // 
            this._compare.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._compare.Enabled = false;
            this._compare.Location = new System.Drawing.Point(322, 145);
            this._compare.Name = "_compare";
            this._compare.Size = new System.Drawing.Size(100, 25);
            this._compare.TabIndex = 0;
            this._compare.Text = "Com&pare";
            this._compare.UseVisualStyleBackColor = true;
            this._compare.Click += new System.EventHandler(this._compare_Click);
            // 
            // _machineOneText
            // 
            this._machineOneText.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._machineOneText.Location = new System.Drawing.Point(24, 54);
            this._machineOneText.Name = "_machineOneText";
            this._machineOneText.Size = new System.Drawing.Size(398, 25);
            this._machineOneText.TabIndex = 1;
            this._machineOneText.ValueChanged += new System.EventHandler(this._machineOneText_ValueChanged);
            // 
            // _machineTwoLabel
            // 
            this._machineTwoLabel.AutoSize = true;
            this._machineTwoLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._machineTwoLabel.Location = new System.Drawing.Point(25, 92);
            this._machineTwoLabel.Name = "_machineTwoLabel";
            this._machineTwoLabel.Size = new System.Drawing.Size(121, 16);
            this._machineTwoLabel.TabIndex = 0;
            this._machineTwoLabel.Text = "Second Machine Code";
            this._machineTwoLabel.Url = null;
            // 
            // _machineOneLabel
            // 
            this._machineOneLabel.AutoSize = true;
            this._machineOneLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._machineOneLabel.Location = new System.Drawing.Point(25, 35);
            this._machineOneLabel.Name = "_machineOneLabel";
            this._machineOneLabel.Size = new System.Drawing.Size(104, 16);
            this._machineOneLabel.TabIndex = 0;
            this._machineOneLabel.Text = "First Machine Code";
            this._machineOneLabel.Url = null;
            // 
            // _differenceRatingLabel
            // 
            this._differenceRatingLabel.AutoSize = true;
            this._differenceRatingLabel.BackColor = System.Drawing.Color.Transparent;
            this._differenceRatingLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._differenceRatingLabel.Location = new System.Drawing.Point(13, 24);
            this._differenceRatingLabel.Name = "_differenceRatingLabel";
            this._differenceRatingLabel.Size = new System.Drawing.Size(94, 16);
            this._differenceRatingLabel.TabIndex = 0;
            this._differenceRatingLabel.Text = "Difference Rating";
            this._differenceRatingLabel.Url = null;
            // 
            // _differenceRating
            // 
            this._differenceRating.AutoSize = true;
            this._differenceRating.BackColor = System.Drawing.Color.Transparent;
            this._differenceRating.Cursor = System.Windows.Forms.Cursors.Default;
            this._differenceRating.ForeColor = System.Drawing.Color.Yellow;
            this._differenceRating.Location = new System.Drawing.Point(130, 24);
            this._differenceRating.Name = "_differenceRating";
            this._differenceRating.Size = new System.Drawing.Size(0, 15);
            this._differenceRating.TabIndex = 0;
            this._differenceRating.Url = null;
            // 
            // _resultsGroup
            // 
            this._resultsGroup.BackColor = System.Drawing.Color.Transparent;
            this._resultsGroup.Controls.Add(this._machineTypeLabel);
            this._resultsGroup.Controls.Add(this._machineType);
            this._resultsGroup.Controls.Add(this._requiresActivationLabel);
            this._resultsGroup.Controls.Add(this._requiresActivation);
            this._resultsGroup.Controls.Add(this._differenceRatingLabel);
            this._resultsGroup.Controls.Add(this._differenceRating);
            this._resultsGroup.ForeColor = System.Drawing.Color.WhiteSmoke;
            this._resultsGroup.Location = new System.Drawing.Point(245, 214);
            this._resultsGroup.Name = "_resultsGroup";
            this._resultsGroup.Size = new System.Drawing.Size(200, 100);
            this._resultsGroup.TabIndex = 2;
            this._resultsGroup.TabStop = false;
            this._resultsGroup.Text = "Results";
            // 
            // _machineTypeLabel
            // 
            this._machineTypeLabel.AutoSize = true;
            this._machineTypeLabel.BackColor = System.Drawing.Color.Transparent;
            this._machineTypeLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._machineTypeLabel.Location = new System.Drawing.Point(13, 72);
            this._machineTypeLabel.Name = "_machineTypeLabel";
            this._machineTypeLabel.Size = new System.Drawing.Size(76, 16);
            this._machineTypeLabel.TabIndex = 0;
            this._machineTypeLabel.Text = "Machine Type";
            this._machineTypeLabel.Url = null;
            // 
            // _machineType
            // 
            this._machineType.AutoSize = true;
            this._machineType.BackColor = System.Drawing.Color.Transparent;
            this._machineType.Cursor = System.Windows.Forms.Cursors.Default;
            this._machineType.ForeColor = System.Drawing.Color.Yellow;
            this._machineType.Location = new System.Drawing.Point(130, 72);
            this._machineType.Name = "_machineType";
            this._machineType.Size = new System.Drawing.Size(0, 15);
            this._machineType.TabIndex = 0;
            this._machineType.Url = null;
            // 
            // _requiresActivationLabel
            // 
            this._requiresActivationLabel.AutoSize = true;
            this._requiresActivationLabel.BackColor = System.Drawing.Color.Transparent;
            this._requiresActivationLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._requiresActivationLabel.Location = new System.Drawing.Point(13, 49);
            this._requiresActivationLabel.Name = "_requiresActivationLabel";
            this._requiresActivationLabel.Size = new System.Drawing.Size(110, 16);
            this._requiresActivationLabel.TabIndex = 0;
            this._requiresActivationLabel.Text = "Requires Activation?";
            this._requiresActivationLabel.Url = null;
            // 
            // _requiresActivation
            // 
            this._requiresActivation.AutoSize = true;
            this._requiresActivation.BackColor = System.Drawing.Color.Transparent;
            this._requiresActivation.Cursor = System.Windows.Forms.Cursors.Default;
            this._requiresActivation.ForeColor = System.Drawing.Color.Yellow;
            this._requiresActivation.Location = new System.Drawing.Point(130, 49);
            this._requiresActivation.Name = "_requiresActivation";
            this._requiresActivation.Size = new System.Drawing.Size(0, 15);
            this._requiresActivation.TabIndex = 0;
            this._requiresActivation.Url = null;
            // 
            // CompareMachineHashesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this._ok;
            this.ClientSize = new System.Drawing.Size(721, 423);
            this.Name = "CompareMachineHashesForm";
            this.SubTitle = "Details the hardware differences between two activation machine hashes";
            this.Text = "Machine Hash Comparison";
            this.Title = "Machine Hash Comparison";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._hardwareList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._hardwareCollection)).EndInit();
            this._keysGroup.ResumeLayout(false);
            this._keysGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._machineTwoText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._machineOneText)).EndInit();
            this._resultsGroup.ResumeLayout(false);
            this._resultsGroup.PerformLayout();
            this.ResumeLayout(false);

		}

        /// <summary>
        /// With no license given, the user chooses between opening a license and editing a list by
        /// hand. With a license, its own limits and profiles are offered directly.
        /// </summary>
        private void _selectHardware_Click(object sender, EventArgs e)
        {
            if(_license == null)
            {
                MessageBoxEx message = new MessageBoxEx("M_CompareSelectHardware", "You can select hardware by picking the license that already defines the hardware or by manually editing the hardware list. Which would you like to do?", null);
            
                message.AddButton("&Open License", DialogResult.OK);
                message.AddButton("&Manually Select Hardware", DialogResult.Retry);
                message.AddButton("&Cancel", DialogResult.Cancel);
                message.SetOptions(MessageBoxExOptions.DoNotAskAgain);
                message.SetIcon(MessageBoxIcon.Question);
                // OK falls out of the switch into the license-picking path below; Retry and Cancel
                // both return from inside it.
                switch(message.ShowDialog(this))
                {
                    case DialogResult.OK:
                        break;
                    case DialogResult.Retry:
                    {
                        // The editor works on a copy seeded from the default profile; _hardware
                        // only takes it when the editor closes with OK, so cancelling keeps the
                        // earlier choice.
                        MachineProfileEntryCollection hardware = new MachineProfileEntryCollection();
                        hardware.AddRange(MachineProfile.GetDefaultProfile().HardwareList);
                        HardwareListEditorForm form = new HardwareListEditorForm(hardware);

                        try
                        {
                            if(form.ShowDialog(this) == DialogResult.OK)
                                this._hardware = hardware;
                        }
                        finally
                        {
                            // Disposes the editor even if ShowDialog throws.
                            if(form != null) form.Dispose();
                        }
                        return;
                    }
                    default:
                        return;
                }            
                
                // A null from PickLicense, PickActivationLimit or PickProfile ends the handler and
                // leaves the earlier _hardware and _profile untouched.
                SecureLicense license = LicenseComponent.PickLicense(null);
                if(license == null) return;
           
                ActivationLimit limit = this.PickActivationLimit(license);
                if(limit == null) return;
            
                ActivationProfile profile = this.PickProfile(limit);
                if(profile != null)
                {
                    this._profile = profile;
                    // _profile and _hardware are set together, so the tolerance and the hardware
                    // list come from the same profile.
                    this._hardware = profile.Hardware;
                }
                return;
            }
            else
            {
                // With a license given, the question about how to choose is skipped. A null limit
                // or profile keeps whatever selection was made before.
                ActivationLimit limit = PickActivationLimit(_license);
                if(limit != null)
                {
                    ActivationProfile profile = PickProfile(limit);
                    if(profile != null)
                    {
                        this._profile = profile;
                        this._hardware = profile.Hardware;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Returns null when the license has no activation limit, or when the user cancels or
        /// confirms without checking a button. A single limit is returned without asking.
        /// </summary>
        private ActivationLimit PickActivationLimit(SecureLicense license)
        {
            // Collects the license's limits of type ActivationLimit. A null or empty result means
            // this license cannot supply hardware, so no dialog is shown.
            Limit[] activationLimits = license.Limits.FindLimitsByType(typeof(ActivationLimit), true);
            if(activationLimits == null || activationLimits.Length==0) return null;
            else if(activationLimits.Length == 1)
                return activationLimits[0] as ActivationLimit;

            MessageBoxEx message = new MessageBoxEx(null, "Which activation limit would you like to use?", null);
            message.SetIcon(MessageBoxIcon.Question);
            message.SetButtons(MessageBoxButtons.OKCancel);

            // The radio buttons keep the choice in Tag so the checked one maps straight back to
            // its limit after the dialog closes.
            List<RadioButton> buttons = new System.Collections.Generic.List<RadioButton>();
            // One radio button per limit, labelled with its SummaryText. This code checks none of
            // them, so pressing OK without a choice falls through to null.
            foreach(ActivationLimit limit in activationLimits)
            {
                RadioButton button = new RadioButton();
                button.Text = limit.SummaryText;
                button.AutoSize = false;
                button.Width = 400;
                message.AddCustomControl(button);
                button.Tag = limit;
                buttons.Add(button);
            }
            // The loop returns the first checked button's limit; Cancel skips the loop entirely.
            if(message.ShowDialog(this) == DialogResult.OK)
                foreach(RadioButton button in buttons)
                    if(button.Checked)
                        return button.Tag as ActivationLimit;
            return null;
        }
        
        /// <summary>
        /// A single profile is returned without asking. Otherwise null comes back on cancel or when
        /// no button is checked.
        /// </summary>
        private ActivationProfile PickProfile(ActivationLimit limit)
        {
            // With zero profiles the dialog still opens, but it has no buttons, so null comes back
            // either way. With exactly one profile it is returned at once.
            if(limit.Profiles.Count == 1) return limit.Profiles[0];

            MessageBoxEx message = new MessageBoxEx(null, "Which machine profile would you like to use?", null);
            message.SetIcon(MessageBoxIcon.Question);
            message.SetButtons(MessageBoxButtons.OKCancel);

            List<RadioButton> buttons = new System.Collections.Generic.List<RadioButton>();
            foreach(ActivationProfile profile in limit.Profiles)
            {
                RadioButton button = new RadioButton();
                // Each choice is labelled with the profile's ToString text, and the profile itself
                // rides in Tag.
                button.Text = profile.ToString();
                button.AutoSize = false;
                button.Width = 400;
                message.AddCustomControl(button);
                button.Tag = profile;
                buttons.Add(button);
            }
            if(message.ShowDialog(this) == DialogResult.OK)
                foreach(RadioButton button in buttons)
                    if(button.Checked)
                        return (ActivationProfile)button.Tag;
            return null;
        }

	    /// <summary>
	    /// When the form was opened for a license, the user is asked for its limit and profile
	    /// once, on first activation; _firstPrompt is cleared before the dialogs open because
	    /// showing them deactivates and later reactivates this form.
	    /// </summary>
	    protected override void OnActivated(EventArgs e)
	    {
            // Three conditions must all hold: no hardware yet, a license given, and no earlier
            // prompt. A form opened without a license never prompts here and relies on the Select
            // Hardware button or the default list.
            if(_hardware == null && _license != null && _firstPrompt)
            {
                _firstPrompt = false;
                
                ActivationLimit limit = PickActivationLimit(this._license);
                if(limit != null)
                {
                    // _profile may become null here if the user cancels. _hardware then stays
                    // null, and pressing Compare later offers the default list.
                    this._profile = PickProfile(limit);
                    if(this._profile != null)
                        _hardware = _profile.Hardware;
                }
            }
            
            // The base handler runs on every activation, after any prompt.
            base.OnActivated(e);
	    }

        /// <summary>
        /// Validates both codes and clears the previous results. With showNotice false it only
        /// checks silently and never prompts, so typing in either box does not open dialogs;
        /// _hardware is then left null until Compare is pressed. The Compare button is enabled on
        /// every exit, including failure.
        /// </summary>
        protected bool CheckState(bool showNotice)
        {
            // Removes error marks from the previous check before new ones are set.
            ErrorProvider.Clear();
            bool value = true;
            try
            {
                if(_hardware == null)
                {
                    if (showNotice)
                    {
                        // Cancel returns false from inside the try. The finally still enables
                        // Compare, but the trimming, validation and clearing of results below are
                        // skipped.
                        if (MessageBoxEx.Show
                            (
                                this,
                                "M_NoHardwareSelected",
                                "You haven't selected the hardware to use yet. The default hardware profile and settings will be used.\r\n\r\nTo use custom hardware settings use the Select Hardware button to pick the hardware profile to use for comparison.",
                                (string)null,
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1,
                                MessageBoxExOptions.DoNotAskAgain,
                                (object)null
                            ) == DialogResult.OK)
                        {
                            // Accepting the notice fixes the default hardware list for later
                            // comparisons too, so the prompt is not repeated on the next Compare.
                            _hardware = MachineProfile.GetDefaultProfile().HardwareList;
                        }
                        else
                            return false;
                    }
                }
                
                // Trimming assigns Text again, which raises ValueChanged and re-enters this
                // method; the second pass sees already-trimmed text, so the recursion stops there.
                _machineOneText.Text = _machineOneText.Text.Trim();
                _machineTwoText.Text = _machineTwoText.Text.Trim();
            
                // Each box is validated on its own, so with notices on both can show an error at
                // once. An empty box is reported before its format is checked with IsHashValid.
                if(_machineOneText.Text.Length == 0)
                {
                    if(showNotice) ShowError(_machineOneText, "Please enter a machine profile hash.");
                    value = false;
                }
                else if(!MachineProfile.IsHashValid(_machineOneText.Text))
                {
                    if (showNotice) ShowError(_machineOneText, "Invalid machine profile hash.");
                    value = false;
                }

                if (_machineTwoText.Text.Length == 0)
                {
                    if (showNotice) ShowError(_machineTwoText, "Please enter a machine profile hash.");
                    value = false;
                }
                else if (!MachineProfile.IsHashValid(_machineTwoText.Text))
                {
                    if (showNotice) ShowError(_machineTwoText, "Invalid machine profile hash.");
                    value = false;
                }

                // Results are wiped on every edit so that stale ratings never sit beside codes
                // they were not computed from.
                _requiresActivation.Text = null;
                _differenceRating.Text = null;
                _machineType.Text = null;
                // Emptying the collection removes every row from the grid, so a failed check shows
                // no breakdown.
                _hardwareCollection.Clear();

                // True only if both codes are nonempty and pass IsHashValid. For example, a valid
                // first code with an empty second code gives false, with the second box marked
                // when notices are on.
                return value;
            }
            catch(Exception ex)
            {
                value = false;
                // Any exception, including one raised from the trims or the notice dialog, is
                // shown to the user and reported as a failed check.
                MessageBoxEx.ShowException(ex);
                return false;
            }
            finally
            {
                _compare.Enabled = true;
            }
        }

        private void _machineOneText_ValueChanged(object sender, EventArgs e)
        {
            // Both code boxes route here. The return value is ignored, because while typing only
            // the clearing of results and the enabling of Compare matter.
            this.CheckState(false);
        }

        private void _compare_Click(object sender, EventArgs e)
        {
            // CheckState with notices on also fills in the default hardware list when none was
            // picked, so it must run before CompareHash reads _hardware.
            if(!CheckState(true)) return;

            try
            {
                // Filled by CompareHash through out. The check below also accepts null.
                MachineProfileEntryType[] differences;

                // False is passed as the third argument; the rating and the differences are
                // computed against _hardware, which may be the hand-picked list, a profile's list
                // or the default list.
                int difference = MachineProfile.CompareHash(_machineOneText.Text, _machineTwoText.Text, false, _hardware, out differences);
                
                // The rating from CompareHash is shown unchanged as a number.
                _differenceRating.Text = difference.ToString();
                // Without a chosen profile the threshold falls back to 3, so a rating of 3 reads
                // as "No" and 4 reads as "Yes"; with a profile its own Tolerance decides.
                int tolerance = _profile== null ? 3 : _profile.Tolerance;
                _requiresActivation.Text = difference > tolerance ? "Yes" : "No";
                // The type is only named when both hashes agree; one laptop hash with one desktop
                // hash shows "No Match".
                if(MachineProfile.IsLaptopHash(_machineOneText.Text))
                {
                    if(MachineProfile.IsLaptopHash(_machineTwoText.Text))
                        _machineType.Text = "Laptop";
                    else
                        _machineType.Text = "No Match";
                }
                else if(MachineProfile.IsLaptopHash(_machineTwoText.Text))
                    _machineType.Text = "No Match";
                else
                    _machineType.Text = "Desktop";

                // An empty difference list with a rating of zero means the two hashes match; an
                // empty list with a nonzero rating cannot be broken down by component, so a single
                // "Invalid Comparison" row is shown instead.
                if(differences == null || differences.Length==0)
                {
                    if(difference == 0)
                        _hardwareCollection.Add(new object[] { "Identical", "" });
                    else
                        _hardwareCollection.Add(new object[] { "Invalid Comparison", "" });
                }
                else
                {
                    // Each difference carries flag bits above the entry type: the low 28 bits
                    // (mask 0x0FFFFFFF) give the hardware type shown in the Type column, and bit
                    // 0x40000000 set means only part of that component matched, so Match shows
                    // "Partial" instead of "No Match".
                    foreach(MachineProfileEntryType type in differences)
                        _hardwareCollection.Add(new object[] { (MachineProfileEntryType)((int)type & 0x0FFFFFFF), ((int)type & 0x40000000) == 0 ? "No Match" : "Partial" });
                }
            }
            catch(Exception ex)
            {
                // Comparison errors go to ExceptionManager rather than to a message box. Any
                // result labels already written above this point stay on screen.
                ExceptionManager.Process(ex);
            }
        }
	}
}
