/*
 * Provides a dialog for editing a text template that contains variable placeholders, with a live
 * preview of the template filled in with sample values. Text edits and preview tab switches both
 * go through one call-once handler, which calls UpdatePreview. UpdatePreview moves itself onto the
 * UI thread, formats the text with the stored variables and values, and shows the result in a
 * read-only text box or an embedded browser page. Double-clicking a variable inserts it in braces,
 * and callers read the edited text through Template.
 */
namespace ZaltaVex.Licensing.EldeVan.v3
{
	using System;

	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml.XPath;
	using System.Data;
	using System.IO;

	using System.Runtime.InteropServices;	using System.ComponentModel;	
	using Elrora.Shared;
	using ZaltaVex.Licensing.v3;
	using ZaltaVex.AppDom.v3;

	using Infragistics.Win.UltraWinGrid;
	using Infragistics.Win;
	
	/// <summary>
	/// Footer, Body, BoldFont, ContextHelpAddress, Title and SubTitle are not declared here and
	/// come from BaseDialog.
	/// </summary>
	public class TemplateEditor : ZaltaVex.AppDom.v3.BaseDialog
	{
		/// <summary>
		/// Created in the constructor, shared by both change handlers, and disposed in Dispose.
		/// </summary>
		private IDisposable _fireOnce;
		private Elrora.Shared.CollectionMapper _uris;
		private System.Windows.Forms.Label _templateDescriptionLabel;
		private Elrora.Shared.SkinnedPanel _variablesGroup;
		private string[] _variables;
		/// <summary>
		/// This is the same array as _variables when the caller gave no sample values; both arrays
		/// go to TemplateFormatter.Format on every preview.
		/// </summary>
		private string[] _values;
		private System.ComponentModel.IContainer components;
		private Elrora.Shared.SkinnedButton _cancel;
		private Elrora.Shared.SkinnedButton _ok;
		private System.Windows.Forms.Label _variablesHelp;
		private System.Windows.Forms.ListBox _variableList;
		private System.Windows.Forms.Label _templateLabel;
		private Elrora.Shared.SkinnedButton _loadDefault;
		private System.Windows.Forms.TextBox _preview;
		private System.Windows.Forms.TabControl _previewTabs;
		private Elrora.Shared.BufferedTabPage _previewPage;
		private Elrora.Shared.BufferedTabPage _htmlPreviewPage;
		private Elrora.Shared.SmallIe _previewBrowser;
		private System.Windows.Forms.Panel _hostPanel;
		private System.Windows.Forms.TextBox _templateText;
		private Elrora.Shared.CollapsibleSplitter _splitter;
		private System.Windows.Forms.Panel _textHost;

		public TemplateEditor(string templateTitle, string templateDescription, string template, string defaultTemplate, string[] variables, string[] sampleValues, bool showHtmlPreview)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Template%20Editor%20Form.html";

			// Text edits and tab switches go through this call-once handler instead of calling
			// UpdatePreview directly. The 1000 is passed to it as its delay argument.
			_fireOnce = DomApplication.CreateCallOnceHandler(new MethodInvoker(UpdatePreview), 1000);

			this._templateLabel.Font = this.BoldFont;
			this._templateLabel.Text = templateTitle;
			this._templateDescriptionLabel.Text = templateDescription;

			// Setting the text raises TextChanged, which passes _fireOnce to CallOnce, so
			// _fireOnce must already exist at this point; this also schedules the first preview.
			this._templateText.Text = template;
			_templateText.Font = new Font(FontFamily.GenericMonospace, 10, FontStyle.Regular);

			if (variables != null) this._variableList.Items.AddRange(variables);

			// The default template is kept in the button's Tag. The button is disabled when there
			// is no default, so the click handler never loads a null template.
			this._loadDefault.Enabled = (defaultTemplate != null);
			this._loadDefault.Tag = defaultTemplate;

			// With no sample values, the variable names stand in as their own values, so the
			// preview always has a value for every variable.
			if (sampleValues == null && variables != null) sampleValues = variables;
			this._variables = variables;
			this._values = sampleValues;

			if (showHtmlPreview == false)
			{
				// Once the HTML page is removed, the plain preview is the only tab, and
				// UpdatePreview always takes its first branch.
				this._previewTabs.TabPages.Remove(this._htmlPreviewPage);
			}

		}

		/// <summary>
		/// Returns the raw text with its placeholders, not the formatted preview.
		/// </summary>
		public string Template
		{
			get { return this._templateText.Text; }
			set { this._templateText.Text = value; }
		}

		private void _loadDefault_Click(object sender, System.EventArgs e)
		{
			this._templateText.Text = this._loadDefault.Tag as string;
		}

