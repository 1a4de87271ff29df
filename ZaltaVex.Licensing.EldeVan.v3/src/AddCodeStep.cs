using System;
using System.Windows.Forms;
using Elrora.Shared.Wizards;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Step after the work of the Project wizard: tells what was added to the project and shows,
	/// in the project's language, where the public key written into it is found.
	/// </summary>
	public class AddCodeStep : WizardStep
	{
		Label _instructions;
		TextBox _code;

		public AddCodeStep()
		{
			InitializeComponent();
			_code.Font = FixedFont;
			ShowStep += new EventHandler(AddCodeStep_ShowStep);
		}

		void InitializeComponent()
		{
			this._instructions = new Label();
			this._code = new TextBox();
			this.SuspendLayout();
			// 
			// _instructions
			// 
			this._instructions.Dock = DockStyle.Top;
			this._instructions.Name = "_instructions";
			this._instructions.Size = new System.Drawing.Size(353, 60);
			this._instructions.Text = "The keys file and the reference to the licensing library were added to the project. The public key your licenses are checked with is found in the ZaltaVexKeys class:";
			// 
			// _code
			// 
			this._code.Dock = DockStyle.Fill;
			this._code.Multiline = true;
			this._code.ReadOnly = true;
			this._code.ScrollBars = ScrollBars.Both;
			this._code.WordWrap = false;
			this._code.Name = "_code";
			// 
			// AddCodeStep
			// 
			this.Controls.Add(this._code);
			this.Controls.Add(this._instructions);
			this.Name = "AddCodeStep";
			this.Title = "Add Licensing";
			this.SubTitle = "Add the licensing code to the components of your project.";
			this.ResumeLayout(false);
		}

		void AddCodeStep_ShowStep(object sender, EventArgs e)
		{
			// AddToProjectTask writes VB for every project type other than CSHARP.
			bool vb = string.Compare(WizardData.SharedData["ProjectType"] as string, "CSHARP", true) != 0;
			_code.Text = vb
				? "Dim publicKey As String = ZaltaVexKeys.PublicKey\r\n"
				: "string publicKey = ZaltaVexKeys.PublicKey;\r\n";
		}
	}
}
