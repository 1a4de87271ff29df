/*
 * Lets the user pick a C# or Visual Basic project file and, on commit, parses it as XML to find
 * the project node, assembly name and language. Two layouts are recognised: the older
 * VisualStudioProject format with a VisualBasic or CSHARP element, and MSBuild files in the 2003
 * namespace, flagged as Version20. Each failed check sets Cancel and reports an error through
 * ShowInvalidProject, ShowError or a message box. On success the results go into shared wizard
 * data and an "Update" stage with an AddToProjectTask is added.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Elrora.Shared;
using Elrora.Shared.Wizards;
using System.Xml;
using System.IO;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class SelectProjectStep : StandardStep
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel _browsePanel;
		private System.Windows.Forms.Label _noteLabel;
		private System.Windows.Forms.TextBox _fileText;
		private Elrora.Shared.SkinnedButton _browse;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.CheckBox _targetIsUniversalOption;
		private System.Windows.Forms.OpenFileDialog _projectOFD;

		public SelectProjectStep()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProjectStep));
            this._noteLabel = new System.Windows.Forms.Label();
            this._fileText = new System.Windows.Forms.TextBox();
            this._browse = new Elrora.Shared.SkinnedButton();
            this._browsePanel = new System.Windows.Forms.Panel();
            this._projectOFD = new System.Windows.Forms.OpenFileDialog();
            this.panel2 = new System.Windows.Forms.Panel();
            this._targetIsUniversalOption = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this._browsePanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _noteLabel
            // 
            this._noteLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._noteLabel.Location = new System.Drawing.Point(0, 0);
            this._noteLabel.Name = "_noteLabel";
            this._noteLabel.Size = new System.Drawing.Size(513, 72);
            this._noteLabel.TabIndex = 0;
            this._noteLabel.Text = "Select the location of your Visual Studio .NET project. This wizard currently sup" +
                "ports either C# or Visual Basic .NET projects.";
            // 
            // _fileText
            // 
            this._fileText.Dock = System.Windows.Forms.DockStyle.Top;
            this._fileText.Location = new System.Drawing.Point(0, 72);
            this._fileText.Name = "_fileText";
            this._fileText.Size = new System.Drawing.Size(513, 23);
            this._fileText.TabIndex = 0;
            // 
            // _browse
            // 
            this._browse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._browse.Location = new System.Drawing.Point(413, 6);
            this._browse.Name = "_browse";
            powerTipInfo1.Control = this._browse;
            powerTipInfo1.Tip = "Browse for the location of the Visual Studio .NET Project to protect.";
            this.InfoTip.SetPowerTip(this._browse, powerTipInfo1);
            this._browse.Size = new System.Drawing.Size(100, 25);
            this._browse.TabIndex = 0;
            this._browse.Text = "B&rowse...";
            this._browse.UseVisualStyleBackColor = false;
            this._browse.Click += new System.EventHandler(this._browse_Click);
            // 
            // _browsePanel
            // 
            this._browsePanel.Controls.Add(this._browse);
            this._browsePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._browsePanel.Location = new System.Drawing.Point(0, 95);
            this._browsePanel.Name = "_browsePanel";
            this._browsePanel.Size = new System.Drawing.Size(513, 44);
            this._browsePanel.TabIndex = 1;
            // 
            // _projectOFD
            // 
            this._projectOFD.DefaultExt = "csproj";
            this._projectOFD.Filter = "VisualStudio.NET Projects (*.csproj;*.vbproj)|*.csproj;*.vbproj|All Files (*.*)|*" +
                ".*";
            this._projectOFD.Title = "Select Project";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this._targetIsUniversalOption);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 139);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(16);
            this.panel2.Size = new System.Drawing.Size(513, 113);
            this.panel2.TabIndex = 2;
            // 
            // _targetIsUniversalOption
            // 
            this._targetIsUniversalOption.AutoSize = true;
            this._targetIsUniversalOption.Dock = System.Windows.Forms.DockStyle.Top;
            this._targetIsUniversalOption.Location = new System.Drawing.Point(16, 16);
            this._targetIsUniversalOption.Name = "_targetIsUniversalOption";
            powerTipInfo2.Control = this._targetIsUniversalOption;
            powerTipInfo2.Tip = resources.GetString("powerTipInfo2.Tip");
            this.InfoTip.SetPowerTip(this._targetIsUniversalOption, powerTipInfo2);
            this._targetIsUniversalOption.Size = new System.Drawing.Size(481, 19);
            this._targetIsUniversalOption.TabIndex = 1;
            this._targetIsUniversalOption.Text = "Target project will embed licensing source code directly";
            // 
            // SelectProjectStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this._browsePanel);
            this.Controls.Add(this._fileText);
            this.Controls.Add(this._noteLabel);
            this.Name = "SelectProjectStep";
            this.SubTitle = "Select the location of your project";
            this.Title = "Select Project";
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this._browsePanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Reads and writes the text box directly, so a value set here is exactly what OnCommitStep
		/// validates.
		/// </summary>
		public string ProjectPath
		{
			get
			{
				return this._fileText.Text;
			}
			set
			{
				this._fileText.Text = value;
			}
		}

		private void _browse_Click(object sender, System.EventArgs e)
		{
			// Only an OK result replaces the text, so cancelling keeps any path typed by hand.
			if (this._projectOFD.ShowDialog(this) == DialogResult.OK)
				this._fileText.Text = this._projectOFD.FileName;
		}

		protected override void OnCommitStep(System.ComponentModel.CancelEventArgs e)
		{
			base.OnCommitStep (e);
			
			// An empty or missing file is rejected before any XML parsing is attempted.
			if (this._fileText.Text == "" || !File.Exists(this._fileText.Text))
			{
				e.Cancel = true;
				this.ShowError(this._fileText, "Please select a project file.");
				return;
			}

			XmlDocument doc = new XmlDocument();
			// With no resolver, loading does not fetch external resources such as DTDs referenced
			// by the file.
			doc.XmlResolver = null;
			// Created before the format is known because it is stored in shared data for both
			// layouts, even when no prefix gets added.
			XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);

			try
			{
				doc.Load(this._fileText.Text);
			}
			catch (Exception ex)
			{
				ShowInvalidProject (e, ex);
				return;
			}

			XmlNode node = doc.SelectSingleNode("VisualStudioProject/VisualBasic");
			if (node == null)
			{
				node = doc.SelectSingleNode("VisualStudioProject/CSHARP");
			}

			bool version20 = false;
			if (node == null)
			{
				ns.AddNamespace("vs20", "http://schemas.microsoft.com/developer/msbuild/2003");
				node = doc.SelectSingleNode("vs20:Project", ns);
				// Only an unprefixed Project root is accepted; anything else is reset to null so
				// the unsupported-type dialog below is shown.
				if (node != null && node.Name == "Project")
				{
					version20 = true;
				}
				else
				{
					node = null;
				}
			}

			if (node == null)
			{
				e.Cancel = true;

				// The dialog carries a link label whose link data is a help address, opened by
				// ll_LinkClicked.
				MessageBoxEx mb = new MessageBoxEx("E_ProjectTypeNotSupported",
												   "Cannot determine project type or the project is not one of the supported types. Must be either C# or Visual Basic.", 
					"Project", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxExOptions.None, null);

				LinkLabel ll = new LinkLabel();
				ll.Text = "How to Manually Protect An Assembly";
				ll.Links.Add(0, ll.Text.Length, "ms-help://ZaltaVex/DLXL/3/html/Developers%20Guide/Advanced%20Licensing/How%20to%20Manually%20Protect%20An%20Assembly.html");
				ll.LinkClicked += new LinkLabelLinkClickedEventHandler(ll_LinkClicked);
				ll.AutoSize = false;
				ll.Width = 250;

				mb.AddCustomControl(ll);

				mb.ShowDialog(this);
				return;
			}

			string assemblyName = null, type = null;
			if (!version20)
			{
				// A missing SchemaVersion attribute fails this check just as any value other than
				// "2.0" does.
				if (node.Attributes["SchemaVersion"] == null || node.Attributes["SchemaVersion"].Value != "2.0")
				{
					ShowInvalidProject (e, "ZaltaVex Licensing only supports .NET 1.1 and above.");
					return;
				}

				XmlNode settings = node.SelectSingleNode("Build/Settings");
				if (settings == null)
				{
					ShowInvalidProject (e, "Project does not contain any build configurations.");
					return;
				}

				assemblyName = settings.Attributes["AssemblyName"].Value;
				// The element name becomes the project type, so the older layout yields
				// "VisualBasic" or "CSHARP".
				type = node.Name;
			}
			else
			{
				// The leading "//" searches the whole document, so the first AssemblyName element
				// anywhere in the file is used.
				XmlNode output = node.SelectSingleNode("//vs20:AssemblyName", ns);
				if (output == null)
				{
					ShowInvalidProject (e, "Project does not contain any build configurations.");
					return;
				}

				assemblyName = output.InnerText;

				// The first Compile item with an Include decides the language, comparing
				// extensions case-insensitively; e.g. "Properties\AssemblyInfo.CS" gives "CSHARP",
				// while a ".vb" file gives "VB", unlike the older layout's "VisualBasic".
				foreach (XmlNode compileNode in node.SelectNodes("//vs20:Compile", ns))
				{
					if (compileNode.Attributes["Include"] == null)
						continue;
					
					string ext = Path.GetExtension(compileNode.Attributes["Include"].Value);
					if (String.Compare(ext, ".cs", true) == 0)
					{
						type = "CSHARP";
						break;
					}
					else if (String.Compare(ext, ".vb", true) == 0)
					{
						type = "VB";
						break;
					}
				}

				if (type == null)
				{
					ShowInvalidProject (e, "Could not determine the project type.");
					return;
				}
			}

			// These entries are written only after every check has passed; the node and namespace
			// manager are stored together so XPath queries on the same parsed document can use the
			// vs20 prefix.
			this.WizardData.SharedData["AssemblyName"] = assemblyName;
			this.WizardData.SharedData["ProjectFile"] = Path.GetFullPath(this._fileText.Text);
			this.WizardData.SharedData["ProjectType"] = type;
			this.WizardData.SharedData["ProjectNode"] = node;
			this.WizardData.SharedData["Version20"] = version20;
			this.WizardData.SharedData["NamespaceManager"] = ns;
			this.WizardData.SharedData["TargetIsUniversal"] = this._targetIsUniversalOption.Checked;

			Stage s = this.Group.Stages.Add("Update", "Update Project");
			s.Tasks.Add("project", new AddToProjectTask());
			return;
		}

		private void ll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ZaltaVex.AppDom.v3.DomApplication.ShowHelp(e.Link.LinkData as string, null);
		}

		/// <summary>
		/// Exceptions are shown in an exception dialog, while any other value is formatted into an
		/// error on the file text box; both paths cancel the commit.
		/// </summary>
		private void ShowInvalidProject(CancelEventArgs e, object error)
		{
			if (error is Exception)
			{
				MessageBoxEx.ShowException((IWin32Window)this, "Invalid project file.", (Exception)error);
			}
			else
				this.ShowError(this._fileText, string.Format("Invalid project file: {0}", error));
			
			e.Cancel = true;
		}

	}
}
