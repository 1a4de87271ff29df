/*
 * A Windows Forms control edits a use limit: a count of uses, how those uses are counted, and
 * whether extensions are allowed. An ObjectMapper binds the three child controls to UseLimit
 * properties, and its Format and Parse handlers convert the counting type to and from combo box
 * text. SetLimit must be called to attach a limit, the owning editor and an optional property
 * path. With a path, edits go through the editor's ApplyChange; without one, the extend checkbox
 * writes to the limit directly.
 */
namespace ZaltaVex.Licensing.EldeVan.v3
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Elrora.Shared;

	using ZaltaVex.Licensing.v3;

	public class UseLimitEditorControl : System.Windows.Forms.UserControl
	{
		private ZaltaVex.Licensing.v3.UseLimit _useLimit;
		private SimpleLicenseEditorControl _slec;
		private string _applyPath;

		private System.Windows.Forms.ComboBox _typeSelect;
		private System.Windows.Forms.NumericUpDown _useText;
		private System.Windows.Forms.CheckBox _extendOption;
		private bool _showExtensions = true;
		
		private Elrora.Shared.ObjectMapper _mapper;

		public UseLimitEditorControl()
		{
			InitializeComponent();

			this._mapper = new ObjectMapper();
			this._mapper.ObjectSource = typeof(UseLimit);
			this._mapper.AddMapping(this._useText, "Uses");
			this._mapper.AddMapping(this._typeSelect, "UseLimitType");
			// CanExtend binds to the checkbox's Checked property rather than the mapper's default
			// control property.
			this._mapper.AddMapping(this._extendOption, "CanExtend", "Checked", null);

			this._mapper.Format += new DataHandler(UseMapper_Format);
			this._mapper.Parse += new DataHandler(UseMapper_Parse);
			this._mapper.DataValidation += new DataHandler(UseMapper_DataValidation );
		}

		private void InitializeComponent()
		{
			this._typeSelect = new System.Windows.Forms.ComboBox();
			this._useText = new System.Windows.Forms.NumericUpDown();
			this._extendOption = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this._useText)).BeginInit();
			this.SuspendLayout();
			// 
			// _typeSelect
			// 
			this._typeSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._typeSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._typeSelect.FormattingEnabled = true;
			this._typeSelect.Items.AddRange(new object[] {
            "At a time",
            "Cumulative"});
			this._typeSelect.Location = new System.Drawing.Point(59, 0);
			this._typeSelect.Name = "_typeSelect";
			this._typeSelect.Size = new System.Drawing.Size(85, 21);
			this._typeSelect.TabIndex = 0;
			// 
			// _useText
			// 
			this._useText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._useText.Location = new System.Drawing.Point(0, 0);
			this._useText.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
			this._useText.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			this._useText.Name = "_useText";
			this._useText.Size = new System.Drawing.Size(53, 20);
			this._useText.TabIndex = 0;
			this._useText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _extendOption
			// 
			this._extendOption.AutoCheck = false;
			this._extendOption.AutoSize = true;
			this._extendOption.BackColor = System.Drawing.Color.Transparent;
			this._extendOption.Location = new System.Drawing.Point(3, 27);
			this._extendOption.Name = "_extendOption";
			this._extendOption.Size = new System.Drawing.Size(104, 17);
			this._extendOption.TabIndex = 0;
			this._extendOption.Text = "Allow extensions";
			this._extendOption.UseVisualStyleBackColor = false;
			this._extendOption.Click += new System.EventHandler(this._extendOption_Click);
			// 
			// UseLimitEditorControl
			// 
			this.Controls.Add(this._useText);
			this.Controls.Add(this._typeSelect);
			this.Controls.Add(this._extendOption);
			this.Name = "UseLimitEditorControl";
			this.Size = new System.Drawing.Size(144, 47);
			((System.ComponentModel.ISupportInitialize)(this._useText)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public Elrora.Shared.ObjectMapper Mapper { get { return this._mapper; } }
		[DefaultValue(true)]
		public bool ShowExtensions
		{ 
			get { return this._showExtensions; }
			set {
				this._showExtensions = value;
				// The control's height ends 2 pixels below the combo box when extensions are
				// hidden, or below the checkbox when they are shown.
				this.Height = (value ? this._extendOption.Bottom : this._typeSelect.Bottom) + 2;
				this._extendOption.Visible = value;
			}
		}

		public void InitTips(PowerTip tips)
		{
			tips.SetPowerTip(this._useText, "The number of uses before the user must obtain a new license or extend the current one.");
			tips.SetPowerTip(this._typeSelect, "Select how the uses should be counted.");
			tips.SetPowerTip(this._extendOption, "Select to allow the user to extend the use limit by entering a code or connecting to a server.");
		}
		
		public void SetLimit(UseLimit limit, SimpleLicenseEditorControl slec, string path)
		{
			this._slec = slec;
			this._applyPath = path;
			this._useLimit = limit;
			// The mapper edits a DataChangeWrapper around the limit, not the limit itself; a null
			// limit clears the binding and disables the control.
			this._mapper.ObjectInstance = limit == null ? null : new DataChangeWrapper(limit);
			this.Enabled = (limit != null);
		}
		private void _mapper_DataError(object sender, DataEventArgs e)
		{
			this._slec.ShowError(e.Control, e.Error);		}
		private void UseMapper_DataValidation(object sender, DataEventArgs e)
		{
			// The path is prefixed to the property name, and any error that ApplyChange returns is
			// handed back to the mapper. When there is no path, nothing is validated here.
			if (this._applyPath != null) e.Error = this._slec.ApplyChange(typeof(UseLimit), new ChangeInstruction[] { new ChangeInstruction(this._applyPath + e.Property, e.Value)});

		}

		private void UseMapper_Parse(object sender, DataEventArgs e)
		{
			switch(e.Property)
			{
				case "UseLimitType":
					// The combo index is cast straight to the enum, so the item order must match
					// UseLimitType: index 0 is "At a time" and index 1 is "Cumulative".
					e.Value = (UseLimitType)this._typeSelect.SelectedIndex;
					break;
			}
		}

		private void UseMapper_Format(object sender, DataEventArgs e)
		{
			// This reverses Parse: a UseLimitType of 1 selects the item "Cumulative".
			if (e.Property == "UseLimitType") e.Value = this._typeSelect.Items[(int)e.Value];
		}
		

		private void _extendOption_Click(object sender, System.EventArgs e)
		{
			// AutoCheck is false, so Checked still holds the old state and each new value is its
			// negation. On this direct path, the checkbox is toggled by hand at the end.
			if (this._applyPath == null)
			{
				this._useLimit.CanExtend = !this._extendOption.Checked;
				this._useLimit.CanExtendByCode = this._useLimit.CanExtend;
				this._extendOption.Checked = !this._extendOption.Checked;
				return;
			}
			
			// The three extension flags are changed together in one ApplyChange call.
			Exception error = this._slec.ApplyChange(typeof(UseLimit), new ChangeInstruction[]
                  {
                      new ChangeInstruction(this._applyPath + "CanExtend", !this._extendOption.Checked), 
                      new ChangeInstruction(this._applyPath + "CanExtendByCode", !this._extendOption.Checked), 
                      new ChangeInstruction(this._applyPath + "UseExtensionForm", !this._extendOption.Checked)
                  });
			this._slec.ShowError(this._extendOption, error);
		}

	}
}
