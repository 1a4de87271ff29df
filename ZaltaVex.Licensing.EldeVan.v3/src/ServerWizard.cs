/*
 * Builds the license-server wizard as a keyed chain of steps, shows a help page chosen by the
 * current step's key, and closes the wizard on activation when an edition check fails. Each step
 * is registered under a string key, and the later arguments of each Steps.Add call name other keys
 * from this same list or "FINISHED". Renaming a key therefore means updating every reference to
 * it, including the Help switch. ServerFinishStep is the last page and only sets its own text and
 * layout.
 */
using System;

using Elrora.Shared.Wizards;
using Elrora.Shared;
using ZaltaVex.AppDom.v3;

using ZaltaVex.Licensing.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class ServerWizard : Wizard
	{
		public ServerWizard()
		{
			// Default steps
			WelcomeStep welcome = new WelcomeStep("This wizard will gather all the information needed, and generate a license server.");
			welcome.Title = "Server Wizard";
			welcome.SubTitle = "Generate a license server for remote validation, activation and subscription management";
			welcome.Warning = "";

			// The welcome step's title, subtitle and empty warning are set above, before it is
			// added here.
			Steps.Add("Welcome",welcome, "SelectSetup");
			Steps.Add("SelectSetup",new SelectApplicationStep(), "Folders");
			Steps.Add("Folders",new FoldersStep(),"WebOptions", "SelectSetup");
			Steps.Add("WebOptions",new WebOptionsStep(), "Confirm", "Folders");
			Steps.Add("Confirm",new ConfirmStep(),"Work");
			Steps.Add("Work",new WorkStep(),"Finish","Confirm");
			Steps.Add("Finish",new ServerFinishStep(),"FINISHED");

			// The key assigned here matches the key under which the Incomplete step is registered
			// on the next line.
			IncompleteStep = "Incomplete";
			Steps.Add("Incomplete",new IncompleteStep());

			WizardData.TaskDelay = 200;

			// Help step
			Help += new StepEventHandler(ServerWizard_Help);
			HelpVisible = true;
		}

		private void ServerWizard_Help(object sender, StepEventArgs e)
		{
			// The cases must match the keys registered in the constructor; keys with no case, such
			// as Welcome and Incomplete, fall to the default page.
			switch (e.Step.Key)
			{
				case "SelectSetup":
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Server/Select%20Application.html", null);
					break;
				case "Folders":
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Server/Folder%20Options.html", null);
					break;
				case "WebOptions":
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Server/Web%20Options.html", null);
					break;
				case "Confirm":
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Server/Confirm.html", null);
					break;
				case "Work":
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Server/Working.html", null);
					break;
				case "Finish":
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Server/Finished.html", null);
					break;
				default:
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Server/Default.html", null);
					break;
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// The base handler runs first, and a false result from the edition check closes the
			// wizard at once.
			if (LicenseComponent.ConfirmEdition("servers", "create a license server") == false)
				Close();
		}
	}

	/// <summary>
	/// Differs from FinishStep only in the note text, subtitle and layout set in
	/// InitializeComponent.
	/// </summary>
	public class ServerFinishStep : FinishStep
	{
		public ServerFinishStep()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			// The designer container is disposed only on an explicit Dispose, not from a
			// finalizer.
			if (disposing && components != null)
			{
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
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // closeInstructions
            // 
            this.closeInstructions.Location = new System.Drawing.Point(0, 229);
            this.closeInstructions.Size = new System.Drawing.Size(353, 23);
            // 
            // note
            // 
            this.note.Size = new System.Drawing.Size(353, 77);
            this.note.Text = "This completes the wizard. The server has been created and configured.";
            // 
            // actionPanel
            // 
            this.actionPanel.Location = new System.Drawing.Point(0, 77);
            this.actionPanel.Size = new System.Drawing.Size(353, 152);
            // 
            // ServerFinishStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Name = "ServerFinishStep";
            this.SubTitle = "You can now use your new license server";
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		#endregion

	}
}
