/*
 * Builds the project wizard as a chain of keyed steps: Welcome, SelectKeys, SelectProject,
 * Confirm, Work, AddCode and Finish. Each Steps.Add call names the key of the step that follows,
 * and Finish leads to FINISHED. The steps pass their choices to one another through
 * WizardData.SharedData. A Help handler opens a help topic chosen by the current step's key.
 */
using Elrora.Shared.Wizards;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class ProjectWizard : Wizard {
		public ProjectWizard() {
			WelcomeStep welcome = new WelcomeStep("This wizard will guide you through the process of adding licensing to your Visual Studio .NET C# or VB.NET project.\r\n\r\nIf you have the project open in Visual Studio, please save and close it before continuing.", "");
			welcome.Warning = "";
			welcome.Title = "Project Wizard";
			welcome.SubTitle = "Visual Studio .NET C#/VB.NET Project Wizard";
			Steps.Add("Welcome", welcome, "SelectKeys");

			Steps.Add("SelectKeys", new SelectKeysStep(), "SelectProject");
			Steps.Add("SelectProject", new SelectProjectStep(), "Confirm");
			Steps.Add("Confirm", new ConfirmStep(), "Work");
			// Work and AddCode also name a fourth key, Confirm and Work respectively, which is the
			// step before each of them.
			Steps.Add("Work", new WorkStep(), "AddCode", "Confirm");
			Steps.Add("AddCode", new AddCodeStep(), "Finish", "Work");
			Steps.Add("Finish", new ProjectFinishStep(), "FINISHED");

			// Incomplete is registered with no following key and is named as the wizard's
			// IncompleteStep.
			IncompleteStep = "Incomplete";
			Steps.Add( "Incomplete", new IncompleteStep() );
			WizardData.TaskDelay = 200;
			Help += new StepEventHandler(ProjectWizard_Help);
			HelpVisible = true;
		}

		/// <summary>
		/// Each listed step key maps to its own help topic; keys without a case, such as Welcome
		/// and Incomplete, open the default topic.
		/// </summary>
		void ProjectWizard_Help(object sender, StepEventArgs e) {
			switch (e.Step.Key) {
				case "SelectKeys": 
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Project/License%20Keys.html", null);
					break; 
				case "SelectProject": 
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Project/Select%20Project.html", null);
					break;
				case "Confirm": 
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Project/Confirm.html", null); 
					break;
				case "Work": 
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Project/Working.html", null);
					break;
				case "AddCode": 
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Project/Add%20Licensing.html", null);
					break;
				case "Finish":
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Project/Finished.html", null);
					break;
				default:
					ZaltaVex.AppDom.v3.DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Project/Default.html", null);
					break;
			}
		}
	}
}
