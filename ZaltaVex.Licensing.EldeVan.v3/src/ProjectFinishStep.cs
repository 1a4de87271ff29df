/*
 * Last wizard page: it fills the inherited note from resources and docks a bold warning label at
 * the top of the action panel, telling the user to reload a project that is already open in Visual
 * Studio.
 */
using System.Drawing;
using Elrora.Shared;
using Elrora.Shared.Wizards;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class ProjectFinishStep : Elrora.Shared.Wizards.FinishStep
	{
		System.Windows.Forms.Label _vsWarning;

		public ProjectFinishStep() : base()
		{
			InitializeComponent();
			_vsWarning.Font = BoldFont;
		}

		#region Windows Form Designer generated code
		System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectFinishStep));
			this._vsWarning = new System.Windows.Forms.Label();
			this.actionPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// closeInstructions
			// 
			this.closeInstructions.Location = new System.Drawing.Point( 0, 229 );
			this.closeInstructions.Size = new System.Drawing.Size(353, 23);
			// 
			// note
			// 
			this.note.Size = new System.Drawing.Size(353, 163);
			this.note.Text = resources.GetString("note.Text");
			// 
			// actionPanel
			// 
			this.actionPanel.Controls.Add(this._vsWarning);
			this.actionPanel.Location = new System.Drawing.Point( 0, 163 );
			this.actionPanel.Size = new System.Drawing.Size(353, 66);
			// 
			// _vsWarning
			// 
			this._vsWarning.Dock = System.Windows.Forms.DockStyle.Top;
			this._vsWarning.Location = new System.Drawing.Point( 0, 0 );
			this._vsWarning.Name = "_vsWarning";
			this._vsWarning.Size = new System.Drawing.Size(353, 56);
			this._vsWarning.TabIndex = 0;
			this._vsWarning.Text = "If the project is currently open in Visual Studio you will need to reload it.";
			// 
			// ProjectFinishStep
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.Name = "ProjectFinishStep";
			this.SubTitle = "You can now add licensing to components in your project.";
			this.actionPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
