/*
 * Registers a licensing component with a host application. Initialize adds option pages and a
 * license document type. Unless the process is silent, it also checks the component's own license,
 * hooks the error-report handler and, when licensed, builds the ribbon tabs, menus and commands
 * whose click handlers are the private methods below. Many handlers find a target LicenseDocument
 * or selected SecureLicense from the click's target or the active document, then show a modal
 * form. The limit gallery is built from templates cached in _limitTemplates, which OnLimitsChanged
 * clears and rebuilds. Opening and Saving handlers move raw bytes for documents of type LICENSE.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Elrora.Shared;
using Elrora.Shared.Wizards;

using ZaltaVex.Licensing.Management.v3;
using ZaltaVex.Licensing.v3;
using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	// controls the licensing component

	[System.ComponentModel.Description(".NET License Management")]
	public class LicenseComponent : ApplicationComponent
	{
		// consts

		private const string LICENSECATEGORY = "License";

		// state

		private bool _gotLicense;
		/// <summary>
		/// Raised by OnLimitsChanged after the limit commands have been rebuilt, so subscribers see
		/// the updated gallery.
		/// </summary>
		public event EventHandler LimitsChanged;
		/// <summary>
		/// Called after RegisterCustomLimit changes the registered custom limits. It drops the
		/// cached templates, rebuilds the Add Limit menu and gallery from a fresh scan, and only
		/// then notifies subscribers.
		/// </summary>
		protected internal virtual void OnLimitsChanged(EventArgs e)
		{
			// Must come before InitializeLimits: GetLimitTemplates only rescans when the cache is
			// null, so without this a newly registered custom limit would not appear in the
			// gallery.
			_limitTemplates = null;

			InitializeLimits();

			if (LimitsChanged != null)
				LimitsChanged(this, e);
		}

		/// <summary>
		/// Only the first instance constructed becomes Instance; later instances leave the static
		/// field pointing at the first one.
		/// </summary>
		public LicenseComponent() : base(false)
		{
			if (_instance == null)
				// this is the main instance
				_instance = this;
		}

		// properties

		private static LicenseComponent _instance;
		/// <summary>
		/// Returns null until a LicenseComponent has been constructed.
		/// </summary>
		public static LicenseComponent Instance
		{
			get {return _instance;}
		}

		public override string Name
		{
			get
			{
				// Built from the version string that TypeHelper reports for this type's own
				// assembly, placed between a fixed prefix and the " Evaluation" suffix.
				return "ZaltaVex Licensing v" + TypeHelper.GetAssemblyVersion(typeof(LicenseComponent).Assembly)
					+ " Evaluation";
			}
		}

		public override string ShortName
		{
			get {return "Licensing";}
		}

		public override string Description
		{
			get {return "Secure copy protection and license management.";}
		}
	
		public override ImageOrIndex Icon
		{
			get {return (Image)Icons.GetIconAt(CommonIconIndex.Seal, 32);}
		}

		/// <summary>
		/// Reflects _gotLicense, which only Initialize sets, and only when the process is not
		/// silent. A silent process therefore reports false.
		/// </summary>
		public override bool IsLicensed
		{
			get {return _gotLicense;}
		}
		#region Methods

		/// <summary>
		/// Steps run in a fixed order. Option sets and the document type are registered in every
		/// case. The license check, error-report hook and commands run only for non-silent
		/// processes. A missing license returns early, which also skips the Saving and Opening
		/// subscriptions at the end.
		/// </summary>
		public override void Initialize()
		{
			// create the license options

			OptionSet licenseOptions = new OptionSet("Licensing", null);
			// The parent set is created with a null editor and only groups these three pages, each
			// of which carries its own editor instance.
			licenseOptions.SubOptions.Add(new OptionSet("Editor", new LicenseOptionEditor()));
			licenseOptions.SubOptions.Add(new OptionSet("Custom Limits", new CustomLimitOptionEditor()));
			licenseOptions.SubOptions.Add(new OptionSet("Custom Algorithms", new CustomAlgorithmOptionEditor()));

			DomApplication.OptionSets.Add(licenseOptions);

			// create the license document type

			DocumentType DT_LicenseDocument = new DocumentType("LICENSE", "License File", LICENSECATEGORY, ".lic", ".ldat");
			// Tells the host which class to instantiate for documents of type LICENSE, whether
			// they come from a .lic or an .ldat file.
			DT_LicenseDocument.DocumentRuntimeType = typeof(LicenseDocument);
			DT_LicenseDocument.Description = "License files used by ZaltaVex™ Licensing to define assembly usage.";
			// Both editors are registered for the type. The commands below use DocumentEditors
			// lists to enable some features only under the advanced editor.
			DT_LicenseDocument.Editors.Add(typeof(LicenseDocumentEditor));
			DT_LicenseDocument.Editors.Add(typeof(AdvancedLicenseDocumentEditor));
			DT_LicenseDocument.Icon = (Image)Icons.GetIconAt(CommonIconIndex.Seal);
			DT_LicenseDocument.Icon32 = (Image)Icons.GetIconAt(CommonIconIndex.Seal, 32);
			DomApplication.DocumentTypes.Add(DT_LicenseDocument);

			// check for a license

			if (!DomApplication.IsSilentProcess)
			{
				// Starting at null means a LicenseException that the application handles leaves
				// _gotLicense false, and initialization carries on as unlicensed.
				SecureLicense lic = null;
				try
				{
					// _gotLicense is true only when AssertLicense returns a license object instead
					// of null.
					lic = LicenseKey.AssertLicense(null);
					_gotLicense = lic != null;
				}
				catch (System.ComponentModel.LicenseException ex)
				{
					// Rethrows when the application does not handle the exception, which aborts
					// Initialize before any commands or file handlers are registered.
					if (!DomApplication.ProcessLicenseException(ex))
						throw;
				}

				// install an exception handler

				ExceptionManager.NeedAdditionalInfo += new AdditionalInfoEventHandler(ExceptionManager_NeedAdditionalInfo);

				// create commands

				CommandMenu helpMenu = (DomApplication.Commands["Help"] as CommandMenu);

				// The register command is added before the license test, so it appears in the Help
				// menu for licensed and unlicensed users alike.
				Command reg = new Command("LicenseRegisterWithElrora", "Register ZaltaVex Licensing", Shortcut.None, CommonIconIndex.Seal32Reg);
				reg.Click += new TargetElementEventHandler(RegisterZaltaVexLicensingClick);
				reg.BeginAGroup = true;
				helpMenu.Commands.Add(reg);

				// Without a license, Initialize ends here: no License or Signatures tab, generate
				// commands, limit gallery or custom algorithms, and the Opening/Saving
				// subscriptions at the end are not reached.
				if (!_gotLicense)
					return;

				// license tab

				CommandBar licenseBar = new CommandBar(LICENSECATEGORY);
				// The Home bar is looked up by name, and the License Management group is added to
				// it, so it is visible without switching to the License tab.
				CommandBar homeBar = DomApplication.CommandBars["Home"];
				licenseBar.IsTab = true;
				// Restricting the tab to the LICENSE type ties its visibility to license
				// documents.
				licenseBar.DocumentTypes.Add("LICENSE");
				DomApplication.CommandBars.Add(licenseBar);

				CommandGroup licenseHome = new CommandGroup("LicenseHomeGroup", "License Management");
				homeBar.Commands.Add(licenseHome);

				// A clickable menu. Clicking its main part runs AddLicenseFileClick, which uses
				// the host's normal New path, while its two sub-commands create a document with a
				// specific editor attached.
				CommandMenu newLicense = new CommandMenu("FileNewLicenseFile", "New License", Shortcut.None, CommonIconIndex.Seal);
				newLicense.ToolTip = "Create a new license file with either the Easy or Advanced License Editors.\r\n\r\nThe Easy License Editor is designed for the novice user and will help you create the most common license scenarios quickly.\r\n\r\nThe Advanced License Editor provides the most powerful license design features and is intended to be used by experienced developers that have familiarized themselves with the licensing concepts.";
				newLicense.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.EasyOrAdvanced.png", typeof(LicenseComponent));
				newLicense.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Editor%20Style%20Form.html";
				newLicense.CommandCategory = "File";
				newLicense.ShowLarge = true;
				newLicense.CanClick = true;
				newLicense.Click += new TargetElementEventHandler(AddLicenseFileClick);

				Command sub = new Command("FileNewLicenseFileSimple", "Easy License Editor", Shortcut.None, CommonIconIndex.Seal);
				sub.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Easy%20License%20Editor.html";
				sub.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.EasyLicenseEditor.png", typeof(LicenseComponent));
				sub.ToolTip = "Create a new license file and edit it using the Easy License Editor.\r\n\r\nThe Easy License Editor is designed for the novice user and will help you create the most common license scenarios quickly.";
				sub.CommandCategory = "File";
				sub.Click += new TargetElementEventHandler(AddLicenseFileEasyClick);
				newLicense.Commands.Add(sub);

				sub = new Command("FileNewLicenseFileAdvanced", "Advanced License Editor", Shortcut.None, CommonIconIndex.Seal);
				sub.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Advanced%20License%20Editor.html";
				sub.ToolTip = "Create a new license file and edit it using the Advanced License Editor.\r\n\r\nThe Advanced License Editor provides the most powerful license design features and is intended to be used by experienced developers that have familiarized themselves with the licensing concepts.";
				sub.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.AdvancedLicenseEditor.png", typeof(LicenseComponent));
				sub.CommandCategory = "File";
				sub.Click += new TargetElementEventHandler(AddLicenseFileAdvancedClick);
				newLicense.Commands.Add(sub);

				// helpMenu is reused for the File New menu. When no such menu exists, New License
				// appears only in the Home group.
				helpMenu = (DomApplication.Commands["FileNew"] as CommandMenu);
				if (helpMenu != null)
				{
					helpMenu.Commands.Add(newLicense);
				}

				// The same CommandMenu object is added to both the File New menu and the Home
				// group.
				licenseHome.Commands.Add(newLicense);

				CommandGroup licenseGroup = new CommandGroup("LicenseGroup", LICENSECATEGORY);
				licenseGroup.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/License%20Tab.html";
				licenseBar.Commands.Add(licenseGroup);

				CommandGroup licenseFileGroup = new CommandGroup("LicenseFileGroup", "License File");
				licenseFileGroup.SortOrder = 100;
				licenseFileGroup.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/License%20Tab.html";
				licenseBar.Commands.Add(licenseFileGroup);

				// The license context menu is added to the application's command collection, not
				// to a bar. The generate, check, resources and properties commands below are
				// attached to it.
				CommandMenu licenseMenu = new CommandMenu("LicensePackContext", LICENSECATEGORY);
				DomApplication.Commands.Add(licenseMenu);

				// Clicking the menu itself and choosing its Default item both run
				// addLicense_Click, so both add a license with default settings.
				CommandMenu addLicenseMenu = new CommandMenu("LicenseAddLicenseMenu", "&Add License", Shortcut.None, CommonIconIndex.Seal);
				addLicenseMenu.DocumentTypes.Add("LICENSE");
				addLicenseMenu.ToolTip = "Add a new license to the license file. Use the menu to select from pre-defined templates.";
				addLicenseMenu.ShowLarge = true;
				addLicenseMenu.CanClick = true;
				addLicenseMenu.DisableHelp = "A license must be opened in the Advanced License Editor to add custom license types.";
				licenseGroup.Commands.Add(addLicenseMenu);
				addLicenseMenu.Click += new TargetElementEventHandler(addLicense_Click);

				Command addStandard = new Command("LicenseAddLicense", "&Default", Shortcut.CtrlL, CommonIconIndex.Blank);
				addStandard.ToolTip = "Add a license with the default options and limits.";
				addLicenseMenu.Commands.Add(addStandard);
				addStandard.Click += new TargetElementEventHandler(addLicense_Click);

				Command addBlank = new Command("LicenseAddLicenseBlank", "&Empty");
				// Limiting the command to the advanced editor means it is offered only there;
				// DisableHelp holds the text explaining why it is unavailable otherwise.
				addBlank.DocumentEditors.Add(typeof(AdvancedLicenseDocumentEditor));
				addBlank.DisableHelp = "Custom license types can only be added in the Advanced License Editor";
				addBlank.ToolTip = "Add a blank license without any options or limits.";
				addLicenseMenu.Commands.Add(addBlank);
				addBlank.Click += new TargetElementEventHandler(AddEmptyLicenseClick);

				Command addEdition = new Command("LicenseAddLicenseDuplicate", "&Duplicate...", Shortcut.CtrlD, CommonIconIndex.Add);
				// Also advanced-only, because the easy editor treats all licenses as sharing one
				// set of settings.
				addEdition.DocumentEditors.Add(typeof(AdvancedLicenseDocumentEditor));
				addEdition.DisableHelp = "All licenses in the easy license editor use the same settings. Open in the Advanced License Editor to manipulate licenses individually.";
				addEdition.ToolTip = "Duplicate the currently selected license.";
				addLicenseMenu.Commands.Add(addEdition);
				addEdition.Click += new TargetElementEventHandler(AddDuplicateLicenseClick);

				Command sharedResources = new Command("LicenseFileResources", "&Shared Resources", Shortcut.None, CommonIconIndex.Resources);
				sharedResources.ShowLarge = true;
				sharedResources.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.Resources.png", typeof(LicenseComponent));
				sharedResources.ToolTip = "Edit the resources shared by all licenses in the license file.";
				sharedResources.DocumentTypes.Add("LICENSE");
				licenseFileGroup.Commands.Add(sharedResources);
				sharedResources.Click += new TargetElementEventHandler(SharedResourcesClick);

				Command sharedTheme = new Command("LicenseFileTheme", "&Theme", Shortcut.None, CommonIconIndex.FormThemeWand);
				sharedTheme.ToolTip = "Edit the Super Form Theme for all licenses in the license file.\r\n\r\nYou can add your logo and corporate colors to the forms displayed to the user during validation.";
				sharedTheme.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.Theme.png", typeof(LicenseComponent));
				sharedTheme.ShowLarge = true;
				sharedTheme.DocumentTypes.Add("LICENSE");
				licenseFileGroup.Commands.Add(sharedTheme);
				sharedTheme.Click += new TargetElementEventHandler(ThemeClick);

				// Each generate or check command on the context menu shares its click handler with
				// a matching "...Main" command under Generate Code, so both routes behave the
				// same; only ids, images and help topics differ.
				Command genSerials = new Command("LicenseGenerateSerials", "Generate &Serial Number", Shortcut.None, CommonIconIndex.KeySerial);
				genSerials.ToolTip = "Generate a serial number for unlocking a license on the user's machine.";
				genSerials.BeginAGroup = true;
				licenseMenu.Commands.Add(genSerials);
				genSerials.Click += new TargetElementEventHandler(GenerateSerialsClick);

				Command genExtension = new Command("LicenseGenerateExtension", "Generate &Extension Code", Shortcut.None, CommonIconIndex.KeyExtension);
				genExtension.ToolTip = "Generate a code to extend the use of a license on the user's machine.";
				licenseMenu.Commands.Add(genExtension);
				genExtension.Click += new TargetElementEventHandler(GenerateExtensionClick);

				Command genActivate = new Command("LicenseGenerateActivation", "Generate &Activation Code", Shortcut.None, CommonIconIndex.KeyActivation);
				genActivate.ToolTip = "Generate a code used to activate a license on the user's machine.";
				genActivate.BeginAGroup = true;
				licenseMenu.Commands.Add(genActivate);
				genActivate.Click += new TargetElementEventHandler(GenerateActivationClick);

				Command checkDeactivation = new Command("LicenseCheckDeactivationConfirmation", "Check Deactivation Confirmation Code", Shortcut.None, CommonIconIndex.KeySign);
				checkDeactivation.ToolTip = "Checks a confirmation code received during license deactivation.";
				licenseMenu.Commands.Add(checkDeactivation);
				checkDeactivation.Click += new TargetElementEventHandler(CheckDeactivationConfirmationClick);

				Command compareMachineCodes = new Command("LicenseCompareMachineHashes", "Compare Machine Hashes", Shortcut.None, CommonIconIndex.Compare);
				compareMachineCodes.ToolTip = "Compares two machine code hashes to determine the differences in hardware.";
				licenseMenu.Commands.Add(compareMachineCodes);
				compareMachineCodes.Click += new TargetElementEventHandler(CompareMachineCodesClick);

				// No Click handler is attached to this menu and CanClick is not set; the actions
				// belong to its sub-commands.
				CommandMenu genSerialsMain = new CommandMenu("LicenseGenerateMain", "Generate Code", Shortcut.None, CommonIconIndex.KeySerial);
				genSerialsMain.ToolTip = "Generate a serial number, activation or extension code.";
				genSerialsMain.ShowLarge = true;
				genSerialsMain.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Home%20Tab.html";
				licenseHome.Commands.Add(genSerialsMain);
			
				Command genSerialsSub = new Command("LicenseGenerateSerialsMain", "Generate &Serial Number", Shortcut.None, CommonIconIndex.KeySerial);
				genSerialsSub.ToolTip = "Generate a serial number for unlocking a license on the user's machine.";
				genSerialsSub.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.GenerateSerials.png", typeof(LicenseComponent));
				genSerialsSub.BeginAGroup = true;
				genSerialsSub.Click += new TargetElementEventHandler(GenerateSerialsClick);
				genSerialsSub.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Generate%20Serial%20Numbers%20Form.html";
				genSerialsMain.Commands.Add(genSerialsSub);

				// genExtension, genActivate, checkDeactivation and compareMachineCodes are
				// reassigned to new Command objects with "Main" ids; the earlier objects stay in
				// the context menu.
				genExtension = new Command("LicenseGenerateExtensionMain", "Generate &Extension Code", Shortcut.None, CommonIconIndex.KeyExtension);
				genExtension.ToolTip = "Generate a code to extend the use of a license on the user's machine.";
				genExtension.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.GenerateExtension.png", typeof(LicenseComponent));
				genSerialsMain.Commands.Add(genExtension);
				genExtension.Click += new TargetElementEventHandler(GenerateExtensionClick);
				genExtension.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Generate%20Extension%20Code%20Form.html";

				genActivate = new Command("LicenseGenerateActivationMain", "Generate &Activation Code", Shortcut.None, CommonIconIndex.KeyActivation);
				genActivate.ToolTip = "Generate a code used to activate a license on the user's machine.";
				genActivate.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.GenerateActivation.png", typeof(LicenseComponent));
				genActivate.BeginAGroup = true;
				genSerialsMain.Commands.Add(genActivate);
				genActivate.Click += new TargetElementEventHandler(GenerateActivationClick);
				genActivate.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Generate%20Activation%20Unlock%20Code%20Form.html";

				checkDeactivation = new Command("LicenseCheckDeactivationConfirmationMain", "Check Deactivation Confirmation Code", Shortcut.None, CommonIconIndex.KeySign);
				checkDeactivation.ToolTip = "Checks a confirmation code received during license deactivation.";
				checkDeactivation.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.CheckDeactivation.png", typeof(LicenseComponent));
				genSerialsMain.Commands.Add(checkDeactivation);
				checkDeactivation.Click += new TargetElementEventHandler(CheckDeactivationConfirmationClick);
				checkDeactivation.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Check%20Deactivation%20Confirmation%20Code%20Form.html";

				compareMachineCodes = new Command("LicenseCompareMachineHashesMain", "Compare Machine Hashes", Shortcut.None, CommonIconIndex.Compare);
				compareMachineCodes.ToolTip = "Compares two machine code hashes to determine the differences in hardware.";
				compareMachineCodes.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.CompareMachineHashes.png", typeof(LicenseComponent));
				compareMachineCodes.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Compare%20Machine%20Hashes%20Form.html";
				genSerialsMain.Commands.Add(compareMachineCodes);
				compareMachineCodes.Click += new TargetElementEventHandler(CompareMachineCodesClick);

				// Edits the resources of the selected license only, unlike Shared Resources, which
				// edits the file-wide list.
				Command lres = new Command("LicenseResources", "&Resources", Shortcut.None, CommonIconIndex.Resources);
				lres.ToolTip = "Edit the resources for the currently selected license.";
				lres.BeginAGroup = true;
				lres.Click += new TargetElementEventHandler(ResourcesClick);
				licenseMenu.Commands.Add(lres);
				
				// A second Key Manager command with id LicenseKeyManager is created for the
				// Signatures tab; both run KeyManagerClick.
				Command keyManager = new Command("LicenseKeyManagerMain", "&Key Manager", Shortcut.None, CommonIconIndex.KeyManager);				
				keyManager.ToolTip = "Opens the key manager used to manage existing keys and create new keys.";
				keyManager.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.KeyManager.png", typeof(LicenseComponent));
				keyManager.CommandCategory = LICENSECATEGORY;
				keyManager.Click += new TargetElementEventHandler(KeyManagerClick);
				keyManager.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Key%20Manager%20Form.html";
				licenseHome.Commands.Add(keyManager);
	
				Command projWiz = new Command("LicenseProjectWizard", "Protect Project", Shortcut.None, CommonIconIndex.LockProject);
				projWiz.ToolTip = "Starts a wizard that will guide you through the process of protecting a Visual Studio.NET project.";
				projWiz.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.ProjectWizard.png", typeof(LicenseComponent));
				projWiz.CommandCategory = LICENSECATEGORY;
				projWiz.Click += new TargetElementEventHandler(LicenseProjectWizardClick);
				projWiz.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Project/Default.html";
				licenseHome.Commands.Add(projWiz);

				Command serverWiz = new Command("LicenseServerWizard", "Create Server", Shortcut.None, CommonIconIndex.Server);
				serverWiz.ToolTip = "Starts a wizard that will guide you through the process of creating a server for validating licenses, activations, registrations and more.";
				serverWiz.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.ServerWizard.png", typeof(LicenseComponent));
				serverWiz.CommandCategory = LICENSECATEGORY;
				serverWiz.Click += new TargetElementEventHandler(LicenseServerWizardClick);
				serverWiz.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/Wizards/Server/Default.html";
				licenseHome.Commands.Add(serverWiz);

				// Runs GenerateAllMasks on every license in the target document; the next command
				// runs GenerateMasks on the selected license only.
				Command recalc = new Command("LicenseGenerateAllMasks", "Recalculate All Masks", Shortcut.None, CommonIconIndex.BrickRefreshC);
				recalc.BeginAGroup = true;
				recalc.ToolTip = "Recalculates the input masks used to prompt the user for serial numbers, activation codes etc. for all licenses in the file.";
				recalc.Click += new TargetElementEventHandler(GenerateAllMasks);
				recalc.DocumentTypes.Add("LICENSE");
				licenseGroup.Commands.Add(recalc);
				
				recalc = new Command("LicenseGenerateMasks", "Recalculate Masks", Shortcut.None, CommonIconIndex.BrickRefresh);
				recalc.ToolTip = "Recalculates the input masks used to prompt the user for serial numbers, activation codes etc.";
				recalc.Click += new TargetElementEventHandler(GenerateMasks);
				recalc.DocumentTypes.Add("LICENSE");
				licenseGroup.Commands.Add(recalc);

				// The Properties command is placed in both the context menu and the License File
				// group, so both run LicenseFilePropertiesClick.
				Command ofProps = new Command("LicenseSharedProperties", "Properties", Shortcut.None, CommonIconIndex.ApplicationProperties);
				ofProps.ShowLarge = true;
				ofProps.ToolTip = "License file properties.";
				ofProps.Click += new TargetElementEventHandler(LicenseFilePropertiesClick);
				ofProps.BeginAGroup = true;
				ofProps.DocumentTypes.Add("LICENSE");
				licenseMenu.Commands.Add(ofProps);
				licenseFileGroup.Commands.Add(ofProps);

				Command xmlPreview = new Command("LicenseViewAsXml", "XML Preview", Shortcut.None, CommonIconIndex.PageWhiteCode);
				xmlPreview.ShowLarge = true;
				xmlPreview.ToolTip = "Preview the license file as an XML document.";
				xmlPreview.Click += new TargetElementEventHandler(LicenseFileAsXmlClick);
				xmlPreview.DocumentTypes.Add("LICENSE");
				licenseFileGroup.Commands.Add(xmlPreview);

				CommandMenu limitsMenu = new CommandMenu("LicenseLimitsContext", "Limits");
				DomApplication.Commands.Add(limitsMenu);

				// InitializeLimits later fetches this menu by the id "LicenseAddLimit" and adds
				// one command per limit template to it, so the id has to match that lookup.
				CommandMenu addLimitMenu = new CommandMenu("LicenseAddLimit", "Add &Limit", Shortcut.None, CommonIconIndex.Lock);
				limitsMenu.Commands.Add(addLimitMenu);

				CommandGroup limitsGroup = new CommandGroup("LicenseLimitGroup", "Limits");
				licenseBar.Commands.Add(limitsGroup);
				limitsGroup.DisableHelp = "A license must be opened in the Advanced License Editor to manage limits directly.";

				// InitializeLimits also fetches the gallery by id "LimitsGallery". Each item is
				// drawn 100 by 64 pixels with its text under the icon, and the gallery is enabled
				// only under the advanced editor.
				CommandGallery limitsMenu2 = new CommandGallery("LimitsGallery", "Limits");
				limitsMenu2.ItemSize = new Size(100, 64);
				limitsMenu2.TextAlign = ContentAlignment.BottomCenter;
				limitsMenu2.DocumentEditors.Add(typeof(AdvancedLicenseDocumentEditor));
				limitsGroup.Commands.Add(limitsMenu2);
				
				// Must run after both the Add Limit menu and the gallery exist, since
				// InitializeLimits looks them up by id and adds items to them.
				InitializeLimits();

				// Placed both in the gallery's context commands and in the Limits group, so it is
				// reachable from either place.
				Command addLim = new Command("LicenseLimitsAddNew", "Add Limit", Shortcut.None, CommonIconIndex.Lock);
				addLim.ShowLarge = true;
				addLim.ToolTip = "Add a new limit using the limit browser.";
				addLim.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.PickLimit.png", typeof(LicenseComponent));
				addLim.DocumentEditors.Add(typeof(AdvancedLicenseDocumentEditor));
				limitsMenu2.ContextCommands.Add(addLim);
				limitsGroup.Commands.Add(addLim);

				// Goes into the gallery's context commands and the Limits context menu, but not
				// into the ribbon group.
				Command cusLim = new Command("LicenseLimitsCustomLimit", "Add Custom Limit");
				cusLim.ToolTip = "Register a custom limit from an external assembly and add it to the license. Once registered, the limit will show up in the Limit gallery.";
				cusLim.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.CustomLimit.png", typeof(LicenseComponent));
				limitsMenu2.ContextCommands.Add(cusLim);
				limitsMenu.Commands.Add(cusLim);

				Command moveLimitLeft = new Command("LicenseLimitMoveLeft", "Move Left", Shortcut.None, CommonIconIndex.ArrowLeft);
				moveLimitLeft.BeginAGroup = true;
				limitsMenu.Commands.Add(moveLimitLeft);

				Command moveLimitRight = new Command("LicenseLimitMoveRight", "Move Right", Shortcut.None, CommonIconIndex.ArrowRight);
				limitsMenu.Commands.Add(moveLimitRight);

				Command removeLimit = new Command("LicenseRemoveLimit", "&Remove Limit", Shortcut.None, CommonIconIndex.Remove);
				removeLimit.ShowLarge = true;
				removeLimit.ToolTip = "Remove the currently selected limits from the license.";
				removeLimit.DocumentEditors.Add(typeof(AdvancedLicenseDocumentEditor));
				limitsMenu.Commands.Add(removeLimit);

				// Create a tab for key signing actions

				CommandBar signaturesBar = new CommandBar("Signatures");
				signaturesBar.IsTab = true;
				signaturesBar.DocumentTypes.Add("LICENSE");
				signaturesBar.F1HelpTopic = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Signatures%20Tab.html";
				DomApplication.CommandBars.Add(signaturesBar);

				CommandGroup signatureTools = new CommandGroup("LicenseSignatureToolsGroup", "Siganture Tools");
				signaturesBar.Commands.Add(signatureTools);

				Command keyManagerSig = new Command("LicenseKeyManager", "&Key Manager", Shortcut.None, CommonIconIndex.KeyManager);				
				keyManagerSig.ShowLarge = true;
				keyManagerSig.ToolTip = "Opens the name manager used to manage existing keys and create new keys.";
				keyManagerSig.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.KeyManager.png", typeof(LicenseComponent));
				keyManagerSig.CommandCategory = LICENSECATEGORY;
				keyManagerSig.Click += new TargetElementEventHandler(KeyManagerClick);
				signatureTools.Commands.Add(keyManagerSig);

				// Runs SignLicenseClick, which signs the selected license with
				// KeyManager.SignLicense.
				Command sign = new Command("LicenseSignLicense", "&Sign License", Shortcut.None, CommonIconIndex.KeyPick);
				sign.ShowLarge = true;
				sign.ToolTip = "Signs a license. This is normally done automatically when the license is saved and does not need to be performed manually.";
				sign.ToolTipImage = ResourceUtility.GetEmbeddedImage("Resources.SS.PickKeys.png", typeof(LicenseComponent));
				sign.CommandCategory = LICENSECATEGORY;
				sign.Click += new TargetElementEventHandler(SignLicenseClick);
				signatureTools.Commands.Add(sign);

				Command checkSig = new Command("LicenseCheckSignature", "&Check Signature", Shortcut.None, CommonIconIndex.KeySign);
				checkSig.ShowLarge = true;
				checkSig.ToolTip = "Checks a license signature to see if it has been signed with a specific set of keys and remains unmodified.";
				checkSig.CommandCategory = LICENSECATEGORY;
				checkSig.Click += new TargetElementEventHandler(CheckSignatureClick);
				signatureTools.Commands.Add(checkSig);

				// Runs PickNewKeysClick, which clears the key name of a decrypted license before
				// signing so that signing starts without a key name.
				Command pickKeys = new Command("LicensePickNewKeys", "Pick Keys", Shortcut.None, CommonIconIndex.KeyCabinet);
				pickKeys.ShowLarge = true;
				pickKeys.ToolTip = "Pick new keys to sign the license.";
				pickKeys.Click += new TargetElementEventHandler(PickNewKeysClick);
				pickKeys.BeginAGroup = true;
				pickKeys.DocumentTypes.Add("LICENSE");
				signatureTools.Commands.Add(pickKeys);

				// custom algorithms

				LoadCustomAlgorithms();

			}
			// Reached by silent processes and by licensed interactive ones. The unlicensed early
			// return above skips both subscriptions.
			DomApplication.Saving += new FileEventHandler(DomApplication_Saving);
			DomApplication.Opening += new FileEventHandler(DomApplication_Opening);
		}

		/// <summary>
		/// Adds key files to an error report, but only when the report is interactive. When
		/// AdditionalInfo["SystemReport"] is "true", every known key is saved under its own
		/// Location without asking. Otherwise it walks open license documents, asks once whether to
		/// include keys, and adds one file per distinct key name. Any exception is written into
		/// AdditionalInfo instead of escaping from the handler.
		/// </summary>
		private void ExceptionManager_NeedAdditionalInfo(object sender, AdditionalInfoEventArgs e)
		{
			if (e.IsInteractive)
			{
				try
				{
					// asked makes the prompt appear at most once per report, even with several
					// license documents open; the publicOnly choice then applies to all of them.
					bool asked = false;
					bool publicOnly = false;
					if (e.AdditionalInfo["SystemReport"] == "true")
					{
						foreach (LicenseKey key in KeyManager.GetKnownKeys())
						{
							// Each key is saved into its own MemoryStream, which the finally block
							// disposes even when Save or Add throws.
							MemoryStream ms = new MemoryStream();
							try
							{
								key.Save(ms, true);
								SecurePackageFile spf = new SecurePackageFile();
								// In system-report mode the file path is the key's storage
								// Location, not a name built from the license.
								spf.Path = key.Location;
								spf.Data = ms.ToArray();
								e.Files.Add(spf);
							}
							finally
							{
								ms.Dispose();
							}
						}
					}
					else
					{
						foreach (Document doc in DomApplication.Documents)
						{
							// Documents that are not license documents are skipped, and they never
							// trigger the prompt.
							LicenseDocument ld = doc as LicenseDocument;
							if (ld != null)
							{
								if (!asked)
								{
									MessageBoxEx msg = new MessageBoxEx(null,
										"The documents you are using are protected by keys. You must provide a copy of those keys to Contoso customer service to allow them to view the documents.\r\n\r\nWould you like to include those keys in the error report?", null);
									msg.AddButton("&Yes",
										DialogResult.Yes);
									msg.AddButton("Yes, &Public Keys Only",
										DialogResult.OK);
									msg.AddButton("&No",
										DialogResult.No);
									msg.SetIcon(MessageBoxIcon.Question);
									// "Yes" gives publicOnly false, and keys are saved with Save(ms,
									// true). "Public Keys Only" gives publicOnly true, which saves with
									// false and uses the .plsk extension. "No" stops without
									// adding any files.
									switch (msg.ShowDialog())
									{
										case DialogResult.No:
											return;
										case DialogResult.Yes:
											publicOnly = false;
											break;
										default:
											publicOnly = true;
											break;
									}
									// Set only after a Yes or Public Keys Only answer, because No
									// has already returned from the handler.
									asked = true;
								}

								foreach (SecureLicense lic in ld.LicenseFile.Licenses)
								{
									// Licenses without a key name contribute no file.
									if (lic.KeyName != null)
									{
										// A license with KeyName "Main" yields "Main.lsk" for full
										// keys or "Main.plsk" for public keys only.
										string path = lic.KeyName + (publicOnly ? ".plsk" : ".lsk");
										// Looking up the path first stops duplicates: two licenses
										// signed with the same key add only one file to the
										// report.
										if (e.Files[path] == null)
										{
											// When KeyManager finds no key for the license,
											// nothing is added for it.
											LicenseKey key = KeyManager.SelectKeys(lic, false);
											if (key != null)
											{
												MemoryStream ms = new MemoryStream();
												try
												{
													// Passing !publicOnly means the public-only choice
													// saves with false, matching the .plsk name chosen
													// above.
													key.Save(ms, !publicOnly);
													SecurePackageFile spf = new SecurePackageFile();
													spf.Path = path;
													spf.Data = ms.ToArray();
													e.Files.Add(spf);
												}
												finally
												{
													ms.Dispose();
												}
											}
										}
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// The report still goes out. Files added before the failure remain attached,
					// and the exception text is stored under this entry.
					e.AdditionalInfo["Error Gathering Keys"] = ex.ToString();
				}
			}
		}

		/// <summary>
		/// Handles only documents whose type id is LICENSE; other types are left for the host to
		/// load. The whole file is read into a byte array that becomes Document.Data, and Success
		/// tells the host the load was done here.
		/// </summary>
		private void DomApplication_Opening(object sender, FileEventArgs e)
		{
			if (e.Document.DocumentType.TypeId == "LICENSE")
			{
				using (FileStream fs = new FileStream(e.Path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// The buffer is sized from the stream length, so an empty file yields an empty
					// Data array.
					byte[] data = new byte[fs.Length];
					fs.Read(data, 0, data.Length);
					e.Success = true;
					e.Document.Data = data;
				}
			}
		}

		/// <summary>
		/// Writes Document.Data out as raw bytes for LICENSE documents. FileMode.Create replaces
		/// any existing file, and FileShare.None keeps other readers out during the write.
		/// </summary>
		private void DomApplication_Saving(object sender, FileEventArgs e)
		{
			if (e.Document.DocumentType.TypeId == "LICENSE")
			{
				using (FileStream fs = new FileStream(e.Path, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					fs.Write(e.Document.Data, 0, e.Document.Data.Length);
					e.Success = true;
					// When the document had no path before this save, its Name is reset to null
					// after the write.
					if (e.Document.Path == null)
						e.Document.Name = null;
				}
			}
		}

		#region Signing

		/// <summary>
		/// For a license that is no longer encrypted, KeyName is cleared before signing. An
		/// encrypted license keeps its KeyName. Nothing happens when no license is selected.
		/// </summary>
		private void PickNewKeysClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = GetSelectedLicense(e);
			if (lic != null)
			{
				if (!lic.IsStillEncrypted)
					lic.KeyName = null;
				KeyManager.SignLicense(lic, true, true);
			}
		}

		/// <summary>
		/// Modal; the using block disposes the form once the dialog closes.
		/// </summary>
		private void KeyManagerClick(object sender, TargetElementEventArgs e)
		{
			using (KeyManagerForm frm = new KeyManagerForm())
			{
				frm.ShowDialog();
			}
		}
		
		private void SignLicenseClick(object sender, TargetElementEventArgs e)
		{

			SecureLicense lic = GetSelectedLicense(e);
			if (lic != null)
			{
				KeyManager.SignLicense(lic, true, true);
			}
		}

		/// <summary>
		/// CheckSignature returns a three-state value: None means unsigned, False means invalid or
		/// not checkable, True means valid. Each state maps to one message box owned by the active
		/// host control.
		/// </summary>
		private void CheckSignatureClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = GetSelectedLicense(e);
			if (lic == null)
				return;
			VerifySignatureResult res;
			switch (KeyManager.CheckSignature(lic, out res).Value)
			{
				case TriBoolValue.None:
					MessageBoxEx.Show(DocumentEditor.ActiveHostControl, "The license has not been signed.", "Check Signature", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					break;
				case TriBoolValue.False:
					// KeysNotFound is separated from a real mismatch: a license signed with keys
					// that are not available here gets a warning, not the "NOT valid" error.
					if (res == VerifySignatureResult.KeysNotFound)
						MessageBoxEx.Show(DocumentEditor.ActiveHostControl, "The license was originally signed with different keys and the signature cannot be checked.", "Check Signature", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					else
						MessageBoxEx.Show(DocumentEditor.ActiveHostControl, "The license signature is NOT valid.", "Check Signature", MessageBoxButtons.OK, MessageBoxIcon.Error);
					break;
				case TriBoolValue.True:
					MessageBoxEx.Show(DocumentEditor.ActiveHostControl, "The license signature is valid.", "Check Signature", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					break;
			}
		}

		#endregion
		
		private void ShowLicensingTabClick(object sender, TargetElementEventArgs e)
		{
			CommandBar cb = DomApplication.CommandBars["Licensing"];
			cb.Show();
		}

		/// <summary>
		/// Lets the host create the document through its standard New path. The two variants below
		/// build the document themselves so they can choose the editor.
		/// </summary>
		private void AddLicenseFileClick(object sender, TargetElementEventArgs e)
		{
			DomApplication.New("LICENSE");
		}

		private void AddLicenseFileAdvancedClick(object sender, TargetElementEventArgs e)
		{
			LicenseDocument doc = new LicenseDocument(DomApplication.DocumentTypes["LICENSE"]);
			// The editor is attached before the document is added and shown, so the document opens
			// directly in the advanced editor.
			doc.Editors.Add(new AdvancedLicenseDocumentEditor());
			DomApplication.Documents.Add(doc);
			doc.Show();
		}

		private void AddLicenseFileEasyClick(object sender, TargetElementEventArgs e)
		{
			LicenseDocument doc = new LicenseDocument(DomApplication.DocumentTypes["LICENSE"]);
			// Same sequence as the advanced variant, with the easy editor attached instead.
			doc.Editors.Add(new LicenseDocumentEditor());
			DomApplication.Documents.Add(doc);
			doc.Show();
		}

		/// <summary>
		/// Returns silently when neither the click target nor the active document is a
		/// LicenseDocument.
		/// </summary>
		private void addLicense_Click(object sender, TargetElementEventArgs e)
		{
			LicenseDocument doc = GetTargetDocument(e);
			if (doc == null)
				return;
			doc.AddLicense();
		}

		private void AddEmptyLicenseClick(object sender, TargetElementEventArgs e)
		{
			LicenseDocument doc = GetTargetDocument(e);
			if (doc == null)
				return;
			// Appends a bare SecureLicense straight to the collection, without the defaults that
			// doc.AddLicense applies in addLicense_Click.
			doc.LicenseFile.Licenses.Add(new SecureLicense());
		}

		private void AddDuplicateLicenseClick(object sender, TargetElementEventArgs e)
		{
			LicenseDocument doc = GetTargetDocument(e);
			// Needs both a target document and a selected license. The copy comes from
			// CreateNewLicense with the selected license as its source and is appended to the end
			// of the file's license list.
			if (doc == null || doc.SelectedLicense == null)
				return;
			doc.LicenseFile.Licenses.Add(doc.CreateNewLicense(doc.SelectedLicense, null, null));
		}

		/// <summary>
		/// Prefers the document carried by the click's target and falls back to the active
		/// document. Returns null when neither is a LicenseDocument.
		/// </summary>
		private static LicenseDocument GetTargetDocument(TargetElementEventArgs e)
		{
			LicenseDocument doc = e.Target as LicenseDocument;
			if (doc == null)
				doc = Document.Active as LicenseDocument;
			return doc;
		}
	
		/// <summary>
		/// Performs the same steps as addLicense_Click.
		/// </summary>
		private void AddEdition_Click(object sender, TargetElementEventArgs e)
		{
			LicenseDocument doc = GetTargetDocument(e);
			if (doc == null)
				return;
			doc.AddLicense();
		}

		/// <summary>
		/// Edits the file-wide resource list. The second form argument is the template license when
		/// one exists, otherwise the first license in the file.
		/// </summary>
		private void SharedResourcesClick(object sender, TargetElementEventArgs e)
		{
			if (Document.Active is LicenseDocument)
			{
				LicenseDocument doc = Document.Active as LicenseDocument;
				// An active editor is required because its HostControl owns the dialog; without
				// one the click does nothing.
				if (doc.ActiveEditor != null)
				{
					using (var frm = new ResourceListEditorForm(doc.LicenseFile.Resources, doc.LicenseFile.TemplateLicense == null ? doc.LicenseFile.Licenses[0] : doc.LicenseFile.TemplateLicense))
					{
						frm.Title = "Shared Resources";
						frm.ShowDialog(doc.ActiveEditor.HostControl);
					}
				}
			}
		}

		private void LicenseFileAsXmlClick(object sender, TargetElementEventArgs e)
		{
			if (Document.Active is LicenseDocument)
			{
				LicenseDocument doc = Document.Active as LicenseDocument;
				LicenseFile lf = doc.LicenseFile;
				foreach (SecureLicense lic in lf.Licenses)
				{
					LicenseKey key = KeyManager.SelectKeys(lic, false);
					if (key != null)
						key.DecryptLicense(lic);
				}
				string path = Path.GetTempFileName();
				// GetTempFileName has already created an empty file, and append=false overwrites
				// it.
				using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
				{
					// Uses the default LicenseSaveType value for the XML output.
					sw.Write(lf.ToXmlString(default(LicenseSaveType)));
				}
				Elrora.Shared.Toolbox.OpenUrl("file://" + path, true);
			}
		}

		private void ResourcesClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = GetSelectedLicense(e);
			if (lic != null)
			{
				using (ResourceListEditorForm frm = new ResourceListEditorForm(lic.Resources, lic))
				{
					// The title is built from the license's ToString text followed by "
					// Resources".
					frm.Title = lic + " Resources";
					frm.ShowDialog(DocumentEditor.ActiveHostControl);
				}
			}
		}

		/// <summary>
		/// Without an active license document, the user picks a file and license through
		/// PickLicenseForCode(0), which already requires CanUnlockBySerial. Otherwise the selected
		/// license is used. Either way the form opens only for a license that can be unlocked by
		/// serial; any other result shows the error.
		/// </summary>
		private void GenerateSerialsClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = null;
			if (!(Document.Active is LicenseDocument))
			{
				lic = PickLicenseForCode(0);
				// A cancelled or rejected pick returns here, before the error message below.
				if (lic == null)
					return;
			}
			else
				lic = GetSelectedLicense(e);
			if (lic != null && lic.CanUnlockBySerial)
			{
				using (GenerateSerialForm frm = new GenerateSerialForm(lic))
				{
					frm.ShowDialog(DocumentEditor.ActiveHostControl);
				}
			}
			else
				MessageBoxEx.Show("Please select a license with the Unlock By Serial option selected.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// type selects the capability required: 0 serial unlock, 1 activation by code, 2 extension
		/// by code. The license is returned only when it decrypts and has that capability;
		/// otherwise a message is shown and null returned. Example: type 1 with an ActivationLimit
		/// whose CanActivateByCode is false falls through to the message, as does any type other
		/// than 0, 1 or 2.
		/// </summary>
		private SecureLicense PickLicenseForCode(int type)
		{
			SecureLicense lic = PickLicense("In order to generate a serial number, activation or extension code you must first open and select a license. Would you like to open a license file now?");
			if (lic == null)
				return null;

			// The capability checks below run only after decryption succeeds; an encrypted license
			// stops here with its own message.
			if (!KeyManager.DecryptLicense(lic))
			{
				MessageBoxEx.Show(null, "The license is still encrypted and cannot be used.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}

			switch (type)
			{
				case 0:
					if (lic.CanUnlockBySerial)
						return lic;
					break;
				case 1:
					Limit[] activationLimits = lic.Limits.FindLimitsByType(typeof(ActivationLimit), true);
					// A null result counts as having no activation limits.
					if (activationLimits != null)
					{
						foreach (ActivationLimit al in activationLimits)
						{
							if (al.CanActivateByCode)
								return lic;
						}
					}
					break;
				case 2:
					Limit[] extendableLimits = lic.Limits.FindExtendableLimits();
					if (extendableLimits != null)
					{
						foreach (IExtendableLimit el in extendableLimits)
						{
							// Both flags must be true. An extendable limit that allows extension
							// but not by code does not qualify.
							if (el.CanExtend && el.CanExtendByCode)
								return lic;
						}
					}
					break;
			}
			MessageBoxEx.Show(null, @"The license file does not contain any licenses that can be unlocked with that type of code.");
			return null;
		}

		/// <summary>
		/// Without a license document, the pick uses type 1, which already demands an
		/// activation-capable license. For a selected license this check supplies the guard, so a
		/// license without an ActivationLimit gets an error, not the form.
		/// </summary>
		private void GenerateActivationClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = null;
			if (!(Document.Active is LicenseDocument))
			{
				lic = PickLicenseForCode(1);
			}
			else
				lic = GetSelectedLicense(e);
			if (lic != null)
			{
				if (lic.Limits[typeof(ActivationLimit)] == null)
				{
					MessageBoxEx.Show("Please select a license that contains an Activation limit.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				using (GenerateActivationForm frm = new GenerateActivationForm(lic))
				{
					frm.ShowDialog(DocumentEditor.ActiveHostControl);
				}
			}
		}

		/// <summary>
		/// Uses the same activation pick (type 1) and the same ActivationLimit guard as
		/// GenerateActivationClick, then opens the deactivation confirmation form.
		/// </summary>
		private void CheckDeactivationConfirmationClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = null;
			if (!(Document.Active is LicenseDocument))
			{
				lic = PickLicenseForCode(1);
			}
			else
				lic = GetSelectedLicense(e);
			if (lic != null)
			{
				if (lic.Limits[typeof(ActivationLimit)] == null)
				{
					MessageBoxEx.Show("Please select a license that contains an Activation limit.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				using (CheckDeactivationConfirmationForm frm = new CheckDeactivationConfirmationForm(lic))
				{
					frm.ShowDialog(DocumentEditor.ActiveHostControl);
				}
			}
		}
		/// <summary>
		/// Picks with type 2. The guard indexes Limits by the IExtendableLimit interface type, so
		/// any limit implementing it passes.
		/// </summary>
		private void GenerateExtensionClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = null;
			if (!(Document.Active is LicenseDocument))
			{
				lic = PickLicenseForCode(2);
			}
			else
				lic = GetSelectedLicense(e);
			if (lic != null)
			{
				if (lic.Limits[typeof(IExtendableLimit)] == null)
				{
					MessageBoxEx.Show("Please select a license that contains an Extendable limit.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				using (GenerateExtensionForm frm = new GenerateExtensionForm(lic))
				{
					frm.ShowDialog(DocumentEditor.ActiveHostControl);
				}
			}
		}

		/// <summary>
		/// Edition check: a non-null Values["Themes"] on the component's own license means the
		/// feature is restricted. Its value is passed as the minimum edition shown in the notice.
		/// </summary>
		private void ThemeClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = LicenseKey.AssertLicense(null);
			if (lic == null || lic.Values["Themes"] != null)
			{
				ShowEditionNotice(lic.Values["Themes"], "create a custom theme for your license");
				return;
			}
			LicenseDocument doc = GetTargetDocument(e);
			if (doc != null)
			{
				using (ThemeEditorForm frm = new ThemeEditorForm(doc.LicenseFile))
				{
					// The theme form is owned by the target document's active editor.
					frm.ShowDialog(doc.ActiveEditor.HostControl);
				}
			}
		}

		private void LicenseFilePropertiesClick(object sender, TargetElementEventArgs e)
		{
			// Uses only the click's target, with no fallback to the active document as
			// GetTargetDocument has.
			LicenseDocument doc = e.Target as LicenseDocument;
			if (doc != null)
			{
				using (LicenseFilePropertiesForm frm = new LicenseFilePropertiesForm(doc.LicenseFile))
				{
					frm.ShowDialog(doc.ActiveEditor.HostControl);
				}
			}
		}

		/// <summary>
		/// Same lookup order as GetTargetDocument, but it returns the document's SelectedLicense,
		/// which can itself be null.
		/// </summary>
		private SecureLicense GetSelectedLicense(TargetElementEventArgs e)
		{
			if (e.Target is LicenseDocument)
				return ((LicenseDocument)e.Target).SelectedLicense;
			else if (Document.Active is LicenseDocument)
			{
				LicenseDocument doc = Document.Active as LicenseDocument;
				return doc.SelectedLicense;
			}
			return null;
		}

		private void GenerateMasks(object sender, TargetElementEventArgs e)
		{
			LicenseDocument doc = GetTargetDocument(e);
			// Recalculates masks only when there is a selected license; RecalculateAllMasks below
			// needs just the document.
			if (doc != null && doc.SelectedLicense != null)
				doc.RecalculateMasks(doc.SelectedLicense);
		}

		private void GenerateAllMasks(object sender, TargetElementEventArgs e)
		{
			LicenseDocument doc = GetTargetDocument(e);
			if (doc != null)
				doc.RecalculateAllMasks();
		}

		private void LicenseProjectWizardClick(object sender, TargetElementEventArgs e)
		{
			ShowProjectWizard();
		}

		private void LicenseServerWizardClick(object sender, TargetElementEventArgs e)
		{
			ShowServerWizard();
		}

		/// <summary>
		/// The selected license is passed only when a license document is active; otherwise the
		/// form is opened with null.
		/// </summary>
		private void CompareMachineCodesClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = null;
			if (Document.Active is LicenseDocument)
				lic = GetSelectedLicense(e);
			using(CompareMachineHashesForm frm = new CompareMachineHashesForm(lic))
			{
				frm.ShowDialog(DocumentEditor.ActiveHostControl);
			}
		}

		#endregion

		public override void LazyInitialize()
		{
			base.LazyInitialize ();
		}

		/// <summary>
		/// After base removal, checks the component's own license via AssertLicense(null, true).
		/// When it has an ActivationLimit, the transfer flow runs with a null sender, which
		/// suppresses the "cannot be transferred" and "not activated" messages. The save, backup
		/// and deactivation steps still prompt, and a successful deactivation quits the
		/// application.
		/// </summary>
		public override void Removed()
		{
			base.Removed ();

			// if we have an activation limit, we need to deactivate so the new machine can use the license

			SecureLicense lic = LicenseKey.AssertLicense(null, true);
			// al stays null when there is no license, so the test below needs both values.
			ActivationLimit al = lic == null ? null : lic.Limits[typeof(ActivationLimit)] as ActivationLimit;
			if (lic != null && al != null)
			{
				MoveZaltaVexLicensingClick(null, null);
			}
		}

		/// <summary>
		/// Builds a multi-line summary of the component's own license: type, serial number,
		/// registered name, organization when present, and "Not Activated" when an ActivationLimit
		/// exists but the license is not activated. When unlicensed, or on any exception, the
		/// localized M_NotLicensed string is returned.
		/// </summary>
		public override string GetLicenseInfo()
		{
			try
			{
				if (_gotLicense)
				{
					SecureLicense lic = LicenseKey.AssertLicense(null);
					StringBuilder sb = new StringBuilder();
					sb.AppendLine(lic.Type);
					sb.AppendLine(lic.SerialNumber);
					sb.AppendLine(lic.RegistrationInfo["Name"]);
					if (lic.RegistrationInfo["Organization"] != null)
						sb.AppendLine(lic.RegistrationInfo["Organization"]);
					// Both conditions are needed: a license without an ActivationLimit never shows
					// "Not Activated".
					if (lic.Limits[typeof(ActivationLimit)] != null && !lic.IsActivated)
						sb.AppendLine("Not Activated");
					return sb.ToString();
				}
			}
			catch
			{
			}
			return SR.GetString("M_NotLicensed");
		}

		public override string[] GetDefaultScriptImports()
		{
			// The namespaces of this component, SecureLicense and LicenseKey, returned as default
			// imports for scripts.
			return new string[]{typeof(LicenseComponent).Namespace, typeof(SecureLicense).Namespace, typeof(LicenseKey).Namespace};
		}

		#region Limits

		/// <summary>
		/// Rebuilds every limit command. All commands whose id starts with "LicenseAddLimit_" are
		/// removed, then one menu command and one gallery item are recreated per template, inside
		/// BeginUpdate/EndUpdate. The ids are collected first so the command collection is not
		/// modified while it is being enumerated.
		/// </summary>
		public void InitializeLimits()
		{
			LimitTemplate[] limits = GetLimitTemplates();

			// initialize std limits

			CommandMenu addLimitMenu = DomApplication.Commands["LicenseAddLimit"] as CommandMenu;
			CommandGallery limitsMenu = DomApplication.Commands["LimitsGallery"] as CommandGallery;
			List<string> removeThese = new List<string>();
			foreach (Command cmd in DomApplication.Commands)
			{
				// The underscore keeps the Add Limit menu itself, whose id is "LicenseAddLimit",
				// out of the removal list. Gallery items share the prefix with a "#GI" suffix, so
				// they are removed too.
				if (cmd.CommandId.StartsWith("LicenseAddLimit_"))
					removeThese.Add(cmd.CommandId);
			}
			DomApplication.Commands.BeginUpdate();
			foreach (string id in removeThese)
			{
				DomApplication.Commands.Remove(DomApplication.Commands[id]);
			}

			foreach (LimitTemplate lt in limits)
			{
				// A non-null Limit marks a built-in or instantiable limit; a null Limit marks a
				// registered custom limit taken from settings. The group is "Standard Limits" when
				// there is no CustomLimit, otherwise the assembly file name without extension, so
				// "C:\libs\MyLimits.dll" groups as "MyLimits".
				if (lt.Limit != null)
					InitializeLimit(addLimitMenu, limitsMenu, lt, lt.CustomLimit == null ? "Standard Limits" : Path.GetFileNameWithoutExtension(lt.CustomLimit.Assembly));
				else
				{
					// The id uses the setting's Key, a GUID string from RegisterCustomLimit, so
					// each registration gets its own command id.
					string id = "LicenseAddLimit_" + lt.CustomLimit.Key;
					Command command = DomApplication.Commands[id];
					if (command == null)
						command = new Command(id, lt.CustomLimit.Name);
					// The template is stored in Tag on both the command and the gallery item, so a
					// handler can recover which limit was chosen.
					command.Tag = lt;

					CommandGalleryItem gi = DomApplication.Commands[id + "#GI"] as CommandGalleryItem;
					if (gi == null)
						gi = new CommandGalleryItem(id + "#GI", lt.CustomLimit.Name, lt.CustomLimit.Description);
					gi.ToolTip = lt.CustomLimit.Description;
					gi.Tag = lt;
					if (lt.Lea != null && lt.Lea.ReferenceHelp != null)
						gi.F1HelpTopic = lt.Lea.ReferenceHelp;

					command.Icon = (Image)Icons.GetIconAt(CommonIconIndex.CustomLimit);
					gi.Icon = (Image)Icons.GetIconAt(CommonIconIndex.CustomLimit);
					// Custom entries always use the assembly file name as their gallery group and
					// the generic custom-limit icon.
					gi.Group = Path.GetFileNameWithoutExtension(lt.CustomLimit.Assembly);

					addLimitMenu.Commands.Add(command);
					limitsMenu.Commands.Add(gi);
				}
			}
			DomApplication.Commands.EndUpdate();
		}

		/// <summary>
		/// Adds one menu command and one gallery item for a limit. The id is the prefix, the type's
		/// full name and the hex hash code of its assembly-qualified name, so the same type name
		/// from two assemblies gets two ids. For example, "Ns.TrialLimit" with hash 0x1A2B gives
		/// "LicenseAddLimit_Ns.TrialLimit1A2B". An id that already exists makes the method return
		/// without adding anything.
		/// </summary>
		static void InitializeLimit(CommandMenu limitsMenu, CommandGallery gallery, LimitTemplate template, string groupName)
		{
			Limit limit = template.Limit;
			string id = "LicenseAddLimit_" + limit.GetType().FullName + limit.GetType().AssemblyQualifiedName.GetHashCode().ToString("X");
			Command command = DomApplication.Commands[id];
			if (command == null)
				command = new Command(id, limit.Name);
			else
				return;
			command.Tag = template;

			CommandGalleryItem gi = DomApplication.Commands[id + "#GI"] as CommandGalleryItem;
			if (gi == null)
				gi = new CommandGalleryItem(id + "#GI", limit.Name, limit.Description);
			gi.ToolTip = limit.Description;
			gi.Tag = template;
			LimitEditorAttribute lea = template.Lea;

			// The icon from LimitEditorAttribute is used when present; otherwise both entries fall
			// back to the generic limit icon.
			if (lea != null && lea.Icon != null)
			{
				command.Icon = lea.Icon;
				gi.Icon = lea.Icon;
			}
			else
			{
				command.Icon = CommonIconIndex.Limit;
				gi.Icon = CommonIconIndex.Limit;
			}

			// An attribute category overrides the caller's group name.
			if (lea != null && lea.Category != null)
				gi.Group = lea.Category;
			else
				gi.Group = groupName;

			// The help topic starts as the attribute's ReferenceHelp. When the attribute names an
			// editor type that resolves, a temporary editor instance is created, and its
			// ReferenceHelp, when non-null, takes precedence.
			string help = null;
			if (lea != null)
			{
				help = lea.ReferenceHelp;
				if (lea.Type != null)
				{
					Type leaType = TypeHelper.FindType(lea.Type, false, "ZaltaVex.Licensing.EldeVan.v3");
					if (leaType != null)
					{
						// The editor is constructed with a single null argument only to read its
						// help topic, and the finally block disposes it right after.
						LimitEditor le = Activator.CreateInstance(leaType, new object[]{ null }) as LimitEditor; 
						try
						{
							if (le != null)
							{
								if (le.ReferenceHelp != null)
									help = le.ReferenceHelp;
							}
						}
						finally
						{
							if (le != null)
								le.Dispose();
						}					
					}
				}
			}
			if (help != null)
				gi.F1HelpTopic = help;

			limitsMenu.Commands.Add(command);
			gallery.Commands.Add(gi);
		}

		/// <summary>
		/// Cache for GetLimitTemplates. Null means the next call rescans, and OnLimitsChanged sets
		/// it back to null.
		/// </summary>
		private LimitTemplate[] _limitTemplates;
		/// <summary>
		/// Scans only the assembly that defines Limit. Every non-abstract, non-generic-definition
		/// type assignable to Limit is instantiated with its parameterless constructor, and
		/// failures are reported and skipped. The results are sorted and turned into templates,
		/// then custom limits marked ShowInGallery are appended after the built-in ones. The array
		/// is cached until invalidated.
		/// </summary>
		public LimitTemplate[] GetLimitTemplates()
		{
			if (_limitTemplates == null)
			{
				List<LimitTemplate> temps = new List<LimitTemplate>();
				foreach (Assembly ass in new Assembly[]{typeof(Limit).Assembly})
				{
					Type[] types;
					try
					{
						types = ass.GetTypes();
					}
					catch (ReflectionTypeLoadException ex)
					{
						MessageBoxEx.ShowException(null, "Some of the registered limits could not be loaded.", ex, "RegisterLimits");
						// When some types fail to load, the error is shown and the scan continues
						// with the type array carried by the exception.
						types = ex.Types;
					}

					Type limitType = typeof(Limit);
					string limitTypeName = limitType.FullName;
					List<Limit> found = new List<Limit>();
					foreach (Type t in types)
					{
						if (t.IsAbstract || t.IsGenericTypeDefinition)
							continue;
						if (limitType.IsAssignableFrom(t))
						{
							try
							{
								// Each limit is instantiated once here, purely to build its
								// template.
								found.Add(Activator.CreateInstance(t) as Limit);
							}
							catch (Exception ex)
							{
								MessageBoxEx.ShowException(ex);
							}
						}
						else
						{
							// A type that is not assignable to Limit but has a base type with
							// Limit's full name derives from a Limit loaded from a different
							// assembly copy. The base type is created instead, once.
							Type baseType = t.BaseType;
							// Walks up the base-type chain until object, comparing full names, and
							// stops at the first match.
							while (baseType != null && baseType != typeof(object))
							{
								if (baseType.FullName == limitTypeName)
								{
									try
									{
										found.Add(Activator.CreateInstance(baseType) as Limit);
									}
									catch (Exception ex)
									{
										MessageBoxEx.ShowException(ex);
									}
									break;
								}
								else
									baseType = baseType.BaseType;
							}
						}
					}
					// Sort uses Limit's default comparison, which therefore decides the order of
					// the standard gallery entries.
					found.Sort();
					foreach (Limit l in found)
					{
						temps.Add(new LimitTemplate(l));
					}
				}
				foreach (Settings.EldeVan.CustomLimit cl in Settings.EldeVan.CustomLimits)
				{
					// Custom limits with ShowInGallery false are left out of the gallery entirely.
					if (cl.ShowInGallery)
						temps.Add(new LimitTemplate(cl));
				}
				_limitTemplates = temps.ToArray();
			}
			return _limitTemplates;
		}

		public object MakeGettingStartedPage()
		{
			return "Getting started with licensing.";
		}

		/// <summary>
		/// Only section "INSTALLED" with priority 0 produces HTML: when licensed, the trial page
		/// followed by the getting-started page; otherwise the no-license page. Every other section
		/// or priority returns null.
		/// </summary>
		public override string MakeGettingStartedHtml(string section, int priority)
		{
			switch (section)
			{
				case "INSTALLED":
					if (priority == 0)
					{
						if (_gotLicense)
						{
							LicenseKey.AssertLicense(null);
							string trial = null;
							trial = ResourceUtility.GetEmbeddedText("Resources.Html.Trial.html", typeof(LicenseComponent));
							return trial + ResourceUtility.GetEmbeddedText("Resources.Html.GettingStarted.html", typeof(LicenseComponent));
						}
						else
							return ResourceUtility.GetEmbeddedText("Resources.Html.NoLicense.html", typeof(LicenseComponent));
					}
					break;
			}
			return null;
		}

		#region Public Methods

		/// <summary>
		/// Registers a custom limit.
		/// </summary>
		public LimitTemplate RegisterCustomLimit(Type type)
		{
			// A null type opens a picker limited to types deriving from Limit. Cancelling, or
			// confirming without a selection, leaves type null, and the method returns null.
			if (type == null)
				// get the type from the user
				using (PickTypeForm frm = new PickTypeForm())
				{
					frm.ContextHelpAddress = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Custom%20Limit%20Form.html";
					frm.BaseTypes = new string[]{typeof(Limit).FullName};
					frm.Title = "Select Custom Limit";
					frm.SubTitle = "Select the Type of the custom limit you would like to register.";
					if (frm.ShowDialog() == DialogResult.OK)
						if (frm.SelectedType != null)
							type = frm.SelectedType;
				}
			if (type == null)
				// didn't get a type
				return null;

			// see if it is already registered

			ParsedAssemblyName name = new ParsedAssemblyName(type.Assembly.FullName);
			bool isSame = false;
			foreach (Settings.EldeVan.CustomLimit cl in Settings.EldeVan.CustomLimits)
			{
				// Type names are compared ignoring case; the assembly comparison below runs only
				// for entries whose type name matches.
				if (string.Compare(cl.Type, type.FullName, true) == 0)
				{
					// A registered assembly path with no slash or backslash is matched by assembly
					// name, either the full display name or the short name. Otherwise it is matched
					// by full file path. All comparisons ignore case.
					if (cl.Assembly.IndexOfAny(new char[] { '\\', '/' }) == -1)
						isSame = string.Compare(name.MakeFullName(), cl.Assembly, true) == 0 || string.Compare(name.Name, cl.Assembly, true) == 0;
					else
						isSame = string.Compare(type.Assembly.Location, Path.GetFullPath(cl.Assembly), true) == 0;
					if (isSame)
						break;
				}
			}
			if (isSame)
			{
				MessageBoxEx.Show("That custom limit has already been registered.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}

			// register it

			Settings.EldeVan.CustomLimit cust = Settings.EldeVan.CustomLimits.Add(Guid.NewGuid().ToString());
			cust.Name = type.FullName;
			cust.Description = "[Not yet loaded]";
			cust.Type = type.FullName;
			// The full file location is stored, so a later duplicate check for this entry takes
			// the path-comparison branch.
			cust.Assembly = type.Assembly.Location;
			cust.ShowInGallery = true;
			try
			{
				Limit lim = Activator.CreateInstance(type) as Limit;
				cust.Name = lim.Name;
				cust.Description = lim.Description;
			}
			catch (Exception ex)
			{
				// A failed instantiation is reported but does not undo the registration; the entry
				// keeps its placeholder name and "[Not yet loaded]" description.
				ExceptionManager.Process(ex, true);
			}
			// Rebuilds the gallery so the new entry appears, then raises LimitsChanged.
			OnLimitsChanged(EventArgs.Empty);
			return new LimitTemplate(cust);
		}

		#endregion

		/// <summary>
		/// Clears every registered code handler, then re-registers each custom algorithm from
		/// settings by loading its assembly, resolving its type and creating an ILicenseCodeSupport
		/// instance. A setting that fails at any step is reported and removed. Deletion waits until
		/// after the loop so the settings collection is not changed while it is enumerated.
		/// </summary>
		public void LoadCustomAlgorithms()
		{
			// see if any of the registered custom algorithms cannot be found and delete the setting if it does not exist

			LicenseKey.ClearCodeSupport();
			ArrayList remove = new ArrayList();
			foreach (Settings.EldeVan.CustomAlgorithm ca in Settings.EldeVan.CustomAlgorithms)
			{
				try
				{
					// load the assembly and load the type

					Assembly ass = TypeHelper.LoadAssemblyFrom(ca.Assembly);
					// A null assembly is turned into an exception so it follows the same
					// report-and-remove path as other failures.
					if (ass == null)
						throw new Exception("Could not load custom algorithm assembly.");

					Type type = TypeHelper.FindType(ca.Type, true);
					ILicenseCodeSupport cs = Activator.CreateInstance(type) as ILicenseCodeSupport;
					// A type that is not an ILicenseCodeSupport gives null from the as cast, and
					// that also leads to removal.
					if (cs == null)
						throw new Exception("Custom algorithm does not implement ILicenseCodeSupport.");
					LicenseKey.RegisterCodeSupport(ca.Algorithm, cs);
				}
				catch (Exception ex)
				{
					MessageBoxEx.ShowException(string.Format("The custom handler for the {0} algorithm could not be loaded and has been removed. You must re-register the handler to use the custom algorithm.", ca.Algorithm), ex, "E_CustomAlgorithmFailed");
					remove.Add(ca);
				}
			}
			foreach (Settings.EldeVan.CustomAlgorithm ca in remove)
			{
				Settings.EldeVan.CustomAlgorithms.Delete(ca.Key);
			}
		}

		#endregion
	
		/// <summary>
		/// Returns true when the component's own license is present and has no value under key.
		/// Otherwise it shows the edition notice, with that value as the minimum edition, and
		/// returns false. ShowServerWizard uses the key "servers".
		/// </summary>
		internal static bool ConfirmEdition(string key, string task)
		{
			SecureLicense lic = LicenseKey.AssertLicense(null);
			if (lic == null || lic.Values[key] != null)
			{
				ShowEditionNotice(lic.Values[key], task);
				return false;
			}
			return true;
		}

		internal static void ShowEditionNotice(string minimumEdition, string task)
		{
			// Argument {1} is the task and {0} the edition. With a null task and edition "Pro" the
			// text reads "You are not currently licensed to perform that task. You will need the
			// Pro edition or better."
			string msg = string.Format("You are not currently licensed to {1}. You will need the {0} edition or better.", minimumEdition, task == null ? "perform that task" : task);
			ShowEditionNotice(msg);
		}

		internal static void ShowEditionNotice(string message)
		{
			using (EditionNoticeForm frm = new EditionNoticeForm(message))
			{
				frm.ShowDialog();
			}
		}

		private static void PurchaseUpgradeClick(object sender, EventArgs e)
		{
			// The URL to open comes from the LinkLabel's Tag. After opening it, the link's form is
			// closed with DialogResult.OK.
			LinkLabel ll = sender as LinkLabel;
			ZaltaVex.Licensing.v3.SharedToolbox.OpenUrl(ll.Tag as string, true);
			ll.FindForm().DialogResult = DialogResult.OK;
		}

		public void ShowProjectWizard()
		{
			using (ProjectWizard frm = new ProjectWizard())
			{
				frm.ShowDialog();
			}
		}

		public void ShowServerWizard()
		{
			// The server wizard opens only after the "servers" edition check passes.
			if (!ConfirmEdition("servers", "create a license server"))
				return;
			using (ServerWizard frm = new ServerWizard())
			{
				frm.ShowDialog();
			}
		}

		public void GenerateSerials()
		{
			// Public entry point that runs the serial-number flow with null sender and event
			// arguments.
			GenerateSerialsClick(null, null);
		}

		/// <summary>
		/// A null message skips the confirmation; otherwise the user must answer Yes. A file with
		/// exactly one license returns it directly, an empty file returns null, and several
		/// licenses are offered as radio buttons. SecureLicenseException is shown and processed,
		/// other exceptions only processed, and both return null.
		/// </summary>
		public static SecureLicense PickLicense(string message)
		{
			try
			{
				if (message == null || MessageBoxEx.Show("M_SelectLicenseForCode", message, null, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxExOptions.NoAppLocalize) == DialogResult.Yes)
				{
					// get the file the user wants
					LicenseFile lf = null;
					using (OpenFileDialog dlg = new OpenFileDialog())
					{
						// The filter offers both .lic and .xml files under the license-file entry.
						dlg.Filter = "License Files (*.lic)|*.lic;*.xml|All Files (*.*)|*.*";
						if (dlg.ShowDialog() != DialogResult.OK)
							return null;
						lf = new LicenseFile();
						lf.Load(dlg.FileName);
					}
					if (lf.Licenses.Count == 1)
						return lf.Licenses[0];
					else if (lf.Licenses.Count == 0)
						return null;
					else
					{
						// pick which license to use
						MessageBoxEx msg = new MessageBoxEx(null, "Which license would you like to use?", null, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
						ArrayList choices = new ArrayList();
						foreach (SecureLicense lic in lf.Licenses)
						{
							// Encrypted licenses have CheckSignature run before their radio button
							// text is taken from ToString.
							if (lic.IsStillEncrypted)
								KeyManager.CheckSignature(lic);
							RadioButton rb = new RadioButton();
							rb.Tag = lic;
							rb.Text = lic.ToString();
							rb.AutoSize = false;
							rb.Width = 400;
							msg.AddCustomControl(rb);
							choices.Add(rb);
						}
						// Confirming with OK but no radio button checked falls through and returns
						// null.
						if (msg.ShowDialog() == DialogResult.OK)
						{
							foreach (RadioButton rb in choices)
							{
								if (rb.Checked)
								{
									SecureLicense lic = rb.Tag as SecureLicense;
									// CheckSignature is called again on the chosen license before
									// it is returned.
									KeyManager.CheckSignature(lic);
									return lic;
								}
							}
						}
						return null;
					}
				}
				else
					return null;
			}
			catch (SecureLicenseException ex)
			{
				MessageBoxEx.Show(null, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				ExceptionManager.Process(ex, true);
			}
			catch (Exception ex)
			{
				ExceptionManager.Process(ex);
			}
			return null;
		}

		private void RegisterZaltaVexLicensingClick(object sender, TargetElementEventArgs e)
		{
			RegisterZaltaVexLicensing();
		}

		/// <summary>
		/// Opens the help topic about registering ZaltaVex Licensing.
		/// </summary>
		/// <returns>False</returns>
		internal bool RegisterZaltaVexLicensing()
		{
			// Passes the active document along with the help topic; the method returns false in
			// every case.
			DomApplication.ShowHelp("ms-help://ZaltaVex/DLXL/3/html/Getting%20Started/Registering%20ZaltaVex%20Licensing.html", Document.Active);
			return false;
		}

		/// <summary>
		/// Deactivates the component's own license so it can move to another machine. It stops when
		/// there is no license, no ActivationLimit or no deactivation support, and also when the
		/// license is not activated; those messages appear only for a real click (non-null sender).
		/// It then handles unsaved work, offers a key backup, and quits after a successful
		/// deactivation.
		/// </summary>
		private void MoveZaltaVexLicensingClick(object sender, TargetElementEventArgs e)
		{
			SecureLicense lic = LicenseKey.AssertLicense(null, true);
			ActivationLimit al = lic == null ? null : lic.Limits[typeof(ActivationLimit)] as ActivationLimit;
			if (lic == null || al == null || !al.CanDeactivate)
			{
				if (sender != null)
					MessageBoxEx.Show(null, "This license cannot be transferred.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			else if (al != null && !lic.IsActivated)
			{
				if (sender != null)
					MessageBoxEx.Show(null, "This license has not been activated yet.", null, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			if (DomApplication.Documents.IsDirty)
			{
				// Cancel aborts. Yes closes all documents and aborts when CloseAll returns false.
				// No continues with the unsaved documents still open.
				DialogResult dr = MessageBoxEx.Show("M_SaveFirst", "ZaltaVex will be closed after the deactivation process is complete. Do you want to save your work before continuing?", null, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxExOptions.NoAppLocalize);
				switch (dr)
				{
					case DialogResult.Cancel:
						return;
					case DialogResult.Yes:
						if (!DomApplication.CloseAll())
							return;
						break;
					default:
						break;
				}
			}

			switch (MessageBoxEx.Show("M_MoveKeysBeforeTransfer", "Do you want to backup the license keys on this machine before deactivating?", null, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxExOptions.NoAppLocalize))
			{
				case DialogResult.Cancel:
					return;
				case DialogResult.Yes:
					// Every known key is backed up; a failed or cancelled backup aborts before
					// deactivation.
					bool success = KeyManager.BackupKeys(KeyManager.GetKnownKeys(), null, null);
					if (!success)
						return;
					MessageBoxEx.Show("M_MoveKeysCopyNotice", "You may now copy the backup file to the new machine. Make sure you register ZaltaVex Licensing on the new machine before restoring the keys.", null, MessageBoxButtons.OK, MessageBoxIcon.Information);
					break;
			}

			// The application quits only after deactivation succeeds; on failure it stays open.
			if (SecureLicenseManager.Deactivate(lic, null, typeof(LicenseKey), null))
			{
				DomApplication.Quit();
			}
		}
	}
}