		public void UpdatePreview()
		{
			// The call-once handler may fire off the UI thread, so the call is marshalled back
			// before any control is touched.
			if (this.InvokeRequired)
			{
				Invoke(new MethodInvoker(UpdatePreview));
				return;
			}

			try
			{
				// Any tab other than the plain preview page is treated as the HTML page.
				if (this._previewTabs.SelectedTab == this._previewPage)
				{
					this._preview.Text = TemplateFormatter.Format(this._templateText.Text, this._variables, this._values);
				}
				else
				{
					this._previewBrowser.Navigate("html://" + TemplateFormatter.Format(this._templateText.Text, _variables, this._values));
					this._templateText.Select();
				}
			}
			catch (Exception exc)
			{
				// Errors from formatting or navigation appear as the plain preview's text. If the
				// HTML tab was selected, the tab switch raises SelectedIndexChanged and schedules
				// another preview, which then formats into the plain box.
				this._preview.Text = exc.Message;
				this._previewTabs.SelectedTab = this._previewPage;
			}
		}

		private void _templateText_TextChanged(object sender, System.EventArgs e)
		{
			DomApplication.CallOnce(this._fireOnce);
		}

		private void _previewTabs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DomApplication.CallOnce(this._fireOnce);
		}

		private void _variableList_DoubleClick(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected. Double-clicking an item named Name
			// inserts {Name}.
			if (this._variableList.SelectedIndex != -1)
			{
				// The name is wrapped in braces and replaces the current selection, or goes in at
				// the caret. This raises TextChanged, so the preview refreshes.
				this._templateText.SelectedText = '{' + (this._variableList.SelectedItem as string) + '}';
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The call-once handler is disposed whether or not disposing is true.
			this._fireOnce.Dispose();
			base.Dispose (disposing);
		}

		/// <summary>
		/// The preview tabs dock at the bottom of _hostPanel with the splitter above them, and
		/// _textHost fills the rest; the splitter collapses the tabs. SelectedIndex 0 makes the
		/// plain preview page the first tab shown.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateEditor));
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty18 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty19 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty21 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty22 = new Elrora.Shared.CollectionMapper.MappedProperty();
			this._templateDescriptionLabel = new System.Windows.Forms.Label();
			this._variablesGroup = new Elrora.Shared.SkinnedPanel();
			this._variableList = new System.Windows.Forms.ListBox();
			this._ok = new Elrora.Shared.SkinnedButton();
			this._cancel = new Elrora.Shared.SkinnedButton();
			this._variablesHelp = new System.Windows.Forms.Label();
			this._templateLabel = new System.Windows.Forms.Label();
			this._loadDefault = new Elrora.Shared.SkinnedButton();
			this._previewTabs = new System.Windows.Forms.TabControl();
			this._previewPage = new Elrora.Shared.BufferedTabPage();
			this._preview = new System.Windows.Forms.TextBox();
			this._htmlPreviewPage = new Elrora.Shared.BufferedTabPage();
			this._previewBrowser = new Elrora.Shared.SmallIe();
			this._hostPanel = new System.Windows.Forms.Panel();
			this._textHost = new System.Windows.Forms.Panel();
			this._templateText = new System.Windows.Forms.TextBox();
			this._splitter = new Elrora.Shared.CollapsibleSplitter();
			this._uris = new Elrora.Shared.CollectionMapper();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			this._variablesGroup.SuspendLayout();
			this._previewTabs.SuspendLayout();
			this._previewPage.SuspendLayout();
			this._htmlPreviewPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._previewBrowser)).BeginInit();
			this._hostPanel.SuspendLayout();
			this._textHost.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._uris)).BeginInit();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._cancel);
			this.Footer.Controls.Add(this._ok);
			this.Footer.Location = new System.Drawing.Point(0, 502);
			this.Footer.Size = new System.Drawing.Size(826, 37);
			this.Footer.TabIndex = 1;
			// 
			// Body
			// 
			this.Body.Controls.Add(this._hostPanel);
			this.Body.Controls.Add(this._loadDefault);
			this.Body.Controls.Add(this._variablesHelp);
			this.Body.Controls.Add(this._templateLabel);
			this.Body.Controls.Add(this._templateDescriptionLabel);
			this.Body.Controls.Add(this._variablesGroup);
			this.Body.Location = new System.Drawing.Point(0, 53);
			this.Body.Size = new System.Drawing.Size(826, 448);
			this.Body.TabIndex = 0;
			// 
			// _templateDescriptionLabel
			// 
			this._templateDescriptionLabel.BackColor = System.Drawing.Color.Transparent;
			this._templateDescriptionLabel.Location = new System.Drawing.Point(12, 41);
			this._templateDescriptionLabel.Name = "_templateDescriptionLabel";
			this._templateDescriptionLabel.Size = new System.Drawing.Size(216, 68);
			this._templateDescriptionLabel.TabIndex = 3;
			// 
			// _variablesGroup
			// 
			this._variablesGroup.BackColor = System.Drawing.Color.Transparent;
			this._variablesGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._variablesGroup.Controls.Add(this._variableList);
			this._variablesGroup.Location = new System.Drawing.Point(7, 112);
			this._variablesGroup.Name = "_variablesGroup";
			this._variablesGroup.Size = new System.Drawing.Size(228, 180);
			this._variablesGroup.TabIndex = 4;
			this._variablesGroup.Text = "Variables";
			// 
			// _variableList
			// 
			this._variableList.BackColor = System.Drawing.Color.White;
			this._variableList.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(90)))), ((int)(((byte)(116)))));
			this._variableList.FormattingEnabled = true;
			this._variableList.ItemHeight = 15;
			this._variableList.Location = new System.Drawing.Point(17, 33);
			this._variableList.Name = "_variableList";
			this._variableList.Size = new System.Drawing.Size(192, 124);
			this._variableList.TabIndex = 0;
			this._variableList.DoubleClick += new System.EventHandler(this._variableList_DoubleClick);
			// 
			// _ok
			// 
			this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._ok.Location = new System.Drawing.Point(611, 7);
			this._ok.Name = "_ok";
			this._ok.Size = new System.Drawing.Size(100, 25);
			this._ok.TabIndex = 0;
			this._ok.Text = "O&K";
			this._ok.UseVisualStyleBackColor = true;
			// 
			// _cancel
			// 
			this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._cancel.CausesValidation = false;
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(717, 7);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(100, 25);
			this._cancel.TabIndex = 1;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// _variablesHelp
			// 
			this._variablesHelp.BackColor = System.Drawing.Color.Transparent;
			this._variablesHelp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(201)))), ((int)(((byte)(211)))), ((int)(((byte)(231)))));
			this._variablesHelp.Location = new System.Drawing.Point(12, 295);
			this._variablesHelp.Name = "_variablesHelp";
			this._variablesHelp.Size = new System.Drawing.Size(216, 119);
			this._variablesHelp.TabIndex = 5;
			this._variablesHelp.Text = "When the template is prepared for display to the user the variables above will be replaced with their actual value available at runtime.\r\n\r\nDouble-click on a variable to insert it into the template.\r\n";
			// 
			// _templateLabel
			// 
			this._templateLabel.BackColor = System.Drawing.Color.Transparent;
			this._templateLabel.Location = new System.Drawing.Point(12, 16);
			this._templateLabel.Name = "_templateLabel";
			this._templateLabel.Size = new System.Drawing.Size(216, 25);
			this._templateLabel.TabIndex = 2;
			// 
			// _loadDefault
			// 
			this._loadDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._loadDefault.Location = new System.Drawing.Point(128, 410);
			this._loadDefault.Name = "_loadDefault";
			this._loadDefault.Size = new System.Drawing.Size(100, 25);
			this._loadDefault.TabIndex = 0;
			this._loadDefault.Text = "Load &Default";
			this._loadDefault.UseVisualStyleBackColor = true;
			this._loadDefault.Click += new System.EventHandler(this._loadDefault_Click);
			// 
			// _previewTabs
			// 
			this._previewTabs.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this._previewTabs.Controls.Add(this._previewPage);
			this._previewTabs.Controls.Add(this._htmlPreviewPage);
			this._previewTabs.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._previewTabs.HotTrack = true;
			this._previewTabs.Location = new System.Drawing.Point(0, 250);
			this._previewTabs.Name = "_previewTabs";
			this._previewTabs.Padding = new System.Drawing.Point(0, 0);
			this._previewTabs.SelectedIndex = 0;
			this._previewTabs.Size = new System.Drawing.Size(574, 178);
			this._previewTabs.TabIndex = 9;
			this._previewTabs.SelectedIndexChanged += new System.EventHandler(this._previewTabs_SelectedIndexChanged);
			// 
			// _previewPage
			// 
			this._previewPage.Controls.Add(this._preview);
			this._previewPage.Location = new System.Drawing.Point(4, 4);
			this._previewPage.Name = "_previewPage";
			this._previewPage.Padding = new System.Windows.Forms.Padding(3);
			this._previewPage.Size = new System.Drawing.Size(566, 150);
			this._previewPage.TabIndex = 0;
			this._previewPage.Text = "Preview";
			this._previewPage.UseVisualStyleBackColor = true;
			// 
			// _preview
			// 
			this._preview.BackColor = System.Drawing.SystemColors.Window;
			this._preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this._preview.Location = new System.Drawing.Point(3, 3);
			this._preview.Margin = new System.Windows.Forms.Padding(0);
			this._preview.Multiline = true;
			this._preview.Name = "_preview";
			this._preview.ReadOnly = true;
			this._preview.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this._preview.Size = new System.Drawing.Size(560, 144);
			this._preview.TabIndex = 0;
			this._preview.WordWrap = false;
			// 
			// _htmlPreviewPage
			// 
			this._htmlPreviewPage.Controls.Add(this._previewBrowser);
			this._htmlPreviewPage.Location = new System.Drawing.Point(4, 4);
			this._htmlPreviewPage.Name = "_htmlPreviewPage";
			this._htmlPreviewPage.Padding = new System.Windows.Forms.Padding(3);
			this._htmlPreviewPage.Size = new System.Drawing.Size(424, 150);
			this._htmlPreviewPage.TabIndex = 1;
			this._htmlPreviewPage.Text = "HTML Preview";
			this._htmlPreviewPage.UseVisualStyleBackColor = true;
			// 
			// _previewBrowser
			// 
			this._previewBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this._previewBrowser.Enabled = true;
			this._previewBrowser.Location = new System.Drawing.Point(3, 3);
			this._previewBrowser.Name = "_previewBrowser";
			this._previewBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_previewBrowser.OcxState")));
			this._previewBrowser.Size = new System.Drawing.Size(418, 144);
			this._previewBrowser.TabIndex = 0;
			this._previewBrowser.Text = "label1";
			// 
			// _hostPanel
			// 
			this._hostPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._hostPanel.BackColor = System.Drawing.Color.Transparent;
			this._hostPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._hostPanel.Controls.Add(this._textHost);
			this._hostPanel.Controls.Add(this._splitter);
			this._hostPanel.Controls.Add(this._previewTabs);
			this._hostPanel.Location = new System.Drawing.Point(241, 10);
			this._hostPanel.Name = "_hostPanel";
			this._hostPanel.Size = new System.Drawing.Size(574, 428);
			this._hostPanel.TabIndex = 6;
			// 
			// _textHost
			// 
			this._textHost.BackColor = System.Drawing.SystemColors.Control;
			this._textHost.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._textHost.Controls.Add(this._templateText);
			this._textHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this._textHost.Location = new System.Drawing.Point(0, 0);
			this._textHost.Name = "_textHost";
			this._textHost.Size = new System.Drawing.Size(574, 242);
			this._textHost.TabIndex = 11;
			// 
			// _templateText
			// 
			this._templateText.AcceptsReturn = true;
			this._templateText.AcceptsTab = true;
			this._templateText.Dock = System.Windows.Forms.DockStyle.Fill;
			this._templateText.Location = new System.Drawing.Point(0, 0);
			this._templateText.Multiline = true;
			this._templateText.Name = "_templateText";
			this._templateText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this._templateText.Size = new System.Drawing.Size(574, 242);
			this._templateText.TabIndex = 0;
			this._templateText.WordWrap = false;
			this._templateText.TextChanged += new System.EventHandler(this._templateText_TextChanged);
			// 
			// _splitter
			// 
			this._splitter.ControlToHide = this._previewTabs;
			this._splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._splitter.HotTrackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(51)))));
			this._splitter.IsCollapsed = false;
			this._splitter.Location = new System.Drawing.Point(0, 242);
			this._splitter.Name = "_splitter";
			this._splitter.Size = new System.Drawing.Size(574, 8);
			this._splitter.TabIndex = 10;
			this._splitter.TabStop = false;
			// 
			// _uris
			// 
			this._uris.CollectionType = typeof(UriBuilder);
			this._uris.Name = "_uris";
			mappedProperty18.SourceProperty = "Scheme";
			mappedProperty19.SourceProperty = "Host";
			mappedProperty21.SourceProperty = "Path";
			mappedProperty22.SourceProperty = "Query";
			this._uris.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty18,
            mappedProperty19,
            mappedProperty21,
            mappedProperty22});
			this._uris.WrapperType = typeof(Elrora.Shared.GenericDataChangeWrapper);
			// 
			// TemplateEditor
			// 
			this.AcceptButton = this._ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this._cancel;
			this.ClientSize = new System.Drawing.Size(826, 539);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.MinimumSize = new System.Drawing.Size(842, 575);
			this.Name = "TemplateEditor";
			this.SubTitle = "Use the editor to customize the template. ";
			this.Text = "Template Editor";
			this.Title = "Template Editor";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			this._variablesGroup.ResumeLayout(false);
			this._previewTabs.ResumeLayout(false);
			this._previewPage.ResumeLayout(false);
			this._previewPage.PerformLayout();
			this._htmlPreviewPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._previewBrowser)).EndInit();
			this._hostPanel.ResumeLayout(false);
			this._textHost.ResumeLayout(false);
			this._textHost.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._uris)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
