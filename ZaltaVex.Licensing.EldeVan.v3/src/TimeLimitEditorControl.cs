/*
 * Lays out a type combo box, a numeric days box, a date picker in the same spot as the days box,
 * and an extensions check box. The constructor registers each control with an ObjectMapper against
 * a TimeLimit property name. The mapper's Format and Parse handlers convert TimeLimitType between
 * the enum value and the combo box item. Picking a type swaps which of the days box and date
 * picker is visible.
 */
namespace ZaltaVex.Licensing.EldeVan.v3
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Elrora.Shared;

	using ZaltaVex.Licensing.v3;

	/// <summary>
	/// Edits a TimeLimit's time: a number of days, an absolute date or the session, and whether it
	/// can be extended. Edits go to the object set in the mapper.
	/// </summary>
	public class TimeLimitEditorControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ComboBox _typeSelect;
		private System.Windows.Forms.NumericUpDown _daysText;
		private System.Windows.Forms.DateTimePicker _dateSelect;
		private System.Windows.Forms.CheckBox _extendOption;
		/// <summary>
		/// Matches the DefaultValue below; only the ShowExtensions setter changes the layout, and
		/// the constructor never calls it.
		/// </summary>
		private bool _showExtensions = true;

		private Elrora.Shared.ObjectMapper _mapper;

		public TimeLimitEditorControl()
		{
			InitializeComponent();

			this._mapper = new ObjectMapper();
			this._mapper.ObjectSource = typeof(TimeLimit);
			// The date picker and check box mappings also name the control property, Value or
			// Checked, that holds the value.
			this._mapper.AddMapping(this._daysText, "TimeInDays");
			this._mapper.AddMapping(this._dateSelect, "AbsoluteDate", "Value", null);
			this._mapper.AddMapping(this._typeSelect, "TimeLimitType");
			this._mapper.AddMapping(this._extendOption, "CanExtend", "Checked", null);

			// Both handlers act only on TimeLimitType and leave every other property's value as it
			// is.
			this._mapper.Format += new DataHandler(TimeMapper_Format);
			this._mapper.Parse += new DataHandler(TimeMapper_Parse);
		}

		private void InitializeComponent()
		{
			this._typeSelect = new System.Windows.Forms.ComboBox();
			this._daysText = new System.Windows.Forms.NumericUpDown();
			this._dateSelect = new System.Windows.Forms.DateTimePicker();
			this._extendOption = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this._daysText)).BeginInit();
			this.SuspendLayout();
			// 
			// _typeSelect
			// 
			this._typeSelect.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._typeSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._typeSelect.Items.AddRange(new object[] {
            "Days",
            "Until",
            "Session"});
			this._typeSelect.Location = new System.Drawing.Point(59, 0);
			this._typeSelect.Name = "_typeSelect";
			this._typeSelect.Size = new System.Drawing.Size(85, 21);
			this._typeSelect.TabIndex = 1;
			this._typeSelect.SelectedIndexChanged += new System.EventHandler(this._typeSelect_SelectedIndexChanged);
			// 
			// _daysText
			// 
			this._daysText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._daysText.Location = new System.Drawing.Point(0, 0);
			this._daysText.Maximum = new decimal(24855);
			this._daysText.Name = "_daysText";
			this._daysText.Size = new System.Drawing.Size(53, 20);
			this._daysText.TabIndex = 0;
			this._daysText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _dateSelect
			// 
			this._dateSelect.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._dateSelect.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this._dateSelect.Location = new System.Drawing.Point(0, 0);
			this._dateSelect.Name = "_dateSelect";
			this._dateSelect.Size = new System.Drawing.Size(53, 20);
			this._dateSelect.TabIndex = 0;
			this._dateSelect.Visible = false;
			// 
			// _extendOption
			// 
			this._extendOption.AutoSize = true;
			this._extendOption.BackColor = System.Drawing.Color.Transparent;
			this._extendOption.Location = new System.Drawing.Point(3, 27);
			this._extendOption.Name = "_extendOption";
			this._extendOption.Size = new System.Drawing.Size(104, 17);
			this._extendOption.TabIndex = 2;
			this._extendOption.Text = "Allow extensions";
			this._extendOption.UseVisualStyleBackColor = false;
			// 
			// TimeLimitEditorControl
			// 
			this.Controls.Add(this._daysText);
			this.Controls.Add(this._dateSelect);
			this.Controls.Add(this._typeSelect);
			this.Controls.Add(this._extendOption);
			this.Name = "TimeLimitEditorControl";
			this.Size = new System.Drawing.Size(144, 47);
			((System.ComponentModel.ISupportInitialize)(this._daysText)).EndInit();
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
				// Fits the height to the lowest visible control plus 2. Hidden, that is the combo
				// box's bottom: 21 as laid out, giving 23.
				this.Height = (value ? this._extendOption.Bottom : this._typeSelect.Bottom) + 2;
				this._extendOption.Visible = value;
			}
		}

		public void InitTips(PowerTip tips)
		{
			tips.SetPowerTip(this._daysText, "The number of days the software can be used before the user must obtain a new license or extend the current one.");
			tips.SetPowerTip(this._dateSelect, "The date the license expires.");
			tips.SetPowerTip(this._typeSelect, "Select how the time is counted.");
			tips.SetPowerTip(this._extendOption, "Select to allow the user to extend the time limit by entering a code or connecting to a server.");
		}

		/// <summary>
		/// The days box and the date picker share one place; the type decides which one shows.
		/// </summary>
		private void _typeSelect_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Compares the item index with the enum value cast to int, so the items must stay in
			// enum order.
			bool date = this._typeSelect.SelectedIndex == (int)TimeLimitType.AbsoluteDate;
			this._dateSelect.Visible = date;
			this._daysText.Visible = !date;
			// A Session limit has no count, so the days box stays visible but cannot be edited.
			this._daysText.Enabled = this._typeSelect.SelectedIndex != (int)TimeLimitType.Session;
		}

		private void TimeMapper_Parse(object sender, DataEventArgs e)
		{
			if (e.Property == "TimeLimitType")
				// The item order matches the enum's values.
				e.Value = (TimeLimitType)this._typeSelect.SelectedIndex;
		}

		private void TimeMapper_Format(object sender, DataEventArgs e)
		{
			// Uses the enum value as the item index.
			if (e.Property == "TimeLimitType") e.Value = this._typeSelect.Items[(int)e.Value];
		}
	}
}
