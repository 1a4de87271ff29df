/*
 * A wizard step that builds a plain-text summary of the wizard's pending tasks and shows it in a
 * read-only, multiline text box. The Summary setter and the Append methods edit a shared
 * StringBuilder, and each of them sets the summary panel's visibility. The text box changes only
 * when UpdateSummary copies the builder into it. On show, when AutoLoad is set, the builder is
 * cleared and refilled from the wizard's groups, stages and tasks before that copy.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

namespace Elrora.Shared.Wizards
{
	public class ConfirmStep : StandardStep
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel _summaryPanel;
		private System.Windows.Forms.Label _summaryLabel;
		private System.Windows.Forms.TextBox _summary;
		private System.Windows.Forms.Label _note;
        /// <summary>
        /// Holds the working summary text, which stays apart from the text box contents until
        /// UpdateSummary runs.
        /// </summary>
        private StringBuilder _summaryBuilder = new StringBuilder();
        /// <summary>
        /// When true, OnShowStep discards any summary text and rebuilds it from the wizard data
        /// each time the step is shown.
        /// </summary>
        private bool _autoLoad = true;

		public ConfirmStep()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._note = new System.Windows.Forms.Label();
            this._summaryPanel = new System.Windows.Forms.Panel();
            this._summary = new System.Windows.Forms.TextBox();
            this._summaryLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this._summaryPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _note
            // 
            this._note.Dock = System.Windows.Forms.DockStyle.Top;
            this._note.Location = new System.Drawing.Point(0, 0);
            this._note.Name = "_note";
            this._note.Size = new System.Drawing.Size(513, 64);
            this._note.TabIndex = 0;
            this._note.Text = "The wizard has gathered all the required information and is now ready to perform " +
    "the requsted tasks. When you are ready click \"Next\" to begin.";
            this._note.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _summaryPanel
            // 
            this._summaryPanel.Controls.Add(this._summary);
            this._summaryPanel.Controls.Add(this._summaryLabel);
            this._summaryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryPanel.Location = new System.Drawing.Point(0, 64);
            this._summaryPanel.Name = "_summaryPanel";
            this._summaryPanel.Size = new System.Drawing.Size(513, 188);
            this._summaryPanel.TabIndex = 1;
            // 
            // _summary
            // 
            this._summary.BackColor = System.Drawing.SystemColors.Window;
            this._summary.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summary.Location = new System.Drawing.Point(0, 16);
            this._summary.Multiline = true;
            this._summary.Name = "_summary";
            this._summary.ReadOnly = true;
            this._summary.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._summary.Size = new System.Drawing.Size(513, 172);
            this._summary.TabIndex = 1;
            // 
            // _summaryLabel
            // 
            this._summaryLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._summaryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._summaryLabel.Location = new System.Drawing.Point(0, 0);
            this._summaryLabel.Name = "_summaryLabel";
            this._summaryLabel.Size = new System.Drawing.Size(513, 16);
            this._summaryLabel.TabIndex = 0;
            this._summaryLabel.Text = "Summary";
            // 
            // ConfirmStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Controls.Add(this._summaryPanel);
            this.Controls.Add(this._note);
            this.Name = "ConfirmStep";
            this.SubTitle = "Confirm the requested tasks";
            this.Title = "Confirm";
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this._summaryPanel.ResumeLayout(false);
            this._summaryPanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

        [Category("Wizard")]
        [Description("Indicates if the summary text should be displayed.")]
        public bool ShowSummary
        {
            get
            {
                return this._summaryPanel.Visible;
            }
            set
            {
                this._summaryPanel.Visible = value;
            }
        }


        [Category("Wizard"), Description("The text to display in the summary" )]
        public string Summary
        {
            get
            {
                return this._summaryBuilder.ToString();
            }
            set
            {
                // Clears the builder first, so a null value leaves it empty and the getter then
                // returns "".
                this._summaryBuilder.Length = 0;
                if( value != null )
                {
                    this._summaryBuilder.Append(value);
                }

                // An empty summary hides the panel, so the note label is left as the step's only
                // content.
                if(value == null || value == "")
                {
                    this.ShowSummary = false;
                }
                else
                {
                    this.ShowSummary = true;
                }
            }
        }

        public bool AutoLoad
        {
            get{return this._autoLoad;}
            set{this._autoLoad = value;}
        }


        /// <summary>
        /// The text is a composite format string filled from args. Entries after the first are set
        /// off by a blank line, so appending "A" and then "B" gives "A\r\n\r\nB\r\n".
        /// </summary>
        public void AppendSummary(string text, params object[] args)
        {
            if( this._summaryBuilder.Length > 0 )
            {
                this._summaryBuilder.Append("\r\n");
            }
            this._summaryBuilder.AppendFormat(text + "\r\n", args);
            this.ShowSummary = true;
        }

        public void AppendSubSummary(string text, params object[] args)
        {
            // "~" acts as a marker that adds nothing to the summary.
            if( text == "~" ) return;
            // Indents the formatted text as a bullet, so "x" becomes "    - x\r\n".
            this._summaryBuilder.AppendFormat( "    - {0}\r\n", string.Format( text, args));
            this.ShowSummary = true;
        }

        public void AppendSeparator()
        {
            this._summaryBuilder.Append("\r\n----------\r\n");
            this.ShowSummary = true;
        }

        protected void AppendWizardData()
        {
            // Groups with a name start a separator block, named stages become headings, and each
            // task marked ShowInSummary is added as a bullet under the stage it belongs to.
            foreach (Group group in this.Wizard.WizardData.Groups)
            {
                if (group.Name != null && group.Name != "")
                {
                    this.AppendSeparator();
                    this.AppendSummary(group.Name + "\r\n");
                }
                foreach (Stage stage in group.Stages)
                {
                    if (stage.Name != null && stage.Name != "")
                    {
                        this.AppendSummary(stage.Name);
                    }
                    foreach (Task task in stage.Tasks)
                    {
                        if (task.ShowInSummary)
                        {
                            this.AppendSubSummary(task.GetTaskDescription(false));
                        }
                    }
                }
            }
        }

        public void UpdateSummary()
        {
            this._summary.Text = this.Summary;
        }

        protected internal override void OnShowStep(EventArgs e)
        {
            base.OnShowStep(e);

            if (this.AutoLoad)
            {
                // Clearing the builder first stops a second showing of the step from adding the
                // same entries twice.
                this.Summary = "";
                this.AppendWizardData();
            }
            this.UpdateSummary();
        }

        protected internal override void OnResetStep(EventArgs e)
        {
            base.OnResetStep(e);
            // Only the builder is cleared here; the text box keeps its old text until
            // UpdateSummary runs again.
            this.Summary = "";
        }
    }
}
