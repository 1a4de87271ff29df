using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// The last step of a wizard: a note, a panel for extra actions and the close instructions.
	/// </summary>
	public class FinishStep : SplashStep
	{
		protected Label note;
		protected Panel actionPanel;
		protected Label closeInstructions;

		public FinishStep()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.note = new Label();
			this.actionPanel = new Panel();
			this.closeInstructions = new Label();
			this.SuspendLayout();
			// 
			// note
			// 
			this.note.Dock = DockStyle.Top;
			this.note.Name = "note";
			this.note.Size = new System.Drawing.Size(353, 120);
			this.note.Text = "This completes the wizard.";
			// 
			// actionPanel
			// 
			this.actionPanel.Dock = DockStyle.Fill;
			this.actionPanel.Name = "actionPanel";
			// 
			// closeInstructions
			// 
			this.closeInstructions.Dock = DockStyle.Bottom;
			this.closeInstructions.Name = "closeInstructions";
			this.closeInstructions.Size = new System.Drawing.Size(353, 23);
			this.closeInstructions.Text = "To close this wizard, click Finish.";
			// 
			// FinishStep
			// 
			this.Controls.Add(this.actionPanel);
			this.Controls.Add(this.note);
			this.Controls.Add(this.closeInstructions);
			this.Name = "FinishStep";
			this.SubTitle = "The wizard has completed all the requested tasks.";
			this.Title = "Finished";
			this.ResumeLayout(false);
		}
	}
}
